using System;
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Util;
using log4net;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object per la linea superiore
    /// </summary>
    public class TopLinePartTO : TopLinePart, ITransferObject
    {
        /// <summary>
        /// One logger per type; it records misuse of the hidden model-side collection before the
        /// exception is thrown.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(TopLinePartTO));


        #region construttori
        /// <summary>
        /// Costruttore
        /// </summary>
        public TopLinePartTO(int id)
        {
            this.Id = id;
            // Starts with an empty list so a new part can be filled, cloned or compared without a
            // null check on PointTOs.
            PointTOs = new List<PointXZ>();
        } //constructor

        #endregion construttori

        #region metodi

        #region proprietà
        public List<PointXZ> PointTOs { get; set; }
        /// <summary>
        /// Hides the inherited Points so callers cannot mix the model list with the transfer list;
        /// both accessors always throw, so every read or write must go through PointTOs.
        /// </summary>
        public new List<PointXZ> Points
        {
            get
            {
                logger.Error("Don't use TopLinePartTO.Points properties: use TopLinePartTO.PointTOs instead.");
                throw new NotSupportedException("Don't use TopLinePartTO.Points properties: use TopLinePartTO.PointTOs instead.");
            }
            set
            {
                logger.Error("Don't use TopLinePartTO.Points properties: use TopLinePartTO.PointTOs instead.");
                throw new NotSupportedException("Don't use TopLinePartTO.Points properties: use TopLinePartTO.PointTOs instead.");
            }
        } //field
        #endregion proprietà

        #region Conversioni

        /// <summary>
        /// Builds the transfer copy from a model part, copying each point into a new PointXZ so
        /// later edits to either side do not show in the other. Throws if modelObject or its Points
        /// list is null.
        /// </summary>
        public static TopLinePartTO CreateTO(TopLinePart modelObject)
        {
            var transferObject = new TopLinePartTO(modelObject.Id);
            transferObject.TopLinePartType = modelObject.TopLinePartType;
            transferObject.PointTOs = new List<PointXZ>();
            foreach(PointXZ point in modelObject.Points)
            {
                transferObject.PointTOs.Add(new PointXZ(point));
            }
            return transferObject;
        }
        /// <summary>
        /// Restituisce la versione dell'oggetto di tipo <see cref="TopLinePart"/>
        /// </summary>
        /// <param name="transferObject">La versione transport dell'oggetto</param>
        /// <returns>La versione del modello dell'oggetto</returns>
        public static TopLinePart CreateMO(TopLinePartTO transferObject)
        {
            // Converts back by the same per-point copy, so the model object never shares PointXZ
            // instances with the transfer object. PointTOs must not be null.
            var modelObject = new TopLinePart(transferObject.Id);

            modelObject.TopLinePartType = transferObject.TopLinePartType;

            modelObject.Points = new List<PointXZ>();
            foreach (PointXZ point in transferObject.PointTOs)
            {
                modelObject.Points.Add(new PointXZ(point));
            }

            return modelObject;
        }
        /// <summary>
        /// Restituisce una copia dell'oggetto di tipo <see cref="TopLinePartTO"/> passato come argomento.
        /// </summary>
        /// <param name="original">L'oggetto da clonare</param>
        /// <returns>La copia dell'oggetto</returns>
        public static TopLinePartTO Clone(TopLinePartTO original)
        {
            // Deep copy: the point list and every point are new, so changing the clone leaves the
            // original untouched.
            TopLinePartTO clone = new TopLinePartTO(original.Id);
            clone.TopLinePartType = original.TopLinePartType;
            clone.PointTOs = new List<PointXZ>();
            foreach (PointXZ point in original.PointTOs)
            {
                clone.PointTOs.Add(new PointXZ(point));
            }
            return clone;
        }

        #endregion Conversioni

        #region IEquatable
        
        ///<summary>
        ///Indica se l'oggetto passato è uguale per contenuto a TopLinePartTO
        ///</summary>
        ///<param name="otherObject">L'oggetto con cui confrontare il punto corrente.</param>
        /// <returns>Vero se l'oggetto è uguale per contenuto a quello corrente, falso altrimenti</returns>
        public bool EqualsByContent(TopLinePartTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Parts with equal points but different Id count as different, so Id is part of
            // content here.
            if (Id != otherObject.Id)
            {
                return false;
            }

            if (TopLinePartType != otherObject.TopLinePartType)
            {
                return false;
            }

            // The point list comparison is delegated, so the order and element rules of
            // ContentListComparer decide whether two point sequences match.
            if (!ContentListComparer.AreEqualByContents(this.PointTOs, otherObject.PointTOs))
            {
                return false;
            }

            return true;
        } //EqualsByContent(TransferObject otherObject)

        #endregion IEquatable

        #endregion metodi

    } //class
} //namespace
