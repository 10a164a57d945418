/*
 * Declares one operation that runs a seepage analysis for a project stage over a given mesh.
 */
using seep;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using SeepageAnalysis.Output;

namespace SeepageAnalysis.Engine
{
    public interface ISeepageAnalysisEngine
    {
        seep.Output Execute(Project project, Stage stage, SeepageMesh seepageMesh, bool emptyTemporaryFolder, ref SeepageResult results);
    }
}
