/*
 * Models a fibre-reinforced polymer whose stress and tangent stiffness follow one of three laws,
 * chosen per instance by LawType or for every material by the static ForceLawType when that is not
 * NONE. The strains epsFd and epsFk are derived from each other on first read through gammaF and
 * etaA. Several factors throw when read while still zero. Stress and DeltaStressOverDeltaStrain
 * share one case split, returning the value and the slope of the chosen law.
 */
using Microsoft.Win32;
using System;

namespace CAPver.Materials
{
    public class Frp : Material
    {
        #region Public Properties

        /// <summary>
        /// Zero means unassigned for this and the other backing fields here. The getters treat 0 as
        /// missing, not as a valid value.
        /// </summary>
        double _epsFk;
        public double epsFk
        {
            get {
                if(_epsFk == 0)
                {
                    if(_epsFd != 0)
                    {
                        // For example epsFd 0.01, gammaF 1.25 and etaA 0.95 give epsFk = 0.01 *
                        // 1.25 / 0.95 ≈ 0.01316, which is cached.
                        _epsFk = _epsFd * gammaF / etaA;
                    }
                    else
                    {
                        throw new Exception("FRP epsFk=0 => epsFd must be assigned");
                    }
                }
                return _epsFk;
            }
            set { _epsFk = value; }
        }

        double _gammaF;
        public double gammaF
        {
            get {
                if (_gammaF == 0) {
                    throw new Exception("FRP gammaF=0 not allowed");
                }
                return _gammaF;
            }
            set { _gammaF=value; }
        }

        double _gammaFd;
        public double gammaFd {
            get {
                if (_gammaFd == 0) {
                    throw new Exception("FRP gammaFd=0 not allowed");
                }
                return _gammaFd; 
            }
            set { _gammaFd = value; }
        }

        public double etaA { get; set; }

        public double etaL { get; set; }
        public double kG { get; set; }

        /// <summary>
        /// Stress at the strain limit, Ef times epsFd. Reading it can trigger the epsFd derivation
        /// and its exceptions.
        /// </summary>
        public double Ffd {
            get { return Ef * epsFd; }
        }

        double _epsFd;
        public double epsFd
        {
            get {
                if (_epsFd == 0) {
                    if (_epsFk != 0) {
                        // For example epsFk 0.015, gammaF 1.25 and etaA 0.95 give epsFd = 0.015 /
                        // 1.25 * 0.95 = 0.0114, which is stored so later reads skip this step.
                        _epsFd = epsFk / gammaF * etaA;
                    } else {
                        throw new Exception("FRP epsFd=0 => epsFk must be assigned");
                    }
                }
                return _epsFd;
            }
            set { _epsFd = value; }
        }

        public double eps0 { get; set; }
        /// <summary>
        /// Young's modulus
        /// </summary>
        public double Ef { get; set; }

        double _Ec;
        public double Ec {
            get {
                if (_Ec != 0) {
                    return _Ec;
                }
                throw new Exception("FRP: Ec == 0 => N_METHOD not allowed");
            }
            set { _Ec = value; }
        }

