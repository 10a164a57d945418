/*
 * Prepares a list of three slope stability methods in this order: BISHOP, MORGENSTERN_PRICE,
 * JANBU. An exception while adding is swallowed, and the items added so far are kept.
 */
using System.Collections.Generic;

using ParatiePlusModel.Model;

namespace ParatiePlus.Util
{
    public class SlopeStabilityMethodTypeSource : List<SlopeStabilityMethodTypeEnum>
    {
        public SlopeStabilityMethodTypeSource() : base()
        {
            try
            {
                
                Add(SlopeStabilityMethodTypeEnum.BISHOP);
                Add(SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE);
                Add(SlopeStabilityMethodTypeEnum.JANBU);
            }
            catch
            {
            }
        }
    }
}
