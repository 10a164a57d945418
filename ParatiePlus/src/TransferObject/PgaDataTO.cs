/*
 * Holds one record of numeric values keyed by a location name and a limit state, plus its latitude
 * and longitude. Its strings start empty rather than null, and every number starts at 0.0.
 */
using System.Data.Common;

namespace ParatiePlus.TransferObject
{
    public class PgaDataTO
    {
        public string LocationName { get; set; } = string.Empty;
        public string LimitState { get; set; } = string.Empty;
        public PgaDataTO() { }

        public double Pga { get; set; } = 0.0;
        public double Ss { get; set; } = 0.0;
        public double St { get; set; } = 0.0;
        public double F0 { get; set; } = 0.0;
        public double Tcstar { get; set; } = 0.0;
        public double Cc { get; set; } = 0.0;
        public double Tr { get; set; } = 0.0;
        public double Latitude { get; set; } = 0.0;
        public double Longitude { get; set; } = 0.0; 

    }
}
