/*
 * Draws the slices of the current critical slip surface for one stage and design assumption. It
 * also shows an extra-info panel that is told whether that surface is also the minimum-FS one. The
 * constructor fetches the current and minimum FS results first, because both the slice figure and
 * the panel are built from them. It then attaches five private child canvases to the caller's
 * canvases. Recalculate and Destroy pass on to the slice figure and the panel, and Destroy also
 * detaches the child canvases.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;
using ParatiePlus.Drawing.Util;
using QuaveVia;
using LogManager = log4net.LogManager;
using ILog = log4net.ILog;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityCriticalSurfaceSlicesDO : System.Windows.Controls.Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityCriticalSurfaceSlicesDO));
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private Stage Stage;
        private DesignAssumption DesignAssumption;
        SlopeStabilityResults Result;
        SlopeStabilityResults Minresult;
        /// <summary>
        /// True when the service returned the same result for the current FS and the minimum FS;
        /// the extra-info figure receives this flag.
        /// </summary>
        bool _currentIsMin;

        /// <summary>
        /// Exactly one slice figure, created in the constructor and never replaced.
        /// </summary>
        private SlopeStabilityCriticalSurfaceSlicesFigure CriticalSurfaceSlices;

        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

        private Canvas ExternalViewCanvas;
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;
        private Canvas ExternalOverlayedInfoCanvas;
        private Canvas ExternalExtraInfoCanvas;

        private SlopeStabilityCriticalSurfacesExtraInfoFigure ExtraInfoFigure = new SlopeStabilityCriticalSurfacesExtraInfoFigure();

        public SlopeStabilityCriticalSurfaceSlicesDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
                                    Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas,
                                    Stage stage, DesignAssumption designAssumption = null)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;
            this.Stage = stage;
            this.DesignAssumption = designAssumption;

            this.ViewCanvas = new Canvas();
            this.SensitiveCanvas = new Canvas();
            this.EditCanvas = new Canvas();
            this.OverlayedInfoCanvas = new Canvas();
            this.ExtraInfoCanvas = new Canvas();

            this.ExternalViewCanvas = externalViewCanvas;
            this.ExternalSensitiveCanvas = externalSensitiveCanvas;
            this.ExternalEditCanvas = externalEditCanvas;
            this.ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            this.ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            // Fills Result and _currentIsMin. The slice figure and extra-info figure read both, so
            // this call has to come first.
            this.GetCurrentFSResult();
            this.CreateFigures();
            this.ExtraInfoFigure = new SlopeStabilityCriticalSurfacesExtraInfoFigure(
                this.GeometryInfo,
                this.ExtraInfoCanvas,
                this.Result, this._currentIsMin);

            this.ExternalViewCanvas.Children.Add(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Add(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Add(this.ExtraInfoCanvas);
        }

        public void Recalculate()
        {
            // Called without a null check because the constructor always assigns this figure
            // before returning.
            this.CriticalSurfaceSlices.Recalculate();
            if (this.ExtraInfoFigure != null && this.Result != null)
            {
                this.ExtraInfoFigure.Recalculate();
            }
        }

        public void Destroy()
        {
            this.CriticalSurfaceSlices.Destroy();
            if (this.ExtraInfoFigure != null)
            {
                this.ExtraInfoFigure.Destroy();
            }

            // Only the private layers are detached; the caller's canvases and their other children
            // stay in place.
            this.ExternalViewCanvas.Children.Remove(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Remove(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Remove(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Remove(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Remove(this.ExtraInfoCanvas);
        }

        private void GetCurrentFSResult()
        {
            // An explicit design assumption wins; otherwise the application's current one is used.
            DesignAssumption designSituation = this.DesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
            var slopeService = ServiceLocator.SlopeStabilityService;
            this.Result = slopeService.GetCurrentFS(this.Stage, designSituation);
            this.Minresult = slopeService.GetMinFS(this.Stage, designSituation);
            this._currentIsMin = false;
            // Compared with ==, so the flag depends on how SlopeStabilityResults defines equality
            // for the two returned objects.
            if(this.Minresult == this.Result)
            {
                this._currentIsMin = true;
            }
        }

        private void CreateFigures()
        {
            // The slice figure draws into the private view and sensitive layers and is tied to the
            // current FS result only.
            var figure = new SlopeStabilityCriticalSurfaceSlicesFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, this.Result);
            this.CriticalSurfaceSlices = figure;
        }
    }
}
