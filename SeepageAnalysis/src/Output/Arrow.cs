/*
 * Holds one output arrow: an origin point plus X and Z components, all created non-null by the
 * constructor.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace SeepageAnalysis.Output
{
    public class Arrow
    {
        public Arrow() 
        {
            Origin = new PointXZ();
            QX = new PhysicalLength();
            QZ = new PhysicalLength();
        }
        public PointXZ Origin { get; set; }
        public PhysicalLength QX { get; set; }
        public PhysicalLength QZ { get; set; }
    }
}
