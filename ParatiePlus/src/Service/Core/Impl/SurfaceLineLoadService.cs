using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl;

/// <summary>
/// Manages surface line loads per design section and their per-stage data. Loads are located by Id
/// through the current project's sections.
/// </summary>
public class SurfaceLineLoadService : ISurfaceLineLoadService
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(SurfaceLineLoadService));

    public void AddSurfaceLineLoad(SurfaceLineLoad surfaceLineLoad, DesignSection designSection)
    {
        logger.Debug("AddSurfaceLineLoad(" + surfaceLineLoad + ") to DesignSection (" + designSection.Name + ")");
        designSection.SurfaceLineLoadList.Add(surfaceLineLoad);
        //triggers observers of DesignSection
        logger.Debug("EVENT SND - SurfaceLineLoad Event - ADD");
        WeakReferenceMessenger.Default.Send<Event<SurfaceLineLoad>>(new(EventType.ADD, surfaceLineLoad));
    }

    public SurfaceLineLoad GetSurfaceLineLoadById(int id)
    {
        //gets all DesignSections in current Project
        List<DesignSection> designSectionList = ServiceLocator.MainModelService.GetProject().DesignSectionList;

        foreach (DesignSection designSection in designSectionList)
        {
            //for any Design section loops through the list of its SurfaceLineLoads
            foreach (SurfaceLineLoad surfaceLineLoad in designSection.SurfaceLineLoadList)
            {
                //if SurfaceLineLoad has the specified id returns SurfaceLineLoad object
                if (surfaceLineLoad.Id == id) return surfaceLineLoad;
            }
        }
        return null;
    }

    public List<SurfaceLineLoad> GetAllSurfaceLineLoadsInProject()
    {
        List<SurfaceLineLoad> surfaceLineLoadList = new();

        //gets all DesignSections in current Project
        List<DesignSection> designSectionList = ServiceLocator.MainModelService.GetProject().DesignSectionList;

        foreach (DesignSection designSection in designSectionList)
        {
            foreach (SurfaceLineLoad surfaceLineLoad in designSection.SurfaceLineLoadList)
            {
                // The global ignoreVisibility flag skips this filter. Otherwise IsVisible must
                // have a value, because the cast to bool fails on null.
                if (BaseModelObject.ignoreVisibility || (bool)surfaceLineLoad.IsVisible)
                {
                    surfaceLineLoadList.Add(surfaceLineLoad);
                }
            }
        }
        return surfaceLineLoadList;
    }

    public List<SurfaceLineLoad> GetAllSurfaceLineLoadsByStage(Stage stage)
    {
        List<SurfaceLineLoad> surfaceLineLoadList = new();

        if(stage != null && stage.Parent != null)
        {
            foreach (SurfaceLineLoad surfaceLineLoad in stage.Parent.SurfaceLineLoadList)
            {
                // Only loads of the stage's own design section are returned. A null stage or
                // parent gives an empty list.
                if (BaseModelObject.ignoreVisibility || (bool)surfaceLineLoad.IsVisible)
                {
                    surfaceLineLoadList.Add(surfaceLineLoad);
                }
            }
        }
        return surfaceLineLoadList;
    }

    public SurfaceLineLoad CreateDefaultSurfaceLineLoad()
    {
        ParatiePlusModel.Model.ModelObject.Project project = ServiceLocator.MainModelService.GetProject();
        // The new load is not added to any section and no event is sent. X defaults to -10 SI
        // length units, and Px and Py to 1 SI force unit, each converted to project units.
        return new SurfaceLineLoad(GuidGenerator.GenerateNewGuid())
        {
            IsLoadPermanent = false,
            X = new PhysicalLength(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalLength(-10), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value),
            Name = "SurfaceLineLoad",
            Px = new(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalForce(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value),
            Py = new(ParatiePlusModel.Model.UomSystem.Convert(new PhysicalForce(1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value)
        };
    }

    public void ModifySurfaceLineLoad(SurfaceLineLoad surfaceLineLoad)
    {
        //gets actual ParatiePlusModel project
        ParatiePlusModel.Model.ModelObject.Project project = ServiceLocator.MainModelService.GetProject();
        if (project != null && project.DesignSectionList != null)
        {
            // get DesignSection thorugh SurfaceLineLoad
            DesignSection designSection = GetDesignSectionBySurfaceLineLoad(surfaceLineLoad);
            // If no section holds a load with this Id, nothing is replaced and no event is sent.
            if (designSection != null)
            {
                //gets the list of SurfaceLineLoads of designSection and loops through it
                for (int i = 0; i < designSection.SurfaceLineLoadList.Count; i++)
                {
                    //found the SurfaceLineLoad with the same id
                    if (designSection.SurfaceLineLoadList[i].Id == surfaceLineLoad.Id)
                    {
                        //replaces surfaceLineLoad in current Designsection's ParatiePlusModel SurfaceLineLoadList
                        designSection.SurfaceLineLoadList[i] = surfaceLineLoad;
                    }
                }
                //triggers observers of DesignSection
                logger.Debug("EVENT SND - SurfaceLineLoad Event - MODIFY");
                WeakReferenceMessenger.Default.Send<Event<SurfaceLineLoad>>(new(EventType.MODIFY, surfaceLineLoad));
            }
        }
    }

    public void DeleteSurfaceLineLoad(SurfaceLineLoad surfaceLineLoad)
    {
        logger.Debug("DeleteSurfaceLineLoad(" + surfaceLineLoad + ")");
        // get DesignSection thorugh SurfaceLineLoad
        DesignSection designSection = GetDesignSectionBySurfaceLineLoad(surfaceLineLoad);

        //found the DeisgnSection containing the surface line load
        if (designSection != null)
        {
            //from the DesignSection's ParatiePlusModel removes the surfaceLineLoad
            designSection.SurfaceLineLoadList.Remove(surfaceLineLoad);
            //triggers observers of DesignSection
            logger.Debug("EVENT SND - SurfaceLineLoad Event - DELETE");
            WeakReferenceMessenger.Default.Send<Event<SurfaceLineLoad>>(new(EventType.DELETE, surfaceLineLoad));
        }
    }

    public void ModifySurfaceLineLoadStageDependentData(SurfaceLineLoad surfaceLineLoad, Dictionary<Stage, SurfaceLineLoadStageDependentData> data)
    {
        // get DesignSection through SurfaceLineLoad
        DesignSection designSection = GetDesignSectionBySurfaceLineLoad(surfaceLineLoad);
        // Only existing entries are replaced. The dictionary is keyed by the load object itself,
        // so a different instance with the same Id is not found here.
        if (designSection != null && designSection.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad))
        {
            designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad] = data;
            //triggers observers of DesignSection
            logger.Debug("EVENT SND - SurfaceLineLoad Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<SurfaceLineLoad>>(new(EventType.MODIFY, surfaceLineLoad));
        }
    }
    public void CreateSurfaceLineLoadStageDependentData(Stage stage, SurfaceLineLoad surfaceLineLoad)
    {
        // The stage is used only to find its design section. The data covers every stage of that
        // section.
        DesignSection designSection = stage.Parent;
        //if dictionary doesn't contain a key then is added to the dictionary
        if (!designSection.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad))
        {
            designSection.StageSurfaceLineLoadDependentDataDictionary.Add(surfaceLineLoad, new Dictionary<Stage, SurfaceLineLoadStageDependentData>());
        }
        else
        {
            // Existing per-stage data for this load is discarded and rebuilt empty.
            designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad] = new Dictionary<Stage, SurfaceLineLoadStageDependentData>();
        }

        //adds dictionary stages to the surface line load
        foreach (Stage newStage in designSection.StageList)
        {
            // The same stage appearing twice in StageList would make this Add throw. No event is
            // sent after the rebuild.
            designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].Add(newStage, new SurfaceLineLoadStageDependentData());
        }
    }
    /// <summary>
    /// This must run while the load is still in its section's SurfaceLineLoadList. The section is
    /// found through that list, and a null section would throw on the next line.
    /// </summary>
    public void DeleteSurfaceLineLoadStageDependentData(SurfaceLineLoad surfaceLineLoad)
    {
        // get DesignSection through SurfaceLineLoad
        DesignSection designSection = GetDesignSectionBySurfaceLineLoad(surfaceLineLoad);
        //removes dictionary stages from surfacelineload
        designSection.StageSurfaceLineLoadDependentDataDictionary.Remove(surfaceLineLoad);
    }

    #region GetDesignSectionBy...

    /// <summary>
    /// Gets the DesignSection by surface line load id
    /// </summary>
    /// <param name="surfaceLineLoad">Surface line load</param>
    /// <returns>DesignSection parent of surface line load</returns>
    public DesignSection GetDesignSectionBySurfaceLineLoad(SurfaceLineLoad surfaceLineLoad)
    {
        //gets all DesignSections in current Project
        List<DesignSection> designSectionList = ServiceLocator.MainModelService.GetProject().DesignSectionList;

        // Matching is by Id, not by reference, and the first section containing the Id is
        // returned.
        foreach (DesignSection designSection in designSectionList)
        {
            //for any Design section loops through the list of its SurfaceLineLoads
            foreach (SurfaceLineLoad surfaceLineLoadInList in designSection.SurfaceLineLoadList)
            {
                //if SurfaceLineLoad has the specified id returns DesignSection parent
                if (surfaceLineLoad.Id == surfaceLineLoadInList.Id) return designSection;
            }
        }
        return null;
    }

    #endregion
}
