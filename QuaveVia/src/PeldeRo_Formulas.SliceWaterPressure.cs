/*
 * Computes the geometric and water-pressure inputs for a slice-based analysis along a critical
 * surface. CalculateIntersection_CS_TL_Points finds where the surface crosses the top line and
 * returns those points sorted. CalculateFirstSlicesDiscretization reads the first two of those
 * points and cuts the span between them into slice boundary abscissas. CalculateSliceWaterPressure
 * works on one side of one slice and returns a mean water pressure, a dimensionless lever arm and
 * an end pressure, using a water line or a seepage output. AddTopLinePointsForDrawing collects
 * top-line vertices for plotting; all methods are static and share no state.
 */
using QuaveVia.PeldeRo_Utility;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using FormulasLibrary;
using static QuaveVia.SliceProperties;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Linq;
using seep;
using ParatiePlusLocalization;
using System.Windows;
using System.Reflection.Metadata;
using ModelObject = ParatiePlusModel.Model.ModelObject;


namespace QuaveVia
{
    public partial class PeldeRo_Formulas
    {
        /// <summary>
        /// Metodo che trova i punti di intersezione di una Superficie critica e la Top Line, legge array dei punti della SF e segmenti adiacenti della TL
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="criticalSurface"></param>
        /// <returns></returns>
        public static List<PointXZ> CalculateIntersection_CS_TL_Points(Stage stage, ModelObject.CriticalSurface criticalSurface)
        {
            // p00/p01 hold the current critical-surface segment, p0/p1 the current top-line
            // segment, and p2 the candidate crossing; all are overwritten on every inner
            // iteration.
            var p00 = new PointXZ();
            var p0 = new PointXZ();
            var p1 = new PointXZ();
            var p01 = new PointXZ();
            var p2 = new PointXZ();
            var intersectionPoints = new List<PointXZ>();
            // A polyline surface is tested segment against segment; otherwise the surface is
            // treated as a circle given by X, Z and Radius, and each top-line segment is
            // intersected with that circle.
            if (!PeldeRo_Utility.PeldeRo_Utility.IsCriticalSurfaceCircular(criticalSurface))
            {
                //ricerca dei punti di intersezione tra la superficie critica ed ogni segmento della top line
                foreach (ModelObject.TopLinePart topLinePart in stage.TopLine.TopLineParts)
                {
                    // Every top-line segment (i, i+1) is paired with every surface segment (j,
                    // j+1), so a part with n points against a surface with m points runs
                    // (n-1)(m-1) tests.
                    for (var i = 0; i < topLinePart.Points.Count - 1; i++)
                    {
                        for (var j = 0; j < criticalSurface.GenericCriticalSurface.Count - 1; j++)
                        {
                            p00 = criticalSurface.GenericCriticalSurface[j];
                            p01 = criticalSurface.GenericCriticalSurface[j + 1];
                            p0 = topLinePart.Points[i];
                            p1 = topLinePart.Points[i + 1];
                            // The crossing is computed for the two lines built from CoeffAng and
                            // TermNoto of each segment, so it can fall outside either segment and
                            // must be checked against both below.
                            p2 = FormulasLibrary.FormulasLibrary.IntersectTwoLines(
                                FormulasLibrary.FormulasLibrary.CoeffAng(p00, p01),
                                FormulasLibrary.FormulasLibrary.TermNoto(p00, FormulasLibrary.FormulasLibrary.CoeffAng(p00, p01)),
                                FormulasLibrary.FormulasLibrary.CoeffAng(p0, p1),
                                FormulasLibrary.FormulasLibrary.TermNoto(p0, FormulasLibrary.FormulasLibrary.CoeffAng(p0, p1))
                                );
                            var onSegment1 = FormulasLibrary.FormulasLibrary.OnSegment(p0, p1, p2);
                            var onSegment2 = FormulasLibrary.FormulasLibrary.OnSegment(p00, p01, p2);
                            // A point is kept only when it lies on both segments; Contains skips a
                            // point the list already holds by PointXZ equality, such as a crossing
                            // found once for each of two segments that share a vertex.
                            if (onSegment2)
                            {
                                if (onSegment1)
                                {
                                    if (!intersectionPoints.Contains(p2))
                                    {
                                        intersectionPoints.Add(p2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (ModelObject.TopLinePart topLinePart in stage.TopLine.TopLineParts)
                {
                    // A part with more than two points contributes every consecutive pair; a part
                    // with exactly two points contributes its single segment 0–1.
                    if (topLinePart.Points.Count > 2)
                    {
                        for (var i = 0; i < topLinePart.Points.Count - 1; i++)
                        {
                            intersectionPoints.AddRange(PeldeRo_Utility.PeldeRo_Utility.GetIntersectionPoints_Circle_TL(topLinePart.Points[i], topLinePart.Points[i + 1], (double)criticalSurface.X.Value,
                                (double)criticalSurface.Z.Value, (double)criticalSurface.Radius.Value));
                        }
                    }
                    else
                    {
                        intersectionPoints.AddRange(PeldeRo_Utility.PeldeRo_Utility.GetIntersectionPoints_Circle_TL(topLinePart.Points[0], topLinePart.Points[1], (double)criticalSurface.X.Value,
                                (double)criticalSurface.Z.Value, (double)criticalSurface.Radius.Value));
                    }
                }

                // Circle results are first ordered by X when there are at least two; this branch
                // adds no duplicate check, so a crossing at a shared top-line vertex can appear
                // twice.
                if (intersectionPoints.Count >= 2)
                {
                    intersectionPoints = intersectionPoints.OrderBy(pXZ => (double)pXZ.X.Value).ToList();
                }
            }
            // Both branches end with this sort, so the final order is whatever PointComparer
            // defines, applied after the X ordering above.
            intersectionPoints.Sort(delegate (PointXZ p, PointXZ pn) { return PeldeRo_Utility.PeldeRo_Utility.PointComparer(p, pn); });
            return intersectionPoints;
        }

        /// <summary>
        /// Metodo che restituisce discretizzzione in ascisse proprietà dei conci su Campo di Base passata una Superficie critica
        /// </summary>
        /// <param name="criticalSurface"></param>
        /// <param name="deltaSlice"></param>
        /// <param name="intersectionPoints"></param>
        /// <returns></returns>
        public static List<double> CalculateFirstSlicesDiscretization(List<PointXZ> intersectionPoints, ModelObject.CriticalSurface criticalSurface, double deltaSlice)
        {
            // Requires at least two intersection points; element 0 is the start of the span and
            // element 1 its end, so element 0 is expected to have the lower X. Trace: ends 2.0 and
            // 5.0 with deltaSlice 1.0 add 3.0 and 4.0, and then 5.0 >= 5.0 stops the loop.
            var x2 = (double)intersectionPoints[0].X.Value;
            var slicesInitialX = new List<double>();
            while (true)
            {
                x2 += deltaSlice;
                // The check runs before the Add, so the end abscissa is never added inside the
                // loop. A value landing exactly on the end is added once, by the Contains test
                // that follows.
                if (x2 >= (double)intersectionPoints[1].X.Value)
                {
                    break;
                }
                slicesInitialX.Add(x2);
                if (x2 > (double)intersectionPoints[1].X.Value)
                {
                    break;
                }
            }
            // Both span ends are added only when absent, using exact double equality. In the trace
            // the list becomes [3, 4, 5, 2], and sorting gives [2, 3, 4, 5].
            if (!slicesInitialX.Contains((double)intersectionPoints[1].X.Value))
            { slicesInitialX.Add((double)intersectionPoints[1].X.Value); }
            if (!slicesInitialX.Contains((double)intersectionPoints[0].X.Value))
            { slicesInitialX.Add((double)intersectionPoints[0].X.Value); }
            slicesInitialX.Sort();

            // Surface vertices whose X lies inside the closed span are added as extra boundaries,
            // so slice limits also fall on polyline corners. A vertex at X 3.5 turns [2, 3, 4, 5]
            // into [2, 3, 3.5, 4, 5] after sorting.
            for (var i = 0; i < criticalSurface.GenericCriticalSurface.Count; i++)
            {
                if (criticalSurface.GenericCriticalSurface[i].X.Value >= intersectionPoints[0].X.Value && criticalSurface.GenericCriticalSurface[i].X.Value <= intersectionPoints[1].X.Value)
                {
                    if (!slicesInitialX.Contains((double)criticalSurface.GenericCriticalSurface[i].X.Value)) { slicesInitialX.Add((double)criticalSurface.GenericCriticalSurface[i].X.Value); }
                }
            }
            slicesInitialX.Sort();

            return slicesInitialX;
        }

        /// <summary>
        /// Metodo che calcola la pressione dell'acqua e il relativo braccio rispetto al centroide sulla base inferiore di ogni concio
        /// </summary>
        /// <param name="deepProject"></param>
        /// <param name="stage"></param>
        /// <param name="criticalSurface"></param>
        /// <param name="slice"></param>
        /// <param name="seepageResult"></param>
        /// <param name="side"></param>
        /// <param name="isocurve0"></param>
        /// <returns></returns>
        public static Tuple<PhysicalPressure, PhysicalPure, PhysicalPressure> CalculateSliceWaterPressure(ModelObject.Project deepProject, ModelObject.Stage stage, ModelObject.CriticalSurface criticalSurface, SliceProperties slice, Output? seepageResult, SliceProperties.side side, List<PointXZ> isocurve0)
        {
            // p[0] and p[1] are the ends of the chosen side, and p[2] is a midpoint used only in
            // the seepage branch. pointsUnc keeps the original ends, because the phreatic search
            // below moves p[0] and p[1].
            var p = new PointXZ[3];
            var pointsUnc = new PointXZ[2];
            var water = stage.Water;
            var head = new double[2];
            double y_falda;
            var yGE = new Tuple<double, double>(0.0, 0.0);
            var pFilt = new PhysicalPressure(0);
            bool p_on_boundary;
            // ic is set to ±1 for the bottom and top sides, and iy to ±1 for the left and right
            // sides. Both are passed to getTotalPressure as direction flags.
            double ic = 0.0;
            double iy = 0.0;
            var dpmin = 0.001;
            // dpmin becomes 0.1% of the side's extent: its X span for bottom and top, its Z span
            // for left and right. A bottom side running from X 10 to X 12 gives 0.002.
            switch (side)
            {
                case SliceProperties.side.bottom:
                    p[0] = new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS);
                    p[1] = new PointXZ(slice.X_Final_CS, slice.Z_Final_CS);
                    dpmin *= Math.Abs((double)p[1].X.Value - (double)p[0].X.Value);
                    ic = 1;
                    break;
                case SliceProperties.side.top:
                    p[0] = new PointXZ(slice.X_Initial_TL, slice.Z_Initial_TL);
                    p[1] = new PointXZ(slice.X_Final_TL, slice.Z_Final_TL);
                    dpmin *= Math.Abs((double)p[1].X.Value - (double)p[0].X.Value);
                    ic = -1;
                    break;
                case SliceProperties.side.left:
                    p[0] = new PointXZ(slice.X_Initial_CS, slice.Z_Initial_CS);
                    p[1] = new PointXZ(slice.X_Initial_TL, slice.Z_Initial_TL);
                    dpmin *= Math.Abs((double)p[1].Z.Value - (double)p[0].Z.Value);
                    iy = 1;
                    break;
                case SliceProperties.side.right:
                    p[0] = new PointXZ(slice.X_Final_CS, slice.Z_Final_CS);
                    p[1] = new PointXZ(slice.X_Final_TL, slice.Z_Final_TL);
                    dpmin *= Math.Abs((double)p[1].Z.Value - (double)p[0].Z.Value);
                    iy = -1;
                    break;
            }
            // A side shorter than Tolerance returns zero pressure, zero arm and zero end pressure.
            if ((p[0] - p[1]).getR() < PelderoConstants.Tolerance)
            {
                return new Tuple<PhysicalPressure, PhysicalPure, PhysicalPressure>(new PhysicalPressure(0), new PhysicalPure(0), pFilt);
            }
            // gamW is a unit weight of 10 converted from the default unit system into the
            // project's units. dpfiltmax is a pressure of 0.01 converted the same way; seepage
            // pressures at or below it count as no water.
            var gamW = (double)new PhysicalUnitWeight(UomSystem.Convert(new PhysicalUnitWeight(10), default(UomSystemEnum), deepProject.ProjectUom)).Value;
            var dpfiltmax = (double)new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(0.01), default(UomSystemEnum), deepProject.ProjectUom)).Value;
            // There are three regimes: a LINEAR water line, a CUSTOM polyline, and seepage output.
            // If filtration is enabled but seepageResult is null, yGE stays (0, 0) and zeros are
            // returned.
            if (!water.UseFiltrationAnalysis)
            {
                if (water.WaterType == WaterTypeEnum.LINEAR)
                {
                    // Each water line part's elevation is tried in order, and the first one giving
                    // a positive Item1 is used. head already includes gamW, so it is a pressure:
                    // elevation 5 with end Z 3 and 4 and gamW 10 gives [20, 10].
                    foreach (ModelObject.WaterLinePart waterLinePart in stage.Water.WaterLineParts)
                    {
                        y_falda = (double)waterLinePart.Elevation.Value;
                        head[0] = gamW * (y_falda - (double)p[0].Z.Value);
                        head[1] = gamW * (y_falda - (double)p[1].Z.Value);
                        yGE = GetWaterHeadForPressure(head);
                        if (yGE.Item1 > 0)
                        {
                            // pFilt takes the pressure at the second end, p[1].
                            pFilt = new PhysicalPressure(head[1]);
                            break;
                        }
                    }
                }
                else if (water.WaterType == WaterTypeEnum.CUSTOM)
                {
                    // For each end, the first non-vertical water segment whose X range contains
                    // that end supplies the water elevation. An end that no segment covers keeps a
                    // head of 0.
                    for (var j = 0; j < 2; j++)
                    {
                        for (var i = 0; i < water.WaterLinePoints.Count - 1; i++)
                        {

                            var p_w_1 = water.WaterLinePoints[i];
                            var p_w_2 = water.WaterLinePoints[i + 1];

                            if ((double)p_w_1.X.Value != (double)p_w_2.X.Value)
                            {
                                // The half-open ranges decide which segment owns an end that sits
                                // exactly on a water vertex. Left sides and the initial end take
                                // [x1, x2), the segment to the right. Right sides and the final
                                // end take (x1, x2], the segment to the left. In each case this is
                                // the segment facing the slice interior.
                                switch (side)
                                {
                                    case SliceProperties.side.left:
                                        p_on_boundary = ((double)p[j].X >= (double)p_w_1.X && (double)p[j].X < (double)p_w_2.X);
                                        break;
                                    case SliceProperties.side.right:
                                        p_on_boundary = ((double)p[j].X > (double)p_w_1.X && (double)p[j].X <= (double)p_w_2.X);
                                        break;
                                    default:
                                        p_on_boundary = ((j == 0 && (double)p[j].X >= (double)p_w_1.X && (double)p[j].X < (double)p_w_2.X) || (j == 1 && (double)p[j].X > (double)p_w_1.X && (double)p[j].X <= (double)p_w_2.X));
                                        break;
                                }
                                if (p_on_boundary)
                                {
                                    // The water segment is evaluated at the end's X, and the depth
                                    // below it times gamW gives the pressure at that end.
                                    y_falda = (double)FormulasLibrary.FormulasLibrary.Intersect(p_w_1, p_w_2, (double)p[j].X.Value).Z.Value;
                                    head[j] = gamW * (y_falda - (double)p[j].Z.Value);
                                    break;
                                }
                            }
                        }
                    }
                    yGE = GetWaterHeadForPressure(head);
                    if (yGE.Item1 > 0)
                    {
                        pFilt = new PhysicalPressure(head[1]);
                    }
                }
            }
            else
            {

                if (water.UseFiltrationAnalysis && seepageResult != null)
                {
                    // Both ends are sampled with the direction flags. The returned iel, y and z
                    // fields decide whether an end is re-sampled below.
                    var presi = new yzPressure[3];
                    for (var j = 0; j < 2; j++)
                    {
                        pointsUnc[j] = p[j];
                        presi[j] = seepageResult.getTotalPressure((double)p[j].X.Value, (double)p[j].Z.Value, true, iy, ic);
                    }
                    // When both iel values are negative but differ, the midpoint is also sampled.
                    // Whichever end's returned (y, z) lies closer to the midpoint's returned
                    // location causes the other end to be re-sampled at a point 1/1000 of the side
                    // inward.
                    if (presi[0].iel < 0 && presi[1].iel < 0)
                    {
                        if (presi[0].iel != presi[1].iel)
                        {
                            p[2] = (p[0] + p[1]) / 2;
                            presi[2] = seepageResult.getTotalPressure((double)p[2].X.Value, (double)p[2].Z.Value, true, iy, ic);
                            PointXZ pEnd = new PointXZ(presi[0].y, presi[0].z);
                            PointXZ pIniz = new PointXZ(presi[1].y, presi[1].z);
                            PointXZ pCentr = new PointXZ(presi[2].y, presi[2].z);
                            if ((pEnd - pCentr).getR() < (pIniz - pCentr).getR())
                            {
                                pIniz = p[1] + (p[0] - p[1]) / 1000;
                                presi[1] = seepageResult.getTotalPressure((double)pIniz.X.Value, (double)pIniz.Z.Value, true, iy, ic);
                            }
                            else
                            {
                                pIniz = p[0] + (p[1] - p[0]) / 1000;
                                presi[0] = seepageResult.getTotalPressure((double)pIniz.X.Value, (double)pIniz.Z.Value, true, iy, ic);
                            }
                        }
                        else
                        {
                            // For a bottom side with equal negative iel values, both ends are
                            // re-sampled with only the horizontal flag set. The flag is iy = 1
                            // when both returned y values lie left of p[0], and iy = -1 when both
                            // lie right of p[1]; otherwise the samples are kept.
                            if (side == SliceProperties.side.bottom)
                            {
                                var p_freatica = true;
                                if (presi[0].y < (double)p[0].X && presi[1].y < (double)p[0].X)
                                {
                                    iy = 1;
                                    ic = 0;
                                }
                                else if (presi[0].y > (double)p[1].X && presi[1].y > (double)p[1].X)
                                {
                                    iy = -1;
                                    ic = 0;
                                }
                                else
                                {
                                    p_freatica = false;
                                }
                                if (p_freatica)
                                {
                                    for (var j = 0; j < 2; j++)
                                    {
                                        presi[j] = seepageResult.getTotalPressure((double)p[j].X.Value, (double)p[j].Z.Value, true, iy, ic);
                                    }
                                }
                            }
                        }
                    }

                    // If both end pressures are at or below dpfiltmax, the side carries no water
                    // load.
                    if (presi[0].pres <= dpfiltmax && presi[1].pres <= dpfiltmax)
                    {
                        yGE = new Tuple<double, double>(0, 0);
                    }
                    else
                    {
                        // Any exception thrown inside this loop is discarded, and the resultant is
                        // then computed from whatever state p and presi had reached.
                        try
                        {
                            for (var j = 0; j < 2; j++)
                            {
                                if (presi[j].pres <= 0)
                                {
                                    // On a vertical side, the end with no pressure is moved to the
                                    // phreatic elevation at its X, which shortens the side to its
                                    // wetted height.
                                    if (p[0].X.Value == p[1].X.Value)
                                    {
                                        y_falda = GetZfreatica(isocurve0, stage, slice, side, (double)p[j].X.Value, true);
                                        p[j] = new PointXZ(p[j].X, new PhysicalLength(y_falda));
                                    }
                                    else
                                    {
                                        // On an inclined side, heads are taken in length units,
                                        // without gamW, at both current ends from the phreatic
                                        // line built on isocurve0. If both ends have no pressure,
                                        // this runs once for each.
                                        for (var i = 0; i < 2; i++)
                                        {
                                            y_falda = GetZfreatica(isocurve0, stage, slice, side, (double)p[i].X.Value, true);
                                            head[i] = y_falda - (double)p[i].Z.Value;
                                        }
                                        // Both ends dry gives zero pressures. Both ends wet
                                        // replaces each nonpositive pressure with its hydrostatic
                                        // value. Mixed signs lead to a search for the point where
                                        // the phreatic line crosses the side.
                                        if (head[0] < 0 && head[1] < 0)
                                        {
                                            presi[0].pres = 0;
                                            presi[1].pres = 0;
                                        }
                                        else if (head[0] > 0 && head[1] > 0)
                                        {
                                            if (head[0] > 0 && presi[0].pres <= 0)
                                            {
                                                presi[0].pres = head[0] * gamW;
                                            }

                                            if (head[1] > 0 && presi[1].pres <= 0)
                                            {
                                                presi[1].pres = head[1] * gamW;
                                            }
                                        }
                                        else
                                        {
                                            double frac_w, dp;
                                            int i2;
                                            var iterationCount = 0;
                                            while (true)
                                            {
                                                // frac_w places the zero of the linearly
                                                // interpolated head: heads 2 and -1 give 2/3, so the
                                                // candidate lies two thirds of the way from p[0] to
                                                // p[1]. The candidate then replaces the end whose
                                                // head has the same sign, and i2 records which end
                                                // moved.
                                                frac_w = head[0] / (head[0] - head[1]);
                                                var pCand = p[0] + (p[1] - p[0]) * frac_w;
                                                y_falda = GetZfreatica(isocurve0, stage, slice, side, (double)pCand.X.Value, true);
                                                dp = y_falda - (double)pCand.Z.Value;
                                                if (dp * head[0] >= 0)
                                                {
                                                    p[0] = pCand;
                                                    head[0] = dp;
                                                    i2 = 0;
                                                }
                                                else
                                                {
                                                    p[1] = pCand;
                                                    head[1] = dp;
                                                    i2 = 1;
                                                }
                                                // The search stops in one of three cases: the
                                                // candidate's head is within dpmin, the two ends are
                                                // within dpmin of each other, or 1000 iterations
                                                // have run. In the second case one end's pressure is
                                                // set from the other end's head and that head is
                                                // zeroed.
                                                if (Math.Abs(dp) <= dpmin)
                                                {
                                                    break;
                                                }
                                                if ((p[1] - p[0]).getR() <= dpmin)
                                                {
                                                    if (presi[1].pres > 0)
                                                    { presi[0].pres = head[1] * gamW; head[0] = 0; }
                                                    else { presi[1].pres = head[0] * gamW; head[1] = 0; }
                                                    break;
                                                }
                                                iterationCount += 1;
                                                if (iterationCount == 1000)
                                                {
                                                    break;
                                                }
                                            }
                                            // After the search, only the wetted stretch is kept.
                                            // If the start is dry, p[0] becomes the crossing
                                            // (taken from p[1] when end 1 moved last), p[1] is
                                            // reset to the original end, and a negative start
                                            // pressure is clipped to 0. The else branch mirrors
                                            // this for a dry end.
                                            if (head[0] <= 0)
                                            {
                                                if (i2 == 1)
                                                {
                                                    p[0] = p[1];
                                                }
                                                p[1] = pointsUnc[1];
                                                if (presi[0].pres < 0)
                                                {
                                                    presi[0].pres = 0;
                                                }
                                            }
                                            else if (head[1] <= 0)
                                            {
                                                if (i2 == 0)
                                                {
                                                    p[1] = p[0];
                                                }
                                                p[0] = pointsUnc[0];
                                                if (presi[1].pres < 0)
                                                {
                                                    presi[1].pres = 0;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A positive pressure at end 1 is also reported as pFilt.
                                    if (j == 1)
                                    {
                                        pFilt = new PhysicalPressure(presi[1].pres);
                                    }
                                }
                            }
                        }
                        catch { }

                        PointXZ vXZ = new(0.0, 0.0);
                        vXZ = p[1] - p[0];
                        var hBase = vXZ.getR();

                        if (hBase < PelderoConstants.Tolerance)
                        {
                            yGE = new Tuple<double, double>(0, 0);
                        }
                        else
                        {
                            // pm is the area of the trapezoidal pressure diagram over the wetted
                            // length. b is its moment about p[0]. With pressures 10 and 20 over a
                            // length of 2, pm = 30 and b = 20 + 13.33 = 33.33, so the resultant
                            // acts 1.11 from p[0].
                            var pm = (presi[0].pres + presi[1].pres) * (hBase / 2);
                            var b = presi[0].pres * hBase * hBase / 2 + (presi[1].pres - presi[0].pres) * hBase / 2 * 2 / 3 * hBase;
                            if (pm < PelderoConstants.Tolerance)
                            {
                                yGE = new Tuple<double, double>(0, 0);
                            }
                            else
                            {
                                // The arm is rebased from the original side midpoint and divided
                                // by the original length, and pm becomes the mean pressure over
                                // that full length. Continuing the example, with an original
                                // length of 4 and p[0] moved 1 from the start: arm = (2 - (1 +
                                // 1.11)) / 4 ≈ -0.028, and pm = 7.5.
                                var bm = b / pm;
                                var frac_b = (pointsUnc[1] - pointsUnc[0]).getR();
                                hBase = frac_b / 2 - ((p[0] - pointsUnc[0]).getR() + bm);
                                hBase /= frac_b;
                                pm /= frac_b;
                                yGE = new Tuple<double, double>(pm, hBase);
                            }
                        }
                    }
                }
            }
            // The result is returned as (mean pressure, dimensionless arm, end pressure). In the
            // water-line regimes the first two values come straight from GetWaterHeadForPressure.
            return new Tuple<PhysicalPressure, PhysicalPure, PhysicalPressure>(new PhysicalPressure(yGE.Item1), new PhysicalPure(yGE.Item2), pFilt);
        }

        /// <summary>
        /// Metodo che restituisce lista contenente i punti della top line da rappresentare in grafica
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="slice"></param>
        /// <returns></returns>
        public static List<PointXZ> AddTopLinePointsForDrawing(ModelObject.Stage stage, SliceProperties slice)
        {
            var oidPointTopLinePoints = new List<PointXZ>();
            var x1 = (double)slice.X_Initial_CS.Value;
            var x2 = (double)slice.X_Final_CS.Value;
            var pointIniz = new PointXZ(new((double)slice.X_Initial_CS.Value), new((double)slice.Z_Initial_CS.Value));
            var pointEnd = new PointXZ(new((double)slice.X_Final_CS.Value), new((double)slice.Z_Final_CS.Value));
            // Only parts with more than two points are scanned. A vertex is kept when its X lies
            // strictly between the slice's surface ends, OnSegment reports it on the segment
            // joining those ends, and its Z differs from at least one end's Z.
            foreach (var pointXZ in stage.TopLine.TopLineParts)
            {
                if (pointXZ.Points.Count > 2)
                {
                    for (var i = 0; i < pointXZ.Points.Count; i++)
                    {
                        var p = pointXZ.Points[i];
                        if ((double)p.X.Value < x2)
                        {
                            if ((double)p.X.Value > x1)
                            {
                                if (FormulasLibrary.FormulasLibrary.OnSegment(pointIniz, pointEnd, p ))
                                {
                                    if ((double)p.Z.Value != (double)pointIniz.Z.Value || (double)p.Z.Value != (double)pointEnd.Z.Value)
                                    {
                                        oidPointTopLinePoints.Add(p);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // A descending sort followed by Reverse leaves the points in ascending X order.
            oidPointTopLinePoints = oidPointTopLinePoints.OrderByDescending(p => (double)p.X.Value).ToList();
            oidPointTopLinePoints.Reverse();
            return oidPointTopLinePoints;
        }
    }
}
