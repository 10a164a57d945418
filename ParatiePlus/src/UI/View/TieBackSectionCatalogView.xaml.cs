/*
 * Edits the section type of a tieback, which is strands, solid bars or user-defined, through the
 * TieBackSectionCatalogViewModel in the DataContext. Three radio buttons mirror
 * TieBackSectionTO.TiebackSectionType. CheckRadio copies the type into the radios at construction
 * and Radio_Checked copies the choice back. CheckIsEnabled then enables only the inputs that
 * belong to the chosen type. Changes to the type, the solid combo, the N0 text, a selected strand
 * and an accepted typed diameter each end with UpdateStrandArea on the view model.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Interaction logic for TieBackSectionCatalogView.xaml
    /// </summary>
    public partial class TieBackSectionCatalogView : Window
    {
        public TieBackSectionCatalogView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because CheckRadio reads the DataContext that the
            // XAML creates.
            CheckRadio();
        }

        #region Methods

        /// <summary>
        /// Ticks the radio matching the current type; a null TieBackSectionTO or another enum value
        /// leaves the radios unchanged, but CheckIsEnabled still runs.
        /// </summary>
        public void CheckRadio()
        {
            if ((this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO != null)
            {
                switch ((this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO.TiebackSectionType)
                {
                    case TiebackSectionTypeEnum.STRANDS_BARS:
                        Strand_Chk.IsChecked = true;
                        break;
                    case TiebackSectionTypeEnum.SOLID_BARS:
                        Solid_Chk.IsChecked = true;
                        break;
                    case TiebackSectionTypeEnum.USER_DEFINED:
                        User_Chk.IsChecked = true;
                        break;
                }
            }
            CheckIsEnabled();
        }

        public void Radio_Checked(object sender, RoutedEventArgs e)
        {
            if ((this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO != null)
            {
                // HasValue guards the bool casts against a null IsChecked; the radios are tested
                // in order strands, solid, user-defined, and a later ticked radio would overwrite
                // an earlier one.
                if (this.Strand_Chk.IsChecked.HasValue)
                {
                    if ((bool)Strand_Chk.IsChecked)
                    {
                        (this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO.TiebackSectionType = TiebackSectionTypeEnum.STRANDS_BARS;
                    }
                }

                if (this.Solid_Chk.IsChecked.HasValue)
                {
                    if ((bool)Solid_Chk.IsChecked)
                    {
                        (this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO.TiebackSectionType = TiebackSectionTypeEnum.SOLID_BARS;
                    }
                }

                if (this.User_Chk.IsChecked.HasValue)
                {
                    if ((bool)User_Chk.IsChecked)
                    {
                        (this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO.TiebackSectionType = TiebackSectionTypeEnum.USER_DEFINED;
                    }
                }
            }

            // Runs even when TieBackSectionTO is null; CheckIsEnabled then changes nothing.
            CheckIsEnabled();
            (this.DataContext as TieBackSectionCatalogViewModel).UpdateStrandArea();
        }

        /// <summary>
        /// Strands enable Strand_Combo and N0_Txt, solid bars enable Solid_Combo and N0_Txt, and
        /// user-defined enables only Area_Txt; a null TieBackSectionTO or another value keeps the
        /// current states.
        /// </summary>
        public void CheckIsEnabled()
        {
            if ((this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO != null)
            {
                switch ((this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO.TiebackSectionType)
                {
                    case TiebackSectionTypeEnum.STRANDS_BARS:
                        this.Solid_Combo.IsEnabled = false;
                        this.Area_Txt.IsEnabled = false;
                        this.Strand_Combo.IsEnabled = true;
                        this.N0_Txt.IsEnabled = true;
                        break;

                    case TiebackSectionTypeEnum.SOLID_BARS:
                        this.Strand_Combo.IsEnabled = false;
                        this.Area_Txt.IsEnabled = false;
                        this.Solid_Combo.IsEnabled = true;
                        this.N0_Txt.IsEnabled = true;
                        break;

                    case TiebackSectionTypeEnum.USER_DEFINED:
                        this.Strand_Combo.IsEnabled = false;
                        this.Solid_Combo.IsEnabled = false;
                        this.N0_Txt.IsEnabled = false;
                        this.Area_Txt.IsEnabled = true;
                        break;
                }
            }
        }

        private void Solid_Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as TieBackSectionCatalogViewModel).UpdateStrandArea();
        }

        private void N0_Txt_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextBox.Text bindings normally update on LostFocus, so pushing the text now lets
            // UpdateStrandArea see the value just typed.
            BindingExpression expression = this.N0_Txt.GetBindingExpression(TextBox.TextProperty);
            expression.UpdateSource();

            (this.DataContext as TieBackSectionCatalogViewModel).UpdateStrandArea();
        }

        private void Strand_Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is StrandDiameter)
                {
                    if (e.AddedItems[0] is StrandDiameter)
                    {
                        // The selected catalog entry is copied into a new StrandDiameter with the
                        // same Id, diameter, area and name, and the copy is what TieBackSectionTO
                        // receives.
                        StrandDiameter strandDia = new StrandDiameter((e.AddedItems[0] as StrandDiameter).Id);
                        strandDia.Diameter = new PhysicalLength((e.AddedItems[0] as StrandDiameter).Diameter.Value.Value);
                        strandDia.Area = new PhysicalArea((e.AddedItems[0] as StrandDiameter).Area.Value.Value);
                        strandDia.Name = (e.AddedItems[0] as StrandDiameter).Name;

                        (this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO.StrandBarDiameter = strandDia;
                    }
                }
            }

            (this.DataContext as TieBackSectionCatalogViewModel).UpdateStrandArea();
        }

        /// <summary>
        /// Handles text typed into the editable strand combo, with the inner TextBox as
        /// OriginalSource. Nothing happens when the text equals the current diameter's ToString; a
        /// null StrandBarDiameter makes the comparison null, so any text differs. Text parsed with
        /// the current culture and NumberStyles.Any becomes a new StrandDiameter with a fresh Guid
        /// and only a diameter, with no area or name. For example, "15.2" against a stored 15.2
        /// does nothing, while "12.5" creates a diameter of 12.5.
        /// </summary>
        private void Strand_Combo_TextChanged(object sender, TextChangedEventArgs e)
        {
            if ((this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO != null)
            {
                if ((this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO.StrandBarDiameter?.Diameter.Value.Value.ToString() != (e.OriginalSource as TextBox).Text)
                {
                    if ((e.OriginalSource as TextBox).Text != string.Empty
                        && double.TryParse((e.OriginalSource as TextBox).Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out double diameter))
                    {
                        StrandDiameter strandDia = new StrandDiameter(GuidGenerator.GenerateNewGuid());
                        strandDia.Diameter = new PhysicalLength(diameter);

                        (this.DataContext as TieBackSectionCatalogViewModel).TieBackSectionTO.StrandBarDiameter = strandDia;

                        (this.DataContext as TieBackSectionCatalogViewModel).UpdateStrandArea();
                    }
                }
            }
        }

        #endregion Methods
    }
}
