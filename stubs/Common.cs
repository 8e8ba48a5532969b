// A stand-in for the maker's libraries, not the real ones: only the members that Program.cs uses.
using System;
using System.IO;

namespace Utilities
{
    public static class KnownFolders
    {
        public static string TorritixTechHubPlatformLogs => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torritix", "TechHub", "Platform", "Logs");
    }
}

namespace Torritix.TechHub.Common
{
    public static class Constants
    {
        // The maker's certificate hashes can't be had here, so none is listed and every plug-in is refused.
        public static readonly string[] ValidCertificateHashes = { };
    }
}

namespace Torritix.TechHub.Common.Diagnostics.PluginInformation.Diagnostics
{
    public static class DiagnosticManager
    {
        public static readonly Guid Guid = new Guid("{5d0c6a2e-41b7-4f3a-9c58-2e7b1f0d9a61}");
    }

    public static class ClientRequestHandler
    {
        public static readonly Guid Guid = new Guid("{c3e8f15b-7a24-4d96-b0e1-94a6d2c57f38}");
    }
}
