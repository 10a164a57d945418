using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CommunityToolkit.Mvvm.Input;

using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using System.Windows.Shapes;
using System.Windows.Media;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Controls;
using System.Windows;
using log4net;

namespace ParatiePlus.UI.ViewModel
{
    using System;
    using System.Collections.Generic;
    using CommunityToolkit.Mvvm.Input;
    
   
    public class NTCSeismicdataViewModel : MvvmlightCompatViewModel
    {
        List<ItalianMunicipality> comuni;
        PgaDataTO _pret;
        NTCSeismicdataView _view;
        /// <summary>
        /// The <see cref="Slus" /> property's name.
        /// </summary>
        private const string SlusPropertyName = "Slus";

        /// <summary>
        /// The <see cref="Slu" /> property's name.
        /// </summary>
        public const string SluPropertyName = "Slu";

        /// <summary>
        /// The <see cref="Soiltypes" /> property's name.
        /// </summary>
        private const string SoiltypesPropertyName = "Soiltypes";

        /// <summary>
        /// The <see cref="Soiltype" /> property's name.
        /// </summary>
        public const string SoiltypePropertyName = "Soiltype";

        /// <summary>
        /// The <see cref="TopoCates" /> property's name.
        /// </summary>
        private const string TopoCatesPropertyName = "TopoCates";

        /// <summary>
        /// The <see cref="TopoCate" /> property's name.
        /// </summary>
        public const string TopoCatePropertyName = "TopoCate";

        /// <summary>
        /// The <see cref="TopoCate" /> property's backing field.
        /// </summary>
        private NTC_CategoriaTopografica _topoCate;

       /// <summary>
        /// The <see cref="Regioni" /> property's name.
        /// </summary>
        private const string RegioniPropertyName = "Regioni";

        /// <summary>
        /// The <see cref="Regione" /> property's name.
        /// </summary>
        public const string RegionePropertyName = "Regione";

        /// <summary>
        /// The <see cref="ItalianTowns" /> property's name.
        /// </summary>
        private const string ItalianTownsPropertyName = "ItalianTowns";

        /// <summary>
        /// The <see cref="ItalianTown" /> property's name.
        /// </summary>
        public const string ItalianTownPropertyName = "ItalianTown";

        /// <summary>
        /// The <see cref="ItalianTown" /> property's backing field.
        /// </summary>
        private ItalianMunicipality _italianTown;


        /// <summary>
        /// The <see cref="Longitudine_sess" /> property's name.
        /// </summary>
        public const string Longitudine_sessPropertyName = "Longitudine_sess";

        /// <summary>
        /// The <see cref="Longitudine_sess" /> property's backing field.
        /// </summary>
        private string _longitudine_sess;

        /// <summary>
        /// The <see cref="Latitudine_sess" /> property's name.
        /// </summary>
        public const string Latitudine_sessPropertyName = "Latitudine_sess";

        /// <summary>
        /// The <see cref="Latitudine_sess" /> property's backing field.
        /// </summary>
        private string _latitudine_sess;

        /// <summary>
        /// The <see cref="Longitudine" /> property's name.
        /// </summary>
        public const string LongitudinePropertyName = "Longitudine";

        /// <summary>
        /// The <see cref="Longitudine" /> property's backing field.
        /// </summary>
        private double _longitudine;

        /// <summary>
        /// The <see cref="Latitudine" /> property's name.
        /// </summary>
        public const string LatitudinePropertyName = "Latitudine";

        /// <summary>
        /// The <see cref="Latitudine" /> property's backing field.
        /// </summary>
        private double _latitudine;

        /// <summary>
        /// The <see cref="Posto" /> property's name.
        /// </summary>
        public const string PostoPropertyName = "Posto";

        /// <summary>
        /// The <see cref="Posto" /> property's backing field.
        /// </summary>
        private string _posto;

        /// <summary>
        /// The <see cref="Esito" /> property's name.
        /// </summary>
        public const string EsitoPropertyName = "Esito";

        /// <summary>
        /// The <see cref="Amax" /> property's name.
        /// </summary>
        public const string AmaxPropertyName = "Amax";

        /// <summary>
        /// The <see cref="Amax" /> property's backing field.
        /// </summary>
        private double _amax;

        /// <summary>
        /// The <see cref="Vn" /> property's name.
        /// </summary>
        public const string VnPropertyName = "Vn";

        /// <summary>
        /// The <see cref="VitaRef" /> property's name.
        /// </summary>
        public const string VitaRefPropertyName = "VitaRef";


        /// <summary>
        /// The <see cref="VitaRef" /> property's backing field.
        /// </summary>
        private double _vitaRef;

