/* Stand-in for the seepage post-processor xgraph.dll, which is not here. It computes nothing of the seepage:
   GETISOCURVE reads <job>.fls, which the stand-in solver xfinest writes (its nodes with their total pressure, excess
   pressure and nodal flow, then the isocurves and the flow arrows), and the other calls hand out what it read; the
   stand-in solver solves nothing, so those values are zero and there are no isocurves or arrows. The element
   searches (a well point's element, a pressure at a point or along a line) are done for real on the mesh they are
   given: linear shape functions, quadratic on a triangle with midside nodes. An error is written to
   xgraph_dll_error.txt in the current folder, where seep looks for it. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include "StandIn.h"

static int nel = 4, countId;
static int nnode;
static float *total, *excess, *flow;
static int niso;
static float *isoValue, *isoY, *isoZ;
static int *isoStart; /* curve i (1-based) holds the points isoStart[i-1] .. isoStart[i]-1 */
static int narrow;
static float *arrow;  /* y, z, qy, qz an arrow */

static void error(const char *text, const char *file)
{
    FILE *f = fopen("xgraph_dll_error.txt", "w");
    if (f)
    {
        fprintf(f, text, file);
        fclose(f);
    }
}

EXPORT void SETNEL(int u)
{
    nel = u;
}

EXPORT void SET_COUNTID(int id)
{
    countId = id;
}

EXPORT void ISO_CLEAR(void)
{
    free(isoValue);
    free(isoY);
    free(isoZ);
    free(isoStart);
    isoValue = isoY = isoZ = NULL;
    isoStart = NULL;
    niso = 0;
}

EXPORT void ARROW_CLEAR(void)
{
    free(arrow);
    arrow = NULL;
    narrow = 0;
}

EXPORT void PRESSURE_CLEAR(void)
{
    free(total);
    free(excess);
    free(flow);
    total = excess = flow = NULL;
    nnode = 0;
}

/* GETELEPRESSURE keeps nothing between calls: there is nothing to release */
EXPORT void ELE_PRESSURE_CLEAR(void)
{
}

EXPORT void GETISOCURVE(char *job, float *coo, int nnodes, int *inc, int ninc, int nele, int *spring, int nspring, int *incb,
    int nincb, int ncur, float delf, float deltaArrow, int arrowAtGP, int *nisoEP, int *nisoTP)
{
    char name[300];
    int n = (int)strcspn(job, " "), i, j, k, ep = 0, tp = 0, np = 0, nodes, ne, nn;
    snprintf(name, sizeof name, "%.*s.fls", n > 290 ? 290 : n, job);
    ISO_CLEAR();
    ARROW_CLEAR();
    PRESSURE_CLEAR();
    *nisoEP = *nisoTP = 0;
    FILE *f = fopen(name, "r");
    if (!f)
    {
        error("cannot open %s", name);
        return;
    }
    if (fscanf(f, "%*[^\n] nodes %d", &nodes) != 1 || nodes != nnodes)
        goto bad;
    nnode = nodes;
    total = calloc(nodes + 1, sizeof(float));
    excess = calloc(nodes + 1, sizeof(float));
    flow = calloc(nodes + 1, sizeof(float));
    for (i = 0; i < nodes; i++)
        if (fscanf(f, "%*d %*f %*f %f %f %f", &total[i], &excess[i], &flow[i]) != 3)
            goto bad;
    if (fscanf(f, " elements %d %d", &ne, &nn) != 2)
        goto bad;
    for (i = 0; i < ne * (nn + 1); i++)
        if (fscanf(f, "%d", &k) != 1)
            goto bad;
    if (fscanf(f, " isocurves %d %d", &ep, &tp) != 2 || ep < 0 || tp < 0)
        goto bad;
    niso = ep + tp;
    isoValue = calloc(niso + 1, sizeof(float));
    isoStart = calloc(niso + 1, sizeof(int));
    for (i = 0; i < niso; i++)
    {
        if (fscanf(f, "%f %d", &isoValue[i], &k) != 2 || k < 0)
            goto bad;
        isoY = realloc(isoY, (np + k + 1) * sizeof(float));
        isoZ = realloc(isoZ, (np + k + 1) * sizeof(float));
        for (j = 0; j < k; j++, np++)
            if (fscanf(f, "%f %f", &isoY[np], &isoZ[np]) != 2)
                goto bad;
        isoStart[i + 1] = np;
    }
    if (fscanf(f, " arrows %d", &narrow) != 1 || narrow < 0)
        goto bad;
    arrow = calloc(4 * narrow + 1, sizeof(float));
    for (i = 0; i < 4 * narrow; i++)
        if (fscanf(f, "%f", &arrow[i]) != 1)
            goto bad;
    fclose(f);
    *nisoEP = ep;
    *nisoTP = tp;
    return;
bad:
    fclose(f);
    ISO_CLEAR();
    ARROW_CLEAR();
    PRESSURE_CLEAR();
    error("%s does not hold the results of this mesh", name);
}

