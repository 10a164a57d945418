// Stand-in for the Tokbo telemetry agent and its web service, which are not on these machines: the calls
// the program makes, answering as an agent that reaches no server (no structures, no downloads).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace ParatiePlus.UI.TokboAPIkeyVMhelpers
{
    /// <summary>A Tokbo structure or substructure: its id and name.</summary>
    public class Structure
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public static class TokboAgentStructures
    {
        public static Task<List<Structure>> GetStructuresAsync() => Task.FromResult(new List<Structure>());
    }

    public static class TokboAgentSubstructures
    {
        public static Task<List<Structure>> GetSubstructuresAsync(string structureId) => Task.FromResult(new List<Structure>());
    }

    /// <summary>The agent's files: the json files it leaves under the user's Downloads\PPlus_tokbo_agent.</summary>
    public static class TokboAgentFiles
    {
        public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads", "PPlus_tokbo_agent");

        public static void DeleteAllTelemetryFiles()
        {
            if (Directory.Exists(Folder))
                foreach (string file in Directory.GetFiles(Folder, "*.json"))
                    File.Delete(file);
        }
    }

    /// <summary>Reads the API key the user saved: the file's trimmed text, or null when there is none.</summary>
    public static class APIKeyProvider
    {
        public static string Get(string path) => File.Exists(path) ? File.ReadAllText(path).Trim() : null;
    }

    /// <summary>Runs the agent's downloads; with no agent here nothing is downloaded.</summary>
    public static class TokboAgentRunner
    {
        public static void DownloadVirtualBolts(string apiKey, string substructureId)
        {
        }

        /// <summary>The path of the telemetry json the agent wrote, or null when it wrote none.</summary>
        public static string DownloadTelemetry(string apiKey, string macAddress, DateTime start, DateTime end) => null;
    }
}
