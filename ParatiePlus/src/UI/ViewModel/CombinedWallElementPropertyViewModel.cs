/*
 * Edits one combined wall element in a property dialog. Init converts the element to a
 * CombinedWallElementTO, keeps its wall and design section, and builds a CWERow for each
 * design-section stage that has stage-dependent data. OK and Apply check the elevations with
 * CanCommit, then register a ModifyCombinedWallElementTOAction carrying the TO and cloned
 * per-stage data. The section catalog opened by Edit Section calls back into UpdateSections, which
 * refreshes the TO binding, the view and the equivalent thickness. CheckForChangedType guards a
 * section change when longitudinal reinforcement exists, and deletes that reinforcement if the
 * user agrees.
 */
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Windows;
using ParatiePlus.TransferObject;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel
{
    public class CombinedWallElementPropertyViewModel : MvvmlightCompatViewModel
    {
        #region Fields

        private static readonly ILog logger = LogManager.GetLogger(typeof(CombinedWallElementPropertyViewModel));

        /// <summary>
        /// The dialog being edited. Cancel clears it, after which UpdateSections does nothing.
        /// </summary>
        private CombinedWallElementPropertyView _view;

        #endregion

        public CombinedWallElementPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR CombinedWallElementPropertyViewModel()");
        }
        ~CombinedWallElementPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR CombinedWallElementPropertyViewModel()");
        }


        #region Properties
        public const string StageActivationPropertyName = "StageActivation";
        private CWERows _stageActivation = null;

        public const string CombinedWallElementTOPropertyName = "CombinedWallElementTO";
        private CombinedWallElementTO _combinedWallElementTO = null;

        public const string WallPropertyName = "Wall";
        private Wall _wall = null;

        public const string EquivalentThicknessPropertyName = "EquivalentThickness";
        /// <summary>
        /// Derived from the section by UpdateEquivalentThickness; Init does not compute it.
        /// </summary>
        private PhysicalLength _equivalentThickness = null;

        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection = null;


        /// <summary>
        /// 获取编辑截面时响应的命令
        /// </summary>
        private RelayCommand _editSectionCommand;

        /// <summary>
        /// 点击OK按钮时响应的命令
        /// </summary>
        private RelayCommand _okCommand;
        private RelayCommand _applyCommand;
        private RelayCommand _cancelCommand;

        /// <summary>
        /// 获取显示截面时响应的命令
        /// </summary>
        private RelayCommand _showSectionCommand;
        #endregion
        public void Init(CombinedWallElement combinedWallElement)
        {
            CombinedWallElementTO = CombinedWallElementTO.CreateTO(combinedWallElement);
            Wall = combinedWallElement.Wall;
            // DesignSection is null when there is no current stage, and then no rows are built.
            DesignSection = (ServiceLocator.ApplicationService.CurrentStage == null) ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

            StageActivation = new CWERows();
            // Rows follow the order of DesignSection.StageList and skip stages with no entry in
            // the element's stage data. For example, stages A, B and C with data for A and C give
            // two rows, A then C.
            StageCombinedWallElementDependentDataTO combinedWallElementStageProperties = StageCombinedWallElementDependentDataTO.CreateTO(combinedWallElement);
            if (DesignSection != null)
            foreach (Stage baseStage in DesignSection.StageList)
            {
                if (combinedWallElementStageProperties.Data.ContainsKey(baseStage))
                {
                    CWERow row = new CWERow(baseStage, combinedWallElementStageProperties.Data[baseStage]);
                    StageActivation.Add(row);
                }
            }
        }
        #region Properties with Notifications
        public CombinedWallElementPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }

        public CWERows StageActivation
        {
            get { return _stageActivation; }
            set { Set(StageActivationPropertyName, ref _stageActivation, value, true); }
        }

        /// <summary>
        /// 要编辑的组合墙单元实例
        /// </summary>
        public CombinedWallElementTO CombinedWallElementTO
        {
            get { return _combinedWallElementTO; }
            set
            {
                Set(CombinedWallElementTOPropertyName, ref _combinedWallElementTO, value);


            }
        }

        /// <summary>
        /// 墙
        /// </summary>
        public Wall Wall
        {
            get { return _wall; }
            set
            {
                Set(WallPropertyName, ref _wall, value);
            }
        }

        public PhysicalLength EquivalentThickness
        {
            get { return _equivalentThickness; }
            set
            {
                Set(EquivalentThicknessPropertyName, ref _equivalentThickness, value);
            }
        }

        public DesignSection DesignSection
        {
            get { return _designSection; }
            set { Set(DesignSectionPropertyName, ref _designSection, value); }
        }
        #endregion

        #region Events

        #region عEditSectionCommand

        /// <summary>
        /// 获取编辑截面时响应的命令
        /// </summary>
        public RelayCommand EditSectionCommand
        {
            get
            {
                return _editSectionCommand
                    ?? (_editSectionCommand = new RelayCommand(ExecuteEditSectionCommand));
            }
        }

        /// <summary>
        /// 执行点击编辑截面时响应的命令
        /// </summary>
        private void ExecuteEditSectionCommand()
        {
            logger.Debug("ExecuteEditSectionCommand");

            CombinedWallSectionTO sectionTO = null;
            // The catalog opens on the element's current section, or on null when none is set.
            if (CombinedWallElementTO.Section != null)
                sectionTO = CombinedWallSectionTO.CreateTO(CombinedWallElementTO.Section);
            CombinedWallSectionCatalogView sectionCatalogView = new CombinedWallSectionCatalogView(sectionTO);
            (sectionCatalogView.DataContext as CombinedWallSectionCatalogViewModel).SetCallback(UpdateSections);
            sectionCatalogView.ShowDialog();
            sectionCatalogView.Destroy();
        }
        #endregion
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
            // If the check fails, the dialog stays open; CanCommit has already shown the reason.
            if (CanCommit(DesignSection))
            {
                ApplyModification();
                _view.Close();
            }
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
            // Same check as OK: nothing is registered unless the elevations pass CanCommit.
            if (CanCommit(DesignSection))
            {
                ApplyModification();
                _view.Close();
            }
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
            // Closes without registering anything. _view must be non-null here, and clearing it
            // stops later UpdateSections calls from touching the view.
            _view.Close();
            _view = null;
        }
        #endregion

        private void ApplyModification()
        {
            // Starts from the stage data of the stored element, looked up by the TO's Id, then
            // replaces all of it with the rows. The result holds exactly the stages in
            // StageActivation, so Init must have run first.
            StageCombinedWallElementDependentDataTO targetProperties = StageCombinedWallElementDependentDataTO.CreateTO(ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(_combinedWallElementTO.Id));
            targetProperties.Data.Clear();
            foreach (CWERow row in _stageActivation)
            {
                // Each row's data is cloned, so the action shares no instances with the row
                // objects. Init builds one row per stage, so each key is added only once.
                CombinedWallElementStageDependentData rowClone = ServiceLocator.CloneService.CloneCombinedWallElementStageDependentData(row.Data);
                targetProperties.Data.Add(row.Stage, rowClone);
            }
            //modifica il combinedWallElement
            CommandManager.RegisterActionRequest(new ModifyCombinedWallElementTOAction(_combinedWallElementTO, targetProperties));
        }

        private void UpdateSections()
        {
            if (_view != null)
            {
                // Setting null and then the same instance makes both assignments real changes.
                // This way, bindings on CombinedWallElementTO see a change after the section was
                // edited.
                CombinedWallElementTO combinedWallElementTO = CombinedWallElementTO;
                CombinedWallElementTO = null;
                CombinedWallElementTO = combinedWallElementTO;
                _view.UpdateSections();
                UpdateEquivalentThickness();
            }
        }

        #region عShowSectionCommand

        /// <summary>
        /// 获取显示截面时响应的命令
        /// </summary>
        public RelayCommand ShowSectionCommand
        {
            get
            {
                return _showSectionCommand
                    ?? (_showSectionCommand = new RelayCommand(ExecuteShowSectionCommand));
            }
        }

        /// <summary>
        /// 执行点击显示截面时响应的命令
        /// </summary>
        private void ExecuteShowSectionCommand()
        {
            // Builds a model object from the current TO, unsaved edits included, and shows it in a
            // modal view; nothing is written back.
            var csArea = TransferObject.CombinedWallElementTO.CreateMO(CombinedWallElementTO);
            CurrentWallSectionView view = new CurrentWallSectionView(csArea);
            view.ShowDialog();
        }
        #endregion

        #endregion //Events
        #region Internal methods
        public void UpdateEquivalentThickness()
        {
            // Does nothing until a TO is set.
            if (_combinedWallElementTO != null)
            {
                double equivalentInertiaPerUnit = (double)FormulasLibrary.FormulasLibrary.CalculateEquivalentInertiaPerUnit(_combinedWallElementTO.Section);
                // Inverts I = t^3/12 for a solid plate of unit width, giving t as the cube root of
                // 12·I. For example, I = 0.0018 gives 12·I = 0.0216 and t = 0.6.
                double equivalentThicknessValue = Math.Pow(12 * equivalentInertiaPerUnit, 1.0 / 3.0);
                EquivalentThickness = new PhysicalLength(equivalentThicknessValue);
            }
        }

        /// <summary>
        /// 包括视图若能Commit则尝试Commit并返回true
        /// 否则返回false同时对用户显示违反的规则的提示信息
        /// </summary>
        /// <returns></returns>
        public bool CanCommit(DesignSection designSection)
        {
            bool allDataIntegrityRulesRespected = true;

            if (_combinedWallElementTO != null)
            {
                // A bottom above the top is rejected, while equal elevations pass. For example,
                // ZMin 5 with Z 3 shows the error and returns false. Both elevations must hold
                // values when this runs.
                if (_combinedWallElementTO.ZMin.Value.Value > CombinedWallElementTO.Z.Value.Value)
                {
                    allDataIntegrityRulesRespected = false;
                    string message = SystemErrorsRes.WallElement_BottomAboveTop;
                    string caption = SystemErrorsRes.WallElement_IllegalGeometry;
                    MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            return allDataIntegrityRulesRespected;
        }
        public bool CheckForChangedType(GeneralSection selected, GeneralSection previous)
        {
            // The result is true unless the user declines. The check applies only when the cage
            // has at least one longitudinal reinforcement and both sections are given.
            bool state = true;
            bool changedDiameterOrWall = false;

            if (CombinedWallElementTO.ReinforcementCage != null)
            {
                ReinforcementCageTO reinforcementCageTO = CombinedWallElementTO.ReinforcementCage as ReinforcementCageTO;
                if (reinforcementCageTO != null && reinforcementCageTO.LongitudinalReinforcementsTOList != null && reinforcementCageTO.LongitudinalReinforcementsTOList.Count > 0)
                {
                    if (previous != null && selected != null)
                    {
                        // A change counts when the type differs. For the same type, it counts when
                        // the new section has both a nonzero steel outer diameter and thickness,
                        // or has any steel section.
                        if (previous.SectionType != selected.SectionType)
                        {
                            changedDiameterOrWall = true;
                        }
                        else
                        {
                            if (selected.SteelODiameter != null && selected.SteelODiameter.Value.HasValue && selected.SteelODiameter.Value.Value != 0 &&
                               selected.SteelOThickness != null && selected.SteelOThickness.Value.HasValue && selected.SteelOThickness.Value.Value != 0)
                            {
                                changedDiameterOrWall = true;
                            }
                            if (selected.SteelSection != null)
                            {
                                changedDiameterOrWall = true;
                            }
                        }

                        if (changedDiameterOrWall == true)
                        {
                            // Answering No keeps the reinforcement and returns false. Answering
                            // Yes registers one delete action per reinforcement, each looked up in
                            // the model by Id.
                            if (MessageBox.Show(WallElementPropertyRes.Warning_ChangeSectionTypeWithReinforcementCage, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo) == MessageBoxResult.No)
                            {
                                state = false;
                            }
                            else
                            {
                                // deletes all longitudinal reinforcement
                                foreach (LongitudinalReinforcementTO reinforcementTO in reinforcementCageTO.LongitudinalReinforcementsTOList)
                                {
                                    CommandManager.RegisterActionRequest(new DeleteLongitudinalReinforcementAction(ServiceLocator.MainModelService.GetLongitudinalReinforcementById(reinforcementTO.Id)));
                                }
                                // The list is cleared only after the loop, because changing it
                                // while foreach enumerates it would throw.
                                reinforcementCageTO.LongitudinalReinforcementsTOList.Clear();
                            }
                        }
                    }
                }
            }
            return state;
        }
        #endregion
        /// <summary>
        /// Rows exposed as StageActivation. This is a plain List, so adding rows raises no
        /// collection-change notification.
        /// </summary>
        public class CWERows : List<CWERow>
        {
            public CWERows() { }
        }
        public class CWERow
        {
            public CWERow() { }
            /// <summary>
            /// The stage's Id and Name are copied once, at construction. Data is kept by reference,
            /// and ApplyModification clones it.
            /// </summary>
            public CWERow(Stage stage, CombinedWallElementStageDependentData data)
            {
                this.Stage = stage;
                this.StageNum = stage.Id;
                this.StageName = stage.Name;
                this.Data = data;
            }

            public Stage Stage { get; set; }
            public int StageNum { get; set; }
            public string StageName { get; set; }
            public CombinedWallElementStageDependentData Data { get; set; }
        }
    }
}
