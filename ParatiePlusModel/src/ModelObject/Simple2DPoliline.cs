/*
 * Drawing entity with integer start and end points plus the name of a section.
 */
using System.Drawing;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Simple2DPoliline : SpringData2DEntity
    {
        public System.Drawing.Point Start { get; set; }

        public System.Drawing.Point End { get; set; }

        public string NameSection { get; set; }
    }
}
