/*
 * Draws a displacement diagram for a wall from left and right depth/value lists, with the title
 * chosen from the graphic options by the given result type and an empty extra title. After storing
 * that type, the constructor sets red or black brushes on the view figure and sets the edit
 * figure's fill when not printing. It then repaints and assigns ViewInfo, either from the shared
 * store or, for printable output, from a new object scaled by maxDisplacement.
 * InitAfterConstructor is called last.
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
    public class ResultDisplacementsDO : ResultBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultDisplacementsDO));

        #region Main Properties

        /// <summary>
        /// The result type passed to the constructor. Within this class it picks only the title;
        /// the view-info lookup below uses a fixed key.
        /// </summary>
        public ResultType ResultType;
        #endregion Main Properties

        #region Constructor

        /// <summary>
        /// Unlike the other wall diagrams, this one passes false as the last base-constructor
        /// argument.
        /// </summary>
        public ResultDisplacementsDO(ResultType type,
                                     GeometryInfo geometryInfo,
                                     Canvas drawingCanvas,
                                     Canvas sensitiveCanvas,
                                     Canvas editCanvas,
                                     Canvas overlayedCanvas,
                                     List<ZValuePair> leftResultList,
                                     List<ZValuePair> rightResultList,
                                     Wall wall,
                                     double maxDisplacement,
                                     string displacementUom,
                                     bool isEnvelope, 
                                     GraphicOptions graphicOptions)
            : base(geometryInfo,
                   drawingCanvas,
                   sensitiveCanvas,
                   editCanvas,
                   overlayedCanvas,
                   leftResultList,
                   rightResultList,
                   wall,
                   graphicOptions.GetResultsDiagramRes(type),
                   displacementUom,
                   string.Empty,
                   isEnvelope,
                   graphicOptions,
                   false)
        {
            this.ResultType = type;

            // In colour mode the stroke is red; in monochrome it is black.
            ViewResultBaseFigure.StrokeBrush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Colors.Red)
                : new SolidColorBrush(Colors.Black);
            ViewResultBaseFigure.Brush = graphicOptions.DrawGraphColor
                ? new SolidColorBrush(Color.FromArgb(128, 255, 128, 128))
                : new SolidColorBrush(Color.FromArgb(0, 255, 128, 128));

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The edit fill also follows DrawGraphColor: half-transparent red in colour mode,
                // fully transparent (alpha 0) otherwise.
                EditResultBaseFigure.Brush = graphicOptions.DrawGraphColor 
                    ? new SolidColorBrush(Color.FromArgb(128, 255, 128, 128))
                    : new SolidColorBrush(Color.FromArgb(0, 255, 128, 128));
            }

            ViewResultBaseFigure.RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                // The lookup is always keyed by DISPLACEMENT and id -1, whatever type was passed,
                // so displacement diagrams for one placement are looked up under the same key.
                ViewInfo = ServiceLocator.ApplicationService.ParatieViewInfo
                                         .GetByType(ResultType.DISPLACEMENT)
                                         .GetByPlacement(wall.WallPlacement)
                                         .GetById(-1)
                                         .GetViewInfo(maxDisplacement);
            }
            else
            {
                // For printable output: DeltaX is 0, the maximum comes from maxDisplacement, and
                // then the value-to-X factor is derived from the graphic options.
                ViewInfo          = new TransferObject.ParatieResultViewInfo();
                ViewInfo.DeltaX   = 0;
                ViewInfo.MaxValue = maxDisplacement;
                ViewInfo.SetValueToXFactor(graphicOptions);
            }

            // Runs after ResultType, the brushes and ViewInfo are all assigned.
            InitAfterConstructor();
        }
        #endregion Constructor
    }
}
