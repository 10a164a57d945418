/*
 * Turns wall analysis results into report pictures: it renders either a whole stage view or a
 * single result graph to PNG, saves the bytes under the temp folder, and returns table markup
 * built by CreatePictureTable. Both methods first build a GraphicOptions from the report options,
 * then render an off-screen WPF element through GraphicService.GetPngImage, which also reports the
 * image width and height. They then write the file and add rows for the image, design assumption,
 * stage, wall or element, and result type. The caller threads state through ref counters:
 * tableCount numbers the tables "tab_N", and in CreateWallGraph imageCount numbers the files while
 * pathImageList collects their full paths.
 */
using ClosedXML.Excel;
using CommunityToolkit.Mvvm.Messaging;
using DocumentFormat.OpenXml.Office2016.Drawing;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Wordprocessing;
using seep;
using GuiLabs.Undo;
using ICSharpCode.SharpZipLib.Zip;
using log4net;
using netDxf;
using netDxf.Entities;
using netDxf.Tables;
using OxyPlot;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Clipper2Lib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Printing;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using Point = System.Windows.Point;
using SizeF = System.Drawing.SizeF;
using StringCollection = System.Collections.Specialized.StringCollection;
using Rectangle = System.Windows.Shapes.Rectangle;
using Path = System.IO.Path;
using Clipper2Lib;
using DocumentFormat.OpenXml.Presentation;
using DocumentFormat.OpenXml.VariantTypes;
using ParatiePlus;
using DocumentFormat.OpenXml.Drawing.Diagrams;
using Line = netDxf.Entities.Line;
using netDxf.Entities;

namespace ParatiePlus.Service.Core.Impl;

