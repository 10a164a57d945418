using log4net.Core;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// DrawingObject per i dati di piano per le analisi
    /// </summary>
    public class AnalysisTopLinePartDO : Canvas
    {
        //1a2. Geometria
        /// Informazioni geometriche
        private GeometryInfo GeometryInfo;

        /// paratia di riferimento per il DO
        public Wall Wall;
        /// DependentDataTO della paratia di riferimento
        public StageSlopeAngleDependentDataTO DependentDataTO;

        //2. DrawingObject
        /// Lista delle figure
        private List<BaseFigure> ViewAnalysisTopLinePartFigure, EditAnalysisTopLinePartFigure;
        /// Canvas delle figure
        private Canvas ViewCanvas;
        /// Canvas delle figure sensibili
        private Canvas SensitiveCanvas;
        /// Canvas delle handle
        private Canvas EditCanvas;
        /// Canvas degli overlayed info
        private Canvas OverlayedInfoCanvas;
        /// Canvas info addizionali
        private Canvas ExtraInfoViewCanvas;
        /// <summary>
        /// The extra info has one canvas for the view state and one for the edit state, and
        /// Recalculate shows only one of them.
        /// </summary>
        private Canvas ExtraInfoEditCanvas;
        /// Fase della quale mostro le info
        public Stage Stage;
        /// Sezione di calcolo alla quale appartiene lo stage
        public DesignSection DesignSection  ;
        ///indica se sto disegnando i parametri di resistenza di monte o di valle
        public bool Ka;
        /// booleano che indica se disegnare la handle
        private bool DrawHandler = true;

        /// <summary>
        /// Costruttore principale
        /// </summary>
        /// <param name="geometryInfo">Informazioni geometriche</param>
        /// <param name="externalViewCanvas">Canvas di visualizzazione esterno della figura</param>
        /// <param name="externalSensitiveCanvas">Canvas di visualizzazione esterno sensibile della figura</param>
        /// <param name="externalEditCanvas">Canvas di edit esterno della figura</param>
        /// <param name="externalOverlayedInfoCanvas">Canvas esterno delle informazioni addizionali</param>
        /// <param name="externalExtraInfoCanvas">Canvas esterno delle informazioni aggiuntive</param>
        /// <param name="wall">paratia di riferimento per il DO</param>
        /// <param name="ka">indica se sto al valle o monte</param>
        /// <param name="active">Indica se la fase da mostrare sia attiva o meno</param>
        public AnalysisTopLinePartDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas,  Wall wall, bool ka, bool active)
        {
            // Memorizzo le informazioni sulla geometria
            this.GeometryInfo = geometryInfo;
            // memorizzo se il lato di riferimento
            this.Wall = wall;
            // Setto se monte o valle
            this.Ka=ka;
            // Canvas di visualizzazione della figura
            this.ViewCanvas = new Canvas();
            // Canvas di visualizzazione sensibile della figura
            this.SensitiveCanvas = new Canvas();
            // Canvas di edit/inserimento della figura
            this.EditCanvas = new Canvas();
            // Canvas degli overlayed info della figura
            this.OverlayedInfoCanvas = new Canvas();
            // Both extra info canvases are added to the same outer canvas, and Destroy removes
            // both from it.
            ExtraInfoViewCanvas = new Canvas();
            ExtraInfoEditCanvas = new Canvas();

            // determino la fase (non ha importanza se è la prima o è la seconda, inquanto la verifica è stata assicurata in precedenza)
            this.Stage = ServiceLocator.ApplicationService.CurrentStage;
            // determino la sezione di design alla quale appartiene la stage
            this.DesignSection = this.Stage != null ? this.Stage.Parent : null;

            // Creo le figure
            ViewAnalysisTopLinePartFigure = new List<BaseFigure>();
            EditAnalysisTopLinePartFigure = new List<BaseFigure>();

            //Se sto facendo l'analisi di sovraccarico di tipo slope mostro tutto in grigio perchè è puramente illustrativo
            if (DesignSection.AnalysisProperty.SlopeContribution == SlopeContributionCalculationMode.SURCHARGE)
            {
                // In automatic slope-contribution mode, a grey slope-surcharge figure is added
                // ahead of the normal figure, so it is drawn first and recalculated first.
                ViewAnalysisTopLinePartFigure.Add(new AnalysisTopLinePartSlopeSurchargeFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, active));
                EditAnalysisTopLinePartFigure.Add(new AnalysisTopLinePartSlopeSurchargeFigure(this.GeometryInfo, this.EditCanvas, this.EditCanvas, this, active));
                // DrawHandler is only set here and not read anywhere in this class.
                DrawHandler = false;
            }

            // The normal top-line figure is always added, whatever the slope mode.
            ViewAnalysisTopLinePartFigure.Add(new AnalysisTopLinePartFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, ExtraInfoViewCanvas, this, active));
            EditAnalysisTopLinePartFigure.Add(new AnalysisTopLinePartFigure(this.GeometryInfo, this.EditCanvas, this.EditCanvas, ExtraInfoEditCanvas, this, active));

            externalViewCanvas.Children.Add(this.ViewCanvas); // visualizzazione
            externalSensitiveCanvas.Children.Add(this.SensitiveCanvas); // inserimento + visualizzazione sensibile
            externalEditCanvas.Children.Add(this.EditCanvas); // visualizzazione + edit
            externalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas); // visualizzazione + handle
            externalExtraInfoCanvas.Children.Add(this.ExtraInfoViewCanvas); // visualizzazioneExtra
            externalExtraInfoCanvas.Children.Add(this.ExtraInfoEditCanvas); // visualizzazioneExtra edit
        }
        #region Funzioni per l'edit
        /// <summary>
        /// Crea le handle per il modifica
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="overlayedInfoCanvas"></param>
        /// <param name="topLinePartTO"></param>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, TopLinePartTO topLinePartTO)
        {
        }



        /// <summary>
        /// Metodo di supporto per definire la posizione della handle.
        /// Utilizzo la posizione della handle di sinistra e della handle di destra
        /// per centrare l'handle
        /// </summary>
        /// <returns>Se riesce ritorna il PointXZ, altrimenti null</returns>
        private PointXZ GetPointXZForHandler()
        {
            // Both points stay null, so this method always returns null.
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;

            PointXZ pXZL = null;
            PointXZ pXZR = null;


            if (pXZL != null && pXZR != null)
                return new PointXZ((pXZL.X.Value.Value + pXZR.X.Value.Value) / 2, (pXZL.Z.Value.Value + pXZR.Z.Value.Value) / 2);

            return null;
        }

        /// <summary>
        /// Ritorna il nuovo valore dell'angolo di inclinazione beta da assegnare al modello in base alla posizione della handle
        /// </summary>
        /// <param name="pXZ"></param>
        /// <returns></returns>
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle GetNewBetaAfterDrag(PointXZ pXZ)
        {
            return null;
        }
        #endregion Funzioni per l'edit

        #region Funzioni del DrawingObject
        /// <summary>
        /// Ricalcola i dati e le figure per il DrawingObject
        /// </summary>
        public void Recalculate()
        {
            // Qualche fase risulta selezionata
            bool feselected = false;
            // Any one selected figure in the view list is enough to switch the whole object to
            // edit display.
            foreach (BaseFigure fe in ViewAnalysisTopLinePartFigure)
            {
                if (fe.Selected)
                    feselected = true;
            }
            // Non ci sono figure selezionate
            if (!feselected)
            {
                // Modifico gli stati di visibilità dei canvas
                this.ViewCanvas.Visibility = System.Windows.Visibility.Visible;
                this.ExtraInfoViewCanvas.Visibility = System.Windows.Visibility.Visible;
                this.EditCanvas.Visibility = System.Windows.Visibility.Hidden;
                this.ExtraInfoEditCanvas.Visibility = System.Windows.Visibility.Hidden;
                // Ricalcolo le figure
                if (ViewAnalysisTopLinePartFigure != null)
                {
                    foreach (BaseFigure baseFigure in ViewAnalysisTopLinePartFigure)
                    {
                        baseFigure.Recalculate();
                    }
                }
            }
            else
            {
                // Modifico gli stati di visibilità dei canvas
                this.ViewCanvas.Visibility = System.Windows.Visibility.Hidden;
                this.ExtraInfoViewCanvas.Visibility = System.Windows.Visibility.Hidden;
                this.EditCanvas.Visibility = System.Windows.Visibility.Visible;
                this.ExtraInfoEditCanvas.Visibility = System.Windows.Visibility.Visible;
                // Ricalcolo le figure selezionate
                if (EditAnalysisTopLinePartFigure != null)
                {
                    foreach (BaseFigure baseFigure in EditAnalysisTopLinePartFigure)
                    {
                        baseFigure.Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// Rimuove le figure dal drawingobject
        /// </summary>
        /// <param name="sensitiveCanvas">Il canvas delle figure sensibili dove rimuovere le figure</param>
        /// <param name="extraInfoCanvas">Canvas dove rimuovere le informazioni aggiuntive</param>
        public void Destroy(Canvas sensitiveCanvas, Canvas extraInfoCanvas)
        {
            // The extra info canvases are detached first, whether or not the figure lists are
            // null.
            extraInfoCanvas.Children.Remove(this.ExtraInfoViewCanvas);
            extraInfoCanvas.Children.Remove(this.ExtraInfoEditCanvas);
            // Distrugge le figure
            if (ViewAnalysisTopLinePartFigure != null)
            {
                // Only the sensitive and extra info canvases are detached; the view, edit and
                // overlay canvases stay attached to their outer canvases.
                sensitiveCanvas.Children.Remove(this.SensitiveCanvas);
                foreach (BaseFigure baseFigure in ViewAnalysisTopLinePartFigure)
                {
                    baseFigure.Destroy();
                }
            }
            if (EditAnalysisTopLinePartFigure != null)
            {
                foreach (BaseFigure baseFigure in EditAnalysisTopLinePartFigure)
                {
                    baseFigure.Destroy();
                }
            }
        }
        #endregion Funzioni del DrawingObject
    }

    /// <summary>
    /// Classe che effettua il binding tra i dati di Punti e la sua AnalysisTopLinePartPointHandle
    /// </summary>
    public class AnalysisTopLinePartPointSourceObject
    {
        /// <summary>
        /// Costruttore principale
        /// </summary>
        /// <param name="dependentDataTO"></param>
        /// <param name="handle"></param>
        public AnalysisTopLinePartPointSourceObject(StageSlopeAngleDependentDataTO dependentDataTO, AnalysisTopLinePartPointHandle handle)
        {
            // Links the stage slope data being edited to the handle that shows it.
            this.DependentDataTO = dependentDataTO;
            this.Handle = handle;
        }

        /// <summary>
        /// Dati per l'analisi
        /// </summary>
        public StageSlopeAngleDependentDataTO DependentDataTO { get; set; }

        /// <summary>
        /// AnalysisTopLinePartPointHandle associata come handle di modifica
        /// </summary>
        public AnalysisTopLinePartPointHandle Handle { get; set; }
    }
}
