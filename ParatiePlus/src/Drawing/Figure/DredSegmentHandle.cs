/*
 * Defines a segment handle that carries a Dred transfer object, the per-stage analysis data and
 * the stage it belongs to. Two constructors match the two base placements. One places the handle
 * from a centre point with an optional screen size. The other uses a physical rectangle with
 * screen offsets and fixed sizes, and both store the same state.
 */
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using System.Collections.Generic;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Drawing.Figure
{
    public class DredSegmentHandle : BaseSegmentHandle
    {
        public DredTO DredTO;
        /// <summary>
        /// Holds what DredTO.Clone returned for the passed TO at construction, kept next to the
        /// DredTO reference itself.
        /// </summary>
        public DredTO OriginalDredTO;
        /// <summary>
        /// Keyed by stage and stored as passed, so the handle shares this dictionary with its
        /// caller.
        /// </summary>
        public Dictionary<Stage, AnalysisPropertyStageDependentData> AnalysisDependentData;
        public Stage Stage;
        public DredSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, DredTO dredTO, Dictionary<Stage, AnalysisPropertyStageDependentData> analysisDependentData, Stage stage) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            this.DredTO = dredTO;
            this.OriginalDredTO = DredTO.Clone(this.DredTO);
            this.AnalysisDependentData = analysisDependentData;
            this.Stage = stage;
        }
        public DredSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, DredTO dredTO, Dictionary<Stage, AnalysisPropertyStageDependentData> analysisDependentData, Stage stage) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            this.DredTO = dredTO;
            this.OriginalDredTO = DredTO.Clone(this.DredTO);
            this.AnalysisDependentData = analysisDependentData;
            this.Stage = stage;
        }
    }
}
