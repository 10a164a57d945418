/*
 * Gives a segment handle to a measure transfer object. It has one constructor for each base
 * layout: one built from a center point with optional size, and one built from a rectangle with
 * screen deltas and fixed sizes. Each constructor stores the live measure, a clone taken at
 * construction, and the stage. Both tooltip hooks are empty, so the handle shows no tooltip
 * content.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Figure
{

    public class MeasureSegmentHandle : BaseSegmentHandle
    {
        
        public MeasureTO MeasureTO;
        public MeasureTO OriginalMeasureTO;
        public Stage Stage;
        public MeasureSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, MeasureTO measureTO, Dictionary<Stage, AnalysisPropertyStageDependentData> analysisDependentData, Stage stage) : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            MeasureTO = measureTO;
            // The field and its type share the name MeasureTO. This call is the type's static
            // Clone, as the fully qualified call in the point handle shows, and it leaves a
            // snapshot independent of the live field.
            OriginalMeasureTO = MeasureTO.Clone(measureTO);
            Stage = stage;
        }

        public MeasureSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, MeasureTO measureTO, Dictionary<Stage, AnalysisPropertyStageDependentData> analysisDependentData, Stage stage) : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            MeasureTO = measureTO;
            OriginalMeasureTO = MeasureTO.Clone(measureTO);
            Stage = stage;
        }

        protected override void CreateToolTipBox()
        {
        }

        protected override void UpdateToolTipBox()
        {
        }
    }
}
