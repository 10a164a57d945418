using System;
using System.Collections.Generic;
using CAPver.Actions;
using CAPver.Materials;
using CAPver.StressAndStrain;
using CAPver.Utils;
using CustomExtensions;
using MathNet.Numerics.LinearAlgebra;

namespace CAPver.Geometry
{
  /// <summary>
  /// Discretize, GetMcr, ChangeMaterial, GetConfinedConcreteStressStrain, GetDesignShearStrength
  /// and GetAlfa branch on the concrete subclass with is-checks. A subclass not listed in one of
  /// these methods gets no fibers, properties or branch-specific values from it.
  /// </summary>
  public class Section
  {
    /// <summary>
    /// zmin and zmax start at opposite extremes, so the first point passed to Add sets both. Only
    /// the Point overloads of Add widen them; fibers and sheets never change the height range that
    /// Discretize, the covers, the contour fibers and GetTopBottomStrain rely on.
    /// </summary>
    public double zmin = Double.MaxValue;
    public double zmax = Double.MinValue;
    /// <summary>
    /// Height of one concrete layer, (zmax - zmin) / NumberOfFibers, set at the start of
    /// Discretize. The T and H branches derive their flange and web layer counts from it.
    /// </summary>
    public double maxside;
    public List<Point> _vertices;
    /// <summary>
    /// Concrete layer count for Discretize; the constructor maps 0 to 100. The T and H branches
    /// split this total between their parts, and the OSection branch uses it as the number of
    /// equal-height slices.
    /// </summary>
    public int NumberOfFibers;

    /// <summary>
    /// Chooses where concrete strain limits are read. True uses the zero-area contour fibers in
    /// _concrete0, which sit on the section edges; false uses the area-carrying layers in
    /// _concrete. PopulateEpsLimits, GetStressStrainMinMax and the private GetMyForAxial all branch
    /// on it.
    /// </summary>
    public bool concreteStrainAtContour;

    /// <summary>
    /// Also the number of passes of the outer loop in GetMaxCompression1 and the length of its load
    /// vector.
    /// </summary>
    public const int _neq = 2; // numero di pareggi da effettuare: normale e flettente soltanto.

    /// <summary>
    /// Contour fibers with zero area at zmin and zmax, filled by AddMinMaxFiber. They add no force
    /// in GetLoad, but they supply the extreme concrete strains used for limits, printed stresses
    /// and SetAsl.
    /// </summary>
    public List<Fiber> _concrete0;
    /// <summary>
    /// Concrete fibers that carry area; GetLoad, GetStiffnessAndLoad and GetProperties integrate
    /// over them. Add(Fiber, Type) routes a fiber here when the passed type is Concrete or is
    /// exactly the section material's type.
    /// </summary>
    public List<Fiber> _concrete;
    /// <summary>
    /// Rebar and strand fibers, sorted by Add(Fiber, Type) on the exact type passed in.
    /// GetProperties weights both by their material n when it builds the homogenized properties.
    /// </summary>
    public List<Fiber> _steel;
    public List<Fiber> _strand;

    /// <summary>
    /// FRP sheets that take part in bending. A SheetForShear handed to Add is stored in
    /// SheetForShear instead and never enters this list.
    /// </summary>
    public List<Sheet> _sheets;
    /// <summary>
    /// True until GetProperties runs. GetMyForAxial, PressoFlessioneLineare, PrintProperties and
    /// GetTractionFromMy call GetProperties first while it is still true.
    /// </summary>
    private bool setProperties = true;
    /// <summary>
    /// A negative value means the cover is not yet computed, so the TopCover and BottomCover
    /// getters derive it from the bars. The Area getter tests for exactly -1.
    /// </summary>
    private double _TopCover = -1;
    private double _BottomCover = -1;
    private double _area = -1;

    /// <summary>
    /// Height at which the concrete strain equals epsC2 when the strain runs linearly from -epsCu
    /// at the compression edge to zero at the opposite concrete edge. It is written by the private
    /// GetMyForAxial and used there as the pivot of its second pass. Example: compression edge 0,
    /// opposite edge 500, epsC2 0.002 and epsCu 0.0035 give 500 - 500·0.571 = 214.3, which is 3/7
    /// of the depth from the compression edge.
    /// </summary>
    public double zEpsC2;

    /// <summary>
    /// Concrete-only properties (suffix c): area, centroid, centroidal inertias, principal inertias
    /// with their angle, and radii of gyration. GetProperties fills them from _concrete.
    /// </summary>
    public double areac;
    public double iYYc;
    public double iZZc;
    public double iYZc;
    public double ygc;
    public double zgc;
    public double anglec;
    public double i11c;
    public double i22c;
    public double ro1c;
    public double ro2c;

    /// <summary>
    /// Homogenized properties (suffix o): the same quantities, but each rebar and strand area is
    /// multiplied by its material n, and an n of zero counts as 1.
    /// </summary>
    public double areao;
    public double iYYo;
    public double iZZo;
    public double iYZo;
    public double ygo;
    public double zgo;
    public double angleo;
    public double i11o;
    public double i22o;
    public double ro1o;
    public double ro2o;
    /// <summary>
    /// Base material of the gross section. Discretize gives it to every concrete layer, and
    /// Add(Fiber, Type) files fibers of exactly its type into _concrete.
    /// </summary>
    public Material Material { get; set; }
    public double W { get; set; }
    public double H { get; set; }
    public Stirrups Stirrups { get; set; }
    public SheetForShear SheetForShear { get; set; }
    public SheetForConfinement SheetForConfinement { get; set; }
    /// <summary>
    /// Area of the tensioned rebars near the tension edge, set by SetAsl after each PressoFlessione
    /// solution. GetDesignShearStrength uses it in the reinforcement ratio of the concrete-only
    /// formula.
    /// </summary>
    public double Asl { get; set; }
    /// <summary>
    /// Distance from the extreme compressed contour fiber to the centroid of the bars counted in
    /// Asl, set by SetAsl. GetDesignShearStrength takes it as its depth z.
    /// </summary>
    public double Dz { get; set; }
    /// <summary>
    /// Distance from zmax to the highest rebar, computed on first read and then cached. An explicit
    /// set overrides it, and a negative value makes the next read recompute it. Example: zmax 500
    /// and a top bar at z 460 give 40. With no rebars, zTop stays at Double.MinValue and the cover
    /// comes out near 1.8e308.
    /// </summary>
    public double TopCover
    {
      get
      {
        if (_TopCover < 0)
        {
          double zTop = Double.MinValue;
          foreach (Fiber fiber in this._steel)
          {
            if (fiber.Z > zTop)
            {
              zTop = fiber.Z;
            }
          }
          _TopCover = zmax - zTop;
        }
        return _TopCover;
      }
      set
      {
        _TopCover = value;
      }
    }
    /// <summary>
    /// Mirror of TopCover: the distance from zmin up to the lowest rebar. Example: zmin 0 and a
    /// bottom bar at z 40 give 40.
    /// </summary>
    public double BottomCover
    {
      get
      {
        if (_BottomCover < 0)
        {
          double zBottom = Double.MaxValue;
          foreach (Fiber fiber in this._steel)
          {
            if (fiber.Z < zBottom)
            {
              zBottom = fiber.Z;
            }
          }
          _BottomCover = zBottom - zmin;
        }
        return _BottomCover;
      }
      set
      {
        _BottomCover = value;
      }
    }
    public bool print { get; set; }
    /// <summary>
    /// Cached on first read from GetArea, which returns areac. If it is read before GetProperties
    /// has filled areac, it caches that earlier value (0 after construction) and never refreshes
    /// it.
    /// </summary>
    public double Area
    {
      get
      {
        if (_area == -1)
        {
          _area = GetArea();
        }
        return _area;
      }
    }
    /// <summary>
    /// Cached end points of the N-My domain. An N of Double.MaxValue (compression) or
    /// Double.MinValue (tension) marks the cache as stale; the Add and ChangeMaterial methods write
    /// those sentinels to force a recompute.
    /// </summary>
    public NMy MaxCompression = new NMy(Double.MaxValue, 0);
    public NMy MaxTension = new NMy(Double.MinValue, 0);

    /// <summary>
    /// Only allocates the empty lists and stores the options. Fibers come later from Add, AddRebars
    /// or a subclass that calls Discretize.
    /// </summary>
    public Section(int number = 0, bool concreteStrainAtContour = true, bool print = false)
    {
      this._vertices = new List<Point>();
      this._concrete0 = new List<Fiber>();
      this._concrete = new List<Fiber>();
      this._steel = new List<Fiber>();
      this._strand = new List<Fiber>();
      this._sheets = new List<Sheet>();
      if (number == 0)
      {
        this.NumberOfFibers = 100;
      }
      else
      {
        this.NumberOfFibers = number;
      }
      this.concreteStrainAtContour = concreteStrainAtContour;
      this.print = print;
    }

