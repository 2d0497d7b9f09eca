/*
 * Loads the user's contact fields and two switch settings from the storage service once, in the
 * constructor, and keeps a copy of each as loaded. The page edits the bound properties. Accept
 * checks first name, surname and e-mail, stores all six values, sends the contact fields to
 * analytics and goes back. Back compares current values with the loaded copies and either leaves
 * at once or opens a confirmation popup whose button runs GoBack. ReportViewModel later reads the
 * same stored keys, so saved values shape the reports that follow.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using Luxmeter.Services;
using Luxmeter.Views;
using Prism.Commands;
using Prism.Navigation;
using Translation = Luxmeter.Translations.Translation;
using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;

namespace Luxmeter.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        readonly IStorageService _storageService;

        /// <summary>
        /// These are written only in InitializeData and never refreshed, so for the page's whole
        /// life they hold what storage had when the view model was created.
        /// </summary>
        string _initialFirstName;
        string _initialSurnameName;
        string _initialEmailAddress;
        string _initialPhoneNumber;
        bool _initialSendReportAutomatically;
        bool _initialUseNewFilter;

        string _firstName;
        public string FirstName
        {
            get => _firstName;
            set => SetProperty(ref _firstName, value);
        }

        string _surnameName;
        public string SurnameName
        {
            get => _surnameName;
            set => SetProperty(ref _surnameName, value);
        }

        string _emailAddress;
        public string EmailAddress
        {
            get => _emailAddress;
            set => SetProperty(ref _emailAddress, value);
        }

        string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        bool _sendReportAutomatically;
        public bool SendReportAutomatically
        {
            get => _sendReportAutomatically;
            set => SetProperty(ref _sendReportAutomatically, value);
        }

        bool _useNewFilter;
        public bool UseNewFilter
        {
            get => _useNewFilter;
            set => SetProperty(ref _useNewFilter, value);
        }



        /// <summary>
        /// The error flags are set only in ValidateData, so they appear after an Accept tap and
        /// stay set while the user edits, until the next Accept.
        /// </summary>
        bool _firstNameHasError;
        public bool FirstNameHasError
        {
            get => _firstNameHasError;
            set => SetProperty(ref _firstNameHasError, value);
        }

        bool _surnameNameHasError;
        public bool SurnameNameHasError
        {
            get => _surnameNameHasError;
            set => SetProperty(ref _surnameNameHasError, value);
        }

        bool _emailAddressHasError;
        public bool EmailAddressHasError
        {
            get => _emailAddressHasError;
            set => SetProperty(ref _emailAddressHasError, value);
        }

        /// <summary>
        /// A new command is built on each read; each one only calls its handler, so no state is
        /// lost between reads.
        /// </summary>
        public DelegateCommand AcceptCommand => new DelegateCommand(OnAccept);
        public DelegateCommand PrivacyPolicyCommand => new DelegateCommand(OnPrivacyPolicy);
        public DelegateCommand SensorDataCommand => new DelegateCommand(OnSensorData);
        public DelegateCommand SensorManualCommand => new DelegateCommand(OnSensorManual);

        /// <summary>
        /// Leaving with unsaved edits asks for confirmation first; GoBack is run only after the
        /// user picks "Leave" in the popup.
        /// </summary>
        protected override void OnBack()
        {
            if (HasDataChanged())
            {
                ConfirmGoBack();
            }
            else
            {
                GoBack();
            }
        }

        /// <summary>
        /// Loading here, rather than in Initialize, means the stored values are read once, when the
        /// view model is built.
        /// </summary>
        public SettingsViewModel(INavigationService navigationService, IStorageService storageService)
            : base(navigationService)
        {
            _storageService = storageService;
            InitializeData();
        }

        void OnAccept()
        {
            // On invalid input nothing is stored, no click is felt and the page stays open with
            // its error flags showing.
            if (ValidateData())
            {
                HapticFeedback.Perform(HapticFeedbackType.Click);
                SaveData();
                GoBack();
            }
        }

        async void OnPrivacyPolicy()
        {
            try
            {
                // A failure to open the browser goes only to ExceptionHandler; unlike OnSend in
                // ReportViewModel, no popup tells the user.
                await Browser.OpenAsync("https://privacy-policy.example/privacy", new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.SystemPreferred,
                    TitleMode = BrowserTitleMode.Hide,
                });
            }
            catch (Exception e)
            {
                ExceptionHandler(e);
            }
        }

        async void OnSensorData()
        {
            await NavigationService.NavigateAsync(nameof(DeviceDetailsPage));
        }

        async void OnSensorManual()
        {
            await NavigationService.NavigateAsync(nameof(ManualPage));
        }

        /// <summary>
        /// Only null or empty fails, so a name made only of spaces passes; the surname check below
        /// works the same way.
        /// </summary>
        bool ValidateFirstName()
        {
            return !string.IsNullOrEmpty(FirstName);
        }

        bool ValidateData()
        {
            bool ValidateSurname()
            {
                return !string.IsNullOrEmpty(SurnameName);
            }

            bool ValidateEmailAddress()
            {
                // An empty address is turned down here, before MailAddress is built.
                if (string.IsNullOrEmpty(EmailAddress))
                {
                    return false;
                }

                try
                {
                    MailAddress address = new MailAddress(EmailAddress);
                    // MailAddress accepts forms such as a display name with the address in angle
                    // brackets. Requiring the parsed address to equal the whole input rejects
                    // those and keeps only a bare address.
                    return address.Address == EmailAddress;
                }
                catch
                {
                    // Any parse error counts as invalid, for example text with no "@" sign.
                    return false;
                }
            }


            // All three checks always run, with no early exit, so every invalid field shows its
            // error flag at once.
            FirstNameHasError = !ValidateFirstName();
            SurnameNameHasError = !ValidateSurname();
            EmailAddressHasError = !ValidateEmailAddress();

            return !FirstNameHasError && !SurnameNameHasError && !EmailAddressHasError;
        }



        void InitializeData()
        {
            // Fields are set directly rather than through the properties, so no change events fire
            // while loading. Each initial value is kept for HasDataChanged.
            _initialFirstName = _firstName = _storageService.GetData(SettingType.FirstName);
            _initialSurnameName = _surnameName = _storageService.GetData(SettingType.Surname);
            _initialEmailAddress = _emailAddress = _storageService.GetData(SettingType.Email);
            _initialPhoneNumber = _phoneNumber = _storageService.GetData(SettingType.PhoneNumber);
            // The two switches fall back to false when nothing is stored. ReportViewModel reads
            // the same SendReportAutomatically key to decide whether to send a report on its own.
            _initialSendReportAutomatically = _sendReportAutomatically = _storageService.GetData(SettingType.SendReportAutomatically, false);
            _initialUseNewFilter = _useNewFilter = _storageService.GetData(SettingType.UseNewFilter, false);
        }

        /// <summary>
        /// Stored values are exactly what HasDataChanged compares against; the initial copies are
        /// not refreshed here, because GoBack follows straight after.
        /// </summary>
        void SaveData()
        {
            // The phone number is stored with no check and may be empty.
            _storageService.StoreData(SettingType.FirstName, _firstName);
            _storageService.StoreData(SettingType.Surname, _surnameName);
            // ReportViewModel reads Email as the recipient and turns its send option off when the
            // value is empty, so what is saved here decides whether reports can be sent.
            _storageService.StoreData(SettingType.Email, _emailAddress);
            _storageService.StoreData(SettingType.PhoneNumber, _phoneNumber);
            _storageService.StoreData(SettingType.SendReportAutomatically, _sendReportAutomatically);
            _storageService.StoreData(SettingType.UseNewFilter, _useNewFilter);

            RegisterData();
        }

        bool HasDataChanged()
        {
            // Plain comparison: a field set to empty after being null counts as changed, and it
            // prompts for confirmation on back.
            return _initialFirstName != _firstName ||
                   _initialSurnameName != _surnameName ||
                   _initialEmailAddress != _emailAddress ||
                   _initialPhoneNumber != _phoneNumber ||
                   _initialSendReportAutomatically != _sendReportAutomatically ||
                   _initialUseNewFilter != _useNewFilter;
        }

        async void ConfirmGoBack()
        {
            var parameters = new NavigationParameters
            {
                { SimpleTextPopupViewModel.TitleKey, Translation.BackWithoutSave},
                { SimpleTextPopupViewModel.ButtonTitleKey, Translation.Leave },
                { SimpleTextPopupViewModel.ButtonActionKey, new Action(GoBack) }
            };

            // Only one button is passed, so the popup's own close or a tap outside it runs no
            // action and leaves the user here with the edits still held.
            await NavigationService.NavigateAsync(nameof(Views.SimpleTextPopup), parameters);
        }

        void GoBack()
        {
            // Goes straight to the base back handling and skips the change check in the override;
            // it runs both after a save and after the user confirms leaving.
            base.OnBack();
        }

        /// <summary>
        /// Sends the contact fields to App Center Analytics under the enum names as keys. The two
        /// switch settings are not included.
        /// </summary>
        void RegisterData()
        {
            var data = new Dictionary<string, string>()
            {
                { Enum.GetName(typeof(SettingType), SettingType.FirstName), _firstName },
                { Enum.GetName(typeof(SettingType), SettingType.Surname), _surnameName },
                { Enum.GetName(typeof(SettingType), SettingType.Email), _emailAddress },
                { Enum.GetName(typeof(SettingType), SettingType.PhoneNumber), _phoneNumber },
            };

            // Values are sent as held in the fields, so a field that was never filled in goes out
            // null or empty.
            Analytics.TrackEvent("UserDataHasChanged", data);
        }
    }
}
