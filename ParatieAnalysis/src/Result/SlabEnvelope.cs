/*
 * Builds, for each wall and slab element, an envelope of slab forces from successive output
 * entries. Both Get methods create their dictionaries and entries on demand, and
 * SlabEnvelopeBySlab.UpdateEnvelope keeps the running envelope.
 */
using ParatieAnalysis.Utils;
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    /// <summary>
    /// Keyed by element id and reached through SlabEnvelope.GetByWall.
    /// </summary>
    public class SlabEnvelopeByWall
    {
        private Dictionary<int, SlabEnvelopeBySlab> _dictionary; //Element

        public SlabEnvelopeBySlab GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SlabEnvelopeBySlab>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new SlabEnvelopeBySlab());
            }
            return _dictionary[elementId];
        }
    }

    public class SlabEnvelopeBySlab
    {
        /// <summary>
        /// Holds the first entry passed in, and later updates write into that same object, so the
        /// caller's first entry changes as the envelope grows.
        /// </summary>
        public Output.Entry SlabEnvelope { set; get; }

        public void Clear()
        {
            this.SlabEnvelope = null;
        }

        /// <summary>
        /// Each of the five quantities is compared on its own: Axial, Shear_a, Shear_b, Moment_a
        /// and Moment_b are each replaced when the new parsed value is strictly larger in
        /// magnitude. The envelope can therefore mix fields from different entries, while any other
        /// fields keep the first entry's values. Example: stored Axial 10 and Moment_a -3, with
        /// incoming Axial -4 and Moment_a 7, give Axial 10 and Moment_a 7. Null input is ignored.
        /// </summary>
        public void UpdateEnvelope(Output.Entry original)
        {
            if (original != null)
            {
                if (this.SlabEnvelope == null)
                {
                    this.SlabEnvelope = original;
                }
                else
                {

                    // The stored values stay strings; the conversion is only used for the
                    // comparison.
                    double originalAxial = Conversion.StringToDouble(original.Axial);
                    double baseAxial = Conversion.StringToDouble(this.SlabEnvelope.Axial);
                    if (Math.Abs(originalAxial) > Math.Abs(baseAxial))
                    {
                        this.SlabEnvelope.Axial = original.Axial;
                    }

                    double originalShear_a = Conversion.StringToDouble(original.Shear_a);
                    double baseShear_a = Conversion.StringToDouble(this.SlabEnvelope.Shear_a);
                    if (Math.Abs(originalShear_a) > Math.Abs(baseShear_a))
                    {
                        this.SlabEnvelope.Shear_a = original.Shear_a;
                    }

                    double originalShear_b = Conversion.StringToDouble(original.Shear_b);
                    double baseShear_b = Conversion.StringToDouble(this.SlabEnvelope.Shear_b);
                    if (Math.Abs(originalShear_b) > Math.Abs(baseShear_b))
                    {
                        this.SlabEnvelope.Shear_b = original.Shear_b;
                    }

                    double originalMoment_a = Conversion.StringToDouble(original.Moment_a);
                    double baseMoment_a = Conversion.StringToDouble(this.SlabEnvelope.Moment_a);
                    if (Math.Abs(originalMoment_a) > Math.Abs(baseMoment_a))
                    {
                        this.SlabEnvelope.Moment_a = original.Moment_a;
                    }

                    double originalMoment_b = Conversion.StringToDouble(original.Moment_b);
                    double baseMoment_b = Conversion.StringToDouble(this.SlabEnvelope.Moment_b);
                    if (Math.Abs(originalMoment_b) > Math.Abs(baseMoment_b))
                    {
                        this.SlabEnvelope.Moment_b = original.Moment_b;
                    }
                }
            }
        }
    }

    public class SlabEnvelope
    {
        private Dictionary<int, SlabEnvelopeByWall> _dictionary; //Wall

        public SlabEnvelopeByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, SlabEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new SlabEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }
}
