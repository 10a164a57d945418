/*
 * Converts Zcut objects to ZcutTO objects and back, and clones and compares ZcutTO objects. Only
 * two values are copied: Active and Quota. Quota is always rebuilt as a new PhysicalLength instead
 * of assigned directly. CreateTOList converts a list with CreateTO, one item at a time.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{        
    public class ZcutTO : Zcut
    {
        public ZcutTO() : base()
        {
        }
      
        /// <summary>
        /// When the source Quota is null or has no value, the TO gets a PhysicalLength built with
        /// no arguments. Otherwise it gets a new PhysicalLength made from the number.
        /// </summary>
        public static ZcutTO CreateTO(Zcut modelObject)
        {
            return new ZcutTO()
            {
                //Zcut
                Active = modelObject.Active,
                Quota = (modelObject.Quota != null && modelObject.Quota.Value.HasValue) ? new PhysicalLength(modelObject.Quota.Value.Value) : (new PhysicalLength()),
            };
        }
        /// <summary>
        /// This checks only that Quota is not null before reading Quota.Value.Value.
        /// </summary>
        public static Zcut CreateMO(ZcutTO transferObject)
        {
            return new Zcut()
            {
                Active = transferObject.Active,
                Quota = (transferObject.Quota != null) ? new PhysicalLength(transferObject.Quota.Value.Value) : (new PhysicalLength()),
            };
        }
        /// <summary>
        /// Returns one TO per Zcut, keeping the list order.
        /// </summary>
        public static List<ZcutTO> CreateTOList(List<Zcut> modelObjects)
        {
            List<ZcutTO> list = new List<ZcutTO>();
            foreach (var modelObject in modelObjects)
            {
                ZcutTO transferObject = CreateTO(modelObject);
                list.Add(transferObject);
            }
            return list;
        }
        /// <summary>
        /// Uses the same Quota rule as CreateTO, so the clone never shares the original's
        /// PhysicalLength object.
        /// </summary>
        public static ZcutTO Clone(ZcutTO zcutTO)
        {
            return new ZcutTO()
            {
                Active = zcutTO.Active,
                Quota = (zcutTO.Quota != null && zcutTO.Quota.Value.HasValue) ? new PhysicalLength(zcutTO.Quota.Value.Value) : (new PhysicalLength()),
            };
        }

        /// <summary>
        /// Equal only when Active matches and the two Quota values are equal by content.
        /// </summary>
        public bool EqualsByContent(ZcutTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }
            if (Active != otherObject.Active)
            {
                return false;
            }
            if (!Quota.EqualsByContent(otherObject.Quota))
            {
                return false;
            }
            return true;
        }
    }
}
