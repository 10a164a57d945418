/*
 * Turns a project name and model elements into compact identifier strings, and reads the text
 * after the last underscore of such identifiers back. Element identifiers end in an underscore
 * plus the element Id.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Text.RegularExpressions;

namespace ParatieAnalysis.Utils
{
    public static class ElementNameTranslator
    {
        public static string TranslateJob(ProjectInfo projectInfo)
        {
            string retVal;

            retVal = projectInfo.Name.Replace(" ", string.Empty);

            return CleanInput(retVal);
        }

        public static string TranslateElement(BaseModelObject modelObject, string name)
        {
            var idPart = "_" + modelObject.Id.ToString();
            var idLength = idPart.Length;
            var nameNoSpaces = name.Replace(" ", string.Empty).Replace("/", string.Empty);
            var retval = string.Empty;

            // The Id suffix is kept whole and only the name is shortened, so the result never
            // exceeds 31 characters. For example, Id 42 gives "_42" and "Front Wall/A" gives
            // "FrontWallA_42", while a 40-character name is cut to 28 characters before the
            // suffix.
            if (nameNoSpaces.Length < 31 - idLength)
                retval = nameNoSpaces + idPart;
            else
                retval = nameNoSpaces.Substring(0, 31 - idLength) + idPart;

            return retval;
        }

        /// <summary>
        /// Returns null when there is no underscore or when the suffix is not an integer. For
        /// example, "FrontWallA_42" gives 42 and "Wall_L" gives null.
        /// </summary>
        public static int? GetIdFromParatieElementName(string paratieName)
        {
            var index = paratieName.LastIndexOf('_');
            if (index >= 0)
            {
                if (int.TryParse(paratieName.Substring(index + 1), out int id))
                    return id;
            }
            return null;
        }

        /// <summary>
        /// Gives LEFT or RIGHT only for a suffix of exactly "L" or "R". A missing underscore or any
        /// other suffix gives UNKNOWN.
        /// </summary>
        public static Result.Side GetLeftRightFromParatieElementName(string paratieName)
        {
            var index = paratieName.LastIndexOf('_');
            if (index >= 0)
            {
                if (paratieName.Substring(index + 1) != null)
                {
                    if (paratieName.Substring(index + 1) == "L")
                        return Result.Side.LEFT;

                    if (paratieName.Substring(index + 1) == "R")
                        return Result.Side.RIGHT;
                }
            }
            return Result.Side.UNKNOWN;
        }

        private static string CleanInput(string strIn)
        {
            // Removes every character that is not a word character, dot, at sign or hyphen.
            return Regex.Replace(strIn, @"[^\w\.@-]", "");
        }
    }
}
