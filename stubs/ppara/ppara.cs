// Stand-in for ppara.exe, the post-processor of the wall analysis (ParatieAnalysisEngine), which is not on these
// machines. A plain program that computes nothing of the analysis. Started in the job folder as "ppara ParatiePlus
// export", it reads the Pmain stand-in's ParatiePlus.dtb and writes ParatiePlus.results.xml and ParatiePlus.jou.xml in the
// layout that ParatieAnalysis's Postpara and Journal classes read: for each step the nodes of each wall (keyword 1), of each soil
// side (15) and of each beam and combined wall active in it (12, 19); over all steps the thrusts of each soil side (501)
// and the forces of each support in the steps where it is active (wire 16, cela 17, elpl 13, trus 11, slab 18, cslip 20);
// one journal entry per step with Pmain's outcome. Every value only the solver computes is zero.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Ppara
{
    internal static class Program
    {
        private const string AllSteps = "ALL STEPS INCLUDED";

        private static int Main(string[] args)
        {
            string job = args.Length > 0 ? args[0] : "ParatiePlus";
            List<string[]> records;
            try
            {
                records = File.ReadAllLines(job + ".dtb").Where(line => !line.StartsWith("*"))
                    .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(r => r.Length > 0).ToList();
            }
            catch (IOException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
            string[] unit = records.FirstOrDefault(r => r[0] == "UNIT") ?? new[] { "UNIT" };
            string l = unit.Length > 1 ? unit[1] : string.Empty, f = unit.Length > 2 ? unit[2] : string.Empty;
            string len = l, fpl = f + "/" + l, mom = f + "*" + l + "/" + l, prs = f + "/" + l + "^2", stf = f + "/" + l + "^3";
            var nodes = records.Where(r => r[0] == "NODE").ToList();
            var elements = records.Where(r => r[0] == "ELEMENT").ToList();
            var steps = records.Where(r => r[0] == "STEP").ToList();
            var solutions = records.Where(r => r[0] == "SOLUTION").ToDictionary(r => r[1]);

            // The wall's nodes from the top down, between two elevations.
            List<string> NodesOf(string wall, double low = double.MinValue, double high = double.MaxValue) =>
                nodes.Where(n => n[1] == wall && Z(n[2]) >= low - 1e-6 && Z(n[2]) <= high + 1e-6).Select(n => n[2]).ToList();
            IEnumerable<string[]> Of(string kind) => elements.Where(e => e[1] == kind);
            IEnumerable<string> Label(Func<string[], bool> keep) => steps.Where(keep).Select(s => "STEP " + s[1]);

            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var x = XmlWriter.Create(job + ".results.xml", settings))
            {
                x.WriteStartElement("postpara");
                x.WriteStartElement("output_data");
                foreach (var step in steps)
                {
                    string stage = "STEP " + step[1];
                    var active = step.Skip(3).ToList();
                    foreach (var wall in records.Where(r => r[0] == "WALL"))
                        Set(x, "1", "wall displacements", stage, wall[1], wall[1], new[] { "z", len, "ydispl", len, "zdispl", len }, stage, NodesOf(wall[1]));
                    foreach (var e in Of("SOIL"))
                        Set(x, "15", "soil results", stage, e[3], e[2], new[] { "z", len, "force", fpl, "edispl", len, "sigma-v", prs, "sigma-h", prs,
                            "state", "-", "ka", "-", "kp", "-", "cohesion", prs, "pore", prs, "gradient", "-", "ustar", prs, "peq", prs, "su-a", prs,
                            "su-p", prs, "adhesion", prs, "appcohea", prs, "appcohep", prs, "z-tau", prs, "evc", prs, "eur", prs, "winkvc", stf,
                            "winkur", stf, "eu", prs, "winku", stf }, stage, NodesOf(e[3], Z(e[4]), Z(e[5])));
                    foreach (var e in Of("BEAM").Where(e => active.Contains(e[2])))
                        Set(x, "12", "beam actions", stage, e[3], e[2], new[] { "z", len, "moment", mom, "shear", fpl, "hoop", fpl, "axial", fpl },
                            stage, NodesOf(e[3], Z(e[4]), Z(e[5])));
                    foreach (var e in Of("CWALL").Where(e => active.Contains(e[2])))
                        Set(x, "19", "combined wall actions", stage, e[3], e[2], new[] { "z", len, "one_leg_moment", mom, "one_leg_shear", fpl,
                            "axial_left_leg", fpl, "axial_right_leg", fpl, "cwall_moment", mom, "joint_unit_shear_force", fpl,
                            "joint_plastic_deformation", len }, stage, NodesOf(e[3], Z(e[4]), Z(e[5])));
                }
                foreach (var e in Of("SOIL"))
                    Set(x, "501", "thrust summary", AllSteps, e[3], e[2], new[] { "true_effective_thrust", fpl, "pore_pressure_thrust", fpl,
                        "true_total_thrust", fpl, "minimum_allowable_thrust", fpl, "maximum_allowable_thrust", fpl }, null, Label(s => true));
                var supports = new[] { ("WIRE", "16", new[] { "force", fpl }), ("CELA", "17", new[] { "force", fpl, "moment", mom }),
                    ("ELPL", "13", new[] { "force", fpl }), ("TRUS", "11", new[] { "force", fpl }), ("CSLIP", "20", new[] { "force", fpl }),
                    ("SLAB", "18", new[] { "shear-a", fpl, "shear-b", fpl, "moment-a", mom, "moment-b", mom, "axial", fpl, "surcharge", prs,
                        "xq1", len, "xq2", len, "q1", prs, "q2", prs, "elevation", len }) };
                foreach (var (kind, keyword, items) in supports)
                    foreach (var e in Of(kind))
                        Set(x, keyword, kind.ToLowerInvariant() + " forces", AllSteps, e[3] == "-" ? null : e[3], e[2], items, null, Label(s => s.Skip(3).Contains(e[2])));
                x.WriteEndElement();
                x.WriteEndElement();
            }

            using (var x = XmlWriter.Create(job + ".jou.xml", settings))
            {
                x.WriteStartElement("paratie");
                x.WriteStartElement("iteration_table");
                foreach (var step in steps)
                {
                    var solution = solutions.TryGetValue(step[1], out var s) ? s : new[] { "SOLUTION", step[1], "0", "NO" };
                    x.WriteStartElement("entry");
                    x.WriteElementString("step", "STEP " + step[1]);
                    x.WriteElementString("iterations", solution[2]);
                    x.WriteElementString("convergence", solution[3]);
                    x.WriteEndElement();
                }
                x.WriteEndElement();
                x.WriteEndElement();
            }
            return 0;
        }

        /// <summary>
        /// One result set: its header, the unit of each item (pairs of item and unit, in the readers' element order), and one
        /// entry per row. A row is an elevation of the given step (step is set), else a step of an all-steps set.
        /// </summary>
        private static void Set(XmlWriter x, string keyword, string content, string stage, string wall, string group, string[] items, string step, IEnumerable<string> rows)
        {
            x.WriteStartElement("result_set");
            x.WriteStartElement("info");
            x.WriteElementString("content", content);
            x.WriteElementString("keyword", keyword);
            x.WriteElementString("stage", stage);
            if (wall != null)
                x.WriteElementString("wall", wall);
            x.WriteElementString("group", group);
            x.WriteStartElement("result_record_content");
            for (int i = 0; i < items.Length; i += 2)
            {
                x.WriteStartElement("entry");
                x.WriteElementString("item", items[i]);
                x.WriteElementString("unit", items[i + 1]);
                x.WriteEndElement();
            }
            x.WriteEndElement();
            x.WriteEndElement();
            x.WriteStartElement("result_body");
            foreach (string row in rows)
            {
                x.WriteStartElement("entry");
                x.WriteElementString("step", step ?? row);
                for (int i = 0; i < items.Length; i += 2)
                    if (items[i] != "elevation")
                        x.WriteElementString(items[i], items[i] == "z" ? row : items[i] == "state" ? "V-C" : "0");
                x.WriteEndElement();
            }
            x.WriteEndElement();
            x.WriteEndElement();
        }

        private static double Z(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
