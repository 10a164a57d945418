/*
 * Turns caver output into per-section CaverDomain records whose values are expressed in the
 * current unit system. Populate walks every domain entry and parses four groups from it: the
 * interaction-domain points, the section outline, the rebars and the material. Each group is
 * scaled by the unit factors read from the first element of that group, and is then converted from
 * M_KN_S_K into Environment.CurrentUomSystem. All results are held in one CaverDomainResult, which
 * GetDomainBySection and GetAllDomainSection read afterwards. Calling Populate with clear set to
 * true starts again from an empty store; with clear set to false, new sections are added to the
 * ones already stored.
 */
using System.Collections.Generic;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using VerificationModule.Output;
using VerificationModule.Result;

using CaverModule = VerificationModule.Output.caver;

namespace VerificationModule.Service
{
    public class CaverDomainResultService
    {
        /// <summary>
        /// Holds every parsed domain, keyed by section name, and is shared by all methods in this
        /// class. ClearResults replaces the object instead of emptying it, so a domain returned
        /// earlier keeps its old data.
        /// </summary>
        private CaverDomainResult _caverDomainResult;

        public CaverDomainResultService()
        {
            _caverDomainResult = new CaverDomainResult();
        }

        /// <summary>
        /// When clear is false, sections that are already filled are skipped rather than
        /// overwritten. A null caver, or one with no domain array, leaves the store unchanged.
        /// </summary>
        public void Populate(CaverModule caver, bool clear)
        {
            if (clear)
                ClearResults();

            if (caver != null && caver.domain != null)
            {
                foreach (var caverDomain in caver.domain)
                {
                    // The section name is the first eight characters with trailing spaces removed.
                    // A name shorter than eight characters makes Substring throw
                    // ArgumentOutOfRangeException.
                    string sectionName = caverDomain.name.Substring(0, 8).TrimEnd();

                    CaverDomain domain = _caverDomainResult.GetBySectionName(sectionName);

                    // Only a domain whose code is still null is filled, so the first caver entry
                    // for a section wins and any later duplicate is ignored.
                    if (domain.code == null)
                    {
                        domain.code = caverDomain.code;

                        // Domain Points
                        double factor_length = UomSystem.GetFactor_Length(caverDomain.domain_points[0].lenght_unit);
                        double factor_force = UomSystem.GetFactor_Force(caverDomain.domain_points[0].force_unit);
                        // A moment is a force times a length, so its factor is the product of the
                        // two factors; for example, a force factor of 2 and a length factor of 3
                        // give 6.
                        double factor_moment = factor_force * factor_length;

                        domain.domainPoints = new List<CaverDomain.DomainPoint>();

                        for (int iDomainPoint = 0; iDomainPoint < caverDomain.domain_points[0].domain_point.Length; iDomainPoint++)
                        {
                            CaverDomain.DomainPoint domainPoint = new CaverDomain.DomainPoint();
                            domainPoint.axial = new PhysicalForce(System.Convert.ToDouble(caverDomain.domain_points[0].domain_point[iDomainPoint].axial.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / factor_force);
                            domainPoint.bending = new PhysicalMoment(System.Convert.ToDouble(caverDomain.domain_points[0].domain_point[iDomainPoint].bending.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / factor_moment);

                            // The Value is overwritten in place, so after this line the point
                            // holds its value in the user's current unit system.
                            domainPoint.axial.Value = ParatiePlusModel.Model.UomSystem.Convert(domainPoint.axial, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
                            domainPoint.bending.Value = ParatiePlusModel.Model.UomSystem.Convert(domainPoint.bending, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);

                            domain.domainPoints.Add(domainPoint);
                        }

                        // Section Points
                        factor_length = UomSystem.GetFactor_Length(caverDomain.section_points[0].lenght_unit);

                        domain.sectionPoints = new List<CaverDomain.SectionPoint>();

                        for (int iSectionPoint = 0; iSectionPoint < caverDomain.section_points[0].section_point.Length; iSectionPoint++)
                        {
                            CaverDomain.SectionPoint sectionPoint = new CaverDomain.SectionPoint();
                            sectionPoint.x = new PhysicalLength(System.Convert.ToDouble(caverDomain.section_points[0].section_point[iSectionPoint].X.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / factor_length);
                            sectionPoint.y = new PhysicalLength(System.Convert.ToDouble(caverDomain.section_points[0].section_point[iSectionPoint].Y.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / factor_length);

                            sectionPoint.x.Value = ParatiePlusModel.Model.UomSystem.Convert(sectionPoint.x, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
                            sectionPoint.y.Value = ParatiePlusModel.Model.UomSystem.Convert(sectionPoint.y, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);

                            domain.sectionPoints.Add(sectionPoint);
                        }

                        // Section Rebars
                        factor_length = UomSystem.GetFactor_Length(caverDomain.section_rebars[0].lenght_unit);

                        domain.rebars = new List<CaverDomain.Rebar>();

                        for (int iRebar = 0; iRebar < caverDomain.section_rebars[0].rebar.Length; iRebar++)
                        {
                            CaverDomain.Rebar rebar = new CaverDomain.Rebar();
                            rebar.x = new PhysicalLength(System.Convert.ToDouble(caverDomain.section_rebars[0].rebar[iRebar].X.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / factor_length);
                            rebar.y = new PhysicalLength(System.Convert.ToDouble(caverDomain.section_rebars[0].rebar[iRebar].Y.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / factor_length);
                            // The input gives a bar area, and the radius of a circle with that
                            // area is sqrt(area / pi), where Acos(-1) equals pi. For example, an
                            // area of 3.14159 gives a radius of 1 before the length factor is
                            // applied.
                            rebar.r = new PhysicalLength(System.Math.Sqrt(System.Convert.ToDouble(caverDomain.section_rebars[0].rebar[iRebar].area.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) / System.Math.Acos(-1.0)) / factor_length);

                            rebar.x.Value = ParatiePlusModel.Model.UomSystem.Convert(rebar.x, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
                            rebar.y.Value = ParatiePlusModel.Model.UomSystem.Convert(rebar.y, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
                            rebar.r.Value = ParatiePlusModel.Model.UomSystem.Convert(rebar.r, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);

                            domain.rebars.Add(rebar);
                        }

                        // Materials
                        factor_length = UomSystem.GetFactor_Length(caverDomain.material[0].lenght_unit);
                        factor_force = UomSystem.GetFactor_Force(caverDomain.material[0].force_unit);
                        // A pressure is a force per area, and its factor is built from the length
                        // factor squared over the force factor.
                        double factor_pressure = factor_length * factor_length / factor_force;

                        domain.material = new CaverDomain.Material();
                        // Unlike the other quantities, pressures are multiplied by their factor
                        // instead of divided by it.
                        domain.material.fc = new PhysicalPressure(System.Convert.ToDouble(caverDomain.material[0].fc.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) * factor_pressure);
                        domain.material.fy = new PhysicalPressure(System.Convert.ToDouble(caverDomain.material[0].fy.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) * factor_pressure);

                        domain.material.fc.Value = ParatiePlusModel.Model.UomSystem.Convert(domain.material.fc, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
                        domain.material.fy.Value = ParatiePlusModel.Model.UomSystem.Convert(domain.material.fy, UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);

                        // A missing gammac or gammas becomes a pure value of 0 instead of causing
                        // a parse error.
                        domain.material.gammac = caverDomain.material[0].gammac != null ? new PhysicalPure(System.Convert.ToDouble(caverDomain.material[0].gammac.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))) : new PhysicalPure(0);
                        domain.material.gammas = caverDomain.material[0].gammas != null ? new PhysicalPure(System.Convert.ToDouble(caverDomain.material[0].gammas.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))) : new PhysicalPure(0);
                    }
                }
            }
        }

        public CaverDomain GetDomainBySection(string name)
        {
            return _caverDomainResult.GetBySectionName(name);
        }

        /// <summary>
        /// Returns a new list each call, so a caller that changes it does not touch the stored
        /// sections.
        /// </summary>
        public List<string> GetAllDomainSection()
        {
            List<string> allSection = new List<string>();

            if (_caverDomainResult != null)
                allSection.AddRange(_caverDomainResult.GetAllDomainSection());

            return allSection;
        }

        private void ClearResults()
        {
            _caverDomainResult = new CaverDomainResult();
        }

    }
}
