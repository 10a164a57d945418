using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model of the TOKBO chart window opened on a telemetry file with a chosen set of
    /// sensors: the chart itself is the telemetry graph view model, with only those sensors shown.
    /// </summary>
    public class TokboGraphViewModel : MvvmlightCompatViewModel
    {
        public const string TelemetryPropertyName = "Telemetry";
        private TokboTelemetryGraphViewModel _telemetry;
        public TokboTelemetryGraphViewModel Telemetry
        {
            get => _telemetry;
            set => Set(TelemetryPropertyName, ref _telemetry, value);
        }

        public void Initialize(IEnumerable<string> selectedMacs, string path)
        {
            var telemetry = new TokboTelemetryGraphViewModel(path);
            var selected = new HashSet<string>(selectedMacs ?? Enumerable.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            foreach (var item in telemetry.MacItems)
            {
                item.IsVisible = selected.Contains(item.MacAddress);
            }
            Telemetry = telemetry;
        }
    }
}
