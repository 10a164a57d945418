/*
 * Turns the envelope selections in the report options into ODT picture-table markup, one PNG graph
 * per call, written into a temp folder. The two Create methods read the envelope checkbox table
 * and collect (design assumption id, stage id) pairs plus the distinct assumption ids. They ask
 * the analysis service for an envelope result service, update it with the pairs and read left and
 * right Z-value lists. They then render either the whole stage view or a standalone result graph,
 * save the image and emit the table. imageCount, tableCount and pathImageList are passed by ref,
 * so successive calls share the numbering of img_N.png and tab_N names. SaveReport lets the user
 * copy the finished temp report.odt to a chosen path, using IsFileLocked to retry while the target
 * is held open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Builds the displacement envelope table for one wall and returns its markup. It returns
        /// an empty string, leaving the counters and pathImageList untouched, when no checked cell
        /// yields a pair, when the service is null or when either envelope list is null.
        /// </summary>
        public string CreateDisplacementEnvelopeGraph(ResultType type, DesignSection designSection, Wall wall, string tempFolder, ReportOptions reportOptions, ref Int32 imageCount, ref List<string> pathImageList, ref Int32 tableCount, Boolean isNominal)
        {
            string strOdt = string.Empty;
            string prefixTable = "tab_";

            // Each checked table cell adds one tuple (design assumption id, stage id); the same
            // assumption can appear once per checked stage.
            List<Tuple<int, int>> DesignAssumptionIdAndStageId_List = new List<Tuple<int, int>>();
            // Distinct assumption ids, in first-seen order, handed to the analysis service to pick
            // which cases feed the envelope.
            List<int> caseIdList = new List<int>();
            // The selected stage supplies the model extents (Parent XMin/XMax/ZMin/ZMax) used to
            // fit the drawing to the page in both rendering branches.
            Stage stage = ServiceLocator.MainModelService.GetStageById(reportOptions.SelectedStageId);

            double imageHeight = 0;
            double imageWidth = 0;
            string prefixName = "img_";
            string sufixName = ".png";
            string s = string.Empty;

            Boolean hasDataEnvelope = false;
            string str_table = string.Empty;
            // Nominal mode reads only row 0 of the envelope table and pairs every checked stage
            // with the first design assumption of the section.
            if (isNominal)
            {
                hasDataEnvelope = false;
                str_table += ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + designSection.DesignAssumptionList[0].Name + " - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + " :";
                // Columns 0 and 1 are not stage flags; column j maps to StageList[j - 2], so
                // column 2 is the first stage and column 5 the fourth. Each such cell is cast
                // straight to bool.
                for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                {
                    if ((bool)(reportOptions.EnvelopeTable.Rows[0][j]))
                    {
                        hasDataEnvelope = true;
                        DesignAssumptionIdAndStageId_List.Add(new Tuple<int, int>(designSection.DesignAssumptionList[0].Id, designSection.StageList[j - 2].Id));
                        str_table += " " + designSection.StageList[j - 2].Name;
                    }
                }
                if (hasDataEnvelope)
                {
                    s += str_table + NEW_LINE_CHARACTER;
                }
                str_table = string.Empty;
            }
            else
            {
                // Row i of the envelope table is matched to active assumption i by position, so
                // the table rows must follow the order of this list and never outnumber it.
                List<DesignAssumption> designAssumptionList = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection);
                for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
                {
                    hasDataEnvelope = false;
                    str_table += ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + designAssumptionList[i].Name + " - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + " :";
                    for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                    {
                        // In this method a checked cell only counts for a non-nominal assumption
                        // whose limit state is SERVICE, ULTIMATE or GEO; other checked cells are
                        // skipped silently.
                        if ((bool)(reportOptions.EnvelopeTable.Rows[i][j]) && !designAssumptionList[i].IsNominal)
                        {
                            if (designAssumptionList[i].LimitState == LimitStateEnum.SERVICE || designAssumptionList[i].LimitState == LimitStateEnum.ULTIMATE || designAssumptionList[i].LimitState == LimitStateEnum.GEO)
                            {
                                hasDataEnvelope = true;
                                DesignAssumptionIdAndStageId_List.Add(new Tuple<int, int>(designAssumptionList[i].Id, designSection.StageList[j - 2].Id));
                                str_table += " " + designSection.StageList[j - 2].Name;
                            }
                        }
                    }
                    if (hasDataEnvelope)
                    {
                        s += str_table + NEW_LINE_CHARACTER;
                    }
                    str_table = string.Empty;
                }
            }
            s = string.Empty;// rimuovo l'intestazione per le fasi non calcolate perchè questa non influisce abbasanza
            if (DesignAssumptionIdAndStageId_List != null)
            {
                // Collapses the pairs to assumption ids, e.g. (3,10), (3,11), (5,10) gives
                // caseIdList [3, 5].
                foreach (Tuple<int, int> tuple in DesignAssumptionIdAndStageId_List)
                {
                    if (!caseIdList.Contains(tuple.Item1))
                    {
                        caseIdList.Add(tuple.Item1);
                    }
                }
            }

            if (caseIdList.Count > 0)
            {
                // The final true argument and the case id list select the envelope variant of the
                // displacement result service for this section and result type.
                ParatieDisplacementResultService paratieDisplacementResultService = ServiceLocator.AnalysisService.GetParatieDisplacementResultServiceForEnvelope(designSection, caseIdList, type, true);

                if (paratieDisplacementResultService != null)
                {
                    // UpdateEnvelope must run with the pair list before GetEnvelopeRight/Left,
                    // since those read the envelope for this wall id.
                    paratieDisplacementResultService.UpdateEnvelope(wall.Id, DesignAssumptionIdAndStageId_List);

                    List<ZValuePair> dataRightList = paratieDisplacementResultService.GetEnvelopeRight(wall.Id);
                    List<ZValuePair> dataLeftList = paratieDisplacementResultService.GetEnvelopeLeft(wall.Id);
                    string uom = paratieDisplacementResultService.GetDisplacementUom();

                    if (dataRightList != null && dataLeftList != null)
                    {
                        byte[] imageData = null;
                        // Local print options: printable graph and stage, no stage background,
                        // with min/max labels, colours, grid and soil drawing taken from the
                        // report flags.
                        GraphicOptions graphicOptions = new GraphicOptions();
                        graphicOptions.Draw(type, true);
                        graphicOptions.IsGraphAPrintableVersion = true;
                        graphicOptions.IsStageAPrintableVersion = true;
                        graphicOptions.DrawStageBackground = false;
                        graphicOptions.DrawGraphMinMax = reportOptions.InsertMinMax;
                        graphicOptions.DrawGraphColor = reportOptions.InsertGraphColor;
                        graphicOptions.DrawGraphGrid = reportOptions.InsertGrid;
                        graphicOptions.DrawGraphAxisZ = true;
                        graphicOptions.DrawSoil = reportOptions.InsertSoil;
                        graphicOptions.DrawSoilColor = reportOptions.InsertSoilColor;
                        graphicOptions.DrawSoilTexture = reportOptions.InsertSoilTexture;
                        graphicOptions.DrawEnvelopeResult = true;
                        // A non-null pair list is stored on the application-wide GraphicOptions
                        // held by ApplicationService. Only the other branch writes to the local
                        // options, copying the application's envelope pairs into them.
                        if (DesignAssumptionIdAndStageId_List != null)
                        {
                            ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph = DesignAssumptionIdAndStageId_List;
                        }
                        else
                        {
                            graphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph = ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope;
                        }
                        // InsertStage renders the whole stage drawing at PAGE_WIDTH_PX by
                        // 722.47874; otherwise only the displacement graph is drawn on its own
                        // canvas.
                        if (reportOptions.InsertStage)
                        {
                            /* Stage Graph */

                            GeometryInfo geometryInfo = ServiceLocator.GraphicService.FitToView(stage.Parent.XMin.Value.Value, stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value, stage.Parent.ZMax.Value.Value, PAGE_WIDTH_PX, 722.47874, 0.5, 0.5, true);
                            StageView stageView = new StageView(stage, geometryInfo, graphicOptions, null);
                            try
                            {
                                // InitView runs before the size is set and the view is rasterised.
                                stageView.InitView();

                                stageView.Height = 722.47874;
                                stageView.Width = PAGE_WIDTH_PX;

                                // GetPngImage also reports the rendered size through imageWidth
                                // and imageHeight, which later size the picture in the ODT table.
                                imageData = ServiceLocator.GraphicService.GetPngImage(stageView, 1, ref imageWidth, ref imageHeight, false);

                                (stageView.DataContext as StageViewModel).Destroy();
                            }
                            catch (ThreadAbortException a)
                            {
                                logger.Error(a.Message, a);
                            }
                            finally
                            {
                                if (stageView != null)
                                {
                                    (stageView.DataContext as StageViewModel).Destroy();
                                }
                            }
                        }
                        else
                        {
                            /* Displacements Graph */
                            DoubleMinMax minMaxRight = GetMinMaxOfResultList(dataRightList);
                            // GetMinMaxOfResultList always spans zero, so both Max values are at
                            // least 0.
                            DoubleMinMax minMaxLeft = GetMinMaxOfResultList(dataLeftList);
                            double minZ = GetMinMaxZOfResultList(dataLeftList).Min;
                            // The left envelope is mirrored to the negative side: a left max of
                            // 0.02 and right max of 0.03 give minMax (-0.02, 0.03).
                            DoubleMinMax minMax = new DoubleMinMax(-minMaxLeft.Max, minMaxRight.Max);

                            // max is the larger absolute extent, 0.03 in the example above, and is
                            // passed to the drawing object as the graph scale.
                            double max = (Math.Abs(minMax.Max) > Math.Abs(minMax.Min)) ? Math.Abs(minMax.Max) : Math.Abs(minMax.Min);

                            double normalization = ServiceLocator.ApplicationService.NormalizationDistanceForResults.Value.Value;

                            double normalizationFactor = max != 0 ? normalization / max : 0;

                            // Determino le coordinate fisiche xmin e xmax dei rettangoli principali
                            double maxX = ResultAxisX.CalculateMinXMaxX(minMax.Max);
                            // minX is the negated axis extent of the left side; it is compared
                            // with maxX below to catch the one-sided case.
                            double minX = -ResultAxisX.CalculateMinXMaxX(minMax.Min);
                            // This smaller page size is used only to fit the geometry for the
                            // graph; the canvas itself is sized afterwards.
                            double pageWidthPx = 514.0459848;
                            double pageHeightPx = 577.982992;

                            GeometryInfo geometryInfo = ServiceLocator.GraphicService.FitToView(stage.Parent.XMin.Value.Value, stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value, stage.Parent.ZMax.Value.Value, pageWidthPx, pageHeightPx, 0.5, 0.5, true);
                            Canvas groupPrintVersion = new Canvas();
                            // The drawing object draws onto groupPrintVersion, the canvas that is
                            // rasterised below.
                            ResultDisplacementsDO resultDO = new ResultDisplacementsDO(type, geometryInfo, groupPrintVersion, null, null, null, dataLeftList, dataRightList, wall, max, uom, graphicOptions.DrawEnvelopeResult, graphicOptions);

                            try
                            {
                                // When the two extents coincide, the axis is set to [0, 5e-12], a
                                // positive width close to zero, and the axis line and both end
                                // labels are hidden. -0 compares equal to 0 for doubles.
                                if (minX == maxX)
                                {
                                    // questo caso ha luogo quando ho solamente spostamenti diversi da 0 >= 0; 
                                    // quindi non devo porre come minimo x il valore -x, ma zero
                                    double zero = 5e-12;
                                    resultDO.ViewResultGrid.ResultAxisX.MaxX = zero;
                                    resultDO.ViewResultGrid.ResultAxisX.MinX = -0;

                                    resultDO.ViewResultGrid.ResultAxisX.AxisX.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility = Visibility.Hidden;
                                }

                                // Recalculate runs after any axis override so the drawing uses the
                                // adjusted limits.
                                resultDO.Recalculate();

                                groupPrintVersion.Height = 722.47874;
                                groupPrintVersion.Width = PAGE_WIDTH_PX;

                                // The displacement canvas is halved before rendering, e.g. height
                                // 722.47874 becomes 361.23937; the wall graph method keeps the
                                // full size.
                                groupPrintVersion.Height = groupPrintVersion.Height / 2;
                                groupPrintVersion.Width = groupPrintVersion.Width / 2;
                                
                                imageData = ServiceLocator.GraphicService.GetPngImage(groupPrintVersion, 1, ref imageWidth, ref imageHeight, false);

                                // Releases the drawing object once its image has been captured.
                                resultDO.Destroy(null);
                            }
                            catch (ThreadAbortException)
                            {
                                resultDO?.Destroy(null);
                            }
                            
                        }

                        // imageCount is incremented before the name is built, so starting from 0
                        // the first file is img_1.png and the same name is used for the file, the
                        // image reference and the path list.
                        imageCount++;
                        // FileMode.Create replaces any existing file with the same number in the
                        // temp folder.
                        using (BinaryWriter writer = new BinaryWriter(new FileStream(Path.Combine(tempFolder, prefixName + imageCount + sufixName), FileMode.Create, FileAccess.ReadWrite)))

                        {
                            writer.Write(imageData);
                        }
                        // Table rows in order: the image, then the wall name only when the stage
                        // drawing is not shown, then the "Displacement" legend.
                        ArrayList arrayOfPictures = new ArrayList();
                        ArrayList rowImages = new ArrayList(new string[] { CreateImage(prefixName + imageCount + sufixName, imageWidth, imageHeight) });
                        ArrayList rowStage = new ArrayList();
                        if (!reportOptions.InsertStage)
                        {
                            rowStage = new ArrayList(new string[] { ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.Name });
                        }
                        ArrayList rowLegend = new ArrayList(new string[] { ReportWizardRes.ResourceManager.GetString("Displacement", LanguageHandler.GetCurrentCulture()) });

                        arrayOfPictures.Add(rowImages);
                        if (!reportOptions.InsertStage)
                        {
                            arrayOfPictures.Add(rowStage);
                        }
                        arrayOfPictures.Add(rowLegend);

                        // tableCount is incremented before naming, giving tab_1, tab_2 and so on
                        // across calls.
                        tableCount++;
                        strOdt += CreatePictureTable(prefixTable + tableCount, arrayOfPictures);
                        // The full path is recorded in pathImageList, alongside the relative name
                        // used inside the markup.
                        pathImageList.Add(Path.Combine(tempFolder, prefixName + imageCount + sufixName));
                    }
                }
            }

            return strOdt;
        }

        /// <summary>
        /// Same flow as the displacement graph but for a wall element result of the given type. It
        /// differs in four ways: the non-nominal selection has no limit-state or nominal filter,
        /// the result service depends on the element kind, the graph keeps the full page size and
        /// the legend comes from GetResultTypeLabel.
        /// </summary>
        public string CreateWallEnvelopeGraph(ResultType type, DesignSection designSection, BaseWallElement wallElement, string tempFolder, ReportOptions reportOptions, ref Int32 imageCount, ref List<string> pathImageList, ref Int32 tableCount, Boolean isNominal)
        {
            string strOdt = string.Empty;
            string prefixTable = "tab_";
            List<Tuple<int, int>> DesignAssumptionIdAndStageId_List = new List<Tuple<int, int>>();
            List<int> caseIdList = new List<int>();
            Stage stage = ServiceLocator.MainModelService.GetStageById(reportOptions.SelectedStageId);

            double imageHeight = 0;
            double imageWidth = 0;
            string prefixName = "img_";
            string sufixName = ".png";
            string s = string.Empty;
            Boolean hasDataEnvelope = false;
            string str_table = string.Empty;
            if (isNominal)
            {
                hasDataEnvelope = false;
                str_table += ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + designSection.DesignAssumptionList[0].Name + " - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + " :";
                for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                {
                    if ((bool)(reportOptions.EnvelopeTable.Rows[0][j]))
                    {
                        hasDataEnvelope = true;
                        DesignAssumptionIdAndStageId_List.Add(new Tuple<int, int>(designSection.DesignAssumptionList[0].Id, designSection.StageList[j - 2].Id));
                        str_table += " " + designSection.StageList[j - 2].Name;
                    }
                }
                if (hasDataEnvelope)
                {
                    s += str_table + NEW_LINE_CHARACTER;
                }
                str_table = string.Empty;
            }
            else
            {
                List<DesignAssumption> designAssumptionList = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection);
                for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
                {
                    hasDataEnvelope = false;
                    str_table += ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + designAssumptionList[i].Name + " - " + ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + " :";
                    for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                    {
                        // Unlike the displacement graph, every checked cell counts here whatever
                        // the assumption's nominal flag or limit state.
                        if ((bool)(reportOptions.EnvelopeTable.Rows[i][j]))
                        {
                            hasDataEnvelope = true;
                            DesignAssumptionIdAndStageId_List.Add(new Tuple<int, int>(designAssumptionList[i].Id, designSection.StageList[j - 2].Id));
                            str_table += " " + designSection.StageList[j - 2].Name;
                        }
                    }
                    if (hasDataEnvelope)
                    {
                        s += str_table + NEW_LINE_CHARACTER;
                    }
                    str_table = string.Empty;
                }
            }
            s = string.Empty;// rimuovo l'intestazione per le fasi non calcolate perchè questa non influisce abbasanza
            if (DesignAssumptionIdAndStageId_List != null)
            {
                foreach (Tuple<int, int> tuple in DesignAssumptionIdAndStageId_List)
                {
                    if (!caseIdList.Contains(tuple.Item1))
                    {
                        caseIdList.Add(tuple.Item1);
                    }
                }
            }

            if (caseIdList.Count > 0)
            {
                List<ZValuePair> dataRightList = null;
                List<ZValuePair> dataLeftList = null;

                string uom = string.Empty;

                // WallElement instances read from the beam result service; every other
                // BaseWallElement reads from the Cwall result service.
                if (wallElement is WallElement)
                {
                    ParatieBeamResultService paratieBeamResultService = ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(designSection, caseIdList, true);

                    if (paratieBeamResultService != null)
                    {
                        // Here UpdateEnvelope and the getters take the result type, since one
                        // service holds several result kinds for the element.
                        paratieBeamResultService.UpdateEnvelope(type, wallElement.Id, DesignAssumptionIdAndStageId_List);

                        dataRightList = paratieBeamResultService.GetEnvelopeRight(type, wallElement.Id);
                        dataLeftList = paratieBeamResultService.GetEnvelopeLeft(type, wallElement.Id);
                        uom = paratieBeamResultService.GetUom(type);
                    }
                }
                else
                {
                    ParatieCwallResultService paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(designSection, caseIdList, true);

                    if (paratieCwallResultService != null)
                    {
                        paratieCwallResultService.UpdateEnvelope(type, wallElement.Id, DesignAssumptionIdAndStageId_List);

                        dataRightList = paratieCwallResultService.GetEnvelopeRight(type, wallElement.Id);
                        dataLeftList = paratieCwallResultService.GetEnvelopeLeft(type, wallElement.Id);
                        uom = paratieCwallResultService.GetUom(type);
                    }
                }

                // If the chosen service is null both lists remain null and nothing is drawn or
                // written.
                if (dataRightList != null && dataLeftList != null)
                {
                    byte[] imageData = null;
                    GraphicOptions graphicOptions = new GraphicOptions();
                    graphicOptions.Draw(type, true);
                    graphicOptions.IsGraphAPrintableVersion = true;
                    graphicOptions.IsStageAPrintableVersion = true;
                    graphicOptions.DrawStageBackground = false;
                    graphicOptions.DrawGraphMinMax = reportOptions.InsertMinMax;
                    graphicOptions.DrawGraphColor = reportOptions.InsertGraphColor;
                    graphicOptions.DrawGraphGrid = reportOptions.InsertGrid;
                    graphicOptions.DrawGraphAxisZ = true;
                    graphicOptions.DrawSoil = reportOptions.InsertSoil;
                    graphicOptions.DrawSoilColor = reportOptions.InsertSoilColor;
                    graphicOptions.DrawSoilTexture = reportOptions.InsertSoilTexture;
                    graphicOptions.DrawEnvelopeResult = true;
                    // Extra info drawing is turned off here; the displacement graph leaves this
                    // option untouched.
                    graphicOptions.DrawExtraInfo = false;
                    if (DesignAssumptionIdAndStageId_List != null)
                    {
                        ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph = DesignAssumptionIdAndStageId_List;
                    }
                    else
                    {
                        graphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph = ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope;
                    }

                    if (reportOptions.InsertStage)
                    {
                        /* Stage Graph */

                        Stage stage_copy = ServiceLocator.MainModelService.GetStageById(reportOptions.SelectedStageId);
                        // A selected stage id that resolves to no stage falls back to the first
                        // stage of the section for the stage drawing.
                        if (stage_copy == null)
                        {
                            stage_copy = designSection.StageList[0];
                        }

                        GeometryInfo geometryInfo = ServiceLocator.GraphicService.FitToView(stage_copy.Parent.XMin.Value.Value, stage_copy.Parent.XMax.Value.Value, stage_copy.Parent.ZMin.Value.Value, stage_copy.Parent.ZMax.Value.Value, PAGE_WIDTH_PX, 722.47874, 0.5, 0.5, true);
                        StageView stageView = new StageView(stage_copy, geometryInfo, graphicOptions, null);
                        try
                        {
                            stageView.InitView();

                            stageView.Height = 722.47874;
                            stageView.Width = PAGE_WIDTH_PX;
                            imageData = ServiceLocator.GraphicService.GetPngImage(stageView, 1, ref imageWidth, ref imageHeight, false);

                            (stageView.DataContext as StageViewModel).Destroy();
                        }
                        catch (ThreadAbortException a)
                        {
                            logger.Error(a.Message, a);
                        }
                        finally
                        {
                            if (stageView != null)
                            {
                                (stageView.DataContext as StageViewModel).Destroy();
                            }
                        }
                    }
                    else
                    {
                        /* Moments or Shear-Torque-Nc Graph*/

                        DoubleMinMax minMaxRight = GetMinMaxOfResultList(dataRightList);
                        DoubleMinMax minMaxLeft = GetMinMaxOfResultList(dataLeftList);
                        double minZ = GetMinMaxZOfResultList(dataLeftList).Min;
                        DoubleMinMax minMax = new DoubleMinMax(-minMaxLeft.Max, minMaxRight.Max);

                        double max = (Math.Abs(minMax.Max) > Math.Abs(minMax.Min)) ? Math.Abs(minMax.Max) : Math.Abs(minMax.Min);

                        double normalization = ServiceLocator.ApplicationService.NormalizationDistanceForResults.Value.Value;

                        double normalizationFactor = max != 0 ? normalization / max : 0;

                        // Determino le coordinate fisiche xmin e xmax dei rettangoli principali
                        double maxX = ResultAxisX.CalculateMinXMaxX(minMax.Max);
                        double minX = -ResultAxisX.CalculateMinXMaxX(minMax.Min);

                        // The graph branch fits the geometry using the stage fetched at the top,
                        // at the full PAGE_WIDTH_PX by 722.47874 size.
                        GeometryInfo geometryInfo = ServiceLocator.GraphicService.FitToView(stage.Parent.XMin.Value.Value, stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value, stage.Parent.ZMax.Value.Value, PAGE_WIDTH_PX, 722.47874, 0.5, 0.5, true);
                        Canvas groupPrintVersion = new Canvas();
                        // CreateResultDO returns the drawing object matching the result type,
                        // drawn on groupPrintVersion with the element's wall.
                        ResultBaseDO resultDO = CreateResultDO(type, geometryInfo, groupPrintVersion, null, null, null, dataLeftList, dataRightList, wallElement.Wall, null, max, uom, string.Empty, graphicOptions.DrawEnvelopeResult, graphicOptions);
                        try
                        {
                            // Same one-sided axis handling as in the displacement graph: a
                            // near-zero positive range with the axis and labels hidden.
                            if (minX == maxX)
                            {
                                // questo caso ha luogo quando ho solamente spostamenti diversi da 0 >= 0; 
                                // quindi non devo porre come minimo x il valore -x, ma zero
                                double zero = 5e-12;
                                resultDO.ViewResultGrid.ResultAxisX.MaxX = zero;
                                resultDO.ViewResultGrid.ResultAxisX.MinX = -0;

                                resultDO.ViewResultGrid.ResultAxisX.AxisX.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility = Visibility.Hidden;
                            }

                            resultDO.Recalculate();

                            // Full page size with no halving, unlike the displacement canvas.
                            groupPrintVersion.Height = 722.47874;
                            groupPrintVersion.Width = PAGE_WIDTH_PX;

                            imageData = ServiceLocator.GraphicService.GetPngImage(groupPrintVersion, 1, ref imageWidth, ref imageHeight, false);

                            resultDO.Destroy(null);
                        }
                        catch (ThreadAbortException)
                        {
                            resultDO?.Destroy(null);
                        }
                        
                    }

                    imageCount++;
                    using (BinaryWriter writer = new BinaryWriter(new FileStream(Path.Combine(tempFolder, prefixName + imageCount + sufixName), FileMode.Create, FileAccess.ReadWrite)))

                    {
                        writer.Write(imageData);
                    }
                    ArrayList arrayOfPictures = new ArrayList();
                    ArrayList rowImages = new ArrayList(new string[] { CreateImage(prefixName + imageCount + sufixName, imageWidth, imageHeight) });
                    ArrayList rowStage = new ArrayList();
                    if (!reportOptions.InsertStage)
                    {
                        rowStage = new ArrayList(new string[] { ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " + wallElement.Name });
                    }
                    // The legend text is the localized resource whose key GetResultTypeLabel
                    // returns for the result type.
                    ArrayList rowLegend = new ArrayList(new string[] { ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(type), LanguageHandler.GetCurrentCulture()) });

                    arrayOfPictures.Add(rowImages);
                    if (!reportOptions.InsertStage)
                    {
                        arrayOfPictures.Add(rowStage);
                    }
                    arrayOfPictures.Add(rowLegend);

                    tableCount++;
                    strOdt += CreatePictureTable(prefixTable + tableCount, arrayOfPictures);
                    pathImageList.Add(Path.Combine(tempFolder, prefixName + imageCount + sufixName));
                }
            }
            return strOdt;
        }

        //check if the file is locked for writing
        private bool IsFileLocked(FileInfo file)
        {
            // Opens the file with no sharing as a probe; any other open handle makes the open
            // fail.
            FileStream stream = null;
            // A file that does not exist yet counts as not locked, so a new target path is
            // accepted straight away.
            if (File.Exists(file.FullName))
            {
                try
                {
                    // FileShare.None with ReadWrite access fails with IOException while another
                    // process holds the file.
                    stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException)
                {
                    // impossibile sovrascrivere il file;
                    MessageBox.Show(SystemErrorsRes.ReportCreationFileAlreadyOpen_Message, SystemErrorsRes.ReportCreationFileAlreadyOpen_Caption, MessageBoxButton.OK);
                    // The message box is shown here, so the caller only has to show the save
                    // dialog again.
                    return true;
                }
                finally
                {
                    // The probe handle is closed before returning, so it does not block the
                    // File.Copy that follows.
                    if (stream != null)
                        stream.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the user for a destination and copies report.odt from tempFolder there. It returns
        /// the chosen absolute path, or an empty string if the dialog is cancelled.
        /// </summary>
        public string SaveReport(string tempFolder)
        {
            // Maschero la finestra di dialogo standard
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            // Initial folder priority: the configured projects folder when not blank, else the
            // folder of the open project file, else UserData\Projects.
            if (ServiceLocator.ApplicationService.Setting.ProjectsFolder != null && ServiceLocator.ApplicationService.Setting.ProjectsFolder.Trim() != "")
            {
                saveFileDialog.InitialDirectory = ServiceLocator.ApplicationService.Setting.ProjectsFolder;
            }
            else
            {
                if (ServiceLocator.ApplicationService.PathFileProject != string.Empty)
                {
                    saveFileDialog.InitialDirectory = Path.GetDirectoryName(ServiceLocator.ApplicationService.PathFileProject);
                }
                else
                {
                    saveFileDialog.InitialDirectory = ServiceLocator.ApplicationService.UserData + "\\Projects";
                }
            }
            // When EnableForVersion(18) holds, the default file name is the project name;
            // otherwise it is the localized default report name.
            if (ServiceLocator.ApplicationService.EnableForVersion(18))
            {
                saveFileDialog.FileName = ServiceLocator.MainModelService.GetProject().ProjectInfo.Name;
            }
            else
            {
                saveFileDialog.FileName = GlobalRes.ReportSaveAs_DefaultFileName;
            }
            saveFileDialog.DefaultExt = ".odt";
            saveFileDialog.Filter = GlobalRes.ReportSaveAs_Filter;
            Boolean saveOK = false;
            Boolean saveCanceled = false;
            // The dialog repeats until a copy succeeds or the user cancels. A locked target
            // re-opens it after the warning, and a null dialog result also leads to another pass.
            do
            {
                Boolean? result = saveFileDialog.ShowDialog();
                if (result == true)
                {
                    if (!IsFileLocked(new FileInfo(saveFileDialog.FileName)))
                    {
                        // copio il file temporaneo nella destinazione;
                        File.Copy(Path.Combine(tempFolder, "report.odt"), saveFileDialog.FileName, true);
                        // The copy overwrites an existing unlocked file because File.Copy is
                        // called with overwrite set to true.
                        saveOK = true;
                    }
                }
                else if (result == false)
                {
                    saveCanceled = true;
                }
            }
            while (!saveOK && !saveCanceled);
            if (saveOK)
            {
                // restituisco il path del salvataggio assoluto;
                return saveFileDialog.FileName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Scans the values with min and max both starting at 0, so the result always includes
        /// zero. For example, [1, 3] gives (0, 3), [-2, -1] gives (-2, 0) and an empty list gives
        /// (0, 0). A null list throws at the foreach.
        /// </summary>
        private DoubleMinMax GetMinMaxOfResultList(List<ZValuePair> resultList)
        {
            DoubleMinMax minMax = new DoubleMinMax(0, 0);

            foreach (ZValuePair zResultPair in resultList)
            {
                double value = zResultPair.Value;

                // The two checks are independent, so a single value can only move one bound
                // because it cannot be both above Max and below Min when both start at 0.
                if (value > minMax.Max)
                {
                    minMax.Max = value;
                }

                if (value < minMax.Min)
                {
                    minMax.Min = value;
                }
            }

            return minMax;
        }
    }
}
