using System;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using System.Windows;
using ParatiePlus.UI.View;
using System.Runtime.CompilerServices;

namespace ParatiePlus.UI.ViewModel
{
	/// <summary>
	/// This class contains properties that a View can data bind to.
	/// <para>
	/// See http://www.galasoft.ch/mvvm
	/// </para>
	/// </summary>
	public class NorthEastViewModel : MvvmlightCompatViewModel
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NorthEastViewModel));

		/// <summary>
		/// The <see cref="Long_degs" /> property's name.
		/// </summary>
		public const string Long_degsPropertyName = "Long_degs";

		private double _long_degs = 0.0;

		/// <summary>
		/// Sets and gets the Long_degs property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public double Long_degs
		{
			get
			{
				return _long_degs;
			}

			set
			{
				Set(Long_degsPropertyName, ref _long_degs, value, true);
				// The field is written directly and the change is raised by hand, so the decimal
				// value always follows the three parts.
				_long_dec = toDec(_long_degs, _long_primes, _long_secs);
				RaisePropertyChanged(Long_decPropertyName);
			}
		}

		/// <summary>
		/// The <see cref="Long_primes" /> property's name.
		/// </summary>
		public const string Long_primesPropertyName = "Long_primes";

		private double _long_primes = 0.0;

		/// <summary>
		/// Sets and gets the Long_primes property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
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

		/// <summary>
		/// The <see cref="Long_secs" /> property's name.
		/// </summary>
		public const string Long_secsPropertyName = "Long_secs";

		private double _long_secs = 0.0;

		/// <summary>
		/// Sets and gets the Long_secs property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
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



        /// <summary>
        /// The <see cref="Long_dec" /> property's name.
        /// </summary>
        public const string Long_decPropertyName = "Long_dec";

		private double _long_dec = 0.0;

		/// <summary>
		/// Sets and gets the Long_dec property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public double Long_dec
		{
			get
			{
				return _long_dec;
			}

			set
			{
				// Setting the decimal value directly leaves the degree, minute and second parts
				// unchanged, and the next edit of any part overwrites it.
				Set(Long_decPropertyName, ref _long_dec, value, true);
			}
		}

		/// <summary>
		/// The <see cref="Lat_degs" /> property's name.
		/// </summary>
		public const string Lat_degsPropertyName = "Lat_degs";

		private double _lat_degs = 0.0;

		/// <summary>
		/// Sets and gets the Lat_degs property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public double Lat_degs
		{
			get
			{
				return _lat_degs;
			}

			set
			{
				Set(Lat_degsPropertyName, ref _lat_degs, value, true);
				_lat_dec = toDec(_lat_degs, _lat_primes, _lat_secs);
				RaisePropertyChanged(Lat_decPropertyName);
			}
		}


		/// <summary>
		/// The <see cref="Lat_primes" /> property's name.
		/// </summary>
		public const string Lat_primesPropertyName = "Lat_primes";

		private double _lat_primes = 0.0;

		/// <summary>
		/// Sets and gets the Lat_primes property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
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


		/// <summary>
		/// The <see cref="Place_name" /> property's name.
		/// </summary>
		public const string Place_namePropertyName = "Place_name";

		private string _place_name;

		/// <summary>
		/// Sets and gets the Place_name property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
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

		/// <summary>
		/// The <see cref="Lat_secs" /> property's name.
		/// </summary>
		public const string Lat_secsPropertyName = "Lat_secs";

		private double _lat_secs = 0.0;

		/// <summary>
		/// Sets and gets the Lat_secs property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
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


        /// <summary>
        /// The <see cref="Lat_dec" /> property's name.
        /// </summary>
        public const string Lat_decPropertyName = "Lat_dec";

		private double _lat_dec = 0.0;

		/// <summary>
		/// Sets and gets the Lat_dec property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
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
		
		/// <summary>
		/// The <see cref="Latitudine_sess" /> property's name.
		/// </summary>
		public const string Latitudine_sessPropertyName = "Latitudine_sess";

		private string _latitudine_sess;

		/// <summary>
		/// Sets and gets the Latitudine_sess property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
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


		private RelayCommand _cancelCommand;

		/// <summary>
		/// Gets the CancelCommand.
		/// </summary>
		public RelayCommand CancelCommand
		{
			get
			{
				return _cancelCommand
					?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
			}
		}

		/// <summary>
		/// Method to invoke when the Command is executed.
		/// </summary>
		private void ExecuteCancelCommand()
		{
			logger.Debug("ExecuteCancelCommand");

			_view.Close();
			// The reference is dropped here as well, so the dialog cannot be closed twice through
			// this view model.
			_view = null;

		}


		private RelayCommand _okCommand;

		/// <summary>
		/// Gets the OkCommand.
		/// </summary>
		public RelayCommand OkCommand
		{
			get
			{
				return _okCommand
					?? (_okCommand = new RelayCommand(ExecuteOkCommand));
			}
		}

		/// <summary>
		/// Method to invoke when the Command is executed.
		/// </summary>
		private void ExecuteOkCommand()
		{
			logger.Debug("ExecuteOkCommand");
			// The decimal values are recomputed from the current parts, so the written result
			// never depends on a direct edit of Lat_dec or Long_dec.
			_lat_dec = toDec(_lat_degs, _lat_primes, _lat_secs);
			_long_dec = toDec(_long_degs, _long_primes, _long_secs);
			// The caller's transfer object is updated in place. Cancel leaves it untouched.
			_geoTO.Latitude = _lat_dec;
			_geoTO.Longitude = _long_dec;
			// The place name is copied as entered, and it may be null.
			_geoTO.Placename = _place_name;

			_view.Close();
			// The view reference is dropped after closing, so View must be set again before any
			// command that uses the map or closes the dialog.
			_view = null;

		}


		/// <summary> gmap per visualizzare il punto </summary>
		private RelayCommand _onMapCommand;

		/// <summary>
		/// Gets the OnMapCommand.
		/// </summary>
		public RelayCommand OnMapCommand
		{
			get
			{
				return _onMapCommand
					?? (_onMapCommand = new RelayCommand(ExecuteOnMapCommand));
			}
		}

		/// <summary>
		/// Method to invoke when the Command is executed.
		/// </summary>
		private void ExecuteOnMapCommand()
		{
			logger.Debug("ExecuteOnMapCommand");
			// The decimal values are refreshed from the parts before navigating.
			_lat_dec = toDec(_lat_degs, _lat_primes, _lat_secs);
			_long_dec = toDec(_long_degs, _long_primes, _long_secs);

			try
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// Dots replace culture decimal commas so that the comma separates only latitude
				// from longitude.
				sb.Append("https://www.google.com/maps/search/?api=1&query=" + _lat_dec.ToString().Replace(",", ".") + "," + _long_dec.ToString().Replace(",", "."));

				// This throws while CoreWebView2 is still null, and the empty catch then leaves
				// the map unchanged.
				_view.gmaps.CoreWebView2.Navigate(sb.ToString());
			}
			catch (Exception ) { }


			return;

		}

		/// <summary> mappa per visualizzare il punto </summary>
		private RelayCommand _onStreetMapCommand;


		/// <summary>
		/// Gets the OnStreetMapCommand.
		/// </summary>
		public RelayCommand OnStreetMapCommand
		{
			get
			{
				return _onStreetMapCommand
					?? (_onStreetMapCommand = new RelayCommand(ExecuteOnStreetMapCommand));
			}
		}

		/// <summary>
		/// Method to invoke when the Command is executed.
		/// </summary>
		private void ExecuteOnStreetMapCommand()
		{
			logger.Debug("ExecuteOnStreetMapCommand");
			_lat_dec = toDec(_lat_degs, _lat_primes, _lat_secs);
			_long_dec = toDec(_long_degs, _long_primes, _long_secs);

			try
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// The OpenStreetMap fragment takes a zoom level of 10, then latitude and longitude
				// separated by slashes, with dots as decimal separators.
				sb.Append("https://www.openstreetmap.org/#map=10/" + _lat_dec.ToString().Replace(",", ".") + "/" + _long_dec.ToString().Replace(",", "."));

				// As with the other map, any failure, including an uninitialised control, is
				// silently ignored.
				_view.gmaps.CoreWebView2.Navigate(sb.ToString());
			}
			catch (Exception ) { }


			return;

		}

		public NorthEastViewModel(GeographicPointTO Geo)
		{ Init(Geo); Console.WriteLine("******************* CONSTR NorthEastViewModel()"); }
		/// <summary>
		/// The constructor and the finalizer only write console traces, and the finalizer holds no
		/// cleanup.
		/// </summary>
		~NorthEastViewModel()
		{ Console.WriteLine("******************* DESTR NorthEastViewModel()"); }


		private GeographicPointTO _geoTO;
		private void Init(GeographicPointTO Geo)
		{
			this._geoTO = Geo;

			// Floor rather than truncation keeps the parts consistent with toDec for negative
			// values: -12.5 gives -13 degrees and 30 minutes, and -13 + 30/60 is -12.5 again. For
			// 45.7625 the parts are 45, 45 and 45.0 seconds.
			Long_degs = Math.Floor(_geoTO.Longitude);
			// This reads Long_degs back after setting it, so the degrees must be assigned first.
			// Each setter also recomputes Long_dec from the parts set so far, so it is only
			// complete after the seconds are set.
			Long_primes = Math.Floor((_geoTO.Longitude - Long_degs) * 60);
			// Seconds are rounded to 2 decimals, so toDec of the parts can differ slightly from
			// the incoming value.
			Long_secs = Math.Round((_geoTO.Longitude - (Long_degs + Long_primes / 60)) * 3600, 2);

			Lat_degs = Math.Floor(_geoTO.Latitude);
			Lat_primes = Math.Floor((_geoTO.Latitude - Lat_degs) * 60);
			// These seconds are rounded to 2 decimals as well, so Lat_dec can differ slightly from
			// the incoming latitude.
			Lat_secs = Math.Round((_geoTO.Latitude - (Lat_degs + Lat_primes / 60)) * 3600, 2);
			Place_name = _geoTO.Placename;
		}

		NorthEastView _view;
		public NorthEastView View
		{
			set
			{
				_view = value;

				// Il WebView2 deve essere inizializzato a mano con  gmaps.EnsureCoreWebView2Async
				// altrimenti non parte 
				// https://github.com/MicrosoftEdge/WebView2Feedback/issues/1079
				// Altre info su  https://docs.microsoft.com/en-us/microsoft-edge/webview2/reference/dotnet/microsoft_web_webview2_wpf/webview2#properties
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				// ToString follows the current culture, which may use a decimal comma. The map
				// query needs a dot, and the comma also separates latitude from longitude.
				sb.Append("https://www.google.com/maps/search/?api=1&query=" + _geoTO.Latitude.ToString().Replace(",",".") + "," + _geoTO.Longitude.ToString().Replace(",", "."));
				// The initialisation is not awaited, so CoreWebView2 is usually still null here.
				// The first navigation then happens only if the control was already initialised.
				_view.gmaps.EnsureCoreWebView2Async(null);
				if (_view.gmaps.CoreWebView2 != null)
				{
					_view.gmaps.CoreWebView2.Navigate(sb.ToString());
				}
			}
		}

		private string toSess(double lat)
		{
			double deg = Math.Floor(lat);
			double primes = Math.Floor((lat - deg) * 60);
			double secs = ((lat - (deg + primes / 60)) * 3600);

			// The result is shown as degrees, minutes and seconds, with the seconds rounded to 2
			// decimals in the current culture's number format.
			return deg.ToString() + "° " + primes.ToString() + "' " + Math.Round(secs, 2).ToString() + "'' ";
		}

		private double toDec(double degs, double primes, double secs)
		{
			// The result is rounded to 6 decimals. Degrees, minutes and seconds are simply added,
			// so a negative angle needs negative degrees with positive minutes and seconds, as
			// Init produces them.
			return Math.Round(degs + primes / 60 + secs / 3600, 6);
		}

	}
}
