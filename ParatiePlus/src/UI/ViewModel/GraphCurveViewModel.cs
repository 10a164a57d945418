/*
 * Holds the bindable data for drawing one curve: its points, a start point, a stroke brush and a
 * thickness. The constructor fills in defaults so a bound view has something to render before any
 * real data arrives.
 */
using log4net;
using System.Windows;
using System.Windows.Media;

namespace ParatiePlus.UI.ViewModel
{
    public class GraphCurveViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GraphCurveViewModel));

        /// <summary>
        /// Represent the final Curve points
        /// </summary>
        public const string PointsPropertyName = "Points";
        /// <summary>
        /// Replaced as a whole through the Points setter; changing items inside the collection does
        /// not go through Set.
        /// </summary>
        private PointCollection _points;

        public const string StartPointPropertyName = "StartPoint";
        private Point _startPoint;

        public const string BrushPropertyName = "Brush";
        private SolidColorBrush _brush;

        public const string ThicknessPropertyName = "Thickness";
        private int _thickness;


        /// <summary>
        /// Writes the fields directly, so no change notifications are raised during construction.
        /// The defaults are five fixed points, a start point at the origin, a black brush and a
        /// thickness of 1.
        /// </summary>
        public GraphCurveViewModel()
        {
            PointCollection _pol = new PointCollection();
            _pol.Add(new Point(50, 50));
            _pol.Add(new Point(100, 200));
            _pol.Add(new Point(200, 400));
            _pol.Add(new Point(300, 100));
            _pol.Add(new Point(400, 200));

            this._points = _pol;
            this._startPoint = new Point(0, 0);
            this._brush = new SolidColorBrush(Colors.Black);
            this._thickness = 1;
        }


        public PointCollection Points
        {
            get
            {
                return this._points;
            }
            set
            {
                // Every setter in this class passes true as the last argument of Set, unlike the
                // setters in the catalog dialog view model, which pass false.
                this.Set<PointCollection>(PointsPropertyName, ref this._points, value, true);
            }
        }
        public Point StartPoint
        {
            get
            {
                return this._startPoint;
            }
            set
            {
                this.Set<Point>(StartPointPropertyName, ref this._startPoint, value, true);
            }
        }

        public SolidColorBrush Brush
        {
            get
            {
                return this._brush;
            }
            set
            {
                this.Set<SolidColorBrush>(BrushPropertyName, ref this._brush, value, true);
            }
        }
        public int Thickness
        {
            get
            {
                return this._thickness;
            }
            set
            {
                this.Set<int>(ThicknessPropertyName, ref this._thickness, value, true);
            }
        }


    }
}
