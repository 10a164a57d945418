/*
 * Builds one CHANGE line of a step's input text from a layer name, a parameter keyword, a value
 * and an optional wall name, and returns it as a string from Render, which ToString also calls.
 * GetParameterString is a separate static mapping from enum members to keywords that a caller can
 * use to fill ParameterName; the element does not call it itself. Render reads only the four
 * properties and rebuilds the text from scratch on each call, so they can be changed at any time
 * before rendering. A null or NaN value still produces a line, but it is flagged as wrong and
 * logged every time Render runs.
 */
using SolreNix;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;

namespace ParatieAnalysis.Input
{
    /// <summary>
    /// Changes one named parameter of a layer during a step, written as "CHANGE layer NAME=value"
    /// with an optional wall name.
    /// </summary>
    public class StepChangeElement : IBaseStageElement
    {
        /// <summary>
        /// Written into the line as given, with no check; a null or empty name adds nothing between
        /// the two separators.
        /// </summary>
        public string LayerName { get; set; }
        public string ParameterName { get; set; }
        /// <summary>
        /// Held as object so it can carry a double or some other value such as text; Render chooses
        /// the formatting by the runtime type.
        /// </summary>
        public object Value { get; set; }
        /// <summary>
        /// Null leaves the wall field off entirely, while an empty string still appends a trailing
        /// separator.
        /// </summary>
        public string? WallName { get; set; }
        public StepChangeElement(string layerName, string parameterName, object value, string? wallName = null)
        {
            LayerName = layerName;
            ParameterName = parameterName;
            Value = value;
            WallName = wallName;
        }

        /// <summary>
        /// Example: LayerName "L1", ParameterName "U-KA", Value 0.5 and no wall give CHANGE,
        /// separator, L1, separator, U-KA= followed by 0.5 as the double renderer formats it. The
        /// parameter name is not checked, so an empty name from an unmapped enum member still
        /// renders.
        /// </summary>
        public string Render()
        {
            // Both failure cases only set this flag, so the prefix and the log entry are applied
            // once, after the whole line, including the wall name, has been built.
            bool wrongCommand = false;
            string renderText = "CHANGE";
            renderText += Constants.ParameterSeparator;
            renderText += LayerName;
            renderText += Constants.ParameterSeparator;
            renderText += ParameterName;
            renderText += "=";
            if (Value != null)
            {
                // Non-double values never count as NaN; only a double NaN or a null value marks
                // the command wrong.
                if (Double.IsNaN(Value is double ? (double)Value : 0))
                    wrongCommand = true;
                // Doubles go through the shared renderer; any other value uses its own ToString.
                renderText += Value is double ? DoubleNumberRenderer.RenderDoubleNumber((double)Value) : Value.ToString();
            }
            else
            {
                // The literal text keeps the field after the equals sign non-empty, so the line
                // shows that the value was missing.
                renderText += "Null";
                wrongCommand = true;
            }
            // The wall name is appended for wrong commands too, so the flagged line still shows
            // everything that was requested.
            if (WallName != null)
            {
                renderText += Constants.ParameterSeparator;
                renderText += WallName;
            }
            // A wrong command is still emitted, prefixed so it becomes a comment line, and is
            // logged as an error.
            if (wrongCommand)
            {
                // The prefix goes in front of the finished text, so it covers the whole line.
                // Because this happens inside Render, each call on the same wrong element writes
                // another log entry.
                renderText = "* WRONG COMMAND : " + renderText;
                LogService.Instance.Log(LogType.SYSTEM, renderText);
            }
            return renderText;
        }

        /// <summary>
        /// Goes through Render, so formatting the element as a string, for example in a debugger or
        /// in string interpolation, also logs a wrong command again.
        /// </summary>
        public override string ToString()
        {
            return Render();
        }

