// Stand-in for Prism.Forms' navigation (not served here): parameters, the view-model callbacks, and a navigation
// service that builds pages with their view models and shows them as MainPage, popups or modal pages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Extensions;
using Prism.Ioc;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        int Count { get; }

        /// <summary>The first value under key, null when there is none.</summary>
        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        /// <summary>The first value under key, when there is one and it is a T.</summary>
        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : INavigationParameters
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        public int Count => _entries.Count;

        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        public bool ContainsKey(string key)
        {
            return _entries.Any(e => e.Key == key);
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            var index = _entries.FindIndex(e => e.Key == key);
            if (index >= 0 && _entries[index].Value is T typed)
            {
                value = typed;
                return true;
            }

            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface IInitializeAsync
    {
        Task InitializeAsync(INavigationParameters parameters);
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);

        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
    }

    internal sealed class NavigationResult : INavigationResult
    {
        public NavigationResult(Exception exception)
        {
            Exception = exception;
        }

        public bool Success => Exception == null;

        public Exception Exception { get; }
    }

    /// <summary>
    /// Navigation from one page (Page set: the page its view model belongs to) or from the application (Page null).
    /// Works on the main thread; a failure comes back as a failed result and one line on standard error.
    /// </summary>
    internal sealed class PageNavigationService : INavigationService
    {
        private readonly IContainerExtension _container;

        public PageNavigationService(IContainerExtension container)
        {
            _container = container;
        }

        public Page Page { get; set; }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        /// <summary>
        /// The name is looked up as one registered key, so "A/B" or "/A" is neither split nor taken
        /// as absolute; Prism.Forms parses the name as a URI and navigates each segment in turn.
        /// </summary>
        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters)
        {
            return RunOnMainThread(() => Navigate(name, parameters ?? new NavigationParameters()), $"NavigateAsync(\"{name}\")");
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            return RunOnMainThread(() => GoBack(parameters ?? new NavigationParameters()), "GoBackAsync()");
        }

        /// <summary>The top popup, else the top modal page, else MainPage.</summary>
        internal static Page GetShownPage(IContainerExtension container)
        {
            var popup = GetPopupNavigation(container)?.PopupStack.LastOrDefault();
            return popup ?? GetShownPageUnderPopups();
        }

        private static Page GetShownPageUnderPopups()
        {
            var mainPage = Application.Current?.MainPage;
            return mainPage?.Navigation.ModalStack.LastOrDefault() ?? mainPage;
        }

        /// <summary>The popup stack, when RegisterPopupNavigationService made navigation handle popups.</summary>
        private static IPopupNavigation GetPopupNavigation(IContainerExtension container)
        {
            return container.IsRegistered(typeof(IPopupNavigation)) ? (IPopupNavigation)container.Resolve(typeof(IPopupNavigation)) : null;
        }

        private static async Task<INavigationResult> RunOnMainThread(Func<Task> action, string what)
        {
            try
            {
                if (Device.IsInvokeRequired)
                {
                    await Device.InvokeOnMainThreadAsync(action);
                }
                else
                {
                    await action();
                }
                return new NavigationResult(null);
            }
            catch (Exception exception)
            {
                var cause = exception.GetBaseException();
                var message = cause.Message.Split('\n')[0].Trim();
                Console.Error.WriteLine($"Prism: {what} failed: {cause.GetType().Name}: {message}");
                return new NavigationResult(exception);
            }
        }

        private async Task Navigate(string name, INavigationParameters parameters)
        {
            var application = Application.Current ?? throw new InvalidOperationException("There is no application to navigate in.");
            if (string.IsNullOrEmpty(name) || !_container.IsRegistered(typeof(object), name))
            {
                throw new KeyNotFoundException($"No page is registered for navigation under the name '{name}'.");
            }

            var page = _container.Resolve(typeof(object), name) as Page
                ?? throw new InvalidOperationException($"'{name}' is not registered as a page.");
            if (_container.ViewModelTypes.TryGetValue(name, out var viewModelType))
            {
                var pageService = new PageNavigationService(_container) { Page = page };
                page.BindingContext = _container.Resolve(viewModelType, (typeof(INavigationService), (object)pageService));
            }

            page.InvokeOn<IInitialize>(target => target.Initialize(parameters));
            await page.InvokeOnAsync<IInitializeAsync>(target => target.InitializeAsync(parameters));

            var fromPage = GetShownPage(_container);
            var popupNavigation = GetPopupNavigation(_container);
            // Every page after the first is pushed as a modal page and never animated, even when
            // MainPage is a NavigationPage; Prism.Forms pushes onto that NavigationPage's stack,
            // animates by default and replaces MainPage for an absolute path, which here happens
            // only while MainPage is null.
            if (page is PopupPage popup && popupNavigation != null)
            {
                await popupNavigation.PushAsync(popup, false);
            }
            else if (application.MainPage == null)
            {
                application.MainPage = page;
                page.SendAppearing();
            }
            else
            {
                await application.MainPage.Navigation.PushModalAsync(page, false);
                page.SendAppearing();
            }

            fromPage?.InvokeOn<INavigationAware>(target => target.OnNavigatedFrom(parameters));
            page.InvokeOn<INavigationAware>(target => target.OnNavigatedTo(parameters));
        }

        private async Task GoBack(INavigationParameters parameters)
        {
            var application = Application.Current ?? throw new InvalidOperationException("There is no application to navigate in.");
            var page = Page ?? GetShownPage(_container);
            var popupNavigation = GetPopupNavigation(_container);
            var modalStack = application.MainPage?.Navigation.ModalStack ?? new List<Page>();

            // Only a popup on the stack or the top modal page can be closed here; Prism.Forms
            // would also pop a page off a NavigationPage's stack, which no branch here does.
            if (page is PopupPage popup && popupNavigation != null && popupNavigation.PopupStack.Contains(popup))
            {
                page.InvokeOn<INavigationAware>(target => target.OnNavigatedFrom(parameters));
                await popupNavigation.RemovePageAsync(popup, false);
            }
            else if (page != null && modalStack.LastOrDefault() == page)
            {
                page.InvokeOn<INavigationAware>(target => target.OnNavigatedFrom(parameters));
                await application.MainPage.Navigation.PopModalAsync(false);
                page.SendDisappearing();
            }
            else if (page != null && modalStack.Contains(page))
            {
                throw new InvalidOperationException($"{page.GetType().Name} is under another modal page.");
            }
            else
            {
                throw new InvalidOperationException(page == null || page == application.MainPage
                    ? "There is no page to go back from."
                    : $"{page.GetType().Name} is not shown.");
            }

            GetShownPageUnderPopups()?.InvokeOn<INavigationAware>(target => target.OnNavigatedTo(parameters));
        }
    }
}

namespace Prism.Extensions
{
    public static class PageExtensions
    {
        /// <summary>Runs action on the page and on its binding context, each of them that is a T.</summary>
        public static void InvokeOn<T>(this Page page, Action<T> action) where T : class
        {
            if (page is T view)
            {
                action(view);
            }
            if (page.BindingContext is T viewModel && !ReferenceEquals(viewModel, page))
            {
                action(viewModel);
            }
        }

        /// <summary>As InvokeOn, awaiting each call in turn.</summary>
        public static async Task InvokeOnAsync<T>(this Page page, Func<T, Task> action) where T : class
        {
            if (page is T view)
            {
                await action(view);
            }
            if (page.BindingContext is T viewModel && !ReferenceEquals(viewModel, page))
            {
                await action(viewModel);
            }
        }
    }
}
