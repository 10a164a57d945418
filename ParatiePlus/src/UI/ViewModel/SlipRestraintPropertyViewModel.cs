using System;
using System.Collections.Generic;

using System.Windows;
using System.Diagnostics;

using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;

using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Command;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel
{
   /// <summary>
   /// This class contains properties that a View can data bind to.
   /// <para>
   /// See http://www.galasoft.ch/mvvm
   /// </para>
   /// </summary>
   public class SlipRestraintPropertyViewModel : MvvmlightCompatViewModel
   {
      private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// Initializes a new instance of the SlipRestraintPropertyViewModel class.
      /// </summary>
      public SlipRestraintPropertyViewModel()
      {
         Console.WriteLine("******************* CONSTR SlipRestraintPropertyViewModel()");
      }
      ~SlipRestraintPropertyViewModel()
      {
         Console.WriteLine("******************* DESTR SlipRestraintPropertyViewModel()");
         this.SlipRestraintTO = null;
      }

      /// <summary>
      /// This works the same way as the slab Init. Rows follow StageList order, stages without data
      /// are skipped, and a missing current stage makes DesignSection null and builds no rows.
      /// </summary>
      public void Init(SlipRestraint slipRestraint)
      {
         this.SlipRestraintTO = SlipRestraintTO.CreateTO(slipRestraint);
         this.Wall = slipRestraint.Wall;
         this.DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;
         this.StageActivation = new TBRowsSlipRestraint();
         StageSlipRestraintDependentDataTO stageDependentDataTO = StageSlipRestraintDependentDataTO.CreateTO(slipRestraint);
         if (this.DesignSection != null)
         foreach (Stage stage in this.DesignSection.StageList)
         {
            if (stageDependentDataTO.Data.ContainsKey(stage))
            {
               TBRowSlipRestraint tbRowSlipRestraint = new TBRowSlipRestraint(stage, stageDependentDataTO.Data[stage]);
               this.StageActivation.Add(tbRowSlipRestraint);
            }
         }
      }







      private SlipRestraintPropertyView _view = null;

      /// <summary>
      /// Dialog view
      /// </summary>
      public SlipRestraintPropertyView View
      {
         get
         {
            return this._view;
         }
         set
         {
            this._view = value;
         }
      }

      /// <summary>
      /// The <see cref="Wall" /> property's name.
      /// </summary>
      public const string WallPropertyName = "Wall";

      private Wall _wall = null;

      /// <summary>
      /// Gets the Wall property.
      /// </summary>
      public Wall Wall
      {
         get
         {
            return this._wall;
         }
         set
         {
            Set<Wall>(WallPropertyName, ref this._wall, value, false);
         }
      }


      /// <summary>
      /// The <see cref="DesignSection" /> property's name.
      /// </summary>
      public const string DesignSectionPropertyName = "DesignSection";

      private DesignSection _designSection = null;

      /// <summary>
      /// Gets the DesignSection property.
      /// Changes to that property's value raise the PropertyChanged event. 
      /// </summary>
      public DesignSection DesignSection
      {
         get
         {
            return this._designSection;
         }
         set
         {
            Set<DesignSection>(DesignSectionPropertyName, ref this._designSection, value, false);
         }
      }

      /// <summary>
      /// The <see cref="SlipRestraintTO" /> property's name.
      /// </summary>
      public const string _slipRestraintTOPropertyName = "SlipRestraintTO";

      private SlipRestraintTO _sliprestraintTO = null;
      public SlipRestraintTO SlipRestraintTO
      {
         get
         {
            return this._sliprestraintTO;
         }
         set
         {
            this.Set<SlipRestraintTO>(_slipRestraintTOPropertyName, ref this._sliprestraintTO, value, false);
         }
      }


      /// <summary>
      /// The <see cref="StageActivation" /> property's name.
      /// </summary>
      public const string StageActivationPropertyName = "StageActivation";

      TBRowsSlipRestraint _stageActivation = null;

      /// <summary>
      /// Gets the StageActivation property.
      /// </summary>
      public TBRowsSlipRestraint StageActivation
      {
         get
         {
            return this._stageActivation;
         }
         set
         {
            this.Set<TBRowsSlipRestraint>(StageActivationPropertyName, ref this._stageActivation, value, true);
         }
      }

      // OK command
      private RelayCommand _okCommand = null;

      public RelayCommand OkCommand
      {
         get
         {
            return this._okCommand ?? (this._okCommand = new RelayCommand(this.ExecuteOkCommand));
         }
      }

      /// <summary>
      /// Unlike the slab dialog, nothing is checked before saving, and OK always closes the dialog.
      /// </summary>
      private void ExecuteOkCommand()
      {
         logger.Debug("ExecuteOkCommand");

         this.ApplyModification();

         this.Close();
      }


      // Apply command
      private RelayCommand _applyCommand = null;

      public RelayCommand ApplyCommand
      {
         get
         {
            return this._applyCommand ?? (this._applyCommand = new RelayCommand(this.ExecuteApplyCommand));
         }
      }

      private void ExecuteApplyCommand()
      {
         this.ApplyModification();
      }

      // Cancel command
      private RelayCommand _cancelCommand = null;

      public RelayCommand CancelCommand
      {
         get
         {
            return this._cancelCommand ?? (this._cancelCommand = new RelayCommand(this.ExecuteCancelCommand));
         }
      }

      private void ExecuteCancelCommand()
      {
         // Close dialog
         this.Close();
      }





      /// <summary>
      /// View has to be set by the caller. After Close it is null, so calling Close again throws.
      /// </summary>
      public void Close()
      {
         this.View.Close();
         this.View = null;
      }

      /// <summary>
      /// Rebuilds the stored restraint's stage data from clones of the rows, so the edited rows
      /// stay separate from the action that is queued.
      /// </summary>
      private void ApplyModification()
      {
         // Update model
         StageSlipRestraintDependentDataTO dependentDataTO = StageSlipRestraintDependentDataTO.CreateTO(ServiceLocator.SlipRestraintService.GetSlipRestraintById(this._sliprestraintTO.Id));
         dependentDataTO.Data.Clear();
         foreach (TBRowSlipRestraint tbRowSlipRestraint in this._stageActivation)
         {
            SlipRestraintStageDependentData stageActivation = ServiceLocator.CloneService.CloneSlipRestraintStageDependentData(tbRowSlipRestraint.Data);
            dependentDataTO.Data.Add(tbRowSlipRestraint.Stage, stageActivation);
         }

         CommandManager.RegisterActionRequest(new ModifySlipRestraintTOAction(this._sliprestraintTO, dependentDataTO));
      }



      // Stiffness command
      private RelayCommand _stiffness = null;

      public RelayCommand Stiffness
      {
         get
         {
            return this._stiffness ?? (this._stiffness = new RelayCommand(this.StiffnessCalculate));
         }
      }

      /// <summary>
      /// Shows the calculator modally, then overwrites the stiffness with its result. When the
      /// result is null, so the calculator was closed without a value, the stiffness is kept. A
      /// new PhysicalPressure is made rather than the calculator's own object being kept.
      /// </summary>
      private void StiffnessCalculate()
      {
         logger.Debug("StiffnessCalculate");

         StiffnessCalculatePropertyView StiffnessCalculatePropertyView = new StiffnessCalculatePropertyView();
         StiffnessCalculatePropertyViewModel viewModel = (StiffnessCalculatePropertyViewModel)StiffnessCalculatePropertyView.DataContext;

         StiffnessCalculatePropertyView.ShowDialog();

         // ho finito, se scelta inserita; claculo sforzo k

         if (viewModel.ResultValue.Value == null)
         {
            return;
         }
         this.SlipRestraintTO.Stiffness = new PhysicalPressure( viewModel.ResultValue.Value.Value);

         // The transfer object reference does not change, so the view is notified explicitly to
         // re-read the new stiffness.
         this.RaisePropertyChanged(_slipRestraintTOPropertyName);
      }


   }





   /// <summary>
   /// This is the per-stage grid source for the restraint dialog, one row per stage that has
   /// restraint data.
   /// </summary>
   public class TBRowsSlipRestraint : List<TBRowSlipRestraint>
   {
      public TBRowsSlipRestraint() : base() { }
   }

   public class TBRowSlipRestraint
   {
      public TBRowSlipRestraint() { }
      /// <summary>
      /// The stage number and name are copied once when the row is built. Data stays the transfer
      /// object's own instance until ApplyModification clones it.
      /// </summary>
      public TBRowSlipRestraint(Stage stage, SlipRestraintStageDependentData data)
      {
         this.Stage = stage;
         this.StageNum = stage.Id;
         this.StageName = stage.Name;
         this.Data = data;
      }

      public Stage Stage { get; set; }
      public int StageNum { get; set; }
      public string StageName { get; set; }
      public SlipRestraintStageDependentData Data { get; set; }
   }
}
