/*
 * Replaces the whole list of annular ring sections as an action that can be undone. The
 * constructor records the current sections as transfer objects and clones each entry of the edited
 * collection into its own list. Execute passes the new list through AnnularRingSectionAlgorithm
 * and gives the resulting model objects to SetAnnularRingSections. Undo does the same with the old
 * list. HasDataChanged compares the two lists by content.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ParatiePlus.Command
{
    public class ModifyAnnularRingSectionsListAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyAnnularRingSectionsListAction));
        private List<AnnularRingSectionTO> oldAnnularRingSectionsTOList;
        private List<AnnularRingSectionTO> newAnnularRingSectionsTOList;
        public ModifyAnnularRingSectionsListAction(ObservableCollection<AnnularRingSectionTO> AnnularRingSectionsTOList)
        {
            StageId = -1;
            // Taken when the action is built, before any edit is applied, so this is the state
            // that undo restores.
            oldAnnularRingSectionsTOList = AnnularRingSectionTO.CreateTOList(ServiceLocator.AnnularRingService.GetAnnularRingSections());
            newAnnularRingSectionsTOList = new List<AnnularRingSectionTO>();
            // Each entry goes through AnnularRingSectionTO.Clone instead of being stored as the
            // caller's reference.
            foreach (AnnularRingSectionTO annularRingSectionTO in AnnularRingSectionsTOList)
            {
                newAnnularRingSectionsTOList.Add(AnnularRingSectionTO.Clone(annularRingSectionTO));
            }
            Name = "ModifyAnnularRingSectionsListAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;
        public override int IsInvalidatingAnalysisStratigraphy() => 0;
        public override int IsInvalidatingFiltration() => 0;
        public override bool IsInvalidatingSlopeStabilityResults() => false;


        /// <summary>
        /// Reports no change when ContentListComparer finds the old and new lists equal by content.
        /// </summary>
        public override bool HasDataChanged()
        {
            if (ContentListComparer.AreEqualByContents(oldAnnularRingSectionsTOList, newAnnularRingSectionsTOList))
            {
                return false;
            }
            return true;
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.AnnularRingService.SetAnnularRingSections(AnnularRingSectionAlgorithm(newAnnularRingSectionsTOList));
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.AnnularRingService.SetAnnularRingSections(AnnularRingSectionAlgorithm(oldAnnularRingSectionsTOList));
        }

        /// <summary>
        /// Maps transfer objects to model sections. A section already in the service with the same
        /// id is reused and updated in place; an id not found gets a new section with that id. The
        /// output keeps the input order, and sections missing from the input are left out. Example:
        /// input ids A and B, with only A known to the service, gives the existing A updated, then
        /// a new B.
        /// </summary>
        private List<AnnularRingSection> AnnularRingSectionAlgorithm(List<AnnularRingSectionTO> AnnularRingSectionTOList)
        {
            List<AnnularRingSection> tmpannularRingSections = new List<AnnularRingSection>();

            foreach (AnnularRingSectionTO annularRingSectionTO in AnnularRingSectionTOList)
            {
                AnnularRingSection tmpannularRingSection = ServiceLocator.AnnularRingService.GetAnnularRingSectionById(annularRingSectionTO.Id);
                if (tmpannularRingSection == null)
                {
                    tmpannularRingSection = new AnnularRingSection(annularRingSectionTO.Id);
                }
                // Only the fields listed here are copied from the transfer object; any other field
                // of a reused section keeps its current value.
                tmpannularRingSection.Name = annularRingSectionTO.Name;
                tmpannularRingSection.AnnularRingSectionType = annularRingSectionTO.AnnularRingSectionType;
                tmpannularRingSection.ConcreteMaterial = annularRingSectionTO.ConcreteMaterial;
                tmpannularRingSection.Height = annularRingSectionTO.Height;
                tmpannularRingSection.SteelMaterial = annularRingSectionTO.SteelMaterial;
                tmpannularRingSection.SteelProfile = annularRingSectionTO.SteelProfile;
                tmpannularRingSection.Width = annularRingSectionTO.Width;
                tmpannularRingSections.Add(tmpannularRingSection);
            }
            return tmpannularRingSections;

        }
    }

}
