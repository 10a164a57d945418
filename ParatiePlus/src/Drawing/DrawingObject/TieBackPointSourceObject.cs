/*
 * Links a drawn point handle to the tie-back transfer object and point index it came from, so
 * actions on that handle can reach the data behind it.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using System.Diagnostics.CodeAnalysis;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class TieBackPointSourceObject
    {
        public TieBackPointSourceObject(TieBackTO tieBackTO, int pointIndex, TieBackPointHandle handle)
        {
            TieBackTO = tieBackTO;
            PointIndex = pointIndex;
            Handle = handle;
        }

        public TieBackTO? TieBackTO { get; set; }
        public int PointIndex { get; set; }
        public TieBackPointHandle? Handle { get; set; }
    }
}
