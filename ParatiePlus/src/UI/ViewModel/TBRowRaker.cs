/*
 * Holds one row of the raker's stage table: the stage, its Id and Name copied at construction, and
 * the raker data for that stage.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.UI.ViewModel
{
    public class TBRowRaker
    {
        public TBRowRaker() { }

        public TBRowRaker(Stage stage, RakerStageDependentData data)
        {
            this.Stage = stage;
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }

        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public RakerStageDependentData Data { get; set; }
    }
}
