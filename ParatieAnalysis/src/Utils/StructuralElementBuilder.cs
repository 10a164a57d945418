/*
 * Converts the structural elements of a DesignSection into the element records the Paratie
 * analysis reads. Wall segments become beam and table records, combined walls become CWall
 * records, and anchors, supports, slabs, struts, rakers, springs and rings become wire, truss,
 * spring or earth-support records. Each public list builder walks
 * designSection.StructuralElementList and keeps matching items that some stage marks active and,
 * where it checks, whose wall is enabled. It then calls the single-element builder and drops null
 * results. Single builders return null on missing input, divide forces and stiffnesses by
 * horizontal spacing to get per-unit-length values, and can add a waler's compliance in series.
 * All methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using ParatieAnalysis.Input;
using FormulasLibrary;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using WallElement = ParatiePlusModel.Model.ModelObject.WallElement;

namespace ParatieAnalysis.Utils
{
    /// <summary>
    /// Holds only static methods and no fields, so calls can happen in any order and each result
    /// depends only on the arguments and the model objects they reach.
    /// </summary>
    public class StructuralElementBuilder
    {
        /// <summary>
        /// Builds the beam record for one wall segment. Names come from ElementNameTranslator and
        /// the end-release and plastic strings from the helper methods below. Stiffness properties
        /// come from FormulasLibrary per unit width, and a mass-weighted width comes from the
        /// section material density. Wall, Section, ZMin and Z are dereferenced without null
        /// checks, so callers pass segments that have a wall, as BuildBeamsElements ensures for
        /// Wall.
        /// </summary>
        public static BeamElement BuildBeamElement(DesignSection designSection, WallElement wallElement)
        {
            Wall wall = wallElement.Wall;

            // Both names come from ElementNameTranslator; the translated wall name is how the beam
            // record is tied to its wall.
            string elementName = ElementNameTranslator.TranslateElement(wallElement, wallElement.Name);
            string wallParatieName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            // The homogenization material that FormulasLibrary picks for the section supplies the
            // material name written on the beam.
            BaseMaterial homogenizationMaterial = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(wallElement.Section);
            string matName = ElementNameTranslator.TranslateElement(homogenizationMaterial, homogenizationMaterial.Name);

            // Both end codes and the capacity start empty and are overwritten in both branches
            // below, so the beam does not receive an empty string for any of them.
            string endReleaseBottom = string.Empty;
            string endReleaseTop = string.Empty;
            string plasticCapacity = string.Empty;

            // With plastic behaviour both ends get BuildEndReleaseCode(true, true), which is "00".
            // The capacity is the Mp value formatted by BuildPlasticCapacity, or "0" when Mp is
            // missing.
            if (wallElement.HasPlasticBehaviour)
            {
                endReleaseBottom = BuildEndReleaseCode(true, true);
                endReleaseTop = endReleaseBottom;
                plasticCapacity = BuildPlasticCapacity(wallElement.HasPlasticBehaviour, wallElement.Mp);
            }
            else
            {
                // Without plastic behaviour the end codes come from the level fixed and pinned
                // flags; for example, fixed true and pinned false gives "01". The capacity call
                // here receives false and so returns "0".
                endReleaseBottom = BuildEndReleaseCode(wallElement.IsTopLevelFixed, wallElement.IsTopLevelPinned);
                endReleaseTop = BuildEndReleaseCode(wallElement.IsBottomLevelFixed, wallElement.IsBottomLevelPinned);
                plasticCapacity = BuildPlasticCapacity(wallElement.HasPlasticBehaviour, wallElement.Mp);
            }

            // Beams write "free" when not coupled, whereas the other builders in this class pass
            // an empty string in that case.
            string slaveMasterCoupling = wallElement.IsConnectedToSlaveNode == true ? "slave" : "free";

            // The tab name is set under the same non-empty MpList test that BuildBeamsElements
            // uses to emit a BtabElement, and both use TranslateElement(wallElement, "TAB"). The
            // beam therefore refers to the table built for the same segment; otherwise the name
            // stays empty.
            string tabName = string.Empty;
            if (wallElement.MpList != null && wallElement.MpList.Count > 0)
            {
                tabName = ElementNameTranslator.TranslateElement(wallElement, "TAB");
            }

            // Calcolo inerzia di riferimento del muro (inerzia che tiene in conto di spaziatura 
            // e materiale elastico.
            double refEquivalentInertia = (double)FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(wallElement.Section);
            // The equivalent area per unit is used both as the area argument and as the starting
            // value of refWidth below.
            double refEquivalentArea = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(wallElement.Section);

            // Il reference thickness viene creato in relazione all’equivalent inertia,
            // con la formula inversa dell’equivalent inertia per una sezione rettangolare
            // Iref = b*d3/12 --> d = (12*Iref/b)^(1/3)
            // Nel caso dei diaframmi si considera equivalent inertia = vera inertia

            double refThickness = Math.Pow(12 * refEquivalentInertia, 1.0/3.0);
            // In the formula above b is taken as 1. An equivalent inertia of 0.001 therefore gives
            // a thickness of (0.012)^(1/3) ≈ 0.229. refWidth starts as the equivalent area and is
            // scaled by the density further down.
            double refWidth = refEquivalentArea;
            double massPerUnit = 0;

            // Sheet piles take density from the steel material and keep 0 when no density is
            // set. Other sections assume a density is present and dereference it directly.
            if (wallElement.Section.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                // Both the density quantity and its nullable value are checked, so
                // GetValueOrDefault reads a value known to be present; if either is missing,
                // massPerUnit stays 0.
                if (wallElement.Section.SteelMaterial.Density != null)
                {
                    if (wallElement.Section.SteelMaterial.Density.Value != null)
                    {
                        massPerUnit = wallElement.Section.SteelMaterial.Density.Value.GetValueOrDefault();
                    }
                }
            }
            else
            {
                // Sections without a steel profile take the concrete density, and every other
                // section takes the steel density.
                massPerUnit = (wallElement.Section.SteelSectionType == SteelSectionTypeEnum.None)
                    ? (double)wallElement.Section.ConcreteMaterial.Density.Value
                    : (double)wallElement.Section.SteelMaterial.Density.Value;
            }

            // refWidth becomes equivalent area times density. An area of 0.8 with a density of 25
            // gives 20, and a sheet pile without density gives 0.
            refWidth = refWidth * massPerUnit;

            // rod is a space-separated code string. It starts as " 0 " when there is no table and
            // as a single space when a table exists. It then gains three codes for slave-coupled
            // segments with a top or bottom slave code. For example, no table, slave coupling,
            // bottom true and top false gives " 0  0  1  0 ".
            string rod = " ";
            if (tabName == string.Empty)
            {
                rod = " 0 ";
            }
            if (wallElement.IsConnectedToSlaveNode == true)
            {
                // With neither slave code set, nothing is appended, even for a slave-coupled
                // segment.
                if (wallElement.SlavecodeTop == true || wallElement.SlavecodeBottom == true)
                {
                    rod = rod + " 0 ";
                    rod = rod + (wallElement.SlavecodeBottom == true ? " 1 " : " 0 ");
                    rod = rod + (wallElement.SlavecodeTop == true ? " 1 " : " 0 ");
                }
            }

            // Argument order matters: the top end code is passed before the bottom one, and the
            // tab name before rod.
            BeamElement beam = new BeamElement(elementName,
                                                    wallParatieName,
                                                    wallElement.ZMin.Value.Value,
                                                    wallElement.Z.Value.Value,
                                                    matName,
                                                    refThickness,
                                                    refEquivalentArea,
                                                    refEquivalentInertia,
                                                    refWidth,
                                                    endReleaseTop,
                                                    endReleaseBottom,
                                                    plasticCapacity,
                                                    slaveMasterCoupling,
                                                    tabName,
                                                    rod);

            return beam;
        }

        /// <summary>
        /// Builds the lookup-table record for a segment that has an Mp list. It attaches the list
        /// to the wall's translated name under the name TranslateElement(wallElement, "TAB"), which
        /// BuildBeamElement repeats so the beam can refer to it. wallElement.Wall must be non-null.
        /// </summary>
        public static BtabElement BuildBtabElement(WallElement wallElement)
        {
            Wall wall = wallElement.Wall;

            string wallParatieName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            string tabName = ElementNameTranslator.TranslateElement(wallElement, "TAB");

            BtabElement btabElement = new BtabElement(wallParatieName, tabName, wallElement.MpList);

            return btabElement;
        }

        /// <summary>
        /// Returns tables first and beams second in one tuple. A segment qualifies when it is a
        /// WallElement whose wall exists and is enabled and which at least one stage marks active.
        /// A qualifying segment yields one beam, plus a table when its MpList is non-empty, so the
        /// table list is never longer than the beam list.
        /// </summary>
        public static (List<BtabElement>, List<BeamElement>) BuildBeamsElements(DesignSection designSection)
        {
            List<BeamElement> beamsElements = new List<BeamElement>();
            List<BtabElement> btabsElements = new List<BtabElement>();

            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                if (element is WallElement wallElement &&
                    wallElement.Wall != null &&
                    wallElement.Wall.IsEnabled == true && 
                    !IsNeverActive(wallElement, designSection))
                {
                    // The table is added before the beam, and both lists keep the order of
                    // StructuralElementList.
                    if (wallElement.MpList != null && wallElement.MpList.Count > 0)
                    {
                        btabsElements.Add(BuildBtabElement(wallElement));
                    }
                    beamsElements.Add(BuildBeamElement(designSection, wallElement));
                }
            }

            return (btabsElements, beamsElements);
        }

        /// <summary>
        /// Builds the record for a combined wall segment from the section's equivalent inertia per
        /// unit and the combined area and distance computed by FormulasLibrary. Shear stiffness and
        /// resistance fall back to 0 when absent. The uncoupled case writes an empty string rather
        /// than the "free" used for beams.
        /// </summary>
        public static CWallElement BuildCWallElement(DesignSection designSection, CombinedWallElement combinedWallElement)
        {
            Wall wall = combinedWallElement.Wall;

            string elementName = ElementNameTranslator.TranslateElement(combinedWallElement, combinedWallElement.Name);
            string wallParatieName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            BaseMaterial homogenizationMaterial = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(combinedWallElement.Section);
            string matName = ElementNameTranslator.TranslateElement(homogenizationMaterial, homogenizationMaterial.Name);
            string slaveMasterCoupling = combinedWallElement.IsConnectedToSlaveNode == true ? "slave" : string.Empty;

            double inertia = (double)FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(combinedWallElement.Section);
            double area = FormulasLibrary.FormulasLibrary.CalculateCombinedElementArea(combinedWallElement.Section);
            double distance = FormulasLibrary.FormulasLibrary.CalculateCombinedElementDistance(combinedWallElement.Section);
            // Each shear value needs both the quantity and its inner value present before the
            // explicit double conversion; a missing one becomes 0.
            double shearStiffness = combinedWallElement.Section.ShearStiffness != null && combinedWallElement.Section.ShearStiffness.Value.HasValue ? (double)combinedWallElement.Section.ShearStiffness : 0;
            double shearResistance = combinedWallElement.Section.ShearResistance != null && combinedWallElement.Section.ShearResistance.Value.HasValue ? (double)combinedWallElement.Section.ShearResistance : 0;

            CWallElement beam = new CWallElement(elementName,
                                                    wallParatieName,
                                                    combinedWallElement.ZMin.Value.Value,
                                                    combinedWallElement.Z.Value.Value,
                                                    matName,
                                                    inertia,
                                                    area,
                                                    distance,
                                                    shearStiffness,
                                                    shearResistance,
                                                    slaveMasterCoupling);

            return beam;
        }


        /// <summary>
        /// Collects CWall records for CombinedWallElement items whose wall is present and enabled
        /// and which some stage marks active, in list order. BuildCWallElement does not return
        /// null, so each qualifying item adds one record.
        /// </summary>
        public static List<CWallElement> BuildCWallElements(DesignSection designSection)
        {
            List<CWallElement> beamsElements = new List<CWallElement>();

            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                if (element is CombinedWallElement combinedWallElement &&
                    combinedWallElement.Wall != null &&
                    combinedWallElement.Wall.IsEnabled == true && 
                    !IsNeverActive(combinedWallElement, designSection))
                {
                    beamsElements.Add(BuildCWallElement(designSection, combinedWallElement));
                }
            }

            return beamsElements;
        }


        /// <summary>
        /// Collects wires for tie backs and fixed supports that are attached to an enabled wall and
        /// active in some stage; null results from the single builders are skipped. The ref flag is
        /// written only when a qualifying fixed support is processed, and is then set to whether
        /// that support produced a wire. After the loop it therefore reflects the last such
        /// support, and with none it keeps the caller's value.
        /// </summary>
        public static List<WireElement> BuildWiresElements(DesignSection designSection, ref bool veryStiffMaterialForRigidSupportRequired)
        {
            List<WireElement> wiresElements = new List<WireElement>();

            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                WireElement wire = null;
                // Tie backs are tested before fixed supports; an element of neither type leaves
                // wire null and adds nothing.
                if (element is TieBack)
                {
                    if (IsAttachedToAValidWall((element as TieBack).Wall) && !IsNeverActive(element as TieBack, designSection))
                    {
                        wire = BuildWireElement(element as TieBack);
                    }
                }
                else if (element is FixedSupport)
                {
                    if (IsAttachedToAValidWall((element as FixedSupport).Wall) && !IsNeverActive(element as FixedSupport, designSection))
                    {
                        wire = BuildWireElement(element as FixedSupport);
                        // A fixed support wire names the material "stiffMAT", which is what this
                        // flag reports to the caller.
                        veryStiffMaterialForRigidSupportRequired = (wire != null);
                    }
                }

                if (wire != null)
                {
                    wiresElements.Add(wire);
                }
            }

            return wiresElements;
        }

        /// <summary>
        /// Builds a wire for a tie back. Its stiffness per unit length comes from strand area,
        /// effective length and spacing, optionally in series with the waler's bending compliance.
        /// Prestress, ultimate load and foundation movement are turned into per-unit-length or
        /// fractional values. Returns null when the wall or any of section, free length, bond
        /// length, spacing or prestress is missing; Z, Angle, LfixPercentage and the strand
        /// material are read without checks.
        /// </summary>
        public static WireElement BuildWireElement(TieBack tieBack)
        {
            // MODELLO
            // A--*--B################---TIE BACK
            //    |
            //    C
            //    |
            // ----
            // |
            // D

            // ELEMENTO FISICO
            // A--B===================---TIE BACK
            // |
            // |
            // |
            // ----
            // |
            // |
            // ∫∫∫
            Wall wall = tieBack.Wall;

            if (wall == null)
            {
                return null;
            }

            if (tieBack.Section == null ||
                tieBack.FreeLength == null ||
                tieBack.BondLength == null ||
                tieBack.HorizontalSpacing == null ||
                tieBack.PreStress == null)
            {
                return null;
            }


            // Tie backs write "slave" when coupled and an empty string otherwise.
            string typeOfSupport = tieBack.IsConnectedToSlaveNode == true ? "slave" : string.Empty;

            string tieBackElementName = ElementNameTranslator.TranslateElement(tieBack, tieBack.Name);
            string wallParatieName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            string strandsMaterialName = ElementNameTranslator.TranslateElement(tieBack.Section.StrandRebarMaterial, tieBack.Section.StrandRebarMaterial.Name);

            bool considerPlasticBehaviour = tieBack.ConsiderPlasticBehavior;

            double tieBackArea = tieBack.Section.StrandArea.Value.Value;
            // Effective length is the free length plus the LfixPercentage share of the bond
            // length: free 10, bond 8 and 50 percent give 10 + 8 × 0.5 = 14.
            double tieBackLength = tieBack.FreeLength.Value.Value + tieBack.BondLength.Value.Value * (tieBack.LfixPercentage.Value.Value / 100.0); // m  
            double tieBackSpacing = tieBack.HorizontalSpacing.Value.Value; // m
            double tieBackZ = tieBack.Z.Value.Value; // Altezza tirante dal sottofondo [m]
            double tieBackAngle = tieBack.Angle.Value.Value; // Angolo tirante [deg]
            // The strand modulus read here divides the waler branch result below.
            double tieBackYoung = tieBack.Section.StrandRebarMaterial.Elastic.Value.Value;

            // Stays 0 unless a waler is present and flagged for Paratie analysis; a 0 here selects
            // the plain stiffness formula further down.
            double unitElementDirectWaler = 0;
            if (tieBack.HasWaler == true && tieBack.Waler != null && tieBack.Waler.ParatieAnalysis == true)
            {
                double walerYoungModulus = 0;
                double walerInertia = 0;
                double walerEI = 0;
                // Rectangular walers take the section's Height as the base and cube its Width,
                // with the concrete modulus. Profile walers use the steel profile's Ix and the
                // steel modulus.
                if (tieBack.Waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
                {
                    double width = tieBack.Waler.Section.Height.Value.Value;
                    double height = tieBack.Waler.Section.Width.Value.Value;

                    // When the waler inherits the tie back orientation, its inertia is scaled by
                    // cos² of the angle in degrees. Height 0.5 and Width 0.4 give 0.5 × 0.4³ / 12
                    // ≈ 0.002667, and at 30 degrees cos² is 0.75, giving 0.002.
                    if (tieBack.Waler.OrientationInherited == true)
                    {
                        walerInertia = width * Math.Pow(height, 3) / 12 * Math.Pow(Math.Cos(tieBack.Angle.Value.Value * Math.PI / 180), 2);
                    }
                    else
                    {
                        walerInertia = width * Math.Pow(height, 3) / 12;
                    }

                    walerYoungModulus = tieBack.Waler.Section.ConcreteMaterial.Elastic.Value.Value;
                }
                else
                {
                    switch (tieBack.Waler.Section.WalerSectionType)
                    {
                        case WalerSectionTypeEnum.H:
                            {
                                if (tieBack.Waler.OrientationInherited == true)
                                {
                                    walerInertia = tieBack.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(tieBack.Angle.Value.Value * Math.PI / 180), 2);
                                }
                                else
                                {
                                    walerInertia = tieBack.Waler.Section.SteelProfile.Ix.Value.Value;
                                }

                                walerYoungModulus = tieBack.Waler.Section.SteelMaterial.Elastic.Value.Value;
                                break;
                            }
                        // CC sections count the profile's Ix twice, with or without the cosine
                        // factor.
                        case WalerSectionTypeEnum.CC:
                            {
                                if (tieBack.Waler.OrientationInherited == true)
                                {
                                    walerInertia = tieBack.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(tieBack.Angle.Value.Value * Math.PI / 180), 2) * 2;
                                }
                                else
                                {
                                    walerInertia = tieBack.Waler.Section.SteelProfile.Ix.Value.Value * 2;
                                }

                                walerYoungModulus = tieBack.Waler.Section.SteelMaterial.Elastic.Value.Value;
                                break;
                            }
                        case WalerSectionTypeEnum.HH:
                            {
                                if (tieBack.Waler.OrientationInherited == true)
                                {
                                    // Double H walers count two profiles as well.
                                    walerInertia = tieBack.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(tieBack.Angle.Value.Value * Math.PI / 180), 2) * 2;
                                }
                                else
                                {
                                    walerInertia = tieBack.Waler.Section.SteelProfile.Ix.Value.Value * 2; // [m^4] Moment of inertia
                                }

                                walerYoungModulus = tieBack.Waler.Section.SteelMaterial.Elastic.Value.Value;  //[MPa] Young modulus  
                                break;
                            }
                        // Other section types leave modulus and inertia at 0, so walerEI is 0 and
                        // the divisions below give an infinite or NaN compliance. Pow of that
                        // yields 0 or NaN, neither passes the > 0 test, and the plain formula is
                        // used.
                        default:
                            {
                                break;
                            }
                    }

                }




                // walerEI is the modulus chosen above times the inertia, and it is the only
                // divisor of both compliance terms below.
                walerEI = walerYoungModulus * walerInertia; // MN·m2
                //Spostamento unitario trave di scarico (inserire più travi se necessario)		
                double tieBackInterasseOrizzontale = tieBack.HorizontalSpacing.Value.Value;  // Interasse tra ancoraggi orizzontali [m]
                // Alfa1 and Alfa2 are scaled by spacing squared, so the second compliance term
                // grows with spacing to the fourth power, like the first.
                double Alfa1 = tieBack.Waler.Alfa1 * Math.Pow(tieBackInterasseOrizzontale, 2);  // Vdp carichi trave di scarico       
                double Alfa2 = tieBack.Waler.Alfa2 * Math.Pow(tieBackInterasseOrizzontale, 2);  // Vdp carichi trave di scarico       
                // walerStiffness is used as a compliance: the fixed coefficient times s⁴/EI plus
                // s²(Alfa1 + Alfa2)/(16 EI). With s = 2, EI = 1000 and both Alfa values 0 it is
                // 0.0130208 × 16 / 1000 ≈ 0.000208.
                double walerStiffness = 0.013020833333333334 * Math.Pow(tieBackInterasseOrizzontale, 4) / walerEI + (1.0 / 16.0) * Math.Pow(tieBackInterasseOrizzontale, 2) * (Alfa1 + Alfa2) / walerEI;

                // The tie back compliance s·L/(E·A) and the waler compliance are added in series,
                // inverted and divided by the strand modulus. This puts the result on the same
                // A/(s·L) scale as the plain formula. With s = 2, L = 14, A = 0.0006 and E =
                // 200000, s·L/(E·A) ≈ 0.2333, and a zero waler term gives back 0.0006 / 28 ≈
                // 2.14e-5.
                unitElementDirectWaler = Math.Pow((tieBackInterasseOrizzontale * tieBackLength / tieBackYoung / (tieBackArea)) + (walerStiffness), -1) / tieBackYoung;
            }

            // Elastic theory Buckling unitary stiffness
            double tensionUnitDirectStiffness = 0;
            // A positive waler result wins; 0, a negative value or NaN falls through to area over
            // spacing times length.
            if (unitElementDirectWaler > 0)
            {
                tensionUnitDirectStiffness = unitElementDirectWaler;
            }
            else
            {
                tensionUnitDirectStiffness = tieBackArea / (tieBackSpacing * tieBackLength); //[MN/m]
            }

            // Prestress is spread over the horizontal spacing: 200 with a spacing of 2 gives 100
            // per unit length.
            double preStressPerUnitLength = tieBack.PreStress.Value.Value / tieBackSpacing;

            // A missing ultimate load counts as 0, which makes both plastic values below 0 as
            // well.
            double ultimateLoad = tieBack.UltimateLoad != null && tieBack.UltimateLoad.Value.HasValue ? tieBack.UltimateLoad.Value.Value : 0; // [MN]
            double ultimateLoadPerUnitLength = ultimateLoad / tieBackSpacing;
            // With plastic behaviour the yield force carries the per-unit ultimate load with a
            // negative sign and the stressing force carries the same value as a positive one; for
            // example, 300 over spacing 2 gives -150 and 150. Otherwise both are 0.
            double yieldForcePerUnitLength = considerPlasticBehaviour == true ? -(ultimateLoadPerUnitLength) : 0;
            double stressingForcePerUnitLength = considerPlasticBehaviour == true ? (ultimateLoadPerUnitLength) : 0;

            double elevationOnWall = 0;
            double wallMovementFraction = 0;
            // Foundation movement data is used only when the flag is true. The wall movement
            // fraction is given in percent, so 25 becomes 0.25, and missing values become 0.
            if (tieBack.FoundationMovement == true)
            {
                elevationOnWall = tieBack.ElevationOnWall != null && tieBack.ElevationOnWall.Value.HasValue ? tieBack.ElevationOnWall.Value.Value : 0;
                wallMovementFraction = tieBack.WallMovementFraction != null && tieBack.WallMovementFraction.Value.HasValue ? tieBack.WallMovementFraction.Value.Value / 100 : 0;
            }

            WireElement wireElement = new WireElement(tieBackElementName,
                                                wallParatieName,
                                                tieBackZ,
                                                strandsMaterialName,
                                                tensionUnitDirectStiffness,
                                                preStressPerUnitLength,
                                                tieBackAngle,
                                                yieldForcePerUnitLength,
                                                stressingForcePerUnitLength,
                                                elevationOnWall,
                                                wallMovementFraction,
                                                typeOfSupport
                                                );

            return wireElement;
        }

        /// <summary>
        /// Represents a fixed support as a wire on its wall with material "stiffMAT" and stiffness
        /// 1e5, with prestress, angle, yield, stressing and foundation-movement values set to 0.
        /// Returns null when the wall, the name or Z is missing.
        /// </summary>
        public static WireElement BuildWireElement(FixedSupport fixedSupport)
        {
            Wall wall = fixedSupport.Wall;

            if (wall == null)
            {
                return null;
            }

            if (fixedSupport.Name == null ||
                fixedSupport.Z == null ||
                fixedSupport.Wall == null)
            {
                return null;
            }


            string typeOfSupport = fixedSupport.IsConnectedToSlaveNode == true ? "slave" : string.Empty;

            string fixedSupportElementName = ElementNameTranslator.TranslateElement(fixedSupport, fixedSupport.Name);
            string wallParatieName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            double fixedSupportZ = fixedSupport.Z.Value.Value;

            // inactiveModulus is the fixed 1e5 stiffness written for the support; the same literal
            // sets the raker tension limit in BuildElastoplasticSpringElement.
            double inactiveModulus = 1e5;
            WireElement wireElement = new WireElement(fixedSupportElementName,
                                                wallParatieName,
                                                fixedSupportZ,
                                                "stiffMAT",
                                                inactiveModulus,
                                                0,
                                                0,
                                                0,
                                                0,
                                                0,
                                                0,
                                                typeOfSupport
                                                );

            return wireElement;
        }

        /// <summary>
        /// Collects slip restraints that some stage marks active. The wall's enabled flag is not
        /// tested here, and the single builder drops only those without a wall or required values.
        /// </summary>
        public static List<SlipRestraintElement> BuildSlipRestraintsElements(DesignSection designSection)
        {
            List<SlipRestraintElement> slipRestraintsElements = new List<SlipRestraintElement>();

            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                SlipRestraintElement slipRestraintElement = null;
                if (element is SlipRestraint && !IsNeverActive(element as SlipRestraint, designSection))
                {
                    slipRestraintElement = BuildSlipRestraintElement(element as SlipRestraint);
                }

                if (slipRestraintElement != null)
                {
                    slipRestraintsElements.Add(slipRestraintElement);
                }
            }

            return slipRestraintsElements;
        }

        /// <summary>
        /// Builds a slip restraint at Z on the wall's translated name, with the stiffness converted
        /// from its physical quantity and no spacing division. Returns null when the wall, name, Z
        /// or stiffness is missing.
        /// </summary>
        public static SlipRestraintElement BuildSlipRestraintElement(SlipRestraint slipRestraint)
        {
            Wall wall = slipRestraint.Wall;

            if (wall == null)
            {
                return null;
            }

            if (slipRestraint.Name == null ||
                slipRestraint.Z == null ||
                slipRestraint.Stiffness == null ||
                slipRestraint.Wall == null)
            {
                return null;
            }

            string slipRestraintElementName = ElementNameTranslator.TranslateElement(slipRestraint, slipRestraint.Name);
            string wallParatieName = ElementNameTranslator.TranslateElement(wall, wall.Name);

            double slipRestraintZ = slipRestraint.Z.Value.Value;
            double stiffness = (double)slipRestraint.Stiffness;

            SlipRestraintElement slipRestraintElement = new SlipRestraintElement(
                                                    slipRestraintElementName,
                                                    wallParatieName,
                                                    slipRestraintZ,
                                                    stiffness
                                                    );
            return slipRestraintElement;
        }
        /// <summary>
        /// Collects slabs that are active in some stage and whose first and second walls are both
        /// present and enabled, skipping null results. The conditions short-circuit left to right,
        /// so a slab that is never active is not asked for its walls.
        /// </summary>
        public static List<IBaseElement> BuildSlabElements(DesignSection designSection)
        {
            List<IBaseElement> slabElements = new List<IBaseElement>();

            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                if (element is Slab &&
                    !IsNeverActive(element as Slab, designSection) && 
                    IsAttachedToAValidWall((element as Slab).Wall) &&
                    IsAttachedToAValidWall((element as Slab).SecondWall))
                {
                    IBaseElement slabElement = BuildSlabElement(element as Slab);
                    if (slabElement != null)
                    {
                        slabElements.Add(slabElement);
                    }
                }
            }

            return slabElements;
        }

        /// <summary>
        /// Builds a slab as a wall-to-wall SlabElement or, when the second wall is missing or
        /// disabled, as an elastoplastic spring on the first wall. Area, inertia and dead load are
        /// divided by horizontal spacing, and the end moment percentage becomes a ratio. Returns
        /// null when the slab, name, Z, wall, length, section, concrete material or homogenization
        /// material is missing.
        /// </summary>
        public static IBaseElement BuildSlabElement(Slab slab)
        {
            if (slab == null)
            {
                return null;
            }

            BaseMaterial homogenizationMaterial = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(slab.Section);

            if (slab.Name == null ||
                slab.Z == null ||
                slab.Wall == null ||
                slab.Length == null ||
                slab.Section == null ||
                slab.Section.ConcreteMaterial == null ||
                homogenizationMaterial == null)
            {
                return null;
            }

            string typeOfSupport = slab.IsConnectedToSlaveNode == true ? "slave" : string.Empty;

            string slabElementName = ElementNameTranslator.TranslateElement(slab, slab.Name);
            // wallParatieName here holds the translated name of the homogenization material and is
            // passed to both record types.
            string wallParatieName = ElementNameTranslator.TranslateElement(homogenizationMaterial, homogenizationMaterial.Name);

            // Equivalent area per unit is divided by spacing, so 0.3 with a spacing of 2 gives
            // 0.15; dead load and inertia below follow the same rule.
            double slabArea = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(slab.Section) / slab.HorizontalSpacing.Value.Value;
            double slabZ = slab.Z.Value.Value;


            double deadLoadPerLength = slab.Section.DeadLoad.Value.Value / slab.HorizontalSpacing.Value.Value;

            double unitStiffness = (double)FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(slab.Section) / slab.HorizontalSpacing.Value.Value;
            // The end moment value is in percent, so 50 gives 0.5.
            double endMomentRatio = slab.EndMomentConnectionEffectivePercent.Value.Value / 100.0;
            double winklerConstant = slab.WinklerConstant != null && slab.WinklerConstant.Value.HasValue ? slab.WinklerConstant.Value.Value : 0;

            // A ratio of exactly 0 is replaced with 1e-3, so the slab record never carries a zero
            // end moment ratio; 0 percent is written as 0.001.
            if (endMomentRatio == 0)
            {
                endMomentRatio = 1e-3;
            }

            IBaseElement slabElement = null;

            // A second wall that exists and is enabled selects the wall-to-wall SlabElement.
            if (slab.SecondWall != null && slab.SecondWall.IsEnabled == true)
            {
                slabElement = new SlabElement(slabElementName,
                                              slabZ,
                                              wallParatieName,
                                              slabArea,
                                              unitStiffness,
                                              deadLoadPerLength,
                                              endMomentRatio,
                                              winklerConstant,
                                              typeOfSupport);
            }
            else
            {   
                // The spring variant divides the area by spacing times length, so 0.3 with spacing
                // 2 and length 5 gives 0.03. It also spreads the prestress over the spacing, and
                // its yield limits are 0.
                string wallName = ElementNameTranslator.TranslateElement(slab.Wall, slab.Wall.Name);
                double spacing = slab.HorizontalSpacing.Value.Value;
                double length = slab.Length.Value.Value;
                double area = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(slab.Section) / (spacing * length);
                double angle = slab.Angle.Value.Value;

                double preStress = slab.PreStress.Value.Value / spacing;

                slabElement = new ElastoplasticSpringElement(
                    slabElementName,
                    wallName,
                    slabZ,
                    wallParatieName,
                    area,
                    preStress,
                    0,
                    0,
                    angle,
                    typeOfSupport);
            }

            return slabElement;
        }


        /// <summary>
        /// Collects struts that are active in some stage and whose first and second walls are
        /// present and enabled, skipping null results, in list order.
        /// </summary>
        public static List<IBaseElement> BuildStrutsElements(DesignSection designSection)
        {
            List<IBaseElement> strutsElements = new List<IBaseElement>();

            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                if (element is Strut &&
                    !IsNeverActive(element as Strut, designSection) &&
                    IsAttachedToAValidWall((element as Strut).Wall) &&
                    IsAttachedToAValidWall((element as Strut).SecondWall))
                {
                    IBaseElement strutElement = BuildStrutElement(element as Strut);
                    if (strutElement != null)
                    {
                        strutsElements.Add(strutElement);
                    }
                }
            }

            return strutsElements;
        }

        /// <summary>
        /// Builds a strut as a truss between two walls or, without a second wall, as an
        /// elastoplastic spring on the first wall. The truss area is the equivalent area scaled to
        /// spacing in the current units. When walers are analysed, it is reduced so that the truss
        /// compliance over the wall distance also includes the waler compliances. Returns null when
        /// the strut, name, Z, wall, length, section or homogenization material is missing.
        /// </summary>
        public static IBaseElement BuildStrutElement(Strut strut)
        {
            if(strut == null)
            {
                return null;
            }

            BaseMaterial homogenizationMaterial = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(strut.Section);

            if (strut.Name == null ||
                strut.Z == null ||
                strut.Wall == null ||
                strut.Length == null ||
                strut.Section == null ||
                homogenizationMaterial == null)
            {
                return null;
            }

            string typeOfSupport = strut.IsConnectedToSlaveNode == true ? "slave" : string.Empty;

            string strutElementName = ElementNameTranslator.TranslateElement(strut, strut.Name);
            double area = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(strut.Section);
            double length = strut.Length.Value.Value;
            double spacing = strut.HorizontalSpacing.Value.Value;
            // Spacing is divided by the length that 1 in the M_KN_S_K system converts to in the
            // current unit system. Where that factor is 1, this reduces to area / spacing.
            double truncatedArea = area / (spacing / (double)new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value));
            string materialName = ElementNameTranslator.TranslateElement(homogenizationMaterial, homogenizationMaterial.Name);
            double angle = strut.Z.Value.Value;
            // Struts that allow tension get "no" and others get "gap".
            string rigidOrGap = strut.IsTensionAllowed == true ? "no" : "gap";
            // ultimateLoad receives PreStress divided by spacing, so 200 over 2 gives 100;
            // vertical and horizontal stiffness stay 0.
            double ultimateLoad = strut.PreStress.Value.Value / spacing;
            double horizontalStiffness = 0;
            double verticalStiffness = 0;

            IBaseElement element = null;

            // WALL-WALL
            if (strut.SecondWall != null)
            {
                // unitStiffness holds the truss compliance |X1 − X2| / (E·A): walls 10 apart with
                // E = 30000 and A = 0.01 give 10 / 300 ≈ 0.0333. Waler compliances are added to a
                // copy of it.
                double unitStiffness = Math.Abs(strut.Wall.X.Value.Value - strut.SecondWall.X.Value.Value) / (homogenizationMaterial.Elastic.Value.Value * truncatedArea);
                double unitStiffnessEvaluation = unitStiffness;

                // Walers are considered when either side flag is set. Index 0 reads Waler and
                // index 1 reads SecondWaler, and a waler that is missing or not flagged for
                // Paratie analysis is skipped.
                if (strut.HasLeftWaler == true || strut.HasRightWaler)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        double walerStiffness = 0;
                        Waler currentWaler = null;
                        if (i == 0 && strut.Waler != null && strut.Waler.ParatieAnalysis)
                        {
                            currentWaler = strut.Waler;
                        }
                        else if (i == 1 && strut.SecondWaler != null && strut.SecondWaler.ParatieAnalysis)
                        {
                            currentWaler = strut.SecondWaler;
                        }
                        else
                        {
                            continue;
                        }

                        double walerElasticModulus = 0;
                        double walerInertia = 0;
                        double walerEI = 0;
                        // Strut walers apply no cos² orientation factor, unlike the tie back,
                        // raker and spring builders.
                        if (currentWaler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
                        {
                            double width = currentWaler.Section.Height.Value.Value;
                            double height = currentWaler.Section.Width.Value.Value;

                            walerInertia = width * Math.Pow(height, 3) / 12.0;
                            walerElasticModulus = currentWaler.Section.ConcreteMaterial.Elastic.Value.Value;
                        }
                        else
                        {
                            WalerSectionTypeEnum walerSectionTypeEnum = currentWaler.Section.WalerSectionType;
                            switch (walerSectionTypeEnum)
                            {
                                case WalerSectionTypeEnum.H:
                                    {
                                        walerInertia = currentWaler.Section.SteelProfile.Ix.Value.Value;
                                        walerElasticModulus = currentWaler.Section.SteelMaterial.Elastic.Value.Value;
                                        break;
                                    }
                                case WalerSectionTypeEnum.CC:
                                    {
                                        walerInertia = currentWaler.Section.SteelProfile.Ix.Value.Value * 2;
                                        walerElasticModulus = currentWaler.Section.SteelMaterial.Elastic.Value.Value;
                                        break;
                                    }
                                case WalerSectionTypeEnum.HH:
                                    {
                                        walerInertia = currentWaler.Section.SteelProfile.Ix.Value.Value * 2;
                                        walerElasticModulus = currentWaler.Section.SteelMaterial.Elastic.Value.Value;
                                        break;
                                    }
                                // Unknown waler section types throw here, whereas the other
                                // builders in this class leave the waler inertia at 0.
                                default:
                                    {
                                        throw new NotSupportedException("Unknown Waler section type = " + currentWaler.Section.WalerSectionType);
                                    }
                            }
                        }

                        walerEI = walerElasticModulus * walerInertia; // MN·m2
                        //Spostamento unitario trave di scarico (inserire più travi se necessario)		
                        double strutSpacing = strut.HorizontalSpacing.Value.Value;  // Interasse tra ancoraggi orizzontali [m]
                        double Alfa1 = currentWaler.Alfa1 * Math.Pow(strutSpacing, 2);  // Vdp carichi trave di scarico       
                        double Alfa2 = currentWaler.Alfa2 * Math.Pow(strutSpacing, 2);  // Vdp carichi trave di scarico       
                        // Same waler compliance formula as in the tie back builder, using the
                        // strut spacing.
                        walerStiffness = 0.013020833333333334 * Math.Pow(strutSpacing, 4) / walerEI + (1.0 / 16.0) * Math.Pow(strutSpacing, 2) * (Alfa1 + Alfa2) / walerEI;

                        // Unit stiffness calculation
                        unitStiffnessEvaluation += walerStiffness; 
                    }

                    // If walers added compliance, the area is recomputed so that distance / (E·A)
                    // equals the total. With 0.0333 plus a waler term of 0.0333, A becomes 10 /
                    // (30000 × 0.0667) = 0.005, half the original.
                    if(unitStiffnessEvaluation != unitStiffness)
                    {
                        truncatedArea = Math.Abs(strut.Wall.X.Value.Value - strut.SecondWall.X.Value.Value) / (homogenizationMaterial.Elastic.Value.Value * unitStiffnessEvaluation);
                    }
                }

                element = new TrusElement(strutElementName,
                                angle,
                                materialName,
                                truncatedArea,
                                rigidOrGap,
                                ultimateLoad,
                                verticalStiffness,
                                horizontalStiffness,
                                typeOfSupport);

            }
            // WALL-GROUND
            else
            {
                // A strut without a second wall becomes a spring with area divided by spacing
                // times length and the strut's Angle value passed as imperfection; prestress and
                // yield limits are 0.
                string wallName = ElementNameTranslator.TranslateElement(strut.Wall, strut.Wall.Name);
                double areaPerUnit = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(strut.Section) / (spacing * length);
                double strutImperfection = strut.Angle.Value.Value;

                element = new ElastoplasticSpringElement(
                    strutElementName,
                    wallName,
                    angle,
                    materialName,
                    areaPerUnit,
                    0,
                    0,
                    0,
                    strutImperfection,
                    typeOfSupport);
            }


            return element;
        }


        /// <summary>
        /// Collects raker springs for rakers attached to an enabled wall and active in some stage,
        /// skipping null results.
        /// </summary>
        public static List<ElastoplasticSpringElement> BuildElastoplasticSpringElements(DesignSection designSection)
        {
            List<ElastoplasticSpringElement> elastoplasticSpringsElements = new List<ElastoplasticSpringElement>();

            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                ElastoplasticSpringElement elastoplasticSpringElement = null;
                if (element is Raker &&
                    IsAttachedToAValidWall((element as Raker).Wall) &&
                    !IsNeverActive(element as Raker, designSection))
                {
                    elastoplasticSpringElement = BuildElastoplasticSpringElement(element as Raker);
                }

                if (elastoplasticSpringElement != null)
                {
                    elastoplasticSpringsElements.Add(elastoplasticSpringElement);
                }
            }

            return elastoplasticSpringsElements;
        }

        /// <summary>
        /// Builds a raker as an elastoplastic spring whose stiffness is area over length times
        /// spacing, scaled to the current units and optionally in series with a waler compliance.
        /// It uses the concrete modulus for concrete sections and the steel one otherwise.
        /// Compression yield is 0 and tension yield is -1e5. Returns null when the raker, name, Z,
        /// wall, length, section or homogenization material is missing.
        /// </summary>
        public static ElastoplasticSpringElement BuildElastoplasticSpringElement(Raker raker)
        {
            if(raker == null)
            {
                return null;
            }

            BaseMaterial homogenizationMaterial = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(raker.Section);

            if (raker.Name == null ||
                raker.Z == null ||
                raker.Wall == null ||
                raker.Length == null ||
                raker.Section == null ||
                homogenizationMaterial == null)
            {
                return null;
            }

            string typeOfSupport = raker.IsConnectedToSlaveNode == true ? "slave" : string.Empty;

            string rakerElementName = ElementNameTranslator.TranslateElement(raker, raker.Name);
            string wallOrGroundMaterialParatieName = ElementNameTranslator.TranslateElement(raker.Wall, raker.Wall.Name);

            double rakerAngle = raker.Angle.Value.Value;
            double rakerArea = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(raker.Section);
            double rakerLength = raker.Length.Value.Value;
            // Same unit factor as in BuildStrutElement, the length that 1 in M_KN_S_K becomes in
            // the current unit system; it divides length times spacing below.
            double rakerMovementToFixityScalingFactor = (double)new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value);
            double rakerHorizontalSpacing = raker.HorizontalSpacing.Value.Value;
            double stiffness = 0;
            // The modulus comes from concrete unless the section has no concrete type (a steel
            // section), in which case steel is used.
            if(raker.Section.ConcreteSectionType != ConcreteSectionTypeEnum.None)
            {
                stiffness = raker.Section.ConcreteMaterial.Elastic.Value.Value;
            }
            else
            {
                stiffness = raker.Section.SteelMaterial.Elastic.Value.Value;
            }

            // Stays 0 without an analysed waler, which selects the plain formula below.
            double equivalentRakerStiffness = 0;
            if (raker.HasWaler == true && raker.Waler != null && raker.Waler.ParatieAnalysis == true)
            {
                double walerYoungModulus = 0;
                double walerInertia = 0;
                double walerEI = 0;
                // Waler inertia follows the tie back rules, with the raker angle in the cos²
                // factor.
                if (raker.Waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
                {
                    double width = raker.Waler.Section.Height.Value.Value;
                    double height = raker.Waler.Section.Width.Value.Value;

                    if (raker.Waler.OrientationInherited == true)
                    {
                        walerInertia = width * Math.Pow(height, 3) / 12 * Math.Pow(Math.Cos(raker.Angle.Value.Value * Math.PI / 180), 2);
                    }
                    else
                    {
                        walerInertia = width * Math.Pow(height, 3) / 12;
                    }
                    
                    walerYoungModulus = raker.Waler.Section.ConcreteMaterial.Elastic.Value.Value;
                }
                else
                {
                    switch (raker.Waler.Section.WalerSectionType)
                    {
                        case WalerSectionTypeEnum.H:
                        {
                            if(raker.Waler.OrientationInherited == true)
                            {
                                walerInertia = raker.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(raker.Angle.Value.Value * Math.PI / 180), 2);
                            }
                            else
                            {
                                walerInertia = raker.Waler.Section.SteelProfile.Ix.Value.Value;
                            }
                            
                            walerYoungModulus = raker.Waler.Section.SteelMaterial.Elastic.Value.Value;
                            break;
                        }
                        case WalerSectionTypeEnum.CC:
                        {
                            if (raker.Waler.OrientationInherited == true)
                            {
                                walerInertia = raker.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(raker.Angle.Value.Value * Math.PI / 180), 2) * 2;
                            }
                            else
                            {
                                walerInertia = raker.Waler.Section.SteelProfile.Ix.Value.Value * 2;
                            }

                            walerYoungModulus = raker.Waler.Section.SteelMaterial.Elastic.Value.Value;
                            break;
                        }
                        case WalerSectionTypeEnum.HH:
                        {
                            if (raker.Waler.OrientationInherited == true)
                            {
                                walerInertia = raker.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(raker.Angle.Value.Value * Math.PI / 180), 2) * 2;
                            }
                            else
                            {
                                walerInertia = raker.Waler.Section.SteelProfile.Ix.Value.Value * 2; // [m^4] Moment of inertia
                            }

                            walerYoungModulus = raker.Waler.Section.SteelMaterial.Elastic.Value.Value;  //[MPa] Young modulus  
                            break;
                        }
                        // An unhandled type leaves EI at 0, the compliance becomes infinite or
                        // NaN, and the plain formula below is used.
                        default:
                        {
                            break;
                        }
                    }
                
                }
                walerEI = walerYoungModulus * walerInertia; // MN·m2
                //Spostamento unitario trave di scarico (inserire più travi se necessario)		
                double rakerInterasseOrizzontale = raker.HorizontalSpacing.Value.Value;  // Interasse tra ancoraggi orizzontali [m]
                double Alfa1 = raker.Waler.Alfa1 * Math.Pow(rakerInterasseOrizzontale, 2);  // Vdp carichi trave di scarico       
                double Alfa2 = raker.Waler.Alfa2 * Math.Pow(rakerInterasseOrizzontale, 2);  // Vdp carichi trave di scarico       
                double walerStiffness = 0.013020833333333334 * Math.Pow(rakerInterasseOrizzontale, 4) / walerEI + (1.0 / 16.0) * Math.Pow(rakerInterasseOrizzontale, 2) * (Alfa1 + Alfa2) / walerEI;

                // Series combination as for tie backs: the raker compliance L·s/(f·E·A) plus the
                // waler compliance, inverted and divided by E. With L = 5, s = 2, f = 1, E = 30000
                // and A = 0.01 the raker part is 10 / 300 ≈ 0.0333, and a zero waler term gives
                // back 0.01 / 10 = 0.001.
                equivalentRakerStiffness = Math.Pow((rakerLength * rakerInterasseOrizzontale / rakerMovementToFixityScalingFactor / (stiffness * rakerArea)) + (walerStiffness), -1) / stiffness;
            }

            // Elastic theory Buckling unitary stiffness
            double rakerTruncatedStiffness = 0;

            if (equivalentRakerStiffness > 0)
            {
                rakerTruncatedStiffness = equivalentRakerStiffness;
            }
            else
            {
                rakerTruncatedStiffness = rakerArea / (rakerLength * rakerHorizontalSpacing / rakerMovementToFixityScalingFactor); //[MN/m]
            }

            string unitMaterialName = ElementNameTranslator.TranslateElement(homogenizationMaterial, homogenizationMaterial.Name);
            double rakerZ = raker.Z.Value.Value;
            // Prestress is spread over the spacing, as for the other anchors.
            double rakerPreStress = raker.PreStress.Value.Value / rakerHorizontalSpacing;
            double rakerInactiveDirect = 1e5;  //[MN/m]

            // The compression yield limit is 0 and the tension limit is the negated 1e5 literal.
            double rakerYieldStrengthPerUnit = 0; // [MN]
            double rakerYieldStrengthPerUnitTension = -rakerInactiveDirect; // [MN]

            ElastoplasticSpringElement rakerElement = new ElastoplasticSpringElement(rakerElementName,
                                                    wallOrGroundMaterialParatieName,
                                                    rakerZ,
                                                    unitMaterialName,
                                                    rakerTruncatedStiffness,
                                                    rakerPreStress,
                                                    rakerYieldStrengthPerUnitTension,
                                                    rakerYieldStrengthPerUnit,
                                                    rakerAngle,
                                                    typeOfSupport
                                                    );
            return rakerElement;
        }

        /// <summary>
        /// Collects earth supports from springs on an enabled wall and from annular rings, each
        /// active in some stage. Rings are not checked for an enabled wall here, and their builder
        /// also needs an axisymmetric section. Null results are skipped.
        /// </summary>
        public static List<ElasticEarthSupportElement> BuildElasticEarthSupports(DesignSection designSection)
        {
            List<ElasticEarthSupportElement> elasticEarthSupports = new List<ElasticEarthSupportElement>();

            foreach (BaseStructuralElement element in designSection.StructuralElementList)
            {
                if (element is Spring && IsAttachedToAValidWall((element as Spring).Wall) && !IsNeverActive(element as Spring, designSection))
                {
                    ElasticEarthSupportElement elasticEarthSupport = BuildElasticEarthSupport(element as Spring);
                    if (elasticEarthSupport != null)
                    {
                        elasticEarthSupports.Add(elasticEarthSupport);
                    }
                }

                if (element is AnnularRing && !IsNeverActive(element as AnnularRing, designSection))
                {
                    ElasticEarthSupportElement elasticEarthSupport = BuildElasticEarthSupport(element as AnnularRing, designSection);
                    if (elasticEarthSupport != null)
                    {
                        elasticEarthSupports.Add(elasticEarthSupport);
                    }
                }
            }

            return elasticEarthSupports;
        }

        /// <summary>
        /// Builds a spring support. Lateral springs turn their translational and rotational
        /// stiffness and plastic limits into per-unit-length values, optionally combine the
        /// translational stiffness with a waler compliance, and keep the spring's rigid flag. Other
        /// types use BaseKinit and BasePlimit per unit length with no rotational part and no rigid
        /// flag. Returns null when the spring, name, Z, wall, spacing or either stiffness is
        /// missing.
        /// </summary>
        public static ElasticEarthSupportElement BuildElasticEarthSupport(Spring spring)
        {
            if(spring == null)
            {
                return null;
            }

            if (spring.Name == null ||
                spring.Z == null ||
                spring.Wall == null ||
                spring.HorizontalSpacing == null ||
                spring.TranslationalStiffness == null ||
                spring.RotationalStiffness == null)
            {
                return null;
            }

            string typeOfSupport = spring.IsConnectedToSlaveNode == true ? "slave" : string.Empty;

            string elasticEarthSupportElementName = ElementNameTranslator.TranslateElement(spring, spring.Name);
            string wallParatieName = ElementNameTranslator.TranslateElement(spring.Wall, spring.Wall.Name);
            double angle = spring.Angle.Value.Value;
            double horizontalSpacing = spring.HorizontalSpacing.Value.Value;

            // Stays 0 unless a lateral spring has an analysed waler.
            double equivalentStrutStiffness = 0;

            double z = spring.Z.Value.Value;

            double direct;
            double horizontalProjection;
            bool isRigidSupport;
            double yieldStrengthPerLength = 0;
            double rotationalStiffness = 0;
            double yieldRotationalStiffness = 0;
            if (spring.SpringType == SpringTypeEnum.LATERAL)
            {
                if (spring.HasWaler == true && spring.Waler != null && spring.Waler.ParatieAnalysis == true)
                {
                    double walerYoungModulus = 0;
                    double walerInertia = 0;
                    double walerEI = 0;
                    // Waler inertia follows the tie back rules, with the spring angle in the cos²
                    // factor.
                    if (spring.Waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
                    {
                        double width = spring.Waler.Section.Height.Value.Value;
                        double height = spring.Waler.Section.Width.Value.Value;

                        if (spring.Waler.OrientationInherited == true)
                        {
                            walerInertia = width * Math.Pow(height, 3) / 12 * Math.Pow(Math.Cos(spring.Angle.Value.Value * Math.PI / 180), 2);
                        }
                        else
                        {
                            walerInertia = width * Math.Pow(height, 3) / 12;
                        }
                        walerYoungModulus = spring.Waler.Section.ConcreteMaterial.Elastic.Value.Value;
                    }
                    else
                    {
                        switch (spring.Waler.Section.WalerSectionType)
                        {
                            case WalerSectionTypeEnum.H:
                                {
                                    if (spring.Waler.OrientationInherited == true)
                                    {
                                        walerInertia = spring.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(spring.Angle.Value.Value * Math.PI / 180), 2);
                                    }
                                    else
                                    {
                                        walerInertia = spring.Waler.Section.SteelProfile.Ix.Value.Value;
                                    }

                                    walerYoungModulus = spring.Waler.Section.SteelMaterial.Elastic.Value.Value;
                                    break;
                                }
                            case WalerSectionTypeEnum.CC:
                                {
                                    if (spring.Waler.OrientationInherited == true)
                                    {
                                        walerInertia = spring.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(spring.Angle.Value.Value * Math.PI / 180), 2) * 2;
                                    }
                                    else
                                    {
                                        walerInertia = spring.Waler.Section.SteelProfile.Ix.Value.Value * 2;
                                    }

                                    walerYoungModulus = spring.Waler.Section.SteelMaterial.Elastic.Value.Value;
                                    break;
                                }
                            case WalerSectionTypeEnum.HH:
                                {
                                    if (spring.Waler.OrientationInherited == true)
                                    {
                                        walerInertia = spring.Waler.Section.SteelProfile.Ix.Value.Value * Math.Pow(Math.Cos(spring.Angle.Value.Value * Math.PI / 180), 2) * 2;
                                    }
                                    else
                                    {
                                        walerInertia = spring.Waler.Section.SteelProfile.Ix.Value.Value * 2; // [m^4] Moment of inertia
                                    }

                                    walerYoungModulus = spring.Waler.Section.SteelMaterial.Elastic.Value.Value;  //[MPa] Young modulus  
                                    break;
                                }
                            // An unhandled type leaves EI at 0, so the series result below is 0 or
                            // NaN and the plain per-spacing stiffness is used.
                            default:
                                {
                                    break;
                                }
                        }
                    }

                    walerEI = walerYoungModulus * walerInertia; // MN·m2
                    //Spostamento unitario trave di scarico (inserire più travi se necessario)		
                    double springInterasseOrizzontale = spring.HorizontalSpacing.Value.Value;  // Interasse tra ancoraggi orizzontali [m]
                    double Alfa1 = spring.Waler.Alfa1 * Math.Pow(springInterasseOrizzontale, 2);  // Vdp carichi trave di scarico       
                    double Alfa2 = spring.Waler.Alfa2 * Math.Pow(springInterasseOrizzontale, 2);  // Vdp carichi trave di scarico       
                    double walerStiffness = 0.013020833333333334 * Math.Pow(springInterasseOrizzontale, 4) / walerEI + (1.0 / 16.0) * Math.Pow(springInterasseOrizzontale, 2) * (Alfa1 + Alfa2) / walerEI;

                    // The per-unit translational stiffness and the waler act as springs in series.
                    // K = 1000 with spacing 2 gives 500, a compliance of 0.002, and a waler term
                    // of 0.001 makes 1 / 0.003 ≈ 333.3.
                    equivalentStrutStiffness = 1 / ((1 / (spring.TranslationalStiffness.Value.Value / horizontalSpacing)) + walerStiffness);
                }

                if (equivalentStrutStiffness > 0)
                {
                    direct = equivalentStrutStiffness;
                }
                else
                {
                    direct = spring.TranslationalStiffness.Value.Value / horizontalSpacing; 
                }

                // Rotational stiffness is spread over the spacing; the translational and
                // rotational plastic limits are optional and become 0 when missing.
                rotationalStiffness = spring.RotationalStiffness.Value.Value / horizontalSpacing;
                yieldStrengthPerLength = spring.TranslationalPlasticLimit != null && spring.TranslationalPlasticLimit.Value.HasValue ? spring.TranslationalPlasticLimit.Value.Value / horizontalSpacing : 0;
                yieldRotationalStiffness = spring.RotationalPlasticLimit != null && spring.RotationalPlasticLimit.Value.HasValue ? spring.RotationalPlasticLimit.Value.Value / horizontalSpacing : 0;
                // horizontalProjection is 1 in both branches.
                horizontalProjection = 1;
                isRigidSupport = spring.IsRigidSupport;
            }
            else
            {
                isRigidSupport = false;
                // Non-lateral springs use BaseKinit and BasePlimit divided by spacing and are not
                // flagged rigid.
                direct = spring.BaseKinit / horizontalSpacing;
                yieldStrengthPerLength = spring.BasePlimit / horizontalSpacing;
                rotationalStiffness = 0.0;
                yieldRotationalStiffness = 0.0;
                horizontalProjection = 1;
            }

            // The behaviour string is the enum member name returned by ToString.
            string behavior = spring.SpringBehaviour.ToString();

            ElasticEarthSupportElement elasticEarthSupportElement = new ElasticEarthSupportElement(
                                                    elasticEarthSupportElementName,
                                                    wallParatieName,
                                                    z,
                                                    direct,
                                                    rotationalStiffness,
                                                    yieldStrengthPerLength,
                                                    yieldRotationalStiffness,
                                                    horizontalProjection,
                                                    angle,
                                                    behavior,
                                                    typeOfSupport,
                                                    isRigidSupport
                                                    );
            return elasticEarthSupportElement;
        }

        /// <summary>
        /// Builds an annular ring as a linear earth support whose stiffness is modulus times area
        /// over X squared, for axisymmetric sections only. Returns null when the ring, name, Z,
        /// wall or spacing is missing, when the section is not axisymmetric, or when X is negative.
        /// </summary>
        public static ElasticEarthSupportElement BuildElasticEarthSupport(AnnularRing annularRing, DesignSection designSection)
        {
            if(annularRing == null)
            {
                return null;
            }

            if (annularRing.Name == null ||
                annularRing.Z == null ||
                annularRing.Wall == null ||
                annularRing.HorizontalSpacing == null)
            {
                return null;
            }

            // A plane section returns null even when all ring data is present.
            if(designSection.Axisymm == false)
            {
                return null;
            }

            // X of 0 passes this check; with a positive modulus times area, the division below
            // then gives positive infinity.
            if(annularRing.X.Value.Value < 0)
            {
                return null;
            }

            string typeOfSupport = annularRing.IsConnectedToSlaveNode == true ? "slave" : string.Empty;

            string annularRingElementName = ElementNameTranslator.TranslateElement(annularRing, annularRing.Name);
            string wallParatieName = ElementNameTranslator.TranslateElement(annularRing.Wall, annularRing.Wall.Name);

            double horizontalSection = annularRing.X.Value.Value;
            double equalTrussSection = 0;
            double areaSection = 0;
            // Rectangular rings use Height times Width with the concrete modulus, and H rings use
            // the profile A with the steel modulus. Types matched by no branch leave both at 0,
            // giving zero stiffness.
            if(annularRing.Section.AnnularRingSectionType == AnnularRingSectionTypeEnum.RECTANGULAR)
            {
                double height = annularRing.Section.Height.Value.Value;
                double width = annularRing.Section.Width.Value.Value;
                areaSection = height * width;
                equalTrussSection = annularRing.Section.ConcreteMaterial.Elastic.Value.Value;
            }
            else if(annularRing.Section.AnnularRingSectionType == AnnularRingSectionTypeEnum.H)
            {
                areaSection = annularRing.Section.SteelProfile.A.Value.Value;
                equalTrussSection = annularRing.Section.SteelMaterial.Elastic.Value.Value;
            }
            else if (annularRing.Section.AnnularRingSectionType == AnnularRingSectionTypeEnum.CC)
            {
                // Double channel and double H rings both count two profiles.
                areaSection = annularRing.Section.SteelProfile.A.Value.Value * 2;
                equalTrussSection = annularRing.Section.SteelMaterial.Elastic.Value.Value;
            }
            else if (annularRing.Section.AnnularRingSectionType == AnnularRingSectionTypeEnum.HH)
            {
                areaSection = annularRing.Section.SteelProfile.A.Value.Value * 2;
                equalTrussSection = annularRing.Section.SteelMaterial.Elastic.Value.Value;
            }

            // E·A / X²: E = 30000, a 0.5 × 0.4 ring (A = 0.2) and X = 5 give 6000 / 25 = 240. No
            // spacing division is applied.
            double tensionUnitDirectStiffness = equalTrussSection * areaSection / Math.Pow(horizontalSection,2);
            double z = annularRing.Z.Value.Value;

            // The ring is written as a linear support with projection 1, angle 0, no rotational
            // stiffness or yield limits, and not rigid.
            double rigidDirection = 1;
            double angle = 0;

            ElasticEarthSupportElement elasticEarthSupportElement = new ElasticEarthSupportElement(
                                                    annularRingElementName,
                                                    wallParatieName,
                                                    z,
                                                    tensionUnitDirectStiffness,
                                                    0,
                                                    0,
                                                    0,
                                                    rigidDirection,
                                                    angle,
                                                    "linear",
                                                    typeOfSupport,
                                                    false
                                                    );
            return elasticEarthSupportElement;
        }

        /// <summary>
        /// Returns false as soon as one stage entry for the element is active. It returns true when
        /// no entry is active or the element has no entry at all, so the list builders leave out
        /// elements missing from the stage dictionary. Overloads are chosen by compile-time type,
        /// which is why callers cast with as before calling.
        /// </summary>
        private static bool IsNeverActive(WallElement wallElement, DesignSection designSection)
        {
            if (designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
            {
                foreach (KeyValuePair<Stage, WallElementStageDependentData> data in designSection.StageWallElementDependentDataDictionary[wallElement])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for combined wall segments, read from the combined wall stage dictionary.
        /// </summary>
        private static bool IsNeverActive(CombinedWallElement combinedWallElement, DesignSection designSection)
        {
            if (designSection.StageCombinedWallElementDependentDataDictionary.ContainsKey(combinedWallElement))
            {
                foreach (KeyValuePair<Stage, CombinedWallElementStageDependentData> data in designSection.StageCombinedWallElementDependentDataDictionary[combinedWallElement])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Same rule for fixed supports, used by BuildWiresElements.
        /// </summary>
        private static bool IsNeverActive(FixedSupport fixedSupport, DesignSection designSection)
        {
            if (designSection.StageFixedSupportDependentDataDictionary.ContainsKey(fixedSupport))
            {
                foreach (KeyValuePair<Stage, FixedSupportStageDependentData> data in designSection.StageFixedSupportDependentDataDictionary[fixedSupport])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for slip restraints, used by BuildSlipRestraintsElements.
        /// </summary>
        private static bool IsNeverActive(SlipRestraint slipRestraint, DesignSection designSection)
        {
            if (designSection.StageSlipRestraintDependentDataDictionary.ContainsKey(slipRestraint))
            {
                foreach (KeyValuePair<Stage, SlipRestraintStageDependentData> data in designSection.StageSlipRestraintDependentDataDictionary[slipRestraint])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for rakers, used by BuildElastoplasticSpringElements.
        /// </summary>
        private static bool IsNeverActive(Raker raker, DesignSection designSection)
        {
            if (designSection.StageRakerDependentDataDictionary.ContainsKey(raker))
            {
                foreach (KeyValuePair<Stage, RakerStageDependentData> data in designSection.StageRakerDependentDataDictionary[raker])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for slabs, used by BuildSlabElements.
        /// </summary>
        private static bool IsNeverActive(Slab slab, DesignSection designSection)
        {
            if (designSection.StageSlabDependentDataDictionary.ContainsKey(slab))
            {
                foreach (KeyValuePair<Stage, SlabStageDependentData> data in designSection.StageSlabDependentDataDictionary[slab])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for springs, used by BuildElasticEarthSupports.
        /// </summary>
        private static bool IsNeverActive(Spring spring, DesignSection designSection)
        {
            if (designSection.StageSpringDependentDataDictionary.ContainsKey(spring))
            {
                foreach (KeyValuePair<Stage, SpringStageDependentData> data in designSection.StageSpringDependentDataDictionary[spring])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for annular rings, also used by BuildElasticEarthSupports.
        /// </summary>
        private static bool IsNeverActive(AnnularRing annularRing, DesignSection designSection)
        {
            if (designSection.StageAnnularRingDependentDataDictionary.ContainsKey(annularRing))
            {
                foreach (KeyValuePair<Stage, AnnularRingStageDependentData> data in designSection.StageAnnularRingDependentDataDictionary[annularRing])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for struts, used by BuildStrutsElements.
        /// </summary>
        private static bool IsNeverActive(Strut strut, DesignSection designSection)
        {
            if (designSection.StageStrutDependentDataDictionary.ContainsKey(strut))
            {
                foreach (KeyValuePair<Stage, StrutStageDependentData> data in designSection.StageStrutDependentDataDictionary[strut])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Same rule for tie backs, used by BuildWiresElements.
        /// </summary>
        private static bool IsNeverActive(TieBack tieBack, DesignSection designSection)
        {
            if (designSection.StageTieBackDependentDataDictionary.ContainsKey(tieBack))
            {
                foreach (KeyValuePair<Stage, TieBackStageDependentData> data in designSection.StageTieBackDependentDataDictionary[tieBack])
                {
                    if (data.Value.Active == true)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds a two-character code, first from isFixed and then from isPinned, each "0" when
        /// set and "1" when not: (true, true) gives "00", (false, true) gives "10" and (false,
        /// false) gives "11".
        /// </summary>
        private static string BuildEndReleaseCode(bool isFixed, bool isPinned)
        {
            string endReleaseCode = string.Empty;
            endReleaseCode += isFixed == true ? "0" : "1";
            endReleaseCode += isPinned == true ? "0" : "1";
            return endReleaseCode;
        }

        /// <summary>
        /// Returns the moment as text in the invariant culture. The result is "0" when behaviour is
        /// elastic or Mp is missing.
        /// </summary>
        private static string BuildPlasticCapacity(bool hasPlasticBehaviour, PhysicalMomentPerUnit mp)
        {
            string plasticCapacity = string.Empty;
            if (hasPlasticBehaviour == true && mp != null && mp.Value.HasValue)
            {
                // Invariant culture keeps '.' as the decimal separator whatever the machine
                // culture, so 125.5 is written as "125.5" and not "125,5".
                plasticCapacity = mp.Value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                plasticCapacity = "0";
            }

            return plasticCapacity;
        }


        /// <summary>
        /// True only for a non-null wall whose IsEnabled is true. The wire, slab, strut, raker and
        /// spring list builders use it to skip elements on missing or disabled walls.
        /// </summary>
        public static bool IsAttachedToAValidWall(Wall wall)
        {
            return wall != null && wall.IsEnabled == true;
        }


    }
}
