using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Class describing the source selector of design sections
    /// </summary>
    public class DesignSectionsSource : List<DesignSection>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DesignSectionsSource"/> class.
        /// </summary>
        public DesignSectionsSource()
        {
            try
            {
                // Any failure, such as the service not being ready, leaves the list empty instead
                // of breaking the XAML that builds it.
                this.AddRange(ServiceLocator.MainModelService.GetDesignSections());
            }
            catch { }
        }
    }
}
