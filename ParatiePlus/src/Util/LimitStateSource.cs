/*
 * Fixed list of six limit state values for use as a selection source; the order of the Add calls
 * sets the list order.
 */
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System;

namespace ParatiePlus.Util
{
    public class LimitStateSource : List<LimitStateEnum>
    {
        public LimitStateSource()
        {
            try
            {
                Add(LimitStateEnum.ULTIMATE);
                Add(LimitStateEnum.GEO);
                Add(LimitStateEnum.SERVICE);
                Add(LimitStateEnum.SERVICE_RARE);
                Add(LimitStateEnum.SERVICE_FREQUENT);
                Add(LimitStateEnum.SERVICE_PERMANENT);

            }
            catch (Exception) { }
        }
    }
}