EXPORT int GET_NISO(void)
{
    return niso;
}

EXPORT float GET_ISO_VALUE(int i)
{
    return i >= 1 && i <= niso ? isoValue[i - 1] : 0;
}

EXPORT int GET_ISO_NPOINT(int i)
{
    return i >= 1 && i <= niso ? isoStart[i] - isoStart[i - 1] : 0;
}

EXPORT float GET_ISO_Y(int i, int j)
{
    return j >= 1 && j <= GET_ISO_NPOINT(i) ? isoY[isoStart[i - 1] + j - 1] : 0;
}

EXPORT float GET_ISO_Z(int i, int j)
{
    return j >= 1 && j <= GET_ISO_NPOINT(i) ? isoZ[isoStart[i - 1] + j - 1] : 0;
}

EXPORT int GET_NARROW(void)
{
    return narrow;
}

static float arrowValue(int i, int k)
{
    return i >= 1 && i <= narrow ? arrow[4 * (i - 1) + k] : 0;
}

EXPORT float GET_ARROW_Y(int i)
{
    return arrowValue(i, 0);
}

EXPORT float GET_ARROW_Z(int i)
{
    return arrowValue(i, 1);
}

EXPORT float GET_ARROW_QY(int i)
{
    return arrowValue(i, 2);
}

EXPORT float GET_ARROW_QZ(int i)
{
    return arrowValue(i, 3);
}

static float nodal(const float *v, int node)
{
    return node >= 1 && node <= nnode ? v[node - 1] : 0;
}

EXPORT float GET_TOTAL_PRESSURE(int node)
{
    return fmaxf(nodal(total, node), 0);
}

EXPORT float GET_TOTAL_PRESSURE_NOT_ZERO(int node)
{
    return nodal(total, node);
}

EXPORT float GET_EXCESS_PRESSURE(int node)
{
    return nodal(excess, node);
}

EXPORT float GET_NODAL_FLOW(int node)
{
    return nodal(flow, node);
}

/* the triangle coordinates of (y,z) in the triangle of nodes a, b, c (1-based); their smallest */
static double corners(float y, float z, const float *coo, int a, int b, int c, double *l)
{
    double ya = coo[2 * a - 2], za = coo[2 * a - 1], yb = coo[2 * b - 2], zb = coo[2 * b - 1], yc = coo[2 * c - 2], zc = coo[2 * c - 1];
    double d = (yb - ya) * (zc - za) - (yc - ya) * (zb - za);
    if (d == 0)
        return -INFINITY;
    l[1] = ((y - ya) * (zc - za) - (yc - ya) * (z - za)) / d;
    l[2] = ((yb - ya) * (z - za) - (y - ya) * (zb - za)) / d;
    l[0] = 1 - l[1] - l[2];
    return fmin(l[0], fmin(l[1], l[2]));
}

/* the weights w[0..ninc-1] of element e's (0-based) nodes at (y,z); how far outside it the point lies in triangle
   coordinates (<= 0 inside). A triangle repeats its 3rd node as 4th; a quadrilateral is the triangles 1-2-3 and
   1-3-4. With 8 nodes a triangle takes its midside nodes 5, 6 and 8 quadratically; a quadrilateral leaves them out. */
static double weights(float y, float z, const float *coo, const int *inc, int ninc, int e, float *w)
{
    const int *n = inc + e * ninc;
    double l[3], m[3], s;
    memset(w, 0, ninc * sizeof(float));
    s = corners(y, z, coo, n[0], n[1], n[2], l);
    if (n[3] == n[2])
    {
        if (ninc < 8)
        {
            w[0] = l[0];
            w[1] = l[1];
            w[2] = l[2];
        }
        else
        {
            w[0] = l[0] * (2 * l[0] - 1);
            w[1] = l[1] * (2 * l[1] - 1);
            w[2] = l[2] * (2 * l[2] - 1);
            w[4] = 4 * l[0] * l[1];
            w[5] = 4 * l[1] * l[2];
            w[7] = 4 * l[2] * l[0];
        }
        return -s;
    }
    double t = corners(y, z, coo, n[0], n[2], n[3], m);
    if (t > s)
    {
        w[0] = m[0];
        w[2] = m[1];
        w[3] = m[2];
        return -t;
    }
    w[0] = l[0];
    w[1] = l[1];
    w[2] = l[2];
    return -s;
}

