// Stand-in for Microsoft.Office.Interop.Excel: the members ParatiePlus calls, handing on to ClosedXML (workbooks are
// written as .xlsx content, whatever the file name); a visible application handed to the user opens its
// workbooks in the program the system associates with .xlsx files.
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlHAlign
    {
        xlHAlignLeft,
        xlHAlignRight,
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange,
    }

    public enum XlFileFormat
    {
        xlWorkbookNormal,
    }

    public class Application
    {
        private bool userControl;

        public bool Visible { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>Set to true on a visible application, hands its workbooks to the user: they are opened.</summary>
        public bool UserControl
        {
            get => userControl;
            set
            {
                userControl = value;
                if (value && Visible)
                {
                    foreach (Workbook workbook in Workbooks)
                    {
                        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
                        workbook.SaveAs(file);
                        Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
                    }
                }
            }
        }

        public void Quit()
        {
            Workbooks.ToList().ForEach(w => w.Close());
        }
    }

    public class Workbooks : List<Workbook>
    {
        /// <summary>A new workbook with one sheet.</summary>
        public Workbook Add(object template = null)
        {
            var workbook = new Workbook(this);
            base.Add(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        private readonly Workbooks owner;
        private readonly XLWorkbook workbook = new XLWorkbook();

        internal Workbook(Workbooks owner)
        {
            this.owner = owner;
            workbook.AddWorksheet("Sheet1");
        }

        public Worksheet ActiveSheet => new Worksheet(workbook.Worksheets.First());

        public Sheets Worksheets => new Sheets(workbook);

        public void SaveAs(object filename, object fileFormat = null, object password = null, object writeResPassword = null,
            object readOnlyRecommended = null, object createBackup = null, XlSaveAsAccessMode accessMode = XlSaveAsAccessMode.xlNoChange,
            object conflictResolution = null, object addToMru = null, object textCodepage = null, object textVisualLayout = null, object local = null)
        {
            using var stream = File.Create((string)filename);
            workbook.SaveAs(stream);
        }

        public void Close(object saveChanges = null, object filename = null, object routeWorkbook = null)
        {
            owner.Remove(this);
            workbook.Dispose();
        }
    }

    public class Sheets
    {
        private readonly XLWorkbook workbook;

        internal Sheets(XLWorkbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>The sheet at a position, from 1.</summary>
        public Worksheet this[int index] => new Worksheet(workbook.Worksheet(index));
    }

    public class Worksheet
    {
        private readonly IXLWorksheet sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            this.sheet = sheet;
        }

        public string Name
        {
            get => sheet.Name;
            set => sheet.Name = value;
        }

        /// <summary>All the cells of the sheet.</summary>
        public Range Cells => new Range(sheet, null);

        /// <summary>All the columns of the sheet.</summary>
        public Range Columns => new Range(sheet, null);

        /// <summary>The range from one cell address to another, e.g. ["b1", "c1"].</summary>
        public RangeIndexer Range => new RangeIndexer(this);

        public Range get_Range(object cell1, object cell2)
        {
            return new Range(sheet, sheet.Range(((string)cell1).Trim() + ":" + ((string)cell2).Trim()));
        }
    }

    public class RangeIndexer
    {
        private readonly Worksheet worksheet;

        internal RangeIndexer(Worksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        public Range this[object cell1, object cell2] => worksheet.get_Range(cell1, cell2);
    }

    /// <summary>A range of cells; without an IXLRange it is the whole sheet.</summary>
    public class Range
    {
        private readonly IXLWorksheet sheet;
        private readonly IXLRange range;

        internal Range(IXLWorksheet sheet, IXLRange range)
        {
            this.sheet = sheet;
            this.range = range;
        }

        private IXLStyle XlStyle => range?.Style ?? sheet.Style;

        /// <summary>The cell (a Range) at a row and column, from 1; setting it sets the cell's value.</summary>
        public dynamic this[int row, int column]
        {
            get => new Range(sheet, sheet.Cell(row, column).AsRange());
            set => sheet.Cell(row, column).Value = XLCellValue.FromObject(value);
        }

        public object Value
        {
            set => range.Value = XLCellValue.FromObject(value);
        }

        /// <summary>The text of the range's first cell (ParatiePlus sets texts only).</summary>
        public object FormulaR1C1
        {
            set => range.FirstCell().Value = value?.ToString();
        }

        /// <summary>Left and right as named; any other value (ParatiePlus also sets 3) centres.</summary>
        public object HorizontalAlignment
        {
            set => XlStyle.Alignment.Horizontal = value is XlHAlign.xlHAlignLeft ? XLAlignmentHorizontalValues.Left
                : value is XlHAlign.xlHAlignRight ? XLAlignmentHorizontalValues.Right : XLAlignmentHorizontalValues.Center;
        }

        public bool WrapText
        {
            set => XlStyle.Alignment.WrapText = value;
        }

        public Style Style => new Style(XlStyle);

        public double RowHeight
        {
            get => range.FirstRow().WorksheetRow().Height;
            set => range.Rows().ToList().ForEach(r => r.WorksheetRow().Height = value);
        }

        public void Merge(bool across)
        {
            range.Merge();
        }

        public void AutoFit()
        {
            if (range == null)
            {
                sheet.ColumnsUsed().AdjustToContents();
            }
            else
            {
                range.Columns().ToList().ForEach(c => c.WorksheetColumn().AdjustToContents());
            }
        }
    }

    public class Style
    {
        private readonly IXLStyle style;

        internal Style(IXLStyle style)
        {
            this.style = style;
        }

        public bool WrapText
        {
            set => style.Alignment.WrapText = value;
        }
    }
}
