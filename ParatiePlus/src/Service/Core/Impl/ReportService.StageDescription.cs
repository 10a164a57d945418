/*
 * Writes the stage chapter of a report as formatted text. One method walks the design section's
 * stages in order and, for each stage, appends the blocks that the ReportOptions flags switch on.
 * In order, these are a rendered stage drawing saved as a PNG in the temp folder, the excavation
 * levels and ground profile, linear water levels, the loads and the structural elements active in
 * that stage, a timeline table, and a closing page break. Activity comes from the design section's
 * per-stage dependent data dictionaries, which are keyed first by element and then by stage.
 * Headings, paragraphs, images, waler text and tables come from builder methods of the same
 * partial class. Counters passed by ref carry numbering and image file names on into the other
 * chapters.
 */
using ParatiePlus.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ParatiePlusLocalization;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {

        /// <summary>
        /// Builds the whole stage chapter as one formatted text string, appending one block per
        /// stage in StageList order, and returns it. The ref counters are shared with the other
        /// report chapters: imageCount names the PNG files, tableCount numbers the timeline tables,
        /// and lev1/lev2 supply the automatic heading numbers, so each value left here is where the
        /// next chapter starts. Every image written to tempFolder is added to pathImageList, which
        /// the caller needs in order to find the files. When StageList is null the method returns
        /// an empty string and leaves the counters untouched, except lev2, which is still reset
        /// when automatic numbering is on.
        /// </summary>
        public string CreateStageDescription(DesignSection designSection, ReportOptions reportOptions, string tempFolder, ref int tableCount, ref int imageCount, ref List<string> pathImageList, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            // GetPngImage fills width and height through ref. They are declared once for the whole
            // method, so each stage's image overwrites the previous values before CreateImage
            // reads them. Their starting value of 0 only matters if the image step never runs.
            double width = 0;
            double height = 0;
            // Every block for every stage is appended to this one string, which is the method's
            // only return value. It stays empty when StageList is null.
            string stageDescription = string.Empty;
            // With imgTag and imgExt the file name is built as img_ plus the counter plus .png.
            // With imageCount at 3 this gives img_3.png, which is both the name embedded in the
            // document and the file written in tempFolder.
            string imgTag = "img_";
            string imgExt = ".png";
            // stageTitle and activeStage control the headings. stageTitle ensures the "Stages"
            // heading appears at most once for the whole chapter, and activeStage ensures a
            // stage's name appears at most once even when several sections below want to add it.
            // Each section checks both flags before writing its own text.
            bool stageTitle = false;
            // activeStage is also cleared at the top of every stage iteration, so each stage can
            // get its own name heading. stageTitle is never cleared, so once set it stays true for
            // all later stages.
            bool activeStage = false;
            // title holds either the chapter number prefix or nothing. When it is empty the
            // chapter heading text begins with the single space that is concatenated before
            // "Stages".
            string title = string.Empty;

            // With automatic numbering, the chapter heading gets the number lev1 and the stage
            // sub-headings restart at lev1.1. lev1 itself is never incremented here, so the caller
            // owns it.
            if (reportOptions.AutomaticNumberingTitles)
            {
                // With lev1 = 4 the prefix is "4.", and after the space and the localized word the
                // chapter heading reads "4. Stages" in an English culture.
                title = lev1.ToString() + ".";
                // Resetting lev2 makes the first numbered stage heading read lev1.1. If it were
                // not reset, stage numbering would continue from whatever value an earlier chapter
                // left in lev2.
                lev2 = 1;
            }

            // Writing the chapter heading here sets stageTitle to true for the rest of the method.
            // As a result, the fallback "Stages" headings inside the later sections never fire
            // while this block is in effect.
            if (designSection.StageList != null)
            {
                // The heading text is looked up in ReportWizardRes for the current UI culture on
                // each call. Every other localized label in this method is fetched the same way,
                // so the whole chapter follows the language active when it is built.
                stageDescription += CreateTextWithHeading1(title + " " + ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                stageTitle = true;
                // Stages are processed in StageList order, and that order sets both the order of
                // the blocks in the document and the order of image numbers. An empty list
                // produces only the chapter heading.
                foreach (Stage stage in designSection.StageList)
                {
                    // The progress counter is changed between Set and Reset on _resetEvent. Any
                    // thread waiting on that event can wake during the short signalled window and
                    // read _currentPercentage, which rises by one per stage.
                    activeStage = false;
                    _resetEvent.Set();
                    ++_currentPercentage;
                    _resetEvent.Reset();

                    // When a drawing is included, the stage heading is a numbered level-2 heading.
                    // Otherwise the later sections fall back to a plain paragraph or a level-3
                    // heading with the stage name.
                    if (reportOptions.InsertImageStage)
                    {
                        // These two limits are the largest width and height the stage image may
                        // take. They are declared inside the loop, so each stage starts from the
                        // full box and the reduction below never adds up across stages.
                        double maxImgHeight = 577.982992;
                        double maxImageWidth = 514.0459848;

                        // title is reused: the chapter number built before the loop is overwritten
                        // with the per-stage number. With lev1 = 4 the stages become "4.1. ",
                        // "4.2. ", and so on.
                        title = string.Empty;
                        // When numbering is off, title stays empty and the level-2 heading is the
                        // bare stage name.
                        if (reportOptions.AutomaticNumberingTitles)
                        {
                            title = lev1.ToString() + "." + lev2.ToString() + ". ";
                            // lev2 is advanced after use, so on return it is one past the last
                            // stage number written. It advances only when images are inserted, so
                            // without images no stage uses up a number.
                            ++lev2;
                        }
                        // Here the stage name goes into a level-2 heading built by
                        // CreateTextWithHeading2, which returns text that is appended like every
                        // other block.
                        stageDescription += CreateTextWithHeading2(title + stage.Name);
                        // An empty paragraph is appended between the stage heading and the image.
                        stageDescription += CreateTextParagraph("");
                        // A new GraphicOptions is built for each stage, so settings changed for
                        // one drawing do not carry into the next.
                        GraphicOptions graphicOptions = new GraphicOptions();
                        // IsStageAPrintableVersion is switched on for report output, and
                        // DrawStageBackground is switched off, as the existing comment on the view
                        // construction relies on.
                        graphicOptions.IsStageAPrintableVersion = true;
                        graphicOptions.DrawStageBackground = false;

                        // The aspect ratio comes from the stage's parent extents, while the fit
                        // below uses designSection's extents. The ratio only chooses which side of
                        // the maximum box to shrink.
                        double dx = (double)stage.Parent.XMax.Value - (double)stage.Parent.XMin.Value;
                        // dz is the vertical extent of the parent. It is the divisor in the ratio
                        // below, so a flat parent with equal ZMin and ZMax gives an infinite
                        // ratio.
                        double dz = (double)stage.Parent.ZMax.Value - (double)stage.Parent.ZMin.Value;
                        // If both dx and dz are 0, ratio is NaN. NaN fails the ratio < 1 test, so
                        // the else branch runs and the height becomes NaN.
                        double ratio = dx / dz;

                        // Tall sections shrink the width, and wide sections set the height from
                        // the width. For example, with dx = 20 and dz = 10, the ratio is 2 and the
                        // height becomes 514.05 / 2 ≈ 257.02. With dx = 10 and dz = 20, the ratio
                        // is 0.5 and the width becomes 514.05 × 0.5 ≈ 257.02, while the height
                        // stays 577.98. If dz is 0, the ratio is infinite and the height becomes
                        // 0.
                        if (ratio < 1)
                        {
                            // Only the width cap shrinks here. The height cap keeps its full
                            // value, so tall sections use the whole height of the box.
                            maxImageWidth = maxImageWidth * ratio;
                        }
                        else
                        {
                            // The height is derived from the width cap, not from the height cap.
                            // For ratio 1 the box becomes 514.05 by 514.05, so the full height
                            // value is kept only when ratio < 1.
                            maxImgHeight = maxImageWidth / ratio;
                        }

                        // The section is fitted into the reduced box so that the rendered view and
                        // the image size agree.
                        GeometryInfo gi = ServiceLocator.GraphicService.FitToView((double)designSection.XMin.Value, (double)designSection.XMax.Value, (double)designSection.ZMin.Value, (double)designSection.ZMax.Value, maxImageWidth, maxImgHeight, 0.5, 0.5, true);

                        // The view is built with the printable options set above, so the stage
                        // background is not drawn.
                        StageView stageView = new StageView(stage, gi, graphicOptions, null);
                        // The try starts after the StageView is constructed. An exception thrown
                        // by the constructor or by FitToView therefore leaves the method without
                        // passing through the finally block.
                        try
                        {
                            (stageView.DataContext as StageViewModel).Fitted = true;
                            // Fitted is set before InitView, so the view starts up using the
                            // geometry already fitted above.
                            stageView.InitView();

                            // The element size has to match the fitted box before GetPngImage
                            // renders it. GetPngImage returns the final pixel size through width
                            // and height, which CreateImage uses next.
                            stageView.Height = maxImgHeight;
                            // Width is assigned right after Height. Both must hold the reduced box
                            // size before the image is rendered.
                            stageView.Width = maxImageWidth;

                            // The returned bytes are the encoded image. They are written to disk
                            // unchanged below, and width and height now hold the size that
                            // CreateImage receives.
                            byte[] bytes = ServiceLocator.GraphicService.GetPngImage(stageView, 1, ref width, ref height, false);

                            (stageView.DataContext as StageViewModel).Destroy();

                            // The counter is incremented before the file name is built. As a
                            // result the first image is img_1.png, and the name never collides
                            // with images from earlier chapters that share imageCount.
                            // FileMode.Create overwrites any file already at that name.
                            ++imageCount;
                            //single images for each stage
                            using (BinaryWriter Writer = new BinaryWriter(new FileStream(Path.Combine(tempFolder, imgTag + imageCount.ToString() + imgExt), FileMode.Create, FileAccess.ReadWrite)))
                            {
                                // Writes a block of bytes to this stream using data from
                                // a byte array.
                                Writer.Write(bytes);
                            }

                            // The document refers to the image by its bare file name, while
                            // pathImageList holds the full path in tempFolder. Both have to use
                            // the same imageCount value.
                            stageDescription += CreateImage(imgTag + imageCount.ToString() + imgExt, width, height);
                            // The full path goes into pathImageList right after the image tag is
                            // appended. The list therefore holds paths in the same order the
                            // images appear in the text.
                            pathImageList.Add(Path.Combine(tempFolder, imgTag + imageCount.ToString() + imgExt));
                        }
                        catch (ThreadAbortException tae)
                        {
                            // Only a thread abort is caught and logged, and the stage then goes on
                            // with no image. Any other exception propagates out of the method. The
                            // finally block releases the view model in both cases.
                            logger.Error(tae.Message, tae);
                        }
                        finally
                        {
                            if (stageView != null)
                            {
                                (stageView.DataContext as StageViewModel).Destroy();
                            }
                        }
                    }

                    // This section writes the excavation levels for each enabled wall, then a list
                    // of the ground profile parts. It reads the top line parts on both sides of
                    // each wall.
                    if (reportOptions.InsertExcavDescription)
                    {
                        if (!stageTitle)
                        {
                            stageTitle = true;
                            stageDescription += CreateTextWithHeading3(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                        }

                        // Without a stage drawing, the stage name appears here only as a plain
                        // paragraph. The sections after this one use a level-3 heading in the same
                        // situation.
                        if (!activeStage)
                        {
                            activeStage = true;
                            stageDescription += CreateTextParagraph(stage.Name);
                        }

                        // The excavation text for this stage is gathered here and appended as one
                        // paragraph at the end of the section. It opens with the localized
                        // Excavation caption and a line break.
                        string description = string.Empty;
                        description += ReportWizardRes.ResourceManager.GetString("Excavation", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                        // For the left wall, the drive side is the last point of the left top-line
                        // part, and the resist side is the first point of the part to its right.
                        // That part is the middle part when a right wall also exists, and the
                        // right part otherwise.
                        if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                        {
                            // A single tab indents the wall label, and the two level lines under
                            // it use two tabs. The tab count is the only thing that shows nesting
                            // in this text.
                            description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("WallLeft", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;

                            // The part is used without a null check, and its last point is read
                            // below. The top line must therefore contain a left part with at least
                            // one point.
                            TopLinePart topLinePartLeft = ServiceLocator.TopLineService.GetTopLinePartLeftByTopLine(stage.TopLine);
                            TopLinePart topLinePartMiddle = null;
                            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                            {
                                // With both walls enabled, the part to the right of the left wall
                                // is taken from GetTopLinePartMiddleByTopLine.
                                topLinePartMiddle = ServiceLocator.TopLineService.GetTopLinePartMiddleByTopLine(stage.TopLine);
                            }
                            else
                            {
                                topLinePartMiddle = ServiceLocator.TopLineService.GetTopLinePartRightByTopLine(stage.TopLine);
                            }
                            // The point is passed to the PointXZ constructor, and only Z is read
                            // from it for the output.
                            PointXZ driveSide = new PointXZ(topLinePartLeft.Points[topLinePartLeft.Points.Count - 1]);
                            // For example, if the left part's last point has Z = 0 and the chosen
                            // part's first point has Z = -5, the output reads drive 0 and resist
                            // -5 when ExitCosine is positive. It reads drive -5 and resist 0
                            // otherwise.
                            PointXZ resistSide = new PointXZ(topLinePartMiddle.Points[0]);


                            // The sign of ExitCosine decides which side is labelled drive and
                            // which is resist. When it is 0 or negative, the two Z values are
                            // printed in swapped order under the same labels.
                            if ((double)designSection.WallLeft.ExitCosine.Value > 0)
                            {

                                // Each line has two tabs, the localized label, " : ", the Z value
                                // with default ToString formatting, a space and the unit label of
                                // the current unit system, then the line break constant.
                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("DriveSide", LanguageHandler.GetCurrentCulture()) + " : "
                                         + driveSide.Z.Value.ToString() + " " + driveSide.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER +

                                         ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("ResistSide", LanguageHandler.GetCurrentCulture()) + " : "
                                         + resistSide.Z.Value.ToString() + " " + resistSide.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;

                            }
                            else
                            {
                                // The labels keep their order and only the two Z values trade
                                // places.
                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("DriveSide", LanguageHandler.GetCurrentCulture()) + " : "
                                         + resistSide.Z.Value.ToString() + " " + resistSide.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER +

                                         ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("ResistSide", LanguageHandler.GetCurrentCulture()) + " : "
                                         + driveSide.Z.Value.ToString() + " " + driveSide.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                            }
                        }

                        // This mirrors the left-wall block. The drive side is the last point of
                        // the part to the wall's left, which is the middle part when both walls
                        // exist and the left part otherwise. The resist side is the first point of
                        // the right part.
                        if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                        {
                            // The right wall's block comes after the left wall's block, so with
                            // both walls enabled the left wall's levels are always listed first.
                            description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("WallRight", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;


                            // The right part's first point is the resist side for this wall, so
                            // the right part needs at least one point.
                            TopLinePart topLinePartRight = ServiceLocator.TopLineService.GetTopLinePartRightByTopLine(stage.TopLine);
                            TopLinePart topLinePartMiddle = null;
                            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                            {
                                // With both walls enabled, the part to the left of the right wall
                                // is the middle part. It is the same part that gave the left wall
                                // its resist side.
                                topLinePartMiddle = ServiceLocator.TopLineService.GetTopLinePartMiddleByTopLine(stage.TopLine);
                            }
                            else
                            {
                                topLinePartMiddle = ServiceLocator.TopLineService.GetTopLinePartLeftByTopLine(stage.TopLine);
                            }
                            // The drive side is the last point of the chosen left-hand part.
                            // Example: if the middle part ends at Z = -5 and the right part starts
                            // at Z = 0, the positive-ExitCosine branch prints drive -5 and resist
                            // 0.
                            PointXZ driveSide = new PointXZ(topLinePartMiddle.Points[topLinePartMiddle.Points.Count - 1]);
                            PointXZ resistSide = new PointXZ(topLinePartRight.Points[0]);

                            // As for the left wall, a non-positive ExitCosine swaps which Z is
                            // shown as drive and which as resist.
                            if ((double)designSection.WallRight.ExitCosine.Value > 0)
                            {

                                // This uses the same line format as the left wall: two tabs,
                                // label, value, unit label and the line break constant.
                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("DriveSide", LanguageHandler.GetCurrentCulture()) + " : "
                                         + driveSide.Z.Value.ToString() + " " + driveSide.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER +

                                         ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("ResistSide", LanguageHandler.GetCurrentCulture()) + " : "
                                         + resistSide.Z.Value.ToString() + " " + resistSide.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                            }
                            else
                            {
                                // The labels stay fixed while the two Z values swap, as in the
                                // left-wall else branch.
                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("DriveSide", LanguageHandler.GetCurrentCulture()) + " : "
                                         + resistSide.Z.Value.ToString() + " " + resistSide.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER +

                                         ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("ResistSide", LanguageHandler.GetCurrentCulture()) + " : "
                                         + driveSide.Z.Value.ToString() + " " + driveSide.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                            }

                        }

                        // A part counts as horizontal only when all its consecutive points have
                        // the same Z. A part with a single point has nothing to compare, so it is
                        // horizontal.
                        bool topLineTitle = false;
                        // All parts of the stage's top line are listed, whatever walls are
                        // enabled, in the order TopLineParts holds them.
                        foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                        {
                            bool isHorizontal = true;
                            for (int i = 0; i < topLinePart.Points.Count - 1; ++i)
                            {
                                // The comparison is exact equality of the Z values. For example, Z
                                // values -3, -3, -3 make a horizontal part, while -3, -3, -3.0001
                                // make it irregular.
                                if (topLinePart.Points[i].Z.Value != topLinePart.Points[i + 1].Z.Value)
                                {
                                    isHorizontal = false;
                                    break;
                                }
                            }
                            // Irregular parts list every point as (X;Z), one per line. Horizontal
                            // parts print only the level of their first point.
                            if (!isHorizontal)
                            {
                                // One blank line goes before the first profile part to separate it
                                // from the wall levels. topLineTitle makes sure that line is
                                // written only once per stage.
                                if (!topLineTitle)
                                {
                                    topLineTitle = true;
                                    description += ReportService.NEW_LINE_CHARACTER;
                                }
                                // Two tabs go before the part label, so the label is indented one
                                // level deeper than the wall labels above it.
                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER;
                                // A part type outside these three cases gets no label, but its
                                // points or level are still written.
                                switch (topLinePart.TopLinePartType)
                                {
                                    case TopLinePartTypeEnum.LEFT:
                                        // The label is the localized part name followed by the
                                        // localized Irregular word in parentheses. It ends with
                                        // NEW_LINE_CHARACTER and then an extra "\r\n", so the
                                        // point list starts after a line break of both kinds.
                                        description += ReportWizardRes.ResourceManager.GetString("TopLineLeft", LanguageHandler.GetCurrentCulture()) + " (" + ReportWizardRes.ResourceManager.GetString("Irregular", LanguageHandler.GetCurrentCulture()) + ")" +
                                ReportService.NEW_LINE_CHARACTER + "\r\n";
                                        break;
                                    case TopLinePartTypeEnum.MIDDLE:
                                        // The middle part uses the same label layout as the left
                                        // part, with its own resource key.
                                        description += ReportWizardRes.ResourceManager.GetString("TopLineMiddle", LanguageHandler.GetCurrentCulture()) + " (" + ReportWizardRes.ResourceManager.GetString("Irregular", LanguageHandler.GetCurrentCulture()) + ")" +
                                ReportService.NEW_LINE_CHARACTER + "\r\n";
                                        break;
                                    case TopLinePartTypeEnum.RIGHT:
                                        // The right part uses the same label layout, with its own
                                        // resource key.
                                        description += ReportWizardRes.ResourceManager.GetString("TopLineRight", LanguageHandler.GetCurrentCulture()) + " (" + ReportWizardRes.ResourceManager.GetString("Irregular", LanguageHandler.GetCurrentCulture()) + ")" +
                                ReportService.NEW_LINE_CHARACTER + "\r\n";
                                        break;
                                }
                                // Each point is written on its own line with three tabs, X and Z
                                // separated by a semicolon inside parentheses. For example, X 2
                                // and Z -1.5 give (2;-1.5). X is printed through X.Value, while Z
                                // is unwrapped through Z.Value.Value.
                                foreach (PointXZ point in topLinePart.Points)
                                {
                                    description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                    "(" + point.X.Value.ToString() + ";" + point.Z.Value.Value.ToString() + ")" +
                                    ReportService.NEW_LINE_CHARACTER + "\r\n";
                                }
                            }
                            else
                            {
                                // This check is repeated in both branches, so the blank separator
                                // line appears once, before whichever part comes first, horizontal
                                // or not.
                                if (!topLineTitle)
                                {
                                    topLineTitle = true;
                                    description += ReportService.NEW_LINE_CHARACTER;
                                }
                                // Horizontal parts get the same two-tab indent as irregular ones.
                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER;
                                switch (topLinePart.TopLinePartType)
                                {
                                    case TopLinePartTypeEnum.LEFT:
                                        // The horizontal label differs from the irregular one only
                                        // by the localized word in parentheses.
                                        description += ReportWizardRes.ResourceManager.GetString("TopLineLeft", LanguageHandler.GetCurrentCulture()) + " (" + ReportWizardRes.ResourceManager.GetString("Horizontal", LanguageHandler.GetCurrentCulture()) + ")" +
                                ReportService.NEW_LINE_CHARACTER + "\r\n";
                                        break;
                                    case TopLinePartTypeEnum.MIDDLE:
                                        description += ReportWizardRes.ResourceManager.GetString("TopLineMiddle", LanguageHandler.GetCurrentCulture()) + " (" + ReportWizardRes.ResourceManager.GetString("Horizontal", LanguageHandler.GetCurrentCulture()) + ")" +
                                ReportService.NEW_LINE_CHARACTER + "\r\n";
                                        break;
                                    case TopLinePartTypeEnum.RIGHT:
                                        description += ReportWizardRes.ResourceManager.GetString("TopLineRight", LanguageHandler.GetCurrentCulture()) + " (" + ReportWizardRes.ResourceManager.GetString("Horizontal", LanguageHandler.GetCurrentCulture()) + ")" +
                                ReportService.NEW_LINE_CHARACTER + "\r\n";
                                        break;
                                }
                                // A horizontal part prints only its first point's Z with its unit
                                // label. A part needs at least one point for this index to
                                // succeed.
                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                topLinePart.Points[0].Z.Value.ToString() + " " + topLinePart.Points[0].Z.UomLabelOfCurrentUomSystem +
                                ReportService.NEW_LINE_CHARACTER;
                            }
                        }
                        // The whole excavation block becomes one paragraph, including the caption,
                        // the wall levels and the profile parts.
                        stageDescription += CreateTextParagraph(description);
                    }

                    // The water section is written only for linear water. For any other WaterType,
                    // nothing is added for this stage.
                    if (reportOptions.InsertWaterDescription)
                    {
                        if (stage.Water.WaterType == WaterTypeEnum.LINEAR)
                        {
                            if (!stageTitle)
                            {
                                stageTitle = true;
                                // This fallback runs only when the chapter heading was not already
                                // written. It uses heading level 2, while the excavation section
                                // uses level 3 for the same text.
                                stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                            }

                            // The water section adds the stage name only when no earlier section
                            // of this stage has already done so.
                            if (!activeStage)
                            {
                                activeStage = true;
                                stageDescription += CreateTextWithHeading3(stage.Name);
                            }
                            // The water text is gathered separately from the excavation text and
                            // appended as its own paragraph.
                            string wdescription = string.Empty;

                            // The localized Water caption heads the block even if no water line
                            // part matches a case below.
                            wdescription += ReportWizardRes.ResourceManager.GetString("Water", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;

                            // Water line parts are listed in stored order, one line each, with no
                            // check of their count.
                            foreach (WaterLinePart waterLinePart in stage.Water.WaterLineParts)
                            {
                                // Part types not listed here are skipped without output.
                                switch (waterLinePart.WaterLinePartType)
                                {
                                    // Each case writes one tab, the localized side label, " : ",
                                    // the elevation unwrapped through Elevation.Value.Value, a
                                    // space and the unit label. The elevation must therefore hold
                                    // a value for every listed part.
                                    case WaterLinePartTypeEnum.LEFT:
                                        wdescription += ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("WaterLeft", LanguageHandler.GetCurrentCulture()) + " : "
                                            + waterLinePart.Elevation.Value.Value.ToString() + " " + waterLinePart.Elevation.UomLabelOfCurrentUomSystem +
                                            ReportService.NEW_LINE_CHARACTER;
                                        break;
                                    // The right-side label uses the same layout as the left.
                                    case WaterLinePartTypeEnum.RIGHT:
                                        wdescription += ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("WaterRight", LanguageHandler.GetCurrentCulture()) + " : "
                                            + waterLinePart.Elevation.Value.Value.ToString() + " " + waterLinePart.Elevation.UomLabelOfCurrentUomSystem +
                                            ReportService.NEW_LINE_CHARACTER;
                                        break;
                                    // The middle label uses the same layout.
                                    case WaterLinePartTypeEnum.MIDDLE:
                                        wdescription += ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("WaterMiddle", LanguageHandler.GetCurrentCulture()) + " : "
                                            + waterLinePart.Elevation.Value.Value.ToString() + " " + waterLinePart.Elevation.UomLabelOfCurrentUomSystem +
                                            ReportService.NEW_LINE_CHARACTER;
                                        break;
                                    // MIDDLE_LEFT has its own resource key and the same layout.
                                    case WaterLinePartTypeEnum.MIDDLE_LEFT:
                                        wdescription += ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("WaterMiddleLeft", LanguageHandler.GetCurrentCulture()) + " : "
                                            + waterLinePart.Elevation.Value.Value.ToString() + " " + waterLinePart.Elevation.UomLabelOfCurrentUomSystem +
                                            ReportService.NEW_LINE_CHARACTER;
                                        break;
                                    // MIDDLE_RIGHT has its own resource key and the same layout.
                                    case WaterLinePartTypeEnum.MIDDLE_RIGHT:
                                        wdescription += ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("WaterMiddleRight", LanguageHandler.GetCurrentCulture()) + " : "
                                            + waterLinePart.Elevation.Value.Value.ToString() + " " + waterLinePart.Elevation.UomLabelOfCurrentUomSystem +
                                            ReportService.NEW_LINE_CHARACTER;
                                        break;
                                }
                            }
                            // The water paragraph comes after the excavation paragraph when both
                            // options are on.
                            stageDescription += CreateTextParagraph(wdescription);
                        }
                    }

                    // The load section lists the wall line loads, wall surcharges, surface line
                    // loads and surface surcharges that are active in this stage. It adds the
                    // "Loads" caption before the first one only. The paragraph is appended even
                    // when it is empty.
                    if (reportOptions.InsertLoadDescription)
                    {
                        // loadTitle is declared inside the section, so each stage writes the Loads
                        // caption at most once, before its first listed load.
                        bool loadTitle = false;
                        // All four load kinds go into this one string, in the order wall line
                        // loads, wall surcharges, surface line loads, surface surcharges.
                        string description = string.Empty;
                        // The three other load lists are checked only inside this block. If
                        // WallLineLoadList is null, no loads are reported at all for the stage.
                        if (designSection.WallLineLoadList != null)
                        {
                            // Wall line loads are visited in list order. Each one is checked
                            // against this stage's entry in its dependent data dictionary.
                            foreach (WallLineLoad wallLineLoad in designSection.WallLineLoadList)
                            {
                                // A load is reported only when its per-stage data exists and is
                                // marked Active. A missing entry for the load or the stage means
                                // it is not listed.
                                if (designSection.StageWallLineLoadDependentDataDictionary != null && designSection.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoad) && designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad].ContainsKey(stage) && designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!loadTitle)
                                    {
                                        loadTitle = true;
                                        description +=  ReportWizardRes.ResourceManager.GetString("Loads", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // The load's name line uses one tab, and its field lines below
                                    // use two. The field lines come in a fixed order: elevation,
                                    // Px, Pz, M, then the wall X.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("WallLineLoad", LanguageHandler.GetCurrentCulture()) + " : " + wallLineLoad.Name + ReportService.NEW_LINE_CHARACTER;
                                    // Each value is written only when the quantity object exists
                                    // and holds a value, so absent fields leave out their line
                                    // instead of printing a blank.
                                    if (wallLineLoad.Elevation != null)
                                    {
                                        if (wallLineLoad.Elevation.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Elevation", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallLineLoad.Elevation.Value.Value.ToString() + " " + wallLineLoad.Elevation.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }

                                    // Px follows the same null and HasValue pattern as Elevation
                                    // and produces its own line only when a value is set.
                                    if (wallLineLoad.Px != null)
                                    {
                                        if (wallLineLoad.Px.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Px", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallLineLoad.Px.Value.Value.ToString() + " " + wallLineLoad.Px.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }

                                    // Pz follows the same pattern and comes after Px.
                                    if (wallLineLoad.Pz != null)
                                    {
                                        if (wallLineLoad.Pz.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Pz", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallLineLoad.Pz.Value.Value.ToString() + " " + wallLineLoad.Pz.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }

                                    // M follows the same pattern and is the last optional field
                                    // before the wall X.
                                    if (wallLineLoad.M != null)
                                    {
                                        if (wallLineLoad.M.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("M", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallLineLoad.M.Value.Value.ToString() + " " + wallLineLoad.M.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }

                                    // The position shown is the X of the wall that carries the
                                    // load. It is printed without a null or HasValue check.
                                    description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                    ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                    + wallLineLoad.Wall.X.Value.Value.ToString() + " " + wallLineLoad.Wall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                }
                            }

                            // Wall surcharges use the same activity test against their own
                            // dependent data dictionary, keyed by surcharge and then by stage.
                            if (designSection.WallSurchargeList != null)
                            {
                                foreach (WallSurcharge wallSurcharge in designSection.WallSurchargeList)
                                {
                                    // All four conditions are joined with &&, so a surcharge
                                    // missing from the dictionary or lacking an entry for this
                                    // stage is skipped before Active is read.
                                    if (designSection.StageWallSurchargeDependentDataDictionary != null && designSection.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurcharge) && designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge].ContainsKey(stage) && designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Active)
                                    {
                                        if (!stageTitle)
                                        {
                                            stageTitle = true;
                                            stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                        }

                                        if (!activeStage)
                                        {
                                            activeStage = true;
                                            stageDescription += CreateTextWithHeading3(stage.Name);
                                        }

                                        if (!loadTitle)
                                        {
                                            loadTitle = true;
                                            description +=  ReportWizardRes.ResourceManager.GetString("Loads", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                        }
                                        // The surcharge is named under the localized WallSurcharge
                                        // label, indented one tab like the other loads.
                                        description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("WallSurcharge", LanguageHandler.GetCurrentCulture()) + " : " + wallSurcharge.Name + ReportService.NEW_LINE_CHARACTER;
                                        // The fields are listed as top level, bottom level, top
                                        // pressure, bottom pressure. Each line is written only
                                        // when its quantity exists and holds a value.
                                        if (wallSurcharge.TopElevation != null)
                                        {
                                            if (wallSurcharge.TopElevation.Value.HasValue)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("TopLevel", LanguageHandler.GetCurrentCulture()) + " : "
                                                + wallSurcharge.TopElevation.Value.Value.ToString() + " " + wallSurcharge.TopElevation.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                        if (wallSurcharge.LowerElevation != null)
                                        {
                                            if (wallSurcharge.LowerElevation.Value.HasValue)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("BottomLevel", LanguageHandler.GetCurrentCulture()) + " : "
                                                + wallSurcharge.LowerElevation.Value.Value.ToString() + " " + wallSurcharge.LowerElevation.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                        // The pressure at the top elevation is printed as stored
                                        // and is not scaled by any stage multiplier.
                                        if (wallSurcharge.SurchargeAtTopElevation != null)
                                        {
                                            if (wallSurcharge.SurchargeAtTopElevation.Value.HasValue)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("TopPressure", LanguageHandler.GetCurrentCulture()) + " : "
                                                + wallSurcharge.SurchargeAtTopElevation.Value.Value.ToString() + " " + wallSurcharge.SurchargeAtTopElevation.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                        if (wallSurcharge.SurchargeAtLowerElevation != null)
                                        {
                                            if (wallSurcharge.SurchargeAtLowerElevation.Value.HasValue)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("BottomPressure", LanguageHandler.GetCurrentCulture()) + " : "
                                                + wallSurcharge.SurchargeAtLowerElevation.Value.Value.ToString() + " " + wallSurcharge.SurchargeAtLowerElevation.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                        // The X line uses the X of the surcharge's wall and is
                                        // written without a null or HasValue check, as for wall
                                        // line loads.
                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallSurcharge.Wall.X.Value.Value.ToString() + " " + wallSurcharge.Wall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                    }
                                }
                            }

                            // Surface line loads carry their own X field instead of reading one
                            // from a wall.
                            if (designSection.SurfaceLineLoadList != null)
                            {
                                foreach (SurfaceLineLoad surfaceLineLoad in designSection.SurfaceLineLoadList)
                                {
                                    // Their activity comes from
                                    // StageSurfaceLineLoadDependentDataDictionary, with the same
                                    // four-part test as the other loads.
                                    if (designSection.StageSurfaceLineLoadDependentDataDictionary != null && designSection.StageSurfaceLineLoadDependentDataDictionary.ContainsKey(surfaceLineLoad) && designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad].ContainsKey(stage) && designSection.StageSurfaceLineLoadDependentDataDictionary[surfaceLineLoad][stage].Active)
                                    {
                                        if (!stageTitle)
                                        {
                                            stageTitle = true;
                                            stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                        }

                                        if (!activeStage)
                                        {
                                            activeStage = true;
                                            stageDescription += CreateTextWithHeading3(stage.Name);
                                        }

                                        if (!loadTitle)
                                        {
                                            loadTitle = true;
                                            description +=  ReportWizardRes.ResourceManager.GetString("Loads", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                        }
                                        // The surface line load line uses the same label key that
                                        // concentrated surface surcharges reuse further down.
                                        description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("SurfaceLineLoad", LanguageHandler.GetCurrentCulture()) + " : " + surfaceLineLoad.Name + ReportService.NEW_LINE_CHARACTER;
                                        // Px, Py and X are each written only when set, in that
                                        // order.
                                        if (surfaceLineLoad.Px != null)
                                        {
                                            if (surfaceLineLoad.Px.Value.HasValue)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("Px", LanguageHandler.GetCurrentCulture()) + " : "
                                                + surfaceLineLoad.Px.Value.Value.ToString() + " " + surfaceLineLoad.Px.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                        if (surfaceLineLoad.Py != null)
                                        {
                                            if (surfaceLineLoad.Py.Value.HasValue)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("Py", LanguageHandler.GetCurrentCulture()) + " : "
                                                + surfaceLineLoad.Py.Value.Value.ToString() + " " + surfaceLineLoad.Py.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                        // X is null-checked here, unlike the wall-based loads
                                        // above.
                                        if (surfaceLineLoad.X != null)
                                        {
                                            if (surfaceLineLoad.X.Value.HasValue)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                                + surfaceLineLoad.X.Value.Value.ToString() + " " + surfaceLineLoad.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                    }
                                }
                            }

                            // Surface surcharges are the last load kind listed for the stage.
                            if (designSection.SurfaceSurchargeList != null)
                            {
                                foreach (SurfaceSurcharge surfaceSurcharge in designSection.SurfaceSurchargeList)
                                {
                                    // For a surface surcharge, the per-stage data also holds a
                                    // multiplier, which scales the pressures shown for this stage.
                                    if (designSection.StageSurfaceSurchargeDependentDataDictionary != null && designSection.StageSurfaceSurchargeDependentDataDictionary.ContainsKey(surfaceSurcharge) && designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge].ContainsKey(stage))
                                    {
                                        // The per-stage entry is looked up once and reused for
                                        // both the Active flag and the multiplier.
                                        SurfaceSurchargeStageDependentData surfaceSurchargeStageDependentData = designSection.StageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][stage];
                                        // Inactive surcharges produce no output and do not trigger
                                        // any heading.
                                        if (surfaceSurchargeStageDependentData.Active)
                                        {
                                            // Multiplier.Value.Value is read without a HasValue
                                            // check whenever the surcharge is active.
                                            double multiplier = surfaceSurchargeStageDependentData.Multiplier.Value.Value;

                                            if (!stageTitle)
                                            {
                                                stageTitle = true;
                                                stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                            }

                                            if (!activeStage)
                                            {
                                                activeStage = true;
                                                stageDescription += CreateTextWithHeading3(stage.Name);
                                            }

                                            if (!loadTitle)
                                            {
                                                loadTitle = true;
                                                description +=  ReportWizardRes.ResourceManager.GetString("Loads", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                            }
                                            // A concentrated surcharge is printed under the
                                            // surface-line-load label, with its single start X and
                                            // its scaled start pressure. A distributed one lists
                                            // start and end X and the two scaled pressures.
                                            if (surfaceSurcharge.Concentrated)
                                            {
                                                // The concentrated case prints only StartX and the
                                                // scaled StartPressure. EndX and EndPressure are not
                                                // shown.
                                                description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("SurfaceLineLoad", LanguageHandler.GetCurrentCulture()) + " : " + surfaceSurcharge.Name + ReportService.NEW_LINE_CHARACTER;
                                                // The X line uses the generic X label, not StartX,
                                                // because a concentrated surcharge has a single
                                                // position.
                                                if (surfaceSurcharge.StartX != null)
                                                {
                                                    if (surfaceSurcharge.StartX.Value.HasValue)
                                                    {
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                                        + surfaceSurcharge.StartX.Value.Value.ToString() + " " + surfaceSurcharge.StartX.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }
                                                if (surfaceSurcharge.StartPressure != null)
                                                {
                                                    if (surfaceSurcharge.StartPressure.Value.HasValue)
                                                    {
                                                        // The scaled pressure is wrapped in a PhysicalLoad,
                                                        // so its value and unit label come from
                                                        // PhysicalLoad. Example: a start pressure of 10 with
                                                        // a multiplier of 1.5 is shown as 15.
                                                        PhysicalLoad load = new PhysicalLoad(surfaceSurcharge.StartPressure.Value.Value * multiplier);
                                                        // The pressure line shows the PhysicalLoad's value
                                                        // and its unit label, not the unit label of
                                                        // StartPressure.
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                            ReportWizardRes.ResourceManager.GetString("Pressure", LanguageHandler.GetCurrentCulture()) + " : "
                                                        + load.Value.Value.ToString() + " " + load.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Distributed surcharges are named under the
                                                // SurfaceSurcharge label.
                                                description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("SurfaceSurcharge", LanguageHandler.GetCurrentCulture()) + " : " + surfaceSurcharge.Name + ReportService.NEW_LINE_CHARACTER;
                                                if (surfaceSurcharge.StartX != null)
                                                {
                                                    if (surfaceSurcharge.StartX.Value.HasValue)
                                                    {
                                                        // StartX and EndX get separate labelled lines, each
                                                        // written only when set.
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        ReportWizardRes.ResourceManager.GetString("StartX", LanguageHandler.GetCurrentCulture()) + " : "
                                                        + surfaceSurcharge.StartX.Value.Value.ToString() + " " + surfaceSurcharge.StartX.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }
                                                if (surfaceSurcharge.EndX != null)
                                                {
                                                    if (surfaceSurcharge.EndX.Value.HasValue)
                                                    {
                                                        // EndX follows StartX so the extent reads left to
                                                        // right in the output.
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        ReportWizardRes.ResourceManager.GetString("EndX", LanguageHandler.GetCurrentCulture()) + " : "
                                                        + surfaceSurcharge.EndX.Value.Value.ToString() + " " + surfaceSurcharge.EndX.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }
                                                if (surfaceSurcharge.StartPressure != null)
                                                {
                                                    if (surfaceSurcharge.StartPressure.Value.HasValue)
                                                    {
                                                        // Here the product is concatenated directly and
                                                        // labelled with the unit of the original pressure
                                                        // quantity. It does not go through a PhysicalLoad as
                                                        // the concentrated case does.
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        ReportWizardRes.ResourceManager.GetString("StartPressure", LanguageHandler.GetCurrentCulture()) + " : "
                                                        + surfaceSurcharge.StartPressure.Value.Value * multiplier + " " + surfaceSurcharge.StartPressure.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }
                                                if (surfaceSurcharge.EndPressure != null)
                                                {
                                                    if (surfaceSurcharge.EndPressure.Value.HasValue)
                                                    {
                                                        // The end pressure is scaled the same way. Example:
                                                        // an EndPressure of 20 with a multiplier of 0.5 is
                                                        // printed as 10 using the double's default
                                                        // formatting.
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        ReportWizardRes.ResourceManager.GetString("EndPressure", LanguageHandler.GetCurrentCulture()) + " : "
                                                        + surfaceSurcharge.EndPressure.Value.Value * multiplier + " " + surfaceSurcharge.EndPressure.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The load paragraph follows the water paragraph. It holds every kind of
                        // load active in this stage.
                        stageDescription += CreateTextParagraph(description);
                    }

                    // This section lists the structural elements active in the stage, in
                    // StructuralElementList order, with a shared caption before the first one.
                    // Each element type also needs its own report option to be switched on.
                    if (reportOptions.InsertStructuralElementDescription)
                    {

                        // When the project has walers, one design assumption is asked for its
                        // waler results before the walers are described. Only the first assumption
                        // that is not nominal and is active is used.
                        if (ServiceLocator.WalerService.GetAllWalersInProject().Count > 0)
                        {
                            // DesignAssumptionList is enumerated without a null check, so it must
                            // be non-null whenever the project has walers.
                            foreach (DesignAssumption da in designSection.DesignAssumptionList)
                            {
                                if (!da.IsNominal && da.IsActive)
                                {
                                    // The returned value is not stored. The loop stops at the
                                    // first assumption that passes the test.
                                    ServiceLocator.VerificationService.GetWalerCaverResults(designSection, da);
                                    break;
                                }
                            }
                        }

                        // wallTitle is declared inside the section, so the StructuralElements
                        // caption is written at most once per stage.
                        bool wallTitle = false;
                        // All structural element kinds share this string and become one paragraph
                        // at the end of the section.
                        string description = string.Empty;
                        // Elements are visited in StructuralElementList order, so the output
                        // follows that list and not a grouping by kind.
                        foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                        {
                            // The type checks follow one another without else, so an instance that
                            // matches more than one type is described under each matching block.
                            if (bse is WallElement && reportOptions.InsertWallElementDescription)
                            {
                                WallElement wallElement = bse as WallElement;
                                // The wall element is listed only if its dictionary entry for this
                                // stage exists and is Active, using the same four-part test as the
                                // loads.
                                if (designSection.StageWallElementDependentDataDictionary != null && designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement) && designSection.StageWallElementDependentDataDictionary[wallElement].ContainsKey(stage) && designSection.StageWallElementDependentDataDictionary[wallElement][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!wallTitle)
                                    {
                                        wallTitle = true;
                                        description += ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // The element line is followed, in order, by X, top level from
                                    // Z, bottom level from ZMin, and the section name.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("WallElement", LanguageHandler.GetCurrentCulture()) + " : " + wallElement.Name + ReportService.NEW_LINE_CHARACTER;
                                    if (wallElement.X != null)
                                    {
                                        if (wallElement.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallElement.X.Value.Value.ToString() + " " + wallElement.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (wallElement.Z != null)
                                    {
                                        if (wallElement.Z.Value.HasValue)
                                        {
                                            // Z is labelled TopLevel and ZMin is labelled
                                            // BottomLevel, so a wall element's vertical extent
                                            // reads as two levels.
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("TopLevel", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallElement.Z.Value.Value.ToString() + " " + wallElement.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (wallElement.ZMin != null)
                                    {
                                        if (wallElement.ZMin.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("BottomLevel", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallElement.ZMin.Value.Value.ToString() + " " + wallElement.ZMin.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    // The section line shows the section's name only, with no null
                                    // check on Name.
                                    if (wallElement.Section != null)
                                    {
                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()) + " : " + wallElement.Section.Name + ReportService.NEW_LINE_CHARACTER;
                                    }
                                }
                            }

                            // Tiebacks with no wall are skipped.
                            if (bse is TieBack && bse.Wall != null && reportOptions.InsertTiebackDescription)
                            {
                                TieBack tieback = bse as TieBack;
                                // The tieback's activity comes from
                                // StageTieBackDependentDataDictionary, keyed by tieback and then
                                // by stage.
                                if (designSection.StageTieBackDependentDataDictionary != null && designSection.StageTieBackDependentDataDictionary.ContainsKey(tieback) && designSection.StageTieBackDependentDataDictionary[tieback].ContainsKey(stage) && designSection.StageTieBackDependentDataDictionary[tieback][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!wallTitle)
                                    {
                                        wallTitle = true;
                                        description += ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // The tieback's fields follow in a fixed order: X, Z, bond
                                    // length, drilling diameter, free length, horizontal spacing,
                                    // prestress, angle, then section and waler.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("Tieback", LanguageHandler.GetCurrentCulture()) + " : " + tieback.Name + ReportService.NEW_LINE_CHARACTER;
                                    if (tieback.X != null)
                                    {
                                        if (tieback.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                            + tieback.X.Value.Value.ToString() + " " + tieback.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (tieback.Z != null)
                                    {
                                        if (tieback.Z.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " : "
                                            + tieback.Z.Value.Value.ToString() + " " + tieback.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (tieback.BondLength != null)
                                    {
                                        if (tieback.BondLength.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("BondLength", LanguageHandler.GetCurrentCulture()) + " : "
                                            + tieback.BondLength.Value.Value.ToString() + " " + tieback.BondLength.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (tieback.DrillingDiameter != null)
                                    {
                                        if (tieback.DrillingDiameter.Value.HasValue)
                                        {
                                            // DrillingDiameter is printed under the BondDiameter
                                            // label.
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("BondDiameter", LanguageHandler.GetCurrentCulture()) + " : "
                                            + tieback.DrillingDiameter.Value.Value.ToString() + " " + tieback.DrillingDiameter.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }

                                    if (tieback.FreeLength != null)
                                    {
                                        if (tieback.FreeLength.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("FreeLength", LanguageHandler.GetCurrentCulture()) + " : "
                                            + tieback.FreeLength.Value.Value.ToString() + " " + tieback.FreeLength.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (tieback.HorizontalSpacing != null)
                                    {
                                        if (tieback.HorizontalSpacing.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("HorizontalSpacing", LanguageHandler.GetCurrentCulture()) + " : "
                                            + tieback.HorizontalSpacing.Value.Value.ToString() + " " + tieback.HorizontalSpacing.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (tieback.PreStress != null)
                                    {
                                        if (tieback.PreStress.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("PreStress", LanguageHandler.GetCurrentCulture()) + " : "
                                            + tieback.PreStress.Value.Value.ToString() + " " + tieback.PreStress.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (tieback.Angle != null)
                                    {
                                        if (tieback.Angle.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Angle", LanguageHandler.GetCurrentCulture()) + " : "
                                            + tieback.Angle.Value.Value.ToString() + " " + tieback.Angle.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }

                                    // The section block is indented one tab deeper than the
                                    // tieback fields. It exists only when a section is assigned.
                                    if (tieback.Section != null)
                                    {
                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                           ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()) + " : " + tieback.Section.Name + ReportService.NEW_LINE_CHARACTER;

                                        // Bar type, count and diameter are shown only for strand
                                        // or solid-bar sections. The area line is written whatever
                                        // the section type is.
                                        if (tieback.Section.TiebackSectionType == TiebackSectionTypeEnum.STRANDS_BARS)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("BarType", LanguageHandler.GetCurrentCulture()) + " : " + ReportWizardRes.ResourceManager.GetString("StrandsBar", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                            // BarNumber is concatenated as is, with no unit label.
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("BarNumber", LanguageHandler.GetCurrentCulture()) + " : " + tieback.Section.BarNumber + ReportService.NEW_LINE_CHARACTER;

                                            // The strand diameter line needs both the
                                            // StrandBarDiameter object and its Diameter quantity.
                                            if (tieback.Section.StrandBarDiameter != null && tieback.Section.StrandBarDiameter.Diameter != null)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("Diameter", LanguageHandler.GetCurrentCulture()) + " : " + tieback.Section.StrandBarDiameter.Diameter.Value.ToString() + " " + tieback.Section.StrandBarDiameter.Diameter.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                        else if (tieback.Section.TiebackSectionType == TiebackSectionTypeEnum.SOLID_BARS)
                                        {
                                            // Solid bars use their own resource key for the bar
                                            // type label, and the same BarNumber line as strands.
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                               ReportWizardRes.ResourceManager.GetString("BarType", LanguageHandler.GetCurrentCulture()) + " : " + ReportWizardRes.ResourceManager.GetString("SoildBars", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("BarNumber", LanguageHandler.GetCurrentCulture()) + " : " + tieback.Section.BarNumber + ReportService.NEW_LINE_CHARACTER;

                                            // Solid-bar diameters also need the quantity to hold a
                                            // value before they are printed.
                                            if (tieback.Section.SolidBarDiameter != null && tieback.Section.SolidBarDiameter.Diameter != null)
                                            {
                                                if (tieback.Section.SolidBarDiameter.Diameter.Value.HasValue)
                                                {
                                                    description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                       ReportWizardRes.ResourceManager.GetString("Diameter", LanguageHandler.GetCurrentCulture()) + " : " + tieback.Section.SolidBarDiameter.Diameter.Value.ToString() + " " + tieback.Section.SolidBarDiameter.Diameter.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                }
                                            }
                                        }

                                        // StrandArea is printed for any section type, after the
                                        // type-specific lines.
                                        if (tieback.Section.StrandArea != null)
                                        {
                                            if (tieback.Section.StrandArea.Value.HasValue)
                                            {
                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                ReportWizardRes.ResourceManager.GetString("Area", LanguageHandler.GetCurrentCulture()) + " : " + tieback.Section.StrandArea.Value.Value.ToString() + " " + tieback.Section.StrandArea.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                            }
                                        }
                                    }

                                    // The waler text is appended only when both the waler object
                                    // and the HasWaler flag are present.
                                    if (tieback.Waler != null && tieback.HasWaler)
                                    {
                                        // CreateWalerDescription receives the waler and the
                                        // resource key of its heading. Its text is appended after
                                        // the tieback's section lines.
                                        description += CreateWalerDescription(tieback.Waler, "Waler");
                                    }
                                }
                            }

                            if (bse is Strut && reportOptions.InsertStrutDescription)
                            {
                                Strut strut = bse as Strut;
                                // The strut's activity comes from
                                // StageStrutDependentDataDictionary, with the same test as the
                                // other elements.
                                if (designSection.StageStrutDependentDataDictionary != null && designSection.StageStrutDependentDataDictionary.ContainsKey(strut) && designSection.StageStrutDependentDataDictionary[strut].ContainsKey(stage) && designSection.StageStrutDependentDataDictionary[strut][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!wallTitle)
                                    {
                                        wallTitle = true;
                                        description +=  ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // A strut lists the X of each wall it connects, its own Z,
                                    // length and angle, then section and walers.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("Strut", LanguageHandler.GetCurrentCulture()) + " : " + strut.Name + ReportService.NEW_LINE_CHARACTER;
                                    // The X of both connected walls is read without null checks on
                                    // Wall or SecondWall themselves.
                                    if (strut.Wall.X != null)
                                    {
                                        if (strut.Wall.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("FirstWallX", LanguageHandler.GetCurrentCulture()) + " : "
                                            + strut.Wall.X.Value.Value.ToString() + " " + strut.Wall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (strut.SecondWall.X != null)
                                    {
                                        if (strut.SecondWall.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("SecondWallX", LanguageHandler.GetCurrentCulture()) + " : "
                                            + strut.SecondWall.X.Value.Value.ToString() + " " + strut.SecondWall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    // Z, Length and Angle each follow the null and HasValue
                                    // pattern.
                                    if (strut.Z != null)
                                    {
                                        if (strut.Z.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " : "
                                            + strut.Z.Value.Value.ToString() + " " + strut.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (strut.Length != null)
                                    {
                                        if (strut.Length.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Lenght", LanguageHandler.GetCurrentCulture()) + " : "
                                            + strut.Length.Value.Value.ToString() + " " + strut.Length.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (strut.Angle != null)
                                    {
                                        if (strut.Angle.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Angle", LanguageHandler.GetCurrentCulture()) + " : "
                                            + strut.Angle.Value.Value.ToString() + " " + strut.Angle.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    // The section name line comes first. It is followed by catalog
                                    // properties indented three tabs.
                                    if (strut.Section != null)
                                    {
                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()) + " : " + strut.Section.Name + ReportService.NEW_LINE_CHARACTER;
                                        // Catalog properties are listed only for steel sections
                                        // taken from the catalog. The axial and inertia values
                                        // appear only when SteelAl has a value.
                                        if (strut.Section.SteelSectionType != SteelSectionTypeEnum.None)
                                        {
                                            // Within catalog sections, only SteelSectionTypeEnum.I
                                            // prints anything further. Other non-None types print
                                            // only the section name.
                                            if (strut.Section.SteelSectionType == SteelSectionTypeEnum.I)
                                            {
                                                if (strut.Section.SteelSection != null)
                                                {
                                                    if (strut.Section.SteelSection.Code != string.Empty)
                                                    {
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        WallSectionsCatalogRes.ResourceManager.GetString("SteelProfile", LanguageHandler.GetCurrentCulture()) + " : " + strut.Section.SteelSection.Code + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }

                                                // SteelS is printed through Value.ToString() on the
                                                // nullable, together with its unit label.
                                                if (strut.Section.SteelS != null)
                                                {
                                                    if (strut.Section.SteelS.Value.HasValue)
                                                    {
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        WallSectionsCatalogRes.ResourceManager.GetString("SteelProfile_CC_S", LanguageHandler.GetCurrentCulture()) + " : " + strut.Section.SteelS.Value.ToString() + " " + strut.Section.SteelS.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }

                                                if (strut.Section.SteelAl != null)
                                                {
                                                    if (strut.Section.SteelAl.Value.HasValue)
                                                    {
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        WallSectionsCatalogRes.ResourceManager.GetString("SteelProfile_CC_Al", LanguageHandler.GetCurrentCulture()) + " : " + strut.Section.SteelAl.Value.ToString() + " " + strut.Section.SteelAl.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;

                                                        // Ib and Npl are nested inside the SteelAl check, so
                                                        // they are printed only when SteelAl has a value.
                                                        if (strut.Section.SteelIb != null)
                                                        {
                                                            if (strut.Section.SteelIb.Value.HasValue)
                                                            {
                                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                                WallSectionsCatalogRes.ResourceManager.GetString("SteelProfile_CC_Ib", LanguageHandler.GetCurrentCulture()) + " : " + strut.Section.SteelIb.Value.ToString() + " " + strut.Section.SteelIb.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                            }
                                                        }
                                                        if (strut.Section.SteelNpl != null)
                                                        {
                                                            if (strut.Section.SteelNpl.Value.HasValue)
                                                            {
                                                                description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                                WallSectionsCatalogRes.ResourceManager.GetString("SteelProfile_CC_Npl", LanguageHandler.GetCurrentCulture()) + " : " + strut.Section.SteelNpl.Value.ToString() + " " + strut.Section.SteelNpl.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Lambda1 sits outside the SteelAl check and can be
                                                // printed even when SteelAl is absent.
                                                if (strut.Section.SteelLambda1 != null)
                                                {
                                                    if (strut.Section.SteelLambda1.Value.HasValue)
                                                    {
                                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                                        WallSectionsCatalogRes.ResourceManager.GetString("SteelProfile_CC_Lambda1", LanguageHandler.GetCurrentCulture()) + " : " + strut.Section.SteelLambda1.Value.ToString() + " " + strut.Section.SteelLambda1.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // The left and right walers are reported on their own, each
                                    // needing its flag and its object.
                                    if (strut.HasLeftWaler && strut.Waler != null)
                                    {
                                        // The left waler uses the LeftWaler heading key.
                                        description += CreateWalerDescription(strut.Waler, "LeftWaler");
                                    }

                                    if (strut.HasRightWaler && strut.SecondWaler != null)
                                    {
                                        // The right waler uses the RightWaler heading key and
                                        // comes after the left one.
                                        description += CreateWalerDescription(strut.SecondWaler, "RightWaler");
                                    }
                                }
                            }

                            if (bse is Slab && reportOptions.InsertSlabDescription)
                            {
                                Slab slab = bse as Slab;
                                // The slab's activity comes from StageSlabDependentDataDictionary.
                                if (designSection.StageSlabDependentDataDictionary != null && designSection.StageSlabDependentDataDictionary.ContainsKey(slab) && designSection.StageSlabDependentDataDictionary[slab].ContainsKey(stage) && designSection.StageSlabDependentDataDictionary[slab][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!wallTitle)
                                    {
                                        wallTitle = true;
                                        description +=  ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // A slab lists the X of each of its two walls, then Z, length,
                                    // angle and section. It has no waler line.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("Slab", LanguageHandler.GetCurrentCulture()) + " : " + slab.Name + ReportService.NEW_LINE_CHARACTER;
                                    if (slab.Wall.X != null)
                                    {
                                        if (slab.Wall.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("FirstWallX", LanguageHandler.GetCurrentCulture()) + " : "
                                            + slab.Wall.X.Value.Value.ToString() + " " + slab.Wall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (slab.SecondWall.X != null)
                                    {
                                        if (slab.SecondWall.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("SecondWallX", LanguageHandler.GetCurrentCulture()) + " : "
                                            + slab.SecondWall.X.Value.Value.ToString() + " " + slab.SecondWall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (slab.Z != null)
                                    {
                                        if (slab.Z.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " : "
                                            + slab.Z.Value.Value.ToString() + " " + slab.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (slab.Length != null)
                                    {
                                        if (slab.Length.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Lenght", LanguageHandler.GetCurrentCulture()) + " : "
                                            + slab.Length.Value.Value.ToString() + " " + slab.Length.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (slab.Angle != null)
                                    {
                                        if (slab.Angle.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Angle", LanguageHandler.GetCurrentCulture()) + " : "
                                            + slab.Angle.Value.Value.ToString() + " " + slab.Angle.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (slab.Section != null)
                                    {
                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()) + " : " + slab.Section.Name + ReportService.NEW_LINE_CHARACTER;
                                    }
                                }
                            }

                            if (bse is Raker && reportOptions.InsertRakerDescription)
                            {
                                Raker raker = bse as Raker;
                                // The raker's activity comes from
                                // StageRakerDependentDataDictionary.
                                if (designSection.StageRakerDependentDataDictionary != null && designSection.StageRakerDependentDataDictionary.ContainsKey(raker) && designSection.StageRakerDependentDataDictionary[raker].ContainsKey(stage) && designSection.StageRakerDependentDataDictionary[raker][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!wallTitle)
                                    {
                                        wallTitle = true;
                                        description +=  ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // A raker lists X, Z, length, angle, section and an optional
                                    // waler.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("Raker", LanguageHandler.GetCurrentCulture()) + " : " + raker.Name + ReportService.NEW_LINE_CHARACTER;
                                    if (raker.X != null)
                                    {
                                        if (raker.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                            + raker.X.Value.Value.ToString() + " " + raker.Wall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (raker.Z != null)
                                    {
                                        if (raker.Z.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " : "
                                            + raker.Z.Value.Value.ToString() + " " + raker.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (raker.Length != null)
                                    {
                                        if (raker.Length.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Lenght", LanguageHandler.GetCurrentCulture()) + " : "
                                            + raker.Length.Value.Value.ToString() + " " + raker.Length.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (raker.Angle != null)
                                    {
                                        if (raker.Angle.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Angle", LanguageHandler.GetCurrentCulture()) + " : "
                                            + raker.Angle.Value.Value.ToString() + " " + raker.Angle.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (raker.Section != null)
                                    {
                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()) + " : " + raker.Section.Name + ReportService.NEW_LINE_CHARACTER;
                                    }

                                    // The raker's waler follows the same rule as the tieback's:
                                    // both the object and HasWaler are required.
                                    if (raker.Waler != null && raker.HasWaler)
                                    {
                                        description += CreateWalerDescription(raker.Waler, "Waler");
                                    }
                                }
                            }

                            if (bse is Spring && reportOptions.InsertSpringDescription)
                            {
                                Spring spring = bse as Spring;
                                // The spring's activity comes from
                                // StageSpringDependentDataDictionary.
                                if (designSection.StageSpringDependentDataDictionary != null && designSection.StageSpringDependentDataDictionary.ContainsKey(spring) && designSection.StageSpringDependentDataDictionary[spring].ContainsKey(stage) && designSection.StageSpringDependentDataDictionary[spring][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!wallTitle)
                                    {
                                        wallTitle = true;
                                        description +=  ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // A spring lists X, Z and angle, with no section line, then an
                                    // optional waler.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("Spring", LanguageHandler.GetCurrentCulture()) + " : " + spring.Name + ReportService.NEW_LINE_CHARACTER;
                                    if (spring.X != null)
                                    {
                                        if (spring.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                            + spring.X.Value.Value.ToString() + " " + spring.Wall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (spring.Z != null)
                                    {
                                        if (spring.Z.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " : "
                                            + spring.Z.Value.Value.ToString() + " " + spring.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (spring.Angle != null)
                                    {
                                        if (spring.Angle.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Angle", LanguageHandler.GetCurrentCulture()) + " : "
                                            + spring.Angle.Value.Value.ToString() + " " + spring.Angle.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }

                                    if (spring.Waler != null && spring.HasWaler)
                                    {
                                        description += CreateWalerDescription(spring.Waler, "Waler");
                                    }
                                }
                            }

                            if (bse is FixedSupport && reportOptions.InsertFixedSupportDescription)
                            {
                                FixedSupport fixedSupport = bse as FixedSupport;
                                // The fixed support's activity comes from
                                // StageFixedSupportDependentDataDictionary.
                                if (designSection.StageFixedSupportDependentDataDictionary != null && designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport) && designSection.StageFixedSupportDependentDataDictionary[fixedSupport].ContainsKey(stage) && designSection.StageFixedSupportDependentDataDictionary[fixedSupport][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!wallTitle)
                                    {
                                        wallTitle = true;
                                        description +=  ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // A fixed support lists X, Z and angle only. It has no section
                                    // and no waler.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("FixedSupport", LanguageHandler.GetCurrentCulture()) + " : " + fixedSupport.Name + ReportService.NEW_LINE_CHARACTER;
                                    if (fixedSupport.X != null)
                                    {
                                        if (fixedSupport.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                            + fixedSupport.X.Value.Value.ToString() + " " + fixedSupport.Wall.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (fixedSupport.Z != null)
                                    {
                                        if (fixedSupport.Z.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " : "
                                            + fixedSupport.Z.Value.Value.ToString() + " " + fixedSupport.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (fixedSupport.Angle != null)
                                    {
                                        if (fixedSupport.Angle.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("Angle", LanguageHandler.GetCurrentCulture()) + " : "
                                            + fixedSupport.Angle.Value.Value.ToString() + " " + fixedSupport.Angle.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                }
                            }

                            if (bse is CombinedWallElement && reportOptions.InsertCWallDescription)
                            {
                                CombinedWallElement wallElement = bse as CombinedWallElement;
                                // The combined wall element's activity comes from
                                // StageCombinedWallElementDependentDataDictionary.
                                if (designSection.StageCombinedWallElementDependentDataDictionary != null && designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(wallElement) && designSection.StageCombinedWallElementDependentDataDictionary[wallElement].ContainsKey(stage) && designSection.StageCombinedWallElementDependentDataDictionary[wallElement][stage].Active)
                                {
                                    if (!stageTitle)
                                    {
                                        stageTitle = true;
                                        stageDescription += CreateTextWithHeading2(ReportWizardRes.ResourceManager.GetString("Stages", LanguageHandler.GetCurrentCulture()));
                                    }

                                    if (!activeStage)
                                    {
                                        activeStage = true;
                                        stageDescription += CreateTextWithHeading3(stage.Name);
                                    }

                                    if (!wallTitle)
                                    {
                                        wallTitle = true;
                                        description +=  ReportWizardRes.ResourceManager.GetString("StructuralElements", LanguageHandler.GetCurrentCulture()) + ReportService.NEW_LINE_CHARACTER;
                                    }
                                    // The combined wall element is named under the CWall label. It
                                    // lists the same fields as a wall element: X, top level,
                                    // bottom level and section name.
                                    description += ReportService.TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("CWall", LanguageHandler.GetCurrentCulture()) + " : " + wallElement.Name + ReportService.NEW_LINE_CHARACTER;
                                    if (wallElement.X != null)
                                    {
                                        if (wallElement.X.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("X", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallElement.X.Value.Value.ToString() + " " + wallElement.X.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (wallElement.Z != null)
                                    {
                                        if (wallElement.Z.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("TopLevel", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallElement.Z.Value.Value.ToString() + " " + wallElement.Z.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (wallElement.ZMin != null)
                                    {
                                        if (wallElement.ZMin.Value.HasValue)
                                        {
                                            description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                            ReportWizardRes.ResourceManager.GetString("BottomLevel", LanguageHandler.GetCurrentCulture()) + " : "
                                            + wallElement.ZMin.Value.Value.ToString() + " " + wallElement.ZMin.UomLabelOfCurrentUomSystem + ReportService.NEW_LINE_CHARACTER;
                                        }
                                    }
                                    if (wallElement.Section != null)
                                    {
                                        description += ReportService.TAB_CHARACTER + ReportService.TAB_CHARACTER +
                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()) + " : " + wallElement.Section.Name + ReportService.NEW_LINE_CHARACTER;
                                    }
                                }
                            }
                        }
                        // The structural element paragraph follows the load paragraph. It is
                        // appended even when no element was active, in which case the paragraph is
                        // empty.
                        stageDescription += CreateTextParagraph(description);
                    }

                    // The timeline table is added for every stage when the option is on, whatever
                    // the other sections wrote. CreateGantForStageActive advances tableCount.
                    if (reportOptions.InsertGantt)
                    {
                        // The caption is the localized Table and GanttRepresentation words
                        // followed by the stage name, separated by single spaces.
                        string ganttTitle = ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("GanttRepresentation", LanguageHandler.GetCurrentCulture()) + " " + stage.Name;
                        // The caption is a level-3 heading placed just before the table text.
                        stageDescription += CreateTextWithHeading3(ganttTitle);
                        // tableCount is passed by ref. A table written for one stage changes the
                        // number that the next stage and later chapters start from.
                        stageDescription += CreateGantForStageActive(designSection, stage, ref tableCount);
                    }
                    // Every stage ends with a page break, including the last one.
                    stageDescription += CreateBreakPage(false);
                }
            }
            // The assembled chapter is returned. The ref parameters carry the updated counters and
            // the list of image paths out to the caller.
            return stageDescription;
        }

    }

}
