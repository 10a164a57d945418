/* Stand-in for polimipiles.dll (QuaveVia, cdecl), the solver of the failure mechanisms of a pile crossing a
   slip surface, which is not here. It computes no mechanism: no warning code, zero resistance (acting at the
   slip surface's elevation), no anchor force, no plastic hinge, zero shear, moment and soil reaction along the
   pile, an empty mechanism text. */
#include "StandIn.h"

EXPORT void polimipilesChecks(double Zsomm, double Hs, double L, double My_un, double *zMy, double *bMy, double nMy,
                              double n, double *zz, double *fp_monte, double *fa_monte, double *fp_valle,
                              double *fa_valle, double *Zt, double *Ty_un, double nT, double toll, int nMax_it,
                              int *check, int *Messaggio, double *Ty_min, double *My_min)
{
    *check = 1;
    for (int i = 0; i < 8; i++) Messaggio[i] = 0;
    for (int i = 0; i < (int)nT; i++) Ty_min[i] = 0;
    *My_min = 0;
}

EXPORT void polimipiles(double Zsomm, double Hs, double L, double My_un, double *zMy, double *bMy, double nMy,
                        double Zmecc, double n, double *zz, double *fp_monte, double *fa_monte, double *fp_valle,
                        double *fa_valle, double *f0_monte, double *Zt, double *Ty_un, double nT, double toll,
                        int nMax_it, double *A, double *ZA, double *T0, double *Z_Z, int *nZ_Z, double *ZCp, int *nCp,
                        double *vpile, double *mpile, double *ppile, int *npts, char *meccanismo_finale,
                        int meccanismo_finale_MAX_LENGTH, int *Message, int enable26)
{
    *A = 0;
    *ZA = Zmecc;
    for (int i = 0; i < (int)nT; i++) T0[i] = 0;
    *nZ_Z = 0;
    *nCp = 0;
    if (*npts > (int)n) *npts = (int)n;
    for (int i = 0; i < *npts; i++) vpile[i] = mpile[i] = ppile[i] = 0;
    meccanismo_finale[0] = 0;
    Message[0] = Message[1] = 0;
}
