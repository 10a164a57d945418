/* Stand-in for the mesher tmesh.dll, which is not here. seep's Mesh.seepage hands it the boundary of one zone (its
   outline and holes as one chain of vertex indexes, each loop closed by repeating its first index) and reads back the
   nodes and elements. It is a plain triangulation that covers the zone: each hole is joined to the outline by a
   bridge to the nearest vertex it sees, and the polygon so made is cut by ear clipping into triangles on its own
   vertices; then inner nodes are added on a square grid of triangles of area maxarea, each splitting the triangle it
   falls in, with the edges flipped to Delaunay's (the boundary is kept as given). The nodes are the input vertices in
   their order, then the inner ones. No quadrilateral is made (maxint is not read): every element is a triangle whose
   4th node repeats the 3rd. */
#include <stdlib.h>
#include <math.h>
#include "StandIn.h"

enum { OK = 0, NOTCLOSEDHOLELOOP = 1, ZEROOUTLINEAREA = 2, ZEROAREA = 3, CANNOTALLOCATEMEMORY = 5, GENERICERROR = 6 };

static double *coo; /* the nodes, y and z each: the input vertices, then the inner nodes */
static int ncoo;
static int *tri;    /* 4 node indexes (0-based) an element */
static int ntri;
static double tol;  /* below this a cross product counts as zero */

static double cross(int a, int b, int c)
{
    return (coo[2 * b] - coo[2 * a]) * (coo[2 * c + 1] - coo[2 * a + 1]) - (coo[2 * b + 1] - coo[2 * a + 1]) * (coo[2 * c] - coo[2 * a]);
}

/* 1 when c lies left of a->b, -1 right, 0 on its line */
static int side(int a, int b, int c)
{
    double d = cross(a, b, c);
    return d > tol ? 1 : (d < -tol ? -1 : 0);
}

/* twice the signed area of a loop, positive when anticlockwise */
static double area(const int *v, int n)
{
    double s = 0;
    for (int i = 0; i < n; i++)
    {
        int a = v[i], b = v[(i + 1) % n];
        s += coo[2 * a] * coo[2 * b + 1] - coo[2 * b] * coo[2 * a + 1];
    }
    return s;
}

static void reverse(int *v, int n)
{
    for (int i = 0, j = n - 1; i < j; i++, j--)
    {
        int t = v[i];
        v[i] = v[j];
        v[j] = t;
    }
}

/* whether c, on the line of a-b, lies between them */
static int within(int a, int b, int c)
{
    return fmin(coo[2 * a], coo[2 * b]) <= coo[2 * c] && coo[2 * c] <= fmax(coo[2 * a], coo[2 * b])
        && fmin(coo[2 * a + 1], coo[2 * b + 1]) <= coo[2 * c + 1] && coo[2 * c + 1] <= fmax(coo[2 * a + 1], coo[2 * b + 1]);
}

/* whether the segments p-q and a-b cross or touch */
static int meet(int p, int q, int a, int b)
{
    int d1 = side(p, q, a), d2 = side(p, q, b), d3 = side(a, b, p), d4 = side(a, b, q);
    if (d1 * d2 < 0 && d3 * d4 < 0)
        return 1;
    return (d1 == 0 && within(p, q, a)) || (d2 == 0 && within(p, q, b)) || (d3 == 0 && within(a, b, p)) || (d4 == 0 && within(a, b, q));
}

/* whether the direction from vertex b (between a and c in an anticlockwise loop) towards p enters the loop's inside */
static int opens(int a, int b, int c, int p)
{
    if (side(a, b, c) > 0)
        return side(b, c, p) > 0 && side(b, a, p) < 0;
    return side(b, c, p) > 0 || side(b, a, p) < 0;
}

