/*
 * Holds static settings for the seepage engine: the executable name, the engine and temporary
 * folder locations, and the extensions for input, binary result and tabulated result files.
 */
using ParatiePlusModel;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SeepageAnalysis.Settings
{
    public class SettingsManager
    {
        public const string SeepageExecutableName = "seepage.exe";

        /// <summary>
        /// Unlike the executable name, these are mutable static fields, so they can be reassigned
        /// at runtime.
        /// </summary>
        public static string SeepageEngineFileLocation = "e:\\projects\\ParatiePlus\\ParatiePlus\\SeepageFiles";
        public static string TemporaryBaseFolder = "C:\\ProgramData\\ParatiePlus";
        public static string TemporarySeepageSubFolder = "seepage";

        public static string SolutionPhaseInputFileExtension = ".inp";
        public static string BinaryResultsFileExtension = ".dtb";
        public static string TabulatedResultsFileExtension = ".xye";
    }
}
