/*
 * Estimates soil parameters by offering short lists of reference relations or typical values, then
 * writing the chosen result into the estimate fields of SoilTO. Each Execute method builds a list
 * of SoilEstimateRelation2Row entries and opens a RelationsListForSoilEstimate popup. The popup is
 * anchored on a button of _view and placed on RelationListCanvas, and the method hooks its own
 * SelectionChanged handler. The handler maps the selected index to a value or formula and stores
 * the result. It then refreshes the bound EfgTextBox with UpdateTarget and empties
 * RelationListCanvas to close the popup. Row order in each list must match the case order in its
 * handler.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.UI.Component.Formula;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.TransferObject;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using static ParatiePlusModel.Model.UomSystem;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Environment = ParatiePlusModel.Model.Environment;
using log4net;


namespace ParatiePlus.UI.ViewModel;

public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
{
    /// <summary>
    /// Row 0 (Liao–Whitman) and row 1 (Jamiolkowski) correspond to exponents 0.5 and 0.58 in
    /// CnCalculation_SelectionChanged, so reordering the rows changes which exponent is applied.
    /// </summary>
    private void ExecuteCalculateCNCommand()
    {
        logger.Debug("ExecuteCalculateCNCommand");
        var formulas = new ObservableCollection<SoilEstimateRelation2Row>();

        var rowItem = new SoilEstimateRelation2Row(FormulasRes.LiaoWithmanRelation_Title,
            new CnExpression05(),
            FormulasRes.LiaoWithmanRelation_Description);
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row(FormulasRes.JamiolkovskiRelation_Title,
            new CnExpression058(),
            FormulasRes.JamiolkovskiRelation_Description);
        formulas.Add(rowItem);

        var relationList =
            new RelationsListForSoilEstimate(_view.CNButton, RelationListCanvas, 235d)
            {
                RelationsListItemsSource = formulas.ToList()
            };
        // The handler is attached to this list box only; a new popup and a new subscription are
        // created each time the command runs.
        relationList.RelationsListBox.SelectionChanged += CnCalculation_SelectionChanged;
    }

    private void CnCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // 100 in the M_KN_S_K pressure unit is converted to the current unit system, so that
        // dividing it by Est_SigmaFirstV, which is held in current units, gives a dimensionless
        // ratio.
        var patm = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(100),
            UomSystemEnum.M_KN_S_K,
            Environment.CurrentUomSystem));
        switch ((sender as Selector).SelectedIndex)
        {
            // Cn = (patm / σ'v)^0.5, rounded to two decimals; for example, patm 100 and σ'v 25
            // give 4^0.5 = 2.00. A null field or null value shows the unspecified warning, and a
            // zero value shows the divide-by-zero warning.
            case 0:
                if (SoilTO.Est_SigmaFirstV != null)
                {
                    if (SoilTO.Est_SigmaFirstV.Value != null)
                    {
                        if (SoilTO.Est_SigmaFirstV.Value.Value != 0)
                        {
                            double n = 0.5;
                            double cn = Math.Pow(patm.Value.Value / SoilTO.Est_SigmaFirstV.Value.Value, n);
                            SoilTO.Est_NormalizationCoefficientCn = new PhysicalPure(Math.Round(cn, 2));
                            _view.CnText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
                        }
                        else
                        {
                            MessageBox.Show(SoilPropertyRes.Warning_DividedByZero, "Warning", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show(SoilPropertyRes.Warning_sigmaVUnspecified, "Warning", MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show(SoilPropertyRes.Warning_sigmaVUnspecified, "Warning", MessageBoxButton.OK);
                }

                break;
            // Same computation with exponent 0.58: 100 / 25 = 4 gives 4^0.58 ≈ 2.23. The break
            // inside the innermost block skips the message, so a null field, a null value or zero
            // all reach the single unspecified warning below.
            case 1:
                if (SoilTO.Est_SigmaFirstV != null)
                {
                    if (SoilTO.Est_SigmaFirstV.Value != null)
                    {
                        if (SoilTO.Est_SigmaFirstV.Value.Value != 0)
                        {
                            double n = 0.58;
                            double Cn = Math.Pow(patm.Value.Value / SoilTO.Est_SigmaFirstV.Value.Value, n);
                            SoilTO.Est_NormalizationCoefficientCn = new PhysicalPure(Math.Round(Cn, 2));
                            _view.CnText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
                            break;
                        }
                    }
                }

                MessageBox.Show(SoilPropertyRes.Warning_sigmaVUnspecified, "Warning", MessageBoxButton.OK);
                break;
        }

        // Runs for every selection, including SelectedIndex -1, which matches no case and leaves
        // Cn unchanged.
        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    /// <summary>
    /// The command is created on first access and cached in _ficvSuggestCommand, so the binding
    /// always receives the same instance.
    /// </summary>
    public RelayCommand FicvSuggestCommand
    {
        get { return _ficvSuggestCommand ?? (_ficvSuggestCommand = new RelayCommand(ExecuteFicvSuggestCommand)); }
    }

    /// <summary>
    /// Four fixed suggestions with no expression and an empty description; their positions 0–3 map
    /// to 28°, 30°, 32° and 33° in FicvSuggest_SelectionChanged.
    /// </summary>
    private void ExecuteFicvSuggestCommand()
    {
        logger.Debug("ExecuteFicvSuggestCommand");
        var formulas = new ObservableCollection<SoilEstimateRelation2Row>();

        var rowItem = new SoilEstimateRelation2Row(SoilPropertyRes.SuggestedFicv28,
            null,
            "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row(SoilPropertyRes.SuggestedFicv30,
            null,
            "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row(SoilPropertyRes.SuggestedFicv32,
            null,
            "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row(SoilPropertyRes.SuggestedFicv33,
            null,
            "");
        formulas.Add(rowItem);


        var relationList =
            new RelationsListForSoilEstimate(_view.FicvSuggestButton,
                RelationListCanvas,
                235d)
            {
                RelationsListItemsSource = formulas.ToList()
            };
        relationList.RelationsListBox.SelectionChanged += FicvSuggest_SelectionChanged;
    }

    private void FicvSuggest_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        switch ((sender as Selector).SelectedIndex)
        {
            // Each angle is given in M_KN_S_K and converted to the current unit system before
            // being stored in Est_Ficv.
            case 0:
                SoilTO.Est_Ficv = new PhysicalAngle(UomSystem.Convert(new PhysicalAngle(28.0),
                    UomSystemEnum.M_KN_S_K,
                    Environment.CurrentUomSystem));
                break;
            case 1:
                SoilTO.Est_Ficv = new PhysicalAngle(UomSystem.Convert(new PhysicalAngle(30.0),
                    UomSystemEnum.M_KN_S_K,
                    Environment.CurrentUomSystem));
                break;
            case 2:
                SoilTO.Est_Ficv = new PhysicalAngle(UomSystem.Convert(new PhysicalAngle(32.0),
                    UomSystemEnum.M_KN_S_K,
                    Environment.CurrentUomSystem));
                break;
            case 3:
                SoilTO.Est_Ficv = new PhysicalAngle(UomSystem.Convert(new PhysicalAngle(33.0),
                    UomSystemEnum.M_KN_S_K,
                    Environment.CurrentUomSystem));
                break;
        }

        // The refresh and the canvas clearing happen for any index; an index outside 0–3 leaves
        // Est_Ficv unchanged.
        _view.FicvText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    public RelayCommand CalculateFipeakClaysCommand
    {
        get
        {
            return _calculateFipeakClaysCommand ??
                   (_calculateFipeakClaysCommand = new RelayCommand(ExecuteCalculateFipeakClaysCommand));
        }
    }

    /// <summary>
    /// The list holds a single row, so any selection in it triggers the φpeak computation.
    /// </summary>
    private void ExecuteCalculateFipeakClaysCommand()
    {
        logger.Debug("ExecuteCalculateFipeakClaysCommand");
        var formulas = new ObservableCollection<SoilEstimateRelation2Row>();

        var rowItem = new SoilEstimateRelation2Row("ø peak",
            new FipeakClaysExpression(),
            string.Empty);
        formulas.Add(rowItem);

        var relationList =
            new RelationsListForSoilEstimate(_view.FipeakClaysButton,
                RelationListCanvas,
                235d)
            {
                RelationsListItemsSource = formulas.ToList()
            };
        relationList.RelationsListBox.SelectionChanged += FipeakClaysCalculation_SelectionChanged;
    }

    private void FipeakClaysCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (SoilTO.Est_FicvForClays != null)
        {
            if (SoilTO.Est_FicvForClays.Value != null)
            {
                // φpeak = atan(tan(φcv) / 1.5), with φcv read as degrees and the result converted
                // back to degrees and rounded to two decimals. For example, φcv 30° gives tan
                // 0.5774, divided by 1.5 gives 0.3849, and atan of that is 21.05°.
                SoilTO.Est_FipeakForClays = new PhysicalAngle(Math.Round((Math.Atan(
                    Math.Tan(SoilTO.Est_FicvForClays.Value.Value * (Math.PI / 180)) / 1.5) * (180 / Math.PI)),
                    2));
                // Two text boxes display the same value, so both bindings are refreshed.
                _view.FipeakClaysText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
                _view.sumFipeakClaysText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            }
            else
            {
                // A null Est_FicvForClays or a null value shows the same warning, and
                // Est_FipeakForClays keeps its previous value.
                MessageBox.Show(SoilPropertyRes.Warning_fiCVUnspecified, "Warning", MessageBoxButton.OK);
            }
        }
        else
        {
            MessageBox.Show(SoilPropertyRes.Warning_fiCVUnspecified, "Warning", MessageBoxButton.OK);
        }

        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    public RelayCommand ChoiceEmaxEminCommand
    {
        get
        {
            return _choiceEmaxEminCommand ?? (_choiceEmaxEminCommand = new RelayCommand(ExecuteChoiceEmaxEminCommand));
        }
    }

    /// <summary>
    /// Seven soil classes with fixed emax−emin ranges, followed by one relation based on D50; their
    /// positions 0–7 are the cases in EmaxEminChoice_SelectionChanged.
    /// </summary>
    private void ExecuteChoiceEmaxEminCommand()
    {
        logger.Debug("ExecuteChoiceEmaxEminCommand");
        var formulas = new ObservableCollection<SoilEstimateRelation2Row>();

        var rowItem = new SoilEstimateRelation2Row("Silty Soils \t Fc = [40%-80%] \t Pc < 5% \t emax-emin > 0.70",
            null,
            "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row("Silty Sands \t Fc = [20%-30%] \t Pc < 5% \t emax-emin = [0.60-0.70]",
            null,
            "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row("Silty Sands \t Fc = [10%-20%] \t Pc < 5% \t emax-emin = [0.50-0.60]",
            null,
            "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row("Silty Sands \t Fc = [5%-10%] \t Pc < 5% \t emax-emin = [0.45-0.55]",
            null,
            "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row("Clean Sands \t Fc < 5% \t Pc < 5% \t emax-emin = [0.30-0.50]", null,
            "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row(
            "Gravelly Sands \t Fc < 10% \t Pc = [15%-35%]  emax-emin = [0.30-0.40]",
            null,
            "");
        formulas.Add(rowItem);
        rowItem =
            new SoilEstimateRelation2Row("Gravels \t\t Fc < 5% \t Pc = [50%-85%]  emax-emin = [0.20-0.30]",
                null,
                "");
        formulas.Add(rowItem);
        rowItem = new SoilEstimateRelation2Row("Cubrinowski & Ishihara (1999)",
            new Ed50xpression(),
            "");
        formulas.Add(rowItem);


        var relationList =
            new RelationsListForSoilEstimate(_view.EmaxEminButton, RelationListCanvas, 235d)
            {
                RelationsListItemsSource = formulas.ToList()
            };
        relationList.RelationsListBox.SelectionChanged += EmaxEminChoice_SelectionChanged;
    }

    private void EmaxEminChoice_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        switch ((sender as Selector).SelectedIndex)
        {
            // Cases 0–6 store one value per row: the lower bound 0.70 for the open range "> 0.70",
            // and otherwise the midpoint of the range in the label, such as 0.65 for [0.60–0.70].
            case 0:
                SoilTO.Est_EmaxEmin = new PhysicalPure(0.7);
                break;
            case 1:
                SoilTO.Est_EmaxEmin = new PhysicalPure(0.65);
                break;
            case 2:
                SoilTO.Est_EmaxEmin = new PhysicalPure(0.55);
                break;
            case 3:
                SoilTO.Est_EmaxEmin = new PhysicalPure(0.50);
                break;
            case 4:
                SoilTO.Est_EmaxEmin = new PhysicalPure(0.40);
                break;
            case 5:
                SoilTO.Est_EmaxEmin = new PhysicalPure(0.35);
                break;
            case 6:
                SoilTO.Est_EmaxEmin = new PhysicalPure(0.25);
                break;
            // emax−emin = 0.23 + 0.06 / (D50 / KtoM), where KtoM is 0.001 M_KN_S_K length units
            // expressed in the current system. For example, D50 0.0005 gives a ratio of 0.5 and a
            // result of 0.23 + 0.12 = 0.35. Unlike the other estimates, this result is not
            // rounded.
            case 7:
                if (SoilTO.Est_D50 != null)
                {
                    if (SoilTO.Est_D50.Value != null)
                    {
                        // Zero or negative D50 is rejected here, which also keeps the division
                        // from using a zero denominator.
                        if (SoilTO.Est_D50.Value.Value > 0)
                        {
                            var KtoM = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.001),
                                UomSystemEnum.M_KN_S_K,
                                Environment.CurrentUomSystem)).Value.Value;
                            SoilTO.Est_EmaxEmin = new PhysicalPure(0.23 + (0.06 / (SoilTO.Est_D50.Value.Value / KtoM)));
                        }
                        else
                        {
                            MessageBox.Show("Illegal D50", GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Missing D50", GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show("Missing D50", GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                }

                break;
        }

        // The text box is refreshed even when a warning was shown, and it then displays the
        // unchanged previous value.
        _view.EmaxEminText.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    /// <summary>
    /// Created on first access and cached in _acceptValueCommand, the same way as the other
    /// commands.
    /// </summary>
    public RelayCommand AcceptValueCommand
    {
        get { return _acceptValueCommand ?? (_acceptValueCommand = new RelayCommand(ExecuteAcceptValueCommand)); }
    }
}
