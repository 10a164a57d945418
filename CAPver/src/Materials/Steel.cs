using System;

namespace CAPver.Materials
{
    /// <summary>
    /// Reinforcing steel. A zero fyk, fyd or fym is derived from whichever of the others is set.
    /// </summary>
    public class Steel : Material
    {
        #region Public Properties
        double _Ec;
        public double Ec { 
            get { 
                if (_Ec == 0) {
                    throw new Exception("STEEL Ec must be assigned for N_METHOD");
                }
                return _Ec; 
            }
            set { _Ec = value; }
        }

        public double Es {
            get {
                // An unset modulus falls back to 206000. The units are implied by that default and
                // the other strengths.
                if (_Es == 0) _Es = 206000;
                return _Es;
            }
            set { _Es = value; }
        }

        private double _Es { get; set; }

        double _gammaS=1.15;
        public double gammaS { 
            get { return _gammaS; }
            set { _gammaS = value; }
        }

        double _fym;
        public double fym { 
            get 
            {
                if(_fym == 0)
                {
                    if (_fyd != 0) {
                        // fym = fyd * gammaS * FC. FC defaults to 0, so when only fyd or fyk is
                        // set and FC is not, the derived fym is 0. That is also not cached,
                        // because the zero reads as unassigned again.
                        _fym = _fyd * gammaS * FC;
                    } else if (_fyk != 0) {
                        _fym = _fyk * FC;
                    } else {
                        throw new Exception("STEEL fyk or fyd must be assigned");
                    }
                }
                return _fym;  
            }
            set { _fym = value; }
        }

        /// <summary>
        /// confinement coefficient
        /// </summary>
        public double FC { get; set; }

        double _eta = 0.8;
        public double eta {
            get { return _eta; }
            set { _eta = value; }
        }

        double _fyk;
        public double fyk { 
            get { 
                if(_fyk == 0)
                {
                    if (_fyd != 0) {
                        _fyk = _fyd * gammaS;
                    } else if (_fym != 0) {
                        // With FC left at 0 this divides by zero; the fym constructor is the one
                        // that assigns FC.
                        _fyk = _fym / FC;
                    } else {
                        throw new Exception("STEEL fym or fyd must be assigned");
                    }
                }
                
                return _fyk; 
            }
            set { _fyk = value; }
        }
        public double ftk { get; set; }

        double _fyd;
        public double fyd
        {
            get
            {
                if (_fyd == 0) {
                    if (_fyk != 0) {
                        _fyd = _fyk / gammaS;
                    } else if (_fym != 0) {
                        // E.g. fym 450, gammaS 1.15, FC 1.2 gives fyd of about 326.1.
                        _fyd = _fym / gammaS / FC;
                    } else {
                        throw new Exception("STEEL fyk or fym must be assigned");
                    }
                }
                return _fyd;
            }
            set { _fyd = value; }
        }

        double _k;
        public double k
        {
            get {
                if (_k == 0)
                {
                    // The hardening ratio is taken from ftk / fyk when no k is given, and is 1
                    // (no hardening) when ftk is not given either. This value is recomputed on
                    // each read and not stored.
                    return ftk == 0 ? 1 : ftk / fyk;
                }
                return _k; 
            }
            set { _k = value; }
        }

        public double epsUk { get; set; }

        double _epsUd;
        public double epsUd
        {
            get {
                if (_epsUd == 0) {
                    if (epsUk != 0)
                    {
                        return epsUk / gammaS;
                    } else {
                        // Fallback design ultimate strain used when neither epsUd nor epsUk is
                        // given: 67.5/1000 = 0.0675.
                        return 67.5/1000.0;
                    }
                }
                return _epsUd; 
            }
            set { _epsUd = value; }
        }

        /// <summary>
        /// Yield strain. E.g. fyd 391.3 / Es 206000 gives about 0.0019.
        /// </summary>
        public double epsYd => fyd / Es;

