/*
 * Converts ReinforcementCage model objects to ReinforcementCageTO transfer objects and back, and
 * compares two TOs by content. The TO keeps its longitudinal reinforcements in its own
 * LongitudinalReinforcementsTOList, filled by LongitudinalReinforcementTO.CreateTO. CreateMO turns
 * each entry back with LongitudinalReinforcementTO.CreateMO and adds it to the model's
 * LongitudinalReinforcements. SegmentLength is copied as a new PhysicalLength in both directions.
 */
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject;
public class ReinforcementCageTO : ReinforcementCage
{
    public ReinforcementCageTO(int id) : base()
    {
        Id = id;
        // The list is created here so CreateTO can add to it at once and a new instance never has
        // a null list.
        LongitudinalReinforcementsTOList = new List<LongitudinalReinforcementTO>();
    }

    public List<LongitudinalReinforcementTO> LongitudinalReinforcementsTOList { get; set; }

    public static ReinforcementCageTO CreateTO(ReinforcementCage modelObject)
    {
        // Nothing is checked for null: a null modelObject or a null SegmentLength throws here.
        ReinforcementCageTO result = new ReinforcementCageTO(modelObject.Id)
        {
            SegmentLength = new PhysicalLength(modelObject.SegmentLength.Value),

        };

        if (modelObject.LongitudinalReinforcements != null)
        {
            foreach (LongitudinalReinforcement longitudinalReinforcement in modelObject.LongitudinalReinforcements)
            {
                result.LongitudinalReinforcementsTOList.Add(LongitudinalReinforcementTO.CreateTO(longitudinalReinforcement));
            }
        }
        return result;
    }

    public static ReinforcementCage CreateMO(ReinforcementCageTO transferObject)
    {
        ReinforcementCage result = new ReinforcementCage(transferObject.Id)
        {
            SegmentLength = new PhysicalLength(transferObject.SegmentLength.Value),
        };

        //compongo la lista delle armature longitudinali
        if (transferObject.LongitudinalReinforcementsTOList != null)
        {
            foreach (LongitudinalReinforcementTO longitudinalReinforcementTO in transferObject.LongitudinalReinforcementsTOList)
            {
                result.LongitudinalReinforcements.Add(LongitudinalReinforcementTO.CreateMO(longitudinalReinforcementTO));
            }
        }        
        return result;
    }

    public bool EqualsByContent(ReinforcementCageTO? otherObject)
    {
        if (otherObject == null)
        {
            return false;
        }
        if (Id != otherObject.Id) { return false; }

        // Throws if this instance's SegmentLength is null, because the method is called on it
        // directly.
        if (!SegmentLength.EqualsByContent(otherObject.SegmentLength)) { return false; }

        // The reinforcement lists are compared with ContentListComparer, not by reference.
        if (!ContentListComparer.AreEqualByContents(LongitudinalReinforcementsTOList, otherObject.LongitudinalReinforcementsTOList)) { return false; }

        return true;
    }
}
