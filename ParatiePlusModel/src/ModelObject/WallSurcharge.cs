/*
 * Surcharge on a wall between LowerElevation and a top elevation, with a pressure at each end plus
 * permanence, live-load and slave-node flags. TopElevation is another name for Elevation, so both
 * read and write one stored value. Display flags default on first read and take Show.ShowVisible
 * again after deserialization.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class WallSurcharge : BaseModelObject, IBaseLoadOnWall, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;
        public WallSurcharge()
        {
        }

        public WallSurcharge(int id) : this()
        {
            Id = id;
        }

        public string Name { get; set; }
        public Wall Wall { get; set; }
        public PhysicalLength LowerElevation { get; set; }
        public PhysicalLength Elevation { get; set; }
        [RecurseBlock]
        public PhysicalLength TopElevation
        {
            get
            {
                // Alias: reading or setting TopElevation goes to Elevation, the same property name
                // that the other wall loads here carry.
                return Elevation;
            }

            set
            {
                Elevation = value;
            }
        }
        public PhysicalPressure SurchargeAtTopElevation { get; set; }
        public PhysicalPressure SurchargeAtLowerElevation { get; set; }
        public bool IsLoadPermanent { get; set; }
        public bool IsLiveLoad { get; set; }
        public MyBool IsVisible
        {
            get
            {
                if (_isVisible is null)
                {
                    // The first read stores a true flag, so the getter never returns null.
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
                if (!_showVisible.HasValue)
                {
                    // An unset value is taken from Show.ShowVisible on first read.
                    _showVisible = Show.ShowVisible;
                }
                return _showVisible;
            }
            set => _showVisible = value;
        }

        public bool IsConnectedToSlaveNode { get; set; }

        public void OnDeserialization(object sender)
        {
            // Runs after deserialization and replaces any restored value with Show.ShowVisible.
            _showVisible = Show.ShowVisible;
        }


        public override string ToString()
        {
            // base.ToString is object's and gives the full type name, e.g. "[WallSurcharge -
            // Name:S1 obj:ParatiePlusModel.Model.ModelObject.WallSurcharge]".
            return "[WallSurcharge - Name:" + Name + " obj:" + base.ToString() + "]";
        }
    }
}
