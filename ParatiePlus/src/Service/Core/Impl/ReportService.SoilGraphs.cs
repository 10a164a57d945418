/*
 * Builds the result drawing objects for wall and slab diagrams and renders soil and seepage graphs
 * into PNG images that go into report picture tables. The two CreateResultDO overloads and
 * CreateResultHorizontalDO turn a ResultType plus result lists into a concrete drawing object.
 * CreateSoilGraph uses the soil overload to draw left and right results on an off-screen canvas,
 * or renders a whole StageView when the report asks for the stage. The PNG is written into the
 * temporary folder, and a table is built that holds the image and localized caption rows. The
 * caller's tableCount is incremented to name each table, but only when an image was produced.
 */
using log4net;
using ParatiePlus.Drawing;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Util;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using VerificationModule.Utils;
using System.Threading;

namespace ParatiePlus.Service.Core.Impl
{
    /**
     * Service di esportazione dati per relazione tecnica
     */
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Funzione che crea il DO a partire dal tipo e dalle entity
        /// </summary>
        /// <returns></returns>
        public ResultBaseDO CreateResultDO(ResultType type, GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
           List<ZValuePair> leftResultList,
           List<ZValuePair> rightResultList,
           Wall wall,
           BaseWallElement wallElement,
           double maxMoment,
           string momentUom,
           string extraTitle,
           bool isEnvelope,
           GraphicOptions graphicOptions
        )
        {
            // Starts null and is set by exactly one case; the default case throws, so a null is
            // never returned from this switch.
            ResultBaseDO resultBaseDO = null;

            // Each case casts wallElement to the type its drawing object needs:
            // CombinedWallElement for the leg, joint, one-leg and CWALL cases, WallElement for
            // beam moment and shear. The envelope cases pass wallElement uncast. A wallElement of
            // the wrong runtime type makes the cast throw InvalidCastException before any object
            // is built.
            switch (type)
            {
                // The six CombinedWallElement cases share one argument list and differ only in the
                // drawing class they create.
                case ResultType.AXIAL_LEFT_LEG:
                    resultBaseDO = new ResultAxialLeftLegDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (CombinedWallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                case ResultType.AXIAL_RIGHT_LEG:
                    resultBaseDO = new ResultAxialRightLegDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (CombinedWallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                case ResultType.CWALL_MOMENT:
                    resultBaseDO = new ResultCwallMomentDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (CombinedWallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                case ResultType.JOINT_PLASTIC_DEFORMATION:
                    resultBaseDO = new ResultJointPlasticDeformationDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (CombinedWallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                case ResultType.JOINT_UNIT_SHEAR_FORCE:
                    resultBaseDO = new ResultJointUnitShearForceDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (CombinedWallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                case ResultType.ONE_LEG_MOMENT:
                    resultBaseDO = new ResultOneLegMomentDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (CombinedWallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                case ResultType.ONE_LEG_SHEAR:
                    resultBaseDO = new ResultOneLegShearDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (CombinedWallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                // The beam axial and hoop force drawings get null for the wall element, so
                // wallElement is ignored for these types.
                case ResultType.BEAM_AXIAL:
                    resultBaseDO = new ResultBeamAxialDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, null, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                // The hoop force constructor is the only one in this switch that takes no
                // extraTitle.
                case ResultType.BEAM_HOOP_FORCE:
                    resultBaseDO = new ResultBeamHoopForceDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, null, maxMoment, momentUom, isEnvelope, graphicOptions);
                    break;

                case ResultType.BEAM_MOMENT:
                    resultBaseDO = new ResultBeamMomentDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (WallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                case ResultType.BEAM_SHEAR:
                    resultBaseDO = new ResultBeamShearDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, (WallElement)wallElement, maxMoment, momentUom, extraTitle, isEnvelope, graphicOptions);
                    break;

                // The envelope verification cases use only leftResultList; rightResultList, wall,
                // momentUom, extraTitle and isEnvelope are not passed on.
                case ResultType.ENVELOPE_CRACK_WIDTH:

                    string strStirrupsAreaLabel = string.Empty;
                    string strCrackWidthLabel = string.Empty;
                    // Both labels are filled through ref parameters, but only the crack width
                    // label reaches the drawing object below.
                    VerificationUtils.getStirrupsAreaCrackWidthLabel(ref strStirrupsAreaLabel, ref strCrackWidthLabel);

                    // The crack width, concrete ratio and rebar ratio drawings get null for the
                    // sensitive, edit and overlay canvases. Only drawingCanvas is given to them.
                    resultBaseDO = new ResultCaverCrackWidthDO(geometryInfo, drawingCanvas, null, null, null, leftResultList, wallElement, maxMoment, strCrackWidthLabel, graphicOptions);
                    break;


                case ResultType.ENVELOPE_RATIO_CONCRETE:
                    resultBaseDO = new ResultCaverTSFConcreteDO(geometryInfo, drawingCanvas, null, null, null, leftResultList, wallElement, maxMoment, graphicOptions);
                    break;


                case ResultType.ENVELOPE_RATIO_REBAR:
                    resultBaseDO = new ResultCaverTSFRebarDO(geometryInfo, drawingCanvas, null, null, null, leftResultList, wallElement, maxMoment, graphicOptions);
                    break;

                // The moment and shear Caver ratios both map to ResultCaverSafetyDO with identical
                // arguments, so the result list supplied by the caller is what sets the two apart.
                case ResultType.ENVELOPE_RATIO_MOMENT_CAVER:
                    resultBaseDO = new ResultCaverSafetyDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, wallElement, maxMoment, graphicOptions);
                    break;

                case ResultType.ENVELOPE_RATIO_SHEAR_CAVER:
                    resultBaseDO = new ResultCaverSafetyDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, wallElement, maxMoment, graphicOptions);
                    break;

                case ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD:
                    resultBaseDO = new ResultSteelWorldRatioMomentDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, wallElement, maxMoment, graphicOptions);
                    break;

                case ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD:
                    resultBaseDO = new ResultSteelWorldRatioShearDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, wallElement, maxMoment, graphicOptions);
                    break;

                // An unhandled type first shows a blocking message box and then throws, so the
                // caller gets an exception even after the user has closed the dialog.
                default:
                    MessageBox.Show("ReportService.CreateResultDO: type unknown");
                    throw new NotSupportedException("ReportService.CreateResultDO");
            }

            return resultBaseDO;
        }

        /// <summary>
        /// Funzione che crea il DO A partire dal tipo e dalle entity
        /// </summary>
        /// <returns></returns>
        public ResultBaseHorizontalDO CreateResultHorizontalDO(ResultType type, GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
          List<XValuePair> resultTop,
          List<XValuePair> resultBottom,
          Slab slab,
          double maxMoment,
          string momentUom,
          string extraTitle,
          bool isEnvelope,
          GraphicOptions graphicOptions
        )
        {
            // Horizontal counterpart of CreateResultDO for slab results: the lists are top and
            // bottom XValuePair series, not left and right ZValuePair series. Only SLAB_SHEAR and
            // SLAB_MOMENT are accepted.
            ResultBaseHorizontalDO resultBaseHorizontalDO = null;
            switch (type)
            {
                case ResultType.SLAB_SHEAR:
                    resultBaseHorizontalDO = new ResultSlabShearDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, resultTop, resultBottom, maxMoment, momentUom, extraTitle, isEnvelope, slab, graphicOptions);
                    break;

                case ResultType.SLAB_MOMENT:
                    resultBaseHorizontalDO = new ResultSlabMomentDO(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, resultTop, resultBottom, maxMoment, momentUom, extraTitle, isEnvelope, slab, graphicOptions);
                    break;

                // This reuses the CreateResultDO text for both the message and the exception, so
                // an error raised here reads as if it came from CreateResultDO.
                default:
                    MessageBox.Show("ReportService.CreateResultDO: type unknown");
                    throw new NotSupportedException("ReportService.CreateResultDO");
            }

            return resultBaseHorizontalDO;
        }


        /// <summary>
        /// Soil overload: every type goes to the ResultSoilDO constructor, which decides for itself
        /// whether it supports the type. Any exception from that constructor is shown to the user
        /// and rethrown as NotSupportedException naming this method. The original exception is not
        /// attached.
        /// </summary>
        public ResultBaseDO CreateResultDO(ResultType type, GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas,
          List<ZValuePair> leftResultList,
          List<ZValuePair> rightResultList,
          Wall wall,
          double maxMoment,
          string momentUom,
          bool isEnvelope,
          GraphicOptions graphicOptions
       )
        {
            try
            {
                // Called by CreateSoilGraph with null sensitive, edit and overlay canvases.
                // CreateSoilGraph later casts the result to ResultSoilDO, which relies on this
                // overload always returning that class.
                return new ResultSoilDO(type, geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, maxMoment, momentUom, isEnvelope, graphicOptions);
            }
            catch (Exception)
            {
                MessageBox.Show("ReportService.CreateResultDO: type " + type + " unknown");
                throw new NotSupportedException("ReportService.CreateResultDO");
            }
        }

        /// <summary>
        /// Returns the text built by CreatePictureTable, or an empty string when no image could be
        /// produced. When InsertStage is set it renders the full stage view. Otherwise it draws
        /// this wall's left and right soil results for the given type. tableCount is incremented
        /// only on success.
        /// </summary>
        public string CreateSoilGraph(ResultType type, Stage stage, DesignAssumption designAssumption, Wall wall, string imageFileName, string tempFolder,
            ReportOptions reportOptions, ref int tableCount)
        {
            // Stays empty unless an image was captured; this is the value returned on every early
            // exit.
            string retTables = string.Empty;

            string tabName = "tab_";
            // Filled by ref from GetPngImage and later passed to CreateImage, so the table cell
            // matches the rendered pixel size.
            double dActualWidth = 0.0;
            double dActualHeight = 0.0;
            ArrayList drawingTable = new ArrayList();
            System.IO.FileStream streamWriter = null;

            byte[] ImmagineBytes = null;

            GraphicOptions graphicOptions = new GraphicOptions();
            // Receives the requested result type before the printable-version and report-driven
            // flags below are applied.
            graphicOptions.Draw(type, true);
            graphicOptions.IsGraphAPrintableVersion = true;
            graphicOptions.IsStageAPrintableVersion = true;
            graphicOptions.DrawStageBackground = false;

            // The graph and soil flags copy the user's report choices, while the Z axis is always
            // drawn.
            graphicOptions.DrawGraphColor = reportOptions.InsertGraphColor;
            graphicOptions.DrawGraphGrid = reportOptions.InsertGrid;
            graphicOptions.DrawGraphMinMax = reportOptions.InsertMinMax;
            graphicOptions.DrawGraphAxisZ = true;
            graphicOptions.DrawSoil = reportOptions.InsertSoil;
            graphicOptions.DrawSoilColor = reportOptions.InsertSoilColor;
            graphicOptions.DrawSoilTexture = reportOptions.InsertSoilTexture;


            // Stage mode draws the whole stage through StageView instead of the single-wall graph.
            if (reportOptions.InsertStage)
            {
                //viewPort se è true significa che si sta riproducendo la versione stampabile della viewport e quindi nessun pulsante di edit o di zoom deve capparire
                graphicOptions.IsGraphAPrintableVersion = false;

                // The same width and height are used for the graph canvas at 279, so both modes
                // produce images of the same size.
                double nStageWidth = 514.0459848;
                double nStageHeight = 577.982992;
                // Maps the model extents of the stage's parent into the fixed canvas size; the
                // result fixes the drawing scale and offset.
                GeometryInfo geometryInfoStage = ServiceLocator.GraphicService.FitToView(stage.Parent.XMin.Value.Value, stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value, stage.Parent.ZMax.Value.Value, nStageWidth, nStageHeight, 0.5, 0.5, true);
                StageView viewStage = new StageView(stage, geometryInfoStage, graphicOptions, designAssumption);
                try
                {
                    (viewStage.DataContext as StageViewModel).Fitted = true;
                    viewStage.InitView();

                    viewStage.Height = nStageHeight;
                    viewStage.Width = nStageWidth;

                    // Scale 1.0; GetPngImage also writes the actual rendered width and height into
                    // the ref arguments.
                    ImmagineBytes = ServiceLocator.GraphicService.GetPngImage(viewStage, 1.0, ref dActualWidth, ref dActualHeight, false);

                    (viewStage.DataContext as StageViewModel).Destroy();

                }
                catch (ThreadAbortException ex)
                {
                    // Only a ThreadAbortException is caught and logged here. If it occurs before
                    // capture, ImmagineBytes stays null and the method returns an empty string at
                    // 323.
                    logger.Error(ex.Message, ex);
                }
                finally
                {
                    // The view model's Destroy is also reached from the finally block, whether or
                    // not rendering succeeded.
                    if (viewStage is not null)
                    {
                        (viewStage.DataContext as StageViewModel).Destroy();
                    }
                }
            }
            else
            {
                // A null service, or a null result list for either side below, leaves
                // ImmagineBytes null, so nothing is written and no table is added.
                ParatieSoilResultService paratieSoilResultService = ServiceLocator.AnalysisService.GetParatieSoilResultService(stage.Parent, designAssumption, this.ignoreIncremental);

                if (paratieSoilResultService != null)
                {
                    // Each side is fetched separately for this wall, stage and design assumption.
                    // Both must be non-null for the graph to be drawn.
                    List<ZValuePair> leftSoilResult = paratieSoilResultService.GetResult(type, wall.Id, stage.Id, Side.LEFT, designAssumption.Id);
                    List<ZValuePair> rightSoilResult = paratieSoilResultService.GetResult(type, wall.Id, stage.Id, Side.RIGHT, designAssumption.Id);

                    if (leftSoilResult != null && rightSoilResult != null)
                    {
                        string uom = paratieSoilResultService.GetUom(type);
                        DoubleMinMax minMaxLeft = GetMinMaxOfResultList(rightSoilResult);//invertiti di proposito per effettuare lo scambio dei segni
                        DoubleMinMax minMaxRight = GetMinMaxOfResultList(leftSoilResult);//invertiti di proposito per effettuare lo scambio dei segni
                        DoubleMinMax minMaxZ = GetMinMaxZOfResultList(rightSoilResult);

                        // Builds a single symmetric range across both sides with signs swapped.
                        // Example: right values from -2 to 5 give minMaxLeft (-2, 5), and left
                        // values from -3 to 4 give minMaxRight (-3, 4). The result is Min =
                        // min(-4, -3) = -4 and Max = max(5, 2) = 5.
                        DoubleMinMax minMaxTotal = new DoubleMinMax(Math.Min(-minMaxRight.Max, minMaxRight.Min), Math.Max(minMaxLeft.Max, -minMaxLeft.Min));

                        // Largest absolute value of the combined range; in the example above it is
                        // 5. On a tie the Min branch is taken, which gives the same number.
                        double maxAbsMoment = Math.Abs(minMaxTotal.Max) > Math.Abs(minMaxTotal.Min) ? Math.Abs(minMaxTotal.Max) : Math.Abs(minMaxTotal.Min);

                        double normalizationDistance = ServiceLocator.ApplicationService.NormalizationDistanceForResults.Value.Value;

                        // Both bounds come from CalculateMinXMaxX, with the sign flipped for the
                        // Min side. They are compared at 291 to detect an axis with zero width.
                        double minX = ResultAxisX.CalculateMinXMaxX(minMaxTotal.Max);
                        double maxX = -ResultAxisX.CalculateMinXMaxX(minMaxTotal.Min);

                        // Same size as the stage path at 225.
                        double canvasWidth = 514.0459848;
                        double canvasHeight = 577.982992;
                        GeometryInfo geometryInfoGraph = ServiceLocator.GraphicService.FitToView(stage.Parent.XMin.Value.Value, stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value, stage.Parent.ZMax.Value.Value, canvasWidth, canvasHeight, 0.5, 0.5, true);

                        //Questo canvas è stato introdotto per effettuare il redraw delle curve
                        Canvas tmpDrawingCanvas = new Canvas();

                        // Resolves to the soil overload at 171 because no wall element or
                        // extraTitle is passed; isEnvelope is false. The DO draws into
                        // tmpDrawingCanvas, which is rendered to PNG below.
                        ResultBaseDO resultBaseDO = CreateResultDO(type, geometryInfoGraph, tmpDrawingCanvas, null, null, null, leftSoilResult, rightSoilResult,
                                        wall, maxAbsMoment, uom, false, graphicOptions);

                        try
                        {
                            // Equal bounds would give the X axis a zero-width range. In that case
                            // it is forced to [0, epsilon] and the axis line and both min/max
                            // labels are hidden.
                            if (maxX == minX)
                            {
                                double epsilon = 0.000000000005;

                                (resultBaseDO as ResultSoilDO).ViewResultGrid.ResultAxisX.MaxX = epsilon;
                                (resultBaseDO as ResultSoilDO).ViewResultGrid.ResultAxisX.MinX = 0;
                                (resultBaseDO as ResultSoilDO).ViewResultGrid.ResultAxisX.AxisX.Visibility
                                    = (resultBaseDO as ResultSoilDO).ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility
                                    = (resultBaseDO as ResultSoilDO).ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility = System.Windows.Visibility.Hidden;
                            }

                            // Runs after the axis override, so the override is in place when the
                            // drawing is recalculated onto the canvas.
                            resultBaseDO.Recalculate();

                            // The canvas is sized after Recalculate and right before capture, so
                            // GetPngImage renders it at the fixed report size.
                            tmpDrawingCanvas.Height = canvasHeight;
                            tmpDrawingCanvas.Width = canvasWidth;

                            ImmagineBytes = ServiceLocator.GraphicService.GetPngImage(tmpDrawingCanvas, 1.0, ref dActualWidth, ref dActualHeight, false);

                            // Releases the drawing object once its pixels have been captured in
                            // ImmagineBytes.
                            resultBaseDO.Destroy(null);

                        } catch (ThreadAbortException ex)
                        {
                            // On abort the DO is still destroyed. ImmagineBytes may already be set
                            // if the abort came after capture, in which case the image is still
                            // saved.
                            logger.Error(ex.Message, ex);
                            if (resultBaseDO is not null)
                            {
                                resultBaseDO.Destroy(null);
                            }
                        }
                    }
                }
            }

            // Covers every path that produced no image: the stage capture was aborted, the service
            // was missing, result lists were null, or the graph capture was aborted.
            if (ImmagineBytes == null)
            {
                return retTables;
            }

            //Salvo l'immagine sul Disco
            using (streamWriter = new FileStream(Path.Combine(tempFolder, imageFileName), System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                // The file is opened with FileMode.Create, so an existing file with the same name
                // in tempFolder is overwritten. The PNG bytes are written raw with no header.
                using (System.IO.BinaryWriter sw = new System.IO.BinaryWriter(streamWriter))
                {
                    sw.Write(ImmagineBytes);
                }
            }

            //Aggiungo la riga che conterrà l'immagine
            ArrayList arrImage = new ArrayList
            {
                CreateImage(imageFileName, dActualWidth, dActualHeight)
            };
            // Each caption row is a one-element list holding a localized label for the current
            // culture, followed by ": " and the entity name.
            ArrayList headerDesignassumption = new ArrayList
            {
                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + ": " +
                designAssumption.Name
            };
            ArrayList headerStage = new ArrayList
            {
                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + ": " +
                stage.Name
            };
            // The wall row is only built and added in graph mode.
            ArrayList headerWall = new ArrayList();
            if (!reportOptions.InsertStage)
            {
                headerWall = new ArrayList
                {
                    ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " +
                    wall.Name
                };
            }
            // GetResultTypeLabel supplies the resource key for the type, so the caption is looked
            // up in the same resource set as the other rows.
            ArrayList rowResultType = new ArrayList { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(type), LanguageHandler.GetCurrentCulture()) };

            // Row order in the table: image, design assumption, stage, optional wall, then result
            // type.
            drawingTable.Add(arrImage);
            drawingTable.Add(headerDesignassumption);
            drawingTable.Add(headerStage);
            if (!reportOptions.InsertStage)
            {
                drawingTable.Add(headerWall);
            }
            drawingTable.Add(rowResultType);
            // tableCount is incremented before it is used, so a caller starting at 0 gets "tab_1"
            // for the first table. The updated count is returned through ref.
            tableCount = tableCount + 1;
            retTables += CreatePictureTable(tabName + tableCount.ToString(), drawingTable);

            return retTables;
        }

        /// <summary>
        /// Same flow as CreateSoilGraph but for seepage pressures. An image is produced only when
        /// reportOptions.InsertStage is true; otherwise it returns an empty string and leaves
        /// tableCount unchanged.
        /// </summary>
        public string CreateSeepageGraph(Stage stage, DesignAssumption designAssumption, Wall wall, string imageFileName, string tempFolder, ReportOptions reportOptions, ref int tableCount)
        {
            string retTables = string.Empty;

            string tabName = "tab_";
            double dActualWidth = 0.0;
            double dActualHeight = 0.0;
            System.IO.FileStream streamWriter = null;

            byte[] ImmagineBytes = null;

            GraphicOptions graphicOptions = new GraphicOptions();

            // The three seepage pressure layers are turned on before Draw is called with SOIL_PORE
            // and false.
            graphicOptions.DrawSeepageIsoExcessPressures = true;
            graphicOptions.DrawSeepageIsoTotalPressures = true;
            graphicOptions.DrawSeepageContourPressures = true;

            // The second argument here is false, whereas CreateSoilGraph passes true for its type.
            graphicOptions.Draw(ResultType.SOIL_PORE, false);
            graphicOptions.IsGraphAPrintableVersion = true;
            graphicOptions.IsStageAPrintableVersion = true;
            graphicOptions.DrawStageBackground = false;

            //  grafici
            graphicOptions.DrawGraphColor = reportOptions.InsertGraphColor;
            // These report-driven flags match CreateSoilGraph, so both graph kinds follow the same
            // user choices.
            graphicOptions.DrawGraphMinMax = reportOptions.InsertMinMax;
            graphicOptions.DrawGraphGrid = reportOptions.InsertGrid;
            graphicOptions.DrawGraphAxisZ = true;
            graphicOptions.DrawSoil = reportOptions.InsertSoil;
            graphicOptions.DrawSoilColor = reportOptions.InsertSoilColor;
            graphicOptions.DrawSoilTexture = reportOptions.InsertSoilTexture;


            if (reportOptions.InsertStage)
            {
                //viewPort se è true significa che si sta riproducendo la versione stampabile della viewport e quindi nessun pulsante di edit o di zoom deve capparire
                graphicOptions.IsGraphAPrintableVersion = false;

                // Same fixed canvas size as the soil graph, so seepage and soil images come out
                // the same size.
                double nStageWidth = 514.0459848;
                double nStageHeight = 577.982992;
                // The stage is fitted to the extents of its parent model, the same way as in the
                // stage path of CreateSoilGraph.
                GeometryInfo geometryInfoStage = ServiceLocator.GraphicService.FitToView(stage.Parent.XMin.Value.Value, stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value, stage.Parent.ZMax.Value.Value, nStageWidth, nStageHeight, 0.5, 0.5, true);
                StageView viewStage = new StageView(stage, geometryInfoStage, graphicOptions, designAssumption);
                try
                {
                    (viewStage.DataContext as StageViewModel).Fitted = true;
                    // InitView runs after Fitted is set and before the size is assigned, in the
                    // same order as in CreateSoilGraph.
                    viewStage.InitView();

                    viewStage.Height = nStageHeight;
                    viewStage.Width = nStageWidth;

                    // Captures the stage view at scale 1.0 and fills the actual rendered size by
                    // ref for CreateImage.
                    ImmagineBytes = ServiceLocator.GraphicService.GetPngImage(viewStage, 1.0, ref dActualWidth, ref dActualHeight, false);

                    (viewStage.DataContext as StageViewModel).Destroy();
                }
                catch (ThreadAbortException ex)
                {
                    // On abort the capture is skipped and the method returns an empty string at
                    // 443.
                    logger.Error(ex.Message, ex);
                }
                finally
                {
                    // The view model is destroyed here as well, whether or not rendering
                    // succeeded.
                    if (viewStage is not null)
                    {
                        (viewStage.DataContext as StageViewModel).Destroy();
                    }
                }
            }

            // No image means no file, no table and no change to tableCount.
            if (ImmagineBytes == null)
            {
                return retTables;
            }

            //Salvo l'immagine sul Disco
            using (streamWriter = new FileStream(Path.Combine(tempFolder, imageFileName), System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                using (System.IO.BinaryWriter sw = new System.IO.BinaryWriter(streamWriter))
                {
                    // The PNG bytes are written raw to tempFolder/imageFileName, replacing any
                    // existing file.
                    sw.Write(ImmagineBytes);
                }
            }

            //Aggiungo la riga che conterrà l'immagine
            ArrayList drawingTable = new ArrayList();
            ArrayList arrImage = new ArrayList
            {
                CreateImage(imageFileName, dActualWidth, dActualHeight)
            };
            // Same localized caption rows as in CreateSoilGraph.
            ArrayList headerDesignassumption = new ArrayList
            {
                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + ": " +
                designAssumption.Name
            };
            ArrayList headerStage = new ArrayList
            {
                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + ": " +
                stage.Name
            };
            ArrayList headerWall = new ArrayList();
            if (!reportOptions.InsertStage)
            {
                headerWall = new ArrayList
                {
                    ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " +
                    wall.Name
                };
            }
            // The caption uses the fixed "Seepage" resource key instead of GetResultTypeLabel.
            ArrayList rowResultType = new ArrayList { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Seepage", LanguageHandler.GetCurrentCulture()) };
            drawingTable.Add(arrImage);
            drawingTable.Add(headerDesignassumption);
            drawingTable.Add(headerStage);
            if (!reportOptions.InsertStage)
            {
                drawingTable.Add(headerWall);
            }
            drawingTable.Add(rowResultType);
            // The count is incremented before the table is named, so table ids follow the same
            // sequence as the soil graphs that share this counter.
            tableCount = tableCount + 1;
            retTables += CreatePictureTable(tabName + tableCount.ToString(), drawingTable);

            return retTables;
        }
    }
}
