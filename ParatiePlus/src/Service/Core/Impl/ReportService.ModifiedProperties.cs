/*
 * Builds the report lines that list soil properties a user has changed, giving the original and
 * the modified value of each with its unit. It also turns plain labels that use inline markers
 * into text spans with superscript or subscript styles. GetModifiedPropertiesText checks one fixed
 * set of properties on the modified soil in a fixed order and appends one line for each property
 * that is set. Each localized property label, and some unit labels, go through FormatText.
 * FormatText reads '^' as the start of superscript, '#' as the start of subscript and ';' as the
 * end of either, and wraps each marked run in a styled span element.
 */
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using System;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ReportService : IReportService
    {
        /// <summary>
        /// Returns one line per modified property, each prefixed with tabString and ended with
        /// NEW_LINE_CHARACTER. The soil argument gives the original values and modifiedSoil gives
        /// the new ones. A property counts as modified when its wrapper and its Value are both
        /// non-null, or for ClayBehaviour when it is not UNDEFINED. The original soil's matching
        /// property is read without a null check, so it must be non-null whenever modifiedSoil sets
        /// that property.
        /// </summary>
        private string GetModifiedPropertiesText(ParatiePlusModel.Model.ModelObject.Soil soil, ParatiePlusModel.Model.ModelObject.Soil modifiedSoil, string tabString, ref int lev1, ref int lev2, ref int lev3, ref int lev4)
        {
            // Lines are appended in the order of the checks below, so this order is the order of
            // the report. If no property is modified, the empty string is returned.
            string returnStr = string.Empty;
            // UNDEFINED on the modified soil marks the clay behaviour as left unchanged. Any other
            // member produces a line, even when it equals the original.
            if(modifiedSoil.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
            {
                // Both enum values are written with ToString, so the report shows member names,
                // not localized text. The "OriginalValue" and "ModifiedValue" captions are looked
                // up in the current culture on every line.
                returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.SoilType_ClayBehaviour) + " - " +
                    ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " + soil.ClayBehaviour.ToString() + ", " +
                    ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " + modifiedSoil.ClayBehaviour.ToString() + NEW_LINE_CHARACTER;
            }
            // Two checks are needed because the wrapper object and its Value can each be null. A
            // null at either level means "not modified", and the property is skipped.
            if(modifiedSoil.ElasticConstantEu != null)
            {
                if(modifiedSoil.ElasticConstantEu.Value != null)
                {
                    // For example, originals of 20000 and modified 25000 with the unit label kPa
                    // give: tab, formatted label, " - ", the original caption, " : 20000 kPa, ",
                    // the modified caption, " : 25000 kPa", then the newline. The unit labels here
                    // are added raw, not through FormatText.
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ElasticConstantEu) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ElasticConstantEu.Value.ToString() + " " +
                        soil.ElasticConstantEu.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ElasticConstantEu.Value.ToString() + " " +
                        modifiedSoil.ElasticConstantEu.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Same pattern as the Eu block. The multiplier's unit label is appended even if it is
            // empty, so a trailing space after the number is possible.
            if(modifiedSoil.ElasticStiffnessMultiplier != null)
            {
                if(modifiedSoil.ElasticStiffnessMultiplier.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ElasticStiffnessMultiplier) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ElasticStiffnessMultiplier.Value.ToString() + " " +
                        soil.ElasticStiffnessMultiplier.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ElasticStiffnessMultiplier.Value.ToString() + " " +
                        modifiedSoil.ElasticStiffnessMultiplier.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // The Winkler unit labels, unlike the ones above, go through FormatText. A label such
            // as "kN/m^3" is shown as "kN/m" with a superscript "3" span, not with a literal
            // caret.
            if(modifiedSoil.ElasticWinklerKu != null)
            {
                if(modifiedSoil.ElasticWinklerKu.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ElasticWinklerKu) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ElasticWinklerKu.Value.ToString() + " " +
                        FormatText(soil.ElasticWinklerKu.UomLabelOfCurrentUomSystem) + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ElasticWinklerKu.Value.ToString() + " " + FormatText(modifiedSoil.ElasticWinklerKu.UomLabelOfCurrentUomSystem) + NEW_LINE_CHARACTER;
                }
            }

            // Horizontal permeability. The unit label is written raw, so any '^' or '#' in it
            // stays a literal character.
            if(modifiedSoil.PermeabilityKx != null)
            {
                if(modifiedSoil.PermeabilityKx.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.PermeabilityKx) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.PermeabilityKx.Value.ToString() + " " +
                        soil.PermeabilityKx.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.PermeabilityKx.Value.ToString() + " " +
                        modifiedSoil.PermeabilityKx.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Vertical permeability, built the same way as the Kx block.
            if(modifiedSoil.PermeabilityKz != null)
            {
                if(modifiedSoil.PermeabilityKz.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.PermeabilityKz) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.PermeabilityKz.Value.ToString() + " " +
                        soil.PermeabilityKz.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.PermeabilityKz.Value.ToString() + " " +
                        modifiedSoil.PermeabilityKz.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Starts the clay resistance group. Each property is tested on its own, so any subset
            // of them can appear.
            if(modifiedSoil.ResistanceClayFiCV != null)
            {
                if(modifiedSoil.ResistanceClayFiCV.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceClayFiCV) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceClayFiCV.Value.ToString() + " " +
                        soil.ResistanceClayFiCV.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceClayFiCV.Value.ToString() + " " +
                        modifiedSoil.ResistanceClayFiCV.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Same two-level null check as the other blocks. Only modifiedSoil is checked;
            // soil.ResistanceClayFiP is dereferenced directly.
            if(modifiedSoil.ResistanceClayFiP != null)
            {
                if(modifiedSoil.ResistanceClayFiP.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceClayFiP) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceClayFiP.Value.ToString() + " " +
                        soil.ResistanceClayFiP.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceClayFiP.Value.ToString() + " " +
                        modifiedSoil.ResistanceClayFiP.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Undrained strength line. The units come from each object's
            // UomLabelOfCurrentUomSystem, so the original and modified labels are taken
            // separately.
            if(modifiedSoil.ResistanceClaySu != null)
            {
                if(modifiedSoil.ResistanceClaySu.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceClaySu) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceClaySu.Value.ToString() + " " +
                        soil.ResistanceClaySu.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceClaySu.Value.ToString() + " " +
                        modifiedSoil.ResistanceClaySu.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // The four clay thrust coefficient blocks that follow share this layout. Only the
            // label resource and the property differ.
            if(modifiedSoil.ResistanceClayThrustKacv != null)
            {
                if(modifiedSoil.ResistanceClayThrustKacv.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceClayThrustKacv) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceClayThrustKacv.Value.ToString() + " " +
                        soil.ResistanceClayThrustKacv.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceClayThrustKacv.Value.ToString() + " " +
                        modifiedSoil.ResistanceClayThrustKacv.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Same layout as the Kacv block.
            if(modifiedSoil.ResistanceClayThrustKap != null)
            {
                if(modifiedSoil.ResistanceClayThrustKap.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceClayThrustKap) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceClayThrustKap.Value.ToString() + " " +
                        soil.ResistanceClayThrustKap.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceClayThrustKap.Value.ToString() + " " +
                        modifiedSoil.ResistanceClayThrustKap.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Same layout as the Kacv block.
            if(modifiedSoil.ResistanceClayThrustKpcv != null)
            {
                if(modifiedSoil.ResistanceClayThrustKpcv.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceClayThrustKpcv) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceClayThrustKpcv.Value.ToString() + " " +
                        soil.ResistanceClayThrustKpcv.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceClayThrustKpcv.Value.ToString() + " " +
                        modifiedSoil.ResistanceClayThrustKpcv.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Last of the clay thrust coefficients.
            if(modifiedSoil.ResistanceClayThrustKpp != null)
            {
                if(modifiedSoil.ResistanceClayThrustKpp.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceClayThrustKpp) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceClayThrustKpp.Value.ToString() + " " +
                        soil.ResistanceClayThrustKpp.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceClayThrustKpp.Value.ToString() + " " +
                        modifiedSoil.ResistanceClayThrustKpp.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Starts the Mohr-Coulomb group of cohesion, friction angle and the two thrust
            // coefficients, each written only when set on modifiedSoil.
            if(modifiedSoil.ResistanceMohrCoulombC != null)
            {
                if(modifiedSoil.ResistanceMohrCoulombC.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceMohrCoulombC) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceMohrCoulombC.Value.ToString() + " " +
                        soil.ResistanceMohrCoulombC.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceMohrCoulombC.Value.ToString() + " " +
                        modifiedSoil.ResistanceMohrCoulombC.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // The value is written with the default ToString of its type, so number formatting
            // follows whatever that type and the current culture produce.
            if(modifiedSoil.ResistanceMohrCoulombFi != null)
            {
                if(modifiedSoil.ResistanceMohrCoulombFi.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceMohrCoulombFi) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceMohrCoulombFi.Value.ToString() + " " +
                        soil.ResistanceMohrCoulombFi.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceMohrCoulombFi.Value.ToString() + " " +
                        modifiedSoil.ResistanceMohrCoulombFi.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Same layout as the cohesion block.
            if(modifiedSoil.ResistanceMohrCoulombKa != null)
            {
                if(modifiedSoil.ResistanceMohrCoulombKa.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceMohrCoulombKa) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceMohrCoulombKa.Value.ToString() + " " +
                        soil.ResistanceMohrCoulombKa.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceMohrCoulombKa.Value.ToString() + " " +
                        modifiedSoil.ResistanceMohrCoulombKa.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Last Mohr-Coulomb property. Its unit label is written raw.
            if(modifiedSoil.ResistanceMohrCoulombKp != null)
            {
                if(modifiedSoil.ResistanceMohrCoulombKp.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.ResistanceMohrCoulombKp) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.ResistanceMohrCoulombKp.Value.ToString() + " " +
                        soil.ResistanceMohrCoulombKp.UomLabelOfCurrentUomSystem + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.ResistanceMohrCoulombKp.Value.ToString() + " " +
                        modifiedSoil.ResistanceMohrCoulombKp.UomLabelOfCurrentUomSystem + NEW_LINE_CHARACTER;
                }
            }

            // Unit weight labels go through FormatText, like the Winkler ones. An exponent marked
            // with '^' in the unit becomes a superscript span.
            if(modifiedSoil.UnitWeightGammaDry != null)
            {
                if(modifiedSoil.UnitWeightGammaDry.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.UnitWeightGammaDry) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.UnitWeightGammaDry.Value.ToString() + " " + FormatText(
                        soil.UnitWeightGammaDry.UomLabelOfCurrentUomSystem) + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.UnitWeightGammaDry.Value.ToString() + " " + FormatText(
                        modifiedSoil.UnitWeightGammaDry.UomLabelOfCurrentUomSystem) + NEW_LINE_CHARACTER;
                }
            }

            // Saturated unit weight, formatted the same way as the dry unit weight.
            if(modifiedSoil.UnitWeightGammaSat != null)
            {
                if(modifiedSoil.UnitWeightGammaSat.Value != null)
                {
                    returnStr += tabString + FormatText(ParatiePlusLocalization.SoilPropertyRes.UnitWeightGammaSat) + " - " +
                        ReportWizardRes.ResourceManager.GetString("OriginalValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        soil.UnitWeightGammaSat.Value.ToString() + " " + FormatText(
                        soil.UnitWeightGammaSat.UomLabelOfCurrentUomSystem) + ", " +
                        ReportWizardRes.ResourceManager.GetString("ModifiedValue", LanguageHandler.GetCurrentCulture()) + " : " +
                        modifiedSoil.UnitWeightGammaSat.Value.ToString() + " " + FormatText(
                        modifiedSoil.UnitWeightGammaSat.UomLabelOfCurrentUomSystem) + NEW_LINE_CHARACTER;
                }
            }

            // The result contains span markup from FormatText, so it is meant to be placed inside
            // a document body, not shown as plain text.
            return returnStr;
        }

        /// <summary>
        /// Converts marker text into span markup. Plain characters are copied, '^' opens a
        /// superscript run, '#' opens a subscript run, and ';' closes the open run. A ';' is
        /// appended when the text does not already end with one, so a run still open at the end is
        /// always closed and emitted. Calling EndsWith on a null text throws. Example: "m^3"
        /// becomes "m^3;", which gives "m" followed by a superscript span containing "3".
        /// </summary>
        private string FormatText(string text)
        {
            // Holds the finished output. Plain characters are added directly, and a marked run is
            // added as a whole span only when its ';' is reached.
            string returnStr = string.Empty;

            // Add ending terminator if text does not already end with it
            if(!text.EndsWith(";"))
                text += ";";
            // Index of the next character to read. It moves forward by exactly one each pass.
            int textCount = 0;
            // Current character. It starts as a space, but that value is overwritten before it is
            // read.
            char c = ' ';
            // Collects the characters of the current marked run until its closing ';'.
            string formattedStr = "";
            // Only one of these two flags is set at a time, because each marker sets one flag and
            // clears the other.
            bool isSuperScript = false;
            bool isSubScript = false;

            // Loop until we reached the end of the string
            while(textCount < (text.Length))
            {
                // Get the next character
                c = text[textCount];
                // Are we at the end of special character block?
                if(c == ';')
                {
                    // Yes, end superscript
                    if(isSuperScript)
                    {
                        // The style name is resolved through getStyle, and the text collected so
                        // far is placed inside the span. An empty run such as "^;" still gives a
                        // span with no text. A ';' that comes while no run is open matches neither
                        // branch and is dropped.
                        returnStr += "<text:span text:style-name=\"" + getStyle("ParatiePlus Text SuperScript") + "\">" + formattedStr + "</text:span>";
                        // Clearing the buffer stops one run's characters from leaking into the
                        // next one.
                        formattedStr = string.Empty;
                        // Resetting the flag returns to plain copying, so text after the run, as
                        // in "x^2;y", keeps "y" normal.
                        isSuperScript = false;
                    }
                    // Yes, end subscript
                    else if(isSubScript)
                    {
                        // Same as the superscript case but with the subscript style. For example,
                        // "k#h" becomes "k" followed by a subscript span containing "h".
                        returnStr += "<text:span text:style-name=\"" + getStyle("ParatiePlus Text SubScript") + "\">" + formattedStr + "</text:span>";
                        // Clearing the buffer stops one run's characters from leaking into the
                        // next one.
                        formattedStr = string.Empty;
                        // Resetting the flag returns to plain copying for the characters that
                        // follow.
                        isSubScript = false;
                    }
                }
                else
                {
                    // No, still converting into character block
                    if(isSuperScript | isSubScript)
                        formattedStr += c;
                    else if(c.Equals('^'))
                    {
                        // The marker itself is not copied. Inside a run, the in-run test above
                        // catches '^' and '#' first, so they are kept as literal characters and
                        // runs cannot nest.
                        isSuperScript = true;
                        // Clearing the other flag keeps the two run modes mutually exclusive.
                        isSubScript = false;
                    }
                    else if(c.Equals('#'))
                    {
                        // Opens a subscript run. Like '^', this marker is only seen outside a run
                        // and is never copied.
                        isSubScript = true;
                        // Clearing the other flag keeps the two run modes mutually exclusive.
                        isSuperScript = false;
                    }
                    else
                        returnStr += c;
                }
                // Every character, ';' and the markers included, advances the index by one, so the
                // loop ends after text.Length passes.
                textCount++;
            }
            // Return formatted text
            return returnStr;
        }
    }
}
