/*
 * Holds summary values for one WallElement. Each quantity has a value, a z field and a string
 * field. The quantities are bending, shear, a third value and several ratio maxima, including
 * crack and concrete or rebar safety values. The constructor sets every value field to -10^33 and
 * every string field to empty.
 */
using ParatiePlusModel.Model.ModelObject;
using System;

namespace ParatiePlus.TransferObject.Results
{
    public class OverallWallElementResultSummary
    {        
        public double bmax { get; set; }
        public double zbmax { get; set; }
        public string Sbmax { get; set; }

        public double vmax { get; set; }
        public double zvmax { get; set; }

        public string Svmax { get; set; }

        public double hmax { get; set; }
        public double zhmax { get; set; }

        public string Shmax { get; set; }

        public double caver_bmax { get; set; }
        public double zcaver_bmax { get; set; }
        public string Scaver_bmax { get; set; }


        public double caver_vmax { get; set; }
        public double zcaver_vmax { get; set; }
        public string Scaver_vmax { get; set; }

        public double caver_crackmax { get; set; }
        public double zcaver_crackmax { get; set; }
        public string Scaver_crackmax { get; set; }

        public double caver_safetyconcrete_max { get; set; }
        public double zcaver_safetyconcrete_max { get; set; }
        public string Scaver_safetyconcrete_max { get; set; }

        public double caver_safetyrebar_max { get; set; }
        public double zcaver_safetyrebar_max { get; set; }
        public string Scaver_safetyrebar_max { get; set; }

        public double stw_bmax { get; set; }
        public double zstw_bmax { get; set; }
        public string Sstw_bmax { get; set; }

        public double stw_vmax { get; set; }
        public double zstw_vmax { get; set; }
        public string Sstw_vmax { get; set; }
        
        public WallElement element;

        public OverallWallElementResultSummary()
        {
            // The z fields are not assigned here, so they stay at 0 until values are recorded.
            double raiseToInfinity = -Math.Pow(10, 33);
            this.bmax = raiseToInfinity;
            this.vmax = raiseToInfinity;
            this.hmax = raiseToInfinity;
            this.caver_bmax = raiseToInfinity;
            this.caver_vmax = raiseToInfinity;
            this.caver_crackmax = raiseToInfinity;
            this.caver_safetyconcrete_max = raiseToInfinity;
            this.caver_safetyrebar_max = raiseToInfinity;
            this.stw_bmax = raiseToInfinity;
            this.stw_vmax = raiseToInfinity;

            this.Sbmax = string.Empty;
            this.Svmax = string.Empty;
            this.Shmax = string.Empty;
            this.Scaver_bmax = string.Empty;
            this.Scaver_vmax = string.Empty;
            this.Scaver_crackmax = string.Empty;
            this.Scaver_safetyconcrete_max = string.Empty;
            this.Scaver_safetyrebar_max = string.Empty;
            this.Sstw_bmax = string.Empty;
            this.Sstw_vmax = string.Empty;
        }
    }
}
