/*
 * Holds a soil layer transfer object together with a point index, the OnlyNS flag and a point
 * handle, so the four values can travel as one object; each is set by the constructor and can be
 * reassigned through its public setter.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SoilLayerPointSourceObject
    {
        public SoilLayerPointSourceObject(ParatiePlus.TransferObject.SoilLayerTO soilLayerTO, int indexInPointList, bool onlyNS, SoilLayerPointHandle handle)
        {
            SoilLayerTO = soilLayerTO;
            IndexInPointList = indexInPointList;
            OnlyNS = onlyNS;
            Handle = handle;
        }

        public SoilLayerTO SoilLayerTO { get; set; }

        public int IndexInPointList { get; set; }

        public bool OnlyNS { get; set; }

        public SoilLayerPointHandle Handle { get; set; }
    }
}
