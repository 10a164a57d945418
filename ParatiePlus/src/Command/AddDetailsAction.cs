/*
 * Adds detail leaders for the project's elements as an undoable action, either for everything or,
 * when justcage is set, only for reinforcement cages. ExecuteCore starts a fresh list and walks
 * every wall element and combined wall element. Unless justcage is set, it asks the service for
 * each element's details; in both modes it adds details for each longitudinal reinforcement of the
 * cage found by element id. Only in the full mode does it go on to tiebacks, springs, struts,
 * slabs, rakers, slip restraints, geogrids and geopiles. Every returned leader is recorded, and
 * UnExecuteCore removes exactly those leaders from the stage.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;
using log4net;


namespace ParatiePlus.Command
{
    /// <summary>
    /// AddDetailsAction
    /// </summary>
    public class AddDetailsAction : ParatiePlusAction
    {
        #region Fields
        private static readonly ILog logger = LogManager.GetLogger(typeof(AddDetailsAction));

        /// <summary>
        /// When true, only reinforcement cage details are added; set once in the constructor.
        /// </summary>
        bool justcage;

        /// <summary>
        /// Leaders created by the latest ExecuteCore and the only record UnExecuteCore uses to undo
        /// it; null until the first run.
        /// </summary>
        List<Leader> addedleaders;

        #endregion //Fields

        /// <summary>
        /// Constructor
        /// </summary>
        public AddDetailsAction(Stage stage, bool Justcage)
        {
            StageId = stage.Id;
            justcage = Justcage;
            Name = "AddDetailsAction";
        }

        /// <summary>
        /// Name
        /// </summary>
        public override string Name { get; set; }

        /// <summary>
        /// IsInvalidatingAnalysis
        /// </summary>
        /// <returns></returns>
        public override bool IsInvalidatingAnalysis()
        {
            // Returns false, so the action does not mark the analysis as invalidated, even though
            // HasDataChanged reports a change.
            return false;
        }

        /// <summary>
        /// IsInvalidatingAnalysisStratigraphy
        /// </summary>
        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        /// <summary>
        /// IsInvalidatingFiltration
        /// </summary>
        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        /// <summary>
        /// IsInvalidatingSlopeStabilityResults
        /// </summary>
        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        /// <summary>
        /// HasDataChanged
        /// </summary>
        /// <returns></returns>
        public override bool HasDataChanged()
        {
            return true;
        }
        #region Do / UnDo
        /// <summary>
        /// ExecuteCore
        /// </summary>
        protected override void ExecuteCore()
        {
            // A new list on each run, so after a redo the list holds only the leaders of that run.
            addedleaders = new List<Leader>();

            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);
            foreach (WallElement item in ServiceLocator.WallElementService.GetAllWallElementsInProject())
            {
                // In cage-only mode the element itself gets no details, but its cage below still
                // does.
                if (!justcage)
                {
                    addedleaders.AddRange(ServiceLocator.WallElementService.AddDetails(item, false));
                    
                   
                }

                // Cages are looked up by the element's id; elements without a cage are skipped.
                ReinforcementCage cage = ServiceLocator.MainModelService.GetReinforcementCageByWallElementId(item.Id);
                if (cage != null)
                {
                    foreach (LongitudinalReinforcement longitudinalReinforcement in cage.LongitudinalReinforcements)
                    {
                        addedleaders.AddRange(ServiceLocator.MainModelService.AddReinforcementDetails(longitudinalReinforcement, false));
                    }
                }
            }
            foreach (CombinedWallElement item in ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject())
            {
                if (!justcage)
                {
                    addedleaders.AddRange(ServiceLocator.CombinedWallElementService.AddDetails(item, false));
                    
                   
                }
                // Combined wall elements use the same cage lookup by id as plain wall elements.
                ReinforcementCage cage = ServiceLocator.MainModelService.GetReinforcementCageByWallElementId(item.Id);
                if (cage != null)
                {
                    foreach (LongitudinalReinforcement longitudinalReinforcement in cage.LongitudinalReinforcements)
                    {
                        addedleaders.AddRange(ServiceLocator.MainModelService.AddReinforcementDetails(longitudinalReinforcement, false));
                    }
                }
            }

            // Cage-only mode ends here, because cages are only looked up for wall and combined
            // wall elements.
            if (justcage)
                return;

            // From here on, each element type adds its own details, and all of them feed the same
            // leader list.
            foreach (TieBack item in ServiceLocator.TieBackService.GetAllTieBacksInProject())
            {
                addedleaders.AddRange(ServiceLocator.TieBackService.AddDetails(item, false));
            }
            foreach (Spring item in ServiceLocator.SpringService.GetAllSpringsInProject())
            {
                addedleaders.AddRange(ServiceLocator.SpringService.AddDetails(item, false));
            }
            foreach (Strut item in ServiceLocator.StrutService.GetAllStrutsInProject())
            {
                addedleaders.AddRange(ServiceLocator.StrutService.AddDetails(item, false));
            }
            foreach (Slab item in ServiceLocator.SlabService.GetAllSlabsInProject())
            {
                addedleaders.AddRange(ServiceLocator.SlabService.AddDetails(item, false));
            }
            foreach (Raker item in ServiceLocator.RakerService.GetAllRakersInProject())
            {
                addedleaders.AddRange(ServiceLocator.RakerService.AddDetails(item, false));
            }
            foreach (SlipRestraint item in ServiceLocator.SlipRestraintService.GetAllSlipRestraintsInProject())
            {
                addedleaders.AddRange(ServiceLocator.SlipRestraintService.AddDetails(item, false));
            }
            foreach (Geogrid item in ServiceLocator.GeogridService.GetAllGeogridsInProject())
            {
                addedleaders.AddRange(ServiceLocator.GeogridService.AddDetails(item, false));                
            }
            foreach (Geopile item in ServiceLocator.GeopileService.GetAllGeopilesInProject())
            {
                addedleaders.AddRange(ServiceLocator.GeopileService.AddDetails(item, false));
                
            }

        }

        /// <summary>
        /// UnExecuteCore
        /// </summary>
        protected override void UnExecuteCore()
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(StageId);

            // Guards against an undo before any ExecuteCore, when no list exists yet.
            if (addedleaders != null)
            {
                foreach (Leader item in addedleaders)
                {
                    // Each recorded leader is removed from the stage found by the stored id.
                    ServiceLocator.LeaderService.RemoveLeaderFromStage(stage, item);                    
                }
            }

        }

        #endregion //Do / UnDo
    }
}
