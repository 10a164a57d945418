using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Linq;
using ParatiePlusModelChecker;
using static ParatiePlusModelChecker.ModelCheckIssue;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusLocalization;

namespace ParatiePlusModelChecker
{
    public partial class ModelChecker
    {

        #region Analysis Checks

        /// <summary>
        /// Checks the model and returns what issues occured during the check.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static List<ModelCheckIssue> CheckModel(Project project)
        {
            // Initializing the model check issues
            List<ModelCheckIssue> result = new List<ModelCheckIssue>();

            #region START: Check inputs

            // Get errors from different objects
            result.AddRange(CheckForProjectSettings(project));
            #endregion END: Check inputs

            // An empty list means no check raised an issue. It is not proof that every value was
            // checked.
            return result;

        }

        #endregion

        /// <summary>
        /// Checks the whole project for any settings issues
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        private static List<ModelCheckIssue> CheckForProjectSettings(Project project)
        {
            // Every per-object check returns its own list, and this method only concatenates them.
            // No issue is removed or merged, so duplicates are kept.
            List<ModelCheckIssue> result = new List<ModelCheckIssue>();


            // Material lists are walked in a fixed order: concrete, steel, rebar, user, then wood.
            // The issue list keeps that order, followed by general sections, tiebacks,
            // stratigraphies and design sections. An empty list simply adds nothing.
            foreach (ConcreteMaterial material in project.ConcreteMaterialList)
            {
                result.AddRange(CheckForMaterialSettings(material, project));
            }
            foreach (SteelMaterial material in project.SteelMaterialList)
            {
                result.AddRange(CheckForMaterialSettings(material, project));
            }
            foreach (SteelRebarMaterial material in project.SteelRebarMaterialList)
            {
                result.AddRange(CheckForMaterialSettings(material, project));
            }
            foreach (UserMaterial material in project.UserMaterialList)
            {
                result.AddRange(CheckForMaterialSettings(material, project));
            }
            foreach (WoodMaterial material in project.WoodMaterialList)
            {
                result.AddRange(CheckForMaterialSettings(material, project));
            }
            foreach (GeneralSection generalsection in project.GeneralSectionList)
            {
                result.AddRange(CheckForGeneralSectionSettings(generalsection, project));
            }
            foreach (TieBackSection tiebacksection in project.TieBackSectionList)
            {
                result.AddRange(CheckForTiebackSectionSettings(tiebacksection, project));
            }
            foreach (Stratigraphy stratigraphy in project.StratigraphyList)
            {
                result.AddRange(CheckForStratigraphyProperties(stratigraphy, project));
            }
            // Each design section's own properties are checked first, and then the soils on both
            // sides of the wall. Issues for one section stay together in the result.
            foreach (DesignSection designsection in project.DesignSectionList)
            {
                result.AddRange(CheckForDesignSectionProperties(designsection, project));

                // Soils are checked through each design section's left and right analysis layers,
                // not through a project-wide soil list. A soil shared by several layers or
                // sections is checked once per layer, so its issues can appear more than once.
                foreach (AnalysisSoilLayer soillayers in designsection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                {
                    result.AddRange(CheckForSoilProperties(soillayers.SoilLayer.Soil, project));
                }
                // The right side is checked separately from the left, so a soil used on both sides
                // of the wall adds its issues twice for the same section.
                foreach (AnalysisSoilLayer soillayers in designsection.AnalysisStratigraphy.RightWallAnalysisLayers)
                {
                    result.AddRange(CheckForSoilProperties(soillayers.SoilLayer.Soil, project));
                }
            }

            // The result is in project order, as gathered above.
            return result;
        }

        #region CheckForMaterialSettings
        /// <summary>
        /// Checks all materials for missing values that can be calculated and avoidable mistakes
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        private static List<ModelCheckIssue> CheckForMaterialSettings(BaseMaterial material, Project project)
        {
            // Each material type is checked for its own set of properties. A material that matches
            // none of the branches yields an empty list.
            List<ModelCheckIssue> result = new List<ModelCheckIssue>();

            // The branches are tested with "is" against the concrete types, so a subclass is
            // handled by the first branch it matches.
            if (material is ConcreteMaterial)
            {
                ConcreteMaterial concretematerial = (ConcreteMaterial)material;

                #region Elastic Modulus (E)
                //Create an issue containing the modelobject if the elastic modulus is not given          
                if (concretematerial.Elastic == null || concretematerial.Elastic.Value == null)
                {
                    // A missing modulus, whether the quantity object or its value is absent, is a
                    // critical error. The zero check below is guarded so that a missing value
                    // never also raises an invalid-value issue.
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.ConcreteElasticModulus,
                        ModelCheckerRes.UndefinedValue,
                        concretematerial);
                    result.Add(issue);
                }
                //Create an issue containing the modelobject if the elastic modulus is zero or negative
                if (concretematerial.Elastic != null && concretematerial.Elastic.Value != null)
                {
                    // For concrete, a negative modulus is flagged as well as zero. For example,
                    // -30000 and 0 both raise an issue, and any positive value passes.
                    if (concretematerial.Elastic.Value <= 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.CriticalError,
                            ModelCheckerRes.ConcreteElasticModulus,
                            ModelCheckerRes.NullValue,
                            concretematerial);
                        result.Add(issue);
                    }
                }
                #endregion
                #region Density (rho)
                //Create an issue containing the modelobject if the density is not given                                                            
                if (concretematerial.Density == null || concretematerial.Density.Value == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.ConcreteDensity,
                        ModelCheckerRes.UndefinedValue,
                        concretematerial);
                    result.Add(issue);
                }
                //Create an issue containing the modelobject if the density is zero
                if (concretematerial.Density != null && concretematerial.Density.Value != null)
                {
                    // Only an exact zero density is flagged here. Any other given value, whatever
                    // its sign, raises no issue.
                    if (concretematerial.Density.Value == 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.CriticalError,
                            ModelCheckerRes.ConcreteDensity,
                            ModelCheckerRes.NullValue,
                            concretematerial);
                        result.Add(issue);
                    }
                }
                #endregion
                #region Strength (f'c)

