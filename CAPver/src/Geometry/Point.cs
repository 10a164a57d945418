using System;

namespace CAPver.Geometry
{
    /// <summary>
    /// Define and manages a 2D point
    /// </summary>
    public class Point
    {
        /// <summary>
        /// Y coordinate
        /// </summary>
        public double Y { get; set; }
        /// <summary>
        /// Z coordinate
        /// </summary>
        public double Z { get; set; }
        /// <summary>
        /// Defines a point of coordinates (Y,Z)
        /// </summary>
        /// <param name="y">Y coordinate</param>
        /// <param name="z">Z coordinate</param>
        public Point(double y, double z)
        {
            this.Y = y;
            this.Z = z;
        }
        /// <summary>
        /// Defines a point of coordinates (0,0)
        /// </summary>
        public Point()
        {
        }
        /// <summary>
        /// Calculate the distance between two points
        /// </summary>
        /// <param name="p1">first point</param>
        /// <param name="p2">second point</param>
        /// <returns>distance</returns>
        public static double Distance(Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p1.Y - p2.Y, 2) + Math.Pow(p1.Z - p2.Z, 2));
        }
        public static Point operator +(Point p1, Point p2)
        {
            return new Point(p1.Y + p2.Y, p1.Z + p2.Z);
        }
        public static Point operator -(Point p1, Point p2)
        {
            return new Point(p1.Y - p2.Y, p1.Z - p2.Z);
        }
        public static Point operator *(Point p1, double alfa)
        {
            return new Point(p1.Y * alfa, p1.Z * alfa);
        }
        public static Point operator *(double alfa, Point p1)
        {
            return new Point(p1.Y * alfa, p1.Z * alfa);
        }
        public static Point operator /(Point p1, double alfa)
        {
            return new Point(p1.Y / alfa, p1.Z / alfa);
        }
        /// <summary>
        /// This overload divides the point by alfa, as the other division does, not alfa by the
        /// point.
        /// </summary>
        public static Point operator /(double alfa, Point p1)
        {
            return new Point(p1.Y / alfa, p1.Z / alfa);
        }
    }
}
