/*
 * Builds default longitudinal reinforcement for a wall element, and the text leaders that label
 * that reinforcement in the current stage. CreateDefaultLongitudinalReinforcement picks bar and
 * stirrup sizes from the section type, using GetDefaultCageNTC2018 for solid, secant and tangent
 * sections. It places each new layer inside the layers the cage already holds, and for T-shaped
 * sections it lays out single bars by coordinates. AddReinforcementDetails creates up to three
 * leaders (left bars, right bars, shear) and fills each one through the matching Reset...Leader
 * method. Each leader is either registered as an undoable action or added to the stage directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using log4net;
using GuiLabs.Undo;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Concurrent;
using ParatieAnalysis.Service;
using ParatiePlusLocalization;
using ParatiePlus.Util;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;


namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {

        #region Public Methods
        /// <summary>
        /// Returns a new, unattached reinforcement sized to the element's section. The element must
        /// be a WallElement or a CombinedWallElement, because generalSection is read below without
        /// a null check. Any layers already in wallElement.ReinforcementCage only push the new bars
        /// inward; the cage itself is not changed here.
        /// </summary>
        public LongitudinalReinforcement CreateDefaultLongitudinalReinforcement(BaseWallElement wallElement)
        {
                // Fallback bar size is the middle entry of the EU catalog. For example, with 7
                // entries it takes index 7 / 2 = 3. GetDefaultCageNTC2018 can replace it below.
                RebarDiameter rebarDiameter = _rebarDiameterCatalogForEU.RebarDiameters[_rebarDiameterCatalogForEU.RebarDiameters.Count / 2];
            double coverValue = 0;
            ConcreteSectionTypeEnum concreteSectionType = default(ConcreteSectionTypeEnum);
            GeneralSection generalSection = null;
            if (wallElement is WallElement)
            {
                concreteSectionType = ((WallElement)wallElement).Section.ConcreteSectionType;
                generalSection = ((WallElement)wallElement).Section;
            }
            else if (wallElement is CombinedWallElement)
            {
                concreteSectionType = ((CombinedWallElement)wallElement).Section.ConcreteSectionType;
                generalSection = ((CombinedWallElement)wallElement).Section;
            }

            // Starting cover is a tenth of the wall thickness, for example 0.08 for a 0.8
            // thickness. Later in this method both bar groups get a computed bar-centre offset, so
            // this value does not survive.
            if (generalSection.ConcreteThickness.Value.HasValue)
            {
                coverValue = generalSection.ConcreteThickness.Value.Value / 10;
            }

            // Six bars per side is the count kept for T-shaped and other sections that skip the
            // GetDefaultCageNTC2018 branch.
            int barNumberFloor = 6;
            Tuple<RebarDiameter, int, RebarDiameter, double, PhysicalLength> cageParameter = null;
            // Only these three section types get tuned defaults. The tuple carries, in order: main
            // bar diameter, bar count, stirrup diameter, stirrup number and stirrup step.
            if (concreteSectionType == ConcreteSectionTypeEnum.Secant || concreteSectionType == ConcreteSectionTypeEnum.Tangent || concreteSectionType == ConcreteSectionTypeEnum.Solid)
            {
                cageParameter = GetDefaultCageNTC2018(generalSection, concreteSectionType);
                // A null diameter in the tuple keeps the catalog fallback, while the bar count is
                // always taken from the tuple.
                rebarDiameter = cageParameter.Item1 != null ? cageParameter.Item1 : rebarDiameter;
                barNumberFloor = cageParameter.Item2;
            }

            double maxDiameter = 0;
            int otherLayers = 0;
            // otherLayers counts the layers already present. Any count above zero changes the
            // stirrup setup further down.
            if (wallElement.ReinforcementCage != null && wallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
            {
                // maxDiameter adds the largest bar diameter of each existing layer, so each new
                // layer is pushed inward by one bar width per layer before it.
                foreach (LongitudinalReinforcement rei in wallElement.ReinforcementCage.LongitudinalReinforcements)
                {
                    double layerDiameter = 0;
                    foreach (Rebar rebr in rei.GenericRebars)
                    {
                        layerDiameter = Math.Max(layerDiameter, rebr.Diameter.Diameter.Value.Value);
                    }
                    foreach (Rebar rebrL in rei.LeftRebars)
                    {
                        layerDiameter = Math.Max(layerDiameter, rebrL.Diameter.Diameter.Value.Value);
                    }
                    foreach (Rebar rebrR in rei.RightRebars)
                    {
                        layerDiameter = Math.Max(layerDiameter, rebrR.Diameter.Diameter.Value.Value);
                    }
                    maxDiameter += layerDiameter;
                    otherLayers++;
                }

            }

            // Each side gets its own RebarDiameter with a new id, copying only the name and the
            // numeric diameter. This way, editing one side's diameter does not reach the other
            // side or the catalog entry.
            Rebar leftRebar = new Rebar();
            leftRebar.Id = GuidGenerator.GenerateNewGuid();
            leftRebar.Diameter = new RebarDiameter(GuidGenerator.GenerateNewGuid());
            leftRebar.Diameter.Name = rebarDiameter.Name;
            leftRebar.Diameter.Diameter = new PhysicalLength(rebarDiameter.Diameter.Value.Value);
            leftRebar.BarNumber = barNumberFloor;
            leftRebar.DistanceFromBorder = new PhysicalLength(coverValue);

            Rebar rightRebar = new Rebar();
            rightRebar.Id = GuidGenerator.GenerateNewGuid();
            rightRebar.Diameter = new RebarDiameter(GuidGenerator.GenerateNewGuid());
            rightRebar.Diameter.Name = rebarDiameter.Name;
            rightRebar.Diameter.Diameter = new PhysicalLength(rebarDiameter.Diameter.Value.Value);
            rightRebar.BarNumber = barNumberFloor;
            rightRebar.DistanceFromBorder = new PhysicalLength(coverValue);

            LongitudinalReinforcement longitudinalReinforcement = new LongitudinalReinforcement();
            longitudinalReinforcement.Id = GuidGenerator.GenerateNewGuid();
            // Length runs from the element's top Z down to ZMin. For example, Z = 0 and ZMin = -12
            // gives 12.
            longitudinalReinforcement.Length = new PhysicalLength(wallElement.Z.Value.Value - wallElement.ZMin.Value.Value);
            // StartingQuote is the top level. The leader methods later use StartingQuote - Length
            // / 2 as the mid-height of the reinforcement.
            longitudinalReinforcement.StartingQuote = new PhysicalLength(wallElement.Z.Value);

            // The shear reinforcement is built against the new longitudinal reinforcement. It is
            // attached only later, by AddShearToLongitudinalReinforcement.
            ShearReinforcement shearReinforcement = CreateDefaultShearReinforcement(longitudinalReinforcement);
            // The stirrup diameter, count and step from GetDefaultCageNTC2018 are applied only
            // when that call returned a stirrup diameter. Otherwise the values from
            // CreateDefaultShearReinforcement stay in place.
            if (cageParameter != null && cageParameter.Item3 != null)
            {
                shearReinforcement.Diameter = cageParameter.Item3;
                shearReinforcement.StirrupsNumber = cageParameter.Item4;
                shearReinforcement.Step = new PhysicalLength(cageParameter.Item5.Value);
            }

            // An inner layer gets its stirrup number set to zero, so an element with several
            // layers carries stirrups only through the first layer created.
            if (otherLayers > 0)
            {
                shearReinforcement.StirrupsNumber = 0;
            }

            double distanceFromConcreteBorder = (double)(UomSystem.Convert(new PhysicalLength(0.05), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);//all cover is 5cm
            // Bar centre offset from the face: concrete cover, plus one stirrup diameter, plus
            // half the larger main bar, plus the largest bar diameter of each layer already in the
            // cage. Example with 0.05 cover, a 0.01 stirrup, 0.02 bars and no existing layers:
            // 0.05 + 0.01 + 0.01 = 0.07.
            double shearConcreteBordeDistance = distanceFromConcreteBorder + shearReinforcement.Diameter.Diameter.Value.Value + 0.5 * Math.Max(leftRebar.Diameter.Diameter.Value.Value, rightRebar.Diameter.Diameter.Value.Value) + maxDiameter;

            // The stirrup cover is the plain 5 cm concrete cover. The bar groups instead sit at
            // the full centre offset computed just above.
            shearReinforcement.Cover = new PhysicalLength(distanceFromConcreteBorder);
            // Both sides get the same offset, replacing the thickness-based cover set when the
            // bars were created.
            leftRebar.DistanceFromBorder = new PhysicalLength(shearConcreteBordeDistance);
            rightRebar.DistanceFromBorder = new PhysicalLength(shearConcreteBordeDistance);


            // Secant, tangent and solid sections receive a left (or circular) bar group. T-shaped
            // sections and any other type get no left or right group and rely on the generic bars
            // placed below.
            switch (concreteSectionType)
            {
                case ConcreteSectionTypeEnum.Solid:
                case ConcreteSectionTypeEnum.Secant:
                case ConcreteSectionTypeEnum.Tangent:
                    longitudinalReinforcement.LeftRebars.Add(leftRebar);
                    break;
                default:
                    break;
            }

            // Only a solid section has a second face, so only it gets a right bar group.
            if (concreteSectionType == ConcreteSectionTypeEnum.Solid)
            {
                longitudinalReinforcement.RightRebars.Add(rightRebar);
            }

            // The shear reinforcement is attached after the bar groups are filled.
            AddShearToLongitudinalReinforcement(shearReinforcement, longitudinalReinforcement);

            if (concreteSectionType == ConcreteSectionTypeEnum.Tshape)
            {
                // frontThickness is the full depth of the T: flange thickness plus web length. Bar
                // rows below are measured from the web end at y = 0 up to this depth.
                double frontThickness = generalSection.ConcreteFrontThickness.Value.Value + generalSection.ConcreteWebLength.Value.Value;
                // Web bars are placed only when both web thickness and web length are positive. A
                // web with zero size gets none.
                if (generalSection.ConcreteWebThickness.Value.Value * generalSection.ConcreteWebLength.Value.Value > 0)
                {

                    // Four web bars sit one offset in from the web end and are spread evenly
                    // across the web width minus an offset on each side. Example with web
                    // thickness 0.5 and offset 0.07: span 0.36, step 0.12, x = -0.18, -0.06, 0.06,
                    // 0.18.
                    double y = shearConcreteBordeDistance;
                    double diameter = generalSection.ConcreteWebThickness.Value.Value - 2 * shearConcreteBordeDistance;
                    double step = diameter / 3;
                    double x = -diameter / 2;
                    for (int i = 0; i < 4; i++)
                    {
                        Rebar leftWebTRebar = new Rebar();
                        leftWebTRebar.Id = GuidGenerator.GenerateNewGuid();
                        leftWebTRebar.Diameter = rebarDiameter;
                        leftWebTRebar.BarNumber = 1;
                        leftWebTRebar.Xcoo = new PhysicalLength(x);
                        leftWebTRebar.Ycoo = new PhysicalLength(y);
                        leftWebTRebar.DistanceFromBorder = new PhysicalLength(0.05);
                        longitudinalReinforcement.GenericRebars.Add(leftWebTRebar);
                        x += step;
                    }
                }
                // Two rows of ten bars run across the flange, each one offset inside a flange
                // face. The first row sits at depth minus the offset.
                double yA = frontThickness - shearConcreteBordeDistance;

                for (int i = 0; i < 2; i++)
                {
                    // Row span is the T spacing minus an offset at each end, and the nine gaps
                    // give ten bars from -span/2 to +span/2. Example: spacing 2.0 with offset 0.07
                    // gives span 1.86 and gaps of about 0.207.
                    double distances = generalSection.ConcreteTSpacing.Value.Value - 2 * shearConcreteBordeDistance;
                    double lStep = distances / 9;
                    double distance = -distances / 2;
                    for (int j = 0; j < 10; j++)
                    {
                        Rebar leftTRebar = new Rebar();
                        leftTRebar.Id = GuidGenerator.GenerateNewGuid();
                        leftTRebar.Diameter = rebarDiameter;
                        leftTRebar.BarNumber = 1;
                        leftTRebar.Xcoo = new PhysicalLength(distance);
                        leftTRebar.Ycoo = new PhysicalLength(yA);
                        leftTRebar.DistanceFromBorder = new PhysicalLength(0.05);
                        longitudinalReinforcement.GenericRebars.Add(leftTRebar);
                        distance += lStep;
                    }
                    // The next row drops by the flange thickness minus two offsets, which places
                    // it one offset above the web end. Example: front 0.6, web 1.0, offset 0.07
                    // gives rows at 1.53 and 1.07.
                    yA -= generalSection.ConcreteFrontThickness.Value.Value - 2 * shearConcreteBordeDistance;
                }
            }

            return longitudinalReinforcement;
        }

        /// <summary>
        /// Creates the annotation leaders for a reinforcement in the application's current stage
        /// and returns the leaders it added. The list is empty when no group qualifies. With
        /// register_action true, each addition goes through CommandManager as an AddLeaderAction so
        /// it can be undone; otherwise it goes straight into the stage.
        /// </summary>
        public List<Leader> AddReinforcementDetails(LongitudinalReinforcement cage, bool register_action=true)
        {
            List<Leader> result = new List<Leader>();

            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            // The stage's leader list is created on first use so that later additions have a list
            // to go into.
            if (stage.LeaderList == null)
            {
                stage.LeaderList = new List<Leader>();
            }

            // The section type is found by walking from the reinforcement to its cage and from the
            // cage to its wall element. It stays at the enum default when the element is neither a
            // WallElement nor a CombinedWallElement.
            ReinforcementCage reinforcementCage = ServiceLocator.MainModelService.GetReinforcementCageByLongitudinaleReinforcementId(cage.Id);
            BaseWallElement wallElement = ServiceLocator.MainModelService.GetWallElementByReinforcementCage(reinforcementCage);
            ConcreteSectionTypeEnum concreteSectionType = default(ConcreteSectionTypeEnum);


            if (wallElement is WallElement)
            {
                concreteSectionType = ((WallElement)wallElement).Section.ConcreteSectionType;
            }
            else if (wallElement is CombinedWallElement)
            {
                concreteSectionType = ((CombinedWallElement)wallElement).Section.ConcreteSectionType;
            }

            // The three passes stand for left bars, right bars and shear. Each pass makes a fresh
            // leader, and that leader is kept only if its pass qualifies.
            for (int i = 0; i < 3; i++)
            {

                Leader leader = new Leader(GuidGenerator.GenerateNewGuid());
                leader.Father = cage;
                leader.Aspect = LeaderAspectEnum.DEFAULT;
                bool addLeader = false;
                switch (i)
                {
                    case 0:
                        // T-shaped sections never get a left leader here, even when left bars
                        // exist.
                        if (concreteSectionType != ConcreteSectionTypeEnum.Tshape && cage.LeftRebars.Count > 0)
                        {
                            addLeader = true;
                            leader.AttachmentPointNature = FatherElementOriginEnum.LEADER_REINFORCEMENT_LEFT_OR_CIRC_REBARS;
                            ServiceLocator.MainModelService.ResetLeftReinforcementLeader(cage, leader);
                        }
                        break;
                    case 1:
                        // A right leader is made only for solid sections that have right bars,
                        // matching where CreateDefaultLongitudinalReinforcement adds them.
                        if (concreteSectionType == ConcreteSectionTypeEnum.Solid && cage.RightRebars.Count > 0)
                        {
                            addLeader = true;
                            leader.AttachmentPointNature = FatherElementOriginEnum.LEADER_REINFORCEMENT_RIGHT_REBARS;
                            ServiceLocator.MainModelService.ResetRightReinforcementLeader(cage, leader);
                        }
                        break;
                    default:

                        if (cage.ShearReinforcementsList.Count > 0)
                        {
                            addLeader = true;
                            leader.AttachmentPointNature = FatherElementOriginEnum.LEADER_RINFORCEMENT_SHEAR_REBARS;
                            ServiceLocator.MainModelService.ResetShearReinforcementLeader(cage, leader);

                            // A shear leader whose reset left no text is dropped rather than added
                            // empty.
                            if(leader.Text == null || leader.Text == String.Empty)
                            {
                                addLeader = false;
                            }
                        }
                        break;
                }

                if (addLeader)
                {
                    if (register_action)
                    {
                        // Registra l'azione
                        CommandManager.RegisterActionRequest(new AddLeaderAction(stage, leader));
                    }
                    else
                    {
                        ServiceLocator.LeaderService.AddLeaderToStage(stage, leader);
                    }
                    result.Add(leader);
                }
            }

            return result;
        }

        /// <summary>
        /// Rebuilds a leader for the left (or circular) bar group: a heading with the section type,
        /// a separator line, and one line per bar group with a positive bar count. It then anchors
        /// the leader on the innermost left bar line at mid-height. The method does nothing when
        /// there are no left bars.
        /// </summary>
        public void ResetLeftReinforcementLeader(LongitudinalReinforcement longReinforcement, Leader l)
        {
            if (longReinforcement.LeftRebars.Count > 0)
            {
                ReinforcementCage longReinforcementCage = ServiceLocator.MainModelService.GetReinforcementCageByLongitudinaleReinforcementId(longReinforcement.Id);
                BaseWallElement wallElement = ServiceLocator.MainModelService.GetWallElementByReinforcementCage(longReinforcementCage);
                Wall wall = wallElement.Wall;
                ConcreteSectionTypeEnum concreteSectionType = default(ConcreteSectionTypeEnum);
                GeneralSection generalSection = null;
                if (wallElement is WallElement)
                {
                    concreteSectionType = ((WallElement)wallElement).Section.ConcreteSectionType;
                    generalSection = ((WallElement)wallElement).Section;
                }
                else if (wallElement is CombinedWallElement)
                {
                    concreteSectionType = ((CombinedWallElement)wallElement).Section.ConcreteSectionType;
                    generalSection = ((CombinedWallElement)wallElement).Section;
                }
                // crossSize is half the section width across the wall: half the thickness for
                // solid sections, half the diameter for secant and tangent piles, and half the
                // full T depth for T shapes.
                double crossSize = 0;
                string text = ReinfLongitRectPropertyRes.Section + " ";
                switch (concreteSectionType)
                {
                    case ConcreteSectionTypeEnum.Solid:
                        crossSize = generalSection.ConcreteThickness.Value.Value / 2;
                        text += ReinfLongitRectPropertyRes.TabRectSolid;
                        text += "\n" + ReinfLongitRectPropertyRes.LeftLayers; 
                        break;
                    case ConcreteSectionTypeEnum.Secant:
                    case ConcreteSectionTypeEnum.Tangent:
                        if (concreteSectionType == ConcreteSectionTypeEnum.Secant)
                        {
                            text += ReinfLongitRectPropertyRes.TabSecant;
                        }
                        else
                        {
                            text += ReinfLongitRectPropertyRes.TabTangent;
                        }
                        crossSize = generalSection.ConcreteDiameter.Value.Value / 2;
                        text += "\n" + ReinfLongitRectPropertyRes.AnnularRebars;
                        break;
                    case ConcreteSectionTypeEnum.Tshape:
                        crossSize = (generalSection.ConcreteFrontThickness.Value.Value + generalSection.ConcreteWebLength.Value.Value) / 2;
                        text += ReinfLongitRectPropertyRes.TabTShape;
                        text += "\n" + ReinfLongitRectPropertyRes.GroupboxLongitudinalRebar;
                        break;
                    default:
                        break;
                }

                // coverLength is the length of one metre expressed in the project's units, and it
                // sets the horizontal length of the leader tail.
                double UomMultiplier = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;

                double coverLength = (new PhysicalLength(UomMultiplier)).Value.Value;
                l.Text = text;
                l.Text = l.Text + "\n" + "-----------------------------------";
                int count = 0;
                // The deepest bar offset is tracked from -1. If no group has a positive bar count,
                // it stays -1, and the point lands one unit outside the left face.
                double maxDistanceFromBorder = -1;
                foreach (Rebar rebar in longReinforcement.LeftRebars)
                {
                    if (rebar.BarNumber > 0)
                    {
                        count++;
                        l.Text = l.Text + "\n" + rebar.BarNumber + " " + rebar.Diameter.Name + " " + ReinfLongitRectPropertyRes.Cover + " " + NumericUtils.PrintFormat(rebar.DistanceFromBorder) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        maxDistanceFromBorder = Math.Max(maxDistanceFromBorder, rebar.DistanceFromBorder.Value.Value );
                    }
                }
                
                // The left face is wall X minus crossSize, and stepping in by the deepest offset
                // reaches the innermost bar line. Example: X = 0, thickness 0.8, offset 0.07 gives
                // x = -0.33.
                double x = wall.X.Value.Value - crossSize + maxDistanceFromBorder;
                // Mid-height of the reinforcement. Example: StartingQuote 0 and Length 12 gives y
                // = -6.
                double y = longReinforcement.StartingQuote.Value.Value - longReinforcement.Length.Value.Value / 2;
                l.LeadingPoint = new PointXZ(x, y);
                // The tail extends outward, away from the wall to the left, so the label sits
                // outside the section.
                l.TailPoint = new PointXZ(x - coverLength, y);

            }
        }

        /// <summary>
        /// Mirror of ResetLeftReinforcementLeader for the right bar group. It uses the right-layer
        /// heading, anchors on the right face stepped inward, and sends the tail to the right. It
        /// does nothing when there are no right bars.
        /// </summary>
        public void ResetRightReinforcementLeader(LongitudinalReinforcement longReinforcement, Leader l)
        {
            if (longReinforcement.RightRebars.Count > 0)
            {
                ReinforcementCage longReinforcementCage = ServiceLocator.MainModelService.GetReinforcementCageByLongitudinaleReinforcementId(longReinforcement.Id);
                BaseWallElement wallElement = ServiceLocator.MainModelService.GetWallElementByReinforcementCage(longReinforcementCage);
                Wall wall = wallElement.Wall;
                ConcreteSectionTypeEnum concreteSectionType = default(ConcreteSectionTypeEnum);
                GeneralSection generalSection = null;
                if (wallElement is WallElement)
                {
                    concreteSectionType = ((WallElement)wallElement).Section.ConcreteSectionType;
                    generalSection = ((WallElement)wallElement).Section;
                }
                else if (wallElement is CombinedWallElement)
                {
                    concreteSectionType = ((CombinedWallElement)wallElement).Section.ConcreteSectionType;
                    generalSection = ((CombinedWallElement)wallElement).Section;
                }
                double crossSize = 0;
                string text = ReinfLongitRectPropertyRes.Section + " ";
                switch (concreteSectionType)
                {
                    case ConcreteSectionTypeEnum.Solid:
                        crossSize = generalSection.ConcreteThickness.Value.Value / 2;
                        text += ReinfLongitRectPropertyRes.TabRectSolid;
                        text += "\n" + ReinfLongitRectPropertyRes.Rightlayers;
                        break;
                    case ConcreteSectionTypeEnum.Secant:
                    case ConcreteSectionTypeEnum.Tangent:
                        if (concreteSectionType == ConcreteSectionTypeEnum.Secant)
                        {
                            text += ReinfLongitRectPropertyRes.TabSecant;
                        }
                        else
                        {
                            text += ReinfLongitRectPropertyRes.TabTangent;
                        }
                        crossSize = generalSection.ConcreteDiameter.Value.Value / 2;
                        text += "\n" + ReinfLongitRectPropertyRes.AnnularRebars;
                        break;
                    case ConcreteSectionTypeEnum.Tshape:
                        crossSize = (generalSection.ConcreteFrontThickness.Value.Value + generalSection.ConcreteWebLength.Value.Value) / 2;
                        text += ReinfLongitRectPropertyRes.TabTShape;
                        text += "\n" + ReinfLongitRectPropertyRes.GroupboxLongitudinalRebar;
                        break;
                    default:
                        break;
                }

                double UomMultiplier = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;

                double coverLength = (new PhysicalLength(UomMultiplier)).Value.Value;
                l.Text = text;
                l.Text = l.Text + "\n" + "-----------------------------------";
                int count = 0;
                double maxDistanceFromBorder = -1;
                foreach (Rebar rebar in longReinforcement.RightRebars)
                {
                    if (rebar.BarNumber > 0)
                    {
                        count++;
                        l.Text = l.Text + "\n" + rebar.BarNumber + " " + rebar.Diameter.Name + " " + ReinfLongitRectPropertyRes.Cover + " " + NumericUtils.PrintFormat(rebar.DistanceFromBorder) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                        maxDistanceFromBorder = Math.Max(maxDistanceFromBorder, rebar.DistanceFromBorder.Value.Value );
                    }
                }

                // The right face is wall X plus crossSize, minus the deepest offset. Example: X =
                // 0, thickness 0.8, offset 0.07 gives x = 0.33.
                double x = wall.X.Value.Value + crossSize - maxDistanceFromBorder;
                double y = longReinforcement.StartingQuote.Value.Value - longReinforcement.Length.Value.Value / 2;
                l.LeadingPoint = new PointXZ(x, y);
                // The tail goes outward to the right by one metre in project units, mirroring the
                // left leader.
                l.TailPoint = new PointXZ(x + coverLength, y);

            }
        }
        #endregion Public Methods
    }
}
