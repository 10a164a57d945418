/*
 * Assembles the verification chapter of a report as OpenDocument text XML fragments, plus the
 * heading, paragraph, page-break, table-of-contents and table fragments that the chapter is made
 * of. CreateContentVerificationOnDesignAssumption reads the selection grid in
 * reportOptions.EnvelopeTable and builds heading numbers from the ref counters lev1–lev3. It then
 * appends Caver, SteelWorld, tieback, truss and waler sections, threading the image list and the
 * image and table counters through every builder and writing them back at the end. The pageBreak
 * field is state shared by all emitters: CreateBreakPage sets it so that back-to-back breaks
 * collapse into one, text and table emitters clear it, and RemoveBreakPage relies on it to strip a
 * trailing break. Before each table or graph, progress is recorded by incrementing
 * _currentPercentage between Set and Reset of _resetEvent.
 */
using System.Windows;
using log4net;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections;
using System.Collections.Generic;
using ParatieAnalysis.Result;
using System.Text;
using ParatiePlusModelAnalyzer;
using ParatiePlus.Util;
using VerificationModule.Service;
using ParatieAnalysis.Output;
using ClosedXML.Excel;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        #region Document

		/// <summary>
		/// Returns the concatenated chapter markup. lev1 is advanced once per call and lev2 and
		/// lev3 restart at 1, even when nothing is emitted. The result is an empty string when
		/// StageList is null, when InsertVerificDescription is off, or when no cell from column 2
		/// onward of EnvelopeTable is checked.
		/// </summary>
		public string CreateContentVerificationOnDesignAssumption(DesignSection designSection, string tempFolder, ref List<string> imagePathList, ref int countImage, ref int countTable, ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
		{
			string styleIndice = string.Empty;
			string imageId = "img_";
			// Working copies of the ref image counter, image list and table counter are passed to
			// the builders and copied back to the caller only after the whole chapter is built.
			int cImg = countImage;
			List<string> list = new List<string>(imagePathList);
			int cTab = countTable;

			StringBuilder result = new StringBuilder();
			string number = string.Empty;

			lev1++;
			lev2 = 1;
			lev3 = 1;

			if (designSection.StageList != null)
			{
				if (reportOptions.InsertVerificDescription)
				{
					// Columns 0 and 1 of EnvelopeTable are skipped; every cell from column 2 on
					// must unbox to bool. The first checked cell found ends both loops.
					bool nothingSelected = true;
					for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
					{
						for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
						{
							if ((bool)reportOptions.EnvelopeTable.Rows[i][j])
							{
								nothingSelected = false;
								break;
							}
						}
						if (!nothingSelected)
						{
							break;
						}
					}

					if (!nothingSelected)
					{
						if (reportOptions.AutomaticNumberingTitles)
						{
							// With lev1 = 3 the chapter heading reads "3. " followed by the
							// localized title; with numbering off the prefix stays empty.
							number = lev1 + ". ";
						}

						result.Append(CreateBreakPage());
						result.Append(CreateTextWithHeading1(number + ReportWizardRes.ResourceManager.GetString("CodeForVerifications", LanguageHandler.GetCurrentCulture())));
						result.Append(CreateTextParagraph(""));
						result.Append(CreateCodeDetailsTab(designSection, ref cTab));
						result.Append(CreateTextParagraph(""));
						result.Append(CreateTiebackVerificationCoefficientTab(designSection, ref cTab));
						result.Append(CreateBreakPage());

						if (reportOptions.InsertEnvelopeDescription)
						{
							number = string.Empty;
							if (reportOptions.AutomaticNumberingTitles)
							{
								// The envelope summary takes the current lev2, e.g. "3.1. ", and
								// lev2 then moves to 2 for the sections that follow.
								number = lev1 + "." + lev2 + ". ";
								lev2++;
								lev3 = 1;
							}

							result.Append(CreateTextWithHeading2(number + ReportWizardRes.ResourceManager.GetString("EnvelopeSummary", LanguageHandler.GetCurrentCulture())));
							result.Append(CreateTextParagraph(" "));
							result.Append(CreateEnvelopeSummaryTab(designSection, reportOptions, ref cTab));
							result.Append(CreateBreakPage());
						}

						List<Tuple<int, int>> assumptionStagePairs = new List<Tuple<int, int>>();
						List<int> designAssumptionIds = new List<int>();
						List<int> list3 = new List<int>();
						// Row i of EnvelopeTable stands for the i-th active design assumption, and
						// column j stands for StageList[j - 2]. The grid therefore has to be laid
						// out in the same order as these lists.
						List<DesignAssumption> activeDesignAssumptions = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection);

						for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
						{
							for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
							{
								if ((bool)reportOptions.EnvelopeTable.Rows[i][j])
								{
									// Example: a check in row 0, column 3 adds the pair
									// (activeDesignAssumptions[0].Id, StageList[1].Id).
									assumptionStagePairs.Add(new Tuple<int, int>(activeDesignAssumptions[i].Id, designSection.StageList[j - 2].Id));
								}
							}
						}
						if (reportOptions.InsertEnvelopeDescription)
						{
							if (reportOptions.InsertRatioCaverDescription)
							{
								List<ResultType> caverResultTypes = new List<ResultType>();
								// The concrete and rebar ratio tables are only included when
								// version feature 18 is enabled. The order of this list is the
								// order of the Caver subsections.
								if (ServiceLocator.ApplicationService.EnableForVersion(18))
								{
									caverResultTypes.Add(ResultType.ENVELOPE_RATIO_CONCRETE);
									caverResultTypes.Add(ResultType.ENVELOPE_RATIO_REBAR);
								}

								caverResultTypes.Add(ResultType.ENVELOPE_CRACK_WIDTH);
								caverResultTypes.Add(ResultType.ENVELOPE_RATIO_MOMENT_CAVER);
								caverResultTypes.Add(ResultType.ENVELOPE_RATIO_SHEAR_CAVER);

								number = string.Empty;

								if (reportOptions.AutomaticNumberingTitles)
								{
									// Aggiustamento del contatore della sottosezione
									lev3 = 1;
									// lev3 restarts so the Caver subsections are numbered from 1
									// under this heading.
									number = lev1 + "." + lev2 + ". ";
								}

								result.Append(CreateTextWithHeading2(number + ReportWizardRes.ResourceManager.GetString("Results", LanguageHandler.GetCurrentCulture()) + " Caver"));
								// The walls are taken from the first stage only and used for every
								// result type, so StageList must contain at least one stage.
								List<Wall> caverWalls = ServiceLocator.MainModelService.GetAllWallsByStage(designSection.StageList[0]);

								if (caverWalls != null)
								{
									foreach (ResultType item in caverResultTypes)
									{
										// Fills designAssumptionIds with the assumption ids matching the limit
										// state of this result type; the stage ids it returns are
										// not used here.
										GetStageIdList(assumptionStagePairs, GetResultTypeLimitState(item), ref designAssumptionIds);
										// Each wall side gets its own envelope result service. If
										// both are null, this result type produces neither tables
										// nor graphs.
										CaverResultService caverResultServiceWallLeft = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(designSection, designAssumptionIds, designSection.WallLeft);
										CaverResultService caverResultServiceWallRight = ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(designSection, designAssumptionIds, designSection.WallRight);
										if (caverResultServiceWallLeft != null || caverResultServiceWallRight != null)
										{
											foreach (Wall wall in caverWalls)
											{
												// Tables are emitted only for enabled walls that
												// carry concrete reinforcement. The heading is built
												// first but appended only if the table markup is
												// non-empty.
												if (wall.IsEnabled && IsConcreteReinforcement(wall, designSection))
												{
													number = string.Empty;
													if (reportOptions.AutomaticNumberingTitles)
													{
														number = lev1 + "." + lev2 + "." + lev3 + ". ";
														lev3++;
													}

													string text = CreateTextWithHeading3(number + ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(item), LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.WallPlacement.ToString());

													_resetEvent.Set();
													_currentPercentage++;
													_resetEvent.Reset();
													string value = CreateCaverEnvelopeTab(item, designSection, wall, reportOptions, caverResultServiceWallLeft, caverResultServiceWallRight, ref cTab);
													if (value.Length > 0)
													{
														result.Append(text);
														result.Append(value);
														result.Append(CreateBreakPage());
													}
												}
											}

											// With InsertStage on, a single combined graph is
											// drawn (wall passed as null). nullFigure stops it
											// from being repeated once one graph has been
											// produced. With InsertStage off, each enabled
											// reinforced wall gets its own graph.
											if (reportOptions.InsertGraphResult)
											{
												bool nullFigure = true;
												foreach (Wall wall in caverWalls)
												{
													if (IsConcreteReinforcement(wall, designSection))
													{
														number = string.Empty;
														if (reportOptions.AutomaticNumberingTitles)
														{
															number = lev1 + "." + lev2 + "." + lev3 + ". ";
															lev3++;
														}
														if (reportOptions.InsertStage && nullFigure)
														{
															string heading = CreateTextWithHeading3(number + ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(item), LanguageHandler.GetCurrentCulture()));
															_resetEvent.Set();
															_currentPercentage++;
															_resetEvent.Reset();
															// The graph builder may add image paths to list and
															// advance cImg and cTab; these changes persist for
															// every later builder in the method.
															string graph = CreateCaverEnvelopeGraph(item, designSection, null, imageId, tempFolder, reportOptions, caverResultServiceWallLeft, caverResultServiceWallRight, ref cTab, ref list, ref cImg);
															if (graph.Length > 0)
															{
																result.Append(heading);
																result.Append(graph);
																result.Append(CreateBreakPage());
																nullFigure = false;
															}
														}

														if (!reportOptions.InsertStage && wall.IsEnabled)
														{
															string heading = CreateTextWithHeading3(number + ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(item), LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.WallPlacement.ToString());
															_resetEvent.Set();
															_currentPercentage++;
															_resetEvent.Reset();
															string graph = CreateCaverEnvelopeGraph(item, designSection, wall, imageId, tempFolder, reportOptions, caverResultServiceWallLeft, caverResultServiceWallRight, ref cTab, ref list, ref cImg);
															if (graph.Length > 0)
															{
																result.Append(heading);
																result.Append(graph);
																result.Append(CreateBreakPage());
															}
														}
													}
												}
											}
										}
									}
								}
							}

							if (reportOptions.InsertRatioSteelWorldDescription)
							{
								number = string.Empty;
								if (reportOptions.AutomaticNumberingTitles)
								{
									// Aggiustamento del contatore della sottosezione
									lev3 = 1;
									// SteelWorld gets its own level-2 heading, and lev3 restarts
									// at 1 for its subsections.
									number = lev1 + "." + lev2 + ". ";
								}

								result.Append(CreateTextWithHeading2(number + ReportWizardRes.ResourceManager.GetString("Results", LanguageHandler.GetCurrentCulture()) + " SteelWorld"));
								List<Wall> steelWorldWalls = ServiceLocator.MainModelService.GetAllWallsByStage(designSection.StageList[0]);

								if (steelWorldWalls != null)
								{
									List<ResultType> steelWorldResultTypes = new List<ResultType>();
									steelWorldResultTypes.Add(ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD);
									steelWorldResultTypes.Add(ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD);

									foreach (ResultType resultType in steelWorldResultTypes)
									{
										// Unlike the Caver loop, lev3 restarts for each SteelWorld
										// result type, so the moment and shear subsections each
										// count up from 1.
										if (reportOptions.AutomaticNumberingTitles)
										{
											lev3 = 1;
										}

										foreach (Wall wall in steelWorldWalls)
										{
											if (wall.IsEnabled)
											{
												// HasSteelSectionWalls is checked against the whole
												// design section, not the current wall, so the
												// result is the same on every pass of this loop.
												if (ModelAnalyzer.HasSteelSectionWalls(designSection))
												{
													number = string.Empty;
													if (reportOptions.AutomaticNumberingTitles)
													{
														number = lev1 + "." + lev2 + "." + lev3 + ". ";
														lev3++;
													}

													string typeResultString = GetResultTypeLabel(resultType);
													result.Append(CreateTextWithHeading3(number + ReportWizardRes.ResourceManager.GetString("Table", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(typeResultString, LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.WallPlacement.ToString()));

													_resetEvent.Set();
													_currentPercentage++;
													_resetEvent.Reset();
													// The SteelWorld table and its heading are appended
													// without checking whether the table markup is
													// empty.
													result.Append(CreateSteelWorldEnvelopeTab(resultType, designSection, wall, reportOptions, ref cTab));
													result.Append(CreateBreakPage());
												}
											}
										}

										if (reportOptions.InsertGraphResult)
										{
											bool nullFigure = true;
											foreach (Wall wall in steelWorldWalls)
											{
												if (ModelAnalyzer.HasSteelSectionWalls(designSection))
												{
													// Same rule as for Caver graphs: with InsertStage
													// on, one combined graph is drawn (wall null) until
													// one comes back non-empty; otherwise there is one
													// graph per enabled wall.
													if (reportOptions.InsertStage && nullFigure)
													{
														number = string.Empty;
														if (reportOptions.AutomaticNumberingTitles)
														{
															number = lev1 + "." + lev2 + "." + lev3 + ". ";
															lev3++;
														}

														string heading = CreateTextWithHeading3(number + ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture()));
														_resetEvent.Set();
														_currentPercentage++;
														_resetEvent.Reset();
														string graph = CreateSteelWorldEnvelopeGraph(resultType, designSection, null, imageId, tempFolder, reportOptions, ref cTab, ref list, ref cImg);

														if (graph.Length > 0)
														{
															result.Append(heading);
															result.Append(graph);
															result.Append(CreateBreakPage());
															nullFigure = false;
														}
													}

													if (!reportOptions.InsertStage && wall.IsEnabled)
													{
														number = string.Empty;
														if (reportOptions.AutomaticNumberingTitles)
														{
															number = lev1 + "." + lev2 + "." + lev3 + ". ";
															lev3++;
														}

														result.Append(CreateTextWithHeading3(number + ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(resultType), LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString("wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.WallPlacement.ToString()));

														_resetEvent.Set();
														_currentPercentage++;
														_resetEvent.Reset();
														result.Append(CreateSteelWorldEnvelopeGraph(resultType, designSection, wall, imageId, tempFolder, reportOptions, ref cTab, ref list, ref cImg));
														result.Append(CreateBreakPage());
													}
												}
											}
										}
									}
								}
							}
						}

						if (reportOptions.InsertVerificDescription)
						{
							if (reportOptions.InsertStructuralElementVerificationDescription)
							{
								// flag becomes true if any tieback is active in any stage. The
								// break only leaves the inner tieback loop, and the value does not
								// depend on the current assumption.
								foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
								{
									bool flag = false;
									foreach (Stage stage in designSection.StageList)
									{
										foreach (TieBack tieBack in ServiceLocator.TieBackService.GetAllTiebacksByStage(stage))
										{
											if (designSection.StageTieBackDependentDataDictionary[tieBack][stage].Active)
											{
												flag = true;
												break;
											}
										}
									}

									// A tieback table is written only for non-nominal assumptions
									// that have valid tieback results, and only when some tieback
									// is active.
									if (ServiceLocator.VerificationService.AreValidTiebackVerificationResultsPresent(designSection, designAssumption) && flag && !designAssumption.IsNominal)
									{
										number = string.Empty;
										if (reportOptions.AutomaticNumberingTitles)
										{
											number = lev1 + "." + lev2 + "." + lev3 + ". ";
											lev3++;
										}

										result.Append(CreateTextWithHeading3(number + ReportWizardRes.ResourceManager.GetString("TiebackVerification", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name));
										_resetEvent.Set();
										_currentPercentage++;
										_resetEvent.Reset();
										result.Append(CreateTiebackVerificationTab(designSection, designAssumption, ref cTab));
										result.Append(CreateBreakPage());
									}
								}

								number = string.Empty;
								if (reportOptions.AutomaticNumberingTitles)
								{
									number = lev1 + "." + lev2 + "." + lev3 + ". ";
									lev3++;
								}

								string heading = CreateTextWithHeading3(number + ReportWizardRes.ResourceManager.GetString("EnvelopeTiebackVerification", LanguageHandler.GetCurrentCulture()));
								_resetEvent.Set();
								_currentPercentage++;
								_resetEvent.Reset();
								// The envelope summary heading is appended only if the summary
								// table comes back non-empty.
								string summaryTable = CreateSummaryEnvelopeTiebackVerificationTab(designSection, ref cTab);
								if (summaryTable.Length > 0)
								{
									result.Append(heading);
									result.Append(summaryTable);
									result.Append(CreateBreakPage());
								}
							}

							if (reportOptions.InsertStructuralElementVerificationDescription && !nothingSelected)
							{
								foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
								{
									if (ServiceLocator.VerificationService.AreValidTrussVerificationResultsPresent(designSection, designAssumption))
									{
										number = string.Empty;
										if (reportOptions.AutomaticNumberingTitles)
										{
											// Aggiustamento del contatore della sezione
											lev2++;
											number = lev1 + "." + lev2 + ". ";
										}

										result.Append(CreateTextWithHeading2(number + ReportWizardRes.ResourceManager.GetString("TrussVerification", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name));
										_resetEvent.Set();
										_currentPercentage++;
										_resetEvent.Reset();
										result.Append(CreateTrussVerificationTab(designSection, designAssumption, ref cTab));
										result.Append(CreateBreakPage());
									}
								}
							}

							if (reportOptions.InsertStructuralElementVerificationDescription && !nothingSelected)
							{
								foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
								{
									if (ServiceLocator.VerificationService.AreValidWalerVerificationResultsPresent(designSection, designAssumption))
									{
										number = string.Empty;
										if (reportOptions.AutomaticNumberingTitles)
										{
											// Aggiustamento del contatore della sezione
											lev2++;
											number = lev1 + "." + lev2 + ". ";
										}

										result.Append(CreateTextWithHeading2(number + ReportWizardRes.ResourceManager.GetString("WalerVerification", LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name));
										_resetEvent.Set();
										_currentPercentage++;
										_resetEvent.Reset();
										result.Append(CreateWalerVerificationTab(designSection, designAssumption, ref cTab));
										result.Append(CreateBreakPage());
									}
								}
							}
						}
					}
				}
			}

			// The updated counters and a copy of the image list are handed back through the ref
			// parameters.
			countImage = cImg;
			imagePathList = new List<string>(list);
			countTable = cTab;

			return result.ToString();
		}

		/// <summary>
		/// Filters the (assumption id, stage id) pairs by the limit state of each pair's
		/// assumption. An ULTIMATE query also accepts GEO assumptions. Matching assumption ids go,
		/// without duplicates, into the cleared ref list. The method returns the distinct stage ids
		/// in the order they are first seen.
		/// </summary>
		public List<int> GetStageIdList(List<Tuple<int, int>> listDesignAssumptionAndStage, LimitStateEnum limitState, ref List<int> listDesignAssumptionId)
		{
			List<int> result = new List<int>();
			if (listDesignAssumptionAndStage != null)
			{
				// The ref list is cleared only when pairs are supplied; for null input it keeps
				// its previous contents.
				listDesignAssumptionId.Clear();
				foreach (Tuple<int, int> item in listDesignAssumptionAndStage)
				{
					// Every id in the pairs must resolve to a design assumption, because the
					// result is used without a null check.
					DesignAssumption designAssumptionById = ServiceLocator.MainModelService.GetDesignAssumptionById(item.Item1);
					// Example: for pairs (5,10), (5,11), (7,10), where 5 is ULTIMATE and 7 is GEO,
					// an ULTIMATE query yields ids [5, 7] and returns stages [10, 11].
					if (designAssumptionById.LimitState == limitState || (limitState == LimitStateEnum.ULTIMATE && (designAssumptionById.LimitState == LimitStateEnum.GEO || designAssumptionById.LimitState == LimitStateEnum.ULTIMATE)))
					{
						if (!listDesignAssumptionId.Contains(item.Item1) && !listDesignAssumptionId.Contains(item.Item1))
						{
							listDesignAssumptionId.Add(item.Item1);
						}

						if (!result.Contains(item.Item2))
						{
							result.Add(item.Item2);
						}
					}
				}
			}

			return result;
		}


        #endregion

        #region Text

        /// <summary>
        /// The title is written as an &lt;text:h&gt; with outline level 99 in its own title style.
        /// </summary>
        public string CreateTextWithTitleHeading(string text)
        {
            string style = getStyle("ParatiePlus Title Heading");
            return CreateTextWithStyle(text, "h", style, 99);
        }

        /// <summary>
        /// Headings 1–3 map to outline levels 1–3, and their styles are the ones CreateIndex lists
        /// as table-of-contents sources.
        /// </summary>
        public string CreateTextWithHeading1(string text)
        {
            string style = getStyle("ParatiePlus Heading 1");
            return CreateTextWithStyle(text, "h", style, 1);
        }

        public string CreateTextWithHeading2(string text)
        {
            string style = getStyle("ParatiePlus Heading 2");
            return CreateTextWithStyle(text, "h", style, 2);
        }

        public string CreateTextWithHeading3(string text)
        {
            string style = getStyle("ParatiePlus Heading 3");
            return CreateTextWithStyle(text, "h", style, 3);
        }

        /// <summary>
        /// Level-4 headings get outline level 4, which is beyond the three levels CreateIndex
        /// collects.
        /// </summary>
        public string CreateTextWithHeading4(string text)
        {
            string style = getStyle("ParatiePlus Heading 4");
            return CreateTextWithStyle(text, "h", style, 4);
        }

        /// <summary>
        /// Level 0 produces a plain &lt;text:p&gt; with no outline-level attribute.
        /// </summary>
        public string CreateTextParagraph(string text)
        {
            string style = getStyle("ParatiePlus Text");
            return CreateTextWithStyle(text, "p", style);
        }

        public string CreateTextForAttachment(string text)
        {
            string style = getStyle("ParatiePlus Text Attachment");
            return CreateTextWithStyle(text, "p", style);
        }

		/// <summary>
		/// Without force, a break-styled empty paragraph is emitted unless the last emission was
		/// already a break; a repeated call returns "" until some text or table resets pageBreak.
		/// With force, the currently open paragraph is closed first, and afterwards an
		/// attachment-style paragraph is opened and left open for the caller's content.
		/// </summary>
		public string CreateBreakPage(bool force = false)
		{
			string value = string.Empty;
			if (!this.pageBreak || force)
			{
				if (force)
				{
					value = "</text:p>\r\n";
				}
				// CreateTextWithStyle clears pageBreak, so the flag can only be set after this
				// call.
				value = value + CreateTextWithStyle("", "p", this.getStyle("ParatiePlus_Break"), 0);

				if (!force)
				{
					this.pageBreak = true;
				}
				else
				{
					// Only the opening tag of the attachment paragraph is kept: the string is cut
					// at its closing "</text:p>\r\n". Content written afterwards therefore lands
					// inside that paragraph.
					string tmp = this.CreateTextForAttachment("");
					int pBegin = tmp.IndexOf("</text:p>\r\n");
					value = value + tmp.Substring(0, pBegin);
				}

				return value;
			}
			return "";
		}


        /// <summary>
        /// Removes a trailing break only when the last emission was a break and the text ends with
        /// exactly the markup CreateTextWithStyle produces for an empty level-0 break paragraph.
        /// </summary>
        public string RemoveBreakPage(string text)
        {
            if (this.pageBreak)
            {
                string breaktxt = "<text:p text:style-name=\"" + this.getStyle("ParatiePlus_Break") + "\"></text:p>\r\n";
                int end = text.Length - breaktxt.Length;
                if (text.Substring(end) == breaktxt)
                {
                    return text.Remove(end);
                }
            }
            return text;
        }

        public string CreateIndex()
        {
            // Builds an OpenDocument table of contents over outline levels 1–3, sourced from the
            // Heading 1–3 styles, with right-aligned dot-leader page numbers. The index body holds
            // only the localized placeholder paragraph; the entries are not generated here.
            string content = "<text:p text:style-name=\"" + this.getStyle("ParatiePlus Index Heading") + "\">" + ReportWizardRes.ResourceManager.GetString("Toc", LanguageHandler.GetCurrentCulture()) + "</text:p>"
                             + "<text:table-of-content>"
                                 + "<text:table-of-content-source text:outline-level=\"3\" text:use-outline-level=\"true\" text:use-index-marks=\"false\" text:use-index-source-styles=\"true\" text:index-scope=\"document\">"
                                     + "<text:table-of-content-entry-template text:outline-level=\"1\" text:style-name=\"" + this.getStyle("ParatiePlus Index 1") + "\"><text:index-entry-link-start/><text:index-entry-chapter/><text:index-entry-text/><text:index-entry-tab-stop style:type=\"right\" style:leader-char=\".\"/><text:index-entry-page-number/><text:index-entry-link-end/></text:table-of-content-entry-template>"
                                     + "<text:table-of-content-entry-template text:outline-level=\"2\" text:style-name=\"" + this.getStyle("ParatiePlus Index 2") + "\"><text:index-entry-link-start/><text:index-entry-chapter/><text:index-entry-text/><text:index-entry-tab-stop style:type=\"right\" style:leader-char=\".\"/><text:index-entry-page-number/><text:index-entry-link-end/></text:table-of-content-entry-template>"
                                     + "<text:table-of-content-entry-template text:outline-level=\"3\" text:style-name=\"" + this.getStyle("ParatiePlus Index 3") + "\"><text:index-entry-link-start/><text:index-entry-chapter/><text:index-entry-text/><text:index-entry-tab-stop style:type=\"right\" style:leader-char=\".\"/><text:index-entry-page-number/><text:index-entry-link-end/></text:table-of-content-entry-template>"
                                    + "<text:index-source-styles text:outline-level=\"1\">"
                                         + "<text:index-source-style text:style-name=\"" + this.getStyle("ParatiePlus Heading 1") + "\"/>"
                                     + "</text:index-source-styles>"
                                     + "<text:index-source-styles text:outline-level=\"2\">"
                                         + "<text:index-source-style text:style-name=\"" + this.getStyle("ParatiePlus Heading 2") + "\"/>"
                                     + "</text:index-source-styles>"
                                     + "<text:index-source-styles text:outline-level=\"3\">"
                                         + "<text:index-source-style text:style-name=\"" + this.getStyle("ParatiePlus Heading 3") + "\"/>"
                                     + "</text:index-source-styles>"
                                 + "</text:table-of-content-source>"
                                 + "<text:index-body>"
                                     + "<text:p text:style-name=\"" + this.getStyle("ParatiePlus Index Heading") + "\">" + ReportWizardRes.ResourceManager.GetString("TocBody", LanguageHandler.GetCurrentCulture()) + "</text:p>"
                                 + "</text:index-body>"
                             + "</text:table-of-content>\r\n";
            // Clearing pageBreak lets the next CreateBreakPage call emit its break right after the
            // index.
            this.pageBreak = false;
            return content;
        }

        /// <summary>
        /// Wraps text in a &lt;text:h&gt; or &lt;text:p&gt; element with the given style. Only
        /// "&amp;" is replaced, so any other markup in the text passes through unchanged; callers
        /// rely on this to embed nested elements. Example: ("Intro", "h", "s", 2) gives &lt;text:h
        /// text:style-name="s" text:outline-level="2"&gt;Intro&lt;/text:h&gt; followed by CRLF.
        /// </summary>
        public string CreateTextWithStyle(string originalText, string hp, string style, int level = 0)
        {
            string text = originalText.Replace("&", E_COMM_CHARACTER);
            StringBuilder textRet = new StringBuilder();

			// Invoke on the calling thread's own dispatcher runs the delegate synchronously, so
			// textRet is filled before the method returns.
			System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
			{
				if (hp == "h" && level > 0)
				{
					textRet.Append("<text:" + hp + " text:style-name=\"" + style + "\" text:outline-level=\"" + level + "\">" + text + "</text:" + hp + ">\r\n");
				}
				else
				{
					textRet.Append("<text:" + hp + " text:style-name=\"" + style + "\">" + text + "</text:" + hp + ">\r\n");
				}
			}));

			// Any emitted text ends a run of page breaks, which allows the next CreateBreakPage
			// call to emit again.
			if (this.pageBreak)
            {
                this.pageBreak = false;
            }

            return textRet.ToString();
        }
        #endregion

        #region Tables

        /// <summary>
        /// rows is a list of row lists, and its first row sets the column count, so it must contain
        /// at least one row. The first two rows are each wrapped in their own table-header-rows
        /// block with the header style; later rows use the centered text style. Cell objects are
        /// appended through their string form without escaping.
        /// </summary>
        public string CreateTable(string tableName, ArrayList rows)
        {
            StringBuilder table = new StringBuilder();

			System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
			{
				table.Append("<table:table table:name=\"" + tableName + "\">");
				table.Append("<table:table-column table:number-columns-repeated=\"" + (rows[0] as ArrayList).Count + "\"/>");

				bool headerRow = true;
				bool headerHeader = false;

				int currentRow = 0;
				foreach (ArrayList row in rows)
                {
					if (headerRow)
						table.Append("<table:table-header-rows>");

					if (headerHeader)
					{
						table.Append("<table:table-header-rows>");

					}

					table.Append("<table:table-row>");
					int column = 0;
                    foreach (Object cell in row)
                    {
						table.Append("<table:table-cell office:value-type=\"string\" >");
						if (headerRow)
						{
							table.Append("<text:p text:style-name=\"" + getStyle("ParatiePlus_TableHeaderRowText") + "\">");
						}
						else if (headerHeader)
						{
							table.Append("<text:p text:style-name=\"" + getStyle("ParatiePlus_TableHeaderRowText") + "\">");
						}
						else
						{
							table.Append("<text:p text:style-name=\"" + getStyle("ParatiePlus_TableTextAlignedCenter") + "\">");
						}
						table.Append(cell); 
						table.Append("</text:p>");
						table.Append("</table:table-cell>");
					}
					table.Append("</table:table-row>");
					// Header state moves from the first row to the second, then to body rows.
					// Example: with four rows, rows 0 and 1 are headers and rows 2–3 are body
					// rows.
					if (headerRow)
                    {
                        headerRow = false;

                        headerHeader = true;
                        table.Append("</table:table-header-rows>");
                    }
					else if (headerHeader)
					{
						headerHeader = false;
						table.Append("</table:table-header-rows>");
					}



					currentRow++;
                }

                table.Append("</table:table>\r\n");
            }));

			// A table also ends a run of page breaks, just as text does.
			if (this.pageBreak)
            {
                this.pageBreak = false;
            }

            return table.ToString();
        }

        /// <summary>
        /// Every cell must be a string that already holds a paragraph. Its opening tag and every
        /// "&lt;/text:p&gt;" are stripped, and the inner markup is placed into a new left-aligned
        /// paragraph in its own cell. Unlike CreateTable, this method leaves pageBreak unchanged.
        /// </summary>
        public string CreatePicturePreviewTable(string tableName, ArrayList rows)
        {
            StringBuilder table = new StringBuilder();

			System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
			{
				table.Append("<table:table table:name=\"" + tableName + "\">");
				table.Append("<table:table-column table:number-columns-repeated=\"" + (rows[0] as ArrayList).Count + "\"/>");
				foreach (ArrayList row in rows)
				{
					table.Append("<table:table-row>");
					int column = 0;
					foreach (Object cell in row)
					{
						table.Append("<table:table-cell>");
						table.Append("<text:p text:style-name=\"" + getStyle("ParatiePlus_TableTextAlignedLeft") + "\">");
						String content = cell as String;
						// Example: "<text:p text:style-name=\"x\"><draw:frame/></text:p>" becomes
						// "<draw:frame/>". If no ">" is found after index 0, IndexOf returns -1
						// and nothing is removed.
						content = content.Remove(0, content.IndexOf(">", 1) + 1);
						content = content.Replace("</text:p>", String.Empty);
						table.Append(content);
						table.Append("</text:p>");
						table.Append("</table:table-cell>");
					}
					table.Append("</table:table-row>");
					column++;
				}
				table.Append("</table:table>\r\n");
			}));

			return table.ToString();
        }

        #endregion
    }
}
