using log4net;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using ParatiePlus.Event;
using log4net;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;
using ParatiePlus.UI.Component;
using System.Diagnostics;
using ParatiePlus.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.UI.View;
using ParatiePlus.Service.Core.Impl;
using System.Windows;

using Path = System.IO.Path;
using System.Windows.Threading;
using ParatiePlus.Drawing.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

namespace ParatiePlus.Command
{
	/// <summary>
	/// Class to manage the command actions as Undo and Redo operations
	/// </summary>
	public static class CommandManager
	{
		/// <summary>
		/// the application logger
		/// </summary>
		private static readonly ILog logger = LogManager.GetLogger(typeof(CommandManager));

		/// <summary>
		/// A Stack of ParatiePlActions contains all the action that the user has done thus which can be undone
		/// </summary>
		private static System.Collections.Generic.Stack<ParatiePlusAction> UndoableActions = new System.Collections.Generic.Stack<ParatiePlusAction>();

		/// <summary>
		/// A Stack of ParatiePlActions contains all the action that the user has undone thus which can be redone
		/// </summary>
		private static System.Collections.Generic.Stack<ParatiePlusAction> RedoableActions = new System.Collections.Generic.Stack<ParatiePlusAction>();

		/// <summary>
		/// the main menu view model
		/// </summary>
		public static MenuViewModel MenuViewModel { get; set; }

		private static Thread newWindowThread;
		private static ModalMessageView modalMessageView;

		/// <summary>
		/// Gets all the actions that can be undone
		/// </summary>
		/// <returns>A list of all the Undoable Actions</returns>
		public static List<ParatiePlusAction> GetUndoableActions()
		{
			// Stack.ToArray yields the top first, so index 0 of the returned list is the most
			// recent action, the next one to be undone.
			List<ParatiePlusAction> actionList = new List<ParatiePlusAction>(UndoableActions.ToArray());
			return actionList;
		}

		/// <summary>
		/// Gets all the actions that can be redone, e.g. actions that has been undone
		/// </summary>
		/// <returns>A list of all the Redoable Actions</returns>
		public static List<ParatiePlusAction> GetRedoableActions()
		{
			// Index 0 is the most recently undone action, the next one to be redone.
			List<ParatiePlusAction> actionList = new List<ParatiePlusAction>(RedoableActions.ToArray());
			return actionList;
		}


