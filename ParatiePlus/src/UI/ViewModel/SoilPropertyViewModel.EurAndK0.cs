/*
 * Turns soil-parameter estimates into the working values of the soil record held in SoilTO, and
 * opens helper dialogs and pick-lists for related settings. Accepting values copies each checked
 * Est_ estimate into its working property, unchecks that box, then makes the view's text boxes
 * re-read their bindings. The Eur and K0 estimate commands show a short list of relations on
 * RelationListCanvas and attach a SelectionChanged handler. That handler computes a value from the
 * chosen row index and the current soil values, clears the canvas and writes the result to SoilTO,
 * raising SoilTOPropertyName. The design and analysis property dialogs are modal and hand back a
 * callback that re-reads settings from the current stage's parent.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ParatiePlus.Service;
using ParatiePlus.Service.Engine;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using log4net;

namespace ParatiePlus.UI.ViewModel
{
    public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
    {
        #region bnd ExecuteAcceptValueCommand
        /// <summary>
        /// Each estimate is applied only when its check box is ticked (true, not null) and both the
        /// estimate object and its inner value exist. The box is then cleared, so a second accept
        /// does not copy the same estimate again.
        /// </summary>
        private void ExecuteAcceptValueCommand()
        {
            logger.Debug("ExecuteAcceptValueCommand");
            // Clay soils take the undrained set (phi cv, phi peak, Su); any other case takes only
            // the Mohr-Coulomb friction angle. The unit-weight, permeability and modulus blocks
            // below run for every behaviour.
            if (SoilTO != null && SoilTO.Behaviour == SoilBehaviourEnum.CLAY)
            {
                // udm
                if (_view.ChkFicvClays.IsChecked != null)
                    if (_view.ChkFicvClays.IsChecked == true && SoilTO.Est_FicvForClays != null)
                        if (SoilTO.Est_FicvForClays.Value != null)
                        {
                            // A new PhysicalAngle is built from the estimate's inner value rather
                            // than assigning the estimate object itself.
                            SoilTO.ResistanceClayFiCV = new PhysicalAngle(SoilTO.Est_FicvForClays.Value.Value);
                            _view.ChkFicvClays.IsChecked = false;
                        }

                if (_view.ChkFipeakClays.IsChecked != null)
                    if (_view.ChkFipeakClays.IsChecked == true && SoilTO.Est_FipeakForClays != null)
                        if (SoilTO.Est_FipeakForClays.Value != null)
                        {
                            SoilTO.ResistanceClayFiP = new PhysicalAngle(SoilTO.Est_FipeakForClays.Value.Value);
                            _view.ChkFipeakClays.IsChecked = false;
                       }

                if (_view.ChkSuClays.IsChecked != null)
                    if (_view.ChkSuClays.IsChecked == true && SoilTO.Est_Su != null)
                        if (SoilTO.Est_Su.Value != null)
                        {
                            SoilTO.ResistanceClaySu = new PhysicalPressure(SoilTO.Est_Su.Value.Value);
                            _view.ChkSuClays.IsChecked = false;
                        }
            }
            else
            {
                // cd
                if (_view.ChkFifirst.IsChecked != null)
                    if (_view.ChkFifirst.IsChecked == true && SoilTO.Est_Fifirst != null)
                        if (SoilTO.Est_Fifirst.Value != null)
                        {
                            SoilTO.ResistanceMohrCoulombFi = new PhysicalAngle(SoilTO.Est_Fifirst.Value.Value);
                            _view.ChkFifirst.IsChecked = false;
                        }
            }

            // cd & udm
            if (_view.ChkDryWgt.IsChecked != null)
                if (_view.ChkDryWgt.IsChecked == true && SoilTO.Est_GammaDry != null)
                    if (SoilTO.Est_GammaDry.Value != null)
                    {
                        SoilTO.UnitWeightGammaDry = new PhysicalUnitWeight(SoilTO.Est_GammaDry.Value.Value);
                        _view.ChkDryWgt.IsChecked = false;
                    }

            if (_view.ChkSatWgt.IsChecked != null)
                if (_view.ChkSatWgt.IsChecked == true && SoilTO.Est_GammaSat != null)
                    if (SoilTO.Est_GammaSat.Value != null)
                    {
                        SoilTO.UnitWeightGammaSat = new PhysicalUnitWeight(SoilTO.Est_GammaSat.Value.Value);
                        _view.ChkSatWgt.IsChecked = false;
                    }

            if (_view.ChkAvgPerm.IsChecked != null)
                if (_view.ChkAvgPerm.IsChecked == true && SoilTO.Est_AveragePermeabilityCoeff != null)
                    if (SoilTO.Est_AveragePermeabilityCoeff.Value != null)
                    {
                        // One average permeability estimate feeds both directions: Kx and Kz
                        // receive the same value, e.g. an estimate of 1e-7 sets both to 1e-7.
                        SoilTO.PermeabilityKx = new PhysicalPermeabilityCoefficient(SoilTO.Est_AveragePermeabilityCoeff.Value.Value);
                        SoilTO.PermeabilityKz = new PhysicalPermeabilityCoefficient(SoilTO.Est_AveragePermeabilityCoeff.Value.Value);
                        _view.ChkAvgPerm.IsChecked = false;
                    }

            if (_view.ChkEvc.IsChecked != null)
                if (_view.ChkEvc.IsChecked == true && SoilTO.Est_YoungModulusEvc != null)
                    if (SoilTO.Est_YoungModulusEvc.Value != null)
                    {
                        SoilTO.ElasticConstantEvc = new PhysicalPressure(SoilTO.Est_YoungModulusEvc.Value.Value);
                        _view.ChkEvc.IsChecked = false;
                    }

            if (_view.ChkEur.IsChecked != null)
                if (_view.ChkEur.IsChecked == true && SoilTO.Est_YoungModulusEur != null)
                    if (SoilTO.Est_YoungModulusEur.Value != null)
                    {
                        SoilTO.ElasticConstantEur = new PhysicalPressure(SoilTO.Est_YoungModulusEur.Value.Value);
                        _view.ChkEur.IsChecked = false;
                    }
            // All eleven text boxes are refreshed whether or not their value was accepted.
            // UpdateTarget makes each binding re-read SoilTO and show the value just written.
            _view.ResistanceClayFiPText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.ResistanceClayFicvText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.ResistanceClaySuText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.ResistanceClaySuGradientText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.ResistanceMohrColoumbFiText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.UnitWgtSatText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.UnitWgtDryText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.PermKxText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.PermKzText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.ElasticConstantEvcText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.ElasticConstantEurText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
        }
#endregion bnd ExecuteAcceptValueCommand

        /// <summary>
        /// Gets the UpdateSummary.
        /// </summary>
        public RelayCommand UpdateSummary
        {
            get
            {
                // Created on first read and then cached, so every binding to this property gets
                // the same RelayCommand instance.
                return _updateSummary
                       ?? (_updateSummary = new RelayCommand(ExecuteUpdateSummary));
            }
        }

        /// <summary>
        /// Method to execute after click on ButtonUpdateSummary.
        /// </summary>
        public void ExecuteUpdateSummary()
        {
            // Change notices for the summary and the engine are raised first, before the engine
            // value is read. The summary is then rebuilt for the selected engine.
            RaisePropertyChanged(AnalysisSummaryPropertyName);
            RaisePropertyChanged(AnalysisEnginePropertyName);
            if (SoilTO != null)
            {
                // Only PARATIE, SEEPAGE and SLOPE_STABILITY rebuild the summary; any other engine
                // value leaves AnalysisSummary as it was.
                switch (AnalysisEngine)
                {
                    case AnalysisEnginesEnum.PARATIE:
                        AnalysisSummary = GetSummaryForSoil(SoilTO);
                        break;

                    case AnalysisEnginesEnum.SEEPAGE:
                        AnalysisSummary = GetSeepageSummaryForSoil(SoilTO);
                        break;

                    case AnalysisEnginesEnum.SLOPE_STABILITY:
                        AnalysisSummary = GetSlopeStabilitySummaryForSoil(SoilTO);
                        break;
                }
            }
        }

        #region Design Properties
        /// <summary>
        /// Gets the DesignPropertyCommand.
        /// </summary>
        public RelayCommand DesignPropertyCommand
        {
            get
            {
                return _designPropertyCommand
                    ?? (_designPropertyCommand = new RelayCommand(ExecuteDesignPropertyCommand));
            }
        }

        /// <summary>
        /// Method to execute when DesignProperty buttons is pressed.
        /// </summary>
        public void ExecuteDesignPropertyCommand()
        {
            // The callback is registered before ShowDialog, because ShowDialog blocks until the
            // dialog closes. Destroy runs only after the dialog has returned.
            DesignPropertyView view = new DesignPropertyView();
            ((DesignPropertyViewModel)view.DataContext).SetCallBack(UpdateAfterDesignProperty);
            view.ShowDialog();
            view.Destroy();
        }

        /// <summary>
        /// Method that update DesignPropertySettings Property when necessary.
        /// </summary>
        public void UpdateAfterDesignProperty()
        {
            // With no current stage nothing is read and no change notice is raised, so the
            // settings keep their previous value.
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            if (currentStage != null)
            {
                // The settings are taken from the stage's parent, not from the stage itself. Only
                // then is DesignPropertyPropertyName raised, so listeners read the new object.
                _designPropertySettings = currentStage.Parent.DesignProperty;
                RaisePropertyChanged(DesignPropertyPropertyName);

            }
        }
        #endregion Design Properties

        #region Analysis Properties
        /// <summary>
        /// Gets the AnalysisPropertyCommand.
        /// </summary>
        public RelayCommand AnalysisPropertyCommand
        {
            get
            {
                return _analysisPropertyCommand
                    ?? (_analysisPropertyCommand = new RelayCommand(ExecuteAnalysisPropertyCommand));
            }
        }

        /// <summary>
        /// Method to execute when AnalysisProperty buttons is pressed.
        /// </summary>
        public void ExecuteAnalysisPropertyCommand()
        {
            // Same modal pattern as the design dialog: register the callback, block in ShowDialog,
            // then Destroy.
            AnalysisPropertyView view = new AnalysisPropertyView();
            ((AnalysisPropertyViewModel)view.DataContext).SetCallBack(UpdateAfterAnalysisProperty);
            view.ShowDialog();
            view.Destroy();
        }


        /// <summary>
        /// Method that update AnalysisPropertySettings Property when necessary.
        /// </summary>
        public void UpdateAfterAnalysisProperty()
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            if (currentStage != null)
            {
                // The field is replaced before AnalysisPropertyPropertyName is raised, so bound
                // views see the new settings.
                _analysisPropertySettings = currentStage.Parent.AnalysisProperty;
                RaisePropertyChanged(AnalysisPropertyPropertyName);
            }
        }
        #endregion Analysis Properties

        #region Soil parameters estimate

        #region bnd CalculateEurCommand
        /// <summary>
        /// Gets the CalculateEurCommand.
        /// </summary>
        public RelayCommand CalculateEurCommand
        {
            get
            {
                return _calculateEurCommand
                    ?? (_calculateEurCommand = new RelayCommand(ExecuteCalculateEurCommand));
            }
        }

        /// <summary>
        /// Builds a two-row pick-list. The row order fixes the index that
        /// EurCalculation_SelectionChanged maps to a factor: row 0 is factor 1.6, row 1 is factor
        /// 3. Each call creates a new list object and subscribes the handler to that list's own
        /// list box.
        /// </summary>
        private void ExecuteCalculateEurCommand()
        {
            logger.Debug("ExecuteCalculateEurCommand");
            ObservableCollection<SoilEstimateRelation2Row> rowItemSoures = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row(SoilPropertyRes.Eur1_6, null, string.Empty);
            rowItemSoures.Add(row);
            row = new SoilEstimateRelation2Row(SoilPropertyRes.Eur3, null, string.Empty);
            rowItemSoures.Add(row);

            // The list is tied to the view's CalculateEur element and drawn on RelationListCanvas,
            // which the selection handler later clears.
            RelationsListForSoilEstimate rel2Canvas = new RelationsListForSoilEstimate(_view.CalculateEur, RelationListCanvas, 235)
            {
                RelationsListItemsSource = rowItemSoures.ToList()
            };

            rel2Canvas.RelationsListBox.SelectionChanged += EurCalculation_SelectionChanged;
        }


        /// <summary>
        /// Eur is derived as Evc times a factor picked by row index, so a working Evc is a
        /// precondition.
        /// </summary>
        private void EurCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            DesignAssumption currentDa = ServiceLocator.ApplicationService.CurrentDesignAssumption;
            // A missing Evc, a missing inner value, or an Evc of zero each show a warning and
            // return before anything changes. The canvas is not cleared in that case, so the list
            // stays open for another try.
            if (SoilTO.ElasticConstantEvc != null)
                if (SoilTO.ElasticConstantEvc.Value != null)
                {
                    if (SoilTO.ElasticConstantEvc.Value.Value == 0)
                    {
                        MessageBox.Show(SoilPropertyRes.Warning_EvcNull, "Warning", MessageBoxButton.OK);
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(SoilPropertyRes.Warning_EvcUnspecified, "Warning", MessageBoxButton.OK);
                    return;
                }
            else
            {
                MessageBox.Show(SoilPropertyRes.Warning_EvcUnspecified, "Warning", MessageBoxButton.OK);
                return;
            }
            var selector = sender as Selector;
            double factor = 0;
            // Index 0 gives 1.6 and index 1 gives 3; any other index leaves the factor at 0, which
            // sets Eur to 0. Example: Evc 20000 gives Eur 32000 with row 0 and 60000 with row 1.
            switch (selector.SelectedIndex)
            {
                case 0:
                    factor = 1.6;
                    break;

                case 1:
                    factor = 3;
                    break;
            }

            double eurVal = _soilTO.ElasticConstantEvc.Value.Value*factor;
            // Removing every child closes the pick-list before the new value is stored and SoilTO
            // is announced as changed.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            SoilTO.ElasticConstantEur = new PhysicalPressure(eurVal);
            RaisePropertyChanged(SoilTOPropertyName);
        }
        #endregion bnd CalculateEurCommand

        #region bnd CalculateK0NCCommand
        /// <summary>
        /// Gets the CalculateK0NCCommand.
        /// </summary>
        public RelayCommand CalculateK0NCCommand
        {
            get
            {
                return _calculateK0NCCommand
                       ?? (_calculateK0NCCommand = new RelayCommand(ExecuteCalculateK0NCCommand));
            }
        }

        /// <summary>
        /// Offers two K0NC relations based on the friction angle: row 0 for sands and row 1 for
        /// clays. Their index order must match the switch in K0NCCalculation_SelectionChanged.
        /// </summary>
        private void ExecuteCalculateK0NCCommand()
        {
            logger.Debug("ExecuteCalculateK0NCCommand");
            ObservableCollection<SoilEstimateRelation2Row> rowItemSoures = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row(SoilPropertyRes.JakyK0_sands, null, string.Empty);
            rowItemSoures.Add(row);
            row = new SoilEstimateRelation2Row(SoilPropertyRes.JakyK0_clays, null,string.Empty);
            rowItemSoures.Add(row);

            RelationsListForSoilEstimate rel2Canvas = new RelationsListForSoilEstimate(_view.CalculateK0NC, RelationListCanvas, 235)
                                                      {
                                                          RelationsListItemsSource = rowItemSoures.ToList()
                                                      };

            rel2Canvas.RelationsListBox.SelectionChanged += K0NCCalculation_SelectionChanged;
        }


        /// <summary>
        /// The friction angle is chosen by soil behaviour: clays use ResistanceCLAYMohrCoulombFi,
        /// and other soils use ResistanceMohrCoulombFi. A missing angle, a missing inner value, or
        /// an angle of zero shows the missing-friction warning and returns with the list still
        /// shown.
        /// </summary>
        private void K0NCCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            double sf;
            if (SoilTO.Behaviour == SoilBehaviourEnum.CLAY)
            {
                if (SoilTO.ResistanceCLAYMohrCoulombFi != null)
                    if (SoilTO.ResistanceCLAYMohrCoulombFi.Value != null)
                    {
                        if (SoilTO.ResistanceCLAYMohrCoulombFi.Value.Value == 0)
                        {
                            MessageBox.Show(SoilPropertyRes.Warning_missing_friction, "Warning", MessageBoxButton.OK);
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show(SoilPropertyRes.Warning_missing_friction, "Warning", MessageBoxButton.OK);
                        return;
                    }
                else
                {
                    MessageBox.Show(SoilPropertyRes.Warning_missing_friction, "Warning", MessageBoxButton.OK);
                    return;
                }
                // ToRadiant supplies the radians that Math.Sin expects, and sf holds sin(phi) for
                // the formulas below.
                sf = Math.Sin(SoilTO.ResistanceCLAYMohrCoulombFi.ToRadiant());
            }
            else
            {
                if (SoilTO.ResistanceMohrCoulombFi != null)
                    if (SoilTO.ResistanceMohrCoulombFi.Value != null)
                    {
                        if (SoilTO.ResistanceMohrCoulombFi.Value.Value == 0)
                        {
                            MessageBox.Show(SoilPropertyRes.Warning_missing_friction, "Warning", MessageBoxButton.OK);
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show(SoilPropertyRes.Warning_missing_friction, "Warning", MessageBoxButton.OK);
                        return;
                    }
                else
                {
                    MessageBox.Show(SoilPropertyRes.Warning_missing_friction, "Warning", MessageBoxButton.OK);
                    return;
                }
                sf = Math.Sin(SoilTO.ResistanceMohrCoulombFi.ToRadiant());
            }

            Selector selector = sender as Selector;
            double k0Val = 0;
            // Row 0 gives K0NC = 1 - sin(phi); row 1 gives 0.95 - sin(phi). Example: phi 30
            // degrees gives sin 0.5, so 0.5 or 0.45. Phi 25 degrees gives sin 0.4226, so 0.577 or
            // 0.527 after rounding. Any other index stores 0.
            switch (selector.SelectedIndex)
            {
                case 0:
                    k0Val = 1 - sf;
                    break;

                case 1:
                    k0Val = 0.95 - sf;
                    break;
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            // The result is rounded to three decimals before it is wrapped as a dimensionless
            // PhysicalPure.
            SoilTO.InitialStressK0nc = new PhysicalPure(Math.Round(k0Val, 3));
            RaisePropertyChanged(SoilTOPropertyName);
        }
        #endregion bnd CalculateK0NCCommand

        #region bnd CalculateK0expCommand
        /// <summary>
        /// Gets the CalculateK0expCommand.
        /// </summary>
        public RelayCommand CalculateK0expCommand
        {
            get
            {
                return _calculateK0expCommand
                       ?? (_calculateK0expCommand = new RelayCommand(ExecuteCalculateK0expCommand));
            }
        }

        /// <summary>
        /// Offers a fixed default exponent (row 0) or one derived from the DMT estimates (row 1).
        /// Their index order must match the switch in K0expCalculation_SelectionChanged.
        /// </summary>
        private void ExecuteCalculateK0expCommand()
        {
            logger.Debug("ExecuteCalculateK0expCommand");
            ObservableCollection<SoilEstimateRelation2Row> rowItemSoures = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row(SoilPropertyRes.K0exp_default, null, string.Empty);
            rowItemSoures.Add(row);
            row = new SoilEstimateRelation2Row("Use DMT estimates", null, string.Empty);
            rowItemSoures.Add(row);

            RelationsListForSoilEstimate rel2Canvas = new RelationsListForSoilEstimate(_view.CalculateK0exp, RelationListCanvas, 235)
            {
                RelationsListItemsSource = rowItemSoures.ToList()
            };

            rel2Canvas.RelationsListBox.SelectionChanged += K0expCalculation_SelectionChanged;
        }


        /// <summary>
        /// k0Val starts at -1 as a "no result" marker. Only a positive value is written to
        /// InitialStressNocr, so every failed path leaves the stored value unchanged.
        /// </summary>
        private void K0expCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            double k0Val = -1;
            Selector selector = sender as Selector;
            switch (selector.SelectedIndex)
            {
                case 0:
                    // Row 0 always yields the fixed exponent 0.5.
                    k0Val = 0.5;
                    break;
                case 1:
                    // Each DMT and K0NC input must be present and positive, and OCR must not be 1,
                    // otherwise the logarithm or the division is undefined; every failure shows a
                    // warning and leaves k0Val at -1.
                    if (_dMT_OCR != null && _dMT_OCR.Value != null && _dMT_OCR.Value.Value > 0 && _dMT_OCR.Value.Value != 1)
                        {
                            if (_dMT_K0 != null && _dMT_K0.Value != null && _dMT_K0.Value.Value > 0)
                                {
                                    if (_soilTO.InitialStressK0nc != null && _soilTO.InitialStressK0nc.Value != null && _soilTO.InitialStressK0nc.Value.Value > 0)
                                    {
                                        // The ratio must exceed 1 so that its logarithm is
                                        // positive. Example: DMT K0 1.0, K0NC 0.5, OCR 4 gives
                                        // log10(2) / log10(4) = 0.5.
                                        double ratio = (_dMT_K0.Value.Value / _soilTO.InitialStressK0nc.Value.Value);
                                        if (ratio > 1)
                                        {
                                            // With an OCR between 0 and 1 the denominator is
                                            // negative, so the exponent is negative. It then fails
                                            // the k0Val > 0 test below and is dropped without a
                                            // warning.
                                            k0Val = Math.Log10(ratio) / Math.Log10(_dMT_OCR.Value.Value);
                                        }
                                        else
                                        {
                                            MessageBox.Show("DMT K0 < K0NC, not applicable", "Warning", MessageBoxButton.OK);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("Invalid K0NC", "Warning", MessageBoxButton.OK);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("Invalid DMT K0 estimate", "Warning", MessageBoxButton.OK);
                                }
                        }
                        else
                        {
                            MessageBox.Show("Invalid DMT OCR estimate", "Warning", MessageBoxButton.OK);
                        }
                    break;
            }

            // Unlike the Eur and K0NC handlers, this one clears the canvas on every path,
            // including after a warning, so the list closes either way.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            if (k0Val > 0)
            {
                // The exponent is rounded to two decimals, e.g. 0.5 stays 0.50 and 0.6309 becomes
                // 0.63.
                SoilTO.InitialStressNocr = new PhysicalPure(Math.Round(k0Val, 2));
                RaisePropertyChanged(SoilTOPropertyName);
            }
        }
        #endregion bnd CalculateK0expCommand

        #region bnd CalculateAlphaUpCommand
        /// <summary>
        /// Gets the CalculateAlphaUpCommand.
        /// </summary>
        public RelayCommand CalculateAlphaUpCommand
        {
            get
            {
                return _calculateAlphaUpCommand
                    ?? (_calculateAlphaUpCommand = new RelayCommand(ExecuteCalculateAlphaUpCommand));
            }
        }

        /// <summary>
        /// Builds a three-row pick-list whose labels carry the values: default 0, soft clays 1 and
        /// stiff clays 0.7. Its selection goes to AlphaUpCalculation_SelectionChanged.
        /// </summary>
        private void ExecuteCalculateAlphaUpCommand()
        {
            logger.Debug("ExecuteCalculateAlphaUpCommand");
            ObservableCollection<SoilEstimateRelation2Row> rowItemSoures = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row("default: 0", null, string.Empty);
            rowItemSoures.Add(row);
            row = new SoilEstimateRelation2Row("soft clays : 1", null, string.Empty);
            rowItemSoures.Add(row);
            row = new SoilEstimateRelation2Row("stiff clays : 0.7", null, string.Empty);
            rowItemSoures.Add(row);

            // Like the other estimate lists, it is tied to its own view element (CalculateAlphaUp)
            // and drawn on the shared RelationListCanvas.
            RelationsListForSoilEstimate rel2Canvas = new RelationsListForSoilEstimate(_view.CalculateAlphaUp, RelationListCanvas, 235)
            {
                RelationsListItemsSource = rowItemSoures.ToList()
            };

            rel2Canvas.RelationsListBox.SelectionChanged += AlphaUpCalculation_SelectionChanged;
        }

#endregion bnd CalculateAlphaUpCommand

        #endregion Soil parameters estimate
    }
}
