using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using ParatiePlusModel.Model;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Class describing a DXFLayer
    /// </summary>
    public class DXFLayer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DXFLayer"/> class.
        /// </summary>
        public DXFLayer()
        {
            this.Lines = new List<List<PointXZ>>();
            this.Color = Colors.White;
        }

        /// <summary>
        /// Gets or sets name of the layer
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets color of the layer
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets collection of lines composing the layer
        /// </summary>
        public List<List<PointXZ>> Lines { get; set; }

        /// <summary>
        /// Gets points of the layer
        /// </summary>
        /// <returns>collection of <see cref="PointXZ"/></returns>
        public List<PointXZ> GetPoints()
        {
            List<PointXZ> points = new List<PointXZ>();

            // Lines are ordered by the X of their first point before any reversal, and each line
            // must hold at least one point; an empty line throws.
            foreach (var line in this.Lines.OrderBy(o => o[0].X.Value.Value).ToList())
            {
                List<PointXZ> newLine = new List<PointXZ>(line);

                // Each line is reversed so it runs left to right; e.g. X 5,3,1 becomes 1,3,5. The
                // input lines are copied, not changed.
                if (newLine[0].X > newLine[newLine.Count - 1].X)
                {
                    newLine.Reverse();
                }

                foreach (var point in newLine)
                {
                    points.Add(point);
                }
            }

            return points;
        }
    }
}
