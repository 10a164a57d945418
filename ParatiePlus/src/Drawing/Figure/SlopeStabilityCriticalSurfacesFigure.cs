/*
 * Draws one critical slip surface as a single polyline through the end points of its slices,
 * converted to screen coordinates by GeometryInfo. The constructor picks the stroke, fill and
 * thickness from the given colour or from fixed colours, depending on a version check and on
 * whether this result is the minimum valid one. Surfaces other than the minimum show a tooltip
 * with their factor of safety while hovered. On mouse leave a shared DispatcherTimer removes the
 * tooltip after ten seconds, unless hovering a surface removes it sooner.
 */
using QuaveVia;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace ParatiePlus.Drawing.Figure;
public class SlopeStabilityCriticalSurfacesFigure : BaseSlopeStabilityPolylineFigure
{
	/// <summary>
	/// Risultati dell'analisi di stabilita del pendio
	/// </summary>
	readonly List<SliceProperties> SliceProperties;
	/// <summary>
	/// Drawing object collegato ala figura
	/// </summary>
	readonly SlopeStabilityCriticaSurfacesDO DrawingObject;
	/// <summary>
	/// Informazioni aggiuntive relativa a tutti i risultati
	/// </summary>
	readonly SlopeStabilityCriticalSurfacesExtraInfoFigure ExtraInfo;
	/// <summary>
	/// Created on the first mouse leave and reused after that; the tooltip removal stops it
	/// whenever it runs and finds children on the canvas.
	/// </summary>
	DispatcherTimer timer;
	/// <summary>
	/// class constructor
	/// </summary>
	/// <param name="geometryInfo"></param>
	/// <param name="canvas"></param>
	/// <param name="sensitiveCanvas"></param>
	/// <param name="drawingObject"></param>
	public SlopeStabilityCriticalSurfacesFigure(
		ParatiePlus.Drawing.Util.GeometryInfo geometryInfo,
		System.Windows.Controls.Canvas canvas, System.Windows.Controls.Canvas sensitiveCanvas,
		SlopeStabilityCriticaSurfacesDO drawingObject,
		SlopeStabilityResults minValidResult,
		SlopeStabilityResults result,
		List<SlopeStabilityResults> results,
		Color color,
		SlopeStabilityCriticalSurfacesExtraInfoFigure extraInfo
		)
	{
		GeometryInfo = geometryInfo;
		Canvas = canvas;
		SensitiveCanvas = sensitiveCanvas;
		ExtraInfo = extraInfo;
		// The result's slice list is read directly, so result must not be null.
		SliceProperties = result.SlicePropertiesList;
		DrawingObject = drawingObject;
		ShapeList = [];
		Shape polyline = new Polyline();
		ShapeList.Add(polyline);
		StrokeThicknessOriginal = 1;
		// With this check on, stroke and fill use the passed colour (the fill at alpha 128), and
		// only the minimum valid result is drawn with width 2 instead of 1.
		if (ServiceLocator.ApplicationService.EnableForVersion(18))
		{
			StrokeBrush = new SolidColorBrush(Color.FromRgb(color.R, color.G, color.B));
			Brush = new SolidColorBrush(Color.FromArgb(128, color.R, color.G, color.B));

			if (result == minValidResult)
			{
				StrokeThicknessOriginal = 2;
			}
		}
		else
		{
			// Without the check, the minimum valid result is drawn red with a translucent red
			// fill, and every other surface black with a translucent grey fill.
			if(result == minValidResult && minValidResult != null)
			{
				StrokeBrush = Brushes.Red;
				Brush = new SolidColorBrush(Color.FromArgb(128, Colors.Red.R, Colors.Red.G, Colors.Red.B));
			}
			else
			{
				StrokeBrush = Brushes.Black;
				Brush = new SolidColorBrush(Color.FromArgb(128, Colors.Gray.R, Colors.Gray.G, Colors.Gray.B));
			}
		}
		// Only non-minimum surfaces get hover handlers, so the minimum surface never shows this
		// tooltip.
		if (result != minValidResult)
		{
			(ShapeList[^1] as Polyline).MouseEnter += (a, b) =>
			{
				// Clears any tooltip of this type still on the canvas before adding a new one, so
				// only one is shown at a time.
				RemoveExtraFigureFromCanvas();
				SlopeStabilityCriticalSurfaceToolTip toolTip = new()
				{
					FS = result.FS
				};
				// The tooltip is placed 10 pixels to the right of the pointer and 10 pixels above
				// it.
				var mousePosition = Mouse.GetPosition(Canvas);
				Canvas.SetTop(toolTip, mousePosition.Y - 10);
				Canvas.SetLeft(toolTip, mousePosition.X + 10);
				Canvas.Children.Add(toolTip);
			};
			(ShapeList[^1] as Polyline).MouseLeave += (a, b) =>
			{
				RemoveExtraFigureFromCanvasAsync();
			};
		}
		AddShapeListToCanvas();
		RepaintWithBrushes();
		EnableMouseEventHandler();
	}

