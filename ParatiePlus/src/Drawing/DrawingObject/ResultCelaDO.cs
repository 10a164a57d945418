/*
 * Draws one arrow for a structural element from a result entry that carries force and moment as
 * strings, labelled with both values and their units. The constructor adds a private child canvas
 * to the external view canvas and reads the element's X, Z and angle. It picks the arrow's
 * direction from that angle and the sign of the force, and builds an ArrowFigure on the child
 * canvas only when the force or the moment is non-zero. It also takes the left or right shared
 * view info by wall placement. Recalculate and Destroy forward to whichever figures exist.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using log4net;
using ParatieAnalysis.Output;
using ParatieAnalysis.Utils;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultCelaDO
    {
        #region Members

        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultCelaDO));

        private            GeometryInfo  GeometryInfo;
        private            Canvas        ExternalParentCanvas;
        private            Canvas        ViewCanvas;
        public             Entry         Result;
        public             Wall          Wall;
        public             BaseStructuralElement StructuralElement;
        /// <summary>
        /// Stays null when both force and moment parse to zero, which is why Recalculate and
        /// Destroy test it before use.
        /// </summary>
        protected          ArrowFigure   ArrowFigure = null;
        protected          ArcFigure     ArcFigure   = null;
        /// <summary>
        /// The element's X and Z, read once in the constructor and used as the arrow's anchor
        /// point.
        /// </summary>
        private            double        xP;
        private            double        zP;
        /// <summary>
        /// A fixed length of 2 when there is a force or a moment to show, null otherwise.
        /// </summary>
        private            PhysicalLength length;
        public             ParatieResultViewInfo ViewInfo;

        #endregion Members
        #region Constructors

        public ResultCelaDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Entry result, BaseStructuralElement structuralElement, string celaUomForce, string celaUomMoment)
        {
            GeometryInfo = geometryInfo;
            // Null when the external view canvas has no parent or its parent is not a Canvas.
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            Result = result;
            ViewCanvas = new Canvas();
            StructuralElement = structuralElement;
            // The arrow is drawn on this child canvas, so everything this object draws stays
            // grouped under the external view canvas.
            externalViewCanvas.Children.Add(ViewCanvas);
            double          force  = Conversion.StringToDouble(result.Force);
            double          moment = Conversion.StringToDouble(result.Moment);
            
            xP = structuralElement.X.Value.Value;
            zP = structuralElement.Z.Value.Value;

            // Zero force together with zero moment leaves length null, and no arrow is built;
            // either value alone is enough to draw one.
            this.length = (force != 0.0 || moment != 0) 
                ? new PhysicalLength(2)
                : null;
            
            if (this.length != null)
            {
                if (this.length.Value != null)
                {
                    PhysicalForce f = new PhysicalForce(force);
                    PhysicalMoment m = new PhysicalMoment(moment);
                    PhysicalLength length = this.length;
                    PhysicalAngle angle = structuralElement.Angle;
                    
                    // The initial angle and length above are overwritten in every branch below.
                    double fixedAngleValue = structuralElement.Angle.Value.Value;
                    // Angles strictly between 90 and 270 are turned by 180 degrees. The sign of
                    // the length then follows the force: a positive force gives +2, and zero or
                    // negative gives -2. Example: angle 120 with force -5 gives angle 300 and
                    // length -2; angle 45 with force 3 gives angle 45 and length 2; angle 90
                    // counts as the second case.
                    if (fixedAngleValue > 90 && fixedAngleValue < 270)
                    {
                        if (force > 0.0)
                        {
                            angle = new PhysicalAngle(180 + structuralElement.Angle.Value.Value);
                            length = new PhysicalLength(this.length.Value.Value);
                        }
                        else
                        {
                            angle = new PhysicalAngle(180 + structuralElement.Angle.Value.Value);
                            length = new PhysicalLength(-this.length.Value.Value);
                        }
                    }
                    else
                    {
                        if (force > 0.0)
                        {
                            angle = new PhysicalAngle(structuralElement.Angle.Value.Value);
                            length = new PhysicalLength(this.length.Value.Value);
                        }
                        else
                        {
                            angle = new PhysicalAngle(structuralElement.Angle.Value.Value);
                            length = new PhysicalLength(-this.length.Value.Value);
                        }
                    }

                    // The label has the form "F: <force> <unit> ; M: <moment> <unit>", with both
                    // values formatted by NumericUtils.PrintFormat. The last ArrowFigure argument
                    // is true only when the moment is non-zero.
                    string title = "F: " + NumericUtils.PrintFormat(f) + " " + celaUomForce + " ; " + "M: " + NumericUtils.PrintFormat(m) + " " + celaUomMoment;
                    this.ArrowFigure = new ArrowFigure(GeometryInfo, ViewCanvas, new PointXZ(xP, zP), structuralElement, length, angle, title, moment != 0.0 ? true : false);
                }
            }

            // Any placement other than LEFT takes the right-hand view info.
            if (StructuralElement.Wall.WallPlacement == WallPlacementEnum.LEFT)
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoCelaL;
            }
            else
            {
                ViewInfo = ServiceLocator.ApplicationService.ParatieResultViewInfoCelaR;
            }
        }
        #endregion Constructors

                #region Recalculate
        /// <summary>
        /// Redraws each figure that was created; a figure left null is skipped.
        /// </summary>
        public void Recalculate()
        {
            if (this.ArrowFigure != null)
            {
                this.ArrowFigure.Recalculate();
            }

            if (this.ArcFigure != null)
            {
                this.ArcFigure.Recalculate();
            }
        }
        #endregion Recalculate

        #region Destroy
        /// <summary>
        /// Destroys each existing figure, skipping null ones.
        /// </summary>
        public void Destroy()
        {
            if (this.ArrowFigure != null)
            {
                this.ArrowFigure.Destroy();
            }

            if (this.ArcFigure != null)
            {
                this.ArcFigure.Destroy();
            }
        }
        #endregion Destroy
    }
}
