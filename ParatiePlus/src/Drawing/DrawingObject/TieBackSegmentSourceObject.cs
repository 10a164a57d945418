/*
 * Links a drawn segment handle to its tie-back transfer object; with no point index, it identifies
 * the tie-back itself rather than one of its points.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using System.Diagnostics.CodeAnalysis;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class TieBackSegmentSourceObject
    {
        public TieBackSegmentSourceObject(TieBackTO tieBackTO, TieBackSegmentHandle handle)
        {
            TieBackTO = tieBackTO;
            Handle = handle;
        }

        public TieBackTO? TieBackTO { get; set; }
        public TieBackSegmentHandle? Handle { get; set; }
    }
}
