/*
 * Builds pieces of OpenDocument text markup for a report: a table of pictures, embedded image
 * frames, and the opening project and software sections. Each method returns a markup string for
 * the caller to join into the document body. Style names are resolved through getStyle, and
 * section text goes through CreateTextWithHeading1 and CreateTextParagraph. The intro methods take
 * the first-level heading counter by reference, so calling them one after another gives
 * consecutive heading numbers.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Service.Core;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Util;
using System.Collections;
using System.Globalization;
using System.IO.Compression;
using System.Text;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        public string CreatePictureTable(string tableName, ArrayList rows)
        {
            StringBuilder table = new();
            // Invoke on the calling thread's own dispatcher runs synchronously, so the builder is
            // complete before ToString below.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                table.Append(@"<table:table table:name=" + "\"" + tableName + "\"" + ">");
                // The column count comes from the first row, so rows must hold at least one
                // ArrayList; an empty list throws here.
                table.Append(@"<table:table-column table:number-columns-repeated=" + "\"" + (rows[0] as ArrayList).Count.ToString() + "\"" + "/>");
                bool firstLine = true;
                foreach (ArrayList row in rows)
                {
                    table.Append(@"<table:table-row>");
                    int col = 0;
                    foreach (object cell in row)
                    {
                        table.Append(@"<table:table-cell office:value-type=" + "\"" + "string" + "\"" + " >");
                        table.Append(@"<text:p text:style-name=" + "\"" + getStyle("ParatiePlus_TableTextAlignedLeft") + "\"" + ">");
                        // First-row cells arrive already wrapped in a paragraph element, and
                        // copying them as they are would nest one paragraph inside another.
                        if (firstLine)
                        {
                            string cellValue = cell as string;
                            // Drops everything up to the first '>' after position 0, which removes
                            // the opening tag. For example, "<text:p
                            // text:style-name=\"S\">Plot</text:p>" becomes "Plot</text:p>". If no
                            // '>' is found, IndexOf gives -1 and Remove(0, 0) leaves the string
                            // unchanged.
                            cellValue = cellValue.Remove(0, cellValue.IndexOf(">", 1) + 1);
                            cellValue = cellValue.Replace("</text:p>", string.Empty);
                            table.Append(cellValue);
                        }
                        else
                        {
                            // Later rows are appended through the cell's ToString, so they may
                            // hold plain text or ready-made inline markup.
                            table.Append(cell);
                        }
                        table.Append(@"</text:p>");
                        table.Append(@"</table:table-cell>");
                    }
                    table.Append(@"</table:table-row>");
                    if (firstLine)
                    {
                        firstLine = false;
                    }
                    col++;
                }
                table.Append(@"</table:table>" + "\r\n");
            });

            // Clears the service's shared pageBreak flag once a table has been emitted.
            if (pageBreak)
            {
                pageBreak = false;
            }
            return table.ToString();
        }


        public string CreateImage(string imgFileName, double width, double height)
        {
            StringBuilder image = new();
            image.Append(@"<text:p text:style-name=" + "\"" + getStyle("ParatiePlus Text") + "\">");
            // Invariant culture keeps a decimal point in the sizes: 12.5 is written as "12.5cm"
            // even under a culture that uses commas.
            image.Append(@"<draw:frame draw:style-name=" + "\"" + getStyle("ParatiePlus_Frame") + "\"" + " text:anchor-type=" + "\"" + "paragraph" + "\"" + " svg:width=" + "\"" + width.ToString(CultureInfo.InvariantCulture) + "cm\"" + " svg:height=" + "\"" + height.ToString(CultureInfo.InvariantCulture) + "cm\"" + " draw:z-index=\"0\">");
            // The link is relative to the package's Pictures folder, so the image must be stored
            // there under exactly imgFileName.
            image.Append(@"<draw:image xlink:href=" + "\"" + "Pictures/" + imgFileName + "\"" + " xlink:type=" + "\"" + "simple" + "\"" + " xlink:show=" + "\"" + "embed" + "\"" + " xlink:actuate=" + "\"" + "onLoad" + "\"" + "/>");
            image.Append(@"</draw:frame>");
            image.Append(@"</text:p>" + "\r\n");
            return image.ToString();
        }

        /// <summary>
        /// Produces the same markup as CreateImage.
        /// </summary>
        public string CreateLogoImage(string imgFileName, double width, double height)
        {
            StringBuilder image = new();
            image.Append(@"<text:p text:style-name=" + "\"" + getStyle("ParatiePlus Text") + "\">");
            image.Append(@"<draw:frame draw:style-name=" + "\"" + getStyle("ParatiePlus_Frame") + "\"" + " text:anchor-type=" + "\"" + "paragraph" + "\"" + " svg:width=" + "\"" + width.ToString(CultureInfo.InvariantCulture) + "cm\"" + " svg:height=" + "\"" + height.ToString(CultureInfo.InvariantCulture) + "cm\"" + " draw:z-index=\"0\">");
            image.Append(@"<draw:image xlink:href=" + "\"" + "Pictures/" + imgFileName + "\"" + " xlink:type=" + "\"" + "simple" + "\"" + " xlink:show=" + "\"" + "embed" + "\"" + " xlink:actuate=" + "\"" + "onLoad" + "\"" + "/>");
            image.Append(@"</draw:frame>");
            image.Append(@"</text:p>" + "\r\n");
            return image.ToString();
        }

        public string CreateProjectDescription(ReportOptions reportOptions, string projectDescription, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string toReturn = string.Empty;
            string text = string.Empty;
            // With numbering on and lev1 = 3, the heading reads "3. …" and lev1 becomes 4 for the
            // next section. lev2 to lev4 are not touched here.
            if (reportOptions.AutomaticNumberingTitles)
            {
                text = lev1.ToString() + ". ";
                lev1++;
            }

            // The heading text is looked up in the report resources for the current UI culture.
            toReturn += CreateTextWithHeading1(text + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("ProjectDescription", LanguageHandler.GetCurrentCulture()));
            toReturn += CreateTextParagraph(projectDescription);
            return toReturn;
        }

        public string CreateSoftwareDescription(ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string toReturn = string.Empty;
            string text = string.Empty;


            if (reportOptions.AutomaticNumberingTitles)
            {
                text = lev1.ToString() + ". ";
                lev1++;
            }

            toReturn += CreateTextWithHeading1(text + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("SoftwareDescription", LanguageHandler.GetCurrentCulture()));
            // The option picks either the short resource text or the extended one.
            if (reportOptions.InsertSinteticSoftwareDescription)
            {
                toReturn += CreateTextParagraph(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("SinteticSoftwareDescription", LanguageHandler.GetCurrentCulture()));
            }
            else
            {
                // Newlines in the extended text are replaced with NEW_LINE_CHARACTER so its line
                // breaks are kept inside the paragraph.
                toReturn += CreateTextParagraph(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("ExtendeedSoftwareDescription", LanguageHandler.GetCurrentCulture()).Replace("\n", NEW_LINE_CHARACTER));
            }

            return toReturn;
        }
    }
}
