#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for FiFirst15Expression.xaml
    /// </summary>
    public partial class FiFirst15Expression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a FiFirst15Expression user control.
        /// </summary>
        public FiFirst15Expression()
        {
            // InitializeComponent loads the formula layout from the XAML. The panel holds no state
            // and takes no bindings from this class.
            this.InitializeComponent();
        }

        #endregion
    }
}
