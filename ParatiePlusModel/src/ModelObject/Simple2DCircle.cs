/*
 * Circle drawing entity given by an integer Point center and a radius.
 */
using System.Drawing;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Simple2DCircle : SpringData2DEntity
    {
        public System.Drawing.Point Center { get; set; }

        public double Radius { get; set; }
    }
}