/* whether the segment p-q meets no edge of the loop, but those ending at p or q */
static int clear(int p, int q, const int *v, int n)
{
    for (int i = 0; i < n; i++)
    {
        int a = v[i], b = v[(i + 1) % n];
        if (a != p && a != q && b != p && b != q && meet(p, q, a, b))
            return 0;
    }
    return 1;
}

/* whether p lies in the anticlockwise triangle a-b-c or on its sides */
static int inside(int a, int b, int c, int p)
{
    return side(a, b, p) >= 0 && side(b, c, p) >= 0 && side(c, a, p) >= 0;
}

/* ear clipping of the anticlockwise polygon v of n vertices into triangles */
static int clip(int *v, int n)
{
    while (n > 3)
    {
        int k, cut = 0;
        for (k = 0; k < n && !cut; k++)
        {
            int a = v[(k + n - 1) % n], b = v[k], c = v[(k + 1) % n], j;
            if (side(a, b, c) <= 0)
                continue;
            for (j = 0; j < n; j++)
                if (v[j] != a && v[j] != b && v[j] != c && inside(a, b, c, v[j]))
                    break;
            if (j < n)
                continue;
            int *t = tri + 4 * ntri++;
            t[0] = a;
            t[1] = b;
            t[2] = t[3] = c;
            for (j = k; j < n - 1; j++)
                v[j] = v[j + 1];
            n--;
            cut = 1;
        }
        if (!cut)
            return GENERICERROR;
    }
    if (side(v[0], v[1], v[2]) > 0)
    {
        int *t = tri + 4 * ntri++;
        t[0] = v[0];
        t[1] = v[1];
        t[2] = t[3] = v[2];
    }
    return OK;
}

/* whether d lies inside the circle through the anticlockwise triangle a-b-c */
static int incircle(int a, int b, int c, int d)
{
    double m[3][3];
    int v[3] = { a, b, c };
    for (int i = 0; i < 3; i++)
    {
        m[i][0] = coo[2 * v[i]] - coo[2 * d];
        m[i][1] = coo[2 * v[i] + 1] - coo[2 * d + 1];
        m[i][2] = m[i][0] * m[i][0] + m[i][1] * m[i][1];
    }
    double det = m[0][0] * (m[1][1] * m[2][2] - m[2][1] * m[1][2]) - m[0][1] * (m[1][0] * m[2][2] - m[2][0] * m[1][2])
        + m[0][2] * (m[1][0] * m[2][1] - m[2][0] * m[1][1]);
    return det > tol * (m[0][2] + m[1][2] + m[2][2]);
}

/* the element other than t with the side b-a, its 3rd node in *d; -1 on the boundary */
static int across(int t, int a, int b, int *d)
{
    for (int k = 0; k < ntri; k++)
        for (int c = 0; c < 3 && k != t; c++)
            if (tri[4 * k + c] == b && tri[4 * k + (c + 1) % 3] == a)
            {
                *d = tri[4 * k + (c + 2) % 3];
                return k;
            }
    return -1;
}

static void set(int t, int a, int b, int c)
{
    tri[4 * t] = a;
    tri[4 * t + 1] = b;
    tri[4 * t + 2] = tri[4 * t + 3] = c;
}

/* node p splits the element it lies strictly in; the sides facing p are flipped while the node across lies in the
   circle; stack holds room for the elements to check. Whether p fell in an element. */
static int insert(int p, int *stack)
{
    int t, n = 0;
    for (t = 0; t < ntri; t++)
    {
        int *v = tri + 4 * t;
        if (side(v[0], v[1], p) > 0 && side(v[1], v[2], p) > 0 && side(v[2], v[0], p) > 0)
            break;
    }
    if (t == ntri)
        return 0;
    int a = tri[4 * t], b = tri[4 * t + 1], c = tri[4 * t + 2];
    set(t, p, a, b);
    set(ntri, p, b, c);
    set(ntri + 1, p, c, a);
    stack[n++] = t;
    stack[n++] = ntri++;
    stack[n++] = ntri++;
    while (n > 0)
    {
        int e = stack[--n], d, o;
        a = tri[4 * e + 1];
        b = tri[4 * e + 2];
        o = across(e, a, b, &d);
        if (o >= 0 && incircle(p, a, b, d))
        {
            set(e, p, a, d);
            set(o, p, d, b);
            stack[n++] = e;
            stack[n++] = o;
        }
    }
    return 1;
}

