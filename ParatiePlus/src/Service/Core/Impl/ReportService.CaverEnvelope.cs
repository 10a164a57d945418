/*
 * Renders envelope results for one wall into report markup and returns it as a string. The caver
 * path collects the design assumption and stage pairs ticked in the report's envelope table that
 * match the result type's limit state. It then either snapshots the whole stage view as one
 * picture, or draws one result diagram per wall element from the caver envelope of the wall's
 * side. Each PNG goes through AddEnvelopeGraph, which writes it to the temp folder, records its
 * path and wraps it in a numbered picture table. The steel-world path turns the envelope of
 * frequent-service assumptions into plain numeric tables. The ref counters carry numbering across
 * calls, so file names and table ids keep increasing.
 */
using ParatiePlus.Drawing;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns the concatenated report fragments for the given caver envelope result type, or
        /// an empty string when nothing is drawn. The three ref parameters are advanced by
        /// AddEnvelopeGraph, so callers must pass the same variables across calls to keep names
        /// unique.
        /// </summary>
        public string CreateCaverEnvelopeGraph(
            ParatieAnalysis.Result.ResultType type,
            DesignSection designSection,
            Wall wall,
            string imageFileName,
            string tempFolder,
            ReportOptions reportOptions,
            VerificationModule.Service.CaverResultService caverResultServiceForEnvelopeWallLeft,
            VerificationModule.Service.CaverResultService caverResultServiceForEnvelopeWallRight,
            ref int tableCount,
            ref List<string> pathImageList,
            ref int imageCount
        )
        {
            // Accumulates picture tables and page breaks; an empty result means no image was
            // produced.
            string result = string.Empty;

            // Each entry is (design assumption Id, stage Id), the pair format the envelope graph
            // options and GetEnvelope consume.
            List<Tuple<int, int>> selectedDaList = new();
            // Filled by GetPngImage through ref with the pixel size of the last snapshot.
            double widthImage = 0;
            double heightImage = 0;

            byte[] pngImage = null;
            GraphicOptions graphicOptions = new GraphicOptions();

            // The limit state decides which design assumptions are eligible below; an ULTIMATE
            // result type also admits GEO assumptions.
            LimitStateEnum limitState = GetResultTypeLimitState(type);
            graphicOptions.Draw(type, true);
            graphicOptions.DrawEnvelopeResult = true;
            graphicOptions.IsGraphAPrintableVersion = true;
            graphicOptions.IsStageAPrintableVersion = true;
            graphicOptions.DrawStageBackground = false;

            // The report options are copied onto the local graphic options, so the drawn picture
            // follows the user's report choices rather than the on-screen settings.
            graphicOptions.DrawGraphMinMax = reportOptions.InsertMinMax;
            graphicOptions.DrawGraphColor = reportOptions.InsertGraphColor;
            graphicOptions.DrawGraphGrid = reportOptions.InsertGrid;
            graphicOptions.DrawGraphAxisZ = true;
            graphicOptions.DrawSoil = reportOptions.InsertSoil;
            graphicOptions.DrawSoilColor = reportOptions.InsertSoilColor;
            graphicOptions.DrawSoilTexture = reportOptions.InsertSoilTexture;

            // Without an envelope table or with descriptions turned off, selectedDaList stays
            // empty and no pair is selected here.
            if (reportOptions.EnvelopeTable != null && reportOptions.InsertEnvelopeDescription)
            {
                // Row i of the envelope table is matched to element i of this list, so the active
                // list must have at least as many entries as the table has rows and be in the same
                // order.
                List<DesignAssumption> designAssumptionList =
                    ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(
                        designSection
                    );
                for (int i = 0;
                    i < reportOptions.EnvelopeTable.Rows.Count;
                    i++)
                {
                    // Example: for an ULTIMATE result type, a row whose assumption is GEO is
                    // accepted, while a SERVICE_FREQUENT row is skipped entirely.
                    if (designAssumptionList[i].LimitState == limitState
                        || (limitState == LimitStateEnum.ULTIMATE
                            && (designAssumptionList[i].LimitState == LimitStateEnum.ULTIMATE
                                || designAssumptionList[i].LimitState == LimitStateEnum.GEO)))
                    {
                        // The first two columns hold no stage flags; column j maps to stage j - 2,
                        // so column 2 is the first stage and the design section needs at least
                        // Columns.Count - 2 stages.
                        for (int j = 2;
                             j < reportOptions.EnvelopeTable.Columns.Count;
                             j++)
                        {
                            // The cell must hold a boolean; any other value in a stage column
                            // makes the cast throw.
                            if ((bool)reportOptions.EnvelopeTable.Rows[i][j])
                            {
                                selectedDaList.Add(
                                    new Tuple<int, int>(
                                        designAssumptionList[i].Id,
                                        designSection.StageList[j - 2].Id
                                    )
                                );
                            }
                        }
                    }
                }
            }

            // take the selected stage, if there is none take the first one...
            Stage stageToUse =
                ServiceLocator.MainModelService.GetStageById(
                    reportOptions.SelectedStageId
                );
            // A missing or unknown selected stage falls back to the first stage, so the design
            // section must have at least one stage.
            if (stageToUse == null)
            {
                stageToUse = designSection.StageList[0];
            }

            // The pairs are stored on the application-wide graphic options, not the local ones;
            // the branch without the stage view reads this same property back to build its
            // filtered list.
            if (selectedDaList != null)
            {
                ServiceLocator.ApplicationService.GraphicOptions
                    .DesignAssumptionIdAndStageIdForEnvelopeGraph = selectedDaList;
            }
            else
            {
                graphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph =
                    ServiceLocator.ApplicationService
                        .DesignAssumptionIdAndStageIdForEnvelope;
            }

            // ok draw the stage...
            if (reportOptions.InsertStage)
            {
                // Fixed drawing area in device units; the same pair is used again for the
                // per-element graphs so every envelope picture has the same size.
                double widthStage = 577.982992;
                double heightStage = 514.0459848;
                GeometryInfo geometryInfo =
                    ServiceLocator.GraphicService.FitToView(
                        (double)stageToUse.Parent.XMin.Value,
                        (double)stageToUse.Parent.XMax.Value,
                        (double)stageToUse.Parent.ZMin.Value,
                        (double)stageToUse.Parent.ZMax.Value,
                        heightStage,
                        widthStage,
                        0.5,
                        0.5,
                        true
                    );

                // The stage view draws with the local graphicOptions, so the envelope and
                // printable flags set above apply to it.
                StageView stageView =
                    new StageView(stageToUse, geometryInfo, graphicOptions);
                // Only ThreadAbortException is caught; any other exception leaves the method after
                // the finally block destroys the view model.
                try
                {
                    (stageView.DataContext as StageViewModel).Fitted = true;
                    // The view model is marked as fitted before the view is initialised.
                    stageView.InitView();

                    // set the original size so that we can set tables size etc...
                    stageView.Height = widthStage;
                    stageView.Width = heightStage;
                    // Scale 1 keeps the snapshot at the view's size; widthImage and heightImage
                    // receive the image size that AddEnvelopeGraph uses for the picture.
                    pngImage =
                        ServiceLocator.GraphicService.GetPngImage(
                            stageView,
                            1,
                            ref widthImage,
                            ref heightImage,
                            false
                        );
                    (stageView.DataContext as StageViewModel).Destroy();

                    // With the stage view on, a single picture is added for the whole stage, and
                    // no per-element graphs are drawn.
                    result +=
                        AddEnvelopeGraph(
                            pngImage,
                            widthImage,
                            heightImage,
                            GetResultTypeLabel(type),
                            wall,
                            imageFileName,
                            tempFolder,
                            reportOptions,
                            ref tableCount,
                            ref pathImageList,
                            ref imageCount
                        );
                }
                catch (ThreadAbortException exc)
                {
                    // The abort is logged and swallowed, so the method still returns whatever
                    // result held before the failure.
                    logger.Error(exc.Message, exc);
                }
                finally
                {
                    // Runs on both success and failure so the view model is released even when the
                    // snapshot throws.
                    if (stageView != null)
                    {
                        (stageView.DataContext as StageViewModel).Destroy();
                    }
                }
            }
            else // if stage is not visible
            {
                // Reads back the pairs stored on the application-wide options above, which may
                // include pairs selected for other limit states.
                List<Tuple<int, int>> idEnvelopeToShowList =
                    ServiceLocator.ApplicationService.GraphicOptions
                        .DesignAssumptionIdAndStageIdForEnvelopeGraph;

                // Holds only the pairs whose assumption matches the limit state, using the same
                // ULTIMATE-plus-GEO rule as the table scan.
                List<Tuple<int, int>> idEnvelopeList = new();
                if (idEnvelopeToShowList != null)
                {
                    foreach (Tuple<int, int> idEnvelopeTmp in idEnvelopeToShowList)
                    {
                        // Every stored assumption Id must resolve; a null result makes the
                        // LimitState access throw.
                        DesignAssumption da =
                            ServiceLocator.MainModelService
                                .GetDesignAssumptionById(idEnvelopeTmp.Item1);
                        if (da.LimitState == limitState
                            || (limitState == LimitStateEnum.ULTIMATE
                                && (da.LimitState == LimitStateEnum.ULTIMATE
                                    || da.LimitState == LimitStateEnum.GEO)))
                        {
                            idEnvelopeList.Add(
                                Tuple.Create(idEnvelopeTmp.Item1, idEnvelopeTmp.Item2)
                            );
                        }
                    }
                }

                // A LEFT wall uses the left-wall service; every other placement uses the
                // right-wall one.
                VerificationModule.Service.CaverResultService caverResultServiceForEnvelope =
                wall.WallPlacement == WallPlacementEnum.LEFT
                ? caverResultServiceForEnvelopeWallLeft
                : caverResultServiceForEnvelopeWallRight;

                // When the chosen service is null, no graph is drawn and the result stays empty.
                if (caverResultServiceForEnvelope != null)
                {
                    // create graph for all the wall elements available...
                    List<BaseWallElement> baseWallElementList =
                        ServiceLocator.WallElementService
                            .GetAllBaseWallElementsByDesignSection(
                                designSection
                            );

                    // Counts the graphs already emitted so a page break is inserted before every
                    // graph except the first.
                    int count = 0;

                    foreach (BaseWallElement baseWallElement in baseWallElementList)
                    {
                        // Elements of other walls in the same design section are skipped.
                        if (baseWallElement.Wall.Id == wall.Id)
                        {
                            // The result type is passed to GetEnvelope as its integer value,
                            // together with the filtered pairs, the stage's parent and the
                            // element.
                            List<VerificationModule.Result.ZValueCaverPair> caverEnvelope =
                                caverResultServiceForEnvelope
                                .GetEnvelope(
                                    (int)type,
                                    idEnvelopeList,
                                    stageToUse.Parent,
                                    baseWallElement
                                );

                            // An empty or null envelope produces no graph for that element, and no
                            // page break either.
                            if (caverEnvelope != null && caverEnvelope.Count > 0)
                            {
                                List<ParatieAnalysis.Result.ZValuePair> zValuePairList =
                                    new();

                                foreach (VerificationModule.Result.ZValueCaverPair zValueCaverPair in caverEnvelope)
                                {
                                    double value = 0;

                                    // Picks the one quantity to plot from each caver result, which
                                    // ties the result type to the field read.
                                    switch (type)
                                    {
                                        case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_MOMENT_CAVER:
                                            value = zValueCaverPair.Value.RatioMoment.Safety;
                                            break;

                                        case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_SHEAR_CAVER:
                                            // With no shear entries the value stays 0. With one
                                            // entry its ShearDir3 is used; with two or more, the
                                            // second entry's ShearDir3 is taken and any later
                                            // entries are ignored.
                                            if (zValueCaverPair.Value.RatioShearList.Count > 0)
                                            {
                                                if (zValueCaverPair.Value.RatioShearList.Count == 1)
                                                { value = zValueCaverPair.Value.RatioShearList[0].ShearDir3; }
                                                else
                                                { value = zValueCaverPair.Value.RatioShearList[1].ShearDir3; }
                                            }
                                            break;

                                        case ParatieAnalysis.Result.ResultType.ENVELOPE_CRACK_WIDTH:
                                            value = zValueCaverPair.Value.RatioMoment.CrackWidth;
                                            break;

                                        case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_CONCRETE:
                                            value = zValueCaverPair.Value.RatioMoment.SafetyConcrete;
                                            break;

                                        case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_REBAR:
                                            value = zValueCaverPair.Value.RatioMoment.SafetyRebar;
                                            break;

                                        // Result types outside these five show a message box and
                                        // throw, so the method supports only caver envelope types
                                        // here.
                                        default:
                                            MessageBox.Show(
                                                "ReportService.CreateCaverEnvelopeGraph: type unknown"
                                            );
                                            throw new NotSupportedException(
                                                "ReportService.CreateCaverEnvelopeGraph"
                                            );
                                    }

                                    // Each pair keeps the element's Z and the chosen value, the
                                    // shape the result drawing and the min/max helpers expect.
                                    ParatieAnalysis.Result.ZValuePair zValue =
                                        new ParatieAnalysis.Result.ZValuePair(
                                            zValueCaverPair.Z,
                                            value
                                        );
                                    // Contains relies on ZValuePair equality to drop repeated
                                    // points, and the first occurrence keeps its place in the
                                    // list.
                                    if (!zValuePairList.Contains(zValue))
                                    {
                                        zValuePairList.Add(zValue);
                                    }
                                }

                                if (zValuePairList != null && zValuePairList.Count > 0)
                                {
                                    // Two ranges come from the list: one over the plotted values
                                    // and one over the Z coordinates.
                                    DoubleMinMax valueToPrint = GetMinMaxOfResultList(zValuePairList);
                                    DoubleMinMax zValues = GetMinMaxZOfResultList(zValuePairList);

                                    // The larger magnitude of the two extremes scales the diagram;
                                    // for example, min -3 and max 2 give absMax 3.
                                    double absMax =
                                        Math.Abs(valueToPrint.Max) > Math.Abs(valueToPrint.Min)
                                            ? Math.Abs(valueToPrint.Max)
                                            : Math.Abs(valueToPrint.Min);

                                    double normalizationDistance =
                                        (double)ServiceLocator
                                            .ApplicationService
                                            .NormalizationDistanceForResults
                                            .Value;

                                    // The axis limits come from CalculateMinXMaxX: the minimum X
                                    // comes from the value maximum, and the maximum X from the
                                    // negated value minimum.
                                    double minXToDraw =
                                        ParatiePlus.Drawing.Figure.ResultAxisX
                                            .CalculateMinXMaxX(valueToPrint.Max);
                                    double maxXToDraw =
                                        -ParatiePlus.Drawing.Figure.ResultAxisX
                                            .CalculateMinXMaxX(valueToPrint.Min);

                                    // Tiny width given to the X axis when both limits coincide, so
                                    // the axis keeps a non-zero extent.
                                    double percentMargin = 5.00E-12;
                                    double widthStage = 577.982992;
                                    double heightStage = 514.0459848;
                                    // The geometry fit matches the one used for the stage
                                    // snapshot, which aligns the diagram with the stage's extents.
                                    GeometryInfo geometryInfo =
                                        ServiceLocator.GraphicService.FitToView(
                                            (double)stageToUse.Parent.XMin.Value,
                                            (double)stageToUse.Parent.XMax.Value,
                                            (double)stageToUse.Parent.ZMin.Value,
                                            (double)stageToUse.Parent.ZMax.Value,
                                            heightStage,
                                            widthStage,
                                            0.5,
                                            0.5,
                                            true
                                        );

                                    // A fresh off-screen canvas per element receives the result
                                    // drawing and is what gets rasterised.
                                    Canvas resizedMainCanvas = new();

                                    // The diagram is drawn only from zValuePairList and this
                                    // element, scaled by absMax; the other data sources are passed
                                    // as null.
                                    ResultBaseDO resultBaseDO =
                                        CreateResultDO(
                                            type,
                                            geometryInfo,
                                            resizedMainCanvas,
                                            null,
                                            null,
                                            null,
                                            zValuePairList,
                                            null,
                                            null,
                                            baseWallElement,
                                            absMax,
                                            null,
                                            null,
                                            true,
                                            graphicOptions
                                        );

                                    try
                                    {
                                        // Equal limits mean every value gives the same drawing
                                        // extent. The axis is then forced to [0, percentMargin]
                                        // and its line and both labels are hidden, so no range is
                                        // shown.
                                        if (maxXToDraw == minXToDraw)
                                        {
                                            // in questo caso i rapporti di moment hanno tutti lo stesso valore
                                            // e allora potrebbero essere tutti valori positivi o tutti negativi,
                                            // questo vuol dire che max e mix risultano uguali in disegno
                                            resultBaseDO
                                                .ViewResultGrid
                                                .ResultAxisX
                                                .MaxX = percentMargin;
                                            resultBaseDO
                                                .ViewResultGrid
                                                .ResultAxisX
                                                .MinX = 0;

                                            resultBaseDO.ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility =
                                                resultBaseDO.ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility =
                                                resultBaseDO.ViewResultGrid.ResultAxisX.AxisX.Visibility =
                                                Visibility.Hidden;
                                        }

                                        // Recalculate runs after any axis override so the drawing
                                        // uses the forced limits.
                                        resultBaseDO.Recalculate();

                                        // The canvas is given the fixed stage size before
                                        // rasterising, so GetPngImage captures a known area.
                                        resizedMainCanvas.Height = widthStage;
                                        resizedMainCanvas.Width = heightStage;
                                        pngImage =
                                            ServiceLocator.GraphicService.GetPngImage(
                                                resizedMainCanvas,
                                                1,
                                                ref widthImage,
                                                ref heightImage,
                                                false
                                            );

                                        // The result object is released before the picture is
                                        // written to disk.
                                        resultBaseDO.Destroy(null);

                                        // The break is added before, not after, each later graph,
                                        // so the fragment never ends with a page break.
                                        if (count > 0)
                                        {
                                            result += CreateBreakPage(false);
                                        }
                                        count++;

                                        // Each element's graph becomes its own picture table with
                                        // its own image file and table id.
                                        result +=
                                            AddEnvelopeGraph(
                                                pngImage,
                                                widthImage,
                                                heightImage,
                                                GetResultTypeLabel(type),
                                                wall,
                                                imageFileName,
                                                tempFolder,
                                                reportOptions,
                                                ref tableCount,
                                                ref pathImageList,
                                                ref imageCount
                                            );
                                    }
                                    catch (ThreadAbortException exc)
                                    {
                                        // On abort the drawing object is destroyed and the loop
                                        // continues with the next element, so one failed element
                                        // does not stop the rest.
                                        logger.Error(exc.Message, exc);

                                        if (resultBaseDO != null)
                                        {
                                            resultBaseDO.Destroy(null);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Saves the PNG bytes as a numbered file in tempFolder, appends its path to pathImageList
        /// and returns a picture table whose id comes from the incremented tableCount.
        /// </summary>
        public string AddEnvelopeGraph(
            byte[] screenshot,
            double imageWidth,
            double imageHeight,
            string graphName,
            Wall wall,
            string imageFileName,
            string tempFolder,
            ReportOptions reportOptions,
            ref int tableCount,
            ref List<string> pathImageList,
            ref int imageCount
        )
        {
            FileStream fstr = null;
            string fileExtension = ".png";
            string tabIdPrefix = "tab_";

            // add graph name to table...
            imageCount++;
            // imageCount is raised before building the name; for example, imageFileName "env" with
            // imageCount 3 writes "env4.png" in tempFolder.
            string imageFullPath =
                Path.Combine(
                    tempFolder,
                    imageFileName + imageCount + fileExtension
                );
            // FileMode.Create overwrites an existing file of the same name, so repeated counters
            // would replace earlier images.
            using (
                fstr =
                    new FileStream(
                        imageFullPath,
                        FileMode.Create,
                        FileAccess.ReadWrite
                    )
            )
            {
                // The whole byte array is written at once; a null screenshot makes the write throw
                // before any table is built.
                using (BinaryWriter bw = new BinaryWriter(fstr))
                {
                    bw.Write(screenshot);
                }
            }

            // The image cell uses the bare file name, not the full path, so the report expects its
            // images beside it in the temp folder.
            ArrayList imageRow =
                new ArrayList {
                    CreateImage(
                        imageFileName + imageCount + fileExtension,
                        imageWidth,
                        imageHeight
                    )
                };
            ArrayList envelopeRow =
                new ArrayList {
                    ReportWizardRes.ResourceManager.GetString(
                        "Envelope",
                        LanguageHandler.GetCurrentCulture()
                    )
                };
            ArrayList wallRow = new();
            // The wall name line is added only when the stage view is off, because each
            // per-element graph then needs to name its wall.
            if (!reportOptions.InsertStage)
            {
                wallRow =
                    new ArrayList {
                        ReportWizardRes.ResourceManager.GetString(
                            "Wall",
                            LanguageHandler.GetCurrentCulture()
                        )
                        + ": "
                        + wall.Name
                    };
            }

            // graphName is a resource key, as returned by GetResultTypeLabel, and is looked up in
            // the current culture.
            ArrayList typeDiagramRow =
                new ArrayList {
                    ReportWizardRes.ResourceManager.GetString(
                        graphName,
                        LanguageHandler.GetCurrentCulture()
                    )
                };

            // Row order in the picture table: image, envelope label, optional wall line, then
            // diagram type.
            ArrayList arTable = new();
            arTable.Add(imageRow);
            arTable.Add(envelopeRow);

            if (!reportOptions.InsertStage)
            {
                arTable.Add(wallRow);
            }
            arTable.Add(typeDiagramRow);

            // The full path is recorded so the caller can collect every written image.
            pathImageList.Add(
                Path.Combine(
                    tempFolder,
                    imageFileName + imageCount + fileExtension
                )
            );
            // tableCount is raised before building the id; for example, 7 on entry gives "tab_8".
            tableCount++;

            return CreatePictureTable(tabIdPrefix + tableCount, arTable);
        }

        /// <summary>
        /// Builds one numeric table per wall element of the wall, listing Z against the steel-world
        /// moment or shear ratio taken from frequent-service envelopes.
        /// </summary>
        public string CreateSteelWorldEnvelopeTab(
            ParatieAnalysis.Result.ResultType type,
            DesignSection designSection,
            Wall wall,
            ReportOptions reportOptions,
            ref int tableCount
        )
        {
            string result = string.Empty;
            string tabIdPrefix = "tab_";

            List<Tuple<int, int>> idList = new();

            // Throws when the design section has no stages.
            Stage stageToUse = designSection.StageList[designSection.StageList.Count - 1]; // take the last stage...

            string design_Assumptions = string.Empty;
            bool add = false;
            string tempString = string.Empty;

            // As in the caver path, row i of the envelope table must line up with element i of
            // this active list; EnvelopeTable is not checked for null here.
            List<DesignAssumption> designAssumptionList =
                ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(
                    designSection
                );
            // Only SERVICE_FREQUENT rows contribute pairs, whatever the result type.
            for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
            {
                if (designAssumptionList[i].LimitState == LimitStateEnum.SERVICE_FREQUENT)
                {
                    add = false;
                    // The description line is started for every frequent row and kept only if at
                    // least one stage was ticked.
                    tempString +=
                        ReportWizardRes.ResourceManager.GetString(
                            "DesignAssumption",
                            LanguageHandler.GetCurrentCulture()
                        )
                        + " : "
                        + designAssumptionList[i].Name
                        + " - "
                        + ReportWizardRes.ResourceManager.GetString(
                            "Stage",
                            LanguageHandler.GetCurrentCulture()
                        )
                        + " :";

                    // Column j maps to stage j - 2, the same layout the caver selection uses.
                    for (int j = 2;
                         j < reportOptions.EnvelopeTable.Columns.Count;
                         j++)
                    {
                        // Every ticked stage adds a pair to idList and appends its name to the
                        // description line.
                        if ((bool)reportOptions.EnvelopeTable.Rows[i][j])
                        {
                            add = true;
                            idList.Add(
                                new Tuple<int, int>(
                                    designAssumptionList[i].Id,
                                    designSection.StageList[j - 2].Id
                                )
                            );

                            tempString +=
                                " "
                                + designSection.StageList[j - 2].Name;
                        }
                    }

                    // Rows with no ticked stage leave nothing in the description text.
                    if (add)
                    {
                        design_Assumptions += tempString + NEW_LINE_CHARACTER;
                    }

                    // Cleared after each row so the next frequent row starts its own line.
                    tempString = string.Empty;
                }
            }

            design_Assumptions = string.Empty;

            // The service is requested with the section's first design assumption, so
            // DesignAssumptionList must not be empty.
            VerificationModule.Service.SteelWorldResultService steelWorldResultService =
                ServiceLocator.VerificationService.GetSteelWorldResultService(
                    designSection,
                    designSection.DesignAssumptionList[0]
                );

            if (steelWorldResultService != null)
            {
                // create graph for all the wall elements available...
                List<BaseWallElement> baseWallElementList =
                    ServiceLocator.WallElementService
                        .GetAllBaseWallElementsByDesignSection(
                            designSection
                        );

                int count = 0;

                // Numbering and page breaks follow the same rule as the caver graphs: a break
                // before every table after the first.
                foreach (BaseWallElement baseWallElement in baseWallElementList)
                {
                    if (baseWallElement.Wall.Id == wall.Id)
                    {
                        // GetEnvelope receives all the collected frequent pairs; the design
                        // section is passed where the caver path passes the stage's parent.
                        List<VerificationModule.Result.ZValueSteelWorldPair> steelWorldEnvelope =
                            steelWorldResultService
                            .GetEnvelope(
                                (int)type,
                                idList,
                                designSection,
                                baseWallElement
                            );

                        // Stays empty when no envelope comes back, yet the table below is still
                        // emitted with only its title and header rows.
                        List<ParatieAnalysis.Result.ZValuePair> zValueToFlexionalResultList = new();

                        if (steelWorldEnvelope != null && steelWorldEnvelope.Count > 0)
                        {
                            foreach (VerificationModule.Result.ZValueSteelWorldPair zValueSteelWorldPair in steelWorldEnvelope)
                            {
                                double moment = 0;

                                // Only the two steel-world ratio types are handled; the value is
                                // held in a variable named moment even for shear.
                                switch (type)
                                {
                                    case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD:
                                        moment = zValueSteelWorldPair.Value.RatioMoment;
                                        break;

                                    case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD:
                                        moment = zValueSteelWorldPair.Value.RatioShear;
                                        break;

                                    // Any other result type shows a message box and throws, ending
                                    // the whole table build.
                                    default:
                                        MessageBox.Show(
                                            "ReportService.CreateSteelWorldEnvelopeTab: type unknown"
                                        );
                                        throw new NotSupportedException(
                                            "ReportService.CreateSteelWorldEnvelopeTab"
                                        );
                                }

                                ParatieAnalysis.Result.ZValuePair zValue =
                                    new ParatieAnalysis.Result.ZValuePair(
                                        zValueSteelWorldPair.Z,
                                        moment
                                    );

                                // Points are deduplicated by ZValuePair equality, keeping their
                                // first position.
                                if (!zValueToFlexionalResultList.Contains(zValue))
                                {
                                    zValueToFlexionalResultList.Add(zValue);
                                }
                            }
                        }

                        // The title row joins the localised "Envelope" label with the result type
                        // label and adds the wall placement name as a second cell.
                        ArrayList arTable =
                            new ArrayList {
                                ReportWizardRes.ResourceManager.GetString(
                                    "Envelope",
                                    LanguageHandler.GetCurrentCulture()
                                )
                                + " "
                                + ReportWizardRes.ResourceManager.GetString(
                                    GetResultTypeLabel(type),
                                    LanguageHandler.GetCurrentCulture()
                                ),
                                wall.WallPlacement.ToString()
                            };
                        ArrayList table = new() { arTable };

                        // The Z header carries the length unit label of the current unit system,
                        // so the Z values are read in that unit.
                        ArrayList rowHeader =
                            new ArrayList {
                                ReportWizardRes.ResourceManager.GetString(
                                    "Z",
                                    LanguageHandler.GetCurrentCulture()
                                )
                                + " ("
                                + UomSystem.GetUomLabel(
                                    PhysicalTypeEnum.LENGTH,
                                    ParatiePlusModel.Model.Environment.CurrentUomSystem
                                  )
                                + ")",
                                ReportWizardRes.ResourceManager.GetString(
                                    GetResultTypeLabel(type),
                                    LanguageHandler.GetCurrentCulture()
                                )
                            };
                        table.Add(rowHeader);
                        foreach (ParatieAnalysis.Result.ZValuePair zValuePair in zValueToFlexionalResultList)
                        {
                            // Z is rounded to 2 decimals and the ratio to 3; for example, 1.23456
                            // prints as 1.235 in the current culture's number format.
                            ArrayList row =
                                new ArrayList {
                                    Math.Round(zValuePair.Z, 2).ToString(),
                                    Math.Round(zValuePair.Value, 3).ToString()
                                };
                            table.Add(row);
                        }

                        if (count > 0)
                        {
                            result += CreateBreakPage(false);
                        }
                        count++;

                        // tableCount is raised before use, so ids continue from the caller's
                        // count, for example "tab_5" after 4.
                        tableCount++;
                        result += CreateTable(tabIdPrefix + tableCount, table);
                    }
                }
            }

            // An empty string is returned when the steel-world service is null or the wall has no
            // elements.
            return result;
        }
    }
}
