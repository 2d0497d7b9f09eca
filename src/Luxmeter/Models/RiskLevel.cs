/*
 * Three ordered risk grades; NoRisk is the default value.
 */
namespace Luxmeter.Models
{
    public enum RiskLevel
    {
        NoRisk,
        Low,
        High
    }
}