static float interpolate(const float *w, const int *n, int ninc, const float *p)
{
    double s = 0;
    for (int k = 0; k < ninc; k++)
        s += w[k] * p[n[k] - 1];
    return (float)s;
}

/* the element (0-based) holding (y,z), or -1 */
static int locate(float y, float z, const float *coo, const int *inc, int ninc, int nele, float *w)
{
    for (int e = 0; e < nele; e++)
        if (weights(y, z, coo, inc, ninc, e, w) <= 1e-6)
            return e;
    return -1;
}

EXPORT int WELLPOINTELEMENT(float y, float z, float q, float *coo, int nnodes, int *inc, int ninc, int nele, int iel, float eps,
    float *q8)
{
    float w[8];
    if (iel < 1 || iel > nele || weights(y, z, coo, inc, ninc, iel - 1, w) > eps)
        return 0;
    for (int k = 0; k < ninc; k++)
        q8[k] = q * w[k];
    return 1;
}

/* The pressure p at (y,z); iel the element holding it. Outside the mesh the point (yp,zp) moves to the mesh, along
   (ydir,zdir) when given and it meets the mesh, else to the nearest point of an element's side: iel is then minus that
   element. */
EXPORT float GETELEPRESSURE(float y, float z, float *coo, int nnodes, int *inc, int ninc, int nele, float ydir, float zdir, float *p,
    int *iel, float *yp, float *zp)
{
    float w[8];
    int e = locate(y, z, coo, inc, ninc, nele, w);
    *yp = y;
    *zp = z;
    if (e >= 0)
    {
        *iel = e + 1;
        return interpolate(w, inc + e * ninc, ninc, p);
    }
    double best = INFINITY, by = y, bz = z;
    *iel = 0;
    for (int along = ydir != 0 || zdir != 0; along >= 0 && *iel == 0; along--)
        for (int k = 0; k < nele; k++)
        {
            const int *n = inc + k * ninc;
            int nc = n[3] == n[2] ? 3 : 4;
            for (int c = 0; c < nc; c++)
            {
                double ya = coo[2 * n[c] - 2], za = coo[2 * n[c] - 1];
                double dy = coo[2 * n[(c + 1) % nc] - 2] - ya, dz = coo[2 * n[(c + 1) % nc] - 1] - za, s, d;
                if (along)
                {
                    /* (y,z) + d (ydir,zdir) = a + s (b - a) */
                    double det = dy * zdir - dz * ydir;
                    if (det == 0)
                        continue;
                    s = ((y - ya) * zdir - (z - za) * ydir) / det;
                    d = ((y - ya) * dz - (z - za) * dy) / det;
                    if (s < 0 || s > 1 || d < 0)
                        continue;
                }
                else
                {
                    double len = dy * dy + dz * dz;
                    s = len > 0 ? fmin(fmax(((y - ya) * dy + (z - za) * dz) / len, 0), 1) : 0;
                    d = hypot(ya + s * dy - y, za + s * dz - z);
                }
                if (d < best)
                {
                    best = d;
                    by = ya + s * dy;
                    bz = za + s * dz;
                    *iel = -(k + 1);
                }
            }
        }
    if (*iel == 0)
        return 0;
    *yp = (float)by;
    *zp = (float)bz;
    weights(*yp, *zp, coo, inc, ninc, -*iel - 1, w);
    return interpolate(w, inc + (-*iel - 1) * ninc, ninc, p);
}

/* The pressure p at n points yz; iel the element of each, -1 outside the mesh, where the pressure is 0. False when a
   point lies outside. */
EXPORT int GETLINEPRESSURE(float *yz, float *pout, int n, float *coo, int nnodes, int *inc, int ninc, int nele, float *p, int *iel)
{
    float w[8];
    int all = 1;
    for (int i = 0; i < n; i++)
    {
        int e = locate(yz[2 * i], yz[2 * i + 1], coo, inc, ninc, nele, w);
        iel[i] = e >= 0 ? e + 1 : -1;
        pout[i] = e >= 0 ? interpolate(w, inc + e * ninc, ninc, p) : 0;
        all &= e >= 0;
    }
    return all;
}
