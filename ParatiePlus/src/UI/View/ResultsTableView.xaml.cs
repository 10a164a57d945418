/*
 * Displays analysis results for a wall, slab or other structural element in one of five DataGrids,
 * and the visible grid decides what is copied or exported. Each constructor runs the parameterless
 * one first, so the window-to-view-model link exists before the matching Init method fills in
 * data. Copy and Excel export test the grids in the same fixed order (wire, elastic support,
 * right, slab, then the plain results grid as the fallback), so exactly one grid is handled.
 * Double-clicking a value cell in the right or plain grid opens a detail dialog built from strings
 * stored on that row.
 */
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Reflection;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for ResultsTableView.xaml
    /// </summary>
    public partial class ResultsTableView : Window
    {
        public ResultsTableView()
        {
            // DataContext is expected to be a ResultsTableViewModel by the time
            // InitializeComponent returns; the back-reference set here is the one Destroy clears.
            InitializeComponent();
            (DataContext as ResultsTableViewModel).View = this;
        }
        /// <summary>
        /// Wall results given as ZValuePair lists for the left and right side; the two flags are
        /// passed through to Init unchanged.
        /// </summary>
        public ResultsTableView(Wall wall, string resultsName, string uom, List<ZValuePair> leftResults, List<ZValuePair> rightResults, bool displacement = false, bool momentcapacity = false)
            : this()
        {
            (DataContext as ResultsTableViewModel).Init(wall, resultsName, uom, leftResults, rightResults, displacement, momentcapacity);
        }

        /// <summary>
        /// Any element that is not a Slab is set up through InitForWire, so every non-slab type
        /// takes the wire path.
        /// </summary>
        public ResultsTableView(BaseStructuralElement structuralElement, DesignAssumption currentDesignAssumption):this()
        {
            if (structuralElement is Slab)
                (DataContext as ResultsTableViewModel).InitForSlab(structuralElement, currentDesignAssumption);
            else
                (DataContext as ResultsTableViewModel).InitForWire(structuralElement, currentDesignAssumption);
        }

        /// <summary>
        /// Wall setup for PointZP lists; this overload calls Init with only the wall, the names and
        /// the two lists.
        /// </summary>
        public ResultsTableView(Wall wall, string resultsName, string uom, List<PointZP> leftResults, List<PointZP> rightResults, bool displacement = false, bool momentcapacity = false)
            : this()
        {
            (DataContext as ResultsTableViewModel).Init(wall, resultsName, uom, leftResults, rightResults);
        }
        /// <summary>
        /// Breaks the view model's link to this window and detaches the DataContext; the view model
        /// can no longer be reached through this window afterwards.
        /// </summary>
        public void Destroy()
        {
            (DataContext as ResultsTableViewModel).View = null;
            DataContext = null;
        }

        /// <summary>
        /// Only the first visible grid in the chain is copied, with its header row. All cells are
        /// selected because the Copy command works on the selection, and the selection is cleared
        /// again afterwards.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            if (WireResultsTable.Visibility == Visibility.Visible)
            {
                WireResultsTable.SelectAllCells();
                WireResultsTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                ApplicationCommands.Copy.Execute(null, WireResultsTable);
                WireResultsTable.UnselectAllCells();
            }
            else if (CelaResultsTable.Visibility == Visibility.Visible)
            {
                CelaResultsTable.SelectAllCells();
                CelaResultsTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                ApplicationCommands.Copy.Execute(null, CelaResultsTable);
                CelaResultsTable.UnselectAllCells();
            }
            else if (RightResultsTable.Visibility == Visibility.Visible)
            {
                RightResultsTable.SelectAllCells();
                RightResultsTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                ApplicationCommands.Copy.Execute(null, RightResultsTable);
                RightResultsTable.UnselectAllCells();
            }
            else if (SlabResultsTable.Visibility == Visibility.Visible)
            {
                SlabResultsTable.SelectAllCells();
                SlabResultsTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                ApplicationCommands.Copy.Execute(null, SlabResultsTable);
                SlabResultsTable.UnselectAllCells();
            }
            else
            {
                ResultsTable.SelectAllCells();
                ResultsTable.ClipboardCopyMode = DataGridClipboardCopyMode.IncludeHeader;
                ApplicationCommands.Copy.Execute(null, ResultsTable);
                ResultsTable.UnselectAllCells();
            }

        }
        /// <summary>
        /// Starts a new Excel instance, makes it visible, and fills the active sheet of a new
        /// workbook with a header block followed by the visible grid.
        /// </summary>
        private void Excel_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                var excel = new Microsoft.Office.Interop.Excel.Application();
                excel.Visible = true;


                Microsoft.Office.Interop.Excel.Workbook workbook = excel.Workbooks.Add(System.Reflection.Missing.Value);
                Microsoft.Office.Interop.Excel.Worksheet sheet1 = workbook.ActiveSheet;


                // Rows 1 to 3 hold the project, the design section, and the design assumption with
                // its stage, each value in a merged, right-aligned range from column B to Z.
                sheet1.Cells[1, 1] = "Project: ";
                Microsoft.Office.Interop.Excel.Range range = sheet1.get_Range("b1", "z1");
                range.Merge(false);
                range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                range.FormulaR1C1 = ServiceLocator.MainModelService.GetProject().ProjectInfo.Name;

                sheet1.Cells[2, 1] = "DS: ";
                range = sheet1.get_Range("b2", "z2");
                range.Merge(false);
                range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                range.FormulaR1C1 = ServiceLocator.MainModelService.GetCurrentDesignSection().Name;


                sheet1.Cells[3, 1] = "DA: ";
                range = sheet1.get_Range("b3", "z3");
                range.Merge(false);
                range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                range.FormulaR1C1 = ServiceLocator.ApplicationService.CurrentDesignAssumption.Name +
                            " - Stage: " + ServiceLocator.ApplicationService.CurrentStage.Name;

                // rowNumber tracks the last header row used: 3, or 4 when incremental results are
                // shown. Adding 2 afterwards leaves one blank row before the wall label.
                int rowNumber = 3;
                if (ServiceLocator.ApplicationService.ShowIncrementalResults)
                {
                    rowNumber++;
                    sheet1.Cells[4, 1] = "Incremental to: ";
                    string ref1 = string.Concat("b" , rowNumber.ToString());
                    string ref2 = string.Concat("z" , rowNumber.ToString());
                    range = sheet1.get_Range(ref1, ref2);
                    range.Merge(false);
                    range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                    if (ServiceLocator.ApplicationService.ShowPreviousStage)
                        range.FormulaR1C1 = "previous stage";
                    else
                        range.FormulaR1C1 = "stage " + ServiceLocator.ApplicationService.SelectedReferenceStage.Name;
                }
                // Example without incremental results or element: rowNumber goes from 3 to 5 for
                // the wall name, 6 for the results name, then 7, so column headers land on row 8
                // and data starts on row 9. With both extra rows the same steps put headers on row
                // 10 and data from row 11.
                rowNumber = rowNumber + 2;


                sheet1.Cells[rowNumber, 1] = ResultsTableRes.Label_Wall;
                sheet1.Cells[rowNumber, 2] = (DataContext as ResultsTableViewModel).Wall.Name;
                rowNumber++;
                sheet1.Cells[rowNumber, 1] = ResultsTableRes.Label_Results;
                sheet1.Cells[rowNumber, 2] = (DataContext as ResultsTableViewModel).ResultsName;
                // The element row is added only when Element is neither null nor a single space.
                if ((DataContext as ResultsTableViewModel).Element != null && (DataContext as ResultsTableViewModel).Element != " ")
                {
                    rowNumber++;
                    sheet1.Cells[rowNumber, 1] = "Element: ";
                    string ref1 = string.Concat("b" , rowNumber.ToString());
                    string ref2 = string.Concat("z" , rowNumber.ToString());
                    range = sheet1.get_Range(ref1, ref2);
                    range.Merge(false);
                    range.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignRight;
                    range.FormulaR1C1 = (DataContext as ResultsTableViewModel).Element;
                }
                rowNumber++;


                // The branches mirror Copy_Click. Each writes the grid's column headers on the row
                // after rowNumber, then one sheet row per item. The item cast fixes the row type
                // each grid must hold, and a mismatch throws into the catch below.
                string tableTitle = "Unknown";
                if (WireResultsTable.Visibility == Visibility.Visible)
                {
                    tableTitle = "Ground Anchor Results";

                    int nCols = WireResultsTable.Columns.Count;
                    int nRows = WireResultsTable.Items.Count;
                    int j = 1;
                    foreach (DataGridColumn c in WireResultsTable.Columns)
                    {

                        string headerText = c.Header.ToString();
                        sheet1.Cells[1 + rowNumber, j] = headerText;
                        j++;
                    }
                    for (int i = 0; i < nRows; i++)
                    {
                        // Wire rows are stage/value pairs, written as the stage name in column A
                        // and the value in column B.
                        var item = (KeyValuePair<Stage, double>)WireResultsTable.Items[i];
                        sheet1.Cells[1 + i + 1 + rowNumber, 1] = item.Key.Name;
                        sheet1.Cells[1 + i + 1 + rowNumber, 2] = item.Value;
                    }
                }
                else if (CelaResultsTable.Visibility == Visibility.Visible)
                {
                    tableTitle = "Elastic support results";

                    int nCols = CelaResultsTable.Columns.Count;
                    int nRows = CelaResultsTable.Items.Count;
                    int j = 1;
                    foreach (DataGridColumn c in CelaResultsTable.Columns)
                    {

                        string headerText = c.Header.ToString();
                        sheet1.Cells[1 + rowNumber, j] = headerText;
                        j++;
                    }
                    for (int i = 0; i < nRows; i++)
                    {
                        // Elastic support rows carry a stage and two numbers, written to columns A
                        // to C.
                        var item = (Tuple<Stage, double, double>)CelaResultsTable.Items[i];
                        sheet1.Cells[1 + i + 1 + rowNumber, 1] = item.Item1.Name;
                        sheet1.Cells[1 + i + 1 + rowNumber, 2] = item.Item2;
                        sheet1.Cells[1 + i + 1 + rowNumber, 3] = item.Item3;
                    }
                }
                else if (RightResultsTable.Visibility == Visibility.Visible)
                {
                    tableTitle = "Wall results";

                    int nCols = RightResultsTable.Columns.Count;
                    int nRows = RightResultsTable.Items.Count;
                    int j = 1;
                    foreach (DataGridColumn c in RightResultsTable.Columns)
                    {

                        string headerText = c.Header.ToString();
                        sheet1.Cells[1 + rowNumber, j] = headerText;
                        j++;
                    }
                    for (int i = 0; i < nRows; i++)
                    {
                        // Right-grid rows are written as the elevation Z and then the value.
                        var item = (ZValuePair)RightResultsTable.Items[i];
                        sheet1.Cells[1 + i + 1 + rowNumber, 1] = item.Z;
                        sheet1.Cells[1 + i + 1 + rowNumber, 2] = item.Value;
                    }
                }
                else if (SlabResultsTable.Visibility == Visibility.Visible)
                {
                    tableTitle = "Slab results";

                    int nCols = SlabResultsTable.Columns.Count;
                    int nRows = SlabResultsTable.Items.Count;
                    int j = 1;
                    foreach (DataGridColumn c in SlabResultsTable.Columns)
                    {

                        string headerText = c.Header.ToString();
                        sheet1.Cells[1 + rowNumber, j] = headerText;
                        j++;
                    }
                    for (int i = 0; i < nRows; i++)
                    {
                        // Slab rows carry a stage and five numbers, filling columns A to F.
                        var item = (Tuple<Stage, double, double, double, double, double>)SlabResultsTable.Items[i];
                        sheet1.Cells[1 + i + 1 + rowNumber, 1] = item.Item1.Name;
                        sheet1.Cells[1 + i + 1 + rowNumber, 2] = item.Item2;
                        sheet1.Cells[1 + i + 1 + rowNumber, 3] = item.Item3;
                        sheet1.Cells[1 + i + 1 + rowNumber, 4] = item.Item4;
                        sheet1.Cells[1 + i + 1 + rowNumber, 5] = item.Item5;
                        sheet1.Cells[1 + i + 1 + rowNumber, 6] = item.Item6;
                    }
                }
                else
                {
                    tableTitle = "Wall results";

                    int nCols = ResultsTable.Columns.Count;
                    int nRows = ResultsTable.Items.Count;
                    int j = 1;
                    foreach (DataGridColumn c in ResultsTable.Columns)
                    {

                        string headerText = c.Header.ToString();
                        sheet1.Cells[1 + rowNumber, j] = headerText;
                        j++;
                    }
                    for (int i = 0; i < nRows; i++)
                    {
                        // Plain rows hold a number, two nullable numbers and the string that
                        // ResultsTable_MouseDoubleClick passes to the concrete domain dialog.
                        var item = (Tuple<double, double?, double?, string>)ResultsTable.Items[i];
                        sheet1.Cells[1 + i + 1 + rowNumber, 1] = item.Item1;
                        sheet1.Cells[1 + i + 1 + rowNumber, 2] = item.Item2;
                        sheet1.Cells[1 + i + 1 + rowNumber, 3] = item.Item3;
                        sheet1.Cells[1 + i + 1 + rowNumber, 4] = item.Item4;
                    }
                }

                // The worksheet is named after the exported table; "Unknown" never survives,
                // because the final else always sets a title.
                sheet1.Name = tableTitle;


                // Left-aligns and wraps text from column A at rowNumber down to G9999, then fits
                // each column's width to its content.
                range = sheet1.get_Range("A" + rowNumber.ToString().PadRight(3), "G9999");
                range.HorizontalAlignment =
                Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
                range.WrapText = true;
                sheet1.Columns.AutoFit();
                // Setting UserControl to true leaves the Excel instance under the user's control,
                // so it stays open for them to save or close.
                excel.UserControl = true;

            }
            catch (Exception ex)
            {
                // Any failure, from starting Excel to an item cast, ends the export with a message
                // box showing the exception message and source; nothing is rethrown.
                MessageBox.Show("Error: " + ex.Message + " Line: " + ex.Source, "Error");
            }
        }

        /// <summary>
        /// Does nothing unless EnableForVersion(18) returns true and the grid has a current column.
        /// </summary>
        private void RightResultsTable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ServiceLocator.ApplicationService.EnableForVersion(18))
            {
                if (RightResultsTable.CurrentColumn != null)
                {
                    string columnField = RightResultsTable.CurrentColumn.SortMemberPath;
                    ZValuePair value = (ZValuePair)RightResultsTable.CurrentCell.Item;
                    // Cells in the Z column are ignored. For a value cell, a non-empty Report is
                    // shown as text together with the value and elevation. Only when Report is
                    // empty or null does a non-empty RCsection open the concrete domain dialog.
                    if (columnField != "Z")
                    {
                        if (value.Report != string.Empty && value.Report != null)
                        {
                            List<string> FileAttached = new List<string>();
                            List<string> FileString = new List<string>();

                            GenericTextWindowBox.ShowDialog("Check Details", "\nTSF value = " + value.Value.ToString() + " at elevation Z= " + value.Z.ToString() + "\n" + value.Report, true, FileAttached, FileString);
                        }
                        else
                            if (value.RCsection != null && value.RCsection != string.Empty)
                        {
                            // ShowDialog keeps the concrete domain window modal until it is
                            // closed.
                            ConcreteDomainView cdv = new ConcreteDomainView(value.RCsection);
                            cdv.ShowDialog();
                        }
                        
                    }
                }
            }
           

        }

        /// <summary>
        /// Uses the same version and column checks as the right grid. Here the row's fourth item is
        /// the section string, and nothing opens when it is null or empty.
        /// </summary>
        private void ResultsTable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ServiceLocator.ApplicationService.EnableForVersion(18))
            {
                if (ResultsTable.CurrentColumn != null)
                {
                    string columnField = ResultsTable.CurrentColumn.SortMemberPath;
                    var value = (Tuple<double, double?, double?, string>)(ResultsTable.CurrentCell.Item);
                    if (columnField != "Z" && value.Item4 != null && value.Item4 != string.Empty)
                    {
                        ConcreteDomainView cdv = new ConcreteDomainView(value.Item4);
                        cdv.ShowDialog();
                    }

                }
            }

        }



    }


}
