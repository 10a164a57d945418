namespace ParatiePlus.Event
{
    /// <summary>
    /// Model change message sent with an ADD, MODIFY or DELETE type.
    /// </summary>
    public class Event<T>
    {
        #region Public
        #region Constructor
        public Event(EventType type, T target)
        {
            Type = type;
            Target = target;
        }
        #endregion

        #region Public Properties
        public EventType Type { get; set; }
        /// <summary>
        /// Typed as object, so receivers must cast back to T.
        /// </summary>
        public object Target { get; set; }
        #endregion
        #endregion
    }
}
