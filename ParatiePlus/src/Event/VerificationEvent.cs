/*
 * Pairs a verification event type with its target object; the generic T only types the constructor
 * argument, not the stored Target.
 */
namespace ParatiePlus.Event
{
    public class VerificationEvent<T>
    {
        #region Public
        #region Constructor
        public VerificationEvent(VerificationEventType type, T target)
        {
            Type = type;
            Target = target;
        }
        #endregion

        #region Public Properties
        public VerificationEventType Type { get; set; }
        public object Target { get; set; }
        #endregion
        #endregion
    }
}
