/*
 * Handles the model explorer tree's context commands for surcharges, well points, loads, top line
 * parts, water, analysis options, design assumptions, soils and stratigraphies. Each handler reads
 * the selected tree node, checks its item type and looks up the model object by the node's id
 * through ServiceLocator services. It then does one of three things: updates the shared
 * application state (CurrentSelection, CurrentStage, CurrentDesignAssumption), opens a modal
 * property dialog, or registers an action request with CommandManager. Every RelayCommand is
 * created on first access and cached in its backing field, so bindings reuse one instance. Several
 * handlers rely on the tree shape, reading the owning design section or stage from the node's
 * Parent or Parent.Parent.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using Microsoft.Win32;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.TransferObject;
using ParatiePlus.UI;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace ParatiePlus.UI.ViewModel;

public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
{
	/// <summary>
	/// Selects a surcharge node and switches to the stage in the current design section that owns
	/// that surcharge; nothing changes unless the surcharge is included.
	/// </summary>
	private void ExecuteSelectSurchargeCommand()
	{
		logger.Debug("ExecuteSelectSurchargeCommand");
		ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		// The stage lookup is done once as a guard and again below, so the surcharge is only read
		// when a stage owning this id exists.
		if (selectedItem != null && selectedItem.Item.Type == ModelExplorerItemTypeEnum.SURCHARGE && ServiceLocator.SurchargesService.GetStageBySurchargesId(selectedItem.Item.Id) != null)
		{
			Surcharges surcharges = ServiceLocator.SurchargesService.GetStageBySurchargesId(selectedItem.Item.Id).Surcharges;
			// Surcharges with IncludeSurcharges set to false leave both the selection and the
			// current stage untouched.
			if (surcharges != null && surcharges.IncludeSurcharges)
			{
				ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(surcharges);
				// Scans only the current design section's stage list and stops at the first stage
				// whose Surcharges is the same object under ==.
				foreach (Stage stage in ServiceLocator.MainModelService.GetCurrentDesignSection().StageList)
				{
					if (stage.Surcharges == surcharges)
					{
						ServiceLocator.ApplicationService.CurrentStage = stage;
						break;
					}
				}
			}
		}
	}

	public RelayCommand SelectWallSurchargeCommand => _selectWallSurchargeCommand ?? (_selectWallSurchargeCommand = new RelayCommand(ExecuteSelectWallSurchargeCommand));

	/// <summary>
	/// Selects a wall surcharge, then makes current the first enumerated stage in which that
	/// surcharge is marked Active.
	/// </summary>
	private void ExecuteSelectWallSurchargeCommand()
	{
		logger.Debug("ExecuteSelectWallSurchargeCommand");
		ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (selectedItem != null && selectedItem.Item.Type == ModelExplorerItemTypeEnum.WALL_SURCHARGE)
		{
			WallSurcharge wallSurchargeById = ServiceLocator.WallSurchargeService.GetWallSurchargeById(selectedItem.Item.Id);
			ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wallSurchargeById);
			DesignSection designSectionByWallSurchargeId = ServiceLocator.MainModelService.GetDesignSectionByWallSurchargeId(wallSurchargeById.Id);
			// The per-stage data is a two-level dictionary, first keyed by wall surcharge and then
			// by stage; a surcharge with no entry leaves CurrentStage unchanged.
			if (designSectionByWallSurchargeId.StageWallSurchargeDependentDataDictionary.ContainsKey(wallSurchargeById))
			{
				foreach (Stage key in designSectionByWallSurchargeId.StageWallSurchargeDependentDataDictionary[wallSurchargeById].Keys)
				{
					// Only the Active flag of the per-stage entry decides the stage; if no entry
					// is active, the current stage stays as it was.
					if (designSectionByWallSurchargeId.StageWallSurchargeDependentDataDictionary[wallSurchargeById][key].Active)
					{
						ServiceLocator.ApplicationService.CurrentStage = key;
						break;
					}
				}
			}
		}
	}

	public RelayCommand SelectWellPointCommand => _selectWellPointCommand ?? (_selectWellPointCommand = new RelayCommand(ExecuteSelectWellPointCommand));

	/// <summary>
	/// Selects a well point and moves CurrentStage to the stage that the well point service reports
	/// for it.
	/// </summary>
	private void ExecuteSelectWellPointCommand()
	{
		logger.Debug("ExecuteSelectWellPointCommand");
		ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (selectedItem != null && selectedItem.Item.Type == ModelExplorerItemTypeEnum.WELLPOINT)
		{
			WellPoint wellPointById = ServiceLocator.WellPointService.GetWellPointById(selectedItem.Item.Id);
			ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wellPointById);
			ServiceLocator.MainModelService.GetDesignSectionByWellPointId(wellPointById.Id);
			Stage stageByWellPointId = ServiceLocator.WellPointService.GetStageByWellPointId(wellPointById.Id);
			// The stage is assigned even when the lookup returns null, so CurrentStage can become
			// null here.
			ServiceLocator.ApplicationService.CurrentStage = stageByWellPointId;
		}
	}

	public RelayCommand DeleteWellPointCommand => _deleteWellPointCommand ?? (_deleteWellPointCommand = new RelayCommand(ExecuteDeleteWellPointCommand));

	/// <summary>
	/// Asks for confirmation before deleting a well point; the selection is set before the prompt,
	/// so it remains on the well point even when the user answers No.
	/// </summary>
	private void ExecuteDeleteWellPointCommand()
	{
		logger.Debug("ExecuteDeleteWellPointCommand");
		ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (selectedItem != null && selectedItem.Item.Type == ModelExplorerItemTypeEnum.WELLPOINT)
		{
			WellPoint wellPointById = ServiceLocator.WellPointService.GetWellPointById(selectedItem.Item.Id);
			ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wellPointById);
			// The prompt text is the localized delete message followed by the node's display name
			// in angle brackets.
			if (System.Windows.MessageBox.Show(GlobalRes.MessageBox_DeleteElement + " <" + selectedItem.Name + "> ", GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
			{
				ServiceLocator.MainModelService.GetDesignSectionByWellPointId(wellPointById.Id);
				// The deletion goes through CommandManager as a DeleteWellpointAction request; the
				// model is not changed directly here.
				CommandManager.RegisterActionRequest(new DeleteWellpointAction(wellPointById));
			}
		}
	}

	public RelayCommand SelectWallLineLoadCommand => _selectWallLineLoadCommand ?? (_selectWallLineLoadCommand = new RelayCommand(ExecuteSelectWallLineLoadCommand));

	/// <summary>
	/// Selects a wall line load and makes current the first enumerated stage in which it is Active,
	/// following the same two-level dictionary pattern as wall surcharges.
	/// </summary>
	private void ExecuteSelectWallLineLoadCommand()
	{
		logger.Debug("ExecuteSelectWallLineLoadCommand");
		ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (selectedItem != null && selectedItem.Item.Type == ModelExplorerItemTypeEnum.WALL_LINE_LOAD)
		{
			WallLineLoad wallLineLoadById = ServiceLocator.WallLineLoadService.GetWallLineLoadById(selectedItem.Item.Id);
			ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(wallLineLoadById);
			DesignSection designSectionByWallLineLoadId = ServiceLocator.MainModelService.GetDesignSectionByWallLineLoadId(wallLineLoadById.Id);
			// A line load with no per-stage entry in its design section leaves CurrentStage
			// unchanged.
			if (designSectionByWallLineLoadId.StageWallLineLoadDependentDataDictionary.ContainsKey(wallLineLoadById))
			{
				foreach (Stage key in designSectionByWallLineLoadId.StageWallLineLoadDependentDataDictionary[wallLineLoadById].Keys)
				{
					if (designSectionByWallLineLoadId.StageWallLineLoadDependentDataDictionary[wallLineLoadById][key].Active)
					{
						ServiceLocator.ApplicationService.CurrentStage = key;
						break;
					}
				}
			}
		}
	}

	public RelayCommand SeismPropertyCommand => _seismPropertyCommand ?? (_seismPropertyCommand = new RelayCommand(ExecuteSeismPropertyCommand));

	/// <summary>
	/// Opens the seismic options dialog for the design section that is the parent of the seismic
	/// root node.
	/// </summary>
	private void ExecuteSeismPropertyCommand()
	{
		logger.Debug("ExecuteSeismPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.SEISM_ROOT)
		{
			// The SEISM_ROOT node's Parent is expected to be the design section node, whose id is
			// used for the lookup.
			DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(modelExplorerItemViewModel.Parent.Item.Id);
			if (designSection != null)
			{
				new SeismicOptionsView(designSection).ShowDialog();
			}
		}
	}

	public RelayCommand AnalysisPropertyCommand => _analysisPropertyCommand ?? (_analysisPropertyCommand = new RelayCommand(ExecuteAnalysisPropertyCommand));

	/// <summary>
	/// Opens the analysis property dialog, but only for the design section that is currently
	/// active.
	/// </summary>
	private void ExecuteAnalysisPropertyCommand()
	{
		logger.Debug("ExecuteAnalysisPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.ANALYSIS_PROPERTIES)
		{
			// ANALYSIS_PROPERTIES sits two levels below its design section node, so the section id
			// comes from Parent.Parent.
			DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(modelExplorerItemViewModel.Parent.Parent.Item.Id);
			// The dialog takes no section argument, so any node outside the current design section
			// gets a warning instead. A null lookup result also lands here while a current section
			// exists.
			if (designSection != ServiceLocator.MainModelService.GetCurrentDesignSection())
			{
				System.Windows.MessageBox.Show(ParatiePlusLocalization.ModelExplorerRes.Warning_DS);
			}
			else if (designSection != null)
			{
				new AnalysisPropertyView().ShowDialog();
			}
		}
	}

	public RelayCommand SlopeStabilityPropertyCommand => _slopeStabilityPropertyCommand ?? (_slopeStabilityPropertyCommand = new RelayCommand(ExecuteSlopeStabilityPropertyCommand));

	/// <summary>
	/// Opens the slope stability dialog for the stage that is the parent of the SLOPE_STABILITY
	/// node.
	/// </summary>
	private void ExecuteSlopeStabilityPropertyCommand()
	{
		logger.Debug("ExecuteSlopeStabilityPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.SLOPE_STABILITY)
		{
			Stage stage = ServiceLocator.MainModelService.GetStageById(modelExplorerItemViewModel.Parent.Item.Id);
			if (stage != null)
			{
				new SlopeStabilityAnalysisPropertyView(stage).ShowDialog();
			}
		}
	}

	public RelayCommand SeepagePropertyCommand => _seepagePropertyCommand ?? (_seepagePropertyCommand = new RelayCommand(ExecuteSeepagePropertyCommand));

	/// <summary>
	/// Opens the freatic property dialog on the Water object of the stage that is the parent of the
	/// SEEPAGE node.
	/// </summary>
	private void ExecuteSeepagePropertyCommand()
	{
		logger.Debug("ExecuteSeepagePropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.SEEPAGE)
		{
			Stage stage = ServiceLocator.MainModelService.GetStageById(modelExplorerItemViewModel.Parent.Item.Id);
			if (stage != null)
			{
				new FreaticPropertyView(stage.Water).ShowDialog();
			}
		}
	}

	public RelayCommand DesignPropertyCommand => _designPropertyCommand ?? (_designPropertyCommand = new RelayCommand(ExecuteDesignPropertyCommand));

	/// <summary>
	/// Same rule as the analysis properties command: the design property dialog opens only when the
	/// grandparent design section is the current one; otherwise a warning is shown.
	/// </summary>
	private void ExecuteDesignPropertyCommand()
	{
		logger.Debug("ExecuteDesignPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_PROPERTIES)
		{
			DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(modelExplorerItemViewModel.Parent.Parent.Item.Id);
			if (designSection != ServiceLocator.MainModelService.GetCurrentDesignSection())
			{
				System.Windows.MessageBox.Show(ParatiePlusLocalization.ModelExplorerRes.Warning_DS);
			}
			else if (designSection != null)
			{
				new DesignPropertyView().ShowDialog();
			}
		}
	}

	public RelayCommand TopLinePartPropertyCommand => _topLinePartPropertyCommand ?? (_topLinePartPropertyCommand = new RelayCommand(ExecuteTopLinePartPropertyCommand));

	/// <summary>
	/// Opens the property dialog for the top line part of the selected node; the part returned by
	/// the lookup is passed as is, with no null check.
	/// </summary>
	private void ExecuteTopLinePartPropertyCommand()
	{
		logger.Debug("ExecuteTopLinePartPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.TOP_LINE_PART)
		{
			TopLinePart topLinePart = ServiceLocator.MainModelService.GetTopLinePart(modelExplorerItemViewModel.Item.Id);
			TopLinePartPropertyView topLinePartPropertyView = new TopLinePartPropertyView(topLinePart);
			topLinePartPropertyView.ShowDialog();
		}
	}

	public RelayCommand SelectTopLinePartCommand => _selectTopLinePartCommand ?? (_selectTopLinePartCommand = new RelayCommand(ExecuteSelectTopLinePartCommand));

	/// <summary>
	/// Selects a top line part and switches CurrentStage to a stage whose top line contains a part
	/// with the same Id.
	/// </summary>
	private void ExecuteSelectTopLinePartCommand()
	{
		logger.Debug("ExecuteSelectTopLinePartCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel == null || modelExplorerItemViewModel.Item.Type != ModelExplorerItemTypeEnum.TOP_LINE_PART)
		{
			return;
		}
		TopLinePart topLinePart = ServiceLocator.MainModelService.GetTopLinePart(modelExplorerItemViewModel.Item.Id);
		ServiceLocator.ApplicationService.CurrentSelection = new CurrentSelection(topLinePart);
		DesignSection designSectionByTopLinePartId = ServiceLocator.MainModelService.GetDesignSectionByTopLinePartId(topLinePart.Id);
		// The break below exits only the inner loop, so the outer loop keeps going. Each matching
		// stage is assigned in turn, and the last matching stage in StageList ends up current.
		foreach (Stage stage in designSectionByTopLinePartId.StageList)
		{
			foreach (TopLinePart topLinePart2 in stage.TopLine.TopLineParts)
			{
				if (topLinePart2.Id == topLinePart.Id)
				{
					ServiceLocator.ApplicationService.CurrentStage = stage;
					break;
				}
			}
		}
	}

	public RelayCommand WaterPropertyCommand => _waterPropertyCommand ?? (_waterPropertyCommand = new RelayCommand(ExecuteWaterPropertyCommand));

	/// <summary>
	/// Opens the water dialog for the design section under the WATER_ROOT node, choosing which
	/// stage's Water to edit.
	/// </summary>
	private void ExecuteWaterPropertyCommand()
	{
		logger.Debug("ExecuteWaterPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		// The current stage is read before the type check; it is used only if it belongs to the
		// selected section.
		Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.WATER_ROOT)
		{
			DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(modelExplorerItemViewModel.Parent.Item.Id);
			if (designSection != null)
			{
				// The stage's Parent id must equal the section id; a current stage from another
				// design section is ignored.
				if (currentStage != null && currentStage.Parent.Id == designSection.Id)
				{
					new WaterPropertyView(currentStage.Water).ShowDialog();
				}
				else
				{
					// Falls back to the first stage of the section, so this branch needs StageList
					// to have at least one stage.
					new WaterPropertyView(designSection.StageList[0].Water).ShowDialog();
				}
			}
		}
	}

	public RelayCommand DesignAssumptionListPropertyCommand => _designAssumptionListPropertyCommand ?? (_designAssumptionListPropertyCommand = new RelayCommand(ExecuteDesignAssumptionListPropertyCommand));

	/// <summary>
	/// Opens the design assumption dialog with no assumption passed in, for the
	/// DESIGN_ASSUMPTION_ROOT node.
	/// </summary>
	private void ExecuteDesignAssumptionListPropertyCommand()
	{
		logger.Debug("ExecuteDesignAssumptionListPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION_ROOT)
		{
			DesignAssumptionView designAssumptionView = new DesignAssumptionView(null);
			try
			{
				// If ShowDialog throws, the exception is swallowed and the window is activated
				// instead of being shown modally.
				designAssumptionView.ShowDialog();
			}
			catch (System.Exception)
			{
				designAssumptionView.Activate();
			}
		}
	}

	public RelayCommand DesignAssumptionPropertyCommand => _designAssumptionPropertyCommand ?? (_designAssumptionPropertyCommand = new RelayCommand(ExecuteDesignAssumptionPropertyCommand));

	/// <summary>
	/// Opens the dialog for one design assumption; an id that resolves to null opens nothing.
	/// </summary>
	private void ExecuteDesignAssumptionPropertyCommand()
	{
		logger.Debug("ExecuteDesignAssumptionPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION)
		{
			DesignAssumption designAssumptionById = ServiceLocator.MainModelService.GetDesignAssumptionById(modelExplorerItemViewModel.Item.Id);
			if (designAssumptionById != null)
			{
				DesignAssumptionView designAssumptionView = new DesignAssumptionView(designAssumptionById);
				try
				{
					designAssumptionView.ShowDialog();
				}
				catch (System.Exception)
				{
					designAssumptionView.Activate();
				}
			}
		}
	}

	public RelayCommand SelectDesignAssumptionCommand => _selectDesignAssumptionCommand ?? (_selectDesignAssumptionCommand = new RelayCommand(ExecuteSelectDesignAssumptionCommand));

	/// <summary>
	/// Makes the selected design assumption the application's current one; a null lookup leaves the
	/// previous value in place.
	/// </summary>
	private void ExecuteSelectDesignAssumptionCommand()
	{
		logger.Debug("ExecuteSelectDesignAssumptionCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_ASSUMPTION)
		{
			DesignAssumption designAssumptionById = ServiceLocator.MainModelService.GetDesignAssumptionById(modelExplorerItemViewModel.Item.Id);
			if (designAssumptionById != null)
			{
				ServiceLocator.ApplicationService.CurrentDesignAssumption = designAssumptionById;
			}
		}
	}

	public RelayCommand SoilListPropertyCommand => _soilListPropertyCommand ?? (_soilListPropertyCommand = new RelayCommand(ExecuteSoilListPropertyCommand));

	/// <summary>
	/// Opens the soil dialog with a null soil, for the soil root node; any other selection returns
	/// early.
	/// </summary>
	private void ExecuteSoilListPropertyCommand()
	{
		logger.Debug("ExecuteSoilListPropertyCommand");
		if (!(_view.Tree.SelectedItem is ModelExplorerItemViewModel modelExplorerItemViewModel) || modelExplorerItemViewModel.Item.Type != ModelExplorerItemTypeEnum.SOIL_ROOT)
		{
			return;
		}
		new SoilPropertyView(null).ShowDialog();
	}

	public RelayCommand AddSoilCommand => _addSoilCommand ?? (_addSoilCommand = new RelayCommand(ExecuteAddSoilCommand));

	/// <summary>
	/// Adds a soil by building the full soil list plus one new named soil as transfer objects and
	/// handing the list to ModifySoilTOListAction.
	/// </summary>
	private void ExecuteAddSoilCommand()
	{
		logger.Debug("ExecuteAddSoilCommand");
		if (!(_view.Tree.SelectedItem is ModelExplorerItemViewModel modelExplorerItemViewModel) || modelExplorerItemViewModel.Item.Type != ModelExplorerItemTypeEnum.SOIL_ROOT)
		{
			return;
		}
		List<Soil> soils = ServiceLocator.MainModelService.GetSoils();
		// A copy of the model soils is made only to supply NamingUtil with the names already in
		// use.
		ObservableCollection<Soil> observableCollection = new ObservableCollection<Soil>();
		foreach (Soil item in soils)
		{
			observableCollection.Add(item);
		}
		// The suffix starts at the existing soil count and is passed by ref so NamingUtil can
		// advance it; with three soils, GetNewName receives 3.
		int newElementNameSuffix = observableCollection.Count;
		// The new soil gets a fresh GUID and is never added to the model directly; it exists only
		// inside the transfer object list below.
		Soil soil = new Soil(GuidGenerator.GenerateNewGuid());
		soil.Name = NamingUtil.GetNewName("Soil", ref newElementNameSuffix, observableCollection);
		ObservableCollection<SoilTO> soilTOs = new ObservableCollection<SoilTO>();
		// The action receives every existing soil followed by the new one, each converted with
		// SoilTO.CreateTO, in that order.
		foreach (Soil existingSoil in soils)
		{
			soilTOs.Add(SoilTO.CreateTO(existingSoil));
		}
		soilTOs.Add(SoilTO.CreateTO(soil));
		// The list change is sent as a CommandManager request rather than written into the model
		// here.
		CommandManager.RegisterActionRequest(new ModifySoilTOListAction(soilTOs));
	}

	public RelayCommand SoilPropertyCommand => _soilPropertyCommand ?? (_soilPropertyCommand = new RelayCommand(ExecuteSoilPropertyCommand));

	/// <summary>
	/// Opens the soil dialog for the soil whose id is on the selected node, passing the lookup
	/// result without a null check.
	/// </summary>
	private void ExecuteSoilPropertyCommand()
	{
		logger.Debug("ExecuteSoilPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.SOIL)
		{
			Soil soilById = ServiceLocator.MainModelService.GetSoilById(modelExplorerItemViewModel.Item.Id);
			new SoilPropertyView(soilById).ShowDialog();
		}
	}

	public RelayCommand StratigraphyListPropertyCommand => _stratigraphyListPropertyCommand ?? (_stratigraphyListPropertyCommand = new RelayCommand(ExecuteStratigraphyListPropertyCommand));

	/// <summary>
	/// Opens the stratigraphy dialog with both arguments null, for the stratigraphy root node.
	/// </summary>
	private void ExecuteStratigraphyListPropertyCommand()
	{
		logger.Debug("ExecuteStratigraphyListPropertyCommand");
		if (!(_view.Tree.SelectedItem is ModelExplorerItemViewModel modelExplorerItemViewModel) || modelExplorerItemViewModel.Item.Type != ModelExplorerItemTypeEnum.STRATIGRAPHY_ROOT)
		{
			return;
		}
		new StratigraphyPropertyView(null, null).ShowDialog();
	}

	public RelayCommand AddStratigraphyCommand => _addStratigraphyCommand ?? (_addStratigraphyCommand = new RelayCommand(ExecuteAddStratigraphyCommand));

	/// <summary>
	/// Adds a stratigraphy by converting existing ones to transfer objects, naming a new one
	/// against them, appending it and sending the whole list to ModifyStratigrafyListAction.
	/// </summary>
	private void ExecuteAddStratigraphyCommand()
	{
		logger.Debug("ExecuteAddStratigraphyCommand");
		if (!(_view.Tree.SelectedItem is ModelExplorerItemViewModel modelExplorerItemViewModel) || modelExplorerItemViewModel.Item.Type != ModelExplorerItemTypeEnum.STRATIGRAPHY_ROOT)
		{
			return;
		}
		List<Stratigraphy> stratigraphies = ServiceLocator.MainModelService.GetStratigraphies();
		ObservableCollection<StratigraphyTO> observableCollection = new ObservableCollection<StratigraphyTO>();
		foreach (Stratigraphy item in stratigraphies)
		{
			// Here the transfer-object list serves both for naming and as the action payload,
			// unlike the soil command, which names against model objects.
			observableCollection.Add(StratigraphyTO.CreateTO(item));
		}
		// As with soils, the suffix starts at the existing count and is passed by ref; two
		// stratigraphies give 2.
		int newElementNameSuffix = observableCollection.Count;
		StratigraphyTO stratigraphyTO = new StratigraphyTO(GuidGenerator.GenerateNewGuid());
		stratigraphyTO.Name = NamingUtil.GetNewName("Stratigraphy", ref newElementNameSuffix, observableCollection);
		// The new entry is appended only after naming, so it is not among the names GetNewName
		// checks against.
		observableCollection.Add(stratigraphyTO);
		// The action is requested with false as its second argument and the complete list, the new
		// stratigraphy last.
		CommandManager.RegisterActionRequest(new ModifyStratigrafyListAction(observableCollection, false));
	}

	public RelayCommand StratigraphyPropertyCommand => _stratigraphyPropertyCommand ?? (_stratigraphyPropertyCommand = new RelayCommand(ExecuteStratigraphyPropertyCommand));

	/// <summary>
	/// Opens the stratigraphy dialog for the selected stratigraphy with a null second argument; an
	/// unknown id opens nothing.
	/// </summary>
	private void ExecuteStratigraphyPropertyCommand()
	{
		logger.Debug("ExecuteStratigraphyPropertyCommand");
		ModelExplorerItemViewModel modelExplorerItemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
		if (modelExplorerItemViewModel != null && modelExplorerItemViewModel.Item.Type == ModelExplorerItemTypeEnum.STRATIGRAPHY)
		{
			Stratigraphy stratigraphyById = ServiceLocator.MainModelService.GetStratigraphyById(modelExplorerItemViewModel.Item.Id);
			if (stratigraphyById != null)
			{
				new StratigraphyPropertyView(stratigraphyById, null).ShowDialog();
			}
		}
	}
}
