/*
 * A Freezable holding one bindable Data value, so a binding source can be placed in resources and
 * reached from elements outside the visual tree; the class only stores and clones that value.
 */
using System.Windows;

namespace ParatiePlus.Proxy
{
    public class BindingProxy : Freezable
    {
        #region Public
        #region Public Properties

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
        #endregion

        #region Protected
        /// <summary>
        /// Freezable requires this factory for cloning and freezing; it returns an empty proxy, and
        /// the base class copies Data afterwards.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
        #endregion
        #endregion

    }
}
