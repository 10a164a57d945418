using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using SeepageAnalysis.Output;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Isolines of total pressure, one line per curve, each with its pressure written at its middle
    /// point.
    /// </summary>
    public class ResultSeepageIsoTotalPressuresDO : ResultSeepageBaseDO
    {
        public ResultSeepageIsoTotalPressuresDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, List<IsoCurve> isoCurves)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions, isoCurves.Select(c => c.Points).ToList(), Colors.Blue,
                  isoCurves.Select(c => new PressurePoint(c.Points[c.Points.Count / 2], c.Pressure)).ToList())
        {
        }
    }

    /// <summary>
    /// Isolines of excess pressure, one line per curve, each with its pressure written at its middle
    /// point.
    /// </summary>
    public class ResultSeepageIsoExcessPressuresDO : ResultSeepageBaseDO
    {
        public ResultSeepageIsoExcessPressuresDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, List<IsoCurve> isoCurves)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions, isoCurves.Select(c => c.Points).ToList(), Colors.Magenta,
                  isoCurves.Select(c => new PressurePoint(c.Points[c.Points.Count / 2], c.Pressure)).ToList())
        {
        }
    }

    /// <summary>
    /// Pressures on the contour: one line through the points of each contour, with the pressure of
    /// each point written at it.
    /// </summary>
    public class ResultSeepageContourPressuresDO : ResultSeepageBaseDO
    {
        public ResultSeepageContourPressuresDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, List<ContourPressure> contourPressures)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions, contourPressures.Select(c => c.Points.Select(p => p.Point).ToList()).ToList(), Colors.DarkGreen,
                  contourPressures.SelectMany(c => c.Points).ToList())
        {
        }
    }

    /// <summary>
    /// Flow arrows, each a line from its origin along its flow vector. The vectors are scaled so
    /// that the largest flow of the stage (FiltrationService.GetMaxArrow) is as long as the
    /// water-table diagrams (NormalizationDistanceForWaterTable).
    /// </summary>
    public class ResultSeepageArrowsDO : ResultSeepageBaseDO
    {
        public ResultSeepageArrowsDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, List<SeepageAnalysis.Output.Arrow> arrows)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions, ScaleArrows(stage, arrows), Colors.Red)
        {
        }

        private static List<List<PointXZ>> ScaleArrows(Stage stage, List<SeepageAnalysis.Output.Arrow> arrows)
        {
            double maxArrow = ServiceLocator.FiltrationService.GetMaxArrow(stage);
            // With no flow at all every arrow has zero length, and stays so.
            double scale = maxArrow > 0 ? ServiceLocator.ApplicationService.NormalizationDistanceForWaterTable.Value.Value / maxArrow : 0;
            return arrows.Select(a => new List<PointXZ>
            {
                a.Origin,
                new PointXZ(a.Origin.X.Value.Value + a.QX.Value.Value * scale, a.Origin.Z.Value.Value + a.QZ.Value.Value * scale)
            }).ToList();
        }
    }

    /// <summary>
    /// The seepage mesh, each polygon drawn closed.
    /// </summary>
    public class ResultSeepageMeshDO : ResultSeepageBaseDO
    {
        public ResultSeepageMeshDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, MeshResult meshResult)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions,
                  meshResult.Polygons.Select(p => p.Concat(p.Take(1)).ToList()).ToList(), Colors.Gray)
        {
        }
    }
}
