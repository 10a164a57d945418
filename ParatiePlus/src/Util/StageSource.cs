/*
 * Lists every stage of the current stage's parent; any failure on that path, such as a null link,
 * leaves it empty.
 */
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;

namespace ParatiePlus.Util
{
    public class StageSource : List<Stage>
    {
        public StageSource()
        {
            try
            {
                AddRange(ServiceLocator.ApplicationService.CurrentStage.Parent.StageList);
            }
            catch { }
        }

    }
}
