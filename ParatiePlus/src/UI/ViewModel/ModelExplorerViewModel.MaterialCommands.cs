/*
 * Adds lazily created RelayCommands to the model explorer that act on the node currently selected
 * in the explorer tree. Each handler reads _view.Tree.SelectedItem and stops when the selection is
 * missing or of the wrong node type. It then looks up domain objects by the Id of the node, its
 * parent or its grandparent through ServiceLocator services. Finally it either opens a modal
 * dialog or builds transfer-object lists with a new default entry appended and submits them
 * through CommandManager.RegisterActionRequest. ShowDialog blocks, so each dialog-opening command
 * returns only after the dialog closes.
 */
using System.Collections.ObjectModel;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Command;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.ViewModel;
using ParatiePlus.UI.View;
using CommunityToolkit.Mvvm;
using CommunityToolkit.Mvvm.Input;
using log4net;
using System.Collections.Generic;
using ParatiePlus.Util;
using ParatiePlus.TransferObject;
using Microsoft.Extensions.DependencyInjection;

namespace ParatiePlus.UI.ViewModel
{
    public partial class ModelExplorerViewModel : MvvmlightCompatViewModel
    {
		/// <summary>
		/// The null-coalescing assignment builds the command on the first get and returns that same
		/// instance afterwards, so bindings keep one stable command object; every command property
		/// below follows this pattern.
		/// </summary>
		public RelayCommand SoilLayerPropertyCommand
		{
			get
			{
				return _soilLayerPropertyCommand ?? (_soilLayerPropertyCommand = new RelayCommand(ExecuteSoilLayerPropertyCommand));
			}
		}

		/// <summary>
		/// Acts only on a SOIL_LAYER node. The stratigraphy comes from the parent node's Id and the
		/// layer from the node's own Id. A missing stratigraphy opens nothing, while a missing
		/// layer still opens the dialog for the stratigraphy alone.
		/// </summary>
		private void ExecuteSoilLayerPropertyCommand()
		{
			logger.Debug("ExecuteSoilLayerPropertyCommand");

			// The "as" cast yields null both when nothing is selected and when the selected object
			// is not a ModelExplorerItemViewModel, and the next check turns either case into a
			// silent no-op.
			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (selectedItem == null)
				return;
			if (selectedItem.Item.Type == ModelExplorerItemTypeEnum.SOIL_LAYER)
			{
				// Relies on a soil layer node sitting directly under its stratigraphy node in the
				// tree; the parent's Id is what identifies the stratigraphy.
				Stratigraphy stratigraphy = ServiceLocator.MainModelService.GetStratigraphyById(selectedItem.Parent.Item.Id);
                if (stratigraphy == null)
					return;
				SoilLayer soilLayer = ServiceLocator.SoilLayerService.GetSoilLayerById(selectedItem.Item.Id);                
                if (soilLayer != null)
				{
					StratigraphyPropertyView stratigraphyPropertyView = new StratigraphyPropertyView(stratigraphy, soilLayer);
					stratigraphyPropertyView.ShowDialog();
				}
				else
				{
					// Same dialog, but with a null layer, so a layer Id that no longer resolves
					// still lets the user edit the stratigraphy.
					StratigraphyPropertyView stratigraphyPropertyView = new StratigraphyPropertyView(stratigraphy, null);
					stratigraphyPropertyView.ShowDialog();
				}
			}
		}

		public RelayCommand AddSDDCommand
		{
			get
			{
				return _addSDDCommand ?? (_addSDDCommand = new RelayCommand(ExecuteAddSDDCommand));
			}
		}

		/// <summary>
		/// On a SOIL_LAYER node, opens the layer-modification dialog on a transfer object created
		/// from the layer rather than on the model object itself.
		/// </summary>
		private void ExecuteAddSDDCommand()
		{
			logger.Debug("ExecuteAddSDDCommand");

			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (selectedItem == null)
				return;
			if (selectedItem.Item.Type == ModelExplorerItemTypeEnum.SOIL_LAYER)
			{
				SoilLayer soilLayer = ServiceLocator.SoilLayerService.GetSoilLayerById(selectedItem.Item.Id);
                if (soilLayer == null)
                    return;
				// The dialog receives SoilLayerTO.CreateTO(soilLayer), not soilLayer, so edits
				// reach the model only through whatever the dialog does with the transfer object.
				ModifySoilLayerPropertyView view = new ModifySoilLayerPropertyView(SoilLayerTO.CreateTO(soilLayer));
				view.ShowDialog();
			}
		}

