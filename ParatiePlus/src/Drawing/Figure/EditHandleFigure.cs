/*
 * Builds a rectangle figure on a WPF canvas that serves as an edit handle and recolours its shape
 * to show its state. Each constructor passes the geometry to the base figure, then creates the
 * brushes, applies the normal pair and subscribes to the shape's enter and leave events. Hover
 * colours are switched internally, while drag colours change only through SetDragBrush and
 * SetNormalBrush. The shape's current fill brush instance is what tells hover apart from drag.
 */
using ParatiePlus.Drawing.Util;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Square edit handle whose fill shows its state: white normally, orange on hover, darker
    /// orange while dragging.
    /// </summary>
    public class EditHandleFigure : RectangleFigureSimple, IEditHandleFigure
    {
        /// <summary>
        /// Reassigning these public brushes after construction does not repaint the shape until the
        /// next state change. MouseLeave compares fills by reference, so replacing OverFillBrush
        /// while the pointer is over the handle leaves the hover fill in place on leave.
        /// </summary>
        public Brush NormalFillBrush;
        public Brush NormalStrokeBrush;
        public Brush OverFillBrush;
        public Brush OverStrokeBrush;
        public Brush DragFillBrush;
        public Brush DragStrokeBrush;

        public EditHandleFigure(GeometryInfo geometryInfo, Canvas canvas, PhysicalRect physicalRect) : base(geometryInfo, canvas, physicalRect, null, null, null, null)
        {
            // The brushes must be created before InitShape assigns them.
            this.InitEditHandleFigure();
        }
        public EditHandleFigure(GeometryInfo geometryInfo, Canvas canvas, PhysicalRect physicalRect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen) : base(geometryInfo, canvas, physicalRect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            this.InitEditHandleFigure();
        }
        public void InitEditHandleFigure()
        {
            this.InitBrush();
            this.InitShape();
            // Use += to add each handler, so calling InitEditHandleFigure a second time subscribes
            // both handlers twice.
            this.InitMouseEventHandler();
        }
        public void InitShape()
        {
            this.Shape.Fill = this.NormalFillBrush;
            this.Shape.Stroke = this.NormalStrokeBrush;
        }
        public void InitBrush()
        {
            NormalFillBrush = new SolidColorBrush(Colors.White);
            NormalStrokeBrush = new SolidColorBrush(Colors.Black);
            OverFillBrush = new SolidColorBrush(Color.FromRgb(0xFF, 0xAC, 0x00));
            OverStrokeBrush = new SolidColorBrush(Colors.Black);
            DragFillBrush = new SolidColorBrush(Color.FromRgb(0xFF, 0x80, 0x00));
            DragStrokeBrush = new SolidColorBrush(Colors.Black);
        }
        public void InitMouseEventHandler()
        {
            this.Shape.MouseEnter += MouseEnterHandler;
            this.Shape.MouseLeave += MouseLeaveHandler;
        }
        /// <summary>
        /// Entering replaces any current colours, including drag colours set by SetDragBrush.
        /// </summary>
        public void MouseEnterHandler(object sender, MouseEventArgs e)
        {
            this.Shape.Fill = this.OverFillBrush;
            this.Shape.Stroke = this.OverStrokeBrush;
        }
        public void MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            // Only a hover fill is cleared on leave, so a handle left mid-drag keeps its drag
            // colours.
            if (this.Shape.Fill == this.OverFillBrush)
            {
                this.SetNormalBrush();
            }
        }
        public void SetNormalBrush()
        {
            this.Shape.Fill = this.NormalFillBrush;
            this.Shape.Stroke = this.NormalStrokeBrush;
        }
        /// <summary>
        /// Nothing in this class calls this, so drag colours appear only when other code invokes
        /// it. Only SetNormalBrush clears them.
        /// </summary>
        public void SetDragBrush()
        {
            this.Shape.Fill = this.DragFillBrush;
            this.Shape.Stroke = this.DragStrokeBrush;
        }
    }
}
