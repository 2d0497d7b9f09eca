using System.Text.Json.Serialization;

namespace Luxmeter.Models
{
    /// <summary>  
    /// A standard source that meets the ideal characteristics of a blackbody.  
    /// </summary>  
    public class StandardIlluminants
    {
        /// <summary>  
        /// Correlated color temperature.  (CCT)  
        /// </summary>  
        [JsonPropertyName("CCT")]
        public double CCT { get; set; }
        /// <summary>  
        /// xy chromaticity for the Black Body.  
        /// </summary>  
        [JsonPropertyName("BlackBody")]
        public xyChromaticity BlackBody { get; set; }
        /// <summary>  
        /// xy chromaticity for the Daylight.  
        /// </summary>  
        [JsonPropertyName("Daylight")]
        public xyChromaticity Daylight { get; set; }
    }
}