        /// <summary>
        /// The <see cref="NTC_versioni" /> property's name.
        /// </summary>
        private const string NTC_versioniPropertyName = "NTC_versioni";

        /// <summary>
        /// The <see cref="NTC_versione" /> property's name.
        /// </summary>
        private const string NTC_versionePropertyName = "NTC_versione";
      
        /// <summary>
        /// The <see cref="Classi_uso" /> property's name.
        /// </summary>
        private const string Classi_usoPropertyName = "Classi_uso";

        /// <summary>
        /// The <see cref="Classe_uso" /> property's name.
        /// </summary>
        private const string Classe_usoPropertyName = "Classe_uso";

        /// <summary>
        ///  The <see cref="Cu" /> property's name.
        /// </summary>
        public const string CuPropertyName = "Cu";

        /// <summary>
        /// The <see cref="SearchRegion" /> property's name.
        /// </summary>
        public const string SearchRegionPropertyName = "SearchRegion";
             

        /// <summary>
        /// The <see cref="Pgadata" /> property's name.
        /// </summary>
        public const string PgadataTOPropertyName = "Pgadata";

        /// <summary>
        /// The <see cref="Pgadata" /> property's backing field.
        /// </summary>
        private PgaDataTO _pgadata= null;

        /// <summary>
        /// The <see cref="CalculateLatLongFromNECommand" /> property's backing field.
        /// </summary>
        private RelayCommand _calculateLatLongFromNECommand;


        /// <summary>
        /// The <see cref="CancelCommand" /> property's backing field.
        /// </summary>
        private RelayCommand _cancelCommand;

        /// <summary>
        /// The <see cref="OkCommand" /> property's backing field.
        /// </summary>
        private RelayCommand _okCommand;

        /// <summary>
        /// The <see cref="CalcolaCommand" /> property's backing field.
        /// </summary>
        private RelayCommand _calcolaCommand;

         List<string> province_per_regione = new List<string>()
    {
        "Piemonte                TO      VC      NO      CN      AT      AL      BI      VB                          ",
        "Valle d'Aosta           AO                                                                                  ",
        "Lombardia               VA      CO      SO      MI      BG      BS      PV      CR      MN      LC      LO  ",
        "Trentino-Alto Adige     BZ      TN                                                                          ",
        "Veneto                  VR      VI      BL      TV      VE      PD      RO                                  ",
        "Friuli-VeneziaGiulia    UD      GO      TS      PN                                                          ",
        "Liguria                 IM      SV      GE      SP                                                          ",
        "Emilia-Romagna          PC      PR      RE      MO      BO      FE      RA      FO      RN                  ",
        "Toscana                 MS      LU      PT      FI      LI      PI      AR      SI      GR      PO          ",
        "Umbria                  PG      TR                                                                          ",
        "Marche                  PS      AN      MC      AP                                                          ",
        "Lazio                   VT      RI      RM      LT      FR                                                  ",
        "Abruzzo                 AQ      TE      PE      CH                                                          ",
        "Molise                  CB      IS                                                                          ",
        "Campania                CE      BN      NA      AV      SA                                                  ",
        "Puglia                  FG      BA      TA      BR      LE                                                  ",
        "Basilicata              PZ      MT                                                                          ",
        "Calabria                CS      CZ      RC      KR      VV                                                  ",
        "Sicilia                 TP      PA      ME      AG      CL      EN      CT      RG      SR                  ",
        "Sardegna                SS      NU      CA      OR      OT      VS      CI      OG                          "
    };

        Dictionary<string, List<string>> ProvincePerRegion = new Dictionary<string, List<string>>()
{
    { "Piemonte" , new List<string>{"TO", "VC", "NO", "CN", "AT", "AL", "BI", "VB"}  },
    { "Valle d'Aosta" , new List<string>{"AO"}  },
    { "Lombardia" , new List<string>{"VA", "CO", "SO", "MI", "BG", "BS", "PV", "CR", "MN", "LC", "LO"}  },
    { "Trentino-Alto Adige" , new List<string>{"BZ", "TN"}  },
    { "Veneto" , new List<string>{"VR", "VI", "BL", "TV", "VE", "PD", "RO"}  },
    { "Friuli-VeneziaGiulia" , new List<string>{ "UD", "GO", "TS", "PN"}  },
    { "Liguria" , new List<string>{ "IM", "SV", "GE", "SP"}  },
    { "Emilia-Romagna" , new List<string>{ "PC", "PR", "RE", "MO", "BO", "FE", "RA", "FO", "RN"}  },
    { "Toscana" , new List<string>{ "MS", "LU", "PT", "FI", "LI", "PI", "AR", "SI", "GR", "PO"}  },
    { "Umbria" , new List<string>{"PG", "TR"}  },
    { "Marche" , new List<string>{ "PS", "AN", "MC", "AP"}  },
    { "Lazio" , new List<string>{ "VT", "RI", "RM", "LT", "FR"}  },
    { "Abruzzo" , new List<string>{"AQ", "TE", "PE", "CH"}  },
    { "Molise" , new List<string>{"CB", "IS"}  },
    { "Campania" , new List<string>{ "CE", "BN", "NA", "AV", "SA"}  },
    { "Puglia" , new List<string>{ "FG", "BA", "TA", "BR", "LE"}  },
    { "Basilicata" , new List<string>{"PZ" , "MT" }  },
    { "Calabria" , new List<string>{"CS" , "CZ" ,"RC" , "KR" , "VV" }  },
    { "Sicilia" , new List<string>{ "TP", "PA", "ME", "AG", "CL", "EN", "CT", "RG", "SR"}  },
    { "Sardegna" , new List<string>{ "SS", "NU", "CA", "OR", "OT", "VS", "CI", "OG"}  },
};

