/*
 * Renders the length and force unit names as a UNIT command, and ToString gives the same text.
 */
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Input
{
    public class UnitElement : IBaseElement
    {
        public UnitElement(string length, string force)
        {
            Length = length;
            Force = force;
        }

        public string Length { get; set; }
        public string Force { get; set; }

        public string Render()
        {
            // The keyword literal carries its own trailing space before the first separator.
            return "UNIT " + Constants.ParameterSeparator + Length + Constants.ParameterSeparator + Force;
        }
        public override string ToString()
        {
            return Render();
        }

    }
}
