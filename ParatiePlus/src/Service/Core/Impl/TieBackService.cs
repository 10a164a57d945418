/*
 * Manages tieback structural elements stored in the design sections of the current project. It
 * creates tiebacks with default values, and it adds, modifies and deletes them in a design
 * section's StructuralElementList. It also keeps their per-stage data dictionaries, builds their
 * leader annotations and checks their angle, elevation and end point. Every model change is
 * announced on the default WeakReferenceMessenger as an Event<TieBack> of type ADD, MODIFY or
 * DELETE. The constructor subscribes to geopile MODIFY events so that a tieback without a wall
 * follows the geopile it is attached to. Model access goes through ServiceLocator, and several
 * methods call back into ServiceLocator.TieBackService instead of using this instance directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Core.Impl;

public class TieBackService : ITieBackService
{
    /// <summary>
    /// One logger is shared by all instances. It only records debug traces of method calls and of
    /// events sent or received.
    /// </summary>
    private static readonly ILog logger = LogManager.GetLogger(typeof(TieBackService));

    public TieBackService()
    {
        logger.Debug("constructor TieBackService");
        // WeakReferenceMessenger holds this recipient weakly, so the registration alone does not
        // keep the service alive. While the service is alive, every Event<Geopile> sent on the
        // default messenger reaches GeopileEventHandler.
        WeakReferenceMessenger.Default.Register<Event<Geopile>>(this, GeopileEventHandler);
    }

    /// <summary>
    /// Reacts only to MODIFY events. Any other event type is logged and ignored.
    /// </summary>
    private void GeopileEventHandler(object recipient, Event<Geopile> e)
    {
        if (e.Type == EventType.MODIFY)
        {
            logger.Debug("EVENT RCV - GeopileEventHandler - MODIFY");
            var geopile = e.Target;
            if (geopile != null)
            {
                // The tieback comes from the geopile service's lookup for this geopile. When no
                // tieback is attached, the event is ignored.
                var tieback = ServiceLocator.GeopileService.GetAttachedTieBack(geopile);
                if (tieback != null)
                {
                    var tieback_owner = tieback.GeopileOwner;
                    // Position is recalculated only for tiebacks without a wall, because a wall
                    // tieback takes its placement from the wall. The owner reference is updated in
                    // both cases.
                    if (tieback.Wall == null)
                    {
                        // When there is no previous owner, the tieback is placed exactly at the
                        // geopile top.
                        if (tieback_owner == null)
                            tieback.Z = new PhysicalLength(geopile.TopElevation);

                        else
                        {
                            // Keeps the tieback's drop below the top of the recorded owner.
                            // Example: owner top 10 and tieback Z 8 give delta 2; a geopile top of
                            // 12 then gives a new Z of 10.
                            var delta = tieback_owner.TopElevation.Value - tieback.Z.Value;
                            tieback.Z = new PhysicalLength(geopile.TopElevation.Value - delta);
                        }

                        // The horizontal position always follows the geopile, with no offset.
                        tieback.X = geopile.X;
                    }
                    tieback.GeopileOwner = geopile;
                }
            }
        }
        else
        {
            logger.Debug("EVENT RCV - GeopileEventHandler - Unmanaged case");
        }
    }

    /// <summary>
    /// Picks the design section by tieback id when there is no wall, otherwise by the wall's id.
    /// The lookup must find a section, because its Name and element list are used with no null
    /// check.
    /// </summary>
    public void AddTieBack(TieBack tieBack)
    {
        DesignSection ds = null;
        if (tieBack.Wall == null)
        {
            ds = ServiceLocator.MainModelService.GetDesignSectionByTiebackId(tieBack.Id);
        }
        else
        {
            Wall wall = tieBack.Wall;
            ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);
        }

        logger.Debug("AddTieBack(" + tieBack + ") to DesignSection (" + ds.Name + ")");
        ds.StructuralElementList.Add(tieBack);

        // The new tieback is made the current selection before the ADD event goes out, so
        // listeners already see it selected.
        ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(tieBack);

        logger.Debug("EVENT SND - TieBack Event - ADD");
        WeakReferenceMessenger.Default.Send(new Event<TieBack>(EventType.ADD, tieBack));
    }

    /// <summary>
    /// Linear scan over every element of every design section. Returns the first TieBack with a
    /// matching id, or null.
    /// </summary>
    public TieBack GetTieBackById(int id)
    {
        var project = ServiceLocator.MainModelService.GetProject();
        foreach (var ds in project.DesignSectionList)
            foreach (var se in ds.StructuralElementList)
                if (se is TieBack && se.Id == id)
                    return se as TieBack;

        return null;
    }

    public List<TieBack> GetAllTieBacksInProject()
    {
        List<TieBack> tiebackList = new List<TieBack>();
        var project = ServiceLocator.MainModelService.GetProject();
        // Because && binds tighter than ||, the filter keeps tiebacks that have no wall or whose
        // wall is enabled. Tiebacks on a disabled wall are left out.
        foreach (var ds in project.DesignSectionList)
        foreach (var se in ds.StructuralElementList)
            if (se is TieBack)
                if (se.Wall != null && se.Wall.IsEnabled || se.Wall == null)
                    tiebackList.Add(se as TieBack);

        return tiebackList;
    }

    /// <summary>
    /// Each tieback goes through ModifyTieBack in list order, so one MODIFY event is sent per item.
    /// </summary>
    public void SetTieBacks(List<TieBack> listTieBack)
    {
        foreach (var tieBack in listTieBack)
            ModifyTieBack(tieBack);
    }

    /// <summary>
    /// Reconciles an edited list against the previous one by Id, not by reference. A tieback that
    /// is new, or whose TieBackTO differs by content from the old one with the same Id, is passed
    /// to ModifyTieBackList. That call replaces it in place or adds it.
    /// </summary>
    public void SetTieBacksList(List<TieBack> listTieBack, List<TieBack> OldlistTieBack)
    {
        foreach (var tiebackpropertyobject in listTieBack)
        {
            if (!OldlistTieBack.Any(x => x.Id == tiebackpropertyobject.Id) ||
                !TieBackTO.CreateTO(tiebackpropertyobject)
                    .EqualsByContent(TieBackTO.CreateTO(OldlistTieBack.FirstOrDefault(x =>
                        x.Id == tiebackpropertyobject.Id))))
            {
                ModifyTieBackList(tiebackpropertyobject);
            }
        }

        // Old tiebacks with no matching Id in the new list are removed. Their stage data is
        // deleted first, while the tieback can still be found in its design section, because both
        // calls locate the section by element id.
        foreach (var tieBack in OldlistTieBack)
            if (!listTieBack.Any(x => x.Id == tieBack.Id))
            {
                ServiceLocator.TieBackService.DeleteTieBackStageDependentData(tieBack);
                ServiceLocator.TieBackService.DeleteTieBack(tieBack);
            }
    }

    /// <summary>
    /// Builds a name unique within the given design section. It starts from the passed tieback's
    /// name, or from "Tieback" when none is given.
    /// </summary>
    private string ProposeName(DesignSection ds, TieBack e = null)
    {
        string eName;
        if (e != null)
            eName = e.Name;
        else
            eName = "Tieback";

        var project = ServiceLocator.MainModelService.GetProject();
        var tiebacks = new List<TieBack>();
        // The design section is matched by reference. If ds is not in the project, no names are
        // collected and the base name is returned unchanged.
        foreach (var designsection in project.DesignSectionList)
            if (designsection == ds)
                foreach (var se in designsection.StructuralElementList)
                    if (se is TieBack)
                        if (se.Wall != null && se.Wall.IsEnabled || se.Wall == null)
                            tiebacks.Add(se as TieBack);

        bool flag;
        // After each clash, the scan restarts with "_New" appended. Example: with "Tieback" and
        // "Tieback_New" taken, the result is "Tieback_New_New". The name grows on every pass, so
        // the loop ends once it matches none of the finite list.
        do
        {
            flag = false;
            foreach (var t in tiebacks)
                if (eName == t.Name)
                {
                    eName = eName + "_New";
                    flag = true;
                    break;
                }
        } while (flag);

        return eName;
    }

    /// <summary>
    /// Creates a tieback that is not yet added to any design section. Without a wall, it is placed
    /// on the stage's top line; with a wall, it is placed at the excavation level around that wall.
    /// </summary>
    public TieBack CreateDefaultTieBack(Wall wall, Stage stage, string[] allTiebackNames = null)
    {
        var projectModel = ServiceLocator.MainModelService.GetProject();
        var tieback = new TieBack(GuidGenerator.GenerateNewGuid());
        if (wall == null)
        {
            var stagem = stage.Parent;
            double slope_max = 0;
            bool flag_upright = false;
            double anglet = 20;
            PointXZ ptiebacks = null;
            PointXZ pmidle = null;
            // Walks every segment of the top line, including the joins between consecutive parts.
            // ptiebacks carries the last point of the previous part, and it is updated only by
            // parts with at least two points. checkSlope keeps the midpoint of the steepest
            // segment found in pmidle.
            foreach (var tlp in stage.TopLine.TopLineParts)
            {
                if (ptiebacks != null)
                    if (tlp.Points.Count > 0)
                        checkSlope(ptiebacks, tlp.Points[0], ref pmidle, ref slope_max, ref flag_upright);
                for (var i = 0; i < tlp.Points.Count - 1; i++)
                {
                    checkSlope(tlp.Points[i], tlp.Points[i + 1], ref pmidle, ref slope_max, ref flag_upright);
                    if (i == tlp.Points.Count - 2)
                        ptiebacks = tlp.Points[tlp.Points.Count - 1];
                }
            }

            // No segment was chosen, for example because the top line is flat. The tieback then
            // goes midway between the first and last top-line points, pointing at 90 degrees.
            if (pmidle == null)
            {
                var tppc = stage.TopLine.TopLineParts.Count - 1;
                var tpppc = stage.TopLine.TopLineParts[tppc].Points.Count - 1;
                pmidle = (stage.TopLine.TopLineParts[0].Points[0] + stage.TopLine.TopLineParts[tppc].Points[tpppc]) / 2;
                anglet = 90;
            }
            else
            {
                // The steepest slope decides the default direction: a positive dZ/dX gives 160
                // degrees, otherwise the initial 20 is kept.
                if (slope_max > 0) anglet = 160;
            }

            tieback.X = pmidle.X;
            tieback.Z = pmidle.Z;
            tieback.Angle = new PhysicalAngle(anglet);
        }
        else
        {
            var excavation = ModelAnalyzer.GetExcavationElevationAroundWall(wall, stage);
            // Z is the first value of the excavation pair returned for this wall and stage.
            tieback.Z = new PhysicalLength(excavation.Item1.Value.Value);
            // An exit cosine of exactly 1 gives 20 degrees, anything else gives 160. These
            // defaults fall inside the ranges IsTiebackAngleValid accepts for each case, 0 to 89
            // and 91 to 180.
            if (wall.ExitCosine.Value.Value == 1)
                tieback.Angle = new PhysicalAngle(20);
            else
                tieback.Angle = new PhysicalAngle(160);
        }

        // A non-empty list of existing names is handed to UtilityHelper. Otherwise ProposeName
        // checks against the current design section, which may differ from stage.Parent.
        if (allTiebackNames != null && allTiebackNames.Count() > 0)
            tieback.Name = UtilityHelper.GenerateNewName("Tieback", allTiebackNames);
        else
            tieback.Name = ProposeName(ServiceLocator.MainModelService.GetCurrentDesignSection());
        // Dimensional defaults are given in M_KN_S_K and converted to the project's unit system,
        // for example a 0.3 length bond diameter and a 5 length bond length. Pure, percentage and
        // enum values are set with no conversion.
        tieback.BondDiameter =
            new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.3), UomSystemEnum.M_KN_S_K, projectModel.ProjectUom)
                .Value);
        tieback.BondLength =
            new PhysicalLength(UomSystem.Convert(new PhysicalLength(5), UomSystemEnum.M_KN_S_K, projectModel.ProjectUom)
                .Value);

        tieback.EffectiveBondLength = new PhysicalPure(0.1);
        tieback.FreeLength =
            new PhysicalLength(UomSystem.Convert(new PhysicalLength(5), UomSystemEnum.M_KN_S_K, projectModel.ProjectUom)
                .Value);
        tieback.HorizontalSpacing =
            new PhysicalLength(UomSystem.Convert(new PhysicalLength(2), UomSystemEnum.M_KN_S_K, projectModel.ProjectUom)
                .Value);
        tieback.PreStress =
            new PhysicalForce(UomSystem
                .Convert(new PhysicalForce(360), UomSystemEnum.M_KN_S_K, projectModel.ProjectUom).Value);
        tieback.UltimateLoad = new PhysicalForce();
        tieback.LfixPercentage = new PhysicalPercentage(50.0);
        tieback.DrillingDiameter =
            new PhysicalLength(
                UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, projectModel.ProjectUom).Value);
        tieback.GroutingMethod = TieBack.TiebackGroutingMethodEnum.GRAVITY_GROUTING;
        tieback.Wall = wall;
        tieback.GeopileOwner = null;
        // The first tieback section of the project is used when one exists. Otherwise Section
        // keeps whatever the constructor gave it.
        if (projectModel.TieBackSectionList != null && projectModel.TieBackSectionList.Count > 0)
            tieback.Section = projectModel.TieBackSectionList[0];
        tieback.CustomVerificationParameters = false;
        tieback.AlfaCoefficient = new PhysicalPure(1.0);
        tieback.Qskin = new PhysicalPressure(UomSystem
            .Convert(new PhysicalPressure(150), UomSystemEnum.M_KN_S_K, projectModel.ProjectUom).Value);
        // Only guarantees that the stage's leader list exists; this method adds no leader to it.
        if (stage.LeaderList == null) stage.LeaderList = new List<Leader>();
        tieback.FoundationMovement = false;
        tieback.WallMovementFraction = new PhysicalPercentage(0.0);

        tieback.ElevationOnWall = new PhysicalLength(0.0);

        tieback.Flac_TypicalGroutMovement = new PhysicalLength(UomSystem
            .Convert(new PhysicalLength(0.005), UomSystemEnum.M_KN_S_K, projectModel.ProjectUom).Value);

        return tieback;
    }

    /// <summary>
    /// dx holds the Z difference and dy the X difference, so slope is dZ/dX. A segment is chosen
    /// only when its absolute value is strictly greater than the current maximum, so a flat segment
    /// never beats the starting value of 0.
    /// </summary>
    private void checkSlope(PointXZ pstart, PointXZ pend, ref PointXZ pTieback, ref double slopemax, ref bool upright)
    {
        double slope;
        double dx = (double)pend.Z - (double)pstart.Z;
        double dy = (double)pend.X - (double)pstart.X;
        if (dy != 0)
        {
            slope = dx / dy;
            if (Math.Abs(slope) > Math.Abs(slopemax))
            {
                slopemax = slope;
                pTieback = new PointXZ((pstart + pend) / 2);
            }
        }
        else
        {
            // A vertical segment with no X change has no slope. The first one sets upright and
            // records its Z difference as the maximum. Later vertical segments replace it only
            // with a larger absolute Z difference, and non-vertical segments are then compared
            // against that same value.
            if (dx != 0)
                if (upright)
                {
                    if (Math.Abs(dx) > Math.Abs(slopemax))
                    {
                        slopemax = dx;
                        pTieback = new PointXZ((pstart + pend) / 2);
                    }
                }
                else
                {
                    upright = true;
                    slopemax = dx;
                    pTieback = new PointXZ((pstart + pend) / 2);
                }
        }
    }

    /// <summary>
    /// Creates two leaders on the current stage. The first sits at the tieback head and the second
    /// near the bond zone. With register_action they go through CommandManager as AddLeaderAction
    /// requests; otherwise they are added to the stage directly. A null tieback returns an empty
    /// list.
    /// </summary>
    public List<Leader> AddDetails(TieBack tieBack, bool register_action = true)
    {
        List<Leader> leaders = new List<Leader>();
        if (tieBack != null)
        {
            var stage = ServiceLocator.ApplicationService.CurrentStage;
            // The list is created when missing, so the leader service always finds it on the
            // stage.
            if (stage.LeaderList == null) stage.LeaderList = new List<Leader>();
            Leader l = new Leader(GuidGenerator.GenerateNewGuid());
            l.Father = tieBack;
            l.AttachmentPointNature = FatherElementOriginEnum.LEADER_ONE_DIM_ELEMENT_POSITION;
            ServiceLocator.TieBackService.ResetLeader(tieBack, l);
            if (register_action)
                CommandManager.RegisterActionRequest(new AddLeaderAction(stage, l));
            else
                ServiceLocator.LeaderService.AddLeaderToStage(stage, l);
            leaders.Add(l);

            Leader l2 = new Leader(GuidGenerator.GenerateNewGuid());
            l2.Father = tieBack;
            l2.AttachmentPointNature = FatherElementOriginEnum.LEADER_TIEBACK_FOUNDATION_MIDPOINT;
            ServiceLocator.TieBackService.ResetLeaderFoundation(tieBack, l2);
            if (register_action)
                CommandManager.RegisterActionRequest(new AddLeaderAction(stage, l2));
            else
                ServiceLocator.LeaderService.AddLeaderToStage(stage, l2);
            leaders.Add(l2);
        }

        return leaders;
    }

    /// <summary>
    /// Fills the label with the name, horizontal spacing and angle, and places a leader from the
    /// tieback head to a tail point offset by one length unit.
    /// </summary>
    public void ResetLeader(TieBack tieBack, Leader l)
    {
        var wall = tieBack.Wall;
        // oe is a length of 1 in M_KN_S_K converted to project units. It sets the leader's size in
        // drawing coordinates.
        double? bp =
            UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService
                .GetProject().ProjectUom);
        double oe = (new PhysicalLength(bp.Value)).Value.Value;
        l.Text = ParatiePlusLocalization.GlobalRes.TiebackElement + " " + tieBack.Name;
        l.Text += "\n1 " + ParatiePlusLocalization.GlobalRes.At +
                  NumericUtils.PrintFormat(tieBack.HorizontalSpacing) + " " +
                  UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
        l.Text += "\n i=" + NumericUtils.PrintFormat(tieBack.Angle) + " " +
                  UomSystem.GetUomLabel(PhysicalTypeEnum.ANGLE,
                      Environment.CurrentUomSystem);
        if (wall != null)
        {
            l.LeadingPoint = new PointXZ(wall.X, tieBack.Z);
            // With a wall, the leader starts on the wall at the tieback elevation. It goes
            // sideways by the exit cosine times oe and up by 0.7 times oe.
            l.TailPoint = new PointXZ(wall.X.Value.Value + wall.ExitCosine.Value.Value * oe, tieBack.Z.Value.Value + 0.7 * oe);
        }
        else
        {
            l.LeadingPoint = new PointXZ(tieBack.X, tieBack.Z);
            double direction = 1;
            // Without a wall, the tail goes to the side the tieback faces away from. Example: X 4,
            // Z 10, angle 20 and oe 1 give a tail at (5, 10.7); an angle of 160 gives (3, 10.7).
            if (tieBack.Angle.Value > 90) direction = -1;

            l.TailPoint = new PointXZ((double)tieBack.X + (direction * oe), (double)tieBack.Z + 0.7 * oe);
        }
    }

    /// <summary>
    /// Places the second leader at a point about two thirds of the way along the bond. length is
    /// the free length plus 0.66 times the bond length.
    /// </summary>
    public void ResetLeaderFoundation(TieBack tieBack, Leader l)
    {
        var wall = tieBack.Wall;
        double length = (double)tieBack.FreeLength + 0.66 * (double)tieBack.BondLength;
        double? bp =
            UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService
                .GetProject().ProjectUom);
        double s = (new PhysicalLength(bp.Value)).Value.Value;
        double tailpointx;
        double dir = 1;
        // Without a wall, the tieback's own X is the head and the side is chosen by the angle.
        // With a wall, the head is the wall X and the side comes from the wall's exit cosine.
        if (wall == null)
        {
            tailpointx = tieBack.X.Value.Value;
            if (tieBack.Angle.Value > 90) dir = -1;
        }
        else
        {
            tailpointx = wall.X.Value.Value;
            dir = wall.ExitCosine.Value.Value;
        }

        // The angle is taken as degrees here. Example: angle 20, free length 5 and bond length 5
        // give length 8.3; a head at (0, 10) then puts the leading point near (-7.80, 7.16).
        l.LeadingPoint = new PointXZ(tailpointx - length * Math.Cos(tieBack.Angle * Math.PI / 180),
            tieBack.Z.Value.Value - length * Math.Sin(tieBack.Angle * Math.PI / 180));
        // The tail sits one unit s sideways, against dir, and 0.7 times s above the leading point.
        l.TailPoint = new PointXZ(tailpointx - length * Math.Cos(tieBack.Angle * Math.PI / 180) - dir * s,
            tieBack.Z.Value.Value - length * Math.Sin(tieBack.Angle * Math.PI / 180) + 0.7 * s);
        l.Text = "\nFree Length " + NumericUtils.PrintFormat(tieBack.FreeLength) + " " +
                 UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
        l.Text += "\nBond Length " + NumericUtils.PrintFormat(tieBack.BondLength) + " " +
                  UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
        l.Text += "\nBond Dia    " + NumericUtils.PrintFormat(tieBack.DrillingDiameter) + " " +
                  UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
    }

    /// <summary>
    /// Copies every editable field onto the stored tieback with the same id instead of replacing
    /// the object. Other references to the stored instance therefore stay valid. If no design
    /// section holds the id, nothing changes and no event is sent.
    /// </summary>
    public void ModifyTieBack(TieBack tieBack)
    {
        var project = ServiceLocator.MainModelService.GetProject();
        if (project != null && project.DesignSectionList != null)
        {
            var ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(tieBack.Id);
            if (ds != null)
            {
                for (var i = 0; i < ds.StructuralElementList.Count; i++)
                    if (ds.StructuralElementList[i] is TieBack && ds.StructuralElementList[i].Id == tieBack.Id)
                    {
                        var tb = ds.StructuralElementList[i] as TieBack;
                        if (tb != null && tb.Id == tieBack.Id)
                        {
                            tb.Name = tieBack.Name;
                            tb.X = tieBack.X;
                            tb.Z = tieBack.Z;
                            tb.Angle = tieBack.Angle;
                            tb.HorizontalSpacing = tieBack.HorizontalSpacing;
                            tb.PreStress = tieBack.PreStress;
                            tb.FreeLength = tieBack.FreeLength;
                            tb.BondLength = tieBack.BondLength;
                            tb.LfixPercentage = tieBack.LfixPercentage;
                            tb.DrillingDiameter = tieBack.DrillingDiameter;
                            tb.BondDiameter = tieBack.BondDiameter;
                            tb.UltimateLoad = tieBack.UltimateLoad;
                            tb.EffectiveBondLength = tieBack.EffectiveBondLength;
                            tb.Qskin = tieBack.Qskin;
                            tb.AlfaCoefficient = tieBack.AlfaCoefficient;
                            tb.GroutingMethod = tieBack.GroutingMethod;
                            tb.CustomVerificationParameters = tieBack.CustomVerificationParameters;
                            tb.FoundationMovement = tieBack.FoundationMovement;
                            tb.WallMovementFraction = tieBack.WallMovementFraction;
                            tb.ElevationOnWall = tieBack.ElevationOnWall;
                            tb.PermanentAnchor = tieBack.PermanentAnchor;
                            tb.ConsiderPlasticBehavior = tieBack.ConsiderPlasticBehavior;
                            tb.Flac_TypicalGroutMovement = tieBack.Flac_TypicalGroutMovement;
                            tb.Wall = tieBack.Wall;
                            tb.GeopileOwner = tieBack.GeopileOwner;
                            tb.Section = tieBack.Section;
                            tb.HasWaler = tieBack.HasWaler;
                            tb.IsConnectedToSlaveNode = tieBack.IsConnectedToSlaveNode;
                            // The stored Waler object is kept, not copied from the argument. Only
                            // its back reference is pointed at the stored tieback.
                            if (tb.Waler != null)
                                tb.Waler.StructuralElement = tb;
                        }
                    }

                logger.Debug("EVENT SND - TieBack Event - MODIFY");
                // The MODIFY event carries the passed tieback, not the stored instance that was
                // updated.
                WeakReferenceMessenger.Default.Send(new Event<TieBack>(EventType.MODIFY, tieBack));
            }
        }
    }


    /// <summary>
    /// Unlike ModifyTieBack, this replaces the list entry with the passed object itself. A tieback
    /// not found in any design section is treated as new and added.
    /// </summary>
    public void ModifyTieBackList(TieBack tieBack)
    {
        var project = ServiceLocator.MainModelService.GetProject();
        if (project != null && project.DesignSectionList != null)
        {
            var ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(tieBack.Id);
            if (ds != null)
            {
                for (var i = 0; i < ds.StructuralElementList.Count; i++)
                    if (ds.StructuralElementList[i] is TieBack && ds.StructuralElementList[i].Id == tieBack.Id)
                    {
                        // The passed instance becomes the model object, and its Waler, if any, is
                        // pointed back to it.
                        ds.StructuralElementList[i] = tieBack;
                        if (tieBack.Waler != null)
                            tieBack.Waler.StructuralElement = tieBack;
                    }

                logger.Debug("EVENT SND - TieBackList Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<TieBack>(EventType.MODIFY, tieBack));
            }
            else
            {
                // The design section is chosen as in AddTieBack. Stage data and activation use the
                // current stage, and CreateTieBackStageDependentData writes into that stage's
                // parent section.
                if (tieBack.Wall == null)
                    ds = ServiceLocator.MainModelService.GetDesignSectionByTiebackId(tieBack.Id);
                else
                {
                    var wall = tieBack.Wall;
                    ds = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);
                }

                var stage = ServiceLocator.ApplicationService.CurrentStage;
                logger.Debug("AddTieBackList(" + tieBack + ") to DesignSection (" + ds.Name + ")");
                ds.StructuralElementList.Add(tieBack);
                ServiceLocator.TieBackService.CreateTieBackStageDependentData(stage, tieBack);
                ServiceLocator.ActivationService.ActivateFromStage(tieBack, stage);
                logger.Debug("EVENT SND - TieBackList Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<TieBack>(EventType.ADD, tieBack));
            }
        }
    }

    /// <summary>
    /// Clears the geopile link, removes the tieback from its design section and sends DELETE. Its
    /// per-stage data is not touched here and is removed separately by
    /// DeleteTieBackStageDependentData.
    /// </summary>
    public void DeleteTieBack(TieBack tieBack)
    {
        logger.Debug("DeleteTieBack(" + tieBack + ")");
        var ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(tieBack.Id);
        if (ds != null)
        {
            if (tieBack.GeopileOwner != null) tieBack.GeopileOwner = null;
            ds.StructuralElementList.Remove(tieBack);

            logger.Debug("EVENT SND - TieBack Event - DELETE");
            WeakReferenceMessenger.Default.Send(new Event<TieBack>(EventType.DELETE, tieBack));
        }
    }

    /// <summary>
    /// Replaces the tieback's whole per-stage dictionary, but only when an entry already exists for
    /// it. Otherwise nothing happens and no event is sent.
    /// </summary>
    public void ModifyTieBackStageDependentData(TieBack tieBack, Dictionary<Stage, TieBackStageDependentData> data)
    {
        var ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(tieBack.Id);
        if (ds != null)
            if (ds.StageTieBackDependentDataDictionary.ContainsKey(tieBack))
            {
                ds.StageTieBackDependentDataDictionary[tieBack] = data;

                logger.Debug("EVENT SND - TieBack Event - MODIFY");
                WeakReferenceMessenger.Default.Send(new Event<TieBack>(EventType.MODIFY, tieBack));
            }
    }

    /// <summary>
    /// Returns the tiebacks of the stage's design section that the section reports as visible. The
    /// list is empty when the stage or its parent is null.
    /// </summary>
    public List<TieBack> GetAllTiebacksByStage(Stage stage)
    {
        List<TieBack> tiebacks = new List<TieBack>();
        if (stage != null && stage.Parent != null)
            foreach (var be in stage.Parent.StructuralElementList)
                if (be is TieBack te && stage.Parent.IsElementVisible(be))
                    tiebacks.Add(te);

        return tiebacks;
    }

    public bool GetActiveValueOfTiebackByStage(Stage stage, TieBack tieBack)
    {
        var toReturn = false;
        // Both lookups use the indexer, so an entry must exist for this tieback and for this
        // stage. A missing stage key in the inner Dictionary throws KeyNotFoundException.
        var data = stage.Parent.StageTieBackDependentDataDictionary[tieBack][stage];
        if (data.Active) toReturn = true;

        return toReturn;
    }

    /// <summary>
    /// Gives the tieback a fresh dictionary with one default TieBackStageDependentData per stage of
    /// the stage's design section. Any existing per-stage data for it is discarded.
    /// </summary>
    public void CreateTieBackStageDependentData(Stage stage, TieBack tieBack)
    {
        var ds = stage.Parent;
        if (!ds.StageTieBackDependentDataDictionary.ContainsKey(tieBack))
            ds.StageTieBackDependentDataDictionary.Add(tieBack,
                new Dictionary<Stage, TieBackStageDependentData>());
        else
            ds.StageTieBackDependentDataDictionary[tieBack] =
                new Dictionary<Stage, TieBackStageDependentData>();
        foreach (var st in ds.StageList)
            ds.StageTieBackDependentDataDictionary[tieBack].Add(st, new TieBackStageDependentData());
    }

    /// <summary>
    /// The tieback must still be found in a design section, because the returned section is
    /// dereferenced with no null check.
    /// </summary>
    public void DeleteTieBackStageDependentData(TieBack tieBack)
    {
        var ds = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(tieBack.Id);
        ds.StageTieBackDependentDataDictionary.Remove(tieBack);
    }

    /// <summary>
    /// Returns the project's live section list, so edits to it change the model directly. Returns
    /// null when there is no project.
    /// </summary>
    public List<TieBackSection> GetTieBackSections()
    {
        var p = ServiceLocator.MainModelService.GetProject();
        if (p == null) return null;
        return p.TieBackSectionList;
    }

    public TieBackSection GetTieBackSectionById(int id)
    {
        var project = ServiceLocator.MainModelService.GetProject();
        if (project != null && project.TieBackSectionList != null)
            foreach (var tieBackSection in project.TieBackSectionList)
                if (tieBackSection.Id == id)
                    return tieBackSection;

        return null;
    }

    /// <summary>
    /// Replaces the project's list reference with the given list and sends MODIFY for it.
    /// </summary>
    public void SetTieBackSections(List<TieBackSection> tieBackSections)
    {
        ServiceLocator.MainModelService.GetProject().TieBackSectionList = tieBackSections;

        logger.Debug("EVENT SND - List<TieBackSection> Event - MODIFY");
        WeakReferenceMessenger.Default.Send(new Event<List<TieBackSection>>(EventType.MODIFY, tieBackSections));
    }

    /// <summary>
    /// Detaches through the command system. A transfer-object copy of the attached tieback is made
    /// with no owner and the geopile's X, and it is submitted as a ModifyTieBackTOAction together
    /// with its stage data.
    /// </summary>
    public void DetachGeopile(Geopile geopile)
    {
        if (geopile != null)
        {
            var tieBack = ServiceLocator.GeopileService.GetAttachedTieBack(geopile);
            if (tieBack != null)
            {
                var target = TieBackTO.CreateTO(tieBack);
                target.GeopileOwner = null;
                target.X = geopile.X;
                var data = StageTieBackDependentDataTO.CreateTO(target);
                CommandManager.RegisterActionRequest(new ModifyTieBackTOAction(target, data));
            }
        }
    }

    /// <summary>
    /// Always allows tiebacks without a wall. For a wall, the stage must contain a base wall
    /// element whose wall has the same WallPlacement; otherwise an error box is shown when
    /// requested and false is returned.
    /// </summary>
    public bool CanAddTiebackByWallAndStage(Wall wall, Stage stage, bool showWarning = true)
    {
        if (wall == null) return true;

        if (!ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(stage)
                .Any(wallElement => wallElement.Wall.WallPlacement == wall.WallPlacement))
        {
            if (showWarning)
                System.Windows.MessageBox.Show(TieBackPropertyRes.warning_AddTiebackNoWall,
                    GlobalRes.MessageBox_Warning,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            return false;
        }

        return true;
    }

    public bool IsTiebackAngleValid(TieBack tieback, bool showWarning = true)
    {
        //Check if angle is between 0-180
        if ((double)tieback.Angle.Value > 180 || (double)tieback.Angle.Value < 0)
        {
            if (showWarning)
                System.Windows.MessageBox.Show(
                    string.Format(TieBackPropertyRes.warning_AngleNotValid, 0, 180),
                    GlobalRes.MessageBox_Warning,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

            return false;
        }

        //Check if the angle is admited by the wall
        if (tieback.Wall == null)
            return true;

        // Wall tiebacks reject angles from 89 to 91 inclusive, before the side-specific checks. An
        // angle of exactly 89 therefore shows this message, not the range message.
        if ((double)tieback.Angle.Value >= 89 && (double)tieback.Angle.Value <= 91)
        {
            if (showWarning)
                System.Windows.MessageBox.Show(
                    TieBackPropertyRes.AngleValueNotAllowed,
                    GlobalRes.MessageBox_Warning,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

            return false;
        }

        // Exit cosine 1 allows [0, 89) and any other value allows (91, 180]. Example: 45 passes
        // with exit cosine 1 but fails otherwise, with the 91 to 180 message.
        if ((double)tieback.Wall.ExitCosine == 1)
        {
            if ((double)tieback.Angle.Value >= 89 || (double)tieback.Angle.Value < 0)
            {
                if (showWarning)
                    System.Windows.MessageBox.Show(
                        string.Format(TieBackPropertyRes.warning_AngleNotValid, 0, 89),
                        GlobalRes.MessageBox_Warning,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                return false;
            }
        }
        else
        {
            if ((double)tieback.Angle.Value <= 91 || (double)tieback.Angle.Value > 180)
            {
                if (showWarning)
                    System.Windows.MessageBox.Show(
                        string.Format(TieBackPropertyRes.warning_AngleNotValid, 91, 180),
                        GlobalRes.MessageBox_Warning,
                        System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                return false;
            }
        }

        return true;
    }

    public bool IsTiebackZValid(TieBack tieback, bool showWarning = true)
    {
        // Tiebacks without a wall always pass.
        if (tieback.Wall == null)
            return true;

        var wallMinAndMaxZCoordinate =
            ServiceLocator.MainModelService.GetWallExtension(tieback.Wall);
        // Item1 serves as the lower bound and Item2 as the upper bound, and both are inclusive.
        // The warning text comes from SlabPropertyRes.
        if ((double)tieback.Z.Value > (double)wallMinAndMaxZCoordinate.Item2.Value ||
            (double)tieback.Z.Value < (double)wallMinAndMaxZCoordinate.Item1.Value)
        {
            if (showWarning)
                System.Windows.MessageBox.Show(
                    SlabPropertyRes.Warning_NoWallZCoordinate,
                    GlobalRes.MessageBox_Warning,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The end point lies the bond length plus the free length back from the head along the angle.
    /// Here the angle is converted to radians using the current unit system. Example: head (0, 10),
    /// total 10 and angle 90 give (0, 0); angle 160 gives an X of about 9.4.
    /// </summary>
    public PointXZ GetEndPoint(TieBack tieBack)
    {
        var freeLengthBondLength =
            (double)tieBack.BondLength.Value.Value + (double)tieBack.FreeLength.Value.Value;
        var tiebackAngleToRadian =
            UomSystem.ConvertAngleToRadian(tieBack.Angle, Environment.CurrentUomSystem);
        var endPoint = new PointXZ((double)tieBack.X.Value -
                                   freeLengthBondLength * Math.Cos(tiebackAngleToRadian),
            (double)tieBack.Z.Value.Value - freeLengthBondLength * Math.Sin(tiebackAngleToRadian));
        return endPoint;
    }

    /// <summary>
    /// Returns true when the end point is outside the section. This is the opposite sense of the
    /// other checks, which return true when valid. Only X is tested against XMin and XMax, both
    /// inclusive.
    /// </summary>
    public bool IsTiebackEndPointOutOfDesignSectionExtension(TieBack tieback, DesignSection designSection,
        bool showWarning = true)
    {
        var p = GetEndPoint(tieback);
        if ((double)p.X.Value < (double)designSection.XMin.Value ||
            (double)p.X.Value > (double)designSection.XMax.Value)
        {
            if (showWarning)
                System.Windows.MessageBox.Show(
                    TieBackPropertyRes.Warning_TiebackLengthOutOfBoundaries,
                    GlobalRes.MessageBox_Warning,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);

            return true;
        }

        return false;
    }
}
