/*
 * Turns flat dilatometer readings into soil estimates and also holds the pick-list commands and
 * commit checks of the soil property editor. A confirmed command converts the A, B, C, dA and dB
 * readings into p0, p1 and p2 on _soilTO. DMT_calcintermediate then derives Id, Kd, Ed and Ud,
 * classifies the soil, fills the private _dMT_ fields and raises change notifications group by
 * group. The Nk and qc commands open a RelationsListForSoilEstimate on RelationListCanvas and
 * write a value to _soilTO when a row is picked. CheckIfCanCommitt validates clay and weak-plane
 * settings, and the static methods build name-to-value summaries of a Soil.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;
using System.Runtime;
using System.Diagnostics;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.UI.ViewModel
{
    public partial class SoilPropertyViewModel : MvvmlightCompatViewModel
    {
        #region DMTCalc

        /// <summary>
        /// Gets the DMTCalculatep0p1p2Command.
        /// </summary>
        public RelayCommand DMTCalculatep0p1p2Command
        {
            get
            {
                // Builds the command on first access and caches it in _dMTCalculatep0p1p2Command,
                // so later gets return the same instance.
                return _dMTCalculatep0p1p2Command
                    ?? (_dMTCalculatep0p1p2Command = new RelayCommand(ExecuteDMTCalculatep0p1p2Command));
            }
        }


        /// <summary>
        /// Method to invoke when the DMTCalculatep0p1p2Command command is executed.
        /// </summary>
        public void ExecuteDMTCalculatep0p1p2Command()
        {
            string strCap = "DMT";
            // Only a Yes answer runs the calculation, because it overwrites any p0, p1 and p2
            // already entered.
            if (MessageBox.Show(ParatiePlusLocalization.SoilPropertyRes.P1P2P3Question, strCap, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                this.DMT_calcp0p1p2();
            }
        }

        /// <summary>
        /// Overwrites p0, p1 and p2 from the A, B, C, dA and dB readings, then recomputes every
        /// derived DMT value. If any of the five readings is null, nothing is computed or
        /// stored.
        /// </summary>
        public void DMT_calcp0p1p2()
        {
            // Returning early leaves the stored p0, p1, p2 and all derived values as they were.
            if (!_soilTO.Est_DMT_A.Value.HasValue || !_soilTO.Est_DMT_B.Value.HasValue || !_soilTO.Est_DMT_C.Value.HasValue
                || !_soilTO.Est_DMT_DA.Value.HasValue || !_soilTO.Est_DMT_DB.Value.HasValue)
            {
                return;
            }
            double  A = _soilTO.Est_DMT_A.Value.Value;
            double  B = _soilTO.Est_DMT_B.Value.Value;
            double  C = _soilTO.Est_DMT_C.Value.Value;
            double  dA = _soilTO.Est_DMT_DA.Value.Value;
            double  dB = _soilTO.Est_DMT_DB.Value.Value;

            // Example: A=100, dA=15, B=300, dB=40 gives p0 = 1.05*115 - 0.05*260 = 120.75 - 13 =
            // 107.75 and p1 = 260, while p2 is C + dA.
            double  p0 = 1.05 * (A + dA) - 0.05 * (B - dB);
            double  p1 = B - dB;
            double  p2 = C + dA;

            _soilTO.Est_DMT_p0 = new PhysicalPressure(p0);
            _soilTO.Est_DMT_p1 = new PhysicalPressure(p1);
            _soilTO.Est_DMT_p2 = new PhysicalPressure(p2);
            

            // Must follow the three assignments, since DMT_calcintermediate reads p0, p1 and p2
            // back from _soilTO rather than taking them as arguments.
            this.DMT_calcintermediate();
            this.RaisePropertyChanged(SoilTOPropertyName);
        }
        /// <summary>
        /// Computes the intermediate DMT parameters from p0, p1, p2 and the other Est_DMT_ inputs.
        /// </summary>
        public void DMT_calcintermediate()
        {
            string strInote = ParatiePlusLocalization.SoilPropertyRes.NotComputed;
            //------------------------------------------------
            // Primary parameters 
            //-----------------------------------------------

            double  p0 = (_soilTO.Est_DMT_p0.Value.HasValue ? _soilTO.Est_DMT_p0.Value.Value : 0);
            // A missing p0, p1, p2 or stress is read as 0, so the method still runs on partial
            // input and yields zeros or the not-computed text where the guards below fail.
            double  p1 = (_soilTO.Est_DMT_p1.Value.HasValue ? _soilTO.Est_DMT_p1.Value.Value : 0);
            double  p2 = (_soilTO.Est_DMT_p2.Value.HasValue ? _soilTO.Est_DMT_p2.Value.Value : 0);

            double  sigma0 = (_soilTO.Est_SigmaFirstV.Value.HasValue ? _soilTO.Est_SigmaFirstV.Value.Value : 0);
            // sigmaV is Est_SigmaV minus Est_SigmaFirstV; it is subtracted from p0 and p2, while
            // sigma0 alone divides Kd and scales Su.
            double  sigmaV = (_soilTO.Est_SigmaV.Value.HasValue ? _soilTO.Est_SigmaV.Value.Value : 0) - sigma0;

            double  Id = 0;
            double  Ud = 0;
            double  Kd = 0;
            // When p0 equals sigmaV, Id and Ud stay 0 instead of dividing by zero, and a sigma0 of
            // 0 or below leaves Kd at 0. Example: p0=200, p1=500, p2=80, sigmaV=50, sigma0=100
            // gives Id = 300/150 = 2, Ud = 30/150 = 0.2 and Kd = 150/100 = 1.5.
            if (p0 - sigmaV != 0)
            {
                Id = (p1 - p0) / (p0 - sigmaV);
                Ud = (p2 - sigmaV) / (p0 - sigmaV);
            }
            if (sigma0 > 0)
            {
                Kd = (p0 - sigmaV) / sigma0;
            }
            // Ed depends only on the pressure difference; with p1=500 and p0=200 it is 34.7*300 =
            // 10410.
            double Ed = 34.7 * (p1 - p0);

            // Only the stored copies are rounded to three decimals; the unrounded local Id and Kd
            // feed every estimate below.
            _soilTO.Est_DMT_ID = new PhysicalPure(System.Math.Round(Id, 3));
            _soilTO.Est_DMT_KD = new PhysicalPure(System.Math.Round(Kd, 3));
            _soilTO.Est_DMT_ED = new PhysicalPressure(System.Math.Round(Ed, 3));
            _soilTO.Est_DMT_UD = new PhysicalPure(System.Math.Round(Ud, 3));
            
            // Listeners first see "unknown", then the classified value raised a few lines later.
            _dMT_classification = "unknown"; //default value

            this.RaisePropertyChanged(DMT_classificationPropertyName);


            //-----------------------------------------------
            // Load Soil Classification
            //-----------------------------------------------

            double edbar = UomSystem.Convert(_soilTO.Est_DMT_ED, ServiceLocator.MainModelService.GetProject().ProjectUom, UomSystemEnum.M_KN_S_K).GetValueOrDefault() / 100.0;
            // edbar is Ed converted from the project unit system into M_KN_S_K and divided by 100,
            // the same scaling the chart method uses; Item1 of the result is the class name and
            // Item2 becomes _dMT_gammaratio.
            Tuple<string, double> Marchetti_and_Crapps_81_classification = DMT_Marchetti_and_Crapps(Id, edbar);
            _dMT_classification = Marchetti_and_Crapps_81_classification.Item1;
            _dMT_gammaratio = new PhysicalPure(Marchetti_and_Crapps_81_classification.Item2);

            RaisePropertyChanged(DMT_classificationPropertyName);
            RaisePropertyChanged(DMT_gammaratioPropertyName);


            //---------------------------------------------
            //piezo 
            //---------------------------------------------
            _dMT_explain_u0 = strInote;
            // The test is a case-insensitive substring match, so SAND, SILTY SAND and also SANDY
            // SILT set u0 to p2; for any other class _dMT_u0 keeps its previous value and only the
            // explanation is reset.
            if (_dMT_classification.ToLower().Contains("sand"))
            {
                double  DMT_u0 = p2;
                _dMT_u0 = new PhysicalPressure(DMT_u0);
                _dMT_explain_u0 = "p2 , for sands";

                RaisePropertyChanged(DMT_u0PropertyName);
            }

            RaisePropertyChanged(DMT_explain_u0PropertyName);

            //---------------------------------------------
            //cohesion f_cu = 0.22 * sigma0 * pow( 0.5 * K_D,1.25)
            //---------------------------------------------
            _dMT_Su = new PhysicalPressure(0);
            _dMT_explain_su = strInote;
            // Su is estimated only for Id below 1.2 with a positive Kd; otherwise it stays 0 with
            // the not-computed text. Example: sigma0=100 and Kd=4 give 0.22*100*2^1.25 = 22*2.378
            // = 52.32.
            if (Id < 1.2 && Kd > 0)
            {
                _dMT_Su = new PhysicalPressure(System.Math.Round(0.22 * sigma0 * System.Math.Pow(0.5 * Kd, 1.25), 3));
                _dMT_explain_su = "Marchetti (1980)";
            }

            RaisePropertyChanged(DMT_SuPropertyName);
            RaisePropertyChanged(DMT_explain_suPropertyName);

            //---------------------------------------------
            //Phi' Marchetti 1997
            //---------------------------------------------
            _dMT_Phi = new PhysicalAngle(0);
            _dMT_explain_phi = strInote;
            // Phi needs Id above 1.8, so for Id from 1.2 to 1.8 neither Su nor Phi is computed.
            if (Id > 1.8 && Kd > 0)
            {
                double log10KD;
                double FI;

                // This is a base-10 log. For Kd=10: FI = 28 + 14.6 - 2.1 = 40.5
                // degrees.
                log10KD = System.Math.Log10(Kd);
                FI = 28 + 14.6 * log10KD - 2.1 * log10KD * log10KD;

                // The angle is rounded to two decimals in M_KN_S_K and then converted to
                // Environment.CurrentUomSystem.
                _dMT_Phi = new PhysicalAngle (UomSystem.Convert(new PhysicalAngle(System.Math.Round((double)FI, 2)), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem));
                _dMT_explain_phi = "Marchetti (1997)";
            }

            RaisePropertyChanged(DMT_PhiPropertyName);
            RaisePropertyChanged(DMT_explain_phiPropertyName);

            //---------------------------------------------
            //ENlarger  f_EM  
            //---------------------------------------------
            _dMT_M = new PhysicalPressure(System.Math.Round(DMT_RM(Id, Kd) * Ed, 3));
            // M above is Ed scaled by DMT_RM, which returns 0 when Kd is 0 or below, so M is then
            // 0 while this explanation is still set.
            _dMT_explain_m = "Marchetti (1980)";


            RaisePropertyChanged(DMT_MPropertyName);
            RaisePropertyChanged(DMT_explain_mPropertyName);


            //OCR K0
            _dMT_OCR = new PhysicalPure(0);
            _dMT_K0 = new PhysicalPure(0);
            _dMT_explain_ocr = strInote;
            _dMT_explain_k0 = strInote;
            // Id below 1.2 uses Kd alone; Id above 1.8 needs a positive tip resistance qc; Id from
            // 1.2 to 1.8 leaves OCR and K0 at 0 with the not-computed text.
            if (Id < 1.2)
            {
                if (Kd > 0)
                {
                    // Example: Kd=4 gives OCR = 2^1.56 ≈ 2.95 and K0 = (4/1.5)^0.47 - 0.6 ≈ 1.59 -
                    // 0.6 = 0.99.
                    _dMT_OCR = new PhysicalPure(System.Math.Round(System.Math.Pow(0.5 * Kd, 1.56), 2));
                    _dMT_K0 = new PhysicalPure(System.Math.Round(System.Math.Pow(Kd / 1.5, 0.47) - 0.6, 2));
                    _dMT_explain_ocr = "Marchetti (1980)";
                    _dMT_explain_k0 = "Marchetti (1980)";
                }
            }
            else if (Id > 1.8)
            {
                // A null Est_TipResistanceQc or an empty value counts as 0 and skips both
                // estimates.
                double qc = (((_soilTO.Est_TipResistanceQc != null) && _soilTO.Est_TipResistanceQc.Value.HasValue) ? _soilTO.Est_TipResistanceQc.Value.Value : 0);
                if (qc > 0)
                {
                    // This reads DMT_M, so the modulus block above must run first. The ratio aux =
                    // M/qc enters a quadratic: aux=10 gives 3.44 - 4.174 + 2.2914 = 1.5574,
                    // rounded to 1.56.
                    double  aux = DMT_M.Value.Value / qc;
                    _dMT_OCR = new PhysicalPure(System.Math.Round(0.0344 * aux * aux - 0.4174 * aux + 2.2914, 2)); //Monaco et al. (2014) Italian Geotech paper
                    _dMT_explain_ocr = "Monaco et al. (2014)";
                    if (sigma0 > 0)
                    {
                        // K0 needs sigma0 above 0; it combines log10 of the rounded OCR just
                        // stored with Kd and log10 of qc/sigma0.
                        double aa = qc / sigma0;
                        if (_dMT_OCR.Value.Value > 0 && aa > 0)
                        {
                            double bb = System.Math.Log10(_dMT_OCR.Value.Value);
                            _dMT_K0 = new PhysicalPure(System.Math.Round(0.72 + 0.456 * bb + 0.035 * Kd - 0.194 * System.Math.Log10(aa), 2));
                            _dMT_explain_k0 = "Hossain&Andrus (2016)";
                        }
                        else
                        {
                            _dMT_K0 = new PhysicalPure(System.Math.Round(0.376 + 0.095 * Kd - 0.00461 * aa, 2));
                            _dMT_explain_k0 = "Baldi et al. (1986)";
                        }
                    }
                }
            }

            RaisePropertyChanged(DMT_OCRPropertyName);
            RaisePropertyChanged(DMT_explain_ocrPropertyName);
            RaisePropertyChanged(DMT_K0PropertyName);
            RaisePropertyChanged(DMT_explain_k0PropertyName);


            //PSI
            _dMT_explain_psi = strInote;

            _dMT_PSI = new PhysicalPure(0);
            if (Kd > 0)
            {


                // Relies on _dMT_K0 from the block above, so it must stay after it. Example: Kd=4
                // and K0=1 give aa=4 and PSI = -0.032 + 0.06 + 0.0026 = 0.0306, rounded to 0.031.
                if (_dMT_K0.Value.Value > 0 && Id > 1.8)
                {
                    double aa;

                    aa = Kd / _dMT_K0.Value.Value;

                    _dMT_PSI = new PhysicalPure(System.Math.Round(-0.002 * aa * aa + 0.015 * aa + 0.0026, 3));
                    _dMT_explain_psi = "Yu (2004)";

                }


            }


            RaisePropertyChanged(DMT_PSIPropertyName);
            RaisePropertyChanged(DMT_explain_psiPropertyName);

            // A final notification for the whole SoilTO covers the Est_DMT_ values written at the
            // top.
            RaisePropertyChanged(SoilTOPropertyName);

        }


        /// <summary>
        /// Classifies the soil from Id and edbar and returns the class name with one of five levels
        /// G1 to G5. Id picks the name and the level set; edbar is then compared with four
        /// boundaries a to d, each 10 raised to a straight line in log10(Id). An edbar of 12 or
        /// less short-circuits to MUD and/or PEAT with 1.5.
        /// </summary>
        private Tuple<string, double> DMT_Marchetti_and_Crapps(double Id, double edbar)
        {
            string  result = "not classified";
            double  gravel = 0;

            // lnID is a base-10 log. Id of 0 gives negative infinity, making a to d all 0, so an
            // edbar above 12 lands on G5; a negative Id gives NaN, every comparison fails and G5
            // is chosen too.
            double  lnID = System.Math.Log10(Id);
            double  a = System.Math.Pow(10, 1.737 + 0.585 * lnID);
            double  b = System.Math.Pow(10, 2.013 + 0.621 * lnID);
            double  c = System.Math.Pow(10, 2.289 + 0.657 * lnID);
            double  d = System.Math.Pow(10, 2.564 + 0.694 * lnID);

            double  G1 = 1.6, G2 = 1.7, G3 = 1.8, G4 = 1.9, G5 = 2.05;

            if (edbar <= 12.0)
            {
                result = "MUD and/or PEAT";
                gravel = 1.5;
            }
            else
            {

                // Id bands: up to 0.6 is CLAY (SILTY CLAY above 0.33), up to 1.8 is SILT with
                // CLAYEY below 0.8 and SANDY above 1.2, and higher is SAND (SILTY SAND below 3.3).
                if (Id <= 0.6)
                {
                    result = "CLAY";
                    if (Id > 0.33)
                    {
                        result = "SILTY " + result;
                    }
                    // Repeats the initial values, so the clay band uses the same level set as the
                    // defaults.
                    G1 = 1.6; G2 = 1.7; G3 = 1.8; G4 = 1.9; G5 = 2.05;


                }
                else if (Id > 0.6 && Id <= 1.8)
                {
                    result = "SILT";

                    if (Id < 0.8)
                    {
                        result = "CLAYEY " + result;
                    }
                    if (Id > 1.2)
                    {
                        result = "SANDY " + result;
                    }
                    G1 = 1.6; G2 = 1.7; G3 = 1.8; G4 = 1.95; G5 = 2.1;
                }
                else
                {
                    result = "SAND";

                    if (Id < 3.3)
                    {
                        result = "SILTY " + result;
                    }
                    G1 = 1.7; G2 = 1.8; G3 = 1.9; G4 = 2.0; G5 = 2.15;
                }

                // Example: Id=2 and edbar=30 give SILTY SAND; log10(2)=0.301 so a =
                // 10^(1.737+0.176) ≈ 81.8, and 30 ≤ a selects G1 = 1.7.
                if (edbar <= a)
                {
                    gravel = G1;
                }
                else if (edbar > a && edbar <= b)
                {
                    gravel = G2;
                }
                else if (edbar > b && edbar <= c)
                {
                    gravel = G3;
                }
                else if (edbar > c && edbar <= d)
                {
                    gravel = G4;
                }
                else
                {
                    gravel = G5;
                }
            }

            return new Tuple<string, double>(result, gravel);
        }

        /// <summary>
        /// Returns the factor that turns Ed into M: three Id bands, each linear in log10(Kd),
        /// replaced by a single line when Kd exceeds 10 and never below 0.85. Kd of 0 or below
        /// returns 0.
        /// </summary>
        private double DMT_RM(double Id, double Kd)
        {
            double result = 0.0;

            if (Kd > 0)
            {
                double log10KD = System.Math.Log10(Kd);
                if (Id <= 0.6)
                {
                    result = 0.14 + 2.36 * log10KD;
                }
                else if (Id > 0.6 && Id < 3.0)
                {
                    // In the middle band the intercept grows with Id. Example: Id=2, Kd=4: aa =
                    // 0.14 + 0.15*1.4 = 0.35 and result = 0.35 + 2.15*0.602 ≈ 1.64.
                    double aa = 0.14 + 0.15 * (Id - 0.6);

                    result = aa + (2.5 - aa) * log10KD;
                }
                else
                {
                    result = 0.5 + 2.0 * log10KD;
                }
                // This overrides whichever Id band ran, so above Kd=10 Id has no effect.
                if (Kd > 10.0)
                {
                    result = 0.32 + 2.18 * log10KD;
                }
                // The floor applies only to positive Kd; e.g. Kd=1 gives log 0 and a band value
                // between 0.14 and 0.5, raised to 0.85.
                if (result < 0.85)
                {
                    result = 0.85;
                }
            }

            return result;
        }

        // DMT chart: the computed Id/Ed point plus a random scatter of +-5% around it
        public void ShowbigMarchetti_Crapps_81()
        {
            // Same scaling as edbar in DMT_calcintermediate, so the chart point matches the
            // classification input.
            double Ed = UomSystem.Convert(_soilTO.Est_DMT_ED, ServiceLocator.MainModelService.GetProject().ProjectUom, UomSystemEnum.M_KN_S_K).GetValueOrDefault() / 100.0; // kg/cmq
            double Id = _soilTO.Est_DMT_ID.Value.Value;

            // The axes are logarithmic, so a zero or negative Id or Ed opens no window.
            if (Id > 0.0 && Ed > 0.0)
            {
                List<Tuple<double, double>> marchetti_Crapps_81 = new List<Tuple<double, double>>();

                Random rnd = new Random();
                for (int i = 0; i < 100; i++)
                {
                    // Each factor lies in [0.95, 1.05), so the scatter stays within 5% of the
                    // computed point; a new unseeded Random gives a different cloud on each call.
                    double d_Id = (1d + ((rnd.NextDouble() - 0.5)) * (0.1)) * Id;
                    double d_Ed = (1d + ((rnd.NextDouble() - 0.5)) * (0.1)) * Ed;
                    if (d_Id > 0.0 && d_Ed > 0.0)
                        marchetti_Crapps_81.Add(new Tuple<double, double>(System.Math.Log10(d_Id), System.Math.Log10(d_Ed)));
                }

                //the one from Est_DMT !!!
                double lnId = System.Math.Log10(Id);
                double lndE = System.Math.Log10(Ed);

                // The exact point is added last, after the scattered points.
                marchetti_Crapps_81.Add(new Tuple<double, double>(lnId, lndE));

                Marchetti_Crapps_81 mC81_Window = new Marchetti_Crapps_81(marchetti_Crapps_81);
                // Modal: the call returns only when the chart window is closed.
                mC81_Window.ShowDialog();
            }
        }
        #endregion

        #region CALC_NK

        /// <summary>
        /// Gets the CalculateNkCommand.
        /// </summary>
        public RelayCommand CalculateNkCommand
        {
            get
            {
                // Lazily created and cached like the DMT command.
                return _calculateNkCommand
                    ?? (_calculateNkCommand = new RelayCommand(
                    ExecuteCalculateNkCommand));
            }
        }


        /// <summary>
        /// Method to invoke when the CalculateNkCommand command is executed.
        /// </summary>
        private void ExecuteCalculateNkCommand()
        {
            logger.Debug("ExecuteCalculateNkCommand");


            ObservableCollection<SoilEstimateRelation2Row> rlsRows = new ObservableCollection<SoilEstimateRelation2Row>();
            
            SoilEstimateRelation2Row r;
            r = new SoilEstimateRelation2Row("15 -typ.", null, "");
            rlsRows.Add(r);

            // The panel is attached to NkButton and RelationListCanvas and offered a single row.
            RelationsListForSoilEstimate panel = new RelationsListForSoilEstimate(_view.NkButton, this.RelationListCanvas, 235)
            {
                RelationsListItemsSource = rlsRows.ToList()
            };
            // The handler is attached to this panel's list only; it writes the value and then
            // clears the canvas.
            panel.RelationsListBox.SelectionChanged += NkButton_SelectionChanged;
        }

        private void NkButton_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int strNum0 = (sender as ListBox).SelectedIndex;
            if (strNum0 == 0) //'15-typ
            {
                // Only row 0 exists, which sets Nk to 15; any other index leaves Nk unchanged.
                _soilTO.Est_ConeFactorNk = new PhysicalPure(15);
            }

            this.RaisePropertyChanged(SoilTOPropertyName);
            // Removing every canvas child closes the pick list after the choice.
            this.RelationListCanvas.Children.RemoveRange(0, this.RelationListCanvas.Children.Count);
        }
        #endregion
        #region CALC_qcNspt
        /// <summary>
        /// Gets the Calculateqc_NCommand.
        /// </summary>
        public RelayCommand Calculateqc_NCommand
        {
            get
            {
                return _calculateqc_NCommand
                    ?? (_calculateqc_NCommand = new RelayCommand(
                    ExecuteCalculateqc_NCommand));
            }
        }


        /// <summary>
        /// Method to invoke when the Calculateqc_NCommand command is executed.
        /// </summary>
        private void ExecuteCalculateqc_NCommand()
        {
            logger.Debug("ExecuteCalculateqc_NCommand");

            ObservableCollection<SoilEstimateRelation2Row> rlsRows = new ObservableCollection<SoilEstimateRelation2Row>();

            SoilEstimateRelation2Row r;
            // Row order matters: the selection handler maps each index 0 to 8 to a ratio or a
            // grain diameter.
            r = new SoilEstimateRelation2Row("clays", null, "");
            rlsRows.Add(r);
            r = new SoilEstimateRelation2Row("fine silts", null, "");
            rlsRows.Add(r);
            r = new SoilEstimateRelation2Row("medium silts", null, "");
            rlsRows.Add(r);
            r = new SoilEstimateRelation2Row("coarse silts", null, "");
            rlsRows.Add(r);
            r = new SoilEstimateRelation2Row("fine sands", null, "");
            rlsRows.Add(r);
            r = new SoilEstimateRelation2Row("medium sands", null, "");
            rlsRows.Add(r);
            r = new SoilEstimateRelation2Row("coarse sands", null, "");
            rlsRows.Add(r);
            r = new SoilEstimateRelation2Row("fine gravel", null, "");
            rlsRows.Add(r);
            r = new SoilEstimateRelation2Row("medium gravel", null, "");
            rlsRows.Add(r);

            RelationsListForSoilEstimate panel = new RelationsListForSoilEstimate(_view.Qc_NButton, this.RelationListCanvas, 235)
            {
                RelationsListItemsSource = rlsRows.ToList()
            };
            panel.RelationsListBox.SelectionChanged += Qc_NButton_SelectionChanged;
        }

        private void Qc_NButton_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            double aa = 0; //D mm
            double bb = 0;//coeff
            int strNum0 = (sender as ListBox).SelectedIndex;

            // Clays (index 0) take the ratio 0.06 directly; indices 1 to 8 set a grain diameter in
            // mm that qc_on_Nspt_ration turns into a ratio. Any other index leaves both at 0, so a
            // positive Nspt then stores qc 0.
            switch(strNum0)
            {
            case 0: bb = 0.06;break;
            case 1: aa = 0.003; break;
            case 2: aa = 0.015; break;
            case 3: aa = 0.04; break;
            case 4: aa = 0.09; break;
            case 5: aa = 0.3; break;
            case 6: aa = 1; break;
            case 7: aa = 3.0; break;
            case 8: aa = 6.0; break;
            }
            // Example: medium sands, D=0.3: 0.1489*log10(0.3) + 0.4965 = -0.0778 + 0.4965 ≈ 0.42.
            if (bb <= 0 && aa > 0)
            {
               bb= qc_on_Nspt_ration(aa);
            }
            
            if ((_soilTO.Est_Nspt !=null)&& (_soilTO.Est_Nspt.Value.HasValue))
            {
                if (_soilTO.Est_Nspt.Value.Value > 0.0)
                {
                    double Nspt = _soilTO.Est_Nspt.Value.Value * bb;
                    // Uomgain is 1000 expressed in the current unit system, so qc =
                    // Nspt*ratio*Uomgain; Nspt=20 with ratio 0.42 gives 8.4, which is 8400 in
                    // M_KN_S_K.
                    double Uomgain = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(1000),UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem)).Value.Value;  //Pressure 1 MPa -> kPa or kn/M2
                    _soilTO.Est_TipResistanceQc = new PhysicalPressure(Uomgain * Nspt);
                    this.RaisePropertyChanged(SoilTOPropertyName);
                    this.RelationListCanvas.Children.RemoveRange(0, this.RelationListCanvas.Children.Count);
                    // Returning here skips the warning below; without a positive Nspt the pick
                    // list stays open and qc is unchanged.
                    return;
                }
            }

             MessageBox.Show("Missing Nspt, cannot estimate qc", "Warning", MessageBoxButton.OK);
            
        }
   

        /// <summary>
        /// Gives the qc/Nspt ratio from a grain diameter in mm as a base-10 log line rounded to two
        /// decimals, or 0 for a diameter of 0 or less.
        /// </summary>
        private double qc_on_Nspt_ration(double dmm) // return
        {
            double result = 0;
            if (dmm > 0)
            {
                result = System.Math.Round(0.1489 * System.Math.Log10(dmm) + 0.4965, 2);
            }

            return result;
        }
        #endregion

        #region common
        /// <summary>
        /// Switches a soil with either undrained behaviour back to EffectiveStress and leaves other
        /// behaviours as they are.
        /// </summary>
        private void resetBehaviour(SoilTO s)
        {
            if( s.Behaviour == SoilBehaviourEnum.UndrainedShear || s.Behaviour == SoilBehaviourEnum.UndrainedShearAndWinkler )
            {
                s.Behaviour = SoilBehaviourEnum.EffectiveStress;
            }
        }

        /// <summary>
        /// Re-reads the IsEnabled binding of columnProperty so the control reflects the current
        /// source value; it does nothing while no view is attached.
        /// </summary>
        private void UpdateColumnCanUserNavigate()
        {
            if (_view != null)
            {
                _view.columnProperty.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
            }
        }

        /// <summary>
        /// Returns whether the soil may be committed, showing a message box for each rule it
        /// breaks. For CLAY under a total-stress-only analysis with non-Winkler elasticity, a
        /// missing or zero Eu blocks; otherwise equal peak and constant-volume angles only inform,
        /// and a peak greater than constant-volume blocks. With a weak plane, a dip outside -90 to
        /// 90 blocks; a missing dip passes.
        /// </summary>
        private bool CheckIfCanCommitt()
        {
            SoilTO s = this._soilTO;
            bool isOk = true;

            // Taken from the parent of the current stage; only the clay branch reads it.
            DesignSection ds = ServiceLocator.ApplicationService.CurrentStage.Parent;
            
            if (SoilTO.Behaviour == SoilBehaviourEnum.CLAY)
            {
                if (ds.AnalysisProperty.TotalStressPathOnly)
                {
                    if (SoilTO.ElasticProperty != SoilElasticPropertyEnum.WINKLER_CONSTANTS)
                    {
                        if (!SoilTO.ElasticConstantEu.Value.HasValue || SoilTO.ElasticConstantEu.Value.Value == 0)
                        {
                            MessageBox.Show(ParatiePlusLocalization.SoilPropertyRes.ClayWithEuNull, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                            return false;
                        }
                    }
                }
                else
                {
                    // Equal angles do not stop the commit; execution continues to the next check.
                    if (SoilTO.ResistanceClayFiCV == SoilTO.ResistanceClayFiP)
                    {
                        MessageBox.Show(ParatiePlusLocalization.SoilPropertyRes.Warning_FiPeakEqualFiCV, ParatiePlusLocalization.GlobalRes.Information, MessageBoxButton.OK, MessageBoxImage.Information);
                    }

                    if (SoilTO.ResistanceClayFiP > SoilTO.ResistanceClayFiCV)
                    {
                        MessageBox.Show(ParatiePlusLocalization.SoilPropertyRes.Warning_FiPeakBiggerThanFiCV, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return false;
                    }
                }
            }

            if (s.ResistanceWeakPlaneExistance)
            {
                if (s.ResistanceDip.Value.HasValue)
                {
                    double temp = s.ResistanceDip.Value.Value;
                    if (temp < -90.0 || temp > 90.0)
                    {
                        isOk = false;
                    }
                }
            }

            if (isOk)
            {
                return true;
            }
            else
            {
                MessageBox.Show(ParatiePlusLocalization.SoilPropertyRes.Warning_DipValue, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                return false;
            }

        }

        #region For Analyses
        /// <summary>
        /// Builds a name-to-value map of a soil for analysis summaries: common entries first, then
        /// either the clay resistance set or the Mohr-Coulomb set, then the entries of the chosen
        /// elastic model. An elastic model other than the three listed adds nothing more.
        /// </summary>
        public static Dictionary<string,object> GetSummaryForSoil(Soil soil)
        {
            Dictionary<string,object> soilSummaryDic = new Dictionary<string,object>();

            soilSummaryDic.Add("Name",soil.Name);
            soilSummaryDic.Add("InitialStressK0nc",soil.InitialStressK0nc);
            soilSummaryDic.Add("InitialStressNocr",soil.InitialStressNocr);
            soilSummaryDic.Add("UnitWeightGammaDry",soil.UnitWeightGammaDry);
            soilSummaryDic.Add("UnitWeightGammaSat",soil.UnitWeightGammaSat);
            soilSummaryDic.Add("PermeabilityKz",soil.PermeabilityKz);

            if (soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                soilSummaryDic.Add("ResistanceClayFiCV",soil.ResistanceClayFiCV);
                soilSummaryDic.Add("ResistanceClayThrustKacv",soil.ResistanceClayThrustKacv);
                soilSummaryDic.Add("ResistanceClayThrustKpcv",soil.ResistanceClayThrustKpcv);
                soilSummaryDic.Add("ResistanceClayFiP",soil.ResistanceClayFiP);
                soilSummaryDic.Add("ResistanceClayThrustKap",soil.ResistanceClayThrustKap);
                soilSummaryDic.Add("ResistanceClayThrustKpp",soil.ResistanceClayThrustKpp);
                soilSummaryDic.Add("ResistanceClaySu",soil.ResistanceClaySu);
                soilSummaryDic.Add("ResistanceClaySuGradient", soil.ResistanceClaySuGradient);
                soilSummaryDic.Add("ResistanceClayAppCohe", soil.ResistanceClayAppCohe);
                soilSummaryDic.Add("ResistanceClayAppCoheGradient", soil.ResistanceClayAppCoheGradient);            
            }
            else
            {
                soilSummaryDic.Add("ResistanceMohrCoulombC",soil.ResistanceMohrCoulombC);
                soilSummaryDic.Add("ResistanceMohrCoulombFi",soil.ResistanceMohrCoulombFi);
                // The key is WallAdhesion while the value comes from ResistanceWallAdhesion.
                soilSummaryDic.Add("WallAdhesion",soil.ResistanceWallAdhesion);
            }

            switch (soil.ElasticProperty)
            {
                case SoilElasticPropertyEnum.CONSTANT_MODULI:
                    soilSummaryDic.Add("ElasticConstantEvc",soil.ElasticConstantEvc);
                    soilSummaryDic.Add("ElasticConstantEur",soil.ElasticConstantEur);
                    soilSummaryDic.Add("Alpha_up", soil.Alpha_up);
                    soilSummaryDic.Add("Alpha_down",soil.Alpha_down);
                    break;

                case SoilElasticPropertyEnum.VARIABLE_MODULI:
                    soilSummaryDic.Add("ElasticVariableRvc",soil.ElasticVariableRvc);
                    soilSummaryDic.Add("ElasticVariableRurRvc",soil.ElasticVariableRurRvc);
                    soilSummaryDic.Add("ElasticVariableAv",soil.ElasticVariableAv);
                    soilSummaryDic.Add("ElasticVariableAh",soil.ElasticVariableAh);
                    soilSummaryDic.Add("ElasticVariablePa",soil.ElasticVariablePa);
                    soilSummaryDic.Add("ElasticVariableExp",soil.ElasticVariableExp);
                    soilSummaryDic.Add("Alpha_up", soil.Alpha_up);
                    soilSummaryDic.Add("Alpha_down", soil.Alpha_down);
                    break;

                case SoilElasticPropertyEnum.WINKLER_CONSTANTS:
                    soilSummaryDic.Add("ElasticWinklerKvc",soil.ElasticWinklerKvc);
                    soilSummaryDic.Add("ElasticWinklerKur",soil.ElasticWinklerKur);
                    break;

            }
            return soilSummaryDic;
        }

        /// <summary>
        /// Builds the seepage summary: the soil name with its PermeabilityKx and PermeabilityKz
        /// values.
        /// </summary>
        public static Dictionary<string, object> GetSeepageSummaryForSoil(Soil soil)
        {
            Dictionary<string, object> soilSummaryDic = new Dictionary<string, object>();

            soilSummaryDic.Add("Name", soil.Name);
            soilSummaryDic.Add("PermeabilityKx", soil.PermeabilityKx);
            soilSummaryDic.Add("PermeabilityKz", soil.PermeabilityKz);
            return soilSummaryDic;
        }

        #endregion

        #endregion
    }
}
