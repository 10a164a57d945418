/*
 * Shows one point of a slope-stability polyline as a point handle, chosen by PointIndex from the
 * property object's PolylinePointGrids list. The constructor passes that entry's Point to the base
 * and keeps two objects: the live property object and a CreateTO result of it made at
 * construction. When the tool tip is created, it is given a point grid taken from the
 * construction-time object as its original. On each update it gets a new point grid TO built from
 * the live entry.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.TransferObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.Figure
{
    public class SlopeStabilityPolylinePointHandle : BasePointHandle
    {
        /// <summary>
        /// pointIndex must be a valid index into slopePropertyTO.PolylinePointGrids, because the
        /// base call indexes that list before this body runs; a bad index or a null slopePropertyTO
        /// throws there.
        /// </summary>
        public SlopeStabilityPolylinePointHandle(Util.GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, int pointIndex, SlopeStabilityAnalysisPropertyTO slopePropertyTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, slopePropertyTO.PolylinePointGrids[pointIndex].Point)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.OverlayedInfoCanvas = overlayedInfoCanvas;
            this.IsFreePoint = isFreePoint;
            this.PointIndex = pointIndex;
            SlopePropertyTO = slopePropertyTO;
            OriginalSlopePropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(slopePropertyTO);
        }

        protected override void CreateToolTipBox()
        {
            // The as casts below give null if ToolTipBox is not a
            // SlopeStabilityPolylinePointToolTip once the base call returns.
            ToolTipBox = new SlopeStabilityPolylinePointToolTip();
            base.CreateToolTipBox();
            (ToolTipBox as SlopeStabilityPolylinePointToolTip).Title = "SlopeStability";
            (ToolTipBox as SlopeStabilityPolylinePointToolTip).OriginalPointGridTO = PointGridTO.CreateTO(OriginalSlopePropertyTO.PolylinePointGrids[PointIndex]);
        }

        protected override void UpdateToolTipBox()
        {
            if (SlopePropertyTO != null)
            {
                (ToolTipBox as SlopeStabilityPolylinePointToolTip).PointGridTO = PointGridTO.CreateTO(SlopePropertyTO.PolylinePointGrids[PointIndex]);

            }
        }

        public SlopeStabilityAnalysisPropertyTO SlopePropertyTO { get; set; }
        public SlopeStabilityAnalysisPropertyTO OriginalSlopePropertyTO { get; set; }
        public int PointIndex { get; set; }

        private static readonly log4net.ILog logger =
                log4net.LogManager.GetLogger(
                    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
