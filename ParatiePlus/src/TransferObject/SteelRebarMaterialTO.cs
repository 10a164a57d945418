/*
 * Converts rebar materials between the model type and an editing subclass: CreateTO and CreateMO
 * copy the same six properties in opposite directions, Clone copies one transfer object into
 * another, and CreateTOList maps a list through CreateTO. EqualsByContent compares Id and Name
 * directly and hands Elastic and Strength to their own EqualsByContent. A round trip through
 * CreateTO and then CreateMO gives a new model object that holds the same Elastic and Strength
 * instances as the one it started from, so changes made to those parts while editing reach the
 * model at once.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Editing-layer copy of a rebar material. Every field is assigned directly, so Elastic and
    /// Strength are shared with the source.
    /// </summary>
    public class SteelRebarMaterialTO : SteelRebarMaterial
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SteelRebarMaterialTO));


        public SteelRebarMaterialTO()
        {
        }

        public SteelRebarMaterialTO(int id) : base(id)
        {
        }

        /// <summary>
        /// Builds the text piece by piece, so a material with Id 3 gives "[SteelRebarMaterialTO -
        /// Id:3 base:" followed by the base type's own string and "]".
        /// </summary>
        public override string ToString()
        {
            string result = string.Empty;
            result += "[SteelRebarMaterialTO -";
            result += " Id:" + Id;
            result += " base:" + base.ToString();
            result += "]";
            return result;
        }

        /// <summary>
        /// The argument must be non-null, since each property is read from it. The Id is set
        /// through the initializer here, while Clone passes it to the constructor.
        /// </summary>
        public static SteelRebarMaterialTO CreateTO(SteelRebarMaterial modelObject)
        {
            SteelRebarMaterialTO transferObject = new SteelRebarMaterialTO
            {
                Id = modelObject.Id,
                Elastic = modelObject.Elastic,
                Name = modelObject.Name,
                Strength = modelObject.Strength,
                SourceJob = modelObject.SourceJob,
                Birthdate = modelObject.Birthdate
            };
            return transferObject;
        }

        /// <summary>
        /// Returns a plain SteelRebarMaterial and not a transfer object, so the result no longer
        /// carries this type's ToString or EqualsByContent.
        /// </summary>
        public static SteelRebarMaterial CreateMO(SteelRebarMaterialTO transferObject)
        {
            SteelRebarMaterial modelObject = new SteelRebarMaterial
            {
                Id = transferObject.Id,
                Elastic = transferObject.Elastic,
                Name = transferObject.Name,
                Strength = transferObject.Strength,
                SourceJob = transferObject.SourceJob,
                Birthdate = transferObject.Birthdate
            };
            return modelObject;
        }

        /// <summary>
        /// A shallow copy: the clone and the original point to the same Elastic and Strength
        /// objects.
        /// </summary>
        public static SteelRebarMaterialTO Clone(SteelRebarMaterialTO original)
        {
            return new SteelRebarMaterialTO(original.Id)
            {
                Elastic = original.Elastic,
                Name = original.Name,
                Strength = original.Strength,
                SourceJob = original.SourceJob,
                Birthdate = original.Birthdate
            };
        }
        
        /// <summary>
        /// A null list gives null, not an empty list.
        /// </summary>
        public static List<SteelRebarMaterialTO> CreateTOList(List<SteelRebarMaterial> modelObjectList)
        {
            if (modelObjectList == null)
            {
                return null;
            }
            else
            {
                List<SteelRebarMaterialTO> result = new List<SteelRebarMaterialTO>();
                // Output order follows input order, one entry per element. A null element throws
                // inside CreateTO.
                foreach (SteelRebarMaterial element in modelObjectList)
                {
                    result.Add(CreateTO(element));
                }
                return result;
            }
        }

        /// <summary>
        /// SourceJob and Birthdate are left out of the comparison.
        /// </summary>
        public bool EqualsByContent(SteelRebarMaterialTO otherObject)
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
            // Elastic and Strength are called on this object, so either being null here throws a
            // NullReferenceException instead of returning false.
            if (!Elastic.EqualsByContent(otherObject.Elastic))
            {
                return false;
            }
            if (!Strength.EqualsByContent(otherObject.Strength))
            {
                return false;
            }
            return true;
        }
    }
}
