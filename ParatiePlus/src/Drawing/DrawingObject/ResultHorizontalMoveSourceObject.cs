/*
 * Wrap a move handle or a scale handle as the source object that the drag-and-drop helper hands
 * back to the horizontal diagram's drag callbacks.
 */
using ParatiePlus.Drawing.Figure;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class HorizontalResultMoveSourceObject
    {
        public HorizontalResultMoveSourceObject(ResultMoveHandle handle)
        {
            Handle = handle;
        }

        public ResultMoveHandle Handle { get; set; }
    }

    public class HorizontalResultScaleSourceObject
    {
        public HorizontalResultScaleSourceObject(ResultScaleHandle handle)
        {
            Handle = handle;
        }

        public ResultScaleHandle Handle { get; set; }
    }
}