public partial class ReportService : IReportService
{
    /// <summary>
    /// Produces at most one picture table, for the displacement of one wall in one stage. It
    /// returns an empty string and leaves tableCount unchanged when no image is rendered, for
    /// example when there is no result service or the result list is null.
    /// </summary>
    public string CreateDisplacementGraph(ResultType type, Stage stage, DesignAssumption designAssumption,
      Wall wall, string imageFileName, string tempFolder, ReportOptions reportOptions, ref int tableCount)
    {
        string buffer = string.Empty;
        string idTable = "tab_";

        ArrayList txtData = new ArrayList();

        FileStream fs = null;
        byte[] imageByteArray = null;

        double w = 0;
        double h = 0;

        // Draw(type, true) runs before the report flags are copied, so each flag below overrides
        // whatever Draw set for that property.
        GraphicOptions options = new GraphicOptions();
        options.Draw(type, true);
        options.IsGraphAPrintableVersion = true;
        options.IsStageAPrintableVersion = true;
        options.DrawStageBackground = false;
        options.DrawGraphColor = reportOptions.InsertGraphColor;
        options.DrawGraphGrid = reportOptions.InsertGrid;
        options.DrawGraphMinMax = reportOptions.InsertMinMax;
        options.DrawGraphAxisZ = true;
        options.DrawSoil = reportOptions.InsertSoil;
        options.DrawSoilColor = reportOptions.InsertSoilColor;
        options.DrawSoilTexture = reportOptions.InsertSoilTexture;
        // In stage mode the whole stage drawing is rendered instead of the single-wall graph, and
        // the graph is switched back to its non-printable style.
        if (reportOptions.InsertStage)
        {
            // This fixed size is used both to fit the model geometry and as the size of the
            // rendered view, so the fitted drawing and the PNG area match.
            double viewHeight = 577.982992;
            double viewWidth = 514.0459848;
            options.IsGraphAPrintableVersion = false;
            // Fits the model's X and Z extents into the view size, with the 0.5 arguments passed
            // to FitToView unchanged.
            GeometryInfo g = ServiceLocator.GraphicService.FitToView(
              (double)stage.Parent.XMin.Value,
              (double)stage.Parent.XMax.Value,
              (double)stage.Parent.ZMin.Value,
              (double)stage.Parent.ZMax.Value,
              viewWidth,
              viewHeight, 0.5, 0.5, true);

            // Fitted is set on the view model before InitView, so the view is initialised for the
            // geometry already fitted above.
            StageView stageView = new StageView(stage, g, options, designAssumption);
            try
            {
                (stageView.DataContext as StageViewModel).Fitted = true;
                stageView.InitView();
                stageView.Height = viewHeight;
                stageView.Width = viewWidth;
                // w and h come back by reference and size the image cell created later by
                // CreateImage.
                imageByteArray = ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref w, ref h, false);

                (stageView.DataContext as StageViewModel).Destroy();
            }
            catch (ThreadAbortException ex) { logger.Error(ex.Message, ex); }
            finally
            {
                // The finally block releases the stage view model on every exit from the try,
                // including the logged ThreadAbortException path.
                if (stageView != null)
                    (stageView.DataContext as StageViewModel).Destroy();
            }
        }
        else
        {
            // The service depends on the result type and the class-level ignoreIncremental flag.
            // If it is null, imageByteArray stays null and the method returns an empty string
            // further down.
            ParatieDisplacementResultService paratieResultService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(stage.Parent, designAssumption, type, ignoreIncremental);
            if (paratieResultService != null)
            {
                List<ZValuePair> resultList = paratieResultService.GetDisplacementResult(designAssumption.Id, wall.Id, stage.Id);
                if (resultList != null)
                {
                    string uom = paratieResultService.GetDisplacementUom();

                    DoubleMinMax minMax = GetMinMaxOfResultList(resultList);
                    // Takes the larger magnitude of the two extremes. For example, Min -0.03 and
                    // Max 0.01 give 0.03, which ResultDisplacementsDO receives as the scale
                    // reference.
                    double maxDisplacement = Math.Abs(minMax.Max) > Math.Abs(minMax.Min) ? Math.Abs(minMax.Max) : Math.Abs(minMax.Min);
                    DoubleMinMax minMaxZ = GetMinMaxZOfResultList(resultList);
                    double dist = (double)ServiceLocator.ApplicationService.NormalizationDistanceForResults.Value / 100;
                    // The minimum is negated after passing through CalculateMinXMaxX; here both
                    // values are used only for the equality test below.
                    double maxX = ResultAxisX.CalculateMinXMaxX(minMax.Max);
                    double minX = -ResultAxisX.CalculateMinXMaxX(minMax.Min);
                    double viewHeight = 577.982992;
                    double viewWidth = 514.0459848;

                    GeometryInfo g = ServiceLocator.GraphicService.FitToView(
                      (double)stage.Parent.XMin.Value,
                      (double)stage.Parent.XMax.Value,
                      (double)stage.Parent.ZMin.Value,
                      (double)stage.Parent.ZMax.Value,
                      viewWidth,
                      viewHeight, 0.5, 0.5, true);

                    Canvas mainCanvas = new Canvas();
                    // The drawing object draws into mainCanvas, which is never shown on screen and
                    // exists only to be rendered to PNG.
                    ResultDisplacementsDO resultDO = new ResultDisplacementsDO(type, g, mainCanvas, null, null, null, null, resultList, wall, maxDisplacement, uom, false, options);
                    try
                    {
                        // When the computed axis range collapses to one value, the X axis is
                        // forced to run from 0 to a tiny positive maximum, and its line and both
                        // labels are hidden, before the graph is recalculated.
                        if (minX == maxX)
                        {
                            double maxDisplacementValue = 0.000000000005;

                            resultDO.ViewResultGrid.ResultAxisX.MaxX = maxDisplacementValue;
                            resultDO.ViewResultGrid.ResultAxisX.MinX = 0;
                            resultDO.ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisX.Visibility = Visibility.Hidden;
                        }

                        // Recalculate runs after any axis override above, so the rebuilt graph
                        // uses the forced range.
                        resultDO.Recalculate();

                        // The canvas gets the same size used for FitToView before it is rendered.
                        mainCanvas.Height = viewHeight;
                        mainCanvas.Width = viewWidth;

                        imageByteArray = ServiceLocator.GraphicService.GetPngImage(mainCanvas, 1.0, ref w, ref h, false);

                        resultDO.Destroy(null);
                    }
                    catch (ThreadAbortException ex)
                    {
                        logger.Error(ex.Message, ex);
                        if (resultDO != null)
                            resultDO.Destroy(null);
                    }
                }
            }
        }


