/*
 * Draws the slices of the slope stability results for one stage. The constructor creates private
 * child canvases and builds one slice figure per result returned by the slope stability service
 * for the stage and the current design assumption. It then attaches the child canvases to the
 * external ones. Only ViewCanvas and SensitiveCanvas are handed to the figures. Recalculate and
 * Destroy forward to every figure, and Destroy also detaches the child canvases.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class SlopeStabilitySlicesDO : Canvas
    {
        private static readonly ILog logger =
            LogManager.GetLogger(typeof(SlopeStabilitySlicesDO));


        /// <summary>
        /// GeometryInfo class used for transformations
        /// </summary>
        private GeometryInfo GeometryInfo;

        // External Canvas
        private Canvas Canvas;

        /// <summary>
        /// Stage whose slope stability results CreateFigures requests from the service.
        /// </summary>
        private Stage Stage;

        // Internal Canvas

        private Canvas ViewCanvas;


        /// <summary>
        /// Passed to each slice figure together with ViewCanvas; the edit, overlay and extra
        /// canvases are only attached and detached.
        /// </summary>
        private Canvas SensitiveCanvas;

        private Canvas EditCanvas;

        private Canvas OverlayedInfoCanvas;

        private Canvas ExtraInfoCanvas;


        // External Canvas
        private Canvas ExternalViewCanvas;
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;

        private Canvas ExternalOverlayedInfoCanvas;

        private Canvas ExternalExtraInfoCanvas;

        //internal
        private List<SlopeStabilitySliceFigure> SlopeStabilitySlices = new List<SlopeStabilitySliceFigure>();

        /// <summary>
        /// Constructor of SlopeStabilitySlicesDO
        /// </summary>
        /// <param name="externalViewCanvas"></param>
        /// <param name="externalSensitiveCanvas"></param>
        /// <param name="externalEditCanvas"></param>
        /// <param name="geometryInfo"></param>
        public SlopeStabilitySlicesDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas,
            Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage)
        {
            // Figures are created on the internal canvases before those canvases are added to the
            // external ones.
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Stage = stage;

            //Creation of internal Canvas
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();
            // assignment of externalCanvas
            this.ExternalViewCanvas = externalViewCanvas;
            this.ExternalSensitiveCanvas = externalSensitiveCanvas;
            this.ExternalEditCanvas = externalEditCanvas;
            this.ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            this.ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            SlopeStabilitySlices = new List<SlopeStabilitySliceFigure>();


            CreateFigures();

            // Add internal Canvas to the external one
            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);
        }


        /// <summary>
        /// Redraws each slice figure; with no results, the list is empty and nothing happens.
        /// </summary>
        public void Recalculate()
        {
            foreach (SlopeStabilitySliceFigure slopeStabilitySlice in SlopeStabilitySlices)
            {
                slopeStabilitySlice.Recalculate();
            }
        }

        /// <summary>
        /// Destroys the figures first, then removes the internal canvases from their external
        /// parents.
        /// </summary>
        public void Destroy()
        {
            foreach (SlopeStabilitySliceFigure slopeStabilitySlice in SlopeStabilitySlices)
            {
                slopeStabilitySlice.Destroy();
            }
            ExternalViewCanvas.Children.Remove(ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
        }

        /// <summary>
        /// Clears the list, then asks the slope stability service for the results of this stage
        /// under the design assumption current at this moment. A null result list leaves no
        /// figures. Otherwise each result gets one figure drawn on ViewCanvas and SensitiveCanvas,
        /// with this object as owner.
        /// </summary>
        private void CreateFigures()
        {
            SlopeStabilitySlices.Clear();
            DesignAssumption designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            List<QuaveVia.SlopeStabilityResults> slopeStabilityResults =
                ServiceLocator.SlopeStabilityService.GetResults(Stage, designAssumption);
            if (slopeStabilityResults != null)
            {
                foreach (QuaveVia.SlopeStabilityResults slopeStabilityResult in slopeStabilityResults)
                {
                    SlopeStabilitySliceFigure slopeStabilitySlice = new SlopeStabilitySliceFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, slopeStabilityResult);
                    SlopeStabilitySlices.Add(slopeStabilitySlice);

                }
            }
        }

    }
}