        /// <summary>
        /// The backing field of the <see cref="Slus"/> property.
        /// </summary>
        private List<NTC_SluEnum> _slus = new List<NTC_SluEnum>();

        /// <summary>
        /// Defaults of SLV, soil C, Vn 50, class II with Cu 1 and NTC2018 are what the first
        /// calculation uses until the user changes them.
        /// </summary>
        private NTC_SluEnum _slu = NTC_SluEnum.SLV;

        /// <summary>
        /// The backing field of the <see cref="Soiltypes" /> property.
        /// </summary>
        private List<String> _soiltypes = new List<String>();

        /// <summary>
        /// The backing field of the <see cref="Soiltype"/> property.
        /// </summary>
        private String _soiltype = "C";


        /// <summary>
        /// The backing field of the <see cref="TopoCates" /> property.
        /// </summary>
        private List<NTC_CategoriaTopografica> _topoCates = new List<NTC_CategoriaTopografica>();

      

        /// <summary>
        /// The backing field of the <see cref="Regioni" /> property.
        /// </summary>
        private List<string> _regioni = new List<string>();

        /// <summary>
        /// The backing field of the <see cref="Regione" /> property.
        /// </summary>
        private String _regione = string.Empty;



        /// <summary>
        /// The backing field of the <see cref="ItalianTowns" /> property.
        /// </summary>
        private List<ItalianMunicipality> _italianTowns = new List<ItalianMunicipality>();


        /// <summary>
        /// The backing field of the <see cref="Esito" /> property.
        /// </summary>
        private string _esito = string.Empty;


        /// <summary>
        /// The _vn of Vita Nominiale.
        /// </summary>
        private double _vn = 50;

        /// <summary>
        /// The _ntc_versioni.
        /// </summary>
        private List<NTC_VersioneEnum> _ntc_versioni = new List<NTC_VersioneEnum>();

        /// <summary>
        /// The in version of NTC.
        /// </summary>
        private NTC_VersioneEnum _ntc_versione = NTC_VersioneEnum.NTC2018;

      

        /// <summary>
        /// The _classi_uso.
        /// </summary>
        private List<NTC_ClasseUsoEnum> _classi_uso = new List<NTC_ClasseUsoEnum>();

        /// <summary>
        /// The _classe_uso.
        /// </summary>
        private NTC_ClasseUsoEnum _classe_uso = NTC_ClasseUsoEnum.II;

        /// <summary>
        /// The backing field of the <see cref="Cu" /> property.
        /// </summary>
        private double _cu = 1;

        /// <summary>
        /// The backing field of the <see cref="SearchRegion" /> property.
        /// </summary>
        private String _searchRegion = string.Empty;


        public NTCSeismicdataViewModel(PgaDataTO eTo)
        {
            Init(eTo);
            Console.WriteLine("******************* CONSTR NTCSeismicdataViewModel()");
        }

        ~NTCSeismicdataViewModel()
        {
            Console.WriteLine("******************* DESTR NTCSeismicdataViewModel()");
        }

        private void Init(PgaDataTO eTo)
        {
            // The national seismic data is loaded before the project location is read, so the
            // later calculations have their source.
            ServiceLocator.SeismicDataService.ReadNTCdata();
           
            // This object is the one filled in on OK and handed back to the caller.
            _pret = eTo;
            ProjectInfo pi = ServiceLocator.MainModelService.GetProjectInfo();
            _latitudine = pi.Location.Latitude;
            _longitudine = pi.Location.Longitude;
            _posto = pi.Location.Placename;



        }




