/*
 * Holds a named set of design assumptions with a flag name. The three-argument constructor stores
 * the given list by reference, so later changes to that list show through DesignAssumptionList.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    public class DesignAssumptionStandard
    {

        public DesignAssumptionStandard()
        {
        }

        public DesignAssumptionStandard(string name, string flagName, List<DesignAssumption> designAssumptionList)
        {
            this.DesignAssumptionList = designAssumptionList;
            this.Name = name;
            this.FlagName = flagName;
        }

        public string Name { get; set; }

        public string FlagName { get; set; }

        public List<DesignAssumption> DesignAssumptionList { get; set; }
    }
}
