/*
 * Draws factor-of-safety contour segments for a stage, together with an extra-info panel. The
 * panel is built on the lowest-FS result among the list the caller passes in. CreateFigures
 * fetches the segments from the slope stability service. Each segment gets an integer colour index
 * equal to its FS rank among the distinct FS values. Recalculate refreshes the segment figures and
 * the panel. Destroy removes them, drops the held results and detaches the five private child
 * canvases from the caller's canvases.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using QuaveVia;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilityFoSContourDO : System.Windows.Controls.Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityFoSContourDO));
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private Stage Stage;
        private DesignAssumption DesignAssumption;
        SlopeStabilityResults Result;
        /// <summary>
        /// The caller's list of candidate results; only its minimum-FS entry is kept in Result.
        /// </summary>
        List<SlopeStabilityResults> Results;

        /// <summary>
        /// One figure per contour segment, in the order the service returns them.
        /// </summary>
        private List<SlopeStabilityFoSContourFigure> FoSContourSegment;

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

        public SlopeStabilityFoSContourDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
                                    Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas,
                                    Stage stage, List<SlopeStabilityResults> minResults, DesignAssumption designAssumption)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;
            this.Stage = stage;
            this.DesignAssumption = designAssumption;
            // Stored before CreateFigures runs, because CreateFigures picks Result out of this
            // list.
            this.Results = minResults;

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

            this.FoSContourSegment = new List<SlopeStabilityFoSContourFigure>();
            // Runs before the extra-info figure is created so that Result is already set for it.
            this.CreateFigures();
            this.ExtraInfoFigure = new SlopeStabilityCriticalSurfacesExtraInfoFigure(
                this.GeometryInfo,
                this.ExtraInfoCanvas,
                this.Result, false);

            this.ExternalViewCanvas.Children.Add(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Add(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Add(this.ExtraInfoCanvas);

            DesignAssumption = designAssumption;
        }

        public void Recalculate()
        {
            foreach (SlopeStabilityFoSContourFigure segment in this.FoSContourSegment)
            {
                segment.Recalculate();
            }
            // Also skips the panel after Destroy, since Destroy nulls Result.
            if (this.ExtraInfoFigure != null && this.Result != null)
            {
                this.ExtraInfoFigure.Recalculate();
            }
        }

        public void Destroy()
        {
            foreach (SlopeStabilityFoSContourFigure critSurface in this.FoSContourSegment)
            {
                critSurface.Destroy();
            }
            if (this.ExtraInfoFigure != null)
            {
                this.ExtraInfoFigure.Destroy();
            }

            this.FoSContourSegment.Clear();
            // Dropping both references leaves Recalculate with nothing to refresh in the
            // extra-info panel.
            this.Results = null;
            this.Result = null;

            this.ExternalViewCanvas.Children.Remove(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Remove(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Remove(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Remove(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Remove(this.ExtraInfoCanvas);
        }

        private void CreateFigures()
        {
            this.FoSContourSegment.Clear();

            // With a null or empty list Result stays null and the panel is not recalculated.
            if (Results != null && Results.Count > 0)
            {
                this.Result = ServiceLocator.SlopeStabilityService.GetMinFS(this.Results);
            }

            var slopeService = ServiceLocator.SlopeStabilityService;
            // Contours are requested for the stage's slope stability analysis property under the
            // given or current design assumption.
            List<FoSContourSegment> segments = slopeService.GetFoSContour(this.Stage.SlopeStabilityAnalysisProperty, this.Stage, this.DesignAssumption ?? ServiceLocator.ApplicationService.CurrentDesignAssumption);


            // Ceck if a countour exists for this stage
            if (segments != null)
            {
                foreach(FoSContourSegment segment in segments)
                {
                    // The index is a rank, not an FS value; the figure receives only this integer.
                    int colorInt = GetFoSContourColor(segment, segments);
                    SlopeStabilityFoSContourFigure figure = new SlopeStabilityFoSContourFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, segment, colorInt);
                    this.FoSContourSegment.Add(figure);
                }   
            }  
        }

        private int GetFoSContourColor(FoSContourSegment segment, List<FoSContourSegment> resultList)
        {
            // Collects the distinct FS values of all segments; e.g. 1.5, 1.2, 1.5 and 2.0 give
            // 1.2, 1.5 and 2.0 once sorted. This list is rebuilt for every segment, so
            // CreateFigures does quadratic work in the segment count.
            List<double> resultValues = new List<double>();
            foreach (FoSContourSegment currSegment in resultList)
            {
                if (!resultValues.Contains(currSegment.FS.Value.Value))
                {
                    resultValues.Add(currSegment.FS.Value.Value);
                }
            }
            resultValues.Sort(FoSContourComparer);

            // The position of the segment's FS in the sorted list is its colour index; in the
            // example above, a segment at 1.5 gets 1.
            for(int i = 0; i < resultValues.Count; i++)
            {
                if (segment.FS.Value.Value == resultValues[i])
                {
                    return i;
                }
            }
            // Reached only when no exact == match exists, for example a NaN FS, since NaN never
            // equals itself under ==.
            return 0;
        }

        /// <summary>
        /// Plain ascending order on doubles; NaN compares as equal to everything here.
        /// </summary>
        private int FoSContourComparer(double result1, double result2)
        {
            if (result1 < result2)
            {
                return -1;
            }
            else if (result1 > result2)
            {
                return 1;
            }
            return 0;
        }
    }
}
