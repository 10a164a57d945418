/*
 * Declares how Measure objects are attached to, changed in and removed from a Stage, deleted from
 * a DesignSection, and grouped by Stage for one model object.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Service.Core
{
    public interface IMeasureService
    {

        void AddMeasureToStage(Stage stage, Measure measure);

        void ModifyMeasureInStage(Stage stage, Measure measure);

        void RemoveMeasureFromStage(Stage stage, Measure measure);

        void DeleteMeasure(DesignSection designSection, Measure measure); 
        
        Dictionary<Stage, List<Measure>> GetMeasuresForModelObject(DesignSection designSection, BaseModelObject modelObject);

    }
}
