/*
 * Edits the loaded project's soil stratigraphy and material lists, and announces each change
 * through WeakReferenceMessenger.Default so views can refresh. Stratigraphy edits turn horizontal
 * layers into closed four-corner polylines across the design section, append or restore layers,
 * and set clay behaviour per stage for each enabled wall side. Point edits keep a polyline's free
 * vertices sorted by X with its last two points fixed, and place a new lens vertex on the edge
 * nearest to it. Lookups scan the lists in _project and return null when the project, list or id
 * is missing. Setters replace whole lists, and the steel favourites are written as indented XML.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using log4net;
using ParatiePlus.TransferObject;
using System.Xml;
using ParatiePlus.Util;
using System.Runtime.Serialization;
using System.Linq;

namespace ParatiePlus.Service.Core.Impl
{
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// With create true, converts every horizontal layer to a polyline once and then appends
        /// soilLayer. With create false, puts back oldSoilLayerList, but only if a conversion
        /// happened, so a caller can undo a create by passing the list it saved beforehand. Either
        /// way it sends a List&lt;Stratigraphy&gt; MODIFY event.
        /// </summary>
        public void CreateComplexStratigraphyByHorizontal(Stratigraphy stratigraphy, Stage stage, SoilLayer soilLayer, bool create, List<SoilLayer> oldSoilLayerList)
        {
            if (create)
            {
                if (stratigraphy.HorizontalLayers)
                {
                    foreach(SoilLayer sl in stratigraphy.SoilLayers){
                        sl.SoilLayerType = SoilLayerTypeEnum.POLYLINE;
                        // Reads the layer's horizontal elevation before the old points are
                        // cleared; it becomes the Z of the top edge.
                        double elevn = sl.HorizontalElevation.Value.Value;

                        //le coordinate sono compatibili con le unità di misura di default
                        sl.Points.Clear();
                        // Each layer becomes a closed outline: a top edge at its elevation from
                        // XMin to XMax, then down to ZMin. Example: XMin -10, XMax 10, elevation
                        // -3, ZMin -30 gives (-10,-3), (10,-3), (10,-30), (-10,-30). The two
                        // bottom corners end the list, which is what RearrangePointList expects.
                        PointXZ startPoint = new PointXZ(stage.Parent.XMin.Value.Value, elevn);
                        PointXZ cPoint = new PointXZ(stage.Parent.XMax.Value.Value, elevn);
                        PointXZ nextPoint = new PointXZ(stage.Parent.XMax.Value.Value, stage.Parent.ZMin.Value.Value);
                        PointXZ lastPoint = new PointXZ(stage.Parent.XMin.Value.Value, stage.Parent.ZMin.Value.Value);
                        // Contains skips a corner equal, by PointXZ equality, to one already added
                        // for this layer, since the list was just cleared.
                        if(!sl.Points.Contains(startPoint))
                            sl.Points.Add(startPoint);
                        if(!sl.Points.Contains(cPoint))
                            sl.Points.Add(cPoint);
                        if(!sl.Points.Contains(nextPoint))
                            sl.Points.Add(nextPoint);
                        if(!sl.Points.Contains(lastPoint))
                            sl.Points.Add(lastPoint);
                    }

                    // Clearing the flag stops a second create call from converting the layers
                    // again, and tells the restore branch that there is something to undo.
                    stage.Parent.Stratigraphy.HorizontalLayers = false;
                }

                // Both branches give Count, so the new layer always goes last: position 0 for an
                // empty list, otherwise the end.
                int insertPosition;
                if (stratigraphy.SoilLayers.Count == 0)
                {
                    insertPosition = 0;
                }
                else
                {
                    insertPosition = stratigraphy.SoilLayers.Count;
                }

                stratigraphy.SoilLayers.Insert(insertPosition, soilLayer);
            }
            else
            {
                // Restores only when the layers were converted. It clears and refills the existing
                // collection instead of assigning a new one, so anything holding a reference to
                // SoilLayers sees the restored content.
                if (!stratigraphy.HorizontalLayers)
                {
                    stratigraphy.SoilLayers.Clear();
                    foreach (SoilLayer sl in oldSoilLayerList)
                    {
                        stratigraphy.SoilLayers.Add(sl);
                    }
                    stage.Parent.Stratigraphy.HorizontalLayers = true;
                }
            }


            // The payload is null, so receivers must read the stratigraphy again rather than rely
            // on the event contents.
            logger.Debug("EVENT SND - List<Stratigraphy> Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<List<Stratigraphy>>>(
                new Event<List<Stratigraphy>>(EventType.MODIFY, null));
        }

        /// <summary>
        /// Finds the stratigraphy by id and then the layer by id, both by linear scan. The first
        /// layer with a matching Id wins, and the result is null if either id is missing.
        /// </summary>
        public SoilLayer GetSoilLayer(int stratigrafyId, int soilLayerId)
        {
            Stratigraphy stratigraphy = GetStratigraphyById(stratigrafyId);
            if (stratigraphy != null)
            {
                foreach(SoilLayer sl in stratigraphy.SoilLayers)
                {
                    if (sl.Id.Equals(soilLayerId))
                    {
                        return sl;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For each clay layer, sets the clay behaviour on the stage's modified drive and resistant
        /// soils for each enabled wall side. The counter i is the layer's position in SoilLayers
        /// and indexes StageSoilLayerStageDependentData[stage], so that list must line up with the
        /// layers and be at least as long. The dictionary must also contain the stage. Otherwise
        /// the lookup throws.
        /// </summary>
        public void ChangeAllClayBehaviors(Stage stage, SoilClayBehaviourEnum behavior)
        {
            DesignSection designSection = stage.Parent;

            // A wall that is missing or disabled is skipped. Its modified soils are left as they
            // are.
            bool enableLeft = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            bool enableRight = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            int i = 0;
            Stage prevStage = null;
            // IndexOf is -1 for a stage not in StageList and 0 for the first stage, so prevStage
            // stays null in both cases.
            if (designSection.StageList.IndexOf(stage) > 0)
            {
                prevStage = designSection.StageList[designSection.StageList.IndexOf(stage) - 1];
            }
            foreach (SoilLayer sl in stage.Parent.Stratigraphy.SoilLayers)
            {
                if (sl.Soil.Behaviour.Equals(SoilBehaviourEnum.CLAY))
                {
                    // A missing modified soil counts as DRAINED. Asking for DRAINED then creates
                    // nothing, while any other behaviour creates a Soil. The value read for one
                    // soil carries into the next check when that next soil is null. Example:
                    // LeftDrive already set to B and LeftResistant null, with behavior B, gives
                    // equal values, so no resistant soil is created.
                    SoilClayBehaviourEnum curractClayBh = SoilClayBehaviourEnum.DRAINED;

                    SoilLayerStageDependentData thisStageSoilLayerData = designSection.StageSoilLayerStageDependentData[stage][i];
                    if (prevStage != null)
                    {
                        SoilLayerStageDependentData prevStageSoilLayerData = designSection.StageSoilLayerStageDependentData[prevStage][i];
                    }

                    if (enableLeft)
                    {
                        if (thisStageSoilLayerData.ModifiedSoilLeftDrive != null)
                        {
                            curractClayBh = thisStageSoilLayerData.ModifiedSoilLeftDrive.ClayBehaviour;
                        }
                        if (!curractClayBh.Equals(behavior))
                        {
                            if (thisStageSoilLayerData.ModifiedSoilLeftDrive == null)
                            {
                                // The new Soil gets only its clay behaviour here, and every other
                                // property keeps the Soil defaults.
                                thisStageSoilLayerData.ModifiedSoilLeftDrive = new Soil();
                            }
                            thisStageSoilLayerData.ModifiedSoilLeftDrive.ClayBehaviour = behavior;
                        }

                        if (thisStageSoilLayerData.ModifiedSoilLeftResistant != null)
                        {
                            curractClayBh = thisStageSoilLayerData.ModifiedSoilLeftResistant.ClayBehaviour;
                        }
                        if (!curractClayBh.Equals(behavior))
                        {
                            if (thisStageSoilLayerData.ModifiedSoilLeftResistant == null)
                            {
                                thisStageSoilLayerData.ModifiedSoilLeftResistant = new Soil();
                            }
                            thisStageSoilLayerData.ModifiedSoilLeftResistant.ClayBehaviour = behavior;
                        }
                    }

                    if (enableRight)
                    {
                        if (thisStageSoilLayerData.ModifiedSoilRightDrive != null)
                        {
                            curractClayBh = thisStageSoilLayerData.ModifiedSoilRightDrive.ClayBehaviour;
                        }
                        if (!curractClayBh.Equals(behavior))
                        {
                            if (thisStageSoilLayerData.ModifiedSoilRightDrive == null)
                            {
                                thisStageSoilLayerData.ModifiedSoilRightDrive = new Soil();
                            }
                            thisStageSoilLayerData.ModifiedSoilRightDrive.ClayBehaviour = behavior;
                        }

                        if (thisStageSoilLayerData.ModifiedSoilRightResistant != null)
                        {
                            curractClayBh = thisStageSoilLayerData.ModifiedSoilRightResistant.ClayBehaviour;
                        }
                        if (!curractClayBh.Equals(behavior))
                        {
                            if (thisStageSoilLayerData.ModifiedSoilRightResistant == null)
                            {
                                thisStageSoilLayerData.ModifiedSoilRightResistant = new Soil();
                            }
                            thisStageSoilLayerData.ModifiedSoilRightResistant.ClayBehaviour = behavior;
                        }
                    }
                }
                // Increments for every layer, clay or not, so i stays aligned with the per-layer
                // data list.
                i++;
            }

            logger.Debug("EVENT SND - SoilLayer Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<SoilLayer>>(
                new Event<SoilLayer>(EventType.MODIFY, null));
        }

        /// <summary>
        /// Replaces the stage's whole per-layer list with dependentData, which lets a caller put
        /// back a list it kept before ChangeAllClayBehaviors. If the stage has no entry, nothing is
        /// stored, but the event is still sent.
        /// </summary>
        public void ResetAllClayBehaviors(Stage stage, List<SoilLayerStageDependentData> dependentData)
        {
            DesignSection designSection = stage.Parent;

            int i = 0;
            if (designSection.StageSoilLayerStageDependentData.ContainsKey(stage))
            {
                designSection.StageSoilLayerStageDependentData[stage] = dependentData;
                i++;
            }

            logger.Debug("EVENT SND - SoilLayer Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<SoilLayer>>(
                new Event<SoilLayer>(EventType.MODIFY, null));
        }

        /// <summary>
        /// Builds a new list and never changes the layer. For a polyline, every point except the
        /// last two is sorted by X ascending, and the last two are appended unchanged as the
        /// closing corners. Example: (5,0), (-5,1), (0,2), (10,-30), (-10,-30) gives startPosition
        /// 3 and the result (-5,1), (0,2), (5,0), (10,-30), (-10,-30). Other layer types come back
        /// in stored order.
        /// </summary>
        public List<PointXZ> RearrangePointList(SoilLayer soilLayer)
        {
            List<PointXZ> points = new List<PointXZ>();
            if (soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                if (soilLayer is SoilLayerTO)
                {
                    // A SoilLayerTO takes its points from PointTOs rather than Points. With fewer
                    // than two points, startPosition is negative: Take returns nothing and Skip
                    // returns everything, so the list comes back unchanged.
                    int startPosition = (soilLayer as SoilLayerTO).PointTOs.Count - 2;

                    var closing_points = (soilLayer as SoilLayerTO).PointTOs.Skip(startPosition).ToList();
                    // OrderBy is stable, so points with equal X keep their relative order.
                    points = new List<PointXZ>((soilLayer as SoilLayerTO).PointTOs.Take(startPosition).ToList().OrderBy((pXZ) =>
                    {
                        return pXZ.X.Value.Value;
                    }).ToList()).Concat(closing_points).ToList();
                }
                else
                {
                    int startPosition = soilLayer.Points.Count - 2;

                    var closing_points = soilLayer.Points.Skip(startPosition).ToList();
                    points = new List<PointXZ>(soilLayer.Points.Take(startPosition).ToList().OrderBy((pXZ) =>
                    {
                        return pXZ.X.Value.Value;
                    }).ToList()).Concat(closing_points).ToList();
                }
            }
            else
            {
                if (soilLayer is SoilLayerTO)
                {
                    points = (soilLayer as SoilLayerTO).PointTOs.ToList();
                }
                else
                {
                    points = soilLayer.Points.ToList();
                }
            }
            return points;
        }

        /// <summary>
        /// Adds a point to a layer according to its type, then sends a SoilLayer MODIFY event.
        /// Polyline points go into X order ahead of the two closing corners. Lens points go into
        /// the edge nearest to them. Any other type simply appends the point.
        /// </summary>
        public void AddPointToLayer(SoilLayer soilLayer, PointXZ point)
        {
            if (soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE)
            {
                // Inserting at 0 keeps the new point out of the last two positions, which
                // RearrangePointList treats as fixed. Because the sort is stable, the new point
                // also comes first among points with the same X.
                soilLayer.Points.Insert(0, point);
                // The layer gets a new list object, so references to the old Points list stop
                // tracking the layer.
                soilLayer.Points = RearrangePointList(soilLayer);
            }
            else if(soilLayer.SoilLayerType == SoilLayerTypeEnum.LENS)
            {
                double minDist = double.MaxValue;
                bool reverse = false;
                //trovo il più vicino tra tutti i segmenti
                int bestIndex = -1;
                // The lens is treated as a closed ring. Edge i runs from vertex i to vertex i+1,
                // and the last edge wraps back to vertex 0.
                for (int i = 0; i < soilLayer.Points.Count; i++)
                {
                    bool reversed = false;
                    PointXZ sP = soilLayer.Points[i];
                    PointXZ eP = (i == soilLayer.Points.Count - 1) ? soilLayer.Points[0] : soilLayer.Points[i + 1];
                    // The projection is computed on the edge ordered by X. The swap works on
                    // copies, so the stored vertices are not altered.
                    if (sP.X > eP.X)
                    {
                        PointXZ tempPointXZ = new PointXZ(sP);
                        sP = new PointXZ(eP);
                        eP = new PointXZ(tempPointXZ);
                        reversed = true;
                    }
                    PointXZ projection = GeometryUtil.calcProjection(sP, eP, point);

                    // The score is the distance from the point to its projection on the edge. Only
                    // a strictly smaller score replaces the best one, so among equal edges the
                    // first is kept.
                    double temp = GeometryUtil.dist2Punti(projection, point);
                    if (temp < minDist)
                    {
                        minDist = temp;
                        bestIndex = i;
                        reverse = reversed;
                    }
                }
                //se ho trovato un candidato inserisco
                if (bestIndex != -1)
                {
                        // The point goes right after the start of the best edge. For the wrapping
                        // edge it goes to index 0, which is still between the last vertex and the
                        // first. Example: with 4 vertices, best edge 1 inserts at 2, and best edge
                        // 3 inserts at 0.
                        if (reverse)
                            soilLayer.Points.Insert(bestIndex == soilLayer.Points.Count - 1 ? 0 : bestIndex + 1, point);
                        else
                            soilLayer.Points.Insert(bestIndex == soilLayer.Points.Count - 1 ? 0 : bestIndex + 1, point);
                }
                else
                {
                    //sostanzialmente non mi scatta mai
                    soilLayer.Points.Add(point);
                }
            }
            else
            {
                // Types other than polyline and lens keep plain insertion order.
                soilLayer.Points.Add(point);
            }

            logger.Debug("EVENT SND - SoilLayer Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<SoilLayer>>(
                new Event<SoilLayer>(EventType.MODIFY, null));
        }

        /// <summary>
        /// Removes the point only if enough vertices remain: more than 4 for a polyline (its two
        /// top points plus the two closing corners) and more than 3 for a lens, which must stay at
        /// least a triangle. Other layer types never lose points. The event is sent only when
        /// something was removed.
        /// </summary>
        public void RemovePointFromLayer(SoilLayer soilLayer, PointXZ point)
        {
            bool save = false;
            if (soilLayer.SoilLayerType == SoilLayerTypeEnum.POLYLINE && soilLayer.Points.Count > 4)
            {
                save = true;
            }
            else if (soilLayer.SoilLayerType == SoilLayerTypeEnum.LENS && soilLayer.Points.Count > 3)
            {
                save = true;
            }

            if (save && soilLayer.Points.Contains(point))
            {
                // List.Remove takes out only the first point that is equal to the given one.
                soilLayer.Points.Remove(point);
                logger.Debug("EVENT SND - SoilLayer Event - MODIFY");
                WeakReferenceMessenger.Default.Send<Event<SoilLayer>>(
                    new Event<SoilLayer>(EventType.MODIFY, null));
            }
        }

        /// <summary>
        /// Stores a copy, so later changes to the caller's point don't reach the layer. Points are
        /// not reordered here, so a moved polyline vertex stays at its index even if X order no
        /// longer holds. An index out of range throws.
        /// </summary>
        public void ModifySoilLayerPoint(SoilLayer soilLayer, int index, PointXZ point)
        {
            soilLayer.Points[index] = new PointXZ(point);
            logger.Debug("EVENT SND - SoilLayer Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<SoilLayer>>(
                new Event<SoilLayer>(EventType.MODIFY, null));
        }

        /// <summary>
        /// Matches by Id rather than by reference, so a copy of a layer with the same Id still
        /// finds the stratigraphy that owns it. The first stratigraphy that matches is returned.
        /// </summary>
        public Stratigraphy GetStratigraphyBySoilLayer(SoilLayer soilLayer)
        {
            if (_project != null && _project.StratigraphyList != null)
            {
                foreach (Stratigraphy stratigraphy in _project.StratigraphyList)
                {
                    if (stratigraphy.SoilLayers != null)
                    {
                        foreach(SoilLayer sl in stratigraphy.SoilLayers)
                        {
                            if (sl.Id.Equals(soilLayer.Id))
                            {
                                return stratigraphy;
                            }
                        }
                    }

                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan of the project's stratigraphies. The result is null with no project, no list
        /// or no match.
        /// </summary>
        public Stratigraphy GetStratigraphyById(int id)
        {
            if (_project != null && _project.StratigraphyList != null)
            {
                foreach (Stratigraphy stratigraphy in _project.StratigraphyList)
                {
                    if (stratigraphy.Id.Equals(id))
                    {
                        return stratigraphy;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the project's own list, so changes to it affect the project directly and send no
        /// event. The result is null while no project is loaded.
        /// </summary>
        public List<SteelMaterial> GetSteelMaterials()
        {
            if (_project == null)
            {
                return null;
            }
            return _project.SteelMaterialList;
        }

        public List<ConcreteMaterial> GetConcreteMaterials()
        {
            if (_project == null)
            {
                return null;
            }
            return _project.ConcreteMaterialList;
        }

        public List<SteelRebarMaterial> GetSteelRebarMaterials()
        {
            if(_project == null)
            {
                return null;
            }
            return _project.SteelRebarMaterialList;
        }

        public List<WoodMaterial> GetWoodMaterials()
        {
            if(_project == null)
            {
                return null;
            }
            return _project.WoodMaterialList;
        }
        public List<UserMaterial> GetUserMaterials()
        {
            if (_project == null)
            {
                return null;
            }
            return _project.UserMaterialList;
        }

        /// <summary>
        /// Replaces the project's list reference and sends the new list as the event payload,
        /// unlike the layer events, which send null. A project must be loaded first.
        /// </summary>
        public void SetSteelMaterials(List<SteelMaterial> steelMaterials)
        {
            _project.SteelMaterialList = steelMaterials;
            logger.Debug("EVENT SND - List<SteelMaterial> Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<List<SteelMaterial>>>(
                new Event<List<SteelMaterial>>(EventType.MODIFY, steelMaterials));
        }

        public void SetConcreteMaterials(List<ConcreteMaterial> concreteMaterials)
        {
            _project.ConcreteMaterialList = concreteMaterials;
            logger.Debug("EVENT SND - List<ConcreteMaterial> Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<List<ConcreteMaterial>>>(
                new Event<List<ConcreteMaterial>>(EventType.MODIFY, concreteMaterials));
        }

        public void SetSteelRebarMaterials(List<SteelRebarMaterial> steelRebarMaterials)
        {
            _project.SteelRebarMaterialList = steelRebarMaterials;
            logger.Debug("EVENT SND - List<SteelRebarMaterial> Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<List<SteelRebarMaterial>>>(
                new Event<List<SteelRebarMaterial>>(EventType.MODIFY, steelRebarMaterials));
        }

        public void SetWoodMaterials(List<WoodMaterial> woodMaterials)
        {
            _project.WoodMaterialList = woodMaterials;
            logger.Debug("EVENT SND - List<WoodMaterial> Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<List<WoodMaterial>>>(
                new Event<List<WoodMaterial>>(EventType.MODIFY, woodMaterials));
        }

        public void SetUserMaterials(List<UserMaterial> userMaterials)
        {
            _project.UserMaterialList = userMaterials;
            logger.Debug("EVENT SND - List<UserMaterial> Event - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<List<UserMaterial>>>(
                new Event<List<UserMaterial>>(EventType.MODIFY, userMaterials));
        }

        /// <summary>
        /// Linear search by Id. The first match is returned, or null if there is no project, no
        /// list or no match.
        /// </summary>
        public SteelMaterial GetSteelMaterialById(int id)
        {
            if (_project != null && _project.SteelMaterialList != null)
            {
                foreach (SteelMaterial steelMaterial in _project.SteelMaterialList)
                {
                    if (steelMaterial.Id.Equals(id))
                    {
                        return steelMaterial;
                    }
                }
            }
            return null;
        }

        public ConcreteMaterial GetConcreteMaterialById(int id)
        {
            if (_project != null && _project.ConcreteMaterialList != null)
            {
                foreach (ConcreteMaterial concreteMaterial in _project.ConcreteMaterialList)
                {
                    if (concreteMaterial.Id.Equals(id))
                    {
                        return concreteMaterial;
                    }
                }
            }
            return null;
        }

        public SteelRebarMaterial GetSteelRebarMaterialById(int id)
        {
            if(_project != null && _project.SteelRebarMaterialList != null)
            {
                foreach(SteelRebarMaterial steelRebarMaterial in _project.SteelRebarMaterialList)
                {
                    if (steelRebarMaterial.Id.Equals(id))
                    {
                        return steelRebarMaterial;
                    }
                }
            }
            return null;
        }

        public WoodMaterial GetWoodMaterialById(int id)
        {
            if(_project != null && _project.WoodMaterialList != null)
            {
                foreach(WoodMaterial woodMaterial in _project.WoodMaterialList)
                {
                    if (woodMaterial.Id.Equals(id))
                    {
                        return woodMaterial;
                    }
                }
            }
            return null;
        }

        public UserMaterial GetUserMaterialById(int id)
        {
            if(_project != null && _project.UserMaterialList != null)
            {
                foreach(UserMaterial userMaterial in _project.UserMaterialList)
                {
                    if (userMaterial.Id.Equals(id))
                    {
                        return userMaterial;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The default concrete is the first entry in the list, so list order decides it. The
        /// result is null with no project or an empty list.
        /// </summary>
        public ConcreteMaterial GetDefaultConcreteMaterial()
        {
            List<ConcreteMaterial> concreteMaterials = GetConcreteMaterials();
            if(concreteMaterials != null && concreteMaterials.Count > 0)
            {
                return concreteMaterials[0];
            }
            return null;
        }

        /// <summary>
        /// Same rule as the concrete default: the first rebar material in the list, or null.
        /// </summary>
        public SteelRebarMaterial GetDefaultSteelRebarMaterial()
        {
            List<SteelRebarMaterial> steelRebarMaterial = GetSteelRebarMaterials();
            if(steelRebarMaterial != null && steelRebarMaterial.Count > 0)
            {
                return steelRebarMaterial[0];
            }
            return null;
        }

        /// <summary>
        /// Same rule again: the first steel material in the list, or null.
        /// </summary>
        public SteelMaterial GetDefaultSteelMaterial()
        {
            List<SteelMaterial> steelMaterials = GetSteelMaterials();
            if(steelMaterials != null && steelMaterials.Count > 0)
            {
                return steelMaterials[0];
            }
            return null;
        }


        ///<summary>
        /// Write the material files that contains updated values. (not materials defaults)
        ///</summary>
        public void WriteMaterialsFavoritesFile()
        {          
            // Writes the files in a fixed order to paths given by the application service. An
            // exception from the steel writer propagates, so the later files are not written.
            this.WriteSteelMaterialsFavoritesFile(ServiceLocator.ApplicationService.SteelMaterialFavoritesFilePath);
            this.WriteConcreteMaterialsFavoritesFile(ServiceLocator.ApplicationService.ConcreteMaterialFavoritesFilePath);
            this.WriteSteelRebarMaterialsFavoritesFile(ServiceLocator.ApplicationService.SteelRebarMaterialFavoritesFilePath);
            this.WriteWoodMaterialsFavoritesFile(ServiceLocator.ApplicationService.WoodMaterialFavoritesFilePath);
            this.WriteUserMaterialsFavoritesFile(ServiceLocator.ApplicationService.UserMaterialFavoritesFilePath);
        }


        public void WriteSteelMaterialsFavoritesFile(string fileName)
        {
            XmlWriter writer = null;
            try
            {
                // The catalog refers to the project's steel list itself, together with the unit
                // system currently in use.
                SteelMaterialCatalogTO steelMaterialCatalog = new SteelMaterialCatalogTO();//serve per aggiungere il campo UOM
                steelMaterialCatalog.Uom = ParatiePlusModel.Model.Environment.CurrentUomSystem;
                steelMaterialCatalog.Materials = _project.SteelMaterialList;

                // Indented with tabs so the favourites file can be read by eye.
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true; //aggiunta indentazione
                settings.IndentChars = "\t";
                List<Type> knownTypes = new List<Type>();

                knownTypes.Add(typeof(PhysicalPressure));
                knownTypes.Add(typeof(SteelMaterialCatalogTO));

                DataContractSerializer ser = new DataContractSerializer(typeof(List<SteelMaterialCatalogTO>));

                // Creates the file at fileName, or overwrites it if it exists.
                writer = XmlWriter.Create(fileName, settings);
                ser.WriteObject(writer, steelMaterialCatalog);

            }
            catch (Exception ex)
            {
                // Logs and rethrows with throw, which keeps the original stack trace for the
                // caller.
                logger.Error("WriteSteelMaterialsCatalogueFile Exception. ", ex);
                throw;
            }
            finally
            {
                // writer stays null if XmlWriter.Create threw, hence the check. Otherwise Close
                // runs on success and on failure, so the file is released.
                if (writer != null)
                    writer.Close();
            }

        }
    }

}
