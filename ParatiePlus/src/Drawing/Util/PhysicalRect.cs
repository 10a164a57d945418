/*
 * Holds a rectangle as four PhysicalLength values, an X and Z origin plus a width and height, and
 * can produce an independent copy of itself.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Util
{
    public class PhysicalRect
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PhysicalRect() {}
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="z"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public PhysicalRect(PhysicalLength x, PhysicalLength z, PhysicalLength width, PhysicalLength height)
        {
            // The arguments are stored as given, so the rectangle shares these PhysicalLength
            // objects with the caller; use Clone when it must not.
            X = x;
            Z = z;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// x
        /// </summary>
        public PhysicalLength X { get; set; }

        /// <summary>
        /// z
        /// </summary>
        public PhysicalLength Z { get; set; }
        /// <summary>
        /// width
        /// </summary>
        public PhysicalLength Width { get; set; }
        /// <summary>
        /// height
        /// </summary>
        public PhysicalLength Height { get; set; }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public PhysicalRect Clone()
        {
            // Each non-null side gets a new PhysicalLength built from its Value and each null side
            // stays null, so the clone shares no PhysicalLength object with this one; for example
            // a rect with a null Width clones to one with a null Width.
            return new PhysicalRect(
                X == null
                    ? null
                    : new PhysicalLength(X.Value),
                Z == null
                    ? null
                    : new PhysicalLength(Z.Value),
                Width == null
                    ? null
                    : new PhysicalLength(Width.Value),
                Height == null
                    ? null
                    : new PhysicalLength(Height.Value)
            );
        }
    }
}
