/*
 * Code-behind for a window that edits tieback properties in a DataGrid named datag, driven by the
 * TabellaPropertyViewModel that the XAML supplies as DataContext. Each cell edit is committed at
 * once, and the edited column is identified by comparing its header text with localized resource
 * strings. Depending on the column, the handler mirrors the angle, asks the view model to apply
 * pending changes, adds or removes a waler, or enables and disables the cells just to its right.
 * Those neighbours are reached by fixed offsets from the edited column's DisplayIndex, so the
 * column order in the XAML must match these offsets. The ModificationReset flag is set on the
 * waler path and read by the row handler, which then refreshes the items once.
 */
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per TabellaPropertyView.xaml
    /// </summary>
    public partial class TabellaPropertyView : Window
    {
        /// <summary>
        /// The DataContext must already be a TabellaPropertyViewModel when InitializeComponent
        /// returns, or the casts below throw; Init runs before the View back-reference is assigned.
        /// </summary>
        public TabellaPropertyView()
        {
            InitializeComponent();
            ((ViewModel.TabellaPropertyViewModel)DataContext).Init();
            ((ViewModel.TabellaPropertyViewModel)DataContext).View = this;

            caricamentoGliglia();
        }

        private void caricamentoGliglia()
        {
        }

        /// <summary>
        /// Committing the row raises RowEditEnding again, so the handler detaches itself around
        /// CommitEdit to avoid re-entering, then re-attaches.
        /// </summary>
        void datag_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            (sender as DataGrid).RowEditEnding -= datag_RowEditEnding;
            (sender as DataGrid).CommitEdit();
            (sender as DataGrid).RowEditEnding += datag_RowEditEnding;
           
            // After a waler is added with ModificationReset set, the rows are refreshed so they
            // show the view model's updated data; clearing the flag limits this to one refresh.
            if (((ViewModel.TabellaPropertyViewModel)DataContext).ModificationReset == true)
            {
                (sender as DataGrid).Items.Refresh();
                ((ViewModel.TabellaPropertyViewModel)DataContext).ModificationReset = false;
            }
        }

        /// <summary>
        /// The button's DataContext is the row's TieBackTO. Its wall is looked up again by Id, and
        /// an AddTieBackAction for the current stage is built from it. The tieback returned by that
        /// action is what gets passed to the view model's CopyTieBack.
        /// </summary>
        void CopyTieback(object sender, RoutedEventArgs e)
        {
           
            var tie = (TieBackTO)(sender as Button).DataContext;
            var tieAction = new AddTieBackAction(ServiceLocator.MainModelService.GetWallById((tie.Wall).Id), ServiceLocator.ApplicationService.CurrentStage, null, tie);
            ((ViewModel.TabellaPropertyViewModel)DataContext).CopyTieBack(tieAction.GetTieback());
        }

        /// <summary>
        /// Finds the visual cell by asking the column for the item's content element and taking
        /// that element's parent. It returns null for an invalid cell info or when no content
        /// element has been generated for the item.
        /// </summary>
        public DataGridCell GetCell(DataGridCellInfo dataGridCellInfo)
        {
            if (!dataGridCellInfo.IsValid) return null;

            var cellContent = dataGridCellInfo.Column.GetCellContent(dataGridCellInfo.Item);

            if (cellContent != null)
                return (DataGridCell)cellContent.Parent;

            return null;
        }
        /// <summary>
        /// The final CommitEdit runs with this handler detached so the commit does not raise it
        /// again; it is re-attached afterwards.
        /// </summary>
        void datag_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // SelectedItem is null when no row is selected.
            var tieselected = (TieBackTO)(sender as DataGrid).SelectedItem;
            // Changing the wall mirrors the angle about 90 so the tieback points away from the
            // chosen side. With RIGHT, an angle of 30 becomes 180 - 30 = 150; with any other side,
            // 120 becomes 60. An angle of exactly 90 is never changed.
            if (e.Column.Header.ToString() == TieBackPropertyRes.Wall)
            {
                if ((e.EditingElement as ComboBox).Text == "RIGHT")
                {
                    if (tieselected.Angle.Value.Value < 90)
                        tieselected.Angle.Value = new PhysicalAngle(180) - tieselected.Angle.Value.Value;
                }
                else
                {
                    if (tieselected.Angle.Value.Value > 90)
                        tieselected.Angle.Value = new PhysicalAngle(180) - tieselected.Angle.Value.Value;
                }
            }
            // For a committed Z edit the handler detaches itself before CommitEdit, so the commit
            // does not re-enter it.
            if (e.EditAction == DataGridEditAction.Commit && e.Column.Header.ToString() == TieBackPropertyRes.Z)
            {
               double value = 0;
               Double.TryParse((e.EditingElement as TextBox).Text, NumberStyles.Any,  CultureInfo.CurrentCulture, out value);

                (sender as DataGrid).CellEditEnding -= datag_CellEditEnding;
                (sender as DataGrid).CommitEdit();
            }
   
            // Custom bond strength controls the three cells to its right. Si applies pending
            // modifications, disables the first cell and enables the next two; any other value
            // does the reverse. Indexing SelectedCells by DisplayIndex plus an offset relies on
            // the whole row being selected, so that the list order matches the display order.
            if(e.Column.Header.ToString()==TieBackPropertyRes.CustomBondStrength)
            {
                if((e.EditingElement as ComboBox).Text==TieBackPropertyRes.Si)
                {
                    ((ViewModel.TabellaPropertyViewModel)DataContext).ApplyModification();
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).IsEnabled = false;
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 2]).IsEnabled = true;
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 3]).IsEnabled = true;
                }
                else
                {
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).IsEnabled = true;
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 2]).IsEnabled = false;
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 3]).IsEnabled = false;
                }
            }

            // Only the single cell to the right depends on plastic behaviour, and it is enabled
            // only for Si.
            if (e.Column.Header.ToString() == TieBackPropertyRes.ConsiderPlasticBehavior)
            {
                if ((e.EditingElement as ComboBox).Text == TieBackPropertyRes.Si)
                {
                    ((ViewModel.TabellaPropertyViewModel)DataContext).ApplyModification();
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).IsEnabled = true;
                }
                else
                {
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).IsEnabled = false;
                }
            }

            // Choosing No removes the waler, but only when a row is selected. Any other value adds
            // a waler to the tieback.
            if (e.Column.Header.ToString() == TieBackPropertyRes.HasWaler)
            {
                if ((e.EditingElement as ComboBox).Text == TieBackPropertyRes.No)
                {
                    if (tieselected != null)
                        ((ViewModel.TabellaPropertyViewModel)DataContext).RemoveWaler(tieselected);
                }
                else
                {
                    // If the tieback is not saved yet, the user must agree to apply pending
                    // changes first. Declining resets HasWaler to false and adds nothing.
                    if (!((ViewModel.TabellaPropertyViewModel)DataContext).verifyTieBackSaved(tieselected))
                    {
                        if (MessageBox.Show(InputDataTableTiebackPropertyRes.PopUpApply, InputDataTableTiebackPropertyRes.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            ((ViewModel.TabellaPropertyViewModel)DataContext).ApplyModification();
                            ((ViewModel.TabellaPropertyViewModel)DataContext).ModificationReset = true;
                            ((ViewModel.TabellaPropertyViewModel)DataContext).AddWaler(tieselected);
                            // AddWaler may leave Waler null. In that case the HasWaler cell and
                            // its two neighbours are disabled and the combo text is forced back to
                            // No. Otherwise the two neighbours show the waler's name and its
                            // section name.
                            if (tieselected.Waler != null)
                            {
                                // The row's TieBackTO here comes from the editing element's
                                // DataContext rather than from SelectedItem.
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).Content = ((TieBackTO)e.EditingElement.DataContext).Waler.Name;
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex + 2]).Content = ((TieBackTO)e.EditingElement.DataContext).Waler.Section.Name;
                            }
                            else
                            {
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex]).IsEnabled = false;
                                (e.EditingElement as ComboBox).Text = TieBackPropertyRes.No;
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).IsEnabled = false;
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex + 2]).IsEnabled = false;
                            }
                        }
                        else
                        {
                            tieselected.HasWaler = false;
                        }
                    }
                    else
                    {
                            ((ViewModel.TabellaPropertyViewModel)DataContext).AddWaler(tieselected);
                            // This branch is the same outcome handling as the unsaved case, but
                            // with no prompt and without setting ModificationReset.
                            if (tieselected.Waler != null)
                            {
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).Content = ((TieBackTO)e.EditingElement.DataContext).Waler.Name;
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex + 2]).Content = ((TieBackTO)e.EditingElement.DataContext).Waler.Section.Name;
                            }
                            else
                            {
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex]).IsEnabled = false;
                                (e.EditingElement as ComboBox).Text = TieBackPropertyRes.No;
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).IsEnabled = false;
                                GetCell(datag.SelectedCells[e.Column.DisplayIndex + 2]).IsEnabled = false;
                            }
                    }
                }
            }
         

            // This header is compared against InputDataTableTiebackPropertyRes, not
            // TieBackPropertyRes. Si enables the two cells that follow, and any other value
            // disables them.
            if (e.Column.Header.ToString() == InputDataTableTiebackPropertyRes.ConsiderFoundationMovement)
            {
                if ((e.EditingElement as ComboBox).Text == TieBackPropertyRes.Si)
                {
                    ((ViewModel.TabellaPropertyViewModel)DataContext).ApplyModification();
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).IsEnabled = true;
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 2]).IsEnabled = true;
                    
                }
                else
                {
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 1]).IsEnabled = false;
                    GetCell(datag.SelectedCells[e.Column.DisplayIndex + 2]).IsEnabled = false;
                }
            }
         

            (sender as DataGrid).CellEditEnding -= datag_CellEditEnding;
            (sender as DataGrid).CommitEdit();
            (sender as DataGrid).CellEditEnding += datag_CellEditEnding;
        }
    }
}
