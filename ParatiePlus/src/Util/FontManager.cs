/*
 * Maps each kind of drawing or results label to one of the application's font presets and copies
 * that preset onto a WPF element. Every public method reads its preset from
 * ServiceLocator.ApplicationService.Setting.ViewSetting at the moment it is called, so a later
 * change to the settings reaches a label only when its Apply method runs again. Element-specific
 * methods forward to ApplySmallFont, ApplyNormalFont or ApplyResultGridFont, which pick the
 * preset, and the private SetFont overloads then write family, size, weight and style. The class
 * keeps no fields, so nothing is cached between calls.
 */
using ParatiePlus.Settings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Util
{
    /// <summary>
    /// Callers use the method named after the element they draw, and the small-or-normal choice
    /// lives only here, so moving an element to another preset means changing just its forwarding
    /// call.
    /// </summary>
    public static class FontManager
    {
        // AnnularRing
        public static void ApplyFontForAnnularRing(Label label)
        {
            // Annular ring labels use the small preset, as do fixed supports, rakers, slip
            // restraints, springs and the small variants of slabs, struts and tie-backs.
            ApplySmallFont(label);
        }

        // Dred
        public static void ApplyFontForDred(Label label)
        {
            // Dred labels use the normal preset, like most other element labels in this class.
            ApplyNormalFont(label);
        }

        // FixedSupport
        public static void ApplyFontForFixedSupport(Label label)
        {
            ApplySmallFont(label);
        }

        // Raker
        public static void ApplyFontForRaker(Label label)
        {
            ApplySmallFont(label);
        }

        // Slab normal
        public static void ApplyFontForSlabNormal(Label label)
        {
            ApplyNormalFont(label);
        }

        // Slab small
        public static void ApplyFontForSlabSmall(Label label)
        {
            ApplySmallFont(label);
        }

        // SlipRestraint
        public static void ApplyFontForSlipRestraint(Label label)
        {
            ApplySmallFont(label);
        }

        // SlopeStabilityCenterOfGrids
        public static void ApplyFontForSlopeStabilityCenterOfGrids(Label label)
        {
            // Center-of-grid labels, critical surfaces and the FsMin surface all share the normal
            // preset.
            ApplyNormalFont(label);
        }

        // SlopeStabilityCriticalSurfaces
        public static void ApplyFontForSlopeStabilityCriticalSurfaces(Label label)
        {
            ApplyNormalFont(label);
        }

        // SlopeStabilityCriticalSurfaceFsMin
        public static void ApplyFontForSlopeStabilityCriticalSurfaceFsMin(Label label)
        {
            ApplyNormalFont(label);
        }

        // SoilLayer
        public static void ApplyFontForSoilLayer(Label label)
        {
            ApplyNormalFont(label);
        }

        // Spring
        public static void ApplyFontForSpring(Label label)
        {
            ApplySmallFont(label);
        }

        // Strut normal
        public static void ApplyFontForStrutNormal(Label label)
        {
            ApplyNormalFont(label);
        }

        // Strut small
        public static void ApplyFontForStrutSmall(Label label)
        {
            ApplySmallFont(label);
        }

        // Surcharges
        public static void ApplyFontForSurcharges(Label label)
        {
            ApplyNormalFont(label);
        }

        // SurfaceSurcharge
        public static void ApplyFontForSurfaceSurcharge(Label label)
        {
            ApplyNormalFont(label);
        }

        // TieBack normal
        public static void ApplyFontForTieBackNormal(Label label)
        {
            ApplyNormalFont(label);
        }

        // TieBack small
        public static void ApplyFontForTieBackSmall(Label label)
        {
            ApplySmallFont(label);
        }

        // TopLinePart Value
        public static void ApplyFontForTopLinePart(Label label)
        {
            ApplyNormalFont(label);
        }

        // LineLoad Value
        public static void ApplyFontForWallLineLoad(Label label)
        {
            ApplyNormalFont(label);
        }

        // WallSurfaceSurcharge
        public static void ApplyFontForWallSurfaceSurcharge(Label label)
        {
            ApplyNormalFont(label);
        }

        // WaterLinePart
        public static void ApplyFontForWaterLinePart(Label label)
        {
            ApplyNormalFont(label);
        }

        // Zcut
        public static void ApplyFontForZcut(Label label)
        {
            ApplyNormalFont(label);
        }

        // Seepage Results Ax et al.
        public static void ApplyFontForSeepageResults(Label label)
        {
            ApplyNormalFont(label);
        }

        // Flowlines
        public static void ApplyFontForFluxViewPort(Label label)
        {
            // The flowlines label forwards to the normal preset, as the seepage results and grid
            // labels do.
            ApplyNormalFont(label);
        }

        // Grid (Design Assumptions)
        public static void ApplyFontForGrid(Label label)
        {
            ApplyNormalFont(label);
        }

        // for general result tables
        public static void ApplyFontForResultsGrid(Label label)
        {
            // Result tables take the dedicated ResultGridFont preset rather than the small or
            // normal one.
            ApplyResultGridFont(label);
        }

        /// <summary>
        /// TextBlock is not a Control in WPF, so it needs its own overload that ends in the
        /// TextBlock version of SetFont.
        /// </summary>
        public static void ApplyFontForResultsGrid(TextBlock textBlock)
        {
            ApplyResultGridFont(textBlock);
        }

        public static void ApplyFontForQuote(Label label)
        {
            ApplyNormalFont(label);
        }

        public static void ApplyFontForSeismicFont(Label label)
        {
            // Reads SmallFont directly, so the result is the same as calling
            // ApplySmallFont(label).
            var settingFontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.SmallFont;
            SetFont(label, settingFontSettings);
        }

        public static void ApplyDriveResistFont(Label label)
        {
            ApplyNormalFont(label);
        }

        /// <summary>
        /// A Label argument binds to this overload rather than the Control one because Label is the
        /// more specific type; both end in the same property assignments.
        /// </summary>
        public static void ApplySmallFont(Label label)
        {
            var settingFontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.SmallFont;

            SetFont(label, settingFontSettings);
        }

        /// <summary>
        /// Accepts any Control, so elements other than labels can share the small preset.
        /// </summary>
        public static void ApplySmallFont(Control control)
        {
            var settingFontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.SmallFont;

            SetFont(control, settingFontSettings);
        }

        public static void ApplyNormalFont(Label label)
        {
            var settingFontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.NormalFont;

            SetFont(label, settingFontSettings);
        }

        public static void ApplyNormalFont(Control control)
        {
            var settingFontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.NormalFont;

            SetFont(control, settingFontSettings);
        }

        /// <summary>
        /// Design section titles and warnings each have their own preset, separate from the small
        /// and normal ones.
        /// </summary>
        public static void ApplyDesignSectionTitleFont(Label label)
        {
            var fontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.DesignSectionTitleFont;
            SetFont(label, fontSettings);
        }

        public static void ApplyDesignSectionWarningFont(Label label)
        {
            var fontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.DesignSectionWarningFont;
            SetFont(label, fontSettings);
        }

        public static void ApplyResultGridFont(Label label)
        {
            var fontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.ResultGridFont;
            SetFont(label, fontSettings);
        }

        public static void ApplyResultGridFont(TextBlock textBlock)
        {
            var fontSettings = ServiceLocator.ApplicationService.Setting.ViewSetting.ResultGridFont;
            SetFont(textBlock, fontSettings);
        }

        /// <summary>
        /// Sets all four font properties on every call, so applying a different preset fully
        /// replaces the earlier look instead of merging with it.
        /// </summary>
        private static void SetFont(Label label, FontSettings fontSettings)
        {
            // A new FontFamily is built from the stored family name on each call.
            label.FontFamily = new FontFamily(fontSettings.FontFamily);
            label.FontSize = fontSettings.FontSize;

            // Both branches assign a weight explicitly, so a label made bold earlier returns to
            // normal weight when the current preset is not bold.
            if (fontSettings.Bold)
            {
                label.FontWeight = FontWeights.Bold;
            }
            else
            {
                label.FontWeight = FontWeights.Normal;
            }

            // The same applies to style: a non-italic preset resets an earlier italic style to
            // normal.
            if (fontSettings.Italic)
            {
                label.FontStyle = FontStyles.Italic;
            }
            else
            {
                label.FontStyle = FontStyles.Normal;
            }
        }

        /// <summary>
        /// Follows the same steps as the Label version, for text blocks in result grids.
        /// </summary>
        private static void SetFont(TextBlock textBlock, FontSettings fontSettings)
        {
            textBlock.FontFamily = new FontFamily(fontSettings.FontFamily);
            textBlock.FontSize = fontSettings.FontSize;

            if (fontSettings.Bold)
            {
                textBlock.FontWeight = FontWeights.Bold;
            }
            else
            {
                textBlock.FontWeight = FontWeights.Normal;
            }

            if (fontSettings.Italic)
            {
                textBlock.FontStyle = FontStyles.Italic;
            }
            else
            {
                textBlock.FontStyle = FontStyles.Normal;
            }
        }

        /// <summary>
        /// Follows the same steps as the Label version and is reached through the Control-typed
        /// ApplySmallFont and ApplyNormalFont overloads.
        /// </summary>
        private static void SetFont(Control control, FontSettings fontSettings)
        {
            control.FontFamily = new FontFamily(fontSettings.FontFamily);
            control.FontSize = fontSettings.FontSize;

            if (fontSettings.Bold)
            {
                control.FontWeight = FontWeights.Bold;
            }
            else
            {
                control.FontWeight = FontWeights.Normal;
            }

            if (fontSettings.Italic)
            {
                control.FontStyle = FontStyles.Italic;
            }
            else
            {
                control.FontStyle = FontStyles.Normal;
            }
        }
    }
}
