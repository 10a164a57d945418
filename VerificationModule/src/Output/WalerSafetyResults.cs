/*
 * Gathers waler verification results as a list of WalerSafety entries, one per checked waler and
 * stage.
 */
using System.Collections.Generic;

namespace VerificationModule.Output
{
    /// <seealso cref="VerificationModule.TrussSideElementLineSafety"/>
    public class WalerSafetyResults
    {
        #region Public Methods
        public WalerSafetyResults()
        {
            // The list starts empty, so callers can add results at once, though the public setter
            // can still replace it.
            WalerSafetyList = new List<WalerSafety>();
        }
        #endregion

        #region Public Properties
        public List<WalerSafety> WalerSafetyList { get; set; }
        #endregion
    }
}
