/*
 * Declares the contract for switching structural elements and loads on and off per stage of a
 * staged model. Most element kinds pair ActivateFromStage and DeactivateFromStage overloads with a
 * GetActive...ByStage query that lists what a stage has active. Several kinds also have
 * Create/Delete...Activation members that set up or remove their activation records. Separate
 * predicates test whether one element or load is active in a given stage, and one query gathers
 * the elements of a design section that are active in at least one stage.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    /// <summary>
    /// Every ActivateFromStage and DeactivateFromStage overload takes the element first and the
    /// stage second. C# picks the overload from the argument's compile-time type, so a variable
    /// declared with a more general type than any overload's parameter will not compile against
    /// these calls.
    /// </summary>
    public interface IActivationService
    {
        /******** Base Structural Element *******/

        void CreateNewStageActivation(DesignSection designSection, Stage stage);

        /// <summary>
        /// Stage activation is created and deleted per design section and stage, and the design
        /// section comes first in both calls.
        /// </summary>
        void DeleteStageActivation(DesignSection designSection, Stage stage);

        /******** Wall *******/

        void CreateNewWallActivation(Stage stage, Wall wall);

        /// <summary>
        /// Wall activation takes the stage first on both creation and deletion, unlike the wall
        /// element deletion below, which takes a design section instead.
        /// </summary>
        void DeleteWallActivation(Stage stage, Wall wall);

        /******** Wall Element *******/

        void CreateNewWallElementActivation(Stage stage, WallElement wallElement);

        /// <summary>
        /// Creation is keyed by stage, but deletion is keyed by design section, so the two calls
        /// need different arguments for the same element.
        /// </summary>
        void DeleteWallElementActivation(DesignSection designSection, WallElement wallElement);

        void ActivateFromStage(WallElement wallElement, Stage stage);

        List<WallElement> GetActiveWallElementsByStage(Stage stage);

        void DeactivateFromStage(WallElement wallElement, Stage stage);

        /******* Combined Wall Element *******/

        void CreateNewCombinedWallElementActivation(Stage stage, CombinedWallElement combinedWallElement);

        void DeleteCombinedWallElementActivation(DesignSection designSection, CombinedWallElement combinedWallElement);

        void ActivateFromStage(CombinedWallElement wallElement, Stage stage);

        List<CombinedWallElement> GetActiveCombinedWallElementsByStage(Stage stage);

        /// <summary>
        /// Returns the shared base type, so callers that need members of wall elements or combined
        /// wall elements must use the typed queries above or cast.
        /// </summary>
        List<BaseWallElement> GetActiveBaseWallElementsByStage(Stage stage);

        void DeactivateFromStage(CombinedWallElement wallElement, Stage stage);

        /******* C-Slip *******/

        void CreateNewSlipRestraintActivation(Stage stage, SlipRestraint slipRestraint);

        /// <summary>
        /// As with wall elements, slip restraint activation is created per stage but deleted per
        /// design section.
        /// </summary>
        void DeleteSlipRestraintActivation(DesignSection designSection, SlipRestraint slipRestraint);

        /******* TieBack *******/

        void ActivateFromStage(TieBack tieBack, Stage stage);
        List<TieBack> GetActiveTieBacksByStage(Stage stage);
        void DeactivateFromStage(TieBack tieBack, Stage stage);

        void ActivateFromStage(Geogrid geogrid, Stage stage);
        List<Geogrid> GetActiveGeogridsByStage(Stage stage);
        void DeactivateFromStage(Geogrid geogrid, Stage stage);

        void ActivateFromStage(Geopile geopile, Stage stage);
        List<Geopile> GetActiveGeopilesByStage(Stage stage);
        void DeactivateFromStage(Geopile geopile, Stage stage);

        /******* Waler *******/

        List<Waler> GetActiveWalersByStage(Stage stage);

        /******* Strut *******/

        List<Strut> GetActiveStrutsByStage(Stage stage);
        void ActivateFromStage(Strut strut, Stage stage);
        void DeactivateFromStage(Strut strut, Stage stage);

        /******* Raker *******/

        List<Raker> GetActiveRakersByStage(Stage stage);
        void ActivateFromStage(Raker raker, Stage stage);
        void DeactivateFromStage(Raker raker, Stage stage);

        /******* Slab *******/
        List<Slab> GetActiveSlabsByStage(Stage stage);
        void ActivateFromStage(Slab slab, Stage stage);
        void DeactivateFromStage(Slab slab, Stage stage);

        /******* Fixed Support *******/

        List<FixedSupport> GetActiveFixedSupportsByStage(Stage stage);
        void ActivateFromStage(FixedSupport fixedSupport, Stage stage);
        void DeactivateFromStage(FixedSupport fixedSupport, Stage stage);

        /******* Spring Support *******/

        List<Spring> GetActiveSpringsByStage(Stage stage);
        void ActivateFromStage(Spring spring, Stage stage);
        void DeactivateFromStage(Spring spring, Stage stage);

        /******* C-Slips *******/

        List<SlipRestraint> GetActiveSlipRestraintsByStage(Stage stage);
        void ActivateFromStage(SlipRestraint slipRestraint, Stage stage);
        void DeactivateFromStage(SlipRestraint slipRestraint, Stage stage);

        /******* Annular Rings *******/

        List<AnnularRing> GetActiveAnnularRingsByStage(Stage stage);
        void ActivateFromStage(AnnularRing AnnularRing, Stage stage);
        void DeactivateFromStage(AnnularRing AnnularRing, Stage stage);

        /******* Prescribed Condition *******/

        List<PrescribedCondition> GetActivePrescribedConditionsByStage(Stage stage);
        void ActivateFromStage(PrescribedCondition prescribedCondition, Stage stage);
		void DeactivateFromStage(PrescribedCondition prescribedCondition, Stage stage);

        /******* Surface Surcharge *******/

        List<SurfaceSurcharge> GetActiveSurfaceSurchargesByStage(Stage stage);
        void ActivateFromStage(SurfaceSurcharge surfaceSurcharge, Stage stage);
        void DeactivateFromStage(SurfaceSurcharge surfaceSurcharge, Stage stage);

        /******* Surface Line Load *******/

        List<SurfaceLineLoad> GetActiveSurfaceLineLoadsByStage(Stage stage);

        /// <summary>
        /// Surface and wall loads follow the same activate, deactivate and query pattern as
        /// structural elements, and each has a matching Is...ActiveInStage predicate further down.
        /// </summary>
        void ActivateFromStage(SurfaceLineLoad surfaceLineLoad, Stage stage);

        void DeactivateFromStage(SurfaceLineLoad surfaceLineLoad, Stage stage);

        /******* Wall Surcharges *******/

        List<WallSurcharge> GetActiveWallSurchargesByStage(Stage stage);

        void ActivateFromStage(WallSurcharge wallSurcharge, Stage stage);

        void DeactivateFromStage(WallSurcharge wallSurcharge, Stage stage);

        /******* Wall Line Loads *******/

        List<WallLineLoad> GetActiveWallLineLoadsByStage(Stage stage);

        void ActivateFromStage(WallLineLoad wallLineLoad, Stage stage);

        void DeactivateFromStage(WallLineLoad wallLineLoad, Stage stage);

        /******* Footings 3D *******/

        List<Footing3D> GetActiveFooting3DByStage(Stage stage);

        /// <summary>
        /// The 3D footing and building queries have singular names but still return lists.
        /// </summary>
        void ActivateFromStage(Footing3D footing3D, Stage stage);

        void DeactivateFromStage(Footing3D footing3D, Stage stage);

        /******* Building 3D *******/

        List<Building3D> GetActiveBuilding3DByStage(Stage stage);

        void ActivateFromStage(Building3D building3D, Stage stage);

        void DeactivateFromStage(Building3D building3D, Stage stage);

        /// <summary>
        /// Takes the base type, so one check covers any structural element, while each load kind
        /// has its own type-specific predicate below.
        /// </summary>
        bool IsBaseStructuralElementActiveInStage(BaseStructuralElement structuralElement, Stage stage);

        bool IsWallLineLoadActiveInStage(WallLineLoad wallLineLoad, Stage stage);

        bool IsWallSurchargeActiveInStage(WallSurcharge wallSurcharge, Stage stage);

        bool IsSurfaceLineLoadActiveInStage(SurfaceLineLoad surfaceLineLoad, Stage stage);

        bool IsSurfaceSurchargeActiveInStage(SurfaceSurcharge surfaceSurcharge, Stage stage);

        /// <summary>
        /// Unlike the per-stage queries, this one is scoped by design section and returns the
        /// elements active in one or more stages.
        /// </summary>
        List<BaseStructuralElement> GetStructuralElementsThatAreActiveAtLeastOnce(DesignSection designSection);

        /// <summary>
        /// This is the only member that takes just a stage, with no element or design section
        /// argument.
        /// </summary>
        void CreateNewStageActivationForSlopeAngle(Stage stage);
    }
}
