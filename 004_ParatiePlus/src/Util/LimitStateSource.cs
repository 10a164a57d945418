using ParatiePlusModel.Model;
using System.Collections.Generic;
using System;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Fixed order of limit states shown in pickers. The order here is the display order,
    /// independent of the enum's numeric order.
    /// </summary>
    public class LimitStateSource : List<LimitStateEnum>
    {
        public LimitStateSource()
        {
            try
            {
                Add(LimitStateEnum.EC7_DA1_C1);
                Add(LimitStateEnum.EC7_DA1_C2);
                Add(LimitStateEnum.EC7_DA2);
                Add(LimitStateEnum.EC7_DA3);
                Add(LimitStateEnum.UserDefined);
                Add(LimitStateEnum.Seismic);

            }
            catch (Exception) { }
        }
    }
}
