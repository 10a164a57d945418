/*
 * Declares the contract for geopiles, with the same lifecycle, stage-data and leader calls as the
 * other element services. It also pushes a pile into the soil, reads and sets an attached tie
 * back, and proposes a name within a design section. It finds a pile by stage, wall and depth or
 * by wall element.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface IGeopileService
    {
        void AddGeopile(Geopile geopile, DesignSection designSection);

        void DeleteGeopile(Geopile geopile);

        Geopile GetGeopileById(int id);

        List<Geopile> GetAllGeopilesInProject();

        List<Geopile> GetAllGeopilesByStage(Stage stage);

        Geopile CreateDefaultGeopile(Stage stage);

        void ModifyGeopile(Geopile geopile);

        void ModifyGeopileStageDependentData(Geopile geopile, Dictionary<Stage, GeopileStageDependentData> data);

        List<Leader> AddDetails(Geopile geopile, bool register_action = true);

        void ResetLeader(Geopile geopile, Leader leader);

        void ResetLeaderFoundation(Geopile geopile, Leader leader);

        void PushIntoSoil(Geopile geopile);

        /// <summary>
        /// Returns a tuple of two lengths, a flag and a string, computed from a GeneralSection and
        /// a spacing length.
        /// </summary>
        Tuple<PhysicalLength, PhysicalLength, bool, String> GeopileSectionProperties(GeneralSection s, PhysicalLength espacing);

        TieBack GetAttachedTieBack(Geopile geopile);

        void SetAttachedTieBack(Geopile geopile, TieBack tieBack);

        /// <summary>
        /// Callers may omit e, which then defaults to null.
        /// </summary>
        string ProposeName(DesignSection ds, Geopile e = null);

        void CreateGeopileStageDependentData(Stage stage, Geopile geopile);

        void DeleteGeopileStageDependentData(Geopile geopile);

        Geopile GetGeopileByStageByWallByZ(Stage stage, Wall wall, PhysicalLength z, bool checkmultiple);

        Geopile GetGeopileByWallElement(WallElement wallElement, bool checkmultiple);
    }
}
