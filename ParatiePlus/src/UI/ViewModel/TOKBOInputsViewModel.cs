using ParatiePlus.UI.TokboAPIkeyVMhelpers;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model of the TOKBO telemetry date-range dialog of a tieback: fetches the telemetry of
    /// the tieback's sensor for the chosen days and opens the chart on the file obtained.
    /// </summary>
    public class TOKBOInputsViewModel : MvvmlightCompatViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TOKBOInputsViewModel));

        private const string ApiKeyFilePath = @"C:\ProgramData\ParatiePlus\Tokbo\apikey.txt";

        public TieBackTO TieBackTO { get; }

        public TOKBOInputsViewModel(TieBackTO tieBackTO)
        {
            TieBackTO = tieBackTO;
        }

        /// <summary>
        /// Runs the Tokbo agent off the UI thread for the tieback's sensor and returns the path of
        /// the telemetry json it wrote, or null when there is no key or no sensor.
        /// </summary>
        public async Task<string> PrepareTelemetryJsonAsync(DateTime start, DateTime end)
        {
            string apiKey = APIKeyProvider.Get(ApiKeyFilePath);
            // The sensor is the tieback's own MAC address, else the first of the sensors ticked for it.
            string macAddress = string.IsNullOrWhiteSpace(TieBackTO?.MacAddress) ? TieBackTO?.CurrentMacAddressList?.FirstOrDefault() : TieBackTO.MacAddress;
            if (string.IsNullOrWhiteSpace(apiKey) || string.IsNullOrWhiteSpace(macAddress))
            {
                return null;
            }
            return await Task.Run(() => TokboAgentRunner.DownloadTelemetry(apiKey, macAddress, start, end));
        }

        /// <summary>
        /// Opens the telemetry chart of the given json file over the owner window; false when the
        /// file gives no chart.
        /// </summary>
        public bool OpenGraph(string jsonPath, Window owner)
        {
            try
            {
                var view = new TokboTelemetryGraphView(new TokboTelemetryGraphViewModel(jsonPath)) { Owner = owner };
                view.Show();
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("OpenGraph", ex);
                return false;
            }
        }
    }
}
