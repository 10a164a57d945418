using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using SeepageAnalysis.Output;
using System.Collections.Generic;
using System.Xml;
using seep;
using ContourPressure = SeepageAnalysis.Output.ContourPressure;
using Arrow = SeepageAnalysis.Output.Arrow;

namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Seepage contract: runs analyses, builds meshes and exposes flow results per stage.
    /// </summary>
    public interface IFiltrationService
    {
        #region Analysis
        /// <summary>
        /// Effettua un testo del servizio Seepage.
        /// </summary>
        void RuntTest();
        /// <summary>
        /// Esegue un analisi Seepage su di una fase selezionata con possibilità di gestire schermi diaframma
        /// </summary>
        /// <param name="project">ParatiePlusModel.Model.ModelObjectProject</param>  
        /// <param name="stage">ParatiePlusModel.Model.ModelObjectStage</param> 
        void RunAnalysisOnSelectedStage(Project project, Stage stage, bool? singleRun = true);
        /// <summary>
        /// Esegue un analisi Seepage su di una fase selezionata senza schermi diaframma
        /// </summary>
        /// <param name="project">ParatiePlusModel.Model.ModelObjectProject</param>  
        /// <param name="stage">ParatiePlusModel.Model.ModelObjectStage</param> 
        void RunAnalysisOnSelectedStageWithNoInteraction(Project project, Stage stage);

        /// <summary>
        /// Design section runs come in an interactive form and a no-interaction form, mirroring the
        /// stage runs.
        /// </summary>
        void RunAnalysisOnDesignSection(Project project, DesignSection designSection);
        void RunAnalysisOnDesignSectionWithNoInteraction(Project project, DesignSection designSection);
        #endregion

        #region Creazioni Mesh
        /// <summary>
        /// Crea una Mesh a partire da un modella Project e una Stage.
        /// </summary>
        /// <param name="project">ParatiePlusModel.Model.ModelObjectProject</param>  
        /// <param name="stage">ParatiePlusModel.Model.ModelObjectStage</param>
        /// <param name="ignoreWall">Ingore Screen</param>
        /// <param name="ignoreWater">Ignore Water</param>
        /// <returns>ParatiePlusModel.Model.SeepageMesh.</returns>
        SeepageMesh CreateMesh(Project project, Stage stage, bool ignoreWall = false, bool ignoreWater = false, bool ignoreDryZone = true, bool collapseEdge = true);

        /// <summary>
        /// Crea la geometria da passare a Flac.
        /// </summary>
        /// <param name="Flac2DInterfacePropertiesTO">Parametri di input necessari.</param>
        /// <returns>Scrive su file la geometria da passare a Flac.</returns>
        string GeometryForFlac(Flac2DInterfacePropertiesTO Flac2DInterfacePropertiesTO);
        /// <summary>
        /// Fills the two lists passed by ref. collapseEdge defaults to true, matching the
        /// CreateMesh default.
        /// </summary>
        void GetPointsAndLinesLists(List<SeepageRegion> regions, ref List<SeepagePoint> resultPoints, ref List<SeepageLine> resultLine, bool collapseEdge = true);
        #endregion

        #region Output
        /// <summary>
        /// Salva i risultati dell'analisi sul file XmlSeepageResults.xml
        /// </summary>
        /// <param name="settings"> T:System.Xml.XmlWriterSettings</param>
        /// <param name="folder">stringa contenente il path alla cartella Temp</param>
        /// <param name="SeepageResultsFileName">stringa contenente il nome del file sul quale salvare i risultati</param>
        void SaveResults(XmlWriterSettings settings, string folder, string SeepageResultsFileName);

        /// <summary>
        /// Carica i risultati dell'analisi dal file XmlSeepageResults.xml
        /// </summary>
        /// <param name="folder">stringa contenente il path alla cartella Temp</param>
        /// <param name="SeepageResultsFileName">stringa contenente il nome del file dal quale caricare i risultati</param>
        void LoadResults(string folder, string SeepageResultsFileName);
        /// <summary>
        /// Controllo a livello di service per vedere se ci sono risultati di analisi di filtrazione presenti
        /// </summary>
        /// <returns>Vero se ci sono presenti risultati filtrazione</returns>
        bool ArePresentResultsInProject();

        /// <summary>
        /// Controlla se ci sono risultati a livello di Design Section
        /// </summary>
        /// <param name="designSection"></param>
        /// <returns></returns>
        bool AreResultsUpToDate(DesignSection designSection);

        /// <summary>
        /// Validity is checked per stage or per design section; the two overloads differ only by
        /// scope.
        /// </summary>
        bool AreValidAnalysisResultsPresent(Stage stage);
        bool AreValidAnalysisResultsPresent(DesignSection designSection);

        /// <summary>
        /// Invalidation works at three scopes: all results, one stage, or one design section. Each
        /// notifies unless notify is false.
        /// </summary>
        void InvalidateAnalysisResults(bool notify = true);
        void InvalidateAnalysisResults(Stage stage, bool notify = true);
        void InvalidateAnalysisResults(DesignSection section, bool notify = true);

        /// <summary>
        /// Restituisce la freccia massima nel baricentro delle linee rappresentative del flusso calcolato nella fase selezionata,
        /// un nodo ogni DELTANODE linee (policy per ridurre le frecce)
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>double</returns>
        double GetMaxArrow(Stage stage);

        /// <summary>
        /// Restituisce la lista degli isocurve con il valore delle isolinee
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>Lista di SeepageAnalysis.Output.IsoCurve</returns>
        List<IsoCurve> GetIsoCurves(Stage stage);
        /// <summary>
        /// Filtered form of GetIsoCurves, restricted to one IsoCurveTypeEnum type.
        /// </summary>
        List<IsoCurve> GetIsoCurvesByType(Stage stage, IsoCurveTypeEnum type);

        /// <summary>
        /// Restituisce la lista dei contorni a pressione costante con il valore di pressione
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>Lista di SeepageAnalysis.Output.ContourPressure</returns>
        List<ContourPressure> GetContourPressures(Stage stage);

        /// <summary>
        /// Restituisce le frecce che individuano i vettori velocità di flusso
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>Lista di SeepageAnalysis.Output.Arrow</returns>
        List<Arrow> GetArrows(Stage stage);

        /// <summary>
        /// Restituisce i punti relativi alle pressioni su una parete.
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <param name="isLeftSide">Vero se </param>
        /// <returns>Lista di PointZP</returns>
        List<PointZP> GetPressuresOnWall(Wall wall, Stage stage, bool isLeftSide);

        /// <summary>
        /// Restituisce le elevazioni delle linee isopieziometriche presenti nella fase.
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>Lista di SeepageAnalysis.Output.IsoCurves</returns>
        List<IsoCurve> GetWaterLineCurves(Stage stage);

        /// <summary>
        /// Restituisce degli elementi di disegno per rappresentare la Mash calcolata per SEEP/2D
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <returns>MeshResult</returns>
        MeshResult GetMesh(Stage stage);

        /// <summary>
        /// Raw seep output for the stage, alongside the shaped results above.
        /// </summary>
        seep.Output GetSeepOutput(Stage stage);

        /// <summary>
        /// Pressures are taken per design section, not per stage.
        /// </summary>
        SeepagePressures GetSeepagePressures(DesignSection designSection);

        /// <summary>
        /// Restituisce True se l'analisi di filtrazione è stata eseguita come analisi unica
        /// </summary>
        /// <returns>Vero se analisi unica</returns>
        bool IsSingleRun();

        #endregion
    }
}
