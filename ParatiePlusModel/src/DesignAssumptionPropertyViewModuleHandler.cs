/*
 * Builds a new list that holds every value of DesignAssumptionPropertyViewModuleEnum, in the order
 * Enum.GetValues returns them. Callers can change the returned list without affecting any other
 * call.
 */
using System;
using System.Collections.Generic;

namespace ParatiePlusModel.Model
{
    public class DesignAssumptionPropertyViewModuleHandler
    {
        #region Methods

        public static List<DesignAssumptionPropertyViewModuleEnum> GetAllModuleAnalysis()
        {
            List<DesignAssumptionPropertyViewModuleEnum> result = new List<DesignAssumptionPropertyViewModuleEnum>();

            // If the enum has members that share a value, that value is added once for each such
            // member.
            foreach (DesignAssumptionPropertyViewModuleEnum enumValue in Enum.GetValues(typeof(DesignAssumptionPropertyViewModuleEnum)))
            {
                result.Add(enumValue);
            }

            return result;
        }
        #endregion Methods
    }
}
