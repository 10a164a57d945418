/*
 * Tests how the seepage module exchanges files. SeepageAnalysisEngine must write input.xml from a
 * two-region mesh. An output file must survive a round trip and its flows must sum inside a box,
 * and the phreatic line must be read from the output's isocurves. The mesh test builds its model
 * with the helpers at the end and points the temporary base folder at a unique folder. It expects
 * the run itself to throw, then checks the written input.xml field by field.
 * SettingsManager.TemporaryBaseFolder and the working directory are shared state and are restored
 * in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using SeepageAnalysis.Engine;
using SeepageAnalysis.Output;
using SeepageAnalysis.Settings;
using Xunit;

namespace ParatiePlus.Tests.Seepage
{
    public class SeepageTests
    {
        [Fact]
        public void TwoRegionMeshIsWrittenToInputXml()
        {
            // Two soil columns, 0..2 and 2..4 wide, 2 deep, sharing line 1 (2,0)-(2,-2).
            var p = new[] { Pt(0, 0, 0), Pt(1, 2, 0), Pt(2, 4.00004, 0), Pt(3, 0, -2), Pt(4, 2, -2), Pt(5, 4.00004, -2.00006) };
            // Coordinates 4.00004 and -2.00006 are expected back as 4 and -2.0001, so the written
            // values are rounded to four decimals.
            p[0].TotalPressure = new PhysicalPressure(3);
            p[3].TotalPressure = new PhysicalPressure(7);
            // Point 3 has both a total and an excess pressure. The file is expected to keep only
            // the excess value, 15, and to leave the total pressure null.
            p[3].ExcessPressure = new PhysicalPressure(15);
            var l = new[] { Ln(0, p[0], p[1]), Ln(1, p[1], p[4]), Ln(2, p[4], p[3]), Ln(3, p[3], p[0]), Ln(4, p[1], p[2]), Ln(5, p[2], p[5]), Ln(6, p[5], p[4]) };
            l[0].ExcessPressure = 20;
            l[4].TotalPressure = 10;

            var wall = new Wall(1) { WallPlacement = WallPlacementEnum.LEFT, ExitCosine = new PhysicalPure(1) };
            var left = new SoilLayer(1) { Soil = Soil(1e-5, 2e-5) };
            var right = new SoilLayer(2) { Soil = Soil(1e-4, 4e-5) };
            var stage = new Stage("S1") { Water = new Water() };
            var section = new DesignSection { Stratigraphy = new Stratigraphy { SoilLayers = new List<SoilLayer> { left, right } } };
            section.StageList.Add(stage);
            stage.Parent = section;
            // Right of a left wall with a positive exit cosine is the resistant side: its kx is modified in the stage, kz is not.
            var modified = new SoilLayerStageDependentData { ModifiedSoilLeftResistant = Soil(3e-4, null) };
            // The per-layer stage data follow the layer order, so the second entry belongs to the
            // right layer. Its modified soil sets kx 3e-4 and leaves kz null. The file is
            // therefore expected to show ky 3e-4 with the layer's own kz 4e-5.
            section.StageSoilLayerStageDependentData[stage] = new List<SoilLayerStageDependentData> { new SoilLayerStageDependentData(), modified };
            stage.Water.FiltrationProperty.UseParabolicElements = true;
            // There are two left water parts, at -1 and -0.5, and one right part at -3. The
            // expected water level zwt is -0.5.
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.LEFT, Elevation = new PhysicalLength(-1) });
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.LEFT, Elevation = new PhysicalLength(-0.5) });
            stage.Water.WaterLineParts.Add(new WaterLinePart { WaterLinePartType = WaterLinePartTypeEnum.RIGHT, Elevation = new PhysicalLength(-3) });

            var mesh = new SeepageMesh();
            mesh.Surfaces.Add(Region(left, wall, true, l[0], l[1], l[2], l[3]));
            mesh.Surfaces.Add(Region(right, wall, false, l[4], l[5], l[6], l[1]));
            // The wellpoint X of 1.00006 is expected as 1.0001, the same four-decimal rounding the
            // points get.
            mesh.Wellpoints.Add(new WellPoint { X = new PhysicalLength(1.00006), Z = new PhysicalLength(-1), Outflow = new PhysicalFlowPerUnit(0.5) });
            var project = new Project(new ProjectInfo("Two regions", "", "")) { ProjectUom = UomSystemEnum.M_KN_S_K };

            // A Guid in the folder name keeps each run's files apart. The whole folder is deleted
            // in finally.
            string baseFolder = Path.Combine(Path.GetTempPath(), "seepage-test-" + Guid.NewGuid().ToString("N"));
            string previousFolder = SettingsManager.TemporaryBaseFolder;
            string cwd = Directory.GetCurrentDirectory();
            seep.Mesh written;
            try
            {
                SettingsManager.TemporaryBaseFolder = baseFolder;
                SeepageResult result = null;
                // input.xml is written before the run; the run itself needs the native mesher and solver, absent here.
                Assert.ThrowsAny<Exception>(() => new SeepageAnalysisEngine().Execute(project, stage, mesh, true, ref result));
                // Single requires exactly one job folder under the redirected base folder.
                string job = Directory.GetDirectories(Path.Combine(baseFolder, "26", "seepage")).Single();
                written = seep.Mesh.XMLDeserialize(Path.Combine(job, "input.xml"));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
                SettingsManager.TemporaryBaseFolder = previousFolder;
                Directory.Delete(baseFolder, true);
            }

            // The model's X is written as the file's Y.
            Assert.Equal(new double[] { 0, 2, 4, 0, 2, 4 }, written.punti.Select(q => q.Y));
            Assert.Equal(new[] { 0, 0, 0, -2, -2, -2.0001 }, written.punti.Select(q => q.Z));
            Assert.Equal(3, written.punti[0].TotalPressure);
            Assert.Equal(15, written.punti[3].ExcessPressure);
            Assert.Null(written.punti[3].TotalPressure);
            Assert.Equal(new[] { 1, 4 }, written.linee[1].points);
            Assert.Equal(20, written.linee[0].ExcessPressure);
            Assert.Equal(10, written.linee[4].TotalPressure);
            Assert.Equal(7, written.linee.Count);
            Assert.Equal(new[] { 0, 1, 2, 3 }, written.zone[0].lines);
            Assert.Equal(new[] { 4, 5, 6, 1 }, written.zone[1].lines);
            Assert.Equal(new[] { 1e-5, 2e-5, 3e-4, 4e-5 }, new[] { written.zone[0].ky, written.zone[0].kz, written.zone[1].ky, written.zone[1].kz });
            Assert.Equal(1.0001, written.wellp.Single().Y);
            Assert.Equal(0.5, written.wellp.Single().Q);
            Assert.Equal(-0.5, written.zwt);
            // The test sets none of gammaw, meshSize, ninc or subtype. These are the values the
            // engine writes for this metric project and stage.
            Assert.Equal(10, written.gammaw);
            Assert.Equal(0.25, written.meshSize);
            Assert.Equal(6, written.ninc);
            Assert.Equal("stress", written.subtype);
        }

        [Fact]
        public void TotalFlowSumsNodesInTheBoxAfterOutputXmlRoundTrip()
        {
            // coo holds (y, z) pairs, so the five nodes are (0,0), (1,0), (2,0), (2,-1) and (5,0).
            // nodalFluxCooIndex ties each flux to its pair.
            var output = new seep.Output
            {
                coo = new float[] { 0, 0, 1, 0, 2, 0, 2, -1, 5, 0 },
                nodalFlux = new float[] { 2.5f, -1f, 0.5f, 4f, 7f },
                nodalFluxCooIndex = new[] { 0, 1, 2, 3, 4 },
            };
            string file = Path.Combine(Path.GetTempPath(), "seepage-output-" + Guid.NewGuid().ToString("N") + ".xml");
            output.XMLSerialize(file);
            // The box sums are checked on the object read back, so serialization must keep all
            // three arrays.
            seep.Output read = seep.Output.XMLDeserialize(file);
            File.Delete(file);

            // Box [0,2] x [-1,0], bounds included: 2.5 - 1 + 0.5 + 4 = 6; the node at y = 5 is outside.
            Assert.Equal(6, read.getTotalFlow(0, 2, -1, 0), 6);
            // Reversed bounds select nothing.
            Assert.Equal(0, read.getTotalFlow(2, 0, -1, 0));
        }

        [Fact]
        public void PhreaticLineIsInterpolatedOnTheZeroTotalPressureCurve()
        {
            var output = new seep.Output();
            // An EXCESS PRESSURE curve at z 5 is added as well. No expected z is 5, so only the
            // TOTAL PRESSURE curve with level 0 is read.
            output.isocurve.Add(new seep.Iso("EXCESS PRESSURE", 0, new float[] { 0, 8 }, new float[] { 5, 5 }));
            output.isocurve.Add(new seep.Iso("TOTAL PRESSURE", 0, new float[] { 0, 0, 4, 8 }, new float[] { -1, -2, -4, -4 }));
            double[] y = { -2, 0, 2, 4, 6, 10 };
            // For a Y outside the curve's span, the found entry stays false and the z entry stays
            // 0.
            bool[] found = new bool[y.Length];

            double[] z = output.getZfreatica(y, found);

            // y = 0 lies on the vertical first segment and takes its upper end, -2; y = 2 is
            // halfway from (0,-2) to (4,-4): -3; beyond the curve (y = -2, 10) nothing is found.
            Assert.Equal(new double[] { 0, -2, -3, -4, -4, 0 }, z);
            Assert.Equal(new[] { false, true, true, true, true, false }, found);
        }

        /// <summary>
        /// Index is the number the written file uses to refer to this point.
        /// </summary>
        private static SeepagePoint Pt(int index, double x, double z)
        {
            return new SeepagePoint(x, z) { Index = index };
        }

        private static SeepageLine Ln(int index, SeepagePoint p1, SeepagePoint p2)
        {
            return new SeepageLine { Index = index, P1 = p1, P2 = p2 };
        }

        /// <summary>
        /// kz may be null, as in the stage-modified soil, which overrides only kx.
        /// </summary>
        private static Soil Soil(double kx, double? kz)
        {
            return new Soil { PermeabilityKx = new PhysicalPermeabilityCoefficient(kx), PermeabilityKz = new PhysicalPermeabilityCoefficient(kz) };
        }

        /// <summary>
        /// Each region gets one surface whose external contour is the given lines in order, plus
        /// its layer, wall and side flag.
        /// </summary>
        private static SeepageRegion Region(SoilLayer layer, Wall wall, bool leftSide, params SeepageLine[] contour)
        {
            var surface = new SeepageSurface();
            surface.ExternalContour.AddRange(contour);
            return new SeepageRegion { SoilLayer = layer, Wall = wall, LeftSide = leftSide, Surfaces = new List<SeepageSurface> { surface } };
        }
    }
}
