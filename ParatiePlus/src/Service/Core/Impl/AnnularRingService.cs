using System.Collections.Generic;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommunityToolkit.Mvvm.Messaging;
using log4net;

namespace ParatiePlus.Service.Core.Impl;


/// <summary>
/// Service class for managing annular rings.
/// </summary>
public class AnnularRingService : IAnnularRingService
{
    private static readonly ILog logger = log4net.LogManager.GetLogger(typeof(AnnularRingService));

    /// <summary>
    /// Adds an annular ring to the main model and sends an event to indicate that.
    /// </summary>
    /// <param name="AnnularRing">The Annular ring to be added.</param>
    public void AddAnnularRing(AnnularRing AnnularRing)
    {
        // Retrieve the wall related to the specified annular ring
        Wall w = AnnularRing.Wall;

        // Retrieve the design section associated with the annular ring
        DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(w.Id);

        // Add the annular ring to the design section
        logger.Debug("AddAnnularRing(" + AnnularRing + ") to DesignSection (" + ds.Name + ")");
        // The ring is stored in the design section that owns its wall, not necessarily the current
        // one; a ring with no wall, or a wall with no design section, fails here before anything
        // is added.
        ds.StructuralElementList.Add(AnnularRing);

        // Set the current selection to the newly added annular ring
        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(AnnularRing);

        // Send a message to indicate that a new annular ring has been added
        logger.Debug("EVENT SND - AnnularRing Event - ADD");
        // Listeners get the event only after the ring is in the list and selected, so handlers can
        // look it up by id and find it selected.
        WeakReferenceMessenger.Default.Send(new Event<AnnularRing>(EventType.ADD, AnnularRing));
    }

