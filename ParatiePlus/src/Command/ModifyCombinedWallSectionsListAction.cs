/*
 * Records a replacement of the model's combined wall section list as an undoable action. The
 * constructor snapshots the sections currently in the model as transfer objects and keeps clones
 * of the edited list. ExecuteCore turns the clones into model sections, stores them, and then
 * walks the project's combined wall elements. UnExecuteCore stores sections rebuilt from the
 * snapshot. Both directions go through WallSectionAlgorithm, which updates existing model
 * instances in place, matched by Id. HasDataChanged compares the two lists by content.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ParatiePlus.Command
{
    public class ModifyCombinedWallSectionsListAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyCombinedWallSectionsListAction));

        /// <summary>
        /// Snapshot of the model's sections taken at construction and not modified afterwards.
        /// UnExecuteCore and HasDataChanged both read it.
        /// </summary>
        private List<CombinedWallSectionTO> oldWallSectionsTOList;
        private List<CombinedWallSectionTO> newWallSectionsTOList;


        public ModifyCombinedWallSectionsListAction (ObservableCollection<CombinedWallSectionTO> wallSectionsTOList)
        {
            this.StageId = -1;
            this.oldWallSectionsTOList = CombinedWallSectionTO.CreateTOList(ServiceLocator.MainModelService.GetCombinedWallSections());
            // When the model returns null, an empty list takes its place. HasDataChanged and
            // UnExecuteCore can then iterate it, and undo stores an empty section list.
            if (oldWallSectionsTOList == null)
            {
                oldWallSectionsTOList = new List<CombinedWallSectionTO>();
            }
            this.newWallSectionsTOList = new List<CombinedWallSectionTO>();
            // Each entry is passed through CombinedWallSectionTO.Clone, and the action keeps the
            // clone rather than the caller's collection entry.
            foreach (CombinedWallSectionTO wallSection in wallSectionsTOList)
            {
                this.newWallSectionsTOList.Add(CombinedWallSectionTO.Clone(wallSection));
            }
            this.Name = "ModifyCombinedWallSectionsListAction";
        }
        public override string Name { get; set; }
        /// <summary>
        /// The flags are fixed and do not depend on what changed: analysis is always invalidated,
        /// slope stability results never are, and the integer codes are constant.
        /// </summary>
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
            return 3;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // The comparison is by contents, so clones equal to the current sections report no
            // change even though they are distinct objects.
            if (ContentListComparer.AreEqualByContents(oldWallSectionsTOList, newWallSectionsTOList))
            { return false; }
            return true;
        }

        protected override void ExecuteCore()
        {
            // The sections are stored before alignment, so AlignReinforcementInModel runs with the
            // new list already in the model. It receives the same instances that were just stored.
            List<CombinedWallSection> wallSectionList = WallSectionAlgorithm(newWallSectionsTOList);
            ServiceLocator.MainModelService.SetCombinedWallSections(wallSectionList);
            AlignReinforcementInModel(wallSectionList);
            // Debug trace of the first user material's name, or an empty string when there are no
            // user materials.
            logger.Debug($"=========== Exe: " + (ServiceLocator.MainModelService.GetUserMaterials().Count > 0 ? ServiceLocator.MainModelService.GetUserMaterials()[0].Name : string.Empty));

        }

        protected override void UnExecuteCore()
        {

            // Undo rebuilds the list from the snapshot with the same conversion. Because the
            // conversion reuses the model instance with a matching Id, the old values are written
            // back onto the objects that Execute updated. Undo does not call
            // AlignReinforcementInModel.
            ServiceLocator.MainModelService.SetCombinedWallSections(this.WallSectionAlgorithm(this.oldWallSectionsTOList));
            logger.Debug($"=========== Exe: " + (ServiceLocator.MainModelService.GetUserMaterials().Count > 0 ? ServiceLocator.MainModelService.GetUserMaterials()[0].Name : string.Empty));


        }

        /// <summary>
        /// Builds model sections in the same order as the transfer objects. For example, with TOs
        /// whose Ids are 5 and 9, where only 5 exists in the model, the result is [existing 5
        /// updated, new 9]. A model section whose Id is absent from the list does not appear in the
        /// result.
        /// </summary>
        private List<CombinedWallSection> WallSectionAlgorithm(List<CombinedWallSectionTO> wallSectionTOList)
        {
            List<CombinedWallSection> wallSectionList = new List<CombinedWallSection>();
            foreach (CombinedWallSectionTO wallSectionTO in wallSectionTOList)
            {
                CombinedWallSection newWallSection = ServiceLocator.MainModelService.GetCombinedWallSectionById(wallSectionTO.Id);
                // Reusing the existing instance means any reference already held to it sees the
                // updated values. A section is created only for an Id the model does not know.
                if(newWallSection == null)
                    newWallSection = new CombinedWallSection(wallSectionTO.Id);
                // Fields are copied one by one. A property missing from this list keeps its
                // previous value on a reused instance, or its constructor default on a new one.
                newWallSection.Name = wallSectionTO.Name;
                newWallSection.SectionType = wallSectionTO.SectionType;
                newWallSection.ConcreteMaterial = wallSectionTO.ConcreteMaterial;
                newWallSection.SteelRebarMaterial = wallSectionTO.SteelRebarMaterial;
                newWallSection.SteelMaterial = wallSectionTO.SteelMaterial;
                newWallSection.ConcreteSectionType = wallSectionTO.ConcreteSectionType;
                newWallSection.ConcreteThickness = wallSectionTO.ConcreteThickness;
                newWallSection.ConcreteDiameter = wallSectionTO.ConcreteDiameter;
                newWallSection.ConcreteSpacing = wallSectionTO.ConcreteSpacing;
                newWallSection.ConcreteDistance = wallSectionTO.ConcreteDistance;
                newWallSection.Offsetted = wallSectionTO.Offsetted;
                newWallSection.ConcreteEffectivenessForStiffness = wallSectionTO.ConcreteEffectivenessForStiffness;
                newWallSection.SteelSectionType = wallSectionTO.SteelSectionType;
                newWallSection.SteelSection = wallSectionTO.SteelSection;
                newWallSection.SteelSpacing = wallSectionTO.SteelSpacing;
                newWallSection.SteelODiameter = wallSectionTO.SteelODiameter;
                newWallSection.SteelOThickness = wallSectionTO.SteelOThickness;
                newWallSection.HasLagging = wallSectionTO.HasLagging;
                newWallSection.LaggingThickness = wallSectionTO.LaggingThickness;
                newWallSection.LaggingMaterialType = wallSectionTO.LaggingMaterialType;
                newWallSection.LaggingConcreteMaterial = wallSectionTO.LaggingConcreteMaterial;
                newWallSection.LaggingWoodMaterial= wallSectionTO.LaggingWoodMaterial;
                newWallSection.LaggingPlacement = wallSectionTO.LaggingPlacement;
                newWallSection.IsAvailableForRaker = wallSectionTO.IsAvailableForRaker;
                newWallSection.IsAvailableForSlab = wallSectionTO.IsAvailableForSlab;
                newWallSection.IsAvailableForWallElement = wallSectionTO.IsAvailableForWallElement;
                newWallSection.IsAvailableForTruss = wallSectionTO.IsAvailableForTruss;
                newWallSection.IsSheetPile = wallSectionTO.IsSheetPile;
                newWallSection.SheetPileProfile = wallSectionTO.SheetPileProfile;
                newWallSection.DeadLoad = wallSectionTO.DeadLoad;
                newWallSection.ShearStiffness = wallSectionTO.ShearStiffness;
                newWallSection.ShearResistance = wallSectionTO.ShearResistance;
                newWallSection.CustomInertia = wallSectionTO.CustomInertia;
                newWallSection.CustomArea = wallSectionTO.CustomArea;
                newWallSection.CustomDistance = wallSectionTO.CustomDistance;
                newWallSection.CustomMaterial = wallSectionTO.CustomMaterial;
                newWallSection.CrimpsStep = wallSectionTO.CrimpsStep;
                newWallSection.CrimpsStepOnJoints = wallSectionTO.CrimpsStepOnJoints;
                newWallSection.CrimpShearStiffness = wallSectionTO.CrimpShearStiffness;
                newWallSection.CrimpShearResistance = wallSectionTO.CrimpShearResistance;
                newWallSection.ShearModulusOfMortar = wallSectionTO.ShearModulusOfMortar;
                newWallSection.LimitShearStrengthOfMortar = wallSectionTO.LimitShearStrengthOfMortar;
                wallSectionList.Add(newWallSection);
            }
            return wallSectionList;
        }

        /// <summary>
        /// Gathers every CombinedWallElement from every design section in the project, then checks
        /// each section against each gathered element.
        /// </summary>
        private void AlignReinforcementInModel(List<CombinedWallSection> combinedWallSections)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            List<CombinedWallElement> combinedWallElements = new List<CombinedWallElement>();
            foreach (DesignSection designSection in project.DesignSectionList)
            {
                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement is CombinedWallElement combinedWallElement)
                    {
                        combinedWallElements.Add(combinedWallElement);
                    }
                }
            }

            foreach (CombinedWallSection combinedWallSection in combinedWallSections)
            {
                foreach (CombinedWallElement combinedWallElement in combinedWallElements)
                {
                    // An element matches a section by section Id, and only if it already has a
                    // reinforcement cage.
                    if (combinedWallElement.Section.Id == combinedWallSection.Id && combinedWallElement.ReinforcementCage != null)
                    {
                        // Applies only to sections of GENERIC type or with a steel section type
                        // other than None.
                        if (combinedWallSection.SectionType == WallSectionTypeEnum.GENERIC || combinedWallSection.SteelSectionType != SteelSectionTypeEnum.None)
                        {
                            ServiceLocator.MainModelService.GetReinforcementCageByWallElementId(combinedWallElement.Id);

                        }
                    }
                }
            }

        }
    }

}
