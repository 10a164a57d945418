/*
 * Part of the main model service that edits design sections, design properties, loads and
 * structural elements in the current project, and builds default property sets for new data.
 * Lookups walk the shared _project.DesignSectionList in list order and return the first match or
 * null. Deletions of elements and loads only send a typed DELETE message through
 * WeakReferenceMessenger, while DeleteDesignSection first removes the section from the project
 * list. Default design properties are built in two passes: an object initializer sets every field,
 * then language-driven code selection overwrites the codes and the factors tied to them.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl {
    public partial class MainModelService : IMainModelService {
        /// <summary>
        /// The data is stored only when the wall element already has an entry in the dictionary of
        /// its design section. If no section is found, or the element has no key, the call does
        /// nothing: no entry is added and no message is sent.
        /// </summary>
        public void ModifyWallElementStageDependentData(WallElement wallElement, Dictionary<Stage, WallElementStageDependentData> data) {
            var designSection = GetDesignSectionByWallElementId(wallElement.Id);
            if (designSection != null && designSection.StageWallElementDependentDataDictionary.ContainsKey(wallElement))
                designSection.StageWallElementDependentDataDictionary[wallElement] = data;
        }

        /// <summary>
        /// The section is removed before the DELETE message is sent, so receivers already see the
        /// project without it. If the section is not in the list, Remove returns false and the
        /// message is still sent.
        /// </summary>
        public void DeleteDesignSection(DesignSection designSection) {
            logger.Debug("DeleteDesignSection");
            _project.DesignSectionList.Remove(designSection);
            logger.Debug("EVENT SND - DesignSection Event - DELETE");
            WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<DesignSection>(ParatiePlus.Event.EventType.DELETE, designSection));
        }

        /// <summary>
        /// Null means the stage or its parent is missing. An empty list means both walls were
        /// filtered out. Callers must handle both results. The left wall always comes before the
        /// right. A wall is kept only if it is enabled and, unless the static ignoreVisibility flag
        /// short-circuits the check, visible.
        /// </summary>
        public List<Wall> GetAllWallsByStage(Stage stage) {
            List<Wall> wallList = new List<Wall>();
            if (stage != null && stage.Parent != null){
                if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled){
                    if (BaseModelObject.ignoreVisibility || (bool)stage.Parent.WallLeft.IsVisible)
                        wallList.Add(stage.Parent.WallLeft);
                }
                if (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled){
                    if (BaseModelObject.ignoreVisibility || (bool)stage.Parent.WallRight.IsVisible)
                        wallList.Add(stage.Parent.WallRight);
                }
            }
            else{ wallList = null; }
            return wallList;
        }

        /// <summary>
        /// Searches the assumption lists of every design section in project order and returns the
        /// first assumption whose Id matches. It returns null when nothing matches.
        /// </summary>
        public DesignAssumption GetDesignAssumptionById(int id) {
            foreach (DesignSection designSection in _project.DesignSectionList) {
                foreach (var da in designSection.DesignAssumptionList) {
                    if (da.Id == id)
                        return da;
                }
            }
            return null;
        }

        /// <summary>
        /// Writes to the current design assumption held by the application service, not to a
        /// section passed in. No MODIFY message is sent, unlike ModifyDesignProperties.
        /// </summary>
        public void ModifyFlac2DProperties(Flac2DInterfaceProperties flac2dProperties) {
            ServiceLocator.ApplicationService.CurrentDesignAssumption.Flac2DInterfaceProperties = flac2dProperties;
        }

        #region DeleteBaseStructuralElement(BaseStructuralElement element)

        /// <summary>
        /// Dispatches on the runtime type, testing each type in the order written, and the first
        /// match wins. If one of these types derives from an earlier one, only the earlier message
        /// is sent. The generic argument of Event&lt;T&gt; decides which messenger recipients
        /// receive it. An element matching none of the types produces no message.
        /// </summary>
        public void DeleteBaseStructuralElement(BaseStructuralElement element) {
            if (element is FixedSupport) {
                logger.Debug("EVENT SND - FixedSupport - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<FixedSupport>(ParatiePlus.Event.EventType.DELETE, element as FixedSupport));
            }
            else if (element is Raker) {
                logger.Debug("EVENT SND - Raker - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Raker>(ParatiePlus.Event.EventType.DELETE, element as Raker));
            }
            else if (element is Slab) {
                logger.Debug("EVENT SND - Slab - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Slab>(ParatiePlus.Event.EventType.DELETE, element as Slab));
            }
            else if (element is Spring) {
                logger.Debug("EVENT SND - Spring - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Spring>(ParatiePlus.Event.EventType.DELETE, element as Spring));
            }
            else if (element is AnnularRing) {
                logger.Debug("EVENT SND - AnnularRing - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<AnnularRing>(ParatiePlus.Event.EventType.DELETE, element as AnnularRing));
            }
            else if (element is Strut) {
                logger.Debug("EVENT SND - Strut - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Strut>(ParatiePlus.Event.EventType.DELETE, element as Strut));
            }
            else if (element is TieBack) {
                logger.Debug("EVENT SND - Tieback - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<TieBack>(ParatiePlus.Event.EventType.DELETE, element as TieBack));
            }
            else if (element is Geogrid) {
                logger.Debug("EVENT SND - Geogrid - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Geogrid>(ParatiePlus.Event.EventType.DELETE, element as Geogrid));
            }
            else if (element is Geopile) {
                logger.Debug("EVENT SND - Geopile - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Geopile>(ParatiePlus.Event.EventType.DELETE, element as Geopile));
            }
            else if (element is WallElement) {
                logger.Debug("EVENT SND - WallElement - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<WallElement>(ParatiePlus.Event.EventType.DELETE, element as WallElement));
            }
            else if (element is CombinedWallElement) {
                logger.Debug("EVENT SND - CombinedWallElement - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<CombinedWallElement>(ParatiePlus.Event.EventType.DELETE, element as CombinedWallElement));
            }
            else if (element is Waler) {
                logger.Debug("EVENT SND - Waler - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<Waler>(ParatiePlus.Event.EventType.DELETE, element as Waler));
            }
            else if (element is SlipRestraint) {
                logger.Debug("EVENT SND - SlipRestraint - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<SlipRestraint>(ParatiePlus.Event.EventType.DELETE, element as SlipRestraint));
            }
        }

        #endregion

        #region DeleteBaseLoad(BaseLoad element)

        /// <summary>
        /// Same dispatch pattern as DeleteBaseStructuralElement, but it stops at the first match
        /// with an early return. It accepts any BaseModelObject, and an object that is none of the
        /// five load types is silently ignored.
        /// </summary>
        public void DeleteBaseLoad(BaseModelObject element) {
            if (element is PrescribedCondition) {
                logger.Debug("EVENT SND - PrescribedCondition - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<PrescribedCondition>(ParatiePlus.Event.EventType.DELETE, element as PrescribedCondition));
                return;
            }
            if (element is SurfaceSurcharge) {
                logger.Debug("EVENT SND - SurfaceSurcharge - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<SurfaceSurcharge>(ParatiePlus.Event.EventType.DELETE, element as SurfaceSurcharge));
                return;
            }
            if (element is SurfaceLineLoad) {
                logger.Debug("EVENT SND - SurfaceLineLoad - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<SurfaceLineLoad>(ParatiePlus.Event.EventType.DELETE, element as SurfaceLineLoad));
                return;
            }
            if (element is WallSurcharge) {
                logger.Debug("EVENT SND - WallSurcharge - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<WallSurcharge>(ParatiePlus.Event.EventType.DELETE, element as WallSurcharge));
                return;
            }
            if (element is WallLineLoad) {
                logger.Debug("EVENT SND - WallLineLoad - DELETE");
                WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<WallLineLoad>(ParatiePlus.Event.EventType.DELETE, element as WallLineLoad));
            }
        }

        #endregion

        #region Design Properties Methods

        /// <summary>
        /// Several initializer values are temporary. The call below resets the three design codes
        /// and every factor their switches touch. For example, with language "en" the tieback code
        /// becomes TRADITIONAL, so Xsi_a3 drops from 1.8 to 1.0. Fields no switch touches, such as
        /// the crack-width constants, Theta, GeosyntheticsSafetyFactor, WallSafetyFactor and the
        /// boolean flags, keep the initializer values.
        /// </summary>
        public DesignProperty CreateDefaultDesignProperty() {
            var designProp = new DesignProperty(GuidGenerator.GenerateNewGuid()) {
                CustomStrFactor=1.15,
                ConcreteDesignDominium=ConcreteDesignDominium.NONE,
                SteelDesignDominium=SteelDesignDominium.NONE,
                TiebackSafetyCode=TiebackSafetyCode.NONE,
                IsCustomGeoFsActive=true,
                IsCustomStrActive=false,
                IsDivideUltimateWallCapacityActive=true,
                IsIncludeAxialLoadOnWallActive=false,
                TiebackSafetyFactor=1.0,
                WallSafetyFactor=1.0,
                Xsi_a3=1.8,
                gammaS=1.15,
                IsTiebackSafetyActive=false,
                CrackWidthKt=0.4,
                CrackWidthK1=0.8,
                CrackWidthK3=3.4,
                CrackWidthK4= 0.425,
                CaverQuickLogic = true,
                NoTieBackHierarchy = false,
                Theta=0.0,
                gammaC= 1.50,
                ca_gammaS= 1.15,
                gammaM0= 1.05,
                gammaM1= 1.05,
                gammaM2= 1.25,
                epscc= 0.0020,
                epscu= 0.0035,
                epssu= 0.0675,
                beta= 0.8,
                alfacc= 0.85,
                GeosyntheticsSafetyFactor=1.25,
            };
            SetDefaultDesignDominiumForSelectedLanguage(ref designProp);
            return designProp;
        }

        /// <summary>
        /// Only the language key "en" selects EC2, EC3 and TRADITIONAL. Any other key selects NTC
        /// for all three codes. Each code is assigned before its defaults method runs, because each
        /// method switches on the code just stored. Reversing the order would apply the defaults of
        /// the previous code.
        /// </summary>
        private void SetDefaultDesignDominiumForSelectedLanguage(ref DesignProperty designProperty) {
            var lang = ServiceLocator.ApplicationService.Setting.DefaultLanguage;
            designProperty.ConcreteDesignDominium = lang.Key == "en" ? ConcreteDesignDominium.EC2 : ConcreteDesignDominium.NTC;
            SetDefaultValuesForConcreteDesignDominium(ref designProperty);
            designProperty.SteelDesignDominium = lang.Key == "en" ? SteelDesignDominium.EC3 : SteelDesignDominium.NTC;
            SetDefaultValuesForSteelDesignDominium(ref designProperty);
            designProperty.TiebackSafetyCode = lang.Key == "en" ? TiebackSafetyCode.TRADITIONAL : TiebackSafetyCode.NTC;
            SetDefaultValuesForTiebackSafetyCode(ref designProperty);
        }

        /// <summary>
        /// NTC and EC3 share the same partial factors, gammaM0 = gammaM1 = 1.05 and gammaM2 = 1.25.
        /// NONE sets all three to zero. Any other enum value leaves the factors unchanged.
        /// </summary>
        private void SetDefaultValuesForSteelDesignDominium(ref DesignProperty designProperty) {
            switch (designProperty.SteelDesignDominium) {
                case SteelDesignDominium.NTC:
                case SteelDesignDominium.EC3:
                    designProperty.gammaM0 = 1.05;
                    designProperty.gammaM1 = 1.05;
                    designProperty.gammaM2 = 1.25;
                    break;
                case SteelDesignDominium.NONE:
                    designProperty.gammaM0 = 0.00;
                    designProperty.gammaM1 = 0.00;
                    designProperty.gammaM2 = 0.00;
                    break;
            }
        }

        /// <summary>
        /// NTC and EC2 share one set of concrete parameters. NONE zeroes them except epscu, which
        /// becomes 0.003 instead of 0. Any other value leaves the fields as they were.
        /// </summary>
        private void SetDefaultValuesForConcreteDesignDominium(ref DesignProperty designProperty) {
            switch (designProperty.ConcreteDesignDominium) {
                case ConcreteDesignDominium.NTC:
                case ConcreteDesignDominium.EC2:
                    designProperty.ca_gammaS = 1.15;
                    designProperty.gammaC = 1.50;
                    designProperty.epscc = 0.0020;
                    designProperty.epscu = 0.0035;
                    designProperty.epssu = 0.0675;
                    designProperty.alfacc = 0.85;
                    designProperty.beta = 0.8;
                    break;
                case ConcreteDesignDominium.NONE:
                    designProperty.ca_gammaS = 0.0;
                    designProperty.gammaC = 0.0;
                    designProperty.epscc = 0.0;
                    designProperty.epscu = 0.003;
                    designProperty.epssu = 0.0;
                    designProperty.alfacc = 0.0;
                    designProperty.beta = 0.0;
                    break;
            }
        }

        /// <summary>
        /// There is no case for NONE, so that value keeps whatever factors were already set. EC7
        /// differs most, with gammaS = 1.66 and TiebackSafetyFactor = 2.50 against 1.15 and 1.0 for
        /// the others. TRADITIONAL and NTC differ only in Xsi_a3, which is 1.0 and 1.8.
        /// </summary>
        private void SetDefaultValuesForTiebackSafetyCode(ref DesignProperty designProperty) {
            switch (designProperty.TiebackSafetyCode) {
                case TiebackSafetyCode.TRADITIONAL:
                    designProperty.TiebackSafetyFactor = 1.0;
                    designProperty.CustomStrFactor = 1;
                    designProperty.Xsi_a3 = 1.0;
                    designProperty.gammaS = 1.15;
                    break;
                case TiebackSafetyCode.NTC:
                    designProperty.Xsi_a3 = 1.8;
                    designProperty.gammaS = 1.15;
                    designProperty.CustomStrFactor = 1.0;
                    designProperty.TiebackSafetyFactor = 1.0;
                    break;
                case TiebackSafetyCode.EC7:
                    designProperty.Xsi_a3 = 1.00;
                    designProperty.gammaS = 1.66;
                    designProperty.CustomStrFactor = 1.00;
                    designProperty.TiebackSafetyFactor = 2.50;
                    break;
            }
        }

        /// <summary>
        /// Replaces the reference held by the section, then sends a MODIFY message carrying the new
        /// property, so receivers get the object now stored on the section.
        /// </summary>
        public void ModifyDesignProperties(DesignSection designSection, DesignProperty designProperty) {
            logger.Debug("ModifyDesignProperties ********************************************");
            designSection.DesignProperty = designProperty;
            logger.Debug("EVENT SND - DesignProperty - MODIFY");
            WeakReferenceMessenger.Default.Send(new ParatiePlus.Event.Event<DesignProperty>(ParatiePlus.Event.EventType.MODIFY, designProperty));
        }
        #endregion

        /// <summary>
        /// Guards against a null project or list, but not against a section whose AnalysisProperty
        /// is null. Returns the first section in list order whose analysis property has the given
        /// Id, or null.
        /// </summary>
        public DesignSection GetDesignSectionByAnalysisPropertyId(int id) {
            if (_project != null && _project.DesignSectionList != null) {
                foreach (var designSection in _project.DesignSectionList) {
                    if (designSection.AnalysisProperty.Id == id)
                        return designSection;
                }
            }
            return null;
        }

        #region Analysis Methods

        /// <summary>
        /// Default lengths are written in M_KN_S_K units and converted to the project unit system.
        /// This lets 0.2 for DeltaMesh and 0.40 for DeltaMeshSurcharge keep the same physical size
        /// whatever units the project uses.
        /// </summary>
        private AnalysisProperty CreateDefaultAnalysisProperty() {
            var analysisProperty = new AnalysisProperty(GuidGenerator.GenerateNewGuid());
            // Only the numeric Value of the converted quantity is kept and wrapped in a new
            // PhysicalLength.
            var tmp = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);
            var phiLeftDrive = new PhysicalPure(0.50);
            var phiLeftResist = new PhysicalPure(0.50);
            var phiRightDrive = new PhysicalPure(0.50);
            var phiRightResist = new PhysicalPure(0.50);

            // These iteration, substep and stage limits are copied unchanged into the property
            // built below.
            var maxIterations = 40;
            var defaultSubsteps = 1;
            var solveUntilStageNumber = 0;

            var deltaMeshSurcharge = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.40), UomSystemEnum.M_KN_S_K, _project.ProjectUom).Value);

            // The returned property gets its own freshly generated id.
            var newId = GuidGenerator.GenerateNewGuid();
            AnalysisProperty analysisProp = new AnalysisProperty(newId)
            {
                DeltaMesh = tmp,
                DeltaPhiLeftDrive = phiLeftDrive,
                DeltaPhiLeftResist = phiLeftResist,
                DeltaPhiRightDrive = phiRightDrive,
                DeltaPhiRightResist = phiRightResist,
                MaxIterationNumber = maxIterations,
                DefaultSubSteps = defaultSubsteps,
                SolveUntilStageNumber = solveUntilStageNumber,
                DeltaMeshSurcharge = deltaMeshSurcharge,
                SlopeContribution=SlopeContributionCalculationMode.SURCHARGE,
                Arching=false,
                ArchingMaxPassivePressure=new PhysicalPure(0),
                ArchingMinActivePressure= new PhysicalPure(0),
                Alpha_up=new PhysicalPure(0),
                Alpha_down=new PhysicalPure(0),
                ZDofActive=false
            };
            return analysisProp;
        }

        /// <summary>
        /// Same search as GetDesignSectionByAnalysisPropertyId, keyed on the analysis stratigraphy
        /// Id. It also returns null when the project or list is null.
        /// </summary>
        public DesignSection GetDesignSectionByAnalysisStratigraphyId(int id) {
            if (_project != null && _project.DesignSectionList != null) {
                foreach (var designSection in _project.DesignSectionList) {
                    if (designSection.AnalysisStratigraphy.Id == id)
                        return designSection;
                }
            }
            return null;
        }

        /// <summary>
        /// Metodo di servizio utilizzato per effetturare la comparazione di due strati
        /// </summary>
        private static int CompareAnalysisSoilLayer(AnalysisSoilLayer analysisLayer1, AnalysisSoilLayer analysisLayer2) {
            // Orders layers by descending elevation, so the higher layer sorts first. For example,
            // a layer at 5 against one at -3 returns -1, placing the 5 layer first. Equal
            // elevations return 0. The signature fits Comparison<AnalysisSoilLayer> for List.Sort.
            if (analysisLayer1.Elevation.Value.Value > analysisLayer2.Elevation.Value.Value) {
                return -1;
            }
            if (analysisLayer1.Elevation.Value.Value < analysisLayer2.Elevation.Value.Value)
                return 1;
            return 0;
        }

        /// <summary>
        /// Sets the default stratigraphy for the left wall first, then for the right wall, passing
        /// false to the left-wall variant.
        /// </summary>
        public void SetDefaultAnalysisStratigraphy(DesignSection designSection) {
            this.SetDefaultAnalysisStratigraphyLeftWall(designSection, false);
            this.SetDefaultAnalysisStratigraphyRightWall(designSection);
        }
        #endregion
    }
}
