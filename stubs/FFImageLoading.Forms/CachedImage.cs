// Stand-in for the Xamarin.FFImageLoading.Forms package, which no registry here serves: only the
// members the app sets or calls. CachedImage is a plain Xamarin.Forms Image here: the phone
// stand-in shows its source; there is no download cache, so the caching settings are kept only.
using System;
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public ImageSource LoadingPlaceholder { get; set; }

        public FFImageLoading.Cache.CacheType CacheType { get; set; }

        public int RetryCount { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public double DownsampleHeight { get; set; }

        public bool FadeAnimationEnabled { get; set; }

        public List<ITransformation> Transformations { get; } = new List<ITransformation>();

        public event EventHandler<CachedImageEvents.ErrorEventArgs> Error;

        public void ReloadImage() => OnPropertyChanged(nameof(Source));

        /// <summary>
        /// Raised by whoever draws the image when its source cannot be loaded.
        /// </summary>
        public void SendError(Exception exception) => Error?.Invoke(this, new CachedImageEvents.ErrorEventArgs(exception));
    }

    public static class CachedImageEvents
    {
        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(Exception exception) => Exception = exception;

            public Exception Exception { get; }
        }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}

namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}
