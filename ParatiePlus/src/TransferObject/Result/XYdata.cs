/*
 * Builds plot-ready curves from wall analysis results. Bystages makes one curve with one point per
 * stage, pairing two per-stage quantities that CompileValuesByStages collects. ByWall makes a
 * profile of one result along a wall for a single stage. EnvelopeByWall makes one curve per side
 * from envelope results over chosen design-assumption and stage pairs. Every builder fetches its
 * data through ServiceLocator result services and resolves a wall from its name with GetWid. It
 * picks the result family by testing enum names as substrings of the result string and sets the
 * xmin/xmax/ymin/ymax range from the points. Most failures show a message box and return null.
 */
using ParatieAnalysis.Output;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatieAnalysis.Utils;
using ParatiePlus.Service.Engine;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using Xceed.Wpf.Toolkit;

namespace ParatiePlus.TransferObject.Result
{
    /// <summary>
    /// Holds one curve: the point list, long and short axis titles, the value range and optional
    /// style indexes. Each builder method creates a new XYdata, fills it and returns it, so the
    /// instance the method is called on only serves as an entry point.
    /// </summary>
    public class XYdata
    {
        /// <summary>
        /// Bystages appends "VAR. X" and "VAR. Y" lines to this text and ByWall appends the long x
        /// header. The envelope curves leave it empty.
        /// </summary>
        public string CurveNameInLegend;
        /// <summary>
        /// The constructor does not create this list. Each builder assigns it, except Bystages when
        /// da is null or a result key is empty: that returned object keeps xypts null.
        /// </summary>
        public List<XYpairs> xypts { get; set; }
        /// <summary>
        /// The long headers add the wall or element and, for at-Z values, the depth. The short
        /// headers are only "result [uom]".
        /// </summary>
        public string xheader;
        public string xshortheader;

        public string yheader;
        public string yshortheader;
        /// <summary>
        /// These hold the smallest and largest coordinates over all points. The constructor seeds
        /// them with sentinels, and each builder narrows them point by point.
        /// </summary>
        public Double xmin;
        public Double xmax;
        public Double ymin;
        public Double ymax;

        /// <summary>
        /// These are nullable, and null means no colour, pattern or marker was chosen. Nothing in
        /// this class sets them.
        /// </summary>
        public int? colorindex;
        public int? patternindex;
        public int? markerindex;
        public XYdata()
        {
            this.CurveNameInLegend = string.Empty;
            this.xheader = string.Empty;
            this.yheader = string.Empty;
            this.xshortheader = string.Empty;
            this.yshortheader = string.Empty;

            // Min starts at Double.MaxValue and max at Double.MinValue, the most negative finite
            // double, so the first Math.Min/Math.Max call always takes the first point's value.
            // For example, x values 3 then -2 move xmin from MaxValue to 3 to -2 and xmax from
            // MinValue to 3, where it stays. A curve with no points keeps xmin greater than xmax.
            this.xmin = Double.MaxValue;
            this.xmax = Double.MinValue;
            this.ymin = Double.MaxValue;
            this.ymax = Double.MinValue;
            this.colorindex = null;
            this.patternindex = null;
            this.markerindex = null;
        }

        /// <summary>
        /// Builds a stage-by-stage scatter: point i belongs to ds.StageList[i], its x is the X
        /// quantity at that stage and its y is the Y quantity. rX/rY name the result, wX/wY the
        /// wall, sourceX/sourceY the element or soil side, and zX/zY the depth for at-Z values.
        /// Both quantities come from CompileValuesByStages. Returns null as soon as either one does
        /// not give exactly one value per stage.
        /// </summary>
        public XYdata Bystages(DesignSection ds, DesignAssumption da, string rX, string wX, string sourceX, PhysicalLength zX, string rY, string wY, string sourceY, PhysicalLength zY)
        {
            XYdata XYdataobj = new XYdata();

            if (da != null)
            {
                // Opens the legend with the localized label and the design assumption name. The X
                // and Y descriptions are appended after the data is gathered.
                XYdataobj.CurveNameInLegend = XYplotsInterfaceRes.TabVarVsVar + " <" + da.Name + "> "; ;


                if (rX != string.Empty && rY != string.Empty)
                {
                    //Add stages
                    var nbstages = ds.StageList.Count;
                    XYdataobj.xypts = new List<XYpairs>();
                    for (int i = 0; i < nbstages; i++)
                    {
                        XYpairs pair = new XYpairs();
                        pair.x = 0;
                        pair.y = 0;
                        XYdataobj.xypts.Add(pair);
                    }  

                    // Pass 0 gathers the X quantity and pass 1 the Y quantity. Each pass gets a
                    // new ret list, so values from the X pass never leak into the Y pass.
                    for (int loop = 0; loop < 2; loop++)
                    {
                        List<double> ret = new List<double>();
                        string shortdesc = string.Empty;

                        if (loop == 0)
                            XYdataobj.xheader = CompileValuesByStages(ds, da, rX, wX, sourceX, zX, ret, out shortdesc);
                        else
                            XYdataobj.yheader = CompileValuesByStages(ds, da, rY, wY, sourceY, zY, ret, out shortdesc);

                        // Nothing partial is returned. If there are 4 stages but only 3 values
                        // came back, the user sees the counts and gets null. This happens when a
                        // stage had no result table, when CompileValuesByStages returned early
                        // after a wall or side error, or when no element matched. The check also
                        // runs after the X pass, so a bad X stops the work before Y is fetched.
                        if (ret.Count != nbstages)
                        {
                            System.Windows.MessageBox.Show(" expected stages :" + nbstages + " whereas there are " + ret.Count);
                            return null;
                        }

                        // The range is widened as each value is written. For example, X values 2,
                        // 1, 3 give xmin 1 and xmax 3. The short header is the same on every
                        // iteration, because shortdesc is fixed for the whole pass.
                        for (int i = 0; i < nbstages; i++)
                        {
                            if (loop == 0)
                            {
                                XYdataobj.xypts[i].x = ret[i];
                                XYdataobj.xmin = Math.Min(XYdataobj.xmin, ret[i]);
                                XYdataobj.xmax = Math.Max(XYdataobj.xmax, ret[i]);
                                XYdataobj.xshortheader = shortdesc;
                            }
                            else
                            { 
                                XYdataobj.xypts[i].y = ret[i];
                                XYdataobj.ymin = Math.Min(XYdataobj.ymin, ret[i]);
                                XYdataobj.ymax = Math.Max(XYdataobj.ymax, ret[i]);
                                XYdataobj.yshortheader = shortdesc;
                            }
                        }
                    }
                }                
            }
            // This runs on every path, including when da is null, so the legend always ends with
            // the two VAR lines. Their header text is empty when no data was gathered.
            XYdataobj.CurveNameInLegend += "\n     VAR. X : " + XYdataobj.xheader;
            XYdataobj.CurveNameInLegend += "\n     VAR. Y : " + XYdataobj.yheader;

            return XYdataobj;
        }

