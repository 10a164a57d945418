/*
 * Offers the two localized side labels, Left then Right; a failure reading the resources leaves
 * the list partly or fully empty.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class WallOrientationsSource : List<string>
    {
        public WallOrientationsSource()
        {
            try
            {
                Add(ParatiePlusLocalization.SoilLayerStageDependentDataRes.Left);
                Add(ParatiePlusLocalization.SoilLayerStageDependentDataRes.Right);
            }
            catch { }
        }
    }
}
