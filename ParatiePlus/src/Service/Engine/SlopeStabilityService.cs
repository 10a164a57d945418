/*
 * Runs slope stability analyses for a stage and design assumption on a background worker, stores
 * the results per stage and design assumption, and serves them to the user interface for browsing,
 * filtering, contouring and plotting. RunAnalysis creates the result slots and computes seepage
 * output and resampled water-line points on the calling thread. It then hands them in a tuple to
 * BackgroundWorker_DoWork, which builds the trial critical surfaces and evaluates them one by one
 * or by a golden-section search over radius within each group. Progress and completion go out as
 * messenger events, and the service also listens for model edits and unit changes to switch off
 * polyline searches or drop results. The read side keeps shared selection state (selected stage
 * and design assumption ids plus current, minimum and maximum indices) that GetResults rebuilds on
 * every call, so the navigation methods depend on it having run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.ComponentModel;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using QuaveVia;
using SlopeStabilityModule.Engine;
using log4net;
using System.Collections.Concurrent;
using ParatiePlus.Util;
using System.Threading;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using SeepageAnalysis.Output;
using ParatiePlus.Event;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Service.Engine
{
	/// <summary>
	/// One instance owns one background worker, so only one analysis runs at a time and a
	/// RunAnalysis call made while the worker is busy starts nothing.
	/// </summary>
	public class SlopeStabilityService : ISlopeStabilityService
	{
		#region Private Variables

        /// <summary>
        /// Reused for every run; its DoWork, ProgressChanged and RunWorkerCompleted handlers are
        /// wired once in the constructor.
        /// </summary>
        private AbortableBackgroundWorker backgroundWorker;
        /// <summary>
        /// Replaced by a new engine at the start of each DoWork run.
        /// </summary>
        private SlopeStabilityModule.Engine.SlopeStabilityEngine engine;
        /// <summary>
        /// State of the run in progress (stage, design assumption, seepage output, water-line
        /// points), set by DoWork from its input tuple so CalculateCurrentSlopeStability and the
        /// progress and completion handlers can read it without parameters.
        /// </summary>
        private Stage stage;
		private DesignAssumption designAssumption;
		/// <summary>
		/// Stage and design assumption ids of the result list last opened through GetResults or
		/// GetCurrentFS(Stage, DesignAssumption); the parameterless navigation methods look the
		/// list up through these ids, and -1 means nothing is selected.
		/// </summary>
		private int selectedStageId;
		private int selectedDesignAssumptionId;
        /// <summary>
        /// Indices into the filtered result list: currentFS is the result being shown, minFS and
        /// maxFS the first and last browsable ones. -1 means not worked out yet, and any reset to
        /// -1 makes GetCurrentFS rebuild them.
        /// </summary>
        private int currentFS;
        /// <summary>
        /// Result object picked the last time GetResults ran, compared by reference on the next
        /// call to decide whether the previous currentFS position can be kept.
        /// </summary>
        private SlopeStabilityResults currentSlopeStabilityResults;
        private int minFS;
		private int maxFS;
		private seep.Output seepageResult;
		private List<PointXZ> isocurve0;

        /// <summary>
        /// Stored results keyed first by stage id and then by design assumption id. DoWork assigns
        /// whole lists into it, and LoadResults replaces the whole dictionary.
        /// </summary>
        public Dictionary<int, Dictionary<int, List<SlopeStabilityResults>>> resultsByStageIdAndByDesignAssumption = new Dictionary<int, Dictionary<int, List<SlopeStabilityResults>>>();

		/// <summary>
		/// Lowest factor of safety met during the current run; DoWork resets it to Double.MaxValue
		/// and every progress update carries it.
		/// </summary>
		private double minFos;
		private bool disposed;
		/// <summary>
		/// SingleRun mirrors the RunAnalysis argument. CancelledByUser is set by StopAnalysis and
		/// cleared only when a run starts with singleRun false, so across single runs it keeps its
		/// last value.
		/// </summary>
		private bool SingleRun;
        private bool CancelledByUser;


        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityService));

        #endregion

        #region Constructors & Destructors

        /// <summary>
        /// The worker is configured for progress and cancellation before messenger registration, so
        /// both are in place as soon as the constructor returns.
        /// </summary>
        public SlopeStabilityService()
        {
            backgroundWorker = new AbortableBackgroundWorker();
            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.ProgressChanged += BackGroundWorker_ProgressChanged;

            backgroundWorker.WorkerSupportsCancellation = true;

            backgroundWorker.DoWork += BackgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;

            EventsRegistration();
        }

        /// <summary>
        /// Finalizer path; Dispose(false) only marks the instance as disposed and releases nothing.
        /// </summary>
        ~SlopeStabilityService()
		{           
            Dispose(false);
        }

      /// <summary>
      /// Reads the whole result dictionary from VspResultsFileName inside folder temp (joined with
      /// a backslash) and replaces the current dictionary with it; selection ids and browsing
      /// indices are left as they were. The file must exist, since FileMode.Open does not create
      /// one.
      /// </summary>
      public void LoadResults(string temp, string VspResultsFileName)
		{

			FileStream fileStream = new FileStream (temp+"\\"+VspResultsFileName, FileMode.Open);
            using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas())) {
				DataContractSerializer serializer = new DataContractSerializer (typeof(Dictionary<int, Dictionary<int, List<SlopeStabilityResults>>>));
				this.resultsByStageIdAndByDesignAssumption = (Dictionary<int, Dictionary<int, List<SlopeStabilityResults>>>)serializer.ReadObject (reader, true);
				// The stream is closed inside the using block, before the reader wrapped around it
				// is disposed at the end of the block.
				fileStream.Close();
				fileStream = null;
			}
		}

		/// <summary>
		/// Writes the whole result dictionary to temp/VspResultsFileName with the given writer
		/// settings. A failure is logged and rethrown, and the finally block closes the writer
		/// whether or not serialization succeeded.
		/// </summary>
		public void SaveResults(XmlWriterSettings settings, String temp, String VspResultsFileName)
		{

			XmlWriter outWriter = null;
			try 
			{
				// The serializer type must match the one LoadResults uses, otherwise files written
				// here cannot be read back.
				DataContractSerializer serializer = new DataContractSerializer (typeof(Dictionary<int, Dictionary<int, List<SlopeStabilityResults>>>));
				outWriter = XmlWriter.Create (Path.Combine(temp, VspResultsFileName), settings);
				serializer.WriteObject (outWriter, resultsByStageIdAndByDesignAssumption);
				return;
			}
			catch (Exception e) 
			{
				logger.Error ("SaveProject Exception. ", e);
				throw;
			}
			finally 
			{
				if (outWriter != null) {
					outWriter.Close ();
				}
			}
		}

        /// <summary>
        /// Only records that disposal happened; repeated calls have no further effect.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
        }

        #endregion

        #region EventHandlers
        /// <summary>
        /// The weak-reference messenger holds this instance weakly, so the subscriptions last only
        /// while something else keeps the service alive. The analysis-event registration uses the
        /// recipient overload, so the handler is reached through the parameter r instead of a
        /// captured this.
        /// </summary>
        private void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<Event<DesignSection>>(this, DesignSectionEventHandler);
            WeakReferenceMessenger.Default.Register<Event<TopLinePart>>(this, TopLinePartHandler);
            WeakReferenceMessenger.Default.Register<SlopeStabilityService, SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>>(this, (r, e) => r.SlopeStabilityHandler(e));
            WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, UserEventHandler);
        }

        /// <summary>
        /// On MODIFY of a design section, every stage of it whose slope analysis uses the POLYLINE
        /// critical-surface method is switched off; stages without slope properties or using
        /// another method are left alone, and other event types are ignored.
        /// </summary>
        private void DesignSectionEventHandler(Object recipient, Event<DesignSection> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                DesignSection ds = e.Target;
                if (ds != null)
                {
                    foreach (Stage s in ds.StageList)
                    {
                        if (s.SlopeStabilityAnalysisProperty != null)
                        {
                            if (s.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.POLYLINE)
                            {
                                s.SlopeStabilityAnalysisProperty.Active = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same deactivation as DesignSectionEventHandler, but only for the application's current
        /// stage and only when a top-line part is modified. The current stage is read before the
        /// event type is checked.
        /// </summary>
        private void TopLinePartHandler(Object recipient, Event<TopLinePart> e)
        {
			Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
			if (e.Type == EventType.MODIFY)
            {
				logger.Debug ("EVENT RCV - TopLinePart - MODIFY");


				if (currentStage.SlopeStabilityAnalysisProperty != null) {
					if (
						currentStage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod ==
						CriticalSurfaceMethodTypeEnum.POLYLINE) {
						currentStage.SlopeStabilityAnalysisProperty.Active = false;
					}
				}
            }
        }
        /// <summary>
        /// Handles this service's own analysis events. FINISH is only logged, while
        /// FINISH_WITH_ERRORS removes stored results through ClearResult, passing the analysed
        /// stage's parent id as the key.
        /// </summary>
        private void SlopeStabilityHandler(SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO> e)
		{
			Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
			switch (e.Type)
			{
				case SlopeStabilityAnalysisEventType.FINISH:
					logger.Debug ("EVENT RCV - SlopeStability - FINISH");
					break;
				case SlopeStabilityAnalysisEventType.FINISH_WITH_ERRORS:
					logger.Debug ("EVENT RCV - SlopeStability - FINISH_WITH_ERRORS");
					// The type test skips the clear when the event carries no message object.
					if (e.Target is SlopeStabilityAnalysisMessageTO)
					{
						this.ClearResult((e.Target as SlopeStabilityAnalysisMessageTO).AnalyzedStage.Parent.Id);
					}
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// A unit-of-measure change invalidates results on all stages of all design sections, with
		/// notification since the default argument is used.
		/// </summary>
		private void UserEventHandler(Object recipient, Event<UserRequestTO> e)
		{
			UserRequestTO target = e.Target;
			if (e.Type == EventType.MODIFY && target != null && target.UserRequestType == UserRequestTypeEnum.UOM_CHANGE)
			{
				this.InvalidateResultOnAllDesignSection ();
			}
		}

        #endregion

        #region Interface Implementation -ISlopeStabilityService

        /// <summary>
        /// Sums the struts, slabs, rakers, springs, annular rings and fixed supports that each
        /// element service reports for the stage; e.g. two struts and one slab give 3. Tiebacks are
        /// not part of the count.
        /// </summary>
        public int NotConsideredElementsNumber(Stage stage)
        {
            List<Strut> struts = ServiceLocator.StrutService.GetAllStrutsByStage(stage);
            List<Slab> slabs = ServiceLocator.SlabService.GetAllSlabsByStage(stage);
            List<Raker> rakers = ServiceLocator.RakerService.GetAllRakersByStage(stage);
            List<Spring> springs = ServiceLocator.SpringService.GetAllSpringsByStage(stage);
            List<AnnularRing> annularings = ServiceLocator.AnnularRingService.GetAllAnnularRingsByStage(stage);
            List<FixedSupport> fixedsupports = ServiceLocator.FixedSupportService.GetAllFixedSupportsByStage(stage);
            return (struts.Count + slabs.Count + rakers.Count + springs.Count + annularings.Count + fixedsupports.Count);
        }

        /// <summary>
        /// Returns an empty string when the stage can be analysed, otherwise a numbered list of
        /// localized reasons separated by newlines; e.g. an axisymmetric section with tabular water
        /// gives "1 &lt;axisymmetric message&gt;\n2 &lt;water message&gt;\n". Axisymmetric sections
        /// and tabular water are always rejected. Without filtration analysis, a linear water line
        /// must be flat across the parts checked for the active walls; with filtration analysis, a
        /// seepage output must exist for the stage.
        /// </summary>
        public string CheckIfSlopeStabilityIsAdmittable(Project project, Stage stage, DesignAssumption designAssumption)
        {
            string Error = "";
            int errorCounter = 0;

            if (stage.Parent.Axisymm)
            {
                errorCounter++;
                Error += errorCounter.ToString() + " " + ParatiePlusLocalization.SystemErrorsRes.SlopeStabilityError_AxisymmNotAllowed + "\n";
            }

            if (stage.Water.WaterType == WaterTypeEnum.TABULAR)
            {
                errorCounter++;
                Error += errorCounter.ToString() + " " + ParatiePlusLocalization.SystemErrorsRes.SlopeStabilityError_InappropriateWT_diff + "\n";
            }


            // Flatness is checked only for LINEAR water when filtration is not used, and which
            // parts must match depends on which walls exist and are enabled.
            if (!stage.Water.UseFiltrationAnalysis)
            {
                if (stage.Water.WaterType == WaterTypeEnum.LINEAR)
                {
                    if ((stage.Parent.WallLeft != null) && stage.Parent.WallLeft.IsEnabled && (stage.Parent.WallRight != null) && stage.Parent.WallRight.IsEnabled)
                    {
                        // Two active walls: with a shared middle elevation the line is expected to
                        // have three parts, otherwise four, and in both layouts every pair of
                        // parts must have the same elevation. Other part counts are not checked.
                        if (stage.Water.SameMiddleWaterLineElevation && stage.Water.WaterLineParts.Count == 3)
                        {
                            // Le tre parti della Water Line devono avere la medesima Elevazione
                            if (stage.Water.WaterLineParts[0].Elevation.Value.Value != stage.Water.WaterLineParts[1].Elevation.Value.Value ||
                                stage.Water.WaterLineParts[1].Elevation.Value.Value != stage.Water.WaterLineParts[2].Elevation.Value.Value ||
                                stage.Water.WaterLineParts[0].Elevation.Value.Value != stage.Water.WaterLineParts[2].Elevation.Value.Value)
                            {
                                errorCounter++;
                                Error += errorCounter.ToString() + " " + ParatiePlusLocalization.SystemErrorsRes.SlopeStabilityError_InappropriateWT_diff + "\n";
                            }
                        }
                        else if (!stage.Water.SameMiddleWaterLineElevation && stage.Water.WaterLineParts.Count == 4)
                        {
                            // Solo le terze parti della Water Line devono avere la medesima Elevazione
                            // Oltre al controllo sulla 3° parte aggiungo anche quello sulla 2° parte che può assumere solo media o destra orizzontale
                            if (stage.Water.WaterLineParts[0].Elevation.Value.Value != stage.Water.WaterLineParts[1].Elevation.Value.Value ||
                                stage.Water.WaterLineParts[1].Elevation.Value.Value != stage.Water.WaterLineParts[2].Elevation.Value.Value ||
                                stage.Water.WaterLineParts[2].Elevation.Value.Value != stage.Water.WaterLineParts[3].Elevation.Value.Value ||
                                stage.Water.WaterLineParts[0].Elevation.Value.Value != stage.Water.WaterLineParts[2].Elevation.Value.Value ||
                                stage.Water.WaterLineParts[0].Elevation.Value.Value != stage.Water.WaterLineParts[3].Elevation.Value.Value ||
                                stage.Water.WaterLineParts[1].Elevation.Value.Value != stage.Water.WaterLineParts[3].Elevation.Value.Value)
                            {
                                errorCounter++;
                                Error += errorCounter.ToString() + " " + ParatiePlusLocalization.SystemErrorsRes.SlopeStabilityError_InappropriateWT_diff + "\n";
                            }
                        }
                    }
                    else if ((stage.Parent.WallLeft != null) && stage.Parent.WallLeft.IsEnabled)
                    {
                        // La seconda parte della Water Line deve avere la medesima Elevazione della prima parte
                        if (stage.Water.WaterLineParts[0].Elevation.Value.Value != stage.Water.WaterLineParts[1].Elevation.Value.Value)
                        {
                            errorCounter++;
                            Error += errorCounter.ToString() + " " + ParatiePlusLocalization.SystemErrorsRes.SlopeStabilityError_InappropriateWT_diff + "\n";
                        }
                    }
                    else if ((stage.Parent.WallRight != null) && stage.Parent.WallRight.IsEnabled)
                    {
                        // La prima parte della Water Line deve avere la medesima Elevazione della seconda parte
                        if (stage.Water.WaterLineParts[0].Elevation.Value.Value != stage.Water.WaterLineParts[1].Elevation.Value.Value)
                        {
                            errorCounter++;
                            Error += errorCounter.ToString() + " " + ParatiePlusLocalization.SystemErrorsRes.SlopeStabilityError_InappropriateWT_diff + "\n";
                        }
                    }
                }
            }
            else
            {
                // With filtration analysis, a null seepage output for the stage is the only reason
                // this branch reports.
                if (ServiceLocator.FiltrationService.GetSeepOutput(stage) == null)
                {
                    errorCounter++;
                    Error += errorCounter.ToString() + " " + ParatiePlusLocalization.SystemErrorsRes.SlopeStabilityError_SeepageUnsuccessfull + "\n";
                }
            }

            if (errorCounter > 0)
            {
                return Error;
            }
            return "";
        }

        /// <summary>
        /// Empties the dictionary, swaps in a new instance and resets the browsing indices; the
        /// selected stage and design assumption ids are kept.
        /// </summary>
        public void ClearAllResult()
        {
            resultsByStageIdAndByDesignAssumption.Clear();
            resultsByStageIdAndByDesignAssumption = new Dictionary<int, Dictionary<int, List<SlopeStabilityResults>>>();
            currentFS = minFS = maxFS = -1;
        }

        /// <summary>
        /// Removes the outer entry whose key equals designSectionID and resets the browsing
        /// indices. A key that is not present leaves the dictionary unchanged, but the indices are
        /// still reset.
        /// </summary>
        public void ClearResult(int designSectionID)
        {
            if (resultsByStageIdAndByDesignAssumption != null)
            {
                resultsByStageIdAndByDesignAssumption.Remove(designSectionID);
                currentFS = minFS = maxFS = -1;
            }
        }

        /// <summary>
        /// Starts one analysis when the stage has slope properties. The nested result slots are
        /// created first, so DoWork can later assign its list by indexer. They are created even
        /// when the worker is busy, in which case no run starts and nothing is reported. Seepage
        /// output and water-line points are computed on the calling thread before the START event
        /// is sent.
        /// </summary>
        public void RunAnalysis(Project project, Stage stage, DesignAssumption designAssumption, bool? singleRun = true)
        {
            SingleRun = singleRun.Value;
            if (!SingleRun)
            {
                CancelledByUser = false;
            }
            Dictionary<int, Dictionary<int, List<SlopeStabilityResults>>> results = resultsByStageIdAndByDesignAssumption;


            if (stage.SlopeStabilityAnalysisProperty != null)
            {
                new SlopeStabilityEngine();
                // Outer key is the stage id and inner key the design assumption id, matching the
                // lookup in GetResults.
                if (!results.ContainsKey(stage.Id))
                {
                    results.Add(stage.Id, new Dictionary<int, List<SlopeStabilityResults>>());
                }
                if (!results[stage.Id].ContainsKey(designAssumption.Id))
                {
                    results[stage.Id].Add(designAssumption.Id, new List<SlopeStabilityResults>());
                }

                if (!backgroundWorker.IsBusy)
                {
                    seep.Output seepageResult = GetSeepageResult(stage);
                    List<PointXZ> isocurve0 = new List<PointXZ>();                    
                    isocurve0 = getIsocurve0(stage);
                    Tuple<Project, Stage, DesignAssumption, seep.Output, List<PointXZ>> inputsForAnalysis =
                        Tuple.Create(project, stage, designAssumption, seepageResult, isocurve0);
                    SlopeStabilityAnalysisMessageTO resultTO = new SlopeStabilityAnalysisMessageTO(SlopeStabilityMessageTypeEnum.START);
					resultTO.AnalyzedStage = stage; 
					resultTO.AnalyzedDesignAssumption = designAssumption;

					logger.Debug("EVENT SND - Slope Stability Analysis started - START");
                    WeakReferenceMessenger.Default.Send(new SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>(SlopeStabilityAnalysisEventType.START, resultTO));
                    Thread.Sleep(100);
                    // The tuple order (project, stage, design assumption, seepage output,
                    // water-line points) must match the Item1 to Item5 reads in
                    // BackgroundWorker_DoWork.
                    backgroundWorker.RunWorkerAsync(inputsForAnalysis);

                }
            }
        }

		/// <summary>
		/// Per ogni punto presente nella water line da Filtration controllo se ci sono superfici critiche del gruppo associato.
		/// Se ci sono ne prendo la prima e ne faccio la media dei centri e ne faccio la media dei raggi. Creo un nuovo punto con
		/// il centro e lo shift del raggio sottraendo del centro e aggiunsto la media dei raggi.
		/// Se non ci sono gruppi di superfici critiche associati ad un particolare punto della Water Line di Filtration lo aggiungo direttamente.
		/// </summary>
		/// <param name="isocurve"></param>
		/// <returns></returns>
		public static List<PointXZ> CreateNewWaterPointsListFromSeepageIsocurve(List<PointXZ> isocurve, Stage stage)
		{
			// Resamples the water-line polyline at a fixed X step while keeping vertices that lie
			// at or above the ground line, then restores vertical steps. An empty input is
			// returned as the same list instance.
			if (isocurve.Count == 0) { return isocurve; }
			List<PointXZ> pointWl = new List<PointXZ>();

			// The step is the section width divided by 200, independent of the polyline's own
			// extent; e.g. XMin 0 and XMax 100 give dist 0.5.
			int csSample = 200;
			double dist = (((stage.Parent.XMax).Value.Value - (stage.Parent.XMin).Value.Value
				   ) / Convert.ToDouble(csSample));
			double sampleEndX = (isocurve[isocurve.Count - 1].X).Value.Value;
			// The first vertex is always kept, and sampling walks from its X up to the last
			// vertex's X, which ends the range.
			pointWl.Add(isocurve[0]);

			double sample = (isocurve[0].X).Value.Value;
			int ii;
			int jj = 1;
			do
			{
				sample += dist;
				// Past the end, the sample is clamped once to the last X so the final vertex is
				// reached; if the search index has already run off the list, the loop stops.
				if (sample > sampleEndX)
				{
					if (jj >= isocurve.Count) { break; }
					sample = sampleEndX;
				}
				// ii starts at the segment where the previous sample stopped (jj), so each sample
				// searches forward from there.
				ii = jj;
				while (true)
				{
					// The sample lies inside segment ii-1 to ii, so Z is interpolated linearly;
					// e.g. vertices (0,10) and (1,12) with sample 0.5 give Z = 10 + 2*0.5/1 = 11.
					if (sample < (isocurve[ii].X).Value.Value)
					{
						jj = ii;
						double newZ = (isocurve[ii - 1].Z).Value.Value + (((isocurve[ii].Z).Value.Value - (isocurve[ii - 1].Z).Value.Value) * (sample - (isocurve[ii - 1].X).Value.Value) / ((isocurve[ii].X).Value.Value - (isocurve[ii - 1].X).Value.Value));
						pointWl.Add(new PointXZ(sample, newZ));
						break;
					}
					else if (sample == (isocurve[ii].X).Value.Value)
					{
						// An exact hit on a vertex keeps that vertex's Z and starts the next
						// search after it.
						jj = ii + 1;
						pointWl.Add(new PointXZ(sample, (isocurve[ii].Z).Value.Value));
						break;
					}							
					// Vertex ii lies before the sample. It is kept only when the top line at its X
					// is below it or within 0.01 of it, and sampling then restarts one step after
					// it, clamped to the end.
					double cs_Z_at_WL_X = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.GetZOnTopLineByX(stage.TopLine, (isocurve[ii].X).Value.Value);
                    if (cs_Z_at_WL_X < (isocurve[ii].Z).Value.Value || (Math.Abs(cs_Z_at_WL_X - (isocurve[ii].Z).Value.Value) < 0.01))
					{
						pointWl.Add(isocurve[ii]);
						sample = (isocurve[ii].X).Value.Value + dist;
						if (sample > sampleEndX) { sample = sampleEndX; }
					}
					ii++;
					// Running off the end leaves jj unchanged, so the outer loop retries from the
					// same segment with the next sample.
					if (ii >= isocurve.Count)
					{
						break;
					}
				}
			}
			while (sample <= sampleEndX);
			
			// Alla fine potrei avere delle componenti con X(i) uguale a X(i+1) e questo non va bene perchè creano problema 
			// al calcolo della water line alla ascissa solo se in quel intervallo c'è anche il muro.
			for (int i = 0; i < isocurve.Count - 1; i++)
			{
				// Two consecutive vertices with equal X form a vertical step that sampling cannot
				// reproduce, so the pair is written back. If a kept point lies within tolerance of
				// that X, it is replaced by the lower-index vertex and the other is inserted after
				// it. Otherwise both go, in isocurve order, before the first kept point with a
				// larger X. If neither is found, the pair is not added.
				if (isocurve[i].X == isocurve[i + 1].X)
				{
					for (int j = 0; j < pointWl.Count; j++)
					{
						if (Math.Abs((isocurve[i]).X - (pointWl[j]).X) < QuaveVia.PelderoConstants.Tolerance)
						{
							pointWl[j] = isocurve[i];
							pointWl.Insert(j + 1, isocurve[i + 1]);
							break;
						}
						else if (isocurve[i].X < pointWl[j].X)
						{
							pointWl.Insert(j, isocurve[i + 1]);
							pointWl.Insert(j, isocurve[i]);
							break;
						}
					}
				}
			}

			return pointWl;
		}


        /// <summary>
        /// Only requests cancellation. DoWork sees it through CancellationPending at its
        /// checkpoints and stops there, while CancelledByUser records that the stop came from the
        /// user.
        /// </summary>
        public void StopAnalysis()
        {
            if (backgroundWorker.IsBusy == true)
            {
                CancelledByUser = true;
                backgroundWorker.CancelAsync();
            }           
        }

        /// <summary>
        /// Builds default slope settings from the design section extents; boxSide and boxHeight are
        /// a quarter of its width and height. E.g. X from 0 to 40 and Z from -20 to 0 give boxSide
        /// 10 and boxHeight 5. Points A to D are then (30,0), (10,0), (10,-5) and (30,-5), the left
        /// interval runs 0 to 10, the right 30 to 40, X is 20 and Z is -0.5.
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO CreateDefaultSlopeStabilityAnalysisProperty(Stage stage)
        {
            DesignSection dS = stage.Parent;
            //This is the side length of the internal bouding box for the points search algorithm

            double boxSide = Math.Abs((dS.XMax.Value.Value - dS.XMin.Value.Value)/ 4);
            double boxHeight = Math.Abs((dS.ZMax.Value.Value - dS.ZMin.Value.Value) / 4);

            SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO = new SlopeStabilityAnalysisPropertyTO();
            slopeStabilityAnalysisPropertyTO.Active = true;
            bool seismicCalculations = false;
            // Only the last stage of the section takes the seismic acceleration; earlier stages
            // get 0 even when seismic loads apply.
            if (stage == stage.Parent.StageList[stage.Parent.StageList.Count - 1])
            {
                seismicCalculations = true;
            }
            //Default value from parent uom: user can modify them in Foundation Element panel specifying it in stage uom
            
            if ((stage.Parent.SeismicOptions is not null && stage.Parent.SeismicOptions.ApplySeismicLoads(stage) && stage.Parent.SeismicOptions.BaseAccelerationCoefficient is not null && stage.Parent.SeismicOptions.BaseAccelerationCoefficient.Value.HasValue) && seismicCalculations)
            {
                slopeStabilityAnalysisPropertyTO.BaseAccelerationCoefficient = stage.Parent.SeismicOptions.BaseAccelerationCoefficient;
            }
            else
            {
                slopeStabilityAnalysisPropertyTO.BaseAccelerationCoefficient = new PhysicalPure(0);
            }

            slopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(1);
            slopeStabilityAnalysisPropertyTO.Constant = new PhysicalPure(1);
            slopeStabilityAnalysisPropertyTO.CriticalSurfaceMethod = CriticalSurfaceMethodTypeEnum.CENTER_RADIUS;
            slopeStabilityAnalysisPropertyTO.DeltaSlice = new PhysicalLength(1);
            slopeStabilityAnalysisPropertyTO.MaxIterationsNumber = new PhysicalPure(100);
            slopeStabilityAnalysisPropertyTO.CheckSliceBaseVSActivePassiveWedge = false;
            slopeStabilityAnalysisPropertyTO.EndIntervalNumber = new PhysicalPure(3);
            // Excess pore pressure and IsSeismic follow the seismic options for any stage, unlike
            // the acceleration, which also requires the last stage.
            if ((stage.Parent.SeismicOptions is not null && stage.Parent.SeismicOptions.ApplySeismicLoads(stage) && stage.Parent.SeismicOptions.ExcessPorePressureParameter is not null && stage.Parent.SeismicOptions.ExcessPorePressureParameter.Value.HasValue))
            {
                slopeStabilityAnalysisPropertyTO.ExcessPorePressureParameter = stage.Parent.SeismicOptions.ExcessPorePressureParameter;
            }
            else
            {
                slopeStabilityAnalysisPropertyTO.ExcessPorePressureParameter = new PhysicalPure(0);
            }
            slopeStabilityAnalysisPropertyTO.GridDensity = new PhysicalPure(5);
            slopeStabilityAnalysisPropertyTO.IntervalRadiusNumber = new PhysicalPure(5);
            if (stage.Parent.SeismicOptions is not null && stage.Parent.SeismicOptions.ApplySeismicLoads(stage))
                {
                slopeStabilityAnalysisPropertyTO.IsSeismic = true;
            }
            else
            {
                slopeStabilityAnalysisPropertyTO.IsSeismic = false;
            }
            slopeStabilityAnalysisPropertyTO.Kv = new PhysicalPure(0);
            slopeStabilityAnalysisPropertyTO.MaxNumberOfPolylineSurfaces = new PhysicalPure(20);
            slopeStabilityAnalysisPropertyTO.MaxR = new PhysicalLength(50);
            slopeStabilityAnalysisPropertyTO.MaxRadius = new PhysicalLength(50);
            slopeStabilityAnalysisPropertyTO.MaxRadiusGrid = new PhysicalLength(50);
            slopeStabilityAnalysisPropertyTO.MinR = new PhysicalLength(1);
            slopeStabilityAnalysisPropertyTO.Mu = new PhysicalPure(0.1);
            slopeStabilityAnalysisPropertyTO.Nu = new PhysicalPure(0.1);
            slopeStabilityAnalysisPropertyTO.PointA = new PointXZ(dS.XMin.Value.Value + 3* boxSide, dS.ZMax.Value.Value);
            slopeStabilityAnalysisPropertyTO.PointB = new PointXZ(dS.XMin.Value.Value + boxSide, dS.ZMax.Value.Value);
            slopeStabilityAnalysisPropertyTO.PointC = new PointXZ(dS.XMin.Value.Value + boxSide, dS.ZMax.Value.Value - boxHeight);
            slopeStabilityAnalysisPropertyTO.PointD = new PointXZ(dS.XMin.Value.Value + 3* boxSide, dS.ZMax.Value.Value - boxHeight);
            slopeStabilityAnalysisPropertyTO.PolylinePointGrids = new List<PointGrid>();
            slopeStabilityAnalysisPropertyTO.RadiusNumber = new PhysicalPure(5);
            slopeStabilityAnalysisPropertyTO.RadiusNumberGrid = new PhysicalPure(5);
            slopeStabilityAnalysisPropertyTO.ShapeFunctionType = ShapeFunctionsTypeEnum.CONSTANT;
            slopeStabilityAnalysisPropertyTO.SlopeStabilityMethod = SlopeStabilityMethodTypeEnum.BISHOP;
            slopeStabilityAnalysisPropertyTO.WallContributions = SlopeStabilityWallContributionTypeEnum.GEOMETRIC_CONSTRAINT;
            slopeStabilityAnalysisPropertyTO.StartIntervalNumber = new PhysicalPure(3);
            slopeStabilityAnalysisPropertyTO.X = new PhysicalLength((dS.XMax.Value.Value - dS.XMin.Value.Value) / 2);
            slopeStabilityAnalysisPropertyTO.XEndIntervalLeft = new PhysicalLength(dS.XMin.Value.Value + boxSide);
            slopeStabilityAnalysisPropertyTO.XEndIntervalRight = new PhysicalLength(dS.XMax.Value.Value);
            slopeStabilityAnalysisPropertyTO.XStartIntervalLeft = new PhysicalLength(dS.XMin.Value.Value);
            slopeStabilityAnalysisPropertyTO.XStartIntervalRight = new PhysicalLength(dS.XMax.Value.Value - boxSide);
            slopeStabilityAnalysisPropertyTO.Z = new PhysicalLength(dS.ZMax.Value.Value - boxHeight / 10);
            slopeStabilityAnalysisPropertyTO.ZminForMaxRadiusGrid = new PhysicalLength(dS.ZMin.Value.Value);
            slopeStabilityAnalysisPropertyTO.DminForMinRadiusGrid = new PhysicalLength(1);

            return slopeStabilityAnalysisPropertyTO;
        }

        /// <summary>
        /// Checks every point and returns the distance of the last one found closer than 0.1 to
        /// point, or 1e8 when there is none; distances of 0.1 or more never replace the start
        /// value.
        /// </summary>
        public static double CalculateMinDistance(List<PointXZ> list, PointXZ point)
        {

            double minD = 1e8;
            double tol = 0.1;
            foreach (PointXZ p in list)
            {
                double d = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.Dist2Punti(p,point);
                if (d < tol)
                {
                    minD = d;
                }
            }

            return minD;
        }

        /// <summary>
        /// Null means the filtration service has no seepage output for the stage, which
        /// CheckIfSlopeStabilityIsAdmittable reports as an error.
        /// </summary>
        public static seep.Output GetSeepageResult(Stage stage)
        {
            return ServiceLocator.FiltrationService.GetSeepOutput(stage);
        }

        /// <summary>
        /// Picks the engine generator of trial surfaces by the stage's critical-surface method.
        /// POLYLINE with golden search enabled shows an error box and returns an empty list. A
        /// method not listed also yields an empty list, which DoWork then processes as zero
        /// surfaces.
        /// </summary>
        public List<CriticalSurface> CreateCriticalSurfacesList(Stage stage)
        {
            SlopeStabilityAnalysisProperty slopeStabilityAnalysisProperty = stage.SlopeStabilityAnalysisProperty;

            List<CriticalSurface> criticalSurfaces = new List<CriticalSurface>();

            switch (slopeStabilityAnalysisProperty.CriticalSurfaceMethod)
            {
                case CriticalSurfaceMethodTypeEnum.CENTER_RADIUS:
                    criticalSurfaces = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromCircle(slopeStabilityAnalysisProperty, stage);
                    break;
                case CriticalSurfaceMethodTypeEnum.INTERVALS:
                    criticalSurfaces = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromInterval(slopeStabilityAnalysisProperty, stage);
                    break;
                case CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID:
                    criticalSurfaces = SlopeStabilityEngine.CreateCircularCriticalSurfaceListFromGridOfCenters(slopeStabilityAnalysisProperty, stage);
                    break;
                case CriticalSurfaceMethodTypeEnum.POLYLINE:
                    if(slopeStabilityAnalysisProperty.GoldenSearch == true)
                    {
                        string errorCaption = ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Message_ErrorCaption;
                        System.Windows.MessageBox.Show(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.GoldenSearch_NotAllowed, errorCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        criticalSurfaces = SlopeStabilityEngine.CreateGenericCriticalSurfaceListFromPolyline(stage);
                    }
                    break;
            }
            return criticalSurfaces;
        }



		/// <summary>
		/// Evaluates one trial surface with MorgensternPriceAnalysis, using the run's seepage
		/// output, water-line points and design assumption, or the application's current design
		/// assumption when no run has set one. An exception is swallowed unless its message equals
		/// the localized ExcCannotBeDistant text. A swallowed exception yields a NOT_AVAILABLE
		/// result with FS 999 and the stage's method type, so one failing surface does not stop the
		/// run.
		/// </summary>
		private SlopeStabilityResults CalculateCurrentSlopeStability(Stage stage, CriticalSurface curCircle)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
			string filePath = ServiceLocator.ApplicationService.PathFileProject;
            SlopeStabilityResults slopeStabilityResult = new SlopeStabilityResults();
			DesignAssumption da = this.designAssumption;
			if (da == null)
			{
				da = ServiceLocator.ApplicationService.CurrentDesignAssumption;
			}
			int versionMajorVSP = ServiceLocator.ApplicationService.MajorVersionNumber;
            try
            {
				//Funzione di supporto
				QuaveVia.PeldeRo_Utility.PeldeRo_Utility.EnableForVersionAtLeast = ServiceLocator.ApplicationService.EnableForVersion;
				return PeldeRo_Formulas.MorgensternPriceAnalysis(versionMajorVSP, project, filePath, stage, curCircle, this.seepageResult, this.isocurve0, da);
            }
            catch (Exception ex)
            {
                // Rethrowing this one case lets it reach the catch blocks in DoWork, which show
                // its message and end the surface loop.
                if (ex.Message == ParatiePlusLocalization.DralelixPilesRes.ExcCannotBeDistant)
                {
                    throw ex;
                }

            }
            slopeStabilityResult.MethodType = stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod;
            slopeStabilityResult.Classification = SlopeStabilityCriticalSurfaceClassification.NOT_AVAILABLE;
            slopeStabilityResult.FS = new PhysicalPure(999);
            return slopeStabilityResult;
        }

        #endregion
        #region BackgroundWorkerMethods
        /// <summary>
        /// Runs on the worker thread. It unpacks the tuple into the run fields, checks the Zcut
        /// setting and builds the trial surfaces. It evaluates them either by golden search per
        /// group or one by one, then sorts the collected results, flags the first VALID one as
        /// user-selected and stores the list under the stage and design assumption ids. e.Result is
        /// set only when the run was cancelled.
        /// </summary>
        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
			// The argument is read with as, so anything other than the tuple RunAnalysis builds
			// leaves it null.
			Tuple < Project, Stage, DesignAssumption, seep.Output, List<PointXZ>> inputForAnalysis = e.Argument as Tuple< Project, Stage, DesignAssumption, seep.Output, List<PointXZ>>;

			engine = new SlopeStabilityEngine();
			this.stage = inputForAnalysis.Item2;
			this.designAssumption = inputForAnalysis.Item3;
			this.seepageResult = inputForAnalysis.Item4;
			this.isocurve0 = inputForAnalysis.Item5;

			List<TieBack> tieBackList = ServiceLocator.TieBackService.GetAllTiebacksByStage(this.stage);
			List<CriticalSurface> criterticalSurfaceList;
			int length;

			List<SlopeStabilityResults> listToShow;
			int progressPercentageRounded = 0;

			// An active Zcut without a value stops the run before any surface is built. The slot
			// keeps its previous list, and because no exception escapes, the completion handler
			// still reports FINISH.
			if ((this.stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[this.stage].Zcut != null) && this.stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[this.stage].Zcut.Active)
			{
				double? zCut = this.stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData[this.stage].Zcut.Quota.Value;
				
                if (!zCut.HasValue)
                {
                    string errorCaption = ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Message_ErrorCaption;
                    System.Windows.MessageBox.Show(ParatiePlusLocalization.SlopeStabilityAnalysisPropertyRes.Zcut_ValueUndefined, errorCaption, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
			}

			criterticalSurfaceList = CreateCriticalSurfacesList(this.stage);
			length = criterticalSurfaceList.Count;

			// Each surface is written to the console with whichever centre, radius, start point,
			// end point and polyline vertices it has, followed by its group number.
			for (int i = 0; i < length; ++i)
			{
				string result = " surface " + i.ToString();
				if (criterticalSurfaceList[i].X != null) { result += " X=" + criterticalSurfaceList[i].X.Value.Value.ToString(); }
				if (criterticalSurfaceList[i].Z != null) { result += " Z=" + criterticalSurfaceList[i].Z.Value.Value.ToString(); }
				if (criterticalSurfaceList[i].Radius != null) { result += " R=" + criterticalSurfaceList[i].Radius.Value.Value.ToString(); }
				if (criterticalSurfaceList[i].StartPoint != null) { result += " StartPoint(X,Z)=(" + criterticalSurfaceList[i].StartPoint.X.Value.Value.ToString() + "," + criterticalSurfaceList[i].StartPoint.Z.Value.Value.ToString() + ")"; }
				if (criterticalSurfaceList[i].EndPoint != null) { result += " EndPoint(X,Z)=(" + criterticalSurfaceList[i].EndPoint.X.Value.Value.ToString() + "," + criterticalSurfaceList[i].EndPoint.Z.Value.Value.ToString() + ")"; }
				if (criterticalSurfaceList[i].GenericCriticalSurface.Count > 0)
				{
					result += "\n";
					for (int s = 0; s < criterticalSurfaceList[i].GenericCriticalSurface.Count; s++)
					{
						result += " x=" + criterticalSurfaceList[i].GenericCriticalSurface[s].X.Value.Value.ToString() + " z=" + criterticalSurfaceList[i].GenericCriticalSurface[s].Z.Value.Value.ToString() + "\n";
					}
				}
				result += " group=" + criterticalSurfaceList[i].GroupNumber.ToString();
				Console.WriteLine(result);
			}

			
			listToShow = new List<SlopeStabilityResults>();
			// Browsing indices are reset, so the next GetCurrentFS call rebuilds them from the new
			// list.
			this.maxFS = this.minFS = this.currentFS = -1;

			bool someTaskCancelled = false;
			// Starting at Double.MaxValue, this is also the value progress events carry until some
			// FS is found.
			this.minFos = Double.MaxValue;

			// The System use golden search for the group where the critical surface with minimum safety factor is
			// on the other point simply process each critical surface starting from the first of the list

			if (this.stage.SlopeStabilityAnalysisProperty.GoldenSearch && length > 0)
			{
				// The group loop walks the list in order and takes the last surface's group number
				// as the highest group to visit; first is the index where the current group
				// starts.
				int numGroups = criterticalSurfaceList[length - 1].GroupNumber;
				int i, j, h_i, h_j;

				// ciclo for sui gruppi
				int first = 0;


				try
				{
					for (int group = 0; group <= numGroups; ++group)
					{
						// first_temp ends on the last index of this group. h_i and h_j become the
						// indices of the smallest and largest radius in it, both starting at the
						// group's first surface.
						int first_temp = first;
						h_i = h_j = first;

						double min_R = criterticalSurfaceList[first].Radius.Value.Value;
						double max_R = criterticalSurfaceList[first].Radius.Value.Value; // Valore molto basso per fare in modo che la prima superficie funga da inizializzazione

						// Si ricava la massima e la minima superficie appartenente al gruppo.
						for (j = first + 1; j < length; ++j)
						{
							if (criterticalSurfaceList[j].GroupNumber != group) break;
							first_temp = j;
							if (criterticalSurfaceList[j].Radius.Value < min_R)
							{
								min_R = criterticalSurfaceList[j].Radius.Value.Value;
								h_i = j;
							}
							else if (criterticalSurfaceList[j].Radius.Value > max_R)
							{
								max_R = criterticalSurfaceList[j].Radius.Value.Value;
								h_j = j;
							}
						}

						CriticalSurface icb, GS, jcb_h, jcb;
						icb = new CriticalSurface();
						GS = new CriticalSurface();
						jcb_h = new CriticalSurface();
						jcb = new CriticalSurface();

						bool foundCritical = false;
						SlopeStabilityResults currentTask = null;
						// Forward pass from the smallest-radius index: surfaces are evaluated in
						// list order until one is not NOT_VALID, and that index becomes the lower
						// bracket h_i. Every evaluated result goes into listToShow, whatever its
						// classification.
						for (i = h_i; i <= h_j; ++i) //Per ogni superficie appartenente al gruppo
						{
							icb = criterticalSurfaceList[i];
							Console.WriteLine("");
							Console.WriteLine("Gruppo " + icb.GroupNumber.ToString() + " X=" + icb.X.Value.Value.ToString() + " Z=" + icb.Z.Value.Value.ToString() + " R=" + icb.Radius.Value.Value.ToString());

							currentTask = CalculateCurrentSlopeStability(stage, criterticalSurfaceList[i]);


							//Il primo punto della spezzata corrisponde alla prima superficie con Z positiva.
							if (currentTask.Classification != SlopeStabilityCriticalSurfaceClassification.NOT_VALID)
							{
								foundCritical = true;
								if (currentTask.FS.Value != null)
								{
									if (currentTask.FS.Value < minFos) { this.minFos = currentTask.FS.Value.Value; }
								}
								
							}
                            listToShow.Add(currentTask);
                            if (foundCritical)
							{
								h_i = i;
								break;
							}

						}
						if (!foundCritical)
						{
							h_i = h_j; // Se non ho trovato nessuna superficie non devo iterare; devo uscire dai cicli e passare ad analizzare il gruppo successivo
						}



						// Una volta trovato il primo punto della spezzata (il primo con Z positiva) inizio a cercare il secondo punto,
						// Calcolo di <idcb> dopo aver preso quello piu in profondità.

						if (currentTask.FS.Value != null)
						{
							foundCritical = true;
						}

						if (h_j > h_i) //Controllo sul fatto di aver uno o due gruppi nella lista: se ho uno o meno superfici non ha senso l'analisi
						{
							foundCritical = false; // metto questa variabile a "falsa" per poter utilizzare lo stesso blocco di istruzioni di prima
							// Backward pass from the largest-radius index down to just above h_i,
							// stopping at the first VALID result, which becomes the upper bracket
							// h_j; if none is found, h_j collapses to h_i below.
							for (i = h_j; i > h_i; --i)
							{
								jcb = criterticalSurfaceList[i];
								Console.WriteLine("");
								Console.WriteLine("Gruppo " + jcb.GroupNumber.ToString() + " X=" + jcb.X.Value.Value.ToString() + " Z=" + jcb.Z.Value.Value.ToString() + " R=" + jcb.Radius.Value.Value.ToString());

								currentTask = CalculateCurrentSlopeStability(stage, criterticalSurfaceList[i]);

								//Il secondo punto della spezzata corrisponde alla prima superficie con Z negativa.
								if (currentTask.Classification == SlopeStabilityCriticalSurfaceClassification.VALID)
								{
									foundCritical = true;
									if (currentTask.FS.Value != null)
									{
										if (currentTask.FS.Value < minFos) { minFos = currentTask.FS.Value.Value; }
									}
								}

								listToShow.Add(currentTask);
                     
								if (foundCritical)
								{
									h_j = i;
									break;
								}
							}

							if (!foundCritical)
							{
								h_j = h_i; // Se non ho trovato nessuna superficie non devo iterare; devo uscire dai cicli e passare ad analizzare il gruppo successivo
							}




							if (currentTask.FS.Value != null)
							{
								foundCritical = true;
							}


							//Controllo sull'esistenza di almeno due punti della polyline
							if (h_j - h_i > 1)
							{
								// Golden-section search over radius between the two bracket
								// surfaces: fa and fb are their radii and stay fixed as the limits
								// fd and fs, while fc and fi track the narrowing bracket.
								double fa = criterticalSurfaceList[h_i].Radius.Value.Value;
								double fb = criterticalSurfaceList[h_j].Radius.Value.Value;
								// 0.61803399 is the golden-ratio conjugate, and its complement is
								// about 0.382.
								double goldenRatio = 0.61803399;
								double goldenComplement = 1.0 - goldenRatio;

								double hp;
								// hp starts at the mid radius and hp_old at 0.618 of the way from
								// fa to hp; e.g. fa 10 and fb 20 give hp 15 and hp_old 13.09.
								hp = (fa + fb) / 2.0;
								// jcb_h is the surface with the mean bracket radius, and GS the
								// one whose radius is 0.382 of icb's plus 0.618 of jcb_h's. Both
								// are evaluated before the loop, and a missing FS counts as 1e30,
								// so it never compares as lower.
								jcb_h = getFirstSurface(icb, jcb);
								double hp_old = goldenRatio * (hp - fa) + fa;

								double fc = fa;
								double fd = fc;
								double fi = fb;
								double fs = fi;

								GS = getSecondSurface(icb, jcb_h, goldenComplement);
								Console.WriteLine("");
								Console.WriteLine("Gruppo " + GS.GroupNumber.ToString() + " X=" + GS.X.Value.Value.ToString() + " Z=" + GS.Z.Value.Value.ToString() + " R=" + GS.Radius.Value.Value.ToString());
								currentTask = CalculateCurrentSlopeStability(stage, GS);

								if (currentTask.Classification == SlopeStabilityCriticalSurfaceClassification.VALID)
								{
									if (currentTask.FS.Value != null)
									{
										if (currentTask.FS.Value < minFos) { minFos = currentTask.FS.Value.Value; }
									}
								}

								listToShow.Add(currentTask);
								double h1min_fos;
								if (currentTask.FS.Value != null)
								{
									h1min_fos = currentTask.FS.Value.Value;
								}
								else
								{
									h1min_fos = 1e30;
								}


								double hspmin_fos;

								Console.WriteLine("Gruppo " + jcb_h.GroupNumber.ToString() + " X=" + jcb_h.X.Value.Value.ToString() + " Z=" + jcb_h.Z.Value.Value.ToString() + " R=" + jcb_h.Radius.Value.Value.ToString());
								SlopeStabilityResults previousTask = CalculateCurrentSlopeStability(stage, jcb_h);
                                if (previousTask.Classification == SlopeStabilityCriticalSurfaceClassification.VALID)
								{
									if (previousTask.FS.Value != null)
									{
										if (previousTask.FS.Value < minFos) { minFos = previousTask.FS.Value.Value; }
									}
								}

								listToShow.Add(previousTask);
								if (previousTask.FS.Value != null)
								{
									hspmin_fos = previousTask.FS.Value.Value;
								}
								else
								{
									hspmin_fos = 1e30;
								}


								// Iterates while the radius bracket is wider than 1e-4 times (hp +
								// hp_old) and the two probe safety factors differ by more than
								// 1e-4; cancellation is checked at the start of every step.
								while ((fi - fc) > 0.0001 * (hp + hp_old) && Math.Abs(hspmin_fos - h1min_fos) > 0.0001)
								{
									someTaskCancelled = backgroundWorker.CancellationPending;

									if (someTaskCancelled == true)
									{
										e.Cancel = true;
										break;
									}
									// When the probe jcb_h has the lower FS, the lower bound moves
									// up. The old GS is dropped, jcb_h becomes GS, and a new jcb_h
									// is placed at 0.618 of GS's radius plus 0.382 of jcb's. A
									// bound that leaves the original fa..fb range ends the search.
									if (hspmin_fos < h1min_fos)
									{
										fc = hp_old;
										if (fc < fd || fc > fs) break;
										icb = GS;
										hp_old = hp;
										GS = jcb_h;
										hp = goldenRatio * hp_old + goldenComplement * fi;
										jcb_h = getNextSurface(GS, jcb, goldenRatio, goldenComplement);
										h1min_fos = hspmin_fos;
										Console.WriteLine("Gruppo " + jcb_h.GroupNumber.ToString() + " X=" + jcb_h.X.Value.Value.ToString() + " Z=" + jcb_h.Z.Value.Value.ToString() + " R=" + jcb_h.Radius.Value.Value.ToString());
										previousTask = CalculateCurrentSlopeStability(stage, jcb_h);
										if (previousTask.Classification == SlopeStabilityCriticalSurfaceClassification.VALID)
										{
											break;
										}

										if (previousTask.FS.Value != null)
										{
											if (previousTask.FS.Value < minFos) { minFos = previousTask.FS.Value.Value; }
										}
										listToShow.Add(previousTask);
										hspmin_fos = previousTask.FS.Value.Value;
									}
									else
									{
										// Otherwise the upper bound moves down: jcb_h becomes the
										// new upper end jcb, GS becomes jcb_h, and a new GS is
										// placed at 0.382 of icb's radius plus 0.618 of jcb_h's.
										fi = hp;
										if (fi < fd || fi > fs) break;
										jcb = jcb_h;
										hp = hp_old;
										jcb_h = GS;
										hp_old = goldenRatio * hp + goldenComplement * fc;
										GS = getNextSurface(icb, jcb_h, goldenComplement, goldenRatio);
										hspmin_fos = h1min_fos;

										Console.WriteLine("Gruppo " + GS.GroupNumber.ToString() + " X=" + GS.X.Value.Value.ToString() + " Z=" + GS.Z.Value.Value.ToString() + " R=" + GS.Radius.Value.Value.ToString());
										currentTask = CalculateCurrentSlopeStability(stage, GS);
										if (currentTask.Classification == SlopeStabilityCriticalSurfaceClassification.VALID)
										{

											break;
										}

										if (currentTask.FS.Value != null)
										{
											if (currentTask.FS.Value < minFos) { minFos = currentTask.FS.Value.Value; }
										}
										currentTask.Dump();
										listToShow.Add(currentTask);
										h1min_fos = currentTask.FS.Value.Value;
									}
								}
							}


						}
						// A cancel inside the search also ends the group loop, and the partial
						// list is still sorted and stored below.
						if (someTaskCancelled == true)
						{
							break;
						}

						// Progress estimate for golden search; e.g. 10 results so far, first_temp
						// 4 and 50 surfaces give 10/(50+6)*100 = 17.86, reported as 18.
						int processedCriticalSurface = listToShow.Count - first_temp;
						int progressPercentage = Convert.ToInt32((Convert.ToDouble(listToShow.Count) / (Convert.ToDouble(length + processedCriticalSurface))) * 100);
						// Non voglio aggiornare la progress bar se è lo stesso valore di prima: sarebbe un'operazione inutile
						if (progressPercentage != progressPercentageRounded)
						{
							progressPercentageRounded = progressPercentage;
							backgroundWorker.ReportProgress(progressPercentageRounded);
						}
						// The next group starts right after this group's last index, and reaching
						// the end of the list stops the loop even if numGroups was not reached.
						first = first_temp + 1;
						if (first == length) { break; }
					}
				}
				catch (Exception ex)
				{
					// Any exception ends the search for all remaining groups; its message is
					// shown, and the results gathered so far are still sorted and stored.
					MessageBox.Show(ex.Message);
				}

				// Sorting before SetUserSelectionToMin decides which VALID result gets flagged,
				// because that method picks the first one in list order.
				listToShow.Sort(SlopeStabilityEngine.CriticalSurfaceComparer);
				SetUserSelectionToMin(listToShow);
				// Replaces the whole list for this stage and design assumption, discarding the
				// results of any earlier run.
				resultsByStageIdAndByDesignAssumption[inputForAnalysis.Item2.Id][inputForAnalysis.Item3.Id] = listToShow;
				if (someTaskCancelled == true)
				{
					e.Result = listToShow;
				}
			}
			else
			{
				// Exhaustive path, also taken when golden search is on but there are no surfaces.
				// Every surface is evaluated in order, and only results that are not NOT_VALID and
				// have an FS value are kept.
				int index_h = -1;

				try
				{
					for (int index = 0; index < length; ++index)
					{
						someTaskCancelled = backgroundWorker.CancellationPending;

						if (someTaskCancelled == true)
						{
							e.Cancel = true;
							break;
						}

						// Progress is the share of surfaces started; e.g. index 3 of 8 gives 37.5,
						// which Convert.ToInt32 rounds to the even 38. The first surface gives 0,
						// which equals the starting value and is not reported.
						int progressPercentage = Convert.ToInt32((Convert.ToDouble(index) / Convert.ToDouble(length)) * 100);
						if (progressPercentage != progressPercentageRounded)
						{
							progressPercentageRounded = progressPercentage;
							backgroundWorker.ReportProgress(progressPercentageRounded);
						}

						// A blank console line marks the start of each new group in the log.
						if (criterticalSurfaceList[index].GroupNumber != index_h)
						{
							index_h = criterticalSurfaceList[index].GroupNumber;
							Console.WriteLine("");
						}
						if (criterticalSurfaceList[index].GenericCriticalSurface.Count > 0)
						{
							Console.WriteLine("Gruppo " + criterticalSurfaceList[index].GroupNumber.ToString());
						}
						else
						{
							Console.WriteLine("Gruppo " + criterticalSurfaceList[index].GroupNumber.ToString() + " X=" + criterticalSurfaceList[index].X.Value.Value.ToString() + " Z=" + criterticalSurfaceList[index].Z.Value.Value.ToString() + " R=" + criterticalSurfaceList[index].Radius.Value.Value.ToString());
						}

						SlopeStabilityResults currentTask = CalculateCurrentSlopeStability(stage, criterticalSurfaceList[index]);
						currentTask.Dump();

						if (currentTask.Classification != SlopeStabilityCriticalSurfaceClassification.NOT_VALID)
						{
							if (currentTask.FS.Value != null)
							{
								if (currentTask.FS.Value < minFos) { minFos = currentTask.FS.Value.Value; }
								listToShow.Add(currentTask);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// As in the golden branch, an exception ends the loop, and what was collected
					// is still sorted and stored.
					System.Windows.MessageBox.Show(ex.Message);
				}

				listToShow.Sort(SlopeStabilityEngine.CriticalSurfaceComparer);
				SetUserSelectionToMin(listToShow);
				resultsByStageIdAndByDesignAssumption[inputForAnalysis.Item2.Id][inputForAnalysis.Item3.Id] = listToShow;
				if (someTaskCancelled == true)
				{
					e.Result = listToShow;
				}
			}


        }

		/// <summary>
		/// Clears every UserSelectedResult flag and sets it only on the first VALID entry in list
		/// order. POOR_TOLERANCE entries are never chosen here, a list without VALID entries ends
		/// with nothing flagged, and null or empty lists are left untouched.
		/// </summary>
		public void SetUserSelectionToMin(List<SlopeStabilityResults> results)
		{
			if (results != null)
			{
				if (results.Count > 0)
				{
					int count = 0;
					foreach (SlopeStabilityResults d in results)
					{
						d.UserSelectedResult = false;
						if (d.Classification == SlopeStabilityCriticalSurfaceClassification.VALID && count == 0)
						{
							d.UserSelectedResult = true;
							count++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears all flags and sets only index i; an out-of-range i, including -1, leaves nothing
		/// flagged.
		/// </summary>
		public void SetUserSelectionToThis(List<SlopeStabilityResults> results, int i)
		{
			if (results != null)
			{
				if (results.Count > 0)
				{
					foreach (SlopeStabilityResults d in results)
					{
						d.UserSelectedResult = false;
					}
					if (i > -1 && i < results.Count)
					{
						results[i].UserSelectedResult = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns the index of the first flagged result, or 0 when none is flagged or the list is
		/// null or empty, so 0 does not tell these cases apart.
		/// </summary>
		public int GetUserSelectionToThis(List<SlopeStabilityResults> results)
		{
			int count = 0;
			if (results != null)
			{
				if (results.Count > 0)
				{
					foreach (SlopeStabilityResults d in results)
					{
						if (d.UserSelectedResult == true) { return count; } else { count++; }
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Raw index, -1 when no current result has been worked out.
		/// </summary>
		public int GetCurrentFSCounter()
		{
			return this.currentFS;
		}

		/// <summary>
		/// Builds the surface halfway in radius between two others. r is the mean radius, and the
		/// centre is placed by HandDP on the segment between the two centres, or kept when both
		/// centres coincide. Start and end points survive only when both inputs carry equal ones,
		/// and the polyline vertices and group come from c0.
		/// </summary>
		private static CriticalSurface getFirstSurface(CriticalSurface c0, CriticalSurface c3)
		{
			double x=0d, z=0d;
			double r = ((c0.Radius.Value.Value + c3.Radius.Value.Value) * 0.5);
            if (c0.X.Value == c3.X.Value && c0.Z.Value == c3.Z.Value)
            {
				x = c0.X.Value.Value;
				z = c0.Z.Value.Value;
            }
            else
            {
				HandDP(c0, c3, r, ref x, ref z);
            }
			PointXZ c0_s_p = null, c3_e_p = null;
			if (c0.StartPoint != null && c3.StartPoint != null && c0.StartPoint.Equals(c3.StartPoint)) 
			{
				c0_s_p = new PointXZ(c0.StartPoint);
			}
			if (c0.EndPoint != null && c3.EndPoint != null && c0.EndPoint.Equals(c3.EndPoint))
			{
				c3_e_p = new PointXZ(c0.EndPoint);
			}

			return new CriticalSurface(x, z, r, c0.GenericCriticalSurface, c0.GroupNumber, c0_s_p, c3_e_p);
		}

		/// <summary>
		/// Places a centre on the segment from c0's centre to c3's so that a circle of radius r
		/// passes through a point where the two input circles meet. Heron's formula gives the area
		/// s of the triangle with sides lambda (centre distance), r0 and r3, and d = 2s/lambda is
		/// that point's distance from the centre line. E.g. centres (0,0) and (3,0), radii 4 and 5,
		/// r 4.5: lambda 3, s 6, d 4, dp = sqrt(4.25)/3, about 0.687, centre (2.06, 0).
		/// </summary>
		private static void HandDP(CriticalSurface c0, CriticalSurface c3, double r, ref double x, ref double z)
		{
			double lambda = Math.Sqrt((Math.Pow(c3.X.Value.Value - c0.X.Value.Value, 2.0) + Math.Pow(c3.Z.Value.Value - c0.Z.Value.Value, 2.0)));
			double d, s;
			double ros = (lambda + c0.Radius.Value.Value + c3.Radius.Value.Value) / 2.0;
			s = Math.Sqrt(ros * (ros - lambda) * (ros - c0.Radius.Value.Value) * (ros - c3.Radius.Value.Value));
			d = (2 * s / lambda);
			double dp = Math.Sqrt(r * r - d * d) - Math.Sqrt(Math.Pow(c0.Radius.Value.Value, 2) - d * d);

			dp /= lambda;

			// A fraction outside 0..1 would put the centre beyond the two inputs, so
			// NotSupportedException is thrown; in DoWork this ends the search through its catch
			// block.
			if (dp < 0 || dp > 1)
			{
				throw new NotSupportedException("HandDP: dp value out of range");
			}
			else
			{
				x = (1.0 - dp) * c0.X.Value.Value + dp * c3.X.Value.Value;
				z = (1.0 - dp) * c0.Z.Value.Value + dp * c3.Z.Value.Value;
			}
		}

		/// <summary>
		/// Like getFirstSurface, but the radius is weighted: C times c0's radius plus 1-C times
		/// c2's; e.g. C 0.382 with radii 10 and 15 gives 13.09.
		/// </summary>
		private static CriticalSurface getSecondSurface(CriticalSurface c0, CriticalSurface c2, double C)
		{
			double x = 0d, z = 0d;
			double r = C * c0.Radius.Value.Value + (1.0-C) * c2.Radius.Value.Value;
			if (c0.X.Value == c2.X.Value && c0.Z.Value == c2.Z.Value)
			{
				x = c0.X.Value.Value;
				z = c0.Z.Value.Value;
			}
			else
			{
				HandDP(c0, c2, r, ref x, ref z);
			}
			PointXZ c0_s_p = null, c2_e_p = null;
			if (c0.StartPoint != null && c2.StartPoint != null && c0.StartPoint.Equals(c2.StartPoint))
			{
				c0_s_p = new PointXZ(c0.StartPoint);
			}
			if (c0.EndPoint != null && c2.EndPoint != null && c0.EndPoint.Equals(c2.EndPoint))
			{
				c2_e_p = new PointXZ(c0.EndPoint);
			}

			return new CriticalSurface(x, z, r, c0.GenericCriticalSurface, c0.GroupNumber, c0_s_p, c2_e_p);
		}

		/// <summary>
		/// Probe builder with radius R*r1 + C*r3, so swapping the two ratio arguments moves the
		/// probe toward the other end. DoWork passes (0.618, 0.382) when raising the lower bound
		/// and (0.382, 0.618) when lowering the upper bound.
		/// </summary>
		private static CriticalSurface getNextSurface(CriticalSurface c1, CriticalSurface c3, double R, double C)
		{
			double x = 0d, z = 0d;
			double r = R * c1.Radius.Value.Value + C * c3.Radius.Value.Value;
			if (c1.X.Value == c3.X.Value && c1.Z.Value == c3.Z.Value)
			{
				x = c1.X.Value.Value;
				z = c1.Z.Value.Value;
			}
			else
			{
				HandDP(c1, c3, r, ref x, ref z);
			}
			PointXZ c1_s_p = null, c3_e_p = null;
			if (c1.StartPoint != null && c3.StartPoint != null && c1.StartPoint.Equals(c3.StartPoint))
			{
				c1_s_p = new PointXZ(c1.StartPoint);
			}
			if (c1.EndPoint != null && c3.EndPoint != null && c1.EndPoint.Equals(c3.EndPoint))
			{
				c3_e_p = new PointXZ(c1.EndPoint);
			}

			return new CriticalSurface(x, z, r, c1.GenericCriticalSurface, c1.GroupNumber, c1_s_p, c3_e_p);
		}

		/// <summary>
		/// Raised by BackgroundWorker on the synchronization context of the thread that called
		/// RunWorkerAsync. It sends PROGRESS_UPDATE with the run's stage, design assumption,
		/// percentage and lowest FS so far, and drops updates once cancellation has been requested.
		/// </summary>
		private void BackGroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (backgroundWorker.CancellationPending == false)
            {
                
                SlopeStabilityAnalysisMessageTO resultTO = new SlopeStabilityAnalysisMessageTO();
				resultTO.AnalyzedStage = this.stage;

				resultTO.AnalyzedDesignAssumption = this.designAssumption;

				resultTO.AnalysisMessageType = SlopeStabilityMessageTypeEnum.PROGRESS_UPDATE;
                resultTO.AnalysisProgressPercentage = e.ProgressPercentage;
				resultTO.FoS = this.minFos;
				logger.Debug("EVENT SND - AnalysisEvent - PROGRESS_UPDATE");
				WeakReferenceMessenger.Default.Send(new SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>(SlopeStabilityAnalysisEventType.PROGRESS_UPDATE, resultTO));
            }
        }


        /// <summary>
        /// An exception escaping DoWork gives FINISH_WITH_ERRORS, which this service's own handler
        /// turns into ClearResult. Any other ending, a cancelled run included, gives FINISH. stage
        /// and seepageResult are cleared afterwards, while designAssumption and isocurve0 keep
        /// their values until the next run.
        /// </summary>
        private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SlopeStabilityAnalysisMessageTO resultTO = new SlopeStabilityAnalysisMessageTO();
			resultTO.AnalyzedStage = this.stage; 
			resultTO.AnalyzedDesignAssumption = this.designAssumption;

			if (e.Error != null)
            {

                logger.Debug("Errors");
                resultTO.AnalysisMessageType = SlopeStabilityMessageTypeEnum.ABORT_ANALYSIS;
				logger.Debug("EVENT SND - AnalysisEvent - FINISH");
				WeakReferenceMessenger.Default.Send(new SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>(SlopeStabilityAnalysisEventType.FINISH_WITH_ERRORS, resultTO));

            }
            else
            {
                logger.Debug("work completed");
                resultTO.AnalysisMessageType = SlopeStabilityMessageTypeEnum.FINISH;
				logger.Debug("EVENT SND - AnalysisEvent - FINISH");
				WeakReferenceMessenger.Default.Send(new SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>(SlopeStabilityAnalysisEventType.FINISH, resultTO));
            }
			this.stage = null;
			this.seepageResult = null;
        }

        #endregion

        #region Results

        /// <summary>
        /// Looks up the list by stage id and design assumption id and remembers both as the
        /// selection. It applies the project's FS and area filters and rebuilds the browsing
        /// indices on the filtered list. It returns null and clears the selection when
        /// designAssumption is null or nothing is stored. Without active filters the stored list
        /// instance itself is returned; with them, a new list holding the same result objects.
        /// </summary>
        public List<SlopeStabilityResults> GetResults(Stage stage,DesignAssumption designAssumption)
        {
            int designSectionID = stage.Id;
            if (designAssumption != null)
            {
                if (resultsByStageIdAndByDesignAssumption.ContainsKey(designSectionID))
                {
                    if (resultsByStageIdAndByDesignAssumption[designSectionID].ContainsKey(designAssumption.Id))
                    {
                        List<SlopeStabilityResults> results = resultsByStageIdAndByDesignAssumption[designSectionID][designAssumption.Id];
                        if (selectedStageId != designSectionID || selectedDesignAssumptionId != designAssumption.Id)
                        {
                            selectedStageId = designSectionID;
                            selectedDesignAssumptionId = designAssumption.Id;
                        }
                        int resLength = results.Count();
						CriticalSurfaceFilters filters = ServiceLocator.MainModelService.GetProject().CriticalSurfaceFilters;
						//Apply filters on FoS
						if (filters != null)
						{
							if(filters.rangeFsRequired == true)
							{
                                // Bounds are inclusive and a bound without a value is ignored;
                                // e.g. a minimum of 1.2 with no maximum keeps every FS from 1.2
                                // up.
                                results = results.Where(r => 
                                    (filters.minFsRequired.Value.HasValue ? (r.FS >= filters.minFsRequired) : true) && 
                                    (filters.maxFsRequired.Value.HasValue ? (r.FS <= filters.maxFsRequired) : true)
                                ).ToList();
                            }
						}
						//Apply filters on Area
                        if (filters != null)
                        {
                            if (filters.rangeAreaRequired == true)
                            {
                                results = results.Where(r =>
                                    (filters.minAreaRequired.Value.HasValue ? (r.Area >= filters.minAreaRequired) : true) &&
                                    (filters.maxAreaRequired.Value.HasValue ? (r.Area <= filters.maxAreaRequired) : true)
                                ).ToList();
                            }
                        }
                        // The indices are rebuilt against the filtered list. If GetCurrentFS picks
                        // the same object as last time, the previous currentFS is restored,
                        // keeping a position moved by GetNextFS or GetPreviousFS. Otherwise the
                        // newly picked result is remembered.
                        int tempCurrentFS = currentFS;
						currentFS = minFS = maxFS = -1;
						SlopeStabilityResults tempCurrentResults = GetCurrentFS(results);
                        if (tempCurrentResults == currentSlopeStabilityResults)
                        {
                            currentFS = tempCurrentFS;
                        }
                        else
                        {
							currentSlopeStabilityResults = tempCurrentResults;
                        }
                        return results;
                    }
                }
                        
            }
            selectedStageId = -1;
            selectedDesignAssumptionId = -1;
            return null;
        }

		/// <summary>
		/// Size of the stored list before any filtering, or 0 when nothing is stored or the design
		/// assumption is null; unlike GetResults it changes no selection state.
		/// </summary>
		public int GetResultsCountNotFiltered(Stage stage, DesignAssumption designAssumption)
		{
			int designSectionID = stage.Id;
			if (designAssumption != null)
			{
				if (resultsByStageIdAndByDesignAssumption.ContainsKey(designSectionID))
				{
					if (resultsByStageIdAndByDesignAssumption[designSectionID].ContainsKey(designAssumption.Id))
					{
						return resultsByStageIdAndByDesignAssumption[designSectionID][designAssumption.Id].Count;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Debug helper that appends one line per result, the three critical-surface values and FS
		/// separated by semicolons, to a file in a fixed debug folder.
		/// </summary>
		private void PrintResult(List<SlopeStabilityResults> results , string filePath)
		{
			foreach (SlopeStabilityResults res in results)
			{
				File.AppendAllText(Path.Combine(@"C:\ProgramData\ParatiePlus\14\DebugVSP", filePath), res.CriticalSurface.Item1.Value.Value.ToString() + "; " + res.CriticalSurface.Item2.Value.Value.ToString() + "; " + res.CriticalSurface.Item3.Value.Value.ToString() + "; " + res.FS.Value.Value.ToString() + "\n");
			}
		}

		/// <summary>
		/// Builds factor-of-safety contour segments over the search box. Results are capped by
		/// GetFSMinResultsList and sampled on a GridDensity by GridDensity grid of natural
		/// coordinates in -1..1. ConRec contours them at ten levels, and the segments are mapped
		/// back to real X,Z through the box corners. GetResults is called, so the selection state
		/// changes as a side effect.
		/// </summary>
		public List<FoSContourSegment> GetFoSContour(SlopeStabilityAnalysisProperty slopeProperty, Stage stage, DesignAssumption designAssumption)
		{
			List<SlopeStabilityResults> results = GetResults(stage, designAssumption);
			List<SlopeStabilityResults> fsMinResultsList = GetFSMinResultsList(slopeProperty, results);

			//xArr è un array dei punti da R -1 a 1
			double[] xArr = CreateArrayX(slopeProperty);
			//yArr è l'array uguale ad xarr, esso è utilizzato in quanto lo superficie è quadrata negli elementi finiti, quindi per r e s
			//uso lo stesso array
			double[] yArr = CreateArrayY(slopeProperty);
			//array di d contenente i fs lungo ogni punto quadrato per r e s
			double[,] arrD = CreateArrayD(slopeProperty, xArr, yArr, fsMinResultsList);
			//zArr è un array di fs che rappresenta le curve di livello, ossia  le variazioni di fs cosi da poter colorare il mio grafico di fs in funzione delle curve di livello.
			double[] zArr = CreateArrayZ(slopeProperty, fsMinResultsList);

			List<FoSContourSegmentRS> resultSegmentSRaw = ConRec(arrD, xArr, yArr, zArr);
			List<FoSContourSegment> resultSegmentS = new List<FoSContourSegment>();
			foreach (FoSContourSegmentRS currSeg in resultSegmentSRaw)
			{
				PointXZ ps = ConvertPointFromRSToXZ(currSeg.PointStart, slopeProperty);
				PointXZ pe = ConvertPointFromRSToXZ(currSeg.PointEnd, slopeProperty);

				FoSContourSegment newFoSC = new FoSContourSegment();
				newFoSC.FS = currSeg.FS;
				newFoSC.PointStart = ps;
				newFoSC.PointEnd = pe;
				resultSegmentS.Add(newFoSC);
			}

			return resultSegmentS;
		}

		/// <summary>
		/// Returns the same capped VALID list that GetFoSContour contours, with the same side
		/// effects on selection state and stored FS values.
		/// </summary>
		public List<SlopeStabilityResults> GetFoSContourResult(SlopeStabilityAnalysisProperty slopeProperty, Stage stage, DesignAssumption designAssumption)
		{
			List<SlopeStabilityResults> results = GetResults(stage, designAssumption);
			List<SlopeStabilityResults> fsMinResultsList = GetFSMinResultsList(slopeProperty, results);

			return fsMinResultsList;
		}
		/// <summary>
		/// Maps natural coordinates (R,S) to X,Z as the sum of box corners A, B, C and D weighted
		/// by shape functions 1 to 4 from FormulasLibrary.
		/// </summary>
		public PointXZ ConvertPointFromRSToXZ(PointRS point, SlopeStabilityAnalysisProperty slopeProperty)
		{
			double oldR = point.R.Value.Value;
			double oldS = point.S.Value.Value;

			double H_i1 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(oldR, oldS, 1);
			double H_i2 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(oldR, oldS, 2);
			double H_i3 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(oldR, oldS, 3);
			double H_i4 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(oldR, oldS, 4);

			double newX = slopeProperty.PointA.X.Value.Value * H_i1 + slopeProperty.PointB.X.Value.Value * H_i2 + slopeProperty.PointC.X.Value.Value * H_i3 + slopeProperty.PointD.X.Value.Value * H_i4;
			double newZ = slopeProperty.PointA.Z.Value.Value * H_i1 + slopeProperty.PointB.Z.Value.Value * H_i2 + slopeProperty.PointC.Z.Value.Value * H_i3 + slopeProperty.PointD.Z.Value.Value * H_i4;

			return new PointXZ(newX, newZ);
		}

		/// <summary>
		/// Debug helper appending "index; value" lines to a file named by type in a fixed debug
		/// folder.
		/// </summary>
		public static void PrintArrayOneColumn(double[] array, string type)
		{
			string filePath = @"C:\ProgramData\ParatiePlus\14\DebugVSP\" + type;
			for (int index = 0; index < array.GetLength(0); ++index)
			{
				File.AppendAllText(filePath, index.ToString() + "; " + array[index] + "\n");
			}
		}

		/// <summary>
		/// Evenly spaced natural coordinates from -1 to 1 with GridDensity points; e.g. 5 gives -1,
		/// -0.5, 0, 0.5, 1. The loop ends at the first value above 1, which is not stored. With
		/// GridDensity 1 the step is 0/0, giving NaN, so the single entry stays 0.
		/// </summary>
		public double[] CreateArrayX(SlopeStabilityAnalysisProperty slopeProperty)
		{
			double[] x = new double[Convert.ToInt32(slopeProperty.GridDensity.Value.Value)];
			double index = 0.0;
			double val_h = 0.0;
			double val_h2 = 0.0;
			val_h2 = slopeProperty.GridDensity.Value.Value - 1;
			do
			{
				val_h = -1.0 + 2 * index / val_h2;
				++index;
				// increment by 2/gridDensity-1 until val_h becomes greater than 1
				// if val_h is going to be greater than 1 the while loop ends and so does x
				// resulting in  belonging to [-1; 1] 
				if (val_h <= 1) { x[Convert.ToInt32(index - 1)] = val_h; }

			}
			while (val_h <= 1);

			return x;
		}
		/// <summary>
		/// Gives exactly the values of CreateArrayX; CreateArrayD and ConRec index both arrays over
		/// the same length.
		/// </summary>
		public double[] CreateArrayY(SlopeStabilityAnalysisProperty slopeProperty)
		{

			double[] x = new double[Convert.ToInt32(slopeProperty.GridDensity.Value.Value)];
			double index = 0.0;
			double val_h = 0.0;
			double val_h2 = slopeProperty.GridDensity.Value.Value - 1;
			do
			{
				val_h = -1.0 + 2 * index / val_h2;
				++index;
				if (val_h <= 1) { x[Convert.ToInt32(index - 1)] = val_h; }
			}
			while (val_h <= 1);

			return x;
		}

		/// <summary>
		/// Builds ten contour levels from the lowest FS to the lower of the highest FS and lowest +
		/// 10, then moves the two outer levels inward by a hundredth of the step. E.g. minimum 1.2
		/// and maximum 4.2 give a step of 0.333 and levels 1.2033, 1.5333 ... 3.8667, 4.1967.
		/// </summary>
		public double[] CreateArrayZ(SlopeStabilityAnalysisProperty slopeProperty, List<SlopeStabilityResults> results)
		{
            int length = 10;

			double[] z = new double[length];

			SlopeStabilityResults first = GetMinFS(results);
			SlopeStabilityResults last = GetMaxFS(results);

            // When the picked minimum equals -100, the smallest FS other than -100 over the whole
            // list, any classification, is used instead and written into that result object.
            if(first.FS.Value.Value == -100)
			{
                List<double> values = new List<double>();
				foreach(SlopeStabilityResults result in results)
				{
					if(result.FS.Value.Value != -100)
					{
						values.Add(result.FS.Value.Value);
					}
                }
				if(values.Count > 0)
				{
					double tempMin = values[0];
					foreach(double x in values)
					{
						if (x < tempMin)
						{
							tempMin = x;
						}
					}
					first.FS = new PhysicalPure(tempMin);
				}
			}

			//Per evitare il problema della visualizzazione degli slip circle rossi ho incrementato in FoS massimo di un numero fisso pari a 10 punti
            double endFS = Math.Min(first.FS.Value.Value + 10.0, last.FS.Value.Value);
            // The capped maximum is written into the object GetMaxFS returned, which is an element
            // of results when one qualified, so the caller's result sees the change.
            last.FS = new PhysicalPure(endFS);

            // With equal minimum and maximum the step is 0, so all ten levels collapse to the same
            // value.
            double progressive = (last.FS.Value.Value - first.FS.Value.Value)/(length-1);
			for (int i = 0; i < length; ++i)
			{
				z[i] = first.FS.Value.Value + progressive*i;
			}

            double coef = (Convert.ToDouble(progressive)) / (Convert.ToDouble(100));
			z[0] = first.FS.Value.Value + coef;
			z[z.Length - 1] = last.FS.Value.Value - coef;
			return z;
		}

		/// <summary>
		/// Returns the result at minFS in the selected list. GetResults has just rebuilt minFS,
		/// which is 0 when a current result was found and -1 otherwise. The second branch only
		/// retries through GetCurrentFS before the same bounds check.
		/// </summary>
		public SlopeStabilityResults GetMinFS()
		{
			DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(selectedDesignAssumptionId);
			Stage stage = ServiceLocator.MainModelService.GetStageById(selectedStageId);
			List<SlopeStabilityResults> results = GetResults(stage, da);

			if (results != null)
			{
				if (minFS != -1)
				{
					return results[minFS];
				}
				else if(GetCurrentFS() != null)
				{
					if(minFS < 0 || minFS > results.Count - 1)
					{
						return null;
					}
					else
					{
						return results[minFS];
					}
                }
            }
            return null;
		}

		/// <summary>
		/// Mirror of GetMinFS() for maxFS, the last browsable index that GetResults has just
		/// rebuilt.
		/// </summary>
		public SlopeStabilityResults GetMaxFS()
		{
			DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(selectedDesignAssumptionId);
			Stage stage = ServiceLocator.MainModelService.GetStageById(selectedStageId);
			List<SlopeStabilityResults> results = GetResults(stage, da);

			if (results != null)
			{

				if (maxFS != -1)
				{
					return results[maxFS];
				}
				else if(GetCurrentFS() != null)
				{
					if(maxFS < 0 || maxFS > results.Count - 1)
					{
						return null;
					}
					else
					{
						return results[maxFS];
					}
                }
            }
            return null;
		}

        /// <summary>
        /// Switching to another stage or design assumption resets the browsing indices, so each
        /// list starts again from its own user-selected entry.
        /// </summary>
        public SlopeStabilityResults GetCurrentFS(Stage stage, DesignAssumption DA)
        {

            if (selectedStageId != stage.Id || selectedDesignAssumptionId != DA.Id)
            {
                selectedStageId = stage.Id;
                selectedDesignAssumptionId = DA.Id;
                currentFS = minFS = maxFS = -1;
            }
            return GetCurrentFS();
        }


        /// <summary>
        /// Returns the result at currentFS, working the indices out first when currentFS is -1. The
        /// user-selected entry (index 0 when none is flagged) becomes current when it is VALID or
        /// POOR_TOLERANCE; minFS is then set to 0, and maxFS becomes the last VALID or
        /// POOR_TOLERANCE index. A null list is fetched through GetResults with the selected ids,
        /// and GetResults calls this overload with a list.
        /// </summary>
        public SlopeStabilityResults GetCurrentFS(List<SlopeStabilityResults> results = null)
        {
            if (results == null)
            {
				DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(selectedDesignAssumptionId);
				Stage stage = ServiceLocator.MainModelService.GetStageById(selectedStageId);
				results = GetResults(stage, da);
            }

            if (results != null)
            {
                // count caps the number of passes of the first loop; reaching it makes the method
                // return null.
                int count = 429496;
                int ii = 0;
                if (currentFS == -1)
                {
                    for (int i = 0; i < results.Count; ++i)
                    {
                        if (ii++ >= count) { return null; }

                        i = currentFS = GetUserSelectionToThis(results);

                        if (results[i].Classification == SlopeStabilityCriticalSurfaceClassification.VALID
                            || results[i].Classification == SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE)
                        {
                            currentFS = minFS = i;
                            if (minFS == 0)
                            {
                                break;
                            }
                            else
                            {
                                minFS = 0;
                                break;
                            }
                        }
                    }
                    for (int i = results.Count - 1; i >= 0; --i)
                    {
                        if (results[i].Classification == SlopeStabilityCriticalSurfaceClassification.VALID
                            || results[i].Classification == SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE)
                        {
                            maxFS = i;
                            break;
                        }
                    }
                }
                if (currentFS != -1)
                {
                    return results[currentFS];
                }
            }
            return null;

        }

        /// <summary>
        /// Accepts only an in-range index whose result is VALID or POOR_TOLERANCE; other indices
        /// leave currentFS unchanged. The list is read through GetResults, which rebuilds the
        /// indices before the new one is set.
        /// </summary>
        public void SetSelectedFS(int index)
        {
			DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(selectedDesignAssumptionId);
			Stage stage = ServiceLocator.MainModelService.GetStageById(selectedStageId);
			List<SlopeStabilityResults> results = GetResults(stage, da);

            if (index >= 0 && index < results.Count)
            {
                if (results[index].Classification == SlopeStabilityCriticalSurfaceClassification.VALID
                    || results[index].Classification == SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE)
                {
                    currentFS = index;
                }
            }
        }

        /// <summary>
        /// Moves currentFS to the next VALID or POOR_TOLERANCE result after it. Nothing happens
        /// when currentFS already equals maxFS or no later entry qualifies. The list is reloaded
        /// through GetResults, which rebuilds minFS and maxFS before the scan.
        /// </summary>
        public void GetNextFS()
        {
            if (currentFS != maxFS)
            {
				DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(selectedDesignAssumptionId);
				Stage stage = ServiceLocator.MainModelService.GetStageById(selectedStageId);
				List<SlopeStabilityResults> results = GetResults(stage, da);

                for (int i = currentFS + 1; i < results.Count; ++i)
                {
                    if (results[i].Classification == SlopeStabilityCriticalSurfaceClassification.VALID
                        || results[i].Classification == SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE)
                    {
                        currentFS = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of GetNextFS: steps back to the nearest earlier VALID or POOR_TOLERANCE result,
        /// doing nothing when currentFS equals minFS.
        /// </summary>
        public void GetPreviousFS()
        {
            if (currentFS != minFS)
            {
				DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(selectedDesignAssumptionId);
				Stage stage = ServiceLocator.MainModelService.GetStageById(selectedStageId);
				List<SlopeStabilityResults> results = GetResults(stage, da);
                for (int i = currentFS - 1; i >= 0; --i)
                {
                    if (results[i].Classification == SlopeStabilityCriticalSurfaceClassification.VALID
                        || results[i].Classification == SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE)
                    {
                        currentFS = i;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Scans from the end and returns the last VALID or POOR_TOLERANCE entry, since every FS
        /// compares at least double.MinValue. With none, a new result with FS double.MinValue is
        /// returned. The entry is the highest FS only when the list is ordered by ascending FS.
        /// </summary>
        public SlopeStabilityResults GetMaxFS(List<SlopeStabilityResults> results)
        {

            SlopeStabilityResults maxResult = new SlopeStabilityResults();
            maxResult.FS = new PhysicalPure(double.MinValue);

            for (int i = results.Count - 1; i >= 0; --i)
            {
                if (results[i].Classification == SlopeStabilityCriticalSurfaceClassification.VALID
                    || results[i].Classification == SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE)
                {
                    if (results[i].FS.Value.Value >= maxResult.FS.Value.Value)
                    {
                        return results[i];
                    }
                }
            }

            return maxResult;

        }

        /// <summary>
        /// True only when a current result exists and it is the last browsable one.
        /// </summary>
        public bool FSisMax()
        {
            if (currentFS == -1) { return false; }
            if (maxFS == currentFS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only when a current result exists and it is the first browsable one.
        /// </summary>
        public bool FSisMin()
        {
            if (currentFS == -1) { return false; }
            if (minFS == currentFS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first VALID or POOR_TOLERANCE entry whose FS is not -100; with none, a new
        /// result with FS double.MaxValue. Like GetMaxFS it takes list order rather than comparing
        /// all values.
        /// </summary>
        public SlopeStabilityResults GetMinFS(List<SlopeStabilityResults> results)
        {

            SlopeStabilityResults minResult = new SlopeStabilityResults();
            minResult.FS = new PhysicalPure(double.MaxValue);
            for (int i = 0; i < results.Count; ++i)
            {
                if (results[i].Classification == SlopeStabilityCriticalSurfaceClassification.VALID
                    || results[i].Classification == SlopeStabilityCriticalSurfaceClassification.POOR_TOLERANCE)
                {
                    if (results[i].FS.Value.Value <= minResult.FS.Value.Value)
                    {
                        if(results[i].FS.Value.Value != -100)
                        {
                            return results[i];
                        }
                    }
                }
            }

            return minResult;
        }

        /// <summary>
        /// The list comes from GetResults, so the project filters apply and the selection state
        /// changes.
        /// </summary>
        public SlopeStabilityResults GetMinFS(Stage stage, DesignAssumption designAssumption)
        {

            List<SlopeStabilityResults> results = GetResults(stage, designAssumption);

            return GetMinFS(results);
        }

        /// <summary>
        /// Keeps only VALID results and caps each FS at the minimum plus 3, writing the capped
        /// value into the result objects themselves; e.g. minimum 1.1 turns FS 5.0 into 4.1 and
        /// leaves 2.5 alone. The minimum comes from GetMinFS, so POOR_TOLERANCE entries count
        /// toward it.
        /// </summary>
        public List<SlopeStabilityResults> GetFSMinResultsList(SlopeStabilityAnalysisProperty slopeProperty, List<SlopeStabilityResults> results)
        {

            List<SlopeStabilityResults> fsMinResults = new List<SlopeStabilityResults>();
            double upperResult = 3;

            double fosMin = GetMinFS(results).FS.Value.Value;

            foreach (SlopeStabilityResults curRes in results)
            {
                if (curRes.Classification == SlopeStabilityCriticalSurfaceClassification.VALID)
                {
                    if (curRes.FS.Value.Value > fosMin + upperResult)
                    {
                        curRes.FS = new PhysicalPure(fosMin + upperResult);
                    }
                    fsMinResults.Add(curRes);
                }
            }
            return fsMinResults;
        }

        /// <summary>
        /// Returns null when nothing is stored for the pair; otherwise the capped VALID list for
        /// the stage's own slope properties.
        /// </summary>
        public List<SlopeStabilityResults> GetMinResults(Stage stage, DesignAssumption designAssumption)
        {

            int stageId = stage.Id;
            if (resultsByStageIdAndByDesignAssumption.ContainsKey(stageId) && resultsByStageIdAndByDesignAssumption[stageId].ContainsKey(designAssumption.Id))
            {
                List<SlopeStabilityResults> results = GetResults(stage, designAssumption);
                return GetFSMinResultsList(stage.SlopeStabilityAnalysisProperty, results);
            }

            return null;
        }

        /// <summary>
        /// Fills a GridDensity-square matrix with, for each grid node, the lowest FS among results
        /// whose centre matches that node's real X,Z; nodes without a match stay 0. Index i runs
        /// along x and j along y, the order ConRec reads.
        /// </summary>
        public double[,] CreateArrayD(SlopeStabilityAnalysisProperty slopeProperty, double[] x, double[] y, List<SlopeStabilityResults> results)
        {
            int length = Convert.ToInt32(slopeProperty.GridDensity.Value.Value);
            double[,] result = new double[length, length];
            for (int i = 0; i < length; ++i)
            {
                for (int j = 0; j < length; ++j)
                {
                    SlopeStabilityResults s = GetSlopeStabilityResultFromRS(slopeProperty, x[i], y[j], results);

                    if (s.FS != null)
                    {
                        if (s.FS.Value != null)
                        {
                            result[i, j] = s.FS.Value.Value;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Debug helper appending "i j value" lines for the whole matrix to a file in a fixed debug
        /// folder.
        /// </summary>
        private void PrintArray(double[,] listD)
        {
            for (int i = 0; i < listD.GetLength(0); ++i)
            {
                for (int j = 0; j < listD.GetLength(1); ++j)
                {
                    File.AppendAllText(@"C:\ProgramData\ParatiePlus\14\DebugVSP\arrayD.txt", i.ToString() + " " + j.ToString() + " " + listD[i, j].ToString() +"\n");
                }
            }
        }

        /// <summary>
        /// Same corner weighting as ConvertPointFromRSToXZ, applied to a raw (r,s) pair.
        /// </summary>
        public PointXZ ConvertPointFromNaturalToReal(double r, double s, SlopeStabilityAnalysisProperty property)
        {
            double H_i1 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, 1);
            double H_i2 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, 2);
            double H_i3 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, 3);
            double H_i4 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, 4);

            double x = property.PointA.X.Value.Value * H_i1 + property.PointB.X.Value.Value * H_i2 + property.PointC.X.Value.Value * H_i3 + property.PointD.X.Value.Value * H_i4;
            double z = property.PointA.Z.Value.Value * H_i1 + property.PointB.Z.Value.Value * H_i2 + property.PointC.Z.Value.Value * H_i3 + property.PointD.Z.Value.Value * H_i4;
            return new PointXZ(x, z);
        }

        /// <summary>
        /// Maps (r,s) to real X,Z with the same corner weighting and collects the results whose
        /// first two critical-surface values equal X and Z exactly. It returns the lowest-FS match,
        /// the last one on ties, or a new empty result when nothing matches.
        /// </summary>
        public SlopeStabilityResults GetSlopeStabilityResultFromRS(SlopeStabilityAnalysisProperty slopeProperty, double r, double s, List<SlopeStabilityResults> results)
        {
            SlopeStabilityResults result = new SlopeStabilityResults();
            double h1 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, 1);
            double h2 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, 2);
            double h3 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, 3);
            double h4 = FormulasLibrary.FormulasLibrary.CalculateShapeFunctionH(r, s, 4);
            double x = slopeProperty.PointA.X.Value.Value * h1 + slopeProperty.PointB.X.Value.Value * h2 + slopeProperty.PointC.X.Value.Value * h3 + slopeProperty.PointD.X.Value.Value * h4;
            double z = slopeProperty.PointA.Z.Value.Value * h1 + slopeProperty.PointB.Z.Value.Value * h2 + slopeProperty.PointC.Z.Value.Value * h3 + slopeProperty.PointD.Z.Value.Value * h4;

            List<SlopeStabilityResults> resList = new List<SlopeStabilityResults>();
            foreach (SlopeStabilityResults res in results)
            {
                if (res.CriticalSurface.Item1.Value == x)
                {
                    if (res.CriticalSurface.Item2.Value == z)
                    {
                        resList.Add(res);
                    }
                }
            }
            if (resList.Count > 0)
            {
                result = resList[0];
            }


            foreach (SlopeStabilityResults res in resList)
            {
                if (res.FS.Value <= result.FS.Value) { result = res; }
            }

            return result;
        }

        /// <summary>
        /// Traces contour segments through grid d at the levels in z. A cell qualifies when at
        /// least three corners differ from -100 and its range overlaps a level. It is then split
        /// into four triangles sharing the cell centre (index 0), and a triangle is used only when
        /// both of its corners are present. castab turns the signs of the triangle's heights into
        /// one of ten cases, and the segment ends are corners or points interpolated on edges.
        /// Duplicates are dropped through List.Contains, which relies on FoSContourSegmentRS
        /// equality.
        /// </summary>
        public List<FoSContourSegmentRS> ConRec(double[,] d, double[] x, double[] y, double[] z)
        {
            List<FoSContourSegmentRS> segments = new List<FoSContourSegmentRS>();

            double xh = 0d, yh = 0d, y1 = 0d, x1 = 0d;

            double[] hh = new double[5];
            int[] sh = new int[5];
            double[] xh2 = new double[5];
            double[] yh2 = new double[5];

            int iLb = d.GetLowerBound(0);
            int iUb = d.GetUpperBound(0);

            int jLB = d.GetLowerBound(1);
            int jUB = d.GetUpperBound(1);

            int contLevel = z.Length;

            // Corner offsets of a cell in order (0,0), (1,0), (1,1), (0,1); corner m of the loops
            // below is at offset m-1.
            int[] im = new int[4] { 0, 1, 1, 0 };
            int[] jm = new int[4] { 0, 0, 1, 1 }; //For indexing around the corners of a square

            bool[] hasIndex = new bool[5];
            // Indexed by the signs of corner m1, the centre and corner m3, each shifted by 1. Case
            // 0 means no crossing, 1 to 3 a segment along an edge between two vertices lying on
            // the level, 4 to 6 a segment from a vertex to the opposite edge, and 7 to 9 a segment
            // between two edges.
            int[,,] castab = new int[3, 3, 3] { { { 0, 0, 8 }, { 0, 2, 5 }, { 7, 6, 9 } }, { { 0, 3, 4 }, { 1, 3, 1 }, { 4, 3, 0 } }, { { 9, 6, 7 }, { 5, 2, 0 }, { 8, 0, 0 } } };

            // Where the height crosses zero between points p1 and p2, found by linear
            // interpolation: (h2*x1 - h1*x2)/(h2 - h1); e.g. heights -1 at x 0 and 3 at x 1 give
            // 0.25.
            Func<int, int, double> xleng = (int p1, int p2) => { return (hh[p2] * xh2[p1] - hh[p1] * xh2[p2]) / (hh[p2] - hh[p1]); };
            Func<int, int, double> yleng = (int p1, int p2) => { return (hh[p2] * yh2[p1] - hh[p1] * yh2[p2]) / (hh[p2] - hh[p1]); };

            //Start main loop
            for (int j = jUB - 1; j >= jLB; --j)
            {
                // Cells are visited by their lower corner index, rows taken from the top down; the
                // last row and column of d serve only as upper corners.
                for (int i = iLb; i <= (iUb - 1); ++i)
                {

                    int numNotNull = 0;
                    double dMin = double.MaxValue;
                    double dMax = -dMin;
                    //For each index in the square
                    for (int m = 4; m > 0; --m)
                    {
                        if (d[i + im[m - 1], j + jm[m - 1]] != -100)
                        {
                            hasIndex[m] = true;
                            //As long as the value for the current index is not equal to NA
                            dMin = Math.Min(dMin, d[i + im[m - 1], j + jm[m - 1]]);
                            dMax = Math.Max(dMax, d[i + im[m - 1], j + jm[m - 1]]);
                            ++numNotNull;
                        }
                        else
                        {
                            hasIndex[m] = false;
                        }
                    }

                    // Cells with two or fewer usable corners, or whose range misses every level,
                    // produce no segment.
                    if (numNotNull > 2 && dMax >= z[0] && dMin <= z[contLevel - 1])
                    {
                        for (int k = 0; k < contLevel; ++k)
                        {
                            if (z[k] >= dMin && z[k] <= dMax)
                            {
                                for (int m = 4; m >= 0; --m)
                                {
                                    if (m > 0)
                                    {
                                        hh[m] = d[i + im[m - 1], j + jm[m - 1]] - z[k];
                                        xh2[m] = x[i + im[m - 1]];
                                        yh2[m] = y[j + jm[m - 1]];
                                    }
                                    else
                                    {
                                        // The centre height is the mean of the four corners. With
                                        // a corner missing it uses one diagonal's mean instead:
                                        // the 2-4 diagonal when corner 1 or 3 is missing,
                                        // otherwise the 1-3 diagonal.
                                        hh[0] = 0.25 * (hh[1] + hh[2] + hh[3] + hh[4]);
                                        xh2[0] = 0.5 * (x[i] + x[i + 1]);
                                        yh2[0] = 0.5 * (y[j] + y[j + 1]);
                                        if (numNotNull < 4)
                                        {
                                            if (!hasIndex[1] || !hasIndex[3])
                                            {
                                                hh[0] = 0.5 * (hh[2] + hh[4]);
                                            }
                                            else
                                            {
												hh[0] = 0.5 * (hh[1] + hh[3]);
											}
                                        }
                                    }
                                    if (hh[m] > 0)
                                        sh[m] = 1;
                                    else if (hh[m] < 0)
                                        sh[m] = -1;
                                    else
                                        sh[m] = 0;
                                }

                                //Calcolo posizioni segmenti
                                for (int m = 1; m <= 4; ++m)
                                {
                                    int m1 = m;
                                    // m2 is always 0, the centre, so every triangle is corner m,
                                    // the next corner m3 (4 wraps to 1) and the centre.
                                    int m2 = 0;
                                    int m3 = 0;
                                    if (m != 4)
                                    {
                                        m3 = m + 1;
                                    }
                                    else
                                    {
                                        m3 = 1;
                                    }
                                    // Triangles touching a missing corner are skipped.
                                    if (hasIndex[m1] && hasIndex[m3])
                                    {

                                        int caseValue = castab[sh[m1] + 1, sh[m2] + 1, sh[m3] + 1];

                                        switch (caseValue)
                                        {
                                            case 0:  //We do not need to do anything because there are no points to cross 
                                                     //the contour line
                                                continue;
                                            case 1:
                                                xh = xh2[m1];
                                                yh = yh2[m1];
                                                x1 = xh2[m2];
                                                y1 = yh2[m2];
                                                break;
                                            case 2:
                                                xh = xh2[m2];
                                                yh = yh2[m2];
                                                x1 = xh2[m3];
                                                y1 = yh2[m3];
                                                break;
                                            case 3:
                                                xh = xh2[m3];
                                                yh = yh2[m3];
                                                x1 = xh2[m1];
                                                y1 = yh2[m1];
                                                break;
                                            case 4:
                                                xh = xh2[m1];
                                                yh = yh2[m1];
                                                x1 = xleng(m2, m3);
                                                y1 = yleng(m2, m3);
                                                break;
                                            case 5:
                                                xh = xh2[m2];
                                                yh = yh2[m2];
                                                x1 = xleng(m3, m1);
                                                y1 = yleng(m3, m1);
                                                break;
                                            case 6:
                                                xh = xh2[m3];
                                                yh = yh2[m3];
                                                x1 = xleng(m1, m2);
                                                y1 = yleng(m1, m2);
                                                break;
                                            case 7:
                                                xh = xleng(m1, m2);
                                                yh = yleng(m1, m2);
                                                x1 = xleng(m2, m3);
                                                y1 = yleng(m2, m3);
                                                break;
                                            case 8:
                                                xh = xleng(m2, m3);
                                                yh = yleng(m2, m3);
                                                x1 = xleng(m3, m1);
                                                y1 = yleng(m3, m1);
                                                break;
                                            case 9:
                                                xh = xleng(m3, m1);
                                                yh = yleng(m3, m1);
                                                x1 = xleng(m1, m2);
                                                y1 = yleng(m1, m2);
                                                break;
                                            default:
                                                break;
                                        }

                                        FoSContourSegmentRS segmentTemp = new FoSContourSegmentRS();
                                        segmentTemp.PointStart = new PointRS(xh, yh);
                                        segmentTemp.PointEnd = new PointRS(x1, y1);
                                        segmentTemp.FS = new PhysicalPure(z[k]);
                                        if (!segments.Contains(segmentTemp))
                                        {
                                            segments.Add(segmentTemp);
                                        }
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return segments;
        }

        #endregion
        /// <summary>
        /// Invalidates only the given stage when it exists and still has filtered results for some
        /// design assumption; otherwise every stage of every design section is invalidated.
        /// </summary>
        public void InvalidateResults(int stageId, bool notify = true)
        {
            Stage stage = ServiceLocator.MainModelService.GetStageById(stageId);
            if (stage != null && AreValidResultsPresent(stage) == true)
            {
                InvalidateResultOnStage(stage, notify);
            }
            else
            {
                InvalidateResultOnAllDesignSection(notify);
            }

        }

		/// <summary>
		/// True when GetResults returns a non-empty list for the pair, so the project filters count
		/// and the call changes the selection state as a side effect.
		/// </summary>
		public bool AreValidResultsPresent(Stage stage, DesignAssumption designAssumption)
		{
			if (designAssumption != null)
			{
				if (stage != null)
				{
					if (resultsByStageIdAndByDesignAssumption.ContainsKey(stage.Id))
					{
						if (resultsByStageIdAndByDesignAssumption[stage.Id].ContainsKey(designAssumption.Id))
						{
							if (GetResults(stage, designAssumption).Count > 0)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when any design assumption of the stage's design section has a non-empty filtered
		/// list for the stage.
		/// </summary>
		public bool AreValidResultsPresent(Stage stage)
        {
			foreach (DesignAssumption da in stage.Parent.DesignAssumptionList)
			{
				if (AreValidResultsPresent(stage, da) == true)
				{
					return true;
				}
			}
			return false;
            
        }

        /// <summary>
        /// Walks every design section, design assumption and stage, and the first non-empty
        /// filtered list ends the search.
        /// </summary>
        public bool AreResultsPresentInProject()
        {
			foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
			{
				foreach (DesignAssumption da in ds.DesignAssumptionList)
				{
					foreach (Stage stage in ds.StageList)
					{
						if (AreValidResultsPresent(stage, da) == true)
						{
							return true;
						}
					}
				}
			}
			return false;
        }

        /// <summary>
        /// Removes the stage's results for all design assumptions and clears the selection and
        /// indices even when nothing was stored. When notify is true it sends INVALIDATED, carrying
        /// only the stage.
        /// </summary>
        private void InvalidateResultOnStage(Stage stage, bool notify = true)
        {
            if (resultsByStageIdAndByDesignAssumption.ContainsKey(stage.Id))
            {
                resultsByStageIdAndByDesignAssumption.Remove(stage.Id);
            }
            selectedStageId = -1;
            selectedDesignAssumptionId = -1;
            currentFS = minFS = maxFS = -1;
            SlopeStabilityAnalysisMessageTO resultTO = new SlopeStabilityAnalysisMessageTO(SlopeStabilityMessageTypeEnum.INVALIDATED);
            resultTO.AnalyzedStage = stage;
            if (notify == true)
			{
				logger.Debug("EVENT SND - Slope Stability Analysis invalidated - INVALIDATED");
				WeakReferenceMessenger.Default.Send(new SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>(SlopeStabilityAnalysisEventType.INVALIDATED, resultTO));
			}
		}

		/// <summary>
		/// Sends one INVALIDATED event per stage when notify is true, whether or not the stage had
		/// results.
		/// </summary>
		public void InvalidateResultOnAllDesignSection(bool notify = true)
		{
			foreach (DesignSection ds in ServiceLocator.MainModelService.GetProject().DesignSectionList)
			{

				foreach (Stage stage in ds.StageList)
				{
					InvalidateResultOnStage(stage, notify);
				}
			}
		}


        /// <summary>
        /// Builds the water-line points for the analysis from seepage output. Each top-line part
        /// takes the seepage water-line curves lying within its X span, extended flat to its ends.
        /// When no curve fits, each top-line point with positive pressure is lifted by
        /// pressure/gamma. Unused curves are appended, points sorted, walls turned into vertical
        /// steps, and the list resampled by CreateNewWaterPointsListFromSeepageIsocurve. Without
        /// seepage output an empty list is returned.
        /// </summary>
        public List<PointXZ> getIsocurve0(Stage stage)
        {
            seep.Output s = GetSeepageResult(stage);
            List<PointXZ> pointWl_wlpart = new List<PointXZ>();

			if (s != null)
			{
				// gamma is a unit weight of 10 in the metre-kilonewton system converted to the
				// project's units; dividing a pressure by it gives a height.
				Nullable<double> gamma = UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom);
				List<IsoCurve> waterLineCurves = ServiceLocator.FiltrationService.GetWaterLineCurves(stage);
				int kk = 0;
				// Marks the curves used by some top-line part, so the rest can be appended after
				// the loop.
				bool[] curveAlreadyInCalc = new bool[waterLineCurves.Count];
				for (kk = 0; kk < waterLineCurves.Count; ++kk) { curveAlreadyInCalc[kk] = false; }

				for (int g = 0; g < stage.TopLine.TopLineParts.Count; ++g)
				{
					//Ottengo l'estremo X del particolare punto considerato di TopLine
					int lastIndexTL = stage.TopLine.TopLineParts[g].Points.Count - 1;
					int lastIndexIso = 0;
					int numIsocurveUsed = 0;

					int lastCurveIndxUsed = 0;
					for (kk = 0; kk < waterLineCurves.Count; ++kk)
					{
						int lastIndexIsoCurr = waterLineCurves[kk].Points.Count - 1;
						// A curve is used by this part only when its whole X span lies within the
						// part's span. Before the first curve used, a point at the part's start X
						// with the curve's first Z is added when the part starts earlier.
						if (stage.TopLine.TopLineParts[g].Points[0].X <= waterLineCurves[kk].Points[0].X && stage.TopLine.TopLineParts[g].Points[lastIndexTL].X >= waterLineCurves[kk].Points[lastIndexIsoCurr].X)
						{
							++numIsocurveUsed;
							if (numIsocurveUsed == 1)
							{
								if (stage.TopLine.TopLineParts[g].Points[0].X < waterLineCurves[kk].Points[0].X) { pointWl_wlpart.Add(new PointXZ(stage.TopLine.TopLineParts[g].Points[0].X, waterLineCurves[kk].Points[0].Z)); }
							}
							pointWl_wlpart.AddRange(waterLineCurves[kk].Points);
							curveAlreadyInCalc[kk] = true;
							lastCurveIndxUsed = kk;
							lastIndexIso = lastIndexIsoCurr;
						}

					}

					if (numIsocurveUsed > 0)
					{

						// When the part extends further, its end gets a point at the final Z of
						// the last curve used, that is the last matching curve in list order.
						if (stage.TopLine.TopLineParts[g].Points[lastIndexTL].X > waterLineCurves[lastCurveIndxUsed].Points[lastIndexIso].X)
						{
							pointWl_wlpart.Add(new PointXZ(stage.TopLine.TopLineParts[g].Points[lastIndexTL].X, waterLineCurves[lastCurveIndxUsed].Points[lastIndexIso].Z));
						}
					}
					else
					{
						seep.yzPressure yzp = new seep.yzPressure();
						double dx;
						double dz = 0d;

						for (int f = 0; f < stage.TopLine.TopLineParts[g].Points.Count; ++f)
						{

							// dx is the distance to the neighbouring point: forward at the first
							// point, backward and so negative at the last, 0 in between; dz stays
							// 0.
							if (f == 0)
							{
								dx = stage.TopLine.TopLineParts[g].Points[1].X.Value.Value - stage.TopLine.TopLineParts[g].Points[0].X.Value.Value;
							}
							else if (f == stage.TopLine.TopLineParts[g].Points.Count - 1)
							{
								dx = stage.TopLine.TopLineParts[g].Points[f - 1].X.Value.Value - stage.TopLine.TopLineParts[g].Points[f].X.Value.Value;
							}
							else
							{
								dx = 0d;
							}

							yzp = s.getTotalPressure(stage.TopLine.TopLineParts[g].Points[f].X.Value.Value, stage.TopLine.TopLineParts[g].Points[f].Z.Value.Value, true, dx, dz);



							// Only points with positive pressure are added, at Z + pressure/gamma;
							// e.g. pressure 20 with gamma 10 puts the point 2 above the ground.
							if (yzp.pres > 0)
							{
								pointWl_wlpart.Add(new PointXZ(stage.TopLine.TopLineParts[g].Points[f].X.Value.Value, stage.TopLine.TopLineParts[g].Points[f].Z.Value.Value + yzp.pres / gamma));
							}
						}
					}
				}

				for (kk = 0; kk < waterLineCurves.Count; ++kk)
				{
					if (curveAlreadyInCalc[kk] == false) pointWl_wlpart.AddRange(waterLineCurves[kk].Points);
				}


				//Ordinamento rispetto a asse X
				pointWl_wlpart.Sort(QuaveVia.PeldeRo_Utility.PeldeRo_Utility.PointComparer);
				// With more than two points, each pair with equal X is ordered so the point nearer
				// to the preceding point comes first; at the start, the following point is used
				// instead.
				if (pointWl_wlpart.Count > 2)
				{
					for (int h1 = 0; h1 < pointWl_wlpart.Count - 1; ++h1)
					{
						if (pointWl_wlpart[h1].X == pointWl_wlpart[h1 + 1].X)
						{
							int h_prev;
							if (h1 > 0) { h_prev = h1 - 1; } else { h_prev = h1 + 1; }
							if ((pointWl_wlpart[h1] - pointWl_wlpart[h_prev]).getR() > (pointWl_wlpart[h1 + 1] - pointWl_wlpart[h_prev]).getR())
							{
								PointXZ temp = pointWl_wlpart[h1];
								pointWl_wlpart[h1] = pointWl_wlpart[h1+1];
								pointWl_wlpart[h1+1] = temp;
							}
						}
					}
				}
			}

			List<Wall> walls = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.GetActiveWallByStage(stage);
			//verifico che le pareti siano comprese negli estremi della Water Line.
			//Se ciò non si verificasse aggiungo la proiezione dell'ascissa della parete sulla water line.
			foreach (Wall w in walls)
			{
				// For each active wall, two points at the wall's X are inserted before the first
				// point with a larger X, carrying the Z of the points on either side, which forms
				// a vertical step at the wall. A wall at or beyond the last point adds nothing.
				for (int i = 1; i < pointWl_wlpart.Count; ++i)
				{

					if (w.X < pointWl_wlpart[i].X)
					{

						pointWl_wlpart.Insert(i, new PointXZ(w.X, pointWl_wlpart[i].Z));
						pointWl_wlpart.Insert(i, new PointXZ(w.X, pointWl_wlpart[i - 1].Z));
						break;
					}
				}
			}

			List<PointXZ> pointWl = new List<PointXZ>();
			if (pointWl_wlpart.Count > 0) { pointWl = CreateNewWaterPointsListFromSeepageIsocurve(pointWl_wlpart, stage); }

			return pointWl;
        }

        #region Critical Surface Results Interface From UI

        /// <summary>
        /// Z at the start of the first slice and at the end of the last slice, or (0, 0) when there
        /// are no slices.
        /// </summary>
        public Tuple<double, double> GetCriticalSurfaceZboundaries(SlopeStabilityResults result)
		{
			int count = result.SlicePropertiesList.Count;
            if (count > 0)
			{
                double zMin = result.SlicePropertiesList[0].Z_Initial_CS.Value.Value;
                double zMax = result.SlicePropertiesList[count - 1].Z_Final_CS.Value.Value;
                return new Tuple<double, double> (zMin, zMax);
            }
			else
			{
                return new Tuple<double, double>(0.0f, 0.0f);
            }
		}

        /// <summary>
        /// Returns the chosen quantity along the surface as (X, value) pairs plus the largest
        /// absolute value. EI and XI use slice interfaces: each slice's left value at its initial
        /// X, then the last slice's right value at its final X, so n slices give n+1 pairs. SM and
        /// NP divide mobilized shear or base normal reaction by the slice base length DeltaL and
        /// place it at the base midpoint X.
        /// </summary>
        public Tuple<List<ParatiePlus.Util.CoordinateValuePair>, double> GetCriticalSurfaceForces(SlopeStabilityResults result, SlopeStabilityCriticalSurfaceForce type)
        {
            List<ParatiePlus.Util.CoordinateValuePair> coordValue = new List<ParatiePlus.Util.CoordinateValuePair>();
            int count = result.SlicePropertiesList.Count;
            double maxValue = 0.0f;


            #region Switch to modify source here

            if (count > 0)
			{
				switch (type)
				{
					case SlopeStabilityCriticalSurfaceForce.EI: //Active Passive Wedge
						for (int i = 0; i < count; i++)
						{
							coordValue.Add(new ParatiePlus.Util.CoordinateValuePair
								(result.SlicePropertiesList[i].X_Initial_CS.Value.Value, result.SlicePropertiesList[i].El.Value.Value));
						}
						coordValue.Add(new ParatiePlus.Util.CoordinateValuePair
							(result.SlicePropertiesList[count - 1].X_Final_CS.Value.Value, result.SlicePropertiesList[count - 1].Er.Value.Value));
						break;
					case SlopeStabilityCriticalSurfaceForce.XI: //Active Passive Wedge
						for (int i = 0; i < count; i++)
						{
							coordValue.Add(new ParatiePlus.Util.CoordinateValuePair
								(result.SlicePropertiesList[i].X_Initial_CS.Value.Value, result.SlicePropertiesList[i].Xl.Value.Value));
						}
						coordValue.Add(new ParatiePlus.Util.CoordinateValuePair
							(result.SlicePropertiesList[count - 1].X_Final_CS.Value.Value, result.SlicePropertiesList[count - 1].Xr.Value.Value));
						break;
					case SlopeStabilityCriticalSurfaceForce.SM: //It's different for other methods
						for (int i = 0; i < count; i++)
						{
							coordValue.Add(new ParatiePlus.Util.CoordinateValuePair
								(result.SlicePropertiesList[i].MiddleBottomPoint.X.Value.Value, result.SlicePropertiesList[i].MobilizedShear.Value.Value / result.SlicePropertiesList[i].DeltaL.Value.Value));
						}
						break;
					case SlopeStabilityCriticalSurfaceForce.NP:
						for (int i = 0; i < count; i++)
						{
							coordValue.Add(new ParatiePlus.Util.CoordinateValuePair
								(result.SlicePropertiesList[i].MiddleBottomPoint.X.Value.Value, result.SlicePropertiesList[i].BaseNormalReaction.Value.Value / result.SlicePropertiesList[i].DeltaL.Value.Value));
						}
						break;
					default:
						break;
				}
			}
			#endregion

			//Loop to set the maxValue
			for (int i = 0; i < count; i++)
            {
				if (Math.Abs(coordValue[i].Value) > maxValue)
				{
					maxValue = Math.Abs(coordValue[i].Value);
				}
			}
			return new Tuple<List<ParatiePlus.Util.CoordinateValuePair>, double> (coordValue, maxValue);
		}



        #endregion

		/// <summary>
		/// Reflects the singleRun argument of the last RunAnalysis call.
		/// </summary>
		public bool IsSingleRun()
		{
			return this.SingleRun;
		}

		/// <summary>
		/// True after StopAnalysis cancelled a busy run, until a run starts with singleRun false.
		/// </summary>
		public bool IsCancelled()
		{
            return this.CancelledByUser;
        }

		/// <summary>
		/// Empties, in place, any stored list in which some result has a slice with a non-zero Fx,
		/// and sends INVALIDATED for that stage and design assumption. Keys stay, so later lookups
		/// find an empty list. If anything was emptied, the user is warned once and a SET_CURRENT
		/// event for the current stage is sent.
		/// </summary>
		public void CheckSlopeStabilityResults()
		{
            bool showUserMessage = false; 
			foreach (KeyValuePair<int, Dictionary<int, List<SlopeStabilityResults>>> dictStage in resultsByStageIdAndByDesignAssumption)
			{
				bool resetAllDA = false; 
				foreach (KeyValuePair<int, List<SlopeStabilityResults>> dictDA in dictStage.Value)
				{
					foreach (SlopeStabilityResults results in dictDA.Value)
					{
						// Fx counts only when it has a value other than 0; a null Fx or a missing
						// value is ignored.
						if (results.SlicePropertiesList.Where(x => x.Fx != null && x.Fx.Value.HasValue && !(x.Fx.Value.Value == 0)).ToList().Count > 0)
                        {
							resetAllDA = true;
                        }
					}
					if(resetAllDA)
					{
						dictDA.Value.Clear();
                        resetAllDA = false;
                        showUserMessage = true;
                        SlopeStabilityAnalysisMessageTO resultTO = new SlopeStabilityAnalysisMessageTO();
                        resultTO.AnalyzedStage = ServiceLocator.MainModelService.GetStageById(dictStage.Key);
                        resultTO.AnalyzedDesignAssumption = ServiceLocator.MainModelService.GetDesignAssumptionById(dictDA.Key);
                        logger.Debug("EVENT SND - Slope Stability Analysis invalidated - INVALIDATED");
                        WeakReferenceMessenger.Default.Send(new SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>(SlopeStabilityAnalysisEventType.INVALIDATED, resultTO));
                    }
                }
			}
			if (showUserMessage)
			{
				System.Windows.MessageBox.Show(System.Windows.Application.Current?.MainWindow, ParatiePlusLocalization.SlopeStabilityResultsRes.MessageBox_InvalidateSlopeStabilityResults, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                logger.Debug("EVENT SND - Stage - SET_CURRENT");
                WeakReferenceMessenger.Default.Send(new Event.Event<Stage>(Event.EventType.SET_CURRENT, ServiceLocator.ApplicationService.CurrentStage));
            }
		}
    }
}
