/*
 * Base view model for full pages: it keeps the Prism navigation service, offers a back command and
 * helpers for the UI thread and the thread pool, and reports exceptions to App Center Crashes. Its
 * navigation and lifecycle hooks are empty virtual methods that Prism calls and subclasses
 * override.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Luxmeter.Services;
using Microsoft.AppCenter.Crashes;
using Prism;
using Prism.AppModel;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using INavigationService = Prism.Navigation.INavigationService;

namespace Luxmeter.ViewModels
{
    public class BaseViewModel : BindableBase, INavigationAware, IInitialize, IInitializeAsync, IApplicationLifecycleAware
    {
        public INavigationService NavigationService { get; set; }

        public DelegateCommand BackCommand => new DelegateCommand(OnBack);

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void Initialize(INavigationParameters parameters)
        {
        }

        public virtual Task InitializeAsync(INavigationParameters parameters)
        {
            return Task.CompletedTask;
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnSleep()
        {
        }

        public BaseViewModel(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        protected static void ExceptionHandler(Exception ex)
        {
            // Resolves the storage service from the app container and attaches the stored first
            // name, surname, email and phone number to the error report. If the resolve yields
            // null, every value is null.
            var storageService = PrismApplicationBase.Current.Container.Resolve<IStorageService>();

            var name = storageService?.GetData(SettingType.FirstName);
            var surname = storageService?.GetData(SettingType.Surname);
            var email = storageService?.GetData(SettingType.Email);
            var phone = storageService?.GetData(SettingType.PhoneNumber);

            // Keys are the enum member names; for example, SettingType.Email gives the key
            // "Email".
            var properties = new Dictionary<string, string>
            {
                {Enum.GetName(typeof(SettingType), SettingType.FirstName), name},
                {Enum.GetName(typeof(SettingType), SettingType.Surname), surname},
                {Enum.GetName(typeof(SettingType), SettingType.Email), email},
                {Enum.GetName(typeof(SettingType), SettingType.PhoneNumber), phone}
            };
            Crashes.TrackError(ex, properties);
        }

        protected virtual void OnBack()
        {
            // GoBackAsync is started on the main thread and is not awaited, so OnBack returns
            // before navigation finishes and the navigation result is dropped.
            BeginInvokeOnMainThread(() => { NavigationService.GoBackAsync(); });
        }

        protected void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }

        protected Task RunInAsync(Action action)
        {
            // Runs the action on a thread-pool thread, so any UI updates inside it have to go back
            // through BeginInvokeOnMainThread.
            return Task.Run(action);
        }

    }
}
