using System;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object per il viewport della paratia.
    /// </summary>
    public class ViewPortTO : ViewPort
    {
        #region construttori
        /// <summary>
        /// Costruttore
        /// </summary>
        public ViewPortTO(int id)
        {
            // MinPoint and MaxPoint stay unset here; CreateTO and Clone replace a null with a new
            // PointXZ.
            this.Id = id;
        } //constructor

        #endregion construttori

        #region metodi

        ///<summary>
        ///Indica se l'oggetto passato è uguale per contenuto a ViewPortTO
        ///</summary>
        ///<param name="otherObject">L'oggetto con cui confrontare il punto corrente.</param>
        /// <returns>Vero se l'oggetto è uguale per contenuto a quello corrente, falso altrimenti</returns>
        public bool EqualsByContent(ViewPortTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            if (Id != otherObject.Id)
            {
                return false;
            }
                        
            // A missing point or coordinate on either side makes the result false, even when both
            // sides lack it, so an object with an unset corner is not equal even to itself.
            if(MinPoint == null || MinPoint.X == null || MinPoint.Z == null)
            {
                return false;
            }

            if (MaxPoint == null || MaxPoint.X == null || MaxPoint.Z == null)
            {
                return false;
            }

            if (otherObject.MinPoint == null || otherObject.MinPoint.X == null || otherObject.MinPoint.Z == null)
            {
                return false;
            }

            if (otherObject.MaxPoint == null || otherObject.MaxPoint.X == null || otherObject.MaxPoint.Z == null)
            {
                return false;
            }

            // Coordinates are compared as physical quantities with the shared false flag, not by
            // reference.
            if (!this.MinPoint.X.EqualsByContent(otherObject.MinPoint.X, false))
            {
                return false;
            }

            if (!this.MinPoint.Z.EqualsByContent(otherObject.MinPoint.Z, false))
            {
                return false;
            }


            if (!this.MaxPoint.X.EqualsByContent(otherObject.MaxPoint.X, false))
            {
                return false;
            }
            if (!this.MaxPoint.Z.EqualsByContent(otherObject.MaxPoint.Z, false))
            {
                return false;
            }

            return true;
        }
        #region Conversioni

        /// <summary>
        /// Restituisce la versione TO dell'oggetto di tipo <see cref="ViewPort"/>
        /// </summary>
        /// <param name="modelObject">La versione del modello dell'oggetto</param>
        /// <returns>La versione TO dell'oggetto</returns>
        public static ViewPortTO CreateTO(ViewPort modelObject)
        {
            // A null corner becomes an empty PointXZ, so the result never has a null MinPoint or
            // MaxPoint; an existing point is copied, not shared.
            ViewPortTO transferObject = new ViewPortTO(modelObject.Id);
            if (modelObject.MinPoint == null)
            {
                transferObject.MinPoint = new PointXZ();
            }
            else
            {
                transferObject.MinPoint = new PointXZ(modelObject.MinPoint);
            }
            if (modelObject.MaxPoint == null)
            {
                transferObject.MaxPoint = new PointXZ();
            }
            else
            {
                transferObject.MaxPoint = new PointXZ(modelObject.MaxPoint);
            }

            return transferObject;
        }

        /// <summary>
        /// Restituisce la versione dell'oggetto di tipo <see cref="ViewPort"/>
        /// </summary>
        /// <param name="transferObject">La versione transport dell'oggetto</param>
        /// <returns>La versione del modello dell'oggetto</returns>
        public static ViewPort CreateMO(ViewPortTO transferObject)
        {
            // Same null-to-empty rule as CreateTO, so a round trip turns a null corner into an
            // empty point.
            ViewPort modelObject = new ViewPort(transferObject.Id);
            if (transferObject.MinPoint == null)
            {
                modelObject.MinPoint = new PointXZ();
            }
            else
            {
                modelObject.MinPoint = new PointXZ(transferObject.MinPoint);
            }
            if (transferObject.MaxPoint == null)
            {
                modelObject.MaxPoint = new PointXZ();
            }
            else
            {
                modelObject.MaxPoint = new PointXZ(transferObject.MaxPoint);
            }

            return modelObject;
        }

        /// <summary>
        /// Restituisce una copia dell'oggetto di tipo <see cref="ViewPortTO"/> passato come argomento.
        /// </summary>
        /// <param name="original">L'oggetto da clonare</param>
        /// <returns>La copia dell'oggetto</returns>
        public static ViewPortTO Clone(ViewPortTO original)
        {
            // Null corners become empty points, so a clone of an object with a null corner is not
            // identical to its original.
            ViewPortTO clone = new ViewPortTO(original.Id);

            if (original.MinPoint == null)
            {
                clone.MinPoint = new PointXZ();
            }
            else
            {
                clone.MinPoint = new PointXZ(original.MinPoint);
            }
            if (original.MaxPoint == null)
            {
                clone.MaxPoint = new PointXZ();
            }
            else
            {
                clone.MaxPoint = new PointXZ(original.MaxPoint);
            }
            return clone;
        }        
        #endregion Conversioni

        #endregion metodi
    } //class
} //namespace
