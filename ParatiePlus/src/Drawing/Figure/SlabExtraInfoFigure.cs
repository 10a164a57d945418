/*
 * Draws a slab's load annotations on a WPF canvas as three line shapes plus labels for the live
 * load, the slab elevation, the inelastic strain and two partial loads Q1 and Q2. The constructor
 * builds and styles the labels, hands the shapes to the base class and puts the labels on the
 * canvas. Recalculate reads the current stage and its parent from ServiceLocator and looks up the
 * slab's data for that stage. It then places each label in screen coordinates through
 * GeometryInfo, raising load labels above the slab in proportion to their load over the largest
 * slab live load of any stage. Unselect passes control back to the slab drawing object.
 */
using log4net;

using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

using ParatiePlusModelAnalyzer;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace ParatiePlus.Drawing.Figure
{
    public class SlabExtraInfoFigure:BaseFigure
    {
        private static readonly ILog logger = log4net.LogManager.GetLogger(typeof(SlabExtraInfoFigure));

        /// <summary>
        /// Slab drawing object whose HeightFigure sets the full vertical offset of the load labels
        /// and whose Recalculate runs when this figure is unselected.
        /// </summary>
        public DrawingObject.SlabDO DrawingObject;
        /// <summary>
        /// Live load value of the current stage, centred over the slab and raised by the scaled
        /// load offset.
        /// </summary>
        public Label Text;
        /// <summary>
        /// Slab elevation Z followed by the current length unit label, set in the small slab font.
        /// </summary>
        public Label Quota;
        /// <summary>
        /// Inelastic strain of the current stage, placed at the screen height of the slab's bottom
        /// face.
        /// </summary>
        public Label Strain;
        /// <summary>
        /// Q1 and Q2 show the two partial load intensities in forest green, beside the X1 and X2
        /// positions along the slab.
        /// </summary>
        public Label Q1;
        public Label Q2;


        public SlabExtraInfoFigure()
        {
        }

        /// <summary>
        /// Canvas must be assigned before the labels are added to it at the end, or those Add calls
        /// throw on a null Canvas.
        /// </summary>
        public SlabExtraInfoFigure(GeometryInfo geometryInfo, Canvas canvas, SlabDO drawingObject, BaseModelObject modelObject) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            DrawingObject = drawingObject;
            // These three plain lines become ShapeList; no coordinates are set on them in this
            // class.
            Shape line1 = new Line();//asse
            Shape line2 = new Line();//asse
            Shape line3 = new Line();//asse

            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1.0;
            Brush = new SolidColorBrush(Colors.LightGray);

            Text = new Label();
            FontManager.ApplyFontForSlabNormal(Text);
            Text.LayoutUpdated += LayoutUpdate;

            Quota = new Label();
            FontManager.ApplyFontForSlabSmall(Quota);
            Quota.LayoutUpdated += LayoutUpdate;

            Strain = new Label();
            FontManager.ApplyFontForSlabNormal(Strain);
            Strain.LayoutUpdated += LayoutUpdate;

            Q1 = new Label();
            FontManager.ApplyFontForSlabNormal(Q1);
            Q1.LayoutUpdated += LayoutUpdate;

            Q2 = new Label();
            FontManager.ApplyFontForSlabNormal(Q2);
            Q2.LayoutUpdated += LayoutUpdate;

            ShapeList = new System.Collections.Generic.List<Shape>
            {
                line1,
                line2,
                line3
            };

            // ShapeList has to be assigned first, because AddShapeListToCanvas takes no argument
            // and can only reach the shapes through the field.
            AddShapeListToCanvas();
            Active = true;
            RepaintWithBrushes();
            
            Canvas.Children.Add(Text);
            Canvas.Children.Add(Quota);
            Canvas.Children.Add(Q1);
            Canvas.Children.Add(Q2);
        }

        /// <summary>
        /// After the base deselection, the slab drawing object recomputes; the null check lets a
        /// figure built with the parameterless constructor be unselected without throwing.
        /// </summary>
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Refreshes every label from the current stage's data: load, elevation and strain first,
        /// then Q1 and Q2 only when their full data is present.
        /// </summary>
        public override void Recalculate()
        {
            try
            {
                // Length unit label for the current unit system, appended to the elevation text.
                string UM = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                var slabModelObject = ModelObject as Slab;
                var currentStage = ServiceLocator.ApplicationService.CurrentStage;
                // The stage's parent holds StageSlabDependentDataDictionary, keyed first by slab
                // and then by stage.
                var currentDS = currentStage.Parent;
                PhysicalPressure currentLiveLoad = null;
                // Both keys are checked so a slab or stage without data leaves currentLiveLoad
                // null, which later counts as zero load.
                if (currentDS.StageSlabDependentDataDictionary.ContainsKey(slabModelObject)
                    && currentDS.StageSlabDependentDataDictionary[slabModelObject].ContainsKey(currentStage))
                {
                    currentLiveLoad = currentDS.StageSlabDependentDataDictionary[slabModelObject][currentStage].LiveLoad;
                }
                PhysicalPressure maxLiveLoadAllStages = ModelAnalyzer.GetMaximumSlabLiveLoadIntensity(currentDS);

                // Example: a current load of 10 and a maximum of 40 give 0.25. A maximum of zero
                // or less gives 1, and a missing current load gives 0.
                double ratiomaxLiveLoad = (maxLiveLoadAllStages.Value.Value > 0)
                    ? ((currentLiveLoad != null && currentLiveLoad.Value.HasValue) ? currentLiveLoad.Value.Value : 0)
                    / maxLiveLoadAllStages.Value.Value
                    : 1;

                /*Imposto il carico*/
                PhysicalLength MeterUnitToModelUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
                // The offset above the slab scales with the current load: full HeightFigure times
                // the meter-to-current-unit factor for the largest load of any stage, and
                // proportionally less for smaller ones. Example: HeightFigure 2, factor 1 and
                // ratio 0.25 give 0.5.
                double deltaX = this.DrawingObject.HeightFigure * MeterUnitToModelUom.Value.Value * ratiomaxLiveLoad;
                // Zplus is the top face, Z plus half the concrete thickness; Z -3 with thickness
                // 0.8 gives -2.6.
                PhysicalLength thickness = new PhysicalLength(slabModelObject.Section.ConcreteThickness.Value.Value);
                PhysicalLength Zplus = new PhysicalLength(slabModelObject.Z.Value.Value + thickness.Value.Value * 0.5);
                PhysicalLength posRisultanteAttivaX = slabModelObject.X;
                // The slab's far end is X plus Length; P1 and P2 below are its two ends lifted by
                // deltaX.
                PhysicalLength posRisultanteAttivaX2 = new PhysicalLength(slabModelObject.X.Value.Value + slabModelObject.Length.Value.Value);
                // A null load, a load with no value and zero all become a plain zero here.
                PhysicalPressure LiveLoad = new PhysicalPressure(currentLiveLoad != null && currentLiveLoad.Value.HasValue && currentLiveLoad.Value.Value != 0 ? currentLiveLoad.Value.Value : 0);
                Point P1 = GeometryInfo.PointXZPtoPointS(new PointXZ(posRisultanteAttivaX, new PhysicalLength(Zplus.Value.Value + deltaX)));
                Point P2 = GeometryInfo.PointXZPtoPointS(new PointXZ(posRisultanteAttivaX2, new PhysicalLength(Zplus.Value.Value + deltaX)));
                Point P3 = GeometryInfo.PointXZPtoPointS(new PointXZ(P1.X + (P2.X - P1.X) * 0.5, Zplus.Value.Value));
                // Zero load gives empty content, so no number is shown for an unloaded slab.
                Text.Content = LiveLoad.Value.Value != 0 ? LiveLoad.Value.Value.ToString() : string.Empty;
                Text.MinWidth = 30;
                Text.MaxWidth = 400;
                // The measured size is taken after the content is set, because the offsets use it.
                Size s = CanvasUtil.MeasureString(Text);
                double textWidth = s.Width;
                double textHeight = s.Height;
                Canvas.SetLeft(Text, P1.X + (P2.X - P1.X) * 0.5 - textHeight * 0.5);
                Canvas.SetTop(Text, P1.Y);

                Quota.Content = NumericUtils.PrintFormat(slabModelObject.Z) + UM;
                Quota.MinWidth = 30;
                Quota.MaxWidth = 400;
                s = CanvasUtil.MeasureString(Quota);
                double quotaWidth = s.Width;
                double quotaHeight = s.Height;
                Canvas.SetLeft(Quota, P1.X + (P2.X - P1.X) * 0.5 - quotaHeight * 0.5);
                Canvas.SetTop(Quota, P3.Y - quotaWidth);

                // Same two-key lookup as for the live load; missing data leaves StrainSlab null,
                // shown as empty.
                PhysicalPure StrainSlab = null;
                if (currentDS.StageSlabDependentDataDictionary.ContainsKey(slabModelObject)
                    && currentDS.StageSlabDependentDataDictionary[slabModelObject].ContainsKey(currentStage))
                {
                    StrainSlab = currentDS.StageSlabDependentDataDictionary[slabModelObject][currentStage].InelasticStrain;
                }
                /*Deformazione Inelastica */
                PhysicalLength ZMinus = new PhysicalLength(slabModelObject.Z.Value.Value - thickness.Value.Value * 0.5);
                // Screen point at midspan on the bottom face; only its Y is used, as the top of
                // the strain label.
                Point P6 = GeometryInfo.PointXZPtoPointS(
                    new PointXZ(
                        P1.X + (P2.X - P1.X) * 0.5,
                        ZMinus.Value.Value
                        ));
                // Null, valueless or zero strain all become zero, which clears the label text.
                PhysicalPure StrainSlab_1 = new PhysicalPure(StrainSlab != null && StrainSlab.Value.HasValue && StrainSlab.Value.Value != 0 ? StrainSlab.Value.Value : 0);
                Strain.Content = StrainSlab_1.Value.Value != 0 ? StrainSlab_1.Value.Value.ToString() : string.Empty;
                Strain.MinWidth = 30;
                Strain.MaxWidth = 400;
                s = CanvasUtil.MeasureString(Strain);
                double strainWidth = s.Width;
                double strainHeight = s.Height;
                Canvas.SetLeft(Strain, P1.X + (P2.X - P1.X) * 0.5 - strainHeight * 0.5);
                Canvas.SetTop(Strain, P6.Y);


                /*Calcolo ascisse X1 e X2*/
                PhysicalPressure Q1_1 = null;
                // Q1_1, Q2_1, X1_1 and X2_1 stay null unless the slab has data for the current
                // stage.
                PhysicalPressure Q2_1 = null;
                PhysicalPure X1_1 = null;
                PhysicalPure X2_1 = null;

                if (currentDS.StageSlabDependentDataDictionary.ContainsKey(slabModelObject)
                    && currentDS.StageSlabDependentDataDictionary[slabModelObject].ContainsKey(currentStage))
                {
                    X1_1 = currentDS.StageSlabDependentDataDictionary[(ModelObject as Slab)][currentStage].X1;
                    X2_1 = currentDS.StageSlabDependentDataDictionary[(ModelObject as Slab)][currentStage].X2;
                    Q1_1 = currentDS.StageSlabDependentDataDictionary[(ModelObject as Slab)][currentStage].Q1;
                    Q2_1 = currentDS.StageSlabDependentDataDictionary[(ModelObject as Slab)][currentStage].Q2;
                }


                // All four values must exist and X2 must exceed X1. Otherwise the Q1 and Q2 labels
                // are left as set by the previous call.
                if (X1_1 != null)
                {
                    if (X1_1.Value.HasValue == true && X2_1 != null)
                    {
                        if (X2_1.Value.HasValue == true && Q1_1 != null)
                        {
                            if (Q1_1.Value.HasValue == true && Q2_1 != null)
                            {
                                if (Q2_1.Value.HasValue == true)
                                {
                                    if (X2_1.Value.Value - X1_1.Value.Value > 0)
                                    {
                                        /*Imposto il Carico 1*/
                                        if (Q1_1.Value.Value != 0)
                                        {
                                            Q1.Content = Q1_1.Value.Value.ToString();
                                            Q1.MinWidth = 30;
                                            Q1.MaxWidth = 400;
                                            Q1.Foreground = Brushes.ForestGreen;
                                            Q1.HorizontalAlignment = HorizontalAlignment.Right;

                                            s = CanvasUtil.MeasureString(Q1);
                                            // X1 is a fraction of the screen span from P1 to P2.
                                            // With P1.X 100, P2.X 300, X1 0.25 and width 40, the
                                            // point is 150 and the label spans 104 to 144, ending
                                            // 0.15 widths left of it.
                                            Canvas.SetLeft(Q1, P1.X + (P2.X - P1.X) * X1_1.Value.Value - s.Width * 1.15);

                                            // deltaX is reused with Q1 in place of the current
                                            // live load. HeightFigure 2, factor 1, Q1 20 and
                                            // maximum 40 give an offset of 1.
                                            deltaX = this.DrawingObject.HeightFigure * MeterUnitToModelUom.Value.Value *
                                                     Q1_1.Value.Value / maxLiveLoadAllStages.Value.Value;
                                            PhysicalLength levaT = new PhysicalLength(Zplus.Value.Value + deltaX);
                                            // Only the Y of this point is used, so the slab's
                                            // start X serves as its X.
                                            Point P5 = GeometryInfo.PointXZPtoPointS(new PointXZ(posRisultanteAttivaX, levaT));
                                            Canvas.SetTop(Q1, P5.Y);
                                        }
                                        else
                                        {
                                            Q1.Content = String.Empty;
                                        }

                                        /*Imposto il Carico 2*/
                                        if (Q2_1.Value.Value != 0)
                                        {
                                            Q2.Content = Q2_1.Value.Value.ToString();
                                            Q2.MinWidth = 30;
                                            Q2.MaxWidth = 400;
                                            Q2.Foreground = Brushes.ForestGreen;
                                            Q2.HorizontalAlignment = HorizontalAlignment.Left;
                                            s = CanvasUtil.MeasureString(Q2);
                                            // Mirror of Q1: the label's left edge sits 0.15 widths
                                            // right of the X2 point, so it reads outward from the
                                            // loaded stretch.
                                            Canvas.SetLeft(Q2, P1.X + (P2.X - P1.X) * X2_1.Value.Value + s.Width * 0.15);

                                            // Same proportional offset as for Q1, using Q2 over
                                            // the largest slab live load of any stage.
                                            deltaX = this.DrawingObject.HeightFigure * MeterUnitToModelUom.Value.Value *
                                                     Q2_1.Value.Value / maxLiveLoadAllStages.Value.Value;
                                            PhysicalLength levaT = new PhysicalLength(Zplus.Value.Value + deltaX);
                                            Point P5 = GeometryInfo.PointXZPtoPointS(new PointXZ(posRisultanteAttivaX, levaT));
                                            Canvas.SetTop(Q2, P5.Y);
                                        }
                                        else
                                        {
                                            Q2.Content = String.Empty;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mouse position relative to Canvas, in the same coordinates the labels are placed in.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Turns a canvas point, such as one from GetMouseXY, into a model XZ point through
        /// GeometryInfo.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }

        private void LayoutUpdate(object sender, EventArgs e)
        {
        }
    }
}