        /// <summary>
        /// Maps each enum member to the keyword the solver expects. Underscores become hyphens, and
        /// the adhesion members shorten to ADHES. A value with no case returns an empty string,
        /// which would yield a CHANGE with an empty parameter name.
        /// </summary>
        public static string GetParameterString(ChangeVarNames var)
        {
            // This is what a member without a matching case returns, because the switch has no
            // default branch.
            string retString = string.Empty;
            // Each case only assigns a value and breaks, so the order of cases does not matter.
            // For a new enum member to produce a keyword, it needs its own case here; otherwise it
            // returns the empty string.
            switch (var)
            {
                case ChangeVarNames.GAMMAD:
                    retString = "GAMMAD";
                    break;
                case ChangeVarNames.GAMMAB:
                    retString = "GAMMAB";
                    break;
                case ChangeVarNames.GAMMAW:
                    retString = "GAMMAW";
                    break;
                case ChangeVarNames.U_COHE:
                    retString = "U-COHE";
                    break;
                case ChangeVarNames.D_COHE:
                    retString = "D-COHE";
                    break;
                case ChangeVarNames.U_ADHESION:
                    retString = "U-ADHES";
                    break;
                case ChangeVarNames.D_ADHESION:
                    retString = "D-ADHES";
                    break;
                case ChangeVarNames.U_FRICT:
                    retString = "U-FRICT";
                    break;
                case ChangeVarNames.D_FRICT:
                    retString = "D-FRICT";
                    break;
                case ChangeVarNames.U_KA:
                    retString = "U-KA";
                    break;
                case ChangeVarNames.D_KA:
                    retString = "D-KA";
                    break;
                case ChangeVarNames.U_KP:
                    retString = "U-KP";
                    break;
                case ChangeVarNames.D_KP:
                    retString = "D-KP";
                    break;
                case ChangeVarNames.U_PERM:
                    retString = "U-PERM";
                    break;
                case ChangeVarNames.D_PERM:
                    retString = "D-PERM";
                    break;
                case ChangeVarNames.U_STIFAC:
                    retString = "U-STIFAC";
                    break;
                case ChangeVarNames.D_STIFAC:
                    retString = "D-STIFAC";
                    break;
                case ChangeVarNames.U_BEHAVI:
                    retString = "U-BEHAVI";
                    break;
                case ChangeVarNames.D_BEHAVI:
                    retString = "D-BEHAVI";
                    break;
                case ChangeVarNames.U_PHICV:
                    retString = "U-PHICV";
                    break;
                case ChangeVarNames.D_PHICV:
                    retString = "D-PHICV";
                    break;
                case ChangeVarNames.U_KACV:
                    retString = "U-KACV";
                    break;
                case ChangeVarNames.D_KACV:
                    retString = "D-KACV";
                    break;
                case ChangeVarNames.U_KPCV:
                    retString = "U-KPCV";
                    break;
                case ChangeVarNames.D_KPCV:
                    retString = "D-KPCV";
                    break;
                case ChangeVarNames.U_PHIPEA:
                    retString = "U-PHIPEA";
                    break;
                case ChangeVarNames.D_PHIPEA:
                    retString = "D-PHIPEA";
                    break;
                case ChangeVarNames.U_KAPEAK:
                    retString = "U-KAPEAK";
                    break;
                case ChangeVarNames.D_KAPEAK:
                    retString = "D-KAPEAK";
                    break;
                case ChangeVarNames.U_KPPEAK:
                    retString = "U-KPPEAK";
                    break;
                case ChangeVarNames.D_KPPEAK:
                    retString = "D-KPPEAK";
                    break;
                case ChangeVarNames.U_SU:
                    retString = "U-SU";
                    break;
                case ChangeVarNames.U_DSU:
                    retString = "U-DSU";
                    break;
                case ChangeVarNames.D_SU:
                    retString = "D-SU";
                    break;
                case ChangeVarNames.D_DSU:
                    retString = "D-DSU";
                    break;
                case ChangeVarNames.U_EU:
                    retString = "U-EU";
                    break;
                case ChangeVarNames.D_EU:
                    retString = "D-EU";
                    break;
                case ChangeVarNames.U_DEU:
                    retString = "U-DEU";
                    break;
                case ChangeVarNames.D_DEU:
                    retString = "D-DEU";
                    break;
                case ChangeVarNames.U_KWU:
                    retString = "U-KWU";
                    break;
                case ChangeVarNames.D_KWU:
                    retString = "D-KWU";
                    break;
                case ChangeVarNames.U_KAED:
                    retString = "U-KAED";
                    break;
                case ChangeVarNames.D_KAED:
                    retString = "D-KAED";
                    break;
                case ChangeVarNames.U_KAEW:
                    retString = "U-KAEW";
                    break;
                case ChangeVarNames.D_KAEW:
                    retString = "D-KAEW";
                    break;
                case ChangeVarNames.U_KPED:
                    retString = "U-KPED";
                    break;
                case ChangeVarNames.D_KPED:
                    retString = "D-KPED";
                    break;
                case ChangeVarNames.U_KPEW:
                    retString = "U-KPEW";
                    break;
                case ChangeVarNames.D_KPEW:
                    retString = "D-KPEW";
                    break;
                case ChangeVarNames.U_APPC:
                    retString = "U-APPC";
                    break;
                case ChangeVarNames.D_APPC:
                    retString = "D-APPC";
                    break;
                case ChangeVarNames.U_DAPPC:
                    retString = "U-DAPPC";
                    break;
                case ChangeVarNames.D_DAPPC:
                    retString = "D-DAPPC";
                    break;
            }
            return retString;
        }
    }
}