        public NTCSeismicdataView View
        {
            set
            {
                _view = value;
               
                // Setting the view draws the initial marker from the project location read in
                // Init; PutBulletOncanvas needs a non-null view, so the marker cannot be drawn
                // earlier.
                PutBulletOncanvas(_longitudine, _latitudine);
            }
        }

        /// <summary>
        /// Gets the Slus property.
        /// </summary>
        public List<NTC_SluEnum> Slus
        {
            get
            {
                if (_slus.Count <= 0)
                {

                    _slus.Add(NTC_SluEnum.SLO);
                    _slus.Add(NTC_SluEnum.SLD);
                    _slus.Add(NTC_SluEnum.SLV);
                    _slus.Add(NTC_SluEnum.SLC);

                  
                }

                return _slus;
            }
            set
            {
                Set(SlusPropertyName, ref _slus, value, false);
                RaisePropertyChanged(SluPropertyName);
            }
        }

        /// <summary>
        /// Gets the Slu property.
        /// </summary>
        public NTC_SluEnum Slu
        {
            get
            {
                return _slu;
            }
            set
            {
                Set(SluPropertyName, ref _slu, value, true);
                InitializePga();
            }
        }

       

        /// <summary>
        /// Gets the Soiltypes property.
        /// </summary>
        public List<string> Soiltypes
        {
            get
            {
                if (_soiltypes.Count <= 0)
                {

                    _soiltypes.Add("A");
                    _soiltypes.Add("B");
                    _soiltypes.Add("C");
                    _soiltypes.Add("D");
                    _soiltypes.Add("E");
                }

                return _soiltypes;
            }
            set
            {
                Set(SoiltypesPropertyName, ref _soiltypes, value, false);
                RaisePropertyChanged(SoiltypePropertyName);
            }
        }

        /// <summary>
        /// Gets the Soiltype property.
        /// </summary>
        public string Soiltype
        {
            get
            {
                return _soiltype;
            }
            set
            {
                Set(SoiltypePropertyName, ref _soiltype, value, true);
                InitializePga();
            }
        }

    
        public List<NTC_CategoriaTopografica> TopoCates
        {
            get
            {
                if (_topoCates.Count <= 0)
                {


                    _topoCates.Add(NTC_CategoriaTopografica.T1);
                    _topoCates.Add(NTC_CategoriaTopografica.T2);
                    _topoCates.Add(NTC_CategoriaTopografica.T3);
                    _topoCates.Add(NTC_CategoriaTopografica.T4);

                }

                return _topoCates;
            }
            set
            {
                Set(TopoCatesPropertyName, ref _topoCates, value, false);
                RaisePropertyChanged(TopoCatePropertyName);
            }
        }

        /// <summary>
        /// Gets the TopoCate property.
        /// </summary>
        public NTC_CategoriaTopografica TopoCate
        {
            get
            {
                return _topoCate;
            }
            set
            {
                Set(TopoCatePropertyName, ref _topoCate, value, true);
                InitializePga();
            }
        }


        public List<string> Regioni
        {
            get
            {
                if (_regioni.Count <= 0)
                {
                    // The leading empty entry stands for "no region", which shows all towns.
                    _regioni.Add(string.Empty);
                    _regioni.Add("Piemonte");
                    _regioni.Add("Valle d'Aosta");
                    _regioni.Add("Lombardia");
                    _regioni.Add("Trentino-Alto Adige");
                    _regioni.Add("Veneto");
                    _regioni.Add("Friuli-VeneziaGiulia");
                    _regioni.Add("Liguria");
                    _regioni.Add("Emilia-Romagna");
                    _regioni.Add("Toscana");
                    _regioni.Add("Umbria");
                    _regioni.Add("Marche");
                    _regioni.Add("Lazio");
                    _regioni.Add("Abruzzo");
                    _regioni.Add("Molise");
                    _regioni.Add("Campania");
                    _regioni.Add("Puglia");
                    _regioni.Add("Basilicata");
                    _regioni.Add("Calabria");
                    _regioni.Add("Sicilia");
                    _regioni.Add("Sardegna");
                }

                return _regioni;
            }
            set
            {
                Set(RegioniPropertyName, ref _regioni, value, false);
                RaisePropertyChanged(RegioniPropertyName);
            }
        }

        /// <summary>
        /// Gets the Region property.
        /// </summary>
        public string Regione
        {
            get
            {
                return _regione;
            }
            set
            {
                Set(RegionePropertyName, ref _regione, value, true);
                // Changing region raises ItalianTowns so the getter rebuilds the filtered list.
                RaisePropertyChanged(ItalianTownsPropertyName);
            }
        }

