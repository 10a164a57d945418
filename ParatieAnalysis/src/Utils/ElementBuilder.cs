/*
 * Turns the project model (project settings, design section, stages, soils, walls and loads) into
 * the input element objects that an analysis input is assembled from. Callers build the pieces one
 * at a time. Section-level pieces are units, title, options, walls with their soil elements,
 * materials and the named soil property blocks. Strips come from surface surcharges and slope
 * contributions, and per-step pieces cover loads, variables, weak materials, cut and DRED. The
 * wall-based builders only use a wall that is referenced by one of the section's structural
 * elements, and most of them also require it to be present and enabled. The only shared state is
 * the static flag that limits the missing-clay-parameters warning to one showing until
 * ClearMessage resets it. The version helpers at the end parse a version string so that
 * BuildStripElement can decide how surcharges are spread between walls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using log4net;
using SolreNix;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatieAnalysis.Exception;
using ParatieAnalysis.Input;
using ParatiePlusModelAnalyzer;
using ParatiePlusLocalization;
using QuaveVia;
using FormulasLibrary;
using WallElement = ParatieAnalysis.Input.WallElement;

namespace ParatieAnalysis.Utils
{
	/// <summary>
	/// the element builder class
	/// </summary>
	public static class ElementBuilder
	{
		/// <summary>
		/// Logger bound to this class for log4net output.
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(typeof(ElementBuilder));

        /// <summary>
        /// Name and elastic value used together by BuildVeryStiffMaterial.
        /// </summary>
        public const string VeryStiffMaterialName = "stiffMAT";
        public const double VeryStiffMaterialElastic = 1.0e+11;
        public const double FixedSupportMultiplier = 100000;

	    /// <summary>
	    /// Flag that signals if the missing clay parameters message box has been displayed
	    /// </summary>
	    private static bool messageDisplayed = false;

        /// <summary>
        /// Clears the missing clay parameters message box display flag
        /// </summary>
	    public static void ClearMessage()
	    {
	        // The flag is static, so once BuildClayElement has shown its warning no other soil
	        // gets one for the rest of the process. Calling this lets the warning appear again on
	        // the next soil that lacks clay parameters.
	        messageDisplayed = false;
	    }

        /// <summary>
        /// Build a UnitElement from the project settings
        /// </summary>
        /// <param name="project">the project</param>
        /// <returns>The built UnitElement</returns>
        public static UnitElement BuildUnitElement(Project project)
	    {
	        // These defaults are kept when ProjectUom matches none of the four cases below, and
	        // the UnitElement is then built with them.
	        string lengthUnit = string.Empty;
            string forceUnit = string.Empty;
	        // Maps each supported unit system to the length and force labels. Only these two
	        // labels reach the element, so the time and temperature parts in the enum names are
	        // not passed on.
	        switch (project.ProjectUom)
	        {
	            case UomSystemEnum.CM_KN_S_K:
	                lengthUnit = "cm";
	                forceUnit = "kN";
	                break;
                case UomSystemEnum.IN_LB_S_K:
	                lengthUnit = "in";
	                forceUnit = "lb";
	                break;
	            case UomSystemEnum.M_KN_S_K:
	                lengthUnit = "m";
	                forceUnit = "kN";
	                break;
                case UomSystemEnum.FT_KIPS_S_F:
                    lengthUnit = "ft";
                    forceUnit = "kip";
                    break;
            }

	        return new UnitElement(lengthUnit, forceUnit);
	    }

        /// <summary>
        /// Build the DeltElement from the project analysis properties
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <returns>the built DeltElement</returns>
	    public static DeltElement BuildDeltElement(DesignSection designSection)
	    {
            // Takes the mesh step straight from the section's analysis properties. DeltaMesh must
            // be non-null and must hold a value, because .Value.Value on an empty nullable throws
            // InvalidOperationException.
            return new DeltElement(designSection.AnalysisProperty.DeltaMesh.Value.Value);
	    }
    
        /// <summary>
        /// Build the OptionElement
        /// </summary>
        /// <param name="analysisProperty">analysis property</param>
	    /// <param name="designSection">design section</param>
        /// <returns>the built OptionElement</returns>
	    public static OptionElement BuildOptionsElement(AnalysisProperty analysisProperty, DesignSection designSection)
	    {
	        // Passes both objects through unchanged, and OptionElement reads what it needs from
	        // them.
	        return new OptionElement(analysisProperty, designSection);
        }

        /// <summary>
        /// Build the SoilElements
        /// </summary>
        /// <returns>the built SoilElement</returns>
	    public static List<SoilElement> BuildSoilElements(Project project, DesignSection designSection)
	    {
	        // Left-wall elements are always added before right-wall elements. With both walls
	        // qualifying, the list holds four entries.
	        List<SoilElement> toBeReturned = new List<SoilElement>();

	        if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
	        {
	            // A wall contributes only when it is present, enabled and referenced by at least
	            // one structural element of the section. Walls are matched by reference. A wall
	            // that fails any of these tests adds nothing.
	            bool isWallInStructuralElementList = false;
	            foreach (var structuralElement in designSection.StructuralElementList)
	            {
	                if (structuralElement.Wall == designSection.WallLeft)
	                {
	                    isWallInStructuralElementList = true;
	                    break;
	                }
	            }

	            if (isWallInStructuralElementList)
	            {
                    // Each qualifying wall yields exactly two soil elements, one per side, built
                    // by GetSoilElementsForWall.
                    toBeReturned.AddRange(GetSoilElementsForWall(designSection.WallLeft, designSection));
	            }
	        }

	        // Same three tests for the right wall, run independently of the left-wall result.
	        if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
	        {
                bool isWallInStructuralElementList = false;
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement.Wall == designSection.WallRight)
                    {
                        isWallInStructuralElementList = true;
                        break;
                    }
                }

                if (isWallInStructuralElementList)
                {
                    toBeReturned.AddRange(GetSoilElementsForWall(designSection.WallRight, designSection));
                }
            }
            

	        return toBeReturned;
	    }

        /// <summary>
        /// Build the TitleElement
        /// </summary>
	    /// <param name="project">the project</param>
        /// <returns>the built TitleElement</returns>
	    public static TitleElement BuildTitleElement(Project project)
	    {
	        // The project name is used as the title text.
	        string title = project.ProjectInfo.Name;

	        return new TitleElement(title);
	    }

        /// <summary>
        /// Build the WallElement
        /// </summary>
        /// <returns>the built WallElement</returns>
	    public static List<WallElement> BuildWallElements(Project project, DesignSection designSection)
	    {
	        List<WallElement> toBeReturned = new List<WallElement>();
            
            // it is possible that designSection.WallLeft doesn't contain a valid wall (wall=null)
	        if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
	        {
	            // Matched by reference against each structural element's Wall. A wall that no
	            // structural element points to gets no WallElement, even when it is enabled.
	            bool isWallInStructuralElementList = false;
	            foreach (var structuralElement in designSection.StructuralElementList)
	            {
	                if (structuralElement.Wall == designSection.WallLeft)
	                {
	                    isWallInStructuralElementList = true;
	                    break;
	                }
	            }

	            if (isWallInStructuralElementList)
	            {
	                // Item1 and Item2 are the wall's top and bottom elevations, in the same order
	                // GetSoilElementsForWall reads them (maxQuota, minQuota). They are passed here
	                // after the wall X and before the exit cosine.
	                var wallExtension = ModelAnalyzer.GetWallExtension(designSection.WallLeft, designSection);

	                var wallElement = new WallElement(ElementNameTranslator.TranslateElement(designSection.WallLeft, designSection.WallLeft.Name), designSection.WallLeft.X.Value.Value, wallExtension.Item1.Value.Value, wallExtension.Item2.Value.Value, designSection.WallLeft.ExitCosine.Value.Value);

                    toBeReturned.Add(wallElement);
                }
	        }

            // it is possible that designSection.WallRight doesn't contain a valid wall (wall=null)
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled)
            {
                bool isWallInStructuralElementList = false;
                foreach (var structuralElement in designSection.StructuralElementList)
                {
                    if (structuralElement.Wall == designSection.WallRight)
                    {
                        isWallInStructuralElementList = true;
                        break;
                    }
                }

                if (isWallInStructuralElementList)
                {
                    // Right wall is handled the same way, so its WallElement always follows the
                    // left one in the list.
                    var wallExtension = ModelAnalyzer.GetWallExtension(designSection.WallRight, designSection);

	                var wallElement = new WallElement(ElementNameTranslator.TranslateElement(designSection.WallRight, designSection.WallRight.Name), designSection.WallRight.X.Value.Value, wallExtension.Item1.Value.Value, wallExtension.Item2.Value.Value, designSection.WallRight.ExitCosine.Value.Value);

                    toBeReturned.Add(wallElement);
                }
            }
            
	        return toBeReturned;
	    }

        /// <summary>
        /// Build the MaterialElement
        /// </summary>
        /// <returns>the built MaterialElement</returns>
	    public static MaterialElement BuildMaterialElement(BaseMaterial material)
	    {
	        // The name goes through ElementNameTranslator, the same call used wherever other
	        // elements refer to this material. Elastic must hold a value.
	        return new MaterialElement(ElementNameTranslator.TranslateElement(material, material.Name), material.Elastic.Value.Value);
	    }

        /// <summary>
        /// Build the soil properties blocks. They are built per soil layer, with the attribute 'wall' set
        /// </summary>
        /// <param name="designSection">the design section</param>
        /// <returns>the built list of IBaseElements</returns>
	    public static List<IBaseElement> BuildSoilPropertiesBlocks(Project project, DesignSection designSection)
	    {
	        // Builds one SoilProperties block per soil layer occurrence along each wall. Layers
	        // that match between the left and right wall are written once with no wall attribute.
	        // Layers found on only one side carry that wall's name and an _L or _R tag.
	        List<IBaseElement> toBeReturned = new List<IBaseElement>();

            // For whose soil layers do we need to write the SOIL_PROPERTY element for the left wall?
	        List<AnalysisSoilLayer> soilLayersInLeftWall = new List<AnalysisSoilLayer>();
            
            // it is possible that designSection.WallLeft doesn't contain a valid wall (wall=null)
	        bool isWallInStructuralElementList = false;
	        // Only the reference match is tested here. The enabled state of the walls is tested
	        // later, when layers are paired and named.
	        foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
	        {
	            if (structuralElement.Wall == designSection.WallLeft)
	            {
	                isWallInStructuralElementList = true;
	                break;
	            }
	        }

	        if (isWallInStructuralElementList)
	        {
				// The returned entries carry their own elevation. The same SoilLayer can appear
				// more than once, which is why the names below get an occurrence counter.
				soilLayersInLeftWall = SoilAnalyzer.GetUsedAnalysisSoilLayersForWall(designSection, designSection.WallLeft, project);
	        }
            
            // For whose soil layers do we need to write the SOIL_PROPERTY element for the right wall?
	        List<AnalysisSoilLayer> soilLayersInRightWall = new List<AnalysisSoilLayer>();
            
            // it is possible that designSection.WallRight doesn't contain a valid wall (wall=null)
	        isWallInStructuralElementList = false;
	        
            foreach (BaseStructuralElement structuralElement in designSection.StructuralElementList)
	        {
	            if (structuralElement.Wall == designSection.WallRight)
	            {
	                isWallInStructuralElementList = true;
	                break;
	            }
	        }

	        if (isWallInStructuralElementList)
	        {
                soilLayersInRightWall = SoilAnalyzer.GetUsedAnalysisSoilLayersForWall(designSection, designSection.WallRight, project);
            }

	        //For soil layers of the left wall, search for similar soil layers on the right wall,
	        //and mark SOIL_PROPERTY element to have L in name when no similar layer is found
	        //(meaning soil dependent data is taken from the left wall).
	        //Keep list of soil layers that belong both to left and right wall, so that they are
	        //not written twice.
	        Dictionary<int, int> soilLayerIdOccurrencesDictionary = new Dictionary<int, int>();
	        // Holds the exact objects that GetSimilarAnalysisSoilLayer returned from
	        // soilLayersInRightWall. The second loop uses List.Contains on this list to skip them,
	        // so a shared layer produces only one block.
	        List<AnalysisSoilLayer> matchingSoilLayersOnRight = new List<AnalysisSoilLayer>();

	        foreach (AnalysisSoilLayer analysisSoilLayerLeft in soilLayersInLeftWall)
	        {
	            // Counts entries per SoilLayer.Id so repeated layers get distinct names. For
	            // example, two left entries for layer id 7 get suffixes _0 and then _1.
	            if (!soilLayerIdOccurrencesDictionary.ContainsKey(analysisSoilLayerLeft.SoilLayer.Id))
	            {
	                soilLayerIdOccurrencesDictionary.Add(analysisSoilLayerLeft.SoilLayer.Id, 0);
	            }
	            bool isUniqueLayer = true;
	            AnalysisSoilLayer matchingRightLayer = SoilAnalyzer.GetSimilarAnalysisSoilLayer(analysisSoilLayerLeft, soilLayersInRightWall);
	            // Pairing needs a present, enabled right wall and a similar layer on it. With no
	            // usable right wall, every left layer is treated as unique.
	            if (designSection.WallRight != null && designSection.WallRight.IsEnabled && matchingRightLayer != null)
	            {
	                isUniqueLayer = false;
	                matchingSoilLayersOnRight.Add(matchingRightLayer);
	            }
				// Example with translated soil name T and layer id 3 on its first occurrence: a
				// unique layer is named T_3_L_0, and a layer shared with the right wall is named
				// T_3_0.
				string propertyName = ElementNameTranslator.TranslateElement(analysisSoilLayerLeft.SoilLayer.Soil, analysisSoilLayerLeft.SoilLayer.Soil.Name) + "_" + analysisSoilLayerLeft.SoilLayer.Id;
	            if(isUniqueLayer)
	            {
					propertyName = propertyName + "_L";
	            }
				propertyName = propertyName + "_" + soilLayerIdOccurrencesDictionary[analysisSoilLayerLeft.SoilLayer.Id];
				soilLayerIdOccurrencesDictionary[analysisSoilLayerLeft.SoilLayer.Id]++;
				// A unique layer is tied to the left wall. A shared layer passes null, which
				// BuildSoilPropertiesBlock turns into a null relative wall name, so that block
				// applies to both sides.
				SoilProperties soilPropertiesBlock = BuildSoilPropertiesBlock(project, designSection, analysisSoilLayerLeft.SoilLayer, analysisSoilLayerLeft.Elevation.Value.Value, propertyName, isUniqueLayer ? designSection.WallLeft : null);
	            toBeReturned.Add(soilPropertiesBlock);
	        }

	        //For soil layers of the right wall, search for similar soil layers on the left wall,
	        //and generate SOIL_PROPERTY element only if no similar soil layer is found.
	        soilLayerIdOccurrencesDictionary.Clear();
			// The counter was cleared above, so right-side numbering starts again at 0. Right
			// names still differ from left names through the _R tag whenever the left wall is
			// enabled.
			foreach (AnalysisSoilLayer analysisSoilLayerRight in soilLayersInRightWall)
	        {
	            if (!matchingSoilLayersOnRight.Contains(analysisSoilLayerRight))
	            {
	                if (!soilLayerIdOccurrencesDictionary.ContainsKey(analysisSoilLayerRight.SoilLayer.Id))
	                {
	                    soilLayerIdOccurrencesDictionary.Add(analysisSoilLayerRight.SoilLayer.Id, 0);
	                }
					// With the left wall missing or disabled, right layers get no _R tag and no
					// wall. Layer 5 is then written as T_5_0 instead of T_5_R_0 and applies
					// section-wide.
					bool isLeftEnabled = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
					string propertyName = ElementNameTranslator.TranslateElement(analysisSoilLayerRight.SoilLayer.Soil, analysisSoilLayerRight.SoilLayer.Soil.Name) + "_" + analysisSoilLayerRight.SoilLayer.Id;
					if (isLeftEnabled)
					{
						propertyName = propertyName + "_R";
					}
					propertyName = propertyName + "_" + soilLayerIdOccurrencesDictionary[analysisSoilLayerRight.SoilLayer.Id];
					soilLayerIdOccurrencesDictionary[analysisSoilLayerRight.SoilLayer.Id]++;
					SoilProperties soilPropertiesBlock = BuildSoilPropertiesBlock(project, designSection, analysisSoilLayerRight.SoilLayer, analysisSoilLayerRight.Elevation.Value.Value, propertyName, isLeftEnabled ? designSection.WallRight : null);
	                toBeReturned.Add(soilPropertiesBlock);
	            }
	        }
            
	        return toBeReturned;
	    }

        /// <summary>
        /// Build moment free material
        /// </summary>
        /// <returns>the built MaterialElement</returns>
        public static MaterialElement BuildVeryStiffMaterial()
        {
            // Returns a new element on each call, built from the fixed name and elastic value
            // declared at the top of the class.
            return new MaterialElement(VeryStiffMaterialName, VeryStiffMaterialElastic);
        }

        /// <summary>
        /// Build STRIP element from section's surface surcharges
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="designSection">design section</param>
        /// <param name="designAssumption">design assumption of section</param>
        /// <returns>the built element</returns>
	    public static List<StripElement> BuildStripsElements(Project project, DesignSection designSection, DesignAssumption designAssumption, string version = null)
	    {
            // Collects strips for every active interval of every surface surcharge, in list order.
            // Each interval's strips come from BuildStripElement with stage-dependent multipliers
            // switched on.
            var toReturn = new List<StripElement>();

            foreach (SurfaceSurcharge surfaceSurcharge in designSection.SurfaceSurchargeList)
            {
                var surface = surfaceSurcharge;
                // Null entries and surcharges that are never active in this section are skipped
                // entirely.
                if (surface != null && !ModelAnalyzer.IsNeverActive(surface, designSection))
                {
                    // Each interval is a pair of 1-based stage numbers, both ends inclusive.
                    // BuildStripElement loops over exactly that range.
                    var activeIntervals = ModelAnalyzer.GetSurfaceSurchargeActiveIntervals(surface, designSection);
                    foreach (var interval in activeIntervals)
                    {
                        // A null or empty result, for example when no wall is attached, is simply
                        // skipped.
                        var stripElements = BuildStripElement(project, designSection, designAssumption, surface, true, interval, version);
                        if (stripElements != null && stripElements.Count > 0)
                        {
                            toReturn.AddRange(stripElements);
                        }
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Build STRIP element from 2D unmodelled soil volume contribution
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="designSection">design section</param>
        /// <returns>the built element</returns>
	    public static List<StripElement> BuildStripsElementFromSlopeContribution(Project project, DesignSection designSection)
	    {
            var toReturn = new List<StripElement>();

            // Only present and enabled walls receive slope contributions, left wall first.
            var wallList = new List<Wall>();
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled) { wallList.Add(designSection.WallLeft); }
            if (designSection.WallRight != null && designSection.WallRight.IsEnabled) { wallList.Add(designSection.WallRight); }
            
            foreach (Stage stage in designSection.StageList)
            {
                // The test sits inside the stage loop, but it depends only on the section's
                // analysis property. So either every stage produces slope strips or none does.
                if (designSection.AnalysisProperty.SlopeContribution == SlopeContributionCalculationMode.SURCHARGE)
                {
                    //SIMPLIFIED CALCULATION OF SOIL CONTRIBUTION
                    //ELEMENT_STRIP SURCHARGES for WALL UNMODELLED VOLUME CONTRIBUTION

                    foreach (var wall in wallList)
                    {
                        ModelAnalyzer.GetWallExtension(wall, designSection);

                        // The end of the uphill top line part that lies closer in X to the wall
                        // becomes the reference. For a wall at X=10 and a part from X=2 to X=9,
                        // |2-10|=8 is not less than |9-10|=1, so the X=9 point is used.
                        TopLinePart topLinePart = ModelAnalyzer.GetTopLinePartForWallOnUphillSide(stage, wall);
                        PointXZ refPointXZ = null;
                        if (Math.Abs(topLinePart.Points[0].X.Value.Value - wall.X.Value.Value) < Math.Abs(topLinePart.Points[topLinePart.Points.Count - 1].X.Value.Value - wall.X.Value.Value))
                        {
                            refPointXZ = topLinePart.Points[0];
                        }
                        else
                        {
                            refPointXZ = topLinePart.Points[topLinePart.Points.Count - 1];
                        }

                        // Its Z becomes the elevation of every synthetic strip built for this wall
                        // in this stage.
                        PhysicalLength refPointXZElevation = refPointXZ.Z;

                        // Each contribution item becomes one synthetic surface surcharge. Its
                        // pressure comes from the item's X width, quota and first soil layer.
                        foreach (var computedContribution in SoilAnalyzer.GetSlopeSurchargeContributionOnWall(wall, stage).ContributionItems)
                        {
                            // Calculating the value of the pressure imposed by the volume.
                            PhysicalPressure quota = SoilAnalyzer.GetPressureFromSoil(new PhysicalLength(computedContribution.EndX.Value.Value - computedContribution.StartX.Value.Value), computedContribution.Quota, computedContribution.SoilLayerList[0]);

                            // Start and end pressure are set to the same value, so
                            // BuildStripElement keeps the load as a single strip instead of
                            // subdividing it.
                            SurfaceSurcharge surfSurch = new SurfaceSurcharge();
                            // Every synthetic load gets the same fixed dispersion angle of 45.
                            surfSurch.DispersionAngle = new PhysicalAngle(45);
                            surfSurch.StartX = computedContribution.StartX;
                            surfSurch.EndX = computedContribution.EndX;
                            surfSurch.StartPressure = quota;
                            surfSurch.EndPressure = quota;
                            surfSurch.Quota = refPointXZElevation;
                            // Because this is not a live load, BuildStripElement never reads the
                            // design assumption, which is why null can be passed below.
                            surfSurch.IsLiveLoad = false;

                            // IndexOf is 0-based, so adding 1 gives the 1-based stage number. The
                            // interval covers only this stage, so the strips are tied to it alone.
                            int stageId = designSection.StageList.IndexOf(stage) + 1;
                            // With stageDependentData false, the per-stage multiplier dictionary
                            // is not consulted for this newly created object, and the stage factor
                            // stays 1. The version argument is left null, so applyToBoth stays
                            // false.
                            List<StripElement> surfsurchAgainstWall = BuildStripElement(project, designSection, null, surfSurch, false, new Tuple<int, int>(stageId, stageId));

                            toReturn.AddRange(surfsurchAgainstWall);
                        }
                    }
                }
            }

	        return toReturn;
	    }

        /// <summary>
        /// Build a StripElement
        /// </summary>
        /// <returns>the built StripElement</returns>
	    public static List<StripElement> BuildStripElement(Project project, DesignSection designSection, DesignAssumption designAssumption, SurfaceSurcharge surfaceSurcharge, bool stageDependentData, Tuple<int, int> activationInterval, string version = null)
		{
            // applyToBoth is set true only for version strings at or above 22 with minor at least
            // 0.8. Examples: "23" gives true, "22.0" gives minor 0 and false, "22.1" gives minor 1
            // and true, and "22.0.8" gives minor 0.8 and true. A null version keeps it false.
            bool applyToBoth = false;
            
            if (version != null)
            {
                int majorVersion = GetMajorVersion(version);
                double minorVersion = GetMinorVersion(version);
                if ((majorVersion > 22) || (majorVersion == 22 && minorVersion >= 0.8))
                {
                    applyToBoth = true;
                }
            }

            // A surcharge flagged ApplytoBothWalls always ends with applyToBoth false. The wall
            // filter below then lets every attached wall through.
            if (surfaceSurcharge.ApplytoBothWalls) applyToBoth = false;
            
            var result = new List<StripElement>();

            var stageSurfaceSurchargeDependentDataDictionary = designSection.StageSurfaceSurchargeDependentDataDictionary;

            // A surcharge whose end lies left of its start is rejected with an exception. Equal
            // ends are allowed through.
            if (surfaceSurcharge.EndX < surfaceSurcharge.StartX)
            {
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.UNSPECIFIED_EXCEPTION);
            }

            // These are the walls the surcharge can load. An empty result only logs the
            // surcharge's X range and elevation, and the method returns an empty list.
            var foundWalls = ModelAnalyzer.FindAttachedWall(surfaceSurcharge, designSection);

			if (foundWalls.Count == 0)
			{
				LogService.Instance.Log(LogType.SYSTEM, "* WARNING Void Strip loading assignment on: " + surfaceSurcharge.Name + " - SKIPPED!");
				LogService.Instance.Log(LogType.SYSTEM, " * XMIN " + DoubleNumberRenderer.RenderDoubleNumber(surfaceSurcharge.StartX.Value.Value));
				LogService.Instance.Log(LogType.SYSTEM, " * XMAX " + DoubleNumberRenderer.RenderDoubleNumber(surfaceSurcharge.EndX.Value.Value));
				LogService.Instance.Log(LogType.SYSTEM, " * Z    " + DoubleNumberRenderer.RenderDoubleNumber(surfaceSurcharge.Quota.Value.Value));
			}
			else
			{
				//Determines width for subdivision of distributed loads
				double deltaWidth = designSection.AnalysisProperty.DeltaMeshSurcharge.Value.Value;
				// A tenth of the subdivision step, used below as the footprint width of a
				// concentrated load; for example, a step of 0.5 gives 0.05. A zero or negative
				// step falls back to 0.01 m converted to project units.
				double deltaAreaTol = deltaWidth / 10;
                if (deltaAreaTol <= 0)
                {
                    deltaAreaTol = UomSystem.Convert(new PhysicalLength(0.01), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value;
                    deltaAreaTol = new PhysicalLength(deltaAreaTol).Value.Value;
                }
                // The subdivision step is raised to at least 0.3 m in project units. A 0.1 m
                // setting becomes 0.3, while deltaAreaTol keeps the 0.01 taken from the original
                // setting.
                double minDeltaWidth = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.3), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value).Value.Value;
				deltaWidth = Math.Max(deltaWidth, minDeltaWidth);

				foreach (Wall attachedWall in foundWalls)
				{
                    // A wall is kept when the surcharge has no wall of its own, when it is this
                    // very wall, or when applyToBoth is false. So the load is limited to its own
                    // wall only when applyToBoth is true.
                    if (surfaceSurcharge.Wall == null || surfaceSurcharge.Wall == attachedWall || !applyToBoth)
                    {
                        // Used as the position of the first strip. A negative value means this
                        // wall receives no strips.
                        PhysicalLength surfSurchargeElevation = ModelAnalyzer.GetSurfaceSurchargeDistanceFromWall(surfaceSurcharge, attachedWall);
                        if (surfSurchargeElevation.Value.Value >= 0)
                        {
                            double surfSurchargeValue = 0;
                            // Live loads are rescaled by the ratio of the unfavourable live-load
                            // factor to the dead-load factor. For example, 1.5/1.3 gives about
                            // 1.154. A dead factor of zero or less leaves the factor at 1.
                            // designAssumption must be non-null whenever IsLiveLoad is set.
                            double liveLoadFactor = 1.0;
                            if (surfaceSurcharge.IsLiveLoad)
                            {
                                DesignAssumptionProperty lLFactor =
                                    DesignAssumptionUtils.GetDesignAssumptionProperty(
                                        designAssumption.PropertyList, "F_live_load_unfavour");
                                DesignAssumptionProperty dLFactor =
                                    DesignAssumptionUtils.GetDesignAssumptionProperty(
                                        designAssumption.PropertyList, "F_dead_load_unfavour");
                                if (dLFactor.Value > 0.0)
                                {
                                    liveLoadFactor = lLFactor.Value / dLFactor.Value;
                                }
                            }

                            // A concentrated load is given the small deltaAreaTol footprint
                            // instead of its X range. Its resultant is then spread over that
                            // width.
                            double surfaceSurchargeLength = Math.Abs(surfaceSurcharge.EndX.Value.Value - surfaceSurcharge.StartX.Value.Value);
    					    if (surfaceSurcharge.Concentrated)
    					    {
    					        surfaceSurchargeLength = deltaAreaTol;
    					    }
                            
    						// Uniform and concentrated loads stay as one strip. A linearly varying
    						// load is cut into ceil(length/deltaWidth) strips: length 2.0 with
    						// step 0.3 gives (int)6.67=6, and 6*0.3=1.8 is less than 2.0, so 7
    						// strips.
    						int numberSurfaceSurcharges = 1;
                            if (!surfaceSurcharge.Concentrated && (surfaceSurcharge.StartPressure.Value.Value != surfaceSurcharge.EndPressure.Value.Value))
                            {
                                if (deltaWidth > 0)
                                {
	                                numberSurfaceSurcharges = (int)(surfaceSurchargeLength / deltaWidth);
									if (numberSurfaceSurcharges*deltaWidth < surfaceSurchargeLength)
									{
										numberSurfaceSurcharges++;
									}
                                }
                                // Keeps at least one strip. For a zero-length varying load, 0/0.3
                                // gives 0 and the ceiling check does not raise it, so this line
                                // sets it to 1.
                                numberSurfaceSurcharges = Math.Max(1, numberSurfaceSurcharges);
                            }

                            // Stage numbers are 1-based, so k-1 indexes StageList. Each stage in
                            // the interval gets its own full set of strips, labelled with k.
                            for (int k = activationInterval.Item1; k <= activationInterval.Item2; k++)
                            {
                                Stage stage = designSection.StageList[k - 1];
                                double activationFactor = 1.0;
                                if (stageDependentData)
                                {
                                    // A missing multiplier, or one without a value, leaves the
                                    // stage factor at 1. The dictionary must hold entries for this
                                    // surcharge and stage, otherwise the indexer throws
                                    // KeyNotFoundException.
                                    if (stageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][stage].Multiplier != null)
                                    {
                                        if (stageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][stage].Multiplier.Value.HasValue)
                                        {
                                            activationFactor =
                                                stageSurfaceSurchargeDependentDataDictionary[surfaceSurcharge][stage]
                                                    .Multiplier.Value.Value;
                                        }
                                    }
                                }
    
                                // A stage multiplier of zero or less produces no strips for that
                                // stage.
                                if (activationFactor > 0.0)
                                {
                                    // Splits the surcharge into strips, starting from the side nearest to the wall
                                    double surchargeInterval = surfaceSurchargeLength / numberSurfaceSurcharges;
                                    // With positive exit cosine, placement starts at offset +
                                    // length - interval and steps back. For offset 1, length 2 and
                                    // four 0.5 strips, that gives positions 2.5, 2, 1.5, 1;
                                    // otherwise it gives 1, 1.5, 2, 2.5. Pressure always steps
                                    // from StartPressure, so the first placed strip gets the start
                                    // value.
                                    double position = surfSurchargeElevation.Value.Value;
                                    double direction = 1.0;
                                    if (attachedWall.ExitCosine.Value.Value > 0.0)
                                    {
                                        position += surfaceSurchargeLength - surchargeInterval;
                                        direction = -1.0;
                                    }

                                    double startPressure = 0.0;
                                    double endPressure = 0.0;
                                    if (surfaceSurcharge.Concentrated)
                                    {
                                        // The resultant is spread over the footprint width as a
                                        // pressure. For example, a resultant of 10 over 0.05 gives
                                        // 200.
                                        startPressure = surfaceSurcharge.Resultant.Value.Value / surfaceSurchargeLength;
                                        endPressure = startPressure;
                                    }
                                    else
                                    {
                                        startPressure = surfaceSurcharge.StartPressure.Value.Value;
                                        endPressure = surfaceSurcharge.EndPressure.Value.Value;
                                    }

                                    double stripStartPressure = startPressure;
                                    // Linear interpolation per strip. For 10 to 30 over length 2
                                    // with four strips of 0.5, the increment is 5 and the strip
                                    // averages are 12.5, 17.5, 22.5 and 27.5.
                                    double pressureIncrement = (endPressure - startPressure) * surchargeInterval / surfaceSurchargeLength;
                                    double stripEndPressure = stripStartPressure + pressureIncrement;

                                    for (int j = 1; j <= numberSurfaceSurcharges; j++)
                                    {
                                        // The strip value is the absolute mean pressure of its
                                        // slice times the stage and live-load factors. Any sign on
                                        // the input pressures is dropped here.
                                        surfSurchargeValue = activationFactor * liveLoadFactor * Math.Abs((stripStartPressure + stripEndPressure) / 2);
                                        string stripName = ElementNameTranslator.TranslateElement(attachedWall, attachedWall.Name);
                                        // The stage index and the group index are both the stage
                                        // number k.
                                        string stageIdx = k.ToString();
                                        string groupIdx = k.ToString();
                                        double width = Math.Abs(surchargeInterval);
                                        double quota = surfaceSurcharge.Quota.Value.Value;
                                        double dispersionAngle = surfaceSurcharge.DispersionAngle.Value.Value;
                                        result.Add(new StripElement(stripName, stageIdx, groupIdx, position, width, quota, surfSurchargeValue, dispersionAngle));

                                        stripStartPressure = stripEndPressure;
                                        stripEndPressure += pressureIncrement;
                                        position += surchargeInterval * direction;
                                    }
                                }
                            }
                        }
                    }
                }
			}
	        return result;
	    }

        /// <summary>
        /// Build a DistributedLoadElement for the current step
        /// </summary>
        /// <param name="currentStep">the current step</param>
        /// <param name="designSection">the design section</param>
        /// <param name="wallSurcharge">the distributed load</param>
        /// <returns>the built DistributedLoadElement</returns>
        public static DistributedLoadElement BuildDistributedLoadElementInCurrentStep(int currentStep, DesignSection designSection, DesignAssumption designAssumption, WallSurcharge wallSurcharge, Stage stage)
        {
            // Returns null when the wall is disabled, when the load is inactive in this step, or
            // when it stays active to the last step and was already active in the previous step.
            DistributedLoadElement distributedLoadElement = null;

            string name = ElementNameTranslator.TranslateElement(wallSurcharge.Wall, wallSurcharge.Wall.Name);

	        if (wallSurcharge.Wall.IsEnabled)
	        {
	            // A missing multiplier is written back into the section's stage data as 1.0. This
	            // method therefore changes the model as well as reading it.
	            if (designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Multiplier == null || !designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Multiplier.Value.HasValue)
	            {
	                designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Multiplier = new PhysicalPure(1.0);
	            }

	            double factor = designSection.StageWallSurchargeDependentDataDictionary[wallSurcharge][stage].Multiplier.Value.Value;

	            // Same live-over-dead factor ratio as for strips. designAssumption must be
	            // non-null when the load is live.
	            if (wallSurcharge.IsLiveLoad)
	            {
	                DesignAssumptionProperty lLFactor = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_live_load_unfavour");
	                DesignAssumptionProperty dLFactor = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");
	                if (dLFactor.Value > 0.0)
	                {
	                    factor = factor * lLFactor.Value / dLFactor.Value;
	                }
	            }

	            if (ModelAnalyzer.IsDistributedLoadActiveInCurrentStep(currentStep, wallSurcharge, designSection))
	            {
	                // Three cases. A different dead-load multiplier always builds an element with
	                // true. A load active until the last step builds one with false only on its
	                // first active step, and null after that. Any other active load builds one
	                // with true on every active step.
	                if (ModelAnalyzer.HasDeadLoadDifferentMultiplier(wallSurcharge, designSection))
	                {
	                    distributedLoadElement = new DistributedLoadElement(true, name, wallSurcharge.LowerElevation.Value.Value, wallSurcharge.SurchargeAtLowerElevation.Value.Value, wallSurcharge.TopElevation.Value.Value, wallSurcharge.SurchargeAtTopElevation.Value.Value, factor, wallSurcharge.IsConnectedToSlaveNode, false);
	                }
	                else if (ModelAnalyzer.IsDistributedLoadActiveUntilLastStep(currentStep, wallSurcharge, designSection))
	                {
	                    if (!ModelAnalyzer.IsDistributedLoadActiveInPreviousStep(currentStep, wallSurcharge, designSection))
	                    {
	                        distributedLoadElement = new DistributedLoadElement(false, name, wallSurcharge.LowerElevation.Value.Value, wallSurcharge.SurchargeAtLowerElevation.Value.Value, wallSurcharge.TopElevation.Value.Value, wallSurcharge.SurchargeAtTopElevation.Value.Value, factor, wallSurcharge.IsConnectedToSlaveNode, false);
	                    }
	                }
	                else
	                {
	                    distributedLoadElement = new DistributedLoadElement(true, name, wallSurcharge.LowerElevation.Value.Value, wallSurcharge.SurchargeAtLowerElevation.Value.Value, wallSurcharge.TopElevation.Value.Value, wallSurcharge.SurchargeAtTopElevation.Value.Value, factor, wallSurcharge.IsConnectedToSlaveNode, false);
	                }
	            }
	        }

	        return distributedLoadElement;
        }

        /// <summary>
        /// Build a LoadElement for the current step
        /// </summary>
        /// <param name="currentStep">the current step</param>
        /// <param name="designSection">the design section</param>
        /// <param name="wallLineLoad">the load</param>
        /// <returns>the built LoadElement</returns>
        public static LoadElement BuildLoadElementInCurrentStep(int currentStep, DesignSection designSection, DesignAssumption designAssumption, WallLineLoad wallLineLoad, Stage stage, int component)
        {
            LoadElement loadElement = null;

            // component selects the load code and value: 2 takes Px, 3 takes Pz, 4 takes M. Any
            // other value leaves load at 0, and the method returns null without touching the stage
            // data.
            double multiplier = 0;
            int load = 0;

            //Decides which component is asigned
            switch (component)
            {
                case 2:
                    multiplier = wallLineLoad.Px.Value.Value;
                    load = 2;
                    break;

                case 3:
                    multiplier = wallLineLoad.Pz.Value.Value;
                    load = 3;
                    break;

                case 4:
                    multiplier = wallLineLoad.M.Value.Value;
                    load = 4;
                    break;
            }

            if ((wallLineLoad.Wall.IsEnabled) && (load != 0))
	        {
                // A missing multiplier is stored back into the section as 1.0, just as for
                // distributed loads.
                if (designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage].Multiplier == null || !designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage].Multiplier.Value.HasValue)
	            {
	                designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage].Multiplier = new PhysicalPure(1.0);
	            }

	            double factor = designSection.StageWallLineLoadDependentDataDictionary[wallLineLoad][stage].Multiplier.Value.Value;

	            if (wallLineLoad.IsLiveLoad)
	            {
	                DesignAssumptionProperty lLFactor = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_live_load_unfavour");
	                DesignAssumptionProperty dLFactor = DesignAssumptionUtils.GetDesignAssumptionProperty(designAssumption.PropertyList, "F_dead_load_unfavour");
	                if (dLFactor.Value > 0.0)
	                {
	                    factor = factor * lLFactor.Value / dLFactor.Value;
	                }
	            }

                string name = ElementNameTranslator.TranslateElement(wallLineLoad.Wall, wallLineLoad.Wall.Name);

	            if (ModelAnalyzer.IsLoadActiveInCurrentStep(currentStep, wallLineLoad, designSection))
	            {
	                // Same three-case rule as BuildDistributedLoadElementInCurrentStep: a
	                // different multiplier always uses true; active until the last step uses false
	                // on the first active step only; otherwise true on every active step.
	                if (ModelAnalyzer.HasWallLineLoadDifferentMultiplier(wallLineLoad, designSection))
	                {
	                    loadElement = new LoadElement(true, name, wallLineLoad.Elevation.Value.Value, load, multiplier, factor, wallLineLoad.IsConnectedToSlaveNode);
	                }
	                else if (ModelAnalyzer.IsLoadActiveUntilLastStep(currentStep, wallLineLoad, designSection))
	                {
	                    if (!ModelAnalyzer.IsLoadActiveInPreviousStep(currentStep, wallLineLoad, designSection))
	                    {
	                        loadElement = new LoadElement(false, name, wallLineLoad.Elevation.Value.Value, load, multiplier, factor, wallLineLoad.IsConnectedToSlaveNode);
	                    }
	                }
	                else
	                {
	                    loadElement = new LoadElement(true, name, wallLineLoad.Elevation.Value.Value, load, multiplier, factor, wallLineLoad.IsConnectedToSlaveNode);
	                }
	            }
	        }

	        return loadElement;
	    }

        /// <summary>
        /// Build the live loads on slabs present in the current step
        /// </summary>
        /// <param name="stage">current stage</param>
        /// <param name="designSection">current design section</param>
        /// <returns>List of VariableElements</returns>
        public static List<VariableElement> BuildLiveLoadsOnSlabsInCurrentStep(Stage stage, DesignSection designSection, DesignAssumption designAssumption)
        {
            // One VariableElement per active slab that has stage data and valid walls at both
            // ends. The other slabs are left out.
            List<VariableElement> toBeReturned = new List<VariableElement>();

            List<Slab> slabsInStage = ModelAnalyzer.GetActiveSlabsByStage(stage);
            foreach (Slab slab in slabsInStage)
            {
                if (StructuralElementBuilder.IsAttachedToAValidWall(slab.Wall) && StructuralElementBuilder.IsAttachedToAValidWall(slab.SecondWall))
                {
                    if (designSection.StageSlabDependentDataDictionary.ContainsKey(slab))
                    {
                        if (designSection.StageSlabDependentDataDictionary[slab].ContainsKey(stage))
                        {
                            // Every value starts at 0, so a slab with stage data but nothing set
                            // still yields an element of zeros.
                            double liveLoadValue1 = 0;
                            double temperatureGradient1 = 0;
                            double liveLoadFract1 = 0.0;
                            double qAdj1 = 0;
                            double liveLoadFract2 = 0.0;
                            double qAdj2 = 0;

                            PhysicalPressure liveLoadOnSlab = designSection.StageSlabDependentDataDictionary[slab][stage].LiveLoad;
                            // A missing or zero live load stays 0 instead of being passed through
                            // the design assumption. Non-zero values are adjusted by
                            // DesignAssumptionUtils.
                            if (liveLoadOnSlab != null && liveLoadOnSlab.Value.HasValue && Math.Abs(liveLoadOnSlab.Value.Value) > 0)
                            {
                                liveLoadValue1 = DesignAssumptionUtils.ApplyDesignAssumptionToLiveLoads(liveLoadOnSlab.Value.Value, designAssumption);
                            }
                            PhysicalPure inelasticStrainOnSlab = designSection.StageSlabDependentDataDictionary[slab][stage].InelasticStrain;
                            // The adjusted inelastic strain is stored in the variable that fills
                            // the element's temperature-gradient slot.
                            if (inelasticStrainOnSlab != null && inelasticStrainOnSlab.Value.HasValue && inelasticStrainOnSlab.Value.Value != 0.0)
                            {
                                temperatureGradient1 = DesignAssumptionUtils.ApplyDesignAssumptionToInelasticStrain(inelasticStrainOnSlab.Value.Value, designAssumption);
                            }

                            PhysicalPure liveLoadX1 = designSection.StageSlabDependentDataDictionary[slab][stage].X1;
                            PhysicalPure liveLoadX2 = designSection.StageSlabDependentDataDictionary[slab][stage].X2;
                            // X1 and X2 are copied whenever both hold values. Q1 and Q2 are read
                            // only when X2 exceeds X1: X1 0.2 with X2 0.6 reads them, while X1 0.6
                            // with X2 0.2 keeps both q values at 0.
                            if ((liveLoadX1 != null) && (liveLoadX2 != null))
                            {
                                if ((liveLoadX1.Value.HasValue) && (liveLoadX2.Value.HasValue))
                                {
                                    liveLoadFract1 = liveLoadX1.Value.Value;
                                    liveLoadFract2 = liveLoadX2.Value.Value;
                                    if (liveLoadX2 - liveLoadX1 > 0.0)
                                    {
                                        PhysicalPressure q1 = designSection.StageSlabDependentDataDictionary[slab][stage].Q1;
                                        PhysicalPressure q2 = designSection.StageSlabDependentDataDictionary[slab][stage].Q2;
                                        if ((q1 != null) && (q2 != null))
                                        {
                                            if ((q1.Value.HasValue) && (q2.Value.HasValue))
                                            {
                                                qAdj1 = DesignAssumptionUtils.ApplyDesignAssumptionToLiveLoads(q1.Value.Value, designAssumption);
                                                qAdj2 = DesignAssumptionUtils.ApplyDesignAssumptionToLiveLoads(q2.Value.Value, designAssumption);
                                            }
                                        }
                                    }
                                }
                            }
                            string name = ElementNameTranslator.TranslateElement(slab, slab.Name);
                            // The last two arguments are always passed as null.
                            VariableElement vEl = new VariableElement(name, liveLoadValue1, temperatureGradient1, liveLoadFract1, qAdj1, liveLoadFract2, qAdj2, null, null);
                            toBeReturned.Add(vEl);
                        }
                    }
                }
            }
            return toBeReturned;
        }

        /// <summary>
        /// Build the inelastic strain into struts in the current step
        /// </summary>
        /// <param name="stage">current stage</param>
        /// <param name="designSection">current design section</param>
        /// <returns>List of VariableElements</returns>
        public static List<VariableElement> BuildInelasticStrainOnStrutsInCurrentStep(Stage stage, DesignSection designSection, DesignAssumption designAssumption)
        {
            // One element per active strut that has stage data and valid walls at both ends. The
            // strain stays 0 when unset or zero, but an element is still produced.
            List<VariableElement> toBeReturned = new List<VariableElement>();

            List<Strut> strutsInStage = ModelAnalyzer.GetActiveStrutsByStage(stage);
            foreach (Strut strut in strutsInStage)
            {
                if (designSection.StageStrutDependentDataDictionary.ContainsKey(strut))
                {
                    if (designSection.StageStrutDependentDataDictionary[strut].ContainsKey(stage))
                    {
                        if (StructuralElementBuilder.IsAttachedToAValidWall(strut.Wall) && StructuralElementBuilder.IsAttachedToAValidWall(strut.SecondWall))
                        {
                            double strainValue = 0;

                            PhysicalPure inelasticStrainOnStrut = designSection.StageStrutDependentDataDictionary[strut][stage].InelasticStrain;
                            if (inelasticStrainOnStrut != null)
                            {
                                if (inelasticStrainOnStrut.Value.HasValue)
                                {
                                    if (inelasticStrainOnStrut.Value.Value != 0.0)
                                    {
                                        strainValue = DesignAssumptionUtils.ApplyDesignAssumptionToInelasticStrain(inelasticStrainOnStrut.Value.Value, designAssumption);
                                    }
                                }
                            }
                            string name = ElementNameTranslator.TranslateElement(strut, strut.Name);
                            // The adjusted strain goes in the fourth argument, with zeros in the
                            // two before it.
                            VariableElement vEl = new VariableElement(name, 0.0, 0.0, strainValue);
                            toBeReturned.Add(vEl);
                        }
                    }
                }
            }
            return toBeReturned;
        }

        /// <summary>
        /// Build the new prestress force on tiebacks in the current step
        /// </summary>
        /// <param name="stage">current stage</param>
        /// <param name="designSection">current design section</param>
        /// <returns>List of VariableElements</returns>
        public static List<VariableElement> BuildNewPrestressOnTiebacksInCurrentStep(Stage stage, DesignSection designSection, DesignAssumption designAssumption)
        {
            // Only the tieback's first wall is checked, and an element is produced only when there
            // is a non-zero new prestress and a positive horizontal spacing.
            List<VariableElement> toBeReturned = new List<VariableElement>();

            List<TieBack> tiebacksInStage = ModelAnalyzer.GetActiveTieBacksByStage(stage);
            foreach (TieBack tb in tiebacksInStage)
            {
                if (designSection.StageTieBackDependentDataDictionary.ContainsKey(tb))
                {
                    if (designSection.StageTieBackDependentDataDictionary[tb].ContainsKey(stage))
                    {
                        if (StructuralElementBuilder.IsAttachedToAValidWall(tb.Wall))
                        {
                            double preStressOnTieBack = 0.0;
                            PhysicalForce newPreStress = designSection.StageTieBackDependentDataDictionary[tb][stage].NewPinit;
                            if (newPreStress != null)
                            {
                                if ((newPreStress.Value.HasValue) && (newPreStress.Value.Value != 0.0))
                                {
		                            if ((tb.HorizontalSpacing != null) && (tb.HorizontalSpacing.Value.Value > 0))
		                            {
		                                // The prestress is converted to force per unit spacing.
		                                // For example, 300 with spacing 2.5 gives 120.
		                                preStressOnTieBack = newPreStress.Value.Value / (tb.HorizontalSpacing.Value.Value);
                                        string name = ElementNameTranslator.TranslateElement(tb, tb.Name);
                                        VariableElement vEl = new VariableElement
                                                              (name, 0.0, 0.0, preStressOnTieBack);
                                        toBeReturned.Add(vEl);
		                            }
                                }
                            }
                        }
                    }
                }
            }
            return toBeReturned;
        }

        /// <summary>
        /// Build the SoilLayerAtRestElement
        /// </summary>
        /// <param name="soilLayer">the soil layer</param>
        /// <returns>the built SoilLayerAtRestElement</returns>
        public static SoilLayerAtRestElement BuildAtRestElement(SoilLayer soilLayer)
        {
            // Returns null unless both K0nc and Nocr hold values. The OCR comes from the layer,
            // not from the soil.
            Soil soil = soilLayer.Soil;

            SoilLayerAtRestElement ret = null;

            if (soil.InitialStressK0nc != null)
            {
                if (soil.InitialStressK0nc.Value.HasValue)
                {
                    if (soil.InitialStressNocr != null)
                    {
                        if (soil.InitialStressNocr.Value.HasValue)
                        {
                            ret = new SoilLayerAtRestElement(soil.InitialStressK0nc.Value.Value, soil.InitialStressNocr.Value.Value, soilLayer.Ocr);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Build the GammaElement
        /// </summary>
        /// <param name="project">the project</param>
        /// <param name="soil">the soil</param>
        /// <returns>the built GammaElement</returns>
	    public static SoilLayerWeightElement BuildGammaElement(Project project, Soil soil)
	    {
            // The water unit weight is computed even when null is returned.
            PhysicalUnitWeight unitWeightW = CreateGammaWater(project);

	        SoilLayerWeightElement ret = null;

	        if (soil.UnitWeightGammaDry != null)
	        {
	            if (soil.UnitWeightGammaDry.Value.HasValue)
	            {
	                if (soil.UnitWeightGammaSat != null)
	                {
	                    if (soil.UnitWeightGammaSat.Value.HasValue)
	                    {
	                        // The second argument is the submerged weight, saturated minus water.
	                        // For example, saturated 20 with water 10 gives 10 in m/kN units.
	                        ret = new SoilLayerWeightElement(soil.UnitWeightGammaDry.Value.Value, soil.UnitWeightGammaSat.Value.Value - unitWeightW.Value.Value, unitWeightW.Value.Value);
	                    }
	                }
	            }
	        }

	        return ret;
	    }

	    public static PhysicalUnitWeight CreateGammaWater(Project project)
	    {
	        // 10.0 is read as a value in the m/kN system and converted to the project's unit
	        // system, so other systems get the converted number.
	        var waterUnitWeight = new PhysicalUnitWeight(UomSystem.Convert(new PhysicalUnitWeight(10.0), UomSystemEnum.M_KN_S_K, project.ProjectUom));
	        return waterUnitWeight;
	    }

        /// <summary>
        /// Build the PermeabilityElement
        /// </summary>
        /// <param name="soil">the soil</param>
        /// <returns>the built PermeabilityElement</returns>
	    public static SoilLayerPermeabilityElement BuildPermeabilityElement(Soil soil)
	    {
	        // Returns null unless Kz is present and holds a value.
	        SoilLayerPermeabilityElement ret = null;

	        if (soil.PermeabilityKz != null)
	        {
	            if (soil.PermeabilityKz.Value.HasValue)
	            {
	                ret = new SoilLayerPermeabilityElement(soil.PermeabilityKz.Value.Value);
	            }
	        }

	        return ret;
	    }

        /// <summary>
        /// Build the ResistanceElement
        /// </summary>
        /// <param name="soil">the soil</param>
        /// <returns>the built ResistanceElement</returns>
	    public static SoilLayerResistanceMohrElement BuildResistanceElement(DesignSection designSection, Soil soil)
	    {
	        // Returns null unless both c and phi hold values. The remaining parameters are
	        // optional.
	        SoilLayerResistanceMohrElement ret = null;

	        if (soil.ResistanceMohrCoulombC != null)
	        {
	            double? resistanceMohrCoulombC = soil.ResistanceMohrCoulombC.Value;
	            if (resistanceMohrCoulombC.HasValue)
	            {
	                if (soil.ResistanceMohrCoulombFi != null)
	                {
	                    double? resistanceMohrCoulombFi = soil.ResistanceMohrCoulombFi.Value;
	                    if (resistanceMohrCoulombFi.HasValue)
	                    {
	                        double? resistanceMohrCoulombKa = null;
	                        double? resistanceMohrCoulombKp = null;
	                        // Ka and Kp are passed only when the analysis sets UseKaKp. Otherwise
	                        // they stay null, even if the soil defines them.
	                        if (designSection.AnalysisProperty != null)
	                        {
	                            if (designSection.AnalysisProperty.UseKaKp)
	                            {
	                                resistanceMohrCoulombKa = (soil.ResistanceMohrCoulombKa == null) ? null : soil.ResistanceMohrCoulombKa.Value;
	                                resistanceMohrCoulombKp = (soil.ResistanceMohrCoulombKp == null) ? null : soil.ResistanceMohrCoulombKp.Value;
	                            }
	                        }

	                        // A missing adhesion becomes 0 instead of blocking the element.
	                        double resistanceWallAdhesion = 0.0;
	                        if (soil.ResistanceWallAdhesion != null)
	                        {
	                            double? adhesion = soil.ResistanceWallAdhesion.Value;
	                            if (adhesion.HasValue)
	                            {
	                                resistanceWallAdhesion = soil.ResistanceWallAdhesion.Value.Value;
	                            }
	                        }
	                        ret = new SoilLayerResistanceMohrElement(soil.ResistanceMohrCoulombC.Value.Value, soil.ResistanceMohrCoulombFi.Value.Value, resistanceMohrCoulombKa, resistanceMohrCoulombKp, resistanceWallAdhesion);
	                    }
	                }
	            }
	        }

	        return ret;
	    }

        /// <summary>
        /// Build the ClayElement
        /// </summary>
        /// <param name="soil">the soil</param>
        /// <returns>the built ClayElement</returns>
	    public static SoilLayerClayElement BuildClayElement(DesignSection ds, Soil soil)
	    {
	        // Returns null for UNDEFINED clay behaviour, for missing required parameters, and for
	        // an elastic property that matches none of the three branches below.
	        SoilLayerClayElement ret = null;

            // Check if the soil has been defined as being a clay one
	        if (soil.ClayBehaviour != SoilClayBehaviourEnum.UNDEFINED)
	        {
                // If as elastic Undrained C is selected, the option 0 is written in CSD files, otherwise option 1.
                int optionUndr = (soil.ClayBehaviour == SoilClayBehaviourEnum.UNDRAINED) ? 0 : 1;
                // FiCV and Su are always required. Without total-stress-only, FiP is also
                // required. With it, FiP is not needed, but the behaviour must then not be
                // UNDRAINED, which gives option 1.
                bool onlyTotalStress = ds.AnalysisProperty.TotalStressPathOnly;

            // Check if all the parameters needed are not null
	            if ((soil.ResistanceClayFiCV.Value.HasValue) &&
	                ((!onlyTotalStress && soil.ResistanceClayFiP.Value.HasValue) || (onlyTotalStress && optionUndr==1)) &&
                    soil.ResistanceClaySu.Value.HasValue)
	            {
                    // Optional coefficients start at 0 and are overwritten only when the soil
                    // holds a value.
                    double elasticClay_Winkler_Constant = 0.0, elasticClay_Winkler_Constant_gradient = 0.0, 
                    elasticClay_DrElasticModulus = 0.0,  elasticClay_DrElasticModulus_gradient = 0.0, 
	                elasticClay_ThrustCoeff_Ka_CV = 0.0, elasticClay_ThrustCoeff_Kp_CV = 0.0, elasticClay_ThrustCoeff_Ka_P = 0.0, elasticClay_ThrustCoeff_Kp_P = 0.0, elasticClay_SoilGradientUndrainedShear = 0.0,
                    elasticClay_ApparentCohesionCoeff = 0.0, uardCohesionCoeff = 0.0;
                    if (soil.ResistanceClaySuGradient != null && soil.ResistanceClaySuGradient.Value.HasValue) elasticClay_SoilGradientUndrainedShear = soil.ResistanceClaySuGradient.Value.Value;
                    if (soil.ElasticConstantEuGradient != null && soil.ElasticConstantEuGradient.Value.HasValue) elasticClay_DrElasticModulus_gradient = soil.ElasticConstantEuGradient.Value.Value;
                    if (soil.ResistanceClayAppCohe != null && soil.ResistanceClayAppCohe.Value.HasValue) elasticClay_ApparentCohesionCoeff = soil.ResistanceClayAppCohe.Value.Value;
                    if (soil.ResistanceClayAppCoheGradient != null && soil.ResistanceClayAppCoheGradient.Value.HasValue) uardCohesionCoeff = soil.ResistanceClayAppCoheGradient.Value.Value;
                    if (soil.ResistanceClayThrustKacv != null && soil.ResistanceClayThrustKacv.Value.HasValue) elasticClay_ThrustCoeff_Ka_CV = soil.ResistanceClayThrustKacv.Value.Value;
                    if (soil.ResistanceClayThrustKpcv != null && soil.ResistanceClayThrustKpcv.Value.HasValue) elasticClay_ThrustCoeff_Kp_CV = soil.ResistanceClayThrustKpcv.Value.Value;
                    if (soil.ResistanceClayThrustKap != null && soil.ResistanceClayThrustKap.Value.HasValue) elasticClay_ThrustCoeff_Ka_P = soil.ResistanceClayThrustKap.Value.Value;
                    if (soil.ResistanceClayThrustKpp != null && soil.ResistanceClayThrustKpp.Value.HasValue) elasticClay_ThrustCoeff_Kp_P = soil.ResistanceClayThrustKpp.Value.Value;

                    // CONSTANT_MODULI and VARIABLE_MODULI read Eu and Ku. WINKLER_CONSTANTS forces
                    // the modulus to 0 and reads only Ku. FiP is passed as a nullable, so under
                    // total-stress-only an unset value reaches the element as null.
                    if (soil.ElasticProperty == SoilElasticPropertyEnum.CONSTANT_MODULI)
	                {
	                    if (soil.ElasticConstantEu != null)
	                    {
	                        if (soil.ElasticConstantEu.Value.HasValue)
	                        {
	                            elasticClay_DrElasticModulus = soil.ElasticConstantEu.Value.Value;
	                        }
	                    }
	                    if (soil.ElasticWinklerKu != null)
	                    {
	                        if (soil.ElasticWinklerKu.Value.HasValue)
	                        {
	                            elasticClay_Winkler_Constant = soil.ElasticWinklerKu.Value.Value;
	                        }
	                    }
	                        ret = new SoilLayerClayElement(optionUndr, soil.ResistanceClayFiCV.Value.Value, elasticClay_ThrustCoeff_Ka_CV, elasticClay_ThrustCoeff_Kp_CV, soil.ResistanceClayFiP.Value, elasticClay_ThrustCoeff_Ka_P, elasticClay_ThrustCoeff_Kp_P, soil.ResistanceClaySu.Value.Value, elasticClay_SoilGradientUndrainedShear, elasticClay_DrElasticModulus, elasticClay_DrElasticModulus_gradient, elasticClay_ApparentCohesionCoeff, uardCohesionCoeff, elasticClay_Winkler_Constant);
	                }
	                else if (soil.ElasticProperty == SoilElasticPropertyEnum.WINKLER_CONSTANTS)
	                {
	                    elasticClay_DrElasticModulus = 0;
	                    if (soil.ElasticWinklerKu != null)
	                    {
	                        if (soil.ElasticWinklerKu.Value.HasValue)
	                        {
	                            elasticClay_Winkler_Constant = soil.ElasticWinklerKu.Value.Value;
	                        }
	                    }
	                        ret = new SoilLayerClayElement(optionUndr, soil.ResistanceClayFiCV.Value.Value, elasticClay_ThrustCoeff_Ka_CV, elasticClay_ThrustCoeff_Kp_CV, soil.ResistanceClayFiP.Value, elasticClay_ThrustCoeff_Ka_P, elasticClay_ThrustCoeff_Kp_P, soil.ResistanceClaySu.Value.Value, elasticClay_SoilGradientUndrainedShear, elasticClay_DrElasticModulus, elasticClay_DrElasticModulus_gradient, elasticClay_ApparentCohesionCoeff, uardCohesionCoeff, elasticClay_Winkler_Constant);
	                }
	                else if (soil.ElasticProperty == SoilElasticPropertyEnum.VARIABLE_MODULI)
	                {
	                    if (soil.ElasticConstantEu != null)
	                    {
	                        if (soil.ElasticConstantEu.Value.HasValue)
	                        {
	                            elasticClay_DrElasticModulus = soil.ElasticConstantEu.Value.Value;
	                        }
	                    }
	                    if (soil.ElasticWinklerKu != null)
	                    {
	                        if (soil.ElasticWinklerKu.Value.HasValue)
	                        {
	                            elasticClay_Winkler_Constant = soil.ElasticWinklerKu.Value.Value;
	                        }
	                    }
	                        ret = new SoilLayerClayElement(optionUndr, soil.ResistanceClayFiCV.Value.Value, elasticClay_ThrustCoeff_Ka_CV, elasticClay_ThrustCoeff_Kp_CV, soil.ResistanceClayFiP.Value, elasticClay_ThrustCoeff_Ka_P, elasticClay_ThrustCoeff_Kp_P, soil.ResistanceClaySu.Value.Value, elasticClay_SoilGradientUndrainedShear, elasticClay_DrElasticModulus, elasticClay_DrElasticModulus_gradient, elasticClay_ApparentCohesionCoeff, uardCohesionCoeff, elasticClay_Winkler_Constant);
	                }
	            }
	            else
	            {
	                // Only the first soil missing parameters shows the box. Later ones just get
	                // null until ClearMessage resets the flag.
	                if (!messageDisplayed)
	                {
	                    messageDisplayed = true;
	                    MessageBox.Show(SoilPropertyRes.ClayParamsMissing, "Warning", MessageBoxButton.OK);
	                }
	            }
	        }

	        return ret;
	    }

        /// <summary>
        /// Build the YoungElement
        /// </summary>
        /// <param name="soil">the soil</param>
        /// <returns>the built YoungElement</returns>
	    public static SoilLayerYoungElement BuildYoungElement(Soil soil)
	    {
	        // Returns null unless both Evc and Eur hold values.
	        SoilLayerYoungElement ret = null;

	        if (soil.ElasticConstantEvc != null)
	        {
	            if (soil.ElasticConstantEvc.Value.HasValue)
	            {
	                if (soil.ElasticConstantEur != null)
	                {
	                    if (soil.ElasticConstantEur.Value.HasValue)
	                    {
	                        ret = new SoilLayerYoungElement(soil.ElasticConstantEvc.Value.Value, soil.ElasticConstantEur.Value.Value);
	                    }
	                }
	            }
	        }

	        return ret;
	    }

        /// <summary>
        /// Build the ModuliElement
        /// </summary>
        /// <param name="soil">the soil</param>
        /// <returns>the built ModuliElement</returns>
	    public static SoilLayerModuliElement BuildModuliElement(Soil soil)
	    {
	        // All six variable-moduli parameters must be present and hold values, otherwise the
	        // method returns null.
	        SoilLayerModuliElement ret = null;

	        if (soil.ElasticVariableRvc != null)
	        {
	            if (soil.ElasticVariableRvc.Value.HasValue)
	            {
	                if (soil.ElasticVariableRurRvc != null)
	                {
	                    if (soil.ElasticVariableRurRvc.Value.HasValue)
	                    {
	                        if (soil.ElasticVariableAv != null)
	                        {
	                            if (soil.ElasticVariableAv.Value.HasValue)
	                            {
	                                if (soil.ElasticVariableAh != null)
	                                {
	                                    if (soil.ElasticVariableAh.Value.HasValue)
	                                    {
	                                        if (soil.ElasticVariablePa != null)
	                                        {
	                                            if (soil.ElasticVariablePa.Value.HasValue)
	                                            {
	                                                if (soil.ElasticVariableExp != null)
	                                                {
	                                                    if (soil.ElasticVariableExp.Value.HasValue)
	                                                    {
	                                                        ret = new SoilLayerModuliElement(soil.ElasticVariableRvc.Value.Value, soil.ElasticVariableRurRvc.Value.Value, soil.ElasticVariableAv.Value.Value, soil.ElasticVariableAh.Value.Value, soil.ElasticVariablePa.Value.Value, soil.ElasticVariableExp.Value.Value);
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

	        return ret;
	    }

        /// <summary>
        /// Build the WinklerElement
        /// </summary>
        /// <param name="soil">the soil</param>
        /// <returns>the built WinklerElement</returns>
	    public static SoilLayerWinklerElement BuildWinklerElement(Soil soil)
	    {
	        // Returns null unless both Kvc and Kur hold values.
	        SoilLayerWinklerElement ret = null;

	        if (soil.ElasticWinklerKvc != null)
	        {
	            if (soil.ElasticWinklerKvc.Value.HasValue)
	            {
	                if (soil.ElasticWinklerKur != null)
	                {
	                    if (soil.ElasticWinklerKur.Value.HasValue)
	                    {
	                        ret = new SoilLayerWinklerElement(soil.ElasticWinklerKvc.Value.Value, soil.ElasticWinklerKur.Value.Value);
	                    }
	                }
	            }
	        }

	        return ret;
	    }

	    /// <summary>
	    /// Build the KscaleElement
	    /// </summary>
	    /// <param name="soil">the soil</param>
	    /// <returns>the built KscaleElement</returns>
	    public static SoilLayerKscaleAlphaElement BuildKscaleElement(Soil soil)
	    {
	        // Returns null unless both alpha values hold values.
	        SoilLayerKscaleAlphaElement ret = null;

	        if (soil.Alpha_up != null)
	        {
	            if (soil.Alpha_up.Value.HasValue)
	            {
	                if (soil.Alpha_down != null)
	                {
	                    if (soil.Alpha_down.Value.HasValue)
	                    {
	                        ret = new SoilLayerKscaleAlphaElement(soil.Alpha_up.Value.Value, soil.Alpha_down.Value.Value);
	                    }
	                }
	            }
	        }

	        return ret;
	    }

	    /// <summary>
	    /// Build the TZdata
	    /// </summary>
	    /// <param name="soil">the soil</param>
	    /// <returns>the built TZdata</returns>
	    public static SoilLayerTZdataElement BuildTZdataElement(Soil soil)
	    {
	        double reactionConstant = 0;
	        double deformationLimit = 0;
	        double delta = 0;
	        double alpha = 0;
	        double qslimit = 0;

	        // The horizontal reaction constant takes priority, so with both flags set the
	        // deformation limit is written as 0. With neither flag set, the method returns null
	        // and no TZ data is written. Unset values become 0.
	        if (soil.TZ_UseHorizontalReactionConstant)
	        {
                reactionConstant = ((soil.TZ_HorizontalReactionConstant != null) && (soil.TZ_HorizontalReactionConstant.Value.HasValue)) ? soil.TZ_HorizontalReactionConstant.Value.Value : 0.0;
	            deformationLimit = 0;
	        }
	        else if (soil.TZ_UseLimitDeformation)
	        {
	            reactionConstant = 0;
	            deformationLimit = ((soil.TZ_LimitDeformation != null) && (soil.TZ_LimitDeformation.Value.HasValue)) ? soil.TZ_LimitDeformation.Value.Value : 0.0;
	        }
	        else
	        {
	            return null;
	        }

            {
                delta = ((soil.TZ_Delta != null) && (soil.TZ_Delta.Value.HasValue)) ? soil.TZ_Delta.Value.Value : 0.0;
	        }
            {
                alpha = ((soil.TZ_CohesionAlpha != null) && (soil.TZ_CohesionAlpha.Value.HasValue)) ? soil.TZ_CohesionAlpha.Value.Value : 0.0;
	        }
            {
                qslimit = ((soil.TZ_Qslimit != null) && (soil.TZ_Qslimit.Value.HasValue)) ? soil.TZ_Qslimit.Value.Value : 0.0;
	        }
            
	        // The law name is always LINEAR.
	        return new SoilLayerTZdataElement("LINEAR", reactionConstant, deformationLimit, delta, alpha, qslimit);
	    }

        /// <summary>
        /// Build the VariableElements containing stiffness factor for wall elements of the given stage
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <returns>the built VariableElements</returns>
	    public static List<VariableElement> BuildStiffnessFactorForWallElements(Stage stage)
        {
            // Only active wall elements on valid walls with a set stiffness factor other than
            // exactly 1.0 produce an element. A factor of 1.0 is skipped.
            DesignSection ds = stage.Parent;
            List<VariableElement> toBeReturned = new List<VariableElement>();

            foreach (BaseStructuralElement structuralElement in ds.StructuralElementList)
            {
                ParatiePlusModel.Model.ModelObject.WallElement wallElement = structuralElement as ParatiePlusModel.Model.ModelObject.WallElement;
                if (wallElement != null)
                {
                    if (StructuralElementBuilder.IsAttachedToAValidWall(wallElement.Wall))
                    {
                        if (ds.StageWallElementDependentDataDictionary.ContainsKey(wallElement) && ds.StageWallElementDependentDataDictionary[wallElement].ContainsKey(stage))
                        {
                            if (ds.StageWallElementDependentDataDictionary[wallElement][stage].Active)
                            {
                                if (ds.StageWallElementDependentDataDictionary[wallElement][stage].StiffnessFactor != null)
                                {
                                    double? factor =
                                        ds.StageWallElementDependentDataDictionary[wallElement][stage].StiffnessFactor.Value;
                                    if (factor.HasValue)
                                    {
                                        factor = ds.StageWallElementDependentDataDictionary[wallElement][stage].StiffnessFactor.Value;
                                        if (factor.Value != 1.0)
                                        {
                                            string wallElementName = ElementNameTranslator.TranslateElement(wallElement, wallElement.Name);
                                            double? stiffnessFactor = factor.Value;
                                            // The factor fills the first slot, and the seven nulls
                                            // fill the remaining slots of the nine-argument
                                            // constructor.
                                            double? nullValue1 = null;
                                            double? nullValue2 = null;
                                            double? nullValue3 = null;
                                            double? nullValue4 = null;
                                            double? nullValue5 = null;
                                            double? nullValue6 = null;
                                            double? nullValue7 = null;
                                            VariableElement vEl = new VariableElement
                                                                  (wallElementName, stiffnessFactor, nullValue1, nullValue2, nullValue3, nullValue4, nullValue5, nullValue6, nullValue7);
                                            toBeReturned.Add(vEl);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return toBeReturned;
        }

        /// <summary>
        /// Build the weakelements in a step
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <param name="designSection">the design section</param>
        /// <returns>the built weak element</returns>
	    public static List<StepWeakMaterialElement> BuildWeakElementsInCurrentStep(Stage stage, DesignSection designSection, DesignAssumption designAssumption)
	    {
	        // One element per material that is used by the section's structural elements and has
	        // an elastic value for this stage. The order follows the dictionary's enumeration.
	        List<StepWeakMaterialElement> ret = new List<StepWeakMaterialElement>();

            List<BaseMaterial> structElsMats = ModelAnalyzer.GetAllUsedMaterials(designSection);
	        foreach (KeyValuePair<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>> item in designSection.StageMaterialDependentDataDictionary)
	        {
		        var material = item.Key;
		        string materialName = ElementNameTranslator.TranslateElement(material, material.Name);
		        if(structElsMats.Contains(material)){
			        if (item.Value.ContainsKey(stage))
			        {
				        MaterialStageDependentData hmds_stage = item.Value[stage];
				        if (hmds_stage.Elastic != null)
				        {
					        if (hmds_stage.Elastic.Value.HasValue)
					        {
						        StepWeakMaterialElement sme = new StepWeakMaterialElement
							        (materialName, hmds_stage.Elastic.Value.Value);
						        ret.Add(sme);
					        }
				        }
			        }
		        }
	        }

	        return ret;
	    }

	    /// <summary>
        /// Build the zcut element in a step
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <param name="designSection">the design section</param>
        /// <returns>the built cut element</returns>
	    public static StepCutElement BuildCutElementInCurrentStep(Stage stage, DesignSection designSection)
        {
	        // Returns null unless stage data exists, the cut is active and its elevation holds a
	        // value.
	        if (designSection.AnalysisProperty.StageAnalysisPropertyDependentData != null
		        && designSection.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage))
	        {
		        AnalysisPropertyStageDependentData aspd_stage = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage];
		        if (aspd_stage.Zcut.Active)
		        {
			        if (aspd_stage.Zcut.Quota != null)
			        {
				        if (aspd_stage.Zcut.Quota.Value.HasValue)
				        {
					        return new StepCutElement(aspd_stage.Zcut.Quota.Value.Value);
				        }
			        }
		        }
	        }
            return null;
        }

        /// <summary>
        /// Build the dred element in a step
        /// </summary>
        /// <param name="stage">the stage</param>
        /// <param name="designSection">the design section</param>
        /// <returns>the built DRED element</returns>
	    public static StepDredElement BuildDredElementInCurrentStep(Stage stage, DesignSection designSection, Wall wall)
        {
	        // The left settings apply only to a wall placed LEFT, and the right settings only to a
	        // wall placed RIGHT. So at most one branch can return, and all five values must be
	        // set.
	        if (designSection.AnalysisProperty.StageAnalysisPropertyDependentData != null
		        && designSection.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage))
	        {
		        AnalysisPropertyStageDependentData aspd_stage = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage];

				if (aspd_stage.DredLeft.Active && aspd_stage.DredLeft.Zred != null)
				{
					if (aspd_stage.DredLeft.Zred.Value.HasValue && aspd_stage.DredLeft.D_efactor != null)
					{
						if (aspd_stage.DredLeft.D_efactor.Value.HasValue && aspd_stage.DredLeft.D_ufactor != null)
						{
							if (aspd_stage.DredLeft.D_ufactor.Value.HasValue && aspd_stage.DredLeft.U_efactor != null)
							{
								if (aspd_stage.DredLeft.U_efactor.Value.HasValue && aspd_stage.DredLeft.U_ufactor != null)
								{
									if (aspd_stage.DredLeft.U_ufactor.Value.HasValue && wall.WallPlacement == WallPlacementEnum.LEFT)
									{
										return new StepDredElement(aspd_stage.DredLeft.Zred.Value.Value, aspd_stage.DredLeft.D_efactor.Value.Value, aspd_stage.DredLeft.D_ufactor.Value.Value, aspd_stage.DredLeft.U_efactor.Value.Value, aspd_stage.DredLeft.U_ufactor.Value.Value);
									}
								}
							}
						}
					}
				}
								    
				if (aspd_stage.DredRight.Active && aspd_stage.DredRight.Zred != null)
				{
					if (aspd_stage.DredRight.Zred.Value.HasValue && aspd_stage.DredRight.D_efactor != null)
					{
						if (aspd_stage.DredRight.D_efactor.Value.HasValue && aspd_stage.DredRight.D_ufactor != null)
						{
							if (aspd_stage.DredRight.D_ufactor.Value.HasValue && aspd_stage.DredRight.U_efactor != null)
							{
								if (aspd_stage.DredRight.U_efactor.Value.HasValue && aspd_stage.DredRight.U_ufactor != null)
								{
									if (aspd_stage.DredRight.U_ufactor.Value.HasValue && wall.WallPlacement == WallPlacementEnum.RIGHT)
									{
										return new StepDredElement(aspd_stage.DredRight.Zred.Value.Value, aspd_stage.DredRight.D_efactor.Value.Value, aspd_stage.DredRight.D_ufactor.Value.Value, aspd_stage.DredRight.U_efactor.Value.Value, aspd_stage.DredRight.U_ufactor.Value.Value);
									}
								}
							}
						}
					}
				}
			}
	        return null;
        }

        /// <summary>
        /// Get the soil elements for a wall
        /// </summary>
        /// <param name="wall">the wall</param>
        /// <returns>the built soil elements</returns>
        private static List<SoilElement> GetSoilElementsForWall(Wall wall, DesignSection designSection)
        {
            DesignSection ds = designSection;

            // The interaction text is a single space unless wall interaction is enabled, in which
            // case it is BOTH.
            string interactionValue = " ";
            if (ds.AnalysisProperty.EnableWallInteraction)
            {
                interactionValue = "BOTH";
            }
            List<SoilElement> ret = new List<SoilElement>();

            Tuple<PhysicalLength, PhysicalLength> wallExtension = ModelAnalyzer.GetWallExtension(wall, designSection);

            double maxQuota = wallExtension.Item1.Value.Value;
            double minQuota = wallExtension.Item2.Value.Value;

            // Two elements per wall. i=0 is side L with rotation 0, and i=1 is side R with
            // rotation 180. The code prefix is 0 for a LEFT wall and 1 otherwise, so a left wall
            // yields 0_L and 0_R.
            for (int i = 0; i < 2; i++)
            {
                string code = (wall.WallPlacement == WallPlacementEnum.LEFT) ? "0" : "1";
                string cType = (i == 0) ? "L" : "R";
                string label = code + "_" + cType;
                string wallName = ElementNameTranslator.TranslateElement(wall, wall.Name);

                double rotation = (i == 0) ? 0 : 180;

                int exitCosineOrientation = 1;

                // Exact comparison with 1.0: an exit cosine of exactly 1 gives orientations 1 then
                // 2, and any other value gives 2 then 1.
                if (wall.ExitCosine.Value.Value == 1.0)
                {
                    exitCosineOrientation = (i == 0) ? 1 : 2;
                }
                else
                {
                    exitCosineOrientation = (i == 0) ? 2 : 1;
                }

                // The interaction value goes only on the R side of a LEFT wall. CUIWALL is true
                // only on the L side of a RIGHT wall when interaction is BOTH.
                string interaction = " ";
                if ((wall.WallPlacement == WallPlacementEnum.LEFT) && (i != 0))
                {
                    interaction = interactionValue;
                }
                bool CUIWALL = ((wall.WallPlacement == WallPlacementEnum.RIGHT) && (i == 0) && (interactionValue == "BOTH"));

                // Elevations are passed here as min then max, the reverse of how the extension
                // tuple holds them.
                SoilElement soilElement = new SoilElement(label, wallName, minQuota, maxQuota, exitCosineOrientation, rotation, interaction, CUIWALL);

                ret.Add(soilElement);
            }

            return ret;
        }

        /// <summary>
        /// Builds the soil properties from the parameters of the given soil layer
        /// </summary>
        /// <param name="project">The project</param>
        /// <param name="designSection">The PPM model design section</param>
        /// <param name="soilLayer">The soil layer whose parameters to use</param>
        /// <param name="topElevation">The elevation of the top of the soil layer</param>
        /// <param name="layerName">The name of the layer</param>
        /// <param name="wall">Defines the wall to which this layer belongs (the locality of the behavior). Should be left null in case of a global soil layer (e.g. for passive zone)</param>
        /// <returns><see cref="SoilProperties"/> contain the properties of the layer and its attributes</returns>
	    private static SoilProperties BuildSoilPropertiesBlock(Project project, DesignSection designSection, SoilLayer soilLayer, double topElevation, string layerName, Wall wall = null)
        {
            // The property elements are collected in a fixed order: at rest, weight, permeability,
            // clay or resistance, TZ data, kscale, then the elastic element. Any builder that
            // returns null is simply left out.
            Soil soil = soilLayer.Soil;

            List<IBaseSoilLayerPropertyElement> toBeReturned = new List<IBaseSoilLayerPropertyElement>();

            SoilLayerAtRestElement atRestElement = BuildAtRestElement(soilLayer);
            if (atRestElement != null)
            {
                toBeReturned.Add(atRestElement);
            }
            SoilLayerWeightElement gammaElement = BuildGammaElement(project, soil);
            if (gammaElement != null)
            {
                toBeReturned.Add(gammaElement);
            }
            SoilLayerPermeabilityElement permeabilityElement = BuildPermeabilityElement(soil);
            if (permeabilityElement != null)
            {
                toBeReturned.Add(permeabilityElement);
            }

            // Clay soils get the clay element, and every other behaviour gets the Mohr-Coulomb
            // resistance element.
            if (soil.Behaviour == SoilBehaviourEnum.CLAY)
            {
                SoilLayerClayElement clayElement = BuildClayElement(designSection, soil);
                if (clayElement != null)
                {
                    toBeReturned.Add(clayElement);
                }
            }
            else
            {
                SoilLayerResistanceMohrElement resistanceElement = BuildResistanceElement(designSection, soil);
                if (resistanceElement != null)
                {
                    toBeReturned.Add(resistanceElement);
                }
            }

            SoilLayerTZdataElement softData = BuildTZdataElement(soil);
            if (softData != null)
            {
                toBeReturned.Add(softData);
            }
            SoilLayerKscaleAlphaElement kScaleElement = BuildKscaleElement(soil);
            if (kScaleElement != null)
            {
                toBeReturned.Add(kScaleElement);
            }

            // Only the elastic element that matches ElasticProperty is added. Any other value adds
            // none.
            if (soil.ElasticProperty == SoilElasticPropertyEnum.CONSTANT_MODULI)
            {
                SoilLayerYoungElement youngElement = BuildYoungElement(soil);
                if (youngElement != null)
                {
                    toBeReturned.Add(youngElement);
                }
            }
            else if (soil.ElasticProperty == SoilElasticPropertyEnum.VARIABLE_MODULI)
            {
                SoilLayerModuliElement moduliElement = BuildModuliElement(soil);
                if (moduliElement != null)
                {
                    toBeReturned.Add(moduliElement);
                }
            }
            else if (soil.ElasticProperty == SoilElasticPropertyEnum.WINKLER_CONSTANTS)
            {
                SoilLayerWinklerElement winklerElement = BuildWinklerElement(soil);
                if (winklerElement != null)
                {
                    toBeReturned.Add(winklerElement);
                }
            }

            // A null wall leaves the relative wall name null, which marks the block as shared
            // between both walls.
            string relativeWallName = null;
            if (wall != null)
            {
                relativeWallName = ElementNameTranslator.TranslateElement(wall, wall.Name);
            }

            SoilProperties soilProperties = new SoilProperties(layerName, topElevation, soilLayer, relativeWallName);
            soilProperties.Properties = toBeReturned;
            return soilProperties;
        }
        
        /// <summary>
        /// Determines if the top elevation is not already present in the list of segments
        /// </summary>
        /// <param name="segments">the list of the segments</param>
        /// <param name="elevation">the elevsation to be checked</param>
        /// <returns>true if the elevation is already present, false otherwise</returns>
        private static bool IsTopElevationPresentInList(List<Tuple<double, double>> segments, double elevation)
        {
            // Compares each segment's Item2 with exact double equality.
            foreach (Tuple<double, double> segment in segments)
            {
                if (segment.Item2 == elevation)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The text before the first dot is parsed as an int, and a failed parse yields 0. For
        /// example, "22.8" gives 22, "23" gives 23 and "abc" gives 0. A null version throws.
        /// </summary>
        public static int GetMajorVersion(string version)
        {
            string majorVersion;
            if(version.IndexOf(".")!=-1){
                majorVersion = version.Substring(0, version.IndexOf("."));
            }else{
                majorVersion = version;
            }
            
            int result = 0;
  
            Int32.TryParse(majorVersion, out result);

            return result;
        }
        
        /// <summary>
        /// Everything after the first dot is parsed with the invariant culture, so "22.8" gives 8
        /// and "22.0.8" gives 0.8. With no dot, or when the parse fails, the result is 0.
        /// </summary>
        public static double GetMinorVersion(string version)
        {
            int index = version.IndexOf(".");
            string minorVersion = (index != -1 && index<version.Length) ? version.Substring(version.IndexOf(".")+1) : "0";

            double result = 0;

            Double.TryParse(minorVersion, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result);

            return result;
        }
	}
}
