using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusLocalization;
using System;
using System.Globalization;
using System.Windows.Data;


namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Converter per combo unitaàà di misura 
    /// </summary>
    class ComboBoxUomConverter : IValueConverter
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ComboBoxUomConverter));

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

            // Non-UomSystemEnum values, including null, are returned as they are.
            object rtVal = value;

            if (value != null && value is UomSystemEnum)
            {
                // The label is resolved at conversion time, so it follows the active resource
                // culture.
                rtVal = UomFormat((UomSystemEnum)value);
            }

            logger.Debug(@"ComboBoxUomConverter from:" + (value != null ? value.ToString() : null) + @" to:" + (rtVal != null ? rtVal.ToString() : null));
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


        /// <summary>
        /// UomFormat
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string UomFormat(UomSystemEnum value)
        {
            string retValue = "";
            // Each case is paired with its own resource key; the key names do not mirror the enum
            // names, so check both when adding a system.
            switch (value)
            {
                case UomSystemEnum.M_KN_S_K:
                    retValue = MenuRes.menuComboUom_M_KN_K_S;
                    break;
                case UomSystemEnum.IN_LB_S_K:
                    retValue = MenuRes.menuComboUom_IN_LB_S_K;
                    break;
                case UomSystemEnum.CM_KN_S_K:
                    retValue = MenuRes.menuComboUom_CM_KN_S_K;
                    break;
                case UomSystemEnum.FT_KIPS_S_F:
                    retValue = MenuRes.menuComboUom_FT_KIPS_S_F;
                    break;
            }

            return retValue;
        }

    }

}
