/*
 * Builds the data behind result plots and the choice lists that feed them. Each plot method
 * creates a fresh XYdata and asks it for one of three series: stage by stage, along a wall, or an
 * envelope. The series is kept in the shared _xy field and returned. The GetAvailable methods turn
 * the section's switches (axisymmetric, Z degree of freedom) and the supports, struts and slabs
 * present in the project into lists of result names. GetPossibleResultSources and the
 * GetAllPossible methods turn project elements into display labels, narrowed to one wall by GetWid
 * when a wall name is given.
 */
using System.Collections.Generic;
using System.Windows;
using log4net;
using ParatiePlus.TransferObject.Result;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Service.Engine;

public class XYplotsService : IXYplotsService
{
  private static readonly ILog logger = LogManager.GetLogger(typeof(XYplotsService));
  /// <summary>
  /// Holds the series from the latest plot call; each plot method replaces it before use, so
  /// nothing from one call reaches the next.
  /// </summary>
  private XYdata _xy;

  public XYplotsService()
  {
  }

  /// <summary>
  /// Plots one quantity against another over the stages. The X set (result, wall, source, depth)
  /// and the Y set go to XYdata.Bystages, and the object it returns is what the caller gets, not
  /// the empty one built first.
  /// </summary>
  public XYdata GetSingleXYplotByStages(DesignSection ds, DesignAssumption da, string rX, string wX, string sourceX,
    PhysicalLength zX, string rY, string wY, string sourceY, PhysicalLength zY)
  {
    _xy = new XYdata();
    _xy = _xy.Bystages(ds, da,
      rX, wX, sourceX, zX,
      rY, wY, sourceY, zY);
    return _xy;
  }

  /// <summary>
  /// Plots one result along one wall for a single stage, reading it from the named wall and source
  /// through XYdata.ByWall.
  /// </summary>
  public XYdata GetSingleXYplotOnWall(DesignSection ds, DesignAssumption da, Stage stage, string result,
    string wname, string source)
  {
    _xy = new XYdata();
    _xy = _xy.ByWall(ds, da,
      stage, result, wname, source);
    return _xy;
  }

  public List<XYdata> GetEnvelopeXYplotOnWall(string result, string wname, string source)
  {
    var _xys = new List<XYdata>();
    _xy = new XYdata();
    // The envelope takes no section or assumption here; EnvelopeByWall picks its series from
    // result, wall name and source alone and returns them as a list.
    var _xyafter = _xy.EnvelopeByWall(result, wname, source);

    return _xyafter;
  }

  /// <summary>
  /// Lists result names for along-wall plots as enum member names. A null section gives an empty
  /// list, not null. Example: a plane section without a Z degree of freedom gives Y_DISPLACEMENT,
  /// Y_SLAVE_DISPLACEMENT, WALL_MOMENT, WALL_SHEAR, SIGMA_H, SIGMA_V, PORE.
  /// </summary>
  public List<string> GetAvailableWallResults(DesignSection ds)
  {
    var soilresults = new List<string>();
    if (ds != null)
    {
      logger.Debug("initializing for properties: " + ds);

      soilresults.Add(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString());

      // Slave displacement is offered only for plane sections and hoop force only for axisymmetric
      // ones, so each section lists exactly one of the two.
      if (!ds.Axisymm)
      {
        soilresults.Add(NodaldisplacementsEnum.Y_SLAVE_DISPLACEMENT.ToString());
      }

      soilresults.Add(BeamResultsEnum.WALL_MOMENT.ToString());
      soilresults.Add(BeamResultsEnum.WALL_SHEAR.ToString());
      // Axial force here, and shear stress TAU below, are offered only when the Z degree of
      // freedom is active.
      if (ds.AnalysisProperty.ZDofActive)
        soilresults.Add(BeamResultsEnum.WALL_AXIAL.ToString());

      if (ds.Axisymm)
      {
        soilresults.Add(BeamResultsEnum.HOOP_FORCE.ToString());
      }

      soilresults.Add(SoilResultsEnum.SIGMA_H.ToString());
      soilresults.Add(SoilResultsEnum.SIGMA_V.ToString());
      if (ds.AnalysisProperty.ZDofActive)
        soilresults.Add(SoilResultsEnum.TAU.ToString());
      soilresults.Add(SoilResultsEnum.PORE.ToString());
    }

    return soilresults;
  }

