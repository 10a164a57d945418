/*
 * Checks the tieback safety verification under an ultimate limit state that is not GEO. One active
 * tieback receives a wire force of 80 kN/m in step 1, and the engine writes its results to an XML
 * file per design assumption. The test points SettingsManager at a fresh temporary folder, runs
 * the engine and deserialises that file. It then puts the working directory, the folder and the
 * setting back in finally. The asserts trace the GEO resistance through the factors the engine
 * keeps, and the STR resistance through the cap set by the ultimate load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using ParatieAnalysis.Output;
using ParatieAnalysis.Service;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using VerificationModule.Engine;
using VerificationModule.Output;
using VerificationModule.Settings;
using Xunit;

namespace ParatiePlus.Tests.Verification
{
    public class VerificationRulesTests
    {
        [Fact]
        public void TiebackSafety_UltimateLimitState_DropsGeoFactorsAndCapsStrAtTheUltimateLoad()
        {
            ParatiePlusModel.Model.Environment.CurrentUomSystem = UomSystemEnum.M_KN_S_K;
            // Xsi_a3 1.8 and TiebackSafetyFactor 1.2 feed the GEO resistance and gammaS 1.15 feeds
            // the STR resistance; the worked numbers below show which of them survive.
            var ds = new DesignSection { Id = 17, DesignProperty = new DesignProperty { Xsi_a3 = 1.8, TiebackSafetyFactor = 1.2, gammaS = 1.15 } };
            var stage = new Stage("S1") { Id = 3, Parent = ds };
            ds.StageList.Add(stage);
            var da = new DesignAssumption { Id = 6, IsActive = true, LimitState = LimitStateEnum.ULTIMATE, PropertyList = new List<DesignAssumptionProperty>() };
            // F_Anch_P is the eta factor that the GEO check below expects to be dropped.
            da.PropertyList.Add(new DesignAssumptionProperty { Name = "F_Anch_P", Value = 1.3 });
            ds.DesignAssumptionList.Add(da);
            var wall = new Wall(2) { X = new PhysicalLength(0) };

            var tieback = new TieBack(9)
            {
                Name = "T1", Wall = wall, Z = new PhysicalLength(-1.5), HorizontalSpacing = new PhysicalLength(2.5),
                PermanentAnchor = true, ConsiderPlasticBehavior = true, UltimateLoad = new PhysicalForce(1000),
                CustomVerificationParameters = true, DrillingDiameter = new PhysicalLength(0.15), AlfaCoefficient = new PhysicalPure(1.2),
                Qskin = new PhysicalPressure(150), BondLength = new PhysicalLength(8),
                Section = new TieBackSection { StrandArea = new PhysicalArea(0.0014), StrandRebarMaterial = new SteelRebarMaterial { Strength = new PhysicalPressure(1.86e6) } }
            };
            // A second active tieback with no wire result for the assumption: left out of the output.
            var unsolved = new TieBack(10)
            {
                Name = "T2", Wall = wall, Z = new PhysicalLength(-4), HorizontalSpacing = new PhysicalLength(2.5),
                Section = new TieBackSection { StrandArea = new PhysicalArea(0.0014), StrandRebarMaterial = new SteelRebarMaterial { Strength = new PhysicalPressure(1.86e6) } }
            };
            ds.StructuralElementList.Add(tieback);
            ds.StructuralElementList.Add(unsolved);
            // Both tiebacks are active in the stage, so T2 is left out only for lacking a wire
            // result.
            ds.StageTieBackDependentDataDictionary[tieback] = new Dictionary<Stage, TieBackStageDependentData> { [stage] = new TieBackStageDependentData { Active = true } };
            ds.StageTieBackDependentDataDictionary[unsolved] = new Dictionary<Stage, TieBackStageDependentData> { [stage] = new TieBackStageDependentData { Active = true } };

            // Wire force 80 kN per metre in step 1.
            var wire = new ParatieWireResultService();
            wire.Populate(new Postpara { ResultSetList = new List<ResultSet> { new ResultSet {
                // Group and Wall carry the tieback id 9 and the wall id 2.
                Info = new Info { Keyword = Constants.KeywordWireResults, Stage = Constants.AllStepsIncluded, Group = "T_9", Wall = "W_2", Entries = new List<UnitEntry>() },
                EntryList = new List<Entry> { new Entry { Step = "STEP 1", Force = "80" } } } } }, tieback, stage, ds, da, true);
            // Results are nested by tieback, then assumption, then stage; T2 has no entry here.
            var wires = new Dictionary<TieBack, Dictionary<DesignAssumption, Dictionary<Stage, ParatieWireResultService>>>
            { [tieback] = new() { [da] = new() { [stage] = wire } } };

            string cwd = Directory.GetCurrentDirectory();
            string previous = SettingsManager.TemporaryBaseFolder;
            // A Guid-named folder keeps each run's output apart from earlier runs.
            SettingsManager.TemporaryBaseFolder = Path.Combine(Path.GetTempPath(), "pp-tieback-uls-" + Guid.NewGuid());
            var engine = new TiebackSafetyEngine();
            TiebackSafetyResults results;
            try
            {
                engine.Execute(new Project(), ds, wires);
                // Output files are keyed by assumption id (6). File.ReadAllBytes closes the file
                // before parsing, so no handle is left open when the folder is deleted.
                using var reader = XmlDictionaryReader.CreateTextReader(new MemoryStream(File.ReadAllBytes(engine.OutputFileName[da.Id])), new XmlDictionaryReaderQuotas());
                results = (TiebackSafetyResults)new XmlSerializer(typeof(TiebackSafetyResults)).Deserialize(reader);
            }
            finally
            {
                // The working directory is put back before the delete, because the engines move
                // it.
                Directory.SetCurrentDirectory(cwd);
                // Only IOException is swallowed, so a failed clean-up cannot hide the test result,
                // while other errors still surface.
                try { Directory.Delete(SettingsManager.TemporaryBaseFolder, true); } catch (IOException) { }
                SettingsManager.TemporaryBaseFolder = previous;
            }

            // Assert.Single proves that T2 was left out.
            TiebackSafety safety = Assert.Single(results.TiebackSafetyList);
            Assert.Equal(9, safety.TiebackId);
            // Reaction 80 x 2.5 = 200.
            // Not GEO: xsi (1.8) and eta (F_Anch_P 1.3) are dropped, only gammaRd 1.2 stays:
            // pi 0.15 1.2 150 8 = 216 pi = 678.58 / 1.2 = 565.49 -> 200 / 565.49 = 0.354.
            Assert.Equal(565.487, safety.GeotechnicalResistance.Value.Value, 2);
            // 200 / 565.49 = 0.3537, which rounds to 0.354 at three decimals.
            Assert.Equal(0.354, safety.GEO_ratio, 3);
            // STR: 0.0014 x 1.86e6 / 1.15 = 2264.3, capped by plastic behaviour at the ultimate load 1000 -> 0.2.
            Assert.Equal(1000, safety.StructuralResistance.Value.Value, 6);
            // 200 / 1000 = 0.2.
            Assert.Equal(0.2, safety.STR_ratio, 3);
        }
    }
}
