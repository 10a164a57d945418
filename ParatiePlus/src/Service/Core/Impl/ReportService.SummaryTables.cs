/*
 * Builds the summary tables of the report as markup strings. Each method gathers rows (each an
 * ArrayList of cells) into one ArrayList and passes it to CreateTable with the id "tab_" plus the
 * shared counter. The counter tableCount is passed by ref and raised just before each table is
 * built, so ids run on across calls; a call that builds no table leaves it as it was. The envelope
 * methods read reportOptions.EnvelopeTable, where column 0 is the row name, column 1 is not read,
 * and column j holds the tick for designSection.StageList[j - 2]. Result data comes either from
 * services reached through ServiceLocator or from the result services passed in.
 */
using System.Collections;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlusLocalization;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Windows;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Controls;
using System.Printing;
using Microsoft.Web.WebView2.Core;
using VerificationModule.Service;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        #region REPORT TAB


        /// <summary>
        /// Builds one table of the active design assumptions. For each assumption it lists the
        /// values of its type A properties among the first 22 entries of PropertyList. Property
        /// names and symbols appear only as header rows placed in front of nominal assumptions.
        /// </summary>
        public string CreateDesignAssumptionRTab(DesignSection designSection, ref int tableCount)
        {
            var tabConf = string.Empty;
            var prefix = "tab_";
            ArrayList message = new ArrayList();
            // These two rows are the starting name and symbol headers; every nominal assumption
            // replaces them with a fresh pair before adding its own rows.
            ArrayList nameMessage = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Name", LanguageHandler.GetCurrentCulture()) };
            ArrayList symbolMessage = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Symbol", LanguageHandler.GetCurrentCulture()) };


            
            // Rows follow the order of DesignAssumptionList. Inactive assumptions add nothing.
            foreach (var da in designSection.DesignAssumptionList)
            {
                if (!da.IsActive)
                    continue;
               
                // A nominal assumption adds three rows: localized names, symbols and its values.
                // Rows of non-nominal assumptions that follow it sit under that header block.
                if (da.IsNominal)
                {
                    nameMessage = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Name", LanguageHandler.GetCurrentCulture()) };
                    symbolMessage = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Symbol", LanguageHandler.GetCurrentCulture()) };
                    ArrayList singleSafetyMessage = new ArrayList() { da.Name };
                    // Exactly indices 0 to 21 are read, so PropertyList must hold at least 22
                    // entries or the indexer throws. Only type A properties become columns.
                    for (int propertyIndex = 0; propertyIndex < 22; propertyIndex++)
                    {
                        if (da.PropertyList[propertyIndex].Type == PropertyType.A)
                        {
                            singleSafetyMessage.Add(da.PropertyList[propertyIndex].Value);
                            // Removes every character that is not a letter, digit, underscore,
                            // dot, @ or hyphen to form the resource key. For example, "Gamma G"
                            // becomes "GammaG".
                            string name = Regex.Replace(da.PropertyList[propertyIndex].Name, @"[^\w\.@-]", string.Empty);
                            nameMessage.Add(ParatiePlusLocalization.DesignAssumptionRes.ResourceManager.GetString(name, LanguageHandler.GetCurrentCulture()));
                            // The symbol is cleaned the same way but is shown as it is, not looked
                            // up in a resource file.
                            symbolMessage.Add(Regex.Replace(da.PropertyList[propertyIndex].Symbol, @"[^\w\.@-]", ""));

                        }
                          
                    }
                    message.Add(nameMessage);
                    message.Add(symbolMessage);
                    message.Add(singleSafetyMessage);

                }
                else
                {
                    // A non-nominal assumption adds only its values row, with the same column
                    // choice as the nominal branch so it lines up under the last header.
                    ArrayList singleSafetyMessage = new ArrayList() { da.Name };
                    for (int propertyIndex = 0; propertyIndex < 22; propertyIndex++)
                    {
                        if (da.PropertyList[propertyIndex].Type == PropertyType.A)
                        {
                            singleSafetyMessage.Add(da.PropertyList[propertyIndex].Value.ToString());
                        }

                    }
                        message.Add(singleSafetyMessage);
                }
            }
       
            // The counter is raised before use, so a counter at 0 produces the id "tab_1".
            tableCount += 1;
            // The table is built even when no assumption is active, in which case the message
            // holds no rows.
            tabConf += CreateTable(prefix + tableCount.ToString(), message);

            return tabConf;
        }


        /// <summary>
        /// Builds a fixed two-column table of five rows: a title, a blank spacer, then the
        /// concrete, steel and tieback codes written as their enum names.
        /// </summary>
        public string CreateCodeDetailsTab(DesignSection designSection, ref int tableCount)
        {
            var result = string.Empty;
            var prefix = "tab_";
       
            ArrayList message = new ArrayList();
            ArrayList rowTitle = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("VerificationCode", LanguageHandler.GetCurrentCulture()), " " };
            ArrayList rowBlank = new ArrayList() { " ", " " };
            ArrayList rowConcrete = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Concrete", LanguageHandler.GetCurrentCulture()), designSection.DesignProperty.ConcreteDesignDominium.ToString() };
            ArrayList rowSteel = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Steel", LanguageHandler.GetCurrentCulture()), designSection.DesignProperty.SteelDesignDominium.ToString() };
            ArrayList rowTieback = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Tieback", LanguageHandler.GetCurrentCulture()), designSection.DesignProperty.TiebackSafetyCode.ToString() };
            message.Add(rowTitle);
            message.Add(rowBlank);
            message.Add(rowConcrete);
            message.Add(rowSteel);
            message.Add(rowTieback);


            tableCount += 1;
            result +=  CreateTable(prefix + tableCount.ToString(), message);

    

            return result;
        }



        /// <summary>
        /// Builds a grid with one row per envelope row and one column per stage, where "V" marks a
        /// stage chosen for that design assumption.
        /// </summary>
        public string CreateEnvelopeSummaryTab(DesignSection designSection, ReportOptions reportOptions, ref int tableCount)
        {
            var result = string.Empty;
            var prefix = "tab_";
            ArrayList rowHeader = new ArrayList() { "Design Assumption" };
            // A spacer row with one blank cell per column, so it is as wide as the header.
            ArrayList rowStagesName = new ArrayList() { " " };
            foreach (var stageIndex in designSection.StageList)
            {
                    rowHeader.Add(stageIndex.Name);
                    rowStagesName.Add(" ");
               
            }
            ArrayList message = new ArrayList();

            message.Add(rowHeader);
            message.Add(rowStagesName);


            // RIGHE PER OGNI DA
            for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
            {
                ArrayList singleRow = new ArrayList();
                // Column 0 of the envelope table holds the row name. Column 1 is not read.
                singleRow.Add(reportOptions.EnvelopeTable.Rows[i][0].ToString()); // nome analisi


                // celle con V o nulle (se da non é compatibile)
                for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                    {
                        // Every cell from column 2 onward must box a bool; a DBNull or other type
                        // makes the cast throw. For example, cells true, false, true give "V", "
                        // ", "V".
                        if ((bool)reportOptions.EnvelopeTable.Rows[i][j] == true)
                            singleRow.Add("V");
                        else
                        {
                           singleRow.Add(" ");
                        }
                    }

               
                message.Add(singleRow);
                
            }

            tableCount += 1;
            result += CreateTable(prefix + tableCount.ToString(), message);
            
            return result;
        }


        /// <summary>
        /// Builds the tieback safety parameter table with three value rows: the GEO safety factor,
        /// Xsi_a3 and gammaS.
        /// </summary>
        public string CreateTiebackVerificationCoefficientTab(DesignSection designSection,  ref int tableCount)
        {
            var result = string.Empty;
            var prefix = "tab_";
            ArrayList message = new ArrayList();
            // With TiebackSafetyCode.NONE the method returns an empty string and uses no table id.
            if (designSection.DesignProperty.TiebackSafetyCode != TiebackSafetyCode.NONE)
            {
                ArrayList rowTitle = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("TiebackSafetyParameters", LanguageHandler.GetCurrentCulture()), " " };
                ArrayList rowBlank = new ArrayList() { " ", " " };
                ArrayList rowTieback_GEO_FS = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("TiebackSafety_GEO_FS", LanguageHandler.GetCurrentCulture()), designSection.DesignProperty.TiebackSafetyFactor.ToString() };
                // The Xsi_A3 and gammaS labels have characters outside letters, digits,
                // underscore, dot, @ and hyphen removed before display.
                ArrayList rowTieback_Xsi_A3 = new ArrayList() { Regex.Replace(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("TiebackSafety_Xsi_A3", LanguageHandler.GetCurrentCulture()), @"[^\w\.@-]", string.Empty), designSection.DesignProperty.Xsi_a3.ToString() }; ;
                ArrayList rowTieback_gammaS = new ArrayList() { Regex.Replace(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("TiebackSafety_gammaS",LanguageHandler.GetCurrentCulture()), @"[^\w\.@-]", string.Empty), designSection.DesignProperty.gammaS.ToString() };
                message.Add(rowTitle);
                message.Add(rowBlank);
                message.Add(rowTieback_GEO_FS);
                message.Add(rowTieback_Xsi_A3);
                message.Add(rowTieback_gammaS);


                tableCount += 1;
                result += CreateTable(prefix + tableCount.ToString(), message);
            }
            return result;
        }


        /// <summary>
        /// Builds the displacement table of one wall for one stage and design assumption. It adds a
        /// Z-displacement column when the analysis has the Z degree of freedom active.
        /// </summary>
        public string CreateDisplacementTab(Stage stage, DesignAssumption designAssumption, Wall wall, ref int tableCount)
        {
            const string prefix = "tab_";
            var result = string.Empty;

            // The ignoreIncremental member is passed through unchanged to the analysis service.
            ParatieDisplacementResultService displacementResultService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(stage.Parent, designAssumption, ParatieAnalysis.Result.ResultType.DISPLACEMENT, ignoreIncremental);
            ParatieDisplacementResultService zdisplacementResultService = null;
            // The second service is requested only for the 2D case. Otherwise it stays null and
            // rows keep three cells.
            if (stage.Parent.AnalysisProperty.ZDofActive)    // verifica per il 2D
            { 
                zdisplacementResultService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(stage.Parent, designAssumption, ParatieAnalysis.Result.ResultType.ZDISPLACEMENT, ignoreIncremental); 
            }
            // With no service, or with no displacement list at 212, the result is empty and the
            // counter is not raised.
            if (displacementResultService != null)
            {

                List<ZValuePair> displacementList = displacementResultService.GetDisplacementResult(designAssumption.Id, wall.Id, stage.Id);

                List<ZValuePair> zdisplacementList = null;
                if (zdisplacementResultService != null)
                {
                    zdisplacementList = zdisplacementResultService.GetDisplacementResult(designAssumption.Id, wall.Id, stage.Id);
                }


                if (displacementList != null)
                {
                    // The unit comes from the Y-displacement service and is also used for the
                    // Z-displacement heading.
                    string uom = displacementResultService.GetDisplacementUom();
                    ArrayList rowsMessage = new ArrayList();


                    ArrayList messageHeader = new ArrayList() { "Design Assumption: " + designAssumption.Name.ToString(), ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("ResultType", LanguageHandler.GetCurrentCulture()) + ": " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Displacement", LanguageHandler.GetCurrentCulture()), ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Wall", LanguageHandler.GetCurrentCulture()) + ": " + wall.WallPlacement.ToString() };


                    //Prosecuzione intestazione se struttura 3D
                    if (stage.Parent.AnalysisProperty.ZDofActive)
                    { messageHeader.Add(""); }

                    // When the Z degree of freedom is active, the header row was padded with an
                    // empty cell above so it has four cells like the data rows.
                    rowsMessage.Add(messageHeader);


                    // Column headings are stage, Z with the current length unit, and
                    // Y-displacement with the result unit.
                    ArrayList row = new ArrayList() { 
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) ,
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")",
                        ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Y-Displacement", LanguageHandler.GetCurrentCulture()) + " (" + uom + ")"
                    };
                    


                    //Prosecuzione intestazione se struttura 3D
                    if (stage.Parent.AnalysisProperty.ZDofActive)
                    { row.Add(ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Z-Displacement", LanguageHandler.GetCurrentCulture()) + " (" + uom + ")"); }

                    rowsMessage.Add(row);


                    // One row per point, in the order returned by the Y-displacement service.
                    for (int pointsIndex = 0; pointsIndex < displacementList.Count; pointsIndex++)
                    {
                        ZValuePair displ = displacementList[pointsIndex];

                        // Math.Round uses banker's rounding by default. Z is kept to 3 decimals
                        // and the value to 2, so 0.12345 becomes "0.12". The decimal separator
                        // follows the current culture.
                        ArrayList rowDisp = new ArrayList() { stage.Name, Math.Round(displ.Z, 3).ToString(), Math.Round(displ.Value, 2).ToString() };

                        //Prosecuzione valori se struttura 3D
                        if (zdisplacementList != null)
                        { rowDisp.Add(Math.Round(zdisplacementList[pointsIndex].Value, 2).ToString()); }

                        // The Z list is read by the same index as the Y list, so it must have at
                        // least as many points, in the same order.
                        rowsMessage.Add(rowDisp);
                    }

                    tableCount += 1;
                    result += CreateTable(prefix + tableCount.ToString(), rowsMessage);
                }
            }


            return result;
        }



        /// <summary>
        /// Builds envelope tables for one wall, one for each of its wall elements that has data. It
        /// first turns the ticked envelope cells of matching limit state into (assumption id, stage
        /// id) pairs. It then asks the caver service of the wall's side for the envelope and
        /// extracts the quantity selected by type.
        /// </summary>
        public string CreateCaverEnvelopeTab(ParatieAnalysis.Result.ResultType type, DesignSection designSection, Wall wall, ReportOptions reportOptions, CaverResultService caverResultServiceForEnvelopeWallLeft, CaverResultService caverResultServiceForEnvelopeWallRight, ref int tableCount)
        {

            var result = string.Empty;
            var prefix = "tab_";


            List<Tuple<int, int>> listAssumStageCombination = new List<Tuple<int, int>>();
            List<Tuple<int, int>> listAssumStageCombinationForEnvelopeSelectedListActive = new List<Tuple<int, int>>();
            Stage finalStage = designSection.StageList[designSection.StageList.Count - 1];




            /* IMPOSTO LISTE DELLE PUNTAZIONI DELLE DA PER IL CALCOLO DELL'INVILUPPO SULLA BASE DEL LIMITE DI VERIFICA SCELTO */
            string md = string.Empty;
            bool rowActive = false;
            string rowName = string.Empty;
            // The limit state belonging to the requested result type decides which design
            // assumptions take part.
            ParatiePlusModel.Model.LimitStateEnum resultTypeLimitState = GetResultTypeLimitState(type);

            // Envelope row i is read against daActiveList[i], so the rows must follow the order of
            // the active assumptions. More rows than active assumptions makes the indexer throw.
            List<ParatiePlusModel.Model.ModelObject.DesignAssumption> daActiveList = ServiceLocator.DesignAssumptionService.GetDesignAssumptionActiveListByDesignSection(designSection);
            for (int i = 0; i < reportOptions.EnvelopeTable.Rows.Count; i++)
            {
                // An assumption matches when its limit state equals the target, or when the target
                // is SERVICE and the assumption is SERVICE_RARE or SERVICE_FREQUENT.
                if (daActiveList[i].LimitState == resultTypeLimitState ||
                        (resultTypeLimitState == ParatiePlusModel.Model.LimitStateEnum.SERVICE && (daActiveList[i].LimitState == ParatiePlusModel.Model.LimitStateEnum.SERVICE_RARE || daActiveList[i].LimitState == ParatiePlusModel.Model.LimitStateEnum.SERVICE_FREQUENT))
                        )
                {
                    rowActive = false;
                    rowName = string.Empty;


                    //aggiunge il Nome della riga selezionata con DA e Stage nell'envelope:
                    rowName += ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("DesignAssumption", LanguageHandler.GetCurrentCulture()) + " : " + daActiveList[i].Name + " - " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Stage", LanguageHandler.GetCurrentCulture()) + " :";
                    for (int j = 2; j < reportOptions.EnvelopeTable.Columns.Count; j++)
                    {
                        if ((bool)reportOptions.EnvelopeTable.Rows[i][j] == true)
                        {
                            rowActive = true;
                            // Column j maps to StageList[j - 2]. For example, ticks in columns 2
                            // and 4 add (id, StageList[0].Id) and (id, StageList[2].Id).
                            listAssumStageCombination.Add(new Tuple<int, int>(daActiveList[i].Id, designSection.StageList[j - 2].Id));
                            rowName += " " + designSection.StageList[j - 2].Name;
                        }
                    }


                    //output nell'html solo se c'è almeno una selezione per tutti gli stage:
                    if (rowActive == true)
                    {
                        md += rowName + NEW_LINE_CHARACTER;
                    }
                    rowName = string.Empty;
                }
            }


            md = string.Empty;







            // inserimento dei tuple nella lista delle chiavi utilizzate per il calcolo inviluppo a partire dalle scelte utente
            if (listAssumStageCombination != null)
            {
                // Each pair is checked again with the same limit-state rule, this time on the
                // assumption looked up by id. Only pairs that pass reach the envelope calculation.
                foreach (Tuple<int, int> singleCombination in listAssumStageCombination)
                {
                    DesignAssumption _designAss = ServiceLocator.MainModelService.GetDesignAssumptionById(singleCombination.Item1);
                    if (_designAss.LimitState == resultTypeLimitState ||
                        (resultTypeLimitState == ParatiePlusModel.Model.LimitStateEnum.SERVICE && (_designAss.LimitState == ParatiePlusModel.Model.LimitStateEnum.SERVICE_RARE || _designAss.LimitState == ParatiePlusModel.Model.LimitStateEnum.SERVICE_FREQUENT))
                        )
                    {
                        listAssumStageCombinationForEnvelopeSelectedListActive.Add(Tuple.Create(singleCombination.Item1, singleCombination.Item2));
                    }
                }
            }  





            #region Interviluppo Maschi
            // LEFT selects the left-wall service; any other placement selects the right-wall
            // service.
            CaverResultService caverResultServiceForEnvelope = (wall.WallPlacement == ParatiePlusModel.Model.WallPlacementEnum.LEFT) ? caverResultServiceForEnvelopeWallLeft : caverResultServiceForEnvelopeWallRight;



            // With no service the method returns an empty string and the counter is unchanged.
            if (caverResultServiceForEnvelope != null)
            {

                List<ParatiePlusModel.Model.ModelObject.WallElement> allWallElementList = ServiceLocator.WallElementService.GetAllWallElementsByDesignSection(designSection);
                // Counts the tables already produced for this wall, so a page break is placed
                // between tables but not before the first.
                int countModOnArea = 0;
                foreach (var _modOnParatiaElementId in allWallElementList)
                {
                    // Wall elements of the design section that belong to another wall are skipped.
                    if (_modOnParatiaElementId.Wall.Id != wall.Id)
                        continue;


                    bool newTableRequired = false;
                    // The result type is passed as its integer value, together with the filtered
                    // pairs and the current wall element.
                    List<VerificationModule.Result.ZValueCaverPair> caverEnvelopeList = caverResultServiceForEnvelope.GetEnvelope((int)type, listAssumStageCombinationForEnvelopeSelectedListActive, designSection, _modOnParatiaElementId);

                    List<ZValuePair> caverEnvelope = new List<ZValuePair>();
                    if (caverEnvelopeList != null && caverEnvelopeList.Count > 0)
                    {
                        foreach (var zValue in caverEnvelopeList)
                        {
                            double value = 0;

                            // Picks the one scalar in each envelope entry that belongs to the
                            // requested result type.
                            switch (type)
                            {

                                case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_MOMENT_CAVER:
                                    value = zValue.Value.RatioMoment.Safety;
                                    break;

                                case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_SHEAR_CAVER:
                                    if (zValue.Value.RatioShearList != null && zValue.Value.RatioShearList.Count > 0)
                                    {
                                        // A single shear entry is read at index 0. With two or
                                        // more entries (bidimensional) index 1 is used.
                                        if (zValue.Value.RatioShearList.Count == 1)
                                        {
                                            value = zValue.Value.RatioShearList[0].ShearDir3;
                                        }
                                        else   // bidimensional
                                        {
                                            value = zValue.Value.RatioShearList[1].ShearDir3;
                                        }
                                    }
                                    else //caso wall with no soil
                                    {
                                        // An empty or null shear list marks the wall-with-no-soil
                                        // case. The break ends only the switch; the check after it
                                        // ends the loop, and no table is built for this element.
                                        newTableRequired = true; // si tratta del caso Wall with no soil
                                        break;
                                    }

                                    break;

                                case ParatieAnalysis.Result.ResultType.ENVELOPE_CRACK_WIDTH:
                                    value = zValue.Value.RatioMoment.CrackWidth;
                                    break;

                                case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_CONCRETE:
                                    value = zValue.Value.RatioMoment.SafetyConcrete;
                                    break;

                                case ParatieAnalysis.Result.ResultType.ENVELOPE_RATIO_REBAR:
                                    value = zValue.Value.RatioMoment.SafetyRebar;
                                    break;

                                // Any other type shows a message box and, once it is closed,
                                // throws NotSupportedException, so no partial string is returned.
                                default:
                                    MessageBox.Show("ReportService.CreateCaverEnvelopeTab: type unknown");
                                    throw new NotSupportedException("ReportService.CreateCaverEnvelopeTab");

                            }

                            if (newTableRequired) break; // nuova tabella possibile visualizzazione inviluppo in caso di wall with no soil

                            ZValuePair zvp = new ZValuePair(zValue.Z, value);
                            // Contains relies on ZValuePair's equality, so only entries that
                            // compare equal to one already kept are dropped. The check is linear,
                            // so the loop is quadratic in the point count.
                            if (!caverEnvelope.Contains(zvp)) caverEnvelope.Add(zvp);
                        }
                    }

                    // No table, id or page break is produced for an element marked as no soil or
                    // with an empty envelope.
                    if (!newTableRequired && caverEnvelope.Count > 0)
                    {

                        // The header row holds the localized "Envelope" plus the result label, and
                        // the wall placement.
                        ArrayList messageHeader = new ArrayList() { ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Envelope", LanguageHandler.GetCurrentCulture()) + " " + ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(type), LanguageHandler.GetCurrentCulture()), wall.WallPlacement.ToString() };
                        ArrayList message = new ArrayList();

                        message.Add(messageHeader);

                        string uom = string.Empty;
                        // Only crack width gets a unit, taken from the stirrup/crack-width label
                        // helper. The ratio types show a bare label.
                        if (type == ParatieAnalysis.Result.ResultType.ENVELOPE_CRACK_WIDTH)
                        {
                            string diameterLabel = string.Empty;
                            VerificationModule.Utils.VerificationUtils.getStirrupsAreaCrackWidthLabel(ref diameterLabel, ref uom);
                            uom = " (" + uom + ")";
                        }
                        ArrayList row = new ArrayList() {
                                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString("Z", LanguageHandler.GetCurrentCulture()) + " (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")", 
                                ParatiePlusLocalization.ReportWizardRes.ResourceManager.GetString(GetResultTypeLabel(type), LanguageHandler.GetCurrentCulture()) + uom
                            };
                        message.Add(row);


                        foreach (var singleRow in caverEnvelope)
                        {

                            // Z is rounded to 2 decimals here and the value to 3, the reverse of
                            // the displacement table.
                            ArrayList rowVal = new ArrayList() { Math.Round(singleRow.Z,2).ToString(), Math.Round(singleRow.Value, 3).ToString() };
                            message.Add(rowVal);

                        }

                        // For example, with three elements holding data and the counter at 4, the
                        // output is tab_5, break, tab_6, break, tab_7.
                        if (countModOnArea > 0)
                        {
                            result += CreateBreakPage(false);
           
                        }

                        countModOnArea += 1;

                        tableCount += 1;
                        result += CreateTable(prefix + tableCount.ToString(), message);
                    }
                }

            }
            caverResultServiceForEnvelope = null;
            #endregion




            return result;
        }


        #endregion

    }
}