		public RelayCommand SDDPropertyCommand
		{
			get
			{
				return _sDDPropertyCommand ?? (_sDDPropertyCommand = new RelayCommand(ExecuteSDDPropertyCommand));
			}
		}

		/// <summary>
		/// Accepts both SDD_ROOT and SDD nodes and walks up to the owning soil layer. For example,
		/// an SDD_ROOT directly under a layer has a SOIL_LAYER parent, so the parent's Id is used.
		/// An SDD under that SDD_ROOT has an SDD_ROOT parent, so the grandparent's Id is used
		/// instead.
		/// </summary>
		private void ExecuteSDDPropertyCommand()
		{
			logger.Debug("ExecuteSDDPropertyCommand");

			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (selectedItem == null)
				return;
			if (selectedItem.Item.Type == ModelExplorerItemTypeEnum.SDD_ROOT || selectedItem.Item.Type == ModelExplorerItemTypeEnum.SDD)
			{
				SoilLayer soilLayer;
				if (selectedItem.Parent.Item.Type == ModelExplorerItemTypeEnum.SOIL_LAYER)
					soilLayer= ServiceLocator.SoilLayerService.GetSoilLayerById(selectedItem.Parent.Item.Id);
				else
					soilLayer = ServiceLocator.SoilLayerService.GetSoilLayerById(selectedItem.Parent.Parent.Item.Id);
                if (soilLayer == null)
                    return;
				// The stage-dependent data dialog is opened with a null second argument for both
				// accepted node types.
				SoilLayerStageDependentDataView view = new SoilLayerStageDependentDataView(SoilLayerTO.CreateTO(soilLayer), null);
				view.ShowDialog();
			}
		}

		public RelayCommand AddSDDfromSDDCommand
		{
			get
			{
				return _addSDDfromSDDCommand ?? (_addSDDfromSDDCommand = new RelayCommand(ExecuteAddSDDfromSDDCommand));
			}
		}

		/// <summary>
		/// Same dialog as the soil layer add command, reached from an SDD_ROOT node instead; the
		/// layer Id is taken from the SDD_ROOT's parent.
		/// </summary>
		private void ExecuteAddSDDfromSDDCommand()
		{
			logger.Debug("ExecuteAddSDDfromSDDCommand");

			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (selectedItem == null)
				return;
			if (selectedItem.Item.Type == ModelExplorerItemTypeEnum.SDD_ROOT)
			{
				SoilLayer soilLayer = ServiceLocator.SoilLayerService.GetSoilLayerById(selectedItem.Parent.Item.Id);
                if (soilLayer == null)
                    return;
				ModifySoilLayerPropertyView view = new ModifySoilLayerPropertyView(SoilLayerTO.CreateTO(soilLayer));
				view.ShowDialog();
			}
		}

		public RelayCommand MaterialsPropertyCommand
		{
			get
			{
				return _materialsPropertyCommand ?? (_materialsPropertyCommand = new RelayCommand(ExecuteMaterialsPropertyCommand));
			}
		}

		/// <summary>
		/// Maps the selected root type to the index passed to MaterialPropertyView: steel 0,
		/// concrete 1, rebar 2, user 3, wood 4. Any other node type keeps -1, and the dialog still
		/// opens. For example, selecting CONCRETE_ROOT opens the dialog with 1. With no selection
		/// nothing opens.
		/// </summary>
		private void ExecuteMaterialsPropertyCommand()
		{
			logger.Debug("ExecuteMaterialsPropertyCommand");

			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			int numOtms=-1;
			if (selectedItem != null)
			{
				switch (selectedItem.Item.Type)
				{
					case ModelExplorerItemTypeEnum.STEEL_ROOT:
						numOtms=0;
						break;
					case ModelExplorerItemTypeEnum.CONCRETE_ROOT:
						numOtms=1;
						break;
					case ModelExplorerItemTypeEnum.STEEL_REBAR_ROOT:
						numOtms=2;
						break;						
					case ModelExplorerItemTypeEnum.USER_MATERIAL_ROOT:
						numOtms=3;
						break;
					case ModelExplorerItemTypeEnum.WOOD_ROOT:
						numOtms=4;
						break;
				}
				MaterialPropertyView materialPropertyView = new MaterialPropertyView(numOtms, null, null, null, null, null);
				materialPropertyView.ShowDialog();
			}
		}

