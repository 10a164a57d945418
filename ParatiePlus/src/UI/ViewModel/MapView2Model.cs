/*
 * Backs a map dialog that shows a geographic point on an embedded web map and edits its latitude
 * and longitude split into degrees, minutes and seconds. The host attaches the window through
 * View, registers a result callback, then calls Init or SetGeographicPoint. Both point the web
 * view at a map search URL for the coordinates. Each degree, minute or second setter recomputes
 * the matching decimal value, and the degree setters also copy their value into the current point.
 * OK hands the current point to the callback and closes the window, Cancel only closes it, and a
 * paste command reads 'lat,long' text from the clipboard.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public class MapView2Model : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Receives the edited point when OK is pressed; if it is left null, OK just closes the
        /// window.
        /// </summary>
        private Action<GeographicPointTO> callback;

        private GeographicPointTO _geoTO;
        /// <summary>
        /// Set only through View. The OK, Cancel and map commands dereference it, so it must be
        /// attached before they run; only the navigation done by Init tolerates it being null.
        /// </summary>
        private MapView2 _view;
        public MapView2Model() { }
        public MapView2 View { set { _view = value; } }

        /// <summary>
        /// Navigates first, then splits each coordinate into whole degrees (floor), whole minutes
        /// and seconds rounded to two places. For example, longitude 9.19 gives 9, 11 and 24.0, and
        /// -9.19 gives -10, 48 and 36, so a negative sign lives only in the degrees. The parts are
        /// set in the order degrees, minutes, seconds, and each setter recomputes the decimal from
        /// the three current fields. The passed object's place name is cleared first, so Place_name
        /// ends empty.
        /// </summary>
        public void Init(GeographicPointTO _geodata)
        {

            logger.Debug("ExecuteCalculateLatLongFromNECommand");


            ExecuteOnMapCommandWithCoordinate(_geodata.Latitude, _geodata.Longitude);

            _geodata.Placename = "";
            // Setting Long_degs also writes these whole degrees into the current point, if one is
            // held.
            Long_degs = Math.Floor(_geodata.Longitude);
            Long_primes = Math.Floor((_geodata.Longitude - Long_degs) * 60);
            Long_secs = Math.Round((_geodata.Longitude - (Long_degs + Long_primes / 60)) * 3600, 2);

            Lat_degs = Math.Floor(_geodata.Latitude);
            Lat_primes = Math.Floor((_geodata.Latitude - Lat_degs) * 60);
            Lat_secs = Math.Round((_geodata.Latitude - (Lat_degs + Lat_primes / 60)) * 3600, 2);

            Place_name = _geodata.Placename;

        }


        public const string GeographicPointPropertyName = "GeographicPoint";
        private GeographicPointTO _geographicPoint;

        public GeographicPointTO GeographicPoint
        {
            get
            {
                return _geographicPoint;
            }
            set
            {
                Set(GeographicPointPropertyName, ref _geographicPoint, value, true);
            }
        }

        private RelayCommand _OkCommand;

        public RelayCommand OkCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return _OkCommand
                    ?? (_OkCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Passes the stored point itself, which may be null, rather than a copy.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if (callback != null)
            {
                callback(_geographicPoint);
            }

            _view.Close();
        }
        private RelayCommand _onMapCommand;

        public RelayCommand OnMapCommand
        {
            get
            {
                return _onMapCommand
                    ?? (_onMapCommand = new RelayCommand(ExecuteOnMapCommand));
            }
        }

        private void ExecuteOnMapCommand()
        {

            logger.Debug("ExecuteOnMapCommand");

            // Commas become dots so that coordinates typed with a decimal comma still form a
            // 'lat,long' query; the text is used as typed, without parsing.
            string geographicCoo = _view.txtLat.Text.Replace(",", ".") + "," + _view.txtLong.Text.Replace(",", ".");

            try
            {
                StringBuilder sb = new StringBuilder();
                string sql = "https://www.google.com/maps/search/?api=1&query=" + geographicCoo;
                sb.Append(sql);

                // CoreWebView2 stays null until the web view control has initialized, and
                // navigation is then skipped; any exception while building the URL or navigating
                // is swallowed.
                if (_view.webView2.CoreWebView2 != null)
                {
                    _view.webView2.CoreWebView2.Navigate(sb.ToString());
                }
            }
            catch (Exception ex)
            {
            }

            // The address fields show what the map service finds at the point; it keeps the point's coordinates.
            var address = _geographicPoint != null ? ParatiePlus.Util.ServiceLocator.MapService.GetAddress(_geographicPoint) : null;
            // If there is no point or no address is found, the current point is kept.
            if (address != null)
            {
                GeographicPoint = GeographicPointTO.CreateTO(address);
            }
        }
        private void ExecuteOnMapCommandWithCoordinate(double _lat_dec, double _long_dec)
        {

            logger.Debug("ExecuteOnMapCommandWithCoordinate");

            try
            {
                StringBuilder sb = new StringBuilder();
                // Invariant culture keeps the decimal separator a dot whatever the user's locale,
                // since a comma would split the query in the wrong place.
                sb.Append("https://www.google.com/maps/search/?api=1&query=" + _lat_dec.ToString(CultureInfo.InvariantCulture) + "," + _long_dec.ToString(CultureInfo.InvariantCulture));

                // Init can run before View is attached, so both the window and its web core are
                // checked.
                if (_view != null)
                    if (_view.webView2.CoreWebView2 != null)
                    {
                        _view.webView2.CoreWebView2.Navigate(sb.ToString());
                    }
            }
            catch (Exception ex)
            {
            }
        }

        private RelayCommand _incollaCoordinate;

        public RelayCommand IncollaCoordinate
        {
            get
            {
                return _incollaCoordinate
                    ?? (_incollaCoordinate = new RelayCommand(ExecuteIncollaCoordinate));
            }
        }

        private void ExecuteIncollaCoordinate()
        {

            logger.Debug("ExecuteIncollaCoordinate");

            try
            {
                IDataObject iData = Clipboard.GetDataObject();
                // Controlliamo se negli Appunti ci sono dati in formato testo
                if (iData.GetDataPresent(DataFormats.Text))
                {
                    // Expects 'latitude,longitude'. Parts after the second are ignored, and text
                    // with no comma throws on dati[1], which the catch swallows; double.Parse
                    // accepts leading and trailing spaces.
                    string[] dati = ((string)iData.GetData(DataFormats.Text)).Split(new char[] { ',' });
                    string _latitude = dati[0].ToString();
                    string _longitude = dati[1].ToString();

                    // The parsed decimals go straight into the degree fields, bypassing the
                    // setters, so minutes, seconds and the decimal values are neither recomputed
                    // nor announced. If the longitude fails to parse, the latitude field has
                    // already changed.
                    _lat_degs = double.Parse(_latitude, CultureInfo.InvariantCulture);
                    _long_degs = double.Parse(_longitude, CultureInfo.InvariantCulture);

                    RaisePropertyChanged(Lat_degsPropertyName);
                    RaisePropertyChanged(Long_degsPropertyName);

                    // Copies the values into the point when one is held, as the degree setters do.
                    if (_geographicPoint != null)
                    {
                        _geographicPoint.Latitude = _lat_degs;
                        _geographicPoint.Longitude = _long_degs;
                    }

                }
            }
            catch (Exception ex)
            {

            }

        }

        private RelayCommand _CancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _CancelCommand
                    ?? (_CancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            // Closes without invoking the callback, so the caller receives no point.
            _view.Close();
        }

        /// <summary>
        /// Stores a clone so that edits do not reach the caller's object, and assigning null first
        /// makes the second assignment a change for Set. The point must be stored before Long_degs
        /// and Lat_degs are set, so that their setters write into the clone. The whole decimal
        /// lands in the degree fields, and the decimals are recomputed with whatever minutes and
        /// seconds were already held. View must be attached, because the final map command reads
        /// its text boxes.
        /// </summary>
        public void SetGeographicPoint(GeographicPointTO geographicPoint)
        {
            GeographicPoint = null;
            GeographicPoint = geographicPoint.Clone();
            Long_degs = GeographicPoint.Longitude;
            Lat_degs = GeographicPoint.Latitude;

            RaisePropertyChanged(GeographicPointPropertyName);
            ExecuteOnMapCommand();
        }

        public void SetChooseMapPointCallback(Action<GeographicPointTO> callback)
        {
            this.callback = callback;
        }
        /// <summary>
        /// Converts degrees, minutes and seconds to decimal degrees rounded to six places; for
        /// example, 45, 30 and 36 give 45 + 0.5 + 0.01 = 45.51.
        /// </summary>
        private double toDec(double degs, double primes, double secs)
        {
            return Math.Round(degs + (primes / 60.0) + (secs / 3600.0), 6);
        }

        public const string Long_degsPropertyName = "Long_degs";
        private double _long_degs;

        public double Long_degs
        {
            get
            {
                return _long_degs;
            }
            set
            {
                Set(Long_degsPropertyName, ref _long_degs, value, true);

                // The decimal field is written directly, bypassing its setter, so its change is
                // announced by hand below.
                _long_dec = toDec(_long_degs, _long_primes, _long_secs);
                if (_geographicPoint != null)
                {
                    // Only the degrees part is copied into the point, not the recomputed decimal.
                    _geographicPoint.Longitude = _long_degs;
                }
                RaisePropertyChanged(Long_decPropertyName);
            }
        }
        public const string Long_primesPropertyName = "Long_primes";
        private double _long_primes;

        public double Long_primes
        {
            get
            {
                return _long_primes;
            }
            set
            {
                Set(Long_primesPropertyName, ref _long_primes, value, true);
                _long_dec = toDec(_long_degs, _long_primes, _long_secs);
                RaisePropertyChanged(Long_decPropertyName);
            }
        }
        public const string Long_secsPropertyName = "Long_secs";
        private double _long_secs;

        public double Long_secs
        {
            get
            {
                return _long_secs;
            }
            set
            {
                Set(Long_secsPropertyName, ref _long_secs, value, true);
                _long_dec = toDec(_long_degs, _long_primes, _long_secs);
                RaisePropertyChanged(Long_decPropertyName);
            }
        }
        public const string Long_decPropertyName = "Long_dec";
        private double _long_dec;

        public double Long_dec
        {
            get
            {
                return _long_dec;
            }
            set
            {
                // Setting the decimal directly leaves the degree, minute and second parts
                // unchanged.
                Set(Long_decPropertyName, ref _long_dec, value, true);
            }
        }

        public const string Lat_degsPropertyName = "Lat_degs";
        private double _lat_degs;

        public double Lat_degs
        {
            get
            {
                return _lat_degs;
            }
            set
            {
                Set(Lat_degsPropertyName, ref _lat_degs, value, true);

                // Same pattern as Long_degs: recompute the decimal, copy the degrees into the
                // point, then announce the decimal.
                _lat_dec = toDec(_lat_degs, _lat_primes, _lat_secs);
                if (_geographicPoint != null)
                {
                    _geographicPoint.Latitude = _lat_degs;
                }
                RaisePropertyChanged(Lat_decPropertyName);
            }
        }
        public const string Lat_primesPropertyName = "Lat_primes";
        private double _lat_primes;

        public double Lat_primes
        {
            get
            {
                return _lat_primes;
            }
            set
            {
                Set(Lat_primesPropertyName, ref _lat_primes, value, true);
                _lat_dec = toDec(_lat_degs, _lat_primes, _lat_secs);
                RaisePropertyChanged(Lat_decPropertyName);
            }
        }
        public const string Lat_secsPropertyName = "Lat_secs";
        private double _lat_secs;

        public double Lat_secs
        {
            get
            {
                return _lat_secs;
            }
            set
            {
                Set(Lat_secsPropertyName, ref _lat_secs, value, true);
                _lat_dec = toDec(_lat_degs, _lat_primes, _lat_secs);
                RaisePropertyChanged(Lat_decPropertyName);
            }
        }
        public const string Lat_decPropertyName = "Lat_dec";
        private double _lat_dec;

        public double Lat_dec
        {
            get
            {
                return _lat_dec;
            }
            set
            {
                Set(Lat_decPropertyName, ref _lat_dec, value, true);
            }
        }

        public const string Place_namePropertyName = "Place_name";
        private string _place_name;

        public string Place_name
        {
            get
            {
                return _place_name;
            }
            set
            {
                Set(Place_namePropertyName, ref _place_name, value, true);
            }
        }

        public const string Latitudine_sessPropertyName = "Latitudine_sess";
        private string _latitudine_sess;

        public string Latitudine_sess
        {
            get
            {
                return _latitudine_sess;
            }
            set
            {
                Set(Latitudine_sessPropertyName, ref _latitudine_sess, value, true);
            }
        }
        /// <summary>
        /// Shared log4net logger for the command traces.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(MapView2Model));

    }


}
