using System;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Asks the name of the collection to save; OK hands this window and the name to the callback,
    /// which closes the window.
    /// </summary>
    public partial class DesignAssumptionSavingView : Window
    {
        private readonly Action<DesignAssumptionSavingView, string> _callback;

        public DesignAssumptionSavingView(Action<DesignAssumptionSavingView, string> callback)
        {
            InitializeComponent();
            _callback = callback;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            _callback(this, DacName.Text);
        }
    }
}
