/*
 * Builds a canvas tooltip for a surface surcharge, showing its start X, end X and Quota. A caller
 * sets an optional title, then the original surcharge, then the edited one. The edited setter
 * pairs each of the three new values with its original and passes them to ToolTipUtil.SetValue for
 * the matching label.
 */
using ParatiePlus.TransferObject;
using System.Windows;
using System.Windows.Controls;
using static ParatiePlus.TransferObject.PointGridTO;

namespace ParatiePlus.Drawing.Component
{
    /// <summary>
    /// Logica di interazione per SurfaceSurchargeToolTip.xaml
    /// </summary>
    public partial class SurfaceSurchargeToolTip : Canvas
    {
        public SurfaceSurchargeToolTip()
        {
            InitializeComponent();
        }

        public string Title
        {
            set
            {
                TextTitle.Content = value;
                // Makes the title label visible whenever a title is assigned.
                TextTitle.Visibility = Visibility.Visible;
            }
        }

        // Questo e' il riferimento a SurfaceSurcharge precedente
        private SurfaceSurchargeTO _originalSurfaceSurchargeTO;

        /// <summary>
        /// Set the SurfaceSurchargeTO conteining original values.
        /// </summary>
        public SurfaceSurchargeTO OriginalSurfaceSurchargeTO
        {
            set
            {
                // Null is skipped, so an earlier original survives.
                if (value != null)
                {
                    _originalSurfaceSurchargeTO = value;
                }
            }
        }

        /// <summary>
        /// Set the tooltip with new SurfaceSurchargeTO
        /// </summary>
        public SurfaceSurchargeTO SurfaceSurchargeTO
        {
            set
            {
                // Requires a stored original and a non-null value, since StartX, EndX and Quota
                // are read from both without null checks.
                ToolTipUtil.SetValue(StartXValue, value.StartX, _originalSurfaceSurchargeTO.StartX);
                ToolTipUtil.SetValue(EndXValue, value.EndX, _originalSurfaceSurchargeTO.EndX);            
                ToolTipUtil.SetValue(QuotaValue, value.Quota, _originalSurfaceSurchargeTO.Quota);
            }
        }
            
    }
}
