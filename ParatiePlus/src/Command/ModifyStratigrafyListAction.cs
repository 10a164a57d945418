/*
 * Records an undoable replacement of the whole stratigraphy list. The constructor snapshots the
 * current stratigraphies as transfer objects and clones each edited one. Execute and undo turn one
 * snapshot back into model stratigraphies with Algorithm and pass them to SetStratigraphies.
 * Change detection compares list contents and, when requested, the order of soil layers within
 * each stratigraphy.
 */
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ParatiePlus.Command
{
    public class ModifyStratigrafyListAction : ParatiePlusAction
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ModifyStratigrafyListAction));
        private List<StratigraphyTO> oldStratigraphyTOList;
        private List<StratigraphyTO> newStratigraphyTOList;
        /// <summary>
        /// When true, a different order of soil layers in a stratigraphy counts as a change even if
        /// the layers hold equal content.
        /// </summary>
        private bool NeedSameLayerOrder;
        public ModifyStratigrafyListAction(ObservableCollection<StratigraphyTO> StratigraphyTOList, bool needSameLayerOrder)
        {
            StageId = -1;
            oldStratigraphyTOList = StratigraphyTO.CreateTOList(ServiceLocator.MainModelService.GetStratigraphies());
            newStratigraphyTOList = new List<StratigraphyTO>();
            foreach (var item in StratigraphyTOList)
            {
                newStratigraphyTOList.Add(StratigraphyTO.Clone(item));
            }
            NeedSameLayerOrder = needSameLayerOrder;
            Name = nameof(ModifyStratigrafyListAction);
        }

        public override string Name { get; set; }

        public override bool IsInvalidatingAnalysis()
        {
            return true;
        }

        public override int IsInvalidatingAnalysisStratigraphy()
        {
            return 1;
        }

        public override int IsInvalidatingFiltration()
        {
            return 3;
        }

        public override bool IsInvalidatingSlopeStabilityResults()
        {
            return true;
        }

        public override bool HasDataChanged()
        {
            // Different contents mean a change at once. Equal contents lead to the layer order
            // check only when NeedSameLayerOrder is set.
            if (ContentListComparer.AreEqualByContents(oldStratigraphyTOList, newStratigraphyTOList))
            {
                if (NeedSameLayerOrder)
                {
                    foreach (StratigraphyTO oldStratigraphyTO in oldStratigraphyTOList)
                    {
                        foreach (StratigraphyTO newStratigraphyTO in newStratigraphyTOList)
                        {
                            // Stratigraphies are matched by id, not by position, so the order of
                            // the stratigraphies themselves is not checked here.
                            if (oldStratigraphyTO.Id == newStratigraphyTO.Id)
                            {
                                // A layer order mismatch counts as a change; otherwise the layers
                                // are also compared by content. For example, old layers [L1, L2]
                                // against new [L2, L1] returns true.
                                if (!ContentListComparer.AreEqualByOrder(oldStratigraphyTO.SoilLayerTOs, newStratigraphyTO.SoilLayerTOs))
                                {
                                    return true;
                                }
                                else
                                {
                                    if (!ContentListComparer.AreEqualByContents(oldStratigraphyTO.SoilLayerTOs, newStratigraphyTO.SoilLayerTOs))
                                        return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
            return true;
        }

        protected override void ExecuteCore()
        {
            ServiceLocator.MainModelService.SetStratigraphies(Algorithm(newStratigraphyTOList));
        }

        protected override void UnExecuteCore()
        {
            ServiceLocator.MainModelService.SetStratigraphies(Algorithm(oldStratigraphyTOList));
        }

        /// <summary>
        /// Builds model stratigraphies from transfer objects. The existing model stratigraphy or
        /// soil layer with the same id is reused when found, and a new one is created otherwise, so
        /// existing objects are updated in place rather than replaced.
        /// </summary>
        private List<Stratigraphy> Algorithm(List<StratigraphyTO> StratigraphyTOList)
        {
            List<Stratigraphy> stratigraphies = new List<Stratigraphy>();
            foreach (var stratigrafyTO in StratigraphyTOList)
            {
                Stratigraphy stratigraphy = ServiceLocator.MainModelService.GetStratigraphyById(stratigrafyTO.Id);
                if (stratigraphy == null)
                {
                    stratigraphy = new Stratigraphy(stratigrafyTO.Id);
                }
                // These assignments change a reused model object directly, before
                // SetStratigraphies is called.
                stratigraphy.Name = stratigrafyTO.Name;
                stratigraphy.HorizontalLayers = stratigrafyTO.HorizontalLayers;
                List <SoilLayer> soilLayers = new List<SoilLayer>();

                foreach (var soilLayerTO in stratigrafyTO.SoilLayerTOs)
                {
                    SoilLayer soilLayer = ServiceLocator.MainModelService.GetSoilLayer(stratigrafyTO.Id, soilLayerTO.Id);
                    if (soilLayer == null)
                    {
                        soilLayer = new SoilLayer(soilLayerTO.Id);
                    }
                    soilLayer.Soil = soilLayerTO.Soil;
                    soilLayer.SoilLayerType = soilLayerTO.SoilLayerType;
                    soilLayer.HorizontalElevation = soilLayerTO.HorizontalElevation;
                    soilLayer.Ocr = soilLayerTO.Ocr;
                    soilLayer.Ko = soilLayerTO.Ko;
                    // The point list is always replaced, with each point copied through the
                    // PointXZ copy constructor. A null point list in the transfer object leaves
                    // the layer with no points.
                    soilLayer.Points = new List<PointXZ>();

                    if(soilLayerTO.PointTOs != null)
                    {
                        foreach (PointXZ soilPoint in soilLayerTO.PointTOs)
                        {
                            soilLayer.Points.Add(new PointXZ(soilPoint));
                        }
                    }

                    soilLayers.Add(soilLayer);
                }

                // Layer order follows the transfer object, and layers that are not in it are no
                // longer part of the stratigraphy.
                stratigraphy.SoilLayers = soilLayers;
                stratigraphies.Add(stratigraphy);
            }
            // The result holds exactly one stratigraphy per transfer object, in the list's order.
            return stratigraphies;
        }

    }
}
