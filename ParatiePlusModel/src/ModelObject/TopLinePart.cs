/*
 * One part of a top line: a type and a point list, with a copy constructor that gives the copy its
 * own list.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class TopLinePart : BaseModelObject
    {
        public TopLinePart() : base()
        {
            this.Points = new List<PointXZ>();
        }

        public TopLinePart(int id) : this()
        {
            this.Id = id;
        }

        public TopLinePart(TopLinePart topLinePart)
        {
            // Copies Id and type and builds a new list holding the same elements, so adding or
            // removing points on the copy leaves the source list as it was. A null argument throws
            // NullReferenceException.
            this.Id = topLinePart.Id;
            this.Points = new List<PointXZ>();
            TopLinePartType = topLinePart.TopLinePartType;
            foreach (var p in topLinePart.Points)
            {
                this.Points.Add(p);
            }
        }

        public TopLinePartTypeEnum TopLinePartType { get; set; }
        public List<PointXZ> Points { get; set; }
    }
}
