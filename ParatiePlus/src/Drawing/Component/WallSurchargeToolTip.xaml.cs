/*
 * Shows the top and lower elevations of a wall surcharge in a tooltip, each passed to
 * ToolTipUtil.SetValue alongside the same elevation of an original surcharge kept in a field.
 * OriginalWallSurchargeTO has to be set before WallSurchargeTO, which reads it without a null
 * check.
 */
using System.Windows.Controls;
using System.Windows.Media;

using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Component;

   /// <summary>
   /// Interaction logic for WallSurchargeToolTip.xaml
   /// </summary>
   public partial class WallSurchargeToolTip : Canvas
   {
      WallSurchargeTO _originalWallSurchargeTO;

      public WallSurchargeToolTip ()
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

      public WallSurchargeTO OriginalWallSurchargeTO
      {
         set
         {
            // A null argument is skipped, so the earlier original remains.
            if ( value is not null )
            {
               _originalWallSurchargeTO = value;
            }
         }
      }

      public WallSurchargeTO WallSurchargeTO
      {
         set
         {
            ToolTipUtil.SetValue(TopElevationValue, value.TopElevation, _originalWallSurchargeTO.TopElevation);
            ToolTipUtil.SetValue(LowerElevationValue, value.LowerElevation, _originalWallSurchargeTO.LowerElevation);
         }
      }
   }
