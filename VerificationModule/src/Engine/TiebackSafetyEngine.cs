/*
 * Computes tieback safety checks and writes them as XML. For each active design assumption,
 * Execute makes a timestamped job folder under the tieback safety temporary folder. It then walks
 * every stage and each tieback active in it. For each one it builds a row with the wire reaction,
 * the geotechnical and structural resistances and their ratios. Rows are sorted by tieback Id and
 * serialized to result.xml, and the path is recorded in OutputFileName under the assumption Id.
 * WriteXMLPartialResult separately dumps one tieback's bond segments; both writers change the
 * process working directory.
 */
using QuaveVia.PeldeRo_Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using VerificationModule.Input;
using SolreNix;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using VerificationModule.Settings;
using VerificationModule.Utils;
using VerificationModule.Output;
using ParatieAnalysis.Service;
using FormulasLibrary;
using ParatieAnalysis.Output;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;
using static ParatiePlusModel.Model.ModelObject.TieBack;

namespace VerificationModule.Engine
{
    public class TiebackSafetyEngine : ITiebackSafetyEngine
    {
        /// <summary>
        /// Used only by EmptyTemporaryFolder to log delete failures.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(TiebackSafetyEngine));

        public DesignSection CurrentDesignSection { get; set; }

        /// <summary>
        /// OutputFileName is replaced on every call, so entries from an earlier run are lost. An
        /// assumption whose tiebacks all lack results still gets a result.xml holding an empty
        /// list.
        /// </summary>
        public void Execute(Project project, DesignSection designSection, Dictionary<TieBack, Dictionary<DesignAssumption, Dictionary<Stage, ParatieWireResultService>>> paratieWireResultsByDA, bool emptyTemporaryFolder = false)
        {
            // The inner Path.Combine has one argument and returns it unchanged, so the path is the
            // base temporary folder plus the tieback safety subfolder.
            var temporaryTiebackSafetyDirectoryPath = Path.Combine(Path.Combine(SettingsManager.TemporaryBaseFolder), SettingsManager.TemporaryTiebackSafetySubFolder);
            OutputFileName = new Dictionary<int, string>();
            // If param is true, empty temporary folder
            if (emptyTemporaryFolder)
            {
                // Clearing happens once, before any job folder is created, so folders made in this
                // run survive.
                EmptyTemporaryFolder(temporaryTiebackSafetyDirectoryPath);
            }

            // Calculate element lists
            var baseName = designSection.Id.ToString();

            foreach (var designAssumption in designSection.DesignAssumptionList.Where(da => da.IsActive))
            {
                if (designAssumption == null)
                    continue;

                // Example: section 12 and assumption 3 give "12_3", and the job folder becomes
                // "12_3_" followed by the tick count.
                var jobName = baseName + "_" + designAssumption.Id.ToString();

                var currentRunningPath = CreateTemporaryJobDirectoryName(temporaryTiebackSafetyDirectoryPath, jobName, designAssumption, project);

                // Create job temporary directory
                if (!Directory.Exists(currentRunningPath))
                {
                    Directory.CreateDirectory(currentRunningPath);
                }
                LogService.Instance.Log(LogType.SYSTEM, "Creating temporary folder " + temporaryTiebackSafetyDirectoryPath);

                TiebackSafetyResults results = new TiebackSafetyResults();

                // A tieback active in several stages yields one row per stage, so the list can
                // hold several rows for the same tieback.
                foreach (Stage stage in designSection.StageList)
                {
                    foreach (var tieBack in GetAllActiveTiebacksByStage(stage))
                    {
                        // Take the sheet pile for multi analysis
                        Wall sheetPile = tieBack.Wall;

                        // The wire result lookup below needs the wall Id, so tiebacks without a
                        // wall get no row.
                        if (sheetPile == null)
                            continue;

                        // Looks up tieback, then assumption, then stage. A missing key at any
                        // level gives null, and the tieback gets no row for this stage.
                        ParatieWireResultService paratieWireResultService = paratieWireResultsByDA.ContainsKey(tieBack) &&
                            paratieWireResultsByDA[tieBack].ContainsKey(designAssumption) &&
                            paratieWireResultsByDA[tieBack][designAssumption].ContainsKey(stage)
                            ? paratieWireResultsByDA[tieBack][designAssumption][stage] : null;

                        if (paratieWireResultService == null)
                            continue;


                        // Stays 0 when the service has no result for this wire; the row is still
                        // written, and with positive resistances both ratios come out 0.
                        double reaction = 0;

                        var reactionResultForWire = paratieWireResultService.GetWireResult(sheetPile.Id, designAssumption.Id, stage.Id, tieBack.Id);
                        if (reactionResultForWire != null)
                        {
                            // Force is text parsed with en-US culture, so a decimal point is
                            // expected whatever the machine locale. It is then scaled by
                            // horizontal spacing, e.g. 150 × 2.5 = 375.
                            reaction = double.Parse(reactionResultForWire.Force, System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) * tieBack.HorizontalSpacing.Value.Value;
                        }

                        TiebackSafety tieBackResult = new TiebackSafety();
                        tieBackResult.StageId = stage.Id;
                        tieBackResult.StageName = stage.Name;
                        tieBackResult.TiebackId = tieBack.Id;
                        tieBackResult.TiebackName = tieBack.Name;
                        tieBackResult.TiebackX = tieBack.X.Value.Value;
                        tieBackResult.TiebackZ = tieBack.Z.Value.Value;
                        // Passes stage.Parent as the section, so the stratigraphy and factors come
                        // from the stage's own section.
                        tieBackResult.GeotechnicalResistance = CalculateGeotechnicalResistance(stage, project, designAssumption, stage.Parent, tieBack);
                        tieBackResult.StructuralResistance = QuaveVia.PeldeRo_Utility.PeldeRo_Utility.CalculateStructuralResistance(designSection, tieBack);
                        tieBackResult.Reaction = new PhysicalForce(reaction);
                        tieBackResult.DesignAssumption = designAssumption;

                        // Absolute values make the sign of force and resistance irrelevant.
                        // Example: reaction 375 against resistance 500 gives GEO_ratio 0.75,
                        // rounded to three decimals.
                        var geoRes = Math.Abs(tieBackResult.GeotechnicalResistance);
                        var reac = Math.Abs(tieBackResult.Reaction);
                        if (geoRes > 0)
                        {
                            tieBackResult.GEO_ratio = Math.Round(reac / geoRes, 3);
                        }
                        else
                        {
                            // -999 flags a zero resistance, where no ratio can be formed, instead
                            // of dividing by zero.
                            tieBackResult.GEO_ratio = -999;
                        }
                        var strRes = Math.Abs(tieBackResult.StructuralResistance);
                        if (strRes > 0)
                        {
                            tieBackResult.STR_ratio = Math.Round(reac / strRes, 3);
                        }
                        else
                        {
                            tieBackResult.STR_ratio = -999;
                        }

                        // Duplicates are judged by TiebackSafety's own equality.
                        if (!results.TiebackSafetyList.Contains(tieBackResult))
                        {
                            results.TiebackSafetyList.Add(tieBackResult);
                        }
                    }
                }
                // LINQ OrderBy is stable, so the rows of one tieback keep the stage order from the
                // loops above.
                List<TiebackSafety> sortListTieback = results.TiebackSafetyList.OrderBy(o => o.TiebackId).ToList();
                results.TiebackSafetyList = sortListTieback;

                // Changes the process-wide working directory to the job folder; the XML path below
                // is absolute, so the file location does not depend on it.
                Directory.SetCurrentDirectory(currentRunningPath);

                // Generate result xml

                XmlSerializer serializer = new XmlSerializer(results.GetType());
                string xmlFileName = Path.Combine(currentRunningPath, "result.xml");
                // FileMode.Create overwrites an existing result.xml. The writer is disposed before
                // the stream, which flushes the XML.
                using (FileStream stream1 = new FileStream(xmlFileName, FileMode.Create))
                using (XmlWriter writer = new XmlTextWriter(stream1, System.Text.Encoding.UTF8))
                {
                    serializer.Serialize(writer, results);
                }

                // The dictionary is new for this call, so Add throws if the same assumption Id
                // comes up twice.
                OutputFileName.Add(designAssumption.Id, xmlFileName);
            }

        }
        /// <summary>
        /// Builds one BondSegmentTieback per input tuple, taking the start point, end point and
        /// soil layer name. It serializes the list to a PartialResults subfolder of the tieback
        /// safety temporary folder.
        /// </summary>
        public void WriteXMLPartialResult(TieBack tieback, Project project, List<Tuple<PointXZ, PointXZ, SoilLayer>> listBondSegment, bool emptyTemporaryFolder = false)
        {
            var temporaryTiebackSafetyDirectoryPath = Path.Combine(Path.Combine(SettingsManager.TemporaryBaseFolder), SettingsManager.TemporaryTiebackSafetySubFolder);
            List<BondSegmentTieback> bondSegments = new List<BondSegmentTieback>();
            for (int i = 0; i < listBondSegment.Count; i++)
            {
                BondSegmentTieback bondSegment = new BondSegmentTieback();
                bondSegment.xStartPointBond = listBondSegment[i].Item1.X.Value.Value;
                bondSegment.zStartPointBond = listBondSegment[i].Item1.Z.Value.Value;
                bondSegment.xEndPointBond = listBondSegment[i].Item2.X.Value.Value;
                bondSegment.zEndPointBond = listBondSegment[i].Item2.Z.Value.Value;
                bondSegment.SoilLayerName = listBondSegment[i].Item3.Soil.Name;
                // alfa and qskin come from the soil property set that matches the grouting method.
                // For any other method they stay as a new BondSegmentTieback leaves them.
                if(tieback.GroutingMethod == TiebackGroutingMethodEnum.GRAVITY_GROUTING)
                {
                    bondSegment.alfa = listBondSegment[i].Item3.Soil.BondTiebackAlfaGravity.Value.Value;
                    bondSegment.qskin = listBondSegment[i].Item3.Soil.BondTiebackQskinuGravity.Value.Value;
                }
                else if (tieback.GroutingMethod == TiebackGroutingMethodEnum.IGU)
                {
                    bondSegment.alfa = listBondSegment[i].Item3.Soil.BondTiebackAlfaIGU.Value.Value;
                    bondSegment.qskin = listBondSegment[i].Item3.Soil.BondTiebackQskinuIGU.Value.Value;
                }
                else if (tieback.GroutingMethod == TiebackGroutingMethodEnum.IRS)
                {
                    bondSegment.alfa = listBondSegment[i].Item3.Soil.BondTiebackAlfaIRS.Value.Value;
                    bondSegment.qskin = listBondSegment[i].Item3.Soil.BondTiebackQskinuIRS.Value.Value;
                }
                bondSegments.Add(bondSegment);
            }
            string directoryName = "PartialResults";
            string pathDirectory = Path.Combine(temporaryTiebackSafetyDirectoryPath, directoryName);
            if (!Directory.Exists(pathDirectory))
            {
                Directory.CreateDirectory(pathDirectory);
            }
            // Changes the process-wide working directory, as Execute does.
            Directory.SetCurrentDirectory(pathDirectory);

            // Generate result xml

            XmlSerializer serializer = new XmlSerializer(bondSegments.GetType());
            // Named by tieback Id, e.g. partialResult7.xml, so a later call for the same tieback
            // overwrites the file.
            string xmlFileName = Path.Combine(pathDirectory, "partialResult" + tieback.Id.ToString() + ".xml");
            using (FileStream stream1 = new FileStream(xmlFileName, FileMode.Create))
            using (XmlWriter writer = new XmlTextWriter(stream1, System.Text.Encoding.UTF8))
            {
                serializer.Serialize(writer, bondSegments);
            }
        }
        public Dictionary<int, string> OutputFileName { get; set; }
        /// <summary>
        /// Collects tiebacks from the stage's parent section whose per-stage data is marked active,
        /// in StructuralElementList order. A tieback with no entry for this stage makes the
        /// dictionary indexer throw, and the empty catch skips it.
        /// </summary>
        private List<TieBack> GetAllActiveTiebacksByStage(Stage stage)
        {
            var tieBacks = new List<TieBack>();
            var designSection = stage.Parent;

            foreach (var e in stage.Parent.StructuralElementList)
            {
                if (e is TieBack tieback)
                {
                    try
                    {
                        if (designSection.StageTieBackDependentDataDictionary[tieback][stage].Active)
                        {
                            tieBacks.Add(tieback);
                        }
                    }
                    catch { }
                }
            }
            return tieBacks;
        }
        /// <summary>
        /// Raw resistance comes either from the tieback's own parameters or from the library's
        /// calculation over the bond length crossing the stratigraphy. It is then divided by xsi,
        /// eta and the section's tieback safety factor.
        /// </summary>
        private PhysicalForce CalculateGeotechnicalResistance(Stage stage, Project project, DesignAssumption designAssumption, DesignSection designSection, TieBack tieback)
        {
            double xsi;
            double eta = 1;
            PhysicalForce geotechnicalResistance = new PhysicalForce();
            xsi = designSection.DesignProperty.Xsi_a3;
            if (tieback.CustomVerificationParameters == true)
            {
                // Example: diameter 0.15, alfa 1.2, qskin 200, bond length 10 give π × 0.15 × 1.2
                // × 200 × 10 ≈ 1131.
                geotechnicalResistance = new PhysicalForce(Math.PI * tieback.DrillingDiameter.Value.Value * tieback.AlfaCoefficient.Value.Value * tieback.Qskin.Value.Value * tieback.BondLength.Value.Value);
            }
            else
            {
                var geometry = FormulasLibrary.FormulasLibrary.GetStartAndEndTiebackBondPoints(tieback);
                var listPoints = SoilAnalyzer.NewCreateListForBondLength(tieback, stage, designSection.Stratigraphy, geometry.Item1, geometry.Item2);

                geotechnicalResistance = FormulasLibrary.FormulasLibrary.CalculateGeotechnicalResistance(designSection, tieback, listPoints);
            }
            // eta is F_Anch_P for permanent anchors and F_Anch_T otherwise; it falls back to 1
            // when the assumption lacks the property.
            if (tieback.PermanentAnchor == true)
            {
                var Fanch_p = ModelAnalyzer.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_Anch_P");
                eta = Fanch_p != null ? Fanch_p.Value : 1;
            }
            else
            {
                var Fanch_t = ModelAnalyzer.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_Anch_T");
                eta = Fanch_t != null ? Fanch_t.Value : 1;
            }

            // Outside the GEO limit state both xsi and eta become 1, so only gammaRd reduces the
            // resistance.
            if (designAssumption.LimitState != LimitStateEnum.GEO)
            {
                eta = 1;
                xsi = 1;
            }
            var gammaRd = designSection.DesignProperty.TiebackSafetyFactor;

            // Example: 1131 with xsi 1.7, eta 1.1 and gammaRd 1.2 gives 1131 / 1.7 / 1.1 / 1.2 ≈
            // 504.
            return new PhysicalForce((geotechnicalResistance.Value.Value) / (xsi) / (eta) / (gammaRd));
        }
        /// <summary>
        /// Keeps the folder itself and returns quietly if it is missing. Files go first, then
        /// subfolders recursively, each in its own try, so a file failure still lets subfolders be
        /// tried. The first failure in either loop stops that loop and is only logged.
        /// </summary>
        public void EmptyTemporaryFolder(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
            {
                return;
            }
            DirectoryInfo directory = new DirectoryInfo(directoryPath);

            try
            {
                foreach (FileInfo file in directory.GetFiles())
                {
                    file.Delete();
                }
            }
            catch (System.Exception e)
            {
                logger.Error("cannot delete the temporary file", e);
            }

            try
            {
                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    subDirectory.Delete(true);
                }
            }
            catch (System.Exception e)
            {
                logger.Error("cannot delete the temporary folder", e);
            }
        }

        /// <summary>
        /// Only builds the path; Execute creates the folder. The suffix is the count of
        /// 100-nanosecond ticks since 1970 UTC, which changes between calls so each job gets a
        /// fresh name.
        /// </summary>
        public static string CreateTemporaryJobDirectoryName(string tempDirectoryPath, string jobName,
            DesignAssumption designAssumption, Project project)
        {
            var unixEpochTics = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0)).Ticks;
            var tmpName = $"{jobName}_{unixEpochTics.ToString()}";
            return Path.Combine(tempDirectoryPath, tmpName);
        }
    }
}
