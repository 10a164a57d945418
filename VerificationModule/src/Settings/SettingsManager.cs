/*
 * Holds process-wide locations and names used for the caver and steelworld engines and their
 * temporary files. The paths are public static fields, so any code can change them at runtime,
 * while the executable names are fixed constants.
 */
using System.IO;

namespace VerificationModule.Settings
{
    public class SettingsManager
    {
        #region Constructor ---------------------------------------------------------------------------------------------
        public SettingsManager()
        {
        }
        #endregion

        #region To be moved in the service --------------------------------------------------------------------------------
        // Archivio File Temporanei
        public static string CaverEngineFileLocation = @"C:\projects\ParatiePlus\ParatiePlus\CaverFiles";
        public static string SteelworldEngineFileLocation = @"C:\projects\ParatiePlus\ParatiePlus\SteelwFiles";
        /// <summary>
        /// The subfolder names are plain names, not full paths, and are meant to be combined with
        /// this base folder.
        /// </summary>
        public static string TemporaryBaseFolder = @"C:\ProgramData\ParatiePlus";
        public static string TemporaryCaverSubFolder = "caver";
        public static string TemporaryCaverSubSubFolder = "caver_Waler";
        public static string TemporarySteelworldSubFolder = "steelw";
        public static string TemporarySteelworldSubSubFolder = "steelw_Waler_Truss";
        public static string TemporaryTiebackSafetySubFolder = "tiebackSafety";

        /// <summary>
        /// Because these are const, their values are compiled into every caller, unlike the static
        /// fields above.
        /// </summary>
        public const string CaverExecutableName = "caver.exe";
        public const string SteelworldExecutableName = "steelw.exe";
        #endregion
    }
}
