/*
 * Backs a dialog that edits the analysis stratigraphy of the design section owning the current
 * stage. Init copies the section's AnalysisStratigraphy into a transfer object and exposes a left
 * or right layer list only for a wall that exists, is enabled and has layers. After edits the view
 * calls the elevation checks, which set per-side committable flags; CheckCommittable combines them
 * into IsCommittable and refreshes the Apply and OK buttons. Apply and OK queue a modify action
 * built from the transfer object, and each reset command rebuilds one side from default
 * elevations. View must be assigned before any command or check runs, since those use its
 * controls.
 */
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using static ParatiePlus.Util.ServiceLocator;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ParatiePlus.Util;
using ParatiePlusModel.Model;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

using System.Linq;

namespace ParatiePlus.UI.ViewModel
{
	public class AnalysisStratigraphyPropertyViewModel : MvvmlightCompatViewModel
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(
						   System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public AnalysisStratigraphyPropertyViewModel()
			: base()
		{
			// Init touches no view controls, so it can run before View is assigned.
			Init();
			System.Console.WriteLine("******************* CONSTR AnalysisStratigraphyPropertyViewModel()");
		}

		~AnalysisStratigraphyPropertyViewModel()
		{
			System.Console.WriteLine("******************* DESTR AnalysisStratigraphyPropertyViewModel()");
		}

		private void Init()
		{
			// With no current stage DesignSection stays null and nothing else is initialized, so
			// AnalysisStratigraphyTO remains null and both sides keep their default enabled state.
			DesignSection = ApplicationService.CurrentStage != null ? ApplicationService.CurrentStage.Parent : null;

			if (DesignSection != null)
			{
				logger.Debug("initializing for analysis stratigraphy: " + DesignSection?.ToString());

				// Edits go to this transfer object, not to the model; the model is only reached
				// through ApplyModification.
				AnalysisStratigraphyTO = AnalysisStratigraphyTO.CreateTO(DesignSection.AnalysisStratigraphy);
				// A side is shown only if its wall exists, is enabled and has at least one
				// analysis layer; otherwise its list is null and the side is disabled.
				if (DesignSection.WallLeft != null && DesignSection.WallLeft.IsEnabled
					&& AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs.Count > 0)
				{
					IsEnabledLeftSide = true;
					// LeftList is the same collection instance as the transfer object's, so grid
					// edits land directly in what Apply submits.
					LeftList = AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs;
				}
				else
				{
					IsEnabledLeftSide = false;
					LeftList = null;
				}

				if (DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled
					&& AnalysisStratigraphyTO.RightWallAnalysisLayerTOs.Count > 0)
				{
					IsEnabledRightSide = true;

					RightList = AnalysisStratigraphyTO.RightWallAnalysisLayerTOs;
				}
				else
				{
					IsEnabledRightSide = false;
					RightList = null;
				}
			}
		}

		public const string DesignSectionPropertyName = "DesignSection";
		private DesignSection _designSection;

		public DesignSection DesignSection
		{
			get
			{
				return _designSection;
			}
			set
			{
				_designSection = value;
				RaisePropertyChanged(DesignSectionPropertyName);
			}
		}

		private AnalysisStratigraphyPropertyView _view;
		/// <summary>
		/// Write-only; once the view is known, the reset buttons re-read their IsEnabled bindings.
		/// </summary>
		public AnalysisStratigraphyPropertyView View { set { _view = value; UpdateButtonBinding(); } }

		public const string AnalysisStratigraphyTOPropertyName = "AnalysisStratigraphyTO";
		private AnalysisStratigraphyTO _analysisStratigraphyTO;

		public AnalysisStratigraphyTO AnalysisStratigraphyTO
		{
			get
			{
				return _analysisStratigraphyTO;
			}
			set
			{
				Set(AnalysisStratigraphyTOPropertyName, ref _analysisStratigraphyTO, value);
			}
		}

		public const string LeftListPropertyName = "LeftList";
		private ObservableCollection<AnalysisSoilLayerTO> _leftList;

		public ObservableCollection<AnalysisSoilLayerTO> LeftList
		{
			get
			{
				return _leftList;
			}
			set
			{
				Set(LeftListPropertyName, ref _leftList, value);
			}
		}

		public const string RightListPropertyName = "RightList";
		private ObservableCollection<AnalysisSoilLayerTO> _rightList;

		public ObservableCollection<AnalysisSoilLayerTO> RightList
		{
			get
			{
				return _rightList;
			}
			set
			{
				Set(RightListPropertyName, ref _rightList, value);
			}
		}

		public const string LeftAnalysisSoilLayerTOPropertyName = "LeftAnalysisSoilLayerTO";
		private AnalysisSoilLayerTO _leftAnalysisSoilLayerTO;

		public AnalysisSoilLayerTO LeftAnalysisSoilLayerTO
		{
			get
			{
				return _leftAnalysisSoilLayerTO;
			}
			set
			{
				Set(LeftAnalysisSoilLayerTOPropertyName, ref _leftAnalysisSoilLayerTO, value);
			}
		}

		public const string RightAnalysisSoilLayerTOPropertyName = "RightAnalysisSoilLayerTO";
		private AnalysisSoilLayerTO _rightAnalysisSoilLayerTO;

		public AnalysisSoilLayerTO RightAnalysisSoilLayerTO
		{
			get
			{
				return _rightAnalysisSoilLayerTO;
			}
			set
			{
				Set(RightAnalysisSoilLayerTOPropertyName, ref _rightAnalysisSoilLayerTO, value);
			}
		}

		public const string IsEnabledLeftSidePropertyName = "IsEnabledLeftSide";
		private bool _isEnabledLeftSide = true;

		public bool IsEnabledLeftSide
		{
			get
			{
				return _isEnabledLeftSide;
			}
			set
			{
				Set(IsEnabledLeftSidePropertyName, ref _isEnabledLeftSide, value);
			}
		}

		public const string IsEnabledRightSidePropertyName = "IsEnabledRightSide";
		private bool _isEnabledRightSide = true;

		public bool IsEnabledRightSide
		{
			get
			{
				return _isEnabledRightSide;
			}
			set
			{
				Set(IsEnabledRightSidePropertyName, ref _isEnabledRightSide, value);
			}
		}

		public const string IsCommittablePropertyName = "IsCommittable";
		/// <summary>
		/// Per-side results of the last elevation check or reset; IsCommittable is true only when
		/// both are true.
		/// </summary>
		private bool LeftCommittable = true;
		private bool RightCommittable = true;

		private bool _isCommittable = true;

		public bool IsCommittable { get { return _isCommittable; } set { Set(IsCommittablePropertyName, ref _isCommittable, value); } }

		#region Commands

		private RelayCommand _okCommand;

		/// <summary>
		/// Each command is created lazily on first access and then reused.
		/// </summary>
		public RelayCommand OkCommand => _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));

		private void ExecuteOkCommand()
		{
			logger.Debug("ExecuteOkCommand");
			// OK applies first and then closes, so pending edits are submitted before the window
			// goes away.
			ApplyModification();
			_view.Close();
		}

		private RelayCommand _applyCommand;
		public RelayCommand ApplyCommand => _applyCommand ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));

		private void ExecuteApplyCommand()
		{
			logger.Debug("ExecuteApplyCommand");
			ApplyModification();
		}

		private RelayCommand _cancelCommand;
		public RelayCommand CancelCommand => _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));

		private void ExecuteCancelCommand()
		{
			logger.Debug("ExecuteCancelCommand");
			// Cancel only closes; the transfer object's edits are never submitted.
			_view.Close();
			_view = null;
		}

		private void ApplyModification()
		{
			// Hands the whole transfer object, both sides together, to CommandManager as a single
			// modify action.
			CommandManager.RegisterActionRequest(new ModifyAnalysisStratigraphyTOAction(AnalysisStratigraphyTO));
		}

		private RelayCommand _leftResetCommand;
		public RelayCommand LeftResetCommand => _leftResetCommand ?? (_leftResetCommand = new RelayCommand(ExecuteLeftResetCommand));

		private void ExecuteLeftResetCommand()
		{
			logger.Debug("ExecuteLeftResetCommand");
			// Restores the same border brush the elevation checks start from.
			_view.Left_Grid.BorderBrush = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FF688CAF")));
			// Default elevations are taken as valid, so the side is marked committable without
			// running the elevation check.
			LeftCommittable = true;

			// The defaults are built from the wall and the section's stratigraphy, not from the
			// current rows.
			var list = SetDefaultAnalysisStratigraphyList(AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs, DesignSection.WallLeft);
			// Clearing and refilling in place, rather than assigning a new collection, keeps
			// LeftList pointing at the same instance as the transfer object.
			AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs.Clear();
			int i = 0;
			foreach (var item in list)
			{
				AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs.Add(item);
				AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs[i].Elevation = new PhysicalLength(item.Elevation.Value.Value);
				AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs[i].Modified = item.Modified;
				AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs[i].SoilLayerTO = item.SoilLayerTO;
				AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs[i].Used = item.Used;
				i++;
			}
			CheckCommittable();

			// Forces the grid to re-read its source and redraw, then notifies bindings on
			// LeftList.
			_view.Left_Grid.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
			_view.Left_Grid.InvalidateVisual();
			_view.Left_Grid.UpdateLayout();
			_view.Left_Grid.Items.Refresh();
			RaisePropertyChanged(LeftListPropertyName);
		}

		private RelayCommand _rightResetCommand;
		public RelayCommand RightResetCommand => _rightResetCommand ?? (_rightResetCommand = new RelayCommand(ExecuteRightResetCommand));

		private void ExecuteRightResetCommand()
		{
			logger.Debug("ExecuteRightResetCommand");
			_view.Right_Grid.BorderBrush = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FF688CAF")));
			RightCommittable = true;

			var list = SetDefaultAnalysisStratigraphyList(AnalysisStratigraphyTO.RightWallAnalysisLayerTOs, DesignSection.WallRight);
			AnalysisStratigraphyTO.RightWallAnalysisLayerTOs.Clear();
			int i = 0;
			foreach (var item in list)
			{
				AnalysisStratigraphyTO.RightWallAnalysisLayerTOs.Add(item);
				AnalysisStratigraphyTO.RightWallAnalysisLayerTOs[i].Elevation = new PhysicalLength(item.Elevation.Value.Value);
				AnalysisStratigraphyTO.RightWallAnalysisLayerTOs[i].Modified = item.Modified;
				AnalysisStratigraphyTO.RightWallAnalysisLayerTOs[i].SoilLayerTO = item.SoilLayerTO;
				AnalysisStratigraphyTO.RightWallAnalysisLayerTOs[i].Used = item.Used;
				i++;
			}
			CheckCommittable();

			_view.Right_Grid.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
			_view.Right_Grid.InvalidateVisual();
			_view.Right_Grid.UpdateLayout();
			_view.Right_Grid.Items.Refresh();
			RaisePropertyChanged(RightListPropertyName);
		}

		#endregion Commands

		#region Method

		/// <summary>
		/// Walks the used left layers top to bottom: each elevation must lie between the previous
		/// used layer's elevation and the next one's, the last bounded below by the wall
		/// extension's Item1 and the first above by the larger of Item2 and its own elevation, so
		/// the first can never be too high. Example: used elevations 0, -3, -2: layer 0 passes
		/// (down -3), layer 1 has up 0 and down -2, -3 &lt; -2 fails, so 1 is returned. Returns -1
		/// when all pass.
		/// </summary>
		public int CheckLeftAnalysisLayerElevation()
		{
			int index = -1;
			_view.Left_Grid.BorderBrush = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FF688CAF")));
			List<AnalysisSoilLayerTO> leftLayers = new List<AnalysisSoilLayerTO>();
			if (AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs != null && AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs.Count > 0)
			{
				foreach (var item in AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs)
				{
					if (item.Used)
						leftLayers.Add(item);
				}
			}
			if (leftLayers.Count > 0)
			{
				// The wall extension is fetched only when at least one used layer exists.
				var x = ModelAnalyzer.GetWallExtension(DesignSection.WallLeft, DesignSection);
				foreach (var layer in leftLayers)
				{
					double up = 0;
					double down = 0;
					// The index is a position in the used-only list, so the returned value skips
					// unused rows of the grid.
					int i = leftLayers.IndexOf(layer);
					if (i != -1)
					{
						if (i - 1 >= 0)
							up = leftLayers[i - 1].Elevation.Value.Value;
						else
							up = Math.Max(x.Item2.Value.Value, leftLayers[i].Elevation.Value.Value);
						if (i + 1 < leftLayers.Count)
							down = leftLayers[i + 1].Elevation.Value.Value;
						else
							down = x.Item1.Value.Value;
						if (layer.Elevation.Value.Value <= up && layer.Elevation.Value.Value >= down)
							LeftCommittable = true;
						else
							LeftCommittable = false;
						if (!LeftCommittable)
						{
							index = i;
							break;
						}
					}
				}
			}
			// With no used layers LeftCommittable keeps its previous value; the buttons are
			// refreshed anyway.
			CheckCommittable();
			return index;
		}

		/// <summary>
		/// Same rule as the left check, applied to the right wall and its used layers.
		/// </summary>
		public int CheckRightAnalysisLayerElevation()
		{
			int index = -1;
			_view.Right_Grid.BorderBrush = new SolidColorBrush((Color)(ColorConverter.ConvertFromString("#FF688CAF")));
			List<AnalysisSoilLayerTO> rightLayers = new List<AnalysisSoilLayerTO>();
			if (AnalysisStratigraphyTO.RightWallAnalysisLayerTOs != null && AnalysisStratigraphyTO.RightWallAnalysisLayerTOs.Count > 0)
			{
				foreach (var item in AnalysisStratigraphyTO.RightWallAnalysisLayerTOs)
				{
					if (item.Used)
						rightLayers.Add(item);
				}
			}
			if (rightLayers.Count > 0)
			{
				var x = ModelAnalyzer.GetWallExtension(DesignSection.WallRight, DesignSection);
				foreach (var layer in rightLayers)
				{
					double up = 0;
					double down = 0;
					int i = rightLayers.IndexOf(layer);
					if (i != -1)
					{
						if (i - 1 >= 0)
							up = rightLayers[i - 1].Elevation.Value.Value;
						else
							up = Math.Max(x.Item2.Value.Value, rightLayers[i].Elevation.Value.Value);
						if (i + 1 < rightLayers.Count)
							down = rightLayers[i + 1].Elevation.Value.Value;
						else
							down = x.Item1.Value.Value;
						if (layer.Elevation.Value.Value <= up && layer.Elevation.Value.Value >= down)
							RightCommittable = true;
						else
							RightCommittable = false;

						if (!RightCommittable)
						{
							index = i;
							break;
						}
					}
				}
			}
			CheckCommittable();
			return index;
		}

		/// <summary>
		/// The Apply and OK IsEnabled bindings are pushed explicitly so the buttons reflect the new
		/// value at once.
		/// </summary>
		private void CheckCommittable()
		{
			if (RightCommittable && LeftCommittable)
				IsCommittable = true;
			else
				IsCommittable = false;

			_view.ApplyButton.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
			_view.OkButton.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
		}

		/// <summary>
		/// Called with the elevation about to be written; marks the row Modified only when it
		/// differs by exact double comparison, never clears the flag, and ignores anything that is
		/// not an AnalysisSoilLayerTO.
		/// </summary>
		public void SetLeftModified(double newElevation, object item)
		{
			if (item != null && item is AnalysisSoilLayerTO)
			{
				if ((item as AnalysisSoilLayerTO).Elevation.Value.Value != newElevation)
				{
					(item as AnalysisSoilLayerTO).Modified = true;
				}
			}
		}

		/// <summary>
		/// Right-side counterpart of SetLeftModified with the same rules.
		/// </summary>
		public void SetRightModified(double newElevation, object item)
		{
			if (item != null && item is AnalysisSoilLayerTO)
			{
				if ((item as AnalysisSoilLayerTO).Elevation.Value.Value != newElevation)
				{
					(item as AnalysisSoilLayerTO).Modified = true;
				}
			}
		}

		/// <summary>
		/// True as soon as any left layer is Used; false when the transfer object or list is null
		/// or no layer is used.
		/// </summary>
		public bool CheckOneUsedLeft()
		{
			bool oneUsed = false;
			if (AnalysisStratigraphyTO != null && AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs != null)
			{
				foreach (var item in AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs)
				{
					if (item.Used)
					{
						oneUsed = true;
						break;
					}
				}
			}
			return oneUsed;
		}

		/// <summary>
		/// Right-side counterpart of CheckOneUsedLeft.
		/// </summary>
		public bool CheckOneUsedRight()
		{
			bool oneUsed = false;
			if (AnalysisStratigraphyTO != null && AnalysisStratigraphyTO.RightWallAnalysisLayerTOs != null)
			{
				foreach (var item in AnalysisStratigraphyTO.RightWallAnalysisLayerTOs)
				{
					if (item.Used)
					{
						oneUsed = true;
						break;
					}
				}
			}
			return oneUsed;
		}

		/// <summary>
		/// For each soil layer of the stratigraphy, asks SoilAnalyzer for default elevations on the
		/// wall and creates one used, unmodified row per returned entry, taking Item2 as the
		/// elevation. A null wall or missing stratigraphy yields an empty list. Rows are sorted
		/// highest first, the order the elevation checks expect: soil A giving -2 and soil B giving
		/// 0 produce [B at 0, A at -2].
		/// </summary>
		private ObservableCollection<AnalysisSoilLayerTO> SetDefaultAnalysisStratigraphyList(ObservableCollection<AnalysisSoilLayerTO> analysisLayerList, Wall wall)
		{
			analysisLayerList = new ObservableCollection<AnalysisSoilLayerTO>();

			if (DesignSection.Stratigraphy != null && DesignSection.Stratigraphy.SoilLayers != null)
			{
				foreach (var item in DesignSection.Stratigraphy.SoilLayers)
				{
					if (wall != null)
					{
						// Defaults are always computed against the first stage, so StageList must
						// hold at least one stage.
						var sub_layers = SoilAnalyzer.GetDefaultElevationsForSoilOnWall(DesignSection.StageList[0], item, DesignSection.Stratigraphy, wall);

						if (sub_layers != null && sub_layers.Count > 0)
						{
							foreach (var sli in sub_layers)
							{
								AnalysisSoilLayerTO asltos = new AnalysisSoilLayerTO();

								asltos.Used = true;
								asltos.Modified = false;
								asltos.SoilLayerTO = SoilLayerTO.CreateTO(item);
								asltos.Elevation = new PhysicalLength(sli.Item2);

								analysisLayerList.Add(asltos);
							}
						}
					}
				}
			}
			// A new collection is returned; callers copy its rows into their existing list.
			analysisLayerList = new ObservableCollection<AnalysisSoilLayerTO>(analysisLayerList.OrderByDescending(p => p.Elevation.Value.Value));
			return analysisLayerList;
		}

		/// <summary>
		/// Each reset button is refreshed only if the view has created it, so this is safe to call
		/// while the view is still loading.
		/// </summary>
		private void UpdateButtonBinding()
		{
			if (_view != null)
			{
				if (_view.LeftResetButton != null)
					_view.LeftResetButton.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
				if (_view.RightResetButton != null)
					_view.RightResetButton.GetBindingExpression(UIElement.IsEnabledProperty).UpdateTarget();
			}
		}

		#endregion Method
	}
}
