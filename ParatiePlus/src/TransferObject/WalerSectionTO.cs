/*
 * Converts WalerSection model objects into transfer objects and back, copies them, and compares
 * two transfer objects field by field. CreateTO, CreateMO and Clone copy the same set of fields.
 * Material, profile and diameter fields are copied by plain assignment. The length and pure-number
 * quantities are rebuilt from their Value, and a null source becomes a default-constructed
 * quantity, so none of these three methods produces null for them. CreateTOList runs CreateTO over
 * a whole list. RebarsArea and StirrupsArea exist only on the transfer object: no conversion, copy
 * or equality check in this class reads or writes them.
 */
using System;
using System.Collections.Generic;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object per la sezione della trave di ripartizione.
    /// </summary>
    public class WalerSectionTO : WalerSection
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WalerSectionTO));

        #region construttori
        /// <summary>
        /// Costruttore
        /// </summary>
        public WalerSectionTO()
        {
        } //constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        public WalerSectionTO(int id)
            : base(id)
        {
        } //constructor

        #endregion construttori

        #region metodi

        #region proprietà
        
        /// <summary>
        /// Proprietà che restituisce l'area di armature totale
        /// </summary>
        public PhysicalArea RebarsArea { get; set; }
        
        /// <summary>
        /// Proprietà che restituisce l'area di staffe totale
        /// </summary>
        public PhysicalArea StirrupsArea { get; set; }
        
        #endregion proprietà

        #region Conversioni

        /// <summary>
        /// Restituisce la versione TO dell'oggetto di tipo <see cref="WalerSection"/>
        /// </summary>
        /// <param name="modelObject">La versione del modello dell'oggetto</param>
        /// <returns>La versione TO dell'oggetto</returns>
        public static WalerSectionTO CreateTO(WalerSection modelObject)
        {
            // Starts from the parameterless constructor and sets Id afterwards, whereas Clone
            // passes the id to the base constructor. A null modelObject throws
            // NullReferenceException on the first member access below.
            WalerSectionTO transferObject = new WalerSectionTO();

            transferObject.Id = modelObject.Id;
            transferObject.Name = modelObject.Name;
            transferObject.WalerSectionType = modelObject.WalerSectionType;
            transferObject.ConcreteMaterial = modelObject.ConcreteMaterial;
            transferObject.SteelMaterial = modelObject.SteelMaterial;
            transferObject.SteelProfile = modelObject.SteelProfile;
            // Each nullable quantity follows one pattern. If Height is null, the result gets new
            // PhysicalLength(). If Height holds a value v, the result gets new PhysicalLength(v),
            // a fresh object rather than the model's own instance. The same pattern applies to
            // Width, the covers, the counts and the step.
            transferObject.Height = modelObject.Height == null ? new PhysicalLength() : new PhysicalLength(modelObject.Height.Value);
            transferObject.Width = modelObject.Width == null ? new PhysicalLength() : new PhysicalLength(modelObject.Width.Value);
            transferObject.SteelRebarMaterial = modelObject.SteelRebarMaterial;
            // The diameters are assigned directly, without the null-to-default rebuild used for
            // covers and counts, so a null here stays null in the transfer object.
            transferObject.RebarDiameter = modelObject.RebarDiameter;
            transferObject.RebarNumber = modelObject.RebarNumber == null ? new PhysicalPure() : new PhysicalPure(modelObject.RebarNumber.Value);
            transferObject.RebarCover = modelObject.RebarCover == null ? new PhysicalLength() : new PhysicalLength(modelObject.RebarCover.Value);
            transferObject.StirrupsCover = modelObject.StirrupsCover == null ? new PhysicalLength() : new PhysicalLength(modelObject.StirrupsCover.Value);
            transferObject.StirrupsDiameter = modelObject.StirrupsDiameter;
            // The rebar and stirrup counts are rebuilt as PhysicalPure rather than PhysicalLength.
            // A maintainer who changes a field's quantity type must change it in CreateTO,
            // CreateMO and Clone together.
            transferObject.StirrupsNumber = modelObject.StirrupsNumber == null ? new PhysicalPure() : new PhysicalPure(modelObject.StirrupsNumber.Value);
            transferObject.StirrupsStep = modelObject.StirrupsStep == null ? new PhysicalLength() : new PhysicalLength(modelObject.StirrupsStep.Value);

            return transferObject;
        }

        /// <summary>
        /// Restituisce la versione dell'oggetto di tipo <see cref="WalerSection"/>
        /// </summary>
        /// <param name="transferObject">La versione transport dell'oggetto</param>
        /// <returns>La versione del modello dell'oggetto</returns>
        public static WalerSection CreateMO(WalerSectionTO transferObject)
        {
            // Mirrors CreateTO in the opposite direction, field for field. RebarsArea and
            // StirrupsArea are dropped here, so values set on the transfer object never reach the
            // model object.
            var modelObject = new WalerSection();

            modelObject.Id = transferObject.Id;
            modelObject.Name = transferObject.Name;
            modelObject.WalerSectionType = transferObject.WalerSectionType;
            modelObject.ConcreteMaterial = transferObject.ConcreteMaterial;
            modelObject.SteelMaterial = transferObject.SteelMaterial;
            modelObject.SteelProfile = transferObject.SteelProfile;
            modelObject.Height = transferObject.Height == null ? new PhysicalLength() : new PhysicalLength(transferObject.Height.Value);
            modelObject.Width = transferObject.Width == null ? new PhysicalLength() : new PhysicalLength(transferObject.Width.Value);
            modelObject.SteelRebarMaterial = transferObject.SteelRebarMaterial;
            modelObject.RebarDiameter = transferObject.RebarDiameter;
            modelObject.RebarNumber = transferObject.RebarNumber == null ? new PhysicalPure() : new PhysicalPure(transferObject.RebarNumber.Value);
            modelObject.RebarCover = transferObject.RebarCover == null ? new PhysicalLength() : new PhysicalLength(transferObject.RebarCover.Value);
            modelObject.StirrupsCover = transferObject.StirrupsCover == null ? new PhysicalLength() : new PhysicalLength(transferObject.StirrupsCover.Value);
            modelObject.StirrupsDiameter = transferObject.StirrupsDiameter;
            modelObject.StirrupsNumber = transferObject.StirrupsNumber == null ? new PhysicalPure() : new PhysicalPure(transferObject.StirrupsNumber.Value);
            modelObject.StirrupsStep = transferObject.StirrupsStep == null ? new PhysicalLength() : new PhysicalLength(transferObject.StirrupsStep.Value);

            return modelObject;
        }

        /// <summary>
        /// Restituisce una copia dell'oggetto di tipo <see cref="WalerSectionTO"/> passato come argomento.
        /// </summary>
        /// <param name="original">L'oggetto da clonare</param>
        /// <returns>La copia dell'oggetto</returns>
        public static WalerSectionTO Clone(WalerSectionTO original)
        {
            // The field assignments are listed in a different order from CreateTO, but the set of
            // fields is the same. Any field added to WalerSection has to be added in all three
            // methods, or copies will silently lose it.
            WalerSectionTO clone = new WalerSectionTO(original.Id);

            clone.Name = original.Name;
            clone.WalerSectionType = original.WalerSectionType;
            clone.SteelMaterial = original.SteelMaterial;
            clone.SteelProfile = original.SteelProfile;
            clone.ConcreteMaterial = original.ConcreteMaterial;
            clone.Height = original.Height == null ? new PhysicalLength() : new PhysicalLength(original.Height.Value);
            clone.Width = original.Width == null ? new PhysicalLength() : new PhysicalLength(original.Width.Value);
            clone.SteelRebarMaterial = original.SteelRebarMaterial;
            clone.RebarDiameter = original.RebarDiameter;
            clone.RebarNumber = original.RebarNumber == null ? new PhysicalPure() : new PhysicalPure(original.RebarNumber.Value);
            clone.RebarCover = original.RebarCover == null ? new PhysicalLength() : new PhysicalLength(original.RebarCover.Value);
            clone.StirrupsCover = original.StirrupsCover == null ? new PhysicalLength() : new PhysicalLength(original.StirrupsCover.Value);
            clone.StirrupsDiameter = original.StirrupsDiameter;
            clone.StirrupsNumber = original.StirrupsNumber == null ? new PhysicalPure() : new PhysicalPure(original.StirrupsNumber.Value);
            clone.StirrupsStep = original.StirrupsStep == null ? new PhysicalLength() : new PhysicalLength(original.StirrupsStep.Value);

            return clone;
        }

        /// <summary>
        /// Keeps null distinct from empty. A null list returns null, an empty list returns a new
        /// empty list, and a list of n sections returns n transfer objects in the same order.
        /// </summary>
        public static List<WalerSectionTO> CreateTOList(List<WalerSection> modelObjectList)
        {
            if (modelObjectList == null)
            {
                return null;
            }

            List<WalerSectionTO> listWalerSectionTO = new List<WalerSectionTO>();
            foreach (WalerSection WalerSection in modelObjectList)
            {
                // Each element goes through CreateTO, so a null element in the list throws
                // NullReferenceException there.
                listWalerSectionTO.Add(CreateTO(WalerSection));
            }

            return listWalerSectionTO;
        }

        #endregion Conversioni

        #region IEquatable
        ///<summary>
        ///Indica se l'oggetto passato è uguale per contenuto a WalerSectionTO
        ///</summary>
        ///<param name="otherObject">L'oggetto con cui confrontare il punto corrente.</param>
        /// <returns>Vero se l'oggetto è uguale per contenuto a quello corrente, falso altrimenti</returns>
        public bool EqualsByContent(WalerSectionTO otherObject)
        {
            // The checks run in order and return false at the first field that differs. A null
            // argument is never equal, even when compared with an empty instance.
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

            if (WalerSectionType != otherObject.WalerSectionType)
            {
                return false;
            }

            if (ConcreteMaterial != otherObject.ConcreteMaterial)
            {
                return false;
            }

            if (SteelMaterial != otherObject.SteelMaterial)
            {
                return false;
            }

            // SteelProfile is compared with Equals only when both sides are non-null. If either
            // side is null this step passes, so a null profile and a set profile do not by
            // themselves make the objects unequal.
            if (SteelProfile != null && otherObject.SteelProfile != null && !this.SteelProfile.Equals(otherObject.SteelProfile))
            {
                return false;
            }

            // From here on every quantity, diameter and material is compared with the != operator
            // rather than an EqualsByContent call. The result therefore depends on how each of
            // those types defines that operator.
            if (this.Height != otherObject.Height)
            {
                return false;
            }

            if (this.Width != otherObject.Width)
            {
                return false;
            }

            if (this.SteelRebarMaterial != otherObject.SteelRebarMaterial)
            {
                return false;
            }

            if (this.RebarCover != otherObject.RebarCover)
            {
                return false;
            }

            if (this.RebarDiameter != otherObject.RebarDiameter)
            {
                return false;
            }

            if (this.RebarNumber != otherObject.RebarNumber)
            {
                return false;
            }

            if (this.StirrupsCover != otherObject.StirrupsCover)
            {
                return false;
            }

            if (this.StirrupsDiameter != otherObject.StirrupsDiameter)
            {
                return false;
            }

            if (this.StirrupsNumber != otherObject.StirrupsNumber)
            {
                return false;
            }

            if (this.StirrupsStep != otherObject.StirrupsStep)
            {
                return false;
            }

            // Reached only when every checked field matches. Two objects that differ only in
            // RebarsArea or StirrupsArea still compare as equal.
            return true;
        } //EqualsByContent(TransferObject otherObject)

        #endregion IEquatable

        /// <summary>
        /// Metodo che crea una rappresentazione leggibile dell'oggetto.
        /// </summary>
        /// <returns>Un <see cref="System.String"/> che illustra l'oggetto corrente.</returns>
        public override string ToString()
        {
            // Produces text of the form "[WalerSectionTO - Id:<Id> base:<base text>]". For
            // example, Id 7 gives "[WalerSectionTO - Id:7 base:" followed by whatever
            // WalerSection.ToString returns and a closing bracket.
            string toString = string.Empty;

            toString += "[WalerSectionTO" +
                        " -" +
                        " Id:" + Id +
                        " base:" + base.ToString() +
                        "]";

            return toString;
        } //ToString()
        #endregion metodi
    } //class
} //namespace
