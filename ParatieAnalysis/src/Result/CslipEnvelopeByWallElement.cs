/*
 * Keeps, per wall element, the Entry with the largest absolute Force seen by UpdateEnvelope; null
 * inputs are ignored and Clear resets it.
 */
using ParatieAnalysis.Output;
using ParatieAnalysis.Utils;

namespace ParatieAnalysis.Result;

public class CslipEnvelopeByWallElement
{
    public Entry CslipEnvelope { get; set; }

    public void Clear()
    {
        CslipEnvelope = null;
    }

    public void UpdateEnvelope(Entry original)
    {
        if (original != null)
        {
            if (CslipEnvelope == null)
            {
                CslipEnvelope = original;
                return;
            }

            // Ties keep the earlier entry, e.g. Force −8 leaves a stored 8 in place.
            if (Math.Abs(Conversion.StringToDouble(original.Force)) > Math.Abs(Conversion.StringToDouble(CslipEnvelope.Force)))
            {
                CslipEnvelope = original;
            }
        }
    }
}
