/*
 * Declares the contract for running an analysis and reporting on model objects. Execute returns
 * nothing. GetSummary and Check each return a list of strings for one model object within a
 * project. Four settable int-keyed dictionaries hold temporary folder, input, output and journal
 * file names.
 */
using ParatieAnalysis.Exception;
using ParatieAnalysis.Input;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatieAnalysis.Engine
{
    public interface IParatieAnalysisEngine
    {
        /// <summary>
        /// seepagePressures defaults to null, so callers without seepage data can omit it.
        /// </summary>
        void Execute(string version, Project project, DesignSection designSection, bool emptyTemporaryFolder, SeepagePressures seepagePressures = null);

        List<string> GetSummary(BaseModelObject modelObject, Project project);
        List<string> Check(BaseModelObject modelObject, Project project);

        Dictionary<int, string> TemporaryFolderPath { get; set; }
        Dictionary<int, string> InputFileName { get; set; }
        Dictionary<int, string> OutputFileName { get; set; }
        Dictionary<int, string> JournalFileName { get; set; }
    }
}
