/*
 * Builds the joint unit shear-force diagram for a combined-wall element from left and right
 * depth/value lists, titled TitleJointForce, with the caller's unit and extra title. Green or
 * black brushes are set on the view figure and, outside printable mode, a half-transparent fill on
 * the edit figure, followed by a repaint. ViewInfo is then fetched from the shared store under
 * JOINT_UNIT_SHEAR_FORCE, the wall's placement and the element's id, or built fresh from
 * maxPressure for print. InitAfterConstructor is called at the end.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using log4net;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultJointUnitShearForceDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultJointUnitShearForceDO));

        #region Constructor

        /// <summary>
        /// The maxPressure argument is the value that scales this diagram; the unit string, named
        /// momentUom here, is passed to the base as is.
        /// </summary>
        public ResultJointUnitShearForceDO(GeometryInfo geometryInfo,
                                           Canvas drawingCanvas,
                                           Canvas sensitiveCanvas,
                                           Canvas editCanvas,
                                           Canvas overlayedCanvas,
                                           List<ZValuePair> leftResultList,
                                           List<ZValuePair> rightResultList,
                                           Wall wall,
                                           CombinedWallElement wallElement,
                                           double maxPressure,
                                           string momentUom,
                                           string extraTitle,
                                           bool isEnvelope,
                                           GraphicOptions graphicOptions)
            : base( geometryInfo,
                    drawingCanvas,
                    sensitiveCanvas,
                    editCanvas,
                    overlayedCanvas,
                    leftResultList,
                    rightResultList,
                    wall,
                    ResultsDiagramRes.TitleJointForce,
                    momentUom,
                    extraTitle,
                    isEnvelope,
                    graphicOptions,
                    true)
        {
            // The stroke is green when DrawGraphColor is set and black otherwise.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Colors.Green)
                : new SolidColorBrush(Colors.Black);
            // Same fill colour in both modes, but with alpha 128 in colour and alpha 0 in
            // monochrome, so the fill disappears in black-and-white output.
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Color.FromArgb(128, 128, 255, 128))
                : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // The edit fill is applied only for the interactive view, not for printable graphs.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            }

            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Scaling for the interactive view is looked up per element id, with maxPressure
                // given to GetViewInfo.
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                                         .GetByType(ResultType.JOINT_UNIT_SHEAR_FORCE)
                                         .GetByPlacement(wall.WallPlacement)
                                         .GetById(wallElement.Id)
                                         .GetViewInfo(maxPressure);
            }
            else
            {
                // Printable graphs get a new view info with DeltaX 0 and MaxValue from
                // maxPressure, and SetValueToXFactor is called only after that assignment.
                ViewInfo          = new TransferObject.ParatieResultViewInfo();
                ViewInfo.DeltaX   = 0;
                ViewInfo.MaxValue = maxPressure;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            // Runs once brushes and ViewInfo are final.
            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
