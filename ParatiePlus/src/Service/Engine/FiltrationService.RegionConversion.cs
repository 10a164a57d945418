/*
 * Turns design-section geometry into Clipper2 polygons and seepage regions, and turns them back
 * again. GetWaterLinePartPolygon gives the rectangle that a water-line part fills, from its
 * elevation down to the section's ZMin. GetIndexOfSurfacesSlabAttachedTo finds the polygons whose
 * top lies at the underside of a wall-attached slab. InsertPointsBaseElements splits region
 * contour lines at support and wall-load points, using the two GetPointsFor helpers to gather
 * those points. The remaining helpers convert between meshes, regions and PathsD through
 * GetPathsDFromExtCont and GetExtContFromPathD. GetRegionsFromPathsD builds the regions and then
 * runs RemoveUnnecessaryLines, SplitLinesByInnerPoints, GetPointsAndLinesLists and
 * GetFilteredRegionLst in that order.
 */
using Clipper2Lib;
using log4net;
using log4net.Plugin;
using netDxf.Tables;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using SeepageAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;
using static ParatiePlusModel.Model.ModelObject.Wall;
using static System.Net.Mime.MediaTypeNames;

namespace ParatiePlus.Service.Engine
{
    /// <summary>
    /// Service class for the seepage (filtration) geometry operations.
    /// </summary>
    public partial class FiltrationService : IFiltrationService
    {
        #region Private methods

        // Metodo che restituisce il poligono della linea di falda
        private PathD GetWaterLinePartPolygon(DesignSection designSection, WaterLinePart waterPart)
        {
            // Se la quota della falda corrisponde alla QMin della sezione allora non è ammesso il riempimento
            if (designSection.ZMin.Value.Value == waterPart.Elevation.Value.Value)
            {
                // A water level at exactly ZMin would give a rectangle of zero height, so an empty
                // path is returned and nothing is filled.
                return new PathD();
            }

            // A wall counts as present only when it exists and is enabled; the LEFT and RIGHT
            // cases use these flags to pick which wall bounds the rectangle.
            var leftWall = designSection.WallLeft != null && designSection.WallLeft.IsEnabled;
            var rightWall = designSection.WallRight != null && designSection.WallRight.IsEnabled;

            // Each case returns four corners: top edge at the water elevation and bottom edge at
            // ZMin. For example, LEFT with an enabled left wall at X=0, XMin=-20, elevation -3 and
            // ZMin=-30 gives (0,-3), (-20,-3), (-20,-30), (0,-30).
            switch (waterPart.WaterLinePartType)
            {
                case WaterLinePartTypeEnum.LEFT:
                    if (leftWall)
                    {
                        return new PathD()
                        {
                            new PointD(designSection.WallLeft.X.Value.Value, waterPart.Elevation.Value.Value),
                            new PointD(designSection.XMin.Value.Value, waterPart.Elevation.Value.Value),
                            new PointD(designSection.XMin.Value.Value, designSection.ZMin.Value.Value),
                            new PointD(designSection.WallLeft.X.Value.Value, designSection.ZMin.Value.Value),
                        };
                    }
                    // When the left wall is missing or disabled, the left rectangle runs from XMin
                    // to the right wall's X, so WallRight is dereferenced here.
                    return new PathD()
                    {
                        new PointD(designSection.WallRight.X.Value.Value, waterPart.Elevation.Value.Value),
                        new PointD(designSection.XMin.Value.Value, waterPart.Elevation.Value.Value),
                        new PointD(designSection.XMin.Value.Value, designSection.ZMin.Value.Value),
                        new PointD(designSection.WallRight.X.Value.Value, designSection.ZMin.Value.Value),
                    };
                // MIDDLE and MIDDLE_LEFT share one rectangle between the two walls' X coordinates;
                // neither wall's enabled flag is checked in this branch.
                case WaterLinePartTypeEnum.MIDDLE:
                case WaterLinePartTypeEnum.MIDDLE_LEFT:
                    return new PathD()
                    {
                        new PointD(designSection.WallRight.X.Value.Value, designSection.ZMin.Value.Value),
                        new PointD(designSection.WallRight.X.Value.Value, waterPart.Elevation.Value.Value),
                        new PointD(designSection.WallLeft.X.Value.Value, waterPart.Elevation.Value.Value),
                        new PointD(designSection.WallLeft.X.Value.Value, designSection.ZMin.Value.Value),
                    };
                case WaterLinePartTypeEnum.RIGHT:
                    if (rightWall)
                    {
                        return new PathD()
                        {
                            new PointD(designSection.XMax.Value.Value, waterPart.Elevation.Value.Value),
                            new PointD(designSection.WallRight.X.Value.Value, waterPart.Elevation.Value.Value),
                            new PointD(designSection.WallRight.X.Value.Value, designSection.ZMin.Value.Value),
                            new PointD(designSection.XMax.Value.Value, designSection.ZMin.Value.Value),
                        };
                    }
                    // When the right wall is missing or disabled, the right rectangle runs from
                    // the left wall's X to XMax.
                    return new PathD()
                    {
                        new PointD(designSection.XMax.Value.Value, waterPart.Elevation.Value.Value),
                        new PointD(designSection.WallLeft.X.Value.Value, waterPart.Elevation.Value.Value),
                        new PointD(designSection.WallLeft.X.Value.Value, designSection.ZMin.Value.Value),
                        new PointD(designSection.XMax.Value.Value, designSection.ZMin.Value.Value),
                    };
                // Any other part type yields an empty path, the same result as the ZMin case.
                default:
                    return new PathD();
            }
        }

