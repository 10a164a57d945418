/*
 * Shows four verification tables (tiebacks, steel walers, concrete walers, trusses), which a view
 * model fills from the lists given to the constructor. The constructor builds the XAML and hides
 * one tieback column when the current stage's design has no tieback hierarchy. It then gives the
 * window and the lists to the view model, in that order. The copy buttons put a whole table, with
 * headers, on the clipboard, and double-clicking a ratio cell opens a text dialog with that
 * check's report. Destroy detaches the view model, and after that the selection-change handler
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using VerificationModule.Output;

namespace ParatiePlus.UI.View {
    /// <summary>
    /// Interaction logic for StructuralElementVerificationView.xaml
    /// </summary>
    public partial class StructuralElementVerificationView : Window {
        /// <summary>
        /// The four lists go straight to the view model's Init with a fixed title string, and the
        /// window stores none of them itself. View is assigned before Init, so the view model
        /// already has this window while it initialises.
        /// </summary>
        public StructuralElementVerificationView(List<TiebackSafety> tiebackVerificationList, List<WalerSafety> walerVerificationList, List<WalerSafety> concreteWalerVerificationList, List<TrussSafety> trussVerificationList) {
            // Must run first, because it creates the tables and the view model in DataContext that
            // the following lines use.
            this.InitializeComponent();

            // The tieback table's column at index 8 is collapsed only when the design's
            // NoTieBackHierarchy flag is set, and every other column keeps its XAML settings.
            if (ServiceLocator.ApplicationService.CurrentStage.Parent.DesignProperty.NoTieBackHierarchy) {
                this.TiebackVerificationTable.Columns[8].Visibility = Visibility.Collapsed;
            }

            (base.DataContext as StructuralElementVerificationViewModel).View = this;
            (base.DataContext as StructuralElementVerificationViewModel).Init("TODO", tiebackVerificationList, walerVerificationList, concreteWalerVerificationList, trussVerificationList);
        }

        /// <summary>
        /// View is cleared before DataContext, because once DataContext is null the cast would
        /// yield null and the view model could no longer be reached.
        /// </summary>
        public void Destroy() {
            (base.DataContext as StructuralElementVerificationViewModel).View = null;
            // With DataContext null, CurrentDesignAssumption_SelectionChanged skips its update.
            base.DataContext = null;
        }

        /// <summary>
        /// Copies every cell of the tieback table, header row included, through the standard Copy
        /// command aimed at the table, then clears the selection. ClipboardCopyMode stays
        /// IncludeHeader afterwards.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e) {
            //Select the entire table
            this.TiebackVerificationTable.SelectAllCells();
            //Set the ClipboardCopyMode to include headers
            this.TiebackVerificationTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            //Execute the copy command
            ApplicationCommands.Copy.Execute(null, this.TiebackVerificationTable);
            //Unselect the table
            this.TiebackVerificationTable.UnselectAllCells();
        }

        /// <summary>
        /// Same sequence as Copy_Click, applied to the steel waler table.
        /// </summary>
        private void CopyWalerButton_Click(object sender, RoutedEventArgs e) {
            //Select the entire table
            this.WalerVerificationTable.SelectAllCells();
            //Set the ClipboardCopyMode to include headers
            this.WalerVerificationTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            //Execute the copy command
            ApplicationCommands.Copy.Execute(null, this.WalerVerificationTable);
            //Unselect the table
            this.WalerVerificationTable.UnselectAllCells();
        }

        /// <summary>
        /// Same sequence as Copy_Click, applied to the concrete waler table.
        /// </summary>
        private void CopyConcreteWalerButton_Click(object sender, RoutedEventArgs e) {
            //Select the entire table
            this.ConcreteWalerVerificationTable.SelectAllCells();
            //Set the ClipboardCopyMode to include headers
            this.ConcreteWalerVerificationTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            //Execute the copy command
            ApplicationCommands.Copy.Execute(null, this.ConcreteWalerVerificationTable);
            //Unselect the table
            this.ConcreteWalerVerificationTable.UnselectAllCells();
        }

        /// <summary>
        /// Asks the view model to update when another design assumption is picked. The null check
        /// covers the window after Destroy.
        /// </summary>
        private void CurrentDesignAssumption_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (this.DataContext != null) {
                ((StructuralElementVerificationViewModel)this.DataContext).DesignAssumptionUpdate();
            }
        }

        /// <summary>
        /// Same sequence as Copy_Click, applied to the truss table.
        /// </summary>
        private void CopyTrussButton_Click(object sender, RoutedEventArgs e) {
            //Select the entire table
            this.TrussVerificationTable.SelectAllCells();
            //Set the ClipboardCopyMode to include headers
            this.TrussVerificationTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
            //Execute the copy command
            ApplicationCommands.Copy.Execute(null, this.TrussVerificationTable);
            //Unselect the table
            this.TrussVerificationTable.UnselectAllCells();
        }

        /// <summary>
        /// The clicked column's SortMemberPath names the ratio it shows. For example, a
        /// double-click in the RatioShear column of a row displays that WalerSafety's
        /// RatioShearReport. Any other column leaves the text empty, and nothing opens.
        /// </summary>
        private void WalerVerificationTable_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // If no column or cell is current, or the row item is not a WalerSafety, the exception
            // is caught and the handler returns without showing anything.
            try {
                var sortedPath = this.WalerVerificationTable.CurrentColumn.SortMemberPath;
                var selectedWaler = ((WalerSafety)this.WalerVerificationTable.CurrentCell.Item);
                var reportText = string.Empty;
                if (sortedPath == "RatioMoment") {
                    reportText = selectedWaler.RatioMomentReport;
                } else if (sortedPath == "RatioShear") {
                    reportText = selectedWaler.RatioShearReport;
                } else if (sortedPath == "RatioBuckling") {
                    reportText = selectedWaler.RatioBucklingReport;
                }

                // Both conditions must hold; otherwise the double-click has no effect.
                if (reportText != string.Empty && ServiceLocator.ApplicationService.EnableForVersion(18)) {
                    var filter = new List<string>();
                    var replacement = new List<string>();

                    GenericTextWindowBox.ShowDialog("Steelworld Check Details", reportText, true, filter, replacement);
                }
            } catch (Exception) {
                return;
            }
        }

        /// <summary>
        /// Works like the steel waler handler, but reads the row as a TrussSafety; the local named
        /// selectedWaler holds the truss row.
        /// </summary>
        private void TrussVerificationTable_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            try {

                var sortedPath = this.TrussVerificationTable.CurrentColumn.SortMemberPath;
                var selectedWaler = ((TrussSafety)this.TrussVerificationTable.CurrentCell.Item);
                var reportText = string.Empty;
                if (sortedPath == "RatioMoment") {
                    reportText = selectedWaler.RatioMomentReport;
                } else if (sortedPath == "RatioShear") {
                    reportText = selectedWaler.RatioShearReport;
                } else if (sortedPath == "RatioBuckling") {
                    reportText = selectedWaler.RatioBucklingReport;
                }

                if (reportText != string.Empty && ServiceLocator.ApplicationService.EnableForVersion(18)) {
                    var filter = new List<string>();
                    var replacement = new List<string>();

                    GenericTextWindowBox.ShowDialog("Steelworld Check Details", reportText, true, filter, replacement);
                }
            } catch (Exception) {
                return;
            }
        }

        /// <summary>
        /// Works like the steel waler handler, but the third recognised column is CrackWidth, which
        /// shows CrackWidthReport instead of a buckling report, and the dialog has its own title.
        /// </summary>
        private void ConcreteWalerVerificationTable_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            try {
                var sortedPath = this.ConcreteWalerVerificationTable.CurrentColumn.SortMemberPath;
                var selectedWaler = (WalerSafety)this.ConcreteWalerVerificationTable.CurrentCell.Item;
                var reportText = string.Empty;
                if (sortedPath == "RatioMoment") {
                    reportText = selectedWaler.RatioMomentReport;
                } else if (sortedPath == "RatioShear") {
                    reportText = selectedWaler.RatioShearReport;
                } else if (sortedPath == "CrackWidth") {
                    reportText = selectedWaler.CrackWidthReport;
                }

                if (reportText != string.Empty && ServiceLocator.ApplicationService.EnableForVersion(18)) {
                    var filter = new List<string>();
                    var replacement = new List<string>();

                    GenericTextWindowBox.ShowDialog("Caver Check Details", reportText, true, filter, replacement);
                }
            } catch (Exception) {
                return;
            }
        }
    }
}
