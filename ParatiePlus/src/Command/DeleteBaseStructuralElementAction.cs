/*
 * Removes one structural element from the design section of the current stage, and supports
 * undoing that removal. Removal also covers the element's per-stage data, any waler it carries,
 * and the leaders and measures attached to it. The constructor snapshots all of these before
 * anything changes, so that UnExecuteCore can put back exactly what ExecuteCore took away.
 * ExecuteCore strips the element and its walers from the section's list and dictionaries, clears
 * leaders and measures, and finally calls the main model service. UnExecuteCore restores the
 * dictionary entries, hands each element to its type-specific service, then re-adds leaders and
 * measures. The invalidation methods report, by element type, which analysis results the deletion
 * affects.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Command;

/**
 * <summary>
 * The DeleteBaseStructuralElementAction class is responsible for deleting a base structural element.
 * </summary>
 */
public class DeleteBaseStructuralElementAction : ParatiePlusAction
{
    private static readonly ILog logger = LogManager.GetLogger(typeof (DeleteBaseStructuralElementAction));

    /// <summary>
    /// The element being deleted and restored; its runtime type selects the branch taken in every
    /// switch of this class.
    /// </summary>
    private readonly BaseStructuralElement deletedElement;
    /// <summary>
    /// The waler carried by a raker, spring, tie-back or strut (its first waler), which is deleted
    /// and restored together with its host; stays null for every other element type, including a
    /// deleted waler itself.
    /// </summary>
    private readonly Waler deletedLeftWaler;
    /// <summary>
    /// Set only for a strut that has a right waler, which the strut keeps in SecondWaler.
    /// </summary>
    private readonly Waler deletedRightWaler;
    /// <summary>
    /// The design section owning the stage that was current at construction; execution and undo
    /// work on this section even if the user has since switched stage.
    /// </summary>
    private readonly DesignSection designSection;
    
    /// <summary>
    /// Leaders attached to the element, grouped by the stage that holds them; the constructor
    /// replaces this initial empty dictionary.
    /// </summary>
    private readonly Dictionary<Stage, List<Leader>> deletedLeader = new();
    private readonly Dictionary<Stage, List<Measure>> deletedMeasures = new();

    /// <summary>
    /// Per-stage data snapshots, one field per element type; only the field matching the deleted
    /// element's type is filled, which the null-forgiving reads in UnExecuteCore rely on.
    /// </summary>
    private Dictionary<Stage, FixedSupportStageDependentData> dataForFixedSupport;
    private Dictionary<Stage, RakerStageDependentData> dataForRaker;
    private Dictionary<Stage, SlabStageDependentData> dataForSlab;
    private Dictionary<Stage, SpringStageDependentData> dataForSpring;
    private Dictionary<Stage, SlipRestraintStageDependentData> dataForSlipRestraint;
    private Dictionary<Stage, AnnularRingStageDependentData> dataForAnnularRing;
    private Dictionary<Stage, StrutStageDependentData> dataForStrut;
    private Dictionary<Stage, TieBackStageDependentData> dataForTieBack;
    private Dictionary<Stage, GeogridStageDependentData> dataForGeogrid;
    private Dictionary<Stage, GeopileStageDependentData> dataForGeopile;
    /// <summary>
    /// Holds the data of an attached waler, and also the data of a deleted standalone waler (the
    /// Waler case).
    /// </summary>
    private Dictionary<Stage, WalerStageDependentData> dataForLeftWaler;
    private Dictionary<Stage, WalerStageDependentData> dataForRightWaler;
    private Dictionary<Stage, WallElementStageDependentData> dataForWallElement;
    private Dictionary<Stage, CombinedWallElementStageDependentData> dataForCombinedWallElement;

