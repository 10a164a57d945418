/*
 * Maps a ProblemTypeEnum value to the pack URI of its icon inside the ParatiePlus assembly, for
 * use as an image source in a binding. Only the forward direction works, since ConvertBack returns
 * null. The static MenuViewModel property is not read by either method.
 */
using log4net;
using ParatiePlusModel.Model.Analysis;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParatiePlus.UI.Converter
{
    /// <summary>
    /// Convert =ProblemTypeEnumName to path png
    /// </summary>
    class ComboBoxAnalysisProblemTypesEnuImgConverter : IValueConverter
    {
        /// <summary>
        /// Window parent viewModel
        /// </summary>
        public static ViewModel.MenuViewModel MenuViewModel { get; set; }

        /// <summary>
        /// Convert ProblemTypeEnum to the icon path
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value gives an empty path rather than null, the same result an unlisted enum
            // value produces.
            if (value == null) return string.Empty;

            string retValue = string.Empty;
            // Unboxing throws for a value of another type, such as a string, and the catch turns
            // that into an empty path instead of a binding error.
            try
            {
                switch ((ProblemTypeEnum)value)
                {
                    // Each case returns a fixed resource path, so renaming or moving an icon file
                    // means changing the matching string here.
                    case ProblemTypeEnum.BinTypeWalls:
                        retValue = "/ParatiePlus;component/UI/Skin/Icon/excavTypeBinTypeWalls.png";
                        break;
                    case ProblemTypeEnum.FacingWalls:
                        retValue = "/ParatiePlus;component/UI/Skin/Icon/excavTypeFacingWalls.png";
                        break;
                    case ProblemTypeEnum.LeftSideExcavation:
                        retValue = "/ParatiePlus;component/UI/Skin/Icon/excavTypeLeftSideExcavation.png";
                        break;
                    case ProblemTypeEnum.RightSideExcavation:
                        retValue = "/ParatiePlus;component/UI/Skin/Icon/excavTypeRightSideExcavation.png";
                        break;

                }
            }
            catch
            {
                retValue = string.Empty;
            }
        
            return retValue;
        }

        /// <summary>
        /// Convert back not implemented
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
