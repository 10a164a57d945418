/*
 * Stirrup data along a segment, starting with zero length, start and step, a cover of 0.05 and a
 * stirrup count of 2. It offers the area of one bar, the number of links from length and step, and
 * a content comparison that notices edits to an object with the same Id.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatiePlusModel.Model.ModelObject
{
    public class ShearReinforcement : BaseModelObject
    {
        public ShearReinforcement() : base()
        {
            StartingQuote = new PhysicalLength(0);
            Length = new PhysicalLength(0);
            Step = new PhysicalLength(0);
            Cover = new PhysicalLength(0.05);
            StirrupsNumber = 2;
        }
        
        public ShearReinforcement(int id) : this()
        {
            Id = id;
        }
        
        public PhysicalArea CrossSectionAreaSingleBar()
        {
            // Circle area pi d squared over 4, computed as in Rebar; Diameter and its length must
            // be set.
            return new PhysicalArea(Diameter.Diameter.Value.Value * Diameter.Diameter.Value * Math.PI / 4);
        }

        public int NoOflinks()
        {
            // One link at each end of every step: Length 2.5 and Step 0.5 give 5 spacings, so 6
            // links. The quotient is truncated, so 2.7 / 0.5 = 5.4 also gives 6. Step must be
            // non-zero, and a new object starts with Step 0.
            return (int)(Length.Value / Step.Value) + 1;
        }

        public PhysicalLength Length { get; set; }
        public PhysicalLength StartingQuote { get; set; }
        public PhysicalLength Step { get; set; }
        public PhysicalLength Cover { get; set; }
        public RebarDiameter Diameter { get; set; }
        public double StirrupsNumber { get; set; }
        public SteelRebarMaterial Material { get; set; }

        /// <summary>
        /// Compares the Id, the lengths, the stirrup count, and the diameter and material by their
        /// Ids, so an edited copy with the same Id no longer matches.
        /// </summary>
        public bool EqualsByContent(ShearReinforcement otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (this.Id != otherObject.Id)
            {
                return false;
            }

            // This object's four lengths must be set, since their EqualsByContent is called on
            // them.
            if (!Length.EqualsByContent(otherObject.Length) || !StartingQuote.EqualsByContent(otherObject.StartingQuote) || !Step.EqualsByContent(otherObject.Step)
                || !Cover.EqualsByContent(otherObject.Cover) || StirrupsNumber != otherObject.StirrupsNumber)
            {
                return false;
            }

            // Null-safe Id check: both references null counts as a match, one null against a set
            // reference does not.
            if (Diameter?.Id != otherObject.Diameter?.Id || Material?.Id != otherObject.Material?.Id)
            {
                return false;
            }

            return true;
        }
    }
}
