/*
 * Draws a shear reinforcement as a column of stirrups over a wall element, with one thin rectangle
 * per stirrup laid out in physical units and then mapped onto the canvas. The constructor builds
 * PhysicalRectList and ShapeList together, adding one Rectangle per physical rect at the same
 * index. The Calculate* methods supply the X, width and height shared by all stirrups, plus a Z
 * for each stirrup. RecalculateStep refreshes those physical values in place, and Recalculate maps
 * them to screen positions and sizes. When StirrupsNumber is zero or less, the constructor stops
 * before creating any shape or PointCanvas, and both recalculation methods return at once.
 */
using System;
using System.Collections.Generic;

using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;


using PhysicalBase = ParatiePlusModel.Model.PhysicalQuantities.PhysicalBase;


namespace ParatiePlus.Drawing.Figure
{
    public class ReinforcementShearFigure : BaseFigure
    {
        /// <summary>
        /// Physical rectangles, one per stirrup, in the same order as ShapeList. Recalculate reads
        /// ShapeList[count] for the count-th entry, so both lists must keep equal length and order.
        /// </summary>
        public List<PhysicalRect> PhysicalRectList;

        public BaseWallElement WallElement;
        public LongitudinalReinforcement LongitudinalReinforcement;
        /// <summary>
        /// Extra horizontal offset added to X only when the wall is a CombinedWallElement; it
        /// defaults to 0.
        /// </summary>
        private double _distance;
        public Canvas PointCanvas { get; set; }

        public ReinforcementShearFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, BaseModelObject modelObject, BaseWallElement wallElement, LongitudinalReinforcement longitudinalReinforcement, bool active, double distance = 0)
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = canvas;
            _distance = distance;
            WallElement = wallElement;
            LongitudinalReinforcement = longitudinalReinforcement;

            PhysicalRectList = new List<PhysicalRect>();
            ShapeList = new List<Shape>();
            // Stirrups fill Length at spacing Step, and the first sits at offset zero. For
            // example, Length 2.0 and Step 0.3 give (int)6.67 + 1 = 7 rectangles. The count comes
            // from Length and Step; StirrupsNumber only decides whether anything is drawn.
            var numberOfSteps =
                ((int) (((ShearReinforcement) ModelObject).Length.Value.Value /
                        ((ShearReinforcement) ModelObject).Step.Value.Value)) + 1;

            // Returning here leaves both lists empty and PointCanvas null. Recalculate and
            // RecalculateStep make the same check, so they never reach PointCanvas in this case.
            if (((ShearReinforcement)ModelObject).StirrupsNumber <= 0)
            {
                return;
            }

            // X, width and height are the same for every stirrup, so they are computed once
            // outside the loop; only Z depends on i.
            var PReinforcementShearX =
                CalculatePhysicalX((ShearReinforcement) ModelObject, WallElement, longitudinalReinforcement);
            var PReinforcementShearWidth =
                CalculatePhysicalWidth((ShearReinforcement) ModelObject, WallElement, longitudinalReinforcement);
            var PReinforcementShearHeight = CalculatePhysicalHeight((ShearReinforcement) ModelObject);
            for (var i = 0d; i < numberOfSteps; ++i)
            {
                
                PhysicalRect physRect = new PhysicalRect(PReinforcementShearX,
                    CalculatePhysicalZ((ShearReinforcement) ModelObject, i), PReinforcementShearWidth,
                    PReinforcementShearHeight);
                PhysicalRectList.Add(physRect);

                
                Shape rectangle = new Rectangle();
                rectangle.StrokeThickness = 1;
                ShapeList.Add(rectangle);
            }

