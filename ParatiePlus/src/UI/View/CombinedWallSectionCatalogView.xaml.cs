/*
 * Lets the user edit a combined wall section in a window whose view model sits in the DataContext
 * and holds the section being edited. The constructor links the view model to the window, loads
 * the section, preselects the matching sheet pile profile and only then attaches the change
 * handlers. Each edit runs the same chain: CheckFields enables or hides controls for the current
 * section, steel and concrete types, derives dependent values and refreshes the homogenization
 * material and equivalent quantities, then Redraw repaints WallSectionPreview from the section.
 * Destroy detaches those handlers and clears the DataContext, which turns the guarded helpers into
 * no-ops. Clicks and focus changes elsewhere in the window empty the view model's
 * RelationListCanvas.
 */
using ActiproSoftware.Windows.Controls.Docking;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.UI.View;

#nullable disable

public partial class CombinedWallSectionCatalogView : Window
{
    private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(CombinedWallSectionCatalogView));

    /// <summary>
    /// The view model must already exist in the DataContext when InitializeComponent returns, since
    /// every later line casts it and uses it without a null check.
    /// </summary>
    public CombinedWallSectionCatalogView(CombinedWallSectionTO combinedWallSectionTO)
    {
        InitializeComponent();
        (DataContext as CombinedWallSectionCatalogViewModel).View = this;
        (DataContext as CombinedWallSectionCatalogViewModel).Init(combinedWallSectionTO);

        // Preselects the sheet pile profile only when the list, the section and its profile are
        // all present; otherwise the combo keeps whatever its binding gives.
        if ((DataContext as CombinedWallSectionCatalogViewModel).SheetPileProfileList != null &&
            (DataContext as CombinedWallSectionCatalogViewModel).CombinedWallSectionTO != null &&
            (DataContext as CombinedWallSectionCatalogViewModel).CombinedWallSectionTO.SheetPileProfile != null)
        {
            // The loop does not stop at the first hit, so if two catalog items share the section's
            // Code, the last one ends up selected.
            foreach (var item in (DataContext as CombinedWallSectionCatalogViewModel).SheetPileProfileList)
            {
                // Profiles are matched by Code rather than by reference, because the section's
                // profile need not be the same object as any catalog entry.
                if (item.Code == (DataContext as CombinedWallSectionCatalogViewModel).CombinedWallSectionTO.SheetPileProfile.Code)
                {
                    this.SheetPileProfile.SelectedItem = item;
                }
            }
        }

        // The handlers are attached only after Init and the preselection above, so those initial
        // assignments do not run CheckFields or Redraw through them.
        this.IsSheetPile.Checked += this.CheckBox_Checked;
        this.IsSheetPile.Unchecked += this.CheckBox_Checked;
        this.SheetPileProfile.SelectionChanged += ComboBox_SelectionChanged;
        this.SheetPileMaterial.SelectionChanged += ComboBox_SelectionChanged;

        this.ConcreteSectionType.SelectionChanged += ComboBox_SelectionChanged;
        this.ConcreteDiameter.TextChanged += this.BrilavioTextBox_TextChanged;
        this.ConcreteSpacing.TextChanged += this.BrilavioTextBox_TextChanged;
        this.ConcreteDistance.TextChanged += this.BrilavioTextBox_TextChanged;
        this.ConcreteEffectiveness.TextChanged += this.BrilavioTextBox_TextChanged;

        this.SteelSectionType.SelectionChanged += ComboBox_SelectionChanged;
        this.SteelProfileO.SelectionChanged += ComboBox_SelectionChanged;
        this.SteelProfileI.SelectionChanged += ComboBox_SelectionChanged;
        this.SteelProfileC.SelectionChanged += ComboBox_SelectionChanged;
        this.SteelMaterial.SelectionChanged += ComboBox_SelectionChanged;
        this.ConcreteMaterial.SelectionChanged += ComboBox_SelectionChanged;
        this.SteelH.TextChanged += this.BrilavioTextBox_TextChanged;
        this.SteelBf.TextChanged += this.BrilavioTextBox_TextChanged;
        this.SteelIx.TextChanged += this.BrilavioTextBox_TextChanged;
        this.SteelWel.TextChanged += this.BrilavioTextBox_TextChanged;
        // On focus, the tube diameter and thickness boxes use the handler that also clears the
        // SteelProfileO selection, so the values typed next are no longer tied to a catalog
        // profile.
        this.SteelODiameter.GotFocus += this.BrilavioTextBoxSteelDiameterThickness_TextChanged;
        this.SteelOThickness.GotFocus += this.BrilavioTextBoxSteelDiameterThickness_TextChanged;
        this.SteelODiameter.TextChanged += this.BrilavioTextBox_TextChanged;
        this.SteelOThickness.TextChanged += this.BrilavioTextBox_TextChanged;
        this.SteelSpacing.TextChanged += this.BrilavioTextBox_TextChanged;

        this.CustomInertiaText.TextChanged += this.BrilavioTextBox_TextChanged;
        this.CustomAreaText.TextChanged += this.BrilavioTextBox_TextChanged;
        this.CustomDistanceText.TextChanged += this.BrilavioTextBox_TextChanged;
    }

    /// <summary>
    /// Must be called when the window is done with. It removes every handler attached in the
    /// constructor, lets the view model drop its own subscriptions, and cuts the two-way link
    /// between view and view model.
    /// </summary>
    public void Destroy()
    {
        this.IsSheetPile.Checked -= this.CheckBox_Checked;
        this.IsSheetPile.Unchecked -= this.CheckBox_Checked;
        this.SheetPileProfile.SelectionChanged -= ComboBox_SelectionChanged;
        this.SheetPileMaterial.SelectionChanged -= ComboBox_SelectionChanged;

        this.ConcreteSectionType.SelectionChanged -= ComboBox_SelectionChanged;
        this.ConcreteDiameter.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.ConcreteSpacing.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.ConcreteDistance.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.ConcreteEffectiveness.TextChanged -= this.BrilavioTextBox_TextChanged;

        this.SteelSectionType.SelectionChanged -= ComboBox_SelectionChanged;
        this.SteelProfileO.SelectionChanged -= ComboBox_SelectionChanged;
        this.SteelProfileI.SelectionChanged -= ComboBox_SelectionChanged;
        this.SteelProfileC.SelectionChanged -= ComboBox_SelectionChanged;
        this.SteelMaterial.SelectionChanged -= ComboBox_SelectionChanged;
        this.ConcreteMaterial.SelectionChanged -= ComboBox_SelectionChanged;
        this.SteelODiameter.GotFocus -= this.BrilavioTextBoxSteelDiameterThickness_TextChanged;
        this.SteelOThickness.GotFocus -= this.BrilavioTextBoxSteelDiameterThickness_TextChanged;
        this.SteelODiameter.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.SteelOThickness.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.SteelH.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.SteelBf.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.SteelIx.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.SteelWel.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.SteelSpacing.TextChanged -= this.BrilavioTextBox_TextChanged;

        this.CustomInertiaText.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.CustomAreaText.TextChanged -= this.BrilavioTextBox_TextChanged;
        this.CustomDistanceText.TextChanged -= this.BrilavioTextBox_TextChanged;

        (DataContext as CombinedWallSectionCatalogViewModel).EventsUnregistration();
        (DataContext as CombinedWallSectionCatalogViewModel).View = null;
        // With the DataContext null, SetDimension, Redraw and CheckFields skip their work if any
        // late event still reaches them.
        this.DataContext = null;
    }

    /// <summary>
    /// The new size is passed to the preview before it redraws, so the drawing is scaled to the
    /// current size.
    /// </summary>
    private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        this.SetDimension();
        this.Redraw();
    }

    /// <summary>
    /// Shared by the numeric boxes: it re-applies the field rules, repaints the preview and
    /// recomputes the equivalent quantities for every keystroke.
    /// </summary>
    private void BrilavioTextBox_TextChanged(object sender, RoutedEventArgs e)
    {
        this.CheckFields(sender);
        this.Redraw();
        (DataContext as CombinedWallSectionCatalogViewModel).UpdateEquivalentQuantities();
    }

    /// <summary>
    /// Runs on GotFocus even though the name suggests a text change. It re-applies the rules and
    /// redraws before clearing the O-profile selection.
    /// </summary>
    private void BrilavioTextBoxSteelDiameterThickness_TextChanged(object sender, RoutedEventArgs e)
    {
        this.CheckFields(sender);
        this.Redraw();
        // When a profile was selected, clearing it raises SelectionChanged on SteelProfileO. That
        // runs CheckFields again with SteelProfileO as sender, which can reach the catalog-copy
        // step for type I.
        this.SteelProfileO.SelectedItem = null;
        (DataContext as CombinedWallSectionCatalogViewModel).UpdateEquivalentQuantities();
    }

    /// <summary>
    /// At Loaded the preview has a real ActualWidth and ActualHeight. Its size is set first and
    /// then it is drawn. The sender is the window, not a ComboBox, so the catalog-copy step in
    /// CheckFields is skipped.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {   
        this.CheckFields(sender);
        this.SetDimension();
        this.Redraw();
    }

    /// <summary>
    /// Shared by all combos attached in the constructor. The sender is passed on, so CheckFields
    /// can tell a steel type or O-profile change from other selections.
    /// </summary>
    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        this.CheckFields(sender);
        this.Redraw();
    }

    /// <summary>
    /// Both Checked and Unchecked of IsSheetPile come here, so toggling either way re-applies the
    /// rules and redraws.
    /// </summary>
    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
        this.CheckFields(sender);
        this.Redraw();
    }

    /// <summary>
    /// Any mouse press in the window empties the relation canvas. The Count check avoids calling
    /// RemoveRange on an already empty collection.
    /// </summary>
    private void View_MouseDown(object sender, MouseButtonEventArgs e)
    {
        Canvas relationCanvas = ((CombinedWallSectionCatalogViewModel)DataContext).RelationListCanvas;
        if (relationCanvas != null && relationCanvas.Children.Count > 0)
        {
            relationCanvas.Children.RemoveRange(0, relationCanvas.Children.Count);
        }
    }

    /// <summary>
    /// A capture only clears the canvas when the visual under the pointer is not a Border,
    /// TextBlock, Image or ScrollChrome, so pressing on those elements leaves the canvas content in
    /// place.
    /// </summary>
    private void View_GotMouseCapture(object sender, MouseEventArgs e)
    {
        // A null relative element gives the position in the window's own coordinates, which is
        // what HitTest on this window expects.
        Point point = e.GetPosition(null);
        HitTestResult hitTestResult = VisualTreeHelper.HitTest(this, point);

        if (hitTestResult != null &&
            !(hitTestResult.VisualHit is Border) &&
            !(hitTestResult.VisualHit is TextBlock) &&
            !(hitTestResult.VisualHit is Image) &&
            !(hitTestResult.VisualHit is ActiproSoftware.Windows.Controls.Primitives.ScrollChrome)
            )
        {
            Canvas relationCanvas = ((CombinedWallSectionCatalogViewModel)DataContext).RelationListCanvas;
            if (relationCanvas != null && relationCanvas.Children.Count > 0)
            {
                relationCanvas.Children.RemoveRange(0, relationCanvas.Children.Count);
            }
        }
    }

    /// <summary>
    /// Focus moving to a ListBoxItem keeps the canvas content. Focus moving to any other element
    /// clears it.
    /// </summary>
    private void View_GotFocus(object sender, RoutedEventArgs e)
    {
        if (!(e.OriginalSource is ListBoxItem))
        {
            Canvas relationCanvas = ((CombinedWallSectionCatalogViewModel)DataContext).RelationListCanvas;
            if (relationCanvas != null && relationCanvas.Children.Count > 0)
            {
                relationCanvas.Children.RemoveRange(0, relationCanvas.Children.Count);
            }
        }
    }

    /// <summary>
    /// WallSectionPreview may be null while the window is still being built, and the DataContext is
    /// null after Destroy, so both are checked before sizing.
    /// </summary>
    private void SetDimension()
    {
        if (this.WallSectionPreview != null && this.DataContext != null)
        {
            this.WallSectionPreview.SetDimension(
                this.WallSectionPreview.ActualWidth,
                this.WallSectionPreview.ActualHeight);
        }
    }

    /// <summary>
    /// Draws from the view model's current section, so it must run after any CheckFields call that
    /// changes derived values such as the steel thickness.
    /// </summary>
    private void Redraw()
    {
        if (this.WallSectionPreview != null && this.DataContext != null)
        {
            this.WallSectionPreview.Redraw(((CombinedWallSectionCatalogViewModel)this.DataContext).CombinedWallSectionTO);
        }
    }

    /// <summary>
    /// Central rule method, called with the control that changed, or with the window on Loaded. It
    /// branches on SectionType: SHEETPILES enables the sheet pile combos, GENERIC disables them and
    /// drives the concrete and steel controls, and any other type only disables them. Every branch
    /// recomputes the homogenization material, and UpdateEquivalentQuantities always runs last. The
    /// method writes derived values back into the section, so it changes data, not just the look of
    /// the controls.
    /// </summary>
    private void CheckFields(object sender)
    {
        if (this.DataContext != null)
        {
            CombinedWallSectionTO combinedWallSectionTO = ((CombinedWallSectionCatalogViewModel)this.DataContext).CombinedWallSectionTO;
            // With no section loaded there is nothing to check, so the controls keep their current
            // state and the equivalent quantities are not recomputed.
            if (combinedWallSectionTO == null)
            {
                return;
            }

            if (combinedWallSectionTO.SectionType == ParatiePlusModel.Model.WallSectionTypeEnum.SHEETPILES)
            {
                SheetPileProfile.IsEnabled = true;
                SheetPileMaterial.IsEnabled = true;
                // The material comes from the whole section and is pushed into the view model,
                // then a forced refresh is requested so the homogenization display follows even
                // when the material reference does not change.
                ParatiePlusModel.Model.ModelObject.BaseMaterial mtrl = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(combinedWallSectionTO);
                (DataContext as CombinedWallSectionCatalogViewModel).HomogeneizationMaterial = mtrl;
                (DataContext as CombinedWallSectionCatalogViewModel).ForceUpdateMaterialHomogeneization();
            }
            else if (combinedWallSectionTO.SectionType == ParatiePlusModel.Model.WallSectionTypeEnum.GENERIC)
            {
                if (combinedWallSectionTO != null)
                {
                    // A generic section is built from concrete and steel parts, so the sheet pile
                    // choices are locked.
                    SheetPileProfile.IsEnabled = false;
                    SheetPileMaterial.IsEnabled = false;

                    // Concrete material applies to Solid, Tangent and Secant; concrete None
                    // disables it.
                    ConcreteMaterial.IsEnabled =
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Solid ||
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Tangent ||
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Secant;
                    // Diameter and spacing only make sense for pile rows, so they are enabled for
                    // Tangent and Secant but not for Solid.
                    ConcreteDiameter.IsEnabled =
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Tangent ||
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Secant;
                    ConcreteSpacing.IsEnabled =
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Tangent ||
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Secant;
                    // Effectiveness is editable only when both a concrete part and a steel part
                    // are present.
                    ConcreteEffectiveness.IsEnabled =
                        combinedWallSectionTO.ConcreteSectionType != ParatiePlusModel.Model.ConcreteSectionTypeEnum.None &&
                        combinedWallSectionTO.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None;
                    SteelMaterial.IsEnabled = combinedWallSectionTO.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None;
                    SteelProfileO.IsEnabled = combinedWallSectionTO.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None;
                    SteelProfileI.IsEnabled = combinedWallSectionTO.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None;
                    SteelProfileC.IsEnabled = combinedWallSectionTO.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None;
                    SteelProfileO.Visibility = combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.I ? Visibility.Visible : Visibility.Collapsed;
                    SteelProfileI.Visibility = combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.I ? Visibility.Visible : Visibility.Collapsed;
                    SteelProfileC.Visibility =
                        combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.C ||
                        combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.CC
                        ? Visibility.Visible : Visibility.Collapsed;
                    SteelProfile.IsEnabled = combinedWallSectionTO.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None;
                    // Hidden rather than collapsed, so the steel profile area keeps its place in
                    // the layout for None and BAR.
                    SteelProfile.Visibility =
                        combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.None ||
                        combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.BAR
                        ? Visibility.Hidden : Visibility.Visible;

                    // Catalog values are copied only when the user changed the steel type or the O
                    // profile, so other edits do not overwrite diameter and thickness typed by
                    // hand.
                    if (sender != null && sender is ComboBox && ((sender as ComboBox) == this.SteelSectionType || (sender as ComboBox) == this.SteelProfileO))
                    {
                        // The steel type is compared through the selected item's text against the
                        // enum name, so the combo items must print exactly as the enum names do,
                        // for example "I".
                        if (this.SteelSectionType.SelectedItem.ToString() == ParatiePlusModel.Model.SteelSectionTypeEnum.I.ToString())
                        {
                            ((CombinedWallSectionCatalogViewModel)this.DataContext).SetSteelOValuesFromCatalog(this.SteelProfileO.SelectedItem);
                        }
                    }

                    // The visibility blocks below run in order and each sets the same controls, so
                    // for a given steel type the last block that matches decides what is shown.
                    if (combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.BAR)
                    {
                        this.SteelODiameter.Visibility = Visibility.Visible;
                        this.SteelODiameter_label.Visibility = Visibility.Visible;
                        this.SteelODiameter_label_abbr.Visibility = Visibility.Visible;
                        this.SteelOThickness.Visibility = Visibility.Hidden;
                        this.SteelOThickness_label.Visibility = Visibility.Hidden;
                        this.SteelOThickness_label_abbr.Visibility = Visibility.Hidden;
                        this.SteelProfile.Visibility = Visibility.Hidden;
                        this.SteelProfileO.Visibility = Visibility.Hidden;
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

                    if (combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.I)
                    {
                        this.SteelODiameter.Visibility = Visibility.Visible;
                        this.SteelOThickness.Visibility = Visibility.Visible;
                        this.SteelODiameter_label.Visibility = Visibility.Visible;
                        this.SteelODiameter_label_abbr.Visibility = Visibility.Visible;
                        this.SteelOThickness_label.Visibility = Visibility.Visible;
                        this.SteelOThickness_label_abbr.Visibility = Visibility.Visible;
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

                    if (combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.I ||
                        combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.C ||
                        combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.CC)
                    {
                        this.SteelODiameter.Visibility = Visibility.Hidden;
                        this.SteelOThickness.Visibility = Visibility.Hidden;
                        this.SteelODiameter_label.Visibility = Visibility.Hidden;
                        this.SteelODiameter_label_abbr.Visibility = Visibility.Hidden;
                        this.SteelOThickness_label.Visibility = Visibility.Hidden;
                        this.SteelOThickness_label_abbr.Visibility = Visibility.Hidden;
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
                    }

                    // With no steel part every steel field and label is hidden, including
                    // UnusedSteelProfileComboBox, which is touched only here.
                    if (combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.None)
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
                    }

                    if (combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.BAR && combinedWallSectionTO.SteelODiameter.Value.HasValue)
                    {
                        // For a tubular profile the thickness is forced to half the diameter, so
                        // the tube is treated as a full bar: a diameter of 0.2 gives a thickness
                        // of 0.1. This runs on every CheckFields call with a diameter, so any
                        // thickness typed for a tubular profile is overwritten.
                        combinedWallSectionTO.SteelOThickness = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(combinedWallSectionTO.SteelODiameter.Value.Value / 2);
                    }
                    else if (combinedWallSectionTO.SteelSectionType == ParatiePlusModel.Model.SteelSectionTypeEnum.I && combinedWallSectionTO.SteelSection != null)
                    {
                        // While a catalog section is attached, its diameter and thickness replace
                        // the section's values on every call. SteelSectionType_SelectionChanged is
                        // the place that drops that section.
                        combinedWallSectionTO.SteelODiameter = combinedWallSectionTO.SteelSection.D;
                        combinedWallSectionTO.SteelOThickness = combinedWallSectionTO.SteelSection.Thk;
                    }

                    // Steel spacing can be typed only when there is steel and the concrete is None
                    // or Solid. For Tangent and Secant it is driven by the concrete spacing below.
                    SteelSpacing.IsEnabled =
                        combinedWallSectionTO.SteelSectionType != ParatiePlusModel.Model.SteelSectionTypeEnum.None &&
                        (combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.None ||
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Solid);

                    // For pile rows the steel spacing follows the concrete spacing, for example a
                    // concrete spacing of 0.8 is passed on as a steel spacing of 0.8. An empty
                    // concrete spacing leaves the steel spacing unchanged.
                    if (combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Secant ||
                        combinedWallSectionTO.ConcreteSectionType == ParatiePlusModel.Model.ConcreteSectionTypeEnum.Tangent)
                    {
                        if (combinedWallSectionTO.ConcreteSpacing.Value.HasValue)
                        {
                            ((CombinedWallSectionCatalogViewModel)this.DataContext).SetSteelSpacing(combinedWallSectionTO.ConcreteSpacing.Value.Value);
                        }
                    }

                    // Recomputed after all the derived values above are written, so the material
                    // reflects the final diameter, thickness and spacing.
                    ParatiePlusModel.Model.ModelObject.BaseMaterial mtrl = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(combinedWallSectionTO);
                    (DataContext as CombinedWallSectionCatalogViewModel).HomogeneizationMaterial = mtrl;
                    (DataContext as CombinedWallSectionCatalogViewModel).ForceUpdateMaterialHomogeneization();
                }
            }
            else
            {
                // Section types other than SHEETPILES and GENERIC only lock the sheet pile combos;
                // the concrete and steel controls keep their last state.
                SheetPileProfile.IsEnabled = false;
                SheetPileMaterial.IsEnabled = false;
                ParatiePlusModel.Model.ModelObject.BaseMaterial mtrl = FormulasLibrary.FormulasLibrary.GetMaterialForHomogeneization(combinedWallSectionTO);
                (DataContext as CombinedWallSectionCatalogViewModel).HomogeneizationMaterial = mtrl;
                (DataContext as CombinedWallSectionCatalogViewModel).ForceUpdateMaterialHomogeneization();
            }

            (DataContext as CombinedWallSectionCatalogViewModel).UpdateEquivalentQuantities();
        }
    }

    /// <summary>
    /// Changing the steel type drops the linked catalog section, so CheckFields stops copying its
    /// diameter and thickness into the section.
    /// </summary>
    private void SteelSectionType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (this.DataContext != null)
        {
            ((CombinedWallSectionCatalogViewModel)this.DataContext).CombinedWallSectionTO.SteelSection = null;
        }
    }

    /// <summary>
    /// Pushes the view model's current profile values back into the three profile combos, so they
    /// show the selection belonging to the newly chosen wall section.
    /// </summary>
    private void listBoxWallSections_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        this.SteelProfileO.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateTarget();
        this.SteelProfileI.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateTarget();
        this.SteelProfileC.GetBindingExpression(ComboBox.SelectedItemProperty).UpdateTarget();
    }

    /// <summary>
    /// After the rules and redraw, the view model's sheet pile flag is brought in line with the
    /// radio choice. The DataContext check covers events raised after Destroy.
    /// </summary>
    private void RadioButton_Checked(object sender, RoutedEventArgs e)
    {
        this.CheckFields(sender);
        this.Redraw();

        if (this.DataContext != null)
        {
            ((CombinedWallSectionCatalogViewModel)this.DataContext).UpdateSheetPileFlag();
        }
    }

    /// <summary>
    /// Preview runs before the list box handles the click. Marking it handled blocks the change of
    /// wall section while the view model reports that the current section cannot be committed.
    /// </summary>
    private void listBoxWallSections_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        var viewModel = (CombinedWallSectionCatalogViewModel)this.DataContext;
        if (!viewModel.CheckIfCanCommit(viewModel.CombinedWallSectionTO))
        {
            e.Handled = true;
        }
    }

    /// <summary>
    /// Picking a sheet pile profile resets the view model's UserFlag to an empty string.
    /// </summary>
    private void SheetPileProfile_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if ((CombinedWallSectionCatalogViewModel)this.DataContext != null)
        {
            ((CombinedWallSectionCatalogViewModel)this.DataContext).UserFlag = "";
        }
    }

    /// <summary>
    /// Enabled text blocks are drawn black and disabled ones gray. Senders of any other type are
    /// ignored.
    /// </summary>
    private void TextBlock_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        var tb = sender as TextBlock;
        if (tb == null) { return; }
        else if (tb.IsEnabled == true) { tb.Foreground = Brushes.Black; }
        else tb.Foreground = Brushes.Gray;
    }

    /// <summary>
    /// Same black or gray colouring for group boxes, whose Foreground is inherited by child text
    /// that does not set its own.
    /// </summary>
    private void GroupBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        var tb = sender as GroupBox;
        if (tb == null) { return; }
        else if (tb.IsEnabled == true) { tb.Foreground = Brushes.Black; }
        else tb.Foreground = Brushes.Gray;
    }
}
