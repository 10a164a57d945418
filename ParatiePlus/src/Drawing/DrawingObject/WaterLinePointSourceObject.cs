using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Drag source for one point of the water line: it carries the transfer object being edited,
    /// the point's index and its handle.
    /// </summary>
    public class WaterLinePointSourceObject
    {
        #region CONSTRUCTORS

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="waterTO">WaterTO associated</param>
        /// <param name="indexInPointList">indice del punto in polyline</param>
        /// <param name="onlyNS">se vero il punto si muove solo in verticale</param>
        /// <param name="handle">handle del punto</param>
        public WaterLinePointSourceObject(WaterTO waterTO, int indexInPointList, bool onlyNS, WaterLinePointHandle handle)
        {
            WaterTO = waterTO;
            IndexInPointList = indexInPointList;
            // Set to true for the first and last points of the line; their X then stays fixed
            // during a drag.
            OnlyNS = onlyNS;
            Handle = handle;
        }

        #endregion

        #region PROPERTIES

        public WaterTO WaterTO { get; set; }

        /// <summary>
        /// Indice del punto in input di cui si chiede la posizione
        /// </summary>
        public int IndexInPointList { get; set; }

        /// <summary>
        /// Se vero allora il punto non può muoversi anche su EO, ma solamente in direzione verticale
        /// </summary>
        public bool OnlyNS { get; set; }

        /// <summary>
        /// Handle del punto che sta venendo trascinato
        /// </summary>
        public WaterLinePointHandle Handle { get; set; }
        #endregion
    }
}
