/* Stand-in for FortranSubs.dll, the native routines of ParatieSlabResultService and ThrustCoeffViewModel.
   EFWINK is the real work: the internal forces of a beam on a Winkler foundation loaded at its two ends, by the
   closed-form solution. WBUTEE, BSOUBRA and KPG_MIN stand in for the maker's Caquot-Kerisel tables and for the
   mechanism searches of Soubra and of Chen-Liu, which are not here: WBUTEE gives Coulomb's passive coefficient and
   BSOUBRA and KPG_MIN the Mononobe-Okabe passive coefficient, from the same angles and seismic coefficients.
   Every argument comes by reference, Fortran style. */
#include <math.h>
#include "StandIn.h"

#define DEG (3.14159265358979323846 / 180.0)

/* Passive coefficient of Mononobe-Okabe (Coulomb's when theta = 0): phi, wall friction delta, slope beta, wall
   angle alpha from the vertical and seismic angle theta, in radians. -1 when the wedge has no real solution. */
static double passive(double phi, double delta, double beta, double alpha, double theta)
{
    double c = cos(delta - alpha + theta);
    double r = sin(phi + delta) * sin(phi + beta - theta) / (c * cos(beta - alpha));
    if (phi <= 0 || !(r >= 0 && r < 1))
        return -1;
    double s = 1 - sqrt(r);
    double n = cos(phi + alpha - theta);
    return n * n / (cos(theta) * cos(alpha) * cos(alpha) * c * s * s);
}

/* Kp after Caquot-Kerisel; delta_on_phi is -delta/phi (passive side), beta_on_phi is beta/phi, phi in degrees. */
EXPORT void WBUTEE(double *delta_on_phi, double *beta_on_phi, double *phi_deg, int *method, double *kp, int *ierr)
{
    double phi = *phi_deg * DEG;
    (void)method;
    *kp = passive(phi, -*delta_on_phi * phi, *beta_on_phi * phi, 0, 0);
    *ierr = *kp > 0 ? 0 : 1;
}

/* Seismic Kp after Soubra (2000): angles in radians, effah = kh / (1 + kv), vertical wall. */
EXPORT double BSOUBRA(double *phi, double *effah, double *delta, double *beta)
{
    return passive(*phi, *delta, *beta, 0, atan(*effah));
}

/* Seismic Kp after Chen-Liu: wall angle alfa from the horizontal and phi in degrees, beta and delta as fractions
   of phi, kh, rk = kv / kh. The last three (lambda, rho, psi, in the order the caller passes them) set the
   mechanism search, which this stand-in does not make. */
EXPORT double KPG_MIN(double *alfa_grad, double *phi_grad, double *betaphi, double *deltaphi, double *kh, double *rk,
                      double *lambda, double *rho_grad_npg, double *psi_grad_npg)
{
    double phi = *phi_grad * DEG;
    (void)lambda; (void)rho_grad_npg; (void)psi_grad_npg;
    return passive(phi, *deltaphi * phi, *betaphi * phi, (90 - *alfa_grad) * DEG, atan(*kh / (1 + *rk * *kh)));
}

/* Moment and its slope (the shear) at x of the four solutions of M'''' + 4 lam^4 M = 0 that decay away from
   either end of a span xl: e^-a cos a, e^-a sin a with a = lam x, and the same with a = lam (xl - x). */
static void basis(double lam, double x, double xl, double m[4], double v[4])
{
    double a = lam * x, b = lam * (xl - x);
    m[0] = exp(-a) * cos(a); m[1] = exp(-a) * sin(a);
    m[2] = exp(-b) * cos(b); m[3] = exp(-b) * sin(b);
    v[0] = -lam * (m[0] + m[1]); v[1] = lam * (m[0] - m[1]);
    v[2] = lam * (m[2] + m[3]); v[3] = -lam * (m[2] - m[3]);
}

/* Beam of span xl and stiffness ej on springs wink, loaded by its end forces: ef holds 8 components per section
   (3 shear, 5 moment), sections at xpos[k] * xl; the shear and moment of blocks 0 (x = 0) and 1 (x = xl) come in.
   Shear is the slope of the moment and the springs make M'''' = -(wink / ej) M, so M is the combination of the
   four solutions that meets the four end values. Components 3 and 5 of every block go out; icomp is the one the
   caller reads. */
EXPORT void EFWINK(int *icomp, double *ef, double *xpos, int *nsez, double *xl, double *wink, double *ej)
{
    double lam = pow(*wink / (4 * *ej), 0.25), a[4][5], m[4], v[4], c[4];
    (void)icomp;
    for (int r = 0; r < 4; r++)
    {
        basis(lam, r < 2 ? 0 : *xl, *xl, m, v);
        for (int j = 0; j < 4; j++)
            a[r][j] = r % 2 ? v[j] : m[j];
        a[r][4] = ef[(r / 2) * 8 + (r % 2 ? 2 : 4)];
    }
    for (int k = 0; k < 4; k++) /* Gauss elimination with partial pivoting */
    {
        int p = k;
        for (int r = k + 1; r < 4; r++)
            if (fabs(a[r][k]) > fabs(a[p][k])) p = r;
        for (int j = 0; j < 5; j++) { double t = a[k][j]; a[k][j] = a[p][j]; a[p][j] = t; }
        for (int r = k + 1; r < 4; r++)
            for (int j = 4; j >= k; j--) a[r][j] -= a[r][k] / a[k][k] * a[k][j];
    }
    for (int k = 3; k >= 0; k--)
    {
        c[k] = a[k][4];
        for (int j = k + 1; j < 4; j++) c[k] -= a[k][j] * c[j];
        c[k] /= a[k][k];
    }
    for (int s = 0; s < *nsez; s++)
    {
        basis(lam, xpos[s] * *xl, *xl, m, v);
        ef[8 * s + 2] = c[0] * v[0] + c[1] * v[1] + c[2] * v[2] + c[3] * v[3];
        ef[8 * s + 4] = c[0] * m[0] + c[1] * m[1] + c[2] * m[2] + c[3] * m[3];
    }
}
