/*
 * Wraps a move handle as a drag-and-drop source object.
 */
using ParatiePlus.Drawing.Figure;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultMoveSourceObject
    {
        public ResultMoveSourceObject(ResultMoveHandle handle)
        {
            Handle = handle;
        }

        public ResultMoveHandle Handle { get; set; }
    }

}
