/*
 * A point handle for one vertex of a soil layer, which keeps the layer's transfer object and the
 * copy that SoilLayerTO.Clone returns at construction. A mouse handler sorts clicks: single clicks
 * with either button do nothing, while a left double click opens the point property dialog for the
 * layer, found through the current stage's stratigraphy. Tooltips are switched off, and their
 * create and update hooks are empty.
 */
using System.Windows;
using System.Windows.Controls;

using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

using System.Windows.Input;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusLocalization;
using ParatiePlus.Service.Core;
using ParatiePlus.Drawing.Util;
using log4net;
using ParatiePlus.UI.View;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class SoilLayerPointHandle : BasePointHandle
    {

        private static readonly ILog Logger = LogManager.GetLogger(typeof(SoilLayerPointHandle));

        public SoilLayerTO SoilLayerTO { get; set; }
        public SoilLayerTO OriginalSoilLayerTO { get; set; }

        public SoilLayerPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas
            , bool isFreePoint, PointXZ centerP, SoilLayerTO soilLayerTO)
                : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            this.SoilLayerTO = soilLayerTO;
            // OriginalSoilLayerTO holds whatever SoilLayerTO.Clone returns for the incoming TO,
            // kept next to the live one.
            this.OriginalSoilLayerTO = SoilLayerTO.Clone(soilLayerTO);
            this.ShowToolTipBox = false;

            new SoilLayerPointContextMenu(this);

            Shape.MouseDown += Shape_MouseDown;
        }

        private void Shape_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A single press of the left or right button goes to SingleClick; only a left double
            // click reaches DoubleClick.
            if (e.ClickCount == 1 && (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed))
            {
                SingleClick();
            }
            else if (e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed)
            {
                DoubleClick();
            }
        }

        private void SingleClick()
        {
            ///non farò niente su questo evento
        }

        /// <summary>
        /// The layer is fetched by the TO's Id from the current stage's stratigraphy. The dialog is
        /// centred on its owner and shown modally for this handle's CenterP.
        /// </summary>
        private void DoubleClick()
        {
            Stratigraphy s = ServiceLocator.ApplicationService.CurrentStage.Parent.Stratigraphy;
            SoilLayer sl = ServiceLocator.MainModelService.GetSoilLayer(s.Id, this.SoilLayerTO.Id);
            SoilLayerPointPropertyView slppw = new SoilLayerPointPropertyView(s, sl, this.CenterP);
            slppw.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            slppw.ShowDialog();
        }

        #region font

        protected override void CreateToolTipBox() { }
        protected override void UpdateToolTipBox() { }

        #endregion font

    }
}