  /// <summary>
  /// Envelopes are offered only for displacement and wall forces; soil stresses, slave displacement
  /// and hoop force stay out even when the section would allow them.
  /// </summary>
  public List<string> GetAvailableWallEnvelopes(DesignSection ds)
  {
    var soilresults = new List<string>();
    if (ds != null)
    {
      logger.Debug("initializing for properties: " + ds);

      soilresults.Add(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString());


      soilresults.Add(BeamResultsEnum.WALL_MOMENT.ToString());
      soilresults.Add(BeamResultsEnum.WALL_SHEAR.ToString());
      if (ds.AnalysisProperty.ZDofActive)
        soilresults.Add(BeamResultsEnum.WALL_AXIAL.ToString());
    }

    return soilresults;
  }

  /// <summary>
  /// Lists every quantity usable on either axis of a stage plot. STAGE comes first, then each
  /// quantity followed by its MAX_ counterpart, gated by the same section switches as the wall
  /// lists. Entries that depend on which elements exist in the project come last.
  /// </summary>
  public List<string> GetAvailableXYResults(DesignSection ds)
  {
    var xy = new List<string>();

    if (ds != null)
    {
      logger.Debug("initializing for properties: " + ds);
      xy.Add(GlobalItemsEnum.STAGE.ToString());

      xy.Add(NodaldisplacementsEnum.Y_DISPLACEMENT.ToString());
      xy.Add(NodaldisplacementsEnum.MAX_Y_DISPLACEMENT.ToString());
      if (ds.AnalysisProperty.ZDofActive)
      {
        xy.Add(NodaldisplacementsEnum.Z_DISPLACEMENT.ToString());
        xy.Add(NodaldisplacementsEnum.MAX_Z_DISPLACEMENT.ToString());
      }

      if (!ds.Axisymm)
      {
        xy.Add(NodaldisplacementsEnum.Y_SLAVE_DISPLACEMENT.ToString());
        xy.Add(NodaldisplacementsEnum.MAX_Y_SLAVE_DISPLACEMENT.ToString());
      }

      xy.Add(BeamResultsEnum.WALL_MOMENT.ToString());
      xy.Add(BeamResultsEnum.WALL_SHEAR.ToString());
      if (ds.AnalysisProperty.ZDofActive)
        xy.Add(BeamResultsEnum.WALL_AXIAL.ToString());
      xy.Add(BeamResultsEnum.MAX_WALL_MOMENT.ToString());
      xy.Add(BeamResultsEnum.MAX_WALL_SHEAR.ToString());
      if (ds.AnalysisProperty.ZDofActive)
        xy.Add(BeamResultsEnum.MAX_WALL_AXIAL.ToString());

      if (ds.Axisymm)
      {
        xy.Add(BeamResultsEnum.HOOP_FORCE.ToString());
        xy.Add(BeamResultsEnum.MAX_HOOP_FORCE.ToString());
      }

      xy.Add(SoilResultsEnum.SIGMA_H.ToString());
      xy.Add(SoilResultsEnum.SIGMA_V.ToString());
      if (ds.AnalysisProperty.ZDofActive)
        xy.Add(SoilResultsEnum.TAU.ToString());
      xy.Add(SoilResultsEnum.PORE.ToString());
      xy.Add(SoilResultsEnum.THRUST_RATIO.ToString());

      var TieBacks = ServiceLocator.TieBackService.GetAllTieBacksInProject();
      var Rakers = ServiceLocator.RakerService.GetAllRakersInProject();

      var Springs = ServiceLocator.SpringService.GetAllSpringsInProject();
      var FixedSupports = ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject();
      var Rings = ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject();
      // One support force entry covers all five support kinds, so any non-zero sum adds it. For
      // example, 0 tiebacks and 2 rakers with none of the rest sum to 2. Support moment
      // additionally needs at least one spring.
      if (TieBacks.Count + Rakers.Count + Springs.Count + FixedSupports.Count + Rings.Count > 0)
      {
        xy.Add(SupportResultsEnum.SUPPORT_FORCE.ToString());

        if (Springs.Count > 0)
        {
          xy.Add(SupportResultsEnum.SUPPORT_MOMENT.ToString());
        }
      }

      var Struts = ServiceLocator.StrutService.GetAllStrutsInProject();
      var Slabs = ServiceLocator.SlabService.GetAllSlabsInProject();
      // Strut force and slab moment are added together whenever any strut or slab exists, even if
      // only one of the two kinds does.
      if (Struts.Count + Slabs.Count > 0)
      {
        xy.Add(TrussSlabResultsEnum.STRUT_FORCE.ToString());
        xy.Add(TrussSlabResultsEnum.SLAB_MOMENT.ToString());
      }
    }

    return xy;
  }

