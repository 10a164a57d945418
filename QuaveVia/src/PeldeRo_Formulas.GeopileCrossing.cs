/*
 * Tests whether a geopile's vertical line meets a slice's base segment, and looks up a stepwise
 * value by elevation. Crossingbase uses Crossingzeta to get the base elevation at the pile's X,
 * then accepts it only between the pile's bottom and top elevations. getMyAtZ scans the zMy
 * breakpoints and returns the matching bMy value.
 */
using System;
using System.Runtime.InteropServices.ObjectiveC;
using System.Windows;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using Clipper2Lib;  
using index = System.UInt32;

namespace QuaveVia
{
    public partial class PeldeRo_Formulas
    {
        static bool Crossingbase(Geopile p, SliceProperties s)
        {
            bool crossed = false;
            // Only segments whose end X exceeds their start X are tested, so zero or negative
            // widths are never crossed.
            double pieceX = s.X_Final_CS.Value.Value - s.X_Initial_CS.Value.Value;
            if (pieceX > 0) // non-vertical segment
            {
                double Pointz = Crossingzeta(p, s);
                crossed = Pointz >= p.BottomElevation.Value.Value && Pointz <= (double)p.TopElevation;
            }
            return crossed;
        }

        static double Crossingzeta(Geopile p, SliceProperties s)
        {
            double Pointz;
            double pieceZ = s.Z_Final_CS.Value.Value - s.Z_Initial_CS.Value.Value;
            double pieceX = s.X_Final_CS.Value.Value - s.X_Initial_CS.Value.Value;
            if (pieceX > 0) // non-vertical segment
            {
                // Linear interpolation: start (0,10), end (4,6) and pile X 1 give 10 + (-4)(1)/4 =
                // 9.
                Pointz = s.Z_Initial_CS.Value.Value + pieceZ * (p.X.Value.Value - s.X_Initial_CS.Value.Value) / pieceX;
            }
            else // vertical segment
            {
                Pointz = (s.Z_Final_CS.Value.Value + s.Z_Initial_CS.Value.Value) / 2;
            }
            return Pointz;
        }

        static double getMyAtZ(double z, double[] zMy, double[] bMy, int nMy, double My)
        {
            double res = 0.0;
            double max = float.MaxValue;
            if (nMy == 0) res = My; else
            {
                if (zMy[0] <= z) res = bMy[0] == 0.0 ? 0.0 : bMy[0];
                for (int i = 1; i < nMy; i++)
                {
                    if (zMy[i] == z)
                    {
                        res = bMy[i];
                        break;
                    }
                    // This reads zMy as descending: for z=7 over {10,5,0}, the scan stops at 5 and
                    // returns bMy[0].
                    if (zMy[i] < z)
                    {
                        res = bMy[i - 1];
                        break;
                    }
                }
            }
            // A zero result becomes float.MaxValue; this includes z below every breakpoint and a
            // zero My.
            if (res == 0.0) return max;
            return res;
        }
    }
}
