/*
 * Backs the soil property window. Init loads the project's soils, or a single database record, as
 * SoilTO transfer objects and selects one. It also fills the color palette and reads the current
 * stage's design and analysis settings. Selecting a soil through SoilTO drives everything else: it
 * copies the soil's image and color into their own properties, rewrites an undefined behaviour as
 * sand/gravel, enables either the granular or the clay tab, calls ExecuteUpdateSummary and syncs
 * the drained and total-stress-path flags. The image and color setters write back into the
 * selected transfer object. The View must be assigned before Init, because Init and several
 * setters touch its controls.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Service.Engine;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;


namespace ParatiePlus.UI.ViewModel;

/// <summary>
/// Soil Property View's Model in MVVM architecture
/// </summary>
public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
{
    #region "Private Property"

    /// <summary>
    /// Soil of the current DB record
    /// </summary>
    private ParatiePlusModel.Model.ModelObject.Soil _dbRecordSoil;

    /// <summary>
    /// Current Project
    /// </summary>
    private Project _project;

    /// <summary>
    /// Collection of SoilTO instances for View
    /// </summary>
    private ObservableCollection<SoilTO?> _soilTOList = new();

    private double cNspt;
    private double cQc;

    /// <summary>
    /// Collection of Soil instances from ModelService
    /// </summary>
    private List<Soil> soilModelList;

    /// <summary>
    /// Stores Init's usedbywizards argument exactly as passed.
    /// </summary>
    private bool _usedbywizards;

    public const string DBrecordPropertyName = "DBrecord";

    /// <summary>
    /// True when the window edits one database record instead of the project's soil list. Init
    /// writes it directly and raises the change by hand. CanUserNavigate also reads it.
    /// </summary>
    private bool _dbrecord;


    public const string NotDBrecordPropertyName = "NotDBrecord";

    /// <summary>
    /// Init keeps this as the negation of _dbrecord. The DBrecord and NotDBrecord setters change
    /// each one on its own, so the pairing holds only for what Init writes.
    /// </summary>
    private bool _notDBrecord;

    /// <summary>
    /// Canvas for the relation list
    /// </summary>
    public Canvas RelationListCanvas;

    /// <summary>
    /// Current View
    /// </summary>
    private SoilPropertyView _view;

    /// <summary>
    /// List of Soil's TransferObject connected to ItemSource of DrowDownBox in current View
    /// </summary>
    public const string SoilTOListPropertyName = "SoilTOList";

    /// <summary>
    /// Current Selected SoilTO connected to Selected Item of DrowDownBox in current View
    /// </summary>
    public const string SoilTOPropertyName = "SoilTO";

    /// <summary>
    /// Current Selected SoilTO connected to Selected Item of DrowDownBox in current View
    /// </summary>
    private SoilTO _soilTO;

    /// <summary>
    /// Drain Behavior
    /// </summary>
    public const string IsSoilDrainedPropertyName = "IsSoilDrained";

    /// <summary>
    /// Private Variable for Drain Behaviour
    /// </summary>
    private bool _isSoilDrained = true;

    public const string IsClayAndTSPPropertyName = "IsClayAndTSP";

    /// <summary>
    /// Recomputed on every soil selection. It is true only for a CLAY soil while the current design
    /// section analyses the total stress path only.
    /// </summary>
    private bool _isClayAndTSP;

    public const string UnitWeightGammaFirstPropertyName = "UnitWeightGammaFirst";

    /// <summary>
    /// Unit weight proposal for the first elevation contour
    /// </summary>
    private PhysicalUnitWeight _unitWeightGammaFirst;

    /// <summary>
    /// Soil Image connected to Image Selected in UpperLeft corner of current View.
    /// </summary>
    public const string SoilImageTOPropertyName = "SoilImageTO";

    /// <summary>
    /// Private Variable for Soil Image
    /// </summary>
    private SoilImageTO _soilImageTO;

    /// <summary>
    /// Color of Soil  connected to Combobox Color in lower left corner of current View.
    /// </summary>
    public const string SoilColorPropertyName = "SoilColor";


    /// <summary>
    /// Private Variable for Soil Color
    /// </summary>
    private Color _soilColor;

    /// <summary>
    /// List of Soil Color  connected to Combobox Color in lower left corner of current View.
    /// </summary>
    private ObservableCollection<ColorItem?> _availableColorsList = new();

    public const string AvailableColorsListPropertyName = "AvailableColorsList";

    /// <summary>
    /// Property name for Analysis Engine
    /// </summary>
    public const string AnalysisEnginePropertyName = "AnalysisEngine";

    /// <summary>
    /// Selected analysis engine
    /// </summary>
    private AnalysisEnginesEnum _analysisEngine;

    /// <summary>
    /// Property name for Analysis Summary
    /// </summary>
    public const string AnalysisSummaryPropertyName = "AnalysisSummary";

    /// <summary>
    /// Summary of Service
    /// </summary>
    private Dictionary<string, object?> _analysisSummary;

    public const string IsEnabledTabGranularPropertyName = "IsEnabledTabGranular";

    /// <summary>
    /// The granular and clay tabs are mutually exclusive. The SoilTO setter enables the clay tab
    /// for CLAY and the granular tab for every other behaviour.
    /// </summary>
    private bool _isEnabledTabGranular;

    public const string IsEnabledTabClayPropertyName = "IsEnabledTabClay";

    private bool _isEnabledTabClay;

    public const string IsEnabledAcceptValuePropertyName = "IsEnabledAcceptValue";

    private bool _isEnabledAcceptValue;

    /// <summary>
    /// Private Variable for DMT 
    /// classification
    /// </summary>
    private string _dMT_classification = "n.a.";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalPure _dMT_gammaratio = new(1);

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalPure _dMT_Rm = new(0);

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalPressure _dMT_M = new(0);

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalAngle _dMT_Phi = new(1);

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalPure _dMT_OCR = new(0);

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalPure _dMT_K0 = new(0);

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalPure _dMT_PSI = new(0);

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalPressure _dMT_Su = new(0);

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private PhysicalPressure _dMT_u0 = new(0);


    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _dMT_explain_gw = "Marchetti&Crapps (1981)";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _dMT_explain_u0 = "";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _dMT_explain_su = "";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _dMT_explain_phi = "";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _dMT_explain_m = "";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _dMT_explain_ocr = "";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _dMT_explain_k0 = "";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _dMT_explain_psi = "";

    /// <summary>
    /// Private Variable for DMT 
    /// </summary>
    private string _claySu_explain_formula = "";

    private double width_here = 600d;
    private double width_original = 600d;

    #endregion

    #region "Public Property"

    /// <summary>
    ///     precalculate e0min - e0max with typical values per grain size distribution
    /// </summary>
    private double typGravel_e0 = 0.35;
    /// <summary>
    /// The typical values rise as the grain gets finer: gravel 0.35, sand 0.5, silt 0.6, clay 0.9.
    /// </summary>
    private double typSand_e0 = 0.5;
    private double typSilt_e0 = 0.6;
    private double typClay_e0 = 0.9;

    /// <summary>
    /// Init replaces this with a new collection on each call, so bindings see a fresh list rather
    /// than a cleared one.
    /// </summary>
    public ObservableCollection<SoilTO?> SoilTOList
    {
        get { return _soilTOList; }
        set
        {
            Set(SoilTOListPropertyName, ref _soilTOList, value);
        }
    }


    public SoilTO? SoilTO
    {
        get { return _soilTO; }
        set
        {
            // A null selection, or one equal to the current soil by the SoilTO's own Equals, is
            // ignored. Reselecting the same soil therefore does not reset tabs, recolor or
            // recompute anything.
            if (value is not null && !value.Equals(_soilTO))
            {
                // Clears the Doix selection before the new soil is stored, so nothing stays
                // selected there from the previous soil. This needs the View to be assigned.
                _view.Doix.SelectedIndex = -1;
                Set(SoilTOPropertyName, ref _soilTO, value);
                if (_soilTO is not null && _soilTO.SoilImageTO is not null)
                {
                    // Assigning a fresh SoilImageTO runs that setter, which rebuilds the soil's
                    // own image object and reapplies its color. The next line then sets the color
                    // again from the transfer object.
                    SoilImageTO = new SoilImageTO(_soilTO.SoilImageTO.FileName!);
                    SoilColor = _soilTO.SoilImageTO.GraphicsColor;
                }

                // Undefined or other behaviour is rewritten on the transfer object itself as
                // SAND_GRAVEL. The check below then only has to tell CLAY from non-clay.
                if (_soilTO.Behaviour == SoilBehaviourEnum.UNDEFINED || _soilTO.Behaviour == SoilBehaviourEnum.OTHER)
                    _soilTO.Behaviour = SoilBehaviourEnum.SAND_GRAVEL;

                if (_soilTO.Behaviour == SoilBehaviourEnum.CLAY)
                {
                    IsEnabledTabGranular = false;
                    IsEnabledTabClay = true;
                }
                else
                {
                    IsEnabledTabGranular = true;
                    IsEnabledTabClay = false;
                }

                // Called after the behaviour has been rewritten and the tabs switched.
                ExecuteUpdateSummary();
                // This goes through the IsSoilDrained setter. A DRAINED soil with
                // total-stress-path-only settings shows the warning and leaves the flag unchanged.
                // Otherwise the setter writes the same ClayBehaviour back to the soil.
                IsSoilDrained = SoilTO.ClayBehaviour == SoilClayBehaviourEnum.DRAINED;
                // Reads the current design section from the model service, not
                // AnalysisPropertySettings. Only a CLAY soil can make it true.
                IsClayAndTSP = SoilTO.Behaviour == SoilBehaviourEnum.CLAY && ServiceLocator.MainModelService
                    .GetCurrentDesignSection().AnalysisProperty.TotalStressPathOnly;
            }
        }
    }

    /// <summary>
    /// Drained or Undrained behaviour
    /// </summary>
    public bool IsSoilDrained
    {
        get { return _isSoilDrained; }
        set
        {
            // prevent setting drained behaviour while total stress path only is active
            if (value &&
                AnalysisPropertySettings is not null &&
                AnalysisPropertySettings.TotalStressPathOnly == true)
            {
                // Shows a warning and returns without changing the flag or the soil. Setting false
                // (undrained) always passes this check.
                string caption = SoilPropertyRes.ClayBehavior_TSPWarningCaption;
                System.Windows.MessageBox.Show(SoilPropertyRes.Warning_ActiveTspDrained, caption,
                                MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Needs a selected SoilTO. The flag is mirrored into its ClayBehaviour, true as
            // DRAINED and false as UNDRAINED, even when the value did not change.
            Set(IsSoilDrainedPropertyName, ref _isSoilDrained, value);
            SoilTO.ClayBehaviour = value ? SoilClayBehaviourEnum.DRAINED : SoilClayBehaviourEnum.UNDRAINED;
        }
    }


    /// <summary>
    /// Active when Soil is of type Clay and only the total stress path is analysed
    /// </summary>
    public bool IsClayAndTSP
    {
        get
        {
            return _isClayAndTSP;
        }
        set
        {
            Set(IsClayAndTSPPropertyName, ref _isClayAndTSP, value);
        }
    }

    public PhysicalUnitWeight UnitWeightGammaFirst
    {
        get
        {
            return _unitWeightGammaFirst;
        }
        set
        {
            Set(UnitWeightGammaFirstPropertyName, ref _unitWeightGammaFirst, value);
        }
    }

    /// <summary>
    /// Image of the selected soil
    /// </summary>
    public SoilImageTO SoilImageTO
    {
        get { return _soilImageTO; }
        set
        {
            // If no soil is selected, or the selected soil has no image, only this property
            // changes.
            Set(SoilImageTOPropertyName, ref _soilImageTO, value);
            if (SoilTO is not null && SoilTO.SoilImageTO is not null)
            {
                // The old color is saved first because the soil's image object is replaced by one
                // built from the chosen file name. Assigning SoilColor then writes the color into
                // the new image and refreshes the list.
                Color tempColor = SoilTO.SoilImageTO.GraphicsColor;
                // The new value must not be null here, since its FileName is read.
                SoilTO.SoilImageTO = new SoilImageTO(_soilImageTO.FileName);
                SoilColor = tempColor;
            }
        }
    }

    public Color SoilColor
    {
        get { return _soilColor; }
        set
        {
            // The color is stored on the selected soil's image object, not only on this property.
            Set(SoilColorPropertyName, ref _soilColor, value);
            if (SoilTO is not null && SoilTO.SoilImageTO is not null)
            {
                SoilTO.SoilImageTO.GraphicsColor = _soilColor;
                // Items.Refresh redraws the view's soil list so the entry shows the new color at
                // once.
                _view.SoilList.Items.Refresh();
            }
        }
    }

    public ObservableCollection<ColorItem?> AvailableColorsList
    {
        get { return _availableColorsList; }
        set
        {
            Set(AvailableColorsListPropertyName, ref _availableColorsList, value);
        }
    }

    public AnalysisEnginesEnum AnalysisEngine
    {
        get { return _analysisEngine; }
        set
        {
            Set(AnalysisEnginePropertyName, ref _analysisEngine, value);
            // Changing the engine asks the analysis service for a new summary of the selected
            // soil. The whole dictionary is replaced, which raises AnalysisSummary's change.
            AnalysisSummary = ServiceLocator.AnalysisService.GetSummaryForSoil(SoilTO);
        }
    }


    public Dictionary<string, object?> AnalysisSummary
    {
        get { return _analysisSummary; }
        set
        {
            Set(AnalysisSummaryPropertyName, ref _analysisSummary, value);
        }
    }

    /// <summary>
    /// True when the list holds at least one soil, or in database-record mode, where the list stays
    /// empty and a single soil is edited. It is computed on each read, so no change is raised for
    /// it here.
    /// </summary>
    public bool CanUserNavigate => SoilTOList.Count >= 1 || _dbrecord;


    #region DMT




    public bool IsEnabledTabGranular
    {
        get { return _isEnabledTabGranular; }
        set
        {
            Set(IsEnabledTabGranularPropertyName, ref _isEnabledTabGranular, value);
        }
    }


    #endregion



    /// <summary>
    /// Names the DesignPropertySettings property, which Init assigns from the current stage's
    /// parent.
    /// </summary>
    public const string DesignPropertyPropertyName = "DesignPropertySettings";

    private DesignProperty _designPropertySettings;

    /// <summary>
    /// Change-notification names for the DMT results and their explanation texts.
    /// </summary>
    public const string DMT_classificationPropertyName = "DMT_classification";

    public const string DMT_gammaratioPropertyName = "DMT_gammaratio";

    public const string DMT_RmPropertyName = "DMT_Rm";

    public const string DMT_MPropertyName = "DMT_M";

    public const string DMT_PhiPropertyName = "DMT_Phi";

    public const string DMT_OCRPropertyName = "DMT_OCR";

    public const string DMT_K0PropertyName = "DMT_K0";

    public const string DMT_PSIPropertyName = "DMT_PSI";

    public const string DMT_SuPropertyName = "DMT_Su";
    public const string DMT_u0PropertyName = "DMT_u0";


    public const string DMT_explain_gwPropertyName = "DMT_explain_gw";

    public const string DMT_explain_u0PropertyName = "DMT_explain_u0";


    public const string DMT_explain_suPropertyName = "DMT_explain_su";


    public const string DMT_explain_phiPropertyName = "DMT_explain_phi";

    public const string DMT_explain_mPropertyName = "DMT_explain_m";


    public const string DMT_explain_ocrPropertyName = "DMT_explain_ocr";

    public const string DMT_explain_k0PropertyName = "DMT_explain_k0";


    public const string DMT_explain_psiPropertyName = "DMT_explain_psi";
    public const string ClaySu_explain_formulaPropertyName = "ClaySu_explain_formula";



    /// <summary>
    /// Names AnalysisPropertySettings, whose TotalStressPathOnly flag the IsSoilDrained setter
    /// checks.
    /// </summary>
    public const string AnalysisPropertyPropertyName = "AnalysisPropertySettings";

    /// <summary>
    /// While AnalysisPropertySettings is null, IsSoilDrained accepts drained behaviour without any
    /// check.
    /// </summary>
    private AnalysisProperty _analysisPropertySettings;

    #endregion

    /// <summary>
    /// Property name and list of the FLAC soil models to choose from
    /// </summary>
    private const string FlacModelPropertyName = "FlacModel" ;
    /// <summary>
    /// List of FLAC soil models to choose from. It starts empty.
    /// </summary>
    private List<FLACSoilModelEnum> _flacModel=new List<FLACSoilModelEnum>() ;

    private RelayCommand _okCommandCommand;
    private RelayCommand _applyCommandCommand;
    private RelayCommand _cancelCommandCommand;
    private RelayCommand _addSoilCommand;
    private RelayCommand _cloneSoilCommand;
    private RelayCommand _deleteSoilCommand;
    private RelayCommand _writeSoilsCommand;
    private RelayCommand _selectSoilsFromFileCommand;
    private RelayCommand _userDBCommand;
    private RelayCommand _purgeSoilsCommand;
    private RelayCommand _calculateCUCommand;
    private RelayCommand _calculateCCCommand;
    private RelayCommand _calculateDrCommand;
    private RelayCommand _calculatePICommand;
    private RelayCommand _CalculateWgts_voidratioCommand;
    private RelayCommand _CalculateVoidratio_VpVsCommand;
    private RelayCommand _CalculateAvgPermCommand;
    private RelayCommand _CalculateGranEvcCommand;
    private RelayCommand _CalculateGranEurCommand;
    private RelayCommand _CalculateSuClaysCommand;
    private RelayCommand _calculateOCRCommand;
    private RelayCommand _calculateFiFirstCommand;
    private RelayCommand _calculateFipeakCommand;
    private RelayCommand _nextVersionViewCommand;
    private RelayCommand _expandSoilPropertyViewCommand;
    private RelayCommand _reduceSoilPropertyViewCommand;
    private RelayCommand _calculateFicvClaysCommand;
    private RelayCommand _calculateNFirst60Command;
    private RelayCommand _calculateCNCommand;
    private RelayCommand _ficvSuggestCommand;
    private RelayCommand _calculateFipeakClaysCommand;
    private RelayCommand _choiceEmaxEminCommand;
    private RelayCommand _acceptValueCommand;
    private RelayCommand _updateSummary;
    private RelayCommand _designPropertyCommand;
    private RelayCommand _analysisPropertyCommand;
    private RelayCommand _calculateEurCommand;
    private RelayCommand _calculateK0NCCommand;
    private RelayCommand _calculateK0expCommand;
    private RelayCommand _calculateAlphaUpCommand;
    private RelayCommand _calculateAlphaDownCommand;
    private RelayCommand _calculatePhiPCommand;
    private RelayCommand _showKaKpEstimatorCommand;
    private RelayCommand _CalculatePlCommand;
    private RelayCommand _CalculatePl1Command;
    private RelayCommand _calculateAlphaQskinCommand;
    private RelayCommand _fillDoixGroupBoxCommand;
    private RelayCommand _dMTCalculatep0p1p2Command;
    private RelayCommand _calculateNkCommand;
    private RelayCommand _calculateqc_NCommand;
    private RelayCommand _proposeFlacPref;
    private RelayCommand _proposeFlacInitVoidRatio;
    private RelayCommand _proposeFlacCohesion;
    private RelayCommand _proposeFlacTension;
    private RelayCommand _proposeFlacFriction;
    private RelayCommand _proposeFlacDilation;
    private RelayCommand _proposeFlacEurref;
    private RelayCommand _proposeFlacE50ref;
    private RelayCommand _proposeFlacExpM;
    private RelayCommand _proposeFlacPoisson;
    private RelayCommand _proposeFlacYoung;

    /// <summary>
    /// Does no setup. The View must be assigned and Init called before the view model is used,
    /// since its setters touch view controls.
    /// </summary>
    public SoilPropertyViewModel()
    {


    }

    /// <summary>
    /// Loads the project, its soils and the palette, then selects a soil. If soil is given, it
    /// becomes the selection; otherwise the first project soil is selected. With isdbrecord true,
    /// soil alone is edited as a database record.
    /// </summary>
    public void Init(Soil soil, bool isdbrecord = false, bool usedbywizards = false)
    {
        _project = ServiceLocator.MainModelService.GetProject();
        soilModelList = ServiceLocator.MainModelService.GetSoils();
        SoilTOList = new ObservableCollection<SoilTO?>();
        SoilTO soilFromDB = null;
        _dbrecord = isdbrecord;
        _usedbywizards = usedbywizards;
        // The fields are written directly, bypassing the setters, so both changes are raised by
        // hand. Here NotDBrecord is always the negation of DBrecord.
        _notDBrecord = !_dbrecord;
        RaisePropertyChanged(NotDBrecordPropertyName);
        RaisePropertyChanged(DBrecordPropertyName);

        // Database-record mode edits one soil outside the list, and SoilTOList stays empty. A null
        // soil leaves nothing selected.
        if (isdbrecord)
        {
            if (soil is not null)
            {
                // The SoilTO setter runs before resetBehaviour, so its behaviour and tab checks
                // see the values as they were first converted.
                SoilTO = SoilTO.CreateTO(soil);
                resetBehaviour(SoilTO);
                _dbRecordSoil = soil;
                // The title is built from the record's Birthdate and SourceJob.
                _view.Title = "DB Record for soil written at :" + soil.Birthdate + " " + soil.SourceJob;
            }
        }
        else
        {
            if (soilModelList is not null)
            {
                // Every project soil is converted and reset before any selection is made. A soil
                // whose Id matches the argument is remembered; if Ids repeat, the last match wins.
                foreach (var item in soilModelList)
                {
                    var soilTO = SoilTO.CreateTO(item);
                    resetBehaviour(soilTO);
                    SoilTOList.Add(soilTO);
                    if (soil is not null && item.Id == soil.Id)
                    {
                        soilFromDB = soilTO;
                    }
                }

                // Falls back to the first soil when the argument is null or not found. For
                // example, with soils of Id 3 and 7 and an argument of Id 9, nothing matches, so
                // Id 3 is selected. An empty list selects nothing.
                if (soilFromDB is null && SoilTOList.Count > 0)
                {
                    SoilTO = SoilTOList[0];
                }
                else if (soilFromDB is not null)
                {
                    SoilTO = soilFromDB;
                }
            }
        }

        // A new collection holding a fixed palette of fifty named WPF colors is built on each
        // Init.
        AvailableColorsList = new ObservableCollection<ColorItem?>();
        AvailableColorsList.Add(new ColorItem(Colors.Black, "Black"));
        AvailableColorsList.Add(new ColorItem(Colors.DimGray, "Dim Gray"));
        AvailableColorsList.Add(new ColorItem(Colors.Gray, "Gray"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkGray, "Dark Gray"));
        AvailableColorsList.Add(new ColorItem(Colors.LightGray, "Light Gray"));
        AvailableColorsList.Add(new ColorItem(Colors.Gainsboro, "Gainsboro"));
        AvailableColorsList.Add(new ColorItem(Colors.WhiteSmoke, "WhiteSmoke"));
        AvailableColorsList.Add(new ColorItem(Colors.GhostWhite, "GhostWhite"));
        AvailableColorsList.Add(new ColorItem(Colors.Ivory, "Ivory"));
        AvailableColorsList.Add(new ColorItem(Colors.White, "White"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkBlue, "Dark Blue"));
        AvailableColorsList.Add(new ColorItem(Colors.CadetBlue, "Cadet Blue"));
        AvailableColorsList.Add(new ColorItem(Colors.Blue, "Blue"));
        AvailableColorsList.Add(new ColorItem(Colors.CornflowerBlue, "Cornflower Blue"));
        AvailableColorsList.Add(new ColorItem(Colors.LightBlue, "Light Blue"));
        AvailableColorsList.Add(new ColorItem(Colors.Azure, "Azure"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkMagenta, "Dark Magenta"));
        AvailableColorsList.Add(new ColorItem(Colors.BlueViolet, "Blue Violet"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkOrchid, "Dark Orchid"));
        AvailableColorsList.Add(new ColorItem(Colors.Brown, "Brown"));
        AvailableColorsList.Add(new ColorItem(Colors.Sienna, "Sienna"));
        AvailableColorsList.Add(new ColorItem(Colors.Chocolate, "Chocolate"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkGoldenrod, "Dark Goldenrod"));
        AvailableColorsList.Add(new ColorItem(Colors.Peru, "Peru"));
        AvailableColorsList.Add(new ColorItem(Colors.BurlyWood, "Burly Wood"));
        AvailableColorsList.Add(new ColorItem(Colors.Tan, "Tan"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkKhaki, "Dark Khaki"));
        AvailableColorsList.Add(new ColorItem(Colors.Wheat, "Wheat"));
        AvailableColorsList.Add(new ColorItem(Colors.Khaki, "Khaki"));
        AvailableColorsList.Add(new ColorItem(Colors.Beige, "Beige"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkGreen, "Dark Green"));
        AvailableColorsList.Add(new ColorItem(Colors.ForestGreen, "Forest Green"));
        AvailableColorsList.Add(new ColorItem(Colors.Green, "Green"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkSeaGreen, "Dark Sea Green"));
        AvailableColorsList.Add(new ColorItem(Colors.LimeGreen, "Lime Green"));
        AvailableColorsList.Add(new ColorItem(Colors.LightGreen, "Light Green"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkRed, "DarkRed"));
        AvailableColorsList.Add(new ColorItem(Colors.Crimson, "Crimson"));
        AvailableColorsList.Add(new ColorItem(Colors.Red, "Red"));
        AvailableColorsList.Add(new ColorItem(Colors.OrangeRed, "Orange Red"));
        AvailableColorsList.Add(new ColorItem(Colors.Coral, "Coral"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkOrange, "Dark Orange"));
        AvailableColorsList.Add(new ColorItem(Colors.Orange, "Orange"));
        AvailableColorsList.Add(new ColorItem(Colors.Goldenrod, "Goldenrod"));
        AvailableColorsList.Add(new ColorItem(Colors.Gold, "Gold"));
        AvailableColorsList.Add(new ColorItem(Colors.Yellow, "Yellow"));
        AvailableColorsList.Add(new ColorItem(Colors.LightYellow, "Light Yellow"));
        AvailableColorsList.Add(new ColorItem(Colors.LightGoldenrodYellow, "Light Goldenrod Yellow"));
        AvailableColorsList.Add(new ColorItem(Colors.Cornsilk, "Cornsilk"));
        AvailableColorsList.Add(new ColorItem(Colors.DarkSalmon, "Dark Salmon"));

        UpdateColumnCanUserNavigate();
        // Without a current stage, the design and analysis settings keep whatever they held
        // before. These settings are read after the soil was selected. The drained check during
        // that selection therefore used the previous AnalysisPropertySettings.
        var cs = ServiceLocator.ApplicationService.CurrentStage;
        if (cs != null)
        {
            DesignPropertySettings = cs.Parent.DesignProperty;
            AnalysisPropertySettings = cs.Parent.AnalysisProperty;
        }

        // A new canvas is added to the view's main container on every call. RelationListCanvas
        // points to the latest one.
        RelationListCanvas = new Canvas();
        _view.MainContainer.Children.Add(RelationListCanvas);

    }

    public bool DBrecord
    {
        get { return _dbrecord; }
        set
        {
            // Setting DBrecord does not update NotDBrecord.
            Set(DBrecordPropertyName, ref _dbrecord, value);
        }
    }

    public bool NotDBrecord
    {
        get { return _notDBrecord; }
        set
        {
            Set(NotDBrecordPropertyName, ref _notDBrecord, value);
        }
    }

    /// <summary>
    /// Write-only. It must be set before Init, which uses Title and MainContainer. It must also be
    /// set before any selection, because the SoilTO and SoilColor setters use Doix and SoilList.
    /// </summary>
    public SoilPropertyView View
    {
        set { _view = value; }
    }
}
