// Stand-in for Prism.Forms and Prism.Unity.Forms (not served here): the application base that builds the container,
// lets the platform and the app register their types, and hands the app its navigation and lifecycle.
using Prism.AppModel;
using Prism.Extensions;
using Prism.Ioc;
using Prism.Navigation;
using Unity;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        private readonly IContainerExtension _container;

        /// <summary>
        /// Creates the container, registers the container itself and a navigation service per page, then the
        /// platform's and the app's types, and calls OnInitialized.
        /// </summary>
        protected PrismApplicationBase(IPlatformInitializer initializer = null)
        {
            _container = CreateContainerExtension();
            _container.RegisterInstance(typeof(IContainerProvider), _container);
            _container.RegisterInstance(typeof(IContainerRegistry), _container);
            _container.RegisterInstance(typeof(IContainerExtension), _container);
            _container.Register(typeof(INavigationService), typeof(PageNavigationService));
            NavigationService = new PageNavigationService(_container);

            initializer?.RegisterTypes(_container);
            RegisterTypes(_container);
            OnInitialized();
        }

        public new static PrismApplicationBase Current => Application.Current as PrismApplicationBase;

        public IContainerProvider Container => _container;

        /// <summary>The application's own navigation: its first navigation makes the page MainPage.</summary>
        protected INavigationService NavigationService { get; set; }

        private protected abstract IContainerExtension CreateContainerExtension();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        protected override void OnSleep()
        {
            base.OnSleep();
            PageNavigationService.GetShownPage(_container)?.InvokeOn<IApplicationLifecycleAware>(target => target.OnSleep());
        }

        protected override void OnResume()
        {
            base.OnResume();
            PageNavigationService.GetShownPage(_container)?.InvokeOn<IApplicationLifecycleAware>(target => target.OnResume());
        }
    }
}

namespace Prism.AppModel
{
    public interface IApplicationLifecycleAware
    {
        void OnResume();

        void OnSleep();
    }
}

namespace Prism.Unity
{
    /// <summary>PrismApplicationBase over a Unity container; the base class of the app's XAML App.</summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication()
            : this(null)
        {
        }

        protected PrismApplication(IPlatformInitializer initializer = null)
            : base(initializer)
        {
        }

        private protected override IContainerExtension CreateContainerExtension()
        {
            return new UnityContainerExtension(new UnityContainer());
        }
    }
}
