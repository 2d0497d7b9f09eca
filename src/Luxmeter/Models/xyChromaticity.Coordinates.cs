/*
 * Holds chromaticity coordinates, either given directly or derived from CIE XYZ values by dividing
 * each by their sum and clamping to 0..1, and estimates correlated color temperature from x and y.
 */
using System;

namespace Luxmeter.Models
{
	public partial class xyChromaticity
	{
		#region Properties

		public double x { get; set; }

		public double y { get; set; }

		public double z { get; set; }

		#endregion

		#region Constructor

		public xyChromaticity() { }

		/// <summary>
		/// Example: X=0.95, Y=1.00, Z=1.09 gives x≈0.3125, y≈0.3289, z≈0.3586.
		/// </summary>
		public xyChromaticity(CIEXYZ cieXYZ)
		{
			x = Calculate_x(cieXYZ.X, cieXYZ.Y, cieXYZ.Z);
			y = Calculate_y(cieXYZ.X, cieXYZ.Y, cieXYZ.Z);
			z = Calculate_z(cieXYZ.X, cieXYZ.Y, cieXYZ.Z);
		}

		/// <summary>
		/// This form leaves z at 0; it is not derived as 1 - x - y.
		/// </summary>
		public xyChromaticity(double chromaticity_x, double chromaticity_y)
		{
			x = chromaticity_x;
			y = chromaticity_y;
		}

		public xyChromaticity(double chromaticity_x, double chromaticity_y, double chromaticity_z) : this(chromaticity_x, chromaticity_y)
		{
			z = chromaticity_z;
		}

		#endregion

		#region Private method

		/// <summary>
		/// If X, Y and Z are all 0, the division gives NaN and the result becomes 0; negative
		/// results also become 0, and results above 1 are capped at 1.
		/// </summary>
		private static double Calculate_x(double X, double Y, double Z)
		{
			double x = (X / (X + Y + Z));

			if (double.IsNaN(x) || (x < 0))
				return 0;
			else if (x > 1)
				return 1;
			else
				return x;
		}

		private static double Calculate_y(double X, double Y, double Z)
		{
			double y = (Y / (X + Y + Z));

			if (double.IsNaN(y) || (y < 0))
				return 0;
			else if (y > 1)
				return 1;
			else
				return y;
		}

		private static double Calculate_z(double X, double Y, double Z)
		{
			double z = (Z / (X + Y + Z));

			if (double.IsNaN(z) || (z < 0))
				return 0;
			else if (z > 1)
				return 1;
			else
				return z;
		}

		/// <summary>
		/// A cubic fit in n: for x = 0.3127 and y = 0.3290, n ≈ -0.1348 and the result is ≈ 6505 K;
		/// n is undefined when y equals 0.1858.
		/// </summary>
		public double CalculateCCT()
		{
			double n = (x - 0.3320) / (y - 0.1858);

			return -449 * Math.Pow(n, 3) + 3525 * Math.Pow(n, 2) - 6823.3 * n + 5520.33;
		}

		#endregion
	}
}
