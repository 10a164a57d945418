/*
 * Tests two parts of the tieback table import. The first is TieBackService's check of whether a
 * tieback's end falls outside the design section's X range. The second is
 * TabellaPropertyViewModel's private Excel reader, run on a one-cell workbook under comma-decimal
 * regional settings with an English interface. The culture test changes process-wide culture
 * settings and writes a temporary file, and puts both back in a finally block.
 */
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using ClosedXML.Excel;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class TiebackImportTests
    {
        /// <summary>
        /// Every tieback has depth -2, angle 20° and a total length of 6 + 4 = 10. Only the head X
        /// changes between cases.
        /// </summary>
        private static TieBack Tieback(double x) => new TieBack
        {
            X = new PhysicalLength(x), Z = new PhysicalLength(-2.0), Angle = new PhysicalAngle(20.0),
            FreeLength = new PhysicalLength(6.0), BondLength = new PhysicalLength(4.0),
        };

        // The table import refuses a row as "out of boundaries" when this check is true.
        [Fact]
        public void OnlyATiebackWhoseEndLiesBeyondTheSectionIsOutOfBounds()
        {
            var service = new TieBackService();
            var section = new DesignSection { XMin = new PhysicalLength(-20.0), XMax = new PhysicalLength(20.0) };

            // 10 long at 20°: the end lies about 9.4 behind the head.
            Assert.False(service.IsTiebackEndPointOutOfDesignSectionExtension(Tieback(0.0), section, showWarning: false));
            // The end lies about 9.4 from the head. A head at -15 reaches about -24.4, past XMin
            // -20, and a head at 0 reaches about -9.4. The expected results hold only if the end
            // lies toward lower X.
            Assert.True(service.IsTiebackEndPointOutOfDesignSectionExtension(Tieback(-15.0), section, showWarning: false));
        }

        [Fact]
        public void ASpreadsheetNumberIsReadAsItIsShownUnderCommaDecimalRegionalSettings()
        {
            string file = Path.Combine(Path.GetTempPath(), "ParatiePlus.Tests.TiebackImport.xlsx");
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.AddWorksheet("Tiebacks");
                sheet.Cell(1, 1).Value = "Z";
                sheet.Cell(2, 1).Value = -1.5;
                workbook.SaveAs(file);
            }
            // Italian regional settings under an English interface.
            var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            try
            {
                // GetUninitializedObject creates the view model without running its constructor.
                // The private ImportExcelToDataTable is then called by reflection with the file
                // path.
                var viewModel = RuntimeHelpers.GetUninitializedObject(typeof(TabellaPropertyViewModel));
                var table = (DataTable)typeof(TabellaPropertyViewModel).GetMethod("ImportExcelToDataTable", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(viewModel, new object[] { file })!;
                // The import reads each field back with double.Parse. The cell's text is "-1,5"; read with the
                // interface's culture it became -15.
                Assert.Equal(-1.5, double.Parse(table.Rows[0][0].ToString()!));
            }
            finally
            {
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
                File.Delete(file);
            }
        }
    }
}
