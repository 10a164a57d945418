/*
 * A point handle for slope stability properties that shows them in a tooltip titled
 * "SlopeStability". The tooltip receives a copy of the properties made when the handle is created,
 * and each refresh passes it the current properties object.
 */
using System.Windows;
using System.Windows.Controls;
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using PhysicalRect = ParatiePlus.Drawing.Util.PhysicalRect;

namespace ParatiePlus.Drawing.Figure
{
	public class SlopeStabilityPointPointHandle : BasePointHandle
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityPointPointHandle));
		public SlopeStabilityAnalysisPropertyTO SlopePropertyTO;
		public SlopeStabilityAnalysisPropertyTO OriginalSlopePropertyTO;

		/// <summary>
		/// The centre point comes from the caller unchanged; the properties are kept together with
		/// a copy made by CreateTO.
		/// </summary>
		public SlopeStabilityPointPointHandle(ParatiePlus.Drawing.Util.GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, ParatiePlusModel.Model.PointXZ centerP, SlopeStabilityAnalysisPropertyTO slopePropertyTO) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
		{
			SlopePropertyTO = slopePropertyTO;
			OriginalSlopePropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(slopePropertyTO);
		}

		/// <summary>
		/// Creazione e posezionamento sul canvas dei riferimenti del handle per visualizzare la tool tip box
		/// </summary>
		protected override void CreateToolTipBox()
		{
			// The tooltip must be assigned before the base call, which works on ToolTipBox.
			ToolTipBox = new SlopeStabilityAnalysisPropertyToolTip();
			base.CreateToolTipBox();
			(ToolTipBox as SlopeStabilityAnalysisPropertyToolTip).Title = "SlopeStability";
			(ToolTipBox as SlopeStabilityAnalysisPropertyToolTip).OriginalSlopeStabilityAnalysisPropertyTO = OriginalSlopePropertyTO;
		}

		/// <summary>
		/// With null properties the tooltip keeps the values it last received.
		/// </summary>
		protected override void UpdateToolTipBox()
		{
			if (SlopePropertyTO != null)
			{
				(ToolTipBox as SlopeStabilityAnalysisPropertyToolTip).SlopeStabilityAnalysisPropertyTO = SlopePropertyTO;
			}
		}
	}
}
