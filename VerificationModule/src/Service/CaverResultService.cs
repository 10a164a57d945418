/*
 * Converts the check results of the caver engine into lists of quota and result pairs, stored per
 * wall, per design assumption and per stage, then answers per-stage queries, maxima and envelopes
 * from them. Populate clears all stored state and fills it from the wall list. PopulateWaler adds
 * waler results without clearing, so its output survives only until the next Populate. Both first
 * call OrganizeCaverResults, which indexes each check by element name and folds shooting copies
 * into their base elements. They then use GetResultIndexToConsider to pick one check per limit
 * state. Every getter reads only the fields these calls fill.
 */
using ParatiePlusModel.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using VerificationModule.Input;
using VerificationModule.Output;
using VerificationModule.Result;
using VerificationModule.Utils;

namespace VerificationModule.Service
{
    /// <summary>
    /// Elabora i risultati di Caver
    /// </summary>
    public class CaverResultService
    {
        /// <summary>
        /// Envelope type codes accepted by GetEnvelope and GetEnvelopeLeftOrRight. A value outside
        /// 45..51 matches no branch, so the call returns an empty list and does not throw.
        /// </summary>
        public const int ENVELOPE_RATIO_MOMENT = 45;
        public const int ENVELOPE_RATIO_SHEAR = 46;
        public const int ENVELOPE_MOMENT_CAPACITY = 47;
        public const int ENVELOPE_SHEAR_CAPACITY = 48;
        public const int ENVELOPE_CRACK_WIDTH = 49;
        public const int ENVELOPE_RATIO_CONCRETE = 50;
        public const int ENVELOPE_RATIO_REBAR = 51;

        /// <summary>
        /// Root store of results, reached through GetByWallElement, then GetByDesignAssumption,
        /// then GetByStage. Each stage holds a Result list of ZValueCaverPair. Both populate
        /// methods append to it in element order, and every per-stage getter, maximum and envelope
        /// reads it. ClearResults replaces it with a fresh instance rather than emptying it.
        /// </summary>
        private CaverResult _caverResult;
        /// <summary>
        /// Receives, through Update, the converted My of each capacity item seen for a wall and
        /// design assumption, across all of its stages. GetCaverMomentCapacityMax reads its Value.
        /// On wall paths the My passed in has already been divided by the section spacing ratio.
        /// </summary>
        private CaverMomentCapacityMax _caverResultMomentCapacityMax;
        /// <summary>
        /// Receives ShearCapacity per wall and design assumption, and GetCaverShearCapacityMax
        /// reads it. ShearCapacity is the dir-3 capacity combined from the concrete and stirrup
        /// checks, divided by spacing on wall paths. It is updated only for results that had at
        /// least one capacity item.
        /// </summary>
        private CaverShearCapacityMax _caverResultShearCapacityMax;
        /// <summary>
        /// Keyed first by design assumption, then by the section name that the caller's mapping
        /// gives for each trimmed reinforcement name. It receives StirrAreaDir3 of every stored
        /// result, and GetMinimumStirrupsArea turns it into text.
        /// </summary>
        private CaverStirrupsAreaMax _caverResultStirrupsAreaMax;

        /// <summary>
        /// Crea una instanza di CaverResultService
        /// </summary>       
        public CaverResultService()
        {
            // The constructor builds the same four empty containers as ClearResults. No field is
            // therefore null before the first populate call, and the getters see an empty state
            // instead.
            _caverResult = new CaverResult();
            _caverResultMomentCapacityMax = new CaverMomentCapacityMax();
            _caverResultShearCapacityMax = new CaverShearCapacityMax();
            _caverResultStirrupsAreaMax = new CaverStirrupsAreaMax();
        }        

