/*
 * Carries the spring transfer object, the index of the dragged point and that point's handle as a
 * single drag source object, which SpringDO's drag handlers cast back and read.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SpringPointSourceObject
    {
        public SpringPointSourceObject(SpringTO springTO, int pointIndex, SpringPointHandle handle)
        {
            SpringTO = springTO;
            PointIndex = pointIndex;
            Handle = handle;
        }

        public SpringTO SpringTO { get; set; }

        /// <summary>
        /// SpringDO uses index 0 for the start point and 1 for the end point, and branches on this
        /// value while dragging.
        /// </summary>
        public int PointIndex { get; set; }

        public SpringPointHandle Handle { get; set; }
    }
}
