/*
 * Declares the interface for building XY plot data and the lists of names a caller can choose
 * from, plus enums for soil, support, settlement-estimate, soil-side and truss/slab result kinds.
 * Callers can ask a design section for its available wall results, envelopes and XY results, the
 * possible sources of a result, and its beams, tiebacks, rakers, springs, supports, rings, trusses
 * and slabs. Plots can be requested by stages, on one wall at one stage, or as a wall envelope,
 * and all of them return XYdata.
 */
using ParatiePlus.TransferObject.Result;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.Service.Engine
{
    public interface IXYplotsService
    {
        
        /// <summary>
        /// Each axis has its own result, wall name, source and PhysicalLength depth, so X and Y can
        /// come from different walls or depths.
        /// </summary>
        XYdata GetSingleXYplotByStages(DesignSection ds, DesignAssumption da, string rX, string wX, string sourceX, PhysicalLength zX, string rY, string wY, string sourceY, PhysicalLength zY);

        XYdata GetSingleXYplotOnWall(DesignSection ds, DesignAssumption da, Stage stage, string result, string wname, string source);

        /// <summary>
        /// Unlike the single-wall plot, this takes no design section, assumption or stage and
        /// returns a list of XYdata rather than one.
        /// </summary>
        List<XYdata> GetEnvelopeXYplotOnWall(string result, string wname, string source);

        List<string> GetAvailableWallResults(DesignSection ds);

        List<string> GetAvailableWallEnvelopes(DesignSection ds);

        List<string> GetAvailableXYResults(DesignSection ds);

        List<string> GetPossibleResultSources(string result, DesignSection ds, string wsel = null, bool onlybeams = false);

        List<string> GetAllPossibleBeams(DesignSection ds, string wsel = null);

        List<string> GetAllPossibleTiebacks(DesignSection ds, string wsel = null);

        List<string> GetAllPossibleRakers(DesignSection ds, string wsel = null);

        List<string> GetAllPossibleSprings(DesignSection ds, string wsel = null);

        List<string> GetAllPossibleFixedSupports(DesignSection ds, string wsel = null);

        List<string> GetAllPossibleAnnularRings(DesignSection ds, string wsel = null);

        /// <summary>
        /// Trusses and slabs take no optional wall selection, unlike the other GetAllPossible
        /// queries.
        /// </summary>
        List<string> GetAllPossibleTrusses(DesignSection ds);

        List<string> GetAllPossibleSlabs(DesignSection ds);
    }

    public enum SoilResultsEnum
    {
        SIGMA_H,      
        SIGMA_V,      
        PORE,         
        THRUST_RATIO, 
        TAU
    }

    public enum SupportResultsEnum
    { 
        SUPPORT_FORCE, 
        SUPPORT_MOMENT 
    }

    public enum SettlementEstimEnum
    {
        PPLUS_NOVA,
        CLOUGH_OROURKE_SANDS,
        CLOUGH_OROURKE_CLAYS,
        BOONE_WESTLAND,
        KJHH
    }

    public enum SoilResultsSourceEnum
    { 
        UPHILL, 
        DOWNHILL 
    }

    public enum TrussSlabResultsEnum
    { 
        STRUT_FORCE, 
        SLAB_MOMENT 
    }
}
