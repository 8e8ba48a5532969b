/*
 * Starts the diagnostics sub-agent by filling one UnifiedAgentConfig with fixed GUIDs, product and
 * service names, the executable's file version, log and data folders, plugin file patterns,
 * plugins to publish and elevation and certificate settings, then handing control to RunAgent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Torritix.Client.Framework.Common;
using Torritix.TechHub.Common;
using Torritix.TechHub.Common.Diagnostics.PluginInformation.Diagnostics;
using Torritix.TechHub.Sdk.ClientCoreExtensions;
using Torritix.UnifiedAgent.Common;
using Utilities;

namespace Torritix.TechHub.Diagnostics.SubAgent
{
    internal class Program
    {
        /// <summary>
        /// Used three ways below: as the product name, as the log prefix, and as the folder name
        /// under the platform log root.
        /// </summary>
        private const string ProductName = "DTP.Diagnostics.SubAgent";
        private const string ServiceName = "DTP.Diagnostics.Service";

        /// <summary>
        /// Passed unchanged as the first UnifiedAgentConfig constructor argument, with the mutex
        /// GUID second, so changing either value changes what the agent is configured with.
        /// </summary>
        private static readonly Guid UniqueAgentGuid = new Guid("{3b16ca98-a71d-401d-907e-a48d7a5bd319}");
        private static readonly Guid UserProcessMutexGuid = new Guid("{8a9d44e3-cf21-41b6-a770-eff0f9ef054d}");
        
        static void Main(string[] args)
        {
            // The ! on FileVersion only silences the nullable warning; if the executable has no
            // version resource, no value is supplied. LogDirectory and AgentDataDirectory resolve
            // to the same folder, KnownFolders.TorritixTechHubPlatformLogs combined with
            // "DTP.Diagnostics.SubAgent". Two plugin patterns use * to match a family of DLLs, and
            // each other entry names one file. Only DiagnosticManager and ClientRequestHandler are
            // listed for publishing, out of the many plugins matched.
            var agentConfig = new UnifiedAgentConfig(UniqueAgentGuid, UserProcessMutexGuid)
            {
                ProductName = ProductName,
                ProductVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion!,
                ServiceName = ServiceName,
                LogPrefixName = ProductName,
                LogDirectory = Path.Combine(KnownFolders.TorritixTechHubPlatformLogs, ProductName),
                AgentDataDirectory = Path.Combine(KnownFolders.TorritixTechHubPlatformLogs, ProductName),
                PluginWildcards = new[]
                {
                    "Torritix.Client.Framework.Plugin.*.dll",
                    "Torritix.UnifiedAgent.*.dll",
                    "Torritix.TechHub.Diagnostics.DiagnosticManager.dll",
                    "Torritix.TechHub.Diagnostics.TelemetryCollectorPlugin.dll",
                    "Torritix.TechHub.Diagnostics.ClientRequestHandler.dll",
                    "Torritix.TechHub.Diagnostics.DataManager.dll",
                    "Torritix.TechHub.Plugins.BatteryDiagnostic.dll",
                    "Torritix.TechHub.Plugins.BluetoothDiagnostic.dll",
                    "Torritix.TechHub.Plugins.FanDiagnostic.dll",
                    "Torritix.TechHub.Plugins.CpuDiagnostic.dll",
                    "Torritix.TechHub.Plugins.TouchScreenDiagnostic.dll",
                    "Torritix.TechHub.Plugins.NetworkDiagnostic.dll",
                    "Torritix.TechHub.Plugins.MouseDiagnostic.dll",
                    "Torritix.TechHub.Plugins.MemoryDiagnostic.dll",
                    "Torritix.TechHub.Plugins.KeyboardDiagnostic.dll",
                    "Torritix.TechHub.Plugins.TouchPadDiagnostic.dll",
                    "Torritix.TechHub.Plugins.CableDiagnostic.dll",
                    "Torritix.TechHub.Plugins.PciDeviceDiagnostic.dll",
                    "Torritix.TechHub.Plugins.USBDiagnostic.dll",
                    "Torritix.TechHub.Plugins.VideoAdapterDiagnostic.dll",
                    "Torritix.TechHub.Plugins.CommonPlatformServices.dll",
                    "Torritix.TechHub.Plugins.StorageDiagnostic.dll",
                    "Torritix.TechHub.Plugins.ActivePenDiagnostic.dll",
                    "Torritix.TechHub.Plugins.DisplayDiagnostic.dll",
                    "Torritix.TechHub.Plugins.FingerprintDiagnostic.dll",
                    "Torritix.TechHub.Plugins.ChargerDiagnostic.dll",
                    "Torritix.TechHub.Plugins.PcieUsbStatusDiagnostic.dll",
                    "Torritix.TechHub.Plugins.AudioInputOutputDiagnostic.dll",
                    "Torritix.TechHub.Plugins.VideoPortDiagnostic.dll",
                    "Torritix.TechHub.Plugins.CameraDiagnostic.dll",
                    "Torritix.TechHub.Plugins.DockDiagnostic.dll",
                    "Torritix.TechHub.Plugins.KeyboardBacklightDiagnostics.dll",
                },
                PluginsToPublish = new List<Guid>
                {
                    DiagnosticManager.Guid, ClientRequestHandler.Guid
                },
                AllowUnelevatedExecution = false, 
                ValidCertificateHashes = Constants.ValidCertificateHashes
            };

            // Called only after the object initializer has set every property above; Main returns
            // as soon as RunAgent does.
            agentConfig.RunAgent(true);
        }
    }
}
