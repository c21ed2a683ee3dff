/*
 * Plane helpers: the distance between two north/east points, the bearing of a line in degrees, and
 * sine, cosine and tangent of angles given in degrees.
 */
using System;

namespace Services.Pcl.Roads
{
    public class RoadUtil
    {
        /// <summary>
        /// 根据两点计算距离，
        /// </summary>
        /// <param name="aN"></param>
        /// <param name="aE"></param>
        /// <param name="bN"></param>
        /// <param name="bE"></param>
        /// <returns></returns>
        public static double CalcDistanceByTwoPoint(double aN, double aE, double bN, double bE)
        {
            return Math.Sqrt(Math.Pow(bN - aN, 2) + Math.Pow(bE - aE, 2));
        }

        //计算两点的方位角
        public static double CalcLineAzimuth(double sx, double sy, double tx, double ty)
        {
            // Adding 1e-20 to b avoids a division by zero. x is north and y is east, and the
            // result runs clockwise from north in 0 up to 360: (0,0) to (1,1) gives 90 − 45 = 45.
            double a = tx - sx,
            b = ty - sy + Math.Pow(10, -20),
            c = Math.Sign(b) / 2.0;
            return (Math.PI * (1 - c) - Math.Atan(a / b)) * 180.0 / Math.PI;
        }

        public static double mcos(double angle)
        {
            return Math.Cos(angle * (Math.PI / 180));
        }

        public static double msin(double angle)
        {
            return Math.Sin(angle * (Math.PI / 180));
        }

        public static double mtan(double angle)
        {
            return Math.Tan(angle * (Math.PI / 180));
        }
    }
}
