/*
 * Wraps a Stratigraphy so that its soil layers are held as SoilLayerTO items in the observable
 * SoilLayerTOs collection. The base SoilLayers list is hidden here and throws on any get or set.
 * CreateTO and Clone fill that collection by converting or cloning each layer through SoilLayerTO,
 * while Id, Name and HorizontalLayers are copied directly. Equals and GetHashCode look only at Id,
 * whereas EqualsByContent compares all four fields.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ParatiePlus.TransferObject
{
    public class StratigraphyTO : Stratigraphy
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(StratigraphyTO));

        /// <summary>
        /// SoilLayerTOs starts empty so CreateTO and Clone can add to it directly.
        /// </summary>
        public StratigraphyTO(int id)
        {
            Id = id;
            SoilLayerTOs = new ObservableCollection<SoilLayerTO>();
        }

        /// <summary>
        /// Non usare questa proprietà: usare <see cref="SoilLayerTOs"/>
        /// </summary>
        new public List<SoilLayer> SoilLayers
        {
            // The base property is hidden with new rather than overridden, so only code that sees
            // the object as StratigraphyTO reaches this throw. Through a Stratigraphy reference,
            // the base list is still read and written.
            get
            {
                logger.Error("Don't use StratigraphyTO.SoilLayers properties: use StratigraphyTO.SoilLayerTOList instead.");
                throw new NotSupportedException("Don't use StratigraphyTO.SoilLayers properties: use StratigraphyTO.SoilLayerTOList instead.");
            }
            set
            {
                logger.Error("Don't use StratigraphyTO.SoilLayers properties: use StratigraphyTO.SoilLayerTOList instead.");
                throw new NotSupportedException("Don't use StratigraphyTO.SoilLayers properties: use StratigraphyTO.SoilLayerTOList instead.");
            }
        }

        public ObservableCollection<SoilLayerTO> SoilLayerTOs { get; set; }

        public override string ToString()
        {
            string result = string.Empty;
            result += "[StratigraphyTO -";
            result += " Name:" + Name;
            result += " base:" + base.ToString();
            result += "]";
            return result;
        }

        /// <summary>
        /// Two instances with the same Id are equal even when their names or layers differ. Use
        /// EqualsByContent to check content.
        /// </summary>
        public override bool Equals(object obj)
        {
            StratigraphyTO other = obj as StratigraphyTO;
            if (other == null)
            {
                return false;
            }
            if (Id != other.Id)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns Id itself, e.g. 12 for Id 12, which keeps hash codes consistent with the Id-only
        /// Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return Id;
        }

        /// <summary>
        /// Because modelObject is typed as Stratigraphy, SoilLayers here is the base list even when
        /// a StratigraphyTO is passed in, and its SoilLayerTOs are not read.
        /// </summary>
        public static StratigraphyTO CreateTO(Stratigraphy modelObject)
        {
            StratigraphyTO transferObject = new StratigraphyTO(modelObject.Id);
            transferObject.Name = modelObject.Name;
            transferObject.HorizontalLayers = modelObject.HorizontalLayers;

            foreach (SoilLayer soilLayer in modelObject.SoilLayers)
            {
                transferObject.SoilLayerTOs.Add(SoilLayerTO.CreateTO(soilLayer));
            }

            return transferObject;
        }

        /// <summary>
        /// Returns null for a null list; otherwise it returns a new list in the same order.
        /// </summary>
        public static List<StratigraphyTO> CreateTOList(List<Stratigraphy> modelObjectList)
        {
            if (modelObjectList == null)
            {
                return null;
            }
            else
            {
                List<StratigraphyTO> result = new List<StratigraphyTO>();
                foreach (Stratigraphy element in modelObjectList)
                {
                    result.Add(StratigraphyTO.CreateTO(element));
                }
                return result;
            }
        }

        /// <summary>
        /// Unlike CreateTO, this duplicates the layers from the SoilLayerTOs collection using
        /// SoilLayerTO.Clone.
        /// </summary>
        public static StratigraphyTO Clone(StratigraphyTO original)
        {
            StratigraphyTO result = new StratigraphyTO(original.Id);
            result.Name = original.Name;
            result.HorizontalLayers = original.HorizontalLayers;
            foreach (SoilLayerTO item in original.SoilLayerTOs)
            {
                result.SoilLayerTOs.Add(SoilLayerTO.Clone(item));
            }
            return result;
        }

        /// <summary>
        /// Returns false at the first mismatch, checking Id, Name, HorizontalLayers and then the
        /// layer collections, which are compared by ContentListComparer.
        /// </summary>
        public bool EqualsByContent(StratigraphyTO otherObject)
        {

            if (otherObject == null)
            {
                return false;
            }

            if (this.Id != otherObject.Id)
            {
                return false;
            }
            if (this.Name != otherObject.Name)
            {
                return false;
            }
            if (this.HorizontalLayers != otherObject.HorizontalLayers)
            {
                return false;
            }
            if (!ContentListComparer.AreEqualByContents(this.SoilLayerTOs, otherObject.SoilLayerTOs))
            {
                return false;
            }

            return true;
        }

    }
}
