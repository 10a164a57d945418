using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Template selector for status column.
    /// i.e. {
    ///          "Stage 2", "YES"
    ///      }
    ///      In order to select a status image template if the status column
    ///      and the "Stage N" column are present in the current datatable
    ///      i.e. column and row index
    /// </summary>
    public class StatusImageDataTemplateSelector : DataTemplateSelector
    {
        // Constructor
        public StatusImageDataTemplateSelector(View.AnalysisToolView view,
                                               System.Data.DataTable table,
                                               int index)
        {
            this.View = view;
            this.Table = table;
            this.Index = index;
        }

        // Members
        public View.AnalysisToolView View { get; set; }
        public System.Data.DataTable Table { get; set; }
        public int Index { get; set; }

        // ----------------------------------------------------------------------------
        // SelectTemplate
        // ----------------------------------------------------------------------------
        public override DataTemplate SelectTemplate(object inItem, DependencyObject inContainer)
        {
            System.Data.DataRowView drv = inItem as System.Data.DataRowView;
            if (drv == null)
                return (DataTemplate)this.View.TryFindResource("StatusUNKNOWNImageTemplate");
            // Row position is taken from the view's own table, then used to index Table; the two
            // are assumed to share row order.
            int iRow = drv.DataView.Table.Rows.IndexOf(drv.Row);

            // A row index beyond Table, including -1 when the row is not found, falls through to
            // the unknown template.
            if (iRow >= 0 && Table.Rows.Count > iRow)
            {
                System.Data.DataRow dr = Table.Rows[iRow];
                // Index picks the stage column, e.g. Index 2 reads column "Stage 2".
                string colName = "Stage " + Index.ToString();
                if (Table.Columns.Contains(colName))
                {
                    // A DBNull or other non-string value is read as empty text and falls back to
                    // the unknown template.
                    string status = (dr[colName] as string) ?? string.Empty;
                    // Match is exact and case-sensitive after trimming; any other text, such as
                    // "yes", gives the unknown template.
                    if (status.Trim() == "YES")
                        return (DataTemplate)this.View.TryFindResource("StatusYESImageTemplate");
                    if (status.Trim() == "NO")
                        return (DataTemplate)this.View.TryFindResource("StatusNOImageTemplate");
                    if (status.Trim() == "FAILURE")
                        return (DataTemplate)this.View.TryFindResource("StatusFAILImageTemplate");
                    if (status.Trim() == "ABORTED")
                        return (DataTemplate)this.View.TryFindResource("StatusABORTImageTemplate");
                }
            }
            // Any status that is not one of the four known values shows the unknown image.
            return (DataTemplate)this.View.TryFindResource("StatusUNKNOWNImageTemplate");
        }
    }
}