    /**
     * <summary>
     * Represents a constructor for the DeleteBaseStructuralElementAction class.
     * Initializes the instance of the class with the given base structural element.
     * </summary>
     * <param name="element"></param>
     */
    public DeleteBaseStructuralElementAction(BaseStructuralElement element)
    {
        deletedElement = element;
        // The current stage is read once here, and its id is stored so that later calls refer to
        // the same stage.
        var currentStage = ServiceLocator.ApplicationService.CurrentStage;
        StageId = currentStage.Id;

        // The stage's parent is the design section whose lists and dictionaries are edited.
        designSection = currentStage.Parent;
        
        // The snapshot must happen before ExecuteCore removes the dictionary entries, otherwise
        // undo would have nothing to restore; an element of a type not listed matches no case and
        // keeps no per-type data.
        switch (element)
        {
            case FixedSupport fixedSupport:
                dataForFixedSupport = designSection.StageFixedSupportDependentDataDictionary[fixedSupport];
                break;
            case Raker raker:
                dataForRaker = designSection.StageRakerDependentDataDictionary[raker];
                // A waler is captured only when the flag is set and the reference is non-null; a
                // waler object present while HasWaler is false is neither deleted nor restored.
                if (raker.HasWaler && raker.Waler != null)
                {
                    deletedLeftWaler = raker.Waler;
                    dataForLeftWaler = designSection.StageWalerDependentDataDictionary[raker.Waler];
                }

                break;
            case Slab slab:
                dataForSlab = designSection.StageSlabDependentDataDictionary[slab];
                break;
            case Spring spring:
                dataForSpring = designSection.StageSpringDependentDataDictionary[spring];
                if (spring.HasWaler && spring.Waler != null)
                {
                    deletedLeftWaler = spring.Waler;
                    dataForLeftWaler = designSection.StageWalerDependentDataDictionary[spring.Waler];
                }

                break;
            case SlipRestraint slipRestraint:
                dataForSlipRestraint = designSection.StageSlipRestraintDependentDataDictionary[slipRestraint];
                break;
            case AnnularRing annularRing:
                dataForAnnularRing = designSection.StageAnnularRingDependentDataDictionary[annularRing];
                break;
            case Strut strut:
                dataForStrut = designSection.StageStrutDependentDataDictionary[strut];
                // A strut can carry two walers: the left one is held in Waler and the right one in
                // SecondWaler, each guarded by its own flag.
                if (strut.HasLeftWaler && strut.Waler != null)
                {
                    deletedLeftWaler = strut.Waler;
                    dataForLeftWaler = designSection.StageWalerDependentDataDictionary[strut.Waler];
                }

                if (strut.HasRightWaler && strut.SecondWaler != null)
                {
                    deletedRightWaler = strut.SecondWaler;
                    dataForRightWaler = designSection.StageWalerDependentDataDictionary[strut.SecondWaler];
                }

                break;
            case TieBack tieBack:
                dataForTieBack = designSection.StageTieBackDependentDataDictionary[tieBack];
                if (tieBack.HasWaler && tieBack.Waler != null)
                {
                    deletedLeftWaler = tieBack.Waler;
                    dataForLeftWaler = designSection.StageWalerDependentDataDictionary[tieBack.Waler];
                }

                break;
            case Geogrid geogrid:
                dataForGeogrid = designSection.StageGeogridDependentDataDictionary[geogrid];
                break;
            case Geopile geopile:
                dataForGeopile = designSection.StageGeopileDependentDataDictionary[geopile];
                break;
            // A standalone waler stores its data in dataForLeftWaler but leaves deletedLeftWaler
            // null, so the attached-waler blocks in ExecuteCore and UnExecuteCore skip it and it
            // is handled once, in its own case.
            case Waler waler:
                dataForLeftWaler = designSection.StageWalerDependentDataDictionary[waler];
                break;
            case WallElement wallElement:
                dataForWallElement = designSection.StageWallElementDependentDataDictionary[wallElement];
                break;
            case CombinedWallElement combinedWallElement:
                dataForCombinedWallElement = designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement];
                break;
        }

        // Measures and leaders tied to the element are collected per stage now, while the element
        // is still in the model, so undo can put each one back on its original stage.
        deletedMeasures = ServiceLocator.MeasureService.GetMeasuresForModelObject(designSection, element);
        deletedLeader = ServiceLocator.LeaderService.GetLeadersForModelObject(designSection, element);
        
