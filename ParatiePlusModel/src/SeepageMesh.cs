/*
 * Holds the seepage regions and the well points in two public lists, both empty when created.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlusModel.Model
{
    public class SeepageMesh
    {
        public List<SeepageRegion> Surfaces = new List<SeepageRegion>();
        public List<WellPoint> Wellpoints = new List<WellPoint>();
    }
}
