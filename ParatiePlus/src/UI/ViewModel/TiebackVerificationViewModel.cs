/*
 * A view-model for the window that lists tieback safety results. Init builds three column headers
 * from localized text plus the length unit of the current unit system, stores the results, and
 * loads the active design assumptions of the current stage's design section, selecting the current
 * one. DesignAssumptionUpdate asks the verification service for results under the selected
 * assumption and replaces the list. The window reaches the view-model through the write-only View
 * property, which must be set before CloseCommand runs, because closing uses it, destroys it and
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using System.Windows.Input;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using IRelayCommand = System.Windows.Input.ICommand;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using VerificationModule.Output;
using System.Xml.Serialization;

namespace ParatiePlus.UI.ViewModel
{
    public class TiebackVerificationViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Given through the View setter; CloseWindow closes it, destroys it and sets it back to
        /// null.
        /// </summary>
        private ParatiePlus.UI.View.TiebackVerificationView _view;

        private static readonly ILog logger = LogManager.GetLogger(typeof(TiebackVerificationViewModel));

        public TiebackVerificationViewModel()
        {

        }

        /// <summary>
        /// Each header is the localized label followed by the unit in parentheses, so with a length
        /// label of m it ends in " (m)". The unit is looked up once here and does not follow later
        /// unit system changes.
        /// </summary>
        public void Init(string resultName, List<TiebackSafety> verificationList)
        {
            var lengthUnit = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            HeaderForGeotechnicalResistance = ParatiePlusLocalization.TiebackVerificationRes.TiebackGeotechnicalResistance + " (" + lengthUnit + ")";
            HeaderForStructuralResistance = ParatiePlusLocalization.TiebackVerificationRes.TiebackStructuralResistance + " (" + lengthUnit + ")";
            HeaderForReaction = ParatiePlusLocalization.TiebackVerificationRes.TiebackReaction + " (" + lengthUnit + ")";
            VerificationList = verificationList;

            // The design section is the parent of the application's current stage, and only
            // assumptions with IsActive == true are offered in the list.
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            DesignAssumptionList = designSection.DesignAssumptionList.Where(o => o.IsActive == true).ToList();

            // The initial selection is the application's current design assumption, taken as it is
            // and not checked against the filtered list.
            DesignAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
        }     

        #region public properties

        /// <summary>
        /// Write-only: this is the only way to hand the window to the view-model.
        /// </summary>
        public View.TiebackVerificationView View
        {
            set
            {
                _view = value;
            }
        }

        #endregion

        #region binding parameters

        /// <summary>
        /// The string has to equal the public property name "VerificationList" so that bindings
        /// receive the change notification.
        /// </summary>
        private const string ResultListPropertyName = "VerificationList";
        private List<TiebackSafety> _verificationList;

        public List<TiebackSafety> VerificationList
        {
            get
            {
                return _verificationList;
            }

            set
            {
                // The whole list reference is replaced; notification fires on a new list, not on
                // edits inside the existing one.
                Set<List<TiebackSafety>>(ResultListPropertyName, ref _verificationList, value);
            }
        }

        private const string HeaderForGeotechnicalResistancePropertyName = "HeaderForGeotechnicalResistance";
        private string _headerForGeotechnicalResistance;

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

        private const string HeaderForStructuralResistancePropertyName = "HeaderForStructuralResistance";
        private string _headerForStructuralResistance;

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

        private const string HeaderForReactionPropertyName = "HeaderForReaction";
        private string _headerForReaction;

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

        #endregion

        #region design assumptions

        private const string DesignAssumptionPropertyName = "DesignAssumption";
        private DesignAssumption _designAssumption;

        public DesignAssumption DesignAssumption
        {
            get
            {
                return _designAssumption;
            }

            set
            {
                Set<DesignAssumption>(DesignAssumptionPropertyName, ref _designAssumption, value);
            }
        }

        private const string DesignAssumptionListPropertyName = "DesignAssumptionList";
        private List<DesignAssumption> _designAssumptionList;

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

        #endregion

        #region commands handling

        private RelayCommand _closeCommandCommand;

        public RelayCommand CloseCommand
        {
            get
            {
                return _closeCommandCommand ?? (_closeCommandCommand = new RelayCommand(ExecuteCloseCommand));
            }
        }

        private void ExecuteCloseCommand()
        {
            CloseWindow();
        }

        #endregion

        #region binding events

        /// <summary>
        /// The design section is read again from the current stage, so results follow whatever
        /// stage is current when this runs. The selected DesignAssumption is passed to the
        /// verification service and its TiebackSafetyList replaces the shown results.
        /// </summary>
        public void DesignAssumptionUpdate()
        {
            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
            TiebackSafetyResults results = ServiceLocator.VerificationService.GetTiebackSafetyResults(designSection, DesignAssumption);

            VerificationList = results.TiebackSafetyList;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Close comes before Destroy, and the reference is then cleared so the view-model keeps no
        /// disposed window.
        /// </summary>
        private void CloseWindow()
        {
            _view.Close();
            _view.Destroy();
            _view = null;
        }

        #endregion       
    }
}
