using GuiLabs.Undo;

namespace ParatiePlus.Command
{
    /// <summary>
    /// Base for undoable model edits: StageId scopes the edit, and the IsInvalidating members tell
    /// which results must be recomputed after it runs.
    /// </summary>
    public abstract class ParatiePlusAction : AbstractAction, IParatiePlusAction
    {
        /// <summary>
        /// Codes returned by IsInvalidatingAnalysisStratigraphy and IsInvalidatingFiltration (see
        /// CommandManager): 0 leaves the results valid; the filtration codes combine bitwise, so
        /// both flags give 3, the whole project.
        /// </summary>
        public const int NotInvalidating = 0;
        public const int StratigraphyOnlyInvalidating = 1;
        public const int SubSoilFiltrationInvalidating = 2;

        public abstract string Name { get; set; }

        public int StageId { get; protected set; }

        public abstract bool HasDataChanged();

        public abstract bool IsInvalidatingAnalysis();

        public abstract int IsInvalidatingAnalysisStratigraphy();

        public abstract int IsInvalidatingFiltration();

        public abstract bool IsInvalidatingSlopeStabilityResults();

        protected override abstract void ExecuteCore();

        protected override abstract void UnExecuteCore();
    }
}
