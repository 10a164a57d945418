/*
 * Records a replacement of the whole tieback section list as an undoable action. The constructor
 * stores the service's current sections as old transfer objects and a per-element clone of the
 * bound collection as new ones. Both ExecuteCore and UnExecuteCore turn one list into model
 * sections through TieBackSectionAlgorithm and hand the result to SetTieBackSections.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace ParatiePlus.Command
{
    public class ModifyTieBackSectionsListAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyTieBackSectionsListAction));
        private readonly List<TieBackSectionTO> oldTieBackSectionsTOList;
        private readonly List<TieBackSectionTO> newTieBackSectionsTOList;

        public ModifyTieBackSectionsListAction(ObservableCollection<TieBackSectionTO> tieBackSectionsTOList)
        {
            StageId = -1;

            // The old state is the full section list as the service returns it now; the new state
            // is a clone, element by element, of the bound collection.
            oldTieBackSectionsTOList = TieBackSectionTO.CreateTOList(ServiceLocator.TieBackService.GetTieBackSections());

            newTieBackSectionsTOList = new List<TieBackSectionTO>();

            foreach (TieBackSectionTO tieBackSectionTO in tieBackSectionsTOList)
            {
                newTieBackSectionsTOList.Add(TieBackSectionTO.Clone(tieBackSectionTO));
            }

            Name = "ModifyTieBackSectionsListAction";
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 0;
        }

        public override int IsInvalidatingFiltration()
        {
            return 0;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            if (ContentListComparer.AreEqualByContents(oldTieBackSectionsTOList, newTieBackSectionsTOList))
                return false;
            else
                return true;    
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.TieBackService.SetTieBackSections(TieBackSectionAlgorithm(newTieBackSectionsTOList));
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.TieBackService.SetTieBackSections(TieBackSectionAlgorithm(oldTieBackSectionsTOList));
        }

        /// <summary>
        /// Converts transfer objects to model sections in list order. It reuses the existing
        /// section with the same Id and creates one only when the lookup returns null. An empty
        /// list yields an empty list.
        /// </summary>
        private  List<TieBackSection> TieBackSectionAlgorithm(List<TieBackSectionTO> tieBackSectionTOList)
        {
            List<TieBackSection> tieBackSectionList = new List<TieBackSection>();

            foreach (TieBackSectionTO tieBackSectionTO in tieBackSectionTOList)
            {
                TieBackSection tieBackSection = ServiceLocator.TieBackService.GetTieBackSectionById(tieBackSectionTO.Id);
                if (tieBackSection == null)
                {
                    // A new section takes the transfer object's Id, so ids stay the same across
                    // the conversion.
                    tieBackSection = new TieBackSection(tieBackSectionTO.Id);
                }

                // Fields are copied onto the found object in place, so an existing section already
                // changes before SetTieBackSections is called.
                tieBackSection.Name = tieBackSectionTO.Name;
                tieBackSection.GroutConcreteMaterial = tieBackSectionTO.GroutConcreteMaterial;
                tieBackSection.StrandRebarMaterial = tieBackSectionTO.StrandRebarMaterial;
                // A missing area or missing value becomes 0. For example, a StrandArea of null
                // gives PhysicalArea(0), and a Value of 5 gives PhysicalArea(5).
                tieBackSection.StrandArea = new PhysicalArea(tieBackSectionTO.StrandArea != null && tieBackSectionTO.StrandArea.Value != null ? tieBackSectionTO.StrandArea.Value : 0);
                tieBackSection.BarNumber = tieBackSectionTO.BarNumber;
                tieBackSection.SolidBarDiameter = tieBackSectionTO.SolidBarDiameter;
                tieBackSection.StrandBarDiameter = tieBackSectionTO.StrandBarDiameter;
                tieBackSection.TiebackSectionType = tieBackSectionTO.TiebackSectionType;

                tieBackSectionList.Add(tieBackSection);
            }

            return tieBackSectionList;
        }
    }
}
