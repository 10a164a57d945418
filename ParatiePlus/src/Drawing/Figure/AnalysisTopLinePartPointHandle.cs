using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlus.Util;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Classe grafica generica per vertici di una parte linea di estradosso delle quote di progetto.
    /// </summary>
    public class AnalysisTopLinePartPointHandle : BasePointHandle
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnalysisTopLinePartPointHandle));

        /// <summary>
        /// Edit handle for a ground-line vertex; dependentDataTO is accepted but not read here, and
        /// tooltips are switched off both by flag and by empty create/update overrides.
        /// </summary>
        public AnalysisTopLinePartPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, StageSlopeAngleDependentDataTO dependentDataTO ) : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            // Clearing the flag alone is not relied on: the empty overrides below also ensure no
            // tooltip box is ever built or refreshed.
            ShowToolTipBox = false;
        }

        /// <summary>
        /// Nascondo i tooltip.
        /// </summary>
        protected override void CreateToolTipBox()
        {
        }

        /// <summary>
        /// Nascondo i tooltip.
        /// </summary>
        protected override void UpdateToolTipBox()
        {
        }
    }
}
