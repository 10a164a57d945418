/*
 * Declares the operations on struts, each created between a left and a right wall. It covers
 * queries by id, stage or whole project, creation, editing, per-stage data upkeep and section
 * lookup. It also converts steel verification output into truss safety results.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using VerificationModule.Output;
using VerificationModule.Service;

namespace ParatiePlus.Service.Core
{
    public interface IStrutService
    {
        void AddStrut(Strut strut);

        void DeleteStrut(Strut strut);

        Strut GetStrutById(int id);

        List<Strut> GetAllStrutsInProject();
        
        List<Strut> GetAllStrutsByStage(Stage stage);

        /// <summary>
        /// Takes both walls, leftWall and rightWall, that the default strut is created between.
        /// </summary>
        Strut CreateDefaultStrut(Wall leftWall, Wall rightWall);

        bool GetActiveValueOfStrutByStage(Stage stage, Strut strut);

        List<Leader> AddDetails(Strut strut, bool register_action = true);

        void ResetLeader(Strut strut, Leader l);

        void ModifyStrut(Strut strut);

        /// <summary>
        /// Takes the whole per-stage map at once, keyed by Stage, instead of one stage at a time.
        /// </summary>
        void ModifyStrutStageDependentData(Strut strut, Dictionary<Stage, StrutStageDependentData> data);

        List<GeneralSection> GetStrutSections();

        GeneralSection GetStrutSectionById(int id);

        TrussSafetyResults ConvertTrussResultFromSteelWorldToList(DesignSection currentDesignSection, DesignAssumption currentDesignAssumption, SteelWorldResultService trussVerificationList);
        void CreateStrutStageDependentData(Stage stage, Strut strut);
        void DeleteStrutStageDependentData(Strut strut);
        bool CheckCanAddStrutByStage(Stage stage);
    }
}
