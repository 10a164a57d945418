using log4net;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Represents a Transfer Object (TO) for "SurfaceLineLoadTO" entity.
    /// </summary>
    public class SurfaceLineLoadTO : SurfaceLineLoad
    {
        #region Creation & cloning

        /// <summary>
        /// Default constructor
        /// </summary>
        public SurfaceLineLoadTO() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Unique object id</param>
        public SurfaceLineLoadTO(int id) : base(id) { }

        /// <summary>
        /// Creates an instance of the transfer object from a model object.
        /// </summary>
        /// <param name="modelObject">original model object</param>
        /// <returns>new transfer object</returns>
        public static SurfaceLineLoadTO CreateTO(SurfaceLineLoad modelObject)
        {
            // A missing X, Px or Py becomes zero here instead of staying null. After conversion
            // every quantity is set, which lets EqualsByContent call methods on them directly.
            // Because of this, a null load and a zero load cannot be told apart once converted.
            return new SurfaceLineLoadTO(modelObject.Id)
            {
                Name = modelObject.Name,
                X = modelObject.X != null ? new PhysicalLength(modelObject.X.Value) : new PhysicalLength(0),
                IsLoadPermanent = modelObject.IsLoadPermanent,
                Px = modelObject.Px != null ? new PhysicalForce(modelObject.Px.Value) : new PhysicalForce(0),
                Py = modelObject.Py != null ? new PhysicalForce(modelObject.Py.Value) : new PhysicalForce(0),
            };
        }

        /// <summary>
        /// Mirrors CreateTO: the Id and Name are kept, quantities are rebuilt as fresh instances,
        /// and nulls are filled with zero.
        /// </summary>
        public static SurfaceLineLoad CreateMO(SurfaceLineLoadTO transferObject)
        {
            return new SurfaceLineLoad(transferObject.Id)
            {
                Name = transferObject.Name,
                X = transferObject.X != null ? new PhysicalLength(transferObject.X.Value) : new PhysicalLength(0),
                IsLoadPermanent = transferObject.IsLoadPermanent,
                Px = transferObject.Px != null ? new PhysicalForce(transferObject.Px.Value) : new PhysicalForce(0),
                Py = transferObject.Py != null ? new PhysicalForce(transferObject.Py.Value) : new PhysicalForce(0),
            };
        }

        /// <summary>
        /// Creates a transfer object list from a model object list.
        /// </summary>
        /// <param name="modelObjects">original model objects</param>
        /// <returns>new transfer objects</returns>
        public static List<SurfaceLineLoadTO> CreateTOList(List<SurfaceLineLoad> modelObjects)
        {
            // Keeps the order of the input list, one transfer object per model object. An empty
            // list gives an empty list. A null list throws when enumerated.
            var transferObjects = new List<SurfaceLineLoadTO>();
            foreach (var modelObject in modelObjects)
            {
                var transferObject = CreateTO(modelObject);
                transferObjects.Add(transferObject);
            }
            return transferObjects;
        }

        /// <summary>
        /// Clones transfer object
        /// </summary>
        /// <param name="surfaceLineLoadTO">original transfer object</param>
        /// <returns>cloned transfer object</returns>
        public static SurfaceLineLoadTO Clone(SurfaceLineLoadTO surfaceLineLoadTO)
        {
            // Deep copy that keeps the Id, so an unedited clone is equal to the original by
            // content. Null quantities become zero here as well.
            return new SurfaceLineLoadTO(surfaceLineLoadTO.Id)
            {
                Name = surfaceLineLoadTO.Name,
                X = surfaceLineLoadTO.X != null ? new PhysicalLength(surfaceLineLoadTO.X.Value) : new PhysicalLength(0),
                IsLoadPermanent = surfaceLineLoadTO.IsLoadPermanent,
                Px = surfaceLineLoadTO.Px != null ? new PhysicalForce(surfaceLineLoadTO.Px.Value) : new PhysicalForce(0),
                Py = surfaceLineLoadTO.Py != null ? new PhysicalForce(surfaceLineLoadTO.Py.Value) : new PhysicalForce(0),
            };
        }
        #endregion

        /// <summary>
        /// Compares if values of both transfer objects are equal
        /// </summary>
        /// <param name="otherObject">object to compare to</param>
        /// <returns>true if transfer objects are the same, false otherwise</returns>
        public bool EqualsByContent(SurfaceLineLoadTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }
            // The Id takes part in equality, so two loads with the same values but different Ids
            // differ.
            if (Id != otherObject.Id)
            {
                return false;
            }

            // The Name is compared as an ordinal string, which is case sensitive. A null Name
            // equals only another null Name.
            if (Name != otherObject.Name)
            {
                return false;
            }
            if (IsLoadPermanent != otherObject.IsLoadPermanent)
            {
                return false;
            }

            // This assumes Px, Py and X are not null on this object, as CreateTO, CreateMO and
            // Clone guarantee. An object built with the plain constructors and left unset would
            // throw here.
            if (!Px.EqualsByContent(otherObject.Px))
            {
                return false;
            }

            if (!Py.EqualsByContent(otherObject.Py))
            {
                return false;
            }

            if (!X.EqualsByContent(otherObject.X))
            {
                return false;
            }
            return true;
        }
    }
}
