using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    ///     Stage dependent data <see cref="WallLineLoad" />  transfer object
    /// </summary>
    public class StageWallLineLoadDependentDataTO
    {
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public StageWallLineLoadDependentDataTO()
        {
            // Data starts as an empty dictionary so an unfilled object can still be compared or
            // cloned.
            this.Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallLineLoadStageDependentData>();
        }
        #endregion

        #region property
        /// <summary>
        /// WallLineLoad associated with TO
        /// </summary>
        public WallLineLoad WallLineLoad { get; set; }
        /// <summary>
        /// Data by stagge
        /// </summary>
        public Dictionary<Stage, WallLineLoadStageDependentData>? Data { get; set; }

        #endregion

        #region public method

        /// <summary>
        /// Transfer Object Factory from model Object
        /// </summary>
        /// <param name="wallLineLoad"></param>
        /// <returns></returns>
        public static StageWallLineLoadDependentDataTO CreateTO(WallLineLoad wallLineLoad)
        {
            // The section is resolved from the load object itself through the line load service,
            // not from an Id.
            var designSection = ServiceLocator.WallLineLoadService.GetDesignSectionByWallLineLoad(wallLineLoad);

            var transferObject = new StageWallLineLoadDependentDataTO();

            transferObject.WallLineLoad = wallLineLoad;


            // The whole section dictionary is cloned, and only this load's entry is kept from it.
            var dict = ParatiePlus.Util.ServiceLocator.CloneService.CloneWallLineLoadDependentDataTO(designSection.StageWallLineLoadDependentDataDictionary);

            // If the load has no entry, Data stays empty.
            if (dict.ContainsKey(wallLineLoad))
            {
                transferObject.Data = dict[wallLineLoad];
            }
            return transferObject;
        }

        /// <summary>
        /// Model Object Factory from transfer object
        /// </summary>
        /// <param name="transferObject"></param>
        /// <returns></returns>
        public static Dictionary<WallLineLoad, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallLineLoadStageDependentData>> CreateMO(StageWallLineLoadDependentDataTO transferObject)
        {
            // The inner dictionary is passed by reference and is not copied.
            return new Dictionary<WallLineLoad, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallLineLoadStageDependentData>>
            {
                { transferObject.WallLineLoad, transferObject.Data }
            };
        }

        /// <summary>
        /// Transfer Object Clone factory
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static StageWallLineLoadDependentDataTO Clone(StageWallLineLoadDependentDataTO original)
        {
            // This is a shallow copy, so stage data values are shared with the original; it throws
            // if Data is null.
            return new StageWallLineLoadDependentDataTO
            {
                WallLineLoad = original.WallLineLoad,
                Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallLineLoadStageDependentData>(original.Data)
            };
        }

        /// <summary>
        /// Compare to other wall line load dependent data object using content
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns></returns>
        public bool EqualsByContent(StageWallLineLoadDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Loads are matched by Id; a null WallLineLoad on either side throws.
            if (this.WallLineLoad.Id != otherObject.WallLineLoad.Id)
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
