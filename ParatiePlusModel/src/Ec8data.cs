/*
 * Holds the seismic parameters of one location and limit state: the coordinates and names plus ag,
 * Ss, St, F0, Tcstar and Cc. From these it derives amax, TC, TB and TD on each read, so the
 * derived values always follow the current setters. The copy constructor and CopyTo both make a
 * copy field by field. EqualsByContent compares all ten stored values and ignores the derived
 * ones.
 */
namespace ParatiePlusModel.Model
{
    public class Ec8data : IPhysicalQuantityContainer
    {
        public Ec8data()
        {
        }

        /// <summary>
        /// Each parameter maps one-to-one to a property. For example, locationname is stored in
        /// LocationName.
        /// </summary>
        public Ec8data(double longitude,
            double latitude,
            string locationname,
            string limitState,
            double ag,
            double ss,
            double st,
            double f0,
            double tcstar,
            double cc)
        {
            Longitude = longitude;
            Latitude = latitude;
            LocationName = locationname;
            LimitState = limitState;
            this.ag = ag;
            Ss = ss;
            St = st;
            F0 = f0;
            Tcstar = tcstar;
            Cc = cc;
        }

        public Ec8data(Ec8data data)
        {
            Longitude = data.Longitude;
            Latitude = data.Latitude;
            LocationName = data.LocationName;
            LimitState = data.LimitState;
            ag = data.ag;
            Ss = data.Ss;
            St = data.St;
            F0 = data.F0;
            Tcstar = data.Tcstar;
            Cc = data.Cc;
        }

        /// <summary>
        /// Gives the same result as the copy constructor, built through an object initializer. The
        /// string properties are shared, but .NET strings are immutable.
        /// </summary>
        public Ec8data CopyTo()
        {
            return new Ec8data()
            {
                Longitude = Longitude,
                Latitude = Latitude,
                LocationName = LocationName,
                LimitState = LimitState,
                ag = ag,
                Ss = Ss,
                St = St,
                F0 = F0,
                Tcstar = Tcstar,
                Cc = Cc,
            };
        }

        /// <summary>
        /// Doubles are compared with exact ==, so values that differ only by rounding count as
        /// different. A NaN in any field makes the instance unequal even to a copy of itself.
        /// </summary>
        public bool EqualsByContent(Ec8data otherData)
        {
            if (otherData == null)
            {
                return false;
            }

            return this.Longitude == otherData.Longitude
                && this.Latitude == otherData.Latitude
                && this.LimitState == otherData.LimitState
                && this.LocationName == otherData.LocationName
                && this.ag == otherData.ag
                && this.Ss == otherData.Ss
                && this.St == otherData.St
                && this.F0 == otherData.F0
                && this.Tcstar == otherData.Tcstar
                && this.Cc == otherData.Cc;
        }

        #region Properties

        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string LocationName { get; set; }
        public string LimitState { get; set; }
        public double ag { get; set; }
        /// <summary>
        /// The product is rounded to ndigits decimals. For example, ag 0.2, Ss 1.2 and St 1.0 give
        /// 0.24.
        /// </summary>
        public double amax { get { return System.Math.Round(ag * Ss * St, ndigits); } }
        public double Ss { get; set; }
        public double St { get; set; }
        public double F0 { get; set; }
        public double Tcstar { get; set; }
        public double Cc { get; set; }
        /// <summary>
        /// Starts from TC after TC has already been rounded. For example, Cc 1.4 and Tcstar 0.3
        /// give TC 0.42, so TB is 0.14.
        /// </summary>
        public double TB { get { return System.Math.Round(TC / 3.0, ndigits); } }
        public double TC { get { return System.Math.Round(Cc * Tcstar, ndigits); } }
        /// <summary>
        /// Depends only on ag. For example, ag 0.15 gives 4 × 0.15 + 1.6 = 2.2.
        /// </summary>
        public double TD { get { return System.Math.Round(4 * ag + 1.6, ndigits); } }

        #endregion Properties

        #region Fields

        /// <summary>
        /// Sets the number of decimals for every derived value. Math.Round with no mode argument
        /// rounds a midpoint to the even digit.
        /// </summary>
        private int ndigits = 3;

        #endregion Fields
    }
}
