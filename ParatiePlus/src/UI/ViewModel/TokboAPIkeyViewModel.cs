using CommunityToolkit.Mvvm.Input;
using System;
using System.IO;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model of the Tokbo API key dialog: shows the key stored in the key file that the
    /// project info and design section dialogs read, and writes the edited key back to it.
    /// </summary>
    public class TokboAPIkeyViewModel : MvvmlightCompatViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TokboAPIkeyViewModel));

        private const string ApiKeyFilePath = @"C:\ProgramData\ParatiePlus\Tokbo\apikey.txt";

        /// <summary>
        /// Set by the window, so the view model can close it without holding a reference to it.
        /// </summary>
        public Action CloseAction { get; set; }

        public TokboAPIkeyViewModel()
        {
            if (File.Exists(ApiKeyFilePath))
            {
                _apiKey = File.ReadAllText(ApiKeyFilePath).Trim();
            }
        }

        private string _apiKey = string.Empty;
        public string ApiKey
        {
            get => _apiKey;
            set => Set(nameof(ApiKey), ref _apiKey, value);
        }

        private RelayCommand _saveCommand;
        public RelayCommand SaveCommand => _saveCommand ??= new RelayCommand(ExecuteSaveCommand);
        private void ExecuteSaveCommand()
        {
            logger.Debug("ExecuteSaveCommand");
            Directory.CreateDirectory(Path.GetDirectoryName(ApiKeyFilePath));
            File.WriteAllText(ApiKeyFilePath, ApiKey?.Trim() ?? string.Empty);
            CloseAction?.Invoke();
        }

        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand => _cancelCommand ??= new RelayCommand(() => CloseAction?.Invoke());
    }
}
