/*
 * Draws one strut between two walls as screen polylines: a central outline built from the section
 * width, optional bearing beams at each end, and a bar whose length and colour show the inelastic
 * strain for the current stage. Shape slots are fixed by position in ShapeList (0 outline, 1 left
 * beam, 2 right beam, 3 strain bar). Recalculate rebuilds each slot in place and then reruns
 * WalerPoints.addBarShapes. Mouse handlers keep the paired StrutExtraInfoFigure's hover and
 * selection flags in step with this figure, and a double-click opens the strut property dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Input;
using System.Collections.Generic;
using ParatiePlus.UI.View;

using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
namespace ParatiePlus.Drawing.Figure
{
    using log4net;
    using ParatiePlusModelAnalyzer;

    using ParatiePlus.Drawing.DrawingObject;
    using ParatiePlus.TransferObject;

    public class StrutFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(StrutFigure));

        #region Member

        /// <summary>
        /// Number of fixed shapes added in the constructor. It is passed to
        /// WalerPoints.addBarShapes both at construction and after each Recalculate, so it must
        /// change together with the ShapeList slots.
        /// </summary>
        private static readonly int shapeCount = 4;

        public StrutDO DrawingObject;
        /// <summary>
        /// Label figure paired with this strut; it may be null, and every handler checks it before
        /// use.
        /// </summary>
        public StrutExtraInfoFigure ExtraInfo;

        #endregion Member

        #region Constructor

        public StrutFigure()
        {
        }

        public StrutFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, StrutDO drawingObject, BaseModelObject modelObject, bool active, StrutExtraInfoFigure extraInfo) : this()
        {
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.DrawingObject = drawingObject;
            this.ExtraInfo = extraInfo;

            Shape centralRectShape = new Polyline();
            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.LightGray);

            Shape leftWalerShape = new Polyline();
            Shape rightWalerShape = new Polyline();
            Shape inelasticStrainShape = new Polyline();
            // Slot order matters: Recalculate and the constructor address shapes by index, so
            // inserting a shape here shifts every later index.
            ShapeList = new List<Shape>();
            ShapeList.Add(centralRectShape);
            ShapeList.Add(leftWalerShape);
            ShapeList.Add(rightWalerShape);
            ShapeList.Add(inelasticStrainShape);

            WalerPoints.addBarShapes(this, StrutFigure.shapeCount);
            AddShapeListToCanvas();

            // Active comes from the caller, whereas StrutExtraInfoFigure is always created active.
            // After the repaint, the strain bar stroke is set to red with thickness 1, and
            // Recalculate may later switch it to blue.
            Active = active;
            RepaintWithBrushes();

            // Add Mouse Handling
            EnableMouseEventHandler();
            ((Polyline)ShapeList[3]).Stroke = Brushes.Red;
            ((Polyline)ShapeList[3]).StrokeThickness = 1;

            // Add ContextMenu
            ParatiePlus.Drawing.ContextMenu.StrutContextMenu contextMenu = new ParatiePlus.Drawing.ContextMenu.StrutContextMenu(this, MouseEventShape);
        }

        #endregion Constructor

        #region Callback Handler
        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover is mirrored onto the label figure's Over flag; MouseLeave clears it the same
            // way.
            base.MouseEnter(sender, e);
            if (this.ExtraInfo != null)
            {
                this.ExtraInfo.Over = true;
            }
        }
        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            if (this.ExtraInfo != null)
            {
                this.ExtraInfo.Over = false;
            }
        }
        /// <summary>
        /// After the base click handling, the drawing object recomputes and then the label figure
        /// is marked selected; Unselect below undoes this in the same order.
        /// </summary>
        protected override void SingleClick()
        {
            base.SingleClick();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
            if (this.ExtraInfo != null)
            {
                this.ExtraInfo.Selected = true;
            }
        }

        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
            if (this.ExtraInfo != null)
            {
                this.ExtraInfo.Selected = false;
            }
        }

        /// <summary>
        /// Loads the strut by Id from StrutService rather than using ModelObject directly;
        /// ShowDialog blocks until the dialog is closed.
        /// </summary>
        protected override void DoubleClick()
        {
            StrutPropertyView view =
                new StrutPropertyView(ServiceLocator.StrutService.GetStrutById(this.ModelObject.Id));
            view.ShowDialog();
        }
        #endregion Callback Handler

        #region Calcoli

        public override void Recalculate()
        {

            // ModelObject may be a transfer object or a model Strut. A StrutTO is assigned
            // straight to a Strut variable, so StrutTO derives from Strut and both cases expose
            // the same members. Any other type yields null.
            Strut strut = ModelObject is ITransferObject ? ((ITransferObject)ModelObject) as StrutTO : ModelObject as Strut;

            // The outline gets a new PointCollection each time rather than being appended to, so
            // earlier points never linger.
            List<Point> pointList = GetScreenBondBoundary(strut);
            (ShapeList[0] as Polyline).Points = new PointCollection();

            foreach (Point point in pointList)
            {
                (ShapeList[0] as Polyline).Points.Add(point);
            }

            // Each bearing beam is drawn only when its flag is set and its data exists; otherwise
            // its shape is emptied.
            if (strut.HasLeftWaler && strut.Waler != null)
            {
                (ShapeList[1] as Polyline).Points = WalerPoints.getWalerShape(strut.Waler, new PointXZ(strut.X, strut.Z), this);
                ShapeList[1].Fill = new SolidColorBrush(Colors.Gray);
            }
            else
            {
                (ShapeList[1] as Polyline).Points = new PointCollection();
            }
            // The right beam is anchored at the second wall's X, the left one at the strut's own
            // X.
            if (strut.HasRightWaler && strut.SecondWaler != null)
            {
                (ShapeList[2] as Polyline).Points = WalerPoints.getWalerShape(strut.SecondWaler, new PointXZ(strut.SecondWall.X, strut.Z), this);
                ShapeList[2].Fill = new SolidColorBrush(Colors.Gray);
            }
            else
            {
                (ShapeList[2] as Polyline).Points = new PointCollection();
            }

            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            PhysicalPure strain = null;
            // Same two-level lookup as in StrutExtraInfoFigure, by strut and then by current
            // stage; any missing entry leaves strain null and the bar is cleared.
            if (designSection.StageStrutDependentDataDictionary.ContainsKey(this.ModelObject as Strut))
            {
                if(designSection.StageStrutDependentDataDictionary[this.ModelObject as Strut].ContainsKey(stage))
                {
                    strain = designSection.StageStrutDependentDataDictionary[this.ModelObject as Strut][stage].InelasticStrain;
                }
            }
            if (strain != null && strain.Value.HasValue && strain.Value.Value != 0)
            {
                PhysicalPure maxInelasticStrain = ModelAnalyzer.GetMaximumInelasticStrainIntensity(designSection);
                // Bar length is strain relative to the section maximum, so the largest strain
                // fills a third of HeightFigure; with strain 0.002 and maximum 0.004, k = 0.5.
                double k = maxInelasticStrain.Value.Value > 0 ? strain.Value.Value/ maxInelasticStrain.Value.Value : 1;
                PhysicalLength physicalMeterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
                // A negative strain with a positive maximum gives a negative k and so a negative
                // length, which makes the bar extend toward smaller X.
                double strainLength = DrawingObject.HeightFigure / 3 * physicalMeterUnitToCurrentUom.Value.Value * k;
                PhysicalLength wallSectionW = new PhysicalLength(ModelAnalyzer.CalculateWallSectionWidth(strut.Section).Value.Value);
                PhysicalLength z1 = new PhysicalLength(strut.Z.Value.Value + wallSectionW.Value.Value * 0.5);
                PhysicalLength z2 = new PhysicalLength(strut.Z.Value.Value - wallSectionW.Value.Value * 0.5);
                // The bar starts halfway between the two walls and spans the wall section width
                // centred on Z; the fifth point repeats the first to close the rectangle. With
                // walls at X = 0 and 10, Z = -3 and width 0.4, the corners lie at X 5 and 5 +
                // strainLength, Z -2.8 and -3.2.
                PhysicalLength xSectionMiddle = new PhysicalLength((strut.Wall.X.Value.Value + strut.SecondWall.X.Value.Value)/2);
                List<PointXZ> strainBarPoints = new List<PointXZ>();
                strainBarPoints.Add(new PointXZ(xSectionMiddle, z1));
                strainBarPoints.Add(new PointXZ(xSectionMiddle + strainLength, z1));
                strainBarPoints.Add(new PointXZ(xSectionMiddle + strainLength, z2));
                strainBarPoints.Add(new PointXZ(xSectionMiddle, z2));
                strainBarPoints.Add(new PointXZ(xSectionMiddle, z1));
                // Only the sign picks the colour; a zero strain never reaches this point because
                // of the check above.
                if (strain.Value.Value > 0)
                {
                    ShapeList[3].Stroke = Brushes.Red;
                    ShapeList[3].Fill = Brushes.Red;
                }
                else
                {
                    ShapeList[3].Stroke = Brushes.Blue;
                    ShapeList[3].Fill = Brushes.Blue;
                }

                (ShapeList[3] as Polyline).Points.Clear();
                // The existing collection is cleared and refilled in place, converting each model
                // point to screen coordinates.
                foreach (PointXZ point in strainBarPoints)
                {
                    (ShapeList[3] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(point));
                }
            }
            else
            {
                (ShapeList[3] as Polyline).Points.Clear();
            }

            // Rerun after every recompute, as in the constructor, with the same fixed shape count.
            WalerPoints.addBarShapes(this,StrutFigure.shapeCount);
        }


        /// <summary>
        /// Returns a closed 13-point outline in screen coordinates: a full-height block of width x
        /// at each end, joined by a middle part narrowed by y/5 on each side, which leaves 3/5 of
        /// y.
        /// </summary>
        public List<Point> GetScreenBondBoundary(Strut strut)
        {
            PhysicalLength physicalMeterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            // End block width, never below 5 screen units.
            double x = Math.Max(5, GeometryInfo.PUXS / 2.4 * physicalMeterUnitToCurrentUom.Value.Value);
            // The outline height grows with the section width; with width 0.3 it is 0.6 × PUZS,
            // and each notch is y / 5.
            double y = GeometryInfo.PUZS * 2 * ModelAnalyzer.CalculateWallSectionWidth(strut.Section).Value.Value;
            double bondBoundHeightScreen = y / 5;

            // The ends are pulled in by the beam heights so the outline sits between the beams;
            // with X = 0, Length = 10 and beam heights 0.2 and 0.3, it runs from 0.2 to 9.7 before
            // conversion to screen X.
            double xStart = strut.X.Value.Value;
            if (strut.HasLeftWaler && strut.Waler != null)
            {
                xStart += strut.Waler.Height.Value.Value;
            }
            double xSBondBoundStart = GeometryInfo.XPtoXS(xStart);

            xStart = strut.X.Value.Value + strut.Length.Value.Value;
            if (strut.HasRightWaler && strut.SecondWaler != null)
            {
                xStart -= strut.SecondWaler.Height.Value.Value;
            }
            double xSBondBoundEnd = GeometryInfo.XPtoXS(xStart);

            // We need to have Z at the center the height of the bond boudnary shape
            double z = strut.Z.Value.Value;
            double zS = GeometryInfo.ZPtoYS(z);

            // Traced from the first point: along one edge by x, in by bondBoundHeightScreen,
            // across to the far block, back out, up the far end, then the mirror path back to the
            // start.
            List<Point> pointList = new List<Point>
            {
                // Start at botton left
                // bottom right
                new Point(xSBondBoundStart, zS - y / 2),
                new Point(xSBondBoundStart + x, zS - y / 2),
                new Point(xSBondBoundStart + x, zS - y / 2 + bondBoundHeightScreen),
                new Point(xSBondBoundEnd - x, zS - y / 2 + bondBoundHeightScreen),
                new Point(xSBondBoundEnd - x, zS - y / 2),
                new Point(xSBondBoundEnd, zS - y / 2),
                // Top right
                new Point(xSBondBoundEnd, zS + y / 2),
                new Point(xSBondBoundEnd - x, zS + y / 2),
                new Point(xSBondBoundEnd - x, zS + y / 2 - bondBoundHeightScreen),
                new Point(xSBondBoundStart + x, zS + y / 2 - bondBoundHeightScreen),
                new Point(xSBondBoundStart + x, zS + y / 2),
                // left
                new Point(xSBondBoundStart, zS + y / 2),
                // and back at start
                new Point(xSBondBoundStart, zS - y / 2)
            };
            return pointList;
        }

        #endregion Calcoli

        #region Utility

        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        #endregion Utility
    }
}
