/*
 * Turns model settings into text lines for an analysis input deck. Each element class holds its
 * values, set once in its constructor or later through setters. Its Render method writes a keyword
 * followed by those values, joined by Constants.ParameterSeparator, with each double formatted by
 * DoubleNumberRenderer.RenderDoubleNumber. OptionElement does the most work: its constructor reads
 * an AnalysisProperty and a DesignSection and turns absent quantities into defaults, and Render
 * then emits a sequence of option lines, most of them only under a condition. Every class's
 * ToString returns Render, so string interpolation and Render give the same text.
 */
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Globalization;

using SolreNix;
namespace ParatieAnalysis.Input
{
    /// <summary>
    /// Represents an Option element
    /// maxIterationNumber: Maximum number of iterations (written only when set)
    /// defaultSubSteps: Default number of subdivisions (default: 1)
    /// totalStressPathOnly: Option control TSPonly (default: No)
    /// noTension: Option control notension (default: No)
    /// arching: Option control arching (default: No)
    /// archingMinActivePressure: Active pressure (default: 0)
    /// alpha_up: Override Up   - overall KSCALE Up Factor (default: 0)
    /// alpha_down: Override Down - overall KSCALE Down Factor (default: 0)
    /// axisymmOption: Axisymm Option (default: false)
    /// wgap: Consider gap between U-Plane and R-Slave (default: false)
    /// ContactAlgorithm: Option control contact  (default: Lagrange)
    ///                   penalty maxpenetration penaltyfactorforcontact
    /// zdof: Option control dofs active (default: LATERAL)
    /// </summary>
    public class OptionElement : IBaseElement
    {
        /// <summary>
        /// Stays -1 unless the analysis property holds a positive count. Render writes the itemax
        /// line only for values above zero, so -1 means no line is written.
        /// </summary>
        int maxIterationNumber = -1;
        /// <summary>
        /// The constructor overwrites this with the property's value without checking it. Render
        /// acts only on values above 1, so 0, 1 or a negative count all produce no subdivision
        /// line.
        /// </summary>
        int defaultSubSteps = 1;
        bool totalStressPathOnly;
        bool noTension;
        /// <summary>
        /// Set only by the constructor's stage scan, and only to true. When true, Render emits the
        /// "option find safety" line.
        /// </summary>
        bool findSafety;
        bool arching;
        double archingMinActivePressure;
        /// <summary>
        /// The constructor assigns this on every path, using 0.0 when the quantity is absent. The
        /// initializer value is therefore replaced before Render ever reads the field.
        /// </summary>
        double archingMaxPassivePressure = 1;
        /// <summary>
        /// Only positive values count as set. Render writes the subgrade stiffness line when either
        /// alpha is above zero, so zero or negative pairs produce nothing.
        /// </summary>
        double alpha_up;
        double alpha_down;
        bool axisymmOption;

        /// <summary>
        /// True only when the property asks for the gap and the design section also has slave
        /// elements. Either condition alone leaves it false.
        /// </summary>
        bool wgap;

        /// <summary>
        /// Any value other than PENALTY is rendered as a lagrange contact line.
        /// </summary>
        ContactAlgorithmTypeEnum ContactAlgorithm;
        /// <summary>
        /// Default 0. Taken from the property only under PENALTY, and written only under PENALTY.
        /// </summary>
        double maxpenetration;
        /// <summary>
        /// Default 100. Overridden only under PENALTY when the property holds a value.
        /// </summary>
        double penaltyfactorforcontact;

        /// <summary>
        /// When true, Render writes a dofs line naming PLANE. When false, no dofs line is written.
        /// </summary>
        bool zdofactive;

        /// <summary>
        /// Holds the enum value cast to int, so the hinges line shows the enum's numeric value
        /// rather than its name.
        /// </summary>
        int PlasticHingeAlgorithm;
        double PlasticHingeHardening;
        double PlasticHingeStifperc;

