/*
 * Code-behind for a WPF window that edits one wall section, held as the WallSectionTO of a
 * WallSectionCatalogViewModel found in DataContext, and keeps a live preview of it. The
 * constructor initialises the view model, preselects the saved sheet pile profile and only then
 * attaches handlers to the editable controls. Nearly every handler follows one path: CheckFields
 * enables, disables, shows and hides controls from the section type, concrete type, steel type and
 * usage check boxes, writing a few derived values back into the transfer object, and then Redraw
 * repaints WallSectionPreview from that same object. CheckGroups applies the rules between the
 * usage check boxes and rebuilds the concrete type choices. Destroy must run when the window is
 * done, to detach the handlers and break the link between window and view model.
 */
using FormulasLibrary;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.UI.View
{
    /// <summary>
    /// Logica di interazione per WallSectionCatalogView.xaml
    /// </summary>
    public partial class WallSectionCatalogView : Window
    {
        /// <summary>
        /// Static log4net logger named after this window type, shared by every instance of the
        /// window.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WallSectionCatalogView));

        /// <summary>
        /// Builds the window for the given section. DataContext must already hold a
        /// WallSectionCatalogViewModel once InitializeComponent returns; the result of the 'as'
        /// cast is used without a null check, so any other DataContext throws here.
        /// </summary>
        public WallSectionCatalogView(GeneralSectionTO generalSectionTO)
        {
            InitializeComponent();
            
            var viewModel = this.DataContext as WallSectionCatalogViewModel;
            // View is assigned before Init runs, so the window is already reachable through the
            // view model for the whole of Init.
            viewModel.View = this;
            viewModel.Init(generalSectionTO);

            // Preselects the sheet pile profile whose Code equals the one stored on the section.
            // It matches by Code, not by reference, so a profile object from another list still
            // finds its entry; if several entries share a Code, the last one stays selected. The
            // selection is made before any SelectionChanged handler is attached, so it does not
            // yet trigger CheckFields or Redraw.
            if (viewModel.SheetPileProfileList != null && viewModel.WallSectionTO != null && viewModel.WallSectionTO.SheetPileProfile != null)
            {
                foreach (var item in viewModel.SheetPileProfileList)
                {
                    if (item.Code == viewModel.WallSectionTO.SheetPileProfile.Code)
                    {
                        this.SheetPileProfile.SelectedItem = item;
                    }
                }
            }

            // Checked and Unchecked both go to the same handler, so the form is refreshed
            // whichever way the toggle moves.
            this.IsSheetPile.Checked += CheckBox_Checked;
            this.IsSheetPile.Unchecked += CheckBox_Checked;

            // Every combo box listed here goes through ComboBox_SelectionChanged, which passes the
            // combo as sender; CheckFields uses that sender to decide whether to run its concrete
            // type and catalog O profile steps.
            this.SheetPileProfile.SelectionChanged += ComboBox_SelectionChanged;
            this.SheetPileMaterial.SelectionChanged += ComboBox_SelectionChanged;

            this.ConcreteSectionType.SelectionChanged += ComboBox_SelectionChanged;
            // Text edits in the dimension boxes go to EfgTextBox_TextChanged, which refreshes the
            // form, redraws the preview and recomputes the equivalent quantities on every
            // keystroke.
            this.ConcreteThickness.TextChanged += EfgTextBox_TextChanged;
            this.ConcreteDiameter.TextChanged += EfgTextBox_TextChanged;
            this.ConcreteSpacing.TextChanged += EfgTextBox_TextChanged;
            this.ConcreteTSpacing.TextChanged += EfgTextBox_TextChanged;
            this.ConcreteFrontThickness.TextChanged += EfgTextBox_TextChanged;
            this.ConcreteWebLength.TextChanged += EfgTextBox_TextChanged;
            this.ConcreteWebThickness.TextChanged += EfgTextBox_TextChanged;
            this.ConcreteEffectiveness.TextChanged += EfgTextBox_TextChanged;

            this.SteelSectionType.SelectionChanged += ComboBox_SelectionChanged;
            this.SteelProfileO.SelectionChanged += ComboBox_SelectionChanged;
            this.SteelProfileI.SelectionChanged += ComboBox_SelectionChanged;
            this.SteelProfileC.SelectionChanged += ComboBox_SelectionChanged;

            this.SteelMaterial.SelectionChanged += ComboBox_SelectionChanged;
            ConcreteMaterial.SelectionChanged += ComboBox_SelectionChanged;

            
            this.SteelH.TextChanged += EfgTextBox_TextChanged;
            this.SteelBf.TextChanged += EfgTextBox_TextChanged;
            this.SteelIx.TextChanged += EfgTextBox_TextChanged;
            this.SteelWel.TextChanged += EfgTextBox_TextChanged;

            // Putting the focus in the O diameter or O thickness box runs the handler that clears
            // the SteelProfileO selection, so a value typed there is no longer tied to a catalog
            // tube profile.
            this.SteelODiameter.GotFocus += EfgTextBoxSteelDiameterThickness_TextChanged;
            this.SteelOThickness.GotFocus += EfgTextBoxSteelDiameterThickness_TextChanged;
            this.SteelODiameter.TextChanged += EfgTextBox_TextChanged;
            this.SteelOThickness.TextChanged += EfgTextBox_TextChanged;

            this.SteelSpacing.TextChanged += EfgTextBox_TextChanged;
            HasLagging.Checked += CheckBox_Checked;
            LaggingThickness.TextChanged += EfgTextBox_TextChanged;

            CustomInertiaText.TextChanged += EfgTextBox_TextChanged;
            CustomAreaText.TextChanged += EfgTextBox_TextChanged;

            // Focus on SteelS only repaints the preview; its text changes take the full refresh
            // path like the other fields.
            SteelS.GotFocus += EfgTextBoxSteelS_TextChanged;
            SteelS.TextChanged += EfgTextBox_TextChanged;
        }

        /// <summary>
        /// Detaches each handler the constructor attached, then lets the view model unregister its
        /// own events and cuts the references both ways. Call it at most once: a second call finds
        /// DataContext null and fails at EventsUnregistration.
        /// </summary>
        public void Destroy()
        {
            this.IsSheetPile.Checked -= CheckBox_Checked;
            this.IsSheetPile.Unchecked -= CheckBox_Checked;

            this.SheetPileProfile.SelectionChanged -= ComboBox_SelectionChanged;
            this.SheetPileMaterial.SelectionChanged -= ComboBox_SelectionChanged;

            this.ConcreteSectionType.SelectionChanged -= ComboBox_SelectionChanged;
            this.ConcreteThickness.TextChanged -= EfgTextBox_TextChanged;
            this.ConcreteDiameter.TextChanged -= EfgTextBox_TextChanged;
            this.ConcreteSpacing.TextChanged -= EfgTextBox_TextChanged;
            this.ConcreteTSpacing.TextChanged -= EfgTextBox_TextChanged;
            this.ConcreteFrontThickness.TextChanged -= EfgTextBox_TextChanged;
            this.ConcreteWebLength.TextChanged -= EfgTextBox_TextChanged;
            this.ConcreteWebThickness.TextChanged -= EfgTextBox_TextChanged;
            this.ConcreteEffectiveness.TextChanged -= EfgTextBox_TextChanged;

            this.SteelSectionType.SelectionChanged -= ComboBox_SelectionChanged;
            this.SteelProfileO.SelectionChanged -= ComboBox_SelectionChanged;
            this.SteelProfileI.SelectionChanged -= ComboBox_SelectionChanged;
            this.SteelProfileC.SelectionChanged -= ComboBox_SelectionChanged;

            this.SteelMaterial.SelectionChanged -= ComboBox_SelectionChanged;
            this.ConcreteMaterial.SelectionChanged -= ComboBox_SelectionChanged;

            this.SteelODiameter.GotFocus -= EfgTextBoxSteelDiameterThickness_TextChanged;
            this.SteelOThickness.GotFocus -= EfgTextBoxSteelDiameterThickness_TextChanged;
            this.SteelODiameter.TextChanged -= EfgTextBox_TextChanged;
            this.SteelOThickness.TextChanged -= EfgTextBox_TextChanged;
 
            this.SteelH.TextChanged -= EfgTextBox_TextChanged;
            this.SteelBf.TextChanged -= EfgTextBox_TextChanged;
            this.SteelIx.TextChanged -= EfgTextBox_TextChanged;
            this.SteelWel.TextChanged -= EfgTextBox_TextChanged;

            this.SteelSpacing.TextChanged -= EfgTextBox_TextChanged;

            this.HasLagging.Checked -= CheckBox_Checked;
            this.LaggingThickness.TextChanged -= EfgTextBox_TextChanged;

            this.CustomInertiaText.TextChanged -= EfgTextBox_TextChanged;
            this.CustomAreaText.TextChanged -= EfgTextBox_TextChanged;


            this.SteelS.GotFocus -= EfgTextBoxSteelS_TextChanged;
            this.SteelS.TextChanged -= EfgTextBox_TextChanged;

            // The view model is taken before DataContext is cleared. The window handlers are
            // removed first, so none of them can fire during teardown against a view model that is
            // half unregistered.
            var viewModel = this.DataContext as WallSectionCatalogViewModel;
            viewModel.EventsUnregistration();

            // Clearing View and DataContext leaves neither object holding the other. After this,
            // handlers that check DataContext do nothing, while those that cast it without a check
            // would throw if they were still raised.
            viewModel.View = null;
            this.DataContext = null;
        }

        /// <summary>
        /// On resize the preview first takes its new actual width and height and only then redraws,
        /// so the drawing is scaled to the new size rather than the old one.
        /// </summary>
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetDimension();
            Redraw();
        }

        /// <summary>
        /// Shared handler for the numeric fields: it re-evaluates control states, repaints, and
        /// recomputes the equivalent quantities. CheckFields also ends with this recomputation
        /// whenever a transfer object exists, so it runs once more here after the repaint.
        /// </summary>
        private void EfgTextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            CheckFields(sender);
            Redraw();
            
            var viewModel = this.DataContext as WallSectionCatalogViewModel;
            viewModel.UpdateEquivalentQuantities();
        }

        /// <summary>
        /// Only repaints; it does not re-evaluate the form or touch the view model.
        /// </summary>
        private void EfgTextBoxSteelS_TextChanged(object sender, RoutedEventArgs e)
        {
            Redraw();
        }

        /// <summary>
        /// Runs on focus of the O diameter or thickness box. Clearing SteelProfileO raises its
        /// SelectionChanged when an item was selected, which runs ComboBox_SelectionChanged and so
        /// CheckFields again with SteelProfileO as sender; when the steel type is O, that passes a
        /// null item to SetSteelOValuesFromCatalog.
        /// </summary>
        private void EfgTextBoxSteelDiameterThickness_TextChanged(object sender, RoutedEventArgs e)
        {
            CheckFields(sender);
            Redraw();
            this.SteelProfileO.SelectedItem = null;

            var viewModel = this.DataContext as WallSectionCatalogViewModel;
            viewModel.UpdateEquivalentQuantities();
        }

        /// <summary>
        /// Passing the window as sender means CheckFields skips its combo-specific steps on first
        /// load. The size is taken here because WPF actual sizes are set only after layout, and it
        /// must be set before the first Redraw.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CheckFields(sender);
            SetDimension();
            Redraw();
        }

        /// <summary>
        /// Handler for all the combo boxes attached in the constructor; the combo reaches
        /// CheckFields as sender.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CheckFields(sender);
            Redraw();
        }

        /// <summary>
        /// Handler for the sheet pile toggle and HasLagging check box; it applies the same refresh
        /// as a combo change.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckFields(sender);
            Redraw();
        }

        /// <summary>
        /// Passes the current rendered size of the preview to it; nothing happens before the
        /// preview exists or after Destroy has cleared DataContext.
        /// </summary>
        private void SetDimension()
        {
            if (this.WallSectionPreview != null && this.DataContext != null)
            {
                this.WallSectionPreview.SetDimension(this.WallSectionPreview.ActualWidth,this.WallSectionPreview.ActualHeight);
            }
        }

        /// <summary>
        /// Repaints the preview from the view model's current WallSectionTO. The same null guards
        /// make it a no-op after Destroy.
        /// </summary>
        private void Redraw()
        {
            if (this.WallSectionPreview != null && this.DataContext != null)
            {
                this.WallSectionPreview.Redraw((this.DataContext as WallSectionCatalogViewModel).WallSectionTO);
            }
        }

        /// <summary>
        /// Central refresh. It first handles a ConcreteSectionType change and the slabs check box,
        /// then branches on SectionType: SHEETPILES, SOLID_OR_PILES, and any other value, which is
        /// treated as the generic section. Besides the UI state it writes into the transfer object:
        /// a default Permeable, O and BAR tube dimensions, steel spacing through the view model,
        /// and the homogenisation material. It ends by recomputing the equivalent quantities.
        /// </summary>
        private void CheckFields(object sender)
        {
            if (DataContext != null)
            {
                GeneralSectionTO to = (this.DataContext as WallSectionCatalogViewModel).WallSectionTO;

                // Without a transfer object nothing is updated at all, including the equivalent
                // quantities at the end of the method.
                if (to == null) { return; }


                // Only a changed ConcreteSectionType combo with a selection gets here. Tangent
                // makes Permeable editable when the walls check box is ticked; any other type
                // disables it. The IsChecked cast assumes the walls check box is not in its third,
                // null state.
                var comboBox = sender as ComboBox;
                if (comboBox != null && comboBox.Name == "ConcreteSectionType" && comboBox.SelectedItem != null)
                {
                    if ((ConcreteSectionTypeEnum)comboBox.SelectedItem == ConcreteSectionTypeEnum.Tangent)
                    {
                        this.chkPermeable.IsEnabled = (bool)this.chkForWalls.IsChecked;
                    }
                    else
                    {
                        this.chkPermeable.IsEnabled = false;
                    }

                    // An unset Permeable defaults to true once the option becomes editable; a
                    // stored false is kept.
                    if (this.chkPermeable.IsEnabled)
                    {
                        if (!to.Permeable.HasValue)
                            to.Permeable = true;
                    }
                }

                // Slabs usage stays editable only when neither rakers nor truss is ticked, the
                // sheet pile toggle is off, and the section is not SOLID_OR_PILES with a concrete
                // type other than Solid or None. Example: SOLID_OR_PILES with Tangent gives
                // disabled; SOLID_OR_PILES with Solid and the toggle off gives enabled.
                // CheckGroups uses the same rule.
                if (!(bool)this.chkForRakers.IsChecked && !(bool)this.chkForTruss.IsChecked)
                {
                    this.chkForSlabs.IsEnabled = !(bool)IsSheetPile.IsChecked && (to.SectionType != WallSectionTypeEnum.SOLID_OR_PILES || (to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || to.ConcreteSectionType == ConcreteSectionTypeEnum.None));
                }
                // Sheet pile branch. The two beta labels are disabled first and re-enabled only
                // when a profile is selected whose Shape is exactly "U".
                if (to.SectionType == WallSectionTypeEnum.SHEETPILES)
                {
                    this.lblBetaB.IsEnabled = false;
                    this.lblBetaD.IsEnabled = false;
                    if (to.SheetPileProfile != null && to.SheetPileProfile.Shape == "U")
                    {
                        this.lblBetaB.IsEnabled = true;
                        this.lblBetaD.IsEnabled = true;
                    }

                    // Only the sheet pile inputs are editable; the concrete, steel, generic and
                    // lagging groups are all disabled.
                    this.SheetPileGroup.IsEnabled = true;
                    this.SheetPileProfile.IsEnabled = true;
                    this.SheetPileMaterial.IsEnabled = true;
                    

                    this.ConcreteGroupBox.IsEnabled = false;
                    this.SteelGroupBox.IsEnabled = false;
                    this.GenericGroup.IsEnabled = false;
                    this.LaggingGroupBox.IsEnabled= false;

                    // The homogenisation material is recomputed from the whole transfer object on
                    // every refresh. It is assigned to the view model first, and only then is the
                    // forced update asked for, so the update sees the new value.
                    var homogMat = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(to);
                    (this.DataContext as WallSectionCatalogViewModel).HomogeneizationMaterial = homogMat;
                    (this.DataContext as WallSectionCatalogViewModel).ForceUpdateMaterialHomogeneization();
                }
                else if (to.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
                {
                    // Solid or piles branch: the sheet pile inputs are switched off and the
                    // concrete, steel and lagging groups switched on, while the generic group
                    // stays disabled.
                    this.lblBetaB.IsEnabled = false;
                    this.lblBetaD.IsEnabled = false;
                    if (to != null)
                    {
                        this.SheetPileGroup.IsEnabled = false;
                        this.SheetPileProfile.IsEnabled = false;
                        this.SheetPileMaterial.IsEnabled = false;

                        this.ConcreteGroupBox.IsEnabled = true;
                        this.SteelGroupBox.IsEnabled = true;
                        this.LaggingGroupBox.IsEnabled= true;
                        this.GenericGroup.IsEnabled = false;

                        // Concrete material is editable for Solid, Tangent and Tshape; any other
                        // type, such as None, hides it and its label. Hidden keeps their layout
                        // space, so the form does not shift when they come back.
                        this.ConcreteMaterial.IsEnabled = to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || to.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent || to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || to.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape;
                        this.ConcreteMaterial.Visibility = ConcreteMaterial.IsEnabled ? Visibility.Visible : Visibility.Hidden;
                        this.LblConcreteMaterial.Visibility = ConcreteMaterial.Visibility;

                        // A T-shaped concrete section hides the whole steel group and shows the
                        // four T-specific inputs with their labels; any other concrete type
                        // reverses this.
                        if (to.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
                        {
                            this.SteelGroupBox.Visibility = Visibility.Hidden;

                            this.LblConcreteTSpacing.Visibility = Visibility.Visible;
                            this.LblConcreteTSpacing_abbr.Visibility = Visibility.Visible;
                            this.ConcreteTSpacing.Visibility = Visibility.Visible;

                            this.LblConcreteFrontThickness.Visibility = Visibility.Visible;
                            this.LblConcreteFrontThickness_abbr.Visibility = Visibility.Visible;
                            this.ConcreteFrontThickness.Visibility = Visibility.Visible;

                            this.LblConcreteWebLength.Visibility = Visibility.Visible;
                            this.LblConcreteWebLength_abbr.Visibility = Visibility.Visible;
                            this.ConcreteWebLength.Visibility = Visibility.Visible;

                            this.LblConcreteWebThickness.Visibility = Visibility.Visible;
                            this.LblConcreteWebThickness_abbr.Visibility = Visibility.Visible;
                            this.ConcreteWebThickness.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.SteelGroupBox.Visibility = Visibility.Visible;

                            this.LblConcreteTSpacing.Visibility = Visibility.Hidden;
                            this.LblConcreteTSpacing_abbr.Visibility = Visibility.Hidden;
                            this.ConcreteTSpacing.Visibility = Visibility.Hidden;

                            this.LblConcreteFrontThickness.Visibility = Visibility.Hidden;
                            this.LblConcreteFrontThickness_abbr.Visibility = Visibility.Hidden;
                            this.ConcreteFrontThickness.Visibility = Visibility.Hidden;

                            this.LblConcreteWebLength.Visibility = Visibility.Hidden;
                            this.LblConcreteWebLength_abbr.Visibility = Visibility.Hidden;
                            this.ConcreteWebLength.Visibility = Visibility.Hidden;

                            this.LblConcreteWebThickness.Visibility = Visibility.Hidden;
                            this.LblConcreteWebThickness_abbr.Visibility = Visibility.Hidden;
                            this.ConcreteWebThickness.Visibility = Visibility.Hidden;
                        }

                        this.ConcreteThickness.IsEnabled = to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid;
                        this.ConcreteDiameter.IsEnabled = to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || to.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent;
                        this.ConcreteSpacing.IsEnabled = (to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || to.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent) && (bool)this.chkForWalls.IsChecked;
                        this.ConcreteEffectiveness.IsEnabled = this.ConcreteSpacing.IsEnabled && to.SteelSectionType != SteelSectionTypeEnum.None;

                        // Each concrete field is shown exactly when it is enabled, and its label
                        // and abbreviation copy the field's visibility, so a disabled field never
                        // appears greyed out here.
                        this.ConcreteThickness.Visibility = ConcreteThickness.IsEnabled ? Visibility.Visible : Visibility.Hidden;
                        this.LblConcreteThickness.Visibility = ConcreteThickness.Visibility;
                        this.LblConcreteThickness_abbr.Visibility = ConcreteThickness.Visibility;

                        this.ConcreteDiameter.Visibility = ConcreteDiameter.IsEnabled ? Visibility.Visible : Visibility.Hidden;
                        this.LblConcreteDiameter.Visibility = ConcreteDiameter.Visibility;
                        this.LblConcreteDiameter_abbr.Visibility = ConcreteDiameter.Visibility;

                        this.ConcreteSpacing.Visibility = ConcreteSpacing.IsEnabled ? Visibility.Visible : Visibility.Hidden;
                        this.LblConcreteSpacing.Visibility = ConcreteSpacing.Visibility;
                        this.LblConcreteSpacing_abbr.Visibility = ConcreteSpacing.Visibility;

                        this.ConcreteEffectiveness.Visibility = this.ConcreteEffectiveness.IsEnabled ? Visibility.Visible : Visibility.Hidden;
                        this.LblConcreteEffectiveness.Visibility = ConcreteEffectiveness.Visibility;
                        this.LblConcreteEffectiveness_abbr.Visibility = ConcreteEffectiveness.Visibility;
                        // The homogenisation options button and its label appear only together
                        // with the effectiveness field.
                        this.btnHomogOptions.Visibility = ConcreteEffectiveness.Visibility;
                        this.lblHomogLogic.Visibility = ConcreteEffectiveness.Visibility;

                        // Steel material and all three profile combos are editable whenever any
                        // steel type other than None is chosen.
                        this.SteelMaterial.IsEnabled = to.SteelSectionType != SteelSectionTypeEnum.None;
                        this.SteelProfileO.IsEnabled = to.SteelSectionType != SteelSectionTypeEnum.None;
                        this.SteelProfileI.IsEnabled = to.SteelSectionType != SteelSectionTypeEnum.None;
                        this.SteelProfileC.IsEnabled = to.SteelSectionType != SteelSectionTypeEnum.None;

                        // Only the profile combo matching the steel type stays in the layout; C
                        // and CC share SteelProfileC. The others are Collapsed, so they take no
                        // space at all.
                        this.SteelProfileO.Visibility = to.SteelSectionType == SteelSectionTypeEnum.O ? Visibility.Visible : Visibility.Collapsed;
                        this.SteelProfileI.Visibility = to.SteelSectionType == SteelSectionTypeEnum.I ? Visibility.Visible : Visibility.Collapsed;
                        this.SteelProfileC.Visibility = to.SteelSectionType == SteelSectionTypeEnum.CC || to.SteelSectionType == SteelSectionTypeEnum.C ? Visibility.Visible : Visibility.Collapsed;

                        // The catalog O profile is copied into the section only when the change
                        // came from the steel type combo or the O profile combo and the selected
                        // type's text equals that of O. Any other sender leaves the O values as
                        // they are.
                        if (sender != null && sender is ComboBox)
                        {
                            if ((sender as ComboBox) == this.SteelSectionType || (sender as ComboBox) == this.SteelProfileO)
                            {
                                if (this.SteelSectionType.SelectedItem.ToString() == SteelSectionTypeEnum.O.ToString())
                                {
                                    (this.DataContext as WallSectionCatalogViewModel).SetSteelOValuesFromCatalog(this.SteelProfileO.SelectedItem);
                                }
                            }
                        }

                        // Tube (O) and bar types show the diameter field, except with a T-shaped
                        // concrete section, whose steel group is hidden anyway. O also shows the
                        // profile area and thickness; BAR hides them and turns SteelProfileO from
                        // Collapsed to Hidden.
                        if (to.SteelSectionType == SteelSectionTypeEnum.O || to.SteelSectionType == SteelSectionTypeEnum.BAR)
                        {
                            if (to.ConcreteSectionType != ConcreteSectionTypeEnum.Tshape)
                            {
                                this.SteelODiameter.Visibility = Visibility.Visible;
                                this.SteelODiameter_label.Visibility = Visibility.Visible;
                                this.SteelODiameter_label_abbr.Visibility = Visibility.Visible;

                                if (to.SteelSectionType == SteelSectionTypeEnum.O)
                                {
                                    this.SteelProfile.Visibility = Visibility.Visible;
                                    this.SteelOThickness.Visibility = Visibility.Visible;
                                    this.SteelOThickness_label.Visibility = Visibility.Visible;
                                    this.SteelOThickness_label_abbr.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    this.SteelProfile.Visibility = Visibility.Hidden;
                                    this.SteelProfileO.Visibility = Visibility.Hidden;
                                    this.SteelOThickness.Visibility = Visibility.Hidden;
                                    this.SteelOThickness_label.Visibility = Visibility.Hidden;
                                    this.SteelOThickness_label_abbr.Visibility = Visibility.Hidden;
                                }

                                this.SteelH.Visibility = Visibility.Hidden;
                                this.SteelBf.Visibility = Visibility.Hidden;
                                this.SteelIx.Visibility = Visibility.Hidden;
                                this.SteelWel.Visibility = Visibility.Hidden;

                                this.SteelH_label.Visibility = Visibility.Hidden;
                                this.SteelBf_label.Visibility = Visibility.Hidden;
                                this.SteelIx_label.Visibility = Visibility.Hidden;
                                this.SteelWel_label.Visibility = Visibility.Hidden;

                                this.SteelH_label_abbr.Visibility = Visibility.Hidden;
                                this.SteelBf_label_abbr.Visibility = Visibility.Hidden;
                                this.SteelIx_label_abbr.Visibility = Visibility.Hidden;
                                this.SteelWel_label_abbr.Visibility = Visibility.Hidden;
                            }
                        }

                        // I, C and CC show the profile with height, flange width, inertia and
                        // section modulus fields, and hide the round section fields, again only
                        // when the concrete section is not T-shaped.
                        if (to.SteelSectionType == SteelSectionTypeEnum.CC
                            || to.SteelSectionType == SteelSectionTypeEnum.C
                            || to.SteelSectionType == SteelSectionTypeEnum.I)
                        {
                            if (to.ConcreteSectionType != ConcreteSectionTypeEnum.Tshape)
                            {
                                this.SteelODiameter.Visibility = Visibility.Hidden;
                                this.SteelOThickness.Visibility = Visibility.Hidden;
                                this.SteelODiameter_label.Visibility = Visibility.Hidden;
                                this.SteelODiameter_label_abbr.Visibility = Visibility.Hidden;
                                this.SteelOThickness_label.Visibility = Visibility.Hidden;
                                this.SteelOThickness_label_abbr.Visibility = Visibility.Hidden;

                                this.SteelProfile.Visibility = Visibility.Visible;
                                this.SteelH.Visibility = Visibility.Visible;
                                this.SteelBf.Visibility = Visibility.Visible;
                                this.SteelIx.Visibility = Visibility.Visible;
                                this.SteelWel.Visibility = Visibility.Visible;

                                this.SteelH_label.Visibility = Visibility.Visible;
                                this.SteelBf_label.Visibility = Visibility.Visible;
                                this.SteelIx_label.Visibility = Visibility.Visible;
                                this.SteelWel_label.Visibility = Visibility.Visible;

                                this.SteelH_label_abbr.Visibility = Visibility.Visible;
                                this.SteelBf_label_abbr.Visibility = Visibility.Visible;
                                this.SteelIx_label_abbr.Visibility = Visibility.Visible;
                                this.SteelWel_label_abbr.Visibility = Visibility.Visible;

                                // The extra CC fields, namely spacing S, Al, Npl, Ib and lambda1,
                                // are made visible only when the section is also ticked for
                                // trusses.
                                if (to.SteelSectionType == SteelSectionTypeEnum.CC)
                                {
                                    if ((bool)this.chkForTruss.IsChecked)
                                    {
                                        this.SteelS.Visibility = Visibility.Visible;
                                        this.SteelAl.Visibility = Visibility.Visible;
                                        this.SteelNpl.Visibility = Visibility.Visible;
                                        this.SteelIb.Visibility = Visibility.Visible;
                                        this.SteelLambda1.Visibility = Visibility.Visible;

                                        this.SteelS_label.Visibility = Visibility.Visible;
                                        this.SteelAl_label.Visibility = Visibility.Visible;
                                        this.SteelNpl_label.Visibility = Visibility.Visible;
                                        this.SteelIb_label.Visibility = Visibility.Visible;
                                        this.SteelLambda1_label.Visibility = Visibility.Visible;

                                        this.SteelS_label_abbr.Visibility = Visibility.Visible;
                                        this.SteelAl_label_abbr.Visibility = Visibility.Visible;
                                        this.SteelNpl_label_abbr.Visibility = Visibility.Visible;
                                        this.SteelIb_label_abbr.Visibility = Visibility.Visible;
                                        this.SteelLambda1_label_abbr.Visibility = Visibility.Visible;
                                    }
                                }
                            }
                        }

                        // Every steel type other than CC hides the extra CC fields and their
                        // labels.
                        if (to.SteelSectionType != SteelSectionTypeEnum.CC)
                        {
                            this.SteelS.Visibility = Visibility.Hidden;
                            this.SteelAl.Visibility = Visibility.Hidden;
                            this.SteelNpl.Visibility = Visibility.Hidden;
                            this.SteelIb.Visibility = Visibility.Hidden;
                            this.SteelLambda1.Visibility = Visibility.Hidden;

                            this.SteelS_label.Visibility = Visibility.Hidden;
                            this.SteelAl_label.Visibility = Visibility.Hidden;
                            this.SteelNpl_label.Visibility = Visibility.Hidden;
                            this.SteelIb_label.Visibility = Visibility.Hidden;
                            this.SteelLambda1_label.Visibility = Visibility.Hidden;

                            this.SteelS_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelAl_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelNpl_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelIb_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelLambda1_label_abbr.Visibility = Visibility.Hidden;
                        }

                        // With no steel, every steel detail field is hidden, including the unused
                        // profile combo, whatever was shown before.
                        if (to.SteelSectionType == SteelSectionTypeEnum.None)
                        {
                            this.UnusedSteelProfileComboBox.Visibility = Visibility.Hidden;
                            this.SteelProfile.Visibility = Visibility.Hidden;
                            this.SteelODiameter.Visibility = Visibility.Hidden;
                            this.SteelOThickness.Visibility = Visibility.Hidden;
                            this.SteelODiameter_label.Visibility = Visibility.Hidden;
                            this.SteelODiameter_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelOThickness_label.Visibility = Visibility.Hidden;
                            this.SteelOThickness_label_abbr.Visibility = Visibility.Hidden;

                            this.SteelH.Visibility = Visibility.Hidden;
                            this.SteelBf.Visibility = Visibility.Hidden;
                            this.SteelIx.Visibility = Visibility.Hidden;
                            this.SteelWel.Visibility = Visibility.Hidden;

                            this.SteelH_label.Visibility = Visibility.Hidden;
                            this.SteelBf_label.Visibility = Visibility.Hidden;
                            this.SteelIx_label.Visibility = Visibility.Hidden;
                            this.SteelWel_label.Visibility = Visibility.Hidden;

                            this.SteelH_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelBf_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelIx_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelWel_label_abbr.Visibility = Visibility.Hidden;

                            this.SteelS.Visibility = Visibility.Hidden;
                            this.SteelAl.Visibility = Visibility.Hidden;
                            this.SteelNpl.Visibility = Visibility.Hidden;
                            this.SteelIb.Visibility = Visibility.Hidden;
                            this.SteelLambda1.Visibility = Visibility.Hidden;

                            this.SteelS_label.Visibility = Visibility.Hidden;
                            this.SteelAl_label.Visibility = Visibility.Hidden;
                            this.SteelNpl_label.Visibility = Visibility.Hidden;
                            this.SteelIb_label.Visibility = Visibility.Hidden;
                            this.SteelLambda1_label.Visibility = Visibility.Hidden;

                            this.SteelS_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelAl_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelNpl_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelIb_label_abbr.Visibility = Visibility.Hidden;
                            this.SteelLambda1_label_abbr.Visibility = Visibility.Hidden;
                        }

                        // Steel spacing appears only when the section is ticked for walls or slabs
                        // and has a steel type; otherwise it and its labels are hidden.
                        if ((bool)this.chkForWalls.IsChecked || (bool)this.chkForSlabs.IsChecked)
                        {
                            if (to.SteelSectionType != SteelSectionTypeEnum.None)
                            {
                                this.SteelSpacing.Visibility = Visibility.Visible;
                                this.SteelSpacingLabel.Visibility = Visibility.Visible;
                                this.SteelSpacingLabelAbbr.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                this.SteelSpacing.Visibility = Visibility.Hidden;
                                this.SteelSpacingLabel.Visibility = Visibility.Hidden;
                                this.SteelSpacingLabelAbbr.Visibility = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            this.SteelSpacing.Visibility = Visibility.Hidden;
                            this.SteelSpacingLabel.Visibility = Visibility.Hidden;
                            this.SteelSpacingLabelAbbr.Visibility = Visibility.Hidden;
                        }

                        // A bar is stored as a tube whose wall thickness is half the diameter, so
                        // it is solid. Example: diameter 0.02 gives thickness 0.01. Nothing is
                        // written if the diameter object is null or its value is unset.
                        if (to.SteelSectionType == SteelSectionTypeEnum.BAR)
                        {
                            if (to.SteelODiameter != null)
                            {
                                if (to.SteelODiameter.Value.HasValue)
                                {
                                    to.SteelOThickness = new PhysicalLength(to.SteelODiameter.Value.Value / 2);
                                }
                            }
                        }
                        else if (to.SteelSectionType == SteelSectionTypeEnum.O)
                        {
                            // For a tube, diameter and thickness are taken from the selected
                            // catalog section, overwriting typed values on every refresh. With no
                            // catalog section, the typed values are kept.
                            if (to.SteelSection != null)
                            {
                                to.SteelODiameter = to.SteelSection.D;
                                to.SteelOThickness = to.SteelSection.Thk;
                            }
                        }

                        // Steel spacing is typed by hand only for Solid or no concrete. Tangent
                        // and Tshape disable it; for Solid and Tangent the step below sets it from
                        // the concrete spacing.
                        this.SteelSpacing.IsEnabled = to.SteelSectionType != SteelSectionTypeEnum.None && (to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || to.ConcreteSectionType == ConcreteSectionTypeEnum.None);

                        // For Solid and Tangent the steel spacing follows the concrete spacing
                        // whenever that has a value. ConcreteSpacing itself must not be null here,
                        // since its Value is read without a check.
                        if (to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || to.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent)
                        {
                            if (to.ConcreteSpacing.Value.HasValue)
                            {
                                (this.DataContext as WallSectionCatalogViewModel).SetSteelSpacing(to.ConcreteSpacing.Value.Value);
                            }
                        }

                        // Lagging inputs are editable only when the section has lagging. Of the
                        // two material combos, only the one matching LaggingMaterialType is
                        // enabled; without lagging, both are disabled.
                        this.MaterialConcreteRadio.IsEnabled = to.HasLagging;

                        if (to.HasLagging)
                            this.MaterialConcreteCombo.IsEnabled = to.LaggingMaterialType == LaggingMaterialTypeEnum.CONCRETE;
                        else
                            this.MaterialConcreteCombo.IsEnabled = false;

                        this.MaterialTimberRadio.IsEnabled = to.HasLagging;

                        if (to.HasLagging)
                            this.MaterialTimberCombo.IsEnabled = to.LaggingMaterialType == LaggingMaterialTypeEnum.WOOD;
                        else
                            this.MaterialTimberCombo.IsEnabled = false;

                        this.LaggingThickness.IsEnabled = to.HasLagging;

                        this.PlacementComboBox.IsEnabled = to.HasLagging;
                        // Recomputes and pushes the homogenisation material in the same order as
                        // the sheet pile branch, after all the steel and spacing values above have
                        // been written.
                        var homogMat = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(to);
                        (this.DataContext as WallSectionCatalogViewModel).HomogeneizationMaterial = homogMat;
                        (this.DataContext as WallSectionCatalogViewModel).ForceUpdateMaterialHomogeneization();
                    }
                }
                else
                {
                    // Generic branch: only the generic group is editable. The concrete thickness,
                    // diameter and spacing fields are made visible again inside their disabled
                    // group, the T and steel detail fields are hidden, and the steel group itself
                    // stays visible.
                    this.SheetPileGroup.IsEnabled = false;
                    this.SheetPileProfile.IsEnabled = false;
                    this.SheetPileMaterial.IsEnabled = false;

                    this.ConcreteGroupBox.IsEnabled = false;
                    this.SteelGroupBox.IsEnabled = false;
                    this.GenericGroup.IsEnabled = true;
                    this.LaggingGroupBox.IsEnabled= false;

                    this.LblConcreteThickness.Visibility = Visibility.Visible;
                    this.LblConcreteThickness_abbr.Visibility = Visibility.Visible;
                    this.ConcreteThickness.Visibility = Visibility.Visible;

                    this.LblConcreteDiameter.Visibility = Visibility.Visible;
                    this.LblConcreteDiameter_abbr.Visibility = Visibility.Visible;
                    this.ConcreteDiameter.Visibility = Visibility.Visible;

                    this.LblConcreteSpacing.Visibility = Visibility.Visible;
                    this.LblConcreteSpacing_abbr.Visibility = Visibility.Visible;
                    this.ConcreteSpacing.Visibility = Visibility.Visible;

                    this.SteelGroupBox.Visibility = Visibility.Visible;

                    this.LblConcreteTSpacing.Visibility = Visibility.Hidden;
                    this.LblConcreteTSpacing_abbr.Visibility = Visibility.Hidden;
                    this.ConcreteTSpacing.Visibility = Visibility.Hidden;

                    this.LblConcreteFrontThickness.Visibility = Visibility.Hidden;
                    this.LblConcreteFrontThickness_abbr.Visibility = Visibility.Hidden;
                    this.ConcreteFrontThickness.Visibility = Visibility.Hidden;

                    this.LblConcreteWebLength.Visibility = Visibility.Hidden;
                    this.LblConcreteWebLength_abbr.Visibility = Visibility.Hidden;
                    this.ConcreteWebLength.Visibility = Visibility.Hidden;

                    this.LblConcreteWebThickness.Visibility = Visibility.Hidden;
                    this.LblConcreteWebThickness_abbr.Visibility = Visibility.Hidden;
                    this.ConcreteWebThickness.Visibility = Visibility.Hidden;

                    this.SteelODiameter.Visibility = Visibility.Hidden;
                    this.SteelOThickness.Visibility = Visibility.Hidden;
                    this.SteelODiameter_label.Visibility = Visibility.Hidden;
                    this.SteelODiameter_label_abbr.Visibility = Visibility.Hidden;
                    this.SteelOThickness_label.Visibility = Visibility.Hidden;
                    this.SteelOThickness_label_abbr.Visibility = Visibility.Hidden;

                    this.SteelH.Visibility = Visibility.Hidden;
                    this.SteelBf.Visibility = Visibility.Hidden;
                    this.SteelIx.Visibility = Visibility.Hidden;
                    this.SteelWel.Visibility = Visibility.Hidden;

                    this.SteelH_label.Visibility = Visibility.Hidden;
                    this.SteelBf_label.Visibility = Visibility.Hidden;
                    this.SteelIx_label.Visibility = Visibility.Hidden;
                    this.SteelWel_label.Visibility = Visibility.Hidden;

                    this.SteelH_label_abbr.Visibility = Visibility.Hidden;
                    this.SteelBf_label_abbr.Visibility = Visibility.Hidden;
                    this.SteelIx_label_abbr.Visibility = Visibility.Hidden;
                    this.SteelWel_label_abbr.Visibility = Visibility.Hidden;

                    var homogMat = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(to);
                    (this.DataContext as WallSectionCatalogViewModel).HomogeneizationMaterial = homogMat;
                    (this.DataContext as WallSectionCatalogViewModel).ForceUpdateMaterialHomogeneization();
                }

                (this.DataContext as WallSectionCatalogViewModel).UpdateEquivalentQuantities();
            }
        }

        /// <summary>
        /// Applies the rules between the usage check boxes: walls or slabs lock out rakers and
        /// truss and the reverse. It also limits the sheet pile choice to walls-only sections and
        /// rebuilds the concrete type choices from the ticked usages. Only walls IsChecked is
        /// checked for null; the other boxes are cast directly and must not be null.
        /// </summary>
        public void CheckGroups()
        {
            var to = (this.DataContext as WallSectionCatalogViewModel).WallSectionTO;

            if (this.chkForWalls.IsChecked != null && (bool)this.chkForWalls.IsChecked || this.chkForSlabs.IsChecked != null && (bool)this.chkForSlabs.IsChecked)
            {
                this.chkForRakers.IsEnabled = false;
                this.chkForTruss.IsEnabled = false;

                // The sheet pile toggle is available only for walls without slabs.
                this.IsSheetPile.IsEnabled = (bool)this.chkForWalls.IsChecked && !(bool)this.chkForSlabs.IsChecked;

                // Permeable follows the same rule as in CheckFields: editable only for a Tangent
                // wall section, and an unset value becomes true.
                if (this.chkForWalls.IsChecked != null && (bool)this.chkForWalls.IsChecked && to.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent)
                {
                    this.chkPermeable.IsEnabled = true;
                    if (!to.Permeable.HasValue)
                        to.Permeable = true;
                }
                else
                {
                    this.chkPermeable.IsEnabled = false;
                }
            }
            else
            {
                this.chkForRakers.IsEnabled = true;
                this.chkForTruss.IsEnabled = true;
            }

            // Rakers or truss lock both walls and slabs. Otherwise walls are freed and slabs take
            // the same enabling rule as in CheckFields.
            if ((bool)this.chkForRakers.IsChecked || (bool)this.chkForTruss.IsChecked)
            {
                this.chkForWalls.IsEnabled = false;
                this.chkForSlabs.IsEnabled = false;
            }
            else
            {
                this.chkForWalls.IsEnabled = true;
                this.chkForSlabs.IsEnabled = !(bool)IsSheetPile.IsChecked && (to.SectionType != WallSectionTypeEnum.SOLID_OR_PILES || (to.ConcreteSectionType == ConcreteSectionTypeEnum.Solid || to.ConcreteSectionType == ConcreteSectionTypeEnum.None));
            }

            // The sheet pile radio button and group are offered only for walls-only sections.
            if (this.chkForWalls.IsChecked != null && (bool)this.chkForWalls.IsChecked && !(bool)this.chkForSlabs.IsChecked)
            {
                this.rbtnSheetPiles.IsEnabled = true;
                this.SheetPileGroup.IsEnabled = true;
                
            }
            else
            {
                this.rbtnSheetPiles.IsEnabled = false;
                this.SheetPileGroup.IsEnabled = false;
            }

            // Builds the concrete type choices. Walls add None, Solid, Tangent and Tshape; slabs
            // discard those and allow only None and Solid; truss or rakers append None and
            // Tangent. Example: truss alone gives None and Tangent; walls with slabs gives None
            // and Solid.
            if ((bool)this.chkForRakers.IsChecked || (bool)this.chkForSlabs.IsChecked || (bool)this.chkForTruss.IsChecked || (bool)this.chkForWalls.IsChecked)
            {
                List<ConcreteSectionTypeEnum> csTypeEnumList = new List<ConcreteSectionTypeEnum>();

                if ((bool)this.chkForWalls.IsChecked)
                {
                    csTypeEnumList.Add(ConcreteSectionTypeEnum.None);
                    csTypeEnumList.Add(ConcreteSectionTypeEnum.Solid);
                    csTypeEnumList.Add(ConcreteSectionTypeEnum.Tangent);
                    csTypeEnumList.Add(ConcreteSectionTypeEnum.Solid);
                    csTypeEnumList.Add(ConcreteSectionTypeEnum.Tshape);
                }


                if ((bool)this.chkForSlabs.IsChecked)
                {
                    csTypeEnumList.Clear();

                    csTypeEnumList.Add(ConcreteSectionTypeEnum.None);
                    csTypeEnumList.Add(ConcreteSectionTypeEnum.Solid);
                }

                if ((bool)this.chkForTruss.IsChecked || (bool)this.chkForRakers.IsChecked)
                {
                    csTypeEnumList.Add(ConcreteSectionTypeEnum.None);
                    csTypeEnumList.Add(ConcreteSectionTypeEnum.Tangent);
                }

                // A concrete type that is no longer offered is reset to None before the new list
                // is assigned. Example: Tshape followed by ticking slabs becomes None.
                if (!csTypeEnumList.Contains((this.DataContext as WallSectionCatalogViewModel).WallSectionTO.ConcreteSectionType))
                {
                    (this.DataContext as WallSectionCatalogViewModel).WallSectionTO.ConcreteSectionType = ConcreteSectionTypeEnum.None;
                }

                // A new list replaces ItemsSource on every call, and the section type choices are
                // enabled whenever any usage is ticked.
                this.ConcreteSectionType.ItemsSource = csTypeEnumList;
                this.rbtnGeneric.IsEnabled = true;
                this.rbtnSolidOrPiles.IsEnabled = true;
                this.GenericGroup.IsEnabled = true;
                this.SolidOrPilesGroup.IsEnabled = true;
            }
            else
            {
                // With no usage ticked, neither generic nor solid-or-piles sections can be chosen.
                this.rbtnGeneric.IsEnabled = false;
                this.rbtnSolidOrPiles.IsEnabled = false;
                this.GenericGroup.IsEnabled = false;
                this.SolidOrPilesGroup.IsEnabled = false;
            }


        }

        /// <summary>
        /// Stores the walls usage on the transfer object only when it changed. CheckGroups runs
        /// before CheckFields so that any reset of the concrete type is already in place when
        /// CheckFields reads it.
        /// </summary>
        private void ChkForWalls_Checked(object sender, RoutedEventArgs e)
        {
            var isChecked = (bool)chkForWalls.IsChecked;

            if ((this.DataContext as WallSectionCatalogViewModel).WallSectionTO.IsAvailableForWallElement !=  isChecked)
            {
                (this.DataContext as WallSectionCatalogViewModel).WallSectionTO.IsAvailableForWallElement = isChecked;
            }
            
            CheckGroups();
            CheckFields(sender);
        }

        /// <summary>
        /// Writes Permeable when it differs from the box, then refreshes the form. The usage rules
        /// are not involved, so CheckGroups is not run.
        /// </summary>
        private void ChkPermeable_Checked(object sender, RoutedEventArgs e)
        {
            var isChecked = (bool)chkPermeable.IsChecked;

            if ((this.DataContext as WallSectionCatalogViewModel).WallSectionTO.Permeable != isChecked)
            {
                (this.DataContext as WallSectionCatalogViewModel).WallSectionTO.Permeable = isChecked;
            }

            CheckFields(sender);
        }

        /// <summary>
        /// Like the walls handler, but a real change also makes the view model force an update of
        /// its WallSectionTO property.
        /// </summary>
        private void ChkForSlabs_Checked(object sender, RoutedEventArgs e)
        {
            var isChecked = (bool)chkForSlabs.IsChecked;
            if ((this.DataContext as WallSectionCatalogViewModel).WallSectionTO.IsAvailableForSlab != isChecked)
            {
                (this.DataContext as WallSectionCatalogViewModel).WallSectionTO.IsAvailableForSlab = isChecked;
                (this.DataContext as WallSectionCatalogViewModel).ForceUpdateWallSectionTOProperty();
            }
            CheckGroups();
            CheckFields(sender);
        }

        /// <summary>
        /// Ticking rakers sets the spacing to 1 and repaints before the usage rules and field
        /// refresh run; unticking leaves the spacing as it is.
        /// </summary>
        private void ChkForRakers_Checked(object sender, RoutedEventArgs e)
        {
            var isChecked = (bool)chkForRakers.IsChecked;

            if ((this.DataContext as WallSectionCatalogViewModel).WallSectionTO.IsAvailableForRaker != isChecked)
            {
                (this.DataContext as WallSectionCatalogViewModel).WallSectionTO.IsAvailableForRaker = isChecked;
            }

            if (isChecked)
            {
                UpdateSpacingValueForTrussAndRakers();
            }

            CheckGroups();
            CheckFields(sender);
        }

        /// <summary>
        /// Same pattern as the rakers handler, for truss usage.
        /// </summary>
        private void ChkForTruss_Checked(object sender, RoutedEventArgs e)
        {
            var isChecked = (bool)chkForTruss.IsChecked;

            if ((this.DataContext as WallSectionCatalogViewModel).WallSectionTO.IsAvailableForTruss != isChecked)
            {
                (this.DataContext as WallSectionCatalogViewModel).WallSectionTO.IsAvailableForTruss = isChecked;
            }

            if (isChecked)
            {
                UpdateSpacingValueForTrussAndRakers();
            }

            CheckGroups();
            CheckFields(sender);
        }

        /// <summary>
        /// Sets the spacing to 1 through the view model and repaints; nothing happens once
        /// DataContext is null.
        /// </summary>
        private void UpdateSpacingValueForTrussAndRakers()
        {
            if(this.DataContext != null)
            {
                (this.DataContext as WallSectionCatalogViewModel).SetSpacingValue(1);
                Redraw();
            }
        }

        /// <summary>
        /// Changing the lagging placement only repaints the preview; nothing else on the form
        /// depends on it.
        /// </summary>
        private void LaggingPlacementRadio_Checked(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null)
            {
                var to = (this.DataContext as WallSectionCatalogViewModel).WallSectionTO;
                Redraw();
            }
        }


        /// <summary>
        /// Changing the steel type drops the selected catalog section, so CheckFields no longer
        /// copies tube dimensions from a profile picked under the previous type.
        /// </summary>
        private void SteelSectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DataContext != null)
            {
                (this.DataContext as WallSectionCatalogViewModel).WallSectionTO.SteelSection = null;
            }
        }

        /// <summary>
        /// Keeps LaggingMaterialType and the two material combos in step with the radio buttons
        /// while the section has lagging. Without lagging, both combos are disabled and the stored
        /// material is left unchanged.
        /// </summary>
        private void MaterialRadio_Checked(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                var to = (this.DataContext as WallSectionCatalogViewModel).WallSectionTO;

                if (to.HasLagging)
                {
                    if (MaterialConcreteRadio.IsChecked.HasValue)
                    {
                        if (MaterialConcreteRadio.IsChecked.Value)
                        {
                            to.LaggingMaterialType = LaggingMaterialTypeEnum.CONCRETE;
                            this.MaterialConcreteCombo.IsEnabled = true;
                            this.MaterialTimberCombo.IsEnabled = false;
                        }
                    }

                    if (MaterialTimberRadio.IsChecked.HasValue)
                    {
                        if (MaterialTimberRadio.IsChecked.Value)
                        {
                            to.LaggingMaterialType = LaggingMaterialTypeEnum.WOOD;
                            this.MaterialConcreteCombo.IsEnabled = false;
                            this.MaterialTimberCombo.IsEnabled = true;
                        }
                    }
                }
                else
                {
                    this.MaterialConcreteCombo.IsEnabled = false;
                    this.MaterialTimberCombo.IsEnabled = false;
                }

            }
        }
        /// <summary>
        /// When another section is selected in the list, the three profile combos re-read
        /// SelectedItem from their bindings. Each combo must have a binding on SelectedItem, since
        /// GetBindingExpression returns null otherwise.
        /// </summary>
        private void listBoxWallSections_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.SteelProfileO.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateTarget();
            this.SteelProfileI.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateTarget();
            this.SteelProfileC.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateTarget();
        }

        /// <summary>
        /// Radio button handler: refreshes the form, repaints, and then lets the view model update
        /// its sheet pile flag. Only that last step is guarded against a null DataContext.
        /// </summary>
        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            CheckFields(sender);
            Redraw();
            if (this.DataContext != null)
            {
                (this.DataContext as WallSectionCatalogViewModel).UpdateSheetPileFlag();
            }
        }

        /// <summary>
        /// The click is swallowed in the preview phase when the view model reports that the current
        /// section cannot be committed, so the list selection does not move away from it.
        /// </summary>
        private void listBoxWallSections_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if(!(this.DataContext as WallSectionCatalogViewModel).CheckIfCanCommit())
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Any change of sheet pile profile resets the view model's UserFlag to an empty string.
        /// </summary>
        private void SheetPileProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if((this.DataContext as WallSectionCatalogViewModel) != null)
            {
                (this.DataContext as WallSectionCatalogViewModel).UserFlag = "";
            }
        }

        /// <summary>
        /// Shows a text block in black when enabled and in gray when disabled, so the enabling done
        /// in CheckFields and CheckGroups can be seen.
        /// </summary>
        private void TextBlock_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var txtBlock = sender as TextBlock;
            if (txtBlock != null)
            {
                if (txtBlock.IsEnabled)
                    txtBlock.Foreground = Brushes.Black;
                else
                    txtBlock.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Same colouring for group boxes; setting Foreground on a group box is inherited by its
        /// header and by content that does not set its own colour.
        /// </summary>
        private void GroupBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var grpBox = sender as GroupBox;
            if (grpBox != null)
            {
                if (grpBox.IsEnabled)
                    grpBox.Foreground = Brushes.Black;
                else
                    grpBox.Foreground = Brushes.Gray;
            }
        }
    }
}
