/*
 * Shows a wall element's top and bottom elevations in a tooltip, each passed to
 * ToolTipUtil.SetValue with the same field of an original element kept in a field.
 * OriginalWallElementTO must be set first, as WallElementTO reads it without a null check.
 */
using System.Windows.Controls;
using System.Windows.Media;

using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Component;

   /// <summary>
   /// Interaction logic for WallElementToolTip.xaml
   /// </summary>
   public partial class WallElementToolTip : Canvas
   {
      WallElementTO _originalWallElementTO;

      public WallElementToolTip ()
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

      public WallElementTO OriginalWallElementTO
      {
         set
         {
            // Null is ignored, keeping the earlier original.
            if ( value is not null )
            {
               _originalWallElementTO = value;
            }
         }
      }

      public WallElementTO WallElementTO
      {
         set
         {
            // The ZMax label takes the element's Z, while the ZMin label takes ZMin.
            ToolTipUtil.SetValue(ZMaxValue, value.Z, _originalWallElementTO.Z);
            ToolTipUtil.SetValue(ZMinValue, value.ZMin, _originalWallElementTO.ZMin);
         }
      }
   }
