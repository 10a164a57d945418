namespace CAPver.Materials
{
    /// <summary>
    /// Base for the uniaxial stress-strain laws used by the fibres. Stress takes the strain by ref,
    /// so a subclass may shift it and the caller sees the shifted value.
    /// </summary>
    public abstract class Material
    {
        /// <summary>
        /// Scales a strain down by 1e-8 before it is compared with an ultimate limit, so that
        /// rounding at the limit does not make the stress drop to zero.
        /// </summary>
        protected const double strainTolerance = 0.99999999;

        /// <summary>
        /// Static, so one setting applies to every Material instance in the process.
        /// </summary>
        private static StressStrainLawType _ForceLawType;

        public abstract double Stress(ref double eps);
        public abstract double DeltaStressOverDeltaStrain(double eps);

        /// <summary>
        /// Stress-Strain law type
        /// </summary>
        public StressStrainLawType LawType { get; set; }

        /// <summary>
        /// Stress-Strain law to force all the materials (if not None)
        /// </summary>
        public static StressStrainLawType ForceLawType {
            get { return _ForceLawType; }
            set { _ForceLawType = value; }
        }

        protected Material() { }
    }
}
