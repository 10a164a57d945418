using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace ParatiePlus.UI.ViewModel
{
	/// <summary>
	/// This class contains properties that a View can data bind to.
	/// </summary>
	public class FicvClaysGraphViewModel : MvvmlightCompatViewModel
	{
		#region logger

		private static readonly ILog logger = LogManager.GetLogger(typeof(FicvClaysGraphViewModel));

		#endregion logger

		#region Constant

		private const double TARGET_RADIUS = 5;

		#endregion Constant

		#region Fixed Properties

		private FicvClaysGraphView _view;
		private FicvClaysGraphFunction _currentFunction;

		// Graph limits in physical quantities.
		private double XMaxPhysical;
		private double XMinPhysical;
		private double YMaxPhysical;
		private double YMinPhysical;

		// Grid starting point and distance between lines in physical quantities.
		private double GridStartPhysicalX;
		private double GridStartPhysicalY;

		private double GridDeltaPhysicalX = 1;
		private double GridDeltaPhysicalY = 1;

		private List<FicvClaysGraphFunction> FunctionList;

		#endregion Fixed Properties

		#region Editable Attributes

		/// <summary>
		/// The <see cref="PI" /> property's name.
		/// </summary>
		public const string PIPropertyName = "PI";

		private PhysicalPure _pI = new PhysicalPure();

		/// <summary>
		/// Gets the PI property.
		/// </summary>
		public PhysicalPure PI
		{
			get
			{
				return _pI;
			}

			set
			{
				Set(PIPropertyName, ref _pI, value, false);
			}
		}

		/// <summary>
		/// The <see cref="Ficv" /> property's name.
		/// </summary>
		public const string FicvPropertyName = "Ficv";

		private PhysicalAngle _ficv = new PhysicalAngle();

		/// <summary>
		/// Gets the Ficv property.
		/// </summary>
		public PhysicalAngle Ficv
		{
			get
			{
				return _ficv;
			}

			set
			{
				Set(FicvPropertyName, ref _ficv, value, false);
			}
		}

		#endregion Editable Attributes

		#region Function Buttons

		/// <summary>
		/// The <see cref="Function1ButtonChecked" /> property's name.
		/// </summary>
		public const string Function1ButtonCheckedPropertyName = "Function1ButtonChecked";

		private bool _function1ButtonChecked = false;

		/// <summary>
		/// Gets the Function1ButtonChecked property.
		/// </summary>
		public bool Function1ButtonChecked
		{
			get
			{
				return _function1ButtonChecked;
			}

			set
			{
				Set(Function1ButtonCheckedPropertyName, ref _function1ButtonChecked, value, false);
			}
		}

		/// <summary>
		/// The <see cref="Function2ButtonChecked" /> property's name.
		/// </summary>
		public const string Function2ButtonCheckedPropertyName = "Function2ButtonChecked";

		private bool _function2ButtonChecked = false;

		/// <summary>
		/// Gets the Function2ButtonChecked property.
		/// </summary>
		public bool Function2ButtonChecked
		{
			get
			{
				return _function2ButtonChecked;
			}

			set
			{
				Set(Function2ButtonCheckedPropertyName, ref _function2ButtonChecked, value, false);
			}
		}

		/// <summary>
		/// The <see cref="Function3ButtonChecked" /> property's name.
		/// </summary>
		public const string Function3ButtonCheckedPropertyName = "Function3ButtonChecked";

		private bool _function3ButtonChecked = false;

		/// <summary>
		/// Gets the Function3ButtonChecked property.
		/// </summary>
		public bool Function3ButtonChecked
		{
			get
			{
				return _function3ButtonChecked;
			}

			set
			{
				Set(Function3ButtonCheckedPropertyName, ref _function3ButtonChecked, value, false);
			}
		}

		#endregion Function Buttons

		#region Target

		/// <summary>
		/// The <see cref="TargetX" /> property's name.
		/// </summary>
		public const string TargetXPropertyName = "TargetX";

		private double _targetX;

		/// <summary>
		/// Gets or sets the TargetX property.
		/// </summary>
		public double TargetX
		{
			get
			{
				return _targetX;
			}

			set
			{
				Set(TargetXPropertyName, ref _targetX, value, true);
				TargetXL = TargetX - TARGET_RADIUS;
				TargetXR = TargetX + TARGET_RADIUS;
				TargetXPhysical = GetXPhysicalFromScreen(TargetX);
			}
		}

		/// <summary>
		/// The <see cref="TargetY" /> property's name.
		/// </summary>
		public const string TargetYPropertyName = "TargetY";

		private double _targetY;

		/// <summary>
		/// Gets or sets the TargetY property.
		/// </summary>
		public double TargetY
		{
			get
			{
				return _targetY;
			}

			set
			{
				Set(TargetYPropertyName, ref _targetY, value, true);
				TargetYU = TargetY - TARGET_RADIUS;
				TargetYD = TargetY + TARGET_RADIUS;
			}
		}

		/// <summary>
		/// The <see cref="TargetXL" /> property's name.
		/// </summary>
		public const string TargetXLPropertyName = "TargetXL";

		private double _targetXL;

		/// <summary>
		/// Gets or sets the TargetXL property.
		/// </summary>
		public double TargetXL
		{
			get
			{
				return _targetXL;
			}

			set
			{
				Set(TargetXLPropertyName, ref _targetXL, value, true);
			}
		}

		/// <summary>
		/// The <see cref="TargetXR" /> property's name.
		/// </summary>
		public const string TargetXRPropertyName = "TargetXR";

		private double _targetXR;

		/// <summary>
		/// Gets or sets the TargetXR property.
		/// </summary>
		public double TargetXR
		{
			get
			{
				return _targetXR;
			}

			set
			{
				Set(TargetXRPropertyName, ref _targetXR, value, true);
			}
		}

		/// <summary>
		/// The <see cref="TargetYU" /> property's name.
		/// </summary>
		public const string TargetYUPropertyName = "TargetYU";

		private double _targetYU;

		/// <summary>
		/// Gets or sets the TargetYU property.
		/// </summary>
		public double TargetYU
		{
			get
			{
				return _targetYU;
			}

			set
			{
				Set(TargetYUPropertyName, ref _targetYU, value, true);
			}
		}

		/// <summary>
		/// The <see cref="TargetYD" /> property's name.
		/// </summary>
		public const string TargetYDPropertyName = "TargetYD";

		private double _targetYD;

		/// <summary>
		/// Gets or sets the TargetYD property.
		/// </summary>
		public double TargetYD
		{
			get
			{
				return _targetYD;
			}

			set
			{
				Set(TargetYDPropertyName, ref _targetYD, value, true);
			}
		}

		#endregion Target

		#region Graph Labels

		/// <summary>
		/// The <see cref="XAxisLabel" /> property's name.
		/// </summary>
		public const string XAxisLabelPropertyName = "XAxisLabel";

		private string _xAxisLabel = "";

		/// <summary>
		/// Gets or sets the XAxisLabel property.
		/// </summary>
		public string XAxisLabel
		{
			get
			{
				return _xAxisLabel;
			}

			set
			{
				Set(XAxisLabelPropertyName, ref _xAxisLabel, value, true);
			}
		}

		/// <summary>
		/// The <see cref="YAxisLabel" /> property's name.
		/// </summary>
		public const string YAxisLabelPropertyName = "YAxisLabel";

		private string _yAxisLabel = "";

		/// <summary>
		/// Gets or sets the YAxisLabel property.
		/// </summary>
		public string YAxisLabel
		{
			get
			{
				return _yAxisLabel;
			}

			set
			{
				Set(YAxisLabelPropertyName, ref _yAxisLabel, value, true);
			}
		}

		/// <summary>
		/// The <see cref="GraphTitle" /> property's name.
		/// </summary>
		public const string GraphTitlePropertyName = "GraphTitle";

		private string _graphTitle = "";

		/// <summary>
		/// Gets or sets the GraphTitle property.
		/// </summary>
		public string GraphTitle
		{
			get
			{
				return _graphTitle;
			}

			set
			{
				Set(GraphTitlePropertyName, ref _graphTitle, value, true);
			}
		}

		#endregion Graph Labels

		#region Additional Arrows

		/// <summary>
		/// The <see cref="ArrowColor" /> property's name.
		/// </summary>
		public const string ArrowColorPropertyName = "ArrowColor";

		private Color _arrowColor = Colors.DarkGray;

		/// <summary>
		/// Gets or sets the ArrowColor property and ArrowBrush property.
		/// </summary>
		public Color ArrowColor
		{
			get
			{
				return _arrowColor;
			}

			set
			{
				Set(ArrowColorPropertyName, ref _arrowColor, value, true);
				ArrowBrush = new SolidColorBrush(ArrowColor);
			}
		}

		/// <summary>
		/// The <see cref="ArrowBrush" /> property's name.
		/// </summary>
		public const string ArrowBrushPropertyName = "ArrowBrush";

		private SolidColorBrush _arrowBrush = new SolidColorBrush(Colors.DarkGray);

		/// <summary>
		/// Gets or sets the ArrowBrush property.
		/// </summary>
		public SolidColorBrush ArrowBrush
		{
			get
			{
				return _arrowBrush;
			}

			set
			{
				Set(ArrowBrushPropertyName, ref _arrowBrush, value, true);
			}
		}

		/// <summary>
		/// The <see cref="TargetXPhysical" /> property's name.
		/// </summary>
		public const string TargetXPhysicalPropertyName = "TargetXPhysical";

		private double _targetXPhysical;

		/// <summary>
		/// Gets or sets the TargetXPhysical property.
		/// </summary>
		public double TargetXPhysical
		{
			get
			{
				return _targetXPhysical;
			}

			set
			{
				Set(TargetXPhysicalPropertyName, ref _targetXPhysical, value, true);
			}
		}

		/// <summary>
		/// The <see cref="UomX" /> property's name.
		/// </summary>
		public const string UomXPropertyName = "UomX";

		private string _uomX = "uom";

		/// <summary>
		/// Gets or sets the UomX property.
		/// </summary>
		public string UomX
		{
			get
			{
				return _uomX;
			}

			set
			{
				Set(UomXPropertyName, ref _uomX, value, true);
			}
		}

		/// <summary>
		/// The <see cref="MouseHoldVisibility" /> property's name.
		/// </summary>
		public const string MouseHoldVisibilityPropertyName = "MouseHoldVisibility";

		private Visibility _mouseHoldVisibility = Visibility.Hidden;

		/// <summary>
		/// Gets or sets the MouseHoldVisibility property.
		/// </summary>
		public Visibility MouseHoldVisibility
		{
			get
			{
				return _mouseHoldVisibility;
			}

			set
			{
				Set(MouseHoldVisibilityPropertyName, ref _mouseHoldVisibility, value, true);
			}
		}

		/// <summary>
		/// The <see cref="MouseFreeVisibility" /> property's name.
		/// </summary>
		public const string MouseFreeVisibilityPropertyName = "MouseFreeVisibility";

		private Visibility _mouseFreeVisibility = Visibility.Hidden;

		/// <summary>
		/// Gets or sets the MouseFreeVisibility property.
		/// </summary>
		public Visibility MouseFreeVisibility
		{
			get
			{
				return _mouseFreeVisibility;
			}

			set
			{
				Set(MouseFreeVisibilityPropertyName, ref _mouseFreeVisibility, value, true);
			}
		}

		#endregion Additional Arrows

		#region Commands

		#region Function1ButtonCommand

		private RelayCommand _function1ButtonCommand;

		/// <summary>
		/// Gets the Function1ButtonCommand.
		/// </summary>
		public RelayCommand Function1ButtonCommand
		{
			get
			{
				return _function1ButtonCommand
					?? (_function1ButtonCommand = new RelayCommand(
										() =>
					{
						ExecuteFunction1ButtonCommand();
					}));
			}
		}

		/// <summary>
		/// Executes the Function1ButtonCommand command.
		/// </summary>
		private void ExecuteFunction1ButtonCommand()
		{
			logger.Debug("ExecuteFunction1ButtonCommand");

			// The first click only sets the checked flag; the curve is switched on a click while
			// the flag is already true, which assumes the toggle binding has flipped it before the
			// command runs.
			if (!Function1ButtonChecked)
			{
				Function1ButtonChecked = true;
			}
			else
			{
				Function2ButtonChecked = false;
				Function3ButtonChecked = false;
				// Every curve view is removed before redrawing because DrawFunctions adds all
				// three curves again; without this step the curves would pile up on each click.
				_view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
				// Index 0 is the lower-bound curve and must match the number 1 passed to
				// SetCurrentFunction, which picks the formula.
				SetCurrentFunction(FunctionList[0], 1);
				DrawFunctions();
			}
		}

		#endregion Function1ButtonCommand

		#region Function2ButtonCommand

		private RelayCommand _function2ButtonCommand;

		/// <summary>
		/// Gets the Function2ButtonCommand.
		/// </summary>
		public RelayCommand Function2ButtonCommand
		{
			get
			{
				return _function2ButtonCommand
					?? (_function2ButtonCommand = new RelayCommand(
										() =>
					{
						ExecuteFunction2ButtonCommand();
					}));
			}
		}

		/// <summary>
		/// Executes the Function2ButtonCommand command.
		/// </summary>
		private void ExecuteFunction2ButtonCommand()
		{
			logger.Debug("ExecuteFunction2ButtonCommand");

			if (!Function2ButtonChecked)
			{
				Function2ButtonChecked = true;
			}
			else
			{
				Function1ButtonChecked = false;
				Function3ButtonChecked = false;
				_view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
				// Index 1 is the upper-bound curve and must match the number 2 passed to
				// SetCurrentFunction.
				SetCurrentFunction(FunctionList[1], 2);
				DrawFunctions();
			}
		}

		#endregion Function2ButtonCommand

		#region Function3ButtonCommand

		private RelayCommand _function3ButtonCommand;

		/// <summary>
		/// Gets the Function3ButtonCommand.
		/// </summary>
		public RelayCommand Function3ButtonCommand
		{
			get
			{
				return _function3ButtonCommand
					?? (_function3ButtonCommand = new RelayCommand(
										() =>
					{
						ExecuteFunction3ButtonCommand();
					}));
			}
		}

		/// <summary>
		/// Executes the Function3ButtonCommand command.
		/// </summary>
		private void ExecuteFunction3ButtonCommand()
		{
			logger.Debug("ExecuteFunction3ButtonCommand");

			if (!Function3ButtonChecked)
			{
				Function3ButtonChecked = true;
			}
			else
			{
				Function2ButtonChecked = false;
				Function1ButtonChecked = false;
				_view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
				// Index 2 is the average curve and must match the number 3 passed to
				// SetCurrentFunction.
				SetCurrentFunction(FunctionList[2], 3);
				DrawFunctions();
			}
		}

		#endregion Function3ButtonCommand

		#region OkCommand

		private RelayCommand _okCommand;

		/// <summary>
		/// Gets the OkCommand.
		/// </summary>
		public RelayCommand OkCommand
		{
			get
			{
				return _okCommand
					?? (_okCommand = new RelayCommand(
										() =>
					{
						ExecuteOkCommand();
					}));
			}
		}

		/// <summary>
		/// Executes the OkCommand command.
		/// </summary>
		private void ExecuteOkCommand()
		{
			logger.Debug("ExecuteOkCommand");

			// The callback must be set through SetFicvCalculatedCallBack before OK is used,
			// because it is invoked without a null check.
			_ficvCalculatedCallBack(Ficv);
			_view.Close();
		}

		#endregion OkCommand

		#endregion Commands

		#region Methods

		/// <summary>
		/// This must be called once, after the view has its container sizes, since every screen
		/// conversion divides by the mainContainer size; calling it again adds a second grid and
		/// set of axes, because nothing is cleared first.
		/// </summary>
		public void setView(FicvClaysGraphView View, double PI)
		{
			_view = View;
			this.PI = new PhysicalPure(PI);
			// The average curve is selected by default, so the dialog opens with the average value
			// at the given PI marked.
			_currentFunction = FunctionList[2];
			Function3ButtonChecked = true;
			SetCurrentFunction(FunctionList[2], 3);
			DrawGrid();
			DrawAxis();
			DrawFunctions();
		}

		/// <summary>
		/// Calculates the y value of a function corresponding to a x physical value.
		/// When the function has the <code>IsMouseFunction</code> attribute true,
		/// the y on screen from mouse is passed for the calculation.
		/// </summary>
		/// <param name="function"></param>
		/// <param name="xScreen"></param>
		/// <param name="yScreenMouse"></param>
		/// <returns></returns>
		public double GetYOnFunctionByMouse(GraphFunction function, double xScreen, double yScreenMouse)
		{
			double yPhysical = 0;
			double xPhysical = GetXPhysicalFromScreen(xScreen);
			if (function.IsMouseFunction)
			{
				yPhysical = GetYPhysicalFromScreen(yScreenMouse);
			}
			else
			{
				// With fewer than two points no segment can be formed, so y stays 0.
				if ((function.Points != null) && (function.Points.Count > 1))
				{
					// Outside the sampled range the value is held at the first or last point
					// rather than extrapolated.
					if (xPhysical <= function.Points[0].X)
					{
						yPhysical = function.Points[0].Y;
					}
					else if (xPhysical > function.Points[function.Points.Count - 1].X)
					{
						yPhysical = function.Points[function.Points.Count - 1].Y;
					}
					else
					{
						for (int i = 0; i < function.Points.Count - 1; i++)
						{
							double x1 = function.Points[i].X;
							double x2 = function.Points[i + 1].X;
							double y1 = function.Points[i].Y;
							double y2 = function.Points[i + 1].Y;
							if (xPhysical > x1 && xPhysical <= x2)
							{
								double XDelta = x2 - x1;
								// Segments narrower than 0.0001 give 0 instead of dividing by a
								// near-zero width.
								if (XDelta < .0001)
								{
									yPhysical = 0;
								}
								else
								{
									double YDelta = y2 - y1;
									// Linear interpolation, for example between (20, 28.6) and
									// (21, 28.4), x = 20.5 gives 28.5.
									yPhysical = y1 + (xPhysical - x1) * YDelta / XDelta;
								}
							}
						}
					}
				}
			}

			return yPhysical;
		}

		/// <summary>
		/// Transforms a physical value in the X coordinate of the screen reference system.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double GetXScreenFromPhysical(double value)
		{
			// Linear map of X from 0..100 onto the container width; for a width of 500, PI = 20
			// maps to 100.
			return (value - XMinPhysical) * _view.mainContainer.Width / (XMaxPhysical - XMinPhysical);
		}

		/// <summary>
		/// Transforms a physical value in the Y coordinate of the screen reference system.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double GetYScreenFromPhysical(double value)
		{
			// Screen Y grows downward, so the value is taken from the height; for a height of 300,
			// 15 maps to 300 and 45 maps to 0.
			return _view.mainContainer.Height - (value - YMinPhysical) * _view.mainContainer.Height / (YMaxPhysical - YMinPhysical);
		}

		/// <summary>
		/// Transforms a screen value in the X coordinate of the physical reference system.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double GetXPhysicalFromScreen(double value)
		{
			// This guard lets TargetX be set before a view is attached, as the constructor does,
			// without dividing by zero.
			if (_view == null || _view.mainContainer == null || _view.mainContainer.Width == 0)
			{
				return 0;
			}

			return XMinPhysical + value * (XMaxPhysical - XMinPhysical) / _view.mainContainer.Width;
		}

		/// <summary>
		/// Transforms a screen value in the Y coordinate of the physical reference system.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double GetYPhysicalFromScreen(double value)
		{
			// This is the inverse of GetYScreenFromPhysical and has no guard, so it needs an
			// attached view with a nonzero height.
			return YMaxPhysical - value * (YMaxPhysical - YMinPhysical) / _view.mainContainer.Height;
		}

		/// <summary>
		/// Draws the grid of the graph using lines.
		/// </summary>
		public void DrawGrid()
		{
			// X Grid line:
			double xStart = GridStartPhysicalX;
			while (xStart < XMaxPhysical)
			{
				double xScreen = GetXScreenFromPhysical(xStart);
				Line VerticalGridLine = new Line
				{
					Stroke = new SolidColorBrush(Colors.Tan),
					StrokeThickness = 1,
					X1 = xScreen,
					X2 = xScreen,
					Y1 = 0,
					Y2 = _view.mainContainer.Height,
				};
				_view.gridContainer.Children.Add(VerticalGridLine);

				xStart += GridDeltaPhysicalX;
			}

			// Y Grid line
			double yStart = GridStartPhysicalY;
			while (yStart < YMaxPhysical)
			{
				double yScreen = GetYScreenFromPhysical(yStart);
				Line HorizontalGridLine = new Line
				{
					Stroke = new SolidColorBrush(Colors.Tan),
					StrokeThickness = 1,
					X1 = 0,
					X2 = _view.mainContainer.Width,
					Y1 = yScreen,
					Y2 = yScreen
				};
				_view.gridContainer.Children.Add(HorizontalGridLine);

				yStart += GridDeltaPhysicalY;
			}
		}

		/// <summary>
		/// Draws the axes labels and units of measure of the raph.
		/// </summary>
		public void DrawAxis()
		{
			// X Axis:
			//
			// X Axis secondary section:
			double xStart = GridStartPhysicalX;
			while (xStart < XMaxPhysical)
			{
				double xScreen = GetXScreenFromPhysical(xStart);

				// Lines:
				Line xAxisMainLine = new Line
				{
					Stroke = new SolidColorBrush(Colors.Black),
					StrokeThickness = 1,
					X1 = xScreen,
					X2 = xScreen,
					Y1 = 0,
					Y2 = 5
				};
				_view.xAxisContainer.Children.Add(xAxisMainLine);

				// Minor ticks are placed every tenth of a grid step, which is 2 on X and 0.5 on Y.
				xStart += GridDeltaPhysicalX / 10;
			}

			// Y Axis secondary section:
			double yStart = GridStartPhysicalY;
			while (yStart < YMaxPhysical)
			{
				double yScreen = GetYScreenFromPhysical(yStart);
				// Lines:
				Line xAxisSecondaryLine = new Line
				{
					Stroke = new SolidColorBrush(Colors.Black),
					StrokeThickness = 1,
					X1 = _view.yAxisContainer.Width - 5,
					X2 = _view.yAxisContainer.Width,
					Y1 = yScreen,
					Y2 = yScreen
				};
				_view.yAxisContainer.Children.Add(xAxisSecondaryLine);

				yStart += GridDeltaPhysicalY / 10;
			}

			// X Axis main section and labels:
			for (double x = GridStartPhysicalX; x <= XMaxPhysical; x += GridDeltaPhysicalX)
			{
				double xScreen = GetXScreenFromPhysical(x);
				Line xAxisMainLine = new Line
				{
					Stroke = new SolidColorBrush(Colors.Black),
					StrokeThickness = 1,
					X1 = xScreen,
					X2 = xScreen,
					Y1 = 0,
					Y2 = 10
				};
				_view.xAxisContainer.Children.Add(xAxisMainLine);

				// No label is placed at the top end inside the loop; the label before the end also
				// writes the final value, right-aligned so it stays inside the axis.
				if (x < XMaxPhysical)
				{
					// Labels:
					Label xAxisLabel = new Label
					{
						Content = x.ToString(),
						Width = 40,
						FontSize = 11
					};
					// The first label is left-aligned at its tick so it does not hang past the
					// start of the axis.
					if (x == GridStartPhysicalX)
					{
						Canvas.SetLeft(xAxisLabel, xScreen);
						Canvas.SetTop(xAxisLabel, 10);
						xAxisLabel.HorizontalContentAlignment = HorizontalAlignment.Left;
					}
					else
					{
						if (x + GridDeltaPhysicalX >= XMaxPhysical)
						{
							Canvas.SetLeft(xAxisLabel, xScreen - xAxisLabel.Width / 2);
							Canvas.SetTop(xAxisLabel, 10);
							xAxisLabel.HorizontalContentAlignment = HorizontalAlignment.Center;

							_view.xAxisContainer.Children.Add(xAxisLabel);

							xAxisLabel = new Label
							{
								Content = (x + GridDeltaPhysicalX).ToString(),
								Width = 40,
								FontSize = 11
							};
							xScreen = GetXScreenFromPhysical(x + GridDeltaPhysicalX);
							Canvas.SetLeft(xAxisLabel, xScreen - xAxisLabel.Width);
							Canvas.SetTop(xAxisLabel, 10);
							xAxisLabel.HorizontalContentAlignment = HorizontalAlignment.Right;
						}
						else
						{
							Canvas.SetLeft(xAxisLabel, xScreen - xAxisLabel.Width / 2);
							Canvas.SetTop(xAxisLabel, 10);
							xAxisLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
						}
					}

					_view.xAxisContainer.Children.Add(xAxisLabel);
				}
			}

			// Y axis:
			//
			// Y axis main section and labels:
			for (double y = GridStartPhysicalY; y <= YMaxPhysical; y += GridDeltaPhysicalY)
			{
				double yScreen = GetYScreenFromPhysical(y);

				// Lines
				Line yAxisSecondaryLine = new Line
				{
					Stroke = new SolidColorBrush(Colors.Black),
					StrokeThickness = 1,
					X1 = _view.yAxisContainer.Width - 10,
					X2 = _view.yAxisContainer.Width,
					Y1 = yScreen,
					Y2 = yScreen
				};
				_view.yAxisContainer.Children.Add(yAxisSecondaryLine);

				// Labels:
				if (y < YMaxPhysical)
				{
					Label yAxisLabel = new Label()
					{
						Content = y.ToString(),
						Height = 40,
						Width = 40,
						FontSize = 11
					};
					if (y == GridStartPhysicalY)
					{
						Canvas.SetTop(yAxisLabel, yScreen - yAxisLabel.Height);
						yAxisLabel.HorizontalContentAlignment = HorizontalAlignment.Left;
						yAxisLabel.VerticalContentAlignment = VerticalAlignment.Bottom;
					}
					else
					{
						if (y + GridDeltaPhysicalY >= YMaxPhysical)
						{
							Canvas.SetTop(yAxisLabel, yScreen - yAxisLabel.Width / 2);
							yAxisLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
							yAxisLabel.VerticalContentAlignment = VerticalAlignment.Bottom;
							// The second-to-last label is added inside this branch and then
							// rotated again at the end of the branch, which is harmless since only
							// the second label is added there.
							RotateTransform rotateTransformLast = new RotateTransform(-90);
							yAxisLabel.LayoutTransform = rotateTransformLast;
							_view.yAxisContainer.Children.Add(yAxisLabel);

							yAxisLabel = new Label()
							{
								Content = (y + GridDeltaPhysicalY).ToString(),
								Height = 40,
								Width = 40,
								FontSize = 11
							};
							Canvas.SetTop(yAxisLabel, yScreen - yAxisLabel.Height);
							yAxisLabel.HorizontalContentAlignment = HorizontalAlignment.Right;
							yAxisLabel.VerticalContentAlignment = VerticalAlignment.Bottom;
						}
						else
						{
							Canvas.SetTop(yAxisLabel, yScreen - yAxisLabel.Width / 2);
							yAxisLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
							yAxisLabel.VerticalContentAlignment = VerticalAlignment.Bottom;
						}
					}
					// Y labels are rotated by -90 degrees to read along the vertical axis.
					RotateTransform rotateTransform = new RotateTransform(-90);
					yAxisLabel.LayoutTransform = rotateTransform;

					_view.yAxisContainer.Children.Add(yAxisLabel);
				}
			}
		}

		/// <summary>
		/// Draws all the functions used to build the graph.
		/// </summary>
		public void DrawFunctions()
		{
			foreach (FicvClaysGraphFunction function in FunctionList)
			{
				DrawFunctionCurve(function);
			}
		}

		/// <summary>
		/// Draws the current function of the graph.
		/// </summary>
		public void DrawFunctionCurve(FicvClaysGraphFunction currentFunction)
		{
			GraphCurveView gcurveView = new GraphCurveView();

			(gcurveView.DataContext as GraphCurveViewModel).Points = new PointCollection();

			foreach (Point p in currentFunction.Points)
			{
				(gcurveView.DataContext as GraphCurveViewModel).Points.Add(new Point(GetXScreenFromPhysical(p.X), GetYScreenFromPhysical(p.Y)));
			}

			(gcurveView.DataContext as GraphCurveViewModel).StartPoint = new Point(GetXScreenFromPhysical(currentFunction.Points[0].X), GetYScreenFromPhysical(currentFunction.Points[0].Y));
			(gcurveView.DataContext as GraphCurveViewModel).Brush = new SolidColorBrush(currentFunction.Color);

			// Only the selected curve is drawn thicker, at a thickness of 3; the others keep the
			// default of the curve view.
			if (_currentFunction.Equals(currentFunction))
			{
				(gcurveView.DataContext as GraphCurveViewModel).Thickness = 3;
			}

			_view.functionContainer.Children.Add(gcurveView);
		}

		/// <summary>
		/// Sets the current fountion of the graph
		/// and uses it to set the target in the graph and the Ficv value
		/// in the preview panel.
		/// </summary>
		/// <param name="function"></param>
		/// <param name="functionIndex"></param>
		private void SetCurrentFunction(FicvClaysGraphFunction function, int functionIndex)
		{
			_currentFunction = function;
			double Ficv_result;
			// Any index other than 1, 2 or 3 changes only _currentFunction and leaves the target
			// and Ficv as they were.
			switch (functionIndex)
			{
				case 1:
					// TargetX and TargetY are computed before Ficv, so the marker moves first and
					// the angle passed back always comes from the same PI; PI.Value.Value is read
					// without a null check, so setView must have set PI before this runs.
					TargetX = GetXScreenFromPhysical(PI.Value.Value);
					Ficv_result = phicv_minpercentile(PI.Value.Value);
					TargetY = GetYScreenFromPhysical(Ficv_result);
					// The angle is rounded to two decimals here, and OkCommand passes this rounded
					// value back, not the raw curve value; for PI = 20, 33.572028 - 5.46574 +
					// 0.4896 gives 28.595888, stored as 28.6.
					Ficv = new PhysicalAngle(Math.Round(Ficv_result, 2));
					break;
				case 2:
					TargetX = GetXScreenFromPhysical(PI.Value.Value);
					Ficv_result = phicv_maxpercentile(PI.Value.Value);
					TargetY = GetYScreenFromPhysical(Ficv_result);
					Ficv = new PhysicalAngle(Math.Round(Ficv_result, 2));
					break;
				case 3:
					TargetX = GetXScreenFromPhysical(PI.Value.Value);
					// The average is the mean of the two bounds, not read from the average curve's
					// points, so it matches the curve exactly only at the integer PI values used
					// to sample it; for PI = 0 it gives (33.572028 + 38.565035) / 2 = 36.0685315.
					Ficv_result = (phicv_minpercentile(PI.Value.Value) + phicv_maxpercentile(PI.Value.Value)) / 2;
					TargetY = GetYScreenFromPhysical(Ficv_result);
					Ficv = new PhysicalAngle(Math.Round(Ficv_result, 2));
					break;
			}
		}

		#endregion Methods

		#region Event Handling

		/// <summary>
		/// Registering to the events.
		/// </summary>
		private void EventsRegistration()
		{
			// The messenger keeps only a weak reference to this view model, so the registration by
			// itself does not keep it alive.
			WeakReferenceMessenger.Default.Register<Event.Event<GraphFunction>>(this, GraphFunctionEventHandler);
		}

		/// <summary>
		/// Method called when the EventHandling is dispatched by another ViewModel.
		/// </summary>
		/// <param name="recipient"></param>
		/// <param name="e"></param>
		private void GraphFunctionEventHandler(object recipient, Event.Event<GraphFunction> e)
		{
		}

		#endregion Event Handling

		Action<PhysicalAngle> _ficvCalculatedCallBack;
		public void SetFicvCalculatedCallBack(Action<PhysicalAngle> callback)
		{
			_ficvCalculatedCallBack = callback;
		}

		#region Function

		private double phicv_minpercentile(double pindex)
		{
			// Quadratic in the plasticity index; at PI = 0 it gives 33.572028 and at PI = 100 it
			// gives 12.24 - 27.3287 + 33.572028 = 18.483328 degrees.
			return 0.001224 * Math.Pow(pindex, 2) - 0.273287 * pindex + 33.572028;
		}

		private double phicv_maxpercentile(double pindex)
		{
			// At PI = 0 it gives 38.565035 and at PI = 100 it gives 12.65 - 27.6911 + 38.565035 =
			// 23.523935 degrees, so it stays about 5 degrees above the lower bound across the
			// plotted range.
			return 0.001265 * Math.Pow(pindex, 2) - 0.276911 * pindex + 38.565035;
		}

		#endregion Function

		public FicvClaysGraphViewModel()
		{
			GraphTitle = FicvClaysGraphRes.GraphTitle;
			XAxisLabel = "PI (%)";
			YAxisLabel = "φcv";

			// These early screen positions are only placeholders; because _view is still null,
			// GetXPhysicalFromScreen returns 0 for TargetXPhysical, and setView later moves the
			// marker to the given PI.
			TargetX = 300;
			TargetY = 100;

			XMinPhysical = 0;
			XMaxPhysical = 100;
			// The Y range 15 to 45 holds both bounds for PI between 0 and 100, from about 18.48 up
			// to about 38.57 degrees; a curve outside it would be drawn off the canvas.
			YMinPhysical = 15;
			YMaxPhysical = 45;

			GridStartPhysicalX = 0;
			// With a span of 100 and a step of 20, the grid has vertical lines at 0, 20, 40, 60
			// and 80, and the axis labels run from 0 to 100.
			GridDeltaPhysicalX = 20;
			GridStartPhysicalY = 15;
			// With a span of 30 and a step of 5, the horizontal lines fall at 15, 20, 25, 30, 35
			// and 40.
			GridDeltaPhysicalY = 5;

			// Minimum percentile
			FicvClaysGraphFunction guia = new FicvClaysGraphFunction();
			guia.Name = "Minimum Percentile";
			guia.Color = Colors.Crimson;
			guia.Uom = "°";
			guia.Points = new PointCollection();
			// The curve is sampled at the integers 0 to 100, which gives 101 points that match the
			// X range, so straight lines between samples stand in for the parabola.
			for (int i = 0; i <= 100; i++)
			{
				double lshear_guia = phicv_minpercentile(i);
				guia.Points.Add(new Point(i, lshear_guia));
			}

			// Maximum percentile
			FicvClaysGraphFunction conova = new FicvClaysGraphFunction();
			conova.Name = "Maximum Percentile";
			conova.Color = Colors.SteelBlue;
			conova.Uom = "°";
			conova.Points = new PointCollection();
			for (int i = 0; i <= 100; i++)
			{
				double lshear_conova = phicv_maxpercentile(i);
				conova.Points.Add(new Point(i, lshear_conova));
			}

			// Average
			FicvClaysGraphFunction medio = new FicvClaysGraphFunction();
			medio.Name = "Average";
			medio.Color = Colors.LightGreen;
			medio.Uom = "°";
			medio.Points = new PointCollection();
			for (int i = 0; i <= 100; i++)
			{
				double lshear_medio = (phicv_minpercentile(i) + phicv_maxpercentile(i)) / 2;
				medio.Points.Add(new Point(i, lshear_medio));
			}

			// The order of this list is fixed: index 0 is the lower bound, 1 the upper bound and 2
			// the average, and the button commands and setView rely on it.
			FunctionList = new List<FicvClaysGraphFunction>();
			FunctionList.Add(guia);
			FunctionList.Add(conova);
			FunctionList.Add(medio);

			// Add listening for events:
			EventsRegistration();
		}
	}

	public class FicvClaysGraphFunction
	{
		public string Name
		{
			get;
			set;
		}

		public PointCollection Points
		{
			get;
			set;
		}

		public Color Color
		{
			get;
			set;
		}

		public string Uom
		{
			get;
			set;
		}

		private bool _isMouseFunction;
		public bool IsMouseFunction
		{
			get { return _isMouseFunction; }
			set { _isMouseFunction = value; }
		}

		public FicvClaysGraphFunction()
		{
		}

		public FicvClaysGraphFunction(string name, Color color, PointCollection points, string uom, bool isMouseFunction)
		{
			Name = name;
			Color = color;
			Points = points;
			Uom = uom;
			IsMouseFunction = isMouseFunction;
		}

		public override string ToString()
		{
			return "[FicvClaysGraphFunction: " + Name + "]";
		}
	}
}
