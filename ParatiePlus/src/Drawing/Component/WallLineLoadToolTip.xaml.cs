/*
 * Shows a wall line load's elevation in a tooltip, handing ToolTipUtil.SetValue both the current
 * elevation and the one from an original load stored earlier. OriginalWallLineLoadTO must be
 * assigned before WallLineLoadTO, whose setter reads it without a null check; a null original is
 * ignored and the previous one kept.
 */
using System.Windows.Controls;
using System.Windows.Media;

using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Component;

   /// <summary>
   /// Interaction logic for WallLineLoadToolTip.xaml
   /// </summary>
   public partial class WallLineLoadToolTip : Canvas
   {
      WallLineLoadTO _originalWallLineLoadTO;

      public WallLineLoadToolTip ()
      {
         this.InitializeComponent ();
      }

      public string Title
      {
         set
         {
            this.TextTitle.Content = value;
            this.TextTitle.Visibility = System.Windows.Visibility.Visible;
         }
      }

      public WallLineLoadTO OriginalWallLineLoadTO
      {
         set
         {
            if ( value is not null )
            {
               _originalWallLineLoadTO = value;
            }
         }
      }

      public WallLineLoadTO WallLineLoadTO
      {
         set
         {
            // Only the elevation is shown; no other field of the load reaches the tooltip.
            ToolTipUtil.SetValue(ElevationValue, value.Elevation, _originalWallLineLoadTO.Elevation);
         }
      }
   }
