/*
 * Converts Measure objects to and from MeasureTO and copies them. Every path builds new PointXZ
 * and PhysicalLength instances from the source's first point, second point and height, and copies
 * MeasureType as is, so source and result share no point or height objects.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class MeasureTO : Measure
    {
        /// <summary>
        /// Sets nothing itself; the base parameterless constructor runs implicitly.
        /// </summary>
        public MeasureTO()
        {

        }
        public MeasureTO(int id) : base(id)
        {

        }

        public static MeasureTO CreateTO(Measure modelObject)
        {
            MeasureTO toObject = new MeasureTO(modelObject.Id)
            {
                FirstPoint = new PointXZ(modelObject.FirstPoint),
                SecondPoint = new PointXZ(modelObject.SecondPoint),
                Height = new PhysicalLength(modelObject.Height),
                MeasureType = modelObject.MeasureType
            };

            return toObject;
        }

        public static Measure CreateMO(MeasureTO transferObject)
        {
            Measure modelObject = new Measure(transferObject.Id)
            {
                FirstPoint = new PointXZ(transferObject.FirstPoint),
                SecondPoint = new PointXZ(transferObject.SecondPoint),
                Height = new PhysicalLength(transferObject.Height),
                MeasureType = transferObject.MeasureType
            };

            return modelObject;
        }

        /// <summary>
        /// Converts each measure through CreateTO in list order; an empty list gives an empty list,
        /// and a null list throws at the foreach.
        /// </summary>
        public static List<MeasureTO> CreateTOList(List<Measure> modelObjects)
        {
            List<MeasureTO> toObjects = new List<MeasureTO>();
            foreach (Measure modelObject in modelObjects)
            {
                MeasureTO toObject;
                toObject = CreateTO(modelObject);
                toObjects.Add(toObject);
            }
            return toObjects;
        }

        public static MeasureTO Clone(MeasureTO measureTO)
        {
            MeasureTO measureCopy = new MeasureTO(measureTO.Id)
            {
                FirstPoint = new PointXZ(measureTO.FirstPoint),
                SecondPoint = new PointXZ(measureTO.SecondPoint),
                Height = new PhysicalLength(measureTO.Height),
                MeasureType = measureTO.MeasureType
            };
            return measureCopy;
        }

        /// <summary>
        /// Compares both points, MeasureType and Height with the != operator and returns false at
        /// the first difference; Id is not part of the comparison.
        /// </summary>
        public bool EqualsByContent(MeasureTO otherObject)
        {
            if (otherObject == null)
                return false;
            if (this.FirstPoint != otherObject.FirstPoint)
                return false;
            if (this.SecondPoint != otherObject.SecondPoint)
                return false;
            if (this.MeasureType != otherObject.MeasureType)
                return false;
            if (this.Height != otherObject.Height)
                return false;

            return true;
        }
    }
}
