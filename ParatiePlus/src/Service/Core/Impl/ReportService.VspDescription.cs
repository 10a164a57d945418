/*
 * Builds the stages chapter of a report as one markup string, with one set of pages for each stage
 * that is ticked in the options table, for each active design assumption. The method walks the
 * active assumptions of the section and, inside each, every stage. It uses the table cell at the
 * assumption's row and the stage's column to decide whether the stage is reported. For a ticked
 * stage, each enabled option adds a heading, a drawing rendered to a PNG file in the temporary
 * folder, optional parameter text and a page break. The heading counters, the image counter and
 * the image path list are shared with the caller through ref parameters, so numbering and file
 * names carry on from earlier chapters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ParatiePlus.Service.Core.Impl
{
	public partial class ReportService : IReportService
	{
		/// <summary>
		/// Returns the concatenated output of the CreateText, CreateImage and CreateBreakPage
		/// helpers. lev1 is only read, as the chapter number. lev2 is set to 1 and then advanced
		/// once per numbered second-level heading. imageCount is advanced once per PNG file
		/// written. Each written file's full path is appended to pathImageList, so the caller must
		/// pass a non-null list.
		/// </summary>
		public string CreateVspDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ParatiePlus.Util.ReportOptions reportOptions, string tempFolder, ref int tableCount, ref int imageCount, ref List<string> pathImageList, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
		{
			// imageWidth and imageHeight are filled by GetPngImage through ref and passed straight to
			// CreateImage. They are shared by every drawing in this method, so each image is
			// placed with the values from its own render.
			double imageWidth = 0.0;
			double imageHeight = 0.0;
			// Accumulates the whole chapter by string concatenation, in the order the sections are
			// visited, and is the return value.
			string text = string.Empty;
			// Every image file name is imagePrefix + imageCount + imageExtension. For example,
			// imageCount 7 on entry gives "img_8.png" for the first drawing, because the counter
			// is advanced before the name is built.
			string imagePrefix = "img_";
			string imageExtension = ".png";
			string headingNumber = string.Empty;
			// With numbering on and lev1 = 4, the chapter heading becomes "4. Stages" and the
			// first stage section becomes "4.1. ". With numbering off, headingNumber stays empty
			// and the chapter heading text starts with a single space.
			if (reportOptions.AutomaticNumberingTitles)
			{
				headingNumber = lev1.ToString() + ".";
				lev2 = 1;
			}
			// The chapter heading is written before the null check, so a null design section still
			// returns a string holding this heading alone.
			text += this.CreateTextWithHeading1(headingNumber + " " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stages", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()));
			// Starting page box for a drawing: pageBoxHeight is the height and pageBoxWidth the width, as assigned
			// to stageView.Height and Width below. Every drawing section resets both, because the
			// aspect fit below shrinks one of them in place.
			double pageBoxHeight = 577.982992;
			double pageBoxWidth = 514.0459848;
			// With a null section, or one with no active assumptions, the loops add nothing and
			// only the chapter heading is returned.
			if (designSection != null)
			{
				// assumptionRow counts only active assumptions, and it is the row index into VspTable. The
				// table rows must therefore list the active assumptions in the same order as
				// DesignAssumptionList, with inactive ones left out.
				int assumptionRow = -1;
				foreach (ParatiePlusModel.Model.ModelObject.DesignAssumption designAssumption in designSection.DesignAssumptionList)
				{
					// Inactive assumptions are skipped before assumptionRow advances, so they take
					// no table row.
					if (designAssumption.IsActive)
					{
						assumptionRow++;
						// An assumption whose section has no stage list adds nothing. assumptionRow has
						// already advanced, so the row mapping of later assumptions is kept.
						if (designSection.StageList != null)
						{
							// stageIndex is the stage position in StageList. It advances for every
							// stage, ticked or not, so it stays aligned with the table columns.
							int stageIndex = -1;
							foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
							{
								stageIndex++;
								// The cell is unboxed straight to bool, so it must hold a boolean
								// value, otherwise the cast throws. The stage columns start at 1:
								// the third stage has stageIndex 2 and reads column 3. Column 0 is
								// never read here.
								if ((bool)reportOptions.VspTable.Rows[assumptionRow][stageIndex + 1])
								{
									// Input-data section: shows the stage drawing with the slope
									// stability conditions, then lists the analysis parameters of
									// the chosen critical surface method.
									if (reportOptions.VspDatiInputVsp)
									{
										// The event is set, the shared progress counter is
										// advanced by one, and the event is reset. Each enabled
										// section of each ticked stage adds exactly one step.
										this._resetEvent.Set();
										this._currentPercentage++;
										this._resetEvent.Reset();
										// The box is restored to its starting size, because the
										// previous section may have shrunk one side through the
										// aspect fit.
										pageBoxHeight = 577.982992;
										pageBoxWidth = 514.0459848;
										headingNumber = string.Empty;
										// The section number uses the current lev2 and then
										// advances it. Sections that are skipped therefore consume
										// no number, and numbering stays gapless.
										if (reportOptions.AutomaticNumberingTitles)
										{
											headingNumber = lev1.ToString() + "." + lev2.ToString() + ". ";
											lev2++;
										}
										// The labels " - Design Assumption: " and " - Stage: " are
										// literal English text, while the section title comes from
										// the localized resources for the current culture.
										text += this.CreateTextWithHeading2(headingNumber + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DrawSlopeStabilityConditions", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " - Design Assumption: " + designAssumption.Name + " - Stage: " + stage.Name);
										// A fresh options object is made for each section, so the
										// flags set for one drawing never carry over into the
										// next.
										ParatiePlus.Drawing.Util.GraphicOptions graphicOptions = new ParatiePlus.Drawing.Util.GraphicOptions();
										graphicOptions.DrawSlopeStabilityConditions = true;
										graphicOptions.DrawSoilSummaryTable = false;
										// The aspect ratio comes from the extents of the stage's
										// parent, while FitToView below is given the design
										// section's extents.
										double parentWidth = stage.Parent.XMax.Value.Value - stage.Parent.XMin.Value.Value;
										double parentHeight = stage.Parent.ZMax.Value.Value - stage.Parent.ZMin.Value.Value;
										// Example: parent extents 20 wide and 40 high give a ratio
										// of 0.5. That takes the first branch, so the width
										// becomes 514.0459848 × 0.5 = 257.0229924 and the height
										// stays 577.982992.
										double aspectRatio = parentWidth / parentHeight;
										if (aspectRatio < 1.0)
										{
											// Tall geometry (ratio below 1) narrows the box and
											// keeps the full height.
											pageBoxWidth *= aspectRatio;
										}
										else
										{
											// Wide or square geometry keeps the full width and
											// derives the height from it. A ratio of 3 gives
											// 514.0459848 / 3 = 171.3486616. A ratio of exactly 1
											// lands here and yields a square box of side
											// 514.0459848.
											pageBoxHeight = pageBoxWidth / aspectRatio;
										}
										// The shrunk box is passed as the target size, together
										// with the section's extents. The result sets the scale
										// and placement of the StageView built next.
										ParatiePlus.Drawing.Util.GeometryInfo geometryInfo = ParatiePlus.Util.ServiceLocator.GraphicService.FitToView(designSection.XMin.Value.Value, designSection.XMax.Value.Value, designSection.ZMin.Value.Value, designSection.ZMax.Value.Value, pageBoxWidth, pageBoxHeight, 0.5, 0.5, true);
										// The input drawing is built with a null design
										// assumption. The result sections below pass the current
										// assumption instead.
										ParatiePlus.Drawing.View.StageView stageView = new ParatiePlus.Drawing.View.StageView(stage, geometryInfo, graphicOptions, null);
										try
										{
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Fitted = true;
											// Fitted is set before InitView, and the size is set
											// after it. GetPngImage then renders at scale 1.0 and
											// reports the imageWidth and imageHeight used.
											stageView.InitView();
											stageView.Height = pageBoxHeight;
											stageView.Width = pageBoxWidth;
											// imageWidth and imageHeight are overwritten by this
											// call and then used unchanged by CreateImage for this
											// drawing.
											byte[] pngImage = ParatiePlus.Util.ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref imageWidth, ref imageHeight, false);
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											// The counter is advanced before the name is built, so
											// a name is never reused within one run as long as the
											// caller keeps imageCount increasing.
											imageCount++;
											// FileMode.Create replaces any existing file of the
											// same name in tempFolder. The using block closes the
											// stream before the file is referenced in the markup.
											using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension), FileMode.Create, FileAccess.ReadWrite)))
											{
												binaryWriter.Write(pngImage);
											}
											// The markup gets only the bare file name, while
											// pathImageList gets the full path in tempFolder. Both
											// refer to the same file.
											text += this.CreateImage(imagePrefix + imageCount.ToString() + imageExtension, imageWidth, imageHeight);
											pathImageList.Add(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension));
										}
										catch (ThreadAbortException ex)
										{
											// Only ThreadAbortException is caught and logged here.
											// Any other exception from rendering or file writing
											// leaves the method after the finally block has run.
											logger.Error(ex.Message, ex);
										}
										finally
										{
											// The finally block destroys the view model whether
											// rendering succeeded or threw, so the view's model is
											// torn down on both paths.
											if (stageView != null)
											{
												(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											}
										}
										// The parameter text follows the image. The method line
										// uses the enum's ToString name, not a localized string.
										text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_SlopeStabilityMethod + ": " + stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod.ToString());
										// Exactly one definition line is written for the four
										// known surface methods. Any other value writes none, and
										// no method-specific block below applies to it.
										if (stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.CENTER_RADIUS)
										{
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_CriticalSurfaceDefinition + ": " + ParatiePlusLocalization.ReportWizardRes.MethodCENTER_RADIUS);
										}
										if (stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.INTERVALS)
										{
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_CriticalSurfaceDefinition + ": " + ParatiePlusLocalization.ReportWizardRes.MethodINTERVALS);
										}
										if (stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
										{
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_CriticalSurfaceDefinition + ": " + ParatiePlusLocalization.ReportWizardRes.MethodITERATIVE_SEARCH_GRID);
										}
										if (stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.POLYLINE)
										{
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_CriticalSurfaceDefinition + ": " + ParatiePlusLocalization.ReportWizardRes.MethodPOLYLINE);
										}
										// The slice width is written for every method.
										// Double.ToString without arguments formats with the
										// current culture.
										text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_DeltaSlice + ": " + stage.SlopeStabilityAnalysisProperty.DeltaSlice.Value.Value.ToString());
										// Center-radius parameters: the center coordinates, the
										// radius range and the radius count.
										if (stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.CENTER_RADIUS)
										{
											// Replace("#", "") strips every '#' character from the
											// localized label before the colon is appended.
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_Xcenter.Replace("#", "") + ": " + stage.SlopeStabilityAnalysisProperty.X.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_Zcenter.Replace("#", "") + ": " + stage.SlopeStabilityAnalysisProperty.Z.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_MinRadius + ": " + stage.SlopeStabilityAnalysisProperty.MinR.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_MaxRadius + ": " + stage.SlopeStabilityAnalysisProperty.MaxR.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_NumberRadius + ": " + stage.SlopeStabilityAnalysisProperty.RadiusNumber.Value.Value.ToString());
										}
										if (stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.INTERVALS)
										{
											// Interval parameters: the left and right start and
											// end abscissae, the maximum radius and the interval
											// and radius counts.
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_StartLeft + ": " + stage.SlopeStabilityAnalysisProperty.XStartIntervalLeft.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_EndLeft + ": " + stage.SlopeStabilityAnalysisProperty.XEndIntervalLeft.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_StartRight + ": " + stage.SlopeStabilityAnalysisProperty.XStartIntervalRight.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_EndRight + ": " + stage.SlopeStabilityAnalysisProperty.XEndIntervalRight.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_MaxRadius + ": " + stage.SlopeStabilityAnalysisProperty.MaxRadius.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_StartIntervalNumber + ": " + stage.SlopeStabilityAnalysisProperty.StartIntervalNumber.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_EndIntervalNumber + ": " + stage.SlopeStabilityAnalysisProperty.EndIntervalNumber.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_IntervalNumberRadius + ": " + stage.SlopeStabilityAnalysisProperty.IntervalRadiusNumber.Value.Value.ToString());
										}
										if (stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
										{
											// Search-grid parameters, followed by the four corner
											// points A to D of the grid as X and Z pairs.
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_ZQuoteForMaxRadius + ": " + stage.SlopeStabilityAnalysisProperty.ZminForMaxRadiusGrid.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_DminForMinRadiusGrid + ": " + stage.SlopeStabilityAnalysisProperty.DminForMinRadiusGrid.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_NumberRadius + ": " + stage.SlopeStabilityAnalysisProperty.RadiusNumberGrid.Value.Value.ToString());
											text += this.CreateTextParagraph(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Label_GridDensity + ": " + stage.SlopeStabilityAnalysisProperty.GridDensity.Value.Value.ToString());
											text += this.CreateTextParagraph(" A :  X=" + stage.SlopeStabilityAnalysisProperty.PointA.X.Value.Value.ToString() + ", Z=" + stage.SlopeStabilityAnalysisProperty.PointA.Z.Value.Value.ToString());
											text += this.CreateTextParagraph(" B :  X=" + stage.SlopeStabilityAnalysisProperty.PointB.X.Value.Value.ToString() + ", Z=" + stage.SlopeStabilityAnalysisProperty.PointB.Z.Value.Value.ToString());
											text += this.CreateTextParagraph(" C :  X=" + stage.SlopeStabilityAnalysisProperty.PointC.X.Value.Value.ToString() + ", Z=" + stage.SlopeStabilityAnalysisProperty.PointC.Z.Value.Value.ToString());
											text += this.CreateTextParagraph(" D :  X=" + stage.SlopeStabilityAnalysisProperty.PointD.X.Value.Value.ToString() + ", Z=" + stage.SlopeStabilityAnalysisProperty.PointD.Z.Value.Value.ToString());
										}
										if (stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == ParatiePlusModel.Model.CriticalSurfaceMethodTypeEnum.POLYLINE)
										{
											// Polyline method: one paragraph per point grid, in
											// list order. An empty list writes no point lines.
											foreach (ParatiePlusModel.Model.PointGrid pointGrid in stage.SlopeStabilityAnalysisProperty.PolylinePointGrids)
											{
												// Coordinates are rounded to two decimals before
												// formatting, so 3.14159 prints as "3.14" and 2.5
												// prints as "2.5".
												text += this.CreateTextParagraph("  X " + Math.Round(pointGrid.Point.X.Value.Value, 2).ToString() + " Z " + Math.Round(pointGrid.Point.Z.Value.Value, 2).ToString());
											}
										}
										// An empty paragraph, then a page break, close the input
										// section.
										text += this.CreateTextParagraph("");
										text += this.CreateBreakPage(false);
									}
									// Critical-surface section: draws the result critical surface
									// for this assumption. It writes no parameter text.
									if (reportOptions.VspDisegnaSuperficeCritica)
									{
										// One progress step for this section, following the same
										// pattern as the input section.
										this._resetEvent.Set();
										this._currentPercentage++;
										this._resetEvent.Reset();
										// The box is reset so that this drawing is not sized by
										// the previous section's fit.
										pageBoxHeight = 577.982992;
										pageBoxWidth = 514.0459848;
										headingNumber = string.Empty;
										// The next lev2 number is used, then advanced.
										if (reportOptions.AutomaticNumberingTitles)
										{
											headingNumber = lev1.ToString() + "." + lev2.ToString() + ". ";
											lev2++;
										}
										// The title is the localized "Graph" word plus the
										// critical-surface caption. An empty paragraph follows the
										// heading.
										text += this.CreateTextWithHeading2(headingNumber + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Graph", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DrawResultSlopeStabilityCriticalSurface", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " - Design Assumption: " + designAssumption.Name + " - Stage: " + stage.Name);
										text += this.CreateTextParagraph("");
										ParatiePlus.Drawing.Util.GraphicOptions graphicOptions = new ParatiePlus.Drawing.Util.GraphicOptions();
										// Only the critical-surface result flag is set.
										graphicOptions.DrawResultSlopeStabilityCriticalSurface = true;
										graphicOptions.DrawSoilSummaryTable = false;
										// The aspect fit works the same way as in the input
										// section: tall parents narrow the box, and wide ones
										// lower its height.
										double parentWidth = stage.Parent.XMax.Value.Value - stage.Parent.XMin.Value.Value;
										double parentHeight = stage.Parent.ZMax.Value.Value - stage.Parent.ZMin.Value.Value;
										double aspectRatio = parentWidth / parentHeight;
										if (aspectRatio < 1.0)
										{
											pageBoxWidth *= aspectRatio;
										}
										else
										{
											pageBoxHeight = pageBoxWidth / aspectRatio;
										}
										ParatiePlus.Drawing.Util.GeometryInfo geometryInfo = ParatiePlus.Util.ServiceLocator.GraphicService.FitToView(designSection.XMin.Value.Value, designSection.XMax.Value.Value, designSection.ZMin.Value.Value, designSection.ZMax.Value.Value, pageBoxWidth, pageBoxHeight, 0.5, 0.5, true);
										// The assumption is passed here, unlike the input drawing,
										// so the view can show results for this assumption.
										ParatiePlus.Drawing.View.StageView stageView = new ParatiePlus.Drawing.View.StageView(stage, geometryInfo, graphicOptions, designAssumption);
										try
										{
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Fitted = true;
											stageView.InitView();
											stageView.Height = pageBoxHeight;
											stageView.Width = pageBoxWidth;
											// The image size reported for this render replaces the
											// values left by the previous drawing.
											byte[] pngImage = ParatiePlus.Util.ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref imageWidth, ref imageHeight, false);
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											// The file counter and naming follow the input
											// section.
											imageCount++;
											using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension), FileMode.Create, FileAccess.ReadWrite)))
											{
												binaryWriter.Write(pngImage);
											}
											text += this.CreateImage(imagePrefix + imageCount.ToString() + imageExtension, imageWidth, imageHeight);
											// The full path of the new file is recorded for the
											// caller.
											pathImageList.Add(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension));
										}
										catch (ThreadAbortException ex)
										{
											// Only a thread abort is logged. Other exceptions
											// propagate after cleanup.
											logger.Error(ex.Message, ex);
										}
										finally
										{
											// Cleanup runs on both success and failure.
											if (stageView != null)
											{
												(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											}
										}
										// This section ends with a page break and no parameter
										// text.
										text += this.CreateBreakPage(false);
									}
									// All-surfaces section: draws every critical surface together
									// with the factor-of-safety contour.
									if (reportOptions.VspDisegnatuttelesuperfice)
									{
										// One progress step for this section.
										this._resetEvent.Set();
										this._currentPercentage++;
										this._resetEvent.Reset();
										// The box is reset before this section's own aspect fit.
										pageBoxHeight = 577.982992;
										pageBoxWidth = 514.0459848;
										headingNumber = string.Empty;
										if (reportOptions.AutomaticNumberingTitles)
										{
											// The next lev2 number is used, then advanced.
											headingNumber = lev1.ToString() + "." + lev2.ToString() + ". ";
											lev2++;
										}
										text += this.CreateTextWithHeading2(headingNumber + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Graph", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DrawSlopeStabilityCriticalSurfaces", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " - Design Assumption: " + designAssumption.Name + " - Stage: " + stage.Name);
										text += this.CreateTextParagraph("");
										ParatiePlus.Drawing.Util.GraphicOptions graphicOptions = new ParatiePlus.Drawing.Util.GraphicOptions();
										// Two flags are set here, so the surfaces and the contour
										// appear in a single image.
										graphicOptions.DrawSlopeStabilityCriticalSurfaces = true;
										graphicOptions.DrawSlopeStabilityFoSContour = true;
										graphicOptions.DrawSoilSummaryTable = false;
										// The aspect fit works the same way as in the sections
										// above.
										double parentWidth = stage.Parent.XMax.Value.Value - stage.Parent.XMin.Value.Value;
										double parentHeight = stage.Parent.ZMax.Value.Value - stage.Parent.ZMin.Value.Value;
										double aspectRatio = parentWidth / parentHeight;
										if (aspectRatio < 1.0)
										{
											pageBoxWidth *= aspectRatio;
										}
										else
										{
											pageBoxHeight = pageBoxWidth / aspectRatio;
										}
										ParatiePlus.Drawing.Util.GeometryInfo geometryInfo = ParatiePlus.Util.ServiceLocator.GraphicService.FitToView(designSection.XMin.Value.Value, designSection.XMax.Value.Value, designSection.ZMin.Value.Value, designSection.ZMax.Value.Value, pageBoxWidth, pageBoxHeight, 0.5, 0.5, true);
										// The view is built with the current assumption.
										ParatiePlus.Drawing.View.StageView stageView = new ParatiePlus.Drawing.View.StageView(stage, geometryInfo, graphicOptions, designAssumption);
										try
										{
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Fitted = true;
											stageView.InitView();
											stageView.Height = pageBoxHeight;
											stageView.Width = pageBoxWidth;
											// Rendering happens at scale 1.0, and the reported
											// size is used for placement.
											byte[] pngImage = ParatiePlus.Util.ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref imageWidth, ref imageHeight, false);
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											// The image counter advances before the file name is
											// built.
											imageCount++;
											using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension), FileMode.Create, FileAccess.ReadWrite)))
											{
												binaryWriter.Write(pngImage);
											}
											text += this.CreateImage(imagePrefix + imageCount.ToString() + imageExtension, imageWidth, imageHeight);
											// The full path is recorded.
											pathImageList.Add(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension));
										}
										catch (ThreadAbortException ex)
										{
											// Only a thread abort is logged.
											logger.Error(ex.Message, ex);
										}
										finally
										{
											// The view model is destroyed on both paths.
											if (stageView != null)
											{
												(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											}
										}
										// A page break closes the section.
										text += this.CreateBreakPage(false);
									}
									// Ei slice-force section: the critical surface is drawn
									// together with the Ei slice forces.
									if (reportOptions.VspForzeComprensineConci)
									{
										// One progress step for this section.
										this._resetEvent.Set();
										this._currentPercentage++;
										this._resetEvent.Reset();
										// The box is reset to the starting page size.
										pageBoxHeight = 577.982992;
										pageBoxWidth = 514.0459848;
										headingNumber = string.Empty;
										if (reportOptions.AutomaticNumberingTitles)
										{
											// The next lev2 number is used, then advanced.
											headingNumber = lev1.ToString() + "." + lev2.ToString() + ". ";
											lev2++;
										}
										text += this.CreateTextWithHeading2(headingNumber + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Graph", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DrawSlopeStabilitySliceEiForces", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " - Design Assumption: " + designAssumption.Name + " - Stage: " + stage.Name);
										text += this.CreateTextParagraph("");
										ParatiePlus.Drawing.Util.GraphicOptions graphicOptions = new ParatiePlus.Drawing.Util.GraphicOptions();
										// The critical-surface flag is kept on here as well, so
										// the forces are drawn together with the surface in the
										// same image.
										graphicOptions.DrawResultSlopeStabilityCriticalSurface = true;
										graphicOptions.DrawSlopeStabilitySliceEiForces = true;
										graphicOptions.DrawSoilSummaryTable = false;
										// The aspect fit works the same way as above.
										double parentWidth = stage.Parent.XMax.Value.Value - stage.Parent.XMin.Value.Value;
										double parentHeight = stage.Parent.ZMax.Value.Value - stage.Parent.ZMin.Value.Value;
										double aspectRatio = parentWidth / parentHeight;
										if (aspectRatio < 1.0)
										{
											pageBoxWidth *= aspectRatio;
										}
										else
										{
											pageBoxHeight = pageBoxWidth / aspectRatio;
										}
										ParatiePlus.Drawing.Util.GeometryInfo geometryInfo = ParatiePlus.Util.ServiceLocator.GraphicService.FitToView(designSection.XMin.Value.Value, designSection.XMax.Value.Value, designSection.ZMin.Value.Value, designSection.ZMax.Value.Value, pageBoxWidth, pageBoxHeight, 0.5, 0.5, true);
										// The view is built with the current assumption.
										ParatiePlus.Drawing.View.StageView stageView = new ParatiePlus.Drawing.View.StageView(stage, geometryInfo, graphicOptions, designAssumption);
										try
										{
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Fitted = true;
											stageView.InitView();
											stageView.Height = pageBoxHeight;
											stageView.Width = pageBoxWidth;
											// The reported width and height are passed to
											// CreateImage.
											byte[] pngImage = ParatiePlus.Util.ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref imageWidth, ref imageHeight, false);
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											// The image counter advances before naming.
											imageCount++;
											using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension), FileMode.Create, FileAccess.ReadWrite)))
											{
												binaryWriter.Write(pngImage);
											}
											text += this.CreateImage(imagePrefix + imageCount.ToString() + imageExtension, imageWidth, imageHeight);
											// The full path is recorded.
											pathImageList.Add(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension));
										}
										catch (ThreadAbortException ex)
										{
											// Only a thread abort is logged.
											logger.Error(ex.Message, ex);
										}
										finally
										{
											// The view model is destroyed on both paths.
											if (stageView != null)
											{
												(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											}
										}
										// A page break closes the section.
										text += this.CreateBreakPage(false);
									}
									// The Xi slice-force section needs both the option and the
									// Morgenstern-Price method. For any other method it is skipped
									// entirely: no heading, no image, no progress step and no lev2
									// number.
									if (reportOptions.VspForzadiTagliFraConci && stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == ParatiePlusModel.Model.SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
									{
										// One progress step, only when this section is actually
										// produced.
										this._resetEvent.Set();
										this._currentPercentage++;
										this._resetEvent.Reset();
										// The box is reset to the starting page size.
										pageBoxHeight = 577.982992;
										pageBoxWidth = 514.0459848;
										headingNumber = string.Empty;
										if (reportOptions.AutomaticNumberingTitles)
										{
											// The next lev2 number is used, then advanced.
											headingNumber = lev1.ToString() + "." + lev2.ToString() + ". ";
											lev2++;
										}
										text += this.CreateTextWithHeading2(headingNumber + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Graph", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DrawSlopeStabilitySliceXiForces", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " - Design Assumption: " + designAssumption.Name + " - Stage: " + stage.Name);
										text += this.CreateTextParagraph("");
										ParatiePlus.Drawing.Util.GraphicOptions graphicOptions = new ParatiePlus.Drawing.Util.GraphicOptions();
										graphicOptions.DrawResultSlopeStabilityCriticalSurface = true;
										// Xi forces are drawn over the critical surface.
										graphicOptions.DrawSlopeStabilitySliceXiForces = true;
										graphicOptions.DrawSoilSummaryTable = false;
										// The aspect fit works the same way as above.
										double parentWidth = stage.Parent.XMax.Value.Value - stage.Parent.XMin.Value.Value;
										double parentHeight = stage.Parent.ZMax.Value.Value - stage.Parent.ZMin.Value.Value;
										double aspectRatio = parentWidth / parentHeight;
										if (aspectRatio < 1.0)
										{
											pageBoxWidth *= aspectRatio;
										}
										else
										{
											pageBoxHeight = pageBoxWidth / aspectRatio;
										}
										ParatiePlus.Drawing.Util.GeometryInfo geometryInfo = ParatiePlus.Util.ServiceLocator.GraphicService.FitToView(designSection.XMin.Value.Value, designSection.XMax.Value.Value, designSection.ZMin.Value.Value, designSection.ZMax.Value.Value, pageBoxWidth, pageBoxHeight, 0.5, 0.5, true);
										// The view is built with the current assumption.
										ParatiePlus.Drawing.View.StageView stageView = new ParatiePlus.Drawing.View.StageView(stage, geometryInfo, graphicOptions, designAssumption);
										try
										{
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Fitted = true;
											stageView.InitView();
											stageView.Height = pageBoxHeight;
											stageView.Width = pageBoxWidth;
											// The reported size is used for this image.
											byte[] pngImage = ParatiePlus.Util.ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref imageWidth, ref imageHeight, false);
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											// The image counter advances before naming.
											imageCount++;
											using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension), FileMode.Create, FileAccess.ReadWrite)))
											{
												binaryWriter.Write(pngImage);
											}
											text += this.CreateImage(imagePrefix + imageCount.ToString() + imageExtension, imageWidth, imageHeight);
											// The full path is recorded.
											pathImageList.Add(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension));
										}
										catch (ThreadAbortException ex)
										{
											// Only a thread abort is logged.
											logger.Error(ex.Message, ex);
										}
										finally
										{
											// The view model is destroyed on both paths.
											if (stageView != null)
											{
												(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											}
										}
										// A page break closes the section.
										text += this.CreateBreakPage(false);
									}
									// Np section: the critical surface with the Np slice forces.
									if (reportOptions.VspSforziComprensioneNbaseConcio)
									{
										// One progress step for this section.
										this._resetEvent.Set();
										this._currentPercentage++;
										this._resetEvent.Reset();
										// The box is reset to the starting page size.
										pageBoxHeight = 577.982992;
										pageBoxWidth = 514.0459848;
										headingNumber = string.Empty;
										if (reportOptions.AutomaticNumberingTitles)
										{
											// The next lev2 number is used, then advanced.
											headingNumber = lev1.ToString() + "." + lev2.ToString() + ". ";
											lev2++;
										}
										text += this.CreateTextWithHeading2(headingNumber + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Graph", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DrawSlopeStabilitySliceNpForces", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " - Design Assumption: " + designAssumption.Name + " - Stage: " + stage.Name);
										text += this.CreateTextParagraph("");
										ParatiePlus.Drawing.Util.GraphicOptions graphicOptions = new ParatiePlus.Drawing.Util.GraphicOptions();
										graphicOptions.DrawResultSlopeStabilityCriticalSurface = true;
										// Np forces are drawn over the critical surface.
										graphicOptions.DrawSlopeStabilitySliceNpForces = true;
										graphicOptions.DrawSoilSummaryTable = false;
										// The aspect fit works the same way as above.
										double parentWidth = stage.Parent.XMax.Value.Value - stage.Parent.XMin.Value.Value;
										double parentHeight = stage.Parent.ZMax.Value.Value - stage.Parent.ZMin.Value.Value;
										double aspectRatio = parentWidth / parentHeight;
										if (aspectRatio < 1.0)
										{
											pageBoxWidth *= aspectRatio;
										}
										else
										{
											pageBoxHeight = pageBoxWidth / aspectRatio;
										}
										ParatiePlus.Drawing.Util.GeometryInfo geometryInfo = ParatiePlus.Util.ServiceLocator.GraphicService.FitToView(designSection.XMin.Value.Value, designSection.XMax.Value.Value, designSection.ZMin.Value.Value, designSection.ZMax.Value.Value, pageBoxWidth, pageBoxHeight, 0.5, 0.5, true);
										// The view is built with the current assumption.
										ParatiePlus.Drawing.View.StageView stageView = new ParatiePlus.Drawing.View.StageView(stage, geometryInfo, graphicOptions, designAssumption);
										try
										{
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Fitted = true;
											stageView.InitView();
											stageView.Height = pageBoxHeight;
											stageView.Width = pageBoxWidth;
											// The reported size is used for this image.
											byte[] pngImage = ParatiePlus.Util.ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref imageWidth, ref imageHeight, false);
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											// The image counter advances before naming.
											imageCount++;
											using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension), FileMode.Create, FileAccess.ReadWrite)))
											{
												binaryWriter.Write(pngImage);
											}
											text += this.CreateImage(imagePrefix + imageCount.ToString() + imageExtension, imageWidth, imageHeight);
											// The full path is recorded.
											pathImageList.Add(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension));
										}
										catch (ThreadAbortException ex)
										{
											// Only a thread abort is logged.
											logger.Error(ex.Message, ex);
										}
										finally
										{
											// The view model is destroyed on both paths.
											if (stageView != null)
											{
												(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											}
										}
										// A page break closes the section.
										text += this.CreateBreakPage(false);
									}
									// Sm section, the last per stage. The fixed order of these
									// seven checks sets the order of the sections in the report
									// for each stage.
									if (reportOptions.VspSforziTagliomobilitatobaseConcio)
									{
										// One progress step for this section.
										this._resetEvent.Set();
										this._currentPercentage++;
										this._resetEvent.Reset();
										// The box is reset to the starting page size.
										pageBoxHeight = 577.982992;
										pageBoxWidth = 514.0459848;
										headingNumber = string.Empty;
										if (reportOptions.AutomaticNumberingTitles)
										{
											// The next lev2 number is used, then advanced. lev2
											// keeps counting across stages and assumptions within
											// the chapter.
											headingNumber = lev1.ToString() + "." + lev2.ToString() + ". ";
											lev2++;
										}
										text += this.CreateTextWithHeading2(headingNumber + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Graph", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DrawSlopeStabilitySliceSmForces", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " - Design Assumption: " + designAssumption.Name + " - Stage: " + stage.Name);
										text += this.CreateTextParagraph("");
										ParatiePlus.Drawing.Util.GraphicOptions graphicOptions = new ParatiePlus.Drawing.Util.GraphicOptions();
										graphicOptions.DrawResultSlopeStabilityCriticalSurface = true;
										// Sm forces are drawn over the critical surface.
										graphicOptions.DrawSlopeStabilitySliceSmForces = true;
										graphicOptions.DrawSoilSummaryTable = false;
										// The aspect fit works the same way as above.
										double parentWidth = stage.Parent.XMax.Value.Value - stage.Parent.XMin.Value.Value;
										double parentHeight = stage.Parent.ZMax.Value.Value - stage.Parent.ZMin.Value.Value;
										double aspectRatio = parentWidth / parentHeight;
										if (aspectRatio < 1.0)
										{
											pageBoxWidth *= aspectRatio;
										}
										else
										{
											pageBoxHeight = pageBoxWidth / aspectRatio;
										}
										ParatiePlus.Drawing.Util.GeometryInfo geometryInfo = ParatiePlus.Util.ServiceLocator.GraphicService.FitToView(designSection.XMin.Value.Value, designSection.XMax.Value.Value, designSection.ZMin.Value.Value, designSection.ZMax.Value.Value, pageBoxWidth, pageBoxHeight, 0.5, 0.5, true);
										// The view is built with the current assumption.
										ParatiePlus.Drawing.View.StageView stageView = new ParatiePlus.Drawing.View.StageView(stage, geometryInfo, graphicOptions, designAssumption);
										try
										{
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Fitted = true;
											stageView.InitView();
											stageView.Height = pageBoxHeight;
											stageView.Width = pageBoxWidth;
											// The reported size is used for this image.
											byte[] pngImage = ParatiePlus.Util.ServiceLocator.GraphicService.GetPngImage(stageView, 1.0, ref imageWidth, ref imageHeight, false);
											(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											// The image counter advances before naming. Its final
											// value is returned to the caller through ref.
											imageCount++;
											using (BinaryWriter binaryWriter = new BinaryWriter(new FileStream(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension), FileMode.Create, FileAccess.ReadWrite)))
											{
												binaryWriter.Write(pngImage);
											}
											text += this.CreateImage(imagePrefix + imageCount.ToString() + imageExtension, imageWidth, imageHeight);
											// The full path is recorded.
											pathImageList.Add(Path.Combine(tempFolder, imagePrefix + imageCount.ToString() + imageExtension));
										}
										catch (ThreadAbortException ex)
										{
											// Only a thread abort is logged.
											logger.Error(ex.Message, ex);
										}
										finally
										{
											// The view model is destroyed on both paths.
											if (stageView != null)
											{
												(stageView.DataContext as ParatiePlus.Drawing.ViewModel.StageViewModel).Destroy();
											}
										}
										// A page break closes the section.
										text += this.CreateBreakPage(false);
									}
								}
							}
						}
					}
				}
			}
			// The chapter heading is followed by every generated section, in assumption, stage and
			// option order.
			return text;
		}
	}
}
