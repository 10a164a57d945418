/*
 * A modal dialog that reports a finished clamping-force calculation and lets the caller learn
 * whether the user pressed OK or chose to select phases.
 */
using ParatiePlusLocalization;
using System.Windows;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per CalcResultDialog.xaml
    /// </summary>
    public partial class CalcResultDialog : System.Windows.Window
    {
        private readonly string _what;
        private readonly double _value;

        /// <summary>
        /// Matches DialogResult: it is true only after the select-phases button, and callers can
        /// read it after ShowDialog returns.
        /// </summary>
        public bool UserChoseSelectPhases { get; private set; } = false;

        public CalcResultDialog(string what, double value)
        {
            InitializeComponent();

            _what = what;
            _value = value;
            Txt.Text = $"{TieBackPropertyRes.Calcolo_completato}.\n{TieBackPropertyRes.Value} {_what} (Clamping Force): {_value}";
        }

        private void Ok_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UserChoseSelectPhases = false;
            // Setting DialogResult closes the dialog, and this false (or the true below) is what
            // ShowDialog returns.
            DialogResult = false;
        }

        private void SelectPhases_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UserChoseSelectPhases = true;
            DialogResult = true;
        }
    }
}
