/*
 * Runs a seepage analysis for one stage. It converts the stage's seepage mesh geometry, boundary
 * pressures, wellpoints and layer permeabilities into a seep.Mesh, runs it, and maps the
 * seep.Output into a SeepageResult made of arrows, contour pressures, isocurves and mesh polygons.
 * Execute drives the whole path: CreateMeshForStage and its Get*FromMesh helpers build the input,
 * a per-job temporary directory receives input.xml and output.xml, and FillSeepageResult with its
 * Fill* helpers converts the output. Points and lines are tied together only by their integer
 * indices, so the point, line and surface builders must all read the same SeepageMesh. In both
 * Execute and Test, the native ELE_PRESSURE_CLEAR call runs after the solve attempt, whether it
 * succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;
using System.IO;
using ParatieAnalysis.Utils;
using SolreNix;
using SeepageAnalysis.Output;
using System.Runtime.InteropServices;
using SeepageAnalysis.Settings;
using CommunityToolkit.Mvvm.Messaging;

namespace SeepageAnalysis.Engine
{
    public class SeepageAnalysisEngine : ISeepageAnalysisEngine
    {
        /// <summary>
        /// Shared class-level log4net logger, used for exception details alongside the user-facing
        /// LogService messages.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SeepageAnalysisEngine));

        #region extern methods

        /// <summary>
        /// Native entry point in xgraph.dll. It takes no arguments and is called after each seepage
        /// attempt on both the success and the failure path.
        /// </summary>
        [DllImport("xgraph.dll", EntryPoint = "ELE_PRESSURE_CLEAR")]
        public static extern void ELE_PRESSURE_CLEAR();

        #endregion

        #region ISeepageAnalysisEngine Members

        /// <summary>
        /// Builds the mesh, prepares a fresh job directory, serializes input, solves, serializes
        /// output and fills results. The ref results parameter is assigned only when every step
        /// inside the try succeeds. On failure it keeps whatever the caller passed in and the
        /// exception propagates after logging.
        /// </summary>
        public seep.Output Execute(Project project, Stage stage, SeepageMesh seepageMesh, bool emptyTemporaryFolder, ref SeepageResult results)
        {
            // Broadcasts a ClearLogMessage to every recipient registered on the default
            // weak-reference messenger before any new log lines for this run are written.
            WeakReferenceMessenger.Default.Send(new ClearLogMessage());
            // Every step below, including both XML serializations and the solve, runs inside a
            // CultureGuard built with the invariant culture and disposed when the block ends.
            using (new CultureGuard(System.Globalization.CultureInfo.InvariantCulture))
            {
                LogService.Instance.Log(LogType.SYSTEM,"Seepage Analysis starts " + DateTime.Now.ToShortTimeString()
                    + " for stage " + stage.Name);
                
                // Creates mesh
                LogService.Instance.Log(LogType.SYSTEM,"Creating mesh for stage " + stage.Name);
                // The mesh is built before any folder work, so an invalid model fails here without
                // creating a job directory.
                seep.Mesh mesh = CreateMeshForStage(project, stage, seepageMesh);

                // Runs seepage analysis
                seep.Output output = null;
                // The stage folder is TemporaryBaseFolder, then "26", then
                // TemporarySeepageSubFolder. Test reads input.xml from this same stage folder
                // directly.
                string tempFolderForStage = Path.Combine(
                    Path.Combine(SettingsManager.TemporaryBaseFolder, "26"), SettingsManager.TemporarySeepageSubFolder);
                
                string projectPath = project.ProjectInfo.Name;
                // Strips every character that is not a word character, dot, at sign or hyphen. For
                // example, "My Project (v2)" becomes "MyProjectv2".
                string convertedPath = Regex.Replace(projectPath, @"[^\w\.@-]", String.Empty).Replace(" ", String.Empty);
                // Only builds the path; the directory itself is created a few lines below.
                string temporaryJobDirectory = CreateTemporaryJobDirectoryName(tempFolderForStage, convertedPath);
                // Emptying runs after the new job name is computed but before the job directory is
                // created, so the new directory itself is never deleted by it.
                if (emptyTemporaryFolder)
                    EmptyTemporaryFolder(tempFolderForStage);
                if (!Directory.Exists(temporaryJobDirectory))
                    Directory.CreateDirectory(temporaryJobDirectory);
                
		        LogService.Instance.Log(LogType.SYSTEM,"Creating temporary folder " + tempFolderForStage);
                
                // Changes the process-wide working directory to the job directory. It is not
                // restored afterwards, so later relative paths anywhere in the process resolve
                // here.
                Directory.SetCurrentDirectory(temporaryJobDirectory);
                // GetZwtLeft and GetZwtRight return double.MinValue when a side has no water line
                // parts, so the Max picks the other side. For example, left parts at 2.0 and 5.0
                // and a right part at 3.0 give zwt = 5.0.
                var leftZwt = GetZwtLeft(stage.Water);
                var rightZwt = GetZwtRight(stage.Water);
                mesh.zwt = Math.Max(leftZwt, rightZwt);

                // input.xml is written before the solve, so the exact input stays on disk even
                // when seepage throws.
                mesh.XMLSerialize(Path.Combine(temporaryJobDirectory, "input.xml"));

                try
                {
                    // Solve step. Everything from here to the result filling is inside the try, so
                    // any failure in serialization or conversion also reaches the cleanup call in
                    // the catch.
                    output = mesh.seepage();
                    output.XMLSerialize(Path.Combine(temporaryJobDirectory, "output.xml"));
                    
                    LogService.Instance.Log(LogType.SYSTEM,"Acquiring Seepage results");
                    // Serializza i risultati e restituisce anche all'engine di paratie
                    
                    results = FillSeepageResult(output);

                    // Called only after the results have been copied into managed SeepageResult
                    // objects.
                    ELE_PRESSURE_CLEAR();
                }
                catch (System.Exception ex)
                {
                    // Reports the failure to the user log with the stage name, while the full
                    // exception with its stack goes to log4net on the next line.
                    LogService.Instance.Log(LogType.SYSTEM,"Unexpected error on Seepage analysis in stage " + stage.Name + "\r\n" + ex.Message, LogLevel.ERROR);
                    logger.Error(ex.Message, ex);
                    ELE_PRESSURE_CLEAR();           // FORCE DLL CLEANUP
                    // Rethrows after cleanup, so callers see the failure and results is left
                    // unassigned by this run.
                    throw ex;
                }

                // Returns the raw seep.Output alongside the converted results passed back through
                // the ref parameter.
                return output;
            }
        }

        // Test
        public static void Test()
        {
	        // Standalone routine that needs an input.xml already present in the stage temporary
	        // folder, typically one left by an earlier Execute run with the same settings.
	        using (new CultureGuard(System.Globalization.CultureInfo.InvariantCulture))
            {
                // Uses the stage folder itself, not a timestamped job subfolder, so relative file
                // names below resolve there.
                Directory.SetCurrentDirectory(Path.Combine(Path.Combine(SettingsManager.TemporaryBaseFolder,"26"), SettingsManager.TemporarySeepageSubFolder));
                seep.Mesh mesh;
                seep.Output output;
                seep.yzPressure press;
                
                string dummy = "input.xml";
                mesh = seep.Mesh.XMLDeserialize(dummy);
                try
                {
                    output = mesh.seepage();
                    dummy = "output.xml";
                    output.XMLSerialize(dummy);
                    double y, z;
                    // Samples total pressure along one horizontal line at z = -10.32, from y = 0
                    // to y = 40 in steps of 0.25. Because 0.25 is exact in binary, this gives 161
                    // samples including both ends.
                    z = -10.32;
                    for (y = 0; y <= 40; y += 0.25)
                    {
                        press = output.getTotalPressure(y, z, true, 0, 0);
                        Console.WriteLine("Y =" + y.ToString() + "\tZ =" + z.ToString()
                                            + "\telement =" + press.iel.ToString() + "\tpressure " + press.pres.ToString());
                        Console.WriteLine("\t");
                    }		    

                    ELE_PRESSURE_CLEAR();	// FORCE DLL CLEANUP

                }
                catch (Exception e)
                {
                    // Unlike Execute, failures are only printed and swallowed, not rethrown.
                    Console.WriteLine(e.ToString());
                    ELE_PRESSURE_CLEAR();	// FORCE DLL CLEANUP
                }
            }
        }
        #endregion

        #region private static helper methods

        /// <summary>
        /// Conversion order matters: total-pressure isocurves must be filled first, because the
        /// zero-pressure curves among them are picked out and passed along when the excess-pressure
        /// curves are filled.
        /// </summary>
        private static SeepageResult FillSeepageResult(seep.Output seepageOutput)
        {
            SeepageResult results = new SeepageResult();

            results.Arrows = FillArrows(seepageOutput);
            results.ContourPressures = FillContourPressures(seepageOutput);

            results.IsoCurves = new List<IsoCurve>();
            results.IsoCurves.AddRange(FillIsoCurve(seepageOutput, IsoCurveTypeEnum.TOTAL_PRESSURE));

            List<IsoCurve> freaticCurve = GetFreaticCurve(results.IsoCurves);
            results.IsoCurves.AddRange(FillIsoCurve(seepageOutput, IsoCurveTypeEnum.EXCESS_PRESSURE, freaticCurve));

            results.Mesh = FillMeshResult(seepageOutput);
            
            return results;
        }

        /// <summary>
        /// A null arrow array yields an empty list rather than null. Each arrow's Y coordinate and
        /// Y flux map to the X components of the model objects.
        /// </summary>
        private static List<Arrow> FillArrows(seep.Output seepageOutput)
        {
            List<Arrow> arrows = new List<Arrow>();
            if (seepageOutput.arrow != null)
            {
                foreach (seep.Arrow o in seepageOutput.arrow)
                {
                    Arrow arrow = new Arrow();
                    arrow.Origin = new PointXZ(new PhysicalLength(o.Y), new PhysicalLength(o.Z));
                    arrow.QX = new PhysicalLength(o.QY);
                    arrow.QZ = new PhysicalLength(o.QZ);
                    arrows.Add(arrow);
                }
            }
            return arrows;
        }

        /// <summary>
        /// A null contourPressure array yields an empty list. Within each contour, the three
        /// parallel arrays are read only up to the shortest one.
        /// </summary>
        private static List<ContourPressure> FillContourPressures(seep.Output seepageOutput)
        {
            List<ContourPressure> contourPressures = new List<ContourPressure>();

            if (seepageOutput.contourPressure != null)
            {
                foreach (seep.ContourPressure cp in seepageOutput.contourPressure)
                {
                    ContourPressure contourPressure = new ContourPressure();
                    contourPressure.Line = cp.line;
                    
                    // For example, 5 pressures with 5 Y values and 4 Z values produce 4 points;
                    // the unmatched trailing entries are ignored.
                    int minOfArraysLengths = System.Math.Min(cp.Pressure.Length, cp.Y.Length);
                    minOfArraysLengths = System.Math.Min(minOfArraysLengths, cp.Z.Length);
                    for (int i = 0; i < minOfArraysLengths; i++)
                    {
                        PressurePoint applicationPoint = new PressurePoint(new PointXZ(cp.Y[i], cp.Z[i]), new PhysicalPressure(cp.Pressure[i]));
                        contourPressure.Points.Add(applicationPoint);
                    }
                    contourPressures.Add(contourPressure);
                }
            }
            return contourPressures;
        }

        /// <summary>
        /// Filters the output isocurves by matching the requested enum against the exact type
        /// strings "TOTAL PRESSURE" or "EXCESS PRESSURE". Any other type string is skipped for both
        /// calls.
        /// </summary>
        private static List<IsoCurve> FillIsoCurve(seep.Output seepageOutput, IsoCurveTypeEnum type, List<IsoCurve> freaticCurves = null)
        {
            List<IsoCurve> isoCurves = new List<IsoCurve>();

            if (seepageOutput.isocurve != null)
            {
                foreach (seep.Iso pair in seepageOutput.isocurve)
                {
                    // Salvo solo le isole dei TOTAL e EXCESS PRESSURE

                    if ((type == IsoCurveTypeEnum.TOTAL_PRESSURE && pair.type == "TOTAL PRESSURE")
                        || (type == IsoCurveTypeEnum.EXCESS_PRESSURE && pair.type == "EXCESS PRESSURE"))
                    {
                        float value = pair.pressure;
                        
                        IsoCurve isoCurve = new IsoCurve();
                        isoCurve.Type = type;
                        isoCurve.Pressure = new PhysicalPressure((double)value);
                        List<PointXZ> points = new List<PointXZ>();

                        // Points are paired by position up to the shorter of the Y and Z arrays.
                        int minOfArraysLengths = Math.Min(pair.Y.Length, pair.Z.Length);
                        for (int i = 0; i < minOfArraysLengths; i++)
                        {
                            PointXZ point = new PointXZ(pair.Y[i], pair.Z[i]);
                            points.Add(point);
                        }

                        isoCurve.Points = points;
                        // Curves that end up with no points are dropped, so every returned curve
                        // has at least one point.
                        if (isoCurve.Points.Count > 0)
                        {   
                            isoCurves.Add(isoCurve);
                        }
                    }
                }
            }

            return isoCurves;          
        }

        /// <summary>
        /// coo is a flat sequence y0, z0, y1, z1 and so on. inc holds 1-based node numbers in
        /// blocks of ninc per element.
        /// </summary>
        private static MeshResult FillMeshResult(seep.Output seepageOutput)
        {
            MeshResult meshResult = new MeshResult();

            List<PointXZ> points = new List<PointXZ>();

            // The Length - 1 bound means a trailing unpaired value is ignored. For example, coo of
            // length 5 yields 2 points.
            for (int i = 0; i < seepageOutput.coo.Length - 1; i += 2)
            {
                double y = seepageOutput.coo[i];
                double z = seepageOutput.coo[i + 1];
                PointXZ point = new PointXZ(y, z);
                points.Add(point);
            }

            // Each element uses the first four node numbers of its block; the bound keeps i + 3
            // inside inc. For example, with ninc = 4 and inc = [1,2,3,3, 2,4,5,3], the first
            // element becomes a three-point polygon on nodes 0,1,2 and the second a quadrilateral
            // on nodes 1,3,4,2.
            for (int i = 0; i < seepageOutput.inc.Length - 3; i += seepageOutput.ninc)
            {
                List<PointXZ> polygon = new List<PointXZ>();
                int j1 = seepageOutput.inc[i] - 1;
                int j2 = seepageOutput.inc[i + 1] - 1;
                int j3 = seepageOutput.inc[i + 2] - 1;
                int j4 = seepageOutput.inc[i + 3] - 1;
                polygon.Add(points[j1]);
                polygon.Add(points[j2]);
                polygon.Add(points[j3]);
                // A repeated third and fourth node marks a three-node element, so the duplicate
                // point is not added.
                if (j3 != j4)
                    polygon.Add(points[j4]);

                meshResult.Polygons.Add(polygon);
            }

            return meshResult;
        }

        /// <summary>
        /// Selects the total-pressure curves whose pressure is present and exactly zero. Curves
        /// with a null pressure or a null value are skipped, and an empty input gives an empty
        /// list.
        /// </summary>
        private static List<IsoCurve> GetFreaticCurve(List<IsoCurve> totalPressureCurves)
        {
            var freaticCurves = new List<IsoCurve>();
            foreach (var totalPressureCurve in totalPressureCurves)
            {
                if (totalPressureCurve.Pressure != null)
                {
                    if (totalPressureCurve.Pressure.Value.HasValue)
                    {
                        if ((double)totalPressureCurve.Pressure.Value == 0)
                        {
                            freaticCurves.Add(totalPressureCurve);
                        }
                    }
                }
            }
            return freaticCurves;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Assembles the solver mesh from the stage's SeepageMesh and then overrides constructor
        /// defaults with the stage's FiltrationProperty. Point and line lists are built separately
        /// but share indices, which is how lines and surfaces refer to geometry.
        /// </summary>
        private seep.Mesh CreateMeshForStage(Project project, Stage stage, SeepageMesh seepageMesh)
        {
            FiltrationProperty filtrationProperty = stage.Water.FiltrationProperty;
            
            List<seep.Point> points = GetPointsFromMesh(seepageMesh);
            List<seep.Line> lines = GetLinesFromMesh(seepageMesh);
            List<seep.Surface> surfaces = GetSurfaceFromMesh(seepageMesh, stage);
            seep.Points seepPoints = new seep.Points(points);
            seep.Lines seepLines = new seep.Lines(lines);
            seep.Surfaces seepSurfaces = new seep.Surfaces(surfaces);

            seep.WellPoints seepWellpoints = GetWellpointsFromMesh(seepageMesh);

            seep.Mesh mesh = new seep.Mesh(seepPoints, seepLines, seepSurfaces, seepWellpoints, 10, 0, 20e-2, 0, 0, 0, false, true, 40, 1e-3, false, "stress", 0);
            // Unit weight of water is 10 in the M_KN_S_K system, converted into the project's unit
            // system. It stays 10 when the project already uses M_KN_S_K.
            mesh.gammaw = UomSystem.Convert(new PhysicalUnitWeight(10), UomSystemEnum.M_KN_S_K, project.ProjectUom).Value;

            // The mesh size replaces the constructor default only when it is present, has a value
            // and is non-zero, so 0 means keep the default. The same rule applies to the maximum
            // element area below.
            if (filtrationProperty.LineMeshSize != null)
            {
                if (filtrationProperty.LineMeshSize.Value.HasValue)
                {
                    if (filtrationProperty.LineMeshSize.Value.Value != 0)
                    {
                        mesh.meshSize = filtrationProperty.LineMeshSize.Value.Value;
                    }
                }
            }
            
            if (filtrationProperty.MaximumElementArea != null)
            {
                if (filtrationProperty.MaximumElementArea.Value.HasValue)
                {
                    if (filtrationProperty.MaximumElementArea.Value.Value != 0)
                    {
                        mesh.maxarea = filtrationProperty.MaximumElementArea.Value.Value;
                    }
                }
            }

            mesh.arrowAtGP = filtrationProperty.ArrowAtGP;
            mesh.esteso = filtrationProperty.ExtendedOutput;
            mesh.tolDisp = filtrationProperty.DispTolerance;
            mesh.itemax = filtrationProperty.MaxIteration;
            mesh.line_searches = filtrationProperty.LineSearch;

            // Nodes per element: 3 for triangles or 4 for quadrilaterals, doubled for parabolic
            // elements to 6 or 8. FillMeshResult later steps through inc by this same ninc.
            if (filtrationProperty.UseOnlyTriangles)
            {
                mesh.ninc = 3;
            }
            else
            {
                mesh.ninc = 4;
            }
            mesh.ninc *= (filtrationProperty.UseParabolicElements ? 2 : 1);

	        // Axisymmetric design sections switch the mesh subtype; otherwise the constructor's
	        // subtype is kept.
	        if (stage.Parent.Axisymm)
	        {
	            mesh.subtype = "axisym";
	        }

            return mesh;
        }

        /// <summary>
        /// Collects every endpoint of every external and inner contour line. Keying a
        /// SortedDictionary by point index removes shared endpoints, with the first occurrence
        /// kept, and emits points in ascending index order.
        /// </summary>
        private List<seep.Point> GetPointsFromMesh(SeepageMesh mesh)
        {
            SortedDictionary<int, SeepagePoint> indexPoints = new SortedDictionary<int, SeepagePoint>();
            foreach (SeepageRegion region in mesh.Surfaces)
            {
                foreach (SeepageSurface seepageSurface in region.Surfaces)
                {
                    
                    foreach (SeepageLine l in seepageSurface.ExternalContour)
                    {
                        if (!indexPoints.ContainsKey(l.P1.Index))
                            indexPoints.Add(l.P1.Index, l.P1);
                        if (!indexPoints.ContainsKey(l.P2.Index))
                            indexPoints.Add(l.P2.Index, l.P2);
                    }

                    foreach (List<SeepageLine> internalContour in seepageSurface.InnerContour)
                    {
                        foreach(SeepageLine l in internalContour)
                        {
                            if (!indexPoints.ContainsKey(l.P1.Index))
                                indexPoints.Add(l.P1.Index, l.P1);
                            if (!indexPoints.ContainsKey(l.P2.Index))
                                indexPoints.Add(l.P2.Index, l.P2);
                        }
                    }
                }
            }

            List<seep.Point> points = new List<seep.Point>();
            foreach (var v in indexPoints)
            {
                SeepagePoint p = v.Value;
                seep.Point point = new seep.Point((double)p.X.Value, (double)p.Z.Value);
                // A point with an excess pressure keeps only that value and skips the
                // total-pressure branch, so excess pressure takes precedence. A point with neither
                // value is added without a pressure.
                if (p.ExcessPressure != null)
                {
                    if (p.ExcessPressure.Value != null)
                    {
                        point.ExcessPressure = (double)p.ExcessPressure.Value;
                        points.Add(point);
                        continue;
                    }
                }
                
                if (p.TotalPressure != null)
                {
                    if (p.TotalPressure.Value != null)
                    {
                        point.TotalPressure = (double)p.TotalPressure.Value;    
                    }
                }

                points.Add(point);

            }

            // I punti devono avere al massimo 4 cifre decimali
            foreach (seep.Point p in points)
            {
                // Math.Round with no mode rounds midpoints to even. For example, 1.234567 becomes
                // 1.2346.
                p.Y = Math.Round(p.Y, 4);
                p.Z = Math.Round(p.Z, 4);
            }

            return points;
        }

        /// <summary>
        /// Deduplicates lines by their own index, in the same way as points, and emits them in
        /// ascending index order. Each line refers to its two endpoints by point index, which must
        /// match the indices produced by GetPointsFromMesh.
        /// </summary>
        private List<seep.Line> GetLinesFromMesh(SeepageMesh mesh)
        {
            SortedDictionary<int, SeepageLine> indexLines = new SortedDictionary<int, SeepageLine>();
            foreach (SeepageRegion region in mesh.Surfaces)
            {
                foreach (SeepageSurface seepageSurface in region.Surfaces)
                {
                    foreach (SeepageLine l in seepageSurface.ExternalContour)
                    {
                        if (!indexLines.ContainsKey(l.Index))
                            indexLines.Add(l.Index, l);
                    }

                    foreach (List<SeepageLine> internalContour in seepageSurface.InnerContour)
                    {
                        foreach(SeepageLine l in internalContour)
                        {
                            if (!indexLines.ContainsKey(l.Index))
                                indexLines.Add(l.Index, l);
                        }
                    }
                }
            }

            List<seep.Line> lines = new List<seep.Line>();
            foreach (var v in indexLines)
            {
                SeepageLine l = v.Value;
                List<int> contour = new List<int>() { l.P1.Index, l.P2.Index };
                seep.Line line = new seep.Line();
                line.points = contour;

                // Excess pressure wins over total pressure, matching the precedence used for
                // points. A line with neither value carries no pressure condition.
                if (l.ExcessPressure != null)
                {
                    line.ExcessPressure = l.ExcessPressure;
                }
                else if (l.TotalPressure != null)
                {
                    line.TotalPressure = l.TotalPressure;
                }
                
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// Produces one solver surface per SeepageSurface. The outer boundary and each hole are
        /// lists of line indices, and permeabilities are resolved per region from its soil layer,
        /// wall and side.
        /// </summary>
        private List<seep.Surface> GetSurfaceFromMesh(SeepageMesh mesh, Stage stage)
        {
            List<seep.Surface> surfaces = new List<seep.Surface>();
            foreach (SeepageRegion region in mesh.Surfaces)
            {
                SoilLayer soilLayer = region.SoilLayer;
		        Wall wall = region.Wall;
		        bool leftSide = region.LeftSide;
                foreach (SeepageSurface seepageSurface in region.Surfaces)
                {
                    List<int> externalContour = new List<int>();
                    List<List<int>> internalContours = new List<List<int>>();
                    foreach (SeepageLine l in seepageSurface.ExternalContour)
                    {
                        externalContour.Add(l.Index);
                    }

                    int i = 0;
                    List<seep.Surface> holesSurface = new List<seep.Surface>();
                    foreach (List<SeepageLine> internalContour in seepageSurface.InnerContour)
                    {
                        internalContours.Add(new List<int>());
                        foreach (SeepageLine l in internalContour)
                        {
                            internalContours[i].Add(l.Index);
                        }
                        // Each inner contour becomes a hole surface with placeholder
                        // permeabilities of 1 in both directions. The counter i keeps the hole
                        // aligned with its list in internalContours.
                        holesSurface.Add(new seep.Surface(internalContours[i], 1, 1));
                        i++;
                    }

                    // Kx and Kz are resolved independently, so a stage may modify one without the
                    // other.
                    double kxToSet = GetKxToUse(wall, stage, soilLayer, leftSide);
                    double kzToSet = GetKzToUse(wall, stage, soilLayer, leftSide);

                    seep.Surface surface = new seep.Surface(externalContour, kxToSet, kzToSet);
                    surface.holes = new seep.Surfaces(holesSurface);

                    surfaces.Add(surface);
                }
            }
            return surfaces;
        }

        private seep.WellPoints GetWellpointsFromMesh(SeepageMesh mesh)
        {
            seep.WellPoints wellpoints = new seep.WellPoints();

            foreach (WellPoint w in mesh.Wellpoints)
            {
                seep.wellPoint wellpoint = new seep.wellPoint((double)w.X.Value,(double)w.Z.Value,(double)w.Outflow.Value);
                wellpoints.Add(wellpoint);
            }

            foreach (seep.wellPoint w in wellpoints)
            {
                w.Y = Math.Round(w.Y, 4);
                w.Z = Math.Round(w.Z, 4);
            }

            return wellpoints;
        }

        /// <summary>
        /// Starts from the layer's base Kx, then walks the design section's stages in order up to
        /// and including the given stage. Each stage that has a modified soil with a Kx value
        /// overwrites the result, so the latest such stage wins. For example, a modification to
        /// 1e-5 in stage 1, none in stage 2, and current stage 3 gives 1e-5.
        /// </summary>
        private static double GetKxToUse(Wall wall, Stage stage, SoilLayer soilLayer, bool leftSide)
        {
            double kxToSet = (double)soilLayer.Soil.PermeabilityKx.Value;

            // Stage: getting modified permeability (if any)
            DesignSection designSection = stage.Parent;

            // The side counts as driving when the exit cosine is positive on the left side or
            // negative on the right side. For example, a cosine of 0.5 with leftSide true selects
            // the drive variant. A zero cosine never counts as driving.
            bool drive = ((wall.ExitCosine).Value.Value > 0 & leftSide ||
                                        ((wall.ExitCosine).Value.Value < 0 && !leftSide));
            // Finds the zero-based position of the layer in the stratigraphy by Id, because
            // stage-dependent data is indexed by that position.
            int soilLayerIndex = -1;
            foreach (SoilLayer sl in designSection.Stratigraphy.SoilLayers)
            {
                soilLayerIndex++;
                if (soilLayer.Id == sl.Id)
                    break;
            }
            foreach (Stage s in stage.Parent.StageList)
            {
                SoilLayerStageDependentData sData = designSection.StageSoilLayerStageDependentData[s][soilLayerIndex];
                Soil modifiedSoil = null;

                // Wall placement picks the left or right modified-soil pair, and drive picks which
                // member of the pair is used.
                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    modifiedSoil = drive ? sData.ModifiedSoilLeftDrive : sData.ModifiedSoilLeftResistant;
                }
                else
                {
                    modifiedSoil = drive ? sData.ModifiedSoilRightDrive : sData.ModifiedSoilRightResistant;
                }
                if (modifiedSoil != null && modifiedSoil.PermeabilityKx != null && modifiedSoil.PermeabilityKx.Value.HasValue)
                    kxToSet = (double)modifiedSoil.PermeabilityKx.Value;

                // The break comes after the current stage's own data is applied, so modifications
                // from later stages are never used.
                if (s.Id == stage.Id)
                    break;
            }

            return kxToSet;
        }


        /// <summary>
        /// Same stage walk and drive rule as GetKxToUse, but it reads the base and modified Kz
        /// values.
        /// </summary>
        private static double GetKzToUse(Wall wall, Stage stage, SoilLayer soilLayer, bool leftSide)
        {
            double kzToSet = (double)soilLayer.Soil.PermeabilityKz.Value;

            // Stage: getting modified permeability (if any)
            DesignSection designSection = stage.Parent;
            bool drive = ((wall.ExitCosine).Value.Value > 0 & leftSide ||
                                        ((wall.ExitCosine).Value.Value < 0 && !leftSide));
            int soilLayerIndex = -1;
            foreach (SoilLayer sl in designSection.Stratigraphy.SoilLayers)
            {
                soilLayerIndex++;
                if (soilLayer.Id == sl.Id)
                    break;
            }
            foreach (Stage s in stage.Parent.StageList)
            {
                SoilLayerStageDependentData sData = designSection.StageSoilLayerStageDependentData[s][soilLayerIndex];
                Soil modifiedSoil = null;

                if (wall.WallPlacement == WallPlacementEnum.LEFT)
                {
                    modifiedSoil = drive ? sData.ModifiedSoilLeftDrive : sData.ModifiedSoilLeftResistant;
                }
                else
                {
                    modifiedSoil = drive ? sData.ModifiedSoilRightDrive : sData.ModifiedSoilRightResistant;
                }
                if (modifiedSoil != null && modifiedSoil.PermeabilityKz != null && modifiedSoil.PermeabilityKz.Value.HasValue)
                    kzToSet = (double)modifiedSoil.PermeabilityKz.Value;


                if (s.Id == stage.Id)
                    break;
            }

            return kzToSet;
        }

        /// <summary>
        /// Returns the highest elevation among the LEFT water line parts. With no LEFT parts it
        /// returns double.MinValue, which Execute relies on when taking the Max.
        /// </summary>
        private static double GetZwtLeft(Water water)
        {
            double leftZwt = double.MinValue;
            foreach(WaterLinePart waterLinePart in water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                {
                    if(waterLinePart.Elevation.Value.Value  > leftZwt)
                    {
                        leftZwt = waterLinePart.Elevation.Value.Value;
                    }
                }
            }
            return leftZwt;
        }

        /// <summary>
        /// Mirror of GetZwtLeft for the RIGHT parts, with the same double.MinValue result when
        /// there are none.
        /// </summary>
        private static double GetZwtRight(Water water)
        {
            double rightZwt = double.MinValue;
            foreach(WaterLinePart waterLinePart in water.WaterLineParts)
            {
                if (waterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                {
                    if(waterLinePart.Elevation.Value.Value  > rightZwt)
                    {
                        rightZwt = waterLinePart.Elevation.Value.Value;
                    }
                }
            }
            return rightZwt;
        }

        private static string CleanInput(string strIn)
        {
            // Replace invalid characters with empty strings.
            return Regex.Replace(strIn, @"[^\w\.@-]", "");
        }

        // method to create a new temporary folder for the final analysis files
        public string CreateTemporaryJobDirectoryName(string tempDirectoryPath, string jobName)
        {
            // The timestamp is the number of 100-nanosecond ticks elapsed in UTC since the fixed
            // reference instant. For example, the job name "MyProjectv2" gives a folder named
            // "MyProjectv2_" followed by that tick count, so repeated runs of one project get
            // separate folders.
            var time = DateTime.UtcNow - new DateTime(1970, 1, 1);
            var timestamp = time.Ticks;

            string temporaryJobNameDirectory = jobName + "_" + timestamp;

            return Path.Combine(tempDirectoryPath, temporaryJobNameDirectory);
        }

        /// <summary>
        /// Deletes the files and then the subfolders of the given folder, but not the folder
        /// itself. A missing folder is a no-op.
        /// </summary>
        public void EmptyTemporaryFolder(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
                return;

            DirectoryInfo directory = new DirectoryInfo(directoryPath);
            // Files and subfolders are handled in separate try blocks, so a locked file does not
            // prevent subfolder removal. A failure still stops the rest of its own loop, and it is
            // logged rather than thrown.
            try
            {
                foreach (var fileInfo in directory.GetFiles())
                {
                    fileInfo.Delete();
                }
            }
            catch (Exception ex)
            {
                logger.Error("cannot delete the temporary file", ex);
            }

            try
            {
                foreach (var subDirectory in directory.GetDirectories())
                {
                    // Passing true removes each subfolder recursively with all its contents,
                    // including earlier job directories.
                    subDirectory.Delete(true);
                }
            }
            catch (Exception ex)
            {
                logger.Error("cannot delete the temporary folder", ex);
            }
        }
        #endregion
    }
}
