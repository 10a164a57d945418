/*
 * Loads a geosynthetics catalog when constructed and drives a dialog where the user picks a type,
 * then a manufacturer, then a product whose catalog Ltds becomes the Ltds property. Tallow is
 * derived from Ltds by dividing it by the three factors FSbio, FSche and FSdam and rounding to
 * three decimals, and it is recomputed whenever one of its inputs changes. The commands read the
 * current selections straight from controls on the assigned view (cbTypes, cbManufactures,
 * ModelsListView), so View must be set before any command runs. OK copies Tallow into
 * GeogridTO.Geogrid_Tensile_Capacity and closes the view; Cancel closes it without writing
 * anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel

{
    public class GeosyntheticsTadmViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Every command writes a Debug trace line through this logger when it runs.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(GeosyntheticsTadmViewModel));
        // Private Fields
        private TransferObject.GeosyntheticsData _catalog;
        /// <summary>
        /// Assigned through the write-only View property and read by most commands; OK and Cancel
        /// close it and then set it back to null.
        /// </summary>
        private View.GeosyntheticsTadmView _view;

        public const string _FSbioPropertyName = "FSbio";
        /// <summary>
        /// Reduction factors that divide Ltds. With the defaults 1.0, 1.0 and 1.07, an Ltds of 50
        /// gives a Tallow of 50 / 1 / 1 / 1.07 = 46.729 after rounding.
        /// </summary>
        private double _FSbio = 1.0;
        public const string _FSchePropertyName = "FSche";
        private double _FSche = 1.0;
        public const string _FSdamPropertyName = "FSdam";
        private double _FSdam = 1.07;
        public const string _LtdsPropertyName = "Ltds";
        /// <summary>
        /// Starts at zero, so a recompute before any product is chosen yields a Tallow of 0.
        /// </summary>
        private PhysicalForcePerUnit _Ltds = new PhysicalForcePerUnit(0.0);
        public const string _TallowPropertyName = "Tallow";
        /// <summary>
        /// Stays null until ExecuteSetTallowCommand first runs, and becomes null again whenever
        /// Ltds is null.
        /// </summary>
        private PhysicalForcePerUnit _Tallow;

        private const string Geo_TypePropertyName = "Geo_Type";
        /// <summary>
        /// Placeholder shown until a real type is chosen.
        /// </summary>
        private string _geo_Type = "select one type";

        private const string TypesPropertyName = "Types";
        private List<string> _types;

        private const string ManufacturesPropertyName = "Manufactures";
        private List<string> _manufactures;

        private const string ProductsPropertyName = "Products";
        private List<string> _products;

        /// <summary>
        /// This constant raises "CatalogLtds", which is a different name from _LtdsPropertyName
        /// ("Ltds") used for the Ltds property.
        /// </summary>
        private const string LtdsPropertyName = "CatalogLtds";
        private List<string> _catalogLtds;

        /// <summary>
        /// Row object added to ModelsListView. It pairs a product name with that product's Ltds,
        /// kept as catalog text, and ExecuteSetLTDSCommand parses that text back into a number.
        /// </summary>
        public class MyClass
        {
            public string Name { get; set; }
            public string Ltds { get; set; }

            public MyClass(string s0, string s1)
            {
                this.Name = s0;
                this.Ltds = s1;
            }
        }

        public const string GeogridTOPropertyName = "GeogridTOdata";
        /// <summary>
        /// Object that receives the tensile capacity on OK; it has to be assigned before OK runs.
        /// </summary>
        private GeogridTO _geogridTO;


        #region Ctor

        public GeosyntheticsTadmViewModel()
        {
            this.Init();
            Console.WriteLine("******************* CONSTR GeosyntheticsTadmViewModel()");
        }

        ~GeosyntheticsTadmViewModel()
        {
            Console.WriteLine("******************* DESTR GeosyntheticsTadmViewModel()");
            _geogridTO = null;
            _catalog = null;
        }

        /// <summary>
        /// Asks the service to read the data, fetches the catalog from the same service, and fills
        /// Types with the ToString form of each catalog type. The other three lists start empty and
        /// are filled later by the selection commands.
        /// </summary>
        private void Init()
        {
            #region Read data from DB
            ParatiePlus.Util.ServiceLocator.GeosyntheticsDataService.ReadGeosyntheticsData();
            this._catalog = ParatiePlus.Util.ServiceLocator.GeosyntheticsDataService.GetCatalog();
            #endregion

            if (this._catalog != null)
            {
                #region fill list of types
                this.Types = new List<string>();

                for (int i = 0; i < this._catalog.Types.Count; i++)
                {
                    this.Types.Add(this._catalog.Types[i].ToString());
                }
                #endregion

                this.Manufactures = new List<string>();
                this.Products = new List<string>();
                this.CatalogLtds = new List<string>();
            }
        }

        #endregion


        #region View properties.
        /// <summary>
        /// Write-only property. The code that opens the dialog must assign the view here so the
        /// commands can reach its controls.
        /// </summary>
        public GeosyntheticsTadmView View
        {
            set { this._view = value; }
        }
        #endregion

        #region Bindable properties


        public double FSbio
        {
            get
            {
                return this._FSbio;
            }
            set
            {
                // Zero and negative values are silently ignored, so the factor keeps its last
                // value and Tallow is never divided by zero or by a negative number.
                if (value > 0)
                {
                    this.Set<double>(_FSbioPropertyName, ref this._FSbio, value, false);
                    // Tallow is recomputed with the new factor and then announced, so the binding
                    // shows the new result.
                    this.ExecuteSetTallowCommand();
                    this.RaisePropertyChanged(_TallowPropertyName);
                }
            }
        }

        public double FSche
        {
            get
            {
                return this._FSche;
            }
            set
            {
                if (value > 0)
                {
                    this.Set<double>(_FSchePropertyName, ref this._FSche, value, false);
                    this.ExecuteSetTallowCommand();
                    this.RaisePropertyChanged(_TallowPropertyName);
                }
            }
        }

        public double FSdam
        {
            get
            {
                return this._FSdam;
            }
            set
            {
                if (value > 0)
                {
                    this.Set<double>(_FSdamPropertyName, ref this._FSdam, value, false);
                    this.ExecuteSetTallowCommand();
                    this.RaisePropertyChanged(_TallowPropertyName);
                }
            }
        }

        public PhysicalForcePerUnit Ltds
        {
            get
            {
                return this._Ltds;
            }
            set
            {
                // There is no range check here. A null Ltds is accepted and makes Tallow null
                // through the recompute that follows.
                this.Set<PhysicalForcePerUnit>(_LtdsPropertyName, ref this._Ltds, value, false);
                this.ExecuteSetTallowCommand();
                this.RaisePropertyChanged(_TallowPropertyName);
            }
        }

        public PhysicalForcePerUnit Tallow
        {
            get
            {
                return this._Tallow;
            }
            set
            {
                this.Set<PhysicalForcePerUnit>(_TallowPropertyName, ref this._Tallow, value, false);
            }
        }

        public string Geo_Type 
        {
            get
            {
                return this._geo_Type;
            }
            set
            {
                this.Set<string>(Geo_TypePropertyName, ref this._geo_Type, value, false);
            }

        }

        public List<string> Types
        {
            get
            {
                return this._types;
            }
            set
            {
                this.Set<List<string>>(TypesPropertyName, ref this._types, value, false);
            }
        }

        public List<string> Manufactures
        {
            get
            {
                return this._manufactures;
            }
            set
            {
                this.Set<List<string>>(ManufacturesPropertyName, ref this._manufactures, value, false);
            }
        }


        public List<string> Products
        {
            get
            {
                return this._products;
            }
            set
            {
                this.Set<List<string>>(ProductsPropertyName, ref this._products, value, false);
            }
        }

        public List<string> CatalogLtds
        {
            get
            {
                return this._catalogLtds;
            }
            set
            {
                this.Set<List<string>>(LtdsPropertyName, ref this._catalogLtds, value, false);
            }
        }

        public GeogridTO GeogridTO
        {
            get
            {
                return this._geogridTO;
            }
            set
            {
                // Null values and values equal to the current one are ignored, so once this
                // property is set it can be replaced but not cleared.
                if ((value != null) && (!value.Equals(this._geogridTO)))
                {
                    this.Set<GeogridTO>(GeogridTOPropertyName, ref this._geogridTO, value, false);

                }
            }
        }

        #endregion


        #region SetLTDSCommand
        private RelayCommand _setLTDSCommand;
        public RelayCommand SetLTDSCommand
        {
            get
            {
                if(this._setLTDSCommand == null)
                {
                    this._setLTDSCommand = new RelayCommand(this.ExecuteSetLTDSCommand);
                }
                return this._setLTDSCommand;
            }
        }
        /// <summary>
        /// Takes the selected MyClass row and parses its Ltds text with double.TryParse, which uses
        /// the current culture. Catalog values are treated as M_KN_S_K and converted in place to
        /// the current unit system when that system differs. Text that cannot be parsed sets Ltds
        /// to null. If no row is selected, nothing changes.
        /// </summary>
        public void ExecuteSetLTDSCommand()
        {
            logger.Debug("ExecuteSetLTDSCommand");
            MyClass _ml = _view.ModelsListView.SelectedItem as MyClass;
            if (_ml != null)
            {
                double _d;
                if (double.TryParse(_ml.Ltds, out _d))
                {
                    this.Ltds = new PhysicalForcePerUnit(_d);
                    if (ParatiePlusModel.Model.Environment.CurrentUomSystem != ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K)
                    {
                        UomChangeManager.ChangeUomOnProperty(this.Ltds,
                                                                ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K,
                                                                ParatiePlusModel.Model.Environment.CurrentUomSystem);
                    }
                }
                else
                {
                    this.Ltds = null;
                }

                // The Ltds setter already recomputed Tallow before the unit conversion ran, so
                // this call recomputes it again from the converted value.
                this.ExecuteSetTallowCommand();
            }
        }
        #endregion SetLTDSCommand

        #region setTallowCommand
        private RelayCommand _setTallowCommand;
        public RelayCommand SetTallowCommand
        {
            get
            {
                if (this._setTallowCommand == null)
                {
                    this._setTallowCommand = new RelayCommand(this.ExecuteSetTallowCommand);
                }
                return this._setTallowCommand;
            }
        }
        public void ExecuteSetTallowCommand()
        {
            logger.Debug("ExecuteSetTallowCommand");
            if (this.Ltds != null)
            {
                // Example: Ltds 60 with factors 1.1, 1.0 and 1.07 gives 60 / 1.1 / 1.0 / 1.07 =
                // 50.977 after rounding to three decimals.
                this.Tallow = new PhysicalForcePerUnit(Math.Round(this.Ltds / this._FSbio / this._FSche / this._FSdam, 3));
            }
            else
            {
                this.Tallow = null;
            }
        }
        #endregion setTallowCommand

        #region setManufactureCommand
        private RelayCommand _setManufactureCommand;
        public RelayCommand SetManufactureCommand
        {
            get
            {
                if (this._setManufactureCommand == null)
                {
                    this._setManufactureCommand = new RelayCommand(this.ExecuteSetManufactureCommand);
                }
                return this._setManufactureCommand;
            }
        }
        public void ExecuteSetManufactureCommand()
        {
            logger.Debug("ExecuteSetManufactureCommand");
            // If the type combo has no selection or an empty string, the manufacturer list is left
            // as it was.
            string _type = _view.cbTypes.SelectedItem as string;

            if ((_type != null) && (_type != string.Empty))
            {
                this.Manufactures = this._catalog.GetManufacturers(_type);
            }
        }
        #endregion setManufactureCommand

        #region setModelListCommand
        private RelayCommand _setModelListCommand;
        public RelayCommand SetModelListCommand
        {
            get
            {
                if (this._setModelListCommand == null)
                {
                    this._setModelListCommand = new RelayCommand(this.ExecuteSetModelListCommand);
                }
                return this._setModelListCommand;
            }
        }
        public void ExecuteSetModelListCommand()
        {
            logger.Debug("ExecuteSetModelListCommand");
            ItemCollection _items = _view.ModelsListView.Items;
            // The list view is cleared first, so it ends up empty when no manufacturer is
            // selected.
            _items.Clear();

            string _manufacturer = _view.cbManufactures.SelectedItem as string;
            if ((_manufacturer != null) && (_manufacturer != string.Empty))
            {
                this.Products = this._catalog.GetModels(_manufacturer);
                // GetLtds takes no manufacturer argument, and its entries are paired with Products
                // by index. CatalogLtds therefore needs at least as many entries as Products, or
                // the loop index runs past its end.
                this.CatalogLtds = this._catalog.GetLtds();
                for (int i = 0; i < this.Products.Count; i++)
                {
                    _items.Add(new MyClass(this.Products[i], this.CatalogLtds[i]));
                }
            }
        }
        #endregion setModelListCommand

        #region cancelCommand
        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                if (this._cancelCommand == null)
                {
                    this._cancelCommand = new RelayCommand(this.ExecuteCancelCommand);
                }
                return this._cancelCommand;
            }
        }
        /// <summary>
        /// Closes the dialog without touching GeogridTO, so the factor and strength choices are
        /// discarded.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            this._view.Close();
            this._view = null;
        }
        #endregion cancelCommand

        #region okCommand
        private RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                if (this._okCommand == null)
                {
                    this._okCommand = new RelayCommand(this.ExecuteOkCommand);
                }
                return this._okCommand;
            }
        }
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // The capacity is written only when a Tallow has been computed, so confirming with no
            // product chosen leaves GeogridTO unchanged.
            if (this._Tallow != null)
            {
                this.GeogridTO.Geogrid_Tensile_Capacity = new PhysicalForcePerUnit((double?)this._Tallow);
            }
            this._view.Close();
            this._view = null;
        }
        #endregion okCommand

    }
}
