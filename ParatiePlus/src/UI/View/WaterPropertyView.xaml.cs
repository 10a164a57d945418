/*
 * Code-behind for a water-line editing window. The XAML-created view model receives the window and
 * the Water object, and the handlers forward grid edits, Ctrl+V pastes and checkbox changes to it.
 * The left middle-part text box is kept equal to the right one while the view model's WaterTO has
 * SameMiddleWaterLineElevation set. Two checkboxes, one per wall side, stay checked only if
 * ModelAnalyzer reports surcharges set for the stage that owns the water line.
 */
using log4net;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
  public partial class WaterPropertyView : Window
  {
    public WaterPropertyView(Water water)
    {
      InitializeComponent();
      ((WaterPropertyViewModel)this.DataContext).View = this;
      ((WaterPropertyViewModel)this.DataContext).Init(water);
    }

    private void Grid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
    {
      ((WaterPropertyViewModel)DataContext).RearrangePointList();
    }

    private void txtRightSide_TextChanged(object sender, RoutedEventArgs e)
    {
      // While both middle parts are unified, every change to the right value is mirrored into the
      // left box, so the right box drives both.
      if (((WaterPropertyViewModel)this.DataContext).WaterTO.SameMiddleWaterLineElevation)
      {
        this.txtLeftSide.PhysicalBase = this.txtRightSide.PhysicalBase;
      }
    }

    private void chkSameMiddleElevation_Click(object sender, RoutedEventArgs e)
    {
      // Checking first unifies the parts in the view model and then copies the right value across;
      // unchecking only splits them and leaves the left box as it is.
      if (chkSameMiddleElevation.IsChecked.Value)
      {
        ((WaterPropertyViewModel)this.DataContext).UnifyMiddleParts();
        this.txtLeftSide.PhysicalBase = this.txtRightSide.PhysicalBase;
      }
      else
      {
        ((WaterPropertyViewModel)this.DataContext).DivideMiddlePart();
      }
    }

    /// <summary>
    /// The four grid handlers differ only in the two flags passed to PasteFromClipboard: grid1
    /// false/false, grid2 false/true, grid3 true/false, grid4 true/true.
    /// </summary>
    private void grid1_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
      {
        ((WaterPropertyViewModel)this.DataContext).PasteFromClipboard(false, false);
      }
    }

    private void grid2_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
      {
        ((WaterPropertyViewModel)this.DataContext).PasteFromClipboard(false, true);
      }
    }

    private void grid3_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
      {
        ((WaterPropertyViewModel)this.DataContext).PasteFromClipboard(true, false);
      }
    }

    private void grid4_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
      {
        ((WaterPropertyViewModel)this.DataContext).PasteFromClipboard(true, true);
      }
    }

    private void PointGrid_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
      {
        ((WaterPropertyViewModel)this.DataContext).PastePointListFromClipboard();
      }
    }

    /// <summary>
    /// The handler detaches itself while it works, because CommitEdit ends the same row edit and
    /// would raise RowEditEnding again, re-entering here. After the commit, the point list is
    /// rearranged for WaterTO, rebuilt, and the grid refreshed before the handler is reattached.
    /// </summary>
    private void PointGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
    {
      (sender as DataGrid).RowEditEnding -= PointGrid_RowEditEnding;
      (sender as DataGrid).CommitEdit();
      ((WaterPropertyViewModel)DataContext).RearrangePointList(((WaterPropertyViewModel)DataContext).WaterTO);
      ((WaterPropertyViewModel)DataContext).CreatePointList();
      (sender as DataGrid).Items.Refresh();
      (sender as DataGrid).RowEditEnding += PointGrid_RowEditEnding;
    }

    private void RadioButton_Click(object sender, RoutedEventArgs e)
    {
      WaterPropertyViewModel vm = (WaterPropertyViewModel)this.DataContext;
      vm.UnselectSeepageAnalysis();
      // Queued at Background priority, so it runs after the current click and the bindings it
      // triggers have been processed, while RefreshCanCommit below runs at once.
      this.Dispatcher.BeginInvoke(new Action(() => vm.EnsureCustomHasDefaultPoints()), System.Windows.Threading.DispatcherPriority.Background);
      vm.RefreshCanCommit();
    }

    private void CheckBox_Click(object sender, RoutedEventArgs e)
    {
      CheckBox chkbox = (CheckBox)sender;
      // A null state is ignored, and unchecking needs no check; only checking is tested, here
      // against the left wall.
      if (chkbox.IsChecked.HasValue)
      {
        Water water = ((WaterPropertyViewModel)this.DataContext).WaterTO;
        Stage stg = ServiceLocator.WaterLineService.GetStageByWaterLineId(water.Id);
        if (chkbox.IsChecked.Value)
        {
          Wall wall = stg.Parent.WallLeft;
          bool res = ModelAnalyzer.AskForSurchargesSet(stg, wall);
          //if not setted, reject changes
          if (!res)
          {
            // Setting IsChecked from code does not raise Click, so reverting here does not
            // re-enter the handler.
            chkbox.IsChecked = false;
            System.Windows.Forms.MessageBox.Show(GlobalRes.MessageBox_SetSurcharge, GlobalRes.MessageBox_Warning);
          }
        }
      }
    }

    /// <summary>
    /// Same as CheckBox_Click, but tests the stage's right wall.
    /// </summary>
    private void CheckBox_Click_1(object sender, RoutedEventArgs e)
    {
      CheckBox chkbox = (CheckBox)sender;
      if (chkbox.IsChecked.HasValue)
      {
        Water water = ((WaterPropertyViewModel)this.DataContext).WaterTO;
        Stage stg = ServiceLocator.WaterLineService.GetStageByWaterLineId(water.Id);
        if (chkbox.IsChecked.Value)
        {
          Wall wall = stg.Parent.WallRight;
          bool res = ModelAnalyzer.AskForSurchargesSet(stg, wall);
          //if not setted, reject changes
          if (!res)
          {
            chkbox.IsChecked = false;
            System.Windows.Forms.MessageBox.Show(GlobalRes.MessageBox_SetSurcharge, GlobalRes.MessageBox_Warning);
          }
        }
      }
    }
  }
}
