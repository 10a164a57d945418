/*
 * Carries the state of one handle drag: the leader's transfer object, the dragged point's index (0
 * for the leading point, otherwise the tail), and the handle to move and restyle.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class LeaderPointSourceObject
    {
        public LeaderPointSourceObject(LeaderTO leaderTO, int pointIndex, LeaderPointHandle handle)
        {
            LeaderTO = leaderTO;
            PointIndex = pointIndex;
            Handle = handle;
        }
        public LeaderTO LeaderTO { get; set; }
        public int PointIndex { get; set; }
        public LeaderPointHandle Handle { get; set; }
    }
}
