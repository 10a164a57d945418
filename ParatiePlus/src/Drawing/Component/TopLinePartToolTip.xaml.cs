/*
 * Shows a point's X and Z in a tooltip next to the matching coordinates of an original point held
 * in a field. OriginalPoint has to be set before Point, which reads it without a null check.
 */
using System.Windows.Controls;
using System.Windows.Media;

using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Component;

   /// <summary>
   /// Interaction logic for TopLinePartToolTip.xaml
   /// </summary>
   public partial class TopLinePartToolTip : Canvas
   {
      PointXZ _originalPoint;

      public TopLinePartToolTip ()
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

      public PointXZ OriginalPoint
      {
         set
         {
            if ( value is not null )
            {
            	// Keeps a new PointXZ built from the value instead of the caller's reference; a
            	// null value leaves the earlier one in place.
            	_originalPoint = new PointXZ(value);
            }
         }
      }

      public PointXZ Point
      {
         set
         {
            ToolTipUtil.SetValue(PointXValue, value.X, _originalPoint.X);
            ToolTipUtil.SetValue(PointZValue, value.Z, _originalPoint.Z);
         }
      }
   }
