#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for FiFirst13Expression.xaml
    /// </summary>
    public partial class FiFirst13Expression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a FiFirst13Expression user control.
        /// </summary>
        public FiFirst13Expression()
        {
            // The formula content is built from the XAML markup, so the control shows nothing
            // until InitializeComponent has run. This panel has no code-behind logic of its own.
            this.InitializeComponent();
        }

        #endregion
    }
}
