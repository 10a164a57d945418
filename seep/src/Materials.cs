/*
 * Materials is just a list of material entries, each holding ky and kz, which the parameterless
 * constructor leaves at zero.
 */
using System.Collections.Generic;

namespace seep
{
    public class Materials : List<material>
    {
        public Materials() { }
    }

    /// <summary>
    /// Permeabilities of one zone.
    /// </summary>
    public class material
    {
        public double ky;
        public double kz;
        public material() { }
        public material(double ky, double kz)
        {
            this.ky = ky;
            this.kz = kz;
        }
    }
}
