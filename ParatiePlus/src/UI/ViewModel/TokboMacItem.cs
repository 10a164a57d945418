/*
 * Holds one sensor's MAC address and a visibility flag that a view can bind to, such as a
 * checkbox. Only changes to IsVisible raise PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ParatiePlus.UI.ViewModel
{
    public class TokboMacItem : INotifyPropertyChanged
    {
        public string MacAddress { get; }

        private bool _isVisible;
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                // Setting the same value again raises no event, so listeners rebuild only on a
                // real toggle.
                if (_isVisible == value) return;
                _isVisible = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsVisible)));
            }
        }

        public TokboMacItem(string macAddress, bool isVisible)
        {
            MacAddress = macAddress;
            // Sets the backing field directly, so no PropertyChanged event fires while the item is
            // built.
            _isVisible = isVisible;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
