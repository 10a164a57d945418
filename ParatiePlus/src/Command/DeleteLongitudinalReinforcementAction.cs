/*
 * Deletes a longitudinal reinforcement as an undoable command, together with the leaders and
 * measures attached to it. The constructor snapshots what undo needs before anything changes: the
 * owning wall element found through the reinforcement cage, that wall's MpList, and per-stage maps
 * of the element's leaders and measures. ExecuteCore removes the leaders, then the measures, then
 * the reinforcement, and writes null to the wall's MpList. UnExecuteCore reverses this, re-adding
 * the reinforcement to the same wall first.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using log4net;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Command
{
    public class DeleteLongitudinalReinforcementAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteLongitudinalReinforcementAction));

        private LongitudinalReinforcement deletedElement;
        private Dictionary<Stage, List<Leader>> deletedLeader = new Dictionary<Stage, List<Leader>>();
        private Dictionary<Stage, List<Measure>> deletedMeasures = new Dictionary<Stage, List<Measure>>();
        private BaseWallElement wallElement;

        /// <summary>
        /// This is only ever null, so executing leaves a WallElement with no MpList.
        /// </summary>
        private List<MpData<PhysicalMomentPerUnit>> newMpList;
        /// <summary>
        /// Holds the list the wall had when the action was created, so undo restores that state
        /// rather than the one at execute time.
        /// </summary>
        private List<MpData<PhysicalMomentPerUnit>> oldMpList;

        public DeleteLongitudinalReinforcementAction(LongitudinalReinforcement element)
        {
            deletedElement = element;
            StageId = ServiceLocator.ApplicationService.CurrentStage.Id;
            // Without a cage the wall lookup is skipped, which leaves wallElement null and no
            // MpList saved.
            var reinforcementCage = ServiceLocator.MainModelService.GetReinforcementCageByLongitudinaleReinforcementId(element.Id);
            if (reinforcementCage != null)
            {
                wallElement = ServiceLocator.MainModelService.GetWallElementByReinforcementCage(reinforcementCage);
                // Only a concrete WallElement carries an MpList; other wall element kinds skip the
                // save here and the swaps in execute and undo.
                if (wallElement is WallElement wallElementTemp)
                {
                    oldMpList = wallElementTemp.MpList;
                    newMpList = null;
                }
            }
            Name = "DeleteLongitudinalReinforcementAction";
            Stage currStage = ServiceLocator.ApplicationService.CurrentStage;
            // Leaders and measures are gathered through the current stage's parent, so each map
            // can hold entries for several stages.
            deletedMeasures = ServiceLocator.MeasureService.GetMeasuresForModelObject(currStage.Parent, element);
            deletedLeader = ServiceLocator.LeaderService.GetLeadersForModelObject(currStage.Parent, element);
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis() => true;

        public override int IsInvalidatingAnalysisStratigraphy() => 0;

        public override int IsInvalidatingFiltration() => 0;

        public override bool IsInvalidatingSlopeStabilityResults() => false;
        public override bool HasDataChanged() => true;

        protected override void ExecuteCore()
        {
            foreach (KeyValuePair<Stage, List<Leader>> leaderEntry in deletedLeader)
            {
                Stage stage = leaderEntry.Key;
                leaderEntry.Value.ForEach(l => ServiceLocator.LeaderService.RemoveLeaderFromStage(stage, l));
            }

            foreach (KeyValuePair<Stage, List<Measure>> measureEntry in deletedMeasures)
            {
                Stage stage = measureEntry.Key;
                // Measures are deleted through the stage's parent, whereas undo re-adds each one
                // to its own stage.
                measureEntry.Value.ForEach(m => ServiceLocator.MeasureService.DeleteMeasure(stage.Parent, m));
            }
            ServiceLocator.MainModelService.DeleteLongitudinalReinforcement(deletedElement);

            if (wallElement is WallElement wallElementTemp)
            {
                wallElementTemp.MpList = newMpList;
            }
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.AddLongitudinalReinforcementToWallElement(deletedElement, wallElement);
            foreach (KeyValuePair<Stage, List<Leader>> leaderEntry in deletedLeader)
            {
                Stage stage = leaderEntry.Key;
                leaderEntry.Value.ForEach(l => ServiceLocator.LeaderService.AddLeaderToStage(stage, l));
            }

            foreach (KeyValuePair<Stage, List<Measure>> measureEntry in deletedMeasures)
            {
                Stage stage = measureEntry.Key;
                measureEntry.Value.ForEach(m => ServiceLocator.MeasureService.AddMeasureToStage(stage, m));
            }

            if (wallElement is WallElement wallElementTemp)
            {
                wallElementTemp.MpList = oldMpList;
            }
        }
    }

}