        /// <summary>
        /// Gets the ItalianTowns property.
        /// </summary>
        public List<ItalianMunicipality> ItalianTowns
        {
            get
            {
                
                // Each read reloads every municipality and rebuilds the list; with no region all
                // of them are kept, and a region missing from ProvincePerRegion gives an empty
                // list.
                _italianTowns.Clear();
                comuni = ServiceLocator.SeismicDataService.ReadItalianMunicipalities();

                if (string.IsNullOrEmpty(Regione))
                {
                   // copy the items
                    _italianTowns.AddRange(comuni);
                }
                else
                {
                    // The region name must match a ProvincePerRegion key exactly, so Regioni and
                    // this dictionary have to keep identical spellings.
                    if(ProvincePerRegion.TryGetValue(Regione, out List<string>? provinces )){
                      
                        // Towns are matched by two-letter province code on District, so a code
                        // absent from the region's list drops its towns from that region.
                        _italianTowns.AddRange(comuni.Where(x => provinces.Contains(x.District) ));

                       }
                }

              


                //filtro in base a searchTab
                if (!string.IsNullOrEmpty (SearchRegion))
                {
                    // The search text is a case-insensitive substring match on the town name,
                    // applied after the region filter.
                    _italianTowns = _italianTowns.Where(x => x.Name.ToUpper().Contains(SearchRegion.ToUpper())).ToList();
                }
                //forzo la grif a rivaluatare il filtro
                if ((_view != null) && (_view.grid1.ItemsSource != null))
                {
                    // The grid is refreshed by hand because the same list instance is cleared and
                    // refilled, so a change notification alone would not show the new contents.
                    _view.grid1.Items.Refresh();
                }
                return _italianTowns;
            }
            set
            {
                Set(ItalianTownsPropertyName, ref _italianTowns, value, false);
                RaisePropertyChanged(ItalianTownsPropertyName);
            }
        }

        /// <summary>
        /// Gets the ItalianTown property.
        /// </summary>
        public ItalianMunicipality ItalianTown
        {
            get
            {
                return _italianTown;
            }
            set
            {
                Set(ItalianTownPropertyName, ref _italianTown, value, true);
            }
        }



        /// <summary>
        /// Converts decimal degrees into a degrees-minutes-seconds string with seconds rounded to 2
        /// decimals. Example: 45.5125 gives "45° 30' 45'' ". Math.Floor is applied to negative
        /// values too, so -0.5 gives "-1° 30' 0'' ".
        /// </summary>
        public string toSess(double lat)
        {
            double deg = Math.Floor(lat);

            double min = (lat - deg) * 60;
            double wholeMin = Math.Floor(min);
            double sec = (lat - (deg + wholeMin / 60)) * 60 * 60;

            return deg.ToString() + "° " + wholeMin.ToString() + "' " + Math.Round(sec, 2).ToString() + "'' ";
        }

        /// <summary>
        /// Gets the Longitudine_sess property.
        /// </summary>
        public string Longitudine_sess
        {
            get
            {
                return _longitudine_sess;
            }
            set
            {
                Set(Longitudine_sessPropertyName, ref _longitudine_sess, value, true);
            }
        }

        /// <summary>
        /// Gets the Latitudine_sess property.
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


        /// <summary>
        /// Gets the Longitudine property.
        /// </summary>
        public double Longitudine
        {
            get
            {
                return _longitudine;
            }
            set
            {
                Set(LongitudinePropertyName, ref _longitudine, value, true);
                // Because the setter ignores null, this assignment does nothing and the previous
                // result stays in _pgadata; changing a coordinate does not recalculate, and the
                // results are refreshed only by Calcola, OK or another input.
                Pgadata = null;
                RaisePropertyChanged(PgadataTOPropertyName);

                RaisePropertyChanged(PostoPropertyName);
                // _view must already be set, since PutBulletOncanvas reads it without a null
                // check; the coordinate setters can therefore only run after the View property has
                // been assigned.
                PutBulletOncanvas(_longitudine, _latitudine);
            }
        }

        /// <summary>
        /// Gets the Latitudine property.
        /// </summary>
        public double Latitudine
        {
            get
            {
                return _latitudine;
            }
            set
            {
                Set(LatitudinePropertyName, ref _latitudine, value, true);
                Pgadata = null;
                RaisePropertyChanged(PgadataTOPropertyName);

                RaisePropertyChanged(PostoPropertyName);

                PutBulletOncanvas(_longitudine, _latitudine);
            }
        }

        /// <summary>
        /// Gets the Posto property.
        /// </summary>
        public string Posto
        {
            get
            {
                return _posto;
            }
            set
            {
                Set(PostoPropertyName, ref _posto, value, true);
            }
        }

