/*
 * Static helpers that turn XYZ into xy and approximate the three CIE colour-matching functions at
 * a wavelength in nanometres.
 */
namespace Luxmeter.Models
{
    /// <summary>
    /// CIE xy chromaticity; these helpers divide by X + Y + Z, so all-zero input gives NaN.
    /// </summary>
    public partial class xyChromaticity
    {
        public static double CalculateCIEXValue(double X, double Y, double Z)
        {
            return X / (X + Y + Z);
        }

        public static double CalculateCIEYValue(double X, double Y, double Z)
        {
            return Y / (X + Y + Z);
        }

        /// <summary>
        /// Each matching function is a sum of Gaussian lobes, and each lobe's width differs on the
        /// two sides of its centre, chosen by the comparisons. At 442 nm the first term here is
        /// exactly 0.362.
        /// </summary>
        public static double CalculateCIEX_nm(double wavelength)
        {
            var a = (wavelength - 442.0) * (wavelength < 442.0 ? 0.0624 : 0.0374);
            var b = (wavelength - 599.8) * (wavelength < 599.8 ? 0.0264 : 0.0323);
            var c = (wavelength - 501.1) * (wavelength < 501.1 ? 0.0490 : 0.0382);
            return 0.362 * System.Math.Exp(-0.5 * a * a) + 1.056 * System.Math.Exp(-0.5 * b * b) - 0.065 * System.Math.Exp(-0.5 * c * c);
        }
        public static double CalculateCIEY_nm(double wavelength)
        {
            // At 568.8 nm a is zero, so the first lobe gives 0.821; the second adds about 0.136,
            // for about 0.957 in all.
            var a = (wavelength - 568.8) * (wavelength < 568.8 ? 0.0213 : 0.0247);
            var b = (wavelength - 530.9) * (wavelength < 530.9 ? 0.0613 : 0.0322);
            return 0.821 * System.Math.Exp(-0.5 * a * a) + 0.286 * System.Math.Exp(-0.5 * b * b);
        }
        public static double CalculateCIEZ_nm(double wavelength)
        {
            var a = (wavelength - 437.0) * (wavelength < 437.0 ? 0.0845 : 0.0278);
            var b = (wavelength - 459.0) * (wavelength < 459.0 ? 0.0385 : 0.0725);
            return 1.217 * System.Math.Exp(-0.5 * a * a) + 0.681 * System.Math.Exp(-0.5 * b * b);
        }
    }
}
