using SolreNix;
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per LogToolView.xaml
    /// </summary>
    public partial class LogToolView : UserControl
    {
        public LogToolView()
        {
            InitializeComponent();
            ((LogToolViewModel)DataContext).View = this;
        }

        /// <summary>
        /// Unregisters events before dropping the DataContext. The write methods read the
        /// DataContext, so they must not run after this.
        /// </summary>
        public void Destroy()
        {
            ((LogToolViewModel)DataContext).EventsUnregistration();
            ((LogToolViewModel)DataContext).View = null;
            DataContext = null;
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the logging thread blocks until the paragraph is
        /// written.
        /// </summary>
        public void WriteLog(LogType logType, string message, LogLevel logLevel)
        {
            // the LogToolViewModel.Init does an EventsUnregistration and so this call becomes a thread of the Log Tool that changes the Document of the RichTextBox while the Document is still rendering
            // because of this we need to switch back to the UI thread
            Dispatcher.Invoke(new System.Action<LogType, string, LogLevel>((t, m, l) => WriteLogLocalThread(t, m, l)), new object[] { logType, message, logLevel });
        }

        public void WriteLogLocalThread(LogType logType, string message, LogLevel logLevel)
        {
            // A message is shown only when both its type and its level are enabled.
            if (((LogToolViewModel)DataContext).EnabledLogType.Contains(logType) && ((LogToolViewModel)DataContext).EnabledLogLevel.Contains(logLevel))
            {
                Paragraph paragraph = new Paragraph(new Run(message));

                // Both brush dictionaries need an entry for every enabled type and level,
                // otherwise the indexer throws KeyNotFoundException.
                paragraph.Foreground = ((LogToolViewModel)DataContext).ForegroundByLogType[logType];
                paragraph.Background = ((LogToolViewModel)DataContext).BackgroundByLogLevel[logLevel];

                Document.Blocks.Add(paragraph);
                // Keeps the newest entry visible.
                RichTextBox.ScrollToEnd();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
