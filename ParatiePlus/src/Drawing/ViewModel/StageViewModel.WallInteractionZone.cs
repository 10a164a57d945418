/*
 * Builds the slab bending-moment diagrams for the current stage and draws a shaded, hatched marker
 * over the gap between the two walls. DrawResultSlabMoment works in one of two modes. It either
 * merges results over the design assumption/stage pairs chosen for the envelope graph, or reads
 * one stage under one design assumption. In both modes it wraps each active slab's curve in a
 * ResultSlabMomentDO scaled to a shared maximum. The interaction zone is found by measuring what
 * is already rendered: tall elements under WallCanvas give the wall edges, a thin line under
 * TopLineCanvas or EditCanvas gives the top, and the wall elements' z gives the bottom. Because
 * these measurements read the live visual tree, redraws are queued on the dispatcher at Loaded
 * priority, or run directly during a drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using ParatieAnalysis.Result;
using ParatieAnalysis.Service;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using VerificationModule.Result;
using VerificationModule.Service;
using Environment = System.Environment;

namespace ParatiePlus.Drawing.ViewModel {
    public partial class StageViewModel : MvvmlightCompatViewModel {
        // ---------------------------------------------------------
        // Disegna l'inviluppo momento delle solette
        // ---------------------------------------------------------
        public void DrawResultSlabMoment() {
            // maximum is the common scale passed to every slab diagram, so all slabs drawn in one
            // call share one size reference.
            double maximum = 0; // Diagram size correction

            // Set the current design assumption
            DesignAssumption currentDesignAssumption = _currentDesignAssumption
                                                       ?? ServiceLocator.ApplicationService
                                                           .CurrentDesignAssumption;

            // The list is replaced before the option checks, so when slab moments are switched off
            // or no design assumption exists, the diagrams of a previous call are dropped and
            // nothing new is added.
            ResultSlabMomentDOList = new List<ResultSlabMomentDO>();

            if (!_graphicOptions.Draw(ResultType.SLAB_MOMENT) || currentDesignAssumption == null) {
                return;
            }

            // Envelope mode combines results over several design assumption/stage pairs; the else
            // branch shows only the current stage under the current design assumption.
            if (_graphicOptions.DrawEnvelopeResult) {
                // 1. Data retrieval (Design Assumptions, Stages) definition of Limit states
                List<Tuple<int, int>> totalPairs =
                    ServiceLocator.ApplicationService.GraphicOptions.DesignAssumptionIdAndStageIdForEnvelopeGraph;

                // 1.1 SLS <-> Qp
                List<Tuple<int, int>> filteredPairs = new List<Tuple<int, int>>();

                // 1.2 Design Assumption
                List<int> designAssumptionIds = new List<int>();
                List<int> slsIds = new List<int>();
                List<int> qpIds = new List<int>();

                // 1.3 Stages
                List<int> stageIds = new List<int>();

                // Each pair is (design assumption id, stage id), and pairs whose design assumption
                // cannot be resolved are skipped entirely. Service limit state pairs also go to
                // filteredPairs and qpIds, which feed the Caver lookup, while slsIds, used for
                // SteelWorld, receives every resolved id. Example: pairs (1,10), (1,11), (2,10)
                // with only 2 at service give stageIds [10,11], designAssumptionIds [1,2] and
                // qpIds [2].
                if (totalPairs != null) {
                    foreach (Tuple<int, int> pair in totalPairs) {
                        DesignAssumption designAssumption =
                            ServiceLocator.MainModelService.GetDesignAssumptionById(pair.Item1);

                        if (designAssumption != null) {
                            if (designAssumption.LimitState == LimitStateEnum.SERVICE) {
                                // Retain pairs for Qp vs SLS relationship
                                filteredPairs.Add(Tuple.Create(pair.Item1, pair.Item2));

                                // Add the Design Assumption ID
                                if (!qpIds.Contains(pair.Item1)) {
                                    qpIds.Add(pair.Item1);
                                }
                            }

                            // Add the Stage ID
                            if (!stageIds.Contains(pair.Item2)) {
                                stageIds.Add(pair.Item2);
                            }

                            // Group Design Assumptions
                            if (!designAssumptionIds.Contains(pair.Item1)) {
                                designAssumptionIds.Add(pair.Item1);
                            }

                            if (!slsIds.Contains(pair.Item1)) {
                                slsIds.Add(pair.Item1);
                            }
                        }
                    }
                }


                // This first pass over the active slabs only finds the scale: the largest absolute
                // envelope moment among them. Example: slab maxima of -35 and 20 give maximum 35.
                List<Slab> activeSlabs = ServiceLocator.ActivationService.GetActiveSlabsByStage(_stage);

                foreach (Slab slab in activeSlabs) {
                    // Recupera il servizio Envelope per la soletta
                    ParatieSlabResultService envelopeSlabService =
                        ServiceLocator.AnalysisService.GetParatieSlabResultServiceForEnvelope(stageIds,
                            _stage.Parent, designAssumptionIds, slab, true);

                    // A slab without an envelope service is skipped; otherwise its envelope is
                    // refreshed with totalPairs before its maximum is read.
                    if (envelopeSlabService == null) {
                        continue;
                    }

                    // Aggiorna l'inviluppo per la soletta
                    envelopeSlabService.UpdateMomentEnvelope(slab.Id, totalPairs);

                    // Calcola il valore massimo
                    XValuePair slabMax = envelopeSlabService.GetMomentEnvelopeMax(slab.Id);

                    if (slabMax != null) {
                        maximum = Math.Max(maximum, Math.Abs(slabMax.Value));
                    }
                }


                // This block refreshes each visible wall element's moment envelope and gathers the
                // Caver and SteelWorld capacity curves. The slab diagrams are built only inside
                // it, so in envelope mode no slab diagram is added when no beam envelope service
                // is returned.
                ParatieBeamResultService beamEnvelopeService =
                    ServiceLocator.AnalysisService.GetParatieBeamResultServiceForEnvelope(_stage.Parent, designAssumptionIds, true);

                // Calcola il massimo globale per il momento
                if (beamEnvelopeService != null) {
                    DesignSection designSection = _stage.Parent;

                    // globalMax starts at 0. It takes the largest wall element envelope maximum,
                    // then the larger absolute value of itself and each Caver or SteelWorld
                    // capacity maximum.
                    double globalMax = 0;

                    List<WallElement> wallElements = new List<WallElement>();

                    // Only visible structural elements that are WallElement are processed, and
                    // they are kept in wallElements for the capacity pass below.
                    foreach (var element in designSection.GetVisibleStructuralElementList()) {
                        if (element is WallElement wallElement) {
                            beamEnvelopeService.UpdateMomentEnvelope(wallElement.Id, totalPairs);

                            // Ottiene il massimo per questo elemento
                            ZValuePair elementMax = beamEnvelopeService.GetMomentEnvelopeMax(wallElement.Id);

                            if (elementMax != null) {
                                // Aggiorna il massimo globale
                                // In ParatieAnalysis tutti i risultati in z sono z positive!
                                globalMax = Math.Max(elementMax.Value, globalMax);
                            }

                            wallElements.Add(wallElement);
                        }
                    }


                    // Each wall element gets lists of (z, moment capacity) points, one for Caver
                    // and one for SteelWorld. Every element receives an empty list first, so the
                    // indexer lookups below always find a key.
                    Dictionary<WallElement, List<ZValuePair>> caverMomentCapacityDictionary =
                        new Dictionary<WallElement, List<ZValuePair>>();

                    Dictionary<WallElement, List<ZValuePair>> steelWallMomentCapacityDictionary =
                        new Dictionary<WallElement, List<ZValuePair>>();

                    SteelWorldResultService steelWorldService = null;
                    CaverResultService caverResultService = null;

                    foreach (WallElement w in wallElements) {
                        caverMomentCapacityDictionary.Add(w, new List<ZValuePair>());
                        steelWallMomentCapacityDictionary.Add(w, new List<ZValuePair>());

                        // Do caver resistance...
                        caverResultService =
                            ServiceLocator.VerificationService.GetCaverResultServiceForEnvelope(_stage.Parent, qpIds,
                                w.Wall);

                        // Caver capacities use filteredPairs, so only service limit state pairs
                        // contribute, and they are read only when the Caver capacity result type
                        // is enabled. Each point takes My from the capacity and carries the
                        // reinforcement name. A point equal to one already listed, by ZValuePair
                        // equality, is not added again.
                        if (caverResultService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER)) {
                            List<ZValueCaverPair> pairList = caverResultService.GetEnvelope(
                                (int)ResultType.ENVELOPE_MOMENT_CAPACITY_CAVER, filteredPairs, _stage.Parent, w);

                            if (pairList != null) {
                                foreach (var pair in pairList) {
                                    // Creaiamo un'istanza di ZValuePair
                                    ZValuePair zValuePair =
                                        new ZValuePair(pair.Z, (double)pair.Value.Capacity.My);
                                    zValuePair.RCsection = pair.Value.ReinforcementName;

                                    if (caverMomentCapacityDictionary[w].Contains(zValuePair) == false)
                                        caverMomentCapacityDictionary[w].Add(zValuePair);
                                }

                                if (caverMomentCapacityDictionary != null) {
                                    double caverMomentCapacityMax =
                                        caverResultService.GetCaverMomentCapacityMax(w.Id,
                                            currentDesignAssumption.Id);
                                    globalMax = Math.Max(Math.Abs(globalMax), Math.Abs(caverMomentCapacityMax));
                                }
                            }
                        }

                        // Do steelworld resistance...
                        steelWorldService =
                            ServiceLocator.VerificationService.GetSteelWorldResultServiceForEnvelope(
                                _stage.Parent,
                                slsIds,
                                w.Wall);

                        // SteelWorld errors for this wall element, stage and current design
                        // assumption take precedence, and when any exist no capacity curve is
                        // read. Instead their descriptions, each followed by a newline, plus the
                        // localized capacity message are stored in _messageError, and the
                        // remembered SteelWorld capacity view flag is turned off. Example: errors
                        // E1 and E2 give "E1", newline, "E2", newline, then the message.
                        if (steelWorldService != null && _graphicOptions.Draw(ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD)) {
                            List<SteelWorldErrorByWallDesignAssumptionStageElement> swErrors =
                                steelWorldService.GetErrors(w.Id, _stage.Id, currentDesignAssumption.Id);

                            if (swErrors != null && swErrors.Count > 0) {
                                // Ci sono errori
                                string messageError = string.Empty;

                                foreach (SteelWorldErrorByWallDesignAssumptionStageElement element in swErrors) {
                                    messageError += element.ErrorDescription + Environment.NewLine;
                                }

                                messageError += GlobalRes.MessageBox_ResultSteelWorldCapacity;

                                _messageError = messageError;

                                RememberedResults._viewShowResultStlwCapacity = false;
                            }
                            else {
                                // Without errors the curve uses totalPairs, unlike Caver, and
                                // takes MomentCapacity at each z, again skipping duplicate points.
                                List<ZValueSteelWorldPair> pairList = steelWorldService.GetEnvelope(
                                    (int)ResultType.ENVELOPE_MOMENT_CAPACITY_STEELWORLD, totalPairs, _stage.Parent, w);

                                if (pairList != null) {
                                    foreach (var pair in pairList) {
                                        // Creaiamo un'istanza di ZValuePair
                                        ZValuePair zValuePair =
                                            new ZValuePair(pair.Z, (double)pair.Value.MomentCapacity);

                                        if (steelWallMomentCapacityDictionary[w].Contains(zValuePair) == false)
                                            steelWallMomentCapacityDictionary[w].Add(zValuePair);
                                    }

                                    if (steelWallMomentCapacityDictionary != null) {
                                        double steelWorldMomentCapacityMax =
                                            steelWorldService.GetSteelWorldMomentCapacityMax(w.Id,
                                                currentDesignAssumption.Id);
                                        globalMax = Math.Max(Math.Abs(globalMax),
                                            Math.Abs(steelWorldMomentCapacityMax));
                                    }
                                }
                            }
                        }
                    }

                    // This second pass builds the diagrams. Each slab's envelope service is
                    // fetched again and refreshed with totalPairs before its right and left
                    // envelopes are read.
                    foreach (Slab slab in activeSlabs) {
                        ParatieSlabResultService slabResultService =
                            ServiceLocator.AnalysisService.GetParatieSlabResultServiceForEnvelope(stageIds,
                                _stage.Parent, designAssumptionIds, slab, true);

                        if (slabResultService == null) {
                            continue;
                        }

                        slabResultService.UpdateMomentEnvelope(slab.Id, totalPairs);


                        // The right envelope is passed as the first curve and the left envelope as
                        // the second.
                        List<XValuePair> loadMoment =
                            slabResultService.GetMomentEnvelopeRight(slab.Id);
                        List<XValuePair> unloadMoment =
                            slabResultService.GetMomentEnvelopeLeft(slab.Id);

                        string uom = slabResultService.GetMomentUom();
                        string name = string.Empty;


                        // Empty curves become null, so the drawing object receives either a
                        // non-empty list or null, never an empty list.
                        if (loadMoment == null || loadMoment.Count == 0) {
                            loadMoment = null;
                        }

                        if (unloadMoment == null || unloadMoment.Count == 0) {
                            unloadMoment = null;
                        }


                        // true marks the diagram as an envelope. It is scaled with maximum from
                        // the first pass and has an empty name.
                        ResultSlabMomentDO resultSlabMomentDO = new ResultSlabMomentDO(
                            _geometryInfo,
                            ResultCanvas,
                            ResultSensitiveCanvas,
                            EditCanvas,
                            OverlayedInfoCanvas,
                            loadMoment,
                            unloadMoment,
                            maximum,
                            uom,
                            name,
                            true,
                            slab,
                            _graphicOptions
                        );

                        ResultSlabMomentDOList.Add(resultSlabMomentDO);
                    }
                }
            }
            else {
                // Single-result mode takes its scale from GetMaxForSlabAndWall for the slab moment
                // type instead of scanning the slabs here.
                maximum = GetMaxForSlabAndWall(currentDesignAssumption, ResultType.SLAB_MOMENT);

                List<Slab> activeSlabs = ServiceLocator.ActivationService.GetActiveSlabsByStage(_stage);

                foreach (Slab slab in activeSlabs) {
                    // Results come from the current stage under the current design assumption; a
                    // slab with no service or no moment results gets no diagram.
                    ParatieSlabResultService slabResultService =
                        ServiceLocator.AnalysisService.GetParatieSlabResultService(_stage, _stage.Parent,
                            currentDesignAssumption, slab, false);

                    if (slabResultService == null) {
                        continue;
                    }

                    List<XValuePair> slabMoment = slabResultService.GetMomentResults(_stage.Id,
                        currentDesignAssumption.Id, slab.Id);

                    if (slabMoment == null) {
                        continue;
                    }

                    string uom = slabResultService.GetMomentUom();
                    string name = string.Empty;


                    // Only one curve exists here, so the second curve is null and the envelope
                    // flag is false.
                    ResultSlabMomentDO resultSlabMomentDO = new ResultSlabMomentDO(
                        _geometryInfo,
                        ResultCanvas,
                        ResultSensitiveCanvas,
                        EditCanvas,
                        OverlayedInfoCanvas,
                        slabMoment,
                        null,
                        maximum,
                        uom,
                        name,
                        false,
                        slab,
                        _graphicOptions
                    );

                    ResultSlabMomentDOList.Add(resultSlabMomentDO);
                }
            }
        }
        
        /// <summary>
        /// The marker is redrawn from scratch. After the canvas null test the children are cleared
        /// before any other check, so every later early return leaves the zone hidden. Drawing
        /// happens only when the design section's analysis properties enable wall interaction and a
        /// rectangle of positive size can be measured.
        /// </summary>
        private void DrawWallInteractionZone() {
            DesignSection designSection = Stage?.Parent;

            if (WallInteractionCanvas == null) {
                return;
            }

            WallInteractionCanvas.Children.Clear();

            if (designSection == null || designSection.AnalysisProperty == null) {
                return;
            }

            if (!designSection.AnalysisProperty.EnableWallInteraction) {
                return;
            }

            if (WallCanvas == null || TopLineCanvas == null) {
                return;
            }

            if (!TryGetWallInteractionScreenRect(out Rect zoneRect)) {
                return;
            }

            if (zoneRect.Width <= 0 || zoneRect.Height <= 0) {
                return;
            }

            // ARGB with alpha 45 out of 255 makes the fill about 18% opaque, so whatever lies
            // beneath stays visible.
            Brush niceOrange = new SolidColorBrush(System.Windows.Media.Color.FromArgb(45, 255, 120, 0));

            // Not being hit-testable keeps the rectangle from capturing clicks and drags meant for
            // the elements behind it.
            Rectangle rectangle = new Rectangle {
                Width = zoneRect.Width,
                Height = zoneRect.Height,
                Fill = niceOrange,
                IsHitTestVisible = false,
                SnapsToDevicePixels = true
            };

            Canvas.SetLeft(rectangle, zoneRect.Left);
            Canvas.SetTop(rectangle, zoneRect.Top);

            // Pass 1: background fill (interaction zone area)
            WallInteractionCanvas.Children.Add(rectangle);

            // Pass 2: diagonal pattern overlay (inside same zone area)
            AddWallInteractionPattern(zoneRect);
        }

        /// <summary>
        /// Draws gray zigzag rows inside the zone. Each row is a polyline that starts 10 from the
        /// left edge and steps 5 (half of xStep), alternating between the row's y and y + 8, up to
        /// 10 from the right edge. Rows start at y = 18 and repeat every 28 while y stays within
        /// height - 10. Example: a 60 x 100 zone gets rows at 18, 46 and 74, since 102 exceeds 90.
        /// Each row has nine points at x = 10, 15, ..., 50.
        /// </summary>
        private void AddWallInteractionPattern(Rect zoneRect) {
            if (WallInteractionCanvas == null) {
                return;
            }

            double left = zoneRect.Left;
            double top = zoneRect.Top;
            double width = zoneRect.Width;
            double height = zoneRect.Height;

            if (width <= 0 || height <= 0) {
                return;
            }

            // Nested clip layer keeps the diagonal pass native and constrained to the same rect
            Canvas patternCanvas = new Canvas {
                Width = width,
                Height = height,
                IsHitTestVisible = false,
                Clip = new RectangleGeometry(new Rect(0, 0, width, height))
            };

            // The pattern sits in its own canvas placed at the zone's corner. Its points are
            // therefore relative to the zone, and anything beyond width x height is cut off by the
            // clip.
            Canvas.SetLeft(patternCanvas, left);
            Canvas.SetTop(patternCanvas, top);

            double rowStep = 28.0;
            double xStep = 10.0;
            double segmentDx = 8.0;
            double segmentWidth = 10.0;

            double yStart = 18.0;
            // A zone shorter than 28 gives yEnd below 18, so no rows are drawn.
            double yEnd = height - 10.0;

            for (double y = yStart; y <= yEnd; y += rowStep) {
                Polyline polyline = new Polyline {
                    Stroke = Brushes.Gray,
                    StrokeThickness = 1.0,
                    Opacity = 0.75,
                    IsHitTestVisible = false
                };

                // A zone narrower than 20 makes x0 larger than x1, so its rows have no points.
                double x0 = segmentWidth;
                double x1 = width - segmentWidth;

                bool lowerVertex = true;

                for (double x = x0; x <= x1; x += xStep / 2.0) {
                    double yv = lowerVertex ? y : y + segmentDx;

                    polyline.Points.Add(new Point(x, yv));

                    lowerVertex = !lowerVertex;
                }

                patternCanvas.Children.Add(polyline);
            }

            WallInteractionCanvas.Children.Add(patternCanvas);
        }

        private bool TryGetWallInteractionScreenRect(out Rect zoneRect) {
            zoneRect = Rect.Empty;

            if (WallCanvas == null || TopLineCanvas == null || Stage == null || Stage.Parent == null) {
                return false;
            }

            // The candidate walls are the bounds of every FrameworkElement under WallCanvas, in
            // WallCanvas coordinates. Only those more than 40 tall and taller than wide are kept,
            // sorted from left to right.
            List<Rect> diaphragmRects = GetDescendantBounds<FrameworkElement>(WallCanvas)
                .Where(r => r.Height > 40 && r.Height > r.Width)
                .OrderBy(r => r.Left)
                .ToList();

            if (diaphragmRects.Count < 2) {
                return false;
            }

            Rect? leftDiaphragm = null;
            Rect? rightDiaphragm = null;

            double bestGap = double.MaxValue;

            // Among neighbours in that order, the pair with the smallest gap above 5 wins; smaller
            // gaps and overlaps are ignored, and on equal gaps the first pair is kept. Example: A
            // ends at 120, B spans 300 to 320 and C starts at 323. A–B has gap 180 and B–C has gap
            // 3, which is ignored, so the zone spans 120 to 300.
            for (int i = 0; i < diaphragmRects.Count - 1; i++) {
                Rect a = diaphragmRects[i];
                Rect b = diaphragmRects[i + 1];

                double gap = b.Left - a.Right;

                if (gap > 5 && gap < bestGap) {
                    bestGap = gap;
                    leftDiaphragm = a;
                    rightDiaphragm = b;
                }
            }

            if (leftDiaphragm == null || rightDiaphragm == null) {
                return false;
            }

            double left = leftDiaphragm.Value.Right;
            double right = rightDiaphragm.Value.Left;

            if (!TryGetBestTopLineBetween(left, right, out double topY)) {
                return false;
            }

            if (!TryGetWallInteractionBottomFromWallElements(out double bottomZP)) {
                return false;
            }

            // The bottom comes from the model rather than the visual tree: the wall elements' z is
            // converted to a screen y with ZPtoYS.
            double diaphragmBottomY = _geometryInfo.ZPtoYS(bottomZP);

            // Taking the smaller y as the top and the absolute difference as the height gives a
            // valid rectangle whichever value is higher. Example: topY 50 and bottom 250 give top
            // 50 and height 200, and so do the same values swapped.
            double zoneTopY = Math.Min(topY, diaphragmBottomY);
            double zoneHeight = Math.Abs(diaphragmBottomY - topY);

            if (right <= left || zoneHeight <= 0) {
                return false;
            }

            zoneRect = new Rect(left, zoneTopY, right - left, zoneHeight);

            return true;
        }

        /// <summary>
        /// Both walls must be enabled and the structural element list non-empty. Each left-placed
        /// wall element overwrites leftMinZ and each right-placed one overwrites rightMinZ, so the
        /// last of each in list order supplies the value. The result is the smaller of the two.
        /// Example: left 12.0 and right 9.5 give 9.5; if either side has no element, false is
        /// returned.
        /// </summary>
        private bool TryGetWallInteractionBottomFromWallElements(out double bottomZP) {
            bottomZP = 0.0;

            DesignSection design = Stage?.Parent;
            Stage stage = Stage;

            if (design == null || stage == null || stage.Parent == null) {
                return false;
            }

            bool leftWallVisible = stage.Parent.WallLeft.IsEnabled;
            bool rightWallVisible = stage.Parent.WallRight.IsEnabled;

            if (!leftWallVisible || !rightWallVisible) {
                return false;
            }

            if (design.StructuralElementList == null || design.StructuralElementList.Count == 0) {
                return false;
            }

            double? leftMinZ = null;
            double? rightMinZ = null;

            // The return inside the lambda only ends the callback for the current element, so the
            // walk moves on to the next one.
            design.StructuralElementList.ToList().ForEach(e => {
                if (e is WallElement element) {
                    if (element.Wall.WallPlacement == WallPlacementEnum.LEFT) {
                        leftMinZ = element.ZMin.Value.Value;
                        return;
                    }

                    if (element.Wall.WallPlacement == WallPlacementEnum.RIGHT) {
                        rightMinZ = element.ZMin.Value.Value;
                    }
                }
            });

            if (leftMinZ == null || rightMinZ == null) {
                return false;
            }

            bottomZP = Math.Min((double)leftMinZ, (double)rightMinZ);

            return true;
        }

        /// <summary>
        /// Finds the y of the thin horizontal element that best covers the span between the walls.
        /// Candidates are bounds wider than 8 and less than 16 tall, taken from TopLineCanvas and
        /// EditCanvas, and each must overlap the span from left to right by more than 6.
        /// </summary>
        private bool TryGetBestTopLineBetween(double left, double right, out double topY) {
            topY = 0.0;

            var lineBounds = new List<Rect>();

            if (TopLineCanvas != null) {
                lineBounds.AddRange(GetDescendantBounds<FrameworkElement>(TopLineCanvas)
                    .Where(r => r.Width > 8.0 && r.Height < 16.0));
            }

            if (EditCanvas != null) {
                lineBounds.AddRange(GetDescendantBounds<FrameworkElement>(EditCanvas)
                    .Where(r => r.Width > 8.0 && r.Height < 16.0));
            }

            // Candidates are ranked by largest overlap first, then by midpoint closest to the span
            // centre, then by smallest Top. Example: for span 120 to 300, a line from 100 to 200
            // overlaps by min(200,300) - max(100,120) = 80, and its midpoint 150 lies 60 from the
            // centre 210.
            var candidates = lineBounds
                .Select(r => new {
                    Rect = r,
                    Overlap = Math.Max(0, Math.Min(r.Right, right) - Math.Max(r.Left, left)),
                    MidX = (r.Left + r.Right) * 0.5
                })
                .Where(x => x.Overlap > 6.0)
                .OrderByDescending(x => x.Overlap)
                .ThenBy(x => Math.Abs(x.MidX - ((left + right) * 0.5)))
                .ThenBy(x => x.Rect.Top)
                .ToList();

            if (candidates.Count == 0) {
                return false;
            }

            // The vertical centre of the winning rectangle is returned, not its top edge.
            topY = candidates[0].Rect.Top + candidates[0].Rect.Height / 2.0;
            return true;
        }
        /// <summary>
        /// Every rectangle is expressed in root's coordinate space, because root is passed as the
        /// ancestor for every transform.
        /// </summary>
        private List<Rect> GetDescendantBounds<T>(DependencyObject root) where T : FrameworkElement {
            List<Rect> result = new List<Rect>();
            CollectDescendantBounds<T>(root, root, result);
            return result;
        }

        /// <summary>
        /// Walks the tree depth first. Every child is recursed into whether or not it is a T, so a
        /// T nested inside another T adds its own rectangle as well as lying within its parent's.
        /// An element whose bounds or transform throws is left out, and the walk continues.
        /// </summary>
        private void CollectDescendantBounds<T>(DependencyObject current, DependencyObject ancestor, List<Rect> result) where T : FrameworkElement {
            if (current == null) {
                return;
            }

            int count = VisualTreeHelper.GetChildrenCount(current);

            for (int i = 0; i < count; i++) {
                DependencyObject child = VisualTreeHelper.GetChild(current, i);

                if (child is T element) {
                    try {
                        Rect local = VisualTreeHelper.GetDescendantBounds(element);

                        // When the content bounds are empty or have zero width or height, the
                        // element's layout box, from its origin with ActualWidth x ActualHeight,
                        // is used instead.
                        if (local.IsEmpty || local.Width == 0 || local.Height == 0) {
                            local = new Rect(0, 0, element.ActualWidth, element.ActualHeight);
                        }

                        Rect transformed = element
                            .TransformToAncestor((Visual)ancestor)
                            .TransformBounds(local);

                        result.Add(transformed);
                    }
                    catch {
                    }
                }

                CollectDescendantBounds<T>(child, ancestor, result);
            }
        }

        /// <summary>
        /// Coalesces redraw requests: while one is queued or running, further calls return, so a
        /// burst of calls yields a single redraw.
        /// </summary>
        private void ScheduleWallInteractionRedraw() {
            if (WallInteractionCanvas == null || _view == null) {
                return;
            }

            if (_wallInteractionRedrawQueued || _wallInteractionRedrawRunning) {
                return;
            }

            _wallInteractionRedrawQueued = true;

            // Loaded priority runs the work after layout and rendering have finished, so the
            // bounds read from the visual tree match the current layout.
            _view.Dispatcher.BeginInvoke(
                DispatcherPriority.Loaded,
                () => {
                    // The queued flag is cleared before drawing, and running is reset in finally
                    // even if drawing throws, so a failure does not block later requests.
                    _wallInteractionRedrawQueued = false;
                    _wallInteractionRedrawRunning = true;

                    try {
                        DrawWallInteractionZone();
                    }
                    finally {
                        _wallInteractionRedrawRunning = false;
                    }
                }
            );
        }

        /// <summary>
        /// During a drag this redraws synchronously, skipping the dispatcher queue, so the zone
        /// follows the pointer. When interaction is disabled the stale drawing is cleared
        /// explicitly, because DrawWallInteractionZone returns before any drawing in that
        /// case.
        /// </summary>
        private void RefreshWallInteractionDuringDrag() {
            // Drag-time refresh happens only while the mouse-move flag is set; otherwise redraws
            // go through the dispatcher queue.
            if (!_forceWallInteractionDuringMouseMove) {
                return;
            }

            if (WallInteractionCanvas == null) {
                return;
            }

            DesignSection designSection = Stage?.Parent;

            if (designSection == null || designSection.AnalysisProperty == null) {
                return;
            }

            if (!designSection.AnalysisProperty.EnableWallInteraction) {
                WallInteractionCanvas.Children.Clear();
                return;
            }

            DrawWallInteractionZone();
        }
    }
}
