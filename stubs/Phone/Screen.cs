// Phone stand-in: the phone's screen and touch. Phone.Start sets up the platform and starts the app;
// the Screen draws the page in front as text (each actionable thing numbered), takes typed actions
// (or the same strings from tests through Do), waits for the app's work to settle and sends the
// pages' Appearing/Disappearing as a phone does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn;

public static class Phone
{
    // The screen of the app started last.
    public static Screen Current { get; private set; }

    /// <summary>Sets up the phone on the calling thread (it becomes the main thread), runs
    /// <paramref name="setup"/> (register platform services), creates and starts the app.</summary>
    public static Screen Start(Func<Application> createApp, string appFolder, Action<Screen> setup = null)
    {
        HttpWatch.Start();
        Directory.CreateDirectory(appFolder);
        var main = new MainThread();
        main.Install();
        var screen = new Screen(main, appFolder);
        Current = screen;
        Device.PlatformServices = new PlatformServices(main, screen.Show);
        // The idiom is always Phone here, whatever machine runs the app.
        Device.SetIdiom(TargetIdiom.Phone);
        Device.Info = new PhoneDeviceInfo();
        PropertiesStore.Path = Path.Combine(appFolder, "properties.json");
        IsolatedStore.Root = Path.Combine(appFolder, "store");
        DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
        DependencyService.RegisterSingleton<IDeserializer>(new PropertiesStore());
        UserDialogs.Instance = screen.Dialogs;
        // Pages of an app started before must not hear the new app's messages.
        typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(MessagingCenter.Instance, null);
        setup?.Invoke(screen);
        screen.Launch(createApp);
        return screen;
    }

    // The console loop on the screen of the app started last.
    public static void Run(TextReader input, TextWriter output) => Current.Run(input, output);
}

public sealed partial class Screen
{
    private const string Help = @"commands (N: the number shown in [ ]):
  t N          tap (button, toolbar item, row, tappable label/image/area, pin, link;
               on an entry: the done key; on a search bar: search)
  y N text     type into an entry/editor/search bar (no text empties it), or a number
               into a slider
  p N index    pick in a picker         d N yyyy-MM-dd   set a date picker
  s N          toggle a switch/check    r [N]            pull list N to refresh
  tab N        show tab N               b                back
  ok|yes|no    answer the dialog        (empty line)     wait and redraw
  q            quit (saves properties)  ?                this help";

    private readonly List<string> _messages = new();
    private int _shownMessages;
    private List<Page> _chain = new();
    private readonly WebPages _web;
    private List<Spot> _actions = new();
    private List<ListView> _refreshable = new();
    private TabbedPage _tabs;

    internal Screen(MainThread main, string appFolder)
    {
        Main = main;
        AppFolder = appFolder;
        Dialogs = new PhoneDialogs(Show, main.Touch);
        main.OnError = Show;
        main.WaitingForAnswer = () => Dialogs.Current != null;
        _web = new WebPages(main, Show);
    }

    public MainThread Main { get; }
    public PhoneDialogs Dialogs { get; }
    public string AppFolder { get; }
    public Application App { get; private set; }
    // The last screen drawn.
    public string Text { get; private set; } = "";
    public bool Quit { get; private set; }

    // Shows a question; the next typed line is the answer.
    public Task<string> Ask(string prompt) => Dialogs.Ask(prompt);

    // Adds a line to the next screen (any thread).
    public void Show(string line)
    {
        lock (_messages)
            _messages.Add(line);
        Main.Touch();
    }

    internal void Launch(Func<Application> createApp)
    {
        App = createApp();
        Application.Current = App;
        Guard(App.SendStart);
        Settle();
        Render();
    }

