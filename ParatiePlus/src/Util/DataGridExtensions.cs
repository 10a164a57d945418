using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParatiePlus.Util
{
	/// <summary>
	/// Class describing the custom extensions for the datagrid controls
	/// </summary>
	public static class DataGridExtensions
	{
		/// <summary>
		/// Method to get a cell of a datagrid.
		/// </summary>
		/// <param name="dataGrid">datagrid whose cell is required</param>
		/// <param name="rowContainer">datagrid row</param>
		/// <param name="column">datagrid column</param>
		/// <returns>the corresponding datagrid cell</returns>
		public static DataGridCell GetCell(this DataGrid dataGrid, DataGridRow rowContainer, int column)
		{
			// A null row, or a row whose presenter cannot be found even after templating, yields
			// null.
			if (rowContainer is not null)
			{
				DataGridCellsPresenter presenter = Utils.FindVisualChild<DataGridCellsPresenter>(rowContainer);
				if (presenter is null)
				{
					// A row not yet shown has no visual tree; applying the template builds the
					// presenter so the search can succeed.
					rowContainer.ApplyTemplate();
					presenter = Utils.FindVisualChild<DataGridCellsPresenter>(rowContainer);
				}

				if (presenter is not null)
				{
					DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
					if (cell is null)
					{
						// With row virtualisation the cell container may not exist until the
						// column is scrolled into view, so the lookup is retried after scrolling.
						dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[column]);
						cell = presenter.ItemContainerGenerator.ContainerFromIndex(column) as DataGridCell;
					}

					return cell;
				}
			}

			return null;
		}
	}
}
