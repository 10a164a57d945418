/*
 * Tracks one envelope entry per wall and element, holding the largest Force and the largest Moment
 * by absolute value. Both lookups create their dictionary and any missing child on first use, so a
 * lookup always returns an object and adds its key. CelaEnvelopeByCela applies the same merge rule
 * as AnnularRingEnvelopeByAnnularRing.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class CelaEnvelope
    {
        private Dictionary<int, CelaEnvelopeByWall> _dictionary;
        public CelaEnvelopeByWall GetByWall(int wallId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CelaEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId))
            {
                _dictionary.Add(wallId, new CelaEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }

    public class CelaEnvelopeByWall
    {
        private Dictionary<int, CelaEnvelopeByCela> _dictionary;
        public CelaEnvelopeByCela GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, CelaEnvelopeByCela>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new CelaEnvelopeByCela());
            }
            return _dictionary[elementId];
        }
    }

    public class CelaEnvelopeByCela
    {
        public Output.Entry CelaEnvelope { get; set; }

        /// <summary>
        /// Resets so the next UpdateEnvelope takes its entry as the new starting point.
        /// </summary>
        public void Clear()
        {
            CelaEnvelope = null;
        }

        /// <summary>
        /// Keeps a reference to the first non-null entry and writes later, larger Force or Moment
        /// strings into it. Each is compared separately by absolute value with a strict &gt;, so
        /// ties keep the stored string and the result may mix values from different entries.
        /// Example: stored Moment "5" and new "-8" give "-8".
        /// </summary>
        public void UpdateEnvelope(Output.Entry original)
        {
            if (original != null)
            {
                if (CelaEnvelope == null)
                {
                    CelaEnvelope = original;
                }
                else
                {
                    if (System.Math.Abs(Utils.Conversion.StringToDouble(original.Force)) > System.Math.Abs(Utils.Conversion.StringToDouble(CelaEnvelope.Force)))
                    {
                        CelaEnvelope.Force = original.Force;
                    }
                    if (System.Math.Abs(Utils.Conversion.StringToDouble(original.Moment)) > System.Math.Abs(Utils.Conversion.StringToDouble(CelaEnvelope.Moment)))
                    {
                        CelaEnvelope.Moment = original.Moment;
                    }
                }
            }
        }
    }
}
