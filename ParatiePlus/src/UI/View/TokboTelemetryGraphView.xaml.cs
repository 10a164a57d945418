/*
 * Window that hosts the TOKBO telemetry plot with a view model as its DataContext; its reset
 * button restores every axis of the plot's model and redraws without updating data.
 */
using ParatiePlus.UI.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.View
{
	/// <summary>
	/// Vista grafico telemetrica TOKBO
	/// </summary>
	public partial class TokboTelemetryGraphView : Window
	{
		public TokboTelemetryGraphView()
		{
			InitializeComponent();
		}

		public TokboTelemetryGraphView(TokboTelemetryGraphViewModel vm)
		{
			InitializeComponent();
			DataContext = vm;
		}

		private void ResetView_Click(object sender, RoutedEventArgs e)
		{
			var model = TelemetryPlot?.Model;

			if (model == null)
			{
				return;
			}

			model.ResetAllAxes();
			model.InvalidatePlot(false);
		}
	}
}
