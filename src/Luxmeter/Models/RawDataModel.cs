/*
 * Chart data for the raw-data view that also exposes minimum, maximum and average illuminance,
 * recomputed whenever a new list is assigned.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq;

namespace Luxmeter.Models
{
    public class RawDataModel : BindableBase, IFlickering
    {
        private double? _minimum;
        private double? _maximum;
        private double? _average;
        private List<IlluminanceChartData> _chartData;

        public double? Minimum
        {
            get => _minimum;
            private set => SetProperty(ref _minimum, value);
        }

        public double? Maximum
        {
            get => _maximum;
            private set => SetProperty(ref _maximum, value);
        }

        public double? Average
        {
            get => _average;
            private set => SetProperty(ref _average, value);
        }

        public List<IlluminanceChartData> ChartData
        {
            get => _chartData;
            // The statistics refresh only when a different list reference is set; adding to or
            // editing the current list leaves them unchanged and raises no notification.
            set => SetProperty(ref _chartData, value, () =>
            {
                // Null or empty input sets all three statistics to null, because Min, Max and
                // Average throw on an empty sequence.
                if (value is null || !value.Any())
                {
                    // Minor validation
                    Minimum = null;
                    Maximum = null;
                    Average = null;
                }
                else
                {
                    // Update statistical data
                    Minimum = value.Min(x => x.Illuminance);
                    Maximum = value.Max(x => x.Illuminance);
                    Average = value.Average(x => x.Illuminance);
                }            
            });
        }
    }
}
