/*
 * Declares the contract that reads geosynthetics data with an int result and returns its catalog.
 */
using ParatiePlus.TransferObject;

namespace ParatiePlus.Service.Core
{
    public interface IGeosyntheticsDataService
    {
        GeosyntheticsData GetCatalog();
        int ReadGeosyntheticsData();
    }
}
