/*
 * Repairs and validates a loaded project model, then handles project close, result loading and the
 * per-user registry settings. The rebar checks re-link each rebar's diameter Id to the matching
 * entry in the diameter catalogue. The slab and strut check removes slabs and struts that lack
 * both a LEFT and a RIGHT wall, or that lie outside the two walls' common depth range. Other
 * helpers flag and replace sections that do not suit their element type, add missing default
 * analysis stratigraphy, and drop walers whose supporting element is gone. The rest reads and
 * writes the recent-files list and database paths, and loads saved analysis and verification
 * results.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Web.WebView2.Wpf;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using log4net;
using ParatieAnalysis.Utils;
using System.Diagnostics;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Drawing = System.Drawing;
using VerificationModule.Settings;
using System.Linq.Expressions;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Service to manage the main project model.
    /// </summary>
    public partial class MainModelService : IMainModelService
    {
        #region Private methods

        /// <summary>
        /// Checks the rebars list.
        /// </summary>
        /// <param name="rebars">The rebars.</param>
        private void CheckRebarList(List<Rebar> rebars)
        {
            // The catalogue is fetched once, before the loop, and each rebar's diameter is checked
            // against it.
            List<RebarDiameter> rebarDiameters = ServiceLocator.MainModelService.GetRebarDiametersList();

            if (rebars != null && rebars.Count > 0)
            {
                foreach (Rebar rebar in rebars)
                {
                    // Diameters already in the catalogue, by the list's equality test, are left
                    // alone. Only the others are matched by value.
                    if (!rebarDiameters.Contains(rebar.Diameter))
                    {
                        foreach (RebarDiameter rebarDiameter in rebarDiameters)
                        {
                            // A diameter is matched when both its Name and its numeric Diameter
                            // are equal. Only the catalogue Id is copied onto the rebar's own
                            // diameter object, which is not replaced. The loop stops at the first
                            // match; when nothing matches, the Id stays as it is.
                            if (rebarDiameter.Name == rebar.Diameter.Name && rebarDiameter.Diameter.Equals(rebar.Diameter.Diameter))
                            {
                                rebar.Diameter.Id = rebarDiameter.Id;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the rebar list.
        /// </summary>
        /// <param name="rebars">The rebars.</param>
        private void CheckRebarList(List<ShearReinforcement> rebars)
        {
            // Does the same Id re-linking as the Rebar overload, but for shear reinforcements,
            // whose Diameter has the same Name and Diameter members.
            List<RebarDiameter> rebarDiameters = ServiceLocator.MainModelService.GetRebarDiametersList();

            if (rebars != null && rebars.Count > 0)
            {
                foreach (var rebar in rebars)
                {
                    if (!rebarDiameters.Contains(rebar.Diameter))
                    {
                        foreach (RebarDiameter rebarDiameter in rebarDiameters)
                        {
                            if (rebarDiameter.Name == rebar.Diameter.Name && rebarDiameter.Diameter.Equals(rebar.Diameter.Diameter))
                            {
                                rebar.Diameter.Id = rebarDiameter.Id;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes slabs and struts that cannot be supported by two walls. A design section loses
        /// all of them when it lacks a LEFT or a RIGHT wall. Otherwise it loses only those whose Z
        /// falls outside the range where the two walls overlap. The user sees at most one warning
        /// per call, however many design sections are changed.
        /// </summary>
        private void CheckAndDeleteSlabsStrutsWithoutSecondWall()
        {
            // Returns at once when the whole project has no slabs and no struts, so the
            // per-section wall lookups are skipped.
            if (ServiceLocator.SlabService.GetAllSlabsInProject().Count == 0 &&
                ServiceLocator.StrutService.GetAllStrutsInProject().Count == 0)
                return;

            // This flag is shared across all design sections so the message box appears once, at
            // the first change, rather than once per section.
            bool warningShown = false;
            foreach (var ds in _project.DesignSectionList)
            {
                if (ds.StructuralElementList.Any(element => element is Slab || element is Strut))
                {
                    // A section counts as fully walled only when at least one wall is placed LEFT
                    // and at least one is placed RIGHT.
                    var isAnchorWall = ServiceLocator.WallElementService.GetAllBaseWallElementsByDesignSection(ds).Any(wall => wall.Wall.WallPlacement == WallPlacementEnum.LEFT);
                    var isInternalWall = ServiceLocator.WallElementService.GetAllBaseWallElementsByDesignSection(ds).Any(wall => wall.Wall.WallPlacement == WallPlacementEnum.RIGHT);

                    if (!isAnchorWall || !isInternalWall)
                    {
                        if (!warningShown)
                        {
                            MessageBox.Show(GlobalRes.Warning_SlabStrutsWithoutSecondWall, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                            warningShown = true;
                        }

                        // With one side missing, no slab or strut in this section can be kept. The
                        // continue skips the range check, which needs both walls.
                        DeleteAllSlabsAndStrutsInDesignSection(ds);
                        continue;
                    }

                    // Item1 is used as the upper limit and Item2 as the lower limit. For example,
                    // with (-1, -10), a strut at Z = 0 or Z = -12 is out of range, while Z = -5 is
                    // kept.
                    var intersection = GetWallsExtensionsIntersection(ds.WallLeft, ds.WallRight);
                    // This pre-check only decides whether to warn. The removal helper repeats the
                    // same test element by element.
                    if (ds.StructuralElementList.Where(element => element is Slab || element is Strut).Any(element =>
                        element.Z > intersection.Item1 || element.Z.Value.Value < intersection.Item2))
                    {
                        if (!warningShown)
                        {
                            MessageBox.Show(GlobalRes.Warning_SlabStrutsWithoutSecondWall, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                            warningShown = true;
                        }
                        DeleteAllSlabsAndStrutsInDesignSectionWithoutSecondWall(ds, intersection);
                    }
                }
            }
        }

        /// <summary>
        /// Removes from the design section only the slabs and struts whose Z is above
        /// intersection.Item1 or below intersection.Item2, using the same test as the caller.
        /// </summary>
        private void DeleteAllSlabsAndStrutsInDesignSectionWithoutSecondWall(DesignSection ds, Tuple<PhysicalLength, PhysicalLength> intersection)
        {
            // Matches are collected first and removed in a second loop, because removing from a
            // List while a foreach runs over it throws InvalidOperationException.
            List<BaseStructuralElement> elementsToDelete = new List<BaseStructuralElement>();

            foreach (var se in ds.StructuralElementList)
            {
                if (se is Slab || se is Strut) 
                {
                    if ((se.Z > intersection.Item1 || se.Z.Value.Value < intersection.Item2)) 
                    {
                        elementsToDelete.Add(se);
                    }
                }
            }

            foreach (var seToDelete in elementsToDelete)
            {
                ds.StructuralElementList.Remove(seToDelete);
            }
        }

        /// <summary>
        /// Removes every Slab and Strut from the design section and keeps all other elements. The
        /// same two-pass collect-then-remove pattern avoids changing the list during enumeration.
        /// </summary>
        private void DeleteAllSlabsAndStrutsInDesignSection(DesignSection ds)
        {
            List<BaseStructuralElement> elementsToDelete = new List<BaseStructuralElement>();

            foreach (var se in ds.StructuralElementList)
            {
                if (se is Slab || se is Strut) 
                {
                    elementsToDelete.Add(se);
                }
            }

            foreach (var seToDelete in elementsToDelete)
            {
               ds.StructuralElementList.Remove(seToDelete);
            }
        }


        /// <summary>
        /// Builds the warning text for elements whose section does not fit them. It uses the
        /// singular resource for exactly one name and the plural resource otherwise.
        /// </summary>
        private string GetFormattedMessageWrongSectionAssigned(List<string> elementNamesWithWrongSectionAssigned)
        {
            var formattedNames = string.Empty;
            string messageWarning;
            // One name is put in double quotes, for example "W1". Any other count, including zero,
            // goes to the plural branch.
            if (elementNamesWithWrongSectionAssigned.Count == 1)
            {
                // Singular form
                formattedNames += "\"" + elementNamesWithWrongSectionAssigned.First() + "\"";
                messageWarning = string.Format(GlobalRes.WrongSectionAssignedSingular, formattedNames);
            }
            else
            {
                // Plural form
                foreach (var name in elementNamesWithWrongSectionAssigned)
                { 
                    // Each name becomes its own bullet line. For ["W1", "S2"] the text inserted is
                    // "\n- W1\n- S2\n". An empty list yields just "\n".
                    formattedNames += "\n- " + name;
                }
                formattedNames += "\n";
                messageWarning = string.Format(GlobalRes.WrongSectionAssignedPlural, formattedNames);
            }
            return messageWarning;
        }


        /// <summary>
        /// This method set default Section for elements with wrong section assigned
        /// </summary>
        /// <param name="elementsWithWrongSectionAssigned"> The ids of the elements with a different-than-default section assigned</param>
        /// <param name="ds">The design section</param>
        private void SetDefaultSectionForElements(List<int> elementsWithWrongSectionAssigned, DesignSection ds)
        {
            // Each Id is looked up in the project's own design section whose Id equals ds.Id. ds
            // must therefore be present in _project.DesignSectionList, or the chained access fails
            // on null.
            foreach (var elementWithWrongSectionAssigned in elementsWithWrongSectionAssigned)
            {
                // find first element with Id
                var findElement = _project.DesignSectionList.FirstOrDefault(desinSection => desinSection.Id.Equals(ds.Id)).StructuralElementList.FirstOrDefault(x => x.Id.Equals(elementWithWrongSectionAssigned));

                // If no element has the Id, findElement is null and matches no case, so nothing
                // changes. Element types other than these four are also left untouched.
                switch (findElement)
                {
                    case WallElement wallElement:
                        // If the element is a wall, but has some concrete reinforcements, we ensure that the default section is a steel one
                        if (wallElement.ReinforcementCage?.LongitudinalReinforcements.Count > 0)
                        {
                            // A reinforced wall gets the first wall section whose SteelSectionType
                            // is None and whose SectionType is not GENERIC, which is the kind
                            // CheckIfElementHasWrongSection accepts for reinforced walls. If no
                            // such section exists, Section becomes null.
                            wallElement.Section = ServiceLocator.WallElementService.GetWallSections().FirstOrDefault(x => x.SteelSectionType == SteelSectionTypeEnum.None && x.SectionType != WallSectionTypeEnum.GENERIC);
                        }
                        else
                        {
                            // An unreinforced wall simply gets the first wall section in the list,
                            // with no filtering.
                            wallElement.Section = ServiceLocator.WallElementService.GetWallSections().FirstOrDefault();
                        }
                        break;
                    case Strut strut:
                        // Each non-wall element gets the first section flagged as available for
                        // its own type. A null result leaves the element with no section.
                        strut.Section = ServiceLocator.StrutService.GetStrutSections().FirstOrDefault(x => x.IsAvailableForTruss);
                        break;
                    case Slab slab:
                        slab.Section = ServiceLocator.SlabService.GetSlabSections().FirstOrDefault(x => x.IsAvailableForSlab);
                        break;
                    case Raker raker:
                        raker.Section = ServiceLocator.RakerService.GetRakerSections().FirstOrDefault(x => x.IsAvailableForRaker);
                        break;
                }
            }
        }

        /// <summary>
        /// This method check if the section assigned for element has the right type
        /// </summary>
        /// <param name="structuralElement">The structural element</param>
        /// <returns>True if the element has a wrong section assigned</returns>
        private bool CheckIfElementHasWrongSection(BaseStructuralElement structuralElement)
        {
            // Returns true only when a non-null section breaks a rule for its element type. A null
            // section, or an element of any other type, gives false. The concrete-type rule
            // differs by type: struts and rakers need Tangent or Secant, while slabs need Solid or
            // Secant. A wall with longitudinal reinforcements must not have a steel or GENERIC
            // section. A wall with no ReinforcementCage skips that rule, because the
            // null-conditional makes the count comparison false.
            switch (structuralElement)
            {
                case WallElement wallElement:
                    // if section is null, it is because we have removed at least one section from the section list
                    if (wallElement.Section != null)
                    {
                        if (!wallElement.Section.IsAvailableForWallElement)
                            return true;
                    }

                    // if the element is a wall, but has some concrete reinforcements, we ensure that the default section is a steel one
                    // Meaning that a steel wall section is necessary
                    if (wallElement.ReinforcementCage?.LongitudinalReinforcements.Count > 0 && wallElement.Section != null &&
                        (wallElement.Section.SteelSectionType != SteelSectionTypeEnum.None || wallElement.Section.SectionType == WallSectionTypeEnum.GENERIC))
                        return true;
                    break;
                case Strut strut:
                    // if section is null, it is because we have removed at least one section from the section list
                    if (strut.Section != null)
                    {
                        if (!strut.Section.IsAvailableForTruss)
                            return true;
                    }

                    // Meaning that a concrete section is necessary
                    if (strut.Section != null && strut.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Tangent && strut.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Secant)
                        return true;
                    break;
                case Slab slab:
                    // if section is null, it is because we have removed at least one section from the section list
                    if (slab.Section != null)
                    {
                        if (!slab.Section.IsAvailableForSlab)
                            return true;
                    }

                    // Meaning that a concrete section is necessary
                    if (slab.Section != null && slab.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Solid && slab.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Secant)
                        return true;
                    break;
                case Raker raker:
                    // if section is null, it is because we have removed at least one section from the section list
                    if (raker.Section != null)
                    {
                        if (!raker.Section.IsAvailableForRaker)
                            return true;
                    }

                    // Meaning that a concrete section is necessary
                    if (raker.Section != null && raker.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Tangent && raker.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Secant)
                        return true;
                    break;
            }

            // Reached by every case that passed its checks and by any element type the switch does
            // not list.
            return false;
        }

        /// <summary>
        /// Set, if necessary, the deafult antalysisStratigraphy for sheets.
        /// </summary>
        private void checkAnalysisStratigraphy()
        {
            // Each design section is checked separately for each side. A side gets default layers
            // only when it has a wall and its layer list is empty, so layers already present are
            // never replaced.
            for (int k = 0; k < _project.DesignSectionList.Count; k++)
            {
                if (_project.DesignSectionList[k].WallLeft != null)
                {
                    if (_project.DesignSectionList[k].AnalysisStratigraphy.LeftWallAnalysisLayers.Count == 0)
                    {
                        // The left-wall default call passes an extra true argument, while the
                        // right-wall call takes only the design section.
                        ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphyLeftWall(_project.DesignSectionList[k], true);
                    }
                }

                if (_project.DesignSectionList[k].WallRight != null)
                {
                    if (_project.DesignSectionList[k].AnalysisStratigraphy.RightWallAnalysisLayers.Count == 0)
                    {
                        ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphyRightWall(_project.DesignSectionList[k]);
                    }
                }
            }
        }

        /// <summary>
        /// Set, if necessary, the deafult waler data.
        /// </summary>
        private void checkWaler()
        {
            // The deletion list is declared outside the design-section loop, so it keeps growing
            // across sections. Once any waler has been queued, every later section also tries
            // those removals and calls SetModelModified again; List.Remove on an element that is
            // not there just returns false.
            List<BaseStructuralElement> elementToDelete = new List<BaseStructuralElement>();
            Project project = ServiceLocator.MainModelService.GetProject();

            foreach (var designSection in project.DesignSectionList)
            {
                foreach (var seDs in designSection.StructuralElementList)
                {
                    if (seDs is Waler)
                    {
                        Waler waler = (Waler)seDs;
                        bool exists = false;
                        foreach (var ds in project.DesignSectionList)
                        {
                            foreach (var seP in ds.StructuralElementList)
                            {
                                // Uses == on the element objects to test whether the element the
                                // waler refers to still exists anywhere in the project. The break
                                // only leaves the inner loop, so the outer scan goes on through
                                // the remaining sections.
                                if (seP == waler.StructuralElement)
                                {
                                    exists = true;
                                    break;
                                }
                            }
                        }
                        // An orphaned waler has its reference cleared before it is queued for
                        // removal from its section.
                        if (!exists)
                        {
                            waler.StructuralElement = null;
                            elementToDelete.Add(seDs);
                        }
                    }
                }
                if (elementToDelete.Count > 0)
                {
                    foreach (var element in elementToDelete)
                    {
                        designSection.StructuralElementList.Remove(element);
                    }
                    // Marks the model as modified so the removals count as unsaved changes.
                    SetModelModified(true);
                }
            }
        }

        /// <summary>
        /// This method close the project
        /// </summary>
        public void CloseProject()
        {
            // The project reference is cleared before the other steps, so the auto-save toggle and
            // the event listeners run with no project loaded.
            this._project = null;
            ElementBuilder.ClearMessage();
            ServiceLocator.AutoSaveService.StartOrStop();
            // The static flag is reset so the permeability warning can appear again for the next
            // project opened.
            GeneralSection.PermeableWarningDisplayed = false;
            logger.Debug("EVENT SND - Project Event - DELETE");
            // The DELETE event is sent last, after all the state above has been cleared.
            WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Project>(ParatiePlus.Event.EventType.DELETE, _project));
        }

        /// <summary>
        /// Loads the analysis results, five verification result sets and the images from the given
        /// folder. It then notifies the listeners, but only when the analysis results loaded and
        /// NotifyLoadedResults returned a design section.
        /// </summary>
        public void LoadResults(string folder)
        {
            // Changing the process working directory to the temporary folder makes any relative
            // path used by the loaders below resolve there.
            Directory.SetCurrentDirectory(ServiceLocator.ApplicationService.TemporaryFolder);
            var analysisHasSuccess = ServiceLocator.AnalysisService.LoadResult(folder);
            // Every verification subfolder is loaded whether or not the analysis load succeeded;
            // the success flags only decide which notifications are sent later.
            bool stepOneVerificationSucceded = ServiceLocator.VerificationService.LoadResult(folder, VerificationModule.Settings.SettingsManager.TemporaryCaverSubFolder);
            bool stepThreeVerificationSucceded = ServiceLocator.VerificationService.LoadResult(folder, VerificationModule.Settings.SettingsManager.TemporaryCaverSubSubFolder);
            bool stepFourVerificationSucceded = ServiceLocator.VerificationService.LoadResult(folder, VerificationModule.Settings.SettingsManager.TemporarySteelworldSubFolder);
            bool stepFiveVerificationSucceded = ServiceLocator.VerificationService.LoadResult(folder, VerificationModule.Settings.SettingsManager.TemporarySteelworldSubSubFolder);
            bool tiebackVerificationSucceded = ServiceLocator.VerificationService.LoadResult(folder, VerificationModule.Settings.SettingsManager.TemporaryTiebackSafetySubFolder);

            ServiceLocator.ImageService.Load(folder, ParatiePlus.Service.Core.Impl.ImageService.TemporaryImageSubFolder);

            DesignSection designSection = null;

            // Verification notifications need the design section returned by the analysis
            // notification, so nothing is notified when the analysis did not load.
            if (analysisHasSuccess)
            {
                designSection = ServiceLocator.AnalysisService.NotifyLoadedResults();
                if (designSection != null)
                {
                    if (stepOneVerificationSucceded)
                        ServiceLocator.VerificationService.NotifyLoadedCaverResults(designSection);
                    if (stepThreeVerificationSucceded)
                        ServiceLocator.VerificationService.NotifyLoadedWalerCaverResults(designSection);
                    if (stepFourVerificationSucceded)
                        ServiceLocator.VerificationService.NotifyLoadedSteelworldResults(designSection);
                    if (stepFiveVerificationSucceded)
                        ServiceLocator.VerificationService.NotifyLoadedWalerTrussResults(designSection);
                    if (tiebackVerificationSucceded)
                        ServiceLocator.VerificationService.NotifyLoadedTiebackResults(designSection);

                    // The combined verification notification is sent when at least one of the five
                    // sets loaded, after their individual notifications.
                    if (stepOneVerificationSucceded | stepThreeVerificationSucceded | stepFourVerificationSucceded | stepFiveVerificationSucceded | tiebackVerificationSucceded)
                        ServiceLocator.VerificationService.NotifyLoadedVerificationResults(designSection);
                }
            }
        }

        /// <summary>
        /// Update the key with the last opened project.
        /// </summary>
        /// <param name="fileName">The filename.</param>
        public void UpdateKeys(string fileName)
        {
            // Keeps a most-recently-used list of file paths under HKEY_CURRENT_USER in the value
            // names FilePath(0) to FilePath(NumHistoryFiles - 1). Reads go through the opened
            // subkey, while writes go through Registry.SetValue with the full key path. Every slot
            // value must exist, because a missing value makes ToString fail on null.
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser;
            key = key.OpenSubKey(ServiceLocator.ApplicationService.RegKey);

            string regKeyPath = Microsoft.Win32.Registry.CurrentUser.Name + "\\" + ServiceLocator.ApplicationService.RegKey;
            bool inHistory = false;

            // When the file is already in slot 0, the list is left unchanged.
            if (key.GetValue(ServiceLocator.ApplicationService.FilePath(0)).ToString() != fileName)
            {
                // For example, with four slots holding [A, B, C, D], opening C finds it at i = 2.
                // Slots 2 and 1 take B and A, then slot 0 takes C, giving [C, A, B, D].
                for (int i = 0; i < ServiceLocator.ApplicationService.NumHistoryFiles; i++)
                {
                    if (key.GetValue(ServiceLocator.ApplicationService.FilePath(i)).ToString() == fileName)
                    {
                        inHistory = true;
                        // The loop runs downward so each slot is read before it is overwritten.
                        // Running upward would copy the same value into every slot.
                        for (int j = i; j > 0; j--)
                            Microsoft.Win32.Registry.SetValue(regKeyPath, ServiceLocator.ApplicationService.FilePath(j), key.GetValue(ServiceLocator.ApplicationService.FilePath(j - 1)));
                        Microsoft.Win32.Registry.SetValue(regKeyPath, ServiceLocator.ApplicationService.FilePath(0), fileName);
                        break;
                    }
                }

                if (!inHistory)
                {
                    // When the file is not in the history, every entry moves down one slot and the
                    // last one is dropped. Opening E with [A, B, C, D] gives [E, A, B, C].
                    for (int j = ServiceLocator.ApplicationService.NumHistoryFiles - 1; j > 0; j--)
                        Microsoft.Win32.Registry.SetValue(regKeyPath, ServiceLocator.ApplicationService.FilePath(j), key.GetValue(ServiceLocator.ApplicationService.FilePath(j - 1)));
                    Microsoft.Win32.Registry.SetValue(regKeyPath, ServiceLocator.ApplicationService.FilePath(0), fileName);
                }
            }
        }

        public void UpdateSoilDBKey(string fileName)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ServiceLocator.ApplicationService.RegKey);

            // Stores the user soil database path in the UserSoilDBPath value. Registry.SetValue
            // creates the key if it does not exist.
            Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\" + ServiceLocator.ApplicationService.RegKey, ServiceLocator.ApplicationService.UserSoilDBPath, fileName);
        }

        public string GetMaterialDBKey()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ServiceLocator.ApplicationService.RegKey);

            string regKeyPath = Microsoft.Win32.Registry.CurrentUser.Name + "\\" + ServiceLocator.ApplicationService.RegKey;

            // The UserMaterialDBPath value must exist; a missing value makes ToString fail on null
            // rather than return an empty string.
            return key.GetValue(ServiceLocator.ApplicationService.UserMaterialDBPath).ToString();
        }


        public void UpdateMaterialDBKey(string fileName)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ServiceLocator.ApplicationService.RegKey);

            // Writes the material database path the same way as the soil path, under the
            // UserMaterialDBPath value name.
            Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\" + ServiceLocator.ApplicationService.RegKey, ServiceLocator.ApplicationService.UserMaterialDBPath, fileName);
        }


        public string GetSoilDBKey()
        {
            string userSoilDBPath;

            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ServiceLocator.ApplicationService.RegKey);

            string regKeyPath = Microsoft.Win32.Registry.CurrentUser.Name + "\\" + ServiceLocator.ApplicationService.RegKey;

            // Like the material getter, this reads the UserSoilDBPath value and needs it to be
            // present.
            userSoilDBPath = key.GetValue(ServiceLocator.ApplicationService.UserSoilDBPath).ToString();

            return userSoilDBPath;
        }

        public void UpdateUsheetDBKey(string fileName)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ServiceLocator.ApplicationService.RegKey);

            // Writes the Usheet database path under the UserUsheetDBPath value name, using the
            // same full-path SetValue call.
            Microsoft.Win32.Registry.SetValue(Microsoft.Win32.Registry.CurrentUser.Name + "\\" + ServiceLocator.ApplicationService.RegKey, ServiceLocator.ApplicationService.UserUsheetDBPath, fileName);
        }

        public string GetUsheetDBKey()
        {
            string userUsheetDBPath;

            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser;

            key = key.OpenSubKey(ServiceLocator.ApplicationService.RegKey);

            string regKeyPath = Microsoft.Win32.Registry.CurrentUser.Name + "\\" + ServiceLocator.ApplicationService.RegKey;

            userUsheetDBPath = "";

            // Unlike the soil and material getters, a missing Usheet value is handled by returning
            // an empty string.
            if (key.GetValue(ServiceLocator.ApplicationService.UserUsheetDBPath) != null)
            {
                userUsheetDBPath = key.GetValue(ServiceLocator.ApplicationService.UserUsheetDBPath).ToString();
            }

            return userUsheetDBPath;
        }

        #endregion

        #region Public methods

        public ProjectInfo GetProjectInfo()
        {
            logger.Debug("GetProjectInfo");
            // Returns null when no project is open or the project has no ProjectInfo.
            if (this._project == null || this._project.ProjectInfo == null)
                return null;

            // A missing Location is replaced on the project itself with a placeholder point at (0,
            // 0), so later callers get the same object instead of null.
            if (this._project.ProjectInfo.Location == null)
                this._project.ProjectInfo.Location = new GeographicPoint(0d, 0d, "Somewhere");

            return this._project.ProjectInfo;
        }
        #endregion
    }
}