    // Does what typing the line does, waits for the app and redraws.
    public string Do(string line)
    {
        Main.Install();
        lock (_messages)
        {
            _messages.RemoveRange(0, Math.Min(_shownMessages, _messages.Count));
            _shownMessages = 0;
        }

        line = (line ?? "").Trim();
        var dialog = Dialogs.Current;
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var command = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
        if (dialog?.Kind == "ask")
            Dialogs.Answer(line);
        else if (dialog != null && command is "ok" or "yes" or "no")
        {
            if (dialog.Kind == "alert" && command == "no")
                Show("[dialog] this alert is answered with ok");
            else
                Dialogs.Answer(command == "no" ? "no" : "yes");
        }
        else if (dialog != null && command is not ("q" or "?" or "help" or ""))
            Show("[dialog] answer the dialog first: " + (dialog.Kind == "alert" ? "ok" : "yes or no"));
        else
            Guard(() => Act(command, parts));

        Settle();
        return Render();
    }

    // The number of the first actionable thing whose shown text contains the fragment.
    public int Number(string fragment)
    {
        return _actions.FirstOrDefault(a => a.Shown.Contains(fragment, StringComparison.Ordinal))?.Number
            ?? throw new InvalidOperationException($"nothing actionable shows \"{fragment}\" on the screen:\n{Text}");
    }

    public void Run(TextReader input, TextWriter output)
    {
        var echo = input != Console.In || Console.IsInputRedirected;
        output.Write(Render());
        while (!Quit)
        {
            output.Write("> ");
            output.Flush();
            var line = input.ReadLine();
            if (line == null)
            {
                output.WriteLine();
                Do("q");
                output.Write(Text);
                break;
            }

            if (echo)
                output.WriteLine(line);
            output.Write(Do(line));
        }

        output.Flush();
    }

