/*
 * Holds flicker index, modulation depth and frequency as nullable values, each raising a change
 * notification when set. FlickeringModel writes them and checks that all three have values before
 * enabling its report.
 */
using Prism.Mvvm;

namespace Luxmeter.Models
{
    /// <summary>
    /// Flicker risk figures; null means not yet measured, which keeps reporting disabled.
    /// </summary>
    public class RiskAssessmentModel : BindableBase, IFlickering
    {
        private double? _flickerIndex;
        private double? _modulationDepth;
        private double? _frequency;
        /// <summary>
        /// Not nullable, so it starts at the enum's default value and plays no part in enabling the
        /// report.
        /// </summary>
        private RiskLevel _riskLevel;

        public double? FlickerIndex
        {
            get => _flickerIndex;
            set => SetProperty(ref _flickerIndex, value);
        }

        public double? ModulationDepth
        {
            get => _modulationDepth;
            // Percent, not a 0..1 fraction.
            set => SetProperty(ref _modulationDepth, value);
        }
        
        public double? Frequency
        {
            get => _frequency;
            // Hertz.
            set => SetProperty(ref _frequency, value);
        }

        public RiskLevel RiskLevel
        {
            get => _riskLevel;
            set => SetProperty(ref _riskLevel, value);
        }
    }
}