	/// <summary>
	/// Delays the tooltip removal by starting the timer instead of removing the tooltip at once.
	/// </summary>
	void RemoveExtraFigureFromCanvasAsync()
	{
		if(timer == null)
		{
			timer = new DispatcherTimer();
			timer.Tick += (a, b) =>
			{
				RemoveExtraFigureFromCanvas();
			};
			// A TimeSpan of 0 hours, 0 minutes and 10 seconds, so the tooltip lingers for ten
			// seconds after the pointer leaves.
			timer.Interval = new TimeSpan(0, 0, 10);
		}
		timer.Start();
	}

	void RemoveExtraFigureFromCanvas()
	{
		// Stops the timer first, so a pending tick does not run again after this removal.
		if (Canvas.Children.Count > 0)
		{
			if (timer != null && timer.IsEnabled)
			{
				timer.Stop();
			}
			// Removes every tooltip of this type from the canvas, including those added by other
			// figures. After a removal i is decremented because the next child shifts into slot i.
			// For example, with tooltips at indexes 3 and 4, removing index 3 moves the other one
			// to 3, which is checked again.
			for (int i = 0; i < Canvas.Children.Count; i++)
			{
				if (Canvas.Children[i] is SlopeStabilityCriticalSurfaceToolTip)
				{
					Canvas.Children.Remove(Canvas.Children[i]);
					i--;
				}
			}
		}
	}
	/// <summary>
	/// Distructor
	/// </summary>
	public new void Destroy()
	{
		base.Destroy();
	}
	/// <summary>
	/// Mouse enter on figure event
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected override void MouseEnter(object sender, MouseEventArgs e)
	{
		base.MouseEnter(sender, e);
	}
	/// <summary>
	/// Mouse leave on figure event
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected override void MouseLeave(object sender, MouseEventArgs e)
	{
		base.MouseLeave(sender, e);
	}
	/// <summary>
	/// Event click figure
	/// </summary>
	protected override void SingleClick()
	{
		base.SingleClick();
		// The linked drawing object, when present, recalculates after the base click handling.
		if (DrawingObject != null)
		{
			DrawingObject.Recalculate();
		}
	}
	/// <summary>
	/// Event unselect figure
	/// </summary>
	protected override void Unselect()
	{
		base.Unselect();
		if (DrawingObject != null)
		{
			DrawingObject.Recalculate();
		}
	}
	/// <summary>
	/// Event double click on figure
	/// </summary>
	protected override void DoubleClick()
	{
	}
	/// <summary>
	/// Recalculate drawing object
	/// </summary>
	public override void Recalculate()
	{
		(ShapeList[0] as Polyline).Points = new PointCollection();
		// The first slice adds its start and end points, and each later slice adds only its end
		// point, because its start matches the previous end. For example, slices (0,0)-(1,-1) and
		// (1,-1)-(2,-1.5) give three points. A screen point already in the collection is not added
		// a second time.
		for (int i = 0; i < SliceProperties.Count; i++)
		{
			if (i == 0)
			{
				ParatiePlusModel.Model.PointXZ pPxInizio = new(SliceProperties[i].X_Initial_CS.Value.Value, SliceProperties[i].Z_Initial_CS.Value.Value);
				ParatiePlusModel.Model.PointXZ pPxFine = new(SliceProperties[i].X_Final_CS.Value.Value, SliceProperties[i].Z_Final_CS.Value.Value);
				if (!(ShapeList[0] as Polyline).Points.Contains(this.GeometryInfo.PointXZPtoPointS(pPxInizio)))
				{
					(ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pPxInizio));
				}

				if (!(ShapeList[0] as Polyline).Points.Contains(this.GeometryInfo.PointXZPtoPointS(pPxFine)))
				{
					(ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pPxFine));
				}
			}
			else
			{
				// Punto finale
				ParatiePlusModel.Model.PointXZ pPtemporaneo = new(SliceProperties[i].X_Final_CS.Value.Value, SliceProperties[i].Z_Final_CS.Value.Value);
				if (!(ShapeList[0] as Polyline).Points.Contains(this.GeometryInfo.PointXZPtoPointS(pPtemporaneo)))
				{
					(ShapeList[0] as Polyline).Points.Add(this.GeometryInfo.PointXZPtoPointS(pPtemporaneo));
				}
			}
		}
	}
}
