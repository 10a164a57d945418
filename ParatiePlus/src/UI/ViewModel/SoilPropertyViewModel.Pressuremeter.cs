/*
 * Estimates pressuremeter-related soil parameters for the soil property editor, mostly through
 * quick-pick relation lists. Several commands fill a list of labelled rows and hand it to a
 * RelationsListForSoilEstimate drawn on RelationListCanvas next to a view control. Each also
 * subscribes a SelectionChanged handler, which maps the picked index to a coefficient or formula,
 * writes the result into SoilTO, clears the canvas and raises the SoilTO change notification. The
 * limit-pressure pickers keep their coefficients in the cNspt and cQc fields between the command
 * that builds the list and the handler that applies it. The bond commands turn the soil type
 * chosen in Doix and Est_Pl into IGU and IRS coefficients and unit skin frictions, store them, and
 * list the stored values.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.galasoft.ch/mvvm/getstarted
    /// </para>
    /// </summary>
    public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
    {
        #region Commands Methods
        /// <summary>
        /// Maps the picked row to Alpha_up: index 0 gives 0, index 1 gives 1 and index 2 gives
        /// 0.70. Any other index, including -1 when the selection is cleared, leaves alpha at 0.
        /// Removing every child of RelationListCanvas closes the pick list, and
        /// RaisePropertyChanged on SoilTOPropertyName makes bindings reread the whole SoilTO.
        /// </summary>
        private void AlphaUpCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Stage CurrentStage = ServiceLocator.ApplicationService.CurrentStage;
            DesignAssumption DesignAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;

            double alpha = 0;
            switch (((Selector)sender).SelectedIndex)
            {
                case 0:
                    alpha = 0;
                    break;
                case 1:
                    alpha = 1;
                    break;
                case 2:
                    alpha = 0.70;
                    break;
            }

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            SoilTO.Alpha_up = new PhysicalPure(alpha);
            RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the CalculateAlphaDown.
        /// </summary>
        public RelayCommand CalculateAlphaDownCommand
        {
            // Creates the command on first access and returns the cached instance afterwards, so
            // bindings keep receiving the same RelayCommand.
            get
            {
                return _calculateAlphaDownCommand
                    ?? (_calculateAlphaDownCommand = new RelayCommand(ExecuteCalculateAlphaDownCommand));
            }
        }

        /// <summary>
        /// Builds the three Alpha_down choices and shows them anchored to the CalculateAlphaDown
        /// control on RelationListCanvas. The row order must match the indexes tested in
        /// AlphaDownCalculation_SelectionChanged. Each run creates a new list and a new handler
        /// subscription.
        /// </summary>
        private void ExecuteCalculateAlphaDownCommand()
        {
            logger.Debug("ExecuteCalculateAlphaDownCommand");
            ObservableCollection<SoilEstimateRelation2Row> lis = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row litem = new SoilEstimateRelation2Row("default: 0", null, String.Empty);
            lis.Add(litem);

            litem = new SoilEstimateRelation2Row("soft clays : 2.5", null, String.Empty);
            lis.Add(litem);

            litem = new SoilEstimateRelation2Row("stiff clays : 2", null, String.Empty);
            lis.Add(litem);

            RelationsListForSoilEstimate RelationList = new RelationsListForSoilEstimate(_view.CalculateAlphaDown, RelationListCanvas, 235) { RelationsListItemsSource = lis.ToList() };
            RelationList.RelationsListBox.SelectionChanged += new SelectionChangedEventHandler(AlphaDownCalculation_SelectionChanged);
        }

        /// <summary>
        /// Applies the picked row: index 1 gives 2.5, index 2 gives 2, and index 0 or any unmatched
        /// index gives 0. The canvas is cleared before SoilTO is updated, so the list disappears
        /// whatever was picked.
        /// </summary>
        private void AlphaDownCalculation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            double alpha = 0;
            switch (((Selector)sender).SelectedIndex)
            {
                case 0:
                    alpha = 0;
                    break;
                case 1:
                    alpha = 2.5;
                    break;
                case 2:
                    alpha = 2;
                    break;
            }

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            SoilTO.Alpha_down = new PhysicalPure(alpha);
            RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the CalculatePhiP.
        /// </summary>
        public RelayCommand CalculatePhiPCommand
        {
            get
            {
                return _calculatePhiPCommand
                    ?? (_calculatePhiPCommand = new RelayCommand(ExecuteCalculatePhiPCommand));
            }
        }

        /// <summary>
        /// Offers the single relation written in the row label; PhiPCalculate_SelectionChanged
        /// evaluates it when that row, index 0, is picked.
        /// </summary>
        private void ExecuteCalculatePhiPCommand()
        {
            logger.Debug("ExecuteCalculateAlphaDownCommand");

            ObservableCollection<SoilEstimateRelation2Row> lis = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row litem = new SoilEstimateRelation2Row("tg(øp) = tg(øCV)/1.5", null, String.Empty);
            lis.Add(litem);
           
            RelationsListForSoilEstimate RelationList = new RelationsListForSoilEstimate(_view.CalculatePhiP, RelationListCanvas, 235) { RelationsListItemsSource = lis.ToList() };
            RelationList.RelationsListBox.SelectionChanged += new SelectionChangedEventHandler(PhiPCalculate_SelectionChanged);
        }

        private void PhiPCalculate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            double phiP = 0;

            // Without a ResistanceClayFiCV value phiP stays 0, and that 0 is still written to
            // ResistanceClayFiP below.
            if (SoilTO?.ResistanceClayFiCV?.Value != null)
            {
                if ((sender as Selector).SelectedIndex == 0)
                {
                    // Converts degrees to radians, divides the tangent by 1.5 and converts back.
                    // For FiCV = 30: tan 30° ≈ 0.5774, divided by 1.5 ≈ 0.3849, atan ≈ 21.05°,
                    // stored after rounding as 21.
                    phiP = Math.Atan(Math.Tan((Double)SoilTO.ResistanceClayFiCV.Value *
                                         Math.PI / 180) / 1.5) * 180 / Math.PI;
                }
            }



            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
            // Math.Round with 0 digits keeps whole degrees, and midpoints go to the even integer
            // under the default rounding mode.
            SoilTO.ResistanceClayFiP = new PhysicalAngle(Math.Round(phiP, 0));
            RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ShowKaKpEstimator.
        /// </summary>
        public RelayCommand ShowKaKpEstimatorCommand
        {
            get
            {
                return _showKaKpEstimatorCommand
                    ?? (_showKaKpEstimatorCommand = new RelayCommand(ExecuteShowKaKpEstimatorCommand));
            }
        }

        /// <summary>
        /// Opens the thrust coefficient dialog modally, seeded with the soil's Mohr-Coulomb
        /// friction angle and zero Delta, Beta, Kh and Kv. It then copies the dialog's Ka and
        /// averaged Kp back into SoilTO.
        /// </summary>
        private void ExecuteShowKaKpEstimatorCommand()
        {
            ThrustCoeffView P_RDT_TEM = new ThrustCoeffView();
            ThrustCoeffViewModel Par_RDT_TEM = (ThrustCoeffViewModel)P_RDT_TEM.DataContext;
            Par_RDT_TEM.CallFromHelpYes = false;

            // Reads the nested Value.Value directly, so ResistanceMohrCoulombFi and its value must
            // be set before this command runs.
            Par_RDT_TEM.Phi = new PhysicalAngle(SoilTO.ResistanceMohrCoulombFi.Value.Value);
            Par_RDT_TEM.Delta = new PhysicalAngle(0);
            Par_RDT_TEM.Beta = new PhysicalAngle(0);
            Par_RDT_TEM.Kh = new PhysicalPure(0);
            Par_RDT_TEM.Kv = new PhysicalPure(0);
            // ShowDialog blocks until the window closes. Ka and Kp_Averaged are read afterwards
            // without checking how the dialog was closed.
            P_RDT_TEM.ShowDialog();


            SoilTO.ResistanceMohrCoulombKa = new PhysicalPure(Par_RDT_TEM.Ka);
            SoilTO.ResistanceMohrCoulombKp = new PhysicalPure(Par_RDT_TEM.Kp_Averaged);
            RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the CalculatePl.
        /// </summary>
        public RelayCommand CalculatePlCommand
        {
            get
            {
                return _CalculatePlCommand
                    ?? (_CalculatePlCommand = new RelayCommand(ExecuteCalculatePlCommand));
            }
        }

        /// <summary>
        /// Chooses the limit-pressure coefficients from SoilTO.Behaviour and stores them in cNspt
        /// and cQc, where PlCalcul_SelectionChanged reads them. The labels shown must stay in step
        /// with these numbers and with the row order, where 0 is Nspt and 1 is qc.
        /// </summary>
        private void ExecuteCalculatePlCommand()
        {
            logger.Debug("ExecuteCalculatePlCommand");
            string txtnspt = String.Empty;
            string txtqc = String.Empty;
            // SAND_GRAVEL takes 50 and 0.125, CLAY reaches the second branch with 67 and 0.33, and
            // every other behaviour falls through to 50 and 0.285.
            if (SoilTO.Behaviour == SoilBehaviourEnum.SAND_GRAVEL)
            {
                txtnspt = "50 Nspt [kPa]";
                txtqc = "0.125 qc [CPT]";
                cNspt = 50;
                cQc = 0.125;
            }
            else if ((SoilTO.Behaviour == SoilBehaviourEnum.SAND_GRAVEL) || (SoilTO.Behaviour == SoilBehaviourEnum.CLAY))
            {
                txtnspt = "67 Nspt [kPa]";
                txtqc = "0.33 qc [CPT]";
                cNspt = 67;
                cQc = 0.33;
            }
            else
            {
                txtnspt = "50 Nspt [kPa]";
                txtqc = "0.285 qc [CPT]";
                cNspt = 50;
                cQc = 0.285;
            }
            ObservableCollection<SoilEstimateRelation2Row> lis = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row litem = new SoilEstimateRelation2Row(txtnspt, null, "");
            lis.Add(litem);

            litem = new SoilEstimateRelation2Row(txtqc, null, "");
            lis.Add(litem);

            // Anchors the list at PLbutton; the handler shows its result through PLtext.
            RelationsListForSoilEstimate RelationList = new RelationsListForSoilEstimate(_view.PLbutton, RelationListCanvas, 235) { RelationsListItemsSource = lis.ToList() };
            RelationList.RelationsListBox.SelectionChanged += new SelectionChangedEventHandler(PlCalcul_SelectionChanged);
        }

        /// <summary>
        /// Computes Est_Pl from the picked row: index 0 uses cNspt times Nspt and index 1 uses cQc
        /// times qc. A missing input shows a warning and leaves Est_Pl as it was, while the text
        /// box refresh and the canvas clear below still run. Any other index changes nothing.
        /// </summary>
        private void PlCalcul_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (((Selector)sender).SelectedIndex)
            {
                case 0:
                    if (SoilTO.Est_Nspt != null)
                    {
                        if (SoilTO.Est_Nspt.Value != null)
                        {
                            // Converts one pressure unit from the M_KN_S_K system into the current
                            // unit system, so cNspt·Nspt, taken in M_KN_S_K, comes out in current
                            // units. With M_KN_S_K current, p1 = 1, and Nspt = 20 with cNspt = 50
                            // gives Est_Pl = 1000.
                            PhysicalPressure pressure = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem));
                            Double p1 = pressure.Value.Value;
                            SoilTO.Est_Pl = new PhysicalPressure(cNspt * p1 * (double)SoilTO.Est_Nspt.Value);
                        }
                        else
                            MessageBox.Show("Missing Nspt", "Warning", MessageBoxButton.OK);
                    }
                    else
                        MessageBox.Show("Missing Nspt", "Warning", MessageBoxButton.OK);
                    break;

                case 1:
                    if (SoilTO.Est_TipResistanceQc != null)
                    {
                        if (SoilTO.Est_TipResistanceQc.Value != null)
                        {
                            // qc is used as stored, with no unit factor, so Est_Pl takes the units
                            // of Est_TipResistanceQc. For example, qc = 8000 with cQc = 0.125
                            // gives 1000.
                            SoilTO.Est_Pl = new PhysicalPressure(cQc * (double)SoilTO.Est_TipResistanceQc.Value);
                        }
                        else
                            MessageBox.Show("Missing qc", "Warning", MessageBoxButton.OK);
                    }
                    else
                        MessageBox.Show("Missing qc", "Warning", MessageBoxButton.OK);
                    break;

            }
            // Pushes the new Est_Pl into PLtext by refreshing its PhysicalBase binding directly,
            // because this handler raises no SoilTO property change.
            _view.PLtext.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        /// <summary>
        /// Gets the CalculatePl.
        /// </summary>
        public RelayCommand CalculatePl1Command
        {
            get
            {
                return _CalculatePl1Command
                    ?? (_CalculatePl1Command = new RelayCommand(ExecuteCalculatePl1Command));
            }
        }

        /// <summary>
        /// Makes the same coefficient choice and list as ExecuteCalculatePlCommand, but anchors at
        /// PLbutton1 and wires Pl1Calcul_SelectionChanged. Both commands write the same cNspt and
        /// cQc fields.
        /// </summary>
        private void ExecuteCalculatePl1Command()
        {
            logger.Debug("ExecuteCalculatePl1Command");
            string txtnspt = String.Empty;
            string txtqc = String.Empty;
            if (SoilTO.Behaviour == SoilBehaviourEnum.SAND_GRAVEL)
            {
                txtnspt = "50 Nspt [kPa]";
                txtqc = "0.125 qc [CPT]";
                cNspt = 50;
                cQc = 0.125;
            }
            else if ((SoilTO.Behaviour == SoilBehaviourEnum.SAND_GRAVEL) || (SoilTO.Behaviour == SoilBehaviourEnum.CLAY))
            {
                txtnspt = "67 Nspt [kPa]";
                txtqc = "0.33 qc [CPT]";
                cNspt = 67;
                cQc = 0.33;
            }
            else
            {
                txtnspt = "50 Nspt [kPa]";
                txtqc = "0.285 qc [CPT]";
                cNspt = 50;
                cQc = 0.285;
            }
            ObservableCollection<SoilEstimateRelation2Row> lis = new ObservableCollection<SoilEstimateRelation2Row>();
            SoilEstimateRelation2Row litem = new SoilEstimateRelation2Row(txtnspt, null, "");
            lis.Add(litem);

            litem = new SoilEstimateRelation2Row(txtqc, null, "");
            lis.Add(litem);

            RelationsListForSoilEstimate RelationList = new RelationsListForSoilEstimate(_view.PLbutton1, RelationListCanvas, 235) { RelationsListItemsSource = lis.ToList() };
            RelationList.RelationsListBox.SelectionChanged += new SelectionChangedEventHandler(Pl1Calcul_SelectionChanged);
        }

        /// <summary>
        /// Computes Est_Pl exactly as PlCalcul_SelectionChanged does and writes the same Est_Pl
        /// property; only the refreshed text box, PLtext1, differs.
        /// </summary>
        private void Pl1Calcul_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (((Selector)sender).SelectedIndex)
            {
                case 0:
                    if (SoilTO.Est_Nspt != null)
                    {
                        if (SoilTO.Est_Nspt.Value != null)
                        {
                            PhysicalPressure pressure = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem));
                            Double p1 = pressure.Value.Value;
                            SoilTO.Est_Pl = new PhysicalPressure(cNspt * p1 * (double)SoilTO.Est_Nspt.Value);
                        }
                        else
                            MessageBox.Show("Missing Nspt", "Warning", MessageBoxButton.OK);
                    }
                    else
                        MessageBox.Show("Missing Nspt", "Warning", MessageBoxButton.OK);
                    break;

                case 1:
                    if (SoilTO.Est_TipResistanceQc != null)
                    {
                        if (SoilTO.Est_TipResistanceQc.Value != null)
                        {
                            SoilTO.Est_Pl = new PhysicalPressure(cQc * (double)SoilTO.Est_TipResistanceQc.Value);
                        }
                        else
                            MessageBox.Show("Missing qc", "Warning", MessageBoxButton.OK);
                    }
                    else
                        MessageBox.Show("Missing qc", "Warning", MessageBoxButton.OK);
                    break;

            }
            _view.PLtext1.GetBindingExpression(BrilavioTextBox.PhysicalBaseProperty).UpdateTarget();

            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }


        /// <summary>
        /// Gets the CalculateAlphaQskin.
        /// </summary>
        public RelayCommand CalculateAlphaQskinCommand
        {
            // Created lazily like the other commands. It runs ExecuteCalculateAlphaQskinCommand,
            // which is public and can also be called directly.
            get
            {
                return _calculateAlphaQskinCommand
                    ?? (_calculateAlphaQskinCommand = new RelayCommand(ExecuteCalculateAlphaQskinCommand));
            }
        }
        /// <summary>
        /// Evaluates a linear skin-friction relation, a + b·pl, scaled by 1000. For a = 0.05, b =
        /// 0.1 and pl = 2: (0.05 + 0.2)·1000 = 250.
        /// </summary>
        private double qskin(double a, double b, double pl)
        {
            return (a + b * pl) * 1000;
        }

        /// <summary>
        /// Compares item with the localized SoilPropertyRes type names. On a match it overwrites
        /// all four ref outputs with that type's alpha pair and skin frictions; with no match it
        /// leaves them untouched. The result is true when SoilTO.Behaviour disagrees with the
        /// chosen type, for example Clay picked for a SAND_GRAVEL soil.
        /// </summary>
        private bool CalculateAlphaQskin(String item, PhysicalPressure pressure, 
                                         ref PhysicalPure alfaIGU, ref PhysicalPressure qskinuIGU, 
                                         ref PhysicalPure alfaIRS, ref PhysicalPressure qskinuIRS)
        {
            bool clayAlert = false;
            Project currentproject = ServiceLocator.MainModelService.GetProject();
            // Brings the limit pressure from project units into M_KN_S_K and then divides it by
            // 1000. qskin multiplies by 1000 again, and the caller treats the resulting qskinu
            // values as M_KN_S_K pressures.
            var p =UomSystem.Convert(pressure, currentproject.ProjectUom, UomSystemEnum.M_KN_S_K);
            ComboBoxItem Doix_Selez = (ComboBoxItem)_view.Doix.SelectedItem;
            p = p / 1000;
            // Each branch tests item against one localized label with an exact, case-sensitive
            // string comparison, so item must be the displayed text of the Doix selection.
            if (SoilPropertyRes.SoilType_Gravel.Equals(item))//Ghiaia
            {
                // Granular types flag a mismatch unless Behaviour is SAND_GRAVEL. Worked case:
                // Est_Pl = 2000 in M_KN_S_K gives p = 2, so IGU qskinu = (0 + 0.1·2)·1000 = 200
                // and IRS qskinu = (0.05 + 0.2)·1000 = 250.
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.SAND_GRAVEL;
                alfaIGU = new PhysicalPure(1.3);
                alfaIRS = new PhysicalPure(1.8);
                qskinuIGU = new PhysicalPressure(qskin(0, 0.1, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.05, 0.1, (double)p));
            }
            else if (SoilPropertyRes.SoilType_SandyGravel.Equals(item))//Ghiaia sabbiosa
            {
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.SAND_GRAVEL;
                alfaIGU = new PhysicalPure(1.2);
                alfaIRS = new PhysicalPure(1.6);
                qskinuIGU = new PhysicalPressure(qskin(0, 0.1, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.05, 0.1, (double)p));
            }
            else if (SoilPropertyRes.SoilType_GravellySand.Equals(item))//Sabbia ghiaiosa trachite
            {
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.SAND_GRAVEL;
                alfaIGU = new PhysicalPure(1.2);
                alfaIRS = new PhysicalPure(1.5);
                qskinuIGU = new PhysicalPressure(qskin(0, 0.1, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.05, 0.1, (double)p));
            }
            else if (SoilPropertyRes.SoilType_CoarseSand.Equals(item))
            {
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.SAND_GRAVEL;
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.4);
                qskinuIGU = new PhysicalPressure(qskin(0, 0.1, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.05, 0.1, (double)p));
            }
            else if (SoilPropertyRes.SoilType_MediumSand.Equals(item))//Sabbia media
            {
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.SAND_GRAVEL;
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.4);
                qskinuIGU = new PhysicalPressure(qskin(0, 0.1, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.05, 0.1, (double)p));
            }
            else if (SoilPropertyRes.SoilType_FineSand.Equals(item))//Sabbia fine
            {
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.SAND_GRAVEL;
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.4);
                qskinuIGU = new PhysicalPressure(qskin(0, 0.1, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.05, 0.1, (double)p));
            }
            else if (SoilPropertyRes.SoilType_SiltySand.Equals(item))//Sabbia limosa
            {
                // Silty sand accepts either SAND_GRAVEL or SILT behaviour without a flag.
                clayAlert = (SoilTO.Behaviour != SoilBehaviourEnum.SAND_GRAVEL) && (SoilTO.Behaviour != SoilBehaviourEnum.SILT);
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.4);
                qskinuIGU = new PhysicalPressure(qskin(0, 0.1, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.05, 0.1, (double)p));
            }
            else if (SoilPropertyRes.SoilType_Silt.Equals(item))//Limo
            {
                // Silt and Clay share the same skin-friction lines; they differ only in the alpha
                // pair and in the behaviour they expect.
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.SILT;
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.4);
                qskinuIGU = new PhysicalPressure(qskin(0.04, 0.06, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.10, 0.084, (double)p));
            }
            else if (SoilPropertyRes.SoilType_Clay.Equals(item))//Argilla
            {
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.CLAY;
                alfaIGU = new PhysicalPure(1.2);
                alfaIRS = new PhysicalPure(1.8);
                qskinuIGU = new PhysicalPressure(qskin(0.04, 0.06, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.10, 0.084, (double)p));
            }
            else if (SoilPropertyRes.SoilType_Marl.Equals(item))//Marna
            {
                // Marl, MarlyLimestone and WeatheredLimestone all expect ROCK and use identical
                // coefficients.
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.ROCK;
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.8);
                qskinuIGU = new PhysicalPressure(qskin(0.1, 0.05, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.13, 0.07, (double)p));
            }
            else if (SoilPropertyRes.SoilType_MarlyLimestone.Equals(item))//Calcare marnoso
            {
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.ROCK;
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.8);
                qskinuIGU = new PhysicalPressure(qskin(0.1, 0.05, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.13, 0.07, (double)p));
            }
            else if (SoilPropertyRes.SoilType_WeatheredLimestone.Equals(item))//Calcare alterato
            {
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.ROCK;
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.8);
                qskinuIGU = new PhysicalPressure(qskin(0.1, 0.05, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.13, 0.07, (double)p));
            }
            else if (SoilPropertyRes.SoilType_WeatheredRock.Equals(item))
            {
                // WeatheredRock also expects ROCK but has its own alpha pair and skin-friction
                // lines.
                clayAlert = SoilTO.Behaviour != SoilBehaviourEnum.ROCK;
                alfaIGU = new PhysicalPure(1.1);
                alfaIRS = new PhysicalPure(1.2);
                qskinuIGU = new PhysicalPressure(qskin(0.04, 0.1, (double)p));
                qskinuIRS = new PhysicalPressure(qskin(0.04, 0.13, (double)p));
            }
            // Stays false when no type matched, since no branch ran.
            return clayAlert;


        }


        /// <summary>
        /// Gets the FillDoixGroupBox.
        /// </summary>
        public RelayCommand FillDoixGroupBoxCommand
        {
            get
            {
                return _fillDoixGroupBoxCommand
                    ?? (_fillDoixGroupBoxCommand = new RelayCommand(ExecuteFillDoixGroupBoxCommand));
            }
        }

        /// <summary>
        /// Sets the IGU and IRS bond parameters (Bustamante-Doix) from the soil type chosen in Doix
        /// and the limit pressure Est_Pl. Nothing changes until both are given or when the soil
        /// type is none of the listed ones; qskin comes out in SI and is stored in project units.
        /// </summary>
        public void ExecuteCalculateAlphaQskinCommand()
        {
            // Uses the Content text when the selection is a ComboBoxItem and otherwise the item's
            // own string, so items bound as plain strings also work.
            string item = (_view.Doix.SelectedItem as ComboBoxItem)?.Content?.ToString() ?? _view.Doix.SelectedItem?.ToString();
            if (item == null || SoilTO.Est_Pl == null || SoilTO.Est_Pl.Value == null)
            {
                return;
            }
            // Seeds the ref outputs with the current SoilTO objects, so an unmatched type leaves
            // them unchanged for the reference test below.
            PhysicalPure alfaIGU = SoilTO.BondTiebackAlfaIGU;
            PhysicalPressure qskinuIGU = SoilTO.BondTiebackQskinuIGU;
            PhysicalPure alfaIRS = SoilTO.BondTiebackAlfaIRS;
            PhysicalPressure qskinuIRS = SoilTO.BondTiebackQskinuIRS;
            bool clayAlert = CalculateAlphaQskin(item, SoilTO.Est_Pl, ref alfaIGU, ref qskinuIGU, ref alfaIRS, ref qskinuIRS);
            // Every matching branch assigns a new PhysicalPressure, so an unchanged reference
            // means no soil type matched. This also holds when the stored value was null.
            if (ReferenceEquals(qskinuIGU, SoilTO.BondTiebackQskinuIGU))
            {
                return;
            }
            // A mismatch between soil type and behaviour is only logged; the values are still
            // written.
            if (clayAlert)
            {
                logger.Debug("ExecuteCalculateAlphaQskinCommand - soil type does not match the soil behaviour");
            }
            UomSystemEnum projectUom = ServiceLocator.MainModelService.GetProject().ProjectUom;
            SoilTO.BondTiebackAlfaIGU = alfaIGU;
            SoilTO.BondTiebackAlfaIRS = alfaIRS;
            // The qskin values are built in M_KN_S_K units and converted into project units before
            // storing. The alpha values are pure numbers and need no conversion.
            SoilTO.BondTiebackQskinuIGU = new PhysicalPressure(UomSystem.Convert(qskinuIGU, UomSystemEnum.M_KN_S_K, projectUom));
            SoilTO.BondTiebackQskinuIRS = new PhysicalPressure(UomSystem.Convert(qskinuIRS, UomSystemEnum.M_KN_S_K, projectUom));
            RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Lists in the Doix group box the bond parameters now set for IGU and IRS injections.
        /// </summary>
        public void ExecuteFillDoixGroupBoxCommand()
        {
            // Builds a fresh array of four label-value strings on each run, so the ListView shows
            // a snapshot and does not follow later SoilTO changes. A null parameter shows its
            // label followed by nothing after the colon.
            _view.DoixListView.ItemsSource = new[]
            {
                SoilPropertyRes.BondTieback_AlfaIGU + ": " + SoilTO.BondTiebackAlfaIGU?.Value,
                SoilPropertyRes.BondTieback_QskinuIGU + ": " + SoilTO.BondTiebackQskinuIGU?.Value,
                SoilPropertyRes.BondTieback_AlfaIRS + ": " + SoilTO.BondTiebackAlfaIRS?.Value,
                SoilPropertyRes.BondTieback_QskinuIRS + ": " + SoilTO.BondTiebackQskinuIRS?.Value,
            };
        }

        #endregion
    }
}
