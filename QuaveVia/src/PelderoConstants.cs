/*
 * Holds shared tolerances, iteration limits and debug log folders as static members, so other code
 * reads them without creating an instance.
 */
using System;

namespace QuaveVia
{
    public class PelderoConstants
    {
        #region Debug Parameters

        #region VerticalSolutionProvider
        /// <summary>
        /// Negating the base-10 logarithm of 1e-6 turns that tolerance into a positive count of
        /// decimal places.
        /// </summary>
        public static readonly int Round_Tolerance = -(int)Math.Log10(0.000001); // Round_Tolerance to 6 decimal places

        public const string LogPath = @"C:\ProgramData\ParatiePlus\14\DebugVSP";
        public const string LogPath_2 = @"C:\ProgramData\ParatiePlus\14\DEBUG MODEL CHECKER";

        /// <summary>
        /// These iteration bounds are declared as double, not int.
        /// </summary>
        public const double MaxIterationNumber = 40;
        public const double MinIterationNumber = 8;
        public const double FS_Tolerance = 0.0001;
        /// <summary>
        /// This engineering tolerance is 100 times looser than FS_Tolerance (0.01 against 0.0001).
        /// </summary>
        public const double FS_Engineering_tolerance = 0.01;
        public const double Delta_Tolerance = 0.0001;

        /// <summary>
        /// These are static readonly rather than const, so their values are read at run time and
        /// are not copied into the code that uses them.
        /// </summary>
        public static readonly double Tolerance = 0.000001;
        public static readonly double Vertical_Tolerance = 0.000001;
        #endregion
        #endregion
    }
}
