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
        /// Several types share a label, so the report cannot tell them apart by label. Moment_NTC
        /// uses the same label as Moment, and Shear_NTC the same as Shear. Moment_EC2 and Shear_EC2
        /// reuse the capacity labels. The label also serves as the resource key for the heading
        /// text.
        /// </summary>
        public static string GetResultTypeLabel(ResultType type)
        {
            switch (type)
            {
                case ResultType.AxialLeftLeg: return "AxialLeftLeg";
                case ResultType.AxialLeftRight: return "AxialLeftRight";
                case ResultType.OverallMoment: return "OverallMoment";
                case ResultType.JointDeformation: return "JointDeformation";
                case ResultType.JointForce: return "JointForce";
                case ResultType.OneLegMoment: return "OneLegMoment";
                case ResultType.OneLegShear: return "OneLegShear";
                case ResultType.Moment: return "Moment";
                case ResultType.Shear: return "Shear";
                case ResultType.Moment_NTC: return "Moment";
                case ResultType.Shear_NTC: return "Shear";
                case ResultType.HoopForce: return "HoopForce";
                case ResultType.Axial: return "Axial";
                case ResultType.Displacement: return "Displacement";
                case ResultType.SigmaV: return "SigmaV";
                case ResultType.SigmaH: return "SigmaH";
                case ResultType.State: return "State";
                case ResultType.Cohesion: return "Cohesion";
                case ResultType.Pore: return "Pore";
                case ResultType.Gradient: return "Gradient";
                case ResultType.Ka: return "Ka";
                case ResultType.Kp: return "Kp";
                case ResultType.Ustar: return "Ustar";
                case ResultType.Peq: return "Peq";
                case ResultType.RatioMomentCaver: return "RatioMomentCaver";
                case ResultType.RatioShearCaver: return "RatioShearCaver";
                case ResultType.RatioConcreteCaver: return "RatioConcreteCaver";
                case ResultType.RatioRebarCaver: return "RatioRebarCaver";
                case ResultType.CrackWidth: return "CrackWidth";
                case ResultType.RatioMoment: return "RatioMomentSteelWorld";
                case ResultType.RatioShear: return "RatioShearSteelWorld";
                case ResultType.MomentCapacity: return "MomentCapacitySteelWorld";
                case ResultType.ShearCapacity: return "ShearCapacitySteelWorld";
                case ResultType.Moment_EC2: return "MomentCapacitySteelWorld";
                case ResultType.Shear_EC2: return "ShearCapacitySteelWorld";
                case ResultType.ZTau: return "ZTau";
                // An unmapped type shows a message box before throwing, so calling this off the UI
                // thread or in batch mode still raises the dialog.
                default: MessageBox.Show("ReportService.GetResultTypeLabel: type unknown"); throw new NotSupportedException("ReportService.GetResultTypeLabel");
            }
        }

        /// <summary>
        /// Only capacity and ratio types carry a limit state. Every other type, including Moment
        /// and Shear, ends in the exception.
        /// </summary>
        public static LimitStateEnum GetResultTypeLimitState(ResultType type)
        {
            switch (type)
            {
                case ResultType.RatioMomentCaver:
                case ResultType.RatioShearCaver:
                case ResultType.MomentCapacity:
                case ResultType.ShearCapacity:
                    return LimitStateEnum.ULTIMATE;
                case ResultType.CrackWidth:
                case ResultType.RatioConcreteCaver:
                case ResultType.RatioRebarCaver:
                    return LimitStateEnum.SERVICE;
                default: MessageBox.Show("ReportService.GetResultTypeLimitState: type unknown"); throw new NotSupportedException("ReportService.GetResultTypeLimitState");
            }
        }
        #endregion


        /// <summary>
        /// Writes one heading plus chart per stage of the design section. lev3 advances only when
        /// automatic numbering is on, so the caller sees the next free third-level number.
        /// imageCount and pathImageList are updated by CreateWallGraph through their references.
        /// </summary>
        private void CreateWallGraphSection(ResultType type, ref StringBuilder sb, int lev1, int lev2, ref int lev3, string imageFileName, string imageExtensionPNG, string tempFolder, ref int tableCount, ref int imageCount, ref List<string> pathImageList, DesignSection designSection, DesignAssumption designAssumption, ReportOptions reportOptions)
        {
            string resultTypeLabel = GetResultTypeLabel(type);

            sb.Append(CreateBreakPage(false));
            foreach (Stage stage in designSection.StageList)
            {
                string strLev = string.Empty;
                if (reportOptions.AutomaticNumberingTitles)
                {
                    // For example, with lev1=3, lev2=2 and lev3=1 the heading becomes "3.2.1. ",
                    // and the next stage then gets "3.2.2. ".
                    strLev = lev1.ToString() + "." + lev2.ToString() + "." + lev3.ToString() + ". ";
                    lev3 += 1;
                }
                sb.Append(CreateTextWithHeading3(strLev + ReportWizardRes.ResourceManager.GetString("Graph", LanguageHandler.GetCurrentCulture()) + " " + ReportWizardRes.ResourceManager.GetString(resultTypeLabel, LanguageHandler.GetCurrentCulture()) + " " + designAssumption.Name + " - Stage: " + stage.Name));
                // Each stage adds one step to the shared progress percentage. The reset event is
                // signalled around the increment, so waiters on _resetEvent are released while the
                // counter changes.
                _resetEvent.Set();
                _currentPercentage++;
                _resetEvent.Reset();
                string res = CreateWallGraph(type, stage, designAssumption, null, imageFileName, imageExtensionPNG, tempFolder, reportOptions, ref tableCount, ref imageCount, ref pathImageList);

                // The comparison is against string.Empty only, so a null result would also be
                // appended to the report.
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
