/*
 * Evaluates a reinforced-concrete beam-column joint from its member sections, spans, heights and
 * design actions, plus a list of FRP sheets that can be added and removed. Check hands off to one
 * of three private routines, each of which builds a joint shear Vrd its own way. All three then
 * share the same tail: an effective joint width from the member widths, a core area from the
 * column depth less its covers, two principal stresses from Vrd and NsdUpper, two limits from
 * StressLimits, and the FRP term from GetFrpTraction over the sheets list. Separate methods test
 * beam proportions and size an FRP layer for an infill panel.
 */
using CAPver.Materials;
using CAPver.StressAndStrain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CAPver.Geometry
{
    /// <summary>
    /// Represent the extension of a node 
    /// </summary>
    public class Node
    {
        /// <summary>
        /// Section of the upper column
        /// </summary>
        public Section UpperColumnSection { get; set; }
        /// <summary>
        /// Lenght of the upper column
        /// </summary>
        public double UpperColumnHeight { get; set; }
        /// <summary>
        /// Section of the lower column
        /// </summary>
        public Section LowerColumnSection { get; set; }
        /// <summary>
        /// Lenght of the lower column
        /// </summary>
        public double LowerColumnHeight { get; set; }
        /// <summary>
        /// Section of the left beam
        /// </summary>
        public Section LeftBeamSection { get; set; }
        /// <summary>
        /// Span of the left beam
        /// </summary>
        public double LeftBeamSpan { get; set; }
        /// <summary>
        /// Section of the right beam
        /// </summary>
        public Section RightBeamSection { get; set; }
        /// <summary>
        /// Span of the right beam
        /// </summary>
        public double RightBeamSpan { get; set; }
        /// <summary>
        /// Multiplier on the beam tractions in CheckLocalGeoForce and on the governing moment in
        /// CheckJointFrp; left at 0 it removes those terms, and CheckByActions never reads it.
        /// </summary>
        public double gammaRd { get; set; }
        /// <summary>
        /// Design axial load acting on the upper column
        /// </summary>
        public double  NsdUpper { get; set; }
        /// <summary>
        /// Design axial load acting on the lower column
        /// </summary>
        public double  NsdLower { get; set; }
        /// <summary>
        /// Design shear load (positive if concordant with beam go up) 
        /// </summary>
        public double  Vsd { get; set; }
        /// <summary>
        /// Design bending load acting on the left beam (positive if give traction on the lower sections) 
        /// </summary>
        public double  MsdLeft { get; set; }
        /// <summary>
        /// Design bending load acting on the right beam (positive if give traction on the lower sections) 
        /// </summary>
        public double  MsdRight { get; set; }
        /// <summary>
        /// Sheets of FRP applied in the node
        /// </summary>
        public List<SheetForShear> sheets = new List<SheetForShear>();
        private bool _ApplyEpsFdLimit;
        /// <summary>
        /// If true the design FRP strain is limited at a deformation of 4‰
        /// </summary>
        public bool ApplyEpsFdLimit 
        {
            get { return _ApplyEpsFdLimit; }
            set { _ApplyEpsFdLimit = value; }
        }
        /// <summary>
        /// Results come back by position from the chosen routine. LOCAL and JOINTFRP both go to
        /// CheckJointFrp, and only BYACTIONS fills BeamToVerify. Any other value throws
        /// ArgumentException.
        /// </summary>
        public (double UpperLimit, double LowerLimit, double UsedPercentage, double UsedStress, double FrpTraction, int BeamToVerify) Check(CheckType type, int Ns, bool damaged = false)
        {
            switch (type)
            {
                case CheckType.BYACTIONS:
                    return CheckByActions(Ns, damaged);
                case CheckType.LOCAL:
                    return CheckJointFrp(Ns, damaged);
                case CheckType.GEOFORCE:
                    return CheckLocalGeoForce(Ns, damaged);
                case CheckType.JOINTFRP:
                    return CheckJointFrp(Ns, damaged);
                default:
                    throw new ArgumentException("Check type unknown");
            }
        }
        /// <summary>
        /// Builds Vrd from the design moments: each beam with a nonzero moment adds its bar tension
        /// |M| / (0.9·(H − cover)) to −|Vsd|. For example, M = 90, H = 0.5 and cover = 0.05 give 90
        /// / 0.405 = 222.2, so Vsd = 50 leaves Vrd = 172.2.
        /// </summary>
        private (double UpperLimit, double LowerLimit, double UsedPercentage, double UsedStress, double FrpTraction, int BeamToVerify) CheckByActions(int Ns, bool damaged)
        {
            /*int BeamToVerify : 
             * 0 - No beams are stressed
             * 1 - Only left beam is stressed
             * 2 - Only right beam is stressed
             * 3 - Both beams are stressed */
            double d1 = 0, d2 = 0, d3 = 0, d4 = 0, d5 = 0;
            int BeamToVerify = 0;
            double cover = 0;
            // Passed by reference to each GetMyForAxial call and shared between them; its value
            // afterwards is not read in this method.
            StressStrainResults ssr = null;
            // Starts negative so that the column shear is deducted from the beam tensions added
            // below.
            double Vrd = -Math.Abs(Vsd);
            if (LeftBeamSection != null && MsdLeft != 0)
            {
                (double, double, double, double) val;
                // The sign of the moment selects both the cover that sets the lever arm and the
                // direction of the resisting moment; item 1 of the result is compared with the
                // demand.
                if (MsdLeft > 0)
                {
                    cover = LeftBeamSection.TopCover;
                    val = LeftBeamSection.GetMyForAxial(0, ref ssr, positive: true, earthquake: true);
                }
                else 
                {
                    cover = LeftBeamSection.BottomCover;
                    val = LeftBeamSection.GetMyForAxial(0, ref ssr, positive: false, earthquake: true);
                }
                // BeamToVerify is a bit mask: 1 for the left beam, 2 for the right, 3 for both,
                // set when the acting moment is below the section's resisting moment.
                if (Math.Abs(MsdLeft) < Math.Abs(val.Item1))
                {
                    BeamToVerify = 1;
                }
                // The lever arm is 0.9 times the effective depth H − cover.
                Vrd += Math.Abs(MsdLeft) / 0.9 / (LeftBeamSection.H - cover);
            }
            // Same steps as for the left beam; cover is overwritten here, so only the last beam's
            // value survives.
            if(RightBeamSection != null && MsdRight != 0)
            {
                (double, double, double, double) val;
                if (MsdRight > 0)
                {
                    cover = RightBeamSection.TopCover;
                    val = RightBeamSection.GetMyForAxial(0, ref ssr, positive: true, earthquake: true);
                }
                else
                {
                    cover = RightBeamSection.BottomCover;
                    val = RightBeamSection.GetMyForAxial(0, ref ssr, positive: false, earthquake: true);
                }
                if (Math.Abs(MsdRight) < Math.Abs(val.Item1))
                {
                    BeamToVerify += 2;
                }
                Vrd += Math.Abs(MsdRight) / 0.9 / (RightBeamSection.H - cover);
            }
            // Effective joint width is bounded below by the widest member and above by member
            // width plus half the upper column depth (the lower column when no upper column); every
            // upper bound reads that column as RSection.
            double LowerLimit = 0;
            if (this.UpperColumnSection is RSection)
                LowerLimit = Math.Max((this.UpperColumnSection as RSection).W, LowerLimit);
            if (this.LeftBeamSection is RSection)
                LowerLimit = Math.Max((this.LeftBeamSection as RSection).W, LowerLimit);
            if (this.RightBeamSection is RSection)
                LowerLimit = Math.Max((this.RightBeamSection as RSection).W, LowerLimit);
            double UpperLimit = Double.MaxValue;
            if (this.UpperColumnSection is RSection)
                UpperLimit = Math.Min((this.UpperColumnSection as RSection).W + (this.UpperColumnSection as RSection).H / 2, UpperLimit);
            if (this.LeftBeamSection is RSection)
                UpperLimit = Math.Min((this.LeftBeamSection as RSection).W + ((this.UpperColumnSection ?? this.LowerColumnSection) as RSection).H / 2, UpperLimit);
            if (this.RightBeamSection is RSection)
                UpperLimit = Math.Min((this.RightBeamSection as RSection).W + ((this.UpperColumnSection ?? this.LowerColumnSection) as RSection).H / 2, UpperLimit);
            // With a column and beams 0.3 wide and a column depth of 0.5, the bounds are 0.3 and
            // 0.3 + 0.25 = 0.55, giving a width of 0.3; if the lower bound exceeded the upper, the
            // upper would win.
            double MaxColumnWidth = Math.Min(LowerLimit, UpperLimit);
            (d2, d4) = this.StressLimits();
            double A = 0;
            // The upper column sets the core only when it exists and carries load; otherwise the
            // lower column is read, and it must be present. A depth of 0.5 with 0.04 covers and a
            // width of 0.3 gives 0.42 × 0.3 = 0.126.
            if(this.NsdUpper != 0 && this.UpperColumnSection != null)
            {
                A = (this.UpperColumnSection.H - (this.UpperColumnSection.TopCover + this.UpperColumnSection.BottomCover)) * MaxColumnWidth;
            }
            else
            {
                A = (this.LowerColumnSection.H - (this.LowerColumnSection.TopCover + this.LowerColumnSection.BottomCover)) * MaxColumnWidth;
            }
            // f is the mean shear stress and g is half the mean axial stress; NsdUpper is used
            // even when the area came from the lower column.
            double f = Vrd / A;
            double g = this.NsdUpper / A / 2;
            // Mohr's circle gives the principal stresses g ∓ √(g² + f²). For example, g = 3 and f
            // = 4 give a root of 5, so d1 = |3 − 5| = 2 and d3 = 3 + 5 = 8.
            d1 = Math.Abs(g - Math.Sqrt(g * g + f * f));
            d3 = g + Math.Sqrt(g * g + f * f);
            d5 = this.GetFrpTraction(Ns, damaged);
            (double, double, double, double, double, int) r = (d1, d2, d3, d4, d5, BeamToVerify);
            return r;
        }
        /// <summary>
        /// Takes Vrd from the beams' capacity tractions instead of the design moments: −|Vsd| +
        /// gammaRd × the smaller of two sums. For example, sums of 300 and 250 with gammaRd = 1.2
        /// and Vsd = 100 give −100 + 300 = 200. The remaining steps repeat CheckByActions, and
        /// BeamToVerify is always 0.
        /// </summary>
        private (double UpperLimit, double LowerLimit, double UsedPercentage, double UsedStress, double FrpTraction, int BeamToVerify) CheckLocalGeoForce(int Ns, bool damaged) 
        {
            double d1 = 0, d2 = 0, d3 = 0, d4 = 0, d5 = 0;
            double Vrd = -Math.Abs(this.Vsd);
            double positiveTraction = 0;
            double negativeTraction = 0;
            if(this.LeftBeamSection != null)
            {
                positiveTraction = this.LeftBeamSection.GetTractionFromMy(true);
                negativeTraction = this.LeftBeamSection.GetTractionFromMy(false);
            }
            if (this.RightBeamSection != null)
            {
                // The flags are swapped for the right beam, so each sum pairs the two beams
                // bending in opposite directions.
                positiveTraction += this.RightBeamSection.GetTractionFromMy(false);
                negativeTraction += this.RightBeamSection.GetTractionFromMy(true);
            }
            Vrd = Vrd + this.gammaRd * Math.Min(positiveTraction, negativeTraction);
            double LowerLimit = 0;
            if (this.UpperColumnSection is RSection)
                LowerLimit = Math.Max((this.UpperColumnSection as RSection).W, LowerLimit);
            if (this.LeftBeamSection is RSection)
                LowerLimit = Math.Max((this.LeftBeamSection as RSection).W, LowerLimit);
            if (this.RightBeamSection is RSection)
                LowerLimit = Math.Max((this.RightBeamSection as RSection).W, LowerLimit);
            double UpperLimit = Double.MaxValue;
            if (this.UpperColumnSection is RSection)
                UpperLimit = Math.Min((this.UpperColumnSection as RSection).W + (this.UpperColumnSection as RSection).H / 2, UpperLimit);
            if (this.LeftBeamSection is RSection)
                UpperLimit = Math.Min((this.LeftBeamSection as RSection).W + ((this.UpperColumnSection ?? this.LowerColumnSection) as RSection).H / 2, UpperLimit);
            if (this.RightBeamSection is RSection)
                UpperLimit = Math.Min((this.RightBeamSection as RSection).W + ((this.UpperColumnSection ?? this.LowerColumnSection) as RSection).H / 2, UpperLimit);
            double MaxColumnWidth = Math.Min(LowerLimit, UpperLimit);
            (d2, d4) = this.StressLimits();
            double A = 0;
            // Same core-area rule as CheckByActions, including the nonzero NsdUpper condition.
            if (this.NsdUpper != 0 && this.UpperColumnSection != null)
            {
                A = (this.UpperColumnSection.H - (this.UpperColumnSection.TopCover + this.UpperColumnSection.BottomCover)) * MaxColumnWidth;
            }
            else
            {
                A = (this.LowerColumnSection.H - (this.LowerColumnSection.TopCover + this.LowerColumnSection.BottomCover)) * MaxColumnWidth;
            }
            double f = Vrd / A;
            double g = this.NsdUpper / A / 2;
            d1 = Math.Abs(g - Math.Sqrt(g * g + f * f));
            d3 = g + Math.Sqrt(g * g + f * f);
            d5 = this.GetFrpTraction(Ns, damaged);
            (double, double, double, double, double, int) r = (d1, d2, d3, d4, d5, 0);
            return r;
        }
        /// <summary>
        /// Capacity route: beam and column resisting moments are carried to the joint centre, the
        /// weaker side governs, and Vrd becomes the resulting bar tension less the matching column
        /// shear.
        /// </summary>
        private (double UpperLimit, double LowerLimit, double UsedPercentage, double UsedStress, double FrpTraction, int BeamToVerify) CheckJointFrp(int Ns, bool damaged)
        {
            double d1 = 0, d2 = 0, d3 = 0, d4 = 0, d5 = 0;
            StressStrainResults ssr = null;
            int numBeams = 0;
            double Hc = 0;
            double Lb = 0, Hb = 0;
            double Mc1 = 0, Mc2 = 0, Mb1 = 0, Mb2 = 0, MbForCnV = 0;
            double cover = 0;
            // Average column depth when both columns exist, otherwise the one present; used only
            // to scale the beam moments.
            if (this.UpperColumnSection != null && this.LowerColumnSection != null)
                Hc = (this.UpperColumnSection.H + this.LowerColumnSection.H) / 2;
            else if (this.UpperColumnSection != null)
                Hc = (this.UpperColumnSection.H);
            else
                Hc = (this.LowerColumnSection.H);
            if(this.LeftBeamSection != null)
            {
                // Scaling by x / (x − Hc/2), with x = L/3, extends a linear moment diagram that
                // vanishes at a third of the span from the column face to the joint centre. For
                // example, L = 6 and Hc = 0.5 give 2 / 1.75 = 1.143, so My = 100 becomes 114.3.
                Mc1 = this.LeftBeamSection.GetMyForAxial(0, ref ssr, positive: true, earthquake: true).My * (LeftBeamSpan / 3) / (LeftBeamSpan / 3 - Hc / 2);
                Mc2 = -this.LeftBeamSection.GetMyForAxial(0, ref ssr, positive: false, earthquake: true).My * (LeftBeamSpan / 3) / (LeftBeamSpan / 3 - Hc / 2);
                Hb = this.LeftBeamSection.H;
                numBeams++;
                Lb = LeftBeamSpan;
            }
            if (this.RightBeamSection != null)
            {
                // The right beam's opposite-sign capacities join each sum, so Mc1 and Mc2 each
                // pair the left and right beams bending against each other.
                Mc1 -= this.RightBeamSection.GetMyForAxial(0, ref ssr, positive: false, earthquake: true).My * (RightBeamSpan / 3) / (RightBeamSpan / 3 - Hc / 2);
                Mc2 += this.RightBeamSection.GetMyForAxial(0, ref ssr, positive: true, earthquake: true).My * (RightBeamSpan / 3) / (RightBeamSpan / 3 - Hc / 2);
                Hb += this.RightBeamSection.H;
                numBeams++;
                Lb += RightBeamSpan;
            }
            // These are averaged over the beams present; with no beams, 0/0 gives NaN.
            Hb = Hb / numBeams;
            Lb = Lb / numBeams;
            // The larger beam-side sum is kept, and the cover is taken from the face that matches
            // that bending direction.
            if (Mc1 > Mc2)
            {
                MbForCnV = Mc1;
                if (this.LeftBeamSection != null)
                    cover = this.LeftBeamSection.TopCover;
                else
                    cover = this.RightBeamSection.BottomCover;
            }
            else
            {
                MbForCnV = Mc2;
                if (this.LeftBeamSection != null)
                    cover = this.LeftBeamSection.BottomCover;
                else
                    cover = this.RightBeamSection.TopCover;
            }
            if (this.UpperColumnSection != null)
            {
                // Hc is reset to the upper column depth, replacing the average, and this value is
                // what Mc and Vrd use below.
                Hc = this.UpperColumnSection.H;
                // Column resisting moments use each column's own axial load, with the sign
                // reversed for compression, scaled by half that column's own height.
                Mb1 = -this.UpperColumnSection.GetMyForAxial(-NsdUpper, ref ssr, positive: false, earthquake: true).My * (this.UpperColumnHeight / 2) / (this.UpperColumnHeight / 2 - Hb / 2);
                Mb2 = this.UpperColumnSection.GetMyForAxial(-NsdUpper, ref ssr, positive: true, earthquake: true).My * (this.UpperColumnHeight / 2) / (this.UpperColumnHeight / 2 - Hb / 2);
            }
            if (this.LowerColumnSection != null)
            {
                if (Hc == 0)
                    Hc = this.LowerColumnSection.H;
                // The lower column joins with its flags swapped relative to the upper one, so Mb1
                // and Mb2 each combine the columns in one sway direction.
                Mb1 += this.LowerColumnSection.GetMyForAxial(-NsdLower, ref ssr, positive: true, earthquake: true).My * (this.LowerColumnHeight / 2) / (this.LowerColumnHeight / 2 - Hb / 2);
                Mb2 -= this.LowerColumnSection.GetMyForAxial(-NsdLower, ref ssr, positive: false, earthquake: true).My * (this.LowerColumnHeight / 2) / (this.LowerColumnHeight / 2 - Hb / 2);
            }
            // The column-side capacity is the smaller of the two directions.
            double Mb = Math.Min(Mb1, Mb2);
            // The heights are halved only when both columns exist with positive heights; a height
            // set without its section still counts in the sum.
            double H0 = this.UpperColumnHeight + this.LowerColumnHeight;
            if (this.UpperColumnSection != null && this.LowerColumnSection != null && this.UpperColumnHeight > 0 && this.LowerColumnHeight > 0)
                H0 = H0 / 2;
            double xi = Lb / 3;
            // The weaker of the column and beam sides, times gammaRd, is brought back from the
            // centre to the face. For example, 1.2 × 114.3 × (2 − 0.25) / 2 = 120.0.
            double Mc = this.gammaRd * Math.Min(Mb, MbForCnV) * (xi - Hc / 2) / xi;
            // Bar tension less column shear. With Hb = 0.5, cover 0.05, Lb = 6 and H0 = 3: 120 /
            // 0.405 = 296.3 and 120 / 1.75 × (2/3) = 45.7, so Vrd ≈ 250.6.
            double Vrd = (Mc / 0.9 / (Hb - cover)) - Mc / (Lb / 3 - Hc / 2) * (Lb / 3 / H0);
            double LowerLimit = 0;
            if (this.UpperColumnSection is RSection)
                LowerLimit = Math.Max((this.UpperColumnSection as RSection).W, LowerLimit);
            if (this.LeftBeamSection is RSection)
                LowerLimit = Math.Max((this.LeftBeamSection as RSection).W, LowerLimit);
            if (this.RightBeamSection is RSection)
                LowerLimit = Math.Max((this.RightBeamSection as RSection).W, LowerLimit);
            double UpperLimit = Double.MaxValue;
            if (this.UpperColumnSection is RSection)
                UpperLimit = Math.Min((this.UpperColumnSection as RSection).W + (this.UpperColumnSection as RSection).H / 2, UpperLimit);
            if (this.LeftBeamSection is RSection)
                UpperLimit = Math.Min((this.LeftBeamSection as RSection).W + ((this.UpperColumnSection ?? this.LowerColumnSection) as RSection).H / 2, UpperLimit);
            if (this.RightBeamSection is RSection)
                UpperLimit = Math.Min((this.RightBeamSection as RSection).W + ((this.UpperColumnSection ?? this.LowerColumnSection) as RSection).H / 2, UpperLimit);
            double MaxColumnWidth = Math.Min(LowerLimit, UpperLimit);
            (d2, d4) = this.StressLimits();
            double A = 0;
            // Unlike the other two routines, the upper column is used whenever it exists, whatever
            // NsdUpper is.
            if (this.UpperColumnSection != null)
            {
                A = (this.UpperColumnSection.H - (this.UpperColumnSection.TopCover + this.UpperColumnSection.BottomCover)) * MaxColumnWidth;
            }
            else
            {
                A = (this.LowerColumnSection.H - (this.LowerColumnSection.TopCover + this.LowerColumnSection.BottomCover)) * MaxColumnWidth;
            }
            double f = Vrd / A;
            double g = this.NsdUpper / A / 2;
            d1 = Math.Abs(g - Math.Sqrt(g * g + f * f));
            d3 = g + Math.Sqrt(g * g + f * f);
            d5 = this.GetFrpTraction(Ns, damaged);
            (double, double, double, double, double, int) r = (d1, d2, d3, d4, d5, 0);
            return r;
        }
        /// <summary>
        /// fcd comes from the first rectangular member in the order upper column, lower column,
        /// left beam, right beam; with none it stays 0 and both limits are 0. For example, fcd = 16
        /// gives (1.2, 8).
        /// </summary>
        private (double, double) StressLimits()
        {
            double fcd = 0;
            if (this.UpperColumnSection is RSection)
                fcd = ((this.UpperColumnSection as RSection).Material as Concrete).fcd;
            else if (this.LowerColumnSection is RSection)
                fcd = ((this.LowerColumnSection as RSection).Material as Concrete).fcd;
            else if (this.LeftBeamSection is RSection)
                fcd = ((this.LeftBeamSection as RSection).Material as Concrete).fcd;
            else if (this.RightBeamSection is RSection)
                fcd = ((this.RightBeamSection as RSection).Material as Concrete).fcd;
            double uppertLimit = 0.3 * Math.Sqrt(fcd);
            double lowerLimit = 0.5 * fcd;
            return (uppertLimit, lowerLimit);
        }
        /// <summary>
        /// Return the axial load that frps can resist
        /// </summary>
        /// <param name="Ns">sign of the axial load</param>
        /// <param name="damaged">True if you want to consider the frps damaged</param>
        /// <returns></returns>
        public double GetFrpTraction(int Ns, bool damaged)
        {
            double Tfrp = 0;
            double h1 = 0, bc = 0, eps_fd;
            Concrete concrete = null;
            if (this.LeftBeamSection != null)
            {
                h1 = this.LeftBeamSection.H;
                // The concrete comes from the left beam if present, otherwise the right; fcm feeds
                // the strain bound.
                concrete = (this.LeftBeamSection as RSection).Material as Concrete;
            }
            if (this.RightBeamSection != null)
            {
                if (this.RightBeamSection.H > h1)
                    h1 = this.RightBeamSection.H;
                if (concrete == null)
                    concrete = (this.RightBeamSection as RSection).Material as Concrete;
            }
            double h2 = 0;
            if (this.LowerColumnSection != null)
            {
                h2 = this.LowerColumnSection.H;
                bc = (this.LowerColumnSection as RSection).W;
            }
            if (this.UpperColumnSection != null && this.UpperColumnSection.H > h2)
            {
                h2 = this.UpperColumnSection.H;
                bc = (this.UpperColumnSection as RSection).W;
            }
            double beta = Math.Atan2(h1, h2);
            foreach (SheetForShear sheetEl in this.sheets)
            {
                Frp sheet = sheetEl.Material as Frp;
                double Af = sheetEl.GetArea(h2, h1, Ns);
                if (Af > 0)
                {
                    double feu = Af * sheet.Ef;
                    // The design strain is the smaller of the sheet's own limit and a bound that
                    // falls as the sheet stiffness Af·Ef rises.
                    eps_fd = Math.Min(sheet.epsFd, 34 * Math.Pow(Math.Pow(concrete.fcm, 2.0 / 3.0) / feu, 0.6));
                    if (this.ApplyEpsFdLimit && eps_fd > 0.004)
                        eps_fd = 0.004;
                    Tfrp += eps_fd * feu / (h2 * bc / Math.Sin(beta));
                }
            }
            // Damage cuts the summed contribution by 20 percent.
            if (damaged)
                Tfrp *= 0.8;
            return Tfrp;
        }
        /// <summary>
        /// Check if the height aspect ratio of the beams meets the NTC 18 requirements
        /// </summary>
        /// <returns>True if the requirements are met</returns>
        public bool CheckBeamsHeight()
        {
            bool result = true;
            if (this.LeftBeamSection != null && this.RightBeamSection != null && Math.Min(this.LeftBeamSection.H, this.RightBeamSection.H) < 0.75 * Math.Max(this.LeftBeamSection.H, this.RightBeamSection.H))
                result = false;
            return result;
        }
        /// <summary>
        /// Check if the width aspect ratio of the beams meets the NTC 18 requirements
        /// </summary>
        /// <returns>True if the requirements are met</returns>
        public bool CheckBeamsWidth()
        {
            bool result = true;
            double maxWidth = 0;
            if (this.UpperColumnSection != null)
                maxWidth = (this.UpperColumnSection as RSection).W;
            if (this.LowerColumnSection != null && (this.LowerColumnSection as RSection).W > maxWidth)
                maxWidth = (this.LowerColumnSection as RSection).W;
            if(this.LeftBeamSection != null && (this.LeftBeamSection as RSection).W < 0.75 * maxWidth)
                result = false;
            if(this.RightBeamSection != null && (this.RightBeamSection as RSection).W < 0.75 * maxWidth)
                result = false;
            return result;
        }
        /// <summary>
        /// Add a sheet to the node
        /// </summary>
        /// <param name="s">sheet to add</param>
        public void Add(SheetForShear s)
        {
            // There is no duplicate check, so a sheet added twice counts twice in GetFrpTraction.
            this.sheets.Add(s);
        }
        /// <summary>
        /// Remove a sheet from the node
        /// </summary>
        /// <param name="s">sheet to remove</param>
        public void Remove(SheetForShear s)
        {
            // List.Remove drops only the first matching entry and does nothing if the sheet is
            // absent.
            this.sheets.Remove(s);
        }
        /// <summary>
        /// Sizes a sheet layer for an infill panel: Fvd is the smaller of a shear-sliding term and
        /// a diagonal-strut term built from the column stiffness E·J. s is Fvd, less 0.4·NsdUpper
        /// but never below Fvd/2, divided by cos α2, Ffd and Tf. The angle arrives in degrees.
        /// H_diag equals column.H·sin α2.
        /// </summary>
        public (double s, double Hdiag) CheckInfill(double Lb, double Hc, double t, double Fk, double Fvk0, double angle, SheetForShear sheet, RSection column)
        {
            double alfa2 = angle * Math.PI / 180;
            double alfa1 = Math.Atan2(Hc, Lb);
            double E_inf = (column.Material as Concrete).Ecm;
            double kPaToNperm = 1000 * Fk;
            double J = Math.Pow(column.H, 3) * column.W / 12;
            double Fvd = Math.Min(Fvk0 * Lb * t / 0.6, 0.8 * Fk * Math.Pow(Math.Cos(alfa1), 2) * Math.Pow(E_inf / kPaToNperm * J * Hc * Math.Pow(t, 3), 0.25));
            // For example, Fvd = 100 with NsdUpper = 50 gives 100 − 20 = 80; with NsdUpper = 200
            // the floor of 50 applies, which happens once NsdUpper ≥ 1.25·Fvd.
            double s = Math.Max(Fvd / 2, Fvd - 0.4 * this.NsdUpper) / Math.Cos(alfa2) / (sheet.Material as Frp).Ffd / sheet.Tf;
            double H_diag = column.H * Math.Cos(Math.PI / 2 - alfa2);
            return (s, H_diag);
        }
    }
}
