/*
 * Defines a geopile structural element together with the containers for its computed results.
 * Geopile holds the input geometry, section, spacing, capacity and a list of MpData moment limits
 * by depth. GeopileResults links back to one Geopile and holds per-depth arrays for bending, shear
 * and soil reaction, plus AnchorForce pairs. The result arrays start empty rather than null, so
 * readers can enumerate them before a computation fills them.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class Geopile : BaseStructuralElement
    {
        /// <summary>
        /// Only the parameterless constructor clears Wall; the id overload leaves it as the base
        /// constructor sets it.
        /// </summary>
        public Geopile() : base()
        {
            Wall = null;
        }

        public Geopile(int id) : base(id)
        {
        }

        public PhysicalLength X { get; set; }

        public PhysicalLength TopElevation { get; set; }

        public PhysicalLength BottomElevation { get; set; }

        public GeneralSection Section { get; set; }

        public PhysicalLength HorizontalSpacing { get; set; }

        public PhysicalMoment PileCapacity { get; set; }

        public PhysicalPure Efficiency { get; set; }

        public List<MpData<PhysicalMoment>> MpList { get; set; }

        /// <summary>
        /// Derived, not stored: setting IsIsolated to false makes IsContinuous true.
        /// </summary>
        public bool IsContinuous => !IsIsolated;

        public bool IsIsolated { get; set; }    
    }

    /// <summary>
    /// Two-component force with the x component at index 0 and the z component at index 1, as the
    /// two-argument constructor stores them. Any other index throws IndexOutOfRangeException.
    /// </summary>
    public class AnchorForce
    {
        public double[] Force;

        public AnchorForce()
        {
            Force = new double[2];
        }

        public AnchorForce(double fx, double fz)
        {
            Force = new double[2];
            Force[0] = fx;
            Force[1] = fz;
        }

        public double this[int key]
        {
            get { return Force[key]; }
            set { Force[key] = value; }
        }

    }

    public class GeopileResults
    {
        public Geopile Geopile { get; set; }
        public bool Computed { get; set; }

        public double FSinput { get; set; }
        public double DIRinput { get; set; }

        public PointXZ Position { get; set; }

        public string Case { get; set; }
        public PhysicalLoad Force { get; set; }
        public PhysicalMoment Moment { get; set; }
        public PhysicalLength Zeqv { get; set; }
        public double[] Z { get; set; }
        public double[] Bending { get; set; }
        public double[] Shear { get; set; }
        public double[] Soilreaction { get; set; }
        public double[] PlasticHingePos { get; set; }

        public AnchorForce[] AnchorForceArray { get; set; }

        /// <summary>
        /// Computed starts false and both scalar inputs start at 0, marking the results as not yet
        /// filled.
        /// </summary>
        public GeopileResults()
        {
            Computed = false;
            FSinput = 0;
            DIRinput = 0;
            Z = new double[0];
            Bending = new double[0];
            Shear = new double[0];
            Soilreaction = new double[0];
            PlasticHingePos = new double[0];
            AnchorForceArray = new AnchorForce[0];
        }

        /// <summary>
        /// A null geopile leaves Geopile unset, which gives the same state as the parameterless
        /// constructor.
        /// </summary>
        public GeopileResults(Geopile g) : this()
        {
            if (g != null)
            {
                if (g != null)
                {
                    Geopile = g;
                }
            }
        }
    }
}
