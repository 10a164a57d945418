/*
 * Resolves geographic information through web services: GetAddress reverse-geocodes a point's
 * coordinates into address fields, and GetLocation estimates the user's position by first fetching
 * the public IP as text and then querying a JSON location endpoint with it. Both read the
 * PARATIEPLUSMAPSERVICE environment variable on every call to set the shared disabled flag, then
 * download JSON via GetPOSTResponse and hand the parsed dynamic object to a mapper. Errors are
 * reported with message boxes and not rethrown, so callers only see a null or default result.
 */
using log4net;
using Newtonsoft.Json;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Windows;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Implementa il servizio per la gestione delle informazioni geografiche
    /// </summary>
    public class MapService : IMapService
    {
        /// <summary>
        /// Shared by GetAddress and GetLocation and recomputed at the start of each call, so
        /// changing the environment variable takes effect on the next call.
        /// </summary>
        private bool disabled;

        /// <summary>
        /// API key di Google per i servizi di geolocalizzazione
        /// </summary>
        public string GOOGLE_API_KEY
        {
            get { return "YOUR_GOOGLE_API_KEY"; }
        }

        /// <summary>
        /// Restituisce l'indirizzo (GeographicPoint) a partire dalle coordinate geografiche (lat, lon) e 
        /// aggiorna esclusivamento le proprieta' dell'indirizzo (GeographicPoint) ricevuto ad eccezione delle coordinate geografiche (lat, lon) e del nome del luogo.
        /// </summary>
        /// <param name="geographicPoint"></param>
        /// <returns></returns>
        public GeographicPoint GetAddress(GeographicPoint geographicPoint)
        {
            GeographicPoint result = null;
            // Any case of the value disables the service: for example "Disabled" upper-cases to
            // "DISABLED" and sets disabled to true, while an unset or empty variable enables it.
            string env = Environment.GetEnvironmentVariable("PARATIEPLUSMAPSERVICE");
            if (env != null && env != string.Empty)
            {
                disabled = (env.ToUpper() == "DISABLED");
            }
            else
            {
                disabled = false;
            }
            if (!disabled)
            {
                // Invariant culture keeps a dot as the decimal separator: under a comma-decimal
                // culture 45.5 would print as "45,5" and collide with the comma between latitude
                // and longitude, whereas here 45.5 and 9.2 give "latlng=45.5,9.2".
                Uri uri = new Uri("https://maps.googleapis.com/maps/api/geocode/json?" +
                              "latlng=" + geographicPoint.Latitude.ToString(CultureInfo.InvariantCulture) + "," +
                              geographicPoint.Longitude.ToString(CultureInfo.InvariantCulture) + "&" +
                              "key=" + ServiceLocator.MapService.GOOGLE_API_KEY);
                try
                {
                    dynamic json = JsonConvert.DeserializeObject(GetPOSTResponse(uri, string.Empty));

                    // If the mapper returns null, the assignment below throws and is caught here,
                    // so GetAddress returns null rather than a partial point.
                    result = MapToGeographicPoint(json);
                    // Coordinates and place name are copied back from the input, so only the
                    // address fields come from the service response.
                    result.Latitude = geographicPoint.Latitude;
                    result.Longitude = geographicPoint.Longitude;
                    result.Placename = geographicPoint.Placename;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "GeographicPoint.GeographicPoint exception");
                }
            }
            // Null when the service is disabled or any step failed.
            return result;
        }

        /// <summary>
        /// Restituisce l'ubicazione-posizione geografica.
        /// L'indirizzo IP pubblico viene acquisito tramite il servizio esterno https://ipinfo.io/ip; 
        /// la posizione viene quindi individuata tramite il servizio esterno http://ip-api.com/ 
        /// che fornisce gratuitamente un API GET per geolocalizzare l'IP address.
        /// Tale servizio restituisce la posizione fisica geografica stimata dell’ IP Address utilizzato dall’utente mendiante 
        /// il provider ISP utilizzato.
        /// </summary>
        /// <returns></returns>
        public GeographicPoint GetLocation()
        {
            // Unlike GetAddress, this starts from a default point, so callers get a non-null
            // result even when disabled, offline or on error.
            GeographicPoint result = new GeographicPoint();
            logger.Debug("GetLocation result (default) = " + result.ToString());
            string env = Environment.GetEnvironmentVariable("PARATIEPLUSMAPSERVICE");
            if (env != null && env != string.Empty)
            {
                disabled = (env.ToUpper() == "DISABLED");
            }
            else
            {
                disabled = false;
            }
            if (!disabled)
            {
                try
                {
                    // Without connectivity no request is made and the default point is returned.
                    if (NetworkUtils.IsInternetAvailable())
                    {
                        string myIP = GetMyIP();
                        logger.Debug("myIP = " + myIP);
                        // The IP text is appended directly as the final path segment of the
                        // location URL.
                        Uri uri = new Uri(IpLocationUrl + myIP.ToString());
                        logger.Debug("uri = " + uri.ToString());
                        string response = GetPOSTResponse(uri, string.Empty);
                        logger.Debug("response = " + response);
                        dynamic json = JsonConvert.DeserializeObject(response);

                        // If the response lacks lat or lon, the dynamic binding throws and the
                        // catch below leaves result as the default point.
                        result = MapToPosition(json);
                        logger.Debug("MapToPosition = " + result.ToString());
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "GeographicPoint.GetLocation exception");
                }
            }
            logger.Debug("GetLocation result after IsInternetAvailable() = " + result.ToString());
            return result;
        }

        /// <summary>
        /// Restituisce la risposta del servizio raggiunto attraverso la uri ricevuta come parametro di ingresso.
        /// Il parametro data non viene utilizzato (lo si suggerisce di valorizzarlo ad una stringa vuota).
        /// Questo metodo usa il verbo http GET per interagire con il servizio esterno; in caso di errore restituisce una stringa vuota.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string GetPOSTResponse(Uri uri, string data)
        {
            string response = string.Empty;
            try
            {
                using (WebClient wc = new WebClient())
                {
                    // DownloadString issues a GET; the data argument is never sent.
                    response = wc.DownloadString(uri);
                }
            }
            catch (Exception ex)
            {
                // Failures are shown and swallowed, so callers receive an empty string instead of
                // an exception.
                MessageBox.Show(ex.Message, "GeographicPoint.GetPOSTResponse exception");
            }
            return response;
        }

        /// <summary>
        /// Effettua la mappatura da json a GeographicPoint
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private GeographicPoint MapToGeographicPoint(dynamic json)
        {
            GeographicPoint geographicPoint = null;
            if (json != null)
            {
                geographicPoint = new GeographicPoint();
                try
                {
                    // Only the first result is read; with an empty results array the indexing
                    // throws, the catch shows it, and a point with no address fields is returned.
                    var results = json.results[0];
                    foreach (dynamic addressComponents in results.address_components)
                    {
                        // The else-if chain assigns each component to at most one field, taking
                        // the first matching type in this order; a component whose types are
                        // ["locality","political"] matches none and is skipped.
                        if (JContains(addressComponents.types, "street_number"))
                        {
                            geographicPoint.StreetNumber = addressComponents.long_name;
                        }
                        else if (JContains(addressComponents.types, "route"))
                        {
                            geographicPoint.Route = addressComponents.long_name;
                        }
                        else if (JContains(addressComponents.types, "administrative_area_level_3"))
                        {
                            geographicPoint.AdministrativeAreaLevel3 =
                                addressComponents.long_name;
                        }
                        else if (JContains(addressComponents.types, "administrative_area_level_2"))
                        {
                            geographicPoint.AdministrativeAreaLevel2 =
                                addressComponents.long_name;
                        }
                        else if (JContains(addressComponents.types, "administrative_area_level_1"))
                        {
                            geographicPoint.AdministrativeAreaLevel1 =
                                addressComponents.long_name;
                        }
                        else if (JContains(addressComponents.types, "country"))
                        {
                            geographicPoint.Country = addressComponents.long_name;
                        }
                        else if (JContains(addressComponents.types, "postal_code"))
                        {
                            geographicPoint.PostalCode = addressComponents.long_name;
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "GeographicPoint.MapToGeographicPoint exception");
                }
            }
            return geographicPoint;
        }

        /// <summary>
        /// Effettua la mappatura da json a GeographicPoint
        /// </summary>
        /// <param name="jsnon"></param>
        /// <returns></returns>
        private GeographicPoint MapToPosition(dynamic jsnon)
        {
            GeographicPoint geographicPoint = new GeographicPoint();
            if (geographicPoint != null)
            {
                // Dynamic conversion assigns the JSON values directly; a response such as
                // {"lat":45.46,"lon":9.19} yields Latitude 45.46 and Longitude 9.19.
                geographicPoint.Latitude = jsnon.lat;
                geographicPoint.Longitude = jsnon.lon;
            }
            return geographicPoint;
        }

        /// <summary>
        /// Returns true on the first element of the JSON array equal to key, and false when none
        /// matches or the array is empty.
        /// </summary>
        private bool JContains(dynamic dyn, string key)
        {
            foreach (var result in dyn)
            {
                if (result == key)
                {
                    return true;
                }
            }
            return false;
        }

        private IPAddress GetMyIPAddress()
        {
            try
            {
                IPHostEntry host;
                IPAddress address = null;
                string remotehost = String.Format("www.yahoo.com");
                IPAddress[] _ipaddress = System.Net.Dns.GetHostAddresses(remotehost);
                host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                // Returns the first IPv4 address of the local host entry, or null when only other
                // families are listed or a DNS call throws.
                foreach (IPAddress ip in host.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        address = ip;
                        return address;
                    }
                }
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "GeographicPoint.GetMyIPAddress exception");
            }
            return null;
        }

        /// <summary>
        /// Because GetPOSTResponse catches its own download errors, a failed request comes back as
        /// an empty string rather than reaching this catch.
        /// </summary>
        private string GetMyIP()
        {
            Uri uri = new Uri(IpAcquisitionUrl);
            try
            {
                var ip = GetPOSTResponse(uri, "");
                return ip;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "GeographicPoint.GetMyIP exception");
            }
            return null;
        }

        /// <summary>
        /// Static logger shared by all instances, used only by GetLocation to trace the IP, URL,
        /// raw response and result.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(MapService));
        /// <summary>
        /// Base URL for the location lookup; GetLocation appends the IP text and expects a JSON
        /// reply with lat and lon fields.
        /// </summary>
        static string IpLocationUrl = "http://ip-api.com/json/";
        /// <summary>
        /// Queried by GetMyIP, whose whole response body is taken as the IP text.
        /// </summary>
        static string IpAcquisitionUrl = "https://ipinfo.io/ip";
    }
}
