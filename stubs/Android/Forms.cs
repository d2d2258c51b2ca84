// Stand-in for the Forms Android platform (Xamarin.Forms.Platform.Android): Forms.Init installs the
// platform services that the Forms core needs off a phone, and the activity shows the application's
// pages. No renderer draws anything: page alerts and prompts are answered from standard input (end
// of input is Cancel), and the page that is showing is printed.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        static readonly object subscriber = new object();
        static bool initialized;

        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Looper.PrepareMainLooper();
            if (initialized)
                return;
            initialized = true;
            Device.PlatformServices = new AndroidPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"Alert: {alert.Title}: {alert.Message} [{alert.Accept}/{alert.Cancel}]");
                // Unlike a dialog that the user taps, the answer is one line of standard input:
                // true only when it equals the Accept text, so an empty line, other text or end of
                // input gives Cancel.
                alert.SetResult(alert.Accept != null && Console.In.ReadLine()?.Trim() == alert.Accept);
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, (page, prompt) =>
            {
                Console.WriteLine($"Prompt: {prompt.Title} {prompt.Message} [{prompt.InitialValue}]");
                prompt.SetResult(Console.In.ReadLine());
            });
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Store : IIsolatedStorageFile
        {
            readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

            public Task CreateDirectoryAsync(string path) { store.CreateDirectory(path); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(store.DirectoryExists(path));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(store.FileExists(path));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(store.GetLastWriteTime(path));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(store.OpenFile(path, mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(store.OpenFile(path, mode, access, share));
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != Looper.MainLooper.Thread;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// Every named size gives 14 here, whereas the real platform returns different sizes
            /// for Micro, Small, Large and the rest.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
            public IIsolatedStorageFile GetUserStoreForApplication() => new Store();
            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
            /// <summary>
            /// Device.StartTimer, opening a URI and the other members that throw here do real work
            /// on a phone, so app code that reaches them fails under this stub.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            Show(application.MainPage);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Show(application.MainPage);
            };
        }

        static void Show(Page page)
        {
            var shown = page is NavigationPage navigation ? navigation.CurrentPage : page;
            Console.WriteLine("Showing page: " + shown.GetType().Name);
            ((IVisualElementController)page).IsPlatformEnabled = true;
        }
    }
}
