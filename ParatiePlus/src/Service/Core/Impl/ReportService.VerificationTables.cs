/*
 * Builds the report's verification tables for tiebacks, trusses and walers of one design section
 * under one design assumption. Each method gets results through ServiceLocator services and turns
 * them into an ArrayList of rows. The rows are a title row with the assumption name and result
 * type, a localized column-header row with unit labels from the current unit system, then one row
 * per result with numbers rounded to three decimals. That list is handed to CreateTable. The
 * caller-owned tableCount is incremented before each table, giving ids "tab_N" in sequence; with
 * no results a method returns an empty string and leaves the counter unchanged.
 */
using ParatiePlusLocalization;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.AccessControl;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        #region ReportService

       /// <summary>
       /// Builds the tieback verification table from GetTiebackSafetyResults for this section and
       /// assumption. It returns string.Empty when the list is empty; otherwise it returns one
       /// table and the caller's counter has advanced by exactly one.
       /// </summary>
       public string CreateTiebackVerificationTab(DesignSection designSection, DesignAssumption designAssumption, ref int tableCount)
        {
            string strTab = string.Empty;
            // Prefix of the table id; the number appended comes from the shared tableCount, so ids
            // stay distinct across every table built with the same counter.
            string strTitleID = "tab_";
            VerificationModule.Output.TiebackSafetyResults results = ServiceLocator.VerificationService.GetTiebackSafetyResults(designSection, designAssumption);

            // An empty result list produces no table, no header rows and no counter change.
            if (results.TiebackSafetyList.Count > 0)
            {
                ArrayList tableData = new ArrayList();

                // Title row: the assumption name, the localized "result type: tieback
                // verification" text, and the assumption's Collection in the sixth cell, with
                // empty padding cells around it.
                ArrayList headerRow = new ArrayList { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture())
                        + ": " + ReportWizardRes.ResourceManager.GetString("TiebackVerification", LanguageHandler.GetCurrentCulture()), string.Empty, string.Empty, string.Empty,designAssumption.Collection, string.Empty, string.Empty};
                tableData.Add(headerRow);

                // Column headers; the three force columns carry the force unit label of
                // Environment.CurrentUomSystem. The last two columns hold the text flags appended
                // after the seven numeric and name cells of each row.
                ArrayList headerRow1 = new ArrayList { ReportWizardRes.ResourceManager.GetString("Tieback", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Reaction", LanguageHandler.GetCurrentCulture()) +" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("GEO_resistance", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("STR_resistance", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("GEO_ratio", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("STR_ratio", LanguageHandler.GetCurrentCulture()),
                                                       ParatiePlusLocalization.TiebackVerificationRes.ResourceManager.GetString("TiebackCheck", LanguageHandler.GetCurrentCulture()),
                                                       ParatiePlusLocalization.TiebackVerificationRes.ResourceManager.GetString("TiebackCapacityDesignCheck", LanguageHandler.GetCurrentCulture()) };
                tableData.Add(headerRow1);


                // One row per result entry in list order; entries can be skipped, so the row count
                // may be lower than TiebackSafetyList.Count.
                for (int j = 0; j < results.TiebackSafetyList.Count; j++)
                {

                    // Entries whose own DesignAssumption is nominal are left out. If every entry
                    // is nominal, the table still appears with only its two header rows and
                    // tableCount still advances.
                    if (!results.TiebackSafetyList[j].DesignAssumption.IsNominal)
                    {
                        // Names, then reaction, GEO and STR resistances and the two ratios, each
                        // rounded to three decimals by Math.Round (midpoint to even by default)
                        // and formatted by ToString in the current culture. Reaction and both
                        // resistances are read through .Value.Value with no null check.
                        ArrayList row = new ArrayList { results.TiebackSafetyList[j].TiebackName, results.TiebackSafetyList[j].StageName, Math.Round(results.TiebackSafetyList[j].Reaction.Value.Value, 3).ToString(),
                                                Math.Round(results.TiebackSafetyList[j].GeotechnicalResistance.Value.Value, 3).ToString(), Math.Round(results.TiebackSafetyList[j].StructuralResistance.Value.Value, 3).ToString(),
                                                Math.Round(results.TiebackSafetyList[j].GEO_ratio, 3).ToString(), Math.Round(results.TiebackSafetyList[j].STR_ratio, 3).ToString() };

                        //Modifiche Capacity Design
                        if (Math.Min(Math.Abs(results.TiebackSafetyList[j].StructuralResistance.Value.Value), Math.Abs(results.TiebackSafetyList[j].GeotechnicalResistance.Value.Value)) < Math.Abs(results.TiebackSafetyList[j].Reaction.Value.Value)) 
                        { 
                            // First check compares magnitudes: "NO" when the smaller of |STR| and
                            // |GEO| resistance is below |reaction|. Example: reaction -120, GEO
                            // 150, STR 100 gives min 100 < 120, so "NO"; with STR 130 the min is
                            // 130 and the cell stays empty.
                            row.Add("NO");
                        }
                        else
                        {
                            // Passing rows get an empty cell rather than a positive word, so only
                            // failures stand out in this column.
                            row.Add("");
                        }

                        // Second check, under the capacity design header: "NO" when |STR| is below
                        // |GEO|. With GEO 150 and STR 100 this gives "NO"; STR of 150 or more
                        // leaves the cell empty, equality counting as passing.
                        if (Math.Abs(results.TiebackSafetyList[j].StructuralResistance.Value.Value) < Math.Abs(results.TiebackSafetyList[j].GeotechnicalResistance.Value.Value)) 
                        { 
                            row.Add("NO");
                        }
                        else
                        {
                            row.Add("");
                        }
                        tableData.Add(row);
                    }
                }

                // The counter is incremented before use, so a caller starting at 0 gets "tab_1"
                // for its first table.
                tableCount++;
                strTab += CreateTable(strTitleID + tableCount.ToString(), tableData);
            }

            return strTab;
        }
        /// <summary>
        /// Builds the truss verification table. GetTrussSafetyResults returns a
        /// SteelWorldResultService object, which StrutService converts into a TrussSafetyResults
        /// list before any row is written. As with tiebacks, no entries means an empty string and
        /// an unchanged counter.
        /// </summary>
        public string CreateTrussVerificationTab(DesignSection designSection, DesignAssumption designAssumption, ref int tableCount)
        {
            // Overwritten for every row inside the loop; the initial 0 never reaches the table.
            double Reaction = 0;
            double Axial = 0;
            string strTab = string.Empty;
            string strTitleID = "tab_";

            VerificationModule.Service.SteelWorldResultService resultsTruss = ServiceLocator.VerificationService.GetTrussSafetyResults(designSection, designAssumption);

            VerificationModule.Output.TrussSafetyResults results = ServiceLocator.StrutService.ConvertTrussResultFromSteelWorldToList(designSection, designAssumption, resultsTruss);

            if (results.TrussSafetyList.Count > 0)
            {
                ArrayList tableData = new ArrayList();

                // Title row: here Collection sits in the third cell, followed by empty padding
                // cells.
                ArrayList headerRow = new ArrayList { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture())
                        + ": " + ReportWizardRes.ResourceManager.GetString("TrussVerification", LanguageHandler.GetCurrentCulture()), designAssumption.Collection, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
                tableData.Add(headerRow);

                // Fourteen column headers matching the fourteen cells of each data row. Only
                // distributed load and axial carry unit labels; spacing and length have none.
                ArrayList headerRow1 = new ArrayList { ReportWizardRes.ResourceManager.GetString("Truss", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Material", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("HorizontalSpacing", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Lenght", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("DistributedLoad", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("Axial", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("RatioMoment", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("RatioShear", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Buckling", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("LambdaY", LanguageHandler.GetCurrentCulture()), 
                                                       ReportWizardRes.ResourceManager.GetString("LambdaZ", LanguageHandler.GetCurrentCulture()), ReportWizardRes.ResourceManager.GetString("LambdaLateral", LanguageHandler.GetCurrentCulture())};
                tableData.Add(headerRow1);

                // Every converted entry becomes a row; there is no nominal filter as in the
                // tieback table.
                for (int j = 0; j < results.TrussSafetyList.Count; j++)
                {
                    // A missing Reaction or Axial quantity is shown as 0 instead of failing; the
                    // reaction value fills the distributed-load column.
                    Reaction= results.TrussSafetyList[j].Reaction == null ? 0 : results.TrussSafetyList[j].Reaction.Value.Value;
                    Axial = results.TrussSafetyList[j].Axial == null ? 0 : results.TrussSafetyList[j].Axial.Value.Value;

                    // Spacing and length are printed unrounded with plain ToString, read through
                    // .Value.Value without a null check. Loads, the three ratios and the three
                    // slenderness values are rounded to three decimals.
                    ArrayList row = new ArrayList { results.TrussSafetyList[j].TrussName, results.TrussSafetyList[j].SectionName, results.TrussSafetyList[j].MaterialName,
                                                    results.TrussSafetyList[j].Spacing.Value.Value.ToString(), results.TrussSafetyList[j].Length.Value.Value.ToString(), results.TrussSafetyList[j].StageName,
                                                    Math.Round(Reaction, 3).ToString(), Math.Round(Axial, 3).ToString(),
                                                    Math.Round(results.TrussSafetyList[j].RatioMoment, 3).ToString(), Math.Round(results.TrussSafetyList[j].RatioShear, 3).ToString(), Math.Round(results.TrussSafetyList[j].RatioBuckling, 3).ToString(),
                                                    Math.Round(results.TrussSafetyList[j].Lambda_y, 3).ToString(), Math.Round(results.TrussSafetyList[j].Lambda_z, 3).ToString(), Math.Round(results.TrussSafetyList[j].Lambda_lateral,3).ToString()};
                    tableData.Add(row);
                }

                // Same id scheme as the tieback table: one increment per table produced.
                tableCount++;
                strTab += CreateTable(strTitleID + tableCount.ToString(), tableData);
            }

            return strTab;
        }
        /// <summary>
        /// Create Walers verification table
        /// </summary>
        /// <param name="designSection"></param>
        /// <param name="designAssumption"></param>
        /// <param name="tableCount"></param>
        /// <returns></returns>
        public string CreateWalerVerificationTab(DesignSection designSection, DesignAssumption designAssumption, ref int tableCount)
        {
            // Reaction and Axial are shared by both tables this method can emit and are
            // overwritten for every row of each.
            double Reaction = 0;
            double Axial = 0;
            string strTab = string.Empty;
            string strTitleID = "tab_";
            // First pass uses SteelWorld results converted by WalerService. The results variable
            // is later reassigned with the Caver results, so the two passes never share rows.
            VerificationModule.Service.SteelWorldResultService resultsWaler = ServiceLocator.VerificationService.GetWalerSafetyResults(designSection, designAssumption);
            VerificationModule.Output.WalerSafetyResults results = ServiceLocator.WalerService.ConvertWalerResultFromSteelWorldToList(designSection, designAssumption, resultsWaler);

            // With no SteelWorld entries this block is skipped, strTab stays empty, and only the
            // Caver table can follow.
            if (results.WalerSafetyList.Count > 0)
            {
                ArrayList tableData = new ArrayList();

                // Title row with Collection in the third cell and empty padding after it.
                ArrayList headerRow = new ArrayList { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture())
                        + ": " + ReportWizardRes.ResourceManager.GetString("WalerVerification", LanguageHandler.GetCurrentCulture()), designAssumption.Collection, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
                tableData.Add(headerRow);

                // Column headers for the SteelWorld table; distributed load and axial use the
                // current unit system's labels, and the last three columns hold the moment, shear
                // and buckling ratios.
                ArrayList headerRow1 = new ArrayList { ReportWizardRes.ResourceManager.GetString("Waler", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("StructuralElement", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Material", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("DistributedLoad", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("Axial", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("RatioMoment", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("RatioShear", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Buckling", LanguageHandler.GetCurrentCulture()) };
                tableData.Add(headerRow1);

                for (int j = 0; j < results.WalerSafetyList.Count; j++)
                {

                    // Null quantities become 0; the reaction value fills the distributed-load
                    // column, as in the truss table.
                    Reaction = results.WalerSafetyList[j].Reaction == null ? 0 : results.WalerSafetyList[j].Reaction.Value.Value;
                    Axial = results.WalerSafetyList[j].Axial == null ? 0 : results.WalerSafetyList[j].Axial.Value.Value;

                    // Names first, then loads and the three ratios rounded to three decimals; no
                    // entry is filtered out.
                    ArrayList row = new ArrayList { results.WalerSafetyList[j].WalerName, results.WalerSafetyList[j].StructuralElementName,results.WalerSafetyList[j].SectionName, results.WalerSafetyList[j].MaterialName, results.WalerSafetyList[j].StageName,
                                                    Math.Round( Reaction, 3).ToString(), Math.Round(Axial, 3).ToString(),
                                                    Math.Round(results.WalerSafetyList[j].RatioMoment, 3).ToString(), Math.Round(results.WalerSafetyList[j].RatioShear, 3).ToString(), Math.Round(results.WalerSafetyList[j].RatioBuckling, 3).ToString() };
                    tableData.Add(row);
                }

                // The counter is advanced once per table written, so this method can advance it by
                // 0, 1 or 2.
                tableCount++;
                strTab += CreateTable(strTitleID + tableCount.ToString(), tableData);
            }

            // A blank paragraph separates the two tables only when the first one was written;
            // without SteelWorld results the Caver table starts the output directly.
            if (strTab.Length > 0)
            {
                strTab += CreateTextParagraph(string.Empty);
            }

            // Second pass: Caver results, converted by WalerService into the same
            // WalerSafetyResults shape as the first pass.
            VerificationModule.Service.CaverResultService resultsWalerCaver = ServiceLocator.VerificationService.GetWalerCaverResults(designSection, designAssumption);
            results = ServiceLocator.WalerService.ConvertWalerResultFromCaverToList(designSection, designAssumption, resultsWalerCaver);
            
            // An empty Caver list returns whatever the first pass produced, including the
            // separator paragraph if it was added.
            if (results.WalerSafetyList.Count > 0)
            {
                ArrayList tableData = new ArrayList();
                ArrayList headerRow;
                // ULTIMATE and GEO limit states are grouped together here and in the two tests
                // below; any other limit state takes the else branch.
                if (designAssumption.LimitState == LimitStateEnum.ULTIMATE || designAssumption.LimitState == LimitStateEnum.GEO)
                {

                    headerRow = new ArrayList { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture())
                        + ": " + ReportWizardRes.ResourceManager.GetString("WalerVerification", LanguageHandler.GetCurrentCulture()), designAssumption.Collection, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};
                }
                else
                {
                    headerRow = new ArrayList { "Design Assumption: " + designAssumption.Name.ToString(), ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture())
                        + ": " + ReportWizardRes.ResourceManager.GetString("WalerVerification", LanguageHandler.GetCurrentCulture()), designAssumption.Collection, string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
                }
                tableData.Add(headerRow);

                string label = string.Empty;
                string labelCW = string.Empty;
                // Fills both unit labels through ref in one call; only one is used, chosen by the
                // limit state test that follows.
                VerificationModule.Utils.VerificationUtils.getStirrupsAreaCrackWidthLabel(ref label, ref labelCW);

                ArrayList headerRow1;
                // This test must select the same branch as the test in the row loop, so that the
                // last header matches the last cell of every row.
                if (designAssumption.LimitState == LimitStateEnum.ULTIMATE || designAssumption.LimitState == LimitStateEnum.GEO)
                {
                    // ULTIMATE or GEO layout: the last column is stirrups area with the label
                    // obtained above.
                    headerRow1 = new ArrayList { ReportWizardRes.ResourceManager.GetString("Waler", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("StructuralElement", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Material", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("DistributedLoad", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("Axial", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("SafetyFactor", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("RatioShear", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("StirrupsArea", LanguageHandler.GetCurrentCulture())+" ("+label+")"};
                }
                else
                {
                    // Layout for the remaining limit states: the last column is crack width with
                    // its own label.
                    headerRow1 = new ArrayList { ReportWizardRes.ResourceManager.GetString("Waler", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("StructuralElement", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Section", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Material", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("DistributedLoad", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE_PER_UNIT, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("Axial", LanguageHandler.GetCurrentCulture())+" ("
                                                       +UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)+")",
                                                       ReportWizardRes.ResourceManager.GetString("SafetyConcrete", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("SafetyRebar", LanguageHandler.GetCurrentCulture()),
                                                       ReportWizardRes.ResourceManager.GetString("CrackWidth", LanguageHandler.GetCurrentCulture())+" ("+labelCW+")"};
                }
                tableData.Add(headerRow1);

                List<string> sectionNames = new List<string>();
                for (int j = 0; j < results.WalerSafetyList.Count; j++)
                {
                    if (!sectionNames.Contains(results.WalerSafetyList[j].SectionName))
                    {
                        sectionNames.Add(results.WalerSafetyList[j].SectionName);
                    }

                    // Same null handling as the first pass: a missing quantity is shown as 0.
                    Reaction = results.WalerSafetyList[j].Reaction == null ? 0 : results.WalerSafetyList[j].Reaction.Value.Value;
                    Axial = results.WalerSafetyList[j].Axial == null ? 0 : results.WalerSafetyList[j].Axial.Value.Value;

                    ArrayList row;
                    // The last cell follows the header choice: stirrups area for ULTIMATE or GEO,
                    // crack width otherwise. In both layouts RatioMoment and RatioShear fill the
                    // two columns before it.
                    if (designAssumption.LimitState == LimitStateEnum.ULTIMATE || designAssumption.LimitState == LimitStateEnum.GEO)
                    {
                        // Rounded to three decimals like the other numbers; its unit is the label
                        // fetched before the header row.
                        double stirrupsArea = results.WalerSafetyList[j].StirrupsArea;
                        row = new ArrayList { results.WalerSafetyList[j].WalerName, results.WalerSafetyList[j].StructuralElementName, results.WalerSafetyList[j].SectionName, results.WalerSafetyList[j].MaterialName, results.WalerSafetyList[j].StageName,
                                                    Math.Round( Reaction, 3).ToString(), Math.Round(Axial, 3).ToString(),
                                                    Math.Round(results.WalerSafetyList[j].RatioMoment, 3).ToString(), Math.Round(results.WalerSafetyList[j].RatioShear, 3).ToString(), Math.Round(stirrupsArea, 3).ToString() };
                    }
                    else
                    {
                        // Crack width, rounded to three decimals, in the unit given by labelCW.
                        double crackWidth = results.WalerSafetyList[j].CrackWidth;
                        row = new ArrayList { results.WalerSafetyList[j].WalerName, results.WalerSafetyList[j].StructuralElementName, results.WalerSafetyList[j].SectionName, results.WalerSafetyList[j].MaterialName, results.WalerSafetyList[j].StageName,
                                                    Math.Round( Reaction, 3).ToString(), Math.Round(Axial, 3).ToString(),
                                                    Math.Round(results.WalerSafetyList[j].RatioMoment, 3).ToString(), Math.Round(results.WalerSafetyList[j].RatioShear, 3).ToString(), Math.Round(crackWidth, 3).ToString() };
                    }

                    tableData.Add(row);
                }

                // Incremented separately from the first pass. Example: a counter at 3 with both
                // tables present yields ids "tab_4" and "tab_5" and leaves the caller with 5.
                tableCount++;
                strTab += CreateTable(strTitleID + tableCount.ToString(), tableData);
            }

            // The result holds zero, one or two tables, with a blank paragraph after the first
            // when it exists.
            return strTab;
        }
        #endregion
    }
}