        Name = nameof(DeleteBaseStructuralElementAction);
    }

    /**
     * <summary>
     * Represents the name of the DeleteBaseStructuralElementAction.
     * </summary>
     */
    public override string Name { get; set; }

    /**
     * <summary>
     * Represents whether a change invalidates the analysis.
     * </summary>
     */
    public override bool IsInvalidatingAnalysis()
    {
        return true;
    }

    /**
     * <summary>
     * Represents the level of invalidation of the analysis due to a change.
     * </summary>
     */
    public override int IsInvalidatingAnalysisStratigraphy()
    {
        // Returns 2 for a wall element whose wall is placed on the left, 3 for any other wall
        // element, and 0 for every other type. The left case must come first; a wall element with
        // a right placement or a null Wall fails the property pattern and falls to 3.
        switch (deletedElement)
        {
            case WallElement {Wall: {WallPlacement: WallPlacementEnum.LEFT}}:
                return 2;
            case WallElement:
                return 3;
        }

        return 0;
    }


    /**
     * <summary>
     * Represents whether a deletion invalidates the flux results.
     * </summary>
     */
    public override int IsInvalidatingFiltration()
    {
        // Only wall elements affect filtration: they report level 2, while all other types report
        // 0.
        if (deletedElement is not WallElement)
        {
            return 0;
        }

        return 2;
    }


    /**
     * <summary>
     * Represents whether a deletion invalidates the slope stability results.
     * </summary>
     */
    public override bool IsInvalidatingSlopeStabilityResults()
    {
        // Only tie-backs, wall elements, geogrids and geopiles invalidate slope stability; struts,
        // rakers and the rest do not.
        return deletedElement is TieBack or WallElement or Geogrid or Geopile;
    }

    /**
     * <summary>
     * Represents whether the data has changed.
     * </summary>
     */
    public override bool HasDataChanged()
    {
        return true;
    }

    /**
     * <summary>
     * Represents the core logic of the DeleteBaseStructuralElementAction.
     * </summary>
     */
    protected override void ExecuteCore()
    {
        // The element leaves the section's list first, then its own per-stage dictionary entry is
        // removed; the snapshot taken in the constructor is kept in the fields for undo.
        designSection.StructuralElementList.Remove(deletedElement);
        
        switch (deletedElement)
        {
            case FixedSupport fixedSupport:
                designSection.StageFixedSupportDependentDataDictionary.Remove(fixedSupport);
                break;
            case Raker raker:
                designSection.StageRakerDependentDataDictionary.Remove(raker);
                break;
            case Slab slab:
                designSection.StageSlabDependentDataDictionary.Remove(slab);
                break;
            case Spring spring:
                designSection.StageSpringDependentDataDictionary.Remove(spring);
                break;
            case SlipRestraint slipRestraint:
                designSection.StageSlipRestraintDependentDataDictionary.Remove(slipRestraint);
                break;
            case AnnularRing annularRing:
                designSection.StageAnnularRingDependentDataDictionary.Remove(annularRing);
                break;
            case Strut strut:
                designSection.StageStrutDependentDataDictionary.Remove(strut);
                break;
            case TieBack tieBack:
                designSection.StageTieBackDependentDataDictionary.Remove(tieBack);
                break;
            case Geogrid geogrid:
                designSection.StageGeogridDependentDataDictionary.Remove(geogrid);
                break;
            case Geopile geopile:
                designSection.StageGeopileDependentDataDictionary.Remove(geopile);
                break;
            case Waler waler:
                designSection.StageWalerDependentDataDictionary.Remove(waler);
                break;
            case WallElement wallElement:
                designSection.StageWallElementDependentDataDictionary.Remove(wallElement);
                break;
            case CombinedWallElement combinedWallElement:
                designSection.StageCombinedWallElementDependentDataDictionary.Remove(combinedWallElement);
                break;
        }

        // An attached waler is removed from the list, from the waler dictionary and from the main
        // model, in the same way as its host element.
        if (deletedLeftWaler != null)
        {
            designSection.StructuralElementList.Remove(deletedLeftWaler);
            designSection.StageWalerDependentDataDictionary.Remove(deletedLeftWaler);
            ServiceLocator.MainModelService.DeleteBaseStructuralElement(deletedLeftWaler);
        }

        if (deletedRightWaler != null)
        {
            designSection.StructuralElementList.Remove(deletedRightWaler);
            designSection.StageWalerDependentDataDictionary.Remove(deletedRightWaler);
            ServiceLocator.MainModelService.DeleteBaseStructuralElement(deletedRightWaler);
        }
        
        // Each captured leader is removed from the stage it was grouped under.
        foreach (var keyValuePair in deletedLeader)
        {
            var stage = keyValuePair.Key;
            keyValuePair.Value.ForEach(l =>
            {
                ServiceLocator.LeaderService.RemoveLeaderFromStage(stage, l);
            });
        }
        
        // Each captured measure is deleted through the design section; undo later adds it back to
        // the stage it was grouped under.
        foreach (var keyValuePair in deletedMeasures)
        {
            var stage = keyValuePair.Key;
            keyValuePair.Value.ForEach(m =>
            {
                ServiceLocator.MeasureService.DeleteMeasure(designSection, m);
            });
        }
        
        // The element itself is deleted from the main model last, after its walers, leaders and
        // measures have been cleared.
        ServiceLocator.MainModelService.DeleteBaseStructuralElement(deletedElement);
    }

    /**
     * <summary>
     * Represents the core logic for undoing the DeleteBaseStructuralElementAction.
     * </summary>
     */
    protected override void UnExecuteCore()
    {
        // Each branch restores the captured stage data before calling the type-specific add
        // service; the geogrid and geopile services also receive the design section.
        switch (deletedElement)
        {
            case FixedSupport fixedSupport:
                designSection.StageFixedSupportDependentDataDictionary.Add(fixedSupport, dataForFixedSupport!);
                ServiceLocator.FixedSupportService.AddFixedSupport(fixedSupport);
                break;
            case Raker raker:
                designSection.StageRakerDependentDataDictionary.Add(raker, dataForRaker!);
                ServiceLocator.RakerService.AddRaker(raker);
                break;
            case Slab slab:
                designSection.StageSlabDependentDataDictionary.Add(slab, dataForSlab!);
                ServiceLocator.SlabService.AddSlab(slab);
                break;
            case Spring spring:
                designSection.StageSpringDependentDataDictionary.Add(spring, dataForSpring!);
                ServiceLocator.SpringService.AddSpring(spring);
                break;
            case SlipRestraint slipRestraint:
                designSection.StageSlipRestraintDependentDataDictionary.Add(slipRestraint, dataForSlipRestraint!);
                ServiceLocator.SlipRestraintService.AddSlipRestraint(slipRestraint);
                break;
            case AnnularRing annularRing:
                designSection.StageAnnularRingDependentDataDictionary.Add(annularRing, dataForAnnularRing!);
                ServiceLocator.AnnularRingService.AddAnnularRing(annularRing);
                break;
            case Strut strut:
                designSection.StageStrutDependentDataDictionary.Add(strut, dataForStrut!);
                ServiceLocator.StrutService.AddStrut(strut);
                break;
            case TieBack tieBack:
                designSection.StageTieBackDependentDataDictionary.Add(tieBack, dataForTieBack!);
                ServiceLocator.TieBackService.AddTieBack(tieBack);
                break;
            case Geogrid geogrid:
                designSection.StageGeogridDependentDataDictionary.Add(geogrid, dataForGeogrid!);
                ServiceLocator.GeogridService.AddGeogrid(geogrid, designSection);
                break;
            case Geopile geopile:
                designSection.StageGeopileDependentDataDictionary.Add(geopile, dataForGeopile!);
                ServiceLocator.GeopileService.AddGeopile(geopile, designSection);
                break;
            case Waler waler:
                designSection.StageWalerDependentDataDictionary.Add(waler, dataForLeftWaler!);
                ServiceLocator.WalerService.AddWaler(waler);
                break;
            case WallElement wallElement:
                designSection.StageWallElementDependentDataDictionary.Add(wallElement, dataForWallElement!);
                ServiceLocator.WallElementService.AddWallElement(wallElement);
                break;
            case CombinedWallElement combinedWallElement:
                designSection.StageCombinedWallElementDependentDataDictionary.Add(combinedWallElement, dataForCombinedWallElement!);
                ServiceLocator.CombinedWallElementService.AddCombinedWallElement(combinedWallElement);
                break;
        }

        // Attached walers are restored after their host element, mirroring the order in which
        // ExecuteCore removed them.
        if (deletedLeftWaler != null)
        {
            designSection.StageWalerDependentDataDictionary.Add(deletedLeftWaler, dataForLeftWaler!);
            ServiceLocator.WalerService.AddWaler(deletedLeftWaler);
        }

        if (deletedRightWaler != null)
        {
            designSection.StageWalerDependentDataDictionary.Add(deletedRightWaler, dataForRightWaler!);
            ServiceLocator.WalerService.AddWaler(deletedRightWaler);
        }
        
        // Leaders are added back to the stages they were removed from, after the element they
        // point to exists again.
        foreach (var keyValuePair in deletedLeader)
        {
            var stage = keyValuePair.Key;
            keyValuePair.Value.ForEach(l =>
            {
                ServiceLocator.LeaderService.AddLeaderToStage(stage, l);
            });
        }
        
        foreach (var keyValuePair in deletedMeasures)
        {
            var stage = keyValuePair.Key;
            keyValuePair.Value.ForEach(m =>
            {
                // Measures are re-added per stage, using the stage key captured in the
                // constructor.
                ServiceLocator.MeasureService.AddMeasureToStage(stage, m);
            });
        }
    }
}
