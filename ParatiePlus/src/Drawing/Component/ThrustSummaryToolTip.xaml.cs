/*
 * Shows a thrust summary as a tooltip canvas: callers set a title and six preformatted strings for
 * total, pore-pressure and effective thrust, the minimum and maximum allowable thrust, and the
 * maximum allowable percentage, each written into its own label. Font settings live in one field
 * and reach the labels by two routes. Assigning FontSettings runs ApplyFontSettings over every
 * label. Each value setter also copies the size and family onto its own label when settings are
 * already present, so the value labels get font handling whichever of the two is set first.
 */
using System.Windows.Controls;
using System.Windows.Media;

using log4net;

using ParatiePlus.Settings;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Component;

   /// <summary>
   /// Interaction logic for ThrustSummaryToolTip.xaml
   /// </summary>
   public partial class ThrustSummaryToolTip : Canvas
   {
      /// <summary>
      /// Shared by all instances and used here only for the constructor's debug message.
      /// </summary>
      private static readonly ILog logger =
         LogManager.GetLogger ( typeof ( ThrustSummaryToolTip ) );

      /// <summary>
      /// Null until assigned, and while it is null neither route touches any label's font.
      /// </summary>
      private FontSettings fontSettings;

      public ThrustSummaryToolTip ()
      {
         this.InitializeComponent ();
         logger.Debug ( "CONSTR: ThrustSummaryToolTip" );
      }

      public  FontSettings FontSettings
      {
         get { return fontSettings; }
         // Assigning null stores it but leaves fonts applied earlier on the labels, because every
         // per-label call is then skipped.
         set 
         { 
               fontSettings = value;
               ApplyFontSettings();
         }
      }

      /// <summary>
      /// Write-only; besides the text it forces the title label visible, so a caller that never
      /// sets it leaves the visibility given in the markup.
      /// </summary>
      public string Title
      {
         set
         {
            this.TextTitle.Content = value;
            this.TextTitle.Visibility = System.Windows.Visibility.Visible;
         }
      }

      public string TrueTotalThrustValueString
      {
          set
          {
             this.TrueTotalThrustValue.Content = value;
             // Reads the property, which returns the same field; a new FontFamily is built from
             // the stored family name on every assignment.
             if ( FontSettings != null )
             {
                 TrueTotalThrustValue.FontSize = FontSettings.FontSize;
                 TrueTotalThrustValue.FontFamily = new FontFamily(FontSettings.FontFamily);
             }
          }
      }

      public string PorePressureThrustValueString
      {
         set
         {
            this.PorePressureThrustValue.Content = value;
            if ( FontSettings != null )
            {
                 PorePressureThrustValue.FontSize = FontSettings.FontSize;
                 PorePressureThrustValue.FontFamily = new FontFamily(FontSettings.FontFamily);
            }
         }
      }	

      public string TrueEffectiveThrustValueString
      {
         set
         {
            this.TrueEffectiveThrustValue.Content = value;
            if ( FontSettings != null )
            {
                 TrueEffectiveThrustValue.FontSize = FontSettings.FontSize;
                 TrueEffectiveThrustValue.FontFamily = new FontFamily(FontSettings.FontFamily);
            }
         }
      }	

      public string MinimumAllowableThrustValueString
      {
         set
         {
            this.MinimumAllowableThrustValue.Content = value;
            if ( FontSettings != null )
            {
                 MinimumAllowableThrustValue.FontSize = FontSettings.FontSize;
                 MinimumAllowableThrustValue.FontFamily = new FontFamily(FontSettings.FontFamily);
            }
         }
      }

      public string MaximumAllowableThrustValueString
      {
         set
         {
            this.MaximumAllowableThrustValue.Content = value;
            if ( FontSettings != null )
            {
                 MaximumAllowableThrustValue.FontSize = FontSettings.FontSize;
                 MaximumAllowableThrustValue.FontFamily = new FontFamily(FontSettings.FontFamily);
            }
         }
      }

      public string MaximumAllowableThrustPercentageValueString
      {
         set
         {
            this.MaximumAllowableThrustPercentageValue.Content = value;
            if ( FontSettings != null )
            {
                 MaximumAllowableThrustPercentageValue.FontSize = FontSettings.FontSize;
                 MaximumAllowableThrustPercentageValue.FontFamily = new FontFamily(FontSettings.FontFamily);
            }
         }
      }

      /// <summary>
      /// Covers the six caption labels, the title and the six value labels; a label added to the
      /// markup needs its own line here to receive fonts.
      /// </summary>
      private void ApplyFontSettings()
      {
         ApplyFontSettings(TrueTotalThrustLabel);
         ApplyFontSettings(PorePressureThrustLabel);
         ApplyFontSettings(TrueEffectiveThrustLabel);
         ApplyFontSettings(MinimumAllowableThrustLabel);
         ApplyFontSettings(MaximumAllowableThrustLabel);
         ApplyFontSettings(MaximumAllowableThrustPercentageLabel);
         ApplyFontSettings(TextTitle);
         ApplyFontSettings(TrueTotalThrustValue);
         ApplyFontSettings(PorePressureThrustValue);
         ApplyFontSettings(TrueEffectiveThrustValue);
         ApplyFontSettings(MinimumAllowableThrustValue);
         ApplyFontSettings(MaximumAllowableThrustValue);
         ApplyFontSettings(MaximumAllowableThrustPercentageValue);
      }

      /// <summary>
      /// The stored settings only gate the call, since FontManager.ApplyFontForResultsGrid receives
      /// just the label and not fontSettings.
      /// </summary>
      private void ApplyFontSettings(Label label )
      {
         if ( fontSettings != null )
         {
            FontManager.ApplyFontForResultsGrid(label);
         }
      }
   }
