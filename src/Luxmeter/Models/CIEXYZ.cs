/*
 * Holds CIE XYZ tristimulus values together with their xy chromaticity. They can be built from
 * explicit values, from six-channel sensor readings or from RGB. Each constructor sets X, Y and Z
 * first and computes xy last, so the object it passes already carries its final coordinates.
 */
namespace Luxmeter.Models
{
    /// <summary>
    /// Class representing CIEXYZ color space
    /// </summary>
    public class CIEXYZ
    {
        public readonly double X;
        public readonly double Y;
        public readonly double Z;
        public readonly xyChromaticity xy;

        /// <summary>
        /// Returns a fresh xyChromaticity on each call, while the xy field keeps the one made at
        /// construction.
        /// </summary>
        public xyChromaticity GetXyChromaticity()
        {
            return new xyChromaticity(this);
        }

        public CIEXYZ(double X, double Y, double Z)
        {
            this.X = X;
            this.Y = Y;
            this.Z = Z;
            xy = GetXyChromaticity();
        }
        public CIEXYZ(ColorModel colorModel)
        {
            // Calculation only valid for slope extension equal to 1.69
            double RedToX = -0.14282;
            double GreenToX = 1.54924;
            double BlueToX = -0.95641;
            double RedToY = -0.32466;
            double GreenToY = 1.57837;
            double BlueToY = -0.73191;
            double RedToZ = -0.68202;
            double GreenToZ = 0.77073;
            double BlueToZ = 0.56332;

            double cal_X_values = RedToX * colorModel.Red + GreenToX * colorModel.Green + BlueToX * colorModel.Blue;
            double cal_Y_values = RedToY * colorModel.Red + GreenToY * colorModel.Green + BlueToY * colorModel.Blue;
            double cal_Z_values = RedToZ * colorModel.Red + GreenToZ * colorModel.Green + BlueToZ * colorModel.Blue;

            // Dividing by the channel sum makes X + Y + Z equal 1, so only proportions remain; a
            // zero sum gives NaN or infinity.
            X = cal_X_values / (cal_X_values + cal_Y_values + cal_Z_values);
            Y = cal_Y_values / (cal_X_values + cal_Y_values + cal_Z_values);
            Z = cal_Z_values / (cal_X_values + cal_Y_values + cal_Z_values);
            xy = GetXyChromaticity();
        }

        public CIEXYZ(CIERGB rgb)
        {
            // These are the linear sRGB (D65) to XYZ coefficients, and R, G and B are used as
            // passed, with no scaling or gamma step.
            X = 0.4124564d * rgb.R + 0.3575761 * rgb.G + 0.1804375 * rgb.B;
            Y = 0.2126729d * rgb.R + 0.7151522 * rgb.G + 0.0721750 * rgb.B;
            Z = 0.0193339d * rgb.R + 0.119192 * rgb.G + 0.9503041 * rgb.B;

            xy = GetXyChromaticity();
        }
    }
}
