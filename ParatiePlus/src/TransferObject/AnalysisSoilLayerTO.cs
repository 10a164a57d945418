/*
 * Defines transfer objects for analysis soil layers and for a stratigraphy that groups them by
 * wall side, each derived from its model type. Static CreateTO and CreateMO convert between model
 * and transfer form, Clone copies a transfer object, and EqualsByContent compares two of them
 * field by field. The stratigraphy fills its per-wall collections by calling the soil-layer
 * factories once per layer, so both levels convert, clone and compare together. Base properties
 * that would hold model objects are hidden and throw, so callers must go through the TO-typed
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis;
using System.Collections.ObjectModel;
using log4net;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    /// Transfer form of an analysis soil layer. It keeps Used, Modified and Elevation in the
    /// inherited properties, holds its layer as a SoilLayerTO, and is converted to and from the
    /// model type only through the static factories below.
    /// </summary>
    public class AnalysisSoilLayerTO : AnalysisSoilLayer
    {
        public AnalysisSoilLayerTO() : base()
        {

        }

        /// <summary>
        /// Shared by all instances; records any use of the hidden SoilLayer property just before
        /// the exception is thrown.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisSoilLayerTO));

        /// <summary>
        /// Hidden with new, so code holding an AnalysisSoilLayerTO-typed reference reaches this
        /// property and gets a logged NotSupportedException on get or set. Code holding the same
        /// object as an AnalysisSoilLayer still reaches the base property.
        /// </summary>
        public new ParatiePlusModel.Model.ModelObject.SoilLayer SoilLayer
        {
            get
            {
                logger.Error("Don't use AnalysisSoilLayerTO.SoilLayer properties: use AnalysisSoilLayerTO.SoilLayerTO instead.");
                throw new NotSupportedException("Don't use AnalysisSoilLayerTO.SoilLayer properties: use AnalysisSoilLayerTO.SoilLayerTO instead.");
            }
            set
            {
                logger.Error("Don't use AnalysisSoilLayerTO.SoilLayer properties: use AnalysisSoilLayerTO.SoilLayerTO instead.");
                throw new NotSupportedException("Don't use AnalysisSoilLayerTO.SoilLayer properties: use AnalysisSoilLayerTO.SoilLayerTO instead.");
            }
        }

        /// <summary>
        /// Hides a base member of the same name; this is the only soil-layer property that the
        /// factories, Clone and the comparisons here read or write.
        /// </summary>
        public new SoilLayerTO SoilLayerTO { get; set; }


        #region Factory methods (from/to TransferObject)

        /// <summary>
        /// Copies both flags and rebuilds the elevation as a new PhysicalLength from its inner
        /// value, so the model and the transfer object never share an Elevation instance. The soil
        /// layer is converted through SoilLayerTO.CreateTO. A null Elevation becomes a default
        /// PhysicalLength, a null soil layer leaves SoilLayerTO null, and a null modelObject throws
        /// NullReferenceException on the first read.
        /// </summary>
        public static AnalysisSoilLayerTO CreateTO(AnalysisSoilLayer modelObject)
        {
            AnalysisSoilLayerTO analysisSoilLayerTO = new AnalysisSoilLayerTO();

            analysisSoilLayerTO.Used = modelObject.Used;
            analysisSoilLayerTO.Modified = modelObject.Modified;
            analysisSoilLayerTO.Elevation = (modelObject.Elevation != null) ? new PhysicalLength(modelObject.Elevation.Value.Value) : new PhysicalLength();
            analysisSoilLayerTO.SoilLayerTO = (modelObject.SoilLayer != null) ? SoilLayerTO.CreateTO(modelObject.SoilLayer) : null;

            return analysisSoilLayerTO;
        }

        /// <summary>
        /// Mirror of CreateTO writing into a new model object. A round trip CreateMO(CreateTO(m))
        /// keeps Used, Modified and the elevation value, and a missing elevation comes back as a
        /// default PhysicalLength rather than null.
        /// </summary>
        public static AnalysisSoilLayer CreateMO(AnalysisSoilLayerTO transferObject)
        {
            AnalysisSoilLayer analysisSoilLayer = new AnalysisSoilLayer();

            analysisSoilLayer.Used = transferObject.Used;
            analysisSoilLayer.Modified = transferObject.Modified;
            analysisSoilLayer.Elevation = (transferObject.Elevation != null) ? new PhysicalLength(transferObject.Elevation.Value.Value) : new PhysicalLength();
            analysisSoilLayer.SoilLayer = (transferObject.SoilLayerTO != null) ? SoilLayerTO.CreateMO(transferObject.SoilLayerTO) : null;


            return analysisSoilLayer;

        }

        /// <summary>
        /// Copies the flags and makes a new Elevation instance, but assigns SoilLayerTO by
        /// reference. The clone and the original therefore point to the same SoilLayerTO object,
        /// and a change made through one is seen through the other.
        /// </summary>
        public static AnalysisSoilLayerTO Clone(AnalysisSoilLayerTO original)
        {
            AnalysisSoilLayerTO clone = new AnalysisSoilLayerTO();

            clone.Used = original.Used;
            clone.Modified = original.Modified;
            clone.Elevation = (original.Elevation != null) ? new PhysicalLength(original.Elevation.Value.Value) : new PhysicalLength();
            clone.SoilLayerTO = original.SoilLayerTO; 

            return clone;
        }

        #endregion //Factory methods (from/to TransferObject)

        #region Equal by content

        /// <summary>
        /// Returns false at the first difference. Elevation and SoilLayerTO follow the same null
        /// rule: both null counts as equal, exactly one null as different, and two non-null values
        /// are compared with their own EqualsByContent. The whole soil layer is compared here, not
        /// only its Id as in Equals.
        /// </summary>
        public bool EqualsByContent(AnalysisSoilLayerTO otherObject)
        {
            //controllo del parametro
            if (otherObject == null)
                return false;

            if (this.Used != otherObject.Used)
                return false;

            if (this.Modified != otherObject.Modified)
                return false;

            if (this.Elevation != null && otherObject.Elevation == null)
                return false;
            if (this.Elevation == null && otherObject.Elevation != null)
                return false;
            if (this.Elevation != null && otherObject.Elevation != null && !this.Elevation.EqualsByContent(otherObject.Elevation))
                return false;

            if (this.SoilLayerTO != null && otherObject.SoilLayerTO == null)
                return false;

            if (this.SoilLayerTO == null && otherObject.SoilLayerTO != null)
                return false;

            if (this.SoilLayerTO != null && otherObject.SoilLayerTO != null && !this.SoilLayerTO.EqualsByContent(otherObject.SoilLayerTO))
                return false;


            return true;
        }

        #endregion //Equal by content

        /// <summary>
        /// Compares the soil layer by Id only and Elevation by content. Two null SoilLayerTOs match,
        /// while a null Elevation on the other object throws instead of returning false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Any object that is not an AnalysisSoilLayerTO returns false, including a plain
            // AnalysisSoilLayer holding the same values.
            if (obj is AnalysisSoilLayerTO &&
                ((obj as AnalysisSoilLayerTO).SoilLayerTO)?.Id == (this.SoilLayerTO)?.Id &&
                (obj as AnalysisSoilLayerTO).Modified == this.Modified &&
                (obj as AnalysisSoilLayerTO).Used == this.Used &&
                (obj as AnalysisSoilLayerTO).Elevation.EqualsByContent(this.Elevation))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reads Elevation without a null check, so it throws when Elevation is null; a null
        /// SoilLayerTO is written as "null". GetHashCode depends on this text as well.
        /// </summary>
        public override string ToString()
        {
            string strTO = string.Empty;
            strTO = "[AnalysisSoilLayerTO -" +
                    " Modified:" + Modified.ToString() +
                    " Used:" + Used.ToString() +
                    " SoilLayerTO Id:" + (SoilLayerTO != null ? SoilLayerTO.Id.ToString() : "null") +
                    " Elevation:" + Elevation.Value.Value.ToString() +
                    "]";

            return strTO;
        }
        /// <summary>
        /// The hash is taken from the ToString text, so it changes whenever Modified, Used, the
        /// SoilLayerTO Id or the elevation value change. An instance used as a key in a hashed
        /// collection must keep these fields fixed while it is stored.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }
    }

    /// <summary>
    /// Transfer form of an analysis stratigraphy. It keeps the left-wall and right-wall layers as
    /// two ObservableCollections of AnalysisSoilLayerTO, which raise change notifications on add
    /// and remove, and it hides the base List properties.
    /// </summary>
    public class AnalysisStratigraphyTO : AnalysisStratigraphy
    {

        private static readonly ILog logger = LogManager.GetLogger(typeof(AnalysisStratigraphyTO));

        /// <summary>
        /// Both collections are created here so CreateTO and Clone can Add to their own new object
        /// without a null check.
        /// </summary>
        public AnalysisStratigraphyTO() : base()
        {
            LeftWallAnalysisLayerTOs = new ObservableCollection<AnalysisSoilLayerTO>();
            RightWallAnalysisLayerTOs = new ObservableCollection<AnalysisSoilLayerTO>();
        }

        /// <summary>
        /// The id goes to the base constructor; Clone uses this form to carry over the original's
        /// Id.
        /// </summary>
        public AnalysisStratigraphyTO(int id) : base(id)
        {
            LeftWallAnalysisLayerTOs = new ObservableCollection<AnalysisSoilLayerTO>();
            RightWallAnalysisLayerTOs = new ObservableCollection<AnalysisSoilLayerTO>();
        }

        /// <summary>
        /// Use LeftWallAnalysisLayerTOs instead
        /// </summary>
        public new List<AnalysisSoilLayer> LeftWallAnalysisLayers
        {
            // Any access, get or set, logs and then throws NotSupportedException. Code typed as
            // the base AnalysisStratigraphy still reaches the base list.
            get
            {
                logger.Error("Don't use AnalysisStratigraphyTO.LeftWallAnalysisLayers properties: use AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs instead.");
                throw new NotSupportedException("Don't use AnalysisStratigraphyTO.LeftWallAnalysisLayers properties: use AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs instead.");
            }

            set
            {
                logger.Error("Don't use AnalysisStratigraphyTO.LeftWallAnalysisLayers properties: use AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs instead.");
                throw new NotSupportedException("Don't use AnalysisStratigraphyTO.LeftWallAnalysisLayers properties: use AnalysisStratigraphyTO.LeftWallAnalysisLayerTOs instead.");
            }
        }

        /// <summary>
        /// Use RightWallAnalysisLayerTOs instead
        /// </summary>
        public new List<AnalysisSoilLayer> RightWallAnalysisLayers
        {
            get
            {
                logger.Error("Don't use AnalysisStratigraphyTO.RightWallAnalysisLayers properties: use AnalysisStratigraphyTO.RightWallAnalysisLayerTOs instead.");
                throw new NotSupportedException("Don't use AnalysisStratigraphyTO.RightWallAnalysisLayers properties: use AnalysisStratigraphyTO.RightWallAnalysisLayerTOs instead.");
            }

            set
            {
                logger.Error("Don't use AnalysisStratigraphyTO.RightWallAnalysisLayers properties: use AnalysisStratigraphyTO.RightWallAnalysisLayerTOs instead.");
                throw new NotSupportedException("Don't use AnalysisStratigraphyTO.RightWallAnalysisLayers properties: use AnalysisStratigraphyTO.RightWallAnalysisLayerTOs instead.");
            }
        }

        /// <summary>
        /// The public setters accept null. The factories and Clone skip a null collection instead
        /// of iterating it, so that side ends up with no layers.
        /// </summary>
        public ObservableCollection<AnalysisSoilLayerTO> LeftWallAnalysisLayerTOs { get; set; }


        public ObservableCollection<AnalysisSoilLayerTO> RightWallAnalysisLayerTOs { get; set; }

        /// <summary>
        /// Wraps the base text with the Id; for example, Id 3 gives "[AnalysisStratigraphyTO - Id:3
        /// base:" followed by the base text and "]".
        /// </summary>
        public override string ToString()
        {
            string strTO = string.Empty;
            strTO = "[AnalysisStratigraphyTO -" +
                    " Id:" + Id.ToString() + " base:" +
                    base.ToString()
                    + "]";

            return strTO;
        }

        

        #region Factory methods (from/to TransferObject)

        /// <summary>
        /// Factory method per la costruzione di un oggetto di tipo  AnalysisStratigraphyTO 
        /// a partire dall'oggetto AnalysisStratigraphy fornito
        /// </summary>
        /// <param name="modelObject">oggetto di tipo AnalysisStratigraphy</param>
        /// <returns>Oggetto di tipo AnalysisStratigraphyTO</returns>
        public static AnalysisStratigraphyTO CreateTO(AnalysisStratigraphy modelObject)
        {
            // Copies the Id and converts each model layer through AnalysisSoilLayerTO.CreateTO,
            // keeping each wall's order. A null model list leaves the matching collection empty.
            // For example, two left layers and no right list give two LeftWallAnalysisLayerTOs and
            // zero RightWallAnalysisLayerTOs.
            AnalysisStratigraphyTO analysisStratigraphyTO = new AnalysisStratigraphyTO();

            analysisStratigraphyTO.Id = modelObject.Id;                      

            if (modelObject.LeftWallAnalysisLayers != null)
                foreach (ParatiePlusModel.Model.ModelObject.AnalysisSoilLayer asl in modelObject.LeftWallAnalysisLayers)
                    analysisStratigraphyTO.LeftWallAnalysisLayerTOs.Add(AnalysisSoilLayerTO.CreateTO(asl));

            if (modelObject.RightWallAnalysisLayers != null)
                foreach (ParatiePlusModel.Model.ModelObject.AnalysisSoilLayer asl in modelObject.RightWallAnalysisLayers)
                    analysisStratigraphyTO.RightWallAnalysisLayerTOs.Add(AnalysisSoilLayerTO.CreateTO(asl));


            return analysisStratigraphyTO;
        }

        /// <summary>
        /// Factory method per la costruzione di un oggetto di tipo  AnalysisStratigraphy 
        /// a partire dall'oggetto AnalysisStratigraphyTO fornito
        /// </summary>
        /// <param name="transferObject">oggetto di tipo AnalysisStratigraphyTO</param>
        /// <returns>Oggetto di tipo AnalysisStratigraphy</returns>
        public static AnalysisStratigraphy CreateMO(AnalysisStratigraphyTO transferObject)
        {
            // Each layer is converted with AnalysisSoilLayerTO.CreateMO and appended, in
            // collection order, to the lists of the new model object.
            AnalysisStratigraphy analysisStratigraphy =  new AnalysisStratigraphy();

            analysisStratigraphy.Id = transferObject.Id;            

            if (transferObject.LeftWallAnalysisLayerTOs != null)
                foreach (AnalysisSoilLayerTO astl in transferObject.LeftWallAnalysisLayerTOs)
                    analysisStratigraphy.LeftWallAnalysisLayers.Add(AnalysisSoilLayerTO.CreateMO(astl));

            if (transferObject.RightWallAnalysisLayerTOs != null)
                foreach (AnalysisSoilLayerTO astl in transferObject.RightWallAnalysisLayerTOs)
                    analysisStratigraphy.RightWallAnalysisLayers.Add(AnalysisSoilLayerTO.CreateMO(astl));

            return analysisStratigraphy;

        }

        /// <summary>
        /// Factory method per la costruzione di un clone dell'oggetto AnalysisStratigraphyTO fornito
        /// </summary>
        /// <param name="original">oggetto di tipo AnalysisStratigraphyTO</param>
        /// <returns>Clone di tipo AnalysisStratigraphyTO</returns>
        public static AnalysisStratigraphyTO Clone(AnalysisStratigraphyTO original)
        {
            // Each layer is cloned with AnalysisSoilLayerTO.Clone. The layer objects are new, but
            // each one still shares its SoilLayerTO with the matching layer of the original.
            AnalysisStratigraphyTO clone = new AnalysisStratigraphyTO(original.Id);

            if (original.LeftWallAnalysisLayerTOs != null)
                foreach (AnalysisSoilLayerTO asl in original.LeftWallAnalysisLayerTOs)
                    clone.LeftWallAnalysisLayerTOs.Add(AnalysisSoilLayerTO.Clone(asl));

            if (original.RightWallAnalysisLayerTOs != null)
                foreach (AnalysisSoilLayerTO asl in original.RightWallAnalysisLayerTOs)
                    clone.RightWallAnalysisLayerTOs.Add(AnalysisSoilLayerTO.Clone(asl));


            return clone;
        }

        /// <summary>
        /// Compara per contenuto
        /// </summary>
        /// <param name="otherObject">oggetto da comparare</param>
        /// <returns>Booleano di risposta</returns>
        public bool EqualsByContent(AnalysisStratigraphyTO otherObject)
        {
            //controllo del parametro
            if (otherObject == null)
                return false;

            // Checks run in the order Id, left layers, right layers. The list comparisons are
            // delegated to ContentListComparer, and the first mismatch returns false.
            if (this.Id != otherObject.Id)
                return false;

            // controllo LeftWallAnalysisLayerTOs di this
            if (!ParatiePlus.Util.ContentListComparer.AreEqualByContents(this.LeftWallAnalysisLayerTOs, otherObject.LeftWallAnalysisLayerTOs))
            {
                return false;
            }

            // controllo RightWallAnalysisLayerTOs di this
            if (!ParatiePlus.Util.ContentListComparer.AreEqualByContents(this.RightWallAnalysisLayerTOs, otherObject.RightWallAnalysisLayerTOs))
            {
                return false;
            }

            return true;
        }

        #endregion //Factory methods (from/to TransferObject)

    }
}
