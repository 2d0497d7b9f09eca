/*
 * Holds six spectral channel readings from the sensor, with a validity check, a total and an
 * in-place per-channel scaling.
 */
namespace Luxmeter.Models
{
    public class ColorModel
    {
        public float Violet { get; private set; }
        public float Blue { get; private set; }
        public float Green { get; private set; }
        public float Yellow { get; private set; }
        public float Orange { get; private set; }
        public float Red { get; private set; }

        public ColorModel(float violet, float blue, float green, float yellow, float orange, float red)
        {
            this.Violet = violet;
            this.Blue = blue;
            this.Green = green;
            this.Yellow = yellow;
            this.Orange = orange;
            this.Red = red;
        }

        public bool IsValid()
        {
            // Only Blue, Green and Red decide validity, so a reading with just violet, yellow or
            // orange above zero counts as invalid.
            return Blue > 0 || Green > 0 || Red > 0;
        }

        public double Sum()
        {
            // The six floats are added in float precision and only then widened to double.
            return Violet + Blue + Green + Yellow + Orange + Red;
        }

        /// <summary>
        /// Scales each channel in place, so calling it twice applies the factors twice.
        /// </summary>
        public void AdjustToFilter()
        {
            Violet = Violet * 0.02755905f;
            Blue = Blue * 0.053061225f;
            Green = Green * 0.06828194f;
            Yellow = Yellow * 0.07169119f;
            Orange = Orange * 0.078504674f;
            Red = Red * 0.09139786f;
        }
    }
}
