/*
 * Drawing entity that holds a single integer point of a polygon.
 */
using System.Drawing;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Simple2DPolygon : SpringData2DEntity
    {
        public System.Drawing.Point pointPoly { get; set; }
    }
}
