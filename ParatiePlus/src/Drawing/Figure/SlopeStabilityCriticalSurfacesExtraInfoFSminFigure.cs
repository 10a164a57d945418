using QuaveVia;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure;
/// <summary>
/// Places one label per slope stability result at the critical surface point, showing that result's
/// safety factor.
/// </summary>
public class SlopeStabilityCriticalSurfacesExtraInfoFSminFigure : BaseFigure
{
	readonly List<SlopeStabilityResults> Results;
	// Lista di label per le diverse superfici critiche
	readonly List<Label> TextList;
	/// <summary>
	/// class constructor
	/// </summary>
	public SlopeStabilityCriticalSurfacesExtraInfoFSminFigure() : base()
	{
	}
	/// <summary>
	/// class constructor
	/// </summary>
	/// <param name="geometryInfo"></param>
	/// <param name="canvas"></param>
	/// <param name="results"></param>
	public SlopeStabilityCriticalSurfacesExtraInfoFSminFigure(ParatiePlus.Drawing.Util.GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, System.Collections.Generic.List<QuaveVia.SlopeStabilityResults> results)
		: this()
	{
		this.GeometryInfo = geometryInfo;
		this.Canvas = canvas;
		Results = results;
		TextList = new List<Label>();
		// One label is created for each result, so TextList and Results stay index-aligned;
		// Recalculate relies on this and reads Results[i] for TextList[i].
		foreach (var _ in results)
		{
			Label label = new()
			{
			};
			ParatiePlus.Util.FontManager.ApplyResultGridFont(label);
			label.Foreground = Brushes.Black;
			TextList.Add(label);
			// Labels are added to the canvas once here; Recalculate only moves them and changes
			// their content, it never adds or removes them.
			Canvas.Children.Add(label);
		}
	}
	/// <summary>
	/// Distructor
	/// </summary>
	public new void Destroy()
	{
		if (TextList != null)
		{
			foreach (Label label in TextList)
			{
				Canvas.Children.Remove(label);
			}
			TextList.Clear();
		}
		base.Destroy();
	}
	/// <summary>
	/// Mouse enter on figure event
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected override void MouseEnter(object sender, MouseEventArgs e)
	{
	}
	/// <summary>
	/// Mouse leave on figure event
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected override void MouseLeave(object sender, MouseEventArgs e)
	{
	}
	/// <summary>
	/// Event click figure
	/// </summary>
	protected override void SingleClick()
	{
	}
	/// <summary>
	/// Event unselect figure
	/// </summary>
	protected override void Unselect()
	{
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
		for (int i = 0; i < TextList.Count; i++)
		{
			Label label = TextList[i];
			label.Content = Results[i].FS.Value.Value.ToString();
			label.MinWidth = 30;
			label.MaxWidth = 400;
			label.Height = 30;
			// UpdateLayout is called before positioning so the label is measured with the new
			// content and size limits.
			label.UpdateLayout();
			System.Windows.Point centroidOfSlopeSurface = this.GeometryInfo.PointXZPtoPointS(new ParatiePlusModel.Model.PointXZ(Results[i].CriticalSurface.Item1.Value.Value, Results[i].CriticalSurface.Item2.Value.Value));
			// The 10 pixel offset puts the label's top left corner slightly up and left of the
			// mapped point.
			Canvas.SetLeft(label, centroidOfSlopeSurface.X - 10);
			Canvas.SetTop(label, centroidOfSlopeSurface.Y - 10);
		}
	}
}
