/*
 * Dialog that lists stages as checkboxes, lets only one be checked at a time, and on Apply uses
 * reflection to write a fixed value into the NewPinit property of each checked item's data object.
 * NewPinit may be a double, an object wrapping a number, or a type with a double constructor, and
 * each shape is tried in turn. After applying, it refreshes the stage list of an open
 * TieBackPropertyView and runs its Apply command, then closes with DialogResult true. AppliedCount
 * and SelectedStageName expose the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.UI.ViewModel;

namespace ParatiePlus.UI.View
{
    public partial class StageSelectionWindow : Window
    {
        private readonly List<StageItem> _items;
        /// <summary>
        /// Value written into NewPinit of every checked item on Apply.
        /// </summary>
        private readonly double _value;

        /// <summary>
        /// Number of checked items whose NewPinit was actually set; items without a data object,
        /// without the property, or whose set fails are not counted.
        /// </summary>
        public int AppliedCount { get; private set; }
        /// <summary>
        /// Name of the first checked item, or null when nothing is checked.
        /// </summary>
        public string SelectedStageName { get; private set; }

        public StageSelectionWindow(List<StageItem> items, double value)
        {
            InitializeComponent();
            // A null list becomes empty, so the other methods never need a null check.
            _items = items ?? new List<StageItem>();
            _value = value;
            List.ItemsSource = _items;
            // Checked and Unchecked bubble up from every item's checkbox, so one pair of handlers
            // on the list covers all rows.
            List.AddHandler(System.Windows.Controls.Primitives.ToggleButton.CheckedEvent, new RoutedEventHandler(ItemCheckChanged));
            List.AddHandler(System.Windows.Controls.Primitives.ToggleButton.UncheckedEvent, new RoutedEventHandler(ItemCheckChanged));
            // Item containers are usually generated after the constructor runs, so enable states
            // are reapplied once generation finishes; the call below covers containers that
            // already exist.
            List.ItemContainerGenerator.StatusChanged += (s, e) =>
            {
                if (List.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                {
                    UpdateCheckboxEnableState();
                }
            };
            UpdateCheckboxEnableState();
        }

        private void ItemCheckChanged(object sender, RoutedEventArgs e)
        {
            // The event source's DataContext identifies the row, and checking one item clears
            // IsChecked on all the others, giving single selection.
            var chk = (e.OriginalSource as System.Windows.Controls.CheckBox)?.DataContext as StageItem;
            if (chk != null && chk.IsChecked)
            {
                foreach (var it in _items)
                {
                    if (!ReferenceEquals(it, chk)) it.IsChecked = false;
                }
            }
            UpdateCheckboxEnableState();
        }

        /// <summary>
        /// With items A, B and C and only B checked, only B's checkbox stays enabled; when none are
        /// checked, all are enabled. Rows without a generated container are skipped.
        /// </summary>
        private void UpdateCheckboxEnableState()
        {
            bool anyChecked = _items.Any(i => i.IsChecked);
            for (int i = 0; i < _items.Count; i++)
            {
                var container = List.ItemContainerGenerator.ContainerFromIndex(i) as ContentPresenter;
                if (container != null)
                {
                    var chk = FindVisualChild<System.Windows.Controls.CheckBox>(container);
                    if (chk != null)
                    {
                        var item = _items[i];
                        chk.IsEnabled = anyChecked ? item.IsChecked : true;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that tests each child before descending into it, returning the first
        /// match or null.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found) return found;
                var childResult = FindVisualChild<T>(child);
                if (childResult != null) return childResult;
            }
            return null;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void Apply_Click(object sender, RoutedEventArgs e)
        {
            AppliedCount = 0;
            var checkedItem = _items.FirstOrDefault(i => i.IsChecked);
            SelectedStageName = checkedItem?.Name;
            foreach (var item in _items.Where(i => i.IsChecked))            {
                if (item.DataObject == null) continue;
                var t = item.DataObject.GetType();
                var prop = t.GetProperty("NewPinit", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                if (prop == null) continue;
                try
                {
                    // A double property, nullable or not, takes the value directly.
                    if (prop.PropertyType == typeof(double) || prop.PropertyType == typeof(double?))
                    {
                        prop.SetValue(item.DataObject, _value, null);
                        AppliedCount++;
                        continue;
                    }

                    // Try to update an existing nested object wrapping a numeric value.
                    var existingObj = prop.GetValue(item.DataObject, null);
                    // Otherwise the current NewPinit object is edited in place.
                    if (TrySetNumericValueOnObject(existingObj, _value))
                    {
                        AppliedCount++;
                        continue;
                    }

                    // Last resort: try to construct a new instance of the nested type with a double ctor
                    var ctor = prop.PropertyType.GetConstructor(new[] { typeof(double) });
                    if (ctor != null)
                    {
                        var newObj = ctor.Invoke(new object[] { _value });
                        prop.SetValue(item.DataObject, newObj, null);
                        AppliedCount++;
                    }
                }
                catch
                {
                    // ignore individual failures
                }
            }
            // Try to refresh the TieBack property view so the table shows the applied value
            try
            {
                // Only the first open TieBackPropertyView is refreshed; if none is open, nothing
                // happens here.
                var tieView = Application.Current.Windows.OfType<TieBackPropertyView>().FirstOrDefault();
                var tieVm = tieView?.DataContext as TieBackPropertyViewModel;
                if (tieVm?.StageActivation != null)
                {
                    var cv = System.Windows.Data.CollectionViewSource.GetDefaultView(tieVm.StageActivation);
                    cv?.Refresh();
                }
                // Also invoke the TieBack Apply command
                if (tieVm?.ApplyCommand?.CanExecute(null) == true)
                {
                    // The Apply command runs only when it reports it can execute, and any
                    // exception in this block is swallowed so the dialog still closes.
                    tieVm.ApplyCommand.Execute(null);
                }
            }
            catch
            {
                // ignore
            }
            // Setting DialogResult closes the dialog; Cancel sets false, and this path sets true.
            DialogResult = true;
        }

        // Try to set a numeric value by searching for an inner "Value" or direct numeric property
        private static bool TrySetNumericValueOnObject(object obj, double val)
        {
            // Tries in order a double Value, then a Value object whose own Value is a double (one
            // level only), then Magnitude, Amount and BaseValue; the first match is set and true
            // is returned, otherwise false.
            if (obj == null) return false;
            var t = obj.GetType();
            // If this object has a numeric Value property, set it
            var valProp = t.GetProperty("Value", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (valProp != null)
            {
                if (valProp.PropertyType == typeof(double) || valProp.PropertyType == typeof(double?))
                {
                    valProp.SetValue(obj, val, null);
                    return true;
                }
                else
                {
                    // Value may itself be a wrapper: inspect its Value
                    var inner = valProp.GetValue(obj, null);
                    if (inner != null)
                    {
                        var innerValProp = inner.GetType().GetProperty("Value", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                        if (innerValProp != null && (innerValProp.PropertyType == typeof(double) || innerValProp.PropertyType == typeof(double?)))
                        {
                            innerValProp.SetValue(inner, val, null);
                            return true;
                        }
                    }
                }
            }

            // Check other common numeric properties
            var candidateNames = new[] { "Magnitude", "Amount", "BaseValue" };
            foreach (var name in candidateNames)
            {
                var p = t.GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                if (p != null && (p.PropertyType == typeof(double) || p.PropertyType == typeof(double?)))
                {
                    p.SetValue(obj, val, null);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// One row of the list; DataObject is the target whose NewPinit receives the value.
        /// </summary>
        public class StageItem
        {
            public string Name { get; set; }
            public bool IsChecked { get; set; }
            public object DataObject { get; set; }
        }
    }
}
