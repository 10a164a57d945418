/*
 * Turns measured or estimated soil data into suggested stiffness and strength parameters (Evc,
 * Eur, Su, OCR, φ') for the soil being edited. Each Calculate…Command builds a list of candidate
 * relations, shows it as a popup anchored to a view button on RelationListCanvas, and subscribes a
 * SelectionChanged handler. The handler maps the picked row index to a formula, reads inputs from
 * SoilTO or from the _dMT_* fields, and writes the result back into SoilTO. It then refreshes the
 * affected text boxes and clears the canvas to close the popup. A missing input shows a warning
 * and leaves the target value as it was.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.Formula;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel {

    public partial class SoilPropertyViewModel : MvvmlightCompatViewModel {

        #region Commands
        #region Gran Evc Calcul
        private void GranEvcCalcul_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The sender is the ListBox of the popup, and the index is the position of the chosen
            // row; each branch below relies on that row order.
            int index_selected = (sender as ListBox).SelectedIndex;

            double GammaWater = ServiceLocator.MainModelService.GetGammaWater();
            double TolerancePorosity = UomSystem.Convert(new PhysicalPermeabilityCoefficient(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;

            // Each branch needs both a non-null wrapper and a non-null inner value; either gap
            // gives the same warning and keeps the previous Evc.
            if (index_selected == 0) { //E(vc) Calculated from Nspt
                if (SoilTO.Est_Nspt != null)
                {
                    if (SoilTO.Est_Nspt.Value.HasValue)
                    {
                        // The constant 1000 is given in the kN/m² system and converted to the
                        // active unit system, so the result follows the current units. Example:
                        // Nspt 10 gives 2.5 · 1000 · 10 = 25000 kN/m².
                        double pAtm = UomSystem.Convert(new PhysicalPressure(1000), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;

                        SoilTO.Est_YoungModulusEvc = new PhysicalPressure(2.5 * pAtm * SoilTO.Est_Nspt.Value.Value);
                    }
                    else
                        MessageBox.Show("Missing Nspt", "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show("Missing Nspt", "Warning", MessageBoxButton.OK);
            }
            else if (index_selected == 1) { //E(vc) Calculated from Tip Resistance qc
                if (SoilTO.Est_TipResistanceQc != null)
                {
                    if (SoilTO.Est_TipResistanceQc.Value.HasValue)
                    {
                        // The multiplier is applied to qc as stored, with no unit conversion, so
                        // Evc keeps qc's units. Example: qc 2000 gives Evc 14000.
                        double n = 7;
                        SoilTO.Est_YoungModulusEvc = new PhysicalPressure(n * SoilTO.Est_TipResistanceQc.Value.Value);
                    }
                    else
                        MessageBox.Show("Missing qc", "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show("Missing qc", "Warning", MessageBoxButton.OK);
            }
            else if (index_selected == 2) { //E(vc) Calculated from Vs
                if (SoilTO.Est_Vs != null)
                {
                    if (SoilTO.Est_Vs.Value.HasValue)
                    {
                        if (SoilTO.Est_GammaDry != null)
                        {
                            if (SoilTO.Est_GammaDry.Value.HasValue)
                            {
                                // g is converted into the active units so that γd / g gives a
                                // density consistent with Vs.
                                double g = UomSystem.Convert(new PhysicalAcceleration(9.81), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
                                double vs = SoilTO.Est_Vs.Value.Value;
                                double ydry = SoilTO.Est_GammaDry.Value.Value;

                                // Density times Vs squared is rounded to two decimals before the
                                // 0.8 factor, so the final Evc can carry more decimals. Example:
                                // γd 18, g 9.81, Vs 200 gives 73394.50, and Evc 58715.6.
                                double n = Math.Round((ydry / g) * vs * vs, 2);
                                SoilTO.Est_YoungModulusEvc = new PhysicalPressure(0.8 * n);
                            }
                            else
                                MessageBox.Show("Missing unit weight γd", "Warning", MessageBoxButton.OK);
                        }
                        else
                            MessageBox.Show("Missing unit weight γd", "Warning", MessageBoxButton.OK);
                    }
                    else
                        MessageBox.Show("Missing Vs", "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show("Missing Vs", "Warning", MessageBoxButton.OK);
            }
            else if (index_selected == 3) { //E(vc) Calculated from DMT's M
                // Reads M from the DMT fields of this view model instead of SoilTO, so a DMT value
                // must already have been computed.
                if (_dMT_M != null)
                {
                    if (_dMT_M.Value.HasValue)
                    {
                        double _M = _dMT_M.Value.Value;
                        // Example: M 30000 gives Evc 27000.
                        SoilTO.Est_YoungModulusEvc = new PhysicalPressure(Math.Round(0.9 * _M, 2));
                    }
                    else
                        MessageBox.Show("Missing M (DMT Tab)", "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show("Missing M (DMT Tab)", "Warning", MessageBoxButton.OK);
            }

            
            // Makes the estimate box and its summary box re-read SoilTO. This runs even after a
            // warning, in which case they just redisplay the unchanged value.
            _view.granEvcText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.sumEvcText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();

            // Removes every child of the canvas, which closes the relation popup once a choice has
            // been handled.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        #endregion
        #region Gran Eur Calcul
        /// <summary>
        /// Created on first access and cached in the backing field, so every binding gets the same
        /// command instance.
        /// </summary>
        public RelayCommand CalculateGranEurCommand {
            get {
                return _CalculateGranEurCommand
                    ?? (_CalculateGranEurCommand = new RelayCommand(ExecuteCalculateGranEurCommand));
            }
        }
        private void ExecuteCalculateGranEurCommand() {
            logger.Debug("ExecuteCalculateGranEurCommand");

            ObservableCollection<SoilEstimateRelation2Row> rows = new ObservableCollection<SoilEstimateRelation2Row>();

            // The only row, with no formula expression, maps to index 0 in
            // GranEurCalcul_SelectionChanged.
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row("1.6 Evc", null, "");
            rows.Add(row);

            List<SoilEstimateRelation2Row> relations = rows.ToList();

            // Anchors the popup to the Eur button and places it on the shared canvas, where it
            // stays until a selection clears the canvas.
            RelationsListForSoilEstimate relsTable = new RelationsListForSoilEstimate(
                _view.granEurButton,
                RelationListCanvas,
                235) {
                RelationsListItemsSource = relations
            };

            // Each execution creates a new list, so the handler is attached to that fresh ListBox
            // only.
            relsTable.RelationsListBox.SelectionChanged += new SelectionChangedEventHandler(GranEurCalcul_SelectionChanged);
        }

        private void GranEurCalcul_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            int index_selected = (sender as ListBox).SelectedIndex;

            double GammaWater = ServiceLocator.MainModelService.GetGammaWater();
            double TolerancePorosity = UomSystem.Convert(new PhysicalPermeabilityCoefficient(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;

            if (index_selected == 0) { //E(ur) Calculated from Evc
                // Evc must already hold a value, either typed in or produced by the Evc estimate.
                // Example: Evc 20000 gives Eur 32000, with no rounding.
                if (SoilTO.Est_YoungModulusEvc != null && SoilTO.Est_YoungModulusEvc.Value.HasValue)
                {
                    {
                        SoilTO.Est_YoungModulusEur = new PhysicalPressure(1.6 * SoilTO.Est_YoungModulusEvc.Value.Value);
                    }
                }
                else
                    MessageBox.Show("Missing Evc", "Warning", MessageBoxButton.OK);
            }

            
            // Refreshes both Eur boxes from SoilTO, just as the Evc handler does for its boxes.
            _view.granEurText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.sumEurText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        #endregion
        #region Su Clays Calcul
        public RelayCommand CalculateSuClaysCommand {
            get {
                return _CalculateSuClaysCommand
                    ?? (_CalculateSuClaysCommand = new RelayCommand(ExecuteCalculateSuClaysCommand));
            }
        }
        /// <summary>
        /// Builds four rows whose order, CPT, SPT, Skempton-Ladd and DMT, is the index order that
        /// SuClaysCalcul_SelectionChanged tests.
        /// </summary>
        private void ExecuteCalculateSuClaysCommand() {
            logger.Debug("ExecuteCalculateSuClaysCommand");

            ObservableCollection<SoilEstimateRelation2Row> rows = new ObservableCollection<SoilEstimateRelation2Row>();

            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row("Based on CPT", new SuExpressionCPT(), "");
            rows.Add(row);

            row = new SoilEstimateRelation2Row("Based on SPT", new SuExpressionNspt(), "");
            rows.Add(row);

            row = new SoilEstimateRelation2Row("Skempton-Ladd", new SuExpressionSkemptonLadd(), "");
            rows.Add(row);

            row = new SoilEstimateRelation2Row("DMT estimate (if any)", new SuExpressionDMT(), "");
            rows.Add(row);

            List<SoilEstimateRelation2Row> relations = rows.ToList();

            RelationsListForSoilEstimate relsTable = new RelationsListForSoilEstimate(
                _view.SuClaysButton,
                RelationListCanvas,
                235) {
                RelationsListItemsSource = relations
            };

            relsTable.RelationsListBox.SelectionChanged += new SelectionChangedEventHandler(SuClaysCalcul_SelectionChanged);
        }

        private void SuClaysCalcul_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            int index_selected = (sender as ListBox).SelectedIndex;

            double GammaWater = ServiceLocator.MainModelService.GetGammaWater();
            double TolerancePorosity = UomSystem.Convert(new PhysicalPermeabilityCoefficient(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
            // Stays empty unless a branch stores a result, and the shown explanation changes only
            // when it is non-empty.
            string explain_formula = string.Empty; ;

            if (index_selected == 0)  //Estimation based on CPT (Robertson)
            {
                #region Estimation based on CPT (Robertson)
                if (SoilTO.Est_TipResistanceQc != null)
                {
                    if (SoilTO.Est_TipResistanceQc.Value.HasValue)
                    {
                        if (SoilTO.Est_SigmaV != null)
                        {
                            if (SoilTO.Est_SigmaV.Value.HasValue)
                            {
                                if (SoilTO.Est_ConeFactorNk != null)
                                {
                                    if (SoilTO.Est_ConeFactorNk.Value.HasValue)
                                    {
                                        // Net resistance qc − σv must be positive and Nk must be
                                        // positive, or Su is not computed. Example: qc 1500, σv
                                        // 100 and Nk 14 give Su 100.
                                        double _qt = SoilTO.Est_TipResistanceQc.Value.Value - SoilTO.Est_SigmaV.Value.Value;
                                        if (_qt > 0)
                                        {
                                            if (SoilTO.Est_ConeFactorNk.Value.Value > 0)
                                            {
                                                SoilTO.Est_Su = new PhysicalPressure(Math.Round(_qt / SoilTO.Est_ConeFactorNk.Value.Value, 2));
                                                explain_formula="based on qc";
                                            }
                                            else
                                                MessageBox.Show("Cannot compute Su", "Warning", MessageBoxButton.OK);
                                        }
                                        else
                                            MessageBox.Show("Cannot compute Su", "Warning", MessageBoxButton.OK);
                                    }
                                    else
                                        MessageBox.Show("Missing cone factor Nk", "Warning", MessageBoxButton.OK);
                                }
                                else
                                    MessageBox.Show("Missing cone factor Nk", "Warning", MessageBoxButton.OK);
                            }
                            else
                                MessageBox.Show("Missing σv", "Warning", MessageBoxButton.OK);
                        }
                        else
                            MessageBox.Show("Missing σv", "Warning", MessageBoxButton.OK);
                    }
                    else
                        MessageBox.Show("Missing qc", "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show("Missing qc", "Warning", MessageBoxButton.OK);
                #endregion
            }
            // Indices 0 to 3 are distinct, so at most one of these branches runs for a given
            // selection.
            if (index_selected == 1) //Estimation based on Nspt
            {
                #region Estimation based on Nspt
                if (SoilTO.Est_Nspt != null)
                {
                    if (SoilTO.Est_Nspt.Value.HasValue)
                    {
                        // One kN/m² converted into the active units, which keeps the 6·Nspt
                        // relation, defined in kPa, correct in any unit system. Example: Nspt 8
                        // gives 48 kPa.
                        double patm = UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;

                        SoilTO.Est_Su = new PhysicalPressure(Math.Round(6 * patm * SoilTO.Est_Nspt.Value.Value, 2));
                        explain_formula = "6·Nspt [kPa]";
                    }
                    else
                        MessageBox.Show("Missing Nspt", "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show("Missing Nspt", "Warning", MessageBoxButton.OK);
                #endregion
            }
            else if (index_selected == 2) //Skempton-Ladd
            {
                #region Skempton-Ladd
                if (SoilTO.Est_PlasticityIndexPI != null)
                {
                    if (SoilTO.Est_PlasticityIndexPI.Value.HasValue)
                    {
                        if (SoilTO.Est_SigmaFirstV != null)
                        {
                            if (SoilTO.Est_SigmaFirstV.Value.HasValue)
                            {
                                // OCR defaults to 1, and any entered value below 1 is raised to 1,
                                // so a missing OCR never blocks this estimate.
                                double _ocr = 1.0;
                                if (SoilTO.Est_OCR != null)
                                {
                                    if (SoilTO.Est_OCR.Value.HasValue)
                                    {
                                        _ocr = Math.Max(_ocr, SoilTO.Est_OCR.Value.Value);
                                    }
                                }
                                // Su/σ'v ratio from PI and OCR. Example: PI 20 and OCR 2 give
                                // 0.184 · 1.741 ≈ 0.3204, and with σ'v 100 Su becomes 32.04.
                                double _Su__s_vc = (0.11 + 0.0037 * SoilTO.Est_PlasticityIndexPI.Value.Value) * Math.Pow(_ocr, 0.8);

                                SoilTO.Est_Su = new PhysicalPressure(Math.Round(_Su__s_vc * SoilTO.Est_SigmaFirstV.Value.Value, 2));
                                explain_formula = "Skempton-Ladd";
                            }
                            else
                                MessageBox.Show("Missing σ'v", "Warning", MessageBoxButton.OK);
                        }
                        else
                            MessageBox.Show("Missing σ'v", "Warning", MessageBoxButton.OK);
                    }
                    else
                        MessageBox.Show("Missing PI", "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show("Missing PI", "Warning", MessageBoxButton.OK);
                #endregion
            }
            else if (index_selected == 3) //Estimation based on DMT
            {
                #region Estimation based on DMT
                // Uses the DMT Su only when the DMT classification text contains clay or silt,
                // matched case-insensitively. Otherwise nothing changes and no warning is shown.
                if (_dMT_classification.ToLower().Contains("clay") || _dMT_classification.ToLower().Contains("silt")) //seems to be clay
                {
                    // A DMT Su that is not positive is ignored silently. This branch writes
                    // through _soilTO and raises the SoilTO change itself.
                    if ((double)_dMT_Su > 0) {
                        _soilTO.Est_Su = new PhysicalPressure((double?)_dMT_Su);
                        explain_formula = "DMT - Marchetti (1980)";
                        RaisePropertyChanged(SoilTOPropertyName);
                   }
                }
                #endregion
            }

            if (explain_formula != string.Empty)
            {
                // Records which relation produced the current Su so the view can show it next to
                // the value.
                _claySu_explain_formula = explain_formula;
                RaisePropertyChanged(ClaySu_explain_formulaPropertyName);
            }

            // Refreshes the Su box and its summary box after any branch, including one that only
            // warned.
            _view.SuClaysText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            _view.sumSuClays.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        #endregion
        #region OCR Calcul
        /// <summary>
        /// Lazily created and cached, like the other commands here.
        /// </summary>
        public RelayCommand CalculateOCRCommand {
            get {
                return _calculateOCRCommand
                    ?? (_calculateOCRCommand = new RelayCommand(ExecuteCalculateOCRCommand));
            }
        }
        private void ExecuteCalculateOCRCommand() {
            logger.Debug("ExecuteCalculateOCRCommand");

            ObservableCollection<SoilEstimateRelation2Row> rows = new ObservableCollection<SoilEstimateRelation2Row>();

            // The single row maps to index 0, which copies the DMT OCR into the soil.
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row("Use DMT estimate if any", null, "");
            rows.Add(row);

            List<SoilEstimateRelation2Row> relations = rows.ToList();

            RelationsListForSoilEstimate relsTable = new RelationsListForSoilEstimate(
                _view.OCRbutton1,
                RelationListCanvas,
                235) {
                RelationsListItemsSource = relations
            };

            relsTable.RelationsListBox.SelectionChanged += new SelectionChangedEventHandler(OCRCalcul_SelectionChanged);
        }

        private void OCRCalcul_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            int index_selected = (sender as ListBox).SelectedIndex;

            if (index_selected == 0) // usa OCR da DMT
            {
                // The DMT OCR is copied only when it exists, has a value and is positive. In every
                // other case Est_OCR is left untouched and no warning is shown.
                if (_dMT_OCR != null) {
                    if (_dMT_OCR.Value != null) {
                        if(_dMT_OCR.Value > 0) {
                            _soilTO.Est_OCR = new PhysicalPure(_dMT_OCR.Value);
                            // Unlike the other handlers, this one does not refresh bindings
                            // explicitly and relies on the SoilTO change notification to update
                            // the view.
                            RaisePropertyChanged(SoilTOPropertyName);
                        }
                    }
                }
            }
            // Closes the popup whatever the outcome, so a selection always dismisses the list.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        #endregion
        #region Fi' First Calcul
        public RelayCommand CalculateFiFirstCommand {
            get {
                return _calculateFiFirstCommand
                    ?? (_calculateFiFirstCommand = new RelayCommand(ExecuteCalculateFiFirstCommand));
            }
        }
        private void ExecuteCalculateFiFirstCommand() {
            logger.Debug("ExecuteCalculateFiFirstCommand");

            ObservableCollection<SoilEstimateRelation2Row> rows = new ObservableCollection<SoilEstimateRelation2Row>();


            // The three formula rows have empty labels and are identified only by their
            // expression. Together with the DMT row they fill indices 0 to 3, in the order
            // FiFirstCalculation_SelectionChanged receives them.
            SoilEstimateRelation2Row row = new SoilEstimateRelation2Row("", new FiFirst13Expression(), "");
            rows.Add(row);
            row = new SoilEstimateRelation2Row("", new FiFirst15Expression(), "");
            rows.Add(row);
            row = new SoilEstimateRelation2Row("", new FiFirst17Expression(), "");
            rows.Add(row);
            row = new SoilEstimateRelation2Row("DMTvalue if any", null, "");
            rows.Add(row);

            List<SoilEstimateRelation2Row> relations = rows.ToList();

            // Anchored to the φ' button and placed on the same shared canvas as the other estimate
            // popups.
            RelationsListForSoilEstimate relsTable = new RelationsListForSoilEstimate(
                _view.FiFirstButton,
                RelationListCanvas,
                235) {
                RelationsListItemsSource = relations
            };

            relsTable.RelationsListBox.SelectionChanged += new SelectionChangedEventHandler(FiFirstCalculation_SelectionChanged);
        }
        #endregion
        #endregion
    }
}
