/*
 * Turns a DesignAssumptionPropertyViewModuleEnum value into its localized label from
 * DesignAssumptionRes, for a combo box that filters design assumption data by module. Convert
 * passes any other value through unchanged and logs each conversion at debug level. ConvertBack
 * throws, so the binding must be one-way. AnalysisiModuleFormat holds the mapping and is public,
 * so it can be called directly.
 */
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using ParatiePlusLocalization;

namespace ParatiePlus.UI.Converter
{

    /// <summary>
    /// Converter per combo di filtro tra modulo/visualizza dati
    /// </summary>
    class ComboBoxViewModuleFilterConverter : IValueConverter
    {
        /// <summary>
        /// One logger shared by all instances. Convert writes every input and output to it.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ComboBoxViewModuleFilterConverter));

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
            // Starting from the input means a null or non-enum value comes back as is; for
            // example, a string item stays the same string.
            object rtVal = value;

            if (value != null && value is DesignAssumptionPropertyViewModuleEnum)
            {
                rtVal = AnalysisiModuleFormat((DesignAssumptionPropertyViewModuleEnum)value);
            }

            // Both sides are null-guarded so the log text can be built even for a null input or
            // output.
            logger.Debug(@"ComboBoxModuleAnalysisConverter from:" + (value != null ? value.ToString() : null) + @" to:" + (rtVal != null ? rtVal.ToString() : null));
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
        /// AnalysisiModuleFormat
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string AnalysisiModuleFormat(DesignAssumptionPropertyViewModuleEnum value)
        {
            string retValue = "";
            // An enum member with no case here yields an empty string, not the enum name, so new
            // members need a new case and resource.
            switch (value)
            {
                case DesignAssumptionPropertyViewModuleEnum.ALL:
                    retValue = DesignAssumptionRes.menuComboAnalysis_ALL;
                    break;
                case DesignAssumptionPropertyViewModuleEnum.PARATIE:
                    retValue = DesignAssumptionRes.menuComboAnalysis_PARATIE;
                    break;
                case DesignAssumptionPropertyViewModuleEnum.TYPE_A:
                    retValue = DesignAssumptionRes.menuComboAnalysis_TYPE_A;
                    break;
                case DesignAssumptionPropertyViewModuleEnum.TYPE_M:
                    retValue = DesignAssumptionRes.menuComboAnalysis_TYPE_M;
                    break;
                case DesignAssumptionPropertyViewModuleEnum.TYPE_R:
                    retValue = DesignAssumptionRes.menuComboAnalysis_TYPE_R;
                    break;
            }

            return retValue;
        }

    }

}
