/*
 * Code-behind for a WPF window that edits the seismic options of a culvert design section,
 * forwarding each UI event to the SeismicOptCulvertViewModel taken from DataContext. The
 * constructor hands the window and the section to the view model. The radio buttons pick the
 * manual seismic mode. The two alpha boxes are kept complementary, so that alpha1 + alpha2 = 2,
 * and the correlation graph is redrawn. Validation errors on either alpha box block committing.
 * Edits in the Rt, T0 and SIMBAD boxes push their values to the view model and rerun the SIMBAD
 * computation.
 */
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per SeismicOptCulvertView.xaml
    /// </summary>
    public partial class SeismicOptCulvertView : Window
    {
        public SeismicOptCulvertView(DesignSection designSection)
        {
            // DataContext is read only after InitializeComponent, and View is assigned before Init
            // so the view model already holds the window when it is initialised with the section.
            InitializeComponent();

            (DataContext as SeismicOptCulvertViewModel).View = this;
            (DataContext as SeismicOptCulvertViewModel).Init(designSection);
        }

        private void EfgTextBox_TextChanged(object sender, RoutedEventArgs e)
        {
        }

        private void RadioWood_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as SeismicOptCulvertViewModel).SetManualModeChoice(SeismicManualModeEnum.WOOD);
        } 
        private void RadioMononobeOkabe_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as SeismicOptCulvertViewModel).SetManualModeChoice(SeismicManualModeEnum.MONONOBE_OKABE);
        }
        /// <summary>
        /// Commit is blocked if either alpha box currently has a binding error, since the sender's
        /// state alone would miss an error left in Txt_Alpha2; only when both are clean is the view
        /// model's own CheckIfCanCommit consulted.
        /// </summary>
        private void Txt_Alpha1_Error(object sender, ValidationErrorEventArgs e)
        {
            var isErrorTxtBox1 = (sender as EfgTextBox).contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError;
            var isErrorTxtBox2 = Txt_Alpha2.contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError;

            if (isErrorTxtBox1 || isErrorTxtBox2)
            {
                (DataContext as SeismicOptCulvertViewModel).CanCommit = false;
            }
            else
            {
                (DataContext as SeismicOptCulvertViewModel).CanCommit = (DataContext as SeismicOptCulvertViewModel).CheckIfCanCommit();
            }
        }
        /// <summary>
        /// Same check as for alpha1 with the roles swapped: the sender is the alpha2 box and
        /// Txt_Alpha1 is the other one inspected.
        /// </summary>
        private void Txt_Alpha2_Error(object sender, ValidationErrorEventArgs e)
        {
            var isErrorTxtBox1 = (sender as EfgTextBox).contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError;
            var isErrorTxtBox2 = Txt_Alpha1.contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError;

            if (isErrorTxtBox1 || isErrorTxtBox2)
            {
                (DataContext as SeismicOptCulvertViewModel).CanCommit = false;
            }
            else
            {
                (DataContext as SeismicOptCulvertViewModel).CanCommit = (DataContext as SeismicOptCulvertViewModel).CheckIfCanCommit();
            }
        }

        private void RadiosSemirigid_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as SeismicOptCulvertViewModel).SetManualModeChoice(SeismicManualModeEnum.SEMIRIGID);
        }

        /// <summary>
        /// The canvas's new width and height are passed on so the correlation graph is redrawn at
        /// the size the canvas now has.
        /// </summary>
        private void Correlationa1a2Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (DataContext as SeismicOptCulvertViewModel).DrawCorrelationGraph(e.NewSize.Width, e.NewSize.Height);
        }

        /// <summary>
        /// When the alpha1 text parses in the current culture and its binding is valid, alpha2 is
        /// set to its complement, for example 0.8 gives 1.2. Unparsable or invalid text leaves
        /// alpha2 untouched.
        /// </summary>
        private void Alfa1_TextChanged(object sender, RoutedEventArgs e)
        {
            double val;
            if (double.TryParse((sender as EfgTextBox).contentTxtBox.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out val) &&
                !(sender as EfgTextBox).contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError)
            {
                (DataContext as SeismicOptCulvertViewModel).SeismicOptionsTO.Alpha2 = new PhysicalPure(2 - val);
                (DataContext as SeismicOptCulvertViewModel).DrawCorrelationGraph();

                // The source value was replaced directly, so the alpha2 box is told to refresh its
                // displayed value from the binding.
                Txt_Alpha2.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            }
        }

        /// <summary>
        /// Mirror of the alpha1 handler: a valid alpha2 of 1.5 sets alpha1 to 0.5, redraws the
        /// graph and refreshes the alpha1 box.
        /// </summary>
        private void Alfa2_TextChanged(object sender, RoutedEventArgs e)
        {
            double val;
            if (double.TryParse((sender as EfgTextBox).contentTxtBox.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out val) &&
                !(sender as EfgTextBox).contentTxtBox.GetBindingExpression(TextBox.TextProperty).HasError)
            {
                (DataContext as SeismicOptCulvertViewModel).SeismicOptionsTO.Alpha1 = new PhysicalPure(2 - val);
                (DataContext as SeismicOptCulvertViewModel).DrawCorrelationGraph();
                Txt_Alpha1.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            }
        }

        private void mq_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox)
            {
                var s = (sender as TextBox).Name;
                double val = 0;
                double.TryParse((sender as TextBox).Text, NumberStyles.Any, CultureInfo.CurrentCulture, out val);
            }
        }

        /// <summary>
        /// The plot is shown enlarged, with this window and its title passed to the helper.
        /// </summary>
        private void PlotView_Enlarged(object sender, MouseButtonEventArgs e)
        {
            OxyUtils.ShowEnlarged(sender as OxyPlot.Wpf.PlotView, this, this.Title, true);
        }

        /// <summary>
        /// Only text that parses replaces Rt and triggers a recompute, so a partly typed or
        /// non-numeric entry keeps the previous Rt.
        /// </summary>
        private void Rt_TextChanged(object sender, RoutedEventArgs e)
        {
            double val;
            if (double.TryParse((sender as TextBox).Text, NumberStyles.Any, CultureInfo.CurrentCulture, out val))
            {
                (DataContext as SeismicOptCulvertViewModel).Rt = val;
                (DataContext as SeismicOptCulvertViewModel).ExecuteComputeSIMBADNeq();
            }
        }

        /// <summary>
        /// Same rule as for Rt: T0 is replaced and the computation rerun only for parsable text.
        /// </summary>
        private void T0_TextChanged(object sender, RoutedEventArgs e)
        {
            double val;
            if (double.TryParse((sender as TextBox).Text, NumberStyles.Any, CultureInfo.CurrentCulture, out val))
            {
                (DataContext as SeismicOptCulvertViewModel).T0 = val;
                (DataContext as SeismicOptCulvertViewModel).ExecuteComputeSIMBADNeq();
            }
        }

        /// <summary>
        /// The binding source is updated on every keystroke before the recompute, so the SIMBAD
        /// result follows the text without waiting for the box to lose focus.
        /// </summary>
        private void Simbad_TextChanged(object sender, TextChangedEventArgs e)
        {
            (sender as TextBox).GetBindingExpression(TextBox.TextProperty).UpdateSource();
            (DataContext as SeismicOptCulvertViewModel).ExecuteComputeSIMBADNeq();
        }

        /// <summary>
        /// Selecting all on focus lets a new value overwrite the old one directly.
        /// </summary>
        private void Simbad_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        /// <summary>
        /// Leaving the box commits its text and recomputes again; the null check skips senders that
        /// are not text boxes.
        /// </summary>
        private void Simbad_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                (DataContext as SeismicOptCulvertViewModel).ExecuteComputeSIMBADNeq();
            }
        }

        private void Simbad_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter commits here; other keys are ignored, leaving the update to the
            // TextChanged and LostFocus handlers.
            if (e.Key == Key.Enter)
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                    (DataContext as SeismicOptCulvertViewModel).ExecuteComputeSIMBADNeq();
                }
            }
        }
    }
}
