/*
 * Builds the joint plastic-deformation diagram for a combined-wall element from left and right
 * depth/value lists, with TitleJointDeformation as the title and the caller's unit and extra
 * title. The constructor gives the view figure green or black brushes and, when not printing, a
 * half-transparent edit fill, then repaints. ViewInfo comes from the shared store keyed by
 * JOINT_PLASTIC_DEFORMATION, the wall's placement and the element's id, or, for printable output,
 * from a new object scaled by maxDistance. InitAfterConstructor follows.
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
    public class ResultJointPlasticDeformationDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultJointPlasticDeformationDO));

        #region Constructor

        /// <summary>
        /// maxDistance is used only to scale the diagram, and momentUom is passed straight through
        /// as the diagram's unit string.
        /// </summary>
        public ResultJointPlasticDeformationDO(GeometryInfo geometryInfo,
                                               Canvas drawingCanvas,
                                               Canvas sensitiveCanvas,
                                               Canvas editCanvas,
                                               Canvas overlayedCanvas,
                                               List<ZValuePair> leftResultList,
                                               List<ZValuePair> rightResultList,
                                               Wall wall,
                                               CombinedWallElement wallElement,
                                               double maxDistance,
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
                    ResultsDiagramRes.TitleJointDeformation,
                    momentUom,
                    extraTitle,
                    isEnvelope,
                    graphicOptions,
                    true)
        {
            // Colour mode draws a green outline over a half-transparent green fill. Monochrome
            // gives the fill alpha 0, leaving just the black outline.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Colors.Green)
                : new SolidColorBrush(Colors.Black);
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Color.FromArgb(128, 128, 255, 128))
                : new SolidColorBrush(Color.FromArgb(0, 128, 255, 128));

            // Only the interactive view gets an edit fill, and it is half-transparent in both
            // colour modes.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                EditResultBaseFigure.Brush = new SolidColorBrush(Color.FromArgb(128, 128, 255, 128));
            }

            // Repainted after both brushes change so that the view figure shows them.
            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // Keying the lookup by the element id keeps separate scaling per combined-wall
                // element, under this type and placement.
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                                         .GetByType(ResultType.JOINT_PLASTIC_DEFORMATION)
                                         .GetByPlacement(wall.WallPlacement)
                                         .GetById(wallElement.Id)
                                         .GetViewInfo(maxDistance);
            }
            else
            {
                // For printing: no horizontal offset, the maximum set from maxDistance, then the
                // value-to-X factor derived from the graphic options.
                ViewInfo          = new TransferObject.ParatieResultViewInfo();
                ViewInfo.DeltaX   = 0;
                ViewInfo.MaxValue = maxDistance;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            // Called after ViewInfo is assigned in either branch.
            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
