/*
 * Plain data holders for location lookups: ItalianMunicipality carries a municipality's numeric
 * code, name, district and coordinates, while ItalianSeismicPoint carries one grid point's hazard
 * values. Neither type has logic, and the seismic point keeps the same kind of values two ways, as
 * a 3 by 9 array and as named per-period properties, with nothing here keeping them in step.
 */
namespace ParatiePlus.TransferObject
{
    public class ItalianMunicipality
    {
        /// <summary>
        /// Name and District stay null until set, while Isola on ItalianSeismicPoint starts as an
        /// empty string.
        /// </summary>
        public ItalianMunicipality() { }
        public int Istat_Code { get; set; }
        public string Name { get; set; }
        public string District { get; set; }
        /// <summary>
        /// Coordinates are plain doubles with no range checks.
        /// </summary>
        public double Longitude { get; set; }
        public double Latitude { get; set; }
    }

    /// <summary>
    /// Hazard record for one grid point: pga, F0 and Tcstar for each of nine return periods, from
    /// 30 to 2475 years.
    /// </summary>
    public class ItalianSeismicPoint
    {
        /// <summary>
        /// Every number starts at zero, and the T-prefixed properties keep their default of zero.
        /// </summary>
        public ItalianSeismicPoint()
        {
            Dummy_Id = 0;
            Id = 0;
            Latitude = 0;
            Longitude = 0;
            Isola = string.Empty;
            // Three parameters for each of nine return periods, matching the named T-prefixed
            // properties; those are not filled from this array here.
            data = new double[3, 9];
    }
        public int Dummy_Id { get; set; } 
        public int Id { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Isola { get; set; }
        public double[,] data { get; set; }
        /// <summary>
        /// The nine periods here, 30, 50, 72, 101, 140, 201, 475, 975 and 2475 years, match the
        /// second dimension of data.
        /// </summary>
        public double T30_pga { get; set; }
        public double T30_F0 { get; set; }
        public double T30_Tcstar { get; set; }
        public double T50_pga { get; set; }
        public double T50_F0 { get; set; }
        public double T50_Tcstar { get; set; }
        public double T72_pga { get; set; }
        public double T72_F0 { get; set; }
        public double T72_Tcstar { get; set; }
        public double T101_pga { get; set; }
        public double T101_F0 { get; set; }
        public double T101_Tcstar { get; set; }
        public double T140_pga { get; set; }
        public double T140_F0 { get; set; }
        public double T140_Tcstar { get; set; }
        public double T201_pga { get; set; }
        public double T201_F0 { get; set; }
        public double T201_Tcstar { get; set; }
        public double T475_pga { get; set; }
        public double T475_F0 { get; set; }
        public double T475_Tcstar { get; set; }
        public double T975_pga { get; set; }
        public double T975_F0 { get; set; }
        public double T975_Tcstar { get; set; }
        public double T2475_pga { get; set; }
        public double T2475_F0 { get; set; }
        public double T2475_Tcstar { get; set; }

    }
}
