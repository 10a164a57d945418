/*
 * Loads a national grid of seismic hazard points and a set of island hazard rows from delimited
 * text files into one shared in-memory list, reads a municipality list, and turns a site's
 * position and design inputs into seismic parameters. ReadNTCdata must run before CalculateData,
 * because CalculateData searches only the list that ReadNTCdata fills. CalculateData converts
 * limit state and reference life into a return period, then uses up to four nearby mainland grid
 * points: a coinciding point alone, an inverse-distance weighted average, or, when the site is not
 * enclosed, an island row matched by place name. Each point's values are interpolated in log-log
 * space across nine tabulated return periods, and soil and topography factors are added
 * afterwards.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.Util;

namespace ParatiePlus.Service.Core.Impl
{
    public class SeismicDataService : ISeismicDataService
    {
        #region Constructor

        // Public constructor
        public SeismicDataService() { Init(); }

        /// <summary>
        /// The constructor calls this, so the list exists before ReadNTCdata clears it or
        /// CalculateData loops over it.
        /// </summary>
        private void Init()
        {
            ItalianPoints = new List<ItalianSeismicPoint>();
        }

        #endregion

        #region Service's civil works methods

        /// <summary>
        /// Holds both kinds of rows: mainland rows have an empty Isola and real coordinates, island
        /// rows have a name in Isola and coordinates of -1. CalculateData tells the two apart only
        /// by whether Isola is empty.
        /// </summary>
        private List<ItalianSeismicPoint> ItalianPoints;

        /// <summary>
        /// Reads the mainland file, then the island file, into ItalianPoints, replacing what an
        /// earlier call loaded.
        /// </summary>
        public int ReadNTCdata()
        {
            // LEGGIAMO IL FILE Naz.CSV
            string path = ServiceLocator.ApplicationService.ItalianSeismicDataPath;
            StreamReader sr = null;
            int records = 0;
            // The list is cleared only once, before the first file, so island rows are appended
            // after the mainland rows and a repeated call does not duplicate them.
            ItalianPoints.Clear();
            string sLine = string.Empty;

            // Any exception, such as a missing file, ends reading of this file; rows already added
            // stay in the list and the method still goes on to the island file.
            try
            {
                sr = new StreamReader(path);
                using (sr)
                {
                    while ((sLine = sr.ReadLine()) != null)
                    {
                        records++;
                        if (records > 1) // salta la prima riga
                        {
                            // Tabs and commas both act as separators, so a comma inside a field
                            // would shift every later column.
                            string[] fields = sLine.Split(['\t', ',']);
                            // 31 fields are the 4 leading columns (two ids, longitude, latitude)
                            // plus 27 values, that is 9 return periods times 3 parameters. Shorter
                            // rows are skipped without notice and extra fields are ignored.
                            if (fields.Length >= 31)    // assicura che la stringa abbia almeno id, isola, longitudine latitudine e tutti i valori 
                            {
                                ItalianSeismicPoint corner = new ItalianSeismicPoint();
                                corner.Dummy_Id = StringUtils.FromStringToInt(fields[0].Trim());
                                // Id is the key CalculateData uses to keep a point from being
                                // chosen twice, and it appears in the returned message.
                                corner.Id = StringUtils.FromStringToInt(fields[1].Trim());
                                corner.Isola = string.Empty;
                                corner.Longitude = StringUtils.FromStringToDouble(fields[2].Trim());
                                corner.Latitude = StringUtils.FromStringToDouble(fields[3].Trim());

                                // Values are stored period by period: the outer index i is the
                                // return period column and the inner index j is the parameter (0
                                // PGA, 1 F0, 2 Tc*). For example field 7 lands in data[0,1], the
                                // PGA for the second return period.
                                int count = 4;
                                for (int i = 0; i < 9; i++)
                                {
                                    for (int j = 0; j < 3; j++)
                                    {
                                        corner.data[j, i] = StringUtils.FromStringToDouble(fields[count++].Trim());
                                    }
                                }
                                ItalianPoints.Add(corner);
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // chiudiamo il file
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }

            // LEGGIAMO IL FILE Isole_Naz.CSV 3_Isole_Naz.CSV
            path = ServiceLocator.ApplicationService.ItalianIslandsSeismicDataPath;
            sr = null;
            // records restarts here, so the value returned at the end counts only the lines of the
            // island file, including any line that failed the field check.
            records = 0;
            sLine = string.Empty;

            try
            {
                sr = new StreamReader(path);
                using (sr)
                {
                    while ((sLine = sr.ReadLine()) != null)
                    {
                        records++;
                        // The condition is always true, so the first line of this file is parsed
                        // like every other line and no header is skipped.
                        if (records > 0) // leggi tutte le linee
                        {
                            string[] fields = sLine.Split(['\t', ',']);
                            // 28 fields are one name column plus the same 27 values as a mainland
                            // row.
                            if (fields.Length >= 28)    // assicura che la stringa abbia almeno id, isola, longitudine latitudine e tutti i valori 
                            {
                                ItalianSeismicPoint corner = new ItalianSeismicPoint();
                                corner.Dummy_Id = 0;
                                corner.Id = 0;
                                // Island rows carry no usable position; the island search matches
                                // them by this name only.
                                corner.Isola = fields[0].Trim();
                                corner.Longitude = -1;
                                corner.Latitude = -1;

                                // The value layout matches the mainland file, just starting at
                                // field 1 instead of field 4.
                                int count = 1;
                                for (int i = 0; i < 9; i++)
                                {
                                    for (int j = 0; j < 3; j++)
                                    {
                                        corner.data[j, i] = StringUtils.FromStringToDouble(fields[count++].Trim());
                                    }
                                }
                                ItalianPoints.Add(corner);
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // chiudiamo il file
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }

            // return numero record letti
            return records;
        }

        /// <summary>
        /// Returns a new list on each call and does not store it; if the file cannot be read, the
        /// result is empty or holds only the rows read before the error.
        /// </summary>
        public List<ItalianMunicipality> ReadItalianMunicipalities()
        {
            // LEGGIAMO IL FILE COMUNI
            List<ItalianMunicipality> list = new List<ItalianMunicipality>();
            string path = ServiceLocator.ApplicationService.ItalianMunicipalityDataPath;
            StreamReader sr = null;
            int records = 0;
            string sLine = string.Empty;

            try
            {
                sr = new StreamReader(path);
                using (sr)
                {
                    while ((sLine = sr.ReadLine()) != null)
                    {
                        records++;
                        if (records > 1) // salta la prima riga
                        {
                            string[] fields = sLine.Split(['\t', ',']);
                            // Rows with fewer than five fields (code, name, district, longitude,
                            // latitude) are skipped.
                            if (fields.Length >= 5)    // assicura che la stringa abbia almeno cod, nome provincia longitudine latitudine e tutti i valori 
                            {
                                ItalianMunicipality itMunicipality = new ItalianMunicipality
                                {
                                    Istat_Code = StringUtils.FromStringToInt(fields[0].Trim()),
                                    Name = fields[1].Trim(),
                                    District = fields[2].Trim(),
                                    Longitude = StringUtils.FromStringToDouble(fields[3].Trim()),
                                    Latitude = StringUtils.FromStringToDouble(fields[4].Trim())
                                };
                                list.Add(itMunicipality);
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // chiudiamo il file
                if (sr != null)
                {
                    sr.Close();
                    sr = null;
                }
            }
            return list;
        }

        /// <summary>
        /// calculate PgaDataTO data for given place.
        /// from tutorials: https://www.geeksforgeeks.org/program-distance-two-points-earth/
        /// </summary>
        /// <param name="place">The place name (used to recognize islands)</param>
        /// <param name="longitudine"></param>
        /// <param name="latitudine"></param>
        /// <param name="vr">the vita Ridotta seismic action is linked to</param>
        /// <param name="soiltype">soiltype (A,B,C,D,E)</param>
        /// <param name="topocate">topographic category (T1,T2,T3,T4)</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public PgaDataTO CalculateData(string place, double longitudine, double latitudine, double vr, NTC_SluEnum slu, string soiltype, NTC_CategoriaTopografica topocate, ref string msg)
        {
            // data is a shared buffer that calculatedata overwrites with PGA, F0 and Tc* for one
            // point at a time.
            double[] data = new double[4] { 0, 0, 0, 0 };
            double pga = 0;
            double pgaG = 0;
            double F0 = 0;
            double Tcstar = 0;
            string lookupPlace = place;
            // If neither the grid nor the island search succeeds, this message stays and the
            // returned object keeps Pga and F0 at zero with only St set.
            msg = "non trovato";
            // Search radius in kilometres around the site for grid points.
            double maxkm = 20;
            PgaDataTO pgaDataTO = new PgaDataTO
            {
                Pga = 0,
                F0 = 0
            }; ;

            // Topographic factor St: T1 gives 1.0, T2 and T3 give 1.2, T4 gives 1.4, and any other
            // value gives 1.0.
            switch (topocate)
            {
                case NTC_CategoriaTopografica.T1: pgaDataTO.St = 1; break;
                case NTC_CategoriaTopografica.T2: pgaDataTO.St = 1.2; break;
                case NTC_CategoriaTopografica.T3: pgaDataTO.St = 1.2; break;
                case NTC_CategoriaTopografica.T4: pgaDataTO.St = 1.4; break;
                default: pgaDataTO.St = 1.0; break;
            }

            double PVR = 0;
            //fixed PVR values
            switch (slu)// PVR: probabilità di superamento in Vita Ridotta
            {
                case NTC_SluEnum.SLO: PVR = 0.81; break;
                case NTC_SluEnum.SLD: PVR = 0.63; break;
                case NTC_SluEnum.SLV: PVR = 0.1; break;
                case NTC_SluEnum.SLC: PVR = 0.05; break;

            }

            // Return period from reference life and exceedance probability. Example: vr 50 with
            // SLV (PVR 0.1) gives -(50 / ln 0.9) = 474.6, rounded to 475.
            double tr = Math.Round(-(vr / Math.Log(1 - PVR))); // Periodo di Ritorno i.e. Tr

            //found 4 closest points
            ItalianSeismicPoint[] corners = new ItalianSeismicPoint[4] { null, null, null, null };
            // Pass c picks the nearest mainland point within maxkm whose Id was not taken by an
            // earlier pass, so the slots end up ordered by increasing distance. A slot stays null
            // when no candidate is left.
            for (int c = 0; c < 4; c++)
            {
                // Large starting distance so that any point within range replaces it.
                double distancia = 1e+20;
                foreach (ItalianSeismicPoint corner in ItalianPoints)
                {
                    if (corner.Isola.Equals(string.Empty))    // non usiamo punti delle isole
                    {
                        double cornerDistance = disgeod(latitudine, longitudine, corner.Latitude, corner.Longitude); // calcolo distanza in km      
                        if (cornerDistance <= maxkm)
                        {
                            bool found = false;
                            if (c > 0)
                            {
                                for (int i = 0; i < c; i++)
                                {
                                    // non va considerato se già in pti
                                    if (corners[i] != null)
                                    {
                                        if (corner.Id == corners[i].Id)
                                        {
                                            found = true;
                                        }
                                    }
                                }
                            }
                            if (!found)
                            {
                                if (cornerDistance < distancia)
                                {
                                    corners[c] = corner.Copy(false);
                                    distancia = cornerDistance;
                                }
                            }
                        }
                    }
                }
            }

            //calcola il valore di PGA ponderato su distanza dal punto
            //calculate distance weighed PGA

            // per schermare casi particolari altrimenti inter/extrapolate da punti fuori dalla zona metto una condizione

            int conta = 0; //numero di punti trovati/ numbebr of founded points
            // Bounding box of the points found, used to decide whether the site lies inside them.
            double minlon = 99999, maxlon = -99999, minlat = 99999, maxlat = -99999;
            for (int c = 0; c < 4; c++)
            {
                if (corners[c] != null)
                {
                    conta++;
                    minlon = Math.Min(minlon, corners[c].Longitude);
                    maxlon = Math.Max(maxlon, corners[c].Longitude);
                    minlat = Math.Min(minlat, corners[c].Latitude);
                    maxlat = Math.Max(maxlat, corners[c].Latitude);
                }
            }

            // The island path is taken when fewer than four points were found or the site lies
            // outside their bounding box, so the weighted branch only interpolates inside the four
            // points and never extrapolates.
            if (conta < 4 || latitudine < minlat || latitudine > maxlat || longitudine < minlon || longitudine > maxlon)
            {
                // cerca se sardegna
                if (place.Contains("(SS)") || place.Contains("(NU)") || place.Contains("(CA)") || place.Contains("(OR)") || place.Contains("(OT)") || place.Contains("(VS)") || place.Contains("(CI)") || place.Contains("(OG)"))
                    lookupPlace = "Sardegna";
                else
                    lookupPlace = place;
                // Loop for islands
                foreach (ItalianSeismicPoint corner in ItalianPoints)
                {
                    if (!corner.Isola.Equals(string.Empty))    //uso solo punti delle isole 
                    {
                        // A row matches when its name contains, case-insensitively, any word of
                        // the lookup name other than "ISOLA"; for "Isola X" only "X" counts. The
                        // first matching row in list order is used.
                        string[] substrings = lookupPlace.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        int cont = 0;
                        if (substrings.Length != 0)
                        {
                            for (int i = 0; i < substrings.Length; i++)
                            {
                                if (substrings[i].ToUpper().Trim() != "ISOLA" && corner.Isola.ToUpper().Trim().Contains(substrings[i].ToUpper().Trim()))
                                {
                                    cont++;
                                }
                            }
                        }
                        if (cont > 0)
                        {
                            calculatedata(tr, corner, data);
                            pga = data[0];
                            // The tabulated PGA is divided by 10 here, the same as in the grid
                            // branches.
                            pgaG = pga / 10.0;
                            F0 = data[1];
                            Tcstar = data[2];
                            msg = lookupPlace;
                            pgaDataTO.Tr = tr;
                            pgaDataTO.Pga = Math.Round(pgaG, 4);
                            pgaDataTO.F0 = Math.Round(F0, 4);
                            pgaDataTO.Tcstar = Math.Round(Tcstar, 4);
                            // Ss is computed from the already rounded Pga and F0.
                            pgaDataTO.Ss = Math.Round(calculatess(soiltype, pgaDataTO.Pga, pgaDataTO.F0), 4);
                            pgaDataTO.Cc = Math.Round(calculatecc(soiltype, pgaDataTO.Tcstar), 4);
                            pgaDataTO.Longitude = longitudine;
                            pgaDataTO.Latitude = latitudine;
                            pgaDataTO.LocationName = lookupPlace;
                            pgaDataTO.LimitState = slu.ToString();
                            return pgaDataTO;
                        }
                    }
                }
                // No island row matched: the result keeps zero Pga and F0, Tr is not set, and msg
                // is still "non trovato".
                return pgaDataTO;

            }

            // conta is 4 here, so every slot of corners holds a point.
            double[] cornerDistances = new double[4];
            for (int i = 0; i < 4; i++)
            {
                cornerDistances[i] = disgeod(latitudine, longitudine, corners[i].Latitude, corners[i].Longitude);
            }
            bool bnofound1 = true;
            for (int i = 0; i < 4; i++)
            {
                // A zero distance means the site coincides with a grid point; its values are used
                // alone, which also keeps the weighting below from dividing by zero.
                if (cornerDistances[i] <= 0)
                {
                    calculatedata(tr, corners[i], data);
                    pga = data[0];
                    pgaG = pga / 10.0;
                    F0 = data[1];
                    Tcstar = data[2];
                    bnofound1 = false;
                    msg = "punto " + corners[i].Id.ToString();
                    break;
                }
            }
            // Inverse-distance weighting: each value is weighted by 1/d. Example with two points
            // at 2 km and 6 km with PGA 1.0 and 2.0: (1.0/2 + 2.0/6) / (1/2 + 1/6) = 0.833 / 0.667
            // = 1.25.
            if (bnofound1) // nessun punto vicinissimo calcola ponderato
            {
                msg = "punti";
                double sums = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (cornerDistances[i] > 0)
                    {
                        calculatedata(tr, corners[i], data);
                        pga += data[0] / cornerDistances[i];
                        F0 += data[1] / cornerDistances[i];
                        Tcstar += data[2] / cornerDistances[i];
                        // All four distances are positive in this branch, so sums is positive and
                        // the divisions below are finite.
                        sums += 1.0 / cornerDistances[i];
                        msg += " " + corners[i].Id.ToString();
                    }
                }
                pga /= sums;
                pgaG = pga / 10.0;
                F0 /= sums;
                Tcstar /= sums;
            }

            pgaDataTO.Tr = tr;
            pgaDataTO.Pga = Math.Round(pgaG, 4);
            pgaDataTO.F0 = Math.Round(F0, 4);
            pgaDataTO.Tcstar = Math.Round(Tcstar, 4);

            pgaDataTO.Ss = Math.Round(calculatess(soiltype, pgaDataTO.Pga, pgaDataTO.F0), 4);
            pgaDataTO.Cc = Math.Round(calculatecc(soiltype, pgaDataTO.Tcstar), 4);
            pgaDataTO.Longitude = longitudine;
            pgaDataTO.Latitude = latitudine;
            // The weighted branch reports the name as given, while the island branch reports
            // lookupPlace, for example "Sardegna".
            pgaDataTO.LocationName = place;
            pgaDataTO.LimitState = slu.ToString();
            return pgaDataTO;
        }

        /// <summary>
        /// distanza geodetica in km tra due punti
        /// </summary>
        /// <param name="latA"></param>
        /// <param name="lonA"></param>
        /// <param name="latB"></param>
        /// <param name="lonB"></param>
        /// <returns></returns>
        private double disgeod(double latA, double lonA, double latB, double lonB)
        {
            // Spherical law of cosines on a sphere of radius 6371 km, with degrees converted to
            // radians.
            double fi1 = Math.PI * latA / 180;
            double fi2 = Math.PI * latB / 180;
            double lam1 = Math.PI * lonA / 180;
            double lam2 = Math.PI * lonB / 180;
            double dellam = Math.Abs(lam1 - lam2);

            double angolo = Math.Sin(fi2) * Math.Sin(fi1) + (Math.Cos(fi2) * Math.Cos(fi1) * Math.Cos(dellam));
            // Rounding can push the cosine just past 1 for identical points, where Acos would
            // return NaN; clamping gives a distance of 0, which CalculateData treats as a
            // coinciding point.
            angolo = Math.Max(-1.0, Math.Min(1.0, angolo));
            angolo = Math.Acos(angolo);

            // Example: two points one degree of latitude apart on the same meridian give pi/180 *
            // 6371, about 111.2 km.
            return (angolo * 6371);
        }

        /// <summary>
        /// Soil amplification Ss from the soil class and the product F0 * ag, each class clamped
        /// between its own bounds. Example: class C with F0 2.5 and ag 0.2 gives f0ag 0.5, 1.70 -
        /// 0.30 = 1.40, which lies within 1 and 1.5, so Ss is 1.40. Unknown classes give 1.
        /// </summary>
        private double calculatess(string stype, double ag, double f0)
        {
            double a = 1;
            string type = stype.ToUpper().Trim();
            double f0ag = f0 * ag;
            switch (type)
            {
                case "A":
                    a = 1.0; break;
                case "B":
                    a = Math.Max(1, Math.Min(1.40 - 0.40 * f0ag, 1.2)); break;
                case "C":
                    a = Math.Max(1, Math.Min(1.70 - 0.60 * f0ag, 1.5)); break;
                case "D":
                    a = Math.Max(0.9, Math.Min(2.40 - 1.50 * f0ag, 1.8)); break;
                case "E":
                    a = Math.Max(1, Math.Min(2.00 - 1.10 * f0ag, 1.6)); break;
                default:
                    a = 1.0; break;
            }
            return a;
        }

        /// <summary>
        /// Cc is a class coefficient times Tc* raised to a negative power. Example: class B with
        /// Tc* 0.3 gives 1.10 * 0.3^-0.2 = 1.10 * 1.272, about 1.40. Class A and unknown classes
        /// give 1.
        /// </summary>
        private double calculatecc(string stype, double tcstar)
        {
            double a = 1;
            string type = stype.ToUpper().Trim();
            switch (type)
            {
                case "A": a = 1.0; break;
                case "B":
                    a = 1.10 * Math.Pow(tcstar, -0.20); break;
                case "C":
                    a = 1.05 * Math.Pow(tcstar, -0.33); break;
                case "D":
                    a = 1.25 * Math.Pow(tcstar, -0.50); break;
                case "E":
                    a = 1.15 * Math.Pow(tcstar, -0.40); break;
                default: a = 1.0; break;
            }
            return a;
        }


        // data[0]=pga
        // data[1]=f0
        // data[2]=tcstar
        private void calculatedata(double tr, ItalianSeismicPoint corner, double[] data)
        {
            // The nine return periods match the nine value columns stored for each point.
            double[] Tr = new double[9] { 30, 50, 72, 101, 140, 201, 475, 975, 2475 };

            // i1 becomes the first column whose period is at least tr, or stays 9 when tr is above
            // 2475.
            int i1 = 9;
            for (int i = 0; i < 9; i++)
            {
                if (tr <= Tr[i])
                {
                    i1 = i;
                    break;
                }
            }
            // Outside the table no extrapolation is done: tr up to 30 takes the first column, and
            // tr above 2475 takes the last.
            if (i1 < 1 || i1 > 8)
            {
                if (i1 > 8) i1 = 8;
                for (int i = 0; i < 3; i++) data[i] = corner.data[i, i1];
                return;
            }
            // Log-log interpolation: the log of each value varies linearly with the log of the
            // return period. Example: tr 300 gives i1 6, x = ln(475/201) = 0.860 and x1 =
            // ln(300/201) = 0.400, so the result is v5 * (v6/v5)^0.465; tr 475 gives x1 = x and
            // returns column 6 exactly.
            double x = Math.Log(Tr[i1] / Tr[i1 - 1]);

            for (int i = 0; i < 3; i++)
            {
                // Stored values must be positive, since the logarithm of zero or a negative value
                // is not finite.
                double y1 = Math.Log(corner.data[i, i1 - 1]);
                double y2 = Math.Log(corner.data[i, i1] / corner.data[i, i1 - 1]);
                double x1 = Math.Log(tr / Tr[i1 - 1]);
                double y = y1 + y2 * x1 / x;
                data[i] = Math.Exp(y);  // variabile pga f0 tcstar
            }
        }
        #endregion
    }
}
