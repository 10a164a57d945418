/*
 * Holds one sampled point of a section: its y and z coordinates, the stress and strain computed
 * there, and its material. The + operator superposes two results at the same point and material by
 * summing stress and strain into a new object, leaving both operands unchanged.
 */
using CAPver.Geometry;
using CAPver.Materials;
using System;

namespace CAPver.StressAndStrain
{
    public class StressStrainMaterial
    {
        public double y { get; set; }
        public double z { get; set; }
        public double stress { get; set; }
        public double strain { get; set; }
        public Material material { get; set; }

        public StressStrainMaterial(double y, double z, double stress, double strain, Material mate)
        {
            this.y = y;
            this.z = z;
            this.stress = stress;
            this.strain = strain;
            material = mate;
        }

        public StressStrainMaterial(Point point, double stress, double strain, Material mate)
        {
            y = point.Y;
            z = point.Z;
            this.stress = stress;
            this.strain = strain;
            this.material = mate;
        }

        public static StressStrainMaterial operator +(StressStrainMaterial first, StressStrainMaterial second)
        {
            // Coordinates must match exactly and the material must be the same reference,
            // otherwise an exception is thrown rather than mixing unrelated points.
            if (first.y != second.y || first.z != second.z || first.material != second.material)
            {
                throw new Exception("Try to adding STRESS and STRAIN at different point");
                
            }
            StressStrainMaterial result = new(first.y, first.z, first.stress, first.strain, first.material);
            result.strain += second.strain;
            result.stress += second.stress;

            return result;
        }
    }
}
