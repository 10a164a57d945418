/*
 * Part of the application service that turns plain text into formatted WPF flow documents, prints
 * a rich text box or a saved screenshot, opens text files in an external viewer, and supplies the
 * scale values used to draw results. The normalization members read the current stage's model
 * bounds and walls from _currentStage. The factor and unit members change the shared view state in
 * ParatieViewInfo and the wire, cela and trus left/right view infos. Each ratio is rescaled by
 * turning one unit of length, force or area from the old unit system into the new one and using
 * the resulting number. UpdateUom needs Environment.PreviousUomSystem to have a value.
 */
using ActiproSoftware.Windows.Controls.Docking;
using GuiLabs.Undo;
using log4net;
using Microsoft.Web.WebView2.Core;
using ParatieAnalysis;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Properties;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ApplicationService : IApplicationService
    {
        #region Enrich flow document
        /// <summary>
        /// Adds to fd an optional title and then one paragraph per line of msg. Lines that contain
        /// any string in hds are shown as bold headers, and lines that contain any string in warn
        /// are shown in red. title and msg must not be null, because their Length is read.
        /// </summary>
        public void Enrichflowdoc(FlowDocument fd, int fontsizetype, double famp, string title, string msg, List<string> hds = null, List<string> warn = null)
        {
            double[] vdim = new double[2];
            // 4/3 turns typographic points (1/72 inch) into WPF font units (1/96 inch). A positive
            // famp scales it further; zero or a negative famp is ignored. Example: fontsizetype 2
            // with famp 1.5 gives scala 2, so the title is 20 and the text is 16.
            double scala = 1.333333333333333333333333333333333333;
            if (famp > 0)
                scala *= famp;
            // vdim[0] is the title size and vdim[1] the body size. Any fontsizetype other than 1,
            // 2 or 3 gets the same sizes as case 0.
            switch (fontsizetype)
            {
                case 0:
                    #region Plotter
                    vdim[0] = 16 * scala;               // titolo
                    vdim[1] = 12 * scala;               // testo MSG
                    #endregion
                    break;
                case 1:
                    #region Books
                    vdim[0] = 12 * scala;
                    vdim[1] = 10 * scala;
                    #endregion
                    break;
                case 2:
                    #region Rapporto in pdf e Esame condotta A caricamenti/ Particolari
                    vdim[0] = 10 * scala;
                    vdim[1] = 8 * scala;
                    #endregion
                    break;
                case 3:
                    #region Esame condotta B autolog/ Esame condotta diaframmi
                    vdim[0] = 8 * scala;
                    vdim[1] = 6 * scala;
                    #endregion
                    break;
                default:
                    #region Plotter
                    vdim[0] = 16 * scala;               // titolo
                    vdim[1] = 12 * scala;               // testo MSG
                    #endregion
                    break;
            }

            TextDecorationCollection TextDecorationCollection1 = TextDecorations.Underline;
            FontFamily PlotterFont = new FontFamily("Tahoma");
            FontFamily LangTxtFont = new FontFamily("Courier New");
            FontFamily TitlFont = new FontFamily("Tahoma");

            Brush Red = Brushes.Red;

            // Starts as an empty run so that Runa is never null. It is only added to the document
            // if the title branch replaces it.
            Run Runa = new Run() { FontSize = vdim[1] };

            // A non-empty title gets a bold, underlined paragraph, followed by a one-space
            // paragraph at title size that acts as a spacer.
            if (title.Length > 0)
            {
                Runa = new Run(title) { FontFamily = PlotterFont, FontStyle = FontStyles.Normal, FontWeight = FontWeights.Bold, TextDecorations = TextDecorationCollection1, FontSize = vdim[0] };

                fd.Blocks.Add(new Paragraph(Runa));
                Runa = new Run(" ") { FontSize = vdim[0] };
                fd.Blocks.Add(new Paragraph(Runa));
            }

            // At this point Runa is the spacer run that is already in the document, or the unused
            // initial run. These settings change that run, not the lines added below.
            Runa.FontFamily = LangTxtFont;
            Runa.FontSize = vdim[1];

            // a marks where the current line starts and b scans ahead. b starts one past a, so the
            // character at a is never tested as a line end.
            int a = 0;
            int b = 1;
            string testo = string.Empty;

            // msg of length 0 or 1 never enters the loop and adds nothing. Example "AB\nC" (length
            // 4): b moves to 2 at the newline and gives "AB", then a=3 and b=3 is the last index
            // and gives "C".
            while (a < msg.Length && b < msg.Length)
            {

                // A line ends at a newline or at the last character, so text with no final newline
                // still gives its last line.
                if (msg.Substring(b, 1) == "\n" || b == msg.Length - 1)
                {
                    // Takes a..b inclusive and removes newlines. When a sits on a newline (two
                    // newlines in a row), that newline is removed here and the blank line joins
                    // the next line's text.
                    testo = msg.Substring(a, b - a + 1).Replace("\n", "");
                    // An empty line becomes a single space so that its paragraph still takes up a
                    // line of height.
                    if (testo.Length <= 0) testo = " ";
                    Runa = new Run(testo) { FontFamily = LangTxtFont, FontSize = vdim[1] };
                    // Controllo se è intestazione
                    bool bintestazione = false;
                    bool bwarning = false;
                    // Header matching is a case-sensitive substring test, and the first hit stops
                    // the search.
                    if (hds != null && hds.Count > 0)
                    {
                        foreach (var v in hds)
                        {
                            if (testo.Contains(v))
                            {
                                bintestazione = true;
                                break;
                            }
                        }
                    }
                    if (warn != null && warn.Count > 0)
                    {
                        foreach (var v in warn)
                        {
                            if (testo.Contains(v))
                            {
                                bwarning = true;
                                break;
                            }
                        }
                    }

                    // A header line gets an extra empty paragraph before it, then switches to the
                    // title font in bold at body size.
                    if (bintestazione)
                    {
                        fd.Blocks.Add(new Paragraph(new Run(" ")));
                        Runa.FontFamily = TitlFont;
                        Runa.FontWeight = FontWeights.Bold;
                    }
                    // Warning styling is independent of header styling, so a line that matches
                    // both is a bold red header.
                    if (bwarning)
                    {
                        Runa.Foreground = Red;
                    }
                    fd.Blocks.Add(new Paragraph(Runa));

                    // The next line starts after the break. b is clamped to the last index, so the
                    // final character is still checked when only one character is left.
                    a = b + 1; b = Math.Min(a + 1, msg.Length - 1);
                }
                else
                    b++;
            }
        }


        /// <summary>
        /// Sends the content of richTextBox to a printer as an XPS document, paginated to the page
        /// size and printable area the user picks.
        /// </summary>
        public void PrintDocument(System.Windows.Controls.RichTextBox richTextBox)
        {
            // The content goes through XAML in a memory stream into a new FlowDocument. Page size,
            // padding and column changes then apply to the copy, not to the document the control
            // shows.
            TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            MemoryStream mem = new MemoryStream();

            // Save the document content to the memory stream.
            textRange.Save(mem, DataFormats.Xaml);
            // The stream is rewound so that Load reads from the start of the XAML that Save just
            // wrote.
            mem.Position = 0;

            // Copy the content into a new FlowDocument.
            FlowDocument flowDoc = new FlowDocument();
            var textRange1 = new TextRange(flowDoc.ContentStart, flowDoc.ContentEnd);
            textRange1.Load(mem, DataFormats.Xaml);

            PrintDocumentImageableArea area = null;
            // Shows the print dialog. The writer and area are null when the user cancels, and then
            // nothing is printed.
            XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(ref area);
            if (writer != null && area != null)
            {
                DocumentPaginator paginator = ((IDocumentPaginatorSource)flowDoc).DocumentPaginator;
                // Change the PageSize and PagePadding for the document to match the CanvasSize for the PrintQueue.
                paginator.PageSize = new Size(area.MediaSizeWidth, area.MediaSizeHeight);
                // Each margin is the larger of the document's own padding and the printer's
                // unprintable band. Example: media width 816, origin 48 and extent 720 give a
                // right band of 816 − 768 = 48.
                Thickness t = flowDoc.PagePadding;
                flowDoc.PagePadding = new Thickness(
                    Math.Max(area.OriginWidth, t.Left),
                    Math.Max(area.OriginHeight, t.Top),
                    Math.Max(area.MediaSizeWidth - (area.OriginWidth + area.ExtentWidth), t.Right),
                    Math.Max(area.MediaSizeHeight - (area.OriginHeight + area.ExtentHeight), t.Bottom));

                // An infinite column width keeps the flow document to one column that fills the
                // page width.
                flowDoc.ColumnWidth = double.PositiveInfinity;
                writer.Write(paginator);
            }
        }

        /// <summary>
        /// PrintPageEventHandler that draws SCREENSHOT.jpg from the working directory into the page
        /// margins, scaled to keep its aspect ratio.
        /// </summary>
        private void PrintPage(object o, PrintPageEventArgs e)
        {
            try
            {
                using System.Drawing.Image img = System.Drawing.Image.FromFile(@"SCREENSHOT.jpg");
                System.Drawing.Rectangle MarginBounds = e.MarginBounds;
                // The side that limits the image is kept and the other side is shrunk. Example: a
                // 2000×1000 image (ratio 2) in 600×800 margins (0.75) is wider, so the height
                // becomes 1000/2000 × 600 = 300 and it is drawn 600×300 at the top-left margin.
                if (img.Width / (double)img.Height > MarginBounds.Width / (double)MarginBounds.Height) // image is wider
                {
                    MarginBounds.Height = (int)(img.Height / (double)img.Width * MarginBounds.Width);
                }
                else
                {
                    MarginBounds.Width = (int)(img.Width / (double)img.Height * MarginBounds.Height);
                }
                e.Graphics.DrawImage(img, MarginBounds);
            }
            catch (System.Exception) { }
        }
        #endregion

        /// <summary>
        /// Opens filePath with the program in DefaultTextReader. If the file does not exist, it
        /// does nothing.
        /// </summary>
        public void OpenExternalTextFileReader(string filePath)
        {
            if (File.Exists(filePath))
            {
                using Process myProcess = new()
                {
                    StartInfo =
                        {
                        FileName = DefaultTextReader,
                        ArgumentList = { filePath }
                    }
                };
                try
                {
                    // Start failures are logged and shown to the user as a localized message
                    // instead of being thrown to the caller.
                    myProcess.Start();
                }
                catch (Exception ex)
                {
                    logger.Error("cannot launch external text reader", ex);
                    System.Windows.MessageBox.Show(GlobalRes.ExternalTextReaderException);
                }
            }
        }

        /// <summary>
        /// The conversion factor from system SI units (meters) to the current UOM system
        /// </summary>
        public PhysicalLength MeterUnitToCurrentUom
        {
            get
            {
                // One meter, given in the M_KN_S_K system, is turned into the current system. The
                // returned value is how many current length units make one meter. A new instance
                // is built on every get.
                PhysicalLength length = new PhysicalLength(1);
                UomChangeManager.ChangeUomOnProperty(length, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
                return length;
            }
        }

        /// <summary>
        /// The normalization distance to use when visualizing the water table
        /// </summary>
        public PhysicalLength NormalizationDistanceForWaterTable
        {
            get
            {
                // Note: The length is defined in SIUnits
                PhysicalLength length = new PhysicalLength(3.0);
                UomChangeManager.ChangeUomOnProperty(length, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
                return length;
            }
        }

        /// <summary>
        /// The normalization distance to use when visualizing
        /// </summary>
        public PhysicalLength NormalizationDistanceForHorizontalGraphs(double z, double min, double max)
        {
            // Picks the free vertical room on the side toward which the values at depth z are
            // drawn, and returns 60% of it. The result is a raw number in model units, with no
            // unit change applied.
            double normalizationDistanceForWall = 0;
            // Set normalization factor
            double distanceZRestUpper = _currentStage.Parent.ZMax.Value.Value - z;
            double distanceZRestBottom = z - _currentStage.Parent.ZMin.Value.Value;
            // All values non-negative means the graph uses the room above z. All values
            // non-positive means it uses the room below.
            if (min >= 0)
                normalizationDistanceForWall = distanceZRestUpper;
            else if (max <= 0)
                normalizationDistanceForWall = distanceZRestBottom;
            else
            {
                // For mixed signs, the side where |value| per unit of room is larger is chosen.
                // Example: ZMax 15, ZMin 0, z 10 gives room 5 above and 10 below. With max 4 and
                // min −6, 4/5 = 0.8 beats 6/10 = 0.6, so it uses 5 and returns 3. When z equals a
                // bound, that room is 0 and the ratio is infinite.
                normalizationDistanceForWall = Math.Abs(max) / distanceZRestUpper > Math.Abs(min) / distanceZRestBottom ? distanceZRestUpper : distanceZRestBottom;
            }
            return new PhysicalLength(normalizationDistanceForWall * 0.6);
        }

        public PhysicalLength NormalizationDistanceForHorizontalGraphs(double z)
        {
            double normalizationDistanceForWall = 0;
            // Set normalization factor
            double distanceZRestUpper = _currentStage.Parent.ZMax.Value.Value - z;
            double distanceZRestBottom = z - _currentStage.Parent.ZMin.Value.Value;
            // Takes the smaller room on either side of z. Example: ZMax 15, ZMin 0, z 10 gives
            // min(5, 10) = 5, scaled to 3.
            normalizationDistanceForWall = distanceZRestUpper > distanceZRestBottom ? distanceZRestBottom : distanceZRestUpper;
            return new PhysicalLength(normalizationDistanceForWall * 0.6);
        }

        public PhysicalLength NormalizationDistanceForHorizontalGraphs()
        {
            double normalizationDistanceForWall = 0;
            double zmax = _currentStage.Parent.ZMax.Value.Value;
            double zmin = _currentStage.Parent.ZMin.Value.Value;

            // Uses 30% of the full model height. Example: ZMax 15 and ZMin 0 give 4.5.
            normalizationDistanceForWall = zmax - zmin;
            return new PhysicalLength(normalizationDistanceForWall * 0.3);
        }

        /// <summary>
        /// The normalization distance to use when visualizing results
        /// </summary>
        public PhysicalLength NormalizationDistanceForResults
        {
            get
            {
                // The result is 20% of the model width, capped at 80% of the smaller gap from one
                // wall to the opposite model edge.
                double modelWidth = _currentStage.Parent.XMax.Value.Value - _currentStage.Parent.XMin.Value.Value;
                double leftWallX = _currentStage.Parent.WallLeft != null && _currentStage.Parent.WallLeft.IsEnabled ? _currentStage.Parent.WallLeft.X.Value.Value : _currentStage.Parent.WallRight.X.Value.Value;
                double rightWallX = _currentStage.Parent.WallRight != null && _currentStage.Parent.WallRight.IsEnabled ? _currentStage.Parent.WallRight.X.Value.Value : _currentStage.Parent.WallLeft.X.Value.Value;
                // Example: XMin 0, XMax 40, walls at 15 and 25. The width term is 40 × 0.2 = 8 and
                // the gaps are |15−40| = 25 and |25−0| = 25, giving 20 × 0.8 = 20. The result is
                // min(8, 20) = 8.
                double distanceToBorder = Math.Min(Math.Abs(leftWallX - _currentStage.Parent.XMax.Value.Value), Math.Abs(rightWallX - _currentStage.Parent.XMin.Value.Value));
                return new PhysicalLength(Math.Min(modelWidth * 0.2, distanceToBorder * 0.8));
            }
        }

        /// <summary>
        /// Update result ratios with a new factor on result view for specified type
        /// </summary>
        public void UpdateFactorForResultType(ResultBaseDO baseDO, double newFactor)
        {
            // −1 is a sentinel for "no matching result type". A drawing object whose type is not
            // listed leaves both the stored factor and the view unchanged.
            ResultType rType = (ResultType)(-1);

            if (baseDO is ResultDisplacementsDO)
            {
                // Displacement and soil drawing objects carry their own ResultType because each
                // class covers several quantities. Every other class maps to one fixed type.
                rType = (baseDO as ResultDisplacementsDO).ResultType;
            }
            else if (baseDO is ResultBeamMomentDO)
            {
                rType = ResultType.BEAM_MOMENT;
            }
            else if (baseDO is ResultBeamShearDO)
            {
                rType = ResultType.BEAM_SHEAR;
            }
            else if (baseDO is ResultBeamAxialDO)
            {
                rType = ResultType.BEAM_AXIAL;
            }
            else if (baseDO is ResultBeamHoopForceDO)
            {
                rType = ResultType.BEAM_HOOP_FORCE;
            }
            else if (baseDO is ResultOneLegMomentDO)
            {
                rType = ResultType.ONE_LEG_MOMENT;
            }
            else if (baseDO is ResultOneLegShearDO)
            {
                rType = ResultType.ONE_LEG_SHEAR;
            }
            else if (baseDO is ResultSoilDO)
            {
                rType = (baseDO as ResultSoilDO).ResultType;
            }
            else if (baseDO is ResultAxialLeftLegDO)
            {
                rType = ResultType.AXIAL_LEFT_LEG;
            }
            else if (baseDO is ResultAxialRightLegDO)
            {
                rType = ResultType.AXIAL_RIGHT_LEG;
            }
            else if (baseDO is ResultCwallMomentDO)
            {
                rType = ResultType.CWALL_MOMENT;
            }
            else if (baseDO is ResultJointUnitShearForceDO)
            {
                rType = ResultType.JOINT_UNIT_SHEAR_FORCE;
            }
            else if (baseDO is ResultJointPlasticDeformationDO)
            {
                rType = ResultType.JOINT_PLASTIC_DEFORMATION;
            }
            else if (baseDO is ResultCaverCrackWidthDO)
            {
                rType = ResultType.ENVELOPE_CRACK_WIDTH;
            }
            else if (baseDO is ResultCaverMomentCapacityDO)
            {
                rType = ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER;
            }
            else if (baseDO is ResultCaverShearCapacityDO)
            {
                rType = ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER;
            }
            else if (baseDO is ResultCaverTSFConcreteDO)
            {
                rType = ResultType.ENVELOPE_RATIO_CONCRETE;
            }
            else if (baseDO is ResultCaverTSFRebarDO)
            {
                rType = ResultType.ENVELOPE_RATIO_REBAR;
            }
            else if (baseDO is ResultCaverTSFShearDO)
            {
                rType = ResultType.ENVELOPE_RATIO_SHEAR_CAVER;
            }
            else if (baseDO is ResultCaverSafetyDO)
            {
                rType = ResultType.ENVELOPE_RATIO_MOMENT_CAVER;
            }
            else if (baseDO is ResultSteelWorldRatioMomentDO)
            {
                rType = ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD;
            }
            else if (baseDO is ResultSteelWorldRatioShearDO)
            {
                rType = ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD;
            }
            else if (baseDO is ResultSteelWorldMomentCapacityDO)
            {
                rType = ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD;
            }
            else if (baseDO is ResultSteelWorldShearCapacityDO)
            {
                rType = ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD;
            }

            // The new factor is stored per result type in the shared view info first, and then the
            // drawing object is told to redraw with it.
            if (rType != (ResultType)(-1))
            {
                ParatieViewInfo.ResetValueToXFactor(rType, newFactor);
                baseDO.ForceViewRecalculate();
            }
        }
        /// <summary>
        /// Update result ratios with a new factor on result view for specified type
        /// </summary>
        public void UpdateFactorForResultType(ResultBaseHorizontalDO baseDO, double newFactor)
        {
            // Same flow as the vertical overload, but only slab moment and slab shear are
            // recognized.
            ResultType rType = (ResultType)(-1);

            if (baseDO is ResultSlabMomentDO)
            {
                rType = ResultType.SLAB_MOMENT;
            }
            else if (baseDO is ResultSlabShearDO)
            {
                rType = ResultType.SLAB_SHEAR;
            }

            if (rType != (ResultType)(-1))
            {
                ParatieViewInfo.ResetValueToXFactor(rType, newFactor);
                baseDO.ForceViewRecalculate();
            }
        }

        /// <summary>
        /// Update result ratios uom from currentUom and newUom
        /// </summary>
        private void UpdateUom()
        {
            // PreviousUomSystem is nullable and .Value is read directly, so it must be set before
            // this runs. When the old and new systems are the same, nothing changes.
            UomSystemEnum newUom = Environment.CurrentUomSystem, oldUom = Environment.PreviousUomSystem.Value;
            if (oldUom != newUom)
            {
                // Update stage paratie results
                for (int i = 0; i < ParatieViewInfo.Count; i++)
                {
                    ResultType currentType = ParatieViewInfo.KeyAt(i);
                    for (int j = 0; j < ParatieViewInfo.ValueAt(i).Count; j++)
                    {
                        for (int k = 0; k < ParatieViewInfo.ValueAt(i).ValueAt(j).Count; k++)
                        {
                            ParatieViewInfo.ValueAt(i).ValueAt(j).ValueAt(k).UpdateUom(currentType, oldUom, newUom);
                        }
                    }
                }
                if (ParatieResultViewInfoWireL != null)
                {
                    // For each wire, cela and trus view on each side that exists, DeltaX and
                    // DistanceNormalization are plain lengths and are rescaled with UpdateLength.
                    // The value-to-X factor goes through UpdateForceRatio.
                    ParatieResultViewInfoWireL.DeltaX = UpdateLength(ParatieResultViewInfoWireL.DeltaX, oldUom, newUom);
                    ParatieResultViewInfoWireL.DistanceNormalization = UpdateLength(ParatieResultViewInfoWireL.DistanceNormalization, oldUom, newUom);
                    ParatieResultViewInfoWireL.ValueToXFactor = UpdateForceRatio(ParatieResultViewInfoWireL.ValueToXFactor, oldUom, newUom);
                }
                if (ParatieResultViewInfoWireR != null)
                {
                    ParatieResultViewInfoWireR.DeltaX = UpdateLength(ParatieResultViewInfoWireR.DeltaX, oldUom, newUom);
                    ParatieResultViewInfoWireR.DistanceNormalization = UpdateLength(ParatieResultViewInfoWireR.DistanceNormalization, oldUom, newUom);
                    ParatieResultViewInfoWireR.ValueToXFactor = UpdateForceRatio(ParatieResultViewInfoWireR.ValueToXFactor, oldUom, newUom);
                }
                if (ParatieResultViewInfoCelaL != null)
                {
                    ParatieResultViewInfoCelaL.DeltaX = UpdateLength(ParatieResultViewInfoCelaL.DeltaX, oldUom, newUom);
                    ParatieResultViewInfoCelaL.DistanceNormalization = UpdateLength(ParatieResultViewInfoCelaL.DistanceNormalization, oldUom, newUom);
                    ParatieResultViewInfoCelaL.ValueToXFactor = UpdateForceRatio(ParatieResultViewInfoCelaL.ValueToXFactor, oldUom, newUom);
                }
                if (ParatieResultViewInfoCelaR != null)
                {
                    ParatieResultViewInfoCelaR.DeltaX = UpdateLength(ParatieResultViewInfoCelaR.DeltaX, oldUom, newUom);
                    ParatieResultViewInfoCelaR.DistanceNormalization = UpdateLength(ParatieResultViewInfoCelaR.DistanceNormalization, oldUom, newUom);
                    ParatieResultViewInfoCelaR.ValueToXFactor = UpdateForceRatio(ParatieResultViewInfoCelaR.ValueToXFactor, oldUom, newUom);
                }
                if (ParatieResultViewInfoTrusL != null)
                {
                    ParatieResultViewInfoTrusL.DeltaX = UpdateLength(ParatieResultViewInfoTrusL.DeltaX, oldUom, newUom);
                    ParatieResultViewInfoTrusL.DistanceNormalization = UpdateLength(ParatieResultViewInfoTrusL.DistanceNormalization, oldUom, newUom);
                    ParatieResultViewInfoTrusL.ValueToXFactor = UpdateForceRatio(ParatieResultViewInfoTrusL.ValueToXFactor, oldUom, newUom);
                }
                if (ParatieResultViewInfoTrusR != null)
                {
                    ParatieResultViewInfoTrusR.DeltaX = UpdateLength(ParatieResultViewInfoTrusR.DeltaX, oldUom, newUom);
                    ParatieResultViewInfoTrusR.DistanceNormalization = UpdateLength(ParatieResultViewInfoTrusR.DistanceNormalization, oldUom, newUom);
                    ParatieResultViewInfoTrusR.ValueToXFactor = UpdateForceRatio(ParatieResultViewInfoTrusR.ValueToXFactor, oldUom, newUom);
                }
                // Reset SoilTable info
                if (SoilTableSummaryViewInfo != null)
                {
                    // The soil table summary is dropped instead of being converted.
                    SoilTableSummaryViewInfo = null;
                }
            }
        }

        /// <summary>
        /// Update value forst type from UomSystem to newUomSystem
        /// </summary>
        /// <exception cref="NotSupportedException">If the result type is not supported</exception>
        public static double UpdateRatio(ResultType type, double ratio, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalLength length = new PhysicalLength(1);
            PhysicalForce force = new PhysicalForce(1);
            switch (type)
            {
                case ResultType.DISPLACEMENT:
                case ResultType.JOINT_PLASTIC_DEFORMATION:
                case ResultType.ENVELOPE_CRACK_WIDTH:
                case ResultType.ZDISPLACEMENT:
                case ResultType.SOIL_EDISPL:
                    // The ratio is translated into length. Units are [Length/Length]
                    UomChangeManager.ChangeUomOnProperty(length, oldUom, newUom);
                    if (length.Value.Value == 0) return ratio;
                    ratio *= length.Value.Value;
                    break;
                case ResultType.BEAM_MOMENT:
                case ResultType.CWALL_MOMENT:
                case ResultType.ONE_LEG_MOMENT:
                case ResultType.SLAB_MOMENT:
                case ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER:
                case ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD:
                    // The ratio is translated into Nm. Units are [Length/Nm]
                    UomChangeManager.ChangeUomOnProperty(force, oldUom, newUom);
                    if (force.Value.Value == 0) return ratio;
                    ratio *= 1 / force.Value.Value;
                    break;
                case ResultType.BEAM_SHEAR:
                case ResultType.BEAM_HOOP_FORCE:
                case ResultType.BEAM_AXIAL:
                case ResultType.ONE_LEG_SHEAR:
                case ResultType.AXIAL_LEFT_LEG:
                case ResultType.AXIAL_RIGHT_LEG:
                case ResultType.SLAB_SHEAR:
                case ResultType.WIRE:
                case ResultType.ELPL:
                case ResultType.SOIL_FORCE:
                    // The ratio is translated into Nm. Units are [Length/Nm]
                    UomChangeManager.ChangeUomOnProperty(length, oldUom, newUom);
                    UomChangeManager.ChangeUomOnProperty(force, oldUom, newUom);
                    if (force.Value.Value == 0) return ratio;
                    ratio *= force.Value.Value / length.Value.Value;
                    break;
                case ResultType.SOIL_EFF_SIGMAH:
                case ResultType.SOIL_SIGMAH:
                case ResultType.SOIL_SU_A:
                case ResultType.SOIL_SU_P:
                case ResultType.JOINT_UNIT_SHEAR_FORCE:
                case ResultType.SOIL_PORE:
                case ResultType.SOIL_APPCOHE_A:
                case ResultType.SOIL_APPCOHE_P:
                case ResultType.SOIL_SIGMAV:
                case ResultType.SOIL_EFF_SIGMAV:
                case ResultType.SOIL_USTAR:
                case ResultType.SOIL_COHESION:
                case ResultType.SOIL_PEQ:
                case ResultType.SOIL_ADHESION:
                case ResultType.SOIL_ZTAU:
                case ResultType.SOIL_EVC:
                case ResultType.SOIL_EUR:
                case ResultType.SOIL_EU:
                    // The ratio is translated into Nm. Units are [Nm/Nm2]
                    PhysicalArea surface = new PhysicalArea(1);
                    UomChangeManager.ChangeUomOnProperty(surface, oldUom, newUom);
                    UomChangeManager.ChangeUomOnProperty(force, oldUom, newUom);
                    if (force.Value.Value == 0) return ratio;
                    ratio *= force.Value.Value / surface.Value.Value;
                    break;
                case ResultType.SOIL_KVC:
                case ResultType.SOIL_KUR:
                case ResultType.SOIL_KU:
                    // Winkler moduli. Units are [Nm/Nm3]
                    PhysicalArea face = new PhysicalArea(1);
                    UomChangeManager.ChangeUomOnProperty(face, oldUom, newUom);
                    UomChangeManager.ChangeUomOnProperty(length, oldUom, newUom);
                    UomChangeManager.ChangeUomOnProperty(force, oldUom, newUom);
                    if (force.Value.Value == 0) return ratio;
                    ratio *= force.Value.Value / (face.Value.Value * length.Value.Value);
                    break;
                case ResultType.SOIL_KP:
                case ResultType.SOIL_KA:
                case ResultType.SOIL_GRADIENT:
                case ResultType.SOIL_STATE:
                case ResultType.ENVELOPE_RATIO_MOMENT_CAVER:
                case ResultType.ENVELOPE_RATIO_SHEAR_CAVER:
                case ResultType.ENVELOPE_RATIO_CONCRETE:
                case ResultType.ENVELOPE_RATIO_REBAR:
                case ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD:
                case ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD:
                    // Adimensionals
                    break;
                default:
                    throw new NotSupportedException("ApplicationService.UpdateRatio");
            }
            return ratio;
        }

        /// <summary>
        /// Update displacement type from UomSystem to newUomSystem
        /// </summary>
        private double UpdateDisplacementRatio(double ratio, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalLength length = new PhysicalLength(1);
            UomChangeManager.ChangeUomOnProperty(length, oldUom, newUom);
            if (length.Value.Value != 0)
                return ratio * length.Value.Value;
            else
                return ratio;
        }

        /// <summary>
        /// Same computation as the force-per-length branch of UpdateRatio: multiply by F/L, unless
        /// the converted force is 0.
        /// </summary>
        private double UpdateReactionRatio(double ratio, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalLength length = new PhysicalLength(1);
            PhysicalForce force = new PhysicalForce(1);
            UomChangeManager.ChangeUomOnProperty(length, oldUom, newUom);
            UomChangeManager.ChangeUomOnProperty(force, oldUom, newUom);

            if (force.Value.Value != 0)
            {
                return ratio * (force.Value.Value / length.Value.Value);
            }
            else
                return ratio;
        }

        /// <summary>
        /// Rescales a plain length by one old length unit in new units. There is no zero check, so
        /// a conversion of 0 gives 0.
        /// </summary>
        public static double UpdateLength(double delta, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalLength length = new PhysicalLength(1);
            UomChangeManager.ChangeUomOnProperty(length, oldUom, newUom);
            return delta * length.Value.Value;
        }

        /// <summary>
        /// Same computation as the moment branch of UpdateRatio: divide by the converted force,
        /// unless it is 0.
        /// </summary>
        private double UpdateMomentRatio(double ratio, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalForce force = new PhysicalForce(1);
            UomChangeManager.ChangeUomOnProperty(force, oldUom, newUom);

            if (force.Value.Value != 0)
                return ratio * (1 / force.Value.Value);
            else
                return ratio;
        }

        /// <summary>
        /// Gives the same result as UpdateReactionRatio: multiply by F/L when the converted force
        /// is non-zero.
        /// </summary>
        private double UpdateShearRatio(double ratio, UomSystemEnum oldUom, UomSystemEnum newUom)
        {
            PhysicalLength length = new PhysicalLength(1);
            PhysicalForce force = new PhysicalForce(1);
            UomChangeManager.ChangeUomOnProperty(length, oldUom, newUom);
            UomChangeManager.ChangeUomOnProperty(force, oldUom, newUom);

            if (force.Value.Value != 0)
                return ratio * (force.Value.Value / length.Value.Value);
            else
                return ratio;
        }
    }
}
