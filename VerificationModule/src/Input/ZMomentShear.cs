/*
 * Pairs a position Z with the moment, shear and axial values there; the constructor sets all four,
 * and axial is zero when omitted.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace VerificationModule.Input {
  public class ZMomentShear {
                public ZMomentShear(double z, double moment, double shear, double axial = 0) {
                        Z = z;
                        Moment = moment;
                        Shear = shear;
                        Axial = axial;
                }
                public double Z { get; set; }
                public double Moment { get; set; }
                public double Shear { get; set; }
                public double Axial { get; set; }
        }
}
