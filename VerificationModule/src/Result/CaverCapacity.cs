/*
 * Plain holder for float capacity values by direction, torsion, bending axis and shear; it
 * computes nothing.
 */
namespace VerificationModule.Result
{
    public class CaverCapacity
    {
        public float Dir2 { get; set; }
        public float Dir3 { get; set; }
        public float Torsion { get; set; }
        public float My { get; set; }
        public float Mz { get; set; }
        public float ShearCapacity { get; set; }
    }
}
