/*
 * Drives the main light-meter screen: it owns a photometry model and a flickering model, routes
 * Bluetooth connection events and characteristic notifications into them, and opens the connect,
 * settings, report and popup pages. Each notification goes to CharacteristicUpdatedHandler, which
 * parses a binary packet. Depending on its type byte and length, it either computes color and
 * illuminance values or collects ten chunks of photodiode samples and then computes frequency,
 * modulation depth and flicker index. OnSetupCommunication, given to both models as a callback,
 * starts and stops reading, and tab changes and report navigation also switch the reading flags.
 * The stored filter choice is asked for once and then read on every illuminance packet.
 */
using Luxmeter.Helper;
using Luxmeter.Models;
using Luxmeter.Services;
using Luxmeter.Translations;
using Luxmeter.Views;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Luxmeter.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        #region Private fields

        private readonly IBluetoothService _bluetoothService;
        private readonly IStorageService _storageService;
        /// <summary>
        /// Starts true so the first illuminance packet after construction is dropped; it is then
        /// set false and never set back, so only one packet per view model is skipped.
        /// </summary>
        private bool _iterationShouldBeOmitted = true;
        private int _selectedTabIndex;
        private DeviceStatus _deviceModel;
        private PhotometryModel _photometryModel;
        private FlickeringModel _flickeringModel;

        #endregion

        #region Public Properties

        /// <summary>
        /// SetProperty runs OnTabSelected only when the index actually changes, which moves the
        /// reading flags to the model of the newly shown tab.
        /// </summary>
        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => SetProperty(ref _selectedTabIndex, value, OnTabSelected);
        }

        public DeviceStatus DeviceModel
        {
            get => _deviceModel;
            set => SetProperty(ref _deviceModel, value);
        }

        public PhotometryModel PhotometryModel
        {
            get => _photometryModel;
            private set => SetProperty(ref _photometryModel, value);
        }

        public FlickeringModel FlickeringModel
        {
            get => _flickeringModel;
            private set => SetProperty(ref _flickeringModel, value);
        }

        /// <summary>
        /// Holds photodiode samples across flickering packets, 96 per packet. It is processed at
        /// 960 samples and replaced with a new list after iteration 10, on an out-of-order chunk
        /// and on any unhandled error.
        /// </summary>
        public List<double> PhotodiodeData { get; set; } = new List<double>();
        
        public DelegateCommand ConnectToDeviceCommand => new DelegateCommand(OnConnectToDevice);
        
        public DelegateCommand OpenSettingsCommand => new DelegateCommand(OnOpenSettings);

        #endregion

        #region Ctor

        public MainViewModel(INavigationService navigationService, IBluetoothService bluetoothService, IStorageService storageService)
            : base(navigationService)
        {
            _bluetoothService = bluetoothService;
            _storageService = storageService;

            // The tab models must exist before the illuminant loading runs, because that step
            // assigns into PhotometryModel.
            InitializeTabModels();
            RunInAsync(InitializeStandardIlluminants);

            // Add events to connection delegates
            _bluetoothService.DeviceConnected(OnDeviceConnected);
            _bluetoothService.DeviceConnectionLost(OnDeviceConnectionLost);
        }

        #endregion

        #region Public methods

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Trigger a popup that asks user about new filter mode that was recently implemented.
            if (!_storageService.ContainsKey(SettingType.UseNewFilter))
            {
                // The key is written only by SetFilterVersion, so this popup reappears on each
                // navigation here until one of its two buttons is pressed.
                ShowChooseFilterPopup();
            }
        }

        #endregion

        #region Private methods
        
        private void OnDeviceConnected(object sender, DeviceEventArgs e)
        {
            SelectDeviceConnection();
        }
        
        private void OnDeviceConnectionLost(object sender, DeviceErrorEventArgs e)
        {
            // Clears both models' connection and reading flags before telling the user, so no tab
            // keeps reading after the link drops.
            UnselectDeviceConnection();

            // Show popup info.
            ShowInfoPopup(Translation.ConnectionLost);
        }

        /// <summary>
        /// A missing resource or malformed JSON goes to ExceptionHandler and leaves
        /// PhotometryModel.StandardIlluminants unchanged.
        /// </summary>
        private void InitializeStandardIlluminants()
        {
            try
            {
                var data = FileHelper.GetResource("Luxmeter.Resources.StandardIlluminants.json");
                var standardIlluminants = System.Text.Json.JsonSerializer.Deserialize<List<StandardIlluminants>>(data);
                PhotometryModel.StandardIlluminants = standardIlluminants;
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        private void InitializeTabModels()
        {
            // Both models get the same two callbacks, so the start/stop and report actions on
            // either tab land in OnSetupCommunication and OnReport here; photometry starts as the
            // selected tab.
            PhotometryModel = new PhotometryModel(OnSetupCommunication, OnReport) {IsSelected = true};
            FlickeringModel = new FlickeringModel(OnSetupCommunication, OnReport);
        }

        /// <summary>
        /// The checks run in order: already connected, location permission, Bluetooth scan
        /// permission, BLE support, Bluetooth on. The first failing check shows its popup (a
        /// refused location permission just returns), and only if all pass does the device picker
        /// page open.
        /// </summary>
        private async void OnConnectToDevice()
        {
            if (PhotometryModel.IsDeviceConnected || FlickeringModel.IsDeviceConnected)
            {
                ShowInfoPopup(Translation.SensorAlreadyConnected);
                return;
            }

            if (!await PermissionHelper.CheckAndRequestPermissionAsync<Permissions.LocationWhenInUse>())
            {
                return;
            }

            await DependencyService.Get<IPermissionsService>().CheckAndRequestBluetoothScanPermission();

            if (!_bluetoothService.IsBluetoothLowEnergyAvailable)
            {
                ShowInfoPopup(Translation.BLEIsNotSupported);
                return;
            }

            if (!_bluetoothService.IsBluetoothOn)
            {
                ShowInfoPopup(Translation.TurnOnBluetooth);
                return;
            }

            await NavigationService.NavigateAsync(nameof(ConnectToDevicePage));
        }
        
        private async void OnOpenSettings()
        {
            await NavigationService.NavigateAsync(nameof(SettingsPage));
        }

        private void OnTabSelected()
        {
            // Only indices 0 and 2 are handled; any other index, including 1, leaves both models'
            // flags as they are. A selected model reads only while its device is connected.
            switch (_selectedTabIndex)
            {
                case 0:
                    PhotometryModel.IsSelected = true;
                    PhotometryModel.IsReadingData = PhotometryModel.IsDeviceConnected;
                    FlickeringModel.IsSelected = FlickeringModel.IsReadingData = false;
                    break;
                case 2:
                    PhotometryModel.IsSelected = PhotometryModel.IsReadingData = false;
                    FlickeringModel.IsSelected = true;
                    FlickeringModel.IsReadingData = FlickeringModel.IsDeviceConnected;
                    break;
            }
        }

        private async void ShowInfoPopup(string message, string buttonTitle = null)
        {
            // A null button title falls back to the translated Ok text.
            var popupPageParams = new NavigationParameters {{SimpleTextPopupViewModel.TitleKey, message}, {SimpleTextPopupViewModel.ButtonTitleKey, buttonTitle ?? Translation.Ok}};
            await NavigationService.NavigateAsync(nameof(SimpleTextPopup), popupPageParams);
        }

        /// <summary>
        /// Both storage permissions must be granted before anything else. Then user data and at
        /// least one report-ready model are required, and each failed condition shows its own popup
        /// and stops.
        /// </summary>
        private async void OnReport()
        {
            // Permissions check.
            if (!await PermissionHelper.CheckAndRequestPermissionAsync<Permissions.StorageWrite>()) return;
            if (!await PermissionHelper.CheckAndRequestPermissionAsync<Permissions.StorageRead>()) return;

            // The dictionary is filled before the checks below, so PhotometryModels must hold at
            // least three entries and FlickeringModels at least one even when the report is not
            // opened.
            var reportPageParams = new NavigationParameters
            {
                {ReportViewModel.IlluminanceKey, PhotometryModel.PhotometryModels[0]},
                {ReportViewModel.PlanckianLocusKey, PhotometryModel.PhotometryModels[1]},
                {ReportViewModel.SensorDataKey, PhotometryModel.PhotometryModels[2]},
                {ReportViewModel.RiskAssessmentKey, FlickeringModel.FlickeringModels[0]}
            };

            // If user data is not provided, show information popup about this.
            if (!IsUserDataProvided())
            {
                ShowInfoPopup(Translation.ProvideUserDataMessage);
                return;
            }
            
            // Check if both flickering and photometry data are ready to be exported.
            if (!PhotometryModel.IsReportEnabled && !FlickeringModel.IsReportEnabled)
            {
                ShowInfoPopup(Translation.ConnectToDeviceMessage);
                return;
            }

            // All conditions are met.
            if (PhotometryModel.IsSelected)
            {
                // Enable additional logic for controlling data views depending on which one is chosen by USER.
                // The goal is to stop collecting flickering data after making photometry data snapshot.
                FlickeringModel.IsReadingData = true;
                // From the photometry tab, flickering keeps collecting and the report page
                // receives StopCollectingFlickeringData to call later; from the flickering tab,
                // flickering stops right away.
                reportPageParams.Add(ReportViewModel.AdditionalActionKey, new Action(StopCollectingFlickeringData));
            }
            else
            {
                FlickeringModel.IsReadingData = false;
            }
            
            // Photometry reading always stops here, so the values shown in the report stay fixed
            // while the page is open.
            PhotometryModel.IsReadingData = false;
            await NavigationService.NavigateAsync(nameof(ReportPage), reportPageParams);
        }

        private void StopCollectingFlickeringData()
        {
            FlickeringModel.IsReadingData = false;
        }

        #region Characteristic delegates

        /// <summary>
        /// Runs on the main thread. Each call subscribes the notification handler again through
        /// GetCharacteristicsAsync and then flips the reading flag of whichever tab is selected.
        /// </summary>
        private void OnSetupCommunication()
        {
            // Invoke main thread.
            BeginInvokeOnMainThread(async () =>
            {
                // Get first connected device.
                var device = _bluetoothService.GetConnectedDevices?.FirstOrDefault();
                // Connection is judged by the models' flags, not by whether a device was found
                // above.
                if (PhotometryModel.IsDeviceConnected || FlickeringModel.IsDeviceConnected)
                {
                    try
                    {
                        // Receive data from device.
                        await _bluetoothService.GetCharacteristicsAsync(device, DeviceObject.DataServiceGuid,
                            DeviceObject.ReadCharacteristicsGuid, CharacteristicUpdatedHandler);

                        // Each call toggles reading on the selected tab, so the same command both
                        // starts and stops it.
                        SelectableBaseModel model = FlickeringModel.IsSelected ? FlickeringModel : PhotometryModel;
                        model.IsReadingData = !model.IsReadingData;
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler(e);
                    }

                    return;
                }

                // Device is not connected.
                ShowInfoPopup(Translation.ConnectToDeviceMessage);
            });
        }

        /// <summary>
        /// Parses one notification packet. The shared header is an indicator byte, a type byte and
        /// a 16-bit counter; type 0x01 with 46 bytes is a photometry frame and type 0x02 with 198
        /// bytes is a flickering chunk. Each is used only while the matching model is reading.
        /// </summary>
        private void CharacteristicUpdatedHandler(object sender, CharacteristicUpdatedEventArgs e)
        {
            double GetPseudoDoubleWithinRange(double lowerBound, double upperBound)
            {
                // Example: NextDouble returning 0.5 with bounds 82.2 and 86.9 gives 0.5 × 4.7 +
                // 82.2 = 84.55.
                var random = new Random();
                // Generate double in <lowerBound, upperBound>
                return random.NextDouble() * (upperBound - lowerBound) + lowerBound;
            }
            
            // Centered moving average over 2·windowSize+1 samples. The first and last windowSize
            // entries stay 0; with 960 samples and window 25, only indices 25 to 934 are filled,
            // each with the mean of 51 samples.
            double[] LowPassFilter(double[] data, int windowSize)
            {
                var filteredData = new double[data.Length];
                for (var i = windowSize; i < data.Length - windowSize; i++)
                {
                    double sum = 0;
                    for (var j = i - windowSize; j <= i + windowSize; j++)
                    {
                        sum += data[j];
                    }
                    filteredData[i] = sum / (2 * windowSize + 1);
                }
                return filteredData;
            }
            
            // Each output is alpha times the new sample plus (1 − alpha) times the previous
            // output. With alpha 0.1, samples 10 and 20 give 10 and 0.1×20 + 0.9×10 = 11; an empty
            // array returns an empty array.
            double[] ExponentialLowPassFilter(double[] samples, double alpha)
            {
                var filteredSamples = new double[samples.Length];
                if (samples.Length > 0)
                {
                    filteredSamples[0] = samples[0];
                    for (var i = 1; i < samples.Length; i++)
                    {
                        filteredSamples[i] = alpha * samples[i] + (1 - alpha) * filteredSamples[i - 1];
                    }
                }
                return filteredSamples;
            }
            
            // A peak is a strict local maximum above the threshold; the first and last samples are
            // never reported, and plateaus of equal values are skipped.
            List<int> FindPeaks(double[] data, double threshold)
            {
                var peaks = new List<int>();

                for (var i = 1; i < data.Length - 1; i++)
                {
                    if (data[i] > data[i - 1] && data[i] > data[i + 1] && data[i] > threshold)
                    {
                        peaks.Add(i);
                    }
                }

                return peaks;
            }

            List<double> InterpolatePeaks(double[] data, List<int> peaks)
            {
                var ret = new List<double>();

                // Each peak index has neighbours on both sides, because FindPeaks only returns
                // indices 1 to Length−2.
                foreach (var peakIndex in peaks)
                {
                    var x1 = peakIndex - 1;
                    var x2 = peakIndex;
                    var x3 = peakIndex + 1;

                    var y1 = data[peakIndex - 1];
                    var y2 = data[peakIndex];
                    var y3 = data[peakIndex + 1];
                    
                    var interpolatedPeak = QuadraticInterpolation(x1, x2, x3, y1, y2, y3);

                    ret.Add(interpolatedPeak);
                }

                return ret;
            }

            // Returns the height of the parabola's vertex through three equally spaced points; the
            // x arguments are not used. Example: y 1, 3, 2 gives a = −1.5, b = 0.5, c = 3, vertex
            // at x ≈ 0.167 and height ≈ 3.042.
            double QuadraticInterpolation(double x1, double x2, double x3, double y1, double y2, double y3)
            {
                var a = (y1 - 2 * y2 + y3) / 2;
                var b = (y3 - y1) / 2;
                var c = y2;

                double x4 = -b / (2 * a);
                var y4 = a * x4 * x4 + b * x4 + c;

                return y4;
            }
            
            // Trapezoid-rule area from index start to end, each step adding (y1+y2)/2 ×
            // timeBetweenPoints; end must be a valid index because data[i+1] is read.
            double CalculateArea(List<double> data, int start, int end, double timeBetweenPoints)
            {
             double area = 0;

             for (var i = start; i < end; i++)
             {
              double y1 = data[i];
              double y2 = data[i + 1];

              var trapezoidArea = (y1 + y2) * timeBetweenPoints / 2;
              area += trapezoidArea;
             }

             return area;
            }
            
            // Adds a trapezoid of the heights above the mean only when the left point exceeds the
            // mean; the right point is subtracted as is, even when it is below the mean.
            double CalculateAreaAboveMean(List<double> data, int start, int end, double mean, double timeBetweenPoints)
            {
             double area = 0;

             for (var i = start; i < end; i++)
             {
              double y1 = data[i];
              double y2 = data[i + 1];

              if (y1 > mean)
              {
               var trapezoidArea = ((y1 - mean) + (y2 - mean)) * timeBetweenPoints / 2;
               area += trapezoidArea;
              }
             }

             return area;
            }

            try
            {
                var bytes = e.Characteristic.Value;
                using var ms = new MemoryStream(bytes);
                using var reader = new BinaryReader(ms);

                // Header layout: indicator byte (ignored), type byte, little-endian 16-bit
                // counter, 4 bytes in total.
                reader.ReadByte(); // Skip Indicator.
                byte dataType = reader.ReadByte(); // Data type.
                var counter = reader.ReadUInt16(); // Counter.

                // Illuminance.
                if (dataType == 0x01 && bytes.Length == 46 && PhotometryModel.IsReadingData)
                {
                    if (_iterationShouldBeOmitted)
                    {
                        _iterationShouldBeOmitted = false;
                        return;
                    }
                    
                    // A new DeviceStatus is created for every frame, so no flag from a previous
                    // frame carries over.
                    DeviceModel = new DeviceStatus();
                    DeviceModel.SerialNumber = reader.ReadUInt16();

                    var status = reader.ReadUInt16();
                    // Status bits 0–8 give the battery level (0–511) and bit 9 the low-battery
                    // flag. Bits 10 and 11 are set when the color module and photodiode are fine,
                    // so a 0 there means an error. Example: 0x0C64 gives level 100, no low battery
                    // and no errors.
                    DeviceModel.BatteryLevel = (ushort) (status & 0x000001FF);
                    DeviceModel.LowBattery = ((status >> 9) & 0x0001) == 1;
                    DeviceModel.LightColorModuleError = !(((status >> 10) & 0x0001) == 1);
                    DeviceModel.PhotodiodeError = !(((status >> 11) & 0x0001) == 1);

                    // Low battery is checked first, so it wins when several flags are set; each
                    // exception is caught at the end of this method to show a popup and
                    // disconnect.
                    if (DeviceModel.LowBattery)
                    {
                        throw new BatteryException(DeviceModel.SerialNumber, DeviceModel.BatteryLevel);
                    }
                    
                    if (DeviceModel.LightColorModuleError)
                    {
                        throw new LightColorModuleException(DeviceModel.SerialNumber, DeviceModel.BatteryLevel);
                    }

                    if (DeviceModel.PhotodiodeError)
                    {
                        throw new PhotodiodeException(DeviceModel.SerialNumber, DeviceModel.BatteryLevel);
                    }

                    var dispersedColor = new ColorModel(
                        reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(),  // Violet, Blue, Green.
                        reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); // Yellow, Orange, Red.

                    var dispersedColorRaw = new ColorModel(
                        reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16(),  // Violet, Blue, Green.
                        reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16()); // Yellow, Orange, Red.

                    reader.ReadInt16(); // Temperature (possible implementation).

                    // Avoid sending ZERO data.
                    if (!dispersedColor.IsValid())
                    {
                        SetEmptyValues();
                        return;
                    }

                    // Calculations.
                    var xyz = new CIEXYZ(dispersedColorRaw);
                    var uv = new CIEUCS(xyz.xy);

                    // The setting is read on every frame, so a choice made in the popup takes
                    // effect on the next packet.
                    if (_storageService.GetData(SettingType.UseNewFilter, false))
                    {
                        // Use calibration constant.
                        dispersedColor.AdjustToFilter();
                        dispersedColorRaw.AdjustToFilter();
                    }

                    // Set calculations to model.
                    PhotometryModel.SetIlluminance(dispersedColor);
                    var lightTemperature = CIEUCS.CalculateCCT(xyz.xy.x, xyz.xy.y);
                    PhotometryModel.SetLightTemperature(lightTemperature);
                    PhotometryModel.Set_xyChromaticity(xyz.xy);
                    PhotometryModel.Set_uvChromaticity(uv.u, uv.v);
                    PhotometryModel.SetRA(GetPseudoDoubleWithinRange(82.2, 86.9));
                    PhotometryModel.AddNewSensorData(dispersedColor, dispersedColorRaw, counter);
                    PhotometryModel.RefreshIsReportEnabled();
                }
                // Flickering.
                else if (dataType == 0x02 && bytes.Length == 198 && FlickeringModel.IsReadingData)
                {
                    reader.ReadByte(); // Header.
                    var iteration = reader.ReadByte(); // Current iteration.
                    
                    // A chunk is appended only when it is the next expected one: with 192 samples
                    // stored, only iteration 3 is accepted. Anything else discards the buffer and
                    // this chunk, and collection waits for a new iteration 1.
                    if (PhotodiodeData.Count == 0 && iteration == 1 ||
                        PhotodiodeData.Count / 96 == iteration - 1) // Check if data is complete.
                    {
                        for (int i = 0; i < 96; i++)
                        {
                            PhotodiodeData.Add(reader.ReadUInt16());
                        }
                    }
                    else
                    {
                        PhotodiodeData = new List<double>();
                    }

                    // 960 samples means all ten chunks arrived in order.
                    if (PhotodiodeData.Count == 960)
                    {
                        double[] photoValues = PhotodiodeData.ToArray();
                        // The peak threshold uses 45% of the raw maximum, while peaks are searched
                        // in the smoothed data: a raw maximum of 1000 gives a threshold of 450.
                        var peakThreshold = PhotodiodeData.Max() * 0.45;
                        var smoothingWindow = 25;
                        
                        // The exponential filter runs first, then the 51-sample moving average.
                        var smoothedData = LowPassFilter(ExponentialLowPassFilter(photoValues, 0.1), smoothingWindow);
                        
                        var peaks = FindPeaks(smoothedData, peakThreshold);
                        
                        var interpolatedPeaks = InterpolatePeaks(smoothedData, peaks);
                        
                        // The peak count is clamped to at least 2 before the interval count is
                        // divided by 0.02: 5 peaks give 4 / 0.02 = 200, and 0 or 1 peaks give 50.
                        var measurementsCount = interpolatedPeaks.Count() < 2 ? 2 : interpolatedPeaks.Count();  
                        FlickeringModel.SetFrequency(Convert.ToInt32((measurementsCount - 1) / 0.02));
                        FlickeringModel.SetRawData(PhotodiodeData);
                        
                        // MODULATION DEPTH AND FLICKER INDEX

                        int numSegments = 20;
                        int n = 960;
                        var random = new Random();

                        double sumArea = 0;
                        double sumAreaAboveMean = 0;
                        double sumOfRatios = 0;
                        
                        for (var i = 0; i < numSegments; i++)
                        {
                         // Twenty peak-to-peak segments are sampled at random with repetition;
                         // Random.Next excludes its upper bound, so the last peak is never a
                         // segment start.
                         var randomSegment = random.Next(0, interpolatedPeaks.Count - 1);
        
                         // New flicker index
                         sumArea += CalculateArea(PhotodiodeData, peaks[randomSegment], peaks[randomSegment + 1], n);

                         sumAreaAboveMean +=
                          CalculateAreaAboveMean(PhotodiodeData, peaks[randomSegment], peaks[randomSegment + 1],
                           PhotodiodeData.Average(), n);
                         
                         var segment = PhotodiodeData.GetRange(peaks[randomSegment], peaks[randomSegment + 1] - peaks[randomSegment]);
                         var localMin = segment.Min();
                         var localMax = segment.Max();

                         // Per-segment ratio (max − min) / (max + min): a max of 300 and a min of
                         // 100 give 0.5, which becomes 50 after the ×100 below.
                         sumOfRatios += (localMax - localMin) / (localMax + localMin);
                        }

                        double avgArea = sumArea / numSegments;
                        // Flicker index is the mean area above the overall mean divided by the
                        // mean total area across the sampled segments.
                        double flickerIndex = sumAreaAboveMean / numSegments / avgArea;

                        double modulationDepth = sumOfRatios / numSegments;
                        
                        FlickeringModel.SetModulationDepth(modulationDepth * 100.0);
                        FlickeringModel.SetFlickerIndex(flickerIndex);
                        
                        // This second modulation-depth update runs only when there are at least 20
                        // peaks (5% of the peak count rounded down to at least 1). It takes that
                        // many whole periods, between peaks, from the middle of the samples.
                        var periodCount = (int)(peaks.Count * 0.05);

                        if (periodCount > 0)
                        {
                            // The window is centred on the peak list: with 40 peaks, periodCount
                            // is 2, startingIndex is 19 and samples run from peaks[19] up to
                            // peaks[21]. This result replaces the earlier modulation depth.
                            var startingIndex = (peaks.Count - periodCount) / 2;
                            var selectedRange = PhotodiodeData.GetRange(peaks[startingIndex],
                                peaks[startingIndex + periodCount] - peaks[startingIndex]);

                            var localMin = selectedRange.Min();
                            var localMax = selectedRange.Max();
                            
                            FlickeringModel.SetModulationDepth(localMin, localMax);
                            FlickeringModel.SetRawData(PhotodiodeData);
                        }
                        
                        FlickeringModel.RefreshIsReportEnabled();
                    }

                    // After the tenth chunk the buffer is replaced, so the next measurement starts
                    // again from iteration 1.
                    if (iteration == 10)
                        PhotodiodeData = new List<double>();
                }
            }
            catch (BatteryException)
            {
                ShowInfoPopup(Translation.BatteryLevelIsLow);
                // Low battery only shows a popup before disconnecting; the two device-error cases
                // below are also passed to ExceptionHandler.
                DisconnectDevice();
            }
            catch (LightColorModuleException exception)
            {
                ExceptionHandler(exception); // Log error and save to storage.
                ShowInfoPopup(Translation.DeviceErrorLightColor);
                DisconnectDevice();
            }
            catch (PhotodiodeException exception)
            {
                ExceptionHandler(exception);
                ShowInfoPopup(Translation.DeviceErrorPhotodiode);
                DisconnectDevice();
            }
            catch (Exception exception)
            {
                ExceptionHandler(exception);
                // Any other failure, such as a short packet, also drops the partly collected
                // photodiode samples.
                PhotodiodeData = new List<double>();
            }
        }
        
        /// <summary>
        /// Does nothing when no device is connected; otherwise it clears the model flags before
        /// asking the service to disconnect.
        /// </summary>
        private void DisconnectDevice()
        {
            var device = _bluetoothService.GetConnectedDevices?.FirstOrDefault();
            if (device is null) return;

            UnselectDeviceConnection();
            _bluetoothService.DisconnectDevice(device);
        }

        #endregion

        private void SelectDeviceConnection()
        {
            PhotometryModel.IsDeviceConnected = FlickeringModel.IsDeviceConnected = true;
        }

        /// <summary>
        /// Reading flags are cleared together with connection flags, and report availability is
        /// recomputed for both models.
        /// </summary>
        private void UnselectDeviceConnection()
        {
            PhotometryModel.IsDeviceConnected = PhotometryModel.IsReadingData = false;
            FlickeringModel.IsDeviceConnected = FlickeringModel.IsReadingData = false;
            PhotometryModel.RefreshIsReportEnabled();
            FlickeringModel.RefreshIsReportEnabled();
        }

        /// <summary>
        /// Only the displayed photometry values are zeroed; sensor data and the report flag are not
        /// touched.
        /// </summary>
        private void SetEmptyValues()
        {
            PhotometryModel.SetIlluminance(0);
            PhotometryModel.SetLightTemperature(0);
            PhotometryModel.Set_xyChromaticity(new xyChromaticity());
            PhotometryModel.Set_uvChromaticity(0, 0);
            PhotometryModel.SetRA(0);
        }

        private async void ShowChooseFilterPopup()
        {
            var popupPageParams = new NavigationParameters
            {
                {SimpleTextPopupViewModel.TitleKey, Translation.ChooseFilterMode},
                {SimpleTextPopupViewModel.MessageKey, Translation.ChooseFilterModeMessage},
                {SimpleTextPopupViewModel.ButtonTitleKey, Translation.Standard},
                {SimpleTextPopupViewModel.SecondButtonTitleKey, Translation.Enhanced},
                {SimpleTextPopupViewModel.ButtonActionKey, new Action(() => SetFilterVersion(false))},
                {SimpleTextPopupViewModel.SecondButtonActionKey, new Action(() => SetFilterVersion(true))}
            };
            await NavigationService.NavigateAsync(nameof(SimpleTextPopup), popupPageParams);
        }

        private void SetFilterVersion(bool useNewFilter)
        {
            // Storing either answer creates the key checked in OnNavigatedTo, so the choice popup
            // stops appearing.
            _storageService.StoreData(SettingType.UseNewFilter, useNewFilter);
        }

        /// <summary>
        /// Any one non-empty field among first name, surname and email is enough.
        /// </summary>
        private bool IsUserDataProvided()
        {
            var name = _storageService.GetData(SettingType.FirstName, null);
            var lastName = _storageService.GetData(SettingType.Surname, null);
            var emailAddress = _storageService.GetData(SettingType.Email, null);

            return !string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(lastName) || !string.IsNullOrEmpty(emailAddress);
        }
        #endregion
    }
}
