/*
 * Routes model-change notifications into the model explorer tree and exposes the tree's context
 * commands. Each private handler receives a recipient and a typed Event, takes the changed object
 * from Target, and switches on Type to call this class's matching Added, Modified or Deleted
 * method. An event type with no matching case falls through and is ignored. The command properties
 * lazily build RelayCommands. Their execute methods read the tree's selected node, check its item
 * type and resolve the model object by id through ServiceLocator. They then open a modal dialog,
 * change the application's current stage, or pass an action to
 * CommandManager.RegisterActionRequest.
 */
using GuiLabs.Undo;
using log4net.Repository.Hierarchy;
using ParatiePlus.Drawing.View;
using ParatiePlus.Drawing.ViewModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using netDxf;
using log4net;
using log4net.Config;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Command;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using static ParatiePlusModel.Model.ModelObject.AnnularRing;
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{
	public partial class ModelExplorerViewModel : MvvmlightCompatViewModel    {

		// EVENT HANDLER DA REGISTRARE - WEAK REFERENCE

		#region EVENT HANDLER DA REGISTRARE
		private void SlabEventHandler(object recipient, Event.Event<Slab> e)
		{
			// The recipient argument is never read; all the handler needs is the event's Target,
			// the changed object, and its Type, the kind of change.
			Slab slab = e.Target;

			// For example, a Slab event with Type DELETE reaches SlabDeleted with the same Slab
			// instance. Any Type other than ADD, MODIFY or DELETE matches no case, so the event is
			// dropped without a log line.
			switch (e.Type)
			{
			case Event.EventType.ADD:
				logger.Debug("EVENT RCV - SlabEvent - ADD");
				this.SlabAdded(slab);
					break;
				case Event.EventType.MODIFY:
				logger.Debug("EVENT RCV - SlabEvent - MODIFY");
				this.SlabModified(slab);
					break;
				case Event.EventType.DELETE:
				logger.Debug("EVENT RCV - SlabEvent - DELETE");
				this.SlabDeleted(slab);
					break;
			}
		}

		/// <summary>
		/// Uses the same three-way dispatch for fixed supports; a DELETE event goes to
		/// FixedSupportDeleteded.
		/// </summary>
		private void FixedSupportEventHandler(object recipient, Event.Event<FixedSupport> e)
		{
			FixedSupport support = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - FixedSupportEvent - ADD");
					this.FixedSupportAdded(support);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - FixedSupportEvent - MODIFY");
					this.FixedSupportModified(support);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - FixedSupportEvent - DELETE");
					this.FixedSupportDeleteded(support);
					break;
			}
		}

		/// <summary>
		/// Uses the same three-way dispatch for springs, handing the Spring target to SpringAdded,
		/// SpringModified or SpringDeleted.
		/// </summary>
		private void SpringEventHandler(object recipient, Event.Event<Spring> e)
		{
			Spring spring = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - SpringEvent - ADD");
					this.SpringAdded(spring);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - SpringEvent - MODIFY");
					this.SpringModified(spring);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - SpringEvent - DELETE");
					this.SpringDeleted(spring);
					break;
			}
		}

		/// <summary>
		/// Dispatches SlipRestraint events to CslipAdded, CslipModified and CslipDeleted.
		/// </summary>
		private void CslipEventHandler(object recipient, Event.Event<SlipRestraint> e)
		{
			SlipRestraint spring = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - SpringEvent - ADD");
					this.CslipAdded(spring);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - SpringEvent - MODIFY");
					this.CslipModified(spring);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - SpringEvent - DELETE");
					this.CslipDeleted(spring);
					break;
			}
		}

		/// <summary>
		/// Dispatches annular ring events; the ring instance from Target is passed through
		/// unchanged.
		/// </summary>
		private void AnnularRingEventHandler(object recipient, Event.Event<AnnularRing> e)
		{
			AnnularRing ring = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - AnnularRingEvent - ADD");
					this.AnnularRingAdded(ring);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - AnnularRingEvent - MODIFY");
					this.AnnularRingModified(ring);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - AnnularRingEvent - DELETE");
					this.AnnularRingDeleted(ring);
					break;
			}
		}

		/// <summary>
		/// Handles surface surcharges. This type is kept apart from the Surcharges and
		/// WallSurcharge handlers below, so each one calls its own set of tree methods.
		/// </summary>
		private void SurfaceSurchargeEventHandler(object recipient, Event.Event<SurfaceSurcharge> e)
		{
			SurfaceSurcharge surcharge = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - SurfaceSurchargeEvent - ADD");
					this.SurfaceSurchargeAdded(surcharge);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - SurfaceSurchargeEvent - MODIFY");
					this.SurfaceSurchargeModified(surcharge);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - SurfaceSurchargeEvent - DELETE");
					this.SurfaceSurchargeDeleted(surcharge);
					break;
			}
		}

		/// <summary>
		/// Dispatches events for the Surcharges type to SurchargeAdded, SurchargeModified and
		/// SurchargeDeleted.
		/// </summary>
		private void SurchargeEventHandler(object recipient, Event.Event<Surcharges> e)
		{
			Surcharges surcharge = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - SurchargeEvent - ADD");
					this.SurchargeAdded(surcharge);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - SurchargeEvent - MODIFY");
					this.SurchargeModified(surcharge);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - SurchargeEvent - DELETE");
					this.SurchargeDeleted(surcharge);
					break;
			}
		}

		/// <summary>
		/// Dispatches wall surcharge events with the same three cases.
		/// </summary>
		private void WallSurchargeEventHandler(object recipient, Event.Event<WallSurcharge> e)
		{
			WallSurcharge wallsurcharge = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - WallSurchargeEvent - ADD");
					this.WallSurchargeAdded(wallsurcharge);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - WallSurchargeEvent - MODIFY");
					this.WallSurchargeModified(wallsurcharge);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - WallSurchargeEvent - DELETE");
					this.WallSurchargeDeleted(wallsurcharge);
					break;
			}
		}

		/// <summary>
		/// Dispatches well point events with the same three cases.
		/// </summary>
		private void WellPointEventHandler(object recipient, Event.Event<WellPoint> e)
		{
			WellPoint wellPoint = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - WellPointEvent - ADD");
					this.WellPointAdded(wellPoint);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - WellPointEvent - MODIFY");
					this.WellPointModified(wellPoint);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - WellPointEvent - DELETE");
					this.WellPointDeleted(wellPoint);
					break;
			}
		}

		/// <summary>
		/// Dispatches wall line load events with the same three cases.
		/// </summary>
		private void WallLineLoadEventHandler(object recipient, Event.Event<WallLineLoad> e)
		{
			WallLineLoad wallLineLoad = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - WallLineLoadEvent - ADD");
					this.WallLineLoadAdded(wallLineLoad);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - WallLineLoadEvent - MODIFY");
					this.WallLineLoadModified(wallLineLoad);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - WallLineLoadEvent - DELETE");
					this.WallLineLoadDeleted(wallLineLoad);
					break;
			}
		}

		/// <summary>
		/// Top line parts have only ADD and DELETE cases. A MODIFY event matches nothing, so
		/// editing a part leaves its tree node untouched.
		/// </summary>
		private void TopLinePartEventHandler(object recipient, Event.Event<TopLinePart> e)
		{
			TopLinePart part = e.Target;

			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - TopLinePartEvent - ADD");
					this.TopLinePartAdded(part);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - TopLinePartEvent -/DELETE");
					this.TopLinePartDeleted(part);
					break;
			}
		}

		/// <summary>
		/// Design assumptions have no ADD or DELETE cases. MODIFY updates the one assumption
		/// through DesignAssumptionModified.
		/// </summary>
		private void DesignAssumptionEventHandler(object recipient, Event.Event<DesignAssumption> e)
		{
			DesignAssumption design_assumption = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - DesignAssumption - MODIFY");
					this.DesignAssumptionModified(design_assumption);
					break;
				// SET_CURRENT ignores the target and calls UpdateTree instead of a per-item
				// method, so a change of current assumption leads to a tree refresh.
				case Event.EventType.SET_CURRENT:
					logger.Debug("EVENT RCV - DesignAssumption -/SET_CURRENT");
					this.UpdateTree();
					break;
			}
		}

		/// <summary>
		/// Reacts only to MODIFY on the whole assumption list and passes the full list on. Per-item
		/// ADD and DELETE come through the list event, not through separate cases here.
		/// </summary>
		private void DesignAssumptionListEventHandler(object recipient, Event.Event<List<DesignAssumption>> e)
		{
			List<DesignAssumption> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<DesignAssumption>Event - MODIFY");
					this.DesignAssumptionListModified(list);
					break;
			}
		}
		
		/// <summary>
		/// Reacts only to MODIFY of the soil list, handing over the complete list.
		/// </summary>
		private void SoilListEventHandler(object recipient, Event.Event<List<Soil>> e)
		{
			List<Soil> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<Soil>Event - MODIFY");
					this.SoilListModified(list);
					break;
			}
		}

		/// <summary>
		/// Reacts only to MODIFY of the stratigraphy list.
		/// </summary>
		private void StratigraphyListEventHandler(object recipient, Event.Event<List<Stratigraphy>> e)
		{
			List<Stratigraphy> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<Stratigraphy>Event - MODIFY");
					this.StratigraphyListModified(list);
					break;
			}
		}
		
		/// <summary>
		/// Soil layers handle all three change kinds. The case order (ADD, DELETE, MODIFY) has no
		/// effect, because a switch matches only the one case equal to Type.
		/// </summary>
		private void SoilLayerEventHandler(object recipient, Event.Event<SoilLayer> e)
		{
			SoilLayer layer = e.Target;
		
			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - SoilLayerEvent - ADD");
					this.SoilLayerAdded(layer);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - SoilLayerEvent - DELETE");
					this.SoilLayerDeleted(layer);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - SoilLayerEvent - MODIFY");
					this.SoilLayerModified(layer);
					break;
			}
		}
		
		/// <summary>
		/// Applies the same three-way dispatch to per-stage soil layer data, which is handled
		/// separately from the SoilLayer events above.
		/// </summary>
		private void SoilLayerStageDependentDataEventHandler(object recipient, Event.Event<SoilLayerStageDependentData> e)
		{
			SoilLayerStageDependentData layerstage = e.Target;
		
			switch (e.Type)
			{
				case Event.EventType.ADD:
					logger.Debug("EVENT RCV - SoilLayerStageDependentDataEvent - ADD");
					this.SoilLayerStageDependentDataAdded(layerstage);
					break;
				case Event.EventType.DELETE:
					logger.Debug("EVENT RCV - SoilLayerStageDependentDataEvent - DELETE");
					this.SoilLayerStageDependentDataDeleted(layerstage);
					break;
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - SoilLayerStageDependentDataEvent - MODIFY");
					this.SoilLayerStageDependentDataModified(layerstage);
					break;
			}
		}

		/// <summary>
		/// The material and section list handlers below all follow one rule: only MODIFY is
		/// handled, and the whole list is forwarded to a ListModified method.
		/// </summary>
		private void SteelMaterialListEventHandler(object recipient, Event.Event<List<SteelMaterial>> e)
		{
			List<SteelMaterial> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<SteelMaterial> - MODIFY");
					this.SteelMaterialListModified(list);
					break;
			}
		}
		
		private void ConcreteMaterialListEventHandler(object recipient, Event.Event<List<ConcreteMaterial>> e)
		{
			List<ConcreteMaterial> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<ConcreteMaterial> - MODIFY");
					this.ConcreteMaterialListModified(list);
					break;
			}
		}
		
		private void SteelRebarMaterialListEventHandler(object recipient, Event.Event<List<SteelRebarMaterial>> e)
		{
			List<SteelRebarMaterial> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<SteelRebarMaterial> - MODIFY");
					this.SteelRebarMaterialListModified(list);
					break;
			}
		}
		/// <summary>
		/// Forwards the user material list to UserMaterialRebarMaterialListModified.
		/// </summary>
		private void UserMaterialListEventHandler(object recipient, Event.Event<List<UserMaterial>> e)
		{
			List<UserMaterial> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<UserMaterial> - MODIFY");
					this.UserMaterialRebarMaterialListModified(list);
					break;
			}
		}
		/// <summary>
		/// Forwards the wood material list to WoodMaterialRebarMaterialListModified.
		/// </summary>
		private void WoodMaterialListEventHandler(object recipient, Event.Event<List<WoodMaterial>> e)
		{
			List<WoodMaterial> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<WoodMaterial> - MODIFY");
					this.WoodMaterialRebarMaterialListModified(list);
					break;
			}
		}

		/// <summary>
		/// Forwards the general section list on MODIFY.
		/// </summary>
		private void GeneralSectionListEventHandler(object recipient, Event.Event<List<GeneralSection>> e)
		{
			List<GeneralSection> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<GeneralSection> - MODIFY");
					this.GeneralSectionListModified(list);
					break;
			}
		}

		/// <summary>
		/// Forwards the combined wall section list on MODIFY.
		/// </summary>
		private void CombinedWallSectionListEventHandler(object recipient, Event.Event<List<CombinedWallSection>> e)
		{
			List<CombinedWallSection> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<CombinedWallSection> - MODIFY");
					this.CombinedWallSectionListModified(list);
					break;
			}
		}

		/// <summary>
		/// Forwards the tie-back section list to TieBacklSectionListModified.
		/// </summary>
		private void TieBackSectionListEventHandler(object recipient, Event.Event<List<TieBackSection>> e)
		{
			List<TieBackSection> list = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - List<TieBackSection> - MODIFY");
					this.TieBacklSectionListModified(list);
					break;
			}
		}

		/// <summary>
		/// Acts only when the Type is MODIFY and the request type is LANGUAGE_CHANGE; every other
		/// user request is ignored. Unlike the other handlers, this one writes no debug line.
		/// </summary>
		private void UserRequestTOEventHandler(object recipient, Event.Event<TransferObject.UserRequestTO> e)
		{
			TransferObject.UserRequestTO target = e.Target;

			if (e.Type == Event.EventType.MODIFY)
			{
				if (e.Target.UserRequestType == TransferObject.UserRequestTypeEnum.LANGUAGE_CHANGE)
					UserRequestTOLanguageModified(target);
			}
		}

		/// <summary>
		/// Selection events split two ways: MODIFY goes to CurrentSelectionModified, and
		/// SET_CURRENT goes to CurrentSelectionSetCurrent.
		/// </summary>
		private void CurrentSelectionEventHandler(object recipient, Event.Event<TransferObject.CurrentSelection> e)
		{
			TransferObject.CurrentSelection target = e.Target;

			switch (e.Type)
			{
				case Event.EventType.MODIFY:
					logger.Debug("EVENT RCV - CurrentSelection - MODIFY");
					this.CurrentSelectionModified(target);
					break;
				case Event.EventType.SET_CURRENT:
					logger.Debug("EVENT RCV - CurrentSelection -/SET_CURRENT");
					this.CurrentSelectionSetCurrent(target);
					break;
			}
		}
		#endregion EVENT HANDLER DA REGISTRARE
		#region COMMAND
		/// <summary>
		/// Gets the project property command.
		/// </summary>
		/// <value>
		/// The project property command.
		/// </value>
		public RelayCommand ProjectPropertyCommand
		{
			get
			{
				// The first read creates the command and stores it in the backing field; later
				// reads return that same instance. No can-execute predicate is given, so the
				// command is always enabled, and the execute method does its own filtering.
				return _projectPropertyCommand ?? (_projectPropertyCommand = new RelayCommand(ExecuteProjectPropertyCommand));
			}
		}

		private void ExecuteProjectPropertyCommand()
		{
			logger.Debug("ExecuteProjectPropertyCommand");
			// ShowDialog opens the project info window modally and returns only when the user
			// closes it.
			ProjectInfoView window = new ProjectInfoView();
			window.ShowDialog();
		}

		/// <summary>
		/// Gets the design section property command.
		/// </summary>
		/// <value>
		/// The design section property command.
		/// </value>
		public RelayCommand DesignSectionPropertyCommand
		{
			get
			{
				return _designSectionPropertyCommand ?? (_designSectionPropertyCommand = new RelayCommand(ExecuteDesignSectionPropertyCommand));
			}
		}

		private void ExecuteDesignSectionPropertyCommand()
		{
			logger.Debug("ExecuteDesignSectionPropertyCommand");
			// The as-cast gives null when nothing is selected or the selected node is not a
			// ModelExplorerItemViewModel; the command then does nothing.
			ModelExplorerItemViewModel itemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (itemViewModel != null)
			{
				// The command only acts on design-section nodes. Invoked on a stage or any other
				// node type, it returns silently.
				if (itemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_SECTION)
				{
					// The tree item's Id is the key used to fetch the live DesignSection passed to
					// the property dialog.
					DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionById(itemViewModel.Item.Id);
					DesignSectionPropertyView window = new DesignSectionPropertyView(designSection);
					window.ShowDialog();
				}
			}
		}

		/// <summary>
		/// Gets the add design section command.
		/// </summary>
		/// <value>
		/// The add design section command.
		/// </value>
		public RelayCommand AddDesignSectionCommand
		{
			get
			{
				return _addDesignSectionCommand ?? (_addDesignSectionCommand = new RelayCommand(ExecuteAddDesignSectionCommand));
			}
		}

		private void ExecuteAddDesignSectionCommand()
		{
			logger.Debug("ExecuteAddDesignSectionCommand");
			// creo la design section e la nuova stage
			DesignSection designSection = ServiceLocator.MainModelService.CreateDefaultDesignSection("new design section", false);
			ServiceLocator.ApplicationService.CurrentStage = designSection.StageList[0];
			// The section is not added to the model here; that is left to
			// CreateDesignSectionAction, registered through CommandManager.
			CommandManager.RegisterActionRequest(new CreateDesignSectionAction(designSection, -1));

		}

		/// <summary>
		/// Gets the select design section command.
		/// </summary>
		/// <value>
		/// The select design section command.
		/// </value>
		public RelayCommand SelectDesignSectionCommand
		{
			get
			{
				return _selectDesignSectionCommand ?? (_selectDesignSectionCommand = new RelayCommand(ExecuteSelectDesignSectionCommand));
			}
		}

		private void ExecuteSelectDesignSectionCommand()
		{
			logger.Debug("ExecuteSelectDesignSectionCommand");

			// The service is kept in a local only to shorten the lookup below.
			IMainModelService service = ServiceLocator.MainModelService;

			ModelExplorerItemViewModel itemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (itemViewModel != null)
			{	
				if (itemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_SECTION)
				{
					logger.Debug("selecting design section " + itemViewModel.Item.Id.ToString());
					// The returned section is used with no null test, so the selected node's Id
					// must resolve to a section with at least one stage.
					DesignSection designSection = service.GetDesignSectionById(itemViewModel.Item.Id);
					// se faccio la set current della stage (prima stage della sezione di progetto)
					// seleziono la sezione di progetto
					ServiceLocator.ApplicationService.CurrentStage = designSection.StageList[0];
				}
			}
		}

		/// <summary>
		/// Gets the clone design section command.
		/// </summary>
		/// <value>
		/// The clone design section command.
		/// </value>
		public RelayCommand CloneDesignSectionCommand
		{
			get
			{
				return _cloneDesignSectionCommand ?? (_cloneDesignSectionCommand = new RelayCommand(ExecuteCloneDesignSectionCommand));
			}
		}

		private void ExecuteCloneDesignSectionCommand()
		{
			logger.Debug("ExecuteCloneDesignSectionCommand");

			IMainModelService service = ServiceLocator.MainModelService;
			ICloneService cloneService = ServiceLocator.CloneService;

			// Applies the same selection guard as the other design-section commands, where a null
			// or non-section node means no action.
			ModelExplorerItemViewModel itemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (itemViewModel != null)
			{
				if (itemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_SECTION)
				{
					logger.Debug("retrieving design section " + itemViewModel.Item.Id.ToString() + " for clone");
					DesignSection designSection = service.GetDesignSectionById(itemViewModel.Item.Id);
					// Cloning happens only if the lookup finds the section. A missing id ends the
					// command with nothing registered.
					if(designSection != null)
					{
						// creo la design section e la nuova stage
						logger.Debug("cloning design section " + designSection);
						// CloneService builds the copy, and it is registered as a new section
						// through the same CreateDesignSectionAction used by the add command.
						CommandManager.RegisterActionRequest(new CreateDesignSectionAction(cloneService.CloneDesignSection(designSection), -1));
					}
				}
			}
		}

		/// <summary>
		/// Gets the insert design section command.
		/// </summary>
		/// <value>
		/// The insert design section command.
		/// </value>
		public RelayCommand InsertDesignSectionCommand
		{
			get
			{
				return _insertDesignSectionCommand ?? (_insertDesignSectionCommand = new RelayCommand(ExecuteInsertDesignSectionCommand));
			}
		}

		private void ExecuteInsertDesignSectionCommand()
		{
			logger.Debug("ExecuteInsertDesignSectionCommand");

			IMainModelService service = ServiceLocator.MainModelService;
			ICloneService cloneService = ServiceLocator.CloneService;

			// The selected node only decides whether the command runs. The section added below
			// does not depend on which section was chosen.
			ModelExplorerItemViewModel itemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (itemViewModel != null)
			{
				if (itemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_SECTION)
				{
					// Unlike the add command, this one registers a fresh default section without
					// changing the current stage.
					CommandManager.RegisterActionRequest(new CreateDesignSectionAction(ServiceLocator.MainModelService.CreateDefaultDesignSection("new design section", false), -1));
				}
			}
		}

		/// <summary>
		/// Gets the delete design section command.
		/// </summary>
		/// <value>
		/// The delete design section command.
		/// </value>
		public RelayCommand DeleteDesignSectionCommand
		{
			get
			{
				return _deleteDesignSectionCommand ?? (_deleteDesignSectionCommand = new RelayCommand(ExecuteDeleteDesignSectionCommand));
			}
		}

		private void ExecuteDeleteDesignSectionCommand()
		{
			logger.Debug("ExecuteDeleteDesignSectionCommand");

			IMainModelService service = ServiceLocator.MainModelService;

			ModelExplorerItemViewModel itemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;

			if (itemViewModel != null)
			{
				if (itemViewModel.Item.Type == ModelExplorerItemTypeEnum.DESIGN_SECTION)
				{
					logger.Debug("retrieving design section " + itemViewModel.Item.Id.ToString() + " for deletion");
					DesignSection designSection = service.GetDesignSectionById(itemViewModel.Item.Id);
					// The section is removed from the model only when DeleteDesignSectionAction
					// runs; this method just finds the section and queues the request.
					if (designSection != null)
					{
						CommandManager.RegisterActionRequest(new DeleteDesignSectionAction(designSection));
					}
				}
			}
		}


		/// <summary>
		/// Gets the select stage command.
		/// </summary>
		/// <value>
		/// The select stage command.
		/// </value>
		public RelayCommand SelectStageCommand
		{
			get
			{
				return _selectStageCommand ?? (_selectStageCommand = new RelayCommand(ExecuteSelectStageCommand));
			}
		}

		/// <summary>
		/// For example, with a selected STAGE node of Id 7, GetStageById(7) is called. If it finds
		/// a stage, that stage becomes current and the tree is rebuilt; if it returns null, nothing
		/// changes.
		/// </summary>
		private void ExecuteSelectStageCommand()
		{	
			logger.Debug("ExecuteSelectStageCommand");

			ModelExplorerItemViewModel itemViewModel = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (itemViewModel != null)
			{
				if (itemViewModel.Item.Type == ModelExplorerItemTypeEnum.STAGE)
				{
					Stage stage = ServiceLocator.MainModelService.GetStageById(itemViewModel.Item.Id);
					logger.Debug("selecting stage " + itemViewModel.Item.Id.ToString());
					if (stage != null)
					{
						ServiceLocator.ApplicationService.CurrentStage = stage;
						// UpdateTree runs after the current stage is set, so the rebuilt tree
						// reflects the new current stage.
						UpdateTree();
					}
					
				}
			}			
		}


		/// <summary>
		/// Gets the rename stage command.
		/// </summary>
		/// <value>
		/// The rename stage command.
		/// </value>
		public RelayCommand RenameStageCommand
		{
			get
			{
				// Created lazily like the other commands; each execution calls
				// ExecuteRenameStageCommand.
				return _renameStageCommand ?? (_renameStageCommand = new RelayCommand(ExecuteRenameStageCommand));
			}
		}
		#endregion COMMAND
	}

}
