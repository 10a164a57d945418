using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Component
{
    public partial class SlopeStabilityCriticalSurfaceToolTip : Canvas
    {
        public SlopeStabilityCriticalSurfaceToolTip()
        {
            InitializeComponent();
        }

        // valore originale della stability
        private PhysicalPure _Fs;
        
        
        /// <summary>
        /// Imposta il valore originale prima della modifica.
        /// </summary>
        public PhysicalPure Fs
        {
            set
            {
                // Stores a new PhysicalPure built from the value rather than keeping the
                // reference, and a null value is ignored.
                if (value != null)
                    _Fs = new PhysicalPure(value);
                    
            }
        }

        /// <summary>
        /// Imposta il nuovo valore mostrato nel tooltip per il Label Fs
        /// </summary>
        public PhysicalPure FS
        {
            // Reads the stored original from Fs, which differs from FS only by case. If Fs was
            // never set, the original passed along is null.
            set
            {
                ToolTipUtil.SetValue(CriticalSurfaceFs, value, _Fs);
            }
        }


    }
}
