/*
 * Holds an analysis event kind and its target; Target is typed object, so receivers must cast back
 * to T.
 */
namespace ParatiePlus.Event
{
    public class AnalysisEvent<T>
    {
        #region Public
        #region Constructor
        public AnalysisEvent(AnalysisEventType type, T target)
        {
            Type = type;
            Target = target;
        }
        #endregion

        #region Public Properties
        public AnalysisEventType Type { get; set; }
        public object Target { get; set; }
        #endregion
        #endregion
    }
}
