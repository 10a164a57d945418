/*
 * A string list filled on construction with the two localized clay soil type texts, drained first;
 * an exception while adding them is swallowed.
 */
using ParatiePlusLocalization;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class ClayBehaviourSource : List<string>
    {
        public ClayBehaviourSource()
        {
            try
            {
                this.Add(SoilPropertyRes.SoilType_ClayDrained);
                this.Add(SoilPropertyRes.SoilType_ClayUnrained);
            }
            catch { }
        }
    }
}
