/*
 * Builds ODF table markup for report sections: stage-activation grids of supports and loads,
 * per-stage soil result tables for one wall side, and per-element force tables by stage. Each
 * builder collects rows as an ArrayList of ArrayLists, with the first row or two holding headers.
 * It then passes them to CreateTableWiding, or to CreateTable for numeric results. Every
 * table-producing call takes the shared tableCount by ref and increments it before naming the
 * table "tab_" plus the count. This keeps names distinct across a report that threads one counter
 * through them. The methods also read class-level state, ignoreIncremental and pageBreak, that the
 * partial class shares.
 */
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Threading;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Text;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns one two-cell row per item in obj: the item's Name and a marked glyph cell.
        /// Because obj is dynamic, any enumerable whose items expose Name and are accepted by
        /// GetActiveValueByStage works, with binding checked only at run time. Two cells per row
        /// matches the two-column header built by CreateGantForStageActive.
        /// </summary>
        public ArrayList addRowStage(dynamic obj, Stage stage, DesignSection designSection)
        {

            var right = new ArrayList();

            // An empty collection yields an empty list, so that element kind adds no rows to the
            // grid.
            foreach (var element in obj)
            {
                var rowStage = new ArrayList();
                rowStage.Add(element.Name);
                // The "Wingdings" prefix is a marker, not display text. CreateTableWiding checks
                // it to pick the Wingdings cell style and then strips it, so both sides must use
                // exactly this spelling. Which of the two glyph codes is written depends only on
                // GetActiveValueByStage for this stage and element.
                rowStage.Add(GetActiveValueByStage(stage, element) ? "Wingdings\uF0FE" : "Wingdings\uF0A8");
                right.Add(rowStage);

            }

            return right;
        }

        /// <summary>
        /// Builds the activation grid for many stages: a header of "Name" plus one column per stage
        /// in tuplaStageList order, a blank spacer row, then rows from addRow for each element
        /// kind. The grid is rendered through CreateTableWiding, so glyph cells get the Wingdings
        /// style.
        /// </summary>
        public string CreateGantStageActive(DesignSection designSection, List<Tuple<int, Stage>> tuplaStageList, ref int tableCount)
        {
       
            string result = string.Empty;
            var tableName = "tab_";
            var leftSide = new ArrayList();
            var header = new ArrayList();
            header.Add("Name");
            foreach (var stage in tuplaStageList)
            {
                header.Add(stage.Item2.Name);
            }
            // The spacer row has the same width as the header, 1 + number of stages (3 stages give
            // 4 blank cells). CreateTableWiding treats it as the second header row.
            var p = new ArrayList();
            p.Add(" ");
            foreach (var s in tuplaStageList)
            {
                p.Add(" ");
            }
            leftSide.Add(header);
            leftSide.Add(p);
            // Surface surcharges come from the model's current design section rather than the
            // designSection argument, while the other element kinds come from project-wide
            // services.
            var designsectionglobal = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // The order of these calls fixes the order of the row groups in the table: tiebacks
            // first, wall line loads last.
            leftSide.AddRange(addRow(ServiceLocator.TieBackService.GetAllTieBacksInProject(),designSection, tuplaStageList));
            leftSide.AddRange(addRow(ServiceLocator.StrutService.GetAllStrutsInProject(), designSection, tuplaStageList));
            leftSide.AddRange(addRow(ServiceLocator.RakerService.GetAllRakersInProject(), designSection, tuplaStageList));
            leftSide.AddRange(addRow(ServiceLocator.SlabService.GetAllSlabsInProject(), designSection, tuplaStageList));
            leftSide.AddRange(addRow(ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject(), designSection, tuplaStageList));
            leftSide.AddRange(addRow(ServiceLocator.SpringService.GetAllSpringsInProject(), designSection, tuplaStageList));
            leftSide.AddRange(addRow(ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject(), designSection, tuplaStageList));
            leftSide.AddRange(addRow(ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject(), designSection, tuplaStageList));
            leftSide.AddRange(addRow(ServiceLocator.SlipRestraintService.GetAllSlipRestraintsInProject(), designSection, tuplaStageList));
            leftSide.AddRange(addRow(designsectionglobal.SurfaceSurchargeList, designSection, tuplaStageList));
                               
            leftSide.AddRange(addRow(ServiceLocator.WallSurchargeService.GetAllWallSurchargesInProject(), designSection, tuplaStageList));

            leftSide.AddRange(addRow(ServiceLocator.WallLineLoadService.GetAllWallLineLoadsInProject(), designSection, tuplaStageList));

            // The counter is incremented before use, so a caller starting from 0 gets "tab_1" for
            // its first table.
            tableCount++;
            result += CreateTableWiding(tableName + tableCount.ToString(), leftSide);

            return result;
        }
        /// <summary>
        /// Writes rows as an ODF table:table element, one text:p per cell. The first row and the
        /// second row are each wrapped in their own table:table-header-rows block and use the
        /// header text style. Later cells that begin with the "Wingdings" marker get the Wingdings
        /// style with the marker removed; all other cells get the plain centered style.
        /// </summary>
        public string CreateTableWiding(string tableName, ArrayList rows)
        {
          
            StringBuilder table = new StringBuilder();
            // Dispatcher.Invoke is synchronous, so the builder is fully written before
            // table.ToString() runs at the end.
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {


                table.Append("<table:table table:name=\"" + tableName + "\">");
                // The column count comes only from the first row, so rows must be non-empty and
                // rows[0] must be an ArrayList. Every row is expected to have that same width; for
                // example, a header of Name plus 3 stages gives number-columns-repeated="4".
                table.Append(
                    $"<table:table-column table:number-columns-repeated=\"{(rows[0] as ArrayList).Count.ToString()}\"/>");

                // Two flags form a small state machine. Row 1 has header set; row 2 has
                // secondHeader set; from row 3 on, both are false and cells are styled by content.
                var header = true;
                var secondHeader = false;
                foreach (ArrayList r in rows)
                {
                    if (header)
                    {
                        table.Append($"<table:table-header-rows>");
                    }

                    if (secondHeader)
                    {
                        table.Append($"<table:table-header-rows>");
                    }


                    table.Append("<table:table-row>");

                    foreach (var s in r)
                    {
                        table.Append("<table:table-cell office:value-type=\"string\" >");
                        // Header rows take the header style whatever their content, so a marked
                        // cell there keeps header styling, though the marker is still stripped
                        // below.
                        if (header == true)
                        {
                            table.Append("<text:p text:style-name=\"" + getStyle("ParatiePlus_TableHeaderRowText") + "\">");
                        }
                        else if (secondHeader == true)
                        {
                            table.Append("<text:p text:style-name=\"" + getStyle("ParatiePlus_TableHeaderRowText") + "\">");
                        }
                        else if (s.ToString().StartsWith("Wingdings"))
                        {
                            table.Append("<text:p text:style-name=\"" + getStyle("ParatiePlus_TableTextWingdingsAlignedCenter") + "\">");
                        }
                        else
                        {
                            table.Append("<text:p text:style-name=\"" + getStyle("ParatiePlus_TableTextAlignedCenter") + "\">");
                        }

                        // The marker check applies to every row, header rows included,
                        // independently of the style choice above.
                        if (s.ToString().StartsWith("Wingdings"))
                        {
                            // Replace removes every occurrence of "Wingdings", not only a leading
                            // one; for the cells built by addRowStage, only the single glyph
                            // character remains.
                            table.Append(s.ToString().Replace("Wingdings", ""));
                        }
                        else
                        {
                            table.Append(s);
                        }
                        table.Append("</text:p>");

                        table.Append("</table:table-cell>");
                    }
                    table.Append("</table:table-row>");
                    // The closing tag must follow the row so that each of the first two rows ends
                    // up in its own header-rows block, matching the opening tags emitted above.
                    if (header == true)
                    {
                        header = false;
                        secondHeader = true;
                        table.Append("</table:table-header-rows>");
                    }
                    else if (secondHeader == true)
                    {
                        secondHeader = false;
                        table.Append("</table:table-header-rows>");
                    }
                }
                table.Append("</table:table>\r\n");
            });
            // Clears the class-level pageBreak flag once a table has been produced.
            if (pageBreak) { pageBreak = false; }

            return table.ToString();
        }

        /// <summary>
        /// Single-stage variant of the activation grid: a "Name" column and one column for stage, a
        /// blank two-cell spacer row, then rows from addRowStage in the same element-kind order as
        /// CreateGantStageActive.
        /// </summary>
        public string CreateGantForStageActive(DesignSection designSection,Stage stage, ref int tableCount)
        {
            string result = string.Empty;
            var mf = string.Empty;
            var tableName = "tab_";
            var leftSide = new ArrayList();
            var header = new ArrayList();
            header.Add("Name");
            header.Add(stage.Name);
            var p = new ArrayList();
            p.Add(" ");
            p.Add(" ");
            leftSide.Add(header);
            leftSide.Add(p);
            var designsectionglobal = ServiceLocator.MainModelService.GetCurrentDesignSection();

            leftSide.AddRange(addRowStage(ServiceLocator.TieBackService.GetAllTieBacksInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.StrutService.GetAllStrutsInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.RakerService.GetAllRakersInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.SlabService.GetAllSlabsInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.SpringService.GetAllSpringsInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.CombinedWallElementService.GetAllCombinedWallElementsInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.SlipRestraintService.GetAllSlipRestraintsInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(designsectionglobal.SurfaceSurchargeList, stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.WallSurchargeService.GetAllWallSurchargesInProject(), stage, designSection));
            leftSide.AddRange(addRowStage(ServiceLocator.WallLineLoadService.GetAllWallLineLoadsInProject(), stage, designSection));

            tableCount++;
            result += mf + CreateTableWiding(tableName + tableCount.ToString(), leftSide);

            return result;
        }
        
        /// <summary>
        /// Builds the soil results table for one wall, stage and design assumption on the chosen
        /// side. It returns an empty string, leaving tableCount untouched, when the result service
        /// or any checked result list is null.
        /// </summary>
        public string CreateSoilTab(Stage stage, DesignAssumption designAssumption, Wall wall, ref int tableCount, Boolean leftSide)
        {
            string result = string.Empty;
            var tableName = "tab_";

            // The boolean selects the side: true reads Side.LEFT results and false reads
            // Side.RIGHT. The side name is also printed in the title row.
            Side s = leftSide ? Side.LEFT : Side.RIGHT;

            // The result service is looked up by the stage's Parent together with the class-level
            // ignoreIncremental setting.
            var soilResult = ServiceLocator.AnalysisService.GetParatieSoilResultService(stage.Parent, designAssumption, ignoreIncremental);
            if (soilResult != null)
            {
                var pressureListEffective = soilResult.GetResult(ResultType.SOIL_EFF_SIGMAH, wall.Id, stage.Id, s, designAssumption.Id);
                var pressureListWater = soilResult.GetResult(ResultType.SOIL_PORE, wall.Id, stage.Id, s, designAssumption.Id);
                var pressureListTotal = soilResult.GetResult(ResultType.SOIL_SIGMAH, wall.Id, stage.Id, s, designAssumption.Id);
                // State values are passed through Conversion.TranslateSoilState before display and
                // are later printed with ToString, without rounding.
                var soilListState = Conversion.TranslateSoilState(soilResult.GetResult(ResultType.SOIL_STATE, wall.Id, stage.Id, s, designAssumption.Id));
                var soilPressureListLeft = soilResult.GetResult(ResultType.SOIL_APPCOHE_A, wall.Id, stage.Id, s, designAssumption.Id);
                var soilPressureListRight = soilResult.GetResult(ResultType.SOIL_APPCOHE_P, wall.Id, stage.Id, s, designAssumption.Id);
                var soilConstrainListLower = soilResult.GetResult(ResultType.SOIL_PEQ, wall.Id, stage.Id, s, designAssumption.Id);
                var ageListYield = soilResult.GetResult(ResultType.SOIL_SU_A, wall.Id, stage.Id, s, designAssumption.Id);
                var ageListPeak = soilResult.GetResult(ResultType.SOIL_SU_P, wall.Id, stage.Id, s, designAssumption.Id);
                var ageListMobilized = soilResult.GetResult(ResultType.SOIL_ADHESION, wall.Id, stage.Id, s, designAssumption.Id);
                var tresca = soilResult.GetResult(ResultType.SOIL_COHESION, wall.Id, stage.Id, s, designAssumption.Id);
                var zDof = soilResult.GetResult(ResultType.SOIL_ZTAU, wall.Id, stage.Id, s, designAssumption.Id);
                // zDof is not part of this check; it is read only when ZDofActive adds its column.
                if (pressureListEffective != null && pressureListWater != null && pressureListTotal != null && soilListState != null && soilPressureListLeft != null && soilPressureListRight != null && soilConstrainListLower != null && ageListYield != null && ageListPeak != null && ageListMobilized != null && tresca != null)
                {
                    soilResult.GetUom(ResultType.SOIL_EFF_SIGMAH);
                    var uomWaterP = soilResult.GetUom(ResultType.SOIL_PORE);
                    var uomTotalP = soilResult.GetUom(ResultType.SOIL_SIGMAH);
                    var uomSoilState = soilResult.GetUom(ResultType.SOIL_STATE);
                    var uomTotalLeft = soilResult.GetUom(ResultType.SOIL_APPCOHE_A);
                    var uomTotalRight = soilResult.GetUom(ResultType.SOIL_APPCOHE_P);
                    var uomTotalLowerBound = soilResult.GetUom(ResultType.SOIL_PEQ);
                    var uomYieldShearStrength = soilResult.GetUom(ResultType.SOIL_SU_A);
                    var uomPeakShearStrength = soilResult.GetUom(ResultType.SOIL_SU_P);
                    var uomMobilizedShearStress = soilResult.GetUom(ResultType.SOIL_ADHESION);
                    var uomTresca = soilResult.GetUom(ResultType.SOIL_COHESION);
                    var uomZDOF = soilResult.GetUom(ResultType.SOIL_ZTAU);

                    var table = new ArrayList();
                    // The title row holds 12 cells, padded with empty strings, so that its width
                    // equals the 12-cell column header. ZDofActive adds a 13th cell here, just as
                    // it does in every other row.
                    var firstRow = new ArrayList(){ "Design Assumption: " , designAssumption.Name.ToString() , ReportWizardRes.ResourceManager.GetString("SoilResults", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": ", wall.WallPlacement.ToString(), string.Empty, ReportWizardRes.ResourceManager.GetString("Side", LanguageHandler.GetCurrentCulture()), s.ToString(), string.Empty, string.Empty, string.Empty, string.Empty };
                    if (stage.Parent.AnalysisProperty.ZDofActive) { firstRow.Add(string.Empty); }
                    table.Add(firstRow);
                    // Column header cells are: Stage, Z with the current length unit, then ten
                    // localized result labels. Each label gets " (unit)" only when GetUom returned
                    // a non-empty string, formatted through FormatText. Effective stress supplies
                    // the Z column but has no value column of its own.
                    var secondRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_PORE), LanguageHandler.GetCurrentCulture()) + (uomWaterP != string.Empty ? " (" + FormatText(uomWaterP) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_SIGMAH), LanguageHandler.GetCurrentCulture()) + (uomTotalP != string.Empty ? " (" + FormatText(uomTotalP) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_STATE), LanguageHandler.GetCurrentCulture()) + (uomSoilState != string.Empty ? " (" + FormatText(uomSoilState) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_APPCOHE_A), LanguageHandler.GetCurrentCulture()) + (uomTotalLeft != string.Empty ? " (" + FormatText(uomTotalLeft) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_APPCOHE_P), LanguageHandler.GetCurrentCulture()) + (uomTotalRight != string.Empty ? " (" + FormatText(uomTotalRight) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_PEQ), LanguageHandler.GetCurrentCulture()) + (uomTotalLowerBound != string.Empty ? " (" + FormatText(uomTotalLowerBound) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_SU_A), LanguageHandler.GetCurrentCulture()) + (uomYieldShearStrength != string.Empty ? " (" + FormatText(uomYieldShearStrength) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_SU_P), LanguageHandler.GetCurrentCulture()) + (uomPeakShearStrength != string.Empty ? " (" + FormatText(uomPeakShearStrength) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_ADHESION), LanguageHandler.GetCurrentCulture()) + (uomMobilizedShearStress != string.Empty ? " (" + FormatText(uomMobilizedShearStress) + ")" : string.Empty), ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_COHESION), LanguageHandler.GetCurrentCulture()) + (uomTresca != string.Empty ? " (" + FormatText(uomTresca) + ")" : string.Empty)};
                    if (stage.Parent.AnalysisProperty.ZDofActive) { secondRow.Add(ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(ResultType.SOIL_ZTAU), LanguageHandler.GetCurrentCulture()) + (uomZDOF != string.Empty ? " (" + FormatText(uomZDOF) + ")" : string.Empty)); }
                    table.Add(secondRow);

                    // One row is written per point of the effective-pressure list. The other lists
                    // are indexed by the same i, so each must be at least that long.
                    for (int i = 0; i < pressureListEffective.Count; i++)
                    {
                        // A value is shown only when its point's Z equals the effective-pressure Z
                        // at the same index; otherwise the cell is blank. Numbers are rounded to 3
                        // decimals with Math.Round's default midpoint-to-even rule, so 12.34567
                        // prints as "12.346".
                        var thirdRow = new ArrayList() { stage.Name, Math.Round(pressureListEffective[i].Z, 3).ToString(), (pressureListWater[i].Z == pressureListEffective[i].Z ? Math.Round(pressureListWater[i].Value, 3).ToString() : string.Empty), (pressureListTotal[i].Z == pressureListEffective[i].Z ? Math.Round(pressureListTotal[i].Value, 3).ToString() : string.Empty), (soilListState[i].Z == pressureListEffective[i].Z ? soilListState[i].Value.ToString() : string.Empty), (soilPressureListLeft[i].Z == pressureListEffective[i].Z ? Math.Round(soilPressureListLeft[i].Value, 3).ToString() : string.Empty), (soilPressureListRight[i].Z == pressureListEffective[i].Z ? Math.Round(soilPressureListRight[i].Value, 3).ToString() : string.Empty), (soilConstrainListLower[i].Z == pressureListEffective[i].Z ? Math.Round(soilConstrainListLower[i].Value, 3).ToString() : string.Empty), (ageListYield[i].Z == pressureListEffective[i].Z ? Math.Round(ageListYield[i].Value, 3).ToString() : string.Empty), (ageListPeak[i].Z == pressureListEffective[i].Z ? Math.Round(ageListPeak[i].Value, 3).ToString() : string.Empty), (ageListMobilized[i].Z == pressureListEffective[i].Z ? Math.Round(ageListMobilized[i].Value, 3).ToString() : string.Empty), (tresca[i].Z == pressureListEffective[i].Z ? Math.Round(tresca[i].Value, 3).ToString() : string.Empty) };
                        // The zDof cell is added under the same flag as its header, which keeps
                        // every row the same width as the header rows.
                        if (stage.Parent.AnalysisProperty.ZDofActive) { thirdRow.Add((zDof[i].Z == pressureListEffective[i].Z ? Math.Round(zDof[i].Value, 3).ToString() : string.Empty)); }
                        table.Add(thirdRow);
                    }

                    tableCount++;
                    // This table goes through CreateTable, not CreateTableWiding, since it carries
                    // no glyph cells.
                    result += CreateTable(tableName + tableCount.ToString(), table);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a two-column table of the given element's force per stage: a title row with the
        /// assumption name and element name, a header row with the force unit, then one row per
        /// qualifying stage.
        /// </summary>
        public string CreateWireTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement tieback, ref int tableCount)
        {
            string result = string.Empty;
            var tableName = "tab_";
            var table = new ArrayList();
            var firstRow = new ArrayList() { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture()) + " " + tieback.Name };
            table.Add(firstRow);
            var secondRow = new ArrayList() { ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Force", LanguageHandler.GetCurrentCulture()) + " (" + FormatText(UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)) + ")" };
            table.Add(secondRow);
            // Stages are visited in StageList order. A stage is skipped when the element is
            // inactive in it or when no wire result service is returned for it, so skipped stages
            // leave no row.
            foreach (Stage stage in designSection.StageList)
            {
                if (ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(tieback, stage))
                {
                    var wireResultService = ServiceLocator.AnalysisService.GetParatieWireResultService(stage, designSection, designAssumption, tieback, ignoreIncremental);
                    if (wireResultService != null)
                    {
                        var wireResult = wireResultService.GetWireResult(tieback.Wall.Id, designAssumption.Id, stage.Id, tieback.Id);

                        // A missing wire result for an active stage is shown as "0" rather than
                        // omitting the row.
                        var thirdRow = new ArrayList() { stage.Name, wireResult != null ? wireResult.Force : "0" };
                        table.Add(thirdRow);
                    }
                }
            }

            if (table.Count > 1)
            {
                tableCount++;
                result += CreateTable(tableName + tableCount.ToString(), table);
            }
            return result;
        }
    }
}
