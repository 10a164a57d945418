/*
 * Numbers analysis failure kinds upward from UNSPECIFIED_EXCEPTION at zero. The trailing comments
 * record each implicit value, so inserting a member shifts every later code.
 */
namespace ParatieAnalysis.Exception
{
    public enum ParatieExceptionCodeEnum
    {
        UNSPECIFIED_EXCEPTION = 0,
        PREPROCESS_FILE_NOT_FOUND,  // 1
        SOLVER_FILE_NOT_FOUND,  // 2
        POSTPROCESS_FILE_NOT_FOUND, // 3
        TEMPORARY_FOLDER_INACCESSIBLE,  // 4
        UNABLE_TO_CREATE_TEMPORARY_FILES,   // 5
        ABORT_ANALYSIS, // 6
        PROJECT_DATA_NOT_ALLOWED, // 7
        BAD_DATA_IN_PARATIE_ANALYSIS_INPUT_DATA, // 8
        NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS //9
    }
}
