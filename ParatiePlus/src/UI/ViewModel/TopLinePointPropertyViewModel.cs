/*
 * Backs a dialog that edits one point of a top line part. Init copies the chosen point into
 * PointTO for binding and records where that point sits in the part's point list. That position
 * and the part are used both to validate the edit and to commit it. Ok and Apply run
 * CheckIfCanCommit and then register a ModifyTopLinePartPointAction with the CommandManager; Ok
 * also closes the view, while Cancel closes it without registering anything. View must be set
 * before Ok or Cancel runs, since both call Close on it.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Linq;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public class TopLinePointPropertyViewModel : MvvmlightCompatViewModel
    {
        #region Private Fields
        private static readonly ILog logger = LogManager.GetLogger(typeof(TopLinePointPropertyViewModel));

        private TopLinePointPropertyView _view;

        public const string PointTOPropertyName = "PointTO";
        private PointXZ _pointTO = new PointXZ();

        public const string IsEdgePropertyName = "IsEdge";
        private bool _isEdge = false;

        private Stage currentStage;
        private TopLinePart topLinePart;
        private PointXZ oldPoint;
        /// <summary>
        /// Position of the edited point in topLinePart.Points, or -1 before Init runs. Position
        /// zero or the last position marks an end point, which skips the neighbour X check in
        /// CheckIfCanCommit.
        /// </summary>
        private int index = -1;
        #endregion
        #region Relay Commands Fields
        RelayCommand _okCommand;
        RelayCommand _applyCommand;
        RelayCommand _cancelCommand;
        #endregion

        #region Constructor, Destructor
        public TopLinePointPropertyViewModel ()
        {
            Console.WriteLine("******************* CONSTR TopLinePointPropertyViewModel()");
            // Events Registration
            EventsRegistration();
        }
        ~TopLinePointPropertyViewModel ()
        {
            Console.WriteLine("******************* DESTR TopLinePointPropertyViewModel()");
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Must run before any command, because validation and the commit read the stage, part and
        /// index stored here. IndexOf looks the argument up in topLinePart.Points, so the point
        /// passed should be the list entry being edited.
        /// </summary>
        public void Init(Stage stage, TopLinePart topLinePart, PointXZ point)
        {
            this.currentStage = stage;
            this.topLinePart = topLinePart;
            // PointTO is a new PointXZ instance built from the argument, so the dialog edits this
            // instance and not the list entry until the modification action is registered.
            this.PointTO = new PointXZ(point);
            this.oldPoint = new PointXZ(point);
            this.index = this.topLinePart.Points.IndexOf(point);

            // An end point is one at index 0 or at Count - 1; in a part with a single point, both
            // conditions hold.
            if (index == 0 || index == this.topLinePart.Points.Count - 1)
            {
                this.IsEdge = true;
                RaisePropertyChanged(IsEdgePropertyName);
            }
                        
            
        }

        public TopLinePointPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }
        public PointXZ PointTO
        {
            get
            {
                return _pointTO;
            }

            set
            {
                Set(PointTOPropertyName, ref _pointTO, value);                
            }
        }

        public bool IsEdge
        {
            get
            {
                return _isEdge;
            }

            set
            {
                Set(IsEdgePropertyName, ref _isEdge, value);            
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Set all event registration
        /// </summary>
        private void EventsRegistration()
        {
            // Registers this instance with the default messenger for Event<Stage> messages;
            // EventsUnregistration removes that registration.
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, StageEventHandler);
        }

        /// <summary>
        /// Remove all event registration
        /// </summary>
        public void EventsUnregistration()
        {
            WeakReferenceMessenger.Default.Unregister<Event<Stage>>(this);
        }

        /// <summary>
        /// Handle events from Stage modifications
        /// </summary>
        /// <param name="recipient"></param>
        /// <param name="e"></param>
        private void StageEventHandler(object recipient, Event<Stage> e)
        {
            // SET_CURRENT only writes a debug log; every other event type is ignored.
            switch (e.Type)
            {
                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - Stage - SET_CURRENT ...............DesignSectionPropertyViewModel " + GetHashCode());

                    break;
                default:
                    // do nothing
                    break;
            }
        }
        #endregion
        #region Commands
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
            if (CheckIfCanCommit())
            {
                ApplyModification();
                // The view is closed only after the check passes; on failure the message box has
                // already been shown and the dialog stays open.
                this._view.Close();
            }

        }

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            if (CheckIfCanCommit())
            {
                ApplyModification();                
            }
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
            this._view.Close();
            // After the reference is cleared, a later Ok or Cancel on this instance needs View to
            // be set again.
            this._view = null;
        }


        /// <summary>
        /// Passes the part, the stored index and the edited PointTO to a
        /// ModifyTopLinePartPointAction and registers it through
        /// CommandManager.RegisterActionRequest; the point list is not written here.
        /// </summary>
        private void ApplyModification()
        {
            // Command
            CommandManager.RegisterActionRequest(new ModifyTopLinePartPointAction(topLinePart, index, PointTO));
        }

        /// <summary>
        /// Shows a message and returns false at the first rule that fails. An interior point must
        /// keep its X between its neighbours' X, bounds included: with neighbours at X 2 and 5, X 5
        /// passes and X 6 fails. Every point, end points included, must have a Z from ZMin to ZMax
        /// of the stage's parent, bounds included.
        /// </summary>
        private bool CheckIfCanCommit()
        {
            if (this.index > 0 && this.index < this.topLinePart.Points.Count - 1)
            {
                PointXZ prevPoint = this.topLinePart.Points[this.index - 1];
                PointXZ nextPoint = this.topLinePart.Points[this.index + 1];
                
                if (this.PointTO.X < prevPoint.X || this.PointTO.X > nextPoint.X)
                {
                    MessageBox.Show(TopLinePointPropertyRes.WrongPoints_Message, TopLinePointPropertyRes.WrongPoints_Caption);
                    return false;
                }
            }
            
            if (this.PointTO.Z > this.currentStage.Parent.ZMax || this.PointTO.Z < this.currentStage.Parent.ZMin )
            {
                MessageBox.Show(TopLinePointPropertyRes.WrongExtension_Message, TopLinePointPropertyRes.WrongPoints_Caption);
                return false;
            }

            return true;
        }

        #endregion
    }
}
