/*
 * Turns the current design section's seepage geometry, soil layers, stages and water data into
 * FLAC2D command scripts, writes them to disk, and reports a summary with warnings.
 * GenerateScriptForFlac drives everything in a fixed order: setup, geometry, properties, initial
 * stresses, history and the first hydraulic/mechanical solve go into an "_Initialization.dat"
 * file. A second script, written to the user-chosen data file, calls that file and then adds
 * granular soil models and stage commands. Helpers below count surcharges, build the solve
 * commands, and collect warnings, including a geometric check for nearly overlapping contour
 * edges. Most helpers read the current design section from ServiceLocator, so all of them see one
 * shared model state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusLocalization;
using ParatiePlus.TransferObject;
using ParatiePlusModel;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Globalization;
using ParatieAnalysis.Utils;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        #region Flac

        /// <summary>
        /// Returns a log text on success, or an error message as soon as a file write, granular
        /// model or stage step fails. statusLst must hold at least one entry, because its first
        /// array feeds both property and granular model generation. Example: DataFilePathName
        /// "C:\\work\\Wall.dat" yields the init file "C:\\work\\Wall_Initialization.dat", the call
        /// script in "C:\\work\\Wall.dat" and the fish file "C:\\work\\FishTank.edat".
        /// </summary>
        private string GenerateScriptForFlac(Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, List<SeepageRegion> regions, List<SeepagePoint> resultPoints, List<SeepageLine> resultLine, List<int[]> statusLst, int[] indexesOfSurfacesSlabAttachedTo)
        {
            // All script text is built inside this guard for the invariant culture, and every
            // early return leaves through the using block, so the guard is disposed on each path.
            using (new CultureGuard(CultureInfo.InvariantCulture))
            {
                // Only the last backslash-separated segment is kept, and the init file name later
                // uses the text before its first dot, so "Wall.v2.dat" becomes "Wall".
                var modelName = flac2DInterfacePropertiesTO.DataFilePathName.Split('\\').Last();

                var newLine = System.Environment.NewLine;
                // delimiterOptions is one separator line between option blocks, while delimiter
                // doubles it to mark the boundary between geometry and properties.
                var delimiterOptions = newLine + ";-----------------------------------------------------------------------------" + newLine;
                var delimiter = $"{newLine};-----------------------------------------------------------------------------{newLine};-----------------------------------------------------------------------------{newLine}";
                // callScript goes into the user's data file and script goes into the init file;
                // they are built and written separately.
                var callScript = new List<string>();
                var script = new List<string>();

                #region Init script

                #region Setup

                //Setup
                script.AddRange(GenerateSetUpCommandsForFlac(delimiterOptions, flac2DInterfacePropertiesTO));

                #endregion

                // The same layer list is passed to geometry, properties and granular model
                // generation, so all three see layers in the same order.
                var layers = ServiceLocator.MainModelService.GetCurrentDesignSection().Stratigraphy.SoilLayers.ToList();

                // Geometry
                GenerateGeometryForFlac(ref script, delimiterOptions, newLine, regions, resultPoints, resultLine, layers);

                script.Add(delimiter);

                //Properties assignment

                GeneratePropertiesForFlac(ref script, layers, flac2DInterfacePropertiesTO, newLine , regions, statusLst.ElementAt(0));

                // The fixed value 0.5 is written as the ratio argument of zone
                // initialize-stresses.
                double k0 = 0.5;
                script.Add(newLine + "zone initialize-stresses ratio " + DoubleToStringInvariant(k0));
                script.Add(delimiterOptions);

                //Model History
                script.AddRange(GenerateModelHistory());

                script.Add(delimiterOptions);

                //Water and mechanical computation
                script.AddRange(GenerateComputationsForFlac(flac2DInterfacePropertiesTO, ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.First().Water));

                // The saved state name matches the init file's base name, e.g.
                // "Wall_Initialization.sav".
                script.Add($"mode save \"{modelName.Split('.').First()}_Initialization.sav\"");

                #endregion
                
                #region Generate dat file

                try
                {
                    // The init file sits in the same folder as the data file, with the file name
                    // segment swapped.
                    string dataFilePath = GetFilePath(flac2DInterfacePropertiesTO.DataFilePathName, $"{modelName.Split('.').First()}_Initialization.dat");
                    GenerateFile(script, dataFilePath, true);

                    string[] splittedString = dataFilePath.Split('\\');
                    string fileNameData = splittedString[^1];

                    // Only the bare file name is used after program call, so the call script
                    // refers to the init file by name alone.
                    callScript.Add("program call \"" + fileNameData + "\"");
                }
                catch (Exception ex)
                {
                    // Apostrophes in the exception text become line breaks in the returned
                    // message; the same conversion is used at each catch below.
                    return ex.Message.Replace("'", newLine);
                }

                #endregion


                // GenerateStagesForFlac sets this flag when a stage reactivates plastic-hardening
                // soils; the plastic-hardening warning below depends on it.
                bool isSoilWithPlasticHardReactivated = false;
                int numberOfStages = 0;
                // Granular soil commands are appended to callScript after the program call line
                // and before any stage commands.
                string automaticSlipErrorMessage = GenerateGranuralSoilModelsForFlac(ref callScript, layers, flac2DInterfacePropertiesTO, regions, statusLst.ElementAt(0));

                // A non-empty message stops generation before stages are built, so the data file
                // is not written.
                if (!string.IsNullOrEmpty(automaticSlipErrorMessage))
                {
                    return automaticSlipErrorMessage;
                }

                try //Generate stages commands
                {
                    // The stage generator can both throw and report an error through the ref
                    // message, so both outcomes are checked.
                    numberOfStages = GenerateStagesForFlac(ref callScript, statusLst, regions, flac2DInterfacePropertiesTO, ref isSoilWithPlasticHardReactivated, ref automaticSlipErrorMessage);
                }
                catch (Exception ex)
                {
                    return ex.Message.Replace("'", newLine);
                }

                if (!string.IsNullOrEmpty(automaticSlipErrorMessage))
                {
                    return automaticSlipErrorMessage;
                }
                
                #region Generate dat file
                
                try
                {
                    string dataFilePath = flac2DInterfacePropertiesTO.DataFilePathName;
                    // The call script overwrites the user's data file, with createFile false
                    // because StreamWriter creates or truncates it anyway.
                    GenerateFile(callScript, dataFilePath, false);
                }
                catch (Exception ex)
                {
                    return ex.Message.Replace("'", newLine);
                }

                #endregion

                //Copy fish file to filtration results folder
                File.Copy(ServiceLocator.ApplicationService.Flac2DFishFilePath, GetFishFilePath(flac2DInterfacePropertiesTO, true), true);

                var warnings = new List<string>();
                
                warnings.AddRange(GenerateWarnings(isSoilWithPlasticHardReactivated, regions, flac2DInterfacePropertiesTO));
                
                // The summary reports counts of points, lines, regions, layers and stages together
                // with the collected warnings.
                return GetResultsFlacForLog(modelName, resultPoints.Count, resultLine.Count, regions.Count, layers.Count, numberOfStages, warnings);
            }
        }

        /// <summary>
        /// Writes each list entry with WriteLine; entries that already hold embedded line breaks
        /// come out as several lines.
        /// </summary>
        private void GenerateFile(List<string> script, string dataFilePathName, bool createFile)
        {
            if(createFile)
            {
                // File.Create returns an open stream, which must be disposed before the
                // StreamWriter below opens the same path.
                File.Create(dataFilePathName).Dispose();
            }
            
            // The false argument means overwrite, so an existing file's content is replaced even
            // when createFile is false.
            using (StreamWriter outputFile = new StreamWriter(dataFilePathName, false))
            {
                foreach (string line in script)
                {
                    outputFile.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Replaces the last backslash-separated segment of the path with fileName through string
        /// replacement, keeping the folder part.
        /// </summary>
        private string GetFilePath(string dataFilePathName, string fileName)
        {
            return dataFilePathName.Replace(dataFilePathName.Split('\\').Last(), fileName);
        }

        /// <summary>
        /// With fullpathname the result is the full path of "FishTank.edat" in the data file's
        /// folder; without it only "FishTank.edat" is returned.
        /// </summary>
        private string GetFishFilePath(Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, bool fullpathname = false)
        {
            if (fullpathname)
            {
                return flac2DInterfacePropertiesTO.DataFilePathName.Replace(flac2DInterfacePropertiesTO.DataFilePathName.Split('\\').Last(), "FishTank.edat");
            }
            else
            {
                var newFileName = flac2DInterfacePropertiesTO.DataFilePathName.Replace(flac2DInterfacePropertiesTO.DataFilePathName.Split('\\').Last(), "FishTank.edat").Split('\\');
                return newFileName[^1];
            }
        }

        /// <summary>
        /// True if any surface surcharge entry of any stage is active, or if any stage includes
        /// surcharges and at least one wall-side surcharge has a non-zero pressure.
        /// </summary>
        private bool CheckIfThereIsAnyActiveLoadInProject()
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Each dictionary value is itself a dictionary of per-key data; one active inner entry
            // is enough.
            if (designSection.StageSurfaceSurchargeDependentDataDictionary.Values.Where(x => x.Values.Any(y => y.Active == true)).ToList().Count > 0)
            {
                return true;
            }

            if (designSection.StageList.Where(x => x.Surcharges.IncludeSurcharges == true).ToList().Count > 0 && IsThereAnyActiveSurchargeInProject())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Scans stages in order and stops at the first one that includes surcharges and has a
        /// non-zero surcharge part.
        /// </summary>
        private bool IsThereAnyActiveSurchargeInProject()
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            foreach (Stage stage in designSection.StageList)
            {
                if (stage.Surcharges.IncludeSurcharges && GetNumberOfActiveSurchargePartsPerSurcharges(stage.Surcharges) > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts from 0 to 4: uphill and downhill left count only when the left wall exists and is
        /// enabled, and likewise for the right. Example: both walls enabled, left uphill 10, left
        /// downhill 0, right uphill null, right downhill 5 gives 2.
        /// </summary>
        private int GetNumberOfActiveSurchargePartsPerSurcharges(Surcharges surcharges)
        {
            int numberOfActiveSurcharges = 0;

            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            bool isWallLeft = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            bool isWallRight = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            if (isWallLeft)
            {
                if (CheckPhysicalPressureForSurcharges(surcharges.UphillSurchargeLeft))
                {
                    numberOfActiveSurcharges++;
                }

                if (CheckPhysicalPressureForSurcharges(surcharges.DownhillSurchargeLeft))
                {
                    numberOfActiveSurcharges++;
                }
            }

            if (isWallRight)
            {
                if (CheckPhysicalPressureForSurcharges(surcharges.UphillSurchargeRight))
                {
                    numberOfActiveSurcharges++;
                }

                if (CheckPhysicalPressureForSurcharges(surcharges.DownhillSurchargeRight))
                {
                    numberOfActiveSurcharges++;
                }
            }

            return numberOfActiveSurcharges;
        }

        /// <summary>
        /// True only when the pressure object and its value exist and the number is non-zero; null
        /// or zero counts as inactive.
        /// </summary>
        private bool CheckPhysicalPressureForSurcharges(PhysicalPressure physicalPressure)
        {
            if (physicalPressure != null)
            {
                if (physicalPressure.Value != null)
                {
                    if (physicalPressure != null)
                    {
                        if (physicalPressure.Value.Value != 0)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Sums the active entries over all surface surcharges whose Concentrated flag equals
        /// isConcentrated, so concentrated and distributed surcharges are counted in separate
        /// calls.
        /// </summary>
        private int GetNumberOfGeneratedSurfaceSurcharges(bool isConcentrated)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            int numberOfSurfaceSurcharges = 0;

            foreach (var item in designSection.StageSurfaceSurchargeDependentDataDictionary.Where(x => x.Key.Concentrated.Equals(isConcentrated)).ToList())
            {
                numberOfSurfaceSurcharges += item.Value.Where(x => x.Value.Active.Equals(true)).Count();
            }
            return numberOfSurfaceSurcharges;
        }

        /// <summary>
        /// Sums active wall-side surcharge parts over every stage that includes surcharges; a part
        /// active in three stages counts three times.
        /// </summary>
        private int GetNumberOfGeneratedSurcharges()
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();
            int numberOfSurcharges = 0;
            foreach (Stage stage in designSection.StageList)
            {
                if (stage.Surcharges.IncludeSurcharges)
                {
                    numberOfSurcharges += GetNumberOfActiveSurchargePartsPerSurcharges(stage.Surcharges);
                }
            }
            return numberOfSurcharges;
        }

        /// <summary>
        /// When water is included the hydraulic block comes first, so the flow field exists before
        /// the mechanical solve.
        /// </summary>
        private List<string> GenerateComputationsForFlac(Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, Water water)
        {
            var tmpScriptComputations = new List<string>();

            if (IncludeWater())
            {
                tmpScriptComputations.AddRange(GenerateHydraulicComputation(flac2DInterfacePropertiesTO, water));
            }

            tmpScriptComputations.AddRange(GenerateMechanicalComputation(flac2DInterfacePropertiesTO.ModelSolveRatio.Value.Value));
            return tmpScriptComputations;
        }

        /// <summary>
        /// With water, fluid flow is switched off and the fluid modulus zeroed before the
        /// mechanical solve. Example: ratio 1e-5 is written as "model solve ratio 1.00000e-005".
        /// </summary>
        private List<string> GenerateMechanicalComputation(double ratio)
        {
            var tmpScriptComputations = new List<string>();
            bool includeWater = IncludeWater();

            tmpScriptComputations.Add("; Mechanical computation");

            if (includeWater)
            {
                tmpScriptComputations.Add("model fluid active off");
            }

            tmpScriptComputations.Add("model mechanical active on");

            if (includeWater)
            {
                tmpScriptComputations.Add("zone gridpoint initialize fluid-modulus 0");
            }

            tmpScriptComputations.Add("model solve ratio " + ratio.ToString("e5", CultureInfo.InvariantCulture));
            tmpScriptComputations.Add(string.Empty);

            return tmpScriptComputations;
        }

        private List<string> GenerateHydraulicComputation(Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO, Water water)
        {
            var tmpScriptComputations = new List<string>();

            // The bulk modulus is used as the fluid modulus for the hydraulic stage only; the
            // mechanical block resets it to 0.
            double bulkModulus = flac2DInterfacePropertiesTO.BulkModulus.Value.Value;

            string ratioFlowCond;
            // A level water table gets a fixed 1000 cycles, while differing elevations get a
            // ratio-flow solve followed by 10000 cycles.
            if (CheckIfAllWaterPartsHaveSameElevation(water))
            {
                ratioFlowCond = "model cycle 1000";
            }
            else
            {
                string newline = System.Environment.NewLine;
                // This string holds two commands joined by a newline, so one list entry becomes
                // two script lines.
                ratioFlowCond = "model solve fluid ratio-flow " + flac2DInterfacePropertiesTO.ModelSolveRatioFlow.Value.Value.ToString("e5", CultureInfo.InvariantCulture) + newline +
                                "model cycle 10000";
            }


            tmpScriptComputations.Add("; Hydraulic computation");
            tmpScriptComputations.Add("model fluid active on");
            tmpScriptComputations.Add("model mechanical active off");
            tmpScriptComputations.Add("zone gridpoint initialize fluid-modulus " + DoubleToStringInvariant(bulkModulus));
            tmpScriptComputations.Add(ratioFlowCond);
            tmpScriptComputations.Add(string.Empty);

            return tmpScriptComputations;
        }

        /// <summary>
        /// True only if exactly one distinct elevation exists; an empty part list gives false, and
        /// a part without an elevation throws.
        /// </summary>
        private bool CheckIfAllWaterPartsHaveSameElevation(Water water)
        {
            return water.WaterLineParts.Select(x => x.Elevation.Value!.Value).ToList().Distinct().ToList().Count == 1;
        }

        /// <summary>
        /// The list starts with a header line and each generator appends its own entries, so the
        /// header is present even when no warning applies.
        /// </summary>
        private List<string> GenerateWarnings(bool isSoilWithPlasticHardReactivated, List<SeepageRegion> regions, Flac2DInterfacePropertiesTO flac2DInterfacePropertiesTO)
        {
            var warnings = new List<string>() { "Warnings !!!" };
            
            GenerateTiebacksWarning(ref warnings);

            GenerateWaterWarnings(ref warnings);

            GenerateGeogridGeopileWarning(ref warnings);

            GenerateRackerFixedWarning(ref warnings);

            GenerateWellPointWarning(ref warnings);

            GenerateCWallWarning(ref warnings);

            GenerateSoilOrStructMaterialsWarning(ref warnings);

            GenerateWallDeactivationWarning(ref warnings);

            GenerateSpringsWarning(ref warnings);

            GenerateWallPartsActivatedInDifferentStagesWarning(ref warnings);

            GenerateDefaultSoilParametersWarning(ref warnings, flac2DInterfacePropertiesTO);

            GenerateTiebackZeroFreeLengthWarning(ref warnings);
            GenerateWallSurchargeWarnings(ref warnings);

            GenerateWallNullInterfaceParamsWarning(ref warnings);

            GenerateEdgesAngleWarning(ref warnings, regions);

            // Added last, so the plastic-hardening warning always follows the geometric and model
            // warnings.
            if (isSoilWithPlasticHardReactivated)
            {
                warnings.Add("-> " + Flac2DRes.WarningPlasticHardening);
            }

            return warnings;
        }

        /// <summary>
        /// Adds the fixed message only when every wall element has a higher top-line point at its X
        /// in some stage.
        /// </summary>
        private void GenerateWallAboveTopLineWarning(ref List<string> warnings)
        {
            if (CheckIfWallIsAboveTopLineInFirstStage2())
            {
                warnings.Add("Nel primo step la paratia non può trovarsi al di sopra del piano campagna.");
            }
        }

        /// <summary>
        /// For each wall element it checks all stages for a top-line point with the same X and a Z
        /// above the element's Z. It returns false at the first element without such a point, and
        /// true if every element has one or there are no elements.
        /// </summary>
        private bool CheckIfWallIsAboveTopLineInFirstStage2()
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            foreach (BaseWallElement wallElement in ServiceLocator.WallElementService.GetAllBaseWallElementsByDesignSection(designSection))
            {
                bool isWallAboveTopLine = false;
                foreach (Stage stage in designSection.StageList)
                {
                    if (stage.TopLine.TopLineParts.SelectMany(x => x.Points.Where(y => wallElement.X == y.X).ToList()).Where(x => x.Z.Value > wallElement.Z.Value).Any())
                    {
                        isWallAboveTopLine = true;
                    }
                }

                if (!isWallAboveTopLine)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Uses only the first stage, whose absence makes the lookups below fail. Returns false
        /// when any top-line point at a wall X lies above the highest wall element at that X, and
        /// true otherwise.
        /// </summary>
        private bool CheckIfWallIsAboveTopLineInFirstStage()
        {
            Stage firstStage = ServiceLocator.MainModelService.GetCurrentDesignSection().StageList.FirstOrDefault();

            var pier = ServiceLocator.WallElementService.GetAllBaseWallElementsByStage(firstStage);

            var Xcord = pier.Select(x => x.X.Value).Distinct().ToList();

            var topLine = firstStage.TopLine.TopLineParts.SelectMany(x => x.Points.Where(y => Xcord.Contains(y.X.Value))).ToList();

            if (topLine.Any(x => x.Z.Value > pier.Where(y => y.X.Value == x.X.Value).Max(y => y.Z.Value)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks each pair of edges of the first surface's outer contour in every region. Pairs
        /// sharing an endpoint at an angle above 0 and up to 1 degree are reported with 1-based
        /// indices.
        /// </summary>
        private void GenerateEdgesAngleWarning(ref List<string> warnings, List<SeepageRegion> regions)
        {
            List<Tuple<int,int>> indexPairList = new List<Tuple<int, int>>();

            foreach(SeepageRegion region in regions)
            {
                List<SeepageLine> seepageLines = region.Surfaces[0].ExternalContour;

                for (int i = 0; i < seepageLines.Count - 1; i++)
                {
                    for(int j = i + 1 ; j < seepageLines.Count; j++)
                    {
                        // Pairs are tracked by line index in both orders, so an edge pair shared
                        // by neighbouring regions is reported only once.
                        if(!indexPairList.Contains(Tuple.Create(seepageLines[i].Index, seepageLines[j].Index)) && !indexPairList.Contains(Tuple.Create(seepageLines[j].Index, seepageLines[i].Index)))
                        {
                            if (CheckIfLinesHaveCommonPoint(seepageLines[i], seepageLines[j]))
                            {
                                double angle = GetAngleForTwoLines(seepageLines[i], seepageLines[j]);

                                if(angle > 0 && angle <= 1)
                                {
                                    var warningEdgesAngle = string.Format(Flac2DRes.WarningEdgesAngle, seepageLines[i].Index + 1, seepageLines[j].Index + 1);
                                    warnings.Add("-> " + warningEdgesAngle);
                                    indexPairList.Add(Tuple.Create(seepageLines[i].Index, seepageLines[j].Index));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callers must first confirm a shared endpoint, because the last branch assumes the two P2
        /// points match. p1 becomes the shared vertex, and p2 and p3 are the far ends of each line.
        /// </summary>
        private double GetAngleForTwoLines(SeepageLine lineOne, SeepageLine lineTwo)
        {
            SeepagePoint p1 = new SeepagePoint();   // common point
            SeepagePoint p2 = new SeepagePoint();
            SeepagePoint p3 = new SeepagePoint();

            if(lineOne.P1.Equals(lineTwo.P1))
            {
                p1 = lineOne.P1;
                p2 = lineOne.P2;
                p3 = lineTwo.P2;
            }
            else if(lineOne.P1.Equals(lineTwo.P2))
            {
                p1 = lineOne.P1;
                p2 = lineOne.P2;
                p3 = lineTwo.P1;
            }
            else if (lineOne.P2.Equals(lineTwo.P1))
            {
                p1 = lineOne.P2;
                p2 = lineOne.P1;
                p3 = lineTwo.P2;
            }
            else
            {
                p1 = lineOne.P2;
                p2 = lineOne.P1;
                p3 = lineTwo.P1;
            }

            // AB/BC and AD/DC are the X and Z components of the vectors from the shared vertex to
            // each far end.
            double AB = p2.X.Value.Value - p1.X.Value.Value;
            double BC = p2.Z.Value.Value - p1.Z.Value.Value;
            double AD = p3.X.Value.Value - p1.X.Value.Value;
            double DC = p3.Z.Value.Value - p1.Z.Value.Value;

            double dotProduct = AB * AD + BC * DC;
            double ABamp = Math.Sqrt(AB*AB + BC*BC);
            double ADamp = Math.Sqrt(AD * AD + DC * DC);

            // Acos of the normalized dot product gives 0 to 180 degrees. Example: p1 (0,0), p2
            // (10,0), p3 (10,0.1) gives about 0.573 degrees, which triggers the warning. A
            // zero-length edge yields NaN, which fails the angle test and is not reported.
            double angle = Math.Acos(dotProduct/(ABamp*ADamp));
            angle *= 180.0 / Math.PI;   //to angle degrees

            if(angle < 90 && dotProduct < 0)
            {
                angle = 180 - angle;
            }

            return angle;
        }

        /// <summary>
        /// Endpoint matching relies on SeepagePoint.Equals, checking all four endpoint
        /// combinations.
        /// </summary>
        private bool CheckIfLinesHaveCommonPoint(SeepageLine lineOne, SeepageLine lineTwo)
        {
            return lineOne.P1.Equals(lineTwo.P1) || lineOne.P1.Equals(lineTwo.P2) || lineOne.P2.Equals(lineTwo.P1) || lineOne.P2.Equals(lineTwo.P2);
        }

        #endregion
    }
}
