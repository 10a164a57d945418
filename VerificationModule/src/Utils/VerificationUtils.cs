/*
 * Converts a design section's walls, walers and struts into verification inputs, and supplies the
 * unit, label and equality helpers that go with them. The main path starts in
 * CreatesParatiaListForProblem. For each active ultimate or service assumption, enabled wall,
 * stage and active wall element, it fetches moment, shear and axial results, merges them with
 * CalculateMomentShearList and hands them to CreateElementsFromWallElement. That method cuts the
 * wall into intervals between consecutive result stations and builds the rebar section at each end
 * through BuildHorizontalSection and AddRebar. End sections are deduplicated into a sections list
 * shared by reference across all these calls and named "P" plus their position there, while a
 * counter passed by reference numbers the interval elements. The two stirrup helpers read the
 * global Environment.CurrentUomSystem instead of taking a unit system argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using QuaveVia;
using log4net;
using ParatieAnalysis;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using VerificationModule.Input;
using Environment = ParatiePlusModel.Model.Environment;

namespace VerificationModule.Utils
{
    /// <summary>
    /// The class holds no fields. State shared between calls arrives through ref parameters or is
    /// read from Environment.CurrentUomSystem.
    /// </summary>
    public class VerificationUtils
    {


        /// <summary>
        /// Joins the two numbers as W&lt;first&gt;_S&lt;second&gt;, so 2 and 3 give "W2_S3".
        /// CreatesParatiaListForProblem passes list positions rather than ids and prefixes L or R,
        /// giving names such as "LW0_S2".
        /// </summary>
        public static string CalculateParatiaName(int wallId, int stageId)
        {
            return "W" + wallId.ToString() + "_S" + stageId.ToString();
        }

        /// <summary>
        /// Builds one ZMomentShear per station from separate moment, shear and optional axial
        /// result lists; the axial force is 0 when no axial list is given. When the list counts
        /// match, entries are paired by position; otherwise they are joined on exactly equal Z.
        /// </summary>
        public static List<ZMomentShear> CalculateMomentShearList(List<ZValuePair> momentList, List<ZValuePair> shearList, List<ZValuePair> axialList = null)
        {
            // flag records whether the position-based pairing ran; while it stays false, the
            // slower Z-matching fallback below is used instead.
            bool flag = false;
            List<ZMomentShear> result = new List<ZMomentShear>();

            if (axialList != null)
            {
                // With an axial list, all three counts must agree; a mismatch in any one of them
                // sends every list to the Z-matching fallback.
                if (momentList.Count == shearList.Count && axialList.Count == momentList.Count)
                {
                    for (int i = 0; i < momentList.Count; i++)
                    {
                        // Positional pairing takes Z from the moment list only and never compares
                        // it with the shear or axial Z, so equal counts are taken to mean the same
                        // stations in the same order.
                        ZMomentShear momentShear = new ZMomentShear(momentList[i].Z, momentList[i].Value, shearList[i].Value, axialList[i].Value);
                        result.Add(momentShear);
                    }
                    flag = true;
                }
            }
            else
                if (momentList.Count == shearList.Count)
                {
                    for (int i = 0; i < momentList.Count; i++)
                    {
                        ZMomentShear momentShear = new ZMomentShear(momentList[i].Z, momentList[i].Value, shearList[i].Value, 0);
                        result.Add(momentShear);
                    }
                    flag = true;
                }

            // In the fallback, every moment entry is matched against every shear entry and, when
            // given, every axial entry, so the cost grows with the product of the list sizes.
            // Example: moment Z 0 and -1 with shear Z 0 only gives differing counts, only Z 0
            // matches, and one entry comes out.
            if (!flag)
            {
                foreach (ZValuePair momentItem in momentList)
                {
                    foreach (ZValuePair shearItem in shearList)
                    {
                        // Z values are compared with exact floating-point equality, so stations
                        // that differ by any rounding do not join and are dropped. Repeated Z
                        // values produce one output for each matching combination.
                        if (momentItem.Z == shearItem.Z)
                        {
                            if (axialList == null)
                            {
                                ZMomentShear momentShear = new ZMomentShear(momentItem.Z, momentItem.Value, shearItem.Value, 0);
                                result.Add(momentShear);
                            }
                            else
                            {
                                foreach (ZValuePair axialItem in axialList)
                                {
                                    if (axialItem.Z == momentItem.Z)
                                    {
                                        ZMomentShear momentShear = new ZMomentShear(momentItem.Z, momentItem.Value, shearItem.Value, axialItem.Value);
                                        result.Add(momentShear);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get list of BaseWallElement with wallId and stage != null if BaseWallElement is active in the stage selected
        /// </summary>
        /// <param name="wallId"></param>
        /// <param name="designSection"></param>
        /// <param name="stage"></param>
        /// <returns></returns>
        public static List<BaseWallElement> GetWallElementByWallId(int wallId, DesignSection designSection, Stage stage = null)
        {
            // Returns the plain or combined wall elements of the given wall that are flagged
            // Active for the stage, in StructuralElementList order. With a null stage, isActive
            // stays false and the list comes back empty. An element without an entry in the stage
            // dictionary is also left out. Callers name paratia by their position in this list, so
            // that position can differ between stages for the same element.
            List<BaseWallElement> result = new List<BaseWallElement>();
            bool isActive = false;
            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                // isActive is reset for each element so that one active element's flag cannot
                // carry into the next.
                isActive = false;
                WallElement wallElement = element as WallElement;
                if (wallElement != null && wallElement.Wall.Id == wallId)
                {
                    {
                        if (stage != null)
                        {
                            if (designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement)
                                && designSection.StageWallElementDependentDataDictionary[wallElement].ContainsKey(stage))
                            {
                                if (designSection.StageWallElementDependentDataDictionary[wallElement][stage].Active)
                                {
                                    isActive = true;
                                }
                            }
                        }
                        else
                        {
                            isActive = false;
                        }

                        if (isActive)
                        {
                            result.Add(wallElement);
                        }
                    }
                }
                else
                {
                    // Combined elements are tested only when the element is not a WallElement of
                    // this wall, and their activity comes from a separate dictionary.
                    CombinedWallElement cWallElement = element as CombinedWallElement;
                    if (cWallElement != null && cWallElement.Wall.Id == wallId)
                    {
                        if (stage != null)
                        {
                            if (designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(cWallElement)
                                && designSection.StageCombinedWallElementDependentDataDictionary[cWallElement].ContainsKey(stage))
                            {
                                if (designSection.StageCombinedWallElementDependentDataDictionary[cWallElement][stage].Active)
                                {
                                    isActive = true;
                                }
                            }
                        }
                        else
                        {
                            isActive = false;
                        }

                        if (isActive)
                        {
                            result.Add(cWallElement);
                        }
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Check if the double value is too long and eventually round the double value to fit the required lenght
        /// </summary>
        /// <param name="value"></param>
        /// <param name="stringLengthMax"></param>
        /// <returns></returns>
        public static string FormatDoubleNumber(double value, int stringLengthMax = -1)
        {
            // A negative limit, which is the default, means no limit: the invariant "G" text is
            // returned unchanged.
            if (stringLengthMax < 0)
            {
                return value.ToString("G", CultureInfo.InvariantCulture.NumberFormat);
            }
            // The rounded integer part counts the characters before the decimal point; together
            // with the point, it leaves stringLengthMax minus that length for decimals. Example:
            // 123.456789 with limit 6 renders as "123.456789" (10 chars), the integer part is
            // "123", so 6 - 4 = 2 decimals remain and the result is "123.46".
            string integerPart = Math.Round(value).ToString();
            string result = value.ToString("G", CultureInfo.InvariantCulture.NumberFormat);
            if (stringLengthMax < result.Length)
            {
                int decimalPartLength = stringLengthMax - (integerPart.Length + 1);
                // A value between -1 and 0 gives up one more decimal place, leaving room for its
                // leading minus sign.
                if (value < 0 && value > -1)
                {
                    decimalPartLength--;
                }
                // A negative decimal count, when the integer part alone is too long, is taken as
                // zero.
                result = Math.Round(value, Math.Max(0, decimalPartLength)).ToString("G", CultureInfo.InvariantCulture.NumberFormat);
            }

            return result;
        }

        /// <summary>
        /// Gets the concrete code name for the specific model concrete design dominium
        /// </summary>
        /// <param name="designProperty"></param>
        /// <returns></returns>
        public static string GetCaverConcreteCodeDescriptionByDominium(DesignProperty designProperty)
        {
            // Returns an empty string for a null designProperty, for NONE and for any value not
            // listed. EC2 and NTC each have two fixed identifiers chosen by ShearChecks, while ACI
            // has one identifier whatever ShearChecks says. The literals are returned verbatim, so
            // editing one changes what every caller receives.
            string result = string.Empty;
            if (designProperty != null)
            {
                switch (designProperty.ConcreteDesignDominium)
                {
                    case ConcreteDesignDominium.NONE:
                        result = string.Empty;
                        break;

                    case ConcreteDesignDominium.EC2:

                        if (designProperty.ShearChecks)
                        {
                            result = "EC2 ULTIMO M2 EST RATIO TRAS XML";
                        }
                        else
                        {
                            result = "EC2 ULTIMO M2 EST RATIO NOTR XML";
                        }
                        break;

                    case ConcreteDesignDominium.NTC:
                        if (designProperty.ShearChecks)
                        {
                            result = "NTC ULTIMO M2 EST RATIO TRAS XML";
                        }
                        else
                        {
                            result = "NTC ULTIMO M2 EST RATIO NOTR XML";
                        }
                        break;
                    case ConcreteDesignDominium.ACI:
                        result = "ACI ULTIMO M2 EST RATIO NOTR XML";
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the concrete code domonium name for the specific model concrete design dominium
        /// </summary>
        /// <param name="designProperty"></param>
        /// <returns></returns>
        public static string GetCaverConcreteCodeDominiumDescriptionByDominium(DesignProperty designProperty)
        {
            // Same shape as the lookup above, except that the identifier depends only on the
            // design code and not on ShearChecks; a null designProperty or NONE gives an empty
            // string.
            string result = string.Empty;
            if (designProperty != null)
            {
                switch (designProperty.ConcreteDesignDominium)
                {
                    case ConcreteDesignDominium.NONE:
                        result = string.Empty;
                        break;

                    case ConcreteDesignDominium.EC2:
                        result = "archivio domini EC2";
                        break;

                    case ConcreteDesignDominium.NTC:
                        result = "archivio domini NTC";
                        break;
                    case ConcreteDesignDominium.ACI:
                        result = "archivio domini ACI";
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the caver code from the steel code of the model
        /// </summary>
        /// <param name="designProperty"></param>
        /// <returns></returns>
        public static string GetSteelWorldSteelCodeByDominium(DesignProperty designProperty)
        {
            // Unlike the two concrete lookups, there is no null guard here, so designProperty must
            // not be null or the switch throws NullReferenceException. NTC maps to the same "EC3"
            // code as EC3, and NONE or any unlisted value gives an empty string.
            string result = string.Empty;
            switch (designProperty.SteelDesignDominium)
            {
                case SteelDesignDominium.NONE:
                    result = string.Empty;
                    break;
                case SteelDesignDominium.EC3:
                    result = "EC3";
                    break;
                case SteelDesignDominium.NTC:
                    result = "EC3";
                    break;
                case SteelDesignDominium.AISC_ASD:
                    result = "AISC_ASD";
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the name of the detailed level for Caver from the corresponding Model value
        /// </summary>
        /// <param name="designProperty"></param>
        /// <returns></returns>
        public static string GetSteelWorldDetailedLevel(DesignProperty designProperty)
        {
            // designProperty must not be null. The four listed levels map to their own names; any
            // other value, including one outside the enum, falls through to "MINIMUM".
            string result = string.Empty;

            switch (designProperty.SteelwDetailLevel)
            {
                case SteelwDetailLevel.LEVEL0:
                    result = "LEVEL0";
                    break;
                case SteelwDetailLevel.LEVEL1:
                    result = "LEVEL1";
                    break;
                case SteelwDetailLevel.LEVEL2:
                    result = "LEVEL2";
                    break;
                case SteelwDetailLevel.MAXIMUM:
                    result = "MAXIMUM";
                    break;
                default:
                    result = "MINIMUM";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Splits the paratia's horizontal elements into runs of consecutive elements that share
        /// the same top and bottom section, compared with Equals. Equal pairs that are not adjacent
        /// start separate runs, and elements with both sections null are dropped and break the
        /// current run. Example: A/B, A/B, null/null, A/B gives [[e1, e2], [e4]].
        /// </summary>
        public static List<List<HorizontalElement>> ArrangeHorizontalElementsBySection(Paratia paratia)
        {
            List<List<HorizontalElement>> result = new List<List<HorizontalElement>>();

            // upperSection and lowerSection hold the pair of the current run. Both start as null,
            // so a first element with any section opens a new run, because under the usual Equals
            // contract a non-null section never equals null.
            HorizontalSection upperSection = null;
            HorizontalSection lowerSection = null;
            List<HorizontalElement> elementList = null;
            foreach (HorizontalElement element in paratia.HorizontalElements)
            {
                if (element.TopSection != null && element.BottomSection != null)
                {
                    if (!element.TopSection.Equals(upperSection) ||
                        !element.BottomSection.Equals(lowerSection))
                    {
                        upperSection = element.TopSection;
                        lowerSection = element.BottomSection;
                        elementList = new List<HorizontalElement>();
                        result.Add(elementList);
                    }
                    elementList.Add(element);
                }
                else if (element.TopSection == null && element.BottomSection == null)
                    // New case: both top and bottom sections are null
                {
                    // Clearing the pair makes the next element that has sections open a fresh run,
                    // even when it matches the run before the gap.
                    upperSection = null;
                    lowerSection = null;
                    //// these elements must not be added to elementList
                }
                else if (element.TopSection == null)
                {
                    // When only the top section is missing, a new run starts if the current run
                    // had a top section or a different bottom section. elementList is never null
                    // below this point: after the start or a reset, lowerSection is null and
                    // BottomSection.Equals(null) is false, so a list is always created first.
                    if (upperSection != null || !element.BottomSection.Equals(lowerSection))
                    {
                        upperSection = element.TopSection; //// it should never be non null here
                        lowerSection = element.BottomSection;
                        elementList = new List<HorizontalElement>();
                        result.Add(elementList);
                    }
                    elementList.Add(element);
                }
                else //// element.BottomSection == null
                {
                    // Mirror of the case above, for elements where only the bottom section is
                    // missing.
                    if (lowerSection != null || !element.TopSection.Equals(upperSection))
                    {
                        upperSection = element.TopSection;
                        lowerSection = element.BottomSection; //// it should never be non null here
                        elementList = new List<HorizontalElement>();
                        result.Add(elementList);
                    }
                    elementList.Add(element);
                }
            }

            return result;
        }

        /// <summary>
        /// Creates the paratia list for ultimate problem based on the ultimate design assumptions
        /// </summary>
        /// <param name="project"></param>
        /// <param name="designSection"></param>
        /// <param name="paratieBeamResultService"></param>
        /// <param name="paratieCwallResultService"></param>
        /// <param name="paratiaList"></param>
        /// <param name="sections"></param>
        /// <param name="stepList"></param>
        public static void CreatesParatiaListForProblem(Project project, DesignSection designSection, ParatieBeamResultService paratieBeamResultService, ParatieCwallResultService paratieCwallResultService, ref List<Paratia> paratiaList, ref List<HorizontalSection> sections, ref Dictionary<int, LimitStateEnum> stepList, MaterialType materialType = MaterialType.UNDEFINED, Dictionary<string, List<BaseStructuralElement>> elementsBySection = null, Dictionary<string, string> paratiaSectionMapping = null)
        {
            // paratiaList is replaced with a new list, but sections and stepList are only appended
            // to and must already exist. sections and the two ref dictionaries are shared with
            // every CreateElementsFromWallElement call below.
            paratiaList = new List<Paratia>();
            // caverIndex numbers the horizontal elements. It restarts at 0 for each design
            // assumption and keeps counting across the walls, stages and wall elements of that
            // assumption.
            int caverIndex = 0;
            // The left wall comes first, then the right, each only when present and enabled; this
            // order fixes the element numbering.
            List<Wall> wallList = new List<Wall>();
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                wallList.Add(designSection.WallLeft);
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
                wallList.Add(designSection.WallRight);
            foreach (DesignAssumption assumption in designSection.DesignAssumptionList)
            {
                // Only active assumptions whose limit state is ULTIMATE or one of the three
                // service states take part.
                if (assumption.IsActive && (assumption.LimitState == LimitStateEnum.ULTIMATE
                    || assumption.LimitState == LimitStateEnum.SERVICE || assumption.LimitState == LimitStateEnum.SERVICE_FREQUENT
                    || assumption.LimitState == LimitStateEnum.SERVICE_PERMANENT))
                {
                    // The key is the assumption's position in DesignAssumptionList. Dictionary.Add
                    // throws ArgumentException if stepList already holds that key, for instance
                    // when the same stepList is passed to a second call.
                    stepList.Add(designSection.DesignAssumptionList.IndexOf(assumption), assumption.LimitState);
                    caverIndex = 0;
                    foreach (Wall wall in wallList)
                    {
                        int wallId = wall.Id;
                        int wallIndex = wallList.IndexOf(wall);
                        foreach (Stage stage in designSection.StageList)
                        {
                            int stageIndex = designSection.StageList.IndexOf(stage);
                            // Passing the stage restricts the list to elements flagged active in
                            // this stage.
                            List<BaseWallElement> wallElementList = VerificationUtils.GetWallElementByWallId(wallId, designSection, stage);
                            foreach (BaseWallElement wallElement in wallElementList)
                            {
                                bool flag = false;
                                // UNDEFINED accepts every element. CONCRETE_REINFORCED requires no
                                // steel section, a Tangent, Solid, Secant or Tshape concrete
                                // section, a rebar material and a reinforcement cage. STEEL_BEAM
                                // accepts non-sheet-pile sections that have a steel type, and
                                // sheet piles whose profile shape is "U" or "Z". Any other
                                // material type accepts nothing.
                                if (materialType == MaterialType.UNDEFINED)
                                {
                                    flag = true;
                                }
                                else
                                {
                                    if (materialType == MaterialType.CONCRETE_REINFORCED
                                        && wallElement.GetSection().SteelSectionType == SteelSectionTypeEnum.None)
                                    {
                                        if (wallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Tangent
                                            || wallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Solid
                                            || wallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Secant
                                            || wallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
                                        {
                                            if (wallElement.GetSection().SteelRebarMaterial != null
                                                && wallElement.ReinforcementCage != null)
                                            {
                                                flag = true;
                                            }
                                        }
                                    }
                                    if (materialType == MaterialType.STEEL_BEAM)
                                    {
                                        if (wallElement.GetSection().SectionType != WallSectionTypeEnum.SHEETPILES
                                            && wallElement.GetSection().SteelSectionType != SteelSectionTypeEnum.None)
                                        {
                                            flag = true;
                                        }
                                        if (wallElement.GetSection().SectionType == WallSectionTypeEnum.SHEETPILES)
                                        {
                                            if (wallElement.GetSection().SheetPileProfile.Shape == "U"
                                                || wallElement.GetSection().SheetPileProfile.Shape == "Z")
                                            {
                                                flag = true;
                                            }
                                        }
                                    }
                                }
                                if (flag)
                                {
                                    // The index is the element's position among this stage's
                                    // active elements; IndexOf returns the first equal entry.
                                    int wallElementIndex = wallElementList.IndexOf(wallElement);
                                    Paratia paratia = new Paratia();
                                    // Example: the first active element of the left wall in stage
                                    // index 2 is named "LW0_S2". The name carries no assumption,
                                    // so the same name recurs for each assumption, and
                                    // DesignAssumptionIndex tells those entries apart.
                                    paratia.Name = (wall.WallPlacement == WallPlacementEnum.LEFT ? "L" : "R")
                                        + CalculateParatiaName(wallElementIndex, stageIndex);
                                    paratia.WallElement = wallElement;
                                    paratia.WallElementIndex = wallElementIndex;
                                    paratia.Wall = wall;
                                    paratia.Stage = stage;
                                    paratia.StageIndex = stageIndex;
                                    paratia.DesignAssumptionId = assumption.Id;
                                    paratia.DesignAssumptionIndex = designSection.DesignAssumptionList.IndexOf(assumption);

                                    List<ZMomentShear> stepZMomentShearList = null;
                                    List<HorizontalElement> elements = new List<HorizontalElement>();

                                    // A plain wall needs all three result lists. If any is
                                    // missing, the paratia is still added, but with an empty list
                                    // of horizontal elements.
                                    if (wallElement is WallElement)
                                    {
                                        _ = (WallElement)wallElement;
                                        List<ZValuePair> momentList = paratieBeamResultService.GetMomentResult(wallElement.Id, stage.Id, assumption.Id);
                                        List<ZValuePair> shearList = paratieBeamResultService.GetShearResult(wallElement.Id, stage.Id, assumption.Id);
                                        List<ZValuePair> axialList = paratieBeamResultService.GetAxialResult(wallElement.Id, stage.Id, assumption.Id);

                                        if (momentList != null && shearList != null && axialList != null)
                                        {
                                            // caverIndex goes in by ref, so on return it has moved
                                            // on by the number of horizontal elements just
                                            // created.
                                            stepZMomentShearList = VerificationUtils.CalculateMomentShearList(momentList, shearList, axialList);
                                            CreateElementsFromWallElement(wallElement, stepZMomentShearList, designSection, ref elements, ref sections, ref caverIndex, ref elementsBySection, ref paratiaSectionMapping);
                                        }
                                    }
                                    else
                                        if (wallElement is CombinedWallElement)
                                        {
                                            _ = (CombinedWallElement)wallElement;
                                            // A combined wall has a single moment and shear
                                            // series, reused for both legs, and a separate axial
                                            // series for each leg. Each leg adds its own
                                            // horizontal elements to the same list.
                                            List<ZValuePair> leftLegMomentList = paratieCwallResultService.GetOneLegMomentResult(wallElement.Id, stage.Id, assumption.Id);
                                            List<ZValuePair> leftLegShearList = paratieCwallResultService.GetOneLegShearResult(wallElement.Id, stage.Id, assumption.Id);
                                            List<ZValuePair> leftLegAxialList = paratieCwallResultService.GetAxialLeftLegResult(wallElement.Id, stage.Id, assumption.Id);
                                            List<ZValuePair> rightLegAxialList = paratieCwallResultService.GetAxialRightLegResult(wallElement.Id, stage.Id, assumption.Id);

                                            if (leftLegMomentList != null && leftLegShearList != null)
                                            {
                                                // The second leg numbers its elements from
                                                // caverIndex plus the offset. Example: with
                                                // caverIndex 4, the first leg's elements get Ids 5,
                                                // 6 and so on, while the second leg's Ids start one
                                                // above 4 plus the offset. caverIdLeg2 is local, so
                                                // its increments are not carried over to the next
                                                // element.
                                                int caverIdLeg2 = caverIndex + HorizontalElement.CombinedWallOffset;
                                                if (leftLegAxialList != null)
                                                {
                                                    stepZMomentShearList = VerificationUtils.CalculateMomentShearList(leftLegMomentList, leftLegShearList, leftLegAxialList);
                                                    CreateElementsFromWallElement(wallElement, stepZMomentShearList, designSection, ref elements, ref sections, ref caverIndex, ref elementsBySection, ref paratiaSectionMapping);
                                                }
                                                if (rightLegAxialList != null)
                                                {
                                                    stepZMomentShearList = VerificationUtils.CalculateMomentShearList(leftLegMomentList, leftLegShearList, rightLegAxialList);
                                                    CreateElementsFromWallElement(wallElement, stepZMomentShearList, designSection, ref elements, ref sections, ref caverIdLeg2, ref elementsBySection, ref paratiaSectionMapping);
                                                }
                                            }
                                        }
                                    paratia.HorizontalElements = elements;

                                    paratiaList.Add(paratia);

                                    // Once the first-leg counter passes the offset, its Ids would
                                    // run into the range used by second legs, so the method stops
                                    // with an exception. The check runs after every paratia, plain
                                    // walls included, and paratiaList keeps everything added
                                    // before the throw.
                                    if (caverIndex > HorizontalElement.CombinedWallOffset)
                                    {
                                        throw new System.Exception("Too many Caver element for CombinedWall");
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the list of walers for the mrkv verification problem, based on the design property set and the model
        /// </summary>
        /// <param name="project"></param>
        /// <param name="designSection"></param>
        /// <param name="designAssumption"></param>
        /// <param name="walerList"></param>
        public static void CreatesWalerListForProblem(Project project, DesignSection designSection, DesignAssumption designAssumption, ref List<WalerForVerification> walerList, MaterialType materialType = MaterialType.STEEL_BEAM)
        {
            // i numbers the walers added by this call starting from 1, whatever walerList already
            // holds.
            int i = 0;
            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                Waler waler = element as Waler;
                // A waler is considered only when its Verification flag is set and
                // checkWalerDataForVerification finds the data it needs.
                if (waler != null && waler.Verification && VerificationUtils.checkWalerDataForVerification(waler))
                {
                    WalerSection internalSection = waler.Section;
                    // STEEL_BEAM keeps only non-rectangular walers; every other material type
                    // keeps only rectangular ones.
                    if (materialType == MaterialType.STEEL_BEAM)
                    {
                        if (internalSection.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
                        {
                            continue;
                        }
                    }
                    else
                        if (internalSection.WalerSectionType != WalerSectionTypeEnum.RECTANGULAR)
                        {
                            continue;
                        }

                    foreach (Stage stage in designSection.StageList)
                    {
                        // Activity is read from the stage's Parent dictionary. A waler missing
                        // from it, or not active there, is skipped for that stage, so one entry is
                        // built for each stage where the waler is active.
                        if (stage.Parent.StageWalerDependentDataDictionary.ContainsKey(waler)
                            && stage.Parent.StageWalerDependentDataDictionary[waler].ContainsKey(stage)
                            && stage.Parent.StageWalerDependentDataDictionary[waler][stage].Active)
                        {
                            WalerForVerification walerForVer = new WalerForVerification();
                            walerForVer.Name = waler.Name;
                            walerForVer.Wall = waler.Wall;
                            walerForVer.Section = waler.Section;
                            walerForVer.Axial = waler.AxialForce;
                            walerForVer.Id = waler.Id;
                            walerForVer.Waler = waler;
                            walerForVer.Spacing = waler.HorizontalSpacing;

                            // The stage index is the stage's position in StageList, the same
                            // convention the paratia list uses.
                            int stageIndex = designSection.StageList.IndexOf(stage);
                            walerForVer.Stage = stage;
                            walerForVer.StageIndex = stageIndex;

                            walerForVer.DesignAssumptionId = designAssumption.Id;
                            walerForVer.DesignAssumptionIndex = designSection.DesignAssumptionList.IndexOf(designAssumption);

                            // Duplicates are detected with WalerForVerification's own Equals.
                            // CaverId is set only on entries that are actually added, so the first
                            // one added gets 1.
                            if (!walerList.Contains(walerForVer))
                            {
                                walerList.Add(walerForVer);
                                walerForVer.CaverId = ++i;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Checks if waler contains all the data for the mrkv verification
        /// </summary>
        /// <param name="waler"></param>
        /// <returns></returns>
        public static bool checkWalerDataForVerification(Waler waler)
        {
            // waler.Section must not be null. Non-rectangular sections need only a steel material
            // and a profile. Rectangular sections need concrete material plus rebar and stirrup
            // data, with diameters, counts and the stirrup step non-null and non-zero. The rebar
            // cover is only checked for null and the stirrup cover only for a missing value, so a
            // zero cover passes.
            WalerSection section = waler.Section;
            bool flag = true;
            if (section.WalerSectionType != WalerSectionTypeEnum.RECTANGULAR)
            {
                if (section.SteelMaterial == null || section.SteelProfile == null)
                {
                    flag = false;
                }
            }
            else if (section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
            {
                if (section.ConcreteMaterial == null || section.RebarCover == null || section.RebarDiameter == null ||
                    section.RebarDiameter.Diameter == null || section.RebarDiameter.Diameter.Value == null || section.RebarDiameter.Diameter.Value == 0 ||
                    section.RebarNumber == null || section.RebarNumber.Value == null || section.RebarNumber.Value == 0 ||
                    section.SteelRebarMaterial == null || section.StirrupsCover == null || section.StirrupsCover.Value == null ||
                    section.StirrupsDiameter == null || section.StirrupsDiameter.Diameter == null || section.StirrupsDiameter.Diameter.Value == null ||
                    section.StirrupsDiameter.Diameter.Value == null || section.StirrupsDiameter.Diameter.Value == 0 ||
                    section.StirrupsNumber == null || section.StirrupsNumber.Value == null || section.StirrupsNumber.Value == 0 ||
                    section.StirrupsStep == null || section.StirrupsStep.Value == null || section.StirrupsStep.Value == 0)
                {
                    flag = false;
                }
            }

            return flag;
        }

        /// <summary>
        /// Creates the struts list for the mrk verification problem, based on the design property set and the model check of the data
        /// </summary>
        /// <param name="project"></param>
        /// <param name="designSection"></param>
        /// <param name="designAssumption"></param>
        /// <param name="trussList"></param>
        public static void CreatesTrussListForProblem(Project project, DesignSection designSection, DesignAssumption designAssumption, ref List<TrussForVerification> trussList, MaterialType materialType = MaterialType.STEEL_BEAM)
        {
            // Only struts with a steel section type are taken, and one entry is built per stage
            // without any stage-activity check, unlike walers.
            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                Strut strut = element as Strut;
                if (strut != null && (strut.Section.SteelSectionType != SteelSectionTypeEnum.None))
                {
                    foreach (Stage stage in designSection.StageList)
                    {
                        TrussForVerification strutForVer = new TrussForVerification();
                        strutForVer.Name = strut.Name;
                        strutForVer.Wall = strut.Wall;
                        strutForVer.Section = strut.Section;
                        strutForVer.Axial = strut.PreStress;
                        strutForVer.Id = strut.Id;
                        strutForVer.Strut = strut;
                        strutForVer.Spacing = strut.HorizontalSpacing;

                        int stageIndex = designSection.StageList.IndexOf(stage);
                        strutForVer.Stage = stage;
                        strutForVer.StageIndex = stageIndex;

                        strutForVer.DesignAssumptionId = designAssumption.Id;
                        strutForVer.DesignAssumptionIndex = designSection.DesignAssumptionList.IndexOf(designAssumption);
                        // GammaG1 is the first value of the assumption's PropertyList, so that
                        // list must have at least one entry or the indexer throws
                        // ArgumentOutOfRangeException.
                        strutForVer.GammaG1 = designAssumption.PropertyList[0].Value;

                        // Duplicates are filtered with TrussForVerification's own Equals.
                        if (!trussList.Contains(strutForVer))
                        {
                            trussList.Add(strutForVer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the stage record from the stage id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="designSection"></param>
        /// <returns></returns>
        public static Stage GetStageById(int id, DesignSection designSection)
        {
            // A linear search that returns the first stage with the given Id, or null when none
            // matches.
            Stage result = null;

            foreach (Stage stage in designSection.StageList)
            {
                if (stage.Id == id)
                {
                    result = stage;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the quota value in steelworld qouta from the model quota
        /// </summary>
        /// <param name="wallElement"></param>
        /// <param name="modelQuota"></param>
        /// <returns></returns>
        public static double GetSteelworldQuotaFromModelQuota(BaseWallElement wallElement, double modelQuota)
        {
            // Returns the depth below the element's top quota, positive downwards, in the same
            // unit as the inputs: with Z 0 and modelQuota -3.5 the result is 3.5.
            // wallElement.Z.Value must not be null, or the nullable cast throws
            // InvalidOperationException.
            double steelWorldQuota = (double)wallElement.Z.Value;
            return (modelQuota - steelWorldQuota) * -1;
        }

        /// <summary>
        /// Gets the quota value in model qouta from the SteelWorld quota
        /// </summary>
        /// <param name="wallElement"></param>
        /// <param name="steelworldQuota"></param>
        /// <returns></returns>
        public static double GetModelQuotaFromSteelworldQuota(BaseWallElement wallElement, double steelworldQuota)
        {
            // Takes the depth in thousandths of the model unit: with Z 0 and steelworldQuota 3500
            // the result is -3.5. The scale differs from GetSteelworldQuotaFromModelQuota, whose
            // result stays in model units, so passing its 3.5 back here gives -0.0035.
            double modelQuota = ((double)wallElement.Z.Value * 1000 - steelworldQuota) / 1000;
            return modelQuota;
        }

        public static bool AreEqualsByContents(List<Rebar> firstList, List<Rebar> secondList)
        {

            // The lists count as equal when their counts match and every rebar of the first finds
            // some rebar of the second under RebarEqualsByContent. Order is ignored, and matching
            // is not one-to-one: each rebar only needs some match in the other list.
            bool flag = false;
            // If one list is null and the other is not, the result is false.
            if (firstList != null && secondList == null) return false;
            if (firstList == null && secondList != null) return false;

            if (firstList.Count != secondList.Count) return false;
            foreach (Rebar firstRebar in firstList)
            {
                flag = false;

                foreach (Rebar secondRebar in secondList)
                {
                    if (RebarEqualsByContent(firstRebar, secondRebar))
                    {
                        flag = true;
                        break;
                    }
                }


                if (!flag)
                {
                    return false;
                }
            }


            return true;
        }

        public static bool AreEqualsByContents(StirrupsInformation first, StirrupsInformation second)
        {

            bool flag = false;
            if (first == null)
            {
                //The second one must be null to be equal
                if (second != null)
                {
                    return false;
                }
                else
                {
                    //Both null -> they are equal
                    return true;
                }
            }
            //Since we reached this point first is not null
            //The second one must be NOT null to be equal
            if (second == null) return false;

            //First contains stirrups infromation -> second must contains stirrups information too
            if (first.Stirrups == null)
            {
                //The second one must be null to be equal
                if (second.Stirrups != null)
                {
                    return false;
                }
                else
                {
                    //Both null -> they are equal
                    return true;
                }
            }
            //Since we reached this point first.Stirrups is not null
            //The second one must be NOT null to be equal
            if (second.Stirrups == null) return false;

            // The stirrups use the same order-free, one-way matching as the rebar overload: equal
            // counts, and each stirrup of the first matched somewhere in the second by
            // EqualsByContent.
            if (first.Stirrups.Count != second.Stirrups.Count) return false;
            foreach (ShearReinforcement firstStirrup in first.Stirrups)
            {
                flag = false;

                foreach (ShearReinforcement secondStirrup in second.Stirrups)
                {
                    if (firstStirrup.EqualsByContent(secondStirrup))
                    {
                        flag = true;
                        break;
                    }
                }


                if (!flag)
                {
                    return false;
                }
            }


            return true;
        }


        public static double ConvertToCaverUomForce(PhysicalBase measure, UomSystemEnum projectUomSystem)
        {
            // Converts to the M_KN_S_K system and divides by 1000, so 2500 in that system becomes
            // 2.5. A failed conversion, signalled by null, returns 0, which callers cannot tell
            // apart from a real zero.
            double? caverKiloNewton = UomSystem.Convert(measure, projectUomSystem, UomSystemEnum.M_KN_S_K);
            if (caverKiloNewton == null)
                return 0;
            return (double)(caverKiloNewton / 1000);
        }

        public static double ConvertToCaverStep(PhysicalLength measure, UomSystemEnum projectUomSystem)
        {
            // Same conversion to M_KN_S_K, returned unscaled; a null conversion gives 0.
            double? caverStep = UomSystem.Convert(measure, projectUomSystem, UomSystemEnum.M_KN_S_K);
            if (caverStep == null)
                return 0;
            return (double)caverStep;
        }

        public static double ConvertToCaverDimension(PhysicalLength measure, UomSystemEnum projectUomSystem)
        {
            // The converted value times 100, so 0.3 becomes 30; a null conversion gives 0.
            double? caverDimension = UomSystem.Convert(measure, projectUomSystem, UomSystemEnum.M_KN_S_K);
            if (caverDimension == null)
                return 0;
            return (double)caverDimension * 100;
        }

        public static double ConvertToCaverBars(PhysicalLength measure, UomSystemEnum projectUomSystem)
        {
            // The converted value times 1000, so 0.016 becomes 16; a null conversion gives 0.
            double? caverBars = UomSystem.Convert(measure, projectUomSystem, UomSystemEnum.M_KN_S_K);
            if (caverBars == null)
                return 0;
            return (double)caverBars * 1000;
        }

        public static void getStirrupsAreaCrackWidthCoefficient(float factorLength, ref float area, ref float width)
        {
            // Squares the factor for area and keeps it as is for width, then scales both according
            // to the global Environment.CurrentUomSystem. FT_KIPS_S_F multiplies area by 144 and
            // width by 12, M_KN_S_K multiplies area by 10000 and width by 1000, and CM_KN_S_K
            // scales only width, by 10. Any other system leaves both unchanged. Example: factor
            // 0.5 under M_KN_S_K gives area 2500 and width 500.
            area = factorLength * factorLength;
            width = factorLength;
            if (Environment.CurrentUomSystem == UomSystemEnum.FT_KIPS_S_F || Environment.CurrentUomSystem == UomSystemEnum.M_KN_S_K)
            {

                if (Environment.CurrentUomSystem == UomSystemEnum.FT_KIPS_S_F)
                    area *= (float)Math.Pow(12, 2);
                else
                    area *= (float)Math.Pow(100, 2);
            }
            if (Environment.CurrentUomSystem == UomSystemEnum.FT_KIPS_S_F)
            {
                width *= 12;
            }
            else if (Environment.CurrentUomSystem == UomSystemEnum.M_KN_S_K)
            {
                width *= 1000;
            }
            else if (Environment.CurrentUomSystem == UomSystemEnum.CM_KN_S_K)
            {
                width *= 10;
            }
        }

        public static void getStirrupsAreaCrackWidthLabel(ref string uomAreaPerUnitValues, ref string uomLengthMM)
        {
            // Builds the labels that go with the coefficients from
            // getStirrupsAreaCrackWidthCoefficient, switching on the same
            // Environment.CurrentUomSystem cases.
            uomAreaPerUnitValues = UomSystem.GetUomLabel(PhysicalTypeEnum.AREA_PER_UNIT, Environment.CurrentUomSystem);
            if (Environment.CurrentUomSystem == UomSystemEnum.FT_KIPS_S_F || Environment.CurrentUomSystem == UomSystemEnum.M_KN_S_K)
            {
                UomSystemEnum metricOrInternational = UomSystemEnum.CM_KN_S_K;
                if (Environment.CurrentUomSystem == UomSystemEnum.FT_KIPS_S_F)
                    metricOrInternational = UomSystemEnum.IN_LB_S_K;
                string squared = UomSystem.GetUomLabel(PhysicalTypeEnum.AREA_PER_UNIT, metricOrInternational);

                // For FT_KIPS_S_F and M_KN_S_K, the part before '/' comes from the IN_LB_S_K or
                // CM_KN_S_K area-per-unit label, and the part from '/' onwards comes from the
                // current one. Both labels must contain '/', since IndexOf otherwise returns -1
                // and Substring then throws ArgumentOutOfRangeException.
                int position1 = squared.IndexOf('/');
                int position2 = uomAreaPerUnitValues.IndexOf('/');

                uomAreaPerUnitValues = squared.Substring(0, position1) + uomAreaPerUnitValues.Substring(position2);
            }
            uomLengthMM = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
            // The length label is forced to "mm" for M_KN_S_K and CM_KN_S_K, taken from IN_LB_S_K
            // for FT_KIPS_S_F, and otherwise left as the current system's label.
            if (Environment.CurrentUomSystem == UomSystemEnum.M_KN_S_K || Environment.CurrentUomSystem == UomSystemEnum.CM_KN_S_K)
            {
                uomLengthMM = "mm";
            }
            else if (Environment.CurrentUomSystem == UomSystemEnum.FT_KIPS_S_F)
            {
                uomLengthMM = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, UomSystemEnum.IN_LB_S_K);
            }
        }

        /// <summary>
        /// Turns one wall element's result stations into HorizontalElements, one per pair of
        /// consecutive kept stations with different Z. Each end section is added to the shared
        /// sections list unless an equal section is already there. elementIndex, sections,
        /// elementsBySection and paratiaSectionMapping are all shared with the caller and carry
        /// over between calls.
        /// </summary>
        private static void CreateElementsFromWallElement(BaseWallElement wallElement, List<ZMomentShear> momentShearList, DesignSection designSection, ref List<HorizontalElement> elements, ref List<HorizontalSection> sections,
            ref int elementIndex, ref Dictionary<string, List<BaseStructuralElement>> elementsBySection, ref Dictionary<string, string> paratiaSectionMapping)
        {
            int sectionIndex;
            List<int> indexList = new List<int>();
            for (int i = 0; i < momentShearList.Count; i++)
            {
                ZMomentShear momentShear = momentShearList[i];

                //left and right borders shpuld be collect
                if (!(momentShear.Z <= wallElement.Z.Value.Value && momentShear.Z >= wallElement.ZMin.Value.Value))
                {
                    if (!(momentShear.Z - wallElement.Z.Value.Value < PelderoConstants.Vertical_Tolerance))
                    {
                        if (!(wallElement.ZMin.Value.Value - momentShear.Z < PelderoConstants.Vertical_Tolerance))
                        {
                            continue;
                        }
                    }

                }
                // indexList keeps the positions of the stations that pass the check above, in
                // input order.
                indexList.Add(i);
            }

            // Example: kept Z values 0, -1, -1 and -2 make the pairs (0, -1), (-1, -1) and (-1,
            // -2). The middle pair has equal Z and is skipped, so two elements result.
            for (int i = 0; i < indexList.Count - 1; i++)
            {
                ZMomentShear momentShearFirstInterface = momentShearList[indexList[i]];
                ZMomentShear momentShearSecondInterface = momentShearList[indexList[i + 1]];

                double z1 = momentShearFirstInterface.Z;
                double z2 = momentShearSecondInterface.Z;
                if (z1 != z2)
                {
                    bool newSection = false;
                    // BuildHorizontalSection sets this to the 1-based position of the last
                    // longitudinal reinforcement that contributed a rebar. The bottom build below
                    // starts from whatever value the top build left.
                    int longitudinalReinforcementIndex = 0;
                    // A null section means the element has no reinforcement cage or no bar reaches
                    // this Z; the horizontal element is still created, with that end null.
                    HorizontalSection topSection = BuildHorizontalSection(wallElement, z1, designSection, ref longitudinalReinforcementIndex);
                    if (topSection != null)
                    {
                        // Sections are deduplicated with Equals against the shared list. A new
                        // section is appended and named "P" plus its position, so the third
                        // distinct section is "P2", and an equal section met later takes the same
                        // name.
                        sectionIndex = VerificationUtils.getSectionIndex(topSection, sections);
                        if (sectionIndex < 0)
                        {
                            sections.Add(topSection);
                            sectionIndex = sections.Count - 1;
                            newSection = true;
                            // A mapping entry is written only for a newly added section supplied
                            // by some numbered reinforcement. Dictionary.Add throws if the key is
                            // already present, so the mapping must not already hold keys for
                            // positions not yet in sections.
                            if (paratiaSectionMapping != null && longitudinalReinforcementIndex > 0)
                            {
                                paratiaSectionMapping.Add("P" + sectionIndex.ToString(), wallElement.Name + " " + ParatiePlusLocalization.ModelExplorerRes.TreeItem_LongitudinalReinforcementRoot + longitudinalReinforcementIndex.ToString());
                            }
                        }
                        topSection.Name = "P" + sectionIndex.ToString();

                        // Only the wall element that first produced a section is recorded under
                        // its name; later elements that reuse an equal section are not added.
                        if (newSection && elementsBySection != null)
                            checkElementBySection(ref elementsBySection, topSection.Name, wallElement);
                    }
                    // The reinforcement index variable is reused. A non-null section needs at
                    // least one rebar, which updates the index, so a non-null bottom section
                    // always carries the index from its own build.
                    HorizontalSection bottomSection = VerificationUtils.BuildHorizontalSection(wallElement, z2, designSection, ref longitudinalReinforcementIndex);
                    if (bottomSection != null)
                    {
                        newSection = false;
                        sectionIndex = VerificationUtils.getSectionIndex(bottomSection, sections);
                        if (sectionIndex < 0)
                        {
                            sections.Add(bottomSection);
                            sectionIndex = sections.Count - 1;
                            newSection = true;
                            if (paratiaSectionMapping != null && longitudinalReinforcementIndex > 0)
                            {
                                paratiaSectionMapping.Add("P" + sectionIndex.ToString(), wallElement.Name + " " + ParatiePlusLocalization.ModelExplorerRes.TreeItem_LongitudinalReinforcementRoot + longitudinalReinforcementIndex.ToString());
                            }
                        }
                        bottomSection.Name = "P" + sectionIndex.ToString();

                        if (newSection && elementsBySection != null)
                            checkElementBySection(ref elementsBySection, bottomSection.Name, wallElement);
                    }
                    double s1 = momentShearFirstInterface.Shear;
                    double s2 = momentShearSecondInterface.Shear;
                    double m1 = momentShearFirstInterface.Moment;
                    double m2 = momentShearSecondInterface.Moment;
                    double a1 = momentShearFirstInterface.Axial;
                    double a2 = momentShearSecondInterface.Axial;



                    // The top fields come from the first station of the pair and the bottom fields
                    // from the second; either section may be null.
                    HorizontalElement horizontalElement = new HorizontalElement
                    {
                        TopQuota = z1,
                        TopMoment = m1,
                        TopShear = s1,
                        TopSection = topSection,
                        BottomQuota = z2,
                        BottomMoment = m2,
                        BottomShear = s2,
                        BottomSection = bottomSection,
                        BottomAxial = a2,
                        TopAxial = a1
                    };
                    // Pre-increment, so with elementIndex 0 the first element gets Id 1; the ref
                    // counter then tells the caller how many Ids were used.
                    horizontalElement.Id = ++elementIndex;
                    elements.Add(horizontalElement);
                }
            }
        }



        private static void checkElementBySection(ref Dictionary<string, List<BaseStructuralElement>> elements, string section, BaseStructuralElement element)
        {
            // Creates the list for a section name on first use, then appends the element to it.
            if (!elements.ContainsKey(section))
            {
                elements.Add(section, new List<BaseStructuralElement>());
            }
            elements[section].Add(element);
        }

        public static HorizontalSection BuildHorizontalSection(BaseWallElement wallElement, double z, DesignSection designSection, ref int longitudinalReinforcementIndex)
        {
            // z goes through DoubleNumberRenderer and back, as do all reinforcement quotes and
            // lengths below, so AddRebar compares values that have passed through the same
            // render-and-parse step. Double.Parse with the invariant culture throws
            // FormatException if the rendered text is not in that format.
            double zz = Double.Parse(DoubleNumberRenderer.RenderDoubleNumber(z), CultureInfo.InvariantCulture);
            double zTop, zBottom;

            HorizontalSection result = null;
            ConcreteSectionTypeEnum sectionType = ConcreteSectionTypeEnum.None;
            GeneralSection section = null;
            // Only WallElement and CombinedWallElement supply a section; any other BaseWallElement
            // leaves the section null and the type None.
            if (wallElement is WallElement)
            {
                sectionType = ((WallElement)wallElement).Section.ConcreteSectionType;
                section = ((WallElement)wallElement).Section;
            }
            else if (wallElement is CombinedWallElement)
            {
                sectionType = ((CombinedWallElement)wallElement).Section.ConcreteSectionType;
                section = ((CombinedWallElement)wallElement).Section;
            }
            // Without a reinforcement cage, the result is null.
            if (wallElement.ReinforcementCage != null)
            {
                result = new HorizontalSection();

                result.Section = section;

                // j is the 1-based position of the reinforcement in the cage, reported back
                // through longitudinalReinforcementIndex.
                int j = 0;
                foreach (LongitudinalReinforcement l in wallElement.ReinforcementCage.LongitudinalReinforcements)
                {
                    j++;
                    // A reinforcement spans downwards from its starting quote by its length, so
                    // start 0 and length 6 give zTop 0 and zBottom -6.
                    zTop = Double.Parse(DoubleNumberRenderer.RenderDoubleNumber((double)l.StartingQuote.Value), CultureInfo.InvariantCulture);
                    zBottom = zTop - Double.Parse(DoubleNumberRenderer.RenderDoubleNumber((double)l.Length.Value), CultureInfo.InvariantCulture);

                    // Left rebars are stored as BottomRebars and, further below, right rebars as
                    // TopRebars; bars with a zero count are ignored.
                    foreach (Rebar rebar in l.LeftRebars)
                    {
                        if (rebar.BarNumber > 0 && AddRebar(zTop, zBottom, zz, designSection.DesignProperty.BondLengthRatio, rebar.Diameter.Diameter))
                        {
                            result.BottomRebars.Add(rebar);
                            longitudinalReinforcementIndex = j;
                        }
                    }
                    // For Tangent and Secant sections, only the left rebars are used and the right
                    // and generic rebars are skipped.
                    if (sectionType != ConcreteSectionTypeEnum.Tangent && sectionType != ConcreteSectionTypeEnum.Secant)
                    {
                        foreach (Rebar rebar in l.RightRebars)
                        {
                            if (rebar.BarNumber > 0 && AddRebar(zTop, zBottom, zz, designSection.DesignProperty.BondLengthRatio, rebar.Diameter.Diameter))
                            {
                                result.TopRebars.Add(rebar);
                                longitudinalReinforcementIndex = j;
                            }
                        }
                        foreach (Rebar rebar in l.GenericRebars)
                        {
                            if (rebar.BarNumber > 0 && AddRebar(zTop, zBottom, zz, designSection.DesignProperty.BondLengthRatio, rebar.Diameter.Diameter))
                            {
                                result.GenericRebars.Add(rebar);
                                longitudinalReinforcementIndex = j;
                            }
                        }
                    }
                    // Stirrups use their own span with a bond ratio of 0, so they count over their
                    // full length. zTop and zBottom are overwritten here only after this
                    // reinforcement's rebars are done with them.
                    foreach (ShearReinforcement stirrup in l.ShearReinforcementsList)
                    {

                        if (stirrup.StirrupsNumber > 0)
                        {
                            zTop = Double.Parse(DoubleNumberRenderer.RenderDoubleNumber((double)stirrup.StartingQuote.Value), CultureInfo.InvariantCulture);
                            zBottom = zTop - Double.Parse(DoubleNumberRenderer.RenderDoubleNumber((double)stirrup.Length.Value), CultureInfo.InvariantCulture);
                            if (AddRebar(zTop, zBottom, zz, 0, stirrup.Diameter.Diameter))
                            {
                                // The Stirrups list is created when the first stirrup reaches z.
                                if (result.ShearReinforcement.Stirrups == null)
                                    result.ShearReinforcement.Stirrups = new List<ShearReinforcement>();
                                result.ShearReinforcement.Stirrups.Add(stirrup);
                            }
                        }
                    }
                }
                // A section with stirrups but no longitudinal bar at z counts as no section and
                // returns null.
                if (result.TopRebars.Count + result.BottomRebars.Count + result.GenericRebars.Count == 0)
                {
                    return null;
                }
            }
            return result;
        }

        private static bool AddRebar(double zTop, double zBottom, double zz, int bondLengthRatio, PhysicalLength diameter)
        {
            // Each end of the span is pulled inwards by bondLengthRatio bar diameters, and z is
            // accepted when it lies in the shortened span or within Vertical_Tolerance of either
            // shortened end. Example: span 0 to -6, ratio 40 and diameter 0.02 give an extra 0.8,
            // so the effective span is -0.8 to -5.2; z -3 is accepted, and z -0.5 is not unless
            // the tolerance exceeds 0.3. The diameter must be in the same length unit as the
            // quotes and must not be null.
            double extraLength = bondLengthRatio * diameter.Value.Value;


            // If the shortening exceeds half the span, zTop falls below zBottom, and only the
            // tolerance tests can then accept z.
            zTop -= extraLength;
            zBottom += extraLength;

            if ((zTop >= zz && zBottom <= zz) || (Math.Abs(zTop - zz) < PelderoConstants.Vertical_Tolerance) || Math.Abs(zz - zBottom) < PelderoConstants.Vertical_Tolerance)
            {
                return true;
            }

            return false;
        }

        private static bool RebarEqualsByContent(Rebar firstRebar, Rebar secondRebar)
        {

            // Two rebars match only when they share the same Id, bar count, diameter Id, diameter
            // length by content and distance from border, so equal geometry under different Ids
            // counts as different.
            if (firstRebar == null && secondRebar != null)
            {
                return false;
            }
            if (firstRebar != null && secondRebar == null)
            {
                return false;
            }
            if (firstRebar.Id != secondRebar.Id)
            {
                return false;
            }
            if (firstRebar.BarNumber != secondRebar.BarNumber)
            {
                return false;
            }
            if (firstRebar.Diameter == null && secondRebar.Diameter != null)
            {
                return false;
            }
            if (firstRebar.Diameter != null && secondRebar.Diameter == null)
            {
                return false;
            }
            if (firstRebar.Diameter.Id != secondRebar.Diameter.Id)
            {
                return false;
            }
            if (firstRebar.Diameter.Diameter == null && secondRebar.Diameter.Diameter != null)
            {
                return false;
            }
            if (firstRebar.Diameter.Diameter != null && secondRebar.Diameter.Diameter == null)
            {
                return false;
            }
            if (!firstRebar.Diameter.Diameter.EqualsByContent(secondRebar.Diameter.Diameter))
            {
                return false;
            }
            if (firstRebar.DistanceFromBorder == null && secondRebar.DistanceFromBorder != null)
            {
                return false;
            }
            if (firstRebar.DistanceFromBorder != null && secondRebar.DistanceFromBorder == null)
            {
                return false;
            }
            if (firstRebar.DistanceFromBorder != null && secondRebar.DistanceFromBorder != null && !firstRebar.DistanceFromBorder.EqualsByContent(secondRebar.DistanceFromBorder))
            {
                return false;
            }

            return true;
        }

        private static bool StirrupsInformationEqualsByContent(StirrupsInformation first, StirrupsInformation second)
        {

            // Unlike the public stirrup overload, this compares the stirrups position by position,
            // so the same stirrups in a different order are not equal.
            if (first == null && second != null) return false;
            if (first != null && second == null) return false;
            if (first.Stirrups != null && second.Stirrups == null) return false;
            if (first.Stirrups == null && second.Stirrups != null) return false;
            if (first.Stirrups.Count != second.Stirrups.Count) return false;
            for (int i = 0; i < first.Stirrups.Count; i++)
            {

                if (!first.Stirrups[i].EqualsByContent(second.Stirrups[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Method that from HorizontalSection gets its index in the collection, if there isn't one, it's -1
        /// </summary>
        /// <param name="topSection"></param>
        /// <param name="sections"></param>
        /// <returns></returns>
        private static int getSectionIndex(HorizontalSection topSection, List<HorizontalSection> sections)
        {
            // result is advanced before each comparison, so a match on the first entry returns 0;
            // a section equal to several entries returns the position of the first.
            int result = -1;
            foreach (HorizontalSection section in sections)
            {
                result++;
                if (topSection.Equals(section))
                    return result;
            }
            return -1;
        }
    }
}
