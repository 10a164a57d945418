/*
 * Builds and handles the per-stage data of a waler: CreateTO gives each stage of the waler's
 * design section an Active flag, taken from the structural element the waler is attached to
 * (tieback, spring, raker or strut). It wraps those flags in a map keyed by the waler, passes the
 * map through the clone service and keeps this waler's entry. CreateMO turns the object back into
 * that waler-keyed map, Clone copies it with a new stage dictionary, and EqualsByContent compares
 * two objects by waler Id and stage data. The four Copy methods have the same shape and differ
 * only in which element's stage data they read.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    ///     Stage dependent data Waler transfer object
    /// </summary>
    public class StageWalerDependentDataTO
    {
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public StageWalerDependentDataTO()
        {
            // Data starts as an empty dictionary, so a waler that gets no entry from CreateTO
            // still carries an empty map rather than null.
            this.Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>();
        }
        #endregion

        #region property

        /// <summary>
        /// Waler associated with TO
        /// </summary>
        public Waler Waler { get; set; }

        /// <summary>
        /// Data by stagge
        /// </summary>
        public Dictionary<Stage, WalerStageDependentData>? Data { get; set; }

        #endregion

        #region public method

        /// <summary>
        /// Transfer Object Factory from model Object
        /// </summary>
        /// <param name="waler"></param>
        /// <returns></returns>
        public static StageWalerDependentDataTO CreateTO(Waler waler)
        {
            ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSectionByWallId(waler.Wall.Id);

            var transferObject = new StageWalerDependentDataTO();

            transferObject.Waler = waler;

            // If the structural element matches none of the four checks below, this map stays
            // empty, dict2 has no key for the waler, and Data keeps the constructor's empty
            // dictionary.
            var dict = new Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>>();

            // These are independent checks rather than else-if, so if more than one type test
            // matched, the last matching Copy call would decide the result.
            if (waler.StructuralElement is TieBack)
            {
                dict = CopyTiebackDependentDataToWalerDependentData(waler);
            }

            if (waler.StructuralElement is Spring)
            {
                dict = CopySpringDependentDataToWalerDependentData(waler);
            }

            if (waler.StructuralElement is Raker)
            {
                dict = CopyRakerDependentDataToWalerDependentData(waler);
            }

            if (waler.StructuralElement is Strut)
            {
                dict = CopyStrutDependentDataToWalerDependentData(waler);
            }

            // The map is passed through the clone service, and the entry for this waler is read
            // from what it returns rather than from the Copy method's map.
            var dict2 = ParatiePlus.Util.ServiceLocator.CloneService.CloneWalerDependentDataTO(dict);

            // The key check guards the lookup, which would throw KeyNotFoundException if the waler
            // were missing.
            if (dict2.ContainsKey(waler))
            {
                transferObject.Data = dict2[waler];
            }
            return transferObject;
        }

        /// <summary>
        /// Model Object Factory from transfer object
        /// </summary>
        /// <param name="transferObject"></param>
        /// <returns></returns>
        public static Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>> CreateMO(StageWalerDependentDataTO transferObject)
        {
            // Wraps the object back into a one-entry map keyed by the waler, the same shape the
            // Copy methods build; a null Data is stored as a null value.
            return new Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>>
                       {
                            { transferObject.Waler, transferObject.Data }
                       };
        }

        /// <summary>
        /// Transfer Object Clone factory
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static StageWalerDependentDataTO Clone(StageWalerDependentDataTO original)
        {
            // The Waler reference is shared, and the new Dictionary copies only the key/value
            // pairs, so original and clone point at the same WalerStageDependentData objects. A
            // null Data makes this constructor throw ArgumentNullException.
            return new StageWalerDependentDataTO
            {
                Waler = original.Waler,
                Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>(original.Data)
            };
        }

        /// <summary>
        /// Compare to other waler dependent data object using content
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns></returns>
        public bool EqualsByContent(StageWalerDependentDataTO otherObject)
        {
            // A null argument counts as unequal rather than throwing.
            if (otherObject == null)
            {
                return false;
            }

            // Walers are matched by Id, not by reference, so two objects that hold different Waler
            // instances with the same Id can still be equal.
            if (this.Waler.Id != otherObject.Waler.Id)
            {
                return false;
            }

           if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copy Waler-Stage dependent data from waler structuralelement associated (tieback) 
        /// to a staged dependent data
        /// </summary>
        /// <param name="waler"></param>
        /// <returns></returns>
        public static Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>> CopyTiebackDependentDataToWalerDependentData(Waler waler)
        {
            // The cast throws InvalidCastException unless the structural element is a TieBack;
            // CreateTO only calls this after an is TieBack check.
            var tieback = (TieBack)waler.StructuralElement;
            var dict = new Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>>();
            // The tieback's own transfer object supplies the per-stage Active flags that are
            // mirrored onto the waler.
            var tiebackDependentData = StageTieBackDependentDataTO.CreateTO(tieback);
            var designSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSectionByWallId(waler.Wall.Id);
            var stageDictionary = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>();
            // Each stage of the wall's design section gets one entry. Data[st] throws
            // KeyNotFoundException if the tieback data has no entry for a stage.
            foreach (var st in designSection.StageList)
            {
                // Both branches create a new WalerStageDependentData and differ only in Active, so
                // each waler entry simply mirrors the tieback flag. Example: stages S1 active and
                // S2 inactive give {S1: Active true, S2: Active false}.
                if (tiebackDependentData.Data[st].Active)
                {
                    WalerStageDependentData WalerStageDependentData = new WalerStageDependentData();

                    WalerStageDependentData.Active = true;

                    // Add throws if StageList holds the same stage twice.
                    stageDictionary.Add(st, WalerStageDependentData);
                }
                else
                {
                    WalerStageDependentData WalerStageDependentData = new WalerStageDependentData();
                    WalerStageDependentData.Active = false;

                    stageDictionary.Add(st, WalerStageDependentData);
                }
            }
            // The result is a one-entry map keyed by the waler, the form CreateTO looks up by key.
            dict.Add(waler, stageDictionary);

            return dict;
        }

        /// <summary>
        /// Copy Waler-Stage dependent data from waler structuralelement associated (spring) 
        /// to a staged dependent data
        /// </summary>
        /// <param name="waler"></param>
        /// <returns></returns>
        public static Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>> CopySpringDependentDataToWalerDependentData(Waler waler)
        {
            // Same pattern as the tieback copy; the cast throws unless the element is a Spring.
            var spring = (Spring)waler.StructuralElement;
            var dict = new Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>>();
            // The per-stage Active flags come from the spring's transfer object, looked up by each
            // stage of the design section.
            var springDependentData = StageSpringDependentDataTO.CreateTO(spring);
            var designSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSectionByWallId(waler.Wall.Id);
            var stageDictionary = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>();
            foreach (var st in designSection.StageList)
            {
                // A stage missing from the spring data makes the indexer throw, and the new waler
                // entry copies only the Active flag.
                if (springDependentData.Data[st].Active)
                {
                    WalerStageDependentData WalerStageDependentData = new WalerStageDependentData();

                    WalerStageDependentData.Active = true;

                    stageDictionary.Add(st, WalerStageDependentData);
                }
                else
                {
                    WalerStageDependentData WalerStageDependentData = new WalerStageDependentData();
                    WalerStageDependentData.Active = false;

                    stageDictionary.Add(st, WalerStageDependentData);
                }
            }
            dict.Add(waler, stageDictionary);

            return dict;
        }

        /// <summary>
        /// Copy Waler-Stage dependent data from waler structuralelement associated (raker) 
        /// to a staged dependent data
        /// </summary>
        /// <param name="waler"></param>
        /// <returns></returns>
        public static Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>> CopyRakerDependentDataToWalerDependentData(Waler waler)
        {
            // Same pattern for a Raker; the cast fails for any other element type.
            var raker = (Raker)waler.StructuralElement;
            var dict = new Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>>();
            // The raker's stage data supplies Active for every stage of the design section.
            var rakerDependentData = StageRakerDependentDataTO.CreateTO(raker);
            var designSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSectionByWallId(waler.Wall.Id);
            var stageDictionary = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>();
            foreach (var st in designSection.StageList)
            {
                // Only Active is carried over; every other field of the new entry keeps its
                // default from the WalerStageDependentData constructor.
                if (rakerDependentData.Data[st].Active)
                {
                    WalerStageDependentData WalerStageDependentData = new WalerStageDependentData();

                    WalerStageDependentData.Active = true;

                    stageDictionary.Add(st, WalerStageDependentData);
                }
                else
                {
                    WalerStageDependentData WalerStageDependentData = new WalerStageDependentData();
                    WalerStageDependentData.Active = false;

                    stageDictionary.Add(st, WalerStageDependentData);
                }
            }
            dict.Add(waler, stageDictionary);

            return dict;
        }

        /// <summary>
        /// Copy Waler-Stage dependent data from waler structuralelement associated (strut) 
        /// to a staged dependent data
        /// </summary>
        /// <param name="waler"></param>
        /// <returns></returns>
        public static Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>> CopyStrutDependentDataToWalerDependentData(Waler waler)
        {
            // Same pattern for a Strut; the cast fails for any other element type.
            var strut = (Strut)waler.StructuralElement;
            var dict = new Dictionary<Waler, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>>();
            // The strut's transfer object supplies the per-stage Active flags.
            var strutDependentData = StageStrutDependentDataTO.CreateTO(strut);
            var designSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSectionByWallId(waler.Wall.Id);
            var stageDictionary = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WalerStageDependentData>();
            foreach (var st in designSection.StageList)
            {
                // Each stage maps to a new entry whose Active equals the strut's flag for that
                // stage.
                if (strutDependentData.Data[st].Active)
                {
                    WalerStageDependentData WalerStageDependentData = new WalerStageDependentData();

                    WalerStageDependentData.Active = true;

                    stageDictionary.Add(st, WalerStageDependentData);
                }
                else
                {
                    WalerStageDependentData WalerStageDependentData = new WalerStageDependentData();
                    WalerStageDependentData.Active = false;

                    stageDictionary.Add(st, WalerStageDependentData);
                }
            }
            // The stage map is keyed by the waler so CreateTO can read it back through dict2.
            dict.Add(waler, stageDictionary);

            return dict;
        }
        #endregion

    }
}
