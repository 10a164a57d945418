/*
 * Holds the data of one entry in RetainingWallWizardData.Tiebacklist. This covers lengths, angle,
 * spacing, tributary values, forces and preload, then input parameters, the tieback, strut and
 * waler sections, and a name. It has no logic, and each property is marked DataMember with
 * EmitDefaultValue = false.
 */
using ParatiePlusLocalization;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Runtime.Serialization;

namespace ParatiePlus.TransferObject;
public class RetainingWallWizardTiebackData
{
    /// <summary>
    /// Assigns nothing, so every property keeps its type default; Name and the PhysicalLength
    /// members start as null, and callers must set whatever they later read.
    /// </summary>
    public RetainingWallWizardTiebackData()
    {

    }

    //ancrage
    [DataMember(EmitDefaultValue = false)]
    public PhysicalLength Z { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalLength FreeLength { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalLength BondLength { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalAngle Angle { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalLength HorizontalSpacing { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalLength TributaryLength { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalLength TributaryZeta { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalPressure TributarylateralStress { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalForce UltimateForce { get; set; }

    /// <summary>
    /// No DataMember Name is set, so the property name, spelling included, is also its
    /// data-contract member name; renaming it stops data written under the old name from being read
    /// into it.
    /// </summary>
    [DataMember(EmitDefaultValue = false)]
    public PhysicalForce DesignForcoForStrut { get; set; }

   [DataMember(EmitDefaultValue = false)]
    public PhysicalForce Preload { get; set; }

    //parametri input

    [DataMember(EmitDefaultValue = false)]
    public PhysicalLength DrillingDiameter { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalPure AlfaCoefficient { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalLength Flac_TypicalGroutMovement { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalPressure Qskin { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public TieBackSection Section { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public GeneralSection StrutSection { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public WalerSection WalerSection { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public string Name { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalForce StrutNbRd { get; set; }

    [DataMember(EmitDefaultValue = false)]
    public PhysicalPure StrutSlenderness { get; set; }


}
