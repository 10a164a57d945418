/*
 * Point handle for a slip restraint that feeds a SlipRestraintToolTip. The constructor keeps the
 * SlipRestraintTO passed in together with the value SlipRestraintTO.Clone returns at that moment.
 * CreateToolTipBox titles the tooltip from the clone's name and hands it the clone, and
 * UpdateToolTipBox later hands it the live object when that is not null.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlusModel.Model;

namespace ParatiePlus.Drawing.Figure
{
    // Slip Restraint Point figure
    public class SlipRestraintPointHandle : BasePointHandle
    {
        public SlipRestraintTO SlipRestraintTO;
        /// <summary>
        /// Value from Clone at construction; used only for the tooltip title and its
        /// OriginalSlipRestraintTO.
        /// </summary>
        public SlipRestraintTO OriginalSlipRestraintTO;

        //costruttore
        public SlipRestraintPointHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, bool isFreePoint, PointXZ centerP, SlipRestraintTO slipRestraintTO)
        : base(geometryInfo, canvas, overlayedInfoCanvas, isFreePoint, centerP)
        {
            this.SlipRestraintTO = slipRestraintTO;
            this.OriginalSlipRestraintTO = SlipRestraintTO.Clone(slipRestraintTO);
        }
        #region Method
        //inizializza il tooltip per il punto del vincolo di scorrimento
        protected override void CreateToolTipBox()
        {
            // Assigned before base.CreateToolTipBox so the base method sees a
            // SlipRestraintToolTip; the casts below rely on it staying one.
            ToolTipBox = new SlipRestraintToolTip();
            base.CreateToolTipBox();

            ((SlipRestraintToolTip)this.ToolTipBox).Title = "Slip Restraint <" + OriginalSlipRestraintTO.Name + ">";
            ((SlipRestraintToolTip)this.ToolTipBox).OriginalSlipRestraintTO = this.OriginalSlipRestraintTO;
        }

        //aggiorna il tooltip per il punto del vincolo di scorrimento, utilizzando le informazioni dello SlipRestraintTO corrente
        protected override void UpdateToolTipBox()
        {
            // A null SlipRestraintTO leaves the tooltip's previous value in place.
            if (this.SlipRestraintTO != null)
            {
                ((SlipRestraintToolTip)this.ToolTipBox).SlipRestraintTO = this.SlipRestraintTO;
            }
        }
        #endregion

        #region Log
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlipRestraintPointHandle));
        #endregion
    }
}
