/*
 * Summary result diagram for a wall's left and right (number, text) lists, titled
 * ResultsDiagramRes.TitleSoilUstar and built entirely by ResultSummaryBaseDO.
 */
using log4net;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatieAnalysis.Result;
using ParatiePlusLocalization;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ResultThrustSummaryDO : ResultSummaryBaseDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ResultThrustSummaryDO));

        public ResultThrustSummaryDO(GeometryInfo geometryInfo, Canvas drawingCanvas, Canvas sensitiveCanvas, Canvas editCanvas, Canvas overlayedCanvas, List<Tuple<double, string>> leftResultList, List<Tuple<double, string>> rightResultList, Wall wall, DesignSection designSection) : base(geometryInfo, drawingCanvas, sensitiveCanvas, editCanvas, overlayedCanvas, leftResultList, rightResultList, wall, ResultsDiagramRes.TitleSoilUstar)
        {
            // Tooltips are switched on before InitAfterConstructor, the final base setup step,
            // runs.
            ShowToolTip = true;

            InitAfterConstructor();
        }


    }
}
