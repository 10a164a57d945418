/*
 * Soil profile model: a named stratigraphy owns an ordered list of soil layers. Each layer pairs a
 * Soil with its overconsolidation ratio, at-rest earth pressure coefficient, layer type, elevation
 * and a two-dimensional outline of points.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Stratigraphy : BaseModelObject
    {
        public Stratigraphy()
        {
            SoilLayers = new List<SoilLayer>();
            // New stratigraphies default to horizontal layers unless a caller turns this off.
            HorizontalLayers = true;
        }

        public Stratigraphy(int id) : this()
        {
            Id = id;
        }

        public string Name { get; set; }

        public List<SoilLayer> SoilLayers { get; set; }
        public bool HorizontalLayers { get; set; }

        /// <summary>
        /// Only the name and the base object's text are included; the soil layers are not listed.
        /// </summary>
        public override string ToString()
        {
            string text = string.Empty;
            text += $"[Stratigraphy -" +
                   $" Name:{Name}" +
                   $" base:{base.ToString()}" +
                   $"]";
            return text;
        }
    }

    public class SoilLayer : BaseModelObject
    {
        public SoilLayer()
        {
            // Points starts as an empty list, while Soil and HorizontalElevation stay null and Ocr
            // and Ko stay zero until they are assigned.
            Points = new List<PointXZ>();
        }

        public SoilLayer(int id) : this()
        {
            Id = id;
        }

        public Soil Soil { get; set; }

        //https://en.wikipedia.org/wiki/Overconsolidation_ratio
        public double Ocr { get; set; }

        //https://en.wikipedia.org/wiki/Lateral_earth_pressure
        public double Ko { get; set; }

        public SoilLayerTypeEnum SoilLayerType { get; set; }

        public PhysicalLength HorizontalElevation { get; set; }

        //punti 2d
        public List<PointXZ> Points { get; set; }
    }
}
