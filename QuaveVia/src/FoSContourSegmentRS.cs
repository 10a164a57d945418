/*
 * A contour segment between two PointRS points with an FS value. Equality compares FS with
 * EqualsByContent and each point with the `!=` operator on PointRS, and the hash sums the three
 * parts.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace QuaveVia
{
    public class FoSContourSegmentRS
    {
        public PointRS PointStart { get; set; }

        public PointRS PointEnd { get; set; }

        public PhysicalPure FS { get; set; }


        public FoSContourSegmentRS() { }
        public override bool Equals(object obj)
        {
            FoSContourSegmentRS param = obj as FoSContourSegmentRS;
            if (param == null)
            {
                return false;
            }
            // An instance missing any field is unequal to everything, itself included, because it
            // fails here before param is read.
            if (FS == null ||  PointStart == null || PointEnd == null)
            {
                return false;
            }

            if (!FS.EqualsByContent(param.FS, false))
            {
                return false;
            }
            if (PointStart != param.PointStart)
            {
                return false;
            }
            if (PointEnd != param.PointEnd)
            {
                return false;
            }
            return true;
        }
         public override int GetHashCode()
        {
            // All three fields must be set. Because the hashes are added, swapping start and end
            // gives the same hash.
            return PointStart.GetHashCode() + PointEnd.GetHashCode() + FS.GetHashCode();
        }
    }
}
