// Stand-in for Xamarin.Essentials off a device: only the members the app calls. Preferences and
// secure storage are JSON files in the phone's data folder (setting OBLAVIK_PHONE_DATA), the
// network is switched by the phone stand-in, and the dialer and share sheet print what they were
// asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("OBLAVIK_PHONE_DATA");
                folder = string.IsNullOrEmpty(folder) ? Path.Combine(Directory.GetCurrentDirectory(), "phone-data") : folder;
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }

    class Store
    {
        readonly string name;
        public Store(string name) => this.name = name;
        string Path => System.IO.Path.Combine(FileSystem.AppDataDirectory, name);

        public Dictionary<string, string> Read() =>
            File.Exists(Path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path)) : new Dictionary<string, string>();

        public void Change(Action<Dictionary<string, string>> change)
        {
            var values = Read();
            change(values);
            File.WriteAllText(Path, JsonConvert.SerializeObject(values));
        }
    }

    public static class Preferences
    {
        static readonly Store store = new Store("preferences.json");
        public static string Get(string key, string defaultValue) => store.Read().TryGetValue(key, out var value) ? value : defaultValue;
        public static void Set(string key, string value) => store.Change(o => o[key] = value);
        public static void Remove(string key) => store.Change(o => o.Remove(key));
    }

    public static class SecureStorage
    {
        static readonly Store store = new Store("securestorage.json");
        public static Task<string> GetAsync(string key) => Task.FromResult(store.Read().TryGetValue(key, out var value) ? value : null);
        public static Task SetAsync(string key, string value)
        {
            store.Change(o => o[key] = value);
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        /// <summary>
        /// The version is fixed, where Essentials reads it from the installed app package.
        /// </summary>
        public static string CurrentVersion => "1.0";
        public static bool IsFirstLaunchForCurrentVersion { get; private set; }

        public static void Track()
        {
            var versions = Preferences.Get("VersionTracking.Versions", string.Empty);
            // With an empty data folder the stored list is empty, which splits to one empty entry,
            // so this is a first launch and "|1.0" is saved; next time "|1.0" splits to an empty
            // entry and "1.0", so it is not.
            IsFirstLaunchForCurrentVersion = !versions.Split('|').Contains(CurrentVersion);
            if (IsFirstLaunchForCurrentVersion)
            {
                Preferences.Set("VersionTracking.Versions", versions + "|" + CurrentVersion);
            }
        }

        static bool Contains(this string[] values, string value) => Array.IndexOf(values, value) >= 0;
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string name;
        DevicePlatform(string name) => this.name = name;
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");
        public bool Equals(DevicePlatform other) => name == other.name;
        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);
        public override int GetHashCode() => name?.GetHashCode() ?? 0;
        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Platform, device type and model are fixed, where Essentials reports the running device.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceType DeviceType => DeviceType.Virtual;
        public static string Model => "Phone stand-in";
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        // Called by the phone stand-in's offline/online commands; not part of the real API.
        public static void Switch(NetworkAccess access)
        {
            NetworkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }

    public static class MainThread
    {
        // The phone stand-in's UI loop; set when it starts.
        public static SynchronizationContext Context { get; set; }
        /// <summary>
        /// Every action is posted to the loop, even from the loop's own thread, where Essentials
        /// runs it at once when already on the main thread.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action) => Context.Post(_ => action(), null);
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Console.WriteLine($"(dialing {number})");
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"(sharing \"{request.Title}\")\n{request.Text}");
            return Task.CompletedTask;
        }
    }
}
