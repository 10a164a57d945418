/*
 * Builds one report chapter for a design section as a single markup string. It can start with a
 * compact summary of the assumption and envelope tables. If any assumption and stage cell of the
 * envelope grid is ticked and valid results exist, it then adds envelope tables and graphs for
 * walls, wall elements and combined wall elements, thrust-ratio tables for each wall side, and
 * peak-result tables for supports, tie-backs, rakers, springs, rings, struts and slabs. Results
 * are read from the analysis services into local lists and dictionaries, which are then handed to
 * the table builders. Heading numbers come from lev1 and lev2, and the table and image counters
 * and image list are threaded by reference and written back at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using CommunityToolkit.Mvvm.Messaging;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Wpf;
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Builds the chapter that summarises the design assumptions and the envelopes over the
        /// assumption and stage pairs ticked in the envelope grid. It returns the chapter markup
        /// and advances the heading, table and image counters passed by reference.
        /// </summary>
        public string CreateContentOtherDesignAssumptionSinteticDescription(DesignSection designSection,
                string tempFolder, ref List<string> imagePathList, ref int countImage, ref int countTable, ParatiePlus.Util.ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string content = string.Empty;
            // The counters and image list are worked on as local copies and copied back to the ref
            // parameters only at the end, so if an exception is thrown partway through, the
            // caller's counters and image list keep the values they had on entry.
            int countImageT = countImage;
            List<string> imagePathListT = new List<string>(imagePathList);
            int countTableT = countTable;

            // Every section appends to this one builder, and its text is the return value. The
            // method writes nothing anywhere else, so the caller gets the whole chapter as one
            // string of markup built from the CreateText, CreateBreakPage and table or graph
            // helpers.
            StringBuilder reportText = new StringBuilder();
            // Holds the numbering prefix for the next heading. It stays empty when
            // AutomaticNumberingTitles is off, so every heading then carries only its localized
            // title. When numbering is on, it is rebuilt right before each heading that uses it.
            string chapterTable = string.Empty;
            // Each call opens one new top-level chapter number and restarts the sub-heading
            // counter, so sub-headings read as "lev1.lev2. ".
            lev1++;
            lev2 = 1;


            // With a null StageList nothing is appended and an empty string is returned. lev1 has
            // still been raised and lev2 reset, so the chapter number is used up all the same, and
            // the next chapter's headings continue from the raised lev1.
            if (designSection.StageList != null)
            {
                // The compact summary of assumption tables and envelopes is written only when the
                // extended description is not requested.
                if (!reportOptions.InsertExtendeedDesignAssumptionsDescription)
                {
                    // When numbering is on, the prefix carries only the chapter level. It is
                    // reused unchanged for the second-level heading below.
                    if (reportOptions.AutomaticNumberingTitles)
                        chapterTable = (lev1).ToString() + ". ";

                    // Worked number: with lev1 at 4 on entry, it is now 5, so this level-1 heading
                    // and the level-2 envelope summary heading below both begin with "5. ". lev2
                    // is not used here, so the first numbered sub-heading further on still reads
                    // "5.1. ".
                    reportText.Append(CreateTextWithHeading1(chapterTable + ReportWizardRes.ResourceManager.GetString("DesignAssumptionSummary", LanguageHandler.GetCurrentCulture())));

                    // An empty paragraph puts space between the chapter title and the first
                    // assumption table.
                    reportText.Append(CreateTextParagraph(""));

                    // The tables share countTableT, so table numbers continue in the order the
                    // tables are appended.
                    reportText.Append(this.CreateDesignAssumptionATab(designSection, ref countTableT));
                    // A level-4 heading holding a single space acts only as a gap between
                    // consecutive assumption tables. It carries no number, so lev2 is left
                    // untouched.
                    reportText.Append(CreateTextWithHeading4(" "));

                    reportText.Append(this.CreateDesignAssumptionMTab(designSection, ref countTableT));
                    reportText.Append(CreateTextWithHeading4(" "));

                    reportText.Append(this.CreateDesignAssumptionRTab(designSection, ref countTableT));
                    reportText.Append(CreateTextWithHeading4(" "));

                    // The envelope summary heading reuses the chapter-level prefix rather than a
                    // lev1.lev2 prefix, so it neither reads nor advances lev2.
                    reportText.Append(CreateTextWithHeading2(chapterTable + ReportWizardRes.ResourceManager.GetString("EnvelopeSummary", LanguageHandler.GetCurrentCulture())));
                    reportText.Append(CreateTextParagraph(" "));
                    // Unlike the three tables before it, this builder is also given reportOptions.
                    // Its table number follows the R table because each earlier call has advanced
                    // countTableT. Worked number: entering with countTable at 7, if each of the
                    // four calls adds exactly one table, they are numbered 8, 9, 10 and 11.
                    reportText.Append(this.CreateEnvelopeSummaryTab(designSection, reportOptions, ref countTableT));
                    // The page break closes the compact summary, so whatever the synthetic
                    // description writes next starts on a new page.
                    reportText.Append(CreateBreakPage());
                }

                // isEnabled starts true and is turned false by the first ticked cell, so after the
                // scan, false means at least one assumption and stage pair is selected. Worked
                // example: with two rows and stage columns 2 and 3, a grid where only row 1,
                // column 3 is true leaves isEnabled false. An all-false grid, or one with no rows
                // or no column past index 1, leaves it true and skips everything below.
                bool isEnabled = true;
                // Scans the envelope selection grid. Each row holds one active design assumption,
                // and each column from index 2 on holds one stage. The chapter below is produced
                // only when at least one cell is ticked. Once a ticked cell is found, the
                // else-branch stops every later row at its first cell.
                for (int j = 0; j < reportOptions.EnvelopeTable.Rows.Count; j++)
                    for (int k = 2; k < reportOptions.EnvelopeTable.Columns.Count; k++)
                    {
                        // The cast requires every cell from column 2 on to hold a bool. A DBNull
                        // or any other value throws InvalidCastException here.
                        if ((bool)reportOptions.EnvelopeTable.Rows[j][k])
                        {
                            isEnabled = false;
                            break;
                        }
                        else if (!isEnabled)
                            break;
                    }
                // Everything from here to the end of the method is written only when the scan
                // found a tick. With no tick, the chapter holds at most the compact summary above,
                // and if the extended option is also on, the chapter is empty.
                if (!isEnabled)
                {
                    // The heading of the synthetic description is optional. The envelope content
                    // below is still produced without it.
                    if (reportOptions.InsertSinteticDesignAssumptionsDescription)
                    {
                        if (reportOptions.AutomaticNumberingTitles)
                            chapterTable = (lev1).ToString() + ". ";

                        // When the compact summary was also written, this is a second level-1
                        // heading with the same number. With lev1 at 5, both headings begin with
                        // "5. " followed by their own localized title.
                        reportText.Append(CreateTextWithHeading1(chapterTable + ReportWizardRes.ResourceManager.GetString("DesignAssumptionSinteticDescription", LanguageHandler.GetCurrentCulture())));
                    }

                    // This flag is not reassigned anywhere below, so every envelope table and
                    // graph builder called in this method receives false for it.
                    bool printRibbonEnvelopes = false;
                    // The first design assumption is used to decide whether valid results exist
                    // and as the reference for the envelope tables. This requires
                    // DesignAssumptionList to hold at least one item, or indexing throws
                    // ArgumentOutOfRangeException.
                    if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designSection.DesignAssumptionList[0], false))
                    {
                        #region Envelopes
                        if (reportOptions.InsertEnvelopeDescription)
                        {
                            // The tables use every wall of the design section, one block per wall.
                            // Only the first wall in this list reaches the graph builder further
                            // down.
                            List<Wall> wallList = ServiceLocator.MainModelService.GetAllWallsByDesignSection(designSection);

                            List<ResultType> resultTypeList = new List<ResultType>();
                            // Displacement is always reported. Worked example: two walls with the
                            // Z degree of freedom active give DISPLACEMENT and ZDISPLACEMENT, so
                            // up to four tables. They are ordered wall by wall, with both result
                            // types for one wall before the next wall starts.
                            resultTypeList.Add(ResultType.DISPLACEMENT);
                            // The Z-displacement tables and graph are added only when the Z degree
                            // of freedom is active.
                            if (designSection.AnalysisProperty.ZDofActive)
                            {
                                resultTypeList.Add(ResultType.ZDISPLACEMENT);
                            }

                            if (reportOptions.InsertTableResult)
                            {
                                foreach (Wall wall in wallList)
                                {
                                    foreach (ResultType resultType in resultTypeList)
                                    {
                                        // The builder returns an empty string when it has nothing
                                        // to show. In that case no heading, content or page break
                                        // is added and lev2 is not consumed, so the numbering has
                                        // no gaps. Every call, whether its result is empty or not,
                                        // passes countTableT by reference.
                                        string content1 = this.CreateDisplacementEnvelopeTable(resultType, designSection,
                                                                                  designSection.DesignAssumptionList[0], wall,
                                                                                  tempFolder, reportOptions, ref countTableT, printRibbonEnvelopes);

                                        if (content1 != string.Empty)
                                        {
                                            // The prefix is cleared before each heading, so that
                                            // with numbering off no earlier number is carried into
                                            // the title.
                                            chapterTable = string.Empty;
                                            if (reportOptions.AutomaticNumberingTitles)
                                            {
                                                // Worked number: with lev1 at 5 and lev2 at 1, the
                                                // first non-empty table gets "5.1. " and lev2
                                                // becomes 2, so the next numbered heading, in this
                                                // section or a later one, reads "5.2. ". lev2 is
                                                // shared by every section of this chapter.
                                                chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                                lev2++;
                                            }

                                            // The title is the prefix, the localized table title,
                                            // a space and the wall name, so the wall name is the
                                            // only part that tells tables for different walls
                                            // apart.
                                            reportText.Append(CreateTextWithHeading2(chapterTable + ReportWizardRes.ResourceManager.GetString("EnvelopeTableDisplacement", LanguageHandler.GetCurrentCulture()) + " " + wall.Name));

                                            reportText.Append(content1);

                                            // Each non-empty wall table is followed by its own
                                            // page break, so every table starts on a fresh page.
                                            reportText.Append(CreateBreakPage());
                                        }
                                    }
                                }
                            }

                            // Only the first wall is passed to the graph builder. The Count guard
                            // keeps wallList[0] from being read on an empty list.
                            if (reportOptions.InsertGraphResult && wallList.Count > 0)
                            {
                                foreach (ResultType resultType in resultTypeList)
                                {
                                    // Besides the table counter, the graph builder takes the image
                                    // counter and the image path list by reference, so images it
                                    // produces continue the local numbering. It is called once per
                                    // result type, not once per wall.
                                    string content1 = this.CreateDisplacementEnvelopeGraph(resultType, designSection,
                                                                                  wallList[0],
                                                                                  tempFolder, reportOptions,
                                                                                  ref countImageT, ref imagePathListT,
                                                                                  ref countTableT, printRibbonEnvelopes);

                                    if (content1 != string.Empty)
                                    {
                                        chapterTable = string.Empty;
                                        if (reportOptions.AutomaticNumberingTitles)
                                        {
                                            chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                            lev2++;
                                        }

                                        // The graph heading names no wall, because each result
                                        // type gets only one graph, built from the first wall.
                                        reportText.Append(
                                            CreateTextWithHeading2(chapterTable +
                                                ReportWizardRes.ResourceManager.GetString("EnvelopeGraphDisplacement",
                                                                                          LanguageHandler.GetCurrentCulture())));
                                        reportText.Append(content1);
                                    }

                                    // A page break is added for each result type whether or not a
                                    // graph was produced.
                                    reportText.Append(CreateBreakPage());
                                }
                            }
                        }
                        #endregion Envelopes

                        #region WallElement
                        // Wall elements are fetched even when InsertEnvelopeDescription is off.
                        // This section depends only on the per-quantity options, the table and
                        // graph switches and the element count.
                        var wallElementList = ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(designSection);
                        if (wallElementList.Count > 0)
                        {
                            // Worked example: with moment and shear on, Z inactive, a section that
                            // is not axisymmetric and one slab anywhere in the project, the list
                            // is BEAM_MOMENT, BEAM_SHEAR, SLAB_MOMENT, SLAB_SHEAR. With every
                            // option off, the list stays empty and the loop below writes nothing.
                            List<ResultType> resultTypeList = new List<ResultType>();
                            if (reportOptions.InsertMomentDescription)
                                resultTypeList.Add(ResultType.BEAM_MOMENT);
                            if (reportOptions.InsertShearDescription)
                                resultTypeList.Add(ResultType.BEAM_SHEAR);
                            // Axial results need both the Z degree of freedom and the axial
                            // option. Either one alone adds nothing.
                            if (designSection.AnalysisProperty.ZDofActive)
                            {
                                if (reportOptions.InsertAxialDescription)
                                    resultTypeList.Add(ResultType.BEAM_AXIAL);
                            }
                            // Hoop forces need an axisymmetric section and the hoop option
                            // together.
                            if (designSection.Axisymm && reportOptions.InsertHoopForceDescription)
                                resultTypeList.Add(ResultType.BEAM_HOOP_FORCE);
                            // Joint moment and shear results depend on any slab in the whole
                            // project, not only on slabs in this design section.
                            if (ServiceLocator.SlabService.GetAllSlabsInProject().Count > 0)
                            {
                                if (reportOptions.InsertMomentDescription)
                                    resultTypeList.Add(ResultType.SLAB_MOMENT);
                                if (reportOptions.InsertShearDescription)
                                    resultTypeList.Add(ResultType.SLAB_SHEAR);
                            }
                            
                            // Output is grouped by result type. For each type, the tables for
                            // every wall element come first, then the single graph, then the next
                            // type. Worked example: two elements and two types give table, table,
                            // graph, table, table, graph, each with its page breaks.
                            foreach (ResultType resultType in resultTypeList)
                            {
                                // Each result type is filtered a second time through the options'
                                // own per-type switch before any table or graph is built.
                                if (reportOptions.InsertDescription(resultType))
                                {
                                    if (reportOptions.InsertTableResult)
                                    {
                                        foreach (WallElement wallElement in wallElementList)
                                        {
                                            // Each wall element gets its own call with the first
                                            // design assumption. An element whose builder returns
                                            // empty is left out without a heading.
                                            string content1 = this.CreateWallEnvelopeTable(resultType, designSection,
                                                                                  designSection.DesignAssumptionList[0], wallElement,
                                                                                  tempFolder, reportOptions, ref countTableT, printRibbonEnvelopes);
                                            if (content1 != string.Empty)
                                            {
                                                chapterTable = string.Empty;
                                                if (reportOptions.AutomaticNumberingTitles)
                                                {
                                                    chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                                    lev2++;
                                                }
                                                // The resource key joins a fixed "EnvelopeTable"
                                                // prefix with the label of the result type, so each
                                                // result type needs a matching resource entry.
                                                // ResourceManager.GetString returns null for a
                                                // missing key, and string concatenation treats null
                                                // as empty, so the title would then show only the
                                                // prefix, a space and the element name.
                                                reportText.Append(CreateTextWithHeading2(chapterTable + ReportWizardRes.ResourceManager.GetString("EnvelopeTable" + GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture()) + " " + wallElement.Name));

                                                reportText.Append(content1);

                                                reportText.Append(CreateBreakPage());
                                            }
                                        }
                                    }

                                    if (reportOptions.InsertGraphResult && wallElementList.Count > 0)
                                    {
                                        // Only the first wall element is passed to the graph
                                        // builder, once per result type.
                                        string content1 = this.CreateWallEnvelopeGraph(resultType, designSection,
                                                                                 wallElementList[0],
                                                                                 tempFolder, reportOptions, ref countImageT, ref imagePathListT,
                                                                                 ref countTableT, printRibbonEnvelopes);

                                        if (content1 != string.Empty)
                                        {
                                            chapterTable = string.Empty;
                                            if (reportOptions.AutomaticNumberingTitles)
                                            {
                                                chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                                lev2++;
                                            }
                                            // The graph title key joins the "EnvelopeGraph" prefix
                                            // with the same label. Like the displacement graph
                                            // title, it names no element.
                                            reportText.Append(CreateTextWithHeading2(chapterTable + ReportWizardRes.ResourceManager.GetString("EnvelopeGraph" + GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture())));
                                            reportText.Append(content1);
                                        }
                                        // The page break follows every graph attempt, so a result
                                        // type whose graph builder returns empty still leaves a
                                        // page break behind.
                                        reportText.Append(CreateBreakPage());
                                    }
                                }
                            }
                        }
                        #endregion WallElement

                        #region CombineElement
                        // Combined wall elements follow the wall-element pattern, but with a fixed
                        // list of result types and no InsertDescription filter, so only
                        // InsertTableResult and InsertGraphResult decide what is written.
                        var combinedWallElementList = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(designSection);
                        if (combinedWallElementList.Count > 0)
                        {
                            // Combined wall elements always report these six quantities. No
                            // per-quantity report option is checked for them.
                            var resultTypeList = new List<ResultType>()
                            {
                                ResultType.CWALL_MOMENT,
                                ResultType.ONE_LEG_SHEAR,
                                ResultType.AXIAL_LEFT_LEG,
                                ResultType.JOINT_UNIT_SHEAR_FORCE,
                                ResultType.AXIAL_RIGHT_LEG,
                                ResultType.JOINT_PLASTIC_DEFORMATION,
                            };

                            // Worked example: one combined element with tables and graphs both on
                            // gives up to twelve headed sections. A table and then a graph are
                            // written for each of the six result types, in the listed order, and
                            // each non-empty one consumes one lev2 value.
                            foreach (var resultType in resultTypeList)
                            {
                                if (reportOptions.InsertTableResult)
                                {
                                    //CombinedWallElement
                                    foreach (var combinedWallElement in combinedWallElementList)
                                    {
                                        // The same table builder as for wall elements is used,
                                        // with the combined element and the first design
                                        // assumption passed in the same positions.
                                        string content1 = this.CreateWallEnvelopeTable(resultType, designSection,
                                                                              designSection.DesignAssumptionList[0], combinedWallElement,
                                                                              tempFolder, reportOptions, ref countTableT, printRibbonEnvelopes);
                                        if (content1 != string.Empty)
                                        {
                                            chapterTable = string.Empty;
                                            if (reportOptions.AutomaticNumberingTitles)
                                            {
                                                chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                                lev2++;
                                            }
                                            // The title key again joins "EnvelopeTable" with the
                                            // result-type label, so each of the six combined types
                                            // needs its own resource entry for its title to show
                                            // text.
                                            reportText.Append(CreateTextWithHeading2(chapterTable + ReportWizardRes.ResourceManager.GetString("EnvelopeTable" + GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture()) + " " + combinedWallElement.Name));

                                            reportText.Append(content1);

                                            reportText.Append(CreateBreakPage());
                                        }
                                    }
                                }

                                if (reportOptions.InsertGraphResult)
                                {
                                    // Only the first combined element is passed to the graph
                                    // builder. The enclosing Count test keeps the index valid.
                                    string content1 = this.CreateWallEnvelopeGraph(resultType, designSection,
                                                                             combinedWallElementList[0],
                                                                             tempFolder, reportOptions, ref countImageT, ref imagePathListT,
                                                                             ref countTableT, printRibbonEnvelopes);

                                    if (content1 != string.Empty)
                                    {
                                        chapterTable = string.Empty;
                                        if (reportOptions.AutomaticNumberingTitles)
                                        {
                                            chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                            lev2++;
                                        }
                                        reportText.Append(CreateTextWithHeading2(chapterTable + ReportWizardRes.ResourceManager.GetString("EnvelopeGraph" + GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture())));
                                        reportText.Append(content1);
                                    }
                                    // As for wall elements, a page break is added after every
                                    // graph attempt, even when no graph was produced.
                                    reportText.Append(CreateBreakPage());
                                }
                            }
                        }
                        #endregion CombineElement

                        #region ThrustEnvelope
                        // The active assumptions must match the rows of the envelope grid one to
                        // one.
                        List<DesignAssumption> designAssumptionList = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection);
                        List<int> designAssumptionIdList = new List<int>();
                        List<int> stageIdList = new List<int>();
                        List<Tuple<int, int>> keyList = new List<Tuple<int, int>>();
                        List<Tuple<DesignAssumption, Stage>> pairDesignAssumptionStageList = new List<Tuple<DesignAssumption, Stage>>();
                        // Row j must line up with designAssumptionList[j], and column k with
                        // StageList[k - 2]. The grid therefore has to be built from the same
                        // active-assumption list and stage list, in the same order. Otherwise the
                        // index goes out of range or the wrong pair is taken.
                        for (int j = 0; j < reportOptions.EnvelopeTable.Rows.Count; j++)
                        {
                            for (int k = 2; k < reportOptions.EnvelopeTable.Columns.Count; k++)
                            {
                                if ((bool)reportOptions.EnvelopeTable.Rows[j][k])
                                {
                                    if (!designAssumptionIdList.Contains(designAssumptionList[j].Id))
                                        designAssumptionIdList.Add(designAssumptionList[j].Id);

                                    // The stage index is the column index minus two, because the
                                    // stage columns start at index 2. Worked number: a tick in
                                    // column 2 selects StageList[0], and a tick in column 5
                                    // selects StageList[3].
                                    Stage stage = designSection.StageList[k - 2];

                                    if (!stageIdList.Contains(stage.Id))
                                        stageIdList.Add(stage.Id);

                                    keyList.Add(Tuple.Create(designAssumptionList[j].Id, stage.Id));

                                    // One pair is added per ticked cell, in row-then-column order.
                                    // The max searches below use ">=", so on equal magnitudes the
                                    // pair that comes later in this order wins. Example: ticks on
                                    // (A1, S2) and (A2, S1) that both give 50.0 report A2 with S1.
                                    pairDesignAssumptionStageList.Add(Tuple.Create(designAssumptionList[j], stage));
                                }
                            }
                        }

                        // Without any ticked pair there is nothing to compare, so the thrust
                        // tables are skipped entirely.
                        if (reportOptions.InsertThrustDescription && pairDesignAssumptionStageList.Count > 0)
                        {
                            // The walls are taken from the first stage only, so a wall that first
                            // appears in a later stage is not listed in the thrust tables.
                            List<Wall> walList = ServiceLocator.MainModelService.GetAllWallsByStage(designSection.StageList[0]);

                            // Both lists hold one tuple per wall side, in wall order with LEFT
                            // before RIGHT, so the items at the same index in wallMinList and
                            // wallMaxList refer to the same wall and side. Worked number: three
                            // walls give six tuples in each list.
                            List<Tuple<Wall, Side, DesignAssumption, Stage, double>> wallMinList = new List<Tuple<Wall, Side, DesignAssumption, Stage, double>>();
                            List<Tuple<Wall, Side, DesignAssumption, Stage, double>> wallMaxList = new List<Tuple<Wall, Side, DesignAssumption, Stage, double>>();

                            foreach (Wall wall in walList)
                            {
                                List<Side> sideList = new List<Side>();

                                // Both sides of each wall are evaluated, giving two rows per wall
                                // in each thrust table.
                                sideList.Add(Side.LEFT);
                                sideList.Add(Side.RIGHT);

                                foreach (Side side in sideList)
                                {
                                    DesignAssumption designAssumptionMin = null;
                                    Stage stageMin = null;
                                    DesignAssumption designAssumptionMax = null;
                                    Stage stageMax = null;

                                    // The minimum starts at double.MaxValue and the maximum at 0.
                                    // If every pair gives 0 %, the maximum keeps a null assumption
                                    // and stage. The minimum always takes the first pair, because
                                    // at least one pair exists here.
                                    double minThrustPercentage = double.MaxValue;
                                    double maxThrustPercentage = 0.0;

                                    // Every selected pair is tried for each wall side, so the work
                                    // grows as walls times two times pairs. Worked number: three
                                    // walls and four ticked pairs mean 24 thrust-service requests,
                                    // each followed by three thrust queries.
                                    foreach (Tuple<DesignAssumption, Stage> key in pairDesignAssumptionStageList)
                                    {
                                        Stage stage = key.Item2;
                                        DesignAssumption designAssumption = key.Item1;

                                        // The thrust service is requested per assumption. The
                                        // stage is passed later, with each query.
                                        ParatieThrustResultService paratieThrustResultService =
                                                                ServiceLocator.AnalysisService.GetParatieThrustSummaryResultService(designSection,
                                                                                                                designAssumption,
                                                                                                                ignoreIncremental);

                                        //Thrust allwowed
                                        double thrustMax = paratieThrustResultService.GetMaximumAllowableThrust(wall.Id, stage.Id,
                                                                                   side,
                                                                                   designAssumption.Id);

                                        // All three queries use the same wall, stage, side and
                                        // assumption ids, so the two allowable thrusts and the
                                        // true thrust describe the same case.
                                        double thrustMin = paratieThrustResultService.GetMinimumAllowableThrust(wall.Id, stage.Id,
                                                                                   side,
                                                                                   designAssumption.Id);

                                        //Thrust used
                                        double trueThrust = paratieThrustResultService.GetTrueEffectiveThrust(wall.Id, stage.Id,
                                                                                   side,
                                                                                   designAssumption.Id);

                                        // A zero allowable thrust gives 0 % instead of dividing by
                                        // zero, which would produce infinity or NaN. Worked
                                        // number: a true thrust of 45 against an allowable of 120
                                        // gives Math.Round(37.5, 2) = 37.5.
                                        double thrustUsedMin = 0.0;
                                        if (thrustMin != 0.0)
                                            thrustUsedMin = Math.Round((trueThrust / thrustMin) * 100, 2);

                                        // One true thrust gives two percentages. Worked number: a
                                        // true thrust of 45 against a minimum allowable of 30
                                        // gives 150, and against a maximum allowable of 120 gives
                                        // 37.5. The first value feeds the minimum search and the
                                        // second feeds the maximum search.
                                        double thrustUsedMax = 0.0;
                                        if (thrustMax != 0.0)
                                            thrustUsedMax = Math.Round((trueThrust / thrustMax) * 100, 2);

                                        // Strict "<" and ">" keep the first pair in selection
                                        // order when percentages tie. This differs from the ">="
                                        // rule used for structural elements below.
                                        if (thrustUsedMin < minThrustPercentage)
                                        {
                                            minThrustPercentage = thrustUsedMin;
                                            designAssumptionMin = designAssumption;
                                            stageMin = stage;
                                        }

                                        // A negative percentage can never exceed the starting
                                        // value of 0. When every pair gives a negative or zero
                                        // ratio, the maximum row therefore keeps a null
                                        // assumption, a null stage and 0.
                                        if (thrustUsedMax > maxThrustPercentage)
                                        {
                                            maxThrustPercentage = thrustUsedMax;
                                            designAssumptionMax = designAssumption;
                                            stageMax = stage;
                                        }
                                    }

                                    // A tuple is added even when no pair improved on the starting
                                    // value, so every wall side always has one row in each list.
                                    var tupleMin = Tuple.Create(wall, side,
                                                                  designAssumptionMin, stageMin, minThrustPercentage);

                                    var tupleMax = Tuple.Create(wall, side,
                                                                    designAssumptionMax, stageMax, maxThrustPercentage);

                                    // Both tuples are added together, which keeps the two lists
                                    // aligned index by index.
                                    wallMinList.Add(tupleMin);
                                    wallMaxList.Add(tupleMax);
                                }
                            }
                            // Advances the shared progress counter. The event is set and then
                            // reset at once, so a waiting thread is released to read
                            // _currentPercentage, and later waits block again until the next step.
                            _resetEvent.Set();
                            _currentPercentage += 1;
                            _resetEvent.Reset();

                            // The two thrust headings take the next two lev2 numbers. Worked
                            // number: with lev1 at 5 and lev2 at 3, the first thrust heading reads
                            // "5.3. ", the second reads "5.4. ", and lev2 ends at 5.
                            chapterTable = string.Empty;
                            if (reportOptions.AutomaticNumberingTitles)
                            {
                                chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                lev2++;
                            }

                            string parentTitle;
                            // parentTitle is used twice, as the heading text and as the title
                            // passed to the table builder, so the table carries the same localized
                            // wording as its heading.
                            parentTitle = ReportWizardRes.ResourceManager.GetString("EnvelopePercentageOfMaximumResistance", LanguageHandler.GetCurrentCulture());
                            reportText.Append(CreateTextWithHeading2(chapterTable + parentTitle));
                            // The table placed under the percentage-of-maximum-resistance title is
                            // filled from wallMaxList, the ratio of true thrust to the maximum
                            // allowable thrust.
                            reportText.Append(this.CreateThrustEnvelopeTab(parentTitle, designSection, wallMaxList, ref countTableT));
                            reportText.Append(CreateBreakPage());

                            _resetEvent.Set();
                            _currentPercentage += 1;
                            _resetEvent.Reset();

                            chapterTable = string.Empty;
                            if (reportOptions.AutomaticNumberingTitles)
                            {
                                chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                lev2++;
                            }

                            parentTitle = ReportWizardRes.ResourceManager.GetString("EnvelopeTrueEffectiveThrustVSActiveResistance", LanguageHandler.GetCurrentCulture());
                            reportText.Append(CreateTextWithHeading2(chapterTable + parentTitle));
                            // The table placed under the true-effective-versus-active title is
                            // filled from wallMinList, the ratio of true thrust to the minimum
                            // allowable thrust.
                            reportText.Append(this.CreateThrustEnvelopeTab(parentTitle, designSection, wallMinList, ref countTableT));
                            reportText.Append(CreateBreakPage());
                        }
                        #endregion

                        #region Support Element Envelope
                        // pairDesignAssumptionStageList is not empty here. This branch is reached
                        // only after the first scan found a tick, and the second scan read the
                        // same grid, so every per-element loop below visits at least one pair.
                        if (reportOptions.InsertOtherResultDescription)
                        {
                            // content1 is reused for the truss and slab tables, whose results are
                            // tested for length before they are appended.
                            string content1;
                            // The unit labels start empty and are set only inside the result
                            // loops, so a table whose loop never set its label is given an empty
                            // unit. Worked example: struts whose truss entries are all null leave
                            // trusUom empty.
                            string forceUom = string.Empty;
                            string trusUom = string.Empty;
                            string forceUomCela = string.Empty;
                            string momentUomCela = string.Empty;
                            string forceUomAnnularRing = string.Empty;
                            string hoopForceUomAnnularRing = string.Empty;
                            string axialUomSlab = string.Empty;
                            string shearUomSlab = string.Empty;
                            string momentUomSlab = string.Empty;
                            // Each dictionary maps a structural element to the assumption, the
                            // stage and the signed value of its largest-magnitude result of one
                            // kind. The tables below are built directly from these dictionaries,
                            // and keying by element allows each element at most one entry per
                            // dictionary.
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> wireMinList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();

                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> waleMaxList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> rakerMaxList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();

                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> celaForceMinList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> celaMomentMinList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();

                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> annularRingForceMinList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> annularRingHoopForceMinList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();

                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> trussMinList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();

                            // The five slab dictionaries each receive one entry per slab at the
                            // same step, and the slab table test further down depends on that.
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> slabShearAMaxList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> slabShearBMaxList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> slabMomentAMaxList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> slabMomentBMaxList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();
                            Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>> slabAxialMaxList = new Dictionary<BaseStructuralElement, Tuple<DesignAssumption, Stage, double>>();

                            // The type tests below are separate if statements, not an else chain,
                            // so each test is applied to every element, and every test that
                            // matches adds its own entry.
                            foreach (BaseStructuralElement strucEl in designSection.StructuralElementList)
                            {
                                // Every accumulator is reset for each element, so no peak carries
                                // over to the next element. Each starts at 0 and the tests use >=,
                                // so the first result read always replaces it. The assumption and
                                // stage stay null only when no result was read.
                                DesignAssumption designAssumptionMax = null;
                                Stage stageMax = null;
                                double forceMax = 0.0;

                                DesignAssumption tieForceMaxDesignAssumption = null;
                                Stage tieForceMaxStage = null;
                                double tieForceMax = 0.0;

                                DesignAssumption rakerForceMaxDesignAssumption = null;
                                Stage rakerForceMaxStage = null;
                                double rakerForceMax = 0.0;

                                DesignAssumption celaForceMaxDesignAssumption = null;
                                Stage celaForceMaxStage = null;
                                double celaForceMax = 0.0;

                                DesignAssumption celaMomentMaxDesignAssumption = null;
                                Stage celaMomentMaxStage = null;
                                double celaMomentMax = 0.0;

                                DesignAssumption annularRingMaxDesignAssumption = null;
                                Stage annularRingMaxStage = null;
                                double annularRingElementMax = 0.0;

                                DesignAssumption trussMaxDesignAssumption = null;
                                Stage trussMaxStage = null;
                                double trussMax = 0.0;

                                DesignAssumption slabShearAMaxDesignAssumption = null;
                                Stage slabShearAMaxStage = null;
                                double slabShearAmax = 0.0;

                                DesignAssumption slabShearBMaxDesignAssumption = null;
                                Stage slabShearBMaxStage = null;
                                double slabShearBmax = 0.0;

                                DesignAssumption slabMomentAMaxDesignAssumption = null;
                                Stage slabMomentAMaxStage = null;
                                double slabMomentAmax = 0.0;

                                DesignAssumption slabMomentBMaxDesignAssumption = null;
                                Stage slabMomentBMaxStage = null;
                                double slabMomentBmax = 0.0;

                                DesignAssumption slabAxialMaxDesignAssumption = null;
                                Stage slabAxialMaxStage = null;
                                double slabAxialmax = 0.0;

                                // Fixed supports read the Force field of a wire result as text and
                                // parse it with the current culture. double.Parse throws
                                // FormatException when the text does not fit that culture's number
                                // format and ArgumentNullException when it is null, and either
                                // exception ends the whole chapter build.
                                if (strucEl is FixedSupport)
                                {
                                    foreach (Tuple<DesignAssumption, Stage> key in pairDesignAssumptionStageList)
                                    {
                                        Stage stage = key.Item2;
                                        DesignAssumption designAssumption = key.Item1;

                                        ParatieWireResultService paratieWireResultService =
                                                                ServiceLocator.AnalysisService.GetParatieWireResultService(stage,
                                                                                                                designSection,
                                                                                                                designAssumption,
                                                                                                                strucEl,
                                                                                                                ignoreIncremental);

                                        //Force
                                        double resultMax = double.Parse(paratieWireResultService.GetWireResult(strucEl.Wall.Id, designAssumption.Id, stage.Id, strucEl.Id).Force,
                                                             CultureInfo.CurrentCulture);

                                        // Compares by magnitude but stores the signed value, so a
                                        // result of -80 beats +60 and is reported as -80. Because
                                        // of ">=", an element whose results are all 0 still
                                        // records the last pair in selection order.
                                        if (Math.Abs(resultMax) >= Math.Abs(forceMax))
                                        {
                                            forceMax = resultMax;
                                            designAssumptionMax = designAssumption;
                                            stageMax = stage;
                                        }

                                        // The unit label is overwritten on every pass. The same
                                        // forceUom variable is also set by the tie-back and raker
                                        // loops, so the last value written is the label used for
                                        // all three of those tables.
                                        forceUom = paratieWireResultService.GetWireUom();
                                    }
                                    // Dictionary.Add throws on a duplicate key. Each element is
                                    // expected to appear only once in StructuralElementList.
                                    wireMinList.Add(strucEl, Tuple.Create(designAssumptionMax, stageMax, forceMax));
                                }

                                // Tie-backs without a wall are skipped. The other element kinds
                                // read strucEl.Wall.Id with no such check, so they need a wall.
                                if (strucEl is TieBack && strucEl.Wall != null)
                                {
                                    foreach (Tuple<DesignAssumption, Stage> key in pairDesignAssumptionStageList)
                                    {
                                        Stage stage = key.Item2;
                                        DesignAssumption designAssumption = key.Item1;

                                        ParatieWireResultService paratieWireResultService =
                                                                ServiceLocator.AnalysisService.GetParatieWireResultService(stage,
                                                                                                                designSection,
                                                                                                                designAssumption,
                                                                                                                strucEl,
                                                                                                                ignoreIncremental);

                                        //Force
                                        double resultMax = double.Parse(paratieWireResultService.GetWireResult(strucEl.Wall.Id, designAssumption.Id, stage.Id, strucEl.Id).Force,
                                                             CultureInfo.CurrentCulture);

                                        if (Math.Abs(resultMax) >= Math.Abs(tieForceMax))
                                        {
                                            tieForceMax = resultMax;
                                            tieForceMaxDesignAssumption = designAssumption;
                                            tieForceMaxStage = stage;
                                        }

                                        forceUom = paratieWireResultService.GetWireUom();
                                    }
                                    // Tie-backs skipped by the wall test get no entry, so the
                                    // TieBack table lists only tie-backs that have a wall.
                                    waleMaxList.Add(strucEl, Tuple.Create(tieForceMaxDesignAssumption, tieForceMaxStage, tieForceMax));
                                }

                                // Raker forces come from the elasto-plastic result service, not
                                // from the wire service used for supports and tie-backs.
                                if (strucEl is Raker)
                                {
                                    foreach (Tuple<DesignAssumption, Stage> key in pairDesignAssumptionStageList)
                                    {
                                        Stage stage = key.Item2;
                                        DesignAssumption designAssumption = key.Item1;

                                        ParatieElplResultService paratieElplResultService =
                                                                ServiceLocator.AnalysisService.GetParatieElplResultService(stage,
                                                                                                                designSection,
                                                                                                                designAssumption,
                                                                                                                strucEl,
                                                                                                                ignoreIncremental);

                                        double resultMax = double.Parse(paratieElplResultService.GetElplResult(strucEl.Wall.Id, designAssumption.Id, stage.Id, strucEl.Id).Force,
                                                             CultureInfo.CurrentCulture);

                                        if (Math.Abs(resultMax) >= Math.Abs(rakerForceMax))
                                        {
                                            rakerForceMax = resultMax;
                                            rakerForceMaxDesignAssumption = designAssumption;
                                            rakerForceMaxStage = stage;
                                        }

                                        forceUom = paratieElplResultService.GetElplUom();
                                    }
                                    // Raker peaks use the same tuple shape as the support peaks,
                                    // so one table builder serves both.
                                    rakerMaxList.Add(strucEl, Tuple.Create(rakerForceMaxDesignAssumption, rakerForceMaxStage, rakerForceMax));
                                }

                                // Springs are the only type here that fill two dictionaries from
                                // one result, one for force and one for moment.
                                if (strucEl is Spring)
                                {
                                    foreach (Tuple<DesignAssumption, Stage> key in pairDesignAssumptionStageList)
                                    {
                                        Stage stage = key.Item2;
                                        DesignAssumption designAssumption = key.Item1;

                                        ParatieCelaResultService paratieCelaResultService =
                                                                ServiceLocator.AnalysisService.GetParatieCelaResultService(stage,
                                                                                                                designSection,
                                                                                                                designAssumption,
                                                                                                                strucEl,
                                                                                                                ignoreIncremental);

                                        // A single spring entry gives both force and moment. Each
                                        // quantity keeps its own peak pair.
                                        Entry resultMaxCola = paratieCelaResultService.GetCelaResult(strucEl.Wall.Id, designAssumption.Id, stage.Id, strucEl.Id);

                                        double celaForce = double.Parse(resultMaxCola.Force, CultureInfo.CurrentCulture);
                                        double celaMoment = double.Parse(resultMaxCola.Moment, CultureInfo.CurrentCulture);

                                        // Worked example: pair P1 giving force 10 and moment -80
                                        // and pair P2 giving force 30 and moment 20 record force
                                        // 30 from P2 and moment -80 from P1.
                                        if (Math.Abs(celaForce) >= Math.Abs(celaForceMax))
                                        {
                                            celaForceMax = celaForce;
                                            celaForceMaxDesignAssumption = designAssumption;
                                            celaForceMaxStage = stage;
                                        }

                                        if (Math.Abs(celaMoment) >= Math.Abs(celaMomentMax))
                                        {
                                            celaMomentMax = celaMoment;
                                            celaMomentMaxDesignAssumption = designAssumption;
                                            celaMomentMaxStage = stage;
                                        }

                                        // Force and moment units come from separate calls and are
                                        // kept apart, so the two spring tables can show different
                                        // units. Both hold the values from the last pair read.
                                        forceUomCela = paratieCelaResultService.GetCelaForceUom();
                                        momentUomCela = paratieCelaResultService.GetCelaMomentUom();
                                    }
                                    celaForceMinList.Add(strucEl, Tuple.Create(celaForceMaxDesignAssumption, celaForceMaxStage, celaForceMax));
                                    celaMomentMinList.Add(strucEl, Tuple.Create(celaMomentMaxDesignAssumption, celaMomentMaxStage, celaMomentMax));
                                }

                                if (strucEl is AnnularRing)
                                {
                                    foreach (Tuple<DesignAssumption, Stage> key in pairDesignAssumptionStageList)
                                    {
                                        Stage stage = key.Item2;
                                        DesignAssumption designAssumption = key.Item1;

                                        ParatieAnnularRingResultService paratieAnnularRingResultService =
                                                                ServiceLocator.AnalysisService.GetParatieAnnularRingResultService(stage,
                                                                                                                designSection,
                                                                                                                designAssumption,
                                                                                                                strucEl,
                                                                                                                ignoreIncremental);

                                        // Rings read only the Force of their entry. The peak found
                                        // here also drives the hoop-force entry written after the
                                        // loop.
                                        double resultMax = double.Parse(paratieAnnularRingResultService.GetAnnularRingResult(strucEl.Wall.Id, designAssumption.Id, stage.Id, strucEl.Id).Force,
                                                             CultureInfo.CurrentCulture);
                                        if (Math.Abs(resultMax) >= Math.Abs(annularRingElementMax))
                                        {
                                            annularRingElementMax = resultMax;
                                            annularRingMaxDesignAssumption = designAssumption;
                                            annularRingMaxStage = stage;
                                        }

                                        forceUomAnnularRing = paratieAnnularRingResultService.GetAnnularRingForceUom();
                                        // The hoop-force unit is the plain force label of the
                                        // current unit system, not a label returned by the ring
                                        // result service.
                                        hoopForceUomAnnularRing = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                                    }
                                    // X is a nested nullable value. Reading .Value on it throws
                                    // InvalidOperationException when the position is not set.
                                    double distance = strucEl.X.Value.Value;
                                    annularRingForceMinList.Add(strucEl, Tuple.Create(annularRingMaxDesignAssumption, annularRingMaxStage, annularRingElementMax));
                                    // The hoop force is the peak ring force multiplied by the
                                    // ring's X value. It reuses the assumption and stage of that
                                    // peak instead of searching for its own. Worked number: a
                                    // force of 12 at X = 3.5 gives 42.
                                    annularRingHoopForceMinList.Add(strucEl, Tuple.Create(annularRingMaxDesignAssumption, annularRingMaxStage, annularRingElementMax * distance));
                                }

                                // Struts use the truss result service, and the entry it returns is
                                // tested for null before anything is parsed.
                                if (strucEl is Strut)
                                {
                                    foreach (Tuple<DesignAssumption, Stage> key in pairDesignAssumptionStageList)
                                    {
                                        Stage stage = key.Item2;
                                        DesignAssumption designAssumption = key.Item1;

                                        ParatieTrussResultService paratieTrussResultService =
                                                                ServiceLocator.AnalysisService.GetParatieTrussResultService(stage,
                                                                                                                designSection,
                                                                                                                designAssumption,
                                                                                                                strucEl,
                                                                                                                ignoreIncremental);

                                        // The truss result is requested for each pair with the
                                        // wall, assumption, stage and element ids. A null return
                                        // means that pair has no truss entry.
                                        Entry resultMaxTruss = paratieTrussResultService.GetTrussResult(strucEl.Wall.Id, designAssumption.Id, stage.Id, strucEl.Id);

                                        // A missing truss entry is skipped. An element with no
                                        // entries at all is still listed, with a null assumption,
                                        // a null stage and a force of 0.
                                        if (resultMaxTruss != null)
                                        {
                                            // Parsing happens only after the null test, so a
                                            // missing entry neither throws nor changes the peak.
                                            double resultMax = double.Parse(resultMaxTruss.Force, CultureInfo.CurrentCulture);

                                            if (Math.Abs(resultMax) >= Math.Abs(trussMax))
                                            {
                                                trussMax = resultMax;
                                                trussMaxDesignAssumption = designAssumption;
                                                trussMaxStage = stage;
                                            }

                                            trusUom = paratieTrussResultService.GetTrusUom();
                                        }
                                    }
                                    trussMinList.Add(strucEl, Tuple.Create(trussMaxDesignAssumption, trussMaxStage, trussMax));
                                }

                                // Slabs fill five dictionaries, one per component, and each
                                // component keeps its own peak pair.
                                if (strucEl is Slab)
                                {
                                    foreach (Tuple<DesignAssumption, Stage> key in pairDesignAssumptionStageList)
                                    {
                                        Stage stage = key.Item2;
                                        DesignAssumption designAssumption = key.Item1;

                                        ParatieSlabResultService paratieSlabResultService =
                                            ServiceLocator.AnalysisService.GetParatieSlabResultService(stage,
                                                                                                       designSection,
                                                                                                       designAssumption,
                                                                                                       strucEl,
                                                                                                       ignoreIncremental);

                                        // A single entry carries all five slab components. A
                                        // component takes part in the search only when all five
                                        // are present. The unit labels, however, are read whenever
                                        // the entry exists.
                                        Entry resultMaxSlab = paratieSlabResultService.GetMomentAResult(stage.Id, designAssumption.Id, strucEl.Id);
                                        if (resultMaxSlab != null)
                                        {
                                            if (resultMaxSlab.Moment_a != null && resultMaxSlab.Moment_b != null && resultMaxSlab.Axial != null &&
                                                resultMaxSlab.Shear_a != null && resultMaxSlab.Shear_b != null)
                                            {
                                                double slabMomentA = double.Parse(resultMaxSlab.Moment_a, CultureInfo.CurrentCulture);
                                                double slabMomentB = double.Parse(resultMaxSlab.Moment_b, CultureInfo.CurrentCulture);
                                                double slabShearA = double.Parse(resultMaxSlab.Shear_a, CultureInfo.CurrentCulture);
                                                double slabShearB = double.Parse(resultMaxSlab.Shear_b, CultureInfo.CurrentCulture);
                                                double slabAxial = double.Parse(resultMaxSlab.Axial, CultureInfo.CurrentCulture);

                                                // Worked example: pair P1 with moment A -40 and
                                                // shear A 5, and pair P2 with moment A 25 and shear
                                                // A 12, record moment A -40 from P1 and shear A 12
                                                // from P2.
                                                if (Math.Abs(slabMomentA) >= Math.Abs(slabMomentAmax))
                                                {
                                                    slabMomentAmax = slabMomentA;
                                                    slabMomentAMaxDesignAssumption = designAssumption;
                                                    slabMomentAMaxStage = stage;
                                                }
                                                if (Math.Abs(slabMomentB) >= Math.Abs(slabMomentBmax))
                                                {
                                                    slabMomentBmax = slabMomentB;
                                                    slabMomentBMaxDesignAssumption = designAssumption;
                                                    slabMomentBMaxStage = stage;
                                                }
                                                if (Math.Abs(slabShearA) >= Math.Abs(slabShearAmax))
                                                {
                                                    slabShearAmax = slabShearA;
                                                    slabShearAMaxDesignAssumption = designAssumption;
                                                    slabShearAMaxStage = stage;
                                                }
                                                if (Math.Abs(slabShearB) >= Math.Abs(slabShearBmax))
                                                {
                                                    slabShearBmax = slabShearB;
                                                    slabShearBMaxDesignAssumption = designAssumption;
                                                    slabShearBMaxStage = stage;
                                                }
                                                if (Math.Abs(slabAxial) >= Math.Abs(slabAxialmax))
                                                {
                                                    slabAxialmax = slabAxial;
                                                    slabAxialMaxDesignAssumption = designAssumption;
                                                    slabAxialMaxStage = stage;
                                                }
                                            }

                                            // Each of the three slab unit labels serves more than
                                            // one table. The two moment tables share momentUomSlab
                                            // and the two shear tables share shearUomSlab, as set
                                            // by the last slab entry read.
                                            axialUomSlab = paratieSlabResultService.GetAxialUom();
                                            shearUomSlab = paratieSlabResultService.GetShearUom();
                                            momentUomSlab = paratieSlabResultService.GetMomentUom();
                                        }
                                    }
                                    // The slab lists are written only once per element, so a slab
                                    // that appears twice in the element list keeps the values from
                                    // its first visit instead of throwing.
                                    if (!slabAxialMaxList.ContainsKey(strucEl))
                                    {
                                        slabAxialMaxList.Add(strucEl, Tuple.Create(slabAxialMaxDesignAssumption, slabAxialMaxStage, slabAxialmax));
                                    }
                                    if (!slabShearAMaxList.ContainsKey(strucEl))
                                    {
                                        slabShearAMaxList.Add(strucEl, Tuple.Create(slabShearAMaxDesignAssumption, slabShearAMaxStage, slabShearAmax));
                                    }
                                    if (!slabShearBMaxList.ContainsKey(strucEl))
                                    {
                                        slabShearBMaxList.Add(strucEl, Tuple.Create(slabShearBMaxDesignAssumption, slabShearBMaxStage, slabShearBmax));
                                    }
                                    if (!slabMomentAMaxList.ContainsKey(strucEl))
                                    {
                                        slabMomentAMaxList.Add(strucEl, Tuple.Create(slabMomentAMaxDesignAssumption, slabMomentAMaxStage, slabMomentAmax));
                                    }
                                    if (!slabMomentBMaxList.ContainsKey(strucEl))
                                    {
                                        slabMomentBMaxList.Add(strucEl, Tuple.Create(slabMomentBMaxDesignAssumption, slabMomentBMaxStage, slabMomentBmax));
                                    }
                                }
                            }
                            // The group heading appears only when at least one element list has
                            // entries. The spring-moment and ring hoop lists are not tested here,
                            // because they are always filled together with their force lists.
                            if (wireMinList.Count > 0 || waleMaxList.Count > 0 || rakerMaxList.Count > 0 || trussMinList.Count > 0 ||
                                celaForceMinList.Count > 0 || annularRingForceMinList.Count > 0 ||
                                slabShearAMaxList.Count > 0 || slabShearBMaxList.Count > 0 || slabMomentAMaxList.Count > 0 || slabMomentBMaxList.Count > 0 || slabAxialMaxList.Count > 0)
                            {
                                chapterTable = string.Empty;
                                if (reportOptions.AutomaticNumberingTitles)
                                {
                                    chapterTable = (lev1).ToString() + "." + lev2.ToString() + ". ";
                                    lev2++;
                                }
                                // Only this group heading is numbered, so the whole group of
                                // element tables takes a single lev2 value. The titles of the
                                // individual tables reach the page through the table builder.
                                reportText.Append(CreateTextWithHeading2(chapterTable + ReportWizardRes.ResourceManager.GetString("StructuralElementResultEnvelope", LanguageHandler.GetCurrentCulture())));
                            }

                            // One step of the shared progress counter comes before each element
                            // table. The spring and ring groups take two steps each and the slab
                            // group takes five, one per table.
                            if (wireMinList.Count > 0)
                            {
                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                // The element-type prefix of this title is a fixed English word
                                // and is not localised. The same holds for the tie-back, raker,
                                // spring and ring titles below.
                                string parentTitle = "FixedSupport " + ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture());
                                // The table builder receives the dictionary, the shared table
                                // counter, a title and the unit label. Its result is appended
                                // without any length test, and a spacer and a page break follow in
                                // every case.
                                reportText.Append(this.CreateStructuralElementSummaryTab(designSection, wireMinList, ref countTableT, parentTitle, forceUom));
                                reportText.Append(CreateTextParagraph(" "));
                                reportText.Append(CreateBreakPage());
                            }

                            if (waleMaxList.Count > 0)
                            {
                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                string parentTitle = "TieBack " + ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture());
                                reportText.Append(this.CreateStructuralElementSummaryTab(designSection, waleMaxList, ref countTableT, parentTitle, forceUom));
                                reportText.Append(CreateTextParagraph(" "));
                                reportText.Append(CreateBreakPage());
                            }

                            if (rakerMaxList.Count > 0)
                            {
                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                string parentTitle = "Raker " + ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture());
                                reportText.Append(this.CreateStructuralElementSummaryTab(designSection, rakerMaxList, ref countTableT, parentTitle, forceUom));
                                reportText.Append(CreateTextParagraph(" "));
                                reportText.Append(CreateBreakPage());
                            }

                            if (celaForceMinList.Count > 0)
                            {
                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                // The spring force and moment tables share one page; the break
                                // comes only after the moment table.
                                string parentTitle = "Cela " + ReportWizardRes.ResourceManager.GetString("Force", LanguageHandler.GetCurrentCulture());
                                // The force table uses forceUomCela and the moment table uses
                                // momentUomCela. Both were set by the last spring pair read.
                                reportText.Append(this.CreateStructuralElementSummaryTab(designSection, celaForceMinList, ref countTableT, parentTitle, forceUomCela));
                                reportText.Append(CreateTextParagraph(" "));

                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                parentTitle = "Cela " + ReportWizardRes.ResourceManager.GetString("Moment", LanguageHandler.GetCurrentCulture());
                                reportText.Append(this.CreateStructuralElementSummaryTab(designSection, celaMomentMinList, ref countTableT, parentTitle, momentUomCela));
                                reportText.Append(CreateTextParagraph(" "));
                                reportText.Append(CreateBreakPage());
                            }

                            if (annularRingForceMinList.Count > 0)
                            {
                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                string parentTitle = "AnnularRing " + ReportWizardRes.ResourceManager.GetString("Force", LanguageHandler.GetCurrentCulture());
                                // The ring force table and the hoop table come from dictionaries
                                // filled at the same step, so both list the same rings with the
                                // same assumption and stage.
                                reportText.Append(this.CreateStructuralElementSummaryTab(designSection, annularRingForceMinList, ref countTableT, parentTitle, forceUomAnnularRing));
                                reportText.Append(CreateTextParagraph(" "));

                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                // This title is entirely fixed text and is not read from the
                                // resource file.
                                parentTitle = "AnnularRing " + " Hoop force";
                                reportText.Append(this.CreateStructuralElementSummaryTab(designSection, annularRingHoopForceMinList, ref countTableT, parentTitle, hoopForceUomAnnularRing));
                                reportText.Append(CreateTextParagraph(" "));
                                reportText.Append(CreateBreakPage());
                            }

                            if (trussMinList.Count > 0)
                            {
                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                string parentTitle = ReportWizardRes.ResourceManager.GetString("Truss", LanguageHandler.GetCurrentCulture());
                                // The truss table is the only single element table whose content
                                // is tested for length. If it comes back empty, nothing at all is
                                // appended for struts, although the progress counter has already
                                // advanced.
                                content1 = this.CreateStructuralElementSummaryTab(designSection, trussMinList, ref countTableT, parentTitle, trusUom);
                                // An empty truss table adds neither a spacer nor a page break.
                                if (content1.Length > 0)
                                {
                                    reportText.Append(content1);
                                    reportText.Append(CreateTextParagraph(" "));
                                    reportText.Append(CreateBreakPage());
                                }
                            }

                            // The five slab lists are always filled together for each slab, so
                            // this test passes exactly when at least one slab is present.
                            if (slabAxialMaxList.Count > 0 &&
                                slabShearAMaxList.Count > 0 && slabShearBMaxList.Count > 0 &&
                                slabMomentAMaxList.Count > 0 && slabMomentBMaxList.Count > 0)
                            {
                                // The page break after the slab tables is added only if at least
                                // one of the five tables produced content.
                                bool isOK = false;

                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                // The slab tables are written in the order axial, moment A, moment
                                // B, shear A, shear B. Each one raises the progress counter
                                // whether or not it produces content.
                                var parentTitle = ReportWizardRes.ResourceManager.GetString("Slab", LanguageHandler.GetCurrentCulture()) + " " +
                                                       ReportWizardRes.ResourceManager.GetString("Axial", LanguageHandler.GetCurrentCulture());
                                content1 = CreateStructuralElementSummaryTab(designSection, slabAxialMaxList, ref countTableT, parentTitle, axialUomSlab);
                                // Worked example: if only the axial table has content, the other
                                // four add nothing, isOK is still true, and one page break closes
                                // the group.
                                if (content1.Length > 0)
                                {
                                    reportText.Append(content1);
                                    reportText.Append(CreateTextParagraph(" "));
                                    isOK = true;
                                }


                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                parentTitle = ReportWizardRes.ResourceManager.GetString("Slab", LanguageHandler.GetCurrentCulture()) + " " +
                                                       ReportWizardRes.ResourceManager.GetString("MomentA", LanguageHandler.GetCurrentCulture());
                                content1 = this.CreateStructuralElementSummaryTab(designSection, slabMomentAMaxList, ref countTableT, parentTitle, momentUomSlab);
                                if (content1.Length > 0)
                                {
                                    reportText.Append(content1);
                                    reportText.Append(CreateTextParagraph(" "));
                                    isOK = true;
                                }

                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                parentTitle = ReportWizardRes.ResourceManager.GetString("Slab", LanguageHandler.GetCurrentCulture()) + " " +
                                                       ReportWizardRes.ResourceManager.GetString("MomentB", LanguageHandler.GetCurrentCulture());
                                content1 = this.CreateStructuralElementSummaryTab(designSection, slabMomentBMaxList, ref countTableT, parentTitle, momentUomSlab);
                                if (content1.Length > 0)
                                {
                                    reportText.Append(content1);
                                    reportText.Append(CreateTextParagraph(" "));
                                    isOK = true;
                                }

                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                parentTitle = ReportWizardRes.ResourceManager.GetString("Slab", LanguageHandler.GetCurrentCulture()) + " " +
                                                       ReportWizardRes.ResourceManager.GetString("ShearA", LanguageHandler.GetCurrentCulture());
                                content1 = this.CreateStructuralElementSummaryTab(designSection, slabShearAMaxList, ref countTableT, parentTitle, shearUomSlab);
                                if (content1.Length > 0)
                                {
                                    reportText.Append(content1);
                                    reportText.Append(CreateTextParagraph(" "));
                                    isOK = true;
                                }

                                _resetEvent.Set();
                                _currentPercentage += 1;
                                _resetEvent.Reset();

                                parentTitle = ReportWizardRes.ResourceManager.GetString("Slab", LanguageHandler.GetCurrentCulture()) + " " +
                                                       ReportWizardRes.ResourceManager.GetString("ShearB", LanguageHandler.GetCurrentCulture());
                                content1 = this.CreateStructuralElementSummaryTab(designSection, slabShearBMaxList, ref countTableT, parentTitle, shearUomSlab);
                                if (content1.Length > 0)
                                {
                                    reportText.Append(content1);
                                    reportText.Append(CreateTextParagraph(" "));
                                    isOK = true;
                                }

                                if (isOK)
                                    reportText.Append(CreateBreakPage());
                            }
                        }
                        #endregion Support Element Envelope

                    }
                }
            }

            // Copies the local counters and image list back to the caller only after every section
            // is built.
            countImage = countImageT;
            // A new list is assigned, so the caller's reference points to a fresh list and not to
            // the local copy.
            imagePathList = new List<string>(imagePathListT);
            // The table counter is copied back last. Any builder above may have advanced it,
            // including those whose output was empty.
            countTable = countTableT;

            // Besides this string, the caller sees the results through the ref parameters: lev1
            // and lev2 directly, and the image counter, table counter and image list through the
            // copies written back above. The shared progress counter has also moved by one step
            // per summary table.
            return reportText.ToString();
        }
    }
}
