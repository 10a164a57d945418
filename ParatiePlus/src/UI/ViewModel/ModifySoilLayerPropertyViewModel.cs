/*
 * Edits one soil layer's stage overrides for a chosen section, stage and side, and shows in bold
 * the values stored at the stage itself. An Init overload fills the selectors from the model, from
 * one layer or from a table row; the row form also locks the selectors and calls SetSoilsTO.
 * SetSoilsTO finds the stage and layer by id and lets one of four side helpers resolve UsedSoilTO
 * and the bold marks. It then fetches PreviousSoilTO from a service and refreshes the fields. OK
 * and Apply check the selection, then send the soil snapshots, stage and flags to CommandManager.
 * The View setter must run first.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using ParatiePlus.Command;
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.TransferObject;

namespace ParatiePlus.UI.ViewModel
{
	/// <summary>
	/// View model for the dialog that overrides a soil layer's properties for one stage and one
	/// wall side. It holds four soil snapshots. OriginalSoilTO is the layer's base soil. UsedSoilTO
	/// is the set of values in force at the stage. OldSoilTO is the override already stored at the
	/// stage. PreviousSoilTO is the value returned by the soil layer service. All four are passed
	/// to the undoable action when the user confirms.
	/// </summary>
	public class ModifySoilLayerPropertyViewModel : MvvmlightCompatViewModel
     {
		/// <summary>
		/// Every Init overload and SetSoilsTO write to the view directly, so the View setter must
		/// run before any of them is called.
		/// </summary>
		private ModifySoilLayerPropertyView _view;

		/// <summary>
		/// Each name constant is the string handed to Set for its property, so it has to match the
		/// public property name exactly. A different string would announce a change under a name
		/// that no binding listens for. The same pairing holds for every constant below.
		/// </summary>
		public const string OriginalSoilTOPropertyName = "OriginalSoilTO";
		/// <summary>
		/// Backing field for the base-soil snapshot. SetSoilsTO rebuilds it from SoilLayerTO.Soil
		/// only after the side helper has finished. While the helper runs it still holds the
		/// snapshot from the previous selection, or null before the first SetSoilsTO call.
		/// </summary>
		private SoilTO _originalSoilTO;
		public const string PreviousSoilTOPropertyName = "PreviousSoilTO";
		/// <summary>
		/// Backing field for the soil the soil layer service returns for the chosen side.
		/// SetSoilsTO sets it to null before the stage and layer lookups and assigns it again right
		/// after the matching side helper.
		/// </summary>
		private SoilTO _previousSoilTO;
		public const string UsedSoilTOPropertyName = "UsedSoilTO";
		/// <summary>
		/// Backing field for the values the fields display. The side helpers write into this object
		/// one property at a time and never replace it. It must therefore already hold the fresh
		/// copy that SetSoilsTO creates before any helper runs, or the first property assignment
		/// would dereference null.
		/// </summary>
		private SoilTO _usedSoilTO;
		public const string OldSoilTOPropertyName = "OldSoilTO";
		/// <summary>
		/// Holds a copy of the override already stored at the current stage for the chosen side, or
		/// null when the stage has none. It is handed to the action alongside the new values.
		/// </summary>
		private SoilTO _oldSoilTO;

		/// <summary>
		/// Techincal object of soil layer
		/// </summary>
		public const string SoilLayerTOPropertyName = "SoilLayerTO";
		/// <summary>
		/// Backing field for the layer being edited. Its Id locates the layer in the section
		/// stratigraphy, its Soil supplies the base values, and CreateMO turns it into the model
		/// form for the service call. The same object is also passed to the action.
		/// </summary>
		private SoilLayerTO _soilLayerTO;

		/// <summary>
		/// Shared by all instances. Only the three command handlers write to it, one Debug message
		/// each, and OK and Apply write theirs only after the selection check has passed.
		/// </summary>
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifySoilLayerPropertyViewModel));


		public const string DesignSectionListPropertyName = "DesignSectionList";
		/// <summary>
		/// Starts as an empty collection, so every Init overload can append to it without creating
		/// it first. Nothing in this class removes entries, so calling Init again on the same
		/// instance keeps adding to this list.
		/// </summary>
		private ObservableCollection<DesignSection> _designSectionList = new ObservableCollection<DesignSection>();
		public const string DesignSectionPropertyName = "DesignSection";       
		/// <summary>
		/// Stages and layers are looked up through this section's StageList, Stratigraphy and
		/// StageSoilLayerStageDependentData, so it must be set before SetSoilsTO runs.
		/// </summary>
		private DesignSection _designSection;

		public const string SoilLayerTOListPropertyName = "SoilLayerTOList";
		/// <summary>
		/// Also starts empty. Init(SoilLayerTO) and the table-row Init each add the single layer
		/// they were given. Init() adds nothing, so on that path the list stays empty.
		/// </summary>
		private ObservableCollection<SoilLayerTO> _soilLayerTOList = new ObservableCollection<SoilLayerTO>();

		public const string LeftPropertyName = "Left";
		/// <summary>
		/// Left and Right are read as a pair. Only Left is tested when choosing a branch, so Left
		/// false always selects the right-side data, whatever Right holds.
		/// </summary>
		private bool _left = false;
		public const string RightPropertyName = "Right";
		private bool _right = false;
		public const string DrivePropertyName = "Drive";
		/// <summary>
		/// Drive and Resist are read as a pair in the same way. Drive false always selects the
		/// resisting data.
		/// </summary>
		private bool _drive = false;
		public const string ResistPropertyName = "Resist";
		private bool _resist = false;

		public const string StagePropertyName = "Stage";
		/// <summary>
		/// Backing field for the selected stage, used in two ways. Its Id is matched against
		/// DesignSection.StageList to get stageindex, and the object itself is the key into
		/// StageSoilLayerStageDependentData for every current-stage lookup in the helpers.
		/// </summary>
		private Stage _stage;

        /// <summary>
        /// Does no setup. The View setter must be called first and then one Init overload, because
        /// every Init writes to the view's controls and fills the lists.
        /// </summary>
        public ModifySoilLayerPropertyViewModel()
		{
		}

		/// <summary>
		/// Opens the dialog with every design section available and preselects the current section
		/// and stage. The properties grid stays hidden until a full selection is made.
		/// </summary>
		public void Init()
		{
			// The grid is hidden first, so the value fields stay out of view while only the
			// selectors are prepared. This overload never calls SetSoilsTO itself.
			_view.PropertiesGrid.Visibility = Visibility.Collapsed;
			// The list is filled by appending, so calling this twice on one instance lists each
			// section twice.
			foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
			{
				// Each Add raises its own collection change notification, and the entries appear
				// in the order in which GetDesignSections returns them.
				DesignSectionList.Add(ds);
			}
			// The section is assigned after the list is filled, so the preselected section is
			// already among the offered entries. The stage comes from the application's current
			// stage, not from this section.
			DesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
			Stage = ServiceLocator.ApplicationService.CurrentStage;
		}

		/// <summary>
		/// Opens the dialog for one given layer. The layer combo is locked and only the sections
		/// whose stratigraphy contains that layer id are offered. With a null layer, nothing beyond
		/// hiding the grid happens.
		/// </summary>
		public void Init(SoilLayerTO soilLayerTO)
		{
			// On a fresh instance this overload leaves DesignSection and Stage null.
			// CheckInsertCompleted therefore returns false until both are given values, so OK and
			// Apply do nothing until then.
			_view.PropertiesGrid.Visibility = Visibility.Collapsed;
			if (soilLayerTO != null)
			{
				// The selector is locked before the layer is assigned. The layer list gets exactly
				// one entry below, so the passed layer is the only one shown.
				_view.SoilLayerComboBox.IsEnabled = false;
				// Assigned before the list entry is added. In the section loop below only the Id
				// of the parameter is read, so sections are matched to the layer by id, not by
				// object reference.
				SoilLayerTO = soilLayerTO;
				SoilLayerTOList.Add(soilLayerTO);
				// Scans every section's stratigraphy. Sections without this layer id are never
				// added, so on a fresh instance with no match at all the section list stays empty.
				foreach (DesignSection ds in ServiceLocator.MainModelService.GetDesignSections())
				{
					// A section is added once for each matching layer id it holds, so a section
					// listing the same id twice appears twice.
					foreach (var sl in ds.Stratigraphy.SoilLayers)
					{
						// Example: section S1 holding layer ids 4 and 7, section S2 holding layer
						// id 9, and a passed layer with id 7. The inner test succeeds once, inside
						// S1, so the list ends as just S1.
						if(sl.Id == soilLayerTO.Id)
						{
							DesignSectionList.Add(ds);
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the dialog from an existing table row. Every selector is copied from the row and
		/// then disabled, so only the property values can be edited.
		/// </summary>
		public void Init(TBRowSoilLayer rowSoilLayerStageDependentData)
		{
			// The row's section becomes the only section offered. It is added before DesignSection
			// is assigned, so the selected value is already present in the list when the selection
			// is set.
			DesignSectionList.Add(rowSoilLayerStageDependentData.DS);
			DesignSection = rowSoilLayerStageDependentData.DS;
			// Stage, layer and the four side flags are copied straight from the row. These are
			// exactly the values that SetSoilsTO and CheckInsertCompleted read.
			Stage = rowSoilLayerStageDependentData.Stage;
			SoilLayerTO = rowSoilLayerStageDependentData.SoilLayerTO;
			// The layer list gets the single row layer, which matches the locked layer selector
			// further down.
			SoilLayerTOList.Add(SoilLayerTO);
			// Both members of each flag pair are copied, though SetSoilsTO branches only on Left
			// and Drive. Right and Resist still matter for CheckInsertCompleted. Example: a row
			// with all four flags false still resolves the right resisting data, but OK and Apply
			// then refuse to register.
			Left = rowSoilLayerStageDependentData.Left;
			Right = rowSoilLayerStageDependentData.Right;
			Drive = rowSoilLayerStageDependentData.Drive;
			Resist = rowSoilLayerStageDependentData.Resist;
			// Runs after all selectors are assigned, because SetSoilsTO reads DesignSection,
			// Stage, SoilLayerTO and the side flags.
			SetSoilsTO();

			// The selectors are disabled after SetSoilsTO has run, so the values it shows match
			// the row that opened the dialog.
			_view.DS_cmbBox.IsEnabled = false;
			_view.Stage_cmbBox.IsEnabled = false;
			_view.SoilLayerComboBox.IsEnabled = false;
			// The wall and side selectors are locked together with the section, stage and layer.
			// Left and Drive then cannot change after OldSoilTO and PreviousSoilTO were taken for
			// that side.
			_view.WallLeft.IsEnabled = false;
			_view.WallRight.IsEnabled = false;
			_view.SideDrive.IsEnabled = false;
			_view.SideResist.IsEnabled = false;
		}

		/// <summary>
		/// Write-only. The class keeps the view only to read and change its controls directly.
		/// Assigning another view later does not reapply the hidden, locked or bold states to it.
		/// </summary>
		public ModifySoilLayerPropertyView View
		{
			set
			{
				_view = value;
			}
		}

		/// <summary>
		/// Base-soil snapshot handed to the action as the first soil argument. Replacing the object
		/// goes through Set; changes to its properties do not pass through this class.
		/// </summary>
		public SoilTO OriginalSoilTO
		{
			get
			{
				return _originalSoilTO;
			}
			set
			{
				Set<SoilTO>(OriginalSoilTOPropertyName, ref _originalSoilTO, value);
			}
		}
		/// <summary>
		/// Soil returned by the soil layer service for the chosen side and stage. It is handed to
		/// the action as the last soil argument.
		/// </summary>
		public SoilTO PreviousSoilTO
		{
			get
			{
				return _previousSoilTO;
			}
			set
			{
				Set<SoilTO>(PreviousSoilTOPropertyName, ref _previousSoilTO, value);
			}
		}
		/// <summary>
		/// Resolved values for the current selection. The side helpers change its properties in
		/// place instead of replacing the object, which is why SetSoilsTO ends by refreshing every
		/// field explicitly.
		/// </summary>
		public SoilTO UsedSoilTO
		{
			get
			{
				return _usedSoilTO;
			}
			set
			{
				Set<SoilTO>(UsedSoilTOPropertyName, ref _usedSoilTO, value);
			}
		}
		/// <summary>
		/// Copy of what the current stage stores for the chosen side, or null. Each side helper
		/// assigns it before resolving any property.
		/// </summary>
		public SoilTO OldSoilTO
		{
			get
			{
				return _oldSoilTO;
			}
			set
			{
				Set<SoilTO>(OldSoilTOPropertyName, ref _oldSoilTO, value);
			}
		}

		/// <summary>
		/// Techincal object of soil layer
		/// </summary>
		public SoilLayerTO SoilLayerTO
		{
			get
			{
				return _soilLayerTO;
			}

			set
			{
				Set<SoilLayerTO>(SoilLayerTOPropertyName, ref _soilLayerTO, value);
			}
		}

		/// <summary>
		/// The instance can be replaced through this setter, but the Init overloads only ever add
		/// to the existing collection.
		/// </summary>
		public ObservableCollection<DesignSection> DesignSectionList
		{
			get
			{
				return _designSectionList;
			}
			set
			{
				Set(DesignSectionListPropertyName, ref _designSectionList, value);
			}
		}

		/// <summary>
		/// A plain notifying property. Nothing in this class reruns SetSoilsTO when it changes, so
		/// the fields keep showing the old resolution until SetSoilsTO is called again.
		/// </summary>
		public DesignSection DesignSection
		{
			get
			{
				return _designSection;
			}

			set
			{
				Set(DesignSectionPropertyName, ref _designSection, value);
			}
		}

		/// <summary>
		/// Same as the section list: replaceable through the setter, added to only by the Init
		/// overloads.
		/// </summary>
		public ObservableCollection<SoilLayerTO> SoilLayerTOList
		{
			get
			{
				return _soilLayerTOList;
			}
			set
			{
				Set(SoilLayerTOListPropertyName, ref _soilLayerTOList, value);
			}
		}

		/// <summary>
		/// Setting Left does not clear Right. The two flags are independent, and only
		/// CheckInsertCompleted looks at both of them.
		/// </summary>
		public bool Left
		{
			get
			{
				return _left;
			}

			set
			{
				Set(LeftPropertyName, ref _left, value);
			}
		}
		/// <summary>
		/// Read only by CheckInsertCompleted in this class. The table-row Init copies it from the
		/// row, but it is never passed on to the action.
		/// </summary>
		public bool Right
		{
			get
			{
				return _right;
			}

			set
			{
				Set(RightPropertyName, ref _right, value);
			}
		}
		/// <summary>
		/// Picks between the drive and resisting branches in SetSoilsTO and is passed to the
		/// action. When Drive is false the resisting data is used, whatever Resist holds.
		/// </summary>
		public bool Drive
        {
			get
            {
				return _drive;
            }

			set
            {
				Set(DrivePropertyName, ref _drive, value);
            }
        }
		/// <summary>
		/// Like Right, it is read only by CheckInsertCompleted within this class.
		/// </summary>
		public bool Resist
		{
			get
			{
				return _resist;
			}

			set
			{
				Set(ResistPropertyName, ref _resist, value);
			}
		}

		/// <summary>
		/// Changing Stage alone refreshes nothing. SetSoilsTO must run for UsedSoilTO, OldSoilTO
		/// and the bold marks to follow the new stage.
		/// </summary>
		public Stage Stage
		{
			get
			{
				return _stage;
			}

			set
			{
				Set(StagePropertyName, ref _stage, value);
			}
		}


		/// <summary>
		/// Created lazily on first access, so the binding always gets the same command instance.
		/// </summary>
		private RelayCommand _okCommandCommand;
		/// <summary>
		/// Gets the OkCommand.
		/// </summary>
		public RelayCommand OkCommand
		{
			get
			{
				// The ?? assignment creates the command on the first read and returns the cached
				// instance afterwards. No can-execute delegate is supplied, so the command always
				// reports itself executable and the handler checks the selection itself.
				return _okCommandCommand
					?? (_okCommandCommand = new RelayCommand(ExecuteOkCommand));
			}
		}

		/// <summary>
		/// Registers the change and closes the dialog. An incomplete selection does nothing: the
		/// dialog stays open and nothing is recorded or logged.
		/// </summary>
		private void ExecuteOkCommand()
		{
			// An incomplete selection returns silently. CheckInsertCompleted reports only true or
			// false, so no message is shown to the user.
			if(CheckInsertCompleted())
			{
				logger.Debug("ExecuteOkCommand");
				// The action is registered before the dialog closes, while the view model still
				// holds the current soil snapshots.
				CallRegisterAction();
				// Reached only after a successful check; when the check fails the dialog stays
				// open.
				_view.Close();
			}
		}



		private RelayCommand _applyCommandCommand;
		/// <summary>
		/// Gets the ApplyCommand.
		/// </summary>
		public RelayCommand ApplyCommand
		{
			get
			{
				// Same lazy creation as OkCommand, with its own cached instance.
				return _applyCommandCommand
					?? (_applyCommandCommand = new RelayCommand(ExecuteApplyCommand));
			}
		}

		/// <summary>
		/// Same as OK but keeps the dialog open, so several changes can be recorded in one session.
		/// Each Apply registers a separate action.
		/// </summary>
		private void ExecuteApplyCommand()
		{
			// Same completeness check as OK, so an incomplete selection does nothing here either.
			if(CheckInsertCompleted())
			{
				logger.Debug("ExecuteApplyCommand");
				// The snapshots are not rebuilt after registering. A second Apply with no
				// SetSoilsTO in between sends the same OriginalSoilTO, UsedSoilTO, OldSoilTO and
				// PreviousSoilTO objects again.
				CallRegisterAction();
			}
		}



		private RelayCommand _cancelCommandCommand;
		/// <summary>
		/// Gets the CancelCommand.
		/// </summary>
		public RelayCommand CancelCommand
		{
			get
			{
				// Created lazily like the other two commands.
				return _cancelCommandCommand
					?? (_cancelCommandCommand = new RelayCommand(ExecuteCancelCommand));
			}
		}

		/// <summary>
		/// Closes without registering anything. Changes already sent through Apply stay recorded.
		/// </summary>
		private void ExecuteCancelCommand()
		{
			logger.Debug("ExecuteCancelCommand");
			// No selection check here, so Cancel closes the dialog even when the selection is
			// incomplete.
			_view.Close();
		}

		/// <summary>
		/// A selection is complete only with a section, a stage, a layer, at least one wall side
		/// and at least one of drive or resist. SetSoilsTO and CallRegisterAction read only Left
		/// and Drive, so this check is what ensures the right or resist choice is real rather than
		/// the default.
		/// </summary>
		public bool CheckInsertCompleted()
        {
			// The three selector checks come first. If any of them is null, the side flags are
			// never looked at.
			if (DesignSection != null && Stage != null && SoilLayerTO != null)
			{
				// Example: Left false, Right false and Drive true returns false, because this
				// inner test fails before Drive is read.
				if (Left || Right)
				{
					if (Drive || Resist)
					{
						return true;
					}
				}
			}
			// Reached in every incomplete case: a missing selector, no wall side, or neither drive
			// nor resist chosen.
			return false;
        }

		/// <summary>
		/// Resets every field to normal weight before a new resolution. Otherwise bold marks from a
		/// previously selected stage or side would remain on fields that have no override at the
		/// new one.
		/// </summary>
		private void AllLabelsNormal()
        {
			// Covers the same 21 text boxes that UpdateTargets refreshes plus the two clay
			// behaviour radio buttons. Every control a side helper can make bold is therefore
			// reset here.
			_view.UnitWeightGammaDryTxtBox.FontWeight = FontWeights.Normal;
			_view.UnitWeightGammaSatTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClayFiCVTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClayFiPTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClaySuTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClaySuGradientTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClayThrustKacvTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClayThrustKapTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClayThrustKpcvTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClayThrustKppTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceMohrCoulombCTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceMohrCoulombFiTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceMohrCoulombKaTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceMohrCoulombKpTxtBox.FontWeight = FontWeights.Normal;
			_view.ElasticConstantEuTxtBox.FontWeight = FontWeights.Normal;
			// Both radio buttons are reset, because a helper makes bold only the one that matches
			// the stored behaviour and never touches the other.
			_view.SoilType_ClayDrainedRadBtn.FontWeight = FontWeights.Normal;
			_view.SoilType_ClayUnrainedRadBtn.FontWeight = FontWeights.Normal;
			_view.ElasticStiffnessMultiplierTxtBox.FontWeight = FontWeights.Normal;
			_view.ElasticWinklerKuTxtBox.FontWeight = FontWeights.Normal;
			_view.PermeabilityKxTxtBox.FontWeight = FontWeights.Normal;
			_view.PermeabilityKzTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClayAppCoheTxtBox.FontWeight = FontWeights.Normal;
			_view.ResistanceClayAppCoheGradientTxtBox.FontWeight = FontWeights.Normal;
		}

		/// <summary>
		/// Pushes the values of the soil objects into each field. Each target is refreshed
		/// explicitly, so fields show the resolved values even where the soil object changed in
		/// place without notifying.
		/// </summary>
		private void UpdateTargets()
        {
			// UpdateTarget copies the current source value into the control for its
			// PhysicalBaseProperty binding. GetBindingExpression returns null when that property
			// is not bound, so each of these boxes needs that binding in the view.
			_view.UnitWeightGammaDryTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.UnitWeightGammaSatTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClayFiCVTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClayFiPTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClaySuTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClaySuGradientTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClayAppCoheTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClayAppCoheGradientTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClayThrustKacvTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClayThrustKapTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClayThrustKpcvTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceClayThrustKppTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceMohrCoulombCTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceMohrCoulombFiTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceMohrCoulombKaTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ResistanceMohrCoulombKpTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.PermeabilityKxTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.PermeabilityKzTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ElasticConstantEuTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ElasticStiffnessMultiplierTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();
			_view.ElasticWinklerKuTxtBox.GetBindingExpression(EfgTextBox.PhysicalBaseProperty).UpdateTarget();

			// The two radio buttons are refreshed so that the one matching the current behaviour
			// is updated last. The last update then decides which button ends up checked. Unrained
			// updates Drained first and Unrained last; otherwise the order is reversed.
			if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
			{
				// The radio buttons are refreshed apart from the text boxes because their binding
				// targets ToggleButton.IsCheckedProperty, not PhysicalBaseProperty. The test above
				// reads UsedSoilTO, which SetSoilsTO creates before this method runs.
				_view.SoilType_ClayDrainedRadBtn.GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).UpdateTarget();
				_view.SoilType_ClayUnrainedRadBtn.GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).UpdateTarget();
			}
			else
			{
				// Every value other than UNDRAINED takes this branch, DRAINED and UNDEFINED alike,
				// so the SoilType_ClayUnrainedRadBtn binding is refreshed first and the drained
				// one last.
				_view.SoilType_ClayUnrainedRadBtn.GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).UpdateTarget();
				_view.SoilType_ClayDrainedRadBtn.GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).UpdateTarget();
			}
		}

		/// <summary>
		/// Only Left and Drive are passed to the action, so the action can tell the four side
		/// combinations apart only by these two flags. Right and Resist are implied by their being
		/// false.
		/// </summary>
		private void CallRegisterAction()
        {
			// The action gets the layer, then the soils in the order original, used, old and
			// previous, then the stage and the two flags. OldSoilTO may be null when the stage
			// stored no override for the chosen side.
			CommandManager.RegisterActionRequest(new AddSoilLayerStageDependentDataAction(this.SoilLayerTO, OriginalSoilTO, UsedSoilTO, OldSoilTO, PreviousSoilTO, Stage, Left, Drive));
		}

		/// <summary>
		/// Rebuilds the displayed values for the selected section, stage, layer and side.
		/// UsedSoilTO starts as a copy of the layer's base soil, and each property is then
		/// overridden by the closest stage override. Fields whose value is set at the current stage
		/// itself are shown in bold.
		/// </summary>
		public void SetSoilsTO()
		{
			// Runs first, because the SetOldAndUsed helpers only ever set bold and never clear it.
			AllLabelsNormal();
			// Clearing before the new assignment means bindings see a change even when the new
			// object equals the old one.
			UsedSoilTO = null;
			// Base values come from the layer's soil. Any property without an override at this
			// stage or an earlier one keeps this value.
			UsedSoilTO = SoilTO.CreateTO(SoilLayerTO.Soil);


			// Cleared here and filled again in the side branch below, after the helper for that
			// side has run.
			PreviousSoilTO = null;
			// Position of the selected stage in the section's StageList, found by id. Example:
			// with stages A, B, C and C selected, stageindex is 2, so the lookback checks B and
			// then A.
			int stageindex = 0;
			// Stops at the first stage whose Id matches. If no stage matches, stageindex ends
			// equal to StageList.Count.
			foreach (Stage stage in DesignSection.StageList)
			{
				// Compared by Id, so a separate Stage instance with the same Id still counts as
				// the selected stage.
				if (stage.Id == Stage.Id)
				{
					break;
				}
				stageindex += 1;
			}
			// Position of the layer in the section stratigraphy, found by id. It indexes each
			// stage's list of stage-dependent data, so that list must follow the stratigraphy
			// order.
			int layerindex = 0;
			// Same scan for layers. Example: layer ids 10, 20 and 30 with SoilLayerTO.Id 30 give
			// layerindex 2. With no match, layerindex ends equal to the number of layers.
			foreach (var layer in DesignSection.Stratigraphy.SoilLayers)
			{
				if(layer.Id == SoilLayerTO.Id)
				{
					break;
				}
				layerindex += 1;
			}
			// Chooses one of four side data slots: left drive, left resist, right drive or right
			// resist. The resolved values and the previous soil come from the same slot.
			if(Left)
			{
				// Left and Drive both true: the resolution and the previous soil both use the left
				// drive slot.
				if(Drive)
				{
					// The helper runs before the service call, so OldSoilTO and UsedSoilTO are
					// complete by the time PreviousSoilTO is assigned.
					SetOldAndUsedSoilLeftDrive(stageindex, layerindex);
					// The previous soil comes from the service for the same side and stage,
					// working from a layer model rebuilt from SoilLayerTO.
					PreviousSoilTO = SoilTO.CreateTO(ServiceLocator.SoilLayerService.SetPreviousSoilLeftDrive(Stage, SoilLayerTO.CreateMO(SoilLayerTO)));
				}
				else
				{
					// Left true and Drive false: the left resisting slot is used, whatever Resist
					// holds.
					SetOldAndUsedSoilLeftResist(stageindex, layerindex);
					// CreateMO turns the layer transfer object into the model form the service
					// takes, and CreateTO turns the returned soil back into a transfer object for
					// the dialog.
					PreviousSoilTO = SoilTO.CreateTO(ServiceLocator.SoilLayerService.SetPreviousSoilLeftResist(Stage, SoilLayerTO.CreateMO(SoilLayerTO)));
				}
			}
			else
			{
				if(Drive)
				{
					// Left false and Drive true: the right drive slot is used, regardless of
					// Right.
					SetOldAndUsedSoilRightDrive(stageindex, layerindex);
					PreviousSoilTO = SoilTO.CreateTO(ServiceLocator.SoilLayerService.SetPreviousSoilRightDrive(Stage, SoilLayerTO.CreateMO(SoilLayerTO)));
				}
				else
                {
					// Left false and Drive false: the right resisting slot. This helper also sets
					// OldSoilTO, the same as the other three.
					SetUsedSoilRightResist(stageindex, layerindex);
					// Mirrors the other three branches with the right resisting variant of the
					// service call.
					PreviousSoilTO = SoilTO.CreateTO(ServiceLocator.SoilLayerService.SetPreviousSoilRightResist(Stage, SoilLayerTO.CreateMO(SoilLayerTO)));
				}
			}

			// Set after the side resolution, from the same base soil that UsedSoilTO started from,
			// so it holds the unmodified layer values for comparison.
			OriginalSoilTO = null;
			// Built by a second CreateTO call on the layer's soil, not from UsedSoilTO, which by
			// this point carries the stage overrides.
			OriginalSoilTO = SoilTO.CreateTO(SoilLayerTO.Soil);

			// Runs last, so the fields show the fully resolved UsedSoilTO and the final bold
			// marks.
			UpdateTargets();
		}

		/// <summary>
		/// Resolves every property for the left drive side. For each property, a value set at the
		/// current stage wins and is shown in bold. Otherwise the earlier stages are searched from
		/// the nearest back to the first, and the first one found wins without bold. If none is
		/// found, the base soil value stays. Example: with stage index 3 and a dry unit weight set
		/// only at stages 1 and 2, the stage 2 value is used and the field stays normal weight.
		/// </summary>
		private void SetOldAndUsedSoilLeftDrive(int stageindex, int layerindex)
        {
			// Copied before any resolution, so it reflects exactly what the current stage stores,
			// with no inherited values, or null when the stage stores nothing.
			OldSoilTO = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null ? SoilTO.CreateTO(DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive) : null;
			// A stored override object may leave single properties unset. A property counts as set
			// only when its Value is non-null, so partial overrides inherit the rest.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.UnitWeightGammaDry.Value != null)
			{
				_view.UnitWeightGammaDryTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.UnitWeightGammaDry = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.UnitWeightGammaDry;
			}
			else
			{
				// Walks backwards from the stage just before the current one. At stage index 0 the
				// loop body never runs and the base value remains.
				for (int i = stageindex - 1; i >= 0; i--)
				{
					// StageList[i] is the dictionary key for the earlier stages, so every stage
					// before the current one needs an entry in StageSoilLayerStageDependentData
					// whose list is long enough for layerindex.
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.UnitWeightGammaDry.Value != null)
					{
						UsedSoilTO.UnitWeightGammaDry = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.UnitWeightGammaDry;
						// Stops at the nearest earlier stage, so a later override always hides an
						// older one.
						break;
					}
				}
			}

			// UnitWeightGammaSat is resolved on its own. Example: GammaDry set at the current
			// stage and GammaSat set only at stage 0 show GammaDry in bold and GammaSat inherited
			// at normal weight.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.UnitWeightGammaSat.Value != null)
			{
				_view.UnitWeightGammaSatTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.UnitWeightGammaSat = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.UnitWeightGammaSat;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.UnitWeightGammaSat.Value != null)
					{
						UsedSoilTO.UnitWeightGammaSat = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.UnitWeightGammaSat;
						break;
					}
				}
			}

			// ResistanceClayFiCV and ResistanceClayFiP each get their own lookup, so one can come
			// from the current stage while the other keeps the base value.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayFiCV.Value != null)
			{
				_view.ResistanceClayFiCVTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayFiCV = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayFiCV;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayFiCV.Value != null)
					{
						UsedSoilTO.ResistanceClayFiCV = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayFiCV;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayFiP.Value != null)
			{
				_view.ResistanceClayFiPTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayFiP = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayFiP;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayFiP.Value != null)
					{
						UsedSoilTO.ResistanceClayFiP = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayFiP;
						break;
					}
				}
			}

			// Example for ResistanceClaySu: stage index 2, a value set only at stage 0, and a left
			// drive object at stage 1 with Su unset. The current stage fails, stage 1 is skipped
			// because its Value is null, and stage 0 supplies the value without bold.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClaySu.Value != null)
			{
				_view.ResistanceClaySuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClaySu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClaySu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClaySu.Value != null)
					{
						UsedSoilTO.ResistanceClaySu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClaySu;
						break;
					}
				}
			}

			// ResistanceClaySuGradient is resolved separately from ResistanceClaySu, so one stage
			// may override one of them while the other is inherited.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClaySuGradient.Value != null)
			{
				_view.ResistanceClaySuGradientTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClaySuGradient = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClaySuGradient;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClaySuGradient.Value != null)
					{
						UsedSoilTO.ResistanceClaySuGradient = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClaySuGradient;
						break;
					}
				}
			}

			// Only ModifiedSoilLeftDrive is read here. Values stored for the left resisting side
			// or for the right side never reach this helper's result.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayAppCohe.Value != null)
			{
				_view.ResistanceClayAppCoheTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayAppCohe = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayAppCohe;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayAppCohe.Value != null)
					{
						UsedSoilTO.ResistanceClayAppCohe = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayAppCohe;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayAppCoheGradient.Value != null)
			{
				_view.ResistanceClayAppCoheGradientTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayAppCoheGradient = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayAppCoheGradient;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayAppCoheGradient.Value != null)
					{
						UsedSoilTO.ResistanceClayAppCoheGradient = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayAppCoheGradient;
						break;
					}
				}
			}

			// The four ResistanceClayThrust blocks that follow each search on their own. A
			// current-stage override of one leaves the other three at their inherited or base
			// values.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKacv.Value != null)
			{
				_view.ResistanceClayThrustKacvTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKacv = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKacv;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKacv.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKacv = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKacv;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKap.Value != null)
			{
				_view.ResistanceClayThrustKapTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKap = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKap;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKap.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKap = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKap;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKpcv.Value != null)
			{
				_view.ResistanceClayThrustKpcvTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKpcv = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKpcv;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKpcv.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKpcv = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKpcv;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKpp.Value != null)
			{
				_view.ResistanceClayThrustKppTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKpp = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKpp;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKpp.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKpp = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceClayThrustKpp;
						break;
					}
				}
			}

			// Each block looks up StageSoilLayerStageDependentData[Stage][layerindex] again
			// instead of caching it, so every test and assignment reads the data as it is stored
			// at that moment.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value != null)
			{
				_view.ResistanceMohrCoulombCTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombC = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombC;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombC.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombC = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombC;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombFi.Value != null)
			{
				_view.ResistanceMohrCoulombFiTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombFi = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombFi;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombFi.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombFi = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombFi;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombKa.Value != null)
			{
				_view.ResistanceMohrCoulombKaTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombKa = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombKa;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombKa.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombKa = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombKa;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombKp.Value != null)
			{
				_view.ResistanceMohrCoulombKpTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombKp = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombKp;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombKp.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombKp = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ResistanceMohrCoulombKp;
						break;
					}
				}
			}

			// Example: stage index 4, PermeabilityKx set at stages 1 and 3, PermeabilityKz set
			// only at stage 1. Kx comes from stage 3 and Kz from stage 1, both at normal weight.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.PermeabilityKx.Value != null)
			{
				_view.PermeabilityKxTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.PermeabilityKx = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.PermeabilityKx;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.PermeabilityKx.Value != null)
					{
						UsedSoilTO.PermeabilityKx = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.PermeabilityKx;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.PermeabilityKz.Value != null)
			{
				_view.PermeabilityKzTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.PermeabilityKz = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.PermeabilityKz;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.PermeabilityKz.Value != null)
					{
						UsedSoilTO.PermeabilityKz = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.PermeabilityKz;
						break;
					}
				}
			}

			// Clay behaviour has no nullable Value. Undefined plays the role of "not set" and
			// triggers the lookback.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
			{
				// The stored behaviour is copied first, and the bold tests below then read it back
				// from UsedSoilTO. A value that is neither DRAINED nor UNDRAINED is applied with
				// no button made bold.
				UsedSoilTO.ClayBehaviour = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ClayBehaviour;
				// Only the button matching the stored behaviour is made bold. The other one keeps
				// the normal weight set by AllLabelsNormal.
				if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
				{
					_view.SoilType_ClayDrainedRadBtn.FontWeight = FontWeights.Bold;
				}
				if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
				{
					_view.SoilType_ClayUnrainedRadBtn.FontWeight = FontWeights.Bold;
				}
			}
			else
			{
				// An inherited clay behaviour never makes either button bold, in line with the
				// other inherited values.
				for (int i = stageindex - 1; i >= 0; i--)
				{
					// At each earlier stage both a null override object and an UNDEFINED behaviour
					// are skipped, and the search moves on to the stage before it.
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
					{
						UsedSoilTO.ClayBehaviour = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ClayBehaviour;
						break;
					}
				}
			}

			// The elastic blocks come after clay behaviour but do not depend on it. Each block
			// writes a different property, so the order of the blocks does not change the result.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ElasticConstantEu.Value != null)
			{
				_view.ElasticConstantEuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticConstantEu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ElasticConstantEu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ElasticConstantEu.Value != null)
					{
						UsedSoilTO.ElasticConstantEu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ElasticConstantEu;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ElasticWinklerKu.Value != null)
			{
				_view.ElasticWinklerKuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticWinklerKu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ElasticWinklerKu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ElasticWinklerKu.Value != null)
					{
						UsedSoilTO.ElasticWinklerKu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ElasticWinklerKu;
						break;
					}
				}
			}

			// Last block of this helper. Once it ends, each resolved property comes from the
			// current stage, the nearest earlier stage or the base soil, whichever is found first.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ElasticStiffnessMultiplier.Value != null)
			{
				_view.ElasticStiffnessMultiplierTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticStiffnessMultiplier = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftDrive.ElasticStiffnessMultiplier;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ElasticStiffnessMultiplier.Value != null)
					{
						UsedSoilTO.ElasticStiffnessMultiplier = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftDrive.ElasticStiffnessMultiplier;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same resolution as the left drive side, reading the left resistant overrides. Current
		/// stage wins and shows bold; otherwise the nearest earlier stage wins; otherwise the base
		/// soil stays.
		/// </summary>
		private void SetOldAndUsedSoilLeftResist(int stageindex, int layerindex)
        {
			// Snapshot of the left resistant override at the current stage, or null when none is
			// stored.
			OldSoilTO = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null ? SoilTO.CreateTO(DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant) : null;
			// Only a non-null Value counts as set at this stage. Unset properties fall through to
			// the lookback.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.UnitWeightGammaDry.Value != null)
			{
				_view.UnitWeightGammaDryTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.UnitWeightGammaDry = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.UnitWeightGammaDry;
			}
			else
			{
				// Nearest earlier stage first. Stage index 0 skips the loop and keeps the base
				// value.
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.UnitWeightGammaDry.Value != null)
					{
						UsedSoilTO.UnitWeightGammaDry = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.UnitWeightGammaDry;
						break;
					}
				}
			}

			// A left resisting override at the current stage makes bold only the fields it
			// actually sets. Example: an object setting only UnitWeightGammaSat makes that box
			// bold and leaves UnitWeightGammaDry normal.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.UnitWeightGammaSat.Value != null)
			{
				_view.UnitWeightGammaSatTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.UnitWeightGammaSat = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.UnitWeightGammaSat;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.UnitWeightGammaSat.Value != null)
					{
						UsedSoilTO.UnitWeightGammaSat = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.UnitWeightGammaSat;
						break;
					}
				}
			}

			// Only ModifiedSoilLeftResistant is read, so a left drive override at the same stage
			// has no effect on these fields.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayFiCV.Value != null)
			{
				_view.ResistanceClayFiCVTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayFiCV = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayFiCV;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayFiCV.Value != null)
					{
						UsedSoilTO.ResistanceClayFiCV = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayFiCV;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayFiP.Value != null)
			{
				_view.ResistanceClayFiPTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayFiP = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayFiP;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayFiP.Value != null)
					{
						UsedSoilTO.ResistanceClayFiP = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayFiP;
						break;
					}
				}
			}

			// Example: stage index 1 with ResistanceClaySu unset at stage 1. The loop checks only
			// stage 0; if stage 0 has no value either, the base soil value stays.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClaySu.Value != null)
			{
				_view.ResistanceClaySuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClaySu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClaySu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClaySu.Value != null)
					{
						UsedSoilTO.ResistanceClaySu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClaySu;
						break;
					}
				}
			}

			// The gradient is looked up apart from ResistanceClaySu, so the two may come from
			// different stages.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClaySuGradient.Value != null)
			{
				_view.ResistanceClaySuGradientTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClaySuGradient = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClaySuGradient;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClaySuGradient.Value != null)
					{
						UsedSoilTO.ResistanceClaySuGradient = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClaySuGradient;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayAppCohe.Value != null)
			{
				_view.ResistanceClayAppCoheTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayAppCohe = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayAppCohe;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayAppCohe.Value != null)
					{
						UsedSoilTO.ResistanceClayAppCohe = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayAppCohe;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayAppCoheGradient.Value != null)
			{
				_view.ResistanceClayAppCoheGradientTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayAppCoheGradient = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayAppCoheGradient;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayAppCoheGradient.Value != null)
					{
						UsedSoilTO.ResistanceClayAppCoheGradient = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayAppCoheGradient;
						break;
					}
				}
			}

			// Example: ResistanceClayThrustKacv set at stages 0, 2 and 5 with stage index 4. The
			// backward search starts at 3 and stops at 2, so stage 2 wins; stage 5 comes after the
			// current stage and is never read.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKacv.Value != null)
			{
				_view.ResistanceClayThrustKacvTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKacv = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKacv;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKacv.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKacv = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKacv;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKap.Value != null)
			{
				_view.ResistanceClayThrustKapTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKap = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKap;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKap.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKap = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKap;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKpcv.Value != null)
			{
				_view.ResistanceClayThrustKpcvTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKpcv = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKpcv;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKpcv.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKpcv = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKpcv;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKpp.Value != null)
			{
				_view.ResistanceClayThrustKppTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKpp = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKpp;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKpp.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKpp = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceClayThrustKpp;
						break;
					}
				}
			}

			// The ResistanceMohrCoulomb blocks use the same two-step rule as every other numeric
			// property: a current-stage Value first, then the nearest earlier one.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value != null)
			{
				_view.ResistanceMohrCoulombCTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombC = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombC;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombC.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombC = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombC;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombFi.Value != null)
			{
				_view.ResistanceMohrCoulombFiTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombFi = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombFi;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombFi.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombFi = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombFi;
						break;
					}
				}
			}

			// The overrides are indexed by layerindex, so the resolution depends on each stage's
			// list following the order of DesignSection.Stratigraphy.SoilLayers.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombKa.Value != null)
			{
				_view.ResistanceMohrCoulombKaTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombKa = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombKa;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombKa.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombKa = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombKa;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombKp.Value != null)
			{
				_view.ResistanceMohrCoulombKpTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombKp = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombKp;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombKp.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombKp = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ResistanceMohrCoulombKp;
						break;
					}
				}
			}

			// Example: stage index 3 where only stage 2 stores a left resisting object, and its
			// PermeabilityKx Value is null. Stages 2, 1 and 0 are searched with no hit, so the
			// base PermeabilityKx remains.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.PermeabilityKx.Value != null)
			{
				_view.PermeabilityKxTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.PermeabilityKx = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.PermeabilityKx;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.PermeabilityKx.Value != null)
					{
						UsedSoilTO.PermeabilityKx = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.PermeabilityKx;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.PermeabilityKz.Value != null)
			{
				_view.PermeabilityKzTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.PermeabilityKz = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.PermeabilityKz;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.PermeabilityKz.Value != null)
					{
						UsedSoilTO.PermeabilityKz = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.PermeabilityKz;
						break;
					}
				}
			}

			// Undefined means not set, so the lookback runs for clay behaviour on this side as
			// well.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
			{
				// The bold tests read UsedSoilTO right after the assignment, so they see the value
				// just copied from the current stage.
				UsedSoilTO.ClayBehaviour = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ClayBehaviour;
				if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
				{
					_view.SoilType_ClayDrainedRadBtn.FontWeight = FontWeights.Bold;
				}
				if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
				{
					_view.SoilType_ClayUnrainedRadBtn.FontWeight = FontWeights.Bold;
				}
			}
			else
			{
				// An inherited behaviour is applied without bold.
				for (int i = stageindex - 1; i >= 0; i--)
				{
					// The search stops at the first earlier stage whose behaviour is not
					// UNDEFINED, so the stages before that one are never read.
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
					{
						UsedSoilTO.ClayBehaviour = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ClayBehaviour;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ElasticConstantEu.Value != null)
			{
				_view.ElasticConstantEuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticConstantEu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ElasticConstantEu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ElasticConstantEu.Value != null)
					{
						UsedSoilTO.ElasticConstantEu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ElasticConstantEu;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ElasticWinklerKu.Value != null)
			{
				_view.ElasticWinklerKuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticWinklerKu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ElasticWinklerKu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ElasticWinklerKu.Value != null)
					{
						UsedSoilTO.ElasticWinklerKu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ElasticWinklerKu;
						break;
					}
				}
			}

			// Last property of the left resisting side. Unlike the text boxes, clay behaviour uses
			// UNDEFINED rather than a null Value to mean not set.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ElasticStiffnessMultiplier.Value != null)
			{
				_view.ElasticStiffnessMultiplierTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticStiffnessMultiplier = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilLeftResistant.ElasticStiffnessMultiplier;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ElasticStiffnessMultiplier.Value != null)
					{
						// The break ends the search for this property only; the next property
						// starts its own search from stage index minus one.
						UsedSoilTO.ElasticStiffnessMultiplier = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilLeftResistant.ElasticStiffnessMultiplier;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same resolution for the right drive side, reading ModifiedSoilRightDrive at the current
		/// stage and then at earlier stages from nearest to first.
		/// </summary>
		private void SetOldAndUsedSoilRightDrive(int stageindex, int layerindex)
        {
			// Snapshot of the right drive override at the current stage, or null when none is
			// stored.
			OldSoilTO = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null ? SoilTO.CreateTO(DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive) : null;
			// A property is taken from the current stage only when its Value is non-null. This is
			// the only case that sets bold.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.UnitWeightGammaDry.Value != null)
			{
				_view.UnitWeightGammaDryTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.UnitWeightGammaDry = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.UnitWeightGammaDry;
			}
			else
			{
				// Lookback from the previous stage down to the first. The first non-null value
				// wins.
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.UnitWeightGammaDry.Value != null)
					{
						UsedSoilTO.UnitWeightGammaDry = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.UnitWeightGammaDry;
						break;
					}
				}
			}

			// Read from ModifiedSoilRightDrive. Example: GammaSat set on the left drive side at
			// the current stage but not on the right drive side leaves this box normal when Left
			// is false.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.UnitWeightGammaSat.Value != null)
			{
				_view.UnitWeightGammaSatTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.UnitWeightGammaSat = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.UnitWeightGammaSat;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.UnitWeightGammaSat.Value != null)
					{
						UsedSoilTO.UnitWeightGammaSat = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.UnitWeightGammaSat;
						break;
					}
				}
			}

			// ResistanceClayFiCV on the right drive side. A stage whose right drive object is null
			// is passed over in the backward search.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayFiCV.Value != null)
			{
				_view.ResistanceClayFiCVTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayFiCV = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayFiCV;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayFiCV.Value != null)
					{
						UsedSoilTO.ResistanceClayFiCV = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayFiCV;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayFiP.Value != null)
			{
				_view.ResistanceClayFiPTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayFiP = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayFiP;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayFiP.Value != null)
					{
						UsedSoilTO.ResistanceClayFiP = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayFiP;
						break;
					}
				}
			}

			// Example: stage index 2, ResistanceClaySu set at stages 0 and 1 on the right drive
			// side. Stage 1 is nearer and wins, with normal weight.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClaySu.Value != null)
			{
				_view.ResistanceClaySuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClaySu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClaySu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClaySu.Value != null)
					{
						UsedSoilTO.ResistanceClaySu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClaySu;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClaySuGradient.Value != null)
			{
				_view.ResistanceClaySuGradientTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClaySuGradient = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClaySuGradient;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClaySuGradient.Value != null)
					{
						UsedSoilTO.ResistanceClaySuGradient = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClaySuGradient;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayAppCohe.Value != null)
			{
				_view.ResistanceClayAppCoheTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayAppCohe = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayAppCohe;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayAppCohe.Value != null)
					{
						UsedSoilTO.ResistanceClayAppCohe = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayAppCohe;
						break;
					}
				}
			}

			// Each property resolves on its own, so this gradient may come from the base soil
			// while ResistanceClayAppCohe comes from an earlier stage.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayAppCoheGradient.Value != null)
			{
				_view.ResistanceClayAppCoheGradientTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayAppCoheGradient = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayAppCoheGradient;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayAppCoheGradient.Value != null)
					{
						UsedSoilTO.ResistanceClayAppCoheGradient = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayAppCoheGradient;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKacv.Value != null)
			{
				_view.ResistanceClayThrustKacvTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKacv = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKacv;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKacv.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKacv = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKacv;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKap.Value != null)
			{
				_view.ResistanceClayThrustKapTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKap = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKap;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKap.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKap = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKap;
						break;
					}
				}
			}

			// Same rule for ResistanceClayThrustKpcv. With stage index 0 only the current-stage
			// test can change the base value.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKpcv.Value != null)
			{
				_view.ResistanceClayThrustKpcvTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKpcv = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKpcv;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKpcv.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKpcv = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKpcv;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKpp.Value != null)
			{
				_view.ResistanceClayThrustKppTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKpp = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKpp;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKpp.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKpp = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceClayThrustKpp;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value != null)
			{
				_view.ResistanceMohrCoulombCTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombC = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombC;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombC.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombC = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombC;
						break;
					}
				}
			}

			// Example: ResistanceMohrCoulombFi set at the current stage on the right drive side.
			// The box becomes bold and earlier stages are not searched for this property.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombFi.Value != null)
			{
				_view.ResistanceMohrCoulombFiTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombFi = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombFi;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombFi.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombFi = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombFi;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombKa.Value != null)
			{
				_view.ResistanceMohrCoulombKaTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombKa = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombKa;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombKa.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombKa = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombKa;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombKp.Value != null)
			{
				_view.ResistanceMohrCoulombKpTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombKp = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombKp;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombKp.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombKp = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ResistanceMohrCoulombKp;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.PermeabilityKx.Value != null)
			{
				_view.PermeabilityKxTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.PermeabilityKx = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.PermeabilityKx;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.PermeabilityKx.Value != null)
					{
						UsedSoilTO.PermeabilityKx = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.PermeabilityKx;
						break;
					}
				}
			}

			// PermeabilityKz resolves apart from PermeabilityKx, so the two boxes can differ in
			// weight.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.PermeabilityKz.Value != null)
			{
				_view.PermeabilityKzTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.PermeabilityKz = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.PermeabilityKz;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.PermeabilityKz.Value != null)
					{
						UsedSoilTO.PermeabilityKz = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.PermeabilityKz;
						break;
					}
				}
			}

			// Undefined clay behaviour at this stage sends the lookback to earlier stages.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
			{
				// The right drive behaviour is copied first, and the bold tests then read it from
				// UsedSoilTO. Only DRAINED and UNDRAINED make a button bold.
				UsedSoilTO.ClayBehaviour = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ClayBehaviour;
				if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
				{
					_view.SoilType_ClayDrainedRadBtn.FontWeight = FontWeights.Bold;
				}
				if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
				{
					_view.SoilType_ClayUnrainedRadBtn.FontWeight = FontWeights.Bold;
				}
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
					{
						UsedSoilTO.ClayBehaviour = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ClayBehaviour;
						break;
					}
				}
			}

			// ElasticConstantEu on the right drive side follows the usual rule: current stage in
			// bold, otherwise the nearest earlier stage, otherwise the base soil.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ElasticConstantEu.Value != null)
			{
				_view.ElasticConstantEuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticConstantEu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ElasticConstantEu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ElasticConstantEu.Value != null)
					{
						UsedSoilTO.ElasticConstantEu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ElasticConstantEu;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ElasticWinklerKu.Value != null)
			{
				_view.ElasticWinklerKuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticWinklerKu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ElasticWinklerKu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ElasticWinklerKu.Value != null)
					{
						UsedSoilTO.ElasticWinklerKu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ElasticWinklerKu;
						break;
					}
				}
			}

			// Last block for the right drive side. When it finishes, OldSoilTO, UsedSoilTO and the
			// bold marks all reflect the right drive slot.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ElasticStiffnessMultiplier.Value != null)
			{
				_view.ElasticStiffnessMultiplierTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticStiffnessMultiplier = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightDrive.ElasticStiffnessMultiplier;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ElasticStiffnessMultiplier.Value != null)
					{
						UsedSoilTO.ElasticStiffnessMultiplier = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightDrive.ElasticStiffnessMultiplier;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Same resolution for the right resisting side, reading ModifiedSoilRightResistant at the
		/// current stage and then at earlier stages from nearest to first. It also fills OldSoilTO
		/// like the other three helpers.
		/// </summary>
		private void SetUsedSoilRightResist(int stageindex, int layerindex)
        {
			// Snapshot of the right resistant override at the current stage, or null when none is
			// stored.
			OldSoilTO = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null ? SoilTO.CreateTO(DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant) : null;
			// A value set at this stage is shown in bold and wins over all earlier stages.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.UnitWeightGammaDry.Value != null)
			{
				_view.UnitWeightGammaDryTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.UnitWeightGammaDry = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.UnitWeightGammaDry;
			}
			else
			{
				// Earlier stages are checked nearest first. With none set, the base soil value
				// remains.
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.UnitWeightGammaDry.Value != null)
					{
						UsedSoilTO.UnitWeightGammaDry = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.UnitWeightGammaDry;
						break;
					}
				}
			}

			// Only ModifiedSoilRightResistant is read. Example: GammaSat set at the current stage
			// only on the right drive side leaves this box normal and inherits the value from the
			// resisting data.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.UnitWeightGammaSat.Value != null)
			{
				_view.UnitWeightGammaSatTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.UnitWeightGammaSat = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.UnitWeightGammaSat;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.UnitWeightGammaSat.Value != null)
					{
						UsedSoilTO.UnitWeightGammaSat = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.UnitWeightGammaSat;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayFiCV.Value != null)
			{
				_view.ResistanceClayFiCVTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayFiCV = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayFiCV;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayFiCV.Value != null)
					{
						UsedSoilTO.ResistanceClayFiCV = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayFiCV;
						break;
					}
				}
			}

			// ResistanceClayFiP gets its own search, independent of ResistanceClayFiCV above.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayFiP.Value != null)
			{
				_view.ResistanceClayFiPTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayFiP = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayFiP;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayFiP.Value != null)
					{
						UsedSoilTO.ResistanceClayFiP = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayFiP;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClaySu.Value != null)
			{
				_view.ResistanceClaySuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClaySu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClaySu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClaySu.Value != null)
					{
						UsedSoilTO.ResistanceClaySu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClaySu;
						break;
					}
				}
			}

			// Example: stage index 3 and a ResistanceClaySuGradient stored only at stage 3 itself.
			// The current-stage test succeeds, the box becomes bold, and the earlier stages are
			// not read.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClaySuGradient.Value != null)
			{
				_view.ResistanceClaySuGradientTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClaySuGradient = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClaySuGradient;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClaySuGradient.Value != null)
					{
						UsedSoilTO.ResistanceClaySuGradient = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClaySuGradient;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayAppCohe.Value != null)
			{
				_view.ResistanceClayAppCoheTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayAppCohe = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayAppCohe;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayAppCohe.Value != null)
					{
						UsedSoilTO.ResistanceClayAppCohe = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayAppCohe;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayAppCoheGradient.Value != null)
			{
				_view.ResistanceClayAppCoheGradientTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayAppCoheGradient = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayAppCoheGradient;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayAppCoheGradient.Value != null)
					{
						UsedSoilTO.ResistanceClayAppCoheGradient = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayAppCoheGradient;
						break;
					}
				}
			}

			// The four ResistanceClayThrust blocks on the right resisting side each resolve on
			// their own, just as on the other three sides.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKacv.Value != null)
			{
				_view.ResistanceClayThrustKacvTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKacv = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKacv;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKacv.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKacv = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKacv;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKap.Value != null)
			{
				_view.ResistanceClayThrustKapTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKap = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKap;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKap.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKap = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKap;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKpcv.Value != null)
			{
				_view.ResistanceClayThrustKpcvTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKpcv = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKpcv;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKpcv.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKpcv = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKpcv;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKpp.Value != null)
			{
				_view.ResistanceClayThrustKppTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceClayThrustKpp = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKpp;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKpp.Value != null)
					{
						UsedSoilTO.ResistanceClayThrustKpp = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceClayThrustKpp;
						break;
					}
				}
			}

			// Example: stage index 1 and a ResistanceMohrCoulombC found at stage 0. It is used
			// without bold; had it been stored at stage 1 it would be bold.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value != null)
			{
				_view.ResistanceMohrCoulombCTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombC = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombC;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombC.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombC = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombC;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombFi.Value != null)
			{
				_view.ResistanceMohrCoulombFiTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombFi = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombFi;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombFi.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombFi = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombFi;
						break;
					}
				}
			}

			// Stages after the current one are never read, since the search only runs from stage
			// index minus one down to zero.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombKa.Value != null)
			{
				_view.ResistanceMohrCoulombKaTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombKa = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombKa;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombKa.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombKa = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombKa;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombKp.Value != null)
			{
				_view.ResistanceMohrCoulombKpTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ResistanceMohrCoulombKp = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombKp;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombKp.Value != null)
					{
						UsedSoilTO.ResistanceMohrCoulombKp = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ResistanceMohrCoulombKp;
						break;
					}
				}
			}

			// PermeabilityKx for the right resisting side. An override object at an earlier stage
			// with a null Value here is skipped like a missing object.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.PermeabilityKx.Value != null)
			{
				_view.PermeabilityKxTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.PermeabilityKx = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.PermeabilityKx;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.PermeabilityKx.Value != null)
					{
						UsedSoilTO.PermeabilityKx = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.PermeabilityKx;
						break;
					}
				}
			}

			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.PermeabilityKz.Value != null)
			{
				_view.PermeabilityKzTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.PermeabilityKz = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.PermeabilityKz;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.PermeabilityKz.Value != null)
					{
						UsedSoilTO.PermeabilityKz = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.PermeabilityKz;
						break;
					}
				}
			}

			// Undefined means not set here, so the clay behaviour is inherited from the nearest
			// earlier stage that defines it.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
			{
				// The behaviour copied from the current stage drives both the bold marks here and
				// which radio button UpdateTargets refreshes last.
				UsedSoilTO.ClayBehaviour = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ClayBehaviour;
				if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.DRAINED)
				{
					_view.SoilType_ClayDrainedRadBtn.FontWeight = FontWeights.Bold;
				}
				if (UsedSoilTO.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED)
				{
					_view.SoilType_ClayUnrainedRadBtn.FontWeight = FontWeights.Bold;
				}
			}
			else
			{
				// An inherited behaviour leaves both radio buttons at normal weight.
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
					{
						UsedSoilTO.ClayBehaviour = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ClayBehaviour;
						break;
					}
				}
			}

			// ElasticConstantEu resolves on its own. Example: set at stages 0 and 2 with stage
			// index 2, it shows the stage 2 value in bold.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ElasticConstantEu.Value != null)
			{
				_view.ElasticConstantEuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticConstantEu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ElasticConstantEu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ElasticConstantEu.Value != null)
					{
						UsedSoilTO.ElasticConstantEu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ElasticConstantEu;
						break;
					}
				}
			}

			// ElasticWinklerKu follows the same rule; an unset current value falls back to the
			// nearest earlier stage.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ElasticWinklerKu.Value != null)
			{
				_view.ElasticWinklerKuTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticWinklerKu = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ElasticWinklerKu;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ElasticWinklerKu.Value != null)
					{
						UsedSoilTO.ElasticWinklerKu = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ElasticWinklerKu;
						break;
					}
				}
			}

			// Last property of the last helper. After this block SetSoilsTO fetches PreviousSoilTO
			// and rebuilds OriginalSoilTO before refreshing the fields.
			if (DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ElasticStiffnessMultiplier.Value != null)
			{
				_view.ElasticStiffnessMultiplierTxtBox.FontWeight = FontWeights.Bold;
				UsedSoilTO.ElasticStiffnessMultiplier = DesignSection.StageSoilLayerStageDependentData[Stage][layerindex].ModifiedSoilRightResistant.ElasticStiffnessMultiplier;
			}
			else
			{
				for (int i = stageindex - 1; i >= 0; i--)
				{
					if (DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant != null && DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ElasticStiffnessMultiplier.Value != null)
					{
						// The break keeps an older stage from overwriting the nearer value found
						// here, because the loop would otherwise go on down to stage 0.
						UsedSoilTO.ElasticStiffnessMultiplier = DesignSection.StageSoilLayerStageDependentData[DesignSection.StageList[i]][layerindex].ModifiedSoilRightResistant.ElasticStiffnessMultiplier;
						break;
					}
				}
			}
		}
	}
}
