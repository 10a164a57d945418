/*
 * Shows a well point's X position in a tooltip, given to ToolTipUtil.SetValue with the X of an
 * original well point kept in a field. OriginalWellPointTO must be assigned before WellPointTO,
 * which reads it without a null check.
 */
using System.Windows.Controls;
using System.Windows.Media;

using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Component;

   /// <summary>
   /// Interaction logic for WellPointToolTip.xaml
   /// </summary>
   public partial class WellPointToolTip : Canvas
   {
      WellPointTO _originalWellPointTO;

      public WellPointToolTip ()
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

      public WellPointTO OriginalWellPointTO
      {
         set
         {
            if ( value is not null )
            {
               _originalWellPointTO = value;
            }
         }
      }

      public WellPointTO WellPointTO
      {
         set
         {
            // Only X reaches the tooltip, written to a label named for a start point.
            ToolTipUtil.SetValue(StartPointXValue, value.X, _originalWellPointTO.X);
         }
      }
   }