        /// <summary>
        /// Gets the Esito property.
        /// </summary>
        public string Esito
        {
            get
            {
                return _esito;
            }
            set
            {
                Set(EsitoPropertyName, ref _esito, value, true);
            }
        }

        /// <summary>
        /// Gets the Amax property.
        /// </summary>
        public double Amax
        {
            get
            {
                return _amax;
            }
            set
            {
                Set(AmaxPropertyName, ref _amax, value, true);
            }
        }

        /// <summary>
        /// Gets the Vn property.
        /// </summary>
        public double Vn
        {
            get
            {
                return _vn;
            }
            set
            {
                // Values under 2 are dropped silently and the field keeps its previous value, with
                // no change notification.
                if (value >= 2)
                {
                    Set(VnPropertyName, ref _vn, value, true);
                    InitializePga();
                }
            }
        }


        /// <summary>
        /// Gets the VitaRef property.
        /// </summary>
        public double VitaRef
        {
            get
            {
                return _vitaRef;
            }
            set
            {
                // The same lower bound of 2 applies, but ExecuteCalcolaCommand writes the field
                // directly and skips this check.
                if (value >= 2)
                {
                    Set(VitaRefPropertyName, ref _vitaRef, value, true);
                }
            }
        }


        /// <summary>
        /// Gets the NTC_versioni property.
        /// </summary>
        public List<NTC_VersioneEnum> NTC_versioni
        {
            get
            {
                if (_ntc_versioni.Count <= 0)
                {
                    _ntc_versioni.Add(NTC_VersioneEnum.NTC2018);
                    _ntc_versioni.Add(NTC_VersioneEnum.CIRC2019);
                    _ntc_versioni.Add(NTC_VersioneEnum.NTC2008);

                }
                return _ntc_versioni;
            }
            set
            {
                Set(NTC_versioniPropertyName, ref _ntc_versioni, value, false);
                RaisePropertyChanged(NTC_versionePropertyName);
            }
        }



        /// <summary>
        /// Gets the NTC_versione property.
        /// </summary>
        public NTC_VersioneEnum NTC_versione
        {
            get
            {
                return _ntc_versione;
            }
            set
            {
                // NTC_versione's setter passes false to Set and then raises the change itself
                // before recalculating, because the version decides whether the 35-year floor
                // applies.
                Set(NTC_versionePropertyName, ref _ntc_versione, value, false);

                RaisePropertyChanged(NTC_versionePropertyName);
                InitializePga();
            }
        }

        /// <summary>
        /// Gets the Classi_uso property.
        /// </summary>
        public List<NTC_ClasseUsoEnum> Classi_uso
        {
            get
            {
                if (_classi_uso.Count <= 0)
                {

                    _classi_uso.Add(NTC_ClasseUsoEnum.I);
                    _classi_uso.Add(NTC_ClasseUsoEnum.II);
                    _classi_uso.Add(NTC_ClasseUsoEnum.III);
                    _classi_uso.Add(NTC_ClasseUsoEnum.IV);
                    _classi_uso.Add(NTC_ClasseUsoEnum.Custom);


                }
                return _classi_uso;
            }
            set
            {
                Set(Classi_usoPropertyName, ref _classi_uso, value, false);
                RaisePropertyChanged(Classe_usoPropertyName);
            }
        }



        /// <summary>
        /// Gets the Classe_uso property.
        /// </summary>
        public NTC_ClasseUsoEnum Classe_uso
        {
            get
            {
                return _classe_uso;
            }
            set
            {
                Set(Classe_usoPropertyName, ref _classe_uso, value, false);
                switch (_classe_uso)
                {
                    case NTC_ClasseUsoEnum.I:
                        _cu = 0.7;
                        break;
                    case NTC_ClasseUsoEnum.II:
                        _cu = 1;
                        break;
                    case NTC_ClasseUsoEnum.III:
                        _cu = 1.5;
                        break;
                    case NTC_ClasseUsoEnum.IV:
                        _cu = 2.0;
                        break;
                    case NTC_ClasseUsoEnum.Custom:
                        break;
                    default:
                        _cu = 1.0;
                        break;
                }
                RaisePropertyChanged(CuPropertyName);
                RaisePropertyChanged(Classe_usoPropertyName);
                InitializePga();
            }
        }

        /// <summary>
        /// Gets the Cu property.
        /// </summary>
        public double Cu
        {
            get
            {
                return _cu;
            }
            set
            {
                Set(CuPropertyName, ref _cu, value, true);
                InitializePga();
            }
        }


