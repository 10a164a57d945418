/*
 * Builds OpenDocument text fragments for a report: waler descriptions, headings for
 * stage-dependent data, DRED and ZCUT chapters, attached solver and verification files, and stage
 * or result preview images. Heading numbers travel through callers as ref counters lev1 to lev4,
 * and each numbered heading reads them and advances one level; tableCount, imageCount and
 * pathImageList are shared the same way. Attached files are escaped and passed line by line
 * through convertFortranOutput, whose form-feed handling depends on the applyFormFeed field that
 * attachment code also clears. Preview methods configure GraphicOptions, render each stage to a
 * PNG in the temp folder and lay the images out in a table.
 */
using log4net;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Wpf;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using Image = System.Drawing.Image;
using Path = System.IO.Path;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns a multi-line block whose label is the desc resource key looked up in the current
        /// culture. The first two lines hold the waler name and section name. Rectangular sections
        /// then list their dimensions, their concrete material and the stirrup messages that match
        /// the section; every other section type lists the steel profile code and the steel
        /// material.
        /// </summary>
        public string CreateWalerDescription(Waler waler, string desc)
        {
            string txtOut = TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString(desc, LanguageHandler.GetCurrentCulture()) + " : " + waler.Name + NEW_LINE_CHARACTER;
            txtOut += @"<text:tab/><text:tab/>" + ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()) + " : " + waler.Section.Name + NEW_LINE_CHARACTER;

            if (waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
            {
                // Dimensions print as width x height from the raw Value numbers, with no unit
                // appended: a width of 300 and a height of 600 give 300x600.
                txtOut += @"<text:tab/><text:tab/><text:tab/>" + waler.Section.Width.Value + @"x" + waler.Section.Height.Value + NEW_LINE_CHARACTER;
                txtOut += @"<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.ResourceManager.GetString("Material", LanguageHandler.GetCurrentCulture()) + " : " + waler.Section.ConcreteMaterial.Name + NEW_LINE_CHARACTER;

                // Only the entries that survive the filter below are printed, each on its own
                // tab-prefixed line.
                List<string> tmpList = ServiceLocator.VerificationService.StirrupsMessages(0, 0);
                int i = 0;
                // The index advances only when a message is kept. RemoveAt shifts the next message
                // into slot i, so advancing after a removal would skip that message. Contains is a
                // substring test, so any message whose text includes the section name survives.
                while (i < tmpList.Count)
                {
                    // StirrupsMessages(0, 0) is filtered in place so that only messages naming
                    // this section are kept.
                    if (!tmpList[i].Contains(waler.Section.Name))
                        tmpList.RemoveAt(i);
                    else
                        i++;
                }
                foreach (string s in tmpList)
                    txtOut += TAB_CHARACTER + s + NEW_LINE_CHARACTER;

                return (txtOut);
            }
            else
            {
                // Non-rectangular sections take this branch and print no stirrup messages.
                txtOut += @"<text:tab/><text:tab/><text:tab/>" + waler.Section.SteelProfile.Code + NEW_LINE_CHARACTER;
                txtOut += @"<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.ResourceManager.GetString("Material", LanguageHandler.GetCurrentCulture()) + " : " + waler.Section.SteelMaterial.Name + NEW_LINE_CHARACTER;

                return (txtOut);
            }
        }

        /// <summary>
        /// Each of the two subsections is optional. A numbered heading consumes the current lev2
        /// and increments it only when its subsection is inserted. With lev1 = 3, lev2 = 2 and both
        /// options on, the headings read 3.2. and 3.3. The called description methods also receive
        /// lev2 by ref, so they can move it further between the two headings.
        /// </summary>
        public string CreateDependentDataInfoDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ReportOptions reportOptions, ref int tableCount,
                                                  ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string txtOut = string.Empty;
            string tempTitle = string.Empty;

            if (reportOptions.InsertSSDDDescription)
            {
                if (reportOptions.AutomaticNumberingTitles)
                {
                    tempTitle = lev1.ToString() + "." + lev2.ToString() + ". ";
                    lev2  = lev2 + 1;
                }
                                 
                txtOut += CreateTextWithHeading2(tempTitle + ReportWizardRes.ResourceManager.GetString("SoilLayerStageDependentData", LanguageHandler.GetCurrentCulture()));

                txtOut += CreateSLSDDDescription(designSection, ref lev1, ref lev2, ref lev3, ref lev4);
            }

            tempTitle = string.Empty;

            if (reportOptions.InsertMaterialSDDDescription)
            {
                if (reportOptions.AutomaticNumberingTitles)
                {
                    tempTitle = lev1.ToString() + "." + lev2.ToString() + ". ";
                    lev2 = lev2 + 1;
                }
                                
                txtOut += CreateTextWithHeading2(tempTitle + ReportWizardRes.ResourceManager.GetString("MaterialStageDependentData", LanguageHandler.GetCurrentCulture()));

                txtOut += CreateMaterialsDDDescription(designSection, ref tableCount, ref lev1, ref lev2, ref lev3, ref lev4);

            }
            return (txtOut);

        }

        /// <summary>
        /// Always emits the DRED heading followed by its description. With numbering on, the
        /// heading takes lev1.lev2, and lev2 is advanced before the description runs, so any
        /// numbering inside the description starts from the next value.
        /// </summary>
        public string CreateDREDInfoDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ReportOptions reportOptions, ref int tableCount,
                                                ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string txtOut = string.Empty;
            string tempTitle = string.Empty;

            if (reportOptions.AutomaticNumberingTitles)
            {
                tempTitle = lev1.ToString() + "." + lev2.ToString() + ". ";
                lev2 = lev2 + 1;
            }
                        
            txtOut += CreateTextWithHeading2(tempTitle + ReportWizardRes.ResourceManager.GetString("DRED", LanguageHandler.GetCurrentCulture()));

            txtOut += CreateDREDDescription(designSection, ref tableCount, ref lev1, ref lev2, ref lev3, ref lev4);

            return (txtOut);
        }

        /// <summary>
        /// Same shape as the DRED chapter, applied to the ZCUT heading and description.
        /// </summary>
        public string CreateZCUTInfoDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ReportOptions reportOptions, ref int tableCount,
                                        ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string txtOut = string.Empty;
            string tempTitle = string.Empty;

            if (reportOptions.AutomaticNumberingTitles)
            {
                tempTitle = lev1.ToString() + "." + lev2.ToString() + ". ";
                lev2 = lev2 + 1;
            }
            
            txtOut += CreateTextWithHeading2(tempTitle + ReportWizardRes.ResourceManager.GetString("ZCUT", LanguageHandler.GetCurrentCulture()));
            
            txtOut += CreateZCUTDescription(designSection, ref tableCount, ref lev1, ref lev2, ref lev3, ref lev4);
            
            return (txtOut);
        }

        /// <summary>
        /// Emits the stage preview table for the first design assumption only; an empty
        /// DesignAssumptionList throws on the [0] index. tableCount, imageCount and pathImageList
        /// flow through to the image builder.
        /// </summary>
        public string InsertImagesStageInTable(ParatiePlusModel.Model.ModelObject.DesignSection designSection,
            ReportOptions reportOptions, string tempFolder, ref int tableCount, ref int imageCount, ref List<string> pathImageList,
            ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string txtOut = @"";
            string content = CreatePreviewImagesStages(designSection, designSection.DesignAssumptionList[0], null, @"", tempFolder, reportOptions, ref tableCount, ref pathImageList, ref imageCount);

            txtOut += content;

            return (txtOut);
        }

        /// <summary>
        /// Starts a new top-level chapter: lev1 is advanced and lev2 restarts at 1, so the first
        /// attached file is numbered lev1.1. Two passes run over the active design assumptions. The
        /// first pass appends solver input and output files, and the second appends verification
        /// reports. All file text is escaped and converted line by line before
        /// CreateTextForAttachment wraps it.
        /// </summary>
        public string CreateAttachmentDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ReportOptions reportOptions,
            ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            StringBuilder txtOut = new StringBuilder();
            StringBuilder txtIn = new StringBuilder();

            lev1 = lev1 + 1;
            lev2 = 1;
            
            string tempTitle = string.Empty;
                        
            if (reportOptions.AutomaticNumberingTitles)
            {
                tempTitle = lev1.ToString() + ". ";
            }

            txtOut.Append(CreateTextWithHeading1(tempTitle + ReportWizardRes.ResourceManager.GetString("Attachments", LanguageHandler.GetCurrentCulture())));

            int count = 0;
            foreach (DesignAssumption design in designSection.DesignAssumptionList)
            {
                if (design.IsActive)
                {

                    // Each active assumption bumps _currentPercentage once per pass, so progress
                    // grows by two for each active assumption over the whole method. The event is
                    // set before the increment and reset after it.
                    _resetEvent.Set();
                    _currentPercentage = _currentPercentage + 1;
                    _resetEvent.Reset();

                    if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                    {
                        // A page break separates consecutive assumptions with valid results and
                        // never comes before the first one. applyFormFeed is cleared after the
                        // break, so a form feed at the start of the next attached file is dropped
                        // by convertFortranOutput instead of producing a second break.
                        if (count > 0)
                        {
                            txtOut.Append(CreateBreakPage(false));
                            applyFormFeed = false;
                        }
                        count = count + 1;

                        if (reportOptions.InsertDotDFile)
                        {
                            string FileInput = ServiceLocator.AnalysisService.GetParatieInputFile(designSection, design);
                            if (FileInput != null && FileInput != string.Empty && System.IO.File.Exists(FileInput))
                            {
                                // txtIn is reused across files, so its length is reset before each
                                // file to keep earlier contents out.
                                txtIn.Length = 0;

                                tempTitle = string.Empty;

                                if (reportOptions.AutomaticNumberingTitles)
                                {
                                    tempTitle = lev1.ToString() + "." + lev2.ToString() + ". ";
                                    lev2 = lev2 + 1;
                                }

                                txtOut.Append(CreateTextWithHeading2(tempTitle + ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + design.Name + @" - " + ReportWizardRes.ResourceManager.GetString("ParatieFiles", LanguageHandler.GetCurrentCulture()) + @" - " + ReportWizardRes.ResourceManager.GetString("InputFile", LanguageHandler.GetCurrentCulture())));

                                using (StreamReader sr = new StreamReader(FileInput))
                                {
                                    string line = string.Empty;
                                    while ((line = sr.ReadLine()) != null)
                                    {
                                        // The escaping must happen before convertFortranOutput,
                                        // because that method inserts XML elements that must not
                                        // be escaped again.
                                        line = line.Replace(@"&", E_COMM_CHARACTER).Replace(@"<", MINOR_CHARACTER).Replace(@">", MAJOR_CHARACTER);
                                        line = convertFortranOutput(line);
                                        txtIn.Append(line);
                                        txtIn.Append(NEW_LINE_CHARACTER);
                                    }
                                }
                                txtOut.Append(CreateTextForAttachment(txtIn.ToString()));
                            }
                        }

                        if (reportOptions.InsertOutputFile)
                        {
                            // The output file is not requested from the service; it is derived
                            // from the input path.
                            string FileInput = ServiceLocator.AnalysisService.GetParatieInputFile(designSection, design);
                            if (FileInput != null && FileInput != string.Empty)
                            {
                                FileInfo infoInput = new System.IO.FileInfo(FileInput);
                                string DirectoryInput = infoInput.Directory.FullName;
                                string NameFileInput = System.IO.Path.GetFileNameWithoutExtension(FileInput);
                                // The output file sits in the same directory with the same base
                                // name and the extension .out, so an input named job.dat yields
                                // job.out beside it. Only the .out file's existence is checked
                                // here, not the input's.
                                string FileOutput = System.IO.Path.Combine(DirectoryInput, NameFileInput + ".out");

                                if (System.IO.File.Exists(FileOutput))
                                {
                                    tempTitle = string.Empty;

                                    if (reportOptions.AutomaticNumberingTitles)
                                    {
                                        tempTitle = lev1.ToString() + "." + lev2.ToString() + ". ";
                                        lev2 = lev2 + 1;
                                    }

                                    txtIn.Length = 0;
                                    txtOut.Append(CreateTextWithHeading2(tempTitle + ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + design.Name + @" - " + ReportWizardRes.ResourceManager.GetString("ParatieFiles", LanguageHandler.GetCurrentCulture()) + @" - " + ReportWizardRes.ResourceManager.GetString("OutputFile", LanguageHandler.GetCurrentCulture())));

                                    using (StreamReader sr = new StreamReader(FileOutput))
                                    {
                                        string line = string.Empty;
                                        while ((line = sr.ReadLine()) != null)
                                        {
                                            line = line.Replace(@"&", E_COMM_CHARACTER).Replace(@"<", MINOR_CHARACTER).Replace(@">", MAJOR_CHARACTER);
                                            line = convertFortranOutput(line);
                                            txtIn.Append(line);
                                            txtIn.Append(NEW_LINE_CHARACTER);
                                        }
                                    }
                                    txtOut.Append(CreateTextForAttachment(txtIn.ToString()));
                                }
                            }
                        }

                    }
                }
            }

            // The second pass restarts count, so its first qualifying assumption gets no page
            // break, whatever the first pass appended.
            count = 0;
            string caverFileName = string.Empty;
            string steelWorldFileName = string.Empty;
            foreach (DesignAssumption design in designSection.DesignAssumptionList)
            {
                if (design.IsActive)
                {
                    // Both flags start true and are cleared only by a failed verification check
                    // below.
                    bool verAvailableCAVER = true;
                    bool verAvailableSTEELWORLD = true;

                    _resetEvent.Set();
                    _currentPercentage = _currentPercentage + 1;
                    _resetEvent.Reset();

                    if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                    {
                        if (count > 0)
                        {
                            txtOut.Append(CreateBreakPage(false));
                            applyFormFeed = false;
                        }

                        if (!ServiceLocator.VerificationService.AreValidCaverVerificationResultsPresent(designSection,design))
                            verAvailableCAVER = false;

                        if (!ServiceLocator.VerificationService.AreValidSteelworldVerificationResultsPresent(designSection, design))
                            verAvailableSTEELWORLD = false;

                        // count advances only when at least one verification result is valid, so
                        // later page breaks follow only such assumptions.
                        if (verAvailableCAVER | verAvailableSTEELWORLD)
                            count = count + 1;
                    }

                    if ((reportOptions.InsertCaverReportFile) & (verAvailableCAVER))
                    {
                        string FileInput = ServiceLocator.VerificationService.GetCaverCESFile();
                        // GetCaverCESFile takes no assumption argument. The path held in
                        // caverFileName therefore keeps an unchanged file from being appended
                        // again for later assumptions, while a different path is appended and
                        // becomes the new reference.
                        if (FileInput != null && FileInput != string.Empty && System.IO.File.Exists(FileInput) && FileInput != caverFileName)
                        {
                            caverFileName = FileInput;
                            txtIn.Clear();

                            tempTitle = string.Empty;

                            if (reportOptions.AutomaticNumberingTitles)
                            {
                                tempTitle = lev1.ToString() + "." + lev2.ToString() + ". ";
                                lev2 = lev2 + 1;
                            }

                            txtOut.Append(CreateTextWithHeading2(tempTitle + ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + design.Name + @" - " + ReportWizardRes.ResourceManager.GetString("CaverFiles", LanguageHandler.GetCurrentCulture()) + @" - " + ReportWizardRes.ResourceManager.GetString("ExtendeedReportCes", LanguageHandler.GetCurrentCulture())));
                            using (StreamReader sr = new StreamReader(FileInput))
                            {
                                string line = string.Empty;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    line = line.Replace(@"&", E_COMM_CHARACTER).Replace(@"<", MINOR_CHARACTER).Replace(@">", MAJOR_CHARACTER);
                                    line = convertFortranOutput(line);
                                    txtIn.Append(line);
                                    txtIn.Append(NEW_LINE_CHARACTER);
                                }
                            }
                            txtOut.Append(CreateTextForAttachment(txtIn.ToString()));
                        }
                    }

                    if ((reportOptions.InsertSteelWorldReportFile) & (verAvailableSTEELWORLD))
                    {
                        string FileInput = ServiceLocator.VerificationService.GetSteelWorldEXTFile();
                        // Keeping the last inserted path in steelWorldFileName stops the same
                        // report from being attached once per assumption.
                        if (FileInput != null && FileInput != string.Empty && System.IO.File.Exists(FileInput) && FileInput != steelWorldFileName)
                        {
                            steelWorldFileName = FileInput;
                            txtIn.Clear();

                            tempTitle = string.Empty;

                            if (reportOptions.AutomaticNumberingTitles)
                            {
                                tempTitle = lev1.ToString() + "." + lev2.ToString() + ". ";
                                lev2 = lev2 + 1;
                            }

                            txtOut.Append(CreateTextWithHeading2(tempTitle + ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + design.Name + @" - " + ReportWizardRes.ResourceManager.GetString("SteelWorldFiles", LanguageHandler.GetCurrentCulture()) + @" - " + ReportWizardRes.ResourceManager.GetString("ExtendeedReportExt", LanguageHandler.GetCurrentCulture())));
                            using (StreamReader sr = new StreamReader(FileInput))
                            {
                                string line = string.Empty;
                                while ((line = sr.ReadLine()) != null)
                                {
                                    line = line.Replace(@"&", E_COMM_CHARACTER).Replace(@"<", MINOR_CHARACTER).Replace(@">", MAJOR_CHARACTER);
                                    line = convertFortranOutput(line);
                                    txtIn.Append(line);
                                    txtIn.Append(NEW_LINE_CHARACTER);
                                }
                            }
                            txtOut.Append(CreateTextForAttachment(txtIn.ToString()));
                        }
                    }
                }
            }

            return (txtOut.ToString());
        }

        /// <summary>
        /// Converts one escaped text line into markup. NUL characters become spaces. Every run of
        /// two or more whitespace characters keeps its first character and replaces the rest with a
        /// text:s element carrying their count. A leading form feed becomes a page break or is
        /// dropped. An empty line comes back unchanged.
        /// </summary>
        public string convertFortranOutput(string line)
        {
            if (line.Length == 0) return line;
            // NULs become spaces before the scan so they are compressed together with neighbouring
            // blanks.
            if (line.IndexOf('\0') >= 0) line = line.Replace((Char)0, ' ');

            // manage multiple empty space
            int start = 0;
            int end = 0;
            // start walks the string while it is being rewritten. After a replacement, the next
            // step lands on the inserted element's opening '<'. Inside the element, the single
            // space between its name and its attribute is followed by a letter, so count stays 0
            // and the markup is left alone.
            for (; start < line.Length; start++)
            {
                switch (line[start])
                {
                    case '\t':
                    case '\n':
                    case '\r':
                    case ' ':
                        break;
                    default:
                        continue;
                }
                end = start + 1;

                int count = 0;
                bool finish = false;

                // end scans the run after start. count is the number of further tab, newline,
                // carriage return or space characters before the first other character or the end
                // of the line.
                for (; end < line.Length; end++)
                {
                    switch (line[end])
                    {
                        case '\t':
                        case '\n':
                        case '\r':
                        case ' ':
                            break;
                        default:
                            finish = true;
                            break;
                    }
                    if (!finish) count++;
                    else break;
                }
                if (count > 0)
                {
                    string txtEnd = @"";
                    // Example: "A   B" has start 1 and count 2. start + count + 1 = 4 lies inside
                    // the line, so txtEnd is "B", and the result is "A " followed by the text:s
                    // element with c="2" and then "B". For "A  " the run reaches the end of the
                    // line, txtEnd stays empty and the element ends the line.
                    if ((start + count + 1) < line.Length)
                        txtEnd = line.Substring(start + count + 1);
                    line = line.Substring(0, start + 1) + "<text:s text:c=\"" + count.ToString() + "\"/>" + txtEnd;
                }
            }

            // manage page feed
            if (line[0] == '\f')
            {
                // Only a form feed in the first position is handled, and the text after it is
                // kept. line is never empty here, because the early return covers length 0 and the
                // rewriting above only lengthens the line.
                string txtEnd = @"";
                if (line.Length >= 2)
                    txtEnd = line.Substring(1);
                // When applyFormFeed is set, the form feed becomes a page break. When it is clear,
                // the form feed is dropped and the flag is set, so the next leading form feed will
                // break. CreateAttachmentDescription clears the flag after writing its own break
                // between assumptions.
                if (this.applyFormFeed)
                {
                    line = CreateBreakPage(true);
                }
                else {
                    this.applyFormFeed = true;
                    line = @"";
                }
                line += txtEnd;
            }
            return (line);
        }

        /// <summary>
        /// Renders every stage of the section with the given options and writes each render as a
        /// PNG in tempFolder. The images are then laid out as a table with
        /// ReportOptions.ColumnsPreviewImages images per row. imageCount is advanced before each
        /// file is named, so starting from 0 the first file is img_1.png. The full path goes into
        /// pathImageList, while the table markup refers to the bare file name. tableCount is
        /// advanced once per call and names the table tab_ plus that number.
        /// </summary>
        public string CreatePreviewImages(GraphicOptions customGraphicOptions, ParatiePlusModel.Model.ModelObject.DesignSection designSection,
                                          ParatiePlusModel.Model.ModelObject.DesignAssumption designAssumption, ParatiePlusModel.Model.ModelObject.Wall wall,
                                          string imageFileName,
                                          string tempFolder, ReportOptions reportOptions, ref int tableCount,
                                          ref List<string> pathImageList, ref int imageCount)
        {
            string txtOut = @"";
            const string tableName = @"tab_";
            const string imageName = @"img_";
            const string extFile = @".png";

            double tableWidth = 0;
            double tableHeight = 0;
            
            ArrayList table = new ArrayList();
            ArrayList col = new ArrayList();

            FileStream fs = null;

            byte[] btFile = null;
            for (int count = 0; count < designSection.StageList.Count; count++)
            {
                Stage stage = designSection.StageList[count];
                // Callers set IsGraphAPrintableVersion to true; here it is set to false before
                // each stage is rendered.
                customGraphicOptions.IsGraphAPrintableVersion = false;

                // Base box of 577.98 by 514.05; one side is shrunk below to follow the layout's
                // width-to-height ratio.
                Double w = 577.982992;
                Double h = 514.0459848;

                double widthLayoutImage = stage.Parent.XMax.Value.Value - stage.Parent.XMin.Value.Value;
                double heightLayoutImage = stage.Parent.ZMax.Value.Value - stage.Parent.ZMin.Value.Value;

                // A layout 10 wide and 20 high gives refRatio 0.5, so h becomes 257.02 and w stays
                // 577.98. A layout 20 wide and 10 high gives refRatio 2, so w becomes 257.02 and h
                // stays 514.05. Because the view's Height takes w and its Width takes h, the tall
                // layout renders 577.98 high by 257.02 wide and the wide layout 257.02 high by
                // 514.05 wide.
                double refRatio = widthLayoutImage / heightLayoutImage;
                if (refRatio < 1)
                {
                    h = h * refRatio;
                }
                else
                {
                    w = h / refRatio;
                }

                // The extents of the stage's parent define the region fitted into the computed
                // box.
                GeometryInfo data = ServiceLocator.GraphicService.FitToView(stage.Parent.XMin.Value.Value, stage.Parent.XMax.Value.Value,
                                                                            stage.Parent.ZMin.Value.Value, stage.Parent.ZMax.Value.Value,
                                                                            h,w, 0.5, 0.5, true);
                
                StageView page = new StageView(stage, data, customGraphicOptions, designAssumption);

                try
                {
                    (page.DataContext as StageViewModel).Fitted = true;
                    page.InitView();
                    page.Height = w;
                    page.Width = h;
                    // GetPngImage returns the PNG bytes and writes, through its ref arguments, the
                    // tableWidth and tableHeight used for the cell size below.
                    btFile = ServiceLocator.GraphicService.GetPngImage(page, 1, ref tableWidth, ref tableHeight, false);
                    (page.DataContext as StageViewModel).Destroy();
                }
                catch (System.Threading.ThreadAbortException ex)
                {
                    logger.Error(ex.Message, ex);
                }
                finally
                {
                    if (page != null) (page.DataContext as StageViewModel).Destroy();
                }

                imageCount = imageCount + 1;

                // FileMode.Create overwrites an existing file of the same name. The shared
                // imageCount keeps names distinct across calls that write into the same
                // tempFolder.
                using (fs = new FileStream(Path.Combine(tempFolder, imageName + imageCount.ToString() + extFile), FileMode.Create, FileAccess.ReadWrite))
                {
                    using (BinaryWriter w_bin = new BinaryWriter(fs))
                    {
                        w_bin.Write(btFile);
                    }
                }

                pathImageList.Add(Path.Combine(tempFolder, imageName + imageCount.ToString() + extFile));

                // Cell size is the rendered size divided by the column count: a 600 by 450 image
                // with 3 columns becomes a 200 by 150 cell.
                col.Add(CreateImage(imageName + imageCount.ToString() + extFile, tableWidth / reportOptions.ColumnsPreviewImages, tableHeight / reportOptions.ColumnsPreviewImages));

                // A row is closed after every ColumnsPreviewImages images, except after the last
                // stage. With 5 stages and 2 columns, rows close after stages 2 and 4, and stage 5
                // forms the final row. With 4 stages, only stage 2 closes a row, and stages 3 and
                // 4 become the final row, so no empty trailing row appears.
                if (((count + 1) % reportOptions.ColumnsPreviewImages == 0) & (count < designSection.StageList.Count - 1))
                {
                    table.Add(col);
                    col = new ArrayList();
                }
            }

            // The last row is added unconditionally. With no stages it is an empty row, and the
            // table is still emitted and counted.
            table.Add(col);

            tableCount = tableCount + 1;
            txtOut += CreatePicturePreviewTable(tableName + tableCount.ToString(), table);

            return (txtOut);
        }

        /// <summary>
        /// Stage-layout preview: turns on the background, soil with colour and texture, structural
        /// elements, surcharges, top line, loads, water and 1:1 zoom. Graph colour, grid and
        /// min/max come from the report options. The work is then delegated to the option-driven
        /// CreatePreviewImages.
        /// </summary>
        public string CreatePreviewImagesStages(ParatiePlusModel.Model.ModelObject.DesignSection designSection,
            ParatiePlusModel.Model.ModelObject.DesignAssumption designAssumption, ParatiePlusModel.Model.ModelObject.Wall wall, string imageFileName,
            string tempFolder, ReportOptions reportOptions, ref int tableCount, ref List<string> pathImageList, ref int imageCount)
        {
            GraphicOptions customGraphicOptions = new GraphicOptions();

            customGraphicOptions.IsGraphAPrintableVersion = true;
            customGraphicOptions.IsStageAPrintableVersion = true;

            customGraphicOptions.DrawStageBackground = true;

            customGraphicOptions.DrawGraphColor = reportOptions.InsertGraphColor;
            
            customGraphicOptions.DrawGraphGrid = reportOptions.InsertGrid;
            customGraphicOptions.DrawGraphMinMax = reportOptions.InsertMinMax;
            
            customGraphicOptions.DrawGraphAxisZ = true;

            customGraphicOptions.DrawSoil = true;
            customGraphicOptions.DrawSoilColor = true;
            customGraphicOptions.DrawSoilTexture = true;
            customGraphicOptions.DrawStructuralElement = true;
            customGraphicOptions.DrawSurcharges = true;
            customGraphicOptions.DrawTopLine = true;
            customGraphicOptions.DrawLoads = true;
            customGraphicOptions.DrawWater = true;

            customGraphicOptions.DrawZoom1_1 = true;

            return (CreatePreviewImages(customGraphicOptions, designSection, designAssumption, wall, imageFileName, tempFolder, reportOptions, ref tableCount, ref pathImageList, ref imageCount));
        }        

        /// <summary>
        /// Result-graph preview: Draw(type, true) selects the result to plot before the other flags
        /// are set. The stage background is off, and soil drawing follows the report options.
        /// </summary>
        public string CreatePreviewImages(ResultType type, 
                                          ParatiePlusModel.Model.ModelObject.DesignSection designSection,
                                          ParatiePlusModel.Model.ModelObject.DesignAssumption designAssumption, ParatiePlusModel.Model.ModelObject.Wall wall,
                                          string imageFileName,
                                          string tempFolder, ReportOptions reportOptions, ref int tableCount,
                                          ref List<string> pathImageList, ref int imageCount)
        {
            GraphicOptions customGraphicOptions = new GraphicOptions();

            customGraphicOptions.Draw(type, true);

            customGraphicOptions.IsGraphAPrintableVersion = true;
            customGraphicOptions.IsStageAPrintableVersion = true;

            customGraphicOptions.DrawStageBackground = false;

            customGraphicOptions.DrawGraphColor = reportOptions.InsertGraphColor;

            customGraphicOptions.DrawGraphGrid = reportOptions.InsertGrid;
            customGraphicOptions.DrawGraphMinMax = reportOptions.InsertMinMax;

            customGraphicOptions.DrawGraphAxisZ = true;
            
            customGraphicOptions.DrawSoil = reportOptions.InsertSoil;
            customGraphicOptions.DrawSoilColor = reportOptions.InsertSoilColor;
            customGraphicOptions.DrawSoilTexture = reportOptions.InsertSoilTexture;

            return (CreatePreviewImages(customGraphicOptions, designSection, designAssumption, wall, imageFileName, tempFolder, reportOptions, ref tableCount, ref pathImageList, ref imageCount));
        }
        
        /// <summary>
        /// Appends a level-3 heading, the preview table for one result type and a page break to sb.
        /// Only lev3 is passed by ref, so it is the only counter this method advances; lev1 and
        /// lev2 are only read for the title. The heading text joins the Graph label, the label
        /// resource for type and the assumption name.
        /// </summary>
        public void CreatePreviewImagesSection(ResultType type, ref StringBuilder sb, int lev1, int lev2, ref int lev3,
            ParatiePlusModel.Model.ModelObject.DesignSection designSection,
            ParatiePlusModel.Model.ModelObject.DesignAssumption designAssumption, ParatiePlusModel.Model.ModelObject.Wall wall, string imageFileName,
            string tempFolder, ReportOptions reportOptions, ref int tableCount, ref List<string> pathImageList, ref int imageCount)
        {
            string tempTitle = string.Empty;

            if (reportOptions.AutomaticNumberingTitles)
            {
                tempTitle = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                lev3 = lev3 + 1;
            }

            string title = ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + @" " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(type), LanguageHandler.GetCurrentCulture()) + @" " + designAssumption.Name;

            sb.Append(CreateTextWithHeading3(tempTitle + title));

            string txtContent = CreatePreviewImages(type, designSection, designAssumption, null, string.Empty, tempFolder, reportOptions, ref tableCount, ref pathImageList, ref imageCount);

            // Content is appended only when non-empty; the page break that follows is appended in
            // either case.
            if (txtContent != string.Empty)
                sb.Append(txtContent);

            sb.Append(CreateBreakPage(false));
        }
    }
}
