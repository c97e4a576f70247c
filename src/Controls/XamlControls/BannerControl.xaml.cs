/*
 * Shows a randomly chosen banner as a disk-cached image and records analytics when it is shown and
 * when it is tapped. The constructor runs LoadBannerCommand once. That command fetches a banner
 * from Helper, picks the CachedImage for the running platform, sizes it from the control's own
 * size requests and makes it the view's Content. When no banner path comes back, or any step
 * throws, only that platform's image height is set to zero. Platforms other than Android and iOS
 * get neither content nor a height change.
 */
using FFImageLoading;
using FFImageLoading.Forms;
using RALVONO.Mobile.Helpers;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;
using FFImageLoading.Cache;

namespace RALVONO.Mobile.Controls.XamlControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BannerControl : ContentView
    {
        private ICommand _loadBannerCommand;
        /// <summary>
        /// There is one image instance per platform, both caching to disk and retrying a failed
        /// load up to five times; only the instance that matches Device.RuntimePlatform is ever
        /// touched.
        /// </summary>
        CachedImage _cachedImageIos = new CachedImage { CacheType = CacheType.Disk, RetryCount = 5 };
        CachedImage _cachedImageAndroid = new CachedImage { CacheType = FFImageLoading.Cache.CacheType.Disk, RetryCount = 5 };
        public BannerControl()
        {
            InitializeComponent();
            // The command body is async, so Execute returns at its first await and the constructor
            // finishes before the banner arrives; Content is replaced later.
            LoadBannerCommand.Execute(null);
        }


        private static void _cachedImageIos_Error(System.Object sender, FFImageLoading.Forms.CachedImageEvents.ErrorEventArgs e)
        {

        }

        public ICommand LoadBannerCommand
        {
            get
            {
                // The Command is built on first access and cached, so the constructor and any
                // later callers share the same instance.
                return _loadBannerCommand ??
                       (_loadBannerCommand = new Command(async () =>
                       {
                           try
                           {
                               var banner = await Helper.GetRandomBanner();
                               // The null-conditional sends both a null banner and a null or empty
                               // path to the else branch.
                               if (!string.IsNullOrEmpty(banner?.BannerPath))
                               {
                                   var tapGestureRecognizer = new TapGestureRecognizer();
                                   // The handler captures this banner, so a tap reports and opens
                                   // the link, if it has one, of the banner fetched in this run.
                                   tapGestureRecognizer.Tapped += (s, e) =>
                                   {
                                       AnalyticsService.TrackEvent("banner_click", new Dictionary<object, object> { { "bannerName", banner.AdName }, { "BannerId", banner.BannerId } });
                                       if (!string.IsNullOrEmpty(banner.Link))
                                           Device.OpenUri(new Uri(banner.Link));
                                   };
                                   // The view event is recorded before the platform switch, so it
                                   // is sent even on a platform that then shows nothing.
                                   AnalyticsService.TrackEvent("banner_view", new Dictionary<object, object> { { "bannerName", banner.AdName }, { "BannerId", banner.BannerId } });
                                   switch (Device.RuntimePlatform)
                                   {
                                       case Device.Android:
                                           _cachedImageAndroid.Source = banner?.BannerPath;
                                           // This copies the control's own HeightRequest, which
                                           // Xamarin.Forms leaves at -1 (automatic sizing) unless
                                           // it is set.
                                           _cachedImageAndroid.HeightRequest = HeightRequest;
                                           _cachedImageAndroid.WidthRequest = this.WidthRequest;
                                           // ReloadImage is called after the new Source is
                                           // assigned, so the image loads that path.
                                           _cachedImageAndroid.ReloadImage();
                                           _cachedImageAndroid.GestureRecognizers.Add(tapGestureRecognizer);
                                           Content = _cachedImageAndroid;
                                           break;
                                       case Device.iOS:
                                           _cachedImageIos.Source = banner?.BannerPath;
                                           _cachedImageIos.HeightRequest = HeightRequest;
                                           _cachedImageIos.WidthRequest = this.WidthRequest;
                                           _cachedImageIos.ReloadImage();
                                           _cachedImageIos.GestureRecognizers.Add(tapGestureRecognizer);
                                           Content = _cachedImageIos;
                                           break;
                                   }
                               }
                               else
                                   switch (Device.RuntimePlatform)
                                   {
                                       case Device.Android:
                                           _cachedImageAndroid.HeightRequest = 0;
                                           break;
                                       case Device.iOS:
                                           _cachedImageIos.HeightRequest = 0;
                                           break;
                                   }
                           }
                           catch (Exception e)
                           {
                               // The exception is swallowed here, so a failed fetch never surfaces
                               // from the command; it only zeroes the height of the current
                               // platform's image.
                               switch (Device.RuntimePlatform)
                               {
                                   case Device.Android:
                                       _cachedImageAndroid.HeightRequest = 0;
                                       break;
                                   case Device.iOS:
                                       _cachedImageIos.HeightRequest = 0;
                                       break;
                               }
                           }

                       }));
            }
        }
    }
}
