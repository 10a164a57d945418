/*
 * Estimates friction-angle and blow-count values for the soil property view, and widens or narrows
 * that view. Each Calculate command opens a list of relations next to its button on
 * RelationListCanvas. Choosing a row either computes a value from other estimate fields of SoilTO,
 * or opens a graph window whose callback writes the value back. Results are rounded or truncated,
 * stored on SoilTO and pushed to the bound text boxes with UpdateTarget. When an input is missing,
 * a warning is shown and nothing is stored. The expand and reduce commands share width_original,
 * so reducing returns the view to the width recorded by the last expand.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.UI.Component.Formula;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel;

public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
{
    /// <summary>
    /// Sets Est_Fifirst from the row chosen in the relation list. Rows 0 to 2 use the same formula,
    /// Ficv + (Fipeak - Ficv) / k, with k of 1.3, 1.5 and 1.7, rounded to two decimals. For
    /// example, Ficv 30 and Fipeak 36 give 34.62, 34 and 33.53. Row 3 copies _dMT_Phi instead.
    /// </summary>
    private void FiFirstCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectedIndex follows the order in which the rows were added to the list, so reordering
        // those rows changes which case runs. An index outside 0..3 matches no case and only
        // clears the list.
        switch ((sender as Selector).SelectedIndex)
        {
            case 0:
                // Ficv is checked before Fipeak, so when both are missing only the Ficv warning
                // appears.
                if (SoilTO.Est_Ficv != null && SoilTO.Est_Ficv.Value.HasValue)
                {
                    if (SoilTO.Est_Fipeak != null && SoilTO.Est_Fipeak.Value.HasValue)
                    {
                        // Larger divisors keep the result closer to Ficv. The result lies between
                        // Ficv and Fipeak whenever Fipeak is at least Ficv.
                        SoilTO.Est_Fifirst = new PhysicalAngle(Math.Round(SoilTO.Est_Ficv.Value.Value +
                                                                          (SoilTO.Est_Fipeak.Value.Value -
                                                                           SoilTO.Est_Ficv.Value.Value) / 1.3, 2));
                        // Writing Est_Fifirst on SoilTO does not refresh these two text boxes by
                        // itself here, so both bindings are told to re-read their source.
                        _view.FifirstText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty)
                            .UpdateTarget();
                        _view.sumFifirstText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty)
                            .UpdateTarget();
                    }
                    else
                        MessageBox.Show(SoilPropertyRes.Warning_fiPeakUnspecified, "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show(SoilPropertyRes.Warning_fiCVUnspecified, "Warning", MessageBoxButton.OK);

                break;
            case 1:
                if (SoilTO.Est_Ficv != null && SoilTO.Est_Ficv.Value.HasValue)
                {
                    if (SoilTO.Est_Fipeak != null && SoilTO.Est_Fipeak.Value.HasValue)
                    {
                        SoilTO.Est_Fifirst = new PhysicalAngle(Math.Round(SoilTO.Est_Ficv.Value.Value +
                                                                          (SoilTO.Est_Fipeak.Value.Value -
                                                                           SoilTO.Est_Ficv.Value.Value) / 1.5, 2));
                        _view.FifirstText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty)
                            .UpdateTarget();
                        _view.sumFifirstText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty)
                            .UpdateTarget();
                    }
                    else
                        MessageBox.Show(SoilPropertyRes.Warning_fiPeakUnspecified, "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show(SoilPropertyRes.Warning_fiCVUnspecified, "Warning", MessageBoxButton.OK);

                break;
            case 2:
                if (SoilTO.Est_Ficv != null && SoilTO.Est_Ficv.Value.HasValue)
                {
                    if (SoilTO.Est_Fipeak != null && SoilTO.Est_Fipeak.Value.HasValue)
                    {
                        SoilTO.Est_Fifirst = new PhysicalAngle(Math.Round(SoilTO.Est_Ficv.Value.Value +
                                                                          (SoilTO.Est_Fipeak.Value.Value -
                                                                           SoilTO.Est_Ficv.Value.Value) / 1.7, 2));
                        _view.FifirstText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty)
                            .UpdateTarget();
                        _view.sumFifirstText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty)
                            .UpdateTarget();
                    }
                    else
                        MessageBox.Show(SoilPropertyRes.Warning_fiPeakUnspecified, "Warning", MessageBoxButton.OK);
                }
                else
                    MessageBox.Show(SoilPropertyRes.Warning_fiCVUnspecified, "Warning", MessageBoxButton.OK);

                break;
            case 3:
                // Only a positive value is copied; zero or a negative value leaves Est_Fifirst
                // unchanged and shows no warning.
                if (_dMT_Phi.Value.Value > 0)
                {
                    _soilTO.Est_Fifirst = new PhysicalAngle(_dMT_Phi.Value.Value);
                    // Refreshes all bindings to SoilTO through a property-changed notification,
                    // instead of updating single text boxes as the other cases do.
                    RaisePropertyChanged(SoilTOPropertyName);
                }

                break;
        }

        // Runs whatever the outcome, so the relation list disappears after any selection,
        // including ones that only showed a warning.
        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    /// <summary>
    /// Created on first access and cached in the backing field, so every later read returns the
    /// same RelayCommand instance.
    /// </summary>
    public RelayCommand CalculateFipeakCommand
    {
        get
        {
            return _calculateFipeakCommand
                   ?? (_calculateFipeakCommand =
                       new RelayCommand(ExecuteCalculateFipeakCommand));
        }
    }

    /// <summary>
    /// Builds the four relation rows for the peak angle and shows them in a list anchored to
    /// FipeakButton. The order in which rows are added sets the indices that
    /// FipeakCalculation_SelectionChanged switches on.
    /// </summary>
    private void ExecuteCalculateFipeakCommand()
    {
        logger.Debug("ExecuteCalculateFipeakCommand");
        var soilEstimateRelation2Rows = new ObservableCollection<SoilEstimateRelation2Row>();

        var newItem = new SoilEstimateRelation2Row("Bolton (1986)", null, "Plane Strain conditions");
        soilEstimateRelation2Rows.Add(newItem);

        newItem = new SoilEstimateRelation2Row("Bolton (1986)", null, "Triaxial conditions");
        soilEstimateRelation2Rows.Add(newItem);

        newItem = new SoilEstimateRelation2Row("Bolton (1986)", null, "graph");
        soilEstimateRelation2Rows.Add(newItem);

        newItem = new SoilEstimateRelation2Row("Schmertmann", null, SoilPropertyRes.Schmertmann_explanation);
        soilEstimateRelation2Rows.Add(newItem);

        // The list is built on RelationListCanvas, and the selection handlers in this class remove
        // it again by clearing that canvas.
        var rm = new RelationsListForSoilEstimate(_view.FipeakButton, RelationListCanvas, 235d)
        {
            RelationsListItemsSource = soilEstimateRelation2Rows.ToList()
        };

        rm.RelationsListBox.SelectionChanged += FipeakCalculation_SelectionChanged;
    }

    /// <summary>
    /// Every row needs Est_Dr, so that check wraps the whole switch. Rows 0 and 1 compute a
    /// difference Fipeak minus Ficv by formula. Row 2 opens a graph that returns the same kind of
    /// difference. Row 3 opens a graph that returns Fipeak itself.
    /// </summary>
    private void FipeakCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (SoilTO.Est_Dr != null && SoilTO.Est_Dr.Value.HasValue)
        {
            switch ((sender as Selector).SelectedIndex)
            {
                case 0:
                case 1:
                    //Plane strain condition
                    //Triaxial condition

                    if (SoilTO.Est_Ficv == null || !SoilTO.Est_Ficv.Value.HasValue)
                    {
                        MessageBox.Show(SoilPropertyRes.Warning_fiCVUnspecified, "Warning", MessageBoxButton.OK);
                        break;
                    }

                    // Est_Dr is held as a percentage and turned into a fraction here, for example
                    // 60 becomes 0.6.
                    var Dr = SoilTO.Est_Dr.Value.Value / 100;

                    // Converts 1 pressure unit of the M_KN_S_K system into the current unit
                    // system. Dividing by this value expresses the vertical stress in M_KN_S_K
                    // units whatever the user's unit system is.
                    var pressureA = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(
                            ParatiePlusModel.Model.UomSystem.Convert(
                                new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(1d),
                                UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem))
                        .Value.Value;

                    // The log argument never drops below 150. It grows only when 0.67 *
                    // SigmaFirstV / pressureA is larger; a stress of 300 in M_KN_S_K units gives
                    // 201. A missing, zero or negative stress keeps 150.
                    var denominator = 150d;
                    if (SoilTO.Est_SigmaFirstV != null && SoilTO.Est_SigmaFirstV.Value.HasValue)
                    {
                        if (SoilTO.Est_SigmaFirstV.Value.Value > 0)
                        {
                            denominator = Math.Max(denominator,
                                0.67d * SoilTO.Est_SigmaFirstV.Value.Value / pressureA);
                        }
                    }

                    // Math.Log is the natural logarithm. Example: Dr 0.6 with the denominator at
                    // 150 gives 0.6 * (10 - 5.0106) - 1 = 1.9936. Results below zero are clamped
                    // to 0, so a low Dr leaves Fipeak equal to Ficv.
                    var infi = Math.Max(0, Dr * (10 - Math.Log(denominator)) - 1);
                    double QCV = 5;
                    // Row 0 multiplies by 5 and row 1 by 3. With the example above, the increment
                    // is 9.97 for row 0 and 5.98 for row 1.
                    if ((sender as Selector).SelectedIndex > 0) QCV = 3;
                    // The increment is built in the M_KN_S_K system and converted to the current
                    // unit system, so that adding it to Ficv uses matching units.
                    var Fipeak = new PhysicalAngle(ParatiePlusModel.Model.UomSystem.Convert(
                        new PhysicalAngle(QCV * infi),
                        UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem));

                    // Reuses the graph callback, so the stored Fipeak is Ficv plus this increment,
                    // rounded to two decimals.
                    Fipeak_FicvCalculatedFromGraph(Fipeak);
                    break;
                case 2:
                    if (SoilTO.Est_Ficv != null && SoilTO.Est_Ficv.Value.HasValue)
                    {
                        // The graph window opens with the raw percentage value of Dr. Its view
                        // model calls Fipeak_FicvCalculatedFromGraph back with the increment once
                        // the user picks a value.
                        var fipeakViewd = new FipeakBoltonGraphView(SoilTO.Est_Dr.Value.Value);
                        ((FipeakBoltonGraphViewModel)fipeakViewd.DataContext).SetFipeak_FicvCalculatedCallBack(
                            Fipeak_FicvCalculatedFromGraph);
                        fipeakViewd.Show();
                    }
                    else
                        MessageBox.Show(SoilPropertyRes.Warning_fiCVUnspecified, "Warning", MessageBoxButton.OK);

                    break;
                case 3:
                    if (SoilTO.Est_Dr != null && SoilTO.Est_Dr.Value.HasValue)
                    {
                        // The callback here is FipeakCalculatedFromGraph, which stores the
                        // returned angle directly as Fipeak without adding Ficv.
                        var fipeakViewg = new FipeakSchmertmannGraphView(SoilTO.Est_Dr.Value.Value);
                        ((FipeakSchmertmannGraphViewModel)fipeakViewg.DataContext).SetDrCalculatedCallBack(
                            FipeakCalculatedFromGraph);
                        fipeakViewg.Show();
                    }
                    else
                        MessageBox.Show(SoilPropertyRes.Warning_DrUnspecified, "Warning", MessageBoxButton.OK);

                    break;
            }
        }
        else
            MessageBox.Show(SoilPropertyRes.Warning_DrUnspecified, "Warning", MessageBoxButton.OK);

        // Clears the relation list after every choice, and also after the Dr warning.
        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    /// <summary>
    /// Stores a peak angle received directly from a graph, rounded to two decimals, and refreshes
    /// the Fipeak text box.
    /// </summary>
    public void FipeakCalculatedFromGraph(PhysicalAngle fipeak)
    {
        SoilTO.Est_Fipeak = new PhysicalAngle(Math.Round(fipeak.Value.Value, 2));
        _view.FipeakText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
    }

    /// <summary>
    /// Receives Fipeak minus Ficv and stores Ficv plus that value, rounded to two decimals. For
    /// example, Ficv 30 and an increment of 5.98 store 35.98. It reads Est_Ficv without checking
    /// it, so its callers confirm Ficv first.
    /// </summary>
    public void Fipeak_FicvCalculatedFromGraph(PhysicalAngle fipeak_ficv)
    {
        double fi = fipeak_ficv.Value.Value;
        double fipeak = SoilTO.Est_Ficv.Value.Value + fi;
        SoilTO.Est_Fipeak = new PhysicalAngle(Math.Round(fipeak, 2));
        _view.FipeakText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
    }

    // NextVersion_viewControl
    public RelayCommand NextVersionViewCommand
    {
        get
        {
            return _nextVersionViewCommand
                   ?? (_nextVersionViewCommand =
                       new RelayCommand(ExecuteNextVersionViewCommand));
        }
    }

    /// <summary>
    /// Only shows the NextVersion message and changes no state.
    /// </summary>
    private void ExecuteNextVersionViewCommand()
    {
        logger.Debug("ExecuteNextVersionViewCommand");
        MessageBox.Show(SoilPropertyRes.NextVersion, "Warning", MessageBoxButton.OK);
    }

    // Expand SoilPropertyViewCommand
    public RelayCommand ExpandSoilPropertyViewCommand
    {
        get
        {
            return _expandSoilPropertyViewCommand
                   ?? (_expandSoilPropertyViewCommand =
                       new RelayCommand(ExecuteExpandSoilPropertyViewCommand));
        }
    }

    /// <summary>
    /// Moves RelationListCanvas to grid column 2 and animates the view width from its current value
    /// to that value plus width_here over 0.3 seconds. The starting width is recorded in
    /// width_original for the reduce command.
    /// </summary>
    private void ExecuteExpandSoilPropertyViewCommand()
    {
        logger.Debug("ExecuteExpandSoilPropertyViewCommand");

        Grid.SetColumn(RelationListCanvas, 2);

        var doubleAnimationExpand = new DoubleAnimation();
        doubleAnimationExpand.From = _view.Width;
        width_original = _view.Width;
        doubleAnimationExpand.To = _view.Width + width_here;
        doubleAnimationExpand.Duration = new Duration(TimeSpan.FromSeconds(0.3));
        doubleAnimationExpand.Completed += doubleAnimationExpand_Completed;

        var sbExpand = new Storyboard();
        sbExpand.Children.Add(doubleAnimationExpand);
        Storyboard.SetTargetName(doubleAnimationExpand, _view.Name);
        Storyboard.SetTargetProperty(doubleAnimationExpand, new PropertyPath(FrameworkElement.WidthProperty));
        // Fixes the main column at its current pixel width before the window grows, so the extra
        // width goes to the other columns. The reduce animation's completion handler turns it back
        // into a star column.
        _view.MainColumn.Width = new GridLength(_view.MainColumn.ActualWidth, GridUnitType.Pixel);
        // Begin needs the view as the name scope, because the animation targets the view through
        // its Name.
        sbExpand.Begin(_view);
    }

    /// <summary>
    /// Runs only after the widening finishes. It then swaps the expand and reduce buttons and opens
    /// the estimate column to width_here.
    /// </summary>
    private void doubleAnimationExpand_Completed(object sender, EventArgs e)
    {
        _view.ExpandPVButton.Visibility = Visibility.Collapsed;
        _view.ReducePVButton.Visibility = Visibility.Visible;
        _view.ColumnDataEstimate.Width = new GridLength(width_here, GridUnitType.Pixel);
    }

    // Reduce SoilPropertyViewCommand
    public RelayCommand ReduceSoilPropertyViewCommand
    {
        get
        {
            return _reduceSoilPropertyViewCommand
                   ?? (_reduceSoilPropertyViewCommand =
                       new RelayCommand(ExecuteReduceSoilPropertyViewCommand));
        }
    }

    /// <summary>
    /// Animates the width back to width_original, the value recorded by the last expand. The
    /// estimate column is collapsed and the buttons are swapped at once, without waiting for the
    /// animation.
    /// </summary>
    private void ExecuteReduceSoilPropertyViewCommand()
    {
        logger.Debug("ExecuteReduceSoilPropertyViewCommand");

        var doubleAnimationReduce = new DoubleAnimation();
        doubleAnimationReduce.From = _view.Width;
        doubleAnimationReduce.To = width_original;
        doubleAnimationReduce.Duration = new Duration(TimeSpan.FromSeconds(0.3));
        doubleAnimationReduce.Completed += doubleAnimationReduce_Completed;

        var sbReduce = new Storyboard();
        sbReduce.Children.Add(doubleAnimationReduce);
        Storyboard.SetTargetName(doubleAnimationReduce, _view.Name);
        Storyboard.SetTargetProperty(doubleAnimationReduce, new PropertyPath(FrameworkElement.WidthProperty));
        sbReduce.Begin(_view);
        _view.ColumnDataEstimate.Width = new GridLength(0, GridUnitType.Pixel);
        _view.ExpandPVButton.Visibility = Visibility.Visible;
        _view.ReducePVButton.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Makes the main column a star column again, using its width at that moment as the star
    /// weight, so it resizes with the window once more.
    /// </summary>
    private void doubleAnimationReduce_Completed(object sender, EventArgs e)
    {
        _view.MainColumn.Width = new GridLength(_view.MainColumn.ActualWidth, GridUnitType.Star);
    }

    // CalculateFicvClaysCommand
    public RelayCommand CalculateFicvClaysCommand
    {
        get
        {
            return _calculateFicvClaysCommand
                   ?? (_calculateFicvClaysCommand =
                       new RelayCommand(ExecuteCalculateFicvClaysCommand));
        }
    }

    /// <summary>
    /// Offers a single relation row. The selection handler does not read SelectedIndex, so any
    /// selection opens the graph.
    /// </summary>
    private void ExecuteCalculateFicvClaysCommand()
    {
        logger.Debug("ExecuteCalculateFicvClaysCommand");
        var soilEstimateRelation2Rows = new ObservableCollection<SoilEstimateRelation2Row>();

        var newItem = new SoilEstimateRelation2Row("øcv vs. PI", null, "");
        soilEstimateRelation2Rows.Add(newItem);

        var rm = new RelationsListForSoilEstimate(_view.FicvClaysButton, RelationListCanvas, 235d)
        {
            RelationsListItemsSource = soilEstimateRelation2Rows.ToList()
        };

        rm.RelationsListBox.SelectionChanged += FicvClaysCalculation_SelectionChanged;
    }

    /// <summary>
    /// Needs the plasticity index. The graph window opens with that value and returns the angle
    /// through FicvCalculatedFromGraph.
    /// </summary>
    private void FicvClaysCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (SoilTO.Est_PlasticityIndexPI != null && SoilTO.Est_PlasticityIndexPI.Value.HasValue)
        {
            var ficvViewg = new FicvClaysGraphView(SoilTO.Est_PlasticityIndexPI.Value.Value);
            ((FicvClaysGraphViewModel)ficvViewg.DataContext).SetFicvCalculatedCallBack(FicvCalculatedFromGraph);
            ficvViewg.Show();
        }
        else
            MessageBox.Show(SoilPropertyRes.Warning_PIUnspecified, "Warning", MessageBoxButton.OK);

        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    /// <summary>
    /// Stores the graph result, rounded to two decimals, in Est_FicvForClays rather than Est_Ficv,
    /// and refreshes both text boxes bound to it.
    /// </summary>
    public void FicvCalculatedFromGraph(PhysicalAngle ficv)
    {
        SoilTO.Est_FicvForClays = new PhysicalAngle(Math.Round(ficv.Value.Value, 2));

        _view.FicvClaysText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
        _view.sumFicvClaysText.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();
    }

    // CalculateNFirst60Command
    public RelayCommand CalculateNFirst60Command
    {
        get
        {
            return _calculateNFirst60Command
                   ?? (_calculateNFirst60Command =
                       new RelayCommand(ExecuteCalculateNFirst60Command));
        }
    }

    /// <summary>
    /// Offers one row that shows the N60Expression formula. Choosing it runs
    /// N60Calculation_SelectionChanged.
    /// </summary>
    private void ExecuteCalculateNFirst60Command()
    {
        logger.Debug("ExecuteCalculateNFirst60Command");
        var soilEstimateRelation2Rows = new ObservableCollection<SoilEstimateRelation2Row>();

        var newItem = new SoilEstimateRelation2Row(SoilPropertyRes.BlowCount, new N60Expression(),
            SoilPropertyRes.Nfirst60explanation);
        soilEstimateRelation2Rows.Add(newItem);

        var rm = new RelationsListForSoilEstimate(_view.N60Button, RelationListCanvas, 235d)
        {
            RelationsListItemsSource = soilEstimateRelation2Rows.ToList()
        };

        rm.RelationsListBox.SelectionChanged += N60Calculation_SelectionChanged;
    }

    private void N60Calculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        //upon selection here we must calculate the relation between task and N60
        //https://www.globalsecurity.org/military/library/policy/army/fm/5-410/5-410_chapt13.pdf formulas provided here

        if (SoilTO.Est_Eta != null && SoilTO.Est_Eta.Value.HasValue)
        {
            // Inputs are checked in the order Eta, then Cn, then Nspt, and only the first missing
            // one is reported.
            if (SoilTO.Est_NormalizationCoefficientCn != null && SoilTO.Est_NormalizationCoefficientCn.Value.HasValue)
            {
                if (SoilTO.Est_Nspt != null && SoilTO.Est_Nspt.Value.HasValue)
                {
                    // Computes Eta / 60 * Cn * Nspt and drops the fraction instead of rounding.
                    // For example, Eta 72, Cn 1.1 and Nspt 20 give 1.2 * 1.1 * 20 = 26.4, stored
                    // as 26.
                    SoilTO.Est_NFirst60 =
                        new PhysicalPure(Math.Truncate(SoilTO.Est_Eta.Value.Value / 60d *
                                                       SoilTO.Est_NormalizationCoefficientCn.Value.Value *
                                                       SoilTO.Est_Nspt.Value.Value));
                    _view.NFirst60Text.GetBindingExpression(UI.Component.View.BrilavioTextBox.PhysicalBaseProperty)
                        .UpdateTarget();
                }
                else
                    MessageBox.Show(SoilPropertyRes.Warning_NsptUnspecified, "Warning", MessageBoxButton.OK);
            }
            else
                MessageBox.Show(SoilPropertyRes.Warning_CnUnspecified, "Warning", MessageBoxButton.OK);
        }
        else
            MessageBox.Show(SoilPropertyRes.Warning_etaUnspecified, "Warning", MessageBoxButton.OK);

        // Clears the relation list whether or not a value was stored.
        RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
    }

    /// <summary>
    /// Created on first access and cached in _calculateCNCommand, and bound to
    /// ExecuteCalculateCNCommand.
    /// </summary>
    public RelayCommand CalculateCNCommand
    {
        get
        {
            return _calculateCNCommand
                   ?? (_calculateCNCommand =
                       new RelayCommand(ExecuteCalculateCNCommand));
        }
    }
}
