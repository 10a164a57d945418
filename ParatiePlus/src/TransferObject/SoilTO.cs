/*
 * Wraps the Soil model with an identifier and steers image settings to a separate SoilImageTO
 * object; the name-based image property always throws, while the colour property still works but
 * logs an error on every access.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Windows.Media;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer object for Soil.
    /// </summary>
    public partial class SoilTO : Soil
    {        
        /// <summary>
        /// Starts null, so SoilImageTO returns null until a caller assigns one.
        /// </summary>
        private SoilImageTO _soilImageTO = null;
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stores the given id in Id after the base constructor has run.
        /// </summary>
        public SoilTO(int id) : base()
        {
            this.Id = id;
        }



        /// <summary>
        /// Both accessors log and then throw NotSupportedException, so any read or write of this
        /// property fails.
        /// </summary>
        public string GraphicsImageName
        {
            set
            {
                logger.Error("Don't use SoilTO.GraphicsImageName properties: use SoilTO.SoilImageTO.GraphicsImageName instead.");
                throw new System.NotSupportedException("Don't use SoilTO.GraphicsImageName properties: use SoilTO.SoilImageTO.GraphicsImageName instead.");
            }
            get
            {
                logger.Error("Don't use SoilTO.GraphicsImageName properties: use SoilTO.SoilImageTO.GraphicsImageName instead.");
                throw new System.NotSupportedException("Don't use SoilTO.GraphicsImageName properties: use SoilTO.SoilImageTO.GraphicsImageName instead.");
            }
        }

        /// <summary>
        /// Declared with new, so code holding a Soil reference reaches the base property directly
        /// and skips this logging.
        /// </summary>
        public new Color GraphicsColor
        {
            set
            {
                logger.Error("Don't use SoilTO.GraphicsColor properties: use SoilTO.SoilImageTO.GraphicsColor instead.");
                base.GraphicsColor = value;
            }
            get
            {
                logger.Error("Don't use SoilTO.GraphicsColor properties: use SoilTO.SoilImageTO.GraphicsColor instead.");
                return base.GraphicsColor;
            }
        }

        public SoilImageTO SoilImageTO
        {
            set
            {
                _soilImageTO = value;
            }
            get
            {
                return _soilImageTO;
            }
        }
        public override string ToString()
        {
            // Produces text such as "[Soil - Name:Clay base:...]", with the base class text in
            // place of the dots.
            string str = "";

            str = str + "[Soil -" +
                               " Name:" + Name +
                               " base:" + base.ToString() +
                               "]";
            return str;
        }
    }
}
