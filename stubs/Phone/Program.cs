// Stand-in for the phone that hosts the app: it does a platform head's part (file paths, toasts,
// the HTTP client, the push plugin's events), runs the real App on one UI loop with no renderer,
// and shows the visible screen as text, driven by typed commands, one a line (see Help).
// Setting OBLAVIK_API points the app at the booking server (default the stand-in on
// http://127.0.0.1:5080); OBLAVIK_PHONE_DATA names the phone's data folder.
using System.Collections;
using System.Text;
using Autofac;
using OBLAVIK.XamarinApp;
using OBLAVIK.XamarinApp.Services;
using Plugin.AzurePushNotification;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class Program
    {
        const string Help = "commands: screen | type N text | return N | tap N | refresh | pick N item | menu | back | offline | online | answer text | notify key=value... | notifyerror type message | tags | quit";

        public static void Main()
        {
            var host = Host.Start();
            Console.WriteLine(Help);
            Console.Write(host.Do("screen"));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(host.Do(line));
            }
            host.Loop.Stop();
        }
    }

    public class Host
    {
        public UiLoop Loop { get; } = new UiLoop();
        readonly StringBuilder output = new StringBuilder();
        readonly List<object> controls = new List<object>();
        int pendingRequests;
        int restingThreads = int.MaxValue;
        Page visible;
        object alert;

        public static Host Start()
        {
            var host = new Host();
            new Thread(host.Loop.Run) { IsBackground = true }.Start();
            host.OnLoop(() =>
            {
                MainThread.Context = host.Loop;
                Device.PlatformServices = new PlatformServices(host.Loop);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                // Alerts and action sheets are printed and held in alert until an answer command,
                // where a platform head shows a dialog and sets the result when the user closes
                // it.
                MessagingCenter.Subscribe<Page, AlertArguments>(host, Page.AlertSignalName, (page, args) => host.Show(args, $"ALERT {args.Title}: {args.Message} [{args.Accept}] [{args.Cancel}]"));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(host, Page.ActionSheetSignalName, (page, args) => host.Show(args, $"CHOOSE {args.Title}: {string.Join(" | ", args.Buttons)} [{args.Cancel}]"));

                var builder = IocManager.ContainerBuilder;
                builder.RegisterInstance(new HttpClient(new Redirect(host))).SingleInstance();
                builder.RegisterInstance<IFileHelper>(new FileHelper());
                builder.RegisterInstance<IToastService>(new Toasts(host));
                IocManager.Build();

                Application.Current = new App();
                Application.Current.SendStart();
            });
            host.Settle();
            return host;
        }

        public Application App => Application.Current;

        /// <summary>Runs one typed command and returns what it printed.</summary>
        public string Do(string command)
        {
            var words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return string.Empty;
            OnLoop(() => Run(words[0], words.Skip(1).ToArray(), command.Trim()));
            Settle();
            lock (output)
            {
                var text = output.ToString();
                output.Clear();
                return text;
            }
        }

        void Run(string verb, string[] args, string line)
        {
            var main = App.MainPage;
            switch (verb)
            {
                case "screen": PrintScreen(); break;
                case "type": ((Entry)controls[int.Parse(args[0])]).Text = args.Length > 1 ? args[1] : string.Empty; break;
                case "return": ((Entry)controls[int.Parse(args[0])]).SendCompleted(); break;
                case "tap": ((Action)controls[int.Parse(args[0])])(); break;
                case "pick":
                    var picker = (Picker)controls[int.Parse(args[0])];
                    picker.SelectedIndex = picker.Items.IndexOf(args[1]);
                    break;
                case "refresh": Find<ListView>(Leaf(main)).FirstOrDefault(o => o.IsPullToRefreshEnabled)?.BeginRefresh(); break;
                case "menu": ((MasterDetailPage)main).IsPresented = true; break;
                case "back":
                    if (main is MasterDetailPage { IsPresented: true } menu) menu.IsPresented = false;
                    else if (main is MasterDetailPage master) master.Detail.Navigation.PopAsync();
                    break;
                case "offline": Connectivity.Switch(NetworkAccess.None); break;
                case "online": Connectivity.Switch(NetworkAccess.Internet); break;
                case "answer":
                    var answer = line.Substring(7).Trim();
                    if (alert is AlertArguments alertArgs) alertArgs.SetResult(answer == alertArgs.Accept);
                    // An action sheet gets the typed text as it stands, even text that names none
                    // of its buttons, where a platform dialog only offers its buttons.
                    if (alert is ActionSheetArguments sheetArgs) sheetArgs.SetResult(answer);
                    alert = null;
                    break;
                case "notify":
                    CrossAzurePushNotification.Current.NotificationOpened(line.Split(' ').Skip(1).Select(o => o.Split('=', 2)).ToDictionary(o => o[0], o => (object)o[1]));
                    break;
                case "notifyerror":
                    CrossAzurePushNotification.Current.NotificationError(args.Length > 1 ? args[1] : string.Empty, Enum.Parse<AzurePushNotificationErrorType>(args[0], true));
                    break;
                case "tags": Print(string.Join(" ", CrossAzurePushNotification.Current.Tags)); break;
                default: Print("unknown command; " + "type screen to see the page"); break;
            }
        }

        void Show(object args, string text)
        {
            alert = args;
            Print(text);
        }

        public void Print(string text)
        {
            lock (output) output.AppendLine(text);
        }

        void OnLoop(Action action)
        {
            using var done = new ManualResetEventSlim();
            Loop.Post(_ => { try { action(); } finally { done.Set(); } }, null);
            done.Wait();
        }

        /// <summary>
        /// Waits until the loop and the network are quiet, telling each newly visible page that it
        /// appears and the one before that it disappears, as a platform head does.
        /// </summary>
        void Settle()
        {
            string last = null;
            for (var quiet = 0; quiet < 4;)
            {
                Thread.Sleep(40);
                var changed = false;
                OnLoop(() =>
                {
                    var leaf = App.MainPage is MasterDetailPage { IsPresented: true } menu ? menu.Master : Leaf(App.MainPage);
                    if (leaf != visible)
                    {
                        ((IPageController)visible)?.SendDisappearing();
                        visible = leaf;
                        leaf.IsPlatformEnabled = true; // lets its alerts through, as a renderer does
                        ((IPageController)leaf).SendAppearing();
                        changed = true;
                    }
                    // The pages load in async void methods that nobody awaits, so also wait for a still screen.
                    var shown = Snapshot();
                    changed |= shown != last;
                    last = shown;
                });
                // A platform head draws each change as it comes; the host instead returns a
                // command's output only after four checks in a row, 40 ms apart, find the page and
                // its text unchanged, no request open and the pool at rest.
                quiet = changed || Volatile.Read(ref pendingRequests) > 0 || PoolBusy() ? 0 : quiet + 1;
            }
        }

        /// <summary>
        /// The database calls run on the thread pool; true while work queues there or more of its
        /// threads run than ever did at rest (the host that runs this phone may keep some busy).
        /// </summary>
        bool PoolBusy()
        {
            ThreadPool.GetMaxThreads(out var max, out _);
            ThreadPool.GetAvailableThreads(out var available, out _);
            restingThreads = Math.Min(restingThreads, max - available);
            return ThreadPool.PendingWorkItemCount > 0 || max - available > restingThreads;
        }

        static Page Leaf(Page page) => page switch
        {
            MasterDetailPage master => Leaf(master.Detail),
            NavigationPage navigation => Leaf(navigation.CurrentPage),
            _ => page
        };

        static IEnumerable<T> Find<T>(Element element) =>
            (element is T found ? new[] { found } : Enumerable.Empty<T>())
            .Concat(((IElementController)element).LogicalChildren.SelectMany(Find<T>));

        void PrintScreen()
        {
            controls.Clear();
            Print($"== {visible.Title}");
            foreach (var item in visible.ToolbarItems)
            {
                Print($"[{Add(new Action(((IMenuItemController)item).Activate))}] toolbar: {item.Text}");
            }
            Walk(visible);
            if (alert != null) Print("(an alert waits for: answer text)");
        }

        string Snapshot()
        {
            lock (output)
            {
                var (length, numbered) = (output.Length, controls.ToList());
                PrintScreen();
                var text = output.ToString(length, output.Length - length);
                output.Length = length;
                controls.Clear();
                controls.AddRange(numbered);
                return text;
            }
        }

        int Add(object control)
        {
            controls.Add(control);
            return controls.Count - 1;
        }

        void Walk(Element element)
        {
            // The driver picker stays hidden and opens from a button, so pickers always show.
            if (element is Picker picker && picker.Parent is VisualElement { IsVisible: true })
            {
                Print($"[{Add(picker)}] picker: {picker.SelectedItem} ({string.Join(" | ", picker.Items)})");
                return;
            }
            if (element is VisualElement { IsVisible: false }) return;
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrEmpty(text)) Print(text);
                    return;
                case Entry entry:
                    Print($"[{Add(entry)}] entry: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}");
                    return;
                case Button button:
                    Print($"[{Add(new Action(() => ((IButtonController)button).SendClicked()))}] button: {button.Text}");
                    return;
                case ListView list:
                    PrintList(list);
                    return;
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap:
                    var name = string.Join(" ", Find<Label>(view).Select(o => o.Text));
                    Print($"[{Add(new Action(() => tap.SendTapped(view)))}] {(name.Length > 0 ? name : "(icon)")}");
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren) Walk(child);
        }

        void PrintList(ListView list)
        {
            if (list.ItemsSource == null) return;
            var groupIndex = 0;
            var groups = list.IsGroupingEnabled ? list.ItemsSource.Cast<IEnumerable>() : new[] { list.ItemsSource };
            foreach (var group in groups.ToList())
            {
                if (list.IsGroupingEnabled && list.GroupHeaderTemplate != null)
                {
                    var header = CellText(list, list.GroupHeaderTemplate, group);
                    Print(header.Length > 0 ? $"-- {header}" : "--");
                }
                var index = 0;
                foreach (var item in group.Cast<object>().ToList())
                {
                    var (g, i) = (groupIndex, index++);
                    var text = CellText(list, list.ItemTemplate, item);
                    Print($"[{Add(new Action(() => { if (list.IsGroupingEnabled) list.NotifyRowTapped(g, i, null); else list.NotifyRowTapped(i, null); }))}] {text}");
                }
                groupIndex++;
            }
        }

        static string CellText(ListView list, DataTemplate template, object item)
        {
            if (template == null) return item.ToString();
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, list);
            var cell = (Cell)template.CreateContent();
            cell.BindingContext = item;
            var texts = cell switch
            {
                TextCell textCell => new[] { textCell.Text, textCell.Detail },
                ViewCell viewCell => Find<Label>(viewCell.View).Where(o => Shown(o)).Select(o => o.FormattedText?.ToString() ?? o.Text),
                _ => new[] { item.ToString() }
            };
            return string.Join(" | ", texts.Where(o => !string.IsNullOrEmpty(o)));
        }

        static bool Shown(Element element) => element is not VisualElement { IsVisible: false } && (element.Parent == null || element.Parent is Cell || Shown(element.Parent));

        class Redirect : DelegatingHandler
        {
            readonly Host host;
            public Redirect(Host host) : base(new HttpClientHandler()) => this.host = host;

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var server = Environment.GetEnvironmentVariable("OBLAVIK_API");
                server = string.IsNullOrEmpty(server) ? "http://127.0.0.1:5080" : server.TrimEnd('/');
                // Unlike a platform head, which sends each request as the app built it, this
                // handler replaces OblavikConstants.ApiPath anywhere in the URI with the chosen
                // server. It counts the request as pending until the response or a failure comes
                // back, so Settle waits for it.
                request.RequestUri = new Uri(request.RequestUri.ToString().Replace(OblavikConstants.ApiPath, server));
                Interlocked.Increment(ref host.pendingRequests);
                try { return await base.SendAsync(request, cancellationToken); }
                finally { Interlocked.Decrement(ref host.pendingRequests); }
            }
        }

        class FileHelper : IFileHelper
        {
            public string GetLocalFilePath(string filename) => Path.Combine(FileSystem.AppDataDirectory, filename);
        }

        class Toasts : IToastService
        {
            readonly Host host;
            public Toasts(Host host) => this.host = host;
            /// <summary>
            /// Short and long toasts print the same line, where a platform toast stays on screen
            /// for a shorter or longer time.
            /// </summary>
            public void Show(string message) => host.Print($"(toast) {message}");
            public void ShowLong(string message) => host.Print($"(toast) {message}");
        }
    }
}