        //Funzione usata per cercare le soletta attaccate al muro
        //e dopo quella più alta per formare il poligono
        private int[] GetIndexOfSurfacesSlabAttachedTo(PathsD polygons, DesignSection designSection)
        {
            // Collects the indices in polygons of each polygon that matches a wall-attached slab;
            // if several slabs match the same polygon, its index is added once per slab.
            var indiciSolette = new List<int>();

            foreach (var soletta in designSection.StructuralElementList.Where(x => x is Slab).Select(x => x as Slab).Where(x => x.Flac_IsAttachedToWall).ToList())
            {
                // The slab is located at its underside, Z minus half the concrete thickness. For
                // example, Z=-2 with a thickness of 0.8 gives -2.4.
                var solettaElevation = soletta.Z.Value.Value - soletta.Section.ConcreteThickness.Value.Value / 2;
                var xSlabWall = soletta.Wall.X.Value.Value;
                var xSlabWall2 = soletta.SecondWall.X.Value.Value;
                var xSlabCentro = (xSlabWall + xSlabWall2) / 2;
                var puntoSlabWall = new PointD(xSlabWall, solettaElevation);
                var puntoSlabWall2 = new PointD(xSlabWall2, solettaElevation);
                var puntoSlabCentro = new PointD(xSlabCentro, solettaElevation);

                foreach (var polygon in polygons)
                {
                    // The first test needs Contains to hold for the first wall point or the
                    // centre, and the second test for the centre or the second wall point. A
                    // polygon that holds the centre therefore passes both tests on its own.
                    if (polygon.Contains(puntoSlabWall) || polygon.Contains(puntoSlabCentro))
                    {
                        if (polygon.Contains(puntoSlabCentro) || polygon.Contains(puntoSlabWall2))
                        {
                            // The highest vertex must equal the slab underside exactly, as a
                            // floating-point comparison, so only polygons whose top is the slab
                            // are taken.
                            var maxZ = polygon.Select(x => x.y).Max();
                            if (maxZ == solettaElevation)
                            {
                                indiciSolette.Add(polygons.IndexOf(polygon));
                            }
                        }
                    }
                }
            }

            return indiciSolette.ToArray();
        }

