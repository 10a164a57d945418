/*
 * Editable view of a soil layer: a SoilLayer subclass that replaces the base point list with an
 * observable collection and converts to and from plain SoilLayer objects. CreateTO and CreateMO
 * copy the scalar fields and make new copies of the points, while sharing the Soil reference;
 * Clone does the same between two transfer objects. EqualsByContent compares layers field by field
 * and matches the soil only by Id.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ParatiePlus.TransferObject
{
    public class SoilLayerTO : SoilLayer
    {
        #region Class Properties

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SoilLayerTO));

        #endregion

        #region Constructors and Destructors

        public SoilLayerTO()
        { }

        public SoilLayerTO(int id)
            : base(id)
        { }



        #endregion

        #region Properties

        /// <summary>
        /// Points is hidden with new, so code that holds this object as a SoilLayer still reaches
        /// the base list; only access through SoilLayerTO throws.
        /// </summary>
        public new List<PointXZ> Points
        {
            get
            {
                // Both accessors log the misuse and then throw NotSupportedException; PointTOs is
                // the list to use instead.
                logger.Error("Don't use SoilLayerTO.Points properties: use SoilLayerTO.PointTOs instead.");
                throw new System.NotSupportedException("Don't use SoilLayerTO.Points properties: use SoilLayerTO.PointTOs instead.");
            }
            set
            {
                logger.Error("Don't use SoilLayerTO.Points properties: use SoilLayerTO.PointTOs instead.");
                throw new System.NotSupportedException("Don't use SoilLayerTO.Points properties: use SoilLayerTO.PointTOs instead.");
            }
        }

        /// <summary>
        /// Observable per l'interazione col LineGraphics
        /// </summary>
        public ObservableCollection<PointXZ> PointTOs { get; set; }


        /// <summary>
        /// CreateTO, CreateMO and Clone do not copy this, and EqualsByContent does not compare it.
        /// </summary>
        public List<Soil> AvailableSoils { get; set; }


        /// <summary>
        /// Worked out again on every read: it builds a new model object through CreateMO and asks
        /// the soil layer service whether a change is active for it.
        /// </summary>
        public bool ArePropertiesModified
        {
            get
            {
                return ServiceLocator.SoilLayerService.IsModificActive(SoilLayerTO.CreateMO(this));
            }
        }
        #endregion

        #region Methods

        public override string ToString()
        {
            return "" +
                "[SoilLayerTO -" +
 " Id:" + Id +
                " base:" + base.ToString() +
                "]"
;
        }



        /// <summary>
        /// The Soil reference is shared, not copied, while each point is copied through the PointXZ
        /// copy constructor. A null Points list leaves PointTOs null.
        /// </summary>
        public static SoilLayerTO CreateTO(SoilLayer modelObject)
        {
            SoilLayerTO newSoilLayerTO = new SoilLayerTO();

            newSoilLayerTO.Id = modelObject.Id;
            newSoilLayerTO.Soil = modelObject.Soil;
            newSoilLayerTO.SoilLayerType = modelObject.SoilLayerType;
            newSoilLayerTO.HorizontalElevation = modelObject.HorizontalElevation;
            newSoilLayerTO.Ko = modelObject.Ko;
            newSoilLayerTO.Ocr = modelObject.Ocr;
            if (modelObject.Points != null)
            {
                newSoilLayerTO.PointTOs = new ObservableCollection<PointXZ>();
                foreach (PointXZ p in modelObject.Points)
                    newSoilLayerTO.PointTOs.Add(new PointXZ(p));
            }

            return newSoilLayerTO;
        }



        /// <summary>
        /// Reverse of CreateTO. Writing the base SoilLayer.Points works here because newSoilLayer
        /// is typed as SoilLayer.
        /// </summary>
        public static SoilLayer CreateMO(SoilLayerTO transferObject)
        {
            SoilLayer newSoilLayer = new SoilLayer();

            newSoilLayer.Id = transferObject.Id;
            newSoilLayer.Soil = transferObject.Soil;
            newSoilLayer.SoilLayerType = transferObject.SoilLayerType;
            newSoilLayer.HorizontalElevation = transferObject.HorizontalElevation;
            newSoilLayer.Ko = transferObject.Ko;
            newSoilLayer.Ocr = transferObject.Ocr;
            if (transferObject.PointTOs != null)
            {
                newSoilLayer.Points = new List<PointXZ>();
                foreach (PointXZ p in transferObject.PointTOs)
                    newSoilLayer.Points.Add(new PointXZ(p));
            }


            return newSoilLayer;
        }



        /// <summary>
        /// Passes the Id through the constructor rather than the setter; otherwise it shares and
        /// copies the same fields as CreateTO.
        /// </summary>
        public static new SoilLayerTO Clone(SoilLayerTO original)
        {
            SoilLayerTO newSoilLayerTO = new SoilLayerTO(original.Id);
            newSoilLayerTO.Soil = original.Soil;
            newSoilLayerTO.SoilLayerType = original.SoilLayerType;
            newSoilLayerTO.HorizontalElevation = original.HorizontalElevation;
            newSoilLayerTO.Ko = original.Ko;
            newSoilLayerTO.Ocr = original.Ocr;
            if (original.PointTOs != null)
            {
                newSoilLayerTO.PointTOs = new ObservableCollection<PointXZ>();
                foreach (PointXZ p in original.PointTOs)
                    newSoilLayerTO.PointTOs.Add(new PointXZ(p));
            }

            return newSoilLayerTO;
        }


        /// <summary>
        /// Returns false at the first field that differs.
        /// </summary>
        public bool EqualsByContent(SoilLayerTO otherObject)
        {
            if (otherObject == null)
                return false;


            if (Id != otherObject.Id)
                return false;

            // Elevation is compared only when this object has one; if this object's elevation is
            // null, the other's is not checked.
            if (HorizontalElevation != null && !HorizontalElevation.EqualsByContent(otherObject.HorizontalElevation, false))
                return false;

            if (Ko != otherObject.Ko)
                return false;

            if (Ocr != otherObject.Ocr)
                return false;

            // These checks treat the point lists as equal only when both are null or both match by
            // content. Each list is passed to ContentListComparer as a List copy.
            if (PointTOs == null && otherObject.PointTOs != null)
                return false;

            if (PointTOs != null && otherObject.PointTOs == null)
                return false;

            if (PointTOs != null && otherObject.PointTOs != null && !ContentListComparer.AreEqualByContents(PointTOs.ToList(), otherObject.PointTOs.ToList()))
                return false;

            if (Soil != null && otherObject.Soil == null)
                return false;

            if (Soil == null && otherObject.Soil != null)
                return false;

            // Soils count as equal when their Ids match; no other soil fields are compared.
            if (Soil != null && otherObject.Soil != null && Soil.Id != otherObject.Soil.Id)
                return false;


            if (SoilLayerType != otherObject.SoilLayerType)
                return false;




            return true;
        }
        #endregion
    }
}
