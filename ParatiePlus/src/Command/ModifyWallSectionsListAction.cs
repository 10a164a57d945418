/*
 * Replaces the project's whole list of general wall sections as one undoable action. The
 * constructor snapshots the current sections as transfer objects and stores clones of the edited
 * list. Before cloning, it sets every generic section to the Tangent concrete type. ExecuteCore
 * and UnExecuteCore both turn a snapshot into model sections with WallSectionAlgorithm and hand
 * the list to MainModelService.SetGeneralSections. Only ExecuteCore then walks the wall elements
 * that use those sections.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace ParatiePlus.Command
{
    public class ModifyWallSectionsListAction : ParatiePlusAction
    {
        /// <summary>
        /// This is the snapshot of the model's sections taken at construction, and undo restores
        /// it.
        /// </summary>
        private List<GeneralSectionTO> oldWallSectionsTOList;
        private List<GeneralSectionTO> newWallSectionsTOList;
        
        public ModifyWallSectionsListAction(ObservableCollection<GeneralSectionTO> wallSectionsTOList)
        {
            // The section list is not tied to a stage here, so StageId is set to -1 rather than to
            // the current stage.
            StageId = -1;

            this.oldWallSectionsTOList = GeneralSectionTO.CreateTOList(ServiceLocator.MainModelService.GetGeneralSections());
            this.newWallSectionsTOList = new List<GeneralSectionTO>();

            foreach (GeneralSectionTO WallSectionTO in wallSectionsTOList)
            {
                // CHECK AND ADJUST CONCRETE TYPE
                if (WallSectionTO.SectionType == WallSectionTypeEnum.GENERIC)
                {
                    // The caller's own object is changed before it is cloned. After construction,
                    // the collection passed in also shows Tangent for every GENERIC section.
                    WallSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.Tangent;
                }

                this.newWallSectionsTOList.Add(GeneralSectionTO.Clone(WallSectionTO));

                // The static PermeableWarningDisplayed flag is cleared here, at construction,
                // whenever any section in the new list is permeable. A null Permeable counts as
                // false. Execute, undo and redo never touch this flag.
                if (WallSectionTO.Permeable.GetValueOrDefault() == true && GeneralSection.PermeableWarningDisplayed == true)
                    GeneralSection.PermeableWarningDisplayed = false;
            }
                        
            Name = "ModifyWallSectionsListAction";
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
            // The value 3 sets both StratigraphyOnlyInvalidating (1) and
            // SubSoilFiltrationInvalidating (2).
            return 3;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // The whole comparison is delegated to ContentListComparer. Only an equal result makes
            // the action a no-op.
            if (ContentListComparer.AreEqualByContents(this.oldWallSectionsTOList, this.newWallSectionsTOList))
                return false;
            return true;
        }

        protected override void ExecuteCore()
        {
            List<GeneralSection> wallSections = WallSectionAlgorithm(this.newWallSectionsTOList);
            // Sections are stored before AlignReinforcementInModel runs. UnExecuteCore only
            // restores the sections and does not repeat that step.
            ServiceLocator.MainModelService.SetGeneralSections(wallSections);
            AlignReinforcementInModel(wallSections);

            logger.Debug("=========== Exe: " + (ServiceLocator.MainModelService.GetUserMaterials().Count > 0 ? ServiceLocator.MainModelService.GetUserMaterials()[0].Name : string.Empty));
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.SetGeneralSections(WallSectionAlgorithm(this.oldWallSectionsTOList));
            
            logger.Debug("=========== Exe: " + (ServiceLocator.MainModelService.GetUserMaterials().Count > 0 ? ServiceLocator.MainModelService.GetUserMaterials()[0].Name : string.Empty));
        }

        /// <summary>
        /// Builds model sections in list order from transfer objects. For each TO, the existing
        /// GeneralSection with the same Id is fetched and overwritten in place. Only when none
        /// exists is a new one created with that Id. Model sections missing from the list are left
        /// out of the result. The properties assigned here are all that undo and redo carry, so a
        /// GeneralSectionTO property not assigned here is not carried by this action.
        /// </summary>
        private List<GeneralSection> WallSectionAlgorithm(List<GeneralSectionTO> wallSectionTOList)
        {
            List<GeneralSection> generalMetaSectionList = new List<GeneralSection>();
            foreach (GeneralSectionTO wallSection in wallSectionTOList)
            {
                GeneralSection generalSection = ServiceLocator.MainModelService.GetGeneralSectionById(wallSection.Id);
                if (generalSection == null)
                {
                    // A new Id, such as one for a section added in the editor, gets a fresh model
                    // object. On undo, that Id is absent from the old list, so the section is
                    // dropped from the result.
                    generalSection = new GeneralSection(wallSection.Id);
                }

                generalSection.Name = wallSection.Name;
                generalSection.ConcreteMaterial = wallSection.ConcreteMaterial;
                generalSection.SteelRebarMaterial = wallSection.SteelRebarMaterial;
                generalSection.SteelMaterial = wallSection.SteelMaterial;
                generalSection.ConcreteSectionType = wallSection.ConcreteSectionType;
                generalSection.ConcreteThickness = wallSection.ConcreteThickness;
                generalSection.ConcreteDiameter = wallSection.ConcreteDiameter;
                generalSection.ConcreteSpacing = wallSection.ConcreteSpacing;
                generalSection.ConcreteTSpacing = wallSection.ConcreteTSpacing;
                generalSection.ConcreteFrontThickness = wallSection.ConcreteFrontThickness;
                generalSection.ConcreteWebLength = wallSection.ConcreteWebLength;
                generalSection.ConcreteWebThickness = wallSection.ConcreteWebThickness;
                generalSection.ConcreteEffectivenessForStiffness = wallSection.ConcreteEffectivenessForStiffness;
                generalSection.SteelSectionType = wallSection.SteelSectionType;
                generalSection.SectionType = wallSection.SectionType;
                
                generalSection.CustomArea = wallSection.CustomArea;
                generalSection.CustomInertia = wallSection.CustomInertia;
                generalSection.CustomMaterial = wallSection.CustomMaterial;
                
                generalSection.SteelSection = wallSection.SteelSection;
                generalSection.SteelSpacing = wallSection.SteelSpacing;
                generalSection.SteelODiameter = wallSection.SteelODiameter;
                generalSection.SteelOThickness = wallSection.SteelOThickness;
                
                generalSection.HasLagging = wallSection.HasLagging;
                generalSection.LaggingThickness = wallSection.LaggingThickness;
                generalSection.LaggingMaterialType = wallSection.LaggingMaterialType;
                generalSection.LaggingConcreteMaterial = wallSection.LaggingConcreteMaterial;
                generalSection.LaggingWoodMaterial = wallSection.LaggingWoodMaterial;
                generalSection.LaggingPlacement = wallSection.LaggingPlacement;

                generalSection.IsAvailableForRaker = wallSection.IsAvailableForRaker;
                generalSection.IsAvailableForSlab = wallSection.IsAvailableForSlab;
                generalSection.IsAvailableForWallElement = wallSection.IsAvailableForWallElement;
                generalSection.IsAvailableForTruss = wallSection.IsAvailableForTruss;

                generalSection.IsSheetPile = wallSection.IsSheetPile;
                generalSection.SheetPileProfile = wallSection.SheetPileProfile;

                generalSection.ReducingFactorForStiffness = wallSection.ReducingFactorForStiffness;
                generalSection.ReducingFactorForStrength = wallSection.ReducingFactorForStrength;

                generalSection.DeadLoad = wallSection.DeadLoad;

                generalSection.SteelS = wallSection.SteelS;
                generalSection.SteelAl = wallSection.SteelAl;
                generalSection.SteelIb = wallSection.SteelIb;
                generalSection.SteelLambda1 = wallSection.SteelLambda1;

                generalSection.Permeable = wallSection.Permeable;

                generalMetaSectionList.Add(generalSection);
            }

            return generalMetaSectionList;
        }

        /// <summary>
        /// First gathers every WallElement from the structural elements of every design section in
        /// the project. Then, for each section in the list, it visits the wall elements whose
        /// Section Id matches that section and that have a reinforcement cage.
        /// </summary>
        private void AlignReinforcementInModel(List<GeneralSection> generalSections)
        {
            Project project = ServiceLocator.MainModelService.GetProject();

            List<WallElement> wallElements = new List<WallElement>();

            foreach (DesignSection designSection in project.DesignSectionList)
            {
                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement is WallElement wallElement)
                    {
                        wallElements.Add(wallElement);
                    }
                }
            }

            foreach (GeneralSection generalSection in generalSections)
            {   
                foreach (WallElement wallElement in wallElements)
                {
                    if (wallElement.Section.Id == generalSection.Id)
                    {
                        if (wallElement.ReinforcementCage != null)
                        { 
                            if (generalSection.SectionType == WallSectionTypeEnum.GENERIC || generalSection.SteelSectionType != SteelSectionTypeEnum.None)
                                ServiceLocator.MainModelService.GetReinforcementCageByWallElementId(wallElement.Id);
                        }
                    }
                }
            }
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyWallSectionsListAction));
    }
}
