/*
 * Records an edit of the model's five material lists (steel, concrete, steel rebar, wood and user)
 * as an undoable action. The constructor takes a snapshot of the model's current materials and of
 * every design section's material-to-stage data, and copies the edited lists passed in by the
 * caller. ExecuteCore turns the new lists into model objects through the five per-kind helpers and
 * stores them. It then drops any design-section association whose material is no longer in any
 * list. UnExecuteCore rebuilds the old lists through the same helpers and puts the saved section
 * dictionaries back.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ParatiePlus.Command
{
    public class ModifyMaterialsListAction : ParatiePlusAction
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ModifyMaterialsListAction));

        /// <summary>
        /// One old/new pair per material kind. Each old list is read from the model at construction
        /// and each new list is copied from the caller. Every pair feeds both HasDataChanged and
        /// the rebuild done in Execute or UnExecute.
        /// </summary>
        private List<SteelMaterialTO> oldSteelMaterialsTOList;
        private List<SteelMaterialTO> newSteelMaterialsTOList;
        private List<ConcreteMaterialTO> oldConcreteMaterialsTOList;
        private List<ConcreteMaterialTO> newConcreteMaterialsTOList;
        private List<SteelRebarMaterialTO> oldSteelRebarMaterialsTOList;
        private List<SteelRebarMaterialTO> newSteelRebarMaterialsTOList;
        private List<WoodMaterialTO> oldWoodMaterialsTOList;
        private List<WoodMaterialTO> newWoodMaterialsTOList;
        private List<UserMaterialTO> oldUserMaterialsTOList;
        private List<UserMaterialTO> newUserMaterialsTOList;

        // alla chiave del DesignSectionId viene associato l'old Dictionary dell'old StageMaterialDependentDataDictionary
        private Dictionary<int, Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>>> oldStageDependentDataByDesignSectionId; // !ATTENZIONE!: non fare confusione, se si ha una associazione materiale-> fase vuol dire che il materiale è presente in quella fase, se non è in una fase il materiale non deve essere associato.

        /// <summary>
        /// Build this before the edit is applied to the model. The old lists and section data are
        /// read from MainModelService here, so building it afterwards would capture the edited
        /// state as the undo target.
        /// </summary>
        public ModifyMaterialsListAction(ObservableCollection<SteelMaterialTO> steelMaterialsTOList, ObservableCollection<ConcreteMaterialTO> concreteMaterialsTOList, ObservableCollection<SteelRebarMaterialTO> steelRebarMaterialsTOList, ObservableCollection<WoodMaterialTO> woodMaterialsTOList, ObservableCollection<UserMaterialTO> userMaterialsTOList)
        {
            // The action only changes model-wide lists through MainModelService and never reads
            // StageId, so it is not bound to a stage.
            StageId = -1;

            //steel

            oldSteelMaterialsTOList = SteelMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetSteelMaterials());

            // Each incoming item goes through Clone into a list owned by this action. Adding or
            // removing items in the caller's ObservableCollection later does not change what
            // Execute applies.
            newSteelMaterialsTOList = new List<SteelMaterialTO>();
            foreach (var item in steelMaterialsTOList)
            {
                newSteelMaterialsTOList.Add(SteelMaterialTO.Clone(item));
            }

            //concrete

            oldConcreteMaterialsTOList = ConcreteMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetConcreteMaterials());

            // Same pattern as steel: the old list is a snapshot from the model and the new list is
            // copied from the caller.
            newConcreteMaterialsTOList = new List<ConcreteMaterialTO>();
            foreach (var item in concreteMaterialsTOList)
            {
                newConcreteMaterialsTOList.Add(ConcreteMaterialTO.Clone(item));
            }

            // steelRebar

            oldSteelRebarMaterialsTOList = SteelRebarMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetSteelRebarMaterials());

            newSteelRebarMaterialsTOList = new List<SteelRebarMaterialTO>();
            foreach (var item in steelRebarMaterialsTOList)
            {
                newSteelRebarMaterialsTOList.Add(SteelRebarMaterialTO.Clone(item));
            }

            // wood

            oldWoodMaterialsTOList = WoodMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetWoodMaterials());

            newWoodMaterialsTOList = new List<WoodMaterialTO>();
            foreach (var item in woodMaterialsTOList)
            {
                newWoodMaterialsTOList.Add(WoodMaterialTO.Clone(item));
            }

            // user

            oldUserMaterialsTOList = UserMaterialTO.CreateTOList(ServiceLocator.MainModelService.GetUserMaterials());

            newUserMaterialsTOList = new List<UserMaterialTO>();
            foreach (var item in userMaterialsTOList)
            {
                newUserMaterialsTOList.Add(UserMaterialTO.Clone(item));
            }

            // oldStageDependentDataByDesignSectionId
            oldStageDependentDataByDesignSectionId = new Dictionary<int, Dictionary<BaseMaterial, Dictionary<Stage, MaterialStageDependentData>>>();
            // Every design section present now gets an entry keyed by its Id, holding a cloned
            // copy of its material-to-stage dictionary. UnExecuteCore restores from these entries.
            // Dictionary.Add throws if two sections share an Id.
            foreach (var designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                oldStageDependentDataByDesignSectionId.Add(designSection.Id, ServiceLocator.CloneService.CloneMaterialDependentDataTO(designSection.StageMaterialDependentDataDictionary));
            }

            Name = "ModifyMaterialsListAction";
        }

        #region ICommand Members

        /// <summary>
        /// Gets the name of the current action.
        /// </summary>
        public override string Name { get; set; }

        /// <summary>
        /// </summary>
        /// <returns>true if the current action provokes an invalidation of teh analysis</returns>
        public override bool IsInvalidatingAnalysis()
        {
            // Any material edit invalidates the analysis, while stratigraphy, filtration and
            // slope-stability results are reported as untouched.
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return (int)InvalidationLevel.levelNone;
        }

        public override int IsInvalidatingFiltration()
        {
            return (int)InvalidationLevel.levelNone;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return false;
        }

        /// <summary>
        /// check if data are equal
        /// </summary>
        /// <returns></returns>
        public override bool HasDataChanged()
        {
            // Check if any material has change
            if (ContentListComparer.AreEqualByContents(oldSteelMaterialsTOList, newSteelMaterialsTOList) &&
                ContentListComparer.AreEqualByContents(oldConcreteMaterialsTOList, newConcreteMaterialsTOList) &&
                ContentListComparer.AreEqualByContents(oldSteelRebarMaterialsTOList, newSteelRebarMaterialsTOList) &&
                ContentListComparer.AreEqualByContents(oldWoodMaterialsTOList, newWoodMaterialsTOList) &&
                ContentListComparer.AreEqualByContents(oldUserMaterialsTOList, newUserMaterialsTOList))
            {
                // Reached only when all five pairs match by contents. For example, if only the
                // wood lists differ, the fourth check fails and the method returns true.
                return false;
            }
            return true;
        }

        protected override void ExecuteCore()
        {
            // Algorithm steel
            List<SteelMaterial> steelMaterialList = SteelAlgorithm(newSteelMaterialsTOList);
            // Each kind is rebuilt and stored before the association cleanup below, which checks
            // against these freshly built lists rather than re-reading the model.
            ServiceLocator.MainModelService.SetSteelMaterials(steelMaterialList);

            // Algorithm concrete
            List<ConcreteMaterial> concreteMaterialList = ConcreteAlgorithm(newConcreteMaterialsTOList);
            ServiceLocator.MainModelService.SetConcreteMaterials(concreteMaterialList);

            // Algorithm steelRebar
            List<SteelRebarMaterial> steelRebarMaterialList = SteelRebarAlgorithm(newSteelRebarMaterialsTOList);
            ServiceLocator.MainModelService.SetSteelRebarMaterials(steelRebarMaterialList);

            // Algorithm wood
            List<WoodMaterial> woodMaterialList = WoodAlgorithm(newWoodMaterialsTOList);
            ServiceLocator.MainModelService.SetWoodMaterials(woodMaterialList);


            // Algorithm user
            List<UserMaterial> userMaterialList = UserAlgorithm(newUserMaterialsTOList);
            ServiceLocator.MainModelService.SetUserMaterials(userMaterialList);

            // IMPORTANT: STATUS CHECK OF LIST
            List<BaseMaterial> tempAllValidMaterials = new List<BaseMaterial>();

            // Collects every material that survives the edit. The helpers hand back the existing
            // model object for each kept Id, so a kept material is the same object that already
            // keys a section's dictionary.
            tempAllValidMaterials.AddRange(steelMaterialList);
            tempAllValidMaterials.AddRange(concreteMaterialList);
            tempAllValidMaterials.AddRange(steelRebarMaterialList);
            tempAllValidMaterials.AddRange(woodMaterialList);
            tempAllValidMaterials.AddRange(userMaterialList);

            // se viene cancellato un materiale in questa azione, devo correggere le associazioni con i DesignSections:
            foreach (var item in ServiceLocator.MainModelService.GetDesignSections())
            {
                // Keys are gathered first and removed in a second pass, because removing from a
                // Dictionary while a foreach enumerates it makes the enumeration throw.
                List<BaseMaterial> materialsToRemove = new List<BaseMaterial>();
                foreach (var baseMaterial in item.StageMaterialDependentDataDictionary)
                {
                    // A key missing from every list is a material deleted in this edit. For
                    // example, if steel material 3 was removed, its entry and all its stage data
                    // are dropped from every section that had it.
                    if (!tempAllValidMaterials.Contains(baseMaterial.Key))
                    {
                        materialsToRemove.Add(baseMaterial.Key);
                    }
                }

                foreach (var baseMatToRemove in materialsToRemove)
                {
                    item.StageMaterialDependentDataDictionary.Remove(baseMatToRemove);
                }
            }

            #region Log

            // Logs the name of the first material of each kind, or nothing for an empty kind,
            // joined without separators.
            logger.Debug("=========== Exe: " + (ServiceLocator.MainModelService.GetSteelMaterials().Count > 0 ? ServiceLocator.MainModelService.GetSteelMaterials()[0].Name : string.Empty) + (ServiceLocator.MainModelService.GetConcreteMaterials().Count > 0 ? ServiceLocator.MainModelService.GetConcreteMaterials()[0].Name : string.Empty) + (ServiceLocator.MainModelService.GetSteelRebarMaterials().Count > 0 ? ServiceLocator.MainModelService.GetSteelRebarMaterials()[0].Name : string.Empty) + (ServiceLocator.MainModelService.GetWoodMaterials().Count > 0 ? ServiceLocator.MainModelService.GetWoodMaterials()[0].Name : string.Empty) + (ServiceLocator.MainModelService.GetUserMaterials().Count > 0 ? ServiceLocator.MainModelService.GetUserMaterials()[0].Name : string.Empty));

            #endregion Log
        }

        /// <summary>
        /// Rebuilds each kind from the old snapshot. Materials added by Execute have no entry there
        /// and drop out of the model. Materials deleted by Execute are re-created from their old Id
        /// and values if the model no longer returns them by Id.
        /// </summary>
        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.SetSteelMaterials(SteelAlgorithm(oldSteelMaterialsTOList));
            ServiceLocator.MainModelService.SetConcreteMaterials(ConcreteAlgorithm(oldConcreteMaterialsTOList));
            ServiceLocator.MainModelService.SetSteelRebarMaterials(SteelRebarAlgorithm(oldSteelRebarMaterialsTOList));
            ServiceLocator.MainModelService.SetWoodMaterials(WoodAlgorithm(oldWoodMaterialsTOList));
            ServiceLocator.MainModelService.SetUserMaterials(UserAlgorithm(oldUserMaterialsTOList));

            // disposizione degli old Dictionary sulle DesignSection
            foreach (DesignSection designSection in ServiceLocator.MainModelService.GetDesignSections())
            {
                // Only sections that existed when the action was built are restored; a section
                // created later keeps its current dictionary. Replacing the whole dictionary also
                // brings back the associations that ExecuteCore removed.
                if (oldStageDependentDataByDesignSectionId.ContainsKey(designSection.Id))
                {
                    // A copy of the cloned dictionary is assigned, so a later Execute cannot alter
                    // the stored snapshot.
                    designSection.StageMaterialDependentDataDictionary =
                        ServiceLocator.CloneService.CloneMaterialDependentDataTO(oldStageDependentDataByDesignSectionId[designSection.Id]);
                }
            }

            #region Log

            // Same summary log as in ExecuteCore, written after the undo.
            logger.Debug("=========== Exe: " + (ServiceLocator.MainModelService.GetSteelMaterials().Count > 0 ? ServiceLocator.MainModelService.GetSteelMaterials()[0].Name : string.Empty) + (ServiceLocator.MainModelService.GetConcreteMaterials().Count > 0 ? ServiceLocator.MainModelService.GetConcreteMaterials()[0].Name : string.Empty) + (ServiceLocator.MainModelService.GetSteelRebarMaterials().Count > 0 ? ServiceLocator.MainModelService.GetSteelRebarMaterials()[0].Name : string.Empty) + (ServiceLocator.MainModelService.GetWoodMaterials().Count > 0 ? ServiceLocator.MainModelService.GetWoodMaterials()[0].Name : string.Empty) + (ServiceLocator.MainModelService.GetUserMaterials().Count > 0 ? ServiceLocator.MainModelService.GetUserMaterials()[0].Name : string.Empty));

            #endregion Log
        }

        #endregion ICommand Members

        #region Private methods

        #region private List<Objects> Algorithm (List<ObjectsTO> ObjectsTOList)

        /// <summary>
        /// For each TO the model's steel material with that Id is reused and overwritten, or a new
        /// one is created when none exists. The result follows the TO order and keeps object
        /// identity by Id across edits. Fields not copied below keep their current values on a
        /// reused object. An empty input gives an empty list, which clears that kind.
        /// </summary>
        private List<SteelMaterial> SteelAlgorithm(List<SteelMaterialTO> steelMaterialTOList)
        {
            List<SteelMaterial> steelMaterialList = new List<SteelMaterial>();
            foreach (var steelMaterialTO in steelMaterialTOList)
            {
                SteelMaterial steelMaterial = ServiceLocator.MainModelService.GetSteelMaterialById(steelMaterialTO.Id);
                if (steelMaterial == null)
                {
                    steelMaterial = new SteelMaterial(steelMaterialTO.Id);
                }

                steelMaterial.Name = steelMaterialTO.Name;
                steelMaterial.Density = steelMaterialTO.Density;
                steelMaterial.Elastic = steelMaterialTO.Elastic;

                // A new list replaces the old one, so entries dropped from the TO do not linger.
                // The entries added are the TO's own objects.
                steelMaterial.StrengthByThickness = new List<SteelStrengthByThickness>();
                foreach (SteelStrengthByThickness item in steelMaterialTO.StrengthByThickness)
                {
                    steelMaterial.StrengthByThickness.Add(item);
                }

                steelMaterialList.Add(steelMaterial);
            }

            return steelMaterialList;
        }

        /// <summary>
        /// Same reuse-or-create by Id as SteelAlgorithm, also copying characteristic tension
        /// strength and strength.
        /// </summary>
        private List<ConcreteMaterial> ConcreteAlgorithm(List<ConcreteMaterialTO> concreteMaterialTOList)
        {
            List<ConcreteMaterial> concreteMaterialList = new List<ConcreteMaterial>();
            foreach (var concreteMaterialTO in concreteMaterialTOList)
            {
                ConcreteMaterial concreteMaterial = ServiceLocator.MainModelService.GetConcreteMaterialById(concreteMaterialTO.Id);

                if (concreteMaterial == null)
                {
                    concreteMaterial = new ConcreteMaterial(concreteMaterialTO.Id);
                }

                concreteMaterial.Name = concreteMaterialTO.Name;
                concreteMaterial.Density = concreteMaterialTO.Density;
                concreteMaterial.Elastic = concreteMaterialTO.Elastic;

                concreteMaterial.CharacteristicTensionStrength = concreteMaterialTO.CharacteristicTensionStrength;
                concreteMaterial.Strength = concreteMaterialTO.Strength;

                concreteMaterialList.Add(concreteMaterial);
            }

            return concreteMaterialList;
        }

        /// <summary>
        /// Same pattern; rebar copies no density, only name, elastic and strength.
        /// </summary>
        private List<SteelRebarMaterial> SteelRebarAlgorithm(List<SteelRebarMaterialTO> steelRebarMaterialTOList)
        {
            List<SteelRebarMaterial> steelRebarMaterialList = new List<SteelRebarMaterial>();
            foreach (var steelRebarMaterialTO in steelRebarMaterialTOList)
            {
                SteelRebarMaterial steelRebarMaterial = ServiceLocator.MainModelService.GetSteelRebarMaterialById(steelRebarMaterialTO.Id);
                if (steelRebarMaterial == null)
                {
                    steelRebarMaterial = new SteelRebarMaterial(steelRebarMaterialTO.Id);
                }

                steelRebarMaterial.Name = steelRebarMaterialTO.Name;
                steelRebarMaterial.Elastic = steelRebarMaterialTO.Elastic;

                steelRebarMaterial.Strength = steelRebarMaterialTO.Strength;

                steelRebarMaterialList.Add(steelRebarMaterial);
            }

            return steelRebarMaterialList;
        }

        /// <summary>
        /// Same pattern, with the three ultimate strengths copied in addition to name, density and
        /// elastic.
        /// </summary>
        private List<WoodMaterial> WoodAlgorithm(List<WoodMaterialTO> woodMaterialTOList)
        {
            List<WoodMaterial> woodMaterialList = new List<WoodMaterial>();
            foreach (var woodMaterialTO in woodMaterialTOList)
            {
                var woodMaterial = ServiceLocator.MainModelService.GetWoodMaterialById(woodMaterialTO.Id);
                if (woodMaterial == null)
                {
                    woodMaterial = new WoodMaterial(woodMaterialTO.Id);
                }

                woodMaterial.Name = woodMaterialTO.Name;
                woodMaterial.Density = woodMaterialTO.Density;
                woodMaterial.Elastic = woodMaterialTO.Elastic;

                woodMaterial.UltimateBendingStrength = woodMaterialTO.UltimateBendingStrength;
                woodMaterial.UltimateShearStrength = woodMaterialTO.UltimateShearStrength;
                woodMaterial.UltimateTensileStrength = woodMaterialTO.UltimateTensileStrength;
                woodMaterialList.Add(woodMaterial);
            }

            return woodMaterialList;
        }

        /// <summary>
        /// Same pattern; only name and elastic are copied, so any other field of an existing user
        /// material keeps its value.
        /// </summary>
        private List<UserMaterial> UserAlgorithm(List<UserMaterialTO> userMaterialTOList)
        {
            List<UserMaterial> userMaterialList = new List<UserMaterial>();
            foreach (var userMaterialTO in userMaterialTOList)
            {
                var userMaterial = ServiceLocator.MainModelService.GetUserMaterialById(userMaterialTO.Id);
                if (userMaterial == null)
                {
                    userMaterial = new UserMaterial(userMaterialTO.Id);
                }

                userMaterial.Name = userMaterialTO.Name;
                userMaterial.Elastic = userMaterialTO.Elastic;

                userMaterialList.Add(userMaterial);
            }

            return userMaterialList;
        }

        #endregion private List<Objects> Algorithm (List<ObjectsTO> ObjectsTOList)

        #endregion Private methods
    }
}
