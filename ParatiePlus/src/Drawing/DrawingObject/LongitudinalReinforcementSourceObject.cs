/*
 * Bundles a longitudinal reinforcement transfer object with the index of one of its segments, the
 * handle drawn for that segment and a list of shear reinforcement transfer objects, without
 * checking any of them.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.TransferObject;
using System.Collections.Generic;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class LongitudinalReinforcementSourceObject
    {
        public LongitudinalReinforcementSourceObject(LongitudinalReinforcementTO longitudinalReinforcementTO, int segmentIndex, LongitudinalReinforcementSegmentHandle handle, List<ShearReinforcementTO> shearReinforcementTOList)
        {
            this.LongitudinalReinforcementTO = longitudinalReinforcementTO;
            this.SegmentIndex = segmentIndex;
            this.Handle = handle;
            // Only the list reference is stored, so later changes made through the caller's list
            // are visible here as well.
            this.ShearReinforcementTOList = shearReinforcementTOList;
        }

        public LongitudinalReinforcementTO LongitudinalReinforcementTO { get; set; }
        public int SegmentIndex { get; set; }
        public LongitudinalReinforcementSegmentHandle Handle { get; set; }
        public List<ShearReinforcementTO> ShearReinforcementTOList { get; set; }
    }
}
