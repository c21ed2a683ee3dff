// Stand-in of the vendor SDK: site calibration (Trimble.Ems.Lsl.CalculationManager) and its parameter types (Trimble.Ems.Calculation).
using System;
using System.Linq;
using Trimble.Ems.Calculation;
using Trimble.Ems.Units;

namespace Trimble.Ems.Calculation
{
    public class Point2D
    {
        public Point2D()
        {
        }

        /// <summary>X is east, Y is north.</summary>
        public Point2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Point3D
    {
        public Point3D()
        {
        }

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }

    /// <summary>Which part of a calibration a point pair controls.</summary>
    public enum ControlRange
    {
        Both = 0,
        Horizontal,
        Vertical
    }

    /// <summary>A calibration point: grid north/east/elevation and geographic latitude/longitude/height.</summary>
    public class CalibrationPoint
    {
        public double North { get; set; }
        public double East { get; set; }
        public double Elev { get; set; }
        public double Lat { get; set; }
        public double Lon { get; set; }
        public double Height { get; set; }
    }

    /// <summary>A measured (source) point and the known (target) point it should become.</summary>
    public class CalibrationPointPair
    {
        public CalibrationPoint PointSource { get; set; }
        public CalibrationPoint PointTarget { get; set; }
        public ControlRange ControlRange { get; set; }
        public bool IsInUse { get; set; }
    }

    /// <summary>Translation between two earth-centred frames.</summary>
    public class Param3
    {
        public Param3()
        {
        }

        public Param3(double dx, double dy, double dz)
        {
            DX = dx;
            DY = dy;
            DZ = dz;
        }

        public double DX { get; set; }
        public double DY { get; set; }
        public double DZ { get; set; }
        /// <summary>Root mean square of the residuals (m).</summary>
        public double Rms { get; set; }
    }

    /// <summary>Seven parameters: translations (m), rotations EX/EY/EZ and scale DK (ppm).</summary>
    public class Param7
    {
        public Param7()
        {
        }

        public Param7(double dx, double dy, double dz, double dk, Radian ex, Radian ey, Radian ez)
        {
            DX = dx;
            DY = dy;
            DZ = dz;
            DK = dk;
            EX = ex;
            EY = ey;
            EZ = ez;
        }

        public double DX { get; set; }
        public double DY { get; set; }
        public double DZ { get; set; }
        public double DK { get; set; }
        public Radian EX { get; set; }
        public Radian EY { get; set; }
        public Radian EZ { get; set; }
        public double Rms { get; set; }
    }

    /// <summary>
    /// Plane similarity transformation about CalibrationStartPoint (the centroid of the source points):
    /// target = start + (DX, DY) + M * R(Ag) * (source - start).
    /// </summary>
    public class Param4
    {
        public Point2D CalibrationStartPoint { get; set; }
        public double DX { get; set; }
        public double DY { get; set; }
        public Radian Ag { get; set; }
        public double M { get; set; }
        /// <summary>Horizontal residual of each pair (m), in the order given.</summary>
        public double[] Residuals { get; set; }
        public double Rms { get; set; }
    }

    /// <summary>Constant height shift: target = source + C.</summary>
    public class VerticalConstantCorrection
    {
        public double C { get; set; }
        public double[] Residuals { get; set; }
        public double Rms { get; set; }
    }

    /// <summary>Inclined plane: target = source + C + SN * (N - OriginN) + SE * (E - OriginE).</summary>
    public class VerticalInclinedCorrection
    {
        public double C { get; set; }
        public double OriginN { get; set; }
        public double OriginE { get; set; }
        public double SN { get; set; }
        public double SE { get; set; }
        public double[] Residuals { get; set; }
        public double Rms { get; set; }
    }
}

namespace Trimble.Ems.Lsl
{
    public static class CalculationManager
    {
        private static double Rms(double[] residuals)
        {
            return residuals.Length == 0 ? 0 : Math.Sqrt(residuals.Sum(x => x * x) / residuals.Length);
        }

