/*
 * One fiber of a discretized section, holding an area, a material and a position; Stress evaluates
 * a plane strain field at Z and passes that strain to the material law.
 */
using CAPver.Materials;

namespace CAPver.Geometry
{
    public class Fiber : Point
    {
        #region Public Properties

        public double Area { get; set; }

        public Material Material { get; set; }

        public double DZ { get; set; }

        #endregion

        #region Constructors 

        /// <summary>
        /// Arguments are read by material type. For concrete or the section's own material, z
        /// becomes Z and dz is kept as DZ with Y 0. Otherwise z becomes Y and dz becomes Z, so (3,
        /// 5) gives Y 3 and Z 5.
        /// </summary>
        public Fiber(double z, double dz, double area, Material material, Material section=null)
        {
            Area = area;

            Material = material;

            if (material is Concrete || (section!=null && material == section))
            {
                Y = 0;
                Z = z;
                DZ = dz;
            }
            else
            {
                Y = z;
                Z = dz;
                DZ = 0;
            }
        }

        public Fiber() { }

        public Fiber(Fiber old) {
            Area = old.Area;
            Material = old.Material;
            Y = old.Y;
            Z = old.Z;
            DZ = old.DZ;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// For example 0.001 + 0.0001 * 10 gives 0.002. Through the ref argument the caller gets
        /// the strain back as the material left it.
        /// </summary>
        public double Stress(double eps0, double chiy, ref double strain)
        {
            strain = eps0 + chiy * Z;

            return Material.Stress(ref strain);
        }

        #endregion
    }
}
