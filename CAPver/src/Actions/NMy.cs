/*
 * Holds one axial force and y bending moment pair, optionally with the extreme strains and a U of
 * strains and curvatures. The constructors fill it from scalars or from an array, and CopyTo
 * transfers the values into an existing instance.
 */
using CAPver.StressAndStrain;

namespace CAPver.Actions
{
    /// <summary>
    /// class to store axial force, bending moment, strains and curvatures
    /// </summary>
    public class NMy
    {
        public double N { get; set; }
        public double My { get; set; }
        /// <summary>
        /// alias
        /// </summary>
        public double M { get { return My; } set { My= value; } }
        /// <summary>
        /// Min starts at double.MaxValue and max at double.MinValue (the most negative double), so
        /// an unset pair reads as min greater than max.
        /// </summary>
        double minStrain = double.MaxValue;
        public double MinStrain { get { return minStrain; } set { minStrain = value; } }
        double maxStrain = double.MinValue;
        public double MaxStrain { get { return maxStrain; } set { maxStrain = value; } }

        /// <summary>
        /// These are aliases: TopStrain reads and writes the same field as MinStrain, and
        /// BottomStrain the same field as MaxStrain.
        /// </summary>
        public double TopStrain { get { return MinStrain; } set { minStrain = value; } }
        public double BottomStrain { get { return MaxStrain; } set { maxStrain = value; } }

        /// <summary>
        /// strains and curvatures
        /// </summary>
        public U U { get; set; }


        public NMy()
        {
            
        }
        public NMy(double axial, double yBending)
        {
            N = axial;
            My = yBending;
        }
        public NMy(double axial, double yBending, double min, double max)
        {
            N = axial;
            My = yBending;
            MinStrain = min;
            MaxStrain = max;
        }
        public NMy(double axial, double yBending, double min, double max, U u)
        {
            N = axial;
            My = yBending;
            MinStrain = min;
            MaxStrain = max;
            // A new U is built from the array form of u instead of keeping the caller's instance.
            U = new U((double[])u);
        }
        public NMy(double axial, double yBending, U u)
        {
            N = axial;
            My = yBending;
            U = new U((double[])u);
        }
        public NMy(double[] array, double min, double max, U u)
        {
            if(array.Length>0)
            N = array[0];
            if (array.Length > 1)
                My = array[1];
            MinStrain = min;
            MaxStrain = max;
            U = new U((double[])u);
        }
        public NMy(double[] array, double min, double max)
        {
            if (array.Length > 0)
                N = array[0];
            if (array.Length > 1)
                My = array[1];
            MinStrain = min;
            MaxStrain = max;
        }

        /// <summary>
        /// Array layout: index 0 is N, 1 is My, 3 is MinStrain and 4 is MaxStrain, and index 2 is
        /// never read. A length-2 array leaves both strains at their sentinels.
        /// </summary>
        public NMy(double[] array, U  u)
        {
            if (array.Length > 0)
                N = array[0];
            if (array.Length > 1)
                My = array[1];
            if (array.Length > 3)
                MinStrain = array[3];
            if (array.Length > 4)
                MaxStrain = array[4];
            // Unlike the other constructors that take a U, this one assigns u directly without
            // building a new U from it.
            U = u;
        }
        /// <summary>
        /// Uses the same array layout as above, and U stays unset.
        /// </summary>
        public NMy(double[] array)
        {
            if (array.Length > 0)
                N = array[0];
            if (array.Length > 1)
                My = array[1];
            if (array.Length > 3)
                MinStrain = array[3];
            if (array.Length > 4)
                MaxStrain = array[4];
        }

        public void CopyTo(NMy other)
        {
            other.N = N;
            other.My = My;
            // When this U is null, other.U is left as it was rather than cleared.
            if (U != null) other.U = new U((double[])U);
            other.MinStrain = MinStrain;
            other.MaxStrain = MaxStrain;
        }
    }
}
