/*
 * Describes one cross-section record as typed physical quantities: outline points, rebars with
 * radius, axial and bending domain points, and material values. An internal store keys these
 * records by section name. The store builds its dictionary lazily, and GetBySectionName inserts an
 * empty record on first request, so callers fill the returned object in place and later lookups
 * return that same instance. GetAllDomainSection gives null until some name has been requested.
 */
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Linq;

namespace VerificationModule.Result
{
    public class CaverDomain
    {
        public class SectionPoint
        {
            public PhysicalLength x { get; set; }
            public PhysicalLength y { get; set; }
        }

        public class Rebar
        {
            public PhysicalLength x { get; set; }
            public PhysicalLength y { get; set; }
            public PhysicalLength r { get; set; }
        }

        public class DomainPoint
        {
            public PhysicalForce axial { get; set; }
            public PhysicalMoment bending { get; set; }
        }

        public class Material
        {
            public PhysicalPressure fc { get; set; }
            public PhysicalPressure fy { get; set; }
            public PhysicalPure gammac { get; set; }
            public PhysicalPure gammas { get; set; }
        }

        public string name { get; set; }
        public string code { get; set; }
        public List<SectionPoint> sectionPoints { get; set; }
        public List<Rebar> rebars { get; set; }
        public List<DomainPoint> domainPoints { get; set; }
        public Material material { get; set; }

    }

    internal class CaverDomainResult
    {
        /// <summary>
        /// Null until the first GetBySectionName call; keys use the default string comparer, so
        /// names are matched case-sensitively.
        /// </summary>
        Dictionary<string, CaverDomain> dictionary;

        /// <summary>
        /// Get-or-create: it never returns null, and a null sectionName throws from the
        /// dictionary's key check.
        /// </summary>
        public CaverDomain GetBySectionName(string sectionName)
        {
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, CaverDomain>();
            }
            if (!dictionary.ContainsKey(sectionName))
            {
                dictionary.Add(sectionName, new CaverDomain());
            }
            return dictionary[sectionName];
        }

        /// <summary>
        /// Returns a new list of the current names, or null rather than an empty list when nothing
        /// has been requested, so callers must handle both.
        /// </summary>
        public List<string>? GetAllDomainSection()
        {
            if (dictionary != null)
            {
                return dictionary.Keys.ToList();
            }
            return null;
        }


    }
}
