/*
 * Describes a well point or well by its elevations, width, position, outflow and flags, with the
 * same lazily filled visibility pair as Surcharges: IsVisible defaults to a true MyBool and
 * ShowVisible is drawn from Show.ShowVisible.
 */
using System;
using System.Runtime.Serialization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class WellPoint : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;

        /// <summary>
        /// Sets nothing, so all quantities and Name start null and both Boolean flags false.
        /// </summary>
        public WellPoint()
        {
        }

        /// <summary>
        /// Generator using Id
        /// </summary>
        /// <param name="id"></param>
        public WellPoint(Int32 id)
            : this()
        {
            Id = id;
        }

        public PhysicalLength TopElevation { get; set; }
        public PhysicalLength BottomElevation { get; set; }
        public PhysicalLength WaterElevation { get; set; }
        public PhysicalLength Width { get; set; }
        public String Name { get; set; }
        public PhysicalLength X { get; set; }
        public PhysicalLength Z { get; set; }
        public PhysicalFlowPerUnit Outflow { get; set; }
        public Boolean IsEnabled { get; set; }
        public Boolean IsWellPoint { get; set; }

        public MyBool IsVisible
        {
            get
            {
                // Null means visible: the getter replaces it with a new MyBool(true).
                if (_isVisible == null)
                {
                    _isVisible = new MyBool(true);
                }
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }

        public Boolean? ShowVisible
        {
            get
            {
                // Caches Show.ShowVisible on the first read while unset; assigning null makes the
                // next read fetch it again.
                if (!_showVisible.HasValue)
                {
                    _showVisible = Show.ShowVisible;
                }
                return _showVisible;
            }
            set
            {
                _showVisible = value;
            }
        }

        /// <summary>
        /// Replaces the deserialized ShowVisible value with the current Show.ShowVisible.
        /// </summary>
        public void OnDeserialization(Object sender)
        {
            _showVisible = Show.ShowVisible;
        }

    }
}
