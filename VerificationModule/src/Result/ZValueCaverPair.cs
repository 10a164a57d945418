/*
 * Pairs a z value with one element result for the lists in CaverResult stages; the constructor
 * stores both as given.
 */
namespace VerificationModule.Result
{
    public class ZValueCaverPair
    {
        public ZValueCaverPair(double z, CaverResultByWallElementDesignAssumptionStageElement value)
        {
            Z = z;
            Value = value;
        }

        public double Z { get; set; }
        public CaverResultByWallElementDesignAssumptionStageElement Value { get; set; }
    }
}
