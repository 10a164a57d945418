using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;

namespace ParatiePlus.TransferObject
{
    /// <summary>
	/// Container di trasporto dati per la lista di [StageMaterialDependentData].
    /// </summary>
    public class StageMaterialDependentDataTOEntry
    {
        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public StageMaterialDependentDataTOEntry()
        {
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// [Attrib] Proprietà che definisce il materiale
        /// </summary>
        public BaseMaterial Material { get; set; }

        /// <summary>
        /// [Attrib] Proprietà che definisce la fase
        /// </summary>
        public Stage Stage { get; set; }

        /// <summary>
        /// [Attrib] Proprietà che definisce lo stato del modulo elastico
        /// </summary>
        public PhysicalPressure OldElastic { get; set; }

        /// <summary>
        /// [Attrib] Proprietà che definisce lo stato del modulo elastico
        /// </summary>
        public PhysicalPressure NewElastic { get; set; }

        /// <summary>
        /// [Attrib] Proprietà che definisce la descrizione
        /// </summary>
        public string Description { get; set; }
        #endregion  //Properties
    }

    /// <summary>
	/// Lista di [StageMaterialDependentData].
    /// </summary>
    public class StageMaterialDependentDataTOList
    {
        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public StageMaterialDependentDataTOList()
        {
            MaterialDependentDataTOs = new List<StageMaterialDependentDataTOEntry>();
        }

        #endregion //Constructors

        #region SealedMethods

        /// <summary>
        /// Metodo di conversione da [DesignSection] a [StageMaterialDependentDataTOList].
        /// </summary>
        /// <param name="designSection">sezione di progetto</param>
        /// <returns>restituisce la lista [StageMaterialDependentDataTOList]</returns>
        public static StageMaterialDependentDataTOList CreateTO(DesignSection designSection)
        {
            StageMaterialDependentDataTOList stageMaterialDependentDataTOList = new StageMaterialDependentDataTOList();

            // The keys are copied into a list because this code only tests whether a material is
            // among them.
            List<BaseMaterial> baseMaterials = ModelAnalyzer.GetAllUsedMaterials(designSection);

            List<BaseMaterial> baseMaterialsOfMaterialDependentData = new List<BaseMaterial>(designSection.StageMaterialDependentDataDictionary.Keys);

            foreach (var baseMaterial in baseMaterials)
            {
                StageMaterialDependentDataTOEntry stageMaterialDependentDataTOEntry = new StageMaterialDependentDataTOEntry();

                Stage entryStage = null;
                PhysicalPressure newElastic = new PhysicalPressure();
                string description = String.Empty;

                // Only materials that have override data can supply a stage and a new elastic
                // modulus.
                if (baseMaterialsOfMaterialDependentData.Contains(baseMaterial))
                {
                    // A null or empty inner dictionary leaves entryStage null, and the entry keeps
                    // its defaults.
                    if (designSection.StageMaterialDependentDataDictionary[baseMaterial] != null && designSection.StageMaterialDependentDataDictionary[baseMaterial].Count > 0)
                    {
                        // Only the first stage returned by the inner dictionary's key order is
                        // taken. Any other stages for this material are not carried into the
                        // entry.
                        entryStage = new List<Stage>(designSection.StageMaterialDependentDataDictionary[baseMaterial].Keys)[0];
                    }

                    if (entryStage != null)
                    {
                        newElastic = designSection.StageMaterialDependentDataDictionary[baseMaterial][entryStage].Elastic;
                        description = designSection.StageMaterialDependentDataDictionary[baseMaterial][entryStage].Description;
                    }
                }

                stageMaterialDependentDataTOEntry.Material = baseMaterial;
                stageMaterialDependentDataTOEntry.Stage = entryStage;
                // OldElastic is the material's own modulus. NewElastic is the per-stage value, so
                // the user interface can show both side by side.
                stageMaterialDependentDataTOEntry.OldElastic = baseMaterial.Elastic;
                stageMaterialDependentDataTOEntry.NewElastic = newElastic;
                stageMaterialDependentDataTOEntry.Description = description;
                stageMaterialDependentDataTOList.MaterialDependentDataTOs.Add(stageMaterialDependentDataTOEntry);
            }

            return stageMaterialDependentDataTOList;
        }

        #endregion //SealedMethods

        #region Properties

        public List<StageMaterialDependentDataTOEntry> MaterialDependentDataTOs { get; set; }

        #endregion //Properties
    }
}
