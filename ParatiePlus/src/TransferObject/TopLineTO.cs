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
    public class TopLineTO : TopLine
    {
        /// <summary>
        /// Logs misuse of the hidden TopLineParts collection before the exception is thrown.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(TopLineTO));

        #region construttori
        /// <summary>
        /// Costruttore
        /// </summary>
        public TopLineTO(int id)
        {
            // TopLinePartTOs stays null here; only CreateTO and Clone assign a list, so a
            // TopLineTO built directly must have it set before CreateMO, Clone or EqualsByContent
            // walk it.
            this.Id = id;
        } //TopLineTO(int id)

        #endregion construttori

        #region metodi

        #region proprietà
        public List<TopLinePartTO> TopLinePartTOs { get; set; }
        
        /// <summary>
        /// Proprietà che restituisce il punto di attacco alla paratia per la linea superiore sinistra.
        /// </summary>
        public PointXZ WallAttachedPointTopLinePartLeft
        {
            get
            {
                // Computed on every read through the service locator from this Id's stage; nothing
                // is cached, and the value depends on the current service state rather than on
                // this object's parts.
                return ServiceLocator.TopLineService.GetWallAttachedPointTopLinePartLeft(ServiceLocator.TopLineService.GetStageByTopLineId(this.Id));
            }
        }

        /// <summary>
        /// Proprietà che restituisce il punto di attacco alla paratia per la linea superiore centrale.
        /// </summary>
        public PointXZ WallAttachedPointTopLinePartCenter
        {
            get
            {
                // Same lookup as the left point, for the central part; it is not copied by Clone
                // or compared by EqualsByContent.
                return ServiceLocator.TopLineService.GetWallAttachedPointTopLinePartCenter(ServiceLocator.TopLineService.GetStageByTopLineId(this.Id));
            }
        }

        /// <summary>
        /// Proprietà che restituisce il punto di attacco alla paratia per la linea superiore destra.
        /// </summary>
        public PointXZ WallAttachedPointTopLinePartRight
        {
            get
            {
                // Same lookup as the left point, for the right part; it is not copied by Clone or
                // compared by EqualsByContent.
                return ServiceLocator.TopLineService.GetWallAttachedPointTopLinePartRight(ServiceLocator.TopLineService.GetStageByTopLineId(this.Id));
            }
        }
        /// <summary>
        /// Hides the inherited model list so parts are kept only as TopLinePartTO; both accessors
        /// always throw NotSupportedException.
        /// </summary>
        public new List<TopLinePart> TopLineParts
        {
            get
            {
                logger.Error("Don't use TopLineTO.TopLineParts properties: use TopLineTO.TopLinePartTOs instead.");
                throw new NotSupportedException("Don't use TopLineTO.TopLineParts properties: use TopLineTO.TopLinePartTOs instead.");
            }
            set
            {
                logger.Error("Don't use TopLineTO.TopLineParts properties: use TopLinePartTO.TopLinePartTOs instead.");
                throw new NotSupportedException("Don't use TopLineTO.TopLineParts properties: use TopLineTO.TopLinePartTOs instead.");
            }
        } //field
        #endregion proprietà

        #region Conversioni

        public static TopLineTO CreateTO(TopLine modelObject)
        {
            // Each part goes through TopLinePartTO.CreateTO, so the whole tree of parts and points
            // is copied, not shared. Part order follows the model list.
            var transferObject = new TopLineTO(modelObject.Id);
            transferObject.TopLinePartTOs = new List<TopLinePartTO>();
            foreach (TopLinePart toplinepart in modelObject.TopLineParts)
            {
                transferObject.TopLinePartTOs.Add(TopLinePartTO.CreateTO(toplinepart));
            }            
            return transferObject;
        }
        /// <summary>
        /// Restituisce la versione dell'oggetto di tipo <see cref="TopLine"/>
        /// </summary>
        /// <param name="transferObject">La versione transport dell'oggetto</param>
        /// <returns>La versione del modello dell'oggetto</returns>
        public static TopLine CreateMO(TopLineTO transferObject)
        {
            // Rebuilds the model line part by part in the same order; throws if TopLinePartTOs is
            // null.
            var modelObject = new TopLine(transferObject.Id);

            modelObject.TopLineParts = new List<TopLinePart>();
            foreach (TopLinePartTO toplinepart in transferObject.TopLinePartTOs)
            {
                modelObject.TopLineParts.Add(TopLinePartTO.CreateMO(toplinepart));
            }

            return modelObject;
        }
        /// <summary>
        /// Restituisce una copia dell'oggetto di tipo <see cref="TopLineTO"/> passato come argomento.
        /// </summary>
        /// <param name="original">L'oggetto da clonare</param>
        /// <returns>La copia dell'oggetto</returns>
        public static TopLineTO Clone(TopLineTO original)
        {
            // Deep copy through TopLinePartTO.Clone, so no part or point is shared with the
            // original.
            TopLineTO clone = new TopLineTO(original.Id);
            clone.TopLinePartTOs = new List<TopLinePartTO>();
            foreach (TopLinePartTO topLinePartTOs in original.TopLinePartTOs)
            {
                clone.TopLinePartTOs.Add(TopLinePartTO.Clone(topLinePartTOs));
            }
            return clone;
        }   

        #endregion Conversioni

        #region IEquatable

        ///<summary>
        ///Indica se l'oggetto passato è uguale per contenuto a TopLineTO
        ///</summary>
        ///<param name="otherObject">L'oggetto con cui confrontare il punto corrente.</param>
        /// <returns>Vero se l'oggetto è uguale per contenuto a quello corrente, falso altrimenti</returns>
        public bool EqualsByContent(TopLineTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (Id != otherObject.Id)
            {
                return false;
            }

            // Comparison only covers Id and the parts; the wall attachment points are derived from
            // the service and are not part of content.
            if (!ContentListComparer.AreEqualByContents(this.TopLinePartTOs, otherObject.TopLinePartTOs))
            {
                return false;
            }

            return true;
        } //EqualsByContent(TransferObject otherObject)

        #endregion IEquatable

        #endregion metodi

    } //class
} //namespace
