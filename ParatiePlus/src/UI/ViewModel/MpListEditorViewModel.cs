/*
 * Backs an editor for a table of Mp values by elevation (Z), each row holding a positive and a
 * negative Mp, and draws them as two stepped OxyPlot line series (red negative, blue positive).
 * The view must be assigned to View before Init runs, because Init, the MpList setter and every
 * plot refresh reach into the view's plot control and buttons. Init sets the wall element, the
 * list, the column headers and the first plot. Adding or removing rows and the Recalculate command
 * change MpList and then redraw. Replacing MpList through its setter redraws on its own.
 * Recalculate asks the wall element service for new concrete Mp values at the current Z values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.Wpf;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusLocalization;
using VerificationModule.Utils;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.UI.ViewModel
{
	public class MpListEditorViewModel : MvvmlightCompatViewModel
	{
		#region MaterialType

		private const string MaterialTypePropertyName = "MaterialType";
		private MaterialType _materialType;

		public MaterialType MaterialType {
			get { return _materialType; }
			set { Set(MaterialTypePropertyName, ref _materialType, value); }
		}

		#endregion

		#region MpList

		private const string MpListPropertyName = "MpList";

		private ObservableCollection<MpData<PhysicalMomentPerUnit>> _mpList;

		/// <summary>
		/// Assigning a new list redraws the plot, so View must already be set. Edits made inside
		/// the existing collection do not redraw unless the caller invokes UpdatePlot.
		/// </summary>
		public ObservableCollection<MpData<PhysicalMomentPerUnit>> MpList {
			get
			{
				return _mpList;
			}
			set
			{
				Set(MpListPropertyName, ref _mpList, value);
				UpdatePlot();
			}
		}

		#endregion

		#region WallElementTO

		public WallElementTO WallElementTO { get; set; }

		#endregion

		#region Spacing

		public double Spacing { get; set; }

		#endregion

		#region PlotGrid

		public const string PlotGridPropertyName = "PlotGrid";
		private bool _plotGrid = true;

		public bool PlotGrid {
			get
			{
				return _plotGrid;
			}
			// Redraws after each change, but the gridline style is read only in AddAxisToPlotModel
			// when the constructor runs, so toggling this does not restyle the existing axes.
			set {
				Set(PlotGridPropertyName, ref _plotGrid, value);
				UpdatePlot();
			}
		}

		#endregion
		
		#region View

		private MpListEditorView _view;

		public MpListEditorView View {
			get {
				return _view;
			}
			set { _view = value; }
		}

		#endregion

		#region HeaderForQuota

		private const string HeaderForQuotaPropertyName = "HeaderForQuota";
		private string _headerForQuota;

		public string HeaderForQuota {
			get {
				return _headerForQuota;
			}
			set {
				Set(HeaderForQuotaPropertyName, ref _headerForQuota, value);
			}
		}

		#endregion

		#region HeaderForMpPositive

		private const string HeaderForMpPositivePropertyName = "HeaderForMpPositive";
		private string _headerForMpPositive;

		public string HeaderForMpPositive {
			get {
				return _headerForMpPositive;
			}
			set {
				Set(HeaderForMpPositivePropertyName, ref _headerForMpPositive, value);
			}
		}

		#endregion

		#region HeaderForMpNegative

		private const string HeaderForMpNegativePropertyName = "HeaderForMpNegative";
		private string _headerForMpNegative;

		public string HeaderForMpNegative {
			get {
				return _headerForMpNegative;
			}
			set {
				Set(HeaderForMpNegativePropertyName, ref _headerForMpNegative, value);
			}
		}

		#endregion

		#region PlotModelMp

		/// <summary>
		/// Shared by every refresh. PreUpdatePlot binds middle-button panning to it and installs it
		/// on the view's plot control.
		/// </summary>
		private readonly PlotController plotController = new PlotController();

		private LinearAxis _xAxis = new LinearAxis();
		private LinearAxis _yAxis = new LinearAxis();

		private OxyColor neg_color = OxyColors.Red;
		private OxyColor pos_color = OxyColors.Blue;

		public PlotModel PlotModelMp { get; set; }

		#endregion

		#region RecalculateCommand

		public ICommand RecalculateCommand { get; }

		#endregion

		#region ctor

		/// <summary>
		/// Builds the plot model and its two axes once. Mp runs along the bottom and elevation up
		/// the left, each titled with the unit of the current unit system. Data series are added
		/// later by UpdatePlot.
		/// </summary>
		public MpListEditorViewModel()
		{
			PlotModelMp = new PlotModel();
			PlotModelMp.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
			PlotModelMp.PlotMargins = new OxyThickness(10, 10, 10, 10);
			AddAxisToPlotModel(AxisPosition.Bottom, _xAxis, PlotModelMp, "Mp (" + UomSystem.GetUomLabel(PhysicalTypeEnum.MOMENT_PER_UNIT, Environment.CurrentUomSystem) + ")", 0, 1);
			AddAxisToPlotModel(AxisPosition.Left, _yAxis, PlotModelMp, "Zeta (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")");

			RecalculateCommand = new RelayCommand(Recalculate); 
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// A non-null wall element fixes the material type: a concrete material in its section
		/// means reinforced concrete, otherwise a steel beam. With no wall element, the Recalculate
		/// button is collapsed and the Mp values are labelled as pure numbers. Setting MpList here
		/// already draws the plot once, before the headers are filled in.
		/// </summary>
		public void Init(WallElementTO wallElementTO, ObservableCollection<MpData<PhysicalMomentPerUnit>> mpList)
		{
			WallElementTO = wallElementTO;
			if (wallElementTO != null) {
				MaterialType = wallElementTO.Section.ConcreteMaterial != null ? MaterialType.CONCRETE_REINFORCED : MaterialType.STEEL_BEAM;
			} else {
				View.RecalculateButton.Visibility = Visibility.Collapsed;
			}
			MpList = mpList;

			var uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
			HeaderForQuota = "Z (" + uomLabel + ")";

			if (WallElementTO != null) {	
				uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.MOMENT_PER_UNIT, Environment.CurrentUomSystem);
			} else {
				uomLabel = UomSystem.GetUomLabel(PhysicalTypeEnum.PURE, Environment.CurrentUomSystem);
			}
			var mp = "Mp (" + uomLabel + ")\n";
			// Reinforced concrete, or a list with no wall element, gets separate positive and
			// negative column headers. A steel beam gets only the plain Mp header, and the
			// negative header is left as it was.
			if (MaterialType == MaterialType.CONCRETE_REINFORCED || WallElementTO == null) {			
				HeaderForMpPositive = mp + MpListEditorRes.Positive;
				HeaderForMpNegative = mp + MpListEditorRes.Negative;	
			} else {
				HeaderForMpPositive = mp;
			}

			UpdatePlot();
		}

		/// <summary>
		/// Clears the old series before adding new ones, so the order matters. Otherwise each call
		/// would stack another pair of series on the plot.
		/// </summary>
		public void UpdatePlot()
		{
			PreUpdatePlot();
			UpdateMpPlot();
		}

		/// <summary>
		/// With a wall element, the Z axis spans ZMin to Z. Without one, it spans the lowest to
		/// highest Z in the list. On an empty list, the LINQ Min and Max calls throw
		/// InvalidOperationException.
		/// </summary>
		public void UpdateMpPlot()
		{
			if (WallElementTO != null) {
				_yAxis.Minimum = WallElementTO.ZMin.Value.Value;
				_yAxis.Maximum = WallElementTO.Z.Value.Value;
			} else {
				_yAxis.Minimum = MpList.Min(d => d.Z.Value.Value);
				_yAxis.Maximum = MpList.Max(d => d.Z.Value.Value);
			}
			PlotModelMp.Padding = new OxyThickness(30);
			// Null values count as 0, and the axis gets 10% extra room. For example, a largest
			// positive of 200 and a smallest negative of -150 give an Mp axis from -165 to 220.
			double maxOfMpPositives = MpList.Max(d => d.MpPositive.Value != null ? d.MpPositive.Value.Value : 0);
			double minOfMpNegatives = MpList.Min(d => d.MpNegative.Value != null ? d.MpNegative.Value.Value : 0);
			_xAxis.Minimum = minOfMpNegatives * 1.1; 
			_xAxis.Maximum = maxOfMpPositives * 1.1;
			var neg_mps = new LineSeries();
			var pos_mps = new LineSeries();
			if (WallElementTO != null) {
				neg_mps.Points.Add(new DataPoint(0, WallElementTO.Z.Value.Value));
				pos_mps.Points.Add(new DataPoint(0, WallElementTO.Z.Value.Value));
			}
			// Builds step-shaped outlines. When Mp changes from one row to the next, a point at
			// the previous Mp and the new Z is added first, so the line jumps horizontally instead
			// of slanting. Example with the wall from Z 10 to ZMin 0 and positives 5 at Z 10, 5 at
			// Z 5 and 8 at Z 0: points (0,10), (0,10), (5,10), (5,5), (5,0), (8,0), (0,0).
			double lastMpPositive = 0;
			double lastMpNegative = 0;
			foreach (var mp in MpList) {
				// Rows with a null value are skipped for that side only, and the last drawn value
				// carries over to the next row that has one.
				if (mp.MpNegative.Value != null) {
					if (mp.MpNegative.Value.Value != lastMpNegative) {
						neg_mps.Points.Add(new DataPoint(lastMpNegative, mp.Z)); //ensures correct drawing of the plot
					}
					neg_mps.Points.Add(new DataPoint(mp.MpNegative.Value.Value, mp.Z));
					lastMpNegative = mp.MpNegative.Value.Value;
				}
				if (mp.MpPositive.Value != null) {
					if (mp.MpPositive.Value.Value != lastMpPositive) {
						pos_mps.Points.Add(new DataPoint(lastMpPositive, mp.Z)); //ensures correct drawing of the plot
					}
					pos_mps.Points.Add(new DataPoint(mp.MpPositive.Value.Value, mp.Z));
					lastMpPositive = mp.MpPositive.Value.Value;
				}
			}
			// Closes both outlines back to Mp 0 at the bottom of the wall.
			if (WallElementTO != null) {
				neg_mps.Points.Add(new DataPoint(0, WallElementTO.ZMin.Value.Value));
				pos_mps.Points.Add(new DataPoint(0, WallElementTO.ZMin.Value.Value));
			}

			neg_mps.Color = neg_color;
			pos_mps.Color = pos_color;

			PlotModelMp.Series.Add(neg_mps);
			PlotModelMp.Series.Add(pos_mps);
			PlotModelMp.InvalidatePlot(true);
		}

		/// <summary>
		/// Resets the plot's look and, when a wall element exists, titles it with the element name
		/// and its Z range rounded to three decimals. A Legend is added on every call.
		/// </summary>
		public void PreUpdatePlot()
		{
			PlotModelMp.PlotType = PlotType.XY;
			PlotModelMp.Background = OxyColors.Ivory;

			plotController.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);
			_view.PlotViewMp.Controller = plotController;

			PlotModelMp.Legends.Add(new Legend {
				LegendPlacement = LegendPlacement.Outside
			});

			if (WallElementTO != null) {
				PlotModelMp.Title = "<" + WallElementTO.Name + ">";
				PlotModelMp.Subtitle = $"Zmin {Math.Round(WallElementTO.ZMin, 3)} - Zmax {Math.Round(WallElementTO.Z, 3)}";
			}

			PlotModelMp.Series.Clear();
		}

		/// <summary>
		/// Styles an axis and attaches it to the given model. The min argument becomes the axis
		/// Minimum and the max argument is written to MaximumPadding. UpdateMpPlot later overwrites
		/// Minimum and Maximum with values taken from the data.
		/// </summary>
		private void AddAxisToPlotModel(AxisPosition pos, LinearAxis axis, PlotModel plotModel, string label, double min = 0, double max  = 1)
		{
			axis.AxislineStyle = LineStyle.Solid;
			axis.PositionAtZeroCrossing = false;
			axis.TickStyle = TickStyle.Crossing;
			axis.Minimum = min;
			axis.MaximumPadding = max;
			axis.Position = pos;
			axis.Title = label;
			if (_plotGrid) {
				axis.MajorGridlineStyle = LineStyle.Solid;
				axis.MinorGridlineStyle = LineStyle.Dot;
			} else {
				axis.MajorGridlineStyle = LineStyle.None;
				axis.MinorGridlineStyle = LineStyle.None;
			}
			plotModel.Axes.Add(axis);
		}

		public void ExecuteCopyMpGraphCommand()
		{
			OxyUtils.OxyC_CopyToClipboard(PlotModelMp, _view.PlotViewMp);
		}

		/// <summary>
		/// Takes the Z of every row in list order and asks the wall element service for concrete Mp
		/// values at those elevations. The reference argument efZTop starts at 0 and its returned
		/// value is not used here. The result replaces MpList, and the setter then redraws the
		/// plot.
		/// </summary>
		private void Recalculate()
		{
			var zs = new List<double>();
			foreach (var mpData in MpList) {
				zs.Add(mpData.Z);
			}

			var efZTop = 0.0;
			var mps = ServiceLocator.WallElementService.GetConcreteMpList(WallElementTO, zs, ref efZTop, false);
			MpList = new ObservableCollection<MpData<PhysicalMomentPerUnit>>(mps);
		}

		#endregion

		#region AddRowCommand

		private RelayCommand _addRowCommand;

		public RelayCommand AddRowCommand {
			get {
				return _addRowCommand ?? (_addRowCommand = new RelayCommand(ExecuteAddRowCommand));
			}
		}

		/// <summary>
		/// Inserts a blank row just after the selected row. With no selection, or when the last row
		/// is selected, it shows a warning and changes nothing. When the view or its grid is
		/// absent, no row is inserted and only the plot is refreshed. Any exception, including one
		/// from the redraw, is caught and dropped.
		/// </summary>
		private void ExecuteAddRowCommand()
		{
			try {
				if (MpList == null) {
					MpList = new ObservableCollection<MpData<PhysicalMomentPerUnit>>();
					RaisePropertyChanged(nameof(MpList));
				}

				var insertIndex = -1;
				var viewSnapshot = View;
				if (viewSnapshot != null && viewSnapshot.MpListDataGrid != null) {
					var selectedIndex = viewSnapshot.MpListDataGrid.SelectedIndex;
					if (selectedIndex < 0) {
						MessageBox.Show(MpListEditorRes.MessageBox_SelectRow, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
						return;
					}

					insertIndex = selectedIndex + 1;
					if (insertIndex == MpList.Count) {
						MessageBox.Show(MpListEditorRes.MessageBox_ErrorAddingRow, GlobalRes.MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
						return;
					}

					// The new row has default Z and Mp values and an empty label, and it is then
					// selected, scrolled into view and focused on its first column so it can be
					// typed into at once.
					var defaultRow = new MpData<PhysicalMomentPerUnit>(new PhysicalLength(), new PhysicalMomentPerUnit(), new PhysicalMomentPerUnit(), string.Empty);
					MpList.Insert(insertIndex, defaultRow);

					// Select the new row, scroll it into view and focus it.
					if (viewSnapshot != null && viewSnapshot.MpListDataGrid != null) {
						viewSnapshot.MpListDataGrid.SelectedItem = defaultRow;
						viewSnapshot.MpListDataGrid.ScrollIntoView(defaultRow);
						viewSnapshot.MpListDataGrid.CurrentCell = new System.Windows.Controls.DataGridCellInfo(defaultRow, viewSnapshot.MpListDataGrid.Columns.FirstOrDefault());
						viewSnapshot.MpListDataGrid.Focus();
					}
				}

				try {
					UpdatePlot();
				} catch {
					//ignore
				}
			} catch (Exception) {
			}
		}

		#endregion

		#region RemoveSelectedCommand

		private RelayCommand<IList> _removeSelectedCommand;

		public RelayCommand<IList> RemoveSelectedCommand {
			get {
				return _removeSelectedCommand ?? (_removeSelectedCommand = new RelayCommand<IList>(ExecuteRemoveSelectedCommand));
			}
		}

		/// <summary>
		/// Copies the selection into a separate list before removing anything. Removing rows from
		/// MpList can change a live selection list, which would otherwise alter the sequence while
		/// it is being iterated. Items that are not Mp rows, or are no longer in the list, are
		/// skipped.
		/// </summary>
		private void ExecuteRemoveSelectedCommand(IList selectedItems)
		{
			try {
				if (selectedItems == null || MpList == null) {
					return;
				}

				var itemsToRemove = selectedItems.Cast<object>().ToList();
				foreach (var item in itemsToRemove) {
					if (item is MpData<PhysicalMomentPerUnit> mpData && MpList.Contains(mpData)) {
						MpList.Remove(mpData);
					}
				}

				UpdatePlot();
			} catch (Exception) {
			}
		}

		#endregion
	}

	/// <summary>
	/// Keeps MVVM Light–style Set and RaisePropertyChanged calls working on top of the
	/// CommunityToolkit ObservableObject. Each Set overload forwards to SetProperty, which stores
	/// the value and raises PropertyChanged only when the value differs, and returns whether it
	/// did.
	/// </summary>
	public abstract class MvvmlightCompatViewModel : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
	{
		protected bool Set<T>(string propertyName, ref T field, T newValue, bool broadcast)
		{
			return SetProperty(ref field, newValue, propertyName);
		}

		protected bool Set<T>(string propertyName, ref T field, T newValue)
		{
			return SetProperty(ref field, newValue, propertyName);
		}

		protected bool Set<T>(ref T field, T newValue, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
		{
			return SetProperty(ref field, newValue, propertyName);
		}

		/// <summary>
		/// A null or empty name is sent as an empty string, which WPF bindings read as all
		/// properties having changed.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			OnPropertyChanged(string.IsNullOrEmpty(propertyName) ? string.Empty : propertyName);
		}

		protected void RaiseAllPropertiesChanged()
		{
			OnPropertyChanged(string.Empty);
		}
	}
}
