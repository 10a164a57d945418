/*
 * Wraps a dialog whose view model comes from the XAML DataContext. The constructor links the view
 * model back to this window and then initialises it with the integer passed in. Destroy breaks
 * both links again.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per IsInvalidatingAnalysisStratigraphyView.xaml
    /// </summary>
    public partial class IsInvalidatingAnalysisStratigraphyView : Window
    {
        readonly static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(IsInvalidatingAnalysisStratigraphyView)); 
        /// <summary>
        /// View is set before Init, so Init can already use the window; the integer is passed on
        /// unchanged.
        /// </summary>
        public IsInvalidatingAnalysisStratigraphyView(int type)
        {
            InitializeComponent();
            ((IsInvalidatingAnalysisStratigraphyViewModel)DataContext).View = this;
            ((IsInvalidatingAnalysisStratigraphyViewModel)DataContext).Init(type);
        }
        /// <summary>
        /// Call when finished with the window: it clears the view model's back-reference first,
        /// then the DataContext, since the cast needs the DataContext.
        /// </summary>
        public void Destroy()
        {
            ((IsInvalidatingAnalysisStratigraphyViewModel)DataContext).View = null;
            DataContext = null;
        }
    }
}
