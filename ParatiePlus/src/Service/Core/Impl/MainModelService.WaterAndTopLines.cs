/*
 * Looks up, builds and edits the water-table lines and ground (top) lines that each stage of each
 * design section carries in the shared _project. Every lookup walks DesignSectionList, then
 * StageList, then the stage's Water or TopLine parts, and returns the first id match or null.
 * Water-line code works out segment ends from the section limits and wall positions, snaps new
 * points onto the nearest segment of the water polyline, and adds or drops the middle parts when a
 * wall changes. Point edits and top-line edits end by sending a MODIFY event through
 * WeakReferenceMessenger so listeners can refresh.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ParatiePlus.Service.Core;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using log4net;
using ParatiePlus.Event;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;
using System.Windows.Interop;

namespace ParatiePlus.Service.Core.Impl
{
    /// <summary>
    /// Implementa i metodi utilizzati per lo sviluppo del progetto quali operazioni da eseguire
    /// su elementi del modello
    /// </summary>
    public partial class MainModelService : IMainModelService
    {
        /// <summary>
        /// Metodo che restituisce la linea di falda all'id selezionato
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WaterLinePart GetWaterLinePart(int id)
        {

            // With no project or no section list the search is skipped and null is returned; the
            // search runs in list order, so if an id appeared twice the first stage holding it
            // would win.
            if (_project != null && _project.DesignSectionList != null)
            {
                foreach (DesignSection designSection in _project.DesignSectionList)
                {
                    if (designSection.StageList != null)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            // Stages without water, or with water but no parts list, are skipped
                            // rather than dereferenced.
                            if (stage.Water != null && stage.Water.WaterLineParts != null)
                            {
                                foreach (WaterLinePart waterLinePart in stage.Water.WaterLineParts)
                                {
                                    if (waterLinePart.Id == id)
                                    {
                                        return waterLinePart;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached only when no water-line part in any stage carries the requested id.
            return null;
        }

        /// <summary>
        /// Crea i due punti estremi della linea di falda
        /// alla quota della linea stessa.
        /// </summary>
        /// <param name="waterLinePart"></param>
        /// <returns></returns>
        public List<PointXZ> CreatePointForWaterLinePart(WaterLinePart waterLinePart)
        {
            // The result always holds exactly two points, the lower x first and the higher x
            // second, both at the part's own elevation.
            List<PointXZ> list_retval = new List<PointXZ>();

            // The elevation is read with no null check, so the part must carry one.
            double level = waterLinePart.Elevation.Value.Value;
            double val_min = 0.0;
            double val_max = 0.0;

            
            // The returned section and its XMin or XMax are used without a null check, so the part
            // must belong to a section in the project.
            DesignSection ds = GetDesignSectionByWaterLinePartId(waterLinePart.Id);
            Wall wallLeft = ds.WallLeft;
            Wall wallRight = ds.WallRight;

            // A part type not listed below leaves both x values at 0.0 and yields two points at
            // (0, level).
            switch (waterLinePart.WaterLinePartType)
            {
                case WaterLinePartTypeEnum.LEFT:
                    val_min = ds.XMin.Value.Value;
                    // A LEFT part runs from the section's XMin to the left wall, or to the right
                    // wall when the left wall is missing or disabled; for example XMin -20 with a
                    // disabled left wall and a right wall at x 5 gives -20 to 5.
                    val_max = (wallLeft != null && wallLeft.IsEnabled) ? wallLeft.X.Value.Value : wallRight.X.Value.Value;
                    break;
                case WaterLinePartTypeEnum.MIDDLE:
                    // A MIDDLE part spans the excavation between the walls, so both walls must
                    // exist for this case.
                    val_min = wallLeft.X.Value.Value;
                    val_max = wallRight.X.Value.Value;
                    break;
                case WaterLinePartTypeEnum.MIDDLE_LEFT:
                    val_min = wallLeft.X.Value.Value;
                    // The split point is the midpoint between the walls: walls at x 0 and 10 give
                    // MIDDLE_LEFT from 0 to 5 and MIDDLE_RIGHT from 5 to 10.
                    val_max = wallLeft.X.Value.Value + (wallRight.X.Value.Value - wallLeft.X.Value.Value) / 2;
                    break;
                case WaterLinePartTypeEnum.MIDDLE_RIGHT:
                    val_min = wallLeft.X.Value.Value + (wallRight.X.Value.Value - wallLeft.X.Value.Value) / 2;
                    val_max = wallRight.X.Value.Value;
                    break;
                case WaterLinePartTypeEnum.RIGHT:
                    // A RIGHT part mirrors LEFT, starting at the right wall, or at the left wall
                    // when the right one is missing or disabled, and ending at XMax.
                    val_min = (wallRight != null && wallRight.IsEnabled) ? wallRight.X.Value.Value : wallLeft.X.Value.Value;
                    val_max = ds.XMax.Value.Value;
                    break;
            }

            list_retval.Add(new PointXZ(val_min, level));
            list_retval.Add(new PointXZ(val_max, level));

            return list_retval;
        }

        /// <summary>
        /// Finds the polyline segment nearest to the point, moves the point onto that segment and
        /// inserts it between the segment's ends. The water line must already hold at least two
        /// points.
        /// </summary>
        public void AddPointToWaterLine(Water water, PointXZ pointXZ)
        {
            // The flag stays true unless the snapped position falls outside the chosen segment, in
            // which case nothing is inserted.
            bool inserisco = true;
            int tmp = 0;
            double tmp_dist;

            // The search starts from the first segment, whose insert position is index 1, just
            // after point 0.
            PointXZ p1 = new PointXZ(water.WaterLinePoints[0]);
            PointXZ p2 = new PointXZ(water.WaterLinePoints[1]);

            double dist = GeometryUtil.distPSeg(p1, p2, pointXZ);
            tmp = 1;
            // Each later segment i to i+1 is measured; a strict less-than keeps the earlier
            // segment on a tie. Example: with points A, B, C and the point nearest B–C, i is 1,
            // tmp becomes 2, and the point lands between B and C.
            for (int i = 1; i < water.WaterLinePoints.Count - 1; i++)
            {
                tmp_dist = GeometryUtil.distPSeg(water.WaterLinePoints[i], water.WaterLinePoints[i + 1], pointXZ);

                if (tmp_dist < dist)
                {
                    dist = tmp_dist;
                    tmp = i + 1;
                    // p1 and p2 are updated by copying coordinate values into them, so they end up
                    // describing the nearest segment.
                    p1.X.Value = water.WaterLinePoints[i].X.Value.Value;
                    p1.Z.Value = water.WaterLinePoints[i].Z.Value.Value;

                    p2.X.Value = water.WaterLinePoints[i + 1].X.Value.Value;
                    p2.Z.Value = water.WaterLinePoints[i + 1].Z.Value.Value;
                }
            }

            //Questo metodo effettua il controllo di posizione del punto e allinea
            //coincidendo a quello precedente
            if (GeometryUtil.Vertical(p1, p2))
            {
                //Se sono su di una verticale, allineo la x del punto a quella del pt precedente
                if (p1.Z.Value.Value > p2.Z.Value.Value)
                {
                    // On a vertical segment the point is rejected when its z lies outside the
                    // segment's z range, whichever end is the upper one.
                    if (pointXZ.Z.Value.Value > p1.Z.Value.Value || pointXZ.Z.Value.Value < p2.Z.Value.Value)
                    {
                        inserisco = false;
                    }
                }

                if (p2.Z.Value.Value > p1.Z.Value.Value)
                {
                    if (pointXZ.Z.Value.Value > p2.Z.Value.Value || pointXZ.Z.Value.Value < p1.Z.Value.Value)
                    {
                        inserisco = false;
                    }
                }

                // The caller's point is moved onto the segment's x even when it is then not
                // inserted.
                pointXZ.X.Value = p1.X.Value.Value;
            }
            else if (GeometryUtil.Horizontal(p1, p2))
            {
                //se sono su di una orizzontale, allineo la z del punto a quella del pt precedente
                if (pointXZ.X.Value.Value < p1.X.Value.Value || pointXZ.X.Value.Value > p2.X.Value.Value)
                {
                    // On a horizontal segment the point is accepted only when its x lies between
                    // p1.X and p2.X taken in that order.
                    inserisco = false;
                }

                // The z is aligned to the segment even when the point is rejected.
                pointXZ.Z.Value = p1.Z.Value.Value;
            }
            else
            {
                //allineo il punto sulla linea precedente
                //calcolo la proiezione ortogonale del pt sulla retta definita dal segmento
                PointXZ point1 = new PointXZ();
                // A sloped segment snaps the point to its orthogonal projection on the line
                // through p1 and p2; a projection outside the segment rejects it.
                point1 = GeometryUtil.calcProjection(p1, p2, pointXZ);

                //se il punto non appartiene al segmento
                if (!GeometryUtil.onSegment(p1, p2, point1, false))
                {
                    inserisco = false;
                }

                pointXZ.X.Value = point1.X.Value.Value;
                pointXZ.Z.Value = point1.Z.Value.Value;
            }

            // The list is changed and the event sent only for an accepted point, so listeners are
            // not told about rejected clicks.
            if (inserisco)
            {
                water.WaterLinePoints.Insert(tmp, pointXZ);
                //EVENT
                logger.Debug("EVENT SND - WaterLinePart - MODIFY");
                WeakReferenceMessenger.Default.Send<Event<Water>>(new Event<Water>(EventType.MODIFY, water));
            }
        }

        /// <summary>
        /// Removes the point from the water stored in the stage that owns this water id, not from
        /// the passed object, and sends the event with that stored water.
        /// </summary>
        public void RemovePointFromWaterLine(Water water, PointXZ pointXZ)
        {
            //Ricerco lo stage a cui appartiene la falda
            Water dbWater = GetStageByWaterId(water.Id).Water;
            // List.Remove drops only the first equal point, and when no point matches nothing is
            // removed while the event below is still sent.
            dbWater.WaterLinePoints.Remove(pointXZ);

            //EVENT
            logger.Debug("EVENT SND - WaterLinePart - MODIFY");
            WeakReferenceMessenger.Default.Send<Event<Water>>(new Event<Water>(EventType.MODIFY, dbWater));
        }

        /// <summary>
        /// Keeps the water-line parts of every stage in line with the walls of each section that
        /// holds this wall on its left or right. With both walls present and enabled, it creates
        /// middle parts if none exist; otherwise it carries the middle level to the outer part on
        /// the changed wall's side and drops every middle part. No event is sent here.
        /// </summary>
        public void RecalculateWaterLineAfterWallOperation(Wall wall)
        {
            if (_project != null && _project.DesignSectionList != null && wall != null)
            {
                foreach (DesignSection designSection in _project.DesignSectionList)
                {
                    // The wall is known to be non-null here, so a missing wall on the section
                    // simply fails to match.
                    if (wall.Equals(designSection.WallLeft) || wall.Equals(designSection.WallRight))
                    {
                        // The stage list of a matched section is iterated without a null check, so
                        // it must exist.
                        foreach (Stage stage in designSection.StageList)
                        {
                            if (stage.Water != null && stage.Water.WaterLineParts != null)
                            {
                                // Both walls present and enabled means an excavation exists
                                // between them, so middle parts are needed.
                                if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled && designSection.WallRight != null && designSection.WallRight.IsEnabled)
                                {

                                    //cerco le linee di falda dell'escavo
                                    bool isWaterLinePartEscavation = false;

                                    foreach (WaterLinePart waterlinepart in stage.Water.WaterLineParts)
                                    {
                                        // Any one middle type counts, and existing middle parts
                                        // are then left as they are.
                                        if (waterlinepart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE ||
                                            waterlinepart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT ||
                                            waterlinepart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
                                        {

                                            isWaterLinePartEscavation = true;
                                            break;

                                        }

                                    }

                                    if (!isWaterLinePartEscavation)
                                    {

                                        // With SameMiddleWaterLineElevation a single MIDDLE part
                                        // is created; otherwise a MIDDLE_LEFT and MIDDLE_RIGHT
                                        // pair is created with the same starting elevation.
                                        if (stage.Water.SameMiddleWaterLineElevation)
                                        {
                                            WaterLinePart rightWLP = ServiceLocator.WaterLineService.GetWaterLinePartRightByWater(stage.Water);
                                            WaterLinePart leftWLP = ServiceLocator.WaterLineService.GetWaterLinePartLeftByWater(stage.Water);

                                            // The new level comes from the outer part on the side
                                            // of the changed wall: for the right wall with its
                                            // RIGHT part at -3, the new middle part is created at
                                            // -3.
                                            WaterLinePart refwlp = wall.Equals(designSection.WallRight) ? rightWLP : leftWLP;

                                            // With no matching outer part, or one without an
                                            // elevation, no middle part is created.
                                            if (refwlp?.Elevation != null)
                                            {
                                                // Each new part gets a freshly generated id.
                                                WaterLinePart waterLinePart = new WaterLinePart(GuidGenerator.GenerateNewGuid())
                                                {
                                                    WaterLinePartType = WaterLinePartTypeEnum.MIDDLE,
                                                    Elevation = new PhysicalLength(refwlp.Elevation.Value.Value)
                                                };
                                                stage.Water.WaterLineParts.Add(waterLinePart);
                                            }
                                        }
                                        else
                                        {

                                            WaterLinePart rightWLP = ServiceLocator.WaterLineService.GetWaterLinePartRightByWater(stage.Water);
                                            WaterLinePart leftWLP = ServiceLocator.WaterLineService.GetWaterLinePartLeftByWater(stage.Water);

                                            WaterLinePart refwlp = wall.Equals(designSection.WallRight) ? rightWLP : leftWLP;

                                            if (refwlp?.Elevation != null)
                                            {
                                                WaterLinePart waterLinePart1 = new WaterLinePart(GuidGenerator.GenerateNewGuid())
                                                {
                                                    WaterLinePartType = WaterLinePartTypeEnum.MIDDLE_LEFT,
                                                    Elevation = new PhysicalLength(refwlp.Elevation.Value.Value)
                                                };
                                                stage.Water.WaterLineParts.Add(waterLinePart1);

                                                WaterLinePart waterLinePart2 = new WaterLinePart(GuidGenerator.GenerateNewGuid())
                                                {
                                                    WaterLinePartType = WaterLinePartTypeEnum.MIDDLE_RIGHT,
                                                    Elevation = new PhysicalLength(refwlp.Elevation.Value.Value)
                                                };
                                                stage.Water.WaterLineParts.Add(waterLinePart2);
                                            }
                                        }
                                    }

                                }
                                else if (stage?.Water != null)
                                {
                                    // This branch runs when at least one wall is missing or
                                    // disabled, so the excavation zone no longer exists.
                                    Water water = stage.Water;
                                    WaterLinePart wlMiddleLeft = ServiceLocator.WaterLineService.GetWaterLinePartMiddleLeftByWater(water);
                                    WaterLinePart wlMiddleRight = ServiceLocator.WaterLineService.GetWaterLinePartMiddleRightByWater(water);
                                    WaterLinePart wlMiddle = ServiceLocator.WaterLineService.GetWaterLinePartMiddleByWater(water);
                                    if (wall != null && wall.Equals(designSection.WallRight))
                                    {
                                        WaterLinePart wlRight = ServiceLocator.WaterLineService.GetWaterLinePartRightByWater(water);
                                        // When the right wall changed, the RIGHT part takes the
                                        // MIDDLE_LEFT level if that part exists, else the MIDDLE
                                        // level; for example MIDDLE_LEFT at -2 and MIDDLE_RIGHT at
                                        // -4 make RIGHT -2.
                                        WaterLinePart reflwp = wlMiddleLeft != null ? wlMiddleLeft : wlMiddle;

                                        if (wlRight?.Elevation != null)
                                        {
                                            if (reflwp?.Elevation != null)
                                            {
                                                wlRight.Elevation = new PhysicalLength(reflwp.Elevation.Value.Value);
                                            }
                                        }

                                    }
                                    else
                                    {
                                        WaterLinePart wlLeft = ServiceLocator.WaterLineService.GetWaterLinePartLeftByWater(water);
                                        // When the left wall changed, the LEFT part takes the
                                        // MIDDLE_RIGHT level if that part exists, else the MIDDLE
                                        // level.
                                        WaterLinePart reflwp = wlMiddleRight != null ? wlMiddleRight : wlMiddle;

                                        if (wlLeft?.Elevation != null)
                                        {
                                            if (reflwp?.Elevation != null)
                                            {
                                                wlLeft.Elevation = new PhysicalLength(reflwp.Elevation.Value.Value);
                                            }
                                        }
                                    }

                                    // Walking backwards lets RemoveAt run without shifting entries
                                    // not yet visited; every middle-type part is dropped.
                                    for (int i = water.WaterLineParts.Count - 1; i >= 0; i--)
                                    {
                                        WaterLinePart wlp = water.WaterLineParts[i];
                                        if (wlp != null)
                                        {
                                            if (wlp.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE ||
                                                wlp.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT ||
                                                wlp.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT)
                                            {
                                                water.WaterLineParts.RemoveAt(i);
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Permette di restituire lo step di incremento del dragstep della falda
        /// </summary>
        /// <returns></returns>
        public PhysicalLength GetWaterlineStep()
        {
            // The drag step is a fixed 0.2 in the M_KN_S_K unit system, converted to the project's
            // units, so _project must be set.
            return new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, _project.ProjectUom));
        }

        #region TopLine
        
        /// <summary>
        /// Metodo che restituisce la linea di campagna all'id selezionato
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TopLinePart GetTopLinePart(int id)
        {

            // Same walk as the water-line lookup: null when there is no project, no sections, or
            // no part with the id.
            if (_project != null && _project.DesignSectionList != null)
            {
                foreach (DesignSection designSection in _project.DesignSectionList) 
                {
                    if (designSection.StageList != null)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            if (stage.TopLine != null && stage.TopLine.TopLineParts != null)
                            {
                                foreach (TopLinePart topLinePart in stage.TopLine.TopLineParts)
                                {
                                    if (topLinePart.Id == id)
                                    {
                                        return topLinePart;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Sostituisce la top line con quella modificata
        /// </summary>
        /// <param name="topLinePart"></param>
        public void ModifyTopLinePart(TopLinePart topLinePart)
        {
            // Replaces the part with the same id in the first stage that holds it, then refreshes
            // that stage and stops.
            if (_project != null && _project.DesignSectionList != null)
            {
                foreach (DesignSection designSection in _project.DesignSectionList)
                {
                    if (designSection.StageList != null)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            if (stage.TopLine != null && stage.TopLine.TopLineParts != null)
                            {
                                for (int i = 0; i < stage.TopLine.TopLineParts.Count; i++)
                                {
                                    if (stage.TopLine.TopLineParts[i].Id == topLinePart.Id)
                                    {
                                        // The list entry is replaced by the passed object, so the
                                        // event below carries the new instance.
                                        stage.TopLine.TopLineParts[i] = topLinePart;

                                        //Ricalcola il micro taglio dei layer se la topline viene modificata
                                        CutLayers(stage);

                                        //Avvisa se ci sono stage con la top line sopra le stratigrafie
                                        List<Stage> invalidList = new List<Stage>();
                                        // The check covers the whole project, so the warning can
                                        // list stages other than the one just edited.
                                        if (ParatiePlusModelAnalyzer.SoilAnalyzer.IsTopLineAboveStratigraphy(_project, ref invalidList))
                                        {
                                            // The message has a localized header and then one line
                                            // per invalid stage, naming its parent section and the
                                            // stage.
                                            string message = ParatiePlusLocalization.TopLinePointPropertyRes.TopLineAboveSoil + "\r\n";
                                            foreach (Stage stg in invalidList)
                                            {
                                                message = message + "Design Section:" + stg.Parent.Name + " Stage: " + stg.Name + "\r\n";
                                            }
                                            // The modal box blocks until the user closes it, so
                                            // the slope recompute and the event come only
                                            // afterwards.
                                            System.Windows.MessageBox.Show(message, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                                        }
                                        //in this case we had to recalculate slope angle for all top line part
                                        ServiceLocator.TopLineService.SetSlopeAngleForTopLine(stage);

                                        //EVENT
                                        logger.Debug("EVENT SND - TopLinePart - MODIFY");
                                        // The event is sent after layers, warnings and slopes are
                                        // updated, and return ends the search at the first match.
                                        WeakReferenceMessenger.Default.Send<Event<TopLinePart>>(new Event<TopLinePart>(EventType.MODIFY, stage.TopLine.TopLineParts[i]));
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }


        }


        /// <summary>
        /// Replaces the point at the given index of the part with the same id; the index must be
        /// within that part's Points. There is no return after a match, so each stage holding that
        /// id is updated, re-cut, checked and announced in turn.
        /// </summary>
        public void ModifyTopLinePoint(TopLinePart topLinePart, int index, PointXZ topLinePoint)
        {
            if (_project != null && _project.DesignSectionList != null)
            {
                foreach (DesignSection designSection in _project.DesignSectionList)
                {
                    if (designSection.StageList != null)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            if (stage.TopLine != null && stage.TopLine.TopLineParts != null)
                            {
                                for (int i = 0; i < stage.TopLine.TopLineParts.Count; i++)
                                {
                                    if (stage.TopLine.TopLineParts[i].Id == topLinePart.Id)
                                    {

                                        // The list entry is replaced by the passed point object
                                        // rather than having its coordinates edited.
                                        stage.TopLine.TopLineParts[i].Points[index] = topLinePoint;
                                       
                                        //Ricalcola il micro taglio dei layer se la topline punto viene modificata
                                        CutLayers(stage);

                                        //Avvisa se ci sono stage con la top line sopra le stratigrafie
                                        List<Stage> invalidList = new List<Stage>();
                                        if (ParatiePlusModelAnalyzer.SoilAnalyzer.IsTopLineAboveStratigraphy(_project, ref invalidList))
                                        {
                                            string message = ParatiePlusLocalization.TopLinePointPropertyRes.TopLineAboveSoil + "\r\n";
                                            foreach (Stage stg in invalidList)
                                            {
                                                message = message + "Design Section:" + stg.Parent.Name + " Stage: " + stg.Name + "\r\n";
                                            }
                                            System.Windows.MessageBox.Show(message, ParatiePlusLocalization.GlobalRes.MessageBox_Warning, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                                        }
                                        //in this case we had to recalculate slope angle for all top line part
                                        ServiceLocator.TopLineService.SetSlopeAngleForTopLine(stage);

                                        //EVENT
                                        logger.Debug("EVENT SND - TopLinePart - MODIFY");
                                        // The loop keeps running after this event, so later
                                        // matches send their own events.
                                        WeakReferenceMessenger.Default.Send<Event<TopLinePart>>(new Event<TopLinePart>(EventType.MODIFY, stage.TopLine.TopLineParts[i]));
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Metodo che restituisce il design section a cui è legata la top line
        /// </summary>
        /// <param name="topLinePartId"></param>
        public DesignSection GetDesignSectionByTopLinePartId(int topLinePartId)
        {
            // Returns the section whose stages hold a top-line part with this id, the first one in
            // list order, or null when none does.
            if (_project != null && _project.DesignSectionList != null)
            {
                foreach (DesignSection designSection in _project.DesignSectionList)
                {
                    if (designSection.StageList != null)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            if (stage.TopLine != null && stage.TopLine.TopLineParts != null)
                            {
                                for (int i = 0; i < stage.TopLine.TopLineParts.Count; i++)
                                {
                                    if (stage.TopLine.TopLineParts[i].Id == topLinePartId)
                                    {
                                        return designSection;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }
        
        #endregion //TopLine
    }
}
