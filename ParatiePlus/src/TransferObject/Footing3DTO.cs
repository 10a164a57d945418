/*
 * Converts footings between the model type Footing3D and its transfer subtype, and also copies and
 * compares transfer instances. CreateTO, CreateMO and Clone share one field-by-field mapping. The
 * Id goes to the constructor and plain values are assigned directly. Each physical quantity that
 * is present is rebuilt as a new object from its Value, while a null one stays null. CreateTOList
 * applies CreateTO across a list, and EqualsByContent checks the same fields with Id included.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Subclasses the model type, so a transfer object carries every footing property by
    /// inheritance and can be passed wherever a Footing3D is expected.
    /// </summary>
    public class Footing3DTO : Footing3D
    {
        public Footing3DTO() : base() { }
        public Footing3DTO(int id) : base(id) { }

        /// <summary>
        /// Builds a transfer copy of a model footing. modelObject must not be null, because its Id
        /// is read first. Quantities are rebuilt with new, so the result holds its own quantity
        /// objects rather than the source's.
        /// </summary>
        public static Footing3DTO CreateTO(Footing3D modelObject)
        {
            // The Id is passed through the constructor, not the initializer. Each quantity is
            // copied only when present: a null Dyw stays null in the copy, while a set X becomes a
            // new PhysicalLength built from X.Value.
            var to = new Footing3DTO(modelObject.Id)
            {
                Angle = modelObject.Angle != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(modelObject.Angle.Value) : null,
                AvarageLoad = modelObject.AvarageLoad,
                ConsiderAsPointLoad = modelObject.ConsiderAsPointLoad,
                Force_P = modelObject.Force_P != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalForce(modelObject.Force_P.Value) : null,
                Height_L = modelObject.Height_L != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Height_L.Value) : null,
                Name = modelObject.Name,
                PlacedAtSurface = modelObject.PlacedAtSurface,
                Thickness_T = modelObject.Thickness_T != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Thickness_T.Value) : null,
                WidthOnX_Bx = modelObject.WidthOnX_Bx != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.WidthOnX_Bx.Value) : null,
                WidthOnY_By = modelObject.WidthOnY_By != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.WidthOnY_By.Value) : null,
                X = modelObject.X != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.X.Value) : null,
                Y = modelObject.Y != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Y.Value) : null,
                Z = modelObject.Z != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Z.Value) : null,
                DX = modelObject.DX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.DX.Value) : null,
                DY = modelObject.DY != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.DY.Value) : null,
                nMin = modelObject.nMin,
                Dyw = modelObject.Dyw != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(modelObject.Dyw.Value) : null,
            };

            return to;
        }

        /// <summary>
        /// Reverse of CreateTO, producing a plain Footing3D rather than the transfer subtype from
        /// the same fields. A field added to this mapping must also be added to CreateTO, Clone and
        /// EqualsByContent, or a round trip drops it or a comparison ignores it.
        /// </summary>
        public static Footing3D CreateMO(Footing3DTO transferObject)
        {
            var to = new Footing3D(transferObject.Id)
            {
                Angle = transferObject.Angle != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(transferObject.Angle.Value) : null,
                AvarageLoad = transferObject.AvarageLoad,
                ConsiderAsPointLoad = transferObject.ConsiderAsPointLoad,
                Force_P = transferObject.Force_P != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalForce(transferObject.Force_P.Value) : null,
                Height_L = transferObject.Height_L != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Height_L.Value) : null,
                Name = transferObject.Name,
                PlacedAtSurface = transferObject.PlacedAtSurface,
                Thickness_T = transferObject.Thickness_T != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Thickness_T.Value) : null,
                WidthOnX_Bx = transferObject.WidthOnX_Bx != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.WidthOnX_Bx.Value) : null,
                WidthOnY_By = transferObject.WidthOnY_By != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.WidthOnY_By.Value) : null,
                X = transferObject.X != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.X.Value) : null,
                Y = transferObject.Y != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Y.Value) : null,
                Z = transferObject.Z != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Z.Value) : null,
                DX = transferObject.DX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.DX.Value) : null,
                DY = transferObject.DY != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.DY.Value) : null,
                nMin = transferObject.nMin,
                Dyw = transferObject.Dyw != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(transferObject.Dyw.Value) : null,
            };

            return to;
        }

        /// <summary>
        /// Maps each model footing through CreateTO into a new list in the same order. An empty
        /// input gives an empty list. A null list throws when enumerated, and a null element throws
        /// when CreateTO reads its Id.
        /// </summary>
        public static List<Footing3DTO> CreateTOList(List<Footing3D> modelObjects)
        {
            var list = new List<Footing3DTO>();

            foreach (var modelObject in modelObjects)
            {
                var to = CreateTO(modelObject);
                list.Add(to);
            }

            return list;
        }

        /// <summary>
        /// Same mapping as CreateTO, but with a transfer object as the source. It gives a separate
        /// copy with the same Id and its own quantity objects. The argument must not be null.
        /// </summary>
        public static Footing3DTO Clone(Footing3DTO footing3DTO)
        {
            return new Footing3DTO(footing3DTO.Id)
            {
                Angle = footing3DTO.Angle != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(footing3DTO.Angle.Value) : null,
                AvarageLoad = footing3DTO.AvarageLoad,
                ConsiderAsPointLoad = footing3DTO.ConsiderAsPointLoad,
                Force_P = footing3DTO.Force_P != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalForce(footing3DTO.Force_P.Value) : null,
                Height_L = footing3DTO.Height_L != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.Height_L.Value) : null,
                Name = footing3DTO.Name,
                PlacedAtSurface = footing3DTO.PlacedAtSurface,
                Thickness_T = footing3DTO.Thickness_T != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.Thickness_T.Value) : null,
                WidthOnX_Bx = footing3DTO.WidthOnX_Bx != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.WidthOnX_Bx.Value) : null,
                WidthOnY_By = footing3DTO.WidthOnY_By != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.WidthOnY_By.Value) : null,
                X = footing3DTO.X != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.X.Value) : null,
                Y = footing3DTO.Y != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.Y.Value) : null,
                Z = footing3DTO.Z != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.Z.Value) : null,
                DX = footing3DTO.DX != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.DX.Value) : null,
                DY = footing3DTO.DY != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.DY.Value) : null,
                nMin = footing3DTO.nMin,
                Dyw = footing3DTO.Dyw != null ? new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(footing3DTO.Dyw.Value) : null,
            };
        }

        /// <summary>
        /// Compares field by field in a fixed order and returns false at the first difference; it
        /// returns true only when all fields match. Quantities are compared through their own
        /// EqualsByContent, called on this instance's value with the other's as argument, while
        /// plain values use !=.
        /// </summary>
        public bool EqualsByContent(Footing3DTO otherObject)
        {
            // A null argument counts as unequal instead of raising an error.
            if (otherObject == null)
                return false;

            // Id is part of the content, so two footings with identical data but different Ids
            // compare unequal.
            if (this.Id != otherObject.Id)
                return false;
            if (!this.Angle.EqualsByContent(otherObject.Angle))
                return false;
            if (this.AvarageLoad != otherObject.AvarageLoad)
                return false;
            if (this.ConsiderAsPointLoad != otherObject.ConsiderAsPointLoad)
                return false;
            if (!this.Force_P.EqualsByContent(otherObject.Force_P))
                return false;
            if (!this.Height_L.EqualsByContent(otherObject.Height_L))
                return false;
            // String != compares text, not references, so a Name held in a different string
            // instance with the same characters still matches.
            if (this.Name != otherObject.Name)
                return false;
            if (this.PlacedAtSurface != otherObject.PlacedAtSurface)
                return false;
            if (!this.Thickness_T.EqualsByContent(otherObject.Thickness_T))
                return false;
            if (!this.WidthOnX_Bx.EqualsByContent(otherObject.WidthOnX_Bx))
                return false;
            if (!this.WidthOnY_By.EqualsByContent(otherObject.WidthOnY_By))
                return false;
            if (!this.X.EqualsByContent(otherObject.X))
                return false;
            if (!this.Y.EqualsByContent(otherObject.Y))
                return false;
            if (!this.Z.EqualsByContent(otherObject.Z))
                return false;
            if (!this.DX.EqualsByContent(otherObject.DX))
                return false;
            if (!this.DY.EqualsByContent(otherObject.DY))
                return false;
            if (this.nMin != otherObject.nMin)
                return false;
            if (!this.Dyw.EqualsByContent(otherObject.Dyw))
                return false;

            // Reached only when every compared field matched, so a result of Clone passes each
            // plain-value check against its source.
            return true;
        }

    }
}
