/*
 * Reinforcement data: a cage holds longitudinal segments, each placed by a starting quote and a
 * length and holding left, right and generic rebar lists plus shear reinforcement. Rebar derives
 * steel areas from its RebarDiameter, which defines its own equality and operators. Lists and
 * lengths are created in the parameterless constructors, and the id constructors chain to them, so
 * a new object can be filled without null checks.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ParatiePlusModel.Model.ModelObject
{
    public class LongitudinalReinforcement : BaseModelObject, IDeserializationCallback
    {
        private MyBool _isVisible;
        private bool? _showVisible;
        /// <summary>
        /// Starts at quote zero with zero length and empty lists; the id constructor chains here so
        /// both paths get the same defaults.
        /// </summary>
        public LongitudinalReinforcement()
        {
            StartingQuote = new PhysicalLength(0);
            Length = new PhysicalLength(0);
            LeftRebars = new List<Rebar>();
            RightRebars = new List<Rebar>();
            GenericRebars = new List<Rebar>();
            ShearReinforcementsList = new List<ShearReinforcement>();
        }
        
        public LongitudinalReinforcement(int id) : this()
        {
            Id = id;
        }
        
        public PhysicalLength Length { get; set; }
        public PhysicalLength StartingQuote { get; set; }
        public List<Rebar> LeftRebars { get; set; }
        public List<Rebar> RightRebars { get; set; }
        public List<Rebar> GenericRebars { get; set; }
        public List<ShearReinforcement> ShearReinforcementsList { get; set; }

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
            // After deserialization the stored value is replaced by Show.ShowVisible.
            _showVisible = Show.ShowVisible;
        }
    }

    public class Rebar : BaseModelObject
    {
        /// <summary>
        /// Area of one circular bar, pi times d squared over 4; for d = 0.02 it is 0.02 × 0.02 ×
        /// 3.1416 / 4 ≈ 0.000314. Both Diameter and its Diameter length must be set.
        /// </summary>
        public PhysicalArea CrossSectionAreaSingleBar()
        {
            return new PhysicalArea(Diameter.Diameter.Value.Value * Diameter.Diameter.Value * Math.PI / 4);
        }

        public PhysicalArea CrossSectionAreaRebars()
        {
            // Total area of the BarNumber identical bars in this group, built on the single-bar
            // area above.
            return new PhysicalArea(CrossSectionAreaSingleBar() * BarNumber);
        }

        public Rebar() : base()
        {
        }

        public RebarDiameter Diameter { get; set; }
        public int BarNumber { get; set; }
        public PhysicalLength DistanceFromBorder { get; set; }
        public PhysicalLength Xcoo { get; set; }
        public PhysicalLength Ycoo { get; set; }
    }

    public class RebarDiameter : BaseModelObject
    {
        public RebarDiameter() : base()
        {
        }

        public RebarDiameter(int id) : base()
        {
            Id = id;
        }

        public string Name { get; set; }
        public PhysicalLength Diameter { get; set; }

        public override bool Equals(object obj)
        {
            // Equal only when Id and Name match and this Diameter is set and matches by content;
            // with a null Diameter on this side the result is false, even when compared with
            // itself.
            var x = obj as RebarDiameter;
            if (x == null)
                return false;

            if (x.Id == this.Id && x.Name == this.Name && this.Diameter != null && this.Diameter.EqualsByContent(x.Diameter, false))
                return true;

            return false;
        }

        public static bool operator ==(RebarDiameter a, RebarDiameter b)
        {
            // Casting to object makes these reference null checks instead of calls back into this
            // operator, which would recurse.
            if ((((object)a == null) && ((object)b != null)) || ((object)b == null && ((object)a != null)))
            {
                return false;
            }
            if (((object)a == null && (object)b == null))
            {
                return true;
            }
            // Once both sides are present only Diameter decides, through PhysicalLength's
            // inequality; Id and Name play no part here, unlike in Equals.
            if (a.Diameter != b.Diameter)
                return false;
            return true;
        }

        public static bool operator !=(RebarDiameter a, RebarDiameter b)
        {
            // Mirror of ==: the same null cases inverted, then Diameter alone decides.
            if ((((object)a == null) && ((object)b != null)) || ((object)b == null && ((object)a != null)))
            {
                return true;
            }
            if (((object)a == null && (object)b == null))
            {
                return false;
            }
            if (a.Diameter == b.Diameter)
                return false;
            return true;
        }
        public override int GetHashCode()
        {
            // The int hash is the Id itself, which agrees with Equals, since Equals also requires
            // equal Ids.
            return this.Id.GetHashCode();
        }
    }

    public class ReinforcementCage : BaseModelObject
    {
        /// <summary>
        /// A new cage starts with an empty segment list; SegmentLength stays unset until assigned.
        /// </summary>
        public ReinforcementCage() : base()
        {
            LongitudinalReinforcements = new List<LongitudinalReinforcement>();
        }
        
        public ReinforcementCage(int id) : this()
        {
            Id = id;
        }
        
        public List<LongitudinalReinforcement> LongitudinalReinforcements { get; set; }
        public PhysicalLength SegmentLength { get; set; }
    }
}
