/*
 * Pairs a soil layer transfer object with a segment handle; both are set by the constructor and
 * can be replaced through public setters.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
	public class SoilLayerSegmentSourceObject
	{
        public SoilLayerSegmentSourceObject(SoilLayerTO soilLayerTO, SoilLayerSegmentHandle handle)
        {
            SoilLayerTO = soilLayerTO;
            Handle = handle;
        }

        public SoilLayerTO SoilLayerTO { get; set; }

        public SoilLayerSegmentHandle Handle { get; set; }
    }
}
