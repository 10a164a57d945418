/*
 * Turns the stage-dependent data of a design section into report text: per-layer soil property
 * changes become paragraphs, and per-stage material elastic values, DRED settings and ZCUT quotas
 * become tables. Each method walks designSection.StageList, so output follows stage order. The
 * three table builders share one pattern: a header row, a unit row and data rows collected in an
 * ArrayList and handed to CreateTable. tableCount and the lev counters are passed by ref, so
 * numbering set in one call carries into the next call and back to the caller.
 */
using ParatiePlus.Util;
using ParatiePlusLocalization;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        #region SLS
        /// <summary>
        /// Returns one block per soil layer that has at least one modified soil for an enabled wall
        /// in any stage. Each block holds the layer label, then under each stage the modified sides
        /// with their changed properties. Returns an empty string when no layer qualifies.
        /// </summary>
        public string CreateSLSDDDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string result = string.Empty;
            string stageDescription = string.Empty;

            bool entry = false;
            // Starts at -1 and is incremented at the top of the loop, so the first layer uses
            // index 0 for lookups and is labelled "1".
            int layerIndex = -1;
            foreach (ParatiePlusModel.Model.ModelObject.SoilLayer layer in designSection.Stratigraphy.SoilLayers)
            {
                // Collects across all stages of this layer; it decides whether the layer's text
                // reaches the result.
                bool isModifiedEntry = false;
                layerIndex++;
                // Cleared for each layer so text built for a skipped layer does not leak into the
                // next one.
                stageDescription = string.Empty;
                // Layer n
                stageDescription += CreateTextParagraph(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("SoilLayer", LanguageHandler.GetCurrentCulture()) + " " + (layerIndex + 1).ToString());
                foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
                {
                    // Reset for each stage so the stage name is written once, and only before the
                    // first modified side found in that stage.
                    bool isStageEntry = false;
                    // The per-stage list is indexed by layer position, so it must follow the order
                    // of Stratigraphy.SoilLayers and hold at least as many entries.
                    ParatiePlusModel.Model.ModelObject.SoilLayerStageDependentData soilLayerStageDependentData = designSection.StageSoilLayerStageDependentData[stage][layerIndex];
                    // Left-side modifications count only when a left wall exists and is enabled.
                    // Within a stage, sides are checked in the order left drive, left resistant,
                    // right drive, right resistant, and that is the order of the output.
                    if (soilLayerStageDependentData.ModifiedSoilLeftDrive != null && designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                    {
                        isModifiedEntry = true;
                        if (!isStageEntry)
                        {
                            isStageEntry = true;
                            stageDescription += CreateTextParagraph(stage.Name);
                        }
                        // Wall left
                        stageDescription += CreateTextParagraph(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("WallLeft", LanguageHandler.GetCurrentCulture()) + " " +
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DriveSide", LanguageHandler.GetCurrentCulture()) + NEW_LINE_CHARACTER + GetModifiedPropertiesText(layer.Soil, soilLayerStageDependentData.ModifiedSoilLeftDrive, TAB_CHARACTER, ref lev1, ref lev2, ref lev3, ref lev4));
                    }
                    // Same checks as the drive side, applied to the left resistant side.
                    if (soilLayerStageDependentData.ModifiedSoilLeftResistant != null && designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                    {
                        isModifiedEntry = true;
                        if (!isStageEntry)
                        {
                            isStageEntry = true;
                            stageDescription += CreateTextParagraph(stage.Name);
                        }
                        // Wall left
                        stageDescription += CreateTextParagraph(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("WallLeft", LanguageHandler.GetCurrentCulture()) + " " +
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("ResistSide", LanguageHandler.GetCurrentCulture()) + NEW_LINE_CHARACTER + GetModifiedPropertiesText(layer.Soil, soilLayerStageDependentData.ModifiedSoilLeftResistant, TAB_CHARACTER, ref lev1, ref lev2, ref lev3, ref lev4));
                    }
                    // Right-side entries need an existing, enabled right wall.
                    if (soilLayerStageDependentData.ModifiedSoilRightDrive != null && designSection.WallRight != null && designSection.WallRight.IsEnabled)
                    {
                        isModifiedEntry = true;
                        if (!isStageEntry)
                        {
                            isStageEntry = true;
                            stageDescription += CreateTextWithHeading3(stage.Name);
                        }
                        //Wall right
                        stageDescription += CreateTextParagraph(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("WallRight", LanguageHandler.GetCurrentCulture()) + " " +
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DriveSide", LanguageHandler.GetCurrentCulture()) + NEW_LINE_CHARACTER + GetModifiedPropertiesText(layer.Soil, soilLayerStageDependentData.ModifiedSoilRightDrive, TAB_CHARACTER, ref lev1, ref lev2, ref lev3, ref lev4));
                    }
                    if (soilLayerStageDependentData.ModifiedSoilRightResistant != null && designSection.WallRight != null && designSection.WallRight.IsEnabled)
                    {
                        isModifiedEntry = true;
                        if (!isStageEntry)
                        {
                            isStageEntry = true;
                            stageDescription += CreateTextWithHeading4(stage.Name);
                        }
                        // Wall right
                        stageDescription += CreateTextParagraph(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("WallRight", LanguageHandler.GetCurrentCulture()) + " " +
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("ResistSide", LanguageHandler.GetCurrentCulture()) + NEW_LINE_CHARACTER + GetModifiedPropertiesText(layer.Soil, soilLayerStageDependentData.ModifiedSoilRightResistant, TAB_CHARACTER, ref lev1, ref lev2, ref lev3, ref lev4));
                    }
                }
                // A layer with no qualifying change in any stage is dropped entirely. For example,
                // three layers with nothing modified return "".
                if (isModifiedEntry)
                {
                    if (!entry)
                    {
                        entry = true;
                    }
                    result += stageDescription;
                }
            }

            return result;
        }
        #endregion

        #region Material
        /// <summary>
        /// Builds one table with a row for each material and stage pair that has stage-dependent
        /// data: the material name, the stage name, the elastic value and the description.
        /// </summary>
        public string CreateMaterialsDDDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ref int tableCount, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string result = string.Empty;
            string stageDescription = string.Empty;
            string tablePrefix = "tab_";

            ArrayList refDesignSectionRow = new ArrayList();


            //Create Headers

            ArrayList refDesignSectionRowHeader = new ArrayList()
                    {
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Material", LanguageHandler.GetCurrentCulture()),
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("NewValue", LanguageHandler.GetCurrentCulture()),
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Description", LanguageHandler.GetCurrentCulture()),
                    };

            //Ceeate Uom
            ArrayList refDesignSectionRowUom = new ArrayList() { " ", " ", ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem), " "};

            // The header and unit rows come first so CreateTable receives them ahead of the data.
            // The unit row has four cells to match the header, with the pressure label under the
            // new-value column and blanks elsewhere.
            refDesignSectionRow.Add(refDesignSectionRowHeader);
            refDesignSectionRow.Add(refDesignSectionRowUom);

            // Rows are grouped by material in the dictionary's key enumeration order.
            foreach (ParatiePlusModel.Model.ModelObject.BaseMaterial ParatiePlusModelBaseMaterial in designSection.StageMaterialDependentDataDictionary.Keys)
            {
                Dictionary<ParatiePlusModel.Model.ModelObject.Stage, ParatiePlusModel.Model.MaterialStageDependentData> materialStageDictionary = designSection.StageMaterialDependentDataDictionary[ParatiePlusModelBaseMaterial];

                // Looping over StageList and testing ContainsKey puts each material's rows in
                // stage order and skips stages that have no data. Entries keyed by a stage that is
                // not in StageList are not shown.
                foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
                {
                    if (materialStageDictionary.ContainsKey(stage))
                    {
                        var rowData = new ArrayList();
                        rowData.Add(ParatiePlusModelBaseMaterial.Name);
                        rowData.Add(stage.Name);
                        // The elastic value is written as is, without rounding, unlike the quotas
                        // in the other tables.
                        rowData.Add(materialStageDictionary[stage].Elastic.Value.Value.ToString());
                        rowData.Add(materialStageDictionary[stage].Description);
                        refDesignSectionRow.Add(rowData);
                    }
                }
            }

            // The counter is incremented before it is used, so an incoming value of 4 names this
            // table "tab_5". The table is built even when only the header and unit rows exist.
            tableCount += 1;
            result += CreateTable(tablePrefix + tableCount.ToString(), refDesignSectionRow);

            return result;
        }
        #endregion

        #region Dred
        /// <summary>
        /// Builds a table of the active DRED settings for each stage: the stage, the rounded Zred
        /// quota, the four factors and the wall placement.
        /// </summary>
        public string CreateDREDDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ref int tableCount, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string result = string.Empty;
            string stageDescription = string.Empty;
            string tablePrefix = "tab_";

            ArrayList refDesignSectionRow = new ArrayList();


            //Create Headers
            ArrayList refDesignSectionRowHeader = new ArrayList()
                    {
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Quote", LanguageHandler.GetCurrentCulture()),
                        "U efactor",
                        "U ufactor",
                        "D efactor",
                        "D ufactor",
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture())
                    };

            //Ceeate Uom
            ArrayList refDesignSectionRowUom = new ArrayList() { " ", ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem), " ", " ", " ", " ", " " };

            refDesignSectionRow.Add(refDesignSectionRowHeader);
            // The unit row has seven cells, one per header column, with the length label under the
            // quote column.
            refDesignSectionRow.Add(refDesignSectionRowUom);

            ArrayList dredRowData = new ArrayList();
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
            {
                // Both sides are read from the same per-stage analysis entry, so every stage in
                // StageList needs an entry in StageAnalysisPropertyDependentData.
                var DredLeft = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DredLeft;
                var DredRight = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DredRight;
                // Each stage adds zero, one or two rows, and the left row always comes before the
                // right one.
                if (DredLeft != null && DredLeft.Active)
                {
                    // A fresh list is needed for every row because the table ArrayList stores
                    // references. Reusing one list would make all rows show the last values
                    // written.
                    dredRowData = new ArrayList();
                    dredRowData.Add(stage.Name);
                    // Zred is rounded to three decimals, so 12.34567 is shown as "12.346".
                    dredRowData.Add(Math.Round(DredLeft.Zred.Value.Value, 3).ToString());
                    dredRowData.Add(DredLeft.U_efactor.Value.Value.ToString());
                    dredRowData.Add(DredLeft.U_ufactor.Value.Value.ToString());
                    dredRowData.Add(DredLeft.D_efactor.Value.Value.ToString());
                    dredRowData.Add(DredLeft.D_ufactor.Value.Value.ToString());
                    dredRowData.Add(DredLeft.Wall.WallPlacement.ToString());
                    refDesignSectionRow.Add(dredRowData);
                }
                if (DredRight != null && DredRight.Active)
                {
                    // The right side repeats the left-side row layout so both rows line up under
                    // the same headers.
                    dredRowData = new ArrayList();
                    dredRowData.Add(stage.Name);
                    dredRowData.Add(Math.Round(DredRight.Zred.Value.Value, 3).ToString());
                    dredRowData.Add(DredRight.U_efactor.Value.Value.ToString());
                    dredRowData.Add(DredRight.U_ufactor.Value.Value.ToString());
                    dredRowData.Add(DredRight.D_efactor.Value.Value.ToString());
                    dredRowData.Add(DredRight.D_ufactor.Value.Value.ToString());
                    dredRowData.Add(DredRight.Wall.WallPlacement.ToString());
                    refDesignSectionRow.Add(dredRowData);
                }
            }
            // Same numbering as the other tables: the id uses the incremented tableCount.
            tableCount += 1;
            result += CreateTable(tablePrefix + tableCount.ToString(), refDesignSectionRow);
            return result;
        }
        #endregion

        #region ZCUT
        /// <summary>
        /// Builds a two-column table of the active ZCUT quota for each stage.
        /// </summary>
        public string CreateZCUTDescription(ParatiePlusModel.Model.ModelObject.DesignSection designSection, ref int tableCount, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            string result = string.Empty;
            string stageDescription = string.Empty;
            string tablePrefix = "tab_";

            ArrayList refDesignSectionRow = new ArrayList();

            //Create Headers
            ArrayList refDesignSectionRowHeader = new ArrayList()
            {
                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()),
                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Quote", LanguageHandler.GetCurrentCulture()),
            };

            //Create Uom
            ArrayList refDesignSectionRowUom = new ArrayList() { " ", ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) };

            refDesignSectionRow.Add(refDesignSectionRowHeader);
            refDesignSectionRow.Add(refDesignSectionRowUom);

            ArrayList zcutRowData = new ArrayList();
            foreach (ParatiePlusModel.Model.ModelObject.Stage stage in designSection.StageList)
            {
                ParatiePlusModel.Model.Zcut zcut = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut;
                // Stages without a Zcut, or with one that is inactive, produce no row.
                if (zcut != null && zcut.Active)
                {
                    zcutRowData = new ArrayList();
                    zcutRowData.Add(stage.Name);
                    // The quota is rounded to three decimals, so 7.0004 is shown as "7".
                    zcutRowData.Add(Math.Round(zcut.Quota.Value.Value, 3).ToString());
                    refDesignSectionRow.Add(zcutRowData);
                }
            }

            // Incremented before naming, so this table takes the next "tab_" number after the one
            // the caller passed in.
            tableCount += 1;
            result += CreateTable(tablePrefix + tableCount.ToString(), refDesignSectionRow);
            return result;
        }
        #endregion
    }
}
