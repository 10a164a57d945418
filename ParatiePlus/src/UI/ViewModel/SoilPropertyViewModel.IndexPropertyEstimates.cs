/*
 * Estimates soil index properties through small popup lists: the uniformity and curvature
 * coefficients from grain sizes, relative density from SPT or cone data, the plasticity index from
 * the Atterberg limits, and the opening of the weights and void ratio list. Each cached
 * RelayCommand runs an Execute method that builds a list of rows, attaches it to a button on
 * RelationListCanvas and subscribes a SelectionChanged handler to it. That handler reads its
 * inputs from SoilTO, writes one Est_ value back as a PhysicalPure and refreshes the matching text
 * box on _view. A missing input or a zero divisor shows a warning box instead, and every handler
 * then empties RelationListCanvas. Because SoilTO is read when a row is picked, the result uses
 * the values present at that moment, not those present when the list was opened.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.Formula;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.ObjectModel;
using ParatiePlusModel.Model;
using log4net;
using static System.Runtime.InteropServices.JavaScript.JSType;
using System.Windows;
using ParatiePlusLocalization;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
namespace ParatiePlus.UI.ViewModel
{
    public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// The command is created on first access and cached, so every binding receives the same
        /// instance.
        /// </summary>
        public RelayCommand CalculateCUCommand
        {
            get
            {
                return _calculateCUCommand ?? (_calculateCUCommand = new RelayCommand(
                        ExecuteCalculateCUCommand));
            }
        }

        /// <summary>
        /// Runs on each click of the CU button. The list holds one row, so the handler does not
        /// check which row was picked: any selection change starts the calculation.
        /// </summary>
        private void ExecuteCalculateCUCommand()
        {
            logger.Debug("ExecuteCalculateCUCommand");
            // The rows are gathered here but handed to the list through ToList, which copies them,
            // so changes made to rowArray afterwards would not reach the list.
            ObservableCollection<SoilEstimateRelation2Row> rowArray = new ObservableCollection<SoilEstimateRelation2Row>();
            // The third argument is empty for this row, while the Dr rows pass an explanation text
            // in the same position.
            SoilEstimateRelation2Row sr1 = new SoilEstimateRelation2Row(SoilPropertyRes.UnifCoeff, new CUExpression(), "");
            rowArray.Add(sr1);
            // Each command builds a fresh list anchored to its button and subscribes the handler
            // to that list's SelectionChanged. Selecting a row triggers the calculation, which
            // then clears the canvas.
            RelationsListForSoilEstimate rlse = new RelationsListForSoilEstimate(_view.CUButton, RelationListCanvas, 235);
            rlse.RelationsListItemsSource = rowArray.ToList();
            rlse.RelationsListBox.SelectionChanged += CUCalculation_SelectionChanged;
        }

        /// <summary>
        /// Checks the inputs from the outside in: the D60 object, its value, the D10 object, its
        /// value, and then whether D10 is non-zero. The first check that fails picks the warning. A
        /// missing D60 is therefore reported even when D10 is also missing, and at most one box
        /// appears per pick.
        /// </summary>
        private void CUCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SoilTO.Est_D60 != null)
            {
                if (SoilTO.Est_D60.Value != null)
                {
                    if (SoilTO.Est_D10 != null)
                    {
                        if (SoilTO.Est_D10.Value != null)
                        {
                            if (SoilTO.Est_D10.Value != 0)
                            {
                                // Cu = D60 / D10, rounded to 2 places. For example, D60 = 0.6 and
                                // D10 = 0.1 give 6. A null on either side is caught by the checks
                                // above, so the cast to double never sees null.
                                SoilTO.Est_CU = new PhysicalPure(Math.Round((double)(SoilTO.Est_D60.Value / SoilTO.Est_D10.Value), 2));
                                // The target is refreshed by hand because Est_CU is assigned
                                // straight onto SoilTO; the same pattern follows every other
                                // assignment in this file.
                                _view.CuText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                            }
                            else
                            {
                                // Reached only when both values are present and D10 is exactly
                                // zero. A very small non-zero D10 passes the check and gives a
                                // very large Cu.
                                System.Windows.MessageBox.Show(SoilPropertyRes.Warning_DividedByZero, "Warning", System.Windows.MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            // A null D10 object and a D10 whose value is null both end in the same
                            // warning. The D60 branches below follow the same pairing.
                            System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D10Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D10Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D60Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D60Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
            }
            // The popup list is cleared after every selection, whether a value was written or a
            // warning was shown, so each pick closes the list.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        /// <summary>
        /// Uses the same lazy caching as CalculateCUCommand, backed by _calculateCCCommand.
        /// </summary>
        public RelayCommand CalculateCCCommand
        {
            get
            {
                return _calculateCCCommand ?? (_calculateCCCommand = new RelayCommand(
                        ExecuteCalculateCCCommand));
            }
        }
        /// <summary>
        /// Mirrors the CU command with a single CCExpression row, anchored to the CC button and
        /// wired to CCCalculation_SelectionChanged.
        /// </summary>
        private void ExecuteCalculateCCCommand()
        {
            logger.Debug("ExecuteCalculateCCCommand");
            ObservableCollection<SoilEstimateRelation2Row> rowArray = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row sr1 = new SoilEstimateRelation2Row(SoilPropertyRes.CurvCoeff, new CCExpression(), "");
            rowArray.Add(sr1);

            RelationsListForSoilEstimate rlse = new RelationsListForSoilEstimate(_view.CCButton, RelationListCanvas, 235);
            rlse.RelationsListItemsSource = rowArray.ToList();
            rlse.RelationsListBox.SelectionChanged += CCCalculation_SelectionChanged;

        }
        /// <summary>
        /// Checks D30 first, then D10, then D60, each as an object and as a value, before the
        /// combined zero test, and the warnings follow that order. D30 itself may be zero, which
        /// gives Cc = 0 without a warning.
        /// </summary>
        private void CCCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SoilTO.Est_D30 != null)
            {
                if (SoilTO.Est_D30.Value != null)
                {
                    if (SoilTO.Est_D10 != null)
                    {
                        if (SoilTO.Est_D10.Value != null)
                        {
                            if (SoilTO.Est_D60 != null)
                            {
                                if (SoilTO.Est_D60.Value != null)
                                {
                                    // Testing the product covers a zero D10 or a zero D60 with a
                                    // single divide-by-zero warning.
                                    if ((SoilTO.Est_D60.Value * SoilTO.Est_D10.Value) != 0)
                                    {
                                        // Cc = D30^2 / (D10 * D60), rounded to 2 places. For
                                        // example, D30 = 0.3, D10 = 0.1 and D60 = 0.6 give 0.09 /
                                        // 0.06 = 1.5.
                                        SoilTO.Est_CC = new PhysicalPure(Math.Round(Math.Pow((double)(SoilTO.Est_D30.Value), 2) / ((double)SoilTO.Est_D10.Value * (double)SoilTO.Est_D60.Value), 2));
                                        _view.CcText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                                    }
                                    else
                                    {
                                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_DividedByZero, "Warning", System.Windows.MessageBoxButton.OK);
                                    }
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D60Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D60Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D10Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D10Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D30Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(SoilPropertyRes.Warning_D30Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        /// <summary>
        /// Lazily creates and caches the command that opens the relative density list.
        /// </summary>
        public RelayCommand CalculateDrCommand
        {
            get
            {
                return _calculateDrCommand ?? (_calculateDrCommand = new RelayCommand(
                        ExecuteCalculateDrCommand));
            }
        }

        /// <summary>
        /// Builds four rows, one SPT-based relation and three cone-based ones. The handler
        /// dispatches on the selected index, so the row order here and the case labels in
        /// DrCalculation_SelectionChanged must stay in step.
        /// </summary>
        private void ExecuteCalculateDrCommand()
        {
            logger.Debug("ExecuteCalculateDrCommand");
            ObservableCollection<SoilEstimateRelation2Row> rowArray = new ObservableCollection<SoilEstimateRelation2Row>();
            // This row has no expression object, so only its text is shown. Its position at index
            // 0 is what DrCalculation_SelectionChanged keys on.
            SoilEstimateRelation2Row sr1 = new SoilEstimateRelation2Row("Cubrinowski & Ishihara (1999)", null, "based on Nspt");
            rowArray.Add(sr1);
            // Rows 1 to 3 each pair a title with an expression object and an explanation text
            // taken from SoilPropertyRes.
            SoilEstimateRelation2Row sr2 = new SoilEstimateRelation2Row("Lancellotta (1983)", new DrExpressionJamiolkowski(), SoilPropertyRes.Lancellotta_1983_explanation);
            rowArray.Add(sr2);
            SoilEstimateRelation2Row sr3 = new SoilEstimateRelation2Row("Baldi et al (1986) NC soils ", new DrExpressionBaldiNormo(), SoilPropertyRes.Baldi_1986_NC_explanation);
            rowArray.Add(sr3);
            SoilEstimateRelation2Row sr4 = new SoilEstimateRelation2Row("Baldi et al (1986) OC soils", new DrExpressionBaldiSovra(), SoilPropertyRes.Baldi_1986_OC_explanation);
            rowArray.Add(sr4);

            RelationsListForSoilEstimate rlse = new RelationsListForSoilEstimate(_view.DrButton, RelationListCanvas, 235);
            rlse.RelationsListItemsSource = rowArray.ToList();
            rlse.RelationsListBox.SelectionChanged += DrCalculation_SelectionChanged;

        }
        /// <summary>
        /// Stores a Dr value supplied by a caller outside the list. It does no input checks beyond
        /// reading the value and leaves RelationListCanvas untouched. For example, 45.678 is stored
        /// as 45.68.
        /// </summary>
        public void DrCalculatedFromGraph(PhysicalPure dr)
        {
            // dr must carry a value, because .Value.Value throws on a null value. The result is
            // rounded to 2 places, unlike the selection relations, which round to whole numbers.
            SoilTO.Est_Dr = new PhysicalPure(Math.Round(dr.Value.Value, 2));
            // Refreshes the Dr text box the same way the list-based relations do, so both paths
            // show the new value at once.
            _view.DrText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
        }
        private void DrCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index refers to the position in the row list built in ExecuteCalculateDrCommand
            // (0 Cubrinowski, 1 Lancellotta, 2 Baldi NC, 3 Baldi OC). Reordering those rows
            // changes which formula runs. Any other index, such as -1 after the selection is
            // cleared, writes nothing and only closes the list.
            switch ((sender as Selector).SelectedIndex)
            {
                // SPT relation: it needs Est_NFirst60 and Est_EmaxEmin. N is checked before
                // emax-emin, so a missing N is reported first.
                case 0:
                    if (SoilTO.Est_NFirst60 != null)
                    {
                        if (SoilTO.Est_NFirst60.Value != null)
                        {
                            // Scales the stored N value by 0.6/0.78 before the relation uses it;
                            // for example an input of 13 becomes 13 * 0.6 / 0.78 = 10.
                            var N60 = (double)SoilTO.Est_NFirst60.Value * 0.6 / 0.78;
                            // Dr(%) = 100 * [min{1, [((Ey Ex^1.7) / 9) * N(kg/cm2)]^0.5)}]
                            if (SoilTO.Est_EmaxEmin != null && SoilTO.Est_EmaxEmin.Value != null)
                            {
                                // The inner term is (emax-emin)^1.7 * N60 / 9. Its square root is
                                // capped at 1, so Dr never exceeds 100, and Math.Round with no
                                // digits gives a whole number. For example, emax-emin = 1 with N60
                                // = 4 gives sqrt(4/9) = 0.667, stored as 67, while N60 = 10 gives
                                // 1.054, capped to 1 and stored as 100.
                                SoilTO.Est_Dr = new PhysicalPure(Math.Round(100.0 * Math.Min(1, Math.Pow(Math.Pow((double)SoilTO.Est_EmaxEmin.Value, 1.7) * N60 / 9.0, 0.5))));
                                _view.DrText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                            }
                            else
                            {
                                // This warning uses fixed English text, while the other warnings
                                // in this file come from SoilPropertyRes.
                                System.Windows.MessageBox.Show("emax-emin is not specified.", "Warning", System.Windows.MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(SoilPropertyRes.Warning_N60Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_N60Unspecified, "Warning", System.Windows.MessageBoxButton.OK);
                    }
                    break;
                // Cone relation: it needs qc and sigma'v, each as an object and a value, and a
                // non-zero sigma'v, because the square root of sigma'v is a divisor.
                case 1:
                    if (SoilTO.Est_TipResistanceQc != null)
                    {
                        if (SoilTO.Est_TipResistanceQc.Value != null)
                        {
                            if (SoilTO.Est_SigmaFirstV != null)
                            {
                                if (SoilTO.Est_SigmaFirstV.Value != null)
                                {
                                    // Past this check, gg holds 9.81 converted from M_KN_S_K into
                                    // the current unit system, and sigmaVirtual is its square
                                    // root. Dr is then -98 + 66 * log10(qc / sqrt(sigma'v) /
                                    // sigmaVirtual), rounded to a whole number and floored at 0.
                                    // For example, a ratio of 100 gives -98 + 132 = 34. A zero qc
                                    // gives log10(0), which is negative infinity, and Math.Max
                                    // turns that into 0.
                                    if ((double)SoilTO.Est_SigmaFirstV.Value != 0)
                                    {
                                        // g = 9.81 m/s^2
                                        PhysicalPressure gg = new PhysicalPressure(9.81);
                                        // 1000 sigmaV/(9.81 9.81) = sigmaV/ 96.2361
                                        var sigmaVirtual = Math.Pow(new PhysicalPressure(UomSystem.Convert(gg, UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Value.Value, 0.5);
                                        // 66*log10(1000qc/... -98; Jamiolkowsky (1988)
                                        SoilTO.Est_Dr = new PhysicalPure(Math.Max(0, Math.Round(-98 + 66 * Math.Log10((double)SoilTO.Est_TipResistanceQc.Value / Math.Pow((double)SoilTO.Est_SigmaFirstV.Value, 0.5) / sigmaVirtual))));
                                        _view.DrText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                                    }
                                    else
                                    {
                                        // Only a sigma'v of exactly zero is caught here. A zero qc
                                        // is not caught and ends as 0 through the floor above.
                                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_DividedByZero, "Warning", System.Windows.MessageBoxButton.OK);
                                    }
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show(SoilPropertyRes.Warning_sigmaVUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(SoilPropertyRes.Warning_sigmaVUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(SoilPropertyRes.Warning_qcUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_qcUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                    }
                    break;
                // Baldi relations: the NC row and the OC row fall through to one body, which picks
                // its constants by reading SelectedIndex again.
                case 2:
                case 3:
                    if (SoilTO.Est_TipResistanceQc != null)
                    {
                        if (SoilTO.Est_TipResistanceQc.Value != null)
                        {
                            if (SoilTO.Est_SigmaFirstV != null)
                            {
                                if (SoilTO.Est_SigmaFirstV.Value != null)
                                {
                                    if ((double)SoilTO.Est_SigmaFirstV.Value != 0)
                                    {
                                        // pa is one pressure unit converted from SI metric into
                                        // the current unit system. Dividing both qc and sigma'v by
                                        // it makes the ratios below dimensionless in any unit
                                        // system.
                                        var pa = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem)).Value.Value;
                                        // c0, c1 and a start as the index 2 (NC) constants, and
                                        // only index 3 overwrites them. c1 is reassigned there to
                                        // the same 0.55, so each set is written out in full.
                                        double c0 = 157;
                                        double c1 = 0.55;
                                        double a = 2.41;
                                        // Indices 2 and 3 share one formula and differ only in
                                        // their constants. Index 3 (the OC row) swaps c0 and a,
                                        // and c1 stays 0.55. The index order must match the row
                                        // order built in ExecuteCalculateDrCommand.
                                        if ((sender as Selector).SelectedIndex == 3)
                                        {
                                            c0 = 181;
                                            c1 = 0.55;
                                            a = 2.61;
                                        }
                                        // Clamping fc to at least 1 keeps ln(fc) non-negative, so
                                        // Dr is never below 0. For example, with qc/pa = 314 and
                                        // sigma'v/pa = 1 under the NC constants, fc = 2 and Dr =
                                        // 100 * ln 2 / 2.41, which rounds to 29.
                                        var fc = Math.Max(1, (((double)SoilTO.Est_TipResistanceQc.Value / pa) / (c0 * Math.Pow((double)SoilTO.Est_SigmaFirstV.Value / pa, c1))));
                                        // Dr = (100 / a) * ln(fc), rounded to a whole number.
                                        // Because fc is at least 1, the result is at least 0, and
                                        // only that lower end is bounded. Under the OC constants,
                                        // qc/pa = 362 with sigma'v/pa = 1 gives fc = 2 and Dr =
                                        // 100 * 0.693 / 2.61, stored as 27.
                                        SoilTO.Est_Dr = new PhysicalPure(Math.Round(100 * (1 / a) * Math.Log(fc, Math.E), 0));
                                        _view.DrText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                                    }
                                    else
                                    {
                                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_DividedByZero, "Warning", System.Windows.MessageBoxButton.OK);
                                    }
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show(SoilPropertyRes.Warning_sigmaVUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(SoilPropertyRes.Warning_sigmaVUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(SoilPropertyRes.Warning_qcUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_qcUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                    }
                    break;
                default:
                    break;
            }
            // RemoveRange from 0 to Count removes every child of RelationListCanvas, not only this
            // list, so any other element placed on the canvas is discarded too.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        /// <summary>
        /// Lazily creates and caches the command that opens the plasticity index list.
        /// </summary>
        public RelayCommand CalculatePICommand
        {
            get
            {
                return _calculatePICommand ?? (_calculatePICommand = new RelayCommand(
                        ExecuteCalculatePICommand));
            }
        }
        /// <summary>
        /// Like CU and CC, this list has one row, so any selection in it computes PI.
        /// </summary>
        private void ExecuteCalculatePICommand()
        {
            logger.Debug("ExecuteCalculatePICommand");
            ObservableCollection<SoilEstimateRelation2Row> rowArray = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row sr1 = new SoilEstimateRelation2Row("Plasticity Index", new PIExpression(), string.Empty);
            rowArray.Add(sr1);

            RelationsListForSoilEstimate rlse = new RelationsListForSoilEstimate(_view.PIButton, RelationListCanvas, 235);
            rlse.RelationsListItemsSource = rowArray.ToList();
            rlse.RelationsListBox.SelectionChanged += PICalculation_SelectionChanged;
        }
        /// <summary>
        /// Checks LL before PL, each as an object and as a value. There is no zero test, because
        /// the formula only subtracts.
        /// </summary>
        private void PICalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (SoilTO.Est_LiquidLimitLL != null)
            {
                if (SoilTO.Est_LiquidLimitLL.Value != null)
                {
                    if (SoilTO.Est_PlasticityLimitPL != null)
                    {
                        if (SoilTO.Est_PlasticityLimitPL.Value != null)
                        {
                            // PI = LL - PL, rounded to 2 places. For example, LL = 45 and PL = 20
                            // give 25. A negative result is not checked and is stored as it is.
                            SoilTO.Est_PlasticityIndexPI = new PhysicalPure(Math.Round((double)(SoilTO.Est_LiquidLimitLL.Value - SoilTO.Est_PlasticityLimitPL.Value), 2));
                            _view.PIText.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(SoilPropertyRes.Warning_PLUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(SoilPropertyRes.Warning_PLUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(SoilPropertyRes.Warning_LLUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
                }
            }
            else
            {
                System.Windows.MessageBox.Show(SoilPropertyRes.Warning_LLUnspecified, "Warning", System.Windows.MessageBoxButton.OK);
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }
        /// <summary>
        /// Lazily creates and caches the command that opens the weights and void ratio list.
        /// </summary>
        public RelayCommand CalculateWgts_voidratioCommand
        {
            get
            {
                return _CalculateWgts_voidratioCommand ?? (_CalculateWgts_voidratioCommand = new RelayCommand(
                        ExecuteCalculateWgts_voidratioCommand));
            }
        }
        /// <summary>
        /// Builds seven fixed rows at indices 0 to 6. None has an expression object or an
        /// explanation, so each row shows only its title.
        /// </summary>
        private void ExecuteCalculateWgts_voidratioCommand()
        {
            logger.Debug("ExecuteCalculateWgts_voidratioCommand");
            ObservableCollection<SoilEstimateRelation2Row> rowArray = new ObservableCollection<SoilEstimateRelation2Row>();
            // Index 0 is the relation based on G and e. Indices 1 to 6 are the typical-value rows,
            // in the order gravel, sand, silt, stiff clay, soft clay and peat.
            SoilEstimateRelation2Row sr1 = new SoilEstimateRelation2Row("based on G and e", null,"");
            rowArray.Add(sr1);
            SoilEstimateRelation2Row sr2 = new SoilEstimateRelation2Row("typ. for gravelly soils", null, "");
            rowArray.Add(sr2);
            SoilEstimateRelation2Row sr3 = new SoilEstimateRelation2Row("typ. for sandy soils", null, "");
            rowArray.Add(sr3);
            SoilEstimateRelation2Row sr4 = new SoilEstimateRelation2Row("typ. for silty soils", null, "");
            rowArray.Add(sr4);
            SoilEstimateRelation2Row sr5 = new SoilEstimateRelation2Row("typ. for stiff clays", null, "");
            rowArray.Add(sr5);
            SoilEstimateRelation2Row sr6 = new SoilEstimateRelation2Row("typ. for soft clays", null, "");
            rowArray.Add(sr6);
            SoilEstimateRelation2Row sr7 = new SoilEstimateRelation2Row("typ. for peaty soils", null, "");
            rowArray.Add(sr7);
            // The DMT row is offered only when the DMT gamma ratio is set and positive. It is
            // therefore always the last row, at index 7, so the handler can rely on it following
            // the seven fixed rows.
            if (_dMT_gammaratio != null)
            {
                if (_dMT_gammaratio.Value != null)
                {
                    // A zero or negative ratio leaves the DMT row out, so the list then holds only
                    // the seven fixed rows. The field is read on each click, so a ratio set after
                    // the list opens shows up only when the list is opened again.
                    if (_dMT_gammaratio.Value > 0)
                    {
                        SoilEstimateRelation2Row sr8 = new SoilEstimateRelation2Row("based on DMT", null, "");
                        rowArray.Add(sr8);
                    }
                }
            }

            // As with the other lists, every click builds a new list anchored to its button and
            // subscribes Wgts_e_Calculation_SelectionChanged to that list's box, after the items
            // have been set.
            RelationsListForSoilEstimate rlse = new RelationsListForSoilEstimate(_view.Wgts_e_Button, RelationListCanvas, 235);
            rlse.RelationsListItemsSource = rowArray.ToList();
            rlse.RelationsListBox.SelectionChanged += Wgts_e_Calculation_SelectionChanged;
        }
    }
}
