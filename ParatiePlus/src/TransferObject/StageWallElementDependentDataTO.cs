using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    ///     Stage dependent data WallElement transfer object
    /// </summary>
    public class StageWallElementDependentDataTO
    {
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public StageWallElementDependentDataTO()
        {
            // Data starts as an empty dictionary so an unfilled object can still be compared or
            // cloned.
            this.Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallElementStageDependentData>();
        }
        #endregion

        #region property
        /// <summary>
        /// WallElement associated with TO
        /// </summary>
        public WallElement WallElement { get; set; }
        /// <summary>
        /// Data by stagge
        /// </summary>
        public Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallElementStageDependentData>? Data { get; set; }

        #endregion

        #region public method

        /// <summary>
        /// Transfer Object Factory from model Object
        /// </summary>
        /// <param name="wallElement"></param>
        /// <returns></returns>
        public static StageWallElementDependentDataTO CreateTO(WallElement wallElement)
        {
            // The design section is looked up by element Id rather than by wall Id.
            var designSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSectionByWallElementId(wallElement.Id);

            var transferObject = new StageWallElementDependentDataTO();

            transferObject.WallElement = wallElement;


            // The whole section dictionary is cloned, and only this element's entry is kept from
            // it.
            var dict = ParatiePlus.Util.ServiceLocator.CloneService.CloneWallElementDependentDataTO(designSection.StageWallElementDependentDataDictionary);

            // If the element has no entry, Data stays empty.
            if (dict.ContainsKey(wallElement))
            {
                transferObject.Data = dict[wallElement];
            }
            return transferObject;
        }

        /// <summary>
        /// Model Object Factory from transfer object
        /// </summary>
        /// <param name="transferObject"></param>
        /// <returns></returns>
        public static Dictionary<WallElement, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallElementStageDependentData>> CreateMO(StageWallElementDependentDataTO transferObject)
        {
            // The inner dictionary is passed by reference and is not copied.
            return new Dictionary<WallElement, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallElementStageDependentData>>
            {
                { transferObject.WallElement, transferObject.Data }
            };
        }

        /// <summary>
        /// Transfer Object Clone factory
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static StageWallElementDependentDataTO Clone(StageWallElementDependentDataTO original)
        {
            // This is a shallow copy, so stage data values are shared with the original; it throws
            // if Data is null.
            return new StageWallElementDependentDataTO
            {
                WallElement = original.WallElement,
                Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallElementStageDependentData>(original.Data)
            };
        }

        /// <summary>
        /// Compare to other wall element dependent data object using content
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns></returns>
        public bool EqualsByContent(StageWallElementDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Elements are matched by Id; a null WallElement on either side throws.
            if (this.WallElement.Id != otherObject.WallElement.Id)
            {
                return false;
            }

            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data))
            {
                return false;
            }

            return true;
        }

        #endregion

    }
}
