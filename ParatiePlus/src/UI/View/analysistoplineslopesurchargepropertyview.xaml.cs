/*
 * Window for a slope surcharge contribution strip. After InitializeComponent it hands itself and
 * the given strip to the AnalysisTopLineSlopeSurchargePropertyViewModel that the XAML sets as
 * DataContext, and Destroy undoes the link.
 */
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per AnalysisTopLineSlopeSurchargePropertyView.xaml
    /// </summary>
    public partial class AnalysisTopLineSlopeSurchargePropertyView : System.Windows.Window
    {
        /// <summary>
        /// View is assigned before Init, so the view model already holds this window while Init
        /// processes slopeStrip.
        /// </summary>
        public AnalysisTopLineSlopeSurchargePropertyView(SlopeSurchargeContributionStrip slopeStrip)
        {
            InitializeComponent();
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLineSlopeSurchargePropertyViewModel).View = this;
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLineSlopeSurchargePropertyViewModel).Init(slopeStrip);
        }
        public void Destroy()
        {
            (this.DataContext as ParatiePlus.UI.ViewModel.AnalysisTopLineSlopeSurchargePropertyViewModel).View = null;
            this.DataContext = null;
        }
        private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisTopLineSlopeSurchargePropertyView));
    }
}
