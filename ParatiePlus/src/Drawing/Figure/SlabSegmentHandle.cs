/*
 * Wraps a slab transfer object in a segment handle and feeds it to a slab tooltip. Each
 * constructor keeps the SlabTO passed in together with the value SlabTO.Clone returns at that
 * moment. CreateToolTipBox titles the tooltip with the clone's name and hands it the clone, while
 * UpdateToolTipBox later hands it the live SlabTO, so the tooltip holds both the starting and the
 * current slab data.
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
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using ParatiePlusModel.Model;
using DrawingPoint = System.Windows.Point;

namespace ParatiePlus.Drawing.Figure
{
    //Slab Segment figure
    public class SlabSegmentHandle : BaseSegmentHandle
    {
        /// <summary>
        /// The caller's slab object, held by reference; UpdateToolTipBox passes it to the tooltip
        /// whenever it is not null.
        /// </summary>
        public SlabTO SlabTO;
        /// <summary>
        /// Value returned by SlabTO.Clone at construction; it supplies the tooltip title and the
        /// tooltip's OriginalSlabTO.
        /// </summary>
        public SlabTO OriginalSlabTO;

        //costruttore
        public SlabSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PointXZ centerP, double? widthS, double? heightS, SlabTO slabTO)
        : base(geometryInfo, canvas, overlayedInfoCanvas, centerP, widthS, heightS)
        {
            this.SlabTO = slabTO;
            this.OriginalSlabTO = SlabTO.Clone(slabTO);
        }


        //costruttore
        public SlabSegmentHandle(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, PhysicalRect rect, double? deltaXScreen, double? deltaYScreen, double? fixedWidthScreen, double? fixedHeightScreen, SlabTO slabTO)
        : base(geometryInfo, canvas, overlayedInfoCanvas, rect, deltaXScreen, deltaYScreen, fixedWidthScreen, fixedHeightScreen)
        {
            this.SlabTO = slabTO;
            this.OriginalSlabTO = SlabTO.Clone(slabTO);
        }

       
        //inizializza il tooltip per il segmento della soletta
        protected override void CreateToolTipBox()
        {
            // The SlabToolTip is assigned before base.CreateToolTipBox runs so the base method
            // works on this instance, and the casts below rely on ToolTipBox staying a
            // SlabToolTip.
            ToolTipBox = new SlabToolTip();

            base.CreateToolTipBox();

            ((SlabToolTip)ToolTipBox).Title = "Slab <" + OriginalSlabTO.Name + ">";
            ((SlabToolTip)ToolTipBox).OriginalSlabTO = this.OriginalSlabTO;
        }


        /// <summary>
        /// aggiorna il tooltip per il segmento della soletta, utilizzando le informazioni dello SlabTO corrente
        /// </summary>
        protected override void UpdateToolTipBox()
        {
            // A null SlabTO leaves whatever the tooltip last held.
            if (SlabTO != null)
            {
                ((SlabToolTip)ToolTipBox).SlabTO = this.SlabTO;
            }
        }
       
    }
}
