/*
 * Checks the verification side against hand-built inputs: the tieback safety engine run on a
 * hand-written wire force, and the caver and steelworld result services filled from small XML
 * documents read the same way the program reads the engines' output. One helper builds a section
 * with one stage and one active design assumption, and another builds the wall description whose
 * name and wall element id tie XML elements to stored results. Further tests cover filling the
 * steelworld service twice, the caver shear envelope reached by reflection, and fitting a number
 * into a fixed-width field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
using VerificationModule.Input;
using VerificationModule.Output;
using VerificationModule.Result;
using VerificationModule.Service;
using VerificationModule.Settings;
using VerificationModule.Utils;
using Xunit;

namespace ParatiePlus.Tests.Verification
{
    public class VerificationTests
    {
        // One design section, one stage, one active design assumption (index 0 in its list).
        private static (DesignSection, Stage, DesignAssumption) Section(LimitStateEnum limitState)
        {
            // This static unit system stays set for every later test in the process, which is one
            // reason the tests run one at a time.
            ParatiePlusModel.Model.Environment.CurrentUomSystem = UomSystemEnum.M_KN_S_K;
            // Xsi_a3, TiebackSafetyFactor and gammaS are the 1.8, 1.2 and 1.15 divisors in the
            // tieback worked numbers.
            var ds = new DesignSection { Id = 7, DesignProperty = new DesignProperty { Xsi_a3 = 1.8, TiebackSafetyFactor = 1.2, gammaS = 1.15 } };
            var stage = new Stage("S1") { Id = 3, Parent = ds };
            var da = new DesignAssumption { Id = 5, IsActive = true, LimitState = limitState, PropertyList = new List<DesignAssumptionProperty>() };
            ds.StageList.Add(stage);
            ds.DesignAssumptionList.Add(da);
            return (ds, stage, da);
        }

        // Read the way ParatiePlus reads the engines' XML (VerificationService.ReadCaverResultFile / ReadSteelWorldResultFile).
        private static T Read<T>(string xml)
        {
            // Default quotas are passed; the XmlSerializer then maps root and child element names
            // onto the generated class T.
            using var reader = XmlDictionaryReader.CreateTextReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)), new XmlDictionaryReaderQuotas());
            return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        /// <summary>
        /// The name W1_S1 matches the steelworld element name, WallElement id 4 is the key the
        /// result lookups use, and the horizontal element at TopQuota -2 gives the Z the caver test
        /// expects.
        /// </summary>
        private static Paratia Paratia(Stage stage, DesignAssumption da) => new Paratia
        {
            Name = "W1_S1", Stage = stage, DesignAssumptionId = da.Id, DesignAssumptionIndex = 0,
            WallElement = new WallElement(4) { Z = new PhysicalLength(0), Section = new GeneralSection { ConcreteSectionType = ConcreteSectionTypeEnum.Solid } },
            HorizontalElements = new List<HorizontalElement> { new HorizontalElement { Id = 1, TopSection = new HorizontalSection(), TopQuota = -2 } }
        };

        [Fact]
        public void TiebackSafety_GeoLimitState_RatiosMatchHandWorkedResistances()
        {
            var (ds, stage, da) = Section(LimitStateEnum.GEO);
            // F_Anch_T 1.1 is the eta divisor in the GEO worked number.
            da.PropertyList.Add(new DesignAssumptionProperty { Name = "F_Anch_T", Value = 1.1 });
            // Id 9 and wall id 2 match the Group "T_9" and Wall "W_2" of the wire result below;
            // the custom drilling diameter, alpha, skin friction and bond length are the factors
            // of the GEO resistance.
            var tieback = new TieBack(9)
            {
                Name = "T1", Wall = new Wall(2) { X = new PhysicalLength(0) }, Z = new PhysicalLength(-1.5), HorizontalSpacing = new PhysicalLength(2.5),
                CustomVerificationParameters = true, DrillingDiameter = new PhysicalLength(0.2), AlfaCoefficient = new PhysicalPure(1.5),
                Qskin = new PhysicalPressure(200), BondLength = new PhysicalLength(10),
                Section = new TieBackSection { StrandArea = new PhysicalArea(0.001), StrandRebarMaterial = new SteelRebarMaterial { Strength = new PhysicalPressure(1.5e6) } }
            };
            ds.StructuralElementList.Add(tieback);
            // The tieback is marked active in this stage, the only stage in the section.
            ds.StageTieBackDependentDataDictionary[tieback] = new Dictionary<Stage, TieBackStageDependentData> { [stage] = new TieBackStageDependentData { Active = true } };

            // Hand-written wire result: 100 kN per metre on the tieback in step 1.
            var wire = new ParatieWireResultService();
            // The result set carries the wire-results keyword and the all-steps stage marker, with
            // a single entry of force 100 in step 1.
            wire.Populate(new Postpara { ResultSetList = new List<ResultSet> { new ResultSet {
                Info = new Info { Keyword = Constants.KeywordWireResults, Stage = Constants.AllStepsIncluded, Group = "T_9", Wall = "W_2", Entries = new List<UnitEntry>() },
                EntryList = new List<Entry> { new Entry { Step = "STEP 1", Force = "100" } } } } }, tieback, stage, ds, da, true);
            // Nested the way the engine takes them: tieback, then design assumption, then stage,
            // down to the filled wire service.
            var wires = new Dictionary<TieBack, Dictionary<DesignAssumption, Dictionary<Stage, ParatieWireResultService>>>
            { [tieback] = new() { [da] = new() { [stage] = wire } } };

            // The engine changes the process working directory, so it is saved here and restored
            // in the finally block even if Execute throws.
            string cwd = Directory.GetCurrentDirectory();
            // A fresh Guid gives each run its own temporary base folder, so output from an earlier
            // run cannot be read back.
            SettingsManager.TemporaryBaseFolder = Path.Combine(Path.GetTempPath(), "pp-tieback-" + Guid.NewGuid());
            var engine = new TiebackSafetyEngine();
            try
            {
                engine.Execute(new Project(), ds, wires);
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }

            // OutputFileName is keyed by design assumption id; the engine's XML output is read
            // back with the same reader as the engine files.
            var results = Read<TiebackSafetyResults>(File.ReadAllText(engine.OutputFileName[da.Id]));
            TiebackSafety safety = Assert.Single(results.TiebackSafetyList);
            // Reaction 100 x 2.5 = 250. GEO: pi 0.2 1.5 200 10 = 600 pi, / xsi 1.8 / eta 1.1 / gammaRd 1.2 = 793.33 -> 0.315.
            Assert.Equal(0.315, safety.GEO_ratio, 3);
            // STR: 0.001 x 1.5e6 / gammaS 1.15 = 1304.35 -> 0.192.
            Assert.Equal(0.192, safety.STR_ratio, 3);
        }

        [Fact]
        public void CaverXml_OneLoadCase_ReadIntoCaverResultServiceRatios()
        {
            var (ds, stage, da) = Section(LimitStateEnum.ULTIMATE);
            // The reinforcement name carries trailing spaces ("SEC1  "), yet the test expects the
            // stored name "SEC1".
            caver caver = Read<caver>(@"<caver><check><element name=""1""><section type=""M "" position=""TOP"">
                <number>1</number><position>0.5</position><reinforcement name=""SEC1  ""/>
                <load_case number=""0"">
                  <capacity section_type=""concrete only""><My>300</My><dir_3>150</dir_3></capacity>
                  <ratio_moment><saf_concrete>0.4</saf_concrete><saf_rebar>0.55</saf_rebar><axial>-50</axial><bending2>120</bending2><saf>0.6</saf>
                    <stirrups_area_dir_2_for_shear_and_torsion>0</stirrups_area_dir_2_for_shear_and_torsion><stirrups_area_dir_3_for_shear_and_torsion>0</stirrups_area_dir_3_for_shear_and_torsion>
                    <rebar_area_required_for_torsion>0</rebar_area_required_for_torsion></ratio_moment>
                  <ratio_shear><shear_dir_2>0</shear_dir_2><shear_dir_3>0.25</shear_dir_3><torsion>0</torsion></ratio_shear>
                  <report><saf>OK</saf><crack>-</crack><shear>OK</shear></report>
                </load_case></section></element></check></caver>");

            var service = new CaverResultService();
            // The dictionary maps reinforcement names to the names used by the program; here it
            // maps SEC1 to itself.
            service.Populate(caver, new List<Paratia> { Paratia(stage, da) }, new Dictionary<string, string> { ["SEC1"] = "SEC1" });

            // Results are looked up by wall element id 4, stage id 3 and assumption id 5 from the
            // helpers; exactly one position is expected.
            var pair = Assert.Single(service.GetSafetyFactorResult(4, stage.Id, da.Id));
            Assert.Equal(-2, pair.Z);
            Assert.Equal("SEC1", pair.Value.ReinforcementName);
            Assert.Equal(0.6f, pair.Value.RatioMoment.Safety);
            Assert.Equal(0.4f, pair.Value.RatioMoment.SafetyConcrete);
            Assert.Equal("OK", pair.Value.RatioMoment.SafetyReport);
            Assert.Equal(0.25f, Assert.Single(pair.Value.RatioShearList).ShearDir3);
            // ShearCapacity comes from the dir_3 capacity of 150, not from My.
            Assert.Equal(150f, pair.Value.Capacity.ShearCapacity);
        }

        [Fact]
        public void SteelworldXml_OneSection_ReadIntoSteelWorldResultServiceRatios()
        {
            var (ds, stage, da) = Section(LimitStateEnum.ULTIMATE);
            // The element name W1_S1 is what links this check to the wall from the Paratia helper.
            steelworld steelworld = Read<steelworld>(@"<steelworld><check><code>EC3</code><element name=""W1_S1""><case number=""0""><subcase number=""1"">
                <section zsez=""2000""><report>ok</report>
                  <ratio record_type=""ratio1""><sum>0.7</sum></ratio>
                  <ratio record_type=""ratio5""><ratioVT>0.2</ratioVT><ratioNM>0.65</ratioNM></ratio>
                  <capacity type=""axial_and_bending""><My>500</My></capacity>
                  <capacity type=""shear_and_torsion""><Vz>300</Vz></capacity>
                </section></subcase></case></element></check></steelworld>");

            var service = new SteelWorldResultService();
            service.Populate(steelworld, new List<Paratia> { Paratia(stage, da) });

            var pair = Assert.Single(service.GetElementResult(4, stage.Id, da.Id));
            Assert.Equal(0.7f, pair.Value.Safety);
            // RatioMoment takes ratioNM 0.65 and RatioShear takes ratioVT 0.2 from the ratio5
            // record, while Safety takes the ratio1 sum.
            Assert.Equal(0.65f, pair.Value.RatioMoment);
            Assert.Equal(0.2f, pair.Value.RatioShear);
            Assert.Equal(500f, pair.Value.MomentCapacity);
            // With one stored position, the maximum moment ratio for wall element 4 and this
            // assumption is that position's 0.65.
            Assert.Equal(0.65, service.GetSteelWorldRatioMomentMax(4, da.Id), 3);
        }

        [Fact]
        public void SteelworldPopulatedAgain_WallAfterOneAlreadyStored_IsStillRead()
        {
            var (ds, stage, da) = Section(LimitStateEnum.ULTIMATE);
            // Builds one check block for the named element, with a ratio1 sum of 0.7 and a moment
            // capacity of 500.
            static string Check(string name) => $@"<check><code>EC3</code><element name=""{name}""><case number=""0""><subcase number=""1""><section zsez=""2000""><report>ok</report>
                <ratio record_type=""ratio1""><sum>0.7</sum></ratio><capacity type=""axial_and_bending""><My>500</My></capacity></section></subcase></case></element></check>";
            steelworld steelworld = Read<steelworld>("<steelworld>" + Check("W1_S1") + Check("W2_S1") + "</steelworld>");
            var first = Paratia(stage, da);
            // The second wall gets its own name and wall element id 6, so its result is stored
            // under a separate key.
            var second = Paratia(stage, da);
            second.Name = "W2_S1";
            second.WallElement.Id = 6;

            // As VerificationService does, the service is filled again with a longer wall list.
            var service = new SteelWorldResultService();
            // The first call stores only W1_S1; the second call, with both walls, must add W2_S1
            // without dropping or repeating W1_S1.
            service.Populate(steelworld, new List<Paratia> { first });
            service.Populate(steelworld, new List<Paratia> { first, second });

            // Still exactly one result for wall element 4 after the second Populate, so it was not
            // added twice.
            Assert.Single(service.GetElementResult(4, stage.Id, da.Id));
            Assert.Equal(0.7f, Assert.Single(service.GetElementResult(6, stage.Id, da.Id)).Value.Safety);
        }

        [Fact]
        public void CaverShearEnvelope_FirstElementWithoutShear_TakesTheLargestSingleShear()
        {
            // The first candidate has an empty shear list, so it has no shear value to compare.
            var none = new CaverResultByWallElementDesignAssumptionStageElement { RatioShearList = new List<CaverRatioShear>() };
            var low = new CaverResultByWallElementDesignAssumptionStageElement { RatioShearList = new List<CaverRatioShear> { new CaverRatioShear { ShearDir3 = 0.2f } } };
            var high = new CaverResultByWallElementDesignAssumptionStageElement { RatioShearList = new List<CaverRatioShear> { new CaverRatioShear { ShearDir3 = 0.3f } } };

            // The private static envelope method is called by reflection with the three candidates
            // and false as its second argument.
            object max = typeof(CaverResultService).GetMethod("GetMaxValueTSFShear", BindingFlags.NonPublic | BindingFlags.Static)!
                .Invoke(null, new object[] { new List<CaverResultByWallElementDesignAssumptionStageElement> { none, low, high }, false });

            // Assert.Same checks the returned object is the very instance holding the largest
            // single shear, 0.3.
            Assert.Same(high, max);
        }

        /// <summary>
        /// The field width is 10, and the ten integer digits of 1234567890.25 fill it, so the .25
        /// is rounded away.
        /// </summary>
        [Fact]
        public void CaverInputNumber_IntegerPartFillingTheField_IsRoundedToAWholeNumber()
        {
            // Ten integer digits in a ten-character field leave no room for decimals.
            Assert.Equal("1234567890", VerificationUtils.FormatDoubleNumber(1234567890.25, 10));
        }
    }
}
