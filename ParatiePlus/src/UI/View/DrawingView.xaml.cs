using System.Windows;
using System.Windows.Controls;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;

namespace ParatiePlus.UI.View
{
	/// <summary>
	/// Logica di interazione per DrawingView.xaml
	/// </summary>
	public partial class DrawingView : UserControl
	{
		/// <summary>
		/// Code-behind only loads the XAML; all behaviour comes from bindings.
		/// </summary>
		public DrawingView()
		{
			this.InitializeComponent();
		}
	}
}
