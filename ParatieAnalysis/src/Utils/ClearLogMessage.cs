/*
 * A sealed class with no state or members beyond an empty constructor.
 */
namespace ParatieAnalysis.Utils
{
    public sealed class ClearLogMessage
    {

        #region Constructor

        public ClearLogMessage()
        { }

        #endregion
    }
}
