/*
 * Carries a grid point with width, height and density between model and view code. CreateTO,
 * CreateMO and Clone each build fresh PointXZ, PhysicalLength and PhysicalPure objects from the
 * source. Any null member is replaced by a default-constructed one, so none of the four members of
 * the result is null. ToString and EqualsByContent read the members without changing them.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class PointGridTO
    {
        public PointGridTO()
        {
        }

        public PointXZ Point { get; set; }

        public PhysicalLength Width { get; set; }

        public PhysicalLength Height { get; set; }

        public PhysicalPure Density { get; set; }

        /// <summary>
        /// Appends each member in turn inside a try. If one is null, the exception is swallowed and
        /// the text keeps what was written so far, then ends with the type name from
        /// object.ToString.
        /// </summary>
        public override string ToString()
        {
            string s = "";
            s += "[DesignSectionTO -";
            try
            {
                s += " Point:"
                    + Point.X.Value.ToString()
                    + ";"
                    + Point.Z.Value.ToString();
                s += " Width:" + Width.Value.ToString();
                s += " Height:" + Height.Value.ToString();
                s += " Density:" + Density.Value.ToString();
            }
            catch { }
            s += " obj:" + base.ToString();
            s += "]";
            return s;
        }

        public PointGridTO Clone()
        {
            return new PointGridTO
            {
                Point = Point != null ? new PointXZ(Point) : new PointXZ(),
                Width = Width != null ? new PhysicalLength(Width.Value) : new PhysicalLength(),
                Height = Height != null ? new PhysicalLength(Height.Value) : new PhysicalLength(),
                Density = Density != null ? new PhysicalPure(Density.Value) : new PhysicalPure(),
            };
        }

        /// <summary>
        /// Copies the model grid's members by value in the same way as Clone, so the transfer
        /// object stays independent of pointGrid; a null pointGrid throws.
        /// </summary>
        public static PointGridTO CreateTO(PointGrid pointGrid)
        {
            return new PointGridTO
            {
                Point = pointGrid.Point != null ? new PointXZ(pointGrid.Point) : new PointXZ(),
                Width = pointGrid.Width != null ? new PhysicalLength(pointGrid.Width.Value) : new PhysicalLength(),
                Height = pointGrid.Height != null ? new PhysicalLength(pointGrid.Height.Value) : new PhysicalLength(),
                Density = pointGrid.Density != null ? new PhysicalPure(pointGrid.Density.Value) : new PhysicalPure(),
            };
        }

        /// <summary>
        /// Mirror of CreateTO toward the model type, with the same null replacement.
        /// </summary>
        public static PointGrid CreateMO(PointGridTO transferObject)
        {
            return new PointGrid
            {
                Point = transferObject.Point != null ? new PointXZ(transferObject.Point) : new PointXZ(),
                Width = transferObject.Width != null ? new PhysicalLength(transferObject.Width.Value) : new PhysicalLength(),
                Height = transferObject.Height != null ? new PhysicalLength(transferObject.Height.Value) : new PhysicalLength(),
                Density = transferObject.Density != null ? new PhysicalPure(transferObject.Density.Value) : new PhysicalPure(),
            };
        }

        /// <summary>
        /// Controlla se l'oggetto a cui è applicato il metodo ha lo stesso contenuto di otherObject
        /// </summary>
        /// <returns>true se hanno lo stesso punto, la stessa larghezza, la stessa altezza e la stessa densità, false se differiscono in almeno uno di essi</returns>
        public bool EqualsByContent(PointGridTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (Point != null && otherObject == null)
            {
                return false;
            }

            // Since otherObject is already known to be non-null, this returns false whenever this
            // object's Point is null, whatever the other's Point is.
            if (Point == null && otherObject != null)
            {
                return false;
            }

            // From here on, every member of both objects is dereferenced, so otherObject.Point and
            // both objects' Width, Height and Density must be non-null; objects made by Clone or
            // CreateTO meet this.
            if (Point.X.EqualsByContent(otherObject.Point.X) == false)
            {
                return false;
            }
            if (Point.Z.EqualsByContent(otherObject.Point.Z) == false)
            {
                return false;
            }
            if (Width.EqualsByContent(otherObject.Width) == false)
            {
                return false;
            }
            if (Height.EqualsByContent(otherObject.Height) == false)
            {
                return false;
            }
            if (Density.EqualsByContent(otherObject.Density) == false)
            {
                return false;
            }

            return true;
        }
    }
}
