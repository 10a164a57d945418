using System.Collections.Generic;

namespace VerificationModule.Output
{
    /// <summary>
    /// This class collects and manages the results of the verification procedure for truss safety across various 
    /// stages of the project. It serves as a container for the outcomes of safety checks for multiple truss-based 
    /// structural elements in the model.
    /// 
    /// Each truss element's safety results are stored as a <c>TrussSafety</c> object in the <c>TrussSafetyList</c>
    /// property, allowing users to track multiple safety checks and failure reports for the truss
    /// elements. These results can be retrieved or updated as part of the analysis and can be used for further
    /// evaluation or reporting.
    /// 
    /// The <c>TrussSafetyResults</c> class does not encapsulate any specific truss or loading-related logic itself
    /// but provides a structured way to store and access the results of the analysis for individual truss elements, 
    /// identified by their unique IDs.
    /// </summary>
    /// <seealso cref="VerificationModule.TrussSideElementLineSafety"/>
    public class TrussSafetyResults
    {
        #region Public Methods
        /// <summary>
        /// The list starts empty, not null, so results can be added right after construction
        /// without a null check.
        /// </summary>
        public TrussSafetyResults()
        {
            // The setter is public, so a later assignment can replace this list, including with
            // null. Callers that reassign it lose that guarantee.
            TrussSafetyList = new List<TrussSafety>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Contains the individual safety results for multiple truss-based structural elements across the analysis.
        /// </summary>
        public List<TrussSafety> TrussSafetyList {  get; set; }
        #endregion
    }
}
