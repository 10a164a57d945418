/*
 * Backs a window that lists safety verification results for tiebacks, steel walers, concrete
 * walers and trusses of the current design section, with localized column headers that carry unit
 * labels. Init builds the headers from the current unit system, loads the active design
 * assumptions and picks the ratio headers from the current assumption's limit state.
 * DesignAssumptionUpdate then reads the selected DesignAssumption, queries the verification, waler
 * and strut services, and pushes the four result lists through their setters. The waler and truss
 * setters gather entries that carry an error into one message box per element type. The View
 * property must be assigned before CloseCommand runs, because closing uses and then clears that
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using CommunityToolkit.Mvvm.Input;

using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

using ParatiePlus.UI.View;
using ParatiePlus.Util;

using VerificationModule.Output;
using VerificationModule.Service;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model whose bindable properties all go through the base class Set, passing a property
    /// name constant that must match the public property name for bindings to refresh.
    /// </summary>
    public class StructuralElementVerificationViewModel : MvvmlightCompatViewModel
    {
        #region Fields

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(StructuralElementVerificationViewModel));

        /// <summary>
        /// Window closed by CloseWindow. It is assigned only through the write-only View property
        /// and set to null after closing.
        /// </summary>
        private StructuralElementVerificationView _view;

        /// <summary>
        /// Each name constant below is handed to Set as the change-notification name of the
        /// property of the same name.
        /// </summary>
        private const string ResultTiebackListPropertyName = "TiebackVerificationList";
        private List<TiebackSafety> _tiebackVerificationList;

        private const string ResultWalerListPropertyName = "WalerVerificationList";
        private List<WalerSafety> _walerVerificationList;

        private const string ResultConcreteWalerListPropertyName = "ConcreteWalerVerificationList";
        private List<WalerSafety> _concreteWalerVerificationList;

        private const string ResultTrussListPropertyName = "TrussVerificationList";
        private List<TrussSafety> _trussVerificationList;

        private const string HeaderForGeotechnicalResistancePropertyName = "HeaderForGeotechnicalResistance";
        private string _headerForGeotechnicalResistance;

        private const string HeaderForStructuralResistancePropertyName = "HeaderForStructuralResistance";
        private string _headerForStructuralResistance;

        private const string HeaderForReactionPropertyName = "HeaderForReaction";
        private string _headerForReaction;

        private const string HeaderForWalerTrussReactionPropertyName = "HeaderForWalerTrussReaction";
        private string _headerForWalerTrussReaction;

        private const string HeaderForAxialPropertyName = "HeaderForAxial";
        private string _headerForAxial;

        private const string HeaderForSpacingPropertyName = "HeaderForSpacing";
        private string _headerForSpacing;

        private const string HeaderForStirrupsAreaPropertyName = "HeaderForStirrupsArea";
        private string _headerForStirrupsArea;

        private const string HeaderForCrackWidthPropertyName = "HeaderForCrackWidth";
        private string _headerForCrackWidth;

        private const string HeaderForLengthPropertyName = "HeaderForLength";
        private string _headerForLength;

        private const string DesignAssumptionPropertyName = "DesignAssumption";
        private DesignAssumption _designAssumption;

        private const string DesignAssumptionListPropertyName = "DesignAssumptionList";
        private List<DesignAssumption> _designAssumptionList;

        private const string HeaderForRatioMomentPropertyName = "HeaderForRatioMoment";
        private string _headerForRatioMoment;

        private const string HeaderForRatioShearPropertyName = "HeaderForRatioShear";
        private string _headerForRatioShear;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Backing field for CloseCommand, which creates it on first access.
        /// </summary>
        private RelayCommand _closeCommandCommand;

        #endregion

        #region Public Properties
        public StructuralElementVerificationViewModel()
        {
        }

        /// <summary>
        /// Fills the header properties and the design assumption selector. The header texts join a
        /// localized caption with the unit label of the current unit system, for example a caption
        /// plus a force label "kN" gives "&lt;caption&gt; (kN)".
        /// </summary>
        public void Init(
            string  resultName,
            List<TiebackSafety> tiebackVerificationList,
            List<WalerSafety> walerVerificationList,
            List<WalerSafety> concreteWalerVerificationList,
            List<TrussSafety> trussVerificationList)
        {
            // The length unit label is used for both the spacing and the length headers.
            string diameterLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH , ParatiePlusModel.Model.Environment.CurrentUomSystem);
            
            string forceLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE,ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string forcePerMeterLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            // Both labels start empty and are filled by reference by the utility call below.
            string areaLabel = string.Empty;
            string displacementLabel = string.Empty;

            VerificationModule.Utils.VerificationUtils.getStirrupsAreaCrackWidthLabel(ref areaLabel, ref displacementLabel);

            HeaderForGeotechnicalResistance = TiebackVerificationRes.TiebackGeotechnicalResistance + " (" + forceLabel + ")";
            HeaderForStructuralResistance = TiebackVerificationRes.TiebackStructuralResistance + " (" + forceLabel + ")";
            HeaderForReaction = TiebackVerificationRes.TiebackReaction + " (" + forceLabel + ")";
            _headerForWalerTrussReaction = StructuralElementVerificationRes.DLoad + " (" + forcePerMeterLabel + ")";

            HeaderForAxial = StructuralElementVerificationRes.Axial + " (" + forceLabel + ")";
            HeaderForSpacing = StructuralElementVerificationRes.Spacing + " (" + diameterLabel + ")";
            HeaderForLength = StructuralElementVerificationRes.Length + "(" + diameterLabel + ")";

            // The area label's "^2;" marker is swapped for a superscript, so a label such as
            // "cm^2;" is shown as "cm²".
            HeaderForStirrupsArea = StructuralElementVerificationRes.StirrupsArea + "(" + areaLabel.Replace("^2;", "²") + ")";
            HeaderForCrackWidth = StructuralElementVerificationRes.CrackWidth + "(" + displacementLabel + ")";

            // The design section is the parent of the current stage. Only its assumptions with
            // IsActive true are offered for selection.
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            DesignAssumptionList = designSection.DesignAssumptionList.Where(o => o.IsActive == true).ToList();
            DesignAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // The three service limit states show concrete and steel ratio headers, and every
            // other limit state shows moment and shear ratio headers. DesignAssumptionUpdate
            // repeats this choice, so the two places must be changed together.
            if (DesignAssumption.LimitState ==
                LimitStateEnum.SERVICE ||
                DesignAssumption.LimitState ==
                LimitStateEnum.SERVICE_FREQUENT ||
                DesignAssumption.LimitState ==
                LimitStateEnum.SERVICE_PERMANENT
                )
            {
                HeaderForRatioMoment = StructuralElementVerificationRes.ConcreteRatio;
                HeaderForRatioShear = StructuralElementVerificationRes.SteelRatio;
            }
            else
            {
                HeaderForRatioMoment = StructuralElementVerificationRes.RatioMoment;
                HeaderForRatioShear = StructuralElementVerificationRes.RatioShear;
            }
        }
        #endregion

        /// <summary>
        /// Write-only. The view is handed in here so the close command can close it.
        /// </summary>
        public StructuralElementVerificationView View
        {
            set
            {
                _view = value;
            }
        }

        /// <summary>
        /// Stores the tieback list exactly as given, with no error screening.
        /// </summary>
        public List<TiebackSafety> TiebackVerificationList
        {
            get
            {
                return _tiebackVerificationList;
            }
            set
            {              
                Set(ResultTiebackListPropertyName, ref _tiebackVerificationList, value);
            }
        }

        /// <summary>
        /// For each entry, a non-zero ErrorNumber or a non-empty ErrorDescription adds a line
        /// "stage: description" to one error text. Two failing stages give two lines. A null list
        /// throws in the loop.
        /// </summary>
        public List<WalerSafety> WalerVerificationList
        {
            get
            {
                return _walerVerificationList;
            }
            set
            {
                List<WalerSafety> list = new List<WalerSafety>();
                string error = string.Empty;
                foreach (WalerSafety walerSafety in value)
                {
                    if (walerSafety.ErrorNumber == 0f && string.IsNullOrEmpty(walerSafety.ErrorDescription))
                    {
                        list.Add(walerSafety);
                    }
                    else
                    {
                        string stageName = walerSafety.StageName;
                        string errorDescr = walerSafety.ErrorDescription;
                        error += stageName + ": " + errorDescr + System.Environment.NewLine;
                    }
                }
                // MessageBox.Show is modal, so the setter waits until the user dismisses the
                // message before storing the list.
                if (!string.IsNullOrEmpty(error))
                {
                    string header = StructuralElementVerificationRes.WalersHeader;
                    MessageBox.Show(error, header);
                }
                Set(ResultWalerListPropertyName, ref _walerVerificationList, value);
            }
        }

        /// <summary>
        /// Before screening, rounds CrackWidth and StirrupsArea to three decimals on the given
        /// objects themselves, so the caller's results change too. For example, 0.12349 becomes
        /// 0.123. Math.Round uses round-half-to-even by default.
        /// </summary>
        public List<WalerSafety> ConcreteWalerVerificationList
        {
            get
            {
                return _concreteWalerVerificationList;
            }
            set
            {
                List<WalerSafety> list = new List<WalerSafety>();
                string error = string.Empty;
                //applico un round di tre decimali all'apertura delle fessure e al calcolo dell'armatura
                for (int i = 0; i < value.Count; i++)
                {
                    value[i].CrackWidth = Math.Round(value[i].CrackWidth,3);
                    value[i].StirrupsArea = Math.Round(value[i].StirrupsArea, 3);
                }
                
                // Same error screening as the steel waler setter, with the concrete walers header
                // as the message title.
                foreach (WalerSafety walerSafety in value)
                {
                    if (walerSafety.ErrorNumber == 0f && string.IsNullOrEmpty(walerSafety.ErrorDescription))
                    {
                        list.Add(walerSafety);
                    }
                    else
                    {
                        string stageName = walerSafety.StageName;
                        string errorDescr = walerSafety.ErrorDescription;
                        error += stageName + ": " + errorDescr + System.Environment.NewLine;
                    }
                }
                if (!string.IsNullOrEmpty(error))
                {
                    string header = StructuralElementVerificationRes.ConcreteWalersHeader;
                    MessageBox.Show(error, header);
                }
                Set(ResultConcreteWalerListPropertyName, ref _concreteWalerVerificationList, value);
            }
        }

        /// <summary>
        /// Screens entries like the waler setters, but stores only the error-free entries. Failed
        /// stages therefore appear only in the message box and not in the truss list.
        /// </summary>
        public List<TrussSafety> TrussVerificationList
        {
            get
            {
                return _trussVerificationList;
            }
            set
            {
                List<TrussSafety> list = new List<TrussSafety>();
                string error = string.Empty;
                foreach (TrussSafety trussSafety in value)
                {
                       // An entry counts as valid only when both its error number is 0 and its
                       // description is null or empty.
                       if (trussSafety.ErrorNumber == 0f && string.IsNullOrEmpty(trussSafety.ErrorDescription))
                    {
                        list.Add(trussSafety);
                    }
                    else
                    {
                        string stageName = trussSafety.StageName;
                        string errorDescr = trussSafety.ErrorDescription;
                        error += stageName + ": " + errorDescr + System.Environment.NewLine;
                    }
                }
                if (!string.IsNullOrEmpty(error))
                {
                    string header = StructuralElementVerificationRes.TrussesHeader;
                    MessageBox.Show(error, header);
                }
                // The filtered list is stored, not the incoming one.
                Set(ResultTrussListPropertyName, ref _trussVerificationList, list);
            }
        }

        public string HeaderForGeotechnicalResistance
        {
            get
            {
                return _headerForGeotechnicalResistance;
            }
            set
            {
                Set(HeaderForGeotechnicalResistancePropertyName, ref _headerForGeotechnicalResistance, value);
            }
        }

        public string HeaderForStructuralResistance
        {
            get
            {
                return _headerForStructuralResistance;
            }
            set
            {
                Set(HeaderForStructuralResistancePropertyName, ref _headerForStructuralResistance, value);
            }
        }

        public string HeaderForReaction
        {
            get
            {
                return _headerForReaction;
            }
            set
            {
                Set(HeaderForReactionPropertyName, ref _headerForReaction, value);
            }
        }

        public string HeaderForWalerTrussReaction
        {
            get
            {
                return _headerForWalerTrussReaction;
            }
            set
            {
                Set(HeaderForWalerTrussReactionPropertyName, ref _headerForWalerTrussReaction, value);
            }
        }

        public string HeaderForAxial
        {
            get
            {
                return _headerForAxial;
            }
            set
            {
                Set(HeaderForAxialPropertyName, ref _headerForAxial, value);
            }
        }

        public string HeaderForSpacing
        {
            get
            {
                return _headerForSpacing;
            }
            set
            {
                Set(HeaderForSpacingPropertyName, ref _headerForSpacing, value);
            }
        }
        
        public string HeaderForStirrupsArea
        {
            get
            {
                return _headerForStirrupsArea;
            }
            set
            {
                Set(HeaderForStirrupsAreaPropertyName, ref _headerForStirrupsArea, value);
            }
        }

        public string HeaderForCrackWidth
        {
            get
            {
                return _headerForCrackWidth;
            }
            set
            {
                Set(HeaderForCrackWidthPropertyName, ref _headerForCrackWidth, value);
            }
        }

        public string HeaderForLength
        {
            get
            {
                return _headerForLength;
            }
            set
            {
                Set(HeaderForLengthPropertyName, ref _headerForLength, value);
            }
        }

        /// <summary>
        /// Selected design assumption. Init sets it from the application's current one, and
        /// DesignAssumptionUpdate reads it to query the results.
        /// </summary>
        public DesignAssumption DesignAssumption
        {
            get
            {
                return _designAssumption;
            }
            set
            {
                Set(DesignAssumptionPropertyName, ref _designAssumption, value);
            }
        }
        /// <summary>
        /// Holds only the active assumptions of the current stage's design section, as filtered in
        /// Init.
        /// </summary>
        public List<DesignAssumption> DesignAssumptionList
        {
            get
            {
                return _designAssumptionList;
            }
            set
            {
                Set(DesignAssumptionListPropertyName, ref _designAssumptionList, value);
            }
        }

        public string HeaderForRatioMoment
        {
            get
            {
                return _headerForRatioMoment;
            }
            set
            {
                Set(HeaderForRatioMomentPropertyName, ref _headerForRatioMoment, value);
            }
        }

        public string HeaderForRatioShear
        {
            get
            {
                return _headerForRatioShear;
            }
            set
            {
                Set(HeaderForRatioShearPropertyName, ref _headerForRatioShear, value);
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards. It runs CloseWindow.
        /// </summary>
        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommandCommand
                    ?? (_closeCommandCommand = new RelayCommand(ExecuteCloseCommand));
            }
        }

        private void ExecuteCloseCommand()
        {
            CloseWindow();
        }


        /// <summary>
        /// Reloads all four result lists for the selected DesignAssumption in the current stage's
        /// design section. Each list goes through its setter, so the waler and truss error messages
        /// may pop up during the call, one after another.
        /// </summary>
        public void DesignAssumptionUpdate()
        {
            DesignSection sec = ServiceLocator.ApplicationService.CurrentStage.Parent;

            TiebackSafetyResults tiebackResult =
                    ServiceLocator.VerificationService.GetTiebackSafetyResults(sec, DesignAssumption);
            // A missing tieback result becomes an empty list, so the tieback list is cleared
            // instead of keeping the previous assumption's rows.
            if (tiebackResult != null)
                TiebackVerificationList = tiebackResult.TiebackSafetyList;
            else
                TiebackVerificationList = new List<TiebackSafety>();

            // Steel waler results come back as a service object and are turned into a
            // WalerSafetyResults list by the waler service before display.
            SteelWorldResultService walerResultService =
                    ServiceLocator.VerificationService.GetWalerSafetyResults(sec, DesignAssumption);
            //restituisco una lista che può contenere più risultati delle varie fasi
            WalerSafetyResults walerResultList =
                   ServiceLocator.WalerService.ConvertWalerResultFromSteelWorldToList(
                   sec, DesignAssumption, walerResultService);
            WalerVerificationList = walerResultList.WalerSafetyList;
            // Raises the change notification for the waler list again after its setter has run.
            RaisePropertyChanged(ResultWalerListPropertyName);

            // Concrete waler results come from a separate call and go through their own
            // conversion, which feeds the rounding setter.
            CaverResultService concreteWalerResultService =
                    ServiceLocator.VerificationService.GetWalerCaverResults(sec, DesignAssumption);
            //restituisco una lista che può contenere più risultati delle varie fasi
            WalerSafetyResults concreteWalerResultList = 
                ServiceLocator.WalerService.ConvertWalerResultFromCaverToList(
                    sec, DesignAssumption, concreteWalerResultService);
            ConcreteWalerVerificationList = concreteWalerResultList.WalerSafetyList;
            RaisePropertyChanged(ResultConcreteWalerListPropertyName);

            // The headers are chosen again because the newly selected assumption may have a
            // different limit state from the one used in Init.
            if (DesignAssumption.LimitState ==
                LimitStateEnum.SERVICE ||
                DesignAssumption.LimitState ==
                LimitStateEnum.SERVICE_FREQUENT ||
                DesignAssumption.LimitState ==
                LimitStateEnum.SERVICE_PERMANENT
                )
            {
                HeaderForRatioMoment = StructuralElementVerificationRes.ConcreteRatio;
                HeaderForRatioShear = StructuralElementVerificationRes.SteelRatio;
            }
            else
            {
                HeaderForRatioMoment = StructuralElementVerificationRes.RatioMoment;
                HeaderForRatioShear = StructuralElementVerificationRes.RatioShear;
            }

            // Truss results use the same kind of service object as the steel walers but are
            // converted by the strut service.
            SteelWorldResultService trussResultService =
                    ServiceLocator.VerificationService.GetTrussSafetyResults(sec, DesignAssumption);
            TrussSafetyResults trussResultList =
                   ServiceLocator.StrutService.ConvertTrussResultFromSteelWorldToList(
                   sec, DesignAssumption, trussResultService);
            // Goes through the filtering setter, so only the error-free truss entries end up in
            // the list.
            TrussVerificationList = trussResultList.TrussSafetyList;
            RaisePropertyChanged(ResultTrussListPropertyName);
            
        }

        /// <summary>
        /// Closes and then destroys the window, and drops the reference. A second close before View
        /// is assigned again would dereference null.
        /// </summary>
        private void CloseWindow()
        {
            _view.Close();
            _view.Destroy();
            _view = null;
        }

    }
}
