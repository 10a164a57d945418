/*
 * A property window for a CombinedWallElement whose section combo box asks the view model to
 * confirm before the selected section changes. After loading, a preview click handler finds the
 * clicked item and calls CheckForChangedType with the new and the current section. It then either
 * swallows the click or sets the selection itself, and the selection-changed handler recomputes
 * the equivalent thickness.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per CombinedWallElementPropertyView.xaml
    /// </summary>
    public partial class CombinedWallElementPropertyView : Window
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(CombinedWallElementPropertyView));

        // Flag per prevenire gestioni multiple quando forziamo la selezione
        private bool _suppressSelectionChanged = false;

        // Salva la selezione precedente in modo che se la modifica viene annullata
        //  venga riportata la selezione precedente.
        private GeneralSection _previousSelectedSection = null;

        public CombinedWallElementPropertyView(CombinedWallElement combinedWallElement)
        {
            InitializeComponent();
            (DataContext as CombinedWallElementPropertyViewModel).View = this;

            (DataContext as CombinedWallElementPropertyViewModel).Init(combinedWallElement);
            // If wiring the handler fails, the only effect is that the saved selection is cleared,
            // and the window still opens.
            this.Loaded += (s, e) => {
                try
                {
                    _previousSelectedSection = Sections?.SelectedItem as GeneralSection;
                    if (Sections != null)
                        Sections.PreviewMouseLeftButtonDown += Sections_PreviewMouseLeftButtonDown;
                }
                catch { _previousSelectedSection = null; }
            };
        }

        public void UpdateSections()
        {
            ((FindResource("sectionsSource") as ObjectDataProvider).ObjectInstance as SectionsSource).RefreshData();
            // The shared provider instance is refreshed first, but the items are then rebound to
            // the CombinedWallSections of a new SectionsSource, not to those of the provider's
            // instance.
            Sections.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Source = new SectionsSource().CombinedWallSections });
        }

        // Intercetta il click prima che la ComboBox effettui la selezione.
        private void Sections_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_suppressSelectionChanged)
                    return;

                var vm = DataContext as CombinedWallElementPropertyViewModel;
                if (vm == null)
                    return;

                // Trova l'elemento cliccato
                var dep = e.OriginalSource as DependencyObject;
                ListBoxItem container = null;
                try
                {
                    // ComboBoxItem derives from ListBoxItem, so this finds the combo box item that
                    // owns the clicked element.
                    container = ItemsControl.ContainerFromElement(Sections, dep) as System.Windows.Controls.ListBoxItem;
                }
                catch
                {
                    container = null;
                }

                if (container == null)
                {
                    // Fallback: walk up the visual tree from the clicked element to the nearest
                    // ListBoxItem. A click outside any item ends with null and gets the default
                    // handling.
                    DependencyObject d = dep;
                    while (d != null && !(d is ListBoxItem))
                        d = VisualTreeHelper.GetParent(d);
                    container = d as System.Windows.Controls.ListBoxItem;
                }

                if (container == null)
                    return;

                var clickedSection = container.DataContext as GeneralSection;
                var oldSection = Sections.SelectedItem as GeneralSection;

                // When nothing was clicked or nothing is currently selected, there is no change of
                // type to confirm, so the click proceeds as usual.
                if (clickedSection == null || oldSection == null)
                    return;

                

                // Chiede al vm se confermare la modifica. CheckForChangedType restituisce true se la modifica è confermata e false altrimenti,
                //  cioè non è stata confermata o è stata annullata dall'utente.
                bool isModified = vm.CheckForChangedType(clickedSection, oldSection); 
                // Marking the event handled stops the combo box from applying the click, so the
                // old section stays selected. On confirmation the selection is set here, which
                // raises SelectionChanged.
                if (!isModified)
                {
                    // Evita che la ComboBox effettui il cambio di selezione
                    e.Handled = true;
                }
                else
                {
                    // Se confermato, imposta la nuova selezione
                    Sections.SelectedItem = clickedSection;
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, and the click then reaches the combo box unless it was
                // already marked handled.
                logger.Warn($"Errore in Sections_PreviewMouseLeftButtonDown", ex);
            }
        }

        private void Sections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (DataContext as CombinedWallElementPropertyViewModel).UpdateEquivalentThickness();
        }

        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var dataGridCell = sender as DataGridCell;
            // A cell that is not in edit mode gets focus and selection on the first press. A cell
            // already editing is left alone, so clicks inside its editor behave normally.
            if (!dataGridCell.IsEditing)
            {
                if (!dataGridCell.IsFocused)
                {
                    dataGridCell.Focus();
                }
                if (!dataGridCell.IsSelected)
                {
                    dataGridCell.IsSelected = true;
                }
            }
        }
    }
}
