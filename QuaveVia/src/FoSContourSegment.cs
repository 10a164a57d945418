/*
 * A straight contour segment in the XZ plane with a start point, an end point and an FS value.
 * Equality compares FS with EqualsByContent and each point with the `!=` operator on PointXZ.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace QuaveVia
{
    public class FoSContourSegment
    {
        public PointXZ PointStart { get; set; }

        public PointXZ PointEnd { get; set; }

        public PhysicalPure FS { get; set; }


        public FoSContourSegment() { }
        public override bool Equals(object obj)
        {
            FoSContourSegment param = obj as FoSContourSegment;
            if (param == null)
            {
                return false;
            }
            // An instance missing any field is unequal to everything, itself included, so only
            // fully set segments can match.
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
