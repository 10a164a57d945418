/*
 * Draws a wall's annular ring as a WPF polyline outline on a canvas and turns mouse activity on it
 * into hover, selection and edit actions. CalculateOriginalStructure builds the outline in model
 * X–Z coordinates from the ring's position, section type and section dimensions, mirrored in X by
 * the sign of the wall's exit cosine. Recalculate rebuilds that outline and converts each vertex
 * to screen coordinates through GeometryInfo. It feeds the result both to the visible polyline and
 * to a transparent polyline that takes mouse hits. Hover and selection changes are mirrored onto
 * the optional ExtraInfo figure, selection changes also make the optional DrawingObject
 * recalculate, and a double click opens the ring's property dialog.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class AnnularRingFigure : BaseFigure
    {
        /// <summary>
        /// Optional companion object: every use checks for null, and it is told to Recalculate
        /// whenever this figure is selected or unselected.
        /// </summary>
        public AnnularRingDO DrawingObject;
        /// <summary>
        /// Optional companion figure whose Over and Selected flags follow this figure's hover and
        /// selection state.
        /// </summary>
        public AnnularRingExtraInfoFigure ExtraInfo;

        /// <summary>
        /// Outline vertices in model X–Z coordinates, starting and ending at the ring's own (X, Z);
        /// CalculateOriginalStructure clears and refills it and Recalculate reads it.
        /// </summary>
        List<PointXZ> OriginalStructureXZ = new List<PointXZ>();


        private static readonly ILog logger = LogManager.GetLogger(typeof(AnnularRingFigure));

        public AnnularRingFigure() : base()
        {
        }

        /// <summary>
        /// Stores the collaborators, computes the model outline and registers a single polyline
        /// with the canvas, then applies brushes and enables mouse handling; ModelObject must be an
        /// AnnularRing, since the outline is computed from it cast to that type.
        /// </summary>
        public AnnularRingFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, AnnularRingDO drawingObject,
            BaseModelObject modelObject, bool active, AnnularRingExtraInfoFigure extraInfo) : this()
        {
            this.ModelObject = modelObject;

            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.DrawingObject = drawingObject;
            this.ExtraInfo = extraInfo;

            // This polyline becomes ShapeList[0], which Recalculate fills with screen points; no
            // points are given to it here.
            Shape rectangle = new Polyline();
            //in questa maniera creo tante istanze anche se non cambia nulla le dimensioni in questo caso il numero di spigoli della polyline
            this.StrokeBrush = new SolidColorBrush(Colors.Black);
            this.StrokeThicknessOriginal = 1;
            this.Brush = new SolidColorBrush(Colors.Gray); ;
            // A modelObject that is not an AnnularRing becomes null in this cast and fails on the
            // first member access inside CalculateOriginalStructure.
            CalculateOriginalStructure(modelObject as AnnularRing);
            this.MouseEventShape = new Polyline();
            // Alpha 0 makes this second polyline's stroke invisible while it still receives mouse
            // events; Recalculate gives it the same points and a very wide stroke.
            this.MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            // ShapeList is filled before AddShapeListToCanvas is called, and Recalculate depends
            // on the outline polyline being at index 0.
            this.ShapeList = new List<Shape>();
            this.ShapeList.Add(rectangle);
            this.AddShapeListToCanvas();
            this.Active = active;

            this.RepaintWithBrushes();
            this.EnableMouseEventHandler();
        }

        /// <summary>
        /// Hover state is mirrored onto ExtraInfo after the base handling runs.
        /// </summary>
        protected override void MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            if (ExtraInfo != null) ExtraInfo.Over = true;
        }

        /// <summary>
        /// Clears the hover flag on ExtraInfo, the counterpart of MouseEnter.
        /// </summary>
        protected override void MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            if (ExtraInfo != null) ExtraInfo.Over = false;
        }

        /// <summary>
        /// After the base selection, DrawingObject is recalculated before ExtraInfo is marked
        /// selected; Unselect does the same steps in reverse sense.
        /// </summary>
        protected override void SingleClick()
        {
            base.SingleClick();
            if (this.DrawingObject != null) this.DrawingObject.Recalculate();
            if (ExtraInfo != null) ExtraInfo.Selected = true;
        }

        /// <summary>
        /// Counterpart of SingleClick: recalculates DrawingObject and clears the selected flag on
        /// ExtraInfo.
        /// </summary>
        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null) this.DrawingObject.Recalculate();
            if (ExtraInfo != null) ExtraInfo.Selected = false;
        }

        protected override void DoubleClick()
        {
            // The dialog gets the ring the service returns for this Id, not ModelObject itself;
            // ShowDialog blocks until the dialog closes.
            AnnularRingPropertyView annularRingPropertyView = new AnnularRingPropertyView(ServiceLocator.AnnularRingService.GetAnnularRingById(ModelObject.Id));
            annularRingPropertyView.ShowDialog();
        }
        /// <summary>
        /// Ricalcolo della figura in seguito a una modifica della sagoma (data dal calcolatore)
        /// </summary>
        public override void Recalculate()
        {
            // A transfer object is read as AnnularRingTO and anything else as AnnularRing; both
            // are used as an AnnularRing, so edited transfer values reshape the figure the same
            // way as saved ones.
            AnnularRing annularRing;
            if (ModelObject is ITransferObject)
                annularRing = (ModelObject as AnnularRingTO);
            else
                annularRing = (ModelObject as AnnularRing);

            // Rebuilds OriginalStructureXZ from the current values before any screen conversion.
            CalculateOriginalStructure(annularRing);

            List<Point> originalStructure = new List<Point>();

            foreach (PointXZ point in this.OriginalStructureXZ)
            {
                // Model to screen conversion, one screen point per outline vertex, in the same
                // order.
                originalStructure.Add(this.GeometryInfo.PointXZPtoPointS(point));
            }

            (this.ShapeList[0] as Polyline).Points = new PointCollection();

            foreach (Point point in originalStructure)
            {
                (this.ShapeList[0] as Polyline).Points.Add(point);
            }

            (this.MouseEventShape as Polyline).Points = new PointCollection();
            // Bounding box of the screen points, starting from opposite extremes so the first
            // comparisons replace them.
            double minX = double.MaxValue;
            double maxX = double.MinValue;
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            foreach (Point point in originalStructure)
            {
                (this.MouseEventShape as Polyline).Points.Add(point);
                if (point.X > maxX)
                    maxX = point.X;
                else if (point.X < minX)
                    minX = point.X;
                if (point.Y > maxY)
                    maxY = point.Y;
                else if (point.Y < minY)
                    minY = point.Y;
            }
            // The stroke is as wide as the bounding-box diagonal, for example 30 by 40 gives 50,
            // so the invisible stroke spreads over the figure's area for mouse hits.
            MouseEventShape.StrokeThickness = Math.Sqrt(Math.Pow(maxX - minX, 2) + Math.Pow(maxY - minY, 2));
        }


        /// <summary>
        /// Calcola sagoma annularRing in base ai parametri passati(annularRingTO o annularRing)
        /// </summary>
        public void CalculateOriginalStructure(AnnularRing AnnularRing)
        {
            //gestione contatore segno parametri sezione
            double verse = AnnularRing.Wall.ExitCosine.Value.Value > 0 ? 1 : -1;

            // width and the flange offset below carry the verse sign, so a negative exit cosine
            // mirrors the outline to the negative X side; heights are never mirrored.
            double width = 0;
            double height = 0;

            // The outline starts at the ring's own position, and every section shape returns to
            // it.
            PointXZ tmp = new PointXZ(AnnularRing.X, AnnularRing.Z);

            // Clearing first keeps repeated calls from appending a second outline.
            OriginalStructureXZ.Clear();

            OriginalStructureXZ.Add(tmp);

            // Rectangle centred on Z and extending width in X; for X = 0, Z = 0, width 2, height 4
            // and verse 1 the points are (0,0), (0,-2), (2,-2), (2,2), (0,2), (0,0).
            if (AnnularRing.Section.AnnularRingSectionType == AnnularRingSectionTypeEnum.RECTANGULAR)
            {
                width = AnnularRing.Section.Width.Value.Value * verse;
                height = AnnularRing.Section.Height.Value.Value;

                //Main rectangle
                tmp += new PointXZ(0, -height / 2);
                OriginalStructureXZ.Add(tmp);
                tmp += new PointXZ(width, 0);
                OriginalStructureXZ.Add(tmp);
                tmp += new PointXZ(0, height);
                OriginalStructureXZ.Add(tmp);
                tmp += new PointXZ(-width, 0);
                OriginalStructureXZ.Add(tmp);
                tmp += new PointXZ(0, -height / 2);
                OriginalStructureXZ.Add(tmp);
            }
            else
            {
                // Steel profile: Bf sets the extent along Z and D the extent along X; L1 is used
                // for the X steps and L2 for the Z steps of the inner notches.
                height = AnnularRing.Section.SteelProfile.Bf.Value.Value;
                width = AnnularRing.Section.SteelProfile.D.Value.Value * verse;
                double L1 = AnnularRing.Section.SteelProfile.Tf.Value.Value * verse;
                double L2 = AnnularRing.Section.SteelProfile.Tw.Value.Value;

                // There is no default branch, so any other section type leaves only the start
                // point in the outline.
                switch (AnnularRing.Section.AnnularRingSectionType)
                {
                    // 17 points from Z − height to Z + height: a lower and an upper half, each
                    // height tall, whose shared edge at the start Z is drawn out and back by the
                    // −width, +width pair; the X and Z offsets both sum to zero, so the path
                    // closes.
                    case AnnularRingSectionTypeEnum.H:
                        tmp += new PointXZ(0, -height);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, height - L2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(width - 2 * L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -(height - L2));
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, height);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-width, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(width, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, height);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -(height - L2));
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-(width - 2 * L1), 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, height - L2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -height);
                        this.OriginalStructureXZ.Add(tmp);
                        break;
                    // 13 points spanning height in total, from Z − height/2 to Z + height/2, with
                    // inner steps of (height − L2)/2; for height 10 and L2 1 each step is 4.5. The
                    // path closes at the start.
                    case AnnularRingSectionTypeEnum.CC:
                        tmp += new PointXZ(0, -height / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, (height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(width - 2 * L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -(height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, height);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -(height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-(width - 2 * L1), 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, (height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -height / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        break;
                    // 23 points from Z − height to Z + height, two stacked halves each with
                    // (height − L2)/2 steps; the X offsets sum to zero at every return, so the
                    // path closes at the start.
                    case AnnularRingSectionTypeEnum.HH:
                        tmp += new PointXZ(0, -height);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, (height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(width - 2 * L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -(height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, height);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -(height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-(width - 2 * L1), 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, height - L2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(width - 2 * L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -(height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, height);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -(height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-(width - 2 * L1), 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, (height - L2) / 2);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(-L1, 0);
                        this.OriginalStructureXZ.Add(tmp);
                        tmp += new PointXZ(0, -height);
                        this.OriginalStructureXZ.Add(tmp);
                        break;
                }
            }
        }

        #region Mouse management

        /// <summary>
        /// Mouse position in screen coordinates relative to Canvas, the same space Recalculate
        /// draws in.
        /// </summary>
        public Point GetMouseXY()
        {
            return System.Windows.Input.Mouse.GetPosition(this.Canvas);
        }

        /// <summary>
        /// Converts a screen point back to model X–Z, the opposite direction of the conversion
        /// Recalculate uses.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return this.GeometryInfo.PointStoPointXZP(point);
        }
        #endregion
    }
}
