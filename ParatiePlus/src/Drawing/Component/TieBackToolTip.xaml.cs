/*
 * Shows a tie-back's start and end coordinates, angle, free length and bond length in a tooltip,
 * each paired with the same value from an original tie-back kept in a field. OriginalTieBackTO
 * must be assigned before TieBackTO, because the latter reads the stored original without a null
 * check.
 */
using System.Windows.Controls;
using System.Windows.Media;

using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Component;

   /// <summary>
   /// Interaction logic for TieBackToolTip.xaml
   /// </summary>
   public partial class TieBackToolTip : Canvas
   {
      TieBackTO _originalTieBackTO;

      public TieBackToolTip ()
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

      public TieBackTO OriginalTieBackTO 
      {
         // A null value is ignored, so the previous original stays in place.
         set 
         { 
            if ( value is not null )
            {
               _originalTieBackTO = value;
            }
         }
      }

      public TieBackTO TieBackTO 
      {
         set
         {
            ToolTipUtil.SetValue(StartPointXValue, value.X, _originalTieBackTO.X);
            ToolTipUtil.SetValue(StartPointZValue, value.Z, _originalTieBackTO.Z);
            // End points are not fields of the object; TieBackDO.GetEndPoint computes them for
            // both the current and the original, and is called twice per object.
            ToolTipUtil.SetValue(EndPointXValue, TieBackDO.GetEndPoint(value).X, TieBackDO.GetEndPoint(_originalTieBackTO).X);
            ToolTipUtil.SetValue(EndPointZValue, TieBackDO.GetEndPoint(value).Z, TieBackDO.GetEndPoint(_originalTieBackTO).Z);
            ToolTipUtil.SetValue(AngleText, value.Angle, _originalTieBackTO.Angle);
            ToolTipUtil.SetValue(FreeLengthText, value.FreeLength, _originalTieBackTO.FreeLength);
            ToolTipUtil.SetValue(BondLengthText, value.BondLength, _originalTieBackTO.BondLength);
         }
      }
   }
