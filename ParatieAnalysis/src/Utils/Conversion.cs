/*
 * Converts between the engine's text output and model values. It parses numbers under the en-US
 * culture, maps a step label to a stage Id by its 1-based position, finds a wall element Id by
 * name, and translates soil state names to numeric codes and back. Every method is static. On
 * unmatched input each one returns a fallback (0.0, null, "2" or "") instead of a match.
 */
using System;
using System.Collections.Generic;
using ParatieAnalysis.Result;
using ParatiePlusModel.Model.ModelObject;

namespace ParatieAnalysis.Utils
{
    public class Conversion
    {
		/// <summary>
		/// Returns 0.0 both for null or empty input and for unparsable text, so a zero result looks
		/// the same as a failure. Float plus AllowThousands under en-US accepts "1,234.5e2", which
		/// gives 123450.
		/// </summary>
		public static double StringToDouble(string value)
        {
			if (String.IsNullOrEmpty(value)) return 0.0;
			if (Double.TryParse(value, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, _enUS, out double result))
			{
				return result;
			}
            else
            {
				return 0.0;
            }		
        }

        /// <summary>
        /// Removes "STEP" and spaces, so "STEP 3" parses to 3 and returns StageList[2].Id. The
        /// index must lie between 1 and StageList.Count, otherwise the result is null. Replace is
        /// case-sensitive, so "step 3" fails to parse and also gives null.
        /// </summary>
        public static int? TranslateParatieStageToStageId(DesignSection designSection, string paratieStage)
        {
            int index;
            if (paratieStage != null && paratieStage.Trim().Length > 0 && int.TryParse(paratieStage.Trim().Replace("STEP","").Trim(), out index))
            {
                if (designSection != null && designSection.StageList != null && index > 0 && designSection.StageList.Count >= index)
                {
                    return designSection.StageList[index - 1].Id;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the Id of the first WallElement whose Name equals the trimmed group exactly,
        /// compared case-sensitively. Other element types are skipped. The result is null for a
        /// null or empty group or when nothing matches.
        /// </summary>
        public static int? TranslateParatieGroupToWallElementId(DesignSection designSection, string paratieGroup)
        {
            if(!String.IsNullOrEmpty(paratieGroup))
            {
                string name = paratieGroup.Trim();

                foreach (var element in designSection.StructuralElementList)
                {
                    if(element is WallElement we && we.Name == name)
                    {
                        return we.Id;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A fixed en-US culture, so StringToDouble reads '.' as the decimal point whatever the
        /// thread culture is.
        /// </summary>
        private static readonly System.Globalization.CultureInfo _enUS = System.Globalization.CultureInfo.GetCultureInfo("en-US");
        /// <summary>
        /// Value is numeric here (it is subtracted elsewhere), so the double overload runs and each
        /// code becomes a state name. For example, -1.2 rounds to -1 and gives "ACTIVE". Z is kept,
        /// and a new list is returned.
        /// </summary>
        public static List<ZValueStringPair> TranslateSoilState(List<ZValuePair> stateList)
        {
            List<ZValueStringPair> translated = new List<ZValueStringPair>();
            foreach (ZValuePair pair in stateList)
            {
                translated.Add(new ZValueStringPair(pair.Z,TranslateSoilState(pair.Value)));
            }
            return translated;
        }

        /// <summary>
        /// Only spaces are trimmed, and the comparison ignores case. Any name not listed falls
        /// through to "2". A null state throws at Trim.
        /// </summary>
        public static string TranslateSoilState(string state)
        {
            state = state.Trim(' ');
            if (String.Compare(state, "C-WATER", true) == 0)
            {
                return "-5";
            }
            else if (String.Compare(state, "WATER", true) == 0)
            {
                return "-4";
            }
            else if (String.Compare(state, "REMOVED", true) == 0)
            {
                return "-3";
            }
            else if (String.Compare(state, "PASSIVE", true) == 0)
            {
                return "-2";
            }
            else if (String.Compare(state, "ACTIVE", true) == 0)
            {
                return "-1";
            }
            else if (String.Compare(state, "V-C", true) == 0)
            {
                return "0";
            }
            else if (String.Compare(state, "UL-RL", true) == 0)
            {
                return "1";
            }
            else
            {
                return "2";
            }
        }

        /// <summary>
        /// Rounds first, so -1.4 gives "ACTIVE". Math.Round rounds halves to even, so 0.5 gives
        /// "V-C" and 1.5 gives 2. Codes outside -5 to 1 give "", including 2, which the string
        /// overload returns for unknown names.
        /// </summary>
        public static string TranslateSoilState(double state)
        {
            switch(Math.Round(state))
            {
                case -5: return "C-WATER";
                case -4: return "WATER";
                case -3: return "REMOVED";
                case -2: return "PASSIVE";
                case -1: return "ACTIVE";
                case 0: return "V-C";
                case 1: return "UL-RL";
                default: return "";
            }
        }
    }
}
