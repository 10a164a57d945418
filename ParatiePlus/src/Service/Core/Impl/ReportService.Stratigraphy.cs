/*
 * Builds the stratigraphy part of a report for one design section as a string of report markup: a
 * heading, one paragraph per soil layer, and an optional soil property table. Heading and table
 * numbers are kept across calls through the ref parameters, so each call reads and advances the
 * caller's counters. The text is assembled with the class's shared helpers for headings,
 * paragraphs and tables. The table always starts with a header row and a unit row of 22 cells
 * each, followed by one row per layer whose cells are laid out to match those columns.
 */
using ParatieAnalysis.Output;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Windows;
using Path = System.IO.Path;
using ModelObject = ParatiePlusModel.Model.ModelObject;
using Point = System.Windows.Point;
using Environment = ParatiePlusModel.Model.Environment;
using PhysicalQuantities = ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        public string CreateStratigraphySoilLayerDescription(ModelObject.DesignSection designSection, ref int tabCount, ReportOptions reportOptions, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {

            String text = String.Empty;
            String tabla = String.Empty;
            //STRINGA TABELLA
            string tab = "tab_";
            String name = String.Empty;
            // When automatic numbering is on, the heading gets the current lev1 as its prefix and
            // the counter advances, so lev1 = 3 gives "3. " and leaves lev1 at 4 for the caller's
            // next section.
            if (reportOptions.AutomaticNumberingTitles)
            {
                name = lev1.ToString() + ". ";
                lev1++;
            }
            // If the stratigraphy or its layer list is null, nothing is written and an empty
            // string is returned, but lev1 has already been advanced when numbering is on.
            if (designSection.Stratigraphy != null && designSection.Stratigraphy.SoilLayers != null)
            {
                // The heading title is looked up in the report resources under the current UI
                // culture, like every localized label in this method.
                text += CreateTextWithHeading1(name + ReportWizardRes.ResourceManager.GetString("StratigraphySoilLayerDescription", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()));

                int iSoilLayer = 1;
                foreach (ModelObject.SoilLayer soilLayer in designSection.Stratigraphy.SoilLayers)
                {
                    // tabla is reassigned here rather than appended to, so each paragraph holds
                    // only the current layer's lines.
                    tabla = TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("Type", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " : " + soilLayer.SoilLayerType.ToString() + NEW_LINE_CHARACTER;
                    // The location line depends on the stratigraphy mode: horizontal
                    // stratigraphies print a single elevation with its unit label, and the others
                    // print the layer's point list. In horizontal mode with a null elevation, no
                    // location line is written at all.
                    if (designSection.Stratigraphy.HorizontalLayers && soilLayer.HorizontalElevation != null)
                        tabla += TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("Elevation", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " : " + soilLayer.HorizontalElevation.Value.ToString() + " " + soilLayer.HorizontalElevation.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                    else if (!designSection.Stratigraphy.HorizontalLayers && soilLayer.Points != null)
                    {
                        // The "Points" label line is written even when the list turns out to have
                        // no usable points.
                        tabla += TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("Points", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + NEW_LINE_CHARACTER;
                        foreach (PointXZ pointXZ in soilLayer.Points)
                        {
                            // A point is printed only if both coordinate wrappers exist and both
                            // hold a value, so a point with a missing X or Z is skipped without a
                            // placeholder.
                            if (pointXZ.X != null && pointXZ.Z != null && pointXZ.X.Value.HasValue && pointXZ.Z.Value.HasValue)
                                tabla += "<text:tab/>" + "<text:tab/>" + "(" + pointXZ.X.Value.Value.ToString() + ";" + pointXZ.Z.Value.Value.ToString() + ")<text:line-break/>" + "\r\n";
                        }
                    }
                    // The OCR line is written for every layer, whichever location branch was taken
                    // above.
                    tabla += TAB_CHARACTER + ReportWizardRes.ResourceManager.GetString("OCR", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()) + " : " + soilLayer.Ocr.ToString() + NEW_LINE_CHARACTER;
                    // Each layer is wrapped in its own paragraph and appended to the section text
                    // in list order.
                    text += CreateTextParagraph(tabla);
                    iSoilLayer++;
                }
                // The property table is built only when the report options request it, and it
                // walks the same layer list a second time.
                if (reportOptions.InsertSoilPropertyTable)
                {
                    ArrayList rows = new ArrayList();
                    // The header defines the table's 22 columns: layer number, soil name, the
                    // strength parameters, the elasticity type, and then three groups of elastic
                    // parameters for constant moduli, variable moduli and Winkler constants.
                    ArrayList rowTitle = new ArrayList
                    {
                        ReportWizardRes.ResourceManager.GetString("SoilLayer", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        ReportWizardRes.ResourceManager.GetString("Soil", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        ReportWizardRes.ResourceManager.GetString("GammaDry", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        ReportWizardRes.ResourceManager.GetString("GammaSat", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        ReportWizardRes.ResourceManager.GetString("FiFirst", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        ReportWizardRes.ResourceManager.GetString("FiCv", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        ReportWizardRes.ResourceManager.GetString("FiP", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        ReportWizardRes.ResourceManager.GetString("CFirst", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        "Su",
                        ReportWizardRes.ResourceManager.GetString("ElasticModulus", ParatiePlus.Util.LanguageHandler.GetCurrentCulture()),
                        "Eu",
                        "Evc",
                        "Eur",
                        "Ah",
                        "Av",
                        "exp",
                        "Pa",
                        "Rur/Rvc",
                        "Rvc",
                        "Ku",
                        "Kvc",
                        "Kur"
                    };
                    // The header row goes first and the unit row second, so layer rows start from
                    // the third table row.
                    rows.Add(rowTitle);
                    // Unit labels are taken from the current unit system at the moment of the
                    // call, and columns without a unit get an empty cell, so this row lines up
                    // cell for cell with the header.
                    ArrayList uomRow = new ArrayList
                    {
                        string.Empty,
                        string.Empty,
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.UNIT_WEIGHT, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.UNIT_WEIGHT, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.ANGLE, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.ANGLE, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.ANGLE, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)),
                        string.Empty,
                        string.Empty,
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)),
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)),
                        string.Empty,
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.FORCE, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.UNIT_WEIGHT, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.UNIT_WEIGHT, Environment.CurrentUomSystem)),
                        FormatText(UomSystem.GetUomLabel(PhysicalQuantities.PhysicalTypeEnum.UNIT_WEIGHT, Environment.CurrentUomSystem))
                    };
                    rows.Add(uomRow);
                    // The counter is restarted so that table rows are numbered from 1 in list
                    // order, for example the third layer in the list gets 3 in its first cell.
                    iSoilLayer = 1;
                    foreach (ModelObject.SoilLayer soilLayer in designSection.Stratigraphy.SoilLayers)
                    {
                        ArrayList cells = new ArrayList();
                        // The flag is set only for clay soils and is used further down to decide
                        // whether the undrained modulus Eu is shown.
                        bool behavriourCohesion = false;
                        // soilLayer.Soil is dereferenced without a null check, so every layer must
                        // have a soil when the table is requested. Clay rows fill the FiCv, FiP
                        // and Su columns, and the other behaviours leave those three cells empty.
                        if (soilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY)
                        {
                            behavriourCohesion = true;
                            cells = new ArrayList
                            {
                                iSoilLayer,
                                soilLayer.Soil.Name.Replace("&", E_COMM_CHARACTER).Replace("<", MINOR_CHARACTER).Replace(">", MAJOR_CHARACTER),
                                soilLayer.Soil.UnitWeightGammaDry == null || !soilLayer.Soil.UnitWeightGammaDry.Value.HasValue ? string.Empty : soilLayer.Soil.UnitWeightGammaDry.Value.Value.ToString(),
                                soilLayer.Soil.UnitWeightGammaSat == null || !soilLayer.Soil.UnitWeightGammaSat.Value.HasValue ? string.Empty : soilLayer.Soil.UnitWeightGammaSat.Value.Value.ToString(),
                                soilLayer.Soil.ResistanceMohrCoulombFi == null || !soilLayer.Soil.ResistanceMohrCoulombFi.Value.HasValue ? string.Empty : soilLayer.Soil.ResistanceMohrCoulombFi.Value.Value.ToString(),
                                soilLayer.Soil.ResistanceClayFiCV == null || !soilLayer.Soil.ResistanceClayFiCV.Value.HasValue ? string.Empty : soilLayer.Soil.ResistanceClayFiCV.Value.Value.ToString(),
                                soilLayer.Soil.ResistanceClayFiP == null || !soilLayer.Soil.ResistanceClayFiP.Value.HasValue ? string.Empty : soilLayer.Soil.ResistanceClayFiP.Value.Value.ToString(),
                                soilLayer.Soil.ResistanceMohrCoulombC == null || !soilLayer.Soil.ResistanceMohrCoulombC.Value.HasValue ? string.Empty : soilLayer.Soil.ResistanceMohrCoulombC.Value.Value.ToString(),
                                soilLayer.Soil.ResistanceClaySu == null || !soilLayer.Soil.ResistanceClaySu.Value.HasValue ? string.Empty : soilLayer.Soil.ResistanceClaySu.Value.Value.ToString()
                            };
                        }
                        else
                        {
                            // Non-clay rows keep the same nine leading cells as clay rows, with
                            // empties in the clay-only positions, so the elastic cells that follow
                            // always start at the tenth column.
                            behavriourCohesion = false;
                            cells = new ArrayList
                            {
                                iSoilLayer,
                                soilLayer.Soil.Name.Replace("&", E_COMM_CHARACTER).Replace("<", MINOR_CHARACTER).Replace(">", MAJOR_CHARACTER),
                                soilLayer.Soil.UnitWeightGammaDry == null || !soilLayer.Soil.UnitWeightGammaDry.Value.HasValue?string.Empty:soilLayer.Soil.UnitWeightGammaDry.Value.Value.ToString(),
                                soilLayer.Soil.UnitWeightGammaSat == null || !soilLayer.Soil.UnitWeightGammaSat.Value.HasValue ? string.Empty : soilLayer.Soil.UnitWeightGammaSat.Value.Value.ToString(),
                                soilLayer.Soil.ResistanceMohrCoulombFi == null || !soilLayer.Soil.ResistanceMohrCoulombFi.Value.HasValue ? string.Empty : soilLayer.Soil.ResistanceMohrCoulombFi.Value.Value.ToString(),
                                string.Empty,
                                string.Empty,
                                soilLayer.Soil.ResistanceMohrCoulombC == null || !soilLayer.Soil.ResistanceMohrCoulombC.Value.HasValue ? string.Empty : soilLayer.Soil.ResistanceMohrCoulombC.Value.Value.ToString(),
                                string.Empty
                            };
                        }
                        // Each known elastic model appends a label followed by exactly 12 more
                        // cells, bringing the row to 22 cells like the header. Only the columns of
                        // the active model are filled, and the other positions are padded with
                        // empty cells.
                        switch (soilLayer.Soil.ElasticProperty)
                        {
                            case SoilElasticPropertyEnum.CONSTANT_MODULI:
                                cells.Add("Constant");
                                // Eu is printed only for clay soils that have a value, so a
                                // constant-moduli sand row leaves this cell empty even if Eu is
                                // set.
                                if (soilLayer.Soil.ElasticConstantEu != null && soilLayer.Soil.ElasticConstantEu.Value.HasValue && behavriourCohesion == true)
                                    cells.Add(soilLayer.Soil.ElasticConstantEu.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticConstantEvc != null && soilLayer.Soil.ElasticConstantEvc.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticConstantEvc.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticConstantEur != null && soilLayer.Soil.ElasticConstantEur.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticConstantEur.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                // These nine empty cells cover the Ah, Av, exp, Pa, Rur/Rvc, Rvc,
                                // Ku, Kvc and Kur columns, which do not apply to constant moduli.
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                break;
                            case SoilElasticPropertyEnum.VARIABLE_MODULI:
                                cells.Add("Variable");
                                // Three empty cells fill the Eu, Evc and Eur columns so that Ah
                                // lands in its own column.
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                // The six variable-moduli parameters are written in header order:
                                // Ah, Av, exp, Pa, Rur/Rvc, Rvc.
                                if (soilLayer.Soil.ElasticVariableAh != null && soilLayer.Soil.ElasticVariableAh.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticVariableAh.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticVariableAv != null && soilLayer.Soil.ElasticVariableAv.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticVariableAv.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticVariableExp != null && soilLayer.Soil.ElasticVariableExp.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticVariableExp.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticVariablePa != null && soilLayer.Soil.ElasticVariablePa.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticVariablePa.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticVariableRurRvc != null && soilLayer.Soil.ElasticVariableRurRvc.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticVariableRurRvc.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticVariableRvc != null && soilLayer.Soil.ElasticVariableRvc.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticVariableRvc.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                // Three trailing empty cells fill the Winkler columns Ku, Kvc and
                                // Kur.
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                break;
                            case SoilElasticPropertyEnum.WINKLER_CONSTANTS:
                                cells.Add("Winkler");
                                // Nine empty cells skip the Eu through Rvc columns, so the three
                                // Winkler constants fall in the last three columns, for example a
                                // Winkler row reads layer, name, strengths, "Winkler", nine
                                // blanks, Ku, Kvc, Kur.
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticWinklerKu != null && soilLayer.Soil.ElasticWinklerKu.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticWinklerKu.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticWinklerKvc != null && soilLayer.Soil.ElasticWinklerKvc.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticWinklerKvc.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                if (soilLayer.Soil.ElasticWinklerKur != null && soilLayer.Soil.ElasticWinklerKur.Value.HasValue)
                                    cells.Add(soilLayer.Soil.ElasticWinklerKur.Value.Value.ToString());
                                else
                                    cells.Add(string.Empty);
                                break;
                            default:
                                // For any other elastic property, only the "Unknown" label is
                                // added and no elastic cells follow.
                                cells.Add("Unknown");
                                break;
                        }
                        rows.Add(cells);
                        iSoilLayer++;
                    }
                    // The table counter is advanced before it is used, so a caller starting at 0
                    // gets a first table named "tab_1", and the new value goes back to the caller
                    // for the next table.
                    tabCount++;
                    //STAMPA TABELLA
                    text += CreateTable(tab + tabCount.ToString(), rows);
                }
            }
            // The result holds the heading, the layer paragraphs and, when requested, the table,
            // or an empty string when there is no stratigraphy data.
            return text;
        }

    }
}
