using ParatiePlusModel.Model.Analysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Service;
using ParatiePlus.Command;

/** @addtogroup paratieplus_service 
 *  @{
 */
namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Interface of the Service that manages the domain model
    /// </summary>
    public interface IMainModelService
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so whatever it acts on must come from the
        /// service's current state.
        /// </summary>
        void Test_MoveTieBackDefault();
        /// <summary>
        /// Applies a batch of StageActiveFlag entries in one call. How an empty list or repeated
        /// entries are handled is left to the implementation.
        /// </summary>
        void ModifyStageActiveFlag(List<StageActiveFlag> list);

        /// <summary>
        /// Read-write switch on the service. Its effect on change notifications is decided by the
        /// implementation, so check it before relying on this property to suppress or restore them.
        /// </summary>
        bool Notify { get; set; }
        /// <summary>
        /// Read-only view of the modified state. The only documented way to change it through this
        /// contract is SetModelModified.
        /// </summary>
        bool ModelModified { get; }

        /// <summary>
        /// Gets the Project
        /// </summary>
        /// <returns>Project</returns>
        Project GetProject();

        /// <summary>
        /// Sets Project
        /// </summary>
        /// <param name="project">The project</param>
        void SetProject(Project project);

        /// <summary>
        /// Modifies flac2d properties
        /// </summary>
        /// <param name="flac2dProperties">The flac2d properties</param>
        void ModifyFlac2DProperties(Flac2DInterfaceProperties flac2dProperties);

        /// <summary>
        /// Sets model modified flag
        /// </summary>
        /// <param name="modified">Modified yes/no</param>
        void SetModelModified(bool modified);

        /// <summary>
        /// Sets Uom
        /// </summary>
        /// <param name="newUom">New Uom</param>
        void SetUom(UomSystemEnum newUom);

        /// <summary>
        /// Modifies project info
        /// </summary>
        /// <param name="projectInfo">The projectInfo</param>
        void ModifyProjectInfo(ProjectInfo projectInfo);

        /// <summary>
        /// Saves a Project
        /// </summary>
        /// <param name="filename">The file name</param>
        /// <param name="saveResults">If true, save also the results. Results are save into a subdirectory </param>
        void SaveProject(String filename, bool saveResults);

        /// <summary>
        /// Loads a Project
        /// </summary>
        /// <param name="filename">The file name</param>
        Task LoadProject(String filename);

        /// <summary>
        /// Closes the project
        /// </summary>
        void CloseProject();

        /// <summary>
        /// Gets the Project info
        /// </summary>
        /// <returns>Project info</returns>
        ProjectInfo GetProjectInfo();

        /// <summary>
        /// Creates a defaut Project
        /// </summary>
        void CreateDefaultProject(bool nowallelement = false);

        /// <summary>
        /// Creates a Retaining Wall Project from Wizard's information
        /// </summary>
        /// <param name="wdata">RetainingWallWizardData</param>
        void CreateDefaultRetainingWallProject(RetainingWallWizardData wdata);

        /// <summary>
        /// Creates a Slope Stability Project from Wizard's information
        /// </summary>
        void CreateDefaultSlopeStabilityProject(SlopeStabWizardData wdata = null);

        /// <summary>
        /// Creates a  Project Imported From DXF file 
        /// </summary>
        /// <param name="dxfImportObject">Wizard's Information transfered</param>
        void ImportFromDXFtProject(DXFImportTO dxfImportObject);


        /// <summary>
        /// Takes an already built Project, unlike the wizard and DXF creation methods above, which
        /// build one from transfer data. The argument's contents are what get merged into the
        /// current model.
        /// </summary>
        void IntegrateImportedProject(Project project);

        /// <summary>
        /// Gets Gamma water of the project
        /// </summary>
        /// <returns>Gamma water</returns>
        PhysicalUnitWeight GetGammaWater();

        /// <summary>
        /// Creates a defaut Design Section
        /// </summary>
        /// <param name="name">The name</param>
        /// <returns>A DesignSection</returns>
        DesignSection CreateDefaultDesignSection(String name, bool nowallelement = false);
        /// <summary>
        /// DXF counterpart of CreateDefaultDesignSection. Each inner list is one polyline of
        /// PointXZ vertices. It returns the section and does not add it, so AddDesignSection is
        /// still needed to insert it at an index.
        /// </summary>
        DesignSection CreateImportedDesignSectionFromDXF(String name, List<List<PointXZ>> polylineList);

        /// <summary>
        /// Adds a designSection
        /// </summary>
        /// <param name="designSection">The DesignSection</param>
        /// <param name="index">Add the design section at this index</param>
        void AddDesignSection(DesignSection designSection, int index);

        /// <summary>
        /// Gets a DesignSection by id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>DesignSection</returns>
        DesignSection GetDesignSectionById(int id);

        /// <summary>
        /// Modifies the DesignSection properties
        /// </summary>
        /// <param name="id">DesignSection id</param>
        /// <param name="name">DesignSection name</param>
        /// <param name="xmin">DesignSection xmin</param>
        /// <param name="xmax">DesignSection xmax</param>
        /// <param name="zmin">DesignSection zmin</param>
        /// <param name="zmax">DesignSection zmax</param>
        /// <param name="topLines">DesignSection TopLine Dictionary</param>
        /// <param name="axisymm">DesignSection is axisimmetrical?</param>
        void ModifyDesignSectionProperties(int id, string name, PhysicalLength xmin, PhysicalLength xmax, PhysicalLength zmin, PhysicalLength zmax, Dictionary<int, TopLine> topLines,
            bool axisymm);

        /// <summary>
        /// Modifies the Analysis' properties
        /// </summary>
        /// <param name="designSection">The design section</param>
        /// <param name="analysisProperty">The analysis property</param>
        void ModifyAnalysisProperties(DesignSection designSection, AnalysisProperty analysisProperty);
        /// <summary>
        /// Modifies the Analysis' stratigraphy
        /// </summary>
        /// <param name="designSection">The design section</param>
        /// <param name="analysisStratigraphy">The analysis stratigraphy</param>
        void ModifyAnalysisStratigraphy(DesignSection designSection, AnalysisStratigraphy analysisStratigraphy);
        /// <summary>
        /// Modifies the Analysis properties of a slope
        /// </summary>
        /// <param name="stage">The stage</param>
        /// <param name="slopeStabilityAnalysisProperties">the analysis properties</param>
        void ModifySlopeStabilityAnalysisProperties(Stage stage, SlopeStabilityAnalysisProperty slopeStabilityAnalysisProperties);

        /// <summary>
        /// pointIndex selects which point of the PointGrid the change applies to. The valid range
        /// is set by the grid's own point list, not by this signature.
        /// </summary>
        void ModifySlopePointGridProperties(Stage stage, PointGrid pointGrid, int pointIndex);

        /// <summary>
        /// Modifies the Design's properties
        /// </summary>
        /// <param name="designSection">The design section</param>
        /// <param name="designProperty">The design property</param>
        void ModifyDesignProperties(DesignSection designSection, DesignProperty designProperty);

        /// <summary>
        /// Modifies the DesignSection's Stratigraphy
        /// </summary>
        /// <param name="stratigraphy">The stratigraphy</param>
        void ModifyDesignSectionStratigraphy(Stratigraphy stratigraphy);

        /// <summary>
        /// Gets the current design section
        /// </summary>
        /// <returns>The current design section</returns>
        DesignSection GetCurrentDesignSection();

        /// <summary>
        /// Deletes a design section
        /// </summary>
        /// <param name="designSection">The design section to delete</param>
        void DeleteDesignSection(DesignSection designSection);

        /// <summary>
        /// Deletes a design section by id 
        /// </summary>
        /// <param name="id">The id of the design section to be deleted</param>
        void DeleteDesignSectionById(int id);

        /// <summary>
        /// Gets the design sections
        /// </summary>
        /// <returns>List of design sections</returns>
        List<DesignSection> GetDesignSections();

        /// <summary>
        /// Gets the design section starting from a wall id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The DesignSection</returns>
        DesignSection GetDesignSectionByWallId(int id);

        /// <summary>
        /// Gets the design section starting from a tieback id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The DesignSection</returns>
        DesignSection GetDesignSectionByTiebackId(int id);

        /// <summary>
        /// Gets the design section starting from a wall element id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The DesignSection</returns>
        DesignSection GetDesignSectionByWallElementId(int id);

        /// <summary>
        /// Modifies the Wall data for stage
        /// </summary>
        /// <param name="wall">The wall</param>
        /// <param name="data">The wall stage dependent data</param>
        void ModifyWallStageDependentData(Wall wall, Dictionary<Stage, WallStageDependentData> data);

        /// <summary>
        /// Modifies the Wall element data for stage
        /// </summary>
        /// <param name="wallElement">The wall element</param>
        /// <param name="data">The wall element stage dependent data</param>
        void ModifyWallElementStageDependentData(WallElement wallElement, Dictionary<Stage, WallElementStageDependentData> data);

        /// <summary>
        /// Checks if exist any slave elements
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <returns>True if exist at least one slave element</returns>
        bool ExistSlaveElements(DesignSection designSection);



        /// <summary>
        /// Creates default LongitudinalReinforcement
        /// </summary>
        /// <param name="wallElement">the wall element</param>
        LongitudinalReinforcement CreateDefaultLongitudinalReinforcement(BaseWallElement wallElement);

        /// <summary>
        /// Add Reinforcement Details just created to data base
        /// </summary>
        /// <param name="cage">Reinforcement Cage</param>
        /// <param name="register_action">register action for undo/redo</param>
        /// <returns>section details</returns>
        List<Leader> AddReinforcementDetails(LongitudinalReinforcement cage, bool register_action = true);
        /// <summary>
        /// Resets the given Leader on the left side of the cage. The left, right and shear variants
        /// share one signature, so the side is chosen only by which method is called.
        /// </summary>
        void ResetLeftReinforcementLeader(LongitudinalReinforcement cage, Leader l);
        /// <summary>
        /// Right-side counterpart of ResetLeftReinforcementLeader, with the same cage and Leader
        /// arguments.
        /// </summary>
        void ResetRightReinforcementLeader(LongitudinalReinforcement cage, Leader l);
        /// <summary>
        /// Shear counterpart of the two leader reset methods above. It is the one to use for a
        /// Leader that belongs to the cage's shear reinforcement.
        /// </summary>
        void ResetShearReinforcementLeader(LongitudinalReinforcement cage, Leader l);


        /// <summary>
        /// Adds a reinforcement of the wall element
        /// </summary>
        /// <param name="longitudinalReinforcement">The longitudinal reinforcement</param>
        /// <param name="wallElement">The wall element</param>
        void AddLongitudinalReinforcementToWallElement(LongitudinalReinforcement longitudinalReinforcement, BaseWallElement wallElement);

        /// <summary>
        /// Removes a longitudinal reinforcement of the wall element
        /// </summary>
        /// <param name="longitudinalReinforcement">The longitudinal reinforcement</param>
        /// <param name="wallElement">The wall element</param>
        void RemoveLongitudinalReinforcementFromWallElement(LongitudinalReinforcement longitudinalReinforcement, BaseWallElement wallElement);

        /// <summary>
        /// Gets the design section starting from a surface surcharge id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The DesignSection</returns>
        DesignSection GetDesignSectionBySurfaceSurchargeId(int id);

        /// <summary>
        /// Gets the design section starting from a wall surcharge id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The DesignSection</returns>
        DesignSection GetDesignSectionByWallSurchargeId(int id);

        /// <summary>
        /// Gets the design section starting from a wall line load id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The DesignSection</returns>
        DesignSection GetDesignSectionByWallLineLoadId(int id);


        /// <summary>
        /// Gets the design section starting from a WellPoint id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The DesignSection</returns>
        DesignSection GetDesignSectionByWellPointId(int id);

        /// <summary>
        /// Sets default AnalysisStratigraphy of a DesignSection
        /// </summary>
        /// <param name="designSection">the design section</param>
        void SetDefaultAnalysisStratigraphy(DesignSection designSection);

        /// <summary>
        /// Sets Default AnalysisStratigraphy for left wall elements
        /// </summary>
        /// <param name="designSection">the design section</param>
        void SetDefaultAnalysisStratigraphyLeftWall(DesignSection designSection, bool notify = true);

        /// <summary>
        /// Sets default AnalysisStratigraphy for right wall elements
        /// </summary>
        /// <param name="designSection">the design section</param>
        void SetDefaultAnalysisStratigraphyRightWall(DesignSection designSection);

        /// <summary>
        /// Sets default TopLine for the design section 
        /// </summary>
        /// <param name="designSection">the design section</param>
        void SetDefaultAnalysisTopLine(DesignSection designSection);

        /// <summary>
        /// Populate the data depenedent on the slope
        /// </summary>
        /// <param name="designSection">the design section</param>
        void PopulateSlopeDependentData(DesignSection designSection);

        /// <summary>
        /// Returns if the analysis stratigraphy is modified
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <returns>True if the analysis stratigraphy has been modified</returns>
        bool IsModifiedAnalysisStratigraphy(DesignSection designSection);

        /// <summary>
        /// Returns if the analysis stratigraphy list of left wall elements is modified
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <returns>True if the analysis left stratigraphy has been modified</returns>
        bool IsModifiedAnalysisStratigraphyLeftList(DesignSection designSection);

        /// <summary>
        /// Returns if the analysis stratigraphy list of right wall elements is modified
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <returns>True if the analysis right stratigraphy has been modified</returns>
        bool IsModifiedAnalysisStratigraphyRightList(DesignSection designSection);

        /// <summary>
        /// Get a design section by structural element id
        /// </summary>
        /// <param name="id">the structural element id</param>
        /// <returns>The design section</returns>
        DesignSection GetDesignSectionByStructuralElementId(int id);

        /// <summary>
        /// Get a design section by analysis property id
        /// </summary>
        /// <param name="id">the analysis property id</param>
        /// <returns>the design section</returns>
        DesignSection GetDesignSectionByAnalysisPropertyId(int id);

        /// <summary>
        /// Get a design section by analysis stratigraphy id
        /// </summary>
        /// <param name="id">the analysis stratigraply id</param>
        /// <returns>the design section</returns>
        DesignSection GetDesignSectionByAnalysisStratigraphyId(int id);

        /// <summary>
        /// Gets general sections
        /// </summary>
        /// <returns>list of general sections</returns>
        List<GeneralSection> GetGeneralSections();

        /// <summary>
        /// Sets general sections
        /// </summary>
        /// <param name="generalSections">list of general sections</param>
        void SetGeneralSections(List<GeneralSection> generalSections);

        /// <summary>
        /// Gets general section
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>the general section</returns>
        GeneralSection GetGeneralSectionById(int id);

        /// <summary>
        /// Gets general section
        /// </summary>
        /// <param name="element">the structural element</param>
        /// <returns>the general section</returns>
        GeneralSection GetGeneralSectionByStructuralElement(BaseStructuralElement element);

        /// <summary>
        /// Gets combined wall sections
        /// </summary>
        /// <returns>list of combined wall sections</returns>
        List<CombinedWallSection> GetCombinedWallSections();

        /// <summary>
        /// Sets combined wall sections
        /// </summary>
        /// <param name="generalSections">list of combined wall sections</param>
        void SetCombinedWallSections(List<CombinedWallSection> generalSections);

        /// <summary>
        /// Gets combined wall section
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>the combined wall section</returns>
        CombinedWallSection GetCombinedWallSectionById(int id);

        /// <summary>
        /// Gets combined wall section
        /// </summary>
        /// <param name="element">the structural element</param>
        /// <returns>the combined wall section</returns>
        CombinedWallSection GetCombinedWallSectionByStructuralElement(BaseStructuralElement element);

        /// <summary>
        /// Gets the design assumption by id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The design assumption</returns>
        DesignAssumption GetDesignAssumptionById(int id);

        /// <summary>
        /// Deletes the base structural element
        /// </summary>
        /// <param name="element">The element</param>
        void DeleteBaseStructuralElement(BaseStructuralElement element);


        /// <summary>
        /// Deletes the base load
        /// </summary>
        /// <param name="element">The element</param>
        void DeleteBaseLoad(BaseModelObject element);

        /// <summary>
        /// Gets a Wall by id
        /// </summary>
        /// <param name="id">The id</param>
        /// <returns>The Wall or null if not exists</returns>
        Wall GetWallById(int id);

        /// <summary>
        /// Gets wall list regardless of stage
        /// </summary>
        /// <returns>List of walls</returns>
        List<Wall> GetAllWallsInProject();

        /// <summary>
        /// Gets walls list in stage
        /// </summary>
        /// <param name="stage">wall stage</param>
        /// <returns>List of walls</returns>
        List<Wall> GetAllWallsByStage(Stage stage);
        /// <summary>
        /// Same result type as GetAllWallsByStage and GetAllWallsInProject, but filtered by design
        /// section rather than by stage or whole project.
        /// </summary>
        List<Wall> GetAllWallsByDesignSection(DesignSection ds);

        /// <summary>
        /// Modifies a Wall
        /// </summary>
        /// <param name="wallId">Wall id</param>
        /// <param name="name">Wall name</param>
        /// <param name="x">Wall x coordinate</param>
        /// <param name="placement">Wall placement</param>
        /// <param name="exitCosine">Wall exit cosine</param>
        void ModifyWall(int wallId, string name, PhysicalLength x, WallPlacementEnum placement, PhysicalPure exitCosine);

        /// <summary>
        /// Gets wall extension
        /// </summary>
        /// <param name="wall">the wall</param>
        /// <returns>Wall extension</returns>
        Tuple<PhysicalLength, PhysicalLength> GetWallExtension(Wall wall);

        /// <summary>
        /// Gets intersection between two walls extensions
        /// </summary>
        /// <param name="firstWall">first wall</param>
        /// <param name="secondWall">second wall</param>
        /// <returns>Extension of intersection</returns>
        Tuple<PhysicalLength, PhysicalLength> GetWallsExtensionsIntersection(Wall firstWall, Wall secondWall);

        /// <summary>
        /// Checks if the wall can be disabled considering the geometry of the intersections with other walls
        /// </summary>
        /// <param name="wall">the wall</param>
        bool CanDisableWall(Wall wall);

        /// <summary>
        /// Disables a Wall
        /// </summary>
        /// <param name="wallToDisable">Wall</param>
        void DisableWall(Wall wallToDisable);

        /// <summary>
        /// Enables a Wall
        /// </summary>
        /// <param name="wallToEnable">Wall</param>
        void EnableWall(Wall wallToEnable);

        /// <summary>
        /// Reset the left wall position
        /// </summary>
        /// <param name="designSection">the design section</param>
        void ResetWallLeftPosition(DesignSection designSection);

        /// <summary>
        /// Add second wall
        /// </summary>
        /// <param name="designSection">the design section</param>
        void AddSecondWall(DesignSection designSection);

        /// <summary>
        /// Gets the excavation type (symmetric or not)
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <returns>The ProblemTypeEnum</returns>
        ProblemTypeEnum GetExcavationType(DesignSection designSection);

        /// <summary>
        /// Returns wall element containing the reinforcement cage
        /// </summary>
        /// <param name="cage">cage</param>
        BaseWallElement GetWallElementByReinforcementCage(ReinforcementCage cage);


        /// <summary>
        /// Returns wall section containing the reinforcement cage
        /// </summary>
        /// <param name="cage">cage</param>
        GeneralSection GetWallSectionByReinforcementCage(ReinforcementCage cage);

        /// <summary>
        /// Gets a reinforcement cage by reinforcement id
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Reinforcement cage</returns>
        ReinforcementCage GetReinforcementCageByReinforcementId(int id);

        /// <summary>
        /// Returns reinforcement cage from a wall element id
        /// </summary>
        ReinforcementCage GetReinforcementCageByWallElementId(int id);

        /// <summary>
        /// Gets a reinforcement cage by reinforcement id
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Reinforcement cage</returns>
        ReinforcementCage GetReinforcementCageByLongitudinaleReinforcementId(int id);

        /// <summary>
        /// Retuns the reinforcement cage containing a certain rebar
        /// </summary>
        /// <param name="id">Rebar id</param>
        /// <returns>Reinforcement Cage</returns>
        ReinforcementCage GetReinforcementCageByRebarId(int id);

        /// <summary>
        /// Returns the reinforcement cage containing a certain shear reinforcement
        /// </summary>
        /// <param name="id">Shear reinforcement id</param>
        ReinforcementCage GetReinforcementCageByShearReinforcementId(int id);         

        /// <summary>
        /// Gets a LongitudinalReinforcement by id
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Longitudinal reinforcement</returns>
        LongitudinalReinforcement GetLongitudinalReinforcementById(int id);

        /// <summary>
        /// Gets a LongitudinalReinforcement by contained rebar
        /// </summary>
        /// <param name="id">Rebar id</param>
        /// <returns>Longitudinal reinforcement</returns>
        LongitudinalReinforcement GetLongitudinalReinforcementByRebarId(int id);

        /// <summary>
        /// Gets a LongitudinalReinforcement by contained shear reinforcement
        /// </summary>
        /// <param name="id">Shear reinforcement id</param>
        /// <returns>Longitudinal reinforcement</returns>
        LongitudinalReinforcement GetLongitudinalReinforcementByShearId(int id);

        /// <summary>
        /// Gets a ShearReinforcement by id
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns>Shear reinforcement</returns>
        ShearReinforcement GetShearReinforcementById(int id);

        /// <summary>
        /// Modifies a LongitudinalReinforcement
        /// </summary>
        /// <param name="reinforcement">LongitudinalReinforcement</param>
        void ModifyLongitudinalReinforcement(LongitudinalReinforcement reinforcement);
        /// <summary>
        /// Underscore-prefixed counterpart of ModifyLongitudinalReinforcement with the same
        /// parameter. The contract does not say how the two differ, so check the implementation
        /// before picking one. ModifyLongitudinalReinforcement is the documented entry point.
        /// </summary>
        void _modifyLongitudinalReinforcement(LongitudinalReinforcement reinforcement);

        /// <summary>
        /// Modifies a ShearReinforcement
        /// </summary>
        /// <param name="reinforcement">ShearReinforcement</param>
        void ModifyShearReinforcement(ShearReinforcement reinforcement);
        /// <summary>
        /// Underscore-prefixed counterpart of ModifyShearReinforcement, taking the same
        /// ShearReinforcement. As with _modifyLongitudinalReinforcement, confirm in the
        /// implementation what the plain method adds before calling this one directly.
        /// </summary>
        void _modifyShearReinforcement(ShearReinforcement reinforcement);

        /// <summary>
        /// Modifies a LongitudinalReinforcement and one or more ShearReinforcement
        /// </summary>
        /// <param name="longitudinalReinforcement">Longitudinal Reinforcement</param>
        /// <param name="shearReinforcementList">Shear Reinforcement List</param>
        void ModifyLongitudinalAndShearReinforcement(LongitudinalReinforcement longitudinalReinforcement, List<ShearReinforcement> shearReinforcementList);

        /// <summary>
        /// Get a design section starting from a LongitudinaleReinforcementId
        /// </summary>
        /// <param name="id">Longitudunal reinforcement id</param>
        /// <returns>Design section</returns>
        DesignSection GetDesignSectionByLongitudinalReinforcementId(int id);

        /// <summary>
        /// Deletes a LongitudinalReinforcement
        /// </summary>
        void DeleteLongitudinalReinforcement(LongitudinalReinforcement reinforcement);

        /// <summary>
        /// Deletes a ShearReinforcement
        /// </summary>
        void DeleteShearReinforcement(ShearReinforcement reinforcement);

        /// <summary>
        /// Create default shear reinforcement
        /// </summary>
        ShearReinforcement CreateDefaultShearReinforcement(LongitudinalReinforcement longitudinalReinforcement);

        /// <summary>
        /// Add a shear reinforcement to a longitudinal reinforcement
        /// </summary>
        void AddShearToLongitudinalReinforcement(ShearReinforcement shearReinforcement, LongitudinalReinforcement longitudinalReinforcement);

        /// <summary>
        /// Create default rebar
        /// </summary>
        Rebar CreateDefaultLeftRebar(LongitudinalReinforcement reinforcement);

        /// <summary>
        /// Add a rebar to a longitudinal reinforcement
        /// </summary>
        void AddLeftRebarToLongitudinalReinforcement(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement);

        /// <summary>
        /// Remove a rebar to a longitudinale reinforcement
        /// </summary>
        void RemoveLeftRebarFromLongitudinalReinforcement(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement);

        /// <summary>
        /// Create default rebar
        /// </summary>
        Rebar CreateDefaultRightRebar(LongitudinalReinforcement reinforcement);

        /// <summary>
        /// Add a rebar to a longitudinale reinforcement
        /// </summary>
        void AddRightRebarToLongitudinalReinforcement(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement);

        /// <summary>
        /// remove a rebar to a longitudinale reinforcement
        /// </summary>
        void RemoveRightRebarFromLongitudinalReinforcement(Rebar rebar, LongitudinalReinforcement longitudinalReinforcement);

        /// <summary>
        /// Returns a RebarDiameter that the implementation treats as equivalent to the given one,
        /// such as one matching an entry from the loaded rebar diameter catalogs. The matching rule
        /// is defined there.
        /// </summary>
        RebarDiameter FindEquivalentRebarDiameter(RebarDiameter rebarDiameter);

        /// <summary>
        /// Creates a new stage for a design section
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <returns>The stage</returns>
        Stage CreateNewStage(DesignSection designSection);

        /// <summary>
        /// Creates a new stage for a design section by index
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <param name="index">the index</param>
        /// <returns>The stage</returns>
        Stage CreateNewStage(DesignSection designSection, int index);

        /// <summary>
        /// Gets a stage by id
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>the Stage</returns>
        Stage GetStageById(int id);

        /// <summary>
        /// Gets the list of stages belonging to a Stratigraphy
        /// </summary>
        /// <param name="stratigraphy">The stratigraphy</param>
        /// <returns>List of stages</returns>
        List<Stage> GetStageByStratigraphy(Stratigraphy stratigraphy);

        /// <summary>
        /// Gets a stage by TopLinePart id
        /// </summary>
        /// <param name="id">the TopLinePart id</param>
        /// <returns>the Stage</returns>
        Stage GetStageByTopLinePartId(int id);

        /// <summary>
        /// Gets a stage by WaterLinePart id
        /// </summary>
        /// <param name="id">the WaterLinePart id</param>
        /// <returns>the Stage</returns>
        Stage GetStageByWaterLinePartId(int id);

        /// <summary>
        /// Gets the stage by its water ID
        /// </summary>
        /// <param name="id">The water-ID</param>
        /// <returns>FOund stage or NULL</returns>
        Stage GetStageByWaterId(int id);

        /// <summary>
        /// Adds a stage to a design section
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <param name="designSection">the design section</param>
        void AddStageToDesignSection(Stage stage, DesignSection designSection);

        /// <summary>
        /// Adds a stage to a design section by index
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <param name="designSection">the design section</param>
        /// <param name="index">the index</param>
        void AddStageToDesignSection(Stage stage, DesignSection designSection, int index);

        /// <summary>
        /// Modifies the properties of a stage
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <param name="name">the name</param>
        /// <param name="subincrements">the subincrements</param>
        void ModifyPropertiesOfStage(Stage stage, String name, int subincrements); 

        /// <summary>
        /// Renames a stage
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <param name="name">the new name</param>
        void RenameStage(Stage stage, String name);

        /// <summary>
        /// Renames more stages
        /// </summary>
        /// <param name="namesByStages">the new names by stage</param>
        void RenameStages(Dictionary<Stage, String> namesByStages);

        /// <summary>
        /// Deletes a stage
        /// </summary>
        /// <param name="stage">the stage</param>
        void DeleteStage(Stage stage);

        /// <summary>
        /// Checks if the stage name has changed
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <param name="newName">the new name</param>
        bool CheckStageNameChange(Stage stage, string newName);

        /// <summary>
        /// Removes the soil layers starting from stage
        /// </summary>
        /// <param name="stage">the stage</param>
        void CutLayers(Stage stage);



        /// <summary>
        /// Restores data models dependent on stage that were altered by newstage operation
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <param name="wallStageDependentDataLeftList">Data</param>
        /// <param name="wallElementStageDependentDataList">Data</param>
        /// <param name="tieBackStageDependentDataList">Data</param>
        /// <param name="geogridStageDependentDataList">Data</param>
        /// <param name="geopileStageDependentDataList">Data</param>
        /// <param name="strutStageDependentDataList">Data</param>
        /// <param name="rakerStageDependentDataList">Data</param>
        /// <param name="slabStageDependentDataList">Data</param>
        /// <param name="walerStageDependentDataList">Data</param>
        /// <param name="fixedSupportStageDependentDataList">Data</param>
        /// <param name="springStageDependentDataList">Data</param>
        /// <param name="anularRingStageDependentDataList">Data</param>
        /// <param name="PrescribedConditionStageDependentDataList">Data</param>
        /// <param name="surfaceSurchargeStageDependentDataList">Data</param>
        /// <param name="surfaceLineLoadStageDependentDataList">Data</param>
        /// <param name="wallSurchargeStageDependentDataList">Data</param>
        /// <param name="WallLineLoadStageDependentDataList">Data</param>
        /// <param name="materialStageDependentDataList">Data</param>
        /// <param name="slopeStageDependentDataList">Data</param>
        /// <param name="analysisPropertyStageDependentData">Data</param>
        /// <param name="soilLayerStageDependentDataList">Data</param>
        void RestoreDependentData(
            Stage stage,
            Dictionary<Wall, WallStageDependentData> wallStageDependentDataLeftList,
            Dictionary<WallElement, WallElementStageDependentData> wallElementStageDependentDataList,
            Dictionary<TieBack, TieBackStageDependentData> tieBackStageDependentDataList,
            Dictionary<Geogrid, GeogridStageDependentData> geogridStageDependentDataList,
            Dictionary<Geopile, GeopileStageDependentData> geopileStageDependentDataList,
            Dictionary<Strut, StrutStageDependentData> strutStageDependentDataList,
            Dictionary<Raker, RakerStageDependentData> rakerStageDependentDataList,
            Dictionary<Slab, SlabStageDependentData> slabStageDependentDataList,
            Dictionary<Waler, WalerStageDependentData> walerStageDependentDataList,
            Dictionary<FixedSupport, FixedSupportStageDependentData> fixedSupportStageDependentDataList,
            Dictionary<Spring, SpringStageDependentData> springStageDependentDataList,
             Dictionary<AnnularRing, AnnularRingStageDependentData> anularRingStageDependentDataList,
             Dictionary<PrescribedCondition, PrescribedConditionStageDependentData> PrescribedConditionStageDependentDataList,
             Dictionary<SurfaceSurcharge, SurfaceSurchargeStageDependentData> surfaceSurchargeStageDependentDataList,
             Dictionary<SurfaceLineLoad, SurfaceLineLoadStageDependentData> surfaceLineLoadStageDependentDataList,
             Dictionary<WallSurcharge, WallSurchargeStageDependentData> wallSurchargeStageDependentDataList,
             Dictionary<WallLineLoad, WallLineLoadStageDependentData> WallLineLoadStageDependentDataList,
            Dictionary<BaseMaterial, MaterialStageDependentData> materialStageDependentDataList,
            Dictionary<AnalysisSoilLayer, SlopeStageDependentData> slopeStageDependentDataList,
            AnalysisPropertyStageDependentData analysisPropertyStageDependentData,
            List<SoilLayerStageDependentData> soilLayerStageDependentDataList
        );

        /// <summary>
        /// Gets a Soil by id
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>the soil</returns>
        Soil GetSoilById(int id);

        /// <summary>
        /// Gets the soil list
        /// </summary>
        /// <returns>list of soil</returns>
        List<Soil> GetSoils();

        /// <summary>
        /// Sets the soil list
        /// </summary>
        /// <param name="soilList">The soil list</param>
        void SetSoils(List<Soil> soilList);

        /// <summary>
        /// Loads the default soils catalog
        /// </summary>
        void ReadSoilsCatalogueFile();

        /// <summary>
        /// Load a private soils catalog
        /// </summary>
        /// <param name="fileName">The name</param>
        /// <returns>The soils read</returns>
        List<Soil> ReadPrivateSoilsCatalogueFile(string fileName);

        /// <summary>
        /// Returns the soils read from the named file, like ReadPrivateSoilsCatalogueFile, which
        /// has the same signature. Whether the result also changes the project's soil list is up to
        /// the implementation.
        /// </summary>
        List<Soil> ReadSoilListfromFile(string fileName);  
        /// <summary>
        /// Add the private soils catalog
        /// </summary>
        void AddSoilsCatalogueFile();

        /// <summary>
        /// Saves the soils catalog
        /// </summary>
        void WriteSoilsCatalogueFile();

        /// <summary>
        /// Saves the soils catalog
        /// </summary>
        void WriteSoilsCatalogueFile(string fname, List<Soil> soils = null);

        /// <summary>
        /// Looks up a layer using two ids: the stratigraphy id first, then the soil layer id within
        /// it. Swapping the arguments compiles without error because both are int.
        /// </summary>
        SoilLayer GetSoilLayer(int stratigrafyId, int soilLayerId);


        /// <summary>
        /// Change all clay behaviors
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <param name="behavior">The behavior</param>
        void ChangeAllClayBehaviors(Stage stage, SoilClayBehaviourEnum behavior);

        /// <summary>
        /// Restore all soil layer clay behavior to default
        /// </summary>
        /// <param name="stage">The stage</param>
        /// <param name="dependentData">Dependent data</param>
        void ResetAllClayBehaviors(Stage stage, List<SoilLayerStageDependentData> dependentData);

        /// <summary>
        /// Arrange soil layer by x value
        /// </summary>
        List<PointXZ> RearrangePointList(SoilLayer soilLayer);

        /// <summary>
        /// Add point to soil layer
        /// </summary>
        void AddPointToLayer(SoilLayer soilLayer, PointXZ point);

        /// <summary>
        /// Remove point from soil layer
        /// </summary>
        void RemovePointFromLayer(SoilLayer soilLayer, PointXZ point);

        /// <summary>
        /// Modifies a point of soil layer
        /// </summary>
        void ModifySoilLayerPoint(SoilLayer soilLayer, int index, PointXZ point);

        /// <summary>
        /// Create the default stratigraphies of the whole project
        /// </summary>
        /// <param name="wdata">Wizard's Information transfered</param>
        void CreateDefaultStratigraphies(SlopeStabWizardData wdata = null);

        /// <summary>
        /// Gets the stratigraphy list
        /// </summary>
        /// <returns>list of stratigraphy</returns>
        List<Stratigraphy> GetStratigraphies();

        /// <summary>
        /// Sets the stratigraphy list
        /// </summary>
        /// <param name="stratigraphyList">The stratigraphy list</param>
        void SetStratigraphies(List<Stratigraphy> stratigraphyList);

        /// <summary>
        /// Gets the Stratigraphy by soil layer of the whole project
        /// </summary>
        /// <param name="soilLayer">the soil layer</param>
        /// <returns>the stratigraphy</returns>
        Stratigraphy GetStratigraphyBySoilLayer(SoilLayer soilLayer);

        /// <summary>
        /// Gets the stratigraphy by id of the whole project
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>the stratigraphy</returns>
        Stratigraphy GetStratigraphyById(int id);

        /// <summary>
        /// Adds the soil layerto the stratigraphy of the whole project
        /// </summary>
        /// <param name="stratigraphy">the stratigraphy</param>
        /// <param name="soilLayer">the soil layer</param>
        void AddSoilLayer(Stratigraphy stratigraphy, SoilLayer soilLayer);

        /// <summary>
        /// Removes the soil layer of the whole project
        /// </summary>
        /// <param name="soilLayer">the soil layer</param>
        void RemoveSoilLayer(SoilLayer soilLayer);

        /// <summary>
        /// Creates a Complex Stratigraphy By Horizdontal
        /// </summary>
        /// <param name="stratigraphy">The  Soil Layer Horizonal projection</param>
        /// <param name="stage">Stage to look for the vertical layer</param>
        /// <param name="soilLayer">The Soil Layer Horizonal projection</param>
        /// <param name="create">Flag to distinguish horizonal from Vertical</param>
        /// <param name="oldSoilLayerList">Old (before we removed the vertical layer) List </param>
        void CreateComplexStratigraphyByHorizontal(Stratigraphy stratigraphy, Stage stage, SoilLayer soilLayer, bool create, List<SoilLayer> oldSoilLayerList);

        /// <summary>
        /// Gets the list of SteelMaterial
        /// </summary>
        List<SteelMaterial> GetSteelMaterials();
  
        /// <summary>
        /// Gets the list of ConcreteMaterial
        /// </summary>
        List<ConcreteMaterial> GetConcreteMaterials();

        /// <summary>
        /// Gets the list of SteelRebarMaterial
        /// </summary>
        List<SteelRebarMaterial> GetSteelRebarMaterials();

        /// <summary>
        /// Gets the list of WoodMaterial
        /// </summary>
        List<WoodMaterial> GetWoodMaterials();

        /// <summary>
        /// Gets the list of UserMaterial
        /// </summary>
        List<UserMaterial> GetUserMaterials();

        /// <summary>
        /// Sets the list of SteelMaterial
        /// </summary>
        void SetSteelMaterials(List<SteelMaterial> steelMaterials);
  
        /// <summary>
        ///  Sets the list of ConcreteMaterial
        /// </summary>
        void SetConcreteMaterials(List<ConcreteMaterial> concreteMaterials);

        /// <summary>
        ///  Sets the list of SteelRebarMaterial
        /// </summary>
        void SetSteelRebarMaterials(List<SteelRebarMaterial> steelRebarMaterials);

        /// <summary>
        /// Sets the list of WoodMaterial
        /// </summary>
        void SetWoodMaterials(List<WoodMaterial> woodMaterials);

        /// <summary>
        /// Sets the list of UserMaterial
        /// </summary>
        void SetUserMaterials(List<UserMaterial> userMaterials);

        /// <summary>
        /// Gets a SteelMaterial
        /// </summary>
        SteelMaterial GetSteelMaterialById(int id);
  
        /// <summary>
        /// Gets a ConcreteMaterial
        /// </summary>
        ConcreteMaterial GetConcreteMaterialById(int id);

        /// <summary>
        /// Gets a SteelRebarMaterial
        /// </summary>
        SteelRebarMaterial GetSteelRebarMaterialById(int id);

        /// <summary>
        /// Gets a WoodMaterial
        /// </summary>
        WoodMaterial GetWoodMaterialById(int id);


        /// <summary>
        /// Gets a UserMaterial
        /// </summary>
        UserMaterial GetUserMaterialById(int id);
  
        /// <summary>
        /// Gets the default concrete material
        /// </summary>
        ConcreteMaterial GetDefaultConcreteMaterial();

        /// <summary>
        /// Gets the default reinforcement steel
        /// </summary>
        SteelRebarMaterial GetDefaultSteelRebarMaterial();

        /// <summary>
        /// Steel counterpart of GetDefaultConcreteMaterial and GetDefaultSteelRebarMaterial.
        /// </summary>
        SteelMaterial GetDefaultSteelMaterial();

        /// <summary>
        /// Reads the favorites file
        /// </summary>
        void ReadMaterialsFavoritesFile();

        /// <summary>
        /// Adds materials from a favorites file
        /// </summary>
        void AddMaterialsFavoritesFile();

        /// <summary>
        /// Writes the favorites file
        /// </summary>
        void WriteMaterialsFavoritesFile();

        /// <summary>
        /// Reads the rebar diameter cocatalogs
        /// </summary>
        void ReadRebarDiameterCatalogs();

        /// <summary>
        /// Strand counterpart of ReadRebarDiameterCatalogs. It is meant to run before
        /// GetStrandDiametersList if that list is to reflect the catalog.
        /// </summary>
        void ReadStrandDiameterCatalog();

        /// <summary>
        /// Returns the strand diameters held by the service, filled by ReadStrandDiameterCatalog.
        /// </summary>
        List<StrandDiameter> GetStrandDiametersList();

        /// <summary>
        /// Gets the rebar list
        /// </summary>
        /// <returns>list of rebar</returns>
        List<RebarDiameter> GetRebarDiametersList();

        /// <summary>
        /// Writes the rebar diameter catalogs properties file
        /// </summary>
        void WriteRebarDiameterCatalogs();

        /// <summary>
        /// Gets design section by water line part id
        /// </summary>
        /// <param name="waterLinePartId">the water line part id</param>
        /// <returns>the design section</returns>
        DesignSection GetDesignSectionByWaterLinePartId(int waterLinePartId);

        /// <summary>
        /// Modifies a waterLinePart
        /// </summary>
        /// <param name="waterLinePart">the waterLinePart</param>
        void ModifyWaterLinePart(WaterLinePart waterLinePart);

        /// <summary>
        /// Gets a water line part by id
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>the water line part</returns>
        WaterLinePart GetWaterLinePart(int id);

        /// <summary>
        /// Adds the point to the water line
        /// </summary>
        /// <param name="water">the water</param>
        /// <param name="point">the point</param>
        void AddPointToWaterLine(Water water, PointXZ point);

        /// <summary>
        /// Removes the point from the water line
        /// </summary>
        /// <param name="water">the water</param>
        /// <param name="point">the point</param>
        void RemovePointFromWaterLine(Water water, PointXZ point);

        /// <summary>
        /// Recalculate WaterLine after moving wall/walls
        /// </summary>
        /// <param name="wall">the movement wall</param>
        void RecalculateWaterLineAfterWallOperation(Wall wall);

        /// <summary>
        /// Create the points between points of the water line part
        /// </summary>
        /// <param name="waterLinePart">the water line part</param>
        List<PointXZ> CreatePointForWaterLinePart(WaterLinePart waterLinePart);

        /// <summary>
        /// Water line counterpart of GetExcavationStep. It returns a PhysicalLength, so the value
        /// carries its own unit instead of a bare double.
        /// </summary>
        PhysicalLength GetWaterlineStep();

        /// <summary>
        /// Gets a top line part by id
        /// </summary>
        /// <param name="id">the id</param>
        /// <returns>the top line part</returns>
        TopLinePart GetTopLinePart(int id);

        /// <summary>
        /// Find the intersection of the topline 
        /// </summary>
        PointXZ FindIntersection(List<PointXZ> allPoints, double x);

        /// <summary>
        /// Modifies a topLinePart
        /// </summary>
        /// <param name="topLinePart">the topLinePart</param>
        void ModifyTopLinePart(TopLinePart topLinePart);

        /// <summary>
        /// Modifies a topLinePart point
        /// </summary>
        /// <param name="topLinePart">the top line part</param>
        /// <param name="index">the index</param>
        /// <param name="topLinePoint">the point</param>
        void ModifyTopLinePoint(TopLinePart topLinePart, int index, PointXZ topLinePoint);

        /// <summary>
        /// Gets design section by topline part id
        /// </summary>
        /// <param name="topLinePartId">the top line part id</param>
        /// <returns>the design section</returns>
        DesignSection GetDesignSectionByTopLinePartId(int topLinePartId);

        /// <summary>
        /// Adds the point to the top line
        /// </summary>
        /// <param name="topLinePart">the top line part</param>
        /// <param name="pointXZ">the point</param>
        void AddPointToTopLinePart(TopLinePart topLinePart, PointXZ pointXZ, bool force = false);

        /// <summary>
        /// Removes the point from the top line
        /// </summary>
        /// <param name="topLinePart">the top line part</param>
        /// <param name="pointXZ">the point</param>
        void RemovePointFromTopLinePart(TopLinePart topLinePart, PointXZ pointXZ);

        /// <summary>
        /// Cut Top line for PXFconverter
        /// </summary>
        /// <param name="stage">Stage</param>
        void CutTopLine(Stage stage, PhysicalLength minX, PhysicalLength maxX, PhysicalLength minZ, PhysicalLength maxZ);

        /// <summary>
        /// Recalculate TopLine after moving wall/walls
        /// </summary>
        /// <param name="wall">the movement wall</param>
        void RecalculateTopLineAfterWallOperation(Wall wall);

        /// <summary>
        /// Recalculate TopLine after moving wall/walls
        /// </summary>
        /// <param name="designSection">The designSection containing the wall that has moved</param>
        /// <param name="wallLeft">the left wall</param>
        /// <param name="wallRight">the right wall</param>
        /// <param name="topLine">the top line</param>
        void RecalculateTopLineAfterWallOperation(DesignSection designSection, Wall wallLeft, Wall wallRight, TopLine topLine);

        /// <summary>
        /// Gets excavation step
        /// </summary>
        /// <returns>Excavation step</returns>
        PhysicalLength GetExcavationStep();

        /// <summary>
        /// Gets significant point for analysis
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>Significant points</returns>
        List<PointXZ> GetSignificantPoints(Stage stage);

        /// <summary>
        /// Modifies seismic options
        /// </summary>
        /// <param name="designSection">Design section</param>
        /// <param name="seismicOptions">Seismic options</param>
        void ModifySeismicOptions(DesignSection designSection, SeismicOptions seismicOptions);

        /// <summary>
        /// Loads the current version number
        /// </summary>
        String LoadVersionNumber();

        /// <summary>
        /// Saved the current version number
        /// </summary>
        /// <param name="version">the version</param>
        void SaveVersionNumber(string version);

        /// <summary>
        /// Updates (5.02.12) the soil DBKey
        /// </summary>
        /// <param name="fileName">the filename or the revision number</param>
        void UpdateSoilDBKey(string fileName);

        /// <summary>
        /// Updates (5.02.12) the material DBKey
        /// </summary>
        /// <param name="fileName">the filename or the revision number</param>
        void UpdateMaterialDBKey(string fileName);

        /// <summary>
        /// Udpates (5.02.12) the useet DBKey
        /// </summary>
        /// <param name="fileName">The filename or the revision number</param>
        void UpdateUsheetDBKey(string fileName);

        /// <summary>
        /// Gets DBKey
        /// </summary>
        /// <returns>The soil, material or usheet DBkey</returns>
        string GetSoilDBKey();
        /// <summary>
        /// Material counterpart of GetSoilDBKey. It pairs with UpdateMaterialDBKey.
        /// </summary>
        string GetMaterialDBKey();
        /// <summary>
        /// U-sheet counterpart of GetSoilDBKey. It pairs with UpdateUsheetDBKey.
        /// </summary>
        string GetUsheetDBKey();

        /// <summary>
        /// Save results
        /// </summary>
        /// <param name="folder">the parent folder</param>
        void SaveResults(String folder);

        /// <summary>
        /// Load results
        /// </summary>
        /// <param name="folder">the parent folder</param>
        void LoadResults(String folder);
        /// <summary>
        /// Takes only the results flag, unlike SaveProject, which also takes a file name. The
        /// target file must therefore come from state the service already holds, such as the loaded
        /// project.
        /// </summary>
        void SaveProcedure(bool saveResults);
        
    }
}
/** @}*/
