/*
 * Wraps a scale handle as a drag-and-drop source object.
 */
using ParatiePlus.Drawing.Figure;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultScaleSourceObject
    {
        public ResultScaleSourceObject(ResultScaleHandle handle)
        {
            Handle = handle;
        }

        public ResultScaleHandle Handle { get; set; }
    }


}
