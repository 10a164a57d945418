/*
 * Holds summary values for one Wall. These are the minimum and maximum of two values, each with a
 * z field and a string. A second set of the same values uses the slave prefix. It also holds left
 * and right kp ratios, each with a string.
 */
using ParatiePlusModel.Model.ModelObject;
using System;

namespace ParatiePlus.TransferObject.Results
{
    public class OverallWallResultSummary
    {
        public double ydmin { get; set; }
        public double zydmin { get; set; }

        public string Sdmin { get; set; }

        public double ydmax { get; set; }
        public double zydmax { get; set; }

        public string Sdmax { get; set; }

        public double zdmin { get; set; }
        public double zzdmin { get; set; }

        public string Szdmin { get; set; }


        public double zdmax { get; set; }
        public double zzdmax { get; set; }

        public string Szdmax { get; set; }

        public double slaveydmin { get; set; }
        public double slavezydmin { get; set; }

        public string Sslavedmin { get; set; }


        public double slaveydmax { get; set; }
        public double slavezydmax { get; set; }

        public string Sslavedmax { get; set; }

        public double slavezdmin { get; set; }
        public double slavezzdmin { get; set; }

        public string Sslavezdmin { get; set; }


        public double slavezdmax { get; set; }
        public double slavezzdmax { get; set; }

        public string Sslavezdmax { get; set; }

        public double leftkpratio { get; set; }

        public string Sleftkpratio { get; set; }
        
        public double rightkpratio { get; set; }

        public string Srightkpratio { get; set; }

        public Wall wall { get; set; }

        public OverallWallResultSummary()
        {
            // The sign is the reverse of the element summaries: +10^33 here, so each minimum
            // starts at +10^33 and each maximum at -10^33.
            double raiseToInfinity = Math.Pow(10, 33);
            this.wall = null;
            this.ydmin = raiseToInfinity;
            this.ydmax = -raiseToInfinity;
            this.zdmin = raiseToInfinity;
            this.zdmax = -raiseToInfinity;
            // The kp ratios start at 0, and their strings are left null.
            this.leftkpratio = 0;
            this.rightkpratio = 0;
            
            this.slaveydmin = raiseToInfinity;
            this.slaveydmax = -raiseToInfinity;
            this.slavezdmin = raiseToInfinity;
            this.slavezdmax = -raiseToInfinity;

            this.Sdmin = string.Empty;
            this.Sdmax = string.Empty;
            this.Sslavedmin = string.Empty;
            this.Sslavedmax = string.Empty;
            this.Szdmin = string.Empty;
            this.Szdmax = string.Empty;
            this.Sslavezdmin = string.Empty;
            this.Sslavezdmax = string.Empty;
        }
    }
}
