/*
 * Assembles the nominal-analysis results chapter for one design section as a single string by
 * appending the output of many heading, table and chart builders in a fixed order. The design
 * assumption list is walked four separate times: displacement, beam results, combined wall
 * results, then structural elements, soil, thrust and seepage. Every pass skips assumptions that
 * are not nominal. Heading numbers come from lev1, lev2 and lev3, which are shared by ref with the
 * caller and with helpers such as CreateWallGraphSection, so each block must read and advance them
 * in turn. Table and image counters and the image path list travel through the builders' ref
 * parameters as local copies, while _resetEvent and _currentPercentage carry progress for whoever
 * observes them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using log4net;
using ParatieAnalysis.Result;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Builds the results chapter for every nominal design assumption of the section and
        /// returns it as one string. The ref counters and the image path list are only written back
        /// at the very end, so callers see no change if an exception is thrown partway through.
        /// </summary>
        public string CreateContentAnalysisNominal(DesignSection designSection, string tempFolder, ref List<string> imagePathList, ref int countImage, ref int countTable, ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            // Collects every heading, table, chart and page break in the order they are produced.
            // The sequence of Append calls below is therefore the reading order of the chapter.
            StringBuilder sb = new StringBuilder();

            // Image numbers come from this copy. Some are taken here just before a chart is built,
            // and others inside builders that receive the counter by ref.
            int localCountImage = countImage;
            // Works on a copy of the caller's list, and the caller's reference is only replaced
            // with a fresh copy at the end. Paths added during the build therefore never touch the
            // list the caller passed in until the method finishes.
            List<string> localImagePathList = new List<string>(imagePathList);
            // Every table, chart and preview builder gets this counter by ref. Caption numbers
            // therefore keep rising across all blocks of the chapter in the order the builders
            // run.
            int localCountTable = countTable;


            // Holds the numbering prefix for the next heading. Most blocks clear it and rebuild it
            // only when AutomaticNumberingTitles is on, so with numbering off the headings carry
            // no prefix.
            string localCount = string.Empty;

            // A chart file name is built as nameImg, then the image number, then typeImgPng, so
            // image 7 becomes img_7.png. The same three parts are joined with tempFolder when the
            // path is recorded.
            string nameImg = "img_";
            string typeImgPng = ".png";

            // Scratch strings reused by every block: title holds heading text, and input holds a
            // resource key or the prefix of one.
            string title = string.Empty;
            string input = string.Empty;

            // Starting the chapter moves to the next top-level number and resets both sub-levels
            // to 1. With lev1 at 3, the chapter heading becomes "4. " and its first subsection
            // becomes "4.1.".
            if (reportOptions.AutomaticNumberingTitles)
            {
                lev1++;
                lev2 = 1;
                lev3 = 1;
                localCount = lev1.ToString() + ". ";
            }

            // With no stage list, the whole chapter is skipped, including its heading, and the
            // counters go back to the caller unchanged apart from the title levels already
            // advanced above.
            if (designSection.StageList != null)
            {
                // The heading text comes from the localized resources for the current culture,
                // like every other heading word here. The chapter heading is written once, before
                // any assumption is visited.
                sb.Append(CreateTextWithHeading1(localCount + ReportWizardRes.ResourceManager.GetString("GraphResults", LanguageHandler.GetCurrentCulture())));

                // First pass, covering displacement. Each nominal assumption gets tables, then
                // charts, then envelopes, in that order.
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    if (designAssumption.IsNominal)
                    {
                        // Set, increment and then Reset around _currentPercentage lets a waiting
                        // progress reader wake and see the step. The same triple is repeated
                        // wherever a unit of work starts.
                        _resetEvent.Set();
                        _currentPercentage++;
                        _resetEvent.Reset();

                        // The subsection number is only built when at least one of these result
                        // kinds is requested. Otherwise localCount keeps its earlier value, which
                        // at this point is still the chapter-level "N. " prefix.
                        if (reportOptions.InsertDisplacementDescription || reportOptions.InsertMomentDescription || reportOptions.InsertShearDescription || reportOptions.InsertHoopForceDescription || reportOptions.InsertCWallResultDescription)
                        {
                            localCount = string.Empty;
                            if (reportOptions.AutomaticNumberingTitles)
                            {
                                // With lev1 at 4 and lev2 at 1 this gives "4.1. ", which becomes
                                // the prefix of the assumption heading written next.
                                localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                            }
                        }

                        // This subsection heading is written even when the displacement block
                        // below adds nothing. Note that lev2 is not advanced here, so the next
                        // lev2++ section may share the same second-level number.
                        sb.Append(CreateTextWithHeading2(localCount + ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + designAssumption.Name));

                        if (reportOptions.InsertDisplacementDescription)
                        {
                            // Rebuilt for every assumption. Y displacement is always present, and
                            // the list drives the charts and envelopes below, but not the
                            // per-stage tables.
                            List<ResultType> resultTypeList = new List<ResultType>();
                            resultTypeList.Add(ResultType.YDISPLACEMENT);

                            // Vertical displacement is only reported when the analysis has the Z
                            // degree of freedom active. Otherwise only Y is tabled and charted.
                            if (designSection.AnalysisProperty.ZDofActive)
                            {
                                resultTypeList.Add(ResultType.ZDISPLACEMENT);
                            }

                            // Tables are ordered by stage first and wall second. Two stages with
                            // walls A and B give stage 1 A, stage 1 B, stage 2 A, stage 2 B.
                            foreach (Stage stage in designSection.StageList)
                            {
                                if (reportOptions.InsertTableResult)
                                {
                                    // A null wall list leaves this stage without tables, but later
                                    // stages are still visited.
                                    List<Wall> wallList = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
                                    if (wallList != null)
                                    {
                                        foreach (Wall wall in wallList)
                                        {
                                            // The validity check does not depend on the wall, so
                                            // when the results for this assumption are invalid,
                                            // every wall in every stage is skipped.
                                            if (wall.IsEnabled && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                            {
                                                // Joins localized words with the assumption name,
                                                // the wall's WallPlacement text and the stage name.
                                                // The result is then numbered at the third level.
                                                title = ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Displacement", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " - " + wall.WallPlacement.ToString() + " " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + ": " + stage.Name;

                                                localCount = string.Empty;
                                                if (reportOptions.AutomaticNumberingTitles)
                                                {
                                                    // The number is formatted before lev3 is increased,
                                                    // so the first table of a subsection gets "…1." and
                                                    // the next heading gets "…2.".
                                                    localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                    lev3++;
                                                }

                                                // The heading is written before the progress step
                                                // and before the table, so it appears even when the
                                                // table builder returns nothing.
                                                sb.Append(CreateTextWithHeading3(localCount + title));

                                                _resetEvent.Set();
                                                _currentPercentage++;
                                                _resetEvent.Reset();

                                                // The table builder advances localCountTable itself
                                                // through the ref parameter. Captions numbered later
                                                // continue from that value.
                                                sb.Append(CreateDisplacementTab(stage, designAssumption, wall, ref localCountTable));
                                                // Each displacement table is closed by its own page
                                                // break, so every wall of every stage begins on a
                                                // fresh page.
                                                sb.Append(CreateBreakPage(false));
                                            }
                                        }
                                    }
                                }
                            }

                            // Charts come after all tables of the assumption, one set per listed
                            // result type. With ZDofActive on, the Y set is followed by the Z set.
                            if (reportOptions.InsertGraphResult)
                            {
                                foreach (ResultType resultType in resultTypeList)
                                {
                                    // In preview mode, one combined preview replaces the per-stage
                                    // charts for each result type. The stage loop in the else
                                    // branch only runs when preview is off and InsertStage is on.
                                    if (reportOptions.InsertImagePreviewDescription)
                                    {
                                        // Each result type takes its own third-level number for
                                        // its preview heading.
                                        localCount = string.Empty;
                                        if (reportOptions.AutomaticNumberingTitles)
                                        {
                                            localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                            lev3++;
                                        }

                                        // The preview heading uses one resource key for both Y and
                                        // Z. Two result types therefore give two headings with the
                                        // same words and different numbers.
                                        sb.Append(CreateTextWithHeading3(localCount + ReportWizardRes.ResourceManager.GetString("DisplacementGraphInTable", LanguageHandler.GetCurrentCulture())));

                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();

                                        // The preview builder reserves its own image numbers and
                                        // paths through the ref arguments. No file is added here.
                                        string text = CreatePreviewImages(resultType, designSection, designAssumption, null, string.Empty, tempFolder, reportOptions, ref localCountTable, ref localImagePathList, ref localCountImage);

                                        // An empty preview adds no content, yet the page break
                                        // below is still written and the third-level number is
                                        // already spent.
                                        if (text != string.Empty)
                                        {
                                            sb.Append(text);
                                        }

                                        sb.Append(CreateBreakPage(false));
                                    }
                                    else if (reportOptions.InsertStage)
                                    {
                                        // Every stage gets a numbered heading before anyone knows
                                        // whether its chart will exist.
                                        foreach (Stage stage in designSection.StageList)
                                        {
                                            localCount = string.Empty;
                                            if (reportOptions.AutomaticNumberingTitles)
                                            {
                                                localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                lev3++;
                                            }

                                            // Selects the localized resource key prefix. Any type
                                            // other than Y_DIS is treated as Z here, because the
                                            // list only ever holds Y_DIS and Z_DIS.
                                            input = resultType == ResultType.YDISPLACEMENT ? "Y-" : "Z-";

                                            // The stage label is the literal " - Stage: " rather
                                            // than a resource string, so it is not translated with
                                            // the rest of the heading.
                                            sb.Append(CreateTextWithHeading3(localCount + ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(input + "Displacement", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " - Stage: " + stage.Name));

                                            _resetEvent.Set();
                                            _currentPercentage++;
                                            _resetEvent.Reset();

                                            // Reserves the next image number before the file name
                                            // is built, so the chart file name and the path
                                            // recorded afterwards match. For example, with
                                            // localCountImage at 6 the chart is written as
                                            // img_7.png.
                                            localCountImage++;

                                            // The builder gets the file name and tempFolder, plus
                                            // the table counter by ref for any caption it numbers.
                                            string graphHtml = CreateDisplacementGraph(resultType, stage, designAssumption, null, nameImg + localCountImage.ToString() + typeImgPng, tempFolder, reportOptions, ref localCountTable);
                                            if (graphHtml != string.Empty)
                                            {
                                                sb.Append(graphHtml);
                                                // The path is recorded only when HTML came back, so
                                                // the list names only files whose charts were placed
                                                // in the report.
                                                localImagePathList.Add(Path.Combine(tempFolder, nameImg + localCountImage.ToString() + typeImgPng));
                                                sb.Append(CreateBreakPage(false));
                                            }
                                            else
                                            {
                                                // Gives the number back when no chart was produced,
                                                // so the image files stay consecutive with no gaps.
                                                // The heading above has already been written and
                                                // lev3 has already advanced.
                                                localCountImage--;
                                            }
                                        }
                                    }
                                }
                            }

                            // Envelopes close the displacement pass and reuse the same result type
                            // list, so Z envelopes appear only when ZDofActive is on.
                            if (reportOptions.InsertEnvelopeDescription)
                            {
                                // Always true inside this block, because the enclosing loop only
                                // handles nominal assumptions. The flag is kept as the value
                                // passed to the envelope builders.
                                bool nominal = false;

                                if (designAssumption.IsNominal)
                                {
                                    nominal = true;
                                }


                                // Envelopes use every wall of the section rather than the walls of
                                // a single stage, and one envelope is produced per wall and result
                                // type.
                                List<Wall> wallList = ServiceLocator.MainModelService.GetAllWallsByDesignSection(designSection);

                                // The envelope subsection heading is only emitted when a table or
                                // graph could follow. lev2++ here opens a new second-level number
                                // and restarts lev3 at 1.
                                if (wallList != null && wallList.Count > 0 && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                {
                                    // With lev2 at 1 this heading becomes "N.2. ", and the
                                    // third-level entries under it restart at N.2.1.
                                    if (reportOptions.InsertTableResult || reportOptions.InsertGraphResult)
                                    {
                                        localCount = string.Empty;
                                        if (reportOptions.AutomaticNumberingTitles)
                                        {
                                            lev2++;
                                            localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                            lev3 = 1;
                                        }


                                        sb.Append(CreateTextWithHeading2(localCount + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Displacement", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name));
                                    }

                                    // Walls form the outer loop and result types the inner one.
                                    // Two walls with Y and Z give wall A Y, wall A Z, wall B Y,
                                    // wall B Z.
                                    if (reportOptions.InsertTableResult)
                                    {
                                        foreach (Wall wall in wallList)
                                        {
                                            foreach (ResultType resultType in resultTypeList)
                                            {
                                                localCount = string.Empty;
                                                if (reportOptions.AutomaticNumberingTitles)
                                                {
                                                    // lev3 is consumed even when the envelope table
                                                    // comes back empty and its heading is skipped, so a
                                                    // missing table leaves a gap in the numbering.
                                                    localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                    lev3++;
                                                }


                                                // The builder receives the nominal flag and advances
                                                // the table counter by ref, even for a table that
                                                // comes back empty.
                                                string text = CreateDisplacementEnvelopeTable(resultType, designSection, designAssumption, wall, tempFolder, reportOptions, ref localCountTable, nominal);

                                                if (text != string.Empty)
                                                {
                                                    // The heading is written only once the table text is
                                                    // known to be non-empty. Its key is "Y-Displacement"
                                                    // or "Z-Displacement" depending on the result type.
                                                    sb.Append(CreateTextWithHeading3(localCount + ReportWizardRes.ResourceManager.GetString("EnvelopeTable", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(((resultType == ResultType.YDISPLACEMENT ? "Y-" : "Z-") + "Displacement"), LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " " + wall.Name));
                                                    sb.Append(text);
                                                    sb.Append(CreateBreakPage(false));
                                                }
                                            }
                                        }
                                    }

                                    if (reportOptions.InsertGraphResult)
                                    {
                                        // This holds here, because the enclosing check already
                                        // requires at least one wall in the section.
                                        if (wallList.Count > 0)
                                        {
                                            // One envelope graph per result type, not one per
                                            // wall.
                                            foreach (ResultType resultType in resultTypeList)
                                            {
                                                localCount = string.Empty;
                                                if (reportOptions.AutomaticNumberingTitles)
                                                {
                                                    localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                    lev3++;
                                                }

                                                // Saves the image counter because the envelope graph
                                                // builder may reserve numbers through the ref
                                                // parameter. If it returns nothing, the counter is
                                                // restored so no image numbers are wasted.
                                                int localBackupCountImage = localCountImage;

                                                // Only the first wall is passed. The envelope graph
                                                // is built for the whole section, and the wall
                                                // argument serves as the reference.
                                                string graphText = CreateDisplacementEnvelopeGraph(resultType, designSection, wallList[0], tempFolder, reportOptions, ref localCountImage, ref localImagePathList, ref localCountTable, nominal);
                                                if (graphText != string.Empty)
                                                {
                                                    // The third-level number taken above is spent even
                                                    // when this heading is skipped, so an empty graph
                                                    // leaves a gap in the numbering.
                                                    sb.Append(CreateTextWithHeading3(localCount + ReportWizardRes.ResourceManager.GetString("EnvelopeGraphDisplacement", LanguageHandler.GetCurrentCulture())));
                                                    sb.Append(graphText);
                                                }
                                                else
                                                {
                                                    localCountImage = localBackupCountImage;
                                                }

                                                // The page break comes after each result type
                                                // whether or not a graph was produced.
                                                sb.Append(CreateBreakPage(false));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


                // The beam results block is only reached when the section has wall elements, and
                // this list is also used below for the per-element envelope tables.
                List<WallElement> wallElementList = ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(designSection);
                // Second pass, covering beam results. It is skipped entirely when the section has
                // no wall elements, even if moment or shear output is requested.
                if (wallElementList.Count > 0)
                {
                    foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                    {
                        if (designAssumption.IsNominal)
                        {
                            // One progress step per nominal assumption in this pass, taken even
                            // when no beam output is requested.
                            _resetEvent.Set();
                            _currentPercentage++;
                            _resetEvent.Reset();



                            // AxialDescription counts here, unlike the condition in the first
                            // block, so the beam heading can appear even when only axial force was
                            // requested.
                            if (reportOptions.InsertMomentDescription || reportOptions.InsertShearDescription || reportOptions.InsertHoopForceDescription || reportOptions.InsertAxialDescription)
                            {
                                localCount = string.Empty;
                                if (reportOptions.AutomaticNumberingTitles)
                                {
                                    // Each nominal assumption opens its own beam subsection. With
                                    // lev2 at 2 the heading reads "N.3. " and its entries start at
                                    // N.3.1.
                                    lev2++;
                                    lev3 = 1;
                                    localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                }
                                title = localCount + ReportWizardRes.ResourceManager.GetString("BeamResults", LanguageHandler.GetCurrentCulture());

                                sb.Append(CreateTextWithHeading2(title));
                            }

                            // Beam tables are listed by stage and then by wall. Each table gets a
                            // numbered heading, a progress step and a page break.
                            foreach (Stage stage in designSection.StageList)
                            {
                                List<Wall> wallList = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
                                if (wallList != null)
                                {
                                    foreach (Wall wall in wallList)
                                    {
                                        // A beam table is written for each enabled wall in each
                                        // stage, with the same assumption-wide validity check as
                                        // before.
                                        if (wall.IsEnabled && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                        {
                                            // The same flag test as for the heading is repeated
                                            // for each wall, so no beam table appears when only
                                            // displacement or other outputs are requested.
                                            if (reportOptions.InsertMomentDescription || reportOptions.InsertShearDescription || reportOptions.InsertHoopForceDescription || reportOptions.InsertAxialDescription)
                                            {
                                                if (reportOptions.InsertTableResult)
                                                {
                                                    localCount = string.Empty;
                                                    if (reportOptions.AutomaticNumberingTitles)
                                                    {
                                                        localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                        lev3++;
                                                    }
                                                    title = ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " +
                                                              ReportWizardRes.ResourceManager.GetString("BeamResults", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + ": " + stage.Name;


                                                    sb.Append(CreateTextWithHeading3(localCount + title));

                                                    _resetEvent.Set();
                                                    _currentPercentage++;
                                                    _resetEvent.Reset();

                                                    // One beam table per enabled wall and stage,
                                                    // whichever of the moment, shear, hoop or axial
                                                    // flags allowed it.
                                                    sb.Append(CreateBeamTab(stage, designAssumption, wall, ref localCountTable));
                                                    sb.Append(CreateBreakPage(false));
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            {
                                // The order in which types are added fixes the order of the chart
                                // sections in the report: moment, shear, axial, hoop, then the
                                // slab moment and shear.
                                List<ResultType> resultTypeList = new List<ResultType>();
                                // The moment flag adds the wall beam moment here and, further
                                // down, the slab moment when the project has slabs. The shear flag
                                // works the same way.
                                if (reportOptions.InsertMomentDescription)
                                {
                                    resultTypeList.Add(ResultType.BEAM_MOMENT);
                                }
                                if (reportOptions.InsertShearDescription)
                                {
                                    resultTypeList.Add(ResultType.BEAM_SHEAR);
                                }

                                // Axial force charts need the Z degree of freedom. If it is
                                // inactive, N is dropped even when requested.
                                if (designSection.AnalysisProperty.ZDofActive && reportOptions.InsertAxialDescription)
                                {
                                    resultTypeList.Add(ResultType.BEAM_AXIAL);
                                }

                                // Hoop force only exists for axisymmetric sections.
                                if (designSection.Axisymm)
                                {
                                    if (reportOptions.InsertHoopForceDescription)
                                    {
                                        resultTypeList.Add(ResultType.BEAM_HOOP_FORCE);
                                    }
                                }

                                // Slab charts depend on the whole project having any slab, not
                                // just this section. They follow the moment and shear flags.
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

                                // Charts follow all beam tables of this assumption, one section
                                // per listed result type in list order.
                                if (reportOptions.InsertGraphResult)
                                {
                                    foreach (ResultType resultType in resultTypeList)
                                    {
                                        // This is checked again per type, because the list may
                                        // also contain entries that the option object maps to
                                        // other flags.
                                        if (reportOptions.InsertDescription(resultType))
                                        {
                                            if (!reportOptions.InsertImagePreviewDescription)
                                            {
                                                // lev1 and lev2 are passed by value and only lev3 by
                                                // ref. The helper numbers at third level and cannot
                                                // open a new subsection.
                                                CreateWallGraphSection(resultType, ref sb, lev1, lev2, ref lev3, nameImg, typeImgPng, tempFolder, ref localCountTable, ref localCountImage, ref localImagePathList, designSection, designAssumption, reportOptions);
                                            }
                                            else
                                            {
                                                // The preview helper takes the same arrangement of
                                                // lev1, lev2 and ref lev3, so either path carries on
                                                // the third-level numbering of this subsection.
                                                CreatePreviewImagesSection(resultType, ref sb, lev1, lev2, ref lev3, designSection, designAssumption, null, string.Empty, tempFolder, reportOptions, ref localCountTable, ref localImagePathList, ref localCountImage);
                                            }
                                        }
                                    }
                                }

                                {
                                    // True here, because this pass only enters nominal
                                    // assumptions. The value is passed to the envelope table and
                                    // graph builders.
                                    bool nominal = false;
                                    if (designAssumption.IsNominal)
                                    {
                                        nominal = true;
                                    }
                                    // The envelope part is only entered with valid results for
                                    // this assumption, so invalid results produce no envelope
                                    // heading at all.
                                    if (reportOptions.InsertEnvelopeDescription && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                    {
                                        // The envelope heading needs at least one beam flag and
                                        // either table or graph output. The table and graph loops
                                        // below check their own conditions separately.
                                        if (reportOptions.InsertMomentDescription || reportOptions.InsertShearDescription || reportOptions.InsertHoopForceDescription || reportOptions.InsertAxialDescription)
                                        {
                                            if (reportOptions.InsertTableResult || reportOptions.InsertGraphResult)
                                            {
                                                localCount = string.Empty;
                                                if (reportOptions.AutomaticNumberingTitles)
                                                {
                                                    lev2++;
                                                    lev3 = 1;
                                                    localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                                }
                                                title = localCount + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " +
                                                         ReportWizardRes.ResourceManager.GetString("BeamResults", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name;


                                                sb.Append(CreateTextWithHeading2(title));
                                            }
                                        }

                                        // Envelopes use the same result type list as the charts,
                                        // so slab types and the axial type appear here under the
                                        // same conditions as above.
                                        foreach (ResultType resultType in resultTypeList)
                                        {
                                            if (reportOptions.InsertDescription(resultType))
                                            {
                                                if (reportOptions.InsertTableResult)
                                                {
                                                    // The number and heading are only consumed when the
                                                    // element's table is non-empty, unlike the
                                                    // displacement envelope, so lev3 has no gaps here.
                                                    localCount = string.Empty;

                                                    // Every wall element of the section is tabled for
                                                    // each result type, with elements as the inner loop.
                                                    // Two types over three elements give up to six
                                                    // tables.
                                                    foreach (WallElement wallElement in wallElementList)
                                                    {
                                                        string text = CreateWallEnvelopeTable(resultType, designSection, designAssumption, wallElement, tempFolder, reportOptions, ref localCountTable, nominal);

                                                        if (text != string.Empty)
                                                        {
                                                            localCount = string.Empty;
                                                            if (reportOptions.AutomaticNumberingTitles)
                                                            {
                                                                localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                                lev3++;
                                                            }

                                                            // Compares by reference to skip the break before the
                                                            // first element. If the same element appears twice
                                                            // in the list, its second occurrence also gets no
                                                            // break.
                                                            if (wallElement != wallElementList[0])
                                                            {
                                                                sb.Append(CreateBreakPage(false));
                                                            }

                                                            // Resource key built by concatenation, for example
                                                            // "EnvelopeTable" followed by the result type label.
                                                            // A type without a matching key gives a null lookup,
                                                            // which shows as an empty string in the title.
                                                            input = "EnvelopeTable" + GetResultTypeLabel(resultType);

                                                            title = ReportWizardRes.ResourceManager.GetString(input, LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " " + wallElement.Name;

                                                            sb.Append(CreateTextWithHeading3(localCount + title));
                                                            sb.Append(text);
                                                        }
                                                    }
                                                }

                                                // A result type's envelope graph follows all of that
                                                // type's element tables.
                                                if (reportOptions.InsertGraphResult)
                                                {
                                                    if (wallElementList.Count > 0)
                                                    {
                                                        // Graph built once per result type using the first
                                                        // wall element as the reference. The Count check
                                                        // always holds inside this block.
                                                        string text = CreateWallEnvelopeGraph(resultType, designSection, wallElementList[0], tempFolder, reportOptions, ref localCountImage, ref localImagePathList, ref localCountTable, nominal);
                                                        if (text != string.Empty)
                                                        {
                                                            localCount = string.Empty;
                                                            if (reportOptions.AutomaticNumberingTitles)
                                                            {
                                                                localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                                lev3++;
                                                            }

                                                            // The break before the heading only happens when a
                                                            // graph exists. The unconditional break after it
                                                            // means two breaks can follow in a row.
                                                            sb.Append(CreateBreakPage(false));

                                                            input = "EnvelopeGraph" + GetResultTypeLabel(resultType);

                                                            sb.Append(CreateTextWithHeading3(localCount + ReportWizardRes.ResourceManager.GetString(input, LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name));
                                                            sb.Append(text);
                                                        }

                                                        // This closing break is written whether or not a
                                                        // graph came back, so an empty graph still ends the
                                                        // page.
                                                        sb.Append(CreateBreakPage(false));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Third pass, covering combined wall results. It runs only when the section has
                // combined wall elements and the combined wall option is set.
                List<CombinedWallElement> combinedWallElementList = ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(designSection);
                if (combinedWallElementList.Count > 0)
                {
                    if (reportOptions.InsertCWallResultDescription)
                    {
                        // A fixed set of combined wall quantities, stresses first and then
                        // internal forces. Unlike the beam list, it ignores the per-type
                        // description flags.
                        ResultType[] graphTypes = { ResultType.AXIAL_LEFT_LEG, ResultType.AXIAL_RIGHT_LEG, ResultType.JOINT_UNIT_SHEAR_FORCE, 
                                                           ResultType.CWALL_MOMENT, ResultType.ONE_LEG_MOMENT, ResultType.ONE_LEG_SHEAR };
                        // Each nominal assumption gets one combined wall subsection, holding
                        // per-stage tables, the six fixed chart types and the envelopes.
                        foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                        {
                            if (designAssumption.IsNominal)
                            {
                                _resetEvent.Set();
                                _currentPercentage++;
                                _resetEvent.Reset();

                                localCount = string.Empty;
                                if (reportOptions.AutomaticNumberingTitles)
                                {
                                    // Each nominal assumption opens a new second-level combined
                                    // wall subsection and restarts the third level.
                                    lev2++;
                                    lev3 = 1;
                                    localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                }
                                // With lev2 at 4 this heading becomes "N.5. ", and its tables
                                // begin at N.5.1.
                                title = localCount + ReportWizardRes.ResourceManager.GetString("CWallResults", LanguageHandler.GetCurrentCulture());

                                sb.Append(CreateTextWithHeading2(title));
                                // Declared outside the stage loop and set just before the envelope
                                // part, where it is always true because only nominal assumptions
                                // reach here.
                                bool nominal;
                                // Tables are listed by stage and then by wall. Each table gets a
                                // numbered heading, a progress step and a page break.
                                foreach (Stage stage in designSection.StageList)
                                {
                                    List<Wall> wallList = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
                                    if (wallList != null)
                                    {
                                        foreach (Wall wall in wallList)
                                        {
                                            if (wall.IsEnabled && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                            {
                                                if (reportOptions.InsertTableResult)
                                                {
                                                    localCount = string.Empty;
                                                    if (reportOptions.AutomaticNumberingTitles)
                                                    {
                                                        localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                        lev3++;
                                                    }
                                                    title = ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " +
                                                                  ReportWizardRes.ResourceManager.GetString("CWallResults", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + ": " + stage.Name;


                                                    sb.Append(CreateTextWithHeading3(localCount + title));

                                                    _resetEvent.Set();
                                                    _currentPercentage++;
                                                    _resetEvent.Reset();

                                                    // One combined wall table per enabled wall and
                                                    // stage, advancing the table counter by ref.
                                                    sb.Append(CreateCombinedWallTab(stage, designAssumption, wall, ref localCountTable));
                                                    sb.Append(CreateBreakPage(false));
                                                }
                                            }
                                        }
                                    }
                                }

                                // With graphs on, every assumption gets six chart sections in
                                // array order. Each is handed to the chart or the preview helper,
                                // and either one advances lev3 by ref.
                                if (reportOptions.InsertGraphResult)
                                {
                                    for (int i = 0; i < graphTypes.Length; i++)
                                    {
                                        if (!reportOptions.InsertImagePreviewDescription)
                                        {
                                            CreateWallGraphSection(graphTypes[i], ref sb, lev1, lev2, ref lev3, nameImg, typeImgPng, tempFolder, ref localCountTable, ref localCountImage, ref localImagePathList, designSection, designAssumption, reportOptions);
                                        }
                                        else
                                        {
                                            CreatePreviewImagesSection(graphTypes[i], ref sb, lev1, lev2, ref lev3, designSection, designAssumption, null, string.Empty, tempFolder, reportOptions, ref localCountTable, ref localImagePathList, ref localCountImage);
                                        }
                                    }
                                }

                                {
                                    nominal = false;
                                    if (designAssumption.IsNominal)
                                    {
                                        nominal = true;
                                    }
                                    // Envelopes need both the envelope option and valid results
                                    // for the assumption. Without valid results no envelope
                                    // heading, table or graph is written.
                                    if (reportOptions.InsertEnvelopeDescription && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                    {
                                        // The heading condition checks the beam-style flags
                                        // (moment, shear, hoop). With none of them set, the
                                        // envelope tables below still print with no heading.
                                        if (reportOptions.InsertMomentDescription || reportOptions.InsertShearDescription || reportOptions.InsertHoopForceDescription)
                                        {
                                            // With lev2 at 5 this heading becomes "N.6. ", and its
                                            // entries start again at N.6.1.
                                            if (reportOptions.InsertTableResult || reportOptions.InsertGraphResult)
                                            {
                                                localCount = string.Empty;
                                                if (reportOptions.AutomaticNumberingTitles)
                                                {
                                                    lev2++;
                                                    lev3 = 1;
                                                    localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                                }
                                                title = localCount + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " +
                                                         ReportWizardRes.ResourceManager.GetString("CWallResults", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name;


                                                sb.Append(CreateTextWithHeading2(title));
                                            }
                                        }

                                        // Output is grouped by result type: all element tables for
                                        // one type, then that type's graph, then the next type.
                                        for (int i = 0; i < graphTypes.Length; i++)
                                        {
                                            if (reportOptions.InsertTableResult)
                                            {
                                                localCount = string.Empty;

                                                foreach (CombinedWallElement wallElement in combinedWallElementList)
                                                {
                                                    // A number is taken for every element before its
                                                    // table is known, so empty tables still use up lev3
                                                    // values. The page break also comes before the empty
                                                    // check.
                                                    localCount = string.Empty;
                                                    if (reportOptions.AutomaticNumberingTitles)
                                                    {
                                                        localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                        lev3++;
                                                    }

                                                    // Elements are compared with the first list entry by
                                                    // reference. The first element's table therefore
                                                    // starts without a break, and each later element
                                                    // gets one before it.
                                                    if (wallElement != combinedWallElementList[0])
                                                    {
                                                        sb.Append(CreateBreakPage(false));
                                                    }

                                                    string text = CreateWallEnvelopeTable(graphTypes[i], designSection, designAssumption, wallElement, tempFolder, reportOptions, ref localCountTable, nominal);

                                                    if (text != string.Empty)
                                                    {
                                                        // The key is "EnvelopeTable" followed by the label
                                                        // from GetResultTypeLabel, the same key scheme the
                                                        // beam envelope tables use.
                                                        string graphLabel = "EnvelopeTable" + GetResultTypeLabel(graphTypes[i]);

                                                        title = ReportWizardRes.ResourceManager.GetString(graphLabel, LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " " + wallElement.Name;


                                                        sb.Append(CreateTextWithHeading3(localCount + title));
                                                        sb.Append(text);
                                                    }
                                                }
                                            }

                                            // A type's graph heading takes the next third-level
                                            // number after that type's element tables.
                                            if (reportOptions.InsertGraphResult)
                                            {
                                                localCount = string.Empty;
                                                if (reportOptions.AutomaticNumberingTitles)
                                                {
                                                    localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                    lev3++;
                                                }


                                                // Unlike the beam envelope, the number and leading
                                                // break are consumed even when no graph is returned.
                                                sb.Append(CreateBreakPage(false));

                                                // The first combined element stands for the whole
                                                // set, and one graph is built per result type.
                                                string text = CreateWallEnvelopeGraph(graphTypes[i], designSection, combinedWallElementList[0], tempFolder, reportOptions, ref localCountImage, ref localImagePathList, ref localCountTable, nominal);
                                                if (text != string.Empty)
                                                {
                                                    string localResLabel = GetResultTypeLabel(graphTypes[i]);

                                                    // This uses the bare result type label as the
                                                    // resource key, with no "EnvelopeGraph" prefix as in
                                                    // the beam envelope.
                                                    sb.Append(CreateTextWithHeading3(localCount + ReportWizardRes.ResourceManager.GetString(localResLabel, LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name));

                                                    sb.Append(text);
                                                }

                                                // A second break closes each result type, so a type
                                                // with no graph still leaves two breaks in a row in
                                                // the output.
                                                sb.Append(CreateBreakPage(false));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }



                // The remaining blocks (structural elements, soil, thrust, seepage) run once per
                // nominal assumption, in this fixed order.
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    // Fourth pass. For one nominal assumption it writes structural elements, then
                    // slabs, soil tables and charts, thrust and seepage, before moving on to the
                    // next assumption.
                    if (designAssumption.IsNominal)
                    {
                        localCount = string.Empty;

                        // This heading bumps lev2 but does not reset lev3, so the following
                        // third-level numbers continue from the previous subsection.
                        if (reportOptions.InsertOtherResultDescription || reportOptions.InsertWireDescription)
                        {
                            if (reportOptions.AutomaticNumberingTitles)
                            {
                                lev2++;
                                localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                            }
                            title = localCount + ReportWizardRes.ResourceManager.GetString("Results", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture());

                            // The heading is written only when structural element output is
                            // requested. The tables below are still checked wall by wall.
                            sb.Append(CreateTextWithHeading2(title));
                        }


                        // Records whether anything was written for the left wall. In the shown
                        // code it is only ever assigned and never read.
                        bool leftAdded = false;

                        // The left wall block needs a non-null, enabled wall and valid results for
                        // the assumption. Otherwise nothing is written for the supports on that
                        // wall.
                        if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                        {
                            if (reportOptions.InsertWireDescription)
                            {
                                _resetEvent.Set();
                                _currentPercentage++;
                                _resetEvent.Reset();

                                // Every tie-back attached to the left wall is written in list
                                // order, each followed by its own spacer pair.
                                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                {
                                    // Tie-backs are matched to the left wall by Id. A null Wall is
                                    // guarded here, but the matching checks in the branches below
                                    // dereference Wall with no null check.
                                    if (structuralElement is TieBack && structuralElement.Wall != null && structuralElement.Wall.Id == designSection.WallLeft.Id)
                                    {
                                        if (!leftAdded)
                                        {
                                            leftAdded = true;
                                        }

                                        // Tie-back tables are appended even when empty. The other
                                        // element kinds below are collected first and only written
                                        // if at least one table is non-empty.
                                        sb.Append(CreateWireTab(designSection, designAssumption, structuralElement, ref localCountTable));

                                        // The two empty paragraphs serve as spacing after each
                                        // tie-back table.
                                        sb.Append(CreateTextParagraph(""));
                                        sb.Append(CreateTextParagraph(""));
                                    }
                                }
                            }

                            if (reportOptions.InsertOtherResultDescription)
                            {
                                _resetEvent.Set();
                                _currentPercentage++;
                                _resetEvent.Reset();

                                // text gathers the tables of one element kind, and force records
                                // whether any of them was non-empty. Both are reset before each
                                // following kind.
                                string text = string.Empty;
                                bool force = false;

                                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                {
                                    // Fixed supports are matched to the left wall by Id, the same
                                    // way as the tie-backs.
                                    if (structuralElement is FixedSupport && structuralElement.Wall.Id == designSection.WallLeft.Id)
                                    {
                                        // Fixed supports share the tie-back table builder.
                                        string tmp = CreateWireTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                        if (tmp != string.Empty)
                                        {
                                            force = true;
                                            // Tables are accumulated so that the two spacer
                                            // paragraphs are added once per element kind, not once
                                            // per element.
                                            text += tmp;
                                        }
                                    }
                                }

                                if (force)
                                {
                                    if (!leftAdded)
                                    {
                                        leftAdded = true;
                                    }

                                    // All fixed support tables are written together and followed
                                    // by one spacer pair.
                                    sb.Append(text);

                                    sb.Append(CreateTextParagraph(""));
                                    sb.Append(CreateTextParagraph(""));
                                }

                                // Each element kind is handled in sequence: fixed support, raker,
                                // strut, spring, annular ring. The nested blocks only scope the
                                // reuse of text and force.
                                text = string.Empty;
                                {
                                    force = false;
                                    foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                    {
                                        if (structuralElement is Raker && structuralElement.Wall.Id == designSection.WallLeft.Id)
                                        {
                                            // Rakers on the left wall use CreateELPLTab, and each
                                            // non-empty result joins the group text.
                                            string tmp = CreateELPLTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                            if (tmp != string.Empty)
                                            {
                                                force = true;
                                                text += tmp;
                                            }
                                        }
                                    }

                                    if (force)
                                    {
                                        if (!leftAdded)
                                        {
                                            leftAdded = true;
                                        }

                                        sb.Append(text);
                                        sb.Append(CreateTextParagraph(""));
                                        sb.Append(CreateTextParagraph(""));
                                    }

                                    text = string.Empty;
                                    {
                                        force = false;
                                        foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                        {
                                            if (structuralElement is Strut && structuralElement.Wall.Id == designSection.WallLeft.Id)
                                            {
                                                // Struts on the left wall use CreateTrussTab.
                                                string tmp = CreateTrussTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                                if (tmp != string.Empty)
                                                {
                                                    force = true;
                                                    text += tmp;
                                                }
                                            }
                                        }

                                        if (force)
                                        {
                                            if (!leftAdded)
                                            {
                                                leftAdded = true;
                                            }

                                            sb.Append(text);
                                            sb.Append(CreateTextParagraph(""));
                                            sb.Append(CreateTextParagraph(""));
                                        }

                                        text = string.Empty;
                                        {
                                            force = false;
                                            foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                            {
                                                if (structuralElement is Spring && structuralElement.Wall.Id == designSection.WallLeft.Id)
                                                {
                                                    // Springs on the left wall use CreateCelaTab.
                                                    string tmp = CreateCelaTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                                    if (tmp != string.Empty)
                                                    {
                                                        force = true;
                                                        text += tmp;
                                                    }
                                                }
                                            }

                                            if (force)
                                            {
                                                if (!leftAdded)
                                                {
                                                    leftAdded = true;
                                                }

                                                sb.Append(text);
                                                sb.Append(CreateTextParagraph(""));
                                                sb.Append(CreateTextParagraph(""));
                                            }

                                            text = string.Empty;
                                            {
                                                force = false;
                                                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                                {
                                                    if (structuralElement is AnnularRing && structuralElement.Wall.Id == designSection.WallLeft.Id)
                                                    {
                                                        // Annular rings on the left wall use
                                                        // CreateAnnularRingTab. They are the last group
                                                        // written for this wall.
                                                        string tmp = CreateAnnularRingTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                                        if (tmp != string.Empty)
                                                        {
                                                            force = true;
                                                            text += tmp;
                                                        }
                                                    }
                                                }

                                                if (force)
                                                {
                                                    if (!leftAdded)
                                                    {
                                                        leftAdded = true;
                                                    }

                                                    sb.Append(text);
                                                    sb.Append(CreateTextParagraph(""));
                                                    sb.Append(CreateTextParagraph(""));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The right wall mirrors the left block with the same order and builders,
                        // filtered by WallRight.Id.
                        bool rightAdded = false;

                        // This block runs after the whole left wall block, so every left wall
                        // table comes before any right wall table.
                        if (designSection.WallRight != null && designSection.WallRight.IsEnabled && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                        {
                            if (reportOptions.InsertWireDescription)
                            {
                                _resetEvent.Set();
                                _currentPercentage++;
                                _resetEvent.Reset();

                                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                {
                                    if (structuralElement is TieBack && structuralElement.Wall != null && structuralElement.Wall.Id == designSection.WallRight.Id)
                                    {
                                        if (!rightAdded)
                                        {
                                            rightAdded = true;
                                        }

                                        // Right wall tie-back tables are written even when empty,
                                        // followed by the same spacer pair as on the left.
                                        sb.Append(CreateWireTab(designSection, designAssumption, structuralElement, ref localCountTable));

                                        sb.Append(CreateTextParagraph(""));
                                        sb.Append(CreateTextParagraph(""));
                                    }
                                }
                            }

                            if (reportOptions.InsertOtherResultDescription)
                            {
                                _resetEvent.Set();
                                _currentPercentage++;
                                _resetEvent.Reset();

                                string text = string.Empty;
                                bool force = false;

                                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                {
                                    // The same grouping by kind follows: fixed supports, rakers,
                                    // struts, springs, annular rings. Each group is written only
                                    // if at least one of its tables is non-empty.
                                    if (structuralElement is FixedSupport && structuralElement.Wall.Id == designSection.WallRight.Id)
                                    {
                                        string tmp = CreateWireTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                        if (tmp != string.Empty)
                                        {
                                            force = true;
                                            text += tmp;
                                        }
                                    }
                                }

                                if (force)
                                {
                                    if (!rightAdded)
                                    {
                                        rightAdded = true;
                                    }

                                    sb.Append(text);

                                    sb.Append(CreateTextParagraph(""));
                                    sb.Append(CreateTextParagraph(""));
                                }

                                text = string.Empty;
                                {
                                    force = false;
                                    foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                    {
                                        if (structuralElement is Raker && structuralElement.Wall.Id == designSection.WallRight.Id)
                                        {
                                            string tmp = CreateELPLTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                            if (tmp != string.Empty)
                                            {
                                                force = true;
                                                text += tmp;
                                            }
                                        }
                                    }

                                    if (force)
                                    {
                                        if (!rightAdded)
                                        {
                                            rightAdded = true;
                                        }

                                        sb.Append(text);
                                        sb.Append(CreateTextParagraph(""));
                                        sb.Append(CreateTextParagraph(""));
                                    }

                                    text = string.Empty;
                                    {
                                        force = false;
                                        foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                        {
                                            if (structuralElement is Strut && structuralElement.Wall.Id == designSection.WallRight.Id)
                                            {
                                                string tmp = CreateTrussTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                                if (tmp != string.Empty)
                                                {
                                                    force = true;
                                                    text += tmp;
                                                }
                                            }
                                        }

                                        if (force)
                                        {
                                            if (!rightAdded)
                                            {
                                                rightAdded = true;
                                            }

                                            sb.Append(text);
                                            sb.Append(CreateTextParagraph(""));
                                            sb.Append(CreateTextParagraph(""));
                                        }

                                        text = string.Empty;
                                        {
                                            force = false;
                                            foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                            {
                                                if (structuralElement is Spring && structuralElement.Wall.Id == designSection.WallRight.Id)
                                                {
                                                    string tmp = CreateCelaTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                                    if (tmp != string.Empty)
                                                    {
                                                        force = true;
                                                        text += tmp;
                                                    }
                                                }
                                            }

                                            if (force)
                                            {
                                                if (!rightAdded)
                                                {
                                                    rightAdded = true;
                                                }

                                                sb.Append(text);
                                                sb.Append(CreateTextParagraph(""));
                                                sb.Append(CreateTextParagraph(""));
                                            }

                                            text = string.Empty;
                                            {
                                                force = false;
                                                foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                                                {
                                                    if (structuralElement is AnnularRing && structuralElement.Wall.Id == designSection.WallRight.Id)
                                                    {
                                                        string tmp = CreateAnnularRingTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                                        if (tmp != string.Empty)
                                                        {
                                                            force = true;
                                                            text += tmp;
                                                        }
                                                    }
                                                }

                                                // In the shown code this annular ring branch of the
                                                // right wall sets leftAdded rather than rightAdded.
                                                if (force)
                                                {
                                                    if (!leftAdded)
                                                    {
                                                        leftAdded = true;
                                                    }

                                                    sb.Append(text);
                                                    sb.Append(CreateTextParagraph(""));
                                                    sb.Append(CreateTextParagraph(""));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        // Slab tables are only written when both walls exist and are enabled.
                        // Slabs are not filtered by wall.
                        if ((designSection.WallLeft != null && designSection.WallLeft.IsEnabled) && (designSection.WallRight != null && designSection.WallRight.IsEnabled) && reportOptions.InsertOtherResultDescription && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                        {
                            // Slab tables are gathered across every slab of the section and
                            // written as one group with one spacer pair, and only when at least
                            // one table is non-empty.
                            string text = string.Empty;
                            bool force = false;

                            foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
                            {
                                if (structuralElement is Slab)
                                {
                                    // Each slab is passed to CreateSlabTab together with the
                                    // shared table counter.
                                    string tmp = CreateSlabTab(designSection, designAssumption, structuralElement, ref localCountTable);

                                    if (tmp != string.Empty)
                                    {
                                        force = true;
                                        text += tmp;
                                    }
                                }
                            }

                            if (force)
                            {
                                sb.Append(text);
                                sb.Append(CreateTextParagraph(""));
                                sb.Append(CreateTextParagraph(""));
                            }
                        }





                        // The soil section starts on a new page with a fresh second-level number,
                        // and lev3 is reset before lev2 increases.
                        if (reportOptions.InsertSigmaHDescription || reportOptions.InsertSigmaVDescription || reportOptions.InsertSoilPoreDescription || reportOptions.InsertGradientDescription || reportOptions.InsertSoilUStarDescription)
                        {
                            // With lev2 at 6 the soil heading becomes "N.7. ", and its tables
                            // start at N.7.1.
                            localCount = string.Empty;
                            if (reportOptions.AutomaticNumberingTitles)
                            {
                                lev3 = 1;
                                lev2++;
                                localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                            }

                            sb.Append(CreateBreakPage(false));
                            sb.Append(CreateTextWithHeading2(localCount + ReportWizardRes.ResourceManager.GetString("SoilResults", LanguageHandler.GetCurrentCulture())));
                        }

                        // count is also used by the soil chart loop further down, which resets it
                        // to zero before its own pass over the stages.
                        int count = 0;
                        foreach (Stage stage in designSection.StageList)
                        {
                            // Stages after the first are separated by a page break even if they
                            // add no table.
                            if (count > 0)
                            {
                                sb.Append(CreateBreakPage(false));
                            }

                            count++;

                            // Soil tables are listed by stage and then by wall, and each wall gets
                            // its own numbered heading.
                            List<Wall> wallList = ServiceLocator.MainModelService.GetAllWallsByStage(stage);
                            if (wallList != null)
                            {
                                foreach (Wall wall in wallList)
                                {
                                    if (wall.IsEnabled && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                    {
                                        // The soil flag test is repeated for each wall. With no
                                        // soil flag set, only the breaks between stages are
                                        // written.
                                        if (reportOptions.InsertSigmaHDescription || reportOptions.InsertSigmaVDescription || reportOptions.InsertSoilPoreDescription || reportOptions.InsertGradientDescription || reportOptions.InsertSoilUStarDescription)
                                        {
                                            if (reportOptions.InsertTableResult)
                                            {
                                                localCount = string.Empty;
                                                if (reportOptions.AutomaticNumberingTitles)
                                                {
                                                    localCount = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                                                    lev3++;
                                                }
                                                title = ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " +
                                                              ReportWizardRes.ResourceManager.GetString("SoilResults", LanguageHandler.GetCurrentCulture()) + " " + wall.Name + " - " + designAssumption.Name + " - " + stage.Name;


                                                sb.Append(CreateTextWithHeading3(localCount + title));

                                                _resetEvent.Set();
                                                _currentPercentage++;
                                                _resetEvent.Reset();

                                                // Two soil tables per wall and stage, selected by
                                                // the boolean flag, each followed by a page break.
                                                sb.Append(CreateSoilTab(stage, designAssumption, wall, ref localCountTable, true));
                                                sb.Append(CreateBreakPage(false));

                                                // The call with false gives the other soil table for
                                                // the same wall and stage. It shares the title
                                                // written above.
                                                sb.Append(CreateSoilTab(stage, designAssumption, wall, ref localCountTable, false));
                                                sb.Append(CreateBreakPage(false));
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (reportOptions.InsertGraphResult)
                        {
                            // The fixed order of the soil chart types sets the order of the
                            // subsections. Z soil displacement is appended only when the Z degree
                            // of freedom is active.
                            List<ResultType> resultTypeList = new List<ResultType>() { ResultType.SOIL_EDISPL, ResultType.SOIL_SIGMAH, 
                                                                                                            ResultType.SOIL_SIGMAV, ResultType.SOIL_PORE, ResultType.SOIL_ZTAU };

                            // With ZDofActive on there are six candidate soil chart types, and
                            // each is kept only when its own description flag is set.
                            if (designSection.AnalysisProperty.ZDofActive)
                            {
                                resultTypeList.Add(ResultType.SETTLEMENT);
                            }

                            foreach (ResultType resultType in resultTypeList)
                            {
                                // Each requested soil type gets its own second-level subsection.
                                // With lev2 at 7 and three types requested, the headings read
                                // N.8., N.9. and N.10.
                                if (reportOptions.InsertDescription(resultType))
                                {
                                    // lev2 advances even without automatic numbering, unlike the
                                    // other blocks, where increments sit inside the numbering
                                    // check.
                                    lev2++;
                                    localCount = string.Empty;
                                    if (reportOptions.AutomaticNumberingTitles)
                                    {
                                        localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                    }

                                    // The label from GetResultTypeLabel is used directly as the
                                    // resource key for the last part of the heading.
                                    sb.Append(CreateTextWithHeading2(localCount + ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("SoilResults", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture())));

                                    if (reportOptions.InsertImagePreviewDescription)
                                    {
                                        // In preview mode one combined preview per type replaces
                                        // the per-stage charts. The page break follows even when
                                        // the preview is empty.
                                        string text = CreatePreviewImages(resultType, designSection, designAssumption, null, string.Empty, tempFolder, reportOptions, ref localCountTable, ref localImagePathList, ref localCountImage);
                                        if (text != string.Empty)
                                        {
                                            sb.Append(text);
                                        }

                                        sb.Append(CreateBreakPage(false));
                                    }
                                    else
                                    {
                                        // count is reset so that the rule of a break between
                                        // stages applies again in this chart loop.
                                        count = 0;
                                        foreach (Stage stage in designSection.StageList)
                                        {
                                            if (count > 0)
                                            {
                                                sb.Append(CreateBreakPage(false));
                                            }

                                            count++;

                                            List<Wall> wallList = ServiceLocator.MainModelService.GetAllWallsByStage(stage);

                                            // A stage with no walls gets only its separating
                                            // break, with no chart.
                                            if (wallList != null && wallList.Count > 0)
                                            {
                                                bool added = false;

                                                foreach (Wall wall in wallList)
                                                {
                                                    // With InsertStage on, added stops at the first wall
                                                    // that yields a chart, so each stage shows one
                                                    // chart. With it off, every enabled wall is charted.
                                                    if (wall.IsEnabled && !added && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                                    {
                                                        _resetEvent.Set();
                                                        _currentPercentage++;
                                                        _resetEvent.Reset();

                                                        // Image number reserved up front and returned on
                                                        // failure, as with the displacement charts, so the
                                                        // file names stay consecutive.
                                                        localCountImage++;

                                                        // Soil charts take the wall as well as the stage, so
                                                        // with InsertStage off each enabled wall produces
                                                        // its own image file.
                                                        string graphHtml = CreateSoilGraph(resultType, stage, designAssumption, wall, nameImg + localCountImage.ToString() + typeImgPng, tempFolder, reportOptions, ref localCountTable);
                                                        if (graphHtml != string.Empty)
                                                        {
                                                            sb.Append(graphHtml);
                                                            localImagePathList.Add(Path.Combine(tempFolder, nameImg + localCountImage.ToString() + typeImgPng));

                                                            sb.Append(CreateBreakPage(false));

                                                            if (reportOptions.InsertStage)
                                                            {
                                                                added = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            localCountImage--;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }


                                }
                            }
                        }


                        {
                            // Records that the thrust heading has already been written for this
                            // assumption.
                            bool hasWireGraph = false;

                            bool hasThrustGraph = false;

                            if (reportOptions.InsertThrustDescription)
                            {
                                // Always true once inside this branch. The flag only works
                                // together with hasWireGraph to make sure the thrust heading is
                                // written just once.
                                hasThrustGraph = true;

                                // The left wall's thrust tables come first and open the thrust
                                // subsection when they are present.
                                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                {


                                    if (reportOptions.InsertThrustDescription)
                                    {
                                        // The page break and progress step come before the
                                        // heading, so the thrust part starts on a new page.
                                        sb.Append(CreateBreakPage(false));

                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();

                                        if (hasThrustGraph)
                                        {
                                            localCount = string.Empty;
                                            if (reportOptions.AutomaticNumberingTitles)
                                            {
                                                // The number is formatted before lev2 is increased,
                                                // the reverse of the other subsections. With lev2 at
                                                // 5, this heading reads "N.5." and the next
                                                // subsection gets 6.
                                                localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                                lev2++;
                                            }
                                            title = localCount + ReportWizardRes.ResourceManager.GetString("ThrustSummary", LanguageHandler.GetCurrentCulture());
                                            sb.Append(CreateTextWithHeading2(title));

                                            // Marks that the thrust heading has been written, so
                                            // the right-wall branch does not repeat it.
                                            hasWireGraph = true;
                                        }

                                        // An empty title heading is written before each of the two
                                        // thrust tables as spacing.
                                        sb.Append(CreateTextWithTitleHeading(""));

                                        // Two thrust tables per wall, selected by the boolean
                                        // flag, separated by an empty title heading used as a
                                        // spacer.
                                        sb.Append(CreateThrustTab(designSection, designAssumption, designSection.WallLeft, ref localCountTable, true));

                                        sb.Append(CreateTextWithTitleHeading(""));

                                        sb.Append(CreateThrustTab(designSection, designAssumption, designSection.WallLeft, ref localCountTable, false));

                                        // The left wall's thrust part ends with a page break.
                                        sb.Append(CreateBreakPage(false));
                                    }
                                }

                                // The right wall needs the same conditions as the left: non-null,
                                // enabled, and valid results.
                                if (designSection.WallRight != null && designSection.WallRight.IsEnabled && ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption, false))
                                {
                                    _resetEvent.Set();
                                    _currentPercentage++;
                                    _resetEvent.Reset();

                                    // The heading is only written here when the left wall produced
                                    // none. In that case lev2 is increased before formatting, and
                                    // it is increased even without automatic numbering.
                                    if (hasThrustGraph && !hasWireGraph)
                                    {
                                        lev2++;
                                        lev3 = 1;
                                        localCount = string.Empty;
                                        if (reportOptions.AutomaticNumberingTitles)
                                        {
                                            localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                        }
                                        title = localCount + ReportWizardRes.ResourceManager.GetString("ThrustSummary", LanguageHandler.GetCurrentCulture());
                                        sb.Append(CreateTextWithHeading2(title));

                                        hasWireGraph = true;
                                    }


                                    sb.Append(CreateTextWithTitleHeading(""));


                                    // The right wall's thrust tables follow the same pair order as
                                    // the left: true first, then false.
                                    sb.Append(CreateThrustTab(designSection, designAssumption, designSection.WallRight, ref localCountTable, true));

                                    sb.Append(CreateTextWithTitleHeading(""));

                                    sb.Append(CreateThrustTab(designSection, designAssumption, designSection.WallRight, ref localCountTable, false));

                                    sb.Append(CreateBreakPage(false));
                                }
                            }

                            // Seepage charts are listed per stage, after the thrust part of the
                            // same assumption.
                            if (reportOptions.InsertSeepageResultDescription)
                            {
                                foreach (Stage stage in designSection.StageList)
                                {
                                    // Compares by reference with the first stage, so that one gets
                                    // no leading break. A break is still added for later stages
                                    // that have no seepage.
                                    if (stage != designSection.StageList[0])
                                    {
                                        sb.Append(CreateBreakPage(false));
                                    }

                                    // Only stages whose water settings use filtration analysis get
                                    // a seepage heading and chart.
                                    if (stage.Water.UseFiltrationAnalysis)
                                    {
                                        _resetEvent.Set();
                                        _currentPercentage++;
                                        _resetEvent.Reset();

                                        // With localCountImage at 9 this chart is written as
                                        // img_10.png. If no HTML comes back, the counter drops
                                        // back to 9.
                                        localCountImage++;

                                        // Without automatic numbering, localCount keeps whatever
                                        // prefix was last assigned, and here it is not cleared
                                        // first.
                                        if (reportOptions.AutomaticNumberingTitles)
                                        {
                                            // The number is formatted before lev2 is increased, so
                                            // each seepage heading takes the current second-level
                                            // number and the next one moves past it.
                                            localCount = lev1.ToString() + "." + lev2.ToString() + ". ";
                                            lev2++;
                                        }
                                        // The word Seepage is written as a literal rather than
                                        // taken from the localized resources.
                                        sb.Append(CreateTextWithHeading2(localCount + "Seepage"));
                                        // The image number is reserved before the call and
                                        // released if the returned HTML is empty, so paths are
                                        // only recorded for charts that were produced.
                                        string graphHtml = CreateSeepageGraph(stage, designAssumption, null, nameImg + localCountImage.ToString() + typeImgPng, tempFolder, reportOptions, ref localCountTable);
                                        if (graphHtml != string.Empty)
                                        {
                                            sb.Append(graphHtml);
                                            localImagePathList.Add(Path.Combine(tempFolder, nameImg + localCountImage.ToString() + typeImgPng));

                                            sb.Append(CreateBreakPage(false));
                                        }
                                        else
                                        {
                                            localCountImage--;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }



            // Publishes the counters and a copy of the path list only on normal completion. This
            // copy becomes the caller's new list instance.
            countImage = localCountImage;
            imagePathList = new List<string>(localImagePathList);
            // The table counter goes back to the caller last. It includes every caption number the
            // builders reserved in this chapter.
            countTable = localCountTable;

            // An empty string comes back when the section has no stage list, because then nothing
            // at all is appended.
            return sb.ToString();
        }
    }
}
