/*
 * Holds the rows of a per-stage surcharge table, each pairing a Stage with its stage-dependent
 * surface surcharge data plus flat copies of the stage's Id and Name for display.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;

namespace ParatiePlus.UI.ViewModel
{
    public class TBRowsSurfaceSurcharge : List<TBRowSurfaceSurcharge>
    {
        public TBRowsSurfaceSurcharge() : base()
        {
            
        }

    }

    public class TBRowSurfaceSurcharge
    {
        public TBRowSurfaceSurcharge()
        {
        }

        public TBRowSurfaceSurcharge(Stage stage, SurfaceSurchargeStageDependentData data)
        {
            this.Stage = stage;
            // These copies are taken once, so later changes to the Stage's Id or Name do not reach
            // them.
            this.StageNum = stage.Id;
            this.StageName = stage.Name;
            this.Data = data;
        }

        public Stage Stage { get; set; }
        public int StageNum { get; set; }
        public string StageName { get; set; }
        public SurfaceSurchargeStageDependentData Data { get; set; }
    }
}
