/*
 * Carries a point drag's data to RakerDO's callbacks: the raker TO being edited, which point is
 * dragged (0 for start and 1 for end in RakerDO) and the handle to move and highlight.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Specifica del tipo di dragNdrop
    /// </summary>
    public class RakerPointSourceObject
    {
        public RakerTO RakerTO { get; set; }
        public int PointIndex { get; set; }
        public RakerPointHandle Handle { get; set; }

        public RakerPointSourceObject(RakerTO rakerTO, int pointIndex, RakerPointHandle handle)
        {
            RakerTO = rakerTO;
            PointIndex = pointIndex;
            Handle = handle;
        }

    }
}