        double _n;
        public double n { 
            get {
                // When _n is assigned it is returned without reading Ec. When _n is zero, Ec is
                // read and throws if it is zero; otherwise n is set to Ef / Ec and cached.
                if (_n == 0 && Ec != 0) _n = Ef / Ec;
                return _n;
            }
            set { _n = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Linear stress-strain with no compression
        /// </summary>
        /// <param name="Ef">Young's modulus</param>
        /// <param name="epsFd">max tensile strain</param>
        /// <param name="eps0">strain at zero stress</param>
        public Frp(double ef, double epsfd, double eps0)
        {
            Ef = ef;
            epsFd = epsfd;
            this.eps0 = eps0;

            LawType = StressStrainLawType.LINEAR_NO_COMPRESSION;
        }

        /// <summary>
        /// Linear stress-strain with no compression
        /// </summary>
        /// <param name="ef">Young's modulus</param>
        /// <param name="epsFd">max strain</param>
        /// <param name="type">type of material (LINEAR_NO_COMPRESSION, N_METHOD)</param>
        public Frp(double ef, double epsfk, StressStrainLawType type = StressStrainLawType.LINEAR_NO_COMPRESSION)
        {
            // For N_METHOD the two arguments are reinterpreted: ef is stored as Ec and epsfk as n,
            // and Ef and the strains stay unset.
            if (type == StressStrainLawType.N_METHOD) {
                Ec = ef;
                n = epsfk;
                LawType = StressStrainLawType.N_METHOD;
            } else if (type == StressStrainLawType.LINEAR_NO_COMPRESSION) {
                Ef = ef;
                // Only epsFk is stored here. epsFd is derived from it on first read, and that
                // derivation needs gammaF.
                epsFk = epsfk;
                LawType = StressStrainLawType.LINEAR_NO_COMPRESSION;
            } else {
                throw new Exception("tipo StressStrainLawType non ammesso per questo costruttore");
            }
        }

        /// <summary>
        /// Linear stress-strain with no compression
        /// </summary>
        /// <param name="ef">Young's modulus</param>
        /// <param name="epsfk">max strain</param>
        /// <param name="gammaf">material safety factor</param>
        /// <param name="gammafd">second material safety factor</param>
        /// <param name="etaa">environmental factor</param>
        /// <param name="etal">threshold factor</param>
        /// <param name="eps0">strain at zero stress</param>
        public Frp(double ef, double epsfk, double gammaF, double gammaFd, double etaA, double etaL, double eps0=0)
        {
            Ef = ef;
            epsFk = epsfk;
            this.gammaF = gammaF; 
            this.gammaFd = gammaFd;
            this.etaA = etaA;
            this.etaL = etaL;
            this.eps0 = eps0;

            LawType = StressStrainLawType.LINEAR_NO_COMPRESSION;
        }

        #endregion

        #region Public Methods

        public void SetLaw(StressStrainLawType stressStrainLawType)
        {
            LawType = stressStrainLawType;
        } 

        public override double Stress(ref double eps)
        {
            // A static ForceLawType other than NONE overrides this instance's LawType, so one
            // setting changes the law of all materials.
            StressStrainLawType la = ForceLawType == StressStrainLawType.NONE ? LawType : ForceLawType;

            switch (la) 
            {
                case StressStrainLawType.LINEAR:

                    // Zero below the zero-stress strain eps0, then proportional to eps - eps0 with
                    // no upper limit. For example Ef 200000, eps0 0.001 and eps 0.003 give 400.
                    if (eps < eps0) return 0;
                    return Ef * (eps - eps0);

                case StressStrainLawType.LINEAR_NO_COMPRESSION:

                    if (eps < eps0) return 0;

                    // Elastic up to epsFd measured from eps0. Scaling eps by strainTolerance, just
                    // below 1, lets a strain equal to the limit still count as intact. With Ef
                    // 200000, epsFd 0.01 and eps0 0, eps 0.005 gives 1000 and eps 0.011 gives 0.
                    if (eps * strainTolerance < epsFd + eps0) return Ef * (eps - eps0);

                    return 0;

                case StressStrainLawType.N_METHOD:

                    if (n == 0 || Ec == 0) throw new Exception("FRP: N == 0 or Ec == 0 => N_METHOD not allowed");

                    // N_METHOD ignores eps0 and gives zero stress for any negative strain.
                    if (eps < 0) return 0;

                    return n * Ec * eps;

                default:

                    Console.WriteLine(Environment.NewLine + Environment.NewLine + "LawType for Frp material not assigned" + Environment.NewLine + Environment.NewLine);
                    // An unassigned law raises an exception that callers can handle.
                    throw new Exception("LawType for Frp material not assigned");
            }
        }

        /// <summary>
        /// Tangent of the same laws with the same limit tests as Stress, so the two must change
        /// together. For LINEAR_NO_COMPRESSION it is Ef inside the elastic range and 0 elsewhere.
        /// </summary>
        public override double DeltaStressOverDeltaStrain(double eps)
        {
            StressStrainLawType la = ForceLawType == StressStrainLawType.NONE ? LawType : ForceLawType;

            switch (la) 
            {
                case StressStrainLawType.LINEAR:

                    if (eps < eps0) return 0;
                    return Ef;

                case StressStrainLawType.LINEAR_NO_COMPRESSION:

                    if (eps < eps0) return 0;

                    if (eps * strainTolerance < epsFd + eps0) return Ef;

                    return 0;

                case StressStrainLawType.N_METHOD:

                    if (n == 0 || Ec == 0) throw new Exception("FRP: N == 0 or Ec == 0 => N_METHOD not allowed");

                    if (eps < 0) return 0;

                    return n * Ec;

                default:

                    Console.WriteLine(Environment.NewLine + Environment.NewLine + "LawType for Frp material not assigned" + Environment.NewLine + Environment.NewLine);
                    throw new Exception("LawType for Frp material not assigned");
            }
        }

        #endregion
    }
}
