/*
 * Progress window for a slope stability analysis. It shows the stage's analysis method and
 * critical-surface search method, and its button does not stop anything itself: it broadcasts a
 * user-interrupt event through the default weak-reference messenger.
 */
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.UI.View
{
    public partial class SlopeStabilityProgressBarView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityProgressBarView));
        public SlopeStabilityProgressBarView(Stage stage)
        {
            // The UI culture is set before InitializeComponent so that localized resources loaded
            // by the XAML resolve in the selected language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ParatiePlus.Util.LanguageHandler.GetCurrentCulture();
            InitializeComponent();
            Method.Text = stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod.ToString();
            Search.Text = stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var slopeStabilityAnalysisMessageTO = new SlopeStabilityAnalysisMessageTO();
            slopeStabilityAnalysisMessageTO.AnalysisMessageType = SlopeStabilityMessageTypeEnum.USER_INTERRUPT;

            logger.Debug("EVENT SND - AnalysisEvent - USER_INTERRUPT");
            // Only recipients registered for this event type on WeakReferenceMessenger.Default
            // receive it. With none registered, the click only writes the log line.
            WeakReferenceMessenger.Default.Send(new SlopeStabilityAnalysisEvent<SlopeStabilityAnalysisMessageTO>(SlopeStabilityAnalysisEventType.USER_INTERRUPT, slopeStabilityAnalysisMessageTO));
        }
    }
}
