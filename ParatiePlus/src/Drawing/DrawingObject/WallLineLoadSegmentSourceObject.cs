using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using System.Runtime.ConstrainedExecution;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Represents the object associated with the handle of the segment of the WallLineLoad (WallLineLoadSegmentHandle).
    /// </summary>
    public class WallLineLoadSegmentSourceObject
    {
        /// <summary>
        /// Drag source for the single load handle: carries the edited load copy and the handle to
        /// restyle, with no index since only elevation moves.
        /// </summary>
        public WallLineLoadSegmentSourceObject(WallLineLoadTO wallLineLoadTO, WallLineLoadSegmentHandle handle) 
        {
            WallLineLoadTO = wallLineLoadTO;
            Handle = handle;
        }

        /// <summary>
        /// The object WallLineLoadTO of the WallLineLoad.
        /// </summary>
        public WallLineLoadTO WallLineLoadTO { get; set; }

        /// <summary>
        /// Handle of the segment.
        /// </summary>
        public WallLineLoadSegmentHandle Handle { get; set; }
    }
}
