/*
 * Saves a modified project on a DispatcherTimer, whose Tick runs on the UI dispatcher. StartOrStop
 * rereads the AutoSave setting on each call and stops any running timer. It restarts the timer
 * only when the setting is neither "No" nor empty and a project is open; ClockStop only stops it.
 */
using log4net;
using System;
using System.Windows.Threading;
using ParatiePlus.Util;
using static System.Windows.Application;

namespace ParatiePlus.Service.Core.Impl
{
    public class AutoSaveService : IAutoSaveService
    {
        private readonly DispatcherTimer timer;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(AutoSaveService));

        public AutoSaveService()
        {
            timer = new DispatcherTimer();
            timer.Tick += DispatcherTimer_Tick;
        }

        /// <summary>
        /// Start the auto save service. Set time after what the project file has to be save, if project modified, in "Setting.AutoSave".
        /// </summary>
        public void StartOrStop()
        {
            string strAutoSave = ServiceLocator.ApplicationService.Setting.AutoSave;
            if (timer.IsEnabled)
            {
                timer.Stop();
                Logger.Info("AutoSaveService stopped.");
            }
            if (strAutoSave != "No" && !string.IsNullOrEmpty(strAutoSave))
            {
                if (ServiceLocator.MainModelService.GetProject() != null)
                {
                    // Minutes come from the first space-separated token, so "10 min" gives a
                    // 10-minute interval. A non-numeric token makes int.Parse throw
                    // FormatException.
                    int interval = int.Parse(strAutoSave.Split(' ')[0]);
                    timer.Interval = new TimeSpan(0, interval, 0);
                    timer.Start();
                    Logger.Info("AutoSaveService started.");
                }
            }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Saves only when the model is modified. With no stored project path it goes through
            // SaveProcedure; otherwise it saves straight to the current file.
            if (ServiceLocator.MainModelService.ModelModified)
            {
                string file = ServiceLocator.ApplicationService.PathFileProject;
                if (string.IsNullOrEmpty(file))
                {
                    ServiceLocator.MainModelService.SaveProcedure(false);
                }
                else
                    ServiceLocator.MainModelService.SaveProject(file, false);
                Logger.Info($"Project saved at {DateTime.Now:HH:mm}");
            }
        }

        /// <summary>
        /// Stop the timer.
        /// </summary>
        public void ClockStop()
        {
            if (timer.IsEnabled)
            {
                timer.Stop();
                Logger.Info("Auto-save service stopped...");
            }
        }

    }
}
