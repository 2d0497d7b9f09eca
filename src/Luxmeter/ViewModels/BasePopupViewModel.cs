/*
 * Base view model for popup pages: it holds a bindable title, message and two closing flags, and
 * closes popups through the injected IPopupNavigation stack. Turning CanClose off also turns off
 * closing by a background tap. CloseCommand pops the top popup once, guarded by IsClosed, while
 * ClosePopup removes one given page.
 */
using System.Linq;
using System.Threading.Tasks;
using Prism.AppModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;

namespace Luxmeter.ViewModels
{
    public class BasePopupViewModel : BindableBase, INavigationAware, IInitialize, IInitializeAsync, IApplicationLifecycleAware
    {
        /// <summary>
        /// Parameter names under which popup settings can be passed as navigation parameters; each
        /// constant's value equals its own name.
        /// </summary>
        public const string TitleKey = nameof(TitleKey);
        public const string MessageKey = nameof(MessageKey);
        public const string CanCloseKey = nameof(CanCloseKey);
        public const string CanCloseByBackgroundKey = nameof(CanCloseByBackgroundKey);

        private string _title;
        private string _message;
        /// <summary>
        /// Both flags start as true, so a popup can be closed unless a caller turns this off.
        /// </summary>
        private bool _canClose = true;
        private bool _canCloseByBackground = true;

        public INavigationService NavigationService { get; private set; }
        public IPopupNavigation PopupNavigation { get; private set; }
        protected bool IsClosed { get; private set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public bool CanClose
        {
            get => _canClose;
            // Prism runs the callback only when the value actually changes. Setting false forces
            // CanCloseByBackground to false, but setting true again leaves it false.
            set => SetProperty(ref _canClose, value, () =>
            {
                if (!_canClose)
                {
                    CanCloseByBackground = false;
                }
            });
        }

        public bool CanCloseByBackground
        {
            get => _canCloseByBackground;
            set => SetProperty(ref _canCloseByBackground, value);
        }

        public DelegateCommand CloseCommand => new DelegateCommand(OnClose);

        public BasePopupViewModel(INavigationService navigationService, IPopupNavigation popupNavigation)
        {
            this.NavigationService = navigationService;
            this.PopupNavigation = popupNavigation;
        }

        private async void OnClose()
        {
            // Pops whichever popup is on top of the stack, not necessarily the one bound to this
            // view model, so a second tap while it closes would pop another popup.
            if (IsClosed) return;
            // IsClosed is never reset here, so this view model closes at most one popup through
            // the command.
            IsClosed = true;
            await PopupNavigation.PopAsync(animate: true);
        }

        internal async void ClosePopup(PopupPage page)
        {
            // Pages not on the popup stack are skipped, so calling this for a page that is already
            // removed does nothing.
            if (PopupNavigation.PopupStack.Contains(page))
            {
                await PopupNavigation.RemovePageAsync(page, animate: true);
            }
        }

        /// <summary>
        /// Empty navigation and lifecycle hooks that Prism calls; derived popup view models
        /// override only the ones they need.
        /// </summary>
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
    }
}
