/*
 * Backs a property dialog for a Building3D object. Init wraps the object in a Building3DTO, takes
 * the design section from the current stage's parent, and builds one TBRowBuilding3D for each
 * stage entry in its stage-dependent data. OK and Cancel both finish through Close, which needs
 * View to have been assigned by the caller. The constructor and finalizer only write trace lines
 * to the console.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using log4net.Repository.Hierarchy;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{
    public class Building3DPropertyViewModel : MvvmlightCompatViewModel
    {
        #region Fields

        private static readonly ILog logger = LogManager.GetLogger(typeof(Building3DPropertyViewModel));

        /// <summary>
        /// Set by the caller that opens the dialog. Close uses it and then clears it.
        /// </summary>
        private Building3DPropertyView _view;

        #endregion

        #region Properties

        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection = null;

        public const string Building3DTOPropertyName = "Building3DTO";
        private Building3DTO _building3DTO = null;

        public const string StageActivationPropertyName = "StageActivation";
        private TBRowsBuilding3D _stageActivation = null;


        #endregion

        #region Commands

        /// <summary>
        /// 点击OK按钮时响应的命令
        /// </summary>
        private RelayCommand _okCommand;
        private RelayCommand _applyCommand;
        private RelayCommand _cancelCommand;

        #endregion

        public Building3DPropertyViewModel()
        {
            System.Console.WriteLine("******************* CONSTR Building3DPropertyViewModel()");
        }
        ~Building3DPropertyViewModel()
        {
            System.Console.WriteLine("******************* DESTR Building3DPropertyViewModel()");
            Building3DTO = null;
        }

        public void Init(Building3D building3D)
        {
            Building3DTO = Building3DTO.CreateTO(building3D);

            // A null current stage leaves DesignSection null; otherwise it is the design section
            // that owns that stage.
            DesignSection = (ServiceLocator.ApplicationService.CurrentStage == null) ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

            // The list is assigned before it is filled. TBRowsBuilding3D is a plain List, so the
            // later Add calls raise no collection-change notification.
            StageActivation = new TBRowsBuilding3D();
            // Each key/value pair gives one row, keyed by stage, in the enumeration order of Data.
            foreach (var sbdNode in StageBuilding3DDependentDataTO.CreateTO(building3D).Data)
            {
                TBRowBuilding3D row = new TBRowBuilding3D(sbdNode.Key, sbdNode.Value);
                StageActivation.Add(row);
            }
        }

        public Building3DPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }

        public DesignSection DesignSection
        {
            get { return _designSection; }
            set { Set(DesignSectionPropertyName, ref _designSection, value); }
        }

        public Building3DTO Building3DTO
        {
            get { return _building3DTO; }
            set { Set(Building3DTOPropertyName, ref _building3DTO, value); }
        }

        public TBRowsBuilding3D StageActivation
        {
            get { return _stageActivation; }
            set { Set(StageActivationPropertyName, ref _stageActivation, value, true); }
        }

        #region Events

        #region عOkCommand

        /// <summary>
        /// 获取点击OK按钮时响应的命令
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// 执行点击OK按钮时响应的命令
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            // OK applies and then closes; Apply alone leaves the dialog open.
            ApplyModification();
            Close();
        }
        #endregion

        #region عCommitCommand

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
            ApplyModification();
        }
        #endregion

        #region عCancelCommand
        /// <summary>
        /// 获取点击Cancel按钮时响应的命令
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// 执行点击Cancel按钮时响应的命令
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Close();
        }
        #endregion

        /// <summary>
        /// View must be set before this is called. It is cleared afterwards, so Close works once
        /// per assignment of View.
        /// </summary>
        public void Close()
        {
            this.View.Close();
            this.View = null;
        }
        private void ApplyModification()
        {
        }

        #endregion //Events

    }


    /// <summary>
    /// Plain list of stage rows, exposed as StageActivation.
    /// </summary>
    public class TBRowsBuilding3D : System.Collections.Generic.List<TBRowBuilding3D>
    {
        public TBRowsBuilding3D() { }
    }
    public class TBRowBuilding3D
    {
        public TBRowBuilding3D() { }
        /// <summary>
        /// The stage's Id and Name are copied at construction, so later changes to the stage do not
        /// reach StageNum or StageName. The stage must not be null.
        /// </summary>
        public TBRowBuilding3D(Stage stage, Building3DStageDependentData data)
        {
            this.Stage = stage;
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }

        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public Building3DStageDependentData Data { get; set; }
    }
}
