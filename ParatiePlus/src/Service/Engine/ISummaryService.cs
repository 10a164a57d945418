using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Summary contract: text per design section and assumption, plus the grid headers and
    /// warnings.
    /// </summary>
    public interface ISummaryService
    {

        /// <summary>
        /// Restituisce il sommario testuale dei risultati dell'analisi
        /// </summary>
        /// <returns>string</returns>
        string GetSummaryText(DesignSection designSection, DesignAssumption designAssumption);

        /// <summary>
        /// Restituisce la lista di intestazioni da utilizzare per la griglia del sommario
        /// </summary>
        /// <returns>IEnumerable di string</returns>
        List<string> GetHeaderList();

        /// <summary>
        /// Restituisce la lista di HtmlSummaryResultWarning
        /// </summary>
        /// <returns>IEnumerable di HtmlSummaryResultWarning</returns>
        List<string> GetWarningList();


    }
}