		public RelayCommand AddMaterialsCommand
		{
			get
			{
				return _addMaterialsCommand ?? (_addMaterialsCommand = new RelayCommand(ExecuteAddMaterialsCommand));
			}
		}

		/// <summary>
		/// Loads all five material lists first. When the selected node is one of the five material
		/// roots, it creates one placeholder material of that kind with a fresh Guid, the name
		/// "name" and zero-valued properties. It then rebuilds every list as transfer objects and
		/// registers a single ModifyMaterialsListAction carrying all five. For any other non-null
		/// selection no placeholder is made, and the five lists are submitted unchanged.
		/// </summary>
		private void ExecuteAddMaterialsCommand()
		{
			logger.Debug("ExecuteAddMaterialsCommand");

			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			List<SteelMaterial> steelMaterials = ServiceLocator.MainModelService.GetSteelMaterials();
			List<ConcreteMaterial> concreteMaterials = ServiceLocator.MainModelService.GetConcreteMaterials();
			List<SteelRebarMaterial> steelRebarMaterials = ServiceLocator.MainModelService.GetSteelRebarMaterials();
			List<UserMaterial> userMaterials = ServiceLocator.MainModelService.GetUserMaterials();
			List<WoodMaterial> woodMaterials = ServiceLocator.MainModelService.GetWoodMaterials();

			// At most one of these five stays non-null, because the switch assigns only the one
			// matching the selected root.
			SteelMaterial steelMaterial = null;
			ConcreteMaterial concreteMaterial = null;
			SteelRebarMaterial steelRebarMaterial = null;
			UserMaterial userMaterial = null;
			WoodMaterial woodMaterial = null;

			if (selectedItem != null)
			{
				switch (selectedItem.Item.Type)
				{
					case ModelExplorerItemTypeEnum.STEEL_ROOT:
						steelMaterial = new SteelMaterial(GuidGenerator.GenerateNewGuid());
						steelMaterial.Name = "name";
						steelMaterial.Elastic = new PhysicalPressure(0);
						steelMaterial.Density = new PhysicalUnitWeight(0);
						// Steel gets one strength-by-thickness row with zero strengths and a
						// thickness of 999, so the new material starts with a non-empty
						// StrengthByThickness list.
						steelMaterial.StrengthByThickness.Add(new SteelStrengthByThickness { Strength = new PhysicalPressure(0), Fu = new PhysicalPressure(0), Thickness = new PhysicalLength(999) });
						break;
					case ModelExplorerItemTypeEnum.CONCRETE_ROOT:
						concreteMaterial = new ConcreteMaterial(GuidGenerator.GenerateNewGuid());
						concreteMaterial.Name = "name";
						concreteMaterial.Elastic = new PhysicalPressure(0);
						concreteMaterial.Strength = new PhysicalPressure(0);
						concreteMaterial.Density = new PhysicalUnitWeight(0);
						concreteMaterial.CharacteristicTensionStrength = new PhysicalPressure(0);
						break;
					case ModelExplorerItemTypeEnum.STEEL_REBAR_ROOT:
						steelRebarMaterial = new SteelRebarMaterial(GuidGenerator.GenerateNewGuid());
						steelRebarMaterial.Name = "name";
						steelRebarMaterial.Elastic = new PhysicalPressure(0);
						steelRebarMaterial.Strength = new PhysicalPressure(0); 
						break;
					case ModelExplorerItemTypeEnum.USER_MATERIAL_ROOT:
						userMaterial = new UserMaterial(GuidGenerator.GenerateNewGuid());
						userMaterial.Name = "name";
						userMaterial.Elastic = new PhysicalPressure(0);
						break;
					case ModelExplorerItemTypeEnum.WOOD_ROOT:
						woodMaterial = new WoodMaterial(GuidGenerator.GenerateNewGuid());
						woodMaterial.Name = "name";
						woodMaterial.Elastic = new PhysicalPressure(0);
						woodMaterial.Density= new PhysicalUnitWeight(0);
						woodMaterial.UltimateBendingStrength = new PhysicalPressure(0);
						woodMaterial.UltimateShearStrength = new PhysicalPressure(0);
						woodMaterial.UltimateTensileStrength = new PhysicalPressure(0);
						break;
				}

				// Fresh collections are built on each call, so the action receives lists separate
				// from the List instances returned by MainModelService.
				ObservableCollection<SteelMaterialTO> steelMaterialsCol = new ObservableCollection<SteelMaterialTO>();
				ObservableCollection<ConcreteMaterialTO> concreteMaterialsCol = new ObservableCollection<ConcreteMaterialTO>();
				ObservableCollection<SteelRebarMaterialTO> steelRebarMaterialsCol = new ObservableCollection<SteelRebarMaterialTO>();
				ObservableCollection<UserMaterialTO> userMaterialsCol = new ObservableCollection<UserMaterialTO>();
				ObservableCollection<WoodMaterialTO> woodMaterialsCol = new ObservableCollection<WoodMaterialTO>();

				foreach (SteelMaterial material in steelMaterials)
				{
					steelMaterialsCol.Add(SteelMaterialTO.CreateTO(material));
				}
				// The placeholder is appended after the existing materials, so it always sits last
				// in its collection.
				if (steelMaterial != null)
				{
					steelMaterialsCol.Add(SteelMaterialTO.CreateTO(steelMaterial));
				}
				foreach (ConcreteMaterial material in concreteMaterials)
				{
					concreteMaterialsCol.Add(ConcreteMaterialTO.CreateTO(material));
				}
				if (concreteMaterial != null)
				{
					concreteMaterialsCol.Add(ConcreteMaterialTO.CreateTO(concreteMaterial));
				}
				foreach (SteelRebarMaterial material in steelRebarMaterials)
				{
					steelRebarMaterialsCol.Add(SteelRebarMaterialTO.CreateTO(material));
				}
				if (steelRebarMaterial != null)
				{
					steelRebarMaterialsCol.Add(SteelRebarMaterialTO.CreateTO(steelRebarMaterial));
				}
				foreach (UserMaterial material in userMaterials)
				{
					userMaterialsCol.Add(UserMaterialTO.CreateTO(material));
				}
				if (userMaterial != null)
				{
					userMaterialsCol.Add(UserMaterialTO.CreateTO(userMaterial));
				}
				foreach (WoodMaterial material in woodMaterials)
				{
					woodMaterialsCol.Add(WoodMaterialTO.CreateTO(material));
				}
				if (woodMaterial != null)
				{
					woodMaterialsCol.Add(WoodMaterialTO.CreateTO(woodMaterial));
				}

				// The constructor takes the lists in the order steel, concrete, rebar, wood, user,
				// with wood ahead of user, unlike the declaration order above; keep this order
				// when changing the call.
				CommandManager.RegisterActionRequest(new ModifyMaterialsListAction(steelMaterialsCol, concreteMaterialsCol, steelRebarMaterialsCol, woodMaterialsCol, userMaterialsCol));
			}
		}

