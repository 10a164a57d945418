/*
 * Code-behind for a window that edits the slope stability grid for one point. The point index is
 * stored on the view model before Init, which takes no arguments. Destroy clears the view model's
 * link to the window and the DataContext.
 */
using log4net;
using System.CodeDom;
using System.Collections.Concurrent;
using System.Windows;
using System.Windows.Controls;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per SlopeStabilityGridPropertyView.xaml
    /// </summary>
    public partial class SlopeStabilityGridPropertyView : Window {
        #region Constructors
        /// <summary>
        /// Order matters: View, then PointIndex, then Init, so Init sees both values.
        /// </summary>
        public SlopeStabilityGridPropertyView(int pointIndex) {
            // Creates a new instance of SlopeStabilityGridPropertyView
            InitializeComponent();
            (DataContext as SlopeStabilityGridPropertyViewModel).View = this;
            (DataContext as SlopeStabilityGridPropertyViewModel).PointIndex = pointIndex;
            (DataContext as SlopeStabilityGridPropertyViewModel).Init();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// The back-reference is cleared before DataContext, because the view model cannot be
        /// reached afterwards.
        /// </summary>
        public void Destroy() {
            (DataContext as SlopeStabilityGridPropertyViewModel).View = null;
            DataContext = null;
        }
        #endregion

        #region Event handlers

        #endregion


        /// <summary>
        /// Static log4net logger named after this window type.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityGridPropertyView));

    }
}
