/*
 * Backs the flicker screen with a two-item list: a risk-assessment model at index 0 and a raw-data
 * model at index 1. The Set methods write the measured frequency, modulation depth, flicker index
 * and samples into those two models. The selection commands only change SelectedOption.
 * RefreshIsReportEnabled turns the report on once all three risk values exist. The start and
 * report actions come from the caller through the constructor.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Luxmeter.Models
{
    public class FlickeringModel : SelectableBaseModel
    {
        #region Constants

        private const float MaximumAcceptableFrequency = 80000; // Hz // (40000 * 2)
        private const float DataCollectionTime = 10f; // seconds

        #endregion

        #region Conversion factors

        /// <summary>
        /// Luminous flux
        /// </summary>
        private const float IlluminanceConversionFactor = 1;

        #endregion

        private int _selectedOption;
        private ObservableCollection<IFlickering> _flickeringModels;

        public int SelectedOption
        {
            get => _selectedOption;
            set => SetProperty(ref _selectedOption, value);
        }

        /// <summary>
        /// Depends on the order set in InitializeFlickeringModels; if a replacement collection
        /// holds another type at index 0, this becomes null.
        /// </summary>
        private RiskAssessmentModel _riskAssessmentModel => FlickeringModels?[0] as RiskAssessmentModel;

        private RawDataModel _rawDataModel => FlickeringModels?[1] as RawDataModel;

        #region Initial Models

        public ObservableCollection<IFlickering> FlickeringModels
        {
            get => _flickeringModels;
            set => SetProperty(ref _flickeringModels, value);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each access creates a new command instance.
        /// </summary>
        public DelegateCommand RiskAssessmentCommand => new DelegateCommand(OnRiskAssessment);
        public DelegateCommand RawDataCommand => new DelegateCommand(OnRawData);

        #endregion

        public FlickeringModel(Action onSetupCommunication, Action onReport)
        {
            InitializeFlickeringModels();

            ReportCommand = new DelegateCommand(onReport);
            StartCommand = new DelegateCommand(onSetupCommunication);
        }

        internal void RefreshIsReportEnabled()
        {
            // All three values must be present; any null keeps the report disabled.
            IsReportEnabled = _riskAssessmentModel.FlickerIndex.HasValue
                && _riskAssessmentModel.Frequency.HasValue
                && _riskAssessmentModel.ModulationDepth.HasValue;
        }

        #region Adding values

        /// <summary>
        /// Multiplies the period count by 100, so 1.2 periods gives 120 Hz.
        /// </summary>
        internal void SetFrequency(double numberOfPeriods) // Hz
        { _riskAssessmentModel.Frequency = numberOfPeriods / 0.01; }

        internal void SetFrequency(int frequency)
        {
            // Clamps to 0 through 80000 Hz, so 90000 stores 80000 and -5 stores 0; an int argument
            // selects this overload.
            _riskAssessmentModel.Frequency = frequency < 0 ? 0 : frequency > MaximumAcceptableFrequency ? MaximumAcceptableFrequency : frequency;
        }

        /// <summary>
        /// Percent modulation: minimum 20 and maximum 80 give 60. A zero sum gives NaN or infinity.
        /// </summary>
        internal void SetModulationDepth(double minimum, double maximum)
        { _riskAssessmentModel.ModulationDepth = (maximum - minimum) / (maximum + minimum) * 100; }

        internal void SetModulationDepth(double modulationDepth)
        { _riskAssessmentModel.ModulationDepth = modulationDepth; }

        internal void SetFlickerIndex(double flickerIndex)
        { _riskAssessmentModel.FlickerIndex = flickerIndex; }

        internal void SetRawData(List<double> data)
        {
            var chartData = new List<IlluminanceChartData>();
            // The step spreads the 10 s window over every sample, but only the first 960 are
            // charted. For example, 2000 samples give 0.005 s steps, so the chart ends at 4.795 s.
            // An empty list makes the step infinite and charts nothing.
            float incremental = DataCollectionTime / data.Count;
            for (int i = 0; i < 960 && i < data.Count; i++)
            {
                chartData.Add(new IlluminanceChartData(i * incremental, data[i] * IlluminanceConversionFactor));
            }

            _rawDataModel.ChartData = chartData;
        }

        #endregion

        #region Initialization

        private void InitializeFlickeringModels()
        {
            FlickeringModels = new ObservableCollection<IFlickering>
            {
                new RiskAssessmentModel(),
                new RawDataModel()
            };
        }

        #endregion

        #region Command Executions

        private void OnRiskAssessment() => SelectedOption = 0;

        private void OnRawData() => SelectedOption = 1;

        #endregion
    }
}
