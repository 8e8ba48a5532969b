// A stand-in for the maker's agent runtime, not the real one: it hosts no plug-in's work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Torritix.Client.Framework.Common;
using Torritix.UnifiedAgent.Common;

namespace Torritix.UnifiedAgent.Common
{
    public class UnifiedAgentConfig(Guid agentGuid, Guid userProcessMutexGuid)
    {
        public Guid AgentGuid { get; } = agentGuid;
        public Guid UserProcessMutexGuid { get; } = userProcessMutexGuid;
        public string ProductName { get; set; } = "";
        public string ProductVersion { get; set; } = "";
        public string ServiceName { get; set; } = "";
        public string LogPrefixName { get; set; } = "";
        public string LogDirectory { get; set; } = "";
        public string AgentDataDirectory { get; set; } = "";
        public string[] PluginWildcards { get; set; } = { };
        public List<Guid> PluginsToPublish { get; set; } = new();
        public bool AllowUnelevatedExecution { get; set; }
        public string[] ValidCertificateHashes { get; set; } = { };
    }
}

namespace Torritix.Client.Framework.Common
{
    public static class AgentLog
    {
        public static void Write(string file, string message)
        {
            var line = $"{DateTime.Now:O} {message}";
            Console.WriteLine(line);
            File.AppendAllText(file, line + Environment.NewLine);
        }
    }
}

namespace Torritix.TechHub.Sdk.ClientCoreExtensions
{
    public static class UnifiedAgentConfigExtensions
    {
        /// <summary>
        /// Runs the agent; when wait is true, until a line is read from standard input or the input ends.
        /// </summary>
        public static void RunAgent(this UnifiedAgentConfig config, bool wait)
        {
            if (!config.AllowUnelevatedExecution && !Environment.IsPrivilegedProcess)
            {
                Console.Error.WriteLine($"{config.ProductName} needs elevated rights.");
                Environment.ExitCode = 1;
                return;
            }

            Directory.CreateDirectory(config.LogDirectory);
            Directory.CreateDirectory(config.AgentDataDirectory);
            var log = Path.Combine(config.LogDirectory, config.LogPrefixName + ".log");
            AgentLog.Write(log, $"Starting {config.ProductName} {config.ProductVersion}, service {config.ServiceName}, "
                + $"agent {config.AgentGuid}, user-process mutex {config.UserProcessMutexGuid}");

            foreach (var wildcard in config.PluginWildcards)
            {
                foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, wildcard))
                {
                    var valid = IsSignedByValidCertificate(file, config.ValidCertificateHashes);
                    if (valid)
                    {
                        Assembly.LoadFrom(file);
                    }
                    AgentLog.Write(log, $"Plug-in {Path.GetFileName(file)} " + (valid ? "loaded" : "refused: not signed with a valid certificate"));
                }
            }

            foreach (var guid in config.PluginsToPublish)
            {
                AgentLog.Write(log, $"Publishing plug-in {guid}");
            }

            if (wait)
            {
                Console.ReadLine();
                AgentLog.Write(log, $"{config.ProductName} stopped");
            }
        }

        private static bool IsSignedByValidCertificate(string file, string[] validHashes)
        {
            try
            {
#pragma warning disable SYSLIB0057 // the loader reads no signed file
                var hash = X509Certificate.CreateFromSignedFile(file).GetCertHashString();
#pragma warning restore SYSLIB0057
                return Array.Exists(validHashes, valid => valid.Equals(hash, StringComparison.OrdinalIgnoreCase));
            }
            catch (CryptographicException)
            {
                return false;
            }
        }
    }
}
