/*
 * Carries a middle-handle drag's data to RakerDO's segment callbacks: the raker TO that is moved
 * vertically and the handle to move and highlight.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Specifica del tipo di dragNdrop
    /// </summary>
    public class RakerSegmentSourceObject
    {
        public RakerTO RakerTO { get; set; }
        public RakerSegmentHandle Handle { get; set; }

        public RakerSegmentSourceObject(RakerTO rakerTO, RakerSegmentHandle handle)
        {
            RakerTO = rakerTO;
            Handle = handle;
        }
    }
}
