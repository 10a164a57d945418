/*
 * Segment handle for a strut that holds two transfer objects: the live StrutTO and a clone taken
 * once in each constructor. When the tooltip is created, it gets its title and baseline from the
 * clone. On each update it receives the live object.
 */
using System.Windows.Controls;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;

using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Figure
{


    public class StrutSegmentHandle : BaseSegmentHandle
    {
        public StrutTO StrutTO;
        /// <summary>
        /// Set only in the constructors from StrutTO.Clone and not reassigned in this class.
        /// </summary>
        public StrutTO OriginalStrutTO;

        #region Constructor

        public StrutSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, StrutTO strutTO)
            : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            this.StrutTO = strutTO;
            this.OriginalStrutTO = StrutTO.Clone(strutTO);
        }

        public StrutSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, StrutTO strutTO)
                    : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen,deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            this.StrutTO = strutTO;
            this.OriginalStrutTO = StrutTO.Clone(strutTO);
        }


        #endregion Constructor

        #region ToolTipBox

        /// <summary>
        /// The StrutToolTip is assigned before the base call, and the casts after it assume
        /// ToolTipBox is still a StrutToolTip.
        /// </summary>
        protected override void CreateToolTipBox()
        {
            this.ToolTipBox = new StrutToolTip();

            base.CreateToolTipBox();

            (this.ToolTipBox as StrutToolTip).Title = "Strut <"+OriginalStrutTO.Name+">";
            (this.ToolTipBox as StrutToolTip).OriginalStrutTO = this.OriginalStrutTO;
        }
        /// <summary>
        /// Only the live transfer object is passed on update; a null StrutTO leaves the tooltip's
        /// value unchanged.
        /// </summary>
        protected override void UpdateToolTipBox()
        {
            // ToolTipBox can be initialized or not!
            if (this.StrutTO != null)
            {
                (this.ToolTipBox as StrutToolTip).StrutTO = this.StrutTO;
            }
        }

        #endregion ToolTipBox

    }
}
