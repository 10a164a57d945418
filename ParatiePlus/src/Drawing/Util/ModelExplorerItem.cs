/*
 * Holds one node of the model explorer tree: an Id, a type, a display name, state flags, an icon
 * path and a list of child items that nests further nodes of the same class. The constants are the
 * fixed Ids for the root, category and kind nodes that are not tied to a single model object. The
 * two visibility properties fill in a default on first read, so callers reading them get a value
 * even if nothing was ever set.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.Util
{
    /// <summary>
    /// La voce di treeview
    /// </summary>
    public class ModelExplorerItem
    {
        #region constants ParatiePlus
        /// <summary>
        /// ProjectId is the only positive constant here; every other fixed Id is negative and all
        /// values below are distinct, so a new fixed node needs a negative value not already in
        /// this list.
        /// </summary>
        public const int ProjectId             = 1;
        public const int DesignSectionRootId   = -100;
        public const int GlobalElementRootId   = -101;
        public const int StageRootId           = -200; 
        public const int WallRootId            = -201;
        public const int StructuralElementRootId = -202;
        public const int LoadAndSupportRootId  = -203;
        public const int SeismRootId           = -204;
        public const int TopLineRootId         = -205;
        public const int WaterRootId           = -206;
        public const int WellPointRootId       = -207;
        public const int DesignAssumptionRootId = -208;
        public const int SoilRootId            = -209;
        public const int StratigraphyRootId    = -210;
        public const int MaterialRootId        = -211;
        public const int SectionRootId         = -212;
        public const int SettingsRootId        = -213;
        public const int AnalysisPropsId       = -351;
        public const int DesignPropsId         = -352;
        public const int WallElementId         = -300;
        public const int TiebackId             = -301;
        public const int StrutId               = -302;
        public const int RackerId              = -303;
        public const int SlabId                = -304;
        public const int FixedSupportId        = -305;
        public const int SpringSupportId       = -306;
        public const int AnnularRingId         = -307;
        public const int CombinedWallElementId = -308;
        public const int CslipElementId        = -309;
        public const int SurfaceSurchargeId    = -310;
        public const int WallSurchargeId       = -311;
        public const int WallLineLoadId        = -312;
        public const int SteelMaterialId       = -313;
        public const int ConcreteMaterialId    = -314;
        public const int SteelRebarMaterialId  = -315;
        public const int UserMaterialId        = -316;
        public const int WoodMaterialId        = -317;
        public const int GeneralSectionRootId  = -318;
        public const int TiebackSectionRootId  = -319;
        public const int CombinedSectionRootId = -320;

        public const int GeogridRootId         = -328;
        public const int GeopileRootId         = -329;

        /// <summary>
        /// These are not in numeric order: -321 and -322 follow -328 and -329, and -708 and -709
        /// sit outside the -300 range, so check the whole list for collisions rather than only the
        /// neighbouring lines.
        /// </summary>
        public const int SurchargeID           = -321;
        public const int SeepageId             = -708;
        public const int WellPointId           = -322;
        public const int SlopeStabilityId      = -709;

        public const int StageDependentDataRootId = -500;

        public const int AdornersRootId        = -900;
        public const int DimsId                = -901;
        #endregion constants ParatiePlus

        #region Properties
        /// <summary>
        /// Compared against the constants above to recognise fixed nodes; any other value comes
        /// from the caller.
        /// </summary>
        public int Id { get; set; }
        public ModelExplorerItemTypeEnum Type { get; set; }
        public string Name { get; set; }
        public bool IsNotUsed { get; set; }
        public bool IsSelected { get; set; }

        private MyBool _isVisible;
        /// <summary>
        /// The getter creates a MyBool built with true on the first read while the field is null,
        /// and again after a setter call with null.
        /// </summary>
        public MyBool IsVisible
        {
            get { if (_isVisible == null)
                {
                    _isVisible = new MyBool(true);
                }
                return _isVisible; }
            set { _isVisible = value; }
        }

        private bool? _showVisible;
        /// <summary>
        /// Declared nullable, but the getter replaces a missing value with false and stores it, so
        /// a read never yields null; assigning null only resets it to false on the next read.
        /// </summary>
        public bool? ShowVisible
        {
            get { if (!_showVisible.HasValue) _showVisible = false;
                return _showVisible; }
            set { _showVisible = value; }
        }
        public string SourceIcon { get; set; }
        /// <summary>
        /// Starts as an empty list from the field initializer, so children can be added without a
        /// null check; the setter stores whatever is given, including null.
        /// </summary>
        public List<ModelExplorerItem> Children 
        { 
            get { return _children;} 
            set { _children = value;}            
        }

        private List<ModelExplorerItem> _children = new List<ModelExplorerItem>();
        #endregion
    }
}
