using System;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Datagridheader text attached property to be used in xaml instead of
    /// the regular Header property to allow translations to be changed
    /// at runtime
    /// </summary>
    public static class DataGridHeaderTextAttachedProperty
    {
        private static readonly Type OwnerType = typeof(DataGridHeaderTextAttachedProperty);

        /// <summary>
        /// Header text property called
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.RegisterAttached("HeaderText", typeof(string), OwnerType, new PropertyMetadata(OnHeaderTextChanged));

        /// <summary>
        /// Gets the header text attached to the property
        /// </summary>
        /// <param name="obj">property to search</param>
        /// <returns>the header text string</returns>
        public static string GetHeaderText(DependencyObject obj)
        {
            object result = obj.GetValue(HeaderTextProperty);
            return (string)result;
        }

        /// <summary>
        /// Sets the header text attached to the property to a given value
        /// </summary>
        /// <param name="obj">property to search</param>
        /// <param name="value">the value to set in the datagrid property</param>
        public static void SetHeaderText(DependencyObject obj, string value)
        {
            obj.SetValue(HeaderTextProperty, value);
        }

        /// <summary>
        /// Only DataGridTextColumn targets get their Header set; on any other element the value is
        /// stored but has no effect.
        /// </summary>
        private static void OnHeaderTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DataGridTextColumn dataGridTextColumn = d as DataGridTextColumn;

            if (dataGridTextColumn is null)
            {
                return;
            }

            // Copying into Header on every change lets a rebound translation update the column at
            // runtime, which a plain Header binding cannot do.
            dataGridTextColumn.Header = DataGridHeaderTextAttachedProperty.GetHeaderText(dataGridTextColumn);
        }
    }
}
