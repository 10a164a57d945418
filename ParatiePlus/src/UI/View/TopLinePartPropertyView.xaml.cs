/*
 * Window for editing a top line part's properties; after loading its markup, it gives the view
 * model declared there a reference to itself and the part to show.
 */
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
	/// <summary>
	/// Interaction logic for TopLinePartPropertyView.xaml
	/// </summary>
	public partial class TopLinePartPropertyView : Window
	{
		public TopLinePartPropertyView(TopLinePart topLinePart)
		{
			InitializeComponent();
			(DataContext as TopLinePartPropertyViewModel).View = this;
			(DataContext as TopLinePartPropertyViewModel).Init(topLinePart);
		}

	}
}
