/*
 * Shows a water line part's elevation in a tooltip, passed to ToolTipUtil.SetValue with the
 * elevation of an original part stored beforehand. The original must be set before
 * WaterLinePartTO, whose setter reads it without a null check.
 */
using System.Windows.Controls;
using System.Windows.Media;

using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Component;

   /// <summary>
   /// Interaction logic for WaterLinePartToolTip.xaml
   /// </summary>
   public partial class WaterLinePartToolTip : Canvas
   {
      WaterLinePartTO _originalWaterLinePartTO;

      public WaterLinePartToolTip ()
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

      public WaterLinePartTO OriginalWaterLinePartTO
      {
         set
         {
            // Null is ignored and the previous original is kept, so this setter never clears it.
            if ( value is not null )
            {
               _originalWaterLinePartTO = value;
            }
         }
      }

      public WaterLinePartTO WaterLinePartTO
      {
         set
         {
            ToolTipUtil.SetValue(ElevationValue, value.Elevation, _originalWaterLinePartTO.Elevation);
         }
      }
   }
