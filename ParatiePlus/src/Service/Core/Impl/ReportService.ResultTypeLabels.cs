/*
 * Maps analysis result types to report resource keys and limit states, and builds the per-stage
 * graph section of a wall report. GetResultTypeLabel supplies the key that CreateWallGraphSection
 * looks up in ReportWizardRes to title each graph. GetResultTypeLimitState sorts a few envelope
 * checks into ultimate or service states. For any type they do not list, both lookups show a
 * message box and then throw NotSupportedException. The section builder writes into the caller's
 * StringBuilder and advances the caller's heading numbering and image counter, along with the
 * progress fields _currentPercentage and _resetEvent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using ParatieAnalysis.Result;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using Model = ParatiePlusModel.Model;
using ParatiePlusLocalization;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        #region ResultType management
        /// <summary>
        /// Returns a resource key, not display text. Keys are not unique: BEAM_MOMENT and
        /// SLAB_MOMENT both give "Moment", so a label cannot be mapped back to a single type.
        /// </summary>
        public static string GetResultTypeLabel(ResultType type)
        {
            switch (type)
            {
                case ResultType.AXIAL_LEFT_LEG: return "AxialLeftLeg";
                case ResultType.AXIAL_RIGHT_LEG: return "AxialLeftRight";
                case ResultType.CWALL_MOMENT: return "OverallMoment";
                case ResultType.JOINT_PLASTIC_DEFORMATION: return "JointDeformation";
                case ResultType.JOINT_UNIT_SHEAR_FORCE: return "JointForce";
                case ResultType.ONE_LEG_MOMENT: return "OneLegMoment";
                case ResultType.ONE_LEG_SHEAR: return "OneLegShear";
                case ResultType.BEAM_MOMENT: return "Moment";
                case ResultType.BEAM_SHEAR: return "Shear";
                case ResultType.BEAM_HOOP_FORCE: return "HoopForce";
                case ResultType.BEAM_AXIAL: return "Axial";
                case ResultType.DISPLACEMENT: return "Displacement";
                case ResultType.SOIL_SIGMAV: return "SigmaV";
                case ResultType.SOIL_SIGMAH: return "SigmaH";
                case ResultType.SOIL_STATE: return "State";
                case ResultType.SOIL_COHESION: return "Cohesion";
                case ResultType.SOIL_PORE: return "Pore";
                case ResultType.SOIL_GRADIENT: return "Gradient";
                case ResultType.SOIL_KA: return "Ka";
                case ResultType.SOIL_KP: return "Kp";
                case ResultType.SOIL_USTAR: return "Ustar";
                case ResultType.SOIL_PEQ: return "Peq";
                case ResultType.ENVELOPE_RATIO_MOMENT_CAVER: return "RatioMomentCaver";
                case ResultType.ENVELOPE_RATIO_SHEAR_CAVER: return "RatioShearCaver";
                case ResultType.ENVELOPE_RATIO_CONCRETE: return "RatioConcreteCaver";
                case ResultType.ENVELOPE_RATIO_REBAR: return "RatioRebarCaver";
                case ResultType.ENVELOPE_CRACK_WIDTH: return "CrackWidth";
                case ResultType.ENVELOPE_RATIO_MOMENT_STEELWORLD: return "RatioMomentSteelWorld";
                case ResultType.ENVELOPE_RATIO_SHEAR_STEELWORLD: return "RatioShearSteelWorld";
                case ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD: return "MomentCapacitySteelWorld";
                case ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD: return "ShearCapacitySteelWorld";
                case ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER: return "MomentCapacitySteelWorld";
                case ResultType.ENVELOPE_SHEAR_CAPACITY_CAVER: return "ShearCapacitySteelWorld";
                case ResultType.SOIL_ZTAU: return "ZTau";
                case ResultType.SOIL_EDISPL: return "Edispl";
                case ResultType.SETTLEMENT: return "Z-Displacement";
                case ResultType.SLAB_MOMENT: return "Moment";
                case ResultType.SLAB_SHEAR: return "Shear";
                default: MessageBox.Show("ReportService.GetResultTypeLabel: type unknown"); throw new NotSupportedException("ReportService.GetResultTypeLabel");
            }
        }

        /// <summary>
        /// Only seven types are classified. Any other type shows a message box and throws
        /// NotSupportedException, including envelope types such as
        /// ENVELOPE_RATIO_MOMENT_STEELWORLD, so callers must pass only the listed ones.
        /// </summary>
        public static LimitStateEnum GetResultTypeLimitState(ResultType type)
        {
            switch (type)
            {
                case ResultType.ENVELOPE_RATIO_MOMENT_CAVER:
                case ResultType.ENVELOPE_RATIO_SHEAR_CAVER:
                case ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD:
                case ResultType.ENVELOPE_SHEAR_CAPACITY_STEELWORLD:
                    return LimitStateEnum.ULTIMATE;
                case ResultType.ENVELOPE_CRACK_WIDTH:
                case ResultType.ENVELOPE_RATIO_CONCRETE:
                case ResultType.ENVELOPE_RATIO_REBAR:
                    return LimitStateEnum.SERVICE;
                default: MessageBox.Show("ReportService.GetResultTypeLimitState: type unknown"); throw new NotSupportedException("ReportService.GetResultTypeLimitState");
            }
        }
        #endregion


        private void CreateWallGraphSection(ResultType type, ref StringBuilder sb, int lev1, int lev2, ref int lev3, string imageFileName, string imageExtensionPNG, string tempFolder, ref int tableCount, ref int imageCount, ref List<string> pathImageList, DesignSection designSection, DesignAssumption designAssumption, ReportOptions reportOptions)
        {
            // The label is resolved once, before the loop, so an unknown type throws here before
            // anything is appended to sb.
            string resultTypeLabel = GetResultTypeLabel(type);

            // A page break opens the section, and each non-empty graph is followed by another
            // break.
            sb.Append(CreateBreakPage(false));
            foreach (Stage stage in designSection.StageList)
            {
                string strLev = string.Empty;
                // lev3 is passed by ref, so numbering carries across calls. With lev1 = 3, lev2 =
                // 2, lev3 = 1 and two stages, the headings read "3.2.1. " and "3.2.2. ", and the
                // caller gets back lev3 = 3. When numbering is off, lev3 is unchanged and the
                // headings have no prefix.
                if (reportOptions.AutomaticNumberingTitles)
                {
                    strLev = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                    lev3 += 1;
                }
                // The heading is appended for every stage, even when the graph for that stage
                // comes back empty.
                sb.Append(CreateTextWithHeading3(strLev + ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(resultTypeLabel, LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " - Stage: " + stage.Name));
                // _resetEvent is set and reset around a one-step increment of _currentPercentage
                // for each stage.
                _resetEvent.Set();
                _currentPercentage++;
                _resetEvent.Reset();
                // tableCount, imageCount and pathImageList are passed by ref, so the callee can
                // update them across stages.
                string res = CreateWallGraph(type, stage, designAssumption, null, imageFileName, imageExtensionPNG, tempFolder, reportOptions, ref tableCount, ref imageCount, ref pathImageList);

                // When the result is empty, nothing more is appended for the stage, no trailing
                // page break is added, and imageCount is decremented by one.
                if (res != string.Empty)
                {
                    sb.Append(res);
                    sb.Append(CreateBreakPage(false));
                }
                else
                    imageCount--;
            }
        }
    }
}
