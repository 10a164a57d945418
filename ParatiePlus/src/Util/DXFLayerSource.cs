using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Class describing the source of DXF layer
    /// </summary>
    public class DXFLayerSource : List<DXFLayerEntry>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DXFLayerSource"/> class.
        /// </summary>
        public DXFLayerSource()
        {
            this.RefreshSource();
        }

        /// <summary>
        /// Refresh the source of dxf layer entries
        /// </summary>
        public void RefreshSource()
        {
            try
            {
                // Clearing first lets the method be called again without duplicating entries.
                this.Clear();

                List<Soil> soils = ServiceLocator.MainModelService.GetSoils();

                // The four fixed mappings always come first, then one SOIL_LAYER entry per soil in
                // the order the service returns them.
                this.Add(new DXFLayerEntry() { LayerMappingType = DXFLayerType.SKIP });
                this.Add(new DXFLayerEntry() { LayerMappingType = DXFLayerType.WATER });
                this.Add(new DXFLayerEntry() { LayerMappingType = DXFLayerType.SOIL_SURFACE });
                this.Add(new DXFLayerEntry() { LayerMappingType = DXFLayerType.SLIP_SURFACE });

                foreach (Soil item in soils)
                {
                    this.Add(new DXFLayerEntry() { LayerMappingType = DXFLayerType.SOIL_LAYER, Soil = item });
                }
            }
            catch { }
        }
    }
}
