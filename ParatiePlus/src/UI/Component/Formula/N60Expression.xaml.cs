#region Using

using System.Windows.Controls;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

#endregion

namespace ParatiePlus.UI.Component.Formula
{
    /// <summary>
    ///     Interaction logic for N60Expression.xaml
    /// </summary>
    public partial class N60Expression : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        ///     Constructs a N60Expression user control.
        /// </summary>
        public N60Expression()
        {
            // InitializeComponent builds the formula display from the XAML. There is no other
            // logic in this class to keep in step.
            this.InitializeComponent();
        }

        #endregion
    }
}
