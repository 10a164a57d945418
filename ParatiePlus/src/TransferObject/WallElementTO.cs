/*
 * Converts a wall element between its model form and a transfer form, copies transfer forms, and
 * compares two transfer forms field by field. CreateTO, CreateMO and Clone share one mapping:
 * names, flags, slave codes and Section are assigned directly, while lengths, moments and friction
 * angles are rebuilt as new instances from their values. Each MpList entry is rebuilt as a new
 * MpData, and a null friction angle becomes a zero angle. The three differ only in how they handle
 * the reinforcement cage and the wall. EqualsByContent stops at the first differing field and
 * matches Section, ReinforcementCage and Wall by Id only.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Linq;
using ModelObject = ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Rappresenta un oggetto di trasferimento per un elemento wall.
    /// Questo oggetto viene utilizzato per trasferire le proprietà dell'elemento wall
    /// </summary>
    public class WallElementTO : ModelObject.WallElement
    {
        /// <summary>
        /// Only Id is set here; the factory methods below fill every other property through their
        /// object initializers after this constructor runs.
        /// </summary>
        public WallElementTO(int id)
        {
            Id = id;
        }
        /// <summary>
        /// Worked out on each read from HasPlasticBehaviour, so the two can never disagree: a wall
        /// with HasPlasticBehaviour false reports true here.
        /// </summary>
        public bool NoPlasticBehaviour => !HasPlasticBehaviour;
        /// <summary>
        /// Builds a transfer object from a model object, which must not be null because its Id is
        /// read first. The result has no link to the source's lengths, moments, angles or MpList
        /// entries, since each is rebuilt, but it shares the source's Section.
        /// </summary>
        public static WallElementTO CreateTO(ModelObject.WallElement modelObject)
        {
            // ZMin, Z and Mp stay null when the source value is null. Otherwise they are rebuilt
            // from the raw value, and Mp is read through Mp.Value.Value. MpList gets a new list
            // whose entries copy Z, MpPositive, MpNegative and Description in the same order.
            var result = new WallElementTO(modelObject.Id)
            {
                Name = modelObject.Name,
                ZMin = modelObject.ZMin == null ? null : new PhysicalLength(modelObject.ZMin.Value),
                Z = modelObject.Z == null ? null : new PhysicalLength(modelObject.Z.Value),
                Section = modelObject.Section,
                IsTopLevelFixed = modelObject.IsTopLevelFixed,
                IsTopLevelPinned = modelObject.IsTopLevelPinned,
                IsBottomLevelFixed = modelObject.IsBottomLevelFixed,
                IsBottomLevelPinned = modelObject.IsBottomLevelPinned,
                IsConnectedToSlaveNode = modelObject.IsConnectedToSlaveNode,
                SlavecodeBottom = modelObject.SlavecodeBottom,
                SlavecodeTop = modelObject.SlavecodeTop,
                HasPlasticBehaviour = modelObject.HasPlasticBehaviour,
                Mp = modelObject.Mp == null ? null : new PhysicalMomentPerUnit(modelObject.Mp.Value.Value),
                MpList = modelObject.MpList == null ? null : modelObject.MpList.Select(item => new MpData<PhysicalMomentPerUnit>(item.Z, item.MpPositive, item.MpNegative, item.Description)).ToList(),
            };

            // The cage is converted only when present, so a null source cage leaves the result's
            // cage unassigned.
            if (modelObject.ReinforcementCage != null)
            {
                result.ReinforcementCage = ReinforcementCageTO.CreateTO(modelObject.ReinforcementCage);
            }
            // The wall is passed to WallTO.CreateTO with no null check before the call.
            result.Wall = WallTO.CreateTO(modelObject.Wall);

            // A null source angle is stored as a PhysicalAngle of 0.0 rather than null. For
            // example, a model with no downhill friction gives a transfer object whose downhill
            // friction is 0.0, so every object from these factories carries both angles.
            result.Flac_wallSoilFrictionUphill = modelObject.Flac_wallSoilFrictionUphill != null ? new PhysicalAngle(modelObject.Flac_wallSoilFrictionUphill.Value) : new PhysicalAngle(0.0);
            result.Flac_wallSoilFrictionDownhill = modelObject.Flac_wallSoilFrictionDownhill != null ? new PhysicalAngle(modelObject.Flac_wallSoilFrictionDownhill.Value) : new PhysicalAngle(0.0);

            return result;
        }

        /// <summary>
        /// Maps a transfer object back to a new model object with the same Id, using the same null
        /// handling and value rebuilding as CreateTO. The cage goes through
        /// ReinforcementCageTO.CreateMO, and the wall is not converted.
        /// </summary>
        public static ModelObject.WallElement CreateMO(WallElementTO transferObject)
        {
            // Mappatura dalle proprietà dell'oggetto di trasferimento a quelle di WallElement
            var result = new ModelObject.WallElement(transferObject.Id)
            {
                Name = transferObject.Name,
                ZMin = transferObject.ZMin == null ? null : new PhysicalLength(transferObject.ZMin.Value),
                Z = transferObject.Z == null ? null : new PhysicalLength(transferObject.Z.Value),
                Section = transferObject.Section,
                IsTopLevelFixed = transferObject.IsTopLevelFixed,
                IsTopLevelPinned = transferObject.IsTopLevelPinned,
                IsBottomLevelFixed = transferObject.IsBottomLevelFixed,
                IsBottomLevelPinned = transferObject.IsBottomLevelPinned,
                IsConnectedToSlaveNode = transferObject.IsConnectedToSlaveNode,
                SlavecodeBottom = transferObject.SlavecodeBottom,
                SlavecodeTop = transferObject.SlavecodeTop,
                HasPlasticBehaviour = transferObject.HasPlasticBehaviour,
                Mp = transferObject.Mp == null ? null : new PhysicalMomentPerUnit(transferObject.Mp.Value.Value),
                MpList = transferObject.MpList == null ? null : transferObject.MpList.Select(item => new MpData<PhysicalMomentPerUnit>(item.Z, item.MpPositive, item.MpNegative, item.Description)).ToList(),
            };

            if (transferObject.ReinforcementCage != null)
            {
                // The as cast yields null, rather than throwing, when the stored cage is not a
                // ReinforcementCageTO, and that null is then what CreateMO receives.
                result.ReinforcementCage = ReinforcementCageTO.CreateMO((object)transferObject.ReinforcementCage as ReinforcementCageTO);
            }
            // The same wall instance is assigned, so the model object and the transfer object
            // share it and a change through one is seen through the other.
            result.Wall = transferObject.Wall;

            result.Flac_wallSoilFrictionUphill = transferObject.Flac_wallSoilFrictionUphill != null ? new PhysicalAngle(transferObject.Flac_wallSoilFrictionUphill.Value) : new PhysicalAngle(0.0);
            result.Flac_wallSoilFrictionDownhill = transferObject.Flac_wallSoilFrictionDownhill != null ? new PhysicalAngle(transferObject.Flac_wallSoilFrictionDownhill.Value) : new PhysicalAngle(0.0);

            return result;
        }
        /// <summary>
        /// Copies a transfer object, keeping its Id. Scalars and MpList are copied as in CreateTO,
        /// the cage is rebuilt through ReinforcementCageTO.CreateTO, and the wall is copied through
        /// WallTO.Clone. Only Section is shared with the original.
        /// </summary>
        public static WallElementTO Clone(WallElementTO original)
        {
            var clone = new WallElementTO(original.Id)
            {
                Name = original.Name,
                ZMin = original.ZMin == null ? null : new PhysicalLength(original.ZMin.Value),
                Z = original.Z == null ? null : new PhysicalLength(original.Z.Value),
                Section = original.Section,
                IsTopLevelFixed = original.IsTopLevelFixed,
                IsTopLevelPinned = original.IsTopLevelPinned,
                IsBottomLevelFixed = original.IsBottomLevelFixed,
                IsBottomLevelPinned = original.IsBottomLevelPinned,
                IsConnectedToSlaveNode = original.IsConnectedToSlaveNode,
                SlavecodeBottom = original.SlavecodeBottom,
                SlavecodeTop = original.SlavecodeTop,
                HasPlasticBehaviour = original.HasPlasticBehaviour,
                Mp = original.Mp == null ? null : new PhysicalMomentPerUnit(original.Mp.Value.Value),
                MpList = original.MpList == null ? null : original.MpList.Select(item => new MpData<PhysicalMomentPerUnit>(item.Z, item.MpPositive, item.MpNegative, item.Description)).ToList(),
            };

            if (original.ReinforcementCage != null)
            {
                clone.ReinforcementCage = ReinforcementCageTO.CreateTO(original.ReinforcementCage);
            }
            // The wall is handed to WallTO.Clone as it stands, with no null check before the call.
            clone.Wall = WallTO.Clone(original.Wall);

            clone.Flac_wallSoilFrictionUphill = original.Flac_wallSoilFrictionUphill != null ? new PhysicalAngle(original.Flac_wallSoilFrictionUphill.Value) : new PhysicalAngle(0.0);
            clone.Flac_wallSoilFrictionDownhill = original.Flac_wallSoilFrictionDownhill != null ? new PhysicalAngle(original.Flac_wallSoilFrictionDownhill.Value) : new PhysicalAngle(0.0);
            return clone;
        }

        /// <summary>
        /// Returns false as soon as one field differs and true only when every check passes. A null
        /// argument gives false, and so do two elements with different Ids even when all else
        /// matches.
        /// </summary>
        public bool EqualsByContent(WallElementTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (Id != otherObject.Id)
            {
                return false;
            }

            if (Name != otherObject.Name)
            {
                return false;
            }

            // Angle, HorizontalSpacing, PreStress, X, Z, ZMin and Mp count as equal when both are
            // null or when their contents match.
            if (Angle == null ? otherObject.Angle != null : !Angle.EqualsByContent(otherObject.Angle))
            {
                return false;
            }

            // HorizontalSpacing follows the same both-null-or-equal rule as Angle. Angle,
            // HorizontalSpacing, PreStress and X are compared here, although CreateTO, CreateMO
            // and Clone never assign them.
            if (HorizontalSpacing == null ? otherObject.HorizontalSpacing != null : !HorizontalSpacing.EqualsByContent(otherObject.HorizontalSpacing))
            {
                return false;
            }

            if (IsBottomLevelFixed != otherObject.IsBottomLevelFixed)
            {
                return false;
            }

            if (IsBottomLevelPinned != otherObject.IsBottomLevelPinned)
            {
                return false;
            }

            if (IsConnectedToSlaveNode != otherObject.IsConnectedToSlaveNode)
            {
                return false;
            }
            // Slave codes are compared with !=, so the result depends on their type's equality
            // operator.
            if (SlavecodeBottom != otherObject.SlavecodeBottom)
            {
                return false;
            }
            if (SlavecodeTop != otherObject.SlavecodeTop)
            {
                return false;
            }
            if (IsTopLevelFixed != otherObject.IsTopLevelFixed)
            {
                return false;
            }

            if (IsTopLevelPinned != otherObject.IsTopLevelPinned)
            {
                return false;
            }

            if (PreStress == null ? otherObject.PreStress != null : !PreStress.EqualsByContent(otherObject.PreStress))
            {
                return false;
            }

            // Cage, Section and Wall each count as equal when both are null or when both are
            // present with the same Id. Their other contents are not compared, so two sections
            // with Id 3 but different properties pass.
            if (ReinforcementCage != null && otherObject.ReinforcementCage == null)
            {
                return false;
            }

            if (ReinforcementCage == null && otherObject.ReinforcementCage != null)
            {
                return false;
            }

            if (ReinforcementCage != null && otherObject.ReinforcementCage != null && ReinforcementCage.Id != otherObject.ReinforcementCage.Id)
            {
                return false;
            }

            if (Section != null && otherObject.Section == null)
            {
                return false;
            }

            if (Section == null && otherObject.Section != null)
            {
                return false;
            }

            if (Section != null && otherObject.Section != null && Section.Id != otherObject.Section.Id)
            {
                return false;
            }

            if (Wall != null && otherObject.Wall == null)
            {
                return false;
            }

            if (Wall == null && otherObject.Wall != null)
            {
                return false;
            }

            if (Wall != null && otherObject.Wall != null && Wall.Id != otherObject.Wall.Id)
            {
                return false;
            }

            if (X == null ? otherObject.X != null : !X.EqualsByContent(otherObject.X))
            {
                return false;
            }

            if (Z == null ? otherObject.Z != null : !Z.EqualsByContent(otherObject.Z))
            {
                return false;
            }

            if (ZMin == null ? otherObject.ZMin != null : !ZMin.EqualsByContent(otherObject.ZMin))
            {
                return false;
            }

            if (HasPlasticBehaviour != otherObject.HasPlasticBehaviour)
            {
                return false;
            }

            if (Mp == null ? otherObject.Mp != null : !Mp.EqualsByContent(otherObject.Mp))
            {
                return false;
            }

            if (MpList != null && otherObject.MpList == null)
            {
                return false;
            }
            if (MpList == null && otherObject.MpList != null)
            {
                return false;
            }
            // Lists must have the same count and pairwise equal entries under MpData.Equals, in
            // the same order. For example, the entries [a, b] and [b, a] make the elements
            // unequal.
            if (MpList != null && otherObject.MpList != null)
            {
                if (MpList.Count != otherObject.MpList.Count)
                {
                    return false;
                }
                for (int i = 0; i < MpList.Count; i++)
                    if (!MpList[i].Equals(otherObject.MpList[i]))
                        return false;
            }

            // Both friction angles are called without a null guard. Objects built by CreateTO,
            // CreateMO or Clone always hold non-null angles, because a null source becomes 0.0.
            if (!Flac_wallSoilFrictionUphill.EqualsByContent(otherObject.Flac_wallSoilFrictionUphill))
            {
                return false;
            }

            if (!Flac_wallSoilFrictionDownhill.EqualsByContent(otherObject.Flac_wallSoilFrictionDownhill))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// One logger is shared by all instances and is named after WallElementTO.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(WallElementTO));
    }
}
