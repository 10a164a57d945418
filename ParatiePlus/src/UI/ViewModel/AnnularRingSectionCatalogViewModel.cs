/*
 * Lets the user edit the catalog of annular ring sections in a dialog and commit the whole list as
 * one action. Init loads the sections from the annular ring service, and the I-beam and C-beam
 * profiles from the section service, into observable collections, then picks the selected section.
 * Add and Delete change only the in-memory list and the selection. Apply and OK pass the full list
 * to CommandManager as a ModifyAnnularRingSectionsListAction and then run the optional callback;
 * OK and Cancel also close the view. SetView runs Init before it stores the view.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using log4net.Repository.Hierarchy;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.ViewModel
{
    public class AnnularRingSectionCatalogViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// OK and Cancel close this dialog. The field is cleared before Close is called, so a
        /// second close request finds null and does nothing.
        /// </summary>
        private AnnularRingSectionCatalogView _view;
        /// <summary>
        /// Optional action run after every apply. SetCallback sets it, and null means nothing is
        /// notified.
        /// </summary>
        private Action callback;

        public const string AnnularRingSectionTOListPropertyName = "AnnularRingSectionTOList";
        private ObservableCollection<AnnularRingSectionTO> _AnnularRingSectionTOList = new ObservableCollection<AnnularRingSectionTO>();

        public const string AnnularRingSectionTOPropertyName = "AnnularRingSectionTO";
        private AnnularRingSectionTO _AnnularRingSectionTO = null;

        public const string AnnularRingSectionTypesPropertyName = "AnnularRingSectionTypes";

        public const string SteelProfileHListPropertyName = "SteelProfileHList";
        private ObservableCollection<BeamSection> _steelProfileHList = new ObservableCollection<BeamSection>();

        public const string SteelProfileCListPropertyName = "SteelProfileCList";
        private ObservableCollection<BeamSection> _steelProfileCList = new ObservableCollection<BeamSection>();

        private RelayCommand _addAnnularRingSectionCommand;
        private RelayCommand _deleteAnnularRingSectionCommand;
        private RelayCommand _okCommand;
        private RelayCommand _applyCommand;
        private RelayCommand _cancelCommand;

        public AnnularRingSectionCatalogViewModel()
        {
        }

        /// <summary>
        /// Init runs before the view is stored. A null argument selects the first loaded section.
        /// </summary>
        public void SetView(AnnularRingSectionCatalogView view, AnnularRingSectionTO annularRingSectionTO)
        {
            Init(annularRingSectionTO);
            _view = view;
        }

        public void SetCallback(Action callback)
        {
            this.callback = callback;
        }


        public void Init(AnnularRingSectionTO annularRingSectionTO)
        {
            AnnularRingSectionTO = null;

            // The sections come from the annular ring service, wrapped as transfer objects. A null
            // list gives an empty collection.
            List<AnnularRingSectionTO> annularRingsList = AnnularRingSectionTO.CreateTOList(ServiceLocator.AnnularRingService.GetAnnularRingSections());
            ObservableCollection<AnnularRingSectionTO> annularRingObservableCollection = new ObservableCollection<AnnularRingSectionTO>();
            if (annularRingsList != null)
            {
                foreach (AnnularRingSectionTO item in annularRingsList)
                {
                    annularRingObservableCollection.Add(item);
                }
            }

            // With no requested section and at least one loaded, the first is chosen: three loaded
            // and null passed selects index 0. Otherwise the requested section is looked up with
            // IndexOf. If it is absent, or the list is empty, the selection is left as it was.
            if (annularRingObservableCollection.Count > 0 && annularRingSectionTO == null)
            {
                AnnularRingSectionTO = annularRingObservableCollection[0];
            }
            else
            {
                int index = annularRingObservableCollection.IndexOf(annularRingSectionTO);
                if (index != -1)
                {
                    // The collection's own element at the found index is selected, not the
                    // argument that was passed in.
                    AnnularRingSectionTO = annularRingObservableCollection[index];
                }
            }

            List<BeamSection> ibeamList = ServiceLocator.SectionService.GetIBeamSectionsList();
            ObservableCollection<BeamSection> ibeamObservableCollection = new ObservableCollection<BeamSection>();
            if (ibeamList != null)
            {
                foreach (BeamSection item in ibeamList)
                {
                    ibeamObservableCollection.Add(item);
                }
            }

            List<BeamSection> cbeamList = ServiceLocator.SectionService.GetCBeamSectionsList();
            ObservableCollection<BeamSection> cbeamObservableCollection = new ObservableCollection<BeamSection>();
            if (cbeamList != null)
            {
                foreach (BeamSection item in cbeamList)
                {
                    cbeamObservableCollection.Add(item);
                }
            }

            // All three collections are filled completely before being assigned, so each property
            // is set once per Init.
            AnnularRingSectionTOList = annularRingObservableCollection;
            SteelProfileHList = ibeamObservableCollection;
            SteelProfileCList = cbeamObservableCollection;
        }


        public ObservableCollection<AnnularRingSectionTO> AnnularRingSectionTOList
        {
            get
            {
                return _AnnularRingSectionTOList;
            }
            set
            {
                Set(AnnularRingSectionTOListPropertyName, ref _AnnularRingSectionTOList, value);
            }
        }

        public AnnularRingSectionTO AnnularRingSectionTO
        {
            get
            {
                return _AnnularRingSectionTO;
            }
            set
            {
                // Null is ignored, so once a section is selected this property can never clear the
                // selection.
                if (value == null)
                    return;

                // Reads SteelProfile and discards the value, so its getter runs before the new
                // selection is stored.
                _ = value.SteelProfile;
                Set(AnnularRingSectionTOPropertyName, ref _AnnularRingSectionTO, value);
            }
        }

        public List<AnnularRingSectionTypeEnum> AnnularRingSectionTypes
        {
            get
            {
                // Asked of the section service on every read; nothing is cached here.
                return ServiceLocator.SectionService.GetAnnularRingSectionTypes();
            }
        }

        public ObservableCollection<BeamSection> SteelProfileHList
        {
            get
            {
                return _steelProfileHList;
            }
            set
            {
                Set(SteelProfileHListPropertyName, ref _steelProfileHList, value);
            }
        }

        public ObservableCollection<BeamSection> SteelProfileCList
        {
            get
            {
                return _steelProfileCList;
            }
            set
            {
                Set(SteelProfileCListPropertyName, ref _steelProfileCList, value);
            }
        }

        public RelayCommand AddAnnularRingSectionCommand
        {
            get
            {
                return _addAnnularRingSectionCommand
                    ?? (_addAnnularRingSectionCommand = new RelayCommand(ExecuteAddAnnularRingSectionCommand));
            }
        }

        private void ExecuteAddAnnularRingSectionCommand()
        {
            logger.Debug("ExecuteAddAnnularRingSectionCommand");

            // Each new section gets a fresh GUID, the placeholder name and no materials. It is
            // appended and selected, and nothing reaches the model until Apply or OK.
            AnnularRingSectionTO newAnnularRingSection = new AnnularRingSectionTO(GuidGenerator.GenerateNewGuid());
            if (AnnularRingSectionTOList.Count > 0)
            {
                newAnnularRingSection.Name = "name";
                newAnnularRingSection.ConcreteMaterial = null;
                newAnnularRingSection.SteelMaterial = null;
            }
            else
            {
                newAnnularRingSection.Name = "name";
                newAnnularRingSection.ConcreteMaterial = null;
                newAnnularRingSection.SteelMaterial = null;
            }

            AnnularRingSectionTOList.Add(newAnnularRingSection);
            AnnularRingSectionTO = newAnnularRingSection;
        }

        public RelayCommand DeleteAnnularRingSectionCommand
        {
            get
            {
                return _deleteAnnularRingSectionCommand
                    ?? (_deleteAnnularRingSectionCommand = new RelayCommand(ExecuteDeleteAnnularRingSectionCommand));
            }
        }

        private void ExecuteDeleteAnnularRingSectionCommand()
        {
            logger.Debug("ExecuteDeleteAnnularRingSectionCommand");

            // Deleting the only section is refused with a warning, so this command never empties
            // the list. With two or more, the selected section is removed; for example, three
            // sections become two.
            if (AnnularRingSectionTOList != null && AnnularRingSectionTOList.Count == 1)
            {
                string message = WallSectionsCatalogRes.Message_DeleteWarningMessage;
                string caption = WallSectionsCatalogRes.Message_DeleteWarningCaption;
                System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                if (AnnularRingSectionTO != null)
                {
                    // After removal the first remaining section is selected, because the
                    // setter refuses null.
                    AnnularRingSectionTOList.Remove(AnnularRingSectionTO);
                    if (AnnularRingSectionTOList.Count > 0)
                    {
                        AnnularRingSectionTO = AnnularRingSectionTOList[0];
                    }
                }
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // Applies first, so the view is closed only after the action is registered and the
            // callback has run.
            ApplyModification();
            AnnularRingSectionCatalogView view = _view;
            _view = null;
            view?.Close();
        }

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Applies without closing, so the user can keep editing after committing.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            ApplyModification();
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            // Closes without applying, so sections added or deleted since the last apply are never
            // registered.
            AnnularRingSectionCatalogView view = _view;
            _view = null;
            view?.Close();
        }

        private void ApplyModification()
        {
            logger.Debug("Applying AnnularRing section modifications");
            // The action receives the entire current list, not only the changes. The callback runs
            // after registration, so listeners are notified once the request has been made.
            CommandManager.RegisterActionRequest(new ModifyAnnularRingSectionsListAction(AnnularRingSectionTOList));
            if (callback != null)
            {
                callback();
            }
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(AnnularRingSectionCatalogViewModel));
    }
}
