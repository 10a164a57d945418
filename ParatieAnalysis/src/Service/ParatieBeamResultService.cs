/*
 * Reads beam results from a parsed analysis output and stores them by wall, design assumption,
 * stage and result type. It then serves per-stage curves, maxima, units and envelopes from those
 * stores. PopulateParatieBeamResult first gathers moment, shear, hoop force and axial curves into
 * a temporary BeamResult. It then copies each stage into _beamResult, either as read or as an
 * increment over a reference stage, and updates _beamMax as it goes. The result and maximum
 * getters see data only after a populate call has run. The Update*Envelope methods rebuild a
 * wall's envelope from chosen (design assumption, stage) pairs of _beamResult, so they must follow
 * populating, and the envelope getters return what the last update built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Utils;
using ParatiePlusModelAnalyzer;
using ParatiePlusModel.Model.ModelObject;

namespace ParatieAnalysis.Service
{
	public class ParatieBeamResultService
	{
		/// <summary>
		/// Nothing in _beamResult or _beamMax is cleared between populate calls. A later call
		/// overwrites matching wall, assumption, stage and type entries and keeps folding new
		/// values into the stored maxima.
		/// </summary>
		private BeamResult _beamResult;
		private BeamMax _beamMax;
		private BeamEnvelope _beamEnvelope;

		/// <summary>
		/// Unit strings come from result set headers. Each accepted set overwrites them, so they
		/// reflect the last set read, and they stay null until a set is accepted.
		/// </summary>
		private string _momentUom;
		private string _shearUom;
		private string _HoopForceUom;
		private string _axialUom;

		/// <summary>
		/// Each list holds the last (design assumption id, stage id) pairs used to build that
		/// type's envelope. Slab moment and slab shear share the beam moment and shear lists, and
		/// an update with null stores null.
		/// </summary>
		private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForMoment = new();
		private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForShear = new();
		private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForHoop = new();
		private List<Tuple<int, int>> _envelopeDesignAssumptionAndStageLoadedForAxial = new();

		public ParatieBeamResultService()
		{
			_beamResult = new BeamResult();
			_beamMax = new BeamMax();
			_beamEnvelope = new BeamEnvelope();
		}

		/// <summary>
		/// Set together with Populated only when the gathered BeamResult is not IsNull, so these
		/// describe the last call that found results, not a call that found nothing.
		/// </summary>
		public DesignSection DesignSection { get; private set; }
		public DesignAssumption DesignAssumption { get; private set; }
		public bool Populated { get; private set; }

		/// <summary>
		/// When ignoreIncremental is true, every stage is stored as its absolute result.
		/// designAssumption is read before the loop, so it must not be null once result holds a
		/// result set list. A null result or null list leaves every store and property unchanged.
		/// </summary>
		public void PopulateParatieBeamResult(Postpara result, DesignSection designSection, DesignAssumption designAssumption, bool ignoreIncremental)
		{
			if (result != null && result.ResultSetList != null)
			{
				var newBeamResult = new BeamResult();
				// The unfavourable dead load factor acts only as a switch. When it is present and
				// positive, every value goes through ApplyDesignAssumptionToActionResults;
				// otherwise values are kept as read.
				var factorUlt = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");

				foreach (var resultSet in result.ResultSetList)
				{
					// Only beam result sets with a stage are taken. Sets whose stage, wall or
					// group name cannot be translated to an id are skipped silently.
					if (resultSet != null && resultSet.Info != null && resultSet.Info.Keyword != null && resultSet.Info.Keyword.Trim().Equals(Constants.KeywordBeamResults) && resultSet.Info.Stage != null)
					{
						if (ParatieAnalysis.Utils.Conversion.TranslateParatieStageToStageId(designSection, resultSet.Info.Stage) != null)
						{
							if (ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall) != null)
							{
								if (ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group) != null)
								{
									int stageId = Conversion.TranslateParatieStageToStageId(designSection, resultSet.Info.Stage).Value;
									int wallElementId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Wall).Value;
									// The gathered results are keyed by groupId, which serves as
									// the wall element key for all later lookups.
									int groupId = ElementNameTranslator.GetIdFromParatieElementName(resultSet.Info.Group).Value;

									var momentListTemp = new List<ZValuePair>();
									var shearListTemp = new List<ZValuePair>();
									var hoopForceListTemp = new List<ZValuePair>();
									var axialListTemp = new List<ZValuePair>();

									foreach (var entry in resultSet.EntryList)
									{
										var momentZValuePair = new ZValuePair(entry.Z, entry.Moment);
										var shearZValuePair = new ZValuePair(entry.Z, entry.Shear);
										var hoopZValuePair = new ZValuePair(entry.Z, entry.HoopForce);
										var axialZValuePair = new ZValuePair(entry.Z, entry.Axial);

										if (factorUlt != null && factorUlt.Value > 0)
										{
											momentZValuePair.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(momentZValuePair.Value, designAssumption);
											shearZValuePair.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(shearZValuePair.Value, designAssumption);
											hoopZValuePair.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(hoopZValuePair.Value, designAssumption);
											axialZValuePair.Value = DesignAssumptionUtils.ApplyDesignAssumptionToActionResults(axialZValuePair.Value, designAssumption);
										}

										// Contains relies on ZValuePair's equality, so a repeated
										// entry within one set is kept once per result type.
										if (!momentListTemp.Contains(momentZValuePair))
										{
											momentListTemp.Add(momentZValuePair);
										}
										if (!shearListTemp.Contains(shearZValuePair))
										{
											shearListTemp.Add(shearZValuePair);
										}
										if (!hoopForceListTemp.Contains(hoopZValuePair))
										{
											hoopForceListTemp.Add(hoopZValuePair);
										}
										if (!axialListTemp.Contains(axialZValuePair))
										{
											axialListTemp.Add(axialZValuePair);
										}
									}

									// Several result sets can cover the same wall, assumption and
									// stage. The first sets the list, and later ones add only
									// pairs not already present, then the list is re-sorted with
									// the highest Z first. For example, stored (10,1),(8,2) plus
									// new (8,2),(6,3) gives (10,1),(8,2),(6,3).
									if (newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_MOMENT).ZValuePairList == null)
									{
										newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_MOMENT).ZValuePairList = momentListTemp.OrderByDescending(o => o.Z).ToList();
									}
									else
									{
										var tempXValuePairs = momentListTemp.Except(newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_MOMENT).ZValuePairList);
										tempXValuePairs = newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_MOMENT).ZValuePairList.Concat(tempXValuePairs).OrderByDescending(o => o.Z);
										newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_MOMENT).ZValuePairList = tempXValuePairs.ToList();
									}

									if (newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_SHEAR).ZValuePairList == null)
									{
										newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_SHEAR).ZValuePairList = shearListTemp.OrderByDescending(o => o.Z).ToList();
									}
									else
									{
										var tempXValuePairs = shearListTemp.Except(newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_SHEAR).ZValuePairList);
										tempXValuePairs = newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_SHEAR).ZValuePairList.Concat(tempXValuePairs).OrderByDescending(o => o.Z);
										newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_SHEAR).ZValuePairList = tempXValuePairs.ToList();
									}

									if (newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_HOOP_FORCE).ZValuePairList == null)
									{
										newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_HOOP_FORCE).ZValuePairList = hoopForceListTemp.OrderByDescending(o => o.Z).ToList();
									}
									else
									{
										var tempXValuePairs = hoopForceListTemp.Except(newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_HOOP_FORCE).ZValuePairList);
										tempXValuePairs = newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_HOOP_FORCE).ZValuePairList.Concat(tempXValuePairs).OrderByDescending(o => o.Z);
										newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_HOOP_FORCE).ZValuePairList = tempXValuePairs.ToList();
									}

									if (newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_AXIAL).ZValuePairList == null)
									{
										newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_AXIAL).ZValuePairList = axialListTemp.OrderByDescending(o => o.Z).ToList();
									}
									else
									{
										var tempXValuePairs = axialListTemp.Except(newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_AXIAL).ZValuePairList);
										tempXValuePairs = newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_AXIAL).ZValuePairList.Concat(tempXValuePairs).OrderByDescending(o => o.Z);
										newBeamResult.GetByWallElement(groupId).GetByDesignAssumption(designAssumption.Id).GetByStage(stageId).GetByType(ResultType.BEAM_AXIAL).ZValuePairList = tempXValuePairs.ToList();
									}

									// Units are read from the header of each accepted set, so the
									// last accepted set decides them.
									_momentUom = GetUomForResultItem("moment", resultSet);
									_shearUom = GetUomForResultItem("shear", resultSet);
									_HoopForceUom = GetUomForResultItem("hoop", resultSet);
									_axialUom = GetUomForResultItem("axial", resultSet);
								}
							}
						}
					}
				}

				// When no set was accepted, the stores, Populated and the design properties all
				// keep their previous values.
				if (!newBeamResult.IsNull())
				{
					// Only these four types are copied into the stores, so slab types are never
					// filled here even though GetUom accepts them.
					var resultTypes = new List<ResultType>
					{
						ResultType.BEAM_MOMENT,
						ResultType.BEAM_SHEAR,
						ResultType.BEAM_HOOP_FORCE,
						ResultType.BEAM_AXIAL
					};

					foreach (var wallElement in newBeamResult.Keys)
					{
						var newBeamResultByWallElement = newBeamResult.GetByWallElement(wallElement);

						foreach (var designAssumptionKey in newBeamResultByWallElement.Keys)
						{
							var newBeamResultByWallElementDesignAssumption = newBeamResultByWallElement.GetByDesignAssumption(designAssumptionKey);

							foreach (var stageId in newBeamResultByWallElementDesignAssumption.Keys)
							{
								// Reference stage codes work as follows: -1 stores the stage as
								// read, and -2 skips the stage entirely. Any other value names the
								// stage that is passed to GetBeamIncrement as the reference.
								var referenceStageId = -1;
								if (!ignoreIncremental)
								{
									referenceStageId = IncrementalResultsSettings.GetReferenceStageId(stageId);
								}

								if (referenceStageId != -2)
								{
									var newBeamResultByWallElementDesignAssumptionStage = newBeamResultByWallElementDesignAssumption.GetByStage(stageId);
									foreach (var resultType in resultTypes)
									{
										var newBeamResultByWallElementDesignAssumptionStageType = newBeamResultByWallElementDesignAssumptionStage.GetByType(resultType);

										if (referenceStageId != -1)
										{
											// The reference is looked up in the freshly gathered
											// results, not in _beamResult, so increments are
											// always taken against stage values of this same call.
											// When the lookup gives null, nothing is stored for
											// that stage and type.
											var referenceBeamResultByWallElementDesignAssumptionStageType = newBeamResult.GetByWallElement(wallElement).GetByDesignAssumption(designAssumptionKey).GetByStage(referenceStageId).GetByType(resultType);
											if (referenceBeamResultByWallElementDesignAssumptionStageType != null)
											{
												var increment = IncrementalResultsSettings.GetBeamIncrement(newBeamResultByWallElementDesignAssumptionStageType.ZValuePairList, referenceBeamResultByWallElementDesignAssumptionStageType.ZValuePairList);
												_beamResult.GetByWallElement(wallElement).GetByDesignAssumption(designAssumptionKey).GetByStage(stageId).GetByType(resultType).ZValuePairList = increment;
												_beamMax.GetByWall(wallElement).GetByDesignAssumption(designAssumptionKey).GetByType(resultType).UpdateMax(increment);
											}
										}
										else
										{
											// A copy keeps the stored list separate from the list
											// in the gathered results, which other stages may
											// still read as their reference.
											var zValueList = new List<ZValuePair>(newBeamResultByWallElementDesignAssumptionStageType.ZValuePairList);
											_beamResult.GetByWallElement(wallElement).GetByDesignAssumption(designAssumptionKey).GetByStage(stageId).GetByType(resultType).ZValuePairList = zValueList;
											// Maxima are tracked per wall, assumption and type,
											// not per stage, so UpdateMax folds in every stage and
											// every populate call.
											_beamMax.GetByWall(wallElement).GetByDesignAssumption(designAssumptionKey).GetByType(resultType).UpdateMax(zValueList);
										}
									}
								}
							}
						}
					}

					DesignSection = designSection;
					DesignAssumption = designAssumption;
					Populated = true;
				}
			}
		}

		/// <summary>
		/// Generic form of the typed getters below. stageId is the internal stage id that
		/// TranslateParatieStageToStageId produced during populating.
		/// </summary>
		public List<ZValuePair> GetResult(ResultType type, int wallId, int stageId, int designAssumptionId)
		{
			return _beamResult.GetByWallElement(wallId)
				.GetByDesignAssumption(designAssumptionId)
				.GetByStage(stageId)
				.GetByType(type)
				.ZValuePairList;
		}

		/// <summary>
		/// Returns the extreme tracked by UpdateMax over every stored stage of this wall and
		/// assumption.
		/// </summary>
		public ZValuePair GetMax(ResultType type, int wallId, int designAssumptionId)
		{
			return _beamMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByType(type).ZValuePair;
		}

		/// <summary>
		/// Slab moment and slab shear share the beam moment and shear units, and any other type
		/// throws NotSupportedException. The value is null until a set has been accepted.
		/// </summary>
		public string GetUom(ResultType type)
		{
			switch (type)
			{
				case ResultType.BEAM_AXIAL:
					return _axialUom;
				case ResultType.BEAM_HOOP_FORCE:
					return _HoopForceUom;
				case ResultType.BEAM_MOMENT:
				case ResultType.SLAB_MOMENT:
					return _momentUom;
				case ResultType.SLAB_SHEAR:
				case ResultType.BEAM_SHEAR:
					return _shearUom;
			}

			throw new NotSupportedException("ParatieBeamResultService.GetUom");
		}

		public List<ZValuePair> GetMomentResult(int wallId, int stageId, int designAssumptionId)
		{
			return _beamResult.GetByWallElement(wallId)
				.GetByDesignAssumption(designAssumptionId)
				.GetByStage(stageId)
				.GetByType(ResultType.BEAM_MOMENT)
				.ZValuePairList;
		}

		public ZValuePair GetMomentMax(int wallId, int designAssumptionId)
		{
			return _beamMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByType(ResultType.BEAM_MOMENT).ZValuePair;
		}

		public string GetMomentUom()
		{
			return _momentUom;
		}

		public List<ZValuePair> GetShearResult(int wallId, int stageId, int designAssumptionId)
		{
			return _beamResult.GetByWallElement(wallId)
				.GetByDesignAssumption(designAssumptionId)
				.GetByStage(stageId)
				.GetByType(ResultType.BEAM_SHEAR)
				.ZValuePairList;
		}

		public ZValuePair GetShearMax(int wallId, int designAssumptionId)
		{
			return _beamMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByType(ResultType.BEAM_SHEAR).ZValuePair;
		}

		public string GetShearUom()
		{
			return _shearUom;
		}

		public List<ZValuePair> GetHoopForceResult(int wallId, int stageId, int designAssumptionId)
		{
			return _beamResult.GetByWallElement(wallId)
				.GetByDesignAssumption(designAssumptionId)
				.GetByStage(stageId)
				.GetByType(ResultType.BEAM_HOOP_FORCE)
				.ZValuePairList;
		}

		public ZValuePair GetHoopForceMax(int wallId, int designAssumptionId)
		{
			return _beamMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByType(ResultType.BEAM_HOOP_FORCE).ZValuePair;
		}

		public string GetHoopForceUom()
		{
			return _HoopForceUom;
		}

		public List<ZValuePair> GetAxialResult(int wallId, int stageId, int designAssumptionId)
		{
			return _beamResult.GetByWallElement(wallId)
				.GetByDesignAssumption(designAssumptionId)
				.GetByStage(stageId)
				.GetByType(ResultType.BEAM_AXIAL)
				.ZValuePairList;
		}

		public ZValuePair GetAxialMax(int wallId, int designAssumptionId)
		{
			return _beamMax.GetByWall(wallId).GetByDesignAssumption(designAssumptionId).GetByType(ResultType.BEAM_AXIAL).ZValuePair;
		}

		public string GetAxialUom()
		{
			return _axialUom;
		}

		/// <summary>
		/// Scans every header entry and keeps the unit of the last entry whose item exactly equals
		/// the given name, using case-sensitive matching. Returns an empty string when none
		/// matches.
		/// </summary>
		private string GetUomForResultItem(string resultItem, ResultSet resultSet)
		{
			var uom = string.Empty;
			foreach (var entry in resultSet.Info.Entries)
			{
				if (entry.Item == resultItem)
				{
					uom = entry.Unit;
				}
			}
			return uom;
		}

		#region Envelope

		/// <summary>
		/// Rebuilds one wall's envelope for one type from scratch; it is cleared first, so pairs
		/// from an earlier call never remain. Item1 of each tuple is the design assumption id and
		/// Item2 the stage id. Pairs with no stored list are skipped, and a null list leaves the
		/// envelope empty. The list is recorded only after the envelope is built, so an unsupported
		/// type throws after the envelope has already changed.
		/// </summary>
		public void UpdateEnvelope(ResultType type, int wallId, List<Tuple<int, int>> listForEnvelope)
		{
			_beamEnvelope.GetByWall(wallId).GetByType(type).Clear();
			if (listForEnvelope != null)
			{
				foreach (var da_stage in listForEnvelope)
				{
					var zList = _beamResult.GetByWallElement(wallId)
									.GetByDesignAssumption(da_stage.Item1)
									.GetByStage(da_stage.Item2)
									.GetByType(type)
									.ZValuePairList;
					if (zList != null)
					{
						_beamEnvelope.GetByWall(wallId).GetByType(type).UpdateEnvelope(zList);
					}
				}
			}

			envelopeDesignAssumptionAndStageLoadedFor(type, listForEnvelope);
		}

		/// <summary>
		/// Slab types are filed under the beam moment and shear entries, and other types throw.
		/// </summary>
		private void envelopeDesignAssumptionAndStageLoadedFor(ResultType type, List<Tuple<int, int>> list)
		{
			switch (type)
			{
				case ResultType.BEAM_AXIAL:
					_envelopeDesignAssumptionAndStageLoadedForAxial = list;
					break;
				case ResultType.BEAM_HOOP_FORCE:
					_envelopeDesignAssumptionAndStageLoadedForHoop = list;
					break;
				case ResultType.BEAM_MOMENT:
				case ResultType.SLAB_MOMENT:
					_envelopeDesignAssumptionAndStageLoadedForMoment = list;
					break;
				case ResultType.SLAB_SHEAR:
				case ResultType.BEAM_SHEAR:
					_envelopeDesignAssumptionAndStageLoadedForShear = list;
					break;
				default:
					throw new NotSupportedException("envelopeDesignAssumptionAndStageLoadedFor");
			}
		}

		/// <summary>
		/// Any side other than LEFT or RIGHT returns null.
		/// </summary>
		public List<ZValuePair> GetEnvelope(Side side, ResultType type, int wallId)
		{
			if (side == Side.LEFT)
			{
				return _beamEnvelope.GetByWall(wallId).GetByType(type).EnvelopeListLeft;
			}
			else if (side == Side.RIGHT)
			{
				return _beamEnvelope.GetByWall(wallId).GetByType(type).EnvelopeListRight;
			}

			return null;
		}

		public List<ZValuePair> GetEnvelopeRight(ResultType type, int wallId)
		{
			return _beamEnvelope.GetByWall(wallId)
				.GetByType(type)
				.EnvelopeListRight;
		}

		public List<ZValuePair> GetEnvelopeLeft(ResultType type, int wallId)
		{
			return _beamEnvelope.GetByWall(wallId)
				.GetByType(type)
				.EnvelopeListLeft;
		}

		/// <summary>
		/// Reflects the last envelope update for this wall and type; after an update with a null or
		/// all-missing list it reflects only the cleared state.
		/// </summary>
		public ZValuePair GetEnvelopeMax(ResultType type, int wallId)
		{
			return _beamEnvelope.GetByWall(wallId).GetByType(type)
				.EnvelopeMax;
		}

		/// <summary>
		/// Performs the same steps as UpdateEnvelope with BEAM_MOMENT: clear, fold each pair's
		/// stored list, then record the list in the moment field.
		/// </summary>
		public void UpdateMomentEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)
		{
			_beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_MOMENT).Clear();
			if (listForEnvelope != null)
			{
				foreach (var da_stage in listForEnvelope)
				{
					var zList = _beamResult.GetByWallElement(wallId)
									.GetByDesignAssumption(da_stage.Item1)
									.GetByStage(da_stage.Item2)
									.GetByType(ResultType.BEAM_MOMENT)
									.ZValuePairList;
					if (zList != null)
					{
						_beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_MOMENT).UpdateEnvelope(zList);
					}
				}
			}

			_envelopeDesignAssumptionAndStageLoadedForMoment = listForEnvelope;
		}

		public List<ZValuePair> GetMomentEnvelopeRight(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId)
				.GetByType(ResultType.BEAM_MOMENT)
				.EnvelopeListRight;
		}

		public List<ZValuePair> GetMomentEnvelopeLeft(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId)
				.GetByType(ResultType.BEAM_MOMENT)
				.EnvelopeListLeft;
		}

		public ZValuePair GetMomentEnvelopeMax(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_MOMENT)
				.EnvelopeMax;
		}

		/// <summary>
		/// Same clear, fold and record steps as the moment version, applied to BEAM_SHEAR. The
		/// shear envelope getters then add stepped corner points when they read it.
		/// </summary>
		public void UpdateShearEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)
		{
			_beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_SHEAR).Clear();
			if (listForEnvelope != null)
			{
				foreach (var da_stage in listForEnvelope)
				{
					var zList = _beamResult.GetByWallElement(wallId)
									.GetByDesignAssumption(da_stage.Item1)
									.GetByStage(da_stage.Item2)
									.GetByType(ResultType.BEAM_SHEAR)
									.ZValuePairList;
					if (zList != null)
					{
						_beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_SHEAR).UpdateEnvelope(zList);
					}
				}
			}

			_envelopeDesignAssumptionAndStageLoadedForShear = listForEnvelope;
		}

		public List<ZValuePair> GetShearEnvelopeRight(int wallId)
		{
			// Turns the right envelope into a stepped outline by inserting a corner point between
			// each pair of neighbours. The larger value is held until the level of the next point,
			// then it steps. For example, (10,5),(8,3) becomes (10,5),(10,3),(8,3), and
			// (10,3),(8,5) becomes (10,3),(8,3),(8,5). A next value of 0 drops to zero at the
			// current Z. The inserts go into a copy of the envelope's list, and the extra i++
			// steps over each inserted point.
			var list = _beamEnvelope.GetByWall(wallId)
							.GetByType(ResultType.BEAM_SHEAR).EnvelopeListRight?.ToList();

			// The bound is re-read on every pass, so it grows with each insert. A list of zero or
			// one point is returned unchanged, and a missing envelope list stays null.
			for (int i = 0; list != null && i < list.Count - 1; i++)
			{
				if (list[i + 1].Value == 0)
				{
					list.Insert(i + 1, new ZValuePair(list[i].Z, 0));
					i++;
				}
				else if (list[i + 1].Value >= list[i].Value)
				{
					list.Insert(i + 1, new ZValuePair(list[i + 1].Z, list[i].Value));
					i++;
				}
				else
				{
					list.Insert(i + 1, new ZValuePair(list[i].Z, list[i + 1].Value));
					i++;
				}
			}

			return list;
		}

		public List<ZValuePair> GetShearEnvelopeLeft(int wallId)
		{
			// Mirror of the right-side stepping, except that here the smaller of two neighbouring
			// values is held. For example, (10,-5),(8,-3) becomes (10,-5),(8,-5),(8,-3), while
			// (10,-3),(8,-5) becomes (10,-3),(10,-5),(8,-5). A next value of zero again drops to
			// zero at the current Z, and inserts go into a copy, so the stored envelope is not
			// changed.
			var list = _beamEnvelope.GetByWall(wallId)
					   .GetByType(ResultType.BEAM_SHEAR).EnvelopeListLeft?.ToList();

			for (int i = 0; list != null && i < list.Count - 1; i++)
			{
				if (list[i + 1].Value == 0)
				{
					list.Insert(i + 1, new ZValuePair(list[i].Z, 0));
					i++;
				}
				else if (list[i + 1].Value <= list[i].Value)
				{
					list.Insert(i + 1, new ZValuePair(list[i].Z, list[i + 1].Value));
					i++;
				}
				else
				{
					list.Insert(i + 1, new ZValuePair(list[i + 1].Z, list[i].Value));
					i++;
				}
			}

			return list;
		}

		public ZValuePair GetShearEnvelopeMax(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_SHEAR)
				.EnvelopeMax;
		}

		/// <summary>
		/// Same clear, fold and record steps as the moment version, applied to BEAM_HOOP_FORCE.
		/// </summary>
		public void UpdateHoopForceEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)
		{
			_beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_HOOP_FORCE).Clear();
			if (listForEnvelope != null)
			{
				foreach (var da_stage in listForEnvelope)
				{
					var zList = _beamResult.GetByWallElement(wallId)
									.GetByDesignAssumption(da_stage.Item1)
									.GetByStage(da_stage.Item2)
									.GetByType(ResultType.BEAM_HOOP_FORCE)
									.ZValuePairList;
					if (zList != null)
					{
						_beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_HOOP_FORCE).UpdateEnvelope(zList);
					}
				}
			}

			_envelopeDesignAssumptionAndStageLoadedForHoop = listForEnvelope;
		}

		public List<ZValuePair> GetHoopForceEnvelopeRight(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId)
				.GetByType(ResultType.BEAM_HOOP_FORCE)
				.EnvelopeListRight;
		}

		public List<ZValuePair> GetHoopForceEnvelopeLeft(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId)
				.GetByType(ResultType.BEAM_HOOP_FORCE)
				.EnvelopeListLeft;
		}

		public ZValuePair GetHoopForceEnvelopeMax(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_HOOP_FORCE)
				.EnvelopeMax;
		}

		/// <summary>
		/// Same clear, fold and record steps as the moment version, applied to BEAM_AXIAL; the
		/// axial getters return the envelope lists without stepping.
		/// </summary>
		public void UpdateAxialEnvelope(int wallId, List<Tuple<int, int>> listForEnvelope)
		{
			_beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_AXIAL).Clear();
			if (listForEnvelope != null)
			{
				foreach (var da_stage in listForEnvelope)
				{
					var zList = _beamResult.GetByWallElement(wallId)
									.GetByDesignAssumption(da_stage.Item1)
									.GetByStage(da_stage.Item2)
									.GetByType(ResultType.BEAM_AXIAL)
									.ZValuePairList;
					if (zList != null)
					{
						_beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_AXIAL).UpdateEnvelope(zList);
					}
				}
			}

			_envelopeDesignAssumptionAndStageLoadedForAxial = listForEnvelope;
		}

		public List<ZValuePair> GetAxialEnvelopeRight(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId)
				.GetByType(ResultType.BEAM_AXIAL)
				.EnvelopeListRight;
		}

		public List<ZValuePair> GetAxialEnvelopeLeft(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId)
				.GetByType(ResultType.BEAM_AXIAL)
				.EnvelopeListLeft;
		}

		public ZValuePair GetAxialEnvelopeMax(int wallId)
		{
			return _beamEnvelope.GetByWall(wallId).GetByType(ResultType.BEAM_AXIAL)
				.EnvelopeMax;
		}

		#endregion Envelope
	}
}
