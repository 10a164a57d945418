/*
 * Property window for a point of a soil layer in a stratigraphy. Its view model is linked to the
 * window and initialized with all three objects.
 */
using System.Windows;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.View
{
    public partial class SoilLayerPointPropertyView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SoilLayerPointPropertyView));

        public SoilLayerPointPropertyView(Stratigraphy stratigraphy, SoilLayer soilLayer, PointXZ point)
        {
            InitializeComponent();
            (DataContext as SoilLayerPointPropertyViewModel).View = this;
            (DataContext as SoilLayerPointPropertyViewModel).Init(stratigraphy, soilLayer, point);
        }

        /// <summary>
        /// Unregisters the view model's events before dropping its View reference and the
        /// DataContext. This way a subscription left behind cannot keep reaching a discarded
        /// window.
        /// </summary>
        public void Destroy()
        {
            (DataContext as SoilLayerPointPropertyViewModel).EventsUnregistration();
            (DataContext as SoilLayerPointPropertyViewModel).View = null;
            this.DataContext = null;
        }
    }
}