		public RelayCommand MaterialPropertyCommand
		{
			get
			{
				return _materialPropertyCommand ?? (_materialPropertyCommand = new RelayCommand(ExecuteMaterialPropertyCommand));
			}
		}

		/// <summary>
		/// Acts on a MATERIAL node, and the parent root's type decides which MainModelService
		/// getter resolves the node's Id. The lookup only decides whether the dialog opens; the
		/// dialog itself is always created with -1 and null arguments.
		/// </summary>
		private void ExecuteMaterialPropertyCommand()
		{
			logger.Debug("ExecuteMaterialPropertyCommand");

			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (selectedItem == null)
				return;
			if (selectedItem.Item.Type == ModelExplorerItemTypeEnum.MATERIAL)
			{
				// A MATERIAL node whose parent is not one of the five material roots falls to
				// default, and nothing happens.
				switch (selectedItem.Parent.Item.Type)
				{
					case ModelExplorerItemTypeEnum.STEEL_ROOT:
						SteelMaterial steelMaterial = ServiceLocator.MainModelService.GetSteelMaterialById(selectedItem.Item.Id);
						if (steelMaterial != null)
						{
							MaterialPropertyView materialPropertyView = new MaterialPropertyView(-1, null, null, null,null, null);
							materialPropertyView.ShowDialog();
						}
						break;
					case ModelExplorerItemTypeEnum.CONCRETE_ROOT:
						ConcreteMaterial concreteMaterial = ServiceLocator.MainModelService.GetConcreteMaterialById(selectedItem.Item.Id);
						if (concreteMaterial != null)
						{
							MaterialPropertyView materialPropertyView = new MaterialPropertyView(-1, null, null, null, null, null);
							materialPropertyView.ShowDialog();
						}
						break;
					case ModelExplorerItemTypeEnum.STEEL_REBAR_ROOT:
						SteelRebarMaterial steelRebarMaterial = ServiceLocator.MainModelService.GetSteelRebarMaterialById(selectedItem.Item.Id);
						if (steelRebarMaterial != null)
						{
							MaterialPropertyView materialPropertyView = new MaterialPropertyView(-1, null, null, null, null, null);
							materialPropertyView.ShowDialog();
						}
						break;
					case ModelExplorerItemTypeEnum.USER_MATERIAL_ROOT:
						UserMaterial userMaterial = ServiceLocator.MainModelService.GetUserMaterialById(selectedItem.Item.Id);
						if (userMaterial != null)
						{
							MaterialPropertyView materialPropertyView = new MaterialPropertyView(-1, null, null, null, null, null);
							materialPropertyView.ShowDialog();
						}
						break;
					case ModelExplorerItemTypeEnum.WOOD_ROOT:
						WoodMaterial woodMaterial =  ServiceLocator.MainModelService.GetWoodMaterialById(selectedItem.Item.Id);
						if (woodMaterial != null)
						{
							MaterialPropertyView materialPropertyView = new MaterialPropertyView(-1, null, null, null, null, null);
							materialPropertyView.ShowDialog();
						}
						break;
					default:
						break;
				}
			}

		}
		
