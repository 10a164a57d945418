// Stand-in for caver.exe, the verification program of reinforced concrete sections that VerificationModule's CaverEngine starts
// in the job folder as "caver cvr -b 128 <password>". It is a plain stand-in and computes nothing of the
// verification: it reads the input file (cvr.cin) and the action file that it names, and writes tapxml, domxml and
// the report file named by "este" (cvr.ces) with the checks, elements, sections, load cases and domains of that
// input. Every capacity, ratio, stress, crack width and domain point, which only caver computes, is zero.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Caver
{
    /// <summary>A section of the archive: its material (MPa), outline and bars (cm; bar areas in cm2).</summary>
    internal class Section
    {
        public string Name;
        public double Fc;
        public double Fy;
        public List<double[]> Outline = new List<double[]>();
        public List<double[]> Bars = new List<double[]>();
    }

    /// <summary>A "verifiche" row: the state checked (ULTIMO, RARE, FREQ), the load cases of the "casi" row before it, and whether shear is checked (TRAS).</summary>
    internal class Check
    {
        public string State;
        public List<int> Cases;
        public bool Shear;
    }

    /// <summary>An element of the structure: its check points, each with the section that reinforces it.</summary>
    internal class Element
    {
        public int Id;
        public List<KeyValuePair<int, string>> Points = new List<KeyValuePair<int, string>>();
    }

    public static class Program
    {
        private const string NotComputed = "not computed (caver stand-in)";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static int Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "cvr";
            string actionFile = prefix + ".act";
            string reportFile = prefix + ".ces";
            string code = string.Empty;
            double[] material = { 0, 0 };
            double? gammaC = null, gammaS = null;
            var sections = new List<Section>();
            var domains = new List<string>();
            var elements = new List<Element>();
            var included = new List<Element>();
            int[] points = { 1, 1 };
            var cases = new List<int>();
            var checks = new List<Check>();

            foreach (string line in File.ReadAllLines(prefix + ".cin"))
            {
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0 || t[0].StartsWith("*"))
                {
                    continue;
                }
                Section last = sections.LastOrDefault();
                switch (t[0].ToLowerInvariant())
                {
                    case "acti": actionFile = t[1]; break;
                    case "este": reportFile = t[1]; break;
                    case "materiale": material = new[] { Number(t[4]), Number(t[5]) }; break;
                    case "sezione": sections.Add(new Section { Name = t[1], Fc = material[0], Fy = material[1] }); break;
                    case "rettangoli": Rectangles(last, t.Skip(1).Select(Number).ToArray()); break;
                    case "cerchio":
                        for (int i = 0; i < 36; i++)
                        {
                            last.Outline.Add(Polar(Number(t[1]), i * 10.0));
                        }
                        break;
                    case "strato":
                        int n = (int)Number(t[5]);
                        for (int i = 0; i < n; i++)
                        {
                            double f = n > 1 ? (double)i / (n - 1) : 0;
                            last.Bars.Add(Bar(Number(t[1]) + f * (Number(t[3]) - Number(t[1])), Number(t[2]) + f * (Number(t[4]) - Number(t[2])), Number(t[6])));
                        }
                        break;
                    case "arco":
                        int nArc = (int)Number(t[2]);
                        for (int i = 0; i < nArc; i++)
                        {
                            double[] p = Polar(Number(t[1]), 360.0 * i / nArc);
                            last.Bars.Add(Bar(p[0], p[1], Number(t[3])));
                        }
                        break;
                    case "barre": last.Bars.Add(Bar(Number(t[1]), Number(t[2]), Number(t[3]))); break;
                    case "aree": last.Bars.Add(new[] { Number(t[1]), Number(t[2]), Number(t[3]) / 100 }); break;
                    case "archivio": code = t[1].ToLowerInvariant() == "domini" && t.Length > 2 ? t[2] : code; break;
                    case "calcola": domains.Add(t[1]); break;
                    case "includi":
                        included = Range(t[1]).Select(id => elements.FirstOrDefault(e => e.Id == id) ?? Add(elements, id)).ToList();
                        break;
                    case "sezioni": points = new[] { int.Parse(t[1], Inv), int.Parse(t[t.Length - 1], Inv) }; break;
                    case "arma":
                        foreach (Element e in included)
                        {
                            for (int p = points[0]; p <= points[1]; p++)
                            {
                                e.Points.Add(new KeyValuePair<int, string>(p, t[1]));
                            }
                        }
                        break;
                    case "gamma": gammaC = Number(t[1]); gammaS = Number(t[2]); break;
                    case "casi": cases = t.Skip(1).Select(c => int.Parse(c, Inv)).ToList(); break;
                    case "verifiche":
                        checks.Add(new Check { State = t.Length > 2 ? t[2] : string.Empty, Cases = cases, Shear = t.Contains("TRAS") });
                        break;
                }
            }

            // The action file: per element an ELEM row (element id, load case), then a row per point with the
            // actions and, for walers, the point's x/l.
            var loadCases = new Dictionary<int, List<int>>();
            var positions = new Dictionary<string, double>();
            int element = 0;
            foreach (string line in File.Exists(actionFile) ? File.ReadAllLines(actionFile) : new string[0])
            {
                string[] t = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length >= 3 && t[0] == "ELEM")
                {
                    element = int.Parse(t[1], Inv);
                    if (!loadCases.ContainsKey(element))
                    {
                        loadCases[element] = new List<int>();
                    }
                    if (!loadCases[element].Contains(int.Parse(t[2], Inv)))
                    {
                        loadCases[element].Add(int.Parse(t[2], Inv));
                    }
                }
                else if (t.Length >= 8 && !t[0].StartsWith("*"))
                {
                    positions[element + " " + t[0]] = Number(t[7]);
                }
            }

            var result = new XElement("caver", checks.Select(c => new XElement("check", elements.Select(e =>
                new XElement("element", new XAttribute("name", e.Id), e.Points.Select(p =>
                    new XElement("section", new XAttribute("type", "M"),
                        new XElement("number", p.Key),
                        new XElement("position", positions.TryGetValue(e.Id + " " + p.Key, out double x) ? x : (p.Key == 1 ? 0 : 1)),
                        new XElement("reinforcement", new XAttribute("name", p.Value)),
                        (loadCases.TryGetValue(e.Id, out List<int> l) ? l : new List<int>()).Where(c.Cases.Contains).Select(lc => LoadCase(lc, c)))))))));
            Save(result, "tapxml");

            var domainResult = new XElement("caver", domains.Select(name => sections.FirstOrDefault(s => s.Name == name)).Where(s => s != null).Select(s =>
                new XElement("domain", new XAttribute("name", s.Name.PadRight(8)), new XAttribute("code", code),
                    new XElement("section_points", new XAttribute("lenght_unit", "cm"), s.Outline.Select(p =>
                        new XElement("section_point", new XElement("X", Text(p[0])), new XElement("Y", Text(p[1]))))),
                    new XElement("section_rebars", new XAttribute("lenght_unit", "cm"), s.Bars.Select(b =>
                        new XElement("rebar", new XElement("X", Text(b[0])), new XElement("Y", Text(b[1])), new XElement("area", Text(b[2]))))),
                    new XElement("material", new XAttribute("lenght_unit", "mm"), new XAttribute("force_unit", "N"),
                        new XElement("fc", Text(s.Fc)), new XElement("fy", Text(s.Fy)),
                        gammaC.HasValue ? new XElement("gammac", Text(gammaC.Value)) : null,
                        gammaS.HasValue ? new XElement("gammas", Text(gammaS.Value)) : null),
                    new XElement("domain_points", new XAttribute("lenght_unit", "m"), new XAttribute("force_unit", "kN"),
                        new XElement("domain_point", new XElement("axial", "0"), new XElement("bending", "0"))))));
            Save(domainResult, "domxml");

            var report = new StringBuilder();
            report.AppendLine("caver stand-in: no verification is computed; every capacity, ratio and stress below is zero.");
            foreach (Check c in checks)
            {
                report.AppendLine();
                report.AppendLine("CHECK " + c.State + "   load cases " + string.Join(" ", c.Cases));
                foreach (Element e in elements)
                {
                    report.AppendLine("  element " + e.Id + ": " + string.Join(", ", e.Points.Select(p => "point " + p.Key + " section " + p.Value)) + "   ratio 0");
                }
            }
            File.WriteAllText(reportFile, report.ToString(), new UTF8Encoding(false));
            return 0;
        }

        private static XElement LoadCase(int number, Check check)
        {
            return new XElement("load_case", new XAttribute("number", number),
                new XElement("capacity", new XAttribute("check", check.State), new XAttribute("section_type", "concrete only"),
                    new XElement("My", 0), new XElement("Mz", 0), new XElement("dir_2", 0), new XElement("dir_3", 0), new XElement("torsion", 0)),
                new XElement("ratio_moment", new XAttribute("check", check.State),
                    new[] { "saf_concrete", "saf_rebar", "axial", "bending2", "shear3", "saf", "stirrups_area_dir_2_for_shear_and_torsion",
                        "stirrups_area_dir_3_for_shear_and_torsion", "rebar_area_required_for_torsion", "crack_width" }.Select(n => new XElement(n, 0))),
                check.Shear ? new XElement("ratio_shear", new XAttribute("check", check.State),
                    new XElement("shear_dir_2", 0), new XElement("shear_dir_3", 0), new XElement("torsion", 0)) : null,
                new XElement("report", new XElement("saf", NotComputed), new XElement("crack", NotComputed), new XElement("shear", NotComputed)));
        }

        /// <summary>Rectangles b h [b h ...] stacked from y = 0 up, each centred on x = 0: the outline goes up the right side and down the left.</summary>
        private static void Rectangles(Section section, double[] sizes)
        {
            var right = new List<double[]>();
            double y = 0;
            for (int i = 0; i + 1 < sizes.Length; i += 2)
            {
                right.Add(new[] { sizes[i] / 2, y });
                y += sizes[i + 1];
                right.Add(new[] { sizes[i] / 2, y });
            }
            section.Outline.AddRange(right);
            section.Outline.AddRange(right.AsEnumerable().Reverse().Select(p => new[] { -p[0], p[1] }));
        }

        /// <summary>A bar at x, y (cm) of diameter phi (mm): its area in cm2.</summary>
        private static double[] Bar(double x, double y, double phi)
        {
            return new[] { x, y, Math.PI * Math.Pow(phi / 10, 2) / 4 };
        }

        private static double[] Polar(double radius, double degrees)
        {
            return new[] { radius * Math.Cos(degrees * Math.PI / 180), radius * Math.Sin(degrees * Math.PI / 180) };
        }

        /// <summary>"12" or "[3-8]".</summary>
        private static IEnumerable<int> Range(string text)
        {
            string[] ends = text.Trim('[', ']').Split('-');
            int first = int.Parse(ends[0], Inv);
            return Enumerable.Range(first, int.Parse(ends[ends.Length - 1], Inv) - first + 1);
        }

        private static Element Add(List<Element> elements, int id)
        {
            var element = new Element { Id = id };
            elements.Add(element);
            return element;
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, Inv);
        }

        private static string Text(double value)
        {
            return value.ToString("R", Inv);
        }

        private static void Save(XElement root, string fileName)
        {
            using (var writer = new StreamWriter(fileName, false, new UTF8Encoding(false)))
            {
                new XDocument(new XDeclaration("1.0", "utf-8", null), root).Save(writer);
            }
        }
    }
}
