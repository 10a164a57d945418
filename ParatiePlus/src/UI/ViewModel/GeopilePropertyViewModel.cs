/*
 * Backs a WPF dialog that edits one geopile through a GeopileTO transfer object and writes the
 * changes back as registered model actions. Init must be called after View is set: it builds the
 * transfer object, gathers one GeopileRow of stage data per stage of the current design section,
 * puts a canvas on the view's main grid and fills the section display fields. The edit commands
 * open modal dialogs that change the transfer object in place. OK and Apply first run CanCommit
 * and then ApplyModification, which registers the geopile change and, if the stage activation
 * differs, a matching tieback change; OK and Cancel also close the view.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using log4net;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.UI.ViewModel
{
    public class GeopilePropertyViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Shared by every instance; only the command handlers log, at debug level.
        /// </summary>
        private static readonly log4net.ILog logger =
            log4net.LogManager.GetLogger(typeof(GeopilePropertyViewModel));

        /// <summary>
        /// field die deze owner geproperty viewmodel bevat
        /// </summary>
        private Geopile _owner;

        // onem = 1m expressed in the current Uom
        private double onem;
       
        /// <summary>
        /// The <see cref="EditMpListEnabled" /> property's name.
        /// </summary>
        public const string EditMpListEnabledPropertyName = "EditMpListEnabled";
        private GeopilePropertyView _view;

        public const string Attached_TiebackPropertyName = "Attached_Tieback";
        /// <summary>
        /// Cache for the Attached_Tieback getter: a found tieback is kept, while a null result is
        /// looked up again on the next read.
        /// </summary>
        private TieBack _attached_Tieback;

        public const string DesignSectionPropertyName = "DesignSection";
        private DesignSection _designSection;

        public const string GeopileTOPropertyName = "GeopileTO";
        private GeopileTO _GeopileTO;

        public const string SelectedDiaPropertyName = "SelectedDia";
        private PhysicalLength _selectedDia;

        public const string SectionTypePropertyName = "SectionType";
        private string _sectionType;

        public const string StageActivationPropertyName = "StageActivation";
        private GeopileRows _stageActivation;

        // refers the canvas UIElement created in the View.
        // this Canvas property is convenient because the Relationlist is
        // created and updated in the viewmodel executed code.
        public Canvas RelationListCanvas;
        private RelayCommand _editSectionCommand;
        private RelayCommand _editMpListCommand;
        private RelayCommand _okCommand;
        private RelayCommand _applyCommand;
        private RelayCommand _cancelCommand;

        /// <summary>
        /// Computes onem by converting 1.0 from the M_KN_S_K unit system into the current one. If
        /// the conversion gives null, reading .Value throws and construction fails.
        /// </summary>
        public GeopilePropertyViewModel()
        {
            double? tmp_onem = UomSystem.Convert(new PhysicalLength(1.0), UomSystemEnum.M_KN_S_K,
                ParatiePlusModel.Model.Environment.CurrentUomSystem);
            tmp_onem = new PhysicalLength(tmp_onem).Value;
            onem = tmp_onem.Value;

            Console.WriteLine("******************* CONSTR GeopilePropertyViewModel()");
        }

        /// <summary>
        /// The finalizer writes a trace line and clears GeopileTO through its setter, so
        /// property-changed events are raised from the finalizer.
        /// </summary>
        ~GeopilePropertyViewModel()
        {
            Console.WriteLine("******************* DESTR GeopilePropertyViewModel()");
            GeopileTO = null;
        }

        /// <summary>
        /// Precondition: View must already be set, because the canvas is added to
        /// View.MainContainer. GeopileTO is assigned first so that the Attached_Tieback change
        /// notice, and the lazy getter it triggers, can find the tieback for this pile.
        /// </summary>
        public void Init(Geopile geopile)
        {
            // geen clone maar gewoon een conversie nodig
            GeopileTO = GeopileTO.CreateTO(geopile);
            RaisePropertyChanged(Attached_TiebackPropertyName);

            _owner = geopile;
            // With no current stage DesignSection is null, the loop below is skipped, and
            // StageActivation stays empty.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage == null ? null : ServiceLocator.ApplicationService.CurrentStage.Parent;
            StageActivation = new GeopileRows();
            StageGeopileDependentDataTO tmpStageAccoord = StageGeopileDependentDataTO.CreateTO(geopile);
            if (DesignSection != null)
            foreach (Stage stage in DesignSection.StageList)
            {
                // A stage gets a row only when the pile's stage map has data for it, and rows
                // follow the order of DesignSection.StageList. Each row holds the map's data
                // object itself, so grid edits change that object.
                if (tmpStageAccoord.Data.ContainsKey(stage))
                {
                    GeopileRow gStageAssignment = new GeopileRow(stage, tmpStageAccoord.Data[stage]);
                    StageActivation.Add(gStageAssignment);
                }
            }

            // create de Canvas waarop relaties onder de wandelementen kunnen worden getrokken.
            RelationListCanvas = new Canvas();
            // plaats dit op ROW 0 van de mainContainer; ook op Row 1 wanneer aanwezig 
            Grid.SetRow(RelationListCanvas, 0);
            // Spanning two rows lets the canvas cover row 1 as well, when the grid has one.
            Grid.SetRowSpan(RelationListCanvas, 2);
            View.MainContainer.Children.Add(RelationListCanvas);


            // Runs last because it reads GeopileTO.Section and raises the display properties once
            // everything else is set.
            UpdateSelectedDia();
        }

        #region Properties
        /// <summary>
        /// Sets and gets the EditMpListEnabled property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool EditMpListEnabled
        {
            // Computed on each read with no field behind it; the GeopileTO setter raises its
            // change notice, because a new transfer object can change the result.
            get { return this.GeopileTO != null && this.GeopileTO.MpList != null && this.GeopileTO.MpList.Count > 0; }
        }

		public GeopilePropertyView View
		{ 
			get { return _view; } 
			set { _view = value; } 
		}


        /// <summary>
        /// Sets and gets the Attached_Tieback property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public TieBack Attached_Tieback
        {
            get
            {
                if (_attached_Tieback == null)
                {
                    // The lookup uses the current GeopileTO, so reading this before Init gives the
                    // service a null transfer object.
                    _attached_Tieback = ServiceLocator.GeopileService.GetAttachedTieBack(GeopileTO);
                }
                return _attached_Tieback;
            }

            set
            {
                Set(ref _attached_Tieback, value);
            }
        }

		/// <summary>
		/// Sets and gets the DesignSection property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public DesignSection DesignSection
		{
			get { return _designSection; }

			set
			{
				Set(ref _designSection, value);
			}
		}

		/// <summary>
		/// Sets and gets the GeopileTO property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public GeopileTO GeopileTO
		{
			get
			{
				return _GeopileTO;
			}

			set
			{
			    Set(ref _GeopileTO, value);
			    // EditMpListEnabled depends on GeopileTO, so it is announced with every GeopileTO
			    // change.
			    RaisePropertyChanged(EditMpListEnabledPropertyName);
            }
		}

		/// <summary>
		/// Sets and gets the SelectedDia property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public PhysicalLength SelectedDia
		{
			get
			{
				return _selectedDia;
			}

			set
			{
				Set(ref _selectedDia, value);
			}
		}

		/// <summary>
		/// Sets and gets the SectionType property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public string SectionType
		{
			get
			{
				return _sectionType;
			}

			set
			{
				Set(ref _sectionType, value);
			}
		}

		/// <summary>
		/// Sets and gets the StageActivation property.
		/// Changes to that property's value raise the PropertyChanged event. 
		/// </summary>
		public GeopileRows StageActivation
		{
			get
			{
				return _stageActivation;
			}


			set
			{
				Set(ref _stageActivation, value);
			}
		}
        
        #region EditSectioCommand
        public RelayCommand EditSectionCommand
        {
            get
            {
                return _editSectionCommand
                    ?? (_editSectionCommand = new RelayCommand(ExecuteEditSectionCommand));
            }
        }

        /// <summary>
        /// When the pile has no section, the catalog opens with null. UpdateSections is registered
        /// as the catalog's callback, so the view can refresh while the modal dialog is still open.
        /// Destroy runs once ShowDialog returns, whatever the result.
        /// </summary>
        void ExecuteEditSectionCommand()
        {
            logger.Debug("ExecuteEditSectionCommand");
            GeneralSectionTO generalSection = null;
            if (GeopileTO.Section != null)
            {
                generalSection = GeneralSectionTO.CreateTO(GeopileTO.Section);
            }
            WallSectionCatalogView wallSectionCatalogView = new WallSectionCatalogView(generalSection);
            ((WallSectionCatalogViewModel)wallSectionCatalogView.DataContext).SetCallback(UpdateSections);
            wallSectionCatalogView.ShowDialog();
            wallSectionCatalogView.Destroy();
        }
        #endregion EditSectioCommand

        #region EditMpListCommand
        public RelayCommand EditMpListCommand
        {
            get
            {
                return _editMpListCommand
                    ?? (_editMpListCommand = new RelayCommand(ExecuteEditMpListCommand));
            }
        }

        /// <summary>
        /// Does nothing when the pile has no Mp entries. The editor works on PhysicalMomentPerUnit
        /// values, so each entry is copied into that type using the raw numbers, with Z and
        /// Description unchanged.
        /// </summary>
        void ExecuteEditMpListCommand()
        {
            logger.Debug("ExecuteEditMpListCommand");
            if (GeopileTO.MpList != null && GeopileTO.MpList.Count > 0)
            {
                // create a viemodel MpEditorList based on the StructuralElement.
                List<MpData<PhysicalMomentPerUnit>> mpList = new List<MpData<PhysicalMomentPerUnit>>();
                foreach (MpData<PhysicalMoment> mpDataElement in GeopileTO.MpList)
                {
                    mpList.Add(new MpData<PhysicalMomentPerUnit>(mpDataElement.Z,
                        new PhysicalMomentPerUnit(mpDataElement.MpPositive.Value),
                        new PhysicalMomentPerUnit(mpDataElement.MpNegative.Value),
                        mpDataElement.Description));
                }
                MpListEditorView mpListEditorView = new MpListEditorView(null, new ObservableCollection<MpData<PhysicalMomentPerUnit>>(mpList));
                // Only a true dialog result writes back; a false or null result leaves
                // GeopileTO.MpList as it was.
                if (mpListEditorView.ShowDialog().GetValueOrDefault())
                {
                    // update de GeopileTO
                    mpList = ((MpListEditorViewModel)mpListEditorView.DataContext).MpList.ToList();
                    // The edited entries replace the old list as a new list and are turned back to
                    // PhysicalMoment values with the same numbers.
                    GeopileTO.MpList = new List<MpData<PhysicalMoment>>();
                    foreach (MpData<PhysicalMomentPerUnit> mpData in mpList)
                    {
                        GeopileTO.MpList.Add(new MpData<PhysicalMoment>(mpData.Z,
                            new PhysicalMoment(mpData.MpPositive.Value),
                            new PhysicalMoment(mpData.MpNegative.Value),
                            mpData.Description));
                    }
                }
            }
        }
        #endregion ExecuteEditMpListCommand

        /// <summary>
        /// Set skips an unchanged reference, so setting null and then the same object forces
        /// GeopileTO and EditMpListEnabled notices twice, which makes bindings re-read the transfer
        /// object. This is skipped when the view is gone.
        /// </summary>
        private void UpdateSections()
        {
            if (_view != null)
            {
				GeopileTO tmpGeopileTO = this.GeopileTO;
				this.GeopileTO = null;
				this.GeopileTO = tmpGeopileTO;
				_view.UpdateSections();
            }
        }
        #endregion Properties

        #region OK command
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// When validation passes, the changes are applied and the dialog closes; when it fails,
        /// the dialog stays open after the warnings.
        /// </summary>
        void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if (CanCommit(_GeopileTO, _designSection, _selectedDia))
            {
                ApplyModification();
                Close();
            }
        }
        #endregion OK command

        #region Apply command
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Same validation and apply as OK, but the dialog stays open for further edits.
        /// </summary>
        void ExecuteApplyCommand()
        {
            if (CanCommit(_GeopileTO, _designSection, _selectedDia))
            {
                ApplyModification();
            }
        }
        #endregion Apply command

        #region Cancel command
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Closes without calling ApplyModification, so no action is registered for the edits made
        /// in the dialog.
        /// </summary>
        void ExecuteCancelCommand()
        {
            Close();
        }
        #endregion Cancel command

        /// <summary>
        /// View must not be null; after this call it is null, so a second Close throws.
        /// </summary>
        public void Close()
        {
			this.View.Close();
			this.View = null;            
        }

        /// <summary>
        /// The stage map is rebuilt from the stored pile fetched by Id. Because it is cleared
        /// first, it ends up holding exactly the stages in StageActivation. Each row's data is
        /// cloned, so the registered action does not share objects with the grid.
        /// </summary>
        private void ApplyModification()
        {
            // creeer een te modificeren geopile voor het opslaan van stage_afhankelijke data
            StageGeopileDependentDataTO tmp = StageGeopileDependentDataTO.CreateTO(ServiceLocator.GeopileService.GetGeopileById(this._GeopileTO.Id));
            // clear de data
            tmp.Data.Clear();
            // Throws when Init was never called, because _stageActivation is then null.
            foreach (GeopileRow element in this._stageActivation)
            {
                GeopileStageDependentData cloneData = ServiceLocator.CloneService.CloneGeopileStageDependentData(element.Data);
                tmp.Data.Add(element.Stage, cloneData);
            }

            // eerst activeren van de geopile, want daarmee wordt de structuur gemanaged
            CommandManager.RegisterActionRequest(new ModifyGeopileTOAction(this._GeopileTO, tmp));

            // sla daarna pas de attached tieback op
            TieBack tieBack = ServiceLocator.GeopileService.GetAttachedTieBack(this._GeopileTO);
            // The tieback is only touched when one is attached and its activation differs from the
            // pile's on at least one shared stage.
            if (tieBack != null)
            {
                ServiceLocator.MainModelService.GetCurrentDesignSection();

                StageTieBackDependentDataTO tmpTieBackStage = StageTieBackDependentDataTO.CreateTO(tieBack);

                // detecteer of er iets gewijzigd is
                bool modification = false;
                foreach (var element in tmp.Data.Keys)
                {
                    // Only stages present on both the pile and the tieback are compared; a stage
                    // absent on the tieback is skipped.
                    if (tmpTieBackStage.Data.ContainsKey(element) &&
                        tmp.Data[element].Active != tmpTieBackStage.Data[element].Active)
                    {
                        // One difference is enough. For example, stage 2 active on the pile but
                        // inactive on the tieback sets this flag, and the loop stops.
                        modification = true;
                        break;
                    }
                }

                // When no activation differs, no tieback action is registered.
                if (modification)
                {
                    TieBackTO modifiedTieBack = TieBackTO.CreateTO(tieBack);
                    foreach (var key in tmp.Data.Keys)
                    {
                        if (tmpTieBackStage.Data.ContainsKey(key))
                        {
                            // neem de activatie van de geopile over
                            tmpTieBackStage.Data[key].Active = tmp.Data[key].Active;
                        }
                    }
                    // Registered after the geopile action, so the pile's change is requested
                    // first.
                    CommandManager.RegisterActionRequest(new ModifyTieBackTOAction(modifiedTieBack, tmpTieBackStage));
                }
            }
        }


        /// <summary>
        /// Every check runs and shows its own message, so one call can show several warnings. The
        /// two geometry checks exclude each other, and the design-section check needs a non-null
        /// designSection. The parameter _selectedDia hides the field of the same name. A zero or
        /// negative capacity with no Mp list only asks Yes or No, and Yes lets the commit go on.
        /// </summary>
        public bool CanCommit(Geopile geopile, DesignSection designSection, PhysicalLength _selectedDia)
        {
            bool canCommit = true;
            // check de geometrie
            if (IsGeopileIntervalOutOfDesignSection(geopile, designSection))
            {
                canCommit = false;
                MessageBox.Show(
                    GlobalRes.MessageBox_StructuralElementOutOfDesignSection,
                    GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
            }
            // bottomElevationz niet boven TopElevation
            else if (geopile.BottomElevation.Value.Value > geopile.TopElevation.Value.Value)
            {
                // ERROR
                canCommit = false;
                MessageBox.Show("PILE UPSIDE DOWN!!",
                    GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
            }

            // A null diameter, which is the case when UpdateSelectedDia found no section, fails
            // this check as well as a zero or negative one.
            if (_selectedDia == null || _selectedDia.Value.Value <= 0.0)
            {
                canCommit = false;
                MessageBox.Show(
                    GeopilePropertyRes.WarningZeroDia,
                    GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
            }
            if (geopile.PileCapacity.Value.Value <= 0.0)
            {
                if (geopile.MpList == null || geopile.MpList.Count == 0)
                {
                    string caption = GlobalRes.MessageBox_Warning;
                    MessageBoxResult result = MessageBox.Show(GeopilePropertyRes.Warning_zero_resistance, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.No)
                    {
                        canCommit = false;
                    }
                }
            }
            // check op locatie tieback
            if (this.Attached_Tieback != null && this.Attached_Tieback.Wall != null)
            {
                // The tieback must sit at the pile's X and within its elevation range, ends
                // included. For example, with top 0 and bottom -10, a tieback at Z -12 shows the
                // bottom elevation warning; only the first failing case shows a message.
                if (this.Attached_Tieback.Wall.X != GeopileTO.X)
                {
                    canCommit = false;
                    MessageBox.Show(GeopilePropertyRes.WarningLinkedToWallX,
                        GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                }
                else if (Attached_Tieback.Z > GeopileTO.TopElevation)
                {
                    canCommit = false;
                    MessageBox.Show(GeopilePropertyRes.WarningLinkedToWallTopElevation,
                        GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                }
                else if (Attached_Tieback.Z < GeopileTO.BottomElevation)
                {
                    canCommit = false;
                    MessageBox.Show(GeopilePropertyRes.WarningLinkedToWallBottomElevation,
                        GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                }
            }
            return canCommit;
        }

        /// <summary>
        /// Only the pile's X is compared, with the bounds counted as inside. For example, with XMin
        /// 0 and XMax 20, X 20 is inside and X 25 is outside. Elevations are not checked here.
        /// </summary>
        public static bool IsGeopileIntervalOutOfDesignSection(Geopile geopile, DesignSection designSection)
        {
            bool isOutside = false;
            // check of de geopile naast de designsection ligt
            if (designSection.XMin.Value.Value > geopile.X.Value.Value ||
                designSection.XMax.Value.Value < geopile.X.Value.Value)
            {
                isOutside = true;
            }

            return isOutside;
        }

        /// <summary>
        /// Does nothing unless both the transfer object and its section exist. From the service's
        /// tuple, Item1 is the diameter, Item2 the spacing to use, Item3 a flag stored inverted as
        /// IsIsolated, and Item4 the section type text. The fields are written directly, skipping
        /// the setters, so the three notices at the end are raised explicitly.
        /// </summary>
        public void UpdateSelectedDia()
        {
            if (_GeopileTO != null)
            {
                if (_GeopileTO.Section != null)
                {
                    Tuple<PhysicalLength, PhysicalLength, bool, string> geopileSectionProperties =
                        ServiceLocator.GeopileService.GeopileSectionProperties(_GeopileTO.Section,
                            _GeopileTO.HorizontalSpacing);
                    _selectedDia = new PhysicalLength(geopileSectionProperties.Item1.Value.Value);

                    // onder de chart de diameter tonen die gecorrigeerd is met de horizontal spacing
                    double oldSpacing = _GeopileTO.HorizontalSpacing.Value.Value;
                    // The service's spacing replaces the pile's value, and oldSpacing keeps the
                    // earlier value for the comparison below.
                    _GeopileTO.HorizontalSpacing =
                        new PhysicalLength(geopileSectionProperties.Item2.Value.Value);
                    _sectionType = geopileSectionProperties.Item4;
                    // conversie omdat geopileSectionType false geeft als het Iso is
                    _GeopileTO.IsIsolated = !geopileSectionProperties.Item3;

                    // toon ook of de geropile sectie geisoleerd was of doorlopend is (in 1 plaats invullen)
                    if (_GeopileTO.IsIsolated)
                    {
                        _sectionType += " (" + GeopilePropertyRes.IsolatedRemark + ")";
                    }
                    else
                    {
                        _sectionType += " (" + GeopilePropertyRes.ContinuousRemark + ") ";
                    }

                    // markeer wanneer de horizontal spacing aangepast werd
                    if (geopileSectionProperties.Item2.Value.Value != oldSpacing)
                    {
                        // For example, an old spacing of 2.0 and a returned spacing of 2.5 give
                        // the type text, then the remark in brackets, then " *".
                        _sectionType += " *";
                    }

                    RaisePropertyChanged(GeopileTOPropertyName);
                    RaisePropertyChanged(SelectedDiaPropertyName);
                    RaisePropertyChanged(SectionTypePropertyName);
                }
            }
        }


    }

    /// <summary>
    /// Named list type for the stage rows shown in the dialog.
    /// </summary>
    public class GeopileRows : List<GeopileRow>
    {
        public GeopileRows()
        {

        }
    }

    public class GeopileRow
    {
        public GeopileRow()
        {

        }

        /// <summary>
        /// StageNum and StageName are copied from the stage at construction, so a later rename of
        /// the stage does not show in the row.
        /// </summary>
        public GeopileRow(Stage stage, GeopileStageDependentData data)
        {
            Stage = stage;
            StageNum = stage.Id;
            StageName = stage.Name;
            Data = data;
        }

        // convenience properties
        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        /// <summary>
        /// StageGeopileData referred to the editor-window
        /// </summary>
        public GeopileStageDependentData Data { get; set; }
        
    }
}
