/*
 * Drives a dialog that imports a DXF drawing into the project. Init loads the file named by
 * FileName, groups its lightweight polylines by layer and adds one mapping per layer, each set to
 * SKIP. The user maps layers to soil layers, soil surfaces, water lines or slip surfaces, and
 * picks an optional default soil, wall positions and a unit system; each change that affects the
 * geometry calls UpdateCanvas2 to redraw the preview. UpdateCanvas2 also recomputes the drawing
 * extents and each mapping's MappedPoints, and CanCommit later validates those. OkCommand
 * validates, may prepend a default soil mapping, passes the transfer object to the main model
 * service and closes the view.
 */
using CommunityToolkit.Mvvm.Input;
using log4net;
using netDxf;
using netDxf.Entities;
using netDxf.Tables;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusLocalization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model behind the DXF import dialog. It holds the import transfer object and draws the
    /// preview straight onto the view's canvas. View must therefore be assigned before any setter
    /// that redraws is used.
    /// </summary>
    public class DXFImportViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DXFImportViewModel));

        /// <summary>
        /// Horizontal room subtracted from the canvas width before scaling, so the scaled drawing
        /// fits inside ActualWidth minus 90.
        /// </summary>
        private const double PaddingX = 90;
        /// <summary>
        /// Vertical room subtracted from the canvas height before scaling; UpdateCanvas2 adds it
        /// back when computing the vertical offset and the wall line length.
        /// </summary>
        private const double PaddingZ = 30;

        #region Fields

        /// <summary>
        /// Supplies the preview canvas, the mapping grid and Close. UpdateCanvas2, the up and down
        /// commands, OK, Cancel and AlignSourceAssignmentAfterSourceModification all dereference it
        /// without a null check.
        /// </summary>
        private DXFImportView _view = default(DXFImportView);

        #endregion Fields

        #region Public Properties

        /// <summary>
        /// Sets the view hosting this view model.
        /// </summary>
        public DXFImportView View
        {
            set
            {
                _view = value;
            }
        }

        /// <summary>
        /// The <see cref="FileName" /> property's name.
        /// </summary>
        public const string FileNamePropertyName = "FileName";

        /// <summary>
        /// Path of the DXF file. Init passes it to DxfDocument.Load, so it must be set before Init
        /// runs.
        /// </summary>
        private string _fileName = default(string);

        /// <summary>
        /// Sets and gets the FileName property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }

            set
            {
                _fileName = value;

                RaisePropertyChanged(FileNamePropertyName);
            }
        }

        /// <summary>
        /// The <see cref="DXFImportTO" /> property's name.
        /// </summary>
        public const string DXFImportTOPropertyName = "DXFImportTO";

        /// <summary>
        /// Import state: the ordered layer mappings, layer extents XMin/XMax/ZMin/ZMax, optional
        /// user extents, and wall flags and positions. Init replaces it, and each UpdateCanvas2
        /// call overwrites its extents.
        /// </summary>
        private DXFImportTO _DXFImportTO = default(DXFImportTO);

        /// <summary>
        /// Sets and gets the DXFImportTO property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public DXFImportTO DXFImportTO
        {
            get
            {
                return _DXFImportTO;
            }

            set
            {
                _DXFImportTO = value;
                RaisePropertyChanged(DXFImportTOPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="SelectedLayer" /> property's name.
        /// </summary>
        public const string SelectedLayerPropertyName = "SelectedLayer";

        /// <summary>
        /// Mapping selected in the grid. Up and Down move this entry within LayerMapping and do
        /// nothing while it is null.
        /// </summary>
        private DXFImportMapTO _selectedLayer = default(DXFImportMapTO);

        /// <summary>
        /// Sets and gets the SelectedLayer property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public DXFImportMapTO SelectedLayer
        {
            get
            {
                return _selectedLayer;
            }

            set
            {
                _selectedLayer = value;
                RaisePropertyChanged(SelectedLayerPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="DefaultSoil" /> property's name.
        /// </summary>
        public const string DefaultSoilPropertyName = "DefaultSoil";

        /// <summary>
        /// Optional soil. The preview uses it to fill below soil surfaces, OK adds it as an extra
        /// soil layer along the top of the extents, and it meets the rule that some soil must be
        /// given.
        /// </summary>
        private Soil _DefaultSoil = default(Soil);

        /// <summary>
        /// Sets and gets the DefaultSoil property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public Soil DefaultSoil
        {
            get
            {
                return _DefaultSoil;
            }

            set
            {
                _DefaultSoil = value;
                RaisePropertyChanged(DefaultSoilPropertyName);
                // Redrawing here fills under soil surfaces with the new soil's colour straight
                // away.
                UpdateCanvas2();
            }
        }

        /// <summary>
        /// The <see cref="AvailableSoils" /> property's name.
        /// </summary>
        public const string AvailableSoilsPropertyName = "AvailableSoils";

        /// <summary>
        /// Soils offered for selection; Init and the manage-soils command rebuild it from
        /// SoilsSource.
        /// </summary>
        private ObservableCollection<Soil> _AvailableSoils = default(ObservableCollection<Soil>);

        /// <summary>
        /// Sets and gets the AvailableSoils property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public ObservableCollection<Soil> AvailableSoils
        {
            get
            {
                return _AvailableSoils;
            }

            set
            {
                _AvailableSoils = value;
                RaisePropertyChanged(AvailableSoilsPropertyName);

                // Every assignment redraws the preview, and Init relies on this for its first
                // draw.
                UpdateCanvas2();
            }
        }

        /// <summary>
        /// The <see cref="FixInvalidLines" /> property's name.
        /// </summary>
        public const string FixInvalidLinesPropertyName = "FixInvalidLines";

        /// <summary>
        /// When true, UpdateCanvas2 reduces each open line to a left-to-right sequence before
        /// storing it in MappedPoints and draws that reduced line dashed over the original; when
        /// false, MappedPoints is a plain copy of the layer points.
        /// </summary>
        private bool _FixInvalidLines = default(bool);

        /// <summary>
        /// Sets and gets the FixInvalidLines property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool FixInvalidLines
        {
            get
            {
                return _FixInvalidLines;
            }

            set
            {
                _FixInvalidLines = value;
                RaisePropertyChanged(FixInvalidLinesPropertyName);

                // The redraw recomputes MappedPoints under the new setting, and that list is what
                // CanCommit validates.
                UpdateCanvas2();
            }
        }

        /// <summary>
        /// Unit systems offered in the dialog; Init fills it only when it is still null.
        /// </summary>
        private List<UomSystemEnum> _uomSystems;

        /// <summary>
        /// The <see cref="UomSystems" /> property's name.
        /// </summary>
        private const string UomSystemsPropertyName = "UomSystems";

        /// <summary>
        /// Starts from the environment's current unit system. On OK, a non-null value here replaces
        /// DXFImportTO.ProjectUom.
        /// </summary>
        private UomSystemEnum? _currentUomSystem = ParatiePlusModel.Model.Environment.CurrentUomSystem;

        /// <summary>
        /// The <see cref="CurrentUomSystem" /> property's name.
        /// </summary>
        private const string CurrentUomSystemPropertyName = "CurrentUomSystem";

        /// <summary>
        /// The <see cref="JustVSP" /> property's name.
        /// </summary>
        public const string JustVSPPropertyName = "JustVSP";
        /// <summary>
        /// The flag starts as the application's JustVSP setting.
        /// </summary>
        private bool _justVSP = ServiceLocator.ApplicationService.JustVSP;

        /// <summary>
        /// Sets and gets the CurrentUomSystem property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public UomSystemEnum? CurrentUomSystem
        {
            get
            {
                return _currentUomSystem;
            }

            set
            {
                Set(CurrentUomSystemPropertyName, ref _currentUomSystem, value);
            }
        }

        /// <summary>
        /// Sets and gets the JustVSP property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool JustVSP
        {
            get
            {
                return _justVSP;
            }

            set
            {
                Set(JustVSPPropertyName, ref _justVSP, value);
            }
        }

        #endregion Public Properties

        #region Commands

        #region UpCommand

        private RelayCommand _upCommand;

        /// <summary>
        /// Gets the UpCommand.
        /// </summary>
        public RelayCommand UpCommand
        {
            // Each command is created on first access and cached, so bindings always receive the
            // same instance.
            get
            {
                return _upCommand
                    ?? (_upCommand = new RelayCommand(
                                          ExecuteUpCommand));
            }
        }


        /// <summary>
        /// Swaps the selected mapping with the one before it. LayerMapping order is the drawing
        /// order inside each preview pass, so moving a layer up draws it earlier and lets later
        /// layers paint over it. Example: with A, B, C and C selected the list becomes A, C, B.
        /// Index 0, or an entry not found (IndexOf gives -1), leaves the list unchanged.
        /// </summary>
        private void ExecuteUpCommand()
        {
            if (SelectedLayer != null)
            {
                int index = DXFImportTO.LayerMapping.IndexOf(SelectedLayer);

                if (index > 0)
                {
                    DXFImportMapTO tmp = DXFImportTO.LayerMapping[index];
                    DXFImportTO.LayerMapping[index] = DXFImportTO.LayerMapping[index - 1];
                    DXFImportTO.LayerMapping[index - 1] = tmp;
                    RaisePropertyChanged(DXFImportTOPropertyName);

                    //Refresh grid
                    _view.MapppingGrid.Items.Refresh();
                    // Items.Refresh makes the grid re-read its rows so the swap shows; the redraw
                    // then repaints the layers in their new order.
                    UpdateCanvas2();
                }
            }
        }
        #endregion UpCommand

        #region DownCommand

        private RelayCommand _downCommand;

        /// <summary>
        /// Gets the DownCommand.
        /// </summary>
        public RelayCommand DownCommand
        {
            get
            {
                return _downCommand
                    ?? (_downCommand = new RelayCommand(
                                          ExecuteDownCommand));
            }
        }

        /// <summary>
        /// Counterpart of ExecuteUpCommand that swaps with the next entry. index &gt;= 0 rejects a
        /// selection not in the list, and index &lt; Count - 1 stops at the last entry. With A, B,
        /// C and A selected the result is B, A, C.
        /// </summary>
        private void ExecuteDownCommand()
        {
            if (SelectedLayer != null)
            {
                int index = DXFImportTO.LayerMapping.IndexOf(SelectedLayer);

                if (index >= 0 && index < DXFImportTO.LayerMapping.Count - 1)
                {
                    DXFImportMapTO tmp = DXFImportTO.LayerMapping[index];
                    DXFImportTO.LayerMapping[index] = DXFImportTO.LayerMapping[index + 1];
                    DXFImportTO.LayerMapping[index + 1] = tmp;
                    RaisePropertyChanged(DXFImportTOPropertyName);

                    //Refresh Grid
                    _view.MapppingGrid.Items.Refresh();
                    UpdateCanvas2();
                }
            }
        }
        #endregion DownCommand

        #region OkCommand

        private RelayCommand _OkCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _OkCommand
                    ?? (_OkCommand = new RelayCommand(
                                          ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Validates through CanCommit, then either completes the import or shows every issue in
        /// one error box with the dialog left open. CanCommit reads MappedPoints, which only
        /// UpdateCanvas2 sets, so the preview must have been drawn with the current mappings.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            List<string> issues = new List<string>();

            // CanCommit returns true only when it collected no issue.
            if (CanCommit(out issues))
            {
                // The unit system chosen in the dialog is the one the import switches the project to.
                DXFImportTO.ProjectUom = CurrentUomSystem ?? DXFImportTO.ProjectUom;

                //Add default soill layer
                if (DefaultSoil != null)
                {
                    // The default soil becomes a SOIL_LAYER mapping with one line from (XMin,
                    // ZMax) to (XMax, ZMax), the top edge of the layer extents UpdateCanvas2 last
                    // computed. It is inserted at index 0, ahead of all other mappings. Its
                    // MappedPoints is set here because no redraw follows, and it is added after
                    // CanCommit, so it is not validated.
                    ParatiePlus.TransferObject.DXFImportMapTO mapping = new DXFImportMapTO();
                    mapping.DXFLayer = new DXFLayer();
                    mapping.DXFLayer.Lines = new List<List<PointXZ>>();
                    List<PointXZ> points = new List<PointXZ>();
                    points.Add(new PointXZ(DXFImportTO.XMin, DXFImportTO.ZMax));
                    points.Add(new PointXZ(DXFImportTO.XMax, DXFImportTO.ZMax));
                    mapping.DXFLayer.Lines.Add(points);
                    mapping.MappedTo = new DXFLayerEntry();
                    mapping.MappedTo.LayerMappingType = DXFLayerType.SOIL_LAYER;
                    mapping.MappedTo.Soil = DefaultSoil;
                    // MappedPoints gets its own list, so it is separate from the line list held in
                    // DXFLayer.Lines.
                    mapping.MappedPoints = new List<PointXZ>(points);

                    DXFImportTO.LayerMapping.Insert(0, mapping);
                }

                // The whole transfer object goes to the main model service, including mappings,
                // walls and ProjectUom, before the dialog closes.
                ServiceLocator.MainModelService.ImportFromDXFtProject(DXFImportTO);

                _view.Close();
            }
            else
            {
                // Issues are appended one per line under a localized heading.
                string message = DXFImportRes.issuesMessage;
                foreach (string issue in issues)
                {
                    message += "\r\n" + issue;
                }

                string caption = DXFImportRes.invalidDataCaption;
                MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion OkCommand

        #region CancelCommand

        private RelayCommand _CancelCommand;

        /// <summary>
        /// Gets the CancelCommand.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return _CancelCommand
                    ?? (_CancelCommand = new RelayCommand(
                                          ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Shows the abort message as an error box and closes the view. DXFImportTO is not handed
        /// to any service here, so nothing is imported.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            string message = DXFImportRes.messageAbort;
            string caption = DXFImportRes.messageCaption;
            MessageBox.Show(message, caption, MessageBoxButton.OK, MessageBoxImage.Error);

            _view.Close();
        }

        #endregion CancelCommand

        #region ToggleWallLeftCommand

        private RelayCommand _ToggleWallLeftCommand;

        /// <summary>
        /// Gets the ToggleWallLeftCommand.
        /// </summary>
        public RelayCommand ToggleWallLeftCommand
        {
            get
            {
                return _ToggleWallLeftCommand
                    ?? (_ToggleWallLeftCommand = new RelayCommand(
                                          ExecuteToggleWallLeftCommand));
            }
        }

        /// <summary>
        /// Public entry point that runs the same logic as ToggleWallLeftCommand without going
        /// through the command.
        /// </summary>
        public void ToggleWallLeft()
        {
            ExecuteToggleWallLeftCommand();
        }

        /// <summary>
        /// Gives the left wall a starting position when the wall is enabled and has none. The
        /// position is the midpoint between XMin and the right boundary, which is the right wall if
        /// it is enabled and placed, otherwise XMax. Example: XMin 0, XMax 100, right wall at 60
        /// gives 0 + (60 - 0) / 2 = 30; with no right wall it gives 50. A position that already has
        /// a value is never moved.
        /// </summary>
        private void ExecuteToggleWallLeftCommand()
        {
            logger.Debug("ExecuteToggleWallLeftCommand");


            if (DXFImportTO.UseLeftWall)
            {
                if (DXFImportTO.LeftWallPosition == null || DXFImportTO.LeftWallPosition.Value == null)
                {
                    // Without known extents the position remains an empty PhysicalLength whose
                    // Value is null, and CanCommit reports that as a missing left wall position.
                    DXFImportTO.LeftWallPosition = new PhysicalLength();

                    // Both extents exist only after a redraw with at least one non-SKIP layer.
                    if (DXFImportTO.XMin != null && DXFImportTO.XMin.Value != null && DXFImportTO.XMax != null && DXFImportTO.XMax.Value != null)
                    {
                        PhysicalLength _rightBoundary = new PhysicalLength(DXFImportTO.XMax.Value);

                        if (DXFImportTO.UseRightWall && DXFImportTO.RightWallPosition != null && DXFImportTO.RightWallPosition.Value != null)
                        {
                            _rightBoundary = new PhysicalLength(DXFImportTO.RightWallPosition.Value);
                        }

                        DXFImportTO.LeftWallPosition.Value = DXFImportTO.XMin.Value + ((_rightBoundary - DXFImportTO.XMin.Value) / 2);

                        // Only PropertyChanged is raised; this method does not redraw the preview
                        // itself.
                        RaisePropertyChanged(DXFImportTOPropertyName);
                    }



                }
            }
        }

        #endregion ToggleWallLeftCommand

        #region ToggleWallRightCommand

        private RelayCommand _ToggleWallRightCommand;

        /// <summary>
        /// Gets the ToggleWallRightCommand.
        /// </summary>
        public RelayCommand ToggleWallRightCommand
        {
            get
            {
                return _ToggleWallRightCommand
                    ?? (_ToggleWallRightCommand = new RelayCommand(
                                          ExecuteToggleWallRightCommand));
            }
        }

        /// <summary>
        /// Public entry point that runs the same logic as ToggleWallRightCommand without going
        /// through the command.
        /// </summary>
        public void ToggleRightWall()
        {
            ExecuteToggleWallRightCommand();
        }

        /// <summary>
        /// Counterpart of the left-wall logic. The position is the midpoint between the left
        /// boundary (the placed left wall, otherwise XMin) and XMax. Example: XMin 0, XMax 100,
        /// left wall at 30 gives 30 + (100 - 30) / 2 = 65. An existing position is kept.
        /// </summary>
        private void ExecuteToggleWallRightCommand()
        {
            logger.Debug("ExecuteToggleWallRightCommand");


            if (DXFImportTO.UseRightWall)
            {
                if (DXFImportTO.RightWallPosition == null || DXFImportTO.RightWallPosition.Value == null)
                {
                    DXFImportTO.RightWallPosition = new PhysicalLength();


                    if (DXFImportTO.XMax != null && DXFImportTO.XMax.Value != null && DXFImportTO.XMin != null && DXFImportTO.XMin.Value != null)
                    {
                        PhysicalLength _leftBoundary = new PhysicalLength(DXFImportTO.XMin.Value);

                        if (DXFImportTO.UseLeftWall && DXFImportTO.LeftWallPosition != null && DXFImportTO.LeftWallPosition.Value != null)
                        {
                            _leftBoundary = new PhysicalLength(DXFImportTO.LeftWallPosition.Value);
                        }

                        DXFImportTO.RightWallPosition.Value = _leftBoundary + ((DXFImportTO.XMax.Value - _leftBoundary) / 2);

                        RaisePropertyChanged(DXFImportTOPropertyName);
                    }
                }
            }
        }



        #endregion ToggleWallRightCommand
        #region ManageSoilsCommand

        private RelayCommand _ManageSoilsCommand;

        /// <summary>
        /// Gets the ManageSoilsCommand.
        /// </summary>
        public RelayCommand ManageSoilsCommand
        {
            get
            {
                return _ManageSoilsCommand
                    ?? (_ManageSoilsCommand = new RelayCommand(
                                          ExecuteManageSoilsCommand));
            }
        }

        /// <summary>
        /// Opens the soil editor modally, then reloads each soil-dependent source in turn: the
        /// view's soil source, AvailableSoils, and the soil references in the mappings, which may
        /// point to soils that were edited or removed.
        /// </summary>
        private void ExecuteManageSoilsCommand()
        {
            logger.Debug("ExecuteManageSoilsCommand");

            SoilPropertyView soilPropView = new SoilPropertyView(null, false, false);
            soilPropView.ShowDialog();

            _view.RefreshSoilSource();

            // Assigning null first raises two separate changes, so bound controls drop the old
            // collection before they get the new one. Each assignment also redraws the preview.
            AvailableSoils = null;
            AvailableSoils = new ObservableCollection<Soil>(new SoilsSource().ToArray());

            AlignSourceAssignmentAfterSourceModification();
        }

        /// <summary>
        /// Rebinds each mapping's soil to the entry with the same Soil Id in a freshly built
        /// DXFLayerSource, so the mappings refer to the current soil objects. If a soil's Id is no
        /// longer present, the mapping is cleared to SKIP with no soil. This keeps the rule
        /// UpdateCanvas2 depends on: every SOIL_LAYER mapping has a non-null Soil. Mappings without
        /// a soil are left alone.
        /// </summary>
        public void AlignSourceAssignmentAfterSourceModification()
        {
            DXFLayerSource source = new DXFLayerSource();

            //AlignSourceAssignmentAfterSourceModification
            foreach (DXFImportMapTO mapping in DXFImportTO.LayerMapping)
            {
                Soil mappedSoilFromObject = mapping.MappedTo.Soil;

                if (mappedSoilFromObject != null)
                {
                    // Matching is by Id, so an edited soil that kept its Id is found even if it is
                    // now a different object.
                    DXFLayerEntry searchResult = source.Where(o => o.Soil != null && o.Soil.Id == mappedSoilFromObject.Id).FirstOrDefault();

                    if (searchResult != null)
                    {
                        mapping.MappedTo.Soil = searchResult.Soil;
                    }
                    else
                    {
                        mapping.MappedTo.Soil = null;
                        mapping.MappedTo.LayerMappingType = DXFLayerType.SKIP;
                    }
                }
            }

            RaisePropertyChanged(DXFImportTOPropertyName);

            //Force UI Refresh
            var s = _view.MapppingGrid.ItemsSource;
            // Clearing and restoring ItemsSource makes the grid rebuild its rows and cell
            // bindings, so reassigned soils and SKIP types show.
            _view.MapppingGrid.ItemsSource = null;
            _view.MapppingGrid.ItemsSource = s;
        }

        #endregion ManageSoilsCommand
        #endregion Commands

        #region UpdateCanvas

        /// <summary>
        /// Rebuilds the whole preview and, along the way, recomputes DXFImportTO's extents and the
        /// MappedPoints of every non-SKIP mapping. The drawing box is the canvas size minus
        /// PaddingX and PaddingZ. Extents come from the non-SKIP layers unless user extents
        /// override them, and a single zoom factor keeps the aspect ratio. Four passes over the
        /// mappings build the layering: fill below surfaces, soil layer fills, background mask
        /// above surfaces, then line layers on top.
        /// </summary>
        public void UpdateCanvas2()
        {
            Canvas canvas = _view.PreviewCanvas;
            // Every call adds new shapes, so without this clear each redraw would pile onto the
            // previous one.
            canvas.Children.Clear();
            Brush brush = canvas.Background;
            // DarkSlateGray applies only when the canvas background is not a solid brush. The
            // colour is later used to paint over the area above soil surfaces.
            Color bgColor = Colors.DarkSlateGray;
            if (brush is SolidColorBrush)
            {
                bgColor = ((SolidColorBrush)brush).Color;
            }
            double canvasWidth = canvas.ActualWidth - PaddingX;
            double canvasHeight = canvas.ActualHeight - PaddingZ;

            double ratio = canvasWidth / canvasHeight;

            // Extents are reset to empty values, so when every layer is SKIP, XMin to ZMax end up
            // without values instead of keeping numbers from an earlier mapping.
            if (DXFImportTO != null)
            {
                DXFImportTO.XMin = new PhysicalLength();
                DXFImportTO.XMax = new PhysicalLength();
                DXFImportTO.ZMin = new PhysicalLength();
                DXFImportTO.ZMax = new PhysicalLength();
            }

            // Each bound is null when no mapping is non-SKIP; in that case nothing is drawn beyond
            // the cleared canvas.
            double? minX = GetMinXFromLayers();
            double? maxX = GetMaxXFromLayers();
            double? minZ = GetMinZFromLayers();
            double? maxZ = GetMaxZFromLayers();

            if (minX != null && maxX != null && minZ != null && maxZ != null)
            {
                if (DXFImportTO != null)
                {
                    // These layer-derived extents are what ExecuteOkCommand uses for the default
                    // soil line and what the wall toggles use as boundaries.
                    DXFImportTO.XMin = new PhysicalLength((double)minX);
                    DXFImportTO.XMax = new PhysicalLength((double)maxX);
                    DXFImportTO.ZMin = new PhysicalLength((double)minZ);
                    DXFImportTO.ZMax = new PhysicalLength((double)maxZ);
                    RaisePropertyChanged(DXFImportTOPropertyName);
                }

                // User extents, when set, replace the layer extents only for the viewport.
                // DXFImportTO.XMin to ZMax still hold the layer values.
                double minXExt = (DXFImportTO.XMinUser != null && DXFImportTO.XMinUser.Value != null) ? (double)(DXFImportTO.XMinUser.Value) : (double)minX;
                double maxXExt = (DXFImportTO.XMaxUser != null && DXFImportTO.XMaxUser.Value != null) ? (double)(DXFImportTO.XMaxUser.Value) : (double)maxX;
                double minZExt = (DXFImportTO.ZMinUser != null && DXFImportTO.ZMinUser.Value != null) ? (double)(DXFImportTO.ZMinUser.Value) : (double)minZ;
                double maxZExt = (DXFImportTO.ZMaxUser != null && DXFImportTO.ZMaxUser.Value != null) ? (double)(DXFImportTO.ZMaxUser.Value) : (double)maxZ;

                double distX = maxXExt - minXExt;
                double distZ = maxZExt - minZExt;

                // The smaller zoom makes both directions fit. Example: ActualWidth 490 and
                // ActualHeight 330 give a 400 x 300 box. Extents X 0..100 and Z -50..0 give zoomX
                // 4 and zoomZ 6, so zoom is 4 and the drawing is 400 x 200.
                double zoomX = canvasWidth / distX;
                double zoomZ = canvasHeight / distZ;
                double zoom = Math.Min(zoomX, zoomZ);

                double scaleX = distX * zoom;
                double scaleZ = distZ * zoom;

                // The offsets centre the scaled drawing. Continuing the example: offsetX = (400 -
                // 400) / 2 - 0 + 45 = 45, and offsetY = 300 + 30 - (300 - 200) / 2 + (-50 * 4 -
                // 15) = 65. World (0, 0) therefore lands at canvas (45, 65) and (100, -50) at
                // (445, 265).
                double offsetX = (canvasWidth - scaleX) / 2 - minXExt * zoom + 45;
                double offsetY = canvasHeight + PaddingZ - (canvasHeight - scaleZ) / 2 + ((minZExt * zoom) - 15);



                // WPF draws later children on top, so pass order decides what hides what. Pass 0
                // fills below each soil surface with the default soil, pass 1 fills soil layers,
                // pass 2 paints the background above each soil surface, and pass 3 draws the
                // remaining non-soil-layer lines over everything. Within a pass, LayerMapping
                // order decides overlap.
                for (int pass = 0; pass < 4; pass++)
                {
                    foreach (DXFImportMapTO layerMapping in DXFImportTO.LayerMapping)
                    {
                        // SKIP layers are not drawn, and their MappedPoints is not updated.
                        if (layerMapping.MappedTo.LayerMappingType != DXFLayerType.SKIP)
                        {
                            // The label shows the layer name and its target. For a SOIL_LAYER the
                            // mapped Soil must not be null, since its Name is read.
                            string text = layerMapping.DXFLayer.Name + " = ";
                            if (layerMapping.MappedTo.LayerMappingType == DXFLayerType.SOIL_LAYER)
                            {
                                text += layerMapping.MappedTo.Soil.Name;
                            }
                            else
                            {
                                text += layerMapping.MappedTo.LayerMappingType.ToString();
                            }

                            // Two copies of the layer points: points is always drawn as read,
                            // while mappedPoints may be reduced.
                            List<PointXZ> points = new List<PointXZ>(layerMapping.DXFLayer.GetPoints());
                            List<PointXZ> mappedPoints = new List<PointXZ>(layerMapping.DXFLayer.GetPoints());

                            // Only open lines are reduced; lenses keep all their points.
                            if (_FixInvalidLines && !IsLens(points))
                            {

                                mappedPoints = AcquireOnlyValidPolyline(mappedPoints);
                            }
                            // Stored on every redraw. CanCommit validates this list, not the raw
                            // layer points.
                            layerMapping.MappedPoints = mappedPoints;


                            List<PointXZ> points2 = ConvertPointsToCanvas(points,
                                offsetX,
                                offsetY,
                                zoom);

                            List<PointXZ> points2PostValidation = ConvertPointsToCanvas(mappedPoints,
                                offsetX,
                                offsetY,
                                zoom);

                            // An open soil layer line is closed into a polygon down to the bottom
                            // of the viewport: after the last point come (last X, bottom) and then
                            // (first X, bottom). Lenses are already closed and are filled as
                            // drawn.
                            if (layerMapping.MappedTo.LayerMappingType == DXFLayerType.SOIL_LAYER && !IsLens(points))
                            {
                                PointXZ corner1 = ConvertPointToCanvas(new PointXZ(minXExt, minZExt), offsetX, offsetY, zoom);
                                PointXZ corner2 = ConvertPointToCanvas(new PointXZ(maxXExt, maxZExt), offsetX, offsetY, zoom);

                                PointXZ cornerBottomRight = new PointXZ();
                                cornerBottomRight.X = points2[points2.Count - 1].X;
                                cornerBottomRight.Z = corner1.Z;

                                PointXZ cornerBottomLeft = new PointXZ();
                                cornerBottomLeft.X = points2[0].X;
                                cornerBottomLeft.Z = corner1.Z;

                                points2.Add(cornerBottomRight);
                                points2.Add(cornerBottomLeft);
                            }

                            // Water gets CornflowerBlue and a 4,4 dash, with a 2,2 overlay. Other
                            // layers keep the layer colour, draw solid, and use a 4,4 overlay.
                            // Overlay patterns stay null when FixInvalidLines is off.
                            double[] invalidLayerLinePattern = null;
                            double[] linePattern = null;
                            Color layerColor = layerMapping.DXFLayer.Color;
                            if (layerMapping.MappedTo.LayerMappingType == DXFLayerType.WATER)
                            {
                                layerColor = Colors.CornflowerBlue;
                                linePattern = new double[] { 4, 4 };
                                if (_FixInvalidLines)
                                {
                                    invalidLayerLinePattern = new double[] { 2, 2 };
                                }
                            }
                            else
                            {
                                if (_FixInvalidLines)
                                {
                                    invalidLayerLinePattern = new double[] { 4, 4 };
                                }
                            }

                            switch (pass)
                            {
                                case 0:
                                case 2:

                                    // Soil surfaces are closed into polygons from their raw
                                    // points: pass 0 closes them down to the bottom of the
                                    // viewport, pass 2 up to its top. The corners are appended
                                    // last X first, then first X, so the outline runs along the
                                    // line and back.
                                    if (layerMapping.MappedTo.LayerMappingType == DXFLayerType.SOIL_SURFACE)
                                    {
                                        List<PointXZ> points2Fixed = ConvertPointsToCanvas(points,
                                            offsetX,
                                            offsetY,
                                            zoom);

                                        PointXZ corner3 = ConvertPointToCanvas(new PointXZ(minXExt, minZExt), offsetX, offsetY, zoom);
                                        PointXZ corner4 = ConvertPointToCanvas(new PointXZ(maxXExt, maxZExt), offsetX, offsetY, zoom);

                                        PointXZ cornerMin = new PointXZ();
                                        PointXZ cornerMax = new PointXZ();

                                        cornerMin.X = points2Fixed[points2Fixed.Count - 1].X;
                                        cornerMax.X = points2Fixed[0].X;

                                        if (pass < 1)
                                        {
                                            cornerMin.Z = corner3.Z;
                                            cornerMax.Z = corner3.Z;
                                        }
                                        else
                                        {
                                            cornerMin.Z = corner4.Z;
                                            cornerMax.Z = corner4.Z;
                                        }

                                        points2Fixed.Add(cornerMin);
                                        points2Fixed.Add(cornerMax);

                                        // Pass 0 fills under the surface with the default soil
                                        // colour when one is set, then outlines it. Pass 2 fills
                                        // above it with the background colour, covering any
                                        // soil-layer fill from pass 1 that lies above the surface.
                                        if (pass < 1)
                                        {
                                            if (_DefaultSoil != null)
                                            {
                                                DrawPolylineOnCanvas(text, points2Fixed, _DefaultSoil.GraphicsColor, 2, true, canvas, linePattern);
                                            }

                                            DrawPolylineOnCanvas(text, points2Fixed, layerColor, 2, false, canvas, linePattern);
                                        }
                                        else
                                        {
                                            DrawPolylineOnCanvas(text, points2Fixed, bgColor, 2, true, canvas, linePattern);
                                        }
                                    }
                                    break;

                                case 1:

                                    // Soil layers are filled with the soil's GraphicsColor and
                                    // outlined in the layer colour. When FixInvalidLines is on,
                                    // the reduced line is drawn over them. The outline passes
                                    // through the closing corners, so the sides and bottom are
                                    // outlined too.
                                    if (layerMapping.MappedTo.LayerMappingType == DXFLayerType.SOIL_LAYER)
                                    {
                                        DrawPolylineOnCanvas(text, points2, layerMapping.MappedTo.Soil.GraphicsColor, 2, true, canvas, linePattern);
                                        DrawPolylineOnCanvas(text, points2, layerColor, 2, false, canvas, linePattern);

                                        if (_FixInvalidLines)
                                        {
                                            DrawPolylineOnCanvas(text, points2PostValidation, layerColor, 2, false, canvas, invalidLayerLinePattern);

                                        }
                                    }

                                    break;

                                case 3:
                                    // Every type other than SOIL_LAYER gets its line drawn last so
                                    // it stays visible, including soil surfaces already filled in
                                    // passes 0 and 2.
                                    if (layerMapping.MappedTo.LayerMappingType != DXFLayerType.SOIL_LAYER)
                                    {
                                        DrawPolylineOnCanvas(text, points2, layerColor, 2, false, canvas, linePattern);
                                    }

                                    break;
                            }
                        }
                    }

                }





                // Walls are vertical lines across the full canvas height, at the wall X converted
                // to canvas coordinates; Z plays no part, so 0 is passed.
                if (DXFImportTO.UseLeftWall && DXFImportTO.LeftWallPosition != null)
                {
                    if (DXFImportTO.LeftWallPosition.Value != null)
                    {
                        PointXZ leftWallCanvasPos = ConvertPointToCanvas(new PointXZ(DXFImportTO.LeftWallPosition.Value.Value, 0),
                        offsetX,
                        offsetY,
                        zoom);

                        DrawWallOnCanvas("LEFT",
                            0,
                            canvasHeight + PaddingZ,
                             leftWallCanvasPos.X.Value.Value, Colors.White, canvas);
                    }
                }


                if (DXFImportTO.UseRightWall && DXFImportTO.RightWallPosition != null)
                {
                    if (DXFImportTO.RightWallPosition.Value != null)
                    {
                        PointXZ rightWallCanvasPos = ConvertPointToCanvas(new PointXZ(DXFImportTO.RightWallPosition.Value.Value, 0),
                        offsetX,
                        offsetY,
                        zoom);

                        DrawWallOnCanvas("RIGHT",
                            0,
                            canvasHeight + PaddingZ,
                             rightWallCanvasPos.X.Value.Value, Colors.White, canvas);
                    }
                }

                //Draw boundariesOfPhysicalDrawing
                PointXZ canvasMin = ConvertPointToCanvas(new PointXZ(minXExt, minZExt), offsetX, offsetY, zoom);
                PointXZ canvasMax = ConvertPointToCanvas(new PointXZ(maxXExt, maxZExt), offsetX, offsetY, zoom);



                // Dashed rectangle around the viewport extents, labelled with their physical
                // values.
                DrawBoundary(canvasMin, canvasMax, new PointXZ(minXExt, minZExt), new PointXZ(maxXExt, maxZExt), Colors.White, canvas);

            }

        }

        /// <summary>
        /// Reduces an open line to points whose X never decreases. It walks from whichever end has
        /// the smaller X and drops any point left of the last point kept. Example: X 0, 5, 3, 8
        /// keeps 0, 5, 8; the reversed input 8, 3, 5, 0 is walked from 0 and also gives 0, 5, 8. A
        /// list whose first and last entries compare equal is returned unchanged, and an empty list
        /// gives an empty list.
        /// </summary>
        private List<PointXZ> AcquireOnlyValidPolyline(List<PointXZ> originalSequence)
        {
            List<PointXZ> _validatedSequence = new List<PointXZ>();

            if (originalSequence.Count > 0)
            {
                if (originalSequence[0] == originalSequence[originalSequence.Count - 1])
                {
                    //handle lens
                    return originalSequence;
                }
                else
                {
                    bool revOrder = false;

                    if (originalSequence[0].X > originalSequence[originalSequence.Count - 1].X)
                    {
                        revOrder = true;
                    }

                    // In both branches the result starts at the end with the smaller X, so
                    // reversed input comes out left to right.
                    if (revOrder)
                    {
                        _validatedSequence.Add(originalSequence[originalSequence.Count - 1]);

                        PointXZ lastP = originalSequence[originalSequence.Count - 1];

                        for (int i = originalSequence.Count - 1; i > 0; i--)
                        {
                            PointXZ thisP = originalSequence[i];
                            PointXZ nextP = originalSequence[i - 1];
                            if (nextP.X < lastP.X) { /*Ignore point*/ continue; }

                            _validatedSequence.Add(nextP);
                            lastP = nextP;
                        }
                    }
                    else
                    {
                        _validatedSequence.Add(originalSequence[0]);

                        PointXZ lastP = originalSequence[0];

                        for (int i = 0; i < originalSequence.Count - 1; i++)
                        {
                            PointXZ thisP = originalSequence[i];
                            PointXZ nextP = originalSequence[i + 1];
                            if (nextP.X < lastP.X)
                            {
                                /*Ignore point*/
                                continue;
                            }

                            _validatedSequence.Add(nextP);
                            lastP = nextP;
                        }
                    }

                }

            }


            return _validatedSequence;

        }

        /// <summary>
        /// Collects every problem instead of stopping at the first, so the user sees them all at
        /// once. Lines are checked on MappedPoints with IsValidLayer, so X must not decrease along
        /// a line. Soil surfaces and slip surfaces must be ordered. Soil layers and water lines may
        /// be closed lenses, but a water lens is reported as an issue of its own.
        /// </summary>
        private bool CanCommit(out List<string> issues)
        {
            issues = new List<string>();
            List<List<PointXZ>> topSurfaces = new List<List<PointXZ>>();
            List<List<PointXZ>> bottomSurfaces = new List<List<PointXZ>>();
            bool noSoilsSpecified = true;

            bool lensForWater = false;

            foreach (DXFImportMapTO mapping in _DXFImportTO.LayerMapping)
            {
                if (mapping.MappedTo.LayerMappingType == DXFLayerType.SOIL_SURFACE)
                {
                    topSurfaces.Add(mapping.MappedPoints);

                    if (!IsValidLayer(mapping.MappedPoints))
                    {
                        issues.Add("Layer not valid: " + mapping.DXFLayer.Name);
                    }
                }
                else if (mapping.MappedTo.LayerMappingType == DXFLayerType.WATER)
                {
                    bottomSurfaces.Add(mapping.MappedPoints);

                    if (!IsLens(mapping.MappedPoints))
                    {
                        if (!IsValidLayer(mapping.MappedPoints))
                        {
                            issues.Add(DXFImportRes.messageLayerNotValid + " " + mapping.DXFLayer.Name + "." + DXFImportRes.messageLayerPointOrder);
                        }
                    }
                    else
                    {
                        lensForWater = true;
                    }
                }
                else if (mapping.MappedTo.LayerMappingType == DXFLayerType.SOIL_LAYER)
                {
                    if (!IsLens(mapping.MappedPoints))
                    {

                        if (!IsValidLayer(mapping.MappedPoints))
                        {
                            issues.Add(DXFImportRes.messageLayerNotValid + " " + mapping.DXFLayer.Name + "." + DXFImportRes.messageLayerPointOrder);
                        }
                    }

                    // Any SOIL_LAYER, lens or not, satisfies the soil requirement.
                    noSoilsSpecified = false;
                }
                else if (mapping.MappedTo.LayerMappingType == DXFLayerType.SLIP_SURFACE)
                {
                    if (!IsValidLayer(mapping.MappedPoints))
                    {
                        issues.Add(DXFImportRes.messageLayerNotValid + " " + mapping.DXFLayer.Name + "." + DXFImportRes.messageLayerPointOrder);
                    }
                }
            }

            // GeometryUtil compares soil surfaces with each other and water lines with each other;
            // a surface is not compared with a water line here.
            if (GeometryUtil.AreLinesOverlapping(topSurfaces))
            {
                issues.Add(DXFImportRes.messageTopLinesOverlapping);
            }
            if (GeometryUtil.AreLinesOverlapping(bottomSurfaces))
            {
                issues.Add(DXFImportRes.messageWaterLinesOverlapping);
            }

            // Without a soil layer, the default soil is the only other way to supply soil.
            if (noSoilsSpecified && DefaultSoil == null)
            {
                issues.Add(DXFImportRes.messageNoSoilLayers);
            }

            // At least one wall must be enabled, and each enabled wall needs a position. With both
            // placed, the left may not lie right of the right; equal positions pass.
            if (!_DXFImportTO.UseLeftWall && !_DXFImportTO.UseRightWall)
            {
                issues.Add(DXFImportRes.messageNoWallSpecified);
            }

            if (_DXFImportTO.UseLeftWall)
            {
                if (_DXFImportTO.LeftWallPosition == null || _DXFImportTO.LeftWallPosition.Value == null)
                {
                    issues.Add(DXFImportRes.messageNoLeftWallPosition);
                }
            }

            if (_DXFImportTO.UseRightWall)
            {
                if (_DXFImportTO.RightWallPosition == null || _DXFImportTO.RightWallPosition.Value == null)
                {
                    issues.Add(DXFImportRes.messageNoRightWallPosition);
                }
            }

            if (_DXFImportTO.UseLeftWall && _DXFImportTO.UseRightWall &&
                _DXFImportTO.LeftWallPosition != null && _DXFImportTO.LeftWallPosition.Value != null &&
                _DXFImportTO.RightWallPosition != null && _DXFImportTO.RightWallPosition.Value != null)
            {
                if (_DXFImportTO.LeftWallPosition.Value > _DXFImportTO.RightWallPosition.Value)
                {
                    issues.Add(DXFImportRes.messageInvalidWallsPosition);
                }
            }

            if (lensForWater)
            {
                issues.Add(DXFImportRes.messageNoLensForWater);
            }

            return issues.Count == 0;
        }

        /// <summary>
        /// Smallest X over all lines of the non-SKIP layers, or null when every layer is SKIP. It
        /// reads the raw DXFLayer.Lines, not MappedPoints, so reducing lines never shrinks the
        /// extents.
        /// </summary>
        private double? GetMinXFromLayers()
        {
            double? val = null;

            if (DXFImportTO != null)
            {
                foreach (DXFImportMapTO mapping in DXFImportTO.LayerMapping)
                {
                    if (mapping.MappedTo.LayerMappingType != DXFLayerType.SKIP)
                    {
                        double tmp = GetMinXFromPoints(mapping.DXFLayer.Lines);
                        if (val == null)
                        {
                            val = tmp;
                        }
                        else
                        {
                            val = Math.Min(tmp, (double)val);
                        }
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Largest X over the non-SKIP layers, or null when there are none; same scan as
        /// GetMinXFromLayers.
        /// </summary>
        private double? GetMaxXFromLayers()
        {
            double? val = null;
            if (DXFImportTO != null)
            {
                foreach (DXFImportMapTO mapping in DXFImportTO.LayerMapping)
                {
                    if (mapping.MappedTo.LayerMappingType != DXFLayerType.SKIP)
                    {
                        double tmp = GetMaxXFromPoints(mapping.DXFLayer.Lines);
                        if (val == null)
                        {
                            val = tmp;
                        }
                        else
                        {
                            val = Math.Max(tmp, (double)val);
                        }
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Smallest Z over the non-SKIP layers, where Z is the DXF Y that GetLayers stored; null
        /// when every layer is SKIP.
        /// </summary>
        private double? GetMinZFromLayers()
        {
            double? val = null;
            if (DXFImportTO != null)
            {
                foreach (DXFImportMapTO mapping in DXFImportTO.LayerMapping)
                {
                    if (mapping.MappedTo.LayerMappingType != DXFLayerType.SKIP)
                    {
                        double tmp = GetMinZFromPoints(mapping.DXFLayer.Lines);
                        if (val == null)
                        {
                            val = tmp;
                        }
                        else
                        {
                            val = Math.Min(tmp, (double)val);
                        }
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Largest Z over the non-SKIP layers, or null when none. ExecuteOkCommand uses it as the
        /// height of the default soil line.
        /// </summary>
        private double? GetMaxZFromLayers()
        {
            double? val = null;
            if (DXFImportTO != null)
            {
                foreach (DXFImportMapTO mapping in DXFImportTO.LayerMapping)
                {
                    if (mapping.MappedTo.LayerMappingType != DXFLayerType.SKIP)
                    {
                        double tmp = GetMaxZFromPoints(mapping.DXFLayer.Lines);
                        if (val == null)
                        {
                            val = tmp;
                        }
                        else
                        {
                            val = Math.Max(tmp, (double)val);
                        }
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Returns double.MaxValue when there are no points. That loses to any real value in the
        /// caller's Math.Min, but becomes the extent if it is the only non-SKIP layer.
        /// </summary>
        private double GetMinXFromPoints(List<List<PointXZ>> points)
        {
            double val = double.MaxValue;
            foreach (List<PointXZ> list in points)
            {
                foreach (PointXZ point in list)
                {
                    if (point.X < val)
                    {
                        val = point.X;
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Starts at double.MinValue, so a layer with no points contributes nothing unless it is
        /// the only non-SKIP one.
        /// </summary>
        private double GetMaxXFromPoints(List<List<PointXZ>> points)
        {
            double val = double.MinValue;
            foreach (List<PointXZ> list in points)
            {
                foreach (PointXZ point in list)
                {
                    if (point.X > val)
                    {
                        val = point.X;
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Same scan as GetMinXFromPoints on Z, starting at double.MaxValue.
        /// </summary>
        private double GetMinZFromPoints(List<List<PointXZ>> points)
        {
            double val = double.MaxValue;
            foreach (List<PointXZ> list in points)
            {
                foreach (PointXZ point in list)
                {
                    if (point.Z < val)
                    {
                        val = point.Z;
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Same scan as GetMaxXFromPoints on Z, starting at double.MinValue.
        /// </summary>
        private double GetMaxZFromPoints(List<List<PointXZ>> points)
        {
            double val = double.MinValue;
            foreach (List<PointXZ> list in points)
            {
                foreach (PointXZ point in list)
                {
                    if (point.Z > val)
                    {
                        val = point.Z;
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Maps each point with ConvertPointToCanvas into a new list; the input list is not
        /// changed.
        /// </summary>
        private List<PointXZ> ConvertPointsToCanvas(List<PointXZ> points, double offsetX, double offsetY, double zoom)
        {
            List<PointXZ> val = new List<PointXZ>();

            foreach (PointXZ p in points)
            {
                PointXZ newP = ConvertPointToCanvas(p, offsetX, offsetY, zoom);

                val.Add(newP);
            }

            return val;
        }

        /// <summary>
        /// X becomes X * zoom + offsetX and Z becomes Z * zoom - offsetY, which is the negated
        /// canvas Y. Callers negate Z when placing shapes, so a higher Z appears higher on screen.
        /// The initializer replaces the values given to the constructor, and both coordinates must
        /// have values. Example: zoom 4 with offsets 45 and 65 maps (100, -50) to (445, -265),
        /// drawn at Y 265.
        /// </summary>
        private PointXZ ConvertPointToCanvas(PointXZ point, double offsetX, double offsetY, double zoom)
        {
            return new PointXZ(point.X.Value.Value, point.Z.Value.Value)
            {
                X = new PhysicalLength(point.X.Value.Value * zoom + offsetX),
                Z = new PhysicalLength(point.Z.Value.Value * zoom - offsetY),
            };
        }

        /// <summary>
        /// Draws points given as canvas X and negated Y. It adds a label at the first point when
        /// text is not empty, then either one filled polygon (fillzone) or n - 1 separate segments
        /// with the optional dash pattern. A single point draws only the label. DrawBoundary passes
        /// empty text to avoid labels.
        /// </summary>
        private void DrawPolylineOnCanvas(string text, List<PointXZ> points, Color color, double thickness, bool fillzone, Canvas canvas, double[] linePattern = null)
        {
            if (points.Count > 0 && !String.IsNullOrEmpty(text))
            {
                Label label = new Label();
                label.Foreground = new SolidColorBrush(color);
                label.Content = text;

                canvas.Children.Add(label);

                Canvas.SetLeft(label, points[0].X.Value.Value);
                Canvas.SetTop(label, -points[0].Z.Value.Value);
            }

            if (fillzone)
            {
                Polygon polygon = new Polygon();

                foreach (PointXZ point in points)
                {
                    Point p2 = new Point();
                    p2.X = point.X.Value.Value;
                    p2.Y = -point.Z.Value.Value;
                    polygon.Points.Add(p2);
                }

                // The fill is forced opaque, so a later fill fully covers earlier ones, which the
                // pass order relies on.
                polygon.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, color.R, color.G, color.B));
                polygon.StrokeThickness = thickness;

                canvas.Children.Add(polygon);
            }
            else
            {
                for (int i = 0; i < points.Count - 1; i++)
                {
                    Line line = new Line();
                    {
                        line.Stroke = new SolidColorBrush(color);
                        line.StrokeThickness = thickness;
                        if (linePattern != null)
                        {
                            line.StrokeDashArray = new DoubleCollection(linePattern);
                        }
                        line.X1 = points[i].X.Value.Value;
                        line.Y1 = -points[i].Z.Value.Value;
                        line.X2 = points[i + 1].X.Value.Value;
                        line.Y2 = -points[i + 1].Z.Value.Value;
                    }

                    canvas.Children.Add(line);
                }
            }
        }

        /// <summary>
        /// minZ and maxZ are already canvas Y values and are used without negation. The line is
        /// dash-dot, and the label is rotated -90 degrees and placed at a fixed height near the
        /// top.
        /// </summary>
        private void DrawWallOnCanvas(string text, double minZ, double maxZ, double x, Color color, Canvas canvas)
        {
            Line line = new Line();
            line.Stroke = new SolidColorBrush(color);
            line.StrokeDashArray = new DoubleCollection(new double[] { 4, 2, 1, 2 });
            line.StrokeThickness = 1;

            line.X1 = x;
            line.Y1 = minZ;
            line.X2 = x;
            line.Y2 = maxZ;

            Label label = new Label();
            label.Foreground = new SolidColorBrush(Colors.White);
            label.Content = text;
            label.RenderTransform = new System.Windows.Media.RotateTransform(-90);

            canvas.Children.Add(label);

            Canvas.SetLeft(label, x - 25);
            Canvas.SetTop(label, 45);

            canvas.Children.Add(line);
        }

        /// <summary>
        /// Draws the four dashed edges between the two canvas corners: row1 is the top edge at max
        /// Z, column1 the bottom edge at min Z, column2 the left edge and row2 the right edge. The
        /// physical X limits are written vertically beside the left and right edges at mid height;
        /// the Z limits are written horizontally by the right edge, level with the bottom and top.
        /// </summary>
        private void DrawBoundary(PointXZ screenMin, PointXZ screenMax, PointXZ physicalMin, PointXZ physicalMax, Color color, Canvas canvas)
        {

            List<PointXZ> row1 = new List<PointXZ>();
            List<PointXZ> row2 = new List<PointXZ>();
            List<PointXZ> column1 = new List<PointXZ>();
            List<PointXZ> column2 = new List<PointXZ>();

            row1.Add(new PointXZ(screenMin.X, screenMax.Z));
            row1.Add(new PointXZ(screenMax.X, screenMax.Z));


            column1.Add(new PointXZ(screenMin.X, screenMin.Z));
            column1.Add(new PointXZ(screenMax.X, screenMin.Z));

            column2.Add(new PointXZ(screenMin.X, screenMin.Z));
            column2.Add(new PointXZ(screenMin.X, screenMax.Z));

            row2.Add(new PointXZ(screenMax.X, screenMin.Z));
            row2.Add(new PointXZ(screenMax.X, screenMax.Z));

            DrawPolylineOnCanvas(string.Empty, row1, color, 1, false, canvas, new double[] { 4, 2 });
            DrawPolylineOnCanvas(string.Empty, column1, color, 1, false, canvas, new double[] { 4, 2 });
            DrawPolylineOnCanvas(string.Empty, column2, color, 1, false, canvas, new double[] { 4, 2 });
            DrawPolylineOnCanvas(string.Empty, row2, color, 1, false, canvas, new double[] { 4, 2 });

            // DrawTextOnCanvas uses Z as Canvas.Top directly, so these positions are passed
            // already negated. -(minZ + (maxZ - minZ) / 2) is the vertical middle of the
            // rectangle.
            DrawTextOnCanvas(physicalMin.X.Value.Value.ToString(), color, -90, new PointXZ(screenMin.X.Value.Value - 20, -(screenMin.Z.Value.Value + ((screenMax.Z.Value.Value - screenMin.Z.Value.Value) / 2.0))), canvas);
            DrawTextOnCanvas(physicalMax.X.Value.Value.ToString(), color, -90, new PointXZ(screenMax.X.Value.Value - 5, -(screenMin.Z.Value.Value + ((screenMax.Z.Value.Value - screenMin.Z.Value.Value) / 2.0))), canvas);
            DrawTextOnCanvas(physicalMin.Z.Value.Value.ToString(), color, 0, new PointXZ(screenMax.X.Value.Value, -15 - screenMin.Z.Value.Value), canvas);
            DrawTextOnCanvas(physicalMax.Z.Value.Value.ToString(), color, 0, new PointXZ(screenMax.X.Value.Value, -15 - screenMax.Z.Value.Value), canvas);
        }

        /// <summary>
        /// Places a rotated label with its top-left at point. Unlike the polyline methods, point.Z
        /// is used as Canvas.Top as it is.
        /// </summary>
        private void DrawTextOnCanvas(string text, Color color, double rotation, PointXZ point, Canvas canvas)
        {
            Label label = new Label();
            label.Foreground = new SolidColorBrush(color);
            label.Content = text;
            label.RenderTransform = new System.Windows.Media.RotateTransform(rotation);

            canvas.Children.Add(label);

            Canvas.SetLeft(label, point.X.Value.Value);
            Canvas.SetTop(label, point.Z.Value.Value);
        }

        /// <summary>
        /// A line is a lens, a closed outline, when its first and last points have equal X and
        /// equal Z under ==. It reads points[0], so the list must not be empty.
        /// </summary>
        private bool IsLens(List<PointXZ> points)
        {
            if (points[0].X == points[points.Count - 1].X && points[0].Z == points[points.Count - 1].Z)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when X never decreases along the list; equal X values pass, so vertical steps are
        /// accepted. Example: 0, 2, 2, 5 is valid, and 0, 3, 1 fails at the third point. The loop
        /// stops at the first failure, and an empty list is valid.
        /// </summary>
        private bool IsValidLayer(List<PointXZ> points)
        {
            double maxTmp = double.MinValue;
            bool isValid = true;

            for (int i = 0; (i < points.Count) & isValid; i++)
            {
                if (points[i].X.Value.Value >= maxTmp)
                {
                    maxTmp = points[i].X.Value.Value;
                }
                else
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Counterpart of IsValidLayer for X that never increases; GetLayers uses it to spot lines
        /// drawn right to left. Example: 9, 4, 4, 1 is valid.
        /// </summary>
        private bool IsValidLayerIfOrderIsInverted(List<PointXZ> points)
        {
            double minTmp = double.MaxValue;
            bool isValid = true;

            for (int i = 0; (i < points.Count) & isValid; i++)
            {
                if (points[i].X.Value.Value <= minTmp)
                {
                    minTmp = points[i].X.Value.Value;
                }
                else
                {
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Sets and gets the UomSystems property.
        /// </summary>

        public List<UomSystemEnum> UomSystems
        {
            get
            {
                return _uomSystems;
            }

            set
            {
                Set(UomSystemsPropertyName, ref _uomSystems, value);
            }
        }


        /// <summary>
        /// Builds one DXFLayer per layer name from the document's lightweight polylines. Each
        /// polyline becomes one line of its layer, with DXF Y taken as Z. Closed lenses are stored
        /// as drawn, right-to-left lines are reordered by X, and any other order is kept, for the
        /// import checks to reject or reduce. No other entity type is read.
        /// </summary>
        private List<DXFLayer> GetLayers(DxfDocument doc)
        {
            Dictionary<string, DXFLayer> val = new Dictionary<string, DXFLayer>();

            if (doc.LwPolylines != null)
            {
                foreach (LwPolyline poly in doc.LwPolylines)
                {
                    // Polylines without a layer are grouped under the empty name.
                    string layerName = poly.Layer != null ? poly.Layer.Name : string.Empty;

                    List<PointXZ> lwPoints = new List<PointXZ>();

                    if (poly.Vertexes != null)
                    {
                        foreach (LwPolylineVertex vert in poly.Vertexes)
                        {
                            lwPoints.Add(new PointXZ(vert.Position.X, vert.Position.Y));
                        }
                    }

                    if (!val.ContainsKey(layerName))
                    {
                        DXFLayer tmpLayer = new DXFLayer();
                        tmpLayer.Name = layerName;
                        val.Add(tmpLayer.Name, tmpLayer);
                    }

                    DXFLayer existingLayer = val[layerName];
                    // The colour is set again for every polyline of the layer, each time from that
                    // polyline's layer.
                    existingLayer.Color = System.Windows.Media.Color.FromRgb(poly.Layer.Color.R, poly.Layer.Color.G, poly.Layer.Color.B);

                    if (IsLens(lwPoints))
                    {
                        existingLayer.Lines.Add(lwPoints);
                    }
                    else
                    {
                        if (IsValidLayerIfOrderIsInverted(lwPoints))
                        {
                            // OrderBy is stable, so points with equal X keep their original
                            // relative order instead of being reversed: 9, 4a, 4b, 1 becomes 1,
                            // 4a, 4b, 9.
                            existingLayer.Lines.Add(lwPoints.OrderBy(o => o.X.Value.Value).ToList());
                        }
                        else
                        {
                            existingLayer.Lines.Add(lwPoints);
                        }
                    }
                }
            }

            // The initial LayerMapping order is the dictionary's enumeration order.
            return new List<DXFLayer>(val.Values);
        }

        #endregion UpdateCanvas

        /// <summary>
        /// Preparing the dialog needs View and FileName set before Init; the constructor sets
        /// nothing.
        /// </summary>
        public DXFImportViewModel()
        {
        }
        /// <summary>
        /// Loads FileName, maps every layer to SKIP, and fills the unit systems if none were
        /// supplied. DXFImportTO must be set before AvailableSoils, because the AvailableSoils
        /// setter redraws and the redraw reads the mappings. Any exception, such as from an
        /// unreadable file, is shown as a warning, and DXFImportTO is not replaced if the failure
        /// comes before it is assigned.
        /// </summary>
        public void Init()
        {
            try
            {
                DxfDocument doc = DxfDocument.Load(FileName);
                List<DXFLayer> layers = GetLayers(doc);

                DXFImportTO toObj = new DXFImportTO();

                foreach (DXFLayer layer in layers)
                {
                    // Each layer starts as SKIP, so the first preview stays empty until a layer is
                    // mapped.
                    toObj.LayerMapping.Add(new DXFImportMapTO()
                    {
                        DXFLayer = layer,
                        MappedTo = new DXFLayerEntry()
                        {
                            LayerMappingType = DXFLayerType.SKIP
                        }
                    });
                }

                DXFImportTO = toObj;

                if (UomSystems == null)
                {
                    // Filled only when the caller has not supplied a list.
                    UomSystems = UomSystem.GetAllUom();
                }

                AvailableSoils = new ObservableCollection<Soil>(new SoilsSource().ToArray());
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
            }
        }
    }
}
