/*
 * Stores uphill and downhill surcharge pressures with their elevations on the left and right
 * sides, plus two visibility flags that are filled lazily. IsVisible defaults to a true MyBool,
 * and ShowVisible takes Show.ShowVisible until it is set and is refreshed from it after
 * deserialization.
 */
using System;
using System.Runtime.Serialization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Surcharges : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;

        /// <summary>
        /// Creates all eight quantities with their default constructors so none is null;
        /// IncludeSurcharges stays false.
        /// </summary>
        public Surcharges()
        {
            UphillElevationLeft = new PhysicalLength();
            UphillSurchargeLeft = new PhysicalPressure();
            DownhillElevationLeft = new PhysicalLength();
            DownhillSurchargeLeft = new PhysicalPressure();
            UphillElevationRight = new PhysicalLength();
            UphillSurchargeRight = new PhysicalPressure();
            DownhillElevationRight = new PhysicalLength();
            DownhillSurchargeRight = new PhysicalPressure();
        }

        public Surcharges(Int32 id)
            : this()
        {
            Id = id;
        }

        public bool IncludeSurcharges { get; set; }
        public PhysicalLength UphillElevationLeft { get; set; }
        public PhysicalPressure UphillSurchargeLeft { get; set; }
        public PhysicalLength DownhillElevationLeft { get; set; }
        public PhysicalPressure DownhillSurchargeLeft { get; set; }
        public PhysicalLength UphillElevationRight { get; set; }
        public PhysicalPressure UphillSurchargeRight { get; set; }
        public PhysicalLength DownhillElevationRight { get; set; }
        public PhysicalPressure DownhillSurchargeRight { get; set; }

        public MyBool IsVisible
        {
            get
            {
                // A null backing field, whether never set or set to null, yields a new
                // MyBool(true) on the next read.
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
                // Takes Show.ShowVisible only while unset and keeps it, so later changes to Show
                // don't show through until the property is set to null again.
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
        /// Runs after deserialization and overwrites any stored value with the current
        /// Show.ShowVisible.
        /// </summary>
        public void OnDeserialization(Object sender)
        {
            _showVisible = Show.ShowVisible;
        }


    }
}
