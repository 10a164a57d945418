/*
 * Holds process-wide settings for running the external engine: folder locations and file
 * extensions for its input and result files, plus the names of three executables. The paths and
 * extensions are static fields rather than constants, so other code can reassign them at run time.
 * The executable names are fixed. The instance constructor does nothing, and every value is read
 * statically.
 */
using System.Xml.Serialization;
using ParatieAnalysis.Output;

namespace ParatieAnalysis.Settings
{
    public class SettingsManager
    {
        #region properties and constructors
        public static string ParatieEngineFileLocation = @"e:\projects\ParatiePlus\ParatiePlus\ParatieFiles";
        public static string TemporaryBaseFolder = @"C:\ProgramData\ParatiePlus"; 
        public static string TemporaryParatieSubFolder = "paratie";

        

        public static string SolutionPhaseInputFileExtension = ".inp";
        public static string BinaryResultsFileExtension = ".dtb";
        public static string TabulatedResultsFileExtension = ".results.xml";

        public const string ParatiePreProcessorExecutableName = "wgen.exe";
        public const string ParatieSolverExecutableName = "Pmain.exe";
        public const string ParatiePostProcessorExecutableName = "ppara.exe";

        public SettingsManager()
        {
        }
        #endregion
    }
}
