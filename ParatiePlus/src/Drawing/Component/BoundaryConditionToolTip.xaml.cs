/*
 * Holds the total and excess pressure values for a boundary-condition tooltip. The constructor
 * stores both values before InitializeComponent builds the XAML content.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;
namespace ParatiePlus.Drawing.Component
{
  /// <summary>
  /// Logica di interazione per BoundaryConditionToolTip.xaml
  /// </summary>
  public partial class BoundaryConditionToolTip : Canvas
  {
    private double? _excessPressure;
    private double? _totalPressure;
    public BoundaryConditionToolTip(double? totalPressure, double? excessPressure)
    {
      this.TotalPressure = totalPressure;
      this.ExcessPressure = excessPressure;
      InitializeComponent();
    }
    public double? ExcessPressure
    {
      get
      {
        return _excessPressure;
      }
      set
      {
        // Both pressure setters ignore null, so an earlier value stays in place. A null
        // constructor argument leaves the field at its default of null.
        if (value != null)
        {
          _excessPressure = value;
        }
      }
    }
    public double? TotalPressure
    {
      get
      {
        return _totalPressure;
      }
      set
      {
        if (value != null)
        {
          _totalPressure = value;
        }
      }
    }
  }
}
