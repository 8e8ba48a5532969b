/*
 * Starts the built sub-agent under dotnet as a child process and closes its standard input so the
 * agent stops waiting and exits. It then checks for exit code 0 and that the agent's log names its
 * product, file version, service, agent id and both plug-in guids.
 */
using System;
using System.Diagnostics;
using System.IO;
using Torritix.TechHub.Common.Diagnostics.PluginInformation.Diagnostics;
using Utilities;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void StartsTheAgentAndLogsItsIdentityAndThePluginsToPublish()
    {
        var dll = Path.Combine(AppContext.BaseDirectory, "Torritix.TechHub.Diagnostics.SubAgent.dll");
        var log = Path.Combine(KnownFolders.TorritixTechHubPlatformLogs, "DTP.Diagnostics.SubAgent", "DTP.Diagnostics.SubAgent.log");
        // The log is appended to, so a file left by an earlier run could satisfy the checks below.
        if (File.Exists(log))
        {
            File.Delete(log);
        }

        using var process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\"") { RedirectStandardInput = true })!;
        process.StandardInput.Close();
        process.WaitForExit();

        Assert.Equal(0, process.ExitCode);
        var text = File.ReadAllText(log);
        var version = FileVersionInfo.GetVersionInfo(dll).FileVersion;
        Assert.Contains($"DTP.Diagnostics.SubAgent {version}, service DTP.Diagnostics.Service, agent 3b16ca98-a71d-401d-907e-a48d7a5bd319", text);
        Assert.Contains(DiagnosticManager.Guid.ToString(), text);
        Assert.Contains(ClientRequestHandler.Guid.ToString(), text);
    }
}
