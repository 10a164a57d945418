using QuaveVia;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Xml;

namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Global stability contract. Besides runs and results, it holds a current-FS counter, so the
    /// navigation calls below change shared state.
    /// </summary>
    public interface ISlopeStabilityService
    {
        /// <summary>
        /// Avvia l'analisi di stabilità e salva le superfici di rottura e i risultati trovati su di una "Stage"
        /// </summary>
        /// <param name="project">Project</param>
        /// <param name="stage">Stage</param>
        /// <param name="designAssumption">DesignAssumption</param>
        /// <param name="singleRun">Valore che indica se l'analisi è unica o verà seguita dalla progettazione</param>
        void RunAnalysis(Project project, Stage stage, DesignAssumption designAssumption, bool? singleRun = true);


        /// <summary>
        /// Verifica se la superficie di scorrimento assegnta alla Stage è compatibile con il modello di analisi "Creep or Block"
        /// </summary>
        /// <param name="project"></param>
        /// <param name="stage"></param>
        /// <param name="designAssumption"></param>
        /// <returns>string, con eventuali messaggi di avvertimento</returns>
        string CheckIfSlopeStabilityIsAdmittable(Project project, Stage stage, DesignAssumption designAssumption);

        /// <summary>
        /// Ottiene il numero di lunings non appartenenti alla supefici di scorrimento salvata nei parametri di analisi
        /// </summary>
        /// <param name="stage"></param>
        /// <returns></returns>
        int NotConsideredElementsNumber(Stage stage);

        /// <summary>
        /// Carica i risultati precedenti da file
        /// </summary>
        /// <param name="temp">Percorso della cartella temp</param>
        void LoadResults(string temp, string VspResultsFileName);

        /// <summary>
        /// Salva i risultati sul file XmlSlopeStabilityResults.xml
        /// </summary>
        /// <param name="settings">System.Xml.XmlWriterSettings</param>
        /// <param name="temp">stringa contenente il path alla cartella Temp</param>
        /// <param name="VspResultsFileName">nome del file sul cu salvare i difusti</param>
        void SaveResults(XmlWriterSettings settings, string temp, string VspResultsFileName);

        /// <summary>
        /// Abortisce l'analisi in corso
        /// </summary>
        void StopAnalysis();

        /// <summary>
        /// Restituisce i Fattori di sicurezza relativi a stage
        /// </summary>
        /// <returns></returns>
        List<SlopeStabilityResults> GetResults(Stage stage, DesignAssumption designAssumption);
        /// <summary>
        /// Minimum results for the same stage and assumption as GetResults.
        /// </summary>
        List<SlopeStabilityResults> GetMinResults(Stage stage, DesignAssumption designAssumption);

        /// <summary>
        /// Invalida i risultati ricevuti in input.
        /// </summary>
        /// <param name="stageId">Id della stage per il quale si vogliono cancellare i risultati</param>
        /// <param name="notify">Valore che indica se notificare o meno l'opereazione, durante la fase di progettazione deve essere inviato come false</param>
        void InvalidateResults(int stageId, bool notify = true);

        /// <summary>
        /// Cancella l'oggetto di risultato salvato in memoria
        /// </summary>
        /// <param name="designSectionID">Id della design section alla quale è associato il risultato da cancellare</param>
        void ClearResult(int designSectionID);

        /// <summary>
        /// Cancella tutte le soluzioni per la stabilità globale presenti in memoria
        /// </summary>
        void ClearAllResult();

        /// <summary>
        /// Restituisce True se sono presenti risultati per l'analisi di stabilità globale
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>Vero se sono presenti risultati per l'analisi di stabilità globale</returns>
        bool AreValidResultsPresent(Stage stage, DesignAssumption designAssumption);
        /// <summary>
        /// Checks a stage without a design assumption, unlike the overload above.
        /// </summary>
        bool AreValidResultsPresent(Stage stage);

        /// <summary>
        /// Restitusce  True se sono presenti risultati per l'analisi di stabilità globale
        /// </summary>
        /// <returns>Vero se sono presenti risultati per l'analisi di stabilità globale</returns>
        bool AreResultsPresentInProject();

        /// <summary>
        /// Restituisce la lista degli id dei cerchi relativi alle scarpate stabilizzate
        /// </summary>
        /// <param name="stage"></param>
        /// <returns></returns>
        List<FoSContourSegment> GetFoSContour(SlopeStabilityAnalysisProperty slopeProperty,Stage stage, DesignAssumption designAssumption);


        /// <summary>
        /// Restituisce l'array di altezze Z dei cerchi di scorrimento relativi alle scarpate stabilizzate
        /// </summary>
        /// <param name="stage"></param>
        /// <returns></returns>
        double[] CreateArrayZ(SlopeStabilityAnalysisProperty slopeProperty, List<SlopeStabilityResults> results);


        /// <summary>
        /// Returns the results behind the FoS contour for the given analysis property.
        /// </summary>
        List<SlopeStabilityResults> GetFoSContourResult(SlopeStabilityAnalysisProperty slopeProperty,Stage stage, DesignAssumption designAssumption);


        /// <summary>
        /// Returns a transfer object, not the model property itself.
        /// </summary>
        SlopeStabilityAnalysisPropertyTO CreateDefaultSlopeStabilityAnalysisProperty(Stage stage);

        /// <summary>
        /// Restituisce FS massimo
        /// </summary>
        /// <param name="results">List SlopeStabilityResults</param>
        /// <returns></returns>
        SlopeStabilityResults GetMaxFS(List<SlopeStabilityResults> results);

        /// <summary>
        /// Restituisce FS massimo nel result NON FILTRATO
        /// </summary>
        /// <returns></returns>
        SlopeStabilityResults GetMaxFS();

        /// <summary>
        /// Restituisce FS minimo nel result NON FILTRATO
        /// </summary>
        /// <returns></returns>
        SlopeStabilityResults GetMinFS();

        /// <summary>
        /// Restituisce FS minimo
        /// </summary>
        /// <param name="results">List SlopeStabilityResults</param>
        /// <returns></returns>
        SlopeStabilityResults GetMinFS(List<SlopeStabilityResults> results);

        /// <summary>
        /// Restituisce FS minimo
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <param name="designAssumption">designAssumption</param>
        /// <returns></returns>
        SlopeStabilityResults GetMinFS(Stage stage, DesignAssumption designAssumption);


        /// <summary>
        /// Converts the input point, expressed in the circular slip surface coordinate system, ie R and S,
        /// into coordinates X and Z.
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        PointXZ ConvertPointFromRSToXZ(PointRS point, SlopeStabilityAnalysisProperty slopeProperty);

        /// <summary>
        /// Datasets the isocurve0 to decisive points, outlining the curve in the selected FoS.
        /// </summary>
        /// <param name="stage"></param>
        /// <returns>A list of PointXZ points.</returns>
        List<PointXZ> getIsocurve0(Stage stage);

        /// <summary>
        /// Returns the range of Z coordinates of the selected critical surface.
        /// </summary>
        /// <param name="result"></param>
        /// <returns>[minZ, maxZ]</returns>
        System.Tuple<double, double> GetCriticalSurfaceZboundaries(SlopeStabilityResults result);

        /// <summary>
        /// Returns the distribution of normal or tangent forces along the input critical surface
        /// together with the total value of this force as resulting from the Bishop calculation.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        System.Tuple<List<ParatiePlus.Util.CoordinateValuePair>, double> GetCriticalSurfaceForces(SlopeStabilityResults result,
            SlopeStabilityCriticalSurfaceForce type);

        /// <summary>
        /// Sets the FS counter to a user defined [1, Number of FSs]
        /// </summary>
        /// <param name="index"></param>
        void SetSelectedFS(int index);

        /// <summary>
        /// Increments the critical surface viewed counter to the following.
        /// </summary>
        /// <returns>The first critical surface on top of each stack if input
        /// iterator is out of range.</returns>
        void GetNextFS();

        /// <summary>
        /// Decrements the critical surface viewed counter to the next lower FoS.
        /// </summary>
        /// <returns>The last critical surface on top of each stack if input
        /// iterator is negative.</returns>
        void GetPreviousFS();

        /// <summary>
        /// Returns the critical surface indexed at the current iteration. Has the side
        /// effect to reset the iterator variable to 0 whenever it exceeds the list size.
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="DA"></param>
        SlopeStabilityResults GetCurrentFS(Stage stage, DesignAssumption DA);

        /// <summary>
        /// Returns the critical surface indexed at the current iteration. Has the side
        /// effect to reset the iterator variable to 0 whenever it exceeds the list size.
        /// </summary>
        /// <param name="results"></param>
        SlopeStabilityResults GetCurrentFS(List<SlopeStabilityResults> results = null);

        /// <summary>
        /// Returns true if the current counter is at last element of the pile
        /// </summary>
        /// <returns></returns>
        bool FSisMax();

        /// <summary>
        /// Set UserConsPlus Selection To This - Visibility all
        /// </summary>
        /// <param name="results"></param>
        /// <param name="i"></param>
        void SetUserSelectionToThis(List<SlopeStabilityResults> results, int i);

        /// <summary>
        /// return selected index results set by user
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        int GetUserSelectionToThis(List<SlopeStabilityResults> results);

        /// <summary>
        /// Set UserConsPlus Selection To Min
        /// </summary>
        /// <param name="results"></param>
        void SetUserSelectionToMin(List<SlopeStabilityResults> results);


        /// <summary>
        /// Returns true if the current counter is at first element of the pile
        /// </summary>
        /// <returns></returns>
        bool FSisMin();

        /// <summary>
        /// Returns the current number of FS
        /// </summary>
        /// <returns></returns>
        int GetCurrentFSCounter();

        /// <summary>
        /// Returns true if the global stability analysis was run as a single run.
        /// </summary>
        /// <returns></returns>
        bool IsSingleRun();

        /// <summary>
        /// Restituisce true se l'analisi calcolo globale è stata cancellata durante la progettazione o no.
        /// </summary>
        /// <returns></returns>
        bool IsCancelled();

        /// <summary>
        /// Takes no arguments and returns nothing, so its effects are on the service's held
        /// results.
        /// </summary>
        void CheckSlopeStabilityResults();

        /// <summary>
        /// notify defaults to true; pass false where notifications must be kept quiet, as
        /// InvalidateResults asks during design.
        /// </summary>
        void InvalidateResultOnAllDesignSection(bool notify = true);
        /// <summary>
        /// Restituisce il numero di FSs non filtrati
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="designAssumption"></param>
        /// <returns></returns>
        int GetResultsCountNotFiltered(Stage stage, DesignAssumption designAssumption);
    }
}
