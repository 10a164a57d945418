/*
 * Carries a slope stability analysis event type and the object it concerns; the target is stored
 * as object, so receivers must cast it back.
 */
namespace ParatiePlus.Event
{
    public class SlopeStabilityAnalysisEvent<T>
    {
        #region Public
        #region Constructor
        public SlopeStabilityAnalysisEvent(SlopeStabilityAnalysisEventType type, T target)
        {
            Type = type;
            Target = target;
        }
        #endregion

        #region Public Properties
        public SlopeStabilityAnalysisEventType Type { get; set; }
        public object Target { get; set; }
        #endregion
        #endregion
    }
}
