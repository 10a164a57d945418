/*
 * Draws one slab reaction result as an arrow with a text label. The constructor reads the axial,
 * shear and moment values from the result entry. It places an arrow figure at the structural
 * element's X/Z point and angle, on a child canvas it adds to the external view canvas. It then
 * picks the left or right slab view info from the element's wall placement. Recalculate and
 * Destroy only forward to that arrow figure.
 */
using log4net;
using ParatieAnalysis.Output;
using ParatieAnalysis.Utils;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Holds the figure for a single result entry; create one instance per reaction to draw.
    /// </summary>
    public class ResultSlabDO    // create tutti i disegni di reazione della trave e il testo
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultSlabDO));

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

        public ResultSlabDO(Drawing.Util.GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Entry result, BaseStructuralElement structuralElement, string axialUom, string shearUom, string momentUom)
        {
            GeometryInfo = geometryInfo;
            // Null when the view canvas's parent is not a Canvas.
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            Result = result;
            ViewCanvas = new Canvas();
            StructuralElement = structuralElement;
            // The arrow is drawn into this private child canvas rather than straight into the
            // shared view canvas.
            externalViewCanvas.Children.Add(ViewCanvas);

            // All three values come in as strings on the entry. Only axial affects the arrow's
            // geometry; shear and moment only appear in the label.
            double axial = Conversion.StringToDouble(result.Axial);
            double shear = Conversion.StringToDouble(result.Shear_a);
            double moment = Conversion.StringToDouble(result.Moment_a);

            xP = structuralElement.X.Value.Value;
            zP = structuralElement.Z.Value.Value;
            // An axial value of exactly 0.0 passes a null length to the arrow figure; any other
            // value passes a PhysicalLength of 2.
            length = (axial == 0.0 ? null : new PhysicalLength(2));
            PhysicalLoad axialP = new PhysicalLoad(axial);
            PhysicalLoad shearP = new PhysicalLoad(shear);
            PhysicalMomentPerUnit momentP = new PhysicalMomentPerUnit(moment);

            // The label reads "Axial:<value> <unit>; Shear: <value> <unit>; Moment: <value>
            // <unit>". Each unit label comes from its physical quantity in the current unit
            // system.
            string text = "Axial:" + NumericUtils.PrintFormat(axialP) + " " + axialP.UomLabelOfCurrentUomSystem;
            text += "; Shear: " + NumericUtils.PrintFormat(shear) + " " + shearP.UomLabelOfCurrentUomSystem;
            text += "; Moment: " + NumericUtils.PrintFormat(moment) + " " + momentP.UomLabelOfCurrentUomSystem;

            ArrowFigure = new ArrowFigure(GeometryInfo, ViewCanvas, new PointXZ(xP, zP), structuralElement, length, structuralElement.Angle, text, false);

            // StructuralElement.Wall must be set. Every placement other than LEFT gets the
            // right-side slab view info.
            if (StructuralElement.Wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoSlabL;
            }
            else
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoSlabR;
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
        /// Tears down the arrow figure, the only figure this object creates.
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
