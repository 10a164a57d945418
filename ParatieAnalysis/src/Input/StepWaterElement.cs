/*
 * Renders a WATER stage line with an uphill elevation and a downhill lowering, optionally followed
 * by a lining-effect elevation and two option strings. The constructor decides the form: the
 * five-argument one always sets the elevation and so always yields the long form, while the
 * two-argument one leaves it null for the short form.
 */
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatieAnalysis.Input
{
    public class StepWaterElement : IBaseStageElement
    {
        public double UphillElevation { get; set; }
        public double DownhillLowering { get; set; }
        /// <summary>
        /// When null, Render omits this value and both option strings, even if LiningOption or
        /// UpdateOption were set later.
        /// </summary>
        public double? WallLiningEffectElevation { get; set; }
        public string LiningOption { get; set; }
        public string UpdateOption { get; set; }

        public StepWaterElement(double uphillElevation, double downhillLowering, double wallLiningEffectElevation, string liningOption, string updateOption)
        {
            UphillElevation = uphillElevation;
            DownhillLowering = downhillLowering;
            WallLiningEffectElevation = wallLiningEffectElevation;
            LiningOption = liningOption;
            UpdateOption = updateOption;
        }

        /// <summary>
        /// The second argument is stored as the lowering value.
        /// </summary>
        public StepWaterElement(double uphillElevation, double downhillLowering)
        {
            UphillElevation = uphillElevation;
            DownhillLowering = downhillLowering;
            WallLiningEffectElevation = null;
            LiningOption=null;
            UpdateOption=null;
        }
        public string Render()
        {
            string retString = "WATER";
            retString += Constants.ParameterSeparator;
            retString += DoubleNumberRenderer.RenderDoubleNumber(UphillElevation);
            retString += Constants.ParameterSeparator;
            retString += DoubleNumberRenderer.RenderDoubleNumber(DownhillLowering);
            if (WallLiningEffectElevation != null)
            {
                retString += Constants.ParameterSeparator;
                retString += DoubleNumberRenderer.RenderDoubleNumber((double)WallLiningEffectElevation);
                retString += Constants.ParameterSeparator;
                // The option strings are appended as stored; a null option adds nothing, leaving
                // an empty field between separators.
                retString += LiningOption;
                retString += Constants.ParameterSeparator;
                retString += UpdateOption;
            }
            return retString;
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
