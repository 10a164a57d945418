/*
 * Stores a view region as minimum and maximum XZ points; neither constructor sets them.
 */
using System;

namespace ParatiePlusModel.Model.ModelObject
{
    public class ViewPort : BaseModelObject
    {
        public ViewPort() { }

        public ViewPort(Int32 id)
        {
            Id = id;
        }

        public PointXZ MinPoint { get; set; }
        public PointXZ MaxPoint { get; set; }
    }
}
