/*
 * BackgroundWorker subclass that catches exceptions from the DoWork handlers and reports them in
 * two message boxes, so they do not reach RunWorkerCompleted as Error. Its Abort asks for
 * cooperative cancellation.
 */
using ParatiePlusLocalization;
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;

namespace ParatiePlus.Util
{
    public class AbortableBackgroundWorker : BackgroundWorker
    {
        private Thread workerThread;
        private volatile bool _cancelRequested;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            workerThread = Thread.CurrentThread;
            _cancelRequested = false; // Reset flag
            // Verifica immediata
            if (_cancelRequested || CancellationPending)
            {
                e.Cancel = true;
                return;
            }

            try
            {
                // base.OnDoWork raises the DoWork event, so exceptions thrown by its handlers land
                // in the catch blocks below.
                base.OnDoWork(e);
            }
            catch (ThreadAbortException)
            {
                e.Cancel = true;
                Thread.ResetAbort();
            }
            catch (Exception ex)
            {
                MessageBox.Show(SystemErrorsRes.ReportCreationError_Message,
                               SystemErrorsRes.ReportCreationError_Caption,
                               MessageBoxButton.OK, MessageBoxImage.Error);

                MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
        }

        /// <summary>
        /// Only sets a flag and calls CancelAsync, which throws InvalidOperationException unless
        /// WorkerSupportsCancellation is true. The work stops only if the DoWork handler checks
        /// CancellationPending.
        /// </summary>
        public void Abort()
        {
            // Semplificato: non utilizziamo Thread.Abort

            _cancelRequested = true;

            CancelAsync();
        }
    }
}
