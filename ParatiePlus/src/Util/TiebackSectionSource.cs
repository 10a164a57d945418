/*
 * Lists the tieback sections from the tieback service, or stays empty when that service is not
 * registered.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class TiebackSectionSource : List<TieBackSection>
    {
        public TiebackSectionSource()
        {
            if (ServiceLocator.TieBackService != null)
                AddRange(ServiceLocator.TieBackService.GetTieBackSections());
        }
    }
}
