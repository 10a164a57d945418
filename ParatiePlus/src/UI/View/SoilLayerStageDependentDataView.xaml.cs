/*
 * Code-behind for a window that shows stage-dependent soil layer data in two grids. The read-only
 * grid lets the selected row be removed or opened for modification. In the edit grid a new row is
 * built cell by cell through combo boxes. Each edit handler writes its choice into the view
 * model's StageDependentDataEdit row. Once NewRowComplete returns true, the handler asks
 * ALreadyExistingRow whether the row duplicates another, and outlines the grid row in red or
 * clears the outline; the filter combos all re-run FilterList.
 */
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for SoilLayerStageDependentDataView.xaml
    /// </summary>
    public partial class SoilLayerStageDependentDataView : Window
    {
        /// <summary>
        /// InitializeComponent has to run first, because the DataContext comes from the XAML; the
        /// cast then expects a SoilLayerStageDependentDataViewModel. SetView hands the view model
        /// this window plus the soil layer and stage the window was opened for, so the view model
        /// can start from that context.
        /// </summary>
        public SoilLayerStageDependentDataView(SoilLayerTO soilLayerTO, Stage stage)
        {
            InitializeComponent();
            // Set the associated View as viewmodel is notifier
            (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).SetView(this, soilLayerTO, stage);
        }


        /// <summary>
        /// Removal is queued through CommandManager.RegisterActionRequest rather than done on the
        /// lists here. The action gets the row's soil layer, modified soil, stage, Left flag and
        /// Drive flag. Init is then called so the view model rebuilds its lists after the request.
        /// </summary>
        private void ExecuteRemoveSoilLayerStageDependentData(object sender, RoutedEventArgs e)
        {
            ViewModel.TBRowSoilLayer selectedItem = dataGrid_ReadOnlyMode.SelectedItem as ViewModel.TBRowSoilLayer;
            if (selectedItem == null)
                return;
                
            // This needs a row selected in the read-only grid. With none selected,
            // selectedItem is null and nothing is removed.
            CommandManager.RegisterActionRequest(new RemoveSoilLayerStageDependentDataAction(selectedItem.SoilLayerTO, selectedItem.ModifiedSoilTO,
                selectedItem.Stage,selectedItem.Left, selectedItem.Drive));

            (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).Init();
        }

        /// <summary>
        /// Opens a modal ModifySoilLayerPropertyView on the selected read-only row. ShowDialog
        /// blocks until that window closes, and nothing after it reloads the view model here.
        /// </summary>
        private void ExecuteModifySoilLayerStageDependentData(object sender, RoutedEventArgs e)
        {
            // The type test returns early both when nothing is selected (SelectedItem is null) and
            // when the selection is not a TBRowSoilLayer, such as a placeholder row.
            if (dataGrid_ReadOnlyMode.SelectedItem is not ViewModel.TBRowSoilLayer)
                return;
            ModifySoilLayerPropertyView window = new ModifySoilLayerPropertyView(dataGrid_ReadOnlyMode.SelectedItem as ViewModel.TBRowSoilLayer);
            window.ShowDialog();
        }

        /// <summary>
        /// All four filter combos share this one call: FilterList takes no arguments, so whatever
        /// it filters on must already be held by the view model when the selection changes.
        /// </summary>
        private void StratigraphyFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilterList();
        }

        /// <summary>
        /// Same as the stratigraphy filter: design section changes just re-run FilterList.
        /// </summary>
        private void DSFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilterList();
        }

        /// <summary>
        /// Same as the other filters: stage changes just re-run FilterList.
        /// </summary>
        private void StageFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilterList();
        }

        /// <summary>
        /// Same as the other filters: SL_S changes just re-run FilterList.
        /// </summary>
        private void SL_SFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilterList();
        }

 
        /// <summary>
        /// Reads e.AddedItems[0], so it relies on a selection being added rather than only cleared.
        /// Both the Stage object and its Name are copied into the edit row, so the name shown in
        /// the grid tracks the chosen stage.
        /// </summary>
        private void StageCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the user selected a row
            if (dataGrid_EditMode.SelectedIndex != -1)
            {
                //Set the stage selected in the creation of a new SoilLayerStageDependentData
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Stage = e.AddedItems[0] as Stage;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.StageName = (e.AddedItems[0] as Stage).Name;

                // Only a row with every needed field set gets appended or checked for duplicates.
                // If the selected row is the last one, the edit row is added to both FilteredList
                // and NotFilteredList. For example, with 3 items and SelectedIndex 2, 2 equals 3 -
                // 1 and the row is appended to both lists.
                if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).NewRowComplete() == true)
                {
                    // If we are on the last row we add a new one to permit another addition of SoilLayerStageDependentData
                    if (dataGrid_EditMode.SelectedIndex == dataGrid_EditMode.Items.Count - 1)
                    {
                        (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilteredList.Add((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit);
                        (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).NotFilteredList.Add((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit);
                    }

                    // Check if the new row already exits
                    if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).ALreadyExistingRow(dataGrid_EditMode.SelectedIndex) == true)
                    {
                        // A duplicate row gets a 1-unit red border taken from its generated
                        // DataGridRow container.
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(dataGrid_EditMode.SelectedIndex) as DataGridRow;
                        row.BorderThickness = new Thickness(1);
                        row.BorderBrush = new SolidColorBrush(Colors.Red);
                    }
                    else
                    {
                        // When the row is no longer a duplicate, a zero-thickness border hides the
                        // outline again, so a later change can turn a red row back to normal.
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(dataGrid_EditMode.SelectedIndex) as DataGridRow;
                        row.BorderThickness = new Thickness(0);
                        row.BorderBrush = new SolidColorBrush(Colors.Black);
                    }
                }
            }
        }

        /// <summary>
        /// A new design section clears the stage, soil layer, soil, wall orientation and side
        /// already picked for the row. So picks made under an earlier section never stay, and the
        /// design section has to be chosen before the other cells.
        /// </summary>
        private void DSCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the user selected a row
            if (dataGrid_EditMode.SelectedIndex != -1)
            {
                // set the DS selected in the creation of a new SoilLayerStageDependentData and the others property to null if the stage is not selectedd
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.DS = e.AddedItems[0] as DesignSection;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.DSName = (e.AddedItems[0] as DesignSection).Name;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Stage = null;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.StageName = null;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SoilLayerTO = null;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SoilTO = null;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SoilName = null;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.WallOrientation = null;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SideWall = null;

                // CommitEdit ends the pending cell edit before the lists grow. On the last row the
                // edit row goes into FilteredList with a true in CommittableRows. The next test,
                // SelectedIndex + 1 == Items.Count - 1, holds when the list has grown by one since
                // the index was read. If FilteredList notifies the grid, the append above does
                // that: with 3 items and index 2, the count becomes 4 and 2 + 1 equals 3, so the
                // row also reaches NotFilteredList with a second true in CommittableRows.
                dataGrid_EditMode.CommitEdit();

                // If we are on the last row we add a new one to permit another addition of SoilLayerStageDependentData
                if (dataGrid_EditMode.SelectedIndex == dataGrid_EditMode.Items.Count - 1)
                {
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilteredList.Add((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit);
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).CommittableRows.Add(true);
                }

                // When we create a new SoilLayerStageDependentData we never commit the row, so we need to add it to notfilteredlist
                if (dataGrid_EditMode.SelectedIndex + 1 == dataGrid_EditMode.Items.Count - 1)
                {
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).NotFilteredList.Add((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit);
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).CommittableRows.Add(true); // and commit it
                }      

                // Call property change
                TBRowsSoilLayer temp = new TBRowsSoilLayer();
                // The setter is handed null and then the same instance back, so each assignment is
                // a real change of value. That lets the grid reload the list even though the
                // collection object itself has not changed.
                temp = (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilteredList;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilteredList = null;
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).FilteredList = temp;

                // SelectedIndex is read once after the reload, and that one value serves both the
                // duplicate check and the container lookup below.
                int index = dataGrid_EditMode.SelectedIndex;

                // Same completeness and duplicate test as the other handlers. The design section
                // reset above leaves the stage and layer null, so right after a section change
                // this is only true if NewRowComplete does not need those fields.
                if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).NewRowComplete() == true)
                {
                    // Check if the new row already exits
                    if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).ALreadyExistingRow(index) == true)
                    {
                        // Red 1-unit border marks a row that ALreadyExistingRow reports as already
                        // present at this index.
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                        row.BorderThickness = new Thickness(1);
                        row.BorderBrush = new SolidColorBrush(Colors.Red);
                    }
                    else
                    {
                        // Zero-thickness border clears any earlier duplicate mark on this row.
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
                        row.BorderThickness = new Thickness(0);
                        row.BorderBrush = new SolidColorBrush(Colors.Black);
                    }
                }
            }
        }

        /// <summary>
        /// The chosen SoilLayer is turned into transfer objects: one for the layer and one for its
        /// Soil. SoilName comes from a second SoilTO built from the same Soil. Unlike the stage and
        /// design section handlers, this one never adds rows to the lists; it only re-runs the
        /// completeness and duplicate check.
        /// </summary>
        private void SoilLayerCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the user selected a row
            if (dataGrid_EditMode.SelectedIndex != -1)
            {
                //Set the soillayer selected in the creation of a new SoilLayerStageDependentData
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SoilLayerTO = SoilLayerTO.CreateTO(e.AddedItems[0] as SoilLayer);
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SoilTO = SoilTO.CreateTO((e.AddedItems[0] as SoilLayer).Soil);
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SoilName = SoilTO.CreateTO((e.AddedItems[0] as SoilLayer).Soil).Name;

                // Re-check only once all fields are filled, so a half-built row is never outlined.
                if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).NewRowComplete() == true)
                {
                    // Check if the new row already exits
                    if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).ALreadyExistingRow(dataGrid_EditMode.SelectedIndex) == true)
                    {
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(dataGrid_EditMode.SelectedIndex) as DataGridRow;
                        row.BorderThickness = new Thickness(1);
                        row.BorderBrush = new SolidColorBrush(Colors.Red);
                    }
                    else
                    {
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(dataGrid_EditMode.SelectedIndex) as DataGridRow;
                        row.BorderThickness = new Thickness(0);
                        row.BorderBrush = new SolidColorBrush(Colors.Black);
                    }
                }
            }
        }

        /// <summary>
        /// Maps the chosen display string to SoilClayBehaviourEnum on the edit row's
        /// ModifiedSoilTO. The sender test uses reference equality between the combo's row item and
        /// the grid's selected item. This handler does not run the completeness or duplicate check.
        /// </summary>
        private void ClayBehaviourCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the user selected a row and this combo is that row's: the other rows' cells
            // select their own values as they are drawn
            if (dataGrid_EditMode.SelectedIndex != -1 && (sender as FrameworkElement).DataContext == dataGrid_EditMode.SelectedItem)
            {
                // Matching is against localized resource strings, so the combo must list exactly
                // those strings. A value equal to neither string leaves ClayBehaviour unchanged.
                if (e.AddedItems[0] as string == SoilPropertyRes.SoilType_ClayDrained)
                {
                    // The warning needs a design section already picked for the row. Choosing
                    // clay behaviour first leaves DS null and the warning is skipped.
                    var DS = (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.DS;
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.ModifiedSoilTO.ClayBehaviour = SoilClayBehaviourEnum.DRAINED;
                    // The warning is shown only for drained clay and only when the row's section
                    // has TotalStressPathOnly set. The choice is still stored; the message box
                    // only informs.
                    if (DS != null && DS.AnalysisProperty.TotalStressPathOnly == true)
                    {
                        string caption = SoilPropertyRes.ClayBehavior_TSPWarningCaption;
                        MessageBox.Show(SoilPropertyRes.ClayBehavior_TSPWarningMessageSelectedDS, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                if (e.AddedItems[0] as string == SoilPropertyRes.SoilType_ClayUnrained)
                {
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.ModifiedSoilTO.ClayBehaviour = SoilClayBehaviourEnum.UNDRAINED;
                }

            }
        }

        /// <summary>
        /// Turns the orientation string into the paired Left and Right flags. The removal action
        /// later reads Left from the row.
        /// </summary>
        private void WallOrientationCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the user selected a row and this combo is that row's: the other rows' cells
            // select their own values as they are drawn
            if (dataGrid_EditMode.SelectedIndex != -1 && (sender as FrameworkElement).DataContext == dataGrid_EditMode.SelectedItem)
            {
                //Set the WallOrientation selected in the creation of a new SoilLayerStageDependentData
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.WallOrientation = e.AddedItems[0] as string;
                
                // Only an exact match with the Left resource string sets Left; any other value,
                // including null from a cleared selection, is treated as right.
                if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.WallOrientation == SoilLayerStageDependentDataRes.Left)
                {
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Left = true;
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Right = false;
                }

                else
                {
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Left = false;
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Right = true;
                }

                // Same completeness and duplicate test, run after both orientation flags are
                // updated so ALreadyExistingRow sees the final pair.
                if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).NewRowComplete() == true)
                {
                    // Check if the new row already exits
                    if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).ALreadyExistingRow(dataGrid_EditMode.SelectedIndex) == true)
                    {
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(dataGrid_EditMode.SelectedIndex) as DataGridRow;
                        row.BorderThickness = new Thickness(1);
                        row.BorderBrush = new SolidColorBrush(Colors.Red);
                    }
                    else
                    {
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(dataGrid_EditMode.SelectedIndex) as DataGridRow;
                        row.BorderThickness = new Thickness(0);
                        row.BorderBrush = new SolidColorBrush(Colors.Black);
                    }
                }
            }
        }

        /// <summary>
        /// Turns the side string into the paired Drive and Resist flags; Drive is one of the values
        /// the removal action takes from a row.
        /// </summary>
        private void SideWallCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the user selected a row and this combo is that row's: the other rows' cells
            // select their own values as they are drawn
            if (dataGrid_EditMode.SelectedIndex != -1 && (sender as FrameworkElement).DataContext == dataGrid_EditMode.SelectedItem)
            {
                //Set the SideWall selected in the creation of a new SoilLayerStageDependentData
                (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SideWall = e.AddedItems[0] as string;
                
                // Only an exact match with the Drive resource string sets Drive; every other
                // string sets Resist, so exactly one of the two is true after this handler.
                if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.SideWall == SoilLayerStageDependentDataRes.Drive)
                {
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Drive = true;
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Resist = false;
                }

                else
                {
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Drive = false;
                    (DataContext as ViewModel.SoilLayerStageDependentDataViewModel).StageDependentDataEdit.Resist = true;
                }

                // Last of the cell handlers to repeat the completeness and duplicate check, after
                // both side flags are written.
                if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).NewRowComplete() == true)
                {
                    // Check if the new row already exits
                    if ((DataContext as ViewModel.SoilLayerStageDependentDataViewModel).ALreadyExistingRow(dataGrid_EditMode.SelectedIndex) == true)
                    {
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(dataGrid_EditMode.SelectedIndex) as DataGridRow;
                        row.BorderThickness = new Thickness(1);
                        row.BorderBrush = new SolidColorBrush(Colors.Red);
                    }
                    else
                    {
                        DataGridRow row = dataGrid_EditMode.ItemContainerGenerator.ContainerFromIndex(dataGrid_EditMode.SelectedIndex) as DataGridRow;
                        row.BorderThickness = new Thickness(0);
                        row.BorderBrush = new SolidColorBrush(Colors.Black);
                    }
                }
            }
        }

    }
}
