/*
 * Shows a text label beside a slip restraint on the canvas, giving the restraint's Z value
 * followed by the length unit of the current unit system. The constructor creates and styles the
 * label, applies the active state and brushes, then adds the label to the canvas. Recalculate
 * later fills in the text and moves the label onto the restraint's screen point, and Unselect also
 * asks the drawing object to recalculate.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class SlipRestraintExtraInfoFigure : BaseFigure
    {
        #region Property
        /// <summary>
        /// Drawing object recalculated on Unselect; may be null.
        /// </summary>
        public SlipRestraintDO DrawingObject;
        /// <summary>
        /// Label on Canvas whose text and position are both set during Recalculate.
        /// </summary>
        public Label Quota;
        #endregion

        #region Constructor
        public SlipRestraintExtraInfoFigure() : base() { }
        public SlipRestraintExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas,SlipRestraintDO drawingObject, BaseModelObject modelObject, bool active) : this()
        {
            // ModelObject must be a SlipRestraint, because GetScreeApplicationPoint casts it
            // without checking.
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            DrawingObject = drawingObject;
            Quota = new Label();

            FontManager.ApplyFontForSlipRestraint(Quota);

            Active = active;

            // Brushes are applied before the label joins Canvas; its text and position stay unset
            // until Recalculate first runs.
            RepaintWithBrushes();

            Canvas.Children.Add(Quota);
        }
        #endregion

        #region Method
        protected override void Unselect()
        {
            base.Unselect();

            if(DrawingObject != null)
                DrawingObject.Recalculate();
        }
        /// <summary>
        /// The label's top-left corner is placed exactly on the restraint point, so the text
        /// extends right and downward from it on the canvas.
        /// </summary>
        public override void Recalculate()
        {
            // Calcola il punto relativo per l'etichetta della quota in base al centro dell'elemento
            Point labelRelativePosition = GetScreeApplicationPoint();
            // Imposta le coordinate dell'etichetta
            Canvas.SetLeft(Quota, labelRelativePosition.X);
            Canvas.SetTop(Quota, labelRelativePosition.Y);
        }
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }
        /// <summary>
        /// Besides returning the screen point of the restraint's (X, Z), this rewrites
        /// Quota.Content with the formatted Z and the length unit label, so every call also
        /// refreshes the label text.
        /// </summary>
        Point GetScreeApplicationPoint()
        {
            PointXZ singlePoint = new PointXZ(((SlipRestraint)ModelObject).X, ((SlipRestraint)ModelObject).Z);

            Point refLeftBottomPointScreen = GeometryInfo.PointXZPtoPointS(singlePoint);

            string unitLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            Quota.Content = NumericUtils.PrintFormat(((SlipRestraint)ModelObject).Z) + unitLabel;

            return refLeftBottomPointScreen;
        }

        #region Event
        /// <summary>
        /// Metodo che viene chiamato al cambiamento del disegno degli elementi
        /// </summary>
        private void LayoutUpdate(object sender, EventArgs e)
        {
            // Re-places the label whenever this handler fires, keeping it on the restraint after
            // the view changes.
            Recalculate();
        }
        #endregion
        #endregion

        #region Log
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlipRestraintExtraInfoFigure));
        #endregion
    }
}