		/// <summary>
		/// Register the action start execution process for additional checks
		/// </summary>
		/// <param name="action">The ParatiePlusActions to be executed</param>
		public static void RegisterActionRequest(ParatiePlusAction action)
		{
			// Only actions that change data go through the invalidation prompts and get recorded;
			// any other action returns here without being recorded or pushed.
			if (action.HasDataChanged())
			{
				logger.Debug("action is modifying model " + action.ToString());

				// The filtration and stratigraphy checks return scope codes rather than flags: 0
				// means no invalidation, and higher values widen or pick the side, as decoded
				// below.
				bool isInvalidatingAnalysis = action.IsInvalidatingAnalysis();
				int isInvalidatingFiltration = action.IsInvalidatingFiltration();
				int isInvalidatingAnalysisStratigraphy = action.IsInvalidatingAnalysisStratigraphy();
				bool isInvalidatingAnalysisSlopeStability = action.IsInvalidatingSlopeStabilityResults();

				Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;

				// first operation that a user performs is to create a new project
				// disabling all the command or performing this kind of checks
				if (currentStage == null)
				{
					Project project = ServiceLocator.MainModelService.GetProject();
					if (project != null && project.DesignSectionList.Count > 0)
					{
						// select the first stage if it is not
						if (project.DesignSectionList[0].StageList.Count > 0)
						{
							ServiceLocator.ApplicationService.CurrentStage = project.DesignSectionList[0].StageList[0];
							currentStage = project.DesignSectionList[0].StageList[0];
						}
						else
						{
							return;
						}

						// select the first design assumption if it is not
						if (project.DesignSectionList[0].DesignAssumptionList.Count > 0)
						{
							ServiceLocator.ApplicationService.CurrentDesignAssumption = project.DesignSectionList[0].DesignAssumptionList[0];
						}
						else
						{
							return;
						}
					}
					else
					{
						return;
					}
				}


				// current design section instance
				DesignSection currDesignSection = currentStage.Parent;

				// The current design assumption is read after the block above, so it picks up the
				// assumption selected there.
				DesignAssumption currDesignAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption; 

				// check if the analysis results are present
				bool areValidResultsPresent = ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(currDesignSection,
					currDesignAssumption, true);

				// check if the filtration analysis results are present
				bool areValidResultsPresentInFiltration = ServiceLocator.FiltrationService.AreValidAnalysisResultsPresent(currentStage);

				// flag that maintain the response of the dialog box for invalidating the analysis stratigraphy result
				InvalidateResultEnum analysisInvalidationResult = InvalidateResultEnum.NOT_INVALIDATE;

				// ask the use if the analysis results must be invalidated
				if (isInvalidatingAnalysis && areValidResultsPresent && !StageViewModel.IsLoadingProject)
				{
					logger.Debug("action is invalidating analysis");

					string messageBoxText = SystemErrorsRes.AnalysisInvalidationAction_Message;
					string caption = SystemErrorsRes.AnalysisInvalidationAction_Caption;
					MessageBoxResult response = MessageBox.Show(messageBoxText, caption, MessageBoxButton.OKCancel);
					if (response == MessageBoxResult.Cancel)
					{
						logger.Debug("user have choose to not perform analysis invalidating action");

						// advice the on going analysis that it has to be aborted
						AnalysisMessageTO message = new AnalysisMessageTO(AnalysisMessageTypeEnum.NOT_INVALIDATED);
						logger.Debug("EVENT SND - Analysis invalidated - NOT INVALIDATED");
						WeakReferenceMessenger.Default.Send(new AnalysisEvent<AnalysisMessageTO>(AnalysisEventType.NOT_INVALIDATED, message));

						return;
					}
				}


				bool areResultsPresentForInvalidation;
				// A StageId of -1 marks a project-wide action, so slope stability results are
				// looked up across the whole project instead of for one stage.
				if (action.StageId == -1)
				{
					areResultsPresentForInvalidation = ServiceLocator.SlopeStabilityService.AreResultsPresentInProject();
				}
				else
				{
					// currentStage is replaced here by the stage the action targets. The
					// filtration message, the stratigraphy switch and the wall interaction checks
					// below all use this stage, not the previously selected one.
					currentStage = ServiceLocator.MainModelService.GetStageById(action.StageId);
					if (currentStage != null)
					{
						areResultsPresentForInvalidation = ServiceLocator.SlopeStabilityService.AreValidResultsPresent(currentStage);
					}
					else
					{
						areResultsPresentForInvalidation = false;
					}
				}


				// ask the use if the Slope Stability analysis results must be invalidated
				if (isInvalidatingAnalysisSlopeStability && areResultsPresentForInvalidation)
				{
					logger.Debug("action is invalidating slope stability analysis");

					string messageBoxText = SystemErrorsRes.SlopeStabilityAnalysisInvalidationAction_Message;
					string caption = SystemErrorsRes.SlopeStabilityAnalysisInvalidationAction_Caption;
					MessageBoxResult response = MessageBox.Show(messageBoxText, caption, MessageBoxButton.OKCancel);
					if (response == MessageBoxResult.Cancel)
					{
						logger.Debug("user have choose to not perform slope stability analysis invalidating action");
						// Cancelling here returns before the filtration prompt, so nothing has
						// been invalidated yet.
						return;
					}
				}



				// ask the use if the filtration analysis results must be invalidated
				if (isInvalidatingFiltration != 0 && areValidResultsPresentInFiltration)
				{
					logger.Debug("action is invalidating filtration");

					string messageBoxText = SystemErrorsRes.FiltrationAnalysisInvalidationAction_Message;
					string caption = SystemErrorsRes.FiltrationAnalysisInvalidationAction_Caption;
					MessageBoxResult response = MessageBox.Show(messageBoxText, caption, MessageBoxButton.OKCancel);
					if (response == MessageBoxResult.Cancel)
					{
						logger.Debug("user have choose to not perform filtration invalidating action");

						// advice the on going analysis that it has to be aborted
						FiltrationMessageTO message = new FiltrationMessageTO(FiltrationMessageTypeEnum.NOT_INVALIDATED);
						message.AnalyzedStage = currentStage;
						logger.Debug("EVENT SND - Filtration analysis invalidated - NOT INVALIDATED");
						WeakReferenceMessenger.Default.Send(new AnalysisEvent<FiltrationMessageTO>(AnalysisEventType.NOT_INVALIDATED, message));

						return;
					}
				}


				//flag that force the replacement of the analysis stratigraphy with the default one
				switch (isInvalidatingAnalysisStratigraphy)
				{
					// the action is not invalidating the analysis result
					case 0:
						analysisInvalidationResult = InvalidateResultEnum.NOT_INVALIDATE;
						break;

					// the action is invalidating both sides of the analysis result
					case 1:
						// The dialog appears only when the user has edited the layering by hand.
						// Otherwise the default layering is restored without asking.
						if (ServiceLocator.MainModelService.IsModifiedAnalysisStratigraphy(currDesignSection))
						{
							IsInvalidatingAnalysisStratigraphyView view = new IsInvalidatingAnalysisStratigraphyView(1);
							IsInvalidatingAnalysisStratigraphyViewModel viewModel =
								(IsInvalidatingAnalysisStratigraphyViewModel)view.DataContext;
							viewModel.SetUserResponseCallBack(UserResultForAnalysisStratigraphy);

							view.ShowDialog();

							// check if the user have chosen to cancel the operation
							if (UserResult == ResultEnum.ABORT_OPERATION)
							{
								analysisInvalidationResult = InvalidateResultEnum.ABORT_OPERATION;
							}

							//the user is pressing continue and reset the manual stratagraphy data
							if (UserResult == ResultEnum.CONTINUE_AND_RESET)
							{
								analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT;
							}
						}
						else
						{
							analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT;
						}

						break;
					// the action is invalidating the left side of the analysis result
					case 2:
						if (ServiceLocator.MainModelService.IsModifiedAnalysisStratigraphyLeftList(currDesignSection))
						{
							IsInvalidatingAnalysisStratigraphyView view = new IsInvalidatingAnalysisStratigraphyView(2);
							IsInvalidatingAnalysisStratigraphyViewModel viewModel =
								(IsInvalidatingAnalysisStratigraphyViewModel)view.DataContext;
							viewModel.SetUserResponseCallBack(UserResultForAnalysisStratigraphy);

							view.ShowDialog();

							// check if the user have chosen to cancel the operation
							if (UserResult == ResultEnum.ABORT_OPERATION)
							{
								analysisInvalidationResult = InvalidateResultEnum.ABORT_OPERATION;
							}
							//the user is pressing continue and reset the manual stratagraphy data
							if (UserResult == ResultEnum.CONTINUE_AND_RESET)
							{
								analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT_LEFT;
							}

							if (UserResult == ResultEnum.CONTINUE_WITHOUT_RESET)
							{
								analysisInvalidationResult = InvalidateResultEnum.CONTINUE_WITHOUT_RESET;
							}
						}
						else
						{
							analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT_LEFT;
						}

						break;
					case 3:
						if (ServiceLocator.MainModelService.IsModifiedAnalysisStratigraphyRightList(currDesignSection))
						{
							IsInvalidatingAnalysisStratigraphyView view = new IsInvalidatingAnalysisStratigraphyView(2);
							IsInvalidatingAnalysisStratigraphyViewModel viewModel =
								(IsInvalidatingAnalysisStratigraphyViewModel)view.DataContext;
							viewModel.SetUserResponseCallBack(UserResultForAnalysisStratigraphy);

							view.ShowDialog();

							// check if the user have chosen to cancel the operation
							if (UserResult == ResultEnum.ABORT_OPERATION)
							{
								analysisInvalidationResult = InvalidateResultEnum.ABORT_OPERATION;
							}
							//the user is pressing continue and reset the manual stratagraphy data
							if (UserResult == ResultEnum.CONTINUE_AND_RESET)
							{
								analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT_RIGHT;
							}

							if (UserResult == ResultEnum.CONTINUE_WITHOUT_RESET)
							{
								analysisInvalidationResult = InvalidateResultEnum.CONTINUE_WITHOUT_RESET;
							}
						}
						else
						{
							analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT_RIGHT;
						}

						break;
				}

				// the user have pressed cancel, the action won't start
				if (analysisInvalidationResult == InvalidateResultEnum.ABORT_OPERATION)
				{
					UserRequestTO message = new UserRequestTO(UserRequestTypeEnum.ABORT_OPERATION);
					logger.Debug("EVENT SND - UserRequestTO (ABORT_OPERATION) - MODIFY");
					WeakReferenceMessenger.Default.Send(new Event<UserRequestTO>(EventType.MODIFY, message));
					return;
				}

				// prevent the obsolete/inconsistency flags from being set until current action finish normal (=not abort)
				bool isLoadingProject = StageViewModel.IsLoadingProject;
				StageViewModel.IsLoadingProject = true;

				// this condition checks if the action is invalidating the analysis and if the current analysis results are present
				if (isInvalidatingAnalysis)
				{						
					if (areValidResultsPresent)
					{
						// Deleting a stage passes the id of that stage to the analysis
						// invalidation. Every other action passes 0.
						int newStageIdentifier = 0;

						if(action is DeleteStageAction)
						{
							newStageIdentifier = ((DeleteStageAction)action).StageId;
						}

						ServiceLocator.AnalysisService.InvalidateAnalysisResults(currDesignSection, true, false, newStageIdentifier);
						ServiceLocator.VerificationService.InvalidateVerificationResults(currDesignSection);					
					}
					// Stored images are discarded whenever the action invalidates the analysis,
					// even when no valid results were present.
					ServiceLocator.ImageService.Invalidate();
				}

				ManageFiltrationInvalidation(isInvalidatingFiltration, action.StageId);

				ManageSlopeStabilityAnalysisInvalidation(isInvalidatingAnalysisSlopeStability, action.StageId);

                StageViewModel.IsLoadingProject = isLoadingProject;
                // ...end of invalidation and allow almost unmodified currentStage and designSection
                StageViewModel.IsLoadingProject = false;


				// Change notification stays off when an analysis stratigraphy exists and a default
				// reset will follow. This keeps the reset from being reported as a separate
				// change.
				bool isInvalidNotifyAllowed = true;
				if (currDesignSection.AnalysisStratigraphy != null)
				{
					if (analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT ||
						analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT_LEFT ||
						analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT_RIGHT)
					{
						isInvalidNotifyAllowed = false;
					}
				}
				ServiceLocator.MainModelService.Notify = isInvalidNotifyAllowed;


				// Conditions to automatically disable WallInteraction, prior to reset of Layers, when application wall is more than one
				// and type of application are differenty

				ModifyWallElementTOAction modifyWallElementTOAction = action as ModifyWallElementTOAction;
				if (modifyWallElementTOAction != null)
				{
					if (modifyWallElementTOAction.WillAutoDisableEnableWallInteraction())
					{
						System.Windows.MessageBox.Show(ParatiePlusLocalization.AnalysisPropertyRes.EnableWallInteraction_warningMessage2,
						"Warning", MessageBoxButton.OK,
						MessageBoxImage.Warning);

						// create disable EnableWallInteraction action
						AnalysisPropertyTO autoDisableEnableWallInteractionTO = modifyWallElementTOAction.CreateAutoDisableEnableWallInteractionTO();
						if (autoDisableEnableWallInteractionTO != null)
						{
							ModifyAnalysisPropertyTOAction analysisPropertyTOAction = new ModifyAnalysisPropertyTOAction(autoDisableEnableWallInteractionTO);
							// record the action
							MainModelService.ActionManager.RecordAction(analysisPropertyTOAction);

							// advance the undo index
							UndoableActions.Push(analysisPropertyTOAction);
						}
					}
				}


				// perform the action
				MainModelService.ActionManager.RecordAction(action);
				MainModelService.ActionManager.EnumUndoableActions();
				ServiceLocator.MainModelService.SetModelModified(true);

				// Force analysis stratigraphy
				if (analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT)
				{
					ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphy(currDesignSection);
				}

				// Force left analysis stratigraphy
				if (analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT_LEFT)
				{
					ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphyLeftWall(currDesignSection, true);
				}

				// Force right analysis stratigraphy
				if (analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT_RIGHT)
				{
					ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphyRightWall(currDesignSection);
				}

				// advance the undo index
				UndoableActions.Push(action);

				// clear the redo actions
				RedoableActions.Clear();

				if (MenuViewModel != null)
				{
					MenuViewModel.UpdateCommandsState();
				}

				// notify the user on specific actions
				if (currDesignSection.AnalysisProperty.EnableWallInteraction)
				{
					ModifyStageDependentDataAction modifyStageDependentDataAction = action as ModifyStageDependentDataAction;

					if (modifyStageDependentDataAction != null)
					{
						// check if wall active state is changed
						if (modifyStageDependentDataAction.NewList.Any(x => x.Object is WallElement && !x.Active))
						{
							System.Windows.MessageBox.Show(ParatiePlusLocalization.AnalysisPropertyRes.EnableWallInteraction_warningMessage4,
							"Warning", MessageBoxButton.OK,
							MessageBoxImage.Warning);

							// Disable EnableWallInteraction 
							AnalysisPropertyTO autoDisableEnableWallInteractionTO = AnalysisPropertyTO.CreateTO(currDesignSection.AnalysisProperty);
							autoDisableEnableWallInteractionTO.EnableWallInteraction = false;
							ModifyAnalysisPropertyTOAction analysisPropertyTOAction = new ModifyAnalysisPropertyTOAction(autoDisableEnableWallInteractionTO);

							// record the action
							MainModelService.ActionManager.RecordAction(analysisPropertyTOAction);

							// advance the undo index
							UndoableActions.Push(analysisPropertyTOAction);
						}
					}
				}

				// check if EnableWallInteraction specific condition are verified
				if (currDesignSection.AnalysisProperty.EnableWallInteraction)
				{
					// Both walls start at 0, so a section with no wall element on one side
					// compares against 0.
					double LeftZ = 0.0;
					double RightZ = 0.0;
					double LeftMinZ = 0.0;
					double RightMinZ = 0.0;

					if (currentStage != null)
					{
						if (currentStage.Parent.WallLeft.IsEnabled && currentStage.Parent.WallRight.IsEnabled)
						{
							if (currentStage.Parent.StructuralElementList.Count() > 0)
							{
								// get wall element z and Zmin
								currDesignSection.StructuralElementList.ToList().ForEach(e =>
								{
									WallElement wall = e as WallElement;
									if (wall != null)
									{
										if (wall.Wall.WallPlacement == WallPlacementEnum.LEFT)
										{
											LeftZ = wall.Z.Value.Value;
											LeftMinZ = wall.ZMin.Value.Value;
										}
										else if (wall.Wall.WallPlacement == WallPlacementEnum.RIGHT)
										{
											RightZ = wall.Z.Value.Value;
											RightMinZ = wall.ZMin.Value.Value;
										}
									}
								});

								// if calculating is OK, break the cycle
								if (LeftZ == RightZ && LeftMinZ == RightMinZ)
								{
									return;
								}

								System.Windows.MessageBox.Show(ParatiePlusLocalization.AnalysisPropertyRes.EnableWallInteraction_warningMessage2,
							"Warning", MessageBoxButton.OK,
							MessageBoxImage.Warning);

								// create disable EnableWallInteraction action
								AnalysisPropertyTO autoDisableEnableWallInteractionTO = AnalysisPropertyTO.CreateTO(currDesignSection.AnalysisProperty);
								autoDisableEnableWallInteractionTO.EnableWallInteraction = false;
								ModifyAnalysisPropertyTOAction analysisPropertyTOAction = new ModifyAnalysisPropertyTOAction(autoDisableEnableWallInteractionTO);
								// record the action
								MainModelService.ActionManager.RecordAction(analysisPropertyTOAction);

								// advance the undo index
								UndoableActions.Push(analysisPropertyTOAction);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Perform the undo operation
		/// </summary>
		public static void PerformUndo()
		{
			// The model is reverted before the popped action drives invalidation, so the checks
			// see the restored state.
			MainModelService.ActionManager.Undo();

			if (UndoableActions.Count > 0)
			{
				ParatiePlusAction paratiePlusAction = UndoableActions.Pop();

				ManageFiltrationInvalidation(paratiePlusAction.IsInvalidatingFiltration(), paratiePlusAction.StageId);

				// Undo always passes true here, so seismic options are skipped in the analysis
				// invalidation.
				ManageAnalysisInvalidation(paratiePlusAction.StageId, true);

				ManageSlopeStabilityAnalysisInvalidation(paratiePlusAction.IsInvalidatingSlopeStabilityResults(), paratiePlusAction.StageId);

				ManageAnalysisStratigraphyInvalidation(paratiePlusAction.IsInvalidatingAnalysisStratigraphy(), paratiePlusAction.StageId);

				RedoableActions.Push(paratiePlusAction);

				if (MenuViewModel != null)
				{
					MenuViewModel.UpdateCommandsState();
				}
			}
		}
		public static void ClearActionUndoRedu() {
 
			UndoableActions.Clear();
			RedoableActions.Clear();
		}
		/// <summary>
		/// Perform the redo operation
		/// </summary>
		/// 
		public static void PerformRedo()
		{
			if (RedoableActions.Count > 0)
			{
				// transfer the action from the redoable history to the undoable one
				ParatiePlusAction paratiePlusAction = RedoableActions.Pop();
				// The action goes back onto the undo stack before the model redo runs.
				UndoableActions.Push(paratiePlusAction);

				MainModelService.ActionManager.Redo();


                ManageFiltrationInvalidation(paratiePlusAction.IsInvalidatingFiltration(), paratiePlusAction.StageId);
                bool clearAnalysisResults = false;
                if (paratiePlusAction is AddSeismicStagesAction)
                {
                    // For added seismic stages, seismic options are skipped only when the action
                    // does not invalidate the analysis. Every other action passes false.
                    clearAnalysisResults = paratiePlusAction.IsInvalidatingAnalysis() ? false : true;
                }
                ManageAnalysisInvalidation(paratiePlusAction.StageId, clearAnalysisResults);

                ManageSlopeStabilityAnalysisInvalidation(paratiePlusAction.IsInvalidatingSlopeStabilityResults(), paratiePlusAction.StageId);

				ManageAnalysisStratigraphyInvalidation(paratiePlusAction.IsInvalidatingAnalysisStratigraphy(), paratiePlusAction.StageId);

				if (MenuViewModel != null)
				{
					MenuViewModel.UpdateCommandsState();
				}
			}
		}


		/// <summary>
		/// Perform multiple undo with user interface waiting
		/// </summary>
		public static void PerformMultipleUndo(int times)
		{
			// The waiting window runs on its own thread because this thread is busy with the loop.
			// Each step sleeps 500 ms, so 4 undos take at least 2 seconds.
			NewWaitingWindow();
			for (int i = 0; i < times; i++)
			{
				PerformUndo();
				Thread.Sleep(500);
			}
			if (newWindowThread != null && newWindowThread.IsAlive)
			{
				// The window belongs to the other thread, so it has to be closed through its own
				// dispatcher.
				modalMessageView.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(modalMessageView.Close));
			}
		}

		/// <summary>
		/// Perform multiple redo with user interface waiting
		/// </summary>
		public static void PerformMultipleRedo(int times)
		{
			NewWaitingWindow();
			for (int i = 0; i < times; i++)
			{
				PerformRedo();
				Thread.Sleep(500);
			}
			if (newWindowThread != null && newWindowThread.IsAlive)
			{
				modalMessageView.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(modalMessageView.Close));
			}
		}

		/// <summary>
		/// This reads the current stage of the application service, which must be set. force opens
		/// the dialog even when the layering has not been edited by hand.
		/// </summary>
		private static void ManageAnalysisStratigraphyInvalidation(int isInvalidatingAnalysisStratigraphy, int stageId, bool force = false)
		{
			DesignSection currDesignSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

			//flag that force the replacement of the analysis stratigraphy with the default one
			InvalidateResultEnum analysisInvalidationResult = InvalidateResultEnum.NOT_INVALIDATE;
			switch (isInvalidatingAnalysisStratigraphy)
			{
				// the action is not invalidating the analysis result
				case 0:
					analysisInvalidationResult = InvalidateResultEnum.NOT_INVALIDATE;
					break;

				// the action is invalidating both sides of the analysis result
				case 1:
					if (ServiceLocator.MainModelService.IsModifiedAnalysisStratigraphy(currDesignSection) || force)
					{
						IsInvalidatingAnalysisStratigraphyView view = new IsInvalidatingAnalysisStratigraphyView(1);
						IsInvalidatingAnalysisStratigraphyViewModel viewModel =
							(IsInvalidatingAnalysisStratigraphyViewModel)view.DataContext;
						viewModel.SetUserResponseCallBack(UserResultForAnalysisStratigraphy);

						view.ShowDialog();

						// check if the user have chosen to cancel the operation
						if (UserResult == ResultEnum.ABORT_OPERATION)
						{
							analysisInvalidationResult = InvalidateResultEnum.ABORT_OPERATION;
						}

						//the user is pressing continue and reset the manual stratagraphy data
						if (UserResult == ResultEnum.CONTINUE_AND_RESET)
						{
							analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT;
						}
					}
					else
					{
						analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT;
					}

					break;
				// the action is invalidating the left side of the analysis result
				case 2:
					if (ServiceLocator.MainModelService.IsModifiedAnalysisStratigraphyLeftList(currDesignSection) || force)
					{
						IsInvalidatingAnalysisStratigraphyView view = new IsInvalidatingAnalysisStratigraphyView(2);
						IsInvalidatingAnalysisStratigraphyViewModel viewModel =
							(IsInvalidatingAnalysisStratigraphyViewModel)view.DataContext;
						viewModel.SetUserResponseCallBack(UserResultForAnalysisStratigraphy);

						view.ShowDialog();

						// check if the user have chosen to cancel the operation
						if (UserResult == ResultEnum.ABORT_OPERATION)
						{
							analysisInvalidationResult = InvalidateResultEnum.ABORT_OPERATION;
						}
						//the user is pressing continue and reset the manual stratagraphy data
						if (UserResult == ResultEnum.CONTINUE_AND_RESET)
						{
							analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT_LEFT;
						}

						if (UserResult == ResultEnum.CONTINUE_WITHOUT_RESET)
						{
							analysisInvalidationResult = InvalidateResultEnum.CONTINUE_WITHOUT_RESET;
						}
					}
					else
					{
						analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT_LEFT;
					}

					break;
				case 3:
					if (ServiceLocator.MainModelService.IsModifiedAnalysisStratigraphyRightList(currDesignSection) || force)
					{
						IsInvalidatingAnalysisStratigraphyView view = new IsInvalidatingAnalysisStratigraphyView(2);
						IsInvalidatingAnalysisStratigraphyViewModel viewModel =
							(IsInvalidatingAnalysisStratigraphyViewModel)view.DataContext;
						viewModel.SetUserResponseCallBack(UserResultForAnalysisStratigraphy);

						view.ShowDialog();

						// check if the user have chosen to cancel the operation
						if (UserResult == ResultEnum.ABORT_OPERATION)
						{
							analysisInvalidationResult = InvalidateResultEnum.ABORT_OPERATION;
						}
						//the user is pressing continue and reset the manual stratagraphy data
						if (UserResult == ResultEnum.CONTINUE_AND_RESET)
						{
							analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT_RIGHT;
						}

						if (UserResult == ResultEnum.CONTINUE_WITHOUT_RESET)
						{
							analysisInvalidationResult = InvalidateResultEnum.CONTINUE_WITHOUT_RESET;
						}
					}
					else
					{
						analysisInvalidationResult = InvalidateResultEnum.SET_DEFAULT_RIGHT;
					}

					break;
			}

			// The model is marked modified even when the code is 0 and nothing changes.
			ServiceLocator.MainModelService.SetModelModified(true);

			// Force analysis stratigraphy
			if (analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT)
			{
				ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphy(currDesignSection);
			}

			// Force left analysis stratigraphy
			if (analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT_LEFT)
			{
				ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphyLeftWall(currDesignSection, true);
			}

			// Force right analysis stratigraphy
			if (analysisInvalidationResult == InvalidateResultEnum.SET_DEFAULT_RIGHT)
			{
				ServiceLocator.MainModelService.SetDefaultAnalysisStratigraphyRightWall(currDesignSection);
			}
		}


		/// <summary>
		/// Scope codes: 1 covers the stage, 2 its design section, 3 the whole project. When the
		/// stage cannot be found, any non-zero code invalidates the whole project.
		/// </summary>
		private static void ManageFiltrationInvalidation(int isInvalidatingFiltration, int stageId)
		{
			Stage affectedStage = ServiceLocator.MainModelService.GetStageById(stageId);
			// manage filtration analysis invalidation
			if (affectedStage != null)
			{
				switch (isInvalidatingFiltration)
				{
					// the action is not invalidating the analysis result
					case 0:
						return;
					// the action is invalidating filtration analysis results for this stage
					case 1:
						ServiceLocator.FiltrationService.InvalidateAnalysisResults(affectedStage, true);
						return;
					// the action is invalidating filtration analysis results for this stage for the current design section
					case 2:
						ServiceLocator.FiltrationService.InvalidateAnalysisResults(affectedStage.Parent, true);
						return;
					// the action is invalidating filtration analysis results for this stage for the whole project
					case 3:
						ServiceLocator.FiltrationService.InvalidateAnalysisResults(true);
						return;
				}
			}
			else if (isInvalidatingFiltration != 0)
			{
				ServiceLocator.FiltrationService.InvalidateAnalysisResults(true);
			}
		}


		/// <summary>
		/// When the stage cannot be found, for example with -1, every design section of the project
		/// is invalidated.
		/// </summary>
		private static void ManageAnalysisInvalidation(int stageId, bool skipSeismicOptions = false)
		{
			Stage affectedStage = ServiceLocator.MainModelService.GetStageById(stageId);

			// Seismic options are skipped when the stage has a left or right earthquake stage, or
			// always when the caller asks for it.
			bool mustSkipSeismicOptions = affectedStage != null ? affectedStage.LeftEarthquakeStageId.HasValue || affectedStage.RightEarthquakeStageId.HasValue : false;
            if (skipSeismicOptions)
            {
                mustSkipSeismicOptions = true;
            }

			if (affectedStage != null)
			{
				ServiceLocator.AnalysisService.InvalidateAnalysisResults(affectedStage.Parent, true, mustSkipSeismicOptions);
			}
			else
			{
				foreach (DesignSection designSection in ServiceLocator.MainModelService.GetProject().DesignSectionList)
				{
					ServiceLocator.AnalysisService.InvalidateAnalysisResults(designSection, true, mustSkipSeismicOptions);
				}
			}
		}

		private static void ManageSlopeStabilityAnalysisInvalidation(bool isInvalidatingAnalysis, int stageId)
		{
			// For project-wide actions the results are invalidated without first checking that any
			// are present.
			if (stageId == -1)
			{
				if (isInvalidatingAnalysis)
				{
					ServiceLocator.SlopeStabilityService.InvalidateResults(stageId, true);
				}
			}
			else
			{
				Stage affectedStage = ServiceLocator.MainModelService.GetStageById(stageId);
				// manage slope stability analysis invalidation
				if (affectedStage != null && isInvalidatingAnalysis &&
					ServiceLocator.SlopeStabilityService.AreValidResultsPresent(affectedStage))
				{
					ServiceLocator.SlopeStabilityService.InvalidateResults(stageId, true);
				}
			}
		}

		/// <summary>
		/// The dialog callback stores the choice in a static field, which is read after ShowDialog
		/// returns.
		/// </summary>
		private static void UserResultForAnalysisStratigraphy(ResultEnum result)
		{
			UserResult = result;
		}

		private static void NewWaitingWindow()
		{
			newWindowThread = new Thread(ThreadStartingPoint);
			// WPF windows need an STA thread. A background thread does not keep the process alive
			// if it is left running.
			newWindowThread.SetApartmentState(ApartmentState.STA);
			newWindowThread.IsBackground = true;
			newWindowThread.Start();
		}

		private static void ThreadStartingPoint()
		{
			modalMessageView = new ModalMessageView();
			modalMessageView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			modalMessageView.ShowDialog();
			// The dispatcher loop keeps this thread pumping after the dialog closes.
			Dispatcher.Run();
		}

		/// <summary>
		/// The stratigraphy outcome of a request, shared by the request path and the undo/redo
		/// path.
		/// </summary>
		private enum InvalidateResultEnum { NOT_INVALIDATE, SET_DEFAULT, SET_DEFAULT_LEFT, SET_DEFAULT_RIGHT, ABORT_OPERATION, CONTINUE_WITHOUT_RESET };

		/// <summary>
		/// metodo per rimuovere l'ultima azione aggiunta dallo stack di undo
		/// </summary>
		public static void PopLastUndoableAction()
		{
			// Stack.Pop throws InvalidOperationException when the stack is empty. Only the local
			// stack changes, not the recorded history of the action manager.
			UndoableActions.Pop();
		}


		/// <summary>
		/// A single field shared by every stratigraphy dialog. It holds the last answer given.
		/// </summary>
		private static ResultEnum UserResult;





	}
}
