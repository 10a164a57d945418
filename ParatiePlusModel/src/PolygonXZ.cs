/*
 * Stores a polygon in the XZ plane as an ordered list of PointXZ, and builds it empty, from a list
 * of points, or from another polygon.
 */
using System.Collections.Generic;

namespace ParatiePlusModel.Model;

public class PolygonXZ
{
    public PolygonXZ()
    {
        this.Points = new List<PointXZ>();
    }

    public PolygonXZ(List<PointXZ> pointList) : this()
    {
        // A null source list leaves the polygon with an empty, non-null Points list.
        this.Points = new List<PointXZ>();

        if (pointList is not null)
        {
            int i;
            for (i = 0; i < pointList.Count; i++)
            {
                // Each source point is passed to the PointXZ constructor, so the polygon does not
                // hold the caller's point objects.
                this.Points.Add(new PointXZ(pointList[i]));
            }
        }
    }

    public PolygonXZ(PolygonXZ polygon) : this()
    {
        this.Points = new List<PointXZ>();

        if (polygon is not null && polygon.Points is not null)
        {
            int i;
            for (i = 0; i < polygon.Points.Count; i++)
            {
                this.Points.Add(new PointXZ(polygon.Points[i]));
            }
        }
    }
    /// Properties
    public List<PointXZ> Points { get; set; }
}
