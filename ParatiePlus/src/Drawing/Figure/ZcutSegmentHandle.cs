/*
 * Provides the segment handle for a Zcut, built either from a center and a size or from a physical
 * rectangle with screen offsets and fixed sizes. Both constructors keep the live Zcut transfer
 * object, a copy made by Clone at construction, the per-stage analysis data and the current stage.
 * The tooltip is created with the copy, the per-stage dictionary and the stage, and each update
 * hands it the live Zcut object.
 */
using System.Collections.Generic;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelChecker;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using static ParatiePlus.Util.NumericUtils;

namespace ParatiePlus.Drawing.Figure
{
    public class ZcutSegmentHandle : BaseSegmentHandle
    {
        public ZcutTO ZcutTO;
        public ZcutTO OriginalZcutTO;
        /// <summary>
        /// Per-stage analysis data keyed by Stage; it is handed to the tooltip as its original
        /// dictionary, together with Stage.
        /// </summary>
        public Dictionary<Stage, AnalysisPropertyStageDependentData> AnalysisDependentData;
        public Stage Stage;

        #region Constructor
        public ZcutSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, ZcutTO zcutTO, Dictionary<Stage, AnalysisPropertyStageDependentData> analysisDependentData, Stage stage) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            ZcutTO = zcutTO;
            // Clone is called through the ZcutTO type. Its result is what the tooltip receives as
            // OriginalZcutTO.
            OriginalZcutTO = ZcutTO.Clone(zcutTO);

            AnalysisDependentData = analysisDependentData;
            Stage = stage;
        }
        /// <summary>
        /// Same Zcut setup as the other constructor; only the way the base handle is placed
        /// differs.
        /// </summary>
        public ZcutSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, ZcutTO zcutTO, Dictionary<Stage, AnalysisPropertyStageDependentData> analysisDependentData, Stage stage) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            ZcutTO = zcutTO;
            OriginalZcutTO = ZcutTO.Clone(zcutTO);

            AnalysisDependentData = analysisDependentData;
            Stage = stage;
        }
        #endregion


        #region ToolTipBox
        protected override void CreateToolTipBox()
        {
            // The tooltip instance is set first so that the base setup acts on it. The title is a
            // fixed string rather than a localized resource.
            ToolTipBox = new ZcutToolTip();
            base.CreateToolTipBox();

            (ToolTipBox as ZcutToolTip).Title = "Zcut";
            (ToolTipBox as ZcutToolTip).OriginalDictionary = AnalysisDependentData;

            (ToolTipBox as ZcutToolTip).Stage = Stage;
            (ToolTipBox as ZcutToolTip).OriginalZcutTO = OriginalZcutTO;
        }
        /// <summary>
        /// ZcutTO is passed as it is, with no null check, so the tooltip always gets the current
        /// reference.
        /// </summary>
        protected override void UpdateToolTipBox()
        {
            (ToolTipBox as ZcutToolTip).ZcutTO = ZcutTO;
        }
        #endregion
    }
}
