/*
 * Describes a grid by an anchor point, a width, a height and a density. Equals first requires this
 * instance to be fully defined, and then compares the point and each size. ToString never throws,
 * because any missing part makes it return an empty string.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlusModel.Model
{
    public class PointGrid
    {
        public PointGrid()
        {
            Point = new PointXZ();
            Width = new PhysicalLength();
            Height = new PhysicalLength();
            // Density starts at 2. Point, Width and Height get whatever their parameterless
            // constructors give.
            Density = new PhysicalPure(2);
        }

        #region Proprieta

        public PointXZ Point { get; set; }
        public PhysicalLength Width { get; set; }
        public PhysicalLength Height { get; set; }
        public PhysicalPure Density { get; set; }

        #endregion Proprieta

        /// <summary>
        /// The hash comes from Point alone, so Point must be non-null. Grids with the same point
        /// but different sizes share a hash, and Equals tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Point.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            PointGrid sourceObj = obj as PointGrid;

            if (sourceObj == null)
            {
                return false;
            }

            // These checks look only at this instance. A grid with any missing coordinate or size,
            // or with a value not set, is unequal to everything, including itself.
            if (Point == null)
            {
                return false;
            }
            if (Point.X == null || Point.Z == null)
            {
                return false;
            }
            if (!Point.X.Value.HasValue || !Point.Z.Value.HasValue)
            {
                return false;
            }

            if (Width == null)
            {
                return false;
            }
            if (!Width.Value.HasValue)
            {
                return false;
            }

            if (Height == null)
            {
                return false;
            }
            if (!Height.Value.HasValue)
            {
                return false;
            }

            if (Density == null)
            {
                return false;
            }

            if (!Density.Value.HasValue)
            {
                return false;
            }

            // The other grid's members are checked only by PointXZ.Equals and by the
            // EqualsByContent calls below.
            if (!this.Point.Equals(sourceObj.Point))
            {
                return false;
            }
            // Width, Height and Density are all compared through EqualsByContent with the same
            // false argument.
            if (!this.Width.EqualsByContent(sourceObj.Width, false))
            {
                return false;
            }
            if (!this.Height.EqualsByContent(sourceObj.Height, false))
            {
                return false;
            }

            if (!this.Density.EqualsByContent(sourceObj.Density, false))
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            string toStr = string.Empty;
            try
            {
                // For example, this gives "(1 ; 2) - Width: 3 Height: 4 Density: 2". A null object
                // anywhere in the chain throws here and leaves toStr empty, because toStr is
                // assigned only after the whole expression has been built.
                toStr = "(" + this.Point.X.Value.ToString() + " ; " + this.Point.Z.Value.ToString() + ") - Width: " + this.Width.Value.ToString()
                    + " Height: " + this.Height.Value.ToString() + " Density: " + this.Density.Value.ToString();
            }
            catch
            {
            }
            return toStr;
        }
    }
}