            // These base-class calls run only after ShapeList is filled, so every stirrup
            // rectangle is included.
            Active = active;
            Brush = new SolidColorBrush(Colors.LightSalmon);
            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();
            // PointCanvas is a child of the drawing canvas, and Recalculate empties it on each
            // pass.
            PointCanvas = new Canvas();
            canvas.Children.Add(PointCanvas);
        }


        /// <summary>
        /// The stirrups' left edge is the wall section's left X plus the cover. Any element that is
        /// not a WallElement is cast to CombinedWallElement, which throws InvalidCastException for
        /// other types. Only the combined case adds _distance.
        /// </summary>
        public PhysicalLength CalculatePhysicalX(ShearReinforcement shearReinforcement, BaseWallElement wallElement,
            LongitudinalReinforcement longitudinalReinforcement)
        {
            double wallS;
            var cover = shearReinforcement.Cover.Value.Value;
            if (wallElement is WallElement)
            {
                wallS = WallElementFigure.CalculatePhysicalX((WallElement) wallElement).Value.Value;
            }
            else
            {
                wallS = CombinedWallElementFigure.CalculatePhysicalX((CombinedWallElement) wallElement).Value.Value +
                        _distance;
            }

            return new PhysicalLength(wallS + cover);
        }

        /// <summary>
        /// Stirrups step downward from StartingQuote by Step each. Z is raised by half the bar
        /// diameter because Recalculate uses Z as the top edge, so a rectangle of height diameter
        /// is centred on StartingQuote - Step*i. Example: StartingQuote 0, Step 0.2, diameter 0.02
        /// and i = 3 give -0.6 + 0.01 = -0.59.
        /// </summary>
        public PhysicalLength CalculatePhysicalZ(ShearReinforcement shearReinforcement, double i)
        {
            var space = shearReinforcement.Step.Value.Value * i;
            var diameter = (shearReinforcement.Diameter.Diameter).Value.Value;
            return new PhysicalLength(shearReinforcement.StartingQuote.Value.Value - space + diameter / 2);
        }

        /// <summary>
        /// Returns the clear width between the two covers, clamped at zero. A 0.8 section with 0.05
        /// cover gives 0.7, while a 0.5 cover would give 0 rather than a negative width. The same
        /// cast rule as CalculatePhysicalX applies.
        /// </summary>
        public PhysicalLength CalculatePhysicalWidth(ShearReinforcement shearReinforcement,
            BaseWallElement wallElement, LongitudinalReinforcement longitudinalReinforcement)
        {
            var diameter = shearReinforcement.Diameter.Diameter.Value.Value;
            double wallSectionWidth;
            if (wallElement is WallElement)
            {
                wallSectionWidth = WallElementFigure.CalculatePhysicalWidth((WallElement) wallElement).Value.Value;
            }
            else
            {
                wallSectionWidth =
                    CombinedWallElementFigure.CalculatePhysicalWidth((CombinedWallElement) wallElement).Value.Value;
            }

            var cover = shearReinforcement.Cover.Value.Value;
            return new PhysicalLength(Math.Max(wallSectionWidth - (2 * cover), 0.0));
        }

        /// <summary>
        /// On the drawing, a stirrup's thickness equals its bar diameter.
        /// </summary>
        public PhysicalLength CalculatePhysicalHeight(ShearReinforcement shearReinforcement)
        {
            return new PhysicalLength(shearReinforcement.Diameter.Diameter.Value.Value);
        }


        /// <summary>
        /// Double-clicking opens a modal property dialog bound to this shear reinforcement;
        /// ShowDialog blocks until the dialog closes.
        /// </summary>
        protected override void DoubleClick()
        {
            var spv = new ReinfLongitRectPropertyView((ShearReinforcement) ModelObject);
            spv.ShowDialog();
        }

        /// <summary>
        /// Refreshes the existing rectangles after the model or wall changes. The number of entries
        /// stays as built in the constructor, so a new Length or Step moves stirrups but never adds
        /// or removes any. Recalculate must follow to move the shapes on screen.
        /// </summary>
        public void RecalculateStep()
        {
            if (((ShearReinforcement) ModelObject).StirrupsNumber <= 0)
            {
                return;
            }
            
            //Recalculate the PhysicalRectList. It's needed to check if the x or z need to be recalculate
            var count = 0;
            var physX=CalculatePhysicalX(((ShearReinforcement) ModelObject), WallElement, LongitudinalReinforcement);
            var physHeight=CalculatePhysicalHeight(((ShearReinforcement) ModelObject));
            var physWidth=CalculatePhysicalWidth(((ShearReinforcement) ModelObject), WallElement, LongitudinalReinforcement);
            // count serves as the stirrup index i for CalculatePhysicalZ, matching the order used
            // in the constructor.
            foreach (var physLong in PhysicalRectList)
            {
                
                physLong.X = physX;
                physLong.Z = CalculatePhysicalZ(((ShearReinforcement) ModelObject), count);
                physLong.Height = physHeight;
                physLong.Width = physWidth;
                ++count;
            }
        }

        /// <summary>
        /// Draw the physical rectangle in the drawing area
        /// </summary>
        public override void Recalculate()
        {
            if (((ShearReinforcement)ModelObject).StirrupsNumber <= 0)
            {
                return;
            }

            PointCanvas.Children.RemoveRange(0, PointCanvas.Children.Count);
            var count = 0;
            foreach (var physLong in PhysicalRectList)
            {
                // Screen width is XPtoXS(width) minus POXS, and screen height is POZS minus
                // ZPtoYS(height). A shape is repositioned and resized only when both are positive;
                // otherwise it keeps the values from the last pass.
                if (GeometryInfo.XPtoXS(physLong.Width.Value.Value) - GeometryInfo.POXS > 0)
                {
                    if (GeometryInfo.POZS - GeometryInfo.ZPtoYS(physLong.Height.Value.Value) > 0)
                    {
                        var rectangle = (Rectangle) ShapeList[count];
                        Canvas.SetLeft(ShapeList[count], GeometryInfo.XPtoXS(physLong.X.Value.Value));
                        Canvas.SetTop(ShapeList[count],
                            GeometryInfo.ZPtoYS(physLong.Z.Value
                                                    .Value));
                        (ShapeList[count] as Rectangle).Width =
                            GeometryInfo.XPtoXS(physLong.Width.Value.Value) - GeometryInfo.POXS;
                        (ShapeList[count] as Rectangle).Height = GeometryInfo.POZS -
                                                                 GeometryInfo.ZPtoYS(physLong.Height.Value.Value);
                    }
                }

                ++count;
            }
        }
    }
}
