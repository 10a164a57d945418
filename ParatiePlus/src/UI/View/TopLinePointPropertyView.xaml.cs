/*
 * Window for one point's properties on a top line part within a stage; the constructor links the
 * markup's view model back to the window and initialises it with the stage, part and point.
 * Destroy undoes this by unregistering the view model's events, clearing its window reference and
 * dropping the DataContext.
 */
using log4net;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Windows;

namespace ParatiePlus.UI.View
{
	/// <summary>
	/// Interaction logic for TopLinePointPropertyView.xaml
	/// </summary>
	public partial class TopLinePointPropertyView : Window
	{
		private static readonly ILog logger = LogManager.GetLogger(typeof(TopLinePointPropertyView));

		public TopLinePointPropertyView(Stage stage, TopLinePart topLinePart, PointXZ point)
		{
			InitializeComponent();
			(DataContext as TopLinePointPropertyViewModel).View = this;
			(DataContext as TopLinePointPropertyViewModel).Init(stage, topLinePart, point);
		}

		public void Destroy()
		{
			(DataContext as TopLinePointPropertyViewModel).EventsUnregistration();
			(DataContext as TopLinePointPropertyViewModel).View = null;
			DataContext = null;
		}
	}
}
