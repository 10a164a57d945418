/*
 * Code-behind for a wall element property window. The constructor hands the window and the
 * WallElement to the WallElementPropertyViewModel in DataContext, and Loaded hooks a preview mouse
 * handler on the Sections combo. That handler intercepts clicks on list entries and asks the view
 * model, through CheckForChangedType, whether moving from the current section to the clicked one
 * is allowed; it then either blocks the click or sets the selection itself. Selection changes
 * update the equivalent thickness and reset Mp values. The remaining handlers empty the view
 * model's RelationListCanvas on clicks, focus and mouse capture, and prepare grid cells for
 * editing.
 */
using ActiproSoftware.Windows.Controls.Primitives;
using log4net;
using ParatiePlus;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for WallElementPropertyView.xaml
    /// </summary>
    public partial class WallElementPropertyView : Window
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WallElementPropertyView));

        /// <summary>
        /// When true, the section preview handler returns at once and the combo handles clicks
        /// normally.
        /// </summary>
        private bool _suppressSelectionChanged = false;
        /// <summary>
        /// Section selected in the combo when the window finished loading, or null if reading it
        /// failed.
        /// </summary>
        private GeneralSection _previousSelectedSection = null;

        public WallElementPropertyView(WallElement wallElement)
        {
            // View is assigned before Init is called with the wall element, so the view model
            // already holds its window reference while initializing.
            InitializeComponent();

            (this.DataContext as WallElementPropertyViewModel).View = this;
            (this.DataContext as WallElementPropertyViewModel).Init(wallElement);

            // aggancio Sections PreviewMouse handler
            this.Loaded += (s, e) =>
            {
                // The handler is attached on Loaded rather than in the constructor. An exception
                // here only clears the stored section, and the handler stays unattached if the
                // exception came before the subscription.
                try
                {
                    _previousSelectedSection = this.Sections?.SelectedItem as GeneralSection;
                    if (this.Sections != null)
                    {
                        this.Sections.PreviewMouseLeftButtonDown += Sections_PreviewMouseLeftButtonDown;
                    }
                }
                catch
                {
                    _previousSelectedSection = null;
                }
            };
        }

        //**********************************************
        // 0. Gestione eventi
        //**********************************************

        public void UpdateSections()
        {
            var sectionSource = (FindResource("sectionsSource") as System.Windows.Data.ObjectDataProvider).ObjectInstance as SectionsSource;
            sectionSource.RefreshData();
            Sections.SetBinding(ComboBox.ItemsSourceProperty, new System.Windows.Data.Binding
            { Source = new SectionsSource().WallSections });
        }

        private void Sections_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_suppressSelectionChanged)
                {
                    return;
                }

                var vm = this.DataContext as WallElementPropertyViewModel;
                if (vm == null)
                {
                    return;
                }

                // determina la voce cliccata (hit test)
                DependencyObject original = e.OriginalSource as DependencyObject;
                ListBoxItem clickedItem = null;
                // ContainerFromElement returns the item container holding the clicked element.
                // ComboBoxItem derives from ListBoxItem, so this cast matches combo entries.
                try
                {
                    // se c'è già il container per la posizione
                    clickedItem = ItemsControl.ContainerFromElement(this.Sections, original) as ListBoxItem;
                }
                catch
                {
                    clickedItem = null;
                }

                // If that lookup fails, the code walks up the visual tree from the clicked element
                // until it reaches a ListBoxItem or the root. A click outside any entry finds none
                // and is left to the combo.
                if (clickedItem == null)
                {
                    // cerca il parent
                    DependencyObject cur = original;
                    while (cur != null && !(cur is ListBoxItem))
                    {
                        cur = VisualTreeHelper.GetParent(cur);
                    }
                    clickedItem = cur as ListBoxItem;
                }

                if (clickedItem == null)
                {
                    return;
                }

                var newSection = clickedItem.DataContext as GeneralSection;
                var oldSection = (this.Sections.SelectedItem as GeneralSection);

                // With no current selection, or no section behind the entry, the click passes
                // through unchecked, so a first selection is never tested.
                if (newSection == null || oldSection == null)
                {
                    return;
                }

                // Chiedi al ViewModel se la selezione è consentita SENZA modificare la proprietà
                bool allowed = vm.CheckForChangedType(newSection, oldSection);

                // A refusal marks the event handled, so the combo never processes the click and
                // the old section stays selected. An allowed change is applied here by setting
                // SelectedItem, which raises Sections_SelectionChanged with the old section in
                // RemovedItems.
                if (!allowed)
                {
                    // dialog annullata -> non cambiare selezione
                    e.Handled = true;
                    // non impostare SelectedItem(quindi rimane la vecchia)
                    return;
                }
                else
                {
                    // selezione consentita -> cambia la selezione vista nel combo
                    // Faccio manualmente lo switch
                    this.Sections.SelectedItem = newSection;
                }
            }
            catch (System.Exception ex)
            {
                // Any exception from the whole check is logged as a warning and swallowed. The
                // click then goes to the combo's default handling unless Handled was already set.
                logger.Warn("Errore in Sections_PreviewMouseLeftButtonDown", ex);
            }
        }

        private void Sections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The equivalent thickness is updated on every change, but Mp values are reset only
            // when a section was deselected. For example, replacing section A with B gives
            // RemovedItems = [A] and resets them, while a first selection from nothing has empty
            // RemovedItems and keeps them.
            var viewModel = this.DataContext as WallElementPropertyViewModel;
            viewModel.UpdateEquivalentThickness();

            if (e.RemovedItems.Count > 0)
            {
                viewModel.ResetMpValues();
            }
        }

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A non-editing cell gets focus and selection before the grid sees the click; a cell
            // already editing keeps the click for its editor.
            DataGridCell cell = sender as DataGridCell;
            if (!cell.IsEditing)
            {
                if (!cell.IsFocused)
                {
                    cell.Focus();
                }
                if (!cell.IsSelected)
                {
                    cell.IsSelected = true;
                }
            }
        }

        private void WEPV_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus landing on a ListBoxItem keeps the relation canvas content; any other focus
            // target empties it.
            if (!(e.OriginalSource is ListBoxItem))
            {
                Canvas relationListCanvas = (DataContext as WallElementPropertyViewModel).RelationListCanvas;
                if (relationListCanvas != null)
                {
                    if (relationListCanvas.Children.Count > 0)
                    {
                        relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                    }
                }
            }
        }

        private void WEPV_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // Mouse capture on a Border, TextBlock, Image or ScrollChrome keeps the canvas
            // content; a hit on any other visual empties it.
            var point = e.GetPosition(null);
            HitTestResult result = VisualTreeHelper.HitTest(this, point);
            if (result != null)
            {
                if (!(result.VisualHit is Border) && !(result.VisualHit is TextBlock) && !(result.VisualHit is System.Windows.Controls.Image) && !(result.VisualHit is ScrollChrome))
                {
                    Canvas relationListCanvas = (DataContext as WallElementPropertyViewModel).RelationListCanvas;
                    if (relationListCanvas != null)
                    {
                        if (relationListCanvas.Children.Count > 0)
                        {
                            relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                        }
                    }
                }
            }
        }

        private void WEPV_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press in the window removes all children of the relation canvas when one
            // exists.
            Canvas relationListCanvas = (DataContext as WallElementPropertyViewModel).RelationListCanvas;
            if (relationListCanvas != null)
            {
                if (relationListCanvas.Children.Count > 0)
                {
                    relationListCanvas.Children.RemoveRange(0, relationListCanvas.Children.Count);
                }
            }
        }
    }
}
