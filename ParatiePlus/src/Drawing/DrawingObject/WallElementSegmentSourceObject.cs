using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using System;
using System.Runtime.ConstrainedExecution;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Represents the object associated with the handle of the segment of the WallElement (WallElementSegmentHandle).
    /// </summary>
    public class WallElementSegmentSourceObject
    {
        /// <summary>
        /// Identifies which wall element handle is dragged; the drag handlers read SegmentIndex to
        /// decide what the drag edits.
        /// </summary>
        public WallElementSegmentSourceObject(WallElementTO wallElementTO,
            int segmentIndex, WallElementSegmentHandle handle) 
        {
            WallElementTO = wallElementTO;
            // 0 means the top end (Z) and 1 the bottom end (ZMin); any other value is treated as
            // the bottom, but it would fail when used to index the handle list.
            SegmentIndex = segmentIndex;
            Handle = handle;
        }

        /// <summary>
        /// The object WallElementTO of the WallElement.
        /// </summary>
        public WallElementTO WallElementTO { get; set; }


        /// <summary>
        /// Index of the segment.
        /// </summary>
        public int SegmentIndex { get; set; }


        /// <summary>
        /// Handle of the segment.
        /// </summary>
        public WallElementSegmentHandle Handle { get; set; }
    }
}
