/*
 * Code-behind for a WPF window that edits a catalog of sheet pile sections, either for a single
 * wall or a combined wall. Each constructor gives the window's view model a reference back to the
 * window, then the section list and the parent catalog view model, and then the section to
 * preselect. After that the window forwards the user-table button and grid cell selection changes
 * to the view model. A cancelable event is forwarded as well. Destroy breaks the view and
 * view-model link so that later events find no DataContext.
 */
using log4net;
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using System.ComponentModel;
using Microsoft.Win32;
using System;
using System.Data.OleDb;
using System.Collections.ObjectModel;
using SolreNix;
using System.ComponentModel.Design;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for SheetpilecatalogView.xaml
    /// </summary>
    public partial class SheetPileCatalogView : Window
    {
        #region Constructors
        /// <summary>
        /// Opened from a single-wall catalog; the view model must have View set before Init, and
        /// SetSection runs last so the selection is applied to the list just handed over.
        /// </summary>
        public SheetPileCatalogView(ObservableCollection<SheetPileSection> sheetPileProfileList, SheetPileSection selectedSection, WallSectionCatalogViewModel wallSectionCatalogViewModel)
        {
            // Creates a new instance of SheetPileCatalogView
            InitializeComponent();
            (DataContext as SheetPileCatalogViewModel).View = this;
            (DataContext as SheetPileCatalogViewModel).Init("TODO", sheetPileProfileList, wallSectionCatalogViewModel);
            (DataContext as SheetPileCatalogViewModel).SetSection(selectedSection);
        }

        /// <summary>
        /// Same order as the other constructor, but the parent is a combined-wall catalog view
        /// model.
        /// </summary>
        public SheetPileCatalogView(ObservableCollection<SheetPileSection> sheetPileProfileList, SheetPileSection selectedSection, CombinedWallSectionCatalogViewModel combinedWallSectionCatalogViewModel)
        {
            // Creates a new instance of SheetPileCatalogView
            InitializeComponent();
            (DataContext as SheetPileCatalogViewModel).View = this;
            (DataContext as SheetPileCatalogViewModel).Init("TODO", sheetPileProfileList, combinedWallSectionCatalogViewModel);
            (DataContext as SheetPileCatalogViewModel).SetSection(selectedSection);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Clears the view model's back-reference first, because once DataContext is null the view
        /// model can no longer be reached.
        /// </summary>
        public void Destroy()
        {
            (DataContext as SheetPileCatalogViewModel).View = null;
            // Handlers that test DataContext for null stop acting after this point.
            DataContext = null;
        }
        #endregion
        #region Event handlers
        
        #region Pulsanti
        private void UpdateUsheet(object sender, EventArgs e)
        {
            // Hands the user-defined sheet pile table to the view model for updating; this does
            // nothing once Destroy has run.
            if (DataContext != null) { (DataContext as SheetPileCatalogViewModel).UpdateUserSheetpiles(); }
       
        }
        #endregion
        #region DataGrid customizzati

        #region Datagrid tabella definita dall'utente
        private void UserSheetPileCatalog_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            if (DataContext == null) return;
        }

        private void UserSheetPileCatalog_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
        }
        #endregion
        #endregion
        /// <summary>
        /// Takes CancelEventArgs but never sets Cancel, so the event always goes ahead; false is
        /// passed through to the view model unchanged.
        /// </summary>
        private void checkdb(object sender, System.ComponentModel.CancelEventArgs e)
        {

            (DataContext as SheetPileCatalogViewModel).UpdateDBUponConfirmation(false);
            
        }


        /// <summary>
        /// Each change of selected cells in the user table asks the view model to check for edits;
        /// the type test skips this after Destroy.
        /// </summary>
        private void UserSheetPileCatalog_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
                if (DataContext is SheetPileCatalogViewModel)
                {
                    (DataContext as SheetPileCatalogViewModel).seeifhasbeenchanged();
             }
         

        }



        #endregion
    }
}