/* the distance from node p to the segment a-b */
static double distance(int p, int a, int b)
{
    double dy = coo[2 * b] - coo[2 * a], dz = coo[2 * b + 1] - coo[2 * a + 1], len = dy * dy + dz * dz;
    double s = len > 0 ? fmin(fmax(((coo[2 * p] - coo[2 * a]) * dy + (coo[2 * p + 1] - coo[2 * a + 1]) * dz) / len, 0), 1) : 0;
    return hypot(coo[2 * a] + s * dy - coo[2 * p], coo[2 * a + 1] + s * dz - coo[2 * p + 1]);
}

EXPORT void freeMemory(void)
{
    free(coo);
    free(tri);
    coo = NULL;
    tri = NULL;
    ncoo = ntri = 0;
}

EXPORT int tmesh(double *pcoo, int npt, int *list, int nlist, int maxint, double maxarea, int *meshnpt, int *meshnele)
{
    int ret = OK, nloops = 0, n = 0;
    int **loops = malloc((nlist + 1) * sizeof(int *)), *len = malloc((nlist + 1) * sizeof(int));
    int *buf = malloc((nlist + 1) * sizeof(int)), *poly = malloc((2 * nlist + 1) * sizeof(int));
    double w = 0, y0 = INFINITY, z0 = INFINITY, y1 = -INFINITY, z1 = -INFINITY, h = sqrt(2 * maxarea);
    for (int i = 0; i < npt; i++)
    {
        y0 = fmin(y0, pcoo[2 * i]);
        y1 = fmax(y1, pcoo[2 * i]);
        z0 = fmin(z0, pcoo[2 * i + 1]);
        z1 = fmax(z1, pcoo[2 * i + 1]);
        w = fmax(w, fmax(fabs(pcoo[2 * i]), fabs(pcoo[2 * i + 1])));
    }
    /* the grid of the inner nodes */
    double ny = npt > 0 && h > 0 ? floor((y1 - y0) / h) : 0, nz = npt > 0 && h > 0 ? floor((z1 - z0) / h) : 0;
    size_t more = ny * nz < 1e8 ? (size_t)(ny * nz) : 0;
    int *stack = NULL;
    freeMemory();
    coo = malloc(2 * (npt + more + 1) * sizeof(double));
    tri = malloc(4 * (2 * nlist + 2 * more + 1) * sizeof(int));
    if (!loops || !len || !buf || !poly || !coo || !tri || (ny * nz >= 1e8))
    {
        ret = CANNOTALLOCATEMEMORY;
        goto done;
    }
    ncoo = npt;
    for (int i = 0; i < 2 * npt; i++)
        coo[i] = pcoo[i];
    tol = 1e-12 * w * w;

    /* the loops of the chain, the outline first, then the holes: the outline anticlockwise, the holes clockwise,
       so that the zone lies left of every edge */
    for (int k = 0; k < nlist; nloops++)
    {
        int j = k + 1;
        while (j < nlist && list[j] != list[k])
            j++;
        if (j == nlist)
        {
            ret = NOTCLOSEDHOLELOOP;
            goto done;
        }
        loops[nloops] = buf + k;
        len[nloops] = j - k;
        for (int i = k; i < j; i++)
        {
            if (list[i] < 0 || list[i] >= npt)
            {
                ret = GENERICERROR;
                goto done;
            }
            buf[i] = list[i];
        }
        double a = area(loops[nloops], len[nloops]);
        if (len[nloops] < 3 || a == 0)
        {
            ret = nloops == 0 ? ZEROOUTLINEAREA : ZEROAREA;
            goto done;
        }
        if ((a < 0) == (nloops == 0))
            reverse(loops[nloops], len[nloops]);
        k = j + 1;
    }
    if (nloops == 0)
    {
        ret = ZEROOUTLINEAREA;
        goto done;
    }
    for (int i = 0; i < len[0]; i++)
        poly[n++] = loops[0][i];

    /* each hole joins the polygon at the nearest pair of vertices that see each other */
    for (int l = 1; l < nloops; l++)
    {
        int *hole = loops[l], m = len[l], bi = -1, bj = -1;
        double best = INFINITY;
        for (int i = 0; i < m; i++)
            for (int j = 0; j < n; j++)
            {
                int p = hole[i], q = poly[j], ok = p == q;
                double d = pow(coo[2 * p] - coo[2 * q], 2) + pow(coo[2 * p + 1] - coo[2 * q + 1], 2);
                if (d >= best)
                    continue;
                if (!ok)
                {
                    ok = opens(poly[(j + n - 1) % n], q, poly[(j + 1) % n], p) && opens(hole[(i + m - 1) % m], p, hole[(i + 1) % m], q)
                        && clear(p, q, poly, n);
                    for (int o = l; ok && o < nloops; o++)
                        ok = clear(p, q, loops[o], len[o]);
                }
                if (ok)
                {
                    best = d;
                    bi = i;
                    bj = j;
                }
            }
        if (bi < 0)
        {
            ret = GENERICERROR;
            goto done;
        }
        /* ..., q, p, round the hole to p again, q, ...; a vertex that the hole shares with the polygon is kept once */
        int q = poly[bj], at = bj + 1, k = 0;
        for (int j = n - 1; j >= at; j--)
            poly[j + m + 2] = poly[j];
        for (int i = 0; i <= m; i++)
            poly[at + i] = hole[(bi + i) % m];
        poly[at + m + 1] = q;
        n += m + 2;
        for (int j = 0; j < n; j++)
            if (k == 0 || poly[j] != poly[k - 1])
                poly[k++] = poly[j];
        while (k > 1 && poly[k - 1] == poly[0])
            k--;
        n = k;
    }

    ret = clip(poly, n);
    if (ret != OK)
        goto done;

    /* the inner nodes: the grid's points inside the zone, half a step or more from its boundary */
    stack = malloc((2 * nlist + 2 * more + 1) * sizeof(int));
    if (!stack)
    {
        ret = CANNOTALLOCATEMEMORY;
        goto done;
    }
    for (int i = 0; i < ny; i++)
        for (int j = 0; j < nz; j++)
        {
            int p = ncoo, near = 0;
            coo[2 * p] = y0 + (i + 0.5) * h + (y1 - y0 - ny * h) / 2;
            coo[2 * p + 1] = z0 + (j + 0.5) * h + (z1 - z0 - nz * h) / 2;
            for (int l = 0; l < nloops && !near; l++)
                for (int k = 0; k < len[l] && !near; k++)
                    near = distance(p, loops[l][k], loops[l][(k + 1) % len[l]]) < h / 2;
            if (!near && insert(p, stack))
                ncoo++;
        }
    *meshnpt = ncoo;
    *meshnele = ntri;

done:
    free(stack);
    free(loops);
    free(len);
    free(buf);
    free(poly);
    return ret;
}

EXPORT void getCoo(int i, double *y, double *z)
{
    if (i >= 0 && i < ncoo)
    {
        *y = coo[2 * i];
        *z = coo[2 * i + 1];
    }
}

EXPORT void getInc(int i, int *n1, int *n2, int *n3, int *n4)
{
    if (i >= 0 && i < ntri)
    {
        *n1 = tri[4 * i];
        *n2 = tri[4 * i + 1];
        *n3 = tri[4 * i + 2];
        *n4 = tri[4 * i + 3];
    }
}
