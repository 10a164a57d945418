/*
 * Describes a section with its top, bottom and generic rebar lists and its stirrups. Two instances
 * are equal when the section ids match and each reinforcement group matches by contents. Name
 * takes no part in equality.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using VerificationModule.Utils;

namespace VerificationModule.Input {
  public class HorizontalSection {
    /// <summary>
    /// Every collection and the stirrups holder start empty rather than null, so Equals passes
    /// non-null values unless a setter replaces them.
    /// </summary>
    public HorizontalSection() {
      TopRebars = new List<Rebar>();
      BottomRebars = new List<Rebar>();
      GenericRebars = new List<Rebar>();
      ShearReinforcement = new StirrupsInformation();
    }

    public List<Rebar> TopRebars { get; set; }
    public List<Rebar> BottomRebars { get; set; }
    public StirrupsInformation ShearReinforcement { get; set; }
    public List<Rebar> GenericRebars { get; set; }
    public GeneralSection Section { get; set; }
    public override bool Equals(object obj) {
      HorizontalSection Section2 = obj as HorizontalSection;
      if (Section2 == null)
        return false;

      // Reads Section.Id on both sides, so Section must be set on both objects before comparing or
      // this line throws.
      if (this.Section.Id != Section2.Section.Id)
        return false;

      // The groups are compared in order and the method returns false at the first one that
      // differs.
      if (!VerificationUtils.AreEqualsByContents(this.TopRebars, Section2.TopRebars))
        return false;
      if (!VerificationUtils.AreEqualsByContents(this.BottomRebars, Section2.BottomRebars))
        return false;
      if (!VerificationUtils.AreEqualsByContents(this.ShearReinforcement, Section2.ShearReinforcement))
        return false;
      if (!VerificationUtils.AreEqualsByContents(this.GenericRebars, Section2.GenericRebars))
        return false;
      return true;

    }
    /// <summary>
    /// The hash uses only the section id, which Equals compares, so equal sections hash alike;
    /// an unset Section hashes to zero.
    /// </summary>
    public override int GetHashCode() {
      return Section == null ? 0 : Section.Id;
    }

    public string Name { get; set; }

  }
}
