using MathNet.Numerics.LinearAlgebra;

namespace CAPver.StressAndStrain
{
    // classe che definisce i parametri di deformazione, l'unica cosa che mi interessa qui è la sua resa come vettore
    // nell'ambito di questa classe è CHIARO che il vettore è strutturato in quel modo, non aspettandomi altri valori
    // negli altri casi la struttura di Vec cambia
    public class U
    {
        public double eps { get; set; }

        public double chiy { get; set; }

        public U()
            : this(0, 0)
        {
        }

        public U(double eps, double chiy)
        {
            this.eps = eps;
            this.chiy = chiy;
        }

        /// <summary>
        /// Needs at least two elements; extra ones are ignored.
        /// </summary>
        public U(double[] u)
        {
            eps = u[0];
            chiy = u[1];
        }

        /// <summary>
        /// The vector layout is fixed as [eps, chiy]; the conversions copy into a new array.
        /// </summary>
        public static implicit operator double[](U u)
        {
            return new double[2] { u.eps, u.chiy };
        }

        public static implicit operator Vector<double>(U u)
        {
            return Vector<double>.Build.Dense((double[])u);
        }

        public static implicit operator U(double[] array)
        {
            return new U
            {
                eps = array[0],
                chiy = array[1]
            };
        }

        public static U operator +(U a, U b)
        {
            return new U { eps = a.eps + b.eps, chiy = a.chiy + b.chiy };
        }

        /// <summary>
        /// Writes into an existing object or vector without allocating; the target vector needs
        /// length two or more.
        /// </summary>
        public void CopyTo(U other)
        {
            other.eps = eps;
            other.chiy = chiy;
        }

        public void CopyTo(Vector<double> other)
        {
            other[0] = eps;
            other[1] = chiy;
        }
    }
}
