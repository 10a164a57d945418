/*
 * Enumerates generic change kinds: add, modify, set current, delete and loaded.
 */
namespace ParatiePlus.Event
{
    public enum EventType
    {
        ADD,
        MODIFY,
        SET_CURRENT,
        DELETE,
        LOADED
    }
}
