using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ParatieAnalysis.Service
{

    /// <summary>
    /// Holds wall results per group element, design assumption, stage and result type. It also
    /// holds running maxima per wall, design assumption and type, and envelopes built from chosen
    /// design assumption and stage pairs. Results from several PopulateParatieCwallResult calls are
    /// merged into the same structures.
    /// </summary>
    public class ParatieCwallResultService

    {

        // 0. Run-time results

        private CwallResult _cwallResult;

        private CwallMax _cwallMax;

        private CwallEnvelope _cwallEnvelope;

        // 1. UOM

        private string _oneLegMomentUom;

        private string _oneLegShearUom;

        private string _axialLeftLegUom;

        private string _axialRightLegUom;

        private string _cwallMomentUom;

        private string _jointUnitShearForceUom;

        private string _jointPlasticDeformationUom;

        /// <summary>
        /// Each list records the (design assumption id, stage id) pairs that the current envelope
        /// of that type was last built from.
        /// </summary>
        private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForOneLegMoment = new List<Tuple<int, int>>();

        private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForOneLegShear = new List<Tuple<int, int>>();

        private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForAxialLeftLeg = new List<Tuple<int, int>>();

        private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForAxialRightLeg = new List<Tuple<int, int>>();

        private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForCwallMoment = new List<Tuple<int, int>>();

        private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForJointUnitShearForce = new List<Tuple<int, int>>();

        private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForJointPlasticDeformation = new List<Tuple<int, int>>();

        // Used for accessing unit of measure 

        public DesignSection DesignSection { get; private set; }

        public DesignAssumption DesignAssumption { get; private set; }

        //0 Is populated or not 

        public bool Populated { get; private set; }

 
        /// <summary>
        /// Starts with empty structures, so the getters can be called before any results are
        /// populated.
        /// </summary>
        public ParatieCwallResultService()

        {
            // 0.1 Instantiate empty result

            _cwallResult = new CwallResult();

            _cwallMax = new CwallMax();

            _cwallEnvelope = new CwallEnvelope();

        }
        /// <summary>
        /// Reads the wall result sets of one design assumption, applies the dead load factor when
        /// it is positive, and stores per-stage values. Each stored value is either raw or the
        /// difference from a reference stage. A null result or a null result set list leaves
        /// everything unchanged. designAssumption is used without a null check and must be
        /// supplied.
        /// </summary>
        public void PopulateParatieCwallResult(Postpara result, DesignSection designSection,

                                               DesignAssumption designAssumption, bool ignoreIncremental)

        {
            // 1.1 Check null

            if (result != null && result.ResultSetList != null)

            {
                // Raw per-stage values for this call are gathered here first, and only moved into
                // _cwallResult once incremental values are derived. That way a reference stage is
                // always read from raw, not already-incremented, values of this call.
                CwallResult cwallResult = new CwallResult();

                // 1.1.1) Find factor 
                DesignAssumptionProperty factor = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour"); // Dead load unfavourable 

                // Result sets are taken in list order. A later set with the same group and stage
                // replaces the lists stored by an earlier one.
                foreach (ResultSet resultSet in result.ResultSetList)

                {
                    // 1.2 Check if entry is NOT null

                    if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null &&

                        resultSet.Info.Keyword.Trim().Equals(Constants.KeywordCwallResults) && resultSet.Info.Stage != null)

                    {
                        // 1.3 Check Stage Id 

                        if (Conversion.TranslateParatieStageToStageId(designSection, resultSet.Info.Stage).HasValue)

                        {
                            // 1.4 Check Wall Id

                            if (ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall).HasValue)

                            {
                                // 1.5 Check Group Id

                                if (ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group).HasValue)

                                {
                                    // Only sets whose stage, wall and group names all translate to
                                    // ids reach this point. Any other set is skipped without
                                    // notice.
                                    int stageId = Conversion.TranslateParatieStageToStageId(designSection, resultSet.Info.Stage).Value;

                                    int groupId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall).Value;

                                    // The group id replaces the wall id read on the line above, so
                                    // results are keyed by the group element.
                                    groupId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group).Value;

                                    // 1.6 Iterate through all entries and add to structure

                                    List<ZValuePair> oneLegMomentList = new List<ZValuePair>();
                                    List<ZValuePair> oneLegShearList = new List<ZValuePair>();
                                    List<ZValuePair> axialLeftLegList = new List<ZValuePair>();
                                    List<ZValuePair> axialRightLegList = new List<ZValuePair>();
                                    List<ZValuePair> cWallMomentList = new List<ZValuePair>();
                                    List<ZValuePair> jointUnitShearForceList = new List<ZValuePair>();
                                    List<ZValuePair> jointPlasticDeformationList = new List<ZValuePair>();

                                    foreach (Entry entry in resultSet.EntryList)

                                    {
                                        // Each entry gives one pair per result type at the same Z,
                                        // so all seven lists have the same length and the same Z
                                        // values.
                                        ZValuePair oneLegMoment = new ZValuePair(entry.Z, entry.OneLegMoment);

                                        ZValuePair oneLegShear = new ZValuePair(entry.Z, entry.OneLegShear);

                                        ZValuePair axialLeft = new ZValuePair(entry.Z, entry.AxialLeftLeg);

                                        ZValuePair axialRight = new ZValuePair(entry.Z, entry.AxialRightLeg);

                                        ZValuePair cwallMoment = new ZValuePair(entry.Z, entry.CwallMoment);

                                        ZValuePair unitShearForce = new ZValuePair(entry.Z, entry.JointUnitShearForce);

                                        ZValuePair jointPlasticDeformation = new ZValuePair(entry.Z, entry.JointPlasticDeformation);

                                        // 1.7 Apply defined D/A if applicable

                                        if (factor != null && factor.Value > 0)

                                        {
                                            // Dead load unfavourable

                                            oneLegMoment.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(oneLegMoment.Value, designAssumption);

                                            // The factor is applied only when the dead load
                                            // unfavourable property exists and is above zero. A
                                            // zero, negative or missing factor leaves the raw
                                            // values as read. The whole design assumption is
                                            // passed on, not just the factor value.
                                            oneLegShear.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(oneLegShear.Value, designAssumption);

                                            axialLeft.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(axialLeft.Value, designAssumption);

                                            axialRight.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(axialRight.Value, designAssumption);

                                            cwallMoment.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(cwallMoment.Value, designAssumption);

                                            unitShearForce.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(unitShearForce.Value, designAssumption);

                                            jointPlasticDeformation.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(jointPlasticDeformation.Value, designAssumption);

                                        }

                                        // 1.8 Add to structure

                                        oneLegMomentList.Add(oneLegMoment);

                                        oneLegShearList.Add(oneLegShear);

                                        axialLeftLegList.Add(axialLeft);

                                        axialRightLegList.Add(axialRight);

                                        cWallMomentList.Add(cwallMoment);

                                        jointUnitShearForceList.Add(unitShearForce);

                                        jointPlasticDeformationList.Add(jointPlasticDeformation);

                                    }

                                    // 1.9 Store sorted lists by wall element, design assumption, stage and type

                                    cwallResult

                                    .GetByWallElement(groupId)

                                    .GetByDesignAssumption(designAssumption.Id)

                                    .GetByStage(stageId)

                                    .GetByType(ResultType.ONE_LEG_MOMENT)

                                    .ZValuePairList = oneLegMomentList.OrderByDescending(o => o.Z).ToList();

                                    // Every list is stored sorted from highest to lowest Z. The
                                    // increment step pairs the stage list with the reference list,
                                    // and both come out of this same ordering.
                                    cwallResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.ONE_LEG_SHEAR).ZValuePairList

                                             = oneLegShearList.OrderByDescending(o => o.Z).ToList();

                                    cwallResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.AXIAL_LEFT_LEG).ZValuePairList

                                             = axialLeftLegList.OrderByDescending(o => o.Z).ToList();

                                    cwallResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.AXIAL_RIGHT_LEG).ZValuePairList

                                             = axialRightLegList.OrderByDescending(o => o.Z).ToList();

                                    cwallResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.CWALL_MOMENT).ZValuePairList

                                             = cWallMomentList.OrderByDescending(o => o.Z).ToList();

                                    cwallResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.JOINT_UNIT_SHEAR_FORCE).ZValuePairList

                                             = jointUnitShearForceList.OrderByDescending(o => o.Z).ToList();

                                    cwallResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.JOINT_PLASTIC_DEFORMATION).ZValuePairList

                                             = jointPlasticDeformationList.OrderByDescending(o => o.Z).ToList();

                                    // 1.10 Extract UOM 

                                    _oneLegMomentUom = GetUomForResultItem("one_leg_moment", resultSet);

                                    // The units are overwritten by each accepted result set, so
                                    // the last matching set decides them. An item not listed in a
                                    // set gives an empty string.
                                    _oneLegShearUom = GetUomForResultItem("one_leg_shear", resultSet);

                                    _axialLeftLegUom = GetUomForResultItem("axial_left_leg", resultSet);

                                    _axialRightLegUom = GetUomForResultItem("axial_right_leg", resultSet);

                                    _cwallMomentUom = GetUomForResultItem("cwall_moment", resultSet);

                                    _jointUnitShearForceUom = GetUomForResultItem("joint_unit_shear_force", resultSet);

                                    _jointPlasticDeformationUom = GetUomForResultItem("joint_plastic_deformation", resultSet);

                                }
                            }

                        }
                    }
                }

                // When no result set matched, nothing below runs. _cwallResult, _cwallMax,
                // DesignSection, DesignAssumption and Populated then keep whatever an earlier call
                // left in them.
                if (!cwallResult.IsNull())

                {
                    // Updated max if all null or current is greater than existing max

                    // 2.3 Define list of result types handled at run-time

                    List<ResultType> resultTypeList = new List<ResultType>()
                    {
                            ResultType.CWALL_MOMENT,

                            ResultType.ONE_LEG_MOMENT,

                            ResultType.ONE_LEG_SHEAR,

                            ResultType.JOINT_UNIT_SHEAR_FORCE,

                            ResultType.JOINT_PLASTIC_DEFORMATION,

                            ResultType.AXIAL_LEFT_LEG,

                            ResultType.AXIAL_RIGHT_LEG
                    };


                    // Group, design assumption and stage keys come from the raw structure, so only
                    // combinations actually read in this call are written into _cwallResult.
                    foreach (int groupId in cwallResult.Keys)

                    {

                        CwallResultByWallElement elementCwallResult = cwallResult.GetByWallElement(groupId);

                        foreach (int dAId in elementCwallResult.Keys)

                        {

                            CwallResultByWallElementDesignAssumption cwallResultByGroupDesignAssumption = elementCwallResult.GetByDesignAssumption(dAId);

                            // 2.4 Iterate through all stages, since we are already looping through Group elements defined in Paratie (as Wall)

                            foreach (int stageId in cwallResultByGroupDesignAssumption.Keys)
                            {
                                // 2.5 Define reference stageId

                                int referenceStageId = -1;

                                // 2.6 Initial value for reference stage id

                                if (!ignoreIncremental)

                                {
                                    // Reference stage rule: -2 skips the stage entirely, -1 stores
                                    // the raw values, and any other value is the stage whose
                                    // values are subtracted. With ignoreIncremental set, the value
                                    // stays -1, so every stage is stored raw.
                                    referenceStageId = IncrementalResultsSettings.GetReferenceStageId(stageId);

                                }

                                // 2.7 Range Check
                                
                                if (referenceStageId != -2 /* Continue */)

                                {
                                    // 2.8 Extract stage object

                                    CwallResultByWallElementDesignAssumptionStage elementCwallResultByDaStage = cwallResultByGroupDesignAssumption.GetByStage(stageId);

                                    // 2.9 Iterate through all arbitrary runtime types

                                    foreach (ResultType resultType in resultTypeList)

                                    {
                                        // 2.10 Extract type object

                                        CwallResultByWallElementDesignAssumptionStageType elementCwallResultByDaStageType = elementCwallResultByDaStage.GetByType(resultType);

                                        // 2.11 CwallResult type Incremental

                                        if (referenceStageId != -1 /* valid stage definition is incremental */)
                                        {
                                            // 2.11.1 Extract incremental type 

                                            CwallResultByWallElementDesignAssumptionStageType referenceCwallResultByGroupDaStageType = cwallResult.GetByWallElement(groupId)

                                                                                                                                  .GetByDesignAssumption(dAId)

                                                                                                                                  .GetByStage(referenceStageId)

                                                                                                                                  .GetByType(resultType);

                                            // If the reference stage holds no entry of this type,
                                            // nothing is stored for this stage and type, and the
                                            // maximum is not updated from it.
                                            if (referenceCwallResultByGroupDaStageType != null)

                                            {
                                                // 2.3.1 Subtract

                                                List<ZValuePair> resultList = IncrementalResultsSettings.GetBeamIncrement(elementCwallResultByDaStageType.ZValuePairList,
                                                                           referenceCwallResultByGroupDaStageType.ZValuePairList);
                                                //2.3.2 create result

                                                _cwallResult.GetByWallElement(groupId)

                                                          .GetByDesignAssumption(dAId)

                                                          .GetByStage(stageId)

                                                          .GetByType(resultType)

                                                          .ZValuePairList = resultList;
                                                //2.3.4 create and update max value 
                                                _cwallMax.GetByWall(groupId)

                                                              .GetByDesignAssumption(dAId)

                                                              .GetByType(resultType)

                                                              .UpdateMax(resultList);

                                            }

                                        }

                                        // 2.12 CwallResult type Normal

                                        else
                                        {
                                            // 2.2.1 Create copy
                                            List<ZValuePair> resultList = new List<ZValuePair>(elementCwallResultByDaStageType.ZValuePairList);

                                            // The stored list is a separate list instance from the
                                            // raw one, holding the same pair objects.
                                            _cwallResult.GetByWallElement(groupId)

                                                         .GetByDesignAssumption(dAId)

                                                         .GetByStage(stageId)

                                                         .GetByType(resultType)

                                                         .ZValuePairList = resultList;

                                            // _cwallMax is created once in the constructor and
                                            // never reset. Maxima therefore build up across all
                                            // calls and all stages, per wall, design assumption
                                            // and type. For incremental stages, the maximum is
                                            // taken over the incremented values.
                                            _cwallMax.GetByWall(groupId)

                                                         .GetByDesignAssumption(dAId)

                                                         .GetByType(resultType)

                                                         .UpdateMax(resultList);

                                        }

                                    }

                                }

                            }

                        }

                    }

                    // 2.13 Update privately owned reference

                    this.DesignSection = designSection;

                    // The section and assumption are kept only after a call that produced results.
                    // They always refer to the most recent such call.
                    this.DesignAssumption = designAssumption;

                    // 2.14 Mark service as populated

                    Populated = true;

                }

            }
        }


        /// <summary>
        /// Returns result for wall member as z-pair list
        /// </summary>
        /// <param name="type">The type</param>
        /// <param name="wallId">The wall member id</param>
        /// <param name="stageId">The stage id</param>
        /// <returns>The z pair list</returns>
        public List<ZValuePair> GetResult(ResultType type, int wallId, int stageId, int designAssumptionId)

        {
            // The stored list itself is returned, so changes by the caller affect the kept results
            // and any later envelope built from them.
            return _cwallResult.GetByWallElement(wallId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId)

                               .GetByType(type).ZValuePairList;

        }


        /// <summary>
        /// Returns maximum value for wall member as z pair 
        /// </summary>
        /// <param name="type">The type</param>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public ZValuePair GetMax(ResultType type, int wallId, int designAssumptionId)

        {
            // The maximum covers every stage stored so far for this wall and design assumption.
            return _cwallMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByType(type).ZValuePair;

        }


        /// <summary>
        /// Gets the units of measure for the specified type
        /// </summary>
        /// <param name="type">The type</param>
        /// <returns>The units of measure</returns>
        public string GetUom(ResultType type)

        {
            // Units are shared by all walls, stages and design assumptions, and reflect the last
            // populated result set.
            switch (type)

            {
                case ResultType.AXIAL_LEFT_LEG:

                    return _axialLeftLegUom;

                case ResultType.AXIAL_RIGHT_LEG:

                    return _axialRightLegUom;

                case ResultType.CWALL_MOMENT:

                    return _cwallMomentUom;

                case ResultType.JOINT_PLASTIC_DEFORMATION:

                    return _jointPlasticDeformationUom;

                case ResultType.JOINT_UNIT_SHEAR_FORCE:

                    return _jointUnitShearForceUom;

                case ResultType.ONE_LEG_MOMENT:

                    return _oneLegMomentUom;

                case ResultType.ONE_LEG_SHEAR:

                    return _oneLegShearUom;

                default:

                    // Only the seven wall result types handled by this service have units; any
                    // other type throws.
                    throw new System.NotSupportedException("envelopeDesignAssumptionAndStageLoadedFor");

            }

        }


        /// <summary>
        /// Gets the one leg moment result for wall member for specified stage
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public List<ZValuePair> GetOneLegMomentResult(int wallId, int stageId, int designAssumptionId)

        {
            return this.GetResult(ResultType.ONE_LEG_MOMENT, wallId, stageId, designAssumptionId);

        }


        /// <summary>
        /// Gets the one leg moment maximum per wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public ZValuePair GetOneLegMomentMax(int wallId, int designAssumptionId)

        {
            return this.GetMax(ResultType.ONE_LEG_MOMENT, wallId, designAssumptionId);

        }


        /// <summary>
        /// Gets the units of measure for the one leg moment result
        /// </summary>
        /// <returns>The one leg moment units of measure</returns>
        public string GetOneLegMomentUom()
        {
            return _oneLegMomentUom;

        }


        /// <summary>
        /// Gets the one leg shear result for wall member for specified stage
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public List<ZValuePair> GetOneLegShearResult(int wallId, int stageId, int designAssumptionId)

        {
            return this.GetResult(ResultType.ONE_LEG_SHEAR, wallId, stageId, designAssumptionId);

        }


        /// <summary>
        /// Gets the one leg shear maximum per wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public ZValuePair GetOneLegShearMax(int wallId, int designAssumptionId)

        {
            return this.GetMax(ResultType.ONE_LEG_SHEAR, wallId, designAssumptionId);

        }


        /// <summary>
        /// Gets the units of measure for the one leg shear result
        /// </summary>
        /// <returns>The one leg shear units of measure</returns>
        public string GetOneLegShearUom()

        {
            return _oneLegShearUom;

        }


        /// <summary>
        /// Gets the axial left leg result for wall member for specified stage
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public List<ZValuePair> GetAxialLeftLegResult(int wallId, int stageId, int designAssumptionId)

        {
            return this.GetResult(ResultType.AXIAL_LEFT_LEG, wallId, stageId, designAssumptionId);

        }


        /// <summary>
        /// Gets the axial left leg maximum per wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public ZValuePair GetAxialLeftLegMax(int wallId, int designAssumptionId)

        {
            return this.GetMax(ResultType.AXIAL_LEFT_LEG, wallId, designAssumptionId);

        }


        /// <summary>
        /// Gets the units of measure for the axial left leg result
        /// </summary>
        /// <returns>The axial left leg units of measure</returns>
        public string GetAxialLeftLegUom()

        {
            return _axialLeftLegUom;

        }


        /// <summary>
        /// Gets the axial right leg result for wall member for specified stage
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public List<ZValuePair> GetAxialRightLegResult(int wallId, int stageId, int designAssumptionId)

        {
            return this.GetResult(ResultType.AXIAL_RIGHT_LEG, wallId, stageId, designAssumptionId);

        }


        /// <summary>
        /// Gets the axial right leg maximum per wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public ZValuePair GetAxialRightLegMax(int wallId, int designAssumptionId)

        {
            return this.GetMax(ResultType.AXIAL_RIGHT_LEG, wallId, designAssumptionId);

        }


        /// <summary>
        /// Gets the units of measure for the axial right leg result
        /// </summary>
        /// <returns>The axial right leg units of measure</returns>
        public string GetAxialRightLegUom()

        {
            return _axialRightLegUom;

        }


        /// <summary>
        /// Gets the cwall moment result for wall member for specified stage
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public List<ZValuePair> GetCwallMomentResult(int wallId, int stageId, int designAssumptionId)

        {
            return this.GetResult(ResultType.CWALL_MOMENT, wallId, stageId, designAssumptionId);

        }


        /// <summary>
        /// Gets the cwall moment maximum per wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public ZValuePair GetCwallMomentMax(int wallId, int designAssumptionId)

        {
            return this.GetMax(ResultType.CWALL_MOMENT, wallId, designAssumptionId);

        }


        /// <summary>
        /// Gets the units of measure for the cwall moment result
        /// </summary>
        /// <returns>The cwall moment units of measure</returns>
        public string GetCwallMomentUom()

        {
            return _cwallMomentUom;

        }


        /// <summary>
        /// Gets the unit shear force result for wall member for specified stage
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public List<ZValuePair> GetJointUnitShearForceResult(int wallId, int stageId, int designAssumptionId)

        {
            return this.GetResult(ResultType.JOINT_UNIT_SHEAR_FORCE, wallId, stageId, designAssumptionId);

        }


        /// <summary>
        /// Gets the joint unit shear force maximum per wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public ZValuePair GetJointUnitShearForceMax(int wallId, int designAssumptionId)

        {
            return this.GetMax(ResultType.JOINT_UNIT_SHEAR_FORCE, wallId, designAssumptionId);

        }


        /// <summary>
        /// Gets the units of measure for the joint unit shear force result
        /// </summary>
        /// <returns>The joint unit shear force units of measure</returns>
        public string GetJointUnitShearForceUom()

        {
            return _jointUnitShearForceUom;

        }


        /// <summary>
        /// Gets the joint plastic deformation result for wall member for specified stage
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public List<ZValuePair> GetJointPlasticDeformationResult(int wallId, int stageId, int designAssumptionId)

        {
            return this.GetResult(ResultType.JOINT_PLASTIC_DEFORMATION, wallId, stageId, designAssumptionId);

        }


        /// <summary>
        /// Gets the joint plastic deformation maximum per wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The z pair</returns>
        public ZValuePair GetJointPlasticDeformationMax(int wallId, int designAssumptionId)

        {
            return this.GetMax(ResultType.JOINT_PLASTIC_DEFORMATION, wallId, designAssumptionId);

        }


        /// <summary>
        /// Gets the units of measure for the joint plastic deformation result
        /// </summary>
        /// <returns>The joint plastic deformation units of measure</returns>
        public string GetJointPlasticDeformationUom()

        {
            return _jointPlasticDeformationUom;

        }


        /// <summary>
        /// Helper method for extracting Uom from result set
        /// </summary>
        private string GetUomForResultItem(string resultItem, ResultSet resultSet)

        {
            string uom = string.Empty;

            // If an item appears more than once in a set, the last entry's unit is used.
            foreach (UnitEntry entry in resultSet.Info.Entries)

            {
                if (entry.Item == resultItem)

                {
                    uom = entry.Unit;

                }

            }

            return uom;

        }



        /// <summary>
        /// Updates the envelope for the specified wall member based on the input value
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <param name="listForEnvelope">The data uesed to update the envelope</param>
        public void UpdateEnvelope(ResultType type, int wallId, List<Tuple<int, int>> listForEnvelope)
        {
            // Clear current runtime state

            _cwallEnvelope.GetByWall(wallId).GetByType(type).Clear();

            // A null list leaves the envelope cleared and records null as the loaded selection.
            if (listForEnvelope != null)

            {
                // Item1 is the design assumption id and Item2 the stage id. For example, (3, 5)
                // adds stage 5 of design assumption 3.
                foreach (Tuple<int, int> item in listForEnvelope)

                {
                    // Extract list for envelope from result

                    List<ZValuePair> zValuePairList = _cwallResult.GetByWallElement(wallId)

                                                                  .GetByDesignAssumption(item.Item1)

                                                                  .GetByStage(item.Item2)

                                                                  .GetByType(type).ZValuePairList;

                    // Pairs with no stored list for this wall and type add nothing to the
                    // envelope.
                    if (zValuePairList != null)

                    {
                        _cwallEnvelope.GetByWall(wallId).GetByType(type).UpdateEnvelope(zValuePairList);

                    }

                }

            }

            // Update internal lookup

            envelopeDesignAssumptionAndStageLoadedFor(type, listForEnvelope);

        }

        /// <summary>
        /// Keeps the given list reference per result type, replacing the previous one. Any type
        /// outside the seven handled ones throws.
        /// </summary>
        public void envelopeDesignAssumptionAndStageLoadedFor(ResultType type, List<Tuple<int, int>> list)
        {
            switch (type)

            {
                case ResultType.AXIAL_LEFT_LEG:

                    _envelopeDesignAssumptionAndStageLoadedForAxialLeftLeg = list;

                    break;

                case ResultType.AXIAL_RIGHT_LEG:

                    _envelopeDesignAssumptionAndStageLoadedForAxialRightLeg = list;

                    break;

                case ResultType.CWALL_MOMENT:

                    _envelopeDesignAssumptionAndStageLoadedForCwallMoment = list;

                    break;

                case ResultType.JOINT_PLASTIC_DEFORMATION:

                    _envelopeDesignAssumptionAndStageLoadedForJointPlasticDeformation = list;

                    break;

                case ResultType.JOINT_UNIT_SHEAR_FORCE:

                    _envelopeDesignAssumptionAndStageLoadedForJointUnitShearForce = list;

                    break;

                case ResultType.ONE_LEG_MOMENT:

                    _envelopeDesignAssumptionAndStageLoadedForOneLegMoment = list;

                    break;

                case ResultType.ONE_LEG_SHEAR:

                    _envelopeDesignAssumptionAndStageLoadedForOneLegShear = list;

                    break;

                default:

                    throw new System.NotSupportedException("envelopeDesignAssumptionAndStageLoadedFor");

            }

        }


        /// <summary>
        /// Gets the envelope of the specified wall for the right side of the wall
        /// </summary>
        /// <param name="type">The type</param>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetEnvelopeRight(ResultType type, int wallId)

        {
            // The envelope is empty until UpdateEnvelope has run for this wall and type, and after
            // a call with a null list.
            return _cwallEnvelope.GetByWall(wallId).GetByType(type).EnvelopeListRight;

        }


        /// <summary>
        /// Gets the envelope of the specified wall for the left side of the wall
        /// </summary>
        /// <param name="type">The type</param>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetEnvelopeLeft(ResultType type, int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(type).EnvelopeListLeft;

        }


        /// <summary>
        /// Gets the envelope maximum
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The max envelope (running time) based on the plugged in definitions</returns>
        public ZValuePair GetEnvelopeMax(ResultType type, int wallId)

        {
            // The envelope maximum covers only the design assumption and stage pairs passed to the
            // last UpdateEnvelope call for this type. It can therefore differ from GetMax, which
            // covers every stored stage.
            return _cwallEnvelope.GetByWall(wallId).GetByType(type).EnvelopeMax;

        }


        /// <summary>
        /// Updates the one leg moment envelope for the specified wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <param name="listForEnvelope">The data uesed to update the envelope</param>
        public void UpdateOneLegMomentEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)

        {
            this.UpdateEnvelope(ResultType.ONE_LEG_MOMENT, wallId, listForEnvelope);

        }


        /// <summary>
        /// Gets the one leg moment envelope of the specified wall for the right side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetOneLegMomentEnvelopeRight(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.ONE_LEG_MOMENT).EnvelopeListRight;

        }


        /// <summary>
        /// Gets the one leg moment envelope of the specified wall for the left side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetOneLegMomentEnvelopeLeft(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.ONE_LEG_MOMENT).EnvelopeListLeft;

        }


        /// <summary>
        /// Gets the one leg moment envelope maximum
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The max envelope (running time) based on the plugged in definitions</returns>
        public ZValuePair GetOneLegMomentEnvelopeMax(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.ONE_LEG_MOMENT).EnvelopeMax;

        }


        /// <summary>
        /// Updates the one leg shear envelope for the specified wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <param name="listForEnvelope">The data uesed to update the envelope</param>
        public void UpdateOneLegShearEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)

        {
            this.UpdateEnvelope(ResultType.ONE_LEG_SHEAR, wallId, listForEnvelope);

        }


        /// <summary>
        /// Gets the one leg shear envelope of the specified wall for the right side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetOneLegShearEnvelopeRight(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.ONE_LEG_SHEAR).EnvelopeListRight;

        }


        /// <summary>
        /// Gets the one leg shear envelope of the specified wall for the left side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetOneLegShearEnvelopeLeft(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.ONE_LEG_SHEAR).EnvelopeListLeft;

        }


        /// <summary>
        /// Gets the one leg shear envelope maximum
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The max envelope (running time) based on the plugged in definitions</returns>
        public ZValuePair GetOneLegShearEnvelopeMax(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.ONE_LEG_SHEAR).EnvelopeMax;

        }


        /// <summary>
        /// Updates the axial left leg envelope for the specified wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <param name="listForEnvelope">The data uesed to update the envelope</param>
        public void UpdateAxialLeftLegEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)

        {
            this.UpdateEnvelope(ResultType.AXIAL_LEFT_LEG, wallId, listForEnvelope);

        }


        /// <summary>
        /// Gets the axial left leg envelope of the specified wall for the right side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetAxialLeftLegEnvelopeRight(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.AXIAL_LEFT_LEG).EnvelopeListRight;

        }


        /// <summary>
        /// Gets the axial left leg envelope of the specified wall for the left side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetAxialLeftLegEnvelopeLeft(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.AXIAL_LEFT_LEG).EnvelopeListLeft;

        }


        /// <summary>
        /// Gets the axial left leg envelope maximum
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The max envelope (running time) based on the plugged in definitions</returns>
        public ZValuePair GetAxialLeftLegEnvelopeMax(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.AXIAL_LEFT_LEG).EnvelopeMax;

        }


        /// <summary>
        /// Updates the axial right leg envelope for the specified wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <param name="listForEnvelope">The data uesed to update the envelope</param>
        public void UpdateAxialRightLegEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)

        {
            this.UpdateEnvelope(ResultType.AXIAL_RIGHT_LEG, wallId, listForEnvelope);

        }


        /// <summary>
        /// Gets the axial right leg envelope of the specified wall for the right side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetAxialRightLegEnvelopeRight(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.AXIAL_RIGHT_LEG).EnvelopeListRight;

        }


        /// <summary>
        /// Gets the axial right leg envelope of the specified wall for the left side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetAxialRightLegEnvelopeLeft(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.AXIAL_RIGHT_LEG).EnvelopeListLeft;

        }


        /// <summary>
        /// Gets the axial right leg envelope maximum
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The max envelope (running time) based on the plugged in definitions</returns>
        public ZValuePair GetAxialRightLegEnvelopeMax(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.AXIAL_RIGHT_LEG).EnvelopeMax;

        }


        /// <summary>
        /// Updates the cwall moment envelope for the specified wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <param name="listForEnvelope">The data uesed to update the envelope</param>
        public void UpdateCwallMomentEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)

        {
            this.UpdateEnvelope(ResultType.CWALL_MOMENT, wallId, listForEnvelope);

        }


        /// <summary>
        /// Gets the cwall moment envelope of the specified wall for the right side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetCwallMomentEnvelopeRight(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.CWALL_MOMENT).EnvelopeListRight;

        }


        /// <summary>
        /// Gets the cwall moment envelope of the specified wall for the left side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetCwallMomentEnvelopeLeft(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.CWALL_MOMENT).EnvelopeListLeft;

        }


        /// <summary>
        /// Gets the cwall moment envelope maximum
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The max envelope (running time) based on the plugged in definitions</returns>
        public ZValuePair GetCwallMomentEnvelopeMax(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.CWALL_MOMENT).EnvelopeMax;

        }


        /// <summary>
        /// Updates the joint unit shear force envelope for the specified wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <param name="listForEnvelope">The data uesed to update the envelope</param>
        public void UpdateJointUnitShearForceEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)

        {
            this.UpdateEnvelope(ResultType.JOINT_UNIT_SHEAR_FORCE, wallId, listForEnvelope);

        }


        /// <summary>
        /// Gets the joint unit shear force envelope of the specified wall for the right side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetJointUnitShearForceEnvelopeRight(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.JOINT_UNIT_SHEAR_FORCE).EnvelopeListRight;

        }


        /// <summary>
        /// Gets the joint unit shear force envelope of the specified wall for the left side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetJointUnitShearForceEnvelopeLeft(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.JOINT_UNIT_SHEAR_FORCE).EnvelopeListLeft;

        }


        /// <summary>
        /// Gets the joint unit shear force envelope maximum
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The max envelope (running time) based on the plugged in definitions</returns>
        public ZValuePair GetJointUnitShearForceEnvelopeMax(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.JOINT_UNIT_SHEAR_FORCE).EnvelopeMax;

        }


        /// <summary>
        /// Updates the joint plastic deformation envelope for the specified wall member
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <param name="listForEnvelope">The data uesed to update the envelope</param>
        public void UpdateJointPlasticDeformationEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)

        {
            this.UpdateEnvelope(ResultType.JOINT_PLASTIC_DEFORMATION, wallId, listForEnvelope);

        }


        /// <summary>
        /// Gets the joint plastic deformation envelope of the specified wall for the right side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetJointPlasticDeformationEnvelopeRight(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.JOINT_PLASTIC_DEFORMATION).EnvelopeListRight;

        }


        /// <summary>
        /// Gets the joint plastic deformation envelope of the specified wall for the left side of the wall
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The envelope</returns>
        public List<ZValuePair> GetJointPlasticDeformationEnvelopeLeft(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.JOINT_PLASTIC_DEFORMATION).EnvelopeListLeft;

        }


        /// <summary>
        /// Gets the joint plastic deformation envelope maximum
        /// </summary>
        /// <param name="wallId">The wall member id</param>
        /// <returns>The max envelope (running time) based on the plugged in definitions</returns>
        public ZValuePair GetJointPlasticDeformationEnvelopeMax(int wallId)

        {
            return _cwallEnvelope.GetByWall(wallId).GetByType(ResultType.JOINT_PLASTIC_DEFORMATION).EnvelopeMax;

        }

    }

}
