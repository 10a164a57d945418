/*
 * Turns right-click actions on the model-explorer tree into model edits. Each command property
 * creates its RelayCommand on first read and caches it in a backing field, so every binding shares
 * one instance. Each handler reads `_view.Tree.SelectedItem` and does nothing unless the node has
 * the expected item type. It then resolves model objects through the `ServiceLocator` services.
 * Most handlers end by queuing an action with `CommandManager.RegisterActionRequest` or by showing
 * a WPF `MessageBox`. Handlers taking an object array act only when it has exactly two elements,
 * stage first and wall second.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.Service.Core;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.UI.ViewModel
{ 
	public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
	{

		#region METHODS
		/// <summary>
		/// Renames the selected STAGE node. A modal `RenameWindow` opens prefilled with the current
		/// name. Only a true dialog result goes on to the name check. If `CheckStageNameChange`
		/// accepts the new text, the rename is queued as a `RenameStageAction`. Otherwise an error
		/// box is shown and the typed name is dropped, so the user must reopen the dialog to try
		/// again.
		/// </summary>
		private void ExecuteRenameStageCommand()
		{
			logger.Debug($"ExecuteRenameStageCommand");

			ModelExplorerItemViewModel itemViewModel = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (itemViewModel != null && itemViewModel.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.STAGE)
			{
				string oldName = itemViewModel.Item.Name;
				RenameWindow renameWindow = new RenameWindow();
				renameWindow.WindowText = oldName;
				var dialogResult = renameWindow.ShowDialog();

				// `ShowDialog` returns a nullable bool, so a cancelled or closed dialog (false or
				// null) leaves the stage untouched.
				if (dialogResult.HasValue && dialogResult.Value)
				{
					Stage stage = ServiceLocator.MainModelService.GetStageById(itemViewModel.Item.Id);
					// The uniqueness check runs on the stage fetched by the node's Id, after the
					// dialog closes, and not while typing.
					if (ServiceLocator.MainModelService.CheckStageNameChange(stage, renameWindow.WindowText))
					{
						logger.Debug($"renaming stageB {oldName} to {renameWindow.WindowText}");
						CommandManager.RegisterActionRequest(new ParatiePlus.Command.RenameStageAction(stage, renameWindow.WindowText));
					}
					else
					{
						string caption = SystemErrorsRes.StageNameAlreadyInUse_Caption;
						MessageBox.Show(SystemErrorsRes.StageNameAlreadyInUse_Message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
			}
		}

		/// <summary>
		/// Built on first read and kept in `_insertStageCommand`; every later read returns the same
		/// instance.
		/// </summary>
		public RelayCommand InsertStageCommand
		{
			get
			{
				if (_insertStageCommand == null)
					_insertStageCommand = new RelayCommand(ExecuteInsertStageCommand);

				return _insertStageCommand;
			}
		}

		/// <summary>
		/// Inserts a new stage right after the selected STAGE node. The stage node's parent is the
		/// stage-root node, whose parent is the design-section node, so the section is found two
		/// levels up. The insert index is the stage's position among its siblings plus one. For
		/// example, the third stage (index 2) gives 3, placing the new stage directly after it.
		/// </summary>
		private void ExecuteInsertStageCommand()
		{
			logger.Debug($"ExecuteInsertStageCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.STAGE)
			{
				ModelExplorerItemViewModel designSectionItemViewModel = viewModelItem.Parent.Parent;

				// `IndexOf` returns -1 when the item is absent, which would give index 0; the node
				// came from the tree's own selection, so it is normally found.
				Int32 indexOfStage = viewModelItem.Parent.Children.IndexOf(viewModelItem) + 1;
				DesignSection parent = ServiceLocator.MainModelService.GetDesignSectionById(designSectionItemViewModel.Item.Id);
				logger.Debug($"adding stageB in position {indexOfStage} to {parent}");
				// The parent, the computed index and the remaining two arguments go to
				// `AddStageAction`, which performs the insertion when the request is processed.
				CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddStageAction(parent, indexOfStage, null, true));
			}
		}

		public RelayCommand AddStageCommand
		{
			get
			{
				if (_addStageCommand == null)
					_addStageCommand = new RelayCommand(ExecuteAddStageCommand);

				return _addStageCommand;
			}
		}

		/// <summary>
		/// Appends a stage when the STAGE_ROOT node itself is selected. The root's parent node
		/// carries the design-section Id. Only the section is passed to the action, so placement is
		/// left to `AddStageAction`.
		/// </summary>
		private void ExecuteAddStageCommand()
		{
			logger.Debug($"ExecuteAddStageCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.STAGE_ROOT)
			{
				ParatiePlus.Drawing.Util.ModelExplorerItem item = viewModelItem.Parent.Item;
				DesignSection parent = ServiceLocator.MainModelService.GetDesignSectionById(item.Id);
				logger.Debug($"adding stageB transferObject {parent}");
				CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddStageAction(parent));
			}
		}

		/// <summary>
		/// Cached in `_renameAllStageCommand` after the first read, the same way as the other
		/// command properties.
		/// </summary>
		public RelayCommand RenameAllStageCommand
		{
			get
			{
				if (_renameAllStageCommand == null)
					_renameAllStageCommand = new RelayCommand(ExecuteRenameAllStageCommand);

				return _renameAllStageCommand;
			}
		}

		/// <summary>
		/// Renumbers every stage of a design section from the selected STAGE_ROOT node. Its parent
		/// node must be a DESIGN_SECTION, and the section and its `StageList` must be non-null;
		/// otherwise nothing happens. Unlike the other stage edits, the new names go straight to
		/// `RenameStages` on the main model service rather than through `CommandManager`.
		/// </summary>
		private void ExecuteRenameAllStageCommand()
		{
			logger.Debug($"ExecuteRenameAllStageCommand");
			IMainModelService mainModelService = ServiceLocator.MainModelService;

			ModelExplorerItemViewModel itemViewModel = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (itemViewModel != null && itemViewModel.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.STAGE_ROOT)
			{
				ModelExplorerItemViewModel design = itemViewModel.Parent;

				if (design != null && design.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.DESIGN_SECTION)
				{

					DesignSection designSection = mainModelService.GetDesignSectionById(design.Item.Id);

					if (designSection != null && designSection.StageList != null)
					{
						// Numbering starts at 1 and follows `StageList` order, so three stages
						// become "Stage 1", "Stage 2" and "Stage 3".
						Int32 counter = 1;

						// Keyed by the `Stage` object, so `Add` throws `ArgumentException` if the
						// same stage is listed twice.
						Dictionary<Stage, String> stageDict = new Dictionary<Stage, string>();

						foreach (Stage stage in designSection.StageList)
						{
							stageDict.Add(stage, $"Stage {counter.ToString()}");
							counter++;
						}

						// All names are handed over in one call, after the whole dictionary is
						// built.
						mainModelService.RenameStages(stageDict);
					}
				}
			}
		}

		public RelayCommand DeleteStageCommand
		{
			get
			{
				if (_deleteStageCommand == null)
					_deleteStageCommand = new RelayCommand(ExecuteDeleteStageCommand);

				return _deleteStageCommand;
			}
		}

		/// <summary>
		/// Deletes the selected STAGE node. `delSeism` starts true and becomes false only when this
		/// stage's Id equals the `StageId` stored in its design section's `SeismicOptions`. For
		/// example, deleting stage 5 while `SeismicOptions.StageId` is 5 passes false. What the
		/// flag changes is decided by `DeleteStageAction`.
		/// </summary>
		private void ExecuteDeleteStageCommand()
		{
			logger.Debug($"ExecuteDeleteStageCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.STAGE)
			{
				Stage stage = ServiceLocator.MainModelService.GetStageById(viewModelItem.Item.Id);
				logger.Debug($"deleting stage {stage}");
				// `stage`, `stage.Parent` and its `SeismicOptions` are dereferenced without
				// checks. The lookup must therefore return a stage with a parent that has seismic
				// options, or a `NullReferenceException` follows.
				SeismicOptions seismicOptions = stage.Parent.SeismicOptions;
				Boolean delSeism = true;

				if (seismicOptions.StageId == stage.Id)
				{
					delSeism = false;
				}
				
				CommandManager.RegisterActionRequest(new ParatiePlus.Command.DeleteStageAction(stage, delSeism));
			}
		}

		#endregion




		#region WALL ACTION


		/// <summary>
		/// Cached in `_wallPropertyCommand` on first read.
		/// </summary>
		public RelayCommand WallPropertyCommand
		{
			get
			{
				if (_wallPropertyCommand == null)
					_wallPropertyCommand = new RelayCommand(ExecuteWallPropertyCommand);

				return _wallPropertyCommand;
			}
		}

		/// <summary>
		/// Opens `WallPropertyView` modally for the selected WALL node. The wall is looked up by
		/// the node's Id and skipped if not found. The dialog result is not read, and nothing is
		/// queued here.
		/// </summary>
		private void ExecuteWallPropertyCommand()
		{
			logger.Debug($"ExecuteWallPropertyCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.WALL)
			{
				Wall wall = ServiceLocator.MainModelService.GetWallById(viewModelItem.Item.Id);

				if (wall != null)
				{
					WallPropertyView wallPropertyView = new WallPropertyView(wall);
					wallPropertyView.ShowDialog();
				}
			}
		}

		public RelayCommand SelectWallCommand
		{
			get
			{
				if (_selectWallCommand == null)
					_selectWallCommand = new RelayCommand(ExecuteSelectWallCommand);

				return _selectWallCommand;
			}
		}

		/// <summary>
		/// Makes the selected wall the application-wide selection, then switches the current stage
		/// to the first stage of that wall's design section. Selection is set before the stage. The
		/// section found by wall Id must exist and have at least one stage, or indexing
		/// `StageList[0]` fails.
		/// </summary>
		private void ExecuteSelectWallCommand()
		{
			logger.Debug($"ExecuteSelectWallCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.WALL)
			{
				Wall wall = ServiceLocator.MainModelService.GetWallById(viewModelItem.Item.Id);

				if (wall != null)
				{
					// The wall is wrapped in a new `CurrentSelection`, which replaces whatever was
					// selected before.
					ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wall);

					DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);

					ServiceLocator.ApplicationService.CurrentStage = designSection.StageList[0];
				}
			}
		}
		#endregion




		#region WALL ELEMENT ACTIONS

		/// <summary>
		/// Parameterised command: the bound value must be an object array, which reaches the
		/// handler unchanged.
		/// </summary>
		public RelayCommand<Object[]> AddWallElementCommand
		{
			get
			{
				if (_addWallElementCommand == null)
					_addWallElementCommand = new RelayCommand<Object[]>(ExecuteAddWallElementCommand);

				return _addWallElementCommand;
			}
		}

		/// <summary>
		/// `param` must not be null, since `Length` is read first. Elements that are not a `Stage`
		/// or a `Wall` become null through `as` and are passed on as null. The action is queued
		/// only when a WALL_ELEMENT node is selected. Note the argument order: wall first, stage
		/// second, the reverse of the array.
		/// </summary>
		private void ExecuteAddWallElementCommand(object[] param)
		{
			logger.Debug($"ExecuteAddWallElementCommand");

			if (param.Length == 2)
			{
				Stage stage = param[0] as Stage;

				Wall wall = param[1] as Wall;

				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

				Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.WALL_ELEMENT)
				{
					CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddWallElementAction(wall, stage));
				}
			}
		}

		#endregion

		#region COMBINED WALL ELEMENT ACTIONS

		/// <summary>
		/// Cached in `_addCombinedWallElementCommand` on first read.
		/// </summary>
		public RelayCommand<Object[]> AddCombinedWallElementCommand
		{
			get
			{
				if (_addCombinedWallElementCommand == null)
					_addCombinedWallElementCommand = new RelayCommand<Object[]>(ExecuteAddCombinedWallElementCommand);

				return _addCombinedWallElementCommand;
			}
		}

		private void ExecuteAddCombinedWallElementCommand(object[] param)
		{
			logger.Debug($"ExecuteAddCombinedWallElementCommand");

			if (param.Length == 2)
			{
				Object stage = param[0];

				Wall wall = param[1] as Wall;

				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

				Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.COMBINED_WALL_ELEMENT)
				{
					if (ServiceLocator.CombinedWallElementService.GetCombinedWallSections().Count > 0)
					{
						if (currentStage != null && currentStage.Parent != null && wall != null)
						{
							// The action gets `ServiceLocator.ApplicationService.CurrentStage`,
							// not the array's first element.
							CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddCombinedWallElementAction(wall, currentStage));
						}
						else
						{
							String caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
							MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.SelectWall, caption, MessageBoxButton.OK, MessageBoxImage.Error);
						}
					}
					else
					{
						String caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
						MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.NoSectionsAvailable, caption, MessageBoxButton.OK, MessageBoxImage.Error);
					}
				}
			}
		}

		#endregion

		#region TIEBACK ACTIONS

		public RelayCommand<Object[]> AddTiebackCommand
		{
			get
			{
				if (_addTiebackCommand == null)
					_addTiebackCommand = new RelayCommand<Object[]>(ExecuteAddTiebackCommand);

				return _addTiebackCommand;
			}
		}

		/// <summary>
		/// Reads the stage and wall from the two-element array and queues an `AddTieBackAction`
		/// with two further null arguments once the selection type and the service check pass.
		/// </summary>
		private void ExecuteAddTiebackCommand(object[] param)
		{
			logger.Debug($"ExecuteAddTiebackCommand");

			if (param.Length == 2)
			{
				Stage stage = param[0] as Stage;

				Wall wall = param[1] as Wall;
				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
				// The tieback service decides per wall and stage, with showWarning true, whether a
				// tieback may be added. A refusal shows nothing here.
				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.TIEBACK
					&& ServiceLocator.TieBackService.CanAddTiebackByWallAndStage(wall, stage, showWarning: true))
				{
					CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddTieBackAction(wall, stage, null, null));
				}
			}
		}
		#endregion

		#region STRUTS ACTIONS

		/// <summary>
		/// Typed command: the bound parameter must be a `Stage`, not an object array.
		/// </summary>
		public RelayCommand<Stage> AddStrutCommand
		{
			get
			{
				if (_addStrutCommand == null)
					_addStrutCommand = new RelayCommand<Stage>(ExecuteAddStrutCommand);

				return _addStrutCommand;
			}
		}

		private void ExecuteAddStrutCommand(Stage stage)
		{
			logger.Debug($"ExecuteAddStrutCommand");

			if (stage != null)
			{
				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.STRUT)
				{

					if (ServiceLocator.StrutService.GetStrutSections().Count > 0)
					{
						if (ServiceLocator.StrutService.CheckCanAddStrutByStage(stage))
						{
							CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddStrutAction(stage));
						}
					}
					else
					{
						String caption = ParatiePlusLocalization.SystemErrorsRes.Warning;
						MessageBox.Show(ParatiePlusLocalization.SystemErrorsRes.NoSectionsAvailable, caption, MessageBoxButton.OK, MessageBoxImage.Error);
					}

				}
			}
		}

		#endregion

		#region GENERIC SUPPORT ACTIONS

		/// <summary>
		/// Cached in `_addGeogridCommand` on first read.
		/// </summary>
		public RelayCommand<Object[]> AddGeogridCommand
		{
			get
			{
				if (_addGeogridCommand == null)
					_addGeogridCommand = new RelayCommand<Object[]>(ExecuteAddGeogridCommand);
				return _addGeogridCommand;
			}
		}

		/// <summary>
		/// Adds a geogrid when a GEOGRID node is selected. Both array elements are read, but only
		/// the stage is handed to `AddGeogridAction`, and no service check runs first.
		/// </summary>
		private void ExecuteAddGeogridCommand(object[] param)
		{
			logger.Debug($"ExecuteAddGeogridCommand");

			if (param.Length == 2)
			{
				Stage stage = param[0] as Stage;

				Wall wall = param[1] as Wall;
				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.GEOGRID)
				{
					CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddGeogridAction(stage));
				}
			}
		}

		public RelayCommand<Object[]> AddGeopileCommand
		{
			get
			{
				if (_addGeopileCommand == null)
					_addGeopileCommand = new RelayCommand<Object[]>(ExecuteAddGeopileCommand);
				return _addGeopileCommand;
			}
		}

		/// <summary>
		/// Same pattern as the geogrid handler for GEOPILE nodes: only the stage reaches
		/// `AddGeopileAction`.
		/// </summary>
		private void ExecuteAddGeopileCommand(object[] param)
		{
			logger.Debug($"ExecuteAddGeopileCommand");

			if (param.Length == 2)
			{
				Stage stage = param[0] as Stage;

				Wall wall = param[1] as Wall;
				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.GEOPILE)
				{
					CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddGeopileAction(stage));
				}
			}
		}

		public RelayCommand<Object[]> AddRakerCommand
		{
			get
			{
				if (_addRakerCommand == null)
					_addRakerCommand = new RelayCommand<Object[]>(ExecuteAddRakerCommand);

				return _addRakerCommand;
			}
		}

		/// <summary>
		/// Queues `AddRakerAction` with wall and stage when the selected node's type is RACKER, the
		/// enum member used for this node.
		/// </summary>
		private void ExecuteAddRakerCommand(object[] param)
		{
			logger.Debug($"ExecuteAddRakerCommand");

			if (param.Length == 2)
			{
				Stage stage = param[0] as Stage;

				Wall wall = param[1] as Wall;
				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.RACKER)
				{
					CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddRakerAction(wall, stage));
				}
			}
		}

		#endregion

		#region REBARS ACTIONS
		/// <summary>
		/// Cached in `_addLeftRebarsCommand` on first read.
		/// </summary>
		public RelayCommand AddLeftRebarsCommand
		{
			get
			{
				if (_addLeftRebarsCommand == null)
					_addLeftRebarsCommand = new RelayCommand(ExecuteAddLeftRebarsCommand);

				return _addLeftRebarsCommand;
			}
		}

		/// <summary>
		/// Resolves the chain from the selected LONG_REINF node: longitudinal reinforcement, then
		/// its reinforcement cage, then the wall section holding that cage. None of these lookups
		/// is null-checked. Only SOLID_OR_PILES sections go further; other section types are
		/// ignored silently. A Tshape concrete section is refused with a message box, and every
		/// other concrete type queues `AddLeftRebarAction`.
		/// </summary>
		private void ExecuteAddLeftRebarsCommand()
		{
			logger.Debug($"ExecuteAddLeftRebarsCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.LONG_REINF)
			{
				LongitudinalReinforcement longReinf = ServiceLocator.MainModelService.GetLongitudinalReinforcementById(viewModelItem.Item.Id);
				ReinforcementCage reinforcementCage = ServiceLocator.MainModelService.GetReinforcementCageByLongitudinaleReinforcementId(longReinf.Id);
				GeneralSection section = ServiceLocator.MainModelService.GetWallSectionByReinforcementCage(reinforcementCage);
				if (section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
				{
					if (section.ConcreteSectionType != ConcreteSectionTypeEnum.Tshape)
					{
						CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddLeftRebarAction(longReinf));
					}
					else
						MessageBox.Show("Cannot perform this command", "reinforcement cage", MessageBoxButton.OK);
				}
			}
		}


		public RelayCommand AddRightRebarsCommand
		{
			get
			{
				if (_addRightRebarsCommand == null)
					_addRightRebarsCommand = new RelayCommand(ExecuteAddRightRebarsCommand);

				return _addRightRebarsCommand;
			}
		}

		/// <summary>
		/// Same lookup chain as the left-rebar handler, with a narrower rule: only a Solid concrete
		/// section queues `AddRightRebarAction`. Every other concrete type, Tshape included, gets
		/// the message box. A section type that passes on the left can therefore be refused on the
		/// right.
		/// </summary>
		private void ExecuteAddRightRebarsCommand()
		{
			logger.Debug($"ExecuteAddRightRebarsCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.LONG_REINF)
			{
				LongitudinalReinforcement longReinf = ServiceLocator.MainModelService.GetLongitudinalReinforcementById(viewModelItem.Item.Id);
				ReinforcementCage reinforcementCage = ServiceLocator.MainModelService.GetReinforcementCageByLongitudinaleReinforcementId(longReinf.Id);
				GeneralSection section = ServiceLocator.MainModelService.GetWallSectionByReinforcementCage(reinforcementCage);
				if (section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
				{
					if (section.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
					{
						CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddRightRebarAction(longReinf));
					}
					else
						MessageBox.Show("Cannot perform this command", "reinforcement cage", MessageBoxButton.OK);
				}
			}
		}



		/// <summary>
		/// Cached in `_addShearsCommand` on first read.
		/// </summary>
		public RelayCommand AddShearsCommand
		{
			get
			{

				if (_addShearsCommand == null)
					_addShearsCommand = new RelayCommand(ExecuteAddShearsCommand);

				return _addShearsCommand;
			}
		}

		/// <summary>
		/// Queues shear reinforcement for the selected LONG_REINF node with no section-type check.
		/// The reinforcement found by Id is passed straight to the action.
		/// </summary>
		private void ExecuteAddShearsCommand()
		{
			logger.Debug($"ExecuteAddShearsCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.LONG_REINF)
			{
				CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddShearReinforcementAction(ServiceLocator.MainModelService.GetLongitudinalReinforcementById(viewModelItem.Item.Id)));
			}
		}


		/// <summary>
		/// Cached in `_deleteLongReinfCommand` on first read.
		/// </summary>
		public RelayCommand DeleteLongReinfCommand
		{
			get
			{
				if (_deleteLongReinfCommand == null)
					_deleteLongReinfCommand = new RelayCommand(ExecuteDeleteLongReinfCommand);

				return _deleteLongReinfCommand;
			}
		}

		/// <summary>
		/// Asks for confirmation before looking at the selection, so the box appears even when no
		/// LONG_REINF node is selected. Answering No returns at once; Yes goes on to queue
		/// `DeleteLongitudinalReinforcementAction` for the reinforcement found by the node's Id.
		/// </summary>
		private void ExecuteDeleteLongReinfCommand()
		{
			if (MessageBox.Show(GlobalRes.MessageBox_DeleteElement, GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
			{
				return;
			}
			logger.Debug($"ExecuteDeleteLongReinfCommand");

			ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.LONG_REINF)
			{
				CommandManager.RegisterActionRequest(new ParatiePlus.Command.DeleteLongitudinalReinforcementAction(ServiceLocator.MainModelService.GetLongitudinalReinforcementById(viewModelItem.Item.Id)));
			}
		}

		#endregion

		#region SLAB ACTIONS

		/// <summary>
		/// Typed command whose parameter is the target `Stage`.
		/// </summary>
		public RelayCommand<Stage> AddSlabCommand
		{
			get
			{
				if (_addSlabCommand == null)
					_addSlabCommand = new RelayCommand<Stage>(ExecuteAddSlabCommand);

				return _addSlabCommand;
			}
		}

		/// <summary>
		/// Adds a slab to a non-null stage when a SLAB node is selected. Because `&amp;&amp;`
		/// short-circuits, `CheckCanAddSlabByStage` is called only once the selection type matches.
		/// A refusal queues nothing here.
		/// </summary>
		private void ExecuteAddSlabCommand(Stage stage)
		{
			logger.Debug($"ExecuteAddSlabCommand");
			if (stage != null)
			{
				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.SLAB
					&& ServiceLocator.SlabService.CheckCanAddSlabByStage(stage))
				{
					CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddSlabAction(stage));
				}
			}
		}

		#endregion

		#region SUPPORT ACTIONS

		/// <summary>
		/// Cached in `_addSpringSupportCommand` on first read.
		/// </summary>
		public RelayCommand<Object[]> AddSpringSupportCommand
		{
			get
			{
				if (_addSpringSupportCommand == null)
					_addSpringSupportCommand = new RelayCommand<Object[]>(ExecuteAddSpringSupportCommand);

				return _addSpringSupportCommand;
			}
		}

		/// <summary>
		/// Queues `AddSpringAction` with wall and stage from the two-element array when a
		/// SPRING_SUPPORT node is selected. No service check runs first.
		/// </summary>
		private void ExecuteAddSpringSupportCommand(object[] param)
		{
			logger.Debug($"ExecuteAddSpringSupportCommand");

			if (param.Length == 2)
			{
				Stage stage = param[0] as Stage;

				Wall wall = param[1] as Wall;
				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.SPRING_SUPPORT)
				{
					CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddSpringAction(wall, stage));
				}
			}
		}


		/// <summary>
		/// Cached in `_addFixedSupportCommand` on first read.
		/// </summary>
		public RelayCommand<Object[]> AddFixedSupportCommand
		{
			get
			{
				if (_addFixedSupportCommand == null)
					_addFixedSupportCommand = new RelayCommand<Object[]>(ExecuteAddFixedSupportCommand);

				return _addFixedSupportCommand;
			}
		}

		/// <summary>
		/// Queues `AddFixedSupportAction` with wall and stage when a FIXED_SUPPORT node is
		/// selected. As with spring supports, no service check is made first.
		/// </summary>
		private void ExecuteAddFixedSupportCommand(object[] param)
		{
			logger.Debug($"ExecuteAddFixedSupportCommand");

			if (param.Length == 2)
			{
				Stage stage = param[0] as Stage;

				Wall wall = param[1] as Wall;
				ModelExplorerItemViewModel viewModelItem = this._view.Tree.SelectedItem as ModelExplorerItemViewModel;
				if (viewModelItem != null && viewModelItem.Item.Type == ParatiePlus.Drawing.Util.ModelExplorerItemTypeEnum.FIXED_SUPPORT)
				{
					CommandManager.RegisterActionRequest(new ParatiePlus.Command.AddFixedSupportAction(wall, stage));
				}
			}
		}


		/// <summary>
		/// Built on first read and kept in `_addAnnularRingCommand`. Its handler takes an
		/// object-array parameter, like the other support commands.
		/// </summary>
		public RelayCommand<Object[]> AddAnnularRingCommand
		{
			get
			{
				if (_addAnnularRingCommand == null)
					_addAnnularRingCommand = new RelayCommand<Object[]>(ExecuteAddAnnularRingCommand);

				return _addAnnularRingCommand;
			}
		}

		#endregion
	}
}
