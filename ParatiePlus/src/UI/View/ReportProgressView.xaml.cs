/*
 * Progress dialog for a report that is built on a separate thread. The constructor applies the UI
 * culture from LanguageHandler to the current thread, sets the range of the progress bar and keeps
 * the worker thread. The abort button tries to stop that thread and then closes the window. The
 * show button opens SavedReportFileName with its default application, which means the caller must
 * set that path before the user clicks it.
 */
using ParatiePlus.Util;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for ReportProgressView.xaml
    /// </summary>
    public partial class ReportProgressView : Window
    {

        #region Private Variables

        /// <summary>
        /// Worker thread passed in by the caller; only the abort handler uses it.
        /// </summary>
        private Thread ReportCreationThread;

        #endregion

        #region Public Variables
        /// <summary>
        /// A null or whitespace value is treated the same as a missing file when the report is
        /// shown.
        /// </summary>
        public string SavedReportFileName { get; set; }

        #endregion

        public ReportProgressView(int minValue, int maxValue, Thread reportCreationThread)
        {
            // The culture is set before InitializeComponent so the window's texts are loaded in
            // that language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ParatiePlus.Util.LanguageHandler.GetCurrentCulture();

            InitializeComponent();

            //Set Progress Bar Minimum Value
            this.progressBar.Minimum = minValue;

            //Set Progress Bar Maximum Value
            this.progressBar.Maximum = maxValue;

            ReportCreationThread = reportCreationThread;
        }

        #region Public Events

        private void AbortReportCreation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // On runtimes without Thread.Abort this throws PlatformNotSupportedException. In
                // that case the thread keeps running, but the window still closes.
                ReportCreationThread.Abort();
            }
            catch (PlatformNotSupportedException)
            {
                // Thread.Abort is not supported on this runtime
            }
            this.Close();
        }

        private void ShowReport_Click(object sender, RoutedEventArgs e)
        {
            // Check if the file exists and open it
            if (!string.IsNullOrWhiteSpace(SavedReportFileName) && File.Exists(SavedReportFileName))
            {
                try
                {
                    // Open the file with the default application
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = SavedReportFileName,
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    // Handle any errors that occur while trying to open the file
                    MessageBox.Show($"Failed to open report file.\n\nPath: {SavedReportFileName}\nError: {ex.Message}",
                        "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                // File doesn't exist
                MessageBox.Show($"Report file does not exist.\n\nPath: {SavedReportFileName}",
                    "File Not Found", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            
            // The window closes whether the report opened, failed to open or was not found.
            this.Close();
        }
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        #endregion
    }
}