        //Metodo che aggiunge i punti dell'elemente strutturale alle linee per la filtrazione
        private void InsertPointsBaseElements(ref List<SeepageRegion> regions, DesignSection designSection)
        {
            //Metodo per aggiungere punti degli elementi strutturali
            foreach (var element in designSection.StructuralElementList)
            {
                // Points are gathered per element. Elements that give no points, such as
                // wall-attached slabs, are skipped before any contour is scanned.
                List<PointXZ> puntiDaAggiungere = new List<PointXZ>();
                GetPointsForBaseElement(element, ref puntiDaAggiungere);

                if (puntiDaAggiungere.Count == 0)
                {
                    continue;
                }

                foreach (var reg in regions)
                {
                    foreach (var surface in reg.Surfaces)
                    {
                        foreach (var punto in puntiDaAggiungere)
                        {
                            // If the point lies on several lines, the scan keeps the last match.
                            // The endpoint checks reject a point that already is a vertex of the
                            // line, so no zero-length line is created.
                            int indexSeepageLine = -1;
                            SeepageLine line = null;
                            foreach (var seepageLine in surface.ExternalContour)
                            {
                                if (GeometryUtil.onSegment(seepageLine.P1, seepageLine.P2, punto, true) &&
                                    (seepageLine.P1.X.Value.Value != punto.X.Value.Value ||
                                    seepageLine.P1.Z.Value.Value != punto.Z.Value.Value) &&
                                    (seepageLine.P2.X.Value.Value != punto.X.Value.Value ||
                                    seepageLine.P2.Z.Value.Value != punto.Z.Value.Value))
                                {
                                    // The endpoints are copied before the split because the
                                    // matched line's P2 is overwritten below, and the new line
                                    // needs the old P2.
                                    line = new SeepageLine()
                                    {
                                        P1 = new SeepagePoint(seepageLine.P1),
                                        P2 = new SeepagePoint(seepageLine.P2),
                                    };
                                    // The index is read here, and the list is changed only after
                                    // this foreach has ended, so the contour is never modified
                                    // while it is being enumerated.
                                    indexSeepageLine = surface.ExternalContour.IndexOf(seepageLine);
                                }
                            }

                            // The split keeps contour order: the matched line now ends at the
                            // point, and a new line from the point to the old P2 goes right after
                            // it. For example, (0,0)-(0,-10) split at (0,-4) becomes (0,0)-(0,-4)
                            // followed by (0,-4)-(0,-10). Later points of the same element then
                            // see the contour already split.
                            if (line != null)
                            {
                                //Modifico la linea
                                surface.ExternalContour[indexSeepageLine].P2 = new SeepagePoint(punto);

                                //Creo la nuova linea
                                var newLine = new SeepageLine()
                                {
                                    P1 = new SeepagePoint(punto),
                                    P2 = new SeepagePoint(line.P2),
                                };

                                //Inserisco la linea
                                surface.ExternalContour.Insert(indexSeepageLine + 1, newLine);
                            }
                        }
                    }
                }
            }

            //Metodo per aggiungere punti sovraccarichi nome linee dei sovraccarichi
            var wallLoads = new List<BaseModelObject>();
            // Surcharges and line loads are merged into one list of BaseModelObject so that one
            // splitting pass serves both.
            wallLoads.AddRange(designSection.WallSurchargeList);
            wallLoads.AddRange(designSection.WallLineLoadList);

            // This pass repeats the splitting steps above; only the source of the points differs.
            foreach (var element in wallLoads)
            {
                List<PointXZ> puntiDaAggiungere = new List<PointXZ>();
                GetPointsForWallLoadElement(element, ref puntiDaAggiungere);

                if (puntiDaAggiungere.Count == 0)
                {
                    continue;
                }

                foreach (var reg in regions)
                {
                    foreach (var surface in reg.Surfaces)
                    {
                        foreach (var punto in puntiDaAggiungere)
                        {
                            int indexSeepageLine = -1;
                            SeepageLine line = null;
                            foreach (var seepageLine in surface.ExternalContour)
                            {
                                if (GeometryUtil.onSegment(seepageLine.P1, seepageLine.P2, punto, true) &&
                                    (seepageLine.P1.X.Value.Value != punto.X.Value.Value ||
                                    seepageLine.P1.Z.Value.Value != punto.Z.Value.Value) &&
                                    (seepageLine.P2.X.Value.Value != punto.X.Value.Value ||
                                    seepageLine.P2.Z.Value.Value != punto.Z.Value.Value))
                                {
                                    line = new SeepageLine()
                                    {
                                        P1 = new SeepagePoint(seepageLine.P1),
                                        P2 = new SeepagePoint(seepageLine.P2),
                                    };
                                    indexSeepageLine = surface.ExternalContour.IndexOf(seepageLine);
                                }
                            }

                            if (line != null)
                            {
                                //Modifico la linea
                                surface.ExternalContour[indexSeepageLine].P2 = new SeepagePoint(punto);

                                //Creo la nuova linea
                                var newLine = new SeepageLine()
                                {
                                    P1 = new SeepagePoint(punto),
                                    P2 = new SeepagePoint(line.P2),
                                };

                                //Inserisco la linea
                                surface.ExternalContour.Insert(indexSeepageLine + 1, newLine);
                            }
                        }
                    }
                }
            }
        }