    private void Act(string command, string[] parts)
    {
        int N() => parts.Length > 1 && int.TryParse(parts[1], out var n) ? n : throw new ArgumentException("a number is missing");
        var rest = parts.Length > 2 ? parts[2] : "";
        object target = command is "t" or "y" or "p" or "d" or "s" ? Find(N()) : null;
        switch (command, target)
        {
            case ("", _):
                break;
            case ("?" or "help", _):
                Show(Help);
                break;
            case ("t", _):
                Tap(_actions[N() - 1]);
                break;
            case ("y", InputView input):
                // The whole text is set in one assignment, so TextChanged fires once for it rather
                // than once per key as typing on a phone does.
                input.Text = rest;
                break;
            case ("y", Slider slider):
                slider.Value = double.Parse(rest.Trim(), System.Globalization.CultureInfo.InvariantCulture);
                break;
            case ("p", Picker picker):
                picker.SelectedIndex = int.Parse(rest.Trim());
                break;
            case ("d", DatePicker date):
                date.Date = DateTime.ParseExact(rest.Trim(), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                break;
            case ("s", Switch sw):
                sw.IsToggled = !sw.IsToggled;
                break;
            case ("s", CheckBox box):
                box.IsChecked = !box.IsChecked;
                break;
            case ("r", _):
                var index = parts.Length > 1 ? N() : 1;
                ((IListViewController)(index >= 1 && index <= _refreshable.Count ? _refreshable[index - 1] : throw new ArgumentException("no list to refresh with that number"))).SendRefreshing();
                break;
            case ("tab", _):
                _tabs.CurrentPage = _tabs != null && N() >= 1 && N() <= _tabs.Children.Count ? _tabs.Children[N() - 1] : throw new ArgumentException("no such tab");
                break;
            case ("b", _):
                Back();
                break;
            case ("q", _):
                Quit = true;
                if (App != null)
                    Observe(App.SavePropertiesAsync());
                break;
            case ("y" or "p" or "d" or "s", _):
                throw new ArgumentException($"{N()} is not what '{command}' works on; type ? for help");
            default:
                Show($"[?] unknown command \"{command}\"; type ? for help");
                break;
        }
    }

    private object Find(int number) =>
        number >= 1 && number <= _actions.Count ? _actions[number - 1].Target : throw new ArgumentException($"nothing numbered {number} on the screen");

    private void Tap(Spot spot)
    {
        if (spot.Target is VisualElement { IsEnabled: false } or MenuItem { IsEnabled: false })
            throw new ArgumentException("that is disabled");
        switch (spot.Target)
        {
            case Button button:
                // Only Clicked is raised here, while a touch on a phone's button also raises
                // Pressed and Released.
                button.SendClicked();
                break;
            case ToolbarItem item:
                ((IMenuItemController)item).Activate();
                break;
            case Cell cell:
                spot.List.NotifyRowTapped(spot.Index, cell);
                break;
            case Xamarin.Forms.Maps.Pin pin:
                pin.SendMarkerClick();
                break;
            case WebView web:
                _web.Navigate(web, spot.Href, new UrlWebViewSource { Url = spot.Href });
                break;
            case SearchBar search:
                ((ISearchBarController)search).OnSearchButtonPressed();
                break;
            case Xamarin.Forms.Entry input:
                input.SendCompleted();
                break;
            case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                // Every tap recognizer fires on one tap, whatever its NumberOfTapsRequired, while
                // a phone fires a recognizer only after that many taps.
                foreach (var recognizer in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    recognizer.SendTapped(view);
                break;
            default:
                throw new ArgumentException("that is not tapped; type ? for help");
        }
    }

    private void Back()
    {
        // The pages' OnBackButtonPressed is not consulted, so a page cannot cancel this back as it
        // can with a phone's back button.
        var navigation = _chain.OfType<NavigationPage>().LastOrDefault(n => n.Navigation.NavigationStack.Count > 1);
        if (navigation != null)
            Observe(navigation.PopAsync());
        else if (App?.MainPage?.Navigation.ModalStack.Count > 0)
            Observe(App.MainPage.Navigation.PopModalAsync());
        else
            Show("[back] nothing to go back to");
    }

    private void Observe(Task task) =>
        task.ContinueWith(t => Show("[error] " + MainThread.Describe(t.Exception)), TaskContinuationOptions.OnlyOnFaulted);

    private void Guard(Action action)
    {
        try { action(); }
        catch (Exception e) { Show((e is ArgumentException or FormatException ? "[!] " : "[error] ") + MainThread.Describe(e)); }
    }

    // Waits for the app; sends Appearing/Disappearing and loads web pages until nothing changes.
    public void Settle()
    {
        // At most ten rounds per action. If pages are still changing after that, their remaining
        // Appearing and Disappearing wait for the next action, while a phone sends them as the
        // change happens.
        for (var round = 0; round < 10; round++)
        {
            if (!Main.Settle())
                Show($"[busy] the app was still working after {MainThread.Cap.TotalSeconds} s");
            var changed = false;
            Guard(() => changed = Lifecycle());
            Guard(() => changed |= _web.Check(FrontViews().OfType<WebView>()));
            if (!changed)
                return;
        }
    }

    // The pages in front, outermost first.
    private List<Page> Chain()
    {
        var chain = new List<Page>();
        var page = App?.MainPage;
        if (page == null)
            return chain;
        var modals = page.Navigation.ModalStack;
        if (modals.Count > 0)
            page = modals[modals.Count - 1];
        for (; page != null && chain.Count < 50; page = (page as IPageContainer<Page>)?.CurrentPage)
            chain.Add(page);
        return chain;
    }

    private bool Lifecycle()
    {
        var now = Chain();
        var old = _chain;
        _chain = now;
        var changed = false;
        foreach (var page in Enumerable.Reverse(old).Where(p => !now.Contains(p)).ToList())
        {
            Guard(page.SendDisappearing);
            changed = true;
        }

        foreach (var page in now.Where(p => !old.Contains(p)).ToList())
        {
            Guard(page.SendAppearing);
            changed = true;
        }

        return changed;
    }
}
