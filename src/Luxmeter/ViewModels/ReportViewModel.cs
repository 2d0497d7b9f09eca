/*
 * Backs the report screen. Initialize takes the measurement models, sensor samples and an optional
 * callback from navigation parameters, stamps the report time and loads the user's contact details
 * and auto-send flag from storage. It then picks free file names in the documents folder and
 * writes the samples there as JSON. OnSend composes an email to the stored address with the report
 * path attached, plus the JSON file when samples were passed. Initialize must run before sending,
 * because it sets every path and address that OnSend reads. Failures while composing are shown in
 * a text popup instead of being thrown.
 */
using Luxmeter.Models;
using Luxmeter.Services;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;
using Xamarin.Essentials;
using Luxmeter.Views;
using Luxmeter.Translations;

namespace Luxmeter.ViewModels
{
    public class ReportViewModel : BaseViewModel
    {
        /// <summary>
        /// Navigation parameter keys the caller uses to pass each item into Initialize; a missing
        /// key leaves the matching member as it was.
        /// </summary>
        public const string IlluminanceKey = "IlluminanceKey";
        public const string PlanckianLocusKey = "PlanckianLocusKey";
        public const string RiskAssessmentKey = "RiskAssessmentKey";
        public const string SensorDataKey = "SensorDataKey";
        public const string AdditionalActionKey = "AdditionalActionKey";

        /// <summary>
        /// Each format string's single item receives the date plus the optional " (n)" suffix
        /// chosen in PrepareFileName.
        /// </summary>
        const string REPORT_FILE_NAME = "Luxmeter report {0}";
        const string SENSOR_DATA_FILE_NAME = "Sensor data {0}";


        readonly IStorageService _storageService;

        bool _sendReportAutomatically;
        /// <summary>
        /// Suffix counter shared by both name searches in PrepareFileName and never reset, so the
        /// sensor data search starts from the number where the report search stopped.
        /// </summary>
        int _count = 0;

        internal Action AdditionalAction;

        public string FilePath { get; private set; }
        public string SensorDataFilePath { get; private set; }
        /// <summary>
        /// True only once PrepareFileName has set a path and storage returned a non-empty email
        /// address.
        /// </summary>
        public bool IsSendingAvailable => !string.IsNullOrEmpty(FilePath) && !string.IsNullOrEmpty(EmailAddress);

        public string AppName => AppInfo.Name;
        public string FirstName { get; private set; }
        public string SurnameName { get; private set; }
        public string EmailAddress { get; private set; }
        public string PhoneNumber { get; private set; }


        public IlluminanceModel Illuminance { get; private set; }
        public PlanckianLocusModel PlanckianLocus { get; private set; }
        public RiskAssessmentModel RiskAssessment { get; private set; }
        public ObservableCollection<SensorDataModel> SensorDataList { get; private set; }


        string _fileName;
        public string FileName
        {
            get => _fileName;
            set => SetProperty(ref _fileName, value);
        }

        string _sensorDataFileName;
        public string SensorDataFileName
        {
            get => _sensorDataFileName;
            set => SetProperty(ref _sensorDataFileName, value);
        }


        DateTime _reportTime;
        public DateTime ReportTime
        {
            get => _reportTime;
            set => SetProperty(ref _reportTime, value);
        }

        /// <summary>
        /// Each read builds a new command bound to OnSend.
        /// </summary>
        public DelegateCommand SendCommand => new DelegateCommand(OnSend);

        readonly string _emailTitle = Translation.ReportEmailTitle;
        readonly string _emailBody = Translation.ReportEmailBody;

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            if (parameters.TryGetValue(IlluminanceKey, out IlluminanceModel illuminance))
            {
                Illuminance = illuminance;
            }

            if (parameters.TryGetValue(PlanckianLocusKey, out PlanckianLocusModel planckian))
            {
                PlanckianLocus = planckian;
            }

            if (parameters.TryGetValue(RiskAssessmentKey, out RiskAssessmentModel riskAssessment))
            {
                RiskAssessment = riskAssessment;
            }

            if (parameters.TryGetValue(SensorDataKey, out SensorDataListModel sensorData))
            {
                SensorDataList = sensorData.SensorDataList;
            }

            if (parameters.TryGetValue(AdditionalActionKey, out Action action))
            {
                AdditionalAction = action;
            }

            // Must come before PrepareFileName, which takes the date for the file names from
            // ReportTime.
            ReportTime = DateTime.Now;

            RaisePropertyChanged(nameof(Illuminance));
            RaisePropertyChanged(nameof(PlanckianLocus));
            RaisePropertyChanged(nameof(RiskAssessment));

            // Order matters: PrepareFileName sets SensorDataFileName, which PrepareSensorDataFile
            // then writes to, and both depend on SensorDataList being set above.
            InitializeUserData();
            PrepareFileName();
            PrepareSensorDataFile();
        }

