/*
 * Names the two pressure quantities an iso-curve can follow: excess or total.
 */
namespace SeepageAnalysis.Output
{
    public enum IsoCurveTypeEnum
    {
        EXCESS_PRESSURE,
        TOTAL_PRESSURE
    }
}
