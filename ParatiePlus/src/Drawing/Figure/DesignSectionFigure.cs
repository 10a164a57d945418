/*
 * Fills a design-section polygon in white and opens the design section property dialog on double
 * click.
 */
using log4net;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class DesignSectionFigure : PolygonFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DesignSectionFigure));
        /// <summary>
        /// The base constructor runs first, so the white brush replaces its fill, and
        /// RepaintWithBrushes applies it.
        /// </summary>
        public DesignSectionFigure(GeometryInfo geometryInfo, Canvas canvas, BaseModelObject modelObject, List<PointXZ> physicalPoints) : base(geometryInfo, canvas, modelObject, physicalPoints)
        {
            Brush = new SolidColorBrush(System.Windows.Media.Colors.White);
            RepaintWithBrushes();
        }
        /// <summary>
        /// ShowDialog blocks until the modal view is closed.
        /// </summary>
        protected override void DoubleClick()
        {
            ParatiePlus.UI.View.DesignSectionPropertyView designSectionPropertyView = new ParatiePlus.UI.View.DesignSectionPropertyView(null);
            designSectionPropertyView.ShowDialog();
        }
    }
}
