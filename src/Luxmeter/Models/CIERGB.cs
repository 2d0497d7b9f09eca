/*
 * Read-only red, green and blue triple; CIEXYZ converts it with a linear matrix.
 */
namespace Luxmeter.Models
{
    public class CIERGB
    {
        public readonly double R;
        public readonly double G;
        public readonly double B;

        public CIERGB(double r, double g, double b)
        {
            R = r;
            G = g;
            B = b;
        }
    }
}
