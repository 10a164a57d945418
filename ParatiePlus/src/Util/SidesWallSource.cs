/*
 * Prepares a list of two localized strings, the Drive label then the Resist label, read from
 * SoilLayerStageDependentDataRes. A failure while reading them is swallowed.
 */
using System.Collections.Generic;

using ParatiePlusModel.Model;
using ParatiePlusLocalization;


namespace ParatiePlus.Util
{
    public class SidesWallSource : List<string>
    {
        public SidesWallSource() : base()
        {
            try
            {
                Add(SoilLayerStageDependentDataRes.Drive);
                Add(SoilLayerStageDependentDataRes.Resist);
            }
            catch
            {
            }
        }
    }
}