  /// <summary>
  /// Labels the wall elements with name, id and both depths rounded to three decimals. For example,
  /// Z=2.34567 and ZMin=-5 give Z1=2.346 and Z2=-5, each followed by a space and the length unit
  /// label. Returns null, not an empty list, once the error has been shown.
  /// </summary>
  public List<string> GetAllPossibleBeams(DesignSection ds, string wsel = null)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
    var wid = 0;
    try
    {
      wid = GetWid(ds, wsel);
    }
    catch (Exception e1)
    {
      // A wall name that cannot be resolved ends here: the message goes to a message box and the
      // caller only sees null.
      MessageBox.Show(e1.Message);
      return null;
    }


    var beams = ServiceLocator.WallElementService.GetAllWallElementsInProject();
    // A wid of 0 means no wall was chosen, so every element passes; otherwise only elements whose
    // wall has that Id are kept.
    foreach (var wallelement in beams)
      if (wid == 0 || wid == wallelement.Wall.Id)
        res.Add("Wallelem :" + wallelement.Name + " (" + wallelement.Id + ") Z1=" +
                Math.Round(wallelement.Z.Value.Value, 3) + unit + " Z2=" + Math.Round(wallelement.ZMin.Value.Value, 3) +
                unit);
    return res;
  }

  /// <summary>
  /// Same pattern as the wall elements, with a single depth per tieback; rakers, springs, fixed
  /// supports and rings below repeat it.
  /// </summary>
  public List<string> GetAllPossibleTiebacks(DesignSection ds, string wsel = null)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

    var wid = 0;
    try
    {
      wid = GetWid(ds, wsel);
    }
    catch (Exception e1)
    {
      MessageBox.Show(e1.Message);
      return null;
    }

    var tiebacks = ServiceLocator.TieBackService.GetAllTieBacksInProject();
    foreach (var tieback in tiebacks)
      if (wid == 0 || wid == tieback.Wall.Id)
        res.Add("Tieback :" + tieback.Name + " (" + tieback.Id + ") Z=" + Math.Round(tieback.Z.Value.Value, 3) + unit);

    return res;
  }

  public List<string> GetAllPossibleRakers(DesignSection ds, string wsel = null)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

    var wid = 0;
    try
    {
      wid = GetWid(ds, wsel);
    }
    catch (Exception e1)
    {
      MessageBox.Show(e1.Message);
      return null;
    }

    var rakers = ServiceLocator.RakerService.GetAllRakersInProject();
    foreach (var raker in rakers)
      if (wid == 0 || wid == raker.Wall.Id)
        res.Add("Raker :" + raker.Name + " (" + raker.Id + ") Z=" + Math.Round(raker.Z.Value.Value, 3) + unit);

    return res;
  }

  public List<string> GetAllPossibleSprings(DesignSection ds, string wsel = null)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
    var wid = 0;
    try
    {
      wid = GetWid(ds, wsel);
    }
    catch (Exception e1)
    {
      MessageBox.Show(e1.Message);
      return null;
    }

    var springs = ServiceLocator.SpringService.GetAllSpringsInProject();
    foreach (var spring in springs)
      if (wid == 0 || wid == spring.Wall.Id)
        res.Add("Spring :" + spring.Name + " (" + spring.Id + ") Z=" + Math.Round(spring.Z.Value.Value, 3) + unit);

    return res;
  }

  public List<string> GetAllPossibleFixedSupports(DesignSection ds, string wsel = null)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
    var wid = 0;
    try
    {
      wid = GetWid(ds, wsel);
    }
    catch (Exception e1)
    {
      MessageBox.Show(e1.Message);
      return null;
    }

    var fs = ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject();
    foreach (var support in fs)
      if (wid == 0 || wid == support.Wall.Id)
        res.Add("Fixed support :" + support.Name + " (" + support.Id + ") Z=" + Math.Round(support.Z.Value.Value, 3) +
                unit);

    return res;
  }

  public List<string> GetAllPossibleAnnularRings(DesignSection ds, string wsel = null)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

    var wid = 0;
    try
    {
      wid = GetWid(ds, wsel);
    }
    catch (Exception e1)
    {
      MessageBox.Show(e1.Message);
      return null;
    }

    var rings = ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject();
    foreach (var ring in rings)
      if (wid == 0 || wid == ring.Wall.Id)
        res.Add("Ring :" + ring.Name + " (" + ring.Id + ") Z=" + Math.Round(ring.Z.Value.Value, 3) + unit);

    return res;
  }

  /// <summary>
  /// Struts and slabs are listed for the whole project without a wall filter, and their labels end
  /// at the rounded depth with no unit.
  /// </summary>
  public List<string> GetAllPossibleTrusses(DesignSection ds)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

    var struts = ServiceLocator.StrutService.GetAllStrutsInProject();
    foreach (var strut in struts)
      res.Add("Truss :" + strut.Name + " (" + strut.Id + ") Z=" + Math.Round(strut.Z.Value.Value, 3));

    return res;
  }

  public List<string> GetAllPossibleSlabs(DesignSection ds)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

    var slabs = ServiceLocator.SlabService.GetAllSlabsInProject();
    foreach (var slab in slabs)
      res.Add("Slab :" + slab.Name + " (" + slab.Id + ") Z=" + Math.Round(slab.Z.Value.Value, 3));

    return res;
  }

  /// <summary>
  /// Lists where a result can be read from. The branches test with Contains in a fixed order, so
  /// MAX_ variants land with their base quantity. MAX_Y_DISPLACEMENT passes the DISPLACEMENT test
  /// and yields just node, while MAX_WALL_MOMENT reaches the wall-force branch. Names that match no
  /// branch, such as STAGE or THRUST_RATIO, give an empty list.
  /// </summary>
  public List<string> GetPossibleResultSources(string result, DesignSection ds, string wsel = null,
    bool onlybeams = false)
  {
    var res = new List<string>();
    var unit = " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);

    var wid = 0;
    try
    {
      wid = GetWid(ds, wsel);
    }
    catch (Exception e1)
    {
      MessageBox.Show(e1.Message);
      return null;
    }


    // With onlybeams set, only the wall-force branch adds anything; every other branch leaves the
    // list empty.
    if (result.Contains("DISPLACEMENT"))
    {
      if (!onlybeams) res.Add("node");
    }
    else if (result.Contains(SoilResultsEnum.SIGMA_H.ToString()) ||
             result.Contains(SoilResultsEnum.SIGMA_V.ToString()) ||
             result.Contains(SoilResultsEnum.PORE.ToString()) ||
             result.Contains(SoilResultsEnum.TAU.ToString()))
    {
      if (!onlybeams)
      {
        // Soil quantities are read on the uphill or downhill side rather than at a named element,
        // so no wall filter applies.
        res.Add(SoilResultsSourceEnum.UPHILL.ToString());
        res.Add(SoilResultsSourceEnum.DOWNHILL.ToString());
      }
    }
    else if (result.Contains(BeamResultsEnum.WALL_MOMENT.ToString()) ||
             result.Contains(BeamResultsEnum.WALL_SHEAR.ToString()) ||
             result.Contains(BeamResultsEnum.HOOP_FORCE.ToString()) ||
             result.Contains(BeamResultsEnum.WALL_AXIAL.ToString()))
    {
      var beams = ServiceLocator.WallElementService.GetAllWallElementsInProject();
      foreach (var wallelement in beams)
        if (wid == 0 || wid == wallelement.Wall.Id)
          res.Add("Wallelem :" + wallelement.Name + " (" + wallelement.Id + ") Z1=" +
                  Math.Round(wallelement.Z.Value.Value, 3) + unit + " Z2=" +
                  Math.Round(wallelement.ZMin.Value.Value, 3) + unit);
    }
    else if (result.Contains(SupportResultsEnum.SUPPORT_FORCE.ToString()) ||
             result.Contains(SupportResultsEnum.SUPPORT_MOMENT.ToString()))
    {
      // Entries follow a fixed order: tiebacks, rakers, springs, fixed supports, rings. Each is
      // filtered by the same wall Id.
      if (!onlybeams)
      {
        var tiebacks = ServiceLocator.TieBackService.GetAllTieBacksInProject();
        foreach (var tieback in tiebacks)
          if (wid == 0 || wid == tieback.Wall.Id)
            res.Add("Tieback :" + tieback.Name + " (" + tieback.Id + ") Z=" + Math.Round(tieback.Z.Value.Value, 3) +
                    unit);

        var rakers = ServiceLocator.RakerService.GetAllRakersInProject();
        foreach (var raker in rakers)
          if (wid == 0 || wid == raker.Wall.Id)
            res.Add("Raker :" + raker.Name + " (" + raker.Id + ") Z=" + Math.Round(raker.Z.Value.Value, 3) + unit);

        var springs = ServiceLocator.SpringService.GetAllSpringsInProject();
        foreach (var spring in springs)
          if (wid == 0 || wid == spring.Wall.Id)
            res.Add("Spring :" + spring.Name + " (" + spring.Id + ") Z=" + Math.Round(spring.Z.Value.Value, 3) + unit);

        var fs = ServiceLocator.FixedSupportService.GetAllFixedSupportsInProject();
        foreach (var support in fs)
          if (wid == 0 || wid == support.Wall.Id)
            res.Add("Fixed support :" + support.Name + " (" + support.Id + ") Z=" +
                    Math.Round(support.Z.Value.Value, 3) + unit);

        var Rings = ServiceLocator.AnnularRingService.GetAllAnnularRingsInProject();
        foreach (var ring in Rings)
          if (wid == 0 || wid == ring.Wall.Id)
            res.Add("Ring :" + ring.Name + " (" + ring.Id + ") Z=" + Math.Round(ring.Z.Value.Value, 3) + unit);
      }
    }
    else if (result.Contains(TrussSlabResultsEnum.STRUT_FORCE.ToString()) ||
             result.Contains(TrussSlabResultsEnum.SLAB_MOMENT.ToString()))
    {
      if (!onlybeams)
      {
        // Slab moment lists only slabs, while strut force lists struts followed by slabs.
        if (!result.Contains(TrussSlabResultsEnum.SLAB_MOMENT.ToString()))
        {
          var struts = ServiceLocator.StrutService.GetAllStrutsInProject();
          foreach (var strut in struts)
            res.Add("Truss :" + strut.Name + " (" + strut.Id + ") Z=" + Math.Round(strut.Z.Value.Value, 3));
        }

        var slabs = ServiceLocator.SlabService.GetAllSlabsInProject();
        foreach (var slab in slabs)
          res.Add("Slab :" + slab.Name + " (" + slab.Id + ") Z=" + Math.Round(slab.Z.Value.Value, 3));
      }
    }

    return res;
  }

  /// <summary>
  /// Turns a wall name into its Id for filtering. A null or empty name gives 0, which callers read
  /// as every wall. A name equal to the left wall's name gives that wall's Id, and any other name
  /// gives the right wall's Id. When a name is given, ds and its left wall are read before any null
  /// test, so both must be set.
  /// </summary>
  private int GetWid(DesignSection ds, string wsel = null)
  {
    var wid = 0;
    if (wsel != null && wsel != string.Empty)
    {
      if (ds.WallLeft.Name == wsel)
        wid = ds.WallLeft != null ? ds.WallLeft.Id : 0;
      else
        wid = ds.WallRight != null ? ds.WallRight.Id : 0;

      // Since 0 stands for no filter, a result of 0 (wall absent or Id 0) throws instead. Each
      // caller catches this, shows the message and returns null.
      if (wid == 0) throw new NotImplementedException("Illegal Wall");
    }

    return wid;
  }
}
