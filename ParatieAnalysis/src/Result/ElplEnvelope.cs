/*
 * Tracks, for each wall and element, the output entry with the largest absolute force seen so far.
 * Both Get methods create missing dictionaries and entries on demand, and
 * ElplEnvelopeByWallElement.UpdateEnvelope does the comparison.
 */
using ParatieAnalysis.Utils;
using System;
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class ElplEnvelope
    {
        private Dictionary<int, ElplEnvelopeByWall> _dictionary; //Wall

        public ElplEnvelopeByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ElplEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new ElplEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }

    public class ElplEnvelopeByWall
    {
        private Dictionary<int, ElplEnvelopeByWallElement> _dictionary; //Element

        public ElplEnvelopeByWallElement GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, ElplEnvelopeByWallElement>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new ElplEnvelopeByWallElement());
            }
            return _dictionary[elementId];
        }
    }

    public class ElplEnvelopeByWallElement
    {
        public Output.Entry ElplEnvelope { set; get; }

        public void Clear()
        {
            this.ElplEnvelope = null;
        }

        /// <summary>
        /// The first non-null entry is stored as is. A later entry replaces it whole only when its
        /// Force, parsed from text by Conversion.StringToDouble, is strictly larger in magnitude:
        /// -12 replaces 10, but an equal magnitude keeps the earlier entry. Null input is ignored.
        /// </summary>
        public void UpdateEnvelope(Output.Entry original)
        {
            if (original != null)
            {
                if (this.ElplEnvelope == null)
                {
                    this.ElplEnvelope = original;
                }
                else
                {
                    double originalForce = Conversion.StringToDouble(original.Force);
                    double baseForce = Conversion.StringToDouble(this.ElplEnvelope.Force);

                    if (Math.Abs(originalForce) > Math.Abs(baseForce))
                    {
                        this.ElplEnvelope = original;
                    }
                }
            }
        }
    }
}
