/*
 * Manages geogrid structural elements in the design sections of the project returned by
 * ServiceLocator.MainModelService: it adds, finds, replaces and deletes them, and keeps each
 * section's per-stage geogrid data dictionary. Geogrids are found by scanning every section's
 * StructuralElementList, so lookups cost time in proportion to the model size.
 * CreateDefaultGeogrid builds an element that is not yet placed in any section. It takes its
 * position from the steepest top-line segment, found through checkSlope and SetP1P2, or from a
 * quarter-span fallback. Methods that change the model send an Event<Geogrid> through
 * WeakReferenceMessenger after the change, so listeners read the updated lists. ResetLeader places
 * an annotation leader over the element on the current stage.
 */
using ClosedXML.Excel;
using CommunityToolkit.Mvvm.Messaging;
using ICSharpCode.SharpZipLib.Zip;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Service;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ParatiePlus.Service.Core.Impl
{
    public class GeogridService:IGeogridService
    {
        /// <summary>
        /// One logger for the whole class, named after the declaring type found by reflection.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection
        .MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Appends without checking for duplicates and without creating stage-dependent data. The
        /// new element becomes the current selection before the ADD event is sent.
        /// </summary>
        public void AddGeogrid(Geogrid geogrid, DesignSection designSection)
        {
            logger.Debug("AddGeogrid(" + geogrid + ") to DesignSection (" + designSection.Name + ")");
            designSection.StructuralElementList.Add(geogrid);
            ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(geogrid);
            logger.Debug("EVENT SND - Geogrid Event - ADD");
            WeakReferenceMessenger.Default.Send(new Event<Geogrid>(EventType.ADD, geogrid));
        }

        /// <summary>
        /// Scans sections and their elements in list order and returns the first geogrid whose Id
        /// matches. Returns null when none matches.
        /// </summary>
        public Geogrid GetGeogridById(int id)
        {
            Project currentProject = ServiceLocator.MainModelService.GetProject();
            foreach (DesignSection ds in currentProject.DesignSectionList)
            {
                foreach (BaseStructuralElement bse in ds.StructuralElementList)
                {
                    if (bse is Geogrid && bse.Id == id)
                    {
                        return bse as Geogrid;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Collects every geogrid of every section in list order. Returns an empty list when there
        /// is none.
        /// </summary>
        public List<Geogrid> GetAllGeogridsInProject()
        {
            List<Geogrid> allCapInProject = new List<Geogrid>();
            Project currentProject = ServiceLocator.MainModelService.GetProject();
            foreach (DesignSection ds in currentProject.DesignSectionList)
            {
                foreach (BaseStructuralElement bse in ds.StructuralElementList)
                {
                    if (bse is Geogrid)
                    {
                        allCapInProject.Add(bse as Geogrid);
                    }
                }

            }
            return allCapInProject;
        }

        /// <summary>
        /// Only the section that is the same reference as ds is searched. The optional geogrid only
        /// supplies the base name, which defaults to "Geogrid".
        /// </summary>
        private string ProposeName(DesignSection ds, Geogrid geogrid = null)
        {
            string proposedName = geogrid != null ? geogrid.Name : "Geogrid";
            List<Geogrid> allGeogridInDs = new List<Geogrid>();
            Project currentProject = ServiceLocator.MainModelService.GetProject();
            foreach (DesignSection designSection in currentProject.DesignSectionList)
            {
                if (designSection == ds)
                {
                    foreach (BaseStructuralElement bse in designSection.StructuralElementList)
                    {
                        if (bse is Geogrid)
                        {
                            allGeogridInDs.Add(bse as Geogrid);
                        }
                    }
                }
            }

            // Appends "_New" until no sibling has the name. The scan restarts after each change
            // because the new name may equal an element already passed. Example: siblings
            // "Geogrid_New" and "Geogrid" give "Geogrid_New" on the first pass and
            // "Geogrid_New_New" on the second.
            bool modifyName = false;
            do
            {
                modifyName = false;
                foreach (Geogrid geogridAlreadyExisting in allGeogridInDs)
                {
                    if (proposedName == geogridAlreadyExisting.Name)
                    {
                        proposedName = proposedName + "_New";
                        modifyName = true;
                        break;
                    }
                }
            } while (modifyName);
            return proposedName;
        }
        /// <summary>
        /// Returns a new geogrid that the caller still has to add to a section. With single set, it
        /// gets one random anchor point on the chosen segment and no X2 or Spacing. Otherwise it
        /// spans two points, with spacing derived from their distance.
        /// </summary>
        public Geogrid CreateDefaultGeogrid(Stage stage, bool single = false)
        {
            Project project = ServiceLocator.MainModelService.GetProject();
            DesignSection currentDesignSection = stage.Parent;
            double slopemax = 0;
            bool upright = false;
            PointXZ lastPoint = null;
            PointXZ p1 = null, p2 = null;
            PhysicalLength x1 = null;
            PhysicalLength x2 = null;
            // Checks every segment inside each top-line part, plus the joint from the previous
            // part's last point to the next part's first point. lastPoint is updated only by parts
            // with at least two points.
            foreach (TopLinePart tlp in stage.TopLine.TopLineParts)
            {
                if (lastPoint != null && tlp.Points.Count > 0)
                {
                    checkSlope(lastPoint, tlp.Points[0], ref p1, ref p2, ref slopemax, ref upright, single);
                }
                for (int i = 0; i < tlp.Points.Count - 1; i++)
                {
                    checkSlope(tlp.Points[i], tlp.Points[i + 1], ref p1, ref p2, ref slopemax, ref upright, single);
                    if (i == tlp.Points.Count - 2)
                    {
                        lastPoint = tlp.Points[tlp.Points.Count - 1];
                    }
                }
            }

            // p2 stays null when no segment is steeper than flat, for example on a fully
            // horizontal top line. The fallback then uses the middle half of the free soil.
            // Example: XMin 0, XMax 20 gives 5 to 15; an enabled left wall at X 8 gives 2 to 6.
            // The left wall is checked before the right one.
            if (p2 == null)
            {
                x1 = new PhysicalLength(currentDesignSection.XMin + (currentDesignSection.XMax - currentDesignSection.XMin) / 4);
                x2 = new PhysicalLength(currentDesignSection.XMax - (currentDesignSection.XMax - currentDesignSection.XMin) / 4);
                if (currentDesignSection.WallLeft != null && currentDesignSection.WallLeft.IsEnabled)
                {
                    x1 = new PhysicalLength(currentDesignSection.XMin + (currentDesignSection.WallLeft.X - currentDesignSection.XMin) / 4);
                    x2 = new PhysicalLength(currentDesignSection.WallLeft.X - (currentDesignSection.WallLeft.X - currentDesignSection.XMin) / 4);
                }
                else if (currentDesignSection.WallRight != null && currentDesignSection.WallRight.IsEnabled)
                {
                    x1 = new PhysicalLength(currentDesignSection.WallRight.X + (currentDesignSection.XMax - currentDesignSection.WallRight.X) / 4);
                    x2 = new PhysicalLength(currentDesignSection.XMax - (currentDesignSection.XMax - currentDesignSection.WallRight.X) / 4);
                }
                // Projects both fallback abscissas onto the stage's top line to get their
                // elevations.
                p1 = ModelAnalyzer.GetTopLineElevationOnX(x1.Value.Value, stage);
                p2 = ModelAnalyzer.GetTopLineElevationOnX(x2.Value.Value, stage);
            }

            double dZ = p2.Z.Value.Value - p1.Z.Value.Value;
            double dX = p2.X.Value.Value - p1.X.Value.Value;
            double newAngle = 0;

            // A descending segment gets 180. Any segment with |dZ/dX| at most 0.09 is then set to
            // 90, overriding that. Example: dX 10, dZ -0.5 gives ratio 0.05 and angle 90. dX 4, dZ
            // -4 stays 180. A vertical segment (dX 0) skips the ratio test and keeps 0 or 180.
            if (dZ < 0)
            {
                newAngle += 180;
            }

            if (Math.Abs(dX) > 0 && Math.Abs(dZ / dX) <= 0.09)
            {
                newAngle = 90;
            }

            Geogrid newGeogrid = new Geogrid(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
            newGeogrid.GeogridType = GeogridTypeEnum.GEOGRID;
            newGeogrid.Single = single;
            newGeogrid.Angle = new PhysicalAngle(newAngle);
            if (single)
            {
                // Picks a random point between p1 and p2 with weights that sum to 1, so it always
                // lies on the segment.
                double weightStart = new Random().NextDouble();
                double weightEnd = 1 - weightStart;

                p1 = new PointXZ(p1.X * weightStart + p2.X * weightEnd, p1.Z * weightStart + p2.Z * weightEnd);
                p2 = null;
            }
            else if (dX != 0)
            {
                // Spacing is a tenth of the horizontal run, keeping its sign; dX 8 gives 0.8. A
                // vertical segment uses a tenth of its height instead.
                newGeogrid.HorizontalSpacing = new PhysicalLength(dX / 10);
            }
            else
            {
                newGeogrid.HorizontalSpacing = new PhysicalLength(dZ / 10);
            }
            
            // Length is a quarter of the section's vertical extent.
            newGeogrid.Length = new PhysicalLength((currentDesignSection.ZMax - currentDesignSection.ZMin) / 4);
            newGeogrid.Name = ProposeName(currentDesignSection);
            newGeogrid.X = new PhysicalLength(p1.X.Value.Value);
            if (!single)
            {
                newGeogrid.X2 = new PhysicalLength(p2.X.Value.Value);
                // One metre, expressed in the project's units.
                newGeogrid.Spacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1.0), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            }
            newGeogrid.Geogrid_Alpha_Factor = new PhysicalPure(1.0);
            newGeogrid.SoilNail_Bond_Strength = new PhysicalPressure(0.0);
            newGeogrid.SoilNail_Dia = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.1), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            newGeogrid.SoilNail_Horizontal_Spacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2.0), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value);
            newGeogrid.SoilNail_Tensile_Capacity = new PhysicalForce(0.0);
            newGeogrid.SoilNail_Use_Element_Bond_Strength = true;
            newGeogrid.Geogrid_cohesion_coefficient = new PhysicalPure(Geogrid.cohesion_coefficient);
            newGeogrid.Geogrid_friction_coefficient = new PhysicalPure(Geogrid.friction_coefficient);
            newGeogrid.Geogrid_scale_effect_factor = new PhysicalPure(Geogrid.scale_effect_factor);

            // Catalog data and tensile capacity are copied from the last visible geogrid of the
            // stage's section. When there is none, a default capacity given in M_KN_S_K is
            // converted to the current environment unit system rather than to ProjectUom.
            List<Geogrid> geogridList = GetAllGeogridsByStage(stage);
            if (geogridList.Count > 0)
            {
                int index = geogridList.Count - 1;
                newGeogrid.CatalogManufacture = geogridList[index].CatalogManufacture;
                newGeogrid.CatalogModel = geogridList[index].CatalogModel;
                newGeogrid.CatalogType = geogridList[index].CatalogType;
                newGeogrid.Geogrid_Tensile_Capacity = new PhysicalForcePerUnit(geogridList[index].Geogrid_Tensile_Capacity);
            }
            else
            {
                newGeogrid.Geogrid_Tensile_Capacity = new PhysicalForcePerUnit(UomSystem.Convert(new PhysicalForcePerUnit(18.692), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem));
            }
            return newGeogrid;
        }

        /// <summary>
        /// Keeps in p1/p2 the steepest segment seen so far. A non-vertical segment wins when
        /// |dz/dx| exceeds |slopemax|, and slopemax starts at 0, so flat segments never win. The
        /// first vertical segment always wins and sets upright. After that, slopemax holds a height
        /// rather than a ratio, and both kinds of segment are compared against it. A zero-length
        /// segment is ignored.
        /// </summary>
        private void checkSlope(PointXZ pstart, PointXZ pend, ref PointXZ p1, ref PointXZ p2, ref double slopemax, ref bool upright, bool single)
        {
            double slope;
            double dz = pend.Z.Value.Value - pstart.Z.Value.Value;
            double dx = pend.X.Value.Value - pstart.X.Value.Value;
            if (dx != 0)
            {
                slope = dz / dx;
                if (Math.Abs(slope) > Math.Abs(slopemax))
                {
                    slopemax = slope;
                    SetP1P2(pstart, pend, ref p1, ref p2, single);
                }
            }
            else if (dz != 0)
            {
                if (upright)
                {
                    if (Math.Abs(dz) > Math.Abs(slopemax))
                    {
                        slopemax = dz;
                        SetP1P2(pstart, pend, ref p1, ref p2, single);
                    }
                }
                else
                {
                    upright = true;
                    slopemax = dz;
                    SetP1P2(pstart, pend, ref p1, ref p2, single);
                }
            }
        }

        /// <summary>
        /// Pulls both ends toward each other so the geogrid stays inside the segment. Example: a
        /// segment with x from 0 to 10 gives 1 and 9, or 0.1 and 9.9 when single.
        /// </summary>
        private void SetP1P2(PointXZ pstart, PointXZ pend, ref PointXZ p1, ref PointXZ p2, bool single)
        {
            double a,b;

            if (single)
            {
                a = 0.99;
                b = 0.01;
            }
            else
            {
                a = 0.9;
                b = 0.1;
            }
            
            PhysicalLength newp1x = new PhysicalLength(a * pstart.X + b * pend.X);
            PhysicalLength newp1z = new PhysicalLength(a * pstart.Z + b * pend.Z);
            PhysicalLength newp2x = new PhysicalLength(b * pstart.X + a * pend.X);
            PhysicalLength newp2z = new PhysicalLength(b * pstart.Z + a * pend.Z);
            p1 = new PointXZ(newp1x, newp1z);
            p2 = new PointXZ(newp2x, newp2z);
        }
        
        /// <summary>
        /// Puts the passed instance in place of every element of its section that is a geogrid with
        /// the same Id. The MODIFY event is sent whenever the section is found, even if no element
        /// was replaced.
        /// </summary>
        public void ModifyGeogrid(Geogrid geogrid)
        {
            Project currentProject = ServiceLocator.MainModelService.GetProject(); ;
            if (currentProject != null && currentProject.DesignSectionList != null)
            {
                DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geogrid.Id);
                if (designSection != null)
                {
                    for (int index = 0; index < designSection.StructuralElementList.Count; index++)
                    {
                        if (designSection.StructuralElementList[index] is Geogrid && designSection.StructuralElementList[index].Id == geogrid.Id)
                        {
                            {
                                designSection.StructuralElementList[index] = geogrid;
                            }
                        }
                    }
                    logger.Debug("EVENT SND - Geogrid Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<Geogrid>(EventType.MODIFY, geogrid));
                }
            }
        }

        /// <summary>
        /// Removes the first equal element from its section. The stage-dependent dictionary entry
        /// is left alone; DeleteGeogridStageDependentData handles it separately.
        /// </summary>
        public void DeleteGeogrid(Geogrid geogrid)
        {
            logger.Debug("DeleteGeogrid(" + geogrid + ")");
            DesignSection designSection =  ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geogrid.Id);
            if (designSection != null)
            {
                designSection.StructuralElementList.Remove(geogrid);
                logger.Debug("EVENT SND - Geogrid Event - DELETE");
                WeakReferenceMessenger.Default.Send(new Event<Geogrid>(EventType.DELETE, geogrid));
            }
        }

        /// <summary>
        /// Replaces the data only for a geogrid that already has an entry. Otherwise nothing
        /// changes and no event is sent.
        /// </summary>
        public void ModifyGeogridStageDependentData(Geogrid geogrid, Dictionary<Stage, GeogridStageDependentData> data)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geogrid.Id);
            if (designSection != null)
            {
                if (designSection.StageGeogridDependentDataDictionary.ContainsKey(geogrid))
                {
                    designSection.StageGeogridDependentDataDictionary[geogrid] = data;
                    logger.Debug("EVENT SND - Geogrid Event - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<Geogrid>(EventType.MODIFY, geogrid));
                }
            }
        }

        /// <summary>
        /// Visibility is decided by the parent section's IsElementVisible; the stage itself is not
        /// passed to it. A null stage or parent yields an empty list.
        /// </summary>
        public List<Geogrid> GetAllGeogridsByStage(Stage stage)
        {
            List<Geogrid> geogridList = new List<Geogrid>();
            if (stage != null && stage.Parent != null)
            {
                foreach (BaseStructuralElement bse in stage.Parent.StructuralElementList)
                {
                    if (bse is Geogrid geogrid && stage.Parent.IsElementVisible(geogrid))
                    {
                        geogridList.Add(geogrid);
                    }
                }
            }
            return geogridList;
        }

        /// <summary>
        /// Discards any earlier per-stage data for the geogrid. It then creates one default entry
        /// for each stage in the section's StageList.
        /// </summary>
        public void CreateGeogridStageDependentData(Stage stage, Geogrid geogrid)
        {
            DesignSection designSection = stage.Parent;
            if (!designSection.StageGeogridDependentDataDictionary.ContainsKey(geogrid))
            {
                designSection.StageGeogridDependentDataDictionary.Add(geogrid, new Dictionary<Stage, GeogridStageDependentData>());
            }
            else
            {
                designSection.StageGeogridDependentDataDictionary[geogrid] = new Dictionary<Stage, GeogridStageDependentData>();
            }

            foreach (Stage s in designSection.StageList)
            {
                designSection.StageGeogridDependentDataDictionary[geogrid].Add(s, new GeogridStageDependentData());
            }
        }

        /// <summary>
        /// Expects the geogrid to belong to a section of the project.
        /// </summary>
        public void DeleteGeogridStageDependentData(Geogrid geogrid)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(geogrid.Id);
            designSection.StageGeogridDependentDataDictionary.Remove(geogrid);
        }

        /// <summary>
        /// Creates one leader on the current stage and returns it in a list, or returns an empty
        /// list for a null geogrid. With register_action set, the addition goes through
        /// CommandManager as an AddLeaderAction; otherwise it is added straight to the stage.
        /// </summary>
        public List<Leader> AddDetails(Geogrid geogrid, bool register_action = true)
        { 
            List<Leader> d = new List<Leader>();
            if (geogrid != null)
            {   
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                if (currentStage.LeaderList == null) currentStage.LeaderList = new List<Leader>();

                Leader l = new Leader(ParatiePlusModel.Model.GuidGenerator.GenerateNewGuid());
                l.Father = geogrid;
                l.AttachmentPointNature = FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION;
                // Text and points are set before the leader is registered or added, so it is
                // complete when it reaches the stage.
                ServiceLocator.GeogridService.ResetLeader(geogrid, l);

                if (register_action)
                {
                    CommandManager.RegisterActionRequest( new AddLeaderAction(currentStage, l));
                }
                else
                {
                    ServiceLocator.LeaderService.AddLeaderToStage(currentStage, l);
                }
                d.Add(l);
            }
            return d;
        }

        /// <summary>
        /// alen is one metre in project units and sets the leader's size. The leading point sits on
        /// the top line above the anchor, or midway between X and X2. The tail is offset
        /// horizontally by slope times alen and raised by 0.7 alen. Example: X 2, X2 6 gives x_m 4.
        /// With a rising top line, slope is -1, so the tail lies at x 3 and z_m plus 0.7 (in
        /// metres).
        /// </summary>
        public void ResetLeader(Geogrid geogrid, Leader l)
        {
            Nullable<double> unit = 
                UomSystem.Convert( new PhysicalLength( 1 ) , UomSystemEnum.M_KN_S_K , ServiceLocator.MainModelService.GetProject().ProjectUom );
            // Wraps the converted number in a PhysicalLength again and reads back its value.
            unit = new PhysicalLength(unit.Value).Value;
            double alen = unit.Value;

            l.Text = "Element " +geogrid.Name;
            l.Text +=  "\n(" + geogrid.GeogridType.ToString() + ")";


            Stage st = ServiceLocator.ApplicationService.CurrentStage;

            unit = geogrid.X.Value;
            PointXZ p1 = ModelAnalyzer.GetTopLineElevationOnX(unit.Value, st);
            
            double slope;
            double x_m;
            
            if ( geogrid.Single )
            {
                unit = geogrid.Angle.Value;
                // A single geogrid has no second point, so its angle decides the side: below 180
                // puts the tail to the left.
                slope = unit.Value < 180 ? -1 : 1;
                unit = p1.X.Value;
                x_m = unit.Value;
            }
            else
            {
                unit = geogrid.X2.Value;
                PointXZ p2 = ModelAnalyzer.GetTopLineElevationOnX(unit.Value, st);

                unit = p2.Z.Value;
                double dz = unit.Value - p1.Z.Value.Value;

                // A rising or level top line between the two ends puts the tail to the left; a
                // falling one puts it to the right.
                slope = dz >= 0 ? -1 : 1;
                double mcoef = 0.5;
                unit = (p1.X.Value);
                double x1v = unit.Value;
                unit = p2.X.Value;
                x_m = mcoef * (x1v + unit.Value);
            }
            // The leading point's elevation is read again from the top line at x_m, because the
            // midpoint may not lie on the segment between p1 and p2.
            double z_m = (double) ModelAnalyzer.GetTopLineElevationOnX(x_m, st).Z;

            l.LeadingPoint = new PointXZ( x_m , z_m );
            l.TailPoint = new PointXZ( x_m + slope * alen, z_m + 0.7 * alen );
        }

        public void ResetLeaderFoundation(Geogrid geogrid, Leader l)
        {

        }
    }
}