    /// <summary>
    /// Retrieves an annular ring by its unique identifier.
    /// </summary>
    /// <param name="id">The unique identifier of the annular ring to retrieve.</param>
    /// <returns>The annular ring with the specified identifier, or null if not found.</returns>
    public AnnularRing GetAnnularRingById(int id)
    {

        foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
        {
            foreach (BaseStructuralElement b in ds.StructuralElementList)
            {
                // Ids are compared only among annular rings, so another element type sharing the
                // id is skipped; the first match across all sections wins.
                if (b is AnnularRing && b.Id == id)
                {
                    return b as AnnularRing;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Retrieves all the enabled annular rings within the project.
    /// </summary>
    /// <returns>A list containing all the annular ring elements.</returns>
    public List<AnnularRing> GetAllAnnularRingsInProject()
    {
        List<AnnularRing> list = new List<AnnularRing>();

        // Iterate over each design section in the current project
        foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
        {
            // Filter and add enabled annular rings from the current design section to the result list
            foreach (BaseStructuralElement b in ds.StructuralElementList)
            {
                // Rings on disabled walls are left out, so this list can be shorter than the rings
                // actually stored in the project.
                if (b is AnnularRing && b.Wall.IsEnabled)
                {
                    list.Add(b as AnnularRing);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Proposes a unique name for an annular ring within a specific design section.
    /// </summary>
    /// <param name="ds">The design section containing the annular ring.</param>
    /// <param name="e">An optional existing annular ring to base the proposed name on.</param>
    /// <returns>A proposed name for the annular ring.</returns>
    private string ProposeName(DesignSection ds, AnnularRing e = null)
    {
        string name;
        if (e != null)
        {
            name = e.Name;
        }
        else
        {
            name = "AnnularRing";
        }

        List<AnnularRing> list = new List<AnnularRing>();
        foreach (DesignSection ds1 in ServiceLocator.MainModelService.GetProject().DesignSectionList)
        {
            // Only the given section is searched, so the same name may still exist in another
            // design section.
            if (ds1 == ds)
            {
                foreach (BaseStructuralElement b in ds1.StructuralElementList)
                {
                    // Filtra gli annular ring per stato abilitato
                    if (b is AnnularRing && b.Wall.IsEnabled)
                    {
                        list.Add(b as AnnularRing);
                    }
                }
            }
        }
        bool flag;
        // Suffixes stack until no clash remains: with "AnnularRing" and "AnnularRing_New" present,
        // the result is "AnnularRing_New_New". The loop restarts after each change because a new
        // suffix can clash with a ring already checked.
        do
        {
            flag = false;
            foreach (AnnularRing p1 in list)
            {
                if (name == p1.Name)
                {
                    name += "_New";
                    flag = true;
                    break;
                }
            }
        } while (flag);
        return name;
    }

    /// <summary>
    /// Creates a new Annular Ring with default values.
    /// </summary>
    /// <param name="wall">The wall the Annular Ring belongs to.</param>
    public AnnularRing CreateDefaultAnnularRing(Wall wall)
    {
        Project p = ServiceLocator.MainModelService.GetProject();
        var wallExtension = ServiceLocator.MainModelService.GetWallExtension(wall);
        AnnularRing annularRing = new AnnularRing(GuidGenerator.GenerateNewGuid());

        // Set attributes
        annularRing.Z = new PhysicalLength(wallExtension.Item2.Value - (wallExtension.Item2.Value - wallExtension.Item1.Value) / 2);
        // The name is made unique against the current design section, which may differ from the
        // section the wall belongs to.
        annularRing.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection());
        annularRing.Angle = new PhysicalAngle(0);
        annularRing.HorizontalSpacing = new PhysicalLength(1);
        annularRing.Wall = wall;
        // The first project section is the default; with no sections the ring is left without one.
        if (p.AnnularRingSectionList != null && p.AnnularRingSectionList.Count > 0)
        {
            annularRing.Section = p.AnnularRingSectionList[0];
        }

        return annularRing;
    }

    /// <summary>
    /// Modifies an existing annular ring in the model and sends an event to indicate the change.
    /// </summary>
    /// <param name="annularRing">The modified Annular ring object.</param>
    public void ModifyAnnularRing(AnnularRing annularRing)
    {
        DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(annularRing.Id);

        // Check if the annular ring exists in the model
        if (ds != null)
        {

            // Loop through the annular ring list to find and modify the corresponding annular ring
            for (int i = 0; i < ds.StructuralElementList.Count; i++)
            {
                // The loop runs over the whole list, so every matching entry is replaced, not just
                // the first.
                if (ds.StructuralElementList[i] is AnnularRing && ds.StructuralElementList[i].Id == annularRing.Id)
                {
                    ds.StructuralElementList[i] = annularRing;
                }
            }


            // Send a message to indicate that an annular ring has been modified
            logger.Debug("EVENT SND - AnnularRing Event - MODIFY");
            // MODIFY is sent only when some section holds the id; an unknown ring is ignored
            // without any event.
            WeakReferenceMessenger.Default.Send(new Event<AnnularRing>(EventType.MODIFY, annularRing));
        }
    }

    /// <summary>
    /// Deletes an annular ring from the model and sends an event to indicate the deletion.
    /// </summary>
    /// <param name="annularRing">The annular ring to be deleted.</param>
    public void DeleteAnnularRing(AnnularRing annularRing)
    {
        logger.Debug("DeleteAnnularRing(" + annularRing + ")");

        DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(annularRing.Id);

        // Check if the annular ring exists in the model
        if (ds != null)
        {
            // Remove the annular ring from the model
            ds.StructuralElementList.Remove(annularRing);


            // Send a message to indicate that an annular ring has been deleted
            logger.Debug("EVENT SND - AnnularRing Event - DELETE");
            WeakReferenceMessenger.Default.Send(new Event<AnnularRing>(EventType.DELETE, annularRing));
        }
    }

    /// <summary>
    /// Modify AnnularRing StageDependentData and send an event to indicate the change.
    /// </summary>
    /// <param name="AnnularRing">The AnnularRing to store the data.</param>
    /// <param name="data">The Stage-specific AnnularRing data</param>
    public void ModifyAnnularRingStageDependentData(AnnularRing AnnularRing, Dictionary<Stage, AnnularRingStageDependentData> data)
    {
        // Retrieve the design section
        DesignSection ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(AnnularRing.Id);

        // Check if the annular ring exists in the model
        if (ds != null && ds.StageAnnularRingDependentDataDictionary.ContainsKey(AnnularRing))
        {
            // The caller's dictionary is stored as given, so later changes the caller makes to it
            // show in the model.
            ds.StageAnnularRingDependentDataDictionary[AnnularRing] = data;

            // Send a message to indicate that an annular ring has been modified
            logger.Debug("EVENT SND - AnnularRing Event - MODIFY");
            WeakReferenceMessenger.Default.Send(new Event<AnnularRing>(EventType.MODIFY, AnnularRing));
        }
    }

    /// <summary>
    /// Retrieves the visible AnnularRing elements of the design section of the given stage.
    /// </summary>
    /// <returns>A list of AnnularRing.</returns>
    public List<AnnularRing> GetAllAnnularRingsByStage(Stage stage)
    {
        List<AnnularRing> annularRings = new List<AnnularRing>();
        if (stage != null && stage.Parent != null)
        {
            foreach (BaseStructuralElement e in stage.Parent.StructuralElementList)
            {
                // Visibility is judged by the stage's parent design section, not by the stage
                // itself.
                if (e is AnnularRing f && stage.Parent.IsElementVisible(f))
                {
                    annularRings.Add(f);
                }
            }
        }
        return annularRings;
    }

    /// <summary>
    /// Check the "active" value for a specific annularRing at a specific stage.
    /// </summary>
    /// <param name="stage">The stage to check.</param>
    /// <param name="annularRing">The annularRing to check.</param>
    public bool GetActiveValueOfAnnularRingByStage(Stage stage, AnnularRing annularRing)
    {
        bool active = false;
        // Throws if the ring or the stage has no entry; callers must create the stage data first.
        if (stage.Parent.StageAnnularRingDependentDataDictionary[annularRing][stage].Active)
        {
            active = true;
        }
        return active;
    }

    /// <summary>
    /// Creates the dictionary data for annularRing at each design section's stage.
    /// </summary>
    /// <param name="annularRing">The annularRing to handle.</param>
    public void CreateAnnularRingStageDependentData(Stage stage, AnnularRing annularRing)
    {
        //Add AnnularRingStageDependentDataDictionary data
        DesignSection designSection = stage.Parent;
        // Any existing data for this ring is dropped and rebuilt with defaults for every stage of
        // the section, not just the given one.
        if (!designSection.StageAnnularRingDependentDataDictionary.ContainsKey(annularRing))
        {
            designSection.StageAnnularRingDependentDataDictionary.Add(annularRing, new Dictionary<Stage, AnnularRingStageDependentData>());
        }
        else
        {
            designSection.StageAnnularRingDependentDataDictionary[annularRing] = new Dictionary<Stage, AnnularRingStageDependentData>();
        }

        foreach (Stage s in designSection.StageList)
        {
            designSection.StageAnnularRingDependentDataDictionary[annularRing].Add(s, new AnnularRingStageDependentData());
        }
    }

    /// <summary>
    /// Removes the dictionary data for an annularRing from each design section's stage.
    /// </summary>
    /// <param name="annularRing">The annularRing to handle.</param>
    public void DeleteAnnularRingStageDependentData(AnnularRing annularRing)
    {
        //Remove AnnularRingStageDependentDataDictionary data
        DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(annularRing.Id);
        // Throws when the ring is in no design section, so call this before the ring is deleted
        // from its section.
        designSection.StageAnnularRingDependentDataDictionary.Remove(annularRing);
    }

    /// <summary>
    /// Retrieves the list of annular ring sections from the current project.
    /// </summary>
    /// <returns>A list of annular ring sections, or null if no current project is set.</returns>
    public List<AnnularRingSection> GetAnnularRingSections()
    {
        Project p = ServiceLocator.MainModelService.GetProject();
        if (p == null)
        {
            return null;
        }
        else
        {
            // A missing list is created and kept on the project, so callers can add to the
            // returned list and have it stored.
            if (p.AnnularRingSectionList == null)
            {
                p.AnnularRingSectionList = new List<AnnularRingSection>();
            }
            return p.AnnularRingSectionList;
        }
    }

    /// <summary>
    /// Looks for a specific annular ring section by its unique ID.
    /// </summary>
    /// <param name="id">The unique ID of the annular ring section to look for.</param>
    /// <returns>The found annular ring section or null if not found</returns>
    public AnnularRingSection GetAnnularRingSectionById(int id)
    {
        Project p = ServiceLocator.MainModelService.GetProject();
        if (p != null && p.AnnularRingSectionList != null)
        {
            foreach (AnnularRingSection ars in p.AnnularRingSectionList)
            {
                if (ars.Id == id)
                {
                    return ars;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Sets the list of annular ring sections for the current project and sends an event indicating 
    /// that the annular ring section list has been modified.
    /// </summary>
    /// <param name="AnnularRingSections">The list of annular ring sections to set.</param>
    public void SetAnnularRingSections(List<AnnularRingSection> AnnularRingSections)
    {
        // Throws when no project is loaded. The list is kept by reference and sent as the event
        // payload.
        ServiceLocator.MainModelService.GetProject().AnnularRingSectionList = AnnularRingSections;

        // Send a message to indicate that the annular ring section list has been modified
        logger.Debug("EVENT SND - List<AnnularRingSection> Event - MODIFY");
        WeakReferenceMessenger.Default.Send(new Event<List<AnnularRingSection>>(EventType.MODIFY, AnnularRingSections));
    }
}
