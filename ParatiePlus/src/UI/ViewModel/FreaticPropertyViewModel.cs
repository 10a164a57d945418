/*
 * Edits one water line. Init keeps the original Water, copies it into WaterTO, looks up the stage
 * that owns the line and sets TwoWalls from that stage's design section. Apply registers a
 * ModifyWaterTOAction for the transfer object and stage, then sends a MODIFY event asking for
 * boundary conditions to be shown. OK also copies the filtration property back in one case, sets
 * DialogResult and closes, while Cancel only closes.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class FreaticPropertyViewModel : MvvmlightCompatViewModel
    {
        private Water originalWater;

        private FreaticPropertyView _view;

        #region Constructors

        public FreaticPropertyViewModel()
        {
            Console.WriteLine($"******************* CONSTR {GetType().Name}()");
        }

        ~FreaticPropertyViewModel()
        {
            Console.WriteLine($"******************* DESTR {GetType().Name}()");
        }
        /// <summary>
        /// The lookup must return a stage with a parent design section, since Stage.Parent is read
        /// straight away.
        /// </summary>
        public void Init(Water water)
        {
            originalWater = water;
            WaterTO = WaterTO.CreateTO(water);
            Stage = ServiceLocator.WaterLineService.GetStageByWaterLineId(water.Id);
            DesignSection designSection = Stage.Parent;

            // TwoWalls is true only when both walls exist and are enabled. For example, an enabled
            // left wall with a disabled right wall gives false.
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled
                && designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                TwoWalls = true;
            }
            else
            {
                TwoWalls = false;
            }
        }
        #endregion

        #region Properties
        public FreaticPropertyView View
        {
            get => _view;
            set => _view = value;
        }

        public const string _stagePropertyName = "Stage";
        private Stage _stage;

        public Stage Stage
        {
            get
            {
                return _stage;
            }

            set
            {
                Set<Stage>(_stagePropertyName, ref _stage, value);
            }
        }

        private const string _waterTOPropertyName = "WaterTO";
        private WaterTO _waterTO;

        public WaterTO WaterTO
        {
            get
            {
                return _waterTO;
            }

            set
            {
                Set<WaterTO>(_waterTOPropertyName, ref _waterTO, value);
            }
        }

        public const string TwoWallsPropertyName = "TwoWalls";
        private bool _twoWalls;
        public bool TwoWalls
        {
            get
            {
                return _twoWalls;
            }

            set
            {
                Set(TwoWallsPropertyName, ref _twoWalls, value, false);
            }
        }

        #endregion

        #region Commands
        private static readonly ILog logger = LogManager.GetLogger(typeof(FreaticPropertyViewModel));

        // OK
        private RelayCommand _okCommand;
        public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            ApplyModification();
            // Only when the Water passed to Init is itself a WaterTO instance is its
            // FiltrationProperty overwritten from the edited copy.
            if (originalWater is WaterTO)
            {
                originalWater.FiltrationProperty = WaterTO.FiltrationProperty;
            }

            // A caller that opened the view as a dialog sees true only from OK; Cancel closes
            // without setting it.
            View.DialogResult = true;
            Close();
        }

        // applica
        private RelayCommand _applyCommand;

        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand =>
        _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));

        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }

        // Anulla
        private RelayCommand _cancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand =>
        _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));

        private void ExecuteCancelCommand()
        {
            Close();
        }
        #endregion

        #region Methods
        public void Close()
        {
            this.View.Close();
            this.View = null;
        }

        /// <summary>
        /// The request event goes out after the action is registered. It reaches any receiver of
        /// Event&lt;UserRequestTO&gt; on the default WeakReferenceMessenger, both on Apply and on
        /// OK.
        /// </summary>
        private void ApplyModification()
        {
            CommandManager.RegisterActionRequest(new ModifyWaterTOAction(_waterTO, _stage));
            logger.Debug($"EVENT SND - UserRequestTO (SHOW_BOUNDARY_CONDITIONS) - MODIFY");
            WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<UserRequestTO>(EventType.MODIFY, new UserRequestTO(UserRequestTypeEnum.SHOW_BOUNDARY_CONDITIONS)));
        }

        private bool CheckIfCanCommit()
        {
            return true;
        }
        #endregion
    }
}
