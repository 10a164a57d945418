using ParatiePlusModel.Model;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Contenitore dafo della tipologia [Screenshot].
    /// </summary>
    public class ScreenshotTO : Screenshot
    {
        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public ScreenshotTO()
        {
        }

        /// <summary>
        /// Sets only ID. The other fields are filled in through an object initializer by the
        /// conversion and clone methods.
        /// </summary>
        public ScreenshotTO(int id)
        {
            this.ID = id;
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Metodo di conversione da [Screenshot] a [ScreenshotTO].
        /// </summary>
        /// <param name="modelObject">modello [Screenshot]</param>
        /// <returns>restituisce corrispondente [ScreenshotTO]</returns>
        public static ScreenshotTO CreateTO(Screenshot modelObject)
        {
            // Goes through the constructor that takes an id, so ID is set before the initializer
            // assigns the other fields.
            return new ScreenshotTO(modelObject.ID)
            {
                DetailText = modelObject.DetailText,
                FileName = modelObject.FileName,
                Info = modelObject.Info,
                InsertInReport = modelObject.InsertInReport,
                Title = modelObject.Title,
                Valid = modelObject.Valid
            };
        }

        /// <summary>
        /// Metodo di conversione da [ScreenshotTO] a [Screenshot].
        /// </summary>
        /// <param name="transferObject">contenitore dati [ScreenshotTO]</param>
        /// <returns>restituisce corrispondente [Screenshot]</returns>
        public static Screenshot CreateMO(ScreenshotTO transferObject)
        {
            return new ScreenshotTO(transferObject.ID)
            {
                DetailText = transferObject.DetailText,
                FileName = transferObject.FileName,
                Info = transferObject.Info,
                InsertInReport = transferObject.InsertInReport,
                Title = transferObject.Title,
                Valid = transferObject.Valid
            };
        }

        /// <summary>
        /// Metodo di conversione da lista [Screenshot] a lista [ScreenshotTO].
        /// </summary>
        /// <param name="modelObjects">lista di [Screenshot]</param>
        /// <returns>restituisce corrispondente lista [ScreenshotTO]</returns>
        public static List<ScreenshotTO> CreateTOList(List<Screenshot> modelObjects)
        {
            List<ScreenshotTO> transferObjects = new List<ScreenshotTO>();

            foreach (var modelObject in modelObjects)
            {
                var transferObject = CreateTO(modelObject);
                transferObjects.Add(transferObject);
            }

            return transferObjects;
        }

        /// <summary>
        /// Clona il [ScreenshotTO] corrente restituendone uno nuovo.
        /// </summary>
        /// <param name="screenshotTO">istanza [ScreenshotTO]</param>
        /// <returns>nuova istanza che è clone dell'istanza</returns>
        public static ScreenshotTO Clone(ScreenshotTO screenshotTO)
        {
            return new ScreenshotTO(screenshotTO.ID)
            {
                DetailText = screenshotTO.DetailText,
                FileName = screenshotTO.FileName,
                Info = screenshotTO.Info,
                InsertInReport = screenshotTO.InsertInReport,
                Title = screenshotTO.Title,
                Valid = screenshotTO.Valid
            };
        }

        /// <summary>
        /// Funzione preposta a fare comparazione puntuale tra tutte le proprietà che sono attributi della classe [ScreenshotTO].
        /// </summary>
        /// <param name="otherObject">istanza [ScreenshotTO] di confronto</param>
        /// <returns></returns>
        public bool EqualsByContent(ScreenshotTO otherObject)
        {
            if (otherObject == null)
                return false;

            if (this.ID != otherObject.ID)
                return false;

            if (this.DetailText != otherObject.DetailText)
                return false;

            if (this.FileName != otherObject.FileName)
                return false;

            if (this.Info != otherObject.Info)
                return false;

            if (this.InsertInReport != otherObject.InsertInReport)
                return false;

            if (this.Title != otherObject.Title)
                return false;

            if (this.Valid != otherObject.Valid)
                return false;

            return true;
        }

        #endregion //Methods
    }
}
