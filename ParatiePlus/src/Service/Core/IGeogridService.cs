/*
 * Declares the contract for geogrids placed in a design section, with adding, deleting, lookup,
 * listing by stage, default creation and editing. It adds leader handling: AddDetails returns
 * Leader objects, and two reset methods take a Leader, one of them for the foundation.
 */
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface IGeogridService
    {
        void AddGeogrid(Geogrid geogrid, DesignSection designSection);

        void DeleteGeogrid(Geogrid geogrid);

        Geogrid GetGeogridById(int id);

        List<Geogrid> GetAllGeogridsInProject();

        List<Geogrid> GetAllGeogridsByStage(Stage stage);

        /// <summary>
        /// Callers that omit single pass false.
        /// </summary>
        Geogrid CreateDefaultGeogrid(Stage stage, bool single = false);

        void ModifyGeogrid(Geogrid geogrid);

        void ModifyGeogridStageDependentData(Geogrid geogrid, Dictionary<Stage, GeogridStageDependentData> data);

        List<Leader> AddDetails(Geogrid geogrid, bool register_action = true);

        void ResetLeader(Geogrid geogrid, Leader leader);

        void ResetLeaderFoundation(Geogrid geogrid, Leader leader);

        void CreateGeogridStageDependentData(Stage stage, Geogrid geogrid);

        void DeleteGeogridStageDependentData(Geogrid geogrid);
    }
}