        double _n;
        public double n { 
            get
            {
                if (_n == 0 && Ec != 0)
                {
                    _n = Es / Ec;
                }
                return _n;
            }
            set { _n = value; }
        }
        #endregion

        #region Constructors

        public Steel() { }

        /// <summary>
        /// Linear Steel for rebar (no yeld)
        /// </summary>
        /// <param name="es">elastic modulus</param>
        public Steel(double es, StressStrainLawType type = StressStrainLawType.LINEAR)
        {
            Es = es;
            LawType = type;
        }
        /// <summary>
        /// Bilinear (or Hardening Bilinear) (no compression) Steel
        /// </summary>
        /// <param name="fyk">Yelding point characteristic</param>
        /// <param name="Es">elastic modulus</param>
        /// <param name="epsUk">Ultimate strain at failure characteristic</param>
        /// <param name="type">type of material (default BILINEAR)</param>
        public Steel(double fyk, double Es, double epsUk, StressStrainLawType type = StressStrainLawType.BILINEAR)
        {
            this.fyk = fyk;
            this.Es = Es;
            this.epsUk = epsUk;
            LawType = type;
        }
        /// <summary>
        /// Bilinear (no compression) Steel
        /// </summary>
        /// <param name="fym">Average strength</param>
        /// <param name="Es">elastic modulus</param>
        /// <param name="epsUk">Ultimate strain at failure characteristic</param>
        /// <param name="fc">Confinement coefficient</param>
        /// <param name="type">type of material (default BILINEAR)</param>
        public Steel(double fym, double Es, double epsUk, double fc, double gammaM, StressStrainLawType type = StressStrainLawType.BILINEAR)
        {
            this.fym = fym;
            this.Es = Es;
            this.epsUk = epsUk;
            FC = fc;
            gammaS = gammaM;
            LawType = type;
        }
        /// <summary>
        /// Hardening asymmetric bilinear (no compression) Steel
        /// </summary>
        /// <param name="fyk">Yelding point characteristic</param>
        /// <param name="ftk">Ultimate strngth at failure characteristic</param>
        /// <param name="Es">elastic modulus</param>
        /// <param name="epsUk">Ultimate strain at failure characteristic</param>
        /// <param name="type">type of material (default HARDENING_BILINEAR)</param>
        public Steel(double fyk, double ftk, double Es, double epsUk, StressStrainLawType type = StressStrainLawType.HARDENING_BILINEAR)
        {
            this.fyk = fyk;
            this.ftk = ftk;
            this.Es = Es;
            this.epsUk = epsUk;
            LawType = type;
        }
        /// <summary>
        /// Parabolic Stress-Strain law N_METHOD Steel 
        /// </summary>
        /// <param name="es">elastic modulus</param>
        public Steel(double ec, double n, StressStrainLawType type = StressStrainLawType.N_METHOD)
        {
            Ec = ec;
            this.n = n;
            LawType = type;
        }

        #endregion

        #region Public Methods

        public override double Stress(ref double eps0) {

            // The laws are symmetric: eps is the magnitude, and the sign comes back through eps0
            // or Math.Sign.
            double eps = Math.Abs(eps0);

            StressStrainLawType la = ForceLawType == StressStrainLawType.NONE ? LawType : ForceLawType;

            switch (la)
            {
                case StressStrainLawType.LINEAR:
                    return Es * eps0;

                case StressStrainLawType.HARDENING_BILINEAR:
                    if (eps < epsYd) return eps0 * Es;
                    // Past the ultimate strain, allowing for the tolerance, the bar is taken as
                    // broken and gives zero stress.
                    if (eps * strainTolerance <= epsUd) {
                        // Here k is the hardening ratio, so the stress rises linearly from fyd at
                        // yield to k * fyd at the ultimate strain.
                        return Math.Sign(eps0) * (fyd + (k - 1) * fyd * (eps - epsYd) / (epsUd - epsYd));
                    }
                    return 0;

                case StressStrainLawType.BILINEAR:
                    if (eps < epsYd) return Es * eps0;
                    // Perfectly plastic branch with no strain limit.
                    return Math.Sign(eps0) * fyd;
                case StressStrainLawType.N_METHOD:
                    return n * Ec * eps0;
                default:
                    return 0;
            }
        }

