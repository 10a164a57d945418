/*
 * Answers read-only questions about a Project model. It finds which stage comes before or after
 * another in its design section and which design-assumption property has a given name. It reports
 * whether a soil, stratigraphy, material or section is still referenced somewhere, and whether a
 * waler is active on the element that owns it. The usage checks walk project.DesignSectionList
 * and, for materials, the project-level section lists too, matching objects by Id and reporting
 * true once any reference is found. ModelAnalyzerConstants holds process-wide Clipper2 precision
 * and tolerance, which keep the metre values until SetPrecisionForClipper2 adjusts them for the
 * model's unit system. The two slope surcharge classes are plain containers whose constructors
 * give every member an empty instance.
 */
using System;
using System.Collections.Generic;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModelAnalyzer
{
    public static partial class ModelAnalyzer
    {
        /// <summary>
        /// One log4net logger for the type, visible to every part of the partial ModelAnalyzer
        /// class.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModelAnalyzer));
        
        /// <summary>
        /// Returns the stage just before the given one in its parent's StageList, matching by Id
        /// rather than by reference. previousStage trails one step behind the loop, so a match on
        /// the first entry returns null, as does an Id absent from the list or a stage whose Parent
        /// is null. With stages A, B, C, passing C returns B.
        /// </summary>
        public static Stage GetPreviousStage(Stage stage) 
        {
            DesignSection designSection = stage.Parent;
            if (designSection != null) 
            {
                Stage previousStage = null;
                foreach (Stage currentStage in designSection.StageList) {
                    if (currentStage.Id == stage.Id)
                        return previousStage;
                    previousStage = currentStage;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the stage after the first entry whose Id matches; the found flag makes the next
        /// iteration return its element. For A, B, C, passing A gives B, while passing C, an
        /// unknown Id or a stage with no Parent gives null.
        /// </summary>
        public static Stage GetNextStage(Stage stage) 
        {
            DesignSection designSection = stage.Parent;
            if (designSection != null) 
            {
                bool found = false;
                foreach (Stage currentStage in designSection.StageList) {
                    if (found)
                        return currentStage;
                    if (currentStage.Id == stage.Id)
                        found = true;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first property whose Name equals propertyName under case-sensitive ordinal
        /// comparison, or null when none matches or the list is empty; later entries with the same
        /// name are never reached.
        /// </summary>
        public static DesignAssumptionProperty GetDesignAssumptionProperty(List<DesignAssumptionProperty> designAssumptionProperties, string propertyName) 
        {
            foreach (DesignAssumptionProperty prop in designAssumptionProperties)
                if (prop.Name == propertyName)
                    return prop;
            return null;
        }

        /// <summary>
        /// Reports whether any soil layer of any design section's stratigraphy refers to a soil
        /// with the same Id; a null soil counts as unused.
        /// </summary>
        public static bool IsCurrentlyUsed(Soil soil, Project project)
        {
            bool found = false;
            if (soil == null)
            {
                return false;
            }

            foreach (var designSection in project.DesignSectionList)
            {
                foreach(var soilLayer in designSection.Stratigraphy.SoilLayers) 
                {
                    if (soilLayer.Soil.Id == soil.Id) 
                    {
                        found = true;
                        // This break only leaves the layer loop of the current design section, so
                        // the remaining sections are still scanned, but found is never reset and
                        // the result stays true.
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Reports whether any design section uses a stratigraphy with the same Id; there is no
        /// null guard, so stratigraphy is dereferenced as soon as the project has a design section.
        /// </summary>
        public static bool IsCurrentlyUsed(Stratigraphy stratigraphy, Project project)
        {
            bool found = false;
            foreach (var designSection in project.DesignSectionList)
            {
                if (designSection.Stratigraphy.Id == stratigraphy.Id) 
                {
                    found = true;
                    break;
                }
            }
            return found;
        }
        /// <summary>
        /// Reports whether a material is referenced, by Id, from any project-level section list or
        /// from the rebar material of a reinforced wall's section. Each break ends only the scan of
        /// its own list; found is only ever set to true, so the first match decides the result
        /// while later lists are still walked. A null material counts as unused.
        /// </summary>
        public static bool IsCurrentlyUsed(BaseMaterial material, Project project)
        {
            bool found = false;
            if (material == null)
            {
                return false;
            }
            // The project-level section lists are checked once, whether or not the project
            // has design sections.
            if (project.GeneralSectionList != null)
            {
                foreach (GeneralSection section in project.GeneralSectionList)
                {
                    // Every material slot is null-checked before its Id is read, so unset slots
                    // never match and never throw.
                    if (
                        (section.ConcreteMaterial != null && section.ConcreteMaterial.Id == material.Id) ||
                        (section.LaggingConcreteMaterial != null && section.LaggingConcreteMaterial.Id == material.Id) ||
                        (section.SteelRebarMaterial != null && section.SteelRebarMaterial.Id == material.Id) ||
                        (section.SteelMaterial != null && section.SteelMaterial.Id == material.Id)
                        )
                    {
                        found = true;
                        break;
                    }
                }

            }
            if (project.TieBackSectionList != null)
            {
                foreach (TieBackSection section in project.TieBackSectionList)
                {
                    if (
                        (section.GroutConcreteMaterial != null && section.GroutConcreteMaterial.Id == material.Id) ||
                        (section.StrandRebarMaterial != null && section.StrandRebarMaterial.Id == material.Id)
                        )
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (project.WalerSectionList != null)
            {
                foreach (WalerSection section in project.WalerSectionList)
                {
                    if (
                        (section.ConcreteMaterial != null && section.ConcreteMaterial.Id == material.Id) ||
                        (section.SteelRebarMaterial != null && section.SteelRebarMaterial.Id == material.Id) ||
                        (section.SteelMaterial != null && section.SteelMaterial.Id == material.Id)
                        )
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (project.AnnularRingSectionList != null)
            {
                foreach (AnnularRingSection section in project.AnnularRingSectionList)
                {
                    if (
                        (section.ConcreteMaterial != null && section.ConcreteMaterial.Id == material.Id) ||
                        (section.SteelMaterial != null && section.SteelMaterial.Id == material.Id)
                        )
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (project.CombinedWallSectionList != null)
            {
                foreach (CombinedWallSection section in project.CombinedWallSectionList)
                {
                    if (
                        (section.ConcreteMaterial != null && section.ConcreteMaterial.Id == material.Id) ||
                        (section.SteelRebarMaterial != null && section.SteelRebarMaterial.Id == material.Id) ||
                        (section.SteelMaterial != null && section.SteelMaterial.Id == material.Id)
                        )
                    {
                        found = true;
                        break;
                    }
                }
            }

            // Check in WallElement reinforcementCage
            foreach (var currentDesignSection in project.DesignSectionList)
            {
                if (currentDesignSection.StructuralElementList != null)
                {
                    foreach (var structuralElement in currentDesignSection.StructuralElementList)
                    {
                        if (structuralElement is WallElement wallElement)
                        {
                            // A wall's section rebar material counts only while the wall has a
                            // reinforcement cage holding at least one longitudinal reinforcement;
                            // a wall with an empty cage does not mark the material as used even if
                            // its section names it.
                            if (wallElement.ReinforcementCage != null && wallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0) 
                            {
                                if  (wallElement.Section.SteelRebarMaterial != null && wallElement.Section.SteelRebarMaterial.Id == material.Id) 
                                {
                                    found = true;
                                    // Leaves only the element loop of one design section; the
                                    // outer loop keeps going with found already true.
                                    break;
                                }
                            }
                                
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Reports whether a general section is assigned, by Id, to any raker, slab, strut or wall
        /// element. Each element is tried against the four types in turn; when its type matches but
        /// its section is missing or different, continue moves on to the next element and skips the
        /// later casts. A match breaks the inner loop.
        /// </summary>
        public static bool IsCurrentlyUsed(GeneralSection section, Project project)
        {
            bool found = false;
            if (section == null)
            {
                return false;
            }
            foreach (var designSection in project.DesignSectionList)
            {
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    var raker = structuralElement as Raker;
                    if (raker != null)
                    {
                        if (raker.Section == null || raker.Section.Id != section.Id)
                        {
                            continue;
                        }
                        found = true;
                        break;
                    }

                    var slab = structuralElement as Slab;
                    if (slab != null)
                    {
                        if (slab.Section == null || slab.Section.Id != section.Id)
                        {
                            continue;
                        }
                        found = true;
                        break;
                    }

                    var strut = structuralElement as Strut;
                    if (strut != null)
                    {
                        if (strut.Section == null || strut.Section.Id != section.Id)
                        {
                            continue;
                        }
                        found = true;
                        break;
                    }

                    var wall = structuralElement as WallElement;
                    if (wall != null)
                    {
                        if (wall.Section != null && wall.Section.Id == section.Id)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                // Ends the design-section loop once the inner loop has stopped on a match, since
                // the result can no longer change.
                if (found)
                    break;
            }
            return found;
        }

        /// <summary>
        /// Same search as IsCurrentlyUsed for general sections, but only elements of the requested
        /// type are compared. type is tested with ==, so it must be exactly typeof(Raker),
        /// typeof(Slab), typeof(Strut) or typeof(WallElement); any other Type, a base type
        /// included, gives false. A raker checked while type is Slab falls through to the later
        /// casts and matches nothing.
        /// </summary>
        public static bool IsCurrentlyUsedBy(GeneralSection section, Type type,Project project)
        {
            bool found = false;
            if (section == null)
            {
                return false;
            }
            foreach (var designSection in project.DesignSectionList)
            {
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    var raker = structuralElement as Raker;
                    if (raker != null)
                    {
                        if (type == typeof(Raker))
                        {
                            if (raker.Section == null || raker.Section.Id != section.Id)
                            {
                                continue;
                            }
                            found = true;
                            break;
                        }
                    }

                    var slab = structuralElement as Slab;
                    if (slab != null)
                    {
                        if (type == typeof(Slab))
                        {
                            if (slab.Section == null || slab.Section.Id != section.Id)
                            {
                                continue;
                            }
                            found = true;
                            break;
                        }
                    }

                    var strut = structuralElement as Strut;
                    if (strut != null)
                    {
                        if (type == typeof(Strut))
                        {
                            if (strut.Section == null || strut.Section.Id != section.Id)
                            {
                                continue;
                            }
                            found = true;
                            break;
                        }
                    }

                    var wall = structuralElement as WallElement;
                    if (wall != null)
                    {
                        if (type == typeof(WallElement))
                        {
                            if (wall.Section != null && wall.Section.Id == section.Id)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
                if (found)
                    break;
            }
            return found;
        }

        /// <summary>
        /// Collects every element of the requested type whose section has the same Id as the given
        /// one, in design-section order and then element order. The result is a new list, empty
        /// when nothing matches or type is not one of the four exact types. After an element passes
        /// its type test, continue skips the remaining casts, so each element is added at most
        /// once.
        /// </summary>
        public static List<BaseStructuralElement> GetCurrentlyUsedByElements(GeneralSection section,Type type, Project project)
        {
            List<BaseStructuralElement> elements = new List<BaseStructuralElement>();
            foreach (var designSection in project.DesignSectionList)
            {
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    var raker = structuralElement as Raker;
                    if (raker != null)
                    {
                        if (type == typeof(Raker))
                        {
                            if (raker.Section != null && raker.Section.Id == section.Id)
                            {
                                elements.Add(raker);
                            }
                            continue;
                        }
                    }

                    var slab = structuralElement as Slab;
                    if (slab != null)
                    {
                        if (type == typeof(Slab))
                        {
                            if (slab.Section != null && slab.Section.Id == section.Id)
                            {
                                elements.Add(slab);
                            }
                            continue;
                        }
                    }

                    var strut = structuralElement as Strut;
                    if (strut != null)
                    {
                        if (type == typeof(Strut))
                        {
                            if (strut.Section != null && strut.Section.Id == section.Id)
                            {
                                elements.Add(strut);
                            }
                            continue;
                        }
                    }

                    var wall = structuralElement as WallElement;
                    if (wall != null)
                    {
                        if (type == typeof(WallElement))
                        {
                            if (wall.Section != null && wall.Section.Id == section.Id)
                            {
                                elements.Add(wall);
                            }
                            continue;
                        }
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// Reports whether any TieBack element in any design section refers to a tie-back section
        /// with the same Id; other element types are ignored and a null section counts as unused.
        /// </summary>
        public static bool IsCurrentlyUsed(TieBackSection section, Project project)
        {
            bool found = false;
            if (section == null)
            {
                return false;
            }
            foreach (var designSection in project.DesignSectionList)
            {
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    var tieback  = structuralElement as TieBack ;
                    if (tieback != null)
                    {
                        if (tieback.Section != null && tieback.Section.Id == section.Id)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (found)
                    break;
            }
            return found;
        }

        /// <summary>
        /// Verifica se un waler è attivo sull'elemento strutturale a cui appartiene
        /// </summary>
        /// <param name="waler">waler da verificare</param>
        /// <returns>true se attivo, false altrimenti</returns>
        public static bool IsWalerActive(Waler waler)
        {
            // A strut is the only owner whose waler identity is checked. For tie-backs, springs
            // and rakers only the owner's HasWaler flag is read. The casts are tried in that order
            // and the first that succeeds decides; any other owner, or none, leaves isActive
            // false.
            bool isActive = false;

            Strut strut = waler.StructuralElement as Strut;

            if (strut != null)
            {
                // Short-circuiting means strut.Waler and strut.SecondWaler are read only when the
                // matching Has flag is true; the left side is Waler and the right side is
                // SecondWaler.
                if((strut.HasLeftWaler && strut.Waler.Id==waler.Id)
                        || (strut.HasRightWaler && strut.SecondWaler.Id == waler.Id))
                {
                    isActive = true;
                }
            }
            else
            {
                TieBack tieback = waler.StructuralElement as TieBack;

                if (tieback != null)
                {
                    if (tieback.HasWaler)
                    {
                        isActive = true;
                    }
                }
                else
                {
                    Spring spring = waler.StructuralElement as Spring;

                    if (spring != null)
                    {
                        if (spring.HasWaler)
                        {
                            isActive = true;
                        }
                    }
                    else
                    {
                        Raker raker = waler.StructuralElement as Raker;

                        if (raker != null)
                        {
                            if (raker.HasWaler)
                            {
                                isActive = true;
                            }
                        }
                    }
                }
            }

            return isActive;
        }

        /// <summary>
        /// The fixed absolute tolerance makes equality non-transitive: with X values 0, 0.0000007
        /// and 0.0000014 and equal Z, the first two and the last two compare equal but the first
        /// and third do not, so a hashed set can keep different points depending on insertion
        /// order.
        /// </summary>
        private class PointEqualityComparer : IEqualityComparer<PointXZ>
        {
            // Points are equal if their x and z coordinates are equal within a tolerance of 0.000001.
            public bool Equals(PointXZ p1, PointXZ p2)
            {
                double x1 = p1.X.Value.Value;
                double y1 = p1.Z.Value.Value;
                double x2 = p2.X.Value.Value;
                double y2 = p2.Z.Value.Value;
                // Worked case: X values 2.0 and 2.0000005 differ by 0.0000005 and count as equal,
                // while 2.0 and 2.000002 differ by 0.000002 and do not; the tolerance is applied
                // to the raw doubles without any unit conversion.
                if (Math.Abs(x1 - x2) < 0.000001 && Math.Abs(y1 - y2) < 0.000001)
                {
                    return true;
                }
                return false;
            }

            // All points share one hashcode, so equality is decided by Equals alone.
            public int GetHashCode(PointXZ point)
            {
                // Equals accepts points within a tolerance, so any hash derived from the
                // coordinates could differ for points that Equals treats as equal.
                return 0;
            }
        }
    }

    /// <summary>
    /// Static, process-wide Clipper2 settings: the metre values are fixed, while
    /// PrecisionForClipper2 and ToleranceForClipper2 start at those values and change through
    /// SetPrecisionForClipper2 or direct assignment.
    /// </summary>
    public static class ModelAnalyzerConstants
    {
        // the precision as given in the Clipper2 docs
        //it's the first int64 valueo of point ... the double point coordinate it's multiplied by 10^presion

        public static readonly int PrecisionForClipper2inMeter = 8;
        /// <summary>
        /// Static field initializers run in textual order, so this has to stay below
        /// PrecisionForClipper2inMeter. With 8 it gives 10^-8, but above it the precision would
        /// still be 0 and the result 1.
        /// </summary>
        public static readonly double ToleranceForClipper2inMeter = Math.Pow(10, -PrecisionForClipper2inMeter);

        // the global value of preccion in UOM setted 
        public static int PrecisionForClipper2 = PrecisionForClipper2inMeter;
        /// <summary>
        /// Depends in the same way on PrecisionForClipper2 being initialized first, and gives 10^-8
        /// until SetPrecisionForClipper2 runs.
        /// </summary>
        public static double ToleranceForClipper2 = Math.Pow(10, -PrecisionForClipper2);

        /// <summary>
        /// sets the max allowed presion given the actual UOM system defined in the whole model ..
        /// using this presion , it's avoided any issue when Clipper2 it's called with a higer presion 
        /// and Clipper2 try the convert from Int64 to Double with Exception on this convertion ...
        /// 
        /// </summary>
        public static void SetPrecisionForClipper2(UomSystemEnum uom)
        {
            // The factor starts at 1, so the metre system and any enum value not listed keep
            // precision 8.
            double uomFactor = 1;
            if (uom == UomSystemEnum.M_KN_S_K)
            {
                // The shared computation below overwrites this with the same value, since a factor
                // of 1 yields 8; the tolerance is updated only there.
                PrecisionForClipper2 = ModelAnalyzerConstants.PrecisionForClipper2inMeter;
            }
            else if (uom == UomSystemEnum.FT_KIPS_S_F)
            {
                uomFactor = UomSystem.GetFactor_Length("ft");
            }
            else if (uom == UomSystemEnum.CM_KN_S_K)
            {
                uomFactor = UomSystem.GetFactor_Length("cm");
            }
            else if (uom == UomSystemEnum.IN_LB_S_K)
            {
                uomFactor = UomSystem.GetFactor_Length("in");
            }

            // The ceiling of the base-10 logarithm counts the decimal digits the factor shifts. A
            // factor of 1 gives 0 and precision 8, 100 gives 2 and precision 6, 3.28 gives
            // ceiling(0.52) = 1 and precision 7, and 0.01 gives -2 and precision 10.
            int diffDecimal = (int)Math.Ceiling(Math.Log10(uomFactor));
            PrecisionForClipper2 = ModelAnalyzerConstants.PrecisionForClipper2inMeter - diffDecimal;
            // The tolerance is recomputed together with the precision so the pair stays
            // consistent; precision 6, for example, gives 0.000001.
            ToleranceForClipper2 = Math.Pow(10, -PrecisionForClipper2);
        }
    }
    
    /// <summary>
    /// Represent strip in slope surcharge contribution
    /// </summary>
    public class SlopeSurchargeContributionStrip
    {
        /// <summary>
        /// Starts with an empty item list so callers can add items without a null check; the public
        /// setter can still replace it.
        /// </summary>
        public SlopeSurchargeContributionStrip()
        {
            ContributionItems=new List<SlopeSurchargeContributionItem>();
        }

        public List<SlopeSurchargeContributionItem> ContributionItems { set; get; }
    }

    /// <summary>
    /// Class to represent slope surcharge contribution line
    /// </summary>
    public class SlopeSurchargeContributionItem
    {
        /// <summary>
        /// A fresh item has an empty soil layer list and new PhysicalLength instances for StartX,
        /// EndX and Quota, so no member is null until a setter assigns one.
        /// </summary>
        public SlopeSurchargeContributionItem()
        {
            SoilLayerList = new List<SoilLayer>();
            StartX = new PhysicalLength();
            EndX = new PhysicalLength();
            Quota=new PhysicalLength();
        }

        public List<SoilLayer> SoilLayerList {  get; set; }

        public PhysicalLength StartX { get; set; }  
        public PhysicalLength EndX { get; set; }
        public PhysicalLength Quota { get; set; }
    }
}
