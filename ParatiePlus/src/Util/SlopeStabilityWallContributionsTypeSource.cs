/*
 * Prepares a list of two wall contribution choices for slope stability, NO_CONTRIBUTION first and
 * GEOMETRIC_CONSTRAINT second. The empty catch swallows any failure and keeps the items already
 * added.
 */
using System.Collections.Generic;

using ParatiePlusModel.Model;

namespace ParatiePlus.Util
{
    public class SlopeStabilityWallContributionsTypeSource : List<SlopeStabilityWallContributionTypeEnum>
    {
        public SlopeStabilityWallContributionsTypeSource() : base()
        {
            try
            {
                Add(SlopeStabilityWallContributionTypeEnum.NO_CONTRIBUTION);                
                Add(SlopeStabilityWallContributionTypeEnum.GEOMETRIC_CONSTRAINT);
            }
            catch
            {
            }
        }
    }
}
