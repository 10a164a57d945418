/*
 * Keeps one running envelope entry for each wall and element, holding the largest Force and the
 * largest Moment by absolute value seen so far. GetByWall and GetByElement create their dictionary
 * and any missing child on first use. Any id therefore returns a usable object, and a bare lookup
 * adds its key. Callers reach AnnularRingEnvelopeByAnnularRing through the two lookups, feed it
 * entries with UpdateEnvelope and read AnnularRingEnvelope.
 */
using System.Collections.Generic;

namespace ParatieAnalysis.Result
{
    public class AnnularRingEnvelope
    {
        private Dictionary<int, AnnularRingEnvelopeByWall> _dictionary;
        public AnnularRingEnvelopeByWall GetByWall(int wallId)
        {
            if  (_dictionary == null)
            {
                _dictionary = new Dictionary<int, AnnularRingEnvelopeByWall>();
            }
            if (!_dictionary.ContainsKey(wallId)) 
            {
                _dictionary.Add(wallId, new AnnularRingEnvelopeByWall());
            }
            return _dictionary[wallId];
        }
    }

    public class AnnularRingEnvelopeByAnnularRing
    {
        // Inviluppo nodi anello
        public Output.Entry AnnularRingEnvelope { get; set; }

        public void Clear()
        {
            AnnularRingEnvelope = null;
        }

        /// <summary>
        /// The first non-null entry is stored as the reference itself, so later updates write Force
        /// and Moment into that same object. Force and Moment are compared separately by absolute
        /// value with a strict &gt;, so the result can pair one entry's Force with another's
        /// Moment, and ties keep the stored string. The strings are kept as given, sign included;
        /// for example, stored Force "-12" against a new "10" stays "-12".
        /// </summary>
        public void UpdateEnvelope(Output.Entry original)
        {
            if (original != null)
            {
                if (AnnularRingEnvelope == null)
                {
                    AnnularRingEnvelope = original;
                }
                else
                {
                    if (System.Math.Abs(Utils.Conversion.StringToDouble(original.Force)) > System.Math.Abs(Utils.Conversion.StringToDouble(AnnularRingEnvelope.Force)))
                    {
                        AnnularRingEnvelope.Force = original.Force;                      
                    }
                    if (System.Math.Abs(Utils.Conversion.StringToDouble(original.Moment)) > System.Math.Abs(Utils.Conversion.StringToDouble(AnnularRingEnvelope.Moment)))
                    {
                        AnnularRingEnvelope.Moment = original.Moment;
                    }
                }
            }
        }
    }

    public class AnnularRingEnvelopeByWall
    {
        private Dictionary<int, AnnularRingEnvelopeByAnnularRing> _dictionary;

        public AnnularRingEnvelopeByAnnularRing GetByElement(int elementId)
        {
            if (_dictionary == null)
            {
                _dictionary = new Dictionary<int, AnnularRingEnvelopeByAnnularRing>();
            }
            if (!_dictionary.ContainsKey(elementId))
            {
                _dictionary.Add(elementId, new AnnularRingEnvelopeByAnnularRing());
            }
            return _dictionary[elementId];
        }
    }
}
