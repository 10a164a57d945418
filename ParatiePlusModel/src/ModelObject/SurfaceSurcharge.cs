/*
 * Surcharge strip on the surface from StartX to EndX with start and end pressures, limits, a
 * resultant and a dispersion angle, optionally tied to a wall or applied to both walls. New
 * instances get a dispersion angle of 45, a quota of 0, PlaceAnyWay true and IsLiveLoad false,
 * while positions and pressures stay unset. Display flags default on first read and are refreshed
 * after deserialization.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class SurfaceSurcharge : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;
        public SurfaceSurcharge()
        {
            DispersionAngle = new PhysicalAngle(45);
            Quota = new PhysicalLength(0);
            PlaceAnyWay = true;
            IsLiveLoad = false;
        }

        public SurfaceSurcharge(int id) : this()
        {
            // Chains to the parameterless constructor so the defaults above apply here too.
            Id = id;
        }

        public string Name { get; set; }
        public PhysicalLength StartX { get; set; }
        public bool PlaceAnyWay { get; set; }
        public bool Concentrated { get; set; }
        public PhysicalLength EndX { get; set; }
        public PhysicalLength Quota { get; set; }
        public PhysicalLength RightLimit { get; set; }
        public PhysicalLength RightLimitPoint { get; set; }
        public PhysicalLength LeftLimit { get; set; }
        public PhysicalPressure StartPressure { get; set; }
        public PhysicalPressure EndPressure { get; set; }
        public PhysicalLoad Resultant { get; set; }
        public PhysicalAngle DispersionAngle { get; set; }
        public bool IsLiveLoad { get; set; }
        public MyBool IsVisible
        {
            get
            {
                // The first read stores a true flag, so the getter never returns null.
                if (_isVisible is null)
                {
                    _isVisible = new MyBool(true);
                }
                return _isVisible;
            }
            set => _isVisible = value;
        }

        public bool? ShowVisible
        {
            get
            {
                // An unset value is taken from Show.ShowVisible on first read.
                if (!_showVisible.HasValue)
                {
                    _showVisible = Show.ShowVisible;
                }
                return _showVisible;
            }
            set => _showVisible = value;
        }

        public void OnDeserialization(object sender)
        {
            // Runs after deserialization and replaces any restored value with Show.ShowVisible.
            _showVisible = Show.ShowVisible;
        }

        public Wall Wall { get; set; }
        public bool ApplytoBothWalls { get; set; }

        public override string ToString()
        {
            // base.ToString is object's and gives the full type name; a null Name prints as empty.
            return "[SurfaceSurcharge - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }

}