        /// <summary>
        /// Builds the profile of one result along a wall for stagereq. Each point is (value, Z), so
        /// x carries the result and y the elevation, and yheader is fixed to Z. Returns null if the
        /// stage is not in ds.StageList or the wall name cannot be resolved. Without da or wsel it
        /// returns a curve with headers and no points.
        /// </summary>
        public XYdata ByWall(DesignSection ds, DesignAssumption da, Stage stagereq, string result, string wsel, string source)
        {
            string shortdesc = string.Empty;
            string uom = string.Empty;
            // zUom starts with a space, so the y header reads "Z [", a space, the current length
            // unit label, then "]".
            string zUom = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            XYdata XYdataobj = new XYdata();

            XYdataobj.xypts = new List<XYpairs>();

            // This check comes before any header is built, so a stage from another design section
            // yields null rather than an empty curve.
            if (!ds.StageList.Contains(stagereq)) {
                return null;
            }
            XYdataobj.yheader = "Z [" + zUom + "]";
            XYdataobj.yshortheader = XYdataobj.yheader;
            // The null-conditional da?.Name turns a missing design assumption into an empty name.
            // String concatenation treats null as empty, so the legend still reads "DA <> - Stage
            // <…>".
            XYdataobj.CurveNameInLegend = "DA <" + da?.Name + "> - Stage <" + stagereq.Name + ">";

            if (da != null && wsel != string.Empty)
            {
                int wid = 0;
                try
                {
                    // GetWid throws for a name it cannot map to a wall. The message is shown here
                    // and the whole curve is dropped.
                    wid = GetWid(ds, wsel);
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                    return null;
                }
                
                this.CurveNameInLegend = " ";
                if (result != string.Empty)
                {
                    if (wid > 0)
                    {
                        List<ZValuePair> ret = new List<ZValuePair>();
                        // Result families are told apart by testing enum member names as
                        // substrings of result. Y names pick the Y displacement service and
                        // everything else in this family picks the Z service.
                        if (result.Contains(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.Y_SLAVE_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.Z_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.Z_SLAVE_DISPLACEMENT.ToString()))
                        {
                            ParatieDisplacementResultService displacementService = null;
                            if (result.Contains(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.Y_SLAVE_DISPLACEMENT.ToString()))
                                displacementService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(ds, da, ResultType.YDISPLACEMENT, true);
                            else
                                displacementService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(ds, da, ResultType.ZDISPLACEMENT, true);
                            if (displacementService != null)
                            {
                                uom = displacementService.GetDisplacementUom();

                                // The names Y_DISPLACEMENT and Z_DISPLACEMENT do not occur inside
                                // the SLAVE names, so slave results fall to
                                // GetDisplacementSlaveResult, which reads the same wall, stage and
                                // design assumption.
                                if (result.Contains(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.Z_DISPLACEMENT.ToString()))
                                    ret = displacementService.GetDisplacementResult(da.Id, wid, stagereq.Id);
                                else
                                    ret = displacementService.GetDisplacementSlaveResult(da.Id, wid, stagereq.Id);

                                if (ret != null)
                                {
                                    foreach (ZValuePair z in ret)
                                    {
                                        // XYpairs takes x first, so the displacement is on the
                                        // horizontal axis and Z on the vertical.
                                        XYdataobj.xypts.Add(new XYpairs(z.Value, z.Z));
                                    }
                                }
                                XYdataobj.xshortheader = result + " [" + uom + "] ";
                                XYdataobj.xheader = result + " [" + uom + "]" + "  for Wall <" + wsel + " (" + wid + ")";
                            }
                        }
                        else if (result.Contains(SoilResultsEnum.SIGMA_H.ToString()) || result.Contains(SoilResultsEnum.SIGMA_V.ToString()) || result.Contains(SoilResultsEnum.PORE.ToString()) || result.Contains(SoilResultsEnum.TAU.ToString()))
                        {
                            // For soil results, both sides of the wall are drawn as one closed
                            // outline. The right side is mirrored to negative x and the left side
                            // stays positive.
                            ParatieSoilResultService soilService = null;
                            soilService = ServiceLocator.AnalysisService.GetParatieSoilResultService(ds, da, true);
                            if (soilService != null)
                            {
                                uom = soilService.GetUom(ResultType.SOIL_SIGMAH);
                                Wall walreq = new Wall();
                                if (ds.WallLeft != null && ds.WallLeft.Id == wid)
                                    walreq = ds.WallLeft;
                                else if (ds.WallRight != null && ds.WallRight.Id == wid)
                                { 
                                    walreq = ds.WallRight;
                                }
                                // The factor starts at -1 for RIGHT and flips to +1 for LEFT.
                                // Worked example: right Z [0,-5] values [10,30] becomes reversed
                                // [(−5,30),(0,10)], giving (0,−5), (−30,−5), (−10,0). Left Z
                                // [0,−5] values [5,20] then gives (5,0), (20,−5) and the closing
                                // (0,−5). The line leaves the axis at the bottom, climbs the right
                                // side, crosses at the top and comes back down the left side.
                                double factor = -1;

                                List<Side> sides = new List<Side>();
                                sides.Add(Side.RIGHT);
                                sides.Add(Side.LEFT);

                                foreach (Side side in sides)
                                {
                                    if (result.Contains(SoilResultsEnum.SIGMA_H.ToString()))
                                    {
                                        uom = soilService.GetUom(ResultType.SOIL_SIGMAH);
                                        // Only one branch fills ret for each side, chosen by the
                                        // same substring order as the family test. uom is reread
                                        // from that branch, so the header shows the unit of the
                                        // quantity actually plotted.
                                        ret = soilService.GetResult(ResultType.SOIL_SIGMAH, wid, stagereq.Id, side, da.Id);
                                    }
                                    else if (result.Contains(SoilResultsEnum.SIGMA_V.ToString()))
                                    {
                                        uom = soilService.GetUom(ResultType.SOIL_SIGMAV);
                                        ret = soilService.GetResult(ResultType.SOIL_SIGMAV, wid, stagereq.Id, side, da.Id);
                                    }
                                    else if (result.Contains(SoilResultsEnum.PORE.ToString()))
                                    {
                                        uom = soilService.GetUom(ResultType.SOIL_PORE);
                                        ret = soilService.GetResult(ResultType.SOIL_PORE, wid, stagereq.Id, side, da.Id);
                                    }
                                    else if (result.Contains(SoilResultsEnum.TAU.ToString()))
                                    {
                                        uom = soilService.GetUom(ResultType.SOIL_ZTAU);
                                        ret = soilService.GetResult(ResultType.SOIL_ZTAU, wid, stagereq.Id, side, da.Id);
                                    }
                                    if (ret != null)
                                    {
                                        // The mirrored side is reversed so it is walked in the
                                        // opposite Z order, letting the two sides join end to end.
                                        // A leading zero point anchors the start on the axis
                                        // unless the first value is already zero.
                                        if (factor < 0)
                                        {
                                            ret.Reverse();
                                            if (ret[0].Value != 0)
                                                XYdataobj.xypts.Add(new XYpairs(0 , ret[0].Z));
                                        }
                                        foreach (ZValuePair z in ret)
                                        {
                                            XYdataobj.xypts.Add(new XYpairs(z.Value * factor, z.Z));
                                        }
                                        // On the unmirrored side the last point is pulled back to
                                        // x = 0 when its value is nonzero, which closes the
                                        // outline.
                                        if (factor > 0 && ret[ret.Count - 1].Value != 0)
                                            XYdataobj.xypts.Add(new XYpairs(0, ret[ret.Count - 1].Z));
                                    }
                                    // The flip runs whether or not the side returned data, so LEFT
                                    // is always drawn unmirrored even if RIGHT was empty.
                                    factor = -factor;
                                }
                                XYdataobj.xshortheader = result + " [" + uom + "] ";
                                XYdataobj.xheader = result + " [" + uom + "]" + "  for Soil on Wall <" + wsel + " (" + wid + ")";
                            }
                        }
                        else if (result.Contains(BeamResultsEnum.WALL_MOMENT.ToString()) || result.Contains(BeamResultsEnum.WALL_SHEAR.ToString()) || result.Contains(BeamResultsEnum.HOOP_FORCE.ToString()) || result.Contains(BeamResultsEnum.WALL_AXIAL.ToString()))
                        {
                            // Beam results are per wall element. The loop scans every element in
                            // the project, keeps those on wall wid (wid 0 would keep all), and
                            // takes the first one whose "Name (Id)" text appears in source, then
                            // stops.
                            IEnumerable<WallElement> collection = ServiceLocator.WallElementService.GetAllWallElementsInProject();
                            ParatieBeamResultService beamService = ServiceLocator.AnalysisService.GetParatieBeamResultService(ds, da, false);
                            foreach (WallElement walelreq in collection) {
                                if (wid == 0 || wid == walelreq.Wall.Id)
                                {
                                    if (source != null && source != string.Empty)
                                    {
                                        if (source.Contains(walelreq.Name.ToString() + " (" + walelreq.Id.ToString() + ")"))
                                        {
                                            if (result.Contains(BeamResultsEnum.WALL_MOMENT.ToString()))
                                            {
                                                uom = beamService.GetMomentUom();
                                                ret = beamService.GetResult(ResultType.BEAM_MOMENT, walelreq.Id, stagereq.Id, da.Id);
                                            }
                                            else if (result.Contains(BeamResultsEnum.WALL_SHEAR.ToString()))
                                            {
                                                uom = beamService.GetShearUom();
                                                ret = beamService.GetResult(ResultType.BEAM_SHEAR, walelreq.Id, stagereq.Id, da.Id);
                                            }
                                            else if (result.Contains(BeamResultsEnum.HOOP_FORCE.ToString()))
                                            {
                                                uom = beamService.GetHoopForceUom();
                                                ret = beamService.GetResult(ResultType.BEAM_HOOP_FORCE, walelreq.Id, stagereq.Id, da.Id);
                                            }
                                            else if (result.Contains(BeamResultsEnum.WALL_AXIAL.ToString()))
                                            {
                                                uom = beamService.GetAxialUom();
                                                ret = beamService.GetResult(ResultType.BEAM_AXIAL, walelreq.Id, stagereq.Id, da.Id);
                                            }
                                            if (ret != null)
                                            {
                                                // zi counts points from 1, so the first and last
                                                // points get a zero anchor when their value is
                                                // nonzero. Example: values [0,5,8] at Z [0,−2,−4]
                                                // give (0,0), (5,−2), (8,−4) and then (0,−4). The
                                                // first value is already 0, so no leading anchor is
                                                // added. The diagram then closes back to the axis.
                                                int zi = 1;
                                                foreach (ZValuePair z in ret)
                                                {
                                                    if (zi <= 1 && z.Value != 0) XYdataobj.xypts.Add(new XYpairs(0, z.Z));
                                                    XYdataobj.xypts.Add(new XYpairs(z.Value, z.Z));
                                                    if (zi >= ret.Count && z.Value != 0)
                                                        XYdataobj.xypts.Add(new XYpairs(0, z.Z));
                                                    zi++;
                                                }
                                            }
                                            XYdataobj.xshortheader = result + " [" + uom + "] ";
                                            XYdataobj.xheader = result + " [" + uom + "]" + "  for Beam <" + walelreq.Name.ToString() + " (" + walelreq.Id.ToString() + ")";
                                            break;
                                        }
                                    }
                                }
                            }
                        }               
                    }
                }
            }

            // The legend gets the long x header, which is empty when no branch ran.
            XYdataobj.CurveNameInLegend += XYdataobj.xheader;


            // The range is computed after all points exist, including the zero anchors, so any
            // anchored curve has an x range that reaches 0.
            foreach (XYpairs pt in XYdataobj.xypts)
            {
                XYdataobj.xmin = Math.Min(XYdataobj.xmin, pt.x);
                XYdataobj.xmax = Math.Max(XYdataobj.xmax, pt.x);
                XYdataobj.ymin = Math.Min(XYdataobj.ymin, pt.y);
                XYdataobj.ymax = Math.Max(XYdataobj.ymax, pt.y);
            }
            return XYdataobj;
        }

