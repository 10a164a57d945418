using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CAPver.Actions;
using CustomExtensions;

namespace CAPver.Utils
{
    public static class Util
    {
        public static double factorN = 1E3;

        public static double factorM = 1E6;

        public static double toll = 1.0E-6;

        /// <summary>
        /// Curvature from two points of the strain plane; a zero denominator (equal z) gives
        /// infinity or NaN.
        /// </summary>
        public static double chi(double epsTension, double epsCompression, double zTension, double zCompression) { return (epsTension - epsCompression) / (zTension - zCompression); }

        /// <summary>
        /// Strain at z = 0 of the line through (zMin, epsMin) and (zMax, epsMax); example epsMin =
        /// -0.002 at zMin = -100, epsMax = 0.010 at zMax = 100 gives (-0.2 + 1.0) / 200 = 0.004.
        /// </summary>
        public static double eps0(double epsMax, double epsMin, double zMax, double zMin)
        {
            // With a single z the line is undefined: equal strains are returned as the uniform
            // strain, otherwise 0.
            if (zMax == zMin)
            {
                return epsMin == epsMax ? epsMin : 0.0;
            }

            return (epsMin * zMax - epsMax * zMin) / (zMax - zMin);
        }

        /// <summary>
        /// Null domain writes nothing; a missing name defaults and ".txt" is appended when absent,
        /// and an existing file is overwritten.
        /// </summary>
        public static void WriteNMDomain(List<NMy> domain, string filename = null)
        {
            // metodo che scrive un file di testo di nome "filename" con le informazioni del dominioNM
            // ogni riga del file è costituita dai 4 valori N M epsMin epsMax
            // il dominio è un ogetto di classe NMy
            if (domain == null)
                return;

            // Italian culture makes N and M use a decimal comma, while the strain columns use the
            // current culture through PerMille.
            CultureInfo ci = new("it-IT");

            if (filename == null || filename == string.Empty)
                filename = "dominioNM.txt";

            if (!filename.EndsWith(".txt"))
                filename += ".txt";

            using StreamWriter sw = new(filename);

            foreach (var d in domain)
            {
                // N and M are sign-flipped and divided by 1e3 and 1e6, so N in newtons prints as
                // kN and M in N·mm as kN·m, assuming those input units.
                sw.WriteLine((-d.N / factorN).ToString("G6", ci) + " " + (-d.M / factorM).ToString("G6", ci) + " " + d.MinStrain.PerMille() + " " + d.MaxStrain.PerMille());
            }
        }
    }
}