        /// <summary>
        /// Instance constructor
        /// </summary>
        /// <param name="analysisProperty">Analysis property</param>
        /// <param name="designSection">Design section</param>
        public OptionElement(AnalysisProperty analysisProperty, DesignSection designSection)
        {
            // A zero or negative MaxIterationNumber keeps the -1 sentinel, so no itemax line is
            // rendered.
            if (analysisProperty.MaxIterationNumber > 0)
            {
                this.maxIterationNumber = analysisProperty.MaxIterationNumber;
            }

            // Copied as is. Any filtering of values not above 1 happens only in Render.
            this.defaultSubSteps = analysisProperty.DefaultSubSteps;

            this.totalStressPathOnly = analysisProperty.TotalStressPathOnly;

            this.noTension = analysisProperty.NoTension;

            this.arching = analysisProperty.Arching;
            // Each quantity may be null or may wrap a null Value, and both cases become 0.0. For
            // example, a ArchingMaxPassivePressure object whose Value is null gives 0.0 here, and
            // Render would still write it when arching is on.
            this.archingMaxPassivePressure = ((analysisProperty.ArchingMaxPassivePressure != null) && (analysisProperty.ArchingMaxPassivePressure.Value.HasValue)) ? analysisProperty.ArchingMaxPassivePressure.Value.Value : 0.0;
            this.archingMinActivePressure = ((analysisProperty.ArchingMinActivePressure != null) && (analysisProperty.ArchingMinActivePressure.Value.HasValue)) ? analysisProperty.ArchingMinActivePressure.Value.Value : 0.0;

            // Missing alphas become 0.0, which Render treats the same as not set.
            this.alpha_up = ((analysisProperty.Alpha_up != null) && (analysisProperty.Alpha_up.Value.HasValue)) ? analysisProperty.Alpha_up.Value.Value : 0.0;
            this.alpha_down = ((analysisProperty.Alpha_down != null) && (analysisProperty.Alpha_down.Value.HasValue)) ? analysisProperty.Alpha_down.Value.Value : 0.0;

            // Scans the stage-dependent data for the first entry whose Zcut exists and is active.
            // The loop breaks at that match, since further stages cannot change a true result. An
            // empty dictionary, or one with no active Zcut, leaves findSafety false.
            foreach (System.Collections.Generic.KeyValuePair<Stage, AnalysisPropertyStageDependentData> kvp in analysisProperty.StageAnalysisPropertyDependentData)
            {
                AnalysisPropertyStageDependentData data = kvp.Value;
                if (data.Zcut != null && data.Zcut.Active)
                {
                    this.findSafety = true;
                    break;
                }
            }

            // The axisymmetric flag comes from the design section, not from the analysis property.
            this.axisymmOption = designSection.Axisymm;

            // The slave-element check runs only when the gap option is requested. Without slave
            // elements, the request is dropped.
            if (analysisProperty.Wgap)
            {
                if (ParatiePlusModelAnalyzer.ModelAnalyzer.HasSlaveElements(designSection))
                {
                    this.wgap = true;
                }
            }
            // Cast to int so Render can append the number directly.
            this.PlasticHingeAlgorithm = (int)analysisProperty.PlasticHingeAlgorithm;
            // Same null-or-empty pattern as above. A missing hardening or stiffness percentage
            // becomes 0.0 in the hinges line.
            this.PlasticHingeHardening = ((analysisProperty.PlasticHingeHardening != null) && (analysisProperty.PlasticHingeHardening.Value.HasValue)) ? analysisProperty.PlasticHingeHardening.Value.Value : 0.0;
            this.PlasticHingeStifperc = ((analysisProperty.PlasticHingeStifperc != null) && (analysisProperty.PlasticHingeStifperc.Value.HasValue)) ? analysisProperty.PlasticHingeStifperc.Value.Value : 0.0;
            this.ContactAlgorithm = analysisProperty.ContactAlgorithm;
            // The defaults are assigned before the algorithm is checked, so both fields hold known
            // values even for lagrange contact, where Render does not use them.
            maxpenetration = 0;
            penaltyfactorforcontact = 100;
            // User values are read only for PENALTY. Each one falls back to its default on its
            // own: a null PenaltyFactorForContact keeps 100 even when MaxPenetration is supplied.
            if (this.ContactAlgorithm == ContactAlgorithmTypeEnum.PENALTY)
            {
                if (analysisProperty.MaxPenetration != null)
                {
                    if (analysisProperty.MaxPenetration.Value.HasValue)
                        maxpenetration = analysisProperty.MaxPenetration.Value.Value;
                }
                if (analysisProperty.PenaltyFactorForContact != null)
                {
                    if (analysisProperty.PenaltyFactorForContact.Value.HasValue)
                        penaltyfactorforcontact = analysisProperty.PenaltyFactorForContact.Value.Value;
                }
            }

            // Copied directly. Render turns true into the PLANE dofs line.
            zdofactive = analysisProperty.ZDofActive;
        }

        #region IBaseElement Members

