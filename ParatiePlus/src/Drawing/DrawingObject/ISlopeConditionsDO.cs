/*
 * Contract for slope-condition drawing objects: Recalculate, and Destroy given a sensitive and an
 * edit canvas.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;

namespace ParatiePlus.Drawing.DrawingObject
{
    public interface ISlopeConditionsDO
    {
        void Recalculate();
        void Destroy(Canvas sensitiveCanvas, Canvas editCanvas);
    }
}
