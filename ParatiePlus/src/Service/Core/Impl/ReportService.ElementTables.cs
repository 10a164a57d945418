/*
 * Builds the report's result tables as strings for a partial ReportService. There are per-stage
 * reaction tables for single structural elements (ELPL, truss, Cela, annular ring), envelope and
 * summary tables from precomputed lists, a per-stage thrust table for one wall side, and a tieback
 * verification envelope. Every method collects rows as an ArrayList of ArrayList rows, with header
 * rows first, and passes them to CreateTable. The table id is "tab_" plus tableCount, which is
 * incremented just before use. tableCount is passed by ref and shared by all these methods, so the
 * order in which a caller invokes them fixes the table numbering. Analysis results come from
 * ServiceLocator services, queried with the class's ignoreIncremental member.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using System.Windows;
using System.Runtime.Versioning;
using ParatiePlus.Command;
using ParatiePlusModel.Model.ModelObject;
using System.Reflection.PortableExecutable;
using ParatieAnalysis.Result;
using Environment = ParatiePlusModel.Model.Environment;
using PhysicalQuantities = ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Create ELPL table tab
        /// </summary>
        public string CreateELPLTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount)
        {
            // Result text returned to the caller; it gains at most one table, appended after
            // tableCount has been advanced.
            string res = string.Empty;
            // Prefix for the table id; with tableCount entering as 2, the table built below is
            // named "tab_3".
            string strTableID = "tab_";
            ArrayList tableDataList = new ArrayList();

            // First header row has two cells, matching the two-column stage rows: the design
            // assumption name and the localized "Reaction" label followed by the element name.
            ArrayList tableHeaderRow1 = new ArrayList() { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture()) + " " + structuralElement.Name };
            tableDataList.Add(tableHeaderRow1);

            // Column titles: the stage, and the force with the unit label of the current unit
            // system, passed through FormatText before being wrapped in parentheses.
            ArrayList celaHeader = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Force", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE,
                      Environment.CurrentUomSystem)) + ")" };

            tableDataList.Add(celaHeader);

            // Rows follow the order of designSection.StageList.
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
            {
                // A stage in which the element is not active gets no row at all, not even a zero
                // row.
                if (!ParatiePlus.Util.ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(structuralElement, stage))
                    continue;

                // Stages for which no ELPL result service is returned are also skipped without a
                // row.
                ParatieAnalysis.Service.ParatieElplResultService resultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieElplResultService(stage, designSection, designAssumption, structuralElement, ignoreIncremental);

                if (resultService != null)
                { 
                    // The entry is looked up by the ids of the element's wall, the design
                    // assumption, the stage and the element itself.
                    ParatieAnalysis.Output.Entry entry = resultService.GetElplResult(structuralElement.Wall.Id, designAssumption.Id, stage.Id, structuralElement.Id);

                    // The force is written as the entry's own text; a missing entry shows as "0"
                    // rather than dropping the row.
                    ArrayList tableRow = new ArrayList() { stage.Name, entry != null ? entry.Force : "0" };
                    tableDataList.Add(tableRow);
                }
            }

             // Counter is advanced before it is used in the id, so when it starts at 0 the first
             // table of the report is "tab_1".
             if (tableDataList.Count > 1)
            {
                tableCount++;
                res += CreateTable(strTableID + tableCount.ToString(), tableDataList);
            }

            return (res);
        }

        /// <summary>
        /// Create Truss table tab
        /// </summary>
        public string CreateTrussTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount)
        {
            // Same construction as CreateELPLTab, but the data comes from the truss result
            // service.
            string res = string.Empty;
            string strTableID = "tab_";
            ArrayList tableDataList = new ArrayList();

            // Two header cells, matching the stage and force columns of each data row.
            ArrayList tableHeaderRow1 = new ArrayList() { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture()) + " " + structuralElement.Name };
            tableDataList.Add(tableHeaderRow1);

            ArrayList celaHeader = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Force", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE,
                      Environment.CurrentUomSystem)) + ")" };

            tableDataList.Add(celaHeader);

            // One row per stage in StageList order, filtered as follows.
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
            {
                // A stage is skipped when the element is inactive there.
                if (!ParatiePlus.Util.ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(structuralElement, stage))
                    continue;

                // A stage is also skipped when the truss result service for it is null.
                ParatieAnalysis.Service.ParatieTrussResultService resultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieTrussResultService(stage, designSection, designAssumption, structuralElement, ignoreIncremental);

                if (resultService != null)
                {
                    // Lookup key: wall id, design assumption id, stage id and element id.
                    ParatieAnalysis.Output.Entry entry = resultService.GetTrussResult(structuralElement.Wall.Id, designAssumption.Id, stage.Id, structuralElement.Id);

                    // A missing entry becomes "0" in the force column.
                    ArrayList tableRow = new ArrayList() { stage.Name, entry != null ? entry.Force : "0" };
                    tableDataList.Add(tableRow);
                }
            }

            // The table id uses the counter after it has been incremented, shared with the other
            // table builders.
            if (tableDataList.Count > 1)
            {
                tableCount++;
                res += CreateTable(strTableID + tableCount.ToString(), tableDataList);
            }

            return (res);
        }

        /// <summary>
        /// Create Cela table tab
        /// </summary>
        public string CreateCelaTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount)
        {
            // Cela tables add a moment column to the stage and force columns of the ELPL and truss
            // tables.
            string res = string.Empty;
            string strTableID = "tab_";
            ArrayList tableDataList = new ArrayList();

            // A third " " cell pads the title row to the three columns used below.
            ArrayList tableHeaderRow1 = new ArrayList() { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture()) + " " + structuralElement.Name , " "};
            tableDataList.Add(tableHeaderRow1);

            // Column titles: stage, force with the force unit, and moment with the moment unit,
            // both taken from the current unit system.
            ArrayList celaHeader = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Force", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE,
                      Environment.CurrentUomSystem)) + ")", ReportWizardRes.ResourceManager.GetString("Moment", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.MOMENT,
                      Environment.CurrentUomSystem)) + ")" };

            tableDataList.Add(celaHeader);

            // Stages follow StageList order.
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
            {
                // Elements inactive in a stage produce no row for that stage.
                if (!ParatiePlus.Util.ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(structuralElement, stage))
                    continue;

                // No row is written when the Cela result service for the stage is null.
                ParatieAnalysis.Service.ParatieCelaResultService resultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieCelaResultService(stage, designSection, designAssumption, structuralElement, ignoreIncremental);

                if (resultService != null)
                {
                    // Entry keyed by wall, design assumption, stage and element ids.
                    ParatieAnalysis.Output.Entry entry = resultService.GetCelaResult(structuralElement.Wall.Id, designAssumption.Id, stage.Id, structuralElement.Id);

                    // Force and moment are copied as text from the entry; each falls back to "0"
                    // when there is no entry.
                    ArrayList tableRow = new ArrayList() { stage.Name, entry != null ? entry.Force : "0", entry != null ? entry.Moment : "0" };
                    tableDataList.Add(tableRow);
                }
            }

            // Shared counter is advanced, then used as the id suffix.
            if (tableDataList.Count > 1)
            {
                tableCount++;
                res += CreateTable(strTableID + tableCount.ToString(), tableDataList);
            }

            return (res);
        }

        /// <summary>
        /// Builds the per-stage table for an annular ring element. The ring radius is read from the
        /// element's X coordinate. Each row shows the entry's force and a third value equal to that
        /// force multiplied by the radius.
        /// </summary>
        public string CreateAnnularRingTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount)
        {
            string res = string.Empty;
            string strTableID = "tab_";
            // Radius used both in the header and in the per-stage product below.
            double radius = structuralElement.X.Value.Value;
            ArrayList tableDataList = new ArrayList();

            // Title row with three cells. The third shows the radius rounded to 3 decimals and the
            // length unit label, e.g. " R: 4.125 m" when the current unit system labels length as
            // "m".
            ArrayList tableHeaderRow1 = new ArrayList() { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture()) + " " + structuralElement.Name, " R: " + Math.Round(radius,3).ToString() + " " + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.LENGTH,
                      Environment.CurrentUomSystem) };
            tableDataList.Add(tableHeaderRow1);

            // The third column is headed with the hoop force label and the force-per-unit label,
            // both from the localization resources.
            ArrayList celaHeader = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Force", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE,
                      Environment.CurrentUomSystem)) + ")",
                   ParatiePlusLocalization.ResultsTableRes.GridHeader_HoopForce + " (" + FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem)) + ")"};

            tableDataList.Add(celaHeader);

            // Stages follow StageList order.
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
            {
                // Stages in which the ring is inactive are skipped.
                if (!ParatiePlus.Util.ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(structuralElement, stage))
                    continue;

                // A stage is also skipped when no annular ring result service is returned.
                ParatieAnalysis.Service.ParatieAnnularRingResultService resultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieAnnularRingResultService(stage, designSection, designAssumption, structuralElement, ignoreIncremental);

                if (resultService != null)
                {
                    // Looked up with the same four ids as the other element tables.
                    ParatieAnalysis.Output.Entry entry = resultService.GetAnnularRingResult(structuralElement.Wall.Id, designAssumption.Id, stage.Id, structuralElement.Id);

                    // Force text is parsed to a number so it can be scaled by the radius; with no
                    // entry it is 0.
                    double thrust = entry != null ? ParatieAnalysis.Utils.Conversion.StringToDouble(entry.Force) : 0;

                    // Third cell is force × radius rounded to 2 decimals; e.g. force "12.5" and
                    // radius 4 give "50". The second cell keeps the entry's original force text.
                    ArrayList tableRow = new ArrayList() { stage.Name, entry != null ? entry.Force : "0", entry != null ? Math.Round(thrust * radius,2).ToString() : "0" };
                    tableDataList.Add(tableRow);
                }
            }

            // Counter incremented, then used in the id.
            if (tableDataList.Count > 1)
            {
                tableCount++;
                res += CreateTable(strTableID + tableCount.ToString(), tableDataList);
            }

            return (res);
        }

        /// <summary>
        /// Create thrust envelope table tab
        /// </summary>
        public string CreateThrustEnvelopeTab(string title, DesignSection designSection, List<Tuple<Wall, Side, DesignAssumption, ParatiePlusModel.Model.ModelObject.Stage, double>> listRatio, ref int tableCount)
        {
            // Each tuple in listRatio holds wall, side, design assumption, stage and a ratio;
            // there is one row per usable tuple, in list order.
            string res = string.Empty;
            string strTableID = "tab_";
            ArrayList tableDataList = new ArrayList();

            // Five column titles; the last is the caller-supplied title for the ratio column.
            ArrayList celaHeader = new ArrayList() { ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()),
                         ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                         ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()),
                         ReportWizardRes.ResourceManager.GetString("Side", LanguageHandler.GetCurrentCulture()),
                         title };

            tableDataList.Add(celaHeader);

            // Unit row: only the ratio column carries a unit, "%", so the data rows hold bare
            // numbers.
            ArrayList celaHeaderUm = new ArrayList() { string.Empty,
                         string.Empty,
                         string.Empty,
                         string.Empty,
                         "%" };

            tableDataList.Add(celaHeaderUm);

            // Rows keep the order of listRatio.
            foreach (Tuple<Wall, Side, DesignAssumption, ParatiePlusModel.Model.ModelObject.Stage, double> tuple in listRatio)
            {
                // Tuples without a design assumption or a stage are left out. The wall is read
                // without a check, so it must be set whenever both of those are present.
                if (tuple.Item3 != null && tuple.Item4 != null)
                {
                    // Row order is assumption, stage, wall, side and then the ratio, printed with
                    // ToString and not rounded.
                    ArrayList tableRow = new ArrayList() { tuple.Item3.Name.ToString(),
                                                tuple.Item4.Name.ToString(),
                                                tuple.Item1.Name.ToString(),
                                                tuple.Item2.ToString(),
                                                 tuple.Item5.ToString()};

                    tableDataList.Add(tableRow);
                }
            }

            // Both header rows count here, so a table is made only when at least one tuple passed
            // the null check.
            if (tableDataList.Count > 2)
            {
                tableCount++;
                res += CreateTable(strTableID + tableCount.ToString(), tableDataList);
            }

            return (res);
        }

        /// <summary>
        /// Create structural element summary tab
        /// </summary>
        public string CreateStructuralElementSummaryTab(DesignSection designSection, Dictionary<BaseStructuralElement, Tuple<DesignAssumption, ParatiePlusModel.Model.ModelObject.Stage, double>> list, ref int tableCount, string resultType, string uom)
        {
            // Each dictionary entry maps an element to its governing design assumption, stage and
            // value, and produces one row.
            string res = string.Empty;
            string strTableID = "tab_";
            ArrayList tableDataList = new ArrayList();

            // The resultType text supplied by the caller heads the value column.
            ArrayList headerRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("StructuralElement", LanguageHandler.GetCurrentCulture()),
                         ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()),
                         ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                         resultType };

            tableDataList.Add(headerRow);

            // Unit row: the caller's uom string sits under the value column and the other cells
            // are empty.
            ArrayList um = new ArrayList() { string.Empty,
                         string.Empty,
                         string.Empty,
                         uom };

            tableDataList.Add(um);

            // Rows follow the dictionary's enumeration order, not any sort by value.
            foreach (BaseStructuralElement baseStructuralElement in list.Keys)
            {
                // Entries with no design assumption or no stage are skipped.
                if (list[baseStructuralElement].Item1 != null && list[baseStructuralElement].Item2 != null)
                {
                    // The value is rounded to 2 decimals; e.g. 123.456 is shown as "123.46".
                    ArrayList rowData = new ArrayList() { baseStructuralElement.Name,
                                                list[baseStructuralElement].Item1.Name,
                                                list[baseStructuralElement].Item2.Name,
                                                Math.Round(list[baseStructuralElement].Item3,2).ToString()};

                    tableDataList.Add(rowData);
                }
            }

            // Greater than 2 because of the two header rows, so at least one element row is needed
            // for a table.
            if (tableDataList.Count > 2)
            {
                tableCount++;
                res += CreateTable(strTableID + tableCount.ToString(), tableDataList);
            }

            return (res);
        }

        /// <summary>
        /// Create thrust tables tab
        /// </summary>
        public string CreateThrustTab(DesignSection designSection, DesignAssumption designAssumption, Wall wall, ref int tableCount, bool leftSide)
        {
            // Produces a single thrust table for one side of one wall across all stages of the
            // section.
            string res = string.Empty;
            string strTableID = "tab_";
            // leftSide selects Side.LEFT; otherwise Side.RIGHT is used for every lookup and in the
            // header.
            Side side = (leftSide) ? Side.LEFT : Side.RIGHT;

            // One summary service covers the whole section and design assumption. If it is null,
            // nothing is built, tableCount stays unchanged and an empty string is returned.
            ParatieAnalysis.Service.ParatieThrustResultService paratieThrustResultService = ParatiePlus.Util.ServiceLocator.AnalysisService.GetParatieThrustSummaryResultService(designSection, designAssumption, ignoreIncremental);

            if (paratieThrustResultService != null)
            {
                // Unit labels are taken from the service itself rather than from the unit system,
                // and are used only in the column titles.
                string trueEffectiveThrust = paratieThrustResultService.GetTrueEffectiveThrustVUom();
                string porePressureThrust = paratieThrustResultService.GetPorePressureThrustUom();
                string trueTotalThrust = paratieThrustResultService.GetTrueTotalThrustUom();
                string minAllowableThrust = paratieThrustResultService.GetMinimumAllowableThrustUom();
                string maxAllowableThrust = paratieThrustResultService.GetMaximumAllowableThrustUom();

                ArrayList tableDataList = new ArrayList();

                // Eight cells, matching the eight data columns: assumption name, result type, wall
                // label and placement, side label and side, then two blanks.
                ArrayList headerRow1 = new ArrayList() { "Design Assumption: " + designAssumption.Name.ToString(),
                             ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture()) + ": " + ReportWizardRes.ResourceManager.GetString("ThrustSummary", LanguageHandler.GetCurrentCulture()),
                             ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ":",
                             wall.WallPlacement.ToString(),
                             ReportWizardRes.ResourceManager.GetString("Side", LanguageHandler.GetCurrentCulture()),
                             side.ToString(),
                             string.Empty,
                              string.Empty };
                tableDataList.Add(headerRow1);

                // Columns: stage, five thrust values with their units, the percentage of maximum
                // resistance, and the true/active ratio.
                ArrayList headerRow2 = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                            ReportWizardRes.ResourceManager.GetString("TrueEffective", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(trueEffectiveThrust) + ")",
                            ReportWizardRes.ResourceManager.GetString("PorePressure", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(porePressureThrust) + ")",
                            ReportWizardRes.ResourceManager.GetString("TrueTotal", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(trueTotalThrust) + ")",

                            ReportWizardRes.ResourceManager.GetString("MinimumAllowable", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(minAllowableThrust) + ")",
                            ReportWizardRes.ResourceManager.GetString("MaximumAllowable", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(maxAllowableThrust) + ")",
                            ReportWizardRes.ResourceManager.GetString("PercentageMaximumResistance", LanguageHandler.GetCurrentCulture()),
                            ReportWizardRes.ResourceManager.GetString("TrueActive", LanguageHandler.GetCurrentCulture())};

                tableDataList.Add(headerRow2);

                // Every stage gets a row, with no activation check, in StageList order.
                foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
                {
                    // All five thrusts are rounded to 1 decimal here, so the two ratios below are
                    // computed from the rounded values.
                    double trueEffectiveThrustValue = Math.Round(paratieThrustResultService.GetTrueEffectiveThrust(wall.Id, stage.Id, side, designAssumption.Id), 1);
                    double porePressureThrustValue = Math.Round(paratieThrustResultService.GetPorePressureThrust(wall.Id, stage.Id, side, designAssumption.Id), 1);
                    double trueTotalThrustValue = Math.Round(paratieThrustResultService.GetTrueTotalThrust(wall.Id, stage.Id, side, designAssumption.Id), 1);

                    double minAllowableThrustValue = Math.Round(paratieThrustResultService.GetMinimumAllowableThrust(wall.Id, stage.Id, side, designAssumption.Id), 1);
                    double maxAllowableThrustValue = Math.Round(paratieThrustResultService.GetMaximumAllowableThrust(wall.Id, stage.Id, side, designAssumption.Id), 1);


                    // Percentage of maximum = effective / maximum × 100, rounded to 2 decimals;
                    // e.g. 45.0 and 120.0 give 37.5, shown as "37.5%". A zero maximum yields 0
                    // instead of dividing.
                    double perMaxResistVal = maxAllowableThrustValue == 0 ? 0 : Math.Round(trueEffectiveThrustValue / maxAllowableThrustValue * 100, 2);
                    // Effective thrust over minimum allowable, rounded to 2 decimals; e.g. 45.0 /
                    // 30.0 gives 1.5. A zero minimum yields 0.
                    double trueActiveVal = minAllowableThrustValue == 0 ? 0 : Math.Round(trueEffectiveThrustValue / minAllowableThrustValue, 2);

                    ArrayList rowData = new ArrayList() { stage.Name,
                                                 trueEffectiveThrustValue.ToString(),
                                                 porePressureThrustValue.ToString(),
                                                 trueTotalThrustValue.ToString(),
                                                 minAllowableThrustValue.ToString(),
                                                 maxAllowableThrustValue.ToString(),
                                                 perMaxResistVal.ToString() + "%",
                                                 trueActiveVal.ToString()};

                    tableDataList.Add(rowData);
                }

                // Once the service exists, the table is always emitted, whatever the number of
                // stages.
                tableCount++;
                res += CreateTable(strTableID + tableCount.ToString(), tableDataList);
            }

            return (res);
        }

        /// <summary>
        /// Create Tieback Envelope Table Tab
        /// </summary>
        public string CreateSummaryEnvelopeTiebackVerificationTab(DesignSection designSection, ref int tableCount)
        {
            // Builds one envelope table of tieback verifications over all design assumptions of
            // the section.
            string res = string.Empty;
            string strTableID = "tab_";

            // Filled through the ref argument by the verification service. Only the returned list
            // is used for the table.
            List<VerificationModule.Output.TiebackSafety> safetyList = new();

            // Returned list of governing verifications; an empty list means no table and an
            // unchanged tableCount.
            List<VerificationModule.Output.TiebackSafety> minVerifications = ServiceLocator.VerificationService.GetTiebackSafetyEnvelopeResults(
                designSection, designSection.DesignAssumptionList, ref safetyList);

            if (minVerifications.Count > 0)
            {
                ArrayList tableDataList = new ArrayList();

                // Title row; only the second cell carries text, the localized result type and
                // "TiebackVerification".
                ArrayList headerRow1 = new ArrayList() { string.Empty,
                                                         ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture()) + ": " + ReportWizardRes.ResourceManager.GetString("TiebackVerification", LanguageHandler.GetCurrentCulture()),
                                                         string.Empty,
                                                         string.Empty,
                                                         string.Empty,
                                                         string.Empty,
                                                         string.Empty,
                                                         string.Empty,
                                                         string.Empty };
                tableDataList.Add(headerRow1);

                // Force columns use the force-per-unit label. The last three titles are the two
                // check columns and the design assumption.
                ArrayList headerRow2 = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Tieback", LanguageHandler.GetCurrentCulture()),
                                                        ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                                        ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture()) + " (" + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem) + ")",
                                                        ReportWizardRes.ResourceManager.GetString("GEO_resistance", LanguageHandler.GetCurrentCulture()) + " (" + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem) + ")",
                                                        ReportWizardRes.ResourceManager.GetString("STR_resistance", LanguageHandler.GetCurrentCulture()) + " (" + UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem) + ")",
                                                        ReportWizardRes.ResourceManager.GetString("GEO_ratio", LanguageHandler.GetCurrentCulture()),
                                                        ReportWizardRes.ResourceManager.GetString("STR_ratio", LanguageHandler.GetCurrentCulture()),
                                                        TiebackVerificationRes.ResourceManager.GetString("TiebackCheck", LanguageHandler.GetCurrentCulture()),
                                                        TiebackVerificationRes.ResourceManager.GetString("TiebackCapacityDesignCheck", LanguageHandler.GetCurrentCulture()),
                                                        ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture())};

                tableDataList.Add(headerRow2);

                // Rows keep the order of the returned list.
                for (int i = 0; i < minVerifications.Count; i++)
                {
                    // Nominal design assumptions are left out. If every entry is nominal, the
                    // table holds only its two header rows.
                    if (!minVerifications[i].DesignAssumption.IsNominal)
                    {
                        // Reaction, both resistances and both ratios are rounded to 3 decimals.
                        ArrayList rowData = new ArrayList() { minVerifications[i].TiebackName,
                                                          minVerifications[i].StageName,
                                                          Math.Round(minVerifications[i].Reaction.Value.Value, 3).ToString(),
                                                          Math.Round(minVerifications[i].GeotechnicalResistance.Value.Value, 3).ToString(),
                                                          Math.Round(minVerifications[i].StructuralResistance.Value.Value, 3).ToString(),
                                                          Math.Round(minVerifications[i].GEO_ratio, 3).ToString(),
                                                          Math.Round(minVerifications[i].STR_ratio, 3).ToString()};

                        // Tieback check fails with "NO" when the smaller absolute resistance is
                        // below the absolute reaction; e.g. reaction 300, GEO 350 and STR 280 give
                        // min 280 < 300, so "NO". A passing row gets an empty cell.
                        if (Math.Min(Math.Abs(minVerifications[i].StructuralResistance.Value.Value), Math.Abs(minVerifications[i].GeotechnicalResistance.Value.Value)) < Math.Abs(minVerifications[i].Reaction.Value.Value))
                            rowData.Add("NO");
                        else
                            rowData.Add("");

                        // Capacity design check: "NO" when absolute structural resistance is below
                        // absolute geotechnical resistance, e.g. STR 280 < GEO 350. An empty cell
                        // when STR is equal or higher.
                        if (Math.Abs(minVerifications[i].StructuralResistance.Value.Value) < Math.Abs(minVerifications[i].GeotechnicalResistance.Value.Value))
                            rowData.Add("NO");
                        else
                            rowData.Add("");

                        // The assumption name goes last, after the two check cells, matching the
                        // column order of the header.
                        rowData.Add(minVerifications[i].DesignAssumption.Name);

                        tableDataList.Add(rowData);
                    }
                }

                // The counter is advanced whenever the list is non-empty, even if every row was
                // filtered out.
                tableCount++;
                res += CreateTable(strTableID + tableCount.ToString(), tableDataList);
            }

            return (res);
        }
    }
}
