/*
 * Holds one drawable curve: a name, a WPF color, a WPF point collection and a unit-of-measure
 * string, plus the IsMouseFunction flag, which is false unless set. The full constructor copies
 * its five arguments into these properties.
 */
using System.Windows.Media;

namespace ParatiePlus.UI.ViewModel
{
    public class AlfaCorrelationGraphFunction
    {
        private bool _isMouseFunction = false;

        public string Name { get; set; }

        public PointCollection Points { get; set; }

        public Color Color { get; set; }

        public string Uom { get; set; }

        public bool IsMouseFunction
        {
            get { return _isMouseFunction; }
            set { _isMouseFunction = value; }
        }

        public AlfaCorrelationGraphFunction()
        {
        }

        public AlfaCorrelationGraphFunction(string name, Color color, PointCollection points, string uom, bool isMouseFunction)
        {
            Name = name;
            Color = color;
            Points = points;
            Uom = uom;
            IsMouseFunction = isMouseFunction;
        }

        /// <summary>
        /// Shows only the name, so two curves with the same name print alike.
        /// </summary>
        public override string ToString()
        {
            return "[AlfaCorrelationGraphFunction: " + this.Name + "]";
        }
    }
}
