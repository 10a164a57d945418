using System.Collections.Generic;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Rappresenta il carico uniforme verticale in 3D.
    /// </summary>
    public class AreaLoad3DTO : AreaLoad3D
    {
        /// <summary>
        /// Inizializza una nuova instanza di <see cref="AreaLoad3DTO"/>.
        /// </summary>
        public AreaLoad3DTO()
        {
        }

        /// <summary>
        /// Inizializza una nuova instanza di <see cref="AreaLoad3DTO"/>.
        /// </summary>
        public AreaLoad3DTO(int id) : base(id)
        {
        }

        /// <summary>
        /// Crea un TO associato ai carichi modello.
        /// </summary>
        /// <param name="modelObject">Ogetto modello.</param>
        /// <returns>TO dei carichi.</returns>
        public static AreaLoad3DTO CreateTO(AreaLoad3D modelObject)
        {
            // The copy keeps the model's Id, so a TO and its model object stay matched by Id
            // across the round trip.
            AreaLoad3DTO areaLoad3DTO = new AreaLoad3DTO(modelObject.Id);

            areaLoad3DTO.IsPermanent = modelObject.IsPermanent;
            areaLoad3DTO.Name = modelObject.Name;
            // A fresh list is always assigned, so the copy never shares the source list and is
            // empty rather than null when the source has no points.
            areaLoad3DTO.PointList_XY = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength>>();
            if (modelObject.PointList_XY != null)
            {
                foreach (var point in modelObject.PointList_XY)
                {
                    // Each pair is re-created, but its PhysicalLength key and value are the same
                    // references as in the source.
                    areaLoad3DTO.PointList_XY.Add(new KeyValuePair<PhysicalLength, PhysicalLength>(point.Key, point.Value));
                }
            }

            return areaLoad3DTO;
        }

        /// <summary>
        /// Crea un objeto modello assegnato al TO.
        /// </summary>
        /// <param name="transferObject">Transfer Object.</param>
        /// <returns>Model object.</returns>
        public static AreaLoad3D CreateMO(AreaLoad3DTO transferObject)
        {
            // Mirror of CreateTO: the model object takes the TO's Id and gets its own point list,
            // empty when the TO list is null.
            AreaLoad3D areaLoad3D = new AreaLoad3D(transferObject.Id);
            areaLoad3D.IsPermanent = transferObject.IsPermanent;
            areaLoad3D.Name = transferObject.Name;
            areaLoad3D.PointList_XY = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength>>();
            if (transferObject.PointList_XY != null)
            {
                foreach (var point in transferObject.PointList_XY)
                {
                    areaLoad3D.PointList_XY.Add(new KeyValuePair<PhysicalLength, PhysicalLength>(point.Key, point.Value));
                }
            }
            return areaLoad3D;
        }

        /// <summary>
        /// Crea una lista di TO associata ai carichi modello.
        /// </summary>
        /// <param name="modelObjects">Ogetto modello.</param>
        /// <returns>Lista di TO carichi.</returns>
        public static System.Collections.Generic.List<AreaLoad3DTO> CreateTOList(System.Collections.Generic.List<AreaLoad3D> modelObjects)
        {
            System.Collections.Generic.List<AreaLoad3DTO> areaLoad3DTOs = new System.Collections.Generic.List<AreaLoad3DTO>();
            // Throws if modelObjects is null; an empty list gives an empty result.
            foreach (AreaLoad3D modelObject in modelObjects)
            {
                AreaLoad3DTO areaLoad3DTO = CreateTO(modelObject);
                areaLoad3DTOs.Add(areaLoad3DTO);
            }
            return areaLoad3DTOs;
        }
        /// <summary>
        /// Clona un oggetto <see cref="AreaLoad3DTO"/>
        /// </summary>
        ///<param name="areaLoad3DTO"> <see cref="AreaLoad3DTO"/>da clonare.</param>
        ///<returns> clonato <see cref="AreaLoad3DTO"/>.</returns>
        public static AreaLoad3DTO Clone(AreaLoad3DTO areaLoad3DTO)
        {
            // Unlike BaseMaterialTO.Clone, this clone always keeps the original Id; callers
            // needing a distinct load must assign a new one.
            AreaLoad3DTO clone = new AreaLoad3DTO(areaLoad3DTO.Id);
            clone.IsPermanent = areaLoad3DTO.IsPermanent;
            clone.Name = areaLoad3DTO.Name;
            clone.PointList_XY = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength>>();
            if (areaLoad3DTO.PointList_XY != null)
            {
                foreach (var point in areaLoad3DTO.PointList_XY)
                {
                    clone.PointList_XY.Add(new KeyValuePair<PhysicalLength, PhysicalLength>(point.Key, point.Value));
                }
            }
            return clone;
        }

        /// <summary>
        /// Methodo di comparazione dei carichi.
        /// </summary>
        /// <param name="otherObject">Altro carico.</param>
        /// <returns>Vero se uguali.</returns>
        public bool EqualsByContent(AreaLoad3DTO otherObject)
        {
            // Id takes part in the comparison, so a clone with a new Id is never equal to its
            // source even with identical points.
            if (otherObject == null)
                return false;

            if (this.Id != otherObject.Id)
                return false;
            if (this.IsPermanent != otherObject.IsPermanent)
                return false;
            if (this.Name != otherObject.Name)
                return false;
            // Point order matters only as far as ContentListComparer decides it does; the lists
            // are passed as they are.
            if (!ParatiePlus.Util.ContentListComparer.
                AreEqualByContents(this.PointList_XY, otherObject.PointList_XY))
                return false;

            return true;
        }
    }
}
