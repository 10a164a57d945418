/*
 * Mirrors the Water model as an editable transfer object. The water-line parts are kept as
 * WaterLinePartTO objects and the point series as ObservableCollections. CreateTO and CreateMO
 * convert to and from the model, Clone builds a copy from another TO, and EqualsByContent compares
 * two TOs. The four Elevation properties read and write the Elevation of the part whose
 * WaterLinePartType matches, found by the private lookup helpers, and a setter creates and appends
 * a missing part. The base List members are hidden by versions that log and throw, which sends
 * WaterTO-typed callers to the TO collections. WaterLinePartTOs is null after the constructor and
 * is filled by CreateTO or Clone, so it must be set before the Elevation properties, CreateMO,
 * Clone or EqualsByContent read it.
 */
using log4net;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ParatiePlus.TransferObject;

/// <summary>
/// Inherits every model field from Water. The members marked new below replace base members only
/// when accessed through a WaterTO-typed reference; a Water-typed reference to the same object
/// still reaches the base members.
/// </summary>
public class WaterTO : Water,
ITransferObject
{
    /// <summary>
    /// Only the four WaterLinePartPoints collections and WaterLinePointsTOs start as empty
    /// collections here. The four WaterTablePressure collections and WaterLinePartTOs stay null
    /// until CreateTO, Clone or an assignment sets them.
    /// </summary>
    public WaterTO(int id)
    {
        Id = id;
        
        WaterLinePartPointsWallLeft_SideLeftOC = new ObservableCollection<PointXZ>();
        WaterLinePartPointsWallLeft_SideRightOC = new ObservableCollection<PointXZ>();
        WaterLinePartPointsWallRight_SideLeftOC = new ObservableCollection<PointXZ>();
        WaterLinePartPointsWallRight_SideRightOC = new ObservableCollection<PointXZ>();
        WaterLinePointsTOs = new ObservableCollection<PointXZ>();
    }

    #region ============================== PROPERTİES ==============================

    /// <summary>
    /// Parts are kept in list order, and the Elevation properties take the first part of a matching
    /// type. A second part of the same type therefore cannot be reached through them.
    /// </summary>
    public List<WaterLinePartTO> WaterLinePartTOs
    {
        get;
        set;
    }

    /// <summary>
    /// Returns null when no LEFT part exists. The setter never removes a part: assigning null when
    /// no LEFT part exists first creates a new LEFT part with a fresh GUID and then stores null as
    /// its Elevation.
    /// </summary>
    public PhysicalLength ElevationLeft
    {
        // The lookup runs twice, once for the null test and once for the value, and both scans
        // return the same part while the list is unchanged.
        get =>
            GetWaterLinePartTOLeft() is null
            ? null
            : GetWaterLinePartTOLeft().Elevation;
        set
        {
            WaterLinePartTO waterLinePartLeft = GetWaterLinePartTOLeft();
            if (waterLinePartLeft is null)
            {
                // The new part is appended to WaterLinePartTOs, so the next read finds it through
                // the same helper.
                waterLinePartLeft = new WaterLinePartTO(GuidGenerator.GenerateNewGuid());
                waterLinePartLeft.WaterLinePartType = WaterLinePartTypeEnum.LEFT;
                WaterLinePartTOs.Add(waterLinePartLeft);
            }
            waterLinePartLeft.Elevation = value;
        }
    }
    /// <summary>
    /// Reads and writes the first part typed MIDDLE_LEFT or MIDDLE. Example: with parts [LEFT,
    /// MIDDLE, RIGHT], setting ElevationMiddleLeft to 3 changes the MIDDLE part, so
    /// ElevationMiddleRight also reads 3 afterwards.
    /// </summary>
    public PhysicalLength ElevationMiddleLeft
    {
        get =>
            GetWaterLinePartTOCenterLeft() is null
            ? null
            : GetWaterLinePartTOCenterLeft().Elevation;
        set
        {
            WaterLinePartTO waterLinePartCenterLeft = GetWaterLinePartTOCenterLeft();
            if (waterLinePartCenterLeft is null)
            {
                // A MIDDLE_LEFT part is created only when neither MIDDLE_LEFT nor MIDDLE is
                // present; an existing MIDDLE part is written in place instead.
                waterLinePartCenterLeft = new WaterLinePartTO(GuidGenerator.GenerateNewGuid());
                waterLinePartCenterLeft.WaterLinePartType = WaterLinePartTypeEnum.MIDDLE_LEFT;
                WaterLinePartTOs.Add(waterLinePartCenterLeft);
            }
            waterLinePartCenterLeft.Elevation = value;
        }
    }
    /// <summary>
    /// Mirror of ElevationMiddleLeft using the first MIDDLE_RIGHT or MIDDLE part. With parts
    /// [MIDDLE_LEFT, MIDDLE_RIGHT] the two middle elevations are independent; with a single MIDDLE
    /// part both properties read and write the same value.
    /// </summary>
    public PhysicalLength ElevationMiddleRight
    {
        get =>
            GetWaterLinePartTOCenterRight() is null
            ? null
            : GetWaterLinePartTOCenterRight().Elevation;
        set
        {
            WaterLinePartTO waterLinePartCenterRight = GetWaterLinePartTOCenterRight();
            if(waterLinePartCenterRight is null)
            {
                // Created only when neither MIDDLE_RIGHT nor MIDDLE is present in the list.
                waterLinePartCenterRight = new WaterLinePartTO(GuidGenerator.GenerateNewGuid());
                waterLinePartCenterRight.WaterLinePartType = WaterLinePartTypeEnum.MIDDLE_RIGHT;
                WaterLinePartTOs.Add(waterLinePartCenterRight);
            }
            waterLinePartCenterRight.Elevation = value;
        }
    }
    /// <summary>
    /// Same find-or-create pattern as ElevationLeft, keyed on RIGHT.
    /// </summary>
    public PhysicalLength ElevationRight
    {
        get =>
           GetWaterLinePartTORight() is null
           ? null
           : GetWaterLinePartTORight().Elevation;
        set
        {
            WaterLinePartTO waterLinePartRight = GetWaterLinePartTORight();
            if(waterLinePartRight is null)
            {
                waterLinePartRight = new WaterLinePartTO(GuidGenerator.GenerateNewGuid());
                waterLinePartRight.WaterLinePartType = WaterLinePartTypeEnum.RIGHT;
                WaterLinePartTOs.Add(waterLinePartRight);
            }
            waterLinePartRight.Elevation = value;
        }
    }

    /// <summary>
    /// Hides the base member of the same name. It starts null and is filled only by CreateTO or
    /// Clone, and only when the source series is non-null.
    /// </summary>
    public new ObservableCollection<PointZP> WaterTablePressureWallLeft_SideLeftOC
    { get; set; }
    public new ObservableCollection<PointZP> WaterTablePressureWallLeft_SideRightOC
    { get; set; }
    public new ObservableCollection<PointZP> WaterTablePressureWallRight_SideLeftOC
    { get; set; }
    public new ObservableCollection<PointZP> WaterTablePressureWallRight_SideRightOC
    { get; set; }
    /// <summary>
    /// These four collections start empty in the constructor. CreateTO, CreateMO, Clone and
    /// EqualsByContent neither fill nor read them.
    /// </summary>
    public new ObservableCollection<PointXZ> WaterLinePartPointsWallLeft_SideLeftOC
    { get; set; }
    public new ObservableCollection<PointXZ> WaterLinePartPointsWallLeft_SideRightOC
    { get; set; }
    public new ObservableCollection<PointXZ> WaterLinePartPointsWallRight_SideLeftOC
    { get; set; }
    public new ObservableCollection<PointXZ> WaterLinePartPointsWallRight_SideRightOC
    { get; set; }
    /// <summary>
    /// Starts empty. CreateTO and Clone replace it with a rebuilt collection when the source is
    /// non-null; otherwise the empty one stays.
    /// </summary>
    public new ObservableCollection<PointXZ> WaterLinePointsTOs
    { get; set; }
    

    #region ============================== UNSUPPORTED PROPERTİES ==============================
    /// <summary>
    /// Any get or set logs an error through Logger and throws NotSupportedException, so code
    /// holding a WaterTO variable has to use WaterLinePartTOs. Through a Water-typed reference the
    /// base WaterLineParts is reached instead, as CreateTO does with its parameter.
    /// </summary>
    public new List<WaterLinePart> WaterLineParts
    { 
        get 
        {
            string text = "Don't use WaterLineTO.WaterLineParts properties: use WaterLineTO.WaterLinePartTOs instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
        set 
        {
            string text = "Don't use WaterLineTO.WaterLineParts properties: use WaterLineTO.WaterLinePartTOs instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
    }
    /// <summary>
    /// Same log-and-throw guard for the list form of this pressure series. The data lives in the
    /// property of the same name with the OC suffix.
    /// </summary>
    public new List<PointZP> WaterTablePressureWallLeft_SideLeft
    { 
        get 
        {
            string text = "Don't use WaterLineTO.WaterTablePressureWallLeft_SideLeft properties: use WaterLineTO.WaterTablePressureWallLeft_SideLeftOC instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
        set 
        {
            string text = "Don't use WaterLineTO.WaterTablePressureWallLeft_SideLeft properties: use WaterLineTO.WaterTablePressureWallLeft_SideLeftOC instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
    }
    /// <summary>
    /// Guard for the list form of this pressure series; the OC property holds the data.
    /// </summary>
    public new List<PointZP> WaterTablePressureWallLeft_SideRight
    { 
        get 
        {
            string text = "Don't use WaterLineTO.WaterTablePressureWallLeft_SideRight properties: use WaterLineTO.WaterTablePressureWallLeft_SideRightOC instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
        set 
        {
            string text = "Don't use WaterLineTO.WaterTablePressureWallLeft_SideRight properties: use WaterLineTO.WaterTablePressureWallLeft_SideRightOC instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
    }
    /// <summary>
    /// Guard for the list form of this pressure series; the OC property holds the data.
    /// </summary>
    public new List<PointZP> WaterTablePressureWallRight_SideLeft
    { 
        get 
        {
            string text = "Don't use WaterLineTO.WaterTablePressureWallRight_SideLeft properties: use WaterLineTO.WaterTablePressureWallRight_SideLeftOC instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
        set 
        {
            string text = "Don't use WaterLineTO.WaterTablePressureWallRight_SideLeft properties: use WaterLineTO.WaterTablePressureWallRight_SideLeftOC instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
    }
    /// <summary>
    /// Guard for the list form of this pressure series; the OC property holds the data.
    /// </summary>
    public new List<PointZP> WaterTablePressureWallRight_SideRight
    { 
        get 
        {
            string text = "Don't use WaterLineTO.WaterTablePressureWallRight_SideRight properties: use WaterLineTO.WaterTablePressureWallRight_SideRightOC instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
        set
        {
            string text = "Don't use WaterLineTO.WaterTablePressureWallRight_SideRight properties: use WaterLineTO.WaterTablePressureWallRight_SideRightOC instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
    }
    /// <summary>
    /// Guard for the list form of the water-line points; the data lives in WaterLinePointsTOs.
    /// </summary>
    public new List<PointZP> WaterLinePoints
    { 
        get 
        {
            string text = "Don't use WaterLineTO.WaterLinePoints properties: use WaterLineTO.WaterLinePointsTO instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
        set
        {
            string text = "Don't use WaterLineTO.WaterLinePoints properties: use WaterLineTO.WaterLinePointsTO instead.";
            Logger.Error(text);
            throw new NotSupportedException(text);
        }
    }

    #endregion ============================== UNSUPPORTED PROPERTİES ==============================

    #endregion ============================== PROPERTİES ==============================

    #region ============================== CREATE ==============================


    /// <summary>
    /// Builds a TO from a model object field by field. Nested objects go through their own
    /// CreateTO, and point series are rebuilt point by point. Nullable physical values are replaced
    /// by default instances, so the TO does not hold null for them. Example: a model with
    /// ZBalanceLeft null yields a TO whose ZBalanceLeft is a new PhysicalLength().
    /// </summary>
    public static WaterTO CreateTO(Water modelObject)
    {
        WaterTO transferObject = new WaterTO(modelObject.Id);

        // Must be assigned before any Elevation property is used. modelObject is typed Water, so
        // the base WaterLineParts list is read here, and a null list would make the foreach throw.
        transferObject.WaterLinePartTOs = new List<WaterLinePartTO>();
        foreach (WaterLinePart waterLinePart in modelObject.WaterLineParts)
        {
            transferObject.WaterLinePartTOs.Add(WaterLinePartTO.CreateTO(waterLinePart));
        }
        transferObject.WaterType = modelObject.WaterType;
        transferObject.LiningLeftWall = modelObject.LiningLeftWall;
        transferObject.LiningRightWall = modelObject.LiningRightWall;
        transferObject.WaterSurchargeLeftWall = modelObject.WaterSurchargeLeftWall;
        transferObject.WaterSurchargeRightWall = modelObject.WaterSurchargeRightWall;
        transferObject.UseFiltrationAnalysis = modelObject.UseFiltrationAnalysis;
        transferObject.FiltrationProperty = FiltrationPropertyTO.CreateTO(modelObject.FiltrationProperty);
        transferObject.SameMiddleWaterLineElevation = modelObject.SameMiddleWaterLineElevation;
        
        transferObject.ZBalanceLeftBottomFlag = modelObject.ZBalanceLeftBottomFlag;
        transferObject.ZBalanceRightBottomFlag = modelObject.ZBalanceRightBottomFlag;
        transferObject.UpdateLeftPressureFlag = modelObject.UpdateLeftPressureFlag;
        transferObject.UpdateRightPressureFlag = modelObject.UpdateRightPressureFlag;

        // Missing values become default PhysicalLength instances. Non-null values are assigned as
        // they are, so model and TO refer to the same object.
        transferObject.ZBalanceLeft = modelObject.ZBalanceLeft != null ? modelObject.ZBalanceLeft : new PhysicalLength();
        transferObject.ZBalanceRight = modelObject.ZBalanceRight != null ? modelObject.ZBalanceRight : new PhysicalLength();

        transferObject.WaterLoweringFlag = modelObject.WaterLoweringFlag;
        transferObject.WaterLoweringValue = modelObject.WaterLoweringValue != null ? modelObject.WaterLoweringValue : new PhysicalLength();

        // Surcharge values get a default PhysicalLoad when the model has none.
        transferObject.WaterSurchargeLeftWallValue = modelObject.WaterSurchargeLeftWallValue != null ? modelObject.WaterSurchargeLeftWallValue : new PhysicalLoad();
        transferObject.WaterSurchargeRightWallValue = modelObject.WaterSurchargeRightWallValue != null ? modelObject.WaterSurchargeRightWallValue : new PhysicalLoad();
        
        // Each pressure series is copied only when the model list is non-null; otherwise the TO
        // collection keeps its constructor state, which is null for these four. Each point is
        // rebuilt from its Z and P.
        if (modelObject.WaterTablePressureWallLeft_SideLeft != null)
        {
            transferObject.WaterTablePressureWallLeft_SideLeftOC = new();
            foreach (PointZP p in modelObject.WaterTablePressureWallLeft_SideLeft)
            {
                transferObject.WaterTablePressureWallLeft_SideLeftOC.Add(new (p.Z, p.P));
            }
        }
        if (modelObject.WaterTablePressureWallLeft_SideRight != null)
        {
            transferObject.WaterTablePressureWallLeft_SideRightOC = new();
            foreach (PointZP p in modelObject.WaterTablePressureWallLeft_SideRight)
            {
                transferObject.WaterTablePressureWallLeft_SideRightOC.Add(new (p.Z, p.P));
            }
        }
        if (modelObject.WaterTablePressureWallRight_SideLeft != null)
        {
            transferObject.WaterTablePressureWallRight_SideLeftOC = new();
            foreach (PointZP p in modelObject.WaterTablePressureWallRight_SideLeft)
            {
                transferObject.WaterTablePressureWallRight_SideLeftOC.Add(new(p.Z, p.P));
            }
        }
        if (modelObject.WaterTablePressureWallRight_SideRight != null)
        {
            transferObject.WaterTablePressureWallRight_SideRightOC = new();
            foreach (PointZP p in modelObject.WaterTablePressureWallRight_SideRight)
            {
                transferObject.WaterTablePressureWallRight_SideRightOC.Add(new (p.Z, p.P));
            }
        }
        // A null model list leaves the empty collection created by the constructor in place.
        if (modelObject.WaterLinePoints != null)
        {
            transferObject.WaterLinePointsTOs = new();
            foreach (PointXZ p in modelObject.WaterLinePoints)
            {
                transferObject.WaterLinePointsTOs.Add(new (p.X, p.Z));
            }
        }

        // WellPoint items are added as they are, without per-item conversion. A null model list
        // leaves WellPointList unassigned by this method.
        if (modelObject.WellPointList != null)
        {
            transferObject.WellPointList = new();
            foreach (WellPoint p in modelObject.WellPointList)
            {
                transferObject.WellPointList.Add(p);
            }
        }
        // The three view-port lists are always created, so the TO holds an empty list rather than
        // null when the model has none. Each entry goes through ViewPortTO.CreateTO.
        transferObject.FluxViewPorts = new();
        if (modelObject.FluxViewPorts != null)
        {
            foreach (ViewPort p in modelObject.FluxViewPorts)
            {
                transferObject.FluxViewPorts.Add(ViewPortTO.CreateTO(p));
            }
        }
        transferObject.PressureInspectors = new();
        if (modelObject.PressureInspectors != null)
        {
            foreach (ViewPort p in modelObject.PressureInspectors)
            {
                transferObject.PressureInspectors.Add(ViewPortTO.CreateTO(p));
            }
        }
        transferObject.PipingInspectors = new();
        if (modelObject.PipingInspectors != null)
        {
            foreach (ViewPort p in modelObject.PipingInspectors)
            {
                transferObject.PipingInspectors.Add(ViewPortTO.CreateTO(p));
            }
        }

        transferObject.Flac_LeftBoundaryCondition = modelObject.Flac_LeftBoundaryCondition;
        transferObject.Flac_RightBoundaryCondition = modelObject.Flac_RightBoundaryCondition;
        transferObject.Flac_UseLeftHorizontalCondition = modelObject.Flac_UseLeftHorizontalCondition;
        transferObject.Flac_UseMiddleHorizontalCondition = modelObject.Flac_UseMiddleHorizontalCondition;
        transferObject.Flac_UseRightHorizontalCondition = modelObject.Flac_UseRightHorizontalCondition;
        transferObject.Flac_ZeroPressureOnTopLeft = modelObject.Flac_ZeroPressureOnTopLeft;
        transferObject.Flac_ZeroPressureOnTopMiddle = modelObject.Flac_ZeroPressureOnTopMiddle;
        transferObject.Flac_ZeroPressureOnTopRight = modelObject.Flac_ZeroPressureOnTopRight;

        return transferObject;
    }

    /// <summary>
    /// Reverse of CreateTO: builds a new Water with the same Id, turning each part, the filtration
    /// property and the view ports back through their CreateMO methods. Null handling differs from
    /// CreateTO: ZBalance values pass through as null, while WaterLoweringValue and both surcharge
    /// values fall back to default instances.
    /// </summary>
    public static Water CreateMO(WaterTO transferObject)
    {
        Water modelObject = new Water(transferObject.Id);

        modelObject.WaterLineParts = new List<WaterLinePart>();
        // WaterLinePartTOs must be non-null here, since the foreach throws on null.
        foreach (WaterLinePartTO waterLinePartTO in transferObject.WaterLinePartTOs)
        {
            modelObject.WaterLineParts.Add(WaterLinePartTO.CreateMO(waterLinePartTO));
        }
        modelObject.WaterType = transferObject.WaterType;
        modelObject.LiningLeftWall = transferObject.LiningLeftWall;
        modelObject.LiningRightWall = transferObject.LiningRightWall;
        modelObject.WaterSurchargeLeftWall = transferObject.WaterSurchargeLeftWall;
        modelObject.WaterSurchargeRightWall = transferObject.WaterSurchargeRightWall;
        modelObject.UseFiltrationAnalysis = transferObject.UseFiltrationAnalysis;
        // The cast requires FiltrationProperty to hold a FiltrationPropertyTO at run time; any
        // other type there throws InvalidCastException. CreateTO and Clone fill it from
        // FiltrationPropertyTO.CreateTO.
        modelObject.FiltrationProperty = FiltrationPropertyTO.CreateMO((FiltrationPropertyTO)transferObject.FiltrationProperty);
        modelObject.SameMiddleWaterLineElevation = transferObject.SameMiddleWaterLineElevation;
        
        modelObject.ZBalanceLeftBottomFlag = transferObject.ZBalanceLeftBottomFlag;
        modelObject.ZBalanceRightBottomFlag = transferObject.ZBalanceRightBottomFlag;
        modelObject.UpdateLeftPressureFlag = transferObject.UpdateLeftPressureFlag;
        modelObject.UpdateRightPressureFlag = transferObject.UpdateRightPressureFlag;

        // The conditional yields the same value either way, so a null ZBalance stays null in the
        // model, whereas CreateTO substitutes a default.
        modelObject.ZBalanceLeft = transferObject.ZBalanceLeft != null ? transferObject.ZBalanceLeft : null;
        modelObject.ZBalanceRight = transferObject.ZBalanceRight != null ? transferObject.ZBalanceRight : null;

        modelObject.WaterLoweringFlag = transferObject.WaterLoweringFlag;
        modelObject.WaterLoweringValue = transferObject.WaterLoweringValue != null ? transferObject.WaterLoweringValue : new PhysicalLength();

        modelObject.WaterSurchargeLeftWallValue = transferObject.WaterSurchargeLeftWallValue != null ? transferObject.WaterSurchargeLeftWallValue : new PhysicalLoad();
        modelObject.WaterSurchargeRightWallValue = transferObject.WaterSurchargeRightWallValue != null ? transferObject.WaterSurchargeRightWallValue : new PhysicalLoad();
        
        // A null TO collection leaves the model list unassigned. Otherwise each point is rebuilt
        // as a new PointZP from Z and P.
        if (transferObject.WaterTablePressureWallLeft_SideLeftOC != null)
        {
            modelObject.WaterTablePressureWallLeft_SideLeft = new List<PointZP>();
            foreach (PointZP p in transferObject.WaterTablePressureWallLeft_SideLeftOC)
            {
                modelObject.WaterTablePressureWallLeft_SideLeft.Add(new PointZP(p.Z, p.P));
            }
        }
        if (transferObject.WaterTablePressureWallLeft_SideRightOC != null)
        {
            modelObject.WaterTablePressureWallLeft_SideRight = new List<PointZP>();
            foreach (PointZP p in transferObject.WaterTablePressureWallLeft_SideRightOC)
            {
                modelObject.WaterTablePressureWallLeft_SideRight.Add(new PointZP(p.Z, p.P));
            }
        }
        if (transferObject.WaterTablePressureWallRight_SideLeftOC != null)
        {
            modelObject.WaterTablePressureWallRight_SideLeft = new List<PointZP>();
            foreach (PointZP p in transferObject.WaterTablePressureWallRight_SideLeftOC)
            {
                modelObject.WaterTablePressureWallRight_SideLeft.Add(new PointZP(p.Z, p.P));
            }
        }
        if (transferObject.WaterTablePressureWallRight_SideRightOC != null)
        {
            modelObject.WaterTablePressureWallRight_SideRight = new List<PointZP>();
            foreach (PointZP p in transferObject.WaterTablePressureWallRight_SideRightOC)
            {
                modelObject.WaterTablePressureWallRight_SideRight.Add(new PointZP(p.Z, p.P));
            }
        }
        // Each PointXZ is rebuilt from the source point with new(p).
        if (transferObject.WaterLinePointsTOs != null)
        {
            modelObject.WaterLinePoints = new();
            foreach (PointXZ p in transferObject.WaterLinePointsTOs)
            {
                modelObject.WaterLinePoints.Add(new (p));
            }
        }

        // Well points are added unconverted, as in CreateTO.
        if (transferObject.WellPointList != null)
        {
            modelObject.WellPointList = new();
            foreach (WellPoint p in transferObject.WellPointList)
            {
                modelObject.WellPointList.Add (p);
            }
        }
        // The model's view-port lists are always created, even when the TO lists are null. Each
        // ViewPortTO goes back through ViewPortTO.CreateMO.
        modelObject.FluxViewPorts = new();
        if (transferObject.FluxViewPorts != null)
        {
            foreach (ViewPortTO p in transferObject.FluxViewPorts)
            {
                modelObject.FluxViewPorts.Add(ViewPortTO.CreateMO(p));
            }
        }
        modelObject.PressureInspectors = new();
        if (transferObject.PressureInspectors != null)
        {
            foreach (ViewPortTO p in transferObject.PressureInspectors)
            {
                modelObject.PressureInspectors.Add(ViewPortTO.CreateMO(p));
            }
        }
        modelObject.PipingInspectors = new();
        if (transferObject.PipingInspectors != null)
        {
            foreach (ViewPortTO p in transferObject.PipingInspectors)
            {
                modelObject.PipingInspectors.Add(ViewPortTO.CreateMO(p));
            }
        }

        modelObject.Flac_LeftBoundaryCondition = transferObject.Flac_LeftBoundaryCondition;
        modelObject.Flac_RightBoundaryCondition = transferObject.Flac_RightBoundaryCondition;
        modelObject.Flac_UseLeftHorizontalCondition = transferObject.Flac_UseLeftHorizontalCondition;
        modelObject.Flac_UseMiddleHorizontalCondition = transferObject.Flac_UseMiddleHorizontalCondition;
        modelObject.Flac_UseRightHorizontalCondition = transferObject.Flac_UseRightHorizontalCondition;
        modelObject.Flac_ZeroPressureOnTopLeft = transferObject.Flac_ZeroPressureOnTopLeft;
        modelObject.Flac_ZeroPressureOnTopMiddle = transferObject.Flac_ZeroPressureOnTopMiddle;
        modelObject.Flac_ZeroPressureOnTopRight = transferObject.Flac_ZeroPressureOnTopRight;

        return modelObject;
    }

    #endregion ============================== CREATE ==============================
    #region ============================== CLONE ==============================

    /// <summary>
    /// Builds a separate WaterTO with the same Id from another TO. Parts are copied with
    /// WaterLinePartTO.Clone and point series are rebuilt point by point. The physical values
    /// (ZBalance, WaterLoweringValue, surcharge values) are assigned by reference, so the original
    /// and the copy share those instances and nulls stay null.
    /// </summary>
    public static WaterTO Clone(WaterTO original)
    {
        WaterTO waterTO = new WaterTO(original.Id);

        waterTO.WaterLinePartTOs = new List<WaterLinePartTO>();
        foreach (WaterLinePartTO waterLinePart in original.WaterLinePartTOs)
        {
            waterTO.WaterLinePartTOs.Add(WaterLinePartTO.Clone(waterLinePart));
        }

        waterTO.WaterType = original.WaterType;
        waterTO.LiningLeftWall = original.LiningLeftWall;
        waterTO.LiningRightWall = original.LiningRightWall;
        waterTO.WaterSurchargeLeftWall = original.WaterSurchargeLeftWall;
        waterTO.WaterSurchargeRightWall = original.WaterSurchargeRightWall;
        waterTO.UseFiltrationAnalysis = original.UseFiltrationAnalysis;
        // FiltrationProperty is rebuilt through FiltrationPropertyTO.CreateTO, starting from the
        // original's current object.
        waterTO.FiltrationProperty = FiltrationPropertyTO.CreateTO(original.FiltrationProperty);
        
        waterTO.SameMiddleWaterLineElevation = original.SameMiddleWaterLineElevation;
        
        waterTO.ZBalanceLeftBottomFlag = original.ZBalanceLeftBottomFlag;
        waterTO.ZBalanceRightBottomFlag = original.ZBalanceRightBottomFlag;
        waterTO.UpdateLeftPressureFlag = original.UpdateLeftPressureFlag;
        waterTO.UpdateRightPressureFlag = original.UpdateRightPressureFlag;

        waterTO.ZBalanceLeft = original.ZBalanceLeft != null ? original.ZBalanceLeft : null;
        waterTO.ZBalanceRight = original.ZBalanceRight != null ? original.ZBalanceRight : null;
        
        waterTO.WaterLoweringFlag = original.WaterLoweringFlag;
        waterTO.WaterLoweringValue = original.WaterLoweringValue != null ? original.WaterLoweringValue : null;

        waterTO.WaterSurchargeLeftWallValue = original.WaterSurchargeLeftWallValue;
        waterTO.WaterSurchargeRightWallValue = original.WaterSurchargeRightWallValue;

        // The pressure series are rebuilt only when present on the original; a null series stays
        // null in the copy.
        if (original.WaterTablePressureWallLeft_SideLeftOC != null)
        {
            waterTO.WaterTablePressureWallLeft_SideLeftOC = new();
            foreach (PointZP p in original.WaterTablePressureWallLeft_SideLeftOC)
            {
                waterTO.WaterTablePressureWallLeft_SideLeftOC.Add(new (p.Z, p.P));
            }
        }
        if (original.WaterTablePressureWallLeft_SideRightOC != null)
        {
            waterTO.WaterTablePressureWallLeft_SideRightOC = new();
            foreach (PointZP p in original.WaterTablePressureWallLeft_SideRightOC)
            {
                waterTO.WaterTablePressureWallLeft_SideRightOC.Add(new(p.Z, p.P));
            }
        }
        if (original.WaterTablePressureWallRight_SideLeftOC != null)
        {
            waterTO.WaterTablePressureWallRight_SideLeftOC = new();
            foreach (PointZP p in original.WaterTablePressureWallRight_SideLeftOC)
            {
                waterTO.WaterTablePressureWallRight_SideLeftOC.Add(new(p.Z, p.P));
            }
        }
        if (original.WaterTablePressureWallRight_SideRightOC != null)
        {
            waterTO.WaterTablePressureWallRight_SideRightOC = new();
            foreach (PointZP p in original.WaterTablePressureWallRight_SideRightOC)
            {
                waterTO.WaterTablePressureWallRight_SideRightOC.Add(new(p.Z, p.P));
            }
        }
        // new(p) rebuilds each PointXZ from the source point; a null source keeps the copy's empty
        // constructor collection.
        if (original.WaterLinePointsTOs != null)
        {
            waterTO.WaterLinePointsTOs = new();
            foreach (PointXZ p in original.WaterLinePointsTOs)
            {
                waterTO.WaterLinePointsTOs.Add(new(p));
            }
        }

        // Well points are added as they are, without per-item cloning.
        if (original.WellPointList != null)
        {
            waterTO.WellPointList = new();
            foreach (WellPoint p in original.WellPointList)
            {
                waterTO.WellPointList.Add(p);
            }
        }
        // The view ports are read as ViewPort and each one goes through ViewPortTO.CreateTO,
        // giving the copy its own ViewPortTO entries.
        waterTO.FluxViewPorts = new();
        if (original.FluxViewPorts != null)
        {
            foreach (ViewPort p in original.FluxViewPorts)
            {
                waterTO.FluxViewPorts.Add(ViewPortTO.CreateTO(p));
            }
        }
        waterTO.PressureInspectors = new();
        if (original.PressureInspectors != null)
        {
            foreach (ViewPort p in original.PressureInspectors)
            {
                waterTO.PressureInspectors.Add(ViewPortTO.CreateTO(p));
            }
        }
        waterTO.PipingInspectors = new();
        if (original.PipingInspectors != null)
        {
            foreach (ViewPort p in original.PipingInspectors)
            {
                waterTO.PipingInspectors.Add(ViewPortTO.CreateTO(p));
            }
        }

        waterTO.Flac_LeftBoundaryCondition = original.Flac_LeftBoundaryCondition;
        waterTO.Flac_RightBoundaryCondition = original.Flac_RightBoundaryCondition;
        waterTO.Flac_UseLeftHorizontalCondition = original.Flac_UseLeftHorizontalCondition;
        waterTO.Flac_UseMiddleHorizontalCondition = original.Flac_UseMiddleHorizontalCondition;
        waterTO.Flac_UseRightHorizontalCondition = original.Flac_UseRightHorizontalCondition;
        waterTO.Flac_ZeroPressureOnTopLeft = original.Flac_ZeroPressureOnTopLeft;
        waterTO.Flac_ZeroPressureOnTopMiddle = original.Flac_ZeroPressureOnTopMiddle;
        waterTO.Flac_ZeroPressureOnTopRight = original.Flac_ZeroPressureOnTopRight;

        return waterTO;
    }
    #endregion ============================== CLONE ==============================

    /// <summary>
    /// Compares field by field and returns false at the first difference, with scalar and flag
    /// fields first and the list comparisons last. The view-port lists and the four
    /// WaterLinePartPoints collections take no part. Both objects must have WaterLinePartTOs set,
    /// because the Elevation reads scan it.
    /// </summary>
    public bool EqualsByContent(WaterTO otherObject)
    {
        if (otherObject is null)
            return false;

        if (Id != otherObject.Id)
            return false;

        if (WaterType != otherObject.WaterType)
            return false;

        // Elevations are compared with the != operator of PhysicalLength. A side with no matching
        // part reads as null.
        if (ElevationLeft != otherObject.ElevationLeft)
            return false;
        if (ElevationMiddleLeft!= otherObject.ElevationMiddleLeft)
            return false;
        if(ElevationMiddleRight != otherObject.ElevationMiddleRight)
            return false;
        if (ElevationRight != otherObject.ElevationRight)
            return false;

        if (LiningLeftWall != otherObject.LiningLeftWall)
            return false;
        if (LiningRightWall != otherObject.LiningRightWall)
            return false;
        if (WaterSurchargeLeftWall != otherObject.WaterSurchargeLeftWall)
            return false;
        if (WaterSurchargeRightWall != otherObject.WaterSurchargeRightWall)
            return false;

        // These value objects are compared by content only when both sides are non-null. If
        // exactly one side is null the check is skipped, so a null left surcharge against a set
        // one does not make the result false.
        if (WaterSurchargeLeftWallValue != null && otherObject.WaterSurchargeLeftWallValue != null)
        {

            if (!WaterSurchargeLeftWallValue.EqualsByContent(otherObject.WaterSurchargeLeftWallValue))
                return false;
        }
        if (WaterSurchargeRightWallValue != null && otherObject.WaterSurchargeRightWallValue != null)
        {
            if (!WaterSurchargeRightWallValue.EqualsByContent(otherObject.WaterSurchargeRightWallValue))
                return false;
        }

        if (UseFiltrationAnalysis != otherObject.UseFiltrationAnalysis)
            return false;
        if (SameMiddleWaterLineElevation != otherObject.SameMiddleWaterLineElevation)
            return false;

        if (ZBalanceLeftBottomFlag != otherObject.ZBalanceLeftBottomFlag)
            return false;

        if (ZBalanceRightBottomFlag != otherObject.ZBalanceRightBottomFlag)
            return false;

        if (UpdateLeftPressureFlag != otherObject.UpdateLeftPressureFlag)
            return false;

        if (UpdateRightPressureFlag != otherObject.UpdateRightPressureFlag)
            return false;

        // Same rule for ZBalance: content comparison only when both sides are set.
        if (ZBalanceLeft != null && otherObject.ZBalanceLeft != null)
        {
            if (!ZBalanceLeft.EqualsByContent(otherObject.ZBalanceLeft))
                return false;
        }

        if (ZBalanceRight != null && otherObject.ZBalanceRight != null)
        {
            if (!ZBalanceRight.EqualsByContent(otherObject.ZBalanceRight))
                return false;
        }

        if(WaterLoweringFlag != otherObject.WaterLoweringFlag) 
           return false;

        // Same rule for WaterLoweringValue; the flag itself was already compared above.
        if (WaterLoweringValue != null && otherObject.WaterLoweringValue != null)
        {
            if (!WaterLoweringValue.EqualsByContent(otherObject.WaterLoweringValue))
                return false;
            
        }


        // The as-casts yield null for any other type. This side must hold a non-null
        // FiltrationPropertyTO, or the call throws NullReferenceException.
        if (!((this.FiltrationProperty as FiltrationPropertyTO).EqualsByContent(otherObject.FiltrationProperty as FiltrationPropertyTO)))
            return false;

        // Parts, pressure series, water-line points and well points are compared through
        // ContentListComparer.AreEqualByContents.
        if (!ContentListComparer.AreEqualByContents(WaterLinePartTOs, otherObject.WaterLinePartTOs))
            return false;

        if (!ContentListComparer.AreEqualByContents(WaterTablePressureWallLeft_SideLeftOC, otherObject.WaterTablePressureWallLeft_SideLeftOC))
            return false;

        if (!ContentListComparer.AreEqualByContents(WaterTablePressureWallLeft_SideRightOC, otherObject.WaterTablePressureWallLeft_SideRightOC))
            return false;

        if (!ContentListComparer.AreEqualByContents(WaterTablePressureWallRight_SideLeftOC, otherObject.WaterTablePressureWallRight_SideLeftOC))
            return false;
        
        if (!ContentListComparer.AreEqualByContents(WaterTablePressureWallRight_SideRightOC, otherObject.WaterTablePressureWallRight_SideRightOC))
            return false;

        if (!ContentListComparer.AreEqualByContents(WaterLinePointsTOs, otherObject.WaterLinePointsTOs))
            return false;

        if (!ContentListComparer.AreEqualByContents(WellPointList, otherObject.WellPointList))
            return false;

        // The Flac boundary settings are compared last as plain values.
        if (Flac_LeftBoundaryCondition != otherObject.Flac_LeftBoundaryCondition)
            return false;

        if (Flac_RightBoundaryCondition != otherObject.Flac_RightBoundaryCondition)
            return false;

        if (Flac_UseLeftHorizontalCondition != otherObject.Flac_UseLeftHorizontalCondition)
            return false;

        if (Flac_UseRightHorizontalCondition != otherObject.Flac_UseRightHorizontalCondition)
            return false;

        if (Flac_UseMiddleHorizontalCondition != otherObject.Flac_UseMiddleHorizontalCondition)
            return false;

        if (Flac_ZeroPressureOnTopLeft != otherObject.Flac_ZeroPressureOnTopLeft)
            return false;

        if (Flac_ZeroPressureOnTopMiddle != otherObject.Flac_ZeroPressureOnTopMiddle)
            return false;

        if (Flac_ZeroPressureOnTopRight != otherObject.Flac_ZeroPressureOnTopRight)
            return false;

        
        return true;
    }

    #region ============================== PRİVATE METHODS ==============================

    /// <summary>
    /// Linear scan in list order that returns the first LEFT part, or null when none exists. A null
    /// WaterLinePartTOs makes the foreach throw.
    /// </summary>
    private WaterLinePartTO GetWaterLinePartTOLeft()
    {
        foreach (WaterLinePartTO wlpTO in WaterLinePartTOs)
        {
            if (wlpTO.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
                return wlpTO;
        }
        return null;
    }
    

    /// <summary>
    /// Also accepts a MIDDLE part, whichever of MIDDLE_LEFT or MIDDLE comes first in the list. That
    /// is how a single MIDDLE part serves both middle elevations.
    /// </summary>
    private WaterLinePartTO GetWaterLinePartTOCenterLeft()
    {
        foreach (WaterLinePartTO wlpTO in WaterLinePartTOs)
        {
            if (wlpTO.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT || wlpTO.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                return wlpTO;
        }
        return null;
    }

    /// <summary>
    /// Right-side counterpart: the first MIDDLE_RIGHT or MIDDLE part in list order, or null.
    /// </summary>
    private WaterLinePartTO GetWaterLinePartTOCenterRight()
    {
        foreach (WaterLinePartTO wlpTO in WaterLinePartTOs)
        {
            if (wlpTO.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT || wlpTO.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
                return wlpTO;
        }
        return null;
    }

    /// <summary>
    /// Linear scan for the first RIGHT part, or null when none exists.
    /// </summary>
    private WaterLinePartTO GetWaterLinePartTORight()
    {
        foreach (WaterLinePartTO wlpTO in WaterLinePartTOs)
        {
            if (wlpTO.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
                return wlpTO;
        }
        return null;
    }

    #endregion ============================== PRİVATE METHODS ==============================

    /// <summary>
    /// Static log4net logger for this type. The unsupported property accessors write an error
    /// through it before throwing.
    /// </summary>
    private static readonly ILog Logger = LogManager.GetLogger(typeof(WaterTO));
}
