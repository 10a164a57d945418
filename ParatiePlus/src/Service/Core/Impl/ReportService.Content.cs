/*
 * Builds one report for a design section as a single markup string, by appending a title page, an
 * index and then a series of optional chapters chosen by the ReportOptions flags. CreateContent
 * runs each enabled chapter in a fixed order, each inside its own try/catch, so a failing chapter
 * leaves an error heading in the text while the remaining chapters still run. The heading counters
 * lev1 to lev4, the stage and design-step counters and the image path list are passed by ref from
 * chapter to chapter, so each chapter's numbering follows from the ones before it. Progress is
 * published through the shared _phaseLabel and _currentPercentage fields, which each chapter
 * updates between _resetEvent.Set() and Reset(). CreateScreenShotDescription supplies the
 * screenshot chapter, scaling every included image to fit a fixed box.
 */
using log4net;
using System.Text;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Media.Imaging;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns the whole report body as one string, appending each part in document order. The
        /// ref heading counters lev1 to lev4 come in from the caller and come back advanced by
        /// every chapter that numbered itself, so the caller sees the final numbering. Images that
        /// chapters write under tempFolder have their paths added to pathImageList.
        /// </summary>
        public string CreateContent(DesignSection designSection, string tempFolder, ref List<string> pathImageList, ReportOptions reportOptions, string dateTime, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            // Both counters start at zero for each report and are shared by ref between chapters,
            // so a later chapter sees whatever an earlier one left in them.
            int numberOfDesignSteps = 0;
            int numberOfStages = 0;

            var content =
                new StringBuilder();
            // Reserves 50 million characters up front so the builder does not have to regrow while
            // large chapters are appended. At two bytes per char this is about 100 MB allocated as
            // soon as the line runs.
            content.Capacity = 50000000;

            // Empty title headings act as vertical spacing on the cover page, both before and
            // after the logo.
            content.Append(CreateTextWithTitleHeading(""));
            content.Append(CreateTextWithTitleHeading(""));

            var logo = "application.png";
            content.Append(CreateLogoImage(logo, 12.5, 3.5));

            content.Append(CreateTextWithTitleHeading(""));

            // Every label on the cover page comes from the resource file for the current UI
            // culture, so the report follows the language the application is running in.
            string sectionLabel = ReportWizardRes.ResourceManager.GetString("Report", LanguageHandler.GetCurrentCulture());
            content.Append(CreateTextWithTitleHeading(sectionLabel));

            content.Append(CreateTextWithTitleHeading(""));
            content.Append(CreateTextWithTitleHeading(""));
            content.Append(CreateTextWithTitleHeading(""));

            var project = ServiceLocator.MainModelService.GetProject();

            // The job name is the file name of the open project path, and only its "&" is
            // replaced. The free-text project fields below also have "<" and ">" replaced with the
            // class constants before they go into the markup.
            var jobName = Path.GetFileName(ServiceLocator.ApplicationService.PathFileProject.Replace("&", E_COMM_CHARACTER));
            var projectNameLabel = ReportWizardRes.ResourceManager.GetString("ProjectName", LanguageHandler.GetCurrentCulture()) + ": " +
                                   project.ProjectInfo.Name.Replace("&", E_COMM_CHARACTER).Replace("<", MINOR_CHARACTER).Replace(">", MAJOR_CHARACTER);
            var preparedByLabel = ReportWizardRes.ResourceManager.GetString("PreparedBy", LanguageHandler.GetCurrentCulture()) + ": " +
                                  project.ProjectInfo.PreparedBy.Replace("&", E_COMM_CHARACTER).Replace("<", MINOR_CHARACTER).Replace(">", MAJOR_CHARACTER);
            var jobNameLabel = ReportWizardRes.ResourceManager.GetString("Jobname", LanguageHandler.GetCurrentCulture()) + ": " + jobName;
            var dateLabel = ReportWizardRes.ResourceManager.GetString("Date", LanguageHandler.GetCurrentCulture()) + ": " + dateTime;
            var designSectionLabel = ReportWizardRes.ResourceManager.GetString("DesignSection", LanguageHandler.GetCurrentCulture()) + ": " +
                                     designSection.Name.Replace("&", E_COMM_CHARACTER).Replace("<", MINOR_CHARACTER).Replace(">", MAJOR_CHARACTER);

            content.Append(CreateTextParagraph(projectNameLabel));
            content.Append(CreateTextParagraph(preparedByLabel));
            content.Append(CreateTextParagraph(jobNameLabel));
            content.Append(CreateTextParagraph(dateLabel));
            content.Append(CreateTextParagraph(designSectionLabel));

            // The index goes on its own page, placed between two page breaks, right after the
            // cover data.
            content.Append(CreateBreakPage(false));
            content.Append(CreateIndex());
            content.Append(CreateBreakPage(false));

            // This chapter runs only when the option is on and the description is not exactly the
            // empty string.
            if (reportOptions.InsertProjectDescription && reportOptions.ProjectDescription != string.Empty)
            {
                try
                {
                    // The phase label is changed between Set and Reset so that it moves together
                    // with the progress events. If a chapter fails, its label is still set when
                    // the catch block reads it.
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepProjectDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    content.Append(CreateProjectDescription(reportOptions, reportOptions.ProjectDescription, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    // The percentage rises only after a chapter has been appended without error. A
                    // failing chapter jumps to the catch block and leaves the count unchanged.
                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    // On any failure the chapter is replaced by a page-isolated heading built from
                    // the ReportError text, with "%" replaced by the current phase label. Text
                    // that a chapter had already appended before it threw stays in the report.
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            if (reportOptions.InsertSoftwareDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepSoftwareDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    content.Append(CreateSoftwareDescription(reportOptions, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            if (reportOptions.InsertStratigraphyDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepStratigraphiesDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    // numberOfStages is passed by ref here, and the Gantt, stage, dependent-data,
                    // DRED, ZCUT and analysis chapters pass it on in turn.
                    content.Append(CreateStratigraphySoilLayerDescription(designSection, ref numberOfStages, reportOptions, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }
            // AGGIUNGO WALL E DESIGN ASSUMPTION
            if (reportOptions.InsertWallDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepWallsDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    // This is the first chapter that receives numberOfDesignSteps, tempFolder and
                    // pathImageList, so any images it produces come before those of later chapters
                    // in the list.
                    content.Append(CreateWallsDescription(designSection, reportOptions, tempFolder, ref numberOfDesignSteps, ref pathImageList, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            // AGGIUNGO GANTT
            if (reportOptions.InsertGantt)
            {
                // The Gantt heading is appended outside the try block, so it stays in the report
                // even when building the chart fails.
                content.Append(CreateTextWithHeading1("Gantt"));

                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("GanttRepresentation", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    // Stages are split into groups by the running total of their name lengths:
                    // group index = total / 170 (integer division). For names of length 100, 80
                    // and 50 the totals are 100, 180 and 230, which gives groups 0, 1 and 1.
                    var actualNameLength = 0;
                    var numOfSet = 0;
                    var stageTuple = new Tuple<int, Stage>(0, null);
                    var setStagesTuple = new List<Tuple<int, Stage>>();
                    var sectionStagesTuple = new List<Tuple<int, Stage>>();
                    foreach (var stage in designSection.StageList)
                    {
                        actualNameLength += stage.Name.Length;
                        // numOfSet ends up as the group index of the last stage, which is the
                        // highest index. With an empty StageList it stays 0.
                        numOfSet = actualNameLength / 170;
                        stageTuple = new Tuple<int, Stage>(numOfSet, stage);
                        setStagesTuple.Add(stageTuple);
                    }
                    // One chart is emitted per group, from 0 up to and including numOfSet, so an
                    // empty stage list still makes a single call with an empty list. Because the
                    // running total only grows, the group indices never decrease and every stage
                    // lands in exactly one group.
                    for (var k = 0; k <= numOfSet; k++)
                    {
                        foreach (var item in setStagesTuple)
                        {
                            if (item.Item1 == k)
                            {
                                sectionStagesTuple.Add(new Tuple<int, Stage>(item.Item1, item.Item2));
                            }
                        }

                        content.Append(CreateGantStageActive(designSection, sectionStagesTuple, ref numberOfStages));
                        content.Append(CreateTextParagraph(""));
                        content.Append(CreateTextParagraph(""));
                        // The list is reused for the next group, so it must be cleared after each
                        // chart. Otherwise later charts would repeat the stages of earlier groups.
                        sectionStagesTuple.Clear();
                    }

                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            if (reportOptions.InsertStageDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepStagesDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    // This call also receives both counters and the image list by ref, so the
                    // stage numbering it produces builds on the counts left by the earlier
                    // chapters.
                    content.Append(CreateStageDescription(designSection, reportOptions, tempFolder, ref numberOfStages, ref numberOfDesignSteps, ref pathImageList, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            // A single chapter covers both stage-dependent data options, and it runs if either of
            // them is set.
            if (reportOptions.InsertSSDDDescription || reportOptions.InsertMaterialSDDDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepStageDependentDataDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    content.Append(CreateDependentDataInfoDescription(designSection, reportOptions, ref numberOfStages, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            if (reportOptions.InsertStageConfigurationInTable)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepStagesDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    // This heading is numbered from the current lev1 and lev2 without changing
                    // them here. For example, lev1 = 5 and lev2 = 3 gives "5.3. " in front of the
                    // localized title.
                    var headingNumber = string.Empty;
                    if (reportOptions.AutomaticNumberingTitles)
                    {
                        headingNumber = lev1 + "." + lev2 + ". ";
                    }

                    var sectionHeading = ReportWizardRes.ResourceManager.GetString("StagesImagesInTable", LanguageHandler.GetCurrentCulture());
                    content.Append(CreateTextWithHeading2(headingNumber + sectionHeading));

                    // The image table goes directly under the level-2 heading built above, and it
                    // receives the same shared counters and image list.
                    content.Append(InsertImagesStageInTable(designSection, reportOptions, tempFolder, ref numberOfStages, ref numberOfDesignSteps, ref pathImageList, ref lev1, ref lev2, ref lev3, ref lev4));

                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            if (reportOptions.InsertDREDDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepDREDDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    content.Append(CreateDREDInfoDescription(designSection, reportOptions, ref numberOfStages, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            if (reportOptions.InsertZCUTDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepZCUTDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    content.Append(CreateZCUTInfoDescription(designSection, reportOptions, ref numberOfStages, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }
            // AGGIUNGO DESIGN ASSUMPTION

            if (reportOptions.InsertAnalysisDescription)
            {
                //AGGIUNGO proprietà analysis
                //calcolo nominale
                if (reportOptions.InsertNominalAnalysisResults)
                {
                    try
                    {
                        _resetEvent.Set();

                        _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepResultsDescription", LanguageHandler.GetCurrentCulture());

                        _resetEvent.Reset();

                        // The analysis sub-chapters run only under InsertAnalysisDescription, in
                        // the order nominal results, extended assumptions, then synthetic
                        // assumptions.
                        content.Append(CreateContentAnalysisNominal(designSection, tempFolder, ref pathImageList, ref numberOfDesignSteps, ref numberOfStages, reportOptions, ref lev1, ref lev2, ref lev3, ref lev4));
                        content.Append(CreateBreakPage(false));

                        _resetEvent.Set();

                        _currentPercentage++;

                        _resetEvent.Reset();
                    }
                    catch (Exception)
                    {
                        content.Append(
                            CreateBreakPage(false) +
                            CreateTextWithTitleHeading(
                                ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                                ) +
                            CreateBreakPage(false)
                            );
                    }
                }

                //aggiungo criterio design assumption extendeed, spostato prima del sintetico
                if (reportOptions.InsertExtendeedDesignAssumptionsDescription)
                {
                    try
                    {
                        _resetEvent.Set();

                        _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepInsertingDAExtendeed", LanguageHandler.GetCurrentCulture());

                        _resetEvent.Reset();

                        content.Append(CreateContentOtherDesignAssumptionExtendeedDescription(designSection, tempFolder, ref pathImageList, ref numberOfDesignSteps, ref numberOfStages, reportOptions, ref lev1, ref lev2, ref lev3, ref lev4));
                        content.Append(CreateBreakPage(false));

                        _resetEvent.Set();

                        _currentPercentage++;

                        _resetEvent.Reset();
                    }
                    catch (Exception)
                    {
                        content.Append(
                            CreateBreakPage(false) +
                            CreateTextWithTitleHeading(
                                ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                                ) +
                            CreateBreakPage(false)
                            );
                    }
                }

                //aggiungo criterio design assumption sintetico
                if (reportOptions.InsertSinteticDesignAssumptionsDescription)
                {
                    try
                    {
                        _resetEvent.Set();

                        _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepInsertingDASintetic", LanguageHandler.GetCurrentCulture());

                        _resetEvent.Reset();

                        var sintetics = CreateContentOtherDesignAssumptionSinteticDescription(designSection, tempFolder, ref pathImageList, ref numberOfDesignSteps, ref numberOfStages, reportOptions, ref lev1, ref lev2, ref lev3, ref lev4);
                        // The synthetic section adds its page break only when it produced text, so
                        // an empty result adds no blank page.
                        if (sintetics.Length > 0)
                        {
                            content.Append(sintetics);
                            content.Append(CreateBreakPage(false));
                        }

                        _resetEvent.Set();

                        _currentPercentage++;

                        _resetEvent.Reset();
                    }
                    catch (Exception)
                    {
                        content.Append(
                            CreateBreakPage(false) +
                            CreateTextWithTitleHeading(
                                ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                                ) +
                            CreateBreakPage(false)
                            );
                    }
                }
            }

            if (reportOptions.InsertVerificDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepInsertingDADetails", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    var verifichd = CreateContentVerificationOnDesignAssumption(designSection, tempFolder, ref pathImageList, ref numberOfDesignSteps, ref numberOfStages, reportOptions, ref lev1, ref lev2, ref lev3, ref lev4);
                    // The verification section follows the same rule: the page break is appended
                    // only when the builder returned something.
                    if (verifichd.Length > 0)
                    {
                        content.Append(verifichd);
                        content.Append(CreateBreakPage(false));
                    }

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            if (reportOptions.InsertScreenShots)
            {
                try
                {
                    _resetEvent.Set();

                    // This phase label is a fixed literal, while the other chapters take theirs
                    // from the resource file.
                    _phaseLabel = "Adding screeshots";

                    _resetEvent.Reset();

                    content.Append(CreateScreenShotDescription(designSection, reportOptions, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            // Any one of the four file-inclusion flags turns this chapter on. Unlike most other
            // chapters, no page break is appended after it.
            if (reportOptions.InsertDotDFile ||
                reportOptions.InsertOutputFile ||
                reportOptions.InsertCaverReportFile ||
                reportOptions.InsertSteelWorldReportFile)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepIncludingFiles", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    content.Append(CreateAttachmentDescription(designSection, reportOptions, ref lev1, ref lev2, ref lev3, ref lev4));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            // AGGIUNGO VSP
            if (reportOptions.InsertVspDescription)
            {
                try
                {
                    _resetEvent.Set();

                    _phaseLabel = ReportWizardRes.ResourceManager.GetString("ProgressView_StepStagesDescription", LanguageHandler.GetCurrentCulture());

                    _resetEvent.Reset();

                    // The VSP chapter is the last one, and it uses the stages-description phase
                    // label.
                    content.Append(CreateVspDescription(designSection, reportOptions, tempFolder, ref numberOfStages, ref numberOfDesignSteps, ref pathImageList, ref lev1, ref lev2, ref lev3, ref lev4));
                    content.Append(CreateBreakPage(false));

                    _resetEvent.Set();

                    _currentPercentage++;

                    _resetEvent.Reset();
                }
                catch (Exception)
                {
                    content.Append(
                        CreateBreakPage(false) +
                        CreateTextWithTitleHeading(
                            ReportWizardRes.ResourceManager.GetString("ReportError", LanguageHandler.GetCurrentCulture()).Replace("%", _phaseLabel)
                            ) +
                        CreateBreakPage(false)
                        );
                }
            }

            // ToString copies the builder's text into one string, which becomes the full report
            // body.
            return content.ToString();
        }


        /// <summary>
        /// Builds the screenshot chapter from the image service's list, skipping any entry not
        /// flagged for the report. If no screenshot qualifies, it returns an empty string and
        /// leaves the heading counters untouched.
        /// </summary>
        public string CreateScreenShotDescription(DesignSection designSection, ReportOptions reportOptions,
            ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            var chapterNumber = string.Empty;

            var result = new StringBuilder();

            var screenShotList = ServiceLocator.ImageService.GetScreenshotsForReport();

            if (screenShotList.Count > 0)
            {
                var count = 0;

                foreach (var screenshot in screenShotList)
                {
                    // Entries that are excluded neither consume a caption number nor trigger the
                    // heading. The caption numbers therefore run 1, 2, 3 over the included
                    // screenshots only.
                    if (!screenshot.InsertInReport)
                        continue;

                    count++;

                    // The chapter heading is written once, just before the first included
                    // screenshot, so it never appears when every screenshot is excluded.
                    if (count <= 1)
                    {
                        if (reportOptions.AutomaticNumberingTitles)
                        {
                            // With automatic numbering the chapter takes the next level-1 number
                            // and resets lev2 and lev3 to 1. lev4 keeps its value.
                            lev1 = lev1 + 1;
                            lev2 = 1;
                            lev3 = 1;
                            chapterNumber = lev1 + ". ";
                        }
                        result.Append(CreateTextWithHeading1(chapterNumber + ReportWizardRes.ResourceManager.GetString("ScreenShotsHeading",
                                                                 LanguageHandler.GetCurrentCulture())
                                                             )
                                      );
                    }
                    // The image is read back from the temporary image folder using the
                    // screenshot's file name. CreateImage below is given only the bare file name.
                    var source = new Uri(Path.Combine(ImageService.TemporaryBaseFolder,
                            ImageService.TemporaryImageSubFolder, screenshot.FileName)
                        );
#pragma warning disable CA1416
                    // Only the first frame is decoded, to read its size in device-independent
                    // units.
                    var bitmapFrame = BitmapDecoder.Create(source, BitmapCreateOptions.None,
                        BitmapCacheOption.None
                        ).Frames[0];

                    // The size is converted from 96-per-inch units to centimetres: units × 2.54 /
                    // 96. A 1920 × 1080 image becomes 50.8 × 28.575 cm.
                    var hImageWord = bitmapFrame.Width * 2.54 / 96;
                    var vImageWord = bitmapFrame.Height * 2.54 / 96;

#pragma warning restore CA1416

                    // These are the scale factors that would fit the width to 15.3009 cm and the
                    // height to 15.1206 cm. For 50.8 × 28.575 cm they are about 0.301 and 0.529.
                    var propH = 15.300900000000002 / hImageWord;
                    var propV = 15.1206 / vImageWord;
                    // The smaller factor is used so both sides fit and the aspect ratio is kept:
                    // 0.301 gives about 15.30 × 8.61 cm. Small images are enlarged as well. A 96 ×
                    // 96 image (2.54 cm) gets factors of about 6.02 and 5.95, so it is drawn at
                    // about 15.12 cm square.
                    var prop = Math.Min(propH, propV); //prendo il più piccolo per rientrare in 15x15
                    result.Append(CreateImage(screenshot.FileName, prop * hImageWord, prop * vImageWord));


                    var subtitle =
                        ReportWizardRes.ResourceManager.GetString("ScreenShotCaption", LanguageHandler.GetCurrentCulture()) + " " + count;
                    // The title is added after a dash only when it is neither null nor empty.
                    if (screenshot.Title != null && screenshot.Title != string.Empty)
                    {
                        subtitle += " - " + screenshot.Title.Replace("<", MINOR_CHARACTER).Replace(">", MAJOR_CHARACTER);
                    }

                    // With a null Info the "?." yields null, which the concatenation treats as
                    // empty, so the caption ends in "()".
                    subtitle += " (" + screenshot.Info?.Replace("<", MINOR_CHARACTER).Replace(">", MAJOR_CHARACTER) + ")";
                    result.Append(CreateTextParagraph(subtitle));

                    // The detail text becomes its own paragraph under the caption, and only when
                    // it is present.
                    if (screenshot.DetailText != null && screenshot.DetailText != string.Empty)
                    {
                        result.Append(CreateTextParagraph(screenshot.DetailText.Replace("<", MINOR_CHARACTER).Replace(">", MAJOR_CHARACTER)));
                    }
                }
            }

            // The result holds, for each included screenshot, the image, its caption and any
            // detail paragraph, with the chapter heading in front of the first one.
            return result.ToString();
        }
    }
}
