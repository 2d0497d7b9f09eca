/*
 * Holds the photometry screen state: three sub-models in an observable collection, setters that
 * write sensor results into them, and the report and start commands. The constructor builds the
 * collection before the commands, and every setter reaches its sub-model through a positional
 * accessor, so the order in InitializePhotometryModels is load-bearing. Setters only store values;
 * callers must call RefreshIsReportEnabled afterwards for IsReportEnabled to reflect them.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Luxmeter.Models
{
    public class PhotometryModel : SelectableBaseModel
    {
        private int _selectedTabIndex;
        private ObservableCollection<IPhotometry> _photometryModels;

        /// <summary>
        /// Settable only inside the assembly and never read by this class itself.
        /// </summary>
        public List<StandardIlluminants> StandardIlluminants { get; internal set; }

        /// <summary>
        /// These accessors read by position; index 2 must hold a SensorDataListModel for
        /// AddNewSensorData to work.
        /// </summary>
        private IlluminanceModel _illuminanceModel => PhotometryModels?[0] as IlluminanceModel;

        private PlanckianLocusModel _planckianLocusModel => PhotometryModels?[1] as PlanckianLocusModel;

        private SensorDataListModel _sensorData => PhotometryModels?[2] as SensorDataListModel;

        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => SetProperty(ref _selectedTabIndex, value);
        }

        public ObservableCollection<IPhotometry> PhotometryModels
        {
            get => _photometryModels;
            set => SetProperty(ref _photometryModels, value);
        }

        /// <summary>
        /// The sub-models are created first so that the positional accessors resolve before any
        /// command can fire; the two actions come from the caller and run unchanged.
        /// </summary>
        public PhotometryModel(Action onSetupCommunication, Action onReport)
        {
            InitializePhotometryModels();

            ReportCommand = new DelegateCommand(onReport);
            StartCommand = new DelegateCommand(onSetupCommunication);
        }

        internal void RefreshIsReportEnabled()
        {
            // Reporting needs illuminance, CCT and both xy values; RA and uv are not required.
            IsReportEnabled = _illuminanceModel.Illuminance.HasValue
                && _illuminanceModel.CCT.HasValue
                && _planckianLocusModel.XValue.HasValue
                && _planckianLocusModel.YValue.HasValue;
        }

        #region Adding values

        internal void SetIlluminance(double newIlluminance)
        { _illuminanceModel.Illuminance = newIlluminance; }

        /// <summary>
        /// Weighted channel sum scaled by 2.75; with only green at 10, illuminance is 10 * 8 * 2.75
        /// = 220. Negative weights can make the result negative.
        /// </summary>
        internal void SetIlluminance(ColorModel colorModel)
        {
            // Coefficients
            double MMConversionFactor = 2.75;
            double Violet = -0.03;
            int Blue = 3;
            int Green = 8;
            int Yellow = 1;
            int Orange = 4;
            double Red = -0.5;

            // Example: Blue at 2 and Orange at 1 with all other channels at 0 gives 2 * 3 + 1 * 4
            // = 10, then 27.5 after scaling.
            double illuminance = colorModel.Violet * Violet + colorModel.Blue * Blue + colorModel.Green * Green +
                colorModel.Yellow * Yellow + colorModel.Orange * Orange + colorModel.Red * Red;

            illuminance *= MMConversionFactor;

            _illuminanceModel.Illuminance = illuminance;
        }

        /// <summary>
        /// CCT is clamped to 0..20000 K, so 25000 becomes 20000 and -10 becomes 0.
        /// </summary>
        internal void SetLightTemperature(double newTemperature)
        { _illuminanceModel.CCT = newTemperature < 0 ? 0 : newTemperature > 20000 ? 20000 : newTemperature; }

        /// <summary>
        /// Expected range 0..100 is not enforced.
        /// </summary>
        internal void SetRA(double newRA)
        { _illuminanceModel.RA = newRA; } // 0..100

        /// <summary>
        /// Only the xy pair is written here; both values are needed before reporting can be
        /// enabled.
        /// </summary>
        internal void Set_xyChromaticity(xyChromaticity xy)
        {
            _planckianLocusModel.XValue = xy.x;
            _planckianLocusModel.YValue = xy.y;
        }

        /// <summary>
        /// Stored exactly as passed; nothing here derives u and v from the xy values.
        /// </summary>
        internal void Set_uvChromaticity(double u, double v)
        {
            _planckianLocusModel.UValue = u;
            _planckianLocusModel.VValue = v;
        }

        /// <summary>
        /// Appends one row per call with the processed and raw readings plus the iteration count;
        /// nothing here trims or clears the list.
        /// </summary>
        internal void AddNewSensorData(ColorModel colorModel, ColorModel rawColorModel, int iteration)
        {
            _sensorData.SensorDataList.Add(new SensorDataModel(colorModel, rawColorModel, iteration));
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Order here fixes which index each private accessor reads.
        /// </summary>
        private void InitializePhotometryModels()
        {
            // Assigning through the property raises a change notification, so bound views pick up
            // the new collection.
            PhotometryModels = new ObservableCollection<IPhotometry>
            {
                new IlluminanceModel(),
                new PlanckianLocusModel(),
                new SensorDataListModel()
            };
        }

        #endregion
    }
}
