/*
 * Draws the result force of a structural element as labelled arrows at the element's own position,
 * with the label in the unit text the caller passes. A slip constraint gets two ArrowFigureCslip
 * arrows, one pointing down and one up, while any other element gets a single ArrowFigure at the
 * element's angle; the constructor fills only one of these two sets of fields. Recalculate and
 * Destroy null-check all three figures and act only on those that exist. ViewInfo is the
 * application's shared left or right instance, chosen by the element's wall placement.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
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
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultWireDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultWireDO));

        private GeometryInfo GeometryInfo;

        private Canvas ExternalParentCanvas;

        public Entry Result;

        public Wall Wall;

        public BaseStructuralElement StructuralElement;

        protected ArrowFigure ArrowFigure;

        protected ArrowFigureCslip ArrowFigureCslip;
        protected ArrowFigureCslip ArrowFigureCslip2;

        private Canvas ViewCanvas;

        double xP;

        double zP;

        PhysicalLength length;

        public ParatieResultViewInfo ViewInfo;
        public ResultWireDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Entry result,  BaseStructuralElement structuralElement, string wireUom)
        {
            this.GeometryInfo = geometryInfo;
            this.ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            this.Result = result;

            ViewCanvas = new Canvas();
            StructuralElement = structuralElement;

            externalViewCanvas.Children.Add(ViewCanvas);
            

            // The force arrives as text in the result entry. Its sign chooses the slip arrow
            // layout, and a zero value clears the length.
            double force = Conversion.StringToDouble(result.Force);
            
            xP = structuralElement.X.Value.Value;
            zP = structuralElement.Z.Value.Value;
            
            // Length is 2 for any nonzero force, for example -12 or 400, and null for zero; the
            // magnitude appears only in the label.
            length = force == 0 ? null : new PhysicalLength(2);
            string forceStr = NumericUtils.PrintFormat(force) + ' ' + wireUom;
            
            // This is an exact, case-sensitive name comparison, so an element with any other name,
            // even one that differs only in case, takes the single-arrow branch.
            if (structuralElement.Name == "SlipConstraint")
            {
                // the Slip element has two nodes; so i must draw two arrow in order to display it
                double xp2;
                double xp1;
                // Fixed x positions on either side of zero, not offsets from the element's X.
                xp1 = -0.2;
                xp2 = 0.2;

                // For a force of 10, the down arrow sits at x -0.2 and z, and the up arrow at x
                // 0.2 and z + 4. For -10, or for 0, the two x positions swap.
                if (force > 0)
                {
                    ArrowFigureCslip = new ArrowFigureCslip(GeometryInfo, ViewCanvas, new PointXZ(xp1, zP), structuralElement, length, "DOWN", forceStr, false);
                    ArrowFigureCslip2 = new ArrowFigureCslip(GeometryInfo, ViewCanvas, new PointXZ(xp2, zP + 4), structuralElement, length, "UP", forceStr, false);
                }
                else
                {
                    ArrowFigureCslip = new ArrowFigureCslip(GeometryInfo, ViewCanvas, new PointXZ(xp2, zP), structuralElement, length, "DOWN", forceStr, false);
                    ArrowFigureCslip2 = new ArrowFigureCslip(GeometryInfo, ViewCanvas, new PointXZ(xp1, zP + 4), structuralElement, length, "UP", forceStr, false);
                }

            }
            else
            {
                // This branch uses the element's own X and angle.
                ArrowFigure = new ArrowFigure(GeometryInfo, ViewCanvas, new PointXZ(xP, zP), structuralElement, length, structuralElement.Angle, forceStr, false);
            }

            #region ViewInfo
            // Any placement other than LEFT takes the right-side instance.
            if (StructuralElement.Wall.WallPlacement == WallPlacementEnum.LEFT)
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoWireL;
            else
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoWireR;
            #endregion

        }

        public void Recalculate()
        {

            if (ArrowFigure != null)
            {
                ArrowFigure.Recalculate();
            }
            ;

            if (ArrowFigureCslip != null)
            {
                ArrowFigureCslip.Recalculate();
            }
            ;

            if (ArrowFigureCslip2 != null)
            {
                ArrowFigureCslip2.Recalculate();

            };
        }

        public void Destroy()
        {
            if (ArrowFigure != null)
            {
                ArrowFigure.Destroy();
            }

            if (ArrowFigureCslip != null)
            {
                ArrowFigureCslip.Destroy();
            }

            if (ArrowFigureCslip2 != null)
            {
                ArrowFigureCslip2.Destroy();
            }

        }

    }
}
