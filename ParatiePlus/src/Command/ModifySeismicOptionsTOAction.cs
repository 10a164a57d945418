/*
 * Records an undoable edit of the seismic options of one design section. The constructor snapshots
 * the section's current SeismicOptions and keeps a Clone of the caller's transfer object, together
 * with the section itself. ExecuteCore rebuilds the options from the new snapshot, clears the
 * earthquake stage settings when none of the stages they name exists, and writes the result
 * through MainModelService. UnExecuteCore writes the old snapshot back as captured. The caller
 * chooses whether the analysis is reported as invalidated.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Linq;

namespace ParatiePlus.Command
{
    public class ModifySeismicOptionsTOAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifySeismicOptionsTOAction));

        private SeismicOptionsTO newSeismicOptionsTO;
        private SeismicOptionsTO oldSeismicOptionsTO;
        private DesignSection designSection;
        private bool _invalidateAnalysis;

        public ModifySeismicOptionsTOAction(SeismicOptionsTO seismicOptionsTO, DesignSection designSection, bool invalidateAnalysis = true)
        {
            this.StageId = -1;

            SeismicOptions seismicOptions = designSection.SeismicOptions;
            this.oldSeismicOptionsTO = SeismicOptionsTO.CreateTO(seismicOptions);

            this.newSeismicOptionsTO = SeismicOptionsTO.Clone(seismicOptionsTO);

            this.designSection = designSection;
            // Defaults to true, and IsInvalidatingAnalysis returns it as given.
            this._invalidateAnalysis = invalidateAnalysis;

            Name = "ModifySeismicOptionsTOAction";
        }

        public override string Name { get; set; }

        #region ParatiePlusAction Members

        public override bool IsInvalidatingAnalysis()
        {
            return _invalidateAnalysis;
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
            if (oldSeismicOptionsTO.EqualsByContent(newSeismicOptionsTO, false))
                return false;

            return true;
        }

        protected override void ExecuteCore()
        {
            SeismicOptions newSeismicOptions = SeismicOptionsTO.CreateMO(newSeismicOptionsTO);

            //Aggiorno le stage dell'earthquake se definite
            bool bNull = true;
            // bNull starts true and stays true only if every stage id that is set names no
            // existing stage. With neither id set it stays true; with both set, both must be
            // missing; a single stage that is found makes it false.
            if (newSeismicOptions.LeftEarthquakeStageId != null)
                bNull &= ServiceLocator.MainModelService.GetStageById(newSeismicOptions.LeftEarthquakeStageId.Value) == null;
            if (newSeismicOptions.RightEarthquakeStageId != null)
                bNull &= ServiceLocator.MainModelService.GetStageById(newSeismicOptions.RightEarthquakeStageId.Value) == null;
            // On true, all left, right, milestone and all-wall earthquake settings are dropped.
            // For example, a left id pointing to a deleted stage with no right id clears them all.
            if (bNull)
            {
                newSeismicOptions.LeftEarthquakeStageId = null;
                newSeismicOptions.KhLeftWall = null;
                newSeismicOptions.RightEarthquakeStageId = null;
                newSeismicOptions.KhRightWall = null;
                newSeismicOptions.MilestoneStageId = null;
                newSeismicOptions.KhAllWalls = null;
                if (newSeismicOptions.IncludeSeismicLoads)
                {
                    // If seismic loads are still included, they move to the section's last stage.
                    // Last requires StageList to hold at least one stage.
                    Stage stageSeismic = designSection.StageList.Last();
                    newSeismicOptions.StageId = stageSeismic.Id;
                }
            }

            ServiceLocator.MainModelService.ModifySeismicOptions(designSection, newSeismicOptions);
        }

        protected override void UnExecuteCore()
        {
            SeismicOptions oldSeismicOptions = SeismicOptionsTO.CreateMO(oldSeismicOptionsTO);
            // Undo writes the old options back without repeating the stage check.
            ServiceLocator.MainModelService.ModifySeismicOptions(designSection, oldSeismicOptions);
        }

        #endregion
    }
}
