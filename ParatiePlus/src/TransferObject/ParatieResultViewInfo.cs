/*
 * Holds how result values are scaled into drawing distances: MaxValue and DistanceNormalization
 * give ValueToXFactor.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class ParatieResultViewInfo
    {
        public ParatieResultViewInfo() { }

        /// <summary>
        /// Wraps this same instance rather than a copy, so changes made through the resulting
        /// horizontal view alter this object.
        /// </summary>
        public static implicit operator ParatieHorizontalResultViewInfo(ParatieResultViewInfo o)
        {
            return new ParatieHorizontalResultViewInfo { ViewInfo = o };
        }

        public double DeltaX { get; set; }
        public double ValueToXFactor { get; set; }
        public double MaxValue { get; set; }
        public double DistanceNormalization { get; set; }

        /// <summary>
        /// Takes the default normalization from the application service only while it is 0. The
        /// factor is DistanceNormalization / MaxValue, or DistanceNormalization itself when
        /// MaxValue is 0, which avoids dividing by zero.
        /// </summary>
        public void SetValueToXFactor(GraphicOptions graphicOptions = null)
        {
            if (DistanceNormalization == 0)
            {
                DistanceNormalization = ServiceLocator.ApplicationService.NormalizationDistanceForResults.Value.Value;
            }
            if (MaxValue != 0)
            {
                ValueToXFactor = DistanceNormalization / MaxValue;
            }
            else
            {
                ValueToXFactor = DistanceNormalization;
            }
        }

        /// <summary>
        /// Sets MaxValue first so the factor computed next uses the new value.
        /// </summary>
        public void SetMaxValue(double value)
        {
            MaxValue = value;
            SetValueToXFactor();
        }
    }
}
