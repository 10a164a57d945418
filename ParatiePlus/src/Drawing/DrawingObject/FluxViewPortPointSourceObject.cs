using ParatiePlus.Drawing.Figure;

namespace ParatiePlus.Drawing.DrawingObject
{

    /// <summary>
    /// Oggetto sorgente per il drag&drop di un punto della vista del flusso
    /// </summary>
    public class FluxViewPortPointSourceObject
    {
        /// <summary>
        /// Carries the data a corner drag needs: the shared transfer object, which corner (0 min, 1
        /// max) and the handle to move.
        /// </summary>
        public FluxViewPortPointSourceObject(TransferObject.ViewPortTO viewPortTO, int handleIndex, FluxViewPortPointHandle handle)
        {
            this.ViewPortTO = viewPortTO;
            this.HandleIndex = handleIndex;
            this.Handle = handle;
        }

        public TransferObject.ViewPortTO ViewPortTO { get; set; }

        public int HandleIndex { get; set; }

        public FluxViewPortPointHandle Handle { get; set; }
    }
}
