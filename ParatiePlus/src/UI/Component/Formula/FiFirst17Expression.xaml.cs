#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for FiFirst17Expression.xaml
    /// </summary>
    public partial class FiFirst17Expression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a FiFirst17Expression user control.
        /// </summary>
        public FiFirst17Expression()
        {
            // InitializeComponent builds the formula display from the XAML. Everything shown comes
            // from the markup, not from code in this file.
            this.InitializeComponent();
        }

        #endregion
    }
}
