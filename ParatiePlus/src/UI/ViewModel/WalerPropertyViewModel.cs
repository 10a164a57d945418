/*
 * Backs the waler property dialog. SetView binds the view and then calls Init, which builds a
 * WalerTO copy of the waler and a parent transfer object when the waler hangs on a tie back, raker
 * or spring. Init also builds one TBRowWaler for each stage of the current design section that
 * holds data for this waler. Ok and Apply first check verification data when verification is
 * enabled. They then register a ModifyWalerTOAction carrying the WalerTO and cloned per-stage
 * data, and run the optional callback; Ok also closes the dialog. EditSectionCommand opens the
 * waler section catalog, whose callback reloads WalerTO from the model. ChangeAngle and
 * ChangeAlfas recompute derived WalerTO values and raise change notification.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using Microsoft.Extensions.DependencyInjection;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using OxyPlot;
using System.Windows;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using System.Windows.Controls;
using ParatiePlus.Event;
using ParatiePlus.Util;
using VerificationModule.Utils;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Diagnostics;
using OxyPlot.Series;

namespace ParatiePlus.UI.ViewModel
{
    public class WalerPropertyViewModel : MvvmlightCompatViewModel
    {

        #region Import da TieBack

        /// <summary>
        /// Optional action run after each successful commit in ApplyModification. It is set through
        /// SetCallback; while it is null, nothing is invoked.
        /// </summary>
        private Action callback;

        #endregion
        #region Private Fields
        private static readonly ILog logger = LogManager.GetLogger(typeof(WalerPropertyViewModel));

        private WalerPropertyView _view;

        public const string WallPropertyName = "Wall";
        private Wall _wall;

        //---
        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection = null;

        //---
        public const string _WalerTOPropertyName = "WalerTO";
        private WalerTO _WalerTO;
        public const string _ParentTOPropertyName = "ParentTO";
        private BaseStructuralElement _ParentTO;
        //---
        public const string StageActivationPropertyName = "StageActivation";
        private TBRowsWaler _stageActivation;
        /// <summary>
        /// Canvas created by Init and added to the view's MainContainer, placed at grid row 0 and
        /// spanning two rows.
        /// </summary>
        public Canvas RelationListCanvas;
        #endregion
        #region Relay Commands Fields
        RelayCommand _okCommand;
        RelayCommand _applyCommand;
        RelayCommand _cancelCommand;
        RelayCommand _editSectionCommand;
        #endregion
        #region Constructor, Destructor
        public WalerPropertyViewModel()
        {
            Console.WriteLine("******************* CONSTR WalerPropertyViewModel()");
        }

        ~WalerPropertyViewModel()
        {
            Console.WriteLine("******************* DESTR WalerPropertyViewModel()");

            // The finalizer clears both transfer objects through their property setters.
            this.WalerTO = null;
            this.ParentTO = null;
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Requires _view to be set first, because the end of this method adds a canvas to
        /// _view.MainContainer; SetView assigns the view before it calls Init.
        /// </summary>
        public void Init(Waler waler)
        {
            //************ WALER TO
            this.WalerTO = WalerTO.CreateTO(waler, waler.StructuralElement);
            this.ParentTO = null;
            // The three type checks are independent. If the structural element is none of these
            // types, ParentTO stays null.
            if (waler.StructuralElement is TieBack)
                this.ParentTO = TieBackTO.CreateTO((TieBack)waler.StructuralElement);
            if (waler.StructuralElement is Raker)
                this.ParentTO = RakerTO.CreateTO((Raker)waler.StructuralElement);
            if (waler.StructuralElement is Spring)
                this.ParentTO = SpringTO.CreateTO((Spring)waler.StructuralElement);

            this.Wall = waler.Wall;
            // The design section is taken from the application's current stage, not from the
            // waler. It is null when there is no current stage.
            this.DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;

            //************ STAGE ACTIVATION

            StageActivation = new TBRowsWaler();
            StageWalerDependentDataTO sStageData = StageWalerDependentDataTO.CreateTO(waler);
            // Rows follow the section's stage order. Only stages that have waler data get a row,
            // so a stage without data is not shown and is not committed. With no current stage,
            // DesignSection is null and no rows are built.
            if (DesignSection != null)
            foreach (Stage s in DesignSection.StageList)
                if (sStageData.Data.ContainsKey(s))
                {
                    TBRowWaler tbr = new TBRowWaler(s, sStageData.Data[s]);
                    this.StageActivation.Add(tbr);
                }


            RelationListCanvas = new Canvas();
            Grid.SetRow(RelationListCanvas,0);
            Grid.SetRowSpan(RelationListCanvas,2);
            this._view.MainContainer.Children.Add(RelationListCanvas);
        }

        /// <summary>
        /// The order matters: the view is stored and given this instance as DataContext before Init
        /// runs, because Init reads _view.
        /// </summary>
        public void SetView(WalerPropertyView view, WalerTO walerTO)
        {
            this._view = view;
            this._view.DataContext = this;
            this.Init(walerTO);
        }

        public void SetCallback(Action callback)
        {
            this.callback = callback;
        }
        public WalerPropertyView View
        {
            get { return _view; }
            set { _view = value; }
        }

        public Wall Wall
        {
            get
            {
                return this._wall;
            }

            set
            {

                Set(WallPropertyName, ref _wall, value);

            }
        }

        public DesignSection DesignSection
        {
            get
            {
                return this._designSection;
            }

            set
            {

                Set(DesignSectionPropertyName, ref _designSection, value);
            }
        }
        #region TransferObject
        public WalerTO WalerTO
        {
            get
            {
                return _WalerTO;
            }

            set
            {
                Set(_WalerTOPropertyName, ref _WalerTO, value);
            }
        }
        public BaseStructuralElement ParentTO
        {
            get
            {
                return _ParentTO;
            }

            set
            {
                Set(_ParentTOPropertyName, ref _ParentTO, value);
            }
        }
        public TBRowsWaler StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                this.Set(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }
        #endregion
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
            // The dialog closes only when ApplyModification returns true. A failed verification
            // check leaves it open with the warning shown.
            if (this.ApplyModification())
            {
                this.Close();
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
            // Apply ignores the result, so the warning box is the only feedback when the commit is
            // refused.
            this.ApplyModification();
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
            this.Close();

        }

        public RelayCommand EditSectionCommand
        {
            get
            {
                return _editSectionCommand
                    ?? (_editSectionCommand = new RelayCommand(ExecuteEditSectionCommand));
            }
        }
        /// <summary>
        /// Opens the waler section catalog as a modal dialog, so this method returns only after the
        /// catalog window closes.
        /// </summary>
        private void ExecuteEditSectionCommand()
        {
            logger.Debug("ExecuteEditSectionCommand");
            WalerSectionCatalogView view = new WalerSectionCatalogView();
            WalerSectionCatalogViewModel vm = ServiceLocator.Provider.GetRequiredService<WalerSectionCatalogViewModel>();

              

            WalerSectionTO sectionTO = null;
            // With no section on the waler, the catalog receives a null section transfer object.
            // The current Verification flag and false are passed along with it.
            if (this.WalerTO.Section != null)
            {
                sectionTO = WalerSectionTO.CreateTO(this.WalerTO.Section);
            }
            vm.SetView(view, sectionTO, WalerTO.Verification, false);
            // UpdateSections becomes the catalog's callback, so changes made in the catalog are
            // brought back into this dialog.
            vm.SetCallback(UpdateSections);
            view.ShowDialog();
        }

        /// <summary>
        /// Closes the view and then clears the view and both transfer objects. View must be set
        /// when this runs.
        /// </summary>
        public void Close()
        {
            this.View.Close();
            this.View = null;
            this.WalerTO = null;
            this.ParentTO = null;
        }

        /// <summary>
        /// The verification data check runs only when WalerTO.Verification is true; otherwise the
        /// commit goes ahead directly.
        /// </summary>
        private bool ApplyModification()
        {

            if (!this._WalerTO.Verification || VerificationUtils.checkWalerDataForVerification(this._WalerTO))



            {
                // Builds the per-stage payload. Each row's Stage becomes a key, and the value is
                // the row's data passed through CloneService.CloneWalerStageDependentData.
                // Dictionary.Add throws if two rows share the same stage.
                StageWalerDependentDataTO stageData = new StageWalerDependentDataTO();
                stageData.Waler = this._WalerTO;

                stageData.Data = new Dictionary<Stage, WalerStageDependentData>();
                foreach (TBRowWaler tbr in _stageActivation)
                {
                    WalerStageDependentData r = ServiceLocator.CloneService.CloneWalerStageDependentData(tbr.Data);
                    stageData.Data.Add(tbr.Stage, r);
                }

                // The action carries the current WalerTO and the per-stage dictionary. The
                // callback runs only after the action has been registered.
                CommandManager.RegisterActionRequest(new ModifyWalerTOAction(this._WalerTO, stageData));

                if (this.callback != null)
                {
                    this.callback.Invoke();
                }

                return true;
            }
            else
            {
                MessageBox.Show(ParatiePlusLocalization.GlobalRes.MessageBox_VerificationDataForWalerAreMissing, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);

                return false;
            }

        }

        /// <summary>
        /// Runs as the section catalog's callback and does nothing once the view has been cleared.
        /// It reloads the waler by the current WalerTO's Id and rebuilds WalerTO from the model.
        /// Values edited in this dialog but not yet applied are therefore replaced by the stored
        /// ones, while ParentTO and StageActivation stay as they are.
        /// </summary>
        private void UpdateSections()
        {
            if (this._view != null)
            {
                WalerTO oldWaler = this.WalerTO;
                // Setting WalerTO to null before the new value is assigned makes two separate
                // assignments, so bindings see the value change twice.
                this.WalerTO = null;
                Waler newWaler = ServiceLocator.WalerService.GetWalerById(oldWaler.Id);
                this.WalerTO = WalerTO.CreateTO(newWaler, newWaler.StructuralElement);


                this._view.UpdateSections();
            }
        }
        /// <summary>
        /// Sets WalerTO.Angle from the tie back, raker or spring, each loaded again from its
        /// service by Id. If the structural element is none of the three types, para stays null and
        /// the angle ends up 0 in both branches.
        /// </summary>
        public void ChangeAngle()
        {
            PhysicalAngle newAngle = new PhysicalAngle(0.0);
            PhysicalAngle structuralElementAngle = new PhysicalAngle(0.0);
            BaseStructuralElement para = null;
            if (this._WalerTO.StructuralElement is TieBack)
            {
                // Estraggo i dati dal modello.
                para = ServiceLocator.TieBackService.GetTieBackById(this._WalerTO.StructuralElement.Id);
                structuralElementAngle = ((TieBack)para).Angle;
            }

            if (this._WalerTO.StructuralElement is Raker)
            {
                // Estraggo i dati dal modello.
                para = ServiceLocator.RakerService.GetRakerById(this._WalerTO.StructuralElement.Id);
                structuralElementAngle = ((Raker)para).Angle;
            }

            if (this._WalerTO.StructuralElement is Spring)
            {
                // Estraggo i dati dal modello.
                para = ServiceLocator.SpringService.GetSpringById(this._WalerTO.StructuralElement.Id);
                structuralElementAngle = ((Spring)para).Angle;
            }

            if (this._WalerTO.OrientationInherited)
            {
                // With inherited orientation, the waler takes the element's angle unchanged.
                if (para != null)
                {
                    // Set Outputs.
                    newAngle = new PhysicalAngle(para.Angle);
                }
            }
            else
            {
                //  Se la direzione dell'elemento è tra 90° e 270° allora metto l'orientamento a +-180°.
                double structuralElementAngleInternalUnit = ((double)structuralElementAngle) * Math.PI / 180;
                // Atan2 of the sine and cosine reduces the element angle to the range -180 to 180
                // degrees. For example, 250 degrees becomes -110.
                double structuralElementAngleInternalUnitOrientated = Math.Atan2(Math.Sin(structuralElementAngleInternalUnit), Math.Cos(structuralElementAngleInternalUnit));
                double structuralElementAngleOrientated = structuralElementAngleInternalUnitOrientated * 180.0 / Math.PI;

                if (para != null)
                {
                    // An element pointing into the left half plane, with an angle in (90, 180] or
                    // [-180, -90), gives a waler angle of 180; -110 gives 180, and 45 keeps the
                    // default 0.
                    if ((structuralElementAngleOrientated > 90) && (structuralElementAngleOrientated <= 180) || (structuralElementAngleOrientated >= -180) && (structuralElementAngleOrientated < -90))
                    {
                        newAngle = new PhysicalAngle(180);
                    }
                }


            }

            // Set Copia Vista.
            this.WalerTO.Angle = newAngle;

            RaisePropertyChanged(_WalerTOPropertyName);
        }

        /// <summary>
        /// Recomputes the alpha values from the WalerTO's CalculationAssumption. The change
        /// notification is raised even when WalerTO is null.
        /// </summary>
        public void ChangeAlfas()
        {
            if (this._WalerTO != null)
            {
                this._WalerTO.SetAlphas(this._WalerTO.CalculationAssumption);
            }
            RaisePropertyChanged(_WalerTOPropertyName);
        }
        #endregion
        #region Events

        #endregion

    }

    /// <summary>
    /// List of the stage rows shown in the stage activation table, in the order Init adds them.
    /// </summary>
    public class TBRowsWaler : List<TBRowWaler>
    {
        public TBRowsWaler()
        {
        }
    }

    public class TBRowWaler
    {
        public TBRowWaler()
        {
        }

        /// <summary>
        /// StageNum and StageName are copied from the stage's Id and Name when the row is built.
        /// Stage keeps the reference that ApplyModification uses as the dictionary key.
        /// </summary>
        public TBRowWaler(Stage stage, WalerStageDependentData data)
        {
            this.Stage = stage;
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }
        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public WalerStageDependentData Data { get; set; }
    }



}
