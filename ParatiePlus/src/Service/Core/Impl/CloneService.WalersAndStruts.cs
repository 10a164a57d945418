/*
 * Makes copies of walers, tiebacks and struts, and of their per-stage dependent data. Each copy
 * gets a new Guid. Each physical quantity is rebuilt from its value, and a null quantity becomes
 * zero. References to walls, walers and support elements are redirected through the shared mapping
 * dictionaries, so an original already in a mapping resolves to its recorded copy. Walls should be
 * in wallMapping before these methods run. Struts and tiebacks register themselves before cloning
 * their walers, so a waler that points back finds the new copy. The dependent-data methods run
 * after the elements and stages are cloned, because entries without a mapped key are dropped.
 */
using System.Collections.Generic;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class CloneService : ICloneService
    {
        /// <summary>
        /// Null gives null. Results are memoized in walerMapping, so a waler shared by a strut and
        /// its second side, or reached from several elements, yields a single copy.
        /// </summary>
        public Waler CloneWaler(Waler waler)
        {
            if (waler == null)
            {
                return null;
            }

            // Check if the waler has already been cloned
            if (walerMapping.ContainsKey(waler))
            {
                // Returns the earlier copy, so no second Guid is made and no references are
                // rewired again.
                return walerMapping[waler];
            }

            // Create a new waler
            Waler clonedWaler = new Waler()
            {
                Id = GuidGenerator.GenerateNewGuid(),
                HorizontalSpacing = waler.HorizontalSpacing != null ? new PhysicalLength(waler.HorizontalSpacing.Value) : new PhysicalLength(0),
                Name = waler.Name,
                PreStress = waler.PreStress != null ? new PhysicalForce(waler.PreStress.Value) : new PhysicalForce(0),
                AxialForce = waler.AxialForce != null ? new PhysicalForce(waler.AxialForce.Value) : new PhysicalForce(0),
                Z = waler.Z != null ? new PhysicalLength(waler.Z.Value) : new PhysicalLength(0),
                Section = waler.Section,
                Alfa1 = waler.Alfa1,
                Alfa2 = waler.Alfa2,
                Angle = waler.Angle,
                CalculationAssumption = waler.CalculationAssumption,
                OrientationInherited = waler.OrientationInherited,
                ParatieAnalysis = waler.ParatieAnalysis,
                Verification = waler.Verification,
                Wall = waler.Wall
            };

            // Picks the copied support element by its runtime type. Tieback and spring copies are
            // used only when mapped, otherwise the copy's StructuralElement is left unset. Strut
            // and raker use the indexer directly, so the original must already be in strutMapping
            // or rakerMapping or a KeyNotFoundException is thrown. CloneStrut meets this by
            // registering the strut first. Any other type leaves StructuralElement unset.
            if (waler.StructuralElement is TieBack && tiebackMapping.ContainsKey(waler.StructuralElement as TieBack))
            {
                clonedWaler.StructuralElement = tiebackMapping[waler.StructuralElement as TieBack];
            }
            else if (waler.StructuralElement is Spring && springMapping.ContainsKey(waler.StructuralElement as Spring))
            {
                clonedWaler.StructuralElement = springMapping[waler.StructuralElement as Spring];
            }
            else if (waler.StructuralElement is Strut)
            {
                clonedWaler.StructuralElement = strutMapping[waler.StructuralElement as Strut];
            }
            else if (waler.StructuralElement is Raker)
            {
                clonedWaler.StructuralElement = rakerMapping[waler.StructuralElement as Raker];
            }

            // When the wall has a copy, it replaces the original wall set in the initializer.
            // Otherwise the copy keeps pointing at the original wall.
            if (wallMapping.ContainsKey(waler.Wall))
            {
                clonedWaler.Wall = wallMapping[waler.Wall];
            }

            // Add the waler to the mapping
            if (!walerMapping.ContainsKey(waler))
            {
                // Recording the copy lets later CloneWaler calls and CloneWalerDependentData
                // resolve this original.
                walerMapping.Add(waler, clonedWaler);
            }

            return clonedWaler;
        }

        /// <summary>
        /// Rebuilds the waler → stage → data map so that its keys are the cloned walers and the new
        /// stages, with each value deep-copied. Walers missing from walerMapping and stages missing
        /// from stagesMapping are skipped. For example, data for W with stages S1 and S2, when only
        /// S1 is mapped, gives W' → {S1' → copy of the S1 data}.
        /// </summary>
        public Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> CloneWalerDependentData(
            Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping)
        {
            var result = new Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>>();

            foreach (var pair in dependentData)
            {
                if (walerMapping.ContainsKey(pair.Key))
                {
                    var clonedWaler = walerMapping[pair.Key];
                    // The inner dictionary is created even if none of the waler's stages are
                    // mapped, so a cloned waler can end up with an empty stage map.
                    result.Add(clonedWaler, new Dictionary<Stage, WalerStageDependentData>());

                    foreach (var stagePair in pair.Value)
                    {
                        var oldStage = stagePair.Key;
                        if (stagesMapping.ContainsKey(oldStage))
                        {
                            var newStage = stagesMapping[oldStage];
                            result[clonedWaler].Add(newStage, CloneWalerStageDependentData(stagePair.Value));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the original waler and stage keys and copies only the stage data. A null input
        /// gives an empty dictionary.
        /// </summary>
        public Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> CloneWalerDependentDataTO(
            Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>> dependentData
            )
        {
            var result = new Dictionary<Waler, Dictionary<Stage, WalerStageDependentData>>();

            if (dependentData != null)
            {
                foreach (var pair in dependentData)
                {
                    result.Add(pair.Key, new Dictionary<Stage, WalerStageDependentData>());

                    foreach (var stagePair in pair.Value)
                    {
                        var oldStage = stagePair.Key;
                        result[pair.Key].Add(oldStage, CloneWalerStageDependentData(stagePair.Value));
                    }
                }
            }

            return result;
        }

        public TieBack CloneTieBack(TieBack tieBack)
        {
            // Not memoized: every call makes a fresh copy and overwrites the tiebackMapping entry.
            // Section, CustomVerificationParameters, GeopileOwner and the flags are assigned
            // directly. Quantities are rebuilt from their values, with null becoming 0.
            TieBack cloned = new TieBack
            {
                Id = GuidGenerator.GenerateNewGuid(),
                AlfaCoefficient = new PhysicalPure(tieBack.AlfaCoefficient != null ? tieBack.AlfaCoefficient.Value : 0),
                Angle = new PhysicalAngle(tieBack.Angle != null ? tieBack.Angle.Value : 0),
                BondDiameter = tieBack.BondDiameter != null ? new PhysicalLength(tieBack.BondDiameter.Value) : new PhysicalLength(0),
                BondLength = tieBack.BondLength != null ? new PhysicalLength(tieBack.BondLength.Value) : new PhysicalLength(0),
                ConsiderPlasticBehavior = tieBack.ConsiderPlasticBehavior,
                CustomVerificationParameters = tieBack.CustomVerificationParameters,
                DrillingDiameter = new PhysicalLength(tieBack.DrillingDiameter != null ? tieBack.DrillingDiameter.Value : 0),
                EffectiveBondLength = tieBack.EffectiveBondLength != null ? new PhysicalPure(tieBack.EffectiveBondLength.Value) : new PhysicalPure(0),
                FreeLength = tieBack.FreeLength != null ? new PhysicalLength(tieBack.FreeLength.Value) : new PhysicalLength(0),
                GroutingMethod = tieBack.GroutingMethod,
                HasWaler = tieBack.HasWaler,
                HorizontalSpacing = tieBack.HorizontalSpacing != null ? new PhysicalLength(tieBack.HorizontalSpacing.Value) : new PhysicalLength(0),
                IsConnectedToSlaveNode = tieBack.IsConnectedToSlaveNode,
                LfixPercentage = tieBack.LfixPercentage != null ? new PhysicalPercentage(tieBack.LfixPercentage.Value) : new PhysicalPercentage(0),
                Name = tieBack.Name,
                PermanentAnchor = tieBack.PermanentAnchor,
                PreStress = tieBack.PreStress != null ? new PhysicalForce(tieBack.PreStress.Value) : new PhysicalForce(0),
                Qskin = new PhysicalPressure(tieBack.Qskin != null ? tieBack.Qskin.Value : 0),
                Section = tieBack.Section,
                UltimateLoad = tieBack.UltimateLoad != null ? new PhysicalForce(tieBack.UltimateLoad.Value) : new PhysicalForce(0),
                Z = tieBack.Z != null ? new PhysicalLength(tieBack.Z.Value) : new PhysicalLength(0),
                GeopileOwner = tieBack.GeopileOwner
            };

            // Wall is not set in the initializer, so when the wall has no copy the cloned
            // tieback's Wall keeps whatever the TieBack constructor gives it.
            if (wallMapping.ContainsKey(tieBack.Wall))
            {
                cloned.Wall = wallMapping[tieBack.Wall];
            }

            // Registration happens before the waler is cloned. CloneWaler then finds this copy in
            // tiebackMapping and links it as the waler's StructuralElement.
            if (!tiebackMapping.ContainsKey(tieBack))
            {
                tiebackMapping.Add(tieBack, cloned);
            }
            else
            {
                // A repeated clone of the same tieback replaces the earlier entry, so later
                // lookups get the newest copy.
                tiebackMapping[tieBack] = cloned;
            }

            // An already-cloned waler is reused. Otherwise CloneWaler makes one, which also
            // records it in walerMapping.
            if (tieBack.Waler == null)
            {
                cloned.Waler = null;
            }
            else if (walerMapping.ContainsKey(tieBack.Waler))
            {
                cloned.Waler = walerMapping[tieBack.Waler];
            }
            else
            {
                cloned.Waler = CloneWaler(tieBack.Waler);
            }

            // These quantities are copied after the waler link and follow the same rule of null
            // giving zero. FoundationMovement is assigned directly.
            cloned.WallMovementFraction = tieBack.WallMovementFraction != null ? new PhysicalPercentage(tieBack.WallMovementFraction.Value) : new PhysicalPercentage(0);
            cloned.FoundationMovement = tieBack.FoundationMovement;
            cloned.ElevationOnWall = tieBack.ElevationOnWall != null ? new PhysicalLength(tieBack.ElevationOnWall.Value) : new PhysicalLength(0);
            cloned.Flac_TypicalGroutMovement = tieBack.Flac_TypicalGroutMovement != null ? new PhysicalLength(tieBack.Flac_TypicalGroutMovement.Value) : new PhysicalLength(0);

            return cloned;
        }

        /// <summary>
        /// Same rebuild as CloneWalerDependentData, but for struts keyed through strutMapping.
        /// Struts or stages without a copy are skipped.
        /// </summary>
        public Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> CloneStrutDependentData(
            Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> dependentData,
            IDictionary<Stage, Stage> stagesMapping)
        {
            var result = new Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>>();

            foreach (var pair in dependentData)
            {
                if (strutMapping.ContainsKey(pair.Key))
                {
                    var clonedStrut = strutMapping[pair.Key];
                    // The inner dictionary is added before the stage check, so a mapped strut
                    // whose stages are all unmapped gets an empty entry.
                    result.Add(clonedStrut, new Dictionary<Stage, StrutStageDependentData>());


                    foreach (var stagePair in pair.Value)
                    {
                        var oldStage = stagePair.Key;
                        if (stagesMapping.ContainsKey(oldStage))
                        {
                            var newStage = stagesMapping[oldStage];
                            result[clonedStrut].Add(newStage, CloneStrutStageDependentData(stagePair.Value));
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the original strut and stage keys and deep-copies only the values. Unlike the
        /// waler version there is no null check, so dependentData must not be null.
        /// </summary>
        public Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> CloneStrutDependentDataTO(
            Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>> dependentData)
        {
            var result = new Dictionary<Strut, Dictionary<Stage, StrutStageDependentData>>();

            foreach (var pair in dependentData)
            {
                result.Add(pair.Key, new Dictionary<Stage, StrutStageDependentData>());

                foreach (var stagePair in pair.Value)
                {
                    var oldStage = stagePair.Key;
                    result[pair.Key].Add(oldStage, CloneStrutStageDependentData(stagePair.Value));
                }
            }

            return result;
        }

        public Strut CloneStrut(Strut strut)
        {
            // Not memoized, like CloneTieBack. A missing HorizontalSpacing does not become 0: it
            // becomes 1 length unit of M_KN_S_K converted into the current project's unit system.
            // That conversion needs ServiceLocator.MainModelService to return a project. Section
            // is shared, and the other quantities are rebuilt with null becoming 0.
            Strut cloned = new Strut(GuidGenerator.GenerateNewGuid())
            {
                Angle = strut.Angle != null ? new PhysicalAngle(strut.Angle.Value) : new PhysicalAngle(0),
                HasLeftWaler = strut.HasLeftWaler,
                HasRightWaler = strut.HasRightWaler,
                HorizontalSpacing = strut.HorizontalSpacing != null ? new PhysicalLength(strut.HorizontalSpacing.Value) : new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value),
                PreStress = new PhysicalForce(strut.PreStress != null ? strut.PreStress.Value : 0),
                IsConnectedToSlaveNode = strut.IsConnectedToSlaveNode,
                IsTensionAllowed = strut.IsTensionAllowed,
                Name = strut.Name,
                Section = strut.Section,
                Z = strut.Z != null ? new PhysicalLength(strut.Z.Value) : new PhysicalLength(0)
            };

            // Wall is not set in the initializer, so an unmapped wall leaves the Strut
            // constructor's value.
            if (wallMapping.ContainsKey(strut.Wall))
            {
                cloned.Wall = wallMapping[strut.Wall];
            }

            // A second wall that is present but has no copy leaves SecondWall unset on the copy.
            if (strut.SecondWall == null)
            {
                cloned.SecondWall = null;
            }
            else if (wallMapping.ContainsKey(strut.SecondWall))
            {
                cloned.SecondWall = wallMapping[strut.SecondWall];
            }

            // The strut is registered before its walers are cloned, so a waler that points back
            // at this strut resolves to this copy through strutMapping.
            if (!strutMapping.ContainsKey(strut))
            {
                strutMapping.Add(strut, cloned);
            }
            else
            {
                strutMapping[strut] = cloned;
            }

            if (strut.Waler == null)
            {
                cloned.Waler = null;
            }
            else if (walerMapping.ContainsKey(strut.Waler))
            {
                cloned.Waler = walerMapping[strut.Waler];
            }
            else
            {
                // CloneWaler resolves this strut through strutMapping, which is already filled
                // above.
                cloned.Waler = CloneWaler(strut.Waler);
            }

            // Handled the same way as the first waler. When both sides use the same waler, the
            // memoized CloneWaler returns the same copy for both.
            if (strut.SecondWaler == null)
            {
                cloned.SecondWaler = null;
            }
            else if (walerMapping.ContainsKey(strut.SecondWaler))
            {
                cloned.SecondWaler = walerMapping[strut.SecondWaler];
            }
            else
            {
                cloned.SecondWaler = CloneWaler(strut.SecondWaler);
            }

            // The strut was already registered before its walers were cloned. A repeated clone
            // replaces the earlier entry.
            if (!strutMapping.ContainsKey(strut))
            {
                strutMapping.Add(strut, cloned);
            }
            else
            {
                strutMapping[strut] = cloned;
            }

            // The returned strut is the value now stored in strutMapping for the original.
            return cloned;

        }
    }
}
