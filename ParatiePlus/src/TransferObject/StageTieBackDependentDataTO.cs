/*
 * Links one tie-back to its data for each stage. CreateTO uses the tie-back's Id to find its
 * design section, pulls the section's tie-back-to-stage dictionary through CloneService and keeps
 * this tie-back's entry. CreateMO hands it back as a one-entry dictionary, Clone duplicates the
 * stage map, and EqualsByContent compares Id and stage data.
 */
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using ParatiePlus.Util;

namespace ParatiePlus.TransferObject
{
    public class StageTieBackDependentDataTO
    {
        public StageTieBackDependentDataTO()
        {
            // An empty start means a tie-back without stored stages still yields a non-null Data.
            Data = new Dictionary<Stage, TieBackStageDependentData>();
        }

        public ParatiePlusModel.Model.ModelObject.TieBack TieBack { get; set; }
        public Dictionary<Stage, TieBackStageDependentData> Data { get; set; }

        public static StageTieBackDependentDataTO CreateTO(ParatiePlusModel.Model.ModelObject.TieBack tieBack)
        {
            DesignSection designSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(tieBack.Id);
            StageTieBackDependentDataTO result = new StageTieBackDependentDataTO();
            result.TieBack = tieBack;

            // Reads from the dictionary CloneService returns. The tie-back's Id must resolve to a
            // design section for this line to succeed.
            Dictionary<ParatiePlusModel.Model.ModelObject.TieBack, Dictionary<Stage, TieBackStageDependentData>> stageTieBackDependentDataDictionary = ServiceLocator.CloneService.CloneTieBackDependentDataTO(designSection.StageTieBackDependentDataDictionary);

            if (stageTieBackDependentDataDictionary.ContainsKey(tieBack))
            {
                result.Data = stageTieBackDependentDataDictionary[tieBack];
            }

            return result;
        }

        public static Dictionary<ParatiePlusModel.Model.ModelObject.TieBack, Dictionary<Stage, TieBackStageDependentData>> CreateMO(StageTieBackDependentDataTO transferObject)
        {
            return new Dictionary<ParatiePlusModel.Model.ModelObject.TieBack, Dictionary<ParatiePlusModel.Model.ModelObject.Stage, TieBackStageDependentData>>
            {
                { transferObject.TieBack, transferObject.Data }
            };
        }

        public static StageTieBackDependentDataTO Clone(StageTieBackDependentDataTO original)
        {
            // Creates a new stage map with the same keys and TieBackStageDependentData objects. A
            // null Data on the original would throw ArgumentNullException.
            return new StageTieBackDependentDataTO()
            {
                TieBack = original.TieBack,
                Data = new Dictionary<Stage, TieBackStageDependentData>(original.Data)
            };
        }

        public bool EqualsByContent(StageTieBackDependentDataTO otherObject)
        {
            if (otherObject == null)
            {
                return false;
            }

            // Tie-backs are compared by Id, so two instances with the same Id count as the same
            // here.
            if (this.TieBack.Id != otherObject.TieBack.Id)
            {
                return false;
            }

            if (!ContentListComparer.AreEqualByContents(this.Data, otherObject.Data))
            {
                return false;
            }

            return true;
        }
    }
}
