/*
 * Builds one chapter of a report as a single string. The chapter opens with a design-assumption
 * summary holding the A, M and R coefficient tables. When extended descriptions are requested, a
 * results section follows for each active, non-nominal design assumption. Each section walks the
 * stages for displacement, beam and combined-wall tables, then adds either per-stage graphs or
 * grouped preview images, then support tables per wall, slab tables and, for ultimate limit
 * states, thrust tables. Table and image counters and the image path list are worked on as local
 * copies and written back to the ref arguments only at the end, while lev1 to lev3 are changed in
 * place. Progress is reported through the shared _resetEvent and _currentPercentage fields as each
 * block is attempted.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using ParatieAnalysis;
using ParatieAnalysis.Result;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using SeepageAnalysis;
using Microsoft.Win32.SafeHandles;
using ClosedXML.Excel;
using CommunityToolkit.Mvvm.Messaging;
using System.Windows.Ink;
using System.Linq;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// ReportService.
    /// </summary>
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns the chapter text, built from the fragments returned by the Create* helpers in
        /// the order they are appended. lev1 is raised by one on entry, and lev2 and lev3 restart
        /// at 1, even when the section has no stages and an empty string comes back. For example,
        /// lev1 = 3 on entry gives chapter headings numbered "4. ", and the caller sees lev1 = 4
        /// afterwards. In that empty case countImage, countTable and imagePathList come back with
        /// their entry values, because only copies of them are touched.
        /// </summary>
        public string CreateContentOtherDesignAssumptionExtendeedDescription(DesignSection designSection, string tempFolder, ref List<string> imagePathList,
            ref int countImage, ref int countTable, ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string title = string.Empty;

            // Image files are named from this prefix, the current countImg and the extension, so
            // the counter alone decides each file name. For example, countImage = 7 on entry makes
            // the first displacement graph written in this method img_8.png.
            string imageBaseName = "img_";
            string imgEstension = ".png";
            // These are local working copies of the ref counters. If anything throws before the
            // final lines, the caller's countImage and countTable keep their entry values, because
            // they are assigned only once, just before the return.
            int countImg = countImage;
            // New image paths go into this copy. The caller's list object is never added to here.
            // At the end the caller receives a fresh list holding its original paths followed by
            // the ones added during this call.
            List<string> imagePathLocalList = new List<string>(imagePathList);
            int countTab = countTable;
            // contentText collects every fragment in output order. heading holds the numbering
            // prefix and stays empty whenever AutomaticNumberingTitles is off, so titles are then
            // written with no number.
            StringBuilder contentText = new StringBuilder();
            string heading = string.Empty;
            lev1 = lev1 + 1;
            lev2 = 1;
            lev3 = 1;



            // Everything, including the summary tables, depends on StageList being non-null; a
            // null list yields an empty chapter. A non-null but empty list still produces the
            // summary and the design headings, but the per-stage loops then add nothing.
            if (designSection.StageList is not null)
            {
                if (reportOptions.AutomaticNumberingTitles)
                {
                    // The first-level heading uses lev1 alone. For example, lev1 = 4 gives the
                    // prefix "4. ".
                    heading = lev1.ToString() + @". ";
                }

                // ResourceManager.GetString looks up the localized text for the culture
                // LanguageHandler reports. When a key is missing it returns null, and string
                // concatenation treats that as empty, so only the number prefix would remain.
                contentText.Append(CreateTextWithHeading1(heading + ReportWizardRes.ResourceManager.GetString("DesignAssumptionSummary", LanguageHandler.GetCurrentCulture())));
                contentText.Append(CreateTextParagraph(""));
                contentText.Append(CreateTextParagraph(ReportWizardRes.ResourceManager.GetString("Coefficient", LanguageHandler.GetCurrentCulture()) + " A"));

                // Each of the three coefficient tables follows a localized "Coefficient" label
                // with its letter appended. Each table call advances countTab through its ref
                // argument, so table numbers run on without gaps through the rest of the chapter.
                contentText.Append(CreateDesignAssumptionATab(designSection, ref countTab));
                contentText.Append(CreateTextParagraph(" "));
                contentText.Append(CreateTextParagraph(ReportWizardRes.ResourceManager.GetString("Coefficient", LanguageHandler.GetCurrentCulture()) + " M"));
                contentText.Append(CreateDesignAssumptionMTab(designSection, ref countTab));
                contentText.Append(CreateTextParagraph(" "));
                contentText.Append(CreateTextParagraph(ReportWizardRes.ResourceManager.GetString("Coefficient", LanguageHandler.GetCurrentCulture()) + " R"));
                contentText.Append(CreateDesignAssumptionRTab(designSection, ref countTab));
                // The summary always ends with a page break, whether or not any extended design
                // description follows.
                contentText.Append(CreateBreakPage());
                // Without this option the chapter is only the summary: heading, three coefficient
                // tables and the break above.
                if (reportOptions.InsertExtendeedDesignAssumptionsDescription)
                {
                    // lev2 starts at 0 so that the first numbered design heading gets 1. With
                    // automatic numbering off, lev2 stays 0 and lev3 is not reset for each design.
                    lev2 = 0;
                    // Counts the designs written so far. It serves only to put a page break before
                    // every design after the first: three qualifying designs give two breaks here,
                    // and the first design needs none because the summary already ended with one.
                    int multipleDA = 0;
                    foreach (DesignAssumption design in designSection.DesignAssumptionList)
                    {
                        // Only design assumptions that are both active and not nominal get a
                        // results section; all others are skipped without advancing any counter.
                        if (design.IsActive && !design.IsNominal)
                        {
                            heading = string.Empty;
                            if (reportOptions.AutomaticNumberingTitles)
                            {
                                lev2 = lev2 + 1;
                                lev3 = 1;
                                // For example, with lev1 = 4 the second qualifying design gets the
                                // prefix "4.2. ", and its level-3 headings start again at lev3 =
                                // 1.
                                heading = lev1.ToString() + @"." + lev2.ToString() + @". ";
                            }
                            if (multipleDA > 0)
                            {
                                contentText.Append(CreateBreakPage());
                            }

                            multipleDA++;
                            // title is reused for each heading below; every assignment replaces it
                            // in full.
                            title = ReportWizardRes.ResourceManager.GetString("Results", LanguageHandler.GetCurrentCulture()) + @" " + design.Name;
                            contentText.Append(CreateTextWithHeading2(heading + title));


                            // Each progress step signals _resetEvent, raises _currentPercentage by
                            // one and resets the event. The same three lines come before every
                            // table or graph below, so the number of steps depends on how many
                            // blocks are attempted, including ones that turn out empty.
                            _resetEvent.Set();
                            _currentPercentage++;
                            _resetEvent.Reset();

                            #region ------------ Walls Displacement tab and Graph

                            // Both lists are fetched once per design, and only their Count is used
                            // below, as gates. Beam tables and beam or slab graphs need at least
                            // one wall element; combined-wall tables and graphs need at least one
                            // combined wall element.
                            List<WallElement> wallElementList = ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(designSection);
                            List<CombinedWallElement> combinedWallElementList = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(designSection);

                            // Each flag is cleared before its wall's support block and raised once
                            // a support table has been appended for that wall; tabWallDone covers
                            // the left wall and tabStructuralDone the right.
                            bool tabWallDone;
                            bool tabStructuralDone;

                            // For every stage, in StageList order, up to three kinds of table are
                            // written per enabled wall: displacement, beam results and
                            // combined-wall results.
                            foreach (Stage stage in designSection.StageList)
                            {
                                List<Wall> wallList;


                                #region Displacement

                                // Displacement tables are written only when the limit state is
                                // SERVICE or SERVICE_FREQUENT. Designs with any other limit state
                                // go straight to the force tables below.
                                if (design.LimitState == LimitStateEnum.SERVICE || design.LimitState == LimitStateEnum.SERVICE || design.LimitState == LimitStateEnum.SERVICE_FREQUENT)
                                {
                                    if (reportOptions.InsertTableResult)
                                    {
                                        // Walls are fetched per stage. A null list skips
                                        // displacement tables for that stage only.
                                        List<Wall> wallListDisp = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
                                        if (wallListDisp is not null)
                                        {
                                            foreach (Wall wall in wallListDisp)
                                            {
                                                if (wall.IsEnabled)
                                                {
                                                    // The valid-results check is repeated for each wall
                                                    // with the same arguments, so its answer is the same
                                                    // for every wall of the design.
                                                    if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                                                    {
                                                        heading = string.Empty;
                                                        if (reportOptions.AutomaticNumberingTitles)
                                                        {
                                                            // The number is used, then lev3 is raised. For
                                                            // example, "4.2.1. " is written and the next level-3
                                                            // heading gets 4.2.2.
                                                            heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                                            lev3 = lev3 + 1;
                                                        }


                                                        // The displacement title names the wall by
                                                        // WallPlacement, while the beam and combined-wall
                                                        // titles below use wall.Name.
                                                        title = ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Displacement", LanguageHandler.GetCurrentCulture()) + " " + design.Name + " - " + wall.WallPlacement + " " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + @": " + stage.Name;
                                                        // The heading is appended before the table is built,
                                                        // so it appears, and lev3 advances, even when
                                                        // CreateDisplacementTab returns an empty string. The
                                                        // beam and combined-wall blocks below check for
                                                        // emptiness first.
                                                        contentText.Append(CreateTextWithHeading3(heading + title));

                                                        _resetEvent.Set();
                                                        _currentPercentage++;
                                                        _resetEvent.Reset();
                                                        contentText.Append(CreateDisplacementTab(stage, design, wall, ref countTab));

                                                        contentText.Append(CreateBreakPage());
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                #endregion Displacement

                                // The wall list is fetched again for the force tables. This
                                // happens for every limit state, unlike the displacement block
                                // above.
                                wallList = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
                                if (wallList is not null)
                                {

                                    #region Moment, Shear, Axial Walls

                                    // Beam tables are considered only when the section has at
                                    // least one wall element.
                                    if (wallElementList.Count > 0)
                                    {
                                        foreach (Wall wall in wallList)
                                        {
                                            if (wall.IsEnabled)
                                            {
                                                if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                                                {
                                                    // Any one of the moment, shear or axial options
                                                    // enables the beam table. One table is produced per
                                                    // wall and stage whichever of the three is set.
                                                    if (reportOptions.InsertMomentDescription ||
                                                        reportOptions.InsertShearDescription ||
                                                        reportOptions.InsertAxialDescription)
                                                    {
                                                        if (reportOptions.InsertTableResult)
                                                        {
                                                            // The progress step is taken before the table is
                                                            // built, so it counts even when the table comes back
                                                            // empty.
                                                            _resetEvent.Set();
                                                            _currentPercentage++;
                                                            _resetEvent.Reset();
                                                            // The table is built first, and the heading is
                                                            // written only when the result is non-empty. lev3
                                                            // therefore advances only for tables that actually
                                                            // appear.
                                                            string htmlAux = CreateBeamTab(stage, design, wall, ref countTab);
                                                            if (htmlAux != string.Empty)
                                                            {
                                                                heading = string.Empty;
                                                                if (reportOptions.AutomaticNumberingTitles)
                                                                {
                                                                    heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                                                    lev3 = lev3 + 1;
                                                                }
                                                                // The beam title uses wall.Name and the localized
                                                                // BeamResults label, followed by the stage name.
                                                                title = ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("BeamResults", LanguageHandler.GetCurrentCulture()) + " " + design.Name + @" - " + wall.Name + @" - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + @": " + stage.Name;
                                                                contentText.Append(CreateTextWithHeading3(heading + title));
                                                                contentText.Append(htmlAux);
                                                                contentText.Append(CreateBreakPage());
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Combined-wall tables depend only on InsertTableResult and on
                                    // the presence of combined wall elements, not on the moment,
                                    // shear or axial options.
                                    if (combinedWallElementList.Count > 0)
                                    {
                                        foreach (Wall wall in wallList)
                                        {
                                            if (wall.IsEnabled)
                                            {
                                                if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                                                {
                                                    if (reportOptions.InsertTableResult)
                                                    {
                                                        _resetEvent.Set();
                                                        _currentPercentage++;
                                                        _resetEvent.Reset();
                                                        // Same pattern as the beam table: build first, then
                                                        // add heading, table and page break only when the
                                                        // result is non-empty.
                                                        string htmlAux = CreateCombinedWallTab(stage, design, wall, ref countTab);
                                                        if (htmlAux != string.Empty)
                                                        {
                                                            heading = string.Empty;
                                                            if (reportOptions.AutomaticNumberingTitles)
                                                            {
                                                                heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                                                lev3 = lev3 + 1;
                                                            }
                                                            title = ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("CWallResults", LanguageHandler.GetCurrentCulture()) + " " + design.Name + @" - " + wall.Name + @" - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + @": " + stage.Name;
                                                            contentText.Append(CreateTextWithHeading3(heading + title));
                                                            contentText.Append(htmlAux);
                                                            contentText.Append(CreateBreakPage());
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    #endregion Moment Shear Axial Walls
                                }
                            }
                            // Graphs use one of two layouts. The first writes a graph per stage,
                            // each with its own heading. The second writes one heading over
                            // grouped preview images.
                            if (reportOptions.InsertGraphResult)
                            {
                                #region ------------ Wall Graphic


                                // When InsertImagePreviewDescription is false, each graph gets a
                                // level-3 heading and a page break. The else branch below handles
                                // the preview layout.
                                if (reportOptions.InsertImagePreviewDescription == false)
                                {
                                    // Without valid analysis results the whole per-stage graph
                                    // block is skipped. The preview branch makes no such check
                                    // itself before calling its helpers.
                                    if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                                    {
                                        // DISPLACEMENT is always graphed. ZDISPLACEMENT is added
                                        // only when the analysis has the Z degree of freedom
                                        // active.
                                        List<ResultType> resultTypeList = new List<ResultType>();

                                        resultTypeList.Add(ResultType.DISPLACEMENT);
                                        if (designSection.AnalysisProperty.ZDofActive)
                                        {
                                            resultTypeList.Add(ResultType.ZDISPLACEMENT);
                                        }

                                        // The stage is the outer loop and the result type the
                                        // inner one. With two stages and Z active, the order is S1
                                        // displacement, S1 Z displacement, S2 displacement, S2 Z
                                        // displacement.
                                        foreach (Stage stage in designSection.StageList)
                                        {

                                            #region Displacement
                                            if (reportOptions.InsertDisplacementDescription)
                                            {

                                                foreach (ResultType resultType in resultTypeList)
                                                {
                                                    // Displacement graphs also require InsertStage.
                                                    // Without it the loop runs but appends nothing and
                                                    // does not touch the counters.
                                                    if (reportOptions.InsertStage)
                                                    {
                                                        heading = string.Empty;
                                                        if (reportOptions.AutomaticNumberingTitles)
                                                        {
                                                            heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                                            lev3 = lev3 + 1;
                                                        }

                                                        title = ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Displacement", LanguageHandler.GetCurrentCulture()) + " " + design.Name + @" - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + @": " + stage.Name;
                                                        // The heading is written before the graph is
                                                        // attempted, so it stays in the output, with lev3
                                                        // advanced, even when the graph turns out empty.
                                                        contentText.Append(CreateTextWithHeading3(heading + title));

                                                        _resetEvent.Set();
                                                        _currentPercentage++;
                                                        _resetEvent.Reset();

                                                        // The counter is raised before the call so the file
                                                        // name can be built from it. For example, countImg =
                                                        // 7 becomes 8 and the graph is asked to write
                                                        // img_8.png into tempFolder.
                                                        countImg++;

                                                        // The graph is requested with no specific wall.
                                                        // Table numbering also advances through countTab.
                                                        string htmlAux = CreateDisplacementGraph(resultType, stage: stage, designAssumption: design, wall: null,
                                                                                                    imageFileName: imageBaseName + countImg.ToString() + imgEstension, tempFolder, reportOptions, ref countTab);
                                                        if (htmlAux != string.Empty)
                                                        {
                                                            contentText.Append(htmlAux);
                                                            // The path is recorded only when the graph produced
                                                            // output. Path.Combine joins tempFolder and the file
                                                            // name, for example tempFolder\img_8.png.
                                                            imagePathLocalList.Add(Path.Combine(tempFolder, imageBaseName + countImg.ToString() + imgEstension));
                                                            contentText.Append(CreateBreakPage());
                                                        }
                                                        else
                                                        {
                                                            // On an empty result the counter rolls back, so the
                                                            // next image reuses the same number. For example, 8
                                                            // goes back to 7, and the next attempt writes
                                                            // img_8.png again.
                                                            countImg = countImg - 1;
                                                        }
                                                    }
                                                }
                                            }
                                            #endregion Displacement
                                        }
                                        // The list is cleared and reused for the beam and slab
                                        // result types, since the displacement types are done.
                                        resultTypeList.Clear();
                                        // Beam and slab graphs are considered only when the
                                        // section has wall elements, mirroring the gate on the
                                        // beam tables.
                                        if (wallElementList.Count > 0)
                                        {
                                            if (reportOptions.InsertMomentDescription)
                                            {
                                                resultTypeList.Add(ResultType.BEAM_MOMENT);
                                            }
                                            if (reportOptions.InsertShearDescription)
                                            {
                                                resultTypeList.Add(ResultType.BEAM_SHEAR);
                                            }
                                            // Axial graphs need both the Z degree of freedom and
                                            // InsertAxialDescription. With Z inactive the axial
                                            // option has no effect here.
                                            if (designSection.AnalysisProperty.ZDofActive)
                                            {
                                                if (reportOptions.InsertAxialDescription)
                                                {
                                                    resultTypeList.Add(ResultType.BEAM_AXIAL);
                                                }
                                            }
                                            // Hoop-force graphs appear only for axisymmetric
                                            // sections with the hoop-force option set.
                                            if (designSection.Axisymm == true)
                                            {
                                                if (reportOptions.InsertHoopForceDescription)
                                                {
                                                    resultTypeList.Add(ResultType.BEAM_HOOP_FORCE);
                                                }
                                            }
                                            // Slab graphs depend on whether the whole project has
                                            // any slab, counted through SlabService, not on this
                                            // section's elements. They reuse the moment and shear
                                            // options.
                                            if (ServiceLocator.SlabService.GetAllSlabsInProject().Count > 0)
                                            {
                                                if (reportOptions.InsertMomentDescription)
                                                {
                                                    resultTypeList.Add(ResultType.SLAB_MOMENT);
                                                }
                                                if (reportOptions.InsertShearDescription)
                                                {
                                                    resultTypeList.Add(ResultType.SLAB_SHEAR);
                                                }
                                            }

                                            // The result type is the outer loop and the stage the
                                            // inner one, so output is grouped by type: all stages
                                            // of BEAM_MOMENT, then all stages of BEAM_SHEAR, and
                                            // so on. This is the reverse of the displacement
                                            // ordering.
                                            foreach (ResultType resultType in resultTypeList)
                                            {
                                                // InsertDescription acts as a second filter per
                                                // result type on top of the options used to build
                                                // the list.
                                                if (reportOptions.InsertDescription(resultType))
                                                {
                                                    foreach (Stage stage in designSection.StageList)
                                                    {
                                                        heading = string.Empty;
                                                        if (reportOptions.AutomaticNumberingTitles)
                                                        {
                                                            heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                                            lev3 = lev3 + 1;
                                                        }

                                                        // GetResultTypeLabel supplies the resource key for
                                                        // the result name. The " - Stage: " part here is a
                                                        // fixed literal, not a resource lookup as in the
                                                        // table titles.
                                                        title = ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Results", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture()) + " " + design.Name + @" - Stage: " + stage.Name;
                                                        contentText.Append(CreateTextWithHeading3(heading + title));

                                                        _resetEvent.Set();
                                                        _currentPercentage++;
                                                        _resetEvent.Reset();

                                                        // CreateWallGraph receives countImg and the local
                                                        // path list by ref, so it chooses file names and
                                                        // records paths itself. This differs from the
                                                        // displacement branch, which does both here.
                                                        string htmlAux = CreateWallGraph(resultType, stage: stage, designAssumption: design, wall: null, imageBaseName, imgEstension, tempFolder, reportOptions,
                                                                                            ref countTab, ref countImg, ref imagePathLocalList);
                                                        if (htmlAux != string.Empty)
                                                        {
                                                            contentText.Append(htmlAux);
                                                            contentText.Append(CreateBreakPage());
                                                        }
                                                        else
                                                        {
                                                            // On an empty result, countImg is lowered by one
                                                            // after the call, in addition to whatever
                                                            // CreateWallGraph did to it.
                                                            countImg = countImg - 1;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // Combined-wall graphs always use the same six result
                                        // types. They are not filtered by the report options or by
                                        // InsertDescription.
                                        if (combinedWallElementList.Count > 0)
                                        {
                                            resultTypeList.Clear();
                                            resultTypeList.Add(ResultType.CWALL_MOMENT);
                                            resultTypeList.Add(ResultType.ONE_LEG_SHEAR);
                                            resultTypeList.Add(ResultType.AXIAL_LEFT_LEG);
                                            resultTypeList.Add(ResultType.ONE_LEG_MOMENT);
                                            resultTypeList.Add(ResultType.JOINT_UNIT_SHEAR_FORCE);
                                            resultTypeList.Add(ResultType.AXIAL_RIGHT_LEG);

                                            foreach (ResultType resultType in resultTypeList)
                                            {
                                                foreach (Stage stage in designSection.StageList)
                                                {
                                                    // A progress step is taken for each type and stage
                                                    // pair before the graph is built, so empty graphs
                                                    // count too.
                                                    _resetEvent.Set();
                                                    _currentPercentage++;
                                                    _resetEvent.Reset();
                                                    // The graph is built before the heading here, so the
                                                    // heading is written, and lev3 advanced, only for
                                                    // non-empty graphs.
                                                    string htmlAux = CreateWallGraph(resultType, stage: stage, designAssumption: design, wall: null, imageBaseName, imgEstension, tempFolder, reportOptions,
                                                                                            ref countTab, ref countImg, ref imagePathLocalList);
                                                    if (htmlAux != string.Empty)
                                                    {
                                                        heading = string.Empty;
                                                        if (reportOptions.AutomaticNumberingTitles)
                                                        {
                                                            heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                                            lev3 = lev3 + 1;
                                                        }

                                                        title = ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Results", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture()) + " " + design.Name + @" - Stage: " + stage.Name;
                                                        contentText.Append(CreateTextWithHeading3(heading + title));

                                                        contentText.Append(htmlAux);
                                                        contentText.Append(CreateBreakPage());
                                                    }
                                                    else
                                                    {
                                                        // Same rollback as in the beam graph loop above.
                                                        countImg = countImg - 1;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    #region Graph Preview


                                    // The preview layout writes one numbered level-3 heading for
                                    // all previews of this design.
                                    heading = string.Empty;
                                    if (reportOptions.AutomaticNumberingTitles)
                                    {
                                        heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                        lev3 = lev3 + 1;
                                    }


                                    contentText.Append(CreateTextWithHeading3(heading + ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("GraphResults", LanguageHandler.GetCurrentCulture())));
                                    if (reportOptions.InsertDisplacementDescription)
                                    {
                                        // CreatePreviewImages receives the whole designSection
                                        // rather than a single stage, with an empty string for the
                                        // name argument. Like CreateWallGraph, it updates countImg
                                        // and the path list itself through ref.
                                        string htmlAux = CreatePreviewImages(ResultType.DISPLACEMENT, designSection, design, wall: null, string.Empty, tempFolder, reportOptions, ref countTab, ref imagePathLocalList, ref countImg);
                                        if (htmlAux != string.Empty)
                                        {
                                            contentText.Append(htmlAux);
                                            // The preview branch appends no page breaks. Instead
                                            // it clears the shared pageBreak field each time it
                                            // adds content.
                                            pageBreak = false;
                                        }
                                    }
                                    // The result-type list is built with the same rules as in the
                                    // per-stage branch: beam moment and shear, axial only with Z
                                    // active, hoop force only when axisymmetric, and slab types
                                    // when the project has slabs.
                                    List<ResultType> resultTypeList = new List<ResultType>();
                                    if (wallElementList.Count > 0)
                                    {
                                        if (reportOptions.InsertMomentDescription)
                                        {
                                            resultTypeList.Add(ResultType.BEAM_MOMENT);
                                        }
                                        if (reportOptions.InsertShearDescription)
                                        {
                                            resultTypeList.Add(ResultType.BEAM_SHEAR);
                                        }
                                        if (designSection.AnalysisProperty.ZDofActive)
                                        {
                                            if (reportOptions.InsertAxialDescription)
                                            {
                                                resultTypeList.Add(ResultType.BEAM_AXIAL);
                                            }
                                        }
                                        if (designSection.Axisymm == true)
                                        {
                                            if (reportOptions.InsertHoopForceDescription)
                                            {
                                                resultTypeList.Add(ResultType.BEAM_HOOP_FORCE);
                                            }
                                        }
                                        if (ServiceLocator.SlabService.GetAllSlabsInProject().Count > 0)
                                        {
                                            if (reportOptions.InsertMomentDescription)
                                            {
                                                resultTypeList.Add(ResultType.SLAB_MOMENT);
                                            }
                                            if (reportOptions.InsertShearDescription)
                                            {
                                                resultTypeList.Add(ResultType.SLAB_SHEAR);
                                            }
                                        }
                                        foreach (ResultType resultType in resultTypeList)
                                        {
                                            // The same InsertDescription filter is applied before
                                            // each preview is requested.
                                            if (reportOptions.InsertDescription(resultType))
                                            {
                                                string htmlAux = CreatePreviewImages(resultType, designSection, design, wall: null, string.Empty, tempFolder, reportOptions, ref countTab, ref imagePathLocalList, ref countImg);
                                                if (htmlAux != string.Empty)
                                                {
                                                    contentText.Append(htmlAux);
                                                    pageBreak = false;
                                                }
                                            }
                                        }
                                    }
                                    // Combined-wall previews use the same fixed six result types,
                                    // with no option filter.
                                    if (combinedWallElementList.Count > 0)
                                    {
                                        resultTypeList.Clear();
                                        resultTypeList.Add(ResultType.CWALL_MOMENT);
                                        resultTypeList.Add(ResultType.ONE_LEG_SHEAR);
                                        resultTypeList.Add(ResultType.AXIAL_LEFT_LEG);
                                        resultTypeList.Add(ResultType.ONE_LEG_MOMENT);
                                        resultTypeList.Add(ResultType.JOINT_UNIT_SHEAR_FORCE);
                                        resultTypeList.Add(ResultType.AXIAL_RIGHT_LEG);

                                        foreach (ResultType resultType in resultTypeList)
                                        {
                                            string htmlAux = CreatePreviewImages(resultType, designSection, design, wall: null, string.Empty, tempFolder, reportOptions, ref countTab, ref imagePathLocalList, ref countImg);
                                            if (htmlAux != string.Empty)
                                            {
                                                contentText.Append(htmlAux);
                                                pageBreak = false;
                                            }
                                        }
                                    }
                                    #endregion Graph Preview
                                }
                                #endregion ------------ Wall Graphic
                            }
                            // The structural-elements heading is written whenever either option is
                            // set, before any wall or element is checked. It can therefore stand
                            // with no support tables under it.
                            if (reportOptions.InsertWireDescription || reportOptions.InsertOtherResultDescription)
                            {
                                heading = string.Empty;
                                if (reportOptions.AutomaticNumberingTitles)
                                {
                                    heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                    lev3 = lev3 + 1;
                                }
                                title = ReportWizardRes.ResourceManager.GetString("Results", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) +
                                " - " + design.Name;
                                contentText.Append(CreateTextWithHeading3(heading + title));
                            }

                            #endregion Walls Displacement tab and Graph

                            #region ------------ LEFT WALL


                            // Struttura Grafico a cavetto
                            tabWallDone = false;
                            // The left-wall block needs a non-null, enabled left wall and valid
                            // results. The right-wall block below follows the same steps for
                            // WallRight.
                            if (designSection.WallLeft is not null && designSection.WallLeft.IsEnabled)
                            {
                                if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                                {
                                    // Each tieback attached to this wall gets its own table and
                                    // its own page break, in StructuralElementList order.
                                    if (reportOptions.InsertWireDescription)
                                    {
                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();

                                        // Collection TieBack.
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            // Supports are matched to the wall by Id rather than
                                            // by reference. Tiebacks are the only kind checked for
                                            // a null wall. For the other kinds a null Wall throws
                                            // on reading its Id, once the type test has passed.
                                            if (structural is TieBack tieBack && tieBack.Wall is not null && tieBack.Wall.Id == designSection.WallLeft.Id)
                                            {
                                                if (!tabWallDone)
                                                {
                                                    tabWallDone = true;
                                                }
                                                // Tieback tables are appended, together with a page
                                                // break, without checking whether the table is
                                                // empty. This differs from the other support kinds
                                                // below.
                                                contentText.Append(CreateWireTab(designSection, design, tieBack, ref countTab));
                                                contentText.Append(CreateBreakPage());
                                            }
                                        }

                                    }

                                    // The remaining support kinds are handled in separate passes
                                    // over StructuralElementList. Output is therefore ordered by
                                    // kind (fixed, raker, strut, spring, annular ring) and then by
                                    // list order.
                                    if (reportOptions.InsertOtherResultDescription)
                                    {
                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();
                                        string htmlAux = string.Empty;


                                        // htmlAuxDone becomes true once any table of the current
                                        // kind is non-empty. The kind's tables then go out
                                        // together, followed by a single page break. For example,
                                        // three fixed supports with one empty table give two
                                        // tables and one break.
                                        bool htmlAuxDone = false;
                                        // Collection Fixed.
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is FixedSupport fixedSupport && fixedSupport.Wall.Id == designSection.WallLeft.Id)
                                            {
                                                // Fixed supports are rendered through CreateWireTab
                                                // with a FixedSupport argument, the same method name
                                                // used for tiebacks.
                                                string elementTable = CreateWireTab(designSection, design, fixedSupport, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabWallDone)
                                            {
                                                tabWallDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                        // Collection Raker.
                                        htmlAux = string.Empty;
                                        // Both the buffer and the flag are reset before each kind,
                                        // so a kind with no non-empty tables adds nothing, not
                                        // even a page break.
                                        htmlAuxDone = false;
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is Raker raker && raker.Wall.Id == designSection.WallLeft.Id)
                                            {
                                                // Rakers are rendered by CreateELPLTab; tables of
                                                // every kind advance the shared countTab.
                                                string elementTable = CreateELPLTab(designSection, design, raker, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabWallDone)
                                            {
                                                tabWallDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                        // Collection Strut.
                                        htmlAux = string.Empty;
                                        htmlAuxDone = false;
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is Strut strut && strut.Wall.Id == designSection.WallLeft.Id)
                                            {
                                                // Struts are rendered by CreateTrussTab.
                                                string elementTable = CreateTrussTab(designSection, design, strut, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabWallDone)
                                            {
                                                tabWallDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                        // Collection Spring.
                                        htmlAux = string.Empty;
                                        htmlAuxDone = false;
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is Spring spring && spring.Wall.Id == designSection.WallLeft.Id)
                                            {
                                                // Springs are rendered by CreateCelaTab.
                                                string elementTable = CreateCelaTab(designSection, design, spring, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabWallDone)
                                            {
                                                tabWallDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }

                                        // Collection AnnularRing.
                                        htmlAux = string.Empty;
                                        htmlAuxDone = false;
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is AnnularRing annularRing && annularRing.Wall.Id == designSection.WallLeft.Id)
                                            {
                                                // Annular rings are rendered by
                                                // CreateAnnularRingTab.
                                                string elementTable = CreateAnnularRingTab(designSection, design, annularRing, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabWallDone)
                                            {
                                                tabWallDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                    }
                                }
                            }


                            #endregion ------------ LEFT WALL

                            #region ------------ RIGHT WALL


                            // Struttura Grafico a cavetto
                            tabStructuralDone = false;
                            // Supports are matched by WallRight.Id here. A support appears under
                            // whichever wall its own Wall.Id matches.
                            if (designSection.WallRight is not null && designSection.WallRight.IsEnabled)
                            {
                                if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                                {
                                    if (reportOptions.InsertWireDescription)
                                    {
                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();

                                        // Collection TieBack.
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is TieBack tieBack && tieBack.Wall is not null && tieBack.Wall.Id == designSection.WallRight.Id)
                                            {
                                                if (!tabStructuralDone)
                                                {
                                                    tabStructuralDone = true;
                                                }
                                                // structural as TieBack is the same object as
                                                // tieBack, already type-checked. The cast cannot
                                                // yield null here.
                                                contentText.Append(CreateWireTab(designSection, design, structural as TieBack, ref countTab));
                                                contentText.Append(CreateBreakPage());
                                            }
                                        }

                                    }

                                    // The kinds, their order and the single break after each
                                    // non-empty kind are the same as for the left wall.
                                    if (reportOptions.InsertOtherResultDescription)
                                    {
                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();
                                        string htmlAux = string.Empty;


                                        bool htmlAuxDone = false;
                                        // Collection Fixed.
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is FixedSupport fixedSupport && fixedSupport.Wall.Id == designSection.WallRight.Id)
                                            {
                                                string elementTable = CreateWireTab(designSection, design, fixedSupport, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabStructuralDone)
                                            {
                                                tabStructuralDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                        // Collection Raker.
                                        htmlAux = string.Empty;
                                        htmlAuxDone = false;
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is Raker raker && raker.Wall.Id == designSection.WallRight.Id)
                                            {
                                                string elementTable = CreateELPLTab(designSection, design, raker, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabStructuralDone)
                                            {
                                                tabStructuralDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                        // Collection Strut.
                                        htmlAux = string.Empty;
                                        htmlAuxDone = false;
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is Strut strut && strut.Wall.Id == designSection.WallRight.Id)
                                            {
                                                string elementTable = CreateTrussTab(designSection, design, strut, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabStructuralDone)
                                            {
                                                tabStructuralDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                        // Collection Spring.
                                        htmlAux = string.Empty;
                                        htmlAuxDone = false;
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is Spring spring && spring.Wall.Id == designSection.WallRight.Id)
                                            {
                                                string elementTable = CreateCelaTab(designSection, design, spring, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabStructuralDone)
                                            {
                                                tabStructuralDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }

                                        // Collection AnnularRing.
                                        htmlAux = string.Empty;
                                        htmlAuxDone = false;
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            if (structural is AnnularRing annularRing && annularRing.Wall.Id == designSection.WallRight.Id)
                                            {
                                                string elementTable = CreateAnnularRingTab(designSection, design, annularRing, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            if (!tabStructuralDone)
                                            {
                                                tabStructuralDone = true;
                                            }
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                    }
                                }
                            }


                            #endregion ------------ RIGHT WALL


                            // Slab tables are written only when both walls are present and
                            // enabled, and only with the other-results option and valid results.
                            if (designSection.WallLeft is not null && designSection.WallLeft.IsEnabled &&
                                designSection.WallRight is not null && designSection.WallRight.IsEnabled)
                            {
                                if (reportOptions.InsertOtherResultDescription)
                                {
                                    if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                                    {


                                        string htmlAux = string.Empty;
                                        bool htmlAuxDone = false;
                                        // Collection Slab.
                                        foreach (BaseStructuralElement structural in designSection.StructuralElementList)
                                        {
                                            // Every slab in the section is reported, with no wall
                                            // matching. The element is passed to CreateSlabTab
                                            // through its BaseStructuralElement reference. As with
                                            // the supports, the tables are gathered and followed
                                            // by a single page break.
                                            if (structural is Slab plate)
                                            {
                                                string elementTable = CreateSlabTab(designSection, design, structural, ref countTab);
                                                if (elementTable != string.Empty)
                                                {
                                                    htmlAuxDone = true;
                                                    htmlAux += elementTable;
                                                }
                                            }
                                        }
                                        if (htmlAuxDone == true)
                                        {
                                            contentText.Append(htmlAux);
                                            contentText.Append(CreateBreakPage());
                                        }
                                    }
                                }
                            }
                            // Thrust tables are produced only for the ULTIMATE limit state.
                            if (design.LimitState == LimitStateEnum.ULTIMATE)
                            {
                                // AddedNewArg mirrors InsertThrustDescription. AddedNewArg2
                                // records whether the thrust summary heading has already been
                                // written, so each design gets at most one such heading.
                                bool AddedNewArg = false;
                                bool AddedNewArg2 = false;

                                // Thrustsummary walls if present
                                if (reportOptions.InsertThrustDescription)
                                {
                                    AddedNewArg = true;
                                }

                                // The left wall needs to be present and enabled and to have valid
                                // results in a single condition; the thrust option is checked just
                                // inside.
                                if (designSection.WallLeft is not null && designSection.WallLeft.IsEnabled &&
                                        ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false))
                                {
                                    if (reportOptions.InsertThrustDescription)
                                    {
                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();
                                        //  Summary thrust.
                                        if (AddedNewArg == true)
                                        {
                                            heading = string.Empty;
                                            if (reportOptions.AutomaticNumberingTitles)
                                            {
                                                // This opens a new second-level number for the
                                                // thrust summary. For example, inside design 4.2
                                                // with lev3 = 5, the heading becomes "4.3.1. " and
                                                // lev3 moves to 2. The summary is numbered as a
                                                // sibling of the design heading even though it is
                                                // written as a level-3 heading.
                                                lev2 = lev2 + 1;
                                                lev3 = 1;
                                                heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                                lev3 = lev3 + 1;
                                            }


                                            contentText.Append(CreateTextWithHeading3(heading + ReportWizardRes.ResourceManager.GetString("ThrustSummary", LanguageHandler.GetCurrentCulture())) + @" " + design.Name);

                                            AddedNewArg2 = true;
                                        }

                                        // Each wall gets two thrust tables, requested with true
                                        // and then false as the last argument. Each is preceded by
                                        // an empty title-heading spacer.
                                        contentText.Append(CreateTextWithTitleHeading(""));
                                        contentText.Append(CreateThrustTab(designSection, design, designSection.WallLeft, ref countTab, true));
                                        contentText.Append(CreateTextWithTitleHeading(""));
                                        contentText.Append(CreateThrustTab(designSection, design, designSection.WallLeft, ref countTab, false));

                                        contentText.Append(CreateBreakPage());
                                    }
                                }
                                // The right wall's thrust tables follow the left wall's under the
                                // same summary heading, when one was written.
                                if (designSection.WallRight is not null && designSection.WallRight.IsEnabled)
                                {
                                    if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, design, false) && reportOptions.InsertThrustDescription)
                                    {
                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();

                                        // The heading is written here only when the left-wall
                                        // block did not write it. In that case the current lev2
                                        // and lev3 are used without opening a new second level.
                                        // For example, at 4.2 with lev3 = 3 the heading is "4.2.3.
                                        // ".
                                        if (AddedNewArg == true && AddedNewArg2 == false)
                                        {
                                            heading = string.Empty;
                                            if (reportOptions.AutomaticNumberingTitles)
                                            {
                                                heading = lev1.ToString() + @"." + lev2.ToString() + @"." + lev3.ToString() + @". ";
                                                lev3 = lev3 + 1;
                                            }
                                            // Unlike the left-wall summary line, this heading
                                            // carries no design name.
                                            contentText.Append(CreateTextWithHeading3(heading + ReportWizardRes.ResourceManager.GetString("ThrustSummary", LanguageHandler.GetCurrentCulture())));
                                            AddedNewArg2 = true;
                                        }
                                        contentText.Append(CreateTextWithTitleHeading(""));
                                        contentText.Append(CreateThrustTab(designSection, design, designSection.WallRight, ref countTab, true));
                                        contentText.Append(CreateTextWithTitleHeading(""));
                                        contentText.Append(CreateThrustTab(designSection, design, designSection.WallRight, ref countTab, false));
                                        contentText.Append(CreateBreakPage());
                                    }
                                }
                            }
                        }
                    }



                }
            }




            // Only here do the caller's counters receive the final values, and the caller's path
            // list is replaced by a new list holding the original paths followed by the new ones.
            countImage = countImg;
            imagePathList = new List<string>(imagePathLocalList);
            countTable = countTab;

            // The fragments are joined in append order. The result is an empty string when
            // StageList is null.
            return contentText.ToString();
        }
    }
}