        /// <summary>
        /// Render command
        /// </summary>
        public string Render()
        {
            // Builds the deck text by concatenation in a fixed block order. Each block adds
            // Constants.NewLine before itself only when text already exists, so the output never
            // starts with a blank line. The blocks are: itemax, subdivisions, safety, TSPonly,
            // notension, contact, arching, subgrade stiffness, axisymm, wgap, dofs, hinges.
            string toReturn = string.Empty;
            if (maxIterationNumber > 0)
            {
                // For example, maxIterationNumber 50 gives "option param itemax 50".
                toReturn = $"option param itemax {maxIterationNumber}";
            }
            // With defaultSubSteps 4, this writes two lines: a line starting with asterisks, then
            // "option control stepsubdivision 4".
            if (defaultSubSteps > 1)
            {
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                toReturn += @"*** set default step subdivisions (>1)";

                toReturn += Constants.NewLine;

                toReturn += $"option control stepsubdivision {defaultSubSteps}";
            }

            if (this.findSafety)
            {
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                toReturn += @"option find safety";
            }

            // Writes the TSPonly line followed by an extra blank line and a boxed warning, with
            // every line ending in Constants.NewLine. The next block then adds another NewLine,
            // which leaves a blank line after the box.
            if (totalStressPathOnly)
            {
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                toReturn += @"option control TSPonly" + Constants.NewLine;

                toReturn += Constants.NewLine;

                toReturn += @"**********************************************************" + Constants.NewLine;
                toReturn += @"*                                                        *" + Constants.NewLine;
                toReturn += @"*  WARNING : THE <CONTROL TSPONLY> OPTION HAS BEEN       *" + Constants.NewLine;
                toReturn += @"*    ACTIVATED: THEREFORE NO CONTROL ON THE EFFECTIVE    *" + Constants.NewLine;
                toReturn += @"*    STRESS PATHS WILL BE MADE DURING UNDRAINED PATHS:   *" + Constants.NewLine;
                toReturn += @"*    THE SOLUTION MAY BE UNCONSISTENT WITH EFFECTIVE     *" + Constants.NewLine;
                toReturn += @"*    RESISTANCE PARAMETERS.                              *" + Constants.NewLine;
                toReturn += @"**********************************************************" + Constants.NewLine;
            }

            // The same variable is reused, first for the notension text and then for the contact
            // line.
            string toAppend = "";
            if (noTension)
            {
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                // The notension line keeps its trailing space and ends with its own NewLine. The
                // contact block that follows adds one more, so a blank line separates the two.
                toAppend = @"option control notension ";
                toReturn += toAppend + Constants.NewLine;
            }
            // The contact line is written in every case. With default values under PENALTY it
            // reads "option control contact penalty 0 100"; otherwise it reads "option control
            // contact lagrange".
            toAppend = @"option control contact ";
            if (ContactAlgorithm == ContactAlgorithmTypeEnum.PENALTY)
            {
                toAppend += @"penalty ";
                // Penetration is rounded to 5 decimals, e.g. 0.0123456 becomes 0.01235. It is
                // formatted with the invariant culture, like the factor on the next line.
                toAppend += Math.Round(this.maxpenetration,5).ToString(CultureInfo.InvariantCulture) + " ";

                // The factor uses the general "G" format with no rounding, unlike the penetration:
                // 100 gives "100" and 0.5 gives "0.5".
                toAppend += this.penaltyfactorforcontact.ToString("G", CultureInfo.InvariantCulture);
            }
            else
            {
                toAppend += @"lagrange";
            }
            // The contact line is unconditional, so from here on toReturn is never empty. Every
            // later block is therefore preceded by a NewLine.
            if (toReturn != string.Empty)
            {
                toReturn += Constants.NewLine;
            }
            // The trailing NewLine here, combined with the next block's leading one, produces a
            // blank line before the arching, kscale, axisymm, wgap, dofs or hinges line, whichever
            // comes first.
            toReturn += toAppend + Constants.NewLine;
            if (arching)
            {
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                // Writes the minimum active pressure first and the maximum passive pressure
                // second. A missing value appears as RenderDoubleNumber's text for 0.0. The line
                // has no trailing newline of its own.
                string archingLine = "option control arching " + DoubleNumberRenderer.RenderDoubleNumber(archingMinActivePressure) + " " + DoubleNumberRenderer.RenderDoubleNumber(archingMaxPassivePressure);
                toReturn += archingLine;
            }

            // Either positive alpha triggers the line, and both values are then written. For
            // example, alpha_up 2 with alpha_down 0 still outputs the down factor as zero.
            if (alpha_up > 0 || alpha_down > 0)
            {
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                toReturn += @"*** overall kscale parameters";

                toReturn += Constants.NewLine;

                // The up factor comes first, then the down factor, each formatted by
                // RenderDoubleNumber.
                string subgradeStiffnessLine = "option control subgrade_stiffness " + DoubleNumberRenderer.RenderDoubleNumber(alpha_up) + " " + DoubleNumberRenderer.RenderDoubleNumber(alpha_down);
                toReturn += subgradeStiffnessLine;
            }

            if (axisymmOption)
            {
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                string axisymmLine = "option axisymm";
                toReturn += axisymmLine;
            }

            // Written only when the constructor confirmed slave elements exist. The keyword keeps
            // a trailing space.
            if (wgap)
            {
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                string wgapLine = "option control wgap ";
                toReturn += wgapLine;
            }

            // The default LATERAL text is replaced by PLANE before anything is written. When
            // zdofactive is false, the dofs block adds nothing.
            string zdof = "LATERAL";
            if (zdofactive == true)
            {
                zdof = "PLANE";
                if (toReturn != string.Empty)
                {
                    toReturn += Constants.NewLine;
                }
                // This line ends with NewLine, and the hinges block adds one more, so a blank line
                // comes before the hinges line.
                toReturn += @"option control dofs " + zdof;

                toReturn += Constants.NewLine;
            }

            // The hinges line is always last and has no trailing newline. It holds the integer
            // algorithm, then the hardening and the stiffness percentage, both formatted by
            // RenderDoubleNumber.
            if (toReturn != string.Empty)
            {
                toReturn += Constants.NewLine;
            }
            toReturn += @"option control hinges " + this.PlasticHingeAlgorithm;
            toReturn += @" " + DoubleNumberRenderer.RenderDoubleNumber(this.PlasticHingeHardening);
            toReturn += @" " + DoubleNumberRenderer.RenderDoubleNumber(this.PlasticHingeStifperc);
            // Never empty, because the contact and hinges lines are written on every call.
            return toReturn;
        }