        public ReportViewModel(INavigationService navigationService, IStorageService storageService)
           : base(navigationService)
        {
            _storageService = storageService;
        }

        /// <summary>
        /// Sends only when the flag read in InitializeUserData is set; before Initialize runs, the
        /// flag is false and nothing happens.
        /// </summary>
        internal void TryToSendReportAutomatically()
        {
            if (_sendReportAutomatically)
            {
                OnSend();
            }
        }

        /// <summary>
        /// Re-announces RiskAssessment so that bindings read it again, then runs the callback
        /// passed under AdditionalActionKey, if there is one.
        /// </summary>
        internal void RefreshFlickeringModel()
        {
            RaisePropertyChanged(nameof(RiskAssessment));
            AdditionalAction?.Invoke();
        }

        void InitializeUserData()
        {
            FirstName = _storageService.GetData(SettingType.FirstName);
            SurnameName = _storageService.GetData(SettingType.Surname);
            EmailAddress = _storageService.GetData(SettingType.Email);
            PhoneNumber = _storageService.GetData(SettingType.PhoneNumber);
            // Reads false when storage holds no value for this setting.
            _sendReportAutomatically = _storageService.GetData(SettingType.SendReportAutomatically, false);

            RaisePropertyChanged(nameof(FirstName));
            RaisePropertyChanged(nameof(SurnameName));
            RaisePropertyChanged(nameof(EmailAddress));
            RaisePropertyChanged(nameof(PhoneNumber));
        }

        void PrepareFileName()
        {
            // Tries the plain name first, then " (1)", " (2)" and so on until no file exists at
            // that path. For example, if "Luxmeter report <date>.pdf" and "... (1).pdf" both
            // exist, _count ends at 2 and FileName becomes "Luxmeter report <date> (2)". Only the
            // path is chosen here; no PDF is written.
            var date = ReportTime.ToString("MM-dd-yyyy");

            while (true)
            {
                var name = string.Format(REPORT_FILE_NAME, date + (_count == 0 ? "" : string.Format(" ({0})", _count)));
                FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name + ".pdf");

                if (!File.Exists(FilePath))
                {
                    FileName = name;
                    break;
                }

                _count++;
            }


            // Continuing the example, the first sensor data name tried is "Sensor data <date>
            // (2)". SensorDataFileName receives the full path, which PrepareSensorDataFile and
            // OnSend use as it is.
            if (SensorDataList != null)
            {
                while (true)
                {
                    var name = string.Format(SENSOR_DATA_FILE_NAME, date + (_count == 0 ? "" : string.Format(" ({0})", _count)));
                    SensorDataFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), name + ".json");

                    if (!File.Exists(SensorDataFilePath))
                    {
                        SensorDataFileName = SensorDataFilePath;
                        break;
                    }

                    _count++;
                }
            }
        }

        void PrepareSensorDataFile()
        {
            // Skipped when no samples were passed. Otherwise the JSON goes to the path
            // PrepareFileName found free.
            if (SensorDataList != null)
            {
                var json = JsonSerializer.Serialize(SensorDataList);

                if (!string.IsNullOrEmpty(json))
                {
                    File.WriteAllText(SensorDataFileName, json);
                }
            }
        }

        /// <summary>
        /// Declared async void, so exceptions cannot reach a caller and are handled here; the
        /// FeatureNotSupportedException clause must stay before the general one.
        /// </summary>
        async void OnSend()
        {
            try
            {
                // string.Format fills the body's format items with the first name, then the
                // surname.
                var message = new EmailMessage
                {
                    Subject = _emailTitle,
                    Body = string.Format(_emailBody, FirstName, SurnameName),
                    To = new List<string> { EmailAddress },
                };

                message.Attachments.Add(new EmailAttachment(FilePath));

                if (SensorDataList != null)
                {
                    message.Attachments.Add(new EmailAttachment(SensorDataFileName));
                }

                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException e)
            {
                ShowInfoPopup(Translation.DeviceIsNotSupportingEmails);
                ExceptionHandler(e);
            }
            catch (Exception e)
            {
                ShowInfoPopup(Translation.EmailSendingError);
                ExceptionHandler(e);
            }
        }

        /// <summary>
        /// Shows the message as the popup title, with one button labelled buttonTitle, or with the
        /// localized Ok text when buttonTitle is null.
        /// </summary>
        async void ShowInfoPopup(string message, string buttonTitle = null)
        {
            var parameters = new NavigationParameters
            {
                { SimpleTextPopupViewModel.TitleKey, message},
                { SimpleTextPopupViewModel.ButtonTitleKey,  buttonTitle ?? Translation.Ok },
            };

            await NavigationService.NavigateAsync(nameof(SimpleTextPopup), parameters);
        }
    }
}
