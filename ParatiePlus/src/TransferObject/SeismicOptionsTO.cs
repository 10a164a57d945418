/*
 * Copies seismic-analysis settings between the model type and an editable subclass, and compares
 * two editable copies. CreateTO builds the editable copy from a model object, CreateMO turns an
 * edited copy back into a new model object, and Clone duplicates an editable copy. All three
 * rebuild each physical quantity from its Value and put a default instance where the source holds
 * null, so the source and the result hold no quantity instance in common. EqualsByContent walks
 * the fields of two editable copies in a fixed sequence and returns false at the first mismatch.
 * The static builders keep no state between calls and each returns a new object.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Concurrent;

namespace ParatiePlus.TransferObject;
/// <summary>
/// Deriving from the model type gives the editable copy the same properties as the model, so it can
/// be passed wherever the model type is expected. The class declares no fields of its own and adds
/// only the three static builders and the content comparison.
/// </summary>
public class SeismicOptionsTO : ParatiePlusModel.Model.SeismicOptions
{
	/// <summary>
	/// The parameterless constructor is needed by the object initializers in CreateTO and Clone.
	/// </summary>
	public SeismicOptionsTO()
	{
	}

	/// <summary>
	/// Builds the editing copy from the model. Every physical quantity is rebuilt from its Value,
	/// so the copy never shares a quantity instance with the model, and edits to the copy leave the
	/// model untouched until CreateMO writes them back. A null quantity becomes a newly constructed
	/// default instead of staying null. Enums, booleans and stage ids are copied as they are.
	/// modelObject and its Ec8data must not be null, because both are dereferenced without a check.
	/// </summary>
	public static SeismicOptionsTO CreateTO(ParatiePlusModel.Model.SeismicOptions modelObject)
	{
		// Any property added to SeismicOptions has to be added here, in CreateMO, in Clone and in
		// EqualsByContent. A property missing from any one of them is silently dropped by that
		// path or ignored when two copies are compared.
		var seismicOptionsTO = new SeismicOptionsTO()
		{
			IncludeSeismicLoads = modelObject.IncludeSeismicLoads,
			BaseAccelerationCoefficient = modelObject.BaseAccelerationCoefficient is not null
				? new PhysicalPure(modelObject.BaseAccelerationCoefficient.Value)
				: new PhysicalPure(),
			ImportanceFactor = modelObject.ImportanceFactor is not null
				? new PhysicalPure(modelObject.ImportanceFactor.Value)
				: new PhysicalPure(),
			IsThrustCalculatedToBottomWall = modelObject.IsThrustCalculatedToBottomWall,
			IsWaterPerviousSoil = modelObject.IsWaterPerviousSoil,
			ResponseFactor = modelObject.ResponseFactor is not null
				? new PhysicalPure(modelObject.ResponseFactor.Value)
				: new PhysicalPure(),
			Us = modelObject.Us is not null
				? new PhysicalLength(modelObject.Us.Value)
				: new PhysicalLength(),
			Alpha = modelObject.Alpha is not null
				? new PhysicalPure(modelObject.Alpha.Value)
				: new PhysicalPure(),
			Beta = modelObject.Beta is not null
				? new PhysicalPure(modelObject.Beta.Value)
				: new PhysicalPure(),
			SiteSoilResponseFactor = modelObject.SiteSoilResponseFactor is not null
				? new PhysicalPure(modelObject.SiteSoilResponseFactor.Value)
				: new PhysicalPure(),
			TopographicSiteResponseFactor = modelObject.TopographicSiteResponseFactor is not null
				? new PhysicalPure(modelObject.TopographicSiteResponseFactor.Value)
				: new PhysicalPure(),
			VerticalAccelerationDownhill = modelObject.VerticalAccelerationDownhill is not null
				? new PhysicalPure(modelObject.VerticalAccelerationDownhill.Value)
				: new PhysicalPure(),
			VerticalAccelerationUphill = modelObject.VerticalAccelerationUphill is not null
				? new PhysicalPure(modelObject.VerticalAccelerationUphill.Value)
				: new PhysicalPure(),
			ExcessPorePressureParameter = modelObject.ExcessPorePressureParameter is not null
				? new PhysicalPure(modelObject.ExcessPorePressureParameter.Value)
				: new PhysicalPure(),
			ResponseFactorRegulationMethod = modelObject.ResponseFactorRegulationMethod,
			IncludeWallInertia = modelObject.IncludeWallInertia,
			SeismicMethod = modelObject.SeismicMethod,
			SeismicManualMode = modelObject.SeismicManualMode,
			WallBehavior = modelObject.WallBehavior,
			B = modelObject.B is not null
				? new PhysicalPure(modelObject.B.Value)
				: new PhysicalPure(),
			Alpha1 = modelObject.Alpha1 is not null
				? new PhysicalPure(modelObject.Alpha1.Value)
				: new PhysicalPure(),
			Alpha2 = modelObject.Alpha2 is not null
				? new PhysicalPure(modelObject.Alpha2.Value)
				: new PhysicalPure(),
			WestergaardVerticalStep = modelObject.WestergaardVerticalStep is not null
				? new PhysicalLength(modelObject.WestergaardVerticalStep.Value)
				: new PhysicalLength(0.2),
			WoodPressurePercentage = modelObject.WoodPressurePercentage is not null
				? new PhysicalPure(modelObject.WoodPressurePercentage.Value)
				: new PhysicalPure(),
			ResponseFactorCalculationMethod = modelObject.ResponseFactorCalculationMethod,
			PermanentDesignDisplacement = modelObject.PermanentDesignDisplacement is not null
				? new PhysicalLength(modelObject.PermanentDesignDisplacement.Value)
				: new PhysicalLength(),
			MaximumVelocity = modelObject.MaximumVelocity is not null
				? new PhysicalVelocity(modelObject.MaximumVelocity.Value)
				: new PhysicalVelocity(),
			MaximumVelocityOnMaximumAcceleration = modelObject.MaximumVelocityOnMaximumAcceleration is not null
				? new PhysicalPure(modelObject.MaximumVelocityOnMaximumAcceleration.Value)
				: new PhysicalPure(),
			Tc = modelObject.Tc is not null
				? new PhysicalVelocity(modelObject.Tc.Value)
				: new PhysicalVelocity(),
			TcSeconds = modelObject.TcSeconds is not null
				? new PhysicalTime(modelObject.TcSeconds.Value)
				: new PhysicalTime(),
			Ec8data = modelObject.Ec8data.CopyTo(),
			ZCapacityLeftWall = modelObject.ZCapacityLeftWall is not null
				? new PhysicalLength(modelObject.ZCapacityLeftWall.Value)
				: new PhysicalLength(),
			ZCapacityRightWall = modelObject.ZCapacityRightWall is not null
				? new PhysicalLength(modelObject.ZCapacityRightWall.Value)
				: new PhysicalLength(),
			DmaxLeftWall = modelObject.DmaxLeftWall is not null
				? new PhysicalLength(modelObject.DmaxLeftWall.Value)
				: new PhysicalLength(),
			DmaxRightWall = modelObject.DmaxRightWall is not null
				? new PhysicalLength(modelObject.DmaxRightWall.Value)
				: new PhysicalLength(),
			KhLeftWall = modelObject.KhLeftWall is not null
				? new PhysicalPure(modelObject.KhLeftWall.Value)
				: new PhysicalPure(),
			KhRightWall = modelObject.KhRightWall is not null
				? new PhysicalPure(modelObject.KhRightWall.Value)
				: new PhysicalPure(),
			KhAllWalls = modelObject.KhAllWalls is not null
				? new PhysicalPure(modelObject.KhAllWalls.Value)
				: new PhysicalPure(),
			DampLeftWall = modelObject.DampLeftWall is not null
				? new PhysicalPure(modelObject.DampLeftWall.Value)
				: new PhysicalPure(),
			DampRightWall = modelObject.DampRightWall is not null
				? new PhysicalPure(modelObject.DampRightWall.Value)
				: new PhysicalPure(),
			KhMin = modelObject.KhMin is not null
				? new PhysicalPure(modelObject.KhMin.Value)
				: new PhysicalPure(0.05),
			KhMax = modelObject.KhMax is not null
				? new PhysicalPure(modelObject.KhMax.Value)
				: new PhysicalPure(0.05),
			KhStep = modelObject.KhStep is not null
				? new PhysicalPure(modelObject.KhStep.Value)
				: new PhysicalPure(0.05),
			MilestoneStageId = modelObject.MilestoneStageId,
			LeftEarthquakeStageId = modelObject.LeftEarthquakeStageId,
			RightEarthquakeStageId = modelObject.RightEarthquakeStageId,
			MaxPushoverWallMovement = modelObject.MaxPushoverWallMovement is not null
				? new PhysicalLength(modelObject.MaxPushoverWallMovement.Value)
				: new PhysicalLength(0),
			SeismicPushoverDampingCriteria = modelObject.SeismicPushoverDampingCriteria,
			ApplyWoodOnOppositeWall = modelObject.ApplyWoodOnOppositeWall,
			StageId = modelObject.StageId
		};

		// The returned copy is a new object on every call; repeated calls never return the same
		// instance.
		return seismicOptionsTO;
	}

	/// <summary>
	/// Writes the editing copy back as a new model object. It uses the same per-field rules as
	/// CreateTO, so the model and the copy share no quantity instances afterwards. transferObject
	/// and its Ec8data must not be null.
	/// </summary>
	public static ParatiePlusModel.Model.SeismicOptions CreateMO(SeismicOptionsTO transferObject)
	{
		// The fallbacks here mirror those in CreateTO. For example, a model whose KhMin is null
		// goes through CreateTO and gets PhysicalPure(0.05). CreateMO then copies that 0.05, so
		// after the round trip the model holds 0.05 where it held null before.
		// WestergaardVerticalStep behaves the same way with 0.2, and MaxPushoverWallMovement with
		// 0.
		var seismicOptions = new ParatiePlusModel.Model.SeismicOptions()
		{
			IncludeSeismicLoads = transferObject.IncludeSeismicLoads,
			BaseAccelerationCoefficient = transferObject.BaseAccelerationCoefficient is not null
				? new PhysicalPure(transferObject.BaseAccelerationCoefficient.Value)
				: new PhysicalPure(),
			ImportanceFactor = transferObject.ImportanceFactor is not null
				? new PhysicalPure(transferObject.ImportanceFactor.Value)
				: new PhysicalPure(),
			IsThrustCalculatedToBottomWall = transferObject.IsThrustCalculatedToBottomWall,
			IsWaterPerviousSoil = transferObject.IsWaterPerviousSoil,
			ResponseFactor = transferObject.ResponseFactor is not null
				? new PhysicalPure(transferObject.ResponseFactor.Value)
				: new PhysicalPure(),
			Us = transferObject.Us is not null
				? new PhysicalLength(transferObject.Us.Value)
				: new PhysicalLength(),
			Alpha = transferObject.Alpha is not null
				? new PhysicalPure(transferObject.Alpha.Value)
				: new PhysicalPure(),
			Beta = transferObject.Beta is not null
				? new PhysicalPure(transferObject.Beta.Value)
				: new PhysicalPure(),
			SiteSoilResponseFactor = transferObject.SiteSoilResponseFactor is not null
				? new PhysicalPure(transferObject.SiteSoilResponseFactor.Value)
				: new PhysicalPure(),
			TopographicSiteResponseFactor = transferObject.TopographicSiteResponseFactor is not null
				? new PhysicalPure(transferObject.TopographicSiteResponseFactor.Value)
				: new PhysicalPure(),
			VerticalAccelerationDownhill = transferObject.VerticalAccelerationDownhill is not null
				? new PhysicalPure(transferObject.VerticalAccelerationDownhill.Value)
				: new PhysicalPure(),
			VerticalAccelerationUphill = transferObject.VerticalAccelerationUphill is not null
				? new PhysicalPure(transferObject.VerticalAccelerationUphill.Value)
				: new PhysicalPure(),
			ExcessPorePressureParameter = transferObject.ExcessPorePressureParameter is not null
				? new PhysicalPure(transferObject.ExcessPorePressureParameter.Value)
				: new PhysicalPure(),
			ResponseFactorRegulationMethod = transferObject.ResponseFactorRegulationMethod,
			IncludeWallInertia = transferObject.IncludeWallInertia,
			SeismicMethod = transferObject.SeismicMethod,
			SeismicManualMode = transferObject.SeismicManualMode,
			WallBehavior = transferObject.WallBehavior,
			B = transferObject.B is not null
				? new PhysicalPure(transferObject.B.Value)
				: new PhysicalPure(),
			Alpha1 = transferObject.Alpha1 is not null
				? new PhysicalPure(transferObject.Alpha1.Value)
				: new PhysicalPure(),
			Alpha2 = transferObject.Alpha2 is not null
				? new PhysicalPure(transferObject.Alpha2.Value)
				: new PhysicalPure(),
			WestergaardVerticalStep = transferObject.WestergaardVerticalStep is not null
				? new PhysicalLength(transferObject.WestergaardVerticalStep.Value)
				: new PhysicalLength(0.2),
			WoodPressurePercentage = transferObject.WoodPressurePercentage is not null
				? new PhysicalPure(transferObject.WoodPressurePercentage.Value)
				: new PhysicalPure(),
			ResponseFactorCalculationMethod = transferObject.ResponseFactorCalculationMethod,
			PermanentDesignDisplacement = transferObject.PermanentDesignDisplacement is not null
				? new PhysicalLength(transferObject.PermanentDesignDisplacement.Value)
				: new PhysicalLength(),
			MaximumVelocity = transferObject.MaximumVelocity is not null
				? new PhysicalVelocity(transferObject.MaximumVelocity.Value)
				: new PhysicalVelocity(),
			MaximumVelocityOnMaximumAcceleration = transferObject.MaximumVelocityOnMaximumAcceleration is not null
				? new PhysicalPure(transferObject.MaximumVelocityOnMaximumAcceleration.Value)
				: new PhysicalPure(),
			Tc = transferObject.Tc is not null
				? new PhysicalVelocity(transferObject.Tc.Value)
				: new PhysicalVelocity(),
			TcSeconds = transferObject.TcSeconds is not null
				? new PhysicalTime(transferObject.TcSeconds.Value)
				: new PhysicalTime(0),
			Ec8data = transferObject.Ec8data.CopyTo(),
			ZCapacityLeftWall = transferObject.ZCapacityLeftWall is not null
				? new PhysicalLength(transferObject.ZCapacityLeftWall.Value)
				: new PhysicalLength(),
			ZCapacityRightWall = transferObject.ZCapacityRightWall is not null
				? new PhysicalLength(transferObject.ZCapacityRightWall.Value)
				: new PhysicalLength(),
			DmaxLeftWall = transferObject.DmaxLeftWall is not null
				? new PhysicalLength(transferObject.DmaxLeftWall.Value)
				: new PhysicalLength(),
			DmaxRightWall = transferObject.DmaxRightWall is not null
				? new PhysicalLength(transferObject.DmaxRightWall.Value)
				: new PhysicalLength(),
			KhLeftWall = transferObject.KhLeftWall is not null
				? new PhysicalPure(transferObject.KhLeftWall.Value)
				: new PhysicalPure(),
			KhRightWall = transferObject.KhRightWall is not null
				? new PhysicalPure(transferObject.KhRightWall.Value)
				: new PhysicalPure(),
			KhAllWalls = transferObject.KhAllWalls is not null
				? new PhysicalPure(transferObject.KhAllWalls.Value)
				: new PhysicalPure(),
			DampLeftWall = transferObject.DampLeftWall is not null
				? new PhysicalPure(transferObject.DampLeftWall.Value)
				: new PhysicalPure(),
			DampRightWall = transferObject.DampRightWall is not null
				? new PhysicalPure(transferObject.DampRightWall.Value)
				: new PhysicalPure(),
			KhMin = transferObject.KhMin is not null
				? new PhysicalPure(transferObject.KhMin.Value)
				: new PhysicalPure(0.05),
			KhMax = transferObject.KhMax is not null
				? new PhysicalPure(transferObject.KhMax.Value)
				: new PhysicalPure(0.05),
			KhStep = transferObject.KhStep is not null
				? new PhysicalPure(transferObject.KhStep.Value)
				: new PhysicalPure(0.05),
			MilestoneStageId = transferObject.MilestoneStageId,
			LeftEarthquakeStageId = transferObject.LeftEarthquakeStageId,
			RightEarthquakeStageId = transferObject.RightEarthquakeStageId,
			MaxPushoverWallMovement = transferObject.MaxPushoverWallMovement is not null
				? new PhysicalLength(transferObject.MaxPushoverWallMovement.Value)
				: new PhysicalLength(0),
			SeismicPushoverDampingCriteria = transferObject.SeismicPushoverDampingCriteria,
			ApplyWoodOnOppositeWall = transferObject.ApplyWoodOnOppositeWall,
			StageId = transferObject.StageId
		};

		// The returned model object is new as well, so the caller decides where it replaces the
		// existing settings.
		return seismicOptions;
	}

	/// <summary>
	/// Produces an independent copy of an editing copy with the same per-field rules as CreateTO.
	/// Changing the clone leaves the source untouched, so the two can later be compared with
	/// EqualsByContent. The argument and its Ec8data must not be null.
	/// </summary>
	public static SeismicOptionsTO Clone(SeismicOptionsTO seismicOptionsTO)
	{
		// The null fallbacks here take effect when the source was built with the parameterless
		// constructor and a quantity was left null, or when a quantity was set to null after
		// creation. Otherwise every quantity in the clone is rebuilt from the source's Value.
		var seismicOptionsClone = new SeismicOptionsTO()
		{
			IncludeSeismicLoads = seismicOptionsTO.IncludeSeismicLoads,
			BaseAccelerationCoefficient = seismicOptionsTO.BaseAccelerationCoefficient is not null
				? new PhysicalPure(seismicOptionsTO.BaseAccelerationCoefficient.Value)
				: new PhysicalPure(),
			ImportanceFactor = seismicOptionsTO.ImportanceFactor is not null
				? new PhysicalPure(seismicOptionsTO.ImportanceFactor.Value)
				: new PhysicalPure(),
			IsThrustCalculatedToBottomWall = seismicOptionsTO.IsThrustCalculatedToBottomWall,
			IsWaterPerviousSoil = seismicOptionsTO.IsWaterPerviousSoil,
			ResponseFactor = seismicOptionsTO.ResponseFactor is not null
				? new PhysicalPure(seismicOptionsTO.ResponseFactor.Value)
				: new PhysicalPure(),
			Us = seismicOptionsTO.Us is not null
				? new PhysicalLength(seismicOptionsTO.Us.Value)
				: new PhysicalLength(),
			Alpha = seismicOptionsTO.Alpha is not null
				? new PhysicalPure(seismicOptionsTO.Alpha.Value)
				: new PhysicalPure(),
			Beta = seismicOptionsTO.Beta is not null
				? new PhysicalPure(seismicOptionsTO.Beta.Value)
				: new PhysicalPure(),
			SiteSoilResponseFactor = seismicOptionsTO.SiteSoilResponseFactor is not null
				? new PhysicalPure(seismicOptionsTO.SiteSoilResponseFactor.Value)
				: new PhysicalPure(),
			TopographicSiteResponseFactor = seismicOptionsTO.TopographicSiteResponseFactor is not null
				? new PhysicalPure(seismicOptionsTO.TopographicSiteResponseFactor.Value)
				: new PhysicalPure(),
			VerticalAccelerationDownhill = seismicOptionsTO.VerticalAccelerationDownhill is not null
				? new PhysicalPure(seismicOptionsTO.VerticalAccelerationDownhill.Value)
				: new PhysicalPure(),
			VerticalAccelerationUphill = seismicOptionsTO.VerticalAccelerationUphill is not null
				? new PhysicalPure(seismicOptionsTO.VerticalAccelerationUphill.Value)
				: new PhysicalPure(),
			ExcessPorePressureParameter = seismicOptionsTO.ExcessPorePressureParameter is not null
				? new PhysicalPure(seismicOptionsTO.ExcessPorePressureParameter.Value)
				: new PhysicalPure(),
			ResponseFactorRegulationMethod = seismicOptionsTO.ResponseFactorRegulationMethod,
			IncludeWallInertia = seismicOptionsTO.IncludeWallInertia,
			SeismicMethod = seismicOptionsTO.SeismicMethod,
			SeismicManualMode = seismicOptionsTO.SeismicManualMode,
			WallBehavior = seismicOptionsTO.WallBehavior,
			B = seismicOptionsTO.B is not null
				? new PhysicalPure(seismicOptionsTO.B.Value)
				: new PhysicalPure(),
			Alpha1 = seismicOptionsTO.Alpha1 is not null
				? new PhysicalPure(seismicOptionsTO.Alpha1.Value)
				: new PhysicalPure(),
			Alpha2 = seismicOptionsTO.Alpha2 is not null
				? new PhysicalPure(seismicOptionsTO.Alpha2.Value)
				: new PhysicalPure(),
			WestergaardVerticalStep = seismicOptionsTO.WestergaardVerticalStep is not null
				? new PhysicalLength(seismicOptionsTO.WestergaardVerticalStep.Value)
				: new PhysicalLength(0.2),
			WoodPressurePercentage = seismicOptionsTO.WoodPressurePercentage is not null
				? new PhysicalPure(seismicOptionsTO.WoodPressurePercentage.Value)
				: new PhysicalPure(),
			ResponseFactorCalculationMethod = seismicOptionsTO.ResponseFactorCalculationMethod,
			PermanentDesignDisplacement = seismicOptionsTO.PermanentDesignDisplacement is not null
				? new PhysicalLength(seismicOptionsTO.PermanentDesignDisplacement.Value)
				: new PhysicalLength(),
			MaximumVelocity = seismicOptionsTO.MaximumVelocity is not null
				? new PhysicalVelocity(seismicOptionsTO.MaximumVelocity.Value)
				: new PhysicalVelocity(),
			MaximumVelocityOnMaximumAcceleration = seismicOptionsTO.MaximumVelocityOnMaximumAcceleration is not null
				? new PhysicalPure(seismicOptionsTO.MaximumVelocityOnMaximumAcceleration.Value)
				: new PhysicalPure(),
			Tc = seismicOptionsTO.Tc is not null
				? new PhysicalVelocity(seismicOptionsTO.Tc.Value)
				: new PhysicalVelocity(),
			TcSeconds = seismicOptionsTO.TcSeconds is not null
				? new PhysicalTime(seismicOptionsTO.TcSeconds.Value)
				: new PhysicalTime(0),
			Ec8data = seismicOptionsTO.Ec8data.CopyTo(),
			ZCapacityLeftWall = seismicOptionsTO.ZCapacityLeftWall is not null
				? new PhysicalLength(seismicOptionsTO.ZCapacityLeftWall.Value)
				: new PhysicalLength(),
			ZCapacityRightWall = seismicOptionsTO.ZCapacityRightWall is not null
				? new PhysicalLength(seismicOptionsTO.ZCapacityRightWall.Value)
				: new PhysicalLength(),
			DmaxLeftWall = seismicOptionsTO.DmaxLeftWall is not null
				? new PhysicalLength(seismicOptionsTO.DmaxLeftWall.Value)
				: new PhysicalLength(),
			DmaxRightWall = seismicOptionsTO.DmaxRightWall is not null
				? new PhysicalLength(seismicOptionsTO.DmaxRightWall.Value)
				: new PhysicalLength(),
			KhLeftWall = seismicOptionsTO.KhLeftWall is not null
				? new PhysicalPure(seismicOptionsTO.KhLeftWall.Value)
				: new PhysicalPure(),
			KhRightWall = seismicOptionsTO.KhRightWall is not null
				? new PhysicalPure(seismicOptionsTO.KhRightWall.Value)
				: new PhysicalPure(),
			KhAllWalls = seismicOptionsTO.KhAllWalls is not null
				? new PhysicalPure(seismicOptionsTO.KhAllWalls.Value)
				: new PhysicalPure(),
			DampLeftWall = seismicOptionsTO.DampLeftWall is not null
				? new PhysicalPure(seismicOptionsTO.DampLeftWall.Value)
				: new PhysicalPure(),
			DampRightWall = seismicOptionsTO.DampRightWall is not null
				? new PhysicalPure(seismicOptionsTO.DampRightWall.Value)
				: new PhysicalPure(),
			KhMin = seismicOptionsTO.KhMin is not null
				? new PhysicalPure(seismicOptionsTO.KhMin.Value)
				: new PhysicalPure(0.05),
			KhMax = seismicOptionsTO.KhMax is not null
				? new PhysicalPure(seismicOptionsTO.KhMax.Value)
				: new PhysicalPure(0.05),
			KhStep = seismicOptionsTO.KhStep is not null
				? new PhysicalPure(seismicOptionsTO.KhStep.Value)
				: new PhysicalPure(0.05),
			MilestoneStageId = seismicOptionsTO.MilestoneStageId,
			LeftEarthquakeStageId = seismicOptionsTO.LeftEarthquakeStageId,
			RightEarthquakeStageId = seismicOptionsTO.RightEarthquakeStageId,
			MaxPushoverWallMovement = seismicOptionsTO.MaxPushoverWallMovement is not null
				? new PhysicalLength(seismicOptionsTO.MaxPushoverWallMovement.Value)
				: new PhysicalLength(0),
			SeismicPushoverDampingCriteria = seismicOptionsTO.SeismicPushoverDampingCriteria,
			ApplyWoodOnOppositeWall = seismicOptionsTO.ApplyWoodOnOppositeWall,
			StageId = seismicOptionsTO.StageId
		};

		// The clone and its source share only enum, boolean and id values, which are copied by
		// value.
		return seismicOptionsClone;
	}

	/// <summary>
	/// Compares two copies field by field and returns false at the first difference, so the order
	/// of the checks only affects speed, never the result. A null argument is never equal. When
	/// skipIncludeSeismicLoads is true, two copies that differ only in IncludeSeismicLoads compare
	/// as equal, so a caller can ask whether anything besides the on/off switch has changed.
	/// </summary>
	public bool EqualsByContent(SeismicOptionsTO? otherObject, bool skipIncludeSeismicLoads = false)
	{
		// The argument is checked before anything else, so none of the later comparisons ever
		// dereferences a null otherObject.
		if (otherObject is null)
		{
			// Returning false rather than throwing lets callers pass a possibly missing copy
			// straight in. A missing copy then simply counts as changed.
			return false;
		}

		// This is the only check that the optional flag can bypass. Every other field is always
		// compared.
		if (!skipIncludeSeismicLoads && IncludeSeismicLoads != otherObject.IncludeSeismicLoads)
		{
			// Example: two copies that match in every field except IncludeSeismicLoads, true on
			// one side and false on the other. With the default flag the method stops here and
			// returns false. With skipIncludeSeismicLoads set to true this check is bypassed, and
			// the method goes on to reach the final return true.
			return false;
		}
		// Each nullable quantity is checked in three steps. The first two steps return false when
		// exactly one side is null, and they must stay ahead of the EqualsByContent call below
		// them. The third step compares the values.
		if (BaseAccelerationCoefficient is not null
			&& otherObject.BaseAccelerationCoefficient is null)
			return false;

		// When both sides are null, neither of the two pair checks returns, and control falls
		// through to the content call below.
		if (BaseAccelerationCoefficient is null
			&& otherObject.BaseAccelerationCoefficient is not null)
			return false;

		// What counts as equal values for a quantity is decided by that quantity's own
		// EqualsByContent, not by this method. The same holds for every quantity comparison that
		// follows.
		if (!BaseAccelerationCoefficient.EqualsByContent(
				otherObject.BaseAccelerationCoefficient))
			return false;
		// ImportanceFactor uses the same three-step pattern: one side null, then the other side
		// null, then the values.
		if (ImportanceFactor is not null
			&& otherObject.ImportanceFactor is null)
			return false;

		// This is the mirror of the previous check. Keeping both halves means that null on either
		// side alone is a difference, whichever copy holds the value.
		if (ImportanceFactor is null
			&& otherObject.ImportanceFactor is not null)
			return false;

		// Reached only when both ImportanceFactor instances are present or both are null.
		if (!ImportanceFactor.EqualsByContent(
				otherObject.ImportanceFactor))
			return false;
		// Booleans and enums are compared by value and need no null handling.
		if (IsThrustCalculatedToBottomWall != otherObject.IsThrustCalculatedToBottomWall)
			return false;

		// IsWaterPerviousSoil is compared directly, in the same way as
		// IsThrustCalculatedToBottomWall just above.
		if (IsWaterPerviousSoil != otherObject.IsWaterPerviousSoil)
			return false;

		// Example: this copy holds a ResponseFactor and otherObject holds null. This check returns
		// false before the content call is ever made.
		if (ResponseFactor is not null
			&& otherObject.ResponseFactor is null)
			return false;

		// This covers the reverse case, where this copy is null and otherObject holds a
		// ResponseFactor. It also returns false.
		if (ResponseFactor is null
			&& otherObject.ResponseFactor is not null)
			return false;

		// ResponseFactor values are compared only after both null pair checks have let the pair
		// through.
		if (!ResponseFactor.EqualsByContent(
				otherObject.ResponseFactor))
			return false;
		// Us is a PhysicalLength rather than a PhysicalPure, but it goes through the same null
		// pair and content steps.
		if (Us is not null
		&& otherObject.Us is null)
			return false;

		// Second null pair check for Us.
		if (Us is null
			&& otherObject.Us is not null)
			return false;

		// Us lengths are compared through PhysicalLength's EqualsByContent.
		if (!Us.EqualsByContent(
				otherObject.Us))
			return false;
		// Alpha, Beta, Alpha1 and Alpha2 are separate fields. Each one is checked on its own, so a
		// value moved from one to another makes the copies unequal.
		if (Alpha is not null
		&& otherObject.Alpha is null)
			return false;

		// Second null pair check for Alpha.
		if (Alpha is null
			&& otherObject.Alpha is not null)
			return false;

		// Alpha value comparison.
		if (!Alpha.EqualsByContent(
				otherObject.Alpha))
			return false;
		// Beta follows the same pattern as Alpha.
		if (Beta is not null
		&& otherObject.Beta is null)
			return false;

		// Second null pair check for Beta.
		if (Beta is null
			&& otherObject.Beta is not null)
			return false;

		// Beta value comparison.
		if (!Beta.EqualsByContent(
				otherObject.Beta))
			return false;
		// SiteSoilResponseFactor and TopographicSiteResponseFactor are compared independently of
		// ResponseFactor. Matching ResponseFactor values alone are therefore not enough for
		// equality.
		if (SiteSoilResponseFactor is not null
		&& otherObject.SiteSoilResponseFactor is null)
			return false;

		// Second null pair check for SiteSoilResponseFactor.
		if (SiteSoilResponseFactor is null
			&& otherObject.SiteSoilResponseFactor is not null)
			return false;

		// SiteSoilResponseFactor value comparison.
		if (!SiteSoilResponseFactor.EqualsByContent(
				otherObject.SiteSoilResponseFactor))
			return false;
		// TopographicSiteResponseFactor uses the same three steps.
		if (TopographicSiteResponseFactor is not null
		&& otherObject.TopographicSiteResponseFactor is null)
			return false;

		// Second null pair check for TopographicSiteResponseFactor.
		if (TopographicSiteResponseFactor is null
			&& otherObject.TopographicSiteResponseFactor is not null)
			return false;

		// TopographicSiteResponseFactor value comparison.
		if (!TopographicSiteResponseFactor.EqualsByContent(
				otherObject.TopographicSiteResponseFactor))
			return false;
		// The downhill and uphill vertical accelerations are separate quantities. Equal downhill
		// values do not make the copies equal if the uphill values differ.
		if (VerticalAccelerationDownhill is not null
		&& otherObject.VerticalAccelerationDownhill is null)
			return false;

		// Second null pair check for VerticalAccelerationDownhill.
		if (VerticalAccelerationDownhill is null
			&& otherObject.VerticalAccelerationDownhill is not null)
			return false;

		// VerticalAccelerationDownhill value comparison.
		if (!VerticalAccelerationDownhill.EqualsByContent(
				otherObject.VerticalAccelerationDownhill))
			return false;
		// VerticalAccelerationUphill uses the same three steps.
		if (VerticalAccelerationUphill is not null
		&& otherObject.VerticalAccelerationUphill is null)
			return false;

		// Second null pair check for VerticalAccelerationUphill.
		if (VerticalAccelerationUphill is null
			&& otherObject.VerticalAccelerationUphill is not null)
			return false;

		// VerticalAccelerationUphill value comparison.
		if (!VerticalAccelerationUphill.EqualsByContent(
				otherObject.VerticalAccelerationUphill))
			return false;
		// ExcessPorePressureParameter is the last nullable quantity before the block of choice
		// fields.
		if (ExcessPorePressureParameter is not null
		&& otherObject.ExcessPorePressureParameter is null)
			return false;

		// Second null pair check for ExcessPorePressureParameter.
		if (ExcessPorePressureParameter is null
			&& otherObject.ExcessPorePressureParameter is not null)
			return false;

		// ExcessPorePressureParameter value comparison.
		if (!ExcessPorePressureParameter.EqualsByContent(
				otherObject.ExcessPorePressureParameter))
			return false;
		// Choice fields such as the regulation and calculation methods take part in equality, so
		// changing only a method selection makes two copies unequal.
		if (ResponseFactorRegulationMethod != otherObject.ResponseFactorRegulationMethod)
			return false;

		// IncludeWallInertia is a plain flag compared by value.
		if (IncludeWallInertia != otherObject.IncludeWallInertia)
			return false;

		// A different SeismicMethod makes the copies unequal even when every numeric value
		// matches.
		if (SeismicMethod != otherObject.SeismicMethod)
			return false;

		// SeismicManualMode is compared by value.
		if (SeismicManualMode != otherObject.SeismicManualMode)
			return false;

		// WallBehavior is compared by value. It is the last choice field before the quantity
		// checks resume.
		if (WallBehavior != otherObject.WallBehavior)
			return false;

		// B goes back to the three-step pattern used for the nullable quantities.
		if (B is not null
		&& otherObject.B is null)
			return false;

		// Second null pair check for B.
		if (B is null
			&& otherObject.B is not null)
			return false;

		// B value comparison.
		if (!B.EqualsByContent(
				otherObject.B))
			return false;
		// Alpha1 uses the same three steps.
		if (Alpha1 is not null
		&& otherObject.Alpha1 is null)
			return false;

		// Second null pair check for Alpha1.
		if (Alpha1 is null
			&& otherObject.Alpha1 is not null)
			return false;

		// Alpha1 value comparison.
		if (!Alpha1.EqualsByContent(
				otherObject.Alpha1))
			return false;
		// Alpha2 uses the same three steps.
		if (Alpha2 is not null
		&& otherObject.Alpha2 is null)
			return false;

		// Second null pair check for Alpha2.
		if (Alpha2 is null
			&& otherObject.Alpha2 is not null)
			return false;

		// Alpha2 value comparison.
		if (!Alpha2.EqualsByContent(
				otherObject.Alpha2))
			return false;
		// WoodPressurePercentage is checked here with null pair handling. WestergaardVerticalStep,
		// which sits next to it in the builders, is instead compared later among the quantities
		// that have no null pair checks.
		if (WoodPressurePercentage is not null
		&& otherObject.WoodPressurePercentage is null)
			return false;

		// Second null pair check for WoodPressurePercentage.
		if (WoodPressurePercentage is null
			&& otherObject.WoodPressurePercentage is not null)
			return false;

		// WoodPressurePercentage value comparison.
		if (!WoodPressurePercentage.EqualsByContent(
				otherObject.WoodPressurePercentage))
			return false;
		// ResponseFactorCalculationMethod is compared here, apart from
		// ResponseFactorRegulationMethod, which was checked earlier. Both selections must match.
		if (ResponseFactorCalculationMethod != otherObject.ResponseFactorCalculationMethod)
			return false;

		// PermanentDesignDisplacement is a PhysicalLength and goes through the three-step pattern.
		if (PermanentDesignDisplacement is not null
		&& otherObject.PermanentDesignDisplacement is null)
			return false;

		// Second null pair check for PermanentDesignDisplacement.
		if (PermanentDesignDisplacement is null
			&& otherObject.PermanentDesignDisplacement is not null)
			return false;

		// PermanentDesignDisplacement value comparison.
		if (!PermanentDesignDisplacement.EqualsByContent(
				otherObject.PermanentDesignDisplacement))
			return false;
		// MaximumVelocity is a PhysicalVelocity and is compared through that type's
		// EqualsByContent.
		if (MaximumVelocity is not null
		&& otherObject.MaximumVelocity is null)
			return false;

		// Second null pair check for MaximumVelocity.
		if (MaximumVelocity is null
			&& otherObject.MaximumVelocity is not null)
			return false;

		// MaximumVelocity value comparison.
		if (!MaximumVelocity.EqualsByContent(
				otherObject.MaximumVelocity))
			return false;
		// MaximumVelocityOnMaximumAcceleration is stored as its own PhysicalPure, not derived from
		// MaximumVelocity. A change to it alone therefore makes the copies unequal.
		if (MaximumVelocityOnMaximumAcceleration is not null
		&& otherObject.MaximumVelocityOnMaximumAcceleration is null)
			return false;

		// Second null pair check for MaximumVelocityOnMaximumAcceleration.
		if (MaximumVelocityOnMaximumAcceleration is null
			&& otherObject.MaximumVelocityOnMaximumAcceleration is not null)
			return false;

		// MaximumVelocityOnMaximumAcceleration value comparison.
		if (!MaximumVelocityOnMaximumAcceleration.EqualsByContent(
				otherObject.MaximumVelocityOnMaximumAcceleration))
			return false;
		// Tc is held as a PhysicalVelocity and TcSeconds as a PhysicalTime. The two are compared
		// independently, so a difference in either one alone makes the copies unequal.
		if (Tc is not null
		&& otherObject.Tc is null)
			return false;

		// Second null pair check for Tc.
		if (Tc is null
			&& otherObject.Tc is not null)
			return false;

		// Tc value comparison.
		if (!Tc.EqualsByContent(
				otherObject.Tc))
			return false;
		// TcSeconds uses the same three steps.
		if (TcSeconds is not null
		&& otherObject.TcSeconds is null)
			return false;

		// Second null pair check for TcSeconds.
		if (TcSeconds is null
			&& otherObject.TcSeconds is not null)
			return false;

		// TcSeconds value comparison.
		if (!TcSeconds.EqualsByContent(
				otherObject.TcSeconds))
			return false;
		// Ec8data follows the same null pair pattern, but its content is compared through its own
		// EqualsByContent rather than through a physical quantity.
		if (Ec8data is not null
		&& otherObject.Ec8data is null)
			return false;

		// Second null pair check for Ec8data.
		if (Ec8data is null
			&& otherObject.Ec8data is not null)
			return false;

		// Whatever Ec8data holds is compared by its own EqualsByContent, so what counts as a
		// difference inside it is decided there.
		if (!Ec8data.EqualsByContent(otherObject.Ec8data))
			return false;
		// From here on, quantities are compared without the null pair checks above. Both sides are
		// expected to hold values, which CreateTO and Clone always provide because they replace a
		// missing quantity with a default instance.
		if (!ZCapacityLeftWall.EqualsByContent(
				otherObject.ZCapacityLeftWall))
			return false;
		// Left and right wall values are compared separately. Two copies whose left and right
		// values are swapped compare as unequal.
		if (!ZCapacityRightWall.EqualsByContent(
				otherObject.ZCapacityRightWall))
			return false;
		// DmaxLeftWall is compared without null pair checks, like the rest of this block.
		if (!DmaxLeftWall.EqualsByContent(
				otherObject.DmaxLeftWall))
			return false;
		// DmaxRightWall is compared separately from DmaxLeftWall.
		if (!DmaxRightWall.EqualsByContent(
				otherObject.DmaxRightWall))
			return false;
		// DampLeftWall is compared without null pair checks.
		if (!DampLeftWall.EqualsByContent(
				otherObject.DampLeftWall))
			return false;
		// DampRightWall is compared separately from DampLeftWall.
		if (!DampRightWall.EqualsByContent(
				otherObject.DampRightWall))
			return false;
		// Example: two copies built by CreateTO from models that both lack KhMin each hold
		// PhysicalPure(0.05), so this check passes.
		if (!KhMin.EqualsByContent(
				otherObject.KhMin))
			return false;
		// KhMax falls back to 0.05 in the builders, just as KhMin does.
		if (!KhMax.EqualsByContent(
				otherObject.KhMax))
			return false;
		// KhStep also falls back to 0.05. Two copies built from models missing all three of KhMin,
		// KhMax and KhStep match on each of them.
		if (!KhStep.EqualsByContent(
				otherObject.KhStep))
			return false;
		// MaxPushoverWallMovement falls back to PhysicalLength(0) in every builder. Copies made
		// from models that lack it therefore match here.
		if (!MaxPushoverWallMovement.EqualsByContent(
				otherObject.MaxPushoverWallMovement))
			return false;
		// WestergaardVerticalStep falls back to PhysicalLength(0.2) in every builder. Two copies
		// whose sources both lacked it compare equal at 0.2.
		if (!WestergaardVerticalStep.EqualsByContent(
				otherObject.WestergaardVerticalStep))
			return false;
		// SeismicPushoverDampingCriteria and ApplyWoodOnOppositeWall are compared by value, like
		// the other choice fields.
		if (SeismicPushoverDampingCriteria != otherObject.SeismicPushoverDampingCriteria)
			return false;

		// ApplyWoodOnOppositeWall is a plain flag compared by value.
		if (ApplyWoodOnOppositeWall != otherObject.ApplyWoodOnOppositeWall)
			return false;

		// The per-wall and all-walls Kh values are compared after the pushover settings. Their
		// place in the sequence does not change the outcome.
		if (!KhLeftWall.EqualsByContent(
				otherObject.KhLeftWall))
			return false;

		// KhRightWall is compared independently of KhLeftWall.
		if (!KhRightWall.EqualsByContent(
				otherObject.KhRightWall))
			return false;

		// KhAllWalls is compared on its own, separately from the per-wall values. Matching
		// per-wall values do not make up for a difference here.
		if (!KhAllWalls.EqualsByContent(
			   otherObject.KhAllWalls))
			return false;
		// Stage ids are compared with !=, so two copies that point to different stages are unequal
		// even when every numeric value matches.
		if (MilestoneStageId != otherObject.MilestoneStageId)
			return false;

		// LeftEarthquakeStageId and RightEarthquakeStageId are compared separately, so swapping
		// them makes the copies unequal.
		if (LeftEarthquakeStageId != otherObject.LeftEarthquakeStageId)
			return false;

		// Third of the stage id checks, after MilestoneStageId and LeftEarthquakeStageId.
		if (RightEarthquakeStageId != otherObject.RightEarthquakeStageId)
			return false;
		// StageId is checked last. The milestone and both earthquake stage ids matching is not
		// enough if StageId differs.
		if (StageId != otherObject.StageId)
			return false;
		// Reached only when every compared field matches, including IncludeSeismicLoads unless the
		// caller chose to skip it.
		return true;
	}
}
