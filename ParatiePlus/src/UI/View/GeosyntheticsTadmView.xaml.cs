/*
 * Catalogue picker that yields an allowable tensile value for a geogrid. Choosing a type reloads
 * manufacturers, choosing a manufacturer reloads models, and choosing a model sets LTDS. Edits to
 * the factor text boxes recompute Tallow. Each step is delegated to a GeosyntheticsTadmViewModel
 * command. The constructor either restores the geogrid's stored type, manufacturer and model in
 * that order, or, in random mode, picks the first type with a random manufacturer and model,
 * writes them back to the GeogridTO and closes.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;

using OxyPlot.Wpf;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;

using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View;

public partial class GeosyntheticsTadmView
{
    public GeosyntheticsTadmView(GeogridTO geogrid, bool random = false)
    {
        InitializeComponent();
        DataContext = new GeosyntheticsTadmViewModel();
        ((GeosyntheticsTadmViewModel)DataContext).GeogridTO = geogrid;

        ((GeosyntheticsTadmViewModel)DataContext).View = this;
        // Selections run in cascade order because each SelectedIndex change raises its
        // SelectionChanged handler at once, so vm.Products is read only after the manufacturer
        // handler has reloaded it. Random.Next(n) gives 0 to n-1, e.g. 0 to 3 for four
        // manufacturers.
        if (random)
        {
            GeosyntheticsTadmViewModel vm = (GeosyntheticsTadmViewModel)DataContext;
            int imanufacture = 0;
            cbTypes.SelectedIndex = imanufacture;
            var random1 = new Random();
            int index1 = random1.Next(vm.Manufactures.Count);
            cbManufactures.SelectedIndex = index1;
            int index2 = random1.Next(vm.Products.Count);
            ModelsListView.SelectedIndex = index2;
            // Tallow is read after the model selection has run ExecuteSetLTDSCommand, then the
            // chosen names are copied into the transfer object.
            geogrid.Geogrid_Tensile_Capacity = vm.Tallow;
            geogrid.CatalogType = (string)cbTypes.SelectedItem;
            geogrid.CatalogManufacture = (string)cbManufactures.SelectedItem;
            geogrid.CatalogModel = ((GeosyntheticsTadmViewModel.MyClass)ModelsListView.SelectedItem).Name;
            Close();
        }
        else
        {
            // Setting the type first triggers the reload of manufacturers, so the stored
            // manufacturer can be found, and the same chain repopulates the models before the loop
            // searches them.
            cbTypes.SelectedItem = geogrid.CatalogType;
            cbManufactures.SelectedItem = geogrid.CatalogManufacture;
            // Models are matched by Name; if none equals CatalogModel, no model stays selected.
            for (int i = 0; i < ModelsListView.Items.Count; i++)
            {
                string name = ((GeosyntheticsTadmViewModel.MyClass)ModelsListView.Items[i]).Name;
                if (name == geogrid.CatalogModel)
                {
                    ModelsListView.SelectedIndex = i;
                    break;
                }
            }
        }
    }

    private void Types_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // When a manufacturer was selected, clearing it first fires
        // cbManufactures_SelectionChanged, so the model list is refreshed for no manufacturer
        // before manufacturers are reloaded for the new type.
        cbManufactures.SelectedIndex = -1;
        ((GeosyntheticsTadmViewModel)DataContext).ExecuteSetManufactureCommand();
    }

    private void cbManufactures_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ((GeosyntheticsTadmViewModel)DataContext).ExecuteSetModelListCommand();
    }

    private void ModelsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        ((GeosyntheticsTadmViewModel)DataContext).ExecuteSetLTDSCommand();
    }

    /// <summary>
    /// Any change to these factor inputs recomputes Tallow immediately.
    /// </summary>
    private void EfgTextBox_TextChanged(object sender, RoutedEventArgs e)
    {
        ((GeosyntheticsTadmViewModel)DataContext).ExecuteSetTallowCommand();
    }

    private void tb_FSdam_TextChanged(object sender, TextChangedEventArgs e)
    {
        ((GeosyntheticsTadmViewModel)DataContext).ExecuteSetTallowCommand();            
    }

    private void tb_FSche_TextChanged(object sender, TextChangedEventArgs e)
    {
        ((GeosyntheticsTadmViewModel)DataContext).ExecuteSetTallowCommand();
    }

    private void tb_FSbio_TextChanged(object sender, TextChangedEventArgs e)
    {
        ((GeosyntheticsTadmViewModel)DataContext).ExecuteSetTallowCommand();
    }

}
