/*
 * Presents a ParatieResultViewInfo for horizontal graphs by exposing its X-named values under Z
 * names. All four properties read and write the wrapped instance, so both views share one state,
 * and SetValueToZFactor derives the value-to-distance factor.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class ParatieHorizontalResultViewInfo
    {
        public ParatieResultViewInfo ViewInfo;

        public ParatieHorizontalResultViewInfo()
        {
            ViewInfo = new ParatieResultViewInfo();
        }

        public double DeltaZ { get => ViewInfo.DeltaX; set => ViewInfo.DeltaX = value; }
        public double ValueToZFactor { get => ViewInfo.ValueToXFactor; set => ViewInfo.ValueToXFactor = value; }
        public double MaxValue { get => ViewInfo.MaxValue; set => ViewInfo.MaxValue = value; }
        public double DistanceNormalization { get => ViewInfo.DistanceNormalization; set => ViewInfo.DistanceNormalization = value; }

        /// <summary>
        /// Fills DistanceNormalization from the application service when it is 0. When no options
        /// are given or the envelope is drawn, the factor is DistanceNormalization / MaxValue: for
        /// example, 2 / 50 = 0.04, so a value of 50 is drawn 2 units away. Otherwise, or when
        /// MaxValue is 0, the factor is the normalization itself.
        /// </summary>
        public void SetValueToZFactor(GraphicOptions graphicOptions = null)
        {
            if (ViewInfo.DistanceNormalization == 0)
            {
                ViewInfo.DistanceNormalization = (double)ServiceLocator.ApplicationService.NormalizationDistanceForHorizontalGraphs();
            }
            if (graphicOptions == null || graphicOptions.DrawEnvelopeResult)
            {
                if (ViewInfo.MaxValue != 0)
                {
                    ViewInfo.ValueToXFactor = ViewInfo.DistanceNormalization / ViewInfo.MaxValue;
                }
                else
                {
                    ViewInfo.ValueToXFactor = ViewInfo.DistanceNormalization;
                }
            }
            else
            {
                ViewInfo.ValueToXFactor = ViewInfo.DistanceNormalization;
            }
        }

        /// <summary>
        /// Passes no options, so the MaxValue-based branch is always taken.
        /// </summary>
        public void SetMaxValue(double value)
        {
            ViewInfo.MaxValue = value;
            SetValueToZFactor();
        }
    }
}
