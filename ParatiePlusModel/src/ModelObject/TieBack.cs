/*
 * TieBack models an anchor attached to a wall or owned by a geopile. It holds the anchor's
 * lengths, bond and drilling data, section, grouting method, waler link and identifier strings.
 * Its X hides the base X, so a tieback owned by a geopile without a wall takes the geopile's X,
 * and any tieback with a geopile owner ignores writes to X.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class TieBack: BaseStructuralElement
    {
        #region Constructor
        public TieBack()
            : base()
        {
            IsConnectedToSlaveNode = false;
            GroutingMethod = TiebackGroutingMethodEnum.GRAVITY_GROUTING;
        }
        /// <summary>
        /// Unlike the parameterless constructor, this one skips the assignments made there.
        /// GroutingMethod still reads GRAVITY_GROUTING, because that is the enum's first member and
        /// so its zero value.
        /// </summary>
        public TieBack(int id)
            : base(id)
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Declared with new, so code holding a BaseStructuralElement reference reads and writes
        /// base.X directly and skips this logic.
        /// </summary>
        [RecurseBlock]
        public new PhysicalLength X
        {
            get
            {
                // With a GeopileOwner but also a Wall, the getter falls through to base.X while
                // the setter still drops writes, so base.X keeps its earlier value.
                if (GeopileOwner != null && Wall == null)
                    return GeopileOwner.X;
                return base.X;
            }
            set
            {
                // In caso di geopali il tirante puï¿½ avere una X ma ï¿½ determinata dal geopalo di appartenenza.
                if (GeopileOwner == null)
                    base.X = value;
            }
        }
        public PhysicalLength FreeLength { get; set; }
        public PhysicalLength BondLength { get; set; }
        public double LfixPercent { get; set; }
        public PhysicalPercentage LfixPercentage { get; set; }
        public PhysicalPure EffectiveBondLength { get; set; }
        public PhysicalLength BondDiameter { get; set; }
        public bool PermanentAnchor { get; set; }
        public bool ConsiderPlasticBehavior { get; set; }
        public PhysicalForce UltimateLoad { get; set; }
        public TieBackSection Section { get; set; }
        public PhysicalLength DrillingDiameter { get; set; }
        public TiebackGroutingMethodEnum GroutingMethod { get; set; }
        public bool HasWaler { get; set; }
        public bool CustomVerificationParameters { get; set; }
        public string MacAddress 
        {
            get
            {
                return _macAddress;
            }
            set
            {
                _macAddress = value;
            }
        }
        private string _macAddress;
        public string VirtualBoltId
        {
            get
            {
                return _virtualBoltId;
            }
            set
            {
                _virtualBoltId = value;
            }
        }
        private string _virtualBoltId;
        private List<string> _currentMacAddressList = new List<string>();
        /// <summary>
        /// The field starts as an empty list and the setter turns null into an empty list, so this
        /// property never returns null.
        /// </summary>
        public List<string> CurrentMacAddressList {
            get
            {
                return _currentMacAddressList;
            }
            set
            {
                _currentMacAddressList = value ?? new List<string>();
            }
        }
        public PhysicalPure AlfaCoefficient { get; set; }
        public PhysicalPressure Qskin { get; set; }
        public Waler Waler { get; set; }
        public Geopile GeopileOwner { get; set; }
        public PhysicalLength Flac_TypicalGroutMovement { get; set; }
        public bool FoundationMovement { get; set; }
        public PhysicalPercentage WallMovementFraction { get; set; }
        public PhysicalLength ElevationOnWall { get; set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            return "[TieBack - Name:" + Name + " obj:" + base.ToString() + "]";
        }
        public enum TiebackGroutingMethodEnum
        {
            GRAVITY_GROUTING,
            IGU,
            IRS,
        }
        #endregion
    }
}