        public override double DeltaStressOverDeltaStrain(double epsilon) {

            double eps = Math.Abs(epsilon);

            StressStrainLawType la = ForceLawType == StressStrainLawType.NONE ? LawType : ForceLawType;

            switch (la)
            {
                case StressStrainLawType.LINEAR:
                    return Es;
                case StressStrainLawType.HARDENING_BILINEAR:
                    if (eps < epsYd) return Es;
                    if (eps * strainTolerance <= epsUd) {
                        return (k - 1) * fyd / (epsUd - epsYd);
                    }
                    return 0;
                case StressStrainLawType.BILINEAR:
                    if (eps < epsYd) return Es;
                    return 0;
                case StressStrainLawType.N_METHOD:
                    return n * Ec;
                default:
                    return 0;
            }

        }
        #endregion
    }

    /// <summary>
    /// Prestressed strand. The prestress is added as an initial strain, and the strand carries
    /// tension only.
    /// </summary>
    public class SteelForStrand : Steel
    {
        public double PreStress { get; set; }
        public SteelForStrand(double preStress, double es, StressStrainLawType type = StressStrainLawType.LINEAR) : base(es, type)
        {
            PreStress = preStress;
        }
        /// <summary>
        /// Bilinear (or Hardening Bilinear) (no compression) Steel
        /// </summary>
        /// <param name="fyk">Yelding point characteristic</param>
        /// <param name="Es">elastic modulus</param>
        /// <param name="epsUk">Ultimate strain at failure characteristic</param>
        /// <param name="type">type of material (default BILINEAR)</param>
        public SteelForStrand(double preStress, double fyk, double Es, double epsUk, StressStrainLawType type = StressStrainLawType.BILINEAR) : base(fyk, Es, epsUk, type)
        {
            PreStress = preStress;
        }
        /// <summary>
        /// Hardening asymmetric bilinear (no compression) Steel
        /// </summary>
        /// <param name="fyk">Yelding point characteristic</param>
        /// <param name="ftk">Ultimate strngth at failure characteristic</param>
        /// <param name="Es">elastic modulus</param>
        /// <param name="epsUk">Ultimate strain at failure characteristic</param>
        /// <param name="type">type of material (default HARDENING_BILINEAR)</param>
        public SteelForStrand(double preStress, double fyk, double ftk, double Es, double epsUk, StressStrainLawType type = StressStrainLawType.HARDENING_BILINEAR) : base(fyk, ftk, Es, epsUk, type)
        {
            PreStress = preStress;
        }
        /// <summary>
        /// Parabolic Stress-Strain law N_METHOD Steel 
        /// </summary>
        /// <param name="es">elastic modulus</param>
        public SteelForStrand(double preStress, double ec, double n, StressStrainLawType type = StressStrainLawType.N_METHOD) : base(ec, n, type)
        {
            PreStress = preStress;
        }

        public override double Stress(ref double eps0)
        {
            double eps1;
            if ((ForceLawType == StressStrainLawType.NONE ? LawType : ForceLawType) == StressStrainLawType.N_METHOD) {
                // Initial strain from the prestress, using the same modulus as the law that is
                // active.
                eps1 = PreStress / (n*Ec);
            } else {
                eps1 = PreStress / (Es);
            }
            
            // eps0 is by ref, so the caller's strain now includes the prestrain.
            eps0 += eps1;

            if (eps0 <= 0) { return 0; }
            return base.Stress(ref eps0);
        }

        public override double DeltaStressOverDeltaStrain(double epsilon)
        {
            // The strain given here already holds the prestrain, which Stress added through its
            // ref argument, so it is not added again.
            if (epsilon <= 0) { return 0; }
            return base.DeltaStressOverDeltaStrain(epsilon);
        }
    }
}
