/*
 * Declares part of StageViewModel: public read-write slots that hold the drawing objects for a
 * stage's result and analysis layers. They are grouped by family: slab, Caver, steel sheet,
 * seepage, thrust, slope stability and settlement. Each is an auto-property with no logic, so it
 * stays null until other code assigns it, and its setter raises no change notification of its own.
 * Most families are kept as lists of drawing objects, while several slope-stability entries are
 * single objects.
 */
using System.Collections.Generic;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI.ViewModel;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// The setter only stores the reference, so neither swapping the list nor adding to it is
        /// observed by this class.
        /// </summary>
        public List<ResultSlabMomentDO> ResultSlabMomentDOList { get; set; }

        #region Caver

        /// <summary>
        /// Each Caver result kind has its own list, and nothing here keeps their lengths or order
        /// in step.
        /// </summary>
        public List<ResultCaverSafetyDO> ResultCaverTSFMomentDOList { get; set; }
        public List<ResultCaverTSFShearDO> ResultCaverTSFShearDOList { get; set; }
        public List<ResultCaverTSFConcreteDO> ResultCaverTSFConcreteDOList { get; set; }
        public List<ResultCaverTSFRebarDO> ResultCaverTSFRebarDOList { get; set; }
        public List<ResultCaverCrackWidthDO> ResultCaverCrackWidthDOList { get; set; }
        public List<ResultCaverMomentCapacityDO> ResultCaverMomentCapacityDOList { get; set; }
        public List<ResultCaverShearCapacityDO> ResultCaverShearCapacityDOList { get; set; }
        #endregion

        #region steelsheet

        public List<ResultSteelWorldSumDO> ResultSteelWorldSumDOList { get; set; }
        public List<ResultSteelWorldRatioMomentDO> ResultSteelWorldRatioMomentDOList { get; set; }
        public List<ResultSteelWorldRatioShearDO> ResultSteelWorldRatioShearDOList { get; set; }
        public List<ResultSteelWorldMomentCapacityDO> ResultSteelWorldMomentCapacityDOList { get; set; }
        public List<ResultSteelWorldShearCapacityDO> ResultSteelWorldShearCapacityDOList { get; set; }
        public List<ResultSteelWorldSpanBucklingSumDO> ResultSteelWorldSpanBucklingSumDOList { get; set; }
        public List<ResultSteelWorldSpanLateralBucklingSumDO> ResultSteelWorldSpanLateralBucklingSumDOList { get; set; }

        #endregion

        #region seepage

        /// <summary>
        /// Seepage results are split into five lists by drawing kind, each assigned independently.
        /// </summary>
        public List<ResultSeepageIsoTotalPressuresDO> ResultSeepageIsoTotalPressuresDOList { get; set; }

        public List<ResultSeepageIsoExcessPressuresDO> ResultSeepageIsoExcessPressuresDOList { get; set; }

        public List<ResultSeepageContourPressuresDO> ResultSeepageContourPressuresDOList { get; set; }

        public List<ResultSeepageArrowsDO> ResultSeepageArrowsDOList { get; set; }

        public List<ResultSeepageMeshDO> ResultSeepageMeshDOList { get; set; }

        #endregion

        #region Thrust

        public List<ResultThrustSummaryDO> ResultThrustSummaryDOList { get; set; }

        #endregion

        #region slope

        public List<AnalysisStratigraphyDO> AnalysisStratigraphyDOList { get; set; }
        /// <summary>
        /// The Ka and Kp top-line parts share one element type but live in two separate lists, so
        /// filling one does not fill the other.
        /// </summary>
        public List<AnalysisTopLinePartDO> AnalysisTopLinePartForKaDOList { get; set; }
        public List<AnalysisTopLinePartDO> AnalysisTopLinePartForKpDOList { get; set; }
        public List<BoundaryConditionsDO> BoundaryConditionsDOList { get; set; }
        /// <summary>
        /// A single interface-typed conditions object and a list of the same interface on the next
        /// line are independent properties that nothing here keeps consistent.
        /// </summary>
        public ISlopeConditionsDO SlopeStabilityConditionsDO { get; set; }
        public List<ISlopeConditionsDO> SlopeStabilityVertexDOList { get; set; }
        /// <summary>
        /// From here to the end of the region each property holds one drawing object, so a missing
        /// layer is a null reference rather than an empty list.
        /// </summary>
        public ResultFiltrationArrowsDO ResultFiltrationArrowsDO { get; set; }
        public SlopeStabilitySlicesDO ResultSlopeStabilitySlicesDO { get; set; }
        public SlopeStabilityCriticalSurfaceSlicesDO ResultSlopeStabilityCriticalSurfaceSlicesDO { get; set; }
        public SlopeStabilityCriticaSurfacesDO SlopeStabilityCriticalSurfacesDO { get; set; }
        public SlopeStabilityPolylineConditionsDO SlopeStabilityPolylineConditionsDO { get; set; }
        public SlopeStabilityFoSContourDO SlopeStabilityFoSContourDO { get; set; }
        public SlopeStabilityFoSContourLegendDO SlopeStabilityFoSContourLegendDO { get; set; }

        #endregion

        public List<ResultSettlementDO> SettlementDOList { get; set; }

        public SoilTableSummaryDO SoilTableSummaryDO { get; set; }

        /// <summary>
        /// Slice forces and slice stresses use the same drawing-object type, yet they are two
        /// separate properties that can each hold their own instance.
        /// </summary>
        public SlopeStabilitySliceForcesDO SlopeStabilitySliceForcesDO { get; set; }

        public SlopeStabilitySliceForcesDO SlopeStabilitySliceStressesDO { get; set; }
    }
}
