/*
 * Sets up a popup from navigation parameters: its title, its message, labels and callbacks for up
 * to two buttons, and whether it may close by a background tap or at all. A tap on either button
 * first closes the popup through CloseCommand, waits 300 ms, and then runs that button's callback.
 * Any parameter left out keeps its default value.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Rg.Plugins.Popup.Contracts;

namespace Luxmeter.ViewModels
{
    public class SimpleTextPopupViewModel : BasePopupViewModel
    {
        public const string ButtonTitleKey = "ButtonTitleKey";
        public const string ButtonActionKey = "ButtonActionKey";
        public const string SecondButtonTitleKey = "SecondButtonTitleKey";
        public const string SecondButtonActionKey = "SecondButtonActionKey";

        /// <summary>
        /// Callbacks come from ButtonActionKey and SecondButtonActionKey. Either may stay null, and
        /// then its button only closes the popup.
        /// </summary>
        Action _buttonAction;
        Action _secondButtonAction;

        string _buttonTitle;
        public string ButtonTitle
        {
            get => _buttonTitle;
            set => SetProperty(ref _buttonTitle, value);
        }

        string _secondButtonTitle;
        public string SecondButtonTitle
        {
            get => _secondButtonTitle;
            set => SetProperty(ref _secondButtonTitle, value);
        }

        /// <summary>
        /// Each read creates a new command.
        /// </summary>
        public DelegateCommand ButtonCommand => new DelegateCommand(OnButtonClicked);
        public DelegateCommand SecondButtonCommand => new DelegateCommand(OnSecondButtonClicked);

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);

            // Every key is optional, and only the keys present change the matching property.
            if (parameters.TryGetValue(TitleKey, out string title))
            {
                Title = title;
            }

            if (parameters.TryGetValue(MessageKey, out string message))
            {
                Message = message;
            }

            if (parameters.TryGetValue(ButtonTitleKey, out string buttonTitle))
            {
                ButtonTitle = buttonTitle;
            }

            if (parameters.TryGetValue(SecondButtonTitleKey, out string secondButtonTitle))
            {
                SecondButtonTitle = secondButtonTitle;
            }

            if (parameters.TryGetValue(ButtonActionKey, out Action action))
            {
                _buttonAction = action;
            }

            if (parameters.TryGetValue(SecondButtonActionKey, out Action secondButtonAction))
            {
                _secondButtonAction = secondButtonAction;
            }

            if (parameters.TryGetValue(CanCloseByBackgroundKey, out bool canCloseByBackground))
            {
                CanCloseByBackground = canCloseByBackground;
            }

            if (parameters.TryGetValue(CanCloseKey, out bool canClose))
            {
                CanClose = canClose;
            }
        }

        public SimpleTextPopupViewModel(INavigationService navigationService, IPopupNavigation popupNavigation)
            : base(navigationService, popupNavigation)
        {
        }

        async void OnButtonClicked()
        {
            // CloseCommand marks the popup closed, so a later tap, here or on its X, runs no action.
            if (IsClosed) return;
            CloseCommand?.Execute();
            // The callback runs 300 ms after the close call returns, not during it.
            await Task.Delay(300);
            _buttonAction?.Invoke();
        }

        /// <summary>
        /// Same sequence as OnButtonClicked, but runs the second button's callback.
        /// </summary>
        async void OnSecondButtonClicked()
        {
            if (IsClosed) return;
            CloseCommand?.Execute();
            await Task.Delay(300);
            _secondButtonAction?.Invoke();
        }
    }
}
