using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Class necessario per consentire indicizzazione in datagrid 
    /// </summary>
    public class TBRowsTieBack : List<TBRowTieBack>
    {
        /// <summary>
        /// Named non-generic subclass so the list type can be referenced where a closed generic
        /// List cannot be written directly, such as in XAML for the data grid.
        /// </summary>
        public TBRowsTieBack() : base() { }
    }

    /// <summary>
    /// classe per riga della tabella ordinamento stageId
    /// </summary>
    public class TBRowTieBack
    {
        public TBRowTieBack() { }

        /// <summary>
        /// Copies the stage id and name into flat properties so grid columns bind without a path
        /// through Stage; they are not kept in sync if the stage changes later.
        /// </summary>
        public TBRowTieBack(Stage stage, TieBackStageDependentData data)
        {
            Stage = stage;
            StageNum = stage.Id;
            StageName = stage.Name;
            Data = data;
        }

        public Stage Stage { get; set; }

        public int StageNum { get; set; }

        public string StageName { get; set; }

        public TieBackStageDependentData Data { get; set; }
    }
}
