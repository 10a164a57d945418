/*
 * Deletes one load or prescribed condition from a design section as an undoable action, keeping
 * enough state to put it back. The constructor fixes the current stage and its parent design
 * section, then tests the element against five concrete types and saves that element's per-stage
 * data dictionary. ExecuteCore removes the element from the section's matching per-stage
 * dictionary and list, then passes it to MainModelService.DeleteBaseLoad. UnExecuteCore puts the
 * saved dictionary back under the same key and re-adds the element through the service for its
 * type.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using log4net;
using System.Collections.Generic;
using static ParatiePlus.Util.ServiceLocator;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Eliminazione di un carico o di una condizione prescritta sulla parete
    /// </summary>
    public class DeleteBaseLoadOnWallAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DeleteBaseLoadOnWallAction));

        /// <summary>
        /// The element being deleted. Its runtime type selects which of the five branches each
        /// method takes, and it is also the key into the section's per-stage dictionaries.
        /// </summary>
        private BaseModelObject deletedElement;
        /// <summary>
        /// Captured once in the constructor, so later execute and undo calls act on this section
        /// even if the current stage has changed since.
        /// </summary>
        private ParatiePlusModel.Model.ModelObject.DesignSection designSection;

        /// <summary>
        /// Only the one field matching the element's type is set; the others stay null. Each holds
        /// the element's data keyed by stage.
        /// </summary>
        private Dictionary<Stage, PrescribedConditionStageDependentData> dataForPrescribedCondition;
        private Dictionary<Stage, SurfaceLineLoadStageDependentData> dataForSurfaceLineLoad;
        private Dictionary<Stage, SurfaceSurchargeStageDependentData> dataForSurfaceSurcharge;
        private Dictionary<Stage, WallLineLoadStageDependentData> dataForWallLineLoad;
        private Dictionary<Stage, WallSurchargeStageDependentData> dataForWallSurcharge;


        /// <summary>
        /// Must be built while a stage of the section that owns the load is current, because the
        /// section is read from ApplicationService.CurrentStage.
        /// </summary>
        public DeleteBaseLoadOnWallAction(BaseModelObject load)
        {
            deletedElement = load;
            Stage stage = ApplicationService.CurrentStage;
            StageId = stage.Id;
            // stage.Parent is taken as the owning section, and every later lookup, removal and
            // restore uses it.
            designSection = stage.Parent;

            //salvo informazioni per il restore
            PrescribedCondition prescribedCondition = deletedElement as PrescribedCondition;
            SurfaceLineLoad surfaceLineLoad = deletedElement as SurfaceLineLoad;
            SurfaceSurcharge surfaceSurcharge = deletedElement as SurfaceSurcharge;
            WallLineLoad wallLineLoad = deletedElement as WallLineLoad;
            WallSurcharge wallSurcharge = deletedElement as WallSurcharge;
            if (prescribedCondition != null)
            {
                // The indexer throws KeyNotFoundException if the section has no entry for this
                // element. The stored value is a reference to the section's own inner dictionary,
                // not a copy, so it is the same object that ExecuteCore later detaches and
                // UnExecuteCore reattaches.
                dataForPrescribedCondition = designSection.StagePrescribedConditionDependentDataDictionary[prescribedCondition];
            }                
            else if (surfaceLineLoad != null)
            {
                dataForSurfaceLineLoad = designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad];
            }
            else if (surfaceSurcharge != null)
            {
                dataForSurfaceSurcharge = designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge];
            }
            else if (wallLineLoad != null)
            {
                dataForWallLineLoad = designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad];
            }
            else if (wallSurcharge != null)
            {
                dataForWallSurcharge = designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge];
            }

            Name = "DeleteBaseLoadOnWallAction";
        }

        #region Properties

        /// <summary>
        /// Get or Set the name of the action
        /// </summary>
        public override string Name { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Determines whether action is jet invalidating analysis.
        /// </summary>
        /// <returns><code>true</code> if this action is invalidating analysis, <code>false</code> otherwise</returns>
        public override bool IsInvalidatingAnalysis()
        {
            // Removing a load invalidates the structural analysis. Stratigraphy and filtration
            // return 0 and slope stability returns false, so those results are kept.
            return true;
        }

        /// <summary>
        /// Determines whether action is jet invalidating analysis for stratigraphy calcultation.
        /// </summary>
        /// <returns><code>0</code> if this action does not need to recalculate stratigraphy resuslts, 
        /// <code>1</code> otherwise</returns>
        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        /// <summary>
        /// Determines whether action is jet invalidating analysis for filtration calcultation.
        /// </summary>
        /// <returns><code>0</code> if this action does not need to recalculate filtration resuslts, 
        /// <code>1</code> otherwise</returns>
        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        /// <summary>
        /// Determines whether this action is resulting in data changed.
        /// </summary>
        /// <returns><code>true</code> if this action modify data, <code>false</code> otherwise</returns>
        public override bool HasDataChanged()
        {
            return true;
        }

        /// <summary>
        /// Execute action logic
        /// </summary>
        protected override void ExecuteCore()
        {
            //remove dependendent data
            PrescribedCondition prescribedCondition = deletedElement as PrescribedCondition;
            SurfaceLineLoad surfaceLineLoad = deletedElement as SurfaceLineLoad;
            SurfaceSurcharge surfaceSurcharge = deletedElement as SurfaceSurcharge;
            WallLineLoad wallLineLoad = deletedElement as WallLineLoad;
            WallSurcharge wallSurcharge = deletedElement as WallSurcharge;
            // Dependent data goes first, then the element's list entry. Both are dropped directly
            // on the section before the model service performs its own deletion.
            if (prescribedCondition != null)
            {
                designSection.StagePrescribedConditionDependentDataDictionary.Remove(prescribedCondition);
                designSection.PrescribeConditionList.Remove(prescribedCondition);
            }
            else if (surfaceLineLoad != null)
            {
                designSection.StageSurfaceLineLoadDependentDataDictionary.Remove(surfaceLineLoad);
                designSection.SurfaceLineLoadList.Remove(surfaceLineLoad);
            }
            else if (surfaceSurcharge != null)
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary.Remove(surfaceSurcharge);
                designSection.SurfaceSurchargeList.Remove(surfaceSurcharge);
            }
            else if (wallLineLoad != null)
            {
                designSection.StageWallLineLoadDependentDataDictionary.Remove(wallLineLoad);
                designSection.WallLineLoadList.Remove(wallLineLoad);
            }
            else if (wallSurcharge != null)
            {
                designSection.StageWallSurchargeDependentDataDictionary.Remove(wallSurcharge);
                designSection.WallSurchargeList.Remove(wallSurcharge);
            }


            // Runs after the type-specific removal above, whichever branch, if any, matched.
            ParatiePlus.Util.ServiceLocator.MainModelService.DeleteBaseLoad(deletedElement);  
        }

        /// <summary>
        /// UnExecute action logic
        /// </summary>
        protected override void UnExecuteCore()
        {
            //restore removed data
            PrescribedCondition prescribedCondition = deletedElement as PrescribedCondition;
            SurfaceLineLoad surfaceLineLoad = deletedElement as SurfaceLineLoad;
            SurfaceSurcharge surfaceSurcharge = deletedElement as SurfaceSurcharge;
            WallLineLoad wallLineLoad = deletedElement as WallLineLoad;
            WallSurcharge wallSurcharge = deletedElement as WallSurcharge;

            // Dictionary.Add throws if the key is already present. It is absent here only because
            // ExecuteCore removed it, so undo must follow a matching execute. Dependent data is
            // restored before the element is re-added through its service.
            if (prescribedCondition != null)
            {
                designSection.StagePrescribedConditionDependentDataDictionary.Add(prescribedCondition, dataForPrescribedCondition);
                ParatiePlus.Util.ServiceLocator.PrescribedConditionService.AddPrescribedCondition(prescribedCondition);
            }
                
            else if (surfaceLineLoad != null)
            {
                designSection.StageSurfaceLineLoadDependentDataDictionary.Add(surfaceLineLoad, dataForSurfaceLineLoad);
                // Surface loads are re-added with the saved design section passed explicitly,
                // whereas prescribed conditions and wall loads are re-added with the element
                // alone.
                ParatiePlus.Util.ServiceLocator.SurfaceLineLoadService.AddSurfaceLineLoad(surfaceLineLoad,designSection);
            }
                
            else if (surfaceSurcharge != null)
            {
                designSection.StageSurfaceSurchargeDependentDataDictionary.Add(surfaceSurcharge, dataForSurfaceSurcharge);
                ParatiePlus.Util.ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(surfaceSurcharge, designSection);
            }
                
            else if (wallLineLoad != null)
            {
                designSection.StageWallLineLoadDependentDataDictionary.Add(wallLineLoad, dataForWallLineLoad);
                ParatiePlus.Util.ServiceLocator.WallLineLoadService.AddWallLineLoad(wallLineLoad);
            }
                
            else if (wallSurcharge != null)
            {
                designSection.StageWallSurchargeDependentDataDictionary.Add(wallSurcharge, dataForWallSurcharge);
                // For an element of any other type nothing is restored, since the constructor
                // saved no dependent data for it.
                ParatiePlus.Util.ServiceLocator.WallSurchargeService.AddWallSurcharge(wallSurcharge);
            }
        }

        #endregion Methods
    }
}
