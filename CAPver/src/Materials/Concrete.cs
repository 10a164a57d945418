using CAPver.StressAndStrain;
using System;

namespace CAPver.Materials
{
    public class Concrete : Material
    {
        private double _Ecm = 0.0;    // [Mpa]

        private double _fck = 0.0;    // [Mpa]

        private double _fcm = 0.0;    // [Mpa]

        private double _fcd = 0.0;    // [Mpa]

        private double _fctm = 0.0;   // [Mpa]

        private double _fctd = 0.0;   // [Mpa]

        private double _fcfm = 0.0;   // [Mpa]

        private double _gammaC = 1.5;    // 4.1.2.1.1.1 paragrafo (1)P

        private double _alfaCC = 0.85;   // 4.1.2.1.1.1 paragrafo (2)

        private double _epsC2 = 2.0E-3;

        private double _epsCu = 3.5E-3;

        public double _epsC3 = 1.75E-3;     // 4.1.2.1.2.1

        private double _epsC4 = 7.0E-4;     // 4.1.2.1.2.2

        /// <summary>
        /// Lazily derived as 22000·(fcm/10)^0.3 and cached; fcm = 38 gives about 22000·1.493 ≈
        /// 32837.
        /// </summary>
        public double Ecm { get { if (_Ecm == 0) { _Ecm = 22000 * Math.Pow(fcm / 10, 0.3); } return _Ecm; } set { _Ecm = value; } }

        // EC8 - 5.4.3.1 (2)P -> Sulla base di risultati sperimentali Rck, fck, fcd, fcm, fcfm, fctm, fctd, e Ecm, definiti a seguire, vanno intesi
        // direttamente riferiti(o allo stesso modo o con opportuni coefficienti parziali) alla resistenza a compressione mediana del cls misurata su provini cilindrici(fc).
        public double Rck { get; set; }

        public double gammaC { get { return _gammaC; } set { _gammaC = value; } }    // 4.1.2.1.1.1 paragrafo (1)P, default 1.5

        public double alfaCC { get { return _alfaCC; } set { _alfaCC = value; } }    // 4.1.2.1.1.1 paragrafo (2),  default 0.85

        /// <summary>
        /// Derived and cached from Rck (0.83·Rck), else fcd, else fcm/FC, otherwise it throws. FC
        /// must be nonzero on the fcm path.
        /// </summary>
        public double fck { get { if (_fck == 0) { if (Rck != 0) _fck = 0.83 * Rck; else if (_fcd != 0) _fck = _fcd / alfaCC * gammaC; else if (_fcm != 0) _fck = _fcm / FC; else throw new Exception("CONCRETE fck=0 => Rck, fcd or fcm must be assigned"); } return _fck; } set { _fck = value; } }   // 4.1.2.1.1.1 dipende dagli usi

        /// <summary>
        /// Without an assigned fcm, returns fck + 8 uncached, reading the fck property, so a lazily
        /// derived fck is used.
        /// </summary>
        public double fcm { get { if (_fcm == 0) { return fck + 8; } return _fcm; } set { _fcm = value; } }                // 4.1.2.1.1.1 dipende dagli usi

        public double FC { get; set; }    // confidence factor,   the mean value of the concrete compressive strength, fcm, for linear elastic analysis and non-linear analysis is
                                          // fcm = (1/FC)*mean{fm,i}
                                          // con FC = CF * GAMMAmMAT * RCSLIM.

        public double fcd { get { if (_fcd == 0) { if (_fcm != 0) { _fcd = alfaCC * _fcm / gammaC / FC; } else if (fck != 0) { _fcd = alfaCC * fck / gammaC; } else throw new Exception("CONCRETE fcd=0 => fck or fcm must be assigned"); } return _fcd; } set { _fcd = value; } }

        public double fccd { get; set; }

        /// <summary>
        /// Not cached: recomputed each read as 0.30·fck^(2/3); fck = 30 gives about 2.90.
        /// </summary>
        public double fctm { get { if (_fctm == 0) { return 0.30 * Math.Pow(fck, 2 / 3.0); } return _fctm; } set { _fctm = value; } }     // 4.1.2.1.1.3

