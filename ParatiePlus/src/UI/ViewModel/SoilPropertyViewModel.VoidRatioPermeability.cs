/*
 * Estimates soil parameters for the soil property editor from pop-up lists of correlations. It
 * covers unit weights from the void ratio or typical values, the void ratio from seismic
 * velocities or typical values, average permeability from D10 or typical values, and a list of
 * correlations for a granular modulus. Each Execute…Command method builds a list of
 * SoilEstimateRelation2Row rows, shows it as a RelationsListForSoilEstimate next to its button on
 * RelationListCanvas, and hooks a SelectionChanged handler. That handler maps the chosen row's
 * index to a formula or constant, writes the result into SoilTO, refreshes the bound text boxes
 * with UpdateTarget and empties the canvas to close the list. Row order in each list must
 * therefore match the case numbers in its handler, and most missing inputs only raise a warning
 * box.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.UI.Component.Formula;
using ParatiePlus.UI.Component.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.UI.ViewModel
{
    public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Handles a pick in the unit-weight relation list: the selected index decides how
        /// Est_GammaDry and Est_GammaSat are set, always as a multiple of the water unit weight.
        /// </summary>
        private void Wgts_e_Calculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every branch scales by this water unit weight, so the stored weights are in whatever
            // units GetGammaWater returns.
            PhysicalUnitWeight gammaw = ServiceLocator.MainModelService.GetGammaWater();
            // The index is the row position in the relation list, so it must line up with the case
            // numbers below.
            int kindOfCalculation = ((Selector)sender).SelectedIndex;
            switch (kindOfCalculation)
            {
                case 0:     // e_calc:
                    // Case 0 derives both weights from the void ratio e and specific gravity G:
                    // dry = γw·G/(1+e), saturated = γw·(G+e)/(1+e), with each ratio rounded to two
                    // decimals before scaling. For G = 2.65 and e = 0.65, the ratios are 1.606 →
                    // 1.61 and 2.0 → 2.00.
                    if (SoilTO.Est_VoidRatioE != null)
                    {
                        if (SoilTO.Est_VoidRatioE.Value.HasValue)
                        {
                            // A null property and one without a value are treated alike, with the
                            // same warning and no change to the weights.
                            if (SoilTO.Est_SpecificGravityG != null)
                            {
                                if (SoilTO.Est_SpecificGravityG.Value.HasValue)
                                {
                                    SoilTO.Est_GammaDry = new PhysicalUnitWeight(gammaw * new PhysicalPure(Math.Round((SoilTO.Est_SpecificGravityG.Value.Value) / (1 + SoilTO.Est_VoidRatioE.Value.Value), 2)));
                                    SoilTO.Est_GammaSat = new PhysicalUnitWeight(gammaw * new PhysicalPure(Math.Round((SoilTO.Est_SpecificGravityG.Value.Value + SoilTO.Est_VoidRatioE.Value.Value) / (1 + SoilTO.Est_VoidRatioE.Value.Value), 2)));
                                }
                                else
                                {
                                    MessageBox.Show("Specific gravity is unassigned", "Warning", MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Specific gravity is unassigned", "Warning", MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            MessageBox.Show("Illegal void ratio e", "Warning", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Illegal void ratio e", "Warning", MessageBoxButton.OK);
                    }
                    break;

                case 1:     // typ. for gravelly soils                                                  
                    // Cases 1 to 6 ignore e and G and use fixed ratios to γw, e.g. gravel gets
                    // 1.85·γw dry and 2.15·γw saturated.
                    SoilTO.Est_GammaDry = new PhysicalUnitWeight(gammaw * 1.85);
                    SoilTO.Est_GammaSat = new PhysicalUnitWeight(gammaw * 2.15);
                    break;

                case 2:     // typ. for sandy soils;
                    SoilTO.Est_GammaDry = new PhysicalUnitWeight(gammaw * 1.75);
                    SoilTO.Est_GammaSat = new PhysicalUnitWeight(gammaw * 2.1);
                    break;

                case 3:     // typ. for sandy and culayey soils
                    SoilTO.Est_GammaDry = new PhysicalUnitWeight(gammaw * 1.6);
                    SoilTO.Est_GammaSat = new PhysicalUnitWeight(gammaw * 2);
                    break;

                case 4:     // typ. for clayey soils;
                    SoilTO.Est_GammaDry = new PhysicalUnitWeight(gammaw * 1.6);
                    SoilTO.Est_GammaSat = new PhysicalUnitWeight(gammaw * 1.95);
                    break;

                case 5:     // typ. for organic soils;
                    SoilTO.Est_GammaDry = new PhysicalUnitWeight(gammaw * 1.2);
                    SoilTO.Est_GammaSat = new PhysicalUnitWeight(gammaw * 1.75);
                    break;

                case 6:     // typ. for peat;
                    SoilTO.Est_GammaDry = new PhysicalUnitWeight(gammaw * 0.5);
                    SoilTO.Est_GammaSat = new PhysicalUnitWeight(gammaw * 1.3);
                    break;

                case 7: // based on DMT
                    {
                        // Case 7 reads the DMT unit-weight ratio without a null check; here the
                        // product γ·γw is rounded to two decimals, not the ratio as in case 0.
                        double gamrat = _dMT_gammaratio.Value.Value;
                        double gamsat = gamrat * gammaw;
                        SoilTO.Est_GammaSat = new PhysicalUnitWeight(Math.Round(gamsat, 2));
                        // Without a specific gravity only Est_GammaSat is updated, and no warning
                        // is shown.
                        if (SoilTO.Est_SpecificGravityG != null)
                        {
                            if (SoilTO.Est_SpecificGravityG.Value.HasValue)
                            {
                                // Back-calculates e from the saturated ratio, then the dry weight
                                // as in case 0. With a ratio of 1.9 and G = 2.65, e = 0.75/0.9 =
                                // 0.833 and G/(1+e) = 1.4455 → 1.45.
                                double voidRatio = (SoilTO.Est_SpecificGravityG.Value.Value - gamrat) / (gamrat - 1);
                                SoilTO.Est_GammaDry = new PhysicalUnitWeight(gammaw * new PhysicalPure(Math.Round((SoilTO.Est_SpecificGravityG.Value.Value) / (1 + voidRatio), 2)));
                            }
                        }
                    }
                    break;

                default:
                    break;
            }

            (_view.DryWgtEText).GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            (_view.SatWgtEText).GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            (_view.sumDryWgtEText).GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            (_view.sumSatWgtEText).GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();

            // After the four text boxes above are refreshed to show the new weights, removing
            // every child of RelationListCanvas closes the pop-up list. This happens for every
            // index, even those that changed nothing.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        /// <summary>
        ///     Gets the CalculateVoidratio_VpVsCommand.
        /// </summary>
        public RelayCommand CalculateVoidratio_VpVsCommand
        {
            // The command is created on first access and the same instance is returned afterwards.
            get { return _CalculateVoidratio_VpVsCommand ?? (_CalculateVoidratio_VpVsCommand = new RelayCommand(() => ExecuteCalculateVoidratio_VpVsCommand())); }
        }

        /// <summary>
        ///     Method to invoke when the CalculateVoidratio_VpVsCommand command is executed.
        /// </summary>
        private void ExecuteCalculateVoidratio_VpVsCommand()
        {
            logger.Debug("ExecuteCalculateVoidratio_VpVsCommand");
            // Row positions here become the SelectedIndex values handled in
            // Voidratio_VpVs_SelectionChanged, so adding or reordering rows needs a matching
            // change there.
            ObservableCollection<SoilEstimateRelation2Row> RelationsListItemsSourceMut = new ObservableCollection<SoilEstimateRelation2Row>();
            // Rows 0 to 3 are the same relation with νsk = 0.40, 0.30, 0.20 and 0.10, and they map
            // to FotiLaiLancellottaVoidratio(0.4 … 0.1) in that order.
            SoilEstimateRelation2Row relation = new SoilEstimateRelation2Row("Foti et al (2002)", null, "νsk=0.40");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("Foti et al (2002)", null, "νsk=0.30");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("Foti et al (2002)", null, "νsk=0.20");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("Foti et al (2002)", null, "νsk=0.10");
            RelationsListItemsSourceMut.Add(relation);
            // Rows 4 to 7 set typical void ratios held in the typGravel_e0, typSand_e0, typSilt_e0
            // and typClay_e0 fields.
            relation = new SoilEstimateRelation2Row("typ. for gravelly soils", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("typ. for sandy soils", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("typ. for silty soils", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("typ. for clays", null, "");
            RelationsListItemsSourceMut.Add(relation);

            // The DMT row is appended only when the ratio exists and is positive, so index 8 can
            // only be picked in that case.
            if (_dMT_gammaratio != null)
            {
                if (_dMT_gammaratio.Value.HasValue)
                {
                    if (_dMT_gammaratio.Value.Value > 0)
                    {
                        relation = new SoilEstimateRelation2Row("based on DMT", null, "");
                        RelationsListItemsSourceMut.Add(relation);
                    }
                }
            }

            // A new list is placed beside the button on RelationListCanvas each time the command
            // runs; 235 is passed through as given.
            RelationsListForSoilEstimate relationsList = new RelationsListForSoilEstimate(_view.Voidratio_VsVp_Button, RelationListCanvas, 235);
            relationsList.RelationsListItemsSource = RelationsListItemsSourceMut.ToList();
            // Selecting a row runs Voidratio_VpVs_SelectionChanged, which also clears the canvas
            // again.
            relationsList.RelationsListBox.SelectionChanged += Voidratio_VpVs_SelectionChanged;
        }

        /// <summary>
        /// Computes a void ratio from Est_Vs, Est_Vp and G for the given νsk and returns it rounded
        /// to two decimals. It returns -1 after showing a warning when an input is missing or no
        /// valid root exists, so callers test for a non-negative result.
        /// </summary>
        private double FotiLaiLancellottaVoidratio(double nusk)
        {
            double res = -1;
            if (SoilTO.Est_Vs != null)
            {
                if (SoilTO.Est_Vs.Value.HasValue)
                {
                    if (SoilTO.Est_Vp != null)
                    {
                        if (SoilTO.Est_Vp.Value.HasValue)
                        {
                            if (SoilTO.Est_SpecificGravityG != null)
                            {
                                if (SoilTO.Est_SpecificGravityG.Value.HasValue)
                                {
                                    // trasf is the value of 1 velocity unit of
                                    // UomSystemEnum.M_KN_S_K in the current system, so dividing by
                                    // it expresses Vs and Vp in M_KN_S_K units before they meet
                                    // the fixed constants below.
                                    double trasf = (new PhysicalVelocity(UomSystem.Convert(new PhysicalVelocity(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem))).Value.Value;
                                    double Vs = SoilTO.Est_Vs.Value.Value / trasf;
                                    double Vp = SoilTO.Est_Vp.Value.Value / trasf;
                                    double G = SoilTO.Est_SpecificGravityG.Value.Value;
                                    // Here the water term is fixed at 1, so b = G − 1 is
                                    // dimensionless; this does not use the service value used by
                                    // the unit-weight handler.
                                    double gammaw = 1;
                                    double Ew = 2.2e6;
                                    double b = G - gammaw;
                                    // delta is the discriminant of b·x² − G·x + Ew/D = 0, where D
                                    // = Vp² − 2·Vs²·(1−νsk)/(1−2νsk). For G = 2.65, νsk = 0.3, Vs
                                    // = 200 and Vp = 1600: D = 2.56e6 − 140000 = 2.42e6,
                                    // 4·1.65·2.2e6/D = 6.0, and delta = 7.0225 − 6.0 = 1.0225.
                                    double delta = G * G - 4 * b * Ew / (Vp * Vp - 2 * Vs * Vs * ((1 - nusk) / (1 - 2 * nusk)));
                                    // A negative delta has no real root; this also covers D = 0,
                                    // where the quotient becomes infinite and delta falls to minus
                                    // infinity.
                                    if (delta < 0)
                                    {
                                        MessageBox.Show("Vp/Vs out of valid range", "Warning", MessageBoxButton.OK);
                                    }
                                    else
                                    {
                                        // Takes the smaller root x and converts it with x/(1−x).
                                        // In the example, x = (2.65 − 1.0112)/3.3 = 0.4966, so e =
                                        // 0.4966/0.5034 = 0.987 → 0.99.
                                        double sr = (G - Math.Sqrt(delta)) / (2 * b);
                                        // x/(1−x) is positive only when 0 < x < 1; a negative D
                                        // makes sqrt(delta) exceed G, so x < 0 and this branch
                                        // warns instead.
                                        if (sr / (1 - sr) > 0)
                                        {
                                            res = Math.Round(sr / (1 - sr), 2);
                                        }
                                        else
                                        {
                                            MessageBox.Show("Out of applicability", "Warning", MessageBoxButton.OK);
                                        }
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("Specific gravity is unassigned", "Warning", MessageBoxButton.OK);
                                }
                            }
                            else
                            {
                                MessageBox.Show("Specific gravity is unassigned", "Warning", MessageBoxButton.OK);
                            }
                        }
                        else
                        {
                            MessageBox.Show("Vs and/or Vp missing", "Warning", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Vs and/or Vp missing", "Warning", MessageBoxButton.OK);
                    }
                }
                else
                {
                    MessageBox.Show("Vs and/or Vp missing", "Warning", MessageBoxButton.OK);
                }
            }
            else
            {
                MessageBox.Show("Vs and/or Vp missing", "Warning", MessageBoxButton.OK);
            }

            // Still -1 on every failure path, since res is set only on success.
            return res;
        }

        /// <summary>
        /// Handles a pick in the void-ratio list and writes Est_VoidRatioE; the case numbers follow
        /// the row order built in ExecuteCalculateVoidratio_VpVsCommand.
        /// </summary>
        private void Voidratio_VpVs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            double res = 0;
            int kindOfCalculation = ((Selector)sender).SelectedIndex;
            switch (kindOfCalculation)
            {
                case 0: // Foti et al (2002) vSK=0.4
                    res = FotiLaiLancellottaVoidratio(0.4);
                    // A negative result is the -1 failure value; the warning has already been
                    // shown and Est_VoidRatioE keeps its previous value.
                    if (res >= 0)
                    {
                        SoilTO.Est_VoidRatioE = new PhysicalPure(res);
                    }
                    break;

                case 1:     // Foti et al (2002) vSK=0.3
                    res = FotiLaiLancellottaVoidratio(0.3);
                    if (res >= 0)
                    {
                        SoilTO.Est_VoidRatioE = new PhysicalPure(res);
                    }
                    break;

                case 2:     // Foti et al (2002) vSK=0.2
                    res = FotiLaiLancellottaVoidratio(0.2);
                    if (res >= 0)
                    {
                        SoilTO.Est_VoidRatioE = new PhysicalPure(res);
                    }
                    break;

                case 3:     // Foti et al (2002) vSK=0.1
                    res = FotiLaiLancellottaVoidratio(0.1);
                    if (res >= 0)
                    {
                        SoilTO.Est_VoidRatioE = new PhysicalPure(res);
                    }
                    break;

                case 4:     // typ. for gravelly soils
                    // Cases 4 to 7 copy a fixed typical void ratio and need no other input.
                    SoilTO.Est_VoidRatioE = new PhysicalPure(typGravel_e0);
                    break;

                case 5:     // typ. for sandy soils
                    SoilTO.Est_VoidRatioE = new PhysicalPure(typSand_e0);
                    break;

                case 6:     // typ. for silty soils
                    SoilTO.Est_VoidRatioE = new PhysicalPure(typSilt_e0);
                    break;

                case 7:     // typ for clays
                    SoilTO.Est_VoidRatioE = new PhysicalPure(typClay_e0);
                    break;

                case 8: // DMT
                    // The ratio is read without a null check; the DMT row is only listed when it
                    // holds a positive value.
                    double gamrat = _dMT_gammaratio.Value.Value;
                    if (SoilTO.Est_SpecificGravityG != null)
                    {
                        if (SoilTO.Est_SpecificGravityG.Value.HasValue)
                        {
                            // Uses the same back-calculation as the unit-weight handler, but
                            // rounds to three decimals instead of two: a ratio of 1.9 with G =
                            // 2.65 gives 0.833. Without G nothing is written and no warning
                            // appears.
                            double var = (SoilTO.Est_SpecificGravityG.Value.Value - gamrat) / (gamrat - 1);
                            SoilTO.Est_VoidRatioE = new PhysicalPure(Math.Round(var, 3));
                        }
                    }
                    break;

                default:
                    break;
            }

            (_view.VoidEText).GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();

            // Only the void-ratio box is refreshed; the unit weights are not recomputed from the
            // new e until the unit-weight list is used again.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        /// <summary>
        ///     Gets the CalculateAvgPermCommand.
        /// </summary>
        public RelayCommand CalculateAvgPermCommand
        {
            // Lazily created and then reused, like the other commands here.
            get { return _CalculateAvgPermCommand ?? (_CalculateAvgPermCommand = new RelayCommand(() => ExecuteCalculateAvgPermCommand())); }
        }

        /// <summary>
        ///     Method to invoke when the CalculateAvgPermCommand command is executed.
        /// </summary>
        private void ExecuteCalculateAvgPermCommand()
        {
            logger.Debug("ExecuteCalculateAvgPermCommand");
            ObservableCollection<SoilEstimateRelation2Row> RelationsListItemsSourceMut = new ObservableCollection<SoilEstimateRelation2Row>();
            // Only the Hazen row carries an expression object; the other rows pass null. Rows 0 to
            // 5 map to the cases in AvgPermCalcul_SelectionChanged.
            SoilEstimateRelation2Row relation = new SoilEstimateRelation2Row("Hazen eqn.", new HazenExpression(), "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("Coarse clean gravel", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("sandy gravels", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("fine sands", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("silty soils", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("clays (upperbound)", null, "");
            RelationsListItemsSourceMut.Add(relation);

            // Shown beside the average-permeability button on the shared canvas.
            RelationsListForSoilEstimate relationsList = new RelationsListForSoilEstimate(_view.AvgPerm_Button, RelationListCanvas, 235);
            relationsList.RelationsListItemsSource = RelationsListItemsSourceMut.ToList();
            // Selecting a row runs AvgPermCalcul_SelectionChanged, which writes
            // Est_AveragePermeabilityCoeff and closes the list.
            relationsList.RelationsListBox.SelectionChanged += AvgPermCalcul_SelectionChanged;
        }

        private void AvgPermCalcul_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            PhysicalUnitWeight gammaw = ServiceLocator.MainModelService.GetGammaWater();
            // trasf is one permeability unit of UomSystemEnum.M_KN_S_K converted to the current
            // system, so each constant below, written in M_KN_S_K units, is scaled into current
            // units.
            double trasf = (new PhysicalPermeabilityCoefficient(UomSystem.Convert(new PhysicalPermeabilityCoefficient(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem))).Value.Value;
            int kindOfCalc = ((Selector)sender).SelectedIndex;
            switch (kindOfCalc)
            {
                case 0: // Hazen eqn.
                    if (SoilTO.Est_D10 != null)
                    {
                        if (SoilTO.Est_D10.Value.HasValue)
                        {
                            // trasfLen is 0.01 length units of M_KN_S_K in the current system, so
                            // d10 counts D10 in steps of that size. If the conversion leaves 0.01
                            // unchanged, a D10 of 0.002 gives d10 = 0.2.
                            double trasfLen = (new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.01), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem))).Value.Value;
                            double d10 = SoilTO.Est_D10.Value.Value / trasfLen;
                            // Hazen's relation with unit coefficient: k = d10² in M_KN_S_K
                            // permeability units, so the example gives 0.04 before scaling by
                            // trasf.
                            SoilTO.Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(trasf * d10 * d10);
                        }
                        else
                        {
                            MessageBox.Show("Missing D10", "Warning", MessageBoxButton.OK);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Missing D10", "Warning", MessageBoxButton.OK);
                    }
                    break;

                case 1: // Coarse clean gravel
                    // Cases 1 to 5 are fixed coefficients falling from 1e-2 for coarse clean
                    // gravel to 1e-8 for clays, all in M_KN_S_K units.
                    SoilTO.Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(trasf * 1e-2);
                    break;

                case 2: // sandy gravels
                    SoilTO.Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(trasf * 5e-4);
                    break;

                case 3: // fine sands
                    SoilTO.Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(trasf * 1e-5);
                    break;

                case 4: // slty soils
                    SoilTO.Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(trasf * 5e-7);
                    break;

                case 5: //  clays (upperbound)
                    SoilTO.Est_AveragePermeabilityCoeff = new PhysicalPermeabilityCoefficient(trasf * 1e-8);
                    break;

                default:
                    break;
            }

            (_view.AvgPermEText).GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            (_view.sumAvgPermEText).GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();

            // Runs after the permeability box and its summary box are refreshed, for every index.
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        /// <summary>
        ///     Gets the CalculateGranEvcCommand.
        /// </summary>
        public RelayCommand CalculateGranEvcCommand
        {
            // Lazily created on first access and reused afterwards.
            get { return _CalculateGranEvcCommand ?? (_CalculateGranEvcCommand = new RelayCommand(() => ExecuteCalculateGranEvcCommand())); }
        }

        /// <summary>
        ///     Method to invoke when the CalculateGranEvcCommand command is executed.
        /// </summary>
        private void ExecuteCalculateGranEvcCommand()
        {
            logger.Debug("ExecuteCalculateGranEvcCommand");
            ObservableCollection<SoilEstimateRelation2Row> RelationsListItemsSourceMut = new ObservableCollection<SoilEstimateRelation2Row>();
            // Builds four rows whose order gives the indices passed to
            // GranEvcCalcul_SelectionChanged.
            SoilEstimateRelation2Row relation = new SoilEstimateRelation2Row("2.5 Nspt [MPa]", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("α·qc [CPT]", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("0.8·G0", null, "");
            RelationsListItemsSourceMut.Add(relation);
            relation = new SoilEstimateRelation2Row("0.9·M (DMT)", null, "");
            RelationsListItemsSourceMut.Add(relation);

            // Shown beside granEvcButton on the same canvas used by the other lists.
            RelationsListForSoilEstimate relationsList = new RelationsListForSoilEstimate(_view.granEvcButton, RelationListCanvas, 235);
            relationsList.RelationsListItemsSource = RelationsListItemsSourceMut.ToList();
            // The handler is attached to this list only; each run of the command creates a new
            // list and subscription.
            relationsList.RelationsListBox.SelectionChanged += GranEvcCalcul_SelectionChanged;
        }
    }
}
