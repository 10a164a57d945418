/*
 * Tracks, for each wall and truss element, the output entry with the largest absolute force seen
 * so far. TrusEnvelope.GetByWall and TrusEnvelopeByWall.GetByElement create missing dictionaries
 * and entries on demand, and TrusEnvelopeByTruss.UpdateEnvelope does the comparison.
 */
using ParatieAnalysis.Output;
using ParatieAnalysis.Utils;
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class TrusEnvelopeByWall
    {
        private Dictionary<int, TrusEnvelopeByTruss> _dictionary; //Element

        public TrusEnvelopeByTruss GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, TrusEnvelopeByTruss>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new TrusEnvelopeByTruss());
            }
            return _dictionary[elementId];
        }
    }


    public class TrusEnvelopeByTruss
    {
        public Output.Entry TrusEnvelope { set; get; }

        /// <summary>
        /// After this, the next UpdateEnvelope takes its entry unconditionally.
        /// </summary>
        public void Clear()
        {
            this.TrusEnvelope = null;
        }

        /// <summary>
        /// The first non-null entry is stored as is. A later entry replaces it whole only when its
        /// Force, parsed from text by Conversion.StringToDouble, is strictly larger in magnitude:
        /// -15 replaces 12, while an equal magnitude keeps the earlier entry. Null input is
        /// ignored.
        /// </summary>
        public void UpdateEnvelope(Output.Entry original)
        {
            if (original != null)
            {
                if (this.TrusEnvelope == null)
                {
                    this.TrusEnvelope = original;
                }
                else
                {
                    double originalForce = Conversion.StringToDouble(original.Force);
                    double baseForce = Conversion.StringToDouble(this.TrusEnvelope.Force);

                    if (Math.Abs(originalForce) > Math.Abs(baseForce))
                    {
                        this.TrusEnvelope = original;
                    }
                }
            }
        }
    }

    public class TrusEnvelope
    {
        private Dictionary<int, TrusEnvelopeByWall> _dictionary; //Wall

        public TrusEnvelopeByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, TrusEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new TrusEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }
}
