/*
 * Draws one result force of a structural element as a labelled arrow at the wall. The constructor
 * parses the force from the result entry, anchors the arrow at the wall's x and the element's z,
 * chooses its angle, formats the label in the current unit system, and picks a shared view info by
 * the element's wall placement. Recalculate and Destroy only forward to the arrow figure.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultTrusDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultTrusDO));

        private GeometryInfo GeometryInfo;

        private Canvas ExternalParentCanvas;

        public Entry Result;

        public Wall Wall;

        public BaseStructuralElement StructuralElement;

        protected ArrowFigure ArrowFigure;

        private Canvas ViewCanvas;

        /// <summary>
        /// Arrow anchor: x of the wall, not of the element, with z of the element.
        /// </summary>
        double xP;

        double zP;

        PhysicalLength length;

        public ParatieResultViewInfo ViewInfo;

        public ResultTrusDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Entry result, Wall wall , BaseStructuralElement structuralElement, string wireUom)
        {
            this.GeometryInfo = geometryInfo;
            this.ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            this.Result = result;
            this.Wall = wall;

            ViewCanvas = new Canvas();
            StructuralElement = structuralElement;
            
            externalViewCanvas.Children.Add(ViewCanvas);
            
            // The force arrives as text in the result entry and is parsed here.
            double force = Conversion.StringToDouble(result.Force);
           
            xP = wall.X.Value.Value;
            zP = structuralElement.Z.Value.Value;
            PhysicalAngle angle = structuralElement.Angle;
            // A right-placed wall replaces the element's own angle with a fixed 180 degrees.
            if (wall.WallPlacement == WallPlacementEnum.RIGHT)
            {
                angle = new PhysicalAngle(180);
            }

            // Arrow size does not follow the magnitude: forces of 35 and 3500 both get length 2
            // and differ only in the label, while a zero force gets a null length.
            length = force == 0 ? null : new PhysicalLength(2);

            // The label is the force as a PhysicalLoad, formatted by NumericUtils and followed by
            // the unit label of the current unit system.
            string forceStr = NumericUtils.PrintFormat(new PhysicalLoad(force)) + ' ' + new PhysicalLoad(force).UomLabelOfCurrentUomSystem;
            ArrowFigure = new ArrowFigure(GeometryInfo, ViewCanvas, new PointXZ(xP,zP),structuralElement, length, angle, forceStr, false);


            #region ViewInfo
            // View info is not per instance: arrows on the same side share the application's left
            // or right instance, and any placement other than LEFT gets the right one.
            if (StructuralElement.Wall.WallPlacement == WallPlacementEnum.LEFT)
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoTrusL;
            else
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoTrusR;
            #endregion
        }

        public void Recalculate()
        {

            if (ArrowFigure != null)
            {
                ArrowFigure.Recalculate();
            };
        }

        public void Destroy()
        {
            if (ArrowFigure != null)
            {
                ArrowFigure.Destroy();
            }
        }


    }
}
