/*
 * Mirrors a geographic point between its model object and this transfer-object subclass. CreateTO
 * and CreateMO assign ten location fields one to one, and Clone does the same from this instance.
 * EqualsByContent compares those same ten fields. Only these ten are handled, so a field added to
 * the base class must be added to all four methods.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Linq;

namespace ParatiePlus.TransferObject
{
    public class GeographicPointTO : GeographicPoint
    {
        public GeographicPointTO() : base() { }

        /// <summary>
        /// Clone this object.
        /// </summary>
        /// <returns></returns>
        public GeographicPointTO Clone()
        {
            // Fields are assigned directly rather than rebuilt, unlike the quantity-based transfer
            // objects that construct new instances for each value.
            return new GeographicPointTO
            {
                AdministrativeAreaLevel1 = base.AdministrativeAreaLevel1,
                AdministrativeAreaLevel2 = base.AdministrativeAreaLevel2,
                AdministrativeAreaLevel3 = base.AdministrativeAreaLevel3,
                Country = base.Country,
                Latitude = base.Latitude,
                Longitude = base.Longitude,
                Placename = base.Placename,
                PostalCode = base.PostalCode,
                Route = base.Route,
                StreetNumber = base.StreetNumber,
            };
        }

        /// <summary>
        /// Create TO from MO.
        /// </summary>
        /// <param name="geographicPoint"></param>
        /// <returns></returns>
        public static GeographicPointTO CreateTO(ParatiePlusModel.Model.ModelObject.GeographicPoint geographicPoint)
        {
            // Every field is read from the argument, so a null argument fails on the first access
            // rather than returning an empty point.
            return new GeographicPointTO
            {
                AdministrativeAreaLevel1 = geographicPoint.AdministrativeAreaLevel1,
                AdministrativeAreaLevel2 = geographicPoint.AdministrativeAreaLevel2,
                AdministrativeAreaLevel3 = geographicPoint.AdministrativeAreaLevel3,
                Country = geographicPoint.Country,
                Latitude = geographicPoint.Latitude,
                Longitude = geographicPoint.Longitude,
                Placename = geographicPoint.Placename,
                PostalCode = geographicPoint.PostalCode,
                Route = geographicPoint.Route,
                StreetNumber = geographicPoint.StreetNumber,
            };
        }

        /// <summary>
        /// Create MO from TO.
        /// </summary>
        /// <param name="geographicPointTO"></param>
        /// <returns></returns>
        public static ParatiePlusModel.Model.ModelObject.GeographicPoint CreateMO(GeographicPointTO geographicPointTO)
        {
            // Returns the base model type, so the result has no Clone or EqualsByContent of its
            // own.
            return new ParatiePlusModel.Model.ModelObject.GeographicPoint()
            {
                AdministrativeAreaLevel1 = geographicPointTO.AdministrativeAreaLevel1,
                AdministrativeAreaLevel2 = geographicPointTO.AdministrativeAreaLevel2,
                AdministrativeAreaLevel3 = geographicPointTO.AdministrativeAreaLevel3,
                Country = geographicPointTO.Country,
                Latitude = geographicPointTO.Latitude,
                Longitude = geographicPointTO.Longitude,
                Placename = geographicPointTO.Placename,
                PostalCode = geographicPointTO.PostalCode,
                Route = geographicPointTO.Route,
                StreetNumber = geographicPointTO.StreetNumber,
            };
        }

        /// <summary>
        /// Check if GeographicPointTO are equal.
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns></returns>
        public bool EqualsByContent(GeographicPointTO? otherObject)
        {
            // Null is unequal. Each field is compared with the != operator, so any string field is
            // compared ordinally and case-sensitively, and two nulls count as equal.
            if (otherObject == null) return false;
            if (base.AdministrativeAreaLevel1 != otherObject.AdministrativeAreaLevel1) return false;
            if (base.AdministrativeAreaLevel2 != otherObject.AdministrativeAreaLevel2) return false;
            if (base.AdministrativeAreaLevel3 != otherObject.AdministrativeAreaLevel3) return false;
            if (base.Country != otherObject.Country) return false;
            // Latitude and Longitude are compared exactly with != and no tolerance, so any
            // difference at all makes the points unequal.
            if (base.Latitude != otherObject.Latitude) return false;
            if (base.Longitude != otherObject.Longitude) return false;
            if (base.Placename != otherObject.Placename) return false;
            if (base.PostalCode != otherObject.PostalCode) return false;
            if (base.Route != otherObject.Route) return false;
            if (base.StreetNumber != otherObject.StreetNumber) return false;
            return true;
        }
    }
}