        //Metodo per formare una lista di punti in base al tipo di elemento
        private void GetPointsForBaseElement(BaseStructuralElement element, ref List<PointXZ> points)
        {
            // The switch goes by the last dot-separated part of the runtime type's full name, so
            // only those exact class names match. A type with any other name falls to the default
            // case and adds nothing.
            var elementType = element.GetType().ToString().Split('.').Last();

            switch (elementType)
            {
                case "Slab":
                    {
                        // Slabs attached to the wall add no points here.
                        if ((element as Slab).Flac_IsAttachedToWall)
                        {
                            break;
                        }
                        // A free slab adds two points at its Z: one at its own X and one at its
                        // second wall's X.
                        points.Add(new PointXZ(element.X, element.Z));
                        points.Add(new PointXZ((element as Slab).SecondWall.X, element.Z));
                        break;
                    }
                case "Strut":
                    // A strut always adds both ends at its Z, at its X and at its second wall's X.
                    points.Add(new PointXZ((element as Strut).X, element.Z));
                    points.Add(new PointXZ((element as Strut).SecondWall.X, element.Z));
                    break;
                case "TieBack":
                case "FixedSupport":
                    // Tie-backs and fixed supports add a single point, and only when they are
                    // linked to a wall.
                    if (element.Wall != null)
                    {
                        points.Add(new PointXZ(element.X, element.Z));
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// A surcharge adds two points on its wall's X, at its lower and top elevations. A line
        /// load adds one point at its elevation. Any other object, or one with no wall, adds
        /// nothing.
        /// </summary>
        private void GetPointsForWallLoadElement(BaseModelObject element, ref List<PointXZ> points)
        {
            if (element is WallSurcharge)
            {
                if ((element as WallSurcharge).Wall != null)
                {
                    points.Add(new PointXZ((element as WallSurcharge).Wall.X, (element as WallSurcharge).LowerElevation));
                    points.Add(new PointXZ((element as WallSurcharge).Wall.X, (element as WallSurcharge).TopElevation));
                }
            }
            else
            {
                if (element is WallLineLoad && (element as WallLineLoad).Wall != null)
                {
                    points.Add(new PointXZ((element as WallLineLoad).Wall.X, (element as WallLineLoad).Elevation));
                }
            }
        }

        #region Metodi di supporto

        //Metodo che formalizza il messaggio di log delle superfici mal formate
        private void GetOpenSurfaceMsgForLog(ref StringBuilder logMessages, int surfaceCount)
        {
            // A count of 1 picks the singular message; any other count, including 0, picks the
            // plural one. The assistance text, blank lines and a separator follow so that
            // successive entries stay apart.
            logMessages.AppendLine($"{(surfaceCount == 1 ? string.Format(Flac2DRes.ErrorMessageSingular, surfaceCount) : string.Format(Flac2DRes.ErrorMessagePlural, surfaceCount))}");
            logMessages.AppendLine(Flac2DRes.ErrorAssistenza);
            logMessages.AppendLine("");
            logMessages.AppendLine("----------------------------------------------------");
            logMessages.AppendLine("");
        }

        //Metodo che restituisce una lista di PathsD a partire dalle Mesh di Filtrazione
        private List<PathsD> GetPathsDFromMeshes(List<SeepageMesh> meshes)
        {
            // The result holds one PathsD per mesh, at the same index, so a mesh with no usable
            // contour still gets an empty entry.
            List<PathsD> polygonPaths = new List<PathsD>();

            for (int i = 0; i < meshes.Count; i++)
            {
                polygonPaths.Add(new PathsD());

                foreach (var region in meshes[i].Surfaces)
                {
                    foreach (var surface in region.Surfaces)
                    {
                        if (surface.ExternalContour.Count != 0)
                        {
                            PathsD polygonsFromCont = GetPathsDFromExtCont(surface.ExternalContour);
                            polygonPaths[i].AddRange(polygonsFromCont);
                        }
                    }
                }
            }


            return polygonPaths;
        }

        //Metodo che riformatta la mesh di filtrazione in base alla configurazione
        private List<SeepageMesh> FormatSeepageMesh(List<SeepageMesh> meshes, bool collapseEdge)
        {
            //Riformato e da ritornaer
            List<SeepageMesh> formattedMeshes = new List<SeepageMesh>();

            //Scorro sulle mesh
            for (int i = 0; i < meshes.Count; i++)
            {
                //Mesh riformattata da aggiungere alla lista
                SeepageMesh meshToAdd = new SeepageMesh()
                {
                    Surfaces = new List<SeepageRegion>(),
                };

                //Scorro sulla lista di region della mesh
                foreach (var region in meshes[i].Surfaces)
                {
                    //Scorro sulle superifi
                    foreach (var surface in region.Surfaces)
                    {
                        // Surfaces with an empty contour are skipped and add nothing to the
                        // formatted mesh.
                        if (surface.ExternalContour.Count != 0)
                        {
                            //Ottengo il PathsD della superficie
                            PathsD polygons = GetPathsDFromExtCont(surface.ExternalContour);

                            //Aggiungo i poligoni riformattati alla mesh
                            if (polygons.Count >= 1)
                            {
                                //Elimino i poligoni di area negativa
                                var nonNegativePolygons = new PathsD();
                                foreach (var polygon in polygons)
                                {
                                    // Only polygons whose signed Clipper area is zero or positive
                                    // are kept, which drops those wound the opposite way.
                                    if (Clipper.Area(polygon) >= 0)
                                    {
                                        // The kept polygons are rebuilt into regions that carry
                                        // the original region's soil layer, with collapseEdge
                                        // passed through.
                                        nonNegativePolygons.Add(polygon);
                                    }
                                }

                                //Riformatto e salvo
                                meshToAdd.Surfaces.AddRange(GetRegionsFromPathsD(nonNegativePolygons, region.SoilLayer, collapseEdge));
                            }
                        }
                    }
                }

                // Every input mesh yields one formatted mesh, even when none of its surfaces gave
                // a polygon, so indexes stay aligned with the input.
                formattedMeshes.Add(meshToAdd);
            }

            return formattedMeshes;
        }

        //Metodo che restituisce i PathsD a partire dalla Region
        private PathsD GetPathsDFromRegions(List<SeepageRegion> regions)
        {
            PathsD polygonsInput = new PathsD();

            foreach (var region in regions)
            {
                foreach (var surface in region.Surfaces)
                {
                    foreach (var pathFromExt in GetPathsDFromExtCont(surface.ExternalContour))
                    {
                        // Paths of two points or fewer cannot enclose an area and are left out of
                        // the Clipper input.
                        if (pathFromExt.Count > 2)
                        {
                            polygonsInput.Add(pathFromExt);
                        }
                    }
                }
            }

            return polygonsInput;
        }

        //Metodo per ottenere le Regions di un sistema di PathsD
        private List<SeepageRegion> GetRegionsFromPathsD(PathsD polygons, SoilLayer soil = null, bool collapseEdges = true)
        {
            //Righe per la formattazione nuovamento dei PathsD, senza i punti duplicati sulle stesse coordinate
            List<SeepageRegion> seepageRegions = new List<SeepageRegion>();

            // Each polygon becomes its own region with exactly one surface, built from the
            // polygon's points.
            foreach (var polygon in polygons)
            {
                SeepageRegion region = new SeepageRegion();
                seepageRegions.Add(region);
                region.Surfaces = new List<SeepageSurface>();

                SeepageSurface surface = new SeepageSurface();
                region.Surfaces.Add(surface);

                // The soil layer is set only when one is given; with the default null, the new
                // region's layer is left as constructed.
                if (soil != null)
                {
                    region.SoilLayer = soil;
                }

                surface.ExternalContour = GetExtContFromPathD(polygon);
            }

            //Rimuovo le linee inutili, quelle che risultano tra due punti canidati alle quote intersezione nel programma, ma che poi risultano esterne al poligono
            RemoveUnnecessaryLines(ref seepageRegions);

            //Process per formalizzare le linee del contorno per la mesh di filtrazione
            SplitLinesByInnerPoints(ref seepageRegions, collapseEdges);

            //Generazione di Points e Lines
            List<SeepagePoint> points = new List<SeepagePoint>();
            List<SeepageLine> lines = new List<SeepageLine>();
            // The regions are passed here only after both rewriting steps above, with
            // collapseEdges carried through unchanged.
            GetPointsAndLinesLists(seepageRegions, ref points, ref lines, collapseEdges);

            // The result is the region list after RemoveUnnecessaryLines and
            // SplitLinesByInnerPoints, filtered by GetFilteredRegionLst.
            return GetFilteredRegionLst(seepageRegions);
        }

        #endregion Metodi di supporto

        #endregion Private methods
    }
}
