/*
 * Holds the two localized choices from the tieback resources, the Si label first and then No.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class YesNoSource : List<string>
    {
        public YesNoSource()
        {
            Add(ParatiePlusLocalization.TieBackPropertyRes.Si);
            Add(ParatiePlusLocalization.TieBackPropertyRes.No);
        }
    }
}
