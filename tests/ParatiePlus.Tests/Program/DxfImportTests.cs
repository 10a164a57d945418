using System;
using System.IO;
using System.Linq;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using Xunit;

namespace ParatiePlus.Tests.Program
{
    public class DxfImportTests
    {
        // An ASCII DXF: a layer table, a ground line drawn right to left and a closed lens.
        private const string Drawing =
            "0\nSECTION\n2\nTABLES\n0\nLAYER\n2\nGROUND\n62\n1\n0\nLAYER\n2\nLENS\n62\n5\n0\nENDSEC\n" +
            "0\nSECTION\n2\nENTITIES\n" +
            "0\nLWPOLYLINE\n8\nGROUND\n90\n3\n10\n10\n20\n-2\n10\n0\n20\n-1\n10\n-10\n20\n0\n" +
            "0\nLWPOLYLINE\n8\nLENS\n90\n4\n10\n0\n20\n-5\n10\n5\n20\n-6\n10\n0\n20\n-7\n10\n0\n20\n-5\n" +
            "0\nENDSEC\n0\nEOF\n";

        [Fact]
        public void DxfPolylinesBecomeLayersOfXzPointsWaitingToBeMapped()
        {
            // The view model reaches ApplicationService, whose constructor asks the map service where the machine is;
            // the program's own switch keeps that lookup off the network.
            Environment.SetEnvironmentVariable("PARATIEPLUSMAPSERVICE", "DISABLED");
            string file = Path.Combine(Path.GetTempPath(), "ParatiePlus.Tests.DxfImport.dxf");
            File.WriteAllText(file, Drawing);
            var viewModel = new DXFImportViewModel { FileName = file };

            // Init ends by setting AvailableSoils, whose setter repaints the preview canvas of the dialog's window
            // (UpdateCanvas2); there is no window here, so that step fails and the error box it then opens needs
            // user32. The layers are read before it.
            Record.Exception(() => viewModel.Init());
            File.Delete(file);

            var mappings = viewModel.DXFImportTO.LayerMapping;
            Assert.Equal(new[] { "GROUND", "LENS" }, mappings.Select(m => m.DXFLayer.Name));
            Assert.All(mappings, m => Assert.Equal(DXFLayerType.SKIP, m.MappedTo.LayerMappingType));

            // The ground line drawn right to left is turned round to increasing X; the DXF Y is the model's Z.
            var ground = Assert.Single(mappings[0].DXFLayer.Lines);
            Assert.Equal(new[] { -10.0, 0, 10 }, ground.Select(p => p.X.Value.Value));
            Assert.Equal(new[] { 0.0, -1, -2 }, ground.Select(p => p.Z.Value.Value));
            Assert.Equal(System.Windows.Media.Color.FromRgb(255, 0, 0), mappings[0].DXFLayer.Color);

            // A closed polyline (a lens) keeps the order it was drawn in.
            var lens = Assert.Single(mappings[1].DXFLayer.Lines);
            Assert.Equal(new[] { 0.0, 5, 0, 0 }, lens.Select(p => p.X.Value.Value));
            Assert.NotEmpty(viewModel.UomSystems);
        }

        [Fact]
        public void TheImportIsConfirmedOnceAWallIsChosenAndCarriesTheChosenUnits()
        {
            Environment.SetEnvironmentVariable("PARATIEPLUSMAPSERVICE", "DISABLED");
            string file = Path.Combine(Path.GetTempPath(), "ParatiePlus.Tests.DxfImportOk.dxf");
            File.WriteAllText(file, Drawing);
            var viewModel = new DXFImportViewModel { FileName = file };
            Record.Exception(() => viewModel.Init());
            File.Delete(file);

            // The ground line becomes the soil surface and the lens a soil layer; the preview's repaint (which needs
            // the window) would leave the drawing's extent and each layer's points as they are set here.
            var import = viewModel.DXFImportTO;
            import.LayerMapping[0].MappedTo = new DXFLayerEntry { LayerMappingType = DXFLayerType.SOIL_SURFACE };
            import.LayerMapping[1].MappedTo = new DXFLayerEntry { LayerMappingType = DXFLayerType.SOIL_LAYER };
            import.LayerMapping.ForEach(m => m.MappedPoints = m.DXFLayer.GetPoints());
            import.XMin = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(-10);
            import.XMax = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(10);
            viewModel.CurrentUomSystem = ParatiePlusModel.Model.UomSystemEnum.CM_KN_S_K;

            // With no wall OK only lists the issues (its message box needs user32 here), and nothing is handed on.
            Record.Exception(() => viewModel.OkCommand.Execute(null));
            Assert.Equal(ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K, import.ProjectUom);

            // The Left wall box sets the flag and runs its command, which places the wall halfway across the drawing.
            import.UseLeftWall = true;
            viewModel.ToggleWallLeftCommand.Execute(null);
            Assert.Equal(0.0, import.LeftWallPosition.Value);

            // OK now passes the checks and hands the import, in the units chosen, to the model service (which needs
            // a window here, so the import itself stops there).
            Record.Exception(() => viewModel.OkCommand.Execute(null));
            Assert.Equal(ParatiePlusModel.Model.UomSystemEnum.CM_KN_S_K, import.ProjectUom);
        }
    }
}
