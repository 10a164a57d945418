/*
 * Bundles the edited Zcut transfer copy with its drag handle, passed as the drag source so
 * ZcutDO's drag callbacks can reach both.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ZcutSegmentSourceObject
    {
        public ZcutSegmentSourceObject(ZcutTO zcutTO, ZcutSegmentHandle handle)
        {
            ZcutTO = zcutTO;
            Handle = handle;
        }


        public ZcutTO ZcutTO { get; set; }
        
        public ZcutSegmentHandle Handle { get; set; }
    }
}
