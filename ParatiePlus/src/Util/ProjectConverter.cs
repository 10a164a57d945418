/*
 * Upgrades a loaded Project in place, based on the version string it was saved with.
 * ConvertProject splits that string into a major number and a four-part minor Version. It then
 * runs a series of independent steps, each guarded by its own version test, so an old file passes
 * through every step whose range covers it. The steps rename stages, link tieback walers, extend
 * design assumption property lists, split sections shared by two kinds of element, and migrate
 * soil, tieback, surcharge and section-type data, flagging the model as modified through
 * ServiceLocator.MainModelService. Several steps read the application service's current stage and
 * menu settings, so those must be set before the call; the static helpers parse and compare
 * dot-separated version strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.Properties;
using CommunityToolkit.Mvvm.Input;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Docking.Serialization;
using ActiproSoftware.Windows.Themes;
using log4net;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Util
{
    public static class ProjectConverter
    {
        /// <summary>
        /// log4net logger for this class, used only for the debug lines written before each stage
        /// MODIFY event.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ProjectConverter));

        /// <summary>
        /// versionName is the version the project file was saved with. Every step edits the passed
        /// project or the shared application state directly, and none returns a result. Because a
        /// failed parse of the major part yields 0, a version string with no readable major number
        /// satisfies every "less than" test and runs all the conversions.
        /// </summary>
        public static void ConvertProject(Project project, String versionName)
        {
            // The running application's version, read here only for the final newer-file warning.
            String appVersion = ServiceLocator.ApplicationService.VersionNumber;

            int majorVersion = GetMajorVersion(versionName);
            int majorAppVersion = GetMajorVersion(appVersion);
            // The minor part is everything after the first dot, read part by part: "23.0.5" gives
            // 0.5.0.0, "22.0.8" gives 0.8.0.0 and "23.1" gives 1.0.0.0. The checks below compare
            // against these values.
            Version minorVersion = GetMinorParts(versionName);
            Version minorAppVersion = GetMinorParts(appVersion);

            // Files before 25 get '.' in stage names replaced by ',' across all design sections.
            // Each renamed stage is announced with its own MODIFY event.
            if (majorVersion < 25)
            {
                bool modifiedStageName = false;
                foreach (var ds in project.DesignSectionList)
                {
                    foreach (var stage in ds.StageList)
                    {
                        if (stage.Name.Contains('.'))
                        {
                            stage.Name = stage.Name.Replace('.', ',');

                            // String.Replace makes one pass, so a run of three spaces becomes two,
                            // not one.
                            if (stage.Name.Contains("  "))
                            {
                                stage.Name = stage.Name.Replace("  ", " ");
                            }
                            logger.Debug("EVENT SND - Stage - MODIFY");
                            WeakReferenceMessenger.Default.Send(new Event<Stage>(EventType.MODIFY, stage));
                            // The flag is overwritten on every rename, so after the loops it
                            // reflects only the last renamed stage: true if that stage was not the
                            // current one, false if it was.
                            if (stage.Id != ServiceLocator.ApplicationService.CurrentStage.Id)
                            {
                                modifiedStageName = true;
                            }
                            else
                            {
                                modifiedStageName = false;
                            }
                        }
                    }
                }
                // When the last rename touched a stage other than the current one, the current
                // stage is also announced as modified.
                if (modifiedStageName == true)
                {
                    logger.Debug("EVENT SND - Stage - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<Stage>(EventType.MODIFY, ServiceLocator.ApplicationService.CurrentStage));
                }
            }

            // For files before 24, incremental results are switched off when both they and the
            // result envelope view are set in the remembered menu state; nothing happens if that
            // state is null.
            if (majorVersion < 24 && ServiceLocator.ApplicationService.MenuRememberResults != null) {

                if (ServiceLocator.ApplicationService.MenuRememberResults.ShowIncrementalResults == true && ServiceLocator.ApplicationService.MenuRememberResults._viewShowResultEnvelope == true)
                {
                    ServiceLocator.ApplicationService.MenuRememberResults.ShowIncrementalResults = false;
                }
            }

            if (majorVersion == 23 && minorVersion <= new Version(0, 5, 0, 0))
            {
                foreach (DesignSection ds in project.DesignSectionList)
                {
                    // Walers are gathered first and appended afterwards, because adding to
                    // StructuralElementList inside its own foreach would throw
                    // InvalidOperationException. A tieback's waler is collected only when its
                    // back-link was null, and the back-link is set to that tieback here.
                    List<Waler> listWalers = new List<Waler>();
                    foreach (BaseStructuralElement element in ds.StructuralElementList)
                    {
                        if (element is TieBack tieback)
                        {
                            if (tieback.Waler != null )
                            {
                                if (tieback.Waler.StructuralElement == null)
                                {
                                    tieback.Waler.StructuralElement = tieback;
                                    listWalers.Add(tieback.Waler);
                                }
                            }
                        }
                    }

                    // A collected waler is appended only if no Waler with the same Id is already
                    // in the section's element list, so walers already present are not duplicated.
                    foreach ( Waler waler in listWalers)
                    {
                        bool isFound = false;
                        foreach (BaseStructuralElement element in ds.StructuralElementList)
                        {
                            if (element is Waler)
                            {
                                if (element.Id == waler.Id)
                                {
                                    isFound = true;
                                    break;
                                }
                            }
                        }

                        if (!isFound)
                        {
                            ds.StructuralElementList.Add(waler);
                        }
                    }
                }
            }

            // Files before 23 get design assumption properties appended by count. The one modules
            // list, holding only ALL, is passed to every property created here.
            if (majorVersion < 23)
            {
                List<DesignAssumptionPropertyViewModuleEnum> modules = new List<DesignAssumptionPropertyViewModuleEnum>();
                modules.Add(DesignAssumptionPropertyViewModuleEnum.ALL);

                foreach (DesignSection ds in project.DesignSectionList)
                {
                    foreach (DesignAssumption da in ds.DesignAssumptionList)
                    {
                        // A list shorter than 29 only raises a warning box, once per such
                        // assumption, and is left unchanged.
                        if (da.PropertyList.Count < 29)
                        {
                            MessageBox.Show(GlobalRes.DANumberWarning, SurchargesPropertyRes.Warning, MessageBoxButton.OK);
                        }

                        // The checks are sequential, not exclusive: a 29-entry list gets the
                        // inelastic strain factor, reaches 30, and the next check then adds the
                        // two load factors, ending at 32. A list that already has 30 gets only the
                        // two load factors. Each new entry's Value is set to 1 through its index
                        // after adding.
                        if (da.PropertyList.Count == 29)
                        {
                            DesignAssumptionProperty property = new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Effetti Deformazioni Anelastiche", "F_inelastic_strain", "γ#P", PropertyType.A, modules, false);
                            da.PropertyList.Add(property);
                            int index = da.PropertyList.Count - 1;
                            da.PropertyList[index].Value = 1;
                        }

                        if (da.PropertyList.Count == 30)
                        {
                            DesignAssumptionProperty property = new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "F Carico Statico", "F_StaticLoad", "γ#R", PropertyType.R, modules, false);
                            da.PropertyList.Add(property);
                            int index = da.PropertyList.Count - 1;
                            da.PropertyList[index].Value = 1;

                            property = new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "F Carico Sismico", "F_SeismicLoad", "γ#R", PropertyType.R, modules, false);
                            da.PropertyList.Add(property);
                            index = da.PropertyList.Count - 1;
                            da.PropertyList[index].Value = 1;
                        }
                    }
                }

                // The model is flagged modified for every pre-23 file, even when no list changed.
                ServiceLocator.MainModelService.SetModelModified(true);
            }

            if (majorVersion < 23 || (majorVersion == 23 && minorVersion < new Version(1, 0, 0, 0)))
            {
                // Sections are copied into a separate list so that clones added to the project
                // lists below do not disturb this loop.
                List<dynamic> allSectionLists = new List<dynamic>();
                if (project.CombinedWallSectionList != null)
                {
                    allSectionLists.AddRange(project.CombinedWallSectionList);
                }
                if (project.GeneralSectionList != null)
                {
                    allSectionLists.AddRange(project.GeneralSectionList);
                }

                foreach (dynamic section in allSectionLists)
                {
                    int numSlab = 0;
                    int numWall = 0;
                    int numRaker = 0;
                    int numStrut = 0;

                    Type genericType = section.GetType();
                    dynamic? genericSection = Convert.ChangeType(section, genericType);

                    // Usage is counted only for sections flagged for both groups; otherwise all
                    // counts stay 0.
                    if ((genericSection.IsAvailableForRaker || genericSection.IsAvailableForTruss) && (genericSection.IsAvailableForSlab || genericSection.IsAvailableForWallElement))
                    {
                        foreach (DesignSection ds in project.DesignSectionList)
                        {
                            foreach (BaseStructuralElement element in ds.StructuralElementList)
                            {
                                if ((element is WallElement && (element as WallElement).Section.Equals(genericSection)) || (element is CombinedWallElement && (element as CombinedWallElement).Section.Equals(genericSection))) numWall++;
                                else if (element is Raker && (element as Raker).Section.Equals(genericSection)) numRaker++;
                                else if (element is Slab && (element as Slab).Section.Equals(genericSection)) numSlab++;
                                else if (element is Strut && (element as Strut).Section.Equals(genericSection)) numStrut++;
                            }
                        }
                    }

                    // A used section keeps exactly the flags for the kinds that use it. Example:
                    // two walls and one raker give numWall 2 and numRaker 1, so only the wall and
                    // raker flags remain true and the section still spans both groups.
                    if (numSlab + numWall + numRaker + numStrut > 0)
                    {

                        genericSection.IsAvailableForRaker = false;
                        genericSection.IsAvailableForTruss = false;
                        genericSection.IsAvailableForSlab = false;
                        genericSection.IsAvailableForWallElement = false;
                        if (numWall > 0) genericSection.IsAvailableForWallElement = true;
                        if (numRaker > 0) genericSection.IsAvailableForRaker = true;
                        if (numSlab > 0) genericSection.IsAvailableForSlab = true;
                        if (numStrut > 0) genericSection.IsAvailableForTruss = true;
                    }

                    else if (numSlab + numWall + numRaker + numStrut == 0)
                    { 
                        // For an unused section, slab/wall availability wins: raker and truss are
                        // cleared, so the next check can only fire when slab and wall were both
                        // false and then changes nothing.
                        if (genericSection.IsAvailableForSlab || genericSection.IsAvailableForWallElement)
                        {
                            genericSection.IsAvailableForRaker = false;
                            genericSection.IsAvailableForTruss = false;
                        }

                        if (genericSection.IsAvailableForRaker || genericSection.IsAvailableForTruss)
                        {
                            genericSection.IsAvailableForSlab = false;
                            genericSection.IsAvailableForWallElement = false;
                        }
                    }

                    // Only a section that is still in both groups reaches here, which after the
                    // steps above means one really used by both.
                    if ((genericSection.IsAvailableForRaker || genericSection.IsAvailableForTruss) && (genericSection.IsAvailableForSlab || genericSection.IsAvailableForWallElement))
                    {
                        // The copy, with a new Guid, goes into the list matching the original's
                        // type. It takes over the raker/truss side, the original keeps the
                        // slab/wall side.
                        GeneralSection? newObject = null;
                        if (genericSection is CombinedWallSection)
                        {
                            newObject = new CombinedWallSection(GuidGenerator.GenerateNewGuid(), genericSection);
                            project.CombinedWallSectionList.Add(newObject as CombinedWallSection);
                        }
                        else
                        {
                            newObject = new GeneralSection(GuidGenerator.GenerateNewGuid(), genericSection);
                            project.GeneralSectionList.Add(newObject);

                        }

                        newObject.IsAvailableForSlab = false;
                        newObject.IsAvailableForWallElement = false;

                        genericSection.IsAvailableForRaker = false;
                        genericSection.IsAvailableForTruss = false;

                        foreach (DesignSection ds in project.DesignSectionList)
                        {
                            foreach (BaseStructuralElement element in ds.StructuralElementList)
                            {
                                // Walls, combined walls and slabs stay on the original section;
                                // only rakers and struts that used it are repointed to the copy.
                                if ((element is WallElement && (element as WallElement).Section.Equals(genericSection)) || (element is CombinedWallElement && (element as CombinedWallElement).Section.Equals(genericSection)) || (element is Slab && (element as Slab).Section.Equals(genericSection)))
                                {
                                    continue;
                                }

                                if (element is Raker && (element as Raker).Section.Equals(genericSection))
                                {
                                    (element as Raker).Section = newObject;
                                }
                                else if (element is Strut && (element as Strut).Section.Equals(genericSection))
                                {
                                    (element as Strut).Section = newObject;
                                }
                            }
                        }
                        ServiceLocator.MainModelService.SetModelModified(true);
                    }
                }
                // Called once after all sections are processed, whether or not any was split.
                ServiceLocator.SlopeStabilityService.CheckSlopeStabilityResults();
            }

            // Before 22.0.8, drained clay behaviour becomes undrained; the soil class is kept. The
            // Mohr-Coulomb mode has no clay behaviour member, so it changes nothing.
            // Files at exactly 0.8 are excluded by the strict less-than.
            if ((majorVersion <= 22 && minorVersion < new Version(0, 8, 0, 0)) || majorVersion < 22)
            {
                foreach (Soil soil in project.SoilList)
                {
                    if (soil.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
                    {
                        soil.ClayBehaviour = SoilClayBehaviourEnum.UNDRAINED;
                        ServiceLocator.MainModelService.SetModelModified(true);
                    }
                }
            }

            // Inclusive bound here, unlike the clay step: "22.0.8" takes this step but not the
            // clay one, and "22.1" takes neither. A tieback without a percentage object gets one
            // built from its LfixPercent value.
            if ((majorVersion <= 22 && minorVersion <= new Version(0, 8, 0, 0)) || majorVersion < 22)
            {
                foreach (DesignSection ds in project.DesignSectionList)
                {
                    foreach (BaseStructuralElement element in ds.StructuralElementList)
                    {
                        if (element is TieBack tieBack)
                        {
                            if ((tieBack.LfixPercentage) == null)
                            {
                                tieBack.LfixPercentage = new PhysicalPercentage(tieBack.LfixPercent);
                                ServiceLocator.MainModelService.SetModelModified(true);
                            }
                        }
                    }
                }
            }


            if ((majorVersion <= 22 && minorVersion < new Version(1, 0, 0, 0)) || majorVersion < 22)
            {
                foreach (DesignSection ds in project.DesignSectionList) {
                    PointXZ intersectionPoint = null;
                    Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                    foreach (SurfaceSurcharge item in ds.SurfaceSurchargeList) {
                        // Any surcharge at all marks the model modified, whether or not a value
                        // changes below.
                        ServiceLocator.MainModelService.SetModelModified(true);
                        item.Wall = ServiceLocator.SurfaceSurchargeService.SelectCorrectWallforSurcharge(currentStage, item);
                        // The lowest topline elevation between the surcharge's start and end X is
                        // found through the surcharge service.
                        intersectionPoint = ServiceLocator.SurfaceSurchargeService.Service_GetLowestToplineElevation((double)item.StartX, (double)item.EndX, currentStage);

                        // A surcharge set above that lowest topline is lowered to it. One already
                        // at or below it keeps its Quota.
                        if (intersectionPoint.Z.Value.Value < item.Quota.Value.Value)
                        {
                            item.Quota = new PhysicalLength(intersectionPoint.Z.Value);

                        }

                        // When the service reports the load acts on both walls, it is applied to
                        // both and PlaceAnyWay is cleared.
                        if (ServiceLocator.SurfaceSurchargeService.VerifyDoubleLoad(currentStage, item))
                        {
                            item.ApplytoBothWalls = true;
                            item.PlaceAnyWay = false;

                        }

                    }
                }

            }

            // Files before 16 take their section type from IsSheetPile. Versions 16 to 18 take no
            // step here and never get the newer-file warning.
            if (majorVersion < 19)
            {
                if (majorVersion < 16)
                {
                    foreach (GeneralSection section in project.GeneralSectionList)
                    {
                        if (section.IsSheetPile)
                        {
                            section.SectionType = WallSectionTypeEnum.SHEETPILES;
                            ServiceLocator.MainModelService.SetModelModified(true);

                        }
                        else
                        {
                            section.SectionType = WallSectionTypeEnum.SOLID_OR_PILES;
                            ServiceLocator.MainModelService.SetModelModified(true);

                        }
                    }
                }
                
            }
            else if(majorVersion > majorAppVersion || (majorVersion == majorAppVersion && minorVersion > minorAppVersion))
            {
                MessageBox.Show(GlobalRes.MessageBox_NewestProjectRelease, GlobalRes.OpenProjectWarning, MessageBoxButton.OK, MessageBoxImage.Warning);
            }


            
        }

        /// <summary>
        /// Returns -1, 0 or 1 as first is lower than, equal to or higher than second. Each
        /// dot-separated part is compared as an integer, and the first differing part decides.
        /// Example: "23.1" against "23.0.5" gives 23 = 23, then 1 &gt; 0, so 1.
        /// </summary>
        public static int CompareVersion(string first, string second)
        {
            int returnValue = 0;

            string[] firstVersionInfo = first.Split(".".ToCharArray());
            string[] secondVersionInfo = second.Split(".".ToCharArray());

            int firstVer = firstVersionInfo.Length;
            int secondVer = secondVersionInfo.Length;
            int verNum = Math.Min(firstVer, secondVer);

            for (int i = 0; i < verNum; i++)
            {
                string firstPart = firstVersionInfo[i];
                string secondPart = secondVersionInfo[i];

                // Convert.ToInt32 throws FormatException for an empty or non-numeric part, such as
                // the empty part in "23..1".
                int firstInt = Convert.ToInt32(firstPart);
                int secondInt = Convert.ToInt32(secondPart);

                if (firstInt < secondInt)
                {
                    returnValue = -1;
                    break;
                }
                else if (firstInt > secondInt)
                {
                    returnValue = 1;
                    break;
                }
            }

            // When all shared parts match, the string with more parts ranks higher, so "1.2"
            // against "1.2.0" gives -1.
            if (returnValue == 0)
            {
                if (firstVer < secondVer)
                {
                    returnValue = -1;
                }
                else if (firstVer > secondVer)
                {
                    returnValue = 1;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Parses the text before the first dot, or the whole string when there is no dot. "23.0.5"
        /// gives 23. An unparsable major part such as "abc" leaves the TryParse output at 0.
        /// </summary>
        public static int GetMajorVersion(string version)
        {
            string majorString = version.IndexOf(".") != -1 ? version.Substring(0, version.IndexOf(".")) : version;
            int major = 0;

            int.TryParse(majorString, out major);

            return major;
        }

        public static double GetMinorVersion(string version)
        {
            int minorIndex = version.IndexOf(".");
            // The length test is always true once a dot is found, so a trailing dot yields an
            // empty string here.
            string minorString = (minorIndex != -1) && (minorIndex < version.Length) ? version.Substring(version.IndexOf(".") + 1) : "0";
            double minor = 0;

            double.TryParse(minorString, NumberStyles.Any, CultureInfo.InvariantCulture, out minor);

            return minor;
        }

        private static Version GetMinorParts(string version)
        {
            // Parts after the first dot, up to four; missing or non-numeric parts count as 0.
            string[] parts = version.Split('.');
            int[] values = new int[4];
            for (int i = 1; i < parts.Length && i <= values.Length; i++)
            {
                // NumberStyles.None also rejects signs and surrounding spaces, so "-1" or " 5"
                // counts as 0; the failed TryParse writes 0 into the slot.
                int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out values[i - 1]);
            }
            return new Version(values[0], values[1], values[2], values[3]);
        }
    }
}
