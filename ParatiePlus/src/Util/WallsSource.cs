/*
 * Lists the left and right walls of the current design section, left first, skipping any that are
 * missing.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class WallsSource : List<Wall>
    {
        public WallsSource()
        {
            try
            {
                // Any failure, such as no current design section, is swallowed and leaves the list
                // empty.
                DesignSection currentDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

                if (currentDesignSection.WallLeft != null)
                    Add(currentDesignSection.WallLeft);
                if (currentDesignSection.WallRight != null)
                    Add(currentDesignSection.WallRight);


            }
            catch { }
        }
    }
}
