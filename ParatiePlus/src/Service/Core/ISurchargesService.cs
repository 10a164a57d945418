/*
 * Declares how surcharges tied to a stage are created, added, modified and deleted, and how the
 * owning stage is found from a surcharge id.
 */
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core
{
    public interface ISurchargesService
    {
        Stage GetStageBySurchargesId(int id);

        void ModifySurcharges(Stage stage, Surcharges surcharges);

        void AddSurcharges(Surcharges surcharges, Stage stage);

        void DeleteSurcharges(Surcharges surcharges);

        Surcharges CreateDefaultSurcharge(Stage stage);
    }
}
