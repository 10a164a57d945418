/*
 * Builds default surface surcharges for the slope-stability embankment wizards, and offers lookups
 * and edits on the project's design sections, stages and their analysis data. The wizard path
 * reads geometry and load values from SlopeStabWizardData. It converts fixed M_KN_S_K defaults
 * into the project's unit system and creates surcharges through the surface surcharge service,
 * attaching them to the first stage of the first design section. The edit methods write into the
 * section of the current stage or the object passed in. Most of them end by sending a MODIFY event
 * through the default WeakReferenceMessenger; the wall stage-data setter sends none. Lookups scan
 * the project's section list in order and return the first match.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;
using ParatiePlus.TransferObject;
using Clipper2Lib;

namespace ParatiePlus.Service.Core.Impl
{
	public partial class MainModelService: IMainModelService
	{

		/// <summary>
		/// Adds the wizard's default loads to the first stage: a traffic surcharge when Q is
		/// positive, then, for EMBANKMENT only, live loads chosen by the live load pattern and,
		/// after the LM71 pattern, a rail platform load. It requires at least one design section
		/// holding at least one stage.
		/// </summary>
		private void CreateDefaultSlopeStabilitySurcharges(SlopeStabWizardData wdata)
		{
			if (wdata == null) return;

			if (wdata.Wizard != SlopeStabWizardEnum.EMBANKMENT && wdata.Wizard != SlopeStabWizardEnum.SIMPLE_EMBANKMENT)
				return;

			double Xmin = wdata.Xmin_Embk.Value.Value;
			double Xmax = wdata.Xmax_Embk.Value.Value;
			double Xwall = wdata.Xwall_Embk.Value.Value;
			double Ztop = wdata.Ztop_Embk.Value.Value;
			double Zwt = wdata.Zwt_Embk.Value.Value;
			double Zbase = wdata.Zbase_Embk.Value.Value;
			double H1 = wdata.H1_Embk.Value.Value;
			double B1 = wdata.B1_Embk.Value.Value;
			double H2 = wdata.H2_Embk.Value.Value;
			double B2 = wdata.B2_Embk.Value.Value;
			double B3 = wdata.B3_Embk.Value.Value;
			//simple embankment does not have B2 and B3
			if (wdata.Wizard == SlopeStabWizardEnum.SIMPLE_EMBANKMENT)
			{
				B2 = 0;
				B3 = 0;
			}

			double Q = wdata.Q_Embk.Value.Value;
			double Qdist = wdata.Qdistance_Embk.Value.Value;
			double Xmax_max = Math.Max(Xmax, Xwall + B1 + B2 + B3);
			var liveLoadPattern = wdata.LiveLoadPattern_Embk;

			
			// The 10 is a length in the M_KN_S_K system; UomSystem.Convert brings it into the
			// project's units, and the nested Value reads out the raw double. Every fixed default
			// below follows the same pattern.
			PhysicalLength val = new PhysicalLength(UomSystem.Convert(new PhysicalLength(10), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
			double suppXmin = new PhysicalLength(val.Value).Value.Value;


			// Setting CurrentStage is a side effect: after the wizard runs,
			// GetCurrentDesignSection and the edit methods that read CurrentStage act on the first
			// section through its first stage.
			ServiceLocator.ApplicationService.CurrentStage = _project.DesignSectionList[0].StageList[0];
			Stage firstStage = ServiceLocator.ApplicationService.CurrentStage;
			Stage? secondStage = null;
			// Only the LM71 branch uses the second stage, to move its seismic loads there.
			if (_project.DesignSectionList[0].StageList.Count > 1)
			{
				secondStage = _project.DesignSectionList[0].StageList[1];
			}
			// The first stage receives a new Surcharges object with a fresh GUID before any load
			// is added.
			firstStage.Surcharges = new Surcharges(GuidGenerator.GenerateNewGuid());

			//TRAFFIC LOAD
			if (Q > 0)
			{
				// The traffic load spans from Xmin to Qdist short of Xwall at elevation Ztop. For
				// example, Xmin = -30, Xwall = 0 and Qdist = 2 give a strip from -30 to -2 under
				// constant pressure Q. A zero or negative Q adds nothing.
				SurfaceSurcharge srf = new SurfaceSurcharge();
				srf = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(null, false);
  
				//set data
				srf.StartPressure = new PhysicalPressure(Q);
				srf.EndPressure = new PhysicalPressure(Q);
				srf.StartX = new PhysicalLength(Xmin);
				srf.EndX = new PhysicalLength(Xwall - Qdist);
				srf.Quota = new PhysicalLength(Ztop);

				srf.IsLiveLoad = false;
				srf.Wall = null;
				srf.PlaceAnyWay = true;
				srf.DispersionAngle = new PhysicalAngle(45);
				srf.Name = "Top Surcharge";

				// Each surcharge goes through the same three steps: it is added to the first
				// stage's design section, given stage-dependent data for the first stage, then
				// passed to ActivateFromStage with that stage.
				ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(srf, firstStage.Parent);
				ServiceLocator.SurfaceSurchargeService.CreateSurfaceSurchargeStageDependentData(firstStage, srf);
				ServiceLocator.ActivationService.ActivateFromStage(srf, firstStage);
			}

			// The simple embankment stops after the traffic load, so it also never receives the
			// rail platform load further down.
			if (wdata.Wizard == SlopeStabWizardEnum.SIMPLE_EMBANKMENT)
				return; //no live loads

			//Hidrogeological Hazard Analysis Rules
			//D.M. 17/01/2018
			//(cassa piena)
			double Q_RARE_LIVE = 0;

			// UNIFORM_20KPA returns right after its load, so only LM71 reaches the rail platform
			// load below. UNKNOWN and any other value return without adding a live load.
			switch (liveLoadPattern)
            {
				case LiveLoadPatternDistributionOnTop.UNIFORM_20KPA:
                    {
						SurfaceSurcharge liveUniformSrf = new SurfaceSurcharge();
						liveUniformSrf = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(null, false);

						// The converted default pressure is kept in Q_RARE_LIVE and applied
						// uniformly from Xmin up to Xwall at Ztop.
						PhysicalPressure defaultLiveQ = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(20), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
						Q_RARE_LIVE = new PhysicalPressure(defaultLiveQ.Value).Value.Value;
						liveUniformSrf.StartPressure = new PhysicalPressure(Q_RARE_LIVE);
						liveUniformSrf.EndPressure = new PhysicalPressure(Q_RARE_LIVE);
						liveUniformSrf.StartX = new PhysicalLength(Xmin);
						liveUniformSrf.EndX = new PhysicalLength(Xwall);
						liveUniformSrf.Quota = new PhysicalLength(Ztop);
						liveUniformSrf.IsLiveLoad = true;
						liveUniformSrf.PlaceAnyWay = true;
						liveUniformSrf.Wall = null;
						liveUniformSrf.DispersionAngle = new PhysicalAngle(45);
						liveUniformSrf.Name = "Live Uniform Top Surcharge";

						ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(liveUniformSrf, firstStage.Parent);
						ServiceLocator.SurfaceSurchargeService.CreateSurfaceSurchargeStageDependentData(firstStage, liveUniformSrf);
						ServiceLocator.ActivationService.ActivateFromStage(liveUniformSrf, firstStage);
					}
					return;
				case LiveLoadPatternDistributionOnTop.LM71:
					{
						// Three lengths and one pressure are converted from M_KN_S_K to project
						// units. The lengths place two strips, each modD wide, short of Xwall.
						PhysicalLength val1 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(3), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
						double modD = new PhysicalLength(val1.Value).Value.Value;
						PhysicalLength val2 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2.8), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
						double DistAssi = new PhysicalLength(val2.Value).Value.Value;
						PhysicalLength val3 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1.5), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
						double DistRuotaRilev = new PhysicalLength(val3.Value).Value.Value;
						PhysicalPressure defaultLiveQ = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(52.08), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
						Q_RARE_LIVE = new PhysicalPressure(defaultLiveQ.Value).Value.Value;

						//FAR
						SurfaceSurcharge loadFAR = new SurfaceSurcharge();
						loadFAR = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(null, false);

						//set data
						loadFAR.StartPressure = new PhysicalPressure(Q_RARE_LIVE);
						loadFAR.EndPressure = new PhysicalPressure(Q_RARE_LIVE);
						// Worked in metres with Xwall = 0: modD = 3, DistAssi = 2.8 and
						// DistRuotaRilev = 1.5 place FAR from -10.3 to -7.3 and NEAR from -5.8 to
						// -2.8. That leaves a gap of 1.5 between the two strips.
						loadFAR.StartX = new PhysicalLength(Xwall - 2 * modD - DistRuotaRilev - DistAssi);
						loadFAR.EndX = new PhysicalLength(Xwall - modD - DistRuotaRilev - DistAssi);
						loadFAR.Quota = new PhysicalLength(Ztop);
						loadFAR.IsLiveLoad = true;
						loadFAR.PlaceAnyWay = true;
						loadFAR.Wall = null;
						loadFAR.DispersionAngle = new PhysicalAngle(45);
						loadFAR.Name = "Live Uniform Top Surcharge FAR";
						//add
						ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(loadFAR, firstStage.Parent);
						ServiceLocator.SurfaceSurchargeService.CreateSurfaceSurchargeStageDependentData(firstStage, loadFAR);
						ServiceLocator.ActivationService.ActivateFromStage(loadFAR, firstStage);

						//NEAR
						SurfaceSurcharge loadNEAR = new SurfaceSurcharge();
						loadNEAR = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(null, false);

						//set data
						loadNEAR.StartPressure = new PhysicalPressure(Q_RARE_LIVE);
						loadNEAR.EndPressure = new PhysicalPressure(Q_RARE_LIVE);
						loadNEAR.StartX = new PhysicalLength(Xwall - modD - DistAssi);
						loadNEAR.EndX = new PhysicalLength(Xwall - DistAssi);
						loadNEAR.Quota = new PhysicalLength(Ztop);
						loadNEAR.IsLiveLoad = true;
						loadNEAR.PlaceAnyWay = true;
						loadNEAR.Wall = null;
						loadNEAR.DispersionAngle = new PhysicalAngle(45);
						loadNEAR.Name = "Live Uniform Top Surcharge NEAR";
						//add
						ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(loadNEAR, firstStage.Parent);
						ServiceLocator.SurfaceSurchargeService.CreateSurfaceSurchargeStageDependentData(firstStage, loadNEAR);
						ServiceLocator.ActivationService.ActivateFromStage(loadNEAR, firstStage);

						//SEISMIC
						//FAR
						SurfaceSurcharge EqkloadFAR = new SurfaceSurcharge();
						EqkloadFAR = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(null, false);

						//set data
						EqkloadFAR.StartPressure = new PhysicalPressure(Q_RARE_LIVE * 0.2);
						EqkloadFAR.EndPressure = new PhysicalPressure(Q_RARE_LIVE * 0.2);
						EqkloadFAR.StartX = new PhysicalLength(Xwall - 2 * modD - DistRuotaRilev - DistAssi);
						EqkloadFAR.EndX = new PhysicalLength(Xwall - modD - DistRuotaRilev - DistAssi);
						EqkloadFAR.Quota = new PhysicalLength(Ztop);
						EqkloadFAR.PlaceAnyWay = true;
						EqkloadFAR.Wall = null;
						EqkloadFAR.IsLiveLoad = true;
						EqkloadFAR.DispersionAngle = new PhysicalAngle(45);
						EqkloadFAR.Name = "EqkLive Uniform Top Surcharge FAR";
						//add
						ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(EqkloadFAR, firstStage.Parent);
						ServiceLocator.SurfaceSurchargeService.CreateSurfaceSurchargeStageDependentData(firstStage, EqkloadFAR);
						ServiceLocator.ActivationService.ActivateFromStage(EqkloadFAR, firstStage);

						//NEAR
						SurfaceSurcharge EqkloadNEAR = new SurfaceSurcharge();
						EqkloadNEAR = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(null, false);

						//set data
						EqkloadNEAR.StartPressure = new PhysicalPressure(Q_RARE_LIVE * 0.2);
						EqkloadNEAR.EndPressure = new PhysicalPressure(Q_RARE_LIVE * 0.2);
						EqkloadNEAR.StartX = new PhysicalLength(Xwall - modD - DistAssi);
						EqkloadNEAR.EndX = new PhysicalLength(Xwall - DistAssi);
						EqkloadNEAR.Quota = new PhysicalLength(Ztop);
						EqkloadNEAR.IsLiveLoad = true;
						EqkloadNEAR.PlaceAnyWay = true;
						EqkloadNEAR.Wall = null;
						EqkloadNEAR.DispersionAngle = new PhysicalAngle(45);
						EqkloadNEAR.Name = "Eqk Live Uniform Top Surcharge NEAR";
						//add
						ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(EqkloadNEAR, firstStage.Parent);
						ServiceLocator.SurfaceSurchargeService.CreateSurfaceSurchargeStageDependentData(firstStage, EqkloadNEAR);
						ServiceLocator.ActivationService.ActivateFromStage(EqkloadNEAR, firstStage);

						//if there is a second stage, switch off the static loads there and move the seismic loads to it
						if (secondStage != null)
						{
							// With a second stage, the static pair is deactivated from the second
							// stage, and the seismic pair is deactivated from the first stage and
							// activated from the second. With a single stage, all four loads keep
							// their activation from the first stage.
							ServiceLocator.ActivationService.DeactivateFromStage(loadFAR, secondStage);
							ServiceLocator.ActivationService.DeactivateFromStage(loadNEAR, secondStage);

							ServiceLocator.ActivationService.DeactivateFromStage(EqkloadFAR, firstStage);
							ServiceLocator.ActivationService.DeactivateFromStage(EqkloadNEAR, firstStage);

							ServiceLocator.ActivationService.ActivateFromStage(EqkloadFAR, secondStage);
							ServiceLocator.ActivationService.ActivateFromStage(EqkloadNEAR, secondStage);
						}

					}
					// Leaves the switch so that the rail platform load below is added after the
					// LM71 loads.
					break;
				case LiveLoadPatternDistributionOnTop.UNKNOWN:
					return;
				default:
					return;

			}

			//RAILWAY PLATFORM LOAD
			SurfaceSurcharge railSrf = new SurfaceSurcharge();
			railSrf = ServiceLocator.SurfaceSurchargeService.CreateDefaultSurfaceSurcharge(null, false);

			// The rail load applies the converted pressure Q10 over a strip Dist10 long that ends
			// DistTR short of Xwall; with Xwall = 0 in metres it spans -11.6 to -1.5. It is not a
			// live load, and its PlaceAnyWay and Wall keep whatever CreateDefaultSurfaceSurcharge
			// gave them.
			PhysicalPressure defaultQ = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(14.4), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
			double Q10 = new PhysicalPressure(defaultQ.Value).Value.Value;
			PhysicalLength val6 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(10.1), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
			double Dist10 = new PhysicalLength(val6.Value).Value.Value;
			PhysicalLength val7 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1.5), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
			double DistTR = new PhysicalLength(val7.Value).Value.Value;
			
			railSrf.StartPressure = new PhysicalPressure(Q10);
			railSrf.EndPressure = new PhysicalPressure(Q10);
			railSrf.StartX = new PhysicalLength(Xwall - Dist10 - DistTR);
			railSrf.EndX = new PhysicalLength(Xwall - DistTR);
			railSrf.Quota = new PhysicalLength(Ztop);
			railSrf.IsLiveLoad = false;
			railSrf.DispersionAngle = new PhysicalAngle(45);
			railSrf.Name = "Rail Platform Load";

			ServiceLocator.SurfaceSurchargeService.AddSurfaceSurcharge(railSrf, firstStage.Parent);
			ServiceLocator.SurfaceSurchargeService.CreateSurfaceSurchargeStageDependentData(firstStage, railSrf);
			ServiceLocator.ActivationService.ActivateFromStage(railSrf, firstStage);
		}

		/// <summary>
		/// Linear scan that returns the first section with the given Id, or null when none matches.
		/// </summary>
		public DesignSection GetDesignSectionById(int id)
		{
			foreach (DesignSection designSection in _project.DesignSectionList)
			{
				if (designSection.Id == id)
				{
					return designSection;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns null when no project is loaded. Otherwise it returns the project's own list
		/// object, so changes a caller makes to it change the project.
		/// </summary>
		public List<DesignSection> GetDesignSections()
		{
			if (_project == null)
			{
				return null;
			}
			return _project.DesignSectionList;
		}

		/// <summary>
		/// The section edited is the parent of the application's current stage, found through
		/// ApplicationService.
		/// </summary>
		public void ModifyDesignSectionProperties(int id, string name, PhysicalLength xmin, PhysicalLength xmax, PhysicalLength zmin, PhysicalLength zmax, Dictionary<int, TopLine> topLines, bool axisymm)
		{
			logger.Debug("ModifyDesignSectionProperties ********************************************");
			DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

			designSection.Name = name;
			designSection.XMin = xmin;
			designSection.XMax = xmax;
			designSection.ZMin = zmin;
			designSection.ZMax = zmax;
			designSection.Axisymm = axisymm;
			// Water lines of each stage are recalculated after the new bounds are assigned above.
			// A stage whose Id is a key in topLines gets that top line, which CutTopLine then
			// trims to xmin..xmax and zmin..zmax. Stages missing from topLines keep their existing
			// top line, and it is not cut again.
			foreach (Stage stage in designSection.StageList)
			{
				ServiceLocator.WaterLineService.RecalculateAfterDesignSectionModify(designSection, stage);
				if(topLines.ContainsKey(stage.Id))
				{
					stage.TopLine = topLines[stage.Id];
					CutTopLine(stage, xmin, xmax, zmin, zmax);
				}
			}
			
			logger.Debug("EVENT SND - DesignSectionBasicProperties - MODIFY");
			// One event carrying the whole section is sent only after every stage has been
			// updated.
			WeakReferenceMessenger.Default.Send<Event<DesignSection>>(new Event<DesignSection>(EventType.MODIFY, designSection));
		}

		public void ModifySlopeStabilityAnalysisProperties(Stage stage, SlopeStabilityAnalysisProperty slopeStabilityAnalysisProperties)
		{
			logger.Debug("ModifySlopeStabilityAnalysisProperties ********************************************");
			// The stage's whole property object is replaced, and the MODIFY event carries the
			// stage rather than the property.
			stage.SlopeStabilityAnalysisProperty = slopeStabilityAnalysisProperties;

			logger.Debug("EVENT SND - SlopeStabilityAnalysisProperty - MODIFY");
			WeakReferenceMessenger.Default.Send<Event<Stage>>(new Event<Stage>(EventType.MODIFY, stage));
		}

		public void ModifySlopePointGridProperties(Stage stage, PointGrid pointGrid, int pointIndex)
		{
			logger.Debug("ModifySlopeStabilityAnalysisProperties ********************************************");
			// Replaces one grid in PolylinePointGrids by position, so pointIndex must address an
			// existing entry.
			stage.SlopeStabilityAnalysisProperty.PolylinePointGrids[pointIndex] = pointGrid;

			logger.Debug("EVENT SND - SlopeStabilityAnalysisProperty - MODIFY");
			WeakReferenceMessenger.Default.Send<Event<Stage>>(new Event<Stage>(EventType.MODIFY, stage));
		}

		public void ModifyDesignSectionStratigraphy(Stratigraphy stratigraphy)
		{
			logger.Debug("ModifyDesignSectionStratigraphy ********************************************");
			// Like ModifyDesignSectionProperties, this targets the section that owns the current
			// stage.
			DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

			designSection.Stratigraphy = stratigraphy;

			logger.Debug("EVENT SND - DesignSectionStratigraphy - MODIFY");
			WeakReferenceMessenger.Default.Send<Event<DesignSection>>(new Event<DesignSection>(EventType.MODIFY, designSection));
		}

		public void ModifyAnalysisProperties(DesignSection designSection, AnalysisProperty analysisProperty)
		{
			logger.Debug("ModifyAnalysisProperties ********************************************");
			designSection.AnalysisProperty = analysisProperty;
			logger.Debug("EVENT SND - AnalysisProperty - MODIFY");
			// The event carries the AnalysisProperty object, not the design section, so only
			// Event<AnalysisProperty> listeners receive it.
			WeakReferenceMessenger.Default.Send<Event<AnalysisProperty>>(new Event<AnalysisProperty>(EventType.MODIFY, analysisProperty));
		}
		
		public void ModifyAnalysisStratigraphy(DesignSection designSection, AnalysisStratigraphy analysisStratigraphy)
		{
			logger.Debug("ModifyAnalysisStratigraphy ********************************************");
			designSection.AnalysisStratigraphy = analysisStratigraphy;
			// Top line defaults and slope-dependent data are rebuilt after the assignment, on the
			// section that now holds the new stratigraphy, and before the event is sent.
			SetDefaultAnalysisTopLine(designSection);
			PopulateSlopeDependentData(designSection);

			logger.Debug("EVENT SND - AnalysisStratigraphy - MODIFY");
			WeakReferenceMessenger.Default.Send<Event<AnalysisStratigraphy>>(new Event<AnalysisStratigraphy>(EventType.MODIFY, analysisStratigraphy));
		}

		public DesignSection GetCurrentDesignSection()
		{
			logger.Debug("GetCurrentDesignSection");
			// Returns null when no stage is current; otherwise it returns that stage's parent
			// section.
			if (ServiceLocator.ApplicationService.CurrentStage == null)
			{
				return null;
			}
			else
			{
				return ServiceLocator.ApplicationService.CurrentStage.Parent;
			}
		}

		/// <summary>
		/// Searches every section's structural elements for a TieBack with this Id. Unlike the
		/// other lookups, a miss returns the current stage's section instead of null, which is
		/// itself null when no stage is current.
		/// </summary>
		public DesignSection GetDesignSectionByTiebackId(int id)
		{
			foreach (DesignSection designSection in _project.DesignSectionList)
			{
				foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
				{
					if (baseStructuralElement is TieBack
						&& baseStructuralElement.Id == id)
					{
						return designSection;
					}
				}
			}
			return GetCurrentDesignSection();
		}

		public DesignSection GetDesignSectionByWallId(int id)
		{
			// Checks the left wall, then the right wall, of each section; the first section with
			// either wall matching the Id is returned, and null if none does.
			foreach (DesignSection designSection in _project.DesignSectionList)
			{
				if(designSection.WallLeft != null && designSection.WallLeft.Id == id)
				{
					return designSection;
				}
				if (designSection.WallRight != null && designSection.WallRight.Id == id)
				{
					return designSection;
				}
			}
			return null;
		}

		public DesignSection GetDesignSectionByWallElementId(int id)
		{
			foreach (DesignSection designSection in _project.DesignSectionList)
			{
				foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
				{
					// Only elements that are BaseWallElement count, so an element of another type
					// with the same Id is skipped.
					if (baseStructuralElement is BaseWallElement
						&& baseStructuralElement.Id == id)
					{
						return designSection;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Replaces the wall's whole stage-to-data map, keyed by the wall object itself. If no
		/// section holds the wall by Id, or that section's dictionary has no entry for this wall,
		/// nothing changes and no event is sent.
		/// </summary>
		public void ModifyWallStageDependentData(Wall wall, Dictionary<Stage, WallStageDependentData> data)
		{
			DesignSection designSection = GetDesignSectionByWallId(wall.Id);
			if (designSection != null && designSection.StageWallDependentDataDictionary.ContainsKey(wall))
			{
				designSection.StageWallDependentDataDictionary[wall] = data;
			}

		}


    }
}
