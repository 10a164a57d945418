/*
 * Backs a geogrid property dialog. Init copies a Geogrid into a transfer object and may ask for a
 * tensile capacity. It then builds one row per stage of the current design section that has stage
 * data, and adds a canvas to the view. View must be set before Init, because Init reaches into
 * _view.MainContainer. OK and Apply both go through CanCommit, which checks the position against
 * the design section and asks about zero resistance, and then ApplyModification registers a
 * ModifyGeogridTOAction with the command manager. OK and Cancel close the view and drop the
 * reference to it.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    public class GeogridPropertyViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GeogridPropertyViewModel));

        public GeogridPropertyViewModel()
        {
            System.Console.WriteLine("******************* CONSTR GeogridPropertyViewModel()");
        }

        /// <summary>
        /// Finalizer: it clears the transfer object through the property setter, so the Set helper
        /// runs here as it does for any other assignment.
        /// </summary>
        ~GeogridPropertyViewModel()
        {
            System.Console.WriteLine("******************* DESTR GeogridPropertyViewModel()");
            GeogridTO = null;
        }

        public void Init(Geogrid geogrid)
        {
            GeogridTO = TransferObject.GeogridTO.CreateTO(geogrid);

            // Only a GEOGRID type asks for a capacity here, and only when it has none. A null
            // quantity, a quantity without a value and a zero value are all treated as missing.
            if(GeogridTO.GeogridType == GeogridTypeEnum.GEOGRID && (GeogridTO.Geogrid_Tensile_Capacity == null || !GeogridTO.Geogrid_Tensile_Capacity.Value.HasValue || GeogridTO.Geogrid_Tensile_Capacity.Value == 0))
            {
                var tadm = new TransferObject.GeogridTO();
                // No ShowDialog call follows, unlike in ExecuteCalculateTadmCommand, so tadm is
                // read straight after the view is constructed with the second argument true.
                new View.GeosyntheticsTadmView(tadm, true);
                // Capacity and catalog fields are copied only when a non-zero capacity came back;
                // otherwise the transfer object keeps the values it was created with.
                if (tadm.Geogrid_Tensile_Capacity != null && tadm.Geogrid_Tensile_Capacity.Value.HasValue && tadm.Geogrid_Tensile_Capacity.Value != 0)
                {
                    GeogridTO.Geogrid_Tensile_Capacity = tadm.Geogrid_Tensile_Capacity;
                    GeogridTO.CatalogType = tadm.CatalogType;
                    GeogridTO.CatalogModel = tadm.CatalogModel;
                    GeogridTO.CatalogManufacture = tadm.CatalogManufacture;
                    // The fields were changed on the existing object rather than by replacing it,
                    // so the change is announced for the whole GeogridTO property.
                    RaisePropertyChanged(_geogridTOPropertyName);
                }
            }

            // CurrentStage may be null here, leaving DesignSection null. In that case no rows
            // are built.
            DesignSection = ServiceLocator.ApplicationService.CurrentStage?.Parent;

            StageActivation = new GeoRows();

            // Stages with no entry in the geogrid's stage data are skipped. Rows therefore follow
            // the order of DesignSection.StageList but cover only stages that have data.
            var stageDependentDataTO = StageGeogridDependentDataTO.CreateTO(geogrid);
            if (DesignSection != null)
            foreach (var stage in DesignSection.StageList)
            {
                if (stageDependentDataTO.Data.ContainsKey(stage))
                {
                    var nailRow = new GeoRow(stage, stageDependentDataTO.Data[stage]);
                    StageActivation.Add(nailRow);
                }
            }

            RelationListCanvas = new Canvas();
            // These attached properties put the canvas at row 0 spanning two rows, and take effect
            // only when its parent is a Grid.
            Grid.SetRow(RelationListCanvas, 0);
            Grid.SetRowSpan(RelationListCanvas, 2);
            _view.MainContainer.Children.Add(RelationListCanvas);
        }

        private View.GeogridPropertyView _view;

        public GeogridPropertyView View
        {
            get
            {
                return _view;
            }
            set
            {
                _view = value;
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
                Set(DesignSectionPropertyName, ref _designSection, value);
            }
        }

        public const string _geogridTOPropertyName = "GeogridTO";
        private GeogridTO _geogridTO = null;
        public GeogridTO GeogridTO
        {
            get
            {
                return _geogridTO;
            }

            set
            {
                Set(_geogridTOPropertyName, ref _geogridTO, value);
            }
        }

        public List<GeogridTypeEnum> GeogridTypeList
        {
            get
            {
                // Builds a new list of every enum value on each read.
                return Enum.GetValues(typeof(GeogridTypeEnum)).Cast<GeogridTypeEnum>().ToList();
            }
        }


        public const string StageActivationPropertyName = "StageActivation";
        private GeoRows _stageActivation = null;

        public GeoRows StageActivation
        {
            get
            {
                return _stageActivation;
            }

            set
            {
                Set(StageActivationPropertyName, ref _stageActivation, value, true);
            }
        }

        public Canvas RelationListCanvas;

        private RelayCommand _okCommand;
        private RelayCommand _applyCommand;
        private RelayCommand _cancelCommand;
        private RelayCommand _calculateTadmCommand;

        public RelayCommand OkCommand
        {
            get
            {
                // Each command is created on first access and cached in its field, so later reads
                // return the same instance.
                return _okCommand ?? (_okCommand = new RelayCommand(new Action(ExecuteOkCommand)));
            }
        }

        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            // GeogridTO is passed where CanCommit expects a Geogrid. When validation fails,
            // nothing is applied and the dialog stays open.
            if (CanCommit(_geogridTO, DesignSection))
            {
                ApplyModification();

                Close();
            }
        }

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand ?? (_applyCommand = new RelayCommand(new Action(ExecuteApplyCommand)));
            }
        }

        private void ExecuteApplyCommand()
        {
            // Same validation and apply as OK, but the dialog stays open afterwards.
            if (CanCommit(_geogridTO, DesignSection))
            {
                ApplyModification();
            }
        }

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(new Action(ExecuteCancelCommand)));
            }
        }

        private void ExecuteCancelCommand()
        {
            Close();
        }

        public RelayCommand CalculateTadmCommand
        {
            get
            {
                return _calculateTadmCommand ?? (_calculateTadmCommand = new RelayCommand(new Action(ExecuteCalculateTadmCommand)));
            }
        }

        private void ExecuteCalculateTadmCommand()
        {
            logger.Debug("ExecuteCalculateTadmCommand");

            // Starts from a fresh transfer object seeded with the current catalog choice and shows
            // the dialog modally. If the user cancels or the returned capacity is zero, GeogridTO
            // is left unchanged.
            var tadm = new GeogridTO();
            tadm.CatalogType = GeogridTO.CatalogType;
            tadm.CatalogModel = GeogridTO.CatalogModel;
            tadm.CatalogManufacture = GeogridTO.CatalogManufacture;
            var geoSynthTadmView = new GeosyntheticsTadmView(tadm, false);
            geoSynthTadmView.ShowDialog();


            if (tadm.Geogrid_Tensile_Capacity != null && tadm.Geogrid_Tensile_Capacity.Value.HasValue && tadm.Geogrid_Tensile_Capacity.Value != 0)
            {
                GeogridTO.Geogrid_Tensile_Capacity = tadm.Geogrid_Tensile_Capacity;
                GeogridTO.CatalogType = tadm.CatalogType;
                GeogridTO.CatalogModel = tadm.CatalogModel;
                GeogridTO.CatalogManufacture = tadm.CatalogManufacture;
                RaisePropertyChanged(_geogridTOPropertyName);
            }
        }

        public void Close()
        {
            View.Close();
            // View is null after this, so Init and Close both need a new View assigned before they
            // can be used again.
            View = null;
        }

        private void ApplyModification()
        {
            // The stored geogrid is looked up by Id only to produce a stage-data transfer object
            // of the right shape. Its entries are then cleared and replaced with the dialog's
            // rows.
            var prev = ServiceLocator.GeogridService.GetGeogridById(_geogridTO.Id);
            var prevTO = StageGeogridDependentDataTO.CreateTO(prev);
            prevTO.Data.Clear();

            foreach (var row in _stageActivation)
            {
                // Each row's data goes through CloneGeogridStageDependentData before being keyed
                // by the row's Stage, which is the same Stage object the row was built from.
                GeogridStageDependentData data = ServiceLocator.CloneService.CloneGeogridStageDependentData(row.Data);
                prevTO.Data.Add(row.Stage, data);
            }

            CommandManager.RegisterActionRequest(new ModifyGeogridTOAction(_geogridTO, prevTO));
        }

        public static bool CanCommit(Geogrid geogrid, DesignSection designSection)
        {
            // The end-point check runs only when the interval check passes, and a single
            // out-of-section warning is shown for either failure.
            bool valid = !IsGeogridIntervalOutOfDesignSection(geogrid, designSection);

            if (valid)
            {
                valid = valid && !IsGeogridEndPointOutOfDesignSectionExtension(geogrid, designSection);
            }

            if (!valid)
            {
                MessageBox.Show(GlobalRes.MessageBox_StructuralElementOutOfDesignSection, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
            }
            else
            {
                // The point-order check runs only when the position checks passed. For a
                // non-single geogrid, X must not exceed X2; for example, X = 5 and X2 = 3 fails.
                if (!geogrid.Single && geogrid.X.Value.Value > geogrid.X2.Value.Value)
                {
                    valid = false;
                    MessageBox.Show(GeogridPropertyRes.PointErrorMessage, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                }

            }

            // Types other than SoilNail and Geosynthetic keep 0 here, as does a geosynthetic with
            // no capacity, so they always reach the zero-resistance question.
            double resistance = 0;

            switch (geogrid.GeogridType)
            {
                case GeogridTypeEnum.SOIL_NAIL:
                    resistance = geogrid.SoilNail_Tensile_Capacity.Value.Value;
                    break;
                case GeogridTypeEnum.GEOGRID:
                    resistance = geogrid.Geogrid_Tensile_Capacity?.Value ?? 0;
                    break;
            }

            // The zero-resistance question is asked whatever the earlier checks decided, so the
            // user may see two messages. Answering No forces false, while Yes leaves valid as it
            // was and never turns a failure into success. A negative capacity also counts as zero
            // here.
            if (resistance <= 0)
            {
                if (MessageBox.Show(GeogridPropertyRes.Warning_zero_resistance + " ("
                           + geogrid.GeogridType.ToString()+")"
                           , GlobalRes.MessageBox_Warning, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    valid = false;
                }
            }

            return valid;
        }


        /// <summary>
        /// Returns true if either point of any position pair from ModelAnalyzer lies outside [XMin,
        /// XMax]. The bounds are inclusive: X equal to XMin is inside. The positions are taken for
        /// the application's current stage rather than a parameter, the loop does not stop at the
        /// first hit, and an empty sequence yields false.
        /// </summary>
        public static bool IsGeogridEndPointOutOfDesignSectionExtension(Geogrid geogrid, DesignSection designSection)
        {
            bool res = false;
            foreach (var p in ModelAnalyzer.GetSoilNailsPositionsForGeogrid(geogrid, ServiceLocator.ApplicationService.CurrentStage))
            {
                var pos = p.Item1;
                if (pos.X.Value.Value < designSection.XMin.Value.Value ||
                    pos.X.Value.Value > designSection.XMax.Value.Value)
                {
                    res = true;
                }

                pos = p.Item2;
                if (pos.X.Value.Value < designSection.XMin.Value.Value ||
                    pos.X.Value.Value > designSection.XMax.Value.Value)
                {
                    res = true;
                }
            }

            return res;
        }

        public static bool IsGeogridIntervalOutOfDesignSection(Geogrid geogrid, DesignSection designSection)
        {
            bool res = false;

            // A single geogrid only needs X inside [XMin, XMax]. Otherwise X must be at least XMin
            // and X2 at most XMax. For example, with a section from 0 to 10, X = 2 and X2 = 12
            // gives true. Whether X is below X2 is not checked here; CanCommit does that.
            if (geogrid.Single)
            {
                if (designSection.XMin.Value.Value > geogrid.X.Value.Value ||
                    designSection.XMax.Value.Value < geogrid.X.Value.Value)
                {
                    res = true;
                }
            }
            else
            {
                if (designSection.XMin.Value.Value > geogrid.X.Value.Value ||
                    designSection.XMax.Value.Value < geogrid.X2.Value.Value)
                {
                    res = true;
                }
            }

            return res;
        }
    }


    /// <summary>
    /// Plain list of rows that Init fills and ApplyModification reads back.
    /// </summary>
    public class GeoRows : List<GeoRow>
    {
        public GeoRows() : base()
        {

        }
    }

    public class GeoRow 
    {
        public GeoRow()
		{

		}

		/// <summary>
		/// The stage's Id and Name are copied once, at construction. The Stage reference is kept
		/// because ApplyModification uses it as the dictionary key.
		/// </summary>
		public GeoRow(Stage stage, GeogridStageDependentData data) 
        {
            Stage = stage;
            StageNum = stage.Id;
            StageName = stage.Name;
            Data = data;
        }

        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public GeogridStageDependentData Data { get; set; }
    }
}
