/*
 * Models one design assumption: a named set of partial safety factors with flags for standard,
 * user-edited, active and nominal status, a limit state and FLAC 2D interface properties. Both
 * constructors fill PropertyList with the same fixed catalogue of factors, each with a freshly
 * generated guid. The factors fall into action (A), material (M) and resistance (R) groups. Each
 * factor is tagged with the view modules it applies to: either all modules only, or all modules
 * plus the PARATIE module.
 */
using System.Collections.Generic;

namespace ParatiePlusModel.Model.ModelObject
{
    public class DesignAssumption : BaseModelObject
    {
        /// <summary>
        /// Costructor used for first creation
        /// </summary>
        public DesignAssumption() {
            // Runs for deserialization-free creation as well, so every instance starts with the
            // full default factor list.
            this.CreatePropertyList();
        }


        /// <summary>
        /// This overload does not chain to the parameterless constructor, so it calls
        /// CreatePropertyList itself; both paths must stay in step if initialization changes.
        /// </summary>
        public DesignAssumption(int id) {
            this.Id = id;
            this.CreatePropertyList();
        }

        public string FlagName { get; set; }

        /// <summary>
        /// Specifica la platea (es. Cimentazioni) cui appartiene la assunzioone di progetto
        /// </summary>
        public string Collection { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsStandard { get; set; }

        public bool IsEditedByUser { get; set; }

        public bool IsActive { get; set; }

        public LimitStateEnum LimitState { get; set; }

        public bool IsNominal { get; set; }

        /// <summary>
        /// Filled by the constructors with the default catalogue; assigning a new list replaces
        /// that catalogue completely.
        /// </summary>
        public List<DesignAssumptionProperty> PropertyList { get; set; }

        public Flac2DInterfaceProperties Flac2DInterfaceProperties { get; set; }

        /// <summary>
        /// Replaces PropertyList with 32 new entries in a fixed order: 14 action factors, 5
        /// material factors and 13 resistance factors. Each call generates new guids, so property
        /// ids never repeat between instances or between calls.
        /// </summary>
        private void CreatePropertyList() {

            // Local alias for true, passed as the last constructor argument of selected entries;
            // the other entries pass false.
            var trueFlag = true;
            this.PropertyList = new List<DesignAssumptionProperty>();

            // Two shared module lists are reused by reference across entries: viewModuleAll holds
            // only ALL, while viewModuleParatie holds both ALL and PARATIE.
            var viewModuleAll = new List<DesignAssumptionPropertyViewModuleEnum>() { DesignAssumptionPropertyViewModuleEnum.ALL };
            var viewModuleParatie = new List<DesignAssumptionPropertyViewModuleEnum>() { DesignAssumptionPropertyViewModuleEnum.ALL, DesignAssumptionPropertyViewModuleEnum.PARATIE };

            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Permanenti Sfavorevoli", "F_dead_load_unfavour", "γ#G", PropertyType.A, viewModuleParatie, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Permanenti Favorevoli", "F_dead_load_favour", "γ#G", PropertyType.A, viewModuleAll, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Variabili Sfavorevoli", "F_live_load_unfavour", "γ#Q", PropertyType.A, viewModuleParatie, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Variabili Favorevoli", "F_live_load_favour", "γ#Q", PropertyType. A, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carico Sismico", "F_seism_load", "γ#QE", PropertyType.A, viewModuleParatie, false));

            // Upstream and downstream water pressure factors share the same symbol and are told
            // apart only by their key strings.
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Pressioni Acqua Lato Monte", "F_WaterDR", "γ#G", PropertyType.A, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Pressioni Acqua Lato Valle", "F_WaterRes", "γ#G", PropertyType.A, viewModuleAll, trueFlag));

            // The UPL and HYD groups repeat identical display names and symbols; only the key
            // prefix separates them, so lookups must go by key, not by name.
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Permanenti Destabilizzanti", "F_UPL_GDStab", "γ#G:dst", PropertyType.A, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Permanenti Stabilizzanti", "F_UPL_GStab", "γ#G:stb", PropertyType.A, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Variabili Destabilizzanti", "F_UPL_QDStab", "γ#Q:dst", PropertyType.A, viewModuleAll, trueFlag));
            
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Permanenti Destabilizzanti", "F_HYD_GDStab", "γ#G:dst", PropertyType.A, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Permanenti Stabilizzanti", "F_HYD_GStab", "γ#G:stb", PropertyType.A, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Carichi Variabili Destabilizzanti", "F_HYD_QDStab", "γ#Q:dst", PropertyType.A, viewModuleAll, false));
            
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Effetti Deformazioni Anelastiche", "F_inelastic_strain", "γ#P", PropertyType.A, viewModuleAll, false));

            // Material factors use PropertyType.M; all except the unit-weight factor are
            // restricted to the PARATIE module list.
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale su tan(ø')", "F_Fr", "γ#φ'", PropertyType.M, viewModuleParatie, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale su c'", "F_eff_cohe", "γ#c'", PropertyType.M, viewModuleParatie, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale su Su", "F_Su", "γ#cu", PropertyType.M, viewModuleParatie, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale su qu", "F_qu", "γ#qu", PropertyType.M, viewModuleParatie, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale su peso specifico", "F_gamma", "γ#γ", PropertyType.M, viewModuleAll, trueFlag));
                    
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale resistenza terreno (es. Kp)", "F_Soil_Res_walls", "γ#R;e", PropertyType.R, viewModuleParatie, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale resistenza Tiranti permanenti", "F_Anch_P", "γ#a;p", PropertyType.R, viewModuleParatie, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale resistenza Tiranti temporanei", "F_Anch_T", "γ#a;t", PropertyType.R, viewModuleParatie, false));
            // This and the following resistance entries pass an empty symbol string.
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Parziale elementi strutturali", "F_Wall", string.Empty, PropertyType.R, viewModuleAll, trueFlag));
          
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "FS Tiranti", "F_Qskin", string.Empty, PropertyType.R, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Nails qS", "F_QskinNails", string.Empty, PropertyType.R, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Nails qS(Tests)", "F_QskinNailsTests", string.Empty, PropertyType.R, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Pressiometro PL", "F_PL", string.Empty, PropertyType.R, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Tan(ang.attrito) Ter. Rinforzato", "F_FrNailM", string.Empty, PropertyType.R, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Coesione c' (ter. rinforzato)", "F_CnailM", string.Empty, PropertyType.R, viewModuleAll, trueFlag));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "Non drenata Su (ter. rinforzato)", "F_SuNailM", string.Empty, PropertyType.R, viewModuleAll, trueFlag));

            // The two load factors share one symbol and differ only in name and key.
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "F Carico Statico", "F_StaticLoad", "γ#R", PropertyType.R, viewModuleAll, false));
            this.PropertyList.Add(new DesignAssumptionProperty(GuidGenerator.GenerateNewGuid(), "F Carico Sismico", "F_SeismicLoad", "γ#R", PropertyType.R, viewModuleAll, false));
        }
    }
}
