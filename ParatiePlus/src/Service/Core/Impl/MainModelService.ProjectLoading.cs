/*
 * Opens a saved project archive and rebuilds the in-memory model from it. If auto-save is on, it
 * first copies the archive to a backup, then checks the license, extracts the zip into a temporary
 * folder and deserializes the project XML into `_project`. Next it reads the optional companion
 * files: the opened stage, report options, envelope selections, view settings and the writer's
 * version. It then repairs the model in place (orphaned walers, waler stage data that disagrees
 * with its host element, disabled walls, elements with invalid sections) and loads any stored
 * analysis results. Other components hear of the project through messenger events: ADD once it is
 * read, and LOADED at the end unless a permission error closes it again.
 */
using ActiproSoftware.Windows;
using ClosedXML.Excel;
using CommunityToolkit.Mvvm.Messaging;
using ICSharpCode.SharpZipLib.Zip;
using log4net;
using netDxf.Entities;
using ParatiePlus.Command;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using ParatieAnalysis;
using ParatieAnalysis.Utils;
using ParatiePlusModelChecker;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml;
using System.Xml.Serialization;
using SeepageAnalysis;
using System.IO.Compression;
using System.Windows.Controls;
using VerificationModule;
using QuaveVia;
using System.Windows.Threading;
using System.Threading.Tasks;
using Clipper2Lib;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows;
using System.Xml.Linq;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Provides implementations of methods potentially bound to a view so that they
    /// are accessible by a class implementing <c>IMainModelService</c>.
    /// </summary>
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Driver for opening project and load analysis
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <returns>The async task</returns>
        public async Task LoadProject(string fileName)
        {
            // Static flag on StageViewModel, raised before any model state changes; this method
            // does not lower it on any path.
            Drawing.ViewModel.StageViewModel.IsLoadingProject = true;

            //Salvataggio automatico progetto Backup
            if (ServiceLocator.ApplicationService.Setting.AutoSave != ParatiePlus.Settings.SaveEnum.No.ToString())
            {
                // The backup name is cut at the last ".pplus" occurrence, so "D:\jobs\wall.pplus"
                // becomes "D:\jobs\wall.bak". A name without ".pplus" gives index -1, and
                // Substring throws before the try block starts, so the exception reaches the
                // caller directly.
                int index = fileName.LastIndexOf(@".pplus");
                string fileNameBackUp = fileName.Substring(0, index) + ".bak";
                if (File.Exists(fileNameBackUp))
                {
                    // File.Copy without an overwrite argument throws when the target exists, so an
                    // older backup is deleted first.
                    File.Delete(fileNameBackUp);
                }
                File.Copy(fileName, fileNameBackUp);
            }

            // True only when the CHECKRELEASE environment variable is set; it forces the release
            // check below even where the version and start-up conditions would skip it.
            bool isTestRelease = false;

            if (System.Environment.GetEnvironmentVariable("CHECKRELEASE") != null)
            {
                // ToUpperInvariant makes the comparison case-insensitive, so "yes", "Yes", "si"
                // and "SI" all enable the check, and any other value leaves it off.
                if (System.Environment.GetEnvironmentVariable("CHECKRELEASE").ToUpperInvariant() == "YES" || System.Environment.GetEnvironmentVariable("CHECKRELEASE").ToUpperInvariant() == "SI")
                {
                    isTestRelease = true;
                }
            }

            // Undo history, the identifier generator and the modified flag are reset before
            // reading, so the loaded project starts clean. Repairs made further down set the
            // modified flag back to true when they change file content.
            CommandManager.ClearActionUndoRedu();
            GuidGenerator.Reset();
            SetModelModified(false);

            // Set only when a JustVSP application meets a project it may not open. It then skips
            // the companion files, catalog alignment and post-load checks, and makes the method
            // close the project instead of announcing it.
            bool errorInLoadingPermision = false;

            // The streams are declared outside the try so the finally block can close whichever
            // one a failing ReadObject left open. Each is nulled after a normal close so it is not
            // closed twice.
            FileStream fs = null, fs1 = null, fs2 = null, fs3 = null;

            // <extracting into tempdir>
            var local_tempdir = System.IO.Path.GetDirectoryName(fileName);

            // Every archive entry is extracted into a "temp" subfolder of the application's
            // temporary folder, which is deleted again at the end of a normal load.
            var all_produced_files_temp_path = System.IO.Path.Combine(ServiceLocator.ApplicationService.TemporaryFolder, "temp");

            // deduced filenames in tempdir
            var proj_filename = System.IO.Path.Combine(all_produced_files_temp_path, "proj.xml");
            // Expected entry names inside the archive. Only proj.xml is required: without it the
            // load stops. A missing data.xml or version.txt only shows an error message, and the
            // other files are skipped silently when absent.
            var data_filename = System.IO.Path.Combine(all_produced_files_temp_path, "data.xml");
            var report_options_filename = System.IO.Path.Combine(all_produced_files_temp_path, "report_options.xml");
            var design_assumption_filename = System.IO.Path.Combine(all_produced_files_temp_path, "envelope_selection.xml");
            var vsp_results_filename = System.IO.Path.Combine(all_produced_files_temp_path, "vsp_results.xml");
            var view_info_filename = System.IO.Path.Combine(all_produced_files_temp_path, "view_info.xml");
            var seepage_results_filename = System.IO.Path.Combine(all_produced_files_temp_path, "seepage_results.xml");
            var version_filename = System.IO.Path.Combine(all_produced_files_temp_path, "version.txt");

            // If the extracted archive contains a "results" folder, LoadResults reads stored
            // analysis results from it near the end of the try block.
            var results_dirname = System.IO.Path.Combine(all_produced_files_temp_path, "results");

            // The release check runs outside the start-up view when the integer major-minor
            // version is above 230, or whenever CHECKRELEASE forced it.
            if ((!ServiceLocator.ApplicationService.StartUpView && ServiceLocator.ApplicationService.MajorMinorIntVersionNumber > 230) || isTestRelease)
            {
                CheckRelease();
            }

            // Unlicensed use returns before any folder is created or extracted, so there is
            // nothing temporary to delete.
            if (!ServiceLocator.UsbKeyLicenseService.IsLicensed())
            {
                string caption = ParatiePlusLocalization.LicenseRes.Application;
                System.Windows.MessageBox.Show(ParatiePlusLocalization.LicenseRes.OperationNotAllowedWithoutLicense, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // </extracting into tempdir>

            Stage tempStage = null;

            // Any exception escaping this block is logged, the temporary folder is deleted and the
            // exception is rethrown. The finally block closes leftover streams and clears the log
            // view on every exit, early returns included.
            try
            {
                // <extracting into tempdir>
                Directory.CreateDirectory(all_produced_files_temp_path);

                // A null file filter passed to ExtractZip means every entry in the archive is
                // extracted.
                var fz = new FastZip();
                fz.ExtractZip(fileName, all_produced_files_temp_path, null);
                // </extracting into tempdir>

                if (File.Exists(proj_filename))
                {
                    fs = new FileStream(proj_filename, FileMode.Open);
                    var quotas = new XmlDictionaryReaderQuotas();
                    // The reader rejects XML nested deeper than 64 elements, and that failure
                    // lands in the catch around ReadObject. All other quotas keep their defaults.
                    quotas.MaxDepth = 64;
                    using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, quotas))
                    {
                        // The known-type list lets the serializer build derived classes stored in
                        // polymorphic members of the Project graph.
                        var serializer = new DataContractSerializer(typeof(Project), GetKnownTypeListForProject());
                        try
                        {
                            // With the second argument true, the root element name must match the
                            // Project data contract, or ReadObject throws.
                            _project = (Project)serializer.ReadObject(reader, true);
                        }
                        catch (Exception ex)
                        {
                            // A malformed project shows the exception text with a " _proj" marker
                            // and returns. The finally block still closes fs.
                            System.Windows.MessageBox.Show(GlobalRes.OpenFileError_Message + " _proj" + System.Environment.NewLine + ex.Message,
                            GlobalRes.OpenFileError_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        foreach (GeneralSection generalSection in _project.GeneralSectionList)
                        {
                            // Only SOLID_OR_PILES sections with an Offset concrete type are
                            // checked. When Permeable was never stored (null) and the section can
                            // be used for wall elements, it is set to true, and the model is
                            // marked modified because it now differs from the file.
                            if (generalSection.SectionType == WallSectionTypeEnum.SOLID_OR_PILES && generalSection.ConcreteSectionType == ConcreteSectionTypeEnum.Offset)
                            {
                                bool? permeable = generalSection.Permeable;
                                if (!permeable.HasValue && generalSection.IsAvailableForWallElement)
                                {
                                    generalSection.Permeable = true;
                                    ServiceLocator.MainModelService.SetModelModified(true);
                                }
                            }
                        }

                        // Ensures the missing-left-wall warning is shown at most once, however
                        // many design sections lack a left wall; every such section still gets a
                        // wall added.
                        bool first = true;
                        foreach (DesignSection designSection in _project.DesignSectionList)
                        {
                            if (designSection.WallLeft == null)
                            {
                                if (first)
                                {
                                    System.Windows.MessageBox.Show(GlobalRes.WallLeftNull, GlobalRes.OpenProjectWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
                                    first = false;
                                }
                                ServiceLocator.MainModelService.AddSecondWall(designSection);
                            }

                            // The Z degree of freedom is switched off for any design section that
                            // has at least one combined wall element, and the change marks the
                            // model modified.
                            if (designSection.AnalysisProperty.ZDofActive == true && ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsByDesignSection(designSection).Count > 0)
                            {
                                designSection.AnalysisProperty.ZDofActive = false;
                                ServiceLocator.MainModelService.SetModelModified(true);
                            }
                        }

                        _project.ProjectInfo.JustSlopeStabilityProject = false;

                        // Closed inside the using block and nulled, so the finally block skips it
                        // and fs can be reused for view_info.xml.
                        fs.Close();
                        fs = null;

                        // In JustVSP mode, a project not flagged as slope-stability-only is
                        // refused. The error flag is set and the rest of the load runs in its
                        // reduced form.
                        if (ServiceLocator.ApplicationService.JustVSP)
                        {
                            if (!_project.ProjectInfo.JustSlopeStabilityProject)
                            {
                                string caption = SystemErrorsRes.ProjectVspLoadError_Caption;
                                System.Windows.MessageBox.Show(SystemErrorsRes.ProjectVspLoadError_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                                errorInLoadingPermision = true;
                            }
                        }

                        if (!errorInLoadingPermision)
                        {
                            ServiceLocator.ApplicationService.State = StateEnum.SELECTION;
                            // The project's unit system is made current before the ADD event, so
                            // subscribers format values in the project's units.
                            ParatiePlusModel.Model.Environment.CurrentUomSystem = _project.ProjectUom;

                            logger.Debug("EVENT SND - Project Event - ADD");
                            WeakReferenceMessenger.Default.Send(new Event<Project>(EventType.ADD, _project));

                            //IncludeSeismicLoads dello STAGE
                            foreach (DesignSection designSection in _project.DesignSectionList)
                            {
                                // A seismic StageId of 0 is read as unset and replaced by the Id
                                // of the section's last stage. Last() throws when StageList is
                                // empty.
                                if (designSection.SeismicOptions.IncludeSeismicLoads && designSection.SeismicOptions.StageId == 0)
                                {
                                    designSection.SeismicOptions.StageId = designSection.StageList.Last().Id;
                                }
                            }
                        }
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(GlobalRes.OpenFileError_Message + " _proj",
                    GlobalRes.OpenFileError_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    // With no proj.xml there is nothing to load, so the extracted files are
                    // removed before returning.
                    Directory.Delete(all_produced_files_temp_path, true);
                    return;
                }

                // VSP results
                if (File.Exists(vsp_results_filename))
                {
                    // Slope-stability and seepage results are read whenever their files exist,
                    // even when errorInLoadingPermision is set.
                    ServiceLocator.SlopeStabilityService.LoadResults(all_produced_files_temp_path, "vsp_results.xml");
                }

                // Seepage results
                if (File.Exists(seepage_results_filename))
                {
                    ServiceLocator.FiltrationService.LoadResults(all_produced_files_temp_path, "seepage_results.xml");
                }

                if (!errorInLoadingPermision)
                {

                    if (File.Exists(data_filename))
                    {
                        fs1 = new FileStream(data_filename, FileMode.Open);
                        var quotas = new XmlDictionaryReaderQuotas();
                        using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs1, quotas))
                        {
                            var serializer = new DataContractSerializer(typeof(ParatiePlus.Util.ProjectData));
                            var openStage = (ParatiePlus.Util.ProjectData)serializer.ReadObject(reader, true);
                            // data.xml records the stage that was open at save time, and -1 means
                            // none. When the stored Id no longer matches a stage, the first stage
                            // of the first design section is used instead.
                            if (openStage.openedstage != -1)
                            {
                                tempStage = GetStageById(openStage.openedstage);
                                if (tempStage == null)
                                {
                                    tempStage = _project.DesignSectionList[0].StageList[0];
                                }
                                try
                                {
                                    ServiceLocator.ApplicationService.CurrentStage = tempStage;
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                            }
                        }
                        fs1.Close();
                        fs1 = null;
                    }
                    else
                    {
                        // A missing data.xml is reported, but the load continues with no stage
                        // selected from the file.
                        System.Windows.MessageBox.Show(GlobalRes.OpenFileError_Message + " _data",
                        GlobalRes.OpenFileError_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    if (File.Exists(report_options_filename))
                    {
                        fs2 = new FileStream(report_options_filename, FileMode.Open);
                        var quotas = new XmlDictionaryReaderQuotas();
                        using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs2, quotas))
                        {
                            var serializer = new DataContractSerializer(typeof(ParatiePlus.Util.ReportOptions));
                            var reportOptions = (ParatiePlus.Util.ReportOptions)serializer.ReadObject(reader, true);

                            // The whole ReportOptions object is replaced by the stored one.
                            ServiceLocator.ApplicationService.ReportOptions = reportOptions;
                        }
                        fs2.Close();
                        fs2 = null;
                    }

                    if (File.Exists(design_assumption_filename))
                    {
                        fs3 = new FileStream(design_assumption_filename, FileMode.Open);
                        var quotas = new XmlDictionaryReaderQuotas();
                        using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs3, quotas))
                        {
                            var serializer = new DataContractSerializer(typeof(List<Tuple<int, int>>));
                            var daeac = (List<Tuple<int, int>>)serializer.ReadObject(reader, true);

                            // Stored as pairs of design-assumption Id and stage Id that select the
                            // envelope. They are copied into a new list held by the application
                            // service.
                            ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope = new List<Tuple<int, int>>(daeac);
                        }
                        fs3.Close();
                        fs3 = null;
                    }

                    #region Result

                    // VSP results
                    if (File.Exists(vsp_results_filename))
                    {
                        ServiceLocator.SlopeStabilityService.LoadResults(all_produced_files_temp_path, "vsp_results.xml");
                    }
                    #endregion Result

                    if (File.Exists(view_info_filename))
                    {
                        // fs, closed after proj.xml was read, is reused here for the view
                        // settings.
                        fs = new FileStream(view_info_filename, FileMode.Open);
                        XmlViewInfo viewInfo = new XmlViewInfo();
                        var quotas = new XmlDictionaryReaderQuotas();
                        using (XmlDictionaryReader reader = XmlDictionaryReader.CreateTextReader(fs, quotas))
                        {
                            var serializer = new DataContractSerializer(typeof(XmlViewInfo));
                            try
                            {
                                // Any failure reading or applying view settings is swallowed by
                                // the empty catch. Settings assigned before the failure stay, and
                                // later ones keep their previous values.
                                viewInfo = (XmlViewInfo)serializer.ReadObject(reader, true);
                                ServiceLocator.ApplicationService.ParatieViewInfo = new ViewInfo(viewInfo.viewInfo);
                                string env = System.Environment.GetEnvironmentVariable("PARATIEPLUSVIEWINFO");
                                // Setting PARATIEPLUSVIEWINFO to "reset" (any case) discards the
                                // view info just loaded, so the saved layout is ignored.
                                if (env != null && env != string.Empty && env.ToUpper() == "RESET")
                                {
                                    ServiceLocator.ApplicationService.ResetViewInfo(true);
                                }
                                ServiceLocator.ApplicationService.ParatieSummaryViewInfo = new SummaryViewInfo(viewInfo.summaryViewInfo);
                                // Older files may have no rememberResults entry, so a fresh
                                // default object is used rather than null.
                                if (viewInfo.rememberResults == null)
                                {
                                    ServiceLocator.ApplicationService.MenuRememberResults = new RememberResults();
                                }
                                else
                                {
                                    ServiceLocator.ApplicationService.MenuRememberResults = viewInfo.rememberResults;
                                }
                                ServiceLocator.ApplicationService.FoSContourLegendViewInfo = viewInfo.foSContourLegendViewInfo;
                                ServiceLocator.ApplicationService.SoilTableSummaryViewInfo = viewInfo.soilTableSummaryViewInfo;
                            }
                            catch
                            {
                            }
                        }
                        fs.Close();
                        fs = null;
                    }

                    // get version of app that made this file
                    if (File.Exists(version_filename))
                    {
                        using (StreamReader sr = new StreamReader(version_filename))
                        {
                            string storedVersion = sr.ReadLine();
                            // Any difference from the running version, older or newer, runs the
                            // project converter with the stored version string. A ViewPort MODIFY
                            // event with no payload then refreshes the views. An empty version.txt
                            // makes ReadLine return null, and the Equals call then throws into the
                            // outer catch.
                            if (!storedVersion.Equals(ServiceLocator.ApplicationService.VersionNumber))
                            {
                                ProjectConverter.ConvertProject(_project, storedVersion);
                                logger.Debug("EVENT SND - ViewPort Event - MODIFY");
                                WeakReferenceMessenger.Default.Send(new Event<ViewPort>(EventType.MODIFY, null));
                            }
                        }
                    }
                    else
                    {
                        // A missing version.txt is reported, and no conversion is attempted.
                        System.Windows.MessageBox.Show(GlobalRes.OpenFileError_Message + " _version",
                        GlobalRes.OpenFileError_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    ServiceLocator.FiltrationService.InvalidateAnalysisResults(true);
                }

                // Only the Id of the remembered reference stage is kept, and the object reference
                // is dropped.
                if (ServiceLocator.ApplicationService.MenuRememberResults != null && ServiceLocator.ApplicationService.MenuRememberResults.SelectedReferenceStage != null)
                {
                    ServiceLocator.ApplicationService.MenuRememberResults.SelectedReferenceStageId = ServiceLocator.ApplicationService.MenuRememberResults.SelectedReferenceStage.Id;
                    ServiceLocator.ApplicationService.MenuRememberResults.SelectedReferenceStage = null;
                }

                // Correggo eventuali errori dei file precedenti
                foreach (DesignSection dsec in _project.DesignSectionList)
                {
                    // A tieback safety factor stored as exactly 1.35 under EC7 is reset to 1; any
                    // other value is left as is.
                    if (dsec.DesignProperty.TiebackSafetyCode == TiebackSafetyCode.EC7 && dsec.DesignProperty.TiebackSafetyFactor == 1.35)
                    {
                        dsec.DesignProperty.TiebackSafetyFactor = 1;
                    }

                    // visWaler records whether any anchor element in this section lost its waler
                    // link. toRemove first collects walers whose host element is null or no longer
                    // in the section.
                    bool visWaler = false;
                    List<Waler> toRemove = new List<Waler>();
                    foreach (BaseStructuralElement item in dsec.StructuralElementList)
                    {
                        if (item is Waler)
                        {
                            Waler w = item as Waler;
                            bool del = false;
                            if (w.StructuralElement == null)
                            {
                                del = true;
                            }
                            else
                            {
                                // A waler is orphaned when its host element is absent from the
                                // section list. It is only queued here, because removing items
                                // during this foreach would invalidate the enumeration.
                                if (!dsec.StructuralElementList.Contains(w.StructuralElement))
                                {
                                    del = true;
                                }
                            }
                            if (del)
                            {
                                toRemove.Add(w);
                            }
                        }
                        else if (item is TieBack)
                        {
                            TieBack tb = item as TieBack;
                            // Only links to walers already absent from the list are cut. A waler
                            // merely queued in toRemove is still in the list during this pass, so
                            // elements pointing at it keep their link.
                            if (tb.Waler != null)
                            {
                                if (!dsec.StructuralElementList.Contains(tb.Waler))
                                {
                                    tb.Waler = null;
                                    tb.HasWaler = false;
                                    visWaler = true;
                                }
                            }
                        }
                        else if (item is Strut)
                        {
                            Strut st = item as Strut;
                            if (st.Waler != null)
                            {
                                // Struts can carry two walers, and each is checked separately.
                                // Losing the first clears HasLeftWaler, losing the second clears
                                // HasRightWaler.
                                if (!dsec.StructuralElementList.Contains(st.Waler))
                                {
                                    st.Waler = null;
                                    st.HasLeftWaler = false;
                                    visWaler = true;
                                }
                            }
                            if (st.SecondWaler != null)
                            {
                                if (!dsec.StructuralElementList.Contains(st.SecondWaler))
                                {
                                    st.SecondWaler = null;
                                    st.HasRightWaler = false;
                                    visWaler = true;
                                }
                            }
                        }
                        else if (item is Spring)
                        {
                            Spring sp = item as Spring;
                            if (sp.Waler != null)
                            {
                                if (!dsec.StructuralElementList.Contains(sp.Waler))
                                {
                                    sp.Waler = null;
                                    sp.HasWaler = false;
                                    visWaler = true;
                                }
                            }
                        }
                        else if (item is Raker)
                        {
                            Raker rk = item as Raker;
                            if (rk.Waler != null)
                            {
                                if (!dsec.StructuralElementList.Contains(rk.Waler))
                                {
                                    rk.Waler = null;
                                    rk.HasWaler = false;
                                    visWaler = true;
                                }
                            }
                        }
                    }

                    // The warning appears once for each design section in which a link was cut, so
                    // several sections can produce several warnings.
                    if (visWaler)
                    {
                        ServiceLocator.MainModelService.SetModelModified(true);
                        System.Windows.MessageBox.Show(GlobalRes.WalerDeleted, GlobalRes.OpenProjectWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }

                    foreach (Waler item in toRemove)
                    {
                        dsec.StructuralElementList.Remove(item);
                    }
                    // Emptied so the same list can collect waler keys to drop from
                    // StageWalerDependentDataDictionary.
                    toRemove.Clear();

                    // Each waler's per-stage data must mirror the Active flags of its host
                    // element's per-stage data. A waler whose host has no such data is queued for
                    // removal, and a mismatch rebuilds the waler's data from the host.
                    foreach (Waler item in dsec.StageWalerDependentDataDictionary.Keys)
                    {
                        Dictionary<Stage, WalerStageDependentData> walerDependentDataCollection = dsec.StageWalerDependentDataDictionary[item];
                        // dynamic because the host data comes from four dictionaries with
                        // different value types (tieback, strut, spring, raker). Count,
                        // ContainsKey, the indexer and Active are resolved at run time.
                        dynamic structuralElementDependentData = null;

                        Type instance = null, dataType = null;
                        // A null host matches none of the type tests below, so the data stays null
                        // and the waler is queued at the null check.
                        BaseStructuralElement structuralElement = item.StructuralElement;
                        if (structuralElement is TieBack)
                        {
                            TieBack tb = structuralElement as TieBack;
                            instance = typeof(TieBack);
                            // Data is taken only when the host's waler really is this waler,
                            // compared by Id. If the host points to a different waler, the data
                            // stays null and this waler is queued.
                            if (tb.Waler != null && tb.Waler.Id == item.Id)
                            {
                                if (dsec.StageTieBackDependentDataDictionary.ContainsKey(tb))
                                {
                                    structuralElementDependentData = dsec.StageTieBackDependentDataDictionary[tb];
                                    dataType = dsec.StageTieBackDependentDataDictionary[tb].GetType();
                                }
                                else
                                {
                                    toRemove.Add(item);
                                }
                            }
                        }
                        else if (structuralElement is Strut)
                        {
                            Strut st = structuralElement as Strut;
                            instance = typeof(Strut);
                            if (st.Waler != null && st.Waler.Id == item.Id)
                            {
                                if (dsec.StageStrutDependentDataDictionary.ContainsKey(st))
                                {
                                    structuralElementDependentData = dsec.StageStrutDependentDataDictionary[st];
                                    dataType = dsec.StageStrutDependentDataDictionary[st].GetType();
                                }
                                else
                                {
                                    toRemove.Add(item);
                                }
                            }
                            // The second waler of a strut looks up the same strut dictionary as
                            // the first waler.
                            if (st.SecondWaler != null && st.SecondWaler.Id == item.Id)
                            {
                                if (dsec.StageStrutDependentDataDictionary.ContainsKey(st))
                                {
                                    structuralElementDependentData = dsec.StageStrutDependentDataDictionary[st];
                                    dataType = dsec.StageStrutDependentDataDictionary[st].GetType();
                                }
                                else
                                {
                                    toRemove.Add(item);
                                }
                            }
                        }
                        if (structuralElement is Spring)
                        {
                            Spring sp = structuralElement as Spring;
                            instance = typeof(Spring);
                            if (sp.Waler != null && sp.Waler.Id == item.Id)
                            {
                                if (dsec.StageSpringDependentDataDictionary.ContainsKey(sp))
                                {
                                    structuralElementDependentData = dsec.StageSpringDependentDataDictionary[sp];
                                    dataType = dsec.StageSpringDependentDataDictionary[sp].GetType();
                                }
                                else
                                {
                                    toRemove.Add(item);
                                }
                            }
                        }
                        if (structuralElement is Raker)
                        {
                            Raker rk = structuralElement as Raker;
                            instance = typeof(Raker);
                            if (rk.Waler != null && rk.Waler.Id == item.Id)
                            {
                                if (dsec.StageRakerDependentDataDictionary.ContainsKey(rk))
                                {
                                    structuralElementDependentData = dsec.StageRakerDependentDataDictionary[rk];
                                    dataType = dsec.StageRakerDependentDataDictionary[rk].GetType();
                                }
                                else
                                {
                                    toRemove.Add(item);
                                }
                            }
                        }

                        // A waler can be queued more than once (here and in a branch above).
                        // Removing an already removed dictionary key does nothing, so duplicates
                        // are harmless.
                        if (structuralElementDependentData == null)
                        {
                            toRemove.Add(item);
                        }
                        else
                        {
                            bool needClear = false;

                            Convert.ChangeType(structuralElement, instance);
                            structuralElementDependentData = Convert.ChangeType(structuralElementDependentData, dataType);
                            // Example: a waler with entries for 3 stages whose tieback has entries
                            // for 4 fails the count test and is rebuilt with 4 entries.
                            if (walerDependentDataCollection.Count != structuralElementDependentData.Count)
                            {
                                needClear = true;
                            }
                            else
                            {
                                foreach (Stage stage in walerDependentDataCollection.Keys)
                                {
                                    WalerStageDependentData walerStageDependentData = walerDependentDataCollection[stage];
                                    // With equal counts, a stage the host lacks is skipped rather
                                    // than counted as a mismatch. Only a differing Active flag
                                    // forces a rebuild.
                                    if (structuralElementDependentData.ContainsKey(stage))
                                    {
                                        dynamic structuralElementStageDependentData = structuralElementDependentData[stage];
                                        if (walerStageDependentData.Active != structuralElementStageDependentData.Active)
                                        {
                                            needClear = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (needClear)
                            {
                                // Only the inner dictionary of this waler is changed, so the
                                // enumeration over the outer keys stays valid. Each host stage
                                // gets a new WalerStageDependentData carrying just the host's
                                // Active value, and all other fields take their defaults.
                                dsec.StageWalerDependentDataDictionary[item].Clear();
                                foreach (dynamic structuralElementInSectionKey in structuralElementDependentData.Keys)
                                {
                                    dynamic structuralElementInSectionStageDependentData = structuralElementDependentData[structuralElementInSectionKey];
                                    bool active = structuralElementInSectionStageDependentData.Active;
                                    dsec.StageWalerDependentDataDictionary[item].Add(structuralElementInSectionKey, new WalerStageDependentData() { Active = active });
                                }
                            }
                        }
                    }

                    // Second pass over the same keys: any waler no longer in StructuralElementList
                    // is queued too, unless it is already there.
                    foreach (Waler item in dsec.StageWalerDependentDataDictionary.Keys)
                    {
                        if (!dsec.StructuralElementList.Contains(item))
                        {
                            if (!toRemove.Contains(item))
                            {
                                toRemove.Add(item);
                            }
                        }
                    }
                    // Keys are removed only after both enumerations have finished, because
                    // removing a key while enumerating Keys would throw.
                    foreach (Waler item in toRemove)
                    {
                        dsec.StageWalerDependentDataDictionary.Remove(item);
                    }

                    // Slope-angle stage data is cleared for every design section on each load.
                    dsec.StageSlopeAngleStageDependentData.Clear();
                }

                List<string> listOfElementsWithWrongSection = new List<string>();
                foreach (DesignSection design_section in _project.DesignSectionList)
                {
                    // Walls flagged as disabled are detached from the design section rather than
                    // kept.
                    if (design_section.WallLeft != null && design_section.WallLeft.IsEnabled == false)
                    {
                        design_section.WallLeft = null;
                    }
                    if (design_section.WallRight != null && design_section.WallRight.IsEnabled == false)
                    {
                        design_section.WallRight = null;
                    }

                    // Ids are collected per design section so defaults are set section by section.
                    // Names are collected across all sections so a single message can list them
                    // all.
                    List<int> listOfIds = new List<int>();
                    foreach (BaseStructuralElement structuralElement in design_section.StructuralElementList)
                    {
                        if (CheckIfElementHasWrongSection(structuralElement))
                        {
                            listOfIds.Add(structuralElement.Id);
                            listOfElementsWithWrongSection.Add(structuralElement.Name);
                        }
                    }
                    if (listOfIds.Count > 0)
                    {
                        SetDefaultSectionForElements(listOfIds, design_section);
                    }
                }

                // One warning lists every element, from every section, whose section was replaced
                // by a default.
                if (listOfElementsWithWrongSection.Count > 0)
                {
                    string caption = GlobalRes.MessageBox_Warning;
                    System.Windows.MessageBox.Show(GetFormattedMessageWrongSectionAssigned(listOfElementsWithWrongSection), caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                }


                CheckAndDeleteSlabsStrutsWithoutSecondWall();

                #region Analysis
                // check if dir where we should have results exists
                // if exists this method load results into _project
                try
                {
                    // A results folder in a refused project is ignored. A failure inside
                    // LoadResults only shows a warning and is caught here, so the outer catch does
                    // not delete the folder or abort the load.
                    if (Directory.Exists(results_dirname) && !errorInLoadingPermision)
                    {
                        LoadResults(results_dirname);
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show(GlobalRes.UnLoadResult, "Open File Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                #endregion Analysis

            }
            catch (Exception exception)
            {
                // Logged before the temporary folder is removed; the exception is then rethrown
                // unchanged to the caller.
                logger.Error("LoadProject Exception. ", exception);
                // temporary directory cancellation
                Directory.Delete(all_produced_files_temp_path, true);
                throw;
            }
            finally
            {
                // These run after a normal finish, an early return or an exception alike, and each
                // closes only a stream still left open.
                if (fs != null)
                    fs.Close();

                if (fs1 != null)
                    fs1.Close();

                if (fs2 != null)
                    fs2.Close();

                if (fs3 != null)
                    fs3.Close();

                // Sent on every exit from the try block, including the early returns for a
                // malformed or absent project file.
                WeakReferenceMessenger.Default.Send(new ClearLogMessage());
            }

            if (!errorInLoadingPermision)
            {
                // Both catalogs are read first because AlignIdentifiers takes their rebar and
                // strand diameter lists together with the project.
                ReadRebarDiameterCatalogs();
                ReadStrandDiameterCatalog();

                GuidGenerator.AlignIdentifiers(_project, _rebarDiameterCatalogForEU.RebarDiameters, _rebarDiameterCatalogForUS.RebarDiameters, _strandDiameterCatalog.StrandDiameters);

                StringCounter.ResetIndex();
                var currentStage = ServiceLocator.ApplicationService.CurrentStage;

                // Only a current stage with a parent gets the default analysis stratigraphy set on
                // that parent.
                if (currentStage != null && currentStage.Parent != null)
                {
                    ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphy(currentStage.Parent);
                }
            }
            // temporary directory cancellation
            Directory.Delete(all_produced_files_temp_path, true);

            if (!errorInLoadingPermision)
            {
                // Post-load work runs only for an accepted project: key update for the file, waler
                // and stratigraphy checks, and starting or stopping auto-save.
                UpdateKeys(fileName);
                checkWaler();
                checkAnalysisStratigraphy();
                ServiceLocator.AutoSaveService.StartOrStop();
            }
            // The action manager is cleared on both paths, so no action recorded during loading
            // survives.
            actionManager.Clear();

            if (errorInLoadingPermision)
            {
                // A refused project is closed again, the application's initialization is reset and
                // the project path is emptied, so nothing points at the rejected file.
                CloseProject();
                ServiceLocator.ApplicationService.ResetInitialization();
                ServiceLocator.ApplicationService.PathFileProject = string.Empty;
            }
            else
            {
                logger.Debug("EVENT SND - Project Event - LOADED");
                // LOADED is sent only after every repair, results load and identifier alignment,
                // so subscribers see the final model.
                WeakReferenceMessenger.Default.Send(new Event<Project>(EventType.LOADED, _project));
            }
        }
    }
}
