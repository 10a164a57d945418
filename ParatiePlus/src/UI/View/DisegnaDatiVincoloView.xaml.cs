using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Finestra di disegno dati vincolo
    /// </summary>
    public partial class DisegnaDatiVincoloView : Window
    {
        
        /// <summary>
        /// Constructor
        /// </summary>        
        public DisegnaDatiVincoloView()        {    

            // The DataContext is created by the XAML, so the view model exists only after
            // InitializeComponent; it gets the view before Init so Init can reach the window.
            InitializeComponent();

            (this.DataContext as DisegnaDatiVincoloViewModel).View = this;
            (this.DataContext as DisegnaDatiVincoloViewModel).Init();

            // Maximized with resizing disabled keeps the canvas at a size fixed by the screen for
            // the window's lifetime.
            this.WindowState = WindowState.Maximized;
            this.ResizeMode = ResizeMode.NoResize;
        }

        
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            #region Resize finestra

            double screenWidth = SystemParameters.PrimaryScreenWidth; // Larghezza dello schermo principale
            double screenHeight = SystemParameters.PrimaryScreenHeight; // Altezza dello schermo principale

            double windowWidth = this.ActualWidth; // Larghezza della finestra
            double windowHeight = this.ActualHeight; // Altezza della finestra

            // Calcola la dimensione desiderata del Canvas in base alle dimensioni della finestra
            double desiredCanvasWidth = Math.Min(screenWidth, windowWidth);
            // These bounded sizes are computed but the canvas below is sized from the window
            // alone.
            double desiredCanvasHeight = Math.Min(screenHeight, windowHeight);

            // Imposta le dimensioni del Canvas
            myCanvas.Width = windowWidth - 60;
            // Margins of 60 and 100 leave room for chrome and controls; a 1920x1040 window gives a
            // 1860x940 canvas. The grid is cleared and rebuilt so it matches the new canvas size.
            myCanvas.Height = windowHeight - 100;

            (this.DataContext as DisegnaDatiVincoloViewModel).GrigliaCancella();

            (this.DataContext as DisegnaDatiVincoloViewModel).GrigliaCreaConVariante();

            #endregion  
        }         
    }
}