    /// <summary>
    /// Stores the caller's list as the vertex list instead of appending to it, then widens zmin and
    /// zmax. Bounds set by earlier points are kept even though those points are no longer in the
    /// list.
    /// </summary>
    public void Add(List<Point> list)
    {
      this._vertices = list;
      foreach (Point p in list)
      {
        if (p.Z > zmax) { zmax = p.Z; }
        if (p.Z < zmin) { zmin = p.Z; }
      }
    }
    public void Add(Point p)
    {
      if (p.Z > zmax) { zmax = p.Z; }
      if (p.Z < zmin) { zmin = p.Z; }
      this._vertices.Add(p);
    }
    /// <summary>
    /// A SheetForShear only feeds the shear check, so it returns before the domain caches are
    /// reset. Any other sheet joins _sheets and marks both cached limits stale.
    /// </summary>
    public void Add(Sheet s)
    {
      if (s is SheetForShear)
      {
        this.SheetForShear = s as SheetForShear;
        return;
      }
      else
      {
        this._sheets.Add(s);
        this.MaxCompression.N = Double.MaxValue;
        this.MaxTension.N = Double.MinValue;
      }
    }
    /// <summary>
    /// Routes by the Type argument, not by the fiber's own material. Concrete is tested first;
    /// otherwise Material.GetType() is evaluated, so Material must be set before non-concrete
    /// fibers are added. An unlisted type throws. Every successful add marks both cached limits
    /// stale.
    /// </summary>
    public void Add(Fiber fiber, Type type)
    {
      if (type == typeof(Concrete) || type == this.Material.GetType())
      {
        this._concrete.Add(fiber);
      }
      else if (type == typeof(SteelForStrand))
      {
        this._strand.Add(fiber);
      }
      else if (type == typeof(Steel))
      {
        this._steel.Add(fiber);
      }
      else { throw new Exception("Unknown Fiber type"); }
      this.MaxCompression.N = Double.MaxValue;
      this.MaxTension.N = Double.MinValue;
    }
    public void Add(Stirrups stirrups)
    {
      this.Stirrups = stirrups;
    }
    public void Add(SheetForConfinement sheetForConfinement)
    {
      this.SheetForConfinement = sheetForConfinement;
    }
    /// <summary>
    /// Slices the concrete into horizontal layers according to the subclass, with layer centers
    /// starting half a layer above z = 0, then adds the two contour fibers. It reads zmax, zmin,
    /// NumberOfFibers, H and the subclass dimensions, so all of these must be set first.
    /// </summary>
    protected void Discretize()
    {
      // Example: zmax 500, zmin 0 and 100 fibers give layers 5 high.
      this.maxside = (this.zmax - this.zmin) / this.NumberOfFibers;

      if (this is RSection)
      {
        Material material = (this as RSection).Material;
        double hi, dz, area;
        // The first center sits half a layer up, so with the numbers above the centers run 2.5,
        // 7.5, … 497.5. Each layer area is the layer height times W.
        hi = this.maxside / 2;
        dz = this.maxside;
        area = dz * this.W;
        for (int i = 0; i < this.NumberOfFibers; i++)
        {
          this.Add(new Fiber(hi, dz, area, material), material.GetType());
          hi += dz;
        }

        this.AddMinMaxFiber(this.zmax, this.zmin, material);
      }
      else if (this is TSection)
      {
        TSection t = this as TSection;
        Material material = t.Material;

        // ANIMA
        int nFibers = (int)((this.H - t.Es) / this.maxside);
        // The part below the slab gets whole layers close to maxside: H - Es = 450 with maxside 6
        // gives 75 layers of exactly 6. If that part is thinner than one maxside, the count is 0,
        // nothing is added there, and the slab takes every layer.
        double dz;
        dz = (this.H - t.Es) / nFibers;
        double zi = dz / 2.0;
        double area = dz * t.Ew;
        for (int i = 0; i < nFibers; i++)
        {
          this.Add(new Fiber(zi, dz, area, material), material.GetType());
          zi += dz;
        }
        // SOLETTA
        nFibers = this.NumberOfFibers - nFibers;
        // The slab of thickness Es takes the rest of NumberOfFibers and starts at H - Es; with the
        // numbers above it gets 25 layers of 6. Layer widths are Ew below the slab and Bs inside
        // it.
        dz = t.Es / nFibers;
        zi = (this.H - t.Es) + (dz / 2.0);
        area = dz * t.Bs;

        for (int i = 0; i < nFibers; i++)
        {
          this.Add(new Fiber(zi, dz, area, material), material.GetType());
          zi += dz;
        }
        this.AddMinMaxFiber(this.zmax, this.zmin, material);
      }
      else if (this is OSection)
      {
        OSection c = this as OSection;
        Material material = c.Material;

        // The circle has diameter H. Slices of equal height DZ are built from circular segments of
        // growing depth h, measured down from the top, and then taken as differences.
        double r = c.H / 2;
        double DZ = c.H / this.NumberOfFibers;

        List<(double area, double inertia)> gForPitagora = new List<(double, double)>();

        double h = 0.0;
        for (int i = 0; i < this.NumberOfFibers; i++)
        {
          h += DZ;
          // Central angle of a segment of depth h. Math.Max holds the cosine argument at -1 when
          // rounding on the last slice pushes it lower, where Acos would return NaN.
          double teta = 2.0 * Math.Acos(Math.Max((r - h) / r, -1));
          // Segment area r²(θ - sinθ)/2. On the next line, chord³/(12·A) is the distance from the
          // circle center to the segment centroid. At h = H the full circle gives θ = 2π, A = πr²
          // and a distance of zero.
          double A = r * r * (teta - Math.Sin(teta)) / 2.0;
          double l = Math.Pow(2.0 * r * Math.Sin(teta / 2.0), 3) / 12.0 / A;
          gForPitagora.Add((A, l));
        }
        // Each slice is the difference of two nested segments: its area is A_i - A_{i-1}, and its
        // centroid comes from the difference of their first moments about the center, so no slice
        // shape is integrated directly. Counting the index down adds the fibers from the lowest
        // slice upward.
        for (int i = this.NumberOfFibers - 1; i >= 0; i--)
        {
          double area = gForPitagora[i].area;
          if (i > 0)
          {
            area -= gForPitagora[i - 1].area;
          }
          double hi = gForPitagora[i].area * gForPitagora[i].inertia / area;
          if (i > 0)
          {
            hi -= gForPitagora[i - 1].area * gForPitagora[i - 1].inertia / area;
          }

          // Shifts the centroid from the center to z measured from the bottom, so the slice from
          // the shallowest segment lands near z = H.
          hi += r;
          Fiber fiber = new Fiber(0, 0, 0, material);
          fiber.Y = 0;
          fiber.Z = hi;
          fiber.Area = area;
          fiber.DZ = DZ;
          this.Add(fiber, material.GetType());
        }
        this.AddMinMaxFiber(this.zmax, this.zmin, material);
      }
      else if (this is HSection)
      {
        // The bottom flange (Ei thick, Bi wide) and the top flange (Es thick, Bs wide) each get
        // whole layers close to maxside. The web, of width Ew, takes the remaining count.
        HSection H = this as HSection;
        Material material = H.Material;

        // BASSA
        int nFibers = (int)(H.Ei / this.maxside);
        double dz;
        dz = H.Ei / nFibers;
        double zi = dz / 2;
        double area = dz * H.Bi;
        for (int i = 0; i < nFibers; i++)
        {
          this.Add(new Fiber(zi, dz, area, material), material.GetType());
          zi += dz;
        }
        // ALTA
        nFibers = (int)(H.Es / this.maxside);
        dz = H.Es / nFibers;
        zi = this.H - H.Es + (dz / 2);
        area = dz * H.Bs;
        for (int i = 0; i < nFibers; i++)
        {
          this.Add(new Fiber(zi, dz, area, material), material.GetType());
          zi += dz;
        }
        // ANIMA
        nFibers = this.NumberOfFibers - _concrete.Count;
        // The web count is NumberOfFibers minus everything already in _concrete, so concrete
        // fibers added before Discretize reduce the web layers. Example: H 600, Ei = Es = 100 and
        // 100 fibers give maxside 6, 16 layers per flange, and 68 web layers each 400/68 high.
        dz = (this.H - H.Es - H.Ei) / nFibers;
        zi = H.Ei + (dz / 2);
        area = dz * H.Ew;
        for (int i = 0; i < nFibers; i++)
        {
          this.Add(new Fiber(zi, dz, area, material), material.GetType());
          zi += dz;
        }
        this.AddMinMaxFiber(this.zmax, this.zmin, material);
      }
    }
    /// <summary>
    /// Adds a zero-area fiber at each section bound to both _vertices and _concrete0. This way the
    /// extreme concrete strains are sampled even though the outermost layer centers lie half a
    /// layer inside. The parameters shadow the zmax and zmin fields but receive their values.
    /// </summary>
    private void AddMinMaxFiber(double zmax, double zmin, Material mate)
    {
      // aggiungi due fibre apri e chiudi sezione a compressione (usate per cercare N e My max e min)
      this._vertices.Add(new Fiber() { Material = mate, Area = 0, Y = 0, Z = zmin, DZ = 0 });
      this._vertices.Add(new Fiber() { Material = mate, Area = 0, Y = 0, Z = zmax, DZ = 0 });
      this._concrete0.Add(new Fiber() { Material = mate, Area = 0, Y = 0, Z = zmin, DZ = 0 });
      this._concrete0.Add(new Fiber() { Material = mate, Area = 0, Y = 0, Z = zmax, DZ = 0 });
    }
    /// <summary>
    /// Integrates first and second moments over the concrete layers, then over rebar and strand
    /// weighted by material n. From these it derives centroids, centroidal and principal inertias,
    /// and radii of gyration for both sets. Contour fibers are skipped because they carry no area.
    /// </summary>
    public void GetProperties()
    {
      double N = 0;
      double Ny = 0;
      double m = 0;
      double d = 0;
      double y = 0;
      double x = 0;
      double i = 1;

      this.areac = this.iYYc = this.iZZc = this.iYZc = 0;
      double minArea = double.MaxValue;
      double maxArea = 0;

      for (int i1 = 0; i1 < this._concrete.Count; i1++)
      {
        if (this._concrete[i1].Area < minArea)
        {
          minArea = this._concrete[i1].Area;
        }
        else if (this._concrete[i1].Area > maxArea)
        {
          maxArea = this._concrete[i1].Area;
        }

        // First moments: m = z·A accumulates into N and d = y·A into Ny. iYYc receives z·m = z²·A
        // here and, just below, each layer's own inertia.
        this.areac += this._concrete[i1].Area;
        m = this._concrete[i1].Z * this._concrete[i1].Area;
        d = this._concrete[i1].Y * this._concrete[i1].Area;
        N = N + m;
        Ny = Ny + d;

        this.iYYc += this._concrete[i1].Z * m;
        y = this._concrete[i1].DZ;
        // The layer width is recovered as area / height. Each layer then adds width·h³/12 to iYYc
        // and h·width³/12 to iZZc.
        x = this._concrete[i1].Area / y;
        this.iYYc += x * Math.Pow(y, 3) / 12;
        this.iZZc += y * Math.Pow(x, 3) / 12;
      }
      // The homogenized sums start from the raw concrete sums, before the concrete centroid shift,
      // so the steel terms below add onto moments about the original axes.
      this.areao = this.areac;
      this.iYYo = this.iYYc;
      this.iZZo = this.iZZc;
      this.iYZo = this.iYZc;

      this.ygc = 0;
      this.zgc = N / this.areac;
      // Parallel-axis shift to the concrete centroid. ygc is taken as 0, so iZZc is left
      // unshifted.
      this.iYYc = this.iYYc - this.areac * zgc * zgc;
      // Principal inertias from Mohr's circle, 0.5·(Iyy + Izz ± sqrt((Iyy - Izz)² + 4·Iyz²)).
      // Example: Iyy 8, Izz 2 and Iyz 0 give 8 and 2.
      this.i11c = 0.5F * (this.iYYc + this.iZZc + Math.Sqrt(Math.Pow(this.iYYc - this.iZZc, 2) + 4 * Math.Pow(this.iYZc, 2)));
      this.i22c = 0.5F * (this.iYYc + this.iZZc - Math.Sqrt(Math.Pow(this.iYYc - this.iZZc, 2) + 4 * Math.Pow(this.iYZc, 2)));
      //tan(2*fi)=2*iYZ/(iYY-iZZ)
      this.anglec = -0.5F * Math.Atan2(this.iYZc, (this.iYYc - this.iZZc) / 2);

      // Radii of gyration, sqrt(I/A), about the two principal axes.
      this.ro1c = Math.Sqrt(this.i11c / this.areac);
      this.ro2c = Math.Sqrt(this.i22c / this.areac);
      // Any exception in the rebar and strand part is swallowed, for instance a bar whose material
      // is not a Steel and casts to null. The homogenized values then keep whatever had been
      // accumulated up to that point.
      try
      {
        for (int i1 = 0; i1 < this._steel.Count; i1++)
        {
          // A material n of 0 counts as 1, so such bars enter with their plain area. Example: n 15
          // and a bar area of 314 add 4710 to areao.
          i = (this._steel[i1].Material as Steel).n;
          if (i == 0) { i = 1; }
          this.areao = this.areao + this._steel[i1].Area * i;
          m = this._steel[i1].Z * this._steel[i1].Area * i;
          d = this._steel[i1].Y * this._steel[i1].Area * i;
          N = N + m;
          Ny = Ny + d;

          this.iYYo += this._steel[i1].Z * m;
          this.iZZo += this._steel[i1].Y * d;
          this.iYZo += this._steel[i1].Y * m;
        }
        for (int i1 = 0; i1 < this._strand.Count; i1++)
        {
          i = (this._strand[i1].Material as SteelForStrand).n;
          if (i == 0) { i = 1; }
          this.areao = this.areao + this._strand[i1].Area * i;
          m = this._strand[i1].Z * this._strand[i1].Area * i;
          d = this._strand[i1].Y * this._strand[i1].Area * i;
          N = N + m;
          Ny = Ny + d;

          this.iYYo += this._strand[i1].Z * m;
          this.iZZo += this._strand[i1].Y * d;
          this.iYZo += this._strand[i1].Y * m;
        }
        // Homogenized centroid, followed by parallel-axis shifts of all three inertias to it.
        // Unlike the concrete part, the y terms are included here.
        this.ygo = Ny / this.areao;
        this.zgo = N / this.areao;
        this.iYYo = this.iYYo - this.areao * zgo * zgo;
        this.iZZo = this.iZZo - this.areao * ygo * ygo;
        this.iYZo = this.iYZo - this.areao * ygo * zgo;

        this.i11o = 0.5F * (this.iYYo + this.iZZo + Math.Sqrt(Math.Pow(this.iYYo - this.iZZo, 2) + 4 * Math.Pow(this.iYZo, 2)));
        this.i22o = 0.5F * (this.iYYo + this.iZZo - Math.Sqrt(Math.Pow(this.iYYo - this.iZZo, 2) + 4 * Math.Pow(this.iYZo, 2)));
        //tan(2*fi)=2*iYZ/(iYY-iZZ)
        this.angleo = -0.5F * Math.Atan2(this.iYZo, (this.iYYo - this.iZZo) / 2);
        this.ro1o = Math.Sqrt(this.i11o / this.areao);
        this.ro2o = Math.Sqrt(this.i22o / this.areao);
      }
      catch
      {
      }
      this.setProperties = false;
    }
    /// <summary>
    /// Computes the properties first if needed. The homogenized block is printed only when areao
    /// differs from areac, that is when some rebar or strand contributes a non-zero weighted area.
    /// </summary>
    public void PrintProperties()
    {
      if (this.setProperties)
      {
        GetProperties();
      }
      string s = "Sezione solo calcestruzzo";
      System.Console.WriteLine(Environment.NewLine + s + Environment.NewLine +
          "Area" + "\t\t=" + this.areac + Environment.NewLine +
          "Yg" + "\t\t=" + this.ygc + Environment.NewLine +
          "Zg" + "\t\t=" + this.zgc + Environment.NewLine +
          "Inerzia YY(g)" + "\t=" + this.iYYc + Environment.NewLine +
          "Inerzia ZZ(g)" + "\t=" + this.iZZc + Environment.NewLine +
          "Inerzia YZ(g)" + "\t=" + this.iYZc + Environment.NewLine +
          "Angolo assi principali" + "\t=" + this.anglec + Environment.NewLine +
          "Inerzia 11(g)" + "\t=" + this.i11c + Environment.NewLine +
          "Inerzia 22(g)" + "\t=" + this.i22c + Environment.NewLine +
          "rho 11" + "\t=" + this.ro1c + Environment.NewLine +
          "rho 22" + "\t=" + this.ro2c);
      if (this.areac != this.areao)
      {
        s = "Sezione omogeneizzata";
        System.Console.WriteLine(Environment.NewLine + s + Environment.NewLine +
          "Area" + "\t\t=" + this.areao + Environment.NewLine +
          "Yg" + "\t\t=" + this.ygo + Environment.NewLine +
          "Zg" + "\t\t=" + this.zgo + Environment.NewLine +
          "Inerzia YY(g)" + "\t=" + this.iYYo + Environment.NewLine +
          "Inerzia ZZ(g)" + "\t=" + this.iZZo + Environment.NewLine +
          "Inerzia YZ(g)" + "\t=" + this.iYZo + Environment.NewLine +
          "Angolo assi principali" + "\t=" + this.angleo + Environment.NewLine +
          "Inerzia 11(g)" + "\t=" + this.i11o + Environment.NewLine +
          "Inerzia 22(g)" + "\t=" + this.i22o + Environment.NewLine +
          "rho 11" + "\t=" + this.ro1o + Environment.NewLine +
          "rho 22" + "\t=" + this.ro2o);
      }
    }
    public void PrintSection()
    {
      System.Console.WriteLine(Environment.NewLine + Environment.NewLine + "Sezione in calcestruzzo");
      foreach (Fiber fiber in this._concrete)
      {
        System.Console.WriteLine("y z area = " + fiber.Area.ToString("F1") + "\t" + fiber.Y.ToString("F2") + "\t" + fiber.Z.ToString("F2"));
      }
      if (this._steel.Count > 0)
      {
        System.Console.WriteLine(Environment.NewLine + "Barre armatura");
        foreach (Fiber fiber in this._steel)
        {
          System.Console.WriteLine("y z area = " + fiber.Y.ToString("F2") + "\t" + fiber.Z.ToString("F2") + "\t" + fiber.Area.ToString("F1"));
        }
      }
      if (this._strand.Count > 0)
      {
        System.Console.WriteLine(Environment.NewLine + "Trefoli");
        foreach (Fiber fiber in this._strand)
        {
          System.Console.WriteLine("y z area = " + fiber.Y.ToString("F2") + "\t" + fiber.Z.ToString("F2") + "\t" + fiber.Area.ToString("F1"));
        }
      }
    }
    /// <summary>
    /// Evaluates every contour fiber, rebar, strand and sheet at the strain plane x, optionally
    /// printing each group. Strain, stress and position are collected into a StressStrainResults
    /// that carries x. The printed concrete extreme is the most negative contour stress.
    /// </summary>
    public StressStrainResults PrintStress(U x, bool printConcrete = false, bool printSteel = false, bool printFrp = false)
    {
      double sigcmin = double.MaxValue;
      double sigsmin = double.MaxValue;
      double sigsmax = double.MinValue;
      double sigpmax = double.MinValue;
      double sigpmin = double.MaxValue;
      double sigc, sigs, sigp;
      double sigFrpMax = 0;
      double eps = 0;
      StressStrainResults stressStrainResults = new StressStrainResults();
      stressStrainResults.u = x;

      if (printConcrete)
      {
        System.Console.WriteLine(Environment.NewLine + "Sforzi nel calcestruzzo");
      }
      // Concrete is sampled on the zero-area contour fibers, so its extremes are edge values
      // rather than layer-center values.
      foreach (Fiber fiber in this._concrete0)
      {
        // The ref argument comes back holding the fiber strain, which is recorded next to the
        // stress.
        sigc = fiber.Stress(x.eps, x.chiy, ref eps);
        if (sigc < sigcmin) { sigcmin = sigc; }
        if (printConcrete && sigc < 0)
        {
          System.Console.WriteLine(" y, z, stress =" + fiber.Y + "\t" + fiber.Z + "\t" + sigc.ToString("F2"));
        }
        stressStrainResults.Set(fiber.Material, eps, sigc, fiber.Y, fiber.Z);
      }

      if (this._steel.Count > 0)
      {
        if (printSteel)
        {
          System.Console.WriteLine(Environment.NewLine + "Sforzi nelle armature ordinarie");
        }
        foreach (Fiber fiber in this._steel)
        {
          sigs = fiber.Stress(x.eps, x.chiy, ref eps);
          if (sigs > sigsmax) { sigsmax = sigs; }
          if (sigs < sigsmin) { sigsmin = sigs; }
          if (printSteel)
          {
            System.Console.WriteLine(" y, z, area, stress =\t" + fiber.Y + "\t" + fiber.Z + "\t" + fiber.Area.ToString("F2") + "\t" + sigs.ToString("F2"));
          }
            // Under the N_METHOD force law, the recorded strain is scaled by Ec·n/Es of the bar's
            // material. Example: Ec 30000, n 15 and Es 200000 give a factor of 2.25. Strands get
            // the same scaling, and FRP entries get it with Ef in place of Es.
            if (Material.ForceLawType == StressStrainLawType.N_METHOD)
            {
                Steel steel =  fiber.Material as Steel;
                eps *= steel.Ec * steel.n / steel.Es;
            }
          stressStrainResults.Set(fiber.Material, eps, sigs, fiber.Y, fiber.Z);
        }
      }
      if (this._strand.Count > 0)
      {
        if (printSteel)
        {
          System.Console.WriteLine(Environment.NewLine + "Sforzi nelle armature pretese");
        }
        foreach (Fiber fiber in this._strand)
        {
          sigp = fiber.Stress(x.eps, x.chiy, ref eps);
          if (sigp > sigpmax) { sigpmax = sigp; }
          if (sigp < sigpmin) { sigpmin = sigp; }
          if (printSteel)
          {
            System.Console.WriteLine(" y, z, area, stress =\t" + fiber.Y + "\t" + fiber.Z + "\t" + fiber.Area.ToString("F2") + "\t" + sigp.ToString("F2"));
          }
            if (Material.ForceLawType == StressStrainLawType.N_METHOD)
            {
                SteelForStrand steel =  fiber.Material as SteelForStrand;
                eps *= steel.Ec * steel.n / steel.Es;
            }
          stressStrainResults.Set(fiber.Material, eps, sigp, fiber.Y, fiber.Z);
        }
      }
      if (_sheets.Count > 0)
      {
        if (printFrp)
        {
          Console.WriteLine(Environment.NewLine + "Sforzi nei rinforzi FRP");
        }
        // Reset so that a strain left over from the last strand does not carry into MaxStress.
        // sigFrpMax starts at 0, so only positive sheet stresses can raise it.
        eps = 0;
        foreach (Sheet sheets in this._sheets)
        {
          sigp = sheets.MaxStress(x, ref eps);
          if (sigp > sigFrpMax) { sigFrpMax = sigp; }
          if (printFrp && sigp > 0)
          {
            Console.WriteLine(" y1, z1, y2, z2, max stress =" + sheets.P1.Y.ToString("F2") + ", " + sheets.P1.Z.ToString("F2") + ", " + sheets.P2.Y.ToString("F2") + ", " + sheets.P2.Z.ToString("F2") + ", " + sigp.ToString("F2"));
          }
          List<StressStrainMaterial> list = sheets.GetStressStrainMaterial(x);
          if (Material.ForceLawType == StressStrainLawType.N_METHOD)
          {
            Frp frp = sheets.Material as Frp;
            double f = frp.Ec*frp.n/frp.Ef;
            foreach(StressStrainMaterial ssm in list)
            {
              ssm.strain *= f;
            }
          }
          stressStrainResults.Set(list);
        }
      }
      if (printConcrete)
      {
        System.Console.WriteLine(Environment.NewLine + "Calcestruzzo sigma max =" + sigcmin.ToString("F2"));
      }
      if (this._steel.Count > 0)
      {
        if (printSteel)
        {
          System.Console.WriteLine("Acciaio sigma max =" + sigsmax.ToString("F2") + Environment.NewLine +
          "Acciaio sigma min =" + sigsmin.ToString("F2"));
        }
      }
      if (this._strand.Count > 0)
      {
        if (printSteel)
        {
          System.Console.WriteLine("Trefolo sigma max =" + sigpmax.ToString("F2") + Environment.NewLine +
          "Trefolo sigma min =" + sigpmin.ToString("F2"));
        }
      }
      if (_sheets.Count > 0)
      {
        if (printFrp)
        {
          Console.WriteLine(Environment.NewLine + "Frp sigma max =" + sigFrpMax.ToString("F2"));
        }
      }
      // Runs once, after all entries have been added. GetNMDomain and the private GetMyForAxial
      // call it the same way after building their results.
      stressStrainResults.SetAxesIntercept();
      return stressStrainResults;
    }
    /// <summary>
    /// Virtual so that subclasses can supply their own area. This base version returns the concrete
    /// area from GetProperties, which is 0 before that method runs.
    /// </summary>
    public virtual double GetArea()
    {
      return this.areac;
    }
    /// <summary>
    /// Returns a copy of the cached maximum compression with its moment moved from the concrete
    /// centroid to height z: My + (zgc - z)·N. Example: N -1000, My 0, zgc 250 and z 0 give My
    /// -250000. Working on a copy leaves the cache untouched.
    /// </summary>
    public NMy GetMaxCompression(double z)
    {
      NMy cached = GetMaxCompression();
      NMy nmy = new NMy(cached.N, cached.My, cached.MinStrain, cached.MaxStrain, cached.U);
      double myPrior = nmy.My;
      nmy.My += (this.zgc - z)*nmy.N;
      // The test is relative to the old moment, or absolute when the old moment was 0. A result
      // below 1e-14 is forced to 0, so rounding noise does not show up as a moment.
      double ratio = myPrior != 0 ? Math.Abs(nmy.My / myPrior) : Math.Abs(nmy.My);
      if (ratio < 1e-14)
      {
          nmy.My = 0;
      }
      return nmy;
    }
    /// <summary>
    /// Same moment transfer, applied to the cached maximum tension.
    /// </summary>
    public NMy GetMaxTension(double z)
    {
      NMy cached = GetMaxTension();
      NMy nmy = new NMy(cached.N, cached.My, cached.MinStrain, cached.MaxStrain, cached.U);
      double myPrior = nmy.My;
      nmy.My += (this.zgc - z)*nmy.N;
      double ratio = myPrior != 0 ? Math.Abs(nmy.My / myPrior) : Math.Abs(nmy.My);
      if (ratio < 1e-14)
      {
          nmy.My = 0;
      }
      return nmy;
    }
    /// <summary>
    /// Builds one entry per checked point: z, the lowest allowed strain and the highest allowed
    /// strain, with compression negative and an infinity marking a side without limit. Concrete
    /// gets -epsCu and no tension limit, rebars get ±epsUd, strands get a window shifted by their
    /// prestrain, and FRP sheets get only epsFd in tension at both end points. GetMaxCompression
    /// and GetMaxTension search within these bounds.
    /// </summary>
    public List<(double Z, double epsMin, double epsMax)> PopulateEpsLimits()
    {
      List<(double, double, double)> list = new List<(double, double, double)>();
      List<Fiber> concrete = null;
      // Which concrete points are used follows concreteStrainAtContour: the two contour fibers, or
      // every concrete layer.
      if (concreteStrainAtContour)
      {
        concrete = this._concrete0;
      }
      else
      {
        concrete = this._concrete;
      }
      if(concrete!=null && concrete.Count > 0)
      {
        foreach (Fiber f in concrete)
        {
          Concrete c = f.Material as Concrete;
          if (c != null)
          {
            double eps = c.epsCu;
            list.Add(f.Z, -eps, double.PositiveInfinity);
            // When epsC2 is set, two more points carry -epsC2, placed a fraction epsC2/epsCu of
            // the depth from each edge. They are added once per concrete fiber, so duplicates
            // appear. Example: edges 0 and 500 with epsC2 0.002 and epsCu 0.0035 place them at
            // 214.3 and 285.7.
            if (c.epsC2 != 0)
            {
              double z = zmax - (zmax - zmin) * c.epsC2 / c.epsCu;
              list.Add(z, -c.epsC2, double.PositiveInfinity);
              z = zmin + (zmax - zmin) * c.epsC2 / c.epsCu;
              list.Add(z, -c.epsC2, double.PositiveInfinity);
            }
          }
        }
      }
      if(_steel != null && _steel.Count > 0)
      {
        foreach(Fiber f in _steel)
        {
          // Bars allow the same magnitude, epsUd, in both directions.
          double eps = (f.Material as Steel).epsUd;
          list.Add(f.Z, -eps, eps);
        }
      }
      if(_strand != null && _strand.Count > 0)
      {
        foreach (Fiber f in _strand)
        {
          SteelForStrand s = f.Material as SteelForStrand;
          // The window is epsUd shifted in each direction by the prestrain PreStress/Es; the entry
          // stores -epsMax as its lower bound and epsMin as its upper bound. Example: epsUd 0.02
          // and a prestrain of 0.005 give bounds of -0.025 and 0.015.
          double epsMin = s.epsUd - s.PreStress / s.Es;
          double epsMax = s.epsUd + s.PreStress / s.Es;
          list.Add(f.Z, -epsMax, epsMin);
        }
      }
      if(_sheets != null && _sheets.Count > 0)
      {
        foreach(Sheet s in _sheets)
        {
          // Sheets have no compression limit and use their end points P1 and P2 as the checked
          // heights.
          double eps = (s.Material as Frp).epsFd;
          list.Add(s.P1.Z, Double.NegativeInfinity, eps);
          list.Add(s.P2.Z, Double.NegativeInfinity, eps);
        }
      }
      return list;
    }

