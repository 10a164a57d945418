/*
 * Draws a scaled preview of a wall section on a WPF Canvas and can export that preview as JPEG or
 * PNG bytes. A caller sets the canvas size with SetDimension and then calls one of the two Redraw
 * overloads. Redraw stores the transfer object, clears the canvas and has CalculateValues fill the
 * shared scale and position fields. It then draws the grid, the laggings, and either the sheet
 * pile or the concrete and steel parts, each through a Draw method run with create and update both
 * true. The Draw methods read those shared fields and the stored transfer object, and the concrete
 * ones also set the lagging rectangle's height. A generic section, an unsupported sheet pile
 * profile or any exception while drawing leaves only a centred "preview not available" label, and
 * the image exporters capture the drawing without its grid.
 */
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Drawing;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Environment = ParatiePlusModel.Model.Environment;
using Path = System.Windows.Shapes.Path;

namespace ParatiePlus.UI.Component.View
{
    /// <summary>
    /// Custom Canvas for drawing WallSection
    /// </summary>
    public class WallSectionPreview : Canvas
    {
        /// <summary>
        /// After a Redraw at most one of these two is non-null, because each overload sets its own
        /// and clears the other. The shifted second row, its offsets and the distance quote are
        /// drawn only when combinedWallSectionTO is set.
        /// </summary>
        private GeneralSectionTO generalSectionTO = null;
        private CombinedWallSectionTO combinedWallSectionTO = null;
        /// <summary>
        /// Main things: Represent things drawing on the CustomCanvas
        /// </summary>

        private Rectangle ConcreteSolidShape; // concrete solid section
        /// <summary>
        /// Quote helpers for the solid wall (Ct) and the T-shape (Ts, Tf, B, Tw). Each is created
        /// in the create step of its Draw method and repositioned in the update step, so an update
        /// needs an earlier create.
        /// </summary>
        private QuoteDrawing QuoteDrawingCt = null;
        private QuoteDrawing QuoteDrawingTs = null;
        private QuoteDrawing QuoteDrawingTf = null;
        private QuoteDrawing QuoteDrawingB = null;
        private QuoteDrawing QuoteDrawingTw = null;

        /// <summary>
        /// Pile ellipses: _nos for the primary row, _nos - 1 secant piles placed between primaries,
        /// and _nos - 1 for the shifted second row of a combined section.
        /// </summary>
        private List<Ellipse> ConcretePileShapeList;    // concrete piles section
        private List<Ellipse> ConcreteSecantPileShapeList;
        private List<Ellipse> CombinedConcretePileShapeList; // for Combined -> secant section
        private QuoteDrawing QuoteDrawingCd = null;
        private QuoteDrawing QuoteDrawingCs = null;
        private QuoteDrawing QuoteDrawingD = null;


        /// <summary>
        /// Tube paths, _nos in the main row and _nos - 1 in the shifted row. A Path is used so a
        /// hollow tube can carry a CombinedGeometry ring.
        /// </summary>
        private List<Path> SteelBeamOShapeList = null;  // O steel beam
        private List<Path> CombinedSteelBeamOShapeList = null; // For Combined
        private QuoteDrawing QuoteDrawingSOd = null;
        private QuoteDrawing QuoteDrawingSOt = null;
        private QuoteDrawing QuoteDrawingSs = null;

        /// <summary>
        /// Holds one polygon per repeated T unit. The length is fixed at 4 and must match the _nos
        /// value that CalculateValues sets.
        /// </summary>
        private Polygon[] ConcreteTShape = new Polygon[4];


        /// <summary>
        /// Soil band around the web of each T unit. Each one is added to Children just before its
        /// concrete polygon, so the concrete paints over it where they overlap.
        /// </summary>
        private Polygon[] SoilTShape = new Polygon[4];

        /// <summary>
        /// The I, C and CC lists follow the tube pattern: one main list of _nos paths and one list
        /// for the shifted row.
        /// </summary>
        private List<Path> SteelBeamIShapeList = null;  // I steel beam
        private List<Path> CombinedSteelBeamIShapeList = null; // For Combined


        private List<Path> SteelBeamCShapeList = null;  // C steel beam
        private List<Path> CombinedSteelBeamCShapeList = null; // For Combined

        private List<Path> SteelBeamCCShapeList = null;  // CC steel beam
        private List<Path> CombinedSteelBeamCCShapeList = null; // For Combined

        /// <summary>
        /// DrawLaggings sets this rectangle's width and position. Its height is set afterwards by
        /// DrawConcreteSolid or DrawConcretePile.
        /// </summary>
        private Rectangle LaggingsShape;
        private Polyline SheetPileShape; // sheetpile section
        private Label PreviewNotAvailable;
        /// <summary>
        /// Child canvases that hold the pile ellipses. secantShapes is added to Children before
        /// primaryShapes, so secant piles paint underneath the primary ones.
        /// </summary>
        private Canvas primaryShapes;
        private Canvas secantShapes;
        private Canvas combinedShapes;
        /// <summary>
        /// The grid lines live on their own canvas so the image exporters can remove the whole grid
        /// and add it back in one step.
        /// </summary>
        private Canvas GridCanvas;

        // Attributes:
        private double _canvasWidthS;
        /// <summary>
        /// Canvas size in pixels, set by SetDimension. CalculateValues fits the section into this
        /// size minus the margins and quote boxes, and DrawGrid and DrawPreviewNotAvailable also
        /// use it.
        /// </summary>
        private double _canvasHeightS;
        /// <summary>
        /// Blank border in pixels on each side. It is subtracted twice from each dimension when the
        /// scale is computed.
        /// </summary>
        private double _canvasMarginS = 20;
        /// <summary>
        /// Pixels per length unit of the M_KN_S_K system. It is the smaller of the horizontal and
        /// vertical fits, so the section keeps its proportions.
        /// </summary>
        private double _scale;
        /// <summary>
        /// Room in pixels reserved around the section for quotes. CalculateValues resets these on
        /// every call: left 0, the other three 50.
        /// </summary>
        private double _quoteBoxRightS;
        private double _quoteBoxLeftS;
        private double _quoteBoxUpS;
        private double _quoteBoxBottomS;

        /// <summary>
        /// Number of repeated units drawn (piles, beams, T units, sheet pile pairs).
        /// CalculateValues sets it to 4.
        /// </summary>
        private int _nos = 1;

        /// <summary>
        /// Section sizes converted to the M_KN_S_K length unit by CalculateValues; a missing value
        /// becomes 0.
        /// </summary>
        private double _concreteSpacingP = 0;
        private double _concreteThicknessP = 0;
        private double _concreteDiameterP = 0;
        private double _concreteRadiusP = 0;
        private double _concreteInternalSpacingP = 0;
        private double _concreteWidthP = 0;
        private double _concreteHeightP = 0;
        private double _concreteDistance = 0;
        //T shape
        private double _tshapeFlangeWidth = 0;
        /// <summary>
        /// T-shape flange and web sizes. They are updated only when the section is a T-shape;
        /// otherwise they keep the values from an earlier call.
        /// </summary>
        private double _tshapeFlangeThk = 0;
        private double _tshapeWebWidth = 0;
        private double _tshapeWebThk = 0;

        /// <summary>
        /// Steel spacing, tube diameter and wall thickness, and the profile depth D, converted like
        /// the concrete sizes.
        /// </summary>
        private double _steelSpacingP = 0;
        private double _steelDiameterP = 0;
        private double _steelThicknessP = 0;
        private double _steelWidth = 0;
        /// <summary>
        /// Left edge, top edge and width in pixels of the main wall strip. The laggings, the solid
        /// wall, the piles and the T-shape are placed relative to these, and the grid lines up with
        /// them.
        /// </summary>
        private double _mainWallXS;
        private double _mainWallYS;
        private double _mainWallWidthS;

        /// <summary>
        /// Chooses between a hollow tube (inner circle excluded) and a filled disc in
        /// DrawSteelBeamO. Redraw sets it before calling that method.
        /// </summary>
        private bool _Osection = false;

       

        /// <summary>
        /// Constructor
        /// </summary>
        public WallSectionPreview()
        {
        }
        /// <summary>
        /// Must be called before Redraw. Until then both sizes are 0, the room left in
        /// CalculateValues is negative, and the scale comes out negative.
        /// </summary>
        public void SetDimension(double width, double height)
        {
            _canvasWidthS = width;
            _canvasHeightS = height;
        }
        /// <summary>
        /// Set new attribute value and draw
        /// </summary>
        /// <param name="WallSectionTO"></param>
       

        public void Redraw(CombinedWallSectionTO WallSectionTO)
        {

            // Redraw for a combined section. A null argument returns at once and leaves the canvas
            // and both stored transfer objects unchanged. Unlike the GeneralSectionTO overload, it
            // draws nothing for a T-shape and passes zero T-shape sizes to CalculateValues.
            if (WallSectionTO == null)
            {
                return;
            }
            // Only one transfer object is kept. CalculateValues and the Draw methods test
            // combinedWallSectionTO to decide whether to add the shifted second row and the
            // distance quote.
            this.combinedWallSectionTO = WallSectionTO;
            this.generalSectionTO = null;

            // Every failure inside this block ends in the catch, whether it is thrown on purpose
            // below or raised by CalculateValues or a Draw method. The catch replaces the partial
            // drawing with the unavailable label.
            try
            {
                //if not available, throw an exception and draw "Not available rather than the draw
                if (WallSectionTO.SectionType == WallSectionTypeEnum.GENERIC)
                {
                    throw new Exception("draw not available");
                }

                //if available, draw again, else throw an exception
                Background = Brushes.GhostWhite;
                // Removing every child discards the previous drawing. Each Draw method's create
                // step then builds fresh shapes, so create has to be true on this path.
                Children.RemoveRange(0, Children.Count);

                // calculate attributes
                CalculateValues(WallSectionTO);

                
                // The grid is added before any section shape, so the Canvas paints it beneath
                // them. It needs _scale and the wall origin, so it must come after
                // CalculateValues.
                DrawGrid();

                //If has lag
                if (WallSectionTO.HasLagging)
                {
                    // Laggings are drawn before the concrete so that LaggingsShape already exists
                    // when DrawConcreteSolid or DrawConcretePile sets its height. Drawing them
                    // first also keeps them below the concrete.
                    DrawLaggings(WallSectionTO, true, true);
                }

                //Only primary might be sheet pile || ContinuousSectionTypePile.SheetPile
                if (WallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES)
                {
                    // Only U and Z profiles can be drawn. A missing profile or any other shape
                    // throws, and the catch turns that into the unavailable label.
                    if (WallSectionTO.SheetPileProfile == null || (WallSectionTO.SheetPileProfile.Shape != "U" && WallSectionTO.SheetPileProfile.Shape != "Z"))
                    {
                        throw new Exception("draw not available");
                    }
                    // For a sheet pile this call replaces the whole concrete and steel drawing;
                    // only one of the two branches runs.
                    DrawSheetPile(WallSectionTO, true, true);
                }
                else
                {
                    //Concrete Piles
                    if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
                        DrawConcreteSolid(WallSectionTO, true, true);
                    else if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent)
                        DrawConcretePile(WallSectionTO, true, true);
                    else if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Secant)
                        DrawConcretePile(WallSectionTO, true, true);
                    else if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.None)
                    {
                    }
                    else if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
                    {
                        // not available
                    }

