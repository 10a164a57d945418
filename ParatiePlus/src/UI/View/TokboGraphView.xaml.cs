/*
 * A window that creates its own graph view model; the second constructor runs the first and then
 * passes the selected MAC strings and a path to the view model's Initialize.
 */
using System.Collections.Generic;

using System.Windows;
using CsvHelper.Configuration;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for TokboGraphView.xaml
    /// </summary>
    public partial class TokboGraphView : Window
    {

        public TokboGraphView()
        {
            InitializeComponent();
            DataContext = new ParatiePlus.UI.ViewModel.TokboGraphViewModel();
        }

        public TokboGraphView(IEnumerable<string> selectedMacs, string path) : this()
        {
            (DataContext as ParatiePlus.UI.ViewModel.TokboGraphViewModel).Initialize(selectedMacs, path);
        }

    }
}