    /// <summary>
    /// Finds the most compressive axial force the limits allow and caches it in MaxCompression. It
    /// starts from a uniform strain equal to the least severe compression limit. For each other
    /// point whose own limit can be reached by rotating the strain plane about a governing point,
    /// while every other point stays within its bounds, it steps the curvature from 0 toward that
    /// rotation and keeps the most negative N. The moment is then moved to zgc, so GetProperties
    /// must have run first.
    /// </summary>
    public NMy GetMaxCompression()
    {
      if (this.MaxCompression != null && this.MaxCompression.N != double.MaxValue)
      {
        return MaxCompression;
      }

      List<(double Z, double epsMin, double epsMax)> listEps = PopulateEpsLimits();

      // This local print shadows the property, so the search trace is written to the console every
      // time the limit is computed.
      bool print = true;

      int changeOfPairs = 0;
      double minEpsForMaxSec = double.NegativeInfinity;
      double ZMinEpsForMaxSec = 0;
      double ZMaxEpsForMaxSec = 0;
      // Picks the largest lower bound, which is the compression limit reached first under uniform
      // shortening. Points sharing it are counted in changeOfPairs. ZMinEpsForMaxSec ends as the
      // highest of their heights and ZMaxEpsForMaxSec as the lowest, giving two pivots.
      for (int i = 0; i < listEps.Count; i++)
      {
          if (listEps[i].epsMin > minEpsForMaxSec)
          {
              changeOfPairs = 1;
              minEpsForMaxSec = listEps[i].epsMin;
              ZMinEpsForMaxSec = ZMaxEpsForMaxSec = listEps[i].Z;
          }
          else if (listEps[i].epsMin == minEpsForMaxSec)
          {
              changeOfPairs++;
              if (listEps[i].Z > ZMinEpsForMaxSec)
              {
                  ZMinEpsForMaxSec = listEps[i].Z;
              }
              else if (listEps[i].Z < ZMaxEpsForMaxSec)
              {
                  ZMaxEpsForMaxSec = listEps[i].Z;
              }
          }
      }

        // Uniform strain at that limit with zero curvature is the first candidate and sets the
        // reference N for the curvature sweeps.
        U u = new U(minEpsForMaxSec, 0.0);
        Vector<double> nmy = GetLoad(u, 0);

      if (print == true)
      {
        Console.WriteLine(Environment.NewLine + Environment.NewLine + Environment.NewLine + "N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString());
      }
      bool limitIsReached = false;

      // If every point shares the governing limit, no rotation can improve the result, and the
      // uniform state is the answer.
      if (changeOfPairs != listEps.Count)
      {
        for (int i = 0; i < listEps.Count; i++)
        {
          (double Z, double epsMin, double epsMax) ip = listEps[i];
          // Pivot at the highest governing point. A point above it is driven to its compression
          // limit; a point below it, in the next branch, to its tension limit. The curvature that
          // brings that point to its limit must keep every other point within its bounds,
          // otherwise the candidate is skipped.
          if (ip.Z > ZMinEpsForMaxSec && ip.epsMin != double.NegativeInfinity)
          {
            bool breakIpCycle = false;
            // Example: governing -0.002 at z 285.7 and a limit of -0.0035 at z 500 give chiy =
            // -0.0015/214.3 ≈ -7e-6. The edge at z 0 then gets -0.002 + 285.7·7e-6 ≈ 0, which is
            // within its bounds.
            double chiy = (ip.epsMin - minEpsForMaxSec) / (ip.Z - ZMinEpsForMaxSec);
            for (int j = 0; j < listEps.Count; j++)
            {
              (double Z, double epsMin, double epsMax) jp = listEps[j];
              // The tested point is skipped, and so is every point at the pivot height, since
              // their strain would equal the governing limit.
              if (jp.Z != ZMinEpsForMaxSec && i != j)
              {
                double epsilon = minEpsForMaxSec + (jp.Z - ZMinEpsForMaxSec) * chiy;
                if (epsilon < jp.epsMin || epsilon > jp.epsMax)
                {
                  breakIpCycle = true;
                  break;
                }
              }
            }
            if (breakIpCycle == false)
            {
              limitIsReached = false;
              if (print == true)
              {
                System.Console.WriteLine("z = " + ZMinEpsForMaxSec + "\teps = " + (minEpsForMaxSec).PerMille() + "\tfrom chiy = 0");
                System.Console.WriteLine("z = " + ip.Z + "\teps = " + (ip.epsMin).PerMille() + "\tto   chiy = " + chiy);
              }

              // The rotation is walked in 100 equal curvature steps, with eps0 set so the pivot
              // keeps its strain: u.eps = eps_pivot - z_pivot·chi. The walk stops at the first
              // step that raises N; a strict decrease makes that step the new best force and
              // strain state.
              int nCurvature = 100;
              double deltaChi = chiy / nCurvature;
              double chicurr = 0;
              for (int j = 0; j < nCurvature; j++)
              {
                chicurr += deltaChi;
                U uTry = new U(minEpsForMaxSec - ZMinEpsForMaxSec * chicurr, chicurr);
                Vector<double> p2 = GetLoad(uTry, 0);
                if (p2[0] > nmy[0])
                {
                  break;
                }
                else if (p2[0] < nmy[0])
                {
                  p2.CopyTo(nmy);
                  uTry.CopyTo(u);
                  limitIsReached = true;
                }
              }
              if (print & limitIsReached)
              {
                System.Console.WriteLine(Environment.NewLine + Environment.NewLine +
                Environment.NewLine + "N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString()
                );
              }
            }
          }
          else if (ip.Z < ZMinEpsForMaxSec && ip.epsMax != double.PositiveInfinity)
          {
            // Same test toward a point below the pivot, driven to its tension limit. Concrete
            // points, whose upper bound is +∞, never qualify.
            bool breakIpCycle = false;
            double chiy = (ip.epsMax - minEpsForMaxSec) / (ip.Z - ZMinEpsForMaxSec);
            for (int j = 0; j < listEps.Count; j++)
            {
              (double Z, double epsMin, double epsMax) jp = listEps[j];
              if (jp.Z != ZMinEpsForMaxSec && i != j)
              {
                double epsilon = minEpsForMaxSec + (jp.Z - ZMinEpsForMaxSec) * chiy;
                if (epsilon < jp.epsMin || epsilon > jp.epsMax)
                {
                  breakIpCycle = true;
                  break;
                }
              }
            }
            if (breakIpCycle == false)
            {
              limitIsReached = false;
              if (print == true)
              {
                System.Console.WriteLine("z = " + ZMinEpsForMaxSec + "\teps = " + (minEpsForMaxSec).PerMille() + "\tfrom chiy = 0");
                System.Console.WriteLine("z = " + ip.Z + "\teps = " + (ip.epsMax).PerMille() + "\tto   chiy = " + chiy);
              }

              int nCurvature = 100;
              double deltaChi = chiy / nCurvature;
              double chicurr = 0;
              for (int j = 0; j < nCurvature; j++)
              {
                chicurr += deltaChi;
                U uTry = new U(minEpsForMaxSec - ZMinEpsForMaxSec * chicurr, chicurr);
                Vector<double> p2 = GetLoad(uTry, 0);
                if (p2[0] > nmy[0])
                {
                  break;
                }
                else if (p2[0] < nmy[0])
                {
                  p2.CopyTo(nmy);
                  uTry.CopyTo(u);
                  limitIsReached = true;
                }
              }
              if (print & limitIsReached)
              {
                System.Console.WriteLine(Environment.NewLine + Environment.NewLine +
                Environment.NewLine + "N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString()
                );
              }
            }
          }
        }
        // The second sweep pivots on the lowest governing point, with the roles of points above
        // and below swapped.
        for (int i = 0; i < listEps.Count; i++)
        {
          (double Z, double epsMin, double epsMax) ip = listEps[i];
          if (ip.Z < ZMaxEpsForMaxSec && ip.epsMin != double.NegativeInfinity)
          {
            bool breakIpCycle = false;
            double chiy = (ip.epsMin - minEpsForMaxSec) / (ip.Z - ZMaxEpsForMaxSec);
            for (int j = 0; j < listEps.Count; j++)
            {
              (double Z, double epsMin, double epsMax) jp = listEps[j];
              if (jp.Z != ZMaxEpsForMaxSec && i != j)
              {
                double epsilon = minEpsForMaxSec + (jp.Z - ZMaxEpsForMaxSec) * chiy;
                if (epsilon < jp.epsMin || epsilon > jp.epsMax)
                {
                  breakIpCycle = true;
                  break;
                }
              }
            }
            if (breakIpCycle == false)
            {
              limitIsReached = false;
              if (print == true)
              {
                System.Console.WriteLine(Environment.NewLine);
                System.Console.WriteLine("z = " + ZMaxEpsForMaxSec + "\teps = " + (minEpsForMaxSec).PerMille() + "\tfrom chiy = 0");
                System.Console.WriteLine("z = " + ip.Z + "\teps = " + (ip.epsMin).PerMille() + "\tto   chiy = " + chiy);
              }

              int nCurvature = 100;
              double deltaChi = chiy / nCurvature;
              double chicurr = 0;
              for (int j = 0; j < nCurvature; j++)
              {
                chicurr += deltaChi;
                U uTry = new U(minEpsForMaxSec - ZMaxEpsForMaxSec * chicurr, chicurr);
                Vector<double> p2 = GetLoad(uTry, 0);
                if (p2[0] > nmy[0])
                {
                  break;
                }
                else if (p2[0] < nmy[0])
                {
                  p2.CopyTo(nmy);
                  uTry.CopyTo(u);
                  limitIsReached = true;
                }
              }
              if (print & limitIsReached)
              {
                System.Console.WriteLine("N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString()
                );
              }
            }
          }
          else if (ip.Z > ZMaxEpsForMaxSec && ip.epsMax != double.PositiveInfinity)
          {
            bool breakIpCycle = false;
            double chiy = (ip.epsMax - minEpsForMaxSec) / (ip.Z - ZMaxEpsForMaxSec);
            for (int j = 0; j < listEps.Count; j++)
            {
              (double Z, double epsMin, double epsMax) jp = listEps[j];
              if (jp.Z != ZMaxEpsForMaxSec && i != j)
              {
                double epsilon = minEpsForMaxSec + (jp.Z - ZMaxEpsForMaxSec) * chiy;
                if (epsilon < jp.epsMin || epsilon > jp.epsMax)
                {
                  breakIpCycle = true;
                  break;
                }
              }
            }
            if (breakIpCycle == false)
            {
              limitIsReached = false;
              if (print == true)
              {
                System.Console.WriteLine(Environment.NewLine);
                System.Console.WriteLine("z = " + ZMaxEpsForMaxSec + "\teps = " + (minEpsForMaxSec).PerMille() + "\tfrom chiy = 0");
                System.Console.WriteLine("z = " + ip.Z + "\teps = " + (ip.epsMax).PerMille() + "\tto   chiy = " + chiy);
              }

              int nCurvature = 100;
              double deltaChi = chiy / nCurvature;
              double chicurr = 0;
              for (int j = 0; j < nCurvature; j++)
              {
                chicurr += deltaChi;
                U uTry = new U(minEpsForMaxSec - ZMaxEpsForMaxSec * chicurr, chicurr);
                Vector<double> p2 = GetLoad(uTry, 0);
                if (p2[0] > nmy[0])
                {
                  break;
                }
                else if (p2[0] < nmy[0])
                {
                  p2.CopyTo(nmy);
                  uTry.CopyTo(u);
                  limitIsReached = true;
                }
              }
              if (print & limitIsReached)
              {
                System.Console.WriteLine("N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString()
                );
              }
            }
          }
        }
        if (print == true)
        {
          System.Console.WriteLine(Environment.NewLine + Environment.NewLine + Environment.NewLine);
        }
      }

      print = false;
      // GetLoad returns the moment about z = 0; subtracting N·zgc moves it to the concrete
      // centroid before it is cached.
      nmy[1] = nmy[1] - nmy[0] * this.zgc;
        double topStrain, bottomStrain;
        // The top and bottom strains of the chosen plane are stored with the result as its third
        // and fourth NMy arguments.
        this.GetTopBottomStrain(u, out topStrain, out bottomStrain);
        MaxCompression = new NMy(nmy[0], nmy[1], topStrain, bottomStrain, u);

      return MaxCompression;
    }

    /// <summary>
    /// Alternative maximum-compression search. It loads concrete and steel at a common uniform
    /// shortening limited by the concrete (epsC2, or epsCu when epsC2 is 0) and by the bars' epsUd.
    /// It returns at once when there are no strands and every bar reaches epsYd. Otherwise it walks
    /// the curvature from one concrete edge toward the other and keeps the most compressive N. Only
    /// this final path writes MaxCompression.
    /// </summary>
    public NMy GetMaxCompression1()
    {
      if (this.MaxCompression != null && this.MaxCompression.N != double.MaxValue)
      {
        return MaxCompression;
      }
      double sig = 0;
      double A;
      double cal = 0;
      double acc = 0;
      Vector<double> load = Vector<double>.Build.Dense(Section._neq);
      double zMin = double.MaxValue;
      double zMax = double.MinValue;
      U u = new U();
      double epsParz = 0;
      double epsPass = 0;
      bool isCorrect = true;
      for (int i = 0; i < Section._neq; i++)
      {
        foreach (Fiber fiber in this._concrete)
        {
          if (fiber.Material is Concrete concrete)
          {
            if (i == 0)
            {
              // cal ends as the largest epsC2 among the concrete fibers, using epsCu wherever
              // epsC2 is 0, and each fiber is stressed at -cal.
              if (concrete.epsC2 != 0)
              {
                if (cal < concrete.epsC2)
                {
                  cal = concrete.epsC2;
                }
              }
              else
              {
                if (cal < concrete.epsCu)
                {
                  cal = concrete.epsCu;
                }
              }
              epsPass = -cal;
            }
            else
            {
              epsPass = -acc;
            }
            sig = concrete.Stress(ref epsPass);
          }
          A = sig * fiber.Area;
          load[0] = load[0] + A;
          load[1] = load[1] + A * fiber.Z;
          if (fiber.Z > zMax)
          {
            zMax = fiber.Z;
          }
          if (fiber.Z < zMin)
          {
            zMin = fiber.Z;
          }
        }
        // When strains are checked at the contour, the contour fibers widen the height range used
        // for the curvature walk.
        if (this.concreteStrainAtContour)
        {
          foreach (Fiber fiber in this._concrete0)
          {
            if (fiber.Z > zMax)
            {
              zMax = fiber.Z;
            }
            if (fiber.Z < zMin)
            {
              zMin = fiber.Z;
            }
          }
        }

        isCorrect = true;
        foreach (Fiber fiber in this._steel)
        {
          Steel steel = fiber.Material as Steel;
          if (i == 0)
          {
            // First pass: each bar is loaded at the smaller of epsUd and cal, epsParz records the
            // largest such strain, and isCorrect turns false when a bar stays below epsYd.
            epsPass = steel.epsUd;
            if (cal < epsPass)
            {
              epsPass = cal;
            }
            if (epsParz < epsPass)
            {
              epsParz = epsPass;
            }
            if (epsPass < steel.epsYd)
            {
              isCorrect = false;
            }
          }
          else
          {
            epsPass = acc;
            if (epsPass < steel.epsYd)
            {
              isCorrect = false;
            }
          }
          epsPass = -epsPass;
          sig = steel.Stress(ref epsPass);
          A = sig * fiber.Area;
          load[0] = load[0] + A;
          load[1] = load[1] + A * fiber.Z;
          if (fiber.Z > zMax)
          {
            zMax = fiber.Z;
          }
          if (fiber.Z < zMin)
          {
            zMin = fiber.Z;
          }
        }
        // Because each bar strain is capped at cal, epsParz never exceeds it. When epsParz is
        // smaller, cal and acc drop to it and the next pass loads concrete and steel at that
        // common strain; otherwise the loop ends.
        if (cal < epsParz)
        {
          acc = cal;
          epsParz = cal;
        }
        else if (cal > epsParz)
        {
          acc = epsParz;
          cal = epsParz;
        }
        else
        {
          break;
        }
      }
      u.eps = -cal; u.chiy = 0;
      // Shortcut: with no strands and every bar yielding at the common strain, the uniform state
      // is returned with its moment moved to zgc, and nothing is cached.
      if ((epsParz <= cal) && (this._strand == null || this._strand.Count == 0))
      {
        if (isCorrect)
        {
          load[1] = load[1] - load[0] * zgc;
          return new NMy(load.ToArray(), -cal, -cal, u);
        }
      }
          // Strands are loaded at the same uniform -cal before the curvature walk begins.
          foreach (Fiber fiber in this._strand)
          {
              double e = -cal;
              sig = (fiber.Material as SteelForStrand).Stress(ref e);
              A = sig * fiber.Area;
              load[0] = load[0] + A;
              load[1] = load[1] + A * fiber.Z;
          }

        int nIter = 100;
      double eps = -cal;
      // The target strain for the far edge is -epsCu of the first concrete fiber, so _concrete
      // must be non-empty and hold a Concrete material. The walk goes from -cal toward this target
      // in 100 steps.
      double epsTension = -((this._concrete[0].Material as Concrete).epsCu);
      double deltaEps = (epsTension - eps) / nIter;
      double zEps = 0;
      zEps = zMin;
      // Pivot height paired with -cal for Util.chi. Example: edges 0 and 500 with -0.002 and
      // -0.0035 give 500 - 500·0.571 = 214.3.
      double zMaxEps = zMax - (zMax - zMin) * eps / epsTension;
      bool limitIsReached = false;
      while (!limitIsReached)
      {
        double epsCurrent = eps;
        int iM = 0;
        for (int i = 0; i < nIter; i++)
        {
          epsCurrent += deltaEps;
          // Each step gets the curvature from Util.chi using the pivot pair and the current edge
          // strain at zEps, then sets eps0 so that the edge at zEps carries epsCurrent.
          double chiy = Util.chi(-cal, epsCurrent, zMaxEps, zEps);
          acc = epsCurrent - zEps * chiy;
          U u1 = new U() { eps = acc, chiy = chiy };
          Vector<double> load1 = this.GetLoad(u1, iM);
          iM++;
          // Stops at the first step that raises N. A strict decrease keeps that load and state as
          // the new best and marks the limit as found.
          if (load1[0] > load[0])
          {
            break;
          }
          else if (load1[0] < load[0])
          {
            limitIsReached = true;
            load1.CopyTo(load);
            u1.CopyTo(u);
          }
        }
        // If nothing improved from the zMin edge, it retries once from the zMax edge with the
        // mirrored pivot height, then gives up.
        if (limitIsReached == false)
        {
          if (zEps == zMin)
          {
            zEps = zMax;
            zMaxEps = zMin + (zMax - zMin) * eps / epsTension;
          }
          else
          {
            break;
          }
        }
      }
      // The moment is moved to zgc, and the result is cached together with the top and bottom
      // strains of the final plane.
      load[1] = load[1] - load[0] * zgc;
      double topStrain, bottomStrain;
      this.GetTopBottomStrain(u, out topStrain, out bottomStrain);
      MaxCompression = new NMy(load[0], load[1], topStrain, bottomStrain, u);
      return MaxCompression;
    }
    /// <summary>
    /// Mirror of GetMaxCompression for the most tensile axial force. The governing point is the one
    /// with the smallest upper bound, the sweeps drive other points to their limits, and a step is
    /// kept when N grows. Concrete points have +∞ upper bounds, so only reinforcement decides. With
    /// no finite bound, all points tie, the sweeps are skipped and the uniform strain is infinite.
    /// </summary>
    public NMy GetMaxTension()
    {
      if (this.MaxTension != null && this.MaxTension.N != Double.MinValue)
      {
        return MaxTension;
      }
      bool print = true;

      List<(double Z, double epsMin, double epsMax)> listEps = PopulateEpsLimits();

      int changeOfPairs = 0;
      double minEpsForMaxSec = double.PositiveInfinity;
      double ZMinEpsForMaxSec = 0;
      double ZMaxEpsForMaxSec = 0;
      for (int i = 0; i < listEps.Count; i++)
      {
        if (listEps[i].epsMax < minEpsForMaxSec)
        {
          changeOfPairs = 1;
          minEpsForMaxSec = listEps[i].epsMax;
          ZMinEpsForMaxSec = ZMaxEpsForMaxSec = listEps[i].Z;
        }
        else if (listEps[i].epsMax == minEpsForMaxSec)
        {
          changeOfPairs++;
          if (listEps[i].Z > ZMinEpsForMaxSec)
          {
            ZMinEpsForMaxSec = listEps[i].Z;
          }
          else if (listEps[i].Z < ZMaxEpsForMaxSec)
          {
            ZMaxEpsForMaxSec = listEps[i].Z;
          }
        }
      }

      // First candidate: uniform elongation at the smallest tension limit.
      U u = new U(minEpsForMaxSec, 0);
      var nmy = GetLoad(u, 0);

      if (print == true)
      {
        Console.WriteLine(Environment.NewLine + Environment.NewLine + Environment.NewLine + "N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString());
      }
      bool limitIsReached = false;

      if (changeOfPairs != listEps.Count)
      {
        for (int i = 0; i < listEps.Count; i++)
        {
          (double Z, double epsMin, double epsMax) ip = listEps[i];
          // Pivot at the highest governing point. A point above it is driven to its tension limit,
          // a point below it (next branch) to its compression limit, with the same feasibility
          // test over all points.
          if (ip.Z > ZMinEpsForMaxSec && ip.epsMax != double.PositiveInfinity)
          {
            bool breakIpCycle = false;
            double chiy = (ip.epsMax - minEpsForMaxSec) / (ip.Z - ZMinEpsForMaxSec);
            for (int j = 0; j < listEps.Count; j++)
            {
              (double Z, double epsMin, double epsMax) jp = listEps[j];
              if (jp.Z != ZMinEpsForMaxSec && i != j)
              {
                double epsilon = minEpsForMaxSec + (jp.Z - ZMinEpsForMaxSec) * chiy;
                if (epsilon < jp.epsMin || epsilon > jp.epsMax)
                {
                  breakIpCycle = true;
                  break;
                }
              }
            }
            if (breakIpCycle == false)
            {
              limitIsReached = false;
              if (print == true)
              {
                System.Console.WriteLine(Environment.NewLine);
                System.Console.WriteLine("z = " + ZMinEpsForMaxSec + "\teps = " + (minEpsForMaxSec).PerMille() + "\tfrom chiy = 0");
                System.Console.WriteLine("z = " + ip.Z + "\teps = " + (ip.epsMax).PerMille() + "\tto   chiy = " + chiy);
              }

              int nCurvature = 100;
              double deltaChi = chiy / nCurvature;
              double chicurr = 0;
              for (int j = 0; j < nCurvature; j++)
              {
                chicurr += deltaChi;
                U uTry = new U(minEpsForMaxSec - ZMinEpsForMaxSec * chicurr, chicurr);
                var p2 = GetLoad(uTry, 0);
                // The comparison is reversed here: the walk stops when N drops and keeps the step
                // when N grows.
                if (p2[0] < nmy[0])
                {
                  break;
                }
                else if (p2[0] > nmy[0])
                {
                  p2.CopyTo(nmy);
                  uTry.CopyTo(u);
                  limitIsReached = true;
                }
              }
              if (print & limitIsReached)
              {
                System.Console.WriteLine("N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString()
                );
              }
            }
          }
          else if (ip.Z < ZMinEpsForMaxSec && ip.epsMin != double.NegativeInfinity)
          {
            bool breakIpCycle = false;
            double chiy = (ip.epsMin - minEpsForMaxSec) / (ip.Z - ZMinEpsForMaxSec);
            for (int j = 0; j < listEps.Count; j++)
            {
              (double Z, double epsMin, double epsMax) jp = listEps[j];
              if (jp.Z != ZMinEpsForMaxSec && i != j)
              {
                double epsilon = minEpsForMaxSec + (jp.Z - ZMinEpsForMaxSec) * chiy;
                if (epsilon < jp.epsMin || epsilon > jp.epsMax)
                {
                  breakIpCycle = true;
                  break;
                }
              }
            }
            if (breakIpCycle == false)
            {
              limitIsReached = false;
              if (print == true)
              {
                System.Console.WriteLine(Environment.NewLine);
                System.Console.WriteLine("z = " + ZMinEpsForMaxSec + "\teps = " + (minEpsForMaxSec).PerMille() + "\tfrom chiy = 0");
                System.Console.WriteLine("z = " + ip.Z + "\teps = " + (ip.epsMin).PerMille() + "\tto   chiy = " + chiy);
              }

              int nCurvature = 100;
              double deltaChi = chiy / nCurvature;
              double chicurr = 0;
              for (int j = 0; j < nCurvature; j++)
              {
                chicurr += deltaChi;
                U uTry = new U(minEpsForMaxSec - ZMinEpsForMaxSec * chicurr, chicurr);
                var p2 = GetLoad(uTry, 0);
                if (p2[0] < nmy[0])
                {
                  break;
                }
                else if (p2[0] > nmy[0])
                {
                  p2.CopyTo(nmy);
                  uTry.CopyTo(u);
                  limitIsReached = true;
                }
              }
              if (print & limitIsReached)
              {
                System.Console.WriteLine("N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString()
                );
              }
            }
          }
        }
        // Second sweep, pivoting on the lowest governing point.
        for (int i = 0; i < listEps.Count; i++)
        {
          (double Z, double epsMin, double epsMax) ip = listEps[i];
          if (ip.Z < ZMaxEpsForMaxSec && ip.epsMax != double.PositiveInfinity)
          {
            bool breakCycle = false;
            double chiy = (ip.epsMax - minEpsForMaxSec) / (ip.Z - ZMaxEpsForMaxSec);
            for (int j = 0; j < listEps.Count; j++)
            {
              (double Z, double epsMin, double epsMax) jp = listEps[j];
              if (jp.Z != ZMaxEpsForMaxSec && i != j)
              {
                double epsilon = minEpsForMaxSec + (jp.Z - ZMaxEpsForMaxSec) * chiy;
                if (epsilon < jp.epsMin || epsilon > jp.epsMax)
                {
                  breakCycle = true;
                  break;
                }
              }
            }
            if (breakCycle == false)
            {
              limitIsReached = false;
              if (print == true)
              {
                System.Console.WriteLine(Environment.NewLine);
                System.Console.WriteLine("z = " + ZMaxEpsForMaxSec + "\teps = " + (minEpsForMaxSec).PerMille() + "\tfrom chiy = 0");
                System.Console.WriteLine("z = " + ip.Z + "\teps = " + (ip.epsMax).PerMille() + "\tto   chiy = " + chiy);
              }

              int nCurvature = 100;
              double deltaChi = chiy / nCurvature;
              double chicurr = 0;
              for (int j = 0; j < nCurvature; j++)
              {
                chicurr += deltaChi;
                U uTry = new U(minEpsForMaxSec - ZMaxEpsForMaxSec * chicurr, chicurr);
                var p2 = GetLoad(uTry, 0);
                if (p2[0] < nmy[0])
                {
                  break;
                }
                else if (p2[0] > nmy[0])
                {
                  p2.CopyTo(nmy);
                  uTry.CopyTo(u);
                  limitIsReached = true;
                }
              }
              if (print & limitIsReached)
              {
                System.Console.WriteLine("N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString()
                );
              }
            }
          }
          else if (ip.Z > ZMaxEpsForMaxSec && ip.epsMin != double.NegativeInfinity)
          {
            bool breakCycle = false;
            double chiy = (ip.epsMin - minEpsForMaxSec) / (ip.Z - ZMaxEpsForMaxSec);
            for (int j = 0; j < listEps.Count; j++)
            {
              (double Z, double epsMin, double epsMax) jp = listEps[j];
              if (jp.Z != ZMaxEpsForMaxSec && i != j)
              {
                double epsilon = minEpsForMaxSec + (jp.Z - ZMaxEpsForMaxSec) * chiy;
                if (epsilon < jp.epsMin || epsilon > jp.epsMax)
                {
                  breakCycle = true;
                  break;
                }
              }
            }
            if (breakCycle == false)
            {
              limitIsReached = false;
              if (print == true)
              {
                System.Console.WriteLine(Environment.NewLine);
                System.Console.WriteLine("z = " + ZMaxEpsForMaxSec + "\teps = " + (minEpsForMaxSec).PerMille() + "\tfrom chiy = 0");
                System.Console.WriteLine("z = " + ip.Z + "\teps = " + (ip.epsMin).PerMille() + "\tto   chiy = " + chiy);
              }

              int nCurvature = 100;
              double deltaChi = chiy / nCurvature;
              double chicurr = 0;
              for (int j = 0; j < nCurvature; j++)
              {
                chicurr += deltaChi;
                U uTry = new U(minEpsForMaxSec - ZMaxEpsForMaxSec * chicurr, chicurr);
                var p2 = GetLoad(uTry, 0);
                if (p2[0] < nmy[0])
                {
                  break;
                }
                else if (p2[0] > nmy[0])
                {
                  p2.CopyTo(nmy);
                  uTry.CopyTo(u);
                  limitIsReached = true;
                }
              }
              if (print & limitIsReached)
              {
                System.Console.WriteLine("N = " + (nmy[0] / Util.factorN).ToString() + "\teps0 = " + (u.eps).PerMille() + "\tchiy = " + u.chiy.ToString()
                );
              }
            }
          }
        }
        if (print == true)
        {
          System.Console.WriteLine(Environment.NewLine + Environment.NewLine + Environment.NewLine);
        }
      }

      print = false;
      // The moment is moved to zgc and the result cached. The sheet-free check in GetMyForAxial
      // relies on this being recomputed after it sets MaxTension to null.
      nmy[1] = nmy[1] - nmy[0] * this.zgc;
      double topStrain, bottomStrain;
      this.GetTopBottomStrain(u, out topStrain, out bottomStrain);
      MaxTension = new NMy(nmy[0], nmy[1], topStrain, bottomStrain, u);

      return MaxTension;
    }

    /// <summary>
    /// Alternative maximum-tension estimate. It takes the highest and the lowest reinforcement
    /// point across rebars, strands and FRP sheets, each with its tension limit, and loads the
    /// plane through those two limits. It then asks GetMyForAxial, in both bending directions,
    /// whether a larger tensile force can be reached.
    /// </summary>
    public NMy GetMaxTension1()
    {
      if (this.MaxTension != null && this.MaxTension.N != Double.MinValue)
      {
        return MaxTension;
      }
      double epsPT = Double.MaxValue;
      double epsPB = Double.MaxValue;
      double zPB = Double.MaxValue;
      double zPT = Double.MinValue;
      double epsST = Double.MaxValue;
      double epsSB = Double.MaxValue;
      double zSB = Double.MaxValue;
      double zST = Double.MinValue;
      double epsTT = Double.MaxValue;
      double epsTB = Double.MaxValue;
      double zTB = Double.MaxValue;
      double zTT = Double.MinValue;
      double epsXT = Double.MaxValue;
      double epsXB = Double.MaxValue;
      double zXB = Double.MaxValue;
      double zXT = Double.MinValue;

      double epsG;

      NMy n = new NMy();
      U u = new U();

      // zPT/epsPT and zPB/epsPB hold the top and bottom reinforcement points and their limits.
      // Rebars fill them first; strands and sheets replace them only when they lie higher or
      // lower.
      if (this._steel.Count > 0)
      {
        foreach (Fiber fiber in this._steel)
        {
          Steel steel = fiber.Material as Steel;
          double eps = steel.epsUd;
          if (fiber.Z > zST)
          {
            zST = fiber.Z;
            epsST = eps;
          }
          if (fiber.Z < zSB)
          {
            zSB = fiber.Z;
            epsSB = eps;
          }
        }
        zPT = zST;
        zPB = zSB;
        epsPB = epsSB;
        epsPT = epsST;
      }
      if (this._strand.Count > 0)
      {
        foreach (Fiber fiber in this._strand)
        {
          SteelForStrand strand = fiber.Material as SteelForStrand;
          // Strands use epsUd minus their prestrain PreStress/Es as the remaining tension
          // capacity; for example 0.02 - 0.005 = 0.015.
          double epsPre = strand.epsUd - strand.PreStress / strand.Es;
          if (fiber.Z > zTT)
          {
            zTT = fiber.Z;
            epsTT = epsPre;
          }
          if (fiber.Z < zTB)
          {
            zTB = fiber.Z;
            epsTB = epsPre;
          }
        }
        if (zPB == Double.MaxValue)
        {
          zPB = zTB;
          zPT = zTT;
          epsPB = epsTB;
          epsPT = epsTT;
        }
        else
        {
          if (zTB < zPB)
          {
            zPB = zTB;
            epsPB = epsTB;
          }
          if (zTT > zPT)
          {
            zPT = zTT;
            epsPT = epsTT;
          }
        }
      }

      // For each sheet, the higher and the lower of its two end heights compete for the top and
      // bottom reinforcement points.
      foreach (Sheet sheet in this._sheets)
      {
        Frp frp = sheet.Material as Frp;
        double eps = frp.epsFd;
        double z = Math.Max(sheet.P1.Z, sheet.P2.Z);
        if (z > zXT)
        {
          zXT = z;
          epsXT = eps;
        }
        z = Math.Min(sheet.P1.Z, sheet.P2.Z);
        if (z < zXB)
        {
          zXB = z;
          epsXB = eps;
        }
        if (zPB == Double.MaxValue)
        {
          zPB = zXB;
          zPT = zXT;
          epsPB = epsXB;
          epsPT = epsXT;
        }
        else
        {
          if (zXB < zPB)
          {
            zPB = zXB;
            epsPB = epsXB;
          }
          if (zXT > zPT)
          {
            zPT = zXT;
            epsPT = epsXT;
          }
        }
      }
      bool zero = false;
      // If zPB still holds Double.MaxValue, there is no reinforcement of any kind, and the tensile
      // resistance is taken as zero.
      if (zPB == Double.MaxValue)
      {
        // non ci sono armature ordinarie, né trefoli, né rinforzi
        n.N = 0;
        n.My = 0;
        zero = true;
      }
      else
      {
        // When all reinforcement lies at one height, a uniform strain at the smaller limit is
        // used, so neither point exceeds its limit.
        if (zPB == zPT)
        {
          // tutte le fibre hanno la stessa coordinata z
          u = new U(Math.Min(epsPB, epsPT), 0);
          Vector<double> load = this.GetLoad(u);
          n.N = load[0];
          n.My = load[1] - load[0] * this.zgc;
        }
        else
        {
          Vector<double> load;
          if (epsPB == epsPT)
          {
            // tutte le fibre hanno la stessa deformazione
            u = new U(epsPB, 0);
          }
          else
          {
            // The plane through (zPT, epsPT) and (zPB, epsPB), built from Util.eps0 and Util.chi.
            epsG = Util.eps0(zPT, epsPT, zPB, epsPB);
            double chiy = Util.chi(epsPT, epsPB, zPT, zPB);
            u = new U(epsG, chiy);
          }
          load = this.GetLoad(u);
          n.N = load[0];
          n.My = load[1] - load[0] * this.zgc;
        }
      }
      if (!zero)
      {
        // GetMyForAxial is asked for ten times the estimated N, which it cannot reach, and returns
        // the axial force it actually reached. When that exceeds the estimate, the section is
        // solved again at that force, and its moment and strain state replace the estimate. This
        // is done first for positive and then for negative bending.
        StressStrainResults stressStrainResults = null;
        (double My, double epsTop, double epsBottom, double axial) max = GetMyForAxial(n.N * 10, ref stressStrainResults);
        if (max.axial > n.N)
        {
          max = GetMyForAxial(max.axial, ref stressStrainResults);
          n.N = max.axial;
          n.My = max.My;
          u = stressStrainResults.u;
        }
        max = GetMyForAxial(n.N * 10, ref stressStrainResults, false);
        if (max.axial > n.N)
        {
          max = GetMyForAxial(max.axial, ref stressStrainResults, false);
          n.N = max.axial;
          n.My = max.My;
          u = stressStrainResults.u;
        }
      }
      // If the result carries no strain state, it is rebuilt with the top and bottom strains of u.
      if (n.U == null)
      {
        GetTopBottomStrain(u, out double epsTop, out double epsBottom);
        n = new NMy(n.N, n.My, epsTop, epsBottom, u);
      }
      MaxTension = n;
      return n;
    }
    /// <summary>
    /// Evaluates every fiber and sheet at u and records strain and stress. For concrete with an
    /// epsC2, it sets ConcreteStrainExceeded when the section is wholly compressed and the strain
    /// at the point a fraction epsC2/epsCu of the way from the least to the most compressed fiber
    /// lies beyond -epsC2.
    /// </summary>
    public StressStrainResults GetStressStrainMinMax(U u)
    {
      double s;
      double min = 0;
      double minSec = double.MaxValue;
      double maxSec = double.MinValue;
      Point pMin = new Point();
      Point pMax = new Point();
      double epsC2 = 0;
      double epsCu = 0;
      StressStrainResults results = new StressStrainResults();
      results.u = u;
      Concrete c = null;
      if (this.concreteStrainAtContour)
      {
        foreach (Fiber fiber in this._concrete0)
        {
          s = fiber.Stress(u.eps, u.chiy, ref min);
          results.Set(fiber.Material, min, s);

          c = fiber.Material as Concrete;
          if (c != null)
          {
            if (c.epsC2 != 0)
            {
              epsC2 = c.epsC2;
              epsCu = c.epsCu;
              // Tracks the most and least compressed concrete points and their strains. epsC2 and
              // epsCu are taken from the last concrete material seen.
              if (min < minSec)
              {
                minSec = min;
                pMin.Y = fiber.Y;
                pMin.Z = fiber.Z;
              }
              if (min > maxSec)
              {
                maxSec = min;
                pMax.Y = fiber.Y;
                pMax.Z = fiber.Z;
              }
            }
          }
        }
        if (epsC2 != 0)
        {
          // Only a fully compressed section is checked; any non-negative strain skips the test.
          if (maxSec < 0)
          {
            if (minSec < -epsC2)
            {
              if (maxSec < -epsC2)
              {
                results.ConcreteStrainExceeded = true;
              }
              else
              {
                // Example: least compressed -0.001 at z 500 and most compressed -0.004 at z 0,
                // with epsC2 0.002 and epsCu 0.0035. This puts p at z 214.3, where the
                // interpolated strain is -0.001 - 0.003·0.571 = -0.0027. That is beyond -0.002
                // plus the 1e-6 slack, so the flag is set.
                Point p = pMax + epsC2 / epsCu * (pMin - pMax);
                min = maxSec + (minSec - maxSec) * Point.Distance(p, pMax) / Point.Distance(pMin, pMax);
                if (min < -(epsC2 + 0.000001))
                {
                  results.ConcreteStrainExceeded = true;
                }
              }
            }
          }
        }
      }
      else
      {
        // Same check, run over the area-carrying concrete layers when strains are not taken at the
        // contour.
        foreach (Fiber fiber in this._concrete)
        {
          s = fiber.Stress(u.eps, u.chiy, ref min);
          results.Set(fiber.Material, min, s);

          c = fiber.Material as Concrete;
          if (c != null)
          {
            if (c.epsC2 != 0)
            {
              epsC2 = c.epsC2;
              epsCu = c.epsCu;
              if (min < minSec)
              {
                minSec = min;
                pMin.Y = fiber.Y;
                pMin.Z = fiber.Z;
              }
              if (min > maxSec)
              {
                maxSec = min;
                pMax.Y = fiber.Y;
                pMax.Z = fiber.Z;
              }
            }
          }
        }

        if (epsC2 != 0)
        {
          if (maxSec < 0)
          {
            if (minSec < -epsC2)
            {
              if (maxSec < -epsC2)
              {
                results.ConcreteStrainExceeded = true;
              }
              else
              {
                Point p = pMax + epsC2 / epsCu * (pMin - pMax);
                min = maxSec + (minSec - maxSec) * Point.Distance(p, pMax) / Point.Distance(pMin, pMax);
                if (min < -(epsC2 + 0.000001))
                {
                  results.ConcreteStrainExceeded = true;
                }
              }
            }
          }
        }
      }

      // Reinforcement and sheets are only recorded here, never flagged.
      foreach (Fiber fiber in this._steel)
      {
        s = fiber.Stress(u.eps, u.chiy, ref min);
        results.Set(fiber.Material, min, s);
      }
      foreach (Fiber fiber in this._strand)
      {
        s = fiber.Stress(u.eps, u.chiy, ref min);
        results.Set(fiber.Material, min, s);
      }
      foreach (Sheet sheet in this._sheets)
      {
        s = sheet.MaxStress(u, ref min);
        results.Set(sheet.Material, min, s);
      }
      return results;
    }
    /// <summary>
    /// Drops the attachment of the given type: shear sheet, confinement sheet, all bending sheets,
    /// strands, rebars or stirrups. It then removes the concrete and contour fibers whose material
    /// is exactly that type. The cached domain limits are not reset here.
    /// </summary>
    public void Remove(Type type)
    {
      if (type == typeof(SheetForShear))
      {
        this.SheetForShear = null;
      }
      else if (type == typeof(SheetForConfinement))
      {
        this.SheetForConfinement = null;
      }
      else if (type == typeof(Sheet))
      {
        this._sheets.Clear();
      }
      else if (type == typeof(SteelForStrand))
      {
        this._strand.Clear();
      }
      else if (type == typeof(Steel))
      {
        this._steel.Clear();
      }
      else if (type == typeof(Stirrups))
      {
        this.Stirrups = null;
      }
      // The index only advances when nothing is removed, because RemoveAt shifts the next fiber
      // into slot i.
      int i = 0;
      while (i < this._concrete.Count)
      {
        if (this._concrete[i].Material.GetType() == type)
        {
          this._concrete.RemoveAt(i);
        }
        else
        {
          i++;
        }
      }
      i = 0;
      while (i < this._concrete0.Count)
      {
        if (this._concrete0[i].Material.GetType() == type)
        {
          this._concrete0.RemoveAt(i);
        }
        else
        {
          i++;
        }
      }
    }

    /// <summary>
    /// Sums each fiber's force σ·A into N and σ·A·z into the moment about z = 0, then adds each
    /// sheet's own two-entry contribution. ncalls only gates the per-bar trace, which also needs
    /// the print property.
    /// </summary>
    public Vector<Double> GetLoad(U u, int ncalls = 0)
    {
      Vector<double> load = Vector<double>.Build.Dense(2);

      double epsCompression=0;
      double sigma;

      if(print == true)
      {
        Console.WriteLine("eps0 = " + u.eps.ToString() + "\tchiy = " + u.chiy.ToString());
      }

      double[] ar;
      Vector<double> temp;
      foreach (Fiber fiber in this._concrete)
      {
        ar = new double[] { 1, fiber.Z };
        temp = Vector<double>.Build.Dense(ar);
        // The ref argument returns the fiber strain, which the trace prints as a per-mille value.
        sigma = fiber.Stress(u.eps, u.chiy, ref epsCompression);
        temp = temp.Multiply(sigma * fiber.Area);
        load = load.Add(temp);
      }
      foreach (Fiber fiber in this._steel)
      {
        ar = new double[] { 1, fiber.Z };
        temp = Vector<double>.Build.Dense(ar);
        sigma = fiber.Stress(u.eps, u.chiy, ref epsCompression);
        temp = temp.Multiply(sigma * fiber.Area);
        if (ncalls == 0 && print == true)
        {
          Console.WriteLine("steel    z, area, strain, stress " + fiber.Z.ToString("F2") + "\t" + fiber.Area.ToString("F2") + "\t" + epsCompression.PerMille() + "\t" + sigma.ToString("F2"));
        }
        load = load.Add(temp);
      }
      foreach (Fiber fiber in this._strand)
      {
        ar = new double[] { 1, fiber.Z };
        temp = Vector<double>.Build.Dense(ar);
        sigma = fiber.Stress(u.eps, u.chiy, ref epsCompression);
        temp = temp.Multiply(sigma * fiber.Area);
        if (ncalls == 0 && print == true)
        {
          Console.WriteLine("strand   z, area, strain, stress " + fiber.Z.ToString("F2") + "\t" + fiber.Area.ToString("F2") + "\t" + epsCompression.PerMille() + "\t" + sigma.ToString("F2"));
        }
        load = load.Add(temp);
      }
      foreach (Sheet sheet in _sheets)
      {
        // Sheets compute their own load vector; the second argument passed is the vector length,
        // 2.
        load = load.Add(sheet.GetLoad(u, load.Count));
      }
      if(print == true)
      {
        Console.WriteLine("axial = " + load[0].ToString());
      }
      return load;
    }
    /// <summary>
    /// Curvature of the plane through the compression point and the tension point. The plane is
    /// flattened whenever a hardening-bilinear rebar or strand, or the top of an FRP sheet, would
    /// exceed its limit; that fiber then becomes the new tension point at its limit. The ref
    /// tension values are updated so the caller sees the governing point.
    /// </summary>
    public double GetChiy(ref double epsTension, ref double epsCompression, ref double zTension, ref double zCompression)
    {
      double chiy, eps, epsExtra;
      chiy = Util.chi(epsTension, epsCompression, zTension, zCompression);
      foreach (Fiber fiber in this._steel)
      {
        Steel steel = fiber.Material as Steel;
        // Each fiber is checked against the current curvature, which may already have been reduced
        // by fibers examined before it.
        eps = epsCompression + (fiber.Z - zCompression) * chiy;
        if (steel.LawType == StressStrainLawType.HARDENING_BILINEAR)
        {
          if (eps > steel.epsUd)
          {
            epsTension = steel.epsUd;
            zTension = fiber.Z;
            chiy = Util.chi(epsTension, epsCompression, zTension, zCompression);
          }
        }
      }
      foreach (Fiber fiber in this._strand)
      {
        SteelForStrand strand = fiber.Material as SteelForStrand;
        eps = epsCompression + (fiber.Z - zCompression) * chiy;
        // Strand strain adds the prestrain PreStress/Es before it is compared with epsUd.
        epsExtra = strand.PreStress / strand.Es;
        eps = eps + epsExtra;
        if (strand.LawType == StressStrainLawType.HARDENING_BILINEAR)
        {
          if (eps > strand.epsUd)
          {
            epsTension = strand.epsUd;
            zTension = fiber.Z;
            chiy = Util.chi(epsTension, epsCompression, zTension, zCompression);
          }
        }
      }
      foreach (Sheet sheet in this._sheets)
      {
        Frp frp = sheet.Material as Frp;
        // Sheets are checked only at their zMax.
        eps = epsCompression + (sheet.zMax - zCompression) * chiy;
        if (eps > frp.epsFd)
        {
          epsTension = frp.epsFd;
          zTension = sheet.zMax;
          chiy = Util.chi(epsTension, epsCompression, zTension, zCompression);
        }
      }
      return chiy;
    }
    /// <summary>
    /// Axial force and moment about z = 0 produced by the strands alone at the strain plane u.
    /// </summary>
    public Vector<Double> GetPreStress(U u)
    {
      Vector<double> load = Vector<double>.Build.Dense(2);
      double epsCompression=0;
      Vector<double> temp;
      double sigma;
      foreach (Fiber fiber in this._strand)
      {
        double[] ar = new double[] { 1, fiber.Z };
        temp = Vector<double>.Build.Dense(ar);
        epsCompression = 0;
        sigma = fiber.Stress(u.eps, u.chiy, ref epsCompression);
        temp = temp.Multiply(sigma * fiber.Area);
        load = load.Add(temp);
      }
      return load;
    }

    /// <summary>
    /// Assembles the tangent stiffness and the internal load at u, after clearing both. Each fiber
    /// adds σ·A·[1, z] to the load and Et·A·[[1, z], [z, z²]] to the stiffness, with Et taken from
    /// DeltaStressOverDeltaStrain at the fiber strain. Sheets then add their own terms.
    /// </summary>
    public void GetStiffnessAndLoad(U u, ref Matrix<double> stiff, ref Vector<double> load)
    {
      stiff.Clear();
      load.Clear();
      double strain = 0;
      double tangent = 0;

      double cal;
      Vector<double> temp;
      Matrix<double> tempMat;
      foreach (Fiber fiber in this._concrete)
      {
        double[] ar = new double[] { 1, fiber.Z };
        Vector<double> vec = Vector<double>.Build.Dense(ar);
        cal = fiber.Stress(u.eps, u.chiy, ref strain) * fiber.Area;
        temp = vec.Multiply(cal);
        load = load.Add(temp);
        tangent = fiber.Material.DeltaStressOverDeltaStrain(strain) * fiber.Area;
        tempMat = null;
        // The columns are [1, z] and [z, z²]. The sum replaces stiff with a new matrix, which is
        // why stiff is passed by ref.
        tempMat = Matrix<double>.Build.DenseOfColumnVectors(vec, vec * fiber.Z);
        stiff = stiff + tempMat.Multiply(tangent);
      }
      foreach (Fiber fiber in this._steel)
      {
        double[] ar = new double[] { 1, fiber.Z };
        Vector<double> vec = Vector<double>.Build.Dense(ar);
        cal = fiber.Stress(u.eps, u.chiy, ref strain) * fiber.Area;
        temp = vec.Multiply(cal);
        load = load.Add(temp);
        tangent = fiber.Material.DeltaStressOverDeltaStrain(strain) * fiber.Area;
        tempMat = null;
        tempMat = Matrix<double>.Build.DenseOfColumnVectors(vec, vec * fiber.Z);
        stiff = stiff + tempMat.Multiply(tangent);
      }
      foreach (Fiber fiber in this._strand)
      {
        double[] ar = new double[] { 1, fiber.Z };
        Vector<double> vec = Vector<double>.Build.Dense(ar);
        cal = fiber.Stress(u.eps, u.chiy, ref strain) * fiber.Area;
        temp = vec.Multiply(cal);
        load = load.Add(temp);
        tangent = fiber.Material.DeltaStressOverDeltaStrain(strain) * fiber.Area;
        tempMat = null;
        tempMat = Matrix<double>.Build.DenseOfColumnVectors(vec, vec * fiber.Z);
        stiff = stiff + tempMat.Multiply(tangent);
      }
      foreach (Sheet sheet in this._sheets)
      {
        sheet.GetStiffnessAndLoad(u, ref stiff, ref load);
      }
    }
    /// <summary>
    /// Solves for the strain plane under an axial force acting at the concrete centroid plus a
    /// bending moment, with all materials forced to the given law during the solve. ForceLawType is
    /// set back to NONE afterwards.
    /// </summary>
    public StressStrainResults PressoFlessioneLineare(double axial, double yBending, StressStrainLawType stressStrainLawType = StressStrainLawType.LINEAR)
    {
      if (this.setProperties)
      {
        this.GetProperties();
      }
      Material.ForceLawType = stressStrainLawType;
      StressStrainResults results = PressoFlessione(axial, yBending, this.zgc);
      Material.ForceLawType = StressStrainLawType.NONE;
      return results;
    }
    /// <summary>
    /// Newton iteration on (eps, chiy) starting from the zero state. At each step, the internal
    /// load and tangent stiffness at the current plane give the residual, target minus internal,
    /// and solving stiff·Δ = residual updates the plane.
    /// </summary>
    private StressStrainResults PressoFlessione(double axial, double yBending, double zAxial)
    {
      Vector<double> u1 = Vector<double>.Build.Dense(2);
      Vector<double> u2 = Vector<double>.Build.Dense(2);
      U u = new U();
      Vector<double> load1 = Vector<double>.Build.Dense(2); // vec N0 - Qcompression
      Vector<double> load2 = Vector<double>.Build.Dense(2); // vec new stiffness loads
      Vector<double> residual = Vector<double>.Build.Dense(2); // residuals
      StressStrainResults stressStrainResults = new StressStrainResults();
      load1[0] = axial;
      load1[1] = yBending + zAxial * axial; // spostamento del carico assiale
      // Norm of the target, used to make the convergence test relative; a zero target falls back
      // to an absolute test.
      double NMyNorm = load1.Norm(2);
      if(print == true)
      { 
        Console.WriteLine(Environment.NewLine + "N=" + load1[0].ToString() + "\tMy=" + load1[1].ToString() + "\tfrom load");
      }
      double deltaNMy = 0;
      double errTolerance = 0.000001;
      int nCycle = 100;
      Matrix<double> stif = Matrix<double>.Build.Dense(2, 2);
      int i = 0;
      Console.WriteLine(Environment.NewLine + Environment.NewLine);
      while (true)
      {
        u = (U)u1.ToArray();
        this.GetStiffnessAndLoad(u, ref stif, ref load2);
        residual = load1.Subtract(load2);
        deltaNMy = residual.Norm(2);
        if(print == true)
        {
          System.Console.WriteLine("ite=" + string.Format("{0,4}", i) + "\tN=" + load2[0].ToString() + "\tMy=" + load2[1].ToString() + "\tfrom stress");
          System.Console.WriteLine("ite=" + string.Format("{0,4}", i) + "\tN=" + residual[0].ToString() + "\tMy=" + residual[1].ToString() + "\tresidui");
          Console.WriteLine("Norma residui=" + deltaNMy.ToString());
        }
        // Converged when the relative residual norm is at most 1e-6. Writing the test as !(… >
        // tol) means a NaN norm also ends the loop.
        if (!(((NMyNorm != 0)? deltaNMy / NMyNorm: deltaNMy) > errTolerance))
        {
          break;
        }
        u2 = stif.Solve(residual);
        u1 = u1 + u2;
        i++;
        // More than 100 updates ends the loop without a solution, and the empty results object is
        // returned.
        if (i > nCycle)
        {
          break;
        }
        if(print == true)
        {
          Console.WriteLine("ite=" + string.Format("{0,4}", i) + "\teps0=" + u1[0].ToString() + "\tchiy=" + u1[1].ToString());
        }
      }
      if (i > nCycle)
      {
        if(print == true)
        {
          System.Console.WriteLine("Convergenza non raggiunta");
        }
      }
      else
      {
        bool prtConc = true;
        bool prtSt = true;
        if (this.print == false)
        {
          prtConc = false;
          prtSt = false;
        }
        // On convergence, stresses at the solution are collected and printed only when the print
        // property is set. SetAsl then derives Asl and Dz for the shear check.
        stressStrainResults = this.PrintStress(u, prtConc, prtSt);
        this.SetAsl(u, yBending);
      }
      return stressStrainResults;
    }
    /// <summary>
    /// Finds the tension-side extreme rebar and the compression-side extreme contour concrete point
    /// for the sign of yBending. It sums into Asl the area of tensioned bars lying within a quarter
    /// of that distance from the tension bar, then sets Dz to the distance from the concrete point
    /// to those bars' centroid.
    /// </summary>
    public void SetAsl(U x, double yBending)
    {
      this.Asl = 0;
      double? ztMax = null;
      double? zcMax = null;
      double s = 0;
      foreach (Fiber fiber in this._steel)
      {
        fiber.Stress(x.eps, x.chiy, ref s);
        if (!ztMax.HasValue)
        {
          ztMax = fiber.Z;
        }
        else
        {
          // yBending ≥ 0 keeps the highest bar and a negative value keeps the lowest; the concrete
          // loop below picks the opposite extreme.
          if (!((yBending >= 0 && fiber.Z > ztMax) || (yBending < 0 && fiber.Z < ztMax)))
          {
            continue;
          }
          ztMax = fiber.Z;
        }
      }
      foreach (Fiber fiber in this._concrete0)
      {
        if (fiber.Material is Concrete)
        {
          if (!zcMax.HasValue)
          {
            zcMax = fiber.Z;
          }
          else
          {
            if (!((yBending >= 0 && fiber.Z < zcMax) || (yBending < 0 && fiber.Z > zcMax)))
            {
              continue;
            }
            zcMax = fiber.Z;
          }
        }
      }
      // Casting the nullables throws when there are no rebars or no concrete contour fibers.
      this.Dz = Math.Abs((double)zcMax - (double)ztMax);
      // The band limit lies a quarter of Dz from the tension bar toward the concrete point.
      // Example: bar at 460, concrete at 0, Dz 460 and limit 345. Tensioned bars of area 314 at
      // 460 and 400 give Asl 628, a centroid of 430 and a final Dz of 430.
      double z = (double)ztMax + this.Dz / 4;
      if ((double)zcMax < (double)ztMax)
      {
        z = (double)ztMax - this.Dz / 4;
      }
      double zg = 0;
      foreach (Fiber fiber in this._steel)
      {
        if (fiber.Stress(x.eps, x.chiy, ref s) > 0)
          if (((double)ztMax > (double)zcMax && fiber.Z > z) || ((double)ztMax < (double)zcMax && fiber.Z < z))
          {
            this.Asl += fiber.Area;
            zg += fiber.Z * fiber.Area;
          }
      }
      // If no bar qualifies, Asl is 0, and both the centroid and Dz become NaN.
      ztMax = zg / this.Asl;
      this.Dz = Math.Abs((double)zcMax - (double)ztMax);
      if (print) { System.Console.WriteLine("Area armatura tesa = " + this.Asl + Environment.NewLine + "Altezza utile Z = " + this.Dz); }
    }
    /// <summary>
    /// Cracking moments from the homogenized section: iYYo divided by the distance from zgo to the
    /// top (H - zgo) or to the bottom (zgo), times fctm/1.2, with the second one negative. Only
    /// RSection, TSection and HSection with a Concrete material get values; others return zeros.
    /// GetProperties must have run. Example: iYYo 3.125e9, H 500, zgo 250 and fctm 2.9 give about
    /// 3.02e7.
    /// </summary>
    public (double mcr_positive, double mcr_negative) GetMcr()
    {
      double mcr_positive = 0;
      double mcr_negative = 0;
      Concrete concrete = null;
      if (this is RSection)
      {
        double height = (this as RSection).H;
        concrete = (this as RSection).Material as Concrete;
      }
      else if (this is TSection)
      {
        double height = (this as TSection).H;
        concrete = (this as TSection).Material as Concrete;
      }
      else if (this is HSection)
      {
        double height = (this as HSection).H;
        concrete = (this as HSection).Material as Concrete;
      }
      if (concrete != null)
      {
        mcr_positive = this.iYYo / (this.H - this.zgo) * concrete.fctm / 1.2;
        mcr_negative = -this.iYYo / (this.zgo) * concrete.fctm / 1.2;
      }
      return (mcr_positive, mcr_negative);
    }
    /// <summary>
    /// Builds a closed N-My domain from nAxial axial levels spaced evenly between the cached
    /// maximum compression and maximum tension. Between the ends, GetMyForAxial gives one moment
    /// per bending direction. The list runs along the negative branch from compression to tension,
    /// then back along the positive branch from tension to compression.
    /// </summary>
    public List<NMy> GetNMDomain(int nAxial, bool earthquake = true)
    {
      NMy n = this.GetMaxCompression();
      double min = n.N;
      NMy n2 = this.GetMaxTension();
      double max = n2.N;

      List<NMy> list = new List<NMy>();
      List<NMy> listp = new List<NMy>();
      List<NMy> listn = new List<NMy>();

      // Fewer than two levels returns an empty list, although both limits have already been
      // computed and cached by then.
      if (nAxial <= 1)
      {
        return list;
      }
      // Example: nAxial 5 with limits -3000 and 800 gives delta 950 and levels -3000, -2050,
      // -1100, -150, 800.
      double delta = (max - min) / (nAxial - 1);
      double axial = min;
      double maxAbs = 0, moment;
      for (int i = 0; i < nAxial; i++)
      {
        // The compression end goes into both branches and the tension end only into the positive
        // one, so the outline repeats the compression point at both ends and passes the tension
        // point once.
        if (i == 0)
        {
          moment = n.My;
          listp.Add(new NMy(n.N, moment, n.MinStrain, n.MaxStrain));
          listn.Add(new NMy(n.N, moment, n.MinStrain, n.MaxStrain));
          if (Math.Abs(moment) > maxAbs)
          {
            maxAbs = Math.Abs(moment);
          }
        }
        else if (i == nAxial - 1)
        {
          moment = n2.My;
          listp.Add(new NMy(n2.N, moment, n2.MinStrain, n2.MaxStrain));
          if (Math.Abs(moment) > maxAbs)
          {
            maxAbs = Math.Abs(moment);
          }
        }
        else
        {
          StressStrainResults results= new StressStrainResults();
          (double My, double epsTop, double epsBot, _) = this.GetMyForAxial(axial,ref results, true, earthquake);
          results.SetAxesIntercept();
          if (this.print == true)
          {
            Console.WriteLine(results.ToString());
          }
          listp.Add(new NMy(axial, My, epsTop, epsBot));
          if (Math.Abs(My) > maxAbs)
          {
            maxAbs = Math.Abs(My);
          }
          results= new StressStrainResults();
          (My, epsTop, epsBot, _) = this.GetMyForAxial(axial, ref results, false, earthquake);
          results.SetAxesIntercept();
          if (this.print == true)
          {
            Console.WriteLine(results.ToString());
          }
          listn.Add(new NMy(axial, My, epsTop, epsBot));
          if (Math.Abs(My) > maxAbs)
          {
            maxAbs = Math.Abs(My);
          }
        }
        axial += delta;
      }
      foreach (NMy nmy in listn)
      {
        list.Add(nmy);
      }
      listp.Reverse();
      foreach (NMy nmy in listp)
      {
        list.Add(nmy);
      }
      // Moments smaller than 1e-12 of the largest absolute moment are zeroed. If every moment is
      // 0, the ratio is NaN and nothing changes.
      foreach (NMy nmy in list)
      {
        if (Math.Abs(nmy.My) / maxAbs < 0.000000000001)
        {
          nmy.My = 0;
        }
      }
      return list;
    }
    /// <summary>
    /// Public entry point for the moment capacity at a given axial force. With earthquake true it
    /// solves once with all sheets. Otherwise it also solves without the bending sheets and caps
    /// the sheet gain: if the result with sheets differs from the one without by more than half of
    /// the latter, it is replaced by 1.5 times the value without sheets.
    /// </summary>
    public (double My, double epsTop, double epsBottom, double axial) GetMyForAxial(double axial, ref StressStrainResults stressStrainResults, bool positive = true, bool earthquake = true)
    {
      if (this.setProperties)
      {
        this.GetProperties();
      }

      // Sheets are detached by swapping in an empty list and reattached by restoring the saved
      // one; every path below restores it before returning.
      if (!earthquake)
      {
        List<Sheet> oldSheets = this._sheets;
        this._sheets = new List<Sheet>();
        if (axial > 0)
        {
          // check if axial is greater then tension max 
          bool zero = false;
          // For tension, the reachable maximum without sheets is found by clearing MaxTension so
          // that GetMaxTension recomputes it; afterwards the cached value with sheets is put back.
          // An axial beyond the sheet-free maximum returns a zero moment together with the cached
          // axial.
          NMy maxTAll = this.MaxTension;
          this.MaxTension = null;
          this.MaxTension = this.GetMaxTension();// calculate max tension without sheets
          if (axial > this.MaxTension.N)
          {
            zero = true;
          }
          this.MaxTension = maxTAll;// check with sheets already calculated
          this._sheets = oldSheets;
          if (zero) { return (0, 0, 0,this.MaxTension.N); }
          this._sheets = new List<Sheet>();
        }
        (double My, double epsTop, double epsBottom, double axial) max = GetMyForAxial(axial, zgc, ref stressStrainResults, positive);
        this._sheets = oldSheets;
        (double My, double epsTop, double epsBottom, double axial) maxNoSheets = GetMyForAxial(axial, zgc, ref stressStrainResults, positive);
        // Example: 100 without sheets and 170 with them differ by 70, which is more than 50, so
        // the moment becomes 150.
        if (Math.Abs(Math.Abs(maxNoSheets.My - max.My)) > 0.5 * Math.Abs(max.My))
        {
          if (this.print)
          {
            Console.WriteLine(Environment.NewLine +
              "Axial         = " + axial + Environment.NewLine +
              "My original   = " + max.My + Environment.NewLine +
              "My reinforced = " + maxNoSheets.My + Environment.NewLine);
          }
          maxNoSheets.My = 1.5 * max.My;
          if (this.print)
          {
            Console.WriteLine("My reset to   = " + maxNoSheets.My + Environment.NewLine);
          }
        }
        return maxNoSheets;
      }
      return GetMyForAxial(axial, zgc, ref stressStrainResults, positive);
    }
    public (double My, double epsTop, double epsBottom, double axial, bool IsLimited) GetMyForAxialWithIsLimited(double axial, ref StressStrainResults stressStrainResults, bool positive = true, bool earthquake = true)
    {
      if (this.setProperties)
      {
        this.GetProperties();
      }

      if (!earthquake)
      {
        List<Sheet> oldSheets = this._sheets;
        this._sheets = new List<Sheet>();
        if (axial > 0)
        {
          // check if axial is greater then tension max 
          bool zero = false;
          NMy maxTAll = this.MaxTension;
          this.MaxTension = null;
          this.MaxTension = this.GetMaxTension();// calculate max tension without sheets
          if (axial > this.MaxTension.N)
          {
            zero = true;
          }
          this.MaxTension = maxTAll;// check with sheets already calculated
          this._sheets = oldSheets;
          if (zero) { return (0, 0, 0, this.MaxTension.N, false); }
          this._sheets = new List<Sheet>();
        }
        (double My, double epsTop, double epsBottom, double axial) max = GetMyForAxial(axial, zgc, ref stressStrainResults, positive);
        this._sheets = oldSheets;
        (double My, double epsTop, double epsBottom, double axial) maxNoSheets = GetMyForAxial(axial, zgc, ref stressStrainResults, positive);
        // Same procedure as GetMyForAxial, but it also reports whether the sheet gain was capped.
        bool isLimited = Math.Abs(Math.Abs(maxNoSheets.My - max.My)) > 0.5 * Math.Abs(max.My);
        if (isLimited)
        {
          if (this.print)
          {
            Console.WriteLine(Environment.NewLine +
              "Axial         = " + axial + Environment.NewLine +
              "My original   = " + max.My + Environment.NewLine +
              "My reinforced = " + maxNoSheets.My + Environment.NewLine);
          }
          maxNoSheets.My = 1.5 * max.My;
          if (this.print)
          {
            Console.WriteLine("My reset to   = " + maxNoSheets.My + Environment.NewLine);
          }
        }
        return (maxNoSheets.My, maxNoSheets.epsTop, maxNoSheets.epsBottom, maxNoSheets.axial, isLimited);
      }
        (double My, double epsTop, double epsBottom, double axial) max1 = GetMyForAxial(axial, zgc, ref stressStrainResults, positive);
        return (max1.My, max1.epsTop, max1.epsBottom, max1.axial, false);

    }
    /// <summary>
    /// Finds the moment capacity at a given axial force. First it collects, per material type, the
    /// most compressed and most tensioned checkable points with their strain limits. It picks a
    /// compression point (concrete, else steel) and a tension point (rebar, strand or FRP,
    /// whichever lies farthest on the tension side). It then varies one end's strain with the other
    /// fixed until the internal N matches axial, using GetChiy for the plane. A second pass may
    /// pivot on zEpsC2, and the moment is returned about zg.
    /// </summary>
    private (double My, double epsTop, double epsBottom, double axial) GetMyForAxial(double axial, double zg, ref StressStrainResults stressStrainResults, bool positive = true)
    {
      double epsBottom = 0, epsTop = 0, epsT, epsS;
      double momentum = 0;
      double axialFound = 0;
      (double My, double epsTop, double epsBottom, double axial) result = (momentum, epsTop, epsBottom, axialFound);
      // One StrainValues per material type, created with the bending direction. A fiber replaces
      // the stored compression point when it is lower (positive) or higher (negative), and the
      // tension point the other way round.
      Dictionary<Type, StrainValues> values = new Dictionary<Type, StrainValues>();
      double zCompression = (positive == true) ? double.MaxValue : double.MinValue;
      double epsCompression = 0;
      double zTension = (positive == true) ? double.MinValue : double.MaxValue;
      double epsTension = 0;
      double epsGreater = 0;
      double zConcreteTension = 0;
      double zGreater = 0, epsExtra;
      Type materialType = null;
      if (this.concreteStrainAtContour)
      {
        foreach (Fiber fiber in this._concrete0)
        {
          materialType = fiber.Material.GetType();
          if (!values.ContainsKey(materialType))
          {
            values.Add(materialType, new StrainValues(positive));
          }
          if ((positive && fiber.Z < values[materialType].zCompression) || (!positive && fiber.Z > values[materialType].zCompression))
          {
            values[materialType].zCompression = fiber.Z;
            if (fiber.Material is Concrete)
            {
              // Concrete limits are -epsCu in compression and 0 in tension; epsGreater remembers
              // -epsC2 when it is set.
              values[materialType].epsCompression = -(fiber.Material as Concrete).epsCu;
              if ((fiber.Material as Concrete).epsC2 != 0)
              {
                epsGreater = -(fiber.Material as Concrete).epsC2;
              }
            }
            else if (fiber.Material is Steel)
            {
              values[materialType].epsCompression = -(fiber.Material as Steel).epsUd;
            }
          }
          if ((positive && fiber.Z > values[materialType].zTension) || (!positive && fiber.Z < values[materialType].zTension))
          {
            values[materialType].zTension = fiber.Z;
            if (fiber.Material is Concrete)
            {
              values[materialType].epsTension = 0;
            }
            else if (fiber.Material is Steel)
            {
              values[materialType].epsTension = (fiber.Material as Steel).epsUd;
            }
          }
        }
      }
      else
      {
        foreach (Fiber fiber in this._concrete)
        {
          materialType = fiber.Material.GetType();
          if (!values.ContainsKey(materialType))
          {
            values.Add(materialType, new StrainValues(positive));
          }
          if ((positive && fiber.Z < values[materialType].zCompression) || (!positive && fiber.Z > values[materialType].zCompression))
          {
            values[materialType].zCompression = fiber.Z;
            if (fiber.Material is Concrete)
            {
              values[materialType].epsCompression = -(fiber.Material as Concrete).epsCu;
              if ((fiber.Material as Concrete).epsC2 != 0)
              {
                epsGreater = -(fiber.Material as Concrete).epsC2;
              }
            }
            else if (fiber.Material is Steel)
            {
              values[materialType].epsCompression = -(fiber.Material as Steel).epsUd;
            }
          }
          if ((positive && fiber.Z > values[materialType].zTension) || (!positive && fiber.Z < values[materialType].zTension))
          {
            values[materialType].zTension = fiber.Z;
            if (fiber.Material is Concrete)
            {
              values[materialType].epsTension = 0;
            }
            else if (fiber.Material is Steel)
            {
              values[materialType].epsTension = (fiber.Material as Steel).epsUd;
            }
          }
        }
      }

      // Rebars can serve as either end, but a bar becomes the compression point only when it does
      // not already extend the tension side.
      foreach (Fiber fiber in this._steel)
      {
        materialType = fiber.Material.GetType();
        if (!values.ContainsKey(materialType))
        {
          values.Add(materialType, new StrainValues(positive));
        }
        if ((positive && fiber.Z > values[materialType].zTension) || (!positive && fiber.Z < values[materialType].zTension))
        {
          values[materialType].zTension = fiber.Z;
          values[materialType].epsTension = (fiber.Material as Steel).epsUd;
        }
        else
        {
          if ((positive && fiber.Z < values[materialType].zCompression) || (!positive && fiber.Z > values[materialType].zCompression))
          {
            values[materialType].zCompression = fiber.Z;
            values[materialType].epsCompression = -(fiber.Material as Steel).epsUd;
          }
        }
      }

      foreach (Fiber fiber in this._strand)
      {
        materialType = fiber.Material.GetType();
        if (!values.ContainsKey(materialType))
        {
          values.Add(materialType, new StrainValues(positive));
        }
        // Strands only feed the tension side, and their limit is read through their material as a
        // Steel's epsUd.
        if ((positive && fiber.Z > values[materialType].zTension) || (!positive && fiber.Z < values[materialType].zTension))
        {
          values[materialType].zTension = fiber.Z;
          values[materialType].epsTension = (fiber.Material as Steel).epsUd;
        }
      }

      foreach (Sheet sheet in this._sheets)
      {
        materialType = sheet.Material.GetType();
        if (!values.ContainsKey(materialType))
        {
          values.Add(materialType, new StrainValues(positive));
        }
        // Sheets use zMax for positive bending and zMin for negative bending, each with epsFd.
        if (positive && sheet.zMax > values[materialType].zTension)
        {
          values[materialType].zTension = sheet.zMax;
          values[materialType].epsTension = (sheet.Material as Frp).epsFd;
        }
        else if (!positive && sheet.zMin < values[materialType].zTension)
        {
          values[materialType].zTension = sheet.zMin;
          values[materialType].epsTension = (sheet.Material as Frp).epsFd;
        }
      }
      // Concrete takes the compression end when present. zEpsC2 is then placed a fraction
      // epsGreater/epsCompression of the depth away from the concrete tension edge, toward the
      // compression edge.
      if(values.ContainsKey(typeof(Concrete)))
      {
        epsCompression = values[typeof(Concrete)].epsCompression;
        zCompression = values[typeof(Concrete)].zCompression;
        zConcreteTension = values[typeof(Concrete)].zTension;
        zGreater = zCompression;
        if (epsGreater != 0)
        {
          zEpsC2 = zConcreteTension - (zConcreteTension - zGreater) * epsGreater / epsCompression;
        }
      }
      else if (values.ContainsKey(typeof(Steel)))
      {
        epsCompression = values[typeof(Steel)].epsCompression;
        zCompression = values[typeof(Steel)].zCompression;
      }

      if (values.ContainsKey(typeof(Steel)))
      {
        epsTension = values[typeof(Steel)].epsTension;
        zTension = values[typeof(Steel)].zTension;
      }

      // Strands replace the rebar tension point when they lie farther on the tension side. The Frp
      // block below does the same, and it also takes over whenever the current tension limit is
      // still 0.
      if (values.ContainsKey(typeof(SteelForStrand)))
      {
        if (zTension != double.MinValue)
        {
          if ((positive && values[typeof(SteelForStrand)].zTension > zTension) || (!positive && values[typeof(SteelForStrand)].zTension < zTension))
          {
            zTension = values[typeof(SteelForStrand)].zTension;
            epsTension = values[typeof(SteelForStrand)].epsTension;
          }
        }
        else
        {
          epsTension = values[typeof(SteelForStrand)].epsTension;
          zTension = values[typeof(SteelForStrand)].zTension;
        }
      }

      if (values.ContainsKey(typeof(Frp)))
      {
        if (zTension != double.MinValue)
        {
          if ((positive && values[typeof(Frp)].zTension > zTension) || (!positive && values[typeof(Frp)].zTension < zTension || epsTension == 0))
          {
            zTension = values[typeof(Frp)].zTension;
            epsTension = values[typeof(Frp)].epsTension;
          }
        }
        else
        {
          epsTension = values[typeof(Frp)].epsTension;
          zTension = values[typeof(Frp)].zTension;
        }
      }

      // eps1/eps2 bracket the tension-end strain and epsC1/epsC2 the compression-end strain during
      // the search. u1 and u2 hold the (N, moment) of the latest states on either side of axial,
      // and ut and uymax hold their strain planes.
      Vector<double> loadMax;
      double eps1 = epsTension;
      double eps2 = epsCompression;
      double epsC1 = epsCompression;
      double epsC2 = epsTension;
      Vector<double> u1 = Vector<double>.Build.Dense(2);
      Vector<double> u2 = Vector<double>.Build.Dense(2);
      U u0 = null;
      U ut = null;
      U uymax = null;
      // Stays null until the first evaluation decides the mode. True varies the compression-end
      // strain with the tension end held at its limit; false varies the tension-end strain.
      bool? traction = null;
      double tangenc = 0;
      int ncalls = 0;
      bool geatedThenAxial = false;
      bool lessThenAxial = false;
      double errorTolerance = 0.000001;
      int cycleLimit = 0;
      // At most two passes. The second runs only when the first ends with the concrete still
      // compressed at its tension edge and beyond -epsC2 at zEpsC2.
      for (int i1 = 0; i1 < 2; i1++)
      {
        geatedThenAxial = false;
        lessThenAxial = false;
        u1 = Vector<double>.Build.Dense(2);
        u2 = Vector<double>.Build.Dense(2);
        while (true)
        {
          // GetChiy may move the tension point to a fiber that would exceed its limit, so zTension
          // and epsTension can change on this call.
          double chicu = GetChiy(ref epsTension, ref epsCompression, ref zTension, ref zCompression);
          // eps0 is set so that the compression point carries exactly epsCompression.
          double eps0 = epsCompression - zCompression * chicu;
          u0 = new U() { eps = eps0, chiy = chicu };
          loadMax = this.GetLoad(u0, ncalls);
          ncalls++;
          if (traction.HasValue)
          {
            // Converged when the bracket on the varied strain is narrower than tangenc. The side
            // whose N is closer to axial is returned, with its moment moved to zg.
            if ((traction.Value && Math.Abs(epsC2 - epsC1) < tangenc) || (!traction.Value && Math.Abs(eps1 - eps2) < tangenc))
            {
              if (Math.Abs(axial - u1[0]) < Math.Abs(axial - u2[0]))
              {
                result.axial = u1[0];
                result.My = u1[1] - result.axial * zg;
                if (ut != null) { u0 = ut; } else { u0 = uymax; };
              }
              else
              {
                result.axial = u2[0];
                result.My = u2[1] - result.axial * zg;
                if (uymax == null) { u0 = ut; } else { u0 = uymax; };
              }
              break;
            }
          }
          if (traction == null)
          {
            // Mode choice: N below axial with a non-zero tension limit fixes the tension end and
            // varies compression; otherwise the tension-end strain is varied. tangenc is 1e-8 of
            // the starting strain, or 1e-5 of the other end's strain when the starting strain is
            // 0. Example: epsC1 -0.0035 gives 3.5e-11.
            if (loadMax[0] < axial)
            {
              if (epsTension == 0)
              {
                traction = false;
                if (eps1 != 0)
                {
                  tangenc = Math.Abs(eps1) / 100000000;
                }
                else
                {
                  tangenc = Math.Abs(eps2) / 100000;
                }
              }
              else
              {
                traction = true;
                if (epsC1 != 0)
                {
                  tangenc = Math.Abs(epsC1) / 100000000;
                }
                else
                {
                  tangenc = Math.Abs(epsC2) / 100000;
                }
              }
            }
            else
            {
              traction = false;
              if (eps1 != 0)
              {
                tangenc = eps1 / 100000000;
              }
              else
              {
                tangenc = Math.Abs(eps2) / 100000;
              }
            }
          }
          // Compression-end mode: once both sides of axial have been seen, the new strain is
          // interpolated linearly between them; before that it is the midpoint.
          if (traction.Value)
          {
            if (loadMax[0] > axial)
            {
              epsC2 = epsCompression;
              loadMax.CopyTo(u2);
              uymax = u0;
              geatedThenAxial = true;
            }
            else
            {
              epsC1 = epsCompression;
              loadMax.CopyTo(u1);
              ut = u0;
              lessThenAxial = true;
            }
            if (geatedThenAxial && lessThenAxial)
            {
              double ratio1 = Math.Abs(u2[0] - axial);
              double ratio2 = Math.Abs(u1[0] - axial);
              double ratio3 = Math.Abs(u1[0] - u2[0]);
              if (ratio3 != 0)
              {
                ratio1 /= ratio3; ratio2 /= ratio3;
              }
              else
              {
              ratio1 = ratio2 = 0.5;
              }
              // Each end's weight is the other side's distance from axial divided by the gap.
              // Example: N -100 at -0.0035 and +50 at -0.0005 with axial 0 give weights 1/3 and
              // 2/3, so the new strain is -0.0015. A weight within 1e-6 of 1 collapses the bracket
              // onto that side.
              if (1 - ratio1 <= errorTolerance) { epsC2 = epsC1; ratio1 = 1; ratio2 = 0; } else if (1 - ratio2 <= errorTolerance) { epsC1 = epsC2; ratio1 = 0; ratio2 = 1; }
              epsCompression = ratio1 * epsC1 + ratio2 * epsC2;
            }
            else
            {
              epsCompression = (epsC1 + epsC2) / 2;
            }
          }
          else
          {
            double ratio1, ratio2, ratio3;
            bool increasedOutlimit = false;
            if (loadMax[0] < axial)
            {
              // Tension-end mode: while N stays below axial at the upper bound, the bound grows.
              // It starts from |eps2| if it was 0, then is multiplied by 2, 4, 8 and so on, so a
              // bracket is found quickly.
              if (epsTension == eps1)
              {
                if (epsTension == 0.0)
                {
                  eps1 = Math.Abs(eps2);
                  cycleLimit = 1;
                }
                else
                {
                  cycleLimit = cycleLimit + 1;
                  eps1 = eps1 * Math.Pow(2, cycleLimit);
                }
                eps2 = epsTension;
                epsTension = eps1;
                increasedOutlimit = true;
              }
              else
              {
                eps2 = epsTension;
              }
              loadMax.CopyTo(u2);
              uymax = u0;
              geatedThenAxial = true;
            }
            else
            {
              eps1 = epsTension;
              loadMax.CopyTo(u1);
              ut = u0;
              lessThenAxial = true;
            }

            if (geatedThenAxial && lessThenAxial)
            {
              ratio1 = Math.Abs(u2[0] - axial);
              ratio2 = Math.Abs(u1[0] - axial);
              ratio3 = Math.Abs(u1[0] - u2[0]);
              if (ratio3 != 0)
              {
                ratio1 /= ratio3; ratio2 /= ratio3;
              }
              else
              {
                ratio1 = ratio2 = 0.5;
              }
              if (1 - ratio1 <= errorTolerance) { eps2 = eps1; ratio1 = 1; ratio2 = 0; } else if (1 - ratio2 <= errorTolerance) { eps1 = eps2; ratio1 = 0; ratio2 = 1; }
              epsTension = ratio1 * eps1 + ratio2 * eps2;
            }
            else
            {
              // After the bound has been widened, the next evaluation uses it directly instead of
              // a midpoint.
              if (!increasedOutlimit)
              {
                epsTension = (eps1 + eps2) / 2;
              }
            }
          }
        }

        // No second pass without epsC2, or when the pivot already sits at zEpsC2.
        if (epsGreater == 0 || zCompression == zEpsC2 || zEpsC2 == Double.MaxValue)
        {
          break;
        }
        // Strain at the concrete tension edge under the plane just found. If it is still
        // compressive and the strain at zEpsC2 is beyond -epsC2, the search restarts with zEpsC2
        // as pivot at -epsC2, varying the tension-edge strain from that value.
        epsExtra = epsCompression + (zConcreteTension - zCompression) * u0.chiy;
        if (epsExtra < 0 && epsCompression + (zEpsC2 - zCompression) * u0.chiy < epsGreater)
        {
          eps1 = epsExtra;
          eps2 = epsCompression;
          zTension = zConcreteTension;
          epsTension = epsExtra;
          zCompression = zEpsC2;
          epsCompression = epsGreater;
        }
        else
        {
          break;
        }
      }
      // The results and the top/bottom strains come from u0, the plane chosen at convergence.
      stressStrainResults = this.GetStressStrainMinMax(u0);
      stressStrainResults.SetAxesIntercept();
      this.GetTopBottomStrain(u0, out epsT, out epsS);
      result.epsTop = epsT;
      result.epsBottom = epsS;
      return result;
    }
    /// <summary>
    /// Extreme strains over the contour fibers at u; the local named sigma holds a strain. With no
    /// contour fibers, both come back as Double.MinValue.
    /// </summary>
    public void GetMinMaxStrain(U u, ref double min, ref double max)
    {
      min = double.MaxValue; max = double.MinValue;
      double sigma;
      foreach (Fiber fiber in _concrete0)
      {
        sigma = u.eps + u.chiy * fiber.Z;
        if (sigma < min) { min = sigma; }
        if (sigma > max) { max = sigma; }
      }
      if (min == double.MaxValue)
      {
        min = max;
      }
      if (max == double.MinValue)
      {
        max = min;
      }
    }
    /// <summary>
    /// Strains at zmax and zmin. Example: eps -0.001 and chiy -4e-6 with zmax 500 and zmin 0 give
    /// -0.003 and -0.001.
    /// </summary>
    public void GetTopBottomStrain(U u, out double top, out double bottom)
    {
      top = u.eps + u.chiy * this.zmax;
      bottom = u.eps + u.chiy * this.zmin;
    }
    /// <summary>
    /// If section contains concrete, set this material to all concrete fibers
    /// </summary>
    /// <param name="concrete"></param>
    /// <param name="onlySection"></param>
    public void ChangeMaterial(Concrete concrete, bool onlySection = false)
    {
      // With onlySection true, only the section Material is replaced. Otherwise every concrete and
      // contour fiber whose material is exactly Concrete is also switched, and subclasses of
      // Concrete are left alone. Only the compression limit is marked stale.
      if (onlySection != true)
      {
        foreach (Fiber fiber in this._concrete0)
        {
          if (fiber.Material.GetType() == typeof(Concrete))
          {
            fiber.Material = concrete;
          }
        }
        foreach (Fiber fiber in this._concrete)
        {
          if (fiber.Material.GetType() == typeof(Concrete))
          {
            fiber.Material = concrete;
          }
        }
      }
      if (this is RSection && (this as RSection).Material is Concrete)
      {
        (this as RSection).Material = concrete;
      }
      else if (this is TSection && (this as TSection).Material is Concrete)
      {
        (this as TSection).Material = concrete;
      }
      else if (this is HSection && (this as HSection).Material is Concrete)
      {
        (this as HSection).Material = concrete;
      }
      else if (this is OSection && (this as OSection).Material is Concrete)
      {
        (this as OSection).Material = concrete;
      }
      this.MaxCompression.N = Double.MaxValue; // Reset to calculate MaxCompression when required
    }
    /// <summary>
    /// If section contaiins steel set this material to all rebars
    /// </summary>
    /// <param name="steel"></param>
    public void ChangeMaterial(Steel steel)
    {
      // Every rebar takes the new steel, whatever its previous material was.
      foreach (Fiber fiber in this._steel)
      {
        fiber.Material = steel;
      }
      this.MaxCompression.N = Double.MaxValue; // Reset to calculate MaxCompression when required
      this.MaxTension.N = Double.MinValue; // Reset to calculate MaxTension when required
    }
    /// <summary>
    /// If section contains strand, set this material to all strands
    /// </summary>
    /// <param name="steel"></param>
    public void ChangeMaterial(SteelForStrand steel)
    {
      foreach (Fiber fiber in this._strand)
      {
        fiber.Material = steel;
      }
      this.MaxCompression.N = Double.MaxValue; // Reset to calculate MaxCompression when required
      this.MaxTension.N = Double.MinValue; // Reset to calculate MaxTension when required
    }
    /// <summary>
    /// if section contains frp sheets, set this material to all frp sheets
    /// </summary>
    /// <param name="frp"></param>
    public void ChangeMaterial(Frp frp)
    {
      // Only sheets with an Frp material are switched, and only the tension limit is marked stale.
      foreach (Sheet sheet in this._sheets)
      {
        if (sheet.Material is Frp)
        {
          sheet.Material = frp;
        }
      }
      this.MaxTension.N = Double.MinValue; // Reset to calculate MaxTension when required
    }
    /// <summary>
    /// returns confined concrete strength and its strain
    /// </summary>
    /// <returns>(fcfrp, epcc, control)</returns>
    public (double fcfrp, double epcc, List<string> Control) GetConfinedConcreteStressStrain()
    {
      // FRP confinement for RSection and OSection with a SheetForConfinement. fcfrp = fcd(1 +
      // 2.6(fl,eff/fcd)^(2/3)), with fl = ½·ρ·Ef·min(epsFd, 0.004). epcc = 0.0035 +
      // 0.015·√(f1,eff/fcd), using the strain min(etaA/gammaF, 0.6)·epsFk. Both use keff =
      // ke·kn·kθ. Other sections return zeros, and failed applicability checks add clause codes to
      // Control.
      double fcfrp = 0;
      double epcc = 0;
      double rouguainagfrp = 0;
      double ke = 0;
      double side = 0;
      double kn = 0;
      double ktetad = 0;
      List<string> Control = new List<string>();
      double ep1 = 0;
      double eFRP = 0;
      double fl = 0;
      double flEff = 0;
      double f1 = 0;
      double f1Eff = 0;
      double fcd = 0;

      if ((this is RSection || this is OSection) && this.SheetForConfinement != null)
      {
        SheetForConfinement sheetForCnf = this.SheetForConfinement;
        if (this is RSection)
        {
          // A rectangle qualifies only with a side ratio of at most 2 and a larger side of at most
          // 900. If it fails, only the code is recorded while ρ, ke and fcd stay 0, so the
          // strength lines later divide 0 by 0 and return NaN.
          bool checkLimit1 = Math.Max(this.W, this.H) / Math.Min(this.W, this.H) <= 2;
          bool checkLimit2 = Math.Max(this.W, this.H) <= 900;
          if (checkLimit1 && checkLimit2)
          {
            // Reinforcement ratio 2·tf·(W + H)·bf/(W·H·pf); the circular branch uses
            // 4·tf·bf/(H·pf).
            rouguainagfrp = 2 * sheetForCnf.Tf * (this.W + this.H) * sheetForCnf.Bf / (this.W * this.H * sheetForCnf.Pf);
            double l1 = this.W - 2 * sheetForCnf.Rc;
            double l2 = this.H - 2 * sheetForCnf.Rc;
            // ke = 1 - (l1² + l2²)/(3·Area), where each l is a side length minus twice Rc; it
            // reads the cached Area. Example: 300 by 500 with Rc 20 gives l 260 and 460, and ke =
            // 1 - 279200/450000 ≈ 0.38.
            ke = 1 - (l1 * l1 + l2 * l2) / (3 * this.Area);
            side = Math.Min(this.W, this.H);
            fcd = ((this as RSection).Material as Concrete).fcd;
          }
          else if (!checkLimit1 || !checkLimit2)
          {
            Control.Add("4.5.2.1.2(5)");
          }
        }
        else if (this is OSection)
        {
          //altezza pari a diametro, non a raggio
          rouguainagfrp = 4 * sheetForCnf.Tf * sheetForCnf.Bf / (this.H * sheetForCnf.Pf);
          ke = 1;
          side = this.H;
          fcd = ((this as OSection).Material as Concrete).fcd;
        }
        Frp frp = sheetForCnf.Material as Frp;
        ep1 = Math.Min(frp.epsFd, 0.004);
        fl = 0.5 * rouguainagfrp * frp.Ef * ep1;
        // kn = (1 - (pf - bf)/(2·side))² when the gap is under half the smaller side, and 1 when
        // pf ≤ bf. A larger gap records a code and leaves kn at 0, so keff is 0, fcfrp equals fcd
        // and epcc is 0.0035.
        if (sheetForCnf.Pf - sheetForCnf.Bf < (side / 2))
        {
          if (sheetForCnf.Pf > sheetForCnf.Bf)
          {
            kn = Math.Pow(1 - (sheetForCnf.Pf - sheetForCnf.Bf) / (2 * side), 2);
          }
          else
          {
            kn = 1;
          }
        }
        else
        {
          Control.Add("4.5.2.1(7)");
        }
        // Fiber-angle factor 1/(1 + tan²α), with α in degrees; an α of 0 gives 1.
        if (sheetForCnf.Alpha == 0)
        {
          ktetad = 1;
        }
        else
        {
          ktetad = 1 / (1.0 + Math.Pow(Math.Tan(sheetForCnf.Alpha * Math.PI / 180), 2));
        }
        double keff = ke * kn * ktetad;
        flEff = keff * fl;
        // Example: fcd 14.17 and fl,eff 1.0 give 14.17·(1 + 2.6·0.0706^(2/3)) ≈ 14.17·1.444 ≈
        // 20.5.
        fcfrp = fcd * (1 + 2.6 * Math.Pow(flEff / fcd, 2.0 / 3.0));
        eFRP = Math.Min(frp.etaA / frp.gammaF, 0.6) * frp.epsFk;
        f1 = 0.5 * rouguainagfrp * frp.Ef * eFRP;
        f1Eff = keff * f1;
        epcc = 0.0035 + 0.015 * Math.Sqrt(f1Eff / fcd);
      }
      return (fcfrp, epcc, Control);
    }

    /// <summary>
    /// Design shear resistance. Without stirrups or a shear sheet it uses a concrete-only formula;
    /// otherwise the stirrup and FRP contributions are balanced against web crushing by bisecting
    /// the strut angle. It first solves bending under Msd to obtain Asl and Dz, and returns the
    /// governing resistance, its parts and the angle in degrees.
    /// </summary>
    public (double Vrd,
            double VrdC,
            double VrdS,
            double VrdF,
            double theta
            ) GetDesignShearStrength(double Msd,
                                        double Nsd = 0,
                                        double theta = 0,
                                        bool noLedMinimum = false,
                                        bool geoLimit = true,
                                        bool earthquake = true
                                        )
    {
      double VrdResult = 0;
      double Vrd = 0;
      double VrdS = 0;
      double VrdF = 0;
      double VrdMax = 0;
      double VrdMin = 0;
      double z;
      int first = 0;
      int last = 1;
      // There is only one pass (i = 1) unless earthquake is false and a shear sheet exists. In
      // that case pass 0 computes without the sheet contribution and pass 1 with it, and pass 0's
      // values cap the result.
      if (earthquake == true || this.SheetForShear == null)
      {
        first = last;
      }
      double alpha = 0;
      double ctgalpha = 0;
      if (this.Stirrups != null)
      {
        // Stirrup angle in degrees. At exactly 90 its cotangent is left at 0 rather than the tiny
        // value Math.Tan would give.
        alpha = this.Stirrups.Alpha * Math.PI / 180;
        if (this.Stirrups.Alpha != 90)
        {
          ctgalpha = 1 / Math.Tan(alpha);
        }
      }
      // Mean axial stress Nsd/Area, with compression negative.
      double sigmacp = Nsd / this.Area;
      if (theta != 0)
      {
        theta *= Math.PI / 180;
      }

      double b = 0, h = 0;
      double fck = 0, fcd = 0;
      double gammaC = 0;
      Concrete concrete = null;
      double ni;
      double Rc = 0;
      double RsMax = 0;
      double RsMin = 0;
      double alphaC;
      double ctgtheta = 0;
      double ThetaRef, ThetaMax;
      // A given angle, in degrees, is converted, clamped by CtgWithLimit and used for both bounds,
      // so the loop runs once. Otherwise the bisection spans atan(0.4) to 45°, that is cot θ from
      // 2.5 down to 1.
      if (theta != 0)
      {
        ctgtheta = CtgWithLimit(ref theta);
        ThetaRef = theta;
        ThetaMax = theta;
      }
      else
      {
        ThetaRef = Math.Atan(0.4);
        ThetaMax = Math.Atan(1);
      }
      if (this is HSection)
      {
        b = (this as HSection).Ew;
        fck = ((this as HSection).Material as Concrete).fck;
        fcd = ((this as HSection).Material as Concrete).fcd;
        gammaC = ((this as HSection).Material as Concrete).gammaC;
      }
      else if (this is TSection)
      {
        b = (this as TSection).Ew;
        h = (this as TSection).H - (this as TSection).Es;
        fck = ((this as TSection).Material as Concrete).fck;
        fcd = ((this as TSection).Material as Concrete).fcd;
        gammaC = ((this as TSection).Material as Concrete).gammaC;
        concrete = (this as TSection).Material as Concrete;
      }
      else if (this is RSection)
      {
        b = (this as RSection).W;
        h = (this as RSection).H;
        fck = ((this as RSection).Material as Concrete).fck;
        fcd = ((this as RSection).Material as Concrete).fcd;
        gammaC = ((this as RSection).Material as Concrete).gammaC;
        concrete = (this as RSection).Material as Concrete;
      }
      // Only a gammaC of 1.5 is accepted. Sections that set no concrete here keep gammaC at 0 and
      // also throw.
      if (gammaC != 1.5)
      {
        throw new Exception("coefficiente parziale calcestruzzo deve essere 1.5 per verifica a taglio");
      }

      // Solves bending with zero axial force so that SetAsl fills Asl and Dz; z is the depth used
      // in every formula below.
      this.PressoFlessioneLineare(0, Msd);
      z = this.Dz;
      for (int i = first; i < last + 1; i++)
      {
        // reset control variable
        ni = 0.5;
        Vrd = 0;
        VrdS = 0;
        VrdF = 0;
        Rc = 0;
        do
        {
          // Concrete-only resistance with k = min(1 + √(200/d), 2) and ρ ≤ 0.02. It takes the
          // larger of (0.18k(100ρfck)^(1/3)/γc + 0.15σcp)·b·d and (vmin + 0.15σcp)·b·d. Example: d
          // 450 gives k 1.667, and with fck 25, vmin = 0.035·1.667^1.5·5 ≈ 0.377.
          if (this.Stirrups == null && this.SheetForShear == null)
          {
            // 4.1.2.1.3.1
            double k = Math.Min(1 + Math.Sqrt(200 / z), 2);
            // Compression (negative) becomes a positive σcp capped at 0.2·fcd, and tension counts
            // as 0.
            if (sigmacp < 0)
            {
              sigmacp = Math.Min(-sigmacp, 0.2 * fcd);
            }
            else
            {
              sigmacp = 0;
            }
            double ro1 = Math.Min(Asl / (b * z), 0.02);
            double Vrdc1 = (0.18 * k * Math.Pow(100 * ro1 * fck, 1.0 / 3.0) / gammaC + 0.15 * sigmacp) * b * z;
            double vmin = 0.035 * Math.Pow(k, 1.5) * Math.Sqrt(fck);
            double Vrdc2 = (vmin + 0.15 * sigmacp) * b * z;
            Vrd = Math.Max(Vrdc1, Vrdc2);
            // The angle is set to the middle of the range; both bounds are then set to it below,
            // so the loop ends after this pass.
            if (theta == 0)
            {
              theta = (ThetaRef + ThetaMax) / 2;
              ctgtheta = 1 / Math.Tan(theta);
            }
            if (print)
            {
              Console.WriteLine(
                Environment.NewLine + "Equazione [4.1.23]" + Environment.NewLine +
                "d = " + z + Environment.NewLine +
                "k = " + k + Environment.NewLine +
                "Asl = " + Asl + Environment.NewLine +
                "bw = " + b + Environment.NewLine +
                "ro1 = " + ro1 + Environment.NewLine +
                "Fck = " + fck + Environment.NewLine +
                "gammaC = " + gammaC + Environment.NewLine +
                "sigmaCp = " + sigmacp + Environment.NewLine +
                "Vrdc1 = " + Vrdc1 + Environment.NewLine +
                "vmin = " + vmin + Environment.NewLine +
                "Vrdc2 = " + Vrdc2 + Environment.NewLine +
                "Vrdc = " + (Vrd / Util.factorN) + " kN" + Environment.NewLine
                );
            }
          }
          else
          {
            alphaC = 0.5;
            double nu = 0;
            // Axial factor: 1 in tension; 1 - σcp/fcd for compression up to 0.25·fcd; 1.25 up to
            // 0.5·fcd; 2.5(1 + σcp/fcd) below that, and 0 at -fcd or less. The pieces meet at
            // 1.25. Example: σcp -0.1·fcd gives 1.1.
            if (sigmacp > 0) { nu = 1.0; }
            else if (sigmacp >= -0.25 * fcd) { nu = 1 - sigmacp / fcd; }
            else if (sigmacp >= -0.5 * fcd) { nu = 1.25; }
            else if (sigmacp > -fcd) { nu = 2.5 * (1 + sigmacp / fcd); }

            double fywkd = 0;
            if (Stirrups != null)
            {
              // fyd is rescaled to γs = 1.15 when the stirrup material uses another factor; for
              // example, fyd 450 with γs 1.0 becomes 391.3.
              fywkd = Stirrups.Material.gammaS == 1.15 ? Stirrups.Material.fyd : Stirrups.Material.fyd * Stirrups.Material.gammaS / 1.15;
            }

            if (theta == 0)
            {
              if (fywkd != 0)
              {
                // Starting angle from sin²θ = Asw·fywd·sinα/(s·b·ν·alphaC·fcd), capped at 1, then
                // clamped by CtgWithLimit.
                theta = Math.Asin(Math.Sqrt(Math.Min(Stirrups.Asw * fywkd / Stirrups.Step * Math.Sin(alpha) / (b * nu * alphaC * fcd), 1)));
                ctgtheta = CtgWithLimit(ref theta);
              }
              else
              {
                theta = (ThetaRef + ThetaMax) / 2;
                ctgtheta = 1 / Math.Tan(theta);
              }
            }

            // Stirrup resistance is 0.9·d·Asw/s·fywd·(cotα + cotθ)·sinα. Web crushing is
            // 0.9·d·b·ν·alphaC·fcd·(cotα + cotθ)/(1 + cot²θ).
            VrdS = Stirrups == null ? 0 : 0.9 * z * Stirrups.Asw / Stirrups.Step * fywkd * (ctgalpha + ctgtheta) * Math.Sin(alpha);
            Vrd = 0.9 * z * b * nu * alphaC * fcd * (ctgalpha + ctgtheta) / (1 + ctgtheta * ctgtheta);

            if (print)
            {
              Console.WriteLine(
              Environment.NewLine + "Equazione [4.1.27]" + Environment.NewLine +
              "theta = " + (theta * 180 / Math.PI) + Environment.NewLine +
              "cotan_theta = " + ctgtheta + Environment.NewLine +
              "alfa = " + (alpha * 180 / Math.PI) + Environment.NewLine +
              "cotan_alpha = " + ctgalpha + Environment.NewLine +
              "sin_alpha = " + Math.Sin(alpha) + Environment.NewLine +
              "d = " + z + Environment.NewLine +
              "Asw = " + Stirrups.Asw + Environment.NewLine +
              "Step = " + Stirrups.Step + Environment.NewLine +
              "fyd = " + Stirrups.Material.fyd + Environment.NewLine +
              "gammaS = " + Stirrups.Material.gammaS + Environment.NewLine +
              "fywd = " + fywkd + Environment.NewLine +
              "Vrds = " + (VrdS / Util.factorN) + " kN" + Environment.NewLine
              );
              Console.WriteLine(
              "Equazione [4.1.28]" + Environment.NewLine +
              "Fcd = " + fcd + Environment.NewLine +
              "sigmaCp = " + sigmacp + Environment.NewLine +
              "alphaC = " + nu + Environment.NewLine +
              "cotan_theta = " + ctgtheta + Environment.NewLine +
              "cotan_alpha = " + ctgalpha + Environment.NewLine +
              "d = " + z + Environment.NewLine +
              "bw = " + b + Environment.NewLine +
              "ni = " + ni + Environment.NewLine +
              "Vrdc = " + (Vrd / Util.factorN) + " kN" + Environment.NewLine
              );
            }
          }
          // FRP contributes only on the last pass. When geoLimit is set, the checks throw if the
          // strip width or effective height exceeds min(0.5d, 3wf, wf + 200), or if the width is
          // outside 50 to 250.
          if (this.SheetForShear != null && i == last)
          {
            // 4.1.2.1.3.2
            double Angle = 1 * this.SheetForShear.Beta * Math.PI / 180;
            double wfw = 1 * this.SheetForShear.Bf;
            double pf = 1 * this.SheetForShear.Pf;
            double hef = pf * Math.Sin(Angle);
            double nfEf = 1 * this.SheetForShear.Tf * this.SheetForShear.Nf;
            if (geoLimit == true)
            {
              double limit = Math.Min(0.5 * z, Math.Min(3 * wfw, wfw + 200));
              if (wfw > limit || hef > limit)
              {
                throw new Exception("Ricorrere a un sistema di rinforzo differente 4.3.3.1(3)");
              }
              if (wfw < 50 || wfw > 250)
              {
                throw new Exception("limite non rispettato 4.3.3.1(3): 50 mm <= Bf <= 250 mm");
              }
            }
            double γRdf = 1.20;
            // hdf is hef = pf·sinβ for open layouts and min(0.9d, h)·sin(β + θ)/sinθ for closed
            // wraps. Closed wraps recompute the debonding values at every angle; open layouts
            // compute them once, while Rc is still 0.
            double hdf = hef;
            if (!this.SheetForShear.Open)
            {
              hdf = Math.Min(0.9 * z, h) * Math.Sin(Angle + theta) / Math.Sin(theta);
              (Rc, RsMax, RsMin) = this.SheetForShear.VerificaDistaccoSupporto(hdf, concrete, noLedMinimum);
            }
            else if (Rc == 0)
            {
              (Rc, RsMax, RsMin) = this.SheetForShear.VerificaDistaccoSupporto(hdf, concrete, noLedMinimum);
            }

            // Effective FRP stress is RsMax reduced by Rc·sinβ over the height, with an extra
            // positive term for closed wraps on RSection. For TSection only a negative Msd gets a
            // value, so a positive Msd gives no FRP contribution.
            double Mfib = 0;
            if (this is RSection)
            {
              //4.3.2 eq.4.29
              if (!this.SheetForShear.Open)
              {
                double alpha1 = 0.2 + 1.6 * this.SheetForShear.Rc / b;
                Mfib = RsMax * (1 - (Rc * Math.Sin(Angle) / 6 / Math.Min(0.9 * z, h)));
                double Gfib = 0.5 * (alpha1 * (this.SheetForShear.Material as Frp).Ffd - RsMax) * (1 - Rc * Math.Sin(Angle) / Math.Min(0.9 * z, h));
                if (Gfib > 0)
                {
                  Mfib += Gfib;
                }
              }
              else
              {
                Mfib = RsMax * (1 - Rc * Math.Sin(Angle) / 3 / Math.Min(0.9 * z, h));
              }
            }
            else if (this is TSection)
            {
              if (Msd < 0)
              {
                Mfib = RsMax * (1 - Rc * Math.Sin(Angle) / 3 / Math.Min(0.9 * z, h));
              }
            }
            // Circular sections accept only strips at 90°, using a fixed strain of 0.005. Other
            // sections use 1/1.2·0.9·d·Mfib·2·tf·nf·(cotβ + cotθ)·wf/hef. HSection gets no FRP
            // term.
            if (!(this is HSection))
            {
              if (this is OSection)
              {
                if (Angle == Math.PI / 2)
                {
                  Mfib = (this.SheetForShear.Material as Frp).Ef * 0.005;
                  VrdF = 1 / γRdf * H * Mfib * Math.PI / 2 * nfEf * ctgtheta;
                }
                else
                {
                  throw new Exception("Per sezione circolare ammesso solo rinforzo perpendicolare all'asse");
                }
              }
              else
              {
                //4.1.2.1.4.4 Resistenza offerta dai rinforzi
                VrdF = 1 / γRdf * 0.9 * z * Mfib * 2 * nfEf * (1 / Math.Tan(Angle) + ctgtheta) * wfw / hef;
              }
            }
          }
          double sum = VrdS + VrdF;
          if (print == true)
          {
            Console.WriteLine("theta1 = " + ThetaRef + "\ttheta2 = " + ThetaMax);
            Console.WriteLine("theta = " + theta +
            "\tVrdc = " + (Vrd / Util.factorN) + "\tVrds+Vrdf = " + (sum / Util.factorN) + "\n");
          }
          // Bisection on θ: when stirrups plus FRP exceed the crushing resistance the lower bound
          // rises, otherwise the upper bound falls. It stops when the bounds are within 1e-4 rad.
          if (this.Stirrups == null && this.SheetForShear == null)
          {
            ThetaRef = theta;
            ThetaMax = theta;
          }
          else
          {
            if (sum > Vrd)
            {
              ThetaRef = theta;
            }
            else if (sum < Vrd)
            {
              ThetaMax = theta;
            }
            else
            {
              ThetaRef = theta;
              ThetaMax = theta;
            }
          }
          theta = (ThetaRef + ThetaMax) / 2;
          ctgtheta = 1 / Math.Tan(theta);
        } while (ThetaMax - ThetaRef > 0.0001);

        // Pass 0 keeps the crushing resistance and the stirrup resistance without FRP, for use in
        // the cap below.
        if (i == 0)
        {
          VrdMax = Vrd;
          VrdMin = VrdS;
        }
      }

      if (VrdS + VrdF == 0.0)
      {
        VrdResult = Vrd;
      }
      else
      {
        // The resistance is the smaller of reinforcement and crushing. With a shear sheet outside
        // earthquake mode, it may not exceed 1.5 times the smaller of pass 0's crushing and
        // stirrup values, or of the crushing value alone when there are no stirrups.
        VrdResult = Math.Min(VrdS + VrdF, Vrd);
        if (earthquake == false)
        {
          if (this.SheetForShear != null)
          {
            double VrdMaxMin = VrdMin == 0 ? VrdMax : Math.Min(VrdMax, VrdMin);
            if (VrdResult > VrdMaxMin * 1.5)
            {
              VrdResult = VrdMaxMin * 1.5;
            }
          }
        }
      }
      return (VrdResult, Vrd, VrdS, VrdF, theta / Math.PI * 180);
    }

    /// <summary>
    /// Clamps cot θ to [1, 2.5] and moves theta to 45° or atan(0.4) to match. Example: 60° gives
    /// cot 0.577, which is raised to 1 with theta 45°.
    /// </summary>
    private double CtgWithLimit(ref double theta)
    {
      double ctg = 1 / Math.Tan(theta);
      if (ctg < 1)
      {
        ctg = 1;
        theta = Math.Atan(1);
      }
      else if (ctg > 2.5)
      {
        ctg = 2.5;
        theta = Math.Atan(0.4);
      }
      return ctg;
    }

    /// <summary>
    /// Places nBar bars evenly on the segment from (y1, z1) to (y2, z2), both ends included; a
    /// single bar goes to the midpoint. Example: 3 bars from y -100 to 100 land at -100, 0 and 100.
    /// </summary>
    public void AddRebars(int nBar, double diameter, double y1, double z1, double y2, double z2, Steel material)
    {
      double dy = y2 - y1;
      double dz = z2 - z1;
      double y, z;
      double r = diameter / 2;
      if (nBar == 1)
      {
        y = (y1 + y2) / 2; z = (z1 + z2) / 2;
      }
      else
      {
        y = y1; z = z1;
        dy /= (nBar - 1); dz /= (nBar - 1);
      }
      for (int i = 0; i < nBar; i++)
      {
        this.Add(new Fiber(y, z, Math.PI * r * r, material), material.GetType());
        y += dy;
        z += dz;
      }
    }
    /// <summary>
    /// Places nBar bars on a circle of the given radius, the first at angle 0 to the right of the
    /// center, then counterclockwise in equal steps. Example: 4 bars sit right, top, left and
    /// bottom.
    /// </summary>
    public void AddRebars(int nBar, double diameter, double yc, double zc, double radius, Steel material)
    {

      double teta, deltateta = 2 * Math.PI / nBar;
      double y, z;
      double r = diameter / 2;
      double area = Math.PI * r * r;
      teta = 0;
      y = yc + radius;
      z = zc;
      for (int i = 0; i < nBar; i++)
      {
        this.Add(new Fiber(y, z, area, material), material.GetType());
        teta += deltateta;
        y = yc + radius * Math.Cos(teta);
        z = zc + radius * Math.Sin(teta);
      }
    }
    /// <summary>
    /// The shear reinforcement area is nLeg bar areas; for example, diameter 8 with 2 legs gives
    /// about 100.5.
    /// </summary>
    public void AddStirrups(double diameter, double step, Steel material, double alpha = 90, int nLeg = 2)
    {
      double r = diameter / 2;
      Stirrups stirrups = new Stirrups(nLeg * Math.PI * r * r, step, alpha, material);
      this.Add(stirrups);
    }

    /// <summary>
    /// Returns 2 for OSection. For RSection it is a piecewise function of ν = |N|/(Area·fcd): 1 up
    /// to 0.1, (5ν + 5.5)/6 up to 0.7, and (5ν + 1)/3 up to 1. The pieces join continuously, with
    /// values 1 at 0.1, 1.5 at 0.7 and 2 at 1. Above 1, and for other sections, it returns -2 as a
    /// signal.
    /// </summary>
    public double GetAlfa(double axial)
    {
      double alfa = 0;
      if (this is OSection)
      {
        alfa = 2;
      }
      else if (this is RSection)
      {
        RSection section = this as RSection;
        double sigcre = section.Area * (section.Material as Concrete).fcd;
        double prm = Math.Abs(axial) / sigcre;
        if (prm <= 0.1)
        {
          alfa = 1.0;
        }
        else if (prm <= 0.7)
        {
          alfa = (5 * prm + 5.5) / 6;
        }
        else if (prm <= 1.0)
        {
          alfa = (5 * prm + 1) / 3;
        }
        else
        {
          alfa = -2.0;// to signal special case no beta to calculate
        }
      }
      else
      {
        alfa = -2.0;// to signal special case no beta to calculate
      }
      return alfa;
    }

    /// <summary>
    /// Return the traction force to check.
    /// </summary>
    /// <param name="positive"></param>
    /// <returns></returns>
    public double GetTractionFromMy(bool positive)
    {
      // Solves the moment capacity at zero axial force in the given direction, then sums the
      // forces of tensioned rebars on the matching side of zgc: above it for positive bending,
      // below it for negative.
      if (this.setProperties)
      {
        this.GetProperties();
      }
      double traction = 0;
      double axForce = 0;
      double stress=0;
      double strain = 0;
      StressStrainResults results = null;
      this.GetMyForAxial(axForce, ref results, positive);
      foreach (Fiber fiber in this._steel)
      {
        strain = 0;
        stress = fiber.Stress(results.u.eps, results.u.chiy, ref strain);
        if (stress > 0)
        {
          if (positive)
          {
            if (fiber.Z - this.zgc > 0)
            {
              traction += stress * fiber.Area;
            }
            continue;
          }
          if (fiber.Z - this.zgc < 0)
          {
            traction += stress * fiber.Area;
          }
        }
      }
      return traction;
    }
  }
}
