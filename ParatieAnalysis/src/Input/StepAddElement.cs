/*
 * Renders an ADD command listing element names, split across several ADD lines when the list is
 * long. Each line holds at most eight names, and a new line also starts when the next name would
 * push the line past 80 characters; lines are joined by the newline constant with none at the end.
 */
using ParatieAnalysis.Utils;
using System.Collections.Generic;

namespace ParatieAnalysis.Input
{
    public class StepAddElement : IBaseStageElement
    {
        public StepAddElement()
        {
            ElementNames = new List<string>();
        }

        public List<string> ElementNames { get; set; }

        public string Render()
        {
            string renderText = string.Empty;
            int ii = 0;
            List<string> addRows = new List<string>() { "ADD" };
            foreach (string elementName in ElementNames)
            {
                int lastAddRowLength = addRows[addRows.Count - 1].Length;
                // The length test ignores the separator, so a line can exceed 80 by its length.
                // With ten short names, ii reaches 8 at the ninth name, giving lines of eight and
                // two names.
                if (ii % 8 == 0 && ii > 0 || lastAddRowLength + elementName.Length > 80)
                    addRows.Add("ADD");
                addRows[addRows.Count - 1] += Constants.ParameterSeparator;
                addRows[addRows.Count - 1] += elementName;
                ii++;
            }
            // With no names the result is just the keyword ADD.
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
