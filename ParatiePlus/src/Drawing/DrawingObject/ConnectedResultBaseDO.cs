/*
 * Extends a result drawing object with a list of other result drawing objects that are redrawn
 * together with it. Callers register them with AddConnectedDO. RecalculateRelatedDO then redraws
 * each one and moves its scale and move handles to a horizontal position computed from that
 * object's minimum value through this object's view mapping.
 */
using log4net;
using log4net.Core;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class ConnectedResultBaseDO : ResultBaseDO
    {
        /// <summary>
        /// Filled only through AddConnectedDO; no entry is removed here, and an object added twice
        /// is processed twice.
        /// </summary>
        List<ResultBaseDO> connectedDOList = new List<ResultBaseDO>();

        public ConnectedResultBaseDO(GeometryInfo geometryInfo,
                                     Canvas externalViewCanvas, 
                                     Canvas externalSensitiveCanvas, 
                                     Canvas externalEditCanvas,
                                     Canvas externalOverlayedInfoCanvas,
                                     List<ParatieAnalysis.Result.ZValuePair> leftResultList,
                                     List<ParatieAnalysis.Result.ZValuePair> rightResultList,
                                     ParatiePlusModel.Model.ModelObject.Wall wall,
                                     String name,
                                     String uom,
                                     String extraTitle,
                                     bool IsEnvelope,
                                     GraphicOptions graphicOptions,
                                     bool invertLeftResult = true) : base(geometryInfo, externalViewCanvas, externalSensitiveCanvas, externalEditCanvas, externalOverlayedInfoCanvas,  
                                                    leftResultList, rightResultList, wall, name, uom, extraTitle, IsEnvelope, graphicOptions, invertLeftResult)
        {
        }
        public void AddConnectedDO(ResultBaseDO relatedDO)
        {
            connectedDOList.Add(relatedDO);
        }
        /// <summary>
        /// For each related object, calls Recalculate, then sets the X of its scale and move
        /// handles to the same value, ViewInfo.DeltaX plus this object's view position of -spX. It
        /// then recalculates both handles so they are drawn at the new X.
        /// </summary>
        public void RecalculateRelatedDO()
        {
            foreach (var relatedDO in connectedDOList)
            {
                relatedDO.Recalculate();

                var spX = ParatiePlus.Drawing.Figure.ResultAxisX.CalculateMinXMaxX(relatedDO.MinMaxValues.Min);

                // Scale
                double xpo1 = -spX;
                relatedDO.ScaleHandle.PhysicalRect.X.Value = ViewInfo.DeltaX + GetXPOnView(xpo1);
                relatedDO.MoveHandle.PhysicalRect.X.Value = ViewInfo.DeltaX + GetXPOnView(xpo1);

                relatedDO.ScaleHandle.Recalculate();
                relatedDO.MoveHandle.Recalculate();
            }
        }
        private static readonly ILog logger = LogManager.GetLogger(typeof(ConnectedResultBaseDO));
    }
}
