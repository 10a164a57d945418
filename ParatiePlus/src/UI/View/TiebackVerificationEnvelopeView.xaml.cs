/*
 * Shows the envelope of tieback verification results in TiebackVerificationTable, with the view
 * model initialised under the label "Envelope" from the given list. Destroy detaches the window
 * and view model from each other, and Copy_Click puts the whole table on the clipboard without
 * headers.
 */
using Microsoft.Win32;
using ParatiePlus.UI.Component.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlus.UI.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Inviluppo delle verifiche dei tiranti
    /// </summary>
    public partial class TiebackVerificationEnvelopeView : Window
    {
        public TiebackVerificationEnvelopeView(List<VerificationModule.Output.TiebackSafety> verificationList)
        {
            InitializeComponent();

            (this.DataContext as TiebackVerificationEnvelopeViewModel).View = this;
            (this.DataContext as TiebackVerificationEnvelopeViewModel).Init("Envelope", verificationList);
        }

        #region Methods

        /// <summary>
        /// View must be cleared first, because it is reached through the DataContext, which is
        /// nulled next.
        /// </summary>
        public void Destroy() 
        {
            (this.DataContext as TiebackVerificationEnvelopeViewModel).View = null;
            this.DataContext = null;
        }

        /// <summary>
        /// Selects every cell, copies without headers and then deselects, so any earlier selection
        /// is lost and the copy mode stays ExcludeHeader.
        /// </summary>
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            TiebackVerificationTable.SelectAllCells();
            TiebackVerificationTable.ClipboardCopyMode = DataGridClipboardCopyMode.ExcludeHeader;
            ApplicationCommands.Copy.Execute(null, TiebackVerificationTable);
            TiebackVerificationTable.UnselectAllCells();
        }

        #endregion Methods
    }
}
