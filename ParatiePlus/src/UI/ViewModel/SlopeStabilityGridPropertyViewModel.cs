/*
 * Edits one polyline point grid in the current stage's slope-stability settings through a
 * PointGridTO that the window binds to. The caller sets View and PointIndex and then calls Init.
 * Init takes the grid at that index from the current stage and wraps it with PointGridTO.CreateTO.
 * Ok and Apply register a ModifyPointGridPropertyTOAction that carries the transfer object and the
 * same index, and Ok then closes the view. Cancel closes without registering any action.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Command;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using System;
using System.Windows;




namespace ParatiePlus.UI.ViewModel
{
    public class SlopeStabilityGridPropertyViewModel : MvvmlightCompatViewModel
    {
        public SlopeStabilityGridPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR SlopeStabilityGridPropertyViewModel()");
        }
        ~SlopeStabilityGridPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR SlopeStabilityGridPropertyViewModel()");
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityGridPropertyViewModel));
        private SlopeStabilityGridPropertyView _view;
        /// <summary>
        /// This is an index into the stage's PolylinePointGrids. It stays 0 until PointIndex is
        /// set, and it must be assigned before Init to pick any other grid.
        /// </summary>
        private int pointIndex;



        public void Init()
        {
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            // The grid is looked up in whichever stage is current at call time. ApplyModification
            // later passes the same pointIndex, so both steps refer to one list position.
            PointGridTO = PointGridTO.CreateTO(stage.SlopeStabilityAnalysisProperty.PolylinePointGrids[pointIndex]);
        }

        public SlopeStabilityGridPropertyView View { set { _view = value; } }

        public int PointIndex { set { pointIndex = value; } }

        public const string SlopeStabilityAnalysisPropertyTOPropertyName = "SlopeStabilityAnalysisPropertyTO";
        private SlopeStabilityAnalysisPropertyTO _slopeStabilityAnalysisPropertyTO;
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
        {
            get
            {
                return _slopeStabilityAnalysisPropertyTO;
            }

            set
            {
                Set(SlopeStabilityAnalysisPropertyTOPropertyName, ref _slopeStabilityAnalysisPropertyTO, value);
            }
        }




        public const string PointGridTOPropertyName = "PointGridTO";
        private PointGridTO _pointGridTO;
        public PointGridTO PointGridTO
        {
            get
            {
                return _pointGridTO;
            }

            set
            {
                Set(PointGridTOPropertyName, ref _pointGridTO, value);
            }
        }




        #region Ok Command

        private RelayCommand _okCommand;
        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public RelayCommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand )); }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // The action is registered before the window closes, so the edit is queued even though
            // the view goes away.
            if (CheckIfCanCommit())
            {
                ApplyModification();
                _view.Close();
            }
            else
            {
                String caption = SlopeStabilityAnalysisPropertyRes.Message_ErrorCaption;
                MessageBox.Show(SlopeStabilityAnalysisPropertyRes.Message_ErrorMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion Ok Command

        #region Apply Command

        private RelayCommand _applyCommand;
        public RelayCommand ApplyCommand
        {
            get { return _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand )); }
        }

        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            if (CheckIfCanCommit())
            {
                ApplyModification();
            }
            else
            {
                String caption = SlopeStabilityGridPropertyRes.Message_ErrorCaption;
                MessageBox.Show(SlopeStabilityGridPropertyRes.Message_ErrorMessage, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion Apply Command



        #region Cancel Command

        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand )); }
        }

        /// <summary>
        /// _view is cleared here, so a later Ok or Cancel needs a new View assignment first.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }   
        #endregion Cancel Command
        /// <summary>
        /// Each call registers a new action. Pressing Apply twice queues two modifications built
        /// from the same transfer object and index.
        /// </summary>
        private void ApplyModification()
        {
            CommandManager.RegisterActionRequest(new ModifyPointGridPropertyTOAction(PointGridTO, pointIndex));

        }
        private bool CheckIfCanCommit()
        {
            return true;
        }

    }
}
