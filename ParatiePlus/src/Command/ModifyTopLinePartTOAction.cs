/*
 * Replaces a whole top line part with an edited copy and can also move the water line beside a
 * wall to follow the new ground. The constructor does all the work up front. It snapshots the
 * current part from the model, clones the incoming one, and decides which water line parts must
 * change. Execute writes the new top line, then the new water lines. Undo writes back the
 * snapshots in the same order. The water line step runs only for a non-filtration linear water
 * setup with lowering turned on, and only for enabled walls whose downhill top line part is the
 * one being edited.
 */
using System.Collections.Generic;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command
{
    public class ModifyTopLinePartTOAction : ParatiePlusAction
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

        public override int IsInvalidatingFiltration()
        {
            return 1;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        /// <summary>
        /// Only the top line part is compared; the water line changes worked out in the constructor
        /// do not count toward this result.
        /// </summary>
        public override bool HasDataChanged()
        {
            if (oldTopLinePartTO.EqualsByContent(newTopLinePartTO))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private TopLinePartTO oldTopLinePartTO;
        private TopLinePartTO newTopLinePartTO;

        private List<WaterLinePartTO> oldWaterLinePartsTO;
        private List<WaterLinePartTO> newWaterLinePartsTO;

        /// <summary>
        /// When setStage is given, it sets both the StageId and the stage whose water settings are
        /// read; otherwise the application's current stage is used.
        /// </summary>
        public ModifyTopLinePartTOAction(TopLinePartTO topLinePartTO, Stage? setStage = null)
        {
            oldWaterLinePartsTO = new List<WaterLinePartTO>();
            newWaterLinePartsTO = new List<WaterLinePartTO>();

            Stage? currentStage = null;
            DesignSection currentDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            
            if (setStage != null)
            {
                StageId = setStage.Id;
            }
            else
            {
                StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            }

            var topLinePart = ServiceLocator.MainModelService.GetTopLinePart(topLinePartTO.Id);
            
            // The old state is rebuilt from the model by Id, not taken from the argument, so undo
            // restores what the model held before the edit.
            oldTopLinePartTO = TopLinePartTO.CreateTO(topLinePart);
            // The argument is cloned so that later edits by the caller to its own object cannot
            // change what execute applies.
            newTopLinePartTO = TopLinePartTO.Clone(topLinePartTO);

            Name = "ModifyTopLinePartTOAction";

            //WATER LOWERING
            if (setStage != null)
            {
                currentStage = setStage;
            }
            else
            {
                currentStage = ServiceLocator.ApplicationService.CurrentStage;
            }

            var water = currentStage.Water;

            // Water lines are only adjusted when filtration analysis is off, the water type is
            // linear, and a lowering value is actually set.
            if (!water.UseFiltrationAnalysis && water.WaterType == WaterTypeEnum.LINEAR)
            {
                if (water.WaterLoweringFlag && water.WaterLoweringValue != null)
                {
                    if (water.WaterLoweringValue.Value != null)
                    {
                        List<Wall> downhillWalls = new List<Wall>();

                        // Only enabled walls are checked, and the left wall is examined before the
                        // right one; this order matters when the loop below stops early.
                        if (currentDesignSection.WallLeft != null && currentDesignSection.WallLeft.IsEnabled)
                        {
                            downhillWalls.Add(currentDesignSection.WallLeft);
                        }

                        if (currentDesignSection.WallRight != null && currentDesignSection.WallRight.IsEnabled)
                        {
                            downhillWalls.Add(currentDesignSection.WallRight);
                        }

                        foreach (var downhillWall in downhillWalls)
                        {
                            var modifiedTopLinePart = ParatiePlusModelAnalyzer.ModelAnalyzer.GetTopLinePartForWallOnDownhillSide(currentStage, downhillWall);

                            // The water line is touched only when this wall's downhill top line
                            // part is the part being edited, matched by Id.
                            if (modifiedTopLinePart.Id == topLinePartTO.Id)
                            {
                                WaterLinePart waterLinePart = ParatiePlusModelAnalyzer.ModelAnalyzer.GetWaterLinePartForWallOnDownhillSide(currentStage, downhillWall);
                                // The water line part is snapshotted before its replacement is
                                // built, so undo can put back its previous elevation.
                                oldWaterLinePartsTO.Add(WaterLinePartTO.CreateTO(waterLinePart));

                                //Determine MinimumTopLineElevation
                                PointXZ pointXZMinimumElevation = newTopLinePartTO.PointTOs[0];

                                // The lowest point of the edited part is found by scanning for the
                                // smallest Z; PointTOs must hold at least one point, since element
                                // 0 is read first.
                                for (int i = 1; i < newTopLinePartTO.PointTOs.Count; i++)
                                {
                                    if (pointXZMinimumElevation.Z > newTopLinePartTO.PointTOs[i].Z)
                                    {
                                        pointXZMinimumElevation = newTopLinePartTO.PointTOs[i];
                                    }
                                }

                                WaterLinePartTO newWaterLinePartTO = WaterLinePartTO.CreateTO(waterLinePart);
                                // The new water elevation is the lowest ground Z minus the
                                // lowering value; for example, points at Z 0, -2 and -1.5 with a
                                // lowering of 0.5 give -2.5.
                                newWaterLinePartTO.Elevation = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(pointXZMinimumElevation.Z - water.WaterLoweringValue);
                                newWaterLinePartsTO.Add(newWaterLinePartTO);

                                // With a shared middle water line elevation, one water line part
                                // is enough, so the loop stops after the first matching wall.
                                if (water.SameMiddleWaterLineElevation)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void ExecuteCore()
        {
            // The top line is written before the water lines, and undo keeps the same order.
            ServiceLocator.MainModelService.ModifyTopLinePart(TopLinePartTO.CreateMO(newTopLinePartTO));

            if (newWaterLinePartsTO != null)
            {
                foreach (var waterLinePartTO in newWaterLinePartsTO)
                {
                    ServiceLocator.MainModelService.ModifyWaterLinePart(WaterLinePartTO.CreateMO(waterLinePartTO));
                }
            }
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.ModifyTopLinePart(TopLinePartTO.CreateMO(oldTopLinePartTO));

            if (oldWaterLinePartsTO != null)
            {
                foreach (var waterLinePartTO in oldWaterLinePartsTO)
                {
                    ServiceLocator.MainModelService.ModifyWaterLinePart(WaterLinePartTO.CreateMO(waterLinePartTO));
                }
            }
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyTopLinePartTOAction));
    }
}
