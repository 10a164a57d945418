/*
 * Replaces the full list of waler sections with an edited list and restores the earlier list on
 * undo. The constructor snapshots the service's current sections and clones each incoming entry.
 * Execute and undo both turn a list of transfer objects into model sections and hand the whole
 * list to the waler service, so the set is replaced rather than patched. Each section found by Id
 * is reused and updated in place. Any Id the service does not know gets a new section, so sections
 * removed on execute come back on undo with their old Ids.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;


namespace ParatiePlus.Command
{
    public class ModifyWalerSectionsListAction : ParatiePlusAction
    {
        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        /// <summary>
        /// Only the structural analysis is flagged as invalid; filtration, stratigraphy and slope
        /// stability results are left alone by this edit.
        /// </summary>
        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // Changed only when the old and new lists differ by content as judged by the comparer.
            if (ContentListComparer.AreEqualByContents(oldWalerSectionsTOList, newWalerSectionsTOList))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        private List<WalerSectionTO> oldWalerSectionsTOList;
        private List<WalerSectionTO> newWalerSectionsTOList;

        /// <summary>
        /// StageId is set to -1 here, not to the current stage, unlike the other actions in this
        /// group.
        /// </summary>
        public ModifyWalerSectionsListAction(ObservableCollection<WalerSectionTO> WalerSectionsTOList)
        {
            StageId = -1;
            oldWalerSectionsTOList = WalerSectionTO.CreateTOList(ServiceLocator.WalerService.GetWalerSections());
            newWalerSectionsTOList = new List<WalerSectionTO>();

            // Each entry is cloned so that later edits in the caller's observable collection do
            // not reach the stored new state.
            foreach (WalerSectionTO walerTO in WalerSectionsTOList)
            {
                var walerSectionTO = WalerSectionTO.Clone(walerTO);
                newWalerSectionsTOList.Add(walerSectionTO);
            }

            Name = "ModifyWalerSectionsListAction";
        }

        protected override void ExecuteCore()
        {
            var newListWalerSections = WalerSectionAlgorithm(newWalerSectionsTOList);
            ServiceLocator.WalerService.SetWalerSections(newListWalerSections);
        }

        protected override void UnExecuteCore()
        {
            var oldListWalerSections = WalerSectionAlgorithm(oldWalerSectionsTOList);
            ServiceLocator.WalerService.SetWalerSections(oldListWalerSections);
        }

        /// <summary>
        /// Turns transfer objects into model sections in input order, reusing an existing section
        /// when the service has one with the same Id.
        /// </summary>
        private List<WalerSection> WalerSectionAlgorithm(List<WalerSectionTO> WalerSectionTOList) 
        {
            List<WalerSection> listWalerSections = new List<WalerSection>();
            foreach (WalerSectionTO walerSectionTO in WalerSectionTOList)
            {
                var newWalerSection = ServiceLocator.WalerService.GetWalerSectionById(walerSectionTO.Id);
                // An unknown Id produces a fresh section with that Id, so a section deleted by
                // execute can be rebuilt by undo with its identity kept.
                if (newWalerSection == null)
                {
                    newWalerSection = new WalerSection(walerSectionTO.Id);
                }

                // Every editable field is copied over, so a reused section ends up matching the
                // transfer object fully, not just the fields that changed.
                newWalerSection.Name = walerSectionTO.Name;
                newWalerSection.WalerSectionType = walerSectionTO.WalerSectionType;
                newWalerSection.ConcreteMaterial = walerSectionTO.ConcreteMaterial;
                newWalerSection.Height = walerSectionTO.Height;
                newWalerSection.SteelMaterial = walerSectionTO.SteelMaterial;
                newWalerSection.SteelProfile = walerSectionTO.SteelProfile;
                newWalerSection.Width = walerSectionTO.Width;
                newWalerSection.RebarCover = walerSectionTO.RebarCover;
                newWalerSection.RebarDiameter = walerSectionTO.RebarDiameter;
                newWalerSection.RebarNumber = walerSectionTO.RebarNumber;
                newWalerSection.SteelRebarMaterial = walerSectionTO.SteelRebarMaterial;
                newWalerSection.StirrupsCover = walerSectionTO.StirrupsCover;
                newWalerSection.StirrupsDiameter = walerSectionTO.StirrupsDiameter;
                newWalerSection.StirrupsNumber = walerSectionTO.StirrupsNumber;
                newWalerSection.StirrupsStep = walerSectionTO.StirrupsStep;

                listWalerSections.Add(newWalerSection);
            }
            return listWalerSections;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyWalerSectionsListAction));
    }
}
