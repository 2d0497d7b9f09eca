using System;

namespace Luxmeter.Models
{
    /// <summary>
    /// CIE 1960 UCS coordinates derived from xy chromaticity.
    /// </summary>
    public class CIEUCS
    {
        public readonly double u;
        public readonly double v;

        public CIEUCS(double x, double y)
        {
            u = CalculateU(x, y);
            v = CalculateV(x, y);
        }
        public CIEUCS(xyChromaticity xy)
        {
            u = CalculateU(xy.x, xy.y);
            v = CalculateV(xy.x, xy.y);
        }

        public static double CalculateU(double x, double y)
        {
            // Both u and v share the denominator -2x + 12y + 3; for x = 0.3127, y = 0.329 it is
            // 6.3226, giving u about 0.198 and v about 0.312.
            return 4.0 * x / (-2.0 * x + 12.0 * y + 3.0);
        }

        public static double CalculateV(double x, double y)
        {
            return 6.0 * y / (-2.0 * x + 12.0 * y + 3.0);
        }

        /// <summary>
        /// Uses C and d from CalculateC and CalculateD; a zero C or d makes the result infinite or
        /// NaN.
        /// </summary>
        public static double CalculateUi(double Cr, double Ci, double C, double dr, double di, double d)
        {
            return (10.872 + 0.404 * Cr / C * Ci - 4.0 * dr / d * di) / (16.518 + 1.481 * Cr / C * Ci - dr / d * di);
        }

        public static double CalculateVi(double Cr, double Ci, double C, double dr, double di, double d)
        {
            return 5.52 / (16.518 + 1.481 * Cr / C * Ci - dr / d * di);
        }

        public static double CalculateC(double u, double v)
        {
            // Divides by v, so v of zero is not a valid input.
            return (4.0 - u - 10.0 * v) / v;
        }

        public static double CalculateD(double u, double v)
        {
            return (1.708 * v + 0.404 - 1.481 * u) / v;
        }

        /// <summary>
        /// Calculate correlated color temperature.
        /// </summary>
        /// <param name="x">x from CIExy chromaticity diagram</param>
        /// <param name="y">y from CIExy chromaticity diagram</param>
        /// <returns>correlated color temperature in Kelvins</returns>
        public static double CalculateCCT(double x, double y)
        {
            // Original Mc Camy's equation:
            double n = (x - 0.332) / (y - 0.1858);

            // Cubic in n; for x = 0.3127, y = 0.329, n is about -0.1348 and the result is about
            // 6500 K. y equal to 0.1858 divides by zero.
            return -437.0 * Math.Pow(n, 3.0) + 3601.0 * Math.Pow(n, 2.0) - 6861.0 * n + 5517.0;
        }
    }
}
