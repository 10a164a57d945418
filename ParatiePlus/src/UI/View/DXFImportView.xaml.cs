/*
 * Code-behind for the DXF import window: the constructor gives the view model from the XAML
 * DataContext this window and the file name, then calls Init. Selection, text, size and checkbox
 * events all lead to the view model's UpdateCanvas2 to redraw. Finishing a combo box edit in the
 * layer mapping grid stores the chosen layer entry on that mapping, reassigns DXFImportTO and
 * redraws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;

namespace ParatiePlus.UI.View
{
	/// <summary>
	/// Logica di interazione per DXFImportView.xaml
	/// </summary>
	public partial class DXFImportView : Window
	{
		/// <summary>
		/// InitializeComponent must run first, because it creates the DataContext that every cast
		/// below relies on; View and FileName are set before Init is called.
		/// </summary>
		public DXFImportView(string fileName)
		{
			InitializeComponent();

			(DataContext as DXFImportViewModel).View = this;
			(DataContext as DXFImportViewModel).FileName = fileName;

			(DataContext as DXFImportViewModel).Init();
		}

		/// <summary>
		/// Asks the "layerSource" resource to rebuild its list of layer entries.
		/// </summary>
		public void RefreshSoilSource()
		{
			(FindResource("layerSource") as DXFLayerSource).RefreshSource();
		}

		private void SomeSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateCanvas();
		}

		private void UpdateCanvas()
		{
			(DataContext as DXFImportViewModel).UpdateCanvas2();
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			(DataContext as DXFImportViewModel).UpdateCanvas2();
		}

		/// <summary>
		/// The handler is detached while CommitEdit runs, since committing can raise CellEditEnding
		/// again and re-enter this method.
		/// </summary>
		private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			if (e.Column is DataGridComboBoxColumn && e.EditingElement is ComboBox && e.Row.Item is DXFImportMapTO)
			{
				DXFImportMapTO dxfMap = e.Row.Item as DXFImportMapTO;
				ComboBox cbo = e.EditingElement as ComboBox;

				// SelectionBoxItem is the item the combo box shows as selected.
				if (cbo.SelectionBoxItem is DXFLayerEntry)
				{
					DXFLayerEntry entry = cbo.SelectionBoxItem as DXFLayerEntry;

					// The instance is kept in a local so that the property can be set to null and
					// then back to the same object, which gives it two value changes.
					DXFImportTO importTO = (DataContext as DXFImportViewModel).DXFImportTO;
					// IndexOf gives -1 when the row item is not in LayerMapping; then no mapping
					// changes, but the reassignment and the redraw still run.
					int index = importTO.LayerMapping.IndexOf(dxfMap);
					if (index > -1)
					{
						importTO.LayerMapping[index].MappedTo = entry;
					}

					(DataContext as DXFImportViewModel).DXFImportTO = null;
					(DataContext as DXFImportViewModel).DXFImportTO = importTO;
					// The repaint rewrites each mapping's MappedPoints, which the import reads.
					UpdateCanvas();

				}
			}

			(sender as DataGrid).CellEditEnding -= DataGrid_CellEditEnding;
			(sender as DataGrid).CommitEdit();
			(sender as DataGrid).CellEditEnding += DataGrid_CellEditEnding;
		}

		private void BrilavioTextBox_TextChanged(object sender, RoutedEventArgs e)
		{
			UpdateCanvas();
		}

		private void ToggleLeft_Click(object sender, RoutedEventArgs e)
		{
			if(sender is CheckBox)
			{
				UpdateCanvas();
            }			
		}

		private void BrilavioTextBox_Loaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
