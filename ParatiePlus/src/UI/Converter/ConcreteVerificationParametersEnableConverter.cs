/*
 * Decides whether an input for a concrete verification parameter is enabled. It uses the design
 * code set on a bound DesignProperty and the parameter's name, which arrives as the converter
 * parameter.
 */
using System;
using System.Windows.Data;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.Converter
{
    /// <summary>ConcreteVerificationParametersEnableConverter
    /// </summary>
    class ConcreteVerificationParametersEnableConverter : IValueConverter
    {
        /// <summary>Converter
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing or wrongly typed value, or no parameter name, disables the field.
            if (value == null || !(value is DesignProperty) || parameter == null) return false;

            ConcreteDesignDominium designDominion = (value as DesignProperty).ConcreteDesignDominium;

            // For example, with EC2 "beta" gives true, with BS8110 only "epscu" is enabled, and
            // any name not listed gives false.
            switch (parameter.ToString())
            {
                case "gammaC":
                case "alfacc":
                case "ca_gammaS":
                case "epscc":
                case "epssu":
                case "beta":
                case "m":
                    return designDominion == ConcreteDesignDominium.NTC || designDominion == ConcreteDesignDominium.EC2;
                case "epscu":
                    return designDominion == ConcreteDesignDominium.NTC || designDominion == ConcreteDesignDominium.EC2 ||
                           designDominion == ConcreteDesignDominium.BS8110;

            } return false;
        }

        /// <summary>ConverBack
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
