/*
 * Holds one soil element's settings and renders them as a command string starting with SOIL, with
 * fields joined by Constants.ParameterSeparator. Z1, Z2 and Angle pass through
 * DoubleNumberRenderer, while Flag uses plain int ToString. ToString returns the same text as
 * Render, so printing an element shows its rendered command.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class SoilElement : IBaseElement
    {
        public SoilElement(string ename, string wname, double z1, double z2, int flag, double angle, string both, bool dummy)
        {
            Ename = ename;
            Wname = wname;
            Z1 = z1;
            Z2 = z2;
            Flag = flag;
            Angle = angle;
            Both = both;
            Dummy = dummy;
        }

        public string Ename { get; set; }
        public string Wname { get; set; }
        public double Z1 { get; set; }
        public double Z2 { get; set; }
        public int Flag { get; set; }
        public double Angle { get; set; }
        public string Both { get; set; }
        public bool Dummy { get; set; }

        public string Render()
        {
            string o = "SOIL";
            // A Dummy element keeps all its fields but starts with "* dummy command SOIL" instead
            // of the bare keyword.
            if (Dummy)
                o = "* dummy command SOIL";
            o += Constants.ParameterSeparator + Ename + Constants.ParameterSeparator + Wname +
                  Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Z1) +
                  Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Z2) + Constants.ParameterSeparator +
                  Flag.ToString() + Constants.ParameterSeparator  + DoubleNumberRenderer.RenderDoubleNumber(Angle);
            // Both is optional: null or empty omits it and its separator, so the string then ends
            // with the rendered Angle.
            if (!string.IsNullOrEmpty(Both))
                o += Constants.ParameterSeparator + Both;
            return o;
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
