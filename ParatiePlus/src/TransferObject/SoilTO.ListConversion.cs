/*
 * Converts whole lists between SoilTO transfer objects and Soil model objects in both directions,
 * passing each element through CreateMO or CreateTO in list order.
 */
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    public partial class SoilTO : ParatiePlusModel.Model.ModelObject.Soil
    {
        public static List<ParatiePlusModel.Model.ModelObject.Soil>? CreateMOList(List<SoilTO>? transferObjectList)
        {
            // A null list yields null, not an empty list, so callers must still check for null; an
            // empty input gives a new empty list.
            if (transferObjectList == null)
            {
                return null;
            }
            List<ParatiePlusModel.Model.ModelObject.Soil> modelObjectList = new List<ParatiePlusModel.Model.ModelObject.Soil>();
            foreach (SoilTO transferObject in transferObjectList)
            {
                modelObjectList.Add(CreateMO(transferObject));
            }
            return modelObjectList;
        }

        public static List<SoilTO>? CreateTOList(List<ParatiePlusModel.Model.ModelObject.Soil>? modelObjects)
        {
            if (modelObjects == null)
            {
                return null;
            }

            List<SoilTO> transferObjects = new List<SoilTO>();

            // Each result keeps its source's position, so the third soil becomes the third
            // transfer object.
            foreach (ParatiePlusModel.Model.ModelObject.Soil modelObject in modelObjects)
            {
                transferObjects.Add(CreateTO(modelObject));
            }

            return transferObjects; 
        }
    }
}
