/*
 * Dialog code-behind for editing soil layer properties. The view passes itself to the view model
 * taken from DataContext, then calls the Init overload that matches how the dialog was opened.
 * Each selection handler calls CheckInsertCompleted. When it returns true, the handler shows the
 * properties grid and calls SetSoilsTO. No handler here hides the grid again. Changing the design
 * section also reloads the layer list and sets the Left and Right wall flags from the walls that
 * section has enabled.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;
namespace ParatiePlus.UI.View
{
    public partial class ModifySoilLayerPropertyView : Window
    {
        /// <summary>
        /// View is assigned before Init in every constructor, so Init can use the window.
        /// </summary>
        public ModifySoilLayerPropertyView()
        {
            InitializeComponent();

            ((ModifySoilLayerPropertyViewModel)this.DataContext).View = this;
            ((ModifySoilLayerPropertyViewModel)this.DataContext).Init();
        }

        /// <summary>
        /// Opened for a given soil layer transfer object.
        /// </summary>
        public ModifySoilLayerPropertyView(SoilLayerTO soilLayerTO)
        {
            InitializeComponent();

            ((ModifySoilLayerPropertyViewModel)this.DataContext).View = this;
            ((ModifySoilLayerPropertyViewModel)this.DataContext).Init(soilLayerTO);
        }

        /// <summary>
        /// Opened from a stage-dependent soil layer table row.
        /// </summary>
        public ModifySoilLayerPropertyView(TBRowSoilLayer rowSoilLayerStageDependentData)
        {
            InitializeComponent();

            ((ModifySoilLayerPropertyViewModel)this.DataContext).View = this;
            ((ModifySoilLayerPropertyViewModel)this.DataContext).Init(rowSoilLayerStageDependentData);
        }

        private void Stage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The same check-then-show step repeats in the other selection handlers. Each handler
            // re-runs the whole check, so the fields can be filled in any order.
            if (((ModifySoilLayerPropertyViewModel)this.DataContext).CheckInsertCompleted() == true)
            {
                PropertiesGrid.Visibility = Visibility.Visible;
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SetSoilsTO();
            }
        }

        private void DS_cmbBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SoilLayerTOList is cleared, then filled with the layers of the chosen section. A
            // locked layer combo keeps the layer the dialog was opened for, so it is not cleared.
            if (SoilLayerComboBox.IsEnabled)
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SoilLayerTOList.Clear();
            // Every layer of the section's stratigraphy is wrapped by SoilLayerTO.CreateTO. When
            // the layer combo is locked, these are added after the entries already in the list.
            foreach (SoilLayer soilLayer in (DS_cmbBox.SelectedItem as DesignSection).Stratigraphy.SoilLayers)
            {
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SoilLayerTOList.Add(SoilLayerTO.CreateTO(soilLayer));
            }

            // With both walls enabled, neither side is preselected and both wall buttons stay
            // enabled, so the user must choose a side.
            if ((DS_cmbBox.SelectedItem as DesignSection).WallLeft != null && (DS_cmbBox.SelectedItem as DesignSection).WallLeft.IsEnabled == true &&
                (DS_cmbBox.SelectedItem as DesignSection).WallRight != null && (DS_cmbBox.SelectedItem as DesignSection).WallRight.IsEnabled == true)
            {
                ((ModifySoilLayerPropertyViewModel)this.DataContext).Left = false;
                ((ModifySoilLayerPropertyViewModel)this.DataContext).Right = false;
                WallRight.IsEnabled = WallLeft.IsEnabled = true;
            }
            else
            {
                // Only reached when the two walls are not both enabled, so at most one of this
                // branch and the next one runs. With neither wall enabled, the flags and buttons
                // keep their earlier state.
                if ((DS_cmbBox.SelectedItem as DesignSection).WallLeft != null && (DS_cmbBox.SelectedItem as DesignSection).WallLeft.IsEnabled == true)
                {
                    ((ModifySoilLayerPropertyViewModel)this.DataContext).Left = true;
                    ((ModifySoilLayerPropertyViewModel)this.DataContext).Right = false;

                    // A single enabled wall has no alternative, so its side is preset and both
                    // wall buttons are locked.
                    WallRight.IsEnabled = WallLeft.IsEnabled = false;
                }

                if ((DS_cmbBox.SelectedItem as DesignSection).WallRight != null && (DS_cmbBox.SelectedItem as DesignSection).WallRight.IsEnabled == true)
                {
                    ((ModifySoilLayerPropertyViewModel)this.DataContext).Right = true;
                    ((ModifySoilLayerPropertyViewModel)this.DataContext).Left = false;

                    WallRight.IsEnabled = WallLeft.IsEnabled = false;
                }
            }

            // Runs after the wall flags are updated, so the check sees the side chosen for the new
            // section.
            if (((ModifySoilLayerPropertyViewModel)this.DataContext).CheckInsertCompleted() == true)
            {
                PropertiesGrid.Visibility = Visibility.Visible;
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SetSoilsTO();
            }
        }

        /// <summary>
        /// Picking a layer can complete the required fields.
        /// </summary>
        private void SoilLayerComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ModifySoilLayerPropertyViewModel)this.DataContext).CheckInsertCompleted() == true)
            {
                PropertiesGrid.Visibility = Visibility.Visible;
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SetSoilsTO();
            }
        }

        /// <summary>
        /// Choosing the left wall can complete the required fields.
        /// </summary>
        private void WallLeft_Checked(object sender, RoutedEventArgs e)
        {
            if (((ModifySoilLayerPropertyViewModel)this.DataContext).CheckInsertCompleted() == true)
            {
                PropertiesGrid.Visibility = Visibility.Visible;
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SetSoilsTO();
            }
        }

        /// <summary>
        /// Choosing the right wall can complete the required fields.
        /// </summary>
        private void WallRight_Checked(object sender, RoutedEventArgs e)
        {
            if (((ModifySoilLayerPropertyViewModel)this.DataContext).CheckInsertCompleted() == true)
            {
                PropertiesGrid.Visibility = Visibility.Visible;
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SetSoilsTO();
            }
        }

        /// <summary>
        /// Choosing the side can complete the required fields.
        /// </summary>
        private void SideDrive_Checked(object sender, RoutedEventArgs e)
        {
            if (((ModifySoilLayerPropertyViewModel)this.DataContext).CheckInsertCompleted() == true)
            {
                PropertiesGrid.Visibility = Visibility.Visible;
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SetSoilsTO();
            }
        }

        /// <summary>
        /// Choosing the side can complete the required fields.
        /// </summary>
        private void SideResist_Checked(object sender, RoutedEventArgs e)
        {
            if (((ModifySoilLayerPropertyViewModel)this.DataContext).CheckInsertCompleted() == true)
            {
                PropertiesGrid.Visibility = Visibility.Visible;
                ((ModifySoilLayerPropertyViewModel)this.DataContext).SetSoilsTO();
            }
        }

        private void SoilType_ClayDrainedRadBtn_Click(object sender, RoutedEventArgs e)
        {
            // The warning appears only when the option becomes checked, not when it is cleared.
            if (SoilType_ClayDrainedRadBtn.IsChecked == true)
            {
                // If the design section is limited to the total stress path only, the user is
                // warned; the drained selection itself is left unchanged.
                if (((ModifySoilLayerPropertyViewModel)this.DataContext).DesignSection.AnalysisProperty.TotalStressPathOnly)
                {
                    string caption = ParatiePlusLocalization.SoilPropertyRes.ClayBehavior_TSPWarningCaption;
                    MessageBox.Show(ParatiePlusLocalization.SoilPropertyRes.ClayBehavior_TSPWarningMessageSelectedDS, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }
}
