/*
 * Edits one wall element's geometry, section and end conditions, together with its stage-dependent
 * data, and restores them on undo. The constructor snapshots the element and its stage data from
 * the model by Id. Execute applies the new values and then reconciles the longitudinal
 * reinforcement. If the old section was a concrete type with reinforcement, and the new one is
 * sheet piles or steel, the reinforcement is deleted. If the section type is unchanged but the Z
 * range moved, a warning is shown instead. Undo adds the deleted reinforcement back from the
 * snapshot. Two public helpers let a caller check whether the edit makes the two walls' extents
 * differ while wall interaction is on, and build the analysis settings with interaction turned
 * off.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Linq;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifyWallElementTOAction : ParatiePlusAction
    {
        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        /// <summary>
        /// Returns 0 unless Z, ZMin or X changed; when one did, it returns 2 for a right-placed
        /// wall and 3 otherwise.
        /// </summary>
        public override int IsInvalidatingAnalysisStratigraphy()
        {
            if (newWallElementTO.Z.Value.Value != oldWallElementTO.Z.Value.Value || 
                newWallElementTO.ZMin.Value.Value != oldWallElementTO.ZMin.Value.Value ||
                newWallElementTO.X.Value.Value != oldWallElementTO.X.Value.Value)
            {
                //Steering command analysis may be required in case the analysis is already executed. In such cases, a new model is built which contains these changes.
                if (newWallElementTO.Wall.WallPlacement == WallPlacementEnum.RIGHT)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }

            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            // Filtration is always flagged with 2, whatever fields changed.
            return 2;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // There is a change if either the element fields or its stage-dependent data differ by
            // content.
            if (oldWallElementTO.EqualsByContent(newWallElementTO) && newStageDependentData.EqualsByContent(oldStageDependentData))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private readonly WallElementTO newWallElementTO;
        private readonly WallElementTO oldWallElementTO;

        private readonly StageWallElementDependentDataTO newStageDependentData;
        private readonly StageWallElementDependentDataTO oldStageDependentData;

        public ModifyWallElementTOAction(WallElementTO wallElementTO, StageWallElementDependentDataTO stageDependentData)
        {
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;

            var wallElement = ServiceLocator.WallElementService.GetWallElementById(wallElementTO.Id);
            // The new element data is cloned, while the old data is rebuilt from the model by Id,
            // so undo does not depend on the caller's object.
            newWallElementTO = WallElementTO.Clone(wallElementTO);
            oldWallElementTO = TransferObject.WallElementTO.CreateTO(ServiceLocator.WallElementService.GetWallElementById(wallElementTO.Id));
            // The stage data argument is stored as given, unlike the element transfer object,
            // which is cloned.
            newStageDependentData = stageDependentData;
            oldStageDependentData = TransferObject.StageWallElementDependentDataTO.CreateTO(wallElement);

            Name = "ModifyWallElementTOAction";
        }

        #region Auto Disable/Enable Wall Interaction
        /// <summary>
        /// Returns true only when wall interaction is on, both walls exist and are enabled, and,
        /// after this edit, the right wall's Z or ZMin no longer matches the left wall's.
        /// </summary>
        public bool WillAutoDisableEnableWallInteraction()
        {
            DesignSection? designSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            if (designSection == null || designSection.AnalysisProperty == null)
            {
                return false;
            }

            if (!designSection.AnalysisProperty.EnableWallInteraction)
            {
                return false;
            }

            if (designSection.WallLeft == null || designSection.WallRight == null)
            {
                return false;
            }

            // If one of the two walls is disabled, return false
            if (!designSection.WallLeft.IsEnabled || !designSection.WallRight.IsEnabled)
            {
                return false;
            }

            double downhill_H1 = 0d;
            double uphill_H1 = 0d;
            double downhill_ZMin = 0d;
            double uphill_ZMin = 0d;

            foreach (WallElement wall in designSection.StructuralElementList.OfType<WallElement>())
            {
                // The element being edited has its new values used in place of the model's current
                // ones, so the check sees the state after the edit.
                bool sameWall = wall.Id == newWallElementTO.Id;

                // If several elements share a placement, the last one in the list sets the value.
                // Example: left Z 0 and ZMin -20 against right Z 0 and ZMin -18 differ, so the
                // method returns true.
                if (wall.Wall.WallPlacement == WallPlacementEnum.RIGHT)
                {
                    downhill_H1 = sameWall == true ? newWallElementTO.Z.Value.Value : wall.Z.Value.Value;
                    downhill_ZMin = sameWall == true ? newWallElementTO.ZMin.Value.Value : wall.ZMin.Value.Value;
                }
                else if (wall.Wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    uphill_H1 = sameWall == true ? newWallElementTO.Z.Value.Value : wall.Z.Value.Value;
                    uphill_ZMin = sameWall == true ? newWallElementTO.ZMin.Value.Value : wall.ZMin.Value.Value;
                }
            }

            return downhill_H1 != uphill_H1 || downhill_ZMin != uphill_ZMin;
        }

        /// <summary>
        /// Returns a copy of the current analysis settings with wall interaction turned off, or
        /// null when there is no design section or analysis property; it does not apply the copy
        /// itself.
        /// </summary>
        public AnalysisPropertyTO? CreateAutoDisableEnableWallInteractionTO()
        {
            DesignSection? designSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;
            if (designSection == null || designSection.AnalysisProperty == null)
            {
                return null;
            }

            AnalysisPropertyTO analysisPropertyTO = AnalysisPropertyTO.CreateTO(designSection.AnalysisProperty);
            analysisPropertyTO.EnableWallInteraction = false;

            return analysisPropertyTO;
        }
        #endregion

        protected override void ExecuteCore()
        {
            var wallElement = ServiceLocator.WallElementService.GetWallElementById(newWallElementTO.Id);
            // Z and ZMin are read before the modify call so they can be compared with the new
            // values afterwards.
            var oldZ = wallElement.Z;
            var oldZMin = wallElement.ZMin;

            ServiceLocator.WallElementService.ModifyWallElement(newWallElementTO.Id, newWallElementTO.Name, newWallElementTO.ZMin, newWallElementTO.Z, newWallElementTO.Section, newWallElementTO.IsTopLevelFixed, newWallElementTO.IsTopLevelPinned, newWallElementTO.IsBottomLevelFixed, newWallElementTO.IsBottomLevelPinned, newWallElementTO.IsConnectedToSlaveNode, newWallElementTO.SlavecodeBottom, newWallElementTO.SlavecodeTop, newWallElementTO.HasPlasticBehaviour, newWallElementTO.Mp, newWallElementTO.MpList, newWallElementTO.Flac_wallSoilFrictionUphill, newWallElementTO.Flac_wallSoilFrictionDownhill);

            bool dimensionsChanged = !newWallElementTO.Z.EqualsByContent(oldZ, false) || !newWallElementTO.ZMin.EqualsByContent(oldZMin, false);

            // Stage data is applied only when the converted map holds an entry for this element.
            if (TransferObject.StageWallElementDependentDataTO.CreateMO(newStageDependentData).ContainsKey(wallElement))
            {
                ServiceLocator.WallElementService.ModifyWallElementStageDependentData(wallElement, TransferObject.StageWallElementDependentDataTO.CreateMO(newStageDependentData)[wallElement]);
            }           

            bool isSectionOrDimensionsNowConcrete = false;
            bool hadLongitudinalReinforcement = false;

            // Reinforcement counts only if the old section was neither sheet piles nor a steel
            // section and its cage had at least one longitudinal bar.
            if (oldWallElementTO.Section.SectionType != WallSectionTypeEnum.SHEETPILES && oldWallElementTO.Section.SteelSectionType == SteelSectionTypeEnum.None 
                && oldWallElementTO.ReinforcementCage is ReinforcementCageTO oldReinforcementCage && oldReinforcementCage.LongitudinalReinforcementsTOList.Count > 0)
            {
                hadLongitudinalReinforcement = true;
            }
            // True when the new section is sheet piles or has a steel section type.
            if (newWallElementTO.Section.SectionType == WallSectionTypeEnum.SHEETPILES || newWallElementTO.Section.SteelSectionType != SteelSectionTypeEnum.None)
            {
                isSectionOrDimensionsNowConcrete = true;
            }

            if (hadLongitudinalReinforcement && isSectionOrDimensionsNowConcrete)
            {
                var reinforcementCage = ServiceLocator.MainModelService.GetReinforcementCageByWallElementId(newWallElementTO.Id);
                int index = 0;
                // Item 0 is deleted over and over, and the loop ends only once the cage's
                // longitudinal list is empty.
                while (reinforcementCage.LongitudinalReinforcements.Count > 0)
                {
                    ServiceLocator.MainModelService.DeleteLongitudinalReinforcement(reinforcementCage.LongitudinalReinforcements[index]);
                }
            }
            
            // When the reinforcement is kept but Z or ZMin moved, the user is warned, and execute
            // goes on without changing the bars.
            if (hadLongitudinalReinforcement && !isSectionOrDimensionsNowConcrete && dimensionsChanged)
            {
                string messageBoxCaption = WallElementPropertyRes.Caption_Warning;
                MessageBox.Show(WallElementPropertyRes.Message_WarningGeometryChanged, messageBoxCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        protected override void UnExecuteCore()
        {
            // The old element fields and stage data are restored, and longitudinal reinforcement
            // deleted by execute is added back from the snapshot taken before the edit.
            ServiceLocator.WallElementService.ModifyWallElement(oldWallElementTO.Id, oldWallElementTO.Name, oldWallElementTO.ZMin, oldWallElementTO.Z, oldWallElementTO.Section, oldWallElementTO.IsTopLevelFixed, oldWallElementTO.IsTopLevelPinned, oldWallElementTO.IsBottomLevelFixed, oldWallElementTO.IsBottomLevelPinned, oldWallElementTO.IsConnectedToSlaveNode, oldWallElementTO.SlavecodeBottom, oldWallElementTO.SlavecodeTop, oldWallElementTO.HasPlasticBehaviour, oldWallElementTO.Mp, oldWallElementTO.MpList, oldWallElementTO.Flac_wallSoilFrictionUphill, oldWallElementTO.Flac_wallSoilFrictionDownhill);

            var wallElement = ServiceLocator.WallElementService.GetWallElementById(oldWallElementTO.Id);

            if (TransferObject.StageWallElementDependentDataTO.CreateMO(oldStageDependentData).ContainsKey(wallElement))
            {
                ServiceLocator.MainModelService.ModifyWallElementStageDependentData(wallElement, TransferObject.StageWallElementDependentDataTO.CreateMO(oldStageDependentData)[wallElement]);
            }

            bool isSectionOrDimensionsNowConcrete = false;
            bool ReinforcementCageDoesExist = false;

            // Undo checks only that the old concrete section had a cage, not how many bars it
            // held.
            if (oldWallElementTO.Section.SectionType != WallSectionTypeEnum.SHEETPILES && oldWallElementTO.Section.SteelSectionType == SteelSectionTypeEnum.None
                && oldWallElementTO.ReinforcementCage != null)
            {
                ReinforcementCageDoesExist = true;              
            }

            if (newWallElementTO.Section.SectionType == WallSectionTypeEnum.SHEETPILES || newWallElementTO.Section.SteelSectionType != SteelSectionTypeEnum.None)
            {
                isSectionOrDimensionsNowConcrete = true;
            }
            // Bars are re-added only in the case where execute deleted them, that is, when the new
            // section is sheet piles or steel; they come from the old cage snapshot.
            if (ReinforcementCageDoesExist && isSectionOrDimensionsNowConcrete)
            {
                foreach (LongitudinalReinforcement longitudinalReinforcement in ReinforcementCageTO.CreateMO(oldWallElementTO.ReinforcementCage as ReinforcementCageTO).LongitudinalReinforcements)
                {
                    ServiceLocator.MainModelService.AddLongitudinalReinforcementToWallElement(longitudinalReinforcement, wallElement);
                }
            }
        }
    }
}
