using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Classe tipo sorgente per il trascinamento del segmento rotto di una polilinea
    /// </summary>
    public class WaterLineSegmentSourceObject
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="waterTO">WaterTO associata.</param>
        /// <param name="handle">Handle del segmento.</param>
        public WaterLineSegmentSourceObject(WaterTO waterTO, WaterLineSegmentHandle handle)
        {
            // Unlike the point source, this one holds no index; the handle alone identifies the
            // segment being dragged.
            WaterTO = waterTO;
            Handle = handle;
        }

        #endregion

        #region PROPERTIES

        public WaterTO WaterTO { get; set; }
        public WaterLineSegmentHandle Handle { get; set; }

        #endregion


    }
}
