/*
 * Declares the contract for managing Building3D objects in a project: attaching them to a design
 * section, looking them up across the project or by stage, editing them, and keeping their
 * stage-dependent data. Per-stage data can be created one stage at a time, changed for several
 * stages at once, and deleted for a building as a whole.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core;

public interface IBuilding3DService
{
    void AddBuilding3D(Building3D building3D, DesignSection designSection);
    void DeleteBuilding3D(Building3D building3D);
    Building3D GetBuilding3DById(int id);
    List<Building3D> GetAllBuildings3DInProject();
    List<Building3D> GetAllBuildings3DByStage(Stage stage);
    Building3D CreateDefaultBuilding3D();
    DesignSection GetDesignSectionByBuilding3D(Building3D building3D);
    void ModifyBuilding3D(Building3D building3D);
    /// <summary>
    /// The dictionary is keyed by Stage, so one call can carry data for several stages at once.
    /// </summary>
    void ModifyBuilding3DStageDependentData(Building3D building3D, Dictionary<Stage, Building3DStageDependentData> data);
    void CreateBuilding3DStageDependentData(Stage stage, Building3D building3D);
    /// <summary>
    /// Takes only the building, with no stage, unlike creation, which takes a single stage.
    /// </summary>
    void DeleteBuilding3DStageDependentData(Building3D building3D);
}