		public RelayCommand SectionsPropertyCommand
		{
			get
			{
				return _sectionsPropertyCommand ?? (_sectionsPropertyCommand = new RelayCommand(ExecuteSectionsPropertyCommand));
			}
		}

		/// <summary>
		/// Opens the catalog dialog that matches the selected section root. The general and
		/// combined catalogs take a null constructor argument. The tieback and waler catalogs get
		/// their view models from the DI container, with SetView called before ShowDialog. Any
		/// other node type returns without opening anything.
		/// </summary>
		private void ExecuteSectionsPropertyCommand()
		{
			logger.Debug("ExecuteSectionsPropertyCommand");

			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (selectedItem == null)
				return;

			WallSectionCatalogView wallSectionCatalogView;
			CombinedWallSectionCatalogView combinedWallSectionCatalogView;
			TieBackSectionCatalogView tiebackSectionCatalogView;

			switch (selectedItem.Item.Type)
			{
				case ModelExplorerItemTypeEnum.GENERAL_SECTION_ROOT:
					wallSectionCatalogView = new WallSectionCatalogView(null);
					wallSectionCatalogView.ShowDialog();
					break;
				case ModelExplorerItemTypeEnum.COMBINED_SECTION_ROOT:
					combinedWallSectionCatalogView = new CombinedWallSectionCatalogView(null);
					combinedWallSectionCatalogView.ShowDialog();
					break;
				case ModelExplorerItemTypeEnum.TIEBACK_SECTION_ROOT:
					tiebackSectionCatalogView = new TieBackSectionCatalogView();
					// GetRequiredService throws when the view model type is not registered.
					// SetView must run before ShowDialog, which blocks until the dialog is closed.
					ServiceLocator.Provider.GetRequiredService<TieBackSectionCatalogViewModel>().SetView(tiebackSectionCatalogView, null);
					tiebackSectionCatalogView.ShowDialog();
					break;
				case ModelExplorerItemTypeEnum.WALER_SECTION_ROOT:
					WalerSectionCatalogView walerSectionCatalogView = new();
					// Waler catalogs receive two extra flags, false and true, which the tieback
					// call does not pass.
					ServiceLocator.Provider.GetRequiredService<WalerSectionCatalogViewModel>().SetView(walerSectionCatalogView, null, false, true);
					walerSectionCatalogView.ShowDialog();
					break;
				default:
					return;
			}

		}

		public RelayCommand AddSectionsCommand
		{
			get
			{
				return _addSectionsCommand ?? (_addSectionsCommand = new RelayCommand(ExecuteAddSectionsCommand));
			}
		}

