/*
 * Error codes with explicit values; 2 and 3 are unassigned, so the numbering has a gap.
 */
namespace VerificationModule.Exception
{
    public enum CaverExceptionCodeEnum
    {
        UNSPECIFIED_EXCEPTION = 0,
        PROCESS_FILE_NOT_FOUND = 1,
        TEMPORARY_FOLDER_INACCESSIBLE = 4,
        UNABLE_TO_CREATE_TEMPORARY_FOLDER = 5,
        UNABLE_TO_CREATE_TEMPORARY_FILES = 6,
        PWD_ERROR = 7,
        ABORT_VERIFICATION = 8
    }
}
