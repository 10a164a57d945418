/*
 * Records an undoable switch of the project's unit-of-measure system. The constructor keeps the
 * requested system and reads the one currently set in ParatiePlusModel.Model.Environment as the
 * old value. ExecuteCore passes the new value to MainModelService.SetUom and UnExecuteCore passes
 * the old one. The action reports that the analysis is invalidated.
 */
using log4net;
using ParatiePlus.UI;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Command
{
    public class ModifyProjectUomAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyProjectUomAction));

        private UomSystemEnum newUom;
        private UomSystemEnum oldUom;

        public ModifyProjectUomAction(UomSystemEnum newUom)
        {
            this.newUom = newUom;

            // Read when the action is constructed, so undo restores whichever system was active at
            // that moment.
            this.oldUom = ParatiePlusModel.Model.Environment.CurrentUomSystem;

            Name = "ModifyProjectUomAction";
        }

        public override string Name { get; set; }

        #region ParatiePlusAction Members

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
            // Reports a change unconditionally, including when newUom equals oldUom.
            return true;
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.SetUom(this.newUom);
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.SetUom(this.oldUom);
        }
        #endregion
    }
}
