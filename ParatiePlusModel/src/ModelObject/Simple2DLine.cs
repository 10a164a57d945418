/*
 * Line drawing entity between two integer System.Drawing.Point endpoints.
 */
using System.Drawing;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Simple2DLine : SpringData2DEntity
    {
        public System.Drawing.Point Start { get; set; }

        public System.Drawing.Point End { get; set; }
    }
}
