/*
 * Places the text labels that annotate one strut on the drawing canvas: its elevation above the
 * section, and its inelastic strain for the current stage below it. The constructor creates three
 * labels and three line shapes, adds them to the canvas and paints the shapes. Recalculate then
 * measures the labels and positions them in screen coordinates through GeometryInfo. The paired
 * StrutFigure drives this figure's hover and selection flags, and deselection hands control back
 * to the strut's drawing object so the whole strut is recomputed.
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
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
namespace ParatiePlus.Drawing.Figure
{
    using ParatiePlus.Drawing.DrawingObject;

    using log4net;
    using ParatiePlusModelAnalyzer;

    public class StrutExtraInfoFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(StrutExtraInfoFigure));

        #region Member

        public Label Text;
        public Label Quota;
        public Label Strain;
        /// <summary>
        /// Supplies HeightFigure for the label offset in Recalculate and is asked to recompute on
        /// deselection, so it must be set before Recalculate runs.
        /// </summary>
        public StrutDO DrawingObject;
        #endregion Member

        #region Constructor

        public StrutExtraInfoFigure()
        {
        }
        /// <summary>
        /// Shapes are added to the canvas before RepaintWithBrushes so that the black stroke,
        /// thickness 1 and light gray fill reach them. The labels are added last, which places them
        /// after the shapes in the canvas's child order and so draws them above.
        /// </summary>
        public StrutExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, StrutDO drawingObject, BaseModelObject modelObject) : this()
        {
            this.ModelObject = modelObject;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.DrawingObject = drawingObject;

            Shape shape = new Line();
            Shape shape2 = new Line();
            Shape shape3 = new Line();
            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.LightGray);

            Text = new Label();
            FontManager.ApplyFontForStrutNormal(Text);
            Quota = new Label();
            FontManager.ApplyFontForStrutSmall(Quota);
            Strain = new Label();
            FontManager.ApplyFontForStrutNormal(Strain);

            ShapeList = new List<Shape>();
            ShapeList.Add(shape);
            ShapeList.Add(shape2);
            ShapeList.Add(shape3);
            AddShapeListToCanvas();

            Active = true;
            RepaintWithBrushes();

            this.Canvas.Children.Add(Text);
            this.Canvas.Children.Add(Quota);
            this.Canvas.Children.Add(Strain);
        }

        #endregion Constructor
        #region Callback
        protected override void Unselect()
        {
            base.Unselect();
            // The parameterless constructor leaves DrawingObject null, hence the guard.
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }

        #endregion Callback
        #region Calcoli

        public override void Recalculate()
        {

            // ModelObject must be a Strut; any other type makes strut null, and the first member
            // access below throws.
            Strut strut = ModelObject as Strut;

            string unit = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            PhysicalLength physicalMeterUnitToCurrentUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            // HeightFigure is scaled to the current unit of length, so the label offset keeps the
            // same physical size whatever unit is chosen.
            double heightStrutInfo = DrawingObject.HeightFigure * physicalMeterUnitToCurrentUom.Value.Value;

            PhysicalLength x1 = strut.X;
            PhysicalLength x2 = new PhysicalLength(strut.X.Value.Value + strut.Length.Value.Value);

            // Section depth used to offset the labels: the steel outer diameter wins when present,
            // otherwise the concrete thickness, otherwise 0.2.
            PhysicalLength steelThickness = new PhysicalLength(0.2);

            if (strut.Section.SteelODiameter != null && strut.Section.SteelODiameter.Value != null)
            {
                steelThickness = new PhysicalLength(strut.Section.SteelODiameter.Value.Value);
            }
            else if (strut.Section.ConcreteThickness != null)
            {
                if (strut.Section.ConcreteThickness.Value != null)
                {
                    steelThickness = new PhysicalLength(strut.Section.ConcreteThickness.Value.Value);
                }
            }
            // Elevation of the section edge, Z plus half the depth; with Z = -3 and a diameter of
            // 0.4, z = -3 + 0.2 = -2.8.
            PhysicalLength z = new PhysicalLength(strut.Z.Value.Value + steelThickness.Value.Value * 0.5);

            Point p1 = GeometryInfo.PointXZPtoPointS(new PointXZ(x1, new PhysicalLength(z.Value.Value + heightStrutInfo)));
            Point p2 = GeometryInfo.PointXZPtoPointS(new PointXZ(x2, new PhysicalLength(z.Value.Value + heightStrutInfo)));

            Point p1_2 = GeometryInfo.PointXZPtoPointS(new PointXZ(p1.X + (p2.X - p1.X) * 0.5, z.Value.Value));

            Quota.Content = NumericUtils.PrintFormat(strut.Z) + unit;
            Quota.MinWidth = 30;
            Quota.MaxWidth = 400;
            Quota.MinHeight = 30;
            // The size is measured before placing so the label can be centred: its left edge sits
            // half its width left of the strut's horizontal midpoint, and its top sits half its
            // height above p1_2.Y.
            var sizeQ = CanvasUtil.MeasureString(this.Quota);
            this.Quota.UpdateLayout();
            double heightQ = sizeQ.Height;
            double widthQ = sizeQ.Width;
            Canvas.SetLeft(this.Quota, p1.X + (p2.X - p1.X) * 0.5 - widthQ * 0.5);
            Canvas.SetTop(this.Quota, p1_2.Y - heightQ * 0.5);

            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            DesignSection designSection = stage.Parent;
            PhysicalPure strain = null;
            // Strain is looked up by strut, then by stage; a missing strut or stage entry leaves
            // strain null.
            if (designSection.StageStrutDependentDataDictionary.ContainsKey(strut))
            {
                if (designSection.StageStrutDependentDataDictionary[strut].ContainsKey(stage))
                {
                    strain = designSection.StageStrutDependentDataDictionary[strut][stage].InelasticStrain;
                }
            }
            // Opposite section edge, Z minus half the depth, where the strain label's top is
            // placed.
            PhysicalLength zStrain = new PhysicalLength(strut.Z.Value.Value - steelThickness.Value.Value * 0.5);
            Point p1_2Strain = GeometryInfo.PointXZPtoPointS(new PointXZ(p1.X + (p2.X - p1.X) * 0.5, zStrain.Value.Value));

            // A null strain, a strain without a value and a zero strain all collapse to 0, and 0
            // gives an empty label, so strain text appears only for non-zero values; 0.0015 is
            // shown as its plain ToString text.
            double strainValue = strain != null && strain.Value.HasValue && strain.Value.Value != 0 ? strain.Value.Value : 0;
            PhysicalPure physicalStrain = new PhysicalPure(strainValue);
            Strain.Content = physicalStrain.Value.Value != 0 ? physicalStrain.Value.Value.ToString() : string.Empty;
            Strain.MinWidth = 30;
            Strain.MaxWidth = 400;
            sizeQ = CanvasUtil.MeasureString(this.Strain);
            double widthStrain = sizeQ.Width;
            double heightStrain = sizeQ.Height;
            Canvas.SetLeft(this.Strain, p1.X + (p2.X - p1.X) * 0.5 - heightStrain * 0.5);
            Canvas.SetTop(this.Strain, p1_2Strain.Y);
        }

        #endregion Calcoli
        #region Event Handler
        /// <summary>
        /// Wrapper with an event-handler signature that just reruns Recalculate.
        /// </summary>
        private void LayoutUpdate(object sender, EventArgs e)
        {
            Recalculate();
        }
        #endregion Event Handler

        #region Utility
        /// <summary>
        /// Mouse position relative to Canvas in screen units; ConvertToXZ below maps such a point
        /// back to model coordinates.
        /// </summary>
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
