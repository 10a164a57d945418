namespace ParatiePlus
{
    using ActiproSoftware.Windows.Controls.Docking;
    using ActiproSoftware.Windows.Controls.Ribbon;
    using log4net;
    using Microsoft.Extensions.DependencyInjection;
    using ParatiePlus.Properties;
    using ParatiePlus.UI.ViewModel;
    using ParatiePlus.Util;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : RibbonWindow
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(MainWindow));

        /// <summary>
        /// Window bounds are restored from user settings right after InitializeComponent, before
        /// the window is shown.
        /// </summary>
        public MainWindow()
        {
            // The window shows the container's MainViewModel, the one the services update.
            DataContext = ServiceLocator.Provider.GetRequiredService<MainViewModel>();
            InitializeComponent();

            //====================================
            // Controlliamo i valori di file.settings
            // (tale per cui altrimenti l'avvio fallirebbe quando carica i top left bottom right)
            if (Double.IsInfinity(Properties.Settings.Default.Top))
                Properties.Settings.Default.Top = 0;
            // An infinite stored value would make startup fail when it is assigned to the window,
            // so each bound falls back to a fixed default, for example 1024 x 700 at 0,0.
            if (Double.IsInfinity(Properties.Settings.Default.Left))
                Properties.Settings.Default.Left = 0;
            if (Double.IsInfinity(Properties.Settings.Default.Height))
                Properties.Settings.Default.Height = 700;
            if (Double.IsInfinity(Properties.Settings.Default.Width))
                Properties.Settings.Default.Width = 1024;

            // Ripresa dell'ultima posizione della finestra
            this.Top = Properties.Settings.Default.Top;
            this.Left = Properties.Settings.Default.Left;
            this.Height = Properties.Settings.Default.Height;
            this.Width = Properties.Settings.Default.Width;

            if (Properties.Settings.Default.Maximized)
            {
                this.WindowState = WindowState.Maximized;
            }

            ((MainViewModel)this.DataContext).View = this;
        }

        /// <summary>
        /// Per raccogliere l'entry point di tutti gli eventi che avvengono in chiusura della finestra principale
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RibbonWindow_Closing(object sender, CancelEventArgs e)
        {
            // In demo mode the application never asks about unsaved changes.
            bool closeApp = true;
            if (ServiceLocator.MainModelService.ModelModified && (!ServiceLocator.ApplicationService.Demo))
            {
                string caption = ParatiePlusLocalization.GlobalRes.ClosingNotSaved_Caption;
                MessageBoxResult dialogResult = MessageBox.Show(ParatiePlusLocalization.GlobalRes.ClosingNotSaved_Message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                // Only "No" lets the window close. "Yes" and "Cancel" both keep it open, and
                // nothing is saved here.
                if (dialogResult != MessageBoxResult.No)
                {
                    e.Cancel = true;
                    closeApp = false;
                }
            }

            // Memorizzazione dell'ultima posizione nota della finestra principale
            if (this.WindowState == WindowState.Maximized)
            {
                // RestoreBounds gives the normal-state size, so the next launch can un-maximize to
                // a sensible window.
                Properties.Settings.Default.Top = RestoreBounds.Top;
                Properties.Settings.Default.Left = RestoreBounds.Left;
                Properties.Settings.Default.Height = RestoreBounds.Height;
                Properties.Settings.Default.Width = RestoreBounds.Width;
                Properties.Settings.Default.Maximized = true;
            }
            else
            {
                Properties.Settings.Default.Top = Top;
                Properties.Settings.Default.Left = Left;
                Properties.Settings.Default.Height = Height;
                Properties.Settings.Default.Width = Width;
                Properties.Settings.Default.Maximized = false;
            }

            // Position is saved even when closing is cancelled.
            Properties.Settings.Default.Save();

            // The license is released only when the window really closes.
            if (closeApp)
            {
                // Chiudiamo la licenza e liberiamola
                ServiceLocator.UsbKeyLicenseService.ReleaseLicense();
            }
        }

        /// <summary>
        /// Double-clicking the version label toggles the version-change setting on and off.
        /// </summary>
        private void VersionNumberLabel_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Attiviamo il menu nascosto in base alla versione
            ServiceLocator.ApplicationService.Setting.EnableVersionChange = !ServiceLocator.ApplicationService.Setting.EnableVersionChange;
        }
    }
}
