/*
 * Read-only time and illuminance point; FlickeringModel builds these for the raw-data chart.
 */
namespace Luxmeter.Models
{
    public class IlluminanceChartData
    {
        public float Time { get; private set; }
        public double Illuminance { get; private set; }

        public IlluminanceChartData(float time, double illuminance)
        {
            Time = time;
            Illuminance = illuminance;
        }
    }
}
