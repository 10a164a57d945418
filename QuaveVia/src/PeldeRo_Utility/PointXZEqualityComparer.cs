/*
 * Compares PointXZ values by exact X and Z equality, with no tolerance, for collections that take
 * an IEqualityComparer.
 */
using ParatiePlusModel.Model;
using System.Collections.Generic;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
namespace QuaveVia.PeldeRo_Utility
{
    public class PointXZEqualityComparer:IEqualityComparer<PointXZ>
    {
        public bool Equals(PointXZ p1, PointXZ p2)
        {
            if (p1.X.Value.Value == p2.X.Value.Value)
            {
                if (p1.Z.Value.Value == p2.Z.Value.Value)
                    return true;
            }
            return false;
        }

        public int GetHashCode(PointXZ pXZ)
        {
            // Convert.ToInt32 rounds each coordinate to an integer, so equal points share a hash;
            // values out of int range throw OverflowException.
            int hash = Convert.ToInt32(pXZ.X.Value.Value) ^ Convert.ToInt32(pXZ.Z.Value.Value);
            return hash.GetHashCode();
        }
    }
}
