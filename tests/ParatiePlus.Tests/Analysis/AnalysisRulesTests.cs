using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Xunit;

namespace ParatiePlus.Tests.Analysis
{
    public class AnalysisRulesTests
    {
        [Fact]
        public void TiebackOnADoubleChannelWalerAddsTheWalerComplianceInSeries()
        {
            var strand = new SteelRebarMaterial { Id = 5, Name = "Strand", Elastic = new PhysicalPressure(2e8) };
            var steel = new SteelMaterial { Id = 6, Name = "S275", Elastic = new PhysicalPressure(2.1e8) };
            var waler = new Waler(8)
            {
                ParatieAnalysis = true, OrientationInherited = true, Alfa1 = 0.1, Alfa2 = 0.05,
                Section = new WalerSection(81) { WalerSectionType = WalerSectionTypeEnum.CC, SteelMaterial = steel,
                    SteelProfile = new BeamSection { Ix = new PhysicalMomentOfInertia(8e-5) } },
            };
            var tieback = new TieBack(9)
            {
                Name = "T1", Wall = new Wall(1) { Name = "LeftWall", X = new PhysicalLength(0) },
                Z = new PhysicalLength(-2), Angle = new PhysicalAngle(30), HorizontalSpacing = new PhysicalLength(2.5),
                FreeLength = new PhysicalLength(10), BondLength = new PhysicalLength(8), LfixPercentage = new PhysicalPercentage(50),
                PreStress = new PhysicalForce(300), ConsiderPlasticBehavior = true, UltimateLoad = new PhysicalForce(800),
                FoundationMovement = true, ElevationOnWall = new PhysicalLength(-6), WallMovementFraction = new PhysicalPercentage(25),
                Section = new TieBackSection { StrandArea = new PhysicalArea(0.0006), StrandRebarMaterial = strand },
                HasWaler = true, Waler = waler,
            };

            string[] f = StructuralElementBuilder.BuildWireElement(tieback).Render().Replace("\r", "").Split('\n')[1].Split(' ');

            // Elastic length 10 + 8 x 50 % = 14; anchor compliance s L / (E A) = 2.5 x 14 / (2e8 x 0.0006) = 2.91667e-4.
            // Double channel: two profiles, I = 2 x 8e-5 x cos^2(30) = 1.2e-4 -> EI = 25200;
            // waler compliance 5/384 x 2.5^4 / EI + 1/16 x 2.5^2 x (0.1 + 0.05) x 2.5^2 / EI = 2.01836e-5 + 1.45322e-5 = 3.47158e-5.
            // Series: 1 / (2.91667e-4 + 3.47158e-5) = 3063.89, per unit strand modulus / 2e8 = 1.53195e-5
            // (without the waler it would be A / (s L) = 1.71429e-5; with one profile, Ix once, 1.3846e-5).
            // The solver line carries 5 significant digits.
            Assert.Equal(new[] { "WIRE", "T1_9", "LeftWall_1", "-2", "Strand_5" }, f.Take(5));
            Assert.InRange(double.Parse(f[5], CultureInfo.InvariantCulture), 1.53195e-5 * (1 - 1e-4), 1.53195e-5 * (1 + 1e-4));
            // Prestress 300 / 2.5 = 120 per metre; angle 30; plastic: yield -800/2.5 = -320, stressing +320;
            // then the wall movement fraction 25 % = 0.25 before the elevation on the wall -6.
            Assert.Equal(new[] { "120", "30", "-320", "320", "0.25", "-6" }, f.Skip(6).Take(6));
        }

        // Moments of wall element WE1_5 in two stages, no partial factor on the design assumption.
        private const string TwoStagesXml = @"<postpara><output_data>
  <result_set><info><keyword>12</keyword><stage>STEP 1</stage><wall>LeftWall_1</wall><group>WE1_5</group>
    <result_record_content><entry><item>moment</item><unit>kN*m/m</unit></entry></result_record_content></info>
    <result_body>
      <entry><step>1</step><z>0</z><moment>0</moment><shear>0</shear></entry>
      <entry><step>1</step><z>-5</z><moment>100</moment><shear>0</shear></entry>
      <entry><step>1</step><z>-10</z><moment>-30</moment><shear>0</shear></entry>
    </result_body></result_set>
  <result_set><info><keyword>12</keyword><stage>STEP 2</stage><wall>LeftWall_1</wall><group>WE1_5</group>
    <result_record_content><entry><item>moment</item><unit>kN*m/m</unit></entry></result_record_content></info>
    <result_body>
      <entry><step>1</step><z>0</z><moment>10</moment><shear>0</shear></entry>
      <entry><step>1</step><z>-5</z><moment>60</moment><shear>0</shear></entry>
      <entry><step>1</step><z>-10</z><moment>-80</moment><shear>0</shear></entry>
    </result_body></result_set>
</output_data></postpara>";

        [Fact]
        public void MomentEnvelopeOverStagesKeepsTheLargestOfEachSignAndItsMaximum()
        {
            Postpara postpara = AnalysisResultsTests.Read(TwoStagesXml);
            var section = new DesignSection();
            section.StageList.Add(new Stage("Dig 1") { Id = 11 });
            section.StageList.Add(new Stage("Dig 2") { Id = 12 });
            var assumption = new DesignAssumption(4) { PropertyList = new List<DesignAssumptionProperty>() };

            var beams = new ParatieBeamResultService();
            beams.PopulateParatieBeamResult(postpara, section, assumption, true);

            // Largest |M| of the assumption over both stages: 100 at -5 (stage 1).
            Assert.Equal(-5, beams.GetMomentMax(5, 4).Z);
            Assert.Equal(100, beams.GetMomentMax(5, 4).Value, 6);

            beams.UpdateEnvelope(ResultType.BEAM_MOMENT, 5, new List<Tuple<int, int>> { Tuple.Create(4, 11), Tuple.Create(4, 12) });
            // By depth, from the top: positive side max(0, 0, 10) = 10, max(100, 60) = 100, none = 0;
            // negative side as magnitudes: 0, 0, max(30, 80) = 80.
            Assert.Equal(new[] { (0.0, 10.0), (-5.0, 100.0), (-10.0, 0.0) }, beams.GetEnvelopeRight(ResultType.BEAM_MOMENT, 5).Select(p => (p.Z, p.Value)));
            Assert.Equal(new[] { (0.0, 0.0), (-5.0, 0.0), (-10.0, 80.0) }, beams.GetEnvelopeLeft(ResultType.BEAM_MOMENT, 5).Select(p => (p.Z, p.Value)));
            Assert.Equal((-5.0, 100.0), (beams.GetEnvelopeMax(ResultType.BEAM_MOMENT, 5).Z, beams.GetEnvelopeMax(ResultType.BEAM_MOMENT, 5).Value));

            // Only stage 2 in the envelope: the peak is the hogging 80 at -10.
            beams.UpdateEnvelope(ResultType.BEAM_MOMENT, 5, new List<Tuple<int, int>> { Tuple.Create(4, 12) });
            Assert.Equal((-10.0, 80.0), (beams.GetEnvelopeMax(ResultType.BEAM_MOMENT, 5).Z, beams.GetEnvelopeMax(ResultType.BEAM_MOMENT, 5).Value));
        }
    }
}
