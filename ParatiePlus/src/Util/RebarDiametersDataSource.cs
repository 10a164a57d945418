/*
 * Supplies the rebar diameter list read from the main model service when one is registered,
 * through the RebarDiameters property.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;


namespace ParatiePlus.Util
{
    public class RebarDiametersDataSource
    {
        #region Constructors...

        public RebarDiametersDataSource()
        {
            // Starts with an empty list so that, when no main model service is registered, callers
            // still get a list rather than null.
            RebarDiameters = new List<RebarDiameter>();
            if (ServiceLocator.MainModelService != null)
            {
                RebarDiameters = ServiceLocator.MainModelService.GetRebarDiametersList();
            }
        }

        #endregion Constructors...


        #region Properties...

        public List<RebarDiameter> RebarDiameters { get; set; }

        #endregion Properties...
    }

}
