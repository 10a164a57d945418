using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    ///     Stage dependent data Wall transfer object
    /// </summary>
    public class StageWallDependentDataTO
    {
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public StageWallDependentDataTO()
        {
            // Data starts as an empty dictionary so an unfilled object can still be compared or
            // cloned.
            this.Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallStageDependentData>();
        }
        #endregion

        #region property
        /// <summary>
        /// Wall associated with TO
        /// </summary>
        public Wall Wall { get; set; }
        /// <summary>
        /// Data by stagge
        /// </summary>
        public Dictionary<Stage, WallStageDependentData>? Data { get; set; }

        #endregion

        #region public method

        /// <summary>
        /// Transfer Object Factory from model Object
        /// </summary>
        /// <param name="wall"></param>
        /// <returns></returns>
        public static StageWallDependentDataTO CreateTO(Wall wall)
        {
            var designSection = ParatiePlus.Util.ServiceLocator.MainModelService.GetDesignSectionByWallId(wall.Id);

            var transferObject = new StageWallDependentDataTO();

            transferObject.Wall = wall;


            // The whole stage dictionary of the design section is cloned, and only this wall's
            // entry is kept from it.
            var dict = ParatiePlus.Util.ServiceLocator.CloneService.CloneWallDependentDataTO(designSection.StageWallDependentDataDictionary);

            // If the wall has no entry, Data stays the empty dictionary set by the constructor.
            if (dict.ContainsKey(wall))
            {
                transferObject.Data = dict[wall];
            }
            return transferObject;
        }

        /// <summary>
        /// Model Object Factory from transfer object
        /// </summary>
        /// <param name="transferObject"></param>
        /// <returns></returns>
        public static Dictionary<Wall, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallStageDependentData>> CreateMO(StageWallDependentDataTO transferObject)
        {
            // The inner dictionary is handed over by reference and not copied.
            return new Dictionary<Wall, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallStageDependentData>>
            {
                { transferObject.Wall, transferObject.Data }
            };
        }

        /// <summary>
        /// Transfer Object Clone factory
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static StageWallDependentDataTO Clone(StageWallDependentDataTO original)
        {
            // This is a shallow copy, so stage data values are shared with the original; it throws
            // if Data is null.
            return new StageWallDependentDataTO
            {
                Wall = original.Wall,
                Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallStageDependentData>(original.Data)
            };
        }

        /// <summary>
        /// Compare to other wall dependent data object using content
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns></returns>
        public bool EqualsByContent(StageWallDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Walls are matched by Id; a null Wall on either side throws.
            if (this.Wall.Id != otherObject.Wall.Id)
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