        // With no image, no file is written and no table is added.
        if (imageByteArray == null)
            return buffer;

        // FileMode.Create overwrites an existing file of the same name in tempFolder.
        using (fs = new FileStream(Path.Combine(tempFolder, imageFileName), FileMode.Create, FileAccess.ReadWrite))
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(fs))
            { binaryWriter.Write(imageByteArray); }
        }

        // Each row is a one-cell ArrayList. Labels come from ReportWizardRes in the current UI
        // culture, followed by ": " and the object's name.
        ArrayList imgRow = [CreateImage(imageFileName, w, h)];
        ArrayList rowAssumption = [ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + ": " + designAssumption.Name];
        ArrayList rowStage = [ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + ": " + stage.Name];
        ArrayList rowWall = [];
        if (!reportOptions.InsertStage)
            rowWall = [ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.Name];
        // The resource key is "Y-Displacement" only for YDISPLACEMENT; every other type uses the
        // "Z-Displacement" key.
        ArrayList rowType = [ReportWizardRes.ResourceManager.GetString((type == ResultType.YDISPLACEMENT ? "Y-" : "Z-") + "Displacement", LanguageHandler.GetCurrentCulture())];

        txtData.Add(imgRow);
        txtData.Add(rowAssumption);
        txtData.Add(rowStage);
        if (!reportOptions.InsertStage)
            txtData.Add(rowWall);
        txtData.Add(rowType);
        // The counter is incremented before the id is formed, so a count starting at 0 gives
        // "tab_1" for the first table.
        tableCount++;
        buffer += CreatePictureTable(idTable + tableCount.ToString(), txtData);
        return buffer;

    }

    /// <summary>
    /// In stage mode it adds a single stage picture. Otherwise it adds one picture table for each
    /// qualifying structural element that has results. imageCount rises once per written image and
    /// numbers the files, and pathImageList receives the full path of each written PNG.
    /// </summary>
    public string CreateWallGraph(ResultType type, Stage stage, DesignAssumption designAssumption,
      Wall wall, string imageFileName, string imageExtensionPNG, string tempFolder, ReportOptions reportOptions, ref int tableCount, ref int imageCount, ref List<string> pathImageList)
    {
        string buffer = string.Empty;
        string idTable = "tab_";

        double w = 0;
        double h = 0;

        ArrayList txtData = new ArrayList();

        FileStream fs = null;
        byte[] imageByteArray = null;

        GraphicOptions options = new GraphicOptions();
        options.Draw(type, true);
        options.IsGraphAPrintableVersion = true;
        options.IsStageAPrintableVersion = true;
        options.DrawStageBackground = false;
        options.DrawGraphColor = reportOptions.InsertGraphColor;
        options.DrawGraphGrid = reportOptions.InsertGrid;
        options.DrawGraphMinMax = reportOptions.InsertMinMax;
        options.DrawGraphAxisZ = true;
        options.DrawSoil = reportOptions.InsertSoil;
        options.DrawSoilColor = reportOptions.InsertSoilColor;
        options.DrawSoilTexture = reportOptions.InsertSoilTexture;
        if (reportOptions.InsertStage)
        {
            // imageCount is incremented before the file name is built. For example, imageFileName
            // "graph", a count of 3 and extension ".png" give "graph3.png".
            imageCount++;

            double viewHeight = 577.982992;
            double viewWidth = 514.0459848;
            options.IsGraphAPrintableVersion = false;
            GeometryInfo g = ServiceLocator.GraphicService.FitToView(
              (double)stage.Parent.XMin.Value,
              (double)stage.Parent.XMax.Value,
              (double)stage.Parent.ZMin.Value,
              (double)stage.Parent.ZMax.Value,
              viewWidth,
              viewHeight, 0.5, 0.5, true);

            StageView stageView = new StageView(stage, g, options, designAssumption);
            try
            {
                (stageView.DataContext as StageViewModel).Fitted = true;
                stageView.InitView();
                stageView.Height = viewHeight;
                stageView.Width = viewWidth;
                imageByteArray = ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref w, ref h, false);

                (stageView.DataContext as StageViewModel).Destroy();
            }
            catch (ThreadAbortException ex) { logger.Error(ex.Message, ex); }
            finally
            {
                if (stageView != null)
                    (stageView.DataContext as StageViewModel).Destroy();
            }

            // The same name, combined with tempFolder, is added to pathImageList below, so the
            // list points at the file just written.
            string path = imageFileName + imageCount.ToString() + imageExtensionPNG;
            using (fs = new FileStream(Path.Combine(tempFolder, path), FileMode.Create, FileAccess.ReadWrite))
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(fs))
                { binaryWriter.Write(imageByteArray); }
            }

            ArrayList imgRow = [CreateImage(path, w, h)];
            ArrayList rowAssumption = [ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + ": " + designAssumption.Name];
            ArrayList rowStage = [ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + ": " + stage.Name];
            ArrayList rowWall = [];
            if (!reportOptions.InsertStage)
                rowWall = [ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.Name];
            // GetResultTypeLabel maps the result type to the resource key for its caption.
            ArrayList rowType = [ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(type), LanguageHandler.GetCurrentCulture())];

            txtData.Add(imgRow);
            txtData.Add(rowAssumption);
            txtData.Add(rowStage);
            if (!reportOptions.InsertStage)
                txtData.Add(rowWall);
            txtData.Add(rowType);
            tableCount++;
            buffer += CreatePictureTable(idTable + tableCount.ToString(), txtData);
            pathImageList.Add(Path.Combine(tempFolder, imageFileName + imageCount.ToString() + imageExtensionPNG));
        }
        else
        {
            // Without a beam result service nothing is rendered, and the empty buffer is returned
            // with all counters unchanged.
            ParatieBeamResultService paratieResultService = ServiceLocator.AnalysisService.GetParatieBeamResultService(stage.Parent, designAssumption, ignoreIncremental);
            if (paratieResultService is null)
            {
                return buffer;
            }

            var structuralElementList = new List<BaseStructuralElement>();

            // Beam shear and beam moment collect only slabs; every other type collects only wall
            // elements. In both cases the element's wall must be enabled, and elements of any
            // other kind are ignored.
            foreach (var element in stage.Parent.StructuralElementList)
            {
                if (type == ResultType.BEAM_SHEAR || type == ResultType.BEAM_MOMENT)
                {
                    if (element is Slab slab && element.Wall.IsEnabled)
                    {
                        structuralElementList.Add(element);
                    }
                }
                else
                {
                    if (element is BaseWallElement && element.Wall.IsEnabled)
                    {
                        structuralElementList.Add(element);
                    }
                }
            }

            foreach (var baseStructuralElement in structuralElementList)
            {
                // Marks an element with no data. Its table is then skipped and the imageCount
                // increment below is undone, so file numbers stay consecutive.
                bool skipCycleExecution = false;

                imageCount++;
                // A fresh list for each element keeps every table limited to its own rows.
                txtData = new ArrayList();

                if (baseStructuralElement is BaseWallElement wallElement)
                {
                    // Results are looked up by element id, stage id and design assumption id; a
                    // null list means no data for this element.
                    List<ZValuePair> resultList = paratieResultService.GetResult(type, wallElement.Id, stage.Id, designAssumption.Id);
                    if (resultList is not null)
                    {


                        string uom = paratieResultService.GetUom(type);

                        DoubleMinMax minMax = GetMinMaxOfResultList(resultList);
                        // Same scale reference as in the displacement graph: the larger of the
                        // absolute maximum and the absolute minimum.
                        double maxValue = Math.Abs(minMax.Max) > Math.Abs(minMax.Min) ? Math.Abs(minMax.Max) : Math.Abs(minMax.Min);
                        double maxX = ResultAxisX.CalculateMinXMaxX(minMax.Max);
                        double minX = -ResultAxisX.CalculateMinXMaxX(minMax.Min);
                        double viewHeight = 577.982992;
                        double viewWidth = 514.0459848;

                        GeometryInfo g = ServiceLocator.GraphicService.FitToView(
                            (double)stage.Parent.XMin.Value,
                            (double)stage.Parent.XMax.Value,
                            (double)stage.Parent.ZMin.Value,
                            (double)stage.Parent.ZMax.Value,
                            viewWidth,
                            viewHeight, 0.5, 0.5, true);

                        Canvas mainCanvas = new Canvas();
                        // CreateResultDO picks the drawing object for the result type and draws it
                        // against the element's parent wall.
                        ResultBaseDO resultDO = CreateResultDO(type, g, mainCanvas, null, null, null, null, resultList, wallElement.Wall, null, maxValue, uom, String.Empty, false, options);
                        try
                        {
                            // The collapsed-range case is handled as in the displacement graph, on
                            // the horizontal value axis.
                            if (minX == maxX)
                            {
                                double maxValueValue = 0.000000000005;

                                resultDO.ViewResultGrid.ResultAxisX.MaxX = maxValueValue;
                                resultDO.ViewResultGrid.ResultAxisX.MinX = 0;
                                resultDO.ViewResultGrid.ResultAxisX.AxisXTextMax.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisXTextMin.Visibility = resultDO.ViewResultGrid.ResultAxisX.AxisX.Visibility = Visibility.Hidden;
                            }

                            resultDO.Recalculate();

                            mainCanvas.Height = viewHeight;
                            mainCanvas.Width = viewWidth;

                            imageByteArray = ServiceLocator.GraphicService.GetPngImage(mainCanvas, 1.0, ref w, ref h, false);


                            resultDO.Destroy(null);
                        }
                        catch (ThreadAbortException ex)
                        {
                            logger.Error(ex.Message, ex);
                            if (resultDO != null)
                                resultDO.Destroy(null);
                        }
                    }
                    else
                    {
                        // Undoes the increment at the top of this iteration, because no image is
                        // written for this element.
                        imageCount--;
                        skipCycleExecution = true;
                    }
                }
                else if (baseStructuralElement is Slab slab)
                {
                    // Slab results come from a separate service, fetched for each slab and given
                    // the stage as well as the model.
                    var slabResultService = ServiceLocator.AnalysisService.GetParatieSlabResultService(stage, stage.Parent, designAssumption,
                        baseStructuralElement,
                        ignoreIncremental);

                    if (slabResultService is not null)
                    {
                        // Slab results are XValuePair values along the slab. Their magnitudes use
                        // the Z axis, so the range checks below use ResultAxisZ.
                        List<XValuePair> resultList = slabResultService.GetResult(type, baseStructuralElement.Id, stage.Id, designAssumption.Id);
                        if (resultList is not null)
                        {



                            string uom = slabResultService.GetUom(type);

                            DoubleMinMax minMax = GetMinMaxOfResultList(resultList);
                            double maxValue = Math.Abs(minMax.Max) > Math.Abs(minMax.Min) ? Math.Abs(minMax.Max) : Math.Abs(minMax.Min);
                            // The Z axis range is derived the same way as the X range for walls,
                            // with the minimum negated.
                            double maxZ = ResultAxisZ.CalculateMinXMaxX(minMax.Max);
                            double minZ = -ResultAxisZ.CalculateMinXMaxX(minMax.Min);
                            double viewHeight = 577.982992;
                            double viewWidth = 514.0459848;

                            GeometryInfo g = ServiceLocator.GraphicService.FitToView(
                               (double)stage.Parent.XMin.Value,
                               (double)stage.Parent.XMax.Value,
                               (double)stage.Parent.ZMin.Value,
                               (double)stage.Parent.ZMax.Value,
                               viewWidth,
                               viewHeight, 0.5, 0.5, true);

                            // Envelope drawing is switched on in the options object shared by the
                            // whole loop, so it stays on for any element handled after this slab.
                            options.DrawEnvelopeResult = true;
                            Canvas mainCanvas = new Canvas();
                            ResultBaseHorizontalDO resultDO = CreateResultHorizontalDO(type, g, mainCanvas, null, null, null, null, resultList, slab, maxValue, uom, string.Empty, false, options);
                            try
                            {
                                // When the vertical value range collapses, the Z axis is forced to
                                // run from 0 to a tiny positive maximum, and its line and labels
                                // are hidden.
                                if (minZ == maxZ)
                                {

                                    double maxValueValue = 0.000000000005;

                                    resultDO.ViewResultGrid.ResultAxisZ.MaxZ = maxValueValue;
                                    resultDO.ViewResultGrid.ResultAxisZ.MinZ = 0;
                                    resultDO.ViewResultGrid.ResultAxisZ.AxisZTextMax.Visibility = resultDO.ViewResultGrid.ResultAxisZ.AxisZTextMin.Visibility = resultDO.ViewResultGrid.ResultAxisZ.AxisZ.Visibility = Visibility.Hidden;
                                }

                                resultDO.Recalculate();

                                mainCanvas.Height = viewHeight;
                                mainCanvas.Width = viewWidth;


                                imageByteArray = ServiceLocator.GraphicService.GetPngImage(mainCanvas, 1.0, ref w, ref h, false);

                                resultDO.Destroy(null);
                            }
                            catch (ThreadAbortException ex)
                            {
                                logger.Error(ex.Message, ex);
                                if (resultDO != null)
                                    resultDO.Destroy(null);
                            }
                        }
                        else
                        {
                            // Null slab results are skipped, and the image number is rolled back.
                            imageCount--;
                            skipCycleExecution = true;
                        }
                    }
                    else
                    {
                        // A missing slab result service also skips this element and restores the
                        // image number.
                        imageCount--;
                        skipCycleExecution = true;
                    }
                }

                // Only elements that produced data reach this point. Each writes its PNG and
                // appends one table.
                if (!skipCycleExecution)
                {
                    string path = imageFileName + imageCount.ToString() + imageExtensionPNG;

                    using (fs = new FileStream(Path.Combine(tempFolder, path), FileMode.Create, FileAccess.ReadWrite))
                    {
                        using (BinaryWriter binaryWriter = new BinaryWriter(fs))
                        { binaryWriter.Write(imageByteArray); }
                    }

                    ArrayList imgRow = [CreateImage(path, w, h)];
                    ArrayList rowAssumption = [ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + ": " + designAssumption.Name];
                    ArrayList rowStage = [ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + ": " + stage.Name];
                    ArrayList rowWall = [];
                    if (!reportOptions.InsertStage)
                        rowWall = [ReportWizardRes.ResourceManager.GetString((baseStructuralElement is BaseWallElement element) ? element.ToReportString() : (baseStructuralElement as Slab).GetType().Name, LanguageHandler.GetCurrentCulture()) + ": " + baseStructuralElement.Name];
                    ArrayList rowType = [ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(type), LanguageHandler.GetCurrentCulture())];

                    txtData.Add(imgRow);
                    txtData.Add(rowAssumption);
                    txtData.Add(rowStage);
                    if (!reportOptions.InsertStage)
                        txtData.Add(rowWall);
                    // Each element table holds the image, design assumption and stage rows, plus
                    // the element row when not in stage mode. The table id uses the incremented
                    // tableCount.
                    tableCount++;
                    buffer += CreatePictureTable(idTable + tableCount.ToString(), txtData);
                    // Records the full path of the PNG written for this element, matching the name
                    // used in the image cell.
                    pathImageList.Add(Path.Combine(tempFolder, imageFileName + imageCount.ToString() + imageExtensionPNG));
                }
            }
        }

        // Returns all element tables joined in loop order, or an empty string when no element
        // produced an image.
        return buffer;
    }
}
