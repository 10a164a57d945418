/*
 * Grid rows for strut stage data: a list type, and a row pairing a stage with its data.
 */
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel {
    public class TBRowsStrut: List<TBRowStrut> {
        public TBRowsStrut() { }
    }

    public class TBRowStrut {
        public TBRowStrut() { }
        /// <summary>
        /// Id and Name are copied once, so a later change to the stage is not reflected in StageNum
        /// or StageName.
        /// </summary>
        public TBRowStrut(Stage stage, StrutStageDependentData data) {
            this.Stage = stage;
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }
        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public StrutStageDependentData Data { get; set; }
    }
}
