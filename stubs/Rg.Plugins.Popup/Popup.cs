// Stand-in for Rg.Plugins.Popup (not served here): PopupPage and a popup stack kept over the app's pages,
// which the Android stand-in's screen shows on top.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://rotorgames.com", "Rg.Plugins.Popup.Pages")]

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>Hooks a new, empty popup stack into the host's screen, above its pages.</summary>
        public static void Init(Android.Content.Context context)
        {
            foreach (var page in PopupNavigation.Instance.PopupStack)
            {
                PopupNavigation.Instance.RemovePageAsync(page, false);
            }
            Xamarin.Forms.Platform.Android.Screen.Overlays = () => PopupNavigation.Instance.PopupStack;
        }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation : IPopupNavigation
    {
        private readonly List<PopupPage> _stack = new List<PopupPage>();

        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_stack) return _stack.ToList(); }
        }

        /// <summary>
        /// animate is ignored, and a page already on the stack is added again; Rg.Plugins.Popup
        /// animates by default and throws InvalidOperationException for a page pushed twice.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_stack) _stack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            var top = PopupStack.LastOrDefault();
            return top == null ? Task.CompletedTask : RemovePageAsync(top, animate);
        }

        /// <summary>
        /// A page not on the stack is skipped without error, where Rg.Plugins.Popup throws
        /// InvalidOperationException.
        /// </summary>
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            bool removed;
            lock (_stack) removed = _stack.Remove(page);
            if (removed)
            {
                page.SendDisappearing();
                page.Parent = null;
            }
            return Task.CompletedTask;
        }
    }
}
