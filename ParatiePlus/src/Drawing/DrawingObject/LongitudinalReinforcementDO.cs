/*
 * Draws one longitudinal reinforcement of a wall element together with its shear reinforcements,
 * and lets the user move the reinforcement's two ends by dragging. The constructor builds two sets
 * of figures on private canvases that it adds to the caller's canvases: a view set for the rebars,
 * drawn from the model objects, and an edit set drawn from transfer objects. It also adds two drag
 * handles at the top and bottom ends. Recalculate shows one set or the other, depending on whether
 * any view rebar figure is selected. During a drag, the transfer objects' starting quote and
 * length are rewritten and the shear reinforcements are rescaled to match. On drop, a command
 * carrying those edited objects is registered.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Command;
using Clipper2Lib;
using System.Windows.Input;
using System.Media;
using ParatiePlusModel.Model;
using ParatiePlus.TransferObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// A canvas that owns the view, edit and overlay sub-canvases for one longitudinal
    /// reinforcement. The drag callbacks below keep their state in fields between calls, so they
    /// expect the DragAndDrop sequence start, over, drop, finished.
    /// </summary>
    public class LongitudinalReinforcementDO : Canvas
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(LongitudinalReinforcementDO));

        /// <summary>
        /// Converts screen Y to model Z (YStoZP) and snaps Z values during a drag.
        /// </summary>
        private GeometryInfo GeometryInfo;
        /// <summary>
        /// The external view canvas passed to the constructor. Its parent is handed to DragAndDrop
        /// as the canvas that hosts the handle drags.
        /// </summary>
        private Canvas Canvas;

        /// <summary>
        /// Model objects as received. The view rebar figures draw from these.
        /// </summary>
        private LongitudinalReinforcement LongitudinalReinforcement;
        private BaseWallElement WallElement;
        private List<ShearReinforcement> ShearReinforcementList;

        /// <summary>
        /// Transfer objects built from the model in the constructor. Edit figures and handles read
        /// them, and the drag callbacks write their starting quote, length and step. The shear list
        /// is positional, one entry per element of ShearReinforcementList.
        /// </summary>
        private LongitudinalReinforcementTO LongitudinalReinforcementTO;
        private List<ShearReinforcementTO> ShearReinforcementTOList;

        /// <summary>
        /// View lists are filled by CreateViewCanvas and edit lists by CreateEditCanvas.
        /// Recalculate and Destroy walk all four lists.
        /// </summary>
        private List<ReinforcementRebarFigure> ViewReinforcementRebarFigureList;
        private List<ReinforcementRebarFigure> EditReinforcementRebarFigureList;
        private List<ReinforcementShearFigure> ViewReinforcementShearFigureList;
        private List<ReinforcementShearFigure> EditReinforcementShearFigureList;

        /// <summary>
        /// Private canvases created here and added as children of the three external canvases at
        /// the end of the constructor. Recalculate toggles the visibility of the view and edit
        /// canvases.
        /// </summary>
        private Canvas ViewCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;

        /// <summary>
        /// Set in the constructor and by SingleClick. Recalculate itself chooses the visible set
        /// from the view figures' Selected flags, not from this field.
        /// </summary>
        private FigureModeEnum FigureMode;


        /// <summary>
        /// Holds exactly two handles, added in CreateEditHandler: index 0 is the top (starting
        /// quote) handle and index 1 the bottom one. These positions match the SegmentIndex stored
        /// in each handle's source object.
        /// </summary>
        private List<LongitudinalReinforcementSegmentHandle> SegmentHandleList;

        /// <summary>
        /// Source object of the drag in progress, stored by SegmentHandle_StartDragInit and read by
        /// the later drag callbacks.
        /// </summary>
        private LongitudinalReinforcementSourceObject LongitudinalRinforcementSourceObject;

        /// <summary>
        /// Handle Z after snapping and clamping to [EditMinZ, EditMaxZ], recomputed on every
        /// DragOver.
        /// </summary>
        private double EditNewZ;
        /// <summary>
        /// Old lists snapshot each shear reinforcement's step, length and starting quote when a
        /// drag starts. New lists are scratch buffers filled and cleared inside each DragOver call.
        /// </summary>
        private List<double> EditOldStepShear = new List<double>();
        private List<double> EditNewStepShear = new List<double>();
        private List<double> EditOldLengthShear = new List<double>();
        private List<double> EditNewLengthShear = new List<double>();
        private List<double> EditOldStartingQuoteShear = new List<double>();
        private List<double> EditNewStartingQuoteShear = new List<double>();

        /// <summary>
        /// Clamp bounds for the dragged handle, set at drag start from the wall limits and the
        /// opposite end of the reinforcement.
        /// </summary>
        private double EditMinZ;
        private double EditMaxZ;
        private double EditStartMouseZ;
        private double EditStartPointZ;
        /// <summary>
        /// Original values are captured once at drag start, so every DragOver scales from the same
        /// baseline rather than compounding earlier moves.
        /// </summary>
        private double EditLengthOriginalValue;
        private double EditStartingQuoteOriginalValue;
        private double EditLengthNewValue;
        private double EditStartingQuoteNewValue;



        /// <summary>
        /// The transfer objects must be built before CreateViewCanvas runs, because view shear
        /// figures index ShearReinforcementTOList by position. All figures are created on the
        /// private canvases before those canvases are attached to the external ones.
        /// </summary>
        public LongitudinalReinforcementDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, LongitudinalReinforcement longitudinalReinforcement, List<ShearReinforcement> shearReinforcementList, BaseWallElement wallElement, bool active)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            LongitudinalReinforcement = longitudinalReinforcement;
            WallElement = wallElement;
            ShearReinforcementList = shearReinforcementList;

            ViewReinforcementRebarFigureList = new List<ReinforcementRebarFigure>();
            EditReinforcementRebarFigureList = new List<ReinforcementRebarFigure>();
            EditReinforcementShearFigureList = new List<ReinforcementShearFigure>();
            ViewReinforcementShearFigureList = new List<ReinforcementShearFigure>();

            ViewCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();

            // One shear transfer object per model shear reinforcement, in the same order. Later
            // loops rely on this one-to-one positional match.
            LongitudinalReinforcementTO = LongitudinalReinforcementTO.CreateTO(longitudinalReinforcement);
            ShearReinforcementTOList = new List<ShearReinforcementTO>();
            foreach (ShearReinforcement shearReinforcement in shearReinforcementList)
            {
                ShearReinforcementTOList.Add(ShearReinforcementTO.CreateTO(shearReinforcement));
            }

            // Both sets and the handles are built up front. Switching between view and edit later
            // only changes visibility; nothing is rebuilt.
            CreateViewCanvas(geometryInfo, ViewCanvas, ViewReinforcementRebarFigureList, ViewReinforcementShearFigureList, longitudinalReinforcement, shearReinforcementList, wallElement, active, FigureModeEnum.VIEW);
            CreateEditCanvas(geometryInfo, EditCanvas, EditReinforcementRebarFigureList, EditReinforcementShearFigureList, LongitudinalReinforcementTO, ShearReinforcementTOList, wallElement, active, FigureModeEnum.EDIT);
            CreateEditHandler(geometryInfo, EditCanvas, OverlayedInfoCanvas, LongitudinalReinforcementTO, wallElement, ShearReinforcementTOList);


            // CheckSelected refreshes each figure's Selected flag. Any selected rebar figure, in
            // either set, puts FigureMode in VIEW; with none selected it starts in EDIT.
            bool selected = false;
            foreach (ReinforcementRebarFigure reinforcementRebarFigure in ViewReinforcementRebarFigureList)
            {
                reinforcementRebarFigure.CheckSelected();
                if (reinforcementRebarFigure.Selected)
                {
                    selected = true;
                }
            }

            foreach (ReinforcementRebarFigure reinforcementRebarFigure in EditReinforcementRebarFigureList)
            {
                reinforcementRebarFigure.CheckSelected();
                if (reinforcementRebarFigure.Selected)
                {
                    selected = true;
                }
            }

            if (selected)
            {
                FigureMode = FigureModeEnum.VIEW;
            }
            else
            {
                FigureMode = FigureModeEnum.EDIT;
            }

            externalViewCanvas.Children.Add(ViewCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
        }

        /// <summary>
        /// Adds one rebar figure per usable rebar and one shear figure per shear reinforcement to
        /// the given canvas and lists. A rebar counts only if it is non-null and its BarNumber is
        /// above 0. For a combined wall with a CombinedWallSection, every figure gets a second copy
        /// shifted by the section's ConcreteDistance.
        /// </summary>
        private void CreateViewCanvas(GeometryInfo geometryInfo, Canvas canvas, List<ReinforcementRebarFigure> reinforcementRebarFigureList, List<ReinforcementShearFigure> reinforcementShearFigureList, LongitudinalReinforcement longitudinalReinforcement, List<ShearReinforcement> shearReinforcementList, BaseWallElement wallElement, bool active, FigureModeEnum figureModeEnum)
        {
            // Both comparisons test Offset, so the flag is true only for an Offset concrete
            // section.
            bool isCombinedWallWithConcreteReinforcement = WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Offset || WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Offset;
            double combinedWallConcreteDistance = 0;
            bool combinedWallConcreteDistanceDone = false;
            // The shifted copies need both a CombinedWallElement and a section that casts to
            // CombinedWallSection. Otherwise the distance stays 0 and no copies are made.
            if (isCombinedWallWithConcreteReinforcement && WallElement is CombinedWallElement)
            {
                CombinedWallSection? section = WallElement.GetSection() as CombinedWallSection;
                if (section is not null)
                {
                    combinedWallConcreteDistanceDone = true;
                    combinedWallConcreteDistance = section.ConcreteDistance;
                }
            }


            {
                List<Rebar>? aux = longitudinalReinforcement.LeftRebars;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar is not null && rebar.BarNumber > 0)
                        {
                            ReinforcementRebarFigure rf = new ReinforcementRebarFigure(geometryInfo, canvas, /*ReportLogger*/null, this, rebar, wallElement, longitudinalReinforcement, active, ReinforcementTypeEnum.LEFT_REBAR, figureModeEnum, 0);
                            reinforcementRebarFigureList.Add(rf);

                            if (combinedWallConcreteDistanceDone)
                            {
                                rf = new ReinforcementRebarFigure(geometryInfo, canvas, /*ReportLogger*/null, this, rebar, wallElement, longitudinalReinforcement, active, ReinforcementTypeEnum.LEFT_REBAR, figureModeEnum, combinedWallConcreteDistance);
                                reinforcementRebarFigureList.Add(rf);
                            }
                        }
                    }
                }
            }

            // For an Offset section the right-side figures come from this branch, with shifted
            // copies as on the left. For any other section they come from RightRebars, with no
            // copies.
            if (isCombinedWallWithConcreteReinforcement)
            {
                List<Rebar>? aux = longitudinalReinforcement.LeftRebars;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar is not null && rebar.BarNumber > 0)
                        {
                            ReinforcementRebarFigure rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcement, active, ReinforcementTypeEnum.RIGHT_REBAR, figureModeEnum, 0);
                            reinforcementRebarFigureList.Add(rf);

                            if (combinedWallConcreteDistanceDone)
                            {
                                rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcement, active, ReinforcementTypeEnum.RIGHT_REBAR, figureModeEnum, combinedWallConcreteDistance);
                                reinforcementRebarFigureList.Add(rf);
                            }
                        }
                    }
                }
            }
            else
            {
                List<Rebar>? aux = longitudinalReinforcement.RightRebars;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar is not null && rebar.BarNumber > 0)
                        {
                            ReinforcementRebarFigure rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcement, active, ReinforcementTypeEnum.RIGHT_REBAR, figureModeEnum, 0);
                            reinforcementRebarFigureList.Add(rf);
                        }
                    }
                }
            }

            // Generic rebars are drawn only for a Solid concrete section.
            if (WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
            {
                List<Rebar>? aux = longitudinalReinforcement.GenericRebars;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar is not null && rebar.BarNumber > 0)
                        {
                            ReinforcementRebarFigure rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcement, active, ReinforcementTypeEnum.GENERIC_REBAR, figureModeEnum, 0);
                            reinforcementRebarFigureList.Add(rf);
                        }
                    }
                }
            }

            // The shear figures take the transfer object at the same position, not the model
            // object of this loop. A drag therefore moves them in both the view and the edit sets.
            if (shearReinforcementList is not null)
            {
                int counter = 0;
                foreach (ShearReinforcement shearReinforcement in shearReinforcementList)
                {
                    ReinforcementShearFigure rs = new ReinforcementShearFigure(geometryInfo, canvas, null, ShearReinforcementTOList[counter], wallElement, longitudinalReinforcement, active, 0);
                    reinforcementShearFigureList.Add(rs);

                    if (combinedWallConcreteDistanceDone)
                    {
                        rs = new ReinforcementShearFigure(geometryInfo, canvas, null, ShearReinforcementTOList[counter], wallElement, longitudinalReinforcement, active, combinedWallConcreteDistance);
                        reinforcementShearFigureList.Add(rs);
                    }
                    counter++;
                }
            }
        }


        /// <summary>
        /// Edit counterpart of CreateViewCanvas with the same branching. Rebar figures here draw
        /// the rebar transfer objects and the longitudinal transfer object, so they follow the
        /// values the drag callbacks write.
        /// </summary>
        private void CreateEditCanvas(GeometryInfo geometryInfo, Canvas canvas, List<ReinforcementRebarFigure> reinforcementRebarFigureList, List<ReinforcementShearFigure> reinforcementShearFigureList, LongitudinalReinforcementTO longitudinalReinforcementTO, List<ShearReinforcementTO> shearReinforcementTOList, BaseWallElement wallElement, bool active, FigureModeEnum figureModeEnum)
        {
            bool isCombinedWallWithConcreteReinforcement = WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Offset || WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Offset;
            double combinedWallConcreteDistance = 0;
            bool combinedWallConcreteDistanceDone = false;
            if (isCombinedWallWithConcreteReinforcement && WallElement is CombinedWallElement)
            {
                CombinedWallSection? section = WallElement.GetSection() as CombinedWallSection;
                if (section is not null)
                {
                    combinedWallConcreteDistanceDone = true;
                    combinedWallConcreteDistance = section.ConcreteDistance;
                }
            }


            {
                // RebarTO elements are enumerated as Rebar, so the same BarNumber filter and
                // ReinforcementRebarFigure constructor apply as in the view set.
                List<RebarTO>? aux = longitudinalReinforcementTO.LeftRebarsTOList;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar is not null && rebar.BarNumber > 0)
                        {
                            ReinforcementRebarFigure rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcementTO, active, ReinforcementTypeEnum.LEFT_REBAR, figureModeEnum, 0);
                            reinforcementRebarFigureList.Add(rf);

                            if (combinedWallConcreteDistanceDone)
                            {
                                rf = new ReinforcementRebarFigure(geometryInfo, canvas, /*ReportLogger*/null, this, rebar, wallElement, longitudinalReinforcementTO, active, ReinforcementTypeEnum.LEFT_REBAR, figureModeEnum, combinedWallConcreteDistance);
                                reinforcementRebarFigureList.Add(rf);
                            }
                        }
                    }
                }
            }

            if (isCombinedWallWithConcreteReinforcement)
            {
                List<RebarTO>? aux = longitudinalReinforcementTO.LeftRebarsTOList;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar is not null && rebar.BarNumber > 0)
                        {
                            ReinforcementRebarFigure rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcementTO, active, ReinforcementTypeEnum.RIGHT_REBAR, figureModeEnum, 0);
                            reinforcementRebarFigureList.Add(rf);

                            if (combinedWallConcreteDistanceDone)
                            {
                                rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcementTO, active, ReinforcementTypeEnum.RIGHT_REBAR, figureModeEnum, combinedWallConcreteDistance);
                                reinforcementRebarFigureList.Add(rf);
                            }
                        }
                    }
                }
            }
            else
            {
                List<RebarTO>? aux = longitudinalReinforcementTO.RightRebarsTOList;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar is not null && rebar.BarNumber > 0)
                        {
                            ReinforcementRebarFigure rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcementTO, active, ReinforcementTypeEnum.RIGHT_REBAR, figureModeEnum, 0);
                            reinforcementRebarFigureList.Add(rf);
                        }
                    }
                }
            }

            if (WallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
            {
                List<RebarTO>? aux = longitudinalReinforcementTO.GenericRebarsTOList;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar is not null && rebar.BarNumber > 0)
                        {
                            ReinforcementRebarFigure rf = new ReinforcementRebarFigure(geometryInfo, canvas, null, this, rebar, wallElement, longitudinalReinforcementTO, active, ReinforcementTypeEnum.GENERIC_REBAR, figureModeEnum, 0);
                            reinforcementRebarFigureList.Add(rf);
                        }
                    }
                }
            }

            // Each shear figure is given a model object built from the transfer object by CreateMO
            // at the moment the figure is created. Two separate calls are made when a shifted copy
            // is added.
            if (shearReinforcementTOList is not null)
            {
                int counter = 0;
                foreach (ShearReinforcementTO shearReinforcement in shearReinforcementTOList)
                {
                    ReinforcementShearFigure rs = new ReinforcementShearFigure(geometryInfo, canvas, null, ShearReinforcementTOList[counter], wallElement, LongitudinalReinforcementTO.CreateMO(longitudinalReinforcementTO), active, 0);
                    reinforcementShearFigureList.Add(rs);

                    if (combinedWallConcreteDistanceDone)
                    {
                        rs = new ReinforcementShearFigure(geometryInfo, canvas, null, ShearReinforcementTOList[counter], wallElement, LongitudinalReinforcementTO.CreateMO(longitudinalReinforcementTO), active, combinedWallConcreteDistance);
                        reinforcementShearFigureList.Add(rs);
                    }
                    counter++;
                }
            }
        }


        /// <summary>
        /// Places a handle on the wall's X at each end of the reinforcement and registers each
        /// handle's shape for drag and drop. Both handles share the same four callbacks and differ
        /// only by the SegmentIndex in their source object. The vertical resize cursor signals that
        /// only Z is edited.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, LongitudinalReinforcementTO longitudinalReinforcementTO, BaseWallElement wallElement, List<ShearReinforcementTO> shearReinforcementTOList)
        {
            SegmentHandleList = new List<LongitudinalReinforcementSegmentHandle>();

            System.Windows.Input.Cursor ptSelectedCursor = System.Windows.Input.Cursors.SizeNS;


            {
                /* start handle */
                PointXZ centerP = new PointXZ(wallElement.Wall.X, new PhysicalLength(longitudinalReinforcementTO.StartingQuote.Value!.Value));
                // The start handle sits at the starting quote. Its source object carries
                // SegmentIndex 0, which the drag callbacks use to move the top end.
                LongitudinalReinforcementSegmentHandle longitudinalReinforcementSegmentHandle = new LongitudinalReinforcementSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, centerP, 10, 8, longitudinalReinforcementTO);
                SegmentHandleList.Add(longitudinalReinforcementSegmentHandle);

                DragAndDrop dd = new DragAndDrop();
                dd.Init(
                    new LongitudinalReinforcementSourceObject(longitudinalReinforcementTO, 0, longitudinalReinforcementSegmentHandle, shearReinforcementTOList),
                    longitudinalReinforcementSegmentHandle.Shape,
                    Canvas.Parent as System.Windows.Controls.Canvas,
                    SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver,
                    SegmentHandle_Drop,
                    SegmentHandle_DragAndDropFInished,
                    ptSelectedCursor);
            }

            {
                /* end handle */
                PointXZ centerP = new PointXZ(wallElement.Wall.X, new PhysicalLength(longitudinalReinforcementTO.StartingQuote.Value!.Value - longitudinalReinforcementTO.Length.Value!.Value));
                // The end handle sits at StartingQuote minus Length, the lower end. For example, a
                // starting quote of 0 and a length of 10 put it at Z = -10. Its source object
                // carries SegmentIndex 1.
                LongitudinalReinforcementSegmentHandle longitudinalReinforcementSegmentHandle = new LongitudinalReinforcementSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, centerP, 10, 8, longitudinalReinforcementTO);
                SegmentHandleList.Add(longitudinalReinforcementSegmentHandle);

                DragAndDrop dd = new DragAndDrop();
                dd.Init(
                    new LongitudinalReinforcementSourceObject(longitudinalReinforcementTO, 1, longitudinalReinforcementSegmentHandle, shearReinforcementTOList),
                    longitudinalReinforcementSegmentHandle.Shape,
                    Canvas.Parent as System.Windows.Controls.Canvas,
                    SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver,
                    SegmentHandle_Drop,
                    SegmentHandle_DragAndDropFInished,
                    ptSelectedCursor);
            }
        }



        /// <summary>
        /// Shows the view set when no view rebar figure is selected and the edit set otherwise,
        /// then recomputes only the visible set. Shear figures recompute their step before their
        /// geometry. Handles are recomputed only in the edit branch, because they live on the edit
        /// canvas.
        /// </summary>
        public void Recalculate()
        {
            bool selected = false;
            foreach (ReinforcementRebarFigure reinforcementRebarFigure in ViewReinforcementRebarFigureList)
            {
                if (reinforcementRebarFigure.Selected)
                {
                    selected = true;
                }
            }


            if (!selected)
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Visible;
                EditCanvas.Visibility = System.Windows.Visibility.Collapsed;
                if (ViewReinforcementRebarFigureList is not null)
                {
                    foreach (ReinforcementRebarFigure reinforcementRebarFigure in ViewReinforcementRebarFigureList)
                    {
                        reinforcementRebarFigure.Recalculate();
                    }
                    foreach (ReinforcementShearFigure reinforcementShearFigure in ViewReinforcementShearFigureList)
                    {
                        reinforcementShearFigure.RecalculateStep();
                        reinforcementShearFigure.Recalculate();
                    }
                }
            }
            else
            {
                ViewCanvas.Visibility = System.Windows.Visibility.Collapsed;
                EditCanvas.Visibility = System.Windows.Visibility.Visible;
                if (EditReinforcementRebarFigureList is not null)
                {
                    foreach (ReinforcementRebarFigure reinforcementRebarFigure in EditReinforcementRebarFigureList)
                    {
                        reinforcementRebarFigure.Recalculate();
                    }
                    foreach (ReinforcementShearFigure reinforcementShearFigure in EditReinforcementShearFigureList)
                    {
                        reinforcementShearFigure.RecalculateStep();
                        reinforcementShearFigure.Recalculate();
                    }
                }


                if (SegmentHandleList is not null)
                {
                    foreach (LongitudinalReinforcementSegmentHandle longitudinalReinforcementSegmentHandle in SegmentHandleList)
                    {
                        longitudinalReinforcementSegmentHandle.Recalculate();
                    }
                }
            }
        }


        /// <summary>
        /// editCanvas should be the external edit canvas given to the constructor, since the
        /// private edit canvas is removed from its children. Shear figure lists are walked inside
        /// the rebar list checks, relying on the constructor having created all four lists.
        /// </summary>
        public void Destroy(Canvas editCanvas)
        {
            if (ViewReinforcementRebarFigureList is not null)
            {
                foreach (ReinforcementRebarFigure reinforcementRebarFigure in ViewReinforcementRebarFigureList)
                {
                    reinforcementRebarFigure.Destroy();
                }
                foreach (ReinforcementShearFigure reinforcementShearFigure in ViewReinforcementShearFigureList)
                {
                    reinforcementShearFigure.Destroy();
                }
            }

            if (EditReinforcementRebarFigureList is not null)
            {
                editCanvas.Children.Remove(EditCanvas);
                foreach (ReinforcementRebarFigure reinforcementRebarFigure in EditReinforcementRebarFigureList)
                {
                    reinforcementRebarFigure.Destroy();
                }
                foreach (ReinforcementShearFigure reinforcementShearFigure in EditReinforcementShearFigureList)
                {
                    reinforcementShearFigure.Destroy();
                }
            }
        }


        /// <summary>
        /// Switches FigureMode from VIEW to EDIT and redraws. The figure argument is not read, and
        /// which canvas shows still follows the figures' Selected flags in Recalculate.
        /// </summary>
        public void SingleClick(ReinforcementRebarFigure figure)
        {
            if (FigureMode == FigureModeEnum.VIEW)
            {
                FigureMode = FigureModeEnum.EDIT;
            }
            Recalculate();
        }


        /* handles */
        public bool SegmentHandle_StartDragInit(object dragSourceObject, System.Windows.Input.MouseEventArgs e)
        {
            LongitudinalRinforcementSourceObject = dragSourceObject as LongitudinalReinforcementSourceObject;

            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartPointZ = EditStartMouseZ;
            EditLengthOriginalValue = LongitudinalRinforcementSourceObject.LongitudinalReinforcementTO.Length.Value!.Value;
            EditStartingQuoteOriginalValue = LongitudinalRinforcementSourceObject.LongitudinalReinforcementTO.StartingQuote.Value!.Value;
            // All six lists are cleared so a new drag never reuses values from an earlier one.
            EditOldLengthShear.Clear();
            EditNewLengthShear.Clear();
            EditOldStartingQuoteShear.Clear();
            EditNewStartingQuoteShear.Clear();
            EditOldStepShear.Clear();
            EditNewStepShear.Clear();
            for (int i = 0; i < ShearReinforcementList.Count; i++)
            {
                EditOldLengthShear.Add(LongitudinalRinforcementSourceObject.ShearReinforcementTOList[i].Length.Value!.Value);
                EditOldStepShear.Add(LongitudinalRinforcementSourceObject.ShearReinforcementTOList[i].Step.Value!.Value);
                EditOldStartingQuoteShear.Add(LongitudinalRinforcementSourceObject.ShearReinforcementTOList[i].StartingQuote.Value!.Value);
            }
            // The 0.1 margin keeps the two ends apart. Example: wall bottom -20, starting quote 0,
            // length 10: the top handle may move between -9.9 and the wall top Z.
            if (LongitudinalRinforcementSourceObject.SegmentIndex == 0)
            {
                // The top handle must stay at least 0.1 above the wall bottom and above the current
                // bottom end, and it may go no higher than the wall top.
                EditMinZ = Math.Max(WallElement.ZMin.Value!.Value, EditStartingQuoteOriginalValue - EditLengthOriginalValue) + 0.1;
                EditMaxZ = WallElement.Z.Value!.Value;
            }
            else
            {
                // The bottom handle may go down to the wall bottom and up to 0.1 below the
                // unchanged starting quote.
                EditMinZ = WallElement.ZMin.Value!.Value;
                EditMaxZ = LongitudinalRinforcementSourceObject.LongitudinalReinforcementTO.StartingQuote.Value!.Value - 0.1;
            }
            LongitudinalRinforcementSourceObject.Handle.SetDragBrush();
            return true;
        }


        /// <summary>
        /// Runs on every mouse move during a drag. It converts the pointer to a clamped Z, rewrites
        /// the longitudinal transfer object, rescales every shear transfer object to the new
        /// length, moves the handle and redraws. Because it scales from the snapshots taken at drag
        /// start, repeated calls with the same pointer give the same result.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, System.Windows.DragEventArgs e)
        {
            double mousePtY = e.GetPosition(EditCanvas).Y;
            double newPtZ = GeometryInfo.YStoZP(mousePtY);
            // Snapping applies unless the modifiers are exactly Control. Control combined with
            // Shift, for example, still snaps.
            if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Control)
            {
                newPtZ = GeometryInfo.SnapZ(newPtZ);
            }

            EditNewZ = newPtZ;

            // The upper bound is tested first, so if a range ever had min above max the result
            // would be the max.
            if (EditNewZ >= EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ <= EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // Top handle: the bottom end stays fixed at original start minus original length, and
            // the length is its distance to the new Z. Example: start 0, length 10 (bottom -10),
            // dragged to -2 gives starting quote -2 and length |0 - 10 - (-2)| = 8.
            if (LongitudinalRinforcementSourceObject.SegmentIndex == 0)
            {
                EditStartingQuoteNewValue = EditNewZ;
                EditLengthNewValue = Math.Abs(EditStartingQuoteOriginalValue - EditLengthOriginalValue - EditNewZ);
                LongitudinalRinforcementSourceObject.LongitudinalReinforcementTO.StartingQuote = new PhysicalLength(EditStartingQuoteNewValue);
                LongitudinalRinforcementSourceObject.LongitudinalReinforcementTO.Length = new PhysicalLength(EditLengthNewValue);
            }
            else
            {
                // Bottom handle: the starting quote stays at its original value and the length is
                // the distance from it to the new Z. Example: start 0 dragged to -5 gives length
                // 5.
                EditStartingQuoteNewValue = EditStartingQuoteOriginalValue;
                EditLengthNewValue = Math.Abs(EditNewZ - EditStartingQuoteOriginalValue);
                LongitudinalRinforcementSourceObject.LongitudinalReinforcementTO.Length = new PhysicalLength(EditLengthNewValue);
            }
            // Each shear reinforcement keeps its proportional position. Its offset below the top
            // and its length are multiplied by new length / original length, while its step is
            // kept. Example: longitudinal start 0, length 10 shrunk to 5 (ratio 0.5); a shear at
            // start -2, length 4 becomes start -1, length 2.
            for (int i = 0; i < ShearReinforcementList.Count; i++)
            {
                EditNewStartingQuoteShear.Add((EditStartingQuoteOriginalValue - EditOldStartingQuoteShear[i]) * EditLengthNewValue / EditLengthOriginalValue);
                LongitudinalRinforcementSourceObject.ShearReinforcementTOList[i].StartingQuote = new PhysicalLength(EditStartingQuoteNewValue - EditNewStartingQuoteShear[i]);
                EditNewLengthShear.Add(EditOldLengthShear[i] * EditLengthNewValue / EditLengthOriginalValue);
                LongitudinalRinforcementSourceObject.ShearReinforcementTOList[i].Length = new PhysicalLength(EditNewLengthShear[i]);
                EditNewStepShear.Add(EditOldStepShear[i]);
                LongitudinalRinforcementSourceObject.ShearReinforcementTOList[i].Step = new PhysicalLength(EditNewStepShear[i]);
            }
            // The scratch lists are emptied after each move because the loop above appends and
            // reads them by index i.
            EditNewStepShear.Clear();
            EditNewStartingQuoteShear.Clear();
            EditNewLengthShear.Clear();

            // Both references are updated. SegmentIndex matches the handle's position in
            // SegmentHandleList, so the stored handle and the list entry are the same slot.
            LongitudinalRinforcementSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            SegmentHandleList[LongitudinalRinforcementSourceObject.SegmentIndex].CenterP.Z.Value = EditNewZ;
            Recalculate();

            return true;
        }

        /// <summary>
        /// The transfer objects already hold the dragged values from the last DragOver. Here they
        /// are handed to the command manager as a modify action.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, System.Windows.DragEventArgs e)
        {
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyLongitudinalAndShearReinforcementAction(
                   LongitudinalRinforcementSourceObject.LongitudinalReinforcementTO,
                   LongitudinalRinforcementSourceObject.ShearReinforcementTOList));

            return true;
        }

        /// <summary>
        /// Restores the handle's normal brush and redraws. It is called after the drop, and the
        /// callback shape suggests it also runs when the drag ends without one.
        /// </summary>
        public bool SegmentHandle_DragAndDropFInished()
        {
            LongitudinalRinforcementSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        /// <summary>
        /// Horizontal extent: from the smallest rebar center X to the largest center X plus
        /// diameter, over left and right rebars whose DistanceFromBorder holds a value. Vertical:
        /// wall Z plus the starting quote, with height equal to the length. The preset values of 1
        /// for height, width and Z are all overwritten below.
        /// </summary>
        public static PhysicalRect CalculateBoundingBox(LongitudinalReinforcement longitudinalReinforcement, WallElement wallElement)
        {
            PhysicalRect ret = new PhysicalRect();
            ret.Height = new PhysicalLength(1);
            ret.Width = new PhysicalLength(1);
            ret.Z = new PhysicalLength(1);

            double wallX = WallElementFigure.CalculatePhysicalX(wallElement).Value!.Value;
            double wallZ = WallElementFigure.CalculatePhysicalZ(wallElement).Value!.Value;
            double wallWidth = WallElementFigure.CalculatePhysicalWidth(wallElement).Value!.Value;

            // These stay null when no rebar qualifies, and are then passed to PhysicalLength as
            // null for X and width.
            double? minX = null;
            double? maxX = null;


            {
                List<Rebar>? aux = longitudinalReinforcement.LeftRebars;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar.DistanceFromBorder is not null)
                        {
                            if (rebar.DistanceFromBorder.Value.HasValue)
                            {
                                // The last argument, the shift used for combined-wall copies, is
                                // passed as null, so the box covers unshifted rebars only.
                                double rebarCenterX = ReinforcementRebarFigure.CalculatePhysicalValueX(rebar, wallX, wallWidth, ReinforcementTypeEnum.LEFT_REBAR, null);
                                double rebarDiameter = rebar.Diameter.Diameter.Value!.Value;
                                if (minX is null || rebarCenterX < minX)
                                {
                                    minX = rebarCenterX;
                                }
                                if (maxX is null || rebarCenterX + rebarDiameter > maxX)
                                {
                                    maxX = rebarCenterX + rebarDiameter;
                                }
                            }
                        }
                    }
                }
            }




            {
                List<Rebar>? aux = longitudinalReinforcement.RightRebars;
                if (aux is not null)
                {
                    foreach (Rebar rebar in aux)
                    {
                        if (rebar.DistanceFromBorder is not null)
                        {
                            if (rebar.DistanceFromBorder.Value.HasValue)
                            {
                                double rebarCenterX = ReinforcementRebarFigure.CalculatePhysicalValueX(rebar, wallX, wallWidth, ReinforcementTypeEnum.RIGHT_REBAR, null);
                                double rebarDiameter = rebar.Diameter.Diameter.Value!.Value;
                                if (minX is null || rebarCenterX < minX)
                                {
                                    minX = rebarCenterX;
                                }
                                if (maxX is null || rebarCenterX + rebarDiameter > maxX)
                                {
                                    maxX = rebarCenterX + rebarDiameter;
                                }
                            }
                        }
                    }
                }
            }

            // Example: left rebar center 0.05 with diameter 0.02 and right rebar center 0.55 with
            // diameter 0.02 give X = 0.05 and width = 0.57 - 0.05 = 0.52.
            ret.X = new PhysicalLength(minX);
            ret.Width = new PhysicalLength(maxX - minX);
            double longitudinalReinforcementLowerZ = longitudinalReinforcement.StartingQuote.Value!.Value;
            ret.Z = new PhysicalLength(wallZ + longitudinalReinforcementLowerZ);
            ret.Height = new PhysicalLength(longitudinalReinforcement.Length.Value!.Value);

            return ret;
        }

        /// <summary>
        /// Lower end of the reinforcement: starting quote minus length. For example, a starting
        /// quote of -1 and a length of 8 give -9, the same Z at which CreateEditHandler places the
        /// bottom handle.
        /// </summary>
        public static PhysicalLength GetLowerLevel(LongitudinalReinforcement longitudinalReinforcement)
        {
            return new PhysicalLength(longitudinalReinforcement.StartingQuote.Value!.Value - longitudinalReinforcement.Length.Value!.Value);
        }
    }
}
