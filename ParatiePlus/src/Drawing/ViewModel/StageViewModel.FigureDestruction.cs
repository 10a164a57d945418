/*
 * Tears down the drawn figures of each element type and renders the stage into a JPEG for reports.
 * Most Destroy methods follow the same order. First the type's canvas is emptied. Then each
 * drawing object in the type's list is asked to destroy itself, often given a sensitive canvas
 * that the first step does not touch. Finally the list is cleared, and null lists are skipped. The
 * axisymmetric and slope-stability methods all empty WallCanvas, so calling any of them also wipes
 * what the others and the wall figures drew there. GetJpgImageForReport clears the selection and
 * detaches eight overlay layers while rendering, then restores both in a finally block.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using ActiproSoftware.Windows.Controls;
using VerificationModule.Result;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlusModel.Model;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Each leader's Destroy receives LeaderSensitiveCanvas and ExtraInfoCanvas, two canvases
        /// that the RemoveRange on LeaderCanvas leaves untouched.
        /// </summary>
        private void DestroyLeaderFigures()
        {
            // RemoveRange(0, Count) empties the collection in one call, and does nothing when it
            // is already empty.
            LeaderCanvas.Children.RemoveRange(0, LeaderCanvas.Children.Count);
            if (LeaderDOList != null)
            {
                foreach (var leaderDO in LeaderDOList)
                {
                    leaderDO.Destroy(LeaderSensitiveCanvas, ExtraInfoCanvas);
                }

                // The list is cleared after the loop rather than inside it, because removing items
                // while the foreach runs would invalidate its enumerator.
                LeaderDOList.Clear();
            }
        }
        /// <summary>
        /// Same order as the leader teardown: the canvas is emptied, each object is given its
        /// sensitive canvas and ExtraInfoCanvas, and the list is cleared.
        /// </summary>
        private void DestroyDredFigures()
        {
            DredCanvas.Children.RemoveRange(0, DredCanvas.Children.Count);
            if (DredDOList != null)
            {
                foreach (var dredDO in DredDOList)
                {
                    dredDO.Destroy(DredSensitiveCanvas, ExtraInfoCanvas);
                }

                DredDOList.Clear();
            }
        }
        private void DestroyWallFigure()
        {
            WallCanvas.Children.RemoveRange(0, WallCanvas.Children.Count);
            if (WallFigureList != null)
            {
                foreach (var wallFigure in WallFigureList)
                {
                    wallFigure.Destroy(WallSensitiveCanvas);
                }

                WallFigureList.Clear();
            }
        }
        /// <summary>
        /// Uses the same WallCanvas and WallSensitiveCanvas as the wall figures, so this also
        /// removes any wall visuals still on WallCanvas.
        /// </summary>
        private void DestroyAxisymmFigure()
        {
            WallCanvas.Children.RemoveRange(0, WallCanvas.Children.Count);
            if (AxisymmFigureList != null)
            {
                foreach (var figure in AxisymmFigureList)
                {
                    figure.Destroy(WallSensitiveCanvas);
                }

                AxisymmFigureList.Clear();
            }
        }
        /// <summary>
        /// This method and the four below it share one shape: empty WallCanvas, then destroy a
        /// single drawing object if one exists. The null-conditional call skips the object when it
        /// was never built.
        /// </summary>
        private void DestroySlopeStabilitySlicesFigure()
        {
            WallCanvas.Children.RemoveRange(0, WallCanvas.Children.Count);
            ResultSlopeStabilitySlicesDO?.Destroy();
        }
        private void DestroySlopeStabilityCriticalSurfaceSlicesFigure()
        {
            WallCanvas.Children.RemoveRange(0, WallCanvas.Children.Count);
            ResultSlopeStabilityCriticalSurfaceSlicesDO?.Destroy();
        }
        private void DestroySlopeStabilityCriticalSurfacesFigure()
        {
            WallCanvas.Children.RemoveRange(0, WallCanvas.Children.Count);
            SlopeStabilityCriticalSurfacesDO?.Destroy();
        }
        private void DestroySlopeStabilityFoSContourFigure()
        {
            WallCanvas.Children.RemoveRange(0, WallCanvas.Children.Count);
            SlopeStabilityFoSContourDO?.Destroy();
        }
        private void DestroySlopeStabilityFoSContourLegendFigure()
        {
            WallCanvas.Children.RemoveRange(0, WallCanvas.Children.Count);
            SlopeStabilityFoSContourLegendDO?.Destroy();
        }
        /// <summary>
        /// Unlike its neighbours, this one does not empty any canvas; it only asks the summary
        /// object to destroy itself.
        /// </summary>
        private void DestroySoilTableSummaryFigure()
        {
            SoilTableSummaryDO?.Destroy();
        }
        /// <summary>
        /// Neither wall-element teardown empties a canvas, and their Destroy calls take no canvas
        /// argument.
        /// </summary>
        private void DestroyWallElementFigure()
        {
            if (WallElementDOList != null)
            {
                foreach (var wallElementDO in WallElementDOList)
                {
                    wallElementDO.Destroy();
                }

                WallElementDOList.Clear();
            }
        }
        private void DestroyCombinedWallElementFigure()
        {
            if (CombinedWallElementDOList != null)
            {
                foreach (var combinedWallElementDO in CombinedWallElementDOList)
                {
                    combinedWallElementDO.Destroy();
                }

                CombinedWallElementDOList.Clear();
            }
        }
        /// <summary>
        /// The two lists are checked for null separately, so a missing longitudinal list does not
        /// stop the shear figures from being destroyed.
        /// </summary>
        private void DestroyReinforcementFigure()
        {
            ReinforcementCanvas.Children.RemoveRange(0, ReinforcementCanvas.Children.Count);
            if (LongitudinalReinforcementDOList != null)
            {
                foreach (var longitudinalReinforcementDO in LongitudinalReinforcementDOList)
                {
                    // Longitudinal reinforcement objects receive EditCanvas, while the shear
                    // figures below get no canvas.
                    longitudinalReinforcementDO.Destroy(EditCanvas);
                }

                LongitudinalReinforcementDOList.Clear();
            }

            if (ReinforcementShearFigureList != null)
            {
                foreach (var reinforcementShearFigure in ReinforcementShearFigureList)
                {
                    reinforcementShearFigure.Destroy();
                }
                ReinforcementShearFigureList.Clear();
            }
        }
        private void DestroyTieBackFigure()
        {
            TieBackCanvas.Children.RemoveRange(0, TieBackCanvas.Children.Count);
            if (TieBackDOList != null)
            {
                foreach (var tieBackDO in TieBackDOList)
                {
                    tieBackDO.Destroy(TieBackSensitiveCanvas);
                }

                TieBackDOList.Clear();
            }
        }
        private void DestroyGeogridFigure()
        {
            GeogridCanvas.Children.RemoveRange(0, GeogridCanvas.Children.Count);
            if (GeogridDOList != null)
            {
                foreach (var geogridDO in GeogridDOList)
                {
                    geogridDO.Destroy(GeogridSensitiveCanvas);
                }

                GeogridDOList.Clear();
            }
        }
        /// <summary>
        /// Geopile objects are destroyed without a sensitive canvas, unlike the tie-back, geogrid
        /// and strut objects around them.
        /// </summary>
        private void DestroyGeopileFigure()
        {
            GeopileCanvas.Children.RemoveRange(0, GeopileCanvas.Children.Count);
            if (GeopileDOList != null)
            {
                foreach (var geopileDO in GeopileDOList)
                {
                    geopileDO.Destroy();
                }

                GeopileDOList.Clear();
            }
        }
        private void DestroyStrutFigure()
        {
            StrutCanvas.Children.RemoveRange(0, StrutCanvas.Children.Count);
            if (StrutDOList != null)
            {
                foreach (var strutDO in StrutDOList)
                {
                    strutDO.Destroy(StrutSensitiveCanvas);
                }

                StrutDOList.Clear();
            }
        }
        private void DestroySlabFigure()
        {
            SlabCanvas.Children.RemoveRange(0, SlabCanvas.Children.Count);
            if (SlabDOList != null)
            {
                foreach (var slabDO in SlabDOList)
                {
                    slabDO.Destroy(SlabSensitiveCanvas);
                }

                SlabDOList.Clear();
            }
        }
        private void DestroyRakerFigure()
        {
            RakerCanvas.Children.RemoveRange(0, RakerCanvas.Children.Count);
            if (RakerDOList != null)
            {
                foreach (var rakerDO in RakerDOList)
                {
                    rakerDO.Destroy(RakerSensitiveCanvas);
                }

                RakerDOList.Clear();
            }
        }
        private void DestroySpringFigure()
        {
            SpringCanvas.Children.RemoveRange(0, SpringCanvas.Children.Count);
            if (SpringDOList != null)
            {
                foreach (var springDO in SpringDOList)
                {
                    springDO.Destroy(SpringSensitiveCanvas);
                }

                SpringDOList.Clear();
            }
        }
        private void DestroyAnnularRingFigure()
        {
            AnnularRingCanvas.Children.RemoveRange(0, AnnularRingCanvas.Children.Count);
            if (AnnularRingDOList != null)
            {
                foreach (var annularRingDO in AnnularRingDOList)
                {
                    annularRingDO.Destroy(AnnularRingSensitiveCanvas);
                }

                AnnularRingDOList.Clear();
            }
        }
        private void DestroyFixedSupportFigure()
        {
            FixedSupportCanvas.Children.RemoveRange(0, FixedSupportCanvas.Children.Count);
            if (FixedSupportDOList != null)
            {
                foreach (var fixedSupportDO in FixedSupportDOList)
                {
                    fixedSupportDO.Destroy(FixedSupportSensitiveCanvas);
                }

                FixedSupportDOList.Clear();
            }
        }
        private void DestroySlipRestraintFigure()
        {
            SlipRestraintCanvas.Children.RemoveRange(0, SlipRestraintCanvas.Children.Count);
            if (SlipRestraintDOList != null)
            {
                foreach (var slipRestraintDO in SlipRestraintDOList)
                {
                    slipRestraintDO.Destroy(SlipRestraintSensitiveCanvas);
                }

                SlipRestraintDOList.Clear();
            }
        }
        private void DestroySurfaceSurchargeFigure()
        {
            SurfaceSurchargeCanvas.Children.RemoveRange(0, SurfaceSurchargeCanvas.Children.Count);
            if (SurfaceSurchargeDOList != null)
            {
                foreach (var surfaceSurchargeListDO in SurfaceSurchargeDOList)
                {
                    surfaceSurchargeListDO.Destroy(SurfaceSurchargeSensitiveCanvas);
                }

                SurfaceSurchargeDOList.Clear();
            }
        }
        private void DestroyWallSurchargeFigure()
        {
            WallSurchargeCanvas.Children.RemoveRange(0, WallSurchargeCanvas.Children.Count);
            if (WallSurchargeDOList != null)
            {
                foreach (var wallSurchargeDO in WallSurchargeDOList)
                {
                    wallSurchargeDO.Destroy(WallSurchargeSensitiveCanvas);
                }
                WallSurchargeDOList.Clear();
            }
        }
        private void DestroyWallLineLoadFigure()
        {
            WallLineLoadCanvas.Children.RemoveRange(0, WallLineLoadCanvas.Children.Count);
            if (WallLineLoadDOList != null)
            {
                foreach (var wallLineLoadDO in WallLineLoadDOList)
                {
                    wallLineLoadDO.Destroy(WallLineLoadSensitiveCanvas);
                }
                WallLineLoadDOList.Clear();
            }
        }
        private void DestroyFooting3DFigure()
        {
            Footing3DCanvas.Children.RemoveRange(0, Footing3DCanvas.Children.Count);
            if (Footing3DDOList != null)
            {
                foreach (var footing3DDO in Footing3DDOList)
                {
                    footing3DDO.Destroy(Footing3DSensitiveCanvas);
                }

                Footing3DDOList.Clear();
            }
        }
        private void DestroyBuilding3DFigure()
        {
            Building3DCanvas.Children.RemoveRange(0, Building3DCanvas.Children.Count);
            if (Building3DDOList != null)
            {
                foreach (var building3DDO in Building3DDOList)
                {
                    building3DDO.Destroy(Building3DSensitiveCanvas);
                }

                Building3DDOList.Clear();
            }
        }
        /// <summary>
        /// BoundaryConditionsCanvas and its sensitive canvas are also two of the layers that the
        /// report render below detaches and re-adds.
        /// </summary>
        private void DestroyBoundaryConditions()
        {
            BoundaryConditionsCanvas.Children.RemoveRange(0, BoundaryConditionsCanvas.Children.Count);
            if (BoundaryConditionsDOList != null)
            {
                foreach (var boundaryConditionsDO in BoundaryConditionsDOList)
                {
                    boundaryConditionsDO.Destroy(BoundaryConditionsSensitiveCanvas);
                }

                BoundaryConditionsDOList.Clear();
            }
        }

        /// <summary>
        /// No canvas is emptied here. The single conditions object and every vertex object each
        /// receive BoundaryConditionsSensitiveCanvas and EditCanvas, and only the vertex list is
        /// cleared.
        /// </summary>
        private void DestroySlopeStabilityConditions()
        {
            SlopeStabilityConditionsDO?.Destroy(BoundaryConditionsSensitiveCanvas, EditCanvas);

            if (SlopeStabilityVertexDOList != null)
            {
                foreach (var slopeStabilityVertexDO in SlopeStabilityVertexDOList)
                {
                    slopeStabilityVertexDO.Destroy(BoundaryConditionsSensitiveCanvas, EditCanvas);
                }
                SlopeStabilityVertexDOList.Clear();
            }
        }


        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true)]
        public byte[] GetJpgImageForReport(double scale, int quality)
        {
            // The selection is saved and set to null for the render, and the finally block puts it
            // back even if rendering throws.
            var currentSelection = ServiceLocator.ApplicationService.CurrentSelection;
            ServiceLocator.ApplicationService.CurrentSelection = null;

            InitView(false);
            const double width = 310;
            const double height = 700;
            // The constants are used crosswise, so the bitmap is height * scale wide and width *
            // scale tall. Scale 2 gives 1400 by 620 pixels, which matches the 700 by 310
            // rectangles drawn below before scaling.
            var reportHeight = width * scale;
            var reportWidth = height * scale;

            // Removing these layers from MainCanvas takes them out of the visual that the
            // VisualBrush paints, so only the remaining children appear in the image.
            View.MainCanvas.Children.Remove(EditCanvas);
            View.MainCanvas.Children.Remove(ExtraInfoCanvas);
            View.MainCanvas.Children.Remove(DrawCanvas);
            View.MainCanvas.Children.Remove(GridCanvas);
            View.MainCanvas.Children.Remove(OverlayedInfoCanvas);
            View.MainCanvas.Children.Remove(ResultCanvas);
            View.MainCanvas.Children.Remove(BoundaryConditionsCanvas);
            View.MainCanvas.Children.Remove(BoundaryConditionsSensitiveCanvas);

            byte[] byteImage;
            try
            {
                // The casts truncate the size: scale 1.5 gives 1050 by 465. At 96 DPI one
                // device-independent unit equals one pixel.
                RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)reportWidth, (int)reportHeight, 96, 96, PixelFormats.Pbgra32);
                VisualBrush visualBrush = new VisualBrush(View.MainCanvas);
                DrawingVisual drawVisual = new DrawingVisual();
                using (DrawingContext drawingContext = drawVisual.RenderOpen())
                {
                    // The transform scales both rectangles, so the 700 by 310 unit area fills the
                    // bitmap exactly.
                    drawingContext.PushTransform(new ScaleTransform(scale, scale));
                    // The white fill is painted first so that areas the brush leaves transparent
                    // come out white, since JPEG has no alpha channel.
                    drawingContext.DrawRectangle(Brushes.White, null, new Rect(new Point(0, 0), new Point(height, width)));
                    // With a VisualBrush's default Fill stretch, the canvas content is stretched
                    // to fill this rectangle.
                    drawingContext.DrawRectangle(visualBrush, null, new Rect(new Point(0, 0), new Point(height, width)));
                }

                renderBitmap.Render(drawVisual);

                // jpg encoding
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                // JpegBitmapEncoder accepts a QualityLevel from 1 to 100 and throws for values
                // outside that range.
                encoder.QualityLevel = quality;
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    encoder.Save(memoryStream);
                    // ToArray copies the encoded bytes out before the stream is disposed.
                    byteImage = memoryStream.ToArray();
                }

                // Every call also puts the rendered bitmap on the system clipboard, besides
                // returning the JPEG bytes.
                Clipboard.SetImage(renderBitmap);
            }
            finally
            {
                // The layers are re-added in their original order but at the end of Children, so
                // they stack above any children that were not removed, unless Panel.ZIndex says
                // otherwise.
                View.MainCanvas.Children.Add(EditCanvas);
                View.MainCanvas.Children.Add(ExtraInfoCanvas);
                View.MainCanvas.Children.Add(DrawCanvas);
                View.MainCanvas.Children.Add(GridCanvas);
                View.MainCanvas.Children.Add(OverlayedInfoCanvas);
                View.MainCanvas.Children.Add(ResultCanvas);
                View.MainCanvas.Children.Add(BoundaryConditionsCanvas);
                View.MainCanvas.Children.Add(BoundaryConditionsSensitiveCanvas);

                ServiceLocator.ApplicationService.CurrentSelection = currentSelection;
            }

            // This is reached only when the try block completes; any exception propagates after
            // the layers and selection are restored.
            return byteImage;
        }

        /// <summary>
        /// Does nothing when View is null. Dispatcher.Invoke runs EnableViewThreadSafe on the
        /// view's thread and blocks the caller until it finishes, so this can be called from a
        /// worker thread.
        /// </summary>
        private void EnableView(bool enable)
        {
            if (View != null)
            {
                View.Dispatcher.Invoke(new EnableViewThreadSafeCallback(this.EnableViewThreadSafe), new object[] { enable });
            }
        }
        private void EnableViewThreadSafe(bool enable)
        {
            View.IsEnabled = enable;
        }
        /// <summary>
        /// Delegate type used to pass EnableViewThreadSafe and its bool argument to
        /// Dispatcher.Invoke.
        /// </summary>
        public delegate void EnableViewThreadSafeCallback(bool enable);

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(StageViewModel));

        public static readonly double FIT_TO_VIEW_MARGIN_X = 30;
        public static readonly double FIT_TO_VIEW_MARGIN_Y = 20;
    }
}
