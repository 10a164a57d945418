using ParatiePlus.Drawing.Figure;

namespace ParatiePlus.Drawing.DrawingObject
{

    /// <summary>
    /// Oggetto sorgente per il drag&drop dello spostamento della vista del flusso
    /// </summary>
    public class FluxViewPortSegmentSourceObject
    {
        /// <summary>
        /// Carries the data a centre drag needs; HandleIndex is stored but the centre drag handlers
        /// do not act on it.
        /// </summary>
        public FluxViewPortSegmentSourceObject(TransferObject.ViewPortTO viewPortTO, int handleIndex, FluxViewPortSegmentHandle handle)
        {
            this.ViewPortTO = viewPortTO;
            this.HandleIndex = handleIndex;
            this.Handle = handle;
        }

        public TransferObject.ViewPortTO ViewPortTO { get; set; }

        public int HandleIndex { get; set; }

        public FluxViewPortSegmentHandle Handle { get; set; }
    }
}
