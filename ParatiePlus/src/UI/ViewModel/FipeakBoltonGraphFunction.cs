/*
 * Holds one named, colored series of chart points with its unit of measure, plus a flag marking
 * whether the series is a mouse function.
 */
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ParatiePlus.UI.ViewModel
{
    public class FipeakBoltonGraphFunction
    {

        public string Name { get; set; }
        public PointCollection Points { get; set; }
        public Color Color { get; set; }
        public string Uom { get; set; }




        private bool _isMouseFunction;

        public bool IsMouseFunction
        {
            get { return _isMouseFunction; }
            set { _isMouseFunction = value; }
        }

        /// <summary>
        /// Leaves every property at its default, so Name, Points and Uom stay null until set.
        /// </summary>
        public FipeakBoltonGraphFunction()
        {
        }

        public FipeakBoltonGraphFunction(string name, Color color, PointCollection points, string uom, bool isMouseFunction)
        {
            Name = name;
            Color = color;
            Points = points;
            Uom = uom;
            IsMouseFunction = isMouseFunction;
        }

        /// <summary>
        /// A Name of "Shear" gives "[FipeakBoltonGraphFunction: Shear]", and a null Name leaves the
        /// text after the colon empty.
        /// </summary>
        public override string ToString()
        {
            return "[FipeakBoltonGraphFunction: " + this.Name + "]";
        }
    }
}