                    //Steel Beam
                    if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.None)
                    {
                    }
                    else if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.O || WallSectionTO.SteelSectionType == SteelSectionTypeEnum.O)
                    {
                        // DrawSteelBeamO reads this flag in both its create and update steps, so
                        // it is set just before the call.
                        _Osection = WallSectionTO.SteelSectionType == SteelSectionTypeEnum.O;
                        DrawSteelBeamO(WallSectionTO, true, true);
                    }
                    else if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.I)
                        DrawSteelBeamI(WallSectionTO, true, true);
                    else if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.C)
                        DrawSteelBeamC(WallSectionTO, true, true);
                    else if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.CC)
                        DrawSteelBeamCC(WallSectionTO, true, true);
                }
            }
            catch (Exception)
            {
                // The WhiteSmoke background sets the fallback apart from the GhostWhite background
                // of a successful drawing. Clearing again removes whatever was added before the
                // failure.
                Background = Brushes.WhiteSmoke;
                Children.RemoveRange(0, Children.Count);
                DrawPreviewNotAvailable();
            }
        }
        /// <summary>
        /// Redraw for a general section. It follows the same steps as the combined overload but
        /// also draws the T-shape and passes its flange and web sizes to CalculateValues. It clears
        /// combinedWallSectionTO, so no shifted row or distance quote is drawn.
        /// </summary>
        public void Redraw(GeneralSectionTO WallSectionTO)
        {
            if (WallSectionTO == null)
            {
                return;
            }
            this.generalSectionTO = WallSectionTO;
            this.combinedWallSectionTO = null;

            try
            {
                //if not available, throw an exception and draw "Not available rather than the draw
                if (WallSectionTO.SectionType == WallSectionTypeEnum.GENERIC)
                {
                    throw new Exception("draw not available");
                }

                //if available, draw again, else throw an exception
                Background = Brushes.GhostWhite;
                Children.RemoveRange(0, Children.Count);

                // calculate attributes
                CalculateValues(WallSectionTO);


                DrawGrid();

                //If has lag
                if (WallSectionTO.HasLagging)
                {
                    DrawLaggings(WallSectionTO, true, true);
                }

               //Only primary might be sheet pile || ContinuousSectionTypePile.SheetPile
                if (WallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES)
                {
                    if (WallSectionTO.SheetPileProfile == null || (WallSectionTO.SheetPileProfile.Shape != "U" && WallSectionTO.SheetPileProfile.Shape != "Z"))
                    {
                        throw new Exception("draw not available");
                    }
                    DrawSheetPile(WallSectionTO, true, true);
                }
                else
                {
                    //Concrete Piles
                    if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
                        DrawConcreteSolid(WallSectionTO, true, true);
                    else if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent)
                        DrawConcretePile(WallSectionTO, true, true);
                    else if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Secant)
                        DrawConcretePile(WallSectionTO, true, true);
                    else if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.Tshape)
                        DrawConcreteTshape(WallSectionTO, true, true);
                    else if (WallSectionTO.ConcreteSectionType == ConcreteSectionTypeEnum.None)
                    {
                    }
                    //Steel Beam
                    if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.None)
                    {
                    }
                    else if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.O || WallSectionTO.SteelSectionType == SteelSectionTypeEnum.O)
                    {
                        _Osection = WallSectionTO.SteelSectionType == SteelSectionTypeEnum.O;
                        DrawSteelBeamO(WallSectionTO, true, true);
                    }
                    else if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.I)
                        DrawSteelBeamI(WallSectionTO, true, true);
                    else if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.C)
                        DrawSteelBeamC(WallSectionTO, true, true);
                    else if (WallSectionTO.SteelSectionType == SteelSectionTypeEnum.CC)
                        DrawSteelBeamCC(WallSectionTO, true, true);
                }
            }
            catch (Exception)
            {
                Background = Brushes.WhiteSmoke;
                Children.RemoveRange(0, Children.Count);
                DrawPreviewNotAvailable();
            }
        }

        /// <summary>
        /// Feeds the general section's sizes, including the four T-shape sizes, into the shared
        /// calculation.
        /// </summary>
        private void CalculateValues(GeneralSectionTO WallSectionTO)
        {
            CalculateValues(WallSectionTO.ConcreteSectionType, WallSectionTO.SteelSectionType, WallSectionTO.ConcreteThickness,
                WallSectionTO.ConcreteSpacing, WallSectionTO.ConcreteDiameter,
                WallSectionTO.ConcreteTSpacing, WallSectionTO.ConcreteFrontThickness,
                WallSectionTO.ConcreteWebLength, WallSectionTO.ConcreteWebThickness,
                WallSectionTO.SteelSpacing, WallSectionTO.SteelODiameter, WallSectionTO.SteelOThickness, WallSectionTO.SteelSection, 
                WallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES, WallSectionTO.SheetPileProfile);
        }
        /// <summary>
        /// A combined section carries no T-shape data, so zero lengths are passed for the four
        /// T-shape sizes.
        /// </summary>
        private void CalculateValues(CombinedWallSectionTO WallSectionTO)
        {
            CalculateValues(WallSectionTO.ConcreteSectionType, WallSectionTO.SteelSectionType, WallSectionTO.ConcreteThickness,
                WallSectionTO.ConcreteSpacing, WallSectionTO.ConcreteDiameter,
                new PhysicalLength(0), new PhysicalLength(0),
                new PhysicalLength(0), new PhysicalLength(0),
                WallSectionTO.SteelSpacing, WallSectionTO.SteelODiameter, WallSectionTO.SteelOThickness, WallSectionTO.SteelSection,
                WallSectionTO.SectionType == WallSectionTypeEnum.SHEETPILES, WallSectionTO.SheetPileProfile);
           
        }
        /// <summary>
        /// Turns the section sizes into canvas geometry. Each length is multiplied by visualFactor,
        /// and the width and height of _nos units are fitted into the canvas minus margins and
        /// quote boxes, with the smaller scale winning. Example: a 400 x 400 canvas, four tangent
        /// piles of diameter 0.8 at spacing 1.0 and a factor of 1 give width 0.8 and height 3.8.
        /// Then scaleX is 310 / 0.8 = 387.5, scaleY is 260 / 3.8 ≈ 68.42, and _scale ≈ 68.42.
        /// </summary>
        private void CalculateValues(ConcreteSectionTypeEnum concreteSectionType, SteelSectionTypeEnum steelSectionType,
            PhysicalLength concreteThickness, PhysicalLength concreteSpacing, PhysicalLength concreteDiameter,
            PhysicalLength tshapeFlange, PhysicalLength tshapeFlangeThk, PhysicalLength tshapeWeb, PhysicalLength tshapeWebThk,
            PhysicalLength steelSpacing, PhysicalLength steelODiameter, PhysicalLength steelOThickness, BeamSection steelSection,
            bool isSheetPile,
            SheetPileSection sheetPileProfile)
        {
            //visual
            double? v = UomSystem.Convert(new PhysicalLength(1), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K);

            // Convert gives the size of one current-system length unit in M_KN_S_K. When it
            // returns null, sizes are used as they are.
            double visualFactor = (v == null) ? 1 : v.Value;

            bool isConcreteWall = concreteSectionType == ConcreteSectionTypeEnum.Solid;
            bool isConcreteNone = concreteSectionType == ConcreteSectionTypeEnum.None;
            bool isSteelBeamI = steelSectionType == SteelSectionTypeEnum.I;
            bool isSteelBeamTube = steelSectionType == SteelSectionTypeEnum.O;
            

            // Four units are always drawn. The four-element T-shape arrays and every Draw method's
            // loops depend on this count.
            _nos = 4;//nos
            // Quote box sizes in pixels. With left 0 and right 50, the section's centre line sits
            // 25 pixels left of the canvas centre, leaving room for the right-side quotes.
            _quoteBoxLeftS = 0;
            _quoteBoxRightS = 50;
            _quoteBoxUpS = 50;
            _quoteBoxBottomS = 50;


            // A null size becomes 0 here, so a missing value collapses its shape instead of
            // throwing.
            _concreteThicknessP = concreteThickness.Value != null ? (concreteThickness.Value.Value * visualFactor) : 0;
            _concreteSpacingP = concreteSpacing.Value != null ? concreteSpacing.Value.Value * visualFactor : 0;
            _concreteDiameterP = concreteDiameter.Value != null ? concreteDiameter.Value.Value * visualFactor : 0;
            _concreteRadiusP = _concreteDiameterP /2.0;
            // Gap between neighbouring piles. It is negative for secant piles: a diameter of 1.0
            // at a spacing of 0.8 gives -0.2.
            _concreteInternalSpacingP = _concreteSpacingP - _concreteDiameterP;
            _concreteDistance = 0;
            // T-shape sizes are read only for a T-shape. For other types the fields keep whatever
            // an earlier call left in them.
            if (concreteSectionType == ConcreteSectionTypeEnum.Tshape)
            {
                _tshapeFlangeWidth = tshapeFlange.Value != null ? tshapeFlange.Value.Value * visualFactor : 0;
                _tshapeFlangeThk = tshapeFlangeThk.Value != null ? tshapeFlangeThk.Value.Value * visualFactor : 0;
                _tshapeWebWidth = tshapeWeb.Value != null ? tshapeWeb.Value.Value * visualFactor : 0;
                _tshapeWebThk = tshapeWebThk.Value != null ? tshapeWebThk.Value.Value * visualFactor : 0;
            }
            // The distance to the shifted second row is read only for a combined section. A null
            // at either level leaves it at 0.
            if (combinedWallSectionTO != null) {
                if (combinedWallSectionTO.ConcreteDistance != null)
                {
                    if (combinedWallSectionTO.ConcreteDistance.Value != null)
                    {
                        _concreteDistance = combinedWallSectionTO.ConcreteDistance.Value.Value * visualFactor;
                    }
                }
            }

            // Width of one concrete unit: the wall thickness for a solid wall, otherwise the pile
            // diameter.
            _concreteWidthP = isConcreteWall? _concreteThicknessP : _concreteDiameterP;
            // (_nos - 1) gaps plus _nos diameters equals (_nos - 1) spacings plus one diameter,
            // which is the span from the first pile's top to the last pile's bottom. A solid wall
            // uses 1.
            _concreteHeightP = isConcreteWall ? 1 : (_nos - 1) * _concreteInternalSpacingP + _nos * _concreteDiameterP;
            _steelSpacingP = steelSpacing.Value != null ? steelSpacing.Value.Value * visualFactor : 0;
            _steelDiameterP = steelODiameter.Value != null ? steelODiameter.Value.Value * visualFactor : 0;
            _steelThicknessP = steelOThickness.Value != null ? steelOThickness.Value.Value * visualFactor : 0;
            _steelWidth = steelSection != null && steelSection.D.Value != null ? steelSection.D.Value.Value * visualFactor : 0;

            // Width to fit, chosen in order: the sheet pile's B (1 when missing); the solid wall's
            // thickness; the pile diameter when any concrete is present; the tube diameter for O;
            // D for I; otherwise 1. A T-shape overrides this just below.
            double _physicalWidth = isSheetPile ? (sheetPileProfile != null && sheetPileProfile.B.Value != null ? sheetPileProfile.B.Value.Value * visualFactor : 1) : 
                (isConcreteWall? _concreteThicknessP : !isConcreteNone? _concreteDiameterP : isSteelBeamTube ? _steelDiameterP : isSteelBeamI ? _steelWidth : 1);
            // The T-shape's total width is the flange thickness plus the web length, for example
            // 0.3 + 0.6 = 0.9.
            if (!isSheetPile && concreteSectionType == ConcreteSectionTypeEnum.Tshape)
            {
                _physicalWidth = _tshapeFlangeThk + _tshapeWebWidth;
            }


            // Height to fit: 1 for a solid wall or no concrete, otherwise the pile span. The
            // secant example (diameter 1.0, spacing 0.8) gives 3 x (-0.2) + 4 x 1.0 = 3.4. A
            // T-shape uses four flange widths.
            double _physicalHeight = isConcreteWall ? 1 : (isConcreteNone ? 1 : (_nos - 1) * _concreteInternalSpacingP + _nos * _concreteDiameterP);
            if (concreteSectionType == ConcreteSectionTypeEnum.Tshape)
            {
                _physicalHeight = _tshapeFlangeWidth * _nos;
            }
            // For a combined section the horizontal room must also hold the shifted second row, so
            // its distance is added to the width. With 310 pixels available, width 0.8 and
            // distance 0.5 give 310 / 1.3 ≈ 238.5.
            double scaleX = combinedWallSectionTO == null ? ((_canvasWidthS - 2 * _canvasMarginS - _quoteBoxRightS - _quoteBoxLeftS) / _physicalWidth) :
                ((_canvasWidthS - 2 * _canvasMarginS - _quoteBoxRightS - _quoteBoxLeftS) / (_physicalWidth + combinedWallSectionTO.ConcreteDistance.Value.Value * visualFactor));
            double scaleY = ((_canvasHeightS - 2 * _canvasMarginS - _quoteBoxUpS - _quoteBoxBottomS) / _physicalHeight);
            // Using the minimum gives both axes one scale, so circles stay round and the whole
            // section fits.
            _scale = Math.Min(scaleX, scaleY);

            // Continuing the tangent example: the wall width is 0.8 x 68.42 ≈ 54.74, X is 200 -
            // 27.37 - 25 ≈ 147.63, and Y is 20 + 50 = 70.
            _mainWallWidthS = _physicalWidth * _scale;
            _mainWallXS = (_canvasWidthS / 2) - (_mainWallWidthS / 2) - (_quoteBoxRightS / 2);
            _mainWallYS = _canvasMarginS + _quoteBoxUpS;
        }

        /// <summary>
        /// Both overloads ignore the transfer object; the solid wall is drawn from the shared
        /// fields alone.
        /// </summary>
        public void DrawConcreteSolid(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawConcreteSolid(create, update);
        }

        public void DrawConcreteSolid(GeneralSectionTO WallSectionTO, bool create, bool update)
        {
            DrawConcreteSolid(create, update);
        }
        /// <summary>
        /// Draw a solid concrete wall section
        /// </summary>
        public void DrawConcreteSolid(bool create, bool update)
        {
            // Create builds the rectangle and its quote helper, and update sizes and places them,
            // so the first call must pass create true.
            if (create)
            {
                ConcreteSolidShape = new System.Windows.Shapes.Rectangle();
                ConcreteSolidShape.Stroke = Brushes.Black;
                ConcreteSolidShape.Fill = Brushes.Gainsboro;
                Children.Add(ConcreteSolidShape);
                
                QuoteDrawingCt = new QuoteDrawing(this);
            }
            if (update)
            {
                double width = _mainWallWidthS;
                // The strip is drawn 10 length units long, 10 x _scale pixels. The lagging
                // rectangle gets the same height so the two run together.
                double height = 10 * _scale;
                double left = _mainWallXS;
                double top = _canvasMarginS + _quoteBoxUpS;
                ConcreteSolidShape.Width = width;
                ConcreteSolidShape.Height = height;
                if (LaggingsShape != null)
                {
                    LaggingsShape.Height = height;
                }
                Canvas.SetLeft(ConcreteSolidShape, left);
                Canvas.SetTop(ConcreteSolidShape, top);

                // The thickness quote spans from the wall's left edge to left + thickness x _scale
                // along the top edge, with the top quote box size as its last argument.
                QuoteDrawingCt.RedrawH(left, top, left + _concreteWidthP * _scale, top, WallSectionsCatalogRes.ConcreteThickness_abbr, _quoteBoxUpS);
            }
        }
        /// <summary>
        /// Like the solid wall, the T-shape is drawn from the shared fields only. Redraw for a
        /// combined section never reaches it.
        /// </summary>
        public void DrawConcreteTshape(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawConcreteTshape(create,update);
        }
        public void DrawConcreteTshape(GeneralSectionTO WallSectionTO, bool create, bool update)
        {
            DrawConcreteTshape(create, update);
        }
        /// <summary>
        /// Draws four T units stacked vertically, each a flange strip on the right with a web
        /// reaching left, plus a soil band around the web and four quotes. Create adds one soil
        /// polygon and then one concrete polygon per unit, plus the quote helpers. Update computes
        /// eight outline nodes once and copies them down for each unit.
        /// </summary>
        public void DrawConcreteTshape(bool create, bool update)
        {
            if (create)
            {
                // The loop count matches the four-element arrays. Adding soil before concrete in
                // each pass keeps every concrete polygon above its soil band.
                for (int i = 0; i < 4; i++)
                {
                    SoilTShape[i] = new System.Windows.Shapes.Polygon();
                    SoilTShape[i].Stroke = null;
                    SoilTShape[i].Fill = Brushes.SandyBrown;
                    this.Children.Add(SoilTShape[i]);

                    ConcreteTShape[i] = new System.Windows.Shapes.Polygon();
                    ConcreteTShape[i].Stroke = Brushes.Black;
                    ConcreteTShape[i].Fill = Brushes.Gainsboro;
                    this.Children.Add(ConcreteTShape[i]);

                }
                
                QuoteDrawingTs = new QuoteDrawing(this);
                QuoteDrawingTf = new QuoteDrawing(this);
                QuoteDrawingB = new QuoteDrawing(this);
                QuoteDrawingTw = new QuoteDrawing(this);
            }
            if (update)
            {
                // The total width covers the flange thickness and the web length. Node 0 sits at
                // the right end of that width, on the top edge.
                double width = (_tshapeFlangeThk + _tshapeWebWidth)* _scale;
                double left = _mainWallXS;
                double top = _canvasMarginS + _quoteBoxUpS;

                 // The nodes trace the outline from the top-right corner: down the flange's outer
                 // face, across its thickness, up to the web's lower edge, out to the web tip, up
                 // by the web thickness, back to the flange, and up to the top. Example with scale
                 // 100, flange width 1.0, flange thickness 0.3, web 0.6 x 0.2 and left at 0: x
                 // runs 90, 90, 60, 60, 0, 0, 60, 60 and y runs 0, 100, 100, 60, 60, 40, 40, 0.
                 double[,] nodes = new double[2, 8];
                //[0] is x-axis, [1] is y-axis

                nodes[0, 0] = left + width;   // X coordinate
                nodes[1, 0] = top;   // Y coordinate
                 
                nodes[0, 1] = nodes[0, 0];
                nodes[1, 1] = nodes[1, 0] + _tshapeFlangeWidth * _scale;

                // 3rd point is left to the 2nd at distance = _tshapeFlangeThk
                nodes[0, 2] = nodes[0, 1] - _tshapeFlangeThk * _scale;
                nodes[1, 2] = nodes[1, 1];

                nodes[0, 3] = nodes[0, 2];
                nodes[1, 3] = nodes[1, 2] - _scale * (_tshapeFlangeWidth - _tshapeWebThk)/2;

                // 5th point is left to the 4th at distance = _tshapeWebWidth
                nodes[0, 4] = left;
                nodes[1, 4] = nodes[1, 3];

                
                // 6th point is up of the 5th at distance = _tshapeWebThk
                nodes[0, 5] = nodes[0, 4];
                nodes[1, 5] = nodes[1, 4] - _scale * _tshapeWebThk;

                nodes[0, 6] = nodes[0, 5] + _scale * _tshapeWebWidth;
                nodes[1, 6] = nodes[1, 5];

                nodes[0, 7] = nodes[0, 6] ; 
                nodes[1, 7] = nodes[1, 0]; 







                // The soil band first walks nodes 7 to 2 in reverse order. It then returns along
                // the same path shifted outward by a quarter of the flange thickness, which closes
                // a strip around the web and the inner face of the flange.
                double[,] soilTnodes = new double[2, 12];

                double _tshapeEmbDistance;

                for (int j = 0; j < 2; j++)
                {
                    soilTnodes[j, 0] = nodes[j, 7];
                    soilTnodes[j, 1] = nodes[j, 6];
                    soilTnodes[j, 2] = nodes[j, 5];
                    soilTnodes[j, 3] = nodes[j, 4];
                    soilTnodes[j, 4] = nodes[j, 3];
                    soilTnodes[j, 5] = nodes[j, 2];

                }
                // With a flange thickness of 0.3 and scale 100, the band is 7.5 pixels wide.
                _tshapeEmbDistance = _tshapeFlangeThk/4 * _scale;
                soilTnodes[0, 6] = soilTnodes[0, 5] - _tshapeEmbDistance;
                soilTnodes[1, 6] = soilTnodes[1, 5] ;

                soilTnodes[0, 7] = soilTnodes[0, 4] - _tshapeEmbDistance;
                soilTnodes[1, 7] = soilTnodes[1, 4] + _tshapeEmbDistance;

                soilTnodes[0, 8] = soilTnodes[0, 3] - _tshapeEmbDistance;
                soilTnodes[1, 8] = soilTnodes[1, 3] + _tshapeEmbDistance;

                soilTnodes[0, 9] = soilTnodes[0, 2] - _tshapeEmbDistance;
                soilTnodes[1, 9] = soilTnodes[1, 2] - _tshapeEmbDistance;

                soilTnodes[0, 10] = soilTnodes[0, 1] - _tshapeEmbDistance;
                soilTnodes[1, 10] = soilTnodes[1, 1] - _tshapeEmbDistance;

                soilTnodes[0, 11] = soilTnodes[0, 0] - _tshapeEmbDistance;
                soilTnodes[1, 11] = soilTnodes[1, 0] ;


                double concreteElementDistance;
                // Units are separated by one hundredth of the flange thickness so their outlines
                // stay apart. Unit i moves down by i x (flange width + this gap) x _scale.
                concreteElementDistance = _tshapeFlangeThk * 0.01;

                for (int i = 0; i < 4; i++)
                {
                    PointCollection polypoints = new PointCollection();
                    for (int p = 0; p < 8; p++)//polypoints
                    {
                        // When the web area is zero, only nodes 0, 1, 2 and 7 are kept, so the
                        // outline reduces to the flange rectangle.
                        if (p <= 2 || (p > 6 ||  _tshapeWebThk * _tshapeWebWidth >0))
                            polypoints.Add(new Point(nodes[0, p], nodes[1, p] + i * (_tshapeFlangeWidth + concreteElementDistance) *  _scale));
                    }
                    ConcreteTShape[i].Points = polypoints;
                }

                // Without a web, the soil polygons get no points and, below, the web quotes are
                // skipped.
                if (_tshapeWebThk * _tshapeWebWidth > 0)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        PointCollection soilTpolypoints = new PointCollection();
                        for (int p = 0; p < 12; p++)//polypoints
                        {
                            soilTpolypoints.Add(new Point(soilTnodes[0, p], soilTnodes[1, p] + i * (_tshapeFlangeWidth + concreteElementDistance) * _scale));
                        }
                        SoilTShape[i].Points = soilTpolypoints;
                    }
                }

                // Ts spans the outer face from node 0 to node 1, the flange width. The quotes that
                // follow span the web thickness (Tw), the web length (B) and the flange thickness
                // (Tf).
                QuoteDrawingTs.RedrawV(nodes[0, 0], nodes[1, 0],
                    nodes[0, 1], nodes[1, 1], "Ts", _quoteBoxRightS);

                if (_tshapeWebThk * _tshapeWebWidth > 0)
                {
                    QuoteDrawingTw.RedrawV((nodes[0, 3] + nodes[0, 4]) / 2, nodes[1, 3],
                           (nodes[0, 5] + nodes[0, 6]) / 2, nodes[1, 6], "Tw", _quoteBoxRightS/3*2 + _mainWallWidthS/2 );

                    QuoteDrawingB.RedrawH(nodes[0, 5], nodes[1, 7],
                        nodes[0, 7], nodes[1, 7], "B", _quoteBoxUpS);
                }
                QuoteDrawingTf.RedrawH(nodes[0, 7], nodes[1, 7],
                    nodes[0, 0], nodes[1, 0], "Tf", _quoteBoxUpS);
            }
        }
        /// <summary>
        /// Draw Concrete piles
        /// </summary>
        /// <param name="WallSectionTO"></param>

        private void DrawConcretePile(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawConcretePile(WallSectionTO.ConcreteSectionType, create, update);
        }

        private void DrawConcretePile(GeneralSectionTO WallSectionTO, bool create, bool update)
        {
            DrawConcretePile(WallSectionTO.ConcreteSectionType, create, update);
        }

        /// <summary>
        /// Draws _nos piles as circles spaced down the wall, the secant piles between them for a
        /// secant wall, and, for a combined section, a second row of _nos - 1 piles shifted
        /// sideways. Create builds the three child canvases, their ellipses and the quote helpers.
        /// Update positions the piles, stretches the laggings over the pile span, and places the
        /// diameter, spacing and distance quotes.
        /// </summary>
        private void DrawConcretePile(ConcreteSectionTypeEnum concreteSectionType, bool create, bool update)
        {
            if (create)
            {
                primaryShapes = new Canvas();
                secantShapes = new Canvas();
                combinedShapes = new Canvas();
                // Secant piles go on the lowest of the three canvases, so the primary piles paint
                // over the overlap.
                Children.Add(secantShapes);
                Children.Add(primaryShapes);
                Children.Add(combinedShapes);

                ConcretePileShapeList = new List<Ellipse>();
                for (int i = 0; i < _nos; i++)
                {
                    Ellipse ConcretePileShape = new System.Windows.Shapes.Ellipse();
                    ConcretePileShape.Stroke = Brushes.Black;
                    ConcretePileShape.Fill = Brushes.Gainsboro;
                    ConcretePileShapeList.Add(ConcretePileShape);
                    primaryShapes.Children.Add(ConcretePileShape);
                }

                ConcreteSecantPileShapeList = new List<Ellipse>();
                if (concreteSectionType == ConcreteSectionTypeEnum.Secant)
                {
                    for (int i = 0; i < _nos - 1; i++)
                    {
                        Ellipse ConcretePileShape = new System.Windows.Shapes.Ellipse();
                        ConcretePileShape.Stroke = Brushes.Black;
                        ConcretePileShape.Fill = Brushes.Gainsboro;
                        ConcreteSecantPileShapeList.Add(ConcretePileShape);
                        secantShapes.Children.Add(ConcretePileShape);
                    }
                }

                CombinedConcretePileShapeList = new List<Ellipse>();
                // The second-row ellipses and the distance quote exist only for a combined
                // section. The update step tests the same field, so both steps must see the same
                // transfer object.
                if (combinedWallSectionTO != null)
                {
                    for (int i = 0; i < _nos - 1; i++)
                    {
                        Ellipse ConcretePileShape = new System.Windows.Shapes.Ellipse();
                        ConcretePileShape.Stroke = Brushes.Black;
                        ConcretePileShape.Fill = Brushes.Gainsboro;
                        CombinedConcretePileShapeList.Add(ConcretePileShape);
                        combinedShapes.Children.Add(ConcretePileShape);
                    }
                }

                QuoteDrawingCd = new QuoteDrawing(this);
                QuoteDrawingCs = new QuoteDrawing(this);
                if (combinedWallSectionTO != null)
                {
                    QuoteDrawingD = new QuoteDrawing(this);
                }
            }
            if (update)
            {
                double QuoteX1 = 0, QuoteY1 = 0, QuoteX2 = 0, QuoteY2 = 0;
                double QuoteXm1 = 0, QuoteYm1 = 0, QuoteXm2 = 0, QuoteYm2 = 0;
                double QuoteXd1 = 0, QuoteYd1 = 0, QuoteXd2 = 0, QuoteYd2 = 0;

                // A pile is a circle whose diameter is the main wall width, which CalculateValues
                // took from the pile diameter.
                double height = _mainWallWidthS;
                double width = height;
                double left = _mainWallXS;

                double _top = 0;
                for (int i = 0; i < _nos; i++)
                {
                    // Pile tops step down by spacing x _scale. In the tangent example (spacing
                    // 1.0, scale ≈ 68.42, Y 70) they fall at about 70, 138.42, 206.84 and 275.26.
                    double top = _mainWallYS + i * _concreteSpacingP * _scale;
                    _top = top;
                    ConcretePileShapeList[i].Width = width;
                    ConcretePileShapeList[i].Height = height;

                    Canvas.SetLeft(ConcretePileShapeList[i], left);
                    Canvas.SetTop(ConcretePileShapeList[i], top);
                    // The first pile supplies the diameter quote across its centre line and the
                    // start of the spacing and distance quotes. The second pile supplies the end
                    // of the spacing quote.
                    if (i == 0)
                    {
                        QuoteX1 = left;
                        QuoteY1 = top + _concreteRadiusP * _scale;
                        QuoteX2 = left + width ;
                        QuoteY2 = top + _concreteRadiusP * _scale;

                        QuoteXm1 = left + _concreteRadiusP * _scale;
                        QuoteYm1 = top + _concreteRadiusP * _scale;

                        QuoteXd1 = QuoteXm1;
                        // _concreteDistance stays 0 for a non-combined section, where this quote
                        // is not drawn anyway.
                        QuoteXd2 = QuoteXd1 + _concreteDistance * _scale;
                        QuoteYd1 = QuoteYm1;
                    }
                    else if (i == 1)
                    {
                        QuoteXm2 = left + _concreteRadiusP * _scale;
                        QuoteYm2 = top + _concreteRadiusP * _scale;
                        QuoteYd2 = QuoteYd1;
                    }
                }
                // Span from the first pile's top to the last pile's bottom: 275.26 - 70 + 54.74 =
                // 260 in the example, which fills the 260 pixels reserved vertically.
                double physicalHeight = (_top - _mainWallYS) + height;
                if (LaggingsShape != null)
                {
                    LaggingsShape.Height = physicalHeight;
                }
                if (concreteSectionType == ConcreteSectionTypeEnum.Secant)
                {
                    for (int i = 0; i < _nos - 1; i++)
                    {
                        // Each secant pile is centred between two neighbours. In the example the
                        // first sits at (70 + 138.42) / 2 ≈ 104.21, and _nos piles give _nos - 1
                        // secants.
                        double top = ((Canvas.GetTop(ConcretePileShapeList[i+1]) + Canvas.GetTop(ConcretePileShapeList[i])) / 2);
                        ConcreteSecantPileShapeList[i].Width = width;
                        ConcreteSecantPileShapeList[i].Height = height;

                        Canvas.SetLeft(ConcreteSecantPileShapeList[i], left);
                        Canvas.SetTop(ConcreteSecantPileShapeList[i], top);
                    }
                }

                if (combinedWallSectionTO != null)
                {
                    for (int i = 0; i < _nos - 1; i++)
                    {
                        // The second row moves right by the distance converted in CalculateValues.
                        // When Offsetted, it also drops to the midpoint between two primary piles;
                        // otherwise it lines up with pile i.
                        double left1 = _mainWallXS;
                        if (combinedWallSectionTO.ConcreteDistance != null)
                        {
                            left1 = _mainWallXS + _concreteDistance * _scale;
                        }
                        double top = 0;
                        if (combinedWallSectionTO.Offsetted)
                        {
                            top = ((Canvas.GetTop(ConcretePileShapeList[i + 1]) + Canvas.GetTop(ConcretePileShapeList[i])) / 2);
                        }
                        else
                        {
                            top = Canvas.GetTop(ConcretePileShapeList[i]);
                        }
                        CombinedConcretePileShapeList[i].Width = width;
                        CombinedConcretePileShapeList[i].Height = height;

                        Canvas.SetLeft(CombinedConcretePileShapeList[i], left1);
                        Canvas.SetTop(CombinedConcretePileShapeList[i], top);

                    }

                }

                // The diameter and spacing quotes get their quote box size plus one pile radius in
                // pixels as their last argument. The distance quote runs horizontally from the
                // first pile's centre across the distance to the second row.
                QuoteDrawingCd.RedrawH(QuoteX1, QuoteY1, QuoteX2, QuoteY2,
                    WallSectionsCatalogRes.ConcreteDiameter_abbr, _quoteBoxRightS + _concreteRadiusP * _scale);
                QuoteDrawingCs.RedrawV(QuoteXm1, QuoteYm1, QuoteXm2, QuoteYm2,
                    WallSectionsCatalogRes.ConcreteSpacing_abbr, _quoteBoxUpS + _concreteRadiusP * _scale);

                if (combinedWallSectionTO != null)
                {
                    QuoteDrawingD.RedrawH(QuoteXd1, QuoteYd1, QuoteXd2, QuoteYd2,
                        CombinedWallSectionsCatalogRes.ConcreteDistance_abbr, _quoteBoxUpS);
                }


            }
        }

        /// <summary>
        /// Draw Steel Beam O section
        /// </summary>
        /// <param name="WallSectionTO"></param>

        private void DrawSteelBeamO(GeneralSectionTO WallSectionTO,bool create,bool update)
        {
            // The O overloads pass only the concrete type, which decides whether the tubes are
            // centred inside the piles.
            DrawSteelBeamO(WallSectionTO.ConcreteSectionType, create, update);
        }
        private void DrawSteelBeamO(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawSteelBeamO(WallSectionTO.ConcreteSectionType, create, update);
        }
        /// <summary>
        /// Draws _nos steel tubes, hollow when _Osection is set and solid otherwise, plus a shifted
        /// row of _nos - 1 for a combined section. Create builds the paths and quote helpers, and
        /// update sets each path's geometry and places the diameter, thickness and spacing quotes.
        /// The thickness quote helper exists only when _Osection was set at create time.
        /// </summary>
        private void DrawSteelBeamO(ConcreteSectionTypeEnum concreteSectionType, bool create, bool update)
        {         
            double QuoteX1 = 0, QuoteY1 = 0, QuoteX2 = 0, QuoteY2 = 0;
            double QuoteX1t = 0, QuoteY1t = 0, QuoteX2t = 0, QuoteY2t = 0;
            double QuoteX2s = 0, QuoteY2s = 0, QuoteX1s = 0, QuoteY1s = 0;

            double? v = UomSystem.Convert(new PhysicalLength(1), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K);

            if (create)
            {
                SteelBeamOShapeList = new List<Path>();
                for (int i = 0; i < _nos; i++)
                {
                    System.Windows.Shapes.Path SteelBeamOShape = new System.Windows.Shapes.Path();
                    SteelBeamOShape.Stroke = Brushes.Black;
                    SteelBeamOShape.Fill = Brushes.DarkGray;
                    SteelBeamOShapeList.Add(SteelBeamOShape);
                    this.Children.Add(SteelBeamOShape);
                }

                CombinedSteelBeamOShapeList = new List<Path>();

                if (combinedWallSectionTO != null)
                {
                    for (int i = 0; i < _nos - 1; i++)
                    {
                        Path SteelBeamOShape = new System.Windows.Shapes.Path();
                        SteelBeamOShape.Stroke = Brushes.Black;
                        SteelBeamOShape.Fill = Brushes.DarkGray;
                        CombinedSteelBeamOShapeList.Add(SteelBeamOShape);
                        this.Children.Add(SteelBeamOShape);
                    }
                }
                QuoteDrawingSOd = new QuoteDrawing(this);
                if (_Osection)
                {
                    QuoteDrawingSOt = new QuoteDrawing(this);
                }
                QuoteDrawingSs = new QuoteDrawing(this);
            }
            if (update)
            {
                // The tube is centred in the canvas width that remains after the quote boxes.
                // Because _quoteBoxLeftS is 0, this matches the pile centre line from
                // CalculateValues: both equal half the canvas width minus 25.
                double left = (_canvasWidthS - (_scale * _steelDiameterP) - _quoteBoxLeftS - _quoteBoxRightS) / 2;
                double width = _steelDiameterP * _scale;
                double height = width;

                // The inner circle's diameter is the outer one minus twice the wall thickness,
                // inset by the thickness on each side.
                double Owidth = width - (_steelThicknessP * 2 * _scale);
                double Oheight = height - (_steelThicknessP * 2 * _scale);
                double Oleft = left + _steelThicknessP * _scale;

                // Unless the concrete is tangent or secant piles, the first tube starts half a
                // diameter below the wall top. Inside piles it is centred on the first pile: with
                // a 0.8 pile, a 0.4 tube and scale ≈ 68.42, it starts about 13.68 pixels below the
                // top.
                double top = (_mainWallYS + _scale * _steelDiameterP / 2);
                if (concreteSectionType == ConcreteSectionTypeEnum.Tangent || concreteSectionType == ConcreteSectionTypeEnum.Secant)
                {
                    top = (_mainWallYS + _scale * (_concreteDiameterP - _steelDiameterP) / 2);
                }

                for (int i = 0; i < _nos; i++)
                {
                    double Otop = top + i * _scale * _steelSpacingP;
                    double Otop2 = Otop + _steelThicknessP * _scale;
                    Geometry outerEllipse = new EllipseGeometry(new Rect(left, Otop, width, height));
                    if (_Osection)
                    {
                        Geometry innerEllipse = new EllipseGeometry(new Rect(Oleft, Otop2, Owidth, Oheight));
                        CombinedGeometry path = new CombinedGeometry();
                        // Exclude subtracts the inner circle from the outer one, which leaves a
                        // ring.
                        path.GeometryCombineMode = GeometryCombineMode.Exclude;
                        path.Geometry1 = outerEllipse;
                        path.Geometry2 = innerEllipse;
                        SteelBeamOShapeList[i].Data = path;
                    }
                    else
                    {
                        SteelBeamOShapeList[i].Data = outerEllipse;
                    }

                    if (i == 0)
                    {
                        QuoteX1 = left;
                        QuoteY1 = Otop + _steelDiameterP / 2 * _scale;
                        QuoteX2 = (left + width); 
                        QuoteY2 = (Otop + _steelDiameterP / 2 * _scale);

                        QuoteX1t = left;
                        QuoteY1t = (Otop + _steelDiameterP / 2 * _scale);
                        QuoteX2t = left + _steelThicknessP * _scale;
                        QuoteY2t = (Otop + _steelDiameterP / 2 * _scale);

                        QuoteX1s = (left + _steelDiameterP / 2 * _scale);
                        QuoteY1s = (Otop + _steelDiameterP / 2 * _scale);
                    }
                    if (i == 1)
                    {
                        QuoteX2s = (left + _steelDiameterP / 2 * _scale);
                        QuoteY2s = ( Otop + _steelDiameterP / 2 * _scale);
                    }
                    // Tube i of the shifted row moves right by the concrete distance and, when
                    // Offsetted, down by half a concrete spacing, so it lands in the shifted pile
                    // of the same index.
                    if (combinedWallSectionTO != null)
                    {
                        if (i < _nos - 1)
                        {
                            double valOffset = combinedWallSectionTO.ConcreteDistance * _scale;

                            double offsetC = 0;
                            if (combinedWallSectionTO.Offsetted)
                            {
                                offsetC = (combinedWallSectionTO.ConcreteSpacing * _scale / 2);
                            }

                            double left1 = left + valOffset;
                            double top1 = Otop + offsetC;

                            double Oleft1 = Oleft + valOffset;
                            double Otop1 = Otop2 + offsetC;

            

                            Geometry outerEllipse1 = new EllipseGeometry(new Rect(left1, top1, width, height));
                            if (_Osection)
                            {
                                Geometry innerEllipse1 = new EllipseGeometry(new Rect(Oleft1, Otop1, Owidth, Oheight));
                                CombinedGeometry path1 = new CombinedGeometry();
                                path1.GeometryCombineMode = GeometryCombineMode.Exclude;
                                path1.Geometry1 = outerEllipse1;
                                path1.Geometry2 = innerEllipse1;
                                CombinedSteelBeamOShapeList[i].Data = path1;
                            }
                            else
                            {
                                CombinedSteelBeamOShapeList[i].Data = outerEllipse1;
                            }
                        }
                    }
                }

                // The diameter and thickness quotes run across the first tube's centre line. Their
                // last arguments differ by a third of the top quote box, so they do not overlap.
                // The spacing quote joins the centres of the first two tubes.
                QuoteDrawingSOd.RedrawH(QuoteX1, QuoteY1, QuoteX2, QuoteY2,
                    WallSectionsCatalogRes.SteelODiameter_abbr, top - _mainWallYS + width/2 + (_quoteBoxUpS/3*2));

                if (_Osection)
                {
                    QuoteDrawingSOt.RedrawH(QuoteX1t, QuoteY1t, QuoteX2t, QuoteY2t,
                    WallSectionsCatalogRes.SteelOThickness_abbr,  top - _mainWallYS + width / 2 + (_quoteBoxUpS / 3 * 1));
                }

                QuoteDrawingSs.RedrawV(QuoteX1s, QuoteY1s, QuoteX2s, QuoteY2s,
                    WallSectionsCatalogRes.SteelSpacing_abbr, _quoteBoxRightS / 3 * 2 + _mainWallWidthS / 2);
            }
        }
        /// <summary>
        /// Draw steel beam I section
        /// </summary>
        /// <param name="WallSectionTO"></param>

        private void DrawSteelBeamI(GeneralSectionTO WallSectionTO, bool create, bool update)
        {
            // The I, C and CC overloads pass the concrete type and the profile; the profile's Bf,
            // Tf, Tw and D give the shape.
            DrawSteelBeamI(WallSectionTO.ConcreteSectionType, WallSectionTO.SteelSection, create, update);
        }
        private void DrawSteelBeamI(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawSteelBeamI(WallSectionTO.ConcreteSectionType, WallSectionTO.SteelSection, create, update);
        }
        /// <summary>
        /// Draws _nos profiles, each a rectangle of depth D and width Bf with two cut-outs that
        /// leave a band about Tw high across the middle and side strips Tf wide. A combined section
        /// adds a shifted second row. Create always builds the _nos - 1 second-row paths, but
        /// update fills them only for a combined section.
        /// </summary>
        private void DrawSteelBeamI(ConcreteSectionTypeEnum concreteSectionType, BeamSection steelSection, bool create, bool update)
        {
            double QuoteX1 = 0, QuoteY1 = 0, QuoteX2 = 0, QuoteY2 = 0;
            double QuoteXm1 = 0, QuoteYm1 = 0, QuoteXm2 = 0, QuoteYm2 = 0;

            double? v = UomSystem.Convert(new PhysicalLength(1), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K);
            double visualFactor = (v == null) ? 1 : v.Value;
            if (create)
            {
                SteelBeamIShapeList = new List<Path>();
                for (int i = 0; i < _nos; i++)
                {
                    System.Windows.Shapes.Path SteelBeamIShape = new System.Windows.Shapes.Path();
                    SteelBeamIShape.Stroke = Brushes.Black;
                    SteelBeamIShape.Fill = Brushes.DarkGray;
                    SteelBeamIShapeList.Add(SteelBeamIShape);
                    this.Children.Add(SteelBeamIShape);
                }
                CombinedSteelBeamIShapeList = new List<Path>();

                for (int i = 0; i < _nos - 1; i++)
                {
                    Path SteelBeamIShape = new System.Windows.Shapes.Path();
                    SteelBeamIShape.Stroke = Brushes.Black;
                    SteelBeamIShape.Fill = Brushes.DarkGray;
                    CombinedSteelBeamIShapeList.Add(SteelBeamIShape);
                    this.Children.Add(SteelBeamIShape);
                }
                QuoteDrawingSs = new QuoteDrawing(this);
            }
            if (update)
            {
                // Missing section data gives 0, so a null section produces empty geometry instead
                // of an exception.
                double physicalWidth = steelSection != null && steelSection.Bf != null && steelSection.Bf.Value.HasValue? steelSection.Bf.Value.Value : 0;
                double width = physicalWidth * visualFactor;

                double physicalTf = steelSection != null && steelSection.Tf != null && steelSection.Tf.Value.HasValue ? steelSection.Tf.Value.Value : 0;
                double Tf = physicalTf * visualFactor;

                double physicalTw = steelSection != null && steelSection.Tw != null && steelSection.Tw.Value.HasValue ? steelSection.Tw.Value.Value : 0;
                double Tw = physicalTw * visualFactor;

                double physicalHeight = steelSection != null && steelSection.D != null && steelSection.D.Value.HasValue ? steelSection.D.Value.Value : 0;
                double height = physicalHeight * visualFactor;

                double physicalOHeight = ((physicalHeight - 2 * physicalTf)) * visualFactor;

                // Each cut-out is half of (depth minus web thickness) high and Bf - 2Tf wide. With
                // D 0.3, Tw 0.01, Bf 0.3, Tf 0.02 and scale 100, that is 14.5 by 26 pixels.
                double Oheight = (height - (Tw)) * _scale / 2;
                double Owidth = (width - 2 * Tf) * _scale;
                // The left edge is computed from physicalWidth, before visualFactor, times _scale,
                // and centred like the tube in DrawSteelBeamO. The cut-outs start Tf x _scale
                // further right.
                double Oleft = (_canvasWidthS - (_scale * physicalWidth) - _quoteBoxLeftS - _quoteBoxRightS) / 2;
                double Oleft1;

                Oleft1 = Oleft + Tf * _scale;

                double left = (_canvasWidthS - (_scale * physicalWidth) - _quoteBoxLeftS - _quoteBoxRightS) / 2;

                double HEheight = height * _scale;
                double HEwidth = width * _scale;
                // The vertical start mirrors DrawSteelBeamO: half a depth below the wall top, or
                // centred on the first pile when the concrete is tangent or secant.
                double top = (_mainWallYS + _scale * height / 2);
                if (concreteSectionType == ConcreteSectionTypeEnum.Tangent || concreteSectionType == ConcreteSectionTypeEnum.Secant)
                {
                    top = ( _mainWallYS + _scale * (_concreteDiameterP - height) / 2);
                }

                for (int i = 0; i < _nos; i++)
                {
                    double top1 = top + i * _scale * _steelSpacingP;
                    double top2 = top1;
                    // The lower cut-out is placed so that its bottom lies one pixel below the
                    // outer rectangle's bottom edge. The upper one starts flush with the top.
                    double top3 = top1 + height * _scale - Oheight + 1;
                    Rect first = new Rect(left, top1, HEwidth, HEheight); //Total
                    Rect r1 = new Rect(Oleft1, top2, Owidth, Oheight);
                    Rect r2 = new Rect(Oleft1, top3, Owidth, Oheight);
                    Geometry g  = new RectangleGeometry(first);
                    Geometry g1  = new RectangleGeometry(r1);
                    Geometry g2  = new RectangleGeometry(r2);
                    
                    // Two nested Exclude steps subtract the upper and then the lower cut-out from
                    // the outer rectangle.
                    CombinedGeometry path = new CombinedGeometry();
                    path.GeometryCombineMode = GeometryCombineMode.Exclude;
                    path.Geometry1 = g;
                    path.Geometry2 = g1;

                    CombinedGeometry path1 = new CombinedGeometry();
                    path1.GeometryCombineMode = GeometryCombineMode.Exclude;
                    path1.Geometry1 = path;
                    path1.Geometry2 = g2;

                    SteelBeamIShapeList[i].Data = path1;
                    

                    // The centres of the first two profiles are the two ends of the spacing quote.
                    if (i == 0)
                    {
                        QuoteX1 = (left + HEwidth / 2);
                        QuoteY1 = (top1 + height / 2 * _scale);
                    }
                    if (i == 1)
                    {
                        QuoteXm1 = (left + HEwidth / 2);
                        QuoteYm1 = (top1 + height / 2 * _scale);
                    }
                    if (combinedWallSectionTO != null)
                    {
                        if (i < _nos - 1)
                        {
                            // The shifted row's distance and its half-spacing offset are read with
                            // .Value.Value and converted here. A missing value throws, and Redraw
                            // turns that into the unavailable label.
                            double valOffset = combinedWallSectionTO.ConcreteDistance.Value.Value * visualFactor * _scale;

                            double offsetC = 0;
                            if (combinedWallSectionTO.Offsetted)
                            {
                                offsetC = (combinedWallSectionTO.ConcreteSpacing.Value.Value * visualFactor * _scale / 2);
                            }

                            double left1 = left + valOffset;
                            double top11 = top1 + offsetC;

                            double Oleft11 = Oleft1 + valOffset;
                            double top22 = top2 + offsetC ;
                            double top33 = top3 + offsetC ;

                            Rect first1 = new Rect(left1, top11, HEwidth, HEheight);
                            Rect r11 = new Rect(Oleft11, top22, Owidth, Oheight);
                            Rect r21 = new Rect(Oleft11, top33, Owidth, Oheight);

                            Geometry g11 = new RectangleGeometry(first1);
                            Geometry g12 = new RectangleGeometry(r11);
                            Geometry g13 = new RectangleGeometry(r21);

                            CombinedGeometry path11 = new CombinedGeometry();
                            path11.GeometryCombineMode = GeometryCombineMode.Exclude;
                            path11.Geometry1 = g11;
                            path11.Geometry2 = g12;

                            CombinedGeometry path12 = new CombinedGeometry();
                            path12.GeometryCombineMode = GeometryCombineMode.Exclude;
                            path12.Geometry1 = path11;
                            path12.Geometry2 = g13;
                            CombinedSteelBeamIShapeList[i].Data = path12;

                        }
                    }
                }
                QuoteDrawingSs.RedrawV(QuoteX1, QuoteY1, QuoteXm1, QuoteYm1,
                    WallSectionsCatalogRes.SteelSpacing_abbr, _quoteBoxRightS / 3 * 2 + _mainWallWidthS / 2);

            }
        }

        /// <summary>
        /// Draw Steel Beam C
        /// </summary>
        /// <param name="WallSectionTO"></param>
        private void DrawSteelBeamC(GeneralSectionTO WallSectionTO, bool create, bool update)
        {
            DrawSteelBeamC(WallSectionTO.ConcreteSectionType, WallSectionTO.SteelSection, create, update);
        }
        private void DrawSteelBeamC(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawSteelBeamC(WallSectionTO.ConcreteSectionType, WallSectionTO.SteelSection, create, update);
        }
        private void DrawSteelBeamC(ConcreteSectionTypeEnum concreteSectionType, BeamSection steelSection, bool create, bool update)
        {
            double QuoteX1 = 0, QuoteY1 = 0, QuoteX2 = 0, QuoteY2 = 0;
            double QuoteXm1 = 0, QuoteYm1 = 0, QuoteXm2 = 0, QuoteYm2 = 0;

            double? v = UomSystem.Convert(new PhysicalLength(1), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K);
            double visualFactor = (v == null) ? 1 : v.Value;
            if (create)
            {

                SteelBeamCShapeList = new List<Path>();
                for (int i = 0; i < _nos; i++)
                {
                    System.Windows.Shapes.Path SteelBeamCShape = new System.Windows.Shapes.Path();
                    SteelBeamCShape.Stroke = Brushes.Black;
                    SteelBeamCShape.Fill = Brushes.DarkGray;
                    SteelBeamCShapeList.Add(SteelBeamCShape);
                    this.Children.Add(SteelBeamCShape);
                }
                CombinedSteelBeamCShapeList = new List<Path>();

                for (int i = 0; i < _nos; i++)
                {
                    System.Windows.Shapes.Path SteelBeamCShape = new System.Windows.Shapes.Path();
                    SteelBeamCShape.Stroke = Brushes.Black;
                    SteelBeamCShape.Fill = Brushes.DarkGray;
                    CombinedSteelBeamCShapeList.Add(SteelBeamCShape);
                    this.Children.Add(SteelBeamCShape);
                }
                QuoteDrawingSs = new QuoteDrawing(this);
            }
            if (update)
            {
                double physicalWidth = steelSection != null && steelSection.Bf != null && steelSection.Bf.Value.HasValue ? steelSection.Bf.Value.Value : 0;
                double width = physicalWidth * visualFactor;

                double physicalTf = steelSection != null && steelSection.Tf != null && steelSection.Tf.Value.HasValue ? steelSection.Tf.Value.Value : 0;
                double Tf = physicalTf * visualFactor;

                double physicalTw = steelSection != null && steelSection.Tw != null && steelSection.Tw.Value.HasValue ? steelSection.Tw.Value.Value : 0;
                double Tw = physicalTw * visualFactor;

                double physicalHeight = steelSection != null && steelSection.D != null && steelSection.D.Value.HasValue ? steelSection.D.Value.Value : 0;
                double height = physicalHeight * visualFactor;

                double physicalOHeight = ((physicalHeight - 2 * physicalTf)) * visualFactor;

                double Oheight = (height - Tw) * _scale;
                double Owidth = (width - 2 * Tf) * _scale;
                double Oleft = (_canvasWidthS - (_scale * physicalWidth) - _quoteBoxLeftS - _quoteBoxRightS) / 2 + Tf * _scale;

                double left = (_canvasWidthS - (_scale * physicalWidth) - _quoteBoxLeftS - _quoteBoxRightS) / 2;

                double HEheight = height * _scale;
                double HEwidth = width * _scale;
                double top = (_mainWallYS + _scale * height / 2);
                if (concreteSectionType == ConcreteSectionTypeEnum.Tangent || concreteSectionType == ConcreteSectionTypeEnum.Secant)
                {
                    top = (_mainWallYS + _scale * (_concreteDiameterP - height) / 2);
                }

                for (int i = 0; i < _nos; i++)
                {
                    double top1 = top + i * _scale * _steelSpacingP;

                    double top2 = top1 + height * _scale - Oheight + 1;
                    Rect first = new Rect(left, top1, HEwidth, HEheight); //Total
                    Rect second = new Rect(Oleft, top2, Owidth, Oheight);

                    Geometry g = new RectangleGeometry(first);
                    Geometry g1 = new RectangleGeometry(second);
                    CombinedGeometry path = new CombinedGeometry();
                    path.GeometryCombineMode = GeometryCombineMode.Exclude;
                    path.Geometry1 = g;
                    path.Geometry2 = g1;
                    SteelBeamCShapeList[i].Data = path;
                    

                    if (i == 0)
                    {
                        QuoteX1 = (left + HEwidth / 2);
                        QuoteY1 = (top1 + height / 2 * _scale);
                    }
                    if (i == 1)
                    {
                        QuoteXm1 = (left + HEwidth / 2);
                        QuoteYm1 = (top1 + height / 2 * _scale);
                    }
                    if (combinedWallSectionTO != null)
                    {
                        if (i < _nos - 1)
                        {
                            double valOffset = combinedWallSectionTO.ConcreteDistance.Value.Value * visualFactor * _scale;

                            double offsetC = 0;
                            if (combinedWallSectionTO.Offsetted)
                            {
                                offsetC = (combinedWallSectionTO.ConcreteSpacing.Value.Value * visualFactor * _scale / 2);
                            }

                            double left1 = left + valOffset;
                            double top11 = top1 + offsetC;

                            double Oleft2 = Oleft + valOffset;
                            double top22 = top2 + offsetC;

                            Rect first1 = new Rect(left1, top11, HEwidth, HEheight);
                            Rect r11 = new Rect(Oleft2, top22, Owidth, Oheight);

                            Geometry g11 = new RectangleGeometry(first1);
                            Geometry g12 = new RectangleGeometry(r11);

                            CombinedGeometry path11 = new CombinedGeometry();
                            path11.GeometryCombineMode = GeometryCombineMode.Exclude;
                            path11.Geometry1 = g11;
                            path11.Geometry2 = g12;
                            CombinedSteelBeamCShapeList[i].Data = path11;

                        }
                    }
                }
                QuoteDrawingSs.RedrawV(QuoteX1, QuoteY1, QuoteXm1, QuoteYm1,
                    WallSectionsCatalogRes.SteelSpacing_abbr, _quoteBoxRightS / 3 * 2 + _mainWallWidthS / 2);
            }
        }
        /// <summary>
        /// Draw Steel Beam C to C section
        /// </summary>
        /// <param name="WallSectionTO"></param>

        private void DrawSteelBeamCC(GeneralSectionTO WallSectionTO,bool create,bool update)
        {
            // Only the general section supplies SteelS as the gap between the two channels. The
            // combined overload below passes null, which leads to the fallback gap.
            DrawSteelBeamCC(WallSectionTO.ConcreteSectionType, WallSectionTO.SteelSection, create, update, WallSectionTO.SteelS);
        }
        private void DrawSteelBeamCC(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawSteelBeamCC(WallSectionTO.ConcreteSectionType, WallSectionTO.SteelSection, create, update, null);
        }
        private void DrawSteelBeamCC(ConcreteSectionTypeEnum concreteSectionType, BeamSection steelSection, bool create, bool update, PhysicalLength webSpacing = null)
        {
            double QuoteX1 = 0, QuoteY1 = 0, QuoteX2 = 0, QuoteY2 = 0;
            double QuoteXm1 = 0, QuoteYm1 = 0, QuoteXm2 = 0, QuoteYm2 = 0;

            double? v = UomSystem.Convert(new PhysicalLength(1), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K);
            double visualFactor = (v == null) ? 1 : v.Value;
            if (create)
            {
                SteelBeamCCShapeList = new List<Path>();
                for (int i = 0; i < _nos; i++)
                {
                    System.Windows.Shapes.Path SteelBeamCCShape = new System.Windows.Shapes.Path();
                    SteelBeamCCShape.Stroke = Brushes.Black;
                    SteelBeamCCShape.Fill = Brushes.DarkGray;
                    SteelBeamCCShapeList.Add(SteelBeamCCShape);
                    this.Children.Add(SteelBeamCCShape);
                }

                CombinedSteelBeamCCShapeList = new List<Path>();

                for (int i = 0; i < _nos; i++)
                {
                    System.Windows.Shapes.Path SteelBeamCCShape = new System.Windows.Shapes.Path();
                    SteelBeamCCShape.Stroke = Brushes.Black;
                    SteelBeamCCShape.Fill = Brushes.DarkGray;
                    CombinedSteelBeamCCShapeList.Add(SteelBeamCCShape);
                    this.Children.Add(SteelBeamCCShape);
                }
                QuoteDrawingSs = new QuoteDrawing(this);
            }
            if (update)
            {
                double physicalWidth = steelSection != null && steelSection.Bf != null && steelSection.Bf.Value.HasValue ? steelSection.Bf.Value.Value : 0;
                double width = physicalWidth * visualFactor;

                double physicalTf = steelSection != null && steelSection.Tf != null && steelSection.Tf.Value.HasValue ? steelSection.Tf.Value.Value : 0;
                double Tf = physicalTf * visualFactor;

                double physicalTw = steelSection != null && steelSection.Tw != null && steelSection.Tw.Value.HasValue ? steelSection.Tw.Value.Value : 0;
                double Tw = physicalTw * visualFactor;

                double physicalHeight = steelSection != null && steelSection.D != null && steelSection.D.Value.HasValue ? steelSection.D.Value.Value : 0;
                double height = physicalHeight * visualFactor;

                double physicalWebSpacing = webSpacing != null && webSpacing.Value.HasValue ? webSpacing.Value.Value : 0;
                double WebSpacing = physicalWebSpacing * visualFactor;
             
                 // A zero or missing spacing falls back to half the web thickness, so the two
                 // channels never touch: Tw 0.01 gives 0.005.
                 WebSpacing =  WebSpacing == 0 ? Tw/2 : WebSpacing;    

                double physicalOHeight = ((physicalHeight - 2 * physicalTf)) * visualFactor;

                double Oheight = (height - Tw) * _scale;
                double Owidth = (width - 2 * Tf) * _scale;
                double Oleft = (_canvasWidthS - (_scale * physicalWidth) - _quoteBoxLeftS - _quoteBoxRightS) / 2 + Tf * _scale;

                double left = (_canvasWidthS - (_scale * physicalWidth) - _quoteBoxLeftS - _quoteBoxRightS) / 2;

                // Total height of the pair. With D 0.2 and the 0.005 fallback at scale 100, it is
                // 40.5 pixels.
                double HEheight = (2*height + WebSpacing) * _scale;
                double HEwidth = width * _scale;
                // Inside piles the pair is centred on the first pile: its top sits one depth plus
                // half the gap above the pile centre.
                double top = (_mainWallYS + _scale * (height + WebSpacing/2));
                if (concreteSectionType == ConcreteSectionTypeEnum.Tangent || concreteSectionType == ConcreteSectionTypeEnum.Secant)
                {
                    top = ( _mainWallYS + _scale *( _concreteDiameterP /2 - height - WebSpacing/2 )  );
                }

                for (int i = 0; i < _nos; i++)
                {
                    double top1 = top + i * _scale * _steelSpacingP;
                    double top11 = top1;
                    // The lower cut-out starts one pixel lower and is one pixel taller, so its
                    // bottom reaches two pixels past the outer edge. The gap cut spans the full
                    // width starting one depth below the top.
                    double top2 = top1 + HEheight - Oheight+1;
                    double top3 = top1 + height * _scale;
                    Rect first = new Rect(left, top1, HEwidth, HEheight);
                    Rect uppercut = new Rect(Oleft, top11, Owidth, Oheight);
                    Rect bottomcut = new Rect(Oleft, top2, Owidth, Oheight + 1);
                    Rect webcut = new Rect(left, top3, HEwidth, WebSpacing * _scale);

                    Geometry gfirst = new RectangleGeometry(first);
                    Geometry gup = new RectangleGeometry(uppercut);
                    Geometry gdown = new RectangleGeometry(bottomcut);
                    Geometry gweb = new RectangleGeometry(webcut);

                    // Three nested Exclude steps remove the upper opening, the lower opening and
                    // the gap, in that order.
                    CombinedGeometry pathUp = new CombinedGeometry();
                    pathUp.GeometryCombineMode = GeometryCombineMode.Exclude;
                    pathUp.Geometry1 = gfirst;
                    pathUp.Geometry2 = gup;

                    CombinedGeometry pathB = new CombinedGeometry();
                    pathB.GeometryCombineMode = GeometryCombineMode.Exclude;
                    pathB.Geometry1 = pathUp;
                    pathB.Geometry2 = gdown;

                    CombinedGeometry pathC = new CombinedGeometry();
                    pathC.GeometryCombineMode = GeometryCombineMode.Exclude;
                    pathC.Geometry1 = pathB;
                    pathC.Geometry2 = gweb;
                    SteelBeamCCShapeList[i].Data = pathC;
                    
                    if (i == 0)
                    {
                        QuoteX1 = (left + HEwidth / 2);
                        // The spacing quote joins the gap centres of the first two pairs.
                        QuoteY1 = (top1 + height * _scale + WebSpacing/2 * _scale);
                    }
                    if (i == 1)
                    {
                        QuoteXm1 = (left + HEwidth / 2);
                        QuoteYm1 = (top1 + height * _scale + WebSpacing / 2 * _scale);
                    }
                    if (combinedWallSectionTO != null)
                    {
                        if (i < _nos - 1)
                        {
                            double valOffset = combinedWallSectionTO.ConcreteDistance.Value.Value * visualFactor * _scale;

                            double offsetC = 0;
                            if (combinedWallSectionTO.Offsetted)
                            {
                                offsetC = (combinedWallSectionTO.ConcreteSpacing.Value.Value * visualFactor * _scale / 2);
                            }

                            double left1 = left + valOffset;
                            double top11C = top1 + offsetC;

                            double Oleft2 = Oleft + valOffset;
                            double top22 = top11 + offsetC;
                            double top33 = top2 + offsetC;
                            double top44 = top3 + offsetC;


                            Rect first1 = new Rect(left1, top11C, HEwidth, HEheight);
                            Rect r11 = new Rect(Oleft2, top22, Owidth, Oheight);
                            Rect r21 = new Rect(Oleft2, top33, Owidth, Oheight);
                            // In the second row the gap cut is one pixel wider on each side than
                            // the outer rectangle.
                            Rect r22 = new Rect(left1-1, top44, HEwidth+2, WebSpacing* _scale);



                            Geometry g11 = new RectangleGeometry(first1);
                            Geometry g12 = new RectangleGeometry(r11);
                            Geometry g13 = new RectangleGeometry(r21);
                            Geometry g14 = new RectangleGeometry(r22);

                            CombinedGeometry path11 = new CombinedGeometry();
                            path11.GeometryCombineMode = GeometryCombineMode.Exclude;
                            path11.Geometry1 = g11;
                            path11.Geometry2 = g12;

                            CombinedGeometry path12 = new CombinedGeometry();
                            path12.GeometryCombineMode = GeometryCombineMode.Exclude;
                            path12.Geometry1 = path11;
                            path12.Geometry2 = g13;

                            CombinedGeometry path13 = new CombinedGeometry();
                            path13.GeometryCombineMode = GeometryCombineMode.Exclude;
                            path13.Geometry1 = path12;
                            path13.Geometry2 = g14;
                            CombinedSteelBeamCCShapeList[i].Data = path13;

                        }
                    }  
                }
                QuoteDrawingSs.RedrawV(QuoteX1, QuoteY1, QuoteXm1, QuoteYm1,
                    WallSectionsCatalogRes.SteelSpacing_abbr, _quoteBoxRightS / 3 * 2 + _mainWallWidthS / 2);
            }
        }

        /// <summary>
        /// Both overloads forward the lagging thickness and placement, which the two transfer types
        /// share.
        /// </summary>
        public void DrawLaggings(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawLaggings(WallSectionTO.LaggingThickness, WallSectionTO.LaggingPlacement, create, update);
        }
        public void DrawLaggings(GeneralSectionTO WallSectionTO, bool create, bool update)
        {
            DrawLaggings(WallSectionTO.LaggingThickness, WallSectionTO.LaggingPlacement, create, update);
        }
        /// <summary>
        /// Sizes and places the lagging rectangle. Its width is the lagging thickness in pixels,
        /// and its horizontal position depends on the placement relative to the main wall strip.
        /// Its height is left to the concrete Draw methods. The thickness is read with
        /// .Value.Value, so a missing value throws, which Redraw turns into the unavailable label.
        /// </summary>
        public void DrawLaggings(PhysicalLength laggingThickness, LaggingPlacementTypeEnum laggingPlacement,  bool create, bool update)
        {
            double? v = UomSystem.Convert(new PhysicalLength(1), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K);
            double visualFactor = (v == null) ? 1 : v.Value;
            if (create)
            {
                LaggingsShape = new System.Windows.Shapes.Rectangle();
                LaggingsShape.Stroke = Brushes.Black;
                LaggingsShape.Fill = new SolidColorBrush(Color.FromRgb(230, 190, 100));
                this.Children.Add(LaggingsShape);
            }
            if (update)
            {
                // Despite its name, left is the lagging thickness in pixels, not a position: a
                // thickness of 0.05 at scale 100 gives 5.
                double left = laggingThickness.Value.Value * visualFactor * _scale;

                double laggingLeft;
                // Example with wall X 147.63, wall width 54.74 and a 5-pixel lagging: LEFT_OUTER
                // gives 142.63, LEFT_INNER 147.63, MIDDLE 172.5, RIGHT_INNER 197.37, and any other
                // placement 202.37, just right of the wall.
                if (laggingPlacement == LaggingPlacementTypeEnum.LEFT_OUTER)
                {
                    laggingLeft = _mainWallXS - left;
                }
                else if (laggingPlacement == LaggingPlacementTypeEnum.LEFT_INNER)
                {
                    laggingLeft = _mainWallXS;
                }
                else if (laggingPlacement == LaggingPlacementTypeEnum.MIDDLE)
                {
                    laggingLeft = _mainWallXS + _mainWallWidthS/2 - left/2;
                }
                else if (laggingPlacement == LaggingPlacementTypeEnum.RIGHT_INNER)
                {
                    laggingLeft = _mainWallXS + _mainWallWidthS  - left;
                }
                else
                {
                    laggingLeft = _mainWallXS + _mainWallWidthS;
                }
                // The top lines up with the wall strip at margin plus top quote box, 70 pixels in
                // the example.
                double top = _canvasMarginS + _quoteBoxUpS;
                LaggingsShape.Width = left;
                Canvas.SetLeft(LaggingsShape, laggingLeft);
                Canvas.SetTop(LaggingsShape, top);
            }
        }
        /// <summary>
        /// Both overloads forward only the sheet pile profile.
        /// </summary>
        public void DrawSheetPile(CombinedWallSectionTO WallSectionTO, bool create, bool update)
        {
            DrawSheetPile(WallSectionTO.SheetPileProfile, create, update);
        }
        public void DrawSheetPile(GeneralSectionTO WallSectionTO, bool create, bool update)
        {
            DrawSheetPile(WallSectionTO.SheetPileProfile, create, update);
        }
        /// <summary>
        /// Draws the sheet pile line as one polyline with six points per unit. It zigzags between x
        /// and x + H while advancing downward, sized from the profile's B, H and angle Alpha.
        /// Create builds the polyline and update replaces its points. It is placed from
        /// _canvasMarginS alone, not from the wall origin.
        /// </summary>
        public void DrawSheetPile(SheetPileSection sheetPileSection, bool create, bool update)
        {
            //visual
            double? v = UomSystem.Convert(new PhysicalLength(1), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K);
            double visualFactor = (v == null) ? 1 : v.Value;
            if (create)
            {
                SheetPileShape = new Polyline();
                SheetPileShape.Stroke = Brushes.Black;
                SheetPileShape.StrokeThickness = 2;
                this.Children.Add(SheetPileShape);
            }
            if (update)
            {
                double left = _canvasMarginS;
                double top = _canvasMarginS;

                SheetPileShape.Points = new PointCollection();

                // H, Alpha and B are read with .Value.Value, so any missing value throws, and
                // Redraw catches it.
                double physicalHeight = sheetPileSection.H.Value.Value;
                double Alfa = (sheetPileSection.Alpha.Value.Value * (Math.PI / 180));
                // height is the length along the wall that one sloping flank covers: H divided by
                // the tangent of Alpha in radians. H 0.4, Alpha 60° and scale 100 give 0.4 / 1.732
                // x 100 ≈ 23.09 pixels. Abs keeps the value positive when the tangent is negative.
                double height = Math.Abs((physicalHeight * visualFactor) / Math.Tan(Alfa) * _scale);
                double currentX = left;
                double currentY = top;
                double width = sheetPileSection.B.Value.Value * visualFactor * _scale;
                // With B 0.6 at scale 100 (width 60), one unit advances 18.45, 23.09, 36.91, 23.09
                // and 18.45 pixels, 120 in all, while x moves out by 40 and back.
                for (int i = 0; i < _nos; i++)
                {
                    SheetPileShape.Points.Add(new Point(currentX, currentY));

                    currentX += 0; currentY = currentY + (width - height) / 2;
                    SheetPileShape.Points.Add(new Point(currentX, currentY));

                    currentX = currentX + sheetPileSection.H.Value.Value * visualFactor * _scale; currentY = currentY + height;
                    SheetPileShape.Points.Add(new Point(currentX, currentY));

                    // Each unit, a pair of piles, advances by 2B in total: half of B minus the
                    // slope, then the slope, the flat part B minus the slope, the slope again and
                    // the last half of B minus the slope.
                    currentX = currentX + 0; currentY = currentY + width - height;
                    SheetPileShape.Points.Add(new Point(currentX, currentY));

                    currentX = currentX - sheetPileSection.H.Value.Value * visualFactor * _scale; currentY = currentY + height;
                    SheetPileShape.Points.Add(new Point(currentX, currentY));

                    currentX = currentX - 0; currentY = currentY + (width - height) / 2;
                    SheetPileShape.Points.Add(new Point(currentX, currentY));

                }
                // The points already start at the margin and the polyline is also placed at the
                // margin, so the line appears twice the margin in from the top-left corner.
                Canvas.SetLeft(SheetPileShape, left);
                Canvas.SetTop(SheetPileShape, top);

            }
        }

        /// <summary>
        /// Draw "Preview not available" section
        /// </summary>
        public void DrawPreviewNotAvailable()
        {
            // A new label is created on each call. Its width is estimated at 7 pixels per
            // character and it is centred on the canvas size from SetDimension. In Redraw it is
            // added only after Children has been cleared.
            PreviewNotAvailable = new Label();
            PreviewNotAvailable.Content = WallSectionsCatalogRes.PreviewNotAvailable;
            PreviewNotAvailable.Width = (PreviewNotAvailable.Content.ToString().Length) * 7;
            PreviewNotAvailable.Height = 50;
            double PreviewNotAvailableLeft = _canvasWidthS / 2 - PreviewNotAvailable.Width / 2;
            double PreviewNotAvailableTop = _canvasHeightS / 2 - PreviewNotAvailable.Height / 2;
            Canvas.SetTop(PreviewNotAvailable, PreviewNotAvailableTop);
            Canvas.SetLeft(PreviewNotAvailable, PreviewNotAvailableLeft);
            Children.Add(PreviewNotAvailable);
        }

        /// <summary>
        /// Draws light grey lines a tenth of a length unit apart over the whole canvas, with every
        /// tenth line thicker so the thick lines mark whole units. Both sets start one unit before
        /// the wall origin, so a thick line passes through _mainWallXS and _mainWallYS. Each call
        /// adds a new grid canvas and points GridCanvas at it.
        /// </summary>
        public void DrawGrid()
        {

            GridCanvas = new Canvas();
            Children.Add(GridCanvas);

            // With _scale ≈ 68.42 the spacing is ≈ 6.84 pixels and the first horizontal line lies
            // at 70 - 68.42 ≈ 1.58. A scale that is zero, negative or NaN fails the test below,
            // and the grid is skipped.
            double grid = _scale / 10.0;

            // +++ create grid
            if (grid > 0)
            {
                Line line;
                int count;

                // horizontal lines
                // ================
                count = 0;
                for (double i = _mainWallYS - grid * 10; i < _canvasHeightS; i += (grid))
                {
                    line = new Line();
                    line.Stroke = Brushes.LightGray;
                    line.StrokeThickness = ((count++) % 10 == 0 ? 2 : 1);
                    line.X1 = 0;
                    line.Y1 = i;
                    line.X2 = _canvasWidthS;
                    line.Y2 = i;
                    GridCanvas.Children.Add(line);
                }

                // vertical lines
                // ==============
                count = 0;
                for (double i = _mainWallXS - grid * 10; i < _canvasWidthS; i += (grid))
                {
                    line = new Line();
                    line.Stroke = Brushes.LightGray;
                    line.StrokeThickness = ((count++) % 10 == 0 ? 2 : 1);
                    line.X1 = i;
                    line.Y1 = 0;
                    line.X2 = i;
                    line.Y2 = _canvasHeightS;
                    GridCanvas.Children.Add(line);
                }

            } // if (grid > 0)
        }

        /// <summary>
        /// Renders the canvas without its grid into JPEG bytes and also copies the bitmap to the
        /// clipboard. It returns null when the computed width is not positive. The image covers the
        /// wall, widened by the right quote box and 30 pixels when a spacing quote helper exists,
        /// and is at most 520 pixels high.
        /// </summary>
        public byte[] GetJpgImage(double scale, int quality, bool isPile)
        {
            // Measure and Arrange with an unlimited size lay out the canvas so that the
            // VisualBrush below renders the current positions.
            this.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            this.Arrange(new System.Windows.Rect(this.DesiredSize));
            // The grid is taken out for the capture and added back just before the buffer is
            // returned.
            this.Children.Remove(GridCanvas);

            double width = _mainWallWidthS;
            // When either helper is set, the width becomes wall width + right quote box + 30:
            // 54.74 + 50 + 30 = 134.74 in the tangent example.
            if (this.QuoteDrawingCs != null || this.QuoteDrawingSs != null)
            {
                double quoteWidth = _mainWallWidthS + this._quoteBoxRightS + 30;
                if (quoteWidth > width)
                {
                    width = quoteWidth;
                }
            }
            // Without a pile list, the height defaults to 2400, which the 520-pixel cap below
            // reduces. For piles it runs from the first pile top to the last, plus one pile, the
            // top quote box and 30: 205.26 + 54.74 + 50 + 30 = 340 in the tangent example.
            double height = 2400;
            if (isPile)
            {
                if (ConcretePileShapeList != null && ConcretePileShapeList.Count > 0)
                {
                    var firstTop = Canvas.GetTop(ConcretePileShapeList[0]);
                    var lastTop = Canvas.GetTop(ConcretePileShapeList[this.ConcretePileShapeList.Count - 1]);
                    height = lastTop - firstTop + _mainWallWidthS + this._quoteBoxUpS + 30;
                }
            }
            double renderWidth = width;
            if (width > 0)
            {
                double renderHeight = 520;
                if (height < renderHeight)
                {
                    renderHeight = height;
                }
                // Only the width is multiplied by scale. The bitmap height is renderHeight pixels
                // at 96 DPI, while the ScaleTransform below scales the drawn content.
                RenderTargetBitmap memoryBitmap = new RenderTargetBitmap((int)(renderWidth * scale), (int)renderHeight, 96d, 96d, PixelFormats.Pbgra32);
                VisualBrush diagramBrush = new VisualBrush(this);

                // The drawing is composed on a DrawingVisual and rendered into the bitmap once.
                // The using block closes the context, which has to happen before Render.
                DrawingVisual drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();

                using (drawingContext)
                {
                    drawingContext.PushTransform(new ScaleTransform(scale, scale));
                    // White is painted under the brush so that areas the canvas leaves transparent
                    // come out white.
                    drawingContext.DrawRectangle(Brushes.White, null, new Rect(new Point(0, 0), new Point(renderWidth, height)));
                    drawingContext.DrawRectangle(diagramBrush, null, new Rect(new Point(0.0, 0.0), new Point(renderWidth, height)));
                }
                memoryBitmap.Render(drawingVisual);
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                // JpegBitmapEncoder accepts a QualityLevel from 1 to 100; the caller's value is
                // passed through unchanged.
                encoder.QualityLevel = quality;

                encoder.Frames.Add(BitmapFrame.Create(memoryBitmap));
                byte[] buffer;
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    buffer = stream.ToArray();
                }
                // The clipboard receives the uncompressed bitmap, not the encoded bytes.
                Clipboard.SetImage(memoryBitmap);

                this.Children.Add(GridCanvas);

                return buffer;
            }

            return null;
        }
        /// <summary>
        /// LinkDemand requires the immediate caller to hold unmanaged-code permission under code
        /// access security.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public  byte[] GetPngImage(double scale, bool isPile, ref double imageWidth, ref double imageHeight)
        {
            // Performs the same capture as GetJpgImage but encodes PNG without a quality setting.
            // It also reports the image size through the ref parameters, computed from the pixel
            // sizes times the fixed factor below.
            this.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            this.Arrange(new System.Windows.Rect(this.DesiredSize));
            this.Children.Remove(GridCanvas);

            double width = _mainWallWidthS;
            if (this.QuoteDrawingCs != null || this.QuoteDrawingSs != null)
            {
                double quoteWidth = _mainWallWidthS + this._quoteBoxRightS + 30;
                if (quoteWidth > width)
                {
                    width = quoteWidth;
                }
            }
            double height = 2400;
            if (isPile)
            {
                if (ConcretePileShapeList != null && ConcretePileShapeList.Count > 0)
                {
                    var firstTop = Canvas.GetTop(ConcretePileShapeList[0]);
                    var lastTop = Canvas.GetTop(ConcretePileShapeList[this.ConcretePileShapeList.Count - 1]);
                    height = lastTop - firstTop + _mainWallWidthS + this._quoteBoxUpS + 30;
                }
            }
            double renderWidth = width;
            if (width > 0)
            {
                double renderHeight = 520;
                if (height < renderHeight)
                {
                    renderHeight = height;
                }
                double renderWidthPx = renderWidth * scale;
                // imageWidth is computed from the scaled pixel width and imageHeight from the
                // unscaled render height, each multiplied by this factor.
                double factor = 0.02645833;
                double renderWidthMm = renderWidthPx * factor;
                double renderHeightMm = renderHeight * factor;
                imageWidth = renderWidthMm;
                imageHeight = renderHeightMm;
                RenderTargetBitmap memoryBitmap = new RenderTargetBitmap(
                                                    (int)renderWidthPx,
                                                    (int)renderHeight, 96d, 96d, PixelFormats.Pbgra32);
                VisualBrush diagramBrush = new VisualBrush(this);

                DrawingVisual drawingVisual = new DrawingVisual();
                DrawingContext drawingContext = drawingVisual.RenderOpen();

                using (drawingContext)
                {
                    drawingContext.PushTransform(new ScaleTransform(scale, scale));
                    drawingContext.DrawRectangle(Brushes.White, null, new Rect(new Point(0, 0), new Point((double)renderWidth, (double)height)));
                    drawingContext.DrawRectangle(diagramBrush, null, new Rect(new Point(0.0, 0.0), new Point((double)renderWidth, (double)height)));
                }
                memoryBitmap.Render(drawingVisual);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
              
                encoder.Frames.Add(BitmapFrame.Create(memoryBitmap));
                byte[] buffer;
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    buffer = stream.ToArray();
                }
                Clipboard.SetImage(memoryBitmap);
     
                this.Children.Add(GridCanvas);
                           
                return buffer;
            }
           
            return null;
        }
    }
}
