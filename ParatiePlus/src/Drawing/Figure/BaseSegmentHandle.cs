/*
 * Draws a small rectangular edit handle whose fill and stroke change as the mouse enters, leaves
 * or drags it, and shows an info box on an overlay canvas while dragging. The constructors run
 * InitEditHandleFigure, which sets up the brushes, then the shape colours, then the mouse
 * handlers. SetDragBrush and SetNormalBrush switch both the colours and DraggingMode. Recalculate
 * reads DraggingMode to decide whether the info box is positioned and refreshed or hidden.
 * Subclasses fill the box by overriding CreateToolTipBox and UpdateToolTipBox, and Destroy empties
 * the overlay canvas.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public abstract class BaseSegmentHandle : RectangleFigureSimple, IEditHandleFigure
    {
        public Brush NormalFillBrush;
        public Brush NormalStrokeBrush;
        public Brush OverFillBrush;
        public Brush OverStrokeBrush;
        public Brush DragFillBrush;
        public Brush DragStrokeBrush;

        protected UIElement ToolTipBox;
        protected bool DraggingMode = false;
        protected bool ShowToolTipBox = true;

        protected Canvas OverlayedInfoCanvas = null;

        /// <summary>
        /// Un handle viene creato a partire dalle due scale di lettura, il gs dell'editor più il rapporto fra la l'area fissa e quella mobile
        /// </summary>
        public BaseSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS)
            : base(geometryInfo, canvas, centerP, widthS, heightS)
        {
            // Brushes and shape colours are set before the overlay canvas is stored; none of the
            // init steps reads OverlayedInfoCanvas.
            InitEditHandleFigure();

            OverlayedInfoCanvas = overlayedInfoCanvas;

            DraggingMode = false;
            ShowToolTipBox = true;
        }

        public BaseSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen)
            : base(geometryInfo, canvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            InitEditHandleFigure();

            OverlayedInfoCanvas = overlayedInfoCanvas;

            DraggingMode = false;
            ShowToolTipBox = true;
        }

        public void InitEditHandleFigure()
        {
            // InitBrush must run before InitShape, because InitShape copies the brush fields onto
            // the shape and would otherwise assign null brushes.
            InitBrush();
            InitShape();
            InitMouseEventHandler();
        }

        public void InitShape()
        {
            Shape.Fill = NormalFillBrush;
            Shape.Stroke = NormalStrokeBrush;
        }

        public void InitBrush()
        {
            NormalFillBrush = new SolidColorBrush(Colors.White);
            NormalStrokeBrush = new SolidColorBrush(Colors.Black);
            OverFillBrush = new SolidColorBrush(Color.FromRgb(255, 172, 0));
            OverStrokeBrush = new SolidColorBrush(Colors.Black);
            DragFillBrush = new SolidColorBrush(Color.FromRgb(255, 128, 0));
            DragStrokeBrush = new SolidColorBrush(Colors.Black);
        }

        public void InitMouseEventHandler()
        {
            Shape.MouseEnter += new MouseEventHandler(MouseEnterHandler);
            Shape.MouseLeave += new MouseEventHandler(MouseLeaveHandler);
        }

        public void MouseEnterHandler(object sender, MouseEventArgs e)
        {
            Shape.Fill = OverFillBrush;
            Shape.Stroke = OverStrokeBrush;
        }

        public void MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            // questa condizione fa si che mouse leave sia eseguita solo se non è
            // stato premuto il mouse down (drag mode)
            if (Shape.Fill == OverFillBrush)
            {
                // The fill equals OverFillBrush only when hover set it; after SetDragBrush the
                // fill is DragFillBrush, so leaving the shape mid-drag keeps both the drag colours
                // and DraggingMode.
                SetNormalBrush();
            }
        }

        public void SetNormalBrush()
        {
            Shape.Fill = NormalFillBrush;
            Shape.Stroke = NormalStrokeBrush;
            // Clearing DraggingMode here makes the next Recalculate hide the info box instead of
            // moving it.
            DraggingMode = false;
        }
        public void SetDragBrush()
        {
            Shape.Fill = DragFillBrush;
            Shape.Stroke = DragStrokeBrush;
            DraggingMode = true;
        }

        public override void Recalculate()
        {
            base.Recalculate();

            // While dragging with the box enabled, the box is built on first need, placed 10 units
            // right of and below the shape's top-left corner, and refreshed; the early return
            // skips the hide step.
            if (DraggingMode && ShowToolTipBox)
            {
                if (ToolTipBox == null)
                {
                    CreateToolTipBox();
                }

                // Checked again because the base CreateToolTipBox leaves ToolTipBox null unless a
                // subclass assigned it.
                if (ToolTipBox != null)
                {
                    Canvas.SetLeft(ToolTipBox, Canvas.GetLeft(Shape) + 10);
                    Canvas.SetTop(ToolTipBox, Canvas.GetTop(Shape) + 10);
                    ToolTipBox.Visibility = Visibility.Visible;
                    UpdateToolTipBox();
                }

                return;
            }

            if (ToolTipBox != null)
            {
                ToolTipBox.Visibility = Visibility.Hidden;
            }
        }

        public void Destroy()
        {
            if (OverlayedInfoCanvas != null)
            {
                // Removes every child of the overlay canvas, not only this handle's box, then
                // drops the reference so a repeated call does nothing.
                OverlayedInfoCanvas.Children.RemoveRange(0, OverlayedInfoCanvas.Children.Count);
                OverlayedInfoCanvas = null;
            }
        }


        /// <summary>
        /// When ToolTipBox is already assigned, hides it and attaches it to the overlay canvas;
        /// when it is null nothing happens and Recalculate skips the positioning.
        /// </summary>
        protected virtual void CreateToolTipBox()
        {
            if (ToolTipBox != null)
            {
                ToolTipBox.Visibility = Visibility.Hidden;
                OverlayedInfoCanvas.Children.Add(ToolTipBox);
            }
        }
        protected virtual void UpdateToolTipBox()
        {
        }
    }
}