        /// <summary>
        /// Builds envelope curves for the current design section over the design-assumption/stage
        /// pairs held by the application service. Each side of the wall becomes its own curve, with
        /// no legend text. Only Y displacement and wall moment or shear are handled, and any other
        /// result gives an empty list. Null means empty input, missing envelope pairs, an
        /// unresolved wall or no beam source.
        /// </summary>
        public List<XYdata> EnvelopeByWall(string result, string wsel, string source)
        {
            if (result == string.Empty)
                return null;

            string shortdesc = string.Empty;
            string uom = string.Empty;
            string zUom = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            List<XYdata> retOut = new List<XYdata>();

            List<ZValuePair> ret = new List<ZValuePair>();

            List<Side> sides = new List<Side>();
            sides.Add(Side.RIGHT);
            sides.Add(Side.LEFT);

            DesignSection dsreq = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Each tuple holds a design assumption id (Item1) and a stage id (Item2). The whole
            // list is passed to the envelope update calls, so only those combinations take part.
            List<Tuple<int, int>> designAssumptionIdAndStageIdForEnvelope = ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope;
            if (designAssumptionIdAndStageIdForEnvelope == null || designAssumptionIdAndStageIdForEnvelope.Count == 0)
            {
                System.Windows.MessageBox.Show("Envelope data not defined.");
                return null;
            }
            List<int> dalist = new List<int>();

            if (designAssumptionIdAndStageIdForEnvelope != null)
            {
                // Collects the distinct design assumption ids in first-seen order to build the
                // services. For example, pairs (1,3), (1,4), (2,3) give dalist [1,2].
                foreach (Tuple<int, int> set in designAssumptionIdAndStageIdForEnvelope)
                {
                    DesignAssumption dareq = ServiceLocator.MainModelService.GetDesignAssumptionById(set.Item1);
                    if (!dalist.Contains(set.Item1)) dalist.Add(set.Item1);
                }
            }
            // A substring test, so any result name containing Y_DISPLACEMENT, such as a MAX_
            // variant, also takes this branch.
            if (result.Contains(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString()))
            {
                int wid = 0;
                // A wall name is required here: without it the method returns null rather than an
                // empty list.
                if (wsel != string.Empty)
                {
                    try
                    {
                        wid = GetWid(dsreq, wsel);
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                        return null;
                    }
                }
                else { 
                    return null;
                }

                ParatieDisplacementResultService displaceService =
                ServiceLocator.AnalysisService.GetParatieDisplacementResultServiceForEnvelope(dsreq, dalist, ResultType.YDISPLACEMENT, true);

                if (displaceService != null)
                {
                    uom = displaceService.GetDisplacementUom();

                    // The envelope is updated once, for this wall and the selected pairs, before
                    // either side is read. Both GetEnvelope calls below depend on that update.
                    displaceService.UpdateEnvelope(wid, designAssumptionIdAndStageIdForEnvelope);

                    // A side whose envelope is null adds no curve, so this branch yields zero, one
                    // or two curves.
                    foreach (Side side in sides)
                    {
                        ret = displaceService.GetEnvelope(side, wid);
                        if (ret != null)
                        {
                            XYdata XYdataobj = new XYdata();
                            XYdataobj.xypts = new List<XYpairs>();

                            XYdataobj.yheader = "Z [" + zUom + "]";
                            XYdataobj.yshortheader = XYdataobj.yheader;
                            XYdataobj.CurveNameInLegend = string.Empty;


                            foreach (ZValuePair z in ret)
                            {
                                XYdataobj.xypts.Add(new XYpairs(z.Value, z.Z));
                            }
                            XYdataobj.xshortheader = result + " [" + uom + "] ";
                            XYdataobj.xheader = result + " [" + uom + "]  for Wall <" + wsel + " (" + wid + ")>";
                            retOut.Add(XYdataobj);
                        }
                    }
                }
            }
            else if (result.Contains(BeamResultsEnum.WALL_MOMENT.ToString()) || result.Contains(BeamResultsEnum.WALL_SHEAR.ToString()))
                {
                    // Beam envelopes are per element, so without a source naming one there is
                    // nothing to select.
                    if (source == string.Empty)
                        return null;

                    ParatieBeamResultService beamService = ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(dsreq, dalist, true);

                    if (beamService != null)
                    {
                        IEnumerable<WallElement> collection = ServiceLocator.WallElementService.GetAllWallElementsInProject();
                        foreach (WallElement walelreq in collection)
                        {
                            if (source != null && source != string.Empty)
                            {
                                // Only the first element whose "Name (Id)" occurs in source is
                                // used. Both of its side curves are built and the loop ends at the
                                // break below.
                                if (source.Contains(walelreq.Name.ToString() + " (" + walelreq.Id.ToString() + ")"))
                                {
                                    foreach (Side sd in sides)
                                    {
                                        XYdata XYdataobj = new XYdata();
                                        XYdataobj.xypts = new List<XYpairs>();
                                        XYdataobj.yheader = "Z [" + zUom + "]";
                                        XYdataobj.yshortheader = XYdataobj.yheader;
                                        XYdataobj.CurveNameInLegend = string.Empty;

                                        if (result.Contains(BeamResultsEnum.WALL_MOMENT.ToString()))
                                        {
                                            uom = beamService.GetMomentUom();

                                            // The sides list is RIGHT then LEFT, so updating on
                                            // RIGHT runs the update once before both reads.
                                            // Reordering the sides would read LEFT before the
                                            // update.
                                            if (sd == Side.RIGHT)
                                                beamService.UpdateMomentEnvelope(walelreq.Id, designAssumptionIdAndStageIdForEnvelope);
                                            ret = beamService.GetEnvelope(sd, ResultType.BEAM_MOMENT, walelreq.Id);
                                        }
                                        else
                                        {
                                            uom = beamService.GetShearUom();

                                            if (sd == Side.RIGHT)
                                                beamService.UpdateShearEnvelope(walelreq.Id, designAssumptionIdAndStageIdForEnvelope);
                                            ret = beamService.GetEnvelope(sd,ResultType.BEAM_SHEAR,walelreq.Id);
                                        }
                                        // Unlike the displacement branch, a null envelope still
                                        // adds a curve, with headers and no points.
                                        if (ret != null)
                                        {
                                            foreach (ZValuePair z in ret)
                                            {
                                                // The right envelope is negated so the two sides
                                                // plot on opposite sides of the axis. For example, a
                                                // right value of 120 at Z = −3 becomes (−120, −3).
                                                if (sd == Side.RIGHT)
                                                    XYdataobj.xypts.Add(new XYpairs(-z.Value, z.Z));
                                                else
                                                    XYdataobj.xypts.Add(new XYpairs(z.Value, z.Z));
                                            }
                                        }
                                        XYdataobj.xshortheader = result + " [" + uom + "] ";
                                        XYdataobj.xheader = result + " [" + uom + "]  for Beam <" + walelreq.Name.ToString() + " (" + walelreq.Id.ToString() + ")>";
                                        retOut.Add(XYdataobj);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            // Each curve gets its own range from its own points. A curve with no points keeps the
            // constructor sentinels.
            foreach (XYdata xydataobj in retOut)
            {
                foreach (XYpairs pt in xydataobj.xypts)
                {
                    xydataobj.xmin = Math.Min(xydataobj.xmin, pt.x);
                    xydataobj.xmax = Math.Max(xydataobj.xmax, pt.x);
                    xydataobj.ymin = Math.Min(xydataobj.ymin, pt.y);
                    xydataobj.ymax = Math.Max(xydataobj.ymax, pt.y);
                }
            }

            return retOut;
        }

        /// <summary>
        /// Appends one value per stage, in ds.StageList order, to the caller's ret and returns the
        /// long header, with the short header in shortdesc. The result family is found by substring
        /// tests. At-Z values are interpolated at Z along the wall's Z table, and MAX_ values scan
        /// the whole table. Returns null if the wall name fails and "Error" if a soil side is
        /// missing, in both cases before adding values.
        /// </summary>
        private string CompileValuesByStages(DesignSection ds, DesignAssumption da, string result, string wsel, string source, PhysicalLength Z, List<double> ret, out string shortdesc)
        {
            shortdesc = string.Empty;
            string longdesc = string.Empty;

            string uom = string.Empty;
            string zUom = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

            // An empty wsel gives wid 0. The element and support loops below read 0 as "any wall".
            int wid = 0;
            try
            {
                wid = GetWid(ds, wsel);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
                return null;
            }

            // The Length check keeps Substring(0, 5) from throwing on short strings. Values are
            // 1-based positions in StageList: three stages give 1, 2, 3.
            if (result.Length >= 5 && result.Substring(0, 5).Contains(GlobalItemsEnum.STAGE.ToString())) {
                for (int loop = 0; loop < ds.StageList.Count; loop++)
                {
                    ret.Add(loop + 1); //var x=stage id
                }
                longdesc = GlobalItemsEnum.STAGE.ToString();
                shortdesc = longdesc;
            }
            else if (true) { 
                if (result.Contains(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.Y_SLAVE_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.MAX_Y_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.MAX_Y_SLAVE_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.Z_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.Z_SLAVE_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.MAX_Z_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.MAX_Z_SLAVE_DISPLACEMENT.ToString()))
                {
                    // MAX_Y_DISPLACEMENT contains Y_DISPLACEMENT, and the same holds for the other
                    // MAX_ names. The master/slave test further down therefore also matches them,
                    // sending MAX_Y_DISPLACEMENT to the master table and MAX_Y_SLAVE_DISPLACEMENT
                    // to the slave table.
                    bool maximum = (result.Contains(NodaldisplacementsEnum.MAX_Y_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.MAX_Y_SLAVE_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.MAX_Z_DISPLACEMENT.ToString()) || result.Contains(NodaldisplacementsEnum.MAX_Z_SLAVE_DISPLACEMENT.ToString()));
                    // An at-Z value needs both a depth and a resolved wall. A maximum needs
                    // neither a depth nor a positive wid here.
                    bool atZ = Z != null && Z.Value != null && wid > 0;
                    if (atZ || maximum)
                    {
                        ParatieDisplacementResultService displacementService = null;
                        if (result.Contains(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString()) ||
                            result.Contains(NodaldisplacementsEnum.Y_SLAVE_DISPLACEMENT.ToString()) ||
                            result.Contains(NodaldisplacementsEnum.MAX_Y_DISPLACEMENT.ToString()) ||
                            result.Contains(NodaldisplacementsEnum.MAX_Y_SLAVE_DISPLACEMENT.ToString()))
                        {
                            displacementService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(ds, da, ResultType.YDISPLACEMENT, true);
                        }
                        else
                        {
                            displacementService = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(ds, da, ResultType.ZDISPLACEMENT, true);
                        }
                        if (displacementService != null)
                        {
                            uom = displacementService.GetDisplacementUom();

                            foreach (Stage stage in ds.StageList)
                            {
                                List<ZValuePair> ztb = new List<ZValuePair>();
                                if (result.Contains(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString()) ||
                                    result.Contains(NodaldisplacementsEnum.Z_DISPLACEMENT.ToString()))
                                {
                                    ztb = displacementService.GetDisplacementResult(da.Id, wid, stage.Id);
                                }
                                else
                                {
                                    ztb = displacementService.GetDisplacementSlaveResult(da.Id, wid, stage.Id);
                                }

                                // Only stages with a non-null table add a value. If any stage is
                                // missing, the count check in Bystages rejects the whole curve.
                                if (ztb != null)
                                {

                                    double value = 0;
                                    if (maximum)
                                    {
                                        // Keeps the signed value with the largest magnitude. NaN
                                        // as the seed makes the first value win the first
                                        // comparison. Example: [−3, 2] gives −3.
                                        double displmax = double.NaN;
                                        foreach (ZValuePair z in ztb)
                                        {
                                            if (Double.IsNaN(displmax) || Math.Abs(displmax) < Math.Abs(z.Value))
                                                displmax = z.Value;
                                        }
                                        value = displmax;
                                    }
                                    else
                                    {
                                        // Interpolate returns 0 for an empty table or a Z outside
                                        // the table's range, so those stages plot as 0.
                                        value = Interpolate((double)Z.Value, ztb);
                                    }
                                    ret.Add(value);
                                }
                            }
                        }
                        shortdesc = result + " [" + uom + "]";
                        longdesc = shortdesc + " for Wall <" + wsel + " (" + wid + ")";
                        // Only at-Z values get the depth, rounded to 3 decimals, in the long
                        // header. Math.Round uses banker's rounding at exact midpoints.
                        if (!maximum)
                        {
                            longdesc = longdesc + "> Z=" + (Math.Round((double)Z.Value, 3)) + (zUom);
                        }
                    }
                    else
                    {
                        // Without a depth or a maximum, each stage gets 0 so the count still
                        // matches. The headers stay empty.
                        foreach (Stage stage in ds.StageList)
                            ret.Add(0);
                    }
                }
                else if (result.Contains(SoilResultsEnum.SIGMA_H.ToString()) || result.Contains(SoilResultsEnum.SIGMA_V.ToString()) || result.Contains(SoilResultsEnum.PORE.ToString()) || result.Contains(SoilResultsEnum.TAU.ToString()))
                {
                    // Soil values are always read at a depth on a resolved wall. Otherwise each
                    // stage gets 0.
                    if (Z != null && Z.Value != null && wid > 0)
                    {
                        ParatieSoilResultService soilService = null;
                        soilService = ServiceLocator.AnalysisService.GetParatieSoilResultService(ds, da, true);
                        if (soilService != null)
                        {
                            double factor = 1;
                            uom = soilService.GetUom(ResultType.SOIL_SIGMAH);
                            Wall walreq = new Wall();
                            if (ds.WallLeft != null && ds.WallLeft.Id == wid)
                                walreq = ds.WallLeft;
                            else if (ds.WallRight != null && ds.WallRight.Id == wid)
                            {
                                walreq = ds.WallRight;
                            }
                            // source must name the uphill or downhill side. Otherwise the user
                            // sees the text and "Error" comes back with no values, which the
                            // Bystages count check then rejects.
                            if (!source.ToString().Contains(SoilResultsSourceEnum.UPHILL.ToString()) && !source.ToString().Contains(SoilResultsSourceEnum.DOWNHILL.ToString()))
                            {
                                System.Windows.MessageBox.Show("UNDEFINED SIDE " + source.ToString());
                                return "Error";
                            }
                            // The wall's ExitCosine sign maps uphill/downhill onto RIGHT/LEFT.
                            // Uphill gives RIGHT when the cosine is positive and LEFT otherwise,
                            // and downhill gives the reverse. For example, a cosine of −1 with
                            // DOWNHILL reads the RIGHT side. A cosine of exactly 0 counts as not
                            // positive.
                            factor = (double)walreq.ExitCosine.Value;

                            Side sd = Side.RIGHT;
                            sd = source.ToString().Contains(SoilResultsSourceEnum.UPHILL.ToString())
                                ? (factor > 0 ? Side.RIGHT : Side.LEFT)
                                : (factor > 0 ? Side.LEFT : Side.RIGHT);

                            foreach (Stage stage in ds.StageList)
                            {
                                List<ZValuePair> ztb = new List<ZValuePair>();

                                if (result.Contains(SoilResultsEnum.SIGMA_H.ToString()))
                                {
                                    uom = soilService.GetUom(ResultType.SOIL_SIGMAH);
                                    ztb = soilService.GetResult(ResultType.SOIL_SIGMAH, wid, stage.Id, sd, da.Id);
                                }
                                else if (result.Contains(SoilResultsEnum.SIGMA_V.ToString()))
                                {
                                    uom = soilService.GetUom(ResultType.SOIL_SIGMAV);
                                    ztb = soilService.GetResult(ResultType.SOIL_SIGMAV, wid, stage.Id, sd, da.Id);
                                }
                                else if (result.Contains(SoilResultsEnum.PORE.ToString()))
                                {
                                    uom = soilService.GetUom(ResultType.SOIL_PORE);
                                    ztb = soilService.GetResult(ResultType.SOIL_PORE, wid, stage.Id, sd, da.Id);
                                }
                                else if (result.Contains(SoilResultsEnum.TAU.ToString()))
                                {
                                    uom = soilService.GetUom(ResultType.SOIL_ZTAU);
                                    ztb = soilService.GetResult(ResultType.SOIL_ZTAU, wid, stage.Id, sd, da.Id);
                                }

                                if (ztb != null)
                                {
                                    double value = Interpolate((double)Z.Value, ztb);

                                    // The plotted value is the chosen result itself, interpolated
                                    // at Z, as the plot along the wall shows it: the stresses are
                                    // already effective, so no pore pressure is taken off.
                                    ret.Add(value);
                                }
                            }
                        }
                        shortdesc = result + " [" + uom + "]";
                        longdesc = result + " [" + uom + "]" + "  Soil at " + source.ToString() + " Wall <" + wsel + " (" + wid + ")> Z=" + (Math.Round((double)Z.Value, 3)) + (zUom);

                    }
                    else
                    {
                        foreach (Stage stage in ds.StageList)
                            ret.Add(0);
                    }
                }
                else if (result.Contains(SoilResultsEnum.THRUST_RATIO.ToString()))
                {

                    // The thrust ratio is dimensionless, so the unit label is a fixed placeholder
                    // rather than one read from a service.
                    string thruUom = "--";
                    ParatieThrustResultService thrustService = ServiceLocator.AnalysisService.GetParatieThrustSummaryResultService(ds, da, false);
                    if (thrustService != null)
                    {
                        Wall walreq = new Wall();
                        if (ds.WallLeft != null && ds.WallLeft.Id == wid)
                            walreq = ds.WallLeft;
                        else if (ds.WallRight != null && ds.WallRight.Id == wid)
                        {
                            walreq = ds.WallRight;
                        }
                        // Each stage adds exactly one value, even when every side is skipped,
                        // because MinRatio starts at 0.
                        foreach (Stage stage in ds.StageList)
                        {
                            double MinRatio = 0;
                            List<Side> sides = new List<Side>();
                            sides.Add(Side.RIGHT);
                            sides.Add(Side.LEFT);
                            foreach (Side side in sides)
                            {
                                double trueEffiThrust = thrustService.GetTrueEffectiveThrust(walreq.Id, stage.Id, side, da.Id);
                                double porePre = thrustService.GetPorePressureThrust(walreq.Id, stage.Id, side, da.Id); ;
                                double trueTotThrust = thrustService.GetTrueTotalThrust(walreq.Id, stage.Id, side, da.Id);
                                double allowThrustMin = thrustService.GetMinimumAllowableThrust(walreq.Id, stage.Id, side, da.Id);
                                double allowThrustMax = thrustService.GetMaximumAllowableThrust(walreq.Id, stage.Id, side, da.Id);

                                // Keeps the larger of the two sides' effective thrust over maximum
                                // allowable thrust, and skips a side whose allowable maximum is 0
                                // to avoid dividing by zero. Example: right 50/100 = 0.5 and left
                                // 30/40 = 0.75 give 0.75. A negative ratio never beats the
                                // starting 0.
                                MinRatio = allowThrustMax != 0 ? Math.Max(MinRatio,  trueEffiThrust/allowThrustMax) : MinRatio;
                            }

                            ret.Add(MinRatio);
                        }
                    }
                    shortdesc = result + " [" + thruUom + "]";
                    longdesc = shortdesc + " Wall <" + wsel + " (" + wid + ")";
                }
                else if (result.Contains(BeamResultsEnum.WALL_MOMENT.ToString()) || result.Contains(BeamResultsEnum.WALL_SHEAR.ToString()) || result.Contains(BeamResultsEnum.HOOP_FORCE.ToString()) || result.Contains(BeamResultsEnum.MAX_WALL_MOMENT.ToString()) || result.Contains(BeamResultsEnum.WALL_AXIAL.ToString()) || result.Contains(BeamResultsEnum.MAX_WALL_AXIAL.ToString()) || result.Contains(BeamResultsEnum.MAX_WALL_SHEAR.ToString()) || result.Contains(BeamResultsEnum.MAX_HOOP_FORCE.ToString()))
                {
                // As with displacements, each MAX_ name contains its plain name, so the unit and
                // table choices below, which test only the plain names, also serve the MAX_
                // variants.
                bool maximum = (result.Contains(BeamResultsEnum.MAX_WALL_MOMENT.ToString())
                    || result.Contains(BeamResultsEnum.MAX_WALL_SHEAR.ToString())
                    || result.Contains(BeamResultsEnum.MAX_HOOP_FORCE.ToString())
                    || result.Contains(BeamResultsEnum.MAX_WALL_AXIAL.ToString()));
                // Unlike the displacement branch, wid is not required. With no wall name, elements
                // on any wall can match the source.
                bool atZ = Z != null && Z.Value != null;
                if (atZ || maximum)
                {
                    IEnumerable<WallElement> collection = ServiceLocator.WallElementService.GetAllWallElementsInProject();
                    ParatieBeamResultService beamservice = ServiceLocator.AnalysisService.GetParatieBeamResultService(ds, da, false);
                    foreach (WallElement walelreq in collection)
                    {
                        if (wid == 0 || wid == walelreq.Wall.Id)
                        {
                            // Source is replaced by an empty string so Contains does not throw. An
                            // empty source matches no element, so ret stays empty.
                            if (source == null)
                                source = "";

                            if (source.Contains(walelreq.Name.ToString() + " (" + walelreq.Id.ToString() + ")"))
                            {
                                // The element spans Z from ZMin up to Z. zval falls back to 0 when
                                // no depth is given, which only matters in maximum mode, where the
                                // range test is bypassed.
                                double zmin = (double)walelreq.ZMin.Value;
                                double zmax = (double)walelreq.Z.Value;
                                double zval = Z != null && Z.Value != null ? (double)Z.Value : 0;

                                string TheUom = "";
                                if (result.Contains(BeamResultsEnum.WALL_MOMENT.ToString()))
                                    TheUom = beamservice.GetMomentUom();
                                else if (result.Contains(BeamResultsEnum.WALL_SHEAR.ToString()))
                                    TheUom = beamservice.GetShearUom();
                                else if (result.Contains(BeamResultsEnum.HOOP_FORCE.ToString()))
                                    TheUom = beamservice.GetHoopForceUom();
                                else if (result.Contains(BeamResultsEnum.WALL_AXIAL.ToString()))
                                    TheUom = beamservice.GetAxialUom();

                                // A depth outside the element gives 0 for every stage. For
                                // example, an element from −10 to 0 with Z = −12 yields all zeros
                                // but still gets its headers.
                                if ((zval >= zmin && zval <= zmax) || maximum)
                                {
                                    foreach (Stage stage in ds.StageList)
                                    {
                                        List<ZValuePair> ztb = new List<ZValuePair>();
                                        if (result.Contains(BeamResultsEnum.WALL_MOMENT.ToString()))
                                        {
                                            ztb = beamservice.GetResult(ResultType.BEAM_MOMENT, walelreq.Id, stage.Id, da.Id);
                                        }
                                        else if (result.Contains(BeamResultsEnum.WALL_SHEAR.ToString()))
                                        {
                                            ztb = beamservice.GetResult(ResultType.BEAM_SHEAR, walelreq.Id, stage.Id, da.Id);
                                        }
                                        else if (result.Contains(BeamResultsEnum.HOOP_FORCE.ToString()))
                                        {
                                            ztb = beamservice.GetResult(ResultType.BEAM_HOOP_FORCE, walelreq.Id, stage.Id, da.Id);
                                        }
                                        else if (result.Contains(BeamResultsEnum.WALL_AXIAL.ToString()))
                                        {
                                            ztb = beamservice.GetResult(ResultType.BEAM_AXIAL, walelreq.Id, stage.Id, da.Id);
                                        }
                                        // A stage with no table for this element adds 0, so
                                        // ret keeps one value per stage.
                                        double value = 0;
                                        if (ztb != null && maximum)
                                        {
                                            // Unlike the displacement maximum, this keeps the
                                            // absolute value. For example, [−7, 4] gives 7 with
                                            // the sign dropped.
                                            double retmax = double.MinValue;
                                            foreach (ZValuePair z in ztb)
                                            {
                                                retmax = Math.Max(retmax, Math.Abs(z.Value));
                                            }
                                            value = retmax;
                                        }
                                        else if (ztb != null)
                                            value = Interpolate((double)Z.Value, ztb);
                                        ret.Add(value);
                                    }
                                }
                                else
                                {
                                    foreach (Stage stage in ds.StageList)
                                    {
                                        ret.Add(0);
                                    }
                                }

                                shortdesc = result + " [" + TheUom + "]";
                                longdesc = shortdesc + " for Beam <" + walelreq.Name.ToString() + " (" + walelreq.Id.ToString() + ")>";

                                // The loop ends at the first matching element in both modes. Only
                                // the at-Z mode adds the depth to the long header.
                                if (maximum)
                                    break;
                                else
                                {                                    
                                    longdesc = longdesc + " Z=" + (Math.Round((double)Z.Value, 3)) + (zUom);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
                else if (result.Contains(SupportResultsEnum.SUPPORT_FORCE.ToString()) || result.Contains(SupportResultsEnum.SUPPORT_MOMENT.ToString()))
                {

                // The support type is chosen by a text prefix in source. Within that type, the
                // element is the first whose "Name (Id)" occurs in source and that sits on wall
                // wid (or on any wall when wid is 0).
                if (source.Contains("Tieback :")) //Tieback
                    {
                        IEnumerable<TieBack> collection = ServiceLocator.TieBackService.GetAllTieBacksInProject();
                        foreach (TieBack tiebach in collection)
                        {
                            if (wid == 0 || wid == tiebach.Wall.Id)
                            {
                                if (source.Contains(tiebach.Name.ToString() + " (" + tiebach.Id.ToString() + ")"))
                                {
                                    string TbUom = "";
                                    foreach (Stage stage in ds.StageList)
                                    {
                                        // A result service is requested for each stage, because
                                        // the stage is one of its arguments.
                                        ParatieWireResultService WireService = ServiceLocator.AnalysisService.GetParatieWireResultService(stage, ds, da, tiebach, false);

                                        Entry entry = WireService.GetWireResult(tiebach.Wall.Id, da.Id, stage.Id, tiebach.Id);
                                        if (entry != null)
                                        {
                                            TbUom = WireService.GetWireUom();
                                            // The stored force is text and is parsed with
                                            // Conversion.StringToDouble. A stage with no entry
                                            // adds 0, so each stage contributes one value. The
                                            // unit comes from the last stage that had an entry and
                                            // stays empty if none did.
                                            ret.Add(Conversion.StringToDouble(entry.Force));
                                        }
                                        else
                                            ret.Add(0);
                                    }
                                    shortdesc = result + " [" + TbUom + "]";
                                    longdesc = result + " [" + TbUom + "]" + "  for Tieback <" + tiebach.Name.ToString() + " (" + tiebach.Id.ToString() + ")> Z=" + (Math.Round((double)tiebach.Z.Value, 3)) + (zUom);
                                    break;
                                }
                            }
                        }
                    }
                    else if (source.Contains("Raker :")) //Raker
                    {
                        IEnumerable<Raker> collection = ServiceLocator.RakerService.GetAllRakersInProject();
                        foreach (Raker tb in collection)
                        {
                            if (wid == 0 || wid == tb.Wall.Id)
                            {
                                if (source.Contains(tb.Name.ToString() + " (" + tb.Id.ToString() + ")"))
                                {
                                    string TbUom = "";
                                    foreach (Stage stage in ds.StageList)
                                    {
                                        // Rakers follow the tieback pattern, with the
                                        // element-plastic service in place of the wire service.
                                        ParatieElplResultService elplService = ServiceLocator.AnalysisService.GetParatieElplResultService(stage, ds, da, tb, false);
                                        Entry entry = elplService.GetElplResult(tb.Wall.Id, da.Id, stage.Id, tb.Id);
                                        if (entry != null)
                                        {
                                            TbUom = elplService.GetElplUom();
                                            ret.Add(Conversion.StringToDouble(entry.Force));
                                        }
                                        else
                                            ret.Add(0);
                                    }
                                    shortdesc = result + " [" + TbUom + "]";
                                    longdesc = result + " [" + TbUom + "]" + "  for Raker <" + tb.Name.ToString() + " (" + tb.Id.ToString() + ")> Z=" + (Math.Round((double)tb.Z.Value, 3)) + (zUom);
                                    break;
                                }
                            }
                        }
                    }
                    else if (source.Contains("Spring :")) //Spring
                    {
                        IEnumerable<Spring> collection = ServiceLocator.SpringService.GetAllSpringsInProject();
                        foreach (Spring spring in collection)
                        {
                            if (wid == 0 || wid == spring.Wall.Id)
                            {
                                if (source.Contains(spring.Name.ToString() + " (" + spring.Id.ToString() + ")"))
                                {
                                    string smUom = "";
                                    foreach (Stage stage in ds.StageList)
                                    {
                                        ParatieCelaResultService celaService = ServiceLocator.AnalysisService.GetParatieCelaResultService(stage, ds, da, spring, false);
                                        Entry entry = celaService.GetCelaResult(spring.Wall.Id, da.Id, stage.Id, spring.Id);
                                        if (entry != null)
                                        {
                                            // A spring entry carries both a moment and a force.
                                            // The result name decides which one is plotted and
                                            // which unit label is read.
                                            if (result.Contains(SupportResultsEnum.SUPPORT_MOMENT.ToString()))
                                            {
                                                ret.Add(Conversion.StringToDouble(entry.Moment));
                                                smUom = celaService.GetCelaMomentUom();
                                            }
                                            else
                                            {
                                                ret.Add(Conversion.StringToDouble(entry.Force));
                                                smUom = celaService.GetCelaForceUom();
                                            }
                                        }
                                        else
                                            ret.Add(0);
                                    }
                                    shortdesc = result + " [" + smUom + "]";
                                    longdesc = result + " [" + smUom + "]" + "  for Spring <" + spring.Name.ToString() + " (" + spring.Id.ToString() + ")> Z=" + (Math.Round((double)spring.Z.Value, 3)) + (zUom);
                                    break;
                                }
                            }
                        }
                    }
                    else if (source.Contains("Fixed support :")) //Fixed Support
                    {
                        IEnumerable<FixedSupport> collection = ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject();
                        foreach (FixedSupport fs in collection)
                        {
                            if (wid == 0 || wid == fs.Wall.Id)
                            {
                                if (source.Contains(fs.Name.ToString() + " (" + fs.Id.ToString() + ")"))
                                {
                                    string fsUom = "";
                                    foreach (Stage stage in ds.StageList)
                                    {
                                        // Fixed supports are read through the same wire result
                                        // service as tiebacks, keyed by the support's wall, design
                                        // assumption, stage and id.
                                        ParatieWireResultService WireService = ServiceLocator.AnalysisService.GetParatieWireResultService(stage, ds, da, fs, false);

                                        Entry entry = WireService.GetWireResult(fs.Wall.Id, da.Id, stage.Id, fs.Id);
                                        if (entry != null)
                                        {
                                            fsUom = WireService.GetWireUom();
                                            ret.Add(Conversion.StringToDouble(entry.Force));
                                        }
                                        else
                                            ret.Add(0);
                                    }
                                    shortdesc = result + " [" + fsUom + "]";
                                    longdesc = result + " [" + fsUom + "]" + "  for Fixed Support <" + fs.Name.ToString() + " (" + fs.Id.ToString() + ")> Z=" + (Math.Round((double)fs.Z.Value, 3)) + (zUom);
                                    break;
                                }
                            }
                        }
                    }

                    else if (source.Contains("Ring :")) //Ring
                    {
                        IEnumerable<AnnularRing> collection = ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject();
                        foreach (AnnularRing ring in collection)
                        {
                            if (wid == 0 || wid == ring.Wall.Id)
                            {
                                if (source.Contains(ring.Name + " (" + ring.Id.ToString() + ")"))
                                {
                                    string agrUom = "";
                                    foreach (Stage stage in ds.StageList)
                                    {
                                        // Rings follow the same pattern, taking the force and unit
                                        // from the annular ring service.
                                        ParatieAnnularRingResultService ringService = ServiceLocator.AnalysisService.GetParatieAnnularRingResultService(stage, ds, da, ring, false);

                                        Entry entry = ringService.GetAnnularRingResult(ring.Wall.Id, da.Id, stage.Id, ring.Id);
                                        if (entry != null)
                                        {
                                            agrUom = ringService.GetAnnularRingForceUom();
                                            ret.Add(Conversion.StringToDouble(entry.Force));
                                        }
                                        else
                                            ret.Add(0);
                                    }
                                    shortdesc = result + " [" + agrUom + "]";
                                    longdesc = result + " [" + agrUom + "]  for Ring <" + ring.Name + " (" + ring.Id.ToString() + ")> Z=" + Math.Round((double)ring.Z.Value, 3) + (zUom);
                                    break;
                                }
                            }
                        }

                    }
                }
                else if (result.Contains(TrussSlabResultsEnum.STRUT_FORCE.ToString()) || result.Contains(TrussSlabResultsEnum.SLAB_MOMENT.ToString()))
                {
                    // Struts are searched first across the whole project, without a wall filter.
                    // Slabs are searched only when no strut name matched source.
                    bool doneStrut = false;
                    foreach (Strut truss in ServiceLocator.StrutService.GetAllStrutsInProject())
                    {
                        if (source.Contains(truss.Name.ToString() + " (" + truss.Id.ToString() + ")"))
                        {
                            string TbUom = "";
                            foreach (Stage stage in ds.StageList)
                            {
                                ParatieTrussResultService trussService = ServiceLocator.AnalysisService.GetParatieTrussResultService(stage, ds, da, truss, false);
                                Entry entry = trussService.GetTrussResult(truss.Wall.Id, da.Id, stage.Id, truss.Id);
                                if (entry != null)
                                {
                                    TbUom = trussService.GetTrusUom();
                                    ret.Add(Conversion.StringToDouble(entry.Force));
                                }
                                else
                                    ret.Add(0);
                            }
                            shortdesc = result + " [" + TbUom + "]";
                            longdesc = result + " [" + TbUom + "]" + "  for Ring <" + truss.Name.ToString() + " (" + truss.Id.ToString() + ")> Z=" + (Math.Round((double)truss.Z.Value, 3)) + (zUom); ;
                            doneStrut = true;
                            break;
                        }
                    }
                    if (!doneStrut)
                    {
                        foreach (Slab slab in ServiceLocator.SlabService.GetAllSlabsInProject())
                        {
                            string TbUom = "";
                            if (source.Contains(slab.Name.ToString() + " (" + slab.Id.ToString() + ")"))
                            {
                                foreach (Stage stage in ds.StageList)
                                {

                                    ParatieSlabResultService slabService = ServiceLocator.AnalysisService.GetParatieSlabResultService(stage, ds, da, slab, false);

                                    // For a slab, STRUT_FORCE plots the axial entry and
                                    // SLAB_MOMENT plots the Value of the pair returned by
                                    // GetMomentMax. A stage without data adds 0 in both cases.
                                    if (result.Contains(TrussSlabResultsEnum.STRUT_FORCE.ToString()))
                                    {
                                        Entry entry = slabService.GetAxialResult(stage.Id, da.Id, slab.Id);
                                        if (entry != null)
                                        {
                                            TbUom = slabService.GetAxialUom();
                                            ret.Add(Conversion.StringToDouble(entry.Axial));
                                        }
                                        else
                                            ret.Add(0);
                                    }
                                    else
                                    {
                                        
                                        XValuePair ztb = slabService.GetMomentMax(stage, da.Id, slab.Id);

                                        if (ztb != null)
                                        {
                                            TbUom = slabService.GetMomentUom();
                                            ret.Add(ztb.Value);
                                        }
                                        else
                                            ret.Add(0);   
                                    }
                                }
                                shortdesc = result + " [" + TbUom + "]";
                                longdesc = result + " [" + TbUom + "]" + "  for Slab <" + slab.Name.ToString() + " (" + slab.Id.ToString() + ")> Z=" + (Math.Round((double)slab.Z.Value, 3)) + (zUom); ;
                                break;
                            }
                        }
                    }
                }
            }

            // longdesc stays empty when no family or element matched. In that case ret may also be
            // empty, which Bystages then reports as a stage-count mismatch.
            return longdesc;
        }

        /// <summary>
        /// Maps a wall name to its id. Null or empty returns 0, which callers read as "no wall
        /// filter". Callers catch the InvalidOperationException this throws and show its message.
        /// </summary>
        private int GetWid(DesignSection ds, string wsel = null)
        {
            int wid = 0;
            // Only the left wall's name is compared. Any other non-empty name resolves to the
            // right wall's id.
            if (wsel != null && wsel != string.Empty)
            {
                if (ds.WallLeft.Name == wsel)
                {
                    wid = ds.WallLeft != null ? ds.WallLeft.Id : 0;
                }
                else
                    wid = ds.WallRight != null ? ds.WallRight.Id : 0;

                // A resolved id of 0 means no wall was found, so a named but unresolved wall is
                // never confused with "no wall".
                if (wid == 0)
                    throw new InvalidOperationException("Illegal Wall");
            }
            return wid;
        }


        /// <summary>
        /// Linearly interpolates a result table at elevation z. Tables may run with Z ascending or
        /// descending. Returns 0 for an empty table or a z outside the table's span, so there is no
        /// extrapolation.
        /// </summary>
        private double Interpolate(double z, List<ZValuePair> tb)
        {
            if (tb.Count <= 0)
                return 0;

            // This range check returns early, so it comes before the flag below is set: a
            // reversed table with z out of range leaves ZValuePair.reverse untouched.
            if (z < Math.Min(tb[0].Z,tb[tb.Count-1].Z) ||
                z > Math.Max(tb[0].Z, tb[tb.Count-1].Z))
                return 0;

            bool reversed = false;

            // A table whose first Z is above its last is descending. The static ZValuePair.reverse
            // flag is raised only while the search runs, and cleared right after, so it is back to
            // false for any later comparison elsewhere.
            if (tb[0].Z > tb[tb.Count - 1].Z)
            {
                ZValuePair.reverse = true;
                reversed = true;
            }

            ZValuePair tospot = new ZValuePair(z,0);

            // BinarySearch returns the index of an exact match, or otherwise the bitwise
            // complement of the index of the first element ordered after the key.
            int foundpt = tb.BinarySearch(tospot); //look for the point before z

            if (reversed)
            {
                ZValuePair.reverse = false;
                reversed = false;
            }
           
            double ret;
            if (foundpt >= 0)
                ret = tb[foundpt].Value;
            else {
                // Turns the complement into the index of the point just before z. Example,
                // ascending table Z [−4,−2,0] with values [8,5,0] and z = −3: the search gives ~1
                // and foundpt becomes 0. Then ret = 8 + (−3 − −4)·(5 − 8)/(−2 − −4) = 8 − 1.5 =
                // 6.5. The range check above keeps foundpt from going below 0.
                foundpt = ~foundpt  - 1;

                ret = tb[foundpt].Value;

                // The last point has no successor to interpolate toward, so its value is returned
                // as is.
                if (foundpt < tb.Count - 1) //not last one
                {
                    double deltaz = tb[foundpt + 1].Z - tb[foundpt].Z;
                    double deltaval = tb[foundpt + 1].Value - tb[foundpt].Value;

                    // Two points with the same Z would give deltaz = 0. The value of the earlier
                    // point is then kept instead of dividing by zero. The formula also works for
                    // descending tables, where deltaz is negative.
                    if (Math.Abs(deltaz) > 0)
                        ret += (z - tb[foundpt].Z) * deltaval / deltaz;
                }
            }
            return ret;
        }


    }
}
