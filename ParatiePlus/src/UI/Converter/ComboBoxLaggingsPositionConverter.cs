using log4net;
using ParatiePlusModel.Model;
using ParatiePlusLocalization;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{

    /// <summary>
    /// Converter per combo laggings conversione da enum con valori interni a testo da visualizzare in combo
    /// </summary>
    class ComboBoxLaggingsPositionConverter : IValueConverter
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ComboBoxLaggingsPositionConverter));

        /// <summary>
        /// Convert from model value to textbox - combo'
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // Non-enum values, such as an already localized string, are passed through unchanged.
            object rtVal = value;

            if (value != null && value is LaggingPlacementTypeEnum)
            {
                // Labels are read from the resources on each call, so they follow the current UI
                // language.
                switch ((LaggingPlacementTypeEnum)value)
                {
                    case LaggingPlacementTypeEnum.LEFT_INNER:
                        rtVal = WallSectionsCatalogRes.LaggingPlacementLeftIn;
                        break;
                    case LaggingPlacementTypeEnum.LEFT_OUTER:
                        rtVal = WallSectionsCatalogRes.LaggingPlacementLeftOut;
                        break;
                    case LaggingPlacementTypeEnum.MIDDLE:
                        rtVal = WallSectionsCatalogRes.LaggingPlacementMiddle;
                        break;
                    case LaggingPlacementTypeEnum.RIGHT_INNER:
                        rtVal = WallSectionsCatalogRes.LaggingPlacementRightIn;
                        break;
                    case LaggingPlacementTypeEnum.RIGHT_OUTER:
                        rtVal = WallSectionsCatalogRes.LaggingPlacementRightOut;
                        break;
                }
            }

            // Logged at Debug on every conversion, which runs for each combo item rendered.
            logger.Debug(@"ComboBoxLaggingsPositionConverter from:" + (value != null ? value.ToString() : null) + @" to:" + (rtVal != null ? rtVal.ToString() : null));
            return rtVal;
        }

        /// <summary>
        /// Convert from textbox - combo to model value
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //Dont usee convert back
            throw new System.Exception("Dont convert back");
        }

    }

}
