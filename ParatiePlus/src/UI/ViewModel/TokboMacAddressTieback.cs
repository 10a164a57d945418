using ParatiePlus.TransferObject;

namespace ParatiePlus.UI.TokboAPIkeyVMhelpers
{
    /// <summary>
    /// Tokbo data of one tieback in the tieback dialog: the design section (its selected
    /// substructure) and the tieback (its sensor MAC address and virtual bolt) it belongs to.
    /// </summary>
    public class TokboMacAddressTieback
    {
        public DesignSectionTO DesignSectionTO { get; }
        public TieBackTO TieBackTO { get; }

        public TokboMacAddressTieback(DesignSectionTO designSectionTO, TieBackTO tieBackTO)
        {
            DesignSectionTO = designSectionTO;
            TieBackTO = tieBackTO;
        }
    }
}
