/*
 * Pairs a surface surcharge transfer object with a segment handle, mirroring the point source
 * object.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SurfaceSurchargeSegmentSourceObject
    {
        public SurfaceSurchargeSegmentSourceObject(SurfaceSurchargeTO surfaceSurchargeTO, SurfaceSurchargeSegmentHandle handle)
        {
            SurfaceSurchargeTO = surfaceSurchargeTO;
            Handle = handle;
        }

        /// <summary>
        /// Both properties have public setters, so either side of the pairing can be replaced after
        /// construction.
        /// </summary>
        public SurfaceSurchargeTO SurfaceSurchargeTO { get; set; }
        public SurfaceSurchargeSegmentHandle Handle { get; set; }
    }
}
