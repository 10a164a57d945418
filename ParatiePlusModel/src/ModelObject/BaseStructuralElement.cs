/*
 * Holds the state shared by every structural element placed along a wall: name, position, angle,
 * spacing, prestress and visibility. The KnownType list lets a data contract serializer read and
 * write each listed subclass through a BaseStructuralElement reference. X follows the attached
 * Wall's X whenever a Wall is set. SetNextFreeZ moves Z down in fixed steps until no other element
 * of the same concrete type, on a wall with equal placement, sits at that elevation. ShowVisible
 * takes its first value from Show.ShowVisible and is reset from it after deserialization.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    [KnownType(typeof(WallElement))]
    [KnownType(typeof(CombinedWallElement))]
    [KnownType(typeof(TieBack))]
    [KnownType(typeof(Strut))]
    [KnownType(typeof(Slab))]
    [KnownType(typeof(Raker))]
    [KnownType(typeof(Spring))]
    [KnownType(typeof(FixedSupport))]
    [KnownType(typeof(AnnularRing))]
    [KnownType(typeof(Waler))]
    [KnownType(typeof(SlipRestraint))]
    [KnownType(typeof(Geogrid))]
    [KnownType(typeof(Geopile))]
    public class BaseStructuralElement : BaseModelObject, IDeserializationCallback
    {
        public BaseStructuralElement() : base() {
            // New elements start as not connected to a slave node; the id constructor chains here
            // so both paths get this default.
            this.IsConnectedToSlaveNode = false;
        }

        public BaseStructuralElement(int id) : this() {
            this.Id = id;
        }

        public string Name { get; set; }

        [RecurseBlock]
        private PhysicalLength _X;
        /// <summary>
        /// While a Wall is attached, the getter copies Wall.X into _X and the setter ignores
        /// assignments, so X stays aligned with the wall; the cached _X is kept for when no wall is
        /// set.
        /// </summary>
        public PhysicalLength X
        {
            get {
                if (this.Wall != null)
                    _X = this.Wall.X;
                return _X;
            }
            set {
                if (this.Wall == null)
                    _X = value;
            }
        }

        public PhysicalLength Z { get; set; }

        public PhysicalAngle Angle { get; set; }

        public PhysicalLength HorizontalSpacing { get; set; }

        public PhysicalForce PreStress { get; set; }

        public bool IsConnectedToSlaveNode { get; set; }

        public Wall Wall { get; set; }

        private MyBool _isVisible;
        public MyBool IsVisible
        {
            get {
                // A null or never-set value becomes visible (true) on first read, so callers never
                // see null.
                if (_isVisible == null)
                    _isVisible = new MyBool(true);
                return _isVisible;
            }
            set { _isVisible = value; }
        }

        private bool? _showVisible;
        public bool? ShowVisible
        {
            get {
                if (!_showVisible.HasValue)
                    _showVisible = Show.ShowVisible;
                return _showVisible;
            }
            set { _showVisible = value; }
        }

        /// <summary>
        /// Returns without change when no Wall is attached; otherwise every element in the list
        /// must have a Wall and a Z with a value.
        /// </summary>
        public void SetNextFreeZ(List<BaseStructuralElement> elements, double passPerElement) {

            if (this.Wall == null)
                return;

            // Only elements of exactly the same runtime type count as occupying a position, so a
            // strut and a tie-back may share a Z.
            elements = elements.Where(x => x.GetType() == this.GetType()).ToList();

            var freePosition = Z.Value.Value;
            var flag = true;

            // Example: Z is -2, passPerElement is 0.5, and same-type elements on a wall with equal
            // placement sit at -2 and -2.5; the loop tests -2, then -2.5, then stops at -3.
            // Matching uses exact double equality, and if this element is in the list its own Z
            // counts as taken.
            while (flag) {
                flag = elements.Any(x => x.Wall.WallPlacement.Equals(this.Wall.WallPlacement) && x.Z.Value.Value == freePosition);
                if (flag)
                    freePosition = freePosition - passPerElement;
            }

            this.Z = new PhysicalLength(freePosition);
        }

        public void OnDeserialization(object sender)
        {
            // Any stored ShowVisible value is overwritten with the current Show.ShowVisible once
            // deserialization completes.
            _showVisible = Show.ShowVisible;
        }
    }
}
