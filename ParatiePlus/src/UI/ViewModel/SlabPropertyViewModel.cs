/*
 * Backs a dialog that edits one slab. Init copies the slab into a transfer object and builds one
 * grid row per stage holding that stage's data. The dialog's fields and grid edit these objects,
 * and CommandManager gets no request until Apply or OK. Both of those run CanCommit first, and on
 * success ApplyModification rebuilds the per-stage data from the rows and registers a modify
 * action. OK then closes the view, while Cancel closes it without applying. Init must run before
 * any command or check, and View must be set before Close is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Diagnostics;

using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;

using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Command;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

using ParatiePlusModel.Model.PhysicalQuantities;

using ParatiePlusLocalization;

namespace ParatiePlus.UI.ViewModel
{
   /// <summary>
   /// This class contains properties that a View can data bind to.
   /// <para>
   /// See http://www.galasoft.ch/mvvm
   /// </para>
   /// </summary>
   public class SlabPropertyViewModel : MvvmlightCompatViewModel
   {
      private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

      /// <summary>
      /// Initializes a new instance of the SlabPropertyViewModel class.
      /// </summary>
      public SlabPropertyViewModel()
      {
         Console.WriteLine("******************* CONSTR SlabPropertyViewModel()");
      }
      /// <summary>
      /// Runs only when the garbage collector finalizes the instance. It clears SlabTO through its
      /// property setter.
      /// </summary>
      ~SlabPropertyViewModel()
      {
         Console.WriteLine("******************* DESTR SlabPropertyViewModel()");
         this.SlabTO = null;
      }

      /// <summary>
      /// Builds the editing copies from the slab and one grid row per stage. Rows follow the order
      /// of DesignSection.StageList, and a stage without data for this slab gets no row. When there
      /// is no current stage, DesignSection is null and no rows are built.
      /// </summary>
      public void Init(Slab slab)
      {
         this.SlabTO = SlabTO.CreateTO(slab);
         this.Wall = slab.Wall;
         this.DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;
         this.StageActivation = new TBRowsSlab();
         StageSlabDependentDataTO stageDependentDataTO = StageSlabDependentDataTO.CreateTO(slab);
         if (this.DesignSection != null)
         foreach (Stage stage in this.DesignSection.StageList)
         {
            if (stageDependentDataTO.Data.ContainsKey(stage))
            {
               TBRowSlab tbRowSlab = new TBRowSlab(stage, stageDependentDataTO.Data[stage]);
               this.StageActivation.Add(tbRowSlab);
            }
         }

         // The unit suffix starts with a line break, so column headers show the unit in brackets
         // on a second line under their label.
         _pressure_uom = "\n ("+UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")";
      }

      /// <summary>
      /// Stays null until Init runs. The three header getters read it on every access.
      /// </summary>
      string _pressure_uom;

      /// <summary>
      /// The <see cref="HeaderForLiveLoad" /> property's name.
      /// </summary>
      public const string HeaderForLiveLoadPropertyName = "HeaderForLiveLoad";

      private string _headerForLiveLoad = SlabPropertyRes.LiveLoad;
      public string HeaderForLiveLoad
      {
         get
         {
            // The header is rebuilt on every read, so a value assigned through the setter is
            // replaced on the next read. Before Init, concatenating the null suffix leaves just
            // the label.
            _headerForLiveLoad = SlabPropertyRes.LiveLoad + _pressure_uom; 
            return this._headerForLiveLoad;
         }
         set
         {
            this.Set<string>(HeaderForLiveLoadPropertyName, ref this._headerForLiveLoad, value, true);
         }
      }

      /// <summary>
      /// The <see cref="HeaderForQ1" /> property's name.
      /// </summary>
      public const string HeaderForQ1PropertyName = "HeaderForQ1";

      private string _headerForQ1 = "q1";
      public string HeaderForQ1
      {
         get
         {
            // Only the unit suffix is returned, so the initial "q1" is overwritten on the first
            // read. The value is null before Init.
            _headerForQ1 = _pressure_uom; 
            return this._headerForQ1;
         }
         set
         {
            this.Set<string>(HeaderForQ1PropertyName, ref this._headerForQ1, value, true);
         }
      }

      /// <summary>
      /// The <see cref="HeaderForQ2" /> property's name.
      /// </summary>
      public const string HeaderForQ2PropertyName = "HeaderForQ2";

      private string _headerForQ2 = "q2";
      public string HeaderForQ2
      {
         get
         {
            // Same pattern as HeaderForQ1: the getter returns only the unit suffix.
            _headerForQ2 = _pressure_uom;
            return this._headerForQ2;
         }
         set
         {
            this.Set<string>(HeaderForQ2PropertyName, ref this._headerForQ2, value, true);
         }
      }

      /// <summary>
      /// Set by the code that creates the dialog. Close sets it back to null, which is how
      /// UpdateSections knows the view is gone.
      /// </summary>
      private SlabPropertyView _view = null;

      /// <summary>
      /// Dialog view
      /// </summary>
      public SlabPropertyView View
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
      /// The <see cref="SlabTO" /> property's name.
      /// </summary>
      public const string _slabTOPropertyName = "SlabTO";

      /// <summary>
      /// Holds the slab's editable fields, including Z, Section, WinklerConstant and the slave-node
      /// flag that CanCommit checks.
      /// </summary>
      private SlabTO _slabTO = null;
      public SlabTO SlabTO
      {
         get
         {
            return this._slabTO;
         }
         set
         {
            this.Set<SlabTO>(_slabTOPropertyName, ref this._slabTO, value, false);
         }
      }


      /// <summary>
      /// The <see cref="StageActivation" /> property's name.
      /// </summary>
      public const string StageActivationPropertyName = "StageActivation";

      /// <summary>
      /// One row per stage that has data for this slab. The grid edits each row's Data, and
      /// CanCommit and ApplyModification read the rows in list order.
      /// </summary>
      TBRowsSlab _stageActivation = null;

      /// <summary>
      /// Gets the StageActivation property.
      /// </summary>
      public TBRowsSlab StageActivation
      {
         get
         {
            return this._stageActivation;
         }
         set
         {
            this.Set<TBRowsSlab>(StageActivationPropertyName, ref this._stageActivation, value, true);
         }
      }

      // OK command
      private RelayCommand _okCommand = null;

      public RelayCommand OkCommand
      {
         get
         {
            // The command is created on first read and the same instance is returned afterwards.
            // The other commands follow the same pattern.
            return this._okCommand ?? (this._okCommand = new RelayCommand(this.ExecuteOkCommand));
         }
      }

      private void ExecuteOkCommand()
      {
         logger.Debug("ExecuteOkCommand");

         // A failed check leaves the dialog open with the edits intact, so the user can correct
         // them and press OK again.
         if (this.CanCommit() == true)
         {
            this.ApplyModification();

            // Close window
            this.Close();
         }
      }

      // Edit Section command
      private RelayCommand _editSectionCommand = null;

      public RelayCommand EditSectionCommand
      {
         get
         {
            return this._editSectionCommand ?? (this._editSectionCommand = new RelayCommand(this.ExecuteEditSectionCommand));
         }
      }

      private void ExecuteEditSectionCommand()
      {
         logger.Debug("ExecuteEditSectionCommand");

         GeneralSectionTO sectionTO = null;
         // A slab without a section opens the catalog with a null transfer object instead of one
         // built from the current section.
         if (this.SlabTO.Section != null)
         {
            sectionTO = GeneralSectionTO.CreateTO(this.SlabTO.Section);
         }

         WallSectionCatalogView sectionCatalogView = new WallSectionCatalogView(sectionTO);
         WallSectionCatalogViewModel viewModel = (WallSectionCatalogViewModel)sectionCatalogView.DataContext;
         viewModel.DisableConcreteXOption = true;

         // Registering UpdateSections lets the catalog push section changes back into this
         // dialog's view. The callback does nothing if this dialog's view has already been closed.
         viewModel.SetCallback(UpdateSections);

         // ShowDialog blocks until the catalog closes, and only then is the catalog view
         // destroyed.
         sectionCatalogView.ShowDialog();
         sectionCatalogView.Destroy();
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
         // Update data
         if (this.CanCommit() == true)
         {
            // Unlike OK, this keeps the dialog open, so the rows can be edited and applied again.
            this.ApplyModification();
         }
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





      public void Close()
      {
         // This expects View to be non-null, so Close must not be called twice on the same
         // instance.
         this.View.Close();
         this.View = null;
      }

      private void ApplyModification()
      {
         // Update model
         StageSlabDependentDataTO dependentDataTO = StageSlabDependentDataTO.CreateTO(ServiceLocator.SlabService.GetSlabById(this._slabTO.Id));
         // The stored per-stage data is cleared and refilled from the rows. A stage with no row
         // therefore ends up with no entry.
         dependentDataTO.Data.Clear();
         foreach (TBRowSlab tbRowSlab in this._stageActivation)
         {
            // Each row's data goes through CloneService before being stored, instead of the row's
            // own Data object being handed to the model.
            SlabStageDependentData stageActivation = ServiceLocator.CloneService.CloneSlabStageDependentData(tbRowSlab.Data);
            dependentDataTO.Data.Add(tbRowSlab.Stage, stageActivation);
         }

         // The change is sent as an action that pairs the slab's transfer object with the rebuilt
         // stage data. It is not written into the model here.
         CommandManager.RegisterActionRequest(new ModifySlabTOAction(this._slabTO, dependentDataTO));
      }

      private bool CanCommit()
      {
         bool ok = true;

         // An invalid Z returns at once, so only that message is shown and no later check runs.
         if (this.CheckIsZValid() == false)
         {
            return false;
         }

         // A null Winkler constant counts as 0, so the Winkler checks apply only to a strictly
         // positive value.
         if ((this._slabTO.WinklerConstant.Value ?? 0) > 0)
         {
            String message_Warning = GlobalRes.MessageBox_Warning;
            // With a Winkler constant, an end moment connection percent below 100 fails the check,
            // and the surcharge check below is then skipped.
            if (this._slabTO.EndMomentConnectionEffectivePercent.Value.Value < 100)
            {
               MessageBox.Show(SlabPropertyRes.Warning_Message_Winkler_Semirigid,
                                message_Warning,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error);
               ok = false;
            }

            if (ok == true)
            {
               int numError = 0;
               foreach (TBRowSlab tbRowSlab in this._stageActivation)
               {
                  // A row passes only when both Q1 and Q2 equal zero. For example, rows with (0,0)
                  // and (0,5) give numError 1, which shows the message and fails.
                  if (tbRowSlab.Data.Q1.Value == 0)
                  {
                     if (tbRowSlab.Data.Q2.Value == 0)
                     {
                        continue;
                     }
                  }
                  numError++;
               }
               if (numError > 0)
               {
                  MessageBox.Show(SlabPropertyRes.Warning_Message_Winkler_Surcharge,
                  message_Warning,
                  MessageBoxButton.OK,
                  MessageBoxImage.Error);
                  ok = false;
               }
            }
         }


         if (ok == true)
         {
            // cerco con x2 < x1
            if (this._stageActivation.Any(x => x.Data.X2.Value < x.Data.X1.Value && x.Data.X2.Value != null && x.Data.X1.Value != null) == false)
            {
               // nessuno ha x2<x1, ok
            }
            else
            {
               ok = false;
            }
         }


         // This check runs even after an earlier failure, so a second message can follow the first
         // one.
         if (this._slabTO.IsConnectedToSlaveNode == true)
         {
            int totalWallOnSlaveDof = 0;
            int total = 0;
            // Only non-null walls are counted. Every counted wall must have at least one element
            // on slave DOFs at the slab's Z.
            foreach (Wall wall in ServiceLocator.MainModelService.GetAllWallsByDesignSection(this.DesignSection))
            {
               if (wall != null)
               {
                  total++;
                  if (ParatieAnalysis.Utils.SlaveUtils.NoOfWallElementsOnSlaveDofs(wall, this.DesignSection, _slabTO.Z) > 0)
                  {
                     totalWallOnSlaveDof++;
                  }
               }
            }
            // For example, if two walls are counted and only one has elements on slave DOFs, 1 < 2
            // shows the warning and fails.
            if (totalWallOnSlaveDof < total)
            {
               MessageBox.Show(GlobalRes.Warning_Cannot_Assign_to_slave_dof, "Slab element", MessageBoxButton.OK, MessageBoxImage.Warning);
               ok = false;
            }
         }





         return ok;
      }
      private bool CheckIsZValid()
      {
         // This needs a current stage. Unlike Init, it does not handle a null stage or its parent.
         var stage = ServiceLocator.ApplicationService.CurrentStage;
         var wall1 = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallLeft);
         var wall2 = ServiceLocator.MainModelService.GetWallExtension(stage.Parent.WallRight);

         // Z is valid only inside the overlap of the two walls' intervals from Item1 to Item2. For
         // example, (-20, 0) and (-15, 2) give a lower bound of -15 and an upper bound of 0, so Z
         // must lie between -15 and 0 inclusive. If the intervals do not overlap, no Z passes.
         double maxWall_low = Math.Min(wall1.Item2.Value.Value, wall2.Item2.Value.Value);
         double maxWall_high = Math.Max(wall1.Item1.Value.Value, wall2.Item1.Value.Value);

         if (this.SlabTO.Z.Value.Value > maxWall_low || this.SlabTO.Z.Value.Value < maxWall_high)
         {
            MessageBox.Show(SlabPropertyRes.Warning_NoWallZCoordinate, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
         }

         return true;
      }

      private void UpdateSections()
      {
         // The catalog may call this after the dialog has closed, and the null check turns that
         // call into a no-op.
         if (_view != null)
         {
            this._view.UpdateSections();
         }
      }
   }

   /// <summary>
   /// The list type bound to the slab's stage grid.
   /// </summary>
   public class TBRowsSlab : List<TBRowSlab>
   {
      public TBRowsSlab() : base() { }
   }

   public class TBRowSlab
   {
      public TBRowSlab() { }
      /// <summary>
      /// StageNum and StageName are copied when the row is built, so they are not updated if the
      /// stage changes later. Data is kept as the object passed in, so grid edits change that
      /// object.
      /// </summary>
      public TBRowSlab(Stage stage, SlabStageDependentData data)
      {
         this.Stage = stage;
         this.StageNum = stage.Id;
         this.StageName = stage.Name;
         this.Data = data;
      }

      public Stage Stage { get; set; }
      public int StageNum { get; set; }
      public string StageName { get; set; }
      public SlabStageDependentData Data { get; set; }
   }
}
