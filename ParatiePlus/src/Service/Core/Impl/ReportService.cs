/*
 * Builds an OpenDocument text report from a copy of the report template and runs that work on a
 * background thread while a modal progress dialog is shown. The worker thread opens the copied
 * report.odt as a zip archive and stamps a version string into styles.xml. It then puts the
 * generated body into content.xml in place of a placeholder paragraph and adds the image files
 * before committing the archive. A second thread waits on a shared event and copies the shared
 * phase label and percentage fields into the dialog. When the worker pushes the percentage past
 * the total, that loop ends and the dialog switches to its completion panel. CalculatePhasesNumber
 * sets the progress bar's maximum from the report options.
 */
using ParatiePlus.UI.View;
using ICSharpCode.SharpZipLib.Zip;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading;
using SolreNix;
using ParatiePlusLocalization;
using System.Windows;
using System.Windows.Controls;
using Image = System.Drawing.Image;
using OxyPlot.Wpf;
using OxyPlot;
using System.Xml.Linq;
using System.Windows.Threading;
using System.Windows.Media;
namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Service for Report generation
    /// </summary>
    public partial class ReportService : IReportService
    {
        #region Fields

        private const double PAGE_WIDTH_CM = 17.001;
        private const double PAGE_HEIGHT_CM = 25.201;
        private const double PAGE_WIDTH_PX = 642.557481;
        private const double PAGE_HEIGHT_PX = 952.47874;


        private const double IMAGE_PAGE_DIMENSION_RATIO = 1.25;
        /// <summary>
        /// ODF markup inserted into generated text: a tab element, a line-break element followed by
        /// CRLF, and the XML escapes for ampersand, less-than and greater-than.
        /// </summary>
        private const string TAB_CHARACTER = @"<text:tab/>";
        private const string NEW_LINE_CHARACTER = "<text:line-break/>\r\n";
        private const string E_COMM_CHARACTER = "&amp;";
        private const string MINOR_CHARACTER = "&lt;";
        private const string MAJOR_CHARACTER = "&gt;";
        /// <summary>
        /// Shared between the worker and progress threads. The progress loop runs while
        /// _currentPercentage is at most _totalPercentage, so setting _currentPercentage to
        /// _totalPercentage + 1 is what ends it.
        /// </summary>
        private int _totalPercentage;
        private int _currentPercentage;
        /// <summary>
        /// Text the progress thread copies into the dialog's label on each pass of its loop.
        /// </summary>
        private string _phaseLabel;
        private ReportProgressView _reportProgressView;
        /// <summary>
        /// Created unsignaled for each report. The progress thread blocks on it until it is
        /// signaled.
        /// </summary>
        private ManualResetEvent _resetEvent;
        /// <summary>
        /// Filled from styles.xml only while null or empty, so the template is scanned once per
        /// service instance and later reports reuse the same map.
        /// </summary>
        private Dictionary<string, string> paratieStyles; // key=display-name, value=name
        private string unknownStyles;
        private bool pageBreak;
        private bool applyFormFeed;

        #endregion Fields

        #region IReportService Members

        /// <summary>
        /// Generate the report and save it into local temp folder:
        /// the report's name is : DesignSection name_report_date (ex. Ribbon 1_report_20160505-133837)
        /// </summary>
        /// <param name="designSection"></param>
        /// <returns></returns>
        public bool GenerateReport(DesignSection designSection, ReportOptions reportOptions)
        {
            // Captured by both thread lambdas. It is set only at the end of a successful worker
            // run and read after the worker has been joined.
            bool generated = false;
            ServiceLocator.ApplicationService.State = StateEnum.FREE;
            string tempFolder = Path.Combine(ServiceLocator.ApplicationService.TemporaryFolder, "report_temp");
            string reportFileName = "report.odt";
            List<String> pathImageList = new List<string>();
            string savedReportFileName = String.Empty;
            if (Directory.Exists(tempFolder))
            {
                // Deletes the previous run's folder recursively, so old report.odt, styles_new.xml
                // and content_new.xml files can't linger. File.Copy below does not overwrite and
                // would throw if report.odt were still there.
                Directory.Delete(tempFolder, true);
            }

            Directory.CreateDirectory(tempFolder);

            File.Copy(ServiceLocator.ApplicationService.ReportTemplateFilePath, Path.Combine(tempFolder, reportFileName));


            // Sets the progress maximum. For example, with only project description and stage
            // description chosen and three stages, the total is 1 + 1 + 3 = 5.
            _totalPercentage = CalculatePhasesNumber(reportOptions, designSection);
            _currentPercentage = 0;
            _resetEvent = new ManualResetEvent(false);
            Thread asyncCreateReportThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Running numbers for images, tables, tabs and walls. They start at 1 and are
                    // passed by ref, so CreateContent can advance them as it adds items.
                    int imgNum = 1;
                    int tableNum = 1;
                    int tabNum = 1;
                    int nwallNum = 1;

                    // Formatted with the thread's current culture. The timestamp goes into the
                    // page header text and is also passed to CreateContent.
                    String parVer = DateTime.Now.ToString();

                    using (FileStream fs = new FileStream(Path.Combine(tempFolder, reportFileName), FileMode.Open, FileAccess.ReadWrite))
                    {
                        using (ZipFile zf = new ZipFile(fs))
                        {
                            //Search in content the style of each textblock
                            ZipEntry zipStyles = zf.GetEntry("styles.xml");

                            //Change the version inside the report
                            if (zipStyles != null)
                            {
                                using (Stream input = zf.GetInputStream(zipStyles))
                                {
                                    string stylesXml = string.Empty;

                                    using (StreamReader sw = new StreamReader(input))
                                    {
                                        stylesXml = sw.ReadToEnd();
                                        sw.Close();

                                        String paratieVersion;
                                        String paratieVerPrint;

                                        // Style scanning happens only on the first report. A style
                                        // element is recorded only when it has a "name" or
                                        // "display-name" attribute containing "ParatiePlus".
                                        if (paratieStyles == null || paratieStyles.Count == 0)
                                        {
                                            XElement xelement = XElement.Parse(stylesXml);

                                            // IsEmpty is true only for an element with no content.
                                            // The exception thrown here is caught by the outer
                                            // catch, which shows the error message and closes the
                                            // dialog.
                                            if (xelement.IsEmpty)
                                            {
                                                throw new NotSupportedException("styles.xml empty or not found");

                                            }
                                            //
                                            // Read ParatiePlus style tags
                                            // unfortunately linq doen't use prefix, loop thorugh all
                                            // node and update a dictionay with key=display-name and value=name
                                            //

                                            paratieStyles = new();
                                            foreach (XElement element in xelement.Descendants())
                                            {
                                                if (element.Name.LocalName == "style" && element.HasAttributes)
                                                {
                                                    string name = "";
                                                    string display_name = "";
                                                    foreach (XAttribute attribute in element.Attributes())
                                                    {
                                                        if (attribute.Name.LocalName == "name")
                                                        {
                                                            if (attribute.Value.Contains("ParatiePlus"))
                                                            {
                                                                name = attribute.Value;
                                                                // When a style has a ParatiePlus name but no
                                                                // display-name, the name is used as the key, so the
                                                                // entry maps the name to itself. Once a display-name
                                                                // has been read it is kept, whichever attribute
                                                                // comes first.
                                                                if (display_name.Length == 0)
                                                                {
                                                                    display_name = attribute.Value;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        if (attribute.Name.LocalName == "display-name")
                                                        {
                                                            if (attribute.Value.Contains("ParatiePlus"))
                                                            {
                                                                display_name = attribute.Value;
                                                            }
                                                        }
                                                    }
                                                    // A display-name with no matching "name" attribute
                                                    // is stored with an empty string as its value.
                                                    // Dictionary.Add throws on a repeated display-name,
                                                    // and that also ends in the error path.
                                                    if (display_name.Length != 0)
                                                    {
                                                        paratieStyles.Add(display_name, name);
                                                        Console.WriteLine("display-name=" + display_name + "\tname=" + name);
                                                    }
                                                }
                                            }
                                        }

                                        //Format the version
                                        paratieVersion = ServiceLocator.ApplicationService.VersionNumber;
                                        // Replaces every "ParatiePlus 2016" occurrence in
                                        // styles.xml. The template text then reads as the product
                                        // label with the current version number and the generation
                                        // timestamp.
                                        paratieVerPrint = "ParatiePlus 2026 [v: " + paratieVersion + "] - " + parVer;
                                        stylesXml = stylesXml.Replace("ParatiePlus 2016", paratieVerPrint);

                                        // The edited XML is written to a temp file because zf.Add
                                        // takes a disk path and stores it under the "styles.xml"
                                        // entry name, replacing the template's copy.
                                        using (TextWriter tw = new StreamWriter(Path.Combine(tempFolder, "styles_new.xml")))
                                        {
                                            tw.Write(stylesXml);
                                            tw.Close();
                                        }



                                        sw.Close();

                                    }
                                    input.Close();
                                }

                                // Puts the archive into update mode. Every Add after this is only
                                // queued until CommitUpdate.
                                zf.BeginUpdate();
                                zf.Add(Path.Combine(tempFolder, "styles_new.xml"), "styles.xml");

                            }

                            string content;

                            try
                            {

                                // Builds the report body markup. It also fills pathImageList with
                                // the image files that must be packed into the archive.
                                content = CreateContent(designSection, tempFolder, ref pathImageList, reportOptions, parVer, ref imgNum, ref tableNum, ref tabNum, ref nwallNum);
                            }
                            catch
                            {
                                throw;
                            }


                            // Applied to the whole generated body before it is placed into
                            // content.xml.
                            content = RemoveBreakPage(content);


                            //Insert the content of the report previusly created into report.odt file with
                            //the placeholder replacement
                            ZipEntry zipContent = zf.GetEntry("content.xml");

                            if (zipContent != null)
                            {
                                using (Stream input = zf.GetInputStream(zipContent))
                                {
                                    string contentXml = string.Empty;

                                    using (StreamReader sw = new StreamReader(input))
                                    {
                                        contentXml = sw.ReadToEnd();

                                        // The template marks the insertion point with a paragraph
                                        // that reads CONTENUTO in the internal style returned by
                                        // getStyle for "ParatiePlus Text". If the text doesn't
                                        // match exactly, Replace changes nothing and the body is
                                        // not inserted.
                                        contentXml = contentXml.Replace("<text:p text:style-name=\"" + getStyle("ParatiePlus Text") + "\">CONTENUTO</text:p>", content);

                                        using (TextWriter tw = new StreamWriter(Path.Combine(tempFolder, "content_new.xml")))
                                        {
                                            tw.Write(contentXml);
                                            tw.Close();
                                        }

                                        sw.Close();

                                    }
                                    input.Close();
                                }

                                zf.Add(Path.Combine(tempFolder, "content_new.xml"), "content.xml");

                            }

                            //Now copy all images need in report inside Picture folder
                            int j = 1;

                            // Images are named by their position in pathImageList. For example,
                            // the second path becomes Pictures/img_2.png.
                            foreach (String imagePath in pathImageList)
                            {

                                zf.Add(imagePath, "Pictures/img_" + j.ToString() + ".png");
                                j++;
                            }

                            // The application image is taken from the template folder and joined
                            // with a backslash separator.
                            zf.Add(ServiceLocator.ApplicationService.ReportTemplatePath + "\\application.png", "Pictures/application.png");

                            List<Screenshot> allScreenshots = ServiceLocator.ImageService.GetScreenshotsForReport();


                            if (allScreenshots.Count > 0)
                            {
                                // Only screenshots flagged InsertInReport are packed. Each one is
                                // read from the image service's temporary folder and keeps its own
                                // file name under Pictures/.
                                foreach (Screenshot current in allScreenshots)
                                {
                                    if (current.InsertInReport)
                                    {
                                        String pathScreenshot = Path.Combine(ImageService.TemporaryBaseFolder, ImageService.TemporaryImageSubFolder, current.FileName);
                                        zf.Add(pathScreenshot, "Pictures/" + current.FileName);
                                    }
                                }
                            }


                            // Writes every queued entry into report.odt. The files added from disk
                            // are read during this commit, so the temp files must still exist
                            // until this call returns.
                            zf.CommitUpdate();
                            zf.Close();

                            if (File.Exists(Path.Combine(tempFolder, "report.odt")))
                            {
                                // The returned file name is later shown by the dialog's completion
                                // panel.
                                savedReportFileName = SaveReport(tempFolder);
                            }

                            generated = true;
                            // Pushing the percentage past the total and signaling the event lets
                            // the progress loop finish. The loop then joins this thread and reads
                            // generated.
                            _currentPercentage = _totalPercentage + 1;
                            _resetEvent.Set();


                        }
                    }
                }
                catch (Exception)
                {
                    // The error path also ends the progress loop, so that thread stops. Because
                    // generated is still false, it returns without showing the completion panel.
                    _currentPercentage = _totalPercentage + 1;
                    _resetEvent.Set();
                    MessageBox.Show(SystemErrorsRes.ReportCreationError_Message, SystemErrorsRes.ReportCreationError_Caption, MessageBoxButton.OK);
                    // The dialog belongs to the thread that called ShowDialog, so closing it from
                    // here must go through its Dispatcher.
                    _reportProgressView.Dispatcher.Invoke(new Action(() =>
                    {
                        _reportProgressView.Close();
                    }));
                }
            }));
            // Apartment state and UI culture must be set before Start. The culture makes resource
            // lookups on this thread use the application's language.
            asyncCreateReportThread.SetApartmentState(ApartmentState.STA);
            asyncCreateReportThread.CurrentUICulture = LanguageHandler.GetCurrentCulture();

            // The view is created with the range 0 to _totalPercentage and is handed the worker
            // thread.
            _reportProgressView = new ReportProgressView(0, _totalPercentage, asyncCreateReportThread);
            Thread progressBarThread = new Thread(new ThreadStart(() =>
                        {
                            // WaitOne blocks until the worker signals the event. After that, each
                            // pass pushes the current label and percentage to the dialog through
                            // its dispatcher.
                            while (_currentPercentage <= _totalPercentage)
                            {
                                _resetEvent.WaitOne();
                                _reportProgressView.progressLabel.Dispatcher.Invoke(new Action(() =>
                                {
                                    _reportProgressView.progressLabel.Content = _phaseLabel;
                                }));
                                _reportProgressView.progressBar.Dispatcher.Invoke(new Action(() =>
                                {
                                    _reportProgressView.progressBar.Value = _currentPercentage;
                                }));


                            }

                            // Joining the worker before reading generated guarantees that its
                            // final write to generated and savedReportFileName is visible here.
                            asyncCreateReportThread.Join();
                            if (!generated)
                                return;

                            //Dialog for save report file
                            _reportProgressView.Dispatcher.Invoke(new Action(() =>
                            {
                                _reportProgressView.progressBar.Value = 0;
                                // The completion text is loaded from the ReportWizardRes resources
                                // in the application's current culture.
                                _reportProgressView.progressLabel.Content = ReportWizardRes.ResourceManager.GetString("ProgressView_StepGenerationCompleted", ParatiePlus.Util.LanguageHandler.GetCurrentCulture());
                                _reportProgressView.SavedReportFileName = savedReportFileName;

                                // Hides the progress panel and shows the completion panel in its
                                // place, inside the same dialog.
                                _reportProgressView.Panel_Creation.Visibility = System.Windows.Visibility.Hidden;
                                _reportProgressView.Panel_CreationCompleted.Visibility = System.Windows.Visibility.Visible;
                            }));


                        }));
            progressBarThread.SetApartmentState(ApartmentState.STA);
            progressBarThread.CurrentUICulture = ParatiePlus.Util.LanguageHandler.GetCurrentCulture();
            // The progress thread starts before the worker. Both are started before ShowDialog,
            // which blocks this thread until the dialog is closed.
            progressBarThread.Start();
            asyncCreateReportThread.Start();
            _reportProgressView.ShowDialog();

            // After the dialog closes, both threads are joined, so the returned flag reflects a
            // finished run.
            if (asyncCreateReportThread.IsAlive)
                asyncCreateReportThread.Join();
            if (progressBarThread.IsAlive)
                progressBarThread.Join();

            return generated;
        }

        /// <summary>
        /// Counts one progress step per selected report section. The stage section adds one more
        /// step per stage, and the extended design assumptions and attached file sections each add
        /// one per active design assumption. If both of those sections are chosen, the active
        /// assumption count is added twice.
        /// </summary>
        private int CalculatePhasesNumber(ReportOptions reportOptions, DesignSection designSection)
        {
            int result = 0;

            if (reportOptions.InsertProjectDescription)
            {
                result++;
            }

            if (reportOptions.InsertSoftwareDescription)
            {
                result++;
            }

            if (reportOptions.InsertStratigraphyDescription)
            {
                result++;
            }

            if (reportOptions.InsertWallDescription)
            {
                result++;
            }

            if (reportOptions.InsertStageDescription)
            {
                result++;
                result += designSection.StageList.Count;
            }

            if (reportOptions.InsertStageConfigurationInTable)
            {
                result++;
            }

            if (reportOptions.InsertDREDDescription)
            {
                result++;
            }

            if (reportOptions.InsertZCUTDescription)
            {
                result++;
            }

            if (reportOptions.InsertNominalAnalysisResults)
            {
                result++;
            }

            if (reportOptions.InsertExtendeedDesignAssumptionsDescription)
            {
                result++;
                result += ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection).Count;
            }

            if (reportOptions.InsertSinteticDesignAssumptionsDescription)
            {
                result++;
            }

            if (reportOptions.InsertScreenShots)
            {
                result++;
            }

            // Any one of the four file attachment options adds this single block of steps.
            // Choosing several of them does not add more.
            if (reportOptions.InsertDotDFile || reportOptions.InsertOutputFile || reportOptions.InsertCaverReportFile || reportOptions.InsertSteelWorldReportFile)
            {
                result++;
                result += ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection).Count;
            }

            if (reportOptions.VspDisegnaSuperficeCritica)
            {
                result++;
            }

            if (reportOptions.VspDisegnatuttelesuperfice)
            {
                result++;
            }

            if (reportOptions.VspForzeComprensineConci)
            {
                result++;
            }

            if (reportOptions.VspForzadiTagliFraConci)
            {
                result++;
            }

            if (reportOptions.VspSforziComprensioneNbaseConcio)
            {
                result++;
            }

            if (reportOptions.VspSforziTagliomobilitatobaseConcio)
            {
                result++;
            }

            if (reportOptions.VspElementResults)
            {
                result++;
            }

            if (reportOptions.VspDatiInputVsp)
            {
                result++;
            }
            // Returns 0 when no option is selected. The progress loop still runs until the worker
            // sets the percentage to 1.
            return result;
        }


        #endregion IReportService Members
    }    
}
