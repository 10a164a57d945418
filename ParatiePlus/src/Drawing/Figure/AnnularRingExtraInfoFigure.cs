/*
 * Places a text label on the canvas at an annular ring's X/Z position, showing its Z value
 * formatted with the current length unit. The constructor creates and styles the label and adds it
 * to the canvas. Recalculate refreshes the text and moves the label, and unselecting the figure
 * forwards to the drawing object's Recalculate. ModelObject must be an AnnularRing, because it is
 * cast to that type without a check.
 */
using ParatiePlus.UI.View;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using System.Windows.Input;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlusModel.Model;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Figure
{
    public class AnnularRingExtraInfoFigure : BaseFigure
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnnularRingExtraInfoFigure));

        public ParatiePlus.Drawing.DrawingObject.AnnularRingDO DrawingObject;

        /// <summary>
        /// This one label carries both the position and the displayed Z text. It is created only in
        /// the full constructor, so it is still null after the parameterless one.
        /// </summary>
        public System.Windows.Controls.Label Quota;


        public AnnularRingExtraInfoFigure()
            : base()
        {
        }

        //Costruttore
        public AnnularRingExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, AnnularRingDO drawingObject, BaseModelObject modelObject, bool active)
            : this()
        {

            ModelObject = modelObject;

            GeometryInfo = geometryInfo;

            Canvas = canvas;

            DrawingObject = drawingObject;

            Quota = new System.Windows.Controls.Label();
            

            ParatiePlus.Util.FontManager.ApplyFontForAnnularRing(this.Quota);
            
           
            this.Active = active;
            RepaintWithBrushes();
            
            // The label is added to the canvas once here; Recalculate only moves it and changes
            // its content.
            this.Canvas.Children.Add(Quota);
        }


        protected override void Unselect()
        {
            base.Unselect();

            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }

        
        /// <summary>
        /// Ridisegna
        /// </summary>
        public override void Recalculate()
        {
            // GetScreeApplicationPoint also sets the label text as a side effect, so one call
            // keeps text and position in step. The returned point becomes the label's top-left
            // corner.
            System.Windows.Point point = GetScreeApplicationPoint();

            Canvas.SetLeft(this.Quota, point.X);
            Canvas.SetTop(this.Quota, point.Y);
        }


        /// <summary>
        /// Ritorna le coordinate del mouse nel canvas corrente.
        /// </summary>
        /// <returns></returns>
        public System.Windows.Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Conversione punto.
        /// </summary>
        /// <returns></returns>
        public ParatiePlusModel.Model.PointXZ ConvertToXZ(System.Windows.Point point)
        {
            return (GeometryInfo.PointStoPointXZP(point));
        }

        

        /// <summary>
        /// Punto in cui appliccare la stringa con dati.
        /// </summary>
        /// <returns></returns>
        private System.Windows.Point GetScreeApplicationPoint()
        {
            // The cast throws InvalidCastException for any other model object type. The label is
            // anchored at the ring's own X and Z.
            PointXZ coordinate = new PointXZ(((AnnularRing)ModelObject).X, ((AnnularRing)ModelObject).Z); //Display punto lato verso interno

            System.Windows.Point p = GeometryInfo.PointXZPtoPointS(coordinate);

            string UomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            // The text is the formatted Z value followed directly by the unit label, with no space
            // between them.
            this.Quota.Content = ParatiePlus.Util.NumericUtils.PrintFormat(((AnnularRing)ModelObject).Z) + UomLabel;

            return p;
        }

        /// <summary>
        /// Its signature matches EventHandler so it can be attached to an event; it simply reruns
        /// Recalculate.
        /// </summary>
        private void LayoutUpdate(object? sender, EventArgs e)
        {
            this.Recalculate();
        }
    }
}
