/*
 * Code-behind for a WPF menu control that turns user input into calls on its MenuViewModel data
 * context. The constructor hands the view to the view model so that each can reach the other. The
 * handlers then read the undo and redo lists, the substep box, the elevation boxes and the clay
 * behaviour combo, and call the matching view model methods. Most handlers cast DataContext to
 * MenuViewModel with a null-forgiving operator, so that view model must be the data context before
 * these events fire.
 */
using ParatiePlus;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Globalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for MenuView.xaml.
    /// </summary>
    public partial class MenuView : UserControl
    {
        public BaseModelObject? ModelObject { get; set; }

        public MenuView()
        {
            InitializeComponent();
            // The back-link is set only when a data context is already present once
            // InitializeComponent has run.
            if (DataContext is not null)
            {
                (this.DataContext as MenuViewModel)!.View = this;
            }
        }

        protected void OnSelectedItemChanged(Object sender, RoutedEventArgs e)
        {
            e.ToString();
        }

        private void LabelUndo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (UndoableList.ActiveItem != null)
            {
                // Nothing is undone unless an entry is chosen, and the view model receives that
                // entry's position in the list rather than the entry itself.
                int index = UndoableList.Items.IndexOf(UndoableList.ActiveItem);
                (DataContext as MenuViewModel)!.UndoLastActions(index);
            }
        }
        private void LabelRedo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (RedoableList.ActiveItem != null)
            {
                int index = RedoableList.Items.IndexOf(RedoableList.ActiveItem);
                (DataContext as MenuViewModel)!.RedoLastActions(index);
            }
        }

        private void substepTxt_TextChanged(object sender, TextChangedEventArgs e)
        {
            int number = 0;
            // With NumberStyles.Any and the current culture, text like "12" or "2.0" gives 12 or
            // 2, while "2.5" or empty text fails and leaves the substep unchanged.
            if (Int32.TryParse((sender as TextBox)!.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
            {
                (this.DataContext as MenuViewModel)!.ExecuteSubStepSetCommand(number);
            }
        }
        /// <summary>
        /// An elevation typed in one of the excavation or water level boxes is set when the box
        /// writes it back to its quantity, as the user leaves the box. The levels the view model
        /// shows there are not written back, so they set nothing; empty text is ignored.
        /// </summary>
        private void ElevationTxt_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            var box = (BrilavioTextBox)sender;
            if (box.PhysicalBase?.Value is not double value)
            {
                return;
            }
            var viewModel = (this.DataContext as MenuViewModel)!;
            // The boxes are matched by reference, so a box that is not in this chain sets nothing.
            if (box == toplinepartleftTxt) viewModel.ExecuteLeftExcavSetCommand(value);
            else if (box == toplinepartcenterTxt) viewModel.ExecuteCenterExcavSetCommand(value);
            else if (box == toplinepartrightTxt) viewModel.ExecuteRightExcavSetCommand(value);
            else if (box == waterlinepartleftTxt) viewModel.ExecuteLeftWaterLevelSetCommand(value);
            else if (box == waterlinepartcenterleftTxt) viewModel.ExecuteCenterLeftWaterLevelSetCommand(value);
            else if (box == waterlinepartcenterrightTxt) viewModel.ExecuteCenterRightWaterLevelSetCommand(value);
            else if (box == waterlinepartrightTxt) viewModel.ExecuteRightWaterLevelSetCommand(value);
        }

        private void NumericText_Validate(object sender, TextCompositionEventArgs e)
        {
            // Only the first character of the typed text is checked: digits and punctuation such
            // as '.', ',' or '-' get through, while letters and symbols like '+' are blocked.
            if (char.IsNumber(e.Text, 0) || char.IsPunctuation(e.Text, 0))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void ClayBehaviorCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var parsedsender = ((ComboBox)sender);
            // A choice the view model rejects is put back to the previous item, but only when
            // there was one; otherwise the rejected choice stays selected.
            if (parsedsender.SelectedItem != null && !(this.DataContext as MenuViewModel)!.ClayBehaviorComboSelectionChangeValid((SoilClayBehaviourEnum)e.AddedItems[0]!) && e.RemovedItems.Count > 0)
                parsedsender.SelectedItem = e.RemovedItems[0];

        }
    }
}
