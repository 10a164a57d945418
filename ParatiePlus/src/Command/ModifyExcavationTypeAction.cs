/*
 * Records an undoable change to the exit cosines of a design section's left and right walls so
 * that they match a chosen excavation type. The constructor copies each existing wall's current
 * cosine as the old value. It then derives the new cosines from which walls are enabled and from
 * the problem type. ExecuteCore and UnExecuteCore push the new or old values to every enabled wall
 * through the main model service, passing the wall's id, name, X and placement back unchanged.
 * HasDataChanged compares the two sets of values, so a request that leaves both cosines as they
 * are reports no change.
 */
using log4net;
using ParatiePlus.Properties;
using ParatiePlus.Util;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Command
{
    public class ModifyExcavationTypeAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyExcavationTypeAction));

        /// <summary>
        /// Section whose walls are read again at execute and undo time, so the enabled check there
        /// uses the walls' state at that moment, not at construction.
        /// </summary>
        private DesignSection designSection;

        /// <summary>
        /// Cosines the walls had when the action was built; each stays null if that wall was
        /// absent.
        /// </summary>
        private PhysicalPure oldLeftWallExitCosine;
        private PhysicalPure oldRightWallExitCosine;

        /// <summary>
        /// Target cosines, set only to -1 or 1; each stays null for a wall the chosen branch below
        /// does not assign.
        /// </summary>
        private PhysicalPure newLeftWallExitCosine;
        private PhysicalPure newRightWallExitCosine;


        public ModifyExcavationTypeAction(DesignSection designSection, ProblemTypeEnum problemType) : base()
        {
            StageId = -1;
            this.designSection = designSection;
            if (designSection.WallLeft != null)
            {
                // A fresh PhysicalPure built from the value keeps the copy as its own object
                // rather than the wall's.
                oldLeftWallExitCosine = new PhysicalPure(designSection.WallLeft.ExitCosine.Value);
            }
            if (designSection.WallRight != null)
            {
                oldRightWallExitCosine = new PhysicalPure(designSection.WallRight.ExitCosine.Value);
            }

            // Only the left wall is enabled: BinTypeWalls and LeftSideExcavation give -1,
            // FacingWalls and RightSideExcavation give 1, and the right cosine stays null.
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && (designSection.WallRight == null || !designSection.WallRight.IsEnabled))
            {
                switch (problemType)
                {
                    case ProblemTypeEnum.BinTypeWalls:
                    case ProblemTypeEnum.LeftSideExcavation:
                        newLeftWallExitCosine = new PhysicalPure(-1D);
                        break;
                    case ProblemTypeEnum.FacingWalls:
                    case ProblemTypeEnum.RightSideExcavation:
                        newLeftWallExitCosine = new PhysicalPure(1D);
                        break;
                }
            }
            else if ((designSection.WallLeft == null || !designSection.WallLeft.IsEnabled) && designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                switch (problemType)
                {
                    case ProblemTypeEnum.BinTypeWalls:
                    case ProblemTypeEnum.RightSideExcavation:
                        newRightWallExitCosine = new PhysicalPure(1D);
                        break;
                    case ProblemTypeEnum.LeftSideExcavation:
                    case ProblemTypeEnum.FacingWalls:
                        newRightWallExitCosine = new PhysicalPure(-1D);
                        break;
                }
            }
            else if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                switch (problemType)
                {
                    case ProblemTypeEnum.BinTypeWalls:
                        newLeftWallExitCosine = new PhysicalPure(-1D);
                        newRightWallExitCosine = new PhysicalPure(1D);
                        break;
                    case ProblemTypeEnum.RightSideExcavation:
                        newLeftWallExitCosine = new PhysicalPure(1D);
                        newRightWallExitCosine = new PhysicalPure(1D);
                        break;
                    case ProblemTypeEnum.FacingWalls:
                        newLeftWallExitCosine = new PhysicalPure(1D);
                        newRightWallExitCosine = new PhysicalPure(-1D);
                        break;
                    case ProblemTypeEnum.LeftSideExcavation:
                        newLeftWallExitCosine = new PhysicalPure(-1D);
                        newRightWallExitCosine = new PhysicalPure(-1D);
                        break;
                }
            }

            Name = nameof(ModifyExcavationTypeAction);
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
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        public override bool HasDataChanged()
        {
            // Each side is compared null-safely. When the old value is null, that side counts as
            // unchanged only if the new value is null too. For example, old and new left both 1
            // with both right values null gives false.
            if ((oldLeftWallExitCosine?.EqualsByContent(newLeftWallExitCosine) ?? newLeftWallExitCosine == null) &&
                (oldRightWallExitCosine?.EqualsByContent(newRightWallExitCosine) ?? newRightWallExitCosine == null))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the new cosines to each wall enabled now, leaving the wall's other properties as
        /// they were.
        /// </summary>
        protected override void ExecuteCore()
        {
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                ServiceLocator.MainModelService.ModifyWall(
                   designSection.WallLeft.Id,
                   designSection.WallLeft.Name,
                   designSection.WallLeft.X,
                   designSection.WallLeft.WallPlacement,
                   newLeftWallExitCosine);
            }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                ServiceLocator.MainModelService.ModifyWall(
                   designSection.WallRight.Id,
                   designSection.WallRight.Name,
                   designSection.WallRight.X,
                   designSection.WallRight.WallPlacement,
                   newRightWallExitCosine);
            }
        }

        /// <summary>
        /// Mirrors ExecuteCore with the old values, restoring the cosines the walls had when the
        /// action was built.
        /// </summary>
        protected override void UnExecuteCore()
        {
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
            {
                ServiceLocator.MainModelService.ModifyWall(
                   designSection.WallLeft.Id,
                   designSection.WallLeft.Name,
                   designSection.WallLeft.X,
                   designSection.WallLeft.WallPlacement,
                   oldLeftWallExitCosine);
            }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                ServiceLocator.MainModelService.ModifyWall(
                   designSection.WallRight.Id,
                   designSection.WallRight.Name,
                   designSection.WallRight.X,
                   designSection.WallRight.WallPlacement,
                   oldRightWallExitCosine);
            }
        }
    }
}
