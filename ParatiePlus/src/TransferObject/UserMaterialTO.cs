using System;
using System.Collections.Generic;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using log4net;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object per il materiale utente.
    /// </summary>
    public class UserMaterialTO : UserMaterial
    {
        /// <summary>
        /// Declared for this type; the shown methods do not log.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(UserMaterialTO));

        #region construttori
        /// <summary>
        /// Costruttore
        /// </summary>
        public UserMaterialTO() 
        {
        } //constructor

        /// <summary>
        /// Costruttore
        /// </summary>
        public UserMaterialTO(int id)
            : base(id)
        {
        } //constructor

        #endregion construttori

        #region metodi

        /// <summary>
        /// Metodo che crea una rappresentazione leggibile dell'oggetto.
        /// </summary>
        /// <returns>Un <see cref="System.String"/> che illustra l'oggetto corrente.</returns>
        public override string ToString()
        {
            string toString = "";

            toString += "[UserMaterialTO" +
                        " -" +
                        " Id:" + Id +
                        " base:" + base.ToString() +
                        "]";

            return toString;
        } //ToString()

        #region Conversioni

        /// <summary>
        /// Shallow field copy: Elastic and any other reference values are shared with the model
        /// object, not duplicated.
        /// </summary>
        public static UserMaterialTO CreateTO(UserMaterial modelObject)
        {
            var transferObject = new UserMaterialTO();

            transferObject.Id = modelObject.Id;
            transferObject.Elastic = modelObject.Elastic;
            transferObject.Name = modelObject.Name;
            transferObject.SourceJob = modelObject.SourceJob;
            transferObject.Birthdate = modelObject.Birthdate;

            return transferObject;
        }

        /// <summary>
        /// Restituisce la versione dell'oggetto di tipo <see cref="UserMaterial"/>
        /// </summary>
        /// <param name="transferObject">La versione transport dell'oggetto</param>
        /// <returns>La versione del modello dell'oggetto</returns>
        public static UserMaterial CreateMO(UserMaterialTO transferObject)
        {
            // Same shallow copy in the other direction; the resulting model object shares Elastic
            // with this transfer object.
            var modelObject = new UserMaterial();

            modelObject.Id = transferObject.Id;
            modelObject.Elastic = transferObject.Elastic;
            modelObject.Name = transferObject.Name;
            modelObject.SourceJob = transferObject.SourceJob;
            modelObject.Birthdate = transferObject.Birthdate;

            return modelObject;
        }

        /// <summary>
        /// Restituisce una copia dell'oggetto di tipo <see cref="UserMaterialTO"/> passato come argomento.
        /// </summary>
        /// <param name="original">L'oggetto da clonare</param>
        /// <returns>La copia dell'oggetto</returns>
        public static UserMaterialTO Clone(UserMaterialTO original)
        {
            // Id goes through the base constructor, the other fields are assigned by reference, so
            // the clone shares Elastic with the original.
            UserMaterialTO clone = new UserMaterialTO(original.Id);

            clone.Elastic = original.Elastic;
            clone.Name = original.Name;
            clone.SourceJob = original.SourceJob;
            clone.Birthdate = original.Birthdate;

            return clone;
        }

        /// <summary>
        /// A null list gives null, not an empty list; callers must handle both. Elements are
        /// converted one by one in order.
        /// </summary>
        public static List<UserMaterialTO> CreateTOList(List<UserMaterial> modelObjectList)
        {
            if (modelObjectList == null)
            {
                return null;
            }

            List<UserMaterialTO> listUserMaterialTO = new List<UserMaterialTO>();
            foreach (UserMaterial userMaterial in modelObjectList)
            {
                listUserMaterialTO.Add(CreateTO(userMaterial));
            }

            return listUserMaterialTO;
        }

        #endregion Conversioni

        #region IEquatable
        ///<summary>
        ///Indica se l'oggetto passato è uguale per contenuto a UserMaterialTO
        ///</summary>
        ///<param name="otherObject">L'oggetto con cui confrontare il punto corrente.</param>
        /// <returns>Vero se l'oggetto è uguale per contenuto a quello corrente, falso altrimenti</returns>
        public bool EqualsByContent(UserMaterialTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (Id != otherObject.Id)
            {
                return false;
            }

            // SourceJob and Birthdate are not compared, so two materials differing only in those
            // are still equal by content.
            if (Name != otherObject.Name)
            {
                return false;
            }

            // Elastic must not be null here, or the call throws.
            if (!Elastic.EqualsByContent(otherObject.Elastic, false))
            {
                return false;
            }

            return true;
        } //EqualsByContent(TransferObject otherObject)

        #endregion IEquatable

        #endregion metodi
    } //class
} //namespace
