using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// The ViewModel class of AnalysisTopLineSlopeSurchargePropertyView
    /// </summary>
    public class AnalysisTopLineSlopeSurchargePropertyViewModel : MvvmlightCompatViewModel
    {
        #region Private Static Field

        /// <summary>The logger of the class. </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnalysisTopLineSlopeSurchargePropertyViewModel));

        #endregion
        /// <summary>
        /// Costruttore
        /// </summary>
        public AnalysisTopLineSlopeSurchargePropertyViewModel()
        {
            System.Console.WriteLine("******************* CONSTR AnalysisTopLineSlopeSurchargePropertyViewModel()");
        }

        /// <summary>
        /// Distruttore
        /// </summary>
        ~AnalysisTopLineSlopeSurchargePropertyViewModel()
        {
            System.Console.WriteLine("******************* DESTR AnalysisTopLineSlopeSurchargePropertyViewModel()");
        }

        #region Define Observable property DesignSection

        /// <summary>
        /// The <see cref="DesignSection" /> definition of the <see cref="DesignSection" /> property.
        /// </summary>
        public const string DesignSectionPropertyName = "DesignSection";

        private DesignSection _designSection = null;

        /// <summary>
        /// Callback for the <see cref="DesignSection" /> value change of the <see cref="DesignSection" /> property
        /// </summary>
        public DesignSection DesignSection
        {
            get => _designSection;
            set
            {
                _designSection = value;
                RaisePropertyChanged(DesignSectionPropertyName);
            }
        }
        #endregion

        #region Define Observable property Stage

        /// <summary>
        /// The <see cref="Stage" /> definition of the <see cref="Stage" /> property.
        /// </summary>
        public const string StagePropertyName = "Stage";

        private Stage _stage = null;

        /// <summary>
        /// Callback for the <see cref="Stage" /> value change of the <see cref="Stage" /> property
        /// </summary>
        public Stage Stage
        {
            get => _stage;
            set
            {
                _stage = value;
                RaisePropertyChanged(StagePropertyName);
            }
        }
        #endregion

        #region Define Observable property SlopeSurchargeStrip

        /// <summary>
        /// The <see cref="SlopeSurchargeStrip" /> definition of the <see cref="SlopeSurchargeStrip" /> property.
        /// </summary>
        public const string SlopeSurchargeStripPropertyName = "SlopeSurchargeStrip";

        private SlopeSurchargeContributionStrip _slopeSurchargeStrip = null;

        /// <summary>
        /// Callback for the <see cref="SlopeSurchargeStrip" /> value change of the <see cref="SlopeSurchargeStrip" /> property
        /// </summary>
        public SlopeSurchargeContributionStrip SlopeSurchargeStrip
        {
            get
            {
                return _slopeSurchargeStrip;
            }

            set
            {
                // The strip is not broadcast through the messenger; only PropertyChanged is
                // raised.
                Set(SlopeSurchargeStripPropertyName, ref _slopeSurchargeStrip, value, false);
            }
        }
        #endregion

        #region Variabili interfaccia grafica

        /// <summary>
        /// View del Transfer Object
        /// </summary>
        private UI.View.AnalysisTopLineSlopeSurchargePropertyView _view;
        public UI.View.AnalysisTopLineSlopeSurchargePropertyView View
        {
            set
            {
                _view = value;
                // Unit labels are added only when a view is set; a null assignment just clears the
                // reference.
                if (_view != null)
                {
                    PhysicalLength fLength = new PhysicalLength();
                    PhysicalPressure fPressure = new PhysicalPressure();

                    // Labels are appended to the existing headers, so assigning the same view
                    // twice would repeat the unit text, e.g. "Start X (m) (m)".
                    _view.StartXCol.Header += " (" + fLength.UomLabelOfCurrentUomSystem + ")";
                    _view.EndXCol.Header += " (" + fLength.UomLabelOfCurrentUomSystem + ")";
                    _view.QuoteCol.Header += " (" + fLength.UomLabelOfCurrentUomSystem + ")";
                    // Length and pressure labels follow the current unit system at the moment the
                    // view is set; later unit changes do not update them.
                    _view.PressureCol.Header += " (" + fPressure.UomLabelOfCurrentUomSystem + ")";

                }
            }
        }
        #endregion

        #region Command 

        #region OkCommand

        /// <summary>Variabile RelayCommand</summary>
        private RelayCommand _okCommand;
        /// <summary>Comando OkCommand 
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(
                    () =>
                    {
                        ExecuteOkCommand();
                    }));
            }
        }
        /// <summary>Esegue l'ok di AnalysisTopLineSlopeSurchargePropertyViewModel
        /// </summary>
        private void ExecuteOkCommand()
        {
            // OK only closes the window; this dialog applies no changes.
            logger.Debug("ExecuteOkCommand");
          
            _view.Close();
        }
        #endregion
        #endregion
        /// <summary>
        /// Metodo di init
        /// </summary>
        public void Init(SlopeSurchargeContributionStrip slopeStrip)
        {
            // With no current stage, Stage and DesignSection both end up null.
            Stage = ServiceLocator.ApplicationService.CurrentStage != null ? ServiceLocator.ApplicationService.CurrentStage : null;
            DesignSection = Stage != null ? Stage.Parent : null;

            // The strip is taken as given and is not copied.
            SlopeSurchargeStrip = slopeStrip;            
        }
    }
}
