/*
 * Mirrors a LongitudinalReinforcement model object as a transfer object that keeps its left, right
 * and generic rebars and its shear reinforcements as lists of RebarTO and ShearReinforcementTO
 * instead of model types. CreateTO and CreateMO convert in each direction, and Clone deep-copies a
 * transfer object. All three walk the four lists item by item through the matching static method
 * of the element type and rebuild Length and StartingQuote from their values. The inherited model
 * list properties are hidden by members that log and throw, so code working on this type must use
 * the TOList properties. EqualsByContent compares the id, both lengths and the four lists.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.TransferObject
{
    public class LongitudinalReinforcementTO : LongitudinalReinforcement
    {
        /// <summary>
        /// Shared logger, used only to record an error before each hidden list property throws.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(LongitudinalReinforcementTO));

        /// <summary>
        /// Starts the four TO lists empty so a fresh object can be filled with Add or compared
        /// without null checks; Length and StartingQuote are not set here.
        /// </summary>
        public LongitudinalReinforcementTO(int id) : base()
        {
            Id = id;

            LeftRebarsTOList = new List<RebarTO>();
            RightRebarsTOList = new List<RebarTO>();
            GenericRebarsTOList = new List<RebarTO>();
            ShearReinforcementsTOList = new List<ShearReinforcementTO>();
        }

        public List<RebarTO> LeftRebarsTOList { get; set; }

        public List<RebarTO> RightRebarsTOList { get; set; }

        public List<RebarTO> GenericRebarsTOList { get; set; }

        public List<ShearReinforcementTO> ShearReinforcementsTOList { get; set; }

        /// <summary>
        /// Hides the inherited list with new: any get or set through a
        /// LongitudinalReinforcementTO-typed reference logs an error and throws
        /// NotSupportedException, which keeps rebars in LeftRebarsTOList. This hides the base
        /// property rather than overriding it, so code that holds the same object as a
        /// LongitudinalReinforcement still reaches the base property.
        /// </summary>
        public new List<Rebar> LeftRebars
        {
            get
            {
                logger.Error("Don't use LongitudinalReinforcementTO.LeftRebars properties: use LongitudinalReinforcementTO.LeftRebarsTOList instead.");
                throw new NotSupportedException("Don't use LongitudinalReinforcementTO.LeftRebars properties: use LongitudinalReinforcementTO.LeftRebarsTOList instead.");
            }
            set
            {
                logger.Error("Don't use LongitudinalReinforcementTO.LeftRebars properties: use LongitudinalReinforcementTO.LeftRebarsTOList instead.");
                throw new NotSupportedException("Don't use LongitudinalReinforcementTO.LeftRebars properties: use LongitudinalReinforcementTO.LeftRebarsTOList instead.");
            }
        }

        /// <summary>
        /// Same guard as LeftRebars, pointing callers to RightRebarsTOList.
        /// </summary>
        public new List<Rebar> RightRebars
        {
            get
            {
                logger.Error("Don't use LongitudinalReinforcementTO.RightRebars properties: use LongitudinalReinforcementTO.RightRebarsTOList instead.");
                throw new NotSupportedException("Don't use LongitudinalReinforcementTO.RightRebars properties: use LongitudinalReinforcementTO.RightRebarsTOList instead.");
            }
            set
            {
                logger.Error("Don't use LongitudinalReinforcementTO.RightRebars properties: use LongitudinalReinforcementTO.RightRebarsTOList instead.");
                throw new NotSupportedException("Don't use LongitudinalReinforcementTO.RightRebars properties: use LongitudinalReinforcementTO.RightRebarsTOList instead.");
            }
        }

        /// <summary>
        /// Same guard as LeftRebars, pointing callers to GenericRebarsTOList.
        /// </summary>
        public new List<Rebar> GenericRebars
        {
            get
            {
                logger.Error("Don't use LongitudinalReinforcementTO.GenericRebars properties: use LongitudinalReinforcementTO.GenericRebarsTOList instead.");
                throw new NotSupportedException("Don't use LongitudinalReinforcementTO.GenericRebars properties: use LongitudinalReinforcementTO.GenericRebarsTOList instead.");
            }
            set
            {
                logger.Error("Don't use LongitudinalReinforcementTO.GenericRebars properties: use LongitudinalReinforcementTO.GenericRebarsTOList instead.");
                throw new NotSupportedException("Don't use LongitudinalReinforcementTO.GenericRebars properties: use LongitudinalReinforcementTO.GenericRebarsTOList instead.");
            }
        }

        /// <summary>
        /// Same guard for shear reinforcements, pointing callers to ShearReinforcementsTOList.
        /// </summary>
        public new List<ShearReinforcement> ShearReinforcementsList
        {
            get
            {
                logger.Error("Don't use LongitudinalReinforcementTO.ShearReinforcementsList properties: use LongitudinalReinforcementTO.ShearReinforcementsTOList instead.");
                throw new NotSupportedException("Don't use LongitudinalReinforcementTO.ShearReinforcementsList properties: use LongitudinalReinforcementTO.ShearReinforcementsTOList instead.");
            }
            set
            {
                logger.Error("Don't use LongitudinalReinforcementTO.ShearReinforcementsList properties: use LongitudinalReinforcementTO.ShearReinforcementsTOList instead.");
                throw new NotSupportedException("Don't use LongitudinalReinforcementTO.ShearReinforcementsList properties: use LongitudinalReinforcementTO.ShearReinforcementsTOList instead.");
            }
        }
        /// <summary>
        /// Builds a transfer object with the model's id and converts each element of the model's
        /// lists in list order; an empty model list gives an empty TO list. The parameter is typed
        /// as the base class, so these reads bind to the base properties and never to the throwing
        /// members above.
        /// </summary>
        public static LongitudinalReinforcementTO CreateTO(LongitudinalReinforcement modelObject)
        {
            var toObject = new LongitudinalReinforcementTO(modelObject.Id);

            //LeftRebarsTOList
            toObject.LeftRebarsTOList = new List<RebarTO>();
            foreach (var obj in modelObject.LeftRebars)
            {
                RebarTO toObj;
                toObj = RebarTO.CreateTO(obj);
                toObject.LeftRebarsTOList.Add(toObj);
            }

            //RightRebarsTOList
            toObject.RightRebarsTOList = new List<RebarTO>();
            foreach (var obj in modelObject.RightRebars)
            {
                RebarTO toObj;
                toObj = RebarTO.CreateTO(obj);
                toObject.RightRebarsTOList.Add(toObj);
            }

            //GenericRebarsTOList
            toObject.GenericRebarsTOList = new List<RebarTO>();
            foreach (var obj in modelObject.GenericRebars)
            {
                RebarTO toObj;
                toObj = RebarTO.CreateTO(obj);
                toObject.GenericRebarsTOList.Add(toObj);
            }

            //ShearReinforcementsTOList
            toObject.ShearReinforcementsTOList = new List<ShearReinforcementTO>();
            foreach (var obj in modelObject.ShearReinforcementsList)
            {
                ShearReinforcementTO toObj;
                toObj = ShearReinforcementTO.CreateTO(obj);
                toObject.ShearReinforcementsTOList.Add(toObj);
            }

            // Builds new PhysicalLength instances from the values, so the transfer object shares
            // no length objects with the model object.
            toObject.Length = new PhysicalLength(modelObject.Length.Value);
            toObject.StartingQuote = new PhysicalLength(modelObject.StartingQuote.Value);

            return toObject;
        }

        /// <summary>
        /// Inverse of CreateTO: creates a new model object with the same id, whose lists hold model
        /// objects converted one by one from the TO lists, in order.
        /// </summary>
        public static LongitudinalReinforcement CreateMO(LongitudinalReinforcementTO transferObject)
        {
            var modelObject = new LongitudinalReinforcement(transferObject.Id);

            //LeftRebars
            modelObject.LeftRebars = new List<Rebar>();
            foreach (var obj in transferObject.LeftRebarsTOList)
            {
                Rebar modelObj;
                modelObj = RebarTO.CreateMO(obj);
                modelObject.LeftRebars.Add(modelObj);
            }

            //RightRebars
            modelObject.RightRebars = new List<Rebar>();
            foreach (var obj in transferObject.RightRebarsTOList)
            {
                Rebar modelObj;
                modelObj = RebarTO.CreateMO(obj);
                modelObject.RightRebars.Add(modelObj);
            }

            //GenericRebars
            modelObject.GenericRebars = new List<Rebar>();
            foreach (var obj in transferObject.GenericRebarsTOList)
            {
                Rebar modelObj;
                modelObj = RebarTO.CreateMO(obj);
                modelObject.GenericRebars.Add(modelObj);
            }

            //ShearReinforcementsList
            foreach (var obj in transferObject.ShearReinforcementsTOList)
            {
                // Unlike the other three lists, ShearReinforcementsList is not replaced
                // beforehand, so converted items are appended to whatever list the new model
                // object holds after construction.
                ShearReinforcement modelObj;
                modelObj = ShearReinforcementTO.CreateMO(obj);
                modelObject.ShearReinforcementsList.Add(modelObj);
            }

            // Rebuilds the lengths from their values so the model object does not share them with
            // the transfer object.
            modelObject.Length = new PhysicalLength(transferObject.Length.Value);
            modelObject.StartingQuote = new PhysicalLength(transferObject.StartingQuote.Value);

            return modelObject;
        }

        /// <summary>
        /// The copy gets new lists and new length objects, with each element taken from
        /// RebarTO.Clone or ShearReinforcementTO.Clone in the original's order; the id is kept.
        /// </summary>
        public static LongitudinalReinforcementTO Clone(LongitudinalReinforcementTO original)
        {
            var copy = new LongitudinalReinforcementTO(original.Id);

            //LeftRebarsTOList
            copy.LeftRebarsTOList = new List<RebarTO>();
            foreach (var obj in original.LeftRebarsTOList)
            {
                RebarTO copyObj;
                copyObj = RebarTO.Clone(obj);
                copy.LeftRebarsTOList.Add(copyObj);
            }

            //RightRebarsTOList
            copy.RightRebarsTOList = new List<RebarTO>();
            foreach (var obj in original.RightRebarsTOList)
            {
                RebarTO copyObj;
                copyObj = RebarTO.Clone(obj);
                copy.RightRebarsTOList.Add(copyObj);
            }

            //GenericRebarsTOList
            copy.GenericRebarsTOList = new List<RebarTO>();
            foreach (var obj in original.GenericRebarsTOList)
            {
                RebarTO copyObj;
                copyObj = RebarTO.Clone(obj);
                copy.GenericRebarsTOList.Add(copyObj);
            }

            //ShearReinforcementsTOList
            copy.ShearReinforcementsTOList = new List<ShearReinforcementTO>();
            foreach (var obj in original.ShearReinforcementsTOList)
            {
                ShearReinforcementTO copyObj;
                copyObj = ShearReinforcementTO.Clone(obj);
                copy.ShearReinforcementsTOList.Add(copyObj);
            }

            copy.Length = new PhysicalLength(original.Length.Value);
            copy.StartingQuote = new PhysicalLength(original.StartingQuote.Value);

            return copy;
        }

        /// <summary>
        /// Returns false at the first difference. It checks the id first, then Length and
        /// StartingQuote through their EqualsByContent, then the four lists through
        /// ContentListComparer. This object's Length and StartingQuote are dereferenced, so they
        /// must be non-null.
        /// </summary>
        public bool EqualsByContent(LongitudinalReinforcementTO otherObject)
        {
            if (otherObject == null) return false;
            if (Id != otherObject.Id) return false;
            if (!Length.EqualsByContent(otherObject.Length)) return false;
            if (!StartingQuote.EqualsByContent(otherObject.StartingQuote)) return false;
            if (!ContentListComparer.AreEqualByContents(LeftRebarsTOList, otherObject.LeftRebarsTOList)) return false;
            if (!ContentListComparer.AreEqualByContents(RightRebarsTOList, otherObject.RightRebarsTOList)) return false;
            if (!ContentListComparer.AreEqualByContents(GenericRebarsTOList, otherObject.GenericRebarsTOList)) return false;
            if (!ContentListComparer.AreEqualByContents(ShearReinforcementsTOList, otherObject.ShearReinforcementsTOList)) return false;

            return true;
        }
    }
}
