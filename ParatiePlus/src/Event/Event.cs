/*
 * Strongly typed message pairing an EventType with its target, sent by services such as
 * WellPointService through WeakReferenceMessenger.
 */
namespace ParatiePlus.Event
{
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
        public T Target { get; set; }
        #endregion
        #endregion
    }
}
