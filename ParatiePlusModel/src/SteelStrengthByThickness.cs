/*
 * Holds one steel strength entry for a given thickness: strength, Fu and allowable stress, each
 * built empty by the constructor. The == and != operators compare two entries field by field.
 */
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model;

public class SteelStrengthByThickness
{
    public SteelStrengthByThickness()
    {
        Thickness = new PhysicalLength();
        Strength = new PhysicalPressure();
        this.Fu = new PhysicalPressure();
        this.AllowableStress = new PhysicalPressure();
    }
    public PhysicalLength Thickness { get; set; }
    public PhysicalPressure Strength { get; set; }
    /// <summary>
    /// Steel’s nominal strength in tensile stress. Until now there is no official guideline of value tensile strength of steel. This can be determined by experiments.
    /// </summary>
    public PhysicalPressure Fu { get; set; }
    /// <summary>
    /// Allowable Stress.
    /// </summary>
    public PhysicalPressure AllowableStress { get; set; }
    /// <summary>
    /// Both nulls are equal, and one null against an object is unequal. Otherwise AllowableStress,
    /// Fu, Strength and Thickness are compared in that order with their own != operator, and the
    /// first difference returns false. The is null patterns do not call this operator again, so
    /// they avoid endless recursion.
    /// </summary>
    public static bool operator ==(SteelStrengthByThickness a, SteelStrengthByThickness b)
    {
        if (a is null && b is not null)
        {
            return false;
        }

        if (a is not null && b is null)
        {
            return false;
        }

        if (a is null && b is null)
        {
            return true;
        }

        if (a.AllowableStress != b.AllowableStress)
        {
            return false;
        }

        if (a.Fu != b.Fu)
        {
            return false;
        }

        if (a.Strength != b.Strength)
        {
            return false;
        }

        if (a.Thickness != b.Thickness)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Mirrors == with every result inverted. For example, two null entries give false, and entries
    /// that differ only in Thickness give true.
    /// </summary>
    public static bool operator !=(SteelStrengthByThickness a, SteelStrengthByThickness b)
    {
        if (a is null && b is not null)
        {
            return true;
        }

        if (a is not null && b is null)
        {
            return true;
        }

        if (a is null && b is null)
        {
            return false;
        }

        if (a.AllowableStress != b.AllowableStress)
        {
            return true;
        }

        if (a.Fu != b.Fu)
        {
            return true;
        }

        if (a.Strength != b.Strength)
        {
            return true;
        }

        if (a.Thickness != b.Thickness)
        {
            return true;
        }

        return false;
    }
}
