/*
 * Fixed list of the three plastic hinge algorithm types, in the order added, for use as a
 * selection source.
 */
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System;

namespace ParatiePlus.Util
{
    internal class PlasticHingeAlgorithmTypeSource : List<PlasticHingeAlgorithmTypeEnum>
    {
        public PlasticHingeAlgorithmTypeSource()
        {
            try
            {
                Add(PlasticHingeAlgorithmTypeEnum.LAGRANGE);
                Add(PlasticHingeAlgorithmTypeEnum.PENALTY);
                Add(PlasticHingeAlgorithmTypeEnum.DIRECT);
            }
            catch (Exception) { }
        }
    }
}
