using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;

namespace ParatiePlus.Service.Core;

/// <summary>
/// Section catalogues plus equivalent properties derived from wall sections.
/// </summary>
public interface ISectionService
{

    /// <summary>
    /// Retrieves the list of all beam sections (only steel beams i.e. I)
    /// </summary>
    List<BeamSection> GetIBeamSectionsList();

    List<BeamSection> GetCBeamSectionsList();

    /// <summary>
    /// Retrieves the list of all pipes (circular concrete beams)
    /// </summary>
    List<BeamSection> GetPipeSectionsList();

    /// <summary>
    /// Retrieves the list of all sheet pile sections
    /// </summary>
    List<SheetPileSection> GetSheetPileSectionsList();

    /// <summary>
    /// Retrieve a beam section from it's code
    /// </summary>
    BeamSection GetBeamSectionByCode(string code);

    /// <summary>
    /// Retrieve a sheet pile section from it's code
    /// </summary>
    SheetPileSection GetSheetPileSectionByCode(string code);

    /// <summary>
    /// Retrieve a pipe from it's code
    /// </summary>
    BeamSection GetPipeSectionByCode(string code);

    /// <summary>
    /// Retrieves the list of all possible concrete section types
    /// </summary>
    List<ConcreteSectionTypeEnum> GetConcreteSectionTypes();

    /// <summary>
    /// Retrieves the list of all possible steel section types
    /// </summary>
    List<SteelSectionTypeEnum> GetSteelSectionTypes();


    /// <summary>
    /// Section type lists used to fill the waler and annular ring choices.
    /// </summary>
    List<WalerSectionTypeEnum> GetWalerSectionTypes();

    List<AnnularRingSectionTypeEnum> GetAnnularRingSectionTypes(); 

    /// <summary>
    /// Calculates the equivalent inertia for a given wall section
    /// </summary>
    PhysicalMomentOfInertiaPerUnit CalculateEquivalentInertiaPerUnit(GeneralSection wallSection);

    /// <summary>
    /// Calculates the equivalent area for a general wall section
    /// </summary>
    PhysicalAreaPerUnit CalculateEquivalentAreaPerUnit(GeneralSection wallSection);

    /// <summary>
    /// Calculates the equivalent thickness for a general wall section
    /// </summary>
    PhysicalLength CalculateEquivalentThickness(GeneralSection wallSection);



    /// <summary>
    /// Distance between the elements of a combined wall section.
    /// </summary>
    PhysicalLength CalculateCombinedElementDistance(CombinedWallSection wallSection);

    /// <summary>
    /// Adds to the catalogues; the O beam sections are read back with GetPipeSectionsList.
    /// </summary>
    void AddIBeamSection(BeamSection beamSection);
    void AddOBeamSection(BeamSection beamSection);
    void AddCBeamSection(BeamSection beamSection);
    void AddSheetPileSection(SheetPileSection sheetPileSection);
}
