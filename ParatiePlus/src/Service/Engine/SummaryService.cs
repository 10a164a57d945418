/*
 * Builds a plain-text summary of the extreme results for one design section. It covers wall
 * displacements and earth-pressure ratios, then wall-element, tieback, uniaxial support, strut and
 * slab maxima, each tagged with the design assumption and stage where it occurs. GetSummaryText
 * first calls Init to create the two wall entries, then fill, whose six methods scan every active
 * assumption (or only the chosen one) and every stage through the analysis and verification
 * services, keeping running extremes in instance lists. GetSummaryText then walks those lists in a
 * fixed order and appends tab-aligned lines with units, adding a warning suffix from panic when a
 * verification ratio reaches its limit. Because the lists are instance state shared by the fill
 * and print steps, they are rebuilt before each print, and calls on one instance must not overlap.
 */
using log4net;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.TransferObject.Results;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using VerificationModule.Output;
using VerificationModule.Result;
using VerificationModule.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Every summary value here comes from a running extreme. A field starts at the value its
    /// summary object gives it. It is replaced whenever a result point compares greater than or
    /// equal to it (less than or equal for minima), and at the same time the Z position and an
    /// indicator string naming the assumption and stage are stored. GetSummaryText reads those
    /// fields and prints one line per extreme.
    /// </summary>
    public class SummaryService : ISummaryService
    {
        /// <summary>
        /// Logger shared by all instances. In this class it receives the debug timing report
        /// written at the end of fillbeams.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SummaryService));

        /// <summary>
        /// Set by Init from the design section passed to GetSummaryText, so it holds the Id of the
        /// section from the most recent call.
        /// </summary>
        private int _designSectionId;

        /// <summary>
        /// Every service is reached through ServiceLocator, so the constructor takes no
        /// dependencies. No summary list exists until GetSummaryText runs Init and fill.
        /// </summary>
        public SummaryService() { }

        /// <summary>
        /// There is one summary list per element kind, filled by the matching fill method and read
        /// only by GetSummaryText. After Init the wall list always has two entries. The other five
        /// lists are set to null when the project or section has none of that kind, and
        /// GetSummaryText checks for null and for empty before printing each one. All six are
        /// overwritten on every call.
        /// </summary>
        private List<OverallWallResultSummary> walloveralllist { get; set; }
        /// <summary>
        /// Wall-element summaries, one per element of this design section, in the order the
        /// wall-element service returned the elements.
        /// </summary>
        private List<OverallWallElementResultSummary> beamoveralllist { get; set; }
        /// <summary>
        /// Tieback summaries for every tieback in the project. The printing loop filters them by
        /// wall.
        /// </summary>
        private List<OverallTiebackResultSummary> tiebackoveralllist { get; set; }
        /// <summary>
        /// Springs, rakers, fixed supports and annular rings share this list, added group by group.
        /// When printed they are told apart by element type.
        /// </summary>
        private List<OverallUniaxialSupportResultSummary> uniaxialsupportoveralllist { get; set; }
        /// <summary>
        /// Strut summaries for every strut in the project. They are printed once, after both walls,
        /// with no wall filter.
        /// </summary>
        private List<OverallTrussElementResultSummary> trussoveralllist { get; set; }
        /// <summary>
        /// Slab summaries. The list holds only slabs whose summary passed IsValid in fillSlabs.
        /// </summary>
        private List<OverallSlabElementResultSummary> slaboveralllist { get; set; }
        /// <summary>
        /// Builds the whole summary text. A null CurrDA means all active design assumptions are
        /// summarised; otherwise only CurrDA is. Every fill method applies the same filter, so all
        /// sections of the text cover the same set of assumptions.
        /// </summary>
        public string GetSummaryText(DesignSection DS, DesignAssumption CurrDA)
        {
            // Init resets the wall list on every call. The other lists are fully reassigned,
            // either new or null, by their fill methods, so no result from an earlier call leaks
            // into this one.
            Init(DS);

            // Each indicator string is compared against indicatedvalue. An indicator still equal
            // to it, or null where that is also checked, means no result point updated that
            // extreme, so the matching optional line is left out.
            var indicatedvalue = string.Empty;

            // Every appended line starts with this newline instead of ending with one. Two in a
            // row give the blank line that separates sections.
            var space = "\n";
            string allsummary = string.Empty;
            string windowheader = string.Empty;

            // All three warning limits are 1, so panic flags any ratio of 1 or more and never adds
            // its "( >limit)" prefix in this text. Wall-element and waler ratios use the beam
            // limit. Tieback, strut and slab ratios use the safety limit. Earth-pressure ratios
            // use the stw limit.
            double ratiowarning_beam = 1;
            double ratiowarning_safety = 1;
            double ratiowarning_stw = 1;

            // A null CurrDA selects the all-assumptions header. Otherwise the single-assumption
            // header is followed by the name in angle brackets: an assumption named DA2 gives the
            // header, then " <DA2>".
            if(CurrDA==null)
            {
                windowheader = OverallSummaryRes.WindowHdAll;
            }
            else
            {
                windowheader = OverallSummaryRes.WindowHdSingle+" <"+CurrDA.Name+">";
            }
            allsummary = windowheader + space;
            

            string Displayunit = string.Empty;

            // Unit labels are read once per call from the current unit system, so the whole text
            // uses one set of labels. The length label follows every Z position and every spacing
            // or radius value.
            string m_unit = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string kNm_unit = UomSystem.GetUomLabel(PhysicalTypeEnum.MOMENT, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string kN_unit = UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            string kNbym_unit = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            if (Displayunit == string.Empty)
            {
                // The displacement unit is taken from the first design assumption's X service,
                // whichever assumption is being summarised. This requires DesignAssumptionList to
                // hold at least one entry.
                Displayunit = ServiceLocator.AnalysisService
                    .GetParatieDisplacementResultService(DS, DS.DesignAssumptionList[0], ParatieAnalysis.Result.ResultType.DISPLACEMENT, true)
                    .GetDisplacementUom();
            }

            // crackUnit wraps the crack-width label in square brackets: a label L becomes "[L]".
            // It is placed before the crack value on the crack line.
            string crackUnit = string.Empty;
            if (crackUnit == string.Empty)
            {
                string usl_unit = string.Empty;
                string ausl_unit = string.Empty;
                VerificationUtils.getStirrupsAreaCrackWidthLabel(ref ausl_unit, ref usl_unit);
                // Only the crack-width label is used. The stirrup-area label is requested because
                // the helper fills both by reference.
                crackUnit = "[" + usl_unit + "]";
            }

            // fill must come after Init, because fillOverallWallResultSummary writes into the two
            // wall entries that Init has just created. The unit labels above do not depend on
            // fill.
            fill(DS, CurrDA);

            // The combined-element warning is printed once, above all wall sections, when either
            // wall has combined wall elements in this design section.
            if (ServiceLocator.CombinedWallElementService.ArePresentCombinedWallElementByWallIdAndDSId(DS, DS.WallLeft.Id) ||
                (DS.WallRight != null && ServiceLocator.CombinedWallElementService.ArePresentCombinedWallElementByWallIdAndDSId(DS, DS.WallRight.Id)))
            {
                // The combined-element warning stands on its own line, with a newline before and
                // after it, and comes before either wall header.
                allsummary += space + OverallSummaryRes.Warning + space;
            }

            // Same left-then-right order as Init and fillOverallWallResultSummary. A missing or
            // disabled wall prints nothing, including its beams, tiebacks and supports.
            for (int i = 0; i < 2; i++)
            {
                // count is declared per side and reused by the beam, tieback and support sections
                // below. Each section resets it before its own loop.
                int count = 0;
                // i = 0 is the left wall and i = 1 the right wall. These are the same indices Init
                // used when it created walloveralllist.
                Wall CurrentWall = (i < 1) ? DS.WallLeft : DS.WallRight;


                if (CurrentWall != null)
                {
                    if (CurrentWall.IsEnabled)
                    {
                        // Each wall entry holds a reference to its wall, so the lines for the left
                        // wall come from the entry created for WallLeft and those for the right
                        // wall from the entry for WallRight.
                        foreach (OverallWallResultSummary wallsummary in walloveralllist)
                        {
                            if (wallsummary.wall == CurrentWall)
                            {
                                // When any slave extreme exists, the master lines are padded with
                                // spaces as wide as the slave label. This keeps the unit columns
                                // of master and slave lines aligned.
                                string tindicator_max = (wallsummary.Sslavedmax != indicatedvalue || wallsummary.Sslavedmin != indicatedvalue) ? " " + OverallSummaryRes.SlaveNodes : "";

                                // This header is the entry GetHeaderList reports as Wall followed
                                // by " <". The wall name is closed with "> ***", and the
                                // displacement remark follows on the same line.
                                allsummary += space + space + OverallSummaryRes.Wall + " <" + CurrentWall.Name + "> *** " + OverallSummaryRes.DisplacementRemark + space + space; ;


                                // Master extremes are printed only when their indicator was set,
                                // that is, when at least one point updated them. The slave checks
                                // below compare only against the empty string.
                                if (wallsummary.Sdmin != indicatedvalue && wallsummary.Sdmin != null)
                                {
                                    // Master lines are padded with spaces(tindicator_max.Length).
                                    // When no slave extreme exists, tindicator_max is empty, its
                                    // length is 0, and no padding is added. Values are rounded to
                                    // 2 decimals.
                                    allsummary += space + "\t" + OverallSummaryRes.MinLatDisp + spaces(tindicator_max.Length) + " [" + Displayunit + "] \t" + Math.Round(wallsummary.ydmin, 2)
                                        + "\t Z = " + Math.Round(wallsummary.zydmin, 2) + " " + m_unit + "\t" + wallsummary.Sdmin;
                                }
                                if (wallsummary.Sdmax != indicatedvalue && wallsummary.Sdmax != null)
                                {
                                    allsummary += space + "\t" + OverallSummaryRes.MaxLatDisp + spaces(tindicator_max.Length) + " [" + Displayunit + "] \t" + Math.Round(wallsummary.ydmax, 2)
                                        + "\t Z = " + Math.Round(wallsummary.zydmax, 2) + " " + m_unit + "\t" + wallsummary.Sdmax;
                                }

                                // Slave lines put the slave label where master lines have padding.
                                // A master line and a slave line therefore have the same width
                                // before the unit bracket.
                                if (wallsummary.Sslavedmin != indicatedvalue)
                                {
                                    allsummary += space + "\t" + OverallSummaryRes.MinLatDisp + tindicator_max + " [" + Displayunit + "] \t" + Math.Round(wallsummary.slaveydmin, 2)
                                         + "\t Z = " + Math.Round(wallsummary.slavezydmin, 2) + " " + m_unit + "\t" + wallsummary.Sslavedmin;
                                }
                                if (wallsummary.Sslavedmax != indicatedvalue)
                                {
                                    allsummary += space + "\t" + OverallSummaryRes.MaxLatDisp + tindicator_max + " [" + Displayunit + "] \t" + Math.Round(wallsummary.slaveydmax, 2)
                                        + "\t Z = " + Math.Round(wallsummary.slavezydmax, 2) + " " + m_unit + "\t" + wallsummary.Sslavedmax;
                                }

                                // Vertical displacement lines depend on the same ZDofActive flag
                                // that makes fillOverallWallResultSummary collect vertical
                                // results. With the flag off, these fields are never read.
                                if (DS.AnalysisProperty.ZDofActive)
                                {
                                    if (wallsummary.Szdmin != indicatedvalue && wallsummary.Szdmin != null)
                                    {
                                        allsummary += space + "\t" + OverallSummaryRes.MinVertDisp + spaces(tindicator_max.Length) + " [" + Displayunit + "] \t" + Math.Round(wallsummary.zdmin, 2)
                                            + "\t Z = " + Math.Round(wallsummary.zzdmin, 2) + " " + m_unit + "\t" + wallsummary.Szdmin;
                                    }
                                    if (wallsummary.Szdmax != indicatedvalue && wallsummary.Szdmax != null)
                                    {
                                        allsummary += space + "\t" + OverallSummaryRes.MaxVertDisp + spaces(tindicator_max.Length) + " [" + Displayunit + "] \t" + Math.Round(wallsummary.zdmax, 2)
                                            + "\t Z = " + Math.Round(wallsummary.zzdmax, 2) + " " + m_unit + "\t" + wallsummary.Szdmax;
                                    }
                                    if (wallsummary.Sslavezdmin != indicatedvalue)
                                    {
                                        allsummary += space + "\t" + OverallSummaryRes.MinVertDisp + tindicator_max + " [" + Displayunit + "] \t" + Math.Round(wallsummary.slavezdmin, 2)
                                            + "\t Z = " + Math.Round(wallsummary.slavezzdmin, 2) + " " + m_unit + "\t" + wallsummary.Sslavezdmin;
                                    }
                                    if (wallsummary.Sslavezdmax != indicatedvalue)
                                    {
                                        allsummary += space + "\t" + OverallSummaryRes.MaxVertDisp + tindicator_max + " [" + Displayunit + "] \t" + Math.Round(wallsummary.slavezdmax, 2)
                                            + "\t Z = " + Math.Round(wallsummary.slavezzdmax, 2) + " " + m_unit + "\t" + wallsummary.Sslavezdmax;
                                    }
                                }

                                // Thrust ratio lines are always printed for an enabled wall, even
                                // when no stage had a nonzero allowable thrust. In that case the
                                // initial values appear.
                                allsummary += space + "\t" + OverallSummaryRes.MaxThrustRatio + " " +
                                       OverallSummaryRes.LeftSide + "\t" + Math.Round(wallsummary.leftkpratio, 2) + "\t" + wallsummary.Sleftkpratio +
                                        " " + panic(wallsummary.leftkpratio, ratiowarning_stw);
                                // Left and right ratios are rounded to 2 decimals. Each is
                                // followed by its indicator and, when the ratio is 1 or more, by
                                // the warning. For example 0.95 prints no warning, while 1.0
                                // prints one.
                                allsummary += space + "\t" + OverallSummaryRes.MaxThrustRatio + " " +
                                       OverallSummaryRes.RightSide + "\t" + Math.Round(wallsummary.rightkpratio, 2) + "\t" + wallsummary.Srightkpratio +
                                        " " + panic(wallsummary.rightkpratio, ratiowarning_stw);
                            }
                        }


                        if (beamoveralllist != null && beamoveralllist.Count > 0)
                        {
                            // count is shared across sections and reset for each one, so a section
                            // header is printed only before its first matching element and never
                            // for a wall with none.
                            count = 0;
                            foreach (OverallWallElementResultSummary beamsummary in beamoveralllist)
                            {
                                // Only wall elements whose Wall is the current side are printed,
                                // so an element on a disabled or missing wall never appears.
                                if (beamsummary.element.Wall == CurrentWall)
                                {
                                    count++;
                                    // count <= 1 is true only for the first match, so the header
                                    // appears once per wall.
                                    if (count <= 1)
                                    {
                                        allsummary += space + space + "\t" + OverallSummaryRes.BeamHeader;
                                    }
                                    // The first line of each element carries its name. Moment and
                                    // shear are rounded to 2 decimals, and each value is followed
                                    // by its Z position, the length label and the assumption and
                                    // stage indicator.
                                    allsummary += space + "\t" + beamsummary.element.Name + "\t" + OverallSummaryRes.BeamMaxbmom + " [" + kNm_unit + "]\t" + Math.Round(beamsummary.bmax, 2)
                                        + "\t Z = " + Math.Round(beamsummary.zbmax, 2) + " " + m_unit + "\t" + beamsummary.Sbmax;
                                    // Continuation lines are indented by the element name's
                                    // length, so the values line up under the first line of that
                                    // element.
                                    allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\t" + OverallSummaryRes.BeamMaxshear + " [" + kN_unit + "]\t\t" + Math.Round(beamsummary.vmax, 2)
                                        + "\t Z = " + Math.Round(beamsummary.zvmax, 2) + " " + m_unit + "\t" + beamsummary.Svmax;
                                    // Hoop force lines appear only for axisymmetric sections.
                                    // fillbeams reads and tracks hoop results for every section
                                    // either way.
                                    if (DS.Axisymm)
                                    {
                                        allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\t" + OverallSummaryRes.BeamMaxHoop + " [" + kN_unit + "]\t\t" + Math.Round(beamsummary.hmax, 2)
                                            + "\t Z = " + Math.Round(beamsummary.zhmax, 2) + " " + m_unit + "\t" + beamsummary.Shmax;
                                    }
                                    // Verification lines appear only when that check produced at
                                    // least one result; an unset indicator hides the line.
                                    if (beamsummary.Scaver_bmax != indicatedvalue)
                                    {
                                        // Ratios are rounded to 3 decimals and forces to 2. panic
                                        // adds the warning when the ratio is 1 or more, because
                                        // ratiowarning_beam is 1.
                                        allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\t" + OverallSummaryRes.BeamCaverBratio + "  " + Math.Round(beamsummary.caver_bmax, 3)
                                            + "\t Z = " + Math.Round(beamsummary.zcaver_bmax, 2) + " " + m_unit + "\t" + beamsummary.Scaver_bmax
                                            + " " + panic(beamsummary.caver_bmax, ratiowarning_beam);
                                    }

                                    // The shear ratio uses the same beam limit as bending.
                                    // fillbeams decides which shear entry of each verification
                                    // point supplies it.
                                    if (beamsummary.Scaver_vmax != indicatedvalue)
                                    {
                                        allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\t" + OverallSummaryRes.BeamCaverVratio + "  " + Math.Round(beamsummary.caver_vmax, 3)
                                            + "\t Z = " + Math.Round(beamsummary.zcaver_vmax, 2) + " " + m_unit + "\t" + beamsummary.Scaver_vmax
                                            + " " + panic(beamsummary.caver_vmax, ratiowarning_beam);
                                    }

                                    // The two SLS lines start with a literal "SLS " before the
                                    // localised label. Like the other verification ratios, they
                                    // are rounded to 3 decimals.
                                    if (beamsummary.Scaver_safetyconcrete_max != indicatedvalue)
                                    {
                                        allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\tSLS " + OverallSummaryRes.Caver_SLS_safetyconcrete_max + "  " + Math.Round(beamsummary.caver_safetyconcrete_max, 3)
                                            + "\t Z = " + Math.Round(beamsummary.zcaver_safetyconcrete_max, 2) + " " + m_unit + "\t" + beamsummary.Scaver_safetyconcrete_max
                                            + " " + panic(beamsummary.caver_safetyconcrete_max, ratiowarning_beam);
                                    }

                                    if (beamsummary.Scaver_safetyrebar_max != indicatedvalue)
                                    {
                                        allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\tSLS " + OverallSummaryRes.Caver_SLS_safetyrebar_max + "  " + Math.Round(beamsummary.caver_safetyrebar_max, 3)
                                            + "\t Z = " + Math.Round(beamsummary.zcaver_safetyrebar_max, 2) + " " + m_unit + "\t" + beamsummary.Scaver_safetyrebar_max
                                            + " " + panic(beamsummary.caver_safetyrebar_max, ratiowarning_beam);
                                    }

                                    if (beamsummary.Scaver_crackmax != indicatedvalue)
                                    {
                                        // Crack width has no warning threshold; only the value and
                                        // its location are printed.
                                        allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\t" + OverallSummaryRes.BeamCaverCrack + "  " + crackUnit + " " + Math.Round(beamsummary.caver_crackmax, 3)
                                            + "\t Z = " + Math.Round(beamsummary.zcaver_crackmax, 2) + " " + m_unit + "\t" + beamsummary.Scaver_crackmax;
                                    }

                                    // Steel verification ratios are printed after the concrete
                                    // ones. Label and value are separated by one space here, not
                                    // two.
                                    if (beamsummary.Sstw_bmax != indicatedvalue)
                                    {
                                        allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\t" + OverallSummaryRes.BeamStwBratio + " " + Math.Round(beamsummary.stw_bmax, 3)
                                            + "\t Z = " + Math.Round(beamsummary.zstw_bmax, 2) + " " + m_unit + "\t" + beamsummary.Sstw_bmax
                                            + " " + panic(beamsummary.stw_bmax, ratiowarning_beam);
                                    }
                                    if (beamsummary.Sstw_vmax != indicatedvalue)
                                    {
                                        allsummary += space + "\t" + spaces(beamsummary.element.Name.Length) + "\t" + OverallSummaryRes.BeamStwVratio + " " + Math.Round(beamsummary.stw_vmax, 3)
                                           + "\t Z = " + Math.Round(beamsummary.zstw_vmax, 2) + " " + m_unit + "\t" + beamsummary.Sstw_vmax
                                            + " " + panic(beamsummary.stw_vmax, ratiowarning_beam);
                                    }

                                }
                            }
                        }


                        if (tiebackoveralllist != null && tiebackoveralllist.Count > 0)
                        {
                            count = 0;

                            foreach (OverallTiebackResultSummary tiebacksummary in tiebackoveralllist)
                            {
                                // The tieback list covers the whole project, so this filter keeps
                                // only tiebacks on the current side. Tiebacks attached to no wall
                                // are never printed.
                                if (tiebacksummary.element.Wall == CurrentWall)
                                {
                                    count++;
                                    if (count <= 1)
                                    {
                                        allsummary += space + space + "\t" + OverallSummaryRes.Tiebackheader;
                                    }
                                    // The tieback force is multiplied by the horizontal spacing
                                    // when printed. The label "(1 / s)" shows that spacing. For
                                    // example fmax 50 with spacing 2.5 prints 125.
                                    double factor = tiebacksummary.element.HorizontalSpacing.Value.Value;
                                    // factor_string shows the spacing rounded to 2 decimals,
                                    // followed by the length label. A spacing of 2.5 reads " ( 1 /
                                    // 2.5 " plus the label and ")".
                                    string factor_string = " ( 1 / " + Math.Round(factor, 2) + " " + m_unit + ")";
                                    // The printed force is the stored absolute maximum times the
                                    // spacing, rounded to 2 decimals after the multiplication.
                                    allsummary += space + "\t" + tiebacksummary.element.Name + factor_string + "\t " +
                                        OverallSummaryRes.TiebackFmax + " [" + kNbym_unit + "]\t" + Math.Round(tiebacksummary.fmax * factor, 2) + "\t" + tiebacksummary.Sfmax;
                                    if (tiebacksummary.SGEO_ratio_max != indicatedvalue)
                                    {
                                        // Continuation lines are padded by the name length plus
                                        // the factor_string length. Their values therefore start
                                        // after the spacing note of the first line.
                                        allsummary += space + "\t" + spaces(tiebacksummary.element.Name.Length + factor_string.Length)
                                                       + "\t " + OverallSummaryRes.TiebackGeoR + "\t" + Math.Round(tiebacksummary.GEO_ratio_max, 2) + "\t" + tiebacksummary.SGEO_ratio_max
                                                        + " " + panic(tiebacksummary.GEO_ratio_max, ratiowarning_safety);
                                    }
                                    if (tiebacksummary.SSTR_ratio_max != indicatedvalue)
                                    {
                                        allsummary += space + "\t" + spaces(tiebacksummary.element.Name.Length + factor_string.Length)
                                                       + "\t " + OverallSummaryRes.TiebackStrR + "\t" + Math.Round(tiebacksummary.STR_ratio_max, 2) + "\t" + tiebacksummary.SSTR_ratio_max
                                                        + " " + panic(tiebacksummary.STR_ratio_max, ratiowarning_safety);
                                    }
                                    // The waler block depends on the tieback's HasWaler flag, the
                                    // same flag fillTiebacks checks before it collects any waler
                                    // ratio.
                                    if (tiebacksummary.element.HasWaler)
                                    {
                                        if (tiebacksummary.Swaler_ratio_max != indicatedvalue)
                                        {
                                            allsummary += space + "\t" + spaces(tiebacksummary.element.Name.Length + factor_string.Length) +
                                                          "\t " + OverallSummaryRes.WalerHead + ":" + OverallSummaryRes.WalerRatiomax +
                                                           "\t" + Math.Round(tiebacksummary.waler_ratio_max, 2) + "\t" + tiebacksummary.Swaler_ratio_max
                                                        + " " + panic(tiebacksummary.waler_ratio_max, ratiowarning_beam);
                                        }
                                        // The waler details are appended to the end of the ratio
                                        // line, or to the force line when no waler ratio was
                                        // found. Waler.Section must be set whenever HasWaler is
                                        // true.
                                        Waler waler = tiebacksummary.element.Waler;
                                        // A concrete section reports its concrete material; any
                                        // other section type reports its steel material.
                                        string material_name = (waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR) ? waler.Section.ConcreteMaterial.Name : waler.Section.SteelMaterial.Name;
                                        allsummary += " (" + waler.Name + " " + waler.Section.Name + "-" + material_name + ")";
                                    }

                                }
                            }

                        }


                        if (uniaxialsupportoveralllist != null && uniaxialsupportoveralllist.Count > 0)
                        {
                            // The four passes print springs, rakers, fixed supports and annular
                            // rings as separate groups. Each group gets its own header, so element
                            // order in the list does not decide the print order.
                            for (int i1 = 0; i1 < 4; i1++)
                            {
                                string header_string = "";
                                switch (i1)
                                {
                                    case 0:
                                        // These group labels are literal and not localised, unlike
                                        // the other headers.
                                        header_string = "Spring";
                                        break;
                                    case 1:
                                        header_string = "Raker";
                                        break;
                                    case 2:
                                        header_string = "Fixed Support";
                                        break;
                                    case 3:
                                        header_string = "Annular Ring";
                                        break;
                                }

                                // count is reset for each of the four groups. Each group with at
                                // least one support on this wall gets its own header, and the
                                // header is placed before that group's first support.
                                count = 0;

                                foreach (OverallUniaxialSupportResultSummary unisupportsummary in uniaxialsupportoveralllist)
                                {
                                    // An annular ring matches only in an axisymmetric section.
                                    // Rings in a plane section are collected by
                                    // filluniaxialsupports but never printed.
                                    if ((i1 == 0 && unisupportsummary.element is Spring) || (i1 == 1 && unisupportsummary.element is Raker) ||
                                        (i1 == 2 && unisupportsummary.element is FixedSupport) || (i1 == 3 && unisupportsummary.element is AnnularRing && DS.Axisymm))
                                    {
                                        if (unisupportsummary.element.Wall == CurrentWall)
                                        {
                                            count++;
                                            if (count <= 1)
                                            {
                                                // This header follows a single newline, unlike the
                                                // beam and tieback headers, so no blank line
                                                // separates it from the line above.
                                                allsummary += space + "\t" + OverallSummaryRes.UniaxialHeader + " (" + header_string + ")";
                                            }
                                            allsummary += space + "\t" + unisupportsummary.element.Name + "\t " +
                                                OverallSummaryRes.UniaxialFmax + " [" + kN_unit + "]\t" + Math.Round(unisupportsummary.fmax, 2) + "\t" + unisupportsummary.Sfmax;
                                            // Only springs print a moment line, because
                                            // filluniaxialsupports collects mmax only for springs.
                                            if (unisupportsummary.element is Spring)
                                            {
                                                allsummary += space + "\t" + spaces(unisupportsummary.element.Name.Length) +
                                                              "\t " + OverallSummaryRes.UniaxialMmax + "[" + kNm_unit + "]\t" + Math.Round(unisupportsummary.mmax, 2) + "\t" + unisupportsummary.Smmax;
                                            }
                                            if (unisupportsummary.element is AnnularRing)
                                            {
                                                // The ring force is multiplied by the ring's X
                                                // value, used here as the radius R. For example
                                                // force 10 at R = 4 prints 40.
                                                double setback = unisupportsummary.element.X.Value.Value;
                                                allsummary += space + "\t" + spaces(unisupportsummary.element.Name.Length) +
                                                              "\t " + ResultsTableRes.GridHeader_HoopForce + "[" + kNbym_unit + "]\t" +
                                                              Math.Round(unisupportsummary.fmax * setback, 2) + "(R=" + Math.Round(setback, 2) + " " + m_unit + ")\t" + unisupportsummary.Smmax;
                                            }

                                            // Walers of uniaxial supports are looked up by WalerId
                                            // through WalerService, not through the element. Fixed
                                            // supports and rings never set HasWaler here, so they
                                            // never print this line.
                                            if (unisupportsummary.HasWaler && unisupportsummary.Swaler_ratio_max != indicatedvalue)
                                            {
                                                allsummary += space + "\t" + spaces(unisupportsummary.element.Name.Length) +
                                                                  "\t " + OverallSummaryRes.WalerHead + ":" + OverallSummaryRes.WalerRatiomax + "\t" + Math.Round(unisupportsummary.waler_ratio_max, 2)
                                                                  + "\t" + unisupportsummary.Swaler_ratio_max + " " + panic(unisupportsummary.waler_ratio_max, ratiowarning_beam);

                                                // The waler is looked up by the stored WalerId.
                                                // filluniaxialsupports copies that Id from the
                                                // support only when HasWaler is set and Waler is not
                                                // null.
                                                Waler waler = ServiceLocator.WalerService.GetWalerById(unisupportsummary.WalerId);
                                                string material_name = (waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR) ? waler.Section.ConcreteMaterial.Name : waler.Section.SteelMaterial.Name;
                                                allsummary += " (" + waler.Name + " " + waler.Section.Name + "-" + material_name + ")";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Struts and slabs are printed after both walls and are not filtered by wall. Every
            // strut and slab in the project appears once.
            if (trussoveralllist != null && trussoveralllist.Count > 0)
            {
                // This count is a new local for the strut section. The strut header is printed
                // once, before the first strut.
                int count = 0;

                foreach (OverallTrussElementResultSummary trusssummary in trussoveralllist)
                {
                    count++;
                    if (count <= 1)
                    {
                        // The strut header has no leading tab, so it starts at the left edge like
                        // the wall headers.
                        allsummary += space + space + OverallSummaryRes.Trussheader;
                    }
                    // Strut forces, both max and min, are scaled by horizontal spacing the same
                    // way as tieback forces.
                    double factor = trusssummary.element.HorizontalSpacing.Value.Value;
                    string factor_string = " ( 1 / " + Math.Round(factor, 2) + " " + m_unit + ")";
                    // Both the maximum and the minimum are multiplied by the same spacing factor.
                    // With spacing 2, an fmin of -40 prints -80.
                    allsummary += space + "\t" + trusssummary.element.Name + factor_string + "\t "
                        + OverallSummaryRes.TrussFmax + " [" + kNbym_unit + "]\t" + Math.Round(trusssummary.fmax * factor, 2) + "\t" + trusssummary.Sfmax;
                    allsummary += space + "\t" + spaces(trusssummary.element.Name.Length + factor_string.Length) + "\t "
                        + OverallSummaryRes.TrussFmin + " [" + kNbym_unit + "]\t" + Math.Round(trusssummary.fmin * factor, 2) + "\t" + trusssummary.Sfmin;

                    // A ratio of 0 hides the line. So does a ratio that was never set, which has
                    // no indicator string to check here.
                    if (trusssummary.caver_ratiomax > 0)
                    {
                        allsummary += space + "\t" + spaces(trusssummary.element.Name.Length + factor_string.Length) + "\t "
                            + OverallSummaryRes.TrussCaverRatio + "\t\t" + Math.Round(trusssummary.caver_ratiomax, 2) + "\t" + trusssummary.Scaver_ratiomax
                        + " " + panic(trusssummary.caver_ratiomax, ratiowarning_safety);
                        // This line requires the strut section to have a concrete material
                        // whenever a positive concrete ratio exists.
                        allsummary += space + "\t\t" + spaces(trusssummary.element.Name.Length + factor_string.Length) + "\t "
                            + trusssummary.element.Section.Name + "-" + trusssummary.element.Section.ConcreteMaterial.Name;
                    }
                    // A positive steel ratio adds a line with the section name and its steel
                    // material name, so such a strut needs SteelMaterial set on its section.
                    if (trusssummary.stw_ratiomax > 0)
                    {
                        allsummary += space + "\t" + spaces(trusssummary.element.Name.Length + factor_string.Length) + "\t "
                            + OverallSummaryRes.TrussStwRatio + "\t\t" + Math.Round(trusssummary.stw_ratiomax, 2) + "\t" + trusssummary.Sstw_ratiomax
                        + " " + panic(trusssummary.stw_ratiomax, ratiowarning_safety);
                        allsummary += space + "\t\t" + spaces(trusssummary.element.Name.Length + factor_string.Length) + "\t "
                            + trusssummary.element.Section.Name + "-" + trusssummary.element.Section.SteelMaterial.Name;
                    }
                    if (trusssummary.element.HasLeftWaler || trusssummary.element.HasRightWaler)
                    {
                        string[] side_names = new string[] { OverallSummaryRes.LeftSide, OverallSummaryRes.RightSide };
                        // Index 0 is the left waler (Waler) and index 1 the right waler
                        // (SecondWaler), matching the order used by fillTrusses.
                        for (int i = 0; i < 2; i++)
                        {
                            if (trusssummary.Swaler_ratio_max[i] != indicatedvalue)
                            {
                                allsummary += space + "\t" + spaces(trusssummary.element.Name.Length + factor_string.Length) +
                                              "\t " + OverallSummaryRes.WalerHead + " " + side_names[i] + ":" + OverallSummaryRes.WalerRatiomax + "\t" + Math.Round(trusssummary.waler_ratio_max[i], 2)
                                              + "\t" + trusssummary.Swaler_ratio_max[i] + " " + panic(trusssummary.waler_ratio_max[i], ratiowarning_beam);
                                // material_name follows the same rule as for tieback walers: a
                                // rectangular section gives its concrete material, any other type
                                // its steel material.
                                string material_name = "";
                                if (i <= 0)
                                {
                                    material_name = (trusssummary.element.Waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR) ? trusssummary.element.Waler.Section.ConcreteMaterial.Name : trusssummary.element.Waler.Section.SteelMaterial.Name;
                                    allsummary += " (" + trusssummary.element.Waler.Name + " " + trusssummary.element.Waler.Section.Name + "-" + material_name + ")";
                                }
                                else
                                {
                                    material_name = (trusssummary.element.SecondWaler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR) ? trusssummary.element.SecondWaler.Section.ConcreteMaterial.Name : trusssummary.element.SecondWaler.Section.SteelMaterial.Name;
                                    allsummary += " (" + trusssummary.element.SecondWaler.Name + " " + trusssummary.element.SecondWaler.Section.Name + "-" + material_name + ")";
                                }
                            }
                        }
                    }
                }

            }


            if (slaboveralllist != null && slaboveralllist.Count > 0)
            {
                // Slabs are filtered neither by wall nor by axisymmetry. Every slab kept by
                // fillSlabs appears once under one header.
                int count = 0;

                foreach (OverallSlabElementResultSummary slabsummary in slaboveralllist)
                {
                    count++;
                    if (count <= 1)
                    {
                        // Like the strut header, the slab header starts at the left edge after a
                        // blank line.
                        allsummary += space + space + "" + OverallSummaryRes.SlabHeader;
                    }
                    // Axial force keeps its sign, so the minimum line can show a negative value.
                    // The bending line shows the absolute maximum collected by fillSlabs.
                    allsummary += space + "\t" + slabsummary.element.Name + "\t "
                        + OverallSummaryRes.SlabFmax + " [" + kN_unit + "]\t" + Math.Round(slabsummary.fmax, 2) + "\t" + slabsummary.Sfmax;
                    allsummary += space + "\t" + spaces(slabsummary.element.Name.Length) + "\t "
                        + OverallSummaryRes.SlabFmin + " [" + kN_unit + "]\t" + Math.Round(slabsummary.fmin, 2) + "\t" + slabsummary.Sfmin;
                    allsummary += space + "\t" + spaces(slabsummary.element.Name.Length) + "\t "
                        + OverallSummaryRes.SlabBMax + " [" + kNm_unit + "]\t" + Math.Round(slabsummary.bendmax, 2) + "\t" + slabsummary.Sbendmax;
                    // As with struts, only positive ratios are printed.
                    if (slabsummary.caver_ratiomax > 0)
                    {
                        allsummary += space + "\t" + spaces(slabsummary.element.Name.Length) + "\t "
                            + OverallSummaryRes.SlabCaverRatio + "\t\t" + Math.Round(slabsummary.caver_ratiomax, 2) + "\t" + slabsummary.Scaver_ratiomax
                             + " " + panic(slabsummary.caver_ratiomax, ratiowarning_safety);
                    }
                    if (slabsummary.stw_ratiomax > 0)
                    {
                        allsummary += space + "\t" + spaces(slabsummary.element.Name.Length) + "\t "
                            + OverallSummaryRes.SlabStwRatio + "\t\t" + Math.Round(slabsummary.stw_ratiomax, 2) + "\t" + slabsummary.Sstw_ratiomax
                             + " " + panic(slabsummary.stw_ratiomax, ratiowarning_safety);
                    }
                }
            }

            // A null CurrDA is passed to the stirrup service as id 0.
            List<string> messages = ServiceLocator.VerificationService.StirrupsMessages(DS.Id, CurrDA?.Id ?? 0);
            // The stirrup block is built only from a non-null, non-empty list. A null or empty
            // list adds nothing to the text.
            if (messages != null && messages.Count > 0)
            {
                int ccount = 0;

                foreach (string message in messages)
                {
                    // Only the total length is checked, so a list made up of empty strings adds no
                    // warning block.
                    ccount += message.Length;
                }

                if (ccount > 0)
                {
                    // The warning header is followed by one indented line per message, each ending
                    // with a newline. Once any message has text, empty messages also get their own
                    // lines.
                    allsummary += space + space + OverallSummaryRes.WarningMissingStirrups + space;

                    foreach (string message in messages)
                    {
                        allsummary += space + "\t" + message + space;
                    }
                }
            }

            // The result is a single string with newline separators and tab alignment, built by
            // repeated concatenation.
            return allsummary;
        }

        /// <summary>
        /// These are the fixed header strings that appear in the summary text, so callers can
        /// recognise them. The wall entry includes " &lt;" because wall headers are written as that
        /// label followed by the wall name.
        /// </summary>
        public List<string> GetHeaderList()
        {
            // A new list is built on every call, so changes a caller makes to it do not affect
            // later calls. WindowHdSingle is listed on its own; in the text it is followed by "
            // <name>".
            return new List<string>()
            {
                OverallSummaryRes.WindowHdAll,
                OverallSummaryRes.WindowHdSingle,
                OverallSummaryRes.BeamHeader,
                OverallSummaryRes.Trussheader,
                OverallSummaryRes.UniaxialHeader,
                OverallSummaryRes.SlabHeader,
                OverallSummaryRes.Tiebackheader,
                OverallSummaryRes.Wall + " <",
                OverallSummaryRes.WarningMissingStirrups
            };
        }

        /// <summary>
        /// These strings mark a ratio warning in the text: the panic suffix and the verification
        /// "greater than provided" message.
        /// </summary>
        public List<string> GetWarningList()
        {
            // WarningRatio is the string panic returns at its end, so every line flagged by panic
            // contains it.
            return new List<string>()
            {
                OverallSummaryRes.WarningRatio,
                StructuralElementVerificationRes.GreaterThanProvided
            };
        }

        /// <summary>
        /// Init must run before fill, because fillOverallWallResultSummary indexes
        /// walloveralllist[0] and [1] directly. Both entries are always created, even when
        /// WallRight is null, so the indices stay fixed.
        /// </summary>
        private void Init(DesignSection designSection)
        {
            _designSectionId = designSection.Id;
            // A fresh list replaces the previous one, so wall extremes from an earlier call are
            // dropped.
            walloveralllist = new List<OverallWallResultSummary>();

            for (int i = 0; i < 2; i++)
            {
                OverallWallResultSummary tempwallsummary;
                // Each entry starts with the default values of OverallWallResultSummary. The
                // running maxima and minima in fillOverallWallResultSummary compare against those
                // defaults.
                tempwallsummary = new OverallWallResultSummary();

                // Index 0 always holds the left wall and index 1 the right wall. GetSummaryText
                // matches entries by reference to the wall, not by position.
                tempwallsummary.wall = ((i < 1) ? designSection.WallLeft : designSection.WallRight);

                walloveralllist.Add(tempwallsummary);

            }
        }

        /// <summary>
        /// The order of these calls does not matter: each one fills its own list from the model and
        /// reads none of the others.
        /// </summary>
        private void fill(DesignSection designSection, DesignAssumption CurrDA)
        {
            fillOverallWallResultSummary(designSection, CurrDA);
            fillbeams(designSection, CurrDA);
            fillTiebacks(designSection, CurrDA);
            filluniaxialsupports(designSection, CurrDA);
            fillTrusses(designSection, CurrDA);
            fillSlabs(designSection, CurrDA);
        }

        /// <summary>
        /// Returns l spaces; zero or a negative value gives an empty string.
        /// </summary>
        private string spaces(int l)
        {
            // Builds the string one character at a time. For l = 4 it returns four spaces. It is
            // used to pad continuation lines to the width of an element name or label.
            string ind = "";
            if (l > 0)
            {
                for (int i = 0; i < l; i++)
                {
                    ind += " ";
                }
            }
            return ind;
        }

        /// <summary>
        /// Same pattern as spaces, but with tab characters. For i = 2 it returns two tabs; zero or
        /// a negative value gives an empty string.
        /// </summary>
        private string indent(int i)
        {
            string ind = "";
            if (i > 0)
            {
                for (int j = 0; j < i; j++)
                {
                    ind += "\t";
                }

            }
            return ind;
        }

        /// <summary>
        /// Returns the warning only when ratio &gt;= ratiomax, so a ratio exactly equal to the
        /// limit is flagged. The "( &gt;limit)" prefix is added only for limits other than 1. For
        /// example ratio 1.2 with limit 1.5 gives an empty string.
        /// </summary>
        private string panic(double ratio, double ratiomax = 1)
        {
            if (ratio < ratiomax) return string.Empty;

            string ind = string.Empty;
            // The limit in the prefix is rounded to 3 decimals. A limit of 1.25 and a ratio of 1.3
            // give "( >1.25) " followed by the warning.
            if (ratiomax != 1)
                ind = "( >" + Math.Round(ratiomax, 3) + ") ";

            return ind + OverallSummaryRes.WarningRatio;
        }


        /// <summary>
        /// The indicator has the form "D.A. name (stage)". Its non-empty value is what
        /// GetSummaryText uses to decide whether an extreme was found.
        /// </summary>
        private string indicator(DesignAssumption da, Stage stage)
        {
            // For an assumption named A and a stage named S, the result is "D.A. A (S)". Both
            // names are used exactly as stored.
            return "D.A. " + da.Name + " (" + stage.Name + ")";
        }

        /// <summary>
        /// Collects, for each wall element, the largest absolute bending moment, shear and hoop
        /// force, plus the verification ratios, over the active assumptions and all stages. Timing
        /// counters only feed the debug log.
        /// </summary>
        private void fillbeams(DesignSection designSection, DesignAssumption CurrDA)
        {
            // totalSw measures the whole method, including building the list. The tick counters
            // below split that time into service fetches, result fetches and point scans.
            var totalSw = Stopwatch.StartNew();
            // withCurrDA selects the filter used below. When false, every active assumption is
            // scanned; when true, only CurrDA is.
            bool withCurrDA = CurrDA != null;

            // Only wall elements of this design section are summarised here. Tiebacks, supports,
            // struts and slabs come from the whole project instead.
            List<WallElement> wallElements = ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(designSection);

            // === Service acquisition ===
            long getBeamTicks = 0;
            long getCaverTicks = 0;
            long getStwTicks = 0;

            // === GetResult call counters & per-call timing ===
            long getMomentTicks = 0;
            long getShearTicks = 0;
            long getHoopTicks = 0;
            long getCaverResultTicks = 0;
            long getStwResultTicks = 0;

            int getMomentCalls = 0;
            int getShearCalls = 0;
            int getHoopCalls = 0;
            int getCaverCalls = 0;
            int getStwCalls = 0;

            long momentScanTicks = 0;
            long shearScanTicks = 0;
            long hoopScanTicks = 0;
            long caverScanTicks = 0;
            long stwScanTicks = 0;

            long momentPtCount = 0;
            long shearPtCount = 0;
            long hoopPtCount = 0;
            long caverPtCount = 0;
            long stwPtCount = 0;

            long t;

            // An empty element list skips all scanning and leaves beamoveralllist null through the
            // else branch.
            if (wallElements.Count > 0)
            {
                beamoveralllist = new List<OverallWallElementResultSummary>();

                // Summaries are keyed by element Id. Two elements with the same Id would share one
                // summary, and only the later one would be kept.
                Dictionary<int, OverallWallElementResultSummary> summaryMap = new Dictionary<int, OverallWallElementResultSummary>();
                // All summaries are created before any result is read, so the assumption loop can
                // update them through summaryMap by element Id.
                foreach (WallElement wallElement in wallElements)
                {
                    OverallWallElementResultSummary s = new OverallWallElementResultSummary();
                    s.element = wallElement;
                    summaryMap[wallElement.Id] = s;
                }

                // Inactive assumptions are skipped first. When CurrDA is set, every other
                // assumption is skipped too. With three active assumptions and a null CurrDA, the
                // loop body runs three times.
                foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                {
                    if (!tempDA.IsActive) continue;
                    if (withCurrDA && tempDA != CurrDA) continue;

                    t = Stopwatch.GetTimestamp();
                    // The three services are fetched once per design assumption, not once per
                    // element or stage, which keeps the inner loops cheap. The timing log reports
                    // this cost under Get services.
                    ParatieBeamResultService paraBeamList = ServiceLocator.AnalysisService.GetParatieBeamResultService(designSection, tempDA, true);
                    getBeamTicks += Stopwatch.GetTimestamp() - t;

                    t = Stopwatch.GetTimestamp();
                    var caverResultService = ServiceLocator.VerificationService.GetCaverResultService(designSection, tempDA);
                    getCaverTicks += Stopwatch.GetTimestamp() - t;

                    t = Stopwatch.GetTimestamp();
                    var steelWorldResult = ServiceLocator.VerificationService.GetSteelWorldResultService(designSection, tempDA);
                    getStwTicks += Stopwatch.GetTimestamp() - t;

                    // Loop order is assumption, then element, then stage. With the >= comparisons
                    // below, a tie for one element is won by the later stage, and across
                    // assumptions by the later assumption.
                    foreach (WallElement wallElement in wallElements)
                    {
                        OverallWallElementResultSummary summary = summaryMap[wallElement.Id];

                        foreach (Stage tempStage in designSection.StageList)
                        {
                            //获取模型计算结果
                            t = Stopwatch.GetTimestamp();
                            // Each stage costs three GetResult calls, one per result type. Two
                            // assumptions, three elements and four stages give 24 calls of each
                            // type, which is what the calls counters report.
                            List<ZValuePair> momentList = paraBeamList.GetResult(ParatieAnalysis.Result.ResultType.BEAM_MOMENT, wallElement.Id, tempStage.Id, tempDA.Id);
                            getMomentTicks += Stopwatch.GetTimestamp() - t;
                            getMomentCalls++;

                            t = Stopwatch.GetTimestamp();
                            List<ZValuePair> shearList = paraBeamList.GetResult(ParatieAnalysis.Result.ResultType.BEAM_SHEAR, wallElement.Id, tempStage.Id, tempDA.Id);
                            getShearTicks += Stopwatch.GetTimestamp() - t;
                            getShearCalls++;

                            t = Stopwatch.GetTimestamp();
                            List<ZValuePair> hoopList = paraBeamList.GetResult(ParatieAnalysis.Result.ResultType.BEAM_HOOP_FORCE, wallElement.Id, tempStage.Id, tempDA.Id);
                            getHoopTicks += Stopwatch.GetTimestamp() - t;
                            getHoopCalls++;

                            // A null list from GetResult leaves the summary unchanged for that
                            // stage. The other result types are still scanned.
                            if (momentList != null)
                            {
                                t = Stopwatch.GetTimestamp();
                                foreach (ZValuePair mo in momentList)
                                {
                                    momentPtCount++;
                                    // Values are compared in absolute terms and start from the
                                    // summary's initial maxima. An element with no results keeps
                                    // an empty indicator and prints its initial values.
                                    if (Math.Abs(mo.Value) >= summary.bmax)
                                    {
                                        summary.bmax = Math.Abs(mo.Value);
                                        summary.zbmax = mo.Z;
                                        summary.Sbmax = indicator(tempDA, tempStage);
                                    }
                                }
                                momentScanTicks += Stopwatch.GetTimestamp() - t;
                            }

                            if (shearList != null)
                            {
                                t = Stopwatch.GetTimestamp();
                                foreach (ZValuePair sh in shearList)
                                {
                                    shearPtCount++;
                                    if (Math.Abs(sh.Value) >= summary.vmax)
                                    {
                                        summary.vmax = Math.Abs(sh.Value);
                                        summary.zvmax = sh.Z;
                                        summary.Svmax = indicator(tempDA, tempStage);
                                    }
                                }
                                shearScanTicks += Stopwatch.GetTimestamp() - t;
                            }

                            if (hoopList != null)
                            {
                                t = Stopwatch.GetTimestamp();
                                foreach (ZValuePair hp in hoopList)
                                {
                                    hoopPtCount++;
                                    if (Math.Abs(hp.Value) >= summary.hmax)
                                    {
                                        summary.hmax = Math.Abs(hp.Value);
                                        summary.zhmax = hp.Z;
                                        summary.Shmax = indicator(tempDA, tempStage);
                                    }
                                }
                                hoopScanTicks += Stopwatch.GetTimestamp() - t;
                            }

                            /////////////////////
                            //Caver
                            /////////////////////

                            if (caverResultService != null)
                            {
                                // Concrete verification is read only when the verification service
                                // returned a result service for this assumption. Otherwise the
                                // caver fields keep their initial values, their indicators stay
                                // unset, and their lines are hidden.
                                t = Stopwatch.GetTimestamp();
                                List<ZValueCaverPair> safetyFactorResult = caverResultService.GetSafetyFactorResult(wallElement.Id, tempStage.Id, tempDA.Id);
                                getCaverResultTicks += Stopwatch.GetTimestamp() - t;
                                getCaverCalls++;

                                if (safetyFactorResult != null)
                                {
                                    t = Stopwatch.GetTimestamp();
                                    foreach (ZValueCaverPair sf in safetyFactorResult)
                                    {
                                        caverPtCount++;
                                        // The bending ratio is the absolute Safety of RatioMoment,
                                        // the value GetSummaryText prints to 3 decimals and checks
                                        // against the beam limit.
                                        if (Math.Abs(sf.Value.RatioMoment.Safety) >= summary.caver_bmax)
                                        {
                                            summary.caver_bmax = Math.Abs(sf.Value.RatioMoment.Safety);
                                            summary.zcaver_bmax = sf.Z;
                                            summary.Scaver_bmax = indicator(tempDA, tempStage);
                                        }

                                        double vmax = 0.0;
                                        // With a single shear entry its ShearDir3 is used; with
                                        // more than one, the second entry is used. No entries
                                        // counts as 0.
                                        if (sf.Value.RatioShearList.Count > 0)
                                        {
                                            if (sf.Value.RatioShearList.Count == 1)
                                                vmax = sf.Value.RatioShearList[0].ShearDir3;
                                            else
                                                vmax = sf.Value.RatioShearList[1].ShearDir3;
                                        }
                                        // A zero shear value still sets the indicator when the
                                        // current max is 0. Any element with a verification point
                                        // therefore shows the shear line.
                                        if (Math.Abs(vmax) >= summary.caver_vmax)
                                        {
                                            summary.caver_vmax = Math.Abs(vmax);
                                            summary.zcaver_vmax = sf.Z;
                                            summary.Scaver_vmax = indicator(tempDA, tempStage);
                                        }

                                        // Crack width, concrete safety and rebar safety come from
                                        // the same RatioMoment entry but are tracked separately.
                                        // Each maximum can come from a different point, stage or
                                        // assumption.
                                        if (Math.Abs(sf.Value.RatioMoment.CrackWidth) >= summary.caver_crackmax)
                                        {
                                            summary.caver_crackmax = Math.Abs(sf.Value.RatioMoment.CrackWidth);
                                            summary.zcaver_crackmax = sf.Z;
                                            summary.Scaver_crackmax = indicator(tempDA, tempStage);
                                        }

                                        if (Math.Abs(sf.Value.RatioMoment.SafetyConcrete) >= summary.caver_safetyconcrete_max)
                                        {
                                            summary.caver_safetyconcrete_max = Math.Abs(sf.Value.RatioMoment.SafetyConcrete);
                                            summary.zcaver_safetyconcrete_max = sf.Z;
                                            summary.Scaver_safetyconcrete_max = indicator(tempDA, tempStage);
                                        }

                                        if (Math.Abs(sf.Value.RatioMoment.SafetyRebar) >= summary.caver_safetyrebar_max)
                                        {
                                            summary.caver_safetyrebar_max = Math.Abs(sf.Value.RatioMoment.SafetyRebar);
                                            summary.zcaver_safetyrebar_max = sf.Z;
                                            summary.Scaver_safetyrebar_max = indicator(tempDA, tempStage);
                                        }
                                    }
                                    caverScanTicks += Stopwatch.GetTimestamp() - t;
                                }
                            }

                            /////////////////////
                            //SteelWorld
                            /////////////////////

                            if (steelWorldResult != null)
                            {
                                // Steel verification follows the same pattern as concrete: one
                                // fetch per element and stage, then a scan over its points.
                                t = Stopwatch.GetTimestamp();
                                List<ZValueSteelWorldPair> steelWorldElement = steelWorldResult.GetElementResult(wallElement.Id, tempStage.Id, tempDA.Id);
                                getStwResultTicks += Stopwatch.GetTimestamp() - t;
                                getStwCalls++;

                                if (steelWorldElement != null)
                                {
                                    t = Stopwatch.GetTimestamp();
                                    foreach (ZValueSteelWorldPair sp in steelWorldElement)
                                    {
                                        stwPtCount++;
                                        // Moment and shear ratios are compared in absolute terms
                                        // and tracked in separate fields with their own Z and
                                        // indicator.
                                        if (Math.Abs(sp.Value.RatioMoment) >= summary.stw_bmax)
                                        {
                                            summary.stw_bmax = Math.Abs(sp.Value.RatioMoment);
                                            summary.zstw_bmax = sp.Z;
                                            summary.Sstw_bmax = indicator(tempDA, tempStage);
                                        }
                                        if (Math.Abs(sp.Value.RatioShear) >= summary.stw_vmax)
                                        {
                                            summary.stw_vmax = Math.Abs(sp.Value.RatioShear);
                                            summary.zstw_vmax = sp.Z;
                                            summary.Sstw_vmax = indicator(tempDA, tempStage);
                                        }
                                    }
                                    stwScanTicks += Stopwatch.GetTimestamp() - t;
                                }
                            }
                        }
                    }
                }

                // The output list follows the order returned by the service, not the order in
                // which elements were scanned.
                foreach (WallElement wallElement in wallElements)
                {
                    // Each element's summary is added even when no result updated it. The moment
                    // and shear lines are printed unconditionally, so such an element shows its
                    // initial values.
                    beamoveralllist.Add(summaryMap[wallElement.Id]);
                }
            }
            else
            {
                // null, not an empty list, is the "no elements" marker that GetSummaryText checks.
                beamoveralllist = null;
            }

            totalSw.Stop();

            // Stopwatch ticks are converted with Stopwatch.Frequency. For example 10,000,000 ticks
            // at 10 MHz is 1000 ms.
            double msPerTick = 1000.0 / Stopwatch.Frequency;
            // The log shows service-fetch time per service, result-fetch time with call counts,
            // and scan time with point counts. Every figure is in milliseconds with at most three
            // decimals.
            string timingLog =
                "fillbeams total: " + totalSw.ElapsedMilliseconds + " ms\n" +
                "\n" +
                "Get services (ms): Beam=" + (getBeamTicks * msPerTick).ToString("0.###") + " Caver=" + (getCaverTicks * msPerTick).ToString("0.###") + " Stw=" + (getStwTicks * msPerTick).ToString("0.###") + "\n" +
                "\n" +
                "GetResult (ms): Moment=" + (getMomentTicks * msPerTick).ToString("0.###") + " calls=" + getMomentCalls + "\n" +
                "             Shear=" + (getShearTicks * msPerTick).ToString("0.###") + " calls=" + getShearCalls + "\n" +
                "              Hoop=" + (getHoopTicks * msPerTick).ToString("0.###") + " calls=" + getHoopCalls + "\n" +
                "Caver Get (ms): " + (getCaverResultTicks * msPerTick).ToString("0.###") + " calls=" + getCaverCalls + "\n" +
                "Stw   Get (ms): " + (getStwResultTicks * msPerTick).ToString("0.###") + " calls=" + getStwCalls + "\n" +
                "\n" +
                "Scan (ms): Moment=" + (momentScanTicks * msPerTick).ToString("0.###") + " pts=" + momentPtCount + "\n" +
                "          Shear=" + (shearScanTicks * msPerTick).ToString("0.###") + " pts=" + shearPtCount + "\n" +
                "           Hoop=" + (hoopScanTicks   * msPerTick).ToString("0.###") + " pts=" + hoopPtCount + "\n" +
                "          Caver=" + (caverScanTicks  * msPerTick).ToString("0.###") + " pts=" + caverPtCount + "\n" +
                "           Stw=" + (stwScanTicks    * msPerTick).ToString("0.###") + " pts=" + stwPtCount;
            // The report is written at Debug level, so it appears only when that level is enabled
            // for this logger.
            logger.Debug(timingLog);
        }

        /// <summary>
        /// Every tieback in the project is summarised, not only those of this section. Each one is
        /// filtered by wall when printed. The service calls for each assumption repeat for every
        /// tieback.
        /// </summary>
        private void fillTiebacks(DesignSection designSection, DesignAssumption CurrDA)
        {
            bool withCurrDA = CurrDA != null;

            // Tiebacks come from the whole project. One summary is made for each, whether or not
            // it belongs to a wall of this section.
            List<TieBack> tiebacks = ServiceLocator.TieBackService.GetAllTieBacksInProject();

            if (tiebacks.Count > 0)
            {
                tiebackoveralllist = new List<OverallTiebackResultSummary>();

                // For each tieback the loop goes over assumptions, then stages. With >=
                // comparisons, the indicator names the last assumption and stage at which an
                // extreme ties.
                for (int i = 0; i < tiebacks.Count; i++)
                {
                    TieBack tieback = tiebacks[i];
                    OverallTiebackResultSummary tiebacksummary = new OverallTiebackResultSummary();
                    tiebacksummary.element = tieback;

                    foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                    {
                        if (tempDA.IsActive)
                        {
                            if (withCurrDA == false || tempDA == CurrDA)
                            {
                                // The safety results and both waler result sets are fetched per
                                // assumption. WalerService converts the two waler sets into
                                // WalerSafety lists before they are scanned.
                                var safetyResult = ServiceLocator.VerificationService.GetTiebackSafetyResults(designSection, tempDA);

                                var steelWorldWalerResult = ServiceLocator.VerificationService.GetWalerSafetyResults(designSection, tempDA);
                                var walerSteelWorldResult = ServiceLocator.WalerService.ConvertWalerResultFromSteelWorldToList(designSection, tempDA, steelWorldWalerResult);

                                var caverWalerResult = ServiceLocator.VerificationService.GetWalerCaverResults(designSection, tempDA);
                                var walerCaverResult = ServiceLocator.WalerService.ConvertWalerResultFromCaverToList(designSection, tempDA, caverWalerResult);

                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    //获取模型计算结果
                                    ParatieWireResultService paratieTiebackList = ServiceLocator.AnalysisService.GetParatieWireResultService(tempStage, designSection, tempDA, tieback, false);
                                    // The wire result service is fetched per stage for this
                                    // tieback. A null service skips that stage entirely, including
                                    // its safety and waler checks.
                                    if (paratieTiebackList != null)
                                    {
                                        // A tieback without a wall contributes no force, safety or
                                        // waler result.
                                        if (tieback?.Wall != null)
                                        {
                                            var item = paratieTiebackList.GetWireResult(tieback.Wall.Id, tempDA.Id, tempStage.Id, tieback.Id);
                                            if (item != null)
                                            {
                                                // Force is stored as a string and converted with
                                                // Conversion.StringToDouble. The absolute value is
                                                // compared, so a force of -60 replaces a stored 50.
                                                double f = ParatieAnalysis.Utils.Conversion.StringToDouble(item.Force);
                                                if (Math.Abs(f) >= tiebacksummary.fmax)
                                                {
                                                    tiebacksummary.fmax = Math.Abs(f);
                                                    tiebacksummary.Sfmax = indicator(tempDA, tempStage);
                                                }
                                            }

                                            /////////////////////
                                            //Safety
                                            /////////////////////

                                            if (safetyResult != null && safetyResult.TiebackSafetyList != null && safetyResult.TiebackSafetyList.Count > 0)
                                            {
                                                foreach (TiebackSafety safety in safetyResult.TiebackSafetyList)
                                                {
                                                    // Safety entries are matched by tieback Id and stage
                                                    // Id. The assumption is already fixed by
                                                    // safetyResult, which was fetched for tempDA.
                                                    if (safety.TiebackId == tieback.Id && safety.StageId == tempStage.Id)
                                                    {
                                                        // STR and GEO ratios are compared as stored, without
                                                        // Math.Abs, unlike the force and waler ratios.
                                                        if (safety.STR_ratio >= tiebacksummary.STR_ratio_max)
                                                        {
                                                            tiebacksummary.STR_ratio_max = safety.STR_ratio;
                                                            tiebacksummary.SSTR_ratio_max = indicator(tempDA, tempStage);
                                                        }
                                                        if (safety.GEO_ratio >= tiebacksummary.GEO_ratio_max)
                                                        {
                                                            tiebacksummary.GEO_ratio_max = safety.GEO_ratio;
                                                            tiebacksummary.SGEO_ratio_max = indicator(tempDA, tempStage);
                                                        }
                                                        // Only the first safety entry matching this tieback
                                                        // and stage is used.
                                                        break;
                                                    }
                                                }
                                            }

                                            /////////////////////
                                            //Waler
                                            /////////////////////

                                            if (tieback.HasWaler)
                                            {
                                                //SteelWorld

                                                if (walerSteelWorldResult != null)
                                                {
                                                    // Every matching waler entry is scanned, not only
                                                    // the first one as in the tieback safety list, so
                                                    // several entries for one waler and stage all
                                                    // compete.
                                                    foreach (WalerSafety wslssitem in walerSteelWorldResult.WalerSafetyList)
                                                    {
                                                        if (wslssitem.WalerId == tieback.Waler.Id && wslssitem.StageId == tempStage.Id)
                                                        {
                                                            // The waler ratio is the worst of buckling, moment
                                                            // and shear. Steel and concrete results share one
                                                            // maximum, and the prefix records which kind gave
                                                            // it.
                                                            double safetyratio = Math.Max(Math.Abs(wslssitem.RatioBuckling), Math.Max(Math.Abs(wslssitem.RatioMoment), Math.Abs(wslssitem.RatioShear)));

                                                            if (safetyratio >= tiebacksummary.waler_ratio_max)
                                                            {
                                                                tiebacksummary.waler_ratio_max = safetyratio;
                                                                // The "STEEL " and "R.C.  " prefixes are both six
                                                                // characters long, so indicators from either kind
                                                                // line up when printed.
                                                                tiebacksummary.Swaler_ratio_max = "STEEL " + indicator(tempDA, tempStage);
                                                            }
                                                        }
                                                    }
                                                }

                                                //Caver

                                                if (walerCaverResult != null)
                                                {
                                                    foreach (WalerSafety wlcrItem in walerCaverResult.WalerSafetyList)
                                                    {
                                                        if (wlcrItem.WalerId == tieback.Waler.Id && wlcrItem.StageId == tempStage.Id)
                                                        {
                                                            double safetyratio = Math.Max(Math.Abs(wlcrItem.RatioBuckling), Math.Max(Math.Abs(wlcrItem.RatioMoment), Math.Abs(wlcrItem.RatioShear)));

                                                            // Concrete entries are scanned after steel entries
                                                            // in each stage. With equal ratios the concrete
                                                            // result wins: steel 0.8 followed by concrete 0.8
                                                            // reports R.C.
                                                            if (safetyratio >= tiebacksummary.waler_ratio_max)
                                                            {
                                                                tiebacksummary.waler_ratio_max = safetyratio;
                                                                tiebacksummary.Swaler_ratio_max = "R.C.  " + indicator(tempDA, tempStage);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The summary is added after all assumptions and stages, whether or not any
                    // result updated it.
                    tiebackoveralllist.Add(tiebacksummary);
                }
            }
            else
            {
                // null marks a project with no tiebacks. GetSummaryText then skips the tieback
                // section for both walls.
                tiebackoveralllist = null;
            }
        }


        /// <summary>
        /// Summaries are added in spring, raker, fixed support, annular ring order. Each group
        /// loops over every active assumption and stage.
        /// </summary>
        private void filluniaxialsupports(DesignSection designSection, DesignAssumption CurrDA)
        {
            bool withCurrDA = CurrDA != null;

            // All four support kinds are loaded from the whole project before the list is created.
            // The list exists as soon as any one kind has an element.
            List<Raker> rakers = ServiceLocator.RakerService.GetAllRakersInProject();
            List<Spring> springs = ServiceLocator.SpringService.GetAllSpringsInProject();
            List<FixedSupport> fixedsupports = ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject();
            List<AnnularRing> annularrings = ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject();

            // The test uses the total count. For example, two springs and no rakers, fixed
            // supports or rings give 2, so the list is created and the early return is skipped.
            if (rakers.Count + springs.Count + fixedsupports.Count + annularrings.Count > 0)
            {
                uniaxialsupportoveralllist = new List<OverallUniaxialSupportResultSummary>();
            }
            else
            {
                uniaxialsupportoveralllist = null;
                return;
            }

            //Springs

            if (springs.Count > 0)
            {
                for (int i = 0; i < springs.Count; i++)
                {
                    Spring spring = springs[i];

                    OverallUniaxialSupportResultSummary springsummary = new OverallUniaxialSupportResultSummary();
                    springsummary.element = spring;
                    springsummary.HasWaler = spring.HasWaler;

                    // WalerId is copied only when the spring has both the flag and a waler object.
                    // Otherwise it keeps the summary default.
                    if (spring.HasWaler && spring.Waler != null)
                    {
                        springsummary.WalerId = spring.Waler.Id;
                    }


                    foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                    {
                        if (tempDA.IsActive)
                        {
                            if (withCurrDA == false || tempDA == CurrDA)
                            {

                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    //获取模型计算结果
                                    ParatieCelaResultService paratieCelaList = ServiceLocator.AnalysisService.GetParatieCelaResultService(tempStage, designSection, tempDA, spring, false);
                                    // Unlike tiebacks, the service result and Wall are used here
                                    // with no null check.
                                    var item = paratieCelaList.GetCelaResult(spring.Wall.Id, tempDA.Id, tempStage.Id, spring.Id);
                                    // A spring result item carries both Force and Moment as
                                    // strings. Their absolute values are tracked separately, so
                                    // the force maximum and the moment maximum can come from
                                    // different stages.
                                    if (item != null)
                                    {
                                        double f = ParatieAnalysis.Utils.Conversion.StringToDouble(item.Force);
                                        if (Math.Abs(f) >= springsummary.fmax)
                                        {
                                            springsummary.fmax = Math.Abs(f);
                                            springsummary.Sfmax = indicator(tempDA, tempStage);
                                        }
                                        double m = ParatieAnalysis.Utils.Conversion.StringToDouble(item.Moment);
                                        if (Math.Abs(m) >= springsummary.mmax)
                                        {
                                            springsummary.mmax = Math.Abs(m);
                                            springsummary.Smmax = indicator(tempDA, tempStage);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    uniaxialsupportoveralllist.Add(springsummary);

                }
            }


            //Rakers

            if (rakers.Count > 0)
            {
                for (int i = 0; i < rakers.Count; i++)
                {
                    Raker raker = rakers[i];

                    OverallUniaxialSupportResultSummary rakersummary = new OverallUniaxialSupportResultSummary();
                    rakersummary.element = raker;
                    // Rakers, fixed supports and rings report only a force, so mmax stays at 0.
                    rakersummary.mmax = 0;
                    rakersummary.HasWaler = raker.HasWaler;

                    if (raker.HasWaler && raker.Waler != null)
                    {
                        rakersummary.WalerId = raker.Waler.Id;
                    }

                    foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                    {
                        if (tempDA.IsActive)
                        {
                            if (withCurrDA == false || tempDA == CurrDA)
                            {

                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    //获取模型计算结果
                                    ParatieElplResultService paratieElplList = ServiceLocator.AnalysisService.GetParatieElplResultService(tempStage, designSection, tempDA, raker, false);
                                    // Rakers are read through the Elpl result service and carry
                                    // only a force. The same absolute comparison as for springs
                                    // applies.
                                    var item = paratieElplList.GetElplResult(raker.Wall.Id, tempDA.Id, tempStage.Id, raker.Id);
                                    if (item != null)
                                    {
                                        double f = ParatieAnalysis.Utils.Conversion.StringToDouble(item.Force);
                                        if (Math.Abs(f) >= rakersummary.fmax)
                                        {
                                            rakersummary.fmax = Math.Abs(f);
                                            rakersummary.Sfmax = indicator(tempDA, tempStage);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    uniaxialsupportoveralllist.Add(rakersummary);

                }
            }

            //Fixed Support

            if (fixedsupports.Count > 0)
            {
                for (int i = 0; i < fixedsupports.Count; i++)
                {
                    FixedSupport fixedsupport = fixedsupports[i];

                    OverallUniaxialSupportResultSummary fixedsummary = new OverallUniaxialSupportResultSummary();
                    fixedsummary.element = fixedsupport;
                    fixedsummary.mmax = 0;

                    foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                    {
                        if (tempDA.IsActive)
                        {
                            if (withCurrDA == false || tempDA == CurrDA)
                            {

                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    //获取模型计算结果
                                    ParatieWireResultService paratieWireList = ServiceLocator.AnalysisService.GetParatieWireResultService(tempStage, designSection, tempDA, fixedsupport, false);
                                    // Fixed supports are read through the same wire result service
                                    // as tiebacks, with the fixed support passed as the element.
                                    var item = paratieWireList.GetWireResult(fixedsupport.Wall.Id, tempDA.Id, tempStage.Id, fixedsupport.Id);
                                    if (item != null)
                                    {
                                        double f = ParatieAnalysis.Utils.Conversion.StringToDouble(item.Force);
                                        if (Math.Abs(f) >= fixedsummary.fmax)
                                        {
                                            fixedsummary.fmax = Math.Abs(f);
                                            fixedsummary.Sfmax = indicator(tempDA, tempStage);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    uniaxialsupportoveralllist.Add(fixedsummary);

                }
            }


            //AnnularRing

            if (annularrings.Count > 0)
            {
                for (int i = 0; i < annularrings.Count; i++)
                {
                    AnnularRing annularring = annularrings[i];

                    OverallUniaxialSupportResultSummary annularringsummary = new OverallUniaxialSupportResultSummary();
                    annularringsummary.element = annularring;
                    annularringsummary.mmax = 0;

                    foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                    {
                        if (tempDA.IsActive)
                        {
                            if (withCurrDA == false || tempDA == CurrDA)
                            {

                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    //获取模型计算结果
                                    ParatieAnnularRingResultService paratieHoopList = ServiceLocator.AnalysisService.GetParatieAnnularRingResultService(tempStage, designSection, tempDA, annularring, false);
                                    // Ring force comes from the annular ring service.
                                    // GetSummaryText later multiplies the stored maximum by the
                                    // ring's X value.
                                    var item = paratieHoopList.GetAnnularRingResult(annularring.Wall.Id, tempDA.Id, tempStage.Id, annularring.Id);
                                    if (item != null)
                                    {
                                        double f = ParatieAnalysis.Utils.Conversion.StringToDouble(item.Force);
                                        if (Math.Abs(f) >= annularringsummary.fmax)
                                        {
                                            annularringsummary.fmax = Math.Abs(f);
                                            annularringsummary.Sfmax = indicator(tempDA, tempStage);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    uniaxialsupportoveralllist.Add(annularringsummary);

                }
            }

            //Waler

            if (uniaxialsupportoveralllist != null && uniaxialsupportoveralllist.Count > 0)
            {
                // Waler ratios for all supports are filled in a second pass, so each assumption's
                // waler results are fetched once rather than once per support.
                foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                {
                    if (tempDA.IsActive)
                    {
                        if (withCurrDA == false || tempDA == CurrDA)
                        {
                            var steelWorldResult = ServiceLocator.VerificationService.GetWalerSafetyResults(designSection, tempDA);
                            var walerSteelWorldResult = ServiceLocator.WalerService.ConvertWalerResultFromSteelWorldToList(designSection, tempDA, steelWorldResult);

                            var caverResult = ServiceLocator.VerificationService.GetWalerCaverResults(designSection, tempDA);
                            var walerCaverResult = ServiceLocator.WalerService.ConvertWalerResultFromCaverToList(designSection, tempDA, caverResult);

                            // Loop order here is assumption, then support, then stage. For each
                            // stage, steel entries are scanned before concrete entries, so a tie
                            // goes to the concrete result.
                            foreach (OverallUniaxialSupportResultSummary unixsummary in uniaxialsupportoveralllist)
                            {
                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    //SteelWorld

                                    if (walerSteelWorldResult != null)
                                    {
                                        foreach (WalerSafety item in walerSteelWorldResult.WalerSafetyList)
                                        {
                                            // Supports without a waler keep the default WalerId.
                                            // They only collect a ratio if a waler with that same
                                            // id exists, and the ratio is printed only when
                                            // HasWaler is true.
                                            if (item.WalerId == unixsummary.WalerId && item.StageId == tempStage.Id)
                                            {
                                                // The ratio is the largest of the absolute buckling,
                                                // moment and shear ratios. Values 0.3, -0.7 and 0.5
                                                // give 0.7.
                                                double safetyratio = Math.Max(Math.Abs(item.RatioBuckling), Math.Max(Math.Abs(item.RatioMoment), Math.Abs(item.RatioShear)));
                                                if (safetyratio >= unixsummary.waler_ratio_max)
                                                {
                                                    unixsummary.waler_ratio_max = safetyratio;
                                                    unixsummary.Swaler_ratio_max = "STEEL " + indicator(tempDA, tempStage);
                                                }
                                            }
                                        }
                                    }

                                    //Caver

                                    if (walerCaverResult != null)
                                    {
                                        foreach (WalerSafety item in walerCaverResult.WalerSafetyList)
                                        {
                                            if (item.WalerId == unixsummary.WalerId && item.StageId == tempStage.Id)
                                            {
                                                double safetyratio = Math.Max(Math.Abs(item.RatioBuckling), Math.Max(Math.Abs(item.RatioMoment), Math.Abs(item.RatioShear)));
                                                if (safetyratio >= unixsummary.waler_ratio_max)
                                                {
                                                    unixsummary.waler_ratio_max = safetyratio;
                                                    unixsummary.Swaler_ratio_max = "R.C.  " + indicator(tempDA, tempStage);
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds one summary per strut in the project. For each active assumption it fetches strut
        /// and waler verification results, then for each stage reads the strut force and scans the
        /// verification lists. Waler results go into two-entry arrays, index 0 for the left waler
        /// and 1 for the right. When there are no struts, trussoveralllist is set to null.
        /// </summary>
        private void fillTrusses(DesignSection designSection, DesignAssumption CurrDA)
        {
            bool withCurrDA = CurrDA != null;
            List<Strut> struts = ServiceLocator.StrutService.GetAllStrutsInProject();
            if (struts.Count > 0)
            {
                trussoveralllist = new List<OverallTrussElementResultSummary>();
                for (int i = 0; i < struts.Count; i++)
                {
                    Strut strut = struts[i];
                    OverallTrussElementResultSummary trusssummary = new OverallTrussElementResultSummary();
                    trusssummary.element = strut;

                    foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                    {
                        if (tempDA.IsActive)
                        {
                            if (withCurrDA == false || tempDA == CurrDA)
                            {

                                // All three result sets are fetched and converted once per strut
                                // and assumption. The conversions come from StrutService for
                                // struts and from WalerService for walers.
                                var steelWorldStrutResult = ServiceLocator.VerificationService.GetTrussSafetyResults(designSection, tempDA);
                                var strutSteelWorldResult = ServiceLocator.StrutService.ConvertTrussResultFromSteelWorldToList(designSection, tempDA, steelWorldStrutResult);

                                var steelWorldWalerResult = ServiceLocator.VerificationService.GetWalerSafetyResults(designSection, tempDA);
                                var walerSteelWorldResult = ServiceLocator.WalerService.ConvertWalerResultFromSteelWorldToList(designSection, tempDA, steelWorldWalerResult);

                                var caverWalerResult = ServiceLocator.VerificationService.GetWalerCaverResults(designSection, tempDA);
                                var walerCaverResult = ServiceLocator.WalerService.ConvertWalerResultFromCaverToList(designSection, tempDA, caverWalerResult);

                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    //获取模型计算结果
                                    ParatieTrussResultService paratieWireList = ServiceLocator.AnalysisService.GetParatieTrussResultService(tempStage, designSection, tempDA, strut, false);
                                    // The truss result item is looked up by wall, assumption,
                                    // stage and strut Id. A null item skips the force update but
                                    // not the verification scans below.
                                    var item = paratieWireList.GetTrussResult(strut.Wall.Id, tempDA.Id, tempStage.Id, strut.Id);
                                    if (item != null)
                                    {
                                        double f = ParatieAnalysis.Utils.Conversion.StringToDouble(item.Force);
                                        // Strut force keeps its sign: fmax tracks the largest
                                        // signed value and fmin the smallest, so tension and
                                        // compression extremes are reported separately.
                                        if (f >= trusssummary.fmax)
                                        {
                                            trusssummary.fmax = f;
                                            trusssummary.Sfmax = indicator(tempDA, tempStage);
                                        }
                                        if (f <= trusssummary.fmin)
                                        {
                                            trusssummary.fmin = f;
                                            trusssummary.Sfmin = indicator(tempDA, tempStage);
                                        }
                                    }

                                    /////////////////////
                                    //SteelWorld
                                    /////////////////////

                                    if (strutSteelWorldResult != null)
                                    {
                                        foreach (TrussSafety trussSafety in strutSteelWorldResult.TrussSafetyList)
                                        {
                                            if (trussSafety.TrussId == trusssummary.element.Id && trussSafety.StageId == tempStage.Id)
                                            {
                                                // The strut steel ratio is the worst absolute ratio,
                                                // the same rule used for walers. GetSummaryText
                                                // prints it only when it ends up above 0.
                                                double safetyratio = Math.Max(Math.Abs(trussSafety.RatioBuckling), Math.Max(Math.Abs(trussSafety.RatioMoment), Math.Abs(trussSafety.RatioShear)));
                                                if (safetyratio >= trusssummary.stw_ratiomax)
                                                {
                                                    trusssummary.stw_ratiomax = safetyratio;
                                                    trusssummary.Sstw_ratiomax = indicator(tempDA, tempStage);
                                                }
                                            }
                                        }
                                    }


                                    /////////////////////
                                    //Waler
                                    /////////////////////

                                    if (strut.HasLeftWaler || strut.HasRightWaler)
                                    {
                                        for (int i2 = 0; i2 < 2; i2++)
                                        {
                                            // For i2 = 0 the left flag gates the check and for i2
                                            // = 1 the right flag. A strut with only a right waler
                                            // therefore never reads Waler.
                                            if ((i2 <= 0) ? strut.HasLeftWaler : strut.HasRightWaler)
                                            {
                                                //SteelWorld

                                                if (walerSteelWorldResult != null)
                                                {
                                                    foreach (WalerSafety walerSafety in walerSteelWorldResult.WalerSafetyList)
                                                    {
                                                        // Index 0 uses Waler and index 1 uses SecondWaler.
                                                        // The flag check above guards each access.
                                                        if (walerSafety.WalerId == ((i2 <= 0) ? strut.Waler.Id : strut.SecondWaler.Id) && walerSafety.StageId == tempStage.Id)
                                                        {
                                                            double safetyratio = Math.Max(Math.Abs(walerSafety.RatioBuckling), Math.Max(Math.Abs(walerSafety.RatioMoment), Math.Abs(walerSafety.RatioShear)));
                                                            if (safetyratio >= trusssummary.waler_ratio_max[i2])
                                                            {
                                                                trusssummary.waler_ratio_max[i2] = safetyratio;
                                                                trusssummary.Swaler_ratio_max[i2] = "STEEL " + indicator(tempDA, tempStage);
                                                            }
                                                        }
                                                    }
                                                }

                                                //Caver

                                                if (walerCaverResult != null)
                                                {
                                                    foreach (WalerSafety walerSafety in walerCaverResult.WalerSafetyList)
                                                    {
                                                        if (walerSafety.WalerId == ((i2 <= 0) ? strut.Waler.Id : strut.SecondWaler.Id) && walerSafety.StageId == tempStage.Id)
                                                        {

                                                            double safetyratio = Math.Max(Math.Abs(walerSafety.RatioBuckling), Math.Max(Math.Abs(walerSafety.RatioMoment), Math.Abs(walerSafety.RatioShear)));
                                                            if (safetyratio >= trusssummary.waler_ratio_max[i2])
                                                            {
                                                                trusssummary.waler_ratio_max[i2] = safetyratio;
                                                                trusssummary.Swaler_ratio_max[i2] = "R.C.  " + indicator(tempDA, tempStage);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }



                                }
                            }
                        }
                    }

                    // The summary is added after all assumptions and stages, even when no result
                    // updated it.
                    trussoveralllist.Add(trusssummary);

                }
            }
            else
            {
                trussoveralllist = null;
            }
        }


        /// <summary>
        /// Axial force keeps its sign for max and min. Bending is compared in absolute terms. Slabs
        /// that fail IsValid are left out of the list entirely.
        /// </summary>
        private void fillSlabs(DesignSection designSection, DesignAssumption CurrDA)
        {
            bool withCurrDA = CurrDA != null;
            // Slabs come from the whole project. Each slab is scanned over the active assumptions
            // and every stage of this section.
            List<Slab> slabs = ServiceLocator.SlabService.GetAllSlabsInProject();
            if (slabs.Count > 0)
            {
                slaboveralllist = new List<OverallSlabElementResultSummary>();
                for (int i = 0; i < slabs.Count; i++)
                {
                    Slab slab = slabs[i];
                    OverallSlabElementResultSummary slabsummary = new OverallSlabElementResultSummary();
                    slabsummary.element = slab;

                    foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
                    {
                        if (tempDA.IsActive)
                        {
                            if (withCurrDA == false || tempDA == CurrDA)
                            {

                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    //获取模型计算结果
                                    ParatieSlabResultService paratieSlabList = ServiceLocator.AnalysisService.GetParatieSlabResultService(tempStage, designSection, tempDA, slab, false);
                                    // The axial result is looked up by stage, assumption and slab.
                                    // An item whose Axial string is null is skipped.
                                    var item = paratieSlabList.GetAxialResult(tempStage.Id, tempDA.Id, slab.Id);
                                    if (item != null && item.Axial != null)
                                    {
                                        double f = ParatieAnalysis.Utils.Conversion.StringToDouble(item.Axial);
                                        // A single axial value can update both fmax and fmin when
                                        // it reaches both current extremes, the same rule used for
                                        // strut forces.
                                        if (f >= slabsummary.fmax)
                                        {
                                            slabsummary.fmax = f;
                                            slabsummary.Sfmax = indicator(tempDA, tempStage);
                                        }
                                        if (f <= slabsummary.fmin)
                                        {
                                            slabsummary.fmin = f;
                                            slabsummary.Sfmin = indicator(tempDA, tempStage);
                                        }
                                    }

                                    // The moment service is requested with the stage's Parent as
                                    // the section, not designSection as in the axial call above.
                                    ParatieSlabResultService momentSlabResultService = ServiceLocator.AnalysisService.GetParatieSlabResultService(tempStage, tempStage.Parent, tempDA, slab, false);
                                    if(momentSlabResultService!=null)
                                    {
                                        // GetMomentMax takes the stage object rather than its Id.
                                        // A null result skips the bending update for that stage;
                                        // otherwise its Value is compared in absolute terms.
                                        var momentMax = momentSlabResultService.GetMomentMax(tempStage, tempDA.Id, slab.Id);
                                        if (momentMax != null)
                                        {
                                            double f = momentMax.Value;
                                            if (Math.Abs(f) >= slabsummary.bendmax)
                                            {
                                                slabsummary.bendmax = Math.Abs(f);
                                                slabsummary.Sbendmax = indicator(tempDA, tempStage);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (slabsummary.IsValid())
                    {
                        slaboveralllist.Add(slabsummary);
                    }

                }
            }
            else
            {
                slaboveralllist = null;
            }
        }


        /// <summary>
        /// Fills the two wall entries created by Init. For each active assumption (or only CurrDA)
        /// it reads lateral displacements and thrust values for every stage and both walls. When
        /// the Z degree of freedom is active, it then reads vertical displacements in a second
        /// stage loop. Entries are addressed by index i, 0 for the left wall and 1 for the right,
        /// matching Init.
        /// </summary>
        private void fillOverallWallResultSummary(DesignSection designSection, DesignAssumption CurrDA)
        {
            bool withCurrDA = CurrDA != null;

            foreach (DesignAssumption tempDA in designSection.DesignAssumptionList)
            {
                // Only serviceability, accidental and fatigue/dynamic assumptions contribute to
                // displacements. Earth pressure ratios below are collected for every active
                // assumption whatever its limit state.
                bool iserviceDA = tempDA.LimitState == LimitStateEnum.SERVICE ||
                    tempDA.LimitState == LimitStateEnum.SERVICE_RARE ||
                    tempDA.LimitState == LimitStateEnum.SERVICE_FREQUENT ||
                    tempDA.LimitState == LimitStateEnum.SERVICE_PERMANENT;

                // iserviceDA is true for exactly the four service limit states tested above. Any
                // other limit state skips displacement collection but still reaches the thrust
                // ratios.
                if (tempDA.IsActive)
                {
                    if (withCurrDA == false || tempDA == CurrDA)
                    {

                        // Both services are fetched once per assumption. A null displacement
                        // service skips displacements, and a null thrust service skips the ratios;
                        // each check is independent of the other.
                        var paraDispList = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(designSection, tempDA, ParatieAnalysis.Result.ResultType.DISPLACEMENT, true);

                        var paraThrustList = ServiceLocator.AnalysisService.GetParatieThrustSummaryResultService(designSection, tempDA, false);

                        //重要：这里的loadcase和stage的loop顺序被反转了！！！
                        foreach (Stage tempStage in designSection.StageList)
                        {
                            // The side loop uses the same index as Init, so walloveralllist[i] is
                            // always the entry for CurrentWall.
                            for (int i = 0; i < 2; i++)
                            {
                                Wall CurrentWall = (i < 1) ? designSection.WallLeft : designSection.WallRight;
                                if (CurrentWall != null)
                                {
                                    if (CurrentWall.IsEnabled)
                                    {
                                        //水平位移

                                        if (iserviceDA && paraDispList != null)
                                        {
                                            // The master result and the slave result below are
                                            // read from the same service for the same assumption,
                                            // wall and stage.
                                            List<ZValuePair> result = paraDispList.GetDisplacementResult(tempDA.Id, CurrentWall.Id, tempStage.Id);

                                            if (result != null)
                                            {
                                                foreach (ZValuePair item in result)
                                                {
                                                    // The >= comparison means that on a tie the later
                                                    // stage or assumption replaces the earlier one, so
                                                    // the reported indicator is the last place the
                                                    // extreme value occurs.
                                                    if (item.Value >= walloveralllist[i].ydmax)
                                                    {
                                                        walloveralllist[i].ydmax = item.Value;
                                                        walloveralllist[i].zydmax = item.Z;
                                                        walloveralllist[i].Sdmax = indicator(tempDA, tempStage);
                                                    }
                                                    // The same point can update both max and min. The
                                                    // first point of a single-point result sets both
                                                    // extremes if the initial values allow it.
                                                    if (item.Value <= walloveralllist[i].ydmin)
                                                    {
                                                        walloveralllist[i].ydmin = item.Value;
                                                        walloveralllist[i].zydmin = item.Z;
                                                        walloveralllist[i].Sdmin = indicator(tempDA, tempStage);
                                                    }
                                                }
                                            }

                                            // result is cleared before the slave call. The slave
                                            // list replaces it in either case.
                                            result = null;

                                            // Slave-node results are tracked in separate fields
                                            // from the master results, so GetSummaryText can print
                                            // them on extra lines.
                                            result = paraDispList.GetDisplacementSlaveResult(tempDA.Id, CurrentWall.Id, tempStage.Id);

                                            if (result != null)
                                            {
                                                foreach (ZValuePair item in result)
                                                {
                                                    if (item.Value >= walloveralllist[i].slaveydmax)
                                                    {
                                                        walloveralllist[i].slaveydmax = item.Value;
                                                        walloveralllist[i].slavezydmax = item.Z;
                                                        walloveralllist[i].Sslavedmax = indicator(tempDA, tempStage);
                                                    }
                                                    if (item.Value <= walloveralllist[i].slaveydmin)
                                                    {
                                                        walloveralllist[i].slaveydmin = item.Value;
                                                        walloveralllist[i].slavezydmin = item.Z;
                                                        walloveralllist[i].Sslavedmin = indicator(tempDA, tempStage);
                                                    }


                                                }
                                            }

                                        }

                                        //最大计算土压力比率

                                        if (paraThrustList != null)
                                        {
                                            // Thrust values are read for both sides of the current
                                            // wall, for this stage and assumption. The sides are
                                            // selected with ParatieAnalysis.Result.Side.
                                            double leftbalance = paraThrustList.GetTrueEffectiveThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.LEFT, tempDA.Id);
                                            double leftporepressure = paraThrustList.GetPorePressureThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.LEFT, tempDA.Id);
                                            double lefttotal = paraThrustList.GetTrueTotalThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.LEFT, tempDA.Id);
                                            double leftminimumallowable = paraThrustList.GetMinimumAllowableThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.LEFT, tempDA.Id);
                                            double leftmaximumallowable = paraThrustList.GetMaximumAllowableThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.LEFT, tempDA.Id);

                                            double rightbalance = paraThrustList.GetTrueEffectiveThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.RIGHT, tempDA.Id);
                                            double rightporepressure = paraThrustList.GetPorePressureThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.RIGHT, tempDA.Id);
                                            double righttotal = paraThrustList.GetTrueTotalThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.RIGHT, tempDA.Id);
                                            double rightminimumallowable = paraThrustList.GetMinimumAllowableThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.RIGHT, tempDA.Id);
                                            double rightmaximumallowable = paraThrustList.GetMaximumAllowableThrust(CurrentWall.Id, tempStage.Id, ParatieAnalysis.Result.Side.RIGHT, tempDA.Id);

                                            // A zero maximum allowable thrust is skipped, so no
                                            // division by zero reaches the ratio. A side whose
                                            // allowable thrust is zero in every stage keeps its
                                            // initial ratio and indicator.
                                            if (leftmaximumallowable != 0)
                                            {
                                                // The ratio is effective thrust over maximum
                                                // allowable thrust. For example 120 / 300 gives 0.4;
                                                // a value of 1 or more is flagged by panic when
                                                // printed.
                                                double ratio = leftbalance / leftmaximumallowable;
                                                if (ratio >= walloveralllist[i].leftkpratio)
                                                {
                                                    walloveralllist[i].leftkpratio = ratio;
                                                    walloveralllist[i].Sleftkpratio = indicator(tempDA, tempStage);
                                                }
                                            }


                                            // The right side follows the same rule as the left.
                                            // Its ratio and indicator are kept in separate fields,
                                            // so each side prints its own maximum.
                                            if (rightmaximumallowable != 0)
                                            {
                                                double ratio = rightbalance / rightmaximumallowable;
                                                if (ratio >= walloveralllist[i].rightkpratio)
                                                {
                                                    walloveralllist[i].rightkpratio = ratio;
                                                    walloveralllist[i].Srightkpratio = indicator(tempDA, tempStage);
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                        }

                        //Vertical Displacement

                        if (designSection.AnalysisProperty.ZDofActive && iserviceDA)
                        {
                            // The Z-direction service replaces paraDispList only after the X loop
                            // has finished. Moving this call earlier would feed vertical values
                            // into the lateral displacement extremes.
                            paraDispList = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(designSection, tempDA, ParatieAnalysis.Result.ResultType.ZDISPLACEMENT, true);

                            // A null Z service leaves every vertical field at its initial value,
                            // so the vertical lines stay hidden.
                            if (paraDispList != null)
                            {
                                // This second loop repeats the stage and side order of the lateral
                                // loop. It writes only to zdmax, zdmin and their slave
                                // counterparts.
                                foreach (Stage tempStage in designSection.StageList)
                                {
                                    for (int i = 0; i < 2; i++)
                                    {
                                        Wall CurrentWall = (i < 1) ? designSection.WallLeft : designSection.WallRight;
                                        if (CurrentWall != null)
                                        {
                                            if (CurrentWall.IsEnabled)
                                            {
                                                //竖直位移

                                                List<ZValuePair> result = paraDispList.GetDisplacementResult(tempDA.Id, CurrentWall.Id, tempStage.Id);

                                                if (result != null)
                                                {
                                                    foreach (ZValuePair item in result)
                                                    {
                                                        if (item.Value >= walloveralllist[i].zdmax)
                                                        {
                                                            walloveralllist[i].zdmax = item.Value;
                                                            walloveralllist[i].zzdmax = item.Z;
                                                            walloveralllist[i].Szdmax = indicator(tempDA, tempStage);
                                                        }
                                                        if (item.Value <= walloveralllist[i].zdmin)
                                                        {
                                                            walloveralllist[i].zdmin = item.Value;
                                                            walloveralllist[i].zzdmin = item.Z;
                                                            walloveralllist[i].Szdmin = indicator(tempDA, tempStage);
                                                        }
                                                    }
                                                }


                                                // Slave vertical results, like the lateral ones,
                                                // come from GetDisplacementSlaveResult, here called
                                                // on the Z service.
                                                result = paraDispList.GetDisplacementSlaveResult(tempDA.Id, CurrentWall.Id, tempStage.Id);

                                                if (result != null)
                                                {
                                                    foreach (ZValuePair item in result)
                                                    {
                                                        if (item.Value >= walloveralllist[i].slavezdmax)
                                                        {
                                                            walloveralllist[i].slavezdmax = item.Value;
                                                            walloveralllist[i].slavezzdmax = item.Z;
                                                            walloveralllist[i].Sslavezdmax = indicator(tempDA, tempStage);
                                                        }
                                                        if (item.Value <= walloveralllist[i].slavezdmin)
                                                        {
                                                            walloveralllist[i].slavezdmin = item.Value;
                                                            walloveralllist[i].slavezzdmin = item.Z;
                                                            walloveralllist[i].Sslavezdmin = indicator(tempDA, tempStage);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


        }


    }
}
