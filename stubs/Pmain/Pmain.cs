// Stand-in for Pmain.exe, the solver of the wall analysis (ParatieAnalysisEngine, ParatiePlus's seismic pushover), which is
// not on these machines. A plain program that computes nothing of the analysis. Started in the job folder as
// "Pmain ParatiePlus <password> > tempjb1" (no shell: ">" and the file name arrive as arguments, and its messages go to
// that file; the password is not read), it reads the wgen stand-in's ParatiePlus.inp and writes ParatiePlus.dtb (the
// input's records and, for each step, a solution record: no iteration, converged, every value zero), the listing
// ParatiePlus.out, and ParatiePlus.dout, each step's wall nodes with zero displacements, which the seismic pushover reads.
// An input it can't read gives ParatiePlus.pmainerr with the reason.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Pmain
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string job = args.Length > 0 ? args[0] : "ParatiePlus";
            int redirect = Array.IndexOf(args, ">");
            TextWriter log = redirect >= 0 && redirect + 1 < args.Length ? new StreamWriter(args[redirect + 1]) : Console.Out;
            try
            {
                string[] input = File.ReadAllLines(job + ".inp");
                var records = input.Where(line => !line.StartsWith("*")).Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(r => r.Length > 0).ToList();
                var steps = records.Where(r => r[0] == "STEP" && r.Length > 2).ToList();
                if (steps.Count == 0 || !records.Any(r => r[0] == "WALL"))
                    throw new InvalidDataException(job + ".inp holds no WALL or no STEP");
                log.WriteLine("Pmain stand-in: " + steps.Count + " steps of " + job + ", nothing computed");
                File.WriteAllLines(job + ".dtb", input.Concat(steps.Select(s => "SOLUTION " + s[1] + " 0 YES")));
                File.WriteAllLines(job + ".out", Listing(job, records));
                File.WriteAllLines(job + ".dout", Displacements(records, steps));
                return 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException)
            {
                File.WriteAllText(job + ".pmainerr", e.Message + Environment.NewLine);
                return 1;
            }
            finally
            {
                log.Flush();
                if (log != Console.Out)
                    log.Dispose();
            }
        }

        /// <summary>Each step: a header of four fields, then one line per wall node (left wall first): number, wall Y, elevation, displacements.</summary>
        private static IEnumerable<string> Displacements(List<string[]> records, List<string[]> steps)
        {
            var wallY = records.Where(r => r[0] == "WALL").ToDictionary(r => r[1], r => r[2]);
            var nodes = records.Where(r => r[0] == "NODE").ToList();
            foreach (var step in steps)
            {
                yield return "STEP " + step[1] + " NODES " + nodes.Count;
                for (int i = 0; i < nodes.Count; i++)
                    yield return (i + 1) + " " + wallY[nodes[i][1]] + " " + nodes[i][2] + " 0 0";
            }
        }

        private static IEnumerable<string> Listing(string job, List<string[]> records)
        {
            yield return job + ".out: listing of the Pmain stand-in. No analysis is computed: every displacement, pressure and force is zero.";
            foreach (var r in records)
            {
                switch (r[0])
                {
                    case "UNIT":
                        yield return "Units: " + string.Join(" ", r.Skip(1));
                        break;
                    case "WALL":
                        var nodes = records.Where(n => n[0] == "NODE" && n[1] == r[1]).ToList();
                        yield return "WALL " + r[1] + " at Y " + r[2] + ": " + nodes.Count + " nodes from " + nodes.First()[2] + " to " + nodes.Last()[2];
                        break;
                    case "ELEMENT":
                        yield return r[1] + " " + r[2] + (r[3] == "-" ? " between the walls" : " on " + r[3]) + (r[4] == r[5] ? " at " + r[4] : " from " + r[4] + " to " + r[5]);
                        break;
                    case "STEP":
                        yield return "STEP " + r[1] + " " + r[2] + ": active " + (r.Length > 3 ? string.Join(" ", r.Skip(3)) : "none") + "; converged, no iteration";
                        break;
                }
            }
        }
    }
}
