// The start program, in place of the phone's own project (the Android head): the app's platform
// services. IFileData: real text files in the local app folder; IAnalyticsImplementation: hands
// events to the analytics stand-in; IQRImplementation: the camera's stand-in, which asks for the
// scanned code's text on the text screen; ICameraImplementation: the camera's stand-in, which asks
// for a picture file's path on the text screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Microsoft.AppCenter.Analytics;
using PhoneStandIn;
using RALVONO.Mobile.Interfaces;
using RALVONO.Mobile.Models.ViewModels;
using Xamarin.Forms;

namespace RALVONO.Host
{
    public static class PhoneProject
    {
        /// <summary>Registers the app's platform services; call before the app is created.</summary>
        public static void Register(string appFolder, Screen screen)
        {
            DependencyService.RegisterSingleton<IFileData>(new FileData(appFolder));
            DependencyService.RegisterSingleton<IAnalyticsImplementation>(new AnalyticsImplementation());
            DependencyService.RegisterSingleton<IQRImplementation>(new QRImplementation(screen));
            DependencyService.RegisterSingleton<ICameraImplementation>(new CameraImplementation(screen));
        }

        /// <summary>Starts the app on the phone stand-in: the calling thread becomes the main thread.</summary>
        public static Screen Start(string appFolder) =>
            Phone.Start(() => new RALVONO.Mobile.App(), appFolder, screen => Register(appFolder, screen));

        /// <summary>RALVONO_APP_FOLDER, else ~/.ralvono.</summary>
        public static string DefaultAppFolder() =>
            Environment.GetEnvironmentVariable("RALVONO_APP_FOLDER") is { Length: > 0 } folder
                ? folder
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ralvono");
    }

    public sealed class FileData : IFileData
    {
        private readonly string _folder;

        public FileData(string folder) => _folder = folder;

        public void SaveText(string filename, string text)
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, filename), text);
        }

        public async Task<string> LoadText(string filename)
        {
            var path = Path.Combine(_folder, filename);
            return File.Exists(path) ? await File.ReadAllTextAsync(path) : null;
        }
    }

    public sealed class AnalyticsImplementation : IAnalyticsImplementation
    {
        public void Track_Event(AnalyticsEvent analyticsEvent)
        {
            var properties = new Dictionary<string, string>();
            foreach (var pair in analyticsEvent.Data ?? new Dictionary<object, object>())
                properties[Convert.ToString(pair.Key, CultureInfo.InvariantCulture)] = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
            Analytics.TrackEvent(analyticsEvent.Name, properties);
        }
    }

    public sealed class QRImplementation : IQRImplementation
    {
        private readonly Screen _screen;

        public QRImplementation(Screen screen) => _screen = screen;

        public Task<string> ScanAsync() => _screen.Ask("Scan: type the code's text");
    }

    public sealed class CameraImplementation : ICameraImplementation
    {
        private readonly Screen _screen;

        public CameraImplementation(Screen screen) => _screen = screen;

        /// <summary>An empty answer cancels; a path where no file is throws, as a failed camera would.</summary>
        public async Task<byte[]> TakePhotoAsync()
        {
            var path = await _screen.Ask("Camera: type a picture file's path");
            return string.IsNullOrEmpty(path) ? null : await File.ReadAllBytesAsync(path);
        }
    }
}
