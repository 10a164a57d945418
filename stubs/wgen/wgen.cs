// Stand-in for wgen.exe, the pre-processor of the wall analysis (ParatieAnalysisEngine, ParatiePlus's seismic pushover),
// which is not on these machines. A plain program that computes nothing of the analysis. Started in the job folder as
// "wgen ParatiePlus kbd < ParatiePlus.d" (no shell: "<" and the deck's name arrive as arguments), it reads the walls,
// nodes, elements and steps of the deck and writes the solution-phase input ParatiePlus.inp that the Pmain stand-in
// reads: each wall's nodes (its ends, the elevations of the elements on it, and DELTA spacing between them), the
// elements, and the elements active in each step. A deck it can't read gives ParatiePlus.wgenerr with the reason.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Wgen
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string job = args.Length > 0 ? args[0] : "ParatiePlus";
            int redirect = Array.IndexOf(args, "<");
            string deck = redirect >= 0 && redirect + 1 < args.Length ? args[redirect + 1] : job + ".d";
            try
            {
                File.WriteAllLines(job + ".inp", Deck.Read(File.ReadAllLines(deck)).Render(deck));
                return 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException)
            {
                File.WriteAllText(job + ".wgenerr", e.Message + Environment.NewLine);
                return 1;
            }
        }
    }

    /// <summary>The parts of the deck that the solution phase needs.</summary>
    internal sealed class Deck
    {
        private string _units = string.Empty;
        private double _delta;
        private readonly List<Wall> _walls = new List<Wall>();
        private readonly List<(string Kind, string Name, string Wall, double Low, double High)> _elements = new List<(string, string, string, double, double)>();
        private readonly List<(string Name, List<string> Active)> _steps = new List<(string, List<string>)>();

        public static Deck Read(string[] lines)
        {
            var deck = new Deck();
            var active = new List<string>();
            string step = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string[] t = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0 || t[0].StartsWith("*"))
                    continue;
                string where = "line " + (i + 1) + ": ";
                switch (t[0])
                {
                    case "UNIT":
                        deck._units = string.Join(" ", t.Skip(1));
                        break;
                    case "DELTA":
                        deck._delta = Number(t, 1, where);
                        break;
                    case "WALL":
                        deck._walls.Add(new Wall(Field(t, 1, where), Number(t, 2, where), Number(t, 3, where), Number(t, 4, where)));
                        break;
                    case "NODE":
                        deck.WallNamed(Field(t, 2, where), where).Fixed.Add(Number(t, 3, where));
                        break;
                    case "SOIL":
                    case "BEAM":
                    case "CWALL":
                        deck.Add(t[0], Field(t, 1, where), deck.WallNamed(Field(t, 2, where), where), Number(t, 3, where), Number(t, 4, where));
                        break;
                    case "WIRE":
                    case "ELPL":
                    case "CELA":
                    case "CSLIP":
                        double z = Number(t, 3, where);
                        deck.Add(t[0], Field(t, 1, where), deck.WallNamed(Field(t, 2, where), where), z, z);
                        break;
                    case "TRUS":
                    case "SLAB":
                        z = Number(t, 2, where);
                        deck.Add(t[0], Field(t, 1, where), null, z, z);
                        break;
                    case "STEP":
                        if (step != null)
                            throw new InvalidDataException(where + "STEP " + step + " has no ENDSTEP");
                        step = Field(t, 1, where);
                        break;
                    case "ADD":
                        active.AddRange(t.Skip(1).Where(name => !active.Contains(name)));
                        break;
                    case "REMOVE":
                        active.RemoveAll(t.Skip(1).Contains);
                        break;
                    case "ENDSTEP":
                        if (step == null)
                            throw new InvalidDataException(where + "ENDSTEP without STEP");
                        deck._steps.Add((step, active.ToList()));
                        step = null;
                        break;
                }
            }
            if (step != null)
                throw new InvalidDataException("STEP " + step + " has no ENDSTEP");
            if (deck._walls.Count == 0)
                throw new InvalidDataException("the deck defines no WALL");
            if (deck._steps.Count == 0)
                throw new InvalidDataException("the deck defines no STEP");
            return deck;
        }

        /// <summary>The solution-phase input: units, each wall with its nodes from the top down, the elements, the steps.</summary>
        public IEnumerable<string> Render(string deck)
        {
            yield return "* solution-phase input written by the wgen stand-in from " + deck;
            yield return "UNIT " + _units;
            foreach (var wall in _walls)
            {
                yield return "WALL " + wall.Name + " " + N(wall.Y);
                foreach (double z in wall.Nodes(_delta))
                    yield return "NODE " + wall.Name + " " + N(z);
            }
            foreach (var e in _elements)
                yield return "ELEMENT " + e.Kind + " " + e.Name + " " + (e.Wall ?? "-") + " " + N(e.Low) + " " + N(e.High);
            for (int n = 0; n < _steps.Count; n++)
                yield return string.Join(" ", new[] { "STEP", (n + 1).ToString(CultureInfo.InvariantCulture), _steps[n].Name }.Concat(_steps[n].Active));
        }

        /// <summary>An element on a wall fixes nodes at its elevations; one between the walls (strut, slab) on each wall.</summary>
        private void Add(string kind, string name, Wall wall, double z1, double z2)
        {
            foreach (var w in wall != null ? new[] { wall } : _walls.ToArray())
                w.Fixed.AddRange(new[] { z1, z2 });
            _elements.Add((kind, name, wall?.Name, Math.Min(z1, z2), Math.Max(z1, z2)));
        }

        private Wall WallNamed(string name, string where)
        {
            return _walls.FirstOrDefault(w => w.Name == name) ?? throw new InvalidDataException(where + "WALL " + name + " is not defined");
        }

        private static string Field(string[] t, int index, string where)
        {
            return index < t.Length ? t[index] : throw new InvalidDataException(where + t[0] + " has too few fields");
        }

        private static double Number(string[] t, int index, string where)
        {
            return double.TryParse(Field(t, index, where), NumberStyles.Float, CultureInfo.InvariantCulture, out double value)
                ? value
                : throw new InvalidDataException(where + t[0] + ": '" + t[index] + "' is not a number");
        }

        private static string N(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private sealed class Wall
        {
            public Wall(string name, double y, double z1, double z2)
            {
                Name = name;
                Y = y;
                Bottom = Math.Min(z1, z2);
                Top = Math.Max(z1, z2);
            }

            public string Name { get; }
            public double Y { get; }
            public double Bottom { get; }
            public double Top { get; }
            public List<double> Fixed { get; } = new List<double>();

            /// <summary>The fixed elevations within the wall, from the top down, each span cut into parts no longer than delta.</summary>
            public List<double> Nodes(double delta)
            {
                var points = new List<double>();
                foreach (double z in Fixed.Where(z => z > Bottom && z < Top).Append(Top).Append(Bottom).OrderByDescending(z => z))
                    if (points.Count == 0 || points[points.Count - 1] - z > 1e-6)
                        points.Add(z);
                var nodes = new List<double> { points[0] };
                for (int i = 1; i < points.Count; i++)
                {
                    double span = points[i - 1] - points[i];
                    int parts = delta > 0 ? Math.Max(1, (int)Math.Ceiling(span / delta - 1e-9)) : 1;
                    for (int k = 1; k <= parts; k++)
                        nodes.Add(k == parts ? points[i] : Math.Round(points[i - 1] - span * k / parts, 6));
                }
                return nodes;
            }
        }
    }
}