		/// <summary>
		/// For GENERAL_SECTION_ROOT and TIEBACK_SECTION_ROOT, builds a new default section and
		/// appends it as a transfer object after the existing sections of that kind. It then
		/// registers a list-modification action for that kind only. Other node types, including
		/// combined and waler section roots, return with no action registered.
		/// </summary>
		private void ExecuteAddSectionsCommand()
		{
			logger.Debug("ExecuteAddSectionsCommand");

			ModelExplorerItemViewModel selectedItem = _view.Tree.SelectedItem as ModelExplorerItemViewModel;
			if (selectedItem == null)
				return;

			GeneralSection generalSection;
			TieBackSection tiebackSection;

			switch (selectedItem.Item.Type)
			{
				case ModelExplorerItemTypeEnum.GENERAL_SECTION_ROOT:
					generalSection = new GeneralSection();
					// The new general section starts with no concrete or steel section type and
					// zero dimensions, named "base".
					generalSection.Name = "base";
					generalSection.ConcreteSectionType = ConcreteSectionTypeEnum.None;
					generalSection.ConcreteThickness = new PhysicalLength(0);
					generalSection.ConcreteDiameter = new PhysicalLength(0);
					generalSection.ConcreteSpacing = new PhysicalLength(0);
					// The default concrete, rebar and steel materials come from MainModelService,
					// so the new section references existing materials.
					generalSection.ConcreteMaterial = ServiceLocator.MainModelService.GetDefaultConcreteMaterial();
					generalSection.SteelSectionType = SteelSectionTypeEnum.None;
					generalSection.SteelSection = null;
					generalSection.SteelSpacing = new PhysicalLength(0);
					generalSection.SteelODiameter = new PhysicalLength(0);
					generalSection.SteelOThickness = new PhysicalLength(0);
					generalSection.SteelRebarMaterial = ServiceLocator.MainModelService.GetDefaultSteelRebarMaterial();
					generalSection.SteelMaterial = ServiceLocator.MainModelService.GetDefaultSteelMaterial();
					generalSection.HasLagging = false;
					generalSection.LaggingThickness = new PhysicalLength(0);
					
					List<GeneralSection> generalSections = ServiceLocator.MainModelService.GetGeneralSections();
					ObservableCollection<GeneralSectionTO> generalSectionsCol = new ObservableCollection<GeneralSectionTO>();
					foreach (GeneralSection section in generalSections)
					{
						generalSectionsCol.Add(GeneralSectionTO.CreateTO(section));
					}
					generalSectionsCol.Add(GeneralSectionTO.CreateTO(generalSection));
					CommandManager.RegisterActionRequest(new ModifyWallSectionsListAction(generalSectionsCol));
					break;
				case ModelExplorerItemTypeEnum.TIEBACK_SECTION_ROOT:
					tiebackSection = new TieBackSection();
					tiebackSection.Name = "name";
					// Grout and strand materials start unset, unlike the general section above,
					// which gets default materials.
					tiebackSection.GroutConcreteMaterial = null;
					tiebackSection.StrandRebarMaterial = null;
					tiebackSection.StrandArea = new PhysicalArea(0.5);

					// Tieback sections come from TieBackService, while general sections come from
					// MainModelService.
					List<TieBackSection> tieBackSections = ServiceLocator.TieBackService.GetTieBackSections();
					ObservableCollection<TieBackSectionTO> tieBackSectionsCol = new ObservableCollection<TieBackSectionTO>();
					foreach (TieBackSection section in tieBackSections)
					{
						tieBackSectionsCol.Add(TieBackSectionTO.CreateTO(section));
					}
					// As with general sections, the new tieback section is appended last, after
					// every existing one.
					tieBackSectionsCol.Add(TieBackSectionTO.CreateTO(tiebackSection));
					CommandManager.RegisterActionRequest(new ModifyTieBackSectionsListAction(tieBackSectionsCol));
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Created lazily on first get and reused afterwards, like the other commands in this
		/// class.
		/// </summary>
		public RelayCommand SectionPropertyCommand
		{
			get
			{
				return _sectionPropertyCommand ?? (_sectionPropertyCommand = new RelayCommand(ExecuteSectionPropertyCommand));
			}
		}
	}
}
