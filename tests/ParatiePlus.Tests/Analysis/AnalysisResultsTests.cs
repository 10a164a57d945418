using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Analysis
{
    public class AnalysisResultsTests
    {
        // One stage of ParatiePlus.results.xml as the solver writes it: wall displacements (keyword 1)
        // and beam actions (keyword 12) of wall element WE1_5 on the left wall LeftWall_1.
        private const string ResultsXml = @"<postpara><output_data>
  <result_set><info><keyword>1</keyword><stage>STEP 1</stage><wall>LeftWall_1</wall><group>LeftWall_1</group>
    <result_record_content><entry><item>z</item><unit>m</unit></entry><entry><item>ydispl</item><unit>m</unit></entry></result_record_content></info>
    <result_body>
      <entry><step>1</step><z>0</z><ydispl>0.0123</ydispl></entry>
      <entry><step>1</step><z>-5</z><ydispl>0.004</ydispl></entry>
      <entry><step>1</step><z>-10</z><ydispl>-0.001</ydispl></entry>
    </result_body></result_set>
  <result_set><info><keyword>12</keyword><stage>STEP 1</stage><wall>LeftWall_1</wall><group>WE1_5</group>
    <result_record_content><entry><item>moment</item><unit>kN*m/m</unit></entry><entry><item>shear</item><unit>kN/m</unit></entry></result_record_content></info>
    <result_body>
      <entry><step>1</step><z>0</z><moment>0</moment><shear>0</shear></entry>
      <entry><step>1</step><z>-5</z><moment>100</moment><shear>-40</shear></entry>
      <entry><step>1</step><z>-10</z><moment>20</moment><shear>10</shear></entry>
    </result_body></result_set>
</output_data></postpara>";

        [Fact]
        public void ResultsOfOneStageAreReadThroughBeamAndDisplacementServices()
        {
            Postpara postpara = Read(ResultsXml);

            var stage = new Stage("Excavation") { Id = 7 };
            var section = new DesignSection();
            section.StageList.Add(stage);
            var assumption = new DesignAssumption(3);
            assumption.PropertyList.First(p => p.Name == "F_dead_load_unfavour").Value = 1.3;

            var displacements = new ParatieDisplacementResultService();
            displacements.Populate(ResultType.YDISPLACEMENT, postpara, section, assumption, true);
            var y = displacements.GetDisplacementResult(3, 1, 7);
            // Metres become millimetres; the largest movement is the top one.
            Assert.Equal(new[] { 12.3, 4.0, -1.0 }, y.Select(p => System.Math.Round(p.Value, 6)));
            Assert.Equal("mm", displacements.GetDisplacementUom());
            Assert.Equal(12.3, displacements.GetDisplacementMax(1, 3).Value, 6);

            var beams = new ParatieBeamResultService();
            beams.PopulateParatieBeamResult(postpara, section, assumption, true);
            // Results are kept per wall element (the group), ordered from the top down, and factored
            // by the assumption's unfavourable dead load factor.
            var moment = beams.GetMomentResult(5, 7, 3);
            Assert.Equal(new[] { 0.0, -5.0, -10.0 }, moment.Select(p => p.Z));
            Assert.Equal(new[] { 0.0, 130.0, 26.0 }, moment.Select(p => System.Math.Round(p.Value, 6)));
            Assert.Equal(-52.0, beams.GetShearResult(5, 7, 3)[1].Value, 6);
            Assert.Equal("kN*m/m", beams.GetMomentUom());
        }

        // Wall element WE1_5 of stage 1 written as two result sets, the upper and the lower half.
        private const string SplitSetsXml = @"<postpara><output_data>
  <result_set><info><keyword>12</keyword><stage>STEP 1</stage><wall>LeftWall_1</wall><group>WE1_5</group>
    <result_record_content><entry><item>moment</item><unit>kN*m/m</unit></entry></result_record_content></info>
    <result_body>
      <entry><step>1</step><z>0</z><moment>0</moment><shear>0</shear></entry>
      <entry><step>1</step><z>-5</z><moment>100</moment><shear>-40</shear></entry>
    </result_body></result_set>
  <result_set><info><keyword>12</keyword><stage>STEP 1</stage><wall>LeftWall_1</wall><group>WE1_5</group>
    <result_record_content><entry><item>moment</item><unit>kN*m/m</unit></entry></result_record_content></info>
    <result_body>
      <entry><step>1</step><z>-7</z><moment>60</moment><shear>10</shear></entry>
      <entry><step>1</step><z>-10</z><moment>20</moment><shear>10</shear></entry>
    </result_body></result_set>
</output_data></postpara>";

        [Fact]
        public void ResultSetsOfOneWallElementAndStageAreMergedByDepth()
        {
            var section = new DesignSection();
            section.StageList.Add(new Stage("Excavation") { Id = 7 });
            var assumption = new DesignAssumption(3) { PropertyList = new List<DesignAssumptionProperty>() };

            var beams = new ParatieBeamResultService();
            beams.PopulateParatieBeamResult(Read(SplitSetsXml), section, assumption, true);

            // Each point once, both halves kept, from the top down.
            var moment = beams.GetMomentResult(5, 7, 3);
            Assert.Equal(new[] { (0.0, 0.0), (-5.0, 100.0), (-7.0, 60.0), (-10.0, 20.0) }, moment.Select(p => (p.Z, p.Value)));
            Assert.Equal(new[] { 0.0, -40.0, 10.0, 10.0 }, beams.GetShearResult(5, 7, 3).Select(p => p.Value));
        }

        // The end forces of slab SL1_8 (keyword 18, all steps in one set): moment 50 and shear 20 at end A, none at B.
        private const string SlabXml = @"<postpara><output_data>
  <result_set><info><keyword>18</keyword><stage>ALL STEPS INCLUDED</stage><wall>LeftWall_1</wall><group>SL1_8</group>
    <result_record_content><entry><item>moment-a</item><unit>kN*m/m</unit></entry></result_record_content></info>
    <result_body><entry><step>1</step><shear-a>20</shear-a><shear-b>0</shear-b><moment-a>-50</moment-a><moment-b>0</moment-b></entry></result_body></result_set>
</output_data></postpara>";

        [Fact]
        public void SlabOnWinklerSpringsIsSolvedAlongItsSpan()
        {
            var stage = new Stage("Excavation") { Id = 7 };
            var section = new DesignSection { WallLeft = new Wall(1) { X = new PhysicalLength(0) }, WallRight = new Wall(2) { X = new PhysicalLength(20) } };
            section.StageList.Add(stage);
            var assumption = new DesignAssumption(3);
            assumption.PropertyList.First(p => p.Name == "F_dead_load_unfavour").Value = 1.3;
            // EJ = 3e7 * 0.002 / 2 = 30000 and k = 120000, so lambda = (k / 4EJ)^(1/4) = 1: over a span of 20 the
            // far end does not reach the near one.
            var concrete = new ConcreteMaterial(4) { Name = "C30", Elastic = new PhysicalPressure(30000000) };
            var slab = new Slab(8) { Name = "SL1", HorizontalSpacing = new PhysicalLength(2), WinklerConstant = new PhysicalUnitWeight(120000),
                Section = new GeneralSection(9) { SectionType = WallSectionTypeEnum.GENERIC, CustomMaterial = concrete, CustomInertia = new PhysicalMomentOfInertiaPerUnit(0.002) } };

            var slabs = new ParatieSlabResultService();
            slabs.PopulateParatieSlabResult(Read(SlabXml), slab, stage, section, assumption, true);
            var moment = slabs.GetMomentResults(7, 3, 8);
            var shear = slabs.GetShearResults(7, 3, 8);

            // Hand calculation, beam on springs loaded at one end (factored: M0 = 65, V0 = 26):
            // M(x) = e^-x (M0 (cos x + sin x) + V0 sin x), V(x) = dM/dx = e^-x (V0 (cos x - sin x) - 2 M0 sin x).
            Assert.Equal(101, moment.Count);
            for (int i = 0; i < 101; i++)
            {
                double x = 0.2 * i, e = System.Math.Exp(-x), c = System.Math.Cos(x), s = System.Math.Sin(x);
                Assert.Equal(x, moment[i].X, 1e-9);
                Assert.Equal(e * (65 * (c + s) + 26 * s), moment[i].Value, 1e-6);
                Assert.Equal(e * (26 * (c - s) - 130 * s), shear[i].Value, 1e-6);
            }
        }

        [Fact]
        public void SettlementDiagramPlacesAnExtremeLyingOnTheLastPointAtItsX()
        {
            // The min/max markers of a settlement diagram are placed, and labelled, at the X that
            // GetXByValue returns for the extreme; here the maximum is at the far end, x = 10.
            var grid = RuntimeHelpers.GetUninitializedObject(typeof(HorizontalResultMultipleGrid));
            var settlement = new List<CoordinateValuePair> { new(0, -0.012), new(5, -0.004), new(10, 0.001) };
            var x = typeof(HorizontalResultMultipleGrid).GetMethod("GetXByValue", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(grid, new object[] { new List<List<CoordinateValuePair>> { settlement }, 0.001 });

            Assert.Equal(10.0, x);
        }

        // The results file as AnalysisService reads it.
        internal static Postpara Read(string xml)
        {
            using var reader = XmlDictionaryReader.CreateTextReader(new MemoryStream(Encoding.UTF8.GetBytes(xml)), new XmlDictionaryReaderQuotas());
            return (Postpara)new DataContractSerializer(typeof(Postpara)).ReadObject(reader, true);
        }
    }
}
