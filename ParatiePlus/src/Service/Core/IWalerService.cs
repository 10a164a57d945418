/*
 * Declares waler operations: adding, deleting and querying walers by id, stage or project, and
 * creating them new or from an existing waler. It also covers editing walers and their per-stage
 * data, managing waler sections, and turning steel or Caver verification output into waler safety
 * results.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using VerificationModule.Output;
using VerificationModule.Service;

namespace ParatiePlus.Service.Core
{
    public interface IWalerService
    {
        void AddWaler(Waler waler);

        void DeleteWaler(Waler waler);

        Waler GetWalerById(int id);

        List<Waler> GetAllWalersInProject();

        List<Waler> GetAllWalersByStage(Stage stage);

        /// <summary>
        /// structuralElement is passed by ref, so the method may assign a different element to the
        /// caller's variable; position defaults to 0.
        /// </summary>
        Waler CreateDefaultWaler(Wall wall, ref BaseStructuralElement? structuralElement, int position = 0);
        Waler CreateWalerFromExisting(Wall wall, Stage stage, ref BaseStructuralElement? structuralElement, Waler pater, int position = 0);

        void ModifyWaler(Waler Waler);

        void ModifyWalerStageDependentData(Waler Waler, Dictionary<Stage, WalerStageDependentData> data);

        List<WalerSection> GetWalerSections();

        WalerSection GetWalerSectionById(int id);

        void SetWalerSections(List<WalerSection> walerSections);

        WalerSafetyResults ConvertWalerResultFromSteelWorldToList(DesignSection currentDesignSection, DesignAssumption currentDesignAssumption, SteelWorldResultService walerVerificationList);

        /// <summary>
        /// Produces the same result type as the steel variant above, but from a CaverResultService
        /// instead of a SteelWorldResultService.
        /// </summary>
        WalerSafetyResults ConvertWalerResultFromCaverToList(DesignSection currentDesignSection, DesignAssumption currentDesignAssumption, CaverResultService walerVerificationList);
        void CreateWalerStageDependentData(Stage stage, Waler waler);
        void DeleteWalerStageDependentData(Waler waler);
    }
}
