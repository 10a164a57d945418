/*
 * Holds mesh polygons, each a list of points, in a public field that starts empty.
 */
using ParatiePlusModel.Model;
using System.Collections.Generic;

namespace SeepageAnalysis.Output
{
    public class MeshResult
    {
        public List<List<PointXZ>> Polygons = new List<List<PointXZ>>();
        public MeshResult()
        { }
    }
}