        /// <summary>
        /// Gets the search property.
        /// </summary>
        public string SearchRegion
        {
            get
            {
                return _searchRegion;
            }
            set
            {
                Set(SearchRegionPropertyName, ref _searchRegion, value, true);

                // The search text also raises ItalianTowns so the list is filtered again while
                // typing.
                RaisePropertyChanged(ItalianTownsPropertyName);
            }
        }


        /// <summary>
        /// Gets the PgaDataTO property.
        /// </summary>
        public PgaDataTO Pgadata
        {
            get
            {
                return _pgadata;
            }
                                     
            set
            {                    
                // Null and equal values are ignored here, so a result can only be cleared by
                // writing _pgadata directly, as InitializePga does.
                if (value != null && !value.Equals(_pgadata))
                {
                    Set(PgadataTOPropertyName, ref _pgadata, value, false);
                }
            }
        }

        /// <summary>
        /// avoid the hyper call of ExecuteCalcolaCommand
        /// </summary>
        public void InitializePga()
        {

            // The field is cleared directly because the Pgadata setter ignores null; going through
            // the setter would leave the old result in place.
            _pgadata = null;
            RaisePropertyChanged(PgadataTOPropertyName);// costringe il modello a buttare via _pgadata
            Amax = 0;
            // Every change to Vn, Cu, usage class, limit state, soil, topography or code version
            // recalculates at once, so the shown results always match the current inputs.
            ExecuteCalcolaCommand();
            RaisePropertyChanged(AmaxPropertyName);

        }

        private void PutBulletOncanvas(double _long,  double _lat)
        {
            // n putieber sulla canvas, richiede i puntatore di stato
            double radius = 6;
            // The canvas Width and Height are used, not the actual rendered size; if they are
            // unset (NaN) the product test below fails and nothing is drawn.
            double Height = _view.Cartina.Height;
            double Width = _view.Cartina.Width;
            // finestra
            double _lat_min = 35.4;
            double _lat_max = 47.8;
            double _long_min = 6.0;
            double _long_max = 20.2;





            if ((Width * Height) > 0)
            {
                // resetto la canvas togliendo logo ed eventuali cerchi precedenti
                _view.Cartina.Children.Clear();
                
                // creo l'ellisse
                Ellipse _cerchio = new Ellipse();

                //tengo il raggio costante nel caso in cui si ridimensiomi la finestra
                _cerchio.Width = 2 * radius;
                _cerchio.Height = 2 * radius;
                _cerchio.Stroke = new SolidColorBrush(Colors.Black);
                _cerchio.StrokeThickness = 2;
                _cerchio.Fill = new SolidColorBrush(Colors.WhiteSmoke);

                // baricetro
                double xmean = (_long - _long_min) * Width / (_long_max - _long_min);
                // Latitude is inverted because canvas y grows downward. Example: latitude 41.6 on
                // a 620-high canvas gives 620 - 6.2*620/12.4 = 310.
                double ymean = Height - (_lat - _lat_min) * Height / (_lat_max - _lat_min) ;// nel canvas l'asse della y è al contrario

                // Offsetting by the radius centres the 12-unit circle on the point rather than
                // placing its top-left corner there.
                Canvas.SetLeft(_cerchio, xmean - radius);
                Canvas.SetTop(_cerchio, ymean - radius);
                _view.Cartina.Children.Add(_cerchio);
            }
        }


        /// <summary>
        /// Gets the CalculateLatLongFromNECommand.
        /// </summary>
        public RelayCommand CalculateLatLongFromNECommand
        {
            get
            {
                return _calculateLatLongFromNECommand
                    ?? (_calculateLatLongFromNECommand = new RelayCommand(ExecuteCalculateLatLongFromNECommand));
            }
        }

        private void ExecuteCalculateLatLongFromNECommand()
        {

            GeographicPointTO pt = new GeographicPointTO();
            logger.Debug(nameof(ExecuteCalculateLatLongFromNECommand));

            pt.Latitude = Latitudine;
            pt.Longitude = Longitudine;
            pt.Placename = Posto;

            NorthEastView nev = new NorthEastView(pt);
            nev.ShowDialog();
            

            // pt is never null at this point, so the dialog's values are always copied back even
            // if the user cancelled it; what NorthEastView writes into pt decides the result.
            if (pt != null)
            {
                // Each coordinate setter redraws the marker, so the marker is placed twice, once
                // after the latitude and once after the longitude.
                Latitudine = pt.Latitude;
                Longitudine = pt.Longitude;
                Posto = pt.Placename;
                // update dei campi
                RaisePropertyChanged(LongitudinePropertyName);// da mixed mode a sess
                RaisePropertyChanged(LatitudinePropertyName);// da mixed mode a sess
                RaisePropertyChanged(PostoPropertyName);// da mixed mode a sess

                // The DMS strings are only refreshed here; typing Latitudine or Longitudine
                // directly leaves them unchanged.
                Longitudine_sess = (toSess(_longitudine) + " E");
                RaisePropertyChanged(Longitudine_sessPropertyName);
                Latitudine_sess = (toSess(_latitudine) + " N");

                RaisePropertyChanged(Latitudine_sessPropertyName);


                // non refresho la canvas la rifaccio da cerchiobaricentro

            }
        }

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

