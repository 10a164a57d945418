using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Service contract for tiebacks, covering their sections, leaders and per-stage data.
    /// </summary>
    public interface ITieBackService
    {
        void AddTieBack(TieBack tieBack);

        void DeleteTieBack(TieBack tieBack);

        TieBack GetTieBackById(int id);

        /// <summary>
        /// Return a list with all the TieBack in the project
        /// </summary>
        List<TieBack> GetAllTieBacksInProject();
        
        /// <summary>
        /// Return a value showing if a TieBack is Active or not in a specific stage.
        /// </summary>
        bool GetActiveValueOfTiebackByStage(Stage stage, TieBack TieBack);

        /// <summary>
        /// Change the actual TieBack list
        /// </summary>
        void SetTieBacks(List<TieBack> listTieBack);

        /// <summary>
        /// Change the actual TieBack list
        /// </summary>
        void SetTieBacksList(List<TieBack> listTieBack, List<TieBack> OldlistTieBack);

        /// <summary>
        /// Return all the Tieback in a specific Stage
        /// </summary>
        List<TieBack> GetAllTiebacksByStage(Stage stage);

        /// <summary>
        /// Create a new Tieback with default values
        /// </summary>
        TieBack CreateDefaultTieBack(Wall wall, Stage stage, string[]? allTiebackNames = null);

        /// <summary>
        /// Updates the shared definition of the tieback. Values that vary by stage go through
        /// ModifyTieBackStageDependentData.
        /// </summary>
        void ModifyTieBack(TieBack tieBack);

        void ModifyTieBackStageDependentData(TieBack tieBack, Dictionary<Stage, TieBackStageDependentData> data);

        List<TieBackSection> GetTieBackSections();

        TieBackSection GetTieBackSectionById(int id);

        /// <summary>
        /// Change the actual TieBackSections list
        /// </summary>
        void SetTieBackSections(List<TieBackSection> tieBackSections);

        /// <summary>
        /// The register_action parameter defaults to true.
        /// </summary>
        List<Leader> AddDetails(TieBack tieBack, bool register_action = true);

        void ResetLeader(TieBack tieBack, Leader leader);

        /// <summary>
        /// A separate reset from ResetLeader, used for the foundation leader.
        /// </summary>
        void ResetLeaderFoundation(TieBack tieBack, Leader leader);

        void CreateTieBackStageDependentData(Stage stage, TieBack tieBack);

        void DeleteTieBackStageDependentData(TieBack tieBack);

        /// <summary>
        /// Takes a geopile rather than a tieback.
        /// </summary>
        void DetachGeopile(Geopile geopile);
        /// <summary>
        /// Checks whether a tieback can be added for a given wall and stage. A warning is shown by
        /// default; pass false for a silent check.
        /// </summary>
        bool CanAddTiebackByWallAndStage(Wall wall, Stage stage, bool showWarning = true);
        /// <summary>
        /// Each of these validity checks also shows a warning unless showWarning is set to false.
        /// </summary>
        bool IsTiebackAngleValid(TieBack tieback, bool showWarning = true);
        bool IsTiebackZValid(TieBack tieback, bool showWarning = true);
        /// <summary>
        /// The end point is derived from the tieback and returned as an XZ point.
        /// </summary>
        PointXZ GetEndPoint(TieBack tieBack);
        /// <summary>
        /// Checks the end point against the extent of one design section.
        /// </summary>
        bool IsTiebackEndPointOutOfDesignSectionExtension(TieBack tieback, DesignSection designSection, bool showWarning = true);
    }
}
