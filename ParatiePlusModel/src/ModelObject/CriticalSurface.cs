/*
 * Describes one trial slip surface by centre X and Z, a radius, optional start and end points and
 * a point list, and collects the geogrid, tieback and geopile forces found along it. Both
 * constructors create the three force lists empty, so callers can add to them straight away.
 * Equals compares the point list and each force list item by item in order, then the scalar
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlusModel.Model.ModelObject
{
    public class CriticalSurface
    {
        public PhysicalLength X { get; set; }
        public PhysicalLength Z { get; set; }
        public PhysicalLength Radius { get; set; }
        public PointXZ StartPoint { get; set; }
        public PointXZ EndPoint { get; set; }
        /// <summary>
        /// Equals compares these points position by position, so the same points in another order
        /// make two surfaces unequal.
        /// </summary>
        public List<PointXZ> GenericCriticalSurface { get; set; }
        /// <summary>
        /// Stays 0 when the full constructor is called without gn.
        /// </summary>
        public int GroupNumber { get; set; }

        /// <summary>
        /// Each entry pairs reinforcement properties with a point, a load and an angle; Equals
        /// compares entries with Tuple equality, which calls Equals on each of the four items.
        /// </summary>
        public List<Tuple<SliceReinforcementProperties, PointXZ, PhysicalLoad, PhysicalAngle>> GeogridForces { get; set; }
        public List<Tuple<PointXZ, PhysicalLoad>> TiebackForces { get; set; }

        public List<GeopileResults> GeopileForces { get; set; }

        /// <summary>
        /// Wraps x, z and radius in new PhysicalLength values; gn, start and end are optional.
        /// </summary>
        public CriticalSurface(Double x, Double z, Double radius, List<PointXZ> CriticalSurfacePointsList, Int32 gn = 0, PointXZ start = null, PointXZ end = null)
        {
            X = new PhysicalLength(x);
            Z = new PhysicalLength(z);
            Radius = new PhysicalLength(radius);
            StartPoint = start;
            EndPoint = end;
            // Copies the caller's list so later changes to it don't alter this surface; a null
            // list throws ArgumentNullException here.
            GenericCriticalSurface = new List<PointXZ>(CriticalSurfacePointsList);
            GroupNumber = gn;
            GeogridForces = new List<Tuple<SliceReinforcementProperties, PointXZ, PhysicalLoad, PhysicalAngle>>();
            TiebackForces = new List<Tuple<PointXZ, PhysicalLoad>>();
            GeopileForces = new List<GeopileResults>();
        }

        /// <summary>
        /// Leaves X, Z, Radius, both end points and GenericCriticalSurface null; only the three
        /// force lists are created.
        /// </summary>
        public CriticalSurface()
        {
            GeogridForces = new List<Tuple<SliceReinforcementProperties, PointXZ, PhysicalLoad, PhysicalAngle>>();
            TiebackForces = new List<Tuple<PointXZ, PhysicalLoad>>();
            GeopileForces = new List<GeopileResults>();
        }

        /// <summary>
        /// Returns false for null or a non-CriticalSurface, then stops at the first differing count
        /// or item, checking points, geogrid, geopile and tieback forces in that order before the
        /// scalars.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this == null)
            {
                return false;
            }
            if (obj is CriticalSurface)
            {
                CriticalSurface surface = (CriticalSurface)obj;
                if (surface.GenericCriticalSurface.Count != GenericCriticalSurface.Count)
                {
                    return false;
                }
                if (surface.GenericCriticalSurface.Count > 0 && GenericCriticalSurface.Count > 0 && surface.GenericCriticalSurface.Count == GenericCriticalSurface.Count)
                {
                    for (Int32 i = 0; i < GenericCriticalSurface.Count; i++)
                    {
                        if (!surface.GenericCriticalSurface[i].Equals(GenericCriticalSurface[i]))
                        {
                            return false;
                        }
                    }
                }


                if (surface.GeogridForces.Count != GeogridForces.Count)
                {
                    return false;
                }

                if (surface.GeogridForces.Count > 0 && GeogridForces.Count > 0 && surface.GeogridForces.Count == GeogridForces.Count)
                {
                    for (Int32 i = 0; i < GeogridForces.Count; i++)
                    {
                        if (!surface.GeogridForces[i].Equals(GeogridForces[i]))
                        {
                            return false;
                        }
                    }
                }


                if (surface.GeopileForces.Count != GeopileForces.Count)
                {
                    return false;
                }

                if (surface.GeopileForces.Count > 0 && GeopileForces.Count > 0 && surface.GeopileForces.Count == GeopileForces.Count)
                {
                    for (Int32 i = 0; i < GeopileForces.Count; i++)
                    {
                        if (!surface.GeopileForces[i].Equals(GeopileForces[i]))
                        {
                            return false;
                        }
                    }
                }




                if (surface.TiebackForces.Count != TiebackForces.Count)
                {
                    return false;
                }

                if (surface.TiebackForces.Count > 0 && TiebackForces.Count > 0 && surface.TiebackForces.Count == TiebackForces.Count)
                {
                    for (Int32 i = 0; i < TiebackForces.Count; i++)
                    {
                        if (!surface.TiebackForces[i].Equals(TiebackForces[i]))
                        {
                            return false;
                        }
                    }
                }

                // X, Z and Radius use whatever == PhysicalLength defines; StartPoint and EndPoint
                // must be the same instances or both null, so two distinct points with equal
                // coordinates make the result false.
                if (surface.X == this.X &&
                    surface.Z == this.Z &&
                    surface.Radius == this.Radius &&
                    surface.GroupNumber == this.GroupNumber &&
                    ReferenceEquals(surface.StartPoint, this.StartPoint) &&
                    ReferenceEquals(surface.EndPoint, this.EndPoint))
                {
                    return true;
                }
            }
            return false;
        }

        public override Int32 GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
