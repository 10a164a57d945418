using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using System;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Represents the object associated with the handle of a point of the WallElement (WallElementPointHandle).
    /// </summary>
    public class WallElementPointSourceObject
    {
        public WallElementPointSourceObject(WallElementTO wallElementTO, int pointIndex, TopLinePartPointHandle handle) 
        {
            // Same shape as the topline point source, but for a wall element; the handle type is
            // the topline point handle.
            WallElementTO = wallElementTO;
            // The index is stored unchecked.
            PointIndex = pointIndex; 
            Handle = handle; 
        }

        /// <summary>
        /// The object WallElementTO of the wall element.
        /// </summary>
        public WallElementTO WallElementTO { get; set; }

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
