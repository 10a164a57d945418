using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Class describing a dxf layer entry
    /// </summary>
    public class DXFLayerEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DXFLayerEntry"/> class.
        /// </summary>
        public DXFLayerEntry()
        {
            // A new entry maps to SKIP until a type is chosen.
            this.LayerMappingType = DXFLayerType.SKIP;
        }

        /// <summary>
        /// Gets or sets type of dxf layer
        /// </summary>
        public DXFLayerType LayerMappingType { get; set; }

        /// <summary>
        /// Gets or sets soil layer
        /// </summary>
        public Soil Soil { get; set; }

        /// <summary>
        /// Converts to string
        /// </summary>
        /// <returns>string representing the layer</returns>
        public override string ToString()
        {
            string result = string.Empty;

            switch (this.LayerMappingType)
            {
                case DXFLayerType.SKIP:
                    result = "ignore";
                    break;
                case DXFLayerType.WATER:
                    result = "WATER";
                    break;
                case DXFLayerType.SOIL_SURFACE:
                    result = "SOIL SURFACE";
                    break;
                case DXFLayerType.SLIP_SURFACE:
                    result = "SLIP SURFACE";
                    break;
                case DXFLayerType.SOIL_LAYER:
                    // A soil layer with no soil set shows as an empty string.
                    if (this.Soil is not null)
                    {
                        result = this.Soil.Name;
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// gets whether the entry equals another object
        /// </summary>
        /// <param name="obj">object</param>
        /// <returns>whether the entry equals another object</returns>
        public override bool Equals(object obj)
        {
            // Non-entries and null compare unequal.
            DXFLayerEntry layerEntry = obj as DXFLayerEntry;

            if (layerEntry == null)
            {
                return false;
            }

            if (this.LayerMappingType != layerEntry.LayerMappingType)
            {
                return false;
            }

            // Two entries match when the type matches and both have no soil, or both have soils
            // with the same Id; the soil name plays no part.
            if (this.Soil is not null && layerEntry.Soil is null)
            {
                return false;
            }

            if (this.Soil is null && layerEntry.Soil is not null)
            {
                return false;
            }

            if (this.Soil is not null && layerEntry.Soil is not null && this.Soil.Id != layerEntry.Soil.Id)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// gets the hash code of the object
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode() => unchecked((this.LayerMappingType.GetHashCode() * 397) ^ (((object)this.Soil?.Id)?.GetHashCode() ?? 0));
    }
}
