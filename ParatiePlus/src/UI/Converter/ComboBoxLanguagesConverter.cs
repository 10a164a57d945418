using log4net;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using System;
using System.Globalization;
using System.Windows.Data;


namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Converter per combo lingue
    /// </summary>
    class ComboBoxLanguagesConverter : IValueConverter
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ComboBoxLanguagesConverter));

        /// <summary>
        /// Convert from model value to textbox - combo'
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-LanguageEnum values, including null, are returned as they are.
            object rtVal = value;

            if (value != null && value is LanguageEnum)
            {
                // The label is resolved at conversion time, so it follows the active resource
                // culture.
                rtVal = LanFormat((LanguageEnum)value);
            }

            logger.Debug(@"ComboBoxLanguagesConverter from:" + (value != null ? value.ToString() : null) + @" to:" + (rtVal != null ? rtVal.ToString() : null));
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
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Dont use convert back
            throw new System.Exception("Dont convert back");
        }

        /// <summary>
        /// LanFormat
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string LanFormat(LanguageEnum value)
        {
            string retValue = "";
            // A language with no case gets an empty label, not its enum name, unlike the
            // pass-through in Convert.
            switch (value)
            {
                case LanguageEnum.EN:
                    retValue = MenuRes.menuComboLan_EN;
                    break;
                case LanguageEnum.ITA:
                    retValue = MenuRes.menuComboLan_ITA;
                    break;
            }

            return retValue;
        }


    }

}
