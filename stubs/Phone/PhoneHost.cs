/*
 * Part of the phone stand-in: does what the Android host does before and while the app runs.
 * It gives Forms its platform services, builds the container as the IoC comments say
 * (RegisterCoreDependencies, the platform's registrations, Publish), and starts App. The platform
 * parts: the core's bundled assets, their base URL, a keyboard helper, and an HTTP handler that
 * sends every request of the app to the given server address (none while offline); app data go
 * to the given folder.
 */
using Autofac;
using Norrilin.Core;
using Norrilin.Core.Helpers;
using Norrilin.Core.Services;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Norrilin.Stubs.Phone
{
    public class PhoneHost
    {
        public MainLoop Loop { get; }
        public PlatformServices Platform { get; }
        public RedirectHandler Http { get; }
        public Screen Screen { get; }

        public PhoneHost(string serverUrl, string dataFolder)
        {
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.GetFullPath(dataFolder));

            Loop = MainLoop.Instance;
            Loop.Attach();
            Http = new RedirectHandler(new Uri(serverUrl), Loop);
            Platform = new PlatformServices(Loop, Http);
            Device.PlatformServices = Platform;
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Effects.Register(typeof(Norrilin.Droid.Renderers.UnderlineEffect).Assembly);

            var builder = new ContainerBuilder();
            builder.RegisterCoreDependencies();
            builder.RegisterType<PhoneAssetService>().As<IAssetService>().SingleInstance();
            builder.RegisterType<PhoneBaseUrlService>().As<IBaseUrlService>().SingleInstance();
            builder.RegisterType<KeyboardHelper>().As<IKeyboardHelper>().SingleInstance();
            builder.RegisterInstance<HttpMessageHandler>(Http);
            builder.Publish();

            // A phone starts online; connectivity is one state for the process.
            ((Plugin.Connectivity.ConnectivityImplementation)Plugin.Connectivity.CrossConnectivity.Current).SetConnected(true);
            Screen = new Screen(this);
            Loop.Invoke(() =>
            {
                var app = new App();
                EnablePlatform(app.MainPage);
                app.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Application.MainPage))
                        EnablePlatform(app.MainPage);
                };
            });
            RunUntilIdle();
        }

        /// <summary>Marks a page as shown by a platform, as a renderer does; Forms holds its
        /// alerts back until then.</summary>
        private static void EnablePlatform(Page page)
        {
            typeof(VisualElement).GetProperty("IsPlatformEnabled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)
                .SetValue(page, true);
        }

        public void RunUntilIdle()
        {
            Loop.RunUntilIdle(() => Http.InFlight > 0 || Screen.LoadingTitle != null || PoolBusy() || ShowPageOnView());
        }

        /// <summary>Work the app left queued on the thread pool (a view model's start, a
        /// database call) keeps the phone busy too.</summary>
        private static bool PoolBusy() => ThreadPool.PendingWorkItemCount > 0;

        private Page _onView;

        /// <summary>As a platform does: the page that comes on view appears, the one it replaces
        /// disappears.</summary>
        private bool ShowPageOnView()
        {
            var page = Application.Current?.MainPage == null ? null : Screen.CurrentPage;
            if (page == _onView)
                return false;
            _onView?.SendDisappearing();
            _onView = page;
            page?.SendAppearing();
            return true;
        }
    }

    /// <summary>Sends each request to the server stand-in, keeping its path and query, and answers
    /// once the main thread is between two pieces of work; while the phone is offline, fails it as
    /// a phone with no network does.</summary>
    public class RedirectHandler : DelegatingHandler
    {
        private readonly Uri _server;
        private readonly MainLoop _loop;
        private int _inFlight;

        public RedirectHandler(Uri server, MainLoop loop) : base(new HttpClientHandler())
        {
            _server = server;
            _loop = loop;
        }

        public int InFlight => _inFlight;

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
                throw new HttpRequestException("Network is unreachable");
            Interlocked.Increment(ref _inFlight);
            try
            {
                request.Headers.TryAddWithoutValidation("X-Original-Host", request.RequestUri.Host);
                request.RequestUri = new Uri(_server, request.RequestUri.PathAndQuery);
                var response = await base.SendAsync(request, cancellationToken);
                await _loop.BetweenWork();
                return response;
            }
            finally
            {
                Interlocked.Decrement(ref _inFlight);
            }
        }
    }

    /// <summary>The core's bundled assets, shipped in the core assembly.</summary>
    public class PhoneAssetService : AssetService
    {
        public override string ReadAssetText(string path)
        {
            using (var stream = typeof(App).Assembly.GetManifestResourceStream(path.Replace('\\', '/'))
                ?? throw new FileNotFoundException(path))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }

    public class PhoneBaseUrlService : BaseUrlService
    {
        public override string Get() => "file:///android_asset/";
    }

    public class KeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
        }
    }

    public class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }
}
