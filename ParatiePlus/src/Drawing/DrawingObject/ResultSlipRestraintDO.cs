/*
 * Draws one slip-restraint result as an arrow labelled with its force. The constructor parses the
 * force from the result entry and places an arrow at the structural element's X/Z point and angle.
 * The arrow goes on a child canvas added to the external view canvas. The constructor also chooses
 * the left or right wire view info from the element's wall placement. Recalculate and Destroy just
 * forward to the arrow figure.
 */
using log4net;
using ParatieAnalysis.Output;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;

using ParatiePlus.Drawing.Figure;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Needs one instance per result entry; the only figure it owns is the arrow.
    /// </summary>
    public class ResultSlipRestraintDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSlipRestraintDO));

        /// <summary>Information about the view container.</summary>
        private Drawing.Util.GeometryInfo GeometryInfo;

        /// <summary>Reference to the view canvas parent object.</summary>
        private Canvas ExternalParentCanvas;
        public Entry Result;
        public Wall Wall;
        public BaseStructuralElement StructuralElement;

        protected ArrowFigure ArrowFigure;
        private Canvas ViewCanvas;
        private double xP;
        private double zP;
        private PhysicalLength length;
        public ParatieResultViewInfo ViewInfo;

        public ResultSlipRestraintDO(Drawing.Util.GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Entry result, BaseStructuralElement structuralElement, string wireUom)
        {
            GeometryInfo = geometryInfo;
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            Result = result;
            ViewCanvas = new Canvas();
            StructuralElement = structuralElement;
            externalViewCanvas.Children.Add(ViewCanvas);

            // The force arrives as a string on the entry and is the only value read from it.
            double force = ParatieAnalysis.Utils.Conversion.StringToDouble(result.Force);

            xP = structuralElement.X.Value.Value;
            zP = structuralElement.Z.Value.Value;
            // A force of exactly 0.0 gives the arrow a null length; any other force gives it a
            // PhysicalLength of 2.
            length = (force == 0.0 ? null : new PhysicalLength(2));

            // The label is the formatted force, a space, then the wireUom string passed by the
            // caller.
            string text = NumericUtils.PrintFormat(force) + " " + wireUom;            

            ArrowFigure = new ArrowFigure(GeometryInfo, ViewCanvas, new PointXZ(xP, zP), structuralElement, length, structuralElement.Angle, text, false);

            // StructuralElement.Wall must be set. Any placement other than LEFT uses the
            // right-side wire view info.
            if (StructuralElement.Wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoWireL;
            }
            else
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoWireR;
            }
        }

        /// <summary>
        /// Forwards to the arrow figure so it can update after the geometry changes.
        /// </summary>
        public void Recalculate()
        {
            if (ArrowFigure != null)
            {
                ArrowFigure.Recalculate();
            }
        }

        /// <summary>
        /// Tears down the arrow figure created in the constructor.
        /// </summary>
        public void Destroy()
        {
            if (ArrowFigure != null)
            {
                ArrowFigure.Destroy();
            }
        }
    }
}