        #endregion

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            // Delegates so that logging or string use shows the exact deck text.
            return Render();
        }
    }

    /// <summary>
    /// Produces one PRESCRIBE line. The fields are written in this order: wall name, elevation,
    /// direction, value, type, first step and last step. There is no processing beyond number
    /// formatting.
    /// </summary>
    public class PrescribedDisplacementElement : IBaseElement
    {
        public string WallName { get; set; }
        public double Elevation { get; set; }
        public int Direction { get; set; }
        public double Value { get; set; }
        public string Type { get; set; }

        // step explicit reference
        public string FirstStep { get; set; }
        /// <summary>
        /// Written as the final field, right after FirstStep, as raw text.
        /// </summary>
        public string LastStep { get; set; }

        /// <summary>
        /// Copies the arguments without validation. Empty or null step names reach Render
        /// unchanged.
        /// </summary>
        public PrescribedDisplacementElement(string wallName, double elevation, int direction, double value, string type, string firstStep, string lastStep)
        {
            this.WallName = wallName;
            this.Elevation = elevation;
            this.Direction = direction;
            this.Value = value;
            this.Type = type;
            this.FirstStep = firstStep;
            this.LastStep = lastStep;
        }

        public string Render()
        {
            // Null string fields concatenate as empty text, except Type: calling ToString on a
            // null Type throws NullReferenceException. Direction is an int and is written with its
            // plain ToString.
            return @"PRESCRIBE" + Constants.ParameterSeparator + WallName + Constants.ParameterSeparator +
                    DoubleNumberRenderer.RenderDoubleNumber(Elevation) + Constants.ParameterSeparator +
                    Direction.ToString() + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Value) + Constants.ParameterSeparator +
                    Type.ToString() + Constants.ParameterSeparator + FirstStep + Constants.ParameterSeparator + LastStep;
        }

        public override string ToString()
        {
            return Render();
        }
    }
    /// <summary>
    /// Remark element
    /// </summary>
    public class RemarkElement : IBaseElement, IBaseStageElement
    {
        /// <summary>
        /// Instance constructor
        /// </summary>
        /// <param name="remark">Remark</param>
        public RemarkElement(string remark)
        {
            // Stored as given. Null is allowed and renders as nothing after the separator.
            this.Remark = remark;
        }

        /// <summary>
        /// Remark
        /// </summary>
        public string Remark { get; set; }

        #region IBaseElement Members
        /// <summary>
        /// Render command
        /// </summary>
        /// <returns>Command as string</returns>
        public string Render()
        {
            // The output is an asterisk, then the separator, then the remark text. For example,
            // "stage 1" becomes the asterisk line carrying that text.
            return @"*" + Constants.ParameterSeparator + Remark;
        }
        #endregion

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            return Render();
        }
    }    
    /// <summary>
    /// Slab Element
    /// </summary>
    public class SlabElement : IBaseElement
    {
        /// <summary>
        /// Instance constructor
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="midlineElevation">MidlineElevation</param>
        /// <param name="material">Material</param>
        /// <param name="axialArea">AxialArea</param>
        /// <param name="inertia">Inertia</param>
        /// <param name="load">Load</param>
        /// <param name="endmomentfraction">Endmomentfraction</param>
        /// <param name="winkler">WinklerConstant</param>
        /// <param name="slave">Slave</param>
        public SlabElement(string name, double midlineElevation, string material, double axialArea, double inertia, double load, double endmomentfraction, double winkler, string slave)
        {
            // The constructor parameters map one to one onto the properties, in the same order
            // that Render writes them.
            this.Name = name;
            this.MidlineElevation = midlineElevation;
            this.Material = material;
            this.AxialArea = axialArea;
            this.Inertia = inertia;
            this.Load = load;
            this.Endmomentfraction = endmomentfraction;
            this.WinklerConstant = winkler;
            this.Slave = slave;
        }

        /// <summary>
        /// Name
        /// </summary>        
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// MidlineElevation
        /// </summary>
        public double MidlineElevation
        {
            get;
            set;
        }

        /// <summary>
        /// Material
        /// </summary>
        public string Material
        {
            get;
            set;
        }

        /// <summary>
        /// AxialArea
        /// </summary>
        public double AxialArea
        {
            get;
            set;
        }

        /// <summary>
        /// Inertia
        /// </summary>
        public double Inertia
        {
            get;
            set;
        }

        /// <summary>
        /// Load
        /// </summary>
        public double Load
        {
            get;
            set;
        }

        /// <summary>
        /// Endmomentfraction
        /// </summary>
        public double Endmomentfraction
        {
            get;
            set;
        }

        /// <summary>
        /// WinklerConstant
        /// </summary>
        public double WinklerConstant
        {
            get;
            set;
        }

        /// <summary>
        /// Slave
        /// </summary>
        public string Slave
        {
            get;
            set;
        }

        #region IBaseElement Members
        /// <summary>
        /// Render command
        /// </summary>
        public string Render()
        {
            // The fields are written in this order: name, midline elevation, material, axial area,
            // inertia, load, end moment fraction, Winkler constant, slave. Numbers go through
            // RenderDoubleNumber, while the material name and slave are raw strings, with null
            // written as empty.
            return @"SLAB" + Constants.ParameterSeparator + Name + Constants.ParameterSeparator +
                    DoubleNumberRenderer.RenderDoubleNumber(MidlineElevation) + Constants.ParameterSeparator +
                    Material + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(AxialArea) +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Inertia) +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Load) +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Endmomentfraction) +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(WinklerConstant) +
                    Constants.ParameterSeparator + Slave;
        }
        #endregion

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            return Render();
        }
    }
    /// <summary>
    /// Soil layer at rest element
    /// </summary>
    public class SoilLayerAtRestElement : IBaseSoilLayerPropertyElement
    {
        #region IBaseElement Members

        /// <summary>
        /// Render element for Atrest
        /// </summary>
        /// <returns>A string representing the code of the Atrest element</returns>
        public string Render()
        {
            // Writes K0nc, Exponent and Ocr in that order, each formatted by RenderDoubleNumber.
            return @"ATREST" + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(K0nc) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Exponent) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Ocr);
        }

        #endregion
        /// <summary>
        /// Instance constructor
        /// </summary>
        /// <param name="k0nc">K0nc</param>
        /// <param name="exponent">Exponent</param>
        /// <param name="ocr">Ocr</param>
        public SoilLayerAtRestElement(double k0nc, double exponent, double ocr)
        {
            // Assigned in the same order as the rendered fields.
            this.K0nc = k0nc;
            this.Exponent = exponent;
            this.Ocr = ocr;
        }

        /// <summary>
        /// K0nc property
        /// </summary>
        public double K0nc { get; set; }

        /// <summary>
        /// Exponent property
        /// </summary>
        public double Exponent { get; set; }

        /// <summary>
        /// Ocr property
        /// </summary>
        public double Ocr { get; set; }

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            return Render();
        }
    }
    /// <summary>
    /// Beam element
    /// </summary>
    public class BeamElement : IBaseElement
    {
        #region IBaseElement Members

        /// <summary>
        /// Render element for Beam
        /// </summary>
        /// <returns>A string representing the code of the Beam element</returns>
        public string Render()
        {
            // Returns two lines: a fixed line starting with asterisks, then the BEAM line. The
            // field order is beam name, wall name, lower elevation, upper elevation, material,
            // thickness, area, inertia, ZWgt, lower release code, upper release code, By, Slave,
            // BtabName, Slavecodes. Strings are written raw, and null strings become empty text.
            return "** rev 2021 and later " + Constants.NewLine + @"BEAM" + Constants.ParameterSeparator + BeamName + Constants.ParameterSeparator + WallName +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(LowerElevation) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(UpperElevation) +
                    Constants.ParameterSeparator + MaterialName + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(WallThickness) +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(WallArea) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(WallInertia) +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(WallZWgt) +
                    Constants.ParameterSeparator + EndReleaseCodeAtLowerElevation + Constants.ParameterSeparator + EndReleaseCodeAtUpperElevation +
                    Constants.ParameterSeparator + By + Constants.ParameterSeparator + Slave + Constants.ParameterSeparator + BtabName + Constants.ParameterSeparator + Slavecodes;
        }

        #endregion

        /// <summary>
        /// Instance constructor
        /// </summary>
        /// <param name="beamName">Beam param name</param>
        /// <param name="wallName">Wall param name</param>
        /// <param name="lowerElevation">Lowe elevation</param>
        /// <param name="upperElevation">Upper elevation</param>
        /// <param name="materialName">Material name</param>
        /// <param name="wallThickness">Thickness</param>
        /// <param name="wallArea">Wall area</param>
        /// <param name="wallInertia">Wall inertia</param>
        /// <param name="wallZWgt">Wall ZWgt</param>
        /// <param name="endReleaseCodeAtUpperElevation">End release code at upper elevation</param>
        /// <param name="endReleaseCodeAtLowerElevation"> End release code at lower elevation</param>
        /// <param name="by">By</param>
        /// <param name="slave">Slave</param>
        public BeamElement(string beamName, string wallName, double lowerElevation, double upperElevation, string materialName, double wallThickness, double wallArea, double wallInertia, double wallZWgt, string endReleaseCodeAtLowerElevation, string endReleaseCodeAtUpperElevation, string by, string slave, string btab, string slavecodes)
        {
            // The release codes arrive lower first, then upper, matching the order Render writes
            // them in. The btab and slavecodes arguments feed the last two fields.
            this.BeamName = beamName;
            this.WallName = wallName;
            this.LowerElevation = lowerElevation;
            this.UpperElevation = upperElevation;
            this.MaterialName = materialName;
            this.WallThickness = wallThickness;
            this.WallArea = wallArea;
            this.WallInertia = wallInertia;
            this.WallZWgt = wallZWgt;
            this.EndReleaseCodeAtLowerElevation = endReleaseCodeAtLowerElevation;
            this.EndReleaseCodeAtUpperElevation = endReleaseCodeAtUpperElevation;
            this.By = by;
            this.Slave = slave;
            this.BtabName = btab;
            this.Slavecodes = slavecodes;
        }

        /// <summary>
        /// Beam name
        /// </summary>        
        public string BeamName
        {
            get;
            set;
        }

        /// <summary>
        /// Wall name
        /// </summary>
        public string WallName
        {
            get;
            set;
        }

        /// <summary>
        /// Lower elevation
        /// </summary>
        public double LowerElevation
        {
            get;
            set;
        }

        /// <summary>
        /// Upper elevation
        /// </summary>        
        public double UpperElevation
        {
            get;
            set;
        }

        /// <summary>
        /// Material name
        /// </summary>
        public string MaterialName
        {
            get;
            set;
        }

        /// <summary>
        /// WallThickness
        /// </summary>        
        public double WallThickness
        {
            get;
            set;
        }

        /// <summary>
        /// WallArea
        /// </summary>
        public double WallArea
        {
            get;
            set;
        }

        /// <summary>
        /// WallInertia
        /// </summary>
        public double WallInertia
        {
            get;
            set;
        }

        /// <summary>
        /// WallZWgt
        /// </summary>
        public double WallZWgt
        {
            get;
            set;
        }

        /// <summary>
        /// EndReleaseCodeAtLowerElevation string, "WT", "HT", "NO", "WC", "HC"
        /// </summary>
        public string EndReleaseCodeAtLowerElevation
        {
            get;
            set;
        }

        /// <summary>
        /// EndReleaseCodeAtUpperElevation string, "WT", "HT", "NO", "WC", "HC"
        /// </summary>
        public string EndReleaseCodeAtUpperElevation
        {
            get;
            set;
        }

        /// <summary>
        /// By
        /// </summary>
        public string By
        {
            get;
            set;
        }

        /// <summary>
        /// Slave
        /// </summary>
        public string Slave
        {
            get;
            set;
        }
        /// <summary>
        /// Set from the constructor's btab argument and written just after Slave.
        /// </summary>
        public string BtabName
        {
            get;
            set;
        }
        /// <summary>
        /// The final field of the BEAM line, written raw.
        /// </summary>
        public string Slavecodes
        {
            get;
            set;
        }

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            return Render();
        }
    }
    /// <summary>
    /// Material element
    /// </summary>
    public class MaterialElement : IBaseElement
    {
        #region IBaseElement Members

        /// <summary>
        /// Render element for material
        /// </summary>
        /// <returns>A string representing the code of the material element</returns>
        public string Render()
        {
            // Writes the name, then the Young modulus formatted by RenderDoubleNumber.
            return @"MATERIAL" + Constants.ParameterSeparator + Name + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(YoungModulus);
        }

        #endregion

        /// <summary>
        /// Instance constructor
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="youngModulus">YoungModulus</param>
        public MaterialElement(string name, double youngModulus)
        {
            this.Name = name;
            this.YoungModulus = youngModulus;
        }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// YoungModulus
        /// </summary>
        public double YoungModulus { get; set; }

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            return Render();
        }
    }
    /// <summary>
    /// Soil layer clay element
    /// </summary>
    public class SoilLayerClayElement : IBaseSoilLayerPropertyElement
    {
        #region IBaseElement Members

        /// <summary>
        /// Render element for clay
        /// </summary>
        /// <returns>A string representing the code of the clay element</returns>
        public string Render()
        {
            // Builds the CLAY line field by field. The first eight numbers are always present. Six
            // more follow, and the optional ones among them fall back to zero.
            string toReturn = "CLAY";

            toReturn += Constants.ParameterSeparator;

            // Behavior is an int and is widened to double here, so its text comes from
            // RenderDoubleNumber rather than from int formatting.
            toReturn += DoubleNumberRenderer.RenderDoubleNumber(this.Behavior);

            toReturn += Constants.ParameterSeparator;

            toReturn += DoubleNumberRenderer.RenderDoubleNumber(this.CriticalFrictionAngle);

            toReturn += Constants.ParameterSeparator;

            toReturn += DoubleNumberRenderer.RenderDoubleNumber(this.ActiveLateralThrustCoefficientAtCriticalState);

            toReturn += Constants.ParameterSeparator;

            toReturn += DoubleNumberRenderer.RenderDoubleNumber(this.PassiveLateralThrustCoefficientAtCriticalState);

            toReturn += Constants.ParameterSeparator;

            toReturn += DoubleNumberRenderer.RenderDoubleNumber(this.PeakFrictionAngle);

            toReturn += Constants.ParameterSeparator;

            toReturn += DoubleNumberRenderer.RenderDoubleNumber(this.ActiveLateralThrustCoefficientAtPeakAngle);

            toReturn += Constants.ParameterSeparator;

            toReturn += DoubleNumberRenderer.RenderDoubleNumber(this.PassiveLateralThrustCoefficientAtPeakAngle);

            toReturn += Constants.ParameterSeparator;

            toReturn += DoubleNumberRenderer.RenderDoubleNumber(this.AverageUndrainedShearStrength);

            // Missing optional values are written as " 0 ", with spaces on both sides. Values that
            // are present come straight from RenderDoubleNumber without those spaces.
            var euv = " 0 ";
            var esv = " 0 ";
            // The shear strength gradient is non-nullable, so it is always rendered from its
            // stored number.
            var gusv = DoubleNumberRenderer.RenderDoubleNumber(this.UndrainedShearStrengthGradient);
            if (this.UndrainedYoungModulus.HasValue)
                euv = DoubleNumberRenderer.RenderDoubleNumber(this.UndrainedYoungModulus.Value);

            if (this.UndrainedSubgradeConstant.HasValue)
                esv = DoubleNumberRenderer.RenderDoubleNumber(this.UndrainedSubgradeConstant.Value);

            // The order here is undrained Young modulus, subgrade constant, then shear strength
            // gradient, which is not the constructor's parameter order. For example, a null
            // modulus with a subgrade constant of 5000 gives " 0 ", a separator, then the rendered
            // 5000.
            toReturn += Constants.ParameterSeparator + euv + Constants.ParameterSeparator + esv + Constants.ParameterSeparator + gusv + " ";

            // Each of the last three optional values is either rendered with a trailing space or
            // written as " 0 ". In both cases the line ends with a space after the final field.
            toReturn += Constants.ParameterSeparator + ( this.UndrainedYoungModulusGradient.HasValue ? DoubleNumberRenderer.RenderDoubleNumber(this.UndrainedYoungModulusGradient.Value) + " " : " 0 ");

            toReturn += Constants.ParameterSeparator + ( this.ApparentCohesion.HasValue ? DoubleNumberRenderer.RenderDoubleNumber(this.ApparentCohesion.Value) + " " : " 0 ");

            toReturn += Constants.ParameterSeparator + ( this.ApparentCohesionGradient.HasValue ? DoubleNumberRenderer.RenderDoubleNumber(this.ApparentCohesionGradient.Value) + " " : " 0 ");

            // The result holds fourteen values after CLAY, none of them skipped, so the field
            // positions stay fixed whatever values are missing.
            return toReturn;
        }

        #endregion

        /// <summary>
        /// Instance constructor
        /// </summary>
        public SoilLayerClayElement(int behavior, double criticalFrictionAngle,
                                    double activeLateralThrustCoefficientAtCriticalState, double passiveLateralThrustCoefficientAtCriticalState, double? peakFrictionAngle,
                                    double activeLateralThrustCoefficientAtPeakAngle, double passiveLateralThrustCoefficientAtPeakAngle,
                                    double averageUndrainedShearStrength, double undrainedShearStrengthGradient, double? undrainedYoungModulus, double?  euGradient, double? appcohe, double? dappcohe, double? undrainedSubgradeConstant)
        {
            this.Behavior = behavior;
            this.CriticalFrictionAngle = criticalFrictionAngle;
            this.ActiveLateralThrustCoefficientAtCriticalState = activeLateralThrustCoefficientAtCriticalState;
            this.PassiveLateralThrustCoefficientAtCriticalState = passiveLateralThrustCoefficientAtCriticalState;
            // Only the peak friction angle has its null value replaced by 0.0 at construction. The
            // other nullable inputs stay nullable and are defaulted in Render.
            this.PeakFrictionAngle = peakFrictionAngle.HasValue ? peakFrictionAngle.Value : 0.0;
            this.ActiveLateralThrustCoefficientAtPeakAngle = activeLateralThrustCoefficientAtPeakAngle;
            this.PassiveLateralThrustCoefficientAtPeakAngle = passiveLateralThrustCoefficientAtPeakAngle;
            this.AverageUndrainedShearStrength = averageUndrainedShearStrength;
            this.UndrainedShearStrengthGradient = undrainedShearStrengthGradient;
            // The euGradient, appcohe and dappcohe arguments are stored as
            // UndrainedYoungModulusGradient, ApparentCohesion and ApparentCohesionGradient
            // respectively.
            this.UndrainedYoungModulus = undrainedYoungModulus;
            this.UndrainedSubgradeConstant = undrainedSubgradeConstant;
            this.UndrainedYoungModulusGradient = euGradient;
            this.ApparentCohesion = appcohe;
            this.ApparentCohesionGradient = dappcohe;
        }

        /// <summary>
        /// Behavior
        /// </summary>
        public int Behavior { get; set; }

        /// <summary>
        /// critical friction anlge
        /// </summary>
        public double CriticalFrictionAngle { get; set; }

        /// <summary>
        /// Active lateral thrust coefficient
        /// </summary>
        public double ActiveLateralThrustCoefficientAtCriticalState { get; set; }

        /// <summary>
        /// Passive lateral thrust coefficient
        /// </summary>
        public double PassiveLateralThrustCoefficientAtCriticalState { get; set; }

        /// <summary>
        /// Peak friction angle
        /// </summary>
        public double PeakFrictionAngle { get; set; }

        /// <summary>
        /// Active lateral thrust coefficient at peak angle
        /// </summary>
        public double ActiveLateralThrustCoefficientAtPeakAngle { get; set; }

        /// <summary>
        /// Passive lateral thrust coefficient at peak angle
        /// </summary>
        public double PassiveLateralThrustCoefficientAtPeakAngle { get; set; }

        /// <summary>
        /// Average undrained shear strength
        /// </summary>
        public double AverageUndrainedShearStrength { get; set; }

        /// <summary>
        /// Undrained shear strength gradient
        /// </summary>
        public double UndrainedShearStrengthGradient { get; set; }

        /// <summary>
        /// Undrained youngModulus
        /// </summary>
        public double? UndrainedYoungModulus { get; set; }

        /// <summary>
        /// Undrained youngModulus gradient
        /// </summary>
        public double? UndrainedYoungModulusGradient { get; set; }

        /// <summary>
        /// Apparent Cohesion
        /// </summary>
        public double? ApparentCohesion { get; set; }

        /// <summary>
        /// Apparent Cohesion gradient
        /// </summary>
        public double? ApparentCohesionGradient { get; set; }

        /// <summary>
        /// Undrained Subgrade Constant
        /// </summary>
        public double? UndrainedSubgradeConstant { get; set; }

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            return Render();
        }
    }

    /// <summary>
    /// Soil weight element
    /// </summary>
    public class SoilLayerWeightElement : IBaseSoilLayerPropertyElement
    {
        #region IBaseElement Members

        /// <summary>
        /// Render element for weight
        /// </summary>
        /// <returns>A string representing the code of the weight element</returns>
        public string Render()
        {
            // Writes GammaD, GammaB and GammaW in that order, each formatted by
            // RenderDoubleNumber.
            return @"WEIGHT" + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(GammaD) + Constants.ParameterSeparator +
                    DoubleNumberRenderer.RenderDoubleNumber(GammaB) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(GammaW);
        }

        #endregion

        /// <summary>
        /// Instance constructor
        /// </summary>
        /// <param name="gammaD">GammaD</param>
        /// <param name="gammaB">GammaB</param>
        /// <param name="gammaW">GammaW</param>
        public SoilLayerWeightElement(double gammaD, double gammaB, double gammaW)
        {
            // Assigned in the same order as the rendered fields.
            this.GammaD = gammaD;
            this.GammaB = gammaB;
            this.GammaW = gammaW;
        }

        /// <summary>
        /// GammaD
        /// </summary>
        public double GammaD { get; set; }

        /// <summary>
        /// GammaB
        /// </summary>
        public double GammaB { get; set; }

        /// <summary>
        /// GammaW
        /// </summary>
        public double GammaW { get; set; }

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            return Render();
        }
    }

    /// <summary>
    /// Soil layer moduli element
    /// </summary>
    public class SoilLayerModuliElement : IBaseSoilLayerPropertyElement
    {
        #region IBaseElement Members

        /// <summary>
        /// Render element for moduli
        /// </summary>
        /// <returns>A string representing the code of the moduli element</returns>
        public string Render()
        {
            // Writes Rvc, Rappur, Coefv, Coefh, Pa and Exp in that fixed order, each formatted by
            // RenderDoubleNumber.
            return @"MODULI" + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Rvc) +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Rappur) + Constants.ParameterSeparator +
                    DoubleNumberRenderer.RenderDoubleNumber(Coefv) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Coefh) +
                    Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Pa) + Constants.ParameterSeparator + DoubleNumberRenderer.RenderDoubleNumber(Exp);
        }

        #endregion

        /// <summary>
        /// Instance constructor
        /// </summary>
        /// <param name="rvc">Rvc</param>
        /// <param name="rappur">Rappur</param>
        /// <param name="coefv">Coefv</param>
        /// <param name="coefh">Coefh</param>
        /// <param name="pa">Pa</param>
        /// <param name="exp">Expr</param>
        public SoilLayerModuliElement(double rvc, double rappur, double coefv, double coefh, double pa, double exp)
        {
            // The constructor arguments map one to one onto the properties, in render order.
            this.Rvc = rvc;
            this.Rappur = rappur;
            this.Coefv = coefv;
            this.Coefh = coefh;
            this.Pa = pa;
            this.Exp = exp;
        }

        /// <summary>
        /// Property Rvc
        /// </summary>
        public double Rvc { get; set; }

        /// <summary>
        /// Property Rappur
        /// </summary>
        public double Rappur { get; set; }

        /// <summary>
        /// Property Coefv
        /// </summary>
        public double Coefv { get; set; }

        /// <summary>
        /// Property Coefh
        /// </summary>
        public double Coefh { get; set; }

        /// <summary>
        /// Property Pa
        /// </summary>
        public double Pa { get; set; }

        /// <summary>
        /// Property Exp
        /// </summary>
        public double Exp { get; set; }

        /// <summary>
        /// Convert the instance to string
        /// </summary>
        public override string ToString()
        {
            return Render();
        }
    }
}
