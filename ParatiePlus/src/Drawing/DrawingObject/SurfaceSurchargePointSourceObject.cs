/*
 * Pairs a surface surcharge transfer object with the point handle drawn for it, so drawing code
 * can pass both together.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SurfaceSurchargePointSourceObject
    {
        /// <summary>
        /// Stores both arguments as given, without checks.
        /// </summary>
        public SurfaceSurchargePointSourceObject(SurfaceSurchargeTO surfaceSurchargeTO, SurfaceSurchargePointHandle handle)
        {
            SurfaceSurchargeTO = surfaceSurchargeTO;
            Handle=handle;
        }

        public SurfaceSurchargeTO SurfaceSurchargeTO { get; set; }
        public SurfaceSurchargePointHandle Handle { get; set; }
    }
}
