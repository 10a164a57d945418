/*
 * Holds one named curve for a graph: its WPF points, display color, Uom string and a
 * mouse-function flag, all stored as given without checks.
 */
using System.Windows.Media;

namespace ParatiePlus.UI.ViewModel
{
    public class DrvsN60GraphFunction
    {
        private bool _isMouseFunction;
        public string Name { get;set; }
        public PointCollection Points { get; set; }
        public Color Color { get; set; }
        public string Uom { get; set; }
        public bool IsMouseFunction
        {
            get { return _isMouseFunction; }
            set { _isMouseFunction = value; }
        }

        /// <summary>
        /// Leaves Name, Points and Uom null and Color at its default until set.
        /// </summary>
        public DrvsN60GraphFunction() {}

       
        public DrvsN60GraphFunction(string name,Color color, PointCollection points,string uom, bool isMouseFunction)
        {
            Name = name;
            Color = color;
            Points = points;
            Uom = uom;
            IsMouseFunction = isMouseFunction;
        }
        public override string ToString()
        {
            // A null Name concatenates as empty, giving "[DrvsN60GraphFunction: ]".
            return "[DrvsN60GraphFunction: " + Name + "]";
        }
    }
}
