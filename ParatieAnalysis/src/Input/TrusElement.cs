/*
 * Describes one TRUS element and renders it as a single line: name, elevation, material, axial
 * area, gap option, the tension value and the two yield forces, then an optional slave field.
 * String fields are appended as stored and numeric fields go through the shared double renderer;
 * the constructor takes its arguments in the same order as the line.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class TrusElement : IBaseElement
    {
        public string Name { get; set; }
        public double Elevation { get; set; }
        public string Material { get; set; }
        public double AxialArea { get; set; }
        public string GapOption { get; set; }
        public double Tension { get; set; }
        public double YieldForceInCompression { get; set; }
        public double YieldForceInTension { get; set; }
        /// <summary>
        /// Optional: only a null value drops this field; an empty string still appends a trailing
        /// separator.
        /// </summary>
        public string Slave { get; set; }
        public TrusElement(string name, double elevation, string material, double axialArea, string gapOption, double tension, double yieldForceInCompression, double yieldForceInTension, string slave)
        {
            Name = name;
            Elevation = elevation;
            Material = material;
            AxialArea = axialArea;
            GapOption = gapOption;
            Tension = tension;
            YieldForceInCompression = yieldForceInCompression;
            YieldForceInTension = yieldForceInTension;
            Slave = slave;
        }

        public string Render()
        {
            string returnString =  "TRUS";
            returnString += Constants.ParameterSeparator;
            returnString += Name;
            returnString += Constants.ParameterSeparator;
            returnString += DoubleNumberRenderer.RenderDoubleNumber(Elevation);
            returnString += Constants.ParameterSeparator;
            returnString += Material;
            returnString += Constants.ParameterSeparator;
            returnString += DoubleNumberRenderer.RenderDoubleNumber(AxialArea);
            returnString += Constants.ParameterSeparator;
            returnString += GapOption;
            returnString += Constants.ParameterSeparator;
            returnString += DoubleNumberRenderer.RenderDoubleNumber(Tension);
            returnString += Constants.ParameterSeparator;
            // Compression yield comes before tension yield, matching the constructor's parameter
            // order, so swapping those two arguments swaps the columns without any error.
            returnString += DoubleNumberRenderer.RenderDoubleNumber(YieldForceInCompression);
            returnString += Constants.ParameterSeparator;
            returnString += DoubleNumberRenderer.RenderDoubleNumber(YieldForceInTension);
            if(Slave != null)
            {
                returnString += Constants.ParameterSeparator;
                returnString += Slave;
            }
            return returnString;
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