        /// <summary>
        /// Popola tutti i risultati per diaframmi e pali da caver.
        /// </summary>
        /// <param name="caver">Risultati caver.</param>
        /// <param name="paratiaList">Risultati paratia da elaborare.</param>            
        public void Populate(caver caver, List<Paratia> paratiaList, Dictionary<string, string> ParatiaSectionMapping)
        {
            // Clear existing results
            ClearResults();

            // A null caver, or one with no checks, leaves the results empty, since they were
            // already cleared above.
            if (caver != null && caver.check != null)
            {
                // Organizza risultati caver se arrivano risultati di wall combinati
                Dictionary<int, Dictionary<int, caverCheckElement>> combinedWallResult = OrganizeCaverResults(caver.check);

                // Togli gli elementi di shooting da risultato caver per le paratie combinate
                for (int i = 0; i < paratiaList.Count; i++)
                {
                    // The removal changes the caller's own HorizontalElement lists, so the loop
                    // below never visits a shooting element. A later Populate with the same list
                    // finds nothing more to remove. Non-combined walls keep all their elements,
                    // including any whose Id happens to exceed the offset.
                    if (paratiaList[i].WallElement is ParatiePlusModel.Model.ModelObject.CombinedWallElement)
                    {
                        // The shooting horizontal elements are removed from the wall itself. Their
                        // results have already been merged into the base elements by
                        // OrganizeCaverResults.
                        paratiaList[i].HorizontalElements.RemoveAll((HorizontalElement element) => { return element.Id > HorizontalElement.CombinedWallOffset; });
                    }
                }

                // Recupero fattori di conversione                
                float cvtForceLength = (float)ParatiePlusModel.Model.UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(1), ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
                // cvtForceLength above is one length unit of the M_KN_S_K system expressed in the
                // current system. This factor is one force unit of that system expressed the same
                // way. Every value read below is multiplied by one of these, or by their ratio,
                // before it is stored.
                float cvtStressForceLengthSquared = (float)ParatiePlusModel.Model.UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalForce(1), ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
                // The stress factor is force divided by length. For example, a length factor of
                // 3.28 and a force factor of 2.2 give about 0.67.
                float cvtStressLengthSquared = cvtStressForceLengthSquared / cvtForceLength;

                // Recupero fattore di conversione per area di staffe
                float crAreaCoeff = 1f;
                // Both coefficients start at 1 and are passed by reference, so they stay 1 unless
                // getStirrupsAreaCrackWidthCoefficient assigns them from the length factor.
                // crAreaCoeff later scales the torsion rebar area and both stirrup areas.
                // crWidthCoeff scales every crack width.
                float crWidthCoeff = 1f;
                VerificationUtils.getStirrupsAreaCrackWidthCoefficient(cvtForceLength, ref crAreaCoeff, ref crWidthCoeff);

                // Popola risultati
                foreach (Paratia paratia in paratiaList)
                {
                    // These ids key every write into _caverResult and into the maxima.
                    // designAssumptionIndex is a different value and is only compared with
                    // load_case.number to pick the load case. designAssumptionId selects the limit
                    // state and the storage slot.
                    int wallElementId = paratia.WallElement.Id;
                    int stageId = paratia.Stage.Id;
                    int designAssumptionId = paratia.DesignAssumptionId;
                    int designAssumptionIndex = paratia.DesignAssumptionIndex;
                    // The default spacing equals the length conversion, so after the division
                    // below a solid section gets spacing 1 and no per-unit scaling is applied.
                    float spacing = cvtForceLength;

                    // The length factor is kept under a second name because spacing is overwritten
                    // just below. This copy is the divisor that turns the raw section spacing into
                    // a ratio.
                    float cvtNoShootForceLength = cvtForceLength;

                    // Only non-solid sections read a spacing from the section. T-shaped sections
                    // take ConcreteTSpacing, and every other non-solid type takes ConcreteSpacing.
                    // Solid sections keep the length factor, and since a float divided by itself
                    // is exactly 1, their ratio below is exactly 1.
                    if (paratia.WallElement.GetSection().ConcreteSectionType != ConcreteSectionTypeEnum.Solid)
                    {
                        if (paratia.WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
                        {
                            spacing = (float)paratia.WallElement.GetSection().ConcreteTSpacing.Value.Value;
                        }
                        else
                        {
                            spacing = (float)paratia.WallElement.GetSection().ConcreteSpacing.Value.Value;
                        }
                    }

                    // Here the section spacing is converted to a ratio. Capacities divided by it
                    // become per unit width. For example, a spacing of 2.5 with a factor of 1
                    // divides capacities by 2.5.
                    spacing = spacing / cvtNoShootForceLength;                    

                    // The result of -1 makes i never match below, so that wall produces no
                    // results.
                    int resultIndexToConsider = GetResultIndexToConsider(paratia.Stage, designAssumptionId);
                    // Each horizontal element can add up to two pairs to the stage list, one at
                    // its top quota and one at its bottom quota, in that order. The list order
                    // therefore follows HorizontalElements. The left and right envelopes rely on
                    // that order when they compare neighbouring points.
                    foreach (var element in paratia.HorizontalElements)
                    {
                        // When cvx is null, a fresh cross-reference is created but never read,
                        // because the block that reads ids and factors runs only when cvx exists.
                        // The ids and factors then all stay 0.
                        Caver_element_xref xref = null;
                        if (paratia.cvx != null)
                        {
                            // When a wall has cvx entries, an element missing from it is skipped
                            // at the continue below.
                            if (paratia.cvx.ContainsKey(element.Id))
                            {
                                xref = paratia.cvx[element.Id];
                            }
                        }
                        else
                        {
                            xref = new Caver_element_xref();
                        }

                        // initialize variables
                        double tmf = 0;
                        // The four factors matter only on the combined path. There tmf and bmf
                        // multiply moment results and tsf and bsf multiply shear results, at the
                        // top and bottom end respectively. The ordinary path never reads them, so
                        // its results are stored unscaled.
                        double bmf = 0;
                        double tsf = 0;
                        double bsf = 0;

                        // The Mom ids name the caver element whose moment results apply at each
                        // end, the Shear ids the element whose shear results apply, and the Edge
                        // ids the section index inside that element. They are read only on the
                        // combined path. There a name missing from the map throws, and the catch
                        // below drops the element.
                        int idTopShear = 0;
                        int idTopMom = 0;
                        int idBottomShear = 0;
                        int idBottomMom = 0;
                        int toEdgeId = 0;
                        int boEdgeId = 0;
                        int tsEdgeId = 0;
                        int bsEdgeId = 0;

                        // current wall has values for cvx
                        if (paratia.cvx != null)
                        {
                            // An element without a cross-reference is skipped entirely.
                            if (xref == null)
                            {
                                continue;
                            }

                            // recupero indici
                            idTopShear = xref.IdTopShear;
                            idTopMom = xref.IdTopMom;
                            idBottomShear = xref.IdBottomShear;
                            idBottomMom = xref.IdBottomMom;
                            boEdgeId = xref.EdgeBottomMom;
                            tsEdgeId = xref.EdgeTopShear;
                            toEdgeId = xref.EdgeTopMom;
                            bsEdgeId = xref.EdgeBottomShear;

                            // get factors
                            tmf = xref.TopMomFactor;
                            bmf = xref.BottomMomfactor;
                            tsf = xref.TopShearFactor;
                            bsf = xref.BottomShearFactor;
                        }

                        // The loop visits every check, but only the one chosen by the limit state
                        // is processed.
                        for (int i = 0; i < caver.check.Length; i++)
                        {
                            if (i == resultIndexToConsider)
                            {
                                // Recupero elemento del joint
                                caverCheckElement resultElement = null;
                                // A result found directly by element id uses the ordinary path.
                                // Otherwise the combined-wall path pulls moment and shear from the
                                // cross-referenced elements.
                                if (combinedWallResult.ContainsKey(i) && combinedWallResult[i].ContainsKey(element.Id))
                                {
                                    // OrganizeCaverResults keyed the map by caver element name.
                                    // This direct lookup therefore succeeds only when the wall
                                    // element's Id equals a caver element name in the chosen
                                    // check.
                                    resultElement = combinedWallResult[i][element.Id];
                                }

                                // non combined walls populate results
                                if (resultElement != null)
                                {
                                    // Cicla sezioni del joint
                                    for (int j = 0; j < 2; j++)
                                    {
                                        // j 0 stands for the top end and j 1 for the bottom end.
                                        // An end whose section is null adds nothing, so one
                                        // element yields zero, one or two pairs.
                                        if ((j == 0 && element.TopSection != null) || (j == 1 && element.BottomSection != null))
                                        {
                                            // Recupero definizione della sezione
                                            double quota = j == 0 ? element.TopQuota : element.BottomQuota;

                                            // Recupera risultato per questo joint iterato
                                            if (resultElement.section != null)
                                            {
                                                caverCheckElementSection caverSection = null;
                                                // When the engine returns two sections, they are the
                                                // top and the bottom. With any other count, the
                                                // first one serves both ends.
                                                if (resultElement.section.GetLength(0) == 2)
                                                {
                                                    caverSection = resultElement.section[j];
                                                }
                                                else
                                                {
                                                    caverSection = resultElement.section[0];
                                                }

                                                // A new result object is built for every load case
                                                // whose number matches. If two load cases share the
                                                // number, both are stored as separate pairs at the
                                                // same quota, and both feed the maxima.
                                                CaverResultByWallElementDesignAssumptionStageElement caverResultElement = null;
                                                for (int k = 0; k < caverSection.load_case.Length; k++)
                                                {
                                                    // Only the load case whose number equals the design
                                                    // assumption index is kept.
                                                    if (caverSection.load_case[k].number == designAssumptionIndex)
                                                    {
                                                        // ElementIndex records the caver element name, not
                                                        // the wall element id. Reinforcement name and type
                                                        // are trimmed. The trimmed ReinforcementName later
                                                        // serves as the key into ParatiaSectionMapping and
                                                        // as the value compared with the section argument of
                                                        // GetAxialAndMomentResult.
                                                        caverResultElement = new CaverResultByWallElementDesignAssumptionStageElement
                                                        {
                                                            ElementIndex = resultElement.name,
                                                            Number = caverSection.number,
                                                            Position = caverSection.position,
                                                            ReinforcementName = caverSection.reinforcement.name.Trim(),
                                                            Type = caverSection.type.Trim(),
                                                            LoadCaseNumber = caverSection.load_case[k].number,
                                                            RatioShearList = new List<CaverRatioShear>()
                                                        };

                                                        // When a load case has no Items, the pair is still
                                                        // added below, with Capacity and RatioMoment left
                                                        // unset and an empty shear list.
                                                        if (caverSection.load_case[k].Items != null)
                                                        {
                                                            // These are the per-direction shear capacities,
                                                            // split by section and check type. They are combined
                                                            // into ShearCapacity after the loop.
                                                            float? capacityDir3TmpConcreteOnly = null;
                                                            float? capacityDir3TmpConcrete = null;
                                                            float? capacityDir3TmpStirrup = null;
                                                            caverCheckElementSectionLoad_caseReport report = null;
                                                            // The report is located first, so that it can be
                                                            // attached whichever order the items come in.
                                                            for (int l = 0; l < caverSection.load_case[k].Items.Length; l++)
                                                            {
                                                                // The search stops at the first report item. If the
                                                                // load case has none, report stays null, and the
                                                                // safety, crack and shear texts below are simply not
                                                                // attached.
                                                                report = caverSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseReport;
                                                                if (report != null)
                                                                {
                                                                    break;
                                                                }
                                                            }

                                                            for (int l = 0; l < caverSection.load_case[k].Items.Length; l++)
                                                            {
                                                                // Report items are skipped in this second pass
                                                                // because the search above already handled them.
                                                                // Every other item is tried as a capacity, then as a
                                                                // ratio moment, then as a ratio shear. Any other
                                                                // item type is ignored.
                                                                if (!(caverSection.load_case[k].Items[l] is caverCheckElementSectionLoad_caseReport))
                                                                {
                                                                    caverCheckElementSectionLoad_caseCapacity capacity = caverSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseCapacity;
                                                                    if (capacity != null)
                                                                    {
                                                                        // A later capacity item replaces the Capacity built
                                                                        // from an earlier one, so Dir2, Dir3, Torsion, My
                                                                        // and Mz come from the last capacity item of the
                                                                        // load case. Dir2 and Dir3 use the force-per-length
                                                                        // factor, and the other three use the force factor.
                                                                        // Dir3 keeps the undivided value; only ShearCapacity
                                                                        // gets the spacing division.
                                                                        caverResultElement.Capacity = new CaverCapacity
                                                                        {
                                                                            Dir2 = (capacity.dir_2 * cvtStressLengthSquared),
                                                                            Dir3 = (capacity.dir_3 * cvtStressLengthSquared),
                                                                            Torsion = (capacity.torsion * cvtStressForceLengthSquared),
                                                                            My = (capacity.My * cvtStressForceLengthSquared),
                                                                            Mz = (capacity.Mz * cvtStressForceLengthSquared)
                                                                        };
                                                                        // The section_type and check_type strings are
                                                                        // compared exactly, including case and underscores.
                                                                        // Any other spelling leaves all three temporaries
                                                                        // null, and ShearCapacity is then not assigned.
                                                                        if (capacity.section_type == "concrete only")
                                                                        {
                                                                            capacityDir3TmpConcreteOnly = capacity.dir_3 * cvtStressLengthSquared;

                                                                            // Example: a dir_3 of 300, with a force-per-length
                                                                            // factor of 1 and a spacing ratio of 2.5, gives 120.
                                                                            // For solid sections the ratio is exactly 1, and the
                                                                            // value is kept as converted.
                                                                            if (spacing != 1)
                                                                            {
                                                                                capacityDir3TmpConcreteOnly = capacityDir3TmpConcreteOnly / (float)spacing;
                                                                            }
                                                                        }
                                                                        else if (capacity.section_type == "concrete_and_stirrup")
                                                                        {
                                                                            if (capacity.check_type == "concrete")
                                                                            {
                                                                                capacityDir3TmpConcrete = capacity.dir_3 * cvtStressLengthSquared;

                                                                                if (spacing != 1)
                                                                                {
                                                                                    capacityDir3TmpConcrete = capacityDir3TmpConcrete / (float)spacing;
                                                                                }
                                                                            }
                                                                            else if (capacity.check_type == "stirrups")
                                                                            {
                                                                                capacityDir3TmpStirrup = capacity.dir_3 * cvtStressLengthSquared;

                                                                                if (spacing != 1)
                                                                                {
                                                                                    capacityDir3TmpStirrup = capacityDir3TmpStirrup / (float)spacing;
                                                                                }
                                                                            }
                                                                        }

                                                                        // Only My is scaled per unit width here. Dir2, Dir3,
                                                                        // Torsion and Mz keep their undivided converted
                                                                        // values.
                                                                        if (spacing != 1)
                                                                        {
                                                                            caverResultElement.Capacity.My = caverResultElement.Capacity.My / (float)spacing;
                                                                        }

                                                                        // The moment capacity maximum is updated after My
                                                                        // is divided by spacing, as in the combined path.
                                                                        _caverResultMomentCapacityMax.GetByWall(wallElementId).GetByDesignAssumption(designAssumptionId).Update(caverResultElement.Capacity.My);
                                                                    }
                                                                    else
                                                                    {
                                                                        // A later ratio-moment item replaces an earlier one.
                                                                        // The safety ratios are stored as read, and the
                                                                        // torsion rebar area and stirrup areas are scaled by
                                                                        // crAreaCoeff. Crack width is scaled by
                                                                        // crWidthCoeff, Bending2 by the force factor and
                                                                        // Axial by the force-per-length factor.
                                                                        caverCheckElementSectionLoad_caseRatio_moment moment = caverSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseRatio_moment;
                                                                        if (moment != null)
                                                                        {
                                                                            caverResultElement.RatioMoment = new CaverRatioMoment
                                                                            {
                                                                                AreaForTorsion = (moment.rebar_area_required_for_torsion * crAreaCoeff),
                                                                                Safety = moment.saf,
                                                                                SafetyConcrete = moment.saf_concrete,
                                                                                SafetyRebar = moment.saf_rebar,
                                                                                StirrAreaDir2 = (moment.stirrups_area_dir_2_for_shear_and_torsion * crAreaCoeff),
                                                                                StirrAreaDir3 = (moment.stirrups_area_dir_3_for_shear_and_torsion * crAreaCoeff),
                                                                                CrackWidth = (moment.crack_width * crWidthCoeff),
                                                                                Bending2 = (moment.bending2 * cvtStressForceLengthSquared),
                                                                                Axial = (moment.axial * cvtStressLengthSquared)
                                                                            };

                                                                            if (report != null)
                                                                            {
                                                                                caverResultElement.RatioMoment.SafetyReport = report.saf;
                                                                                caverResultElement.RatioMoment.CrackWidthReport = report.crack;
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            caverCheckElementSectionLoad_caseRatio_shear shear = caverSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseRatio_shear;
                                                                            if (shear != null)
                                                                            {
                                                                                // Shear ratios are stored as read, with no unit
                                                                                // conversion, and in item order. Readers use the
                                                                                // entry at index 1 whenever two or more exist, so
                                                                                // the order of the shear items in the load case
                                                                                // decides which one counts.
                                                                                CaverRatioShear item = new CaverRatioShear
                                                                                {
                                                                                    ShearDir2 = shear.shear_dir_2,
                                                                                    ShearDir3 = shear.shear_dir_3,
                                                                                    Torsion = shear.torsion
                                                                                };
                                                                                caverResultElement.RatioShearList.Add(item);

                                                                                if (report != null)
                                                                                {
                                                                                    caverResultElement.RatioShearList.Last().Report = report.shear;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            // Capacity is null when the load case held no
                                                            // capacity item. ShearCapacity is then not computed,
                                                            // and the shear maximum is not updated for this
                                                            // result.
                                                            if (caverResultElement.Capacity != null)
                                                            {
                                                                // Concrete-only capacity is used unless both the
                                                                // concrete and the stirrup checks are present. When
                                                                // both are present, the smaller of the two governs.
                                                                if (!capacityDir3TmpConcrete.HasValue || !capacityDir3TmpStirrup.HasValue)
                                                                {
                                                                    // Examples: concrete 150 with stirrup 120 gives 120
                                                                    // in the check below. Concrete 150 alone, with a
                                                                    // concrete-only value of 90, gives 90. Concrete 150
                                                                    // alone, without a concrete-only value, leaves
                                                                    // ShearCapacity untouched.
                                                                    if (capacityDir3TmpConcreteOnly.HasValue)
                                                                    {
                                                                        caverResultElement.Capacity.ShearCapacity = capacityDir3TmpConcreteOnly.Value;
                                                                    }
                                                                }

                                                                if (capacityDir3TmpConcrete.HasValue && capacityDir3TmpStirrup.HasValue)
                                                                {
                                                                    caverResultElement.Capacity.ShearCapacity = Math.Min(capacityDir3TmpConcrete.Value, capacityDir3TmpStirrup.Value);
                                                                }

                                                                // Aggiorna risultati
                                                                _caverResultShearCapacityMax.GetByWall(wallElementId).GetByDesignAssumption(designAssumptionId).Update(caverResultElement.Capacity.ShearCapacity);
                                                            }
                                                        }

                                                        // The stage list is created when the first result
                                                        // for that stage is stored. A stage where no load
                                                        // case matched keeps a null Result, which the
                                                        // getters treat as having no data.
                                                        if (_caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                                        {
                                                            _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<ZValueCaverPair>();
                                                        }

                                                        // Aggiunge risultato
                                                        ZValueCaverPair zValuePair = new ZValueCaverPair(quota, caverResultElement);
                                                        // The stirrups update that follows uses the trimmed
                                                        // reinforcement name as a key of
                                                        // ParatiaSectionMapping, so every reinforcement name
                                                        // reaching this point needs an entry there.
                                                        // Otherwise the dictionary indexer throws
                                                        // KeyNotFoundException, which is not caught on this
                                                        // path.
                                                        _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result.Add(zValuePair);

                                                        // Aggiorna risultati
                                                        _caverResultStirrupsAreaMax.GetByDesignAssumption(designAssumptionId).GetBySection(ParatiaSectionMapping[caverResultElement.ReinforcementName]).Update(caverResultElement.RatioMoment.StirrAreaDir3);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // populate results for combined walls in case result element is null
                                    try
                                    {
                                        // Cicla joint per il palo corrente (1 top et 1 bottom)
                                        for (int j = 0; j < 2; j++)
                                        {
                                            // This uses the same end rule as the ordinary path.
                                            // The quota still comes from the wall's own element,
                                            // while all values come from the cross-referenced
                                            // caver elements.
                                            if ((j == 0 && element.TopSection != null) || (j == 1 && element.BottomSection != null))
                                            {
                                                // Recupero definizione della sezione
                                                double quota = j == 0 ? element.TopQuota : element.BottomQuota;

                                                // recupero elementi di momento e di taglio
                                                var caverSectionWallTop = combinedWallResult[i][j == 0 ? idTopMom : idBottomMom];
                                                // Moment values come from the element named by the
                                                // Mom id, and shear values from the one named by the
                                                // Shear id; these can be different caver elements. A
                                                // missing name throws KeyNotFoundException, which
                                                // the final catch discards. This element and its
                                                // remaining end then store nothing, while other
                                                // elements continue.
                                                var caverSectionWallTopShear = combinedWallResult[i][j == 0 ? idTopShear : idBottomShear];

                                                // recupero moltiplicatori
                                                double momentFactor = j == 0 ? tmf : bmf;
                                                // momentFactor multiplies the safeties, crack width,
                                                // Bending2 and Axial below, and shearFactor
                                                // multiplies the three shear values. Example: a saf
                                                // of 0.8 with a momentFactor of 1.25 is stored as
                                                // 1.0.
                                                double shearFactor = j == 0 ? tsf : bsf;

                                                // Recupera risultato per questo joint iterato
                                                caverCheckElementSection caverSection = caverSectionWallTop.section[j == 0 ? toEdgeId : boEdgeId];
                                                // The Edge ids index straight into each element's
                                                // section array. The ordinary path instead chooses
                                                // index 0 or j from the array's length.
                                                caverCheckElementSection caverSectionShear = caverSectionWallTopShear.section[j == 0 ? tsEdgeId : bsEdgeId];

                                                CaverResultByWallElementDesignAssumptionStageElement caverResultElement = null;
                                                for (int k = 0; k < caverSection.load_case.Length; k++)
                                                {
                                                    if (caverSection.load_case[k].number == designAssumptionIndex)
                                                    {
                                                        // ElementIndex records the moment element's name.
                                                        // Number, Position, reinforcement and type all come
                                                        // from the moment section, not from the shear
                                                        // section.
                                                        caverResultElement = new CaverResultByWallElementDesignAssumptionStageElement
                                                        {
                                                            ElementIndex = caverSectionWallTop.name,
                                                            Number = caverSection.number,
                                                            Position = caverSection.position,
                                                            ReinforcementName = caverSection.reinforcement.name.Trim(),
                                                            Type = caverSection.type.Trim(),
                                                            LoadCaseNumber = caverSection.load_case[k].number,
                                                            RatioShearList = new List<CaverRatioShear>()
                                                        };

                                                        if (caverSection.load_case[k].Items != null)
                                                        {
                                                            float? capacityDir3TmpConcreteOnly = null;
                                                            float? capacityDir3TmpConcrete = null;
                                                            float? capacityDir3TmpStirrup = null;

                                                            // check if section has report
                                                            caverCheckElementSectionLoad_caseReport report = null;
                                                            // Only the moment section is searched for a report,
                                                            // so the shear report text attached below also comes
                                                            // from the moment section's report.
                                                            for (int l = 0; l < caverSection.load_case[k].Items.Length; l++)
                                                            {
                                                                report = caverSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseReport;
                                                                if (report != null)
                                                                {
                                                                    break;
                                                                }
                                                            }

                                                            for (int l = 0; l < caverSection.load_case[k].Items.Length; l++)
                                                            {
                                                                // Capacity and ratio-moment items come only from the
                                                                // moment section. The shear section is consulted
                                                                // only at positions where the moment section holds
                                                                // something else.
                                                                if (!(caverSection.load_case[k].Items[l] is caverCheckElementSectionLoad_caseReport))
                                                                {
                                                                    caverCheckElementSectionLoad_caseCapacity capacity = caverSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseCapacity;
                                                                    if (capacity != null)
                                                                    {
                                                                        // Capacity comes from the moment section and is
                                                                        // converted as on the ordinary path. It is not
                                                                        // multiplied by momentFactor.
                                                                        caverResultElement.Capacity = new CaverCapacity
                                                                        {
                                                                            Dir2 = (capacity.dir_2 * cvtStressLengthSquared),
                                                                            Dir3 = (capacity.dir_3 * cvtStressLengthSquared),
                                                                            Torsion = (capacity.torsion * cvtStressForceLengthSquared),
                                                                            My = (capacity.My * cvtStressForceLengthSquared),
                                                                            Mz = (capacity.Mz * cvtStressForceLengthSquared)
                                                                        };

                                                                        if (spacing != 1)
                                                                        {
                                                                            caverResultElement.Capacity.My = caverResultElement.Capacity.My / (float)spacing;
                                                                        }

                                                                        // Each capacity item in the load case sends its
                                                                        // spacing-divided My to Update as soon as it is
                                                                        // read, not only the last one. The ordinary path
                                                                        // does the same.
                                                                        _caverResultMomentCapacityMax.GetByWall(wallElementId).GetByDesignAssumption(designAssumptionId).Update(caverResultElement.Capacity.My);

                                                                        if (capacity.section_type == "concrete only")
                                                                        {
                                                                            capacityDir3TmpConcreteOnly = capacity.dir_3 * cvtStressLengthSquared;

                                                                            if (spacing != 1)
                                                                            {
                                                                                capacityDir3TmpConcreteOnly = capacityDir3TmpConcreteOnly / (float)spacing;
                                                                            }
                                                                        }
                                                                        else if (capacity.section_type == "concrete_and_stirrup")
                                                                        {
                                                                            if (capacity.check_type == "concrete")
                                                                            {
                                                                                capacityDir3TmpConcrete = capacity.dir_3 * cvtStressLengthSquared;

                                                                                if (spacing != 1)
                                                                                {
                                                                                    capacityDir3TmpConcrete = capacityDir3TmpConcrete / (float)spacing;
                                                                                }
                                                                            }
                                                                            else if (capacity.check_type == "stirrups")
                                                                            {
                                                                                capacityDir3TmpStirrup = capacity.dir_3 * cvtStressLengthSquared;

                                                                                if (spacing != 1)
                                                                                {
                                                                                    capacityDir3TmpStirrup = capacityDir3TmpStirrup / (float)spacing;
                                                                                }
                                                                            }
                                                                        }

                                                                    }
                                                                    else
                                                                    {
                                                                        caverCheckElementSectionLoad_caseRatio_moment moment = caverSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseRatio_moment;
                                                                        if (moment != null)
                                                                        {
                                                                            // Unlike the ordinary path, the safeties, crack
                                                                            // width, Bending2 and Axial are multiplied by
                                                                            // momentFactor, while the torsion rebar area and the
                                                                            // stirrup areas are not. Example: a crack_width of
                                                                            // 0.2, with crWidthCoeff 1 and momentFactor 1.5,
                                                                            // gives 0.3.
                                                                            caverResultElement.RatioMoment = new CaverRatioMoment
                                                                            {
                                                                                AreaForTorsion = (((moment.rebar_area_required_for_torsion * crAreaCoeff))),
                                                                                Safety = (moment.saf * (float)momentFactor),
                                                                                SafetyConcrete = (moment.saf_concrete * (float)momentFactor),
                                                                                SafetyRebar = (moment.saf_rebar * (float)momentFactor),
                                                                                StirrAreaDir2 = (((moment.stirrups_area_dir_2_for_shear_and_torsion * crAreaCoeff))),
                                                                                StirrAreaDir3 = (((moment.stirrups_area_dir_3_for_shear_and_torsion * crAreaCoeff))),
                                                                                CrackWidth = ((moment.crack_width * crWidthCoeff) * (float)momentFactor),
                                                                                Bending2 = (((moment.bending2 * (float)momentFactor) * (float)cvtStressForceLengthSquared)),
                                                                                Axial = (((moment.axial * (float)momentFactor) * cvtStressLengthSquared))
                                                                            };

                                                                            if (report != null)
                                                                            {
                                                                                caverResultElement.RatioMoment.SafetyReport = report.saf;
                                                                                caverResultElement.RatioMoment.CrackWidthReport = report.crack;
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // The shear is read from the shear section at the
                                                                            // same load-case and item indices as the moment
                                                                            // section. This assumes their layouts line up.
                                                                            caverCheckElementSectionLoad_caseRatio_shear shear = caverSectionShear.load_case[k].Items[l] as caverCheckElementSectionLoad_caseRatio_shear;
                                                                            // Shear values are multiplied by shearFactor; for
                                                                            // example, 0.6 with a factor of 2 gives 1.2. If the
                                                                            // shear section has fewer load cases or items than
                                                                            // the moment section, the indexing throws and the
                                                                            // catch discards the element.
                                                                            if (shear != null)
                                                                            {
                                                                                CaverRatioShear item = new CaverRatioShear
                                                                                {
                                                                                    ShearDir2 = ((float)shearFactor * shear.shear_dir_2),
                                                                                    ShearDir3 = ((float)shearFactor * shear.shear_dir_3),
                                                                                    Torsion = ((float)shearFactor * shear.torsion)
                                                                                };
                                                                                caverResultElement.RatioShearList.Add(item);

                                                                                if (report != null)
                                                                                {
                                                                                    caverResultElement.RatioShearList.Last().Report = report.shear;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }

                                                            if (caverResultElement.Capacity != null)
                                                            {
                                                                if (!capacityDir3TmpConcrete.HasValue || !capacityDir3TmpStirrup.HasValue)
                                                                {
                                                                    if (capacityDir3TmpConcreteOnly.HasValue)
                                                                    {
                                                                        // As in the ordinary path, moment capacity here is
                                                                        // divided by spacing before the maximum is updated.
                                                                        caverResultElement.Capacity.ShearCapacity = (float)capacityDir3TmpConcreteOnly;
                                                                    }
                                                                }

                                                                if (capacityDir3TmpConcrete.HasValue && capacityDir3TmpStirrup.HasValue)
                                                                {
                                                                    caverResultElement.Capacity.ShearCapacity = Math.Min((float)capacityDir3TmpConcrete, (float)capacityDir3TmpStirrup);
                                                                }

                                                                // Aggiorna risultati
                                                                _caverResultShearCapacityMax.GetByWall(wallElementId).GetByDesignAssumption(designAssumptionId).Update(caverResultElement.Capacity.ShearCapacity);
                                                            }
                                                        }

                                                        if (_caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                                        {
                                                            _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<ZValueCaverPair>();
                                                        }

                                                        // Aggiunge risultato
                                                        ZValueCaverPair zValuePair = new ZValueCaverPair(quota, caverResultElement);
                                                        // Combined results go into the same stage list,
                                                        // under the same wall id, as ordinary ones. The
                                                        // choice between the two paths is made per element,
                                                        // so one wall can mix both.
                                                        _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result.Add(zValuePair);

                                                        // Aggiorna risultati
                                                        _caverResultStirrupsAreaMax.GetByDesignAssumption(designAssumptionId).GetBySection(ParatiaSectionMapping[caverResultElement.ReinforcementName]).Update(caverResultElement.RatioMoment.StirrAreaDir3);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (System.Exception) { }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Popola tutti i risultati per waler da caver.
        /// </summary>
        /// <param name="caver">Risultati caver.</param>
        /// <param name="walerList">Risultati waler da elaborare.</param>            
        public void PopulateWaler(caver caver, List<WalerForVerification> walerList, Dictionary<string, string> WalerSectionMapping)
        {
            // Unlike Populate, nothing is cleared first, so waler results are added to what is
            // already stored and are removed only by the next Populate. A null caver, or one
            // without checks, leaves the state unchanged.
            if (caver != null && caver.check != null)
            {
                // Organizza risultati caver
                Dictionary<int, Dictionary<int, caverCheckElement>> combinedWallResult = OrganizeCaverResults(caver.check);

                // Recupero fattori di conversione                
                float cvtForceLength = (float)ParatiePlusModel.Model.UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(1), ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
                float cvtStressForceLengthSquared = (float)ParatiePlusModel.Model.UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalForce(1), ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K, ParatiePlusModel.Model.Environment.CurrentUomSystem).Value;
                // These are the same conversions as in Populate. Walers have no spacing step, so
                // no capacity below is divided.
                float cvtStressLengthSquared = cvtStressForceLengthSquared / cvtForceLength;

                // Recupero fattore di conversione per area di staffe
                float crAreaCoeff = 1f;
                float crWidthCoeff = 1f;
                VerificationUtils.getStirrupsAreaCrackWidthCoefficient(cvtForceLength, ref crAreaCoeff, ref crWidthCoeff);

                foreach (WalerForVerification waler in walerList)
                {
                    // waler.Id is the storage key used in place of the wall element id. CaverId is
                    // the caver element name to look up, and the two need not be equal.
                    int wallElementId = waler.Id;
                    int caverId = waler.CaverId;
                    int stageId = waler.Stage.Id;
                    int designAssumptionId = waler.DesignAssumptionId;
                    int designAssumptionIndex = waler.DesignAssumptionIndex;

                    // Recupero indice di risultato considerato per design assumption
                    int resultIndexToConsider = GetResultIndexToConsider(waler.Stage, designAssumptionId);

                    // A waler whose limit state is unknown gets no results.
                    if (resultIndexToConsider >= 0)
                    {
                        // Here every check is looked up, and the limit-state test follows the
                        // lookup, so only the check at resultIndexToConsider stores anything. An
                        // index past the end of the array stores nothing.
                        for (int i = 0; i < caver.check.Length; i++)
                        {
                            // Recupero elemento caver
                            caverCheckElement resultElement = null;
                            if (combinedWallResult.ContainsKey(i) && combinedWallResult[i].ContainsKey(caverId))
                            {
                                resultElement = combinedWallResult[i][caverId];
                            }

                            if (resultElement != null && i == resultIndexToConsider)
                            {
                                // Cicla le 11 sezioni di verifica
                                for (int j = 0; j < 11; j++)
                                {
                                    // Sections are read by position from 0 to 10, so the caver
                                    // element needs at least 11 sections. With fewer,
                                    // IndexOutOfRangeException is thrown, and nothing in this
                                    // method catches it.
                                    caverCheckElementSection resultSection = resultElement.section[j];
                                    for (int k = 0; k < resultSection.load_case.Length; k++)
                                    {
                                        if (resultSection.load_case[k].number == designAssumptionIndex)
                                        {
                                            // Each section contributes one result for every load
                                            // case whose number equals designAssumptionIndex, and
                                            // results are stored in section order.
                                            CaverResultByWallElementDesignAssumptionStageElement caverResultElement = new CaverResultByWallElementDesignAssumptionStageElement
                                            {
                                                ElementIndex = resultElement.name,
                                                Number = resultSection.number,
                                                Position = resultSection.position,
                                                ReinforcementName = resultSection.reinforcement.name.Trim(),
                                                Type = resultSection.type.Trim(),
                                                LoadCaseNumber = resultSection.load_case[k].number,
                                                RatioShearList = new List<CaverRatioShear>()
                                            };

                                            if (resultSection.load_case[k].Items != null)
                                            {
                                                float? capacityDir3TmpConcreteOnly = null;
                                                float? capacityDir3TmpConcrete = null;
                                                float? capacityDir3TmpStirrup = null;
                                                caverCheckElementSectionLoad_caseReport report = null;
                                                for (int l = 0; l < resultSection.load_case[k].Items.Length; l++)
                                                {
                                                    report = resultSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseReport;
                                                    if (report != null)
                                                    {
                                                        break;
                                                    }
                                                }

                                                for (int l = 0; l < resultSection.load_case[k].Items.Length; l++)
                                                {
                                                    if (!(resultSection.load_case[k].Items[l] is caverCheckElementSectionLoad_caseReport))
                                                    {
                                                        caverCheckElementSectionLoad_caseCapacity capacity = resultSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseCapacity;
                                                        if (capacity != null)
                                                        {
                                                            // Capacity is converted as on the wall paths but is
                                                            // never divided. The moment maximum is updated for
                                                            // each capacity item before its section and check
                                                            // types are tested.
                                                            caverResultElement.Capacity = new CaverCapacity
                                                            {
                                                                Dir2 = (capacity.dir_2 * cvtStressLengthSquared),
                                                                Dir3 = (capacity.dir_3 * cvtStressLengthSquared),
                                                                Torsion = (capacity.torsion * cvtStressForceLengthSquared),
                                                                My = (capacity.My * cvtStressForceLengthSquared),
                                                                Mz = (capacity.Mz * cvtStressForceLengthSquared)
                                                            };
                                                            // The waler maximum stores the converted My,
                                                            // as in the wall paths.
                                                            _caverResultMomentCapacityMax.GetByWall(wallElementId).GetByDesignAssumption(designAssumptionId).Update(caverResultElement.Capacity.My);

                                                            if (capacity.section_type == "concrete only")
                                                            {
                                                                capacityDir3TmpConcreteOnly = capacity.dir_3 * cvtStressLengthSquared;
                                                            }
                                                            else if (capacity.section_type == "concrete_and_stirrup")
                                                            {
                                                                if (capacity.check_type == "concrete")
                                                                {
                                                                    capacityDir3TmpConcrete = capacity.dir_3 * cvtStressLengthSquared;
                                                                }
                                                                else if (capacity.check_type == "stirrups")
                                                                {
                                                                    capacityDir3TmpStirrup = capacity.dir_3 * cvtStressLengthSquared;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            caverCheckElementSectionLoad_caseRatio_moment moment = resultSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseRatio_moment;
                                                            if (moment != null)
                                                            {
                                                                // Axial is not assigned on this path. Waler points
                                                                // therefore keep whatever a new CaverRatioMoment
                                                                // holds there, and GetAxialAndMomentResult returns
                                                                // that value for them.
                                                                caverResultElement.RatioMoment = new CaverRatioMoment
                                                                {
                                                                    AreaForTorsion = (moment.rebar_area_required_for_torsion * crAreaCoeff),
                                                                    Safety = moment.saf,
                                                                    SafetyConcrete = moment.saf_concrete,
                                                                    SafetyRebar = moment.saf_rebar,
                                                                    StirrAreaDir2 = (moment.stirrups_area_dir_2_for_shear_and_torsion * crAreaCoeff),
                                                                    StirrAreaDir3 = (moment.stirrups_area_dir_3_for_shear_and_torsion * crAreaCoeff),
                                                                    CrackWidth = (moment.crack_width * crWidthCoeff),
                                                                    Bending2 = (moment.bending2 * cvtStressForceLengthSquared)
                                                                };

                                                                if (report != null)
                                                                {
                                                                    caverResultElement.RatioMoment.SafetyReport = report.saf;
                                                                    caverResultElement.RatioMoment.CrackWidthReport = report.crack;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                caverCheckElementSectionLoad_caseRatio_shear shear = resultSection.load_case[k].Items[l] as caverCheckElementSectionLoad_caseRatio_shear;
                                                                if (shear != null)
                                                                {
                                                                    CaverRatioShear item = new CaverRatioShear
                                                                    {
                                                                        ShearDir2 = shear.shear_dir_2,
                                                                        ShearDir3 = shear.shear_dir_3,
                                                                        Torsion = shear.torsion
                                                                    };
                                                                    caverResultElement.RatioShearList.Add(item);

                                                                    if (report != null)
                                                                    {
                                                                        caverResultElement.RatioShearList.Last().Report = report.shear;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                if (caverResultElement.Capacity != null)
                                                {
                                                    if (!capacityDir3TmpConcrete.HasValue || !capacityDir3TmpStirrup.HasValue)
                                                    {
                                                        if (capacityDir3TmpConcreteOnly.HasValue)
                                                        {
                                                            // The temporary values are already converted, so
                                                            // they are used as they are.
                                                            caverResultElement.Capacity.ShearCapacity = capacityDir3TmpConcreteOnly.Value;
                                                        }
                                                    }

                                                    if (capacityDir3TmpConcrete.HasValue && capacityDir3TmpStirrup.HasValue)
                                                    {
                                                        caverResultElement.Capacity.ShearCapacity = Math.Min(capacityDir3TmpConcrete.Value, capacityDir3TmpStirrup.Value);
                                                    }

                                                    // Aggiorna risultati
                                                    _caverResultShearCapacityMax.GetByWall(wallElementId).GetByDesignAssumption(designAssumptionId).Update(caverResultElement.Capacity.ShearCapacity);
                                                }
                                            }

                                            if (_caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result == null)
                                            {
                                                _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result = new List<ZValueCaverPair>();
                                            }

                                            // Aggiunge risultato
                                            ZValueCaverPair zValuePair = new ZValueCaverPair(((caverResultElement.Position) * waler.Spacing.Value.Value), caverResultElement);
                                            // For walers, Z is Position times the waler spacing
                                            // rather than a quota; for example, position 0.5 with
                                            // spacing 3 gives Z 1.5. The stirrups update that
                                            // follows needs the trimmed reinforcement name to be a
                                            // key of WalerSectionMapping.
                                            _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result.Add(zValuePair);

                                            // Aggiorna risultati
                                            _caverResultStirrupsAreaMax.GetByDesignAssumption(designAssumptionId).GetBySection(WalerSectionMapping[caverResultElement.ReinforcementName]).Update(caverResultElement.RatioMoment.StirrAreaDir3);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Organizza i risutati di Caver per verifica dei pali
        /// </summary>
        /// <param name="caverCheckArray">Risultati da elaborare.</param>
        private Dictionary<int, Dictionary<int, caverCheckElement>> OrganizeCaverResults(caverCheck[] caverCheckArray)
        {
            // This map is keyed by check index and then by element name. Elements whose name
            // exceeds CombinedWallOffset are shooting copies. They are merged into their base
            // element and never added as keys themselves.
            Dictionary<int, Dictionary<int, caverCheckElement>> combinedWallResult = new Dictionary<int, Dictionary<int, caverCheckElement>>();

            int shootingIndex = 0;
            for (int i = 0; i < caverCheckArray.Length; i++)
            {
                // Every check index gets an entry, even one with no elements. Callers that test
                // ContainsKey(i) therefore fail only when the element name is missing.
                combinedWallResult.Add(i, new Dictionary<int, caverCheckElement>());
                shootingIndex = 0;
                // Elements are visited in array order, and a base element is added under its name
                // when reached. A copy found earlier has already written into that same base
                // object, so the merge does not depend on whether the base comes before or after
                // its copy, only on shootingIndex.
                for (int j = 0; j < caverCheckArray[i].element.Length; j++)
                {
                    caverCheckElement element = caverCheckArray[i].element[j];
                    // A shooting copy refers to the element named name minus CombinedWallOffset.
                    // The search starts at shootingIndex, so base elements are expected to appear
                    // in increasing order after earlier matches. Note that shootingIndex is
                    // reset at the start of each check.
                    if (element.name > HorizontalElement.CombinedWallOffset)
                    {
                        // Example: if the offset were 1000, a copy named 1003 would be merged into
                        // the element named 3.
                        int toCheckElementId = element.name - HorizontalElement.CombinedWallOffset;
                        caverCheckElement checkedElement = null;
                        // Example: bases 1 and 2 sit at positions 0 and 1, followed by copies for
                        // 2 and for 1. The copy for 2 finds base 2 at position 1 and moves
                        // shootingIndex to 2. The copy for 1 then searches from position 2, finds
                        // nothing, and its values are lost.
                        for (int k = shootingIndex; k < caverCheckArray[i].element.Length; k++)
                        {
                            if (caverCheckArray[i].element[k].name == toCheckElementId)
                            {
                                checkedElement = caverCheckArray[i].element[k];
                                shootingIndex = k + 1;
                                break;
                            }
                        }

                        // A copy whose base is not found is neither merged nor added to the map.
                        // Its results disappear from the map and, through the rebuild below, from
                        // the check array.
                        if (checkedElement != null)
                        {
                            // Sections and load cases are paired by position: copy section k with
                            // base section k, and load case l with load case l. The loops run over
                            // the copy's section count and the base's load-case count, so the
                            // other side needs at least as many, or the indexing throws.
                            for (int k = 0; k < element.section.Length; k++)
                            {
                                for (int l = 0; l < checkedElement.section[k].load_case.Length; l++)
                                {
                                    caverCheckElementSectionLoad_case checkElementLoadCase = checkedElement.section[k].load_case[l];
                                    caverCheckElementSectionLoad_case loadCase = element.section[k].load_case[l];
                                    // The load case with more items is kept on the base element.
                                    // This lets its Items hold every kind of entry that might be
                                    // copied over from the shorter case.
                                    if (checkElementLoadCase.Items.Length < loadCase.Items.Length)
                                    {
                                        // After the swap, the copy element holds the base's former
                                        // load case, so both elements' arrays change. The locals
                                        // are re-read so that checkElementLoadCase is again the
                                        // case on the base side.
                                        checkedElement.section[k].load_case[l] = loadCase;
                                        element.section[k].load_case[l] = checkElementLoadCase;
                                        checkElementLoadCase = checkedElement.section[k].load_case[l];
                                        loadCase = (element.section[k].load_case[l]);
                                    }

                                    // Only ratio-moment and ratio-shear items on the base side
                                    // drive the merge. Capacities and reports move only as
                                    // companions of a winning ratio.
                                    for (int m = 0; m < checkElementLoadCase.Items.Length; m++)
                                    {
                                        caverCheckElementSectionLoad_caseRatio_moment moment = checkElementLoadCase.Items[m] as caverCheckElementSectionLoad_caseRatio_moment;
                                        if (moment != null)
                                        {
                                            caverCheckElementSectionLoad_caseRatio_moment newMoment = null;
                                            // Only the first ratio-moment item of the copy's load
                                            // case is compared.
                                            for (int n = 0; n < loadCase.Items.Length; n++)
                                            {
                                                if (loadCase.Items[n] is caverCheckElementSectionLoad_caseRatio_moment)
                                                {
                                                    newMoment = (caverCheckElementSectionLoad_caseRatio_moment)loadCase.Items[n];
                                                    break;
                                                }
                                            }

                                            if (newMoment != null)
                                            {
                                                bool updateCaverResult = false;

                                                // per lo strato corrente si gestisce la sezione restituita con i fattori di maggiorazione
                                                if (moment.crack_widthSpecified)
                                                {
                                                    // When crack width was specified, the copy wins with
                                                    // a larger crack width, otherwise with a larger
                                                    // concrete safety, otherwise with a larger rebar
                                                    // safety; one test is enough. Example: equal crack
                                                    // widths of 0.2, with a concrete safety of 0.9 in
                                                    // the base and 1.1 in the copy, make the copy win.
                                                    if (newMoment.crack_width > moment.crack_width)
                                                    {
                                                        updateCaverResult = true;
                                                    }
                                                    else if (newMoment.saf_concrete > moment.saf_concrete)
                                                    {
                                                        updateCaverResult = true;
                                                    }
                                                    else if (newMoment.saf_rebar > moment.saf_rebar)
                                                    {
                                                        updateCaverResult = true;
                                                    }

                                                    if (updateCaverResult)
                                                    {
                                                        // The copy's ratio object replaces the base item in
                                                        // place. In this branch only the report's crack text
                                                        // is carried over; capacities and the safety text
                                                        // stay those of the base.
                                                        checkElementLoadCase.Items[m] = newMoment;

                                                        for (int n = 0; n < loadCase.Items.Length; n++)
                                                        {
                                                            if (loadCase.Items[n] is caverCheckElementSectionLoad_caseReport)
                                                            {
                                                                // When the two item arrays have equal lengths,
                                                                // positions correspond and index n is reused.
                                                                // Otherwise the first report in the base case is the
                                                                // one updated.
                                                                if (loadCase.Items.Length == checkElementLoadCase.Items.Length)
                                                                {
                                                                    ((caverCheckElementSectionLoad_caseReport)checkElementLoadCase.Items[n]).crack = ((caverCheckElementSectionLoad_caseReport)loadCase.Items[n]).crack;
                                                                }
                                                                else
                                                                {
                                                                    for (int o = 0; o < checkElementLoadCase.Items.Length; o++)
                                                                    {
                                                                        if (checkElementLoadCase.Items[o] is caverCheckElementSectionLoad_caseReport)
                                                                        {
                                                                            ((caverCheckElementSectionLoad_caseReport)checkElementLoadCase.Items[o]).crack = ((caverCheckElementSectionLoad_caseReport)loadCase.Items[n]).crack;
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                                // Only the first report of the copy is used.
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Without a crack width, only the overall safety
                                                    // decides. The capacity whose type matches the
                                                    // moment's check, and the report safety text, are
                                                    // copied along with it.
                                                    if (newMoment.saf > moment.saf)
                                                    {
                                                        checkElementLoadCase.Items[m] = newMoment;

                                                        for (int n = 0; n < loadCase.Items.Length; n++)
                                                        {
                                                            if (loadCase.Items[n] is caverCheckElementSectionLoad_caseCapacity)
                                                            {
                                                                // Capacities are matched by comparing their type
                                                                // with the moment's check value. The loop has no
                                                                // break, so every matching capacity of the copy is
                                                                // carried over. When the arrays differ in length,
                                                                // they all write into the first matching slot of the
                                                                // base, and the last one wins.
                                                                if (((caverCheckElementSectionLoad_caseCapacity)loadCase.Items[n]).type == newMoment.check)
                                                                {
                                                                    if (checkElementLoadCase.Items.Length == loadCase.Items.Length)
                                                                    {
                                                                        checkElementLoadCase.Items[n] = loadCase.Items[n];
                                                                    }
                                                                    else
                                                                    {
                                                                        for (int o = 0; o < checkElementLoadCase.Items.Length; o++)
                                                                        {
                                                                            if (checkElementLoadCase.Items[o] is caverCheckElementSectionLoad_caseCapacity && ((caverCheckElementSectionLoad_caseCapacity)checkElementLoadCase.Items[o]).type == newMoment.check)
                                                                            {
                                                                                checkElementLoadCase.Items[o] = loadCase.Items[n];
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else if (loadCase.Items[n] is caverCheckElementSectionLoad_caseReport)
                                                            {
                                                                // Unlike the crack branch, this loop does not stop
                                                                // at a report, so each report of the copy passes its
                                                                // safety text on in turn.
                                                                if (loadCase.Items.Length == checkElementLoadCase.Items.Length)
                                                                {
                                                                    ((caverCheckElementSectionLoad_caseReport)checkElementLoadCase.Items[n]).saf = ((caverCheckElementSectionLoad_caseReport)loadCase.Items[n]).saf;
                                                                }
                                                                else
                                                                {
                                                                    for (int o = 0; o < checkElementLoadCase.Items.Length; o++)
                                                                    {
                                                                        if (checkElementLoadCase.Items[o] is caverCheckElementSectionLoad_caseReport)
                                                                        {
                                                                            ((caverCheckElementSectionLoad_caseReport)checkElementLoadCase.Items[o]).saf = ((caverCheckElementSectionLoad_caseReport)loadCase.Items[n]).saf;
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Each ratio-shear item of the base is compared on its
                                            // own, against the first copy shear that has the same
                                            // check_type.
                                            caverCheckElementSectionLoad_caseRatio_shear shear = checkElementLoadCase.Items[m] as caverCheckElementSectionLoad_caseRatio_shear;
                                            if (shear != null)
                                            {
                                                caverCheckElementSectionLoad_caseRatio_shear newShear = null;
                                                for (int n = 0; n < loadCase.Items.Length; n++)
                                                {
                                                    if (loadCase.Items[n] is caverCheckElementSectionLoad_caseRatio_shear)
                                                    {
                                                        newShear = (caverCheckElementSectionLoad_caseRatio_shear)loadCase.Items[n];
                                                        // A shooting shear only counts if its check_type
                                                        // matches. Otherwise the search continues and
                                                        // newShear ends as null.
                                                        if (newShear.check_type == shear.check_type)
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            newShear = null;
                                                        }
                                                    }
                                                }

                                                if (newShear != null)
                                                {
                                                    // A larger dir-3 shear replaces the base shear,
                                                    // together with the capacity of the same section
                                                    // type and the report's shear text.
                                                    if (newShear.shear_dir_3 > shear.shear_dir_3)
                                                    {
                                                        checkElementLoadCase.Items[m] = newShear;

                                                        for (int n = 0; n < loadCase.Items.Length; n++)
                                                        {
                                                            if (loadCase.Items[n] is caverCheckElementSectionLoad_caseCapacity)
                                                            {
                                                                // A capacity follows the winning shear when its
                                                                // section_type matches the shear's section_type,
                                                                // whereas the moment branch matches on type against
                                                                // check. Example: a winning shear of section type
                                                                // concrete only brings the concrete only capacity
                                                                // with it.
                                                                if (((caverCheckElementSectionLoad_caseCapacity)loadCase.Items[n]).section_type == newShear.section_type)
                                                                {
                                                                    if (checkElementLoadCase.Items.Length == loadCase.Items.Length)
                                                                    {
                                                                        checkElementLoadCase.Items[n] = loadCase.Items[n];
                                                                    }
                                                                    else
                                                                    {
                                                                        for (int o = 0; o < checkElementLoadCase.Items.Length; o++)
                                                                        {
                                                                            if (checkElementLoadCase.Items[o] is caverCheckElementSectionLoad_caseCapacity && ((caverCheckElementSectionLoad_caseCapacity)checkElementLoadCase.Items[o]).section_type == newShear.section_type)
                                                                            {
                                                                                checkElementLoadCase.Items[o] = loadCase.Items[n];
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            else if (loadCase.Items[n] is caverCheckElementSectionLoad_caseReport)
                                                            {
                                                                // Only the report's shear text is carried over; its
                                                                // safety and crack texts stay unchanged.
                                                                if (loadCase.Items.Length == checkElementLoadCase.Items.Length)
                                                                {
                                                                    ((caverCheckElementSectionLoad_caseReport)checkElementLoadCase.Items[n]).shear = ((caverCheckElementSectionLoad_caseReport)loadCase.Items[n]).shear;
                                                                }
                                                                else
                                                                {
                                                                    for (int o = 0; o < checkElementLoadCase.Items.Length; o++)
                                                                    {
                                                                        if (checkElementLoadCase.Items[o] is caverCheckElementSectionLoad_caseReport)
                                                                        {
                                                                            ((caverCheckElementSectionLoad_caseReport)checkElementLoadCase.Items[o]).shear = ((caverCheckElementSectionLoad_caseReport)loadCase.Items[n]).shear;
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // If two elements share a name, Add throws.
                        combinedWallResult[i].Add(element.name, element);
                    }
                }

                // The shooting copies are stripped out of the check array itself, so the caller's
                // caver object is modified. Order follows the dictionary's enumeration.
                if (combinedWallResult[i].Count < caverCheckArray[i].element.Length)
                {
                    // After this rebuild, the caller's caver.check holds only base elements, and
                    // those carry the merged load cases. A second call with the same caver object
                    // therefore finds no copies and merges nothing more.
                    caverCheckElement[] elements = new caverCheckElement[combinedWallResult[i].Count];
                    Dictionary<int, caverCheckElement> elementsById = combinedWallResult[i];
                    for (int k = 0; k < elementsById.Count; k++)
                    {
                        elements[k] = elementsById.Values.ElementAt(k);
                    }
                    caverCheckArray[i].element = elements;
                }
            }

            // The returned map holds the base element objects themselves, so both populate methods
            // read the merged values through it.
            return combinedWallResult;
        }

        /// <summary>
        /// Gets the axial and moment result of the wall and stage defined.
        /// </summary>
        /// <param name="wallElementId">Id of the wall.</param>
        /// <param name="stageId">Id of the stage.</param>        
        /// <returns>Lista dei risultati.</returns>
        public List<Tuple<double, double>> GetAxialAndMomentResult(int wallElementId, int stageId, int designAssumptionId, string section)
        {
            // pairValues is returned even when nothing is found, so the caller gets an empty list
            // and never null.
            List<ZValueCaverPair> result = null;
            List<Tuple<double, double>> pairValues = new List<Tuple<double, double>>();

            // Recupera risultati
            try
            {
                // Any exception in the lookup chain is swallowed and treated as no results.
                result = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception) { }

            // Se risultati esistono crea lista di risultati
            if (result != null)
            {
                // Only pairs whose trimmed reinforcement name equals section exactly are kept, in
                // stored order, each as (Axial, Bending2). Example: a point with Axial -120 and
                // Bending2 45 becomes the tuple (-120, 45).
                foreach (var zValuePair in result)
                {
                    // Points with zero bending are left out of the axial–moment pairs.
                    if (zValuePair.Value.ReinforcementName == section && zValuePair.Value.RatioMoment.Bending2 != 0f)
                    {
                        pairValues.Add(new Tuple<double, double>(zValuePair.Value.RatioMoment.Axial, zValuePair.Value.RatioMoment.Bending2));
                    }
                }
            }
            return pairValues;
        }

        /// <summary>
        /// Returns the caver result for safetyfactor for the given wall element and design assumption.
        /// </summary>
        /// <param name="wallElementId">Id of the wall element.</param>
        /// <param name="designAssumptionId">Id of the design assumption.</param>
        /// <returns>List of the elements result of the safety factor.</returns>
        public List<ZValueCaverPair> GetSafetyFactorResult(int wallElementId, int stageId, int designAssumptionId)
        {
            // This returns the stored list object itself, so a caller that changes it changes the
            // stored results. Null means the stage has no results or the lookup threw.
            List<ZValueCaverPair> result = null;

            // Recupera risultati
            try
            {
                result = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception) { }

            return result;
        }

        /// <summary>
        /// Returns the largest absolute Safety over every stage stored for the wall and design
        /// assumption; for example, stages with safeties 0.4 and -0.9 give 0.9. Unlike
        /// GetSafetyFactorResult, the lookup is not wrapped in a try, so an exception in it reaches
        /// the caller.
        /// </summary>
        public double GetSafetyFactorResultSafetyMax(int wallElementId, int designAssumptionId)
        {
            // Preallocate variables
            double safetyMax = 0;

            // Recupera risultati per design assumption, wall e limit state
            List<CaverResultByWallElementDesignAssumptionStage> byAllStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByAllStage();
            if (byAllStage != null)
            {
                for (int i = 0; i < byAllStage.Count; i++)
                {
                    if (byAllStage[i].Result == null)
                    {
                        return safetyMax;
                    }
                }
                // This returns 0 if any stage lacks results. Result.Max throws on an empty list.
                safetyMax = byAllStage.Max(o => Math.Abs(o.Result.Max(i => Math.Abs(i.Value.RatioMoment.Safety))));
            }
            return safetyMax;
        }

        /// <summary>
        /// Only the listed stages of each design assumption count, and stages without results are
        /// skipped instead of ending the scan. The maximum keeps signs and starts at 0, so when
        /// every Safety is negative the result is 0; for example, -0.3 and -0.7 give 0.
        /// </summary>
        public double GetSafetyFactorResultSafetyMaxForEnvelope(int wallElementId, Dictionary<int, List<int>> designAssumptionStageIdsMap)
        {
            double max = 0.0;
            foreach (KeyValuePair<int, List<int>> kvp in designAssumptionStageIdsMap)
            {
                int designAssumptionId = kvp.Key;
                foreach (int stageId in kvp.Value)
                {
                    CaverResultByWallElementDesignAssumptionStage restultForStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId);
                    if (restultForStage != null && restultForStage.Result != null)
                    {
                        // A stage with an empty result list makes Max throw.
                        double maxForResult = restultForStage.Result.Max(o => o.Value.RatioMoment.Safety);
                        max = Math.Max(max, maxForResult);
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Groups the (design assumption, stage) tuples by design assumption before delegating. A
        /// repeated tuple puts the same stage in the list twice, which leaves the maximum
        /// unchanged. An empty tuple list gives 0.
        /// </summary>
        public double GetSafetyFactorResultSafetyMaxForEnvelope(int wallElementId, List<Tuple<int, int>> designAssumptionStageIds)
        {
            Dictionary<int, List<int>> designAssumptionStageIdsMap = new Dictionary<int, List<int>>();
            foreach (Tuple<int, int> designAssumptionAndStageId in designAssumptionStageIds)
            {
                if (!designAssumptionStageIdsMap.ContainsKey(designAssumptionAndStageId.Item1))
                {
                    designAssumptionStageIdsMap.Add(designAssumptionAndStageId.Item1, new List<int>());
                }
                designAssumptionStageIdsMap[designAssumptionAndStageId.Item1].Add(designAssumptionAndStageId.Item2);
            }

            return GetSafetyFactorResultSafetyMaxForEnvelope(wallElementId, designAssumptionStageIdsMap);
        }

        /// <summary>
        /// Gets the caver result for TSFConcrete for the given list of elements specified.
        /// </summary>
        /// <param name="wallElementId">Id of the element.</param>
        /// <returns>List of elements result TSFConcrete.</returns>
        public List<ZValueCaverPair> GetTSFConcreteResult(int wallElementId, int stageId, int designAssumptionId)
        {
            // Returns the same stored list as the other per-stage getters; they differ only in
            // which field the caller reads from each pair. Null means no results or a failed
            // lookup.
            List<ZValueCaverPair> result = null;

            // Recupera risultati
            try
            {
                result = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception) { }

            return result;
        }

        /// <summary>
        /// Follows the same scheme as GetSafetyFactorResultSafetyMax, applied to SafetyConcrete:
        /// the largest absolute value over all stages, or 0 as soon as one stage has a null Result.
        /// A stage holding an empty list makes the inner Max throw.
        /// </summary>
        public double GetTSFConcreteResultMax(int wallElementId, int designAssumptionId)
        {
            // Preallocate variables
            double max = 0;

            // Recupera risultati per design assumption, wall e limit state
            List<CaverResultByWallElementDesignAssumptionStage> byAllStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByAllStage();
            if (byAllStage != null)
            {
                for (int i = 0; i < byAllStage.Count; i++)
                {
                    if (byAllStage[i].Result == null)
                    {
                        return max;
                    }
                }
                max = byAllStage.Max(o => Math.Abs(o.Result.Max(i => Math.Abs(i.Value.RatioMoment.SafetyConcrete))));
            }
            return max;
        }

        /// <summary>
        /// Takes the signed maximum of SafetyConcrete over the listed stages, starting from 0.
        /// Stages without a result object or list are skipped, while an empty list makes Max throw.
        /// </summary>
        public double GetTSFConcreteResultMaxForEnvelope(int wallElementId, Dictionary<int, List<int>> designAssumptionStageIdsMap)
        {
            double max = 0.0;

            foreach (KeyValuePair<int, List<int>> kvp in designAssumptionStageIdsMap)
            {
                int designAssumptionId = kvp.Key;
                foreach (int stageId in kvp.Value)
                {
                    CaverResultByWallElementDesignAssumptionStage restultForStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId);
                    if (restultForStage != null && restultForStage.Result != null)
                    {
                        double maxForResult = restultForStage.Result.Max(o => o.Value.RatioMoment.SafetyConcrete);
                        max = Math.Max(max, maxForResult);
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Groups the tuples exactly as the other tuple overloads do, then delegates to the
        /// dictionary version.
        /// </summary>
        public double GetTSFConcreteResultMaxForEnvelope(int wallElementId, List<Tuple<int, int>> designAssumptionStageIds)
        {
            Dictionary<int, List<int>> designAssumptionStageIdsMap = new Dictionary<int, List<int>>();
            foreach (Tuple<int, int> designAssumptionAndStageId in designAssumptionStageIds)
            {
                if (!designAssumptionStageIdsMap.ContainsKey(designAssumptionAndStageId.Item1))
                {
                    designAssumptionStageIdsMap.Add(designAssumptionAndStageId.Item1, new List<int>());
                }
                designAssumptionStageIdsMap[designAssumptionAndStageId.Item1].Add(designAssumptionAndStageId.Item2);
            }

            return GetTSFConcreteResultMaxForEnvelope(wallElementId, designAssumptionStageIdsMap);
        }

        /// <summary>
        /// Gets the caver result for TSFRebar for the given list of elements specified.
        /// </summary>
        /// <param name="wallElementId">Id of the element.</param>
        /// <returns>List of elements result TSFRebar.</returns>
        public List<ZValueCaverPair> GetTSFRebarResult(int wallElementId, int stageId, int designAssumptionId)
        {
            // Returns the same stored list again, here for reading SafetyRebar. It is null when
            // there are no results or the lookup threw.
            List<ZValueCaverPair> result = null;

            // Recupera risultati
            try
            {
                result = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception) { }

            return result;
        }

        /// <summary>
        /// Returns the largest absolute SafetyRebar over all stages; for example, -1.2 and 0.8 give
        /// 1.2. A single stage with a null Result makes the method return 0, even if other stages
        /// hold data.
        /// </summary>
        public double GetTSFRebarResultMax(int wallElementId, int designAssumptionId)
        {
            // Preallocate variables
            double max = 0;

            // Recupera risultati per design assumption, wall e limit state
            List<CaverResultByWallElementDesignAssumptionStage> byAllStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByAllStage();
            if (byAllStage != null)
            {
                for (int i = 0; i < byAllStage.Count; i++)
                {
                    if (byAllStage[i].Result == null)
                    {
                        return max;
                    }
                }
                max = byAllStage.Max(o => Math.Abs(o.Result.Max(i => Math.Abs(i.Value.RatioMoment.SafetyRebar))));
            }
            return max;
        }

        /// <summary>
        /// Takes the signed maximum of SafetyRebar over the listed stages, starting from 0, so a
        /// set of only negative values yields 0.
        /// </summary>
        public double GetTSFRebarResultMaxForEnvelope(int wallElementId, Dictionary<int, List<int>> designAssumptionStageIdsMap)
        {
            double max = 0.0;
            foreach (KeyValuePair<int, List<int>> kvp in designAssumptionStageIdsMap)
            {
                int designAssumptionId = kvp.Key;
                foreach (int stageId in kvp.Value)
                {
                    CaverResultByWallElementDesignAssumptionStage restultForStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId);
                    if (restultForStage != null && restultForStage.Result != null)
                    {
                        double maxForResult = restultForStage.Result.Max(o => o.Value.RatioMoment.SafetyRebar);
                        max = Math.Max(max, maxForResult);
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Groups the tuples by design assumption, then delegates.
        /// </summary>
        public double GetTSFRebarResultMaxForEnvelope(int wallElementId, List<Tuple<int, int>> designAssumptionStageIds)
        {
            Dictionary<int, List<int>> designAssumptionStageIdsMap = new Dictionary<int, List<int>>();
            foreach (Tuple<int, int> designAssumptionAndStageId in designAssumptionStageIds)
            {
                if (!designAssumptionStageIdsMap.ContainsKey(designAssumptionAndStageId.Item1))
                {
                    designAssumptionStageIdsMap.Add(designAssumptionAndStageId.Item1, new List<int>());
                }
                designAssumptionStageIdsMap[designAssumptionAndStageId.Item1].Add(designAssumptionAndStageId.Item2);
            }

            return GetTSFRebarResultMaxForEnvelope(wallElementId, designAssumptionStageIdsMap);
        }

        /// <summary>
        /// Unlike the safety maxima, stages with a null or empty Result are skipped instead of
        /// ending the scan. Points without shear entries count as 0, and the maximum keeps signs
        /// and starts at 0. Example: one point with entries [3] and one with [1, 5] give max(3, 5)
        /// = 5.
        /// </summary>
        public double GetSafetyFactorResultShearDir3Max(int wallElementId, int designAssumptionId)
        {
            // Preallocate variables
            double shearDir3Max = 0;

            // Recupera risultati per design assumption, wall e limit state
            List<CaverResultByWallElementDesignAssumptionStage> byAllStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByAllStage();
            if (byAllStage != null && byAllStage.Count > 0)
            {
                foreach (CaverResultByWallElementDesignAssumptionStage caverElementResult in byAllStage)
                {
                    if (caverElementResult.Result != null && caverElementResult.Result.Count > 0)
                    {
                        foreach (ZValueCaverPair pair in caverElementResult.Result)
                        {
                            double dir3Value = 0;
                            // The single & evaluates both sides, so a null list would throw on
                            // Count here.
                            if (pair.Value.RatioShearList != null & pair.Value.RatioShearList.Count > 0)
                            {
                                if (pair.Value.RatioShearList.Count == 1)
                                {
                                    dir3Value = pair.Value.RatioShearList[0].ShearDir3;
                                }
                                else
                                {
                                    // With two or more shear entries, only the second one is read.
                                    dir3Value = pair.Value.RatioShearList[1].ShearDir3;
                                }
                            }
                            shearDir3Max = Math.Max(shearDir3Max, dir3Value);
                        }
                    }
                }
            }
            return shearDir3Max;
        }

        /// <summary>
        /// Computes the same per-point shear value as GetSafetyFactorResultShearDir3Max, limited to
        /// the listed stages. An empty Result list adds nothing, because the loop simply does not
        /// run.
        /// </summary>
        public double GetSafetyFactorResultShearDir3MaxForEnvelope(int wallElementId, Dictionary<int, List<int>> designAssumptionStageIdsMap)
        {
            double max = 0.0;
            foreach (KeyValuePair<int, List<int>> kvp in designAssumptionStageIdsMap)
            {
                int designAssumptionId = kvp.Key;
                foreach (int stageId in kvp.Value)
                {
                    CaverResultByWallElementDesignAssumptionStage caverElementResult = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId);
                    if (caverElementResult != null && caverElementResult.Result != null)
                    {
                        foreach (ZValueCaverPair pair in caverElementResult.Result)
                        {
                            double dir3Value = 0;
                            if (pair.Value.RatioShearList != null & pair.Value.RatioShearList.Count > 0)
                            {
                                if (pair.Value.RatioShearList.Count == 1)
                                {
                                    dir3Value = pair.Value.RatioShearList[0].ShearDir3;
                                }
                                else
                                {
                                    dir3Value = pair.Value.RatioShearList[1].ShearDir3;
                                }
                            }

                            max = Math.Max(max, dir3Value);
                        }
                    }
                }
            }
            return max;
        }

        /// <summary>
        /// Groups the tuples by design assumption, then delegates; duplicate tuples do not change
        /// the result.
        /// </summary>
        public double GetSafetyFactorResultShearDir3MaxForEnvelope(int wallElementId, List<Tuple<int, int>> designAssumptionStageIds)
        {
            Dictionary<int, List<int>> designAssumptionStageIdsMap = new Dictionary<int, List<int>>();
            foreach (Tuple<int, int> designAssumptionAndStageId in designAssumptionStageIds)
            {
                if (!designAssumptionStageIdsMap.ContainsKey(designAssumptionAndStageId.Item1))
                {
                    designAssumptionStageIdsMap.Add(designAssumptionAndStageId.Item1, new List<int>());
                }
                designAssumptionStageIdsMap[designAssumptionAndStageId.Item1].Add(designAssumptionAndStageId.Item2);
            }

            return GetSafetyFactorResultShearDir3MaxForEnvelope(wallElementId, designAssumptionStageIdsMap);
        }

        /// <summary>
        /// Groups each listed stage's points by their exact Z. Each quota then gets the element
        /// with the largest value of the chosen field, with ties going to the later element. Unlike
        /// the left and right variants, the result is not sorted, so its order follows the
        /// dictionary's key enumeration.
        /// </summary>
        public List<ZValueCaverPair> GetEnvelope(int envelopeType, List<Tuple<int, int>> designAssumptionAndStageIdList, ParatiePlusModel.Model.ModelObject.DesignSection designSection, ParatiePlusModel.Model.ModelObject.BaseWallElement wallElement)
        {
            // DesignAssumption, Stage. I value must be equal for all the envelops.
            List<ZValueCaverPair> envelopeResultList = new List<ZValueCaverPair>();
            // The plain envelope merges all stages at each exact quota. It has no sign filtering.
            Dictionary<double, List<CaverResultByWallElementDesignAssumptionStageElement>> zValueCaverResultElementsMap = new Dictionary<double, List<CaverResultByWallElementDesignAssumptionStageElement>>();

            Dictionary<int, List<int>> designAssumptionStageIdsMap = new Dictionary<int, List<int>>();
            foreach (Tuple<int, int> designAssumptionAndStageId in designAssumptionAndStageIdList)
            {
                if (!designAssumptionStageIdsMap.ContainsKey(designAssumptionAndStageId.Item1))
                {
                    designAssumptionStageIdsMap.Add(designAssumptionAndStageId.Item1, new List<int>());
                }
                designAssumptionStageIdsMap[designAssumptionAndStageId.Item1].Add(designAssumptionAndStageId.Item2);
            }

            foreach (KeyValuePair<int, List<int>> designAssumptionStageIds in designAssumptionStageIdsMap)
            {
                int designAssumptionId = designAssumptionStageIds.Key;
                foreach (int stageId in designAssumptionStageIds.Value)
                {
                    // check if all values are present (not null)
                    List<ZValueCaverPair> zValueCaverList = _caverResult.GetByWallElement(wallElement.Id).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                    // Stages without results are skipped. Quotas are compared as exact doubles, so
                    // points merge only when their Z values are identical.
                    if (zValueCaverList != null)
                    {
                        foreach (ZValueCaverPair zValueCaver in zValueCaverList)
                        {
                            if (!zValueCaverResultElementsMap.ContainsKey(zValueCaver.Z))
                            {
                                // A new group starts with the first point at this quota; later
                                // points with the same Z, from any stage, join it.
                                List<CaverResultByWallElementDesignAssumptionStageElement> caverResultElements = new List<CaverResultByWallElementDesignAssumptionStageElement>() { zValueCaver.Value };
                                zValueCaverResultElementsMap.Add(zValueCaver.Z, caverResultElements);
                            }
                            else
                            {
                                zValueCaverResultElementsMap[zValueCaver.Z].Add(zValueCaver.Value);
                            }
                        }
                    }
                }
            }

            // Each group holds at least one element by construction. The GetMaxValue helpers
            // require this, because they start from the first element.
            foreach (double zValue in zValueCaverResultElementsMap.Keys)
            {
                if (envelopeType == ENVELOPE_RATIO_MOMENT)
                {
                    CaverResultByWallElementDesignAssumptionStageElement maxElement = GetMaxValueTSFMoment(zValueCaverResultElementsMap[zValue]);
                    envelopeResultList.Add(new ZValueCaverPair(zValue, maxElement));
                }
                else if (envelopeType == ENVELOPE_RATIO_SHEAR)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFShear(zValueCaverResultElementsMap[zValue])));
                }
                else if (envelopeType == ENVELOPE_MOMENT_CAPACITY)
                {
                    CaverResultByWallElementDesignAssumptionStageElement maxElement = GetMaxValueMomentCapacity(zValueCaverResultElementsMap[zValue]);
                    envelopeResultList.Add(new ZValueCaverPair(zValue, maxElement));
                }
                else if (envelopeType == ENVELOPE_CRACK_WIDTH)
                {
                    CaverResultByWallElementDesignAssumptionStageElement maxElement = GetMaxValueCrackWidth(zValueCaverResultElementsMap[zValue]);
                    envelopeResultList.Add(new ZValueCaverPair(zValue, maxElement));
                }
                else if (envelopeType == ENVELOPE_SHEAR_CAPACITY)
                {
                    CaverResultByWallElementDesignAssumptionStageElement maxElement = GetMaxValueShearCapacity(zValueCaverResultElementsMap[zValue]);
                    envelopeResultList.Add(new ZValueCaverPair(zValue, maxElement));
                }
                else if (envelopeType == ENVELOPE_RATIO_CONCRETE)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFConcrete(zValueCaverResultElementsMap[zValue])));
                }
                else if (envelopeType == ENVELOPE_RATIO_REBAR)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFRebar(zValueCaverResultElementsMap[zValue])));
                }
            }

            return envelopeResultList;
        }

        /// <summary>
        /// Builds a one-sided envelope. For each listed stage, points whose value has the requested
        /// sign are kept at their quota, and points on the other side become placeholders at the
        /// sign crossing. Each quota then gets one extreme element, and the list is sorted by
        /// descending Z. right true keeps positive values and picks the largest; right false keeps
        /// negative values and picks the smallest.
        /// </summary>
        public List<ZValueCaverPair> GetEnvelopeLeftOrRight(int envelopeType, bool right, List<Tuple<int, int>> designAssumptionAndStageIdList, ParatiePlusModel.Model.ModelObject.DesignSection designSection, ParatiePlusModel.Model.ModelObject.WallElement wallElement)
        {
            List<ZValueCaverPair> envelopeResultList = new List<ZValueCaverPair>();
            List<ZValueCaverPair> zValueCaverList = new List<ZValueCaverPair>();
            Dictionary<double, List<CaverResultByWallElementDesignAssumptionStageElement>> zValueCaverResultElementsMap = new Dictionary<double, List<CaverResultByWallElementDesignAssumptionStageElement>>();

            Dictionary<int, List<int>> designAssumptionStageIdsMap = new Dictionary<int, List<int>>();
            foreach (Tuple<int, int> designAssumptionAndStageId in designAssumptionAndStageIdList)
            {
                if (!designAssumptionStageIdsMap.ContainsKey(designAssumptionAndStageId.Item1))
                {
                    designAssumptionStageIdsMap.Add(designAssumptionAndStageId.Item1, new List<int>());
                }
                designAssumptionStageIdsMap[designAssumptionAndStageId.Item1].Add(designAssumptionAndStageId.Item2);
            }

            foreach (KeyValuePair<int, List<int>> designAssumptionStageIds in designAssumptionStageIdsMap)
            {
                int designAssumptionId = designAssumptionStageIds.Key;
                foreach (int stageId in designAssumptionStageIds.Value)
                {
                    // The values for the whole stage are read first into sameSignListMoment, so
                    // the second loop can compare each point with its neighbours by index.
                    zValueCaverList = _caverResult.GetByWallElement(wallElement.Id).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                    List<double> sameSignListMoment = new List<double>();

                    // Recupera i valori e determina il valore reale di ricerca
                    if (zValueCaverList != null)
                    {
                        for (int j = 0; j < zValueCaverList.Count; j++)
                        {
                            ZValueCaverPair zValuePair = zValueCaverList[j];
                            double value = 0;
                            // The ratio-shear type leaves the value at 0. As a result, every one
                            // of its points becomes a zeroed placeholder in this overload.
                            if (envelopeType == ENVELOPE_RATIO_MOMENT)
                            {
                                value = zValuePair.Value.RatioMoment.Safety;
                            }
                            else if (envelopeType == ENVELOPE_RATIO_SHEAR)
                            {
                            }
                            else if (envelopeType == ENVELOPE_MOMENT_CAPACITY)
                            {
                                // Moment capacity and shear capacity read Capacity, so every
                                // stored point needs a Capacity for those two types; the other
                                // types read RatioMoment. For shear capacity the value is Dir3,
                                // which is not divided by spacing.
                                value = zValuePair.Value.Capacity.My;
                            }
                            else if (envelopeType == ENVELOPE_CRACK_WIDTH)
                            {
                                value = zValuePair.Value.RatioMoment.CrackWidth;
                            }
                            else if (envelopeType == ENVELOPE_SHEAR_CAPACITY)
                            {
                                value = zValuePair.Value.Capacity.Dir3;
                            }
                            else if (envelopeType == ENVELOPE_RATIO_CONCRETE)
                            {
                                value = zValuePair.Value.RatioMoment.SafetyConcrete;
                            }
                            else if (envelopeType == ENVELOPE_RATIO_REBAR)
                            {
                                value = zValuePair.Value.RatioMoment.SafetyRebar;
                            }

                            sameSignListMoment.Add(value);
                        }

                        // Determina se il risultato esiste, ovvero se nella zona ce ne sono di nuovi
                        for (int j = 0; j < zValueCaverList.Count; j++)
                        {
                            ZValueCaverPair zValuePair = zValueCaverList[j];
                            double result = sameSignListMoment[j];

                            // rightOrLeft only supplies the sign to compare against: 1 for the
                            // right side, -1 for the left.
                            int rightOrLeft = right ? 1 : -1;

                            // A value whose sign differs from the requested side is not kept as it
                            // is. Only a placeholder with zeroed capacity and ratios is added, at
                            // the crossing quota, so the envelope drops to zero there. A value of
                            // exactly 0 has sign 0 and therefore always takes this branch.
                            if (Math.Sign(result) != Math.Sign(rightOrLeft))
                            {
                                // verifchiamo tutti i casi per quando iniziamo a sinistra, finiamo a destra o sono nel mezzo
                                // poi aggiungiamo in lista tutti i risultati validi
                                double zFinalValue = 0;
                                // Example with right true and values 3, -1, 2 at Z 10, 9, 8: the
                                // first and last points are kept. The middle point has the wrong
                                // sign, and its next neighbour differs in sign, so a placeholder
                                // goes to the crossing toward Z 8, at 8.666667.
                                bool isAdd = false;
                                // The first point is handled here only when the list has more than
                                // two points. With two points, the first point falls through every
                                // branch and is skipped.
                                if (j == 0 && zValueCaverList.Count > 2)
                                {
                                    // Moment capacity never interpolates a crossing. Its
                                    // placeholder stays at the point's own quota.
                                    if (Math.Sign(sameSignListMoment[j + 1]) != Math.Sign(result) && envelopeType != ENVELOPE_MOMENT_CAPACITY)
                                    {
                                        // For the first point, the crossing toward the second
                                        // point is used. When the second point has the same sign,
                                        // the placeholder sits at the first point's own quota.
                                        zFinalValue = CalculateIntersect(sameSignListMoment[j], zValueCaverList[j].Z, sameSignListMoment[j + 1], zValueCaverList[j + 1].Z);
                                    }
                                    else
                                    {
                                        zFinalValue = zValueCaverList[j].Z;
                                    }
                                    isAdd = true;
                                }
                                else if (j == zValueCaverList.Count - 1)
                                {
                                    // For the last point, the crossing is taken against the
                                    // previous point, not the next one.
                                    if (Math.Sign(sameSignListMoment[j - 1]) != Math.Sign(result) && envelopeType != ENVELOPE_MOMENT_CAPACITY)
                                    {
                                        zFinalValue = CalculateIntersect(sameSignListMoment[j - 1], zValueCaverList[j - 1].Z, sameSignListMoment[j], zValueCaverList[j].Z);
                                    }
                                    else
                                    {
                                        zFinalValue = zValueCaverList[j].Z;
                                    }
                                    isAdd = true;
                                }
                                else if (j > 0 && j < zValueCaverList.Count - 1)
                                {
                                    // A middle point looks only at the next point, never at the
                                    // previous one. If the next point is also on the wrong side,
                                    // the placeholder stays at its own quota.
                                    if (Math.Sign(sameSignListMoment[j + 1]) != Math.Sign(result) && envelopeType != ENVELOPE_MOMENT_CAPACITY)
                                    {
                                        zFinalValue = CalculateIntersect(sameSignListMoment[j], zValueCaverList[j].Z, sameSignListMoment[j + 1], zValueCaverList[j + 1].Z);
                                    }
                                    else
                                    {
                                        zFinalValue = zValueCaverList[j].Z;
                                    }
                                    isAdd = true;
                                }

                                if (isAdd)
                                {
                                    // The placeholder gets new, empty Capacity and RatioMoment
                                    // objects and an empty shear list, with no element name,
                                    // reinforcement or load case. It therefore contributes only
                                    // default values to the selection below.
                                    CaverResultByWallElementDesignAssumptionStageElement newResultToAdd = new CaverResultByWallElementDesignAssumptionStageElement()
                                    {
                                        Capacity = new CaverCapacity(),
                                        RatioMoment = new CaverRatioMoment(),
                                        RatioShearList = new List<CaverRatioShear>()
                                    };

                                    // Placeholders and real points that land on the same key share
                                    // one group, so at a crossing quota the selection sees both.
                                    if (!zValueCaverResultElementsMap.ContainsKey(zFinalValue))
                                    {
                                        List<CaverResultByWallElementDesignAssumptionStageElement> caverResultElements = new List<CaverResultByWallElementDesignAssumptionStageElement>() { newResultToAdd };
                                        zValueCaverResultElementsMap.Add(zFinalValue, caverResultElements);
                                    }
                                    else
                                    {
                                        zValueCaverResultElementsMap[zFinalValue].Add(newResultToAdd);
                                    }
                                }
                            }
                            else
                            {
                                // il valore esiste e viene aggiunto in lista                          
                                if (!zValueCaverResultElementsMap.ContainsKey(zValuePair.Z))
                                {
                                    List<CaverResultByWallElementDesignAssumptionStageElement> caverResultElements = new List<CaverResultByWallElementDesignAssumptionStageElement>() { zValuePair.Value };
                                    zValueCaverResultElementsMap.Add(zValuePair.Z, caverResultElements);
                                }
                                else
                                {
                                    zValueCaverResultElementsMap[zValuePair.Z].Add(zValuePair.Value);
                                }
                            }
                        }
                    }
                }
            }

            foreach (double zValue in zValueCaverResultElementsMap.Keys)
            {
                if (envelopeType == ENVELOPE_RATIO_MOMENT)
                {
                    // The left envelope (right false) picks the smallest value at each quota, and
                    // the right envelope picks the largest.
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFMoment(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_RATIO_SHEAR)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFShear(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_MOMENT_CAPACITY)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueMomentCapacity(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_CRACK_WIDTH)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueCrackWidth(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_SHEAR_CAPACITY)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueShearCapacity(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_RATIO_CONCRETE)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFConcrete(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_RATIO_REBAR)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFRebar(zValueCaverResultElementsMap[zValue], !right)));
                }
            }

            // The envelope comes back sorted by Z in descending order, so the highest quota is
            // first. Keys of the map are unordered before this sort.
            envelopeResultList.Sort((x, y) => x.Z.CompareTo(y.Z) * -1);
            return envelopeResultList;
        }

        /// <summary>
        /// Returns the list of elements result calculated for the option ENVELOPE.
        /// Example: Left option contains the max value for each z of all the data list with negative value, while the Right option contains the last positive value for each z.
        /// </summary>
        /// <param name="envelopeType">Type of the envelope requested, could be RatioMoment, RatioShear, MomentCapacity, TSFConcrete or TSFRebar.</param>
        /// <param name="right">True in case you need to consider the right option, false for the left.</param>
        /// <param name="designAssumptionAndStageIdList">List of all the couple designAssumption and stage id.</param>
        /// <param name="designSection">DesignSection.</param>
        /// <param name="combinedWallElement">Wall element.</param>
        public List<ZValueCaverPair> GetEnvelopeLeftOrRight(int envelopeType, bool right, List<Tuple<int, int>> designAssumptionAndStageIdList, ParatiePlusModel.Model.ModelObject.DesignSection designSection, ParatiePlusModel.Model.ModelObject.CombinedWallElement combinedWallElement)
        {
            // Follows the same steps as the WallElement overload, but reads results under the
            // combined wall's Id, which is also the key Populate uses for combined walls.
            List<ZValueCaverPair> envelopeResultList = new List<ZValueCaverPair>();
            List<ZValueCaverPair> zValueCaverList = new List<ZValueCaverPair>();
            Dictionary<double, List<CaverResultByWallElementDesignAssumptionStageElement>> zValueCaverResultElementsMap = new Dictionary<double, List<CaverResultByWallElementDesignAssumptionStageElement>>();

            Dictionary<int, List<int>> designAssumptionStageIdsMap = new Dictionary<int, List<int>>();
            foreach (Tuple<int, int> designAssumptionAndStageId in designAssumptionAndStageIdList)
            {
                if (!designAssumptionStageIdsMap.ContainsKey(designAssumptionAndStageId.Item1))
                {
                    designAssumptionStageIdsMap.Add(designAssumptionAndStageId.Item1, new List<int>());
                }
                designAssumptionStageIdsMap[designAssumptionAndStageId.Item1].Add(designAssumptionAndStageId.Item2);
            }

            foreach (KeyValuePair<int, List<int>> designAssumptionStageIds in designAssumptionStageIdsMap)
            {
                int designAssumptionId = designAssumptionStageIds.Key;
                foreach (int stageId in designAssumptionStageIds.Value)
                {
                    zValueCaverList = _caverResult.GetByWallElement(combinedWallElement.Id).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
                    List<double> sameSignListMoment = new List<double>();

                    // Recupera i valori e determina il valore reale di ricerca
                    if (zValueCaverList != null)
                    {
                        for (int j = 0; j < zValueCaverList.Count; j++)
                        {
                            ZValueCaverPair zValuePair = zValueCaverList[j];
                            double value = 0;
                            if (envelopeType == ENVELOPE_RATIO_MOMENT)
                            {
                                value = zValuePair.Value.RatioMoment.Safety;
                            }
                            else if (envelopeType == ENVELOPE_RATIO_SHEAR)
                            {
                            }
                            else if (envelopeType == ENVELOPE_MOMENT_CAPACITY)
                            {
                                value = zValuePair.Value.Capacity.My;
                            }
                            else if (envelopeType == ENVELOPE_CRACK_WIDTH)
                            {
                                value = zValuePair.Value.RatioMoment.CrackWidth;
                            }
                            else if (envelopeType == ENVELOPE_SHEAR_CAPACITY)
                            {
                                value = zValuePair.Value.Capacity.Dir3;
                            }
                            else if (envelopeType == ENVELOPE_RATIO_CONCRETE)
                            {
                                value = zValuePair.Value.RatioMoment.SafetyConcrete;
                            }
                            else if (envelopeType == ENVELOPE_RATIO_REBAR)
                            {
                                value = zValuePair.Value.RatioMoment.SafetyRebar;
                            }

                            sameSignListMoment.Add(value);
                        }

                        // Determina se il risultato esiste, ovvero se nella zona ce ne sono di nuovi
                        for (int j = 0; j < zValueCaverList.Count; j++)
                        {
                            ZValueCaverPair zValuePair = zValueCaverList[j];
                            double result = sameSignListMoment[j];

                            int rightOrLeft = right ? 1 : -1;

                            // Same side rule as the wall overload: a result with the wrong sign,
                            // or with value zero, becomes a zeroed placeholder at the crossing or
                            // at its own quota.
                            if (Math.Sign(result) != Math.Sign(rightOrLeft))
                            {
                                // verifchiamo tutti i casi per quando iniziamo a sinistra, finiamo a destra o sono nel mezzo
                                // poi aggiungiamo in lista tutti i risultati validi
                                double zFinalValue = 0;
                                bool isAdd = false;
                                if (j == 0 && zValueCaverList.Count > 2)
                                {
                                    if (Math.Sign(sameSignListMoment[j + 1]) != Math.Sign(result) && envelopeType != ENVELOPE_MOMENT_CAPACITY)
                                    {
                                        zFinalValue = CalculateIntersect(sameSignListMoment[j], zValueCaverList[j].Z, sameSignListMoment[j + 1], zValueCaverList[j + 1].Z);
                                    }
                                    else
                                    {
                                        zFinalValue = zValueCaverList[j].Z;
                                    }
                                    isAdd = true;
                                }
                                else if (j == zValueCaverList.Count - 1)
                                {
                                    if (Math.Sign(sameSignListMoment[j - 1]) != Math.Sign(result) && envelopeType != ENVELOPE_MOMENT_CAPACITY)
                                    {
                                        // Example with right true and last two values 2 at Z 4 and
                                        // -2 at Z 2: the last point gets a placeholder at Z 3, and
                                        // the point at Z 4 is kept.
                                        zFinalValue = CalculateIntersect(sameSignListMoment[j - 1], zValueCaverList[j - 1].Z, sameSignListMoment[j], zValueCaverList[j].Z);
                                    }
                                    else
                                    {
                                        zFinalValue = zValueCaverList[j].Z;
                                    }
                                    isAdd = true;
                                }
                                else if (j > 0 && j < zValueCaverList.Count - 1)
                                {
                                    if (Math.Sign(sameSignListMoment[j + 1]) != Math.Sign(result) && envelopeType != ENVELOPE_MOMENT_CAPACITY)
                                    {
                                        zFinalValue = CalculateIntersect(sameSignListMoment[j], zValueCaverList[j].Z, sameSignListMoment[j + 1], zValueCaverList[j + 1].Z);
                                    }
                                    else
                                    {
                                        zFinalValue = zValueCaverList[j].Z;
                                    }
                                    isAdd = true;
                                }

                                if (isAdd)
                                {
                                    CaverResultByWallElementDesignAssumptionStageElement newResultToAdd = new CaverResultByWallElementDesignAssumptionStageElement()
                                    {
                                        Capacity = new CaverCapacity(),
                                        RatioMoment = new CaverRatioMoment(),
                                        RatioShearList = new List<CaverRatioShear>()
                                    };

                                    if (!zValueCaverResultElementsMap.ContainsKey(zFinalValue))
                                    {
                                        List<CaverResultByWallElementDesignAssumptionStageElement> caverResultElements = new List<CaverResultByWallElementDesignAssumptionStageElement>() { newResultToAdd };
                                        zValueCaverResultElementsMap.Add(zFinalValue, caverResultElements);
                                    }
                                    else
                                    {
                                        zValueCaverResultElementsMap[zFinalValue].Add(newResultToAdd);
                                    }
                                }
                            }
                            else
                            {
                                // il valore esiste e viene aggiunto in lista                          
                                if (!zValueCaverResultElementsMap.ContainsKey(zValuePair.Z))
                                {
                                    List<CaverResultByWallElementDesignAssumptionStageElement> caverResultElements = new List<CaverResultByWallElementDesignAssumptionStageElement>() { zValuePair.Value };
                                    zValueCaverResultElementsMap.Add(zValuePair.Z, caverResultElements);
                                }
                                else
                                {
                                    zValueCaverResultElementsMap[zValuePair.Z].Add(zValuePair.Value);
                                }
                            }
                        }
                    }
                }
            }

            foreach (double zValue in zValueCaverResultElementsMap.Keys)
            {
                if (envelopeType == ENVELOPE_RATIO_MOMENT)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFMoment(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_RATIO_SHEAR)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFShear(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_MOMENT_CAPACITY)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueMomentCapacity(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_CRACK_WIDTH)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueCrackWidth(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_SHEAR_CAPACITY)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueShearCapacity(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_RATIO_CONCRETE)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFConcrete(zValueCaverResultElementsMap[zValue], !right)));
                }
                else if (envelopeType == ENVELOPE_RATIO_REBAR)
                {
                    envelopeResultList.Add(new ZValueCaverPair(zValue, GetMaxValueTSFRebar(zValueCaverResultElementsMap[zValue], !right)));
                }
            }

            envelopeResultList.Sort((x, y) => x.Z.CompareTo(y.Z) * -1);
            return envelopeResultList;
        }

        /// <summary>
        /// Returns the element with the max value for TSFMoment.
        /// </summary>
        /// <param name="list">The list to analyze.</param>
        /// <param name="invertSign">True in case sign must be inverted.</param>
        /// <returns>The result element.</returns>
        private static CaverResultByWallElementDesignAssumptionStageElement GetMaxValueTSFMoment(List<CaverResultByWallElementDesignAssumptionStageElement> list, bool invertSign = false)
        {
            // The list must not be empty, or this throws. The >= comparison means that when values
            // are equal, the last element wins.
            CaverResultByWallElementDesignAssumptionStageElement maxValueElement = list[0];
            for (int i = 0; i < list.Count; i++)
            {
                // With invertSign true, the smallest Safety wins instead, and ties again go to the
                // later element. Example: safeties -0.5, -0.9, -0.9 pick the third element.
                if (invertSign)
                {
                    if (list[i].RatioMoment.Safety <= maxValueElement.RatioMoment.Safety)
                    {
                        maxValueElement = list[i];
                    }
                }
                else
                {
                    if (list[i].RatioMoment.Safety >= maxValueElement.RatioMoment.Safety)
                    {
                        maxValueElement = list[i];
                    }
                }
            }

            return maxValueElement;
        }

        /// <summary>
        /// Returns the element with the max value for CrackWidth.
        /// </summary>
        /// <param name="list">The list to analyze.</param>
        /// <param name="invertSign">True in case sign must be inverted.</param>
        /// <returns>The result element.</returns>
        private static CaverResultByWallElementDesignAssumptionStageElement GetMaxValueCrackWidth(List<CaverResultByWallElementDesignAssumptionStageElement> list, bool invertSign = false)
        {
            // Applies the same selection as GetMaxValueTSFMoment to CrackWidth. Example: 0.1, 0.3,
            // 0.2 pick the second element by default and the first with invertSign.
            CaverResultByWallElementDesignAssumptionStageElement maxValueElement = list[0];
            for (int i = 0; i < list.Count; i++)
            {
                if (invertSign)
                {
                    if (list[i].RatioMoment.CrackWidth <= maxValueElement.RatioMoment.CrackWidth)
                    {
                        maxValueElement = list[i];
                    }
                }
                else
                {
                    if (list[i].RatioMoment.CrackWidth >= maxValueElement.RatioMoment.CrackWidth)
                    {
                        maxValueElement = list[i];
                    }
                }
            }

            return maxValueElement;
        }

        /// <summary>
        /// Returns the element with the max value for TSFConcrete.
        /// </summary>
        /// <param name="list">The list to analyze.</param>
        /// <param name="invertSign">True in case sign must be inverted.</param>
        /// <returns>The result element.</returns>
        private static CaverResultByWallElementDesignAssumptionStageElement GetMaxValueTSFConcrete(List<CaverResultByWallElementDesignAssumptionStageElement> list, bool invertSign = false)
        {
            // Applies the same selection to SafetyConcrete. An empty list would throw on list[0];
            // the envelope callers never pass one, because every quota group holds at least one
            // element.
            CaverResultByWallElementDesignAssumptionStageElement maxValueElement = list[0];
            for (int i = 0; i < list.Count; i++)
            {
                if (invertSign)
                {
                    if (list[i].RatioMoment.SafetyConcrete <= maxValueElement.RatioMoment.SafetyConcrete)
                    {
                        maxValueElement = list[i];
                    }
                }
                else
                {
                    if (list[i].RatioMoment.SafetyConcrete >= maxValueElement.RatioMoment.SafetyConcrete)
                    {
                        maxValueElement = list[i];
                    }
                }
            }

            return maxValueElement;
        }

        /// <summary>
        /// Returns the element with the max value for TSFRebar.
        /// </summary>
        /// <param name="list">The list to analyze.</param>
        /// <param name="invertSign">True in case sign must be inverted.</param>
        /// <returns>The result element.</returns>
        private static CaverResultByWallElementDesignAssumptionStageElement GetMaxValueTSFRebar(List<CaverResultByWallElementDesignAssumptionStageElement> list, bool invertSign = false)
        {
            // Applies the same selection to SafetyRebar. Example with invertSign: -0.4, 0.2 and
            // -0.4 pick the third element, since ties go to the later one.
            CaverResultByWallElementDesignAssumptionStageElement maxValueElement = list[0];
            for (int i = 0; i < list.Count; i++)
            {
                if (invertSign)
                {
                    if (list[i].RatioMoment.SafetyRebar <= maxValueElement.RatioMoment.SafetyRebar)
                    {
                        maxValueElement = list[i];
                    }
                }
                else
                {
                    if (list[i].RatioMoment.SafetyRebar >= maxValueElement.RatioMoment.SafetyRebar)
                    {
                        maxValueElement = list[i];
                    }
                }
            }

            return maxValueElement;
        }

        /// <summary>
        /// Returns the element with the max value for Capacity My.
        /// </summary>
        /// <param name="list">The list to analyze.</param>
        /// <param name="invertSign">True in case sign must be inverted.</param>
        /// <returns>The result element.</returns>
        private static CaverResultByWallElementDesignAssumptionStageElement GetMaxValueMomentCapacity(List<CaverResultByWallElementDesignAssumptionStageElement> list, bool invertSign = false)
        {
            // Compares Capacity.My, so every element needs a Capacity; envelope placeholders have
            // one. In the default mode, My values 50, 80 and 80 pick the third element.
            CaverResultByWallElementDesignAssumptionStageElement maxValueElement = list[0];
            for (int i = 0; i < list.Count; i++)
            {
                if (invertSign)
                {
                    if (list[i].Capacity.My <= maxValueElement.Capacity.My)
                    {
                        maxValueElement = list[i];
                    }
                }
                else
                {
                    if (list[i].Capacity.My >= maxValueElement.Capacity.My)
                    {
                        maxValueElement = list[i];
                    }
                }
            }

            return maxValueElement;
        }

        /// <summary>
        /// Returns the element with the max value for Capacity ShearDir3.
        /// </summary>
        /// <param name="list">The list to analyze.</param>
        /// <param name="invertSign">True in case sign must be inverted.</param>
        /// <returns>The result element.</returns>
        private static CaverResultByWallElementDesignAssumptionStageElement GetMaxValueShearCapacity(List<CaverResultByWallElementDesignAssumptionStageElement> list, bool invertSign = false)
        {
            // Compares Capacity.Dir3, the converted capacity without the spacing division, rather
            // than ShearCapacity.
            CaverResultByWallElementDesignAssumptionStageElement maxValueElement = list[0];
            for (int i = 0; i < list.Count; i++)
            {
                if (invertSign)
                {
                    if (list[i].Capacity.Dir3 <= maxValueElement.Capacity.Dir3)
                    {
                        maxValueElement = list[i];
                    }
                }
                else
                {
                    if (list[i].Capacity.Dir3 >= maxValueElement.Capacity.Dir3)
                    {
                        maxValueElement = list[i];
                    }
                }
            }

            return maxValueElement;
        }

        /// <summary>
        /// Returns the element with the max value for ShearDir3.
        /// </summary>
        /// <param name="list">The list to analyze.</param>
        /// <param name="invertSign">True in case sign must be inverted.</param>
        /// <returns>The result element.</returns>
        private static CaverResultByWallElementDesignAssumptionStageElement GetMaxValueTSFShear(List<CaverResultByWallElementDesignAssumptionStageElement> list, bool invertSign = false)
        {
            // If no element has any shear entries, a new empty element is returned. Its
            // RatioShearList may be null.
            CaverResultByWallElementDesignAssumptionStageElement maxValueElement = new CaverResultByWallElementDesignAssumptionStageElement();

            // When the first element has no shear entries, the search adopts the first element with
            // at least one entry as the start.
            if (list[0].RatioShearList.Count > 0)
            {
                maxValueElement = list[0];
            }
            else
            {
                // Elements without shear entries are never chosen, except as the fresh empty
                // element when no element has any entries.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].RatioShearList.Count > 0)
                    {
                        maxValueElement = list[i];
                        break;
                    }
                }
            }

            // Example in the default mode, with A holding entries [4] and B holding [1, 6]: A
            // starts as the maximum and keeps it against itself. Then B's second entry, 6, is
            // compared with A's first entry, 4, and B wins.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].RatioShearList.Count > 0)
                {
                    // The second shear entry, index 1, is compared whenever it exists. The first
                    // entry is used only for elements that have a single entry.
                    if (list[i].RatioShearList.Count > 1)
                    {
                        if (maxValueElement.RatioShearList.Count > 1)
                        {
                            if (invertSign)
                            {
                                if (list[i].RatioShearList[1].ShearDir3 <= maxValueElement.RatioShearList[1].ShearDir3)
                                {
                                    maxValueElement = list[i];
                                }
                            }
                            else
                            {
                                if (list[i].RatioShearList[1].ShearDir3 >= maxValueElement.RatioShearList[1].ShearDir3)
                                {
                                    maxValueElement = list[i];
                                }
                            }
                        }
                        else
                        {
                            // In this branch, the element's second entry is compared against the
                            // current maximum's first entry, because the current maximum has only
                            // one entry.
                            if (invertSign)
                            {
                                if (list[i].RatioShearList[1].ShearDir3 <= maxValueElement.RatioShearList[0].ShearDir3)
                                {
                                    maxValueElement = list[i];
                                }
                            }
                            else
                            {
                                if (list[i].RatioShearList[1].ShearDir3 >= maxValueElement.RatioShearList[0].ShearDir3)
                                {
                                    maxValueElement = list[i];
                                }
                            }
                        }
                    }
                    else
                    {
                        if (invertSign)
                        {
                            if (list[i].RatioShearList[0].ShearDir3 <= maxValueElement.RatioShearList[0].ShearDir3)
                            {
                                maxValueElement = list[i];
                            }
                        }
                        else
                        {
                            if (list[i].RatioShearList[0].ShearDir3 >= maxValueElement.RatioShearList[0].ShearDir3)
                            {
                                maxValueElement = list[i];
                            }
                        }
                    }
                }
            }

            return maxValueElement;
        }

        /// <summary>
        /// È il risultato relativo a ogni fase specificata
        /// </summary>
        /// <param name="wallElementId">Id dell'elemento interessato.</param>
        /// <returns>Lista dei risultati.</returns>
        public List<ZValueCaverPair> GetTSFShearResult(int wallElementId, int stageId, int designAssumptionId)
        {
            // Returns the same stored list as the other per-stage getters, read here for its shear
            // entries. It is null when there are no results or the lookup threw.
            List<ZValueCaverPair> result = null;

            // Recupera risultati
            try
            {
                result = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception) { }

            return result;
        }

        /// <summary>
        /// Gets the caver result for Crack Width for the given list of elements specified.
        /// </summary>
        /// <param name="wallElementId">Id of the wall element id.</param>
        /// <returns>List of elements result for Crack Width.</returns>
        public List<ZValueCaverPair> GetCrackWidthResult(int wallElementId, int stageId, int designAssumptionId)
        {
            // Returns the same stored list again, read here for CrackWidth. It is null on missing
            // results or a failed lookup.
            List<ZValueCaverPair> result = null;

            // Recupera risultati
            try
            {
                result = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId).Result;
            }
            catch (System.Exception) { }

            return result;
        }

        /// <summary>
        /// Returns the largest absolute CrackWidth over all stages, or 0 as soon as one stage has a
        /// null Result.
        /// </summary>
        public double GetCrackWidthResultMax(int wallElementId, int designAssumptionId)
        {
            // Preallocate variables
            double max = 0;

            // Recupera risultati per design assumption, wall e limit state
            List<CaverResultByWallElementDesignAssumptionStage> byAllStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByAllStage();
            if (byAllStage != null)
            {
                for (int i = 0; i < byAllStage.Count; i++)
                {
                    if (byAllStage[i].Result == null)
                    {
                        return max;
                    }
                }
                max = byAllStage.Max(o => Math.Abs(o.Result.Max(i => Math.Abs(i.Value.RatioMoment.CrackWidth))));
            }
            return max;
        }

        /// <summary>
        /// Groups the tuples by design assumption, then delegates.
        /// </summary>
        public double GetCrackWidthResultMaxForEnvelope(int wallElementId, List<Tuple<int, int>> designAssumptionStageIds)
        {
            Dictionary<int, List<int>> designAssumptionStageIdsMap = new Dictionary<int, List<int>>();
            foreach (Tuple<int, int> designAssumptionAndStageId in designAssumptionStageIds)
            {
                if (!designAssumptionStageIdsMap.ContainsKey(designAssumptionAndStageId.Item1))
                {
                    designAssumptionStageIdsMap.Add(designAssumptionAndStageId.Item1, new List<int>());
                }
                designAssumptionStageIdsMap[designAssumptionAndStageId.Item1].Add(designAssumptionAndStageId.Item2);
            }

            return GetCrackWidthResultMaxForEnvelope(wallElementId, designAssumptionStageIdsMap);
        }

        /// <summary>
        /// Takes the signed maximum of CrackWidth over the listed stages, starting from 0. Stages
        /// without results are skipped, and an empty list makes Max throw.
        /// </summary>
        public double GetCrackWidthResultMaxForEnvelope(int wallElementId, Dictionary<int, List<int>> designAssumptionStageIdsMap)
        {
            double max = 0.0;
            foreach (KeyValuePair<int, List<int>> kvp in designAssumptionStageIdsMap)
            {
                int designAssumptionId = kvp.Key;
                foreach (int stageId in kvp.Value)
                {
                    CaverResultByWallElementDesignAssumptionStage caverResultForStage = _caverResult.GetByWallElement(wallElementId).GetByDesignAssumption(designAssumptionId).GetByStage(stageId);
                    if (caverResultForStage != null && caverResultForStage.Result != null)
                    {
                        max = Math.Max(max, (double)(caverResultForStage.Result.Max(o => o.Value.RatioMoment.CrackWidth)));
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Returns the value accumulated by Update in both populate methods. It spans every stage
        /// and every capacity item stored for the wall and design assumption, not a single stage.
        /// </summary>
        public double GetCaverMomentCapacityMax(int wallElementId, int designAssumptionId)
        {
            return _caverResultMomentCapacityMax.GetByWall(wallElementId).GetByDesignAssumption(designAssumptionId).Value;
        }

        /// <summary>
        /// Like the moment maximum, this spans all stages of the design assumption. On wall paths
        /// the values fed in include the spacing division.
        /// </summary>
        public double GetCaverShearCapacityMax(int wallelementId, int designAssumptionId)
        {
            return _caverResultShearCapacityMax.GetByWall(wallelementId).GetByDesignAssumption(designAssumptionId).Value;
        }

        /// <summary>
        /// Gets result's index to consider
        /// </summary>
        /// <param name="stage">Stage</param>
        /// <param name="designAssumptionId">Design assumption id</param>
        /// <returns>Index, if not found -1 is returned</returns>
        private int GetResultIndexToConsider(ParatiePlusModel.Model.ModelObject.Stage stage, int designAssumptionId)
        {
            // Stage.Parent must not be null. Design assumption ids are matched by Id.
            var designAssumption = stage.Parent.DesignAssumptionList.Where(o => o.Id == designAssumptionId).FirstOrDefault();
            // The index selects a position in caver.check, so the engine output must list its
            // checks in this order; for example, a SERVICE_PERMANENT assumption reads
            // caver.check[2]. A design assumption id not found in the stage's parent also yields
            // -1, and that wall or waler then stores nothing.
            if (designAssumption != null)
            {
                // ULTIMATE uses check 0. The three service states use checks 1 to 3. Any other limit
                // state returns -1.
                switch (designAssumption.LimitState)
                {
                    case LimitStateEnum.ULTIMATE:
                        return 0;

                    case LimitStateEnum.SERVICE:
                        return 1;

                    case LimitStateEnum.SERVICE_PERMANENT:
                        return 2;

                    case LimitStateEnum.SERVICE_FREQUENT:
                        return 3;

                    default:
                        return -1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Pulisce i risultati nel caso stiano ricalcolando
        /// </summary>
        private void ClearResults()
        {
            // The capacity maxima are reset here too, so they do not carry over between calls to
            // Populate.
            _caverResult = new CaverResult();
            // Because the stirrups container is replaced too, GetMinimumStirrupsArea reports only
            // the latest Populate run plus any PopulateWaler calls made after it.
            _caverResultMomentCapacityMax = new CaverMomentCapacityMax();
            _caverResultShearCapacityMax = new CaverShearCapacityMax();
            _caverResultStirrupsAreaMax = new CaverStirrupsAreaMax();
        }

        public static double CalculateIntersect(double x1, double y1, double x2, double y2)
        {
            // This is the zero crossing of the line through (x1,y1) and (x2,y2), where x is the
            // result value and y is the quota. For example, values 2 at z=10 and -2 at z=6 give
            // (-2*10 - 2*6)/(-4) = 8. The result is rounded to 6 decimals so that crossings
            // computed from different stages can land on the same dictionary key. If x1 equals x2,
            // the division produces infinity or NaN.
            return Math.Round((x2 * y1 - x1 * y2) / (x2 - x1), 6);
        }

        public string GetMinimumStirrupsArea(int designAssumptionId)
        {
            // Returns an empty string when nothing is stored or no section has a positive area.
            // Lines are joined with the platform newline, with no trailing newline.
            string toret = string.Empty;
            string units = string.Empty;
            string limit = string.Empty;
            // units is filled by reference and printed after each area.
            VerificationUtils.getStirrupsAreaCrackWidthLabel(ref units, ref limit);
            // A design assumption id of 0 lists every assumption, with duplicate lines removed.
            // Any other id lists only that assumption.
            if (_caverResultStirrupsAreaMax != null && _caverResultStirrupsAreaMax.Count > 0)
            {
                if (designAssumptionId != 0)
                {
                    // A null collection for the requested design assumption yields the empty
                    // string.
                    var caverStirrupsAreaByDesignAssumption = _caverResultStirrupsAreaMax.GetByDesignAssumption(designAssumptionId);
                    if (caverStirrupsAreaByDesignAssumption != null)
                    {
                        for (int i = 0; i < caverStirrupsAreaByDesignAssumption.Count; i++)
                        {
                            // Entries are listed in the order the container holds them. pair.Key
                            // is the section name obtained from the mapping passed to the populate
                            // methods.
                            var pair = caverStirrupsAreaByDesignAssumption[i];
                            // Only sections with a positive required stirrup area are reported.
                            if (pair.Value > 0)
                            {
                                if (toret != string.Empty)
                                {
                                    toret += System.Environment.NewLine;
                                }
                                // Any "^2;" in the unit label is rendered as a superscript two.
                                // The area is printed with two decimals.
                                toret += ParatiePlusLocalization.WallElementPropertyRes.Section + " \"" + pair.Key + "\" " + ParatiePlusLocalization.StructuralElementVerificationRes.StirrupsArea + " " + pair.Value.ToString("F2") + " " + units.Replace("^2;", "²") + " " + ParatiePlusLocalization.StructuralElementVerificationRes.GreaterThanProvided;
                            }
                        }
                    }
                }
                else
                {
                    // Duplicates are found by comparing whole text lines. Two assumptions
                    // reporting the same section with the same rounded area give one line, while
                    // different areas for one section give two. Example: 1.234 and 1.231 both
                    // print as 1.23 and yield a single line.
                    List<string> result = new List<string>();
                    for (int i = 0; i < _caverResultStirrupsAreaMax.Count; i++)
                    {
                        // Each entry's Value here is the per-section collection of one design
                        // assumption.
                        var stirrupsAreaByDesignAssumption = _caverResultStirrupsAreaMax[i];
                        if (stirrupsAreaByDesignAssumption.Value != null)
                        {
                            for (int j = 0; j < stirrupsAreaByDesignAssumption.Value.Count; j++)
                            {
                                var pair = stirrupsAreaByDesignAssumption.Value[j];
                                if (pair.Value > 0)
                                {
                                    var temp = ParatiePlusLocalization.WallElementPropertyRes.Section + " \"" + pair.Key + "\" " + ParatiePlusLocalization.StructuralElementVerificationRes.StirrupsArea + " " + pair.Value.ToString("F2") + " " + units.Replace("^2;", "²") + " " + ParatiePlusLocalization.StructuralElementVerificationRes.GreaterThanProvided;
                                    if (!result.Contains(temp))
                                    {
                                        result.Add(temp);
                                    }
                                }
                            }
                        }
                    }

                    if (result.Count > 0)
                    {
                        for (int i = 0; i < result.Count; i++)
                        {
                            if (toret != string.Empty)
                            {
                                toret += System.Environment.NewLine;
                            }
                            toret += result[i];
                        }
                    }
                }
            }
            return toret;
        }
    }
}
