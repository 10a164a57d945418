/*
 * Draws a soil stratigraphy beside a wall on the section canvas. For each side it keeps an outline
 * rectangle around all used soil layers, one tinted rectangle per used layer, and eight labels per
 * layer that show earth-pressure coefficients. The constructor filters the used layers, creates
 * the shapes and labels in a fixed order and adds them to the canvas, and RepaintWithBrushes
 * colors the layer rectangles. Recalculate later places the outlines, layers and labels using the
 * walls of the design section. Label text comes from GetKaValue and GetKpValue, which choose an
 * uphill or downhill, clay, seismic or static coefficient, with ShowSeismicInfo deciding the
 * seismic case; every method depends on the same ShapeList index order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using ParatiePlusModelChecker;
using Line = System.Windows.Shapes.Line;
using Rectangle = System.Windows.Shapes.Rectangle;
using Shape = System.Windows.Shapes.Shape;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Classe che implementa il concetto di stratigrafia
    /// </summary>
    public class AnalysisStratigraphyFigure : BaseFigure
    {
        /// <summary>
        /// Drawing object bound to this figure; SingleClick and Unselect call its Recalculate when
        /// it is set, and the parameterless constructor leaves it null.
        /// </summary>
        public AnalysisStratigraphyDO DrawingObject;
        /// <summary>
        /// Transfer object whose left and right wall layer lists supply every layer this figure
        /// draws; the main constructor always assigns it.
        /// </summary>
        public AnalysisStratigraphyTO AnalysisStratigraphyTO;

        /// <summary>
        /// Leaves every field, list and DesignSection null, so RepaintWithBrushes skips its layer
        /// loops; Recalculate reads DesignSection and needs the other constructor to have run
        /// first.
        /// </summary>
        public AnalysisStratigraphyFigure()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="geometryInfo">geometry infos</param>
        /// <param name="canvas">canvas</param>
        /// <param name="sensitiveCanvas">sensitive canvas</param>
        /// <param name="drawingObject">drawing object</param>
        /// <param name="modelObject">abstractModelObject</param>
        /// <param name="active">active</param>
        public AnalysisStratigraphyFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, AnalysisStratigraphyDO drawingObject,
           BaseModelObject modelObject, bool active) : this()
        {
            // ModelObject is assigned first because the transfer object and the design section
            // lookup just below are both derived from it.
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            // A model object that is already a transfer object is used as it is; otherwise it is
            // cast to AnalysisStratigraphy and converted through CreateTO, and any other type
            // reaches CreateTO as null because of the "as" cast.
            AnalysisStratigraphyTO = (ModelObject is AnalysisStratigraphyTO) ? (ModelObject as AnalysisStratigraphyTO) :
                AnalysisStratigraphyTO.CreateTO(ModelObject as AnalysisStratigraphy);
            // The design section is found through the model id; Recalculate and
            // RecalculateLabelKaKp read its walls, stratigraphy and analysis property, so it must
            // exist before either runs.
            DesignSection = ServiceLocator.MainModelService.GetDesignSectionByAnalysisStratigraphyId(ModelObject.Id);

            // LeftRectNum counts the left layer rectangles and is what later shifts the right
            // layer rectangles in ShapeList to start at index 2 + LeftRectNum.
            LeftRectNum = 0;
            /* left layer */
            LeftLayerUsedList = new List<AnalysisSoilLayerTO>();
            RightLayerUsedList = new List<AnalysisSoilLayerTO>();
            LeftLabelForKaKp = new List<Label>();
            RightLabelForKaKp = new List<Label>();
            // These two rectangles are the outline boxes: ShapeList[0] for the left wall and
            // ShapeList[1] for the right wall, and CreateLeftRectangleBox and
            // CreateRightRectangleBox address them by those indexes.
            Shape edtRect = new Rectangle();
            Shape edtRect2 = new Rectangle();
            var layersShapeLeft = new List<Shape>();
            var layersShapeRight = new List<Shape>();
            // Only layers with Used set are kept, in list order; a null or empty layer list gives
            // an empty used list, and then no rectangles or labels are created for that side.
            if(AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs!=null && AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs.Count > 0)
            {
                for (var i = 0; i < AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs.Count; i++)
                {
                    if (AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs[i].Used)
                        LeftLayerUsedList.Add(AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs[i]);
                }
            }
            // For each used left layer one rectangle and a block of eight labels are created; the
            // block for layer i sits at indexes i*8 to i*8+7, so layer 2 uses indexes 16 to 23,
            // and its order matches the parameters of RecalculateLabelKaKp.
            for (var i = 0; i < LeftLayerUsedList.Count; i++)
            {
                LeftRectNum++;
                layersShapeLeft.Add(new Rectangle());
                LeftLabelForKaKp.Add(new Label());
                LeftLabelForKaKp.Add(new Label());
                LeftLabelForKaKp.Add(new Label());
                LeftLabelForKaKp.Add(new Label());
                LeftLabelForKaKp.Add(new Label());
                LeftLabelForKaKp.Add(new Label());
                LeftLabelForKaKp.Add(new Label());
                LeftLabelForKaKp.Add(new Label());
            }
            // The font is applied once here, before any content is set, so later sizing of the
            // labels by Measure and UpdateLayout uses it.
            foreach (var l in LeftLabelForKaKp)
            {
                FontManager.ApplyNormalFont(l);
            }

            // The right side uses the same Used filter; a null or empty right list leaves
            // RightLayerUsedList empty.
            if (AnalysisStratigraphyTO.RightWallAnalysisLayerTOs != null && AnalysisStratigraphyTO.RightWallAnalysisLayerTOs.Count > 0)
            {
                for (var i = 0; i < AnalysisStratigraphyTO.RightWallAnalysisLayerTOs.Count; i++)
                {
                    if (AnalysisStratigraphyTO.RightWallAnalysisLayerTOs[i].Used)
                        RightLayerUsedList.Add(AnalysisStratigraphyTO.RightWallAnalysisLayerTOs[i]);
                }
            }
            // The right side keeps no counter of its own, because its rectangles come last in
            // ShapeList and only their start index is needed.
            for (var i = 0; i < RightLayerUsedList.Count; i++)
            {
                layersShapeRight.Add(new Rectangle());
                RightLabelForKaKp.Add(new Label());
                RightLabelForKaKp.Add(new Label());
                RightLabelForKaKp.Add(new Label());
                RightLabelForKaKp.Add(new Label());
                RightLabelForKaKp.Add(new Label());
                RightLabelForKaKp.Add(new Label());
                RightLabelForKaKp.Add(new Label());
                RightLabelForKaKp.Add(new Label());
            }
            foreach (var l in RightLabelForKaKp)
            {
                FontManager.ApplyNormalFont(l);
            }

            // Black outlines of thickness 1 and a fill brush with alpha 0, so the outlines draw as
            // fully transparent boxes and only the layer fills set later carry color.
            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

            // shapes éc.
            ShapeList = new List<Shape>() { edtRect, edtRect2 };

            // After the two outlines, ShapeList holds all left layer rectangles and then all right
            // ones; with 3 left and 2 right layers, the left ones sit at indexes 2 to 4 and the
            // right ones at 5 and 6.
            if (layersShapeLeft.Count > 0)
            {
                for (var i = 0; i < layersShapeLeft.Count; i++)
                {
                    ShapeList.Add(layersShapeLeft[i]);
                }
            }
            if (layersShapeRight.Count > 0)
            {
                for (var i = 0; i < layersShapeRight.Count; i++)
                {
                    ShapeList.Add(layersShapeRight[i]);
                }
            }

            // disegna le forme in canvas
            AddShapeListToCanvas();

            // disegna i labels con parametri k
            foreach (var l in LeftLabelForKaKp)
            {
                // All labels go onto Canvas, not SensitiveCanvas; RecalculateLabelKaKp may later
                // remove and re-add the Ka and Kp labels, while the Kaew and Kpew labels stay
                // here.
                Canvas.Children.Add(l);
            }
            foreach (var l in RightLabelForKaKp)
            {
                Canvas.Children.Add(l);
            }

            // The constructor does not call Recalculate, so shapes and labels keep default size
            // and position until Recalculate places them.
            Active = active;
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }
        /// <summary>
        /// Layers of the left wall with Used set, in the order of the transfer object; their index
        /// i gives ShapeList index 2 + i and label block i*8.
        /// </summary>
        private List<AnalysisSoilLayerTO> LeftLayerUsedList { get; set; }
        /// <summary>
        /// Layers of the right wall with Used set; index i gives ShapeList index 2 + LeftRectNum +
        /// i and label block i*8 of RightLabelForKaKp.
        /// </summary>
        private List<AnalysisSoilLayerTO> RightLayerUsedList { get; set; }
        /// <summary>
        /// Eight labels per used left layer, in the same order as the label parameters of
        /// RecalculateLabelKaKp.
        /// </summary>
        private List<Label> LeftLabelForKaKp { get; set; }
        /// <summary>
        /// Eight labels per used right layer, arranged the same way as the left list.
        /// </summary>
        private List<Label> RightLabelForKaKp { get; set; }
        /// <summary>
        /// Design section holding this stratigraphy; it is set once in the constructor and read on
        /// every recalculation.
        /// </summary>
        private DesignSection DesignSection { get; set; }
        /// <summary>
        /// Number of left layer rectangles in ShapeList, equal to LeftLayerUsedList.Count after
        /// construction.
        /// </summary>
        private int LeftRectNum { get; set; }

        /// <summary>
        /// Single click
        /// </summary>
        protected override void SingleClick()
        {
            // Base handling runs first, then the bound drawing object is recalculated; the null
            // check covers figures built with the parameterless constructor.
            base.SingleClick();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }
        /// <summary>
        /// Unselect
        /// </summary>
        protected override void Unselect()
        {
            // Same order as SingleClick: base unselect first, then the drawing object is
            // recalculated when one is bound.
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Doubleclick
        /// </summary>
        protected override void DoubleClick()
        {
            // Opens the property view as a modal dialog, which blocks until it closes; no data is
            // passed to it and its result is not read here.
            var vw = new AnalysisStratigraphyPropertyView();
            vw.ShowDialog();
        }

        /// <summary>
        /// Repaint with figure brushes.
        /// </summary>
        public override void RepaintWithBrushes()
        {
            // Base repaint runs first, and the layer fills below are assigned after it, so they
            // are the last fills set on those shapes.
            base.RepaintWithBrushes();

            // colore degli strati a sinistra
            if (LeftLayerUsedList != null && LeftLayerUsedList.Count > 0)
            {
                // j starts at 2 to skip the two outlines; each fill takes the soil GraphicsColor
                // with alpha forced to 180 of 255, so whatever lies behind the layer stays partly
                // visible, and the color's own alpha is ignored.
                int j = 2;
                for (var i = 0; i < LeftLayerUsedList.Count; i++)
                {
                    var color = LeftLayerUsedList[i].SoilLayerTO.Soil.GraphicsColor;
                    ShapeList[j].Fill = new SolidColorBrush(Color.FromArgb(180, color.R, color.G, color.B));
                    j++;
                }
            }
            // colore degli strati a destra
            if (RightLayerUsedList != null && RightLayerUsedList.Count > 0)
            {
                // Right layer rectangles begin after all left ones; with LeftRectNum 3, the first
                // right layer is ShapeList[5].
                int j = 2 + LeftRectNum;
                for (var i = 0; i < RightLayerUsedList.Count; i++)
                {
                    var color = RightLayerUsedList[i].SoilLayerTO.Soil.GraphicsColor;
                    ShapeList[j].Fill = new SolidColorBrush(Color.FromArgb(180, color.R, color.G, color.B));
                    j++;
                }
            }
        }

        /// <summary>
        /// Recalculate and draw the figure.
        /// </summary>
        public override void Recalculate()
        {
            // se la stratigrafia è stata inserita nel lato sinistro della paratia
            if (DesignSection.WallLeft != null && DesignSection.WallLeft.IsEnabled && LeftLayerUsedList != null && LeftLayerUsedList.Count > 0)
            {
                // DesignSection must be non-null here; a side is redrawn only when its wall
                // exists, is enabled and has used layers, and otherwise its shapes and labels keep
                // their last positions.
                CreateLeftRectangleBox(DesignSection.WallLeft);
            }

            // se la stratigrafia è stata inserita nel lato destro della paratia
            if (DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled && RightLayerUsedList != null && RightLayerUsedList.Count > 0)
            {
                // The right side is placed independently, with the same conditions applied to the
                // right wall and RightLayerUsedList.
                CreateRightRectangleBox(DesignSection.WallRight);
            }
        }

        /// <summary>
        /// Ricalcola il rettangolo della curva della stratigrafia a sinistra.
        /// </summary>
        /// <param name="wall">tipo di parete</param>
        private void CreateLeftRectangleBox(Wall wall)
        {
            // Only Item1 of the wall extension is used below; its elevation is where the outline
            // ends and where the last layer rectangle ends.
            var row = ModelAnalyzer.GetWallExtension(wall, DesignSection);
            // trova l'elevazione massima degli strati
            double maxZ = LeftLayerUsedList[0].Elevation.Value.Value;
            // maxZ starts from the first layer, which requires a non-empty list (Recalculate
            // checks this), and ends as the highest elevation; for elevations 0, -3 and -7 it is
            // 0.
            foreach (var layer in LeftLayerUsedList)
            {
                if (layer.Elevation.Value.Value > maxZ)
                {
                    maxZ = layer.Elevation.Value.Value;
                }
            }
            // The box spans 2 × yCorr on each side of the wall x; with a wall at x = 10 and yCorr
            // 1, it covers model x 8 to 12 before XPtoXS converts it to screen units.
            double yCorr = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
            double xStart = wall.X.Value.Value - 2 * yCorr;
            double xEnd = wall.X.Value.Value + 2 * yCorr;
            double x0P = GeometryInfo.XPtoXS(xStart);
            double y0P = GeometryInfo.ZPtoYS(maxZ);
            double x1P = GeometryInfo.XPtoXS(xEnd);
            // Height is the screen distance from the top layer to the Item1 elevation, and
            // Math.Abs below keeps it positive whichever way ZPtoYS runs; width is the screen span
            // of the box.
            double height = GeometryInfo.ZPtoYS(row.Item1.Value.Value);
            double width = x1P - x0P;
            height = height - y0P;

            // aggiorno la forma che rappresenta la stratigrafia
            Canvas.SetLeft((ShapeList[0] as Rectangle), x0P);
            // ShapeList[0] is the left outline, so its index must stay in step with the
            // constructor.
            Canvas.SetTop((ShapeList[0] as Rectangle), y0P);
            (ShapeList[0] as Rectangle).Width = width;
            (ShapeList[0] as Rectangle).Height = Math.Abs(height);

            // Left layer rectangles start at index 2, right after the two outlines.
            int j = 2;
            // decido quale label mostrare a seconda se il calcolo di Ka,Kp,Ka ACC,Kp ACC  ecc. va bene nel caso di presenza di argilla
            for (var i = 0; i < LeftLayerUsedList.Count; i++)
            {
                var x0 = x0P;
                // Each layer rectangle shares the outline's left edge and width, and its top is
                // placed at the layer's own elevation.
                var y0 = GeometryInfo.ZPtoYS(LeftLayerUsedList[i].Elevation.Value.Value);
                Canvas.SetLeft((ShapeList[j] as Rectangle), x0);
                Canvas.SetTop((ShapeList[j] as Rectangle), y0);
                (ShapeList[j] as Rectangle).Width = width;
                // A layer reaches down to the next layer in list order, or to the Item1 elevation
                // if it is the last layer, and gets zero height when Item1's screen y is not
                // greater than its own; with layer tops at screen y 100, 160, 220 and Item1 at
                // 300, the heights are 60, 60 and 80.
                if (GeometryInfo.ZPtoYS(row.Item1.Value.Value) - GeometryInfo.ZPtoYS(LeftLayerUsedList[i].Elevation.Value.Value) > 0)
                {
                    (ShapeList[j] as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(row.Item1.Value.Value) - GeometryInfo.ZPtoYS(LeftLayerUsedList[i].Elevation.Value.Value));
                    if (i + 1 < LeftLayerUsedList.Count)
                    {
                        (ShapeList[j] as Rectangle).Height =
                            Math.Abs(GeometryInfo.ZPtoYS(LeftLayerUsedList[i + 1].Elevation.Value.Value) - GeometryInfo.ZPtoYS(LeftLayerUsedList[i].Elevation.Value.Value));
                    }
                }
                else
                {
                    (ShapeList[j] as Rectangle).Height = 0;
                }
                // j moves on once per layer; the layer's eight-label block is then passed with a
                // model object made by CreateMO, the left wall, and the outline's left and right
                // screen edges as anchors.
                j++;

                // Muovere Labels
                RecalculateLabelKaKp(LeftLabelForKaKp[i * 8], LeftLabelForKaKp[i * 8 + 1], LeftLabelForKaKp[i * 8 + 2], LeftLabelForKaKp[i * 8 + 3],
                    LeftLabelForKaKp[i * 8 + 4], LeftLabelForKaKp[i * 8 + 5], LeftLabelForKaKp[i * 8 + 6], LeftLabelForKaKp[i * 8 + 7], AnalysisSoilLayerTO.CreateMO(LeftLayerUsedList[i]), DesignSection.WallLeft, x0P, x0P + width);
            }
        }

        /// <summary>
        /// Ricalcola il rettangolo della curva della stratigrafia a destra.
        /// </summary>
        /// <param name="wall">tipo di parete</param>
        private void CreateRightRectangleBox(Wall wall)
        {
            // Same as the left side, but applied to the right wall and the right layer list.
            var row = ModelAnalyzer.GetWallExtension(wall, DesignSection);
            // trova l'elevazione massima degli strati
            double maxZ = RightLayerUsedList[0].Elevation.Value.Value;
            foreach (var layer in RightLayerUsedList)
            {
                if (layer.Elevation.Value.Value > maxZ)
                {
                    maxZ = layer.Elevation.Value.Value;
                }
            }
            // Same half-width rule as the left side: 2 × yCorr on each side of the wall x.
            double yCorr = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
            double xStart = wall.X.Value.Value - 2 * yCorr;
            double xEnd = wall.X.Value.Value + 2 * yCorr;
            double x0P = GeometryInfo.XPtoXS(xStart);
            double y0P = GeometryInfo.ZPtoYS(maxZ);
            double x1P = GeometryInfo.XPtoXS(xEnd);
            double height = GeometryInfo.ZPtoYS(row.Item1.Value.Value);
            double width = x1P - x0P;
            height = height - y0P;


            // aggiorno la forma che rappresenta la stratigrafia
            Canvas.SetLeft((ShapeList[1] as Rectangle), x0P);
            // ShapeList[1] is the right outline.
            Canvas.SetTop((ShapeList[1] as Rectangle), y0P);
            (ShapeList[1] as Rectangle).Width = width;
            (ShapeList[1] as Rectangle).Height = Math.Abs(height);


            // Right layer rectangles follow all left ones; with 3 left layers, j starts at 5.
            int j = 2 + LeftRectNum;
            // la label mostrata dipende se il calcolo di Ka,Kp,Ka ACC,Kp ACC  ecc. va bene nel caso di presenza di argilla
            for (var i = 0; i < RightLayerUsedList.Count; i++)
            {
                var x0 = x0P;
                var y0 = GeometryInfo.ZPtoYS(RightLayerUsedList[i].Elevation.Value.Value);
                Canvas.SetLeft((ShapeList[j] as Rectangle), x0);
                Canvas.SetTop((ShapeList[j] as Rectangle), y0);
                (ShapeList[j] as Rectangle).Width = width;
                // Same height rule as the left side: down to the next layer, or to Item1 for the
                // last layer, and zero when Item1 is not below on screen.
                if (GeometryInfo.ZPtoYS(row.Item1.Value.Value) - GeometryInfo.ZPtoYS(RightLayerUsedList[i].Elevation.Value.Value) > 0)
                {
                    (ShapeList[j] as Rectangle).Height = Math.Abs(GeometryInfo.ZPtoYS(row.Item1.Value.Value) - GeometryInfo.ZPtoYS(RightLayerUsedList[i].Elevation.Value.Value));
                    if (i + 1 < RightLayerUsedList.Count)
                    {
                        (ShapeList[j] as Rectangle).Height =
                        Math.Abs(GeometryInfo.ZPtoYS(RightLayerUsedList[i + 1].Elevation.Value.Value) - GeometryInfo.ZPtoYS(RightLayerUsedList[i].Elevation.Value.Value));
                    }
                }
                else
                {
                    (ShapeList[j] as Rectangle).Height = 0;
                }

                // After j moves on, the labels for the right layer use the same two outline edges,
                // with DesignSection.WallRight as the wall.
                j++;

                // Muovere Labels
                RecalculateLabelKaKp(RightLabelForKaKp[i * 8], RightLabelForKaKp[i * 8 + 1], RightLabelForKaKp[i * 8 + 2], RightLabelForKaKp[i * 8 + 3],
                    RightLabelForKaKp[i * 8 + 4], RightLabelForKaKp[i * 8 + 5], RightLabelForKaKp[i * 8 + 6], RightLabelForKaKp[i * 8 + 7], AnalysisSoilLayerTO.CreateMO(RightLayerUsedList[i]), DesignSection.WallRight, x0P, x0P + width);
            }
        }

        /// <summary>
        /// Ricalcola la posizione delle labels Ka Kp Ka esteso e Kp esteso
        /// </summary>
        /// <param name="labelForKaLeftSide">il label a sinistra del muro da mostrare per Ka</param>
        /// <param name="labelForKaRightSide">il label a destra del muro da mostrare per Ka</param>
        /// <param name="labelForKpLeftSide">il label a sinistra del muro da mostrare per stato critico per Kp</param>
        /// <param name="labelForKpRightSide">il label a destra del muro da mostrare per stato critico per Kp</param>
        /// <param name="labelForKaewLeftSide">il label a sinistra del muro da mostrare per Ka</param>
        /// <param name="labelForKaewRightSide">il label a destra del muro da mostrare per Ka</param>
        /// <param name="labelForKpewLeftSide">il label a sinistra del muro da mostrare per stato critico per Kp</param>
        /// <param name="labelForKpewRightSide">il label a destra del muro da mostrare per stato critico per Kp</param>
        /// <param name="analysisSoilLayer">analysis soil layer</param>
        /// <param name="wall">wall</param>
        /// <param name="leftPosition">left position</param>
        /// <param name="rightPosition">right position</param>
        private void RecalculateLabelKaKp(Label labelForKaLeftSide, Label labelForKaRightSide, Label labelForKpLeftSide, Label labelForKpRightSide,
          Label labelForKaewLeftSide, Label labelForKaewRightSide, Label labelForKpewLeftSide, Label labelForKpewRightSide, AnalysisSoilLayer analysisSoilLayer, Wall wall, double leftPosition, double rightPosition)
        {
            // The current stage and design assumption are read on every call, so the coefficients
            // follow whatever stage is active when Recalculate runs.
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // dTxtLTo is the horizontal gap between a label and the box edge; dSimLTo is extra
            // vertical spacing added at each stacking step, and here it is zero.
            double dTxtLTo = 5;
            double dSimLTo = 0;

            // Every label gets height 30 and a width between 40 and 300; the stacking below steps
            // by half of ActualHeight, so about 15 per label.
            labelForKaLeftSide.Height = 30;
            labelForKaLeftSide.MinWidth = 40;
            labelForKaLeftSide.MaxWidth = 300;
            labelForKaRightSide.Height = 30;
            labelForKaRightSide.MinWidth = 40;
            labelForKaRightSide.MaxWidth = 300;
            labelForKpLeftSide.Height = 30;
            labelForKpLeftSide.MinWidth = 40;
            labelForKpLeftSide.MaxWidth = 300;
            labelForKpRightSide.Height = 30;
            labelForKpRightSide.MinWidth = 40;
            labelForKpRightSide.MaxWidth = 300;
            labelForKaewLeftSide.Height = 30;
            labelForKaewLeftSide.MinWidth = 40;
            labelForKaewLeftSide.MaxWidth = 300;
            labelForKaewRightSide.Height = 30;
            labelForKaewRightSide.MinWidth = 40;
            labelForKaewRightSide.MaxWidth = 300;
            labelForKpewLeftSide.Height = 30;
            labelForKpewLeftSide.MinWidth = 40;
            labelForKpewLeftSide.MaxWidth = 300;
            labelForKpewRightSide.Height = 30;
            labelForKpewRightSide.MinWidth = 40;
            labelForKpewRightSide.MaxWidth = 300;

            // Labels turn red when UseKaKp is set and black otherwise; if the design section or
            // its analysis property is null, Foreground is left as it was.
            if (DesignSection != null && DesignSection.AnalysisProperty != null)
            {
                if (DesignSection.AnalysisProperty.UseKaKp)
                {
                    labelForKaLeftSide.Foreground = new SolidColorBrush(Colors.Red);
                    labelForKaRightSide.Foreground = new SolidColorBrush(Colors.Red);
                    labelForKpLeftSide.Foreground = new SolidColorBrush(Colors.Red);
                    labelForKpRightSide.Foreground = new SolidColorBrush(Colors.Red);
                    labelForKaewLeftSide.Foreground = new SolidColorBrush(Colors.Red);
                    labelForKaewRightSide.Foreground = new SolidColorBrush(Colors.Red); labelForKpewLeftSide.Foreground = new SolidColorBrush(Colors.Red);
                    labelForKpewRightSide.Foreground = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    labelForKaLeftSide.Foreground = new SolidColorBrush(Colors.Black);
                    labelForKaRightSide.Foreground = new SolidColorBrush(Colors.Black);
                    labelForKpLeftSide.Foreground = new SolidColorBrush(Colors.Black);
                    labelForKpRightSide.Foreground = new SolidColorBrush(Colors.Black);
                    labelForKaewLeftSide.Foreground = new SolidColorBrush(Colors.Black);
                    labelForKaewRightSide.Foreground = new SolidColorBrush(Colors.Black);
                    labelForKpewLeftSide.Foreground = new SolidColorBrush(Colors.Black);
                    labelForKpewRightSide.Foreground = new SolidColorBrush(Colors.Black);
                }
            }


            // Both sides take the same value, the layer elevation, and only when the design
            // section has a stratigraphy, so the left and right label sets are shown or hidden
            // together.
            double? yStratLeftSide = null;
            if (DesignSection.Stratigraphy != null)
            {
                yStratLeftSide = analysisSoilLayer.Elevation.Value.Value;
            }

            double? yStratRightSides = null;
            if (DesignSection.Stratigraphy != null)
            {
                yStratRightSides = analysisSoilLayer.Elevation.Value.Value;
            }

            // posizione rispetto all'asse ripetto y
            double dTxtL = 0;

            // dTxtL collects the vertical offset of each stacked label below the layer top; with
            // no stratigraphy, only the Ka and Kp labels are taken off the canvas.
            if (yStratLeftSide == null)
            {
                //se il labels sono gia nel Canvas gli rimuovo
                if (Canvas.Children.Contains(labelForKaLeftSide))
                {
                    Canvas.Children.Remove(labelForKaLeftSide);
                }
                if (Canvas.Children.Contains(labelForKpLeftSide))
                {
                    Canvas.Children.Remove(labelForKpLeftSide);
                }
            }
            else
            {
                // Left labels are right-aligned against the box: each label's left edge is
                // leftPosition minus its width minus dTxtLTo, and its top starts at the layer
                // elevation.
                double xPosition = leftPosition;
                double yPosition = GeometryInfo.ZPtoYS((double)yStratLeftSide);

                // The Contains checks keep an element from being added twice, since WPF throws
                // when a panel is given an element that already has a parent.
                if (!Canvas.Children.Contains(labelForKaLeftSide))
                {
                    Canvas.Children.Add(labelForKaLeftSide);
                }
                if (!Canvas.Children.Contains(labelForKpLeftSide))
                {
                    Canvas.Children.Add(labelForKpLeftSide);
                }

                // true selects the left side in GetKaValue and GetKpValue; each list holds zero,
                // one or two formatted strings.
                var kaValue = GetKaValue(wall, stage, analysisSoilLayer, designAssumption, true);
                var kpValue = GetKpValue(wall, stage, analysisSoilLayer, designAssumption, true);

                // With an empty list the label keeps its old content and position; otherwise the
                // first entry is shown in the main Ka label.
                if (kaValue.Count > 0)
                {
                    labelForKaLeftSide.Content = kaValue[0];
                    labelForKaLeftSide.UpdateLayout();
                    // A freshly added or changed label can still report width 0 after
                    // UpdateLayout; measuring with unlimited space and arranging at the desired
                    // size gives it a real width, which the right-alignment needs.
                    if (labelForKaLeftSide.ActualWidth == 0) // Verify if ActualWidth is 0
                    {
                        labelForKaLeftSide.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        var desiredSize = new Rect(new Point(0, 0), labelForKaLeftSide.DesiredSize);
                        labelForKaLeftSide.Arrange(desiredSize); // Measure Again
                    }
                    Canvas.SetLeft(labelForKaLeftSide, xPosition - labelForKaLeftSide.ActualWidth - dTxtLTo);
                    Canvas.SetTop(labelForKaLeftSide, yPosition);
                    // A second entry exists only in the seismic case and is shown in the Kaew
                    // label, half a Ka label height lower.
                    if (kaValue.Count > 1)
                    {
                        dTxtL += labelForKaLeftSide.ActualHeight / 2 + dSimLTo;
                        labelForKaewLeftSide.Content = kaValue[1];
                        labelForKaewLeftSide.UpdateLayout();
                        if (labelForKaewLeftSide.ActualWidth == 0) // Verifica se ActualWidth è zero
                        {
                            labelForKaewLeftSide.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            var desiredSize = new Rect(new Point(0, 0), labelForKaewLeftSide.DesiredSize);
                            labelForKaewLeftSide.Arrange(desiredSize); // Misura nuovamente
                        }
                        Canvas.SetLeft(labelForKaewLeftSide, xPosition - labelForKaewLeftSide.ActualWidth - dTxtLTo);
                        Canvas.SetTop(labelForKaewLeftSide, yPosition + dTxtL);
                    }
                }

                if (kpValue.Count > 0)
                {
                    // The Kp label is placed another half Ka label height down; with 30-high
                    // labels the static case gives Ka at y and Kp at y+15, and the seismic case
                    // gives Kaed at y, Kaew at y+15, Kped at y+30 and Kpew at y+45.
                    dTxtL += labelForKaLeftSide.ActualHeight / 2 + dSimLTo;
                    labelForKpLeftSide.Content = kpValue[0];
                    labelForKpLeftSide.UpdateLayout();
                    if (labelForKpLeftSide.ActualWidth == 0) // Verifica se ActualWidth è zero
                    {
                        labelForKpLeftSide.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        var desiredSize = new Rect(new Point(0, 0), labelForKpLeftSide.DesiredSize);
                        labelForKpLeftSide.Arrange(desiredSize); // Misura nuovamente
                    }
                    Canvas.SetLeft(labelForKpLeftSide, xPosition - labelForKpLeftSide.ActualWidth - dTxtLTo);
                    Canvas.SetTop(labelForKpLeftSide, yPosition + dTxtL);
                    // A second Kp entry, from the seismic case, goes into the Kpew label half a Kp
                    // label height further down.
                    if (kpValue.Count > 1)
                    {
                        dTxtL += labelForKpLeftSide.ActualHeight / 2 + dSimLTo;
                        labelForKpewLeftSide.Content = kpValue[1];
                        labelForKpewLeftSide.UpdateLayout();
                        if (labelForKpewLeftSide.ActualWidth == 0) // Verifica se ActualWidth è zero
                        {
                            labelForKpewLeftSide.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            var desiredSize = new Rect(new Point(0, 0), labelForKpewLeftSide.DesiredSize);
                            labelForKpewLeftSide.Arrange(desiredSize); // Misura nuovamente
                        }
                        Canvas.SetLeft(labelForKpewLeftSide, xPosition - labelForKpewLeftSide.ActualWidth - dTxtLTo);
                        Canvas.SetTop(labelForKpewLeftSide, yPosition + dTxtL);
                    }
                }
            }

            // The offset starts again from zero so the right-side stack begins at the layer top.
            dTxtL = 0;
            // With no stratigraphy, the right Ka and Kp labels are taken off the canvas and
            // nothing is placed.
            if (yStratRightSides == null)
            {
                //se il labels sono già nel Canvas gli rimuovo
                if (Canvas.Children.Contains(labelForKaRightSide))
                {
                    Canvas.Children.Remove(labelForKaRightSide);
                }
                if (Canvas.Children.Contains(labelForKpRightSide))
                {
                    Canvas.Children.Remove(labelForKpRightSide);
                    return;
                }
            }
            else
            {
                //Ridisegno
                double xPosition = rightPosition;
                // Right labels start dTxtLTo beyond the box's right edge, so their text reads away
                // from the box and their width is not subtracted.
                double yPosition = GeometryInfo.ZPtoYS((double)yStratRightSides);


                if (!Canvas.Children.Contains(labelForKaRightSide))
                {
                    Canvas.Children.Add(labelForKaRightSide);
                }

                if (!Canvas.Children.Contains(labelForKpRightSide))
                {
                    Canvas.Children.Add(labelForKpRightSide);
                }

                // false selects the right-side branches, which mirror the left-side choice of
                // uphill or downhill.
                var kaValue = GetKaValue(wall, stage, analysisSoilLayer, designAssumption, false);
                var kpValue = GetKpValue(wall, stage, analysisSoilLayer, designAssumption, false);

                if (kaValue.Count > 0)
                {
                    labelForKaRightSide.Content = kaValue[0];
                    labelForKaRightSide.UpdateLayout();
                    if (labelForKaRightSide.ActualWidth == 0) // Verifica se ActualWidth è zero
                    {
                        labelForKaRightSide.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        var desiredSize = new Rect(new Point(0, 0), labelForKaRightSide.DesiredSize);
                        labelForKaRightSide.Arrange(desiredSize); // Misura nuovamente
                    }
                    // Unlike the left side, the left edge does not depend on ActualWidth; the
                    // measuring above still sets the height used for stacking.
                    Canvas.SetLeft(labelForKaRightSide, xPosition + dTxtLTo);
                    Canvas.SetTop(labelForKaRightSide, yPosition);
                    if (kaValue.Count > 1)
                    {
                        dTxtL += labelForKaRightSide.ActualHeight / 2 + dSimLTo;
                        labelForKaewRightSide.Content = kaValue[1];
                        labelForKaewRightSide.UpdateLayout();
                        if (labelForKaewRightSide.ActualWidth == 0) // Verify if ActualWidth is 0
                        {
                            labelForKaewRightSide.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            var desiredSize = new Rect(new Point(0, 0), labelForKaewRightSide.DesiredSize);
                            labelForKaewRightSide.Arrange(desiredSize); // Measure Again
                        }
                        Canvas.SetLeft(labelForKaewRightSide, xPosition + dTxtLTo);
                        Canvas.SetTop(labelForKaewRightSide, yPosition + dTxtL);
                    }
                }

                // The stacking is the same as on the left: Kp lies half a Ka label height below
                // the previous label.
                if (kpValue.Count > 0)
                {
                    dTxtL += labelForKaRightSide.ActualHeight / 2 + dSimLTo;
                    labelForKpRightSide.Content = kpValue[0];
                    labelForKpRightSide.UpdateLayout();
                    if (labelForKpRightSide.ActualWidth == 0) // Verifica se ActualWidth è zero
                    {
                        labelForKpRightSide.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        var desiredSize = new Rect(new Point(0, 0), labelForKpRightSide.DesiredSize);
                        labelForKpRightSide.Arrange(desiredSize); // Misura nuovamente
                    }
                    Canvas.SetLeft(labelForKpRightSide, xPosition + dTxtLTo);
                    Canvas.SetTop(labelForKpRightSide, yPosition + dTxtL);
                    // The seismic second Kp entry goes into the Kpew label, one more half Kp label
                    // height down.
                    if (kpValue.Count > 1)
                    {
                        dTxtL += labelForKpRightSide.ActualHeight / 2 + dSimLTo;
                        labelForKpewRightSide.Content = kpValue[1];
                        labelForKpewRightSide.UpdateLayout();
                        if (labelForKpewRightSide.ActualWidth == 0) // Verify if ActualWidth is 0
                        {
                            labelForKpewRightSide.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                            var desiredSize = new Rect(new Point(0, 0), labelForKpewRightSide.DesiredSize);
                            labelForKpewRightSide.Arrange(desiredSize); // Measure AAgain
                        }
                        Canvas.SetLeft(labelForKpewRightSide, xPosition + dTxtLTo);
                        Canvas.SetTop(labelForKpewRightSide, yPosition + dTxtL);
                    }
                }
            }
        }

        /// <summary>
        /// Restituisce i valori del parametro Ka (statico o sismico)
        /// </summary>
        /// <param name="wall">wall</param>
        /// <param name="stage">stage</param>
        /// <param name="analysisSoilLayer">analysis soil layer</param>
        /// <param name="designAssumption">design assumption</param>
        /// <param name="left">Sinistra o destra</param>
        /// <returns>lista di valori di Kas</returns>
        private List<string> GetKaValue(Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption, bool left)
        {
            // Returns zero, one or two strings, chosen by side, by the sign of ExitCosine, by clay
            // behaviour and by ShowSeismicInfo; RecalculateLabelKaKp puts entry 0 in the Ka label
            // and entry 1 in the Kaew label.
            var result = new List<string>();
            if (left)
            {
                // Uphill methods are used when left is true and ExitCosine is positive, or when
                // left is false and ExitCosine is zero or negative; the other two cases use
                // downhill methods.
                if (wall.ExitCosine.Value.Value > 0)
                {
                    // Clay gives a single Kacv entry from the critical-state method, and the
                    // seismic check is skipped for clay.
                    if (analysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        // Terreno non drenato
                        var clayPL = SoilAnalyzer.GetUphillClayActiveThrustCoefficientAtCriticalStateOnWallForStage(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                    analysisSoilLayer, designAssumption);
                        if (clayPL != null)
                        {
                            result.Add("Kacv = " + NumericUtils.PrintFormat((double)clayPL));
                        }
                    }
                    else
                    {
                        // In the seismic case the same method is called with true and then false;
                        // both entries are added only when both values are non-null, so the list
                        // holds two entries or none.
                        if (ShowSeismicInfo())
                        {
                            var kazLeftValue = SoilAnalyzer.GetUphillActiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                    analysisSoilLayer, designAssumption, true);
                            var kazRightValue = SoilAnalyzer.GetUphillActiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                    analysisSoilLayer, designAssumption, false);
                            if (kazLeftValue != null && kazRightValue != null)
                            {
                                result.Add("Kaed = " + NumericUtils.PrintFormat((double)kazLeftValue));
                                result.Add("Kaew = " + NumericUtils.PrintFormat((double)kazRightValue));
                            }
                        }
                        else
                        {
                            // In the static case a single Ka entry is added when the coefficient
                            // is non-null.
                            var ktaValueAdd = SoilAnalyzer.GetUphillActiveThrustCoefficient(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                    analysisSoilLayer, designAssumption);
                            if (ktaValueAdd != null)
                            {
                                result.Add("Ka = " + NumericUtils.PrintFormat((double)ktaValueAdd));
                            }
                        }
                    }
                }
                else
                {
                    // Left side with ExitCosine zero or negative uses the downhill methods for
                    // clay, seismic and static alike.
                    if (analysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        // Terreno non drenato
                        var clayPL2 = SoilAnalyzer.GetDownhillClayActiveThrustCoefficientAtCriticalState(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                    analysisSoilLayer, designAssumption);
                        if (clayPL2 != null)
                        {
                            result.Add("Kacv = " + NumericUtils.PrintFormat((double)clayPL2));
                        }
                    }
                    else
                    {
                        if (ShowSeismicInfo())
                        {
                            var kazLeftValue = SoilAnalyzer.GetDownhillActiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                   analysisSoilLayer, designAssumption, true);
                            var kazRightValue = SoilAnalyzer.GetDownhillActiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                   analysisSoilLayer, designAssumption, false);
                            if (kazLeftValue != null && kazRightValue != null)
                            {
                                result.Add("Kaed = " + NumericUtils.PrintFormat((double)kazLeftValue));
                                result.Add("Kaew = " + NumericUtils.PrintFormat((double)kazRightValue));
                            }
                        }
                        else
                        {
                            var ktaValueAdd = SoilAnalyzer.GetDownhillActiveThrustCoefficient(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                   analysisSoilLayer, designAssumption);
                            if (ktaValueAdd != null)
                            {
                                result.Add("Ka = " + NumericUtils.PrintFormat((double)ktaValueAdd));
                            }
                        }
                    }
                }
            }
            else
            {
                // Right side with positive ExitCosine mirrors the left side and uses downhill
                // methods.
                if (wall.ExitCosine.Value.Value > 0)
                {
                    if (analysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        // Terreno non drenato
                        var clayPL3 = SoilAnalyzer.GetDownhillClayActiveThrustCoefficientAtCriticalState(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                            analysisSoilLayer, designAssumption);
                        if (clayPL3 != null)
                        {
                            result.Add("Kacv = " + NumericUtils.PrintFormat((double)clayPL3));
                        }
                    }
                    else
                    {
                        if (ShowSeismicInfo())
                        {
                            var kazLeftValue = SoilAnalyzer.GetDownhillActiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                               analysisSoilLayer, designAssumption, true);
                            var kazRightValue = SoilAnalyzer.GetDownhillActiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                               analysisSoilLayer, designAssumption, false);
                            if (kazLeftValue != null && kazRightValue != null)
                            {
                                result.Add("Kaed = " + NumericUtils.PrintFormat((double)kazLeftValue));
                                result.Add("Kaew = " + NumericUtils.PrintFormat((double)kazRightValue));
                            }
                        }
                        else
                        {
                            var ktaValueAdd = SoilAnalyzer.GetDownhillActiveThrustCoefficient(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                analysisSoilLayer, designAssumption);
                            if (ktaValueAdd != null)
                            {
                                result.Add("Ka = " + NumericUtils.PrintFormat((double)ktaValueAdd));
                            }
                        }
                    }

                }
                else
                {
                    // Right side with ExitCosine zero or negative uses the uphill methods, as the
                    // left side does when the cosine is positive.
                    if (analysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        // Terreno non drenato
                        var clayPL4 = SoilAnalyzer.GetUphillClayActiveThrustCoefficientAtCriticalStateOnWallForStage(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                            analysisSoilLayer, designAssumption);
                        if (clayPL4 != null)
                        {
                            result.Add("Kacv = " + NumericUtils.PrintFormat((double)clayPL4));
                        }
                    }
                    else
                    {
                        if (ShowSeismicInfo())
                        {
                            var kazLeftValue = SoilAnalyzer.GetUphillActiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                               analysisSoilLayer, designAssumption, true);
                            var kazRightValue = SoilAnalyzer.GetUphillActiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                               analysisSoilLayer, designAssumption, false);

                            if (kazLeftValue != null && kazRightValue != null)
                            {
                                result.Add("Kaed = " + NumericUtils.PrintFormat((double)kazLeftValue));
                                result.Add("Kaew = " + NumericUtils.PrintFormat((double)kazRightValue));
                            }
                        }
                        else
                        {
                            var ktaValueAdd = SoilAnalyzer.GetUphillActiveThrustCoefficient(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                    analysisSoilLayer, designAssumption);
                            if (ktaValueAdd != null)
                            {
                                result.Add("Ka = " + NumericUtils.PrintFormat((double)ktaValueAdd));
                            }
                        }
                    }
                }
            }
            // An empty list means no coefficient could be computed; the caller then leaves that
            // label as it was.
            return result;
        }

        /// <summary>
        /// Gets Kp value
        /// </summary>
        /// <param name="wall">Wall</param>
        /// <param name="stage">Stage</param>
        /// <param name="analysisSoilLayer">Analysis Soil Layer</param>
        /// <param name="designAssumption">Design Assumption</param>
        /// <param name="left">left or right direction</param>
        /// <returns>result list</returns>
        private List<string> GetKpValue(Wall wall, Stage stage, AnalysisSoilLayer analysisSoilLayer, DesignAssumption designAssumption, bool left)
        {
            // Passive counterpart of GetKaValue, with the same branching on side, ExitCosine sign,
            // clay and seismic state; it returns Kpcv, Kped and Kpew, or Kp.
            var result = new List<string>();
            if (left)
            {
                // Left with positive ExitCosine uses the uphill passive methods; as in GetKaValue,
                // zero counts as not positive.
                if (wall.ExitCosine.Value.Value > 0)
                {
                    // Clay again gives one critical-state entry and skips the seismic check.
                    if (analysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        var clayDA = SoilAnalyzer.GetUphillClayPassiveThrustCoefficientAtCriticalState(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                   analysisSoilLayer, designAssumption);
                        if (clayDA != null)
                        {
                            result.Add("Kpcv = " + NumericUtils.PrintFormat((double)clayDA));
                        }
                    }
                    else
                    {
                        // Both seismic values must be non-null before Kped and then Kpew are
                        // added, in the order the caller expects.
                        if (ShowSeismicInfo())
                        {
                            var kpdLeftValue = SoilAnalyzer.GetUphillPassiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                               analysisSoilLayer, designAssumption, true);
                            var kpdRightValue = SoilAnalyzer.GetUphillPassiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                               analysisSoilLayer, designAssumption, false);
                            if (kpdLeftValue != null && kpdRightValue != null)
                            {
                                result.Add("Kped = " + NumericUtils.PrintFormat((double)kpdLeftValue));
                                result.Add("Kpew = " + NumericUtils.PrintFormat((double)kpdRightValue));
                            }
                        }
                        else
                        {
                            // The static case adds a single Kp entry when the coefficient is
                            // non-null.
                            var ktpValue = SoilAnalyzer.GetUphillPassiveThrustCoefficient(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                   analysisSoilLayer, designAssumption);
                            if (ktpValue != null)
                            {
                                result.Add("Kp = " + NumericUtils.PrintFormat((double)ktpValue));
                            }
                        }
                    }

                }
                else
                {
                    // Left side with ExitCosine zero or negative uses the downhill passive
                    // methods.
                    if (analysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        var clayDA = SoilAnalyzer.GetDownhillClayPassiveThrustCoefficientAtCriticalState(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                   analysisSoilLayer, designAssumption);
                        if (clayDA != null)
                        {
                            result.Add("Kpcv = " + NumericUtils.PrintFormat((double)clayDA));
                        }
                    }
                    else
                    {
                        if (ShowSeismicInfo())
                        {
                            var kpdLeftValue = SoilAnalyzer.GetDownhillPassiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                              analysisSoilLayer, designAssumption, true);
                            var kpdRightValue = SoilAnalyzer.GetDownhillPassiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                              analysisSoilLayer, designAssumption, false);
                            if (kpdLeftValue != null && kpdRightValue != null)
                            {
                                result.Add("Kped = " + NumericUtils.PrintFormat((double)kpdLeftValue));
                                result.Add("Kpew = " + NumericUtils.PrintFormat((double)kpdRightValue));
                            }
                        }
                        else
                        {
                            var ktpValue = SoilAnalyzer.GetDownhillPassiveThrustCoefficient(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                                analysisSoilLayer, designAssumption);
                            if (ktpValue != null)
                            {
                                result.Add("Kp = " + NumericUtils.PrintFormat((double)ktpValue));
                            }
                        }
                    }
                }
            }
            else
            {
                // Right side with positive ExitCosine uses the downhill passive methods.
                if (wall.ExitCosine.Value.Value > 0)
                {
                    if (analysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        var clayDA = SoilAnalyzer.GetDownhillClayPassiveThrustCoefficientAtCriticalState(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                  analysisSoilLayer, designAssumption);
                        if (clayDA != null)
                        {
                            result.Add("Kpcv = " + NumericUtils.PrintFormat((double)clayDA));
                        }
                    }
                    else
                    {
                        if (ShowSeismicInfo())
                        {
                            var kpdLeftValue = SoilAnalyzer.GetDownhillPassiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                              analysisSoilLayer, designAssumption, true);
                            var kpdRightValue = SoilAnalyzer.GetDownhillPassiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                               analysisSoilLayer, designAssumption, false);
                            if (kpdLeftValue != null && kpdRightValue != null)
                            {
                                result.Add("Kped = " + NumericUtils.PrintFormat((double)kpdLeftValue));
                                result.Add("Kpew = " + NumericUtils.PrintFormat((double)kpdRightValue));
                            }
                        }
                        else
                        {
                            var ktpValue = SoilAnalyzer.GetDownhillPassiveThrustCoefficient(ServiceLocator.MainModelService.GetProject(), wall, stage,
                              analysisSoilLayer, designAssumption);
                            if (ktpValue != null)
                            {
                                result.Add("Kp = " + NumericUtils.PrintFormat((double)ktpValue));
                            }
                        }
                    }
                }
                else
                {
                    // Right side with ExitCosine zero or negative uses the uphill passive methods.
                    if (analysisSoilLayer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                    {
                        var clayDA = SoilAnalyzer.GetUphillClayPassiveThrustCoefficientAtCriticalState(ServiceLocator.MainModelService.GetProject(), wall, stage,
                                  analysisSoilLayer, designAssumption);
                        if (clayDA != null)
                        {
                            result.Add("Kpcv = " + NumericUtils.PrintFormat((double)clayDA));
                        }
                    }
                    else
                    {
                        if (ShowSeismicInfo())
                        {
                            var kpdLeftValue = SoilAnalyzer.GetUphillPassiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                              analysisSoilLayer, designAssumption, true);
                            var kpdRightValue = SoilAnalyzer.GetUphillPassiveThrustCoefficientForEarthquake(ServiceLocator.MainModelService.GetProject(), wall, stage,
                              analysisSoilLayer, designAssumption, false);

                            if (kpdLeftValue != null && kpdRightValue != null)
                            {
                                result.Add("Kped = " + NumericUtils.PrintFormat((double)kpdLeftValue));
                                result.Add("Kpew = " + NumericUtils.PrintFormat((double)kpdRightValue));
                            }
                        }
                        else
                        {
                            var ktpValue = SoilAnalyzer.GetUphillPassiveThrustCoefficient(ServiceLocator.MainModelService.GetProject(), wall, stage,
                               analysisSoilLayer, designAssumption);
                            if (ktpValue != null)
                            {
                                result.Add("Kp = " + NumericUtils.PrintFormat((double)ktpValue));
                            }
                        }
                    }
                }
            }

            // The list may be empty, and then RecalculateLabelKaKp skips the Kp and Kpew labels.
            return result;
        }


        /// <summary>
        /// The dimension visualized in Figure.
        /// </summary>
        public Point GetMouseXY()
        {
            // Mouse position relative to Canvas, in screen units, not model units.
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        ///   The XY dimensions are formatted and the represented in View according to unit setting (e.g. Uom).
        /// </summary>
        /// <param name="point">point</param>
        public PointXZ ConvertToXZ(Point point)
        {
            // Converts a screen point on the canvas to model X and Z through the same GeometryInfo
            // mapping used for drawing.
            return GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Show seismic infos
        /// </summary>
        /// <returns>
        /// bool
        /// </returns>
        private bool ShowSeismicInfo()
        {
            // The design section is taken from the current stage's parent, not from the
            // DesignSection property of this figure.
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            var designSection = stage.Parent;

            // Seismic values are shown only for the last stage of the list; with four stages, only
            // the stage at index 3 qualifies.
            if (designSection.StageList.IndexOf(stage) == designSection.StageList.Count - 1)
            {
                // The section must also have seismic options, and those options must apply seismic
                // loads for this stage.
                if (designSection.SeismicOptions != null && designSection.SeismicOptions.ApplySeismicLoads(stage))
                {
                    // At least one wall element must be active in the stage; when any condition
                    // fails, the static coefficients are shown instead.
                    if (ModelAnalyzer.GetActiveWallElementsByStage(stage).Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clay with undraned behavious
        /// </summary>
        /// <param name="stratigraphy">Stratigraphy</param>
        /// <returns>true if at least one clay layer exists</returns>
        private bool HasClayLayer(Stratigraphy stratigraphy)
        {
            // Returns true at the first layer whose soil behaves as CLAY; an empty layer list
            // gives false, and the stratigraphy itself must not be null.
            foreach (var sl in stratigraphy.SoilLayers)
            {
                if(sl.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
