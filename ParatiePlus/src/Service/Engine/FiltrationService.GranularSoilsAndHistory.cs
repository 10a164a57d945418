/*
 * Builds parts of a FLAC2D command script as plain text lines. Soil layer properties become one
 * "zone property" command per constitutive model, with each value read from the soil or taken from
 * a default. Model enum names become hyphenated lowercase keywords, and history and plot commands
 * are built for the model, for walls and for tiebacks. Waler stiffness for tiebacks is computed
 * from section inertia and spacing. The list-building methods either append to a list passed by
 * ref or return a new one, so the order of calls fixes the order of lines in the script, and every
 * number goes through DoubleToStringInvariant.
 */
using System.Collections.Generic;
using System.Globalization;


using ParatiePlus.TransferObject;
using ParatiePlus.Util;

using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Engine
{
    public partial class FiltrationService : IFiltrationService
    {
        
        #region Granular Soil Functions 

        /// <summary>
        /// Appends at most one "zone property" line for the layer, restricted to rangeGroup. Only
        /// PLASTIC_HARDENING, MOHR_COULOMB and ELASTIC produce output; any other model, such as
        /// MODIFIED_CAMCLAY or SOFT_SOIL, returns without adding anything. When defaultValues is
        /// true, the soil's stored Flac_ values are ignored for the model-specific properties; when
        /// false, each stored value is used and only a null one falls back to its default.
        /// </summary>
        private void AddGranuralSoilAttributesToScript(ref List<string> generateScripForFlac, 
                                                       FLACSoilModelEnum granuralSoilModel, 
                                                       SoilLayer soilLayer,                                                       
                                                       Flac2DInterfacePropertiesTO flac2DPropsTO, 
                                                       bool defaultValues,
                                                       string rangeGroup)
        {
            // Density is the dry unit weight divided by gravity. If either value is null, the
            // nullable division yields null and density becomes 0. For example, 18 and 9.81 give
            // about 1.835.
            double gammaFlac = soilLayer.Soil.UnitWeightGammaDry?.Value / flac2DPropsTO.Gravity?.Value ?? 0;
            // Poisson's ratio is resolved once for all three models and ignores defaultValues, so
            // a stored Flac_Poisson is used even when defaults are requested.
            double poisson = soilLayer.Soil.Flac_Poisson?.Value ?? Flac2DDefaultSoilAttributes.DefaultPoisson();
            
            if (granuralSoilModel == FLACSoilModelEnum.PLASTIC_HARDENING)
            {
                double cohesion;                      //c
                double friction;                      //phi           
                double dilation;                      //beta
                double tension = 0;
                double initVoidRatio;                 //einit        
                double flacPref;                      //pref         
                double e50Ref;                        //E50ref       
                double exponentM;                     //m            
                double eurRef;                        //Eurref       
                    
                // With defaults requested, every hardening parameter comes from
                // Flac2DDefaultSoilAttributes, several of them derived from the soil itself.
                if (defaultValues)
                {
                    cohesion = Flac2DDefaultSoilAttributes.DefaultCohesion(soilLayer.Soil);                            
                    friction = Flac2DDefaultSoilAttributes.DefaultFriction(soilLayer.Soil);                            
                    dilation = Flac2DDefaultSoilAttributes.DefaultDilation(soilLayer.Soil);
                    tension = Flac2DDefaultSoilAttributes.DefaultTension(soilLayer.Soil);
                    initVoidRatio = Flac2DDefaultSoilAttributes.DefaultInitVoidRatio();
                    flacPref = Flac2DDefaultSoilAttributes.DefaultFlacPref();                                          
                    e50Ref = Flac2DDefaultSoilAttributes.DefaultE50Ref(soilLayer.Soil);                                 
                    exponentM =  Flac2DDefaultSoilAttributes.DefaultExponentM(soilLayer.Soil);                         
                    // The default unloading/reloading stiffness is derived from e50Ref, so e50Ref
                    // must be resolved before this call.
                    eurRef = Flac2DDefaultSoilAttributes.DefaultEurRef(soilLayer.Soil, e50Ref);                                
                }
                else                                                                                                                    
                {
                    cohesion = soilLayer.Soil.Flac_Cohesion?.Value ?? Flac2DDefaultSoilAttributes.DefaultCohesion(soilLayer.Soil);
                    friction = soilLayer.Soil.Flac_Friction?.Value ?? Flac2DDefaultSoilAttributes.DefaultFriction(soilLayer.Soil);                              
                    dilation = soilLayer.Soil.Flac_Dilation?.Value ?? Flac2DDefaultSoilAttributes.DefaultDilation(soilLayer.Soil);
                    tension = soilLayer.Soil.Flac_Tension?.Value ?? Flac2DDefaultSoilAttributes.DefaultTension(soilLayer.Soil);
                    initVoidRatio = soilLayer.Soil.Flac_InitVoidRatio?.Value ?? Flac2DDefaultSoilAttributes.DefaultInitVoidRatio();    
                    flacPref = soilLayer.Soil.Flac_Pref?.Value ?? Flac2DDefaultSoilAttributes.DefaultFlacPref();                                    
                    e50Ref = soilLayer.Soil.Flac_E50ref?.Value ?? Flac2DDefaultSoilAttributes.DefaultE50Ref(soilLayer.Soil);                                 
                    exponentM = soilLayer.Soil.Flac_ExponentM?.Value ?? Flac2DDefaultSoilAttributes.DefaultExponentM(soilLayer.Soil);                                
                    // In this branch the default Eurref receives the already resolved e50Ref,
                    // which may be the stored value rather than the default one.
                    eurRef =soilLayer.Soil.Flac_Eurref?.Value ?? Flac2DDefaultSoilAttributes.DefaultEurRef(soilLayer.Soil, e50Ref);
                }

                // Emits density, Poisson's ratio, strength, void ratio, reference pressure,
                // exponent and both reference stiffnesses in one command line, with the group name
                // quoted.
                generateScripForFlac.Add($"zone property density {DoubleToStringInvariant(gammaFlac)} poisson {DoubleToStringInvariant(poisson)} cohesion {DoubleToStringInvariant(cohesion)} " +
                                         $"friction {DoubleToStringInvariant(friction)} void-initial {DoubleToStringInvariant(initVoidRatio)} " +
                                         $"dilation {DoubleToStringInvariant(dilation)} " +
                                         $"tension {DoubleToStringInvariant(tension)} " +
                                         $"pressure-reference {DoubleToStringInvariant(flacPref)} " +
                                         $"exponent {DoubleToStringInvariant(exponentM)} stiffness-ur-reference {DoubleToStringInvariant(eurRef)} " +
                                         $"stiffness-50-reference {DoubleToStringInvariant(e50Ref)} " +
                                         $"range group \"{rangeGroup}\"" );
                // Each model branch adds its single line and returns, so exactly one property
                // command is written per call.
                return;
            }
            
            // Mohr-Coulomb needs Young's modulus in place of the hardening parameters but shares
            // the strength properties with the branch above.
            if (granuralSoilModel == FLACSoilModelEnum.MOHR_COULOMB)
            {
                double cohesion;
                double friction;
                double dilation;
                double tension;
                double young;

                if (defaultValues)
                {                    
                    cohesion = Flac2DDefaultSoilAttributes.DefaultCohesion(soilLayer.Soil);
                    friction = Flac2DDefaultSoilAttributes.DefaultFriction(soilLayer.Soil);
                    dilation = Flac2DDefaultSoilAttributes.DefaultDilation(soilLayer.Soil);
                    tension = Flac2DDefaultSoilAttributes.DefaultTension(soilLayer.Soil);
                    young = Flac2DDefaultSoilAttributes.DefaultYoung(soilLayer.Soil);
                }
                else
                {
                    cohesion = soilLayer.Soil.Flac_Cohesion?.Value ?? Flac2DDefaultSoilAttributes.DefaultCohesion(soilLayer.Soil);
                    friction = soilLayer.Soil.Flac_Friction?.Value ?? Flac2DDefaultSoilAttributes.DefaultFriction(soilLayer.Soil);
                    dilation = soilLayer.Soil.Flac_Dilation?.Value ?? Flac2DDefaultSoilAttributes.DefaultDilation(soilLayer.Soil);
                    tension = soilLayer.Soil.Flac_Tension?.Value ?? Flac2DDefaultSoilAttributes.DefaultTension(soilLayer.Soil);
                    young = soilLayer.Soil.Flac_Young?.Value ?? Flac2DDefaultSoilAttributes.DefaultYoung(soilLayer.Soil);
                }

                generateScripForFlac.Add($"zone property density {DoubleToStringInvariant(gammaFlac)} young {DoubleToStringInvariant(young)} poisson {DoubleToStringInvariant(poisson)} " +
                                         $"cohesion {DoubleToStringInvariant(cohesion)} friction {DoubleToStringInvariant(friction)} " +
                                         $"dilation {DoubleToStringInvariant(dilation)} " +
                                         $"tension {DoubleToStringInvariant(tension)} " +
                                         $"range group \"{rangeGroup}\"");

                return;
            }
            
            // The elastic model writes only density, Young's modulus and Poisson's ratio.
            if (granuralSoilModel == FLACSoilModelEnum.ELASTIC)
            {
                double young;
                if(defaultValues)
                {
                    young = Flac2DDefaultSoilAttributes.DefaultYoung(soilLayer.Soil);
                }
                else
                {
                    young = soilLayer.Soil.Flac_Young?.Value ?? Flac2DDefaultSoilAttributes.DefaultYoung(soilLayer.Soil);
                }

                generateScripForFlac.Add($"zone property density {DoubleToStringInvariant(gammaFlac)} young {DoubleToStringInvariant(young)} poisson {DoubleToStringInvariant(poisson)} " +
                                         $"range group \"{rangeGroup}\"");
                return;
            }
        }

        /// <summary>
        /// Maps an enum name string to the lowercase, hyphenated model keyword. For example,
        /// "PLASTIC_HARDENING" becomes "plastic-hardening".
        /// </summary>
        private string GetCorrectNameOfSoilModel(string granuralSoilModel)
        {
            switch(granuralSoilModel)
            {
                case "PLASTIC_HARDENING":
                    return FLACSoilModelEnum.PLASTIC_HARDENING.ToString().Replace("_", "-").ToLower();
                case "MOHR_COULOMB":
                    return  FLACSoilModelEnum.MOHR_COULOMB.ToString().Replace("_", "-").ToLower();
                case "MODIFIED_CAMCLAY":
                    // "CAMCLAY" is replaced while the text is still uppercase, because the match
                    // is case-sensitive. "MODIFIED_CAMCLAY" becomes "MODIFIED-CAMCLAY", then
                    // "MODIFIED-CAM-CLAY", then "modified-cam-clay".
                    return FLACSoilModelEnum.MODIFIED_CAMCLAY.ToString().Replace("_", "-").Replace("CAMCLAY", "CAM-CLAY").ToLower();
                case "SOFT_SOIL":
                    return FLACSoilModelEnum.SOFT_SOIL.ToString().Replace("_", "-").ToLower();
                case "ELASTIC":
                    // ELASTIC has no underscore, so it is only lowercased.
                    return FLACSoilModelEnum.ELASTIC.ToString().ToLower();
            }

            // Any unmatched name, including null (a string switch on null matches no case), yields
            // an empty string.
            return "";
        }

        #endregion
        
        
        #region Stage Process For Script

        /// <summary>
        /// Returns a fresh list holding a history of the maximum unbalanced mechanical force
        /// followed by contour plots of displacement and stress. Plots are separated by blank
        /// lines.
        /// </summary>
        private List<string> GenerateModelHistory()
        {
            List<string> localStage = new List<string>();
        
            // Generate the commands for model histories
            localStage.Add("model history name \"Unbalanced Maximum\" mechanical unbalanced-maximum");
        
            // Generate the commands for plots
            localStage.Add("plot create \"Maximum Unbalanced Ratio\"");
            // The history name referenced here must match the name given in the "model history"
            // command exactly, or the chart has nothing to show.
            localStage.Add("plot \"Maximum Unbalanced Ratio\" item create chart-history active on history \"Unbalanced Maximum\"");
            localStage.Add(string.Empty);

            localStage.Add("plot create \"X Displacements\"");
            localStage.Add("plot \"X Displacements\" item create zone active on contour displacement component x");
            localStage.Add(string.Empty);
            
            localStage.Add("plot create \"Y Displacements\"");
            localStage.Add("plot \"Y Displacements\" item create zone active on contour displacement component y");
            localStage.Add(string.Empty);
            
            localStage.Add("plot create \"X Stresses\"");
            localStage.Add("plot \"X Stresses\" item create zone active on contour stress quantity xx");
            localStage.Add(string.Empty);
            
            localStage.Add("plot create \"Y Stresses\"");
            // No blank line follows the last stress plot. A separator is added only when water
            // plots come next, so the list never ends with a blank line.
            localStage.Add("plot \"Y Stresses\" item create zone active on contour stress quantity yy");

            // Pore-pressure and saturation plots are added only when IncludeWater reports that the
            // model has water.
            if (IncludeWater())
            {
                localStage.Add(string.Empty);
                localStage.Add("plot create \"Pore Pressure\"");
                localStage.Add("plot \"Pore Pressure\" item create zone active on contour pore-pressure");
                localStage.Add(string.Empty);
                localStage.Add("plot create \"Saturation\"");
                localStage.Add("plot \"Saturation\" item create zone active on contour saturation");
            }
            
            return localStage;
        }
        
        /// <summary>
        /// Appends horizontal and vertical displacement histories, each with its own chart, for one
        /// wall. The two histories at the wall's ZMin are always written. The two at Z are written
        /// only when isWallWithMaxZ is true. Model Z is written as the FLAC y coordinate, and the
        /// node position is (X, Z).
        /// </summary>
        private void GenerateWallsHistory(ref List<string> localStage, WallElement currentWall, bool isWallWithMaxZ)
        {
            localStage.Add(";Wall_" + currentWall.Wall.WallPlacement.ToString().ToLower() + " histories");
            
            if (isWallWithMaxZ)
            {
                // The history name carries its own double quotes, so it can be pasted directly
                // into the node history, plot create and chart commands that follow.
                string historyXName = $"\"Wall_{currentWall.Wall.WallPlacement.ToString().ToLower()} "
                                      + $"- Horizontal Displacement at y={DoubleToStringInvariant(currentWall.Z.Value.Value)}\"";

                // The vertical name is derived from the horizontal one by swapping the word, so
                // both labels stay identical apart from the direction.
                string historyYName = historyXName.Replace("Horizontal", "Vertical");

                localStage.Add("structure node history  name " + historyXName + " "
                               + "displacement-x position "
                               + $"({DoubleToStringInvariant(currentWall.X.Value.Value)},{DoubleToStringInvariant(currentWall.Z.Value.Value)})");
                localStage.Add("plot create " + historyXName);
                localStage.Add("plot " + historyXName + " item create chart-history active on history " + historyXName);
                localStage.Add(string.Empty);
                

                localStage.Add("structure node history  name " + historyYName + " "
                               + "displacement-y position "
                               + $"({DoubleToStringInvariant(currentWall.X.Value.Value)},{DoubleToStringInvariant(currentWall.Z.Value.Value)})");
                localStage.Add("plot create " + historyYName);
                localStage.Add("plot " + historyYName + " item create chart-history active on history " + historyYName);
                localStage.Add(string.Empty);
            }
            
            // These histories sit at the wall's lower coordinate ZMin and are emitted for every
            // wall regardless of isWallWithMaxZ.
            string historyXNameMinZ = $"\"Wall_{currentWall.Wall.WallPlacement.ToString().ToLower()} "
                                  + $"- Horizontal Displacement at y={DoubleToStringInvariant(currentWall.ZMin.Value.Value)}\"";

            string historyYNameMinZ = historyXNameMinZ.Replace("Horizontal", "Vertical");

            localStage.Add("structure node history  name " + historyXNameMinZ + " "
                           + "displacement-x position "
                           + $"({DoubleToStringInvariant(currentWall.X.Value.Value)},{DoubleToStringInvariant(currentWall.ZMin.Value.Value)})");
            localStage.Add("plot create " + historyXNameMinZ);
            localStage.Add("plot " + historyXNameMinZ + " item create chart-history active on history " + historyXNameMinZ);
            localStage.Add(string.Empty);

            localStage.Add("structure node history  name " + historyYNameMinZ + " "
                           + "displacement-y position "
                           + $"({DoubleToStringInvariant(currentWall.X.Value.Value)},{DoubleToStringInvariant(currentWall.ZMin.Value.Value)})");
            localStage.Add("plot create " + historyYNameMinZ);
            localStage.Add("plot " + historyYNameMinZ + " item create chart-history active on history " + historyYNameMinZ);
            localStage.Add(string.Empty);
        }

        /// <summary>
        /// Appends a cable axial force history at the tieback head position (X, Z) together with
        /// its chart, surrounded by blank lines. Names are built from Id, so two tiebacks with the
        /// same Id would produce the same history and plot name.
        /// </summary>
        private void GenerateTiebackHistory(ref List<string> localStage, BaseStructuralElement currentTieback)
        {
            localStage.Add(string.Empty);
            localStage.Add($"; Generating the tieback {currentTieback.Name}:{currentTieback.Id} histories");
            localStage.Add($"structure cable history name \"Cable {currentTieback.Id} Axial Force (head)\" force position " +
                           $"({DoubleToStringInvariant(currentTieback.X.Value.Value)},{DoubleToStringInvariant(currentTieback.Z.Value.Value)})");
            localStage.Add($"plot create \"Cable {currentTieback.Id} Axial Force (head)\"");
            localStage.Add($"plot \"Cable {currentTieback.Id} Axial Force (head)\" item create chart-history active on history \"Cable {currentTieback.Id} Axial Force (head)\"");

            localStage.Add(string.Empty);
        }
        #endregion
        
        #region ICalculationService

        private double CalculateWalerStiffness(double spacing, double angle, Waler waler)
        {
            double e = 0;
            double i = 0;

            if (waler.Section.WalerSectionType == WalerSectionTypeEnum.RECTANGULAR)
            {
                double height = waler.Section.Height.Value.Value;
                double width = waler.Section.Width.Value.Value;                
                if (waler.OrientationInherited)
                {
                    // Rectangular inertia is height·width³/12, reduced by cos² of the angle when
                    // the orientation is inherited. For example, 0.5 by 0.4 gives 0.0026667, and
                    // at 30° (cos² = 0.75) this becomes 0.002.
                    i = (height * System.Math.Pow(width, 3) / 12) * System.Math.Pow(System.Math.Cos(angle * System.Math.PI / 180), 2);
                }
                else
                {
                    i = (height * System.Math.Pow(width, 3) / 12);
                }
                // Rectangular walers take their modulus from the concrete material.
                e = waler.Section.ConcreteMaterial.Elastic.Value.Value;
            }
            else if (waler.Section.WalerSectionType == WalerSectionTypeEnum.H || waler.Section.WalerSectionType == WalerSectionTypeEnum.CC || waler.Section.WalerSectionType == WalerSectionTypeEnum.HH)
            {
                if (waler.OrientationInherited)
                {
                    // Steel profiles use the profile's Ix, with the same cos² reduction applied
                    // when the orientation is inherited.
                    i = (waler.Section.SteelProfile.Ix.Value.Value) * System.Math.Pow(System.Math.Cos(angle * System.Math.PI / 180), 2);
                }
                else
                {
                    i = (waler.Section.SteelProfile.Ix.Value.Value);
                }

                if (waler.Section.WalerSectionType == WalerSectionTypeEnum.CC || waler.Section.WalerSectionType == WalerSectionTypeEnum.HH)
                {
                    // Doubling is applied after the cos² reduction, so it multiplies the already
                    // reduced inertia. The double channel and the double H count two profiles; a
                    // single H is not doubled.
                    i *= 2;
                }

                // H, CC and HH sections take their modulus from the steel material.
                e = waler.Section.SteelMaterial.Elastic.Value.Value;
            }

            double ei = e * i;
            // Alfa1 and Alfa2 scale spacing² into two extra terms that add to the compliance
            // below.
            double s2 = waler.Alfa1 * System.Math.Pow(spacing, 2);
            double s3 = waler.Alfa2 * System.Math.Pow(spacing, 2);
            // s4 is a compliance made of a spacing⁴ term plus a spacing²·(s2+s3) term, each
            // divided by ei. The stiffness is its reciprocal. For example, ei = 60000, spacing 2
            // and both alfas 0 give s4 = 0.0130208·16/60000 ≈ 3.472e-6, so the stiffness is
            // 288000.
            double s4 = ((0.013020833333333334) * System.Math.Pow(spacing, 4) / ei) + ((0.0625) * System.Math.Pow(spacing, 2) * (s2 + s3) / ei);
            return 1 / s4;
        }
        
        /// <summary>
        /// Passes the tieback's horizontal spacing and angle to the overload above. A tieback
        /// without a waler returns -1, which callers must treat as "no waler" rather than as a
        /// stiffness.
        /// </summary>
        private double CalculateWalerStiffness(TieBack tieBack)
        {
            if (tieBack.HasWaler)
            {
                return CalculateWalerStiffness(tieBack.HorizontalSpacing.Value.Value, tieBack.Angle.Value.Value, tieBack.Waler);
            }
            return -1;
        }
        
        #endregion

        #region Utility

        /// <summary>
        /// Formats numbers with the invariant culture so that 1.5 is written as "1.5" and not "1,5"
        /// on machines using a comma decimal separator. This keeps the script readable by FLAC
        /// whatever the user's locale.
        /// </summary>
        private string DoubleToStringInvariant(double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
