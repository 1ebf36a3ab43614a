// Stand-in for a platform head's part of Xamarin.Forms: the platform services and system
// resources Forms asks for, with no renderer; sizes are fixed and the UI thread is the phone's loop.
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class UiLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        public Thread Thread { get; private set; }

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

        public void Run()
        {
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try { action(); }
                catch (Exception e) { Console.WriteLine($"(error: {e})"); }
            }
        }

        public void Stop() => queue.CompleteAdding();
    }

    class PlatformServices : IPlatformServices
    {
        readonly UiLoop loop;
        public PlatformServices(UiLoop loop) => this.loop = loop;

        public bool IsInvokeRequired => Thread.CurrentThread != loop.Thread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => loop.Post(_ => action(), null);
        public Ticker CreateTicker() => new NoTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        /// <summary>
        /// Every named size gives 14 here, whatever the size or element type, where Xamarin.Forms
        /// on a platform head gives a different size for each NamedSize.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri);
        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStore();
        public void OpenUriAction(Uri uri) => Console.WriteLine($"(opening {uri})");
        public void QuitApplication() => loop.Stop();
        /// <summary>
        /// Every view measures as a fixed 100 by 20, where a platform head measures its native
        /// control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                if (!callback()) timer.Dispose();
            }), null, interval, interval);
        }
    }

    // Image cache of UriImageSource, kept in a folder of the phone's data folder.
    class FolderStore : IIsolatedStorageFile
    {
        readonly string root = Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "store");
        string Full(string path) => Path.Combine(root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>
    /// Both overrides do nothing and nothing here sends signals, so animations get no frames, where
    /// a platform ticker drives them from the display.
    /// </summary>
    class NoTicker : Ticker
    {
        protected override void DisableTimer() { }
        protected override void EnableTimer() { }
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
