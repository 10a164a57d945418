using ParatiePlusModel.Model;
using System.Collections.Generic;
using System;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Fixed list of plastic hinge algorithms for pickers, in display order.
    /// </summary>
    internal class PlasticHingeAlgorithmTypeSource : List<PlasticHingeAlgorithmTypeEnum>
    {
        public PlasticHingeAlgorithmTypeSource()
        {
            try
            {
                Add(PlasticHingeAlgorithmTypeEnum.IDC);
                Add(PlasticHingeAlgorithmTypeEnum.NTCONLY);
                Add(PlasticHingeAlgorithmTypeEnum.USER);
            }
            catch (Exception) { }
        }
    }
}
