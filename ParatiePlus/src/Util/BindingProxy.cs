/*
 * Holds one value of any type in the Data dependency property of a Freezable; Freezable cloning
 * creates each copy from a new, empty BindingProxy, as CreateInstanceCore returns.
 */
using System.Windows;


namespace ParatiePlus.Util
{
    public class BindingProxy : Freezable
    {
        #region Overrides of Freezable

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));
    }
}
