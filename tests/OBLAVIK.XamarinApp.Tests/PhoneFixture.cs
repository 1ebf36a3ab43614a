using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Phone;
using Xamarin.Forms;
using Xunit;

namespace OBLAVIK.XamarinApp.Tests
{
    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture> { }

    /// <summary>
    /// The booking server stand-in on a free loopback port and the phone stand-in running the real
    /// App against it, once for the whole run (App and IocManager are static).
    /// </summary>
    public class PhoneFixture
    {
        public string Server { get; }
        public Host Host { get; }

        public PhoneFixture()
        {
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            Server = $"http://127.0.0.1:{((System.Net.IPEndPoint)listener.LocalEndpoint).Port}";
            listener.Stop();
            Environment.SetEnvironmentVariable("OBLAVIK_API", Server);
            Environment.SetEnvironmentVariable("OBLAVIK_PHONE_DATA", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            new Thread(() => Assembly.Load("BookingServer").EntryPoint.Invoke(null, new object[] { new[] { "--urls", Server } })) { IsBackground = true }.Start();
            using (var client = new HttpClient())
            {
                for (var i = 0; ; i++)
                {
                    try { client.GetAsync(Server + "/api/v1/logout").Wait(); break; }
                    catch when (i < 100) { Thread.Sleep(100); }
                }
            }
            Host = Host.Start();
        }

        public string Do(string command) => Host.Do(command);

        public string Screen() => Do("screen");

        /// <summary>Taps the last numbered control on the screen whose line holds the text, waiting for it a while.</summary>
        public string Tap(string text) => Do("tap " + Number(text));

        public string Pick(string item) => Do($"pick {Number("picker:")} {item}");

        string Number(string text)
        {
            for (var i = 0; ; i++)
            {
                var line = Screen().Split('\n').LastOrDefault(o => o.StartsWith("[") && o.Contains(text));
                if (line != null) return line.Substring(1, line.IndexOf(']') - 1);
                if (i == 50) throw new InvalidOperationException("no control with " + text);
                Thread.Sleep(100);
            }
        }

        public void SignOut()
        {
            if (Screen().Contains("button: Přihlásit")) return;
            Do("menu");
            Tap("Odhlásit");
        }

        public string SignIn(string password = "heslo123")
        {
            if (!Screen().Contains("button: Přihlásit"))
            {
                Do("menu");
                return Tap("Mé jízdy") + Screen();
            }
            Do("type 0 jan.novak@example.com");
            Do("type 1 " + password);
            return Do("tap 2") + Screen();
        }

        /// <summary>Starts the App again, as the phone does after the app was closed.</summary>
        public string Restart()
        {
            Host.Loop.Post(_ =>
            {
                Application.Current = new App();
                Application.Current.SendStart();
            }, null);
            return Screen();
        }
    }
}
