using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Messaggio di risposta della verifica.
    /// </summary>
    public class VerificationMessageTO 
    {

        #region construttori
        /// <summary>
        /// Costruttore.
        /// </summary>
        public VerificationMessageTO()
        {
        } //constructor

        #endregion construttori

        #region metodi

        #region proprietà
        
        //Sezione che è stata verificata
        public DesignSection VerifiedDesignSection { get; set; }


        #endregion proprietà

        #endregion metodi
    } //class
} //namespace
