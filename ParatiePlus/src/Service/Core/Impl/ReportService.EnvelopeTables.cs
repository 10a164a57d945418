/*
 * Builds report tables as XML strings: slab internal forces per stage, and left/right envelopes of
 * wall displacements or wall element results against depth. Each public method gets a result
 * service from ServiceLocator.AnalysisService and fills an ArrayList of rows, with header rows
 * first and data rows after. It then increments the caller's tableCount and passes "tab_" plus the
 * new count to CreateTable. The envelope methods read stage check boxes from
 * reportOptions.EnvelopeTable and collect (design assumption id, stage id) pairs. They ask for an
 * envelope service over the distinct assumption ids and pair the left and right values by depth
 * through MergeResults. When no service or selection yields data, the result is an empty string
 * and tableCount is left unchanged.
 */
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns one seven-column table: a title row, a header row with units, then one row per
        /// stage whose slab result service exists. Stages without a service are skipped silently,
        /// so the table may have fewer data rows than the section has stages.
        /// </summary>
        public string CreateSlabTab(DesignSection designSection, DesignAssumption designAssumption, BaseStructuralElement structuralElement, ref int tableCount)
        {

            string xml = string.Empty;

            string NomeTabella = "tab_";

            // The first stage's service is used only to read units and to decide whether any table
            // is built. If it is null, the method returns an empty string and does not touch
            // tableCount. StageList must hold at least one stage.
            ParatieSlabResultService paratieWallResultService = ServiceLocator.AnalysisService.GetParatieSlabResultService(designSection.StageList[0], designSection, designAssumption, structuralElement, ignoreIncremental);

            if (paratieWallResultService != null)
            {
                string uom_sforzoTaglio = paratieWallResultService.GetShearUom();
                string uom_momentoFlettente = paratieWallResultService.GetMomentUom();
                string uom_sforzoAssiale = paratieWallResultService.GetAxialUom();
                string uom_sovraccarico = paratieWallResultService.GetSurchargeUom();

                ArrayList tabC = new ArrayList();

                // Padded with four empty strings so the title row has the same seven cells as the
                // header row and the data rows.
                ArrayList tabRiga1 = new ArrayList { "Design Assumption: "+ designAssumption.Name.ToString(),""+ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture())+": "+ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Slab", LanguageHandler.GetCurrentCulture()),structuralElement.Name,string.Empty,string.Empty,string.Empty,string.Empty};
                tabC.Add(tabRiga1);

                ArrayList tabRiga2 = new ArrayList { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                                                     ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("ShearA", LanguageHandler.GetCurrentCulture())+" ("+ FormatText(uom_sforzoTaglio) + ")",
                                                     ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("ShearB", LanguageHandler.GetCurrentCulture())+" ("+ FormatText(uom_sforzoTaglio) + ")",
                                                     ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("MomentA", LanguageHandler.GetCurrentCulture())+" ("+ FormatText(uom_momentoFlettente) + ")",
                                                     ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("MomentB", LanguageHandler.GetCurrentCulture())+" ("+ FormatText(uom_momentoFlettente) + ")",
                                                     ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Axial", LanguageHandler.GetCurrentCulture())+" ("+ FormatText(uom_sforzoAssiale) + ")",
                                                     ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Surcharge", LanguageHandler.GetCurrentCulture())+" ("+ FormatText(uom_sovraccarico) + ")",
                                                 };
                tabC.Add(tabRiga2);

                foreach (Stage stage in designSection.StageList)
                {
                    // Fetched again for each stage because results are stage-specific; the
                    // variable from the units lookup is reused.
                    paratieWallResultService = ServiceLocator.AnalysisService.GetParatieSlabResultService(stage, designSection, designAssumption, structuralElement, ignoreIncremental);
                    if (paratieWallResultService != null)
                    {
                        ParatieAnalysis.Output.Entry shearA_Entry = paratieWallResultService.GetShearAResult(stage.Id, designAssumption.Id, structuralElement.Id);
                        ParatieAnalysis.Output.Entry shearB_Entry = paratieWallResultService.GetShearBResult(stage.Id, designAssumption.Id, structuralElement.Id);
                        ParatieAnalysis.Output.Entry momentA_Entry = paratieWallResultService.GetMomentAResult(stage.Id, designAssumption.Id, structuralElement.Id);
                        ParatieAnalysis.Output.Entry momentB_Entry = paratieWallResultService.GetMomentBResult(stage.Id, designAssumption.Id, structuralElement.Id);
                        ParatieAnalysis.Output.Entry axial_Entry = paratieWallResultService.GetAxialResult(stage.Id, designAssumption.Id, structuralElement.Id);
                        ParatieAnalysis.Output.Entry surcharge_Entry = paratieWallResultService.GetSurchargeResult(stage.Id, designAssumption.Id, structuralElement.Id);

                        // A missing entry prints as the text "0", so an absent result cannot be
                        // told apart from a real zero in the report.
                        ArrayList tabRiga = new ArrayList { stage.Name,
                                                            shearA_Entry != null ? shearA_Entry.Shear_a : "0",
                                                            shearB_Entry != null ? shearB_Entry.Shear_b : "0",
                                                            momentA_Entry != null ? momentA_Entry.Moment_a : "0",
                                                            momentB_Entry != null ? momentB_Entry.Moment_b : "0",
                                                            axial_Entry != null ? axial_Entry.Axial : "0",
                                                            surcharge_Entry != null ? surcharge_Entry.Surcharge : "0"
                                                     };
                        tabC.Add(tabRiga);
                    }
                }

                // Incremented before use, so a caller starting at 0 gets "tab_1" for its first
                // table, and the updated count flows back through the ref parameter.
                tableCount += 1;
                xml += CreateTable(NomeTabella + tableCount.ToString(), tabC);

            }

            return xml;
        }


        /// <summary>
        /// Produces a three-column table of depth, left-side and right-side displacement envelopes
        /// for one wall. It includes only the stages the user checked in
        /// reportOptions.EnvelopeTable. tempFolder and designAssumption are not read beyond the
        /// initial service lookup.
        /// </summary>
        public string CreateDisplacementEnvelopeTable(ParatieAnalysis.Result.ResultType type, DesignSection designSection, DesignAssumption designAssumption, Wall wall, string tempFolder, ParatiePlus.Util.ReportOptions reportOptions, ref int tableCount, bool isNominal)
        {
            string xml = "";

            string NomeTabella = "tab_";

            // Each pair is (design assumption id, stage id); the full list is later passed to
            // UpdateEnvelope, while reqDesignAssumption keeps only the distinct ids.
            List<Tuple<int,int>> activeDesignAssumption = new List<Tuple<int, int>>();
            List<int> reqDesignAssumption = new List<int>();

            // The last stage's Parent picks the service used for the units label and the existence
            // check, so an empty StageList is not handled here.
            Stage finalStage = designSection.StageList[designSection.StageList.Count - 1];

            string selectedDesignAssumption = string.Empty;

            ParatieDisplacementResultService paratieDisplacementResultService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(finalStage.Parent, designAssumption, type, ignoreIncremental);

            if (paratieDisplacementResultService != null)
            {
                string uomStr = paratieDisplacementResultService.GetDisplacementUom();

                ArrayList tab = new ArrayList();

                // Any type other than YDISPLACEMENT selects the "Z-Displacement" resource key.
                ArrayList rigaID1 = new ArrayList { "Selected Design Assumptions", ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture())+": "+ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString( type == ParatieAnalysis.Result.ResultType.YDISPLACEMENT ? "Y-"+ "Displacement" : "Z-" + "Displacement", LanguageHandler.GetCurrentCulture()), ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.WallPlacement.ToString() };
                tab.Add(rigaID1);
                ArrayList tabRiga3 = new ArrayList { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture())+" (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")",
                                                      ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("LeftSide", LanguageHandler.GetCurrentCulture())+" (" + uomStr + ")",
                                                      ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("RightSide", LanguageHandler.GetCurrentCulture())+" (" + uomStr + ")"};

                tab.Add(tabRiga3);


                bool recordOk = false;

                string testo = string.Empty;

                // In nominal mode only row 0 of EnvelopeTable is read, and it is always paired
                // with the section's first design assumption.
                if (isNominal)
                {
                    recordOk = false;

                    testo = testo + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture())+" : " + designSection.DesignAssumptionList[0].Name + " - "+ ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) +" :";
                    // Columns 0 and 1 are not stage flags; column i maps to StageList[i - 2]. For
                    // example, a checked column 4 selects StageList[2]. Each cell is cast directly
                    // to bool.
                    for (int i = 2; i < reportOptions.EnvelopeTable.Columns.Count; i++)
                    {
                        if ((bool)reportOptions.EnvelopeTable.Rows[0][i] == true)
                        {
                            recordOk = true;
                            activeDesignAssumption.Add(new Tuple<int, int>(designSection.DesignAssumptionList[0].Id, designSection.StageList[i - 2].Id));
                            testo += " " + designSection.StageList[i - 2].Name;
                        }
                    }

                    if (recordOk == true)
                    {
                        selectedDesignAssumption = selectedDesignAssumption + testo + NEW_LINE_CHARACTER;
                    }
                    testo = string.Empty;
                }
                else
                {
                    // Row i of EnvelopeTable is matched to the i-th active assumption by position,
                    // so the table rows must line up with this list in order and count.
                    List<DesignAssumption> designAssumptionList = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection);
                    for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
                    {
                        recordOk = false;

                        testo = testo + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + designAssumptionList[i].Name + " - " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + " :";
                        for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                        {
                            // Nominal assumptions are skipped here even when checked, and only the
                            // SERVICE_FREQUENT, ULTIMATE and GEO limit states are accepted.
                            if ((bool)reportOptions.EnvelopeTable.Rows[i][j] == true && designAssumptionList[i].IsNominal == false)
                            {
                                if (designAssumptionList[i].LimitState == LimitStateEnum.SERVICE_FREQUENT || designAssumptionList[i].LimitState == LimitStateEnum.ULTIMATE || designAssumptionList[i].LimitState == LimitStateEnum.GEO)
                                {
                                    recordOk = true;
                                    activeDesignAssumption.Add(new Tuple<int, int>(designAssumptionList[i].Id, designSection.StageList[j - 2].Id));
                                    testo += " " + designSection.StageList[j - 2].Name;
                                }
                            }
                        }

                        if (recordOk == true)
                        {
                            selectedDesignAssumption = selectedDesignAssumption + testo + NEW_LINE_CHARACTER;
                        }
                        testo = string.Empty;
                    }
                }



                selectedDesignAssumption = string.Empty;


                // Reduces the pairs to distinct assumption ids. The limit-state test repeats the
                // earlier filter but also admits nominal assumptions, which lets the nominal path
                // through. For example, pairs (5,1), (5,3), (7,1) give ids [5, 7].
                if (activeDesignAssumption != null)
                {
                    foreach (var assumption in activeDesignAssumption)
                    {
                        // Each id is looked up again in the main model to read its LimitState and
                        // IsNominal.
                        DesignAssumption da = ServiceLocator.MainModelService.GetDesignAssumptionById(assumption.Item1);

                        if (da.LimitState == LimitStateEnum.SERVICE_FREQUENT || da.LimitState == LimitStateEnum.ULTIMATE || da.LimitState == LimitStateEnum.GEO || da.IsNominal == true)
                        {
                            if (!reqDesignAssumption.Contains(assumption.Item1))
                            {
                                reqDesignAssumption.Add(assumption.Item1);
                            }
                        }
                    }
                }

                if (reqDesignAssumption.Count > 0)
                {
                    // One service is built over all required assumptions at once. UpdateEnvelope
                    // then receives the exact (assumption, stage) pairs, so unchecked stages of a
                    // required assumption can be excluded.
                    ParatieDisplacementResultService coll = ServiceLocator.AnalysisService.GetParatieDisplacementResultServiceForEnvelope(designSection, reqDesignAssumption, type, true);

                    if (coll != null)
                    {
                        coll.UpdateEnvelope(wall.Id, activeDesignAssumption);

                        // Both sides are read after UpdateEnvelope, so they reflect the pairs just
                        // passed in.
                        List<ZValuePair> rightResults = coll.GetEnvelopeRight(wall.Id);
                        List<ZValuePair> leftResults = coll.GetEnvelopeLeft(wall.Id);

                        // A table is emitted only when both sides are present; otherwise
                        // tableCount stays unchanged.
                        if (rightResults != null && leftResults != null)
                        {
                            // Rows follow the order of the right-side list; see MergeResults for
                            // how depths are matched.
                            foreach (var merged in MergeResults(leftResults, rightResults))
                            {
                                ArrayList tabRiga = new ArrayList();

                                // Depth is rounded to 3 decimals and displacements to 2, for
                                // example 0.01234 prints as 0.01. A side with no value at that
                                // depth prints 0.
                                tabRiga.Add((Math.Round(merged.Item1, 3)).ToString());
                                tabRiga.Add((Math.Round(merged.Item2 ?? 0, 2)).ToString());
                                tabRiga.Add((Math.Round(merged.Item3 ?? 0, 2)).ToString());

                                tab.Add(tabRiga);
                            }

                            tableCount += 1;
                            xml += CreateTable(NomeTabella + tableCount.ToString(), tab);
                        }
                    }
                }
            }

            return xml;
        }





        /// <summary>
        /// Same selection and output scheme as the displacement envelope, with three differences.
        /// There is no limit-state or nominal filtering, the service type depends on the runtime
        /// type of wallElement, and all columns are rounded to 3 decimals. The title row is built
        /// before any service lookup.
        /// </summary>
        public string CreateWallEnvelopeTable(ParatieAnalysis.Result.ResultType type, DesignSection designSection, DesignAssumption designAssumption, BaseWallElement wallElement, string tempFolder, ParatiePlus.Util.ReportOptions reportOptions, ref int tableCount, bool isNominal)
        {
            string xml = "";

            string NomeTabella = "tab_";

            List<Tuple<int, int>> activeDesignAssumption = new List<Tuple<int, int>>();
            List<int> reqDesignAssumption = new List<int>();

            Stage finalStage = designSection.StageList[designSection.StageList.Count - 1];

            string selectedDesignAssumption = string.Empty;

            ArrayList tab = new ArrayList();

            // GetResultTypeLabel supplies the resource key for the quantity name, so the label
            // follows the requested result type.
            ArrayList rigaID1 = new ArrayList { "Selected Design Assumptions",
                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture())+": " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(type), LanguageHandler.GetCurrentCulture()),
                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " + wallElement.Name.ToString() };
            tab.Add(rigaID1);
            
            bool recordOk = false;

            string testo = string.Empty;

            // Nominal mode reads only row 0 and pairs it with DesignAssumptionList[0], with
            // columns from index 2 mapped to StageList[i - 2].
            if (isNominal)
            {
                recordOk = false;

                testo = testo + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture())+" : " + designSection.DesignAssumptionList[0].Name + " - "+ ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) +" :";
                for (int i = 2; i < reportOptions.EnvelopeTable.Columns.Count; i++)
                {
                    if ((bool)reportOptions.EnvelopeTable.Rows[0][i] == true)
                    {
                        recordOk = true;
                        activeDesignAssumption.Add(new Tuple<int, int>(designSection.DesignAssumptionList[0].Id, designSection.StageList[i - 2].Id));
                        testo += " " +designSection.StageList[i - 2].Name;
                    }
                }

                if (recordOk == true)
                {
                    selectedDesignAssumption = selectedDesignAssumption + testo + NEW_LINE_CHARACTER;
                }
                testo = string.Empty;
            }
            else
            {
                // Rows of EnvelopeTable correspond by position to this list of active assumptions.
                List<DesignAssumption> designAssumptionList = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection);
                for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
                {
                    recordOk = false;

                    testo = testo + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + designAssumptionList[i].Name + " - " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + " :";
                    for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                    {
                        // Unlike the displacement table, every checked cell is accepted whatever
                        // the assumption's limit state or nominal flag.
                        if ((bool)reportOptions.EnvelopeTable.Rows[i][j] == true)
                        {
                                recordOk = true;
                                activeDesignAssumption.Add(new Tuple<int, int>(designAssumptionList[i].Id, designSection.StageList[j - 2].Id));
                                testo += " " + designSection.StageList[j - 2].Name;
                        }
                    }

                    if (recordOk == true)
                    {
                        selectedDesignAssumption = selectedDesignAssumption + testo + NEW_LINE_CHARACTER;
                    }
                    testo = string.Empty;
                }
            }

            selectedDesignAssumption = string.Empty;
            
            // Collects distinct assumption ids in first-seen order; every selected assumption is
            // required here because no limit-state test applies.
            if (activeDesignAssumption != null)
            {
                foreach (var assumption in activeDesignAssumption)
                {
                    if (!reqDesignAssumption.Contains(assumption.Item1))
                    {
                        reqDesignAssumption.Add(assumption.Item1);
                    }
                }
            }

            if (reqDesignAssumption.Count > 0)
            {
                // Stays empty unless one of the two branches finds a service, and is read only
                // when both result lists are non-null.
                string uomStr = string.Empty;
                List<ZValuePair> rightResults = null;
                List<ZValuePair> leftResults = null;

                // Only WallElement and CombinedWallElement are handled; any other BaseWallElement
                // leaves both lists null, so no table is produced.
                if (wallElement is WallElement)
                {
                    ParatieBeamResultService paratieBeamResultService = ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(designSection, reqDesignAssumption, true);

                    if (paratieBeamResultService != null)
                    {
                        uomStr = paratieBeamResultService.GetUom(type);

                        // The type argument is passed again here and to each side getter, so one
                        // service instance can serve several result types.
                        paratieBeamResultService.UpdateEnvelope(type, wallElement.Id, activeDesignAssumption);

                        rightResults = paratieBeamResultService.GetEnvelopeRight(type, wallElement.Id);
                        leftResults = paratieBeamResultService.GetEnvelopeLeft(type, wallElement.Id);
                    }
                }
                else if (wallElement is CombinedWallElement)
                {
                    ParatieCwallResultService paratieCwallResultService = ServiceLocator.AnalysisService.GetParatieCwallResultServiceForEnvelope(designSection, reqDesignAssumption, true);

                    if (paratieCwallResultService != null)
                    {
                        uomStr = paratieCwallResultService.GetUom(type);

                        // Mirrors the WallElement branch with the combined-wall service; units,
                        // update and both sides come from the same instance.
                        paratieCwallResultService.UpdateEnvelope(type, wallElement.Id, activeDesignAssumption);

                        rightResults = paratieCwallResultService.GetEnvelopeRight(type, wallElement.Id);
                        leftResults = paratieCwallResultService.GetEnvelopeLeft(type, wallElement.Id);
                    }
                }

                // The header row is added only here because its unit label comes from the service.
                // With no results the title row alone is never emitted, since CreateTable is not
                // called.
                if(rightResults!=null && leftResults != null) 
                { 
                    ArrayList rigaID3 = new ArrayList {
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture())+" (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")",
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("LeftSide", LanguageHandler.GetCurrentCulture())+" (" + uomStr + ")",
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("RightSide", LanguageHandler.GetCurrentCulture())+" (" + uomStr + ")"};

                    tab.Add(rigaID3);

                    foreach (var merged in MergeResults(leftResults, rightResults))
                    {
                        ArrayList tabRiga = new ArrayList();

                        // Unlike the displacement table, values are rounded to 3 decimals, the
                        // same as depth; a null side prints 0.
                        tabRiga.Add((Math.Round(merged.Item1, 3)).ToString());
                        tabRiga.Add((Math.Round(merged.Item2 ?? 0, 3)).ToString());
                        tabRiga.Add((Math.Round(merged.Item3 ?? 0, 3)).ToString());

                        tab.Add(tabRiga);
                    }

                    // Counted only when a table is actually produced, keeping table names
                    // consecutive across calls.
                    tableCount += 1;
                    xml += CreateTable(NomeTabella + tableCount.ToString(), tab);
                }
            }

            return xml;
        }


        /// <summary>
        /// Pairs left and right values by exact depth equality. The output follows the right list's
        /// order and length, the left value is null when no left entry has the same Z, and left
        /// depths absent from the right list are dropped. If the left list repeats a Z, the first
        /// value wins. For example, left [(0,1.5),(1,2.0)] and right [(0,3.0),(2,4.0)] give
        /// [(0,1.5,3.0),(2,null,4.0)].
        /// </summary>
        private List<Tuple<double, double?, double?>> MergeResults(List<ZValuePair> leftResults, List<ZValuePair> rightResults)
        {
            var mergedResults = new List<Tuple<double, double?, double?>>();
            var dictionary = new Dictionary<double, double>();

            foreach (var left in leftResults)
            {
                // The guard keeps Dictionary.Add from throwing on a repeated depth.
                if (!dictionary.ContainsKey(left.Z))
                {
                    dictionary.Add(left.Z, left.Value);
                }
            }

            foreach (var right in rightResults)
            {
                double? matchingLeftValue = null;

                // Matching uses exact double equality, so depths differing only by rounding noise
                // are treated as different points.
                if (dictionary.ContainsKey(right.Z))
                {
                    matchingLeftValue = dictionary[right.Z];
                }

                // The cast makes Tuple.Create infer double? for the third item, matching the
                // declared list element type.
                mergedResults.Add(Tuple.Create(right.Z, matchingLeftValue, (double?)right.Value));
            }

            return mergedResults;
        }
    }
}
