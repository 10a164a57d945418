/*
 * Renders a REMOVE command listing element names, split into several REMOVE lines joined by the
 * newline constant, with none at the end. A new line starts before the ninth, seventeenth and
 * later names, or sooner when the current line length plus the next name exceeds 80.
 */
using ParatieAnalysis.Utils;
using System.Collections.Generic;

namespace ParatieAnalysis.Input
{
    public class StepRemoveElement : IBaseStageElement
    {
        public StepRemoveElement()
        {
            ElementNames = new List<string>();
        }

        public List<string> ElementNames { get; set; }

        public string Render()
        {
            string renderText = string.Empty;
            int ii = 0;
            List<string> addRows = new List<string>() { "REMOVE" };
            foreach (string elementName in ElementNames)
            {
                int lastAddRowLength = addRows[addRows.Count - 1].Length;
                // The separator is not counted in this test, so a line can exceed 80 by its
                // length; an empty name list renders as the bare keyword REMOVE.
                if (ii % 8 == 0 && ii > 0 || lastAddRowLength + elementName.Length > 80)
                    addRows.Add("REMOVE");
                addRows[addRows.Count - 1] += Constants.ParameterSeparator;
                addRows[addRows.Count - 1] += elementName;
                ii++;
            }
            if (addRows.Count == 1)
                renderText = addRows[0];
            else
            {
                for (int i = 0; i < addRows.Count; i++)
                {
                    renderText += addRows[i];
                    if (i < addRows.Count - 1)
                        renderText += Constants.NewLine;
                }
            }
            return renderText;
        }

        public override string ToString()
        {
            return Render();
        }
    }
}
