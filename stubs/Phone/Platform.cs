// Phone stand-in: the Xamarin.Forms Android platform's services (Device.PlatformServices, device
// info, animation ticker, system resources) and the storage of Application.Properties, which a
// phone keeps in the app's folder: here a JSON file, so the values survive a restart.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneStandIn;

internal sealed class PlatformServices : IPlatformServices
{
    private static readonly HttpClient Http = new();
    private readonly MainThread _main;
    private readonly Action<string> _show;

    public PlatformServices(MainThread main, Action<string> show)
    {
        _main = main;
        _show = show;
    }

    public bool IsInvokeRequired => !_main.IsMainThread;
    /// <summary>
    /// Always Light in this stub, whereas Xamarin.Forms on a phone follows the device's theme
    /// setting.
    /// </summary>
    public OSAppTheme RequestedTheme => OSAppTheme.Light;
    public string RuntimePlatform => Device.Android;
    public void BeginInvokeOnMainThread(Action action) => _main.Post(_ => action(), null);
    public Ticker CreateTicker() => new PhoneTicker(_main);
    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
    public string GetHash(string input) => GetMD5Hash(input);

    public string GetMD5Hash(string input) =>
        string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

    // Default, Micro, Small, Medium, Large, Body, Header, Title, Subtitle, Caption (Android's sizes).
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
        new double[] { 14, 10, 14, 17, 22, 16, 14, 24, 16, 12 }[(int)size];

    public Color GetNamedColor(string name) => Color.Default;

    public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
    {
        var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
        return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false) : null;
    }

    public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStore();

    /// <summary>
    /// Only writes a line here, whereas the Android platform hands the URI to the device to open.
    /// </summary>
    public void OpenUriAction(Uri uri) => _show("[open] " + uri.OriginalString);

    public void StartTimer(TimeSpan interval, Func<bool> callback)
    {
        Timer timer = null;
        timer = new Timer(_ => _main.Post(__ =>
        {
            if (callback())
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            else
                timer.Dispose();
        }, null), null, interval, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Only writes a line here, whereas on Android this ends the running activity.
    /// </summary>
    public void QuitApplication() => _show("[quit] the app asked to quit");

    /// <summary>
    /// Every view measures 100 by 20 here, whatever its content or constraints, unlike Android,
    /// which measures the native view.
    /// </summary>
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
        new SizeRequest(new Size(100, 20));
}

// The app's private storage (Xamarin.Forms keeps its image cache there): a folder in the app folder.
internal sealed class IsolatedStore : IIsolatedStorageFile
{
    public static string Root { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "phone-store");

    private static string Full(string path) => System.IO.Path.Combine(Root, path.TrimStart('/', '\\'));

    public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

    public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
    public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
    public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

    public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
    {
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Full(path)));
        return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}

internal sealed class PhoneDeviceInfo : DeviceInfo
{
    /// <summary>
    /// A fixed 1080 by 1920 screen at scale 3, whereas the Android platform reports the device's
    /// own metrics.
    /// </summary>
    public override Size PixelScreenSize => new(1080, 1920);
    public override Size ScaledScreenSize => new(360, 640);
    public override double ScalingFactor => 3;
}

// Animation clock: each tick moves animations a whole second on, so they end at once.
internal sealed class PhoneTicker : Ticker
{
    private readonly MainThread _main;
    private Timer _timer;

    public PhoneTicker(MainThread main) => _main = main;

    protected override void EnableTimer() =>
        _timer ??= new Timer(_ => _main.PostQuiet(() => SendSignals(1000L)), null, 16, 16);

    protected override void DisableTimer()
    {
        _timer?.Dispose();
        _timer = null;
    }
}

internal sealed class SystemResources : ISystemResourcesProvider
{
    public IResourceDictionary GetSystemResources() => new ResourceDictionary();
}

// Application.Properties kept as JSON in the app folder; each value keeps its type.
public sealed class PropertiesStore : IDeserializer
{
    public static string Path { get; set; }

    public Task<IDictionary<string, object>> DeserializePropertiesAsync()
    {
        IDictionary<string, object> result = new Dictionary<string, object>();
        if (Path == null || !File.Exists(Path))
            return Task.FromResult(result);
        var stored = JsonConvert.DeserializeObject<Dictionary<string, string[]>>(File.ReadAllText(Path)) ?? new();
        foreach (var pair in stored)
            result[pair.Key] = Read(pair.Value[0], pair.Value[1]);
        return Task.FromResult(result);
    }

    public Task SerializePropertiesAsync(IDictionary<string, object> properties)
    {
        if (Path == null)
            return Task.CompletedTask;
        var stored = properties.Where(p => p.Value != null).ToDictionary(p => p.Key, p => Write(p.Value));
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
        File.WriteAllText(Path, JsonConvert.SerializeObject(stored, Formatting.Indented));
        return Task.CompletedTask;
    }

    private static string[] Write(object value) => value switch
    {
        DateTime d => new[] { "DateTime", d.ToString("o", CultureInfo.InvariantCulture) },
        float or decimal => new[] { "Double", Convert.ToString(Convert.ToDouble(value), CultureInfo.InvariantCulture) },
        double or int or long or bool or string => new[] { value.GetType().Name, Convert.ToString(value, CultureInfo.InvariantCulture) },
        _ => new[] { "String", Convert.ToString(value, CultureInfo.InvariantCulture) },
    };

    private static object Read(string type, string text) => type == "DateTime"
        ? DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
        : Convert.ChangeType(text, Type.GetType("System." + type) ?? typeof(string), CultureInfo.InvariantCulture);
}
