/*
 * Builds the walls-description part of a report as one markup string. It walks the design
 * section's structural elements and writes text only for wall elements whose wall is set and
 * enabled. Before that loop it may call the verification service's result lookup for one active,
 * non-nominal design assumption; the same service later supplies the stirrup messages that are
 * filtered per wall. For each qualifying wall it appends, in order, a geometry paragraph, an
 * optional reinforcement-cage paragraph, an optional section paragraph and, with the section, an
 * optional PNG preview and a page break. The ref arguments carry state across report-building
 * calls: lev1 is the heading counter, imageCount numbers the image files written to tempFolder,
 * and pathImageList gathers their full paths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using FormulasLibrary;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Linq;
using System.IO;
using Clipper2Lib;
using SolreNix;
using ParatieAnalysis;
using ClosedXML.Excel;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns markup text rather than writing to a document, so the caller decides where it
        /// goes. imageCount and pathImageList are shared with the rest of the report build: every
        /// image written here advances imageCount and adds one entry to pathImageList. lev1 is read
        /// to form this part's heading number and is then advanced by one. If no element qualifies,
        /// the result is an empty string, but lev1 is still advanced.
        /// </summary>
        public string CreateWallsDescription(DesignSection designSection, ReportOptions reportOptions, string tempFolder,
            ref int imageCount, ref List<string> pathImageList, ref int lev1, ref int lev2, ref int lev3, 
            ref int lev4) 
        {           
            // Every paragraph, heading, image and page break is appended to this string, in the
            // order the elements appear in StructuralElementList.
            string text = string.Empty;
            // The check counts walls across the whole project from the main model service, not
            // only the walls in this design section. With no walls in the project, the
            // verification lookup below is skipped.
            if (ServiceLocator.MainModelService.GetAllWallsInProject().Count > 0)
            {
                // Only the first assumption that is both active and not nominal reaches the call
                // below, because the loop breaks right after it. If no assumption matches, nothing
                // is called.
                foreach (DesignAssumption da in designSection.DesignAssumptionList)
                {
                    if (!da.IsNominal && da.IsActive)
                    {
                        // The return value is discarded here. The call is kept only for its effect
                        // on the verification service, which is queried again later through
                        // StirrupsMessages.
                        ServiceLocator.VerificationService.GetCaverResultService(designSection, da);
                        break;
                    }
                }
            }

            // flagNumbering makes sure the part heading is written once, just before the first
            // qualifying wall, and not at all when no wall qualifies.
            bool flagNumbering = false;
            string prefixNumbering = string.Empty;
            // The prefix uses lev1 before it is advanced. For example, lev1 = 3 gives the heading
            // "3. " followed by the walls-description title, and lev1 leaves this method as 4.
            // With automatic numbering off, the prefix stays empty, but lev1 is still advanced.
            if (reportOptions.AutomaticNumberingTitles)
            {
                prefixNumbering = lev1.ToString() + ". ";
            }

            // lev1 is advanced unconditionally, whether or not any wall heading ends up in the
            // text.
            lev1 = lev1+1;
            foreach (BaseStructuralElement bse in designSection.StructuralElementList)
            {
                // The three paragraph buffers are reset for each element, so one wall's details
                // never carry over into the next wall.
                string paragraphSpec = string.Empty;
                string paragraphDet = string.Empty;
                string paragraphSec = string.Empty;                

                // These constants build the file name of each section image. The same name is used
                // for the file on disk, for the reference inside the markup and for the path list,
                // so the three always match.
                const string PREFIX_IMG = "img_";
                const string SUFFIX_IMG = ".png";

                // Elements that are not wall elements, or whose Wall is null or disabled, add
                // nothing to the output.
                if (bse is BaseWallElement &&
                    ((bse as BaseWallElement).Wall != null) &&
                    (bse as BaseWallElement).Wall.IsEnabled)
                {
                    // The heading is added once, at the first qualifying wall, so it always comes
                    // directly before that wall's paragraphs.
                    if (!flagNumbering)
                    {
                        flagNumbering = true;
                        text += CreateTextWithHeading1(prefixNumbering + ReportWizardRes.WallsDescription);
                    }
                    BaseWallElement wBSE = bse as BaseWallElement;
                    // X, top level (Z) and bottom level (ZMin) are each written as the value
                    // followed by the unit label of the current unit system. None of them is
                    // checked for null.
                    paragraphSpec += ReportWizardRes.X + " : " + wBSE.X.Value.ToString() +
                        " " + wBSE.X.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                    paragraphSpec += ReportWizardRes.TopLevel + " : " + wBSE.Z.Value.ToString() +
                        " " + wBSE.Z.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                    paragraphSpec += ReportWizardRes.BottomLevel + " : " + wBSE.ZMin.Value.ToString() +
                        " " + wBSE.ZMin.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;

                    // Only LEFT gives the left-wall text. Every other placement value is reported
                    // as a right wall.
                    if (wBSE.Wall.WallPlacement == WallPlacementEnum.LEFT)
                    {
                        paragraphSpec += ReportWizardRes.WallLeft + NEW_LINE_CHARACTER;
                    }
                    else
                    {
                        paragraphSpec += ReportWizardRes.WallRight + NEW_LINE_CHARACTER;
                    }

                    // isConcrete is true only for Solid and Tshape concrete section types. For any
                    // other type it becomes false, which changes how rebars are labelled and hides
                    // right rebars in the cage paragraph below.
                    bool isConcrete = true;
                    if (wBSE.GetSection().ConcreteSectionType != ConcreteSectionTypeEnum.Solid &&
                        wBSE.GetSection().ConcreteSectionType != ConcreteSectionTypeEnum.Tshape)
                    {
                        // Horizontal spacing is reported only for the non-Solid, non-Tshape types,
                        // and only when it has a value.
                        if (wBSE.HorizontalSpacing != null &&
                            wBSE.HorizontalSpacing.Value.HasValue)
                        {
                            paragraphSpec += ReportWizardRes.HorizontalSpacing + " : " +
                            wBSE.HorizontalSpacing.Value.ToString() + " " +
                            wBSE.HorizontalSpacing.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                        }                           
                        isConcrete = false;
                    }

                    // The geometry paragraph is always appended for a qualifying wall, before the
                    // optional cage and section paragraphs.
                    text += CreateTextParagraph(paragraphSpec);

                    // The cage paragraph needs both the report option and an existing cage.
                    // Without either, neither the cage details nor the stirrup messages are
                    // written.
                    if (reportOptions.InsertCageDescription &&
                        wBSE.ReinforcementCage != null)
                    {
                        ReinforcementCage cage = wBSE.ReinforcementCage;
                        // The cage title comes first. Segment length, if present, follows on the
                        // same run, prefixed by a tab.
                        paragraphDet += ReportWizardRes.ReinforcementCage;
                        if (cage.SegmentLength != null &&
                            cage.SegmentLength.Value.HasValue)
                        {
                            paragraphDet += TAB_CHARACTER + ReportWizardRes.SegmentLength + " : " +
                                cage.SegmentLength.Value.ToString() + " " +
                                cage.SegmentLength.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                        }
                        // Each longitudinal reinforcement is numbered from 1 in list order. Its
                        // bars and shears are nested under it with deeper tab markup, two tabs for
                        // its own fields and three for each bar's or shear's fields.
                        if (cage.LongitudinalReinforcements != null)
                        {
                            int i = 1;
                            foreach (LongitudinalReinforcement lonRef in cage.LongitudinalReinforcements)
                            {
                                paragraphDet += TAB_CHARACTER + ReportWizardRes.LongitudinalReinforcement + " " + i.ToString() + NEW_LINE_CHARACTER;
                                // Length is written only when it both exists and has a value; a
                                // missing length simply omits the line.
                                if (lonRef.Length != null &&
                                    lonRef.Length.Value.HasValue)
                                {
                                    paragraphDet += "<text:tab/><text:tab/>" + ReportWizardRes.Lenght + " : " +
                                        lonRef.Length.Value.ToString() + " " + lonRef.Length.UomLabelOfCurrentUomSystem +
                                        NEW_LINE_CHARACTER;
                                }
                                // The rebar material is taken from the wall section, not from the
                                // reinforcement itself, so every longitudinal reinforcement of the
                                // wall reports the same material.
                                SteelRebarMaterial material = wBSE.GetSection().SteelRebarMaterial;
                                if ( material != null )
                                {
                                    paragraphDet += "<text:tab/><text:tab/>" + ReportWizardRes.Material + " : " + material.Name + NEW_LINE_CHARACTER;
                                }
                                // Only null is checked for the starting quote; its Value is
                                // written as it is.
                                if (lonRef.StartingQuote != null)
                                {
                                    paragraphDet += "<text:tab/><text:tab/>" + ReportWizardRes.StartQuote + " : " +
                                        lonRef.StartingQuote.Value.ToString() + " " + lonRef.StartingQuote.UomLabelOfCurrentUomSystem +
                                        NEW_LINE_CHARACTER;
                                }
                                // Left rebars are numbered from 1 within each longitudinal
                                // reinforcement. For Solid and Tshape sections they are labelled
                                // as left rebars; for other section types they are labelled as
                                // plain rebars, since that kind has no right side in this report.
                                if (lonRef.LeftRebars != null)
                                {
                                    int j = 1;
                                    foreach (Rebar rebar in lonRef.LeftRebars)
                                    {
                                        if (isConcrete)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/>" + ReportWizardRes.LeftRebars + " " +
                                                j.ToString() + NEW_LINE_CHARACTER;
                                        }
                                        else
                                        {
                                            paragraphDet += "<text:tab/><text:tab/>" + ReportWizardRes.Rebars + " " +
                                                j.ToString() + NEW_LINE_CHARACTER;
                                        }
                                        // The bar count is always written. Diameter and distance
                                        // from border are written only when set.
                                        paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.BarNumber + " : " +
                                            rebar.BarNumber.ToString() + NEW_LINE_CHARACTER;
                                        if (rebar.Diameter != null)
                                        {
                                            // The diameter is read from the nested Diameter
                                            // property of the rebar's diameter object, together
                                            // with that nested value's unit label.
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.Diameter + " : " +
                                                rebar.Diameter.Diameter.Value.ToString() + " " + 
                                                rebar.Diameter.Diameter.UomLabelOfCurrentUomSystem  + NEW_LINE_CHARACTER;
                                        }
                                        if (rebar.DistanceFromBorder != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.DistanceFromBorder + " : " +
                                                rebar.DistanceFromBorder.Value.ToString() + " " + rebar.DistanceFromBorder.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                        }
                                        j = j + 1;
                                    }
                                }
                                // Right rebars appear only for Solid and Tshape sections, with
                                // their own numbering from 1. For other types they are skipped
                                // entirely, even when present.
                                if (lonRef.RightRebars != null && isConcrete)
                                {
                                    int j = 1;
                                    foreach (Rebar rebar in lonRef.RightRebars)
                                    {
                                        paragraphDet += "<text:tab/><text:tab/>" + ReportWizardRes.RightRebars + " " +
                                            j.ToString() + NEW_LINE_CHARACTER;
                                        paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.BarNumber + " : " +
                                            rebar.BarNumber.ToString() + NEW_LINE_CHARACTER;
                                        if (rebar.Diameter != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.Diameter + " : " +
                                                rebar.Diameter.Diameter.Value.ToString() + " " +
                                                rebar.Diameter.Diameter.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                        }
                                        if (rebar.DistanceFromBorder != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.DistanceFromBorder + " : " +
                                                rebar.DistanceFromBorder.Value.ToString() + " " + rebar.DistanceFromBorder.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                        }
                                        j = j + 1;
                                    }
                                }
                                // Shear reinforcements are listed under the longitudinal
                                // reinforcement that owns them and are numbered from 1 for each
                                // one. Every field except the stirrup count is optional and is
                                // written only when not null.
                                if (lonRef.ShearReinforcementsList != null)
                                {
                                    int j = 1;
                                    foreach (ShearReinforcement shRef in lonRef.ShearReinforcementsList)
                                    {
                                        paragraphDet += "<text:tab/><text:tab/>" + ReportWizardRes.Shears + " " +
                                            j.ToString() + NEW_LINE_CHARACTER;
                                        // The stirrup count is concatenated directly, without a
                                        // unit label.
                                        paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.StirrupsNumber + " : " +
                                            shRef.StirrupsNumber + NEW_LINE_CHARACTER;
                                        if (shRef.Cover != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.Cover + " : " +
                                                shRef.Cover.Value.ToString() + " " +
                                                shRef.Cover.UomLabelOfCurrentUomSystem +
                                                NEW_LINE_CHARACTER;
                                        }
                                        if (shRef.Material != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.Material + " : " + shRef.Material.Name + NEW_LINE_CHARACTER;
                                        }
                                        if (shRef.Diameter != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.Diameter + " : " +
                                                shRef.Diameter.Diameter.Value.ToString() + " " +
                                                shRef.Diameter.Diameter.UomLabelOfCurrentUomSystem +
                                                NEW_LINE_CHARACTER;
                                        }
                                        if (shRef.Length != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.Lenght + " : " +
                                                shRef.Length.Value.ToString() + " " +
                                                shRef.Length.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                        }
                                        if (shRef.StartingQuote != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.StartQuote + " : " +
                                                shRef.StartingQuote.Value.ToString() + " " +
                                                shRef.StartingQuote.UomLabelOfCurrentUomSystem +
                                                NEW_LINE_CHARACTER;
                                        }
                                        if (shRef.Step != null)
                                        {
                                            paragraphDet += "<text:tab/><text:tab/><text:tab/>" + ReportWizardRes.Step + " : " +
                                                shRef.Step.Value.ToString() + " " +
                                                shRef.Step.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                        }
                                        j = j + 1;
                                    }
                                }
                                // Advances the longitudinal reinforcement number for the next
                                // item. The rebar and shear counters j restart at 1 inside each
                                // longitudinal reinforcement.
                                i = i + 1;
                            }
                        }

                        // The verification service's stirrup messages are fetched and then
                        // narrowed to those whose text contains this wall's name. The filtering
                        // works on the list object that the call returns.
                        List<string> messages = ServiceLocator.VerificationService.StirrupsMessages(0, 0);
                        int k = 0;
                        // The index is advanced only when a message is kept, because RemoveAt
                        // shifts the next message into the current slot. For example, with
                        // messages about W1, W2 and W1 again and the wall named W1, index 0 is
                        // kept, index 1 is removed, the third message moves to index 1 and is
                        // kept, and the count ends at 2.
                        while (k < messages.Count)
                        {
                            if (!messages[k].Contains(wBSE.Name))
                            {
                                messages.RemoveAt(k);
                            }
                            else
                            {
                                k++;
                            }
                        }
                        // Two line breaks separate the cage details from the messages, and only
                        // when at least one message remains, so a wall without messages gets no
                        // extra blank space.
                        if (messages.Count > 0)
                        {
                            paragraphDet += "<text:line-break/>\r\n<text:line-break/>\r\n";
                        }

                        foreach (string message in messages)
                        {
                            paragraphDet += TAB_CHARACTER + message + NEW_LINE_CHARACTER;
                        }

                        // The cage paragraph is appended even when it holds only the title, for
                        // example when the cage has no segment length and no longitudinal
                        // reinforcements.
                        text += CreateTextParagraph(paragraphDet);
                    }

                    // Sezione parete
                    if (reportOptions.InsertSectionDescription &&
                        wBSE.GetSection() != null)
                    {
                        // The section paragraph starts with the section name. Equivalent area and
                        // inertia follow, then a branch chosen by the section kind: sheet pile,
                        // generic, or concrete with optional steel and lagging.
                        GeneralSection section = wBSE.GetSection();
                        paragraphSec += ReportWizardRes.Section + " : " + section.Name + NEW_LINE_CHARACTER;
                        // The equivalent area per unit length has the dimension of a length, which
                        // is why the formula result is wrapped in PhysicalLength to get a unit
                        // label. It is written only when the value is present.
                        PhysicalLength x = new PhysicalLength(FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(section));
                        if (x != null && x.Value.HasValue)
                        {
                            paragraphSec += TAB_CHARACTER + ReportWizardRes.EquivalentArea + " : " +
                                x.Value.ToString() + " " + x.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                        }

                        PhysicalMomentOfInertiaPerUnit y = FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(section);
                        if (y != null && y.Value.HasValue)
                        {
                            // The equivalent inertia is rounded to four decimals; for example,
                            // 0.000123456 becomes 0.0001 and 1.23456 becomes 1.2346. Its unit
                            // label goes through FormatText before it is added.
                            paragraphSec += TAB_CHARACTER + ReportWizardRes.EquivalenteInertia + " : " +
                            Math.Round(y.Value.Value, 4).ToString() + " " + FormatText(y.UomLabelOfCurrentUomSystem) + NEW_LINE_CHARACTER;
                        }

                        // The sheet-pile check comes before the section-type check, so a
                        // sheet-pile section reports only its profile code, and only when a
                        // profile is set. Concrete, steel and lagging details are not reported for
                        // it.
                        if (section.IsSheetPile)
                        {
                            if (section.SheetPileProfile != null)
                            {
                                paragraphSec += TAB_CHARACTER + ReportWizardRes.SheetPileProfile + " : "
                                    + section.SheetPileProfile.Code + NEW_LINE_CHARACTER;
                            }
                        }
                        else if (section.SectionType == WallSectionTypeEnum.GENERIC)
                        {
                            // Generic sections report only their custom material name;
                            // CustomMaterial is dereferenced without a null check.
                            paragraphSec += TAB_CHARACTER + ReportWizardRes.Material + " : " + section.CustomMaterial.Name +
                                NEW_LINE_CHARACTER;
                        }
                        else
                        {
                            // Every remaining section is treated as concrete: its material and
                            // concrete section type name are always written, and the type decides
                            // whether spacing and diameter or thickness follow.
                            paragraphSec += TAB_CHARACTER + ReportWizardRes.ConcreteMaterial + " : " + section.ConcreteMaterial.Name +
                                NEW_LINE_CHARACTER;

                            paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.SectionType + " : " + section.ConcreteSectionType.ToString() + NEW_LINE_CHARACTER;

                            // Non-Solid, non-Tshape types report spacing and diameter, each only
                            // when set; Solid and Tshape report thickness instead.
                            if (section.ConcreteSectionType != ConcreteSectionTypeEnum.Solid &&
                                section.ConcreteSectionType != ConcreteSectionTypeEnum.Tshape)
                            {
                                if (section.ConcreteSpacing != null &&
                                    section.ConcreteSpacing.Value.HasValue)
                                {
                                    paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Spacing + " : " +
                                       section.ConcreteSpacing.Value.ToString() + " " +
                                       section.ConcreteSpacing.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                }
                                if (section.ConcreteDiameter != null &&
                                    section.ConcreteDiameter.Value.HasValue)
                                {
                                    paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Diameter + " : " +
                                       section.ConcreteDiameter.Value.ToString() + " " +
                                       section.ConcreteDiameter.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                }                                   
                            }
                            else
                            {
                                if (section.ConcreteThickness != null &&
                                    section.ConcreteThickness.Value.HasValue)
                                {
                                    paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Thickness + " : " +
                                        section.ConcreteThickness.Value.ToString() + " " +
                                        section.ConcreteThickness.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                }
                            }                                

                            // Effectiveness for stiffness is reported for every concrete section
                            // that has a value, whatever its concrete type.
                            if (section.ConcreteEffectivenessForStiffness != null &&
                                section.ConcreteEffectivenessForStiffness.Value.HasValue)
                            {
                                paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Effectiveness + " : " +
                                    section.ConcreteEffectivenessForStiffness.Value.ToString() + " " +
                                    section.ConcreteEffectivenessForStiffness.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                            }

                            // The steel block runs only when a steel section type other than None
                            // is set. Its material name is always written.
                            if (section.SteelSectionType != SteelSectionTypeEnum.None)
                            {
                                paragraphSec += TAB_CHARACTER + ReportWizardRes.SteelMaterial + " : "
                                    + section.SteelMaterial.Name + NEW_LINE_CHARACTER;

                                // Without a catalog steel section, a dimension string is built
                                // from the O diameter, and for type O the thickness is appended
                                // after an "x". For example, a diameter of 600 and a thickness of
                                // 10 give "600x10", while a BAR of diameter 40 gives "40". With a
                                // catalog section, its code is written instead.
                                if (section.SteelSection == null)
                                {
                                    string profileDim = section.SteelODiameter.Value.Value.ToString();
                                    if (section.SteelSectionType == SteelSectionTypeEnum.O)
                                    {
                                        profileDim += "x" + section.SteelOThickness.Value.Value.ToString();
                                    }
                                    
                                    paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Section + " : "
                                        + profileDim + NEW_LINE_CHARACTER;
                                }
                                else
                                {
                                    paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Section + " : "
                                    + section.SteelSection.Code + NEW_LINE_CHARACTER;
                                }
                                paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.SectionType + " : "
                                    + section.SteelSectionType.ToString() + NEW_LINE_CHARACTER;

                                if (section.SteelSpacing != null &&
                                    section.SteelSpacing.Value.HasValue)
                                {
                                    paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Spacing + " : " +
                                        section.SteelSpacing.Value.ToString() + " " +
                                        section.SteelSpacing.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                }

                                // O and BAR sections also list their diameter, and O sections
                                // their thickness, each only when set.
                                if (section.SteelSectionType == SteelSectionTypeEnum.O ||
                                    section.SteelSectionType == SteelSectionTypeEnum.BAR)
                                {
                                    if (section.SteelSectionType == SteelSectionTypeEnum.O && 
                                        section.SteelOThickness != null &&
                                        section.SteelOThickness.Value.HasValue)
                                    {
                                        paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Thickness + " : " +
                                        section.SteelOThickness.Value.ToString() + " " +
                                        section.SteelOThickness.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                    }
                                    
                                    if (section.SteelODiameter != null &&
                                        section.SteelODiameter.Value.HasValue)
                                    {
                                        paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Diameter + " : " +
                                            section.SteelODiameter.Value.ToString() + " " +
                                            section.SteelODiameter.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                    }
                                }
                                // For CC sections the S dimension is labelled with the
                                // wall-sections catalog resource, not a report-wizard resource.
                                if (section.SteelSectionType == SteelSectionTypeEnum.CC &&
                                    section.SteelS != null &&
                                    section.SteelS.Value.HasValue)
                                {
                                    paragraphSec += "<text:tab/><text:tab/>" + ParatiePlusLocalization.WallSectionsCatalogRes.SteelProfile_CC_S 
                                        + " : " + section.SteelS.Value.ToString() + " " +
                                        section.SteelS.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                }
                            }

                            // Lagging material is chosen by the lagging material type, and the
                            // matching material must be set. A type with no matching non-null
                            // material writes no material line, but thickness and placement are
                            // still considered.
                            if (section.HasLagging)
                            {
                                if (section.LaggingMaterialType == LaggingMaterialTypeEnum.CONCRETE &&
                                        section.LaggingConcreteMaterial != null)
                                {
                                    paragraphSec += TAB_CHARACTER + ReportWizardRes.LaggingMaterial + " : " +
                                        section.LaggingConcreteMaterial.Name + NEW_LINE_CHARACTER;
                                }
                                else if (section.LaggingMaterialType == LaggingMaterialTypeEnum.WOOD &&
                                    section.LaggingWoodMaterial != null)
                                {
                                    paragraphSec += TAB_CHARACTER + ReportWizardRes.LaggingMaterial + " : " +
                                        section.LaggingWoodMaterial.Name + NEW_LINE_CHARACTER;
                                }

                                if (section.LaggingThickness != null)
                                {
                                    paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Thickness + " : " +
                                            section.LaggingThickness.Value.ToString() + " " +
                                            section.LaggingThickness.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                                }
                                // Each of the five known placements maps to its own localized
                                // text. Any other value falls to default and writes no placement
                                // line.
                                switch (section.LaggingPlacement)
                                {
                                    case LaggingPlacementTypeEnum.LEFT_INNER:
                                        paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Placement + " : " +
                                            ReportWizardRes.InLeft + NEW_LINE_CHARACTER;
                                        break;
                                    case LaggingPlacementTypeEnum.LEFT_OUTER:
                                        paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Placement + " : " +
                                            ReportWizardRes.OutLeft + NEW_LINE_CHARACTER;
                                        break;
                                    case LaggingPlacementTypeEnum.RIGHT_INNER:
                                        paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Placement + " : " +
                                            ReportWizardRes.InRight + NEW_LINE_CHARACTER;
                                        break;
                                    case LaggingPlacementTypeEnum.RIGHT_OUTER:
                                        paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Placement + " : " +
                                            ReportWizardRes.OutRight + NEW_LINE_CHARACTER;
                                        break;
                                    case LaggingPlacementTypeEnum.MIDDLE:
                                        paragraphSec += "<text:tab/><text:tab/>" + ReportWizardRes.Placement + " : " +
                                            ReportWizardRes.Middle + NEW_LINE_CHARACTER;
                                        break;
                                    default:
                                        break;
                                }
                            }                            
                        }

                        // The section paragraph is appended even when only the name line was
                        // produced.
                        text += CreateTextParagraph(paragraphSec);

                        // The image is produced only when the section description is also enabled,
                        // because this check is nested inside that block.
                        if (reportOptions.InsertImageSection)
                        {
                            // The preview is sized to a fixed width and height and redrawn from a
                            // transfer object built from the section before it is rendered.
                            WallSectionPreview v = new WallSectionPreview();
                            v.SetDimension(214.18582700000002, 380.991496);
                            v.Redraw(GeneralSectionTO.CreateTO(section));
                            // Sheet piles render at 0.3 scale and all other sections at 0.5.
                            double scale = 0.5;
                            if (section.IsSheetPile)
                            {
                                scale = 0.3;
                            }
                            // Rebars are left out of the picture for Tangent and Secant concrete
                            // sections. Sheet piles and every other concrete type draw them.
                            bool doNotDrawRebar = false;
                            if (!section.IsSheetPile)
                            {
                                if (section.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent ||
                                    section.ConcreteSectionType == ConcreteSectionTypeEnum.Secant)
                                {
                                    doNotDrawRebar = true;
                                }
                            }
                            double width = 0;
                            double height = 0;
                            // GetPngImage returns the PNG bytes and writes the image width and
                            // height through the ref arguments; those sizes are then passed to
                            // CreateImage. A null result skips the file, the counter and the path
                            // entry.
                            byte[] res = v.GetPngImage(scale, doNotDrawRebar, ref width, ref height);
                            if (res != null)
                            {
                                // The counter is advanced before the name is built. For example,
                                // imageCount = 0 on entry gives img_1.png, and the next image gets
                                // img_2.png, so names stay unique across the whole report.
                                imageCount = imageCount + 1;

                                string path = Path.Combine(tempFolder, PREFIX_IMG
                                                    + imageCount.ToString() + SUFFIX_IMG);
                                // FileMode.Create replaces any file already at that path. The
                                // using block disposes the writer and its stream, so the file is
                                // closed before its path is recorded.
                                using (BinaryWriter sw =
                                            new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.ReadWrite)))
                                {
                                    sw.Write(res);
                                }

                                // The markup refers to the image by its bare file name, while
                                // pathImageList receives the full path in tempFolder.
                                text += CreateImage(PREFIX_IMG + imageCount.ToString() +
                                                    SUFFIX_IMG, width, height);                                

                                pathImageList.Add(Path.Combine(tempFolder, PREFIX_IMG
                                                    + imageCount.ToString() + SUFFIX_IMG));
                            }
                            // The page break is added after every image attempt, even when no PNG
                            // was produced, so each wall's section block ends on its own page.
                            text += CreateBreakPage(false);
                        }
                    }
                }
            }

            // The caller gets the text together with the updated lev1, imageCount and
            // pathImageList.
            return text;
        }
    }
}
