/*
 * Holds one named, coloured graph curve for WPF drawing: its points, a unit-of-measure label and a
 * flag for the mouse function, all as plain settable properties with no checks.
 */
using System.Windows.Media;

namespace ParatiePlus.UI.ViewModel;

public class AdmittableDisplacementGraphFunction
{
    public string Name {  get; set; }
    public PointCollection Points { get; set; }
    public Color Color { get; set; }
    public string Uom { get; set; }

    bool _isMouseFunction;
    public bool IsMouseFunction
    {
        get { return _isMouseFunction; }
        set { _isMouseFunction = value; }
    }

    public AdmittableDisplacementGraphFunction()
    {

    }

    public AdmittableDisplacementGraphFunction(
        string name,
        Color color,
        PointCollection points,
        string uom,
        bool isMouseFunction)
    {
        Name = name;
        Color = color;
        Points = points;
        Uom = uom;
        IsMouseFunction = isMouseFunction;
    }

    /// <summary>
    /// The label uses only Name, and a null Name prints as empty inside the brackets.
    /// </summary>
    public override string ToString()
    {
        return $"[AdmittableDisplacementGraphFunction: {Name}]";
    }
}
