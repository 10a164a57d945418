/*
 * Converts building descriptions between the model-side Building3D type and its transfer-side
 * subclass Building3DTO, copies transfer objects, and compares two transfer objects value by
 * value. CreateTO, CreateMO and Clone each build a new object that takes its Id from the source,
 * then assign the same set of properties. Flags, counts, materials, Name and ReliefLoadCalculation
 * are assigned as they are. Each physical-quantity property is rebuilt as a new wrapper from the
 * source's Value, or left null when the source has none. CreateTOList runs CreateTO over a list in
 * order, and EqualsByContent checks Id, Name and then those same properties, stopping at the first
 * difference. No state is shared between calls: the static methods work only on their argument and
 * return a new object or list.
 */
namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Declares no fields of its own. Every property it carries is inherited from Building3D, so an
    /// instance can go anywhere a Building3D is expected, including CreateTO itself.
    /// </summary>
    public class Building3DTO : global::ParatiePlusModel.Model.ModelObject.Building3D
    {
        /// <summary>
        /// Parameterless construction is left entirely to Building3D, so whatever defaults it sets,
        /// Id included, apply unchanged.
        /// </summary>
        public Building3DTO() : base() { }

        /// <summary>
        /// CreateTO and Clone use this constructor so the new object carries the source's Id from
        /// the moment it is built. The id is handed straight to the Building3D constructor.
        /// </summary>
        public Building3DTO(int id) : base(id) { }

        /// <summary>
        /// Builds a new transfer object from a model object and only reads the source. The argument
        /// must not be null: reading modelObject.Id comes first and would throw a
        /// NullReferenceException before any property is copied. Example: a model object with Id 7,
        /// a WidthOnX whose Value is 12.5 and a null Angle yields a Building3DTO with Id 7, a new
        /// PhysicalLength built from 12.5, and a null Angle.
        /// </summary>
        public static global::ParatiePlus.TransferObject.Building3DTO CreateTO(global::ParatiePlusModel.Model.ModelObject.Building3D modelObject)
        {
            // Id goes through the constructor and every other value goes through the object
            // initializer. The initializer runs after the constructor returns, so any default the
            // base constructor gives these properties is overwritten.
            return new global::ParatiePlus.TransferObject.Building3DTO(modelObject.Id)
            {
                // Each quantity is rebuilt from its Value instead of being assigned by reference.
                // As a result the transfer object never holds the same wrapper instance as the
                // model object, and replacing one wrapper does not touch the other. The null check
                // keeps a missing quantity missing instead of reading Value on null. Plain values
                // such as booleans, counts, materials and Name are assigned directly without a new
                // wrapper.
                Angle = (modelObject.Angle != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(modelObject.Angle.Value) : null /*other*/,
                AreColumnsCircular = modelObject.AreColumnsCircular /*other*/,
                BasementDeadLoad = (modelObject.BasementDeadLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(modelObject.BasementDeadLoad.Value) : null /*other*/,
                BasementHeight_Hb = (modelObject.BasementHeight_Hb != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.BasementHeight_Hb.Value) : null /*other*/,
                BasementLiveLoad = (modelObject.BasementLiveLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(modelObject.BasementLiveLoad.Value) : null /*other*/,
                BasementNumberFloors_Nfb = modelObject.BasementNumberFloors_Nfb /*other*/,
                BasementSlabThickness = (modelObject.BasementSlabThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.BasementSlabThickness.Value) : null /*other*/,
                BasementThickness = (modelObject.BasementThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.BasementThickness.Value) : null /*other*/,
                ColumnDensity = (modelObject.ColumnDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(modelObject.ColumnDensity.Value) : null /*other*/,
                ColumnMaterial = modelObject.ColumnMaterial /*other*/,
                ColumnRadius = (modelObject.ColumnRadius != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.ColumnRadius.Value) : null /*other*/,
                ColumnSectionArea = (modelObject.ColumnSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(modelObject.ColumnSectionArea.Value) : null /*other*/,
                ColumnWidthOnX_Bx = (modelObject.ColumnWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.ColumnWidthOnX_Bx.Value) : null /*other*/,
                ColumnWidthOnY_By = (modelObject.ColumnWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.ColumnWidthOnY_By.Value) : null /*other*/,
                ExteriorBasement_WallDensity = (modelObject.ExteriorBasement_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(modelObject.ExteriorBasement_WallDensity.Value) : null /*other*/,
                ExteriorBasement_WallThickness = (modelObject.ExteriorBasement_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.ExteriorBasement_WallThickness.Value) : null /*other*/,
                ExteriorSuperstructure_WallDensity = (modelObject.ExteriorSuperstructure_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(modelObject.ExteriorSuperstructure_WallDensity.Value) : null /*other*/,
                ExteriorSuperstructure_WallPercOpenSpace = (modelObject.ExteriorSuperstructure_WallPercOpenSpace != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(modelObject.ExteriorSuperstructure_WallPercOpenSpace.Value) : null /*other*/,
                ExteriorSuperstructure_WallThickness = (modelObject.ExteriorSuperstructure_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.ExteriorSuperstructure_WallThickness.Value) : null /*other*/,
                FloorBeamDensity = (modelObject.FloorBeamDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(modelObject.FloorBeamDensity.Value) : null /*other*/,
                FloorBeamMaterial = modelObject.FloorBeamMaterial /*other*/,
                FloorBeamSectionArea = (modelObject.FloorBeamSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(modelObject.FloorBeamSectionArea.Value) : null /*other*/,
                FloorBeamWidthOnX_Bx = (modelObject.FloorBeamWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.FloorBeamWidthOnX_Bx.Value) : null /*other*/,
                FloorBeamWidthOnY_By = (modelObject.FloorBeamWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.FloorBeamWidthOnY_By.Value) : null /*other*/,
                FootingThickness = (modelObject.FootingThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.FootingThickness.Value) : null /*other*/,
                FootingWidthOnX = (modelObject.FootingWidthOnX != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.FootingWidthOnX.Value) : null /*other*/,
                FootingWidthOnY = (modelObject.FootingWidthOnY != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.FootingWidthOnY.Value) : null /*other*/,
                GradeBeamSectionArea = (modelObject.GradeBeamSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(modelObject.GradeBeamSectionArea.Value) : null /*other*/,
                GradeBeamWidthOnX_Bx = (modelObject.GradeBeamWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.GradeBeamWidthOnX_Bx.Value) : null /*other*/,
                GradeBeamWidthOnY_By = (modelObject.GradeBeamWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.GradeBeamWidthOnY_By.Value) : null /*other*/,
                GradeElevation = (modelObject.GradeElevation != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.GradeElevation.Value) : null /*other*/,
                HasExteriorBasementWall = modelObject.HasExteriorBasementWall /*other*/,
                HasExteriorSuperstructureWall = modelObject.HasExteriorSuperstructureWall /*other*/,
                HasInteriorWall = modelObject.HasInteriorWall /*other*/,
                Interior_WallDensity = (modelObject.Interior_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(modelObject.Interior_WallDensity.Value) : null /*other*/,
                Interior_WallPercOpenSpace = (modelObject.Interior_WallPercOpenSpace != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(modelObject.Interior_WallPercOpenSpace.Value) : null /*other*/,
                Interior_WallThickness = (modelObject.Interior_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Interior_WallThickness.Value) : null /*other*/,
                Name = modelObject.Name /*other*/,
                NumberColumnOnX = modelObject.NumberColumnOnX /*other*/,
                NumberColumnOnY = modelObject.NumberColumnOnY /*other*/,
                ReliefLoadCalculation = modelObject.ReliefLoadCalculation /*other*/,
                SuperstructureDeadLoad = (modelObject.SuperstructureDeadLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(modelObject.SuperstructureDeadLoad.Value) : null /*other*/,
                SuperstructureHeight_Hs = (modelObject.SuperstructureHeight_Hs != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.SuperstructureHeight_Hs.Value) : null /*other*/,
                SuperstructureLiveLoad = (modelObject.SuperstructureLiveLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(modelObject.SuperstructureLiveLoad.Value) : null /*other*/,
                SuperstructureMaterial = modelObject.SuperstructureMaterial /*other*/,
                SuperstructureNumberFloors_Nfs = modelObject.SuperstructureNumberFloors_Nfs /*other*/,
                SuperstructureThickness = (modelObject.SuperstructureThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.SuperstructureThickness.Value) : null /*other*/,
                UseFloorBeam = modelObject.UseFloorBeam /*other*/,
                UseGradeBeams = modelObject.UseGradeBeams /*other*/,
                UseMatFoundation = modelObject.UseMatFoundation /*other*/,
                WidthOnX = (modelObject.WidthOnX != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.WidthOnX.Value) : null /*other*/,
                WidthOnY = (modelObject.WidthOnY != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.WidthOnY.Value) : null /*other*/,
                X = (modelObject.X != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.X.Value) : null /*other*/,
                Y = (modelObject.Y != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Y.Value) : null /*other*/,
            };
        }

        /// <summary>
        /// The reverse of CreateTO. It builds a plain Building3D, not a Building3DTO, so the result
        /// does not offer the transfer-side EqualsByContent. The argument must not be null, for the
        /// same reason as in CreateTO. Both directions copy the same property set in the same way.
        /// So CreateMO(CreateTO(m)) gives a Building3D with m's Id, whose quantities are new
        /// wrappers built from the same Values.
        /// </summary>
        public static global::ParatiePlusModel.Model.ModelObject.Building3D CreateMO(global::ParatiePlus.TransferObject.Building3DTO transferObject)
        {
            // The id again travels through the constructor. A transfer object whose Id was never
            // set passes on whatever default Building3D gave it.
            return new global::ParatiePlusModel.Model.ModelObject.Building3D(transferObject.Id)
            {
                // Each wrapper type here must match the one used for the same property in CreateTO
                // and Clone. Angle uses PhysicalAngle, the loads PhysicalPressure, and lengths,
                // thicknesses, widths, elevation and position PhysicalLength. Densities use
                // PhysicalUnitWeight, section areas PhysicalArea, and the open-space percentages
                // PhysicalPure. A property left out of an initializer keeps the constructor's
                // default on the new object. So a new property must be added to all three
                // initializers and to EqualsByContent.
                Angle = (transferObject.Angle != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(transferObject.Angle.Value) : null /*other*/,
                AreColumnsCircular = transferObject.AreColumnsCircular /*other*/,
                BasementDeadLoad = (transferObject.BasementDeadLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(transferObject.BasementDeadLoad.Value) : null /*other*/,
                BasementHeight_Hb = (transferObject.BasementHeight_Hb != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.BasementHeight_Hb.Value) : null /*other*/,
                BasementLiveLoad = (transferObject.BasementLiveLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(transferObject.BasementLiveLoad.Value) : null /*other*/,
                BasementNumberFloors_Nfb = transferObject.BasementNumberFloors_Nfb /*other*/,
                BasementSlabThickness = (transferObject.BasementSlabThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.BasementSlabThickness.Value) : null /*other*/,
                BasementThickness = (transferObject.BasementThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.BasementThickness.Value) : null /*other*/,
                ColumnDensity = (transferObject.ColumnDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(transferObject.ColumnDensity.Value) : null /*other*/,
                ColumnMaterial = transferObject.ColumnMaterial /*other*/,
                ColumnRadius = (transferObject.ColumnRadius != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.ColumnRadius.Value) : null /*other*/,
                ColumnSectionArea = (transferObject.ColumnSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(transferObject.ColumnSectionArea.Value) : null /*other*/,
                ColumnWidthOnX_Bx = (transferObject.ColumnWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.ColumnWidthOnX_Bx.Value) : null /*other*/,
                ColumnWidthOnY_By = (transferObject.ColumnWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.ColumnWidthOnY_By.Value) : null /*other*/,
                ExteriorBasement_WallDensity = (transferObject.ExteriorBasement_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(transferObject.ExteriorBasement_WallDensity.Value) : null /*other*/,
                ExteriorBasement_WallThickness = (transferObject.ExteriorBasement_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.ExteriorBasement_WallThickness.Value) : null /*other*/,
                ExteriorSuperstructure_WallDensity = (transferObject.ExteriorSuperstructure_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(transferObject.ExteriorSuperstructure_WallDensity.Value) : null /*other*/,
                ExteriorSuperstructure_WallPercOpenSpace = (transferObject.ExteriorSuperstructure_WallPercOpenSpace != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(transferObject.ExteriorSuperstructure_WallPercOpenSpace.Value) : null /*other*/,
                ExteriorSuperstructure_WallThickness = (transferObject.ExteriorSuperstructure_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.ExteriorSuperstructure_WallThickness.Value) : null /*other*/,
                FloorBeamDensity = (transferObject.FloorBeamDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(transferObject.FloorBeamDensity.Value) : null /*other*/,
                FloorBeamMaterial = transferObject.FloorBeamMaterial /*other*/,
                FloorBeamSectionArea = (transferObject.FloorBeamSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(transferObject.FloorBeamSectionArea.Value) : null /*other*/,
                FloorBeamWidthOnX_Bx = (transferObject.FloorBeamWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.FloorBeamWidthOnX_Bx.Value) : null /*other*/,
                FloorBeamWidthOnY_By = (transferObject.FloorBeamWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.FloorBeamWidthOnY_By.Value) : null /*other*/,
                FootingThickness = (transferObject.FootingThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.FootingThickness.Value) : null /*other*/,
                FootingWidthOnX = (transferObject.FootingWidthOnX != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.FootingWidthOnX.Value) : null /*other*/,
                FootingWidthOnY = (transferObject.FootingWidthOnY != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.FootingWidthOnY.Value) : null /*other*/,
                GradeBeamSectionArea = (transferObject.GradeBeamSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(transferObject.GradeBeamSectionArea.Value) : null /*other*/,
                GradeBeamWidthOnX_Bx = (transferObject.GradeBeamWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.GradeBeamWidthOnX_Bx.Value) : null /*other*/,
                GradeBeamWidthOnY_By = (transferObject.GradeBeamWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.GradeBeamWidthOnY_By.Value) : null /*other*/,
                GradeElevation = (transferObject.GradeElevation != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.GradeElevation.Value) : null /*other*/,
                HasExteriorBasementWall = transferObject.HasExteriorBasementWall /*other*/,
                HasExteriorSuperstructureWall = transferObject.HasExteriorSuperstructureWall /*other*/,
                HasInteriorWall = transferObject.HasInteriorWall /*other*/,
                Interior_WallDensity = (transferObject.Interior_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(transferObject.Interior_WallDensity.Value) : null /*other*/,
                Interior_WallPercOpenSpace = (transferObject.Interior_WallPercOpenSpace != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(transferObject.Interior_WallPercOpenSpace.Value) : null /*other*/,
                Interior_WallThickness = (transferObject.Interior_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Interior_WallThickness.Value) : null /*other*/,
                Name = transferObject.Name /*other*/,
                NumberColumnOnX = transferObject.NumberColumnOnX /*other*/,
                NumberColumnOnY = transferObject.NumberColumnOnY /*other*/,
                ReliefLoadCalculation = transferObject.ReliefLoadCalculation /*other*/,
                SuperstructureDeadLoad = (transferObject.SuperstructureDeadLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(transferObject.SuperstructureDeadLoad.Value) : null /*other*/,
                SuperstructureHeight_Hs = (transferObject.SuperstructureHeight_Hs != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.SuperstructureHeight_Hs.Value) : null /*other*/,
                SuperstructureLiveLoad = (transferObject.SuperstructureLiveLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(transferObject.SuperstructureLiveLoad.Value) : null /*other*/,
                SuperstructureMaterial = transferObject.SuperstructureMaterial /*other*/,
                SuperstructureNumberFloors_Nfs = transferObject.SuperstructureNumberFloors_Nfs /*other*/,
                SuperstructureThickness = (transferObject.SuperstructureThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.SuperstructureThickness.Value) : null /*other*/,
                UseFloorBeam = transferObject.UseFloorBeam /*other*/,
                UseGradeBeams = transferObject.UseGradeBeams /*other*/,
                UseMatFoundation = transferObject.UseMatFoundation /*other*/,
                WidthOnX = (transferObject.WidthOnX != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.WidthOnX.Value) : null /*other*/,
                WidthOnY = (transferObject.WidthOnY != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.WidthOnY.Value) : null /*other*/,
                X = (transferObject.X != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.X.Value) : null /*other*/,
                Y = (transferObject.Y != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Y.Value) : null /*other*/,
            };
        }

        /// <summary>
        /// Converts a list of model objects into a new list of transfer objects, one per element
        /// and in the same order. An empty input gives an empty list. A null list makes the foreach
        /// throw a NullReferenceException, and a null element makes CreateTO throw, so no partial
        /// list is ever returned. The same model object appearing twice yields two separate
        /// transfer objects built from the same values. The input list is only read.
        /// </summary>
        public static System.Collections.Generic.List<global::ParatiePlus.TransferObject.Building3DTO> CreateTOList(System.Collections.Generic.List<global::ParatiePlusModel.Model.ModelObject.Building3D> modelObjects)
        {
            // A new list is built, so adding to or removing from the result does not change
            // modelObjects.
            System.Collections.Generic.List<global::ParatiePlus.TransferObject.Building3DTO> transferObjects = new System.Collections.Generic.List<global::ParatiePlus.TransferObject.Building3DTO>() { };
            // Enumerating a List<T> throws InvalidOperationException if the list is changed during
            // the loop. So modelObjects must not be modified by another caller while this runs.
            foreach (global::ParatiePlusModel.Model.ModelObject.Building3D modelObject in modelObjects)
            {
                // Every element goes through CreateTO and so gets the same null rules and new
                // quantity wrappers described there.
                global::ParatiePlus.TransferObject.Building3DTO temporary1 = global::ParatiePlus.TransferObject.Building3DTO.CreateTO(modelObject);
                // Add appends at the end, which keeps output index i matching input index i. For
                // example, an input of three buildings gives transfer objects at 0, 1 and 2 in the
                // same order.
                transferObjects.Add(temporary1);
            }
            // Returned even when nothing was added, so an empty input yields an empty list, not
            // null.
            return transferObjects;
        }

        /// <summary>
        /// Makes a copy of a transfer object with the same Id, so the copy stands for the same
        /// record rather than a new one. The copy gets its own quantity wrappers, so replacing a
        /// wrapper on the clone leaves the original untouched. Directly assigned values such as
        /// materials and Name behave according to their own types. The argument must not be null,
        /// because Id is read first. Clone builds the same result CreateTO would give for this
        /// argument, since CreateTO also accepts a Building3DTO.
        /// </summary>
        public static global::ParatiePlus.TransferObject.Building3DTO Clone(global::ParatiePlus.TransferObject.Building3DTO building3DTO)
        {
            // constructor
            return new global::ParatiePlus.TransferObject.Building3DTO(building3DTO.Id)
            {
                // Same property list and wrapper types as in CreateTO and CreateMO. Keeping the
                // three in step means EqualsByContent, which checks exactly these properties plus
                // Id, finds nothing left unset on a clone.
                Angle = (building3DTO.Angle != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(building3DTO.Angle.Value) : null /*other*/,
                AreColumnsCircular = building3DTO.AreColumnsCircular /*other*/,
                BasementDeadLoad = (building3DTO.BasementDeadLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(building3DTO.BasementDeadLoad.Value) : null /*other*/,
                BasementHeight_Hb = (building3DTO.BasementHeight_Hb != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.BasementHeight_Hb.Value) : null /*other*/,
                BasementLiveLoad = (building3DTO.BasementLiveLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(building3DTO.BasementLiveLoad.Value) : null /*other*/,
                BasementNumberFloors_Nfb = building3DTO.BasementNumberFloors_Nfb /*other*/,
                BasementSlabThickness = (building3DTO.BasementSlabThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.BasementSlabThickness.Value) : null /*other*/,
                BasementThickness = (building3DTO.BasementThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.BasementThickness.Value) : null /*other*/,
                ColumnDensity = (building3DTO.ColumnDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(building3DTO.ColumnDensity.Value) : null /*other*/,
                ColumnMaterial = building3DTO.ColumnMaterial /*other*/,
                ColumnRadius = (building3DTO.ColumnRadius != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.ColumnRadius.Value) : null /*other*/,
                ColumnSectionArea = (building3DTO.ColumnSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(building3DTO.ColumnSectionArea.Value) : null /*other*/,
                ColumnWidthOnX_Bx = (building3DTO.ColumnWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.ColumnWidthOnX_Bx.Value) : null /*other*/,
                ColumnWidthOnY_By = (building3DTO.ColumnWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.ColumnWidthOnY_By.Value) : null /*other*/,
                ExteriorBasement_WallDensity = (building3DTO.ExteriorBasement_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(building3DTO.ExteriorBasement_WallDensity.Value) : null /*other*/,
                ExteriorBasement_WallThickness = (building3DTO.ExteriorBasement_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.ExteriorBasement_WallThickness.Value) : null /*other*/,
                ExteriorSuperstructure_WallDensity = (building3DTO.ExteriorSuperstructure_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(building3DTO.ExteriorSuperstructure_WallDensity.Value) : null /*other*/,
                ExteriorSuperstructure_WallPercOpenSpace = (building3DTO.ExteriorSuperstructure_WallPercOpenSpace != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(building3DTO.ExteriorSuperstructure_WallPercOpenSpace.Value) : null /*other*/,
                ExteriorSuperstructure_WallThickness = (building3DTO.ExteriorSuperstructure_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.ExteriorSuperstructure_WallThickness.Value) : null /*other*/,
                FloorBeamDensity = (building3DTO.FloorBeamDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(building3DTO.FloorBeamDensity.Value) : null /*other*/,
                FloorBeamMaterial = building3DTO.FloorBeamMaterial /*other*/,
                FloorBeamSectionArea = (building3DTO.FloorBeamSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(building3DTO.FloorBeamSectionArea.Value) : null /*other*/,
                FloorBeamWidthOnX_Bx = (building3DTO.FloorBeamWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.FloorBeamWidthOnX_Bx.Value) : null /*other*/,
                FloorBeamWidthOnY_By = (building3DTO.FloorBeamWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.FloorBeamWidthOnY_By.Value) : null /*other*/,
                FootingThickness = (building3DTO.FootingThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.FootingThickness.Value) : null /*other*/,
                FootingWidthOnX = (building3DTO.FootingWidthOnX != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.FootingWidthOnX.Value) : null /*other*/,
                FootingWidthOnY = (building3DTO.FootingWidthOnY != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.FootingWidthOnY.Value) : null /*other*/,
                GradeBeamSectionArea = (building3DTO.GradeBeamSectionArea != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalArea(building3DTO.GradeBeamSectionArea.Value) : null /*other*/,
                GradeBeamWidthOnX_Bx = (building3DTO.GradeBeamWidthOnX_Bx != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.GradeBeamWidthOnX_Bx.Value) : null /*other*/,
                GradeBeamWidthOnY_By = (building3DTO.GradeBeamWidthOnY_By != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.GradeBeamWidthOnY_By.Value) : null /*other*/,
                GradeElevation = (building3DTO.GradeElevation != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.GradeElevation.Value) : null /*other*/,
                HasExteriorBasementWall = building3DTO.HasExteriorBasementWall /*other*/,
                HasExteriorSuperstructureWall = building3DTO.HasExteriorSuperstructureWall /*other*/,
                HasInteriorWall = building3DTO.HasInteriorWall /*other*/,
                Interior_WallDensity = (building3DTO.Interior_WallDensity != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(building3DTO.Interior_WallDensity.Value) : null /*other*/,
                Interior_WallPercOpenSpace = (building3DTO.Interior_WallPercOpenSpace != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(building3DTO.Interior_WallPercOpenSpace.Value) : null /*other*/,
                Interior_WallThickness = (building3DTO.Interior_WallThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.Interior_WallThickness.Value) : null /*other*/,
                Name = building3DTO.Name /*other*/,
                NumberColumnOnX = building3DTO.NumberColumnOnX /*other*/,
                NumberColumnOnY = building3DTO.NumberColumnOnY /*other*/,
                ReliefLoadCalculation = building3DTO.ReliefLoadCalculation /*other*/,
                SuperstructureDeadLoad = (building3DTO.SuperstructureDeadLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(building3DTO.SuperstructureDeadLoad.Value) : null /*other*/,
                SuperstructureHeight_Hs = (building3DTO.SuperstructureHeight_Hs != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.SuperstructureHeight_Hs.Value) : null /*other*/,
                SuperstructureLiveLoad = (building3DTO.SuperstructureLiveLoad != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure(building3DTO.SuperstructureLiveLoad.Value) : null /*other*/,
                SuperstructureMaterial = building3DTO.SuperstructureMaterial /*other*/,
                SuperstructureNumberFloors_Nfs = building3DTO.SuperstructureNumberFloors_Nfs /*other*/,
                SuperstructureThickness = (building3DTO.SuperstructureThickness != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.SuperstructureThickness.Value) : null /*other*/,
                UseFloorBeam = building3DTO.UseFloorBeam /*other*/,
                UseGradeBeams = building3DTO.UseGradeBeams /*other*/,
                UseMatFoundation = building3DTO.UseMatFoundation /*other*/,
                WidthOnX = (building3DTO.WidthOnX != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.WidthOnX.Value) : null /*other*/,
                WidthOnY = (building3DTO.WidthOnY != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.WidthOnY.Value) : null /*other*/,
                X = (building3DTO.X != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.X.Value) : null /*other*/,
                Y = (building3DTO.Y != null) ? new global::ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(building3DTO.Y.Value) : null /*other*/,
            };
        }

        /// <summary>
        /// Reports whether another transfer object has the same Id and the same value in every
        /// property the copy methods transfer. It returns false at the first difference and true
        /// only after every check passes. Example: two objects that differ only in NumberColumnOnX,
        /// 3 against 4, pass every check from Id through the interior wall quantities, then return
        /// false at the NumberColumnOnX check. ReliefLoadCalculation and the later properties are
        /// never examined.
        /// </summary>
        public bool EqualsByContent(global::ParatiePlus.TransferObject.Building3DTO otherObject)
        {
            // A null argument is simply not equal. Returning here also stops every later check
            // from reading members of null.
            if (otherObject == null)
            {
                return false;
            }

            // Id is checked first, so two objects with identical values but different Ids are
            // never equal. A copy made by Clone keeps the Id and passes this check.
            if (this.Id != otherObject.Id)
            {
                return false;
            }
            // Name is compared with its type's != operator, not through EqualsByContent. It is
            // checked early, ahead of the alphabetical run of the other properties.
            if (this.Name != otherObject.Name)
            {
                return false;
            }
            // Quantities are compared through their own EqualsByContent, called on this object's
            // value with the other object's value and false as arguments. Because the call is made
            // on this.Angle, this instance's quantity must be non-null, or a
            // NullReferenceException is thrown. How a null on the other side is treated is up to
            // that method. The same rule holds for every quantity check below.
            if (!this.Angle.EqualsByContent(otherObject.Angle, false /* tolled */))
            {
                return false;
            }
            // Flags, counts, materials and ReliefLoadCalculation use plain != instead, so each is
            // compared with the operator of its own type.
            if (this.AreColumnsCircular != otherObject.AreColumnsCircular)
            {
                return false;
            }
            if (!this.BasementDeadLoad.EqualsByContent(otherObject.BasementDeadLoad, false /* tolled */))
            {
                return false;
            }
            if (!this.BasementHeight_Hb.EqualsByContent(otherObject.BasementHeight_Hb, false /* tolled */))
            {
                return false;
            }
            if (!this.BasementLiveLoad.EqualsByContent(otherObject.BasementLiveLoad, false /* tolled */))
            {
                return false;
            }
            // Basement floor counts must match exactly. Unlike the quantity checks, a count
            // comparison takes no extra argument.
            if (this.BasementNumberFloors_Nfb != otherObject.BasementNumberFloors_Nfb)
            {
                return false;
            }
            if (!this.BasementSlabThickness.EqualsByContent(otherObject.BasementSlabThickness, false /* tolled */))
            {
                return false;
            }
            if (!this.BasementThickness.EqualsByContent(otherObject.BasementThickness, false /* tolled */))
            {
                return false;
            }
            if (!this.ColumnDensity.EqualsByContent(otherObject.ColumnDensity, false /* tolled */))
            {
                return false;
            }
            // ColumnMaterial is compared with !=. If its type is a reference type without an
            // overloaded operator, two separate objects with identical content count as different.
            if (this.ColumnMaterial != otherObject.ColumnMaterial)
            {
                return false;
            }
            // ColumnRadius and the rectangular column widths after it are all compared whatever
            // AreColumnsCircular holds. So a difference in a dimension of either shape makes the
            // objects unequal.
            if (!this.ColumnRadius.EqualsByContent(otherObject.ColumnRadius, false /* tolled */))
            {
                return false;
            }
            if (!this.ColumnSectionArea.EqualsByContent(otherObject.ColumnSectionArea, false /* tolled */))
            {
                return false;
            }
            if (!this.ColumnWidthOnX_Bx.EqualsByContent(otherObject.ColumnWidthOnX_Bx, false /* tolled */))
            {
                return false;
            }
            if (!this.ColumnWidthOnY_By.EqualsByContent(otherObject.ColumnWidthOnY_By, false /* tolled */))
            {
                return false;
            }
            if (!this.ExteriorBasement_WallDensity.EqualsByContent(otherObject.ExteriorBasement_WallDensity, false /* tolled */))
            {
                return false;
            }
            if (!this.ExteriorBasement_WallThickness.EqualsByContent(otherObject.ExteriorBasement_WallThickness, false /* tolled */))
            {
                return false;
            }
            if (!this.ExteriorSuperstructure_WallDensity.EqualsByContent(otherObject.ExteriorSuperstructure_WallDensity, false /* tolled */))
            {
                return false;
            }
            // The open-space percentage is the PhysicalPure wrapper from the copy methods and goes
            // through the same quantity check as the others, with this side required to be
            // non-null.
            if (!this.ExteriorSuperstructure_WallPercOpenSpace.EqualsByContent(otherObject.ExteriorSuperstructure_WallPercOpenSpace, false /* tolled */))
            {
                return false;
            }
            if (!this.ExteriorSuperstructure_WallThickness.EqualsByContent(otherObject.ExteriorSuperstructure_WallThickness, false /* tolled */))
            {
                return false;
            }
            // Floor beam values are compared regardless of UseFloorBeam. No check here is skipped
            // on the strength of a flag.
            if (!this.FloorBeamDensity.EqualsByContent(otherObject.FloorBeamDensity, false /* tolled */))
            {
                return false;
            }
            if (this.FloorBeamMaterial != otherObject.FloorBeamMaterial)
            {
                return false;
            }
            if (!this.FloorBeamSectionArea.EqualsByContent(otherObject.FloorBeamSectionArea, false /* tolled */))
            {
                return false;
            }
            if (!this.FloorBeamWidthOnX_Bx.EqualsByContent(otherObject.FloorBeamWidthOnX_Bx, false /* tolled */))
            {
                return false;
            }
            if (!this.FloorBeamWidthOnY_By.EqualsByContent(otherObject.FloorBeamWidthOnY_By, false /* tolled */))
            {
                return false;
            }
            // Footing dimensions are compared even when UseMatFoundation is set, because every
            // check always runs until one fails.
            if (!this.FootingThickness.EqualsByContent(otherObject.FootingThickness, false /* tolled */))
            {
                return false;
            }
            if (!this.FootingWidthOnX.EqualsByContent(otherObject.FootingWidthOnX, false /* tolled */))
            {
                return false;
            }
            if (!this.FootingWidthOnY.EqualsByContent(otherObject.FootingWidthOnY, false /* tolled */))
            {
                return false;
            }
            // Grade beam values are compared regardless of UseGradeBeams, in the same way as the
            // floor beam group.
            if (!this.GradeBeamSectionArea.EqualsByContent(otherObject.GradeBeamSectionArea, false /* tolled */))
            {
                return false;
            }
            if (!this.GradeBeamWidthOnX_Bx.EqualsByContent(otherObject.GradeBeamWidthOnX_Bx, false /* tolled */))
            {
                return false;
            }
            if (!this.GradeBeamWidthOnY_By.EqualsByContent(otherObject.GradeBeamWidthOnY_By, false /* tolled */))
            {
                return false;
            }
            if (!this.GradeElevation.EqualsByContent(otherObject.GradeElevation, false /* tolled */))
            {
                return false;
            }
            // The three wall flags are compared whether or not the matching wall quantities are
            // set. Two objects that differ only in a flag are unequal even if every wall value
            // agrees.
            if (this.HasExteriorBasementWall != otherObject.HasExteriorBasementWall)
            {
                return false;
            }
            if (this.HasExteriorSuperstructureWall != otherObject.HasExteriorSuperstructureWall)
            {
                return false;
            }
            if (this.HasInteriorWall != otherObject.HasInteriorWall)
            {
                return false;
            }
            if (!this.Interior_WallDensity.EqualsByContent(otherObject.Interior_WallDensity, false /* tolled */))
            {
                return false;
            }
            if (!this.Interior_WallPercOpenSpace.EqualsByContent(otherObject.Interior_WallPercOpenSpace, false /* tolled */))
            {
                return false;
            }
            if (!this.Interior_WallThickness.EqualsByContent(otherObject.Interior_WallThickness, false /* tolled */))
            {
                return false;
            }
            // Column counts on X and Y are checked one after the other. Objects with counts 3 and
            // 4 against 4 and 3 fail at the X check, so the Y check is never reached.
            if (this.NumberColumnOnX != otherObject.NumberColumnOnX)
            {
                return false;
            }
            if (this.NumberColumnOnY != otherObject.NumberColumnOnY)
            {
                return false;
            }
            // ReliefLoadCalculation sits between the column counts and the superstructure group,
            // following the alphabetical order used after Name. Reordering the checks changes only
            // which difference ends the method, not the result.
            if (this.ReliefLoadCalculation != otherObject.ReliefLoadCalculation)
            {
                return false;
            }
            if (!this.SuperstructureDeadLoad.EqualsByContent(otherObject.SuperstructureDeadLoad, false /* tolled */))
            {
                return false;
            }
            if (!this.SuperstructureHeight_Hs.EqualsByContent(otherObject.SuperstructureHeight_Hs, false /* tolled */))
            {
                return false;
            }
            if (!this.SuperstructureLiveLoad.EqualsByContent(otherObject.SuperstructureLiveLoad, false /* tolled */))
            {
                return false;
            }
            // SuperstructureMaterial follows the same != rule as the other material fields.
            if (this.SuperstructureMaterial != otherObject.SuperstructureMaterial)
            {
                return false;
            }
            if (this.SuperstructureNumberFloors_Nfs != otherObject.SuperstructureNumberFloors_Nfs)
            {
                return false;
            }
            if (!this.SuperstructureThickness.EqualsByContent(otherObject.SuperstructureThickness, false /* tolled */))
            {
                return false;
            }
            // The three Use flags are compared as plain values, and each mismatch ends the method
            // at once.
            if (this.UseFloorBeam != otherObject.UseFloorBeam)
            {
                return false;
            }
            if (this.UseGradeBeams != otherObject.UseGradeBeams)
            {
                return false;
            }
            if (this.UseMatFoundation != otherObject.UseMatFoundation)
            {
                return false;
            }
            // The footprint widths come near the end of the list. Like every quantity check, they
            // need this object's value to be set.
            if (!this.WidthOnX.EqualsByContent(otherObject.WidthOnX, false /* tolled */))
            {
                return false;
            }
            if (!this.WidthOnY.EqualsByContent(otherObject.WidthOnY, false /* tolled */))
            {
                return false;
            }
            // X and Y are compared separately, so an object moved along only one axis is caught by
            // that axis's check.
            if (!this.X.EqualsByContent(otherObject.X, false /* tolled */))
            {
                return false;
            }
            if (!this.Y.EqualsByContent(otherObject.Y, false /* tolled */))
            {
                return false;
            }

            // Reached only when Id, Name and every property check have agreed.
            return true;
        }
    }
}
