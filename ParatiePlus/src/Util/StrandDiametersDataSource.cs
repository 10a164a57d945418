/*
 * Holds the strand diameters from the main model service, keeping an empty list when no service is
 * registered.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Util;

public class StrandDiametersDataSource
{
    public List<StrandDiameter> StrandDiameters { get; set; }

    public StrandDiametersDataSource()
    {
        StrandDiameters = new List<StrandDiameter>();
        // Without this check the property would still be a usable empty list.
        if (ServiceLocator.MainModelService != null)
            StrandDiameters = ServiceLocator.MainModelService.GetStrandDiametersList();
    }
}
