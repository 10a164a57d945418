/*
 * Converts application settings between the model form (Setting) and the transfer form (SettingTO)
 * used for undo/redo and copy-paste, and back again. Each direction first builds new ViewSetting
 * and SocietySetting containers and four new FontSettings objects, then fills them field by field
 * from the source. Grid and snap distances are rebuilt as new PhysicalLength instances from their
 * values. Strings, the society image and the language pair are assigned directly. Missing parts of
 * the source are replaced by fixed defaults, and the two methods do not use the same defaults.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Settings;
using System.Collections.Generic;
using System.Linq;

#nullable enable

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Subclasses Setting, so a transfer object has every setting property and can be passed
    /// wherever a Setting is expected; the static methods below do the conversion in each
    /// direction.
    /// </summary>
    public class SettingTO : Setting
    {
        /// <summary>
        /// Leaves every property at the initial value Setting gives it; CreateTO fills the result
        /// after calling this.
        /// </summary>
        public SettingTO()
        {
        }

        /// <summary>
        /// Creates a transfer object starting from a model object. Transfer objects are used for UNDO/REDO or for copy and paste.
        /// </summary>
        /// <param name="modelObject">The model object.</param>
        /// <returns>The transfer object copy of the settings.</returns>
        public static SettingTO CreateTO(Setting modelObject)
        {
            // Builds a SettingTO whose nested containers are new objects, so later edits to the
            // transfer copy's fonts or grid distances do not write into the model's nested
            // objects.
            SettingTO transferObject;            
            transferObject = new SettingTO();

            // The containers must exist before the assignments below, because they write straight
            // into transferObject.ViewSetting and its fonts; without these lines the first nested
            // write would throw NullReferenceException.
            transferObject.ViewSetting = new ParatiePlus.Settings.ViewSetting();
            transferObject.SocietySetting = new ParatiePlus.Settings.SocietySetting();
            transferObject.ViewSetting.DesignSectionTitleFont = new ParatiePlus.Settings.FontSettings();
            transferObject.ViewSetting.NormalFont = new ParatiePlus.Settings.FontSettings();
            transferObject.ViewSetting.SmallFont = new ParatiePlus.Settings.FontSettings();
            transferObject.ViewSetting.ResultGridFont = new ParatiePlus.Settings.FontSettings();

            transferObject.AlwaysFitToView = modelObject.AlwaysFitToView;
            transferObject.PinGraphsScale = modelObject.PinGraphsScale;
            transferObject.AutoSave = modelObject.AutoSave;
            // A null distance stays null in the copy; otherwise a new PhysicalLength is built from
            // the numeric Value, so the copy and the model do not share the length instance.
            transferObject.ViewSetting.GridDeltaXP = modelObject is null || modelObject.ViewSetting is null || modelObject.ViewSetting.GridDeltaXP is null ? null : new PhysicalLength(modelObject.ViewSetting.GridDeltaXP.Value);
            transferObject.ViewSetting.GridDeltaZP = modelObject is null || modelObject.ViewSetting is null || modelObject.ViewSetting.GridDeltaZP is null ? null : new PhysicalLength(modelObject.ViewSetting.GridDeltaZP.Value);
            transferObject.ViewSetting.SnapDeltaXP = modelObject is null || modelObject.ViewSetting is null || modelObject.ViewSetting.SnapDeltaXP is null ? null : new PhysicalLength(modelObject.ViewSetting.SnapDeltaXP.Value);
            transferObject.ViewSetting.SnapDeltaZP = modelObject is null || modelObject.ViewSetting is null || modelObject.ViewSetting.SnapDeltaZP is null ? null : new PhysicalLength(modelObject.ViewSetting.SnapDeltaZP.Value);
            // When the model has no ViewSetting, MouseOverThickness falls back to 20 and
            // SignificantDigits to 5; otherwise both are copied as they are.
            transferObject.ViewSetting.MouseOverThickness = modelObject is null || modelObject.ViewSetting is null ? 20 : modelObject.ViewSetting.MouseOverThickness;
            transferObject.ViewSetting.SignificantDigits = modelObject is null || modelObject.ViewSetting is null ? 5 : modelObject.ViewSetting.SignificantDigits;
            // The null check gives the same result as a plain assignment: null stays null and any
            // other value is assigned as the same reference.
            transferObject.SocietySetting.SocietyName = modelObject is null || modelObject.SocietySetting is null || modelObject.SocietySetting.SocietyName is null ? null : modelObject.SocietySetting.SocietyName;
            transferObject.SocietySetting.EngineerName = modelObject is null || modelObject.SocietySetting is null || modelObject.SocietySetting.EngineerName is null ? null : modelObject.SocietySetting.EngineerName;
            transferObject.SocietySetting.SocietyImage = modelObject is null || modelObject.SocietySetting is null || modelObject.SocietySetting.SocietyImage is null ? null : modelObject.SocietySetting.SocietyImage;
            // Language, unit system and folders are taken from the model as they are; the
            // fallbacks (Italian language pair, M_KN_S_K units, empty strings) are used only when
            // modelObject itself is null.
            transferObject.DefaultLanguage = modelObject is null ? new KeyValuePair<string, string>("it","Italiano") : modelObject.DefaultLanguage;
            transferObject.DefaultUom = modelObject is null ? UomSystemEnum.M_KN_S_K : modelObject.DefaultUom;
            transferObject.ProjectsFolder = modelObject is null ? "" : modelObject.ProjectsFolder;
            transferObject.DesignAssumptionCollectionFolder = modelObject is null ? "" : modelObject.DesignAssumptionCollectionFolder;
            transferObject.ExternalTextEditor = modelObject is null ? string.Empty : modelObject.ExternalTextEditor;


            // Fonts are copied one property at a time into the FontSettings objects created above,
            // never by sharing references. If the model has no ViewSetting, this block is skipped
            // and the four fonts keep the initial values of a new FontSettings.
            if (modelObject is not null && modelObject.ViewSetting is not null)
            { 
                // For a missing font the copy gets an empty family, size 10 and neither bold nor
                // italic. For example, a null NormalFont in the model gives ("", 10f, false,
                // false) in the transfer object.
                transferObject.ViewSetting.DesignSectionTitleFont.FontFamily = modelObject.ViewSetting.DesignSectionTitleFont is not null ? modelObject.ViewSetting.DesignSectionTitleFont.FontFamily : string.Empty;
                transferObject.ViewSetting.DesignSectionTitleFont.FontSize = modelObject.ViewSetting.DesignSectionTitleFont is not null ? modelObject.ViewSetting.DesignSectionTitleFont.FontSize : 10f;
                transferObject.ViewSetting.DesignSectionTitleFont.Bold = modelObject.ViewSetting.DesignSectionTitleFont is not null ? modelObject.ViewSetting.DesignSectionTitleFont.Bold : false;
                transferObject.ViewSetting.DesignSectionTitleFont.Italic = modelObject.ViewSetting.DesignSectionTitleFont is not null ? modelObject.ViewSetting.DesignSectionTitleFont.Italic : false;

                transferObject.ViewSetting.NormalFont.FontFamily = modelObject.ViewSetting.NormalFont is not null ? modelObject.ViewSetting.NormalFont.FontFamily : string.Empty;
                transferObject.ViewSetting.NormalFont.FontSize = modelObject.ViewSetting.NormalFont is not null ? modelObject.ViewSetting.NormalFont.FontSize : 10f;
                transferObject.ViewSetting.NormalFont.Bold = modelObject.ViewSetting.NormalFont is not null ? modelObject.ViewSetting.NormalFont.Bold : false;
                transferObject.ViewSetting.NormalFont.Italic = modelObject.ViewSetting.NormalFont is not null ? modelObject.ViewSetting.NormalFont.Italic : false;

                transferObject.ViewSetting.SmallFont.FontFamily = modelObject.ViewSetting.SmallFont is not null ? modelObject.ViewSetting.SmallFont.FontFamily : string.Empty;
                transferObject.ViewSetting.SmallFont.FontSize = modelObject.ViewSetting.SmallFont is not null ? modelObject.ViewSetting.SmallFont.FontSize : 10f;
                transferObject.ViewSetting.SmallFont.Bold = modelObject.ViewSetting.SmallFont is not null ? modelObject.ViewSetting.SmallFont.Bold : false;
                transferObject.ViewSetting.SmallFont.Italic = modelObject.ViewSetting.SmallFont is not null ? modelObject.ViewSetting.SmallFont.Italic : false;

                transferObject.ViewSetting.ResultGridFont.FontFamily = modelObject.ViewSetting.ResultGridFont is not null ? modelObject.ViewSetting.ResultGridFont.FontFamily : string.Empty;
                transferObject.ViewSetting.ResultGridFont.FontSize = modelObject.ViewSetting.ResultGridFont is not null ? modelObject.ViewSetting.ResultGridFont.FontSize : 10f;
                transferObject.ViewSetting.ResultGridFont.Bold = modelObject.ViewSetting.ResultGridFont is not null ? modelObject.ViewSetting.ResultGridFont.Bold : false;
                transferObject.ViewSetting.ResultGridFont.Italic = modelObject.ViewSetting.ResultGridFont is not null ? modelObject.ViewSetting.ResultGridFont.Italic : false;
            }

            // Version numbers and the version-change flag are copied as they are; a null version
            // number stays null.
            transferObject.MajorVersionNumber = modelObject.MajorVersionNumber == null ? null : modelObject.MajorVersionNumber;
            transferObject.MinorVersionNumber = modelObject.MinorVersionNumber == null ? null : modelObject.MinorVersionNumber;
            transferObject.BuildVersionNumber = modelObject.BuildVersionNumber == null ? null : modelObject.BuildVersionNumber;
            transferObject.EnableVersionChange = modelObject.EnableVersionChange;
            return transferObject;
        }

        /// <summary>
        /// Creates the model object starting from a transfer object. Transfer objects are used for UNDO/REDO or for copy and paste.
        /// </summary>
        /// <param name="transferObject">The transfer object.</param>
        /// <returns>The model object copy of the settings.</returns>
        public static Setting CreateMO(SettingTO transferObject)
        {
            Setting modelObject = new Setting();
            modelObject.ViewSetting = new ParatiePlus.Settings.ViewSetting();
            modelObject.SocietySetting = new ParatiePlus.Settings.SocietySetting();
            modelObject.ViewSetting.DesignSectionTitleFont = new ParatiePlus.Settings.FontSettings();
            modelObject.ViewSetting.NormalFont = new ParatiePlus.Settings.FontSettings();
            modelObject.ViewSetting.SmallFont = new ParatiePlus.Settings.FontSettings();
            modelObject.ViewSetting.ResultGridFont = new ParatiePlus.Settings.FontSettings();

            // Apart from SignificantDigits and ExternalTextEditor, the lines from here to 114 read
            // transferObject.ViewSetting and transferObject.SocietySetting directly, so both must
            // be non-null.
            modelObject.AlwaysFitToView = transferObject.AlwaysFitToView;
            modelObject.PinGraphsScale = transferObject.PinGraphsScale;
            modelObject.AutoSave = transferObject.AutoSave;
            // A PhysicalLength is always created here, even when the transfer object holds null,
            // and in that case it gets a null value. A round trip model → TO → model therefore
            // turns a null distance into a PhysicalLength whose Value is null.
            modelObject.ViewSetting.GridDeltaXP = new PhysicalLength(transferObject.ViewSetting.GridDeltaXP is not null ? transferObject.ViewSetting.GridDeltaXP.Value : null);
            modelObject.ViewSetting.GridDeltaZP = new PhysicalLength(transferObject.ViewSetting.GridDeltaZP is not null ? transferObject.ViewSetting.GridDeltaZP.Value : null);
            modelObject.ViewSetting.SnapDeltaXP = new PhysicalLength(transferObject.ViewSetting.SnapDeltaXP is not null ? transferObject.ViewSetting.SnapDeltaXP.Value : null);
            modelObject.ViewSetting.SnapDeltaZP = new PhysicalLength(transferObject.ViewSetting.SnapDeltaZP is not null ? transferObject.ViewSetting.SnapDeltaZP.Value : null);
            // MouseOverThickness is copied with no default, while SignificantDigits keeps the
            // fallback of 5 used by CreateTO.
            modelObject.ViewSetting.MouseOverThickness = transferObject.ViewSetting.MouseOverThickness;
            modelObject.ViewSetting.SignificantDigits = transferObject is null || transferObject.ViewSetting is null ? 5 : transferObject.ViewSetting.SignificantDigits;
            // As in CreateTO, these conditionals give the same result as a direct assignment, so
            // the model gets the same string and image references that the transfer object holds.
            modelObject.SocietySetting.SocietyName = transferObject.SocietySetting.SocietyName is null ? null : transferObject.SocietySetting.SocietyName;
            modelObject.SocietySetting.EngineerName = transferObject.SocietySetting.EngineerName is null ? null : transferObject.SocietySetting.EngineerName;
            modelObject.SocietySetting.SocietyImage = transferObject.SocietySetting.SocietyImage is null ? null : transferObject.SocietySetting.SocietyImage;
            modelObject.DefaultLanguage = transferObject.DefaultLanguage;
            modelObject.DefaultUom = transferObject.DefaultUom;
            modelObject.ProjectsFolder = transferObject.ProjectsFolder;
            modelObject.DesignAssumptionCollectionFolder = transferObject.DesignAssumptionCollectionFolder;
            modelObject.ExternalTextEditor = transferObject is null ? string.Empty : transferObject.ExternalTextEditor;


            // Uses the same per-font defaults as CreateTO (empty family, size 10, not bold, not
            // italic) when a font is null. If ViewSetting is null, the fonts keep the initial
            // values of a new FontSettings.
            if (transferObject.ViewSetting is not null)
            { 
                modelObject.ViewSetting.DesignSectionTitleFont.FontFamily = transferObject.ViewSetting.DesignSectionTitleFont is not null ? transferObject.ViewSetting.DesignSectionTitleFont.FontFamily : string.Empty;
                modelObject.ViewSetting.DesignSectionTitleFont.FontSize = transferObject.ViewSetting.DesignSectionTitleFont is not null ? transferObject.ViewSetting.DesignSectionTitleFont.FontSize : 10f;
                modelObject.ViewSetting.DesignSectionTitleFont.Bold = transferObject.ViewSetting.DesignSectionTitleFont is not null ? transferObject.ViewSetting.DesignSectionTitleFont.Bold : false;
                modelObject.ViewSetting.DesignSectionTitleFont.Italic = transferObject.ViewSetting.DesignSectionTitleFont is not null ? transferObject.ViewSetting.DesignSectionTitleFont.Italic : false;

                modelObject.ViewSetting.NormalFont.FontFamily = transferObject.ViewSetting.NormalFont is not null ? transferObject.ViewSetting.NormalFont.FontFamily : string.Empty;
                modelObject.ViewSetting.NormalFont.FontSize = transferObject.ViewSetting.NormalFont is not null ? transferObject.ViewSetting.NormalFont.FontSize : 10f;
                modelObject.ViewSetting.NormalFont.Bold = transferObject.ViewSetting.NormalFont is not null ? transferObject.ViewSetting.NormalFont.Bold : false;
                modelObject.ViewSetting.NormalFont.Italic = transferObject.ViewSetting.NormalFont is not null ? transferObject.ViewSetting.NormalFont.Italic : false;

                modelObject.ViewSetting.SmallFont.FontFamily = transferObject.ViewSetting.SmallFont is not null ? transferObject.ViewSetting.SmallFont.FontFamily : string.Empty;
                modelObject.ViewSetting.SmallFont.FontSize = transferObject.ViewSetting.SmallFont is not null ? transferObject.ViewSetting.SmallFont.FontSize : 10f;
                modelObject.ViewSetting.SmallFont.Bold = transferObject.ViewSetting.SmallFont is not null ? transferObject.ViewSetting.SmallFont.Bold : false;
                modelObject.ViewSetting.SmallFont.Italic = transferObject.ViewSetting.SmallFont is not null ? transferObject.ViewSetting.SmallFont.Italic : false;

                modelObject.ViewSetting.ResultGridFont.FontFamily = transferObject.ViewSetting.ResultGridFont is not null ? transferObject.ViewSetting.ResultGridFont.FontFamily : string.Empty;
                modelObject.ViewSetting.ResultGridFont.FontSize = transferObject.ViewSetting.ResultGridFont is not null ? transferObject.ViewSetting.ResultGridFont.FontSize : 10f;
                modelObject.ViewSetting.ResultGridFont.Bold = transferObject.ViewSetting.ResultGridFont is not null ? transferObject.ViewSetting.ResultGridFont.Bold : false;
                modelObject.ViewSetting.ResultGridFont.Italic = transferObject.ViewSetting.ResultGridFont is not null ? transferObject.ViewSetting.ResultGridFont.Italic : false;
            }
            // Version fields are copied last and as they are, so the rebuilt model carries the
            // same version numbers and change flag as the transfer object.
            modelObject.MajorVersionNumber = transferObject.MajorVersionNumber;
            modelObject.MinorVersionNumber = transferObject.MinorVersionNumber;
            modelObject.BuildVersionNumber = transferObject.BuildVersionNumber;
            modelObject.EnableVersionChange = transferObject.EnableVersionChange;
            return modelObject;
        }

    }

}
