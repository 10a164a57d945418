using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using System;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Represents the object associated with the handle of a point of the topline part (TopLinePartPointHandle).
    /// </summary>
    public class TopLinePartPointSourceObject
    {
        /// <summary>
        /// Bundles what a point-handle drag needs: the edited topline part, which of its points
        /// moves, and the handle to restyle while dragging.
        /// </summary>
        public TopLinePartPointSourceObject(TopLinePartTO topLinePartTO, int pointIndex, TopLinePartPointHandle handle) 
        {
            TopLinePartTO = topLinePartTO;
            // The index is stored as given and is not checked against the points of the topline
            // part.
            PointIndex = pointIndex; 
            Handle = handle; 
        }

        /// <summary>
        /// The object TopLinePartTO of the topline part.
        /// </summary>
        public TopLinePartTO TopLinePartTO { get; set; }

        /// <summary>
        /// Index of a point.
        /// </summary>
        public int PointIndex { get; set; }

        /// <summary>
        /// Handle of the point.
        /// </summary>
        public TopLinePartPointHandle Handle { get; set; }
    }
}
