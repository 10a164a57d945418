/*
 * Builds report text for steel-design envelope graphs and for per-stage beam and combined-wall
 * result tables of one wall. CreateSteelWorldEnvelopeGraph turns the user's report options into
 * drawing flags and collects ULTIMATE design-assumption/stage pairs from the envelope table. It
 * stores those pairs on the application-wide GraphicOptions and later reads them back from there.
 * It then renders either the stage picture or one envelope graph per wall element to PNG and
 * appends each through AddEnvelopeGraph. The two table methods query a result service per
 * structural element, align the secondary result lists to the driving list by Z, and emit tables
 * through CreateTable. The ref counters and image path list are threaded through every call so
 * numbering continues across the whole report.
 */
using log4net;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Wpf;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Drawing;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using VerificationModule.Result;
using VerificationModule.Service;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns the concatenated report text for one wall, or an empty string when nothing is
        /// drawn. The tableCount, pathImageList and imageCount references are passed on to
        /// AddEnvelopeGraph, so the caller sees them advanced for every graph added.
        /// </summary>
        public string CreateSteelWorldEnvelopeGraph(ResultType type, DesignSection designSection, Wall wall, string imageFileName, string tempFolder, ReportOptions reportOptions,
                                                    ref int tableCount, ref List<string> pathImageList, ref int imageCount)
        {
            string reportEnvelopeGraph = string.Empty;
            // Each tuple holds a design assumption Id followed by a stage Id, and selects one
            // envelope curve to include.
            List<Tuple<int, int>> lineEnvelopeDesignAssumptionIdAndStageIdList = new List<Tuple<int, int>>();
            
            // Disegna e salva i grafici di tutti i risultati ottenuti da SteelWorld
            double actualWidth = 0, actualHeight = 0;
            byte[] graphImageArray = null;

            // definisce le opzioni grafiche che indicano i parametri da utilizzare nel disegno del grafico
            GraphicOptions graphicOption = new GraphicOptions();
            graphicOption.Draw(type);
            graphicOption.DrawEnvelopeResult = true;
            graphicOption.IsGraphAPrintableVersion = true;
            graphicOption.IsStageAPrintableVersion = true;
            graphicOption.DrawStageBackground = false;
            // These flags copy the user's report choices (min/max labels, colours, grid, soil fill
            // and texture) onto the options used for both the stage picture and the result graphs.
            graphicOption.DrawGraphMinMax = reportOptions.InsertMinMax;
            graphicOption.DrawGraphColor = reportOptions.InsertGraphColor;
            graphicOption.DrawGraphGrid = reportOptions.InsertGrid;
            graphicOption.DrawGraphAxisZ = true;
            graphicOption.DrawSoil = reportOptions.InsertSoil;
            graphicOption.DrawSoilColor = reportOptions.InsertSoilColor;
            graphicOption.DrawSoilTexture = reportOptions.InsertSoilTexture;

            // Pairs are collected only when an envelope table exists and a description is
            // requested; otherwise the list stays empty.
            if (reportOptions.EnvelopeTable != null && reportOptions.InsertEnvelopeDescription)
            {
                // si creano le Tuple di ID
                List<DesignAssumption> designAssumptionList = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection);

                // Row i is read as the i-th active design assumption of the section, so the table
                // rows must be in the same order as that list. A table with more rows than active
                // assumptions would index past the end.
                for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
                {
                    // Only ultimate limit state rows contribute pairs; other rows are ignored even
                    // when their cells are ticked.
                    if (designAssumptionList[i].LimitState == LimitStateEnum.ULTIMATE)
                    {
                        // The first two columns are not stage flags: column j maps to StageList[j
                        // - 2]. For example, a ticked cell in column 3 selects the second stage.
                        // Each of these cells must hold a bool for the cast to succeed.
                        for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                        {
                            if ((bool)reportOptions.EnvelopeTable.Rows[i][j])
                            {
                                lineEnvelopeDesignAssumptionIdAndStageIdList.Add(new Tuple<int, int>(designAssumptionList[i].Id, designSection.StageList[j - 2].Id));
                            }
                        }
                    }
                }
            }

            // If the selected stage Id does not resolve, the first stage of the section is used,
            // which requires a non-empty StageList.
            Stage stage = ServiceLocator.MainModelService.GetStageById(reportOptions.SelectedStageId);

            if (stage == null)
            {
                stage = designSection.StageList[0];
            }

            // The collected list, even when empty, is written to the application-wide
            // GraphicOptions rather than to the local graphicOption. The envelope lookup further
            // down reads it back from there.
            if (lineEnvelopeDesignAssumptionIdAndStageIdList != null)
            {
                ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph = lineEnvelopeDesignAssumptionIdAndStageIdList;
            }
            else
            {
                graphicOption.DesignAssumptionIdAndStageIdForEnvelopeGraph = ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope;
            }

            // crea il report del png del grafico wall
            if (reportOptions.InsertStage)
            {
                // Fixed drawing area in WPF units, shared by the stage picture and the result
                // graphs so both export at the same size.
                double height = 577.982992, width = 514.0459848;
                // The geometry is fitted to the X and Z extents of the stage's parent model, so
                // the picture frames the whole model rather than only this wall.
                GeometryInfo geoInfo = ServiceLocator.GraphicService.FitToView((double)stage.Parent.XMin.Value, (double)stage.Parent.XMax.Value, (double)stage.Parent.ZMin.Value, (double)stage.Parent.ZMax.Value, width, height, 0.5, 0.5, true);

                StageView graphObjectForStage = new StageView(stage, geoInfo, graphicOption);
                try
                {
                    (graphObjectForStage.DataContext as StageViewModel).Fitted = true;
                    // Fitted is set on the view model before InitView so the view is initialised
                    // with the already fitted geometry.
                    graphObjectForStage.InitView();

                    graphObjectForStage.Height = height;
                    graphObjectForStage.Width = width;
                    // The element must be sized before export; GetPngImage returns the PNG bytes
                    // and reports the rendered width and height through the ref arguments.
                    graphImageArray = ServiceLocator.GraphicService.GetPngImage(graphObjectForStage, 1, ref actualWidth, ref actualHeight, false);
                    (graphObjectForStage.DataContext as StageViewModel).Destroy();
                    reportEnvelopeGraph += AddEnvelopeGraph(graphImageArray, actualWidth, actualHeight, GetResultTypeLabel(type), wall, imageFileName,
                        tempFolder, reportOptions, ref tableCount, ref pathImageList, ref imageCount);
                }
                catch (ThreadAbortException ex)
                {
                    // Only thread aborts are caught here. Under .NET Framework such an exception
                    // is raised again at the end of the catch, and the finally block still
                    // destroys the view model.
                    logger.Error(ex.Message, ex);
                }
                finally
                {
                    if (graphObjectForStage != null)
                    {
                        (graphObjectForStage.DataContext as StageViewModel).Destroy();
                    }
                }
                // When the stage drawing is requested, the method returns after it and no
                // SteelWorld envelope graphs are produced.
                return reportEnvelopeGraph;
            }

            //Create Envelope graph for SteelWorld results
            List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelopeGraph = ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;
            // The result service is taken for the section's first design assumption, which
            // requires a non-empty DesignAssumptionList. A null service leaves the result empty.
            SteelWorldResultService steelWorldResultService = ServiceLocator.VerificationService.GetSteelWorldResultService(designSection, designSection.DesignAssumptionList[0]);
            if (steelWorldResultService != null)
            {
                List<BaseWallElement> wallElements = ServiceLocator.WallElementService.GetAllBaseWallElementsByDesignSection(designSection);
                // k counts graphs already emitted, so a page break is inserted before every graph
                // except the first.
                int k = 0;
                foreach (BaseWallElement baseWallElement in wallElements)
                {
                    // Only elements of the requested wall are drawn, matched by Id.
                    if (baseWallElement.Wall.Id == wall.Id)
                    {
                        // The envelope is computed per element from the selected pairs, with the
                        // result type passed as its integer value.
                        List<ZValueSteelWorldPair> resultList = steelWorldResultService.GetEnvelope((int)type, designAssumptionIdAndStageIdForEnvelopeGraph, stage.Parent, baseWallElement);
                        if (resultList != null && resultList.Count > 0)
                        {
                            List<ZValuePair> resultZValuePairList = new List<ZValuePair>();
                            foreach (ZValueSteelWorldPair resultZ in resultList)
                            {
                                double value = 0;
                                // Only the moment-ratio and shear-ratio envelope types are
                                // handled. Any other type shows a message box and throws, which
                                // abandons the whole fragment.
                                switch (type)
                                {
                                    case ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD:
                                        value = resultZ.Value.RatioMoment;
                                        break;
                                    case ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD:
                                        value = resultZ.Value.RatioShear;
                                        break;
                                    default:
                                        MessageBox.Show("ReportService.CreateSteelWorldEnvelopeGraph: type unknown");
                                        throw new NotSupportedException("ReportService.CreateSteelWorldEnvelopeGraph");
                                }
                                ZValuePair zValuePair = new ZValuePair(resultZ.Z, value);
                                // Points equal under ZValuePair's equality are added once, keeping
                                // first-seen order; each check scans the list built so far.
                                if (!resultZValuePairList.Contains(zValuePair))
                                {
                                    resultZValuePairList.Add(zValuePair);
                                }
                            }

                            if (resultZValuePairList != null && resultZValuePairList.Count > 0)
                            {
                                // Calcola gli estremi dei risultati
                                DoubleMinMax minMax = GetMinMaxOfResultList(resultZValuePairList);
                                DoubleMinMax minMaxZ = GetMinMaxZOfResultList(resultZValuePairList);

                                // Determina il massimo maggiore in valore assoluto fra l'estremo superiore e l'estremo inferiore
                                double maxAbsMinMax = Math.Abs(minMax.Max) > Math.Abs(minMax.Min) ? Math.Abs(minMax.Max) : Math.Abs(minMax.Min);
                                double normalizationDistance = (double)ServiceLocator.ApplicationService.NormalizationDistanceForResults.Value;

                                // Calcola i valori max e min della scala dei risultati 
                                double minXMaxX = ResultAxisX.CalculateMinXMaxX(minMax.Max);
                                double maxXMinX = -ResultAxisX.CalculateMinXMaxX(minMax.Min);

                                // A tiny positive span that keeps the axis from having zero width
                                // when both ends coincide.
                                double minimalValue = 0.000000000005;

                                // Create the graph
                                double height = 577.982992, width = 514.0459848;
                                // The same fit as the stage picture, so the envelope graph lines
                                // up with the model geometry.
                                GeometryInfo geoInfo = ServiceLocator.GraphicService.FitToView((double)stage.Parent.XMin.Value, (double)stage.Parent.XMax.Value, (double)stage.Parent.ZMin.Value, (double)stage.Parent.ZMax.Value, width, height, 0.5, 0.5, true);
                                Canvas graphCanvas = new Canvas();

                                // The result drawing object draws onto graphCanvas. The member
                                // canvases are left null, and maxAbsMinMax is passed in to scale
                                // the curve.
                                ResultBaseDO resultDO = CreateResultDO(type, geoInfo,
                                    graphCanvas, null, null, null, // memeberCanvasInOutPositive, memeberCanvasInOutNegative, memeberCanvasInOutSign
                                    resultZValuePairList, null,
                                    null, baseWallElement, maxAbsMinMax,
                                    null, null, true, graphicOption);
                                try
                                {
                                    // Se la scala dei risultati ha estremi. superior e inferior sovrapposti
                                    // li fa diverge leggermente e nasconde estremo superiore e inferiore
                                    if (minXMaxX == maxXMinX)
                                    {
                                        // The axis is forced to run from 0 to minimalValue, and
                                        // its line and both end labels are hidden, so a degenerate
                                        // scale is not shown with meaningless bounds.
                                        resultDO.ViewResultGrid.ResultAxisX.MaxX = minimalValue;
                                        resultDO.ViewResultGrid.ResultAxisX.MinX = 0;
                                        resultDO.ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisX.Visibility = Visibility.Hidden;
                                    }

                                    // Ricalcola il disegno perchè serve disegnare il figlio per essere ridisegnato il padre
                                    resultDO.Recalculate();

                                    // As with the stage view, the canvas is sized before export so
                                    // the PNG matches the fixed drawing area.
                                    graphCanvas.Height = height;
                                    graphCanvas.Width = width;
                                    graphImageArray = ServiceLocator.GraphicService.GetPngImage(graphCanvas, 1, ref actualWidth, ref actualHeight, false);
                                    // The drawing object is released as soon as the image bytes
                                    // exist, before the text is appended.
                                    resultDO.Destroy(null);
                                    if (k > 0)
                                    {
                                        reportEnvelopeGraph += CreateBreakPage(false);
                                    }
                                    k++;
                                    // The caption is the label of the result type.
                                    reportEnvelopeGraph += AddEnvelopeGraph(graphImageArray, actualWidth, actualHeight, GetResultTypeLabel(type), wall, imageFileName,
                                        tempFolder, reportOptions, ref tableCount, ref pathImageList, ref imageCount);
                                }
                                catch (ThreadAbortException ex)
                                {
                                    // On a thread abort the drawing object is destroyed here
                                    // instead, since the normal Destroy call was not reached;
                                    // other exceptions are not caught.
                                    logger.Error(ex.Message, ex);

                                    if (resultDO != null)
                                    {
                                        resultDO.Destroy(null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return reportEnvelopeGraph;
        }

        /// <summary>
        /// Returns one table per plain wall element of the given wall, each listing moment and
        /// shear by Z for one stage and design assumption. Axial and hoop force columns are added
        /// for models with an active Z degree of freedom or axisymmetry. tableCount is advanced
        /// once per table.
        /// </summary>
        public string CreateBeamTab(Stage stage, DesignAssumption designAssumption, Wall wall,
                                          ref int tableCount)
        {
            string result = string.Empty;
            string tabKey = "tab_";
            // ignoreIncremental comes from the class. A null service yields an empty string.
            ParatieBeamResultService paratieBeamResultService = ServiceLocator.AnalysisService.GetParatieBeamResultService(stage.Parent, designAssumption, ignoreIncremental);
            if (paratieBeamResultService != null)
            {
                foreach (BaseStructuralElement baseStructuralElement in stage.Parent.StructuralElementList)
                {
                    // Only elements that cast to WallElement are considered, and their Wall is
                    // compared to the given wall with ==.
                    if (baseStructuralElement as WallElement != null && (baseStructuralElement as WallElement).Wall == wall)
                    {
                        List<ZValuePair> momentsResult = paratieBeamResultService.GetResult(ResultType.BEAM_MOMENT, (baseStructuralElement as WallElement).Id, stage.Id, designAssumption.Id);
                        List<ZValuePair> shearResult = paratieBeamResultService.GetResult(ResultType.BEAM_SHEAR, (baseStructuralElement as WallElement).Id, stage.Id, designAssumption.Id);
                        List<ZValuePair> axialResult = null;
                        // With the Z degree of freedom active, the axial column is required: an
                        // element without axial results is skipped entirely.
                        if (stage.Parent.AnalysisProperty.ZDofActive)
                        {
                            axialResult = paratieBeamResultService.GetResult(ResultType.BEAM_AXIAL, (baseStructuralElement as WallElement).Id, stage.Id, designAssumption.Id);
                            if (axialResult == null)
                            {
                                continue;
                            }
                        }
                        List<ZValuePair> hoopForceResult = null;
                        // In axisymmetric models, hoop force is likewise required, and elements
                        // without it are skipped.
                        if (stage.Parent.Axisymm)
                        {
                            hoopForceResult = paratieBeamResultService.GetResult(ResultType.BEAM_HOOP_FORCE, (baseStructuralElement as WallElement).Id, stage.Id, designAssumption.Id);
                            if (hoopForceResult == null)
                            {
                                continue;
                            }
                        }

                        // Moment and shear must both exist; otherwise no table is produced for
                        // that element.
                        if (momentsResult != null && shearResult != null)
                        {
                            // Prende le unità di misura
                            string unitMeasureMoments = paratieBeamResultService.GetMomentUom();
                            string unitMeasureShear = paratieBeamResultService.GetShearUom();

                            // Each entry is one table row; the first two rows are the title line
                            // and the column headers.
                            ArrayList values = new ArrayList();

                            ArrayList line1 = new ArrayList
                              {
                                  "Design Assumption: " + designAssumption.Name.ToString(),
                                  ReportWizardRes.ResourceManager.GetString("BeamResults", LanguageHandler.GetCurrentCulture()),
                                  ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture())+ ": " + wall.WallPlacement.ToString(),
                                  string.Empty,
                              };
                            // Title-row padding: one empty cell per optional column keeps the
                            // title row the same width as the header row (4, 5 or 6 cells).
                            if (axialResult != null)
                            {
                                line1.Add(string.Empty);
                            }
                            if (hoopForceResult != null)
                            {
                                line1.Add(string.Empty);
                            }
                            values.Add(line1);
                            ArrayList line2 = new ArrayList
                            {
                                ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " (" + UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")",
                                ReportWizardRes.ResourceManager.GetString("Moment", LanguageHandler.GetCurrentCulture()) +" ("+ FormatText(unitMeasureMoments) +")" ,
                                ReportWizardRes.ResourceManager.GetString("Shear", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(unitMeasureShear) + ")",
                            };

                            if (axialResult != null)
                            {
                                string unitMeasureAxial = paratieBeamResultService.GetAxialUom();
                                line2.Add(ReportWizardRes.ResourceManager.GetString("Axial", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(unitMeasureAxial) + ")");
                            }
                            if (hoopForceResult != null)
                            {
                                string unitMeasureHoopForce = paratieBeamResultService.GetHoopForceUom();
                                line2.Add(ReportWizardRes.ResourceManager.GetString("HoopForce", LanguageHandler.GetCurrentCulture())
                                    + (unitMeasureHoopForce == string.Empty ? string.Empty : " (" + FormatText(unitMeasureHoopForce) + ")"));
                            }
                            values.Add(line2);

                            // Tuple order is Z, moment, shear, axial and hoop force, matching the
                            // column order.
                            List<Tuple<double, double, double, double, double>> dataList = new List<Tuple<double, double, double, double, double>>();
                            
                            // These are declared outside the row loop, so a row whose Z has no
                            // exact match keeps the value from the previous row (0 before any
                            // match).
                            double valueShear = 0;
                            double valueHoopForce = 0;
                            double valueAxial = 0;
                            // Rows follow the moment list: each moment point gives one row, and
                            // the other results are looked up by Z.
                            for (int i = 0; i <  momentsResult.Count; i++)
                            {
                                for (int j = 0; j <  shearResult.Count; j++)
                                {
                                    // Z values are compared with exact double equality, and the
                                    // first match wins.
                                    if (momentsResult[i].Z == shearResult[j].Z)
                                    {
                                        valueShear = shearResult[j].Value;  
                                        break;
                                    }
                                }

                                if (hoopForceResult != null)
                                {
                                    for (int k = 0; k <  hoopForceResult.Count; k++)
                                    {
                                        if (momentsResult[i].Z == hoopForceResult[k].Z)
                                        {
                                            valueHoopForce = hoopForceResult[k].Value;                                           
                                            break;
                                        }
                                    }
                                }

                                if (axialResult != null)
                                {
                                    for (int k = 0; k <  axialResult.Count; k++)
                                    {
                                        if (momentsResult[i].Z == axialResult[k].Z)
                                        {
                                            valueAxial = axialResult[k].Value;
                                            break;
                                        }
                                    }
                                }
                                // Axial and hoop force stay 0 in the tuple when their lists are
                                // null; those columns are then left out of the row below.
                                dataList.Add(new Tuple<double, double, double, double, double>(momentsResult[i].Z, momentsResult[i].Value, valueShear, valueAxial, valueHoopForce));
                            }

                            foreach (var data in dataList)
                            {
                                // Z is rounded to 3 decimals and forces to 2, then formatted with
                                // the current culture's ToString.
                                ArrayList listRow = new ArrayList
                                {
                                    stage.Name,
                                    System.Math.Round(data.Item1, 3).ToString(),
                                    System.Math.Round(data.Item2, 2).ToString(),
                                    System.Math.Round(data.Item3, 2).ToString()
                                };
                                // The optional cells are appended in the same order as the
                                // optional headers: axial first, then hoop force.
                                if (axialResult != null)
                                {
                                    listRow.Add(System.Math.Round(data.Item4, 2).ToString());
                                }
                                if (hoopForceResult != null)
                                {
                                    listRow.Add(System.Math.Round(data.Item5, 2).ToString());
                                }
                                values.Add(listRow);
                            }

                            // The counter is incremented before use, so a caller's count of 4
                            // yields key "tab_5" and leaves tableCount at 5.
                            tableCount++;
                            result += CreateTable(tabKey + tableCount.ToString(), values);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns one table per combined-wall element of the given wall for one stage and design
        /// assumption. Tables after the first are preceded by a page break, and tableCount is
        /// advanced once per table.
        /// </summary>
        public string CreateCombinedWallTab(Stage stage, DesignAssumption designAssumption, Wall wall,
                                                  ref int tableCount)
        {
            string result = string.Empty;
            string tabKey = "tab_";
            // Counts tables already written, so the page break goes only between tables.
            int count = 0;
            ParatieCwallResultService paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultService(stage.Parent, designAssumption, ignoreIncremental);
            if (paratieCwallResultService != null)
            {
                foreach (BaseStructuralElement baseStructuralElement in stage.Parent.StructuralElementList)
                {
                    if (baseStructuralElement as CombinedWallElement != null && (baseStructuralElement as CombinedWallElement).Wall == wall)
                    {
                        // All six result lists must be present; if any is null, the element
                        // produces no table.
                        List<ZValuePair> oneLegMoment = paratieCwallResultService.GetOneLegMomentResult((baseStructuralElement as CombinedWallElement).Id, stage.Id, designAssumption.Id);
                        List<ZValuePair> overallMoment = paratieCwallResultService.GetCwallMomentResult((baseStructuralElement as CombinedWallElement).Id, stage.Id, designAssumption.Id);
                        List<ZValuePair> oneLegShear = paratieCwallResultService.GetOneLegShearResult((baseStructuralElement as CombinedWallElement).Id, stage.Id, designAssumption.Id);
                        List<ZValuePair> axialLeftLeg = paratieCwallResultService.GetAxialLeftLegResult((baseStructuralElement as CombinedWallElement).Id, stage.Id, designAssumption.Id);
                        List<ZValuePair> jointShearForce = paratieCwallResultService.GetJointUnitShearForceResult((baseStructuralElement as CombinedWallElement).Id, stage.Id, designAssumption.Id);
                        List<ZValuePair> jointDeformation = paratieCwallResultService.GetJointPlasticDeformationResult((baseStructuralElement as CombinedWallElement).Id, stage.Id, designAssumption.Id);

                        if (oneLegMoment != null && overallMoment != null && oneLegShear != null && axialLeftLeg != null && jointShearForce != null && jointDeformation != null)
                        {
                            // Prende le unità di misura
                            string unitMeasureOneLegMoment = paratieCwallResultService.GetOneLegMomentUom();
                            string unitMeasureOneLegShear = paratieCwallResultService.GetOneLegShearUom();
                            string unitMeasureJointShearForce = paratieCwallResultService.GetJointUnitShearForceUom();
                            string unitMeasureAxialLeftLeg = paratieCwallResultService.GetAxialLeftLegUom();
                            string unitMeasureJointDeformation = paratieCwallResultService.GetJointPlasticDeformationUom();

                            ArrayList values = new ArrayList();

                            // The title row is padded with empty cells to eight, the width of the
                            // header row.
                            ArrayList line1 = new ArrayList
                              {
                                  "Design Assumption: " + designAssumption.Name.ToString(),
                                  ReportWizardRes.ResourceManager.GetString("CWallResults", LanguageHandler.GetCurrentCulture()),
                                  ReportWizardRes.ResourceManager.GetString("CWall", LanguageHandler.GetCurrentCulture())+ ": " + wall.WallPlacement.ToString(),
                                  string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
                              };

                            values.Add(line1);
                            // The OverallMoment header reuses the one-leg moment unit; no separate
                            // unit is fetched for it.
                            ArrayList line2 = new ArrayList
                            {
                                ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " (" + UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")",
                                ReportWizardRes.ResourceManager.GetString("OneLegMoment", LanguageHandler.GetCurrentCulture()) +" ("+ FormatText(unitMeasureOneLegMoment) +")" ,
                                ReportWizardRes.ResourceManager.GetString("OneLegShear", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(unitMeasureOneLegShear) + ")",
                                ReportWizardRes.ResourceManager.GetString("AxialLeftLeg", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(unitMeasureAxialLeftLeg) + ")",
                                ReportWizardRes.ResourceManager.GetString("OverallMoment", LanguageHandler.GetCurrentCulture())  +" ("+ FormatText(unitMeasureOneLegMoment) +")",
                                ReportWizardRes.ResourceManager.GetString("JointForce", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(unitMeasureJointShearForce) + ")",
                                ReportWizardRes.ResourceManager.GetString("JointDeformation", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(unitMeasureJointDeformation) + ")"
                            };
                           
                            values.Add(line2);

                            List<Tuple<double, double, double, double, double, double, double>> dataList = new List<Tuple<double, double, double, double, double, double, double>>();
                            double valueOneLegShear;
                            double valueAxialLeftLeg;
                            double valueOverallMoment;
                            double valueJointShearForce;
                            double valueJointDeformation;
                            // The one-leg moment list drives the rows, and each other list is
                            // mapped onto its index through getNextItem instead of by Z.
                            for (int i = 0; i < oneLegMoment.Count; i++)
                            {
                                // getNextItem throws NotSupportedException when a list length fits
                                // neither supported pattern, which aborts the whole method.
                                valueOneLegShear = getNextItem(i, oneLegMoment, oneLegShear);
                                valueAxialLeftLeg = getNextItem(i, oneLegMoment, axialLeftLeg);
                                valueOverallMoment = getNextItem(i, oneLegMoment, overallMoment);
                                valueJointShearForce = getNextItem(i, oneLegMoment, jointShearForce);
                                valueJointDeformation = getNextItem(i, oneLegMoment, jointDeformation);

                                dataList.Add(new Tuple<double, double, double, double, double, double, double>(oneLegMoment[i].Z, oneLegMoment[i].Value, valueOneLegShear, valueAxialLeftLeg, valueOverallMoment, valueJointShearForce, valueJointDeformation));
                            }

                            foreach (var data in dataList)
                            {
                                // Z and joint deformation are rounded to 3 decimals, and the force
                                // and moment columns to 2.
                                ArrayList listRow = new ArrayList
                                {
                                    stage.Name,
                                    System.Math.Round(data.Item1, 3).ToString(),
                                    System.Math.Round(data.Item2, 2).ToString(),
                                    System.Math.Round(data.Item3, 2).ToString(),
                                    System.Math.Round(data.Item4, 2).ToString(),
                                    System.Math.Round(data.Item5, 2).ToString(),
                                    System.Math.Round(data.Item6, 2).ToString(),
                                    System.Math.Round(data.Item7, 3).ToString()
                                };
                                values.Add(listRow);
                            }

                            if (count > 0)
                            {
                                result += CreateBreakPage(false);
                            }
                            tableCount++;
                            result += CreateTable(tabKey + tableCount.ToString(), values);
                            count++;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Picks the entry of b that corresponds to index i of a. Lists of equal length are matched
        /// index for index. Otherwise a must have an even count and b exactly half of it plus one,
        /// and any other shape throws NotSupportedException.
        /// </summary>
        private double getNextItem(int i, List<ZValuePair> a, List<ZValuePair> b)
        {
            if (a.Count == b.Count)
            {
                return b[i].Value;
            }
            else
            {
                // An odd count for a cannot be paired with the half-plus-one layout, so it is
                // rejected.
                if (a.Count % 2 != 0)
                {
                    throw new NotSupportedException();
                }

                if (a.Count / 2 + 1 != b.Count)
                {
                    throw new NotSupportedException();
                }
            }

            // Consecutive indices of a share an entry of b, e.g. with 6 entries in a and 4 in b: i
            // 0→0, 1→1, 2→1, 3→2, 4→2, 5→3.
            return b[(i + 1) / 2].Value;
        }
    }
}
