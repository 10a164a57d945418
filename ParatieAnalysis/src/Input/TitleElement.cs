/*
 * Renders the TITLE line: the keyword, the parameter separator and the heading text appended as
 * given, without quoting or trimming; ToString returns the same text.
 */
namespace ParatieAnalysis.Input
{
    public class TitleElement : IBaseElement
    {
        public string Heading { get; set; }
        public TitleElement(string heading)
        {
            Heading = heading;
        }
        public string Render()
        {
            return "TITLE"+Utils.Constants.ParameterSeparator+ Heading;
        }
        public override string ToString()
        {
            return Render();    
        }
    }
}
