/*
 * Draws one longitudinal rebar of a wall element as a narrow rectangle. Its left edge comes from
 * the bar's position across the wall, its top from the reinforcement's starting quote, its width
 * from the bar diameter and its height from the reinforcement length. Static calculators supply
 * these values to the base constructor, which needs them before this constructor's body runs. A
 * transparent, wider MouseEventShape lies over the bar to make it easier to hit. Mouse actions
 * open a property dialog, notify the owning drawing object, or refresh it on unselect.
 */
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class ReinforcementRebarFigure : RectangleFigure
    {
        private BaseWallElement WallElement;
        private LongitudinalReinforcement LongitudinalReinforcement;
        private ReinforcementTypeEnum ReinforcementType;
        private LongitudinalReinforcementDO DrawingObject;

        /// <summary>
        /// modelObject must be a Rebar, since it is cast for the position and width calculators;
        /// sensitiveCanvas is passed to the base as null.
        /// </summary>
        public ReinforcementRebarFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, LongitudinalReinforcementDO drawingObject, BaseModelObject modelObject,
            BaseWallElement wallElement,
            LongitudinalReinforcement longitudinalReinforcement,
            bool active, ReinforcementTypeEnum reinforcementType, FigureModeEnum figureModeEnum,
            double distance = 0)
            : base(geometryInfo, canvas, null, modelObject,
                  CalculatePhysicalX((Rebar)modelObject, wallElement, reinforcementType),
                  CalculatePhysicalZ(longitudinalReinforcement),
                  CalculatePhysicalWidth((Rebar)modelObject),
                  CalculatePhysicalHeight(longitudinalReinforcement), active, distance)
        {
            WallElement = wallElement;
            LongitudinalReinforcement = longitudinalReinforcement;
            ReinforcementType = reinforcementType;
            DrawingObject = drawingObject;

            
            ShapeList[0].Stroke = Brushes.DarkGray;
            ShapeList[0].StrokeThickness = 1;

            MouseEventShape = new Rectangle();
            // Alpha 0 makes the fill invisible, but a non-null brush keeps the shape hit-testable
            // in WPF, so it still receives mouse events.
            MouseEventShape.Fill = new SolidColorBrush(Color.FromArgb(0, 0, 255, 0));
            MouseEventShape.StrokeThickness = ParatiePlus.Util.ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;


            if (figureModeEnum == FigureModeEnum.EDIT)
            {
                this.Brush = new SolidColorBrush(Color.FromArgb(255, 173, 255, 47));
            }
            else
            {
                this.Brush = new SolidColorBrush(Color.FromArgb(255, 250, 128, 114));
            }


            // The base constructor painted before this mode-dependent Brush was set, so the figure
            // is painted again here; mouse handling is enabled again once MouseEventShape exists.
            RepaintWithBrushes();
            Canvas.Children.Add(MouseEventShape);

            EnableMouseEventHandler();

            new ReinforcementRebarContextMenu(this, MouseEventShape, wallElement);
        }


        public static ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength CalculatePhysicalX(Rebar rebar,
            BaseWallElement wallElement,
            ReinforcementTypeEnum reinforcementType)
        {
            double wallElementX;
            double wallElementW;
            // Any wall element that is not a WallElement is cast to CombinedWallElement, so any
            // other subtype throws InvalidCastException.
            if (wallElement is WallElement)
            {
                wallElementX = WallElementFigure.CalculatePhysicalX((WallElement)wallElement).Value.Value;
                wallElementW = WallElementFigure.CalculatePhysicalWidth((WallElement)wallElement).Value.Value;
            }
            else
            {
                wallElementX = CombinedWallElementFigure.CalculatePhysicalX((CombinedWallElement)wallElement).Value.Value;
                wallElementW = CombinedWallElementFigure.CalculatePhysicalWidth((CombinedWallElement)wallElement).Value.Value;
            }

            return new PhysicalLength(
                CalculatePhysicalValueX(rebar,
                wallElementX,
                wallElementW,
                reinforcementType, wallElement));
        }


        public static double CalculatePhysicalValueX(Rebar rebar,
            double wallElementX,
            double wallElementW, ReinforcementTypeEnum reinforcementType,
            BaseWallElement wallElement = null)
        {
            if (reinforcementType == ReinforcementTypeEnum.LEFT_REBAR || reinforcementType == ReinforcementTypeEnum.RIGHT_REBAR)
            {
                double diameter = rebar.Diameter.Diameter.Value.Value;
                double distanceFromBorder = rebar.DistanceFromBorder.Value.Value;

                // LEFT and RIGHT centre the bar at DistanceFromBorder from the wall's left or
                // right face. Example: wall X 0, width 0.6, diameter 0.02 and distance 0.05 give
                // 0.04 for LEFT (bar 0.04 to 0.06) and 0.54 for RIGHT (bar 0.54 to 0.56).
                if (reinforcementType == ReinforcementTypeEnum.LEFT_REBAR)
                {
                    return wallElementX + distanceFromBorder - (diameter / 2);
                }
                else
                {
                    return wallElementX + wallElementW + (-distanceFromBorder) - (diameter / 2);
                }
            }
            else if (reinforcementType == ReinforcementTypeEnum.GENERIC_REBAR)
            {
                // GENERIC uses Ycoo as a signed offset from the wall's X. Only the sign of
                // ExitCosine sets the direction, and a missing wall or ExitCosine counts as
                // positive.
                double excitCosine = 1.0;
                double webLength = 0;
                if (wallElement != null && wallElement.Wall.ExitCosine != null)
                {
                    excitCosine = wallElement.Wall.ExitCosine.Value.Value;
                }

                // excitCosine can only be negative when wallElement was given, so GetSection is
                // reached only then. Example: wall X 1, Ycoo 0.2, ExitCosine -0.5, front thickness
                // 0.3 and web length 0.5 give 1 - 0.2 + 0.8 = 1.6. An ExitCosine of zero counts as
                // positive.
                if (excitCosine < 0)
                {
                    excitCosine = -1;
                    webLength = wallElement.GetSection().ConcreteFrontThickness.Value.Value + wallElement.GetSection().ConcreteWebLength.Value.Value;
                }
                else
                {
                    excitCosine = 1;
                }

                double x;
                if (rebar.Ycoo != null && rebar.Ycoo.Value != null)
                {
                    x = rebar.Ycoo.Value.Value;
                }
                else
                {
                    x = 0;
                }
                return wallElementX + x * excitCosine + webLength;
            }
            else
            {
                // Any other reinforcement type places the bar at X 0.
                return 0;
            }
        }


        public static PhysicalLength CalculatePhysicalZ(LongitudinalReinforcement longitudinalReinforcement)
        {
            return longitudinalReinforcement.StartingQuote;
        }


        public static PhysicalLength CalculatePhysicalWidth(Rebar rebar)
        {
            return rebar.Diameter.Diameter;
        }

        public static PhysicalLength CalculatePhysicalHeight(LongitudinalReinforcement longitudinalReinforcement)
        {
            return longitudinalReinforcement.Length;
        }


        public override void Recalculate()
        {
            // Z and height are reread from the reinforcement on every call, so edits show without
            // rebuilding the figure; X and width stay as computed at construction.
            PhysicalZ = LongitudinalReinforcement.StartingQuote;
            PhysicalHeight = LongitudinalReinforcement.Length;
            base.Recalculate();

            double uomScale = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

            // override position and size
            Canvas.SetTop(MouseEventShape as Rectangle, GeometryInfo.ZPtoYS(PhysicalZ.Value.Value));
            // The hit area extends 0.03 times the MeterUnitToCurrentUom factor beyond each side of
            // the bar, while its top and height match the bar. With factor 1, X 0.04 and diameter
            // 0.02, it spans 0.01 to 0.09 physically.
            Canvas.SetLeft(MouseEventShape as Rectangle, GeometryInfo.XPtoXS(PhysicalX.Value.Value - 0.03 * uomScale));
            (MouseEventShape as Rectangle).Width = GeometryInfo.XPtoXS(PhysicalWidth.Value.Value + 0.06 * uomScale) - GeometryInfo.POXS;
            (MouseEventShape as Rectangle).Height = System.Math.Abs(GeometryInfo.POZS - GeometryInfo.ZPtoYS(PhysicalHeight.Value.Value));
        }

        override protected void DoubleClick()
        {
            // ShowDialog blocks until the rebar's property dialog is closed.
            ReinfLongitRectPropertyView view = new ReinfLongitRectPropertyView((Rebar)ModelObject);
            view.ShowDialog();
        }

        override protected void SingleClick()
        {
            base.SingleClick();
            // Base selection runs first, then the drawing object, if any, is told which figure was
            // clicked.
            DrawingObject?.SingleClick(this);
        }

        override protected void Unselect()
        {
            base.Unselect();
            // After the base unselect, the owning drawing object, if any, is recalculated.
            DrawingObject?.Recalculate();
        }
    }
}
