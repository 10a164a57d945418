/*
 * Collects the outcome of one slope stability analysis: the factor of safety, the critical surface
 * and its segments, the slices, and the geogrid, tieback and geopile forces. The constructor gives
 * each collection an empty list and the critical surface three empty lengths, while Lambda and
 * SlicePointForDrawing stay null. Assigning SlicePropertiesList recomputes the total Area from the
 * slices. Equals compares the scalar results by content but the lists by reference. Dump writes a
 * debug text file when the VSPDEBUG environment variable is set.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace QuaveVia;

/// <summary>
/// This class describes the slope stability results
/// </summary>
public class SlopeStabilityResults
{
    /// <summary>
    /// This counter is shared by all instances; it numbers the files written by Dump and advances
    /// only after a file is written, so successive dumps in one process get distinct names.
    /// </summary>
    public static int SlopeStabilityResultsNumber;
    private List<SliceProperties> _SlicePropertiesList;

    /// <summary>
    /// Initializes a new instance of the SlopeStabilityResults class in the standard constructor
    /// </summary>
    public SlopeStabilityResults()
    {
        // A GammaR of 1 makes FSoverGammaR equal FS until another value is set.
        this.GammaR = 1;
        this.UserSelectedResult = false;
        this.SlicePropertiesList = new List<SliceProperties>();
        this.FS = new PhysicalPure();
        this.ProcessIssue = "Unknown";
        // Dump writes the first three items as X, Z and R and the last two as start and end
        // points; the points start null.
        this.CriticalSurface = new Tuple<PhysicalLength, PhysicalLength, PhysicalLength, PointXZ, PointXZ>(new PhysicalLength(), new PhysicalLength(), new PhysicalLength(), null, null);
        this.CriticalSurfaceSegments = new List<PointXZ>();
        this.GeogridForces = new List<Tuple<SliceReinforcementProperties, PointXZ, PhysicalLoad, PhysicalAngle>>();
        this.TiebackForces = new List<Tuple<PointXZ, PhysicalLoad>>();
        this.GeopileForces = new List<GeopileResults>();
    }

    /// <summary>
    /// Gets and sets the slope stability method type
    /// </summary>
    public SlopeStabilityMethodTypeEnum MethodType { get; set; }

    /// <summary>
    /// Gets and sets the slice properties list
    /// </summary>
    public List<SliceProperties> SlicePropertiesList
    {
        get
        {
            return this._SlicePropertiesList;
        }

        // Area is the sum of Width times AverageHeight over the slices; for example, slices 2 by 3
        // and 1 by 4 give 10. It is recalculated only on assignment, so slices added later through
        // the getter are not counted. The list and each slice's Width and AverageHeight must be
        // set.
        set
        {
            this._SlicePropertiesList = value;
            double area = 0;
            foreach (var slice in this._SlicePropertiesList)
            {
                area += (slice.Width.Value.Value * slice.AverageHeight.Value.Value);
            }

            this.Area = new PhysicalArea(area);
        }
    }

    public List<PointXZ> SlicePointForDrawing { get; set; }

    public PhysicalPure FS { get; set; }

    public double GammaR { get; set; }

    /// <summary>
    /// Returns FS divided by GammaR; for example, 1.5 over 1.25 gives 1.2. An FS without a value,
    /// or equal to 999, is returned as is: the same object, undivided.
    /// </summary>
    public PhysicalPure FSoverGammaR
    {
        get
        {
            if (FS.Value.HasValue && FS.Value.Value != 999)
            {
                return new PhysicalPure(FS.Value.Value / GammaR);
            }
            else
            {
                return FS;
            }
        }
    }

    public bool UserSelectedResult { get; set; }

    public PhysicalPure Lambda { get; set; }

    public int IterationsNumber { get; set; }

    public PhysicalPure Achieved_tolerance { get; set; }

    /// <summary>
    /// Gets and sets DIR (Direction for convergence method, used in ESM method)
    /// </summary>
    public int DIR { get; set; }

    /// <summary>
    /// Gets and sets Alfa for geogrid passive elements (only for EPM)
    /// </summary>
    public double Alfa_geo_passive_elements { get; set; }

    public string ProcessIssue { get; set; }

    public SlopeStabilityCriticalSurfaceClassification Classification { get; set; }

    public Tuple<PhysicalLength, PhysicalLength, PhysicalLength, PointXZ, PointXZ> CriticalSurface { get; set; }

    public List<PointXZ> CriticalSurfaceSegments { get; set; }

    public List<Tuple<SliceReinforcementProperties, PointXZ, PhysicalLoad, PhysicalAngle>> GeogridForces { get; set; }

    public List<Tuple<PointXZ, PhysicalLoad>> TiebackForces { get; set; }

    public List<GeopileResults> GeopileForces { get; set; }

    public PhysicalArea Area { get; set; }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Two results are equal when FS and Lambda match by content, the five critical surface items
    /// match by their own Equals, and the iteration count, GammaR and MethodType are the same. A
    /// null FS, Lambda, CriticalSurface or compared list on either object gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        SlopeStabilityResults ssr = obj as SlopeStabilityResults;
        // Any object that is not a SlopeStabilityResults, including null, is unequal.
        if (ssr == null)
        {
            return false;
        }

        if (ssr.FS == null || this.FS == null)
        {
            return false;
        }

        if (!ssr.FS.EqualsByContent(this.FS))
        {
            return false;
        }

        if (ssr.CriticalSurface == null || this.CriticalSurface == null)
        {
            return false;
        }

        if (ssr.CriticalSurface.Item1 == null || ssr.CriticalSurface.Item1 == null)
        {
            return false;
        }

        if (!ssr.CriticalSurface.Item1.Equals(this.CriticalSurface.Item1))
        {
            return false;
        }

        if (ssr.CriticalSurface.Item2 == null || ssr.CriticalSurface.Item2 == null)
        {
            return false;
        }

        if (!ssr.CriticalSurface.Item2.Equals(this.CriticalSurface.Item2))
        {
            return false;
        }

        if (ssr.CriticalSurface.Item3 == null || ssr.CriticalSurface.Item3 == null)
        {
            return false;
        }

        if (!ssr.CriticalSurface.Item3.Equals(this.CriticalSurface.Item3))
        {
            return false;
        }

        if (ssr.CriticalSurface.Item4 == null || ssr.CriticalSurface.Item4 == null)
        {
            return false;
        }

        if (!ssr.CriticalSurface.Item4.Equals(this.CriticalSurface.Item4))
        {
            return false;
        }

        if (ssr.CriticalSurface.Item5 == null || ssr.CriticalSurface.Item5 == null)
        {
            return false;
        }

        if (!ssr.CriticalSurface.Item5.Equals(this.CriticalSurface.Item5))
        {
            return false;
        }

        if (ssr.Lambda == null || this.Lambda == null)
        {
            return false;
        }

        if (!ssr.Lambda.EqualsByContent(this.Lambda))
        {
            return false;
        }

        if (ssr.IterationsNumber != this.IterationsNumber)
        {
            return false;
        }

        // GammaR is compared exactly, as a double.
        if (ssr.GammaR != this.GammaR)
        {
            return false;
        }

        if (ssr.MethodType != this.MethodType)
        {
            return false;
        }

        if (ssr.SlicePointForDrawing == null || this.SlicePointForDrawing == null)
        {
            return false;
        }

        // List<T> does not override Equals, so the drawing points, slices and force lists match
        // only when both objects hold the same list instances, not equal contents.
        if (!ssr.SlicePointForDrawing.Equals(this.SlicePointForDrawing))
        {
            return false;
        }

        if (ssr.SlicePropertiesList == null || this.SlicePropertiesList == null)
        {
            return false;
        }

        if (!ssr.SlicePropertiesList.Equals(this.SlicePropertiesList))
        {
            return false;
        }

        if (ssr.GeogridForces == null || this.GeogridForces == null)
        {
            return false;
        }

        if (!ssr.GeogridForces.Equals(this.GeogridForces))
        {
            return false;
        }

        if (ssr.TiebackForces == null || this.TiebackForces == null)
        {
            return false;
        }

        if (!ssr.TiebackForces.Equals(this.TiebackForces))
        {
            return false;
        }

        if (ssr.GeopileForces == null || this.GeopileForces == null)
        {
            return false;
        }

        if (!ssr.GeopileForces.Equals(this.GeopileForces))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does nothing unless VSPDEBUG is set. Its value is taken as a directory, and the file name
    /// carries the shared counter joined with a backslash; for example, slopeSTabilityResults0.txt
    /// is written for the first dump.
    /// </summary>
    public void Dump()
    {
        var logFilePath = System.Environment.GetEnvironmentVariable("VSPDEBUG");
        if (logFilePath != null)
        {
            logFilePath = logFilePath + "\\slopeSTabilityResults" + SlopeStabilityResultsNumber.ToString() + ".txt";

            // A StreamWriter opened on a path creates the file or overwrites an existing one.
            System.IO.StreamWriter stream = new System.IO.StreamWriter(logFilePath);

            stream.WriteLine("\n\n =======> start SlopeStabilityResult object DUMP\n");

            stream.WriteLine("\n Classification\t" + this.Classification.ToString());
            stream.WriteLine("\n MethodType\t" + this.MethodType.ToString());

            if (this.SlicePointForDrawing != null)
            {
                stream.WriteLine("\n SlicePointForDrawing");
                for (int i = 0; i < this.SlicePointForDrawing.Count; i++)
                {
                    stream.WriteLine(this.SlicePointForDrawing[i].ToString());
                }
            }

            // FS and GammaR are written together, and only when FS holds a value; FS itself must
            // not be null.
            if (this.FS.Value.HasValue)
            {
                _ = this.FS.Value.Value;
                stream.WriteLine("\n FS =" + this.FS.Value.Value.ToString());
                stream.WriteLine("\n GammaR =" + this.GammaR.ToString());
            }

            if (this.Lambda != null)
            {
                if (this.Lambda.Value.HasValue)
                {
                    stream.WriteLine("\n Lambda =" + this.Lambda.Value.Value.ToString());
                }
            }

            stream.WriteLine("\n IterationsNumber =" + this.IterationsNumber.ToString());

            // The X, Z, R line is written only when all three lengths have values.
            if (this.CriticalSurface.Item1.Value.HasValue)
            {
                if (this.CriticalSurface.Item2.Value.HasValue)
                {
                    if (this.CriticalSurface.Item3.Value.HasValue)
                    {
                        stream.WriteLine("\n CriticalSurface X,Z,R\t" + this.CriticalSurface.Item1.Value.Value.ToString() + "\t" + this.CriticalSurface.Item2.Value.Value.ToString() + "\t" + this.CriticalSurface.Item3.Value.Value.ToString());
                    }
                }
            }

            // Start and end points are printed only when present, but their X and Z must then have
            // values.
            if (this.CriticalSurface.Item4 != null)
            {
                stream.WriteLine("\n CriticalSurface StartPoint(X,Z)\t" + this.CriticalSurface.Item4.X.Value.Value.ToString() + "\t" + this.CriticalSurface.Item4.Z.Value.Value.ToString());
            }

            if (this.CriticalSurface.Item5 != null)
            {
                stream.WriteLine("\n CriticalSurface EndPoint(X,Z)\t" + this.CriticalSurface.Item5.X.Value.Value.ToString() + "\t" + this.CriticalSurface.Item5.Z.Value.Value.ToString());
            }

            if (this.CriticalSurfaceSegments != null)
            {
                stream.WriteLine("\n CriticalSurfaceSegments");
                for (int i = 0; i < this.CriticalSurfaceSegments.Count; i++)
                {
                    stream.WriteLine(this.CriticalSurfaceSegments[i].ToString());
                }
            }

            if (this.GeogridForces != null)
            {
                stream.WriteLine("\n GeogridForces");
                for (int i = 0; i < this.GeogridForces.Count; i++)
                {
                    // Each geogrid line shows the reinforcement and the force; the point and angle
                    // items are not written.
                    stream.WriteLine(this.GeogridForces[i].Item1.ToString() + "\t" + this.GeogridForces[i].Item3.Value.Value.ToString());
                }
            }

            if (this.TiebackForces != null)
            {
                stream.WriteLine("\n TiebackForces");
                for (int i = 0; i < this.TiebackForces.Count; i++)
                {
                    // Each tieback line shows its point and force.
                    stream.WriteLine(this.TiebackForces[i].Item1.ToString() + "\t" + this.TiebackForces[i].Item2.Value.Value.ToString());
                }
            }

            stream.WriteLine("\n =======> end SlopeStabilityResult object DUMP\n");
            stream.Close();
            // The counter advances after the file is closed, so the next dump writes a new file.
            SlopeStabilityResultsNumber++;
        }
    }
}
