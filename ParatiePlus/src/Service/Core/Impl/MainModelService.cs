/*
 * Holds the currently loaded project and applies edits to it. Each edit is announced through
 * WeakReferenceMessenger as an Event of ADD or MODIFY, so views can refresh. SetProject installs a
 * project, rebuilds catalogs, default and registered sections and per-section analysis data, then
 * selects the first stage and assumption and clears undo history. Saving writes every part of the
 * state as a separate file into a temporary folder, optionally adds results, then zips that folder
 * into the project file and deletes it. Several members read _project directly, so a project must
 * have been passed to SetProject before they are used.
 */
using CommunityToolkit.Mvvm.Messaging;
using FormulasLibrary;
using GuiLabs.Undo;
using ICSharpCode.SharpZipLib.Zip;
using log4net;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using OxyPlot.Wpf;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using static ParatiePlusLocalization.GlobalRes;
using StageActiveFlag = ParatiePlus.Command.StageActiveFlag;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Core.Impl
{
	/// <summary>
	/// Manage the model and the operation which manipulate the model.
	/// Register and Send Event to cooperating subscriber for update GUI.
	/// </summary>
	public partial class MainModelService : IMainModelService
	{
		/// <summary>
		/// The project being edited; it stays null until SetProject receives a non-null project,
		/// and is replaced only there.
		/// </summary>
		private Project _project;
		private RebarDiameterCatalogTO _rebarDiameterCatalogForUS;
		private RebarDiameterCatalogTO _rebarDiameterCatalogForEU;
		private StrandDiameterCatalogTO _strandDiameterCatalog;
		/// <summary>
		/// Progress windows created once with the service and reused: each is shown and hidden
		/// around one slow phase of SaveProject.
		/// </summary>
		private SaveVspResultsView saveVspMessageBox = new SaveVspResultsView();
		private SaveResultsView saveMessageBox = new SaveResultsView();
		private AssemblingPplusFileView assemblingMessageBox = new AssemblingPplusFileView();
		private SaveSeepageResultsView saveSeepageMessageBox = new SaveSeepageResultsView();

		/// <summary>
		/// The UOM change handler is invoked directly once before registering, so the initial unit
		/// setup happens even though no message has been sent yet; later UserRequestTO events reach
		/// it through the messenger.
		/// </summary>
		public MainModelService()
		{
			logger.Debug("constructor MainModelService");
			UserRequestEventHandler(this, new Event<UserRequestTO>(EventType.MODIFY, new UserRequestTO(UserRequestTypeEnum.UOM_CHANGE)));
			WeakReferenceMessenger.Default.Register<Event<UserRequestTO>>(this, UserRequestEventHandler);
			ModelModified = false;
		}

		public bool Notify { get; set; } = true;
		/// <summary>
		/// Written through SetModelModified, which also broadcasts the project; SaveProject clears
		/// it only after the archive is created.
		/// </summary>
		public bool ModelModified { get; set; }

		/// <summary>
		/// Static, so every instance shares one undo history; SetProject clears it so undo never
		/// reaches back into a previously loaded project.
		/// </summary>
		public static ActionManager ActionManager
		{
			get { return actionManager; }
		}

		/// <summary>
		/// To change active flag for the requested StageActiveFlag
		/// </summary>
		public void ModifyStageActiveFlag(List<StageActiveFlag> list)
		{
			// Each flag names a model object and a stage: the container for the object's runtime
			// type is taken from the stage's design section, the object's per-stage entry is
			// looked up and its Active is set. Both lookups go through dynamic so the indexers
			// resolve against the concrete runtime types.
			foreach (StageActiveFlag item in list)
			{
				Type t = item.Object.GetType();
				dynamic obj = Convert.ChangeType(item.Object, t);
				dynamic dr = ((dynamic)item.Stage.Parent.GetContainerByType(t))[obj];
				dr[item.Stage].Active = item.Active;
			}
			logger.Debug("EVENT SND - Stage Active flag - MODIFY");
			// One MODIFY event with a null payload is sent after the whole list, so listeners
			// refresh once rather than per flag, even for an empty list.
			WeakReferenceMessenger.Default.Send(new Event<StageActiveFlag>(EventType.MODIFY, null));
		}

		/// <summary>
		/// Add a new DesignSection
		/// </summary>
		public void AddDesignSection(DesignSection designSection, int index)
		{
			// Index -1 or any index at or past the end appends; with 3 sections, index 3 or 7
			// appends while index 1 inserts before the current second one. Other negative values
			// reach Insert, which throws ArgumentOutOfRangeException. Both branches send the same
			// ADD event.
			if (index == -1 || index >= _project.DesignSectionList.Count)
			{
				logger.Debug("AddDesignSection(" + designSection + ")");
				_project.DesignSectionList.Add(designSection);
				logger.Debug("EVENT SND - DesignSection Event - ADD");
				WeakReferenceMessenger.Default.Send(new Event<DesignSection>(EventType.ADD, designSection));
			}
			else
			{
				logger.Debug("AddDesignSection(" + designSection + ")");
				_project.DesignSectionList.Insert(index, designSection);
				logger.Debug("EVENT SND - DesignSection Event - ADD");
				WeakReferenceMessenger.Default.Send(new Event<DesignSection>(EventType.ADD, designSection));
			}
		}

		public void Test_MoveTieBackDefault()
		{
		}

		public Project GetProject()
		{
			return _project;
		}

		public void SetProject(Project project)
		{
			// A null project is ignored: nothing changes and no event is sent.
			if (project != null)
			{
				_project = project;
				// Sends a Project MODIFY event before the ADD sent below.
				SetModelModified(false);
				AddSoilsCatalogueFile();
				AddMaterialsFavoritesFile();
				ReadRebarDiameterCatalogs();
				ReadStrandDiameterCatalog();
				CreateDefaultTieBackSection();
				CreateDefaultAnnularRingSection();
				CreateDefaultWalerSection();
				CreateDefaultStrutSection();
				CreateDefaultSlabSection();
				CreateDefaultRakerSection();

				// Steel sections of the three handled beam types and any sheet pile profile of
				// each general section are registered with SectionService; other beam types are
				// passed over.
				foreach (GeneralSection section in _project.GeneralSectionList)
				{
					if (section.SteelSection != null)
					{
						switch (section.SteelSection.Type)
						{
							case BeamTypeEnum.IBeam:
								ServiceLocator.SectionService.AddIBeamSection(section.SteelSection);
								break;
							case BeamTypeEnum.OBeam:
								ServiceLocator.SectionService.AddOBeamSection(section.SteelSection);
								break;
							case BeamTypeEnum.CBeam:
								ServiceLocator.SectionService.AddCBeamSection(section.SteelSection);
								break;
						}
					}

					if (section.SheetPileProfile != null)
					{
						ServiceLocator.SectionService.AddSheetPileSection(section.SheetPileProfile);
					}
				}

				foreach (DesignSection designSection in _project.DesignSectionList)
				{
					// A nominal design assumption is appended to every design section on each
					// call, which also guarantees DesignAssumptionList[0] exists below.
					designSection.DesignAssumptionList.Add(ServiceLocator.DesignAssumptionService.CreateNominalDesignAssumption());

					foreach (Stage stage in designSection.StageList)
					{
						CutLayers(stage);
					}

					// Any loaded stratigraphy is replaced by a new one with a fresh guid before
					// defaults are applied.
					designSection.AnalysisStratigraphy = new AnalysisStratigraphy(GuidGenerator.GenerateNewGuid());

					SetDefaultAnalysisStratigraphy(designSection); // Patch to set the default value of the Analyze stratigraphy object if loaded from an old version of the Paratie Plus file.
				}

				logger.Debug("EVENT SND - Project Event - ADD");
				// Sent only after all preparation, so subscribers receive a complete model.
				WeakReferenceMessenger.Default.Send(new Event<Project>(EventType.ADD, _project));

				ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
				// Requires at least one design section with at least one stage; an empty list
				// throws here, after the ADD event has been sent.
				ServiceLocator.ApplicationService.CurrentStage = _project.DesignSectionList[0].StageList[0];
				ServiceLocator.ApplicationService.CurrentDesignAssumption = _project.DesignSectionList[0].DesignAssumptionList[0];

				actionManager.Clear();
			}
		}

		public void SetUom(UomSystemEnum newUom)
		{
			// Without a project nothing happens. The previous system is recorded before being
			// overwritten so the conversion receives both the old and the new system.
			if (_project != null)
			{
				Environment.PreviousUomSystem = Environment.CurrentUomSystem;
				Environment.CurrentUomSystem = newUom;

				UomChangeManager.ChangeProjectUom(_project, Environment.PreviousUomSystem.Value, Environment.CurrentUomSystem);
				// Formula tolerance and Clipper2 precision are then switched to match the new
				// units.
				FormulasLibrary.FormulasLibrary.SetTolerance(newUom);
				ModelAnalyzerConstants.SetPrecisionForClipper2(newUom);

				UserRequestTO userRequest = new UserRequestTO(UserRequestTypeEnum.UOM_CHANGE);
				logger.Debug("EVENT SND - UserRequestTO (UOM_CHANGE) - MODIFY");
				// Broadcasts UOM_CHANGE, which the handler registered in the constructor also
				// receives.
				WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, userRequest));
			}
		}


		/// <summary>
		/// Modify ProjectInfo of current project
		/// </summary>
		public void ModifyProjectInfo(ProjectInfo projectInfo)
		{
			logger.Debug("ModifyProjectInfo");
			// No null check: calling this before SetProject throws.
			_project.ProjectInfo = projectInfo;
			logger.Debug("EVENT SND - ProjectInfo Event - MODIFY");
			WeakReferenceMessenger.Default.Send(new Event<ProjectInfo>(EventType.MODIFY, projectInfo));
		}

		/// <summary>
		/// To set if model is modified
		/// </summary>
		public void SetModelModified(bool modified)
		{
			// The event below is sent even when the flag did not change, so listeners re-read
			// state on every call.
			if (ModelModified != modified)
			{
				ModelModified = modified;
			}
			logger.Debug("EVENT SND - Project Event - MODIFY");
			WeakReferenceMessenger.Default.Send(new Event<Project>(EventType.MODIFY, _project));
		}

		public void SaveProcedure(bool saveResults)
		{

			SaveFileDialog dialog = new SaveFileDialog();

			// Initial folder preference: the current project file's folder, else the configured
			// projects folder, else a Projects folder under UserData.
			if (!String.IsNullOrEmpty(ServiceLocator.ApplicationService.PathFileProject))
			{
				dialog.InitialDirectory = Path.GetDirectoryName(ServiceLocator.ApplicationService.PathFileProject);
			}
			else if (!string.IsNullOrWhiteSpace(ServiceLocator.ApplicationService.Setting.ProjectsFolder))
			{
				dialog.InitialDirectory = ServiceLocator.ApplicationService.Setting.ProjectsFolder;
			}
			else
			{
				dialog.InitialDirectory = ServiceLocator.ApplicationService.UserData + "\\Projects";
			}



			dialog.FileName = GlobalRes.ProjectSaveAs_DefaultFileName;

			ProjectInfo projInfo = ServiceLocator.MainModelService.GetProjectInfo();
			// A non-blank project name replaces the default file name after trimming; "  Wall A "
			// becomes "Wall A".
			if (projInfo?.Name != null && projInfo.Name.Trim().Length != 0)
			{
				dialog.FileName = projInfo.Name.Trim();
			}

			dialog.DefaultExt = ServiceLocator.ApplicationService.ProjectExtension;
			dialog.Filter = GlobalRes.ProjectSaveAs_Filter;

			bool? result = dialog.ShowDialog();

			// Cancelling or closing the dialog returns without saving or invalidating anything.
			if (result == true)
			{
				// Set before saving; SaveProject overwrites it with the archive path once the zip
				// succeeds.
				ServiceLocator.ApplicationService.PathFileProject = dialog.FileName;
				ServiceLocator.MainModelService.SaveProject(dialog.FileName, saveResults);

				DesignSection currentDesignSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
				DesignAssumption currentDesignAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;

				// Se sono presenti risultati di analisi validi, invalido quei risultati. Per ora viene invalidata la sola sezione corrente.				
				if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(currentDesignSection, currentDesignAssumption))
				{
					ServiceLocator.AnalysisService.InvalidateAnalysisResults(currentDesignSection, true);
					ServiceLocator.VerificationService.InvalidateVerificationResults(currentDesignSection);
				}

				// These invalidations run after every confirmed save, whether or not the current
				// section had valid results.
				ServiceLocator.ImageService.Invalidate();
				ServiceLocator.FiltrationService.InvalidateAnalysisResults();

				ServiceLocator.SlopeStabilityService.InvalidateResultOnAllDesignSection();
			}
		}

		/// <param name="fileName">Full path and name of the file to create (result of the dialog)</param>
		public void SaveProject(string fileName, bool saveResults)
		{

			// The current stage id is stored, or -1 when no stage is current.
			ProjectData projectData = new ProjectData(_project.ProjectInfo.Name, _project.ProjectInfo.PreparedBy, _project.ProjectInfo.Description, ServiceLocator.ApplicationService.CurrentStage == null ? -1 : ServiceLocator.ApplicationService.CurrentStage.Id, _project.ProjectInfo.Structure);

			// I report sono salvati su quest'altro file
			ReportOptions reportOptions = ServiceLocator.ApplicationService.ReportOptions;

			List<Tuple<int, int>> indEnvSelection = ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope;

			XmlViewInfo viewinfo = new XmlViewInfo();
			viewinfo.rememberResults = ServiceLocator.ApplicationService.MenuRememberResults;
			viewinfo.summaryViewInfo = ServiceLocator.ApplicationService.ParatieSummaryViewInfo.ToList();
			viewinfo.viewInfo = ServiceLocator.ApplicationService.ParatieViewInfo.ToList();
			viewinfo.foSContourLegendViewInfo = ServiceLocator.ApplicationService.FoSContourLegendViewInfo;
			viewinfo.soilTableSummaryViewInfo = ServiceLocator.ApplicationService.SoilTableSummaryViewInfo;


			XmlWriter projWriter = null;
			XmlWriter dataWriter = null;
			XmlWriter repOptionsWriter = null;
			XmlWriter envelopeSelectionWriter = null;
			XmlWriter viewWriter = null;

			// Staging folder: every file below is written here and then zipped as the whole
			// archive content.
			String tmpFolder = ServiceLocator.ApplicationService.TemporaryFolder + "\\temp";
			String folder = Path.GetDirectoryName(fileName);

			try
			{
				Directory.CreateDirectory(tmpFolder);
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = "\t";
				System.Collections.Generic.List<Type> knownTypes = GetKnownTypeListForProject();

				// PreserveObjectReferences writes shared and cyclic references in the project
				// graph as references instead of duplicating objects; the known types allow
				// derived model types to serialize; the item limit is lifted for large graphs.
				DataContractSerializerSettings DCSsettings = new DataContractSerializerSettings
				{
					KnownTypes = knownTypes,
					MaxItemsInObjectGraph = int.MaxValue,
					PreserveObjectReferences = true
				};

				DataContractSerializer projSerializer = new DataContractSerializer(typeof(Project), DCSsettings);
				projWriter = XmlWriter.Create(Path.Combine(tmpFolder, "proj.xml"), settings);

				DataContractSerializer dataSerializer = new DataContractSerializer(typeof(ProjectData));

				// save project
				projSerializer.WriteObject(projWriter, _project);
				dataWriter = XmlWriter.Create(Path.Combine(tmpFolder, "data.xml"), settings);
				dataSerializer.WriteObject(dataWriter, projectData);

				// Report options and envelope selection are written only when non-null, so the
				// archive can lack those entries.
				if (reportOptions != null)
				{
					DataContractSerializer repOptionsSerializer = new DataContractSerializer(typeof(ReportOptions));
					repOptionsWriter = XmlWriter.Create(Path.Combine(tmpFolder, "report_options.xml"), settings);
					repOptionsSerializer.WriteObject(repOptionsWriter, reportOptions);
				}

				if (indEnvSelection != null)
				{
					DataContractSerializer envSelectionSerializer = new DataContractSerializer(typeof(List<Tuple<int, int>>));
					envelopeSelectionWriter = XmlWriter.Create(Path.Combine(tmpFolder, "envelope_selection.xml"), settings);
					envSelectionSerializer.WriteObject(envelopeSelectionWriter, indEnvSelection);
				}

				DataContractSerializer viewSerializer = new DataContractSerializer(typeof(XmlViewInfo));
				viewWriter = XmlWriter.Create(Path.Combine(tmpFolder, "view_info.xml"), settings);
				viewSerializer.WriteObject(viewWriter, viewinfo);

				string paramsPath = Path.Combine(tmpFolder, "thumb.jpg");
				ServiceLocator.ApplicationService.TakeThumbnail(paramsPath);

				// Copy of version file
				String versionFilePath = Path.Combine(tmpFolder, "version.txt");
				File.Copy(ServiceLocator.ApplicationService.VersionFilePath, versionFilePath, true);

				// Results are optional; slope stability and seepage results each get their own
				// file and a progress window while being written.
				if (saveResults)
				{
					SaveResults(tmpFolder);

					// Saving slope stability results
					if (ServiceLocator.SlopeStabilityService.AreResultsPresentInProject())
					{
						saveVspMessageBox.Show();
						ServiceLocator.SlopeStabilityService.SaveResults(settings, tmpFolder, "vsp_results.xml");
						saveVspMessageBox.Hide();

					}
					if (ServiceLocator.FiltrationService.ArePresentResultsInProject())
					{
						saveSeepageMessageBox.Show();
						// Appel a la methode pour sauvegarder les resultats obtenus par analyse de filtration
						ServiceLocator.FiltrationService.SaveResults(settings, tmpFolder, "seepage_results.xml");
						saveSeepageMessageBox.Hide();
					}
				}

			}
			catch (Exception ex)
			{
				logger.Error("SaveProject Exception. ", ex);
				// Errors are logged and rethrown, so the zip phase is skipped; the finally block
				// still closes, and so flushes, each writer that was created.
				throw;
			}
			finally
			{
				if (projWriter != null)
				{
					projWriter.Close();
				}

				if (dataWriter != null)
				{
					dataWriter.Close();
				}

				if (repOptionsWriter != null)
				{
					repOptionsWriter.Close();
				}

				if (envelopeSelectionWriter != null)
				{
					envelopeSelectionWriter.Close();
				}

				if (viewWriter != null)
				{
					viewWriter.Close();
				}
			}

			// Message for zip phase only if slope stability OR
			// FIltration is present
			if (ServiceLocator.SlopeStabilityService.AreResultsPresentInProject() || ServiceLocator.FiltrationService.ArePresentResultsInProject())
			{
				assemblingMessageBox.Show();
			}

			// The archive keeps the chosen folder and base name but always gets the project
			// extension: "site.txt" becomes "site" plus that extension.
			string pathParatie = folder + "\\" + Path.GetFileNameWithoutExtension(fileName) + ServiceLocator.ApplicationService.ProjectExtension;

			FastZip fastZip = new FastZip();
			fastZip.CreateEmptyDirectories = true;
			try
			{
				// Recursive, with an empty filter, so every staged file goes in. Only after a
				// successful zip are the staging folder deleted, the path and keys updated and the
				// modified flag cleared; any failure just shows a warning and leaves the flag set.
				fastZip.CreateZip(pathParatie, tmpFolder, true, "");
				Directory.Delete(tmpFolder, true);
				ServiceLocator.ApplicationService.PathFileProject = pathParatie;
				// aggiornamento chiavi
				UpdateKeys(pathParatie);
				SetModelModified(false);
			}
			catch (Exception)
			{
				MessageBox.Show(SaveError_Message, SaveError_Caption, MessageBoxButton.OK, MessageBoxImage.Warning);
			}

			// Hide dialog if slope stability OR
			// FIltration is present
			if (ServiceLocator.SlopeStabilityService.AreResultsPresentInProject() || ServiceLocator.FiltrationService.ArePresentResultsInProject())
			{
				assemblingMessageBox.Hide();
			}
		}


		public void SaveResults(string folder)
		{
			//Creo la cartella dei risultati

			var _parentFolder = Path.Combine(folder, "results");
			// Other variables.

			bool result = false;
			bool resultCaver = false;
			bool resultSteelworld = false;
			bool resultTruss = false;
			bool resultTieback = false;
			bool resultImage = false;

			// Each service writes its results into a shared results subfolder and reports whether
			// it wrote anything.
			Directory.CreateDirectory(_parentFolder);
			result = ServiceLocator.AnalysisService.SaveResult(_parentFolder);
			resultCaver = ServiceLocator.VerificationService.SaveCaverResult(_parentFolder);
			ServiceLocator.VerificationService.SaveWalerCaverResult(_parentFolder);
			resultSteelworld = ServiceLocator.VerificationService.SaveSteelworldResult(_parentFolder);
			resultTruss = ServiceLocator.VerificationService.SaveWalerTrussResult(_parentFolder);
			resultTieback = ServiceLocator.VerificationService.SaveTiebackResult(_parentFolder);
			resultImage = ServiceLocator.ImageService.Save(_parentFolder);

			// When no reported save wrote anything, the folder is removed so the archive has no
			// empty results entry.
			if (!result && !resultCaver && !resultSteelworld && !resultTruss && !resultTieback && !resultTruss && !resultImage)
			{
				Directory.Delete(_parentFolder, true);
			}
		}

		private async Task CheckRelease()
		{
			string urlCheck = "https://www.vendor.example/paratie-plus-homepage";

			DateTime currentDateTime = DateTime.Now;
			DateTime previousDateTime = DateTime.MinValue;
			// The first line of this file that parses as a date is the last check time; with no
			// file or no parsable line, previousDateTime stays DateTime.MinValue, since a failed
			// TryParse sets it to that, so the check runs.
			string lastUpdate = Path.Combine(ServiceLocator.ApplicationService.DataFolderPath, "lastUpdate");
			if (File.Exists(lastUpdate))
			{
				var lines = File.ReadLines(lastUpdate);
				foreach (string line in lines)
				{
					if (DateTime.TryParse(line, out previousDateTime))
					{
						break;
					}
				}
			}

			var diff = currentDateTime - previousDateTime;
			// Days counts whole days, so the external checker runs at most once per 24 hours.
			if (diff.Days >= 1)
			{
				var remoteExe = Path.Combine(ServiceLocator.ApplicationService.InstallDir, ServiceLocator.ApplicationService.MajorReleaseNumber(), "CheckRelease.exe");
				// Arguments: the product name, the quoted version file path, the check address and
				// a debug flag.
				var args = "ParatiePlus \"" + ServiceLocator.ApplicationService.VersionFilePath + "\" " + urlCheck + " debug";
				var p = new ProcessAsync(remoteExe, args);
				try
				{
					Console.WriteLine(await p.Run(null));
					// The timestamp is written only after the run completes; any exception is
					// ignored and leaves the old timestamp, so the next call tries again.
					File.WriteAllText(lastUpdate, currentDateTime.ToString());
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
