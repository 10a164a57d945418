/*
 * Contract for edit handle figures: set-up of shape, brush and mouse handlers, hover handlers, and
 * switching between normal and drag brushes.
 */
using System.Windows.Input;

namespace ParatiePlus.Drawing.Figure
{
    public interface IEditHandleFigure
    {
        void InitEditHandleFigure();
        void InitShape();
        void InitBrush();
        void InitMouseEventHandler();
        void MouseEnterHandler(object sender, MouseEventArgs e);
        void MouseLeaveHandler(object sender, MouseEventArgs e);
        void SetNormalBrush();
        void SetDragBrush();
    }
}
