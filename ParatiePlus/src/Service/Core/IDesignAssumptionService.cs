/*
 * Declares the contract for design assumptions tied to a design section. It sets a section's list,
 * saves a list to a named file, imports one from a file and lists the available standards. It
 * reads or writes a double property chosen by its name as a string. It also creates, or finds, a
 * nominal assumption, the active list, or one assumption by name.
 */
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;


namespace ParatiePlus.Service.Core
{
    public interface IDesignAssumptionService
    {
        void SetDesignAssumption(DesignSection designSection, List<DesignAssumption> designAssumption);

        void SaveDesignAssumptionList(string fileName, List<DesignAssumption> designAssumptionList, string collectionName);

        List<DesignAssumption> ImportDesignAssumptionListFromFile(string fileName);

        List<DesignAssumptionStandard> GetDesignAssumptionStandardList();

        void SetPropertyValueByName(DesignAssumption designAssumption, string nameProperty, double newValue);

        double GetPropertyValueByName(DesignAssumption designAssumption, string nameProperty);

        DesignAssumption CreateNominalDesignAssumption();

        DesignAssumption GetNominalDesignAssumptionByDesignSection(DesignSection designSection);

        List<DesignAssumption> GetDesignAssumptionActiveListByDesignSection(DesignSection designSection);

        DesignAssumption GetDesignAssumptionByName(string daName, DesignSection designSection);
        /// <summary>
        /// Unlike the by-name lookup above, this lookup takes no DesignSection.
        /// </summary>
        DesignAssumption GetById(int id);
    }
}
