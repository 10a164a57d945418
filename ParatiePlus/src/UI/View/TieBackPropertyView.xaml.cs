/*
 * Edits one tieback through the TieBackPropertyViewModel that the XAML sets as DataContext, and
 * the constructor gives that view model this window and the tieback. Check box handlers write
 * their state straight into the view model's TieBackTO. Mouse presses, mouse capture and most
 * focus changes empty the view model's RelationListCanvas, except in the cases each handler
 * excludes. Group boxes and text boxes turn gray when disabled, and the sensor rows' check boxes
 * keep TieBackTO.CurrentMacAddressList in step with what is ticked.
 */
using System;
using System.Collections.Generic;
using ParatiePlus.Util;
using ActiproSoftware.Windows.Controls.Primitives;
using Microsoft.Win32;
using ParatiePlus.UI.Component.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.UI.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Proprietà di un tirante
    /// </summary>
    public partial class TieBackPropertyView : Window
    {
        public TieBackPropertyView(TieBack tieback)
        {
            // The casts below read the DataContext created by this XAML load, so they must come
            // after it; View is assigned before Init so the window reference is already set while
            // Init runs.
            this.InitializeComponent();

            (this.DataContext as TieBackPropertyViewModel).View = this;
            (this.DataContext as TieBackPropertyViewModel).Init(tieback);
        }

        #region Methods

        /// <summary>
        /// Clicking a cell that is not editing focuses and selects it before the grid handles the
        /// click; a cell already in edit mode is left alone so clicks inside its editor behave
        /// normally.
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridCell cell = sender as DataGridCell;
            if (!cell.IsEditing)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                if (!cell.IsSelected)
                    cell.IsSelected = true;
            }
        }

        private void OpenTOKBOInputsView_Click(object sender, RoutedEventArgs e)
        {
            // The dialog receives the view model's TieBackTO and is owned by this window;
            // ShowDialog blocks until it closes.
            TOKBOInputsView tokboInputsView = new TOKBOInputsView((DataContext as TieBackPropertyViewModel).TieBackTO) { Owner = this };
            tokboInputsView.ShowDialog();
        }

        /// <summary>
        /// Refreshes the SectionsSource held by the "sectionsSource" resource, then rebinds
        /// Sections to the TieBackSections of a newly created SectionsSource; FindResource throws
        /// if the key is missing.
        /// </summary>
        public void UpdateSections()
        {
            ((base.FindResource("sectionsSource") as ObjectDataProvider).ObjectInstance as SectionsSource).RefreshData();

            Sections.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = new SectionsSource().TieBackSections });
        }


        /// <summary>
        /// The bool cast throws if IsChecked is null, so it relies on a two-state check box; the
        /// same holds for the two handlers below.
        /// </summary>
        private void CheckBoxPermAnchor_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as TieBackPropertyViewModel).TieBackTO.PermanentAnchor = (bool)chkPermAnchor.IsChecked;
        }
        private void CheckBoxConsiderPlasticBehav_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as TieBackPropertyViewModel).TieBackTO.ConsiderPlasticBehavior = (bool)chkConsiderPlasticBehav.IsChecked;
        }

        private void chkCustomVerification_click(object sender, RoutedEventArgs e)
        {
            (DataContext as TieBackPropertyViewModel).TieBackTO.CustomVerificationParameters = (bool)chkCustomVerification.IsChecked;
        }

        /// <summary>
        /// Any mouse press on the window removes every child of the canvas; a null or empty canvas
        /// is skipped.
        /// </summary>
        private void View_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var canvas = (DataContext as TieBackPropertyViewModel).RelationListCanvas;
            if (canvas != null && canvas.Children.Count > 0)
            {
                canvas.Children.RemoveRange(0, canvas.Children.Count);
            }
        }

        /// <summary>
        /// GetPosition(null) gives the point relative to the window, which is the space HitTest on
        /// this needs; the canvas is kept when the hit visual is a Border, TextBlock, Image or
        /// ScrollChrome and cleared otherwise.
        /// </summary>
        private void View_GotMouseCapture(object sender, MouseEventArgs e)
        {
            Point pt = e.GetPosition(null);
            HitTestResult result = VisualTreeHelper.HitTest(this, pt);
            if (result != null)
            {
                if (result.VisualHit is not Border && result.VisualHit is not TextBlock && result.VisualHit is not Image && result.VisualHit is not ScrollChrome)
                {
                    var canvas = (DataContext as TieBackPropertyViewModel).RelationListCanvas;
                    if (canvas != null && canvas.Children.Count > 0)
                    {
                        canvas.Children.RemoveRange(0, canvas.Children.Count);
                    }
                }
            }

        }

        private void View_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus landing on a ListBoxItem keeps the canvas contents; focus reaching any other
            // element clears them.
            if (e.OriginalSource is not ListBoxItem)
            {
                var canvas = (DataContext as TieBackPropertyViewModel).RelationListCanvas;
                if (canvas != null && canvas.Children.Count > 0)
                {
                    canvas.Children.RemoveRange(0, canvas.Children.Count);
                }
            }
        }

        /// <summary>
        /// The explicit Foreground replaces any inherited or styled value: black when enabled, gray
        /// when disabled; senders of other types are ignored.
        /// </summary>
        private void GroupBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            GroupBox groupBox = sender as GroupBox;
            if (groupBox == null)
            {
                return;
            }
            if (groupBox.IsEnabled)
            {
                groupBox.Foreground = Brushes.Black;
            }
            else
            {
                groupBox.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Same colouring rule as for the group box, applied to a BrilavioTextBox.
        /// </summary>
        private void BrilavioTextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BrilavioTextBox groupBox = sender as BrilavioTextBox;
            if (groupBox == null)
            {
                return;
            }
            if (groupBox.IsEnabled)
            {
                groupBox.Foreground = Brushes.Black;
            }
            else
            {
                groupBox.Foreground = Brushes.Gray;
            }
        }

        private void SensorCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Recupera la riga corrente dal DataContext della UI
            CheckBox             cb  = sender as CheckBox;
            if (cb == null) return;

            SensorMacRow row = cb.DataContext as SensorMacRow;
            // Rows without a MAC address are ignored, so the list never receives blank entries.
            if (row == null || string.IsNullOrWhiteSpace(row.MacAddress)) return;

            TieBackPropertyViewModel vm = this.DataContext as TieBackPropertyViewModel;
            // The list is created on first use, so a null list on the TieBackTO is allowed.
            if (vm.TieBackTO.CurrentMacAddressList == null)
                vm.TieBackTO.CurrentMacAddressList = new List<string>();

            // A null IsChecked counts as unticked; ticking the same row twice adds its MAC only
            // once, and Remove on an absent MAC does nothing.
            if (cb.IsChecked == true)
            {
                // seleziona
                if (!vm.TieBackTO.CurrentMacAddressList.Contains(row.MacAddress))
                    vm.TieBackTO.CurrentMacAddressList.Add(row.MacAddress);
            }
            else
            {
                // deseleziona
                vm.TieBackTO.CurrentMacAddressList.Remove(row.MacAddress);
            }
        }

        #endregion Methods
    }
}
