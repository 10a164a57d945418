/*
 * Converts between model coordinates (x, z) and screen pixels with a linear map on each axis. Each
 * axis has a pixel offset for the model origin and a pixels-per-unit scale. The z scale is
 * negative, so a larger z is drawn higher on the screen. Zooming multiplies both scales by a fixed
 * factor and leaves the offsets unchanged. The static helpers round coordinates to grid steps read
 * from the view settings, or pick the nearest point from a list.
 */
using ActiproSoftware.Windows.Controls;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;

namespace ParatiePlus.Drawing.Util
{
    public class GeometryInfo
    {

        public double POXS = 100;     // offset orizzontale dell'origine nel repere del disegno  
        public double POZS = 100;     // offset verticale dell'origine nel repere del disegno 
        public double PUXS = 10;            // ampiezza in pixel dell'unita' x sull'asse X dello schermo 
        /// <summary>
        /// Negative so screen Y grows downward while z grows upward: z = 2 gives 100 + 2 * -10 =
        /// 80, which is above the origin row at 100.
        /// </summary>
        public double PUZS = -10;           // ampiezza in pixel dell'unita' z sull'asse Y dello schermo

        public double XPtoXS(double xP)
        {
            // With the defaults, xP = 3 maps to 100 + 3 * 10 = 130 pixels.
            return POXS + xP * PUXS;
        }

        public double ZPtoYS(double zP)
        {
            return POZS + zP * PUZS;
        }

        public Point PointXZPtoPointS(PointXZ pointXZ)
        {
            return new Point(XPtoXS(pointXZ.X.Value.Value), ZPtoYS(pointXZ.Z.Value.Value));
        }

        public double XStoXP(double xS)
        {
            // Inverse of XPtoXS: 130 gives (130 - 100) / 10 = 3.
            return (xS - POXS) / PUXS;
        }

        public double YStoZP(double yS)
        {
            return (yS - POZS) / PUZS;
        }

        public PointXZ PointStoPointXZP(Point point)
        {
            return new PointXZ(XStoXP(point.X), YStoZP(point.Y));
        }

        private const double zoomStep = 4;
        private const double zoomFactor = 1.2;
        private const double zoomExtendOffset = 0.5;

        public void ZoomIn()
        {
            // Both scales grow by 1.2, for example 10 to 12 and -10 to -12, so the sign of PUZS is
            // kept. Because the offsets do not change, the screen point of the model origin stays
            // fixed while the drawing grows around it.
            PUXS *= zoomFactor;
            PUZS *= zoomFactor;
        }

        public void ZoomOut()
        {
            // Divides by the same factor, so a ZoomIn followed by a ZoomOut brings the scales back
            // to their earlier values, apart from floating-point rounding.
            PUXS *= 1 / zoomFactor;
            PUZS *= 1 / zoomFactor;
        }

        public static PointXZ SnapPoint(PointXZ point)
        {
            return SnapPoint(point.X.Value.Value, point.Z.Value.Value);
        }

        public static PointXZ SnapPoint(double x, double z)
        {
            return new PointXZ(SnapX(x), SnapZ(z));
        }

        public static double SnapX(double x)
        {
            double snapX = ServiceLocator.ApplicationService.Setting.ViewSetting.SnapDeltaXP.Value.Value;
            // Math.Round uses round-half-to-even by default. With a step of 0.5, x = 0.75 gives
            // 1.5, which rounds to 2 and returns 1.0. x = 1.25 gives 2.5, which also rounds to 2
            // and returns 1.0.
            return Math.Round(x / snapX) * snapX;
        }

        public static double SnapZ(double z)
        {
            double snapZ = ServiceLocator.ApplicationService.Setting.ViewSetting.SnapDeltaZP.Value.Value;
            return Math.Round(z / snapZ) * snapZ;
        }

        /// <summary>
        /// Returns the overall nearest point only when its distance is at most 1. It returns null
        /// when the list is empty or every point is farther than that. The threshold is compared
        /// only when a point beats the best distance so far, so the point kept is always the
        /// closest one.
        /// </summary>
        public static PointXZ SnapPointToList(PointXZ currentPoint, List<PointXZ> existingPoints)
        {
            double snapIfOlderThan = 1;
            double nearestDistance = Double.MaxValue;
            PointXZ nearestPoint = null;
            foreach (PointXZ point in existingPoints)
            {
                double distance = GeometryUtil.dist2Punti(currentPoint, point);
                if (distance < nearestDistance)
                {
                    nearestDistance = distance;
                    if (nearestDistance <= snapIfOlderThan)
                        nearestPoint = point;
                }
            }
            return nearestPoint;
        }
    }
}
