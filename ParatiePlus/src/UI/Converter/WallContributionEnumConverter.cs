/*
 * Turns a slope-stability wall contribution type into its localized label from
 * SlopeStabilityAnalysisPropertyRes for display. Any other value, null included, gives an empty
 * string, and ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using log4net;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;

namespace ParatiePlus.UI.Converter {
    public class WallContributionEnumConverter : IValueConverter {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(WallContributionEnumConverter));


        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var isConverted = string.Empty;
            // The type test already rules out null and wrong types, so the cast below cannot fail;
            // enum members outside the two cases keep the empty string.
            if (null != value && value is SlopeStabilityWallContributionTypeEnum) {
                try {
                    var value_ = (SlopeStabilityWallContributionTypeEnum)value;
                    switch (value_) {
                        case SlopeStabilityWallContributionTypeEnum.NO_CONTRIBUTION:
                            isConverted = SlopeStabilityAnalysisPropertyRes.WallContribution_NoContribution;
                            break;
                        case SlopeStabilityWallContributionTypeEnum.GEOMETRIC_CONSTRAINT:
                            isConverted = SlopeStabilityAnalysisPropertyRes.WallContribution_GeometricConstraint;
                            break;
                    }
                }
                catch (Exception e) {
                    Logger.Error("error during wall contribution conversion", e);
                }
            }

            // Every call logs its input and the resulting label at debug level.
            Logger.Debug("WallContributionEnumConverter from:" + value?.ToString() + " to:" +
                         isConverted.ToString());
            return isConverted;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}
