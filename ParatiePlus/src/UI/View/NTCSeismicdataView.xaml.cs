/*
 * Provides a window for choosing the seismic parameters of a site, backed by an
 * NTCSeismicdataViewModel that is built from the given PgaDataTO and given a reference back to
 * this window. Picking a municipality row in grid1, by mouse press or double-click, copies its
 * coordinates and a "Name (District)" label into the view model and runs the calculation. Edits in
 * the text boxes are parsed and routed to view-model properties by control name, after which the
 * PGA data is reinitialised.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for NTCSeismicdataView.xaml
    /// </summary>
    public partial class NTCSeismicdataView : Window
    {
        public NTCSeismicdataView(PgaDataTO ntcdata)
        {
            this.InitializeComponent();
            this.Title = "NTC - Norme Tecniche per le Costruzioni";
            this.DataContext = new NTCSeismicdataViewModel(ntcdata);
            (this.DataContext as NTCSeismicdataViewModel).View = this;
        }


        private void grid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The type test skips a null item and any row item that is not a municipality.
            if (grid1.CurrentCell.Item is ItalianMunicipality)
            {
                ItalianMunicipality im = (ItalianMunicipality)grid1.CurrentCell.Item;
                (this.DataContext as NTCSeismicdataViewModel).ItalianTown = im;

                (this.DataContext as NTCSeismicdataViewModel).Longitudine = im.Longitude;
                (this.DataContext as NTCSeismicdataViewModel).Latitudine = im.Latitude;
                (this.DataContext as NTCSeismicdataViewModel).Posto = im.Name + " (" + im.District + ")";
                (this.DataContext as NTCSeismicdataViewModel).ExecuteCalcolaCommand();
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A text change that does not come from a TextBox, or whose text fails to parse, still
            // reaches the InitializePga call at the end, so that call runs on every change.
            if(sender is TextBox)
            {
                string name = (sender as TextBox).Name;
                double result;
                // Parsing with NumberStyles.Any and the current culture makes the decimal
                // separator follow the locale, so in an Italian culture "0,5" reads as 0.5.
                if (Double.TryParse((sender as TextBox).Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture,out result))
                {
                    // The target is picked by a case-insensitive substring of the control name,
                    // and the first matching branch in this order wins; coordinates are stored as
                    // toSess text suffixed " N" or " E".
                    if (name.ToLower().Contains("txtvn"))
                    {
                        (this.DataContext as NTCSeismicdataViewModel).Vn = result;
                    }
                    else if (name.ToLower().Contains("txtlatitude"))
                    {
                        (this.DataContext as NTCSeismicdataViewModel).Latitudine_sess = (this.DataContext as NTCSeismicdataViewModel).toSess(result) + " N";
                    }
                    else if (name.ToLower().Contains("txtlongitude"))
                    {
                        (this.DataContext as NTCSeismicdataViewModel).Longitudine_sess = (this.DataContext as NTCSeismicdataViewModel).toSess(result) + " E";
                    }
                    else if (name.ToLower().Contains("txtcu"))
                    {
                        (this.DataContext as NTCSeismicdataViewModel).Cu = result;
                    }
                }
            }
            (this.DataContext as NTCSeismicdataViewModel).InitializePga();
        }

        private void grid1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The item is tested with "as" and a null check, so the same assignments as the
            // double-click handler run only for a municipality row.
            ItalianMunicipality im = grid1.CurrentCell.Item as ItalianMunicipality;
            if (im != null)
            {
                (this.DataContext as NTCSeismicdataViewModel).ItalianTown = im;

                (this.DataContext as NTCSeismicdataViewModel).Longitudine = im.Longitude;
                (this.DataContext as NTCSeismicdataViewModel).Latitudine = im.Latitude;
                (this.DataContext as NTCSeismicdataViewModel).Posto = im.Name + " (" + im.District + ")";
                (this.DataContext as NTCSeismicdataViewModel).ExecuteCalcolaCommand();
            }
            
        }


        /// <summary>
        /// Reruns the calculation on the values already held by the view model, without reading any
        /// control.
        /// </summary>
        private void Compute(object sender, MouseButtonEventArgs e)
        {
            (this.DataContext as NTCSeismicdataViewModel).ExecuteCalcolaCommand();
        }
    }

}
