/*
 * A view model deriving from MvvmlightCompatViewModel that adds only a class logger, with no
 * properties or commands.
 */
using System.Windows.Controls;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public class DrawingViewModel : MvvmlightCompatViewModel
	{
		/// <summary>
		/// The logger is named after the declaring type, found through reflection when the class is
		/// initialized.
		/// </summary>
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public DrawingViewModel()
		{
		}
	}
}
