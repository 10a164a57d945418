/*
 * Holds the top and bottom shear, moment and axial values, sections and quotas of one element as
 * plain settable properties, with no checks tying them together.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Runtime.CompilerServices;

namespace VerificationModule.Input {
  public class HorizontalElement {
    public double TopShear { get; set; }
    public double BottomShear { get; set; }
    public double TopMoment { get; set; }
    public double BottomMoment { get; set; }
    public HorizontalSection TopSection { get; set; }
    public HorizontalSection BottomSection { get; set; }

    public double TopQuota { get; set; }
    public double BottomQuota { get; set; }
    public int Id { get; set; }

        public double TopAxial { get; set; }
        public double BottomAxial { get; set; }

        /// <summary>
        /// Fixed at 1000000 and read-only; nothing in this class adds it to Id.
        /// </summary>
        public static int CombinedWallOffset { get { return combinedWallOffset; } }

        static private readonly int combinedWallOffset = 1000000;
    }
}
