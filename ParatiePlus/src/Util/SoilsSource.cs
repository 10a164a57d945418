/*
 * A list of the model's soils, filled when constructed; if fetching them throws, the list stays
 * empty.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class SoilsSource : List<Soil>
    {
        public SoilsSource()
        {
            try
            {
                AddRange(ServiceLocator.MainModelService.GetSoils());
            }
            catch { }
        }

    }
}
