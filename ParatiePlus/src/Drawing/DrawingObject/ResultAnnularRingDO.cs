/*
 * Draws one annular ring result as a single labelled arrow at the structural element's position.
 * The constructor parses the entry's force, picks the arrow direction from its sign, writes the
 * radial and hoop force into the label and chooses the view settings by the wall's side.
 * Recalculate and Destroy pass straight through to the arrow and do nothing when the force is zero
 * and no arrow exists.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatieAnalysis.Output;
using ParatieAnalysis.Utils;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// This class is the drawing object representing a plot
    /// </summary>
    public class ResultAnnularRingDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultAnnularRingDO));
        private GeometryInfo GeometryInfo;
        private Canvas ExternalParentCanvas;
        /// <summary>
        /// Result entry whose Force string is parsed in the constructor.
        /// </summary>
        public Entry Result;
        public Wall Wall;
        public BaseStructuralElement StructuralElement;
        protected ArrowFigure ArrowFigure;
        private Canvas ViewCanvas;
        /// <summary>
        /// Arrow base position, taken from the element's X and Z.
        /// </summary>
        private double xP;
        private double zP;
        private PhysicalLength length;

        /// <summary>
        /// Shared view settings for left-wall or right-wall annular ring results, chosen at the end
        /// of the constructor.
        /// </summary>
        public ParatieResultViewInfo ViewInfo;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="externalViewCanvas"></param>
        /// <param name="externalSensitiveCanvas"></param>
        /// <param name="externalEditCanvas"></param>
        /// <param name="externalOverlayedInfoCanvas"></param>
        /// <param name="result"></param>
        /// <param name="structuralElement"></param>
        /// <param name="celaUomForce"></param>
        public ResultAnnularRingDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Entry result, BaseStructuralElement structuralElement, string celaUomForce)
        {
            GeometryInfo = geometryInfo;
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            Result = result;
            ViewCanvas = new Canvas();
            StructuralElement = structuralElement;
            // The private canvas is attached at once, even when no arrow is drawn.
            externalViewCanvas.Children.Add(ViewCanvas);

            // Force arrives as a string and is parsed with the conversion helper.
            double force = Conversion.StringToDouble(result.Force);

            xP = structuralElement.X.Value.Value;
            zP = structuralElement.Z.Value.Value;

            // The arrow has a fixed drawn length of 2 whatever the force magnitude; a zero force
            // gives a null length and so no arrow.
            double exageration = 2;
            length = (force == 0) ? null : new PhysicalLength(exageration);

            if (length != null && length.Value.HasValue)
            {
                PhysicalForce pf = new PhysicalForce(force);
                PhysicalLength pl = length;
                PhysicalAngle pa = structuralElement.Angle;
                double d = structuralElement.Angle.Value.Value;
                double c = Math.Cos(d * Math.PI / 180.0);
                // Positive force points the arrow at 0 degrees and negative force at 180, both
                // with the same length, replacing the element angle assigned to pa above.
                if (force > 0)
                {
                    pa = new PhysicalAngle(0.0);
                    pl = new PhysicalLength(length.Value.Value);
                }
                else
                {
                    pa = new PhysicalAngle(180);
                    pl = new PhysicalLength(length.Value.Value);
                }
                // Hoop force is the radial force times the element's X coordinate; e.g. force -5
                // at X 3 gives -15, shown as 15.
                double tensile = pf * xP;
                string label1 = ResultsTableRes.GridHeader_HoopForce + ": ";
                // Both values are printed as absolute values, so the sign shows only in the arrow
                // direction. The radial value uses the caller's celaUomForce unit, and the hoop
                // value is rounded to three decimals and uses the current system's force label.
                string label = ResultsTableRes.GridHeader_RadialForce + ": " + NumericUtils.PrintFormat(Math.Abs((double)pf)) + " " + celaUomForce;
                string uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem);
                label += "\n\n" + label1 + NumericUtils.PrintFormat(Math.Abs(Math.Round(tensile, 3))) + " " + uomLabel;

                label += "\n";

                // The arrow starts at (xP, zP) and carries the element, length, direction and
                // label.
                ArrowFigure = new ArrowFigure(GeometryInfo, ViewCanvas, new PointXZ(xP, zP), structuralElement, pl, pa, label, false);
            }

            // LEFT walls use the L view info, and every other placement uses R.
            if (StructuralElement.Wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoAnnularRingL;
            }
            else
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoAnnularRingR;
            }
        }

        /// <summary>
        /// Recalculate
        /// </summary>
        public void Recalculate()
        {
            if (ArrowFigure != null)
            {
                ArrowFigure.Recalculate();
            }
        }

        /// <summary>
        /// Destoy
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
