using log4net;
using ParatiePlusModel.Model.ModelObject;
using static ParatiePlus.Util.ServiceLocator;
using System.Collections.Generic;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Creazione di una stratigrafia complessa tramite uno strato orizzontale
    /// </summary>
    public class CreateComplexStratigraphyByHorizontalAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(CreateComplexStratigraphyByHorizontalAction));

        private ParatiePlusModel.Model.ModelObject.Stratigraphy Stratigraphy;
        private SoilLayer newSoilLayer;

        private List<SoilLayer> oldSoilLayerList;
       
        public CreateComplexStratigraphyByHorizontalAction(Stratigraphy stratigraphy, Stage stage, SoilLayer soilLayer)
        {
            Stratigraphy = stratigraphy;
            // Only the stage id is kept; the stage object is looked up again on each execute and
            // undo.
            StageId = stage.Id;
            newSoilLayer = soilLayer;
            // The new layer gets a fresh id here, once per action, so redo reuses the same id and
            // undo can find the layer it added.
            newSoilLayer.Id = ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid();

            // Snapshot of the layers taken before any change; undo hands this list back, so it
            // must be built before ExecuteCore runs and must hold clones, not the live layers that
            // the split will alter.
            oldSoilLayerList = new List<SoilLayer>();
            foreach (SoilLayer sl in stratigraphy.SoilLayers)
            {
                oldSoilLayerList.Add(CloneService.CloneSoilLayer(sl));
            }

            Name = "CreateComplexStratigraphyByHorizontalAction";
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
            return true;
        }

        /// <summary>
        /// Determines whether action is jet invalidating analysis for stratigraphy calcultation.
        /// </summary>
        /// <returns><code>0</code> if this action does not need to recalculate stratigraphy resuslts, 
        /// <code>1</code> otherwise</returns>
        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 1;
        }

        /// <summary>
        /// Determines whether action is jet invalidating analysis for filtration calcultation.
        /// </summary>
        /// <returns><code>0</code> if this action does not need to recalculate filtration resuslts, 
        /// a non-zero value otherwise</returns>
        public override int IsInvalidatingFiltration()
        {
            // Filtration invalidation is an int, not a flag; this action reports 3, a non-zero
            // value, so filtration results must be recalculated.
            return 3;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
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
            Stage stage = MainModelService.GetStageById(StageId);
            // The true flag with a null list performs the split; the same call with false and the
            // saved list performs the restore in UnExecuteCore.
            MainModelService.CreateComplexStratigraphyByHorizontal(Stratigraphy, stage, newSoilLayer, true, null);
        }

        /// <summary>
        /// UnExecute action logic
        /// </summary>
        protected override void UnExecuteCore()
        {
            Stage stage = MainModelService.GetStageById(StageId);
            // Restores the layers cloned in the constructor, replacing whatever the split
            // produced.
            MainModelService.CreateComplexStratigraphyByHorizontal(Stratigraphy, stage, newSoilLayer, false, oldSoilLayerList);
        }

        #endregion Methods
    }
}
