/*
 * Keeps a list of the active design assumptions in the current stage's design section and tracks
 * which one is selected. A newly selected assumption is pushed to the application service as the
 * current one. Assigning View calls Init, which registers handlers with the default weak-reference
 * messenger. From then on, stage SET_CURRENT and design-assumption MODIFY events rebuild the list,
 * and design-assumption SET_CURRENT syncs the selection from the application service. Analysis and
 * verification events disable the view while a run is in progress and re-enable it through the
 * view's dispatcher afterwards.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace ParatiePlus.UI.ViewModel
{
    public class DesignAssumptionToolViewModel : MvvmlightCompatViewModel
    {
        #region | Inner variables |

        /// <summary>
        /// The view whose IsEnabled is toggled during runs; assigning it is what subscribes this
        /// instance to events.
        /// </summary>
        private DesignAssumptionToolView _view;

        #region ContainerList

        public const string DesignAssumptionTOListPropertyName = "DesignAssumptionTOList";
        private ObservableCollection<DesignAssumptionTO> _designAssumptionTOList;

        #endregion ContainerList

        #region Current

        public const string DesignAssumptionTOPropertyName = "DesignAssumptionTO";

        private DesignAssumptionTO _designAssumptionTO;

        #endregion Current

        #region Other

        public const string StagePropertyName = "Stage";
        private Stage _stage;

        #endregion Other

        #region Delegates

        /// <summary>
        /// Signature used to marshal EnableViewThreadSafe onto the view's dispatcher thread.
        /// </summary>
        public delegate void EnableViewThreadSafeCallback(bool enable);

        #endregion Delegates

        #endregion Inner variables

        #region | Constructors |

        static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DesignAssumptionToolViewModel));

        public DesignAssumptionToolViewModel()
        {
        }

        /// <summary>
        /// Assign View only once, since the messenger throws when the same recipient registers
        /// twice for a message type.
        /// </summary>
        public void Init()
        {
            EventsRegistration();
        }

        #endregion Constructors

        #region | Properties |

        public DesignAssumptionToolView View
        {
            get
            {
                return this._view;
            }
            set
            {
                this._view = value;
                Init();
            }
        }

        public ObservableCollection<DesignAssumptionTO> DesignAssumptionTOList
        {
            get
            {
                return _designAssumptionTOList;
            }
            set
            {
                Set(DesignAssumptionTOListPropertyName, ref _designAssumptionTOList, value);
            }
        }

        public DesignAssumptionTO DesignAssumptionTO
        {
            get
            {
                return this._designAssumptionTO;
            }
            // Setting null clears the selection but leaves the application service's current
            // design assumption untouched.
            set
            {
                // Starts true so that a first selection, where the old value is null, always
                // updates the service.
                bool applyChanges = true;
                if (value != null && _designAssumptionTO != null)
                {
                    // For example, old Id 5 and new Id 5 gives false: the field is still replaced,
                    // but no lookup or service update follows.
                    applyChanges = value.Id != this._designAssumptionTO.Id;
                }
                Set(DesignAssumptionTOPropertyName, ref _designAssumptionTO, value);
                if (value != null && applyChanges)
                {
                    DesignAssumption designAssumption = ServiceLocator.DesignAssumptionService.GetById(value.Id);
                    ServiceLocator.ApplicationService.CurrentDesignAssumption = designAssumption;
                }
            }
        }

        public Stage Stage
        {
            get
            {
                return this._stage;
            }
            set
            {
                this._stage = value;
                this.RaisePropertyChanged(StagePropertyName);
            }
        }

        #endregion Properties

        #region | Events |

        /// <summary>
        /// Only SET_CURRENT matters; the stage must be stored before rebuilding, because the
        /// rebuild reads Stage.Parent.
        /// </summary>
        private void StageEventHandler(Object recipient, ParatiePlus.Event.Event<Stage> e)
        {
            if (e.Type == EventType.SET_CURRENT)
            {
                logger.Debug($"EVENT RCV - StageEventHandler - {e.Type}");
                Stage = e.Target;
                UpdateDesignAssumptionTOList();
            }
        }

        private void AnalysisEventHandler(Object recipient, AnalysisEvent<AnalysisMessageTO> e)
        {
            switch (e.Type)
            {
                // START disables input; every terminating type below restores it.
                case AnalysisEventType.START:
                    // Inibire input dell'utente
                    EnableView(false);
                    break;

                case AnalysisEventType.FINISH:
                case AnalysisEventType.FINISH_WITH_ERRORS:
                case AnalysisEventType.ABORT:
                    // Ripristinare input dell'utente
                    EnableView(true);
                    break;
            }
        }

        private void VerificationEventHandler(Object recipient, VerificationEvent<VerificationMessageTO> e)
        {
            switch (e.Type)
            {
                case VerificationEventType.START:
                    // Inibire input dell'utente
                    EnableView(false);
                    break;

                case VerificationEventType.FINISH:
                case VerificationEventType.FINISH_WITH_ERRORS:
                case VerificationEventType.ABORT:
                    // Ripristinare input dell'utente
                    EnableView(true);
                    break;
            }
        }

        private void DesignAssumptionEventHandler(Object recipient, ParatiePlus.Event.Event<DesignAssumption> e)
        {
            switch (e.Type)
            {
                case EventType.MODIFY:
                    logger.Debug($"EVENT RCV - DesignAssumptionEventHandler - {e.Type}");
                    UpdateDesignAssumptionTOList();
                    break;

                // The comparison and reassignment only happen when something is already selected,
                // so with no selection this event changes nothing.
                case EventType.SET_CURRENT:
                    logger.Debug($"EVENT RCV - DesignAssumptionEventHandler - {e.Type}");
                    if (ServiceLocator.ApplicationService.CurrentDesignAssumption != null)
                    {
                        DesignAssumptionTO designAssumptionTO = DesignAssumptionTO.CreateTO(ServiceLocator.ApplicationService.CurrentDesignAssumption);
                        if (DesignAssumptionTO != null && designAssumptionTO.Id != DesignAssumptionTO.Id)
                        {
                            // Going through the property setter looks the assumption up by Id and
                            // sets it as current in the service again.
                            DesignAssumptionTO = designAssumptionTO;

                        }
                    }

                    break;
            }
        }

        private void DesignAssumptionListEventHandler(Object recipient, ParatiePlus.Event.Event<List<DesignAssumption>> e)
        {
            if (e.Type == EventType.MODIFY)
            {
                logger.Debug($"EVENT RCV - DesignAssumptionListEventHandler - {e.Type}");
                UpdateDesignAssumptionTOList();
            }
        }

        #endregion Events

        #region | Functions |

        /// <summary>
        /// The messenger holds weak references, so these subscriptions do not keep the view model
        /// alive on their own.
        /// </summary>
        private void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, StageEventHandler);
            WeakReferenceMessenger.Default.Register<Event<DesignAssumption>>(this, DesignAssumptionEventHandler);
            WeakReferenceMessenger.Default.Register<Event<List<DesignAssumption>>>(this, DesignAssumptionListEventHandler);
            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this, AnalysisEventHandler);
            WeakReferenceMessenger.Default.Register<VerificationEvent<VerificationMessageTO>>(this, VerificationEventHandler);
        }

        /// <summary>
        /// Rebuilds the list from the active assumptions of Stage.Parent and tries to keep the
        /// previous selection, falling back to the first entry. Stage must be non-null, so a MODIFY
        /// arriving before any stage SET_CURRENT would fail here.
        /// </summary>
        private void UpdateDesignAssumptionTOList()
        {
            DesignSection designSection = Stage.Parent;

            // The old selection is copied before the list is replaced so it can be matched
            // afterwards.
            DesignAssumptionTO designAssumptionTOToReselect = null !;
            if (DesignAssumptionTO != null)
            {
                designAssumptionTOToReselect = DesignAssumptionTO.Clone(DesignAssumptionTO);
            }

            // A fresh collection is assigned through the setter, raising one change notification;
            // the additions below notify through the collection itself.
            DesignAssumptionTOList = new ObservableCollection<DesignAssumptionTO>();
            if (designSection.DesignAssumptionList.Count > 0)
            {
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    // Inactive assumptions are skipped, so the list can end up empty even when the
                    // section has entries.
                    if (designAssumption.IsActive)
                    {
                        DesignAssumptionTOList.Add(DesignAssumptionTO.CreateTO(designAssumption));
                    }
                }
            }
            // With no active entries the selection is left as it was and is not cleared.
            if (DesignAssumptionTOList.Count > 0)
            {
                int indexDesignAssumptionTOToReselect = -1;
                if (designAssumptionTOToReselect != null)
                {
                    // IndexOf relies on the transfer object's equality; if the old selection is no
                    // longer present, the result is -1.
                    indexDesignAssumptionTOToReselect = DesignAssumptionTOList.IndexOf(designAssumptionTOToReselect);
                }
                // Clearing first makes the next assignment see a null old value, so applyChanges
                // stays true. Without this step, reselecting the same Id would not refresh the
                // service's current design assumption.
                DesignAssumptionTO = null!;
                if (indexDesignAssumptionTOToReselect == -1)
                {
                    indexDesignAssumptionTOToReselect = 0;
                }
                // For example, if Id 7 was selected and is at index 2 after the rebuild, index 2
                // is reselected and GetById(7) becomes current; if Id 7 is gone, index 0 is used.
                DesignAssumptionTO = DesignAssumptionTOList[indexDesignAssumptionTOToReselect];
            }
        }

        /// <summary>
        /// Dispatcher.Invoke runs the change synchronously on the view's UI thread, since events
        /// may arrive from another thread; the caller blocks until it completes.
        /// </summary>
        private void EnableView(bool enable)
        {
            this.View.Dispatcher.Invoke(new EnableViewThreadSafeCallback(this.EnableViewThreadSafe), new object[] { enable });
        }

        private void EnableViewThreadSafe(bool enable)
        {
            this.View.IsEnabled = enable;
        }

        #endregion Functions
    }
}
