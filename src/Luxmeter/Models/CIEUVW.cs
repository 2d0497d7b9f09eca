using System;

namespace Luxmeter.Models
{
    /// <summary>
    /// Class representing CIE UVW color space
    /// </summary>
    public class CIEUVW
    {
        public double U { get; private set; }
        public double V { get; private set; }
        public double W { get; private set; }

        /// <summary>
        /// Stores already computed coordinates unchanged.
        /// </summary>
        public CIEUVW(double U, double V, double W)
        {
            this.U = U;
            this.V = V;
            this.W = W;
        }
        /// <summary>
        /// class representing CIE UVW color space
        /// </summary>
        /// <param name="Y">one of the coordinates in the CIEXYZ</param>
        /// <param name="u">one of the coordinates in the CIEUCS</param>
        /// <param name="u_ref">according to CIE </param>
        /// <param name="v">one of the coordinates in the CIEUCS</param>
        /// <param name="v_ref">according to CIE </param>
        public CIEUVW(double Y, double u, double u_ref, double v, double v_ref)
        {
            W = CalculateW(Y);
            U = CalculateU(W, u, u_ref);
            V = CalculateV(W, v, v_ref);
        }

        private static double CalculateW(double Y)
        {
            // W* = 25 * Y^(1/3) - 17; Y = 64 gives 25 * 4 - 17 = 83.
            return 25 * Math.Pow(Y, 1.0 / 3.0) - 17.0;
        }

        private static double CalculateU(double W, double u, double u_ref)
        {
            // U* = 13 * W* * (u - u_ref); with W = 83 and a difference of 0.01 this is about 10.8.
            return 13 * W * (u - u_ref);
        }

        private static double CalculateV(double W, double v, double v_ref)
        {
            return 13 * W * (v - v_ref);
        }
        
        /// <summary>
        /// Euclidean distance between two UVW colours.
        /// </summary>
        private static double CalculateColorsDifference(double Uri, double Ui, double Vri, double Vi, double Wri, double Wi)
        {
            return Math.Sqrt(Math.Pow(Uri - Ui, 2) + Math.Pow(Vri - Vi, 2) + Math.Pow(Wri - Wi, 2));
        }
    }
}