        /// <summary>Least-squares plane similarity transformation from at least two point pairs (X east, Y north).</summary>
        public static bool CalcPlaneTransform(Point2D[] source, Point2D[] target, out Param4 param)
        {
            param = null;
            if (source == null || target == null || source.Length < 2 || source.Length != target.Length)
            {
                return false;
            }
            int n = source.Length;
            double sx = source.Average(p => p.X), sy = source.Average(p => p.Y);
            double tx = target.Average(p => p.X), ty = target.Average(p => p.Y);
            double sumSquares = 0, sumA = 0, sumB = 0;
            for (int i = 0; i < n; i++)
            {
                double x = source[i].X - sx, y = source[i].Y - sy, u = target[i].X - tx, v = target[i].Y - ty;
                sumSquares += x * x + y * y;
                sumA += x * u + y * v;
                sumB += x * v - y * u;
            }
            if (sumSquares < 1e-12)
            {
                return false;
            }
            double a = sumA / sumSquares, b = sumB / sumSquares;
            var residuals = new double[n];
            for (int i = 0; i < n; i++)
            {
                double x = source[i].X - sx, y = source[i].Y - sy;
                double u = tx + a * x - b * y, v = ty + b * x + a * y;
                residuals[i] = Math.Sqrt((u - target[i].X) * (u - target[i].X) + (v - target[i].Y) * (v - target[i].Y));
            }
            param = new Param4
            {
                CalibrationStartPoint = new Point2D(sx, sy),
                DX = tx - sx,
                DY = ty - sy,
                Ag = new Radian(Math.Atan2(b, a)),
                M = Math.Sqrt(a * a + b * b),
                Residuals = residuals,
                Rms = Rms(residuals)
            };
            return true;
        }

        public static bool CalcElevationFittingConstant(double[] source, double[] target, out VerticalConstantCorrection correction)
        {
            correction = null;
            if (source == null || target == null || source.Length < 1 || source.Length != target.Length)
            {
                return false;
            }
            double c = Enumerable.Range(0, source.Length).Average(i => target[i] - source[i]);
            var residuals = Enumerable.Range(0, source.Length).Select(i => source[i] + c - target[i]).ToArray();
            correction = new VerticalConstantCorrection { C = c, Residuals = residuals, Rms = Rms(residuals) };
            return true;
        }

        /// <summary>Least-squares inclined plane of height differences (X east, Y north, Z height); needs three points not in a line.</summary>
        public static bool CalcElevationFittingInclinedAdjustment(Point3D[] source, Point3D[] target, out VerticalInclinedCorrection correction)
        {
            correction = null;
            if (source == null || target == null || source.Length < 3 || source.Length != target.Length)
            {
                return false;
            }
            int n = source.Length;
            double e0 = source.Average(p => p.X), n0 = source.Average(p => p.Y);
            // Unknowns C, SN, SE with d = C + SN*dn + SE*de; normal equations.
            var m = new double[3, 4];
            for (int i = 0; i < n; i++)
            {
                double[] row = { 1, source[i].Y - n0, source[i].X - e0 };
                double d = target[i].Z - source[i].Z;
                for (int r = 0; r < 3; r++)
                {
                    for (int c = 0; c < 3; c++) m[r, c] += row[r] * row[c];
                    m[r, 3] += row[r] * d;
                }
            }
            double[] x;
            if (!Solve(m, 3, out x))
            {
                return false;
            }
            var residuals = Enumerable.Range(0, n).Select(i => source[i].Z + x[0] + x[1] * (source[i].Y - n0) + x[2] * (source[i].X - e0) - target[i].Z).ToArray();
            correction = new VerticalInclinedCorrection { C = x[0], SN = x[1], SE = x[2], OriginN = n0, OriginE = e0, Residuals = residuals, Rms = Rms(residuals) };
            return true;
        }

        /// <summary>Mean translation between earth-centred points.</summary>
        public static bool Calc3Paras(Point3D[] source, Point3D[] target, out Param3 param)
        {
            param = null;
            if (source == null || target == null || source.Length < 1 || source.Length != target.Length)
            {
                return false;
            }
            int n = source.Length;
            param = new Param3(
                Enumerable.Range(0, n).Average(i => target[i].X - source[i].X),
                Enumerable.Range(0, n).Average(i => target[i].Y - source[i].Y),
                Enumerable.Range(0, n).Average(i => target[i].Z - source[i].Z));
            var p = param;
            param.Rms = Rms(Enumerable.Range(0, n).Select(i => Math.Sqrt(
                Math.Pow(source[i].X + p.DX - target[i].X, 2) + Math.Pow(source[i].Y + p.DY - target[i].Y, 2) + Math.Pow(source[i].Z + p.DZ - target[i].Z, 2))).ToArray());
            return true;
        }

