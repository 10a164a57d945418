/*
 * Declares annular ring management: adding, modifying, deleting and looking up rings by id,
 * project or stage, plus a shared list of ring sections. Stage-dependent data is created per stage
 * and ring, replaced through a stage-keyed dictionary, and deleted per ring.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface IAnnularRingService
    {


        void AddAnnularRing(AnnularRing annularRing);
        void DeleteAnnularRing(AnnularRing annularRing);

        AnnularRing GetAnnularRingById(int id);
        List<AnnularRing> GetAllAnnularRingsInProject();

        List<AnnularRing> GetAllAnnularRingsByStage(Stage stage);

        /// <summary>
        /// Returns a bool for the stage rather than the ring itself.
        /// </summary>
        bool GetActiveValueOfAnnularRingByStage(Stage stage, AnnularRing annularRing);

        AnnularRing CreateDefaultAnnularRing(Wall wall);
        void ModifyAnnularRing(AnnularRing annularRing);

        void ModifyAnnularRingStageDependentData(AnnularRing annularRing, Dictionary<Stage, AnnularRingStageDependentData> data);

        List<AnnularRingSection> GetAnnularRingSections();

        AnnularRingSection GetAnnularRingSectionById(int id);
        void SetAnnularRingSections(List<AnnularRingSection> annularRingSections);

        void CreateAnnularRingStageDependentData(Stage stage, AnnularRing annularRing);
        void DeleteAnnularRingStageDependentData(AnnularRing annularRing);
    }
}
