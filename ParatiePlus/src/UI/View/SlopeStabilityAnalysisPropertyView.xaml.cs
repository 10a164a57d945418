/*
 * Code-behind for a window that edits slope stability analysis options for a stage, or with no
 * stage when none is given. The view model gets its window reference and then the stage. The
 * window keeps the method combo box and the critical surface method consistent. When the combo box
 * is cleared, or BISHOP is chosen while the surface method is CENTER_RADIUS, the surface method is
 * reset to INTERVALS. Changes to the beta text ask the view model to recompute Kh.
 */
using log4net;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolreNix;

namespace ParatiePlus.UI.View {
    public partial class SlopeStabilityAnalysisPropertyView : Window {
        /// <summary>
        /// The stage defaults to null and is passed to Init unchanged; View is linked first.
        /// </summary>
        public SlopeStabilityAnalysisPropertyView(Stage stage = null) {
            InitializeComponent();

            (DataContext as SlopeStabilityAnalysisPropertyViewModel).View = this;

            (DataContext as SlopeStabilityAnalysisPropertyViewModel).Init(stage);

        }

        /// <summary>
        /// Clears the view model's link to the window and then the DataContext, so the handlers
        /// below that test for null return early.
        /// </summary>
        public void Destroy() {
            (DataContext as SlopeStabilityAnalysisPropertyViewModel).View = null;
            DataContext = null;
        }

   
        #region Events


        #endregion

        #region Event Handlers

        #region PointCustomGrid

        private void PointGrid_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.A) {
                if ((Keyboard.Modifiers & ModifierKeys.Control) > 0) {
                }
            }
        }

        #endregion

        #region COmbophase Bishop etal // per correguire flags della parte non default
        /// <summary>
        /// Example: choosing BISHOP with CENTER_RADIUS set gives INTERVALS, while BISHOP with
        /// INTERVALS, or another method with CENTER_RADIUS, leaves the object unchanged.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (DataContext is null) return;
            var temp = (DataContext as SlopeStabilityAnalysisPropertyViewModel).SlopeStabilityAnalysisPropertyTO;

            if (temp is not null) {
                // A null selection is tested first, so the cast to SlopeStabilityMethodTypeEnum
                // only runs on a real item.
                if ((sender as ComboBox).SelectedItem == null || ((SlopeStabilityMethodTypeEnum)(sender as ComboBox).SelectedItem == SlopeStabilityMethodTypeEnum.BISHOP && temp.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.CENTER_RADIUS)) {

                    // The object is edited in place; it is then set to null and back, so the view
                    // model gets two assignments instead of the same reference again.
                    temp.CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.INTERVALS;
                    (DataContext as SlopeStabilityAnalysisPropertyViewModel).SlopeStabilityAnalysisPropertyTO = null;
                    (DataContext as SlopeStabilityAnalysisPropertyViewModel).SlopeStabilityAnalysisPropertyTO = temp;

                }

            }

        }
        #endregion

        #region Event handler per ognuna delle opzioni che implichino un aggiornamento
        /// <summary>
        /// Fires on every text change, so Kh is recomputed for each edit to the beta value.
        /// </summary>
        private void Beta_Txt_TextChanged(object sender, System.Windows.RoutedEventArgs e) {
            if (DataContext != null) {
                (DataContext as SlopeStabilityAnalysisPropertyViewModel).UpdateKhforSlopeStability();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Static log4net logger named after this window type.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityAnalysisPropertyView));
    }
}