        /// <summary>Least-squares seven parameters (position vector, small rotations) from at least three point pairs.</summary>
        public static bool Calc7Paras(Point3D[] source, Point3D[] target, out Param7 param)
        {
            param = null;
            if (source == null || target == null || source.Length < 3 || source.Length != target.Length)
            {
                return false;
            }
            int n = source.Length;
            double cx = source.Average(p => p.X), cy = source.Average(p => p.Y), cz = source.Average(p => p.Z);
            double tcx = target.Average(p => p.X), tcy = target.Average(p => p.Y), tcz = target.Average(p => p.Z);
            // Centred unknowns: k (scale), rx, ry, rz; translation follows from the centroids.
            var m = new double[4, 5];
            for (int i = 0; i < n; i++)
            {
                double x = source[i].X - cx, y = source[i].Y - cy, z = source[i].Z - cz;
                double dx = (target[i].X - tcx) - x, dy = (target[i].Y - tcy) - y, dz = (target[i].Z - tcz) - z;
                double[][] rows =
                {
                    new[] { x, 0, z, -y, dx },
                    new[] { y, -z, 0, x, dy },
                    new[] { z, y, -x, 0, dz }
                };
                foreach (var row in rows)
                {
                    for (int r = 0; r < 4; r++)
                    {
                        for (int c = 0; c < 4; c++) m[r, c] += row[r] * row[c];
                        m[r, 4] += row[r] * row[4];
                    }
                }
            }
            double[] u;
            if (!Solve(m, 4, out u))
            {
                return false;
            }
            double k = u[0], rx = u[1], ry = u[2], rz = u[3];
            // Translation so that the centroid maps onto the target centroid.
            double mx = cx + k * cx - rz * cy + ry * cz, my = cy + rz * cx + k * cy - rx * cz, mz = cz - ry * cx + rx * cy + k * cz;
            param = new Param7(tcx - mx, tcy - my, tcz - mz, k * 1e6, new Radian(rx), new Radian(ry), new Radian(rz));
            var p = param;
            param.Rms = Rms(Enumerable.Range(0, n).Select(i =>
            {
                double x = source[i].X, y = source[i].Y, z = source[i].Z;
                double ex = p.DX + x + k * x - rz * y + ry * z - target[i].X;
                double ey = p.DY + y + rz * x + k * y - rx * z - target[i].Y;
                double ez = p.DZ + z - ry * x + rx * y + k * z - target[i].Z;
                return Math.Sqrt(ex * ex + ey * ey + ez * ez);
            }).ToArray());
            return true;
        }

        public static bool Reverse3Paras(Param3 param, out Param3 reversed)
        {
            reversed = null;
            if (param == null)
            {
                return false;
            }
            reversed = new Param3(-param.DX, -param.DY, -param.DZ);
            return true;
        }

        /// <summary>Inverse of small-rotation seven parameters (first order): every parameter changes sign.</summary>
        public static bool Reverse7Paras(Param7 param, out Param7 reversed)
        {
            reversed = null;
            if (param == null)
            {
                return false;
            }
            reversed = new Param7(-param.DX, -param.DY, -param.DZ, -param.DK, new Radian(-param.EX.Value), new Radian(-param.EY.Value), new Radian(-param.EZ.Value));
            return true;
        }

        /// <summary>Gauss-Jordan elimination with partial pivoting on an augmented size x (size+1) matrix.</summary>
        private static bool Solve(double[,] m, int size, out double[] x)
        {
            x = new double[size];
            for (int col = 0; col < size; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < size; r++)
                {
                    if (Math.Abs(m[r, col]) > Math.Abs(m[pivot, col])) pivot = r;
                }
                if (Math.Abs(m[pivot, col]) < 1e-12)
                {
                    return false;
                }
                for (int c = 0; c <= size; c++)
                {
                    double t = m[col, c]; m[col, c] = m[pivot, c]; m[pivot, c] = t;
                }
                for (int r = 0; r < size; r++)
                {
                    if (r == col) continue;
                    double f = m[r, col] / m[col, col];
                    for (int c = col; c <= size; c++) m[r, c] -= f * m[col, c];
                }
            }
            for (int i = 0; i < size; i++) x[i] = m[i, size] / m[i, i];
            return true;
        }
    }
}
