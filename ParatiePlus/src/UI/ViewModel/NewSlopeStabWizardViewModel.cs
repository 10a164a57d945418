/*
 * Backs a dialog that builds a new slope-stability project from one of four templates: embankment,
 * simple embankment, levee or simple slope. The view is handed in through View. Init then loads
 * the soil catalog, fills the fixed list of live-load patterns and builds one SlopeStabWizardData
 * holding defaults for every template at once, converted into the current unit system. OK runs
 * create, which reads the selected tab to choose the template kind and passes the whole data
 * object to the main model service. Cancel only closes the dialog. View must be set before Init or
 * either command runs, since all three use it.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Environment = ParatiePlusModel.Model.Environment;


namespace ParatiePlus.UI.ViewModel
{
    public class NewSlopeStabWizardViewModel: MvvmlightCompatViewModel
    {
        /// <summary>
        /// Used for focusing a tab in Init, reading the tab control in create, and closing the
        /// dialog in both commands; it stays null until View is assigned.
        /// </summary>
        private NewSlopeStabWizardView _view;

        // dependency injection: giving a view to ViewModel
        public NewSlopeStabWizardView View
        {
            set
            {
                _view = value;

                update();
            }
        }


        public const string DefaultSoilPropertyName = "DefaultSoil";
        private Soil _DefaultSoil = null;
        public Soil DefaultSoil
        {
            get
            {
                return _DefaultSoil;
            }

            set
            {
                _DefaultSoil = value;
                RaisePropertyChanged(DefaultSoilPropertyName);
            }
        }

        // available soils
        public const string AvailableSoilsPropertyName = "AvailableSoils";
        private ObservableCollection<Soil> _AvailableSoils = null;
        public ObservableCollection<Soil> AvailableSoils
        {
            get
            {
                return _AvailableSoils;
            }

            set
            {
                _AvailableSoils = value;
                RaisePropertyChanged(AvailableSoilsPropertyName);
            }
        }

        public const string AvailableLiveLoadPatternsPropertyName = "AvailableLiveLoadPatterns";
        /// <summary>
        /// Filled by Init with exactly three entries: UNIFORM_20KPA, LM71 and UNKNOWN.
        /// </summary>
        private ObservableCollection<LiveLoadPatternDistributionOnTop> _AvailableLiveLoadPatterns =null;
        public ObservableCollection<LiveLoadPatternDistributionOnTop> AvailableLiveLoadPatterns
        {
            get
            {
                return _AvailableLiveLoadPatterns;
            }

            set
            {
                _AvailableLiveLoadPatterns = value;
                RaisePropertyChanged(AvailableLiveLoadPatternsPropertyName);
            }
        }

        public const string WzPropertyName = "Wz";
        SlopeStabWizardData _wz = null;
        public SlopeStabWizardData Wz
        {
            get
            {
                return _wz;
            }

            set
            {
                // Init writes _wz directly, so it skips this setter and raises the change
                // notification itself.
                Set(WzPropertyName, ref _wz, value, true);
                update();
            }
        }

        private RelayCommand _OkCommand;


        public RelayCommand OkCommand
        {
            get
            {
                // The command is created on the first read and the same instance is returned
                // afterwards.
                return _OkCommand
                        ?? (_OkCommand = new RelayCommand(
                                              ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            // create runs before Close, so an exception thrown while building the project leaves
            // the dialog open.
            create();

            _view.Close();
        }

        RelayCommand _cancelCommand = null;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                        ?? (_cancelCommand = new RelayCommand(
                                              ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
        }

        private static readonly log4net.ILog logger =
             log4net.LogManager.GetLogger(typeof(NewSlopeStabWizardViewModel));

        // --- methods
        public NewSlopeStabWizardViewModel()
        {

        }


        /// <summary>
        /// Requires View to be set already, because the last step focuses a tab on _view.
        /// </summary>
        public void Init() {

            // available soils
            List<Soil> l = ServiceLocator.MainModelService.ReadSoilListfromFile(ServiceLocator.ApplicationService.SoilCatalogFilePath);
            // The default soils chosen further down are taken from this same list l; if the
            // catalog is empty, no soils are assigned.
            AvailableSoils = new ObservableCollection<Soil>(l.ToArray());

            RaisePropertyChanged("AvailableLegendPos");


            var lis = new List<LiveLoadPatternDistributionOnTop>();
            lis.Add(LiveLoadPatternDistributionOnTop.UNIFORM_20KPA);
            lis.Add(LiveLoadPatternDistributionOnTop.LM71);
            lis.Add(LiveLoadPatternDistributionOnTop.UNKNOWN);
            AvailableLiveLoadPatterns = new ObservableCollection<LiveLoadPatternDistributionOnTop>(lis.ToArray());
            RaisePropertyChanged(AvailableLiveLoadPatternsPropertyName);

            // A fresh data object replaces any earlier one; bindings are only told about it at the
            // end of Init.
            _wz = new SlopeStabWizardData();


            // embankment

            _wz.Xmin_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-50), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            // Each default is written as a number in the M_KN_S_K system and converted to
            // Environment.CurrentUomSystem; only the converted Value is kept, to build a new
            // quantity of the same kind.
            _wz.Xmax_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(50), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Xwall_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Ztop_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zwt_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-10), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zbase_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-50), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.H1_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(6), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.B1_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(9), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.H2_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.B2_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(3), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.B3_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            // The surcharge is the one pressure here; it goes through the same conversion as the
            // lengths, with 10 as its M_KN_S_K value.
            _wz.Q_Embk = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(10), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Qdistance_Embk = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);


            // Levee defaults for position, base depth, the two water levels and the side and plane
            // widths; the four stacked widths B1 to B4 are derived below.
            _wz.Xwall_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zplane_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zbase_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-50), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zwtriver_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(5), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zwtplane_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Hside_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Bside_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(3), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Briver_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(8), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Bplane_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(30), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);



            // h1 and h2 are the two levee heights and db is the innermost width; n1 turns each
            // height into a horizontal run.
            double h1 = 2;
            double h2 = 5;
            double n1 = 1.5; // n is o/v
            

            double db = 4;
            double largh = 1.5;// larghezza della banca
            _wz.H1_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(h1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.H2_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(h2), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            // The widths are cumulative: each one is the width below it plus equal amounts added
            // on both sides.
            double x = db;
           
            _wz.B4_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(x), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            // Adds h2*n1 twice, once on each side: 4 + 2*(5*1.5) = 19 for B3.
            x = x + 2*(h2*n1);
            _wz.B3_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(x), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            // Adds the berm width largh on both sides: 19 + 2*1.5 = 22 for B2.
            x = x + 2 * largh; // larghezza banca
            _wz.B2_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(x), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            // Adds h1*n1 on both sides: 22 + 2*2*1.5 = 28 for B1, so B1 ≥ B2 ≥ B3 ≥ B4 whenever
            // all inputs are non-negative.
            x = x + 2*h1*n1;
            _wz.B1_Levee = new PhysicalLength(UomSystem.Convert(new PhysicalLength(x), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);


        
            // slope

            _wz.Xwall_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            // Slope defaults: three levels (left 10, mid 0, right -3) with widths 20, 4.5 and 20,
            // and water at -1 on both sides.
            _wz.Zbase_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-50), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zwtleft_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zwtright_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            _wz.Zleft_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(10), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.B1_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(20), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            // N1 to N3 are set directly as 10, without the unit conversion used for the lengths.
            _wz.N1_Slope = new PhysicalPure(10); 
          
            _wz.Zmid_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.B2_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(4.5), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.N2_Slope = new PhysicalPure(10); 
            
            _wz.Zright_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-3), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.B3_Slope = new PhysicalLength(UomSystem.Convert(new PhysicalLength(20), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.N3_Slope = new PhysicalPure(10); 

            // the Soils may be here initialized only after having set AvailableSoils !

            if (l.Count > 0)
            {
               int first = 0;
               // last is index 1 when the catalog holds two or more soils; with a single soil it
               // falls back to 0, so every soil slot gets the same entry.
               int last = System.Math.Min(first + 1, l.Count - 1);
                // Upper or fill soils take entry last, while the bottom and natural ground soils
                // take entry first.
                _wz.TopSoil_Embk = l[last];
                _wz.BottomSoil_Embk = l[first];
                _wz.LeveeSoil_Levee = l[last];
                _wz.NaturalSoil_Levee = l[first];
                _wz.NaturalSoil_Slope = l[first];
                
            }

 
     
            // Needed because _wz was assigned through the field, so no change notification has
            // gone out for the new object.
            RaisePropertyChanged(WzPropertyName);
            // Opens the dialog with the embankment tab focused, whatever tab was focused before.
            _view.Tb_Embankment.Focus();
         
        }

        private void update()
        {
        }

        /// <summary>
        /// Sets the template kind from the selected tab, then builds the project from the full data
        /// object; values for the other templates travel along unused by the choice.
        /// </summary>
        private void create()
        {
            foreach (TabItem ti in _view.TbMain.Items)
            {
                // Only the selected tab matters; the loop just finds it among the tab items.
                if (ti == _view.TbMain.SelectedItem)
                {
                    if (ti == _view.Tb_Embankment)
                    {
                        _wz.Wizard = SlopeStabWizardEnum.EMBANKMENT;
                        break;
                    }
                    else if (ti == _view.Tb_SimpleEmbankment)
                    {
                        _wz.Wizard = SlopeStabWizardEnum.SIMPLE_EMBANKMENT;
                        break;
                    }
                    else if (ti == _view.Tb_Levee)
                    {
                        _wz.Wizard = SlopeStabWizardEnum.LEVEE;
                        break;
                    }
                    else if (ti == _view.Tb_SimpleSlope)
                    {
                        _wz.Wizard = SlopeStabWizardEnum.SLOPE;
                        break;
                    }

                    // Stops the search once the selected tab is reached, even if it matches none
                    // of the four; Wizard then keeps whatever value it already had.
                    break;
                }
            }

            // Called in every case, including when no tab matched, with _wz carrying every
            // template's defaults or edits.
            ServiceLocator.MainModelService.CreateDefaultSlopeStabilityProject(_wz);
        }

    }
}
