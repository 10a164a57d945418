/*
 * A view-model for the dialog that edits the catalog of tieback sections. SetView binds the view
 * and calls Init, which loads the sections from the tieback service into an observable list and
 * picks the selected one. Add and delete change only that local list. Ok and Apply turn the whole
 * list into a ModifyTieBackSectionsListAction, register it with the command manager and then run
 * the optional callback, while Cancel closes without registering anything. Setting the selection
 * writes straight into the view's strand combo and radio buttons, and UpdateStrandArea recomputes
 * the area of the selected section.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using CommunityToolkit.Mvvm.Input;
using IRelayCommand = System.Windows.Input.ICommand;
using log4net;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Xml.Serialization;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// This class manage the logic of the tieback section catalog
    /// </summary>
    public class TieBackSectionCatalogViewModel : MvvmlightCompatViewModel
    {
        #region Constructors

        public TieBackSectionCatalogViewModel()
        {

        }

        /// <summary>
        /// Assigned by SetView and cleared by Cancel; the selection setter and UpdateStrandArea
        /// skip their view updates while it is null.
        /// </summary>
        private TieBackSectionCatalogView _view;

        private static readonly ILog logger = LogManager.GetLogger(typeof(TieBackSectionCatalogViewModel));

        /// <summary>
        /// Runs after every ApplyModification, from both Ok and Apply, but only if SetCallback was
        /// called first.
        /// </summary>
        private Action callback;

        #endregion

        #region public methods 

       /// <summary>
       /// The view is stored before Init so that the selection set inside Init can already fill the
       /// strand combo and call CheckRadio.
       /// </summary>
       public void SetView(TieBackSectionCatalogView view, TieBackSectionTO tiebackSectionTO)
        {
            _view = view;
            _view.DataContext = this;

            Init(tiebackSectionTO);
        }

        public void SetCallback(Action callback)
        {
            this.callback = callback;
        }

        /// <summary>
        /// Each call rebuilds the list from the service, so any local additions or deletions that
        /// were never applied are dropped.
        /// </summary>
        public void Init(TieBackSectionTO tiebackSectionTO)
        {
            List<TieBackSectionTO> newTO = TieBackSectionTO.CreateTOList(ServiceLocator.TieBackService.GetTieBackSections());

            TieBackSectionTOList = new ObservableCollection<TieBackSectionTO>();
            if(newTO != null)
            {
                foreach (TieBackSectionTO to in newTO)
                {
                    TieBackSectionTOList.Add(to);
                }
            }

            // With sections present and no requested section, the first one is selected.
            if(TieBackSectionTOList.Count > 0 && tiebackSectionTO == null)
            {
                TieBackSectionTO = TieBackSectionTOList[0];
            }
            else {
                // IndexOf uses the list's equality check against the freshly created TOs; when
                // nothing matches, including an empty list with a null argument (IndexOf(null)
                // gives -1), the previous selection is kept.
                int index = TieBackSectionTOList.IndexOf(tiebackSectionTO);
                if(index != -1)
                {
                    TieBackSectionTO = TieBackSectionTOList[index];
                }
            }
        }

        #endregion

        #region properties

        public const string TieBackSectionTOListPropertyName = "TieBackSectionTOList";
        private ObservableCollection<TieBackSectionTO> _tieBackSectionTOList = new ObservableCollection<TieBackSectionTO>();
        public ObservableCollection<TieBackSectionTO> TieBackSectionTOList
        {
            get
            {
                return _tieBackSectionTOList;
            }

            set
            {
                Set<ObservableCollection<TieBackSectionTO>>(TieBackSectionTOListPropertyName, ref _tieBackSectionTOList, value, false);
            }
        }

        public const string TieBackSectionTOPropertyName = "TieBackSectionTO";
        private TieBackSectionTO _tieBackSectionTO;
        public TieBackSectionTO TieBackSectionTO
        {
            get
            {
                return _tieBackSectionTO;
            }

            set
            {
                // The combo text is written directly after notification: it shows the diameter
                // name, or an empty string when there is no selection or no diameter, and
                // CheckRadio then syncs the radio buttons.
                Set(TieBackSectionTOPropertyName, ref _tieBackSectionTO, value, false);

                if (_view != null)
                {
                    _view.Strand_Combo.Text = _tieBackSectionTO != null && _tieBackSectionTO.StrandBarDiameter != null ? _tieBackSectionTO.StrandBarDiameter.Name : string.Empty;
                    _view.CheckRadio();
                }
            }
        }

        #endregion

        #region commands handling

        private RelayCommand _addTieBackSectionCommand;

        public RelayCommand AddTieBackSectionCommand
        {
            get
            {
                return _addTieBackSectionCommand ?? (_addTieBackSectionCommand = new RelayCommand(ExecuteAddTieBackSectionCommand));
            }
        }

        private void ExecuteAddTieBackSectionCommand()
        {
            logger.Debug("ExecuteAddTieBackSectionCommand");

            // Each new section gets a fresh guid as its identity.
            TieBackSectionTO newTie = new TieBackSectionTO(GuidGenerator.GenerateNewGuid());


            // Both branches set the same defaults, so a new section always starts named "name",
            // with no materials and an area of 0.5, whether or not the list is empty.
            if (TieBackSectionTOList.Count > 0)
            {
                // Default properties values

                newTie.Name = "name";
                newTie.GroutConcreteMaterial = null;
                newTie.StrandRebarMaterial = null;
                newTie.StrandArea = new PhysicalArea(0.5);
            }
            else
            {
                newTie.Name = "name";
                newTie.GroutConcreteMaterial = null;
                newTie.StrandRebarMaterial = null;
                newTie.StrandArea = new PhysicalArea(0.5);
            }

            // The new section is added and then selected, and that selection refreshes the combo
            // and radio buttons through the setter.
            TieBackSectionTOList.Add(newTie);
            TieBackSectionTO = newTie;
        }

        private RelayCommand _deleteTieBackSectionCommand;

        public RelayCommand DeleteTieBackSectionCommand
        {
            get
            {
                return _deleteTieBackSectionCommand ?? (_deleteTieBackSectionCommand = new RelayCommand(ExecuteDeleteTieBackSectionCommand));
            }
        }

        private void ExecuteDeleteTieBackSectionCommand()
        {
            logger.Debug("ExecuteDeleteTieBackSectionCommand");

            // The last remaining section can never be deleted; only a warning is shown.
            if (TieBackSectionTOList != null && TieBackSectionTOList.Count == 1)
            {
                string message = WallSectionsCatalogRes.Message_DeleteWarningMessage;
                string caption = WallSectionsCatalogRes.Message_DeleteWarningCaption;
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (TieBackSectionTO == null)
            {
                return;
            }

            string caption2;
            // A section that the current project still uses, as judged by ModelAnalyzer, is not
            // removed.
            bool result = ModelAnalyzer.IsCurrentlyUsed(TieBackSectionTO, ServiceLocator.MainModelService.GetProject()); 

            if(result == true)
            {
                caption2 = WallSectionsCatalogRes.Message_DeleteWarningCaption;
                MessageBox.Show(WallSectionsCatalogRes.Delete_currentlyUsed, caption2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            caption2 = WallSectionsCatalogRes.Message_DeleteWarningCaption;
            // Confirmation removes the section only from the local list; the project changes only
            // when Ok or Apply registers the list.
            if (MessageBox.Show(WallSectionsCatalogRes.Delete_confirmation, caption2, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (TieBackSectionTO != null)
                {
                    TieBackSectionTOList.Remove(TieBackSectionTO);

                    // After removal the last item is selected, e.g. deleting A from [A, B, C]
                    // leaves [B, C] and selects C.
                    if(TieBackSectionTOList.Count > 0 )
                    {
                        TieBackSectionTO = TieBackSectionTOList[TieBackSectionTOList.Count - 1];
                    }
                    else
                    {
                        TieBackSectionTO = null;
                    }
                }
            }
        }

        private RelayCommand _okCommand;

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            // Apply first, so the action is registered before the window closes.
            ApplyModification();
            _view.Close();
        }

        private RelayCommand _applyCommand;

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");

            ApplyModification();
        }

        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            // Nothing is registered, so the local edits are discarded; clearing _view stops later
            // selection changes from touching the closed window.
            _view.Close();
            _view = null;
        }

        private void ApplyModification()
        {
            logger.Debug("Applying tieBack section modifications");

            // The entire current list, including sections added or removed since the last apply,
            // goes into one registered action, and the callback runs only after that.
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyTieBackSectionsListAction(TieBackSectionTOList));

            if (callback != null)
            {
                callback();
            }
        }

        #endregion

        #region binding methods

        /// <summary>
        /// For STRANDS_BARS the area is one strand's area times BarNumber, e.g. 1.4 × 3 = 4.2. For
        /// SOLID_BARS it is π·d²/4 × BarNumber, e.g. d = 2 with one bar gives π. For other types,
        /// or when the diameter is null, the area is left as it was.
        /// </summary>
        public void UpdateStrandArea()
        {
            if (TieBackSectionTO != null)
            {
                if (TieBackSectionTO.TiebackSectionType == TiebackSectionTypeEnum.STRANDS_BARS && TieBackSectionTO.StrandBarDiameter != null)

                    TieBackSectionTO.StrandArea = new PhysicalArea(TieBackSectionTO.StrandBarDiameter.Area.Value.Value * TieBackSectionTO.BarNumber);

                if (TieBackSectionTO.TiebackSectionType == TiebackSectionTypeEnum.SOLID_BARS && TieBackSectionTO.SolidBarDiameter != null)

                    TieBackSectionTO.StrandArea = new PhysicalArea(Math.Pow(TieBackSectionTO.SolidBarDiameter.Diameter.Value.Value, 2) / 4.0 * TieBackSectionTO.BarNumber * Math.PI);        
            }

            if (_view != null)
            {
                // Forces Area_Txt to re-read its bound PhysicalBase value so that the recomputed
                // area appears in the text box.
                _view.Area_Txt.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
            }
        }

        #endregion

    }
}