        private void ExecuteCancelCommand()
        {
            logger.Debug(nameof(ExecuteCancelCommand));

            // Cancel closes without touching _pret, so the project keeps its earlier values.
            _view.Close();
            _view = null;


        }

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



        private void ExecuteOkCommand()
        {
            logger.Debug(nameof(ExecuteOkCommand));



            string esito = "";
            //inizializzo con il default

            double vitaRef = Vn * Cu;
            if ((_ntc_versione == NTC_VersioneEnum.NTC2018) || (_ntc_versione == NTC_VersioneEnum.CIRC2019))
            {
                vitaRef = Math.Max(vitaRef, 35);
            }
            Pgadata  = ServiceLocator.SeismicDataService.CalculateData(Posto, Longitudine, Latitudine, vitaRef, Slu, Soiltype, TopoCate, ref esito);

            RaisePropertyChanged(PgadataTOPropertyName);

            // The results are copied field by field into the object passed to the constructor;
            // that object, not Pgadata, is what the caller keeps once the dialog closes. _pgadata
            // must be non-null here or this line throws.
            _pret.Pga = _pgadata.Pga;
            _pret.F0 = _pgadata.F0;
            _pret.Ss = _pgadata.Ss;
            _pret.St = _pgadata.St;
            _pret.Tcstar = _pgadata.Tcstar;
            _pret.Cc = _pgadata.Cc;
            _pret.Latitude = _pgadata.Latitude;
            _pret.Longitude = _pgadata.Longitude;
            _pret.LocationName = _pgadata.LocationName;
            _pret.LimitState = _pgadata.LimitState;
            _pret.Tr = _pgadata.Tr;


            // The view is closed and released before Esito and Amax are updated, so those final
            // values are never seen in this dialog.
            _view.Close();
            _view = null;


            Esito = esito;
            RaisePropertyChanged(EsitoPropertyName);
            // Amax is the product Pga * Ss * St rounded to 4 decimals. Example: Pga 0.15, Ss 1.5,
            // St 1.2 gives 0.27.
            Amax = Math.Round( _pret.Pga * _pret.Ss * _pret.St,4);
            RaisePropertyChanged(AmaxPropertyName);
        }

        /// <summary>
        /// Gets the CalcolaCommand.
        /// </summary>
    
        public RelayCommand CalcolaCommand
        {
            get
            {
                return _calcolaCommand
                    ?? (_calcolaCommand = new RelayCommand(ExecuteCalcolaCommand));
            }
        }
     
   
        public void ExecuteCalcolaCommand()
                   
        {
            logger.Debug(nameof(ExecuteCalcolaCommand));



            string esito = "";

            double vitaRef = Vn * Cu;
            if ((_ntc_versione == NTC_VersioneEnum.NTC2018) || (_ntc_versione == NTC_VersioneEnum.CIRC2019))
            {
                // Under NTC2018 and CIRC2019 the reference life is floored at 35 years before the
                // hazard lookup; NTC2008 uses Vn * Cu as it is. Example: Vn 50 with class I (Cu
                // 0.7) gives 35 either way, while Vn 10 with Cu 1 gives 10 under NTC2008 and 35
                // under the other two.
                vitaRef = Math.Max(vitaRef, 35);
            }
            // The backing field is written directly so the VitaRef setter's lower bound of 2 is
            // bypassed and the clamped value is always shown.
            _vitaRef = vitaRef;
            RaisePropertyChanged(VitaRefPropertyName);
            Pgadata = ServiceLocator.SeismicDataService.CalculateData(Posto, Longitudine, Latitudine, vitaRef, Slu, Soiltype, TopoCate, ref esito);
           

                    

       
            RaisePropertyChanged(PgadataTOPropertyName);

            Esito = esito;
            RaisePropertyChanged(EsitoPropertyName);
            // Same Amax rule as on OK; this throws if CalculateData returned null, because the
            // Pgadata setter ignores null and _pgadata was cleared beforehand by InitializePga.
            Amax = Math.Round(_pgadata.Pga * _pgadata.Ss * _pgadata.St, 4);
            RaisePropertyChanged(AmaxPropertyName);
        }
        static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NTCSeismicdataViewModel));


    }
}
