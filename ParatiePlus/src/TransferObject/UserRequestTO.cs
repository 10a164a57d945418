using System;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer Object per i parametri di input di una richiesta scatenata dall'utente.
    /// </summary>
    public class UserRequestTO
    {
        #region construttori
        /// <summary>
        /// Costruttore.
        /// </summary>
        public UserRequestTO() 
        {
        } //constructor

        /// <summary>
        /// Costruttore.
        /// </summary>
        /// <param name="type">Tipo di richiesta</param>
        public UserRequestTO(UserRequestTypeEnum type)
        {
            // The parameterless constructor leaves the enum at its default value.
            UserRequestType = type;
        } //constructor

        #endregion construttori

        #region metodi

        #region proprietà
        
        /// <summary>
        /// Restituisce il tipo di richiesta
        /// </summary>
        public UserRequestTypeEnum UserRequestType { get; set; }

        #endregion proprietà

        #endregion metodi
    } //class
} //namespace
