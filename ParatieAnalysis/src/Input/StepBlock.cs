/*
 * Renders one analysis step as a block: a STEP header with the name and optional number, an
 * optional milestone line, one line per stage element, then ENDSTEP followed by a newline. Whether
 * the milestone line appears is fixed when the block is constructed, from static state on
 * StepElementBuilder, so the builder's LeftWall and khCurrent values at that moment decide it.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatieAnalysis.Input
{
    public class StepBlock : IBaseElement
    {
        public StepBlock(string stepName, int? stepNumber = null)
        {
            StepName = stepName;
            StepNumber = stepNumber;
            // MILESTONE is set only when LeftWall is non-null and khCurrent is null; in every
            // other case Milestone stays null and Render leaves the line out.
            if (Utils.StepElementBuilder.LeftWall != null)
                if (Utils.StepElementBuilder.khCurrent == null)
                    Milestone = "MILESTONE";
            StageElements = new List<IBaseStageElement>();
        }

        public string StepName { get; set; }

        public int? StepNumber { get; set; }

        public string Milestone { get; set; }
        public List<IBaseStageElement> StageElements { get; set; }
        public string Render()
        {
            string renderText = "STEP";
            renderText += Utils.Constants.ParameterSeparator;
            renderText += StepName;
            if (StepNumber != null)
            {
                renderText += Utils.Constants.ParameterSeparator;
                renderText += StepNumber;
            }
            renderText += Utils.Constants.NewLine;
            if (!string.IsNullOrEmpty(Milestone))
            {
                renderText += Milestone;
                renderText += Utils.Constants.NewLine;
            }
            foreach (IBaseStageElement renderElement in StageElements)
            {
                // Null entries in StageElements are skipped rather than producing empty lines.
                if (renderElement != null)
                {
                    renderText += renderElement.Render();
                    renderText += Utils.Constants.NewLine;
                }
            }
            renderText += "ENDSTEP";
            renderText += Utils.Constants.NewLine;
            return renderText;
        }


        public override string ToString()
        {
            return Render();
        }
    }
}
