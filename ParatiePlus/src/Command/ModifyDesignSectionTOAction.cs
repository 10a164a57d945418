/*
 * Changes a design section's name, X and Z extents, axisymmetric flag, stratigraphy and per-stage
 * top lines, as an undoable action. The constructor finds the section by the transfer object's ID
 * and snapshots its properties. For every stage it keeps both the current top line and a clone of
 * it, keyed by stage Id. ExecuteCore makes this section current if needed, applies the new values
 * with the cloned top lines, sets the stratigraphy, and cuts every stage's top line to the new
 * extents. UnExecuteCore reapplies the snapshot with the original top-line objects and the old
 * stratigraphy, and does no cutting.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifyDesignSectionTOAction:ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyDesignSectionTOAction));

        private DesignSection designSection;
        private DesignSectionTO newDesignSectionProperties;
        private DesignSectionTO oldDesignSectionProperties;
        private Stratigraphy newStratigraphy;
        private Stratigraphy oldStratigraphy;
        private Dictionary <int, TopLine> oldTopLines;
        private Dictionary <int, TopLine> newTopLines;

        public ModifyDesignSectionTOAction(DesignSectionTO designSectionTO)
        {
            this.StageId = -1;
            // The section is looked up by ID, and its properties are snapshotted before any change
            // is applied.
            this.designSection = ServiceLocator.MainModelService.GetDesignSectionById(designSectionTO.ID);
            this.newDesignSectionProperties = designSectionTO;
            this.oldDesignSectionProperties = DesignSectionTO.CreateTO(designSection);
            designSection.SelectedSubstructure = designSectionTO.SelectedSubstructureId;
            oldStratigraphy = designSection.Stratigraphy;
            // A new stratigraphy is looked up by Id only when both the section and the transfer
            // object have one. Otherwise the section's current stratigraphy is used, so execute
            // sets the same one again.
            if (designSection.Stratigraphy != null && designSectionTO.Stratigraphy != null)
            {
                newStratigraphy = ServiceLocator.MainModelService.GetStratigraphyById(designSectionTO.Stratigraphy.Id);
            }
            else
            {
                newStratigraphy = designSection.Stratigraphy;
            }
            oldTopLines = new Dictionary<int, TopLine>(); 
            newTopLines = new Dictionary<int, TopLine>();
            // Dictionary.Add throws if two stages share an Id. The old map keeps the current
            // top-line objects, while the new map holds the clones that execute installs.
            foreach (var stage in designSection.StageList)
            {
                oldTopLines.Add (stage.Id, stage.TopLine);
                newTopLines.Add(stage.Id, ServiceLocator.CloneService.CloneTopLine(stage.TopLine));
            }
            this.Name = "ModifyDesignSectionTOAction";
        }
        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            return 2;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // Reports a change unconditionally, without comparing old and new values.
            return true;
        }

        protected override void ExecuteCore()
        {
            // If the current stage belongs to another section, the first stage of this section
            // becomes current. This requires the section to have at least one stage.
            if (ServiceLocator.ApplicationService.CurrentStage.Parent != designSection)
            {
                ServiceLocator.ApplicationService.CurrentStage = designSection.StageList[0];

            }
            ServiceLocator.MainModelService.ModifyDesignSectionProperties(designSection.Id,
                    newDesignSectionProperties.Name,
                    newDesignSectionProperties.XMin,
                    newDesignSectionProperties.XMax,
                    newDesignSectionProperties.ZMin,
                    newDesignSectionProperties.ZMax,
                    newTopLines,
                    newDesignSectionProperties.Axisymm);

            // The stratigraphy is set after the extents and top lines. CutTopLine then runs for
            // each stage using the new XMin, XMax, ZMin and ZMax.
            ServiceLocator.MainModelService.ModifyDesignSectionStratigraphy(newStratigraphy);
            
            ///needs to apply the cut property topline. This is nessesery in order that the cut status of topline will apply in designSection
            foreach (var stage in designSection.StageList)
            {
                ServiceLocator.MainModelService.CutTopLine(stage,
                    newDesignSectionProperties.XMin,
                    newDesignSectionProperties.XMax,
                    newDesignSectionProperties.ZMin,
                    newDesignSectionProperties.ZMax);

            }
        }
        protected override void UnExecuteCore()
        {
            if (ServiceLocator.ApplicationService.CurrentStage.Parent != designSection)
            {
                ServiceLocator.ApplicationService.CurrentStage = designSection.StageList[0];

            }
            // Undo passes the top-line objects captured at construction, not the clones used by
            // execute.
            ServiceLocator.MainModelService.ModifyDesignSectionProperties(designSection.Id,
                    oldDesignSectionProperties.Name,
                    oldDesignSectionProperties.XMin,
                    oldDesignSectionProperties.XMax,
                    oldDesignSectionProperties.ZMin,
                    oldDesignSectionProperties.ZMax,
                    oldTopLines,
                    oldDesignSectionProperties.Axisymm);
            ServiceLocator.MainModelService.ModifyDesignSectionStratigraphy(oldStratigraphy);

        }

    }
}