                //Create an issue containing the modelobject if the the compressive (cylinder) strength is not given                                                                              
                if (concretematerial.Strength == null || concretematerial.Strength.Value == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.ConcreteStrenght,
                        ModelCheckerRes.UndefinedValue,
                        concretematerial);
                    result.Add(issue);
                }

                //Create an issue containing the modelobject if the the compressive (cylinder) strength is zero
                if (concretematerial.Strength != null && concretematerial.Strength.Value != null)
                {
                    // As with density, only an exact zero strength is flagged.
                    if (concretematerial.Strength.Value == 0)
                    {

                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.CriticalError,
                            ModelCheckerRes.ConcreteStrenght,
                            ModelCheckerRes.NullValue,
                            concretematerial);
                        result.Add(issue);
                    }
                }
                #endregion
            }

            else if (material is SteelMaterial)
            {
                // Steel is checked for modulus and density only. Its strength is not reviewed
                // here.
                SteelMaterial steelmaterial = (SteelMaterial)material;
                #region Elastic Modulus (E)
                //Create an issue containing the modelobject if the elastic modulus is not given          
                if (steelmaterial.Elastic == null || steelmaterial.Elastic.Value == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.SteelElastic,
                        ModelCheckerRes.UndefinedValue,
                        steelmaterial);
                    result.Add(issue);
                }
                //Create an issue containing the modelobject if the elastic modulus is zero         
                if (steelmaterial.Elastic != null && steelmaterial.Elastic.Value != null)
                {
                    // For steel only an exact zero modulus is flagged, unlike the concrete check
                    // above, which also catches negatives.
                    if (steelmaterial.Elastic.Value == 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.CriticalError,
                            ModelCheckerRes.SteelElastic,
                            ModelCheckerRes.NullValue,
                            steelmaterial);
                        result.Add(issue);
                    }
                }
                #endregion
                #region Density (rho)
                //Create an issue containing the modelobject if the density is not given    
                if (steelmaterial.Density == null || steelmaterial.Density.Value == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.SteelDensity,
                        ModelCheckerRes.UndefinedValue,
                        steelmaterial);
                    result.Add(issue);
                }
                //Create an issue containing the modelobject if the density is zero      
                if (steelmaterial.Density != null && steelmaterial.Density.Value != null)
                {
                    if (steelmaterial.Density.Value == 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.CriticalError,
                            ModelCheckerRes.SteelDensity,
                            ModelCheckerRes.NullValue,
                            steelmaterial);
                        result.Add(issue);
                    }
                }
                #endregion

            }

            else if (material is SteelRebarMaterial)
            {
                // Rebar is checked for modulus and strength. Its density is not reviewed here.
                SteelRebarMaterial steelmaterial = (SteelRebarMaterial)material;
                #region Elastic Modulus (E)

                //Create an issue containing the modelobject if the elastic modulus is not given   
                if (steelmaterial.Elastic == null || steelmaterial.Elastic.Value == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.SteelRebarElastic,
                        ModelCheckerRes.UndefinedValue,
                        steelmaterial);
                    result.Add(issue);
                }
                //Create an issue containing the modelobject if the elastic modulus is zero
                if (steelmaterial.Elastic != null && steelmaterial.Elastic.Value != null)
                {
                    if (steelmaterial.Elastic.Value == 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.CriticalError,
                            ModelCheckerRes.SteelRebarElastic,
                            ModelCheckerRes.NullValue,
                            steelmaterial);
                        result.Add(issue);
                    }
                }
                #endregion

                #region Strength (f'c)

                //Create an issue containing the modelobject if the strength is not given                  
                if (steelmaterial.Strength == null || steelmaterial.Strength.Value == null)
                {
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.SteelRebarStrenght,
                        ModelCheckerRes.UndefinedValue,
                        steelmaterial);
                    result.Add(issue);
                }

                //Create an issue containing the modelobject steel rebar has a strength of zero        
                if (steelmaterial.Strength != null && steelmaterial.Strength.Value != null)
                {
                    if (steelmaterial.Strength.Value == 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.CriticalError,
                            ModelCheckerRes.SteelRebarStrenght,
                            ModelCheckerRes.NullValue,
                            steelmaterial);
                        result.Add(issue);
                    }
                }
                #endregion
            }

            else if (material is UserMaterial)
            {
                // User materials are not checked
            }

            else if (material is WoodMaterial)
            {
                #region Elastic Modulus (E)
                //Create an issue containing the modelobject if the Elastic Modulus is missing
                if (material.Elastic == null || material.Elastic.Value == null)
                {
                    // Wood is read through the base material's properties, with no cast. Only its
                    // elastic modulus is checked.
                    ModelCheckIssue issue = new ModelCheckIssue(
                        IssueCategoryEnum.MissingValue,
                        IssueLevelEnum.CriticalError,
                        ModelCheckerRes.WoodElastic,
                        ModelCheckerRes.UndefinedValue,
                        material);
                    result.Add(issue);
                }
                //Create an issue containing the modelobject if the the elastic modulus is zero
                if (material.Elastic != null && material.Elastic.Value != null)
                {
                    if (material.Elastic.Value == 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.CriticalError,
                            ModelCheckerRes.WoodElastic,
                            ModelCheckerRes.NullValue,
                            material);
                        result.Add(issue);
                    }
                }
                #endregion
            }

            return result;
        }
        #endregion

        #region CheckForGeneralSectionSettings
        /// <summary>
        /// Checks all general sections for missing values that can be calculated and avoidable mistakes
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        private static List<ModelCheckIssue> CheckForGeneralSectionSettings(GeneralSection generalSection, Project project)
        {
            // The effectiveness factor may be missing, or it may be present but above one. At most
            // one of these two issues is raised for a section.
            List<ModelCheckIssue> result = new List<ModelCheckIssue>();

            #region Concrete Effectiveness for Stiffness Effective Ifactor

            // The upper-bound test runs only when a value exists. Values at or below one,
            // including zero and negatives, raise nothing here.
            if (generalSection.ConcreteEffectivenessForStiffness != null)
            {
                //Create an issue containing the modelobject if the Concrete Effectiveness for Stiffness Effective Ifactor is greater than one
                if (generalSection.ConcreteEffectivenessForStiffness.Value != null)
                {
                    // A factor above one is only a warning and does not stop the analysis. For
                    // example, 1.2 is reported for review, while 1.0 passes.
                    if (generalSection.ConcreteEffectivenessForStiffness.Value > 1)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.Unsuitable,
                            IssueLevelEnum.Warning,
                            ModelCheckerRes.ConcreteEffectiveness,
                            ModelCheckerRes.ValueToCheck,
                            generalSection.ConcreteEffectivenessForStiffness);
                        result.Add(issue);
                    }
                }
            }
            //Create an issue containing the modelobject if the Concrete Effectiveness for Stiffness Effective Ifactor is missing
            if (generalSection.ConcreteEffectivenessForStiffness == null || generalSection.ConcreteEffectivenessForStiffness.Value == null)
            {
                // The affected object passed here is the factor itself, not the section. When the
                // factor is null, the issue therefore carries a null object.
                ModelCheckIssue issue = new ModelCheckIssue(
                    IssueCategoryEnum.MissingValue,
                    IssueLevelEnum.CriticalError,
                    ModelCheckerRes.ConcreteEffectiveness,
                    ModelCheckerRes.UndefinedValue,
                    generalSection.ConcreteEffectivenessForStiffness);
                result.Add(issue);
            }

            #endregion

            return result;
        }
        #endregion

        #region GetTieBackSectionProperties
        /// <summary>
        /// A tieback section is checked for grout material first, for any section type, and then
        /// for the fields that depend on its type.
        /// </summary>
        private static List<ModelCheckIssue> CheckForTiebackSectionSettings(TieBackSection tiebackSection, Project project)
        {
            List<ModelCheckIssue> result = new List<ModelCheckIssue>();

            //Check for properly assigned material in tieback
            //Create an issue containing the  grout material create by the user is unspecified 
            if (tiebackSection.GroutConcreteMaterial == null)
            {
                // A missing grout material is an error whatever the section type, and it is
                // reported before the type-specific issues.
                ModelCheckIssue issue = new ModelCheckIssue(
                     IssueCategoryEnum.Unspecified,
                     IssueLevelEnum.Error,
                     ModelCheckerRes.Tieback_GroutConcreteMaterial,
                     ModelCheckerRes.UndefinedValue,
                     tiebackSection);
                result.Add(issue);
            }

            // Only the three listed types are checked. Any other enum value adds nothing beyond
            // the grout check.
            switch (tiebackSection.TiebackSectionType)
            {
                case TiebackSectionTypeEnum.SOLID_BARS:


                    // A missing diameter object is reported as a missing diameter, and the
                    // material and count checks run either way.
                    //Create an issue containing the modelobject if the  bar diameter (steel) is mising
                    if (tiebackSection.SolidBarDiameter?.Diameter == null || tiebackSection.SolidBarDiameter.Diameter.Value == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.Error,
                            ModelCheckerRes.Tieback_BarDiameter,
                            ModelCheckerRes.UndefinedValue,
                            tiebackSection);
                        result.Add(issue);
                    }
                    
                    //Create an issue containing the modelobject if material of the solid bar (steel) is mising
                    if (tiebackSection.StrandRebarMaterial == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.Unspecified,
                            IssueLevelEnum.Error,
                            ModelCheckerRes.Tieback_StrandMaterial,
                            ModelCheckerRes.UndefinedValue,
                            tiebackSection);
                        result.Add(issue);
                    }
                    //create an issue containing the modelobject if there is zero wires in the strand
                    if (tiebackSection.BarNumber <= 0)
                    {
                        // A count of zero or below is reported as an invalid value, with the
                        // undefined-value message.
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.Error,
                            ModelCheckerRes.Tieback_StrandNumber,
                            ModelCheckerRes.UndefinedValue,
                            tiebackSection);
                        result.Add(issue);
                    }
                    break;

                case TiebackSectionTypeEnum.STRANDS_BARS:

                    // As for the other bar type, a missing diameter object is reported as a
                    // missing diameter.
                    //Create an issue containing the modelobject if the strand bar diameter (steel) is mising
                    if (tiebackSection.StrandBarDiameter?.Diameter == null || tiebackSection.StrandBarDiameter.Diameter.Value == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.MissingValue,
                            IssueLevelEnum.Error,
                            ModelCheckerRes.Tieback_StrandDiameter,
                            ModelCheckerRes.UndefinedValue,
                            tiebackSection);
                        result.Add(issue);
                    }
                    //Create an issue containing the modelobject if material of the strand (steel) is mising
                    if (tiebackSection.StrandRebarMaterial == null)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.Unspecified,
                            IssueLevelEnum.Error,
                            ModelCheckerRes.Tieback_StrandMaterial,
                            ModelCheckerRes.UndefinedValue,
                            tiebackSection);
                        result.Add(issue);
                    }
                    // The same count rule applies here: zero or a negative count is an error.
                    if (tiebackSection.BarNumber <= 0)
                    {
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.Error,
                            ModelCheckerRes.Tieback_StrandNumber,
                            ModelCheckerRes.UndefinedValue,
                            tiebackSection);
                        result.Add(issue);
                    }
                    break;


                // For a user-defined section the area and material are checked directly, with no
                // guard on a diameter object.
                case TiebackSectionTypeEnum.USER_DEFINED:

                    //Create an issue containing the modelobject if the user defined strand area is added wrongly
                    if (tiebackSection.StrandArea == null || tiebackSection.StrandArea.Value == null)
                    {
                        // A missing area is reported under the invalid-value category rather than
                        // missing-value, with the undefined-value message.
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.Error,
                            ModelCheckerRes.Tieback_Area,
                            ModelCheckerRes.UndefinedValue,
                            tiebackSection);
                        result.Add(issue);
                    }
                    //Create an issue containing the modelobject if the user defined strand area is zero or negative
                    if (tiebackSection.StrandArea != null && tiebackSection.StrandArea.Value != null)
                    {
                        // The area must be strictly positive. For example, 0 and -5 are both
                        // reported, and the two null checks keep this from running on a missing
                        // area.
                        if (tiebackSection.StrandArea.Value <= 0)
                        {
                            ModelCheckIssue issue = new ModelCheckIssue(
                                IssueCategoryEnum.InvalidValue,
                                IssueLevelEnum.Error,
                                ModelCheckerRes.Tieback_Area,
                                ModelCheckerRes.InvalidValue,
                                tiebackSection);
                            result.Add(issue);
                        }
                    }
                    //Create an issue containing the modelobject if the material is missing
                    if (tiebackSection.StrandRebarMaterial == null)
                    {
                        // The missing material is categorised as an invalid value here, whereas
                        // the other tieback types report it as unspecified.
                        ModelCheckIssue issue = new ModelCheckIssue(
                            IssueCategoryEnum.InvalidValue,
                            IssueLevelEnum.Error,
                            ModelCheckerRes.Tieback_StrandMaterial,
                            ModelCheckerRes.UndefinedValue,
                            tiebackSection);
                        result.Add(issue);
                    }
                    break;
            }

            // The list holds the grout issue, if any, followed by the type-specific issues in the
            // order they were checked.
            return result;
        }

        #endregion
    }
}
