/*
 * Builds independent copies of wall elements, combined wall elements and 3D buildings, each under
 * a new GUID from GuidGenerator. Physical quantities are rebuilt from their values, so the copy
 * holds its own quantity objects. Section and material references stay shared with the source, and
 * reinforcement cages go through CloneReinforcementCage. The two element clones read wallMapping
 * to attach the copy to an already cloned wall. They then write their source-to-copy pair into
 * wallElementMapping or combinedWallElementMapping, fields of this partial class shared with the
 * other cloning steps, so an element clone's result depends on which walls were cloned before it,
 * while the building clone reads and writes no mapping.
 */
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        /// <summary>
        /// Records the original-to-copy pair in wallElementMapping as a side effect, for later
        /// remapping of references.
        /// </summary>
        private WallElement CloneWallElement(WallElement wallElement)
        {
            // Deep copy of a wall element with a fresh GUID; physical quantities are rebuilt as
            // new objects so edits to the copy do not reach the original, while Section is shared
            // by reference.
            WallElement clonedWallElement = new WallElement(GuidGenerator.GenerateNewGuid())
            {
                Angle = new PhysicalAngle(wallElement.Angle),
                HasPlasticBehaviour = wallElement.HasPlasticBehaviour,
                HorizontalSpacing = new PhysicalLength(wallElement.HorizontalSpacing),
                IsBottomLevelFixed = wallElement.IsBottomLevelFixed,
                IsBottomLevelPinned = wallElement.IsBottomLevelPinned,
                IsConnectedToSlaveNode = wallElement.IsConnectedToSlaveNode,
                SlavecodeBottom = wallElement.SlavecodeBottom,
                SlavecodeTop = wallElement.SlavecodeTop,
                IsTopLevelFixed = wallElement.IsTopLevelFixed,
                IsTopLevelPinned = wallElement.IsTopLevelPinned,
                Mp = wallElement.Mp?.Value != null ? new PhysicalMomentPerUnit(wallElement.Mp.Value.Value) : null,
                Name = wallElement.Name,
                PreStress = new PhysicalForce(wallElement.PreStress),
                ReinforcementCage = wallElement.ReinforcementCage != null
                                                         ? CloneReinforcementCage(wallElement.ReinforcementCage)
                                                         : null,
                Section = wallElement.Section,
                Z = new PhysicalLength(wallElement.Z),
                ZMin = wallElement.ZMin != null
                                   ? new PhysicalLength(wallElement.ZMin.Value)
                                   : new PhysicalLength(0)
            };

            // The owning wall is relinked only if it was cloned earlier into wallMapping;
            // otherwise the copy keeps no wall, so walls must be cloned before their elements for
            // the link to carry over.
            if (wallMapping.ContainsKey(wallElement.Wall))
            {
                // The copy is attached to the cloned wall found through wallMapping and never to
                // the source's wall. An element cloned after its wall therefore ends up inside the
                // copied structure rather than pointing back into the original. The lookup key is
                // the source element's Wall, so the wall clone and this element must agree on that
                // same wall object.
                clonedWallElement.Wall = wallMapping[wallElement.Wall];
            }

            // Cloning the same element again overwrites its entry, so the mapping always points to
            // the most recent copy and later remapping uses that one.
            if (!wallElementMapping.ContainsKey(wallElement))
            {
                // On the first clone of this element the pair is added here, before the friction
                // angles below are assigned. Because the mapping stores the object reference and
                // not a snapshot, those later assignments are still visible to anyone who reads
                // the entry afterwards.
                wallElementMapping.Add(wallElement, clonedWallElement);
            }
            else
            {
                // Only the dictionary entry is replaced. References that were already remapped to
                // the earlier copy keep pointing to it, so two copies of one source element can be
                // in use at the same time.
                wallElementMapping[wallElement] = clonedWallElement;
            }

            // Friction angles are set after construction; a null source value becomes a zero angle
            // rather than null, so the copy always carries a value.
            clonedWallElement.Flac_wallSoilFrictionUphill = wallElement.Flac_wallSoilFrictionUphill != null
                                                            ? new PhysicalAngle(wallElement.Flac_wallSoilFrictionUphill.Value)
                                                            : new PhysicalAngle(0);
            // Downhill follows the same rule as uphill. A source angle of 25 gives a new
            // PhysicalAngle(25) on the copy, and a null source gives PhysicalAngle(0). So when a
            // copy is itself cloned, the second clone always reads a non-null angle here and
            // carries the value over.
            clonedWallElement.Flac_wallSoilFrictionDownhill = wallElement.Flac_wallSoilFrictionDownhill != null
                                                            ? new PhysicalAngle(wallElement.Flac_wallSoilFrictionDownhill.Value)
                                                            : new PhysicalAngle(0);

            // The returned instance is the same object stored in wallElementMapping, so changes
            // the caller makes to it also show through the mapping. The nested reinforcement cage
            // was cloned during construction, so the whole element is complete at this point.
            return clonedWallElement;
        }

        /// <summary>
        /// Same copy rules as for wall elements, on a smaller set of properties: fresh GUID,
        /// rebuilt quantities, shared Section, cloned cage, and the pair recorded in
        /// combinedWallElementMapping.
        /// </summary>
        private CombinedWallElement CloneCombinedWallElement(CombinedWallElement combinedWallElement)
        {
            // Properties not listed here are not copied and stay as the constructor leaves them,
            // such as Mp, HasPlasticBehaviour, the fixed and pinned flags, the slave codes and the
            // friction angles. A null ZMin still becomes a zero length, as for wall elements.
            // ReinforcementCage stays null only when the source has none; otherwise it is cloned
            // through CloneReinforcementCage and not shared. Section, by contrast, is the same
            // object as on the source.
            CombinedWallElement clonedCombinedWallElement = new CombinedWallElement(GuidGenerator.GenerateNewGuid())
            {
                ReinforcementCage = combinedWallElement.ReinforcementCage != null
                                                                           ? CloneReinforcementCage(combinedWallElement.ReinforcementCage)
                                                                           : null,
                Section = combinedWallElement.Section,
                ZMin = combinedWallElement.ZMin != null
                                             ? new PhysicalLength(combinedWallElement.ZMin.Value)
                                             : new PhysicalLength(0),
                Name = combinedWallElement.Name,
                Z = new PhysicalLength(combinedWallElement.Z),
                Angle = new PhysicalAngle(combinedWallElement.Angle),
                HorizontalSpacing = new PhysicalLength(combinedWallElement.HorizontalSpacing),
                PreStress = new PhysicalForce(combinedWallElement.PreStress),
                IsConnectedToSlaveNode = combinedWallElement.IsConnectedToSlaveNode
            };

            // Relinks to the cloned wall only when that wall is already in wallMapping; otherwise
            // the copy has no wall.
            if (wallMapping.ContainsKey(combinedWallElement.Wall))
            {
                // The lookup uses the source element's Wall as key. A combined element cloned
                // before its wall stays without a wall, because nothing in this method revisits it
                // once the wall is cloned later.
                clonedCombinedWallElement.Wall = wallMapping[combinedWallElement.Wall];
            }

            // A repeated clone of the same element replaces the earlier mapping entry.
            if (!combinedWallElementMapping.ContainsKey(combinedWallElement))
            {
                // The pair is stored only in combinedWallElementMapping, which is separate from
                // wallElementMapping. A lookup for a combined element's copy must therefore go
                // through this dictionary.
                combinedWallElementMapping.Add(combinedWallElement, clonedCombinedWallElement);
            }
            else
            {
                // A second clone of the same source replaces the stored copy. References that were
                // already remapped to the first copy are left as they are.
                combinedWallElementMapping[combinedWallElement] = clonedCombinedWallElement;
            }

            // The caller gets the same instance that is held in combinedWallElementMapping, with
            // all of its properties already set, since nothing is assigned to it after the mapping
            // step.
            return clonedCombinedWallElement;
        }

        /// <summary>
        /// Copies a building with a fresh GUID and no mapping entry, so references to a building
        /// are not remapped through this service.
        /// </summary>
        private Building3D CloneBuilding3D(Building3D building3D)
        {
            // Unlike the wall element, every nullable quantity here stays null when the source is
            // null; no zero defaults are substituted. Materials and counts are assigned directly,
            // so material objects are shared with the original.
            return new Building3D(GuidGenerator.GenerateNewGuid())
            {
                Angle                             = building3D.Angle != null ? new PhysicalAngle(building3D.Angle.Value) : null,
                AreColumnsCircular                = building3D.AreColumnsCircular,
                BasementDeadLoad                  = building3D.BasementDeadLoad != null ? new PhysicalPressure(building3D.BasementDeadLoad.Value) : null,
                BasementHeight_Hb                 = building3D.BasementHeight_Hb != null ? new PhysicalLength(building3D.BasementHeight_Hb.Value) : null,
                BasementLiveLoad                  = building3D.BasementLiveLoad != null ? new PhysicalPressure(building3D.BasementLiveLoad.Value) : null,
                BasementNumberFloors_Nfb          = building3D.BasementNumberFloors_Nfb,
                BasementSlabThickness             = building3D.BasementSlabThickness != null ? new PhysicalLength(building3D.BasementSlabThickness.Value) : null,
                BasementThickness                 = building3D.BasementThickness != null ? new PhysicalLength(building3D.BasementThickness.Value) : null,
                ColumnDensity                     = building3D.ColumnDensity != null ? new PhysicalUnitWeight(building3D.ColumnDensity.Value) : null,
                ColumnMaterial                    = building3D.ColumnMaterial,
                ColumnRadius                      = building3D.ColumnRadius != null ? new PhysicalLength(building3D.ColumnRadius.Value) : null,
                ColumnSectionArea                 = building3D.ColumnSectionArea != null ? new PhysicalArea(building3D.ColumnSectionArea.Value) : null,
                ColumnWidthOnX_Bx                 = building3D.ColumnWidthOnX_Bx != null ? new PhysicalLength(building3D.ColumnWidthOnX_Bx.Value) : null,
                ColumnWidthOnY_By                 = building3D.ColumnWidthOnY_By != null ? new PhysicalLength(building3D.ColumnWidthOnY_By.Value) : null,
                ExteriorBasement_WallDensity      = building3D.ExteriorBasement_WallDensity != null ? new PhysicalUnitWeight(building3D.ExteriorBasement_WallDensity.Value) : null,
                ExteriorBasement_WallThickness    = building3D.ExteriorBasement_WallThickness != null ? new PhysicalLength(building3D.ExteriorBasement_WallThickness.Value) : null,
                ExteriorSuperstructure_WallDensity= building3D.ExteriorSuperstructure_WallDensity != null ? new PhysicalUnitWeight(building3D.ExteriorSuperstructure_WallDensity.Value) : null,
                ExteriorSuperstructure_WallPercOpenSpace= building3D.ExteriorSuperstructure_WallPercOpenSpace != null ? new PhysicalPure(building3D.ExteriorSuperstructure_WallPercOpenSpace.Value) : null,
                ExteriorSuperstructure_WallThickness= building3D.ExteriorSuperstructure_WallThickness != null ? new PhysicalLength(building3D.ExteriorSuperstructure_WallThickness.Value) : null,
                FloorBeamDensity                  = building3D.FloorBeamDensity != null ? new PhysicalUnitWeight(building3D.FloorBeamDensity.Value) : null,
                FloorBeamMaterial                 = building3D.FloorBeamMaterial,
                FloorBeamSectionArea              = building3D.FloorBeamSectionArea != null ? new PhysicalArea(building3D.FloorBeamSectionArea.Value) : null,
                FloorBeamWidthOnX_Bx              = building3D.FloorBeamWidthOnX_Bx != null ? new PhysicalLength(building3D.FloorBeamWidthOnX_Bx.Value) : null,
                FloorBeamWidthOnY_By              = building3D.FloorBeamWidthOnY_By != null ? new PhysicalLength(building3D.FloorBeamWidthOnY_By.Value) : null,
                FootingThickness                  = building3D.FootingThickness != null ? new PhysicalLength(building3D.FootingThickness.Value) : null,
                FootingWidthOnX                   = building3D.FootingWidthOnX != null ? new PhysicalLength(building3D.FootingWidthOnX.Value) : null,
                FootingWidthOnY                   = building3D.FootingWidthOnY != null ? new PhysicalLength(building3D.FootingWidthOnY.Value) : null,
                GradeBeamSectionArea              = building3D.GradeBeamSectionArea != null ? new PhysicalArea(building3D.GradeBeamSectionArea.Value) : null,
                GradeBeamWidthOnX_Bx              = building3D.GradeBeamWidthOnX_Bx != null ? new PhysicalLength(building3D.GradeBeamWidthOnX_Bx.Value) : null,
                GradeBeamWidthOnY_By              = building3D.GradeBeamWidthOnY_By != null ? new PhysicalLength(building3D.GradeBeamWidthOnY_By.Value) : null,
                GradeElevation                    = building3D.GradeElevation != null ? new PhysicalLength(building3D.GradeElevation.Value) : null,
                HasExteriorBasementWall           = building3D.HasExteriorBasementWall,
                HasExteriorSuperstructureWall     = building3D.HasExteriorSuperstructureWall,
                HasInteriorWall                   = building3D.HasInteriorWall,
                Interior_WallDensity              = building3D.Interior_WallDensity != null ? new PhysicalUnitWeight(building3D.Interior_WallDensity.Value) : null,
                Interior_WallPercOpenSpace        = building3D.Interior_WallPercOpenSpace != null ? new PhysicalPure(building3D.Interior_WallPercOpenSpace.Value) : null,
                Interior_WallThickness            = building3D.Interior_WallThickness != null ? new PhysicalLength(building3D.Interior_WallThickness.Value) : null,
                Name                              = building3D.Name,
                NumberColumnOnX                   = building3D.NumberColumnOnX,
                NumberColumnOnY                   = building3D.NumberColumnOnY,
                ReliefLoadCalculation             = building3D.ReliefLoadCalculation,
                SuperstructureDeadLoad            = building3D.SuperstructureDeadLoad != null ? new PhysicalPressure(building3D.SuperstructureDeadLoad.Value) : null,
                SuperstructureHeight_Hs           = building3D.SuperstructureHeight_Hs != null ? new PhysicalLength(building3D.SuperstructureHeight_Hs.Value) : null,
                SuperstructureLiveLoad            = building3D.SuperstructureLiveLoad != null ? new PhysicalPressure(building3D.SuperstructureLiveLoad.Value) : null,
                SuperstructureMaterial            = building3D.SuperstructureMaterial,
                SuperstructureNumberFloors_Nfs    = building3D.SuperstructureNumberFloors_Nfs,
                SuperstructureThickness           = building3D.SuperstructureThickness != null ? new PhysicalLength(building3D.SuperstructureThickness.Value) : null,
                UseFloorBeam                      = building3D.UseFloorBeam,
                UseGradeBeams                     = building3D.UseGradeBeams,
                UseMatFoundation                  = building3D.UseMatFoundation,
                WidthOnX                          = building3D.WidthOnX != null ? new PhysicalLength(building3D.WidthOnX.Value) : null,
                WidthOnY                          = building3D.WidthOnY != null ? new PhysicalLength(building3D.WidthOnY.Value) : null,
                X                                 = building3D.X != null ? new PhysicalLength(building3D.X.Value) : null,
                Y                                 = building3D.Y != null ? new PhysicalLength(building3D.Y.Value) : null
            };
        }
    }
}
