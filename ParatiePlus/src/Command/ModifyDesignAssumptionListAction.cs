/*
 * Replaces the design assumption list of one design section as an undoable action. The constructor
 * snapshots the section's current assumptions as transfer objects and clones the edited ones. It
 * also copies the application's envelope pairs of assumption Id and stage Id. ExecuteCore builds
 * model assumptions from the clones and sets them on the section. UnExecuteCore sets assumptions
 * rebuilt from the snapshot and puts the envelope pairs captured at construction back on the
 * application service.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace ParatiePlus.Command
{
    public class ModifyDesignAssumptionListAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyDesignAssumptionListAction));

        private DesignSection DesignSection;

        private List<DesignAssumptionTO> oldDesignAssumptionTOList;
        private List<DesignAssumptionTO> newDesignAssumptionTOList;
        /// <summary>
        /// Envelope pairs of assumption Id and stage Id, copied from the application service when
        /// the action is built. UnExecuteCore restores them.
        /// </summary>
        private List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelope = new List<Tuple<int, int>>();


        public ModifyDesignAssumptionListAction(DesignSection designSection, ObservableCollection<DesignAssumptionTO> designAssumptionTOList)
        {
            this.StageId = -1;
            this.DesignSection = designSection;
            this.oldDesignAssumptionTOList = DesignAssumptionTO.CreateTOList(designSection.DesignAssumptionList);
            this.newDesignAssumptionTOList = new List<DesignAssumptionTO>();
            foreach (DesignAssumptionTO designAssumption in designAssumptionTOList)
            {
                this.newDesignAssumptionTOList.Add(DesignAssumptionTO.Clone(designAssumption));
            }
            this.Name = "ModifyDesignAssumptionListAction";
            PopulateEnvelopData();
        }
        public override string Name { get; set; }

        /// <summary>
        /// Contains depends on the equality of DesignAssumptionTO. Invalidating if any old
        /// assumption not found in the new list was active.
        /// Additions alone never invalidate.
        /// </summary>
        public override bool IsInvalidatingAnalysis()
        {
            /// check if something that changes the analysis is changed
            /// for now verify the changed in isActive.
            bool isInvalidating = false;
            foreach (DesignAssumptionTO oldDesignAssumption in oldDesignAssumptionTOList)
            {

                // Example: old [A active, B inactive] and new [B] gives true, because A is missing
                // and was active. New [A, B, C] gives false. Removing only B gives false.
                if (!newDesignAssumptionTOList.Contains(oldDesignAssumption) && oldDesignAssumption.IsActive)
                {
                    isInvalidating = true;
                    break;
                }

            }
            return isInvalidating;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }
        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            // Slope stability results follow the same rule as the analysis: they are invalidated
            // only when an active assumption disappears.
            return IsInvalidatingAnalysis();
        }

        public override bool HasDataChanged()
        {
            if (ContentListComparer.AreEqualByContents(oldDesignAssumptionTOList, newDesignAssumptionTOList))
            { return false; }

            return true;
        }

        protected override void ExecuteCore()
        {
            List<DesignAssumption> designAssumptions = new List<DesignAssumption>();
            foreach (var designAssumptionTO in newDesignAssumptionTOList)
            {
                designAssumptions.Add(DesignAssumptionTO.CreateMO(designAssumptionTO));
            }
            // The section receives newly created model objects on every execute, so a redo
            // rebuilds them from the stored transfer objects.
            ServiceLocator.DesignAssumptionService.SetDesignAssumption(this.DesignSection, designAssumptions);

        }

        protected override void UnExecuteCore()
        {
            List<DesignAssumption> designAssumptions = new List<DesignAssumption>();
            foreach (var designAssumptionTO in oldDesignAssumptionTOList)
            {
                designAssumptions.Add(DesignAssumptionTO.CreateMO(designAssumptionTO));
            }
            ServiceLocator.DesignAssumptionService.SetDesignAssumption(this.DesignSection, designAssumptions);
            // ExecuteCore leaves the service's envelope pairs as they are, but undo overwrites
            // them with the copy made at construction. If the service held null then, undo assigns
            // an empty list instead.
            ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope = designAssumptionIdAndStageIdForEnvelope;
        }
        private void PopulateEnvelopData()
        {
            if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null)
            {
                if (designAssumptionIdAndStageIdForEnvelope.Count > 0)
                { designAssumptionIdAndStageIdForEnvelope.Clear(); }
                // Each pair is copied into this action's own list. Later additions to or removals
                // from the service's list therefore leave this snapshot unchanged.
                foreach (var item in ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope)
                {
                    designAssumptionIdAndStageIdForEnvelope.Add(Tuple.Create(item.Item1, item.Item2));
                }
            }
        }
    }
}
