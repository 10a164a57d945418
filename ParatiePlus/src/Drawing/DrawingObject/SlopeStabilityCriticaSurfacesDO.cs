/*
 * Draws the critical slip surfaces stored for one stage and design assumption as coloured figures.
 * Each surface is coloured by its factor of safety (FS). The constructor makes five private child
 * canvases and asks CreateFigures to build one figure per usable result. It then builds the
 * extra-info figure and hangs each child canvas on the matching external canvas. Recalculate
 * refreshes the figures in place. Destroy takes them down and detaches the child canvases, undoing
 * what the constructor added.
 */
using System;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;
using ParatiePlus.Drawing.Util;
using QuaveVia;
using System.Collections.Generic;
using ParatiePlusModel.Model;
using System.Windows.Media;
using log4net;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityCriticaSurfacesDO : System.Windows.Controls.Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityCriticaSurfacesDO));
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private Stage Stage;
        private DesignAssumption DesignAssumption;
        SlopeStabilityResults Result;

        /// <summary>
        /// Filled by CreateFigures in reverse of the order the service returns results, because its
        /// loop runs from the last index down.
        /// </summary>
        private List<SlopeStabilityCriticalSurfacesFigure> CriticalSurfaces = new List<SlopeStabilityCriticalSurfacesFigure>();

        /// <summary>
        /// Private layers owned by this object; the figures draw into them, and Destroy detaches
        /// them from the external canvases as a unit.
        /// </summary>
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

        /// <summary>
        /// Host canvases supplied by the caller; only the private layers above are added to or
        /// removed from them.
        /// </summary>
        private Canvas ExternalViewCanvas;
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;
        private Canvas ExternalOverlayedInfoCanvas;
        private Canvas ExternalExtraInfoCanvas;

        /// <summary>
        /// The constructor replaces this default instance once CreateFigures has set Result.
        /// </summary>
        private SlopeStabilityCriticalSurfacesExtraInfoFigure ExtraInfoFigure = new SlopeStabilityCriticalSurfacesExtraInfoFigure();

        public SlopeStabilityCriticaSurfacesDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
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

            this.CriticalSurfaces = new List<SlopeStabilityCriticalSurfacesFigure>();
            // Must run before the extra-info figure is built, since CreateFigures is what assigns
            // Result.
            this.CreateFigures();
            this.ExtraInfoFigure = new SlopeStabilityCriticalSurfacesExtraInfoFigure(
                this.GeometryInfo,
                this.ExtraInfoCanvas,
                this.Result, false);

            // Attaching happens last, after all figures exist in the private layers.
            this.ExternalViewCanvas.Children.Add(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Add(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Add(this.ExtraInfoCanvas);

            DesignAssumption = designAssumption;
        }

        public void Recalculate()
        {
            foreach (SlopeStabilityCriticalSurfacesFigure critSurface in this.CriticalSurfaces)
            {
                critSurface.Recalculate();
            }
            // Without a current FS result the extra-info panel has nothing to show, so it is
            // skipped.
            if (this.ExtraInfoFigure != null && this.Result != null)
            {
                this.ExtraInfoFigure.Recalculate();
            }
        }

        public void Destroy()
        {
            foreach (SlopeStabilityCriticalSurfacesFigure critSurface in this.CriticalSurfaces)
            {
                critSurface.Destroy();
            }
            if (this.ExtraInfoFigure != null)
            {
                this.ExtraInfoFigure.Destroy();
            }

            // Clearing the list makes a later Recalculate a no-op for surfaces.
            this.CriticalSurfaces.Clear();
            this.ExternalViewCanvas.Children.Remove(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Remove(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Remove(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Remove(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Remove(this.ExtraInfoCanvas);
        }

        private void CreateFigures()
        {
            this.CriticalSurfaces.Clear();

            // An explicit design assumption wins; otherwise the application's current one is used.
            DesignAssumption designSituation = this.DesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption;
            var slopeService = ServiceLocator.SlopeStabilityService;
            var results = slopeService.GetResults(this.Stage, designSituation);

            // Start inverted, so if no min or max FS is found the span stays negative and every
            // surface falls into the zero-span branch below.
            double minColorSpanValue = Double.MaxValue;
            double maxColorSpanValue = Double.MinValue;

            // Ceck if a result exists for stage and designsituation
            if (results != null && results.Count > 0)
            {
                // The colour span comes from the service's overall min and max FS. It does not
                // come from the results list fetched above.
                var maxFSPure = ServiceLocator.SlopeStabilityService.GetMaxFS() != null ? ServiceLocator.SlopeStabilityService.GetMaxFS().FS : null;
                var minFSPure = ServiceLocator.SlopeStabilityService.GetMinFS() != null ? ServiceLocator.SlopeStabilityService.GetMinFS().FS : null;
                if (maxFSPure != null)
                {
                    if (maxFSPure.Value.HasValue)
                    {
                        maxColorSpanValue = maxFSPure.Value.Value;
                    }
                }
                if (minFSPure != null)
                {
                    if (minFSPure.Value.HasValue)
                    {
                        minColorSpanValue = minFSPure.Value.Value;
                    }
                }
                // The current FS result is stored for the extra-info figure and is also handed to
                // every surface figure.
                this.Result = slopeService.GetCurrentFS(null);

                // Caps the colour span at 5 FS units above the minimum so a few very high values
                // don't wash out the scale; e.g. min 1.2 and max 9.0 give a span of 1.2 to 6.2.
                if(maxColorSpanValue > minColorSpanValue + 5d)
                {
                    maxColorSpanValue = minColorSpanValue + 5d;
                }

                // Five stops spread evenly: red at the lowest FS through yellow, green and blue to
                // black at the top of the span.
                var colors = new GradientStopCollection(5);
                colors.Add(new GradientStop(Colors.Red, 0));
                colors.Add(new GradientStop(Colors.Yellow, 0.25));
                colors.Add(new GradientStop(Colors.Green, 0.5));
                colors.Add(new GradientStop(Colors.Blue, 0.75));
                colors.Add(new GradientStop(Colors.Black, 1));
                double resultFSRelative = 0;
                for (int i = results.Count - 1; i >= 0; i--)
                {
                    // Only VALID and POOR_TOLERANCE surfaces are drawn; any other classification
                    // is silently skipped.
                    if (results[i].Classification == SlopeStabilityCriticalSurfaceClassification.VALID || results[i].Classification == SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE)
                    {
                        var result = results[i];
                        // Maps FS linearly onto 0..1; e.g. FS 2.45 with span 1.2 to 6.2 gives
                        // (2.45-1.2)/5 = 0.25, which is yellow. A zero or negative span puts every
                        // surface at 0, which is red.
                        if (maxColorSpanValue - minColorSpanValue > 0)
                        {
                            resultFSRelative = ((result.FS.Value.Value) - minColorSpanValue) / (maxColorSpanValue - minColorSpanValue);
                        }
                        else{
                            resultFSRelative = 0;
                        }
                        // Values outside the span clamp to its ends, so every FS above a capped
                        // maximum is drawn black.
                        if(resultFSRelative < 0)
                        {
                            resultFSRelative = 0;
                        }
                        else if (resultFSRelative > 1)
                        {
                            resultFSRelative = 1;

                        }
                        var color = colors.GetRelativeColor(resultFSRelative);

                        // Each figure also gets the whole results list, this object and the
                        // extra-info figure that exists at this moment.
                        var figure = new SlopeStabilityCriticalSurfacesFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, this.Result, result, results, color, this.ExtraInfoFigure);
                        this.CriticalSurfaces.Add(figure);
                        
                    }

                }




            }
        }
    }
}
