using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    /// <summary>
    ///     Stage dependent data <see cref="WallSurcharge" />  transfer object
    /// </summary>
    public class StageWallSurchargeDependentDataTO
    {
        #region constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public StageWallSurchargeDependentDataTO()
        {
            // Data starts as an empty dictionary so an unfilled object can still be compared or
            // cloned.
            this.Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallSurchargeStageDependentData>();
        }
        #endregion

        #region property
        /// <summary>
        /// WallSurcharge associated with TO
        /// </summary>
        public WallSurcharge WallSurcharge { get; set; }
        /// <summary>
        /// Data by stagge
        /// </summary>
        public Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallSurchargeStageDependentData>? Data { get; set; }

        #endregion

        #region public method

        /// <summary>
        /// Transfer Object Factory from model Object
        /// </summary>
        /// <param name="wallSurcharge"></param>
        /// <returns></returns>
        public static StageWallSurchargeDependentDataTO CreateTO(WallSurcharge wallSurcharge)
        {
            // The section is resolved from the surcharge object itself through the surcharge
            // service.
            var designSection = ServiceLocator.WallSurchargeService.GetDesignSectionByWallSurcharge(wallSurcharge);

            var transferObject = new StageWallSurchargeDependentDataTO();

            transferObject.WallSurcharge = wallSurcharge;


            // The whole section dictionary is cloned, and only this surcharge's entry is kept from
            // it.
            var dict = ParatiePlus.Util.ServiceLocator.CloneService.CloneWallSurchargeDependentDataTO(designSection.StageWallSurchargeDependentDataDictionary);

            // If the surcharge has no entry, Data stays empty.
            if (dict.ContainsKey(wallSurcharge))
            {
                transferObject.Data = dict[wallSurcharge];
            }
            return transferObject;
        }

        /// <summary>
        /// Model Object Factory from transfer object
        /// </summary>
        /// <param name="transferObject"></param>
        /// <returns></returns>
        public static Dictionary<WallSurcharge, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallSurchargeStageDependentData>> CreateMO(StageWallSurchargeDependentDataTO transferObject)
        {
            // The inner dictionary is passed by reference and is not copied.
            return new Dictionary<WallSurcharge, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallSurchargeStageDependentData>>
            {
                { transferObject.WallSurcharge, transferObject.Data }
            };
        }

        /// <summary>
        /// Transfer Object Clone factory
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static StageWallSurchargeDependentDataTO Clone(StageWallSurchargeDependentDataTO original)
        {
            // This is a shallow copy, so stage data values are shared with the original; it throws
            // if Data is null.
            return new StageWallSurchargeDependentDataTO
            {
                WallSurcharge = original.WallSurcharge,
                Data = new Dictionary<ParatiePlusModel.Model.ModelObject.Stage, WallSurchargeStageDependentData>(original.Data)
            };
        }

        /// <summary>
        /// Compare to other wall surcharge dependent data object using content
        /// </summary>
        /// <param name="otherObject"></param>
        /// <returns></returns>
        public bool EqualsByContent(StageWallSurchargeDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Surcharges are matched by Id; a null WallSurcharge on either side throws.
            if (this.WallSurcharge.Id != otherObject.WallSurcharge.Id)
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
