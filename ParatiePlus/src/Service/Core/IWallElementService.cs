/*
 * Declares the operations on wall elements, several of which can belong to one wall, since
 * GetWallElementsByWallId returns a list. It covers lookups by id, wall, stage, design section or
 * longitudinal reinforcement, and creation and editing of elements and their per-stage data. It
 * also manages wall sections, runs removal checks with optional warnings, and derives concrete
 * plastic moment lists and spacing from a WallElementTO transfer object.
 */
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using VerificationModule.Output;
using VerificationModule.Service;

namespace ParatiePlus.Service.Core
{
    public interface IWallElementService
    {
        void AddWallElement(WallElement wallElement);

        bool GetActiveValueOfWallElementByStage(Stage stage, WallElement WallElement);

        void DeleteWallElement(WallElement wallElement);

        WallElement GetWallElementById(int id);

        /// <summary>
        /// Return a list with all the WallElements in the project
        /// </summary>
        List<WallElement> GetAllWallElementsInProject();

        /// <summary>
        /// Return a list with all the WallElements given a DesignSection
        /// </summary>
        List<WallElement> GetAllWallElementsByDesignSection(DesignSection ds);

        List<BaseWallElement> GetAllBaseWallElementsByDesignSection(DesignSection ds);

        /// <summary>
        /// Returns BaseStructuralElement, so a single list can hold both walls and slabs of the
        /// given design section.
        /// </summary>
        List<BaseStructuralElement> GetAllWallAndSlabByDesignSection(DesignSection ds);

        WallElement CreateDefaultWallElement(Wall wall, Stage? stage = default);
        void ResetLeader(WallElement wallElement, Leader l);
        List<Leader> AddDetails(WallElement wallElement, bool register_action = true);
        void ModifyWallElement(WallElement wallElement);

        /// <summary>
        /// Overload that finds the element by id and sets every listed field in one call. These
        /// include top and bottom fixity and pinning, slave node links and codes, plastic behaviour
        /// with a single Mp and an Mp list, and uphill and downhill wall-soil friction angles.
        /// </summary>
        void ModifyWallElement(int wallElementId, string name, PhysicalLength zmin, PhysicalLength zmax, GeneralSection section, bool isTopFixed, bool isTopPinned,
                               bool isBottomFixed, bool isBottomPinned, bool isConnectedToSlaveNode, bool slavecodeBottom, bool slavecodeTop, bool hasPlasticBehaviour,
                               PhysicalMomentPerUnit mp, List<MpData<PhysicalMomentPerUnit>> MpList,
                               PhysicalAngle flac_wallSoilFrictionUphill, PhysicalAngle flac_wallSoilFrictionDownhill);

        void ModifyWallElementStageDependentData(WallElement wallElement, Dictionary<Stage, WallElementStageDependentData> data);

        List<WallElement> GetAllWallElementsByStage(Stage stage);
        List<BaseWallElement> GetAllBaseWallElementsByStage(Stage stage);

        List<GeneralSection> GetWallSections();

        GeneralSection GetWallSectionById(int id);

        /// <summary>
        /// Change the actual WallSections list
        /// </summary>
        void SetWallSections(List<GeneralSection> wallSections);

        /// <summary>
        /// Returns a single element, while GetWallElementsByWallId returns all elements for the
        /// same wall id.
        /// </summary>
        WallElement GetWallElementByWallId(int id);
        BaseWallElement GetBaseWallElementByWallId(int id);
        List<WallElement> GetWallElementsByWallId(int id);
        WallElement GetWallElementByLongitudinalReinforcementId(int id);
        bool ArePresentWallElementByWallIdAndDSId(DesignSection designSection, int wallId);
        bool ExistSlaveElements(DesignSection designSection, Wall wall);

        void CreateWallElementStageDependentData(Stage stage, WallElement wallElement);

        void DeleteWallElementStageDependentData(WallElement wallElement);
        bool CheckIfCanRemoveBaseWallElement(BaseWallElement wallElement, bool showWarning = true);
        List<BaseStructuralElement> GetBaseStructuralElementsPerWallElement(BaseWallElement wallElement, bool checkIfAlreadyContained = false);
        /// <summary>
        /// spacing is passed by ref, so the method can write a value back into the caller's
        /// variable; oneExtensionPerReinforcement defaults to false.
        /// </summary>
        List<MpData<PhysicalMomentPerUnit>> GetConcreteMpList(WallElementTO wallElementTO, List<double> reinforcementExtension, ref double spacing, bool oneExtensionPerReinforcement = false);
        /// <summary>
        /// Returns the spacing directly for the given transfer object, separate from the value
        /// GetConcreteMpList can write back through its ref parameter.
        /// </summary>
        double GetConcreteSpacing(WallElementTO wallElementTO);
    }
}