        public double fctd { get { if (_fctd == 0) { return fctm / gammaC; } return _fctd; } set { _fctd = value; } }             // 4.1.2.1.1.1

        public double fcfm { get { if (_fcfm == 0) { return 1.2 * fctm; } return _fcfm; } set { _fcfm = value; } }               // 4.1.2.1.1.3

        public double epsC2 { get { return _epsC2; } set { _epsC2 = value; } }   // 4.1.2.1.2.1

        /// <summary>
        /// For a confined parabola-rectangle law, the ultimate strain becomes epsCcd.
        /// </summary>
        public double epsCu { get { if (fccd != 0 && LawType == StressStrainLawType.PARABOLIC_RECTANGLE) { return epsCcd; } return _epsCu; } set { _epsCu = value; } }      // 4.1.2.1.2.1

        public double epsCcd { get; set; }

        public double epsC3 { get { return _epsC3; } set { _epsC3 = value; } }       // 4.1.2.1.2.1

        public double epsC4 { get { return _epsC4; } set { _epsC4 = value; } }       // 4.1.2.1.2.2

        // La resistenza di progetto a compressione del calcestruzzo confinato può essere determinata per la muratura confinata con staffe d’acciaio. In presenza di una staffatura trasversale adeguata
        // a confinare il nucleo di calcestruzzo della spalla, la compressione biassiale migliora la resistenza del calcestruzzo e ne aumenta anche la capacità deformativa. La resistenza a compressione
        // del calcestruzzo confinato può determinarsi assumendo la seguente relazione:
        // fc,conf = fc ( -1.254 + 2.254·[1 + 7.94·k_l·σ_res/fc ]^1/2 − 2·k_l·σ_res/fc )
        // dove k_l è il coefficiente di efficienza del confinamento e pari a:
        // k_l = 1 - (p1^2 + p2^2 + p3^2) / 3(1 - p)
        // essendo p_i il rapporto geometrico tra parti confinate e non confinate e p il rapporto tra la sezione senza copriferro e quella totale. Il coefficiente di efficienza esprime l’effetto del confinamento.
        // Si ritiene il confinamento inefficace prima che la tensione trasversale abbia raggiunto lo snervamento del calcestruzzo.
        // La resistenza a compressione σ_res può essere valutata nel seguente modo:
        // σ_res = ( 4·A_transv / s ) / ( D·s − 2 ·A_transv/3 ) · f_ytransv
        // essendo A_transv l’area delle staffe, s il loro passo, f_ytransv la loro resistenza e D la larghezza della spalla.
        public void SetConfined(double fccd = 0, double epsCcd = 0)
        {
            this.fccd = fccd;
            this.epsCcd = epsCcd;

            if (fccd == 0)
            {
                Et = 0;
                a = 0;
                b = 0;
            }
            else
            {
                // la pendenza nel tratto confinato è Et
                Et = (fccd - fcd) / epsCcd;

                // parametri di parabola
                double A = (fcd + Et * epsC2) / fcd;   // c in confinement.dat

                a = 1 + A;  // ca in confinement.dat
                b = A - 1;  // cb in confinement.dat <-> 1 + cb*(eps0.abs/eps02) = -sig.abs/fcd  |  A - b = (fcd + Et*eps02)/fcd - A  =  (fcd + Et*eps02 - fcd*A)/fcd
            }
        }

        // parametri per il confronato con no confinato
        private double Et { get; set; }

        private double a { get; set; }

        private double b { get; set; }

        public Concrete(double rck, StressStrainLawType type = StressStrainLawType.LINEAR_NO_TENSION)
        {
            LawType = type;
            Rck = rck;
        }

        public double eta { get; set; }

        public Concrete(StressStrainLawType type = StressStrainLawType.PARABOLIC_RECTANGLE)
        {
            LawType = type;
        }

