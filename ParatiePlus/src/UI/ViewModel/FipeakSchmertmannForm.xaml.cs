/*
 * Holds one named, coloured series of points with a unit-of-measure string and a boolean flag, as
 * a plain data holder; the full constructor only copies references, so the PointCollection it is
 * given is the same object the caller keeps.
 */
using System.Windows.Media;

namespace ParatiePlus.UI.ViewModel
{
    public class FipeakSchmertmannGraphFunction
    {
        #region Fields
        private bool _isMouseFunction;
        #endregion

        public string Name { get; set; }

        public PointCollection Points { get; set; }

        public Color Color { get; set; }

        public string Uom { get; set; }

        public bool IsMouseFunction
        {
            get { return _isMouseFunction; }
            set { _isMouseFunction = value; }
        }

        #region Constructors

        public FipeakSchmertmannGraphFunction()
        {

        }

        public FipeakSchmertmannGraphFunction(string name, Color color, PointCollection points, string uom, bool isMouseFunction)
        {
            this.Name = name;
            this.Color = color;
            this.Points = points;
            this.Uom = uom;
            this.IsMouseFunction = isMouseFunction;
        }
        #endregion

        /// <summary>
        /// Gives the class name and Name, e.g. "[FipeakSchmertmannGraphFunction: Curve A]"; a null
        /// Name leaves the part after the colon empty.
        /// </summary>
        public override string ToString()
        {
            return $"[{nameof(FipeakSchmertmannGraphFunction)}: {Name}]";
        }
    }
}
