/*
 * Turns steel-world verification results and design-assumption parameters into report fragments,
 * each returned as a string. The two graph methods either render a whole stage view, or draw a
 * step plot of summed span values for each wall element. Each image is written as a PNG into a
 * temp folder and wrapped with localized labels into a picture table whose markup is appended to
 * the result. Callers pass tableCount, imageCount and pathImageList by reference, so table and
 * image numbers keep running across calls and file paths accumulate. The two tab methods each
 * build one table of the A-type or M-type properties of active design assumptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

using ParatiePlus.Util;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusLocalization;

using VerificationModule.Service;

using ParatieAnalysis.Result;

using Clipper2Lib;
using Point = System.Windows.Point;
using Path = System.IO.Path;
using System.Text.RegularExpressions;
using System.Windows.Ink;
using System.Data;
using System.Windows.Shapes;
using System.Text;
using System.Windows.Controls;
using VerificationModule.Result;
using System.Windows.Documents;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {

        #region SteelWorld

        /// <summary>
        /// Returns the concatenated picture-table markup for span buckling. With InsertStage it
        /// produces exactly one image of the whole stage. Without it, it produces one image per
        /// wall element of the stage's design section that has results, and nothing when no
        /// steel-world result service exists for the section and design assumption. It writes PNG
        /// files into tempFolder as a side effect.
        /// </summary>
        public string CreateSpanBucklingGraph
        (
            Stage stage,
            DesignAssumption designAssumption,
            Wall wall,
            string imageFileName,
            string imageExtensionPNG,
            string tempFolder,
            ReportOptions reportOptions,
            ref int tableCount,
            ref int imageCount,
            ref List<string> pathImageList
         )
        {
            // Every table produced here is appended to this string, so several wall elements yield
            // several consecutive tables in one result.
            string returnTable = string.Empty;
            string tableName = "tab_";
            // Filled by GetPngImage with the rendered image size and passed to CreateImage, so the
            // report image keeps the pixel proportions of the rendered drawing.
            double wpf = 0;
            double hpf = 0;

            // Holds the rows of the table being built. The per-element branch replaces it on every
            // iteration.
            var rows = new ArrayList();

            FileStream objfilestream = null;

            byte[] stream = null;

            // Shared by both branches. DrawSpanBucklingResult selects the span buckling overlay,
            // and the report options decide colour, grid, min/max labels and soil rendering.
            GraphicOptions graphicOptions = new GraphicOptions()
            {
                DrawSpanBucklingResult = true,
                IsGraphAPrintableVersion = true,
                IsStageAPrintableVersion = true,
                DrawStageBackground = false,
                DrawGraphColor = reportOptions.InsertGraphColor,
                DrawGraphGrid = reportOptions.InsertGrid,
                DrawGraphMinMax = reportOptions.InsertMinMax,
                DrawGraphAxisZ = true,
                DrawSoil = reportOptions.InsertSoil,
                DrawSoilColor = reportOptions.InsertSoilColor,
                DrawSoilTexture = reportOptions.InsertSoilTexture
            };


            // The stage branch draws the full stage with its results in a single view. The other
            // branch draws a standalone graph for each wall element.
            if (reportOptions.InsertStage)
            {
                // Incremented before the file name is built, so a counter entering at 3 produces
                // the image numbered 4.
                imageCount = imageCount + 1;
                // The stage image is rendered with the stage-printable style only, not the
                // standalone graph style used in the per-element branch.
                graphicOptions.IsGraphAPrintableVersion = false;

                double height = 577.982992;
                double width = 514.0459848;
                //View

                var geometryInfo = ServiceLocator.GraphicService.FitToView(
                    stage.Parent.XMin.Value.Value,
                    stage.Parent.XMax.Value.Value,
                    stage.Parent.ZMin.Value.Value,
                    stage.Parent.ZMax.Value.Value,
                    width,
                    height,
                    0.5,
                    0.5,
                    true
                );

                // The view is built from the stage, the fitted geometry and the options. Fitted
                // must be set and InitView called before the size is assigned and the view
                // captured as PNG.
                StageView view = new StageView(
                     stage,
                     geometryInfo,
                     graphicOptions,
                     designAssumption);
                // Only ThreadAbortException is caught here. Any other exception from rendering
                // leaves this method after the finally block has run.
                try
                {
                    //Immagine
                    (view.DataContext as StageViewModel).Fitted = true;
                    view.InitView();
                    view.Height = height;
                    view.Width = width;
                    // Captures the view at scale 1 and returns the PNG bytes. wpf and hpf receive
                    // the image dimensions.
                    stream = ServiceLocator.GraphicService.GetPngImage(view, 1, ref wpf, ref hpf, false);

                    //Distruzione dei dati per liberare memoria
                    (view.DataContext as StageViewModel).Destroy();
                }
                catch (ThreadAbortException exc)
                {
                    logger.Error(exc.Message, exc);
                }
                finally
                {
                    // The finally block runs on every path out of the try, so the view model is
                    // destroyed even when rendering is interrupted.
                    if (view != null) (view.DataContext as StageViewModel).Destroy();
                }

                // The file name is the prefix, then the running image number, then the extension.
                // For example, prefix "img", count 4 and ".png" give "img4.png". The same name is
                // used for the table image and for pathImageList.
                string savedSketchImgName = imageFileName + imageCount.ToString() + imageExtensionPNG;

                // FileMode.Create overwrites any file of the same name left in the temp folder.
                // The nested using blocks flush and close the writer and the stream before the
                // table refers to the file.
                using (objfilestream = new FileStream(Path.Combine(tempFolder, savedSketchImgName), FileMode.Create, FileAccess.ReadWrite))
                {
                    using (BinaryWriter objbinaryreader = new BinaryWriter(objfilestream))
                    {
                        objbinaryreader.Write(stream);
                    }
                }

                // Each row is a one-cell list. CreatePictureTable receives them in the order
                // image, design assumption, stage, optional wall line, caption.
                ArrayList imageRow = new ArrayList() { CreateImage(savedSketchImgName, wpf, hpf) };
                ArrayList designAssRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) +
                        ": " + designAssumption.Name };
                ArrayList stageRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) +
                        ": " + stage.Name };
                // In this branch InsertStage is true, so this row stays empty and is not added
                // below.
                ArrayList wallRow = new ArrayList();
                if (!reportOptions.InsertStage)
                {
                    wallRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) +
                        ": " + wall.Name };
                }
                ArrayList caption = new ArrayList() { ReportWizardRes.ResourceManager.GetString("SpanBuckling", LanguageHandler.GetCurrentCulture()) };
                rows.Add(imageRow);
                rows.Add(designAssRow);
                rows.Add(stageRow);
                if (!reportOptions.InsertStage)
                {
                    rows.Add(wallRow);
                }
                rows.Add(caption);

                // The table number is incremented first, so a count of 2 on entry yields "tab_3".
                tableCount = tableCount + 1;
                returnTable += CreatePictureTable(tableName + tableCount.ToString(), rows);

                // Records the full path of the file just written, rebuilt from the same parts as
                // savedSketchImgName.
                pathImageList.Add(Path.Combine(tempFolder, imageFileName + imageCount.ToString() + imageExtensionPNG));
            }
            else
            {
                // Loads the verification results for the stage's design section under this design
                // assumption. A null service means no results, and the method then returns an
                // empty string.
                SteelWorldResultService steelWorldService = ServiceLocator.VerificationService.GetSteelWorldResultService(
                            stage.Parent, designAssumption);

                if (steelWorldService != null)
                {                   
                    // Iterates over every wall element in the design section. Each one that has
                    // results gets its own image and table.
                    foreach (WallElement currWE in ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(stage.Parent))
                    {
                        // The image number is incremented before the null check below. An element
                        // without results still uses up a number, so image numbers can skip.
                        imageCount = imageCount + 1;

                        // A fresh row list keeps each element's table from carrying the previous
                        // element's rows.
                        rows = new ArrayList();

                        //Carico i risultati globali di span buckling
                        List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> lresugbde =
                            steelWorldService.GetSpanElementResult(currWE.Id, stage.Id, designAssumption.Id);

                        // Elements with no span results are skipped, and no file or table is
                        // created for them.
                        if (lresugbde == null) continue;
                        if (lresugbde != null)
                        {
                            var lstValues = new List<ZValuePair>();
                            // Each span contributes two points with the same value, one at its
                            // start depth and one at its end depth. This draws a constant segment
                            // per span. For example, a span from Z 0 to -3 with a sum of 0.8 gives
                            // (0, 0.8) and (-3, 0.8).
                            foreach (SteelWorldSpanResultByWallElementDesignAssumptionStageElement res in lresugbde)
                            {
                                lstValues.Add(new ZValuePair(res.Zstart, res.BucklingSum));
                                lstValues.Add(new ZValuePair(res.Zend, res.BucklingSum));
                            }
                            // The min and max of the plotted values set both the drawing scale and
                            // the axis limits.
                            DoubleMinMax minMaxResult = GetMinMaxOfResultList(lstValues);
                            // Takes the larger absolute value of the two extremes. For min -2 and
                            // max 1.5 this gives 2, which is the half-width the drawing object
                            // scales to.
                            double maxModulus = Math.Abs(minMaxResult.Max) > Math.Abs(minMaxResult.Min) ? Math.Abs(minMaxResult.Max) : Math.Abs(minMaxResult.Min);

                            #region ResultAxisX Calculation

                            GetMinMaxZOfResultList(lstValues);
                            double lengthResult = ServiceLocator.ApplicationService.NormalizationDistanceForResults.Value.Value;
                            double maxX = 0, minX = 0;

                            // The axis limits come from the maximum and from the negated minimum
                            // through the same helper. They are compared below to detect a range
                            // with zero width.
                            maxX = ResultAxisX.CalculateMinXMaxX(minMaxResult.Max);
                            minX = - ResultAxisX.CalculateMinXMaxX(minMaxResult.Min);
                            #endregion

                            double height = 577.982992;
                            double width = 514.0459848;

                            //View
                            GeometryInfo geometryInfo = ServiceLocator.GraphicService.FitToView(
                                    stage.Parent.XMin.Value.Value,
                                    stage.Parent.XMax.Value.Value,
                                    stage.Parent.ZMin.Value.Value,
                                    stage.Parent.ZMax.Value.Value,
                                    width,
                                    height,
                                    0.5,
                                    0.5,
                                    true
                                 );

                            // The drawing object draws into this standalone canvas, which is the
                            // element rendered to PNG, not a stage view.
                            Canvas img = new Canvas();
                            ResultSteelWorldSpanBucklingSumDO resultSteelWorldSpanBucklingSumDO = new ResultSteelWorldSpanBucklingSumDO(geometryInfo, img, null, null, null, lstValues,
                                currWE, maxModulus, graphicOptions);

                            // As in the stage branch, only ThreadAbortException is caught. It is
                            // logged and the drawing object is destroyed.
                            try
                            {
                                //set custom resultAxisXContext if the maxModulus is 0
                                if (minX == maxX)
                                {
                                    // When the two limits coincide, the axis would have no width.
                                    // Setting MinX to 0 and MaxX to a tiny positive value keeps
                                    // the limits apart, and the axis line and both end labels are
                                    // hidden so no meaningless scale is printed.
                                    double customValue = 0.000000000005;

                                    resultSteelWorldSpanBucklingSumDO.ViewResultGrid.ResultAxisX.MaxX = customValue;
                                    resultSteelWorldSpanBucklingSumDO.ViewResultGrid.ResultAxisX.MinX = 0;

                                    Line resultAxisX = resultSteelWorldSpanBucklingSumDO.ViewResultGrid.ResultAxisX.AxisX;
                                    resultSteelWorldSpanBucklingSumDO.ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility = resultSteelWorldSpanBucklingSumDO.ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility = resultAxisX.Visibility = Visibility.Hidden;
                                }

                                // Recalculate must run after any axis override so the drawing uses
                                // the adjusted limits before the canvas is sized and captured.
                                resultSteelWorldSpanBucklingSumDO.Recalculate();

                                //Render puro
                                img.Height = height;
                                img.Width = width;
                                // The canvas size is assigned just before capture. wpf and hpf
                                // then carry this element's image size into CreateImage.
                                stream = ServiceLocator.GraphicService.GetPngImage(img, 1, ref wpf, ref hpf, false);
                                // The drawing object is released as soon as its image bytes are
                                // captured, before the next wall element is drawn.
                                resultSteelWorldSpanBucklingSumDO.Destroy(null);
                            }
                            catch (ThreadAbortException exc)
                            {
                                logger.Error(exc.Message, exc);
                                if (resultSteelWorldSpanBucklingSumDO != null) resultSteelWorldSpanBucklingSumDO.Destroy(null);
                            }
                        }

                        // Uses the same naming scheme as the stage branch, with the per-element
                        // running number.
                        string savedSketchImgName = imageFileName + imageCount.ToString() + imageExtensionPNG;

                        using (FileStream sketchFileStream = new FileStream(Path.Combine(tempFolder, savedSketchImgName), FileMode.Create,
                                    FileAccess.ReadWrite))
                        {
                            using (BinaryWriter objbinaryreader = new BinaryWriter(sketchFileStream))
                            {
                                objbinaryreader.Write(stream);
                            }
                        }

                        ArrayList imageRow = new ArrayList() { CreateImage(savedSketchImgName, wpf, hpf) };
                        ArrayList designAssRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) +
                        ": " + designAssumption.Name };
                        ArrayList stageRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) +
                        ": " + stage.Name };
                        ArrayList wallRow = new ArrayList();
                        if (!reportOptions.InsertStage)
                        {
                            // This branch always runs with InsertStage false, so each table is
                            // labelled with the wall element's name rather than the wall's.
                            wallRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("WallElement", LanguageHandler.GetCurrentCulture()) + 
                                ": " + currWE.Name };
                        }
                        ArrayList caption = new ArrayList() { ReportWizardRes.ResourceManager.GetString("SpanBuckling", LanguageHandler.GetCurrentCulture()) };

                        // The rows are added in the same order as in the stage branch, with the
                        // wall element row before the caption.
                        rows.Add(imageRow);
                        rows.Add(designAssRow);
                        rows.Add(stageRow);
                        if (!reportOptions.InsertStage)
                        {
                            rows.Add(wallRow);
                        }
                        rows.Add(caption);

                        // Each wall element gets its own table number, incremented after any
                        // earlier element's table.
                        tableCount = tableCount + 1;
                        returnTable += CreatePictureTable(tableName + tableCount.ToString(), rows);

                        // The path added here matches the file written above for this element.
                        pathImageList.Add(Path.Combine(tempFolder, imageFileName + imageCount.ToString() + imageExtensionPNG));

                    }
                }
            }
            // Empty when there was no result service, no wall elements, or no element with
            // results. Otherwise it holds every table in the order processed.
            return returnTable;
        }

        /// <summary>
        /// Same flow as CreateSpanBucklingGraph, but it draws the lateral span values: it plots
        /// LateralBucklingSum, enables DrawSpanLateralResult and captions tables with the
        /// SpanLateralBuckling resource. Counters, file naming and table layout behave identically.
        /// </summary>
        public string CreateSpanLateralBucklingGraph
        (
            Stage stage,
            DesignAssumption designAssumption,
            Wall wall,
            string imageFileName,
            string imageExtensionPNG,
            string tempFolder,
            ReportOptions reportOptions,
            ref int tableCount,
            ref int imageCount,
            ref List<string> pathImageList
         )
        {
            string returnTable = string.Empty;
            string tableName = "tab_";
            double wpf = 0;
            double hpf = 0;

            var rows = new ArrayList();

            FileStream objfilestream = null;

            byte[] stream = null;

            GraphicOptions graphicOptions = new GraphicOptions()
            {
                DrawSpanLateralResult = true,
                IsGraphAPrintableVersion = true,
                IsStageAPrintableVersion = true,
                DrawStageBackground = false,
                DrawGraphColor = reportOptions.InsertGraphColor,
                DrawGraphGrid = reportOptions.InsertGrid,
                DrawGraphMinMax = reportOptions.InsertMinMax,
                DrawGraphAxisZ = true,
                DrawSoil = reportOptions.InsertSoil,
                DrawSoilColor = reportOptions.InsertSoilColor,
                DrawSoilTexture = reportOptions.InsertSoilTexture
            };


            // With InsertStage, one stage image is produced with the lateral overlay enabled in
            // graphicOptions.
            if (reportOptions.InsertStage)
            {
                imageCount = imageCount + 1;
                graphicOptions.IsGraphAPrintableVersion = false;

                double height = 577.982992;
                double width = 514.0459848;
                //View

                var geometryInfo = ServiceLocator.GraphicService.FitToView(
                    stage.Parent.XMin.Value.Value,
                    stage.Parent.XMax.Value.Value,
                    stage.Parent.ZMin.Value.Value,
                    stage.Parent.ZMax.Value.Value,
                    width,
                    height,
                    0.5,
                    0.5,
                    true
                );

                StageView view = new StageView(
                     stage,
                     geometryInfo,
                     graphicOptions,
                     designAssumption);
                try
                {
                    //Immagine
                    (view.DataContext as StageViewModel).Fitted = true;
                    view.InitView();
                    view.Height = height;
                    view.Width = width;
                    stream = ServiceLocator.GraphicService.GetPngImage(view, 1, ref wpf, ref hpf, false);

                    //Distruzione dei dati per liberare memoria
                    (view.DataContext as StageViewModel).Destroy();
                }
                catch (ThreadAbortException exc)
                {
                    logger.Error(exc.Message, exc);
                }
                finally
                {
                    if (view != null) (view.DataContext as StageViewModel).Destroy();
                }

                string savedSketchImgName = imageFileName + imageCount.ToString() + imageExtensionPNG;

                using (objfilestream = new FileStream(Path.Combine(tempFolder, savedSketchImgName), FileMode.Create, FileAccess.ReadWrite))
                {
                    using (BinaryWriter objbinaryreader = new BinaryWriter(objfilestream))
                    {
                        objbinaryreader.Write(stream);
                    }
                }

                ArrayList imageRow = new ArrayList() { CreateImage(savedSketchImgName, wpf, hpf) };
                ArrayList designAssRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) +
                        ": " + designAssumption.Name };
                ArrayList stageRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) +
                        ": " + stage.Name };
                ArrayList wallRow = new ArrayList();
                if (!reportOptions.InsertStage)
                {
                    wallRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) +
                        ": " + wall.Name };
                }
                ArrayList caption = new ArrayList() { ReportWizardRes.ResourceManager.GetString("SpanLateralBuckling", LanguageHandler.GetCurrentCulture()) };

                rows.Add(imageRow);
                rows.Add(designAssRow);
                rows.Add(stageRow);
                if (!reportOptions.InsertStage)
                {
                    rows.Add(wallRow);
                }
                rows.Add(caption);

                tableCount = tableCount + 1;
                returnTable += CreatePictureTable(tableName + tableCount.ToString(), rows);

                pathImageList.Add(Path.Combine(tempFolder, imageFileName + imageCount.ToString() + imageExtensionPNG));
            }
            else
            {
                //Caricamento dati di instabilità e traslazione
                SteelWorldResultService steelWorldService = ServiceLocator.VerificationService.GetSteelWorldResultService(stage.Parent, designAssumption);

                //Stampo solo le maschere dove ci sono risultati di instabilità e traslazione
                if (steelWorldService != null)
                {
                    // One image and one table are produced per wall element that has span results,
                    // numbered through the shared counters.
                    foreach (WallElement currWE in ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(stage.Parent))
                    {
                        imageCount = imageCount + 1;

                        rows = new ArrayList();

                        //Carico i risultati globali di span lateral buckling
                        List<SteelWorldSpanResultByWallElementDesignAssumptionStageElement> lresugbde =
                            steelWorldService.GetSpanElementResult(currWE.Id, stage.Id, designAssumption.Id);

                        // The imageCount increment above has already happened for a skipped
                        // element, as in the buckling method.
                        if (lresugbde == null) continue;
                        if (lresugbde != null)
                        {
                            var lstValues = new List<ZValuePair>();
                            // Each span gives two points at its start and end depth with its
                            // lateral sum, producing a constant step per span.
                            foreach (SteelWorldSpanResultByWallElementDesignAssumptionStageElement res in lresugbde)
                            {
                                lstValues.Add(new ZValuePair(res.Zstart, res.LateralBucklingSum));
                                lstValues.Add(new ZValuePair(res.Zend, res.LateralBucklingSum));
                            }
                            DoubleMinMax minMaxResult = GetMinMaxOfResultList(lstValues);
                            double maxModulus = Math.Abs(minMaxResult.Max) > Math.Abs(minMaxResult.Min) ? Math.Abs(minMaxResult.Max) : Math.Abs(minMaxResult.Min);

                            #region ResultAxisX Calculation

                            GetMinMaxZOfResultList(lstValues);
                            double lengthResult = ServiceLocator.ApplicationService.NormalizationDistanceForResults.Value.Value;
                            double maxX = 0, minX = 0;

                            maxX = ResultAxisX.CalculateMinXMaxX(minMaxResult.Max);
                            minX = -ResultAxisX.CalculateMinXMaxX(minMaxResult.Min);
                            #endregion

                            double height = 577.982992;
                            double width = 514.0459848;

                            //View
                            GeometryInfo geometryInfo = ServiceLocator.GraphicService.FitToView(
                                    stage.Parent.XMin.Value.Value,
                                    stage.Parent.XMax.Value.Value,
                                    stage.Parent.ZMin.Value.Value,
                                    stage.Parent.ZMax.Value.Value,
                                    width,
                                    height,
                                    0.5,
                                    0.5,
                                    true
                                 );

                            Canvas img = new Canvas();
                            // The lateral drawing object receives the same geometry, values, wall
                            // element and scale modulus as the buckling one.
                            ResultSteelWorldSpanLateralBucklingSumDO resultSteelWorldSpanLateralBucklingSumDO = new ResultSteelWorldSpanLateralBucklingSumDO(geometryInfo, img, null,
                                null, null, lstValues, currWE, maxModulus, graphicOptions);

                            try
                            {
                                // Identical zero-width guard: a tiny positive MaxX with MinX 0,
                                // and the axis line and labels hidden.
                                if (minX == maxX)
                                {
                                    double customValue = 0.000000000005;

                                    resultSteelWorldSpanLateralBucklingSumDO.ViewResultGrid.ResultAxisX.MaxX = customValue;
                                    resultSteelWorldSpanLateralBucklingSumDO.ViewResultGrid.ResultAxisX.MinX = 0;

                                    Line resultAxisX = resultSteelWorldSpanLateralBucklingSumDO.ViewResultGrid.ResultAxisX.AxisX;
                                    resultSteelWorldSpanLateralBucklingSumDO.ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility = resultSteelWorldSpanLateralBucklingSumDO.ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility = resultAxisX.Visibility = Visibility.Hidden;
                                }

                                // The recalculation follows the possible axis override, so the
                                // adjusted limits are the ones drawn.
                                resultSteelWorldSpanLateralBucklingSumDO.Recalculate();

                                //Render puro
                                img.Height = height;
                                img.Width = width;
                                // Captures the canvas and sets wpf and hpf, which size the image
                                // in this element's table.
                                stream = ServiceLocator.GraphicService.GetPngImage(img, 1, ref wpf, ref hpf, false);
                                resultSteelWorldSpanLateralBucklingSumDO.Destroy(null);
                            }
                            catch (ThreadAbortException exc)
                            {
                                logger.Error(exc.Message, exc);
                                if (resultSteelWorldSpanLateralBucklingSumDO != null) resultSteelWorldSpanLateralBucklingSumDO.Destroy(null);
                            }
                        }

                        string savedSketchImgName = imageFileName + imageCount.ToString() + imageExtensionPNG;

                        using (FileStream sketchFileStream = new FileStream(Path.Combine(tempFolder, savedSketchImgName), FileMode.Create,
                                    FileAccess.ReadWrite))
                        {
                            using (BinaryWriter objbinaryreader = new BinaryWriter(sketchFileStream))
                            {
                                objbinaryreader.Write(stream);
                            }
                        }

                        ArrayList imageRow = new ArrayList() { CreateImage(savedSketchImgName, wpf, hpf) };
                        ArrayList designAssRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) +
                        ": " + designAssumption.Name };
                        ArrayList stageRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) +
                        ": " + stage.Name };
                        ArrayList wallRow = new ArrayList();
                        if (!reportOptions.InsertStage)
                        {
                            wallRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("WallElement", LanguageHandler.GetCurrentCulture()) + 
                                ": " + currWE.Name };
                        }
                        // The caption distinguishes these tables from the span buckling ones.
                        ArrayList caption = new ArrayList() { ReportWizardRes.ResourceManager.GetString("SpanLateralBuckling", LanguageHandler.GetCurrentCulture()) };

                        rows.Add(imageRow);
                        rows.Add(designAssRow);
                        rows.Add(stageRow);
                        if (!reportOptions.InsertStage)
                        {
                            rows.Add(wallRow);
                        }
                        rows.Add(caption);

                        tableCount = tableCount + 1;
                        returnTable += CreatePictureTable(tableName + tableCount.ToString(), rows);

                        // Appends this element's PNG path for the caller, matching the name
                        // written above.
                        pathImageList.Add(Path.Combine(tempFolder, imageFileName + imageCount.ToString() + imageExtensionPNG));

                    }
                }
            }
            return returnTable;
        }

        /// <summary>
        /// Builds one table of the A-type properties of active design assumptions and increments
        /// tableCount once, even when no assumption is active. Only the first 22 entries of each
        /// PropertyList are read, so each list needs at least 22 entries.
        /// </summary>
        public string CreateDesignAssumptionATab(DesignSection designSection, ref int tableCount)
        {
            string returnTable = string.Empty;
            string tableName = "tab_";

            var table = new ArrayList();
            // These header rows start with the localized labels Name and Symbol. They gain one
            // cell per A-type property only when a nominal assumption is processed.
            ArrayList row0 = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Name", LanguageHandler.GetCurrentCulture()) };
            ArrayList row1 = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Symbol", LanguageHandler.GetCurrentCulture()) };
            // Assumptions are processed in list order. A non-nominal assumption listed before the
            // nominal one produces a data row placed above the header rows.
            foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
            {
                // Inactive assumptions add no row at all.
                if (designAssumption.IsActive)
                {
                    // A nominal assumption contributes both the header rows and its own value row.
                    // Other assumptions contribute only a value row.
                    if (designAssumption.IsNominal)
                    {
                        ArrayList currRow = new ArrayList() { designAssumption.Name };
                        // A cell is added only where the property type is A, so header columns and
                        // value columns stay aligned as long as every assumption has the same
                        // types at the same indices.
                        for (int i = 0; i < 22; i++)
                        {
                            if (designAssumption.PropertyList[i].Type == PropertyType.A)
                            {
                                currRow.Add(designAssumption.PropertyList[i].Value);
                                // Characters other than word characters, dot, @ and hyphen are
                                // removed before the resource lookup. For example, "Shear
                                // strength" becomes the key "Shearstrength".
                                string filteredName = Regex.Replace(designAssumption.PropertyList[i].Name, @"[^\w\.@-]", string.Empty);
                                row0.Add(ParatiePlusLocalization.DesignAssumptionRes.ResourceManager.GetString(filteredName,
                                    LanguageHandler.GetCurrentCulture()));
                                // Symbols are filtered the same way, so spaces and brackets are
                                // removed from the printed symbol.
                                row1.Add(Regex.Replace(designAssumption.PropertyList[i].Symbol, @"[^\w\.@-]", ""));
                            }
                        }
                        // The header rows are added right after the nominal assumption's columns
                        // are collected. Its value row follows them.
                        table.Add(row0);
                        table.Add(row1);
                        table.Add(currRow);
                    }
                    else
                    {
                        // A non-nominal assumption adds its name and its A-type values. Values are
                        // converted to strings here, while the nominal row keeps the raw value
                        // objects.
                        ArrayList currRow = new ArrayList() { designAssumption.Name };
                        for (int i = 0; i < 22; i++)
                        {
                            if (designAssumption.PropertyList[i].Type == PropertyType.A)
                            {
                                currRow.Add(designAssumption.PropertyList[i].Value.ToString());
                            }
                        }
                        table.Add(currRow);
                    }
                }
            }
            // A single table is emitted per call, numbered after the incremented counter.
            tableCount = tableCount + 1;
            returnTable += CreateTable(tableName + tableCount.ToString(), table);
            return returnTable;
        }

        /// <summary>
        /// Mirrors CreateDesignAssumptionATab but selects PropertyType.M entries from the same
        /// first 22 properties. The header, ordering and counter rules are the same.
        /// </summary>
        public string CreateDesignAssumptionMTab(DesignSection designSection, ref int tableCount)
        {
            string returnTable = string.Empty;
            string tableName = "tab_";

            var table = new ArrayList();
            ArrayList row0 = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Name", LanguageHandler.GetCurrentCulture()) };
            ArrayList row1 = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Symbol", LanguageHandler.GetCurrentCulture()) };
            foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
            {
                if (designAssumption.IsActive)
                {
                    if (designAssumption.IsNominal)
                    {
                        ArrayList currRow = new ArrayList() { designAssumption.Name };
                        for (int i = 0; i < 22; i++)
                        {
                            // Only M-type properties produce a column. Header and value columns
                            // line up when the types sit at the same indices in every assumption.
                            if (designAssumption.PropertyList[i].Type == PropertyType.M)
                            {
                                currRow.Add(designAssumption.PropertyList[i].Value);
                                string filteredName = Regex.Replace(designAssumption.PropertyList[i].Name, @"[^\w\.@-]", string.Empty);
                                row0.Add(ParatiePlusLocalization.DesignAssumptionRes.ResourceManager.GetString(filteredName,
                                    LanguageHandler.GetCurrentCulture()));
                                row1.Add(Regex.Replace(designAssumption.PropertyList[i].Symbol, @"[^\w\.@-]", ""));
                            }
                        }
                        // As in the A table, the header rows are placed just before the nominal
                        // assumption's values, so their position depends on where that assumption
                        // sits in the list.
                        table.Add(row0);
                        table.Add(row1);
                        table.Add(currRow);
                    }
                    else
                    {
                        ArrayList currRow = new ArrayList() { designAssumption.Name };
                        for (int i = 0; i < 22; i++)
                        {
                            if (designAssumption.PropertyList[i].Type == PropertyType.M)
                            {
                                currRow.Add(designAssumption.PropertyList[i].Value.ToString());
                            }
                        }
                        table.Add(currRow);
                    }
                }
            }
            tableCount = tableCount + 1;
            returnTable += CreateTable(tableName + tableCount.ToString(), table);
            return returnTable;
        }
        #endregion
    }
}