        // Constructor declared for the analysis of member
        public Concrete(double fck, double fcm, double FC, double gammaM, double alfaCC, StressStrainLawType type = StressStrainLawType.PARABOLIC_RECTANGLE)
        {
            _fck = fck;
            _fcm = fcm;
            this.FC = FC;
            gammaC = gammaM;
            this.alfaCC = alfaCC;
            LawType = type;
        }

        /// <summary>
        /// Compression is negative strain and negative stress. The law in ForceLawType overrides
        /// LawType unless it is NONE. Strain past epsCu, scaled by strainTolerance, returns zero
        /// stress, which StressStrainResults reads as exceedance.
        /// </summary>
        public override double Stress(ref double eps0)
        {
            double eps = Math.Abs(eps0);

            switch (ForceLawType == StressStrainLawType.NONE ? LawType : ForceLawType)
            {
                case StressStrainLawType.PARABOLIC_RECTANGLE:
                    // A local eta shadows the eta property here.
                    double eta = eps / epsC2;
                    if (eps0 >= 0)
                    {
                        return 0;
                    }
                    else if (eta < 1)
                    {
                        return -(fccd == 0 ? fcd * eta * (2 - eta) : fcd * eta * (a - eta));
                    }
                    else if (eta * strainTolerance <= epsCu / (epsC2))
                    {
                        return -(fccd == 0 ? fcd : fcd * (1 + b * eta));
                    }
                    return 0;

                case StressStrainLawType.BILINEAR:
                    if (eps0 > 0)
                    {
                        return 0;
                    }
                    else if (eps < epsC3)
                    {
                        return -fcd * eps / epsC3;
                    }
                    else if (eps * strainTolerance <= epsCu)
                    {
                        return -fcd;
                    }
                    return 0;

                case StressStrainLawType.STRESS_BLOCK:
                    // Stress block: zero stress until compression passes epsC4, then full fcd.
                    if (eps0 > -epsC4)
                    {
                        return 0;
                    }
                    else if (eps * strainTolerance <= epsCu)
                    {
                        return -fcd;
                    }
                    return 0;

                case StressStrainLawType.LINEAR:
                case StressStrainLawType.LINEAR_NO_TENSION:
                case StressStrainLawType.N_METHOD:
                    if (eps0 > 0)
                    {
                        return 0;
                    }
                    // Linear laws use no fcd cap.
                    return -Ecm * eps;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Tangent modulus, returned as a positive value. Its branch bounds match Stress except for
        /// the stress block, where the first zone returns Ecm instead of the zero slope of Stress.
        /// </summary>
        public override double DeltaStressOverDeltaStrain(double eps0)
        {
            double eps = Math.Abs(eps0);

            switch (ForceLawType == StressStrainLawType.NONE ? LawType : ForceLawType)
            {
                case StressStrainLawType.PARABOLIC_RECTANGLE:
                    double eta = eps / epsC2;
                    if (eps0 > 0)
                    {
                        return 0;
                    }
                    else if (eta < 1)
                    {
                        return fccd == 0 ? fcd * 2 * (1 - eta) / (epsC2) : fcd * (a - 2 * eta) / (epsC2);
                    }
                    else if (eta * strainTolerance <= epsCu / (epsC2))
                    {
                        return fccd == 0 ? 0 : Et;
                    }
                    return 0;

                case StressStrainLawType.BILINEAR:
                    if (eps0 > 0)
                    {
                        return 0;
                    }
                    else if (eps < epsC3)
                    {
                        return fcd / epsC3;
                    }
                    else if (eps * strainTolerance <= epsCu)
                    {
                        return 0;
                    }
                    return 0;

                case StressStrainLawType.STRESS_BLOCK:
                    if (eps0 > 0)
                    {
                        return 0;
                    }
                    else if (eps0 > -epsC4)
                    {
                        return Ecm;
                    }
                    else if (eps * strainTolerance <= epsCu)
                    {
                        return 0;
                    }
                    return 0;

                case StressStrainLawType.LINEAR:
                case StressStrainLawType.LINEAR_NO_TENSION:
                case StressStrainLawType.N_METHOD:
                    if (eps0 > 0)
                    {
                        return 0;
                    }
                    return Ecm;

                default:
                    return 0;
            }
        }
    }
}
