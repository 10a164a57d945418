using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using SeepageAnalysis.Output;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Isolines of total pressure, one line per curve.
    /// </summary>
    public class ResultSeepageIsoTotalPressuresDO : ResultSeepageBaseDO
    {
        public ResultSeepageIsoTotalPressuresDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, List<IsoCurve> isoCurves)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions, isoCurves.Select(c => c.Points).ToList(), Colors.Blue)
        {
        }
    }

    /// <summary>
    /// Isolines of excess pressure, one line per curve.
    /// </summary>
    public class ResultSeepageIsoExcessPressuresDO : ResultSeepageBaseDO
    {
        public ResultSeepageIsoExcessPressuresDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, List<IsoCurve> isoCurves)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions, isoCurves.Select(c => c.Points).ToList(), Colors.Magenta)
        {
        }
    }

    /// <summary>
    /// Lines of constant pressure, one line through the points of each contour.
    /// </summary>
    public class ResultSeepageContourPressuresDO : ResultSeepageBaseDO
    {
        public ResultSeepageContourPressuresDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, List<ContourPressure> contourPressures)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions, contourPressures.Select(c => c.Points.Select(p => p.Point).ToList()).ToList(), Colors.DarkGreen)
        {
        }
    }

    /// <summary>
    /// Flow arrows, each a line from its origin to the origin plus its flow vector.
    /// </summary>
    public class ResultSeepageArrowsDO : ResultSeepageBaseDO
    {
        public ResultSeepageArrowsDO(Stage stage, DesignAssumption designAssumption, GeometryInfo geometryInfo,
            Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas,
            GraphicOptions graphicOptions, List<SeepageAnalysis.Output.Arrow> arrows)
            : base(stage, designAssumption, geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas,
                  externalOverlayedInfoCanvas, graphicOptions,
                  arrows.Select(a => new List<PointXZ>
                  {
                      a.Origin,
                      new PointXZ(a.Origin.X.Value.Value + a.QX.Value.Value, a.Origin.Z.Value.Value + a.QZ.Value.Value)
                  }).ToList(), Colors.Red)
        {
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
