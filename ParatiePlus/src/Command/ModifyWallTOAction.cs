/*
 * Records an edit to a wall's properties and stage-dependent data as an undoable action. The
 * constructor captures the wall's current state from MainModelService and the Id of its design
 * section. ExecuteCore and UnExecuteCore call ModifyWall with the new or old name, X, placement
 * and exit cosine. They then read the wall back and apply the stage data if the snapshot holds an
 * entry for that wall. Moving the wall along X can invalidate the stratigraphy, and any detected
 * change shows a warning to the user.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifyWallTOAction : ParatiePlusAction
    {
        private WallTO newWallTO;
        private WallTO oldWallTO;
        private StageWallDependentDataTO newStageDependentData;
        private StageWallDependentDataTO oldStageDependentData;
        private int designSectionId;

        public ModifyWallTOAction(WallTO wallTO, StageWallDependentDataTO stageDependentData)
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            this.newWallTO = WallTO.Clone(wallTO);
            this.oldWallTO = WallTO.CreateTO(ServiceLocator.MainModelService.GetWallById(wallTO.Id));
            // Unlike newWallTO, the stage data is kept as passed in, without Clone.
            this.newStageDependentData = stageDependentData;

            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByWallId(wallTO.Id);
            // The old stage data is read from the model before the edit is applied.
            this.oldStageDependentData = StageWallDependentDataTO.CreateTO(ServiceLocator.MainModelService.GetWallById(wallTO.Id));
            // Precondition: the wall must belong to a design section, because that section's Id is
            // read here without a null check.
            this.designSectionId = designSection.Id;

            Name = "ModifyWallTOAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            // Only a change in the numeric value of X matters; changes to name, placement or exit
            // cosine alone return 0. For example, moving a LEFT wall from X 0 to 5 in a design
            // section that holds a WallElement returns 2. The same move for any other placement
            // returns 3. With no WallElement in the section, it returns 0.
            if ((newWallTO.X.Value.Value != oldWallTO.X.Value.Value))
            {
                
                DesignSection designsection = ServiceLocator.MainModelService.GetDesignSectionByWallId(newWallTO.Id);
                if (designsection != null && designsection.StructuralElementList != null)
                {
                    bool analyze = false;

                    foreach (BaseStructuralElement structuralElement in designsection.StructuralElementList)
                    {
                        if (structuralElement is WallElement)
                        {
                            analyze = true;
                            break;
                        }
                    }

                    if (analyze)
                    {
                        if (newWallTO.WallPlacement == WallPlacementEnum.LEFT)
                        {
                            return 2;
                        }
                        else
                        {
                            return 3;
                        }
                    }
                }
            }
               
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            // The value 2 is SubSoilFiltrationInvalidating, and it is reported for every wall edit
            // whatever field changed.
            return 2;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            if (oldWallTO.EqualsByContent(newWallTO)
                && oldStageDependentData.EqualsByContent(newStageDependentData))
                return false;

            // The warning is shown on every call that finds a difference, before returning true,
            // so each call to this method may raise the dialog.
            MessageBox.Show(WallPropertyRes.Warning_AdjustTopLineIfNecessary, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

            return true;
        }

        protected override void ExecuteCore()
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(this.designSectionId);

            ServiceLocator.MainModelService.ModifyWall(newWallTO.Id, newWallTO.Name, newWallTO.X, newWallTO.WallPlacement, newWallTO.ExitCosine);
            ParatiePlusModel.Model.ModelObject.Wall wallmeta = ServiceLocator.MainModelService.GetWallById(newWallTO.Id);

            // CreateMO turns the stage snapshot into a map keyed by wall. Stage data is applied
            // only if that map has an entry for the wall as read back after ModifyWall; otherwise
            // only the wall properties change.
            if (StageWallDependentDataTO.CreateMO(newStageDependentData).ContainsKey(wallmeta))
            {
                ServiceLocator.MainModelService.ModifyWallStageDependentData(wallmeta,
                    StageWallDependentDataTO.CreateMO(newStageDependentData)[wallmeta]);
            }
        }

        protected override void UnExecuteCore()
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(this.designSectionId);

            // Undo mirrors ExecuteCore with the old snapshot, in the same order: wall properties
            // first, then stage data.
            ServiceLocator.MainModelService.ModifyWall(oldWallTO.Id, oldWallTO.Name, oldWallTO.X, oldWallTO.WallPlacement, oldWallTO.ExitCosine);
            ParatiePlusModel.Model.ModelObject.Wall wallmeta = ServiceLocator.MainModelService.GetWallById(oldWallTO.Id);

            if (StageWallDependentDataTO.CreateMO(oldStageDependentData).ContainsKey(wallmeta))
            {
                ServiceLocator.MainModelService.ModifyWallStageDependentData(wallmeta,
                    StageWallDependentDataTO.CreateMO(oldStageDependentData)[wallmeta]);
            }
        }

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyWallTOAction));
    }
}
