using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using System;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Represents the object associated with the handle of the segment of the topline part (TopLinePartSegmentHandle).
    /// </summary>
    public class TopLinePartSegmentSourceObject
    {
        /// <summary>
        /// The two indices name the segment's end points, so dragging one segment can move both
        /// points of the part together.
        /// </summary>
        public TopLinePartSegmentSourceObject(TopLinePartTO topLinePartTO, int pointIndex0, int pointIndex1, TopLinePartSegmentHandle handle) 
        {
            TopLinePartTO = topLinePartTO;
            // Neither index is checked against the part, nor for being distinct or ordered.
            PointIndex0 = pointIndex0; 
            PointIndex1 = pointIndex1;
            Handle = handle;
        }
        /// <summary>
        /// The object TopLinePartTO of the topline part.
        /// </summary>
        public TopLinePartTO TopLinePartTO { get; set; }

        /// <summary>
        /// Index of the first point of the segment.
        /// </summary>
        public int PointIndex0 { get; set; }

        /// <summary>
        /// Index of the second point of the segment.
        /// </summary>
        public int PointIndex1 { get; set; }

        /// <summary>
        /// Handle of the segment.
        /// </summary>
        public TopLinePartSegmentHandle Handle { get; set; }
    }
}
