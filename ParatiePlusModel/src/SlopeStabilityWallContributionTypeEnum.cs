/*
 * Two wall contribution modes; NO_CONTRIBUTION is 0 and so the default value.
 */
namespace ParatiePlusModel.Model
{
    public enum SlopeStabilityWallContributionTypeEnum
    {
        NO_CONTRIBUTION,
        GEOMETRIC_CONSTRAINT,
    }
}
