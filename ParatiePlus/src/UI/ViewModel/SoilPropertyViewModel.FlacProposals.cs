/*
 * Proposes default values for a soil's FLAC input parameters and exposes each proposal as a lazily
 * created command bound by the soil property view. Each command replaces one Flac_* quantity on
 * the shared _soilTO with a new physical quantity built from Flac2DDefaultSoilAttributes, usually
 * from the current SoilTO, and then raises the SoilTO property change so bindings reread the whole
 * object. The initial void ratio takes two steps. The command writes a default and opens a
 * relation list on RelationListCanvas. The list's selection handler later replaces that value with
 * a typical figure for the chosen soil class and clears the canvas. A static helper also packs a
 * soil's slope stability inputs into a dictionary keyed by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Media;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using Clipper2Lib;
using CommunityToolkit.Mvvm.Input;
using CsvHelper;
using SolreNix;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using netDxf.Entities;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component;
using ParatiePlus.UI.Component.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;
using ParatiePlusModelChecker;
using SeepageAnalysis;
using VerificationModule;



namespace ParatiePlus.UI.ViewModel {
    /// <summary>
    /// Adapt for Forplus_II
    /// </summary>
    public partial class SoilPropertyViewModel : MvvmlightCompatViewModel {
        /// <summary>
        /// Holds five strings exactly as passed to the constructor, in order: a type label, then
        /// the alfa and qskinu pairs for IGU and IRS; nothing is parsed or checked.
        /// </summary>
        public class MyClass {
            public string type { get; set; }

            public string alfaIGU { get; set; }

            public string qskinuIGU { get; set; }
            public string alfaIRS { get; set; }
            public string qskinuIRS { get; set; }
            public MyClass(string s0, string s1, string s2, string s3, string s4) {
                this.type = s0;
                this.alfaIGU = s1;
                this.qskinuIGU = s2;
                this.alfaIRS = s3;
                this.qskinuIRS = s4;
            }

        }
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SoilPropertyViewModel));
        /// <summary>
        /// Static, so a single counter is shared by every instance of the view model.
        /// </summary>
        public static int SoilCounter = 0;
        /// <summary>
        /// Callers must check for one of two key sets: ROCK soils get the ResistanceClay* keys (Fi,
        /// C and slope Su), and every other behaviour gets ResistanceMohrCoulombC and Fi, never
        /// both. Values are the Soil property objects themselves, added without conversion or null
        /// checks.
        /// </summary>
        public static Dictionary<string, object> GetSlopeStabilitySummaryForSoil(Soil soil) {
            Dictionary<string, object> dictionary = new System.Collections.Generic.Dictionary<string, object>();
            dictionary.Add("Name", soil.Name);
            dictionary.Add("UnitWeightGammaDry", soil.UnitWeightGammaDry);
            dictionary.Add("UnitWeightGammaSat", soil.UnitWeightGammaSat);
            if (soil.Behaviour == SoilBehaviourEnum.ROCK) { //ROCK: EXCEPTION. IN ADDITION TO ROCK, ALSO CLAY IS SPECIFIED BY C & PHI
                dictionary.Add("ResistanceClayFi", soil.ResistanceCLAYMohrCoulombFi);
                dictionary.Add("ResistanceClayC", soil.ResistanceCLAYMohrCoulombC);
                dictionary.Add("ResistanceClaySu", soil.ResistanceCLAYSu_Slope);
            } else {
                dictionary.Add("ResistanceMohrCoulombC", soil.ResistanceMohrCoulombC);
                dictionary.Add("ResistanceMohrCoulombFi", soil.ResistanceMohrCoulombFi);
            }
            return dictionary;
        }

        /// <summary>
        /// Gets the ProposeFlacPref.
        /// </summary>
        public RelayCommand ProposeFlacPref {
            // The command is built on first read and cached in its field, so every binding shares
            // one instance; the other Propose* properties below follow the same pattern.
            get {
                return _proposeFlacPref
                    ?? (_proposeFlacPref = new RelayCommand(ExecuteProposeFlacPref));
            }
        }

        private void ExecuteProposeFlacPref() {
            // DefaultFlacPref takes no soil argument, so the proposed reference pressure is the
            // same for every soil.
            this._soilTO.Flac_Pref = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultFlacPref());
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacInitVoidRatio.
        /// </summary>
        public RelayCommand ProposeFlacInitVoidRatio {
            get {
                return _proposeFlacInitVoidRatio
                    ?? (_proposeFlacInitVoidRatio = new RelayCommand(ExecuteProposeFlacInitVoidRatio));
            }
        }
        /// <summary>
        /// Writes a default void ratio at once and then offers a class-based refinement through a
        /// popup list, whose choice is applied later by FlacVoidRatioCalculation_SelectionChanged.
        /// </summary>
        private void ExecuteProposeFlacInitVoidRatio() {
            // Writing the default first means a value exists even if the user never picks a row;
            // the later refinement depends on this value being non-null.
            this._soilTO.Flac_InitVoidRatio = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultInitVoidRatio());
            logger.Debug("ExecuteProposeFlacInitVoidRatio");

                // A new list object is created on each run of the command, anchored to the void
                // ratio button and drawn on RelationListCanvas.
                RelationsListForSoilEstimate SoilManualRelationListContextMenu = new RelationsListForSoilEstimate(this._view.FlacVoid0btn, this.RelationListCanvas, 235);

                // The row order fixes the indices 0 to 4 that the selection handler switches on,
                // so adding or reordering rows changes the value each row yields.
                var relationsList = new ObservableCollection<SoilEstimateRelation2Row>();
                SoilEstimateRelation2Row sr = new SoilEstimateRelation2Row("Gravels", null, string.Empty);
                relationsList.Add(sr);
                sr = new SoilEstimateRelation2Row("Sands", null, string.Empty);
                relationsList.Add(sr);
                sr = new SoilEstimateRelation2Row("Silty soils", null, string.Empty);
                relationsList.Add(sr);
                sr = new SoilEstimateRelation2Row("Clays", null, string.Empty);
                relationsList.Add(sr);
                sr = new SoilEstimateRelation2Row("Estimated", null, string.Empty);
                relationsList.Add(sr);


                SoilManualRelationListContextMenu.RelationsListItemsSource = relationsList.ToList();
                // The handler is attached to this popup's own list box, so each run of the command
                // subscribes a new box.
                SoilManualRelationListContextMenu.RelationsListBox.SelectionChanged += FlacVoidRatioCalculation_SelectionChanged;

        }
        /// <summary>
        /// Maps the selected row to a void ratio and applies it, then closes the popup by emptying
        /// the canvas.
        /// </summary>
        private void FlacVoidRatioCalculation_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            // Determinazione del valore di Flac_InitVoidRatio in funzione della selezione fatta dall'utente
            //ordine uguale a quello in RelationsListForSoilEstimate
            double init_voidRatio_from_user_selected_relation = 0.5;
            var selectedItem = sender as System.Windows.Controls.Primitives.Selector;
            // SelectedIndex is -1 when nothing is selected, which falls to the default branch and
            // yields 0.5.
            int i = selectedItem.SelectedIndex;
            switch (i) {
                case 0: init_voidRatio_from_user_selected_relation = typGravel_e0; break;
                case 1: init_voidRatio_from_user_selected_relation = typSand_e0; break;
                case 2: init_voidRatio_from_user_selected_relation = typSilt_e0; break;
                case 3: init_voidRatio_from_user_selected_relation = typClay_e0; break;
                case 4:
                    // The Estimated row reuses the soil's estimated void ratio when both the
                    // quantity and its value exist. For example, an Est_VoidRatioE of 0.72
                    // proposes 0.72, and a missing one proposes 0.5.
                    if (this.SoilTO.Est_VoidRatioE != null && this.SoilTO.Est_VoidRatioE.Value != null) {
                        init_voidRatio_from_user_selected_relation = this.SoilTO.Est_VoidRatioE.Value.Value;
                    } else {
                        init_voidRatio_from_user_selected_relation = 0.5;
                    }

                    break;
                default: init_voidRatio_from_user_selected_relation = 0.5; break;
            }

            // valuto la proposta di inserimento in this._soilTO.Flac_InitVoidRatio
            if (this._soilTO.Flac_InitVoidRatio != null) {
                // The proposal is written only when both the quantity and its inner value are
                // non-null; otherwise the selection leaves the soil unchanged but still closes the
                // list.
                if (this._soilTO.Flac_InitVoidRatio.Value != null) {
                    this._soilTO.Flac_InitVoidRatio = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(init_voidRatio_from_user_selected_relation);
                    this.RaisePropertyChanged(SoilTOPropertyName);
                }
            }
            // Removes every child of the shared canvas, not only this popup.
            this.RelationListCanvas.Children.RemoveRange(0, this.RelationListCanvas.Children.Count);
        }

        /// <summary>
        /// Gets the ProposeFlacCohesion.
        /// </summary>
        public RelayCommand ProposeFlacCohesion {
            get {
                return _proposeFlacCohesion
                    ?? (_proposeFlacCohesion = new RelayCommand(ExecuteProposeFlacCohesion));
            }
        }

        private void ExecuteProposeFlacCohesion() {
            // DefaultCohesion reads the current SoilTO, so the proposal reflects the soil's other
            // properties at the moment of the click.
            this._soilTO.Flac_Cohesion = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultCohesion(this.SoilTO));
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacTension.
        /// </summary>
        public RelayCommand ProposeFlacTension {
            get {
                return _proposeFlacTension
                    ?? (_proposeFlacTension = new RelayCommand(ExecuteProposeFlacTension));
            }
        }

        private void ExecuteProposeFlacTension() {
            // Tension is computed by DefaultCohesion on the same SoilTO, so it gets the same
            // figure the cohesion command proposes for this soil.
            this._soilTO.Flac_Tension = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultCohesion(this.SoilTO));
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacFriction.
        /// </summary>
        public RelayCommand ProposeFlacFriction {
            get {
                return _proposeFlacFriction
                    ?? (_proposeFlacFriction = new RelayCommand(ExecuteProposeFlacFriction));
            }
        }

        private void ExecuteProposeFlacFriction() {
            // Stored as an angle quantity; the figure depends on the current SoilTO.
            this._soilTO.Flac_Friction = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultFriction(this.SoilTO));
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacDilation.
        /// </summary>
        public RelayCommand ProposeFlacDilation {
            get {
                return _proposeFlacDilation
                    ?? (_proposeFlacDilation = new RelayCommand(ExecuteProposeFlacDilation));
            }
        }

        private void ExecuteProposeFlacDilation() {
            // Dilation is also derived from the current SoilTO and stored as an angle.
            this._soilTO.Flac_Dilation = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultDilation(this.SoilTO));
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacEurref.
        /// </summary>
        public RelayCommand ProposeFlacEurref {
            get {
                return _proposeFlacEurref
                    ?? (_proposeFlacEurref = new RelayCommand(ExecuteProposeFlacEurref));
            }
        }

        private void ExecuteProposeFlacEurref() {
            // The unloading-reloading reference modulus is derived from the current SoilTO and
            // stored as a pressure.
            this._soilTO.Flac_Eurref = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultEurRef(this.SoilTO));
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacE50ref.
        /// </summary>
        public RelayCommand ProposeFlacE50ref {
            get {
                return _proposeFlacE50ref
                    ?? (_proposeFlacE50ref = new RelayCommand(ExecuteProposeFlacE50ref));
            }
        }

        private void ExecuteProposeFlacE50ref() {
            // The secant reference modulus is derived from the current SoilTO and stored as a
            // pressure.
            this._soilTO.Flac_E50ref = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultE50Ref(this.SoilTO));
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacExpM.
        /// </summary>
        public RelayCommand ProposeFlacExpM {
            get {
                return _proposeFlacExpM
                    ?? (_proposeFlacExpM = new RelayCommand(ExecuteProposeFlacExpM));
            }
        }

        private void ExecuteProposeFlacExpM() {
            // The exponent is dimensionless, hence PhysicalPure; it is derived from the current
            // SoilTO.
            this._soilTO.Flac_ExponentM = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultExponentM(this.SoilTO));
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacPoisson.
        /// </summary>
        public RelayCommand ProposeFlacPoisson {
            get {
                return _proposeFlacPoisson
                    ?? (_proposeFlacPoisson = new RelayCommand(ExecuteProposeFlacPoisson));
            }
        }

        private void ExecuteProposeFlacPoisson() {
            // DefaultPoisson takes no soil argument, so every soil gets the same proposal.
            this._soilTO.Flac_Poisson = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultPoisson());
            this.RaisePropertyChanged(SoilTOPropertyName);
        }

        /// <summary>
        /// Gets the ProposeFlacYoung.
        /// </summary>
        public RelayCommand ProposeFlacYoung {
            get {
                return _proposeFlacYoung
                    ?? (_proposeFlacYoung = new RelayCommand(ExecuteProposeFlacYoung));
            }
        }

        private void ExecuteProposeFlacYoung() {
            // Young's modulus is derived from the current SoilTO and stored as a pressure.
            this._soilTO.Flac_Young = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(ParatiePlus.Util.Flac2DDefaultSoilAttributes.DefaultYoung(this.SoilTO));
            this.RaisePropertyChanged(SoilTOPropertyName);
        }
    }
}
