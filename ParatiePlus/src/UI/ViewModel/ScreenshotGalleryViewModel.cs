/*
 * Backs a dialog that lists the stored screenshots for browsing and deletion. Init copies every
 * screenshot from ImageService into transfer objects and picks the selected one. Delete edits only
 * that in-memory list; Apply or OK convert the whole list back into model objects and hand it to
 * ImageService, so deletions persist only then. Cancel closes without saving, and setting View
 * hooks the Home key to reset the view's scale.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ParatiePlus.UI.ViewModel
{
    public class ScreenshotGalleryViewModel: MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ScreenshotGalleryViewModel));

        #region View
        private ScreenshotGalleryView _view;
        /// <summary>
        /// Write-only. Each assignment subscribes KeyDownHandler to the new view's KeyDown event,
        /// so assigning the same view twice subscribes it twice.
        /// </summary>
        public ScreenshotGalleryView View
        {
            set
            {
                _view = value;
                if (_view != null)
                {
                    _view.KeyDown += KeyDownHandler;
                }
            }
        }
        #endregion

        #region Public fields
        public ScreenshotGalleryViewModel()
        {
            // Init with no argument selects the first screenshot, or none when the list is empty.
            Init();
        }

        /// <summary>
        /// The <see cref="ScreenshotList" /> property's name.
        /// </summary>
        public const string ScreenshotListPropertyName = "ScreenshotList";

        /// <summary>
        /// Holds transfer objects, not model objects. Init replaces the whole collection, while
        /// Delete removes items from it in place.
        /// </summary>
        private ObservableCollection<ScreenshotTO> _screenshotList = new ObservableCollection<ScreenshotTO>();
        /// <summary>
        /// Sets and gets the ScreenshotList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<ScreenshotTO> ScreenshotList
        {
            get
            {
                return _screenshotList;
            }

            set
            {
                if (Set(ScreenshotListPropertyName, ref _screenshotList, value))
                {
                }
            }
        }

        /// <summary>
        /// The <see cref="SelectedScreenshot" /> property's name.
        /// </summary>
        public const string SelectedScreenshotPropertyName = "SelectedScreenshot";

        private ScreenshotTO _selectedScreenshot = null;
        /// <summary>
        /// Sets and gets the SelectedScreenshot property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ScreenshotTO SelectedScreenshot
        {
            get
            {
                return _selectedScreenshot;
            }

            set
            {
                if (Set(SelectedScreenshotPropertyName, ref _selectedScreenshot, value))
                {
                }
            }
        }
        #endregion

        #region Delete commands
        /// <summary>
        /// Delete the selected Screenshot
        /// </summary>
        private RelayCommand _deleteCommand;
        public RelayCommand DeleteCommand
        {
            get
            {
                return _deleteCommand
                    ?? (_deleteCommand =
                            new RelayCommand(ExecuteDeleteCommand));
            }
        }

        private void ExecuteDeleteCommand()
        {
            logger.Debug("ExecuteDeleteCommand");

            // The screenshot is removed from the bound list only; the store is unchanged until
            // Apply or OK.
            if (SelectedScreenshot == null) return;

            ScreenshotList.Remove(SelectedScreenshot);
        }
        #endregion

        #region OK command
        private RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand =
                        new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            // The list is applied before Close, so what is saved matches what the dialog showed.
            ApplyModification();

            _view.Close();
        }
        #endregion

        #region Apply command
        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand =
                        new RelayCommand(ExecuteApplyCommand));
            }
        }

        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");

            ApplyModification();
        }
        #endregion

        #region Cancel command
        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand =
                        new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            // Edits made to the list are not sent to ImageService, and _view is cleared after
            // closing.
            _view.Close();

            _view = null;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Fill Screenshot List
        /// </summary>
        public void Init(Screenshot currentScreenshot = null)
        {
            var screenshotMOList = ServiceLocator.ImageService.GetAllScreenshots();

            // This local shadows the field of the same name. The new collection is assigned
            // through the ScreenshotList property so that bindings are notified.
            ObservableCollection<ScreenshotTO> _screenshotList = new ObservableCollection<ScreenshotTO>();

            ScreenshotTO selectedScreenshot = null;

            foreach (Screenshot screenshot in screenshotMOList)
            {
                ScreenshotTO screenshotTO = ScreenshotTO.CreateTO(screenshot);
                _screenshotList.Add(screenshotTO);

                if (selectedScreenshot == null)
                {
                    // The first screenshot whose ID matches currentScreenshot is selected; with no
                    // currentScreenshot, the first one in the list wins. For example, IDs 4, 7 and
                    // 9 with currentScreenshot.ID 7 select the second entry, while an ID that is
                    // not in the list leaves the selection null.
                    if (currentScreenshot == null ||
                        (currentScreenshot != null &&
                         currentScreenshot.ID == screenshot.ID))
                        selectedScreenshot = screenshotTO;
                }
            }

            ScreenshotList = _screenshotList;
            SelectedScreenshot = selectedScreenshot;
        }

        /// <summary>
        /// Esegue la modifica dell'immagine selezionata
        /// </summary>
        private void ApplyModification()
        {
            // The full current list is sent, not a difference, so anything removed by Delete is
            // absent from what ModifyScreenshotList receives.
            List<Screenshot> newScreenshotList = new List<Screenshot>();

            foreach (ScreenshotTO screenshotTO in ScreenshotList)
            {
                newScreenshotList.Add(ScreenshotTO.CreateMO(screenshotTO));
            }

            ServiceLocator.ImageService.ModifyScreenshotList(newScreenshotList);
        }
        #endregion

        public void KeyDownHandler(object sender, KeyEventArgs e)
        {
            // Home resets the view's scale only while a screenshot is selected; all other keys are
            // ignored.
            if (e.Key == Key.Home && _selectedScreenshot != null)
            {
                _view.ResetScale();
            }
        }

    }
}
